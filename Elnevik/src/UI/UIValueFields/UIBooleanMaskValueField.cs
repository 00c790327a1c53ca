using SelriVex.Control;
using SelriVex.Tools;
using Xamarin.Forms;

namespace Elnevik.UI.UIValueFields
{
    /// <summary>
    /// Yes/no field as a check box; every change of the box is a user value.
    /// </summary>
    public class UIBooleanMaskValueField : UIMaskValueField
    {
        private bool silent;
        private bool enabled = true;

        public UIBooleanMaskValueField(EcmClientMaskField ecmClientMaskField) : base(ecmClientMaskField)
        {
            CheckBox = new DaguCheckBox { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
            CheckBox.CheckedChanged += (s, e) =>
            {
                if (!silent)
                {
                    InvokeValueChanged(e.Value);
                }
            };
            Content = CheckBox;
        }

        public DaguCheckBox CheckBox { get; }

        /// <summary>
        /// Accepts bools and their text forms ("true", "1", ...); null unchecks.
        /// </summary>
        public override object Value
        {
            get => CheckBox.IsChecked;
            set
            {
                silent = true;
                CheckBox.IsChecked = value is bool b ? b : (value?.ToString() ?? "").ToBool();
                silent = false;
            }
        }

        public override bool EnableValueField
        {
            get => enabled;
            set
            {
                enabled = value;
                CheckBox.IsEnabled = value;
            }
        }

        /// <summary>
        /// Not used by this field.
        /// </summary>
        public override bool IsLookup { get; set; }

        /// <summary>
        /// A check box always holds a value, so Required changes nothing visible.
        /// </summary>
        public override bool Required { get; set; }

        public override string TextAlign { get; set; }

        public override string UnitSign { get; set; }

        public override Color TextColor { get; set; }

        public override Color BorderColor
        {
            get => CheckBox.Color;
            set => CheckBox.Color = value;
        }

        public override int HtmlMaxHeight { get; set; }
    }
}
