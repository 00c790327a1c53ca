using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SelriVex.Context;
using SelriVex.Tools;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Elnevik.UI.HtmlEditor
{
    /// <summary>
    /// Web-view editor. Its formatting toolbar goes into a separate host view supplied by the
    /// caller.
    /// </summary>
    public class HtmlEditor : ContentView
    {
        WebViewer wb;
        EcmContext context;

        public HtmlEditor(ContentView toolbarHost, EcmContext context = null)
        {
            
            this.context = context;

            var wm = new WebViewModel();
            BindingContext = wm;
            wb = new WebViewer { BackgroundColor = Color.Brown, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            wb.SetBinding(WebView.SourceProperty, new Binding { Path = nameof(wm.WebViewSource) });
            // OneWayToSource: a script runner assigned on the view flows out to the view model,
            // never the other way.
            wb.SetBinding(WebViewer.EvaluateJavascriptProperty, new Binding { Path = nameof(wm.EvaluateJavascript), Mode = BindingMode.OneWayToSource });
            var buttons = new StackLayout() { Orientation = StackOrientation.Horizontal, Spacing = 2 };

            SvgButton AddButton(string key,string fa)
            {
                var button = new SvgButton()
                {
                    Source = "fa-" + fa,
                    WidthRequest = 50,
                    HeightRequest = 50,
                    Color = context?.Config.APPCOLOR.ToColor() ?? Color.DarkGray,
                    BackgroundColor = Color.White,
                    Padding = 15
                    
                };
                // The key is spliced into a single-quoted script call, so only the fixed keys
                // below are passed.
                button.Clicked += async (e, b) => await wb.EvaluateJavascript("komut('" + key + "');").ConfigureAwait(false);
                return button;
            }



            buttons.Children.Add(AddButton("bold","bold"));
            buttons.Children.Add(AddButton("italic", "italic"));
            buttons.Children.Add(AddButton("underline", "underline"));
            buttons.Children.Add(AddButton("left", "align-left"));
            buttons.Children.Add(AddButton("center", "align-center"));
            buttons.Children.Add(AddButton("right", "align-right"));
            buttons.Children.Add(AddButton("justify", "align-justify"));



            // This replaces whatever the host view showed. The editor itself holds only the web
            // page.
            toolbarHost.Content = buttons;
            Content = wb;
        }

        public async Task<string> GetHtml()
        {
            // Null until a script runner is assigned, and then an empty string is returned.
            if (wb.EvaluateJavascript != null)
            {
              

                // The result comes back JSON-quoted, so escaped "<" and the outer quotes are
                // undone; the quotes are cut before unescaping, so quotes at the text's ends stay.
                // A doubled break becomes "<br>|".
                string json = (await wb.EvaluateJavascript("getHtmlData()")).Replace("\\u003C", "<");
                if (json.Length >= 2 && json[0] == '"' && json[json.Length - 1] == '"') json = json.Substring(1, json.Length - 2);
                return Regex.Unescape(json).Replace("<br \\>\n<br \\>", "<br>|").Replace("<br />", "<br>").Replace("<br>\n", "<br>");

            }


            return "";
        }



        public async Task SetHtml(string beforehtml)
        {

            // Null stands for an empty field (ElementActionExecutor opens the editor for it).
            string html = (beforehtml ?? string.Empty).Trim();
            // Self-closing breaks from the server become plain ones first, and CR LF a single
            // newline, so the collapsing below sees one form of each.
            html = html.Replace("<br/>", "<br>");
            html = html.Replace("<br />", "<br>");
            html = html.Replace("\r\n", "\n");
            // Break-plus-newline pairs are collapsed first so the newline conversion below does
            // not double them.
            html = html.Replace("<br>\n", "<br>");
            html = html.Replace("<br>\r", "<br>");
            html = html.Replace("\n", "<br>");
            html = html.Replace("\r", "<br>");
            // Backslashes are escaped before quotes because the text lands in a single-quoted
            // script literal. The reverse order would double each quote's escape. Double quotes
            // need no escape in that literal.
            html = html.Replace("\\", "\\\\");
            html = html.Replace("\'", @"\'");

            var i = 0;
            // Up to five tries, one second apart, while the page loads. Stops on the quoted
            // "tamam" reply, otherwise ends silently.
            while (i < 5)
            {
                if (wb.EvaluateJavascript != null)
                {
                    var code = "setHtmlData('" + html + "');";

                    var r = await wb.EvaluateJavascript(code).ConfigureAwait(false);

                    if(r == "\"tamam\"") { break; }
                }
                await Task.Delay(1000);
                i++;
            }
            
            
           
        }


    }
}
