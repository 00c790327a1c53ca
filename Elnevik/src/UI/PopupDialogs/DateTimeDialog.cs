using System;
using Elnevik.UI.UIValueFields;
using SelriVex.Localization;
using Xamarin.Forms;

namespace Elnevik.UI.PopupDialogs
{
    /// <summary>
    /// Lets the user pick a date (calendar of DatePickerView), a time (TimePicker) or both,
    /// depending on the type. The value chosen so far is shown at the top, formatted by the
    /// formatter when one is given. OK closes with the value (for DATE at midnight, for TIME on the
    /// day of the start value), Cancel with null.
    /// </summary>
    public class DateTimeDialog : DialogView<DateTime?>
    {
        private readonly UIDateTimeMaskValueField.TYPE type;
        private readonly LocalizedFormatter formatter;
        private readonly DatePickerView datePicker;
        private readonly TimePicker timePicker;
        private readonly Label valueLabel;
        private DateTime value;

        public DialogButtonBar DialogButton { get; }

        /// <summary>
        /// The value chosen so far; setting it moves the calendar and the time picker there.
        /// </summary>
        public DateTime Value
        {
            get => value;
            set
            {
                this.value = value;
                // The pickers report their parts back through their events; afterwards the value
                // is set once more as given, seconds included.
                datePicker?.NavigateMonth(value.Date);
                if (timePicker != null)
                {
                    timePicker.Time = value.TimeOfDay;
                }
                this.value = value;
                UpdateValueLabel();
            }
        }

        /// <param name="type">Which parts to pick.</param>
        /// <param name="value">Start value; now when null.</param>
        /// <param name="valueFormatter">Formats the value shown; the current culture when null.</param>
        public DateTimeDialog(UIDateTimeMaskValueField.TYPE type, DateTime? value = null, LocalizedFormatter valueFormatter = null)
        {
            this.type = type;
            formatter = valueFormatter;

            var title = new TitleView
            {
                TitleIcon = type == UIDateTimeMaskValueField.TYPE.TIME ? "fa-clock" : "fa-calendar-alt",
                Label = type == UIDateTimeMaskValueField.TYPE.DATE ? Translator.Dic.DateDialogTitle
                    : type == UIDateTimeMaskValueField.TYPE.TIME ? Translator.Dic.TimeDialogTitle
                    : Translator.Dic.DateTimeDialogTitle,
            };
            valueLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(10, 5, 10, 5),
            };

            var stack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
            };
            stack.Children.Add(title);
            stack.Children.Add(valueLabel);

            if (type != UIDateTimeMaskValueField.TYPE.TIME)
            {
                datePicker = new DatePickerView();
                datePicker.OnDateSelected += DatePicker_OnDateSelected;
                stack.Children.Add(datePicker);
            }
            if (type != UIDateTimeMaskValueField.TYPE.DATE)
            {
                timePicker = new TimePicker
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Format = "t",
                };
                timePicker.PropertyChanged += TimePicker_PropertyChanged;
                stack.Children.Add(timePicker);
            }

            DialogButton = new DialogButtonBar
            {
                Type = DialogButtonBar.TYPE.OK_CANCEL,
            };
            DialogButton.OnButtonClicked += DialogButton_OnButtonClicked;
            stack.Children.Add(DialogButton);

            Content = stack;
            WidthRequest = 320;

            var start = value ?? DateTime.Now;
            Value = type == UIDateTimeMaskValueField.TYPE.DATE ? start.Date : new DateTime(start.Year, start.Month, start.Day, start.Hour, start.Minute, 0);
        }

        private void DatePicker_OnDateSelected(object sender, DateSelectEventArgs e)
        {
            // The calendar's CurrentDate is the selected day; the time part stays as chosen here.
            var day = datePicker.CurrentDate.Date;
            value = day + value.TimeOfDay;
            UpdateValueLabel();
        }

        private void TimePicker_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
            {
                var time = timePicker.Time;
                value = value.Date + new TimeSpan(time.Hours, time.Minutes, 0);
                UpdateValueLabel();
            }
        }

        private void UpdateValueLabel()
        {
            if (valueLabel == null)
            {
                return;
            }
            switch (type)
            {
                case UIDateTimeMaskValueField.TYPE.DATE:
                    valueLabel.Text = formatter != null ? formatter.FormatDate(value) : value.ToString("d");
                    break;
                case UIDateTimeMaskValueField.TYPE.TIME:
                    valueLabel.Text = formatter != null ? formatter.FormatTime(value) : value.ToString("t");
                    break;
                default:
                    valueLabel.Text = formatter != null ? formatter.FormatDateTime(value) : value.ToString("g");
                    break;
            }
        }

        private void DialogButton_OnButtonClicked(DialogButtonBar.BUTTON button)
        {
            if (button == DialogButtonBar.BUTTON.OK)
            {
                Dismiss(type == UIDateTimeMaskValueField.TYPE.DATE ? value.Date : value);
                return;
            }
            Dismiss(null);
        }
    }
}
