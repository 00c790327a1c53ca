using System;

namespace Elnevik.UI
{
    /// <summary>
    /// The day chosen in a DatePickerView. The day may be one the month lacks (the picker keeps the
    /// selected day when it steps to a shorter month), so Date clamps it to the month's last day.
    /// </summary>
    public class DateSelectEventArgs : EventArgs
    {
        public DateSelectEventArgs(int year, int month, int day)
        {
            Year = year;
            Month = month;
            Day = day;
        }

        public int Year { get; }
        public int Month { get; }
        public int Day { get; }

        /// <summary>
        /// The chosen day at midnight, e.g. 31 for April gives 30 April.
        /// </summary>
        public DateTime Date => new DateTime(Year, Month, Math.Max(1, Math.Min(Day, DateTime.DaysInMonth(Year, Month))));
    }
}
