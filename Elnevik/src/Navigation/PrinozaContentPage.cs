using SelriVex.Context;

namespace Elnevik.Navigation
{
    /// <summary>
    /// The other name of <see cref="DaguContentPage"/>, which carries the code.
    /// </summary>
    public class PrinozaContentPage : DaguContentPage
    {
        public PrinozaContentPage() : base()
        {
        }

        public PrinozaContentPage(EcmContext context) : base(context)
        {
        }
    }
}
