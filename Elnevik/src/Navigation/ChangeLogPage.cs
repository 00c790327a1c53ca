using System.Net;
using System.Text;
using SelriVex.Context;
using Xamarin.Forms;

namespace Elnevik.Navigation
{
    /// <summary>
    /// Shows what is new in the app: the change notes of this version, under the version number.
    /// </summary>
    public class ChangeLogPage : DaguContentPage
    {
        /// <summary>
        /// The change notes of this version as (heading, text) pairs, in the user's language.
        /// </summary>
        private static (string Heading, string Text)[] Notes => new[]
        {
            (Translator.Dic.HybridMode, Translator.Dic.HybridModeDescription),
        };

        /// <param name="newVersion">The page greets a newly installed version (title "New
        /// version") rather than being opened from the menu (title "Changelog").</param>
        /// <param name="showVersion">The notes are headed by the app's version number.</param>
        public ChangeLogPage(EcmContext context, bool newVersion, bool showVersion) : base(context)
        {
            Title = newVersion ? Translator.Dic.NewVersion : Translator.Dic.ChangeLog;

            var html = new StringBuilder("<html><body>");
            if (showVersion)
            {
                html.Append("<h2>").Append(WebUtility.HtmlEncode(Translator.Dic.Version + " " + App.HR_VERSION)).Append("</h2>");
            }
            foreach (var (heading, text) in Notes)
            {
                html.Append("<h3>").Append(WebUtility.HtmlEncode(heading)).Append("</h3>");
                html.Append("<p>").Append(WebUtility.HtmlEncode(text).Replace("\n", "<br>")).Append("</p>");
            }
            html.Append("</body></html>");

            PageContent = new WebView
            {
                Source = new HtmlWebViewSource { Html = html.ToString() },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
        }
    }
}
