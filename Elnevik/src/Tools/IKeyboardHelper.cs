using System;

namespace Elnevik.Tools
{
    /// <summary>
    /// Dependency Service Interface, um Keyboard-Events zu behandeln
    /// </summary>
    public interface IKeyboardHelper
    {
        /// <summary>
        /// Methode, um das Keyboard zu verstecken
        /// </summary>
        void HideKeyboard();

        /// <summary>
        /// Sehnder, für wenn der Zustand des Keyboards wechselt
        /// </summary>
        event EventHandler<KeyboardEventArgs> KeyboardVisibilityChanged;
        /// <summary>
        /// Methode, um Event-Observer-Pattern auszulösen
        /// </summary>
        void AddObservers();
        /// <summary>
        /// Methode, um Event-Observer-Pattern zu entfernen
        /// </summary>
        void RemoveObservers();
    }
}
