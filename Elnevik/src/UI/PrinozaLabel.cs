using Xamarin.Forms;

namespace Elnevik.UI
{
    /// <summary>
    /// Label whose Text is HTML. The Droid PrinozaLabelRenderer renders it natively; elsewhere the
    /// Forms HTML text type is used.
    /// </summary>
    public class PrinozaLabel : Label
    {
        public PrinozaLabel()
        {
            TextType = TextType.Html;
        }
    }
}
