using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Elnevik.UI.PopupDialogs
{
    /// <summary>
    /// A list of choices, each an icon and a text. A tap on a row closes the dialog with that
    /// choice; the button bar's Cancel closes it with null.
    /// </summary>
    public class ChoiceDialog : DialogView<ChoiceDialog.Choice>
    {
        /// <summary>
        /// One row of the dialog.
        /// </summary>
        public class Choice
        {
            public Choice(object value)
            {
                Value = value;
            }

            /// <summary>
            /// The object the choice stands for, as given to the constructor.
            /// </summary>
            public object Value { get; }

            /// <summary>
            /// Text of the row.
            /// </summary>
            public string Entry { get; set; }

            /// <summary>
            /// Icon name of the row, e.g. "fa-info"; null shows none.
            /// </summary>
            public string EntryIcon { get; set; }

            /// <summary>
            /// Any object the caller wants back with the choice.
            /// </summary>
            public object Tag { get; set; }
        }

        /// <summary>
        /// The choices in the order shown.
        /// </summary>
        public IReadOnlyList<Choice> Choices { get; }

        public DialogButtonBar DialogButton { get; }

        public ChoiceDialog(string title, IEnumerable<Choice> choices, string icon = null)
        {
            Choices = (choices ?? Enumerable.Empty<Choice>()).ToList();

            var titleView = new TitleView
            {
                Label = title ?? "",
            };
            if (icon != null)
            {
                titleView.TitleIcon = icon;
            }

            var rows = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
            };
            foreach (var choice in Choices)
            {
                rows.Children.Add(CreateRow(choice));
            }

            DialogButton = new DialogButtonBar
            {
                Type = DialogButtonBar.TYPE.OK,
                PositiveText = Translator.Dic.Cancel,
            };
            DialogButton.OnButtonClicked += (button) => Dismiss(null);

            var stack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
            };
            stack.Children.Add(titleView);
            stack.Children.Add(new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = rows,
            });
            stack.Children.Add(DialogButton);
            Content = stack;
        }

        /// <summary>
        /// Closes the dialog with the given choice, as a tap on its row does.
        /// </summary>
        public void Choose(Choice choice)
        {
            Dismiss(choice);
        }

        private View CreateRow(Choice choice)
        {
            var icon = new SvgImageView
            {
                Source = choice.EntryIcon,
                WidthRequest = 30,
                HeightRequest = 30,
                Padding = 3,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
            };
            icon.SetDynamicResource(SvgImageView.ColorProperty, "BrandColor");

            var label = new Label
            {
                Text = choice.Entry,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };

            var line = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
            };
            line.Children.Add(icon);
            line.Children.Add(label);

            var row = new ClickableContentView
            {
                Content = line,
                Padding = new Thickness(15, 8),
            };
            row.Clicked += (s, e) => Choose(choice);
            return row;
        }
    }
}
