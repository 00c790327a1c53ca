using Xamarin.Forms;

namespace Elnevik.UI.PopupDialogs
{
    // A dialog used to show a web site to the user
    public class WebViewAlertDialog : AlertDialog
    {
        // A web view
        Xamarin.Forms.WebView wv;

        // The HTML or URL last set
        string content;

        // Get or set a web view content: the HTML markup or the URL as it was set
        public string WebViewContent
        {
            get { return content; }
            set
            {
                content = value;
                // No content
                if (value == null)
                {
                    wv.IsVisible = false;
                    AlertLabelScrollView.IsVisible = false;
                }
                else
                {
                    // Expand sheet and update values and visibilities
                    Expand();
                    // Any value not starting with "http" (which also covers "https") is shown as
                    // HTML markup.
                    if (!value.StartsWith("http"))
                    {
                        wv.Source = new HtmlWebViewSource { Html = value };
                    }
                    else
                    {
                        wv.Source = new UrlWebViewSource { Url = value };
                    }
                    wv.IsVisible = true;
                    AlertLabelScrollView.IsVisible = true;

                    // Navigating
                    wv.Navigating -= Wv_Navigating;
                    // Removing first keeps exactly one subscription when content is set more than
                    // once.
                    wv.Navigating += Wv_Navigating;
                }

                InvalidateLayout();
            }
        }

        // Constructor
        public WebViewAlertDialog() : base()
        {
            Expand();

            // Add web view
            wv = new Xamarin.Forms.WebView();
            // The height is copied once here and does not follow later HeightRequest changes.
            wv.HeightRequest = HeightRequest;

            // Display web view
            AdditionallyContentView.Content = wv;
            AdditionallyContentView.IsVisible = true;
            AlertLabel.IsVisible = false;
        }

        // Open external browser
        private void Wv_Navigating(object s, WebNavigatingEventArgs e)
        {
            if (e.Url.StartsWith("http"))
            {
                try
                {
                    Device.OpenUri(new System.Uri(e.Url));
                }
                catch (System.Exception)
                {
                }
                // Navigation is cancelled even when opening the browser failed, so http links
                // never load inside the view; other schemes still do.
                e.Cancel = true;
            }
        }
    }
}
