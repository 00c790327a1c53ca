using Xamarin.Forms;

namespace Elnevik.UI.PopupDialogs
{
    /// <summary>
    /// An AlertDialog whose text sits in a read-only editor, so that the user can select and copy
    /// it (used for the debug information of a field). Title, icon and buttons work as in
    /// AlertDialog.
    /// </summary>
    public class EditorDialog : AlertDialog
    {
        private readonly Editor editor;

        /// <summary>
        /// The text shown in the editor.
        /// </summary>
        public new string AlertText
        {
            get { return editor.Text; }
            set { editor.Text = value; }
        }

        public EditorDialog() : base()
        {
            editor = new Editor
            {
                IsReadOnly = true,
                AutoSize = EditorAutoSizeOption.TextChanges,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Editor)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 5, 10, 5),
            };
            AdditionallyContentView.Content = editor;
            AdditionallyContentView.IsVisible = true;
            AlertLabel.IsVisible = false;
        }
    }
}
