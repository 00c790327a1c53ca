// Stand-in for the Android head's WebViewRender (Elnevik/src/Droid/Tools/WebViewRender.cs):
// the Droid renderer gives every WebViewer it renders an EvaluateJavascript delegate that runs
// the script in the device's WebView. This machine has no WebView and no renderers, so the
// delegate is handed over when a WebViewer joins the app's pages, and it answers the calls that
// HtmlEditor makes on its editor page (HtmlEditor.html) without a browser: setHtmlData keeps the
// HTML, getHtmlData returns it, komut (bold, align...) changes nothing. Replies are JSON text as
// the Android WebView returns them (a string in quotes, '<' as \u003C; "null" for no value).
using Elnevik.UI.HtmlEditor;
using System;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Host
{
    public static class WebViewRender
    {
        /// <summary>
        /// Hands each WebViewer of the app's pages its EvaluateJavascript delegate: those shown
        /// already and every one that joins later (pushed pages and their content, a new main
        /// page). Call once after the app is created.
        /// </summary>
        public static void Register(Application app)
        {
            app.DescendantAdded += (sender, e) => Attach(e.Element);
            // A new main page (App.UpdateContext) joins without DescendantAdded.
            app.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage) && app.MainPage != null) Attach(app.MainPage);
            };
            Attach(app);
        }

        /// <summary>
        /// Attaches the element and everything below it.
        /// </summary>
        private static void Attach(Element element)
        {
            if (element is WebViewer webViewer && webViewer.EvaluateJavascript == null)
            {
                webViewer.EvaluateJavascript = new EditorPage().EvaluateJavascript;
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                Attach(child);
            }
        }

        /// <summary>
        /// The editor page of one WebViewer: its body's HTML.
        /// </summary>
        private class EditorPage
        {
            private string bodyHtml = string.Empty;

            public Task<string> EvaluateJavascript(string script)
            {
                string code = script.Trim().TrimEnd(';').Trim();
                string result;
                if (code.StartsWith("setHtmlData(", StringComparison.Ordinal) && code.EndsWith(")", StringComparison.Ordinal))
                {
                    bodyHtml = ParseStringLiteral(code.Substring("setHtmlData(".Length, code.Length - "setHtmlData(".Length - 1).Trim());
                    result = ToJson("tamam");
                }
                else if (code == "getHtmlData()")
                {
                    result = ToJson(bodyHtml);
                }
                else
                {
                    // komut(...) and anything else: no value, as a function without return gives.
                    result = "null";
                }
                return Task.FromResult(result);
            }

            /// <summary>
            /// A JavaScript string in single or double quotes, with its escapes undone.
            /// </summary>
            private static string ParseStringLiteral(string literal)
            {
                if (literal.Length < 2 || (literal[0] != '\'' && literal[0] != '"') || literal[literal.Length - 1] != literal[0])
                {
                    throw new ArgumentException("Not a string literal: " + literal);
                }
                var text = new StringBuilder();
                for (int i = 1; i < literal.Length - 1; i++)
                {
                    char c = literal[i];
                    if (c != '\\' || i + 1 >= literal.Length - 1)
                    {
                        text.Append(c);
                        continue;
                    }
                    char next = literal[++i];
                    switch (next)
                    {
                        case 'n': text.Append('\n'); break;
                        case 'r': text.Append('\r'); break;
                        case 't': text.Append('\t'); break;
                        case 'u':
                            text.Append((char)Convert.ToInt32(literal.Substring(i + 1, 4), 16));
                            i += 4;
                            break;
                        default: text.Append(next); break;
                    }
                }
                return text.ToString();
            }

            /// <summary>
            /// A string as the WebView returns it: JSON, with '<' written as \u003C.
            /// </summary>
            private static string ToJson(string value)
            {
                return JsonSerializer.Serialize(value).Replace("<", "\\u003C");
            }
        }
    }
}
