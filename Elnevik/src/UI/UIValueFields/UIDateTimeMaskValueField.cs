using System;
using Elnevik.Tools;
using Elnevik.UI.PopupDialogs;
using SelriVex.Control;
using SelriVex.Localization;
using SelriVex.Tools.Logger;
using Xamarin.Forms;

namespace Elnevik.UI.UIValueFields
{
    /// <summary>
    /// Date, time or date-time field: typed text is read with the account's value formatter, the
    /// calendar button picks the value with the DateTimeDialog.
    /// </summary>
    public class UIDateTimeMaskValueField : UITextMaskValueField
    {
        /// <summary>
        /// Which part of a DateTime the field edits.
        /// </summary>
        public enum TYPE
        {
            DATETIME,
            DATE,
            TIME
        }

        public UIDateTimeMaskValueField(EcmClientMaskField ecmClientMaskField, TYPE type) : base(ecmClientMaskField)
        {
            Type = type;
            PickerButton = new SvgButton
            {
                Source = type == TYPE.TIME ? "fa-clock" : "fa-calendar",
                WidthRequest = 40,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center,
                Color = Application.Current?.Resources != null && Application.Current.Resources.TryGetValue("BrandColor", out var brand) && brand is Color brandColor ? brandColor : Color.Gray,
            };
            PickerButton.Clicked += PickerButton_Clicked;

            var grid = new Grid
            {
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                }
            };
            grid.Children.Add(Entry, 0, 0);
            grid.Children.Add(PickerButton, 1, 0);
            Content = grid;
        }

        public TYPE Type { get; }

        /// <summary>
        /// Opens the DateTimeDialog.
        /// </summary>
        public SvgButton PickerButton { get; }

        private IValueFormatter Formatter => EcmMaskField.Context.ValueFormatter;

        public override bool EnableValueField
        {
            get => base.EnableValueField;
            set
            {
                base.EnableValueField = value;
                PickerButton.IsEnabled = value;
            }
        }

        /// <summary>
        /// A text that parses gives a DateTime; one that doesn't is passed on as text (the entry
        /// then stores no date).
        /// </summary>
        protected override object ParseText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            DateTime result;
            bool parsed;
            switch (Type)
            {
                case TYPE.DATE:
                    parsed = Formatter.TryParseDate(text, out result) || Formatter.TryParseDateTime(text, out result);
                    break;
                case TYPE.TIME:
                    parsed = Formatter.TryParseTime(text, out result) || Formatter.TryParseDateTime(text, out result);
                    break;
                default:
                    parsed = Formatter.TryParseDateTime(text, out result) || Formatter.TryParseDate(text, out result);
                    break;
            }
            return parsed ? result : text;
        }

        protected override string FormatValue(object value)
        {
            if (value is DateTime date)
            {
                switch (Type)
                {
                    case TYPE.DATE:
                        return Formatter.FormatDate(date);
                    case TYPE.TIME:
                        return Formatter.FormatTime(date);
                    default:
                        return Formatter.FormatDateTime(date);
                }
            }
            return base.FormatValue(value);
        }

        private async void PickerButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The dialog starts at the field's date, or today when it holds none.
                var dialog = new DateTimeDialog(Type, Value as DateTime?, Formatter as LocalizedFormatter);
                DateTime? picked = await Navigation.ShowPopupDialog<DateTime?>(dialog);
                // A dismissed dialog leaves the value as it is.
                if (picked.HasValue)
                {
                    Value = picked.Value;
                    InvokeValueChanged(picked.Value);
                }
            }
            catch (Exception ex)
            {
                Log.Error(LOG_CHANNEL.UI, "DateTimeDialog failed for " + EcmMaskField, ex);
            }
        }
    }
}
