/*
 * Shows a one-month calendar grid and reports the picked date. NavigateMonth(DateTime) is the
 * entry point: it stores the date and selected day, rewrites the month header and rebuilds the
 * grid, then raises OnDateSelected. The month buttons go through NavigateMonth(int), which works
 * out a target date and hands it to that entry point. Each day label's tap handler changes the
 * highlight in place and raises the same event. labelDict and selectedDay are the state shared
 * between the grid builder and the tap handlers.
 */
using System;
using System.Collections.Generic;
using Elnevik.Tools;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;

namespace Elnevik.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DatePickerView
    {
        /// <summary>
        /// Maps day number to its label for the month currently shown, so a tap can find and clear
        /// the previously highlighted day; it is cleared together with the grid.
        /// </summary>
        private readonly Dictionary<int, Label> labelDict = new Dictionary<int, Label>();

        private readonly Color TextColorNormal = Color.FromHex("#212121");
        private readonly Color TextColorSelected = Color.FromHex("#fafafa");
        private readonly Color BackgroundColorTopRow = Color.FromHex("#e0e0e0");
        private readonly Color BackgroundColorNormal = Color.White;
        // BrandColor is a Color resource; without one the selected day is gray.
        private readonly Color BackgroundColorSelected =
            Application.Current?.Resources != null && Application.Current.Resources.TryGetValue("BrandColor", out var brand) && brand is Color brandColor
                ? brandColor : Color.Gray;

        /// <summary>
        /// Raised after every navigation and every tap, carrying year, month and day but no time of
        /// day.
        /// </summary>
        public event DateSelectHandler OnDateSelected;

        private DateTime currentDate;

        public DateTime CurrentDate
        {
            get => currentDate;
            set
            {
                if (currentDate != value)
                {
                    currentDate = value;
                }
            }
        }

        /// <summary>
        /// Stays 0 until NavigateMonth(DateTime) first runs, which makes the day constructor in
        /// NavigateMonth(int) throw and fall back to the month's last day.
        /// </summary>
        private int selectedDay;

        public DatePickerView()
        {
            // Nothing in this class fills DateTimeGrid until NavigateMonth(DateTime) is called.
            InitializeComponent();
        }

        public delegate void DateSelectHandler(object sender, DateSelectEventArgs e);

        private void MonthMinusButton_Clicked(object sender, EventArgs args)
        {
            NavigateMonth(-1);
        }

        private void MonthPlusButton_Clicked(object sender, EventArgs args)
        {
            NavigateMonth(1);
        }

        public void NavigateMonth(int diff)
        {
            var month = CurrentDate.Month;
            var year = CurrentDate.Year;

            // Wraps across the year boundary: December with diff 1 gives January of the next year,
            // and January with -1 gives December of the previous year.
            if (month + diff > 12)
            {
                year++;
                month = 1;
            }
            else if (month + diff < 1)
            {
                year--;
                month = 12;
            }
            else
            {
                month = month + diff;
            }

            DateTime targetDate;

            try
            {
                // The result has a midnight time, so navigating by month drops the hour and minute
                // kept by the tap handler.
                targetDate = new DateTime(year, month, selectedDay);
            }
            catch (Exception)
            {
                // Clamps days the target month lacks: day 31 moving from March to April throws, so
                // April 30 is used instead.
                targetDate = new DateTime(year, month, DateTime.DaysInMonth(year, month));
            }

            // NavigateMonth(DateTime) raises OnDateSelected once for the new month.
            NavigateMonth(targetDate);
        }

        public void NavigateMonth(DateTime month)
        {
            CurrentDate = month;
            // Must be set before CreateGrid, which picks the highlighted label by comparing
            // against selectedDay.
            selectedDay = month.Day;
            CreateHeader(month);
            CreateGrid(month);
            OnDateSelected?.Invoke(this, new DateSelectEventArgs(CurrentDate.Year, CurrentDate.Month, selectedDay));
        }

        private void CreateHeader(DateTime dateTime)
        {
            // "MMMM" gives the month name in the current culture.
            MonthYearLabel.Text = dateTime.ToString("MMMM yyyy");
        }

        private void CreateGrid(DateTime month)
        {
            // Column index for day 1, with Monday as 0, so it lines up under the header labels
            // built below.
            var col = GetFirstWeekDayOfMonth(month);
            var daysInMonth = DateTime.DaysInMonth(month.Year, month.Month);
            var row = 1;

            DateTimeGrid.Children.Clear();
            labelDict.Clear();

            // Row 0 holds the weekday headers, and days start at row 1.
            DateTimeGrid.Children.Add(CreateTopRowLabel(0), 0, 0);
            DateTimeGrid.Children.Add(CreateTopRowLabel(1), 1, 0);
            DateTimeGrid.Children.Add(CreateTopRowLabel(2), 2, 0);
            DateTimeGrid.Children.Add(CreateTopRowLabel(3), 3, 0);
            DateTimeGrid.Children.Add(CreateTopRowLabel(4), 4, 0);
            DateTimeGrid.Children.Add(CreateTopRowLabel(5), 5, 0);
            DateTimeGrid.Children.Add(CreateTopRowLabel(6), 6, 0);

            for (var i = 0; i < daysInMonth; i++)
            {
                var dayNr = i + 1;
                var dayLabel = new Label
                {
                    BackgroundColor = dayNr == selectedDay ? BackgroundColorSelected : BackgroundColorNormal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 14,
                    TextColor = dayNr == selectedDay ? TextColorSelected : TextColorNormal,
                    Text = dayNr.ToString()
                };

                var gesture = new TapGestureRecognizer();

                // dayNr and dayLabel are declared inside the loop, so each handler captures its
                // own day rather than the last one.
                gesture.Tapped += (s, e) =>
                {
                    // Un-highlights the old day in place, so a tap does not rebuild the grid.
                    labelDict[selectedDay].BackgroundColor = BackgroundColorNormal;
                    labelDict[selectedDay].TextColor = TextColorNormal;
                    selectedDay = dayNr;
                    // Keeps the hour and minute of CurrentDate but sets seconds to zero.
                    CurrentDate = new DateTime(CurrentDate.Year, CurrentDate.Month, selectedDay, CurrentDate.Hour,
                        CurrentDate.Minute, 0);
                    dayLabel.BackgroundColor = BackgroundColorSelected;
                    dayLabel.TextColor = TextColorSelected;
                    OnDateSelected?.Invoke(this,
                        new DateSelectEventArgs(CurrentDate.Year, CurrentDate.Month, selectedDay));
                };

                dayLabel.GestureRecognizers.Add(gesture);

                DateTimeGrid.Children.Add(dayLabel, col, row);
                labelDict.Add(dayNr, dayLabel);
                col++;

                // Wraps after Sunday: for a month starting on Wednesday, day 1 sits at column 2,
                // row 1, day 5 at column 6, and day 6 at column 0, row 2. A 31-day month starting
                // on Sunday reaches row 6.
                if (col == 7)
                {
                    row++;
                    col = 0;
                }
            }
        }

        private Label CreateTopRowLabel(int weekday)
        {
            // Index 0 is Monday and 6 is Sunday, matching the column numbers from
            // GetFirstWeekDayOfMonth; an index outside 0 to 6 throws.
            var day = new[]
            {
                Translator.Dic.DateTimePickerWeekdayMon, Translator.Dic.DateTimePickerWeekdayTue,
                Translator.Dic.DateTimePickerWeekdayWed, Translator.Dic.DateTimePickerWeekdayThu,
                Translator.Dic.DateTimePickerWeekdayFri, Translator.Dic.DateTimePickerWeekdaySat,
                Translator.Dic.DateTimePickerWeekdaySun
            }[weekday];
            return CreateTopRowLabel(day);
        }

        private Label CreateTopRowLabel(string text)
        {
            return new Label
            {
                BackgroundColor = BackgroundColorTopRow,
                FontSize = 14,
                Text = text,
                TextColor = TextColorNormal,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
        }

        private int GetFirstWeekDayOfMonth(DateTime month)
        {
            // .NET numbers Sunday as 0, so the switch below shifts to a Monday-first week; for
            // example, a month starting on Sunday returns 6, the last column.
            var itemDate = new DateTime(month.Year, month.Month, 1);
            var foundWeekDay = 0;
            switch (itemDate.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    foundWeekDay = 0;
                    break;
                case DayOfWeek.Tuesday:
                    foundWeekDay = 1;
                    break;
                case DayOfWeek.Wednesday:
                    foundWeekDay = 2;
                    break;
                case DayOfWeek.Thursday:
                    foundWeekDay = 3;
                    break;
                case DayOfWeek.Friday:
                    foundWeekDay = 4;
                    break;
                case DayOfWeek.Saturday:
                    foundWeekDay = 5;
                    break;
                case DayOfWeek.Sunday:
                    foundWeekDay = 6;
                    break;
            }

            return foundWeekDay;
        }
    }
}
