/*
 * Base for presenters that hold one view, set once when constructed.
 */
using System;

namespace Elnevik.UIControl
{
    public abstract class ViewPresenter<T>
    {
        internal T View { get; }
        public ViewPresenter(T view)
        {
            // Rejecting null here lets subclasses use View without checking it.
            if (view is null)
                throw new NullReferenceException("View is null");

            View = view;
        }
    }
}
