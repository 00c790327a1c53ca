/*
 * A Xamarin.Forms view that works as a dialog whose outcome callers await through DialogTask;
 * Appear runs the OnAppearing hook, and the first dismissal runs OnDismiss and completes the task.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Elnevik.UI.PopupDialogs
{
    public class DialogView<TResult> : ContentView, IDialog
    {
        private TaskCompletionSource<TResult> dialogTcs = new TaskCompletionSource<TResult>();
        public DialogPosition Position { get; set; }
        public bool IsDismissed { get; private set; }

        public bool PersistOnDisappearing { get; protected set; }
        public bool IsVolatile { get; protected set; }
        public bool IsForeground { get; protected set; } = true;
        public Task<TResult> DialogTask
        {
            get => dialogTcs.Task;
        }
        public void Appear()
        {
            OnAppearing();
        }

        public void Dismiss(TResult result)
        {
            // Any later Dismiss or DismissError returns here, so OnDismiss runs at most once and
            // the task keeps its first outcome.
            if (IsDismissed) return;
            OnDismiss(result);
            IsDismissed = true;
            dialogTcs.TrySetResult(result);
        }

        public void DismissError(Exception exception)
        {
            if (IsDismissed) return;
            // On error the hook still runs, but gets default(TResult) instead of a result.
            OnDismiss(default);
            IsDismissed = true;
            dialogTcs.TrySetException(exception);
        }

        public void Dismiss()
        {
            // Completes the task with default(TResult), such as null for reference types or 0 for
            // int.
            Dismiss(default);
        }
        protected virtual void OnAppearing() { }
        protected virtual void OnDismiss(TResult result) { }
    }
}
