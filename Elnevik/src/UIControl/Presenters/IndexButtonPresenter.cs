using System;
using SelriVex.Control;
using SelriVex.Rules;
using SelriVex.Storage;

namespace Elnevik.UIControl.Presenters
{
    /// <summary>
    /// Presenter for a button of an index mask; a tap is passed on through Clicked (the form runs
    /// the button's rules).
    /// </summary>
    public class IndexButtonPresenter : IndexMaskViewPresenter<Interfaces.IMaskButton>
    {
        public delegate void ButtonClickedEventHandler(IndexButtonPresenter presenter);

        public EcmClientMaskButton MaskButton { get; }

        public event ButtonClickedEventHandler Clicked;

        public bool IsVisible { get => View.IsVisible; set => View.IsVisible = value; }
        public string Label { get => View.Label; set => View.Label = value; }

        public IndexButtonPresenter(Interfaces.IMaskButton view, EcmClientMaskButton maskButton, EntryHolder dataHolder) : base(view, dataHolder)
        {
            MaskButton = maskButton ?? throw new ArgumentNullException(nameof(maskButton));
        }

        /// <summary>
        /// Builds the view from the button; its text may hold placeholders.
        /// </summary>
        public void BuildButton()
        {
            View.BuildButton(MaskButton);
            View.Label = PlaceholderSolver.Solve(MaskButton.label, DataType.TEXT, PlaceholderContext);
            View.Clicked += View_Clicked;
        }

        private void View_Clicked(Interfaces.IMaskButton sender)
        {
            Clicked?.Invoke(this);
        }

        /// <summary>
        /// Removes the handler from the view.
        /// </summary>
        internal void Clean()
        {
            View.Clicked -= View_Clicked;
        }
    }
}
