using Elnevik.UIControl.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Elnevik.UIControl.Presenters
{
    /// <summary>
    /// Presenter for the query view; adds nothing to the base.
    /// </summary>
    public class QueryViewPresenter : ViewPresenter<IQueryView>
    {
        public QueryViewPresenter(IQueryView view) : base(view)
        {
        }
    }
}
