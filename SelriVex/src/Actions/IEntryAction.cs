/*
 * Describes an entry action by the icon, color and label it shows.
 */
using System.Drawing;

namespace SelriVex.Actions
{
    public interface IEntryAction
    {
        string Icon { get; }
        Color Color { get; }
        string Label { get; }
    }
}
