using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Elnevik.UI.UIValueFields;
using SelriVex.Storage;
using SelriVex.Control;

namespace Elnevik.UI.IndexMask.UIValueFields
{
    /// <summary>
    /// Item view for one item in a check box list.
    /// Contains a ChecKBox and a Label for the value
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckListItemView : ContentView
    {
        object _displayValue = null;

        public enum CheckListItemType { CheckBox, RadioButton }
        public event EventHandler<bool> CheckedChanged;
        public SelriVex.Storage.Entry Entry { get; set; }

        public CheckListItemType ItemType { get; }
        public DaguCheckBox CheckView { get; }
        public object Value { get; set; }
        /// <summary>
        /// Sets both the check view and the label, so turning an item red affects its text too.
        /// </summary>
        public Color Color
        {
            get
            {
                return CheckView.Color;
            }
            set
            {
                CheckView.Color = value;
                ValueLabel.TextColor = value;
            }
        }
        public object DisplayValue
        {
            get
            {
                return _displayValue;
            }
            set
            {
                _displayValue = value;
                ValueLabel.Text = (_displayValue ?? "").ToString();
            }
        }
        public bool Checked
        {
            get
            {
                return CheckView.IsChecked;
            }
            set
            {
                if (CheckView is RadioButton)
                    (CheckView as RadioButton).IsChecked = value;
                else
                    CheckView.IsChecked = value;
            }
        }

        public CheckListItemView(CheckListItemType itemType)
        {
            ItemType = itemType;
            // Must run before anything touches CheckContent or ValueLabel; the XAML creates them
            // here, and the Color and DisplayValue setters write to ValueLabel.
            InitializeComponent();

            if (ItemType == CheckListItemType.CheckBox)
            {
                CheckView = new DaguCheckBox();
                // Here the sender is the check box, not this item view. Only multi-select uses
                // check boxes, and that path never reads the sender.
                CheckView.CheckedChanged += (s, e) => CheckedChanged?.Invoke(s, e.Value);
            }
            else
            {
                CheckView = new RadioButton();
                (CheckView as RadioButton).RadioChecked += (bool  boolVal) =>
                {
                    // Sends this item view as the sender, because the single-select handler casts
                    // the sender to CheckListItemView to read its Value.
                    CheckedChanged?.Invoke(this, boolVal);
                };
            }
            CheckContent.Content = CheckView;
        }
    }

    /// <summary>
    /// UICheckListValueField shows the values of a list field
    /// as check box or radio button items via CheckListItemViews.
    /// </summary>
    public class UICheckListValueField : UIMaskValueField
    {
        // SetState flag for silent updates without triggering any events
        private bool silent;

        /// <summary>
        /// Constructor
        /// </summary>
        public UICheckListValueField(EcmClientMaskField ecmClientMaskField) : base(ecmClientMaskField)
        {
            Multi = EcmMaskField.IsMulti;
            LoadingIndicator = new ActivityIndicator()
            {
                IsRunning = true,
                IsEnabled = true,
                IsVisible = true,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Margin = 10,
            };

            // Loading indicator til lists are loaded
            var vertical = EcmMaskField.selectButtonOrientation == "HORIZONTAL" ? false : true;
            // Only the exact string "HORIZONTAL" lays the items side by side. Any other value,
            // including null, stacks them vertically.
            Stack = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Orientation = vertical ? StackOrientation.Vertical : StackOrientation.Horizontal,
            };
            // The stack is held in ContentView while the spinner occupies Content. BuildList swaps
            // the stack in once the items exist.
            ContentView = Stack;
            Content = LoadingIndicator;
        }

        /// <summary>
        /// Used to set the list val field to loading mode
        /// </summary>
        public void SetChecklistLoading()
        {
            Content = LoadingIndicator;
        }

        /// <summary>
        /// Takes a collection of Entries and builds a list of check box items.
        /// valueFieldName and displayFieldName names the fields to be used
        /// in each Entry to bind value and label to check box values and labels.
        /// </summary>
        public void BuildList(IEnumerable<SelriVex.Storage.Entry> values, string valueFieldName, string displayFieldName)
        {
            Content = LoadingIndicator;
            ForceLayout();

            // Build the view tree first, then show it
            Stack.Children.Clear();
            // Builds one item per entry. Radio buttons are used unless the field is multi. A
            // missing value or display field becomes "". Items are created disabled when the mask
            // field is disabled.
            values.Select(entry => new CheckListItemView(Multi ? CheckListItemView.CheckListItemType.CheckBox : CheckListItemView.CheckListItemType.RadioButton)
            {
                Entry = entry,
                Value = (entry[valueFieldName] ?? "").ToString(),
                DisplayValue = (entry[displayFieldName] ?? "").ToString(),
                CheckView = { IsEnabled = !EcmMaskField.disabled }
            })
                .ForEach((itemView) =>
                {
                    // Every item reports to one handler, which reads the whole stack.
                    itemView.CheckedChanged += Item_CheckedChanged;
                    Stack.Children.Add(itemView);
                });

            // Initiate current Value in view
            Value = Value;

            // Hide Loading Indicator, Show Value Field
            Content = ContentView;
            (Parent as Xamarin.Forms.Layout)?.ForceLayout();
        }

        /// <summary>
        /// Event received when user clicks on an item.
        /// Accumulate all checked items and update the field valuwe with that collection.
        /// </summary>
        private void Item_CheckedChanged(object sender, bool check)
        {
            // Setting Checked on items raises CheckedChanged again. For example, UpdateValue
            // checks item B and SetState then unchecks A, which fires A's event with false.
            // Without this guard, that event would run UpdateValue(null) and clear the value that
            // was just chosen.
            if (silent) return;
            silent = true;
            if (Multi)
            {
                // The multi value is rebuilt from every checked item, in stack order, and not just
                // from the item that changed.
                var newValues = Stack.Children.Cast<CheckListItemView>().Where(v => v.Checked).Select(v => v.Value).Cast<object>().ToList();
                UpdateValues(newValues);
            }
            else
            {
                // Unchecking the selected radio item leaves the field with a null value.
                UpdateValue(check ? ((CheckListItemView)sender).Value : null);
            }
            silent = false;
        }

        // Internal backing field for Value property
        object _value;

        /// <summary>
        /// Current list field value
        /// </summary>
        public override object Value
        {
            get
            {
                return _value;
            }
            // Setting Value from code raises no value-changed event, because silent blocks the
            // item events that SetStates or SetState cause.
            set
            {
                _value = value;
                var valueString = (value ?? "").ToString();

                silent = true;
                if (Multi)
                {
                    List<string> checkedValues = EcmMaskField.EcmField.SplitMulti(valueString);
                    SetStates(checkedValues);
                }
                else
                {
                    SetState(valueString);
                }
                UpdateColor();
                silent = false;
            }
        }

        /// <summary>
        /// Called to set the check states so that the given check box
        /// items are checked and all other un-checked.
        /// </summary>
        void SetStates(List<string> checkedValues)
        {
            foreach (var item in Stack.Children.Cast<CheckListItemView>())
            {
                // Value was stored as a string in BuildList, so this matches by string content
                // against the split parts.
                item.Checked = checkedValues.Contains(item.Value);
            }
        }

        void SetState(object checkedValue)
        {
            foreach (var item in Stack.Children.Cast<CheckListItemView>())
            {
                // Both sides are compared as strings, with null read as "".
                item.Checked = (checkedValue ?? "").ToString() == (item.Value ?? "").ToString();
            }
        }

        void UpdateValues(List<object> values)
        {
            // The field value is the joined form that MakeMulti produces from the checked values.
            _value = EcmMaskField.EcmField.MakeMulti(values);
            InvokeValueChanged(_value);
        }
        void UpdateValue(object value)
        {
            _value = value;
            // Unchecks every other item so that only the matching one stays checked. Their change
            // events are ignored because silent is set.
            SetState(value);
            InvokeValueChanged(_value);
            UpdateColor();
        }

        /// <summary>
        /// Updates the color of all items,
        /// red if required and empty, otherwise the border color.
        /// </summary>
        void UpdateColor()
        {
            foreach (var item in Stack.Children.Cast<CheckListItemView>())
            {
                // Only a null Value counts as empty. Any non-null value, even an empty string,
                // keeps the border color.
                item.Color = Required && Value == null ? Color.Red : borderColor;
            }
        }

        /// <summary>
        /// Boolean flag to enable or disable this field.
        /// Not used by this field.
        /// </summary>
        public override bool EnableValueField { set; get; }

        /// <summary>
        /// Boolean to say if the value is reference to a lookup record or actualy value.
        /// </summary>
        public override bool IsLookup { set; get; }

        // Internal backing field for Required property
        bool required;

        /// <summary>
        /// Boolean flag if this field is required or not.
        /// This will update the color of the check boxes, red if required and empty.
        /// </summary>
        public override bool Required
        {
            set
            {
                required = value;
                // Recolors right away, so a change to Required shows without waiting for a value
                // change.
                UpdateColor();
            }
            get
            {
                return required;
            }
        }

        /// <summary>
        /// Text alignment, not used by this field.
        /// </summary>
        public override string TextAlign { set; get; }

        /// <summary>
        /// Unit sign of value system, not in use, only unit sign converters use.
        /// </summary>
        public override string UnitSign { set; get; }

        /// <summary>
        /// Text color, not in use, set in check boxes.
        /// </summary>
        public override Color TextColor { set; get; }

        // Internal backing field for BorderColor color.
        private Color borderColor;

        /// <summary>
        /// Border color sets the color of all checkboxes.
        /// </summary>
        public override Color BorderColor
        {
            set
            {
                borderColor = value;
                UpdateColor();
            }
            get
            {
                return borderColor;
            }
        }

        /// <summary>
        /// The stack housing all the check box item views
        /// </summary>
        StackLayout Stack { get; }

        /// <summary>
        /// Content to be inserted when list is buidl and filled.
        /// Content is won't to the loading inicator untile the list is filled with values.
        /// </summary>
        View ContentView { get; }

        /// <summary>
        /// Loading indicator shown while the list is building.
        /// </summary>
        ActivityIndicator LoadingIndicator { get; }

        /// <summary>
        /// A list can be a multiple select list. Get set in constructor.
        /// </summary>
        bool Multi { get; }

        public override int HtmlMaxHeight { set; get; }
    }
}
