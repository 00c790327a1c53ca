using System;
using Xamarin.Forms;

namespace Elnevik.UI
{
    /// <summary>
    /// ContentView that reports taps as <see cref="Clicked"/>. It brings its own tap recognizer on
    /// every platform except UWP, where the owner adds one (see PopupMenuEntryView) and calls
    /// <see cref="InvokeClicked"/>.
    /// </summary>
    public class ClickableContentView : ContentView
    {
        public event EventHandler Clicked;

        public ClickableContentView()
        {
            if (Device.RuntimePlatform != Device.UWP)
            {
                GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(InvokeClicked)
                });
            }
        }

        /// <summary>
        /// Raises <see cref="Clicked"/> unless the view is disabled, as a tap would.
        /// </summary>
        public void InvokeClicked()
        {
            if (!IsEnabled)
            {
                return;
            }
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
