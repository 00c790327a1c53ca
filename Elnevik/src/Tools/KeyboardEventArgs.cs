/*
 * Carries one flag, KeyboardShown, set by the constructor and writable afterwards.
 */
using System;

namespace Elnevik.Tools
{
    public class KeyboardEventArgs : EventArgs
    {
        public KeyboardEventArgs(bool shown)
        {
            KeyboardShown = shown;
        }
        public bool KeyboardShown { get; set; }
    }
}
