using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Elnevik.Tools;
using TranslatorLibrary.Translator;
using Xamarin.Forms;

namespace Elnevik.UI.PopupDialogs
{
    /// <summary>
    /// The overlay of a DaguContentPage that shows dialogs over the page content. Each dialog
    /// gets a layer of its own (a dimmed background and the dialog in a white frame at its
    /// <see cref="IDialog.Position"/>); the newest layer is on top. A Show call completes when the
    /// dialog's result is set (<see cref="DialogView{TResult}.Dismiss(TResult)"/>), and the layer
    /// is removed then. The dialogs shown are listed in <see cref="Dialogs"/>. A snack bar, if
    /// any, lies above all dialogs at the bottom.
    /// Rules from IDialog: a tap beside a volatile dialog dismisses it; when the page disappears
    /// (another page is pushed over it), volatile dialogs and those without PersistOnDisappearing
    /// are dismissed; when the page is popped, all are. The back button dismisses the top dialog
    /// unless it was shown as one that must be answered.
    /// All Show methods may be called from any thread; the dialogs are built and shown on the UI
    /// thread.
    /// </summary>
    public class PopupPresenter : Grid
    {
        /// <summary>
        /// Default time a snack bar stays, in milliseconds.
        /// </summary>
        public const int SnackBarDuration = 2500;

        private class ShownDialog
        {
            public IDialog Dialog;
            public View Layer;
            public bool Cancelable;
        }

        private readonly List<ShownDialog> shown = new List<ShownDialog>();

        /// <summary>
        /// The dialogs shown now, the oldest first.
        /// </summary>
        public IReadOnlyList<IDialog> Dialogs => shown.Select(s => s.Dialog).ToList();

        /// <summary>
        /// The dialog on top, or null.
        /// </summary>
        public IDialog CurrentDialog => shown.LastOrDefault()?.Dialog;

        /// <summary>
        /// The snack bar shown now, or null.
        /// </summary>
        public SnackBarView SnackBar { get; private set; }

        /// <summary>
        /// Raised after a dialog was added or removed.
        /// </summary>
        public event EventHandler DialogsChanged;

        public PopupPresenter()
        {
            RowSpacing = 0;
            ColumnSpacing = 0;
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Fill;
            // Without dialogs the overlay lets touches through to the page, but not past a snack
            // bar.
            CascadeInputTransparent = false;
            UpdateState();
        }

        #region Dialogs

        /// <summary>
        /// Shows the dialog and completes with its result. The back button dismisses it (with
        /// the default result).
        /// </summary>
        public Task<T> ShowPopupDialog<T>(DialogView<T> dialog)
        {
            return DaguExtensions.UIE(() => ShowDialog(dialog, true));
        }

        /// <summary>
        /// Shows an AlertDialog with the type's buttons. Null texts keep the type's defaults (Ok,
        /// Cancel, Yes, No); details go in small print below the text. Gives true for the
        /// positive button, false for No, null for Cancel or when the dialog is dismissed.
        /// </summary>
        public Task<bool?> ShowAlertDialog(string title, string text, DialogButtonBar.TYPE type, string icon, string details = null, string positiveText = null, string negativeText = null)
        {
            return DaguExtensions.UIE(() => ShowDialog(CreateAlert(title, text, type, icon, details, positiveText, negativeText), true));
        }

        /// <summary>
        /// A YES_NO AlertDialog. With allowCancel the user may also close it without an answer
        /// (back button), which gives null; without, only Yes (true) or No (false) close it.
        /// </summary>
        public Task<bool?> ShowQuestionDialog(string title, string text, bool allowCancel, string icon = null, string details = null, string positiveText = null, string negativeText = null)
        {
            return DaguExtensions.UIE(() => ShowDialog(CreateAlert(title, text, DialogButtonBar.TYPE.YES_NO, icon ?? "fa-question-circle", details, positiveText, negativeText), allowCancel));
        }

        /// <summary>
        /// A message with an OK button; the title defaults to "Information".
        /// </summary>
        public async Task ShowInfo(string text, string title = null, string icon = null)
        {
            await ShowAlertDialog(title ?? Translator.Dic.Information, text, DialogButtonBar.TYPE.OK, icon ?? "fa-info-circle").ConfigureAwait(true);
        }

        /// <summary>
        /// Shows the error in the user's words (TranslatorLibrary's HRMessage) and logs it. With
        /// details the message also names the raw error, and the full exception follows in small
        /// print.
        /// </summary>
        public async Task ShowError(Exception e, bool details = false)
        {
            DaguExtensions.LogError("ShowError", e);
            var text = e != null ? e.HRMessage(details) : Translator.Dic.ErrorOccured;
            await ShowAlertDialog(Translator.Dic.Error, text, DialogButtonBar.TYPE.OK, "fa-exclamation-triangle", details ? e?.ToString() : null).ConfigureAwait(true);
        }

        /// <summary>
        /// Shows an error text; with an exception its message in the user's words follows, and
        /// with details the full exception in small print.
        /// </summary>
        public async Task ShowError(string text, Exception e = null, bool details = false)
        {
            DaguExtensions.LogError(text, e);
            if (e != null)
            {
                text = text + "\n" + e.HRMessage(details);
            }
            await ShowAlertDialog(Translator.Dic.Error, text, DialogButtonBar.TYPE.OK, "fa-exclamation-triangle", details ? e?.ToString() : null).ConfigureAwait(true);
        }

        /// <summary>
        /// Shows a spinner with "Please wait!" until the task is done and gives the task's
        /// result (or throws its exception). The user cannot close it; a task that is already done
        /// shows nothing.
        /// </summary>
        public async Task<T> ShowWaitDialog<T>(Task<T> task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }
            if (task.IsCompleted)
            {
                return await task.ConfigureAwait(true);
            }
            WaitDialog dialog = null;
            await DaguExtensions.UIE(() =>
            {
                dialog = new WaitDialog();
                ShowDialog(dialog, false);
            }).ConfigureAwait(true);
            try
            {
                return await task.ConfigureAwait(true);
            }
            finally
            {
                await DaguExtensions.UIE(() => dialog.Dismiss(true)).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Shows the dialog in a new top layer and completes with its result; the layer goes
        /// when the result is set. Must run on the UI thread. A cancelable dialog is dismissed by
        /// the back button.
        /// </summary>
        internal async Task<T> ShowDialog<T>(DialogView<T> dialog, bool cancelable)
        {
            if (dialog == null)
            {
                throw new ArgumentNullException(nameof(dialog));
            }
            if (dialog.IsDismissed)
            {
                return await dialog.DialogTask.ConfigureAwait(true);
            }

            var entry = new ShownDialog
            {
                Dialog = dialog,
                Layer = CreateLayer(dialog),
                Cancelable = cancelable,
            };
            shown.Add(entry);
            // New layers go below the snack bar, which stays on top.
            int index = SnackBar != null ? Children.IndexOf(SnackBar) : Children.Count;
            Children.Insert(index < 0 ? Children.Count : index, entry.Layer);
            UpdateState();
            DialogsChanged?.Invoke(this, EventArgs.Empty);

            try
            {
                dialog.Appear();
                return await dialog.DialogTask.ConfigureAwait(true);
            }
            finally
            {
                // The result may be set on any thread; the layer goes on the UI thread.
                DaguExtensions.UIE(() => RemoveEntry(entry));
            }
        }

        private void RemoveEntry(ShownDialog entry)
        {
            if (!shown.Remove(entry))
            {
                return;
            }
            Children.Remove(entry.Layer);
            UpdateState();
            DialogsChanged?.Invoke(this, EventArgs.Empty);
        }

        private static AlertDialog CreateAlert(string title, string text, DialogButtonBar.TYPE type, string icon, string details, string positiveText, string negativeText)
        {
            return new AlertDialog
            {
                DialogType = type,
                TitleText = title ?? "",
                AlertText = text,
                Icon = icon ?? "fa-info-circle",
                Details = details,
                PositiveText = positiveText,
                NegativeText = negativeText,
            };
        }

        private View CreateLayer(View dialog)
        {
            var iDialog = (IDialog)dialog;
            var layer = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
            };

            var shield = new BoxView
            {
                Color = iDialog.IsForeground ? Color.FromRgba(0, 0, 0, 0.4) : Color.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
            };
            shield.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    if (iDialog.IsVolatile)
                    {
                        iDialog.Dismiss();
                    }
                })
            });
            layer.Children.Add(shield);

            var frame = new Frame
            {
                Content = dialog,
                Padding = 0,
                Margin = 20,
                CornerRadius = 4,
                HasShadow = true,
                IsClippedToBounds = true,
                BackgroundColor = Color.White,
            };
            SetPosition(frame, iDialog.Position);
            layer.Children.Add(frame);

            if (!iDialog.IsForeground)
            {
                // A background dialog neither dims nor blocks the page; only the dialog itself
                // takes touches.
                layer.InputTransparent = true;
                layer.CascadeInputTransparent = false;
                shield.InputTransparent = true;
            }
            return layer;
        }

        private static void SetPosition(View view, DialogPosition position)
        {
            switch (position)
            {
                case DialogPosition.TopLeft:
                    view.HorizontalOptions = LayoutOptions.Start;
                    view.VerticalOptions = LayoutOptions.Start;
                    break;
                case DialogPosition.TopRight:
                    view.HorizontalOptions = LayoutOptions.End;
                    view.VerticalOptions = LayoutOptions.Start;
                    break;
                case DialogPosition.BottomLeft:
                    view.HorizontalOptions = LayoutOptions.Start;
                    view.VerticalOptions = LayoutOptions.End;
                    break;
                case DialogPosition.BottomRight:
                    view.HorizontalOptions = LayoutOptions.End;
                    view.VerticalOptions = LayoutOptions.End;
                    break;
                default:
                    view.HorizontalOptions = LayoutOptions.Center;
                    view.VerticalOptions = LayoutOptions.Center;
                    break;
            }
        }

        /// <summary>
        /// The back button: dismisses the top dialog if it may be closed so, and tells whether a
        /// dialog took the press (any dialog does, so that the page stays while one is shown).
        /// </summary>
        public bool HandleBackButton()
        {
            var top = shown.LastOrDefault();
            if (top == null)
            {
                return false;
            }
            if (top.Cancelable || top.Dialog.IsVolatile)
            {
                top.Dialog.Dismiss();
            }
            return true;
        }

        /// <summary>
        /// The page disappears because another page covers it: volatile dialogs and those that
        /// do not persist are dismissed.
        /// </summary>
        internal void OnPageDisappearing()
        {
            foreach (var entry in shown.ToList().AsEnumerable().Reverse())
            {
                if (entry.Dialog.IsVolatile || !entry.Dialog.PersistOnDisappearing)
                {
                    entry.Dialog.Dismiss();
                }
            }
        }

        /// <summary>
        /// The page is gone: every dialog is dismissed.
        /// </summary>
        internal void DismissAll()
        {
            foreach (var entry in shown.ToList().AsEnumerable().Reverse())
            {
                entry.Dialog.Dismiss();
            }
        }

        #endregion

        #region Snack bar

        /// <summary>
        /// Shows a short message at the bottom, above the dialogs, for duration milliseconds;
        /// bottomOffset lifts it further above the bottom edge. A tap on it runs the action (if
        /// any) and hides it. A new snack bar replaces the one shown. The task completes when this
        /// snack bar is gone.
        /// </summary>
        public async Task ShowSnackBar(string text, Action action = null, string icon = null, int duration = SnackBarDuration, double bottomOffset = 0)
        {
            SnackBarView view = null;
            await DaguExtensions.UIE(() =>
            {
                HideSnackBar();
                view = new SnackBarView(text, icon, action)
                {
                    Margin = new Thickness(10, 10, 10, 10 + Math.Max(0, bottomOffset)),
                };
                view.Clicked += (s, e) =>
                {
                    HideSnackBar(view);
                    view.Action?.Invoke();
                };
                SnackBar = view;
                Children.Add(view);
                UpdateState();
            }).ConfigureAwait(true);

            var gone = view.Gone;
            await Task.WhenAny(gone, Task.Delay(Math.Max(0, duration))).ConfigureAwait(true);
            await DaguExtensions.UIE(() => HideSnackBar(view)).ConfigureAwait(true);
        }

        /// <summary>
        /// Removes the given snack bar, or any when null.
        /// </summary>
        private void HideSnackBar(SnackBarView view = null)
        {
            var current = SnackBar;
            if (current == null || (view != null && view != current))
            {
                return;
            }
            SnackBar = null;
            Children.Remove(current);
            current.SetGone();
            UpdateState();
        }

        /// <summary>
        /// The bar of <see cref="ShowSnackBar"/>: icon and text on a dark ground. A tap
        /// (Clicked) runs its action.
        /// </summary>
        public class SnackBarView : ClickableContentView
        {
            private readonly TaskCompletionSource<bool> gone = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            public string Text { get; }

            public Action Action { get; }

            internal Task Gone => gone.Task;

            public SnackBarView(string text, string icon, Action action)
            {
                Text = text;
                Action = action;

                var line = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10,
                };
                if (!string.IsNullOrEmpty(icon))
                {
                    line.Children.Add(new SvgImageView
                    {
                        Source = icon,
                        Color = Color.White,
                        WidthRequest = 24,
                        HeightRequest = 24,
                        VerticalOptions = LayoutOptions.Center,
                    });
                }
                line.Children.Add(new Label
                {
                    Text = text,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                });
                Content = new Frame
                {
                    Content = line,
                    BackgroundColor = Color.FromHex("#323232"),
                    CornerRadius = 4,
                    HasShadow = true,
                    Padding = new Thickness(15, 10),
                };
                HorizontalOptions = LayoutOptions.Fill;
                VerticalOptions = LayoutOptions.End;
            }

            internal void SetGone()
            {
                gone.TrySetResult(true);
            }
        }

        #endregion

        /// <summary>
        /// The overlay is visible while it shows something, and takes touches only while a
        /// dialog is shown.
        /// </summary>
        private void UpdateState()
        {
            IsVisible = shown.Count > 0 || SnackBar != null;
            InputTransparent = shown.Count == 0;
        }

        /// <summary>
        /// The spinner of <see cref="ShowWaitDialog{T}"/>.
        /// </summary>
        private class WaitDialog : DialogView<bool>
        {
            public WaitDialog()
            {
                // It lasts as long as its task, whatever page is pushed meanwhile.
                PersistOnDisappearing = true;
                var spinner = new ActivityIndicator
                {
                    IsRunning = true,
                    WidthRequest = 40,
                    HeightRequest = 40,
                    HorizontalOptions = LayoutOptions.Center,
                };
                spinner.SetDynamicResource(ActivityIndicator.ColorProperty, "BrandColor");
                var stack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(30, 20),
                    Spacing = 15,
                };
                stack.Children.Add(spinner);
                stack.Children.Add(new Label
                {
                    Text = Translator.Dic.PleaseWait,
                    HorizontalTextAlignment = TextAlignment.Center,
                });
                Content = stack;
            }
        }
    }
}
