/*
 * Shows one selected Choice as an icon, a label and an arrow, and lets the user pick another from
 * a ComboDialog. A tap, or a call to OpenAsync, shows the dialog over the current ItemsSource. A
 * non-null result goes through Select, which sets SelectedItem and then raises SelectionChanged.
 * Changes to SelectedItem and Placeholder both lead into UpdateText, which decides the label's
 * text and colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Elnevik.Tools;
using Elnevik.UI;
using Xamarin.Forms;

namespace DaguCombo
{
    /// <summary>
    /// A combo box: shows the selected choice's label (or Placeholder) and opens a ComboDialog over
    /// ItemsSource when tapped. Choosing an item sets SelectedItem and raises SelectionChanged.
    /// ItemsSource may be an observable collection that its owner refills.
    /// </summary>
    public class DaguComboView : ContentView
    {
        /// <summary>
        /// There is no propertyChanged handler, so a new or refilled ItemsSource changes nothing on
        /// screen. The new items are used when the next OpenAsync passes them to the dialog.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable<Choice>), typeof(DaguComboView), null);

        /// <summary>
        /// The binding is TwoWay, so a choice made here flows back to a bound source. A change
        /// coming from the source refreshes the label through UpdateText but does not raise
        /// SelectionChanged.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(Choice), typeof(DaguComboView), null, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((DaguComboView)bindable).UpdateText());

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(DaguComboView), string.Empty,
                propertyChanged: (bindable, oldValue, newValue) => ((DaguComboView)bindable).UpdateText());

        /// <summary>
        /// Only later changes reach iconView through this handler. The constructor copies the
        /// default value into iconView itself.
        /// </summary>
        public static readonly BindableProperty IconProperty =
            BindableProperty.Create(nameof(Icon), typeof(string), typeof(DaguComboView), "fa-filter",
                propertyChanged: (bindable, oldValue, newValue) => ((DaguComboView)bindable).iconView.Source = (string)newValue);

        public IEnumerable<Choice> ItemsSource
        {
            get => (IEnumerable<Choice>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public Choice SelectedItem
        {
            get => (Choice)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// Shown while nothing is selected; also the dialog's title.
        /// </summary>
        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        /// Raised only by Select, with the chosen item. It is not raised when SelectedItem is set
        /// directly or through a binding.
        /// </summary>
        public event EventHandler<Choice> SelectionChanged;

        private readonly SvgImageView iconView;
        private readonly Label textLabel;

        public DaguComboView()
        {
            iconView = new SvgImageView
            {
                Source = Icon,
                Color = Color.Gray,
                WidthRequest = 24,
                HeightRequest = 24,
                VerticalOptions = LayoutOptions.Center,
            };
            textLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            var arrow = new SvgImageView
            {
                Source = "fa-caret-down",
                Color = Color.Gray,
                WidthRequest = 20,
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.Center,
            };

            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(8, 4),
                Children = { iconView, textLabel, arrow },
            };
            var tap = new TapGestureRecognizer();
            // The tap discards the returned choice, because OpenAsync has already applied it
            // through Select.
            tap.Tapped += async (sender, args) => await OpenAsync();
            layout.GestureRecognizers.Add(tap);

            Content = layout;
            // No propertyChanged fires for default values, so this call sets the initial text and
            // grey colour before any property changes.
            UpdateText();
        }

        /// <summary>
        /// The text the combo shows.
        /// </summary>
        public string Text => textLabel.Text;

        /// <summary>
        /// Opens the choice dialog, as a tap does; returns the chosen item or null on cancel.
        /// </summary>
        public async Task<Choice> OpenAsync()
        {
            // A disabled combo opens nothing and returns null, the same result as a cancel.
            if (!IsEnabled)
            {
                return null;
            }

            // A null ItemsSource is passed as an empty sequence, so the dialog always receives a
            // list.
            var choice = await Navigation.ShowPopupDialog(new ComboDialog(Placeholder, Icon, ItemsSource ?? Enumerable.Empty<Choice>()));
            if (choice != null)
            {
                Select(choice);
            }
            return choice;
        }

        /// <summary>
        /// Selects the item and raises SelectionChanged, as choosing it in the dialog does.
        /// </summary>
        public void Select(Choice choice)
        {
            // SelectedItem is set before the event, so handlers already read the new item.
            // Choosing the item that is already selected fires no property change but still raises
            // SelectionChanged.
            SelectedItem = choice;
            SelectionChanged?.Invoke(this, choice);
        }

        private void UpdateText()
        {
            var selected = SelectedItem;
            // A null item and an item with an empty Label both show Placeholder in grey. For
            // example, an item with Label "Open" shows "Open" in black.
            textLabel.Text = string.IsNullOrEmpty(selected?.Label) ? Placeholder : selected.Label;
            textLabel.TextColor = string.IsNullOrEmpty(selected?.Label) ? Color.Gray : Color.Black;
        }
    }
}
