using SelriVex.Rules;
using Elnevik.Rules;
using Elnevik.UIControl.Interfaces;
using System;
namespace Elnevik.UIControl.Presenters
{
    /// <summary>
    /// Base for index mask presenters; every one needs an EntryHolder and a placeholder context.
    /// </summary>
    public abstract class IndexMaskViewPresenter<T> : ViewPresenter<T>
    {
        //Base class child of viewpresenter for index masks whose views should take a global placeholder
        internal EntryHolder DataHolder { get; }
        protected IndexPlaceholderContext PlaceholderContext { get; }
        public IndexMaskViewPresenter(T view,  EntryHolder dataProvider, IndexPlaceholderContext placeholderContext = null) : base(view)
        {
            DataHolder = dataProvider ?? throw new NullReferenceException("DataProvider is null");
            // Without an explicit context, the data holder's context is shared, so all views of
            // one form resolve placeholders alike.
            PlaceholderContext = (placeholderContext == null ? dataProvider.IndexPlaceholderContext : placeholderContext);
        }
    }
}
