using System;
using System.Threading.Tasks;

namespace Elnevik.UI.IndexMask
{
    /// <summary>
    /// All three return one DateTime. When only a date or only a time is wanted, the other part
    /// must be MinValue.
    /// </summary>
    internal interface IDateTimePicker
    {
        /// <summary>
        /// DatePicker starten.
        /// Achtung: benutzen Sie immer nur Date, Time oder DateTime
        /// Wenn Sie Date oder Time verwenden wollen, muss der Wert des anderen auf MinValue gesetzt werden!!!
        /// </summary>
        /// <returns></returns>
        Task<DateTime> PickDate();

        /// <summary>
        /// TimePicker starten.
        /// Achtung: benutzen Sie immer nur Date, Time oder DateTime
        /// Wenn Sie Date oder Time verwenden wollen, muss der Wert des anderen auf MinValue gesetzt werden!!!
        /// </summary>
        /// <returns></returns>
        Task<DateTime> PickTime();

        /// <summary>
        /// DateTime-Picker starten.
        /// Achtung: benutzen Sie immer nur Date, Time oder DateTime
        /// Wenn Sie Date oder Time verwenden wollen, muss der Wert des anderen auf MinValue gesetzt werden!!!
        /// </summary>
        /// <returns></returns>
        Task<DateTime> PickDateTime();
    }
}
