using System.Collections.Generic;
using System.Linq;
using Elnevik.UI;
using Elnevik.UI.PopupDialogs;
using Xamarin.Forms;

namespace DaguCombo
{
    /// <summary>
    /// The list a DaguComboView opens: its choices with a search field above them. A tap on a
    /// choice closes the dialog with it; the cancel button closes it with null.
    /// </summary>
    public class ComboDialog : DialogView<Choice>
    {
        private readonly List<Choice> choices;
        private readonly ListView listView;

        public ComboDialog(string title, string icon, IEnumerable<Choice> choices)
        {
            this.choices = choices?.ToList() ?? new List<Choice>();
            WidthRequest = 300;
            HeightRequest = 450;

            var search = new SearchBar
            {
                Placeholder = Translator.Dic.DateTimeDialogSearchHint,
            };
            search.TextChanged += (sender, args) => Search(args.NewTextValue);

            listView = new ListView
            {
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                ItemTemplate = new DataTemplate(() =>
                {
                    var iconView = new SvgImageView { WidthRequest = 30, HeightRequest = 30, Color = Color.Gray, VerticalOptions = LayoutOptions.Center };
                    var label = new Label { FontAttributes = FontAttributes.Bold };
                    var sub = new Label { TextColor = Color.DarkGray, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };

                    var cell = new ViewCell
                    {
                        View = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Padding = new Thickness(10, 6),
                            Children =
                            {
                                iconView,
                                new StackLayout { Spacing = 0, Children = { label, sub } },
                            },
                        },
                    };
                    cell.BindingContextChanged += (sender, args) =>
                    {
                        var choice = cell.BindingContext as Choice;
                        iconView.Source = choice?.Icon;
                        iconView.IsVisible = !string.IsNullOrEmpty(choice?.Icon);
                        label.Text = choice?.Label;
                        // DialogSub starts with a newline per extra field ("\nA\nB").
                        sub.Text = choice?.DialogSub?.Trim('\n');
                        sub.IsVisible = !string.IsNullOrWhiteSpace(sub.Text);
                    };
                    return cell;
                }),
            };
            listView.ItemTapped += (sender, args) => Choose(args.Item as Choice);

            var buttons = new DialogButtonBar
            {
                Type = DialogButtonBar.TYPE.OK,
                PositiveText = Translator.Dic.Cancel,
            };
            buttons.OnButtonClicked += button => Dismiss();

            Content = new StackLayout
            {
                Children =
                {
                    new TitleView { TitleIcon = icon ?? "fa-filter", Label = title ?? string.Empty },
                    search,
                    listView,
                    buttons,
                },
            };

            Search(null);
        }

        /// <summary>
        /// The choices shown for the current search text.
        /// </summary>
        public IEnumerable<Choice> ShownChoices => (IEnumerable<Choice>)listView.ItemsSource;

        /// <summary>
        /// Shows the choices whose label or sub text contains every word of text (ignoring case);
        /// empty text shows all.
        /// </summary>
        public void Search(string text)
        {
            var words = (text ?? string.Empty).Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            listView.ItemsSource = choices
                .Where(c => words.All(w => (c.Label ?? string.Empty).IndexOf(w, System.StringComparison.OrdinalIgnoreCase) >= 0
                                        || (c.DialogSub ?? string.Empty).IndexOf(w, System.StringComparison.OrdinalIgnoreCase) >= 0))
                .ToList();
        }

        /// <summary>
        /// Closes the dialog with the choice, as a tap on it does.
        /// </summary>
        public void Choose(Choice choice)
        {
            if (choice != null)
            {
                Dismiss(choice);
            }
        }
    }
}
