using Elnevik.UI.PopupDialogs;
using Xamarin.Forms;

namespace Elnevik.Navigation
{
    /// <summary>
    /// Asks for the description of a bug. The result is the description (possibly empty) when the
    /// user chooses to send, null when cancelled.
    /// </summary>
    public class BugReportDialog : DialogView<string>
    {
        private readonly Editor descriptionEditor;

        public BugReportDialog()
        {
            descriptionEditor = new Editor
            {
                HeightRequest = 150,
                AutoSize = EditorAutoSizeOption.Disabled,
                Margin = new Thickness(5, 0),
            };

            var buttons = new DialogButtonBar
            {
                Type = DialogButtonBar.TYPE.OK_CANCEL,
                PositiveText = Translator.Dic.sendMail,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            buttons.OnButtonClicked += button =>
            {
                // Only the send button gives a result; any other button cancels the report.
                Dismiss(button == DialogButtonBar.BUTTON.POSITIVE ? descriptionEditor.Text ?? string.Empty : null);
            };

            Content = new StackLayout
            {
                Children =
                {
                    new TitleView { TitleIcon = "fa-bug", Label = Translator.Dic.ReportBug },
                    new Label { Text = Translator.Dic.BugDescription, Margin = new Thickness(5, 0) },
                    descriptionEditor,
                    buttons,
                }
            };
        }
    }
}
