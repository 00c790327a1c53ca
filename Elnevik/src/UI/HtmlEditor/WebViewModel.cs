using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Elnevik.UI.HtmlEditor
{
    /// <summary>
    /// Binding context of the HtmlEditor's web view: the editor page it shows and the script
    /// runner that the platform's renderer hands to the WebViewer.
    /// </summary>
    public class WebViewModel
    {
        /// <summary>
        /// Name of the embedded editor page (HtmlEditor.html: a contenteditable body with the
        /// script functions komut, getHtmlData and setHtmlData that HtmlEditor calls).
        /// </summary>
        public const string EditorPageResource = "Elnevik.UI.HtmlEditor.HtmlEditor.html";

        private static string editorPage;

        /// <summary>
        /// The editor page, read once from the assembly.
        /// </summary>
        public static string EditorPage
        {
            get
            {
                if (editorPage == null)
                {
                    using (Stream stream = typeof(WebViewModel).Assembly.GetManifestResourceStream(EditorPageResource)
                        ?? throw new InvalidOperationException("Embedded resource " + EditorPageResource + " is missing."))
                    using (var reader = new StreamReader(stream))
                    {
                        editorPage = reader.ReadToEnd();
                    }
                }
                return editorPage;
            }
        }

        public WebViewSource WebViewSource { get; } = new HtmlWebViewSource { Html = EditorPage };

        /// <summary>
        /// Set through the WebViewer's OneWayToSource binding once the renderer has given it a
        /// runner; null until then.
        /// </summary>
        public Func<string, Task<string>> EvaluateJavascript { get; set; }
    }
}
