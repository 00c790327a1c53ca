using Xamarin.Forms;

namespace Elnevik.UI.PopupDialogs
{
    /// <summary>
    /// Asks for the comment an element action needs. OK closes with the text entered, but only
    /// once something other than blanks is entered; Cancel closes with null.
    /// </summary>
    public class CommentDialog : DialogView<string>
    {
        private readonly Editor editor;

        public DialogButtonBar DialogButton { get; }

        /// <summary>
        /// The comment as entered so far.
        /// </summary>
        public string Text
        {
            get => editor.Text;
            set => editor.Text = value;
        }

        public CommentDialog()
        {
            var title = new TitleView
            {
                TitleIcon = "fa-comment",
                Label = Translator.Dic.SetComment,
            };
            editor = new Editor
            {
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5, 0, 5, 0),
                AutoSize = EditorAutoSizeOption.Disabled,
            };
            DialogButton = new DialogButtonBar
            {
                Type = DialogButtonBar.TYPE.OK_CANCEL,
            };
            DialogButton.OnButtonClicked += DialogButton_OnButtonClicked;

            var stack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
            };
            stack.Children.Add(title);
            stack.Children.Add(editor);
            stack.Children.Add(DialogButton);
            Content = stack;
            WidthRequest = 300;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            editor.Focus();
        }

        private void DialogButton_OnButtonClicked(DialogButtonBar.BUTTON button)
        {
            if (button == DialogButtonBar.BUTTON.OK)
            {
                // An empty comment leaves the dialog open, since the action requires one.
                if (string.IsNullOrWhiteSpace(editor.Text))
                {
                    return;
                }
                Dismiss(editor.Text);
                return;
            }
            Dismiss(null);
        }
    }
}
