using System;

namespace Elnevik.UI.IndexMask.UIValueFields
{
    /// <summary>
    /// The single-select item of a check list. It lives in this namespace on purpose: reached only
    /// through a using, the name would clash with Xamarin.Forms.RadioButton.
    /// RadioChecked reports every change of the checked state, whether the user or code made it.
    /// </summary>
    public class RadioButton : DaguCheckBox
    {
        public event Action<bool> RadioChecked;

        public RadioButton()
        {
            CheckedChanged += (s, e) => RadioChecked?.Invoke(e.Value);
        }

        /// <summary>
        /// The same state as the check box's; setting it raises RadioChecked when it changes.
        /// </summary>
        public new bool IsChecked
        {
            get => base.IsChecked;
            set => base.IsChecked = value;
        }
    }
}
