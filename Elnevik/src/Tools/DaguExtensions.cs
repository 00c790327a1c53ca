using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Elnevik.Navigation;
using Elnevik.UI.PopupDialogs;
using SelriVex.Tools;
using SelriVex.Tools.Logger;
using Xamarin.Forms;

namespace Elnevik.Tools
{
    /// <summary>
    /// Helpers for the UI: running code on the UI thread (UIE) and showing dialogs through an
    /// INavigation. The dialogs go to the PopupPresenter of the page on top of that navigation.
    /// </summary>
    public static class DaguExtensions
    {
        #region UI thread

        /// <summary>
        /// Runs the action on the UI thread; at once when the caller is already on it. The task
        /// completes when the action has run and carries its exception; an exception is also
        /// logged, since callers often do not await.
        /// </summary>
        public static Task UIE(Action action)
        {
            return UIE<bool>(() =>
            {
                action();
                return Task.FromResult(true);
            });
        }

        /// <summary>
        /// Starts the function on the UI thread and completes with the task it returns.
        /// </summary>
        public static Task UIE(Func<Task> func)
        {
            return UIE<bool>(async () =>
            {
                await func().ConfigureAwait(true);
                return true;
            });
        }

        /// <summary>
        /// Starts the function on the UI thread and completes with the result of its task.
        /// </summary>
        public static Task<T> UIE<T>(Func<Task<T>> func)
        {
            if (!Device.IsInvokeRequired)
            {
                return Observe(Invoke(func));
            }
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    tcs.TrySetResult(await func().ConfigureAwait(true));
                }
                catch (Exception e)
                {
                    tcs.TrySetException(e);
                }
            });
            return Observe(tcs.Task);
        }

        /// <summary>
        /// A synchronous exception of func becomes the exception of the returned task.
        /// </summary>
        private static Task<T> Invoke<T>(Func<Task<T>> func)
        {
            try
            {
                return func();
            }
            catch (Exception e)
            {
                return Task.FromException<T>(e);
            }
        }

        private static async Task<T> Observe<T>(Task<T> task)
        {
            try
            {
                return await task.ConfigureAwait(true);
            }
            catch (Exception e)
            {
                LogError("UIE: " + e.TypeAndMessage(), e);
                throw;
            }
        }

        #endregion

        #region Dialogs

        /// <summary>
        /// The presenter of the page on top of this navigation: the top modal page, else the top
        /// page of the stack, else the page shown now (<see cref="DaguContentPage.CurrentPage"/>).
        /// </summary>
        public static PopupPresenter GetPopupPresenter(this INavigation navigation)
        {
            Page top = null;
            if (navigation != null)
            {
                top = navigation.ModalStack.LastOrDefault() ?? navigation.NavigationStack.LastOrDefault();
            }
            var page = DaguContentPage.Unwrap(top) ?? DaguContentPage.CurrentPage;
            if (page == null)
            {
                throw new InvalidOperationException("There is no page to show the dialog on.");
            }
            return page.PopupPresenter;
        }

        /// <summary>
        /// Shows an AlertDialog; see <see cref="PopupPresenter.ShowAlertDialog"/>.
        /// </summary>
        public static Task<bool?> ShowAlertDialog(this INavigation navigation, string title, string text, DialogButtonBar.TYPE type, string icon, string details = null, string positiveText = null, string negativeText = null)
        {
            return navigation.GetPopupPresenter().ShowAlertDialog(title, text, type, icon, details, positiveText, negativeText);
        }

        /// <summary>
        /// Shows a yes/no question; see <see cref="PopupPresenter.ShowQuestionDialog"/>.
        /// </summary>
        public static Task<bool?> ShowQuestionDialog(this INavigation navigation, string title, string text, bool allowCancel, string icon = null, string details = null, string positiveText = null, string negativeText = null)
        {
            return navigation.GetPopupPresenter().ShowQuestionDialog(title, text, allowCancel, icon, details, positiveText, negativeText);
        }

        /// <summary>
        /// Shows the dialog over the top page and completes with its result.
        /// </summary>
        public static Task<T> ShowPopupDialog<T>(this INavigation navigation, DialogView<T> dialog)
        {
            return navigation.GetPopupPresenter().ShowPopupDialog(dialog);
        }

        /// <summary>
        /// Lets the user pick one of the choices; null when the dialog is closed without one.
        /// </summary>
        public static Task<ChoiceDialog.Choice> ShowChoiceDialog(this INavigation navigation, string title, List<ChoiceDialog.Choice> choices, string icon = null)
        {
            return navigation.GetPopupPresenter().ShowPopupDialog(new ChoiceDialog(title, choices, icon));
        }

        /// <summary>
        /// Shows a short message at the bottom of the top page; see
        /// <see cref="PopupPresenter.ShowSnackBar"/>.
        /// </summary>
        public static Task ShowSnackBar(this INavigation navigation, string text, Action action = null, string icon = null, int duration = PopupPresenter.SnackBarDuration, double bottomOffset = 0)
        {
            return navigation.GetPopupPresenter().ShowSnackBar(text, action, icon, duration, bottomOffset);
        }

        /// <summary>
        /// Shows the error in the user's words; see <see cref="PopupPresenter.ShowError(Exception, bool)"/>.
        /// </summary>
        public static Task ShowError(this INavigation navigation, Exception exception, bool details = false)
        {
            return navigation.GetPopupPresenter().ShowError(exception, details);
        }

        /// <summary>
        /// Shows an error text; see <see cref="PopupPresenter.ShowError(string, Exception, bool)"/>.
        /// </summary>
        public static Task ShowError(this INavigation navigation, string text, Exception exception = null, bool details = false)
        {
            return navigation.GetPopupPresenter().ShowError(text, exception, details);
        }

        #endregion

        #region Colors

        /// <summary>
        /// Parses a colour string (hex, rgb(), rgba() or a few names, see
        /// SelriVex.Tools.Extensions.ToColor) into a Forms colour; white when it cannot be read.
        /// </summary>
        public static Color ToFormsColor(this string self)
        {
            return self.ToColor();
        }

        #endregion

        internal static void LogError(string message, Exception e = null)
        {
            try
            {
                if (e != null)
                {
                    Log.Error(LOG_CHANNEL.UI, message, e);
                }
                else
                {
                    Log.Error(LOG_CHANNEL.UI, message);
                }
            }
            catch (Exception)
            {
                // No log is set up (Log.FileHelper is null).
            }
        }
    }

    /// <summary>
    /// The older name of <see cref="DaguExtensions"/>; it carries only UIE.
    /// </summary>
    public static class PrinozaExtensions
    {
        /// <summary>
        /// Same as <see cref="DaguExtensions.UIE(Action)"/>.
        /// </summary>
        public static Task UIE(Action action)
        {
            return DaguExtensions.UIE(action);
        }
    }
}
