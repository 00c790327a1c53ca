/*
 * Extends field action providers with query column display settings. These are the label and
 * whether it shows, column visibility, showing empty and embedded values, text alignment and unit.
 * Label is a separate member from the inherited lowercase label.
 */
using SelriVex.Actions;

namespace SelriVex.Tools {
    public interface IQueryColumn : IFieldActionProvider {
        string Label { get; }
        bool ShowLabel { get; }
        bool Visible { get; }
        bool ShowEmpty { get; }
        bool ShowEmbedded { get; }
        string TextAlign { get; }
        string Unit { get; }
    }
    

}
