using Xamarin.Forms;

namespace Elnevik.UI
{
    /// <summary>
    /// The check box of the app's check lists: Color, IsChecked and CheckedChanged are those of
    /// Xamarin.Forms.CheckBox.
    /// </summary>
    public class DaguCheckBox : CheckBox
    {
    }
}
