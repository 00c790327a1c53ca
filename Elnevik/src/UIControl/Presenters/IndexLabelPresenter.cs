/*
 * Presenter for a static label on an index mask. It wraps an IMaskLabel view and takes its text
 * and formatting from an EcmClientMaskLabel. BuildLabelAsync solves placeholders in the label text
 * against the inherited placeholder context and copies the style settings onto the view; it runs
 * synchronously and returns a completed task.
 */
using System;
using System.Threading.Tasks;
using SelriVex.Control;
using SelriVex.Rules;
using SelriVex.Tools;
using SelriVex.Storage;
using Xamarin.Forms;

namespace Elnevik.UIControl.Presenters
{
    public class IndexLabelPresenter : IndexMaskViewPresenter<Interfaces.IMaskLabel>
    {
        public EcmClientMaskLabel MaskLabel { get; }
        #region Visualproperties
        /// <summary>
        /// These properties hold no state of their own; they read and write the view directly.
        /// </summary>
        public bool IsVisible { get => View.IsVisible; set => View.IsVisible = value; }
        public Color TextColor { get => View.TextColor; set => View.TextColor = value; }
        public string Label { get => View.Label; set => View.Label = value; }

        #endregion
        #region Constructor
        public IndexLabelPresenter(Interfaces.IMaskLabel view, EcmClientMaskLabel clientMaskLabel,  EntryHolder dataHolder) : base(view, dataHolder)
        {
            MaskLabel = clientMaskLabel ?? throw new ArgumentNullException(nameof(clientMaskLabel));
        }
        #endregion
        #region Functions
        public Task BuildLabelAsync()
        {
            View.Label = PlaceholderSolver.Solve(MaskLabel.label, DataType.TEXT, PlaceholderContext);
            View.Bold = MaskLabel.bold;
            View.Italic = MaskLabel.italic;
            View.Underline = MaskLabel.underline;
            // A font colour that cannot be converted falls back to black.
            View.TextColor = MaskLabel.fontColor.ToColor(Color.Black);
            View.TextAlign = MaskLabel.textAlign;
            View.FontSize = MaskLabel.fontSize;
            return Task.CompletedTask;
        }

        #endregion
    }
}
