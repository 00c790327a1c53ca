using SelriVex.Context;
using Xamarin.Forms;

namespace Elnevik.Navigation
{
    /// <summary>
    /// Shows the terms and conditions of the account's server (Config.AGB_URL) in a web view.
    /// </summary>
    public class AgbPage : DaguContentPage
    {
        public AgbPage(EcmContext context) : base(context)
        {
            Title = Translator.Dic.TermsAndConditions;

            string url = context.Config.AGB_URL;
            WebViewSource source;
            if (string.IsNullOrWhiteSpace(url))
            {
                // Without an address there is nothing to load; the page says so instead of staying
                // blank.
                source = new HtmlWebViewSource { Html = "<html><body><p>" + System.Net.WebUtility.HtmlEncode(Translator.Dic.NoFileAvailable) + "</p></body></html>" };
            }
            else
            {
                source = new UrlWebViewSource { Url = url };
            }

            PageContent = new WebView
            {
                Source = source,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
        }
    }
}
