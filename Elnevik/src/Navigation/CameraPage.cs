using System;
using System.Linq;
using System.Threading.Tasks;

using Elnevik.Tools;
using Elnevik.UI;
using Elnevik.UI.Camera;

using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Tools;

using Xamarin.Forms;

namespace Elnevik.Navigation
{
    /// <summary>
    /// Takes photos: a camera preview, a strip of the photos taken so far (temporary files; a tap
    /// opens one in the <see cref="FileViewerPage"/> to paint on or delete it) and the buttons
    /// shutter, camera switch, flash and torch. Accepting closes the page and hands the photos
    /// over through <see cref="Result"/>, e.g. to be added to a new entry; leaving otherwise
    /// discards them.
    /// </summary>
    public class CameraPage : DaguContentPage
    {
        /// <summary>
        /// Height of the thumbnail strip.
        /// </summary>
        private const double QueueHeight = 90;

        private readonly TaskCompletionSource<EcmClientFileInfo[]> result =
            new TaskCompletionSource<EcmClientFileInfo[]>(TaskCreationOptions.RunContinuationsAsynchronously);
        private readonly SvgButton shutterButton;
        private readonly SvgButton switchButton;
        private readonly SvgButton flashButton;
        private readonly SvgButton torchButton;
        private TaskCompletionSource<EcmClientFileInfo> pendingPhoto;

        public CameraPage(EcmContext context) : base(context)
        {
            Title = Translator.Dic.Camera;

            CameraView = new CameraView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            CameraView.ImageReady += CameraView_ImageReady;
            CameraView.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(CameraView.IsFlashAvailable) || e.PropertyName == nameof(CameraView.IsTorchAvailable)
                    || e.PropertyName == nameof(CameraView.Flash) || e.PropertyName == nameof(CameraView.Torch))
                {
                    UpdateButtons();
                }
            };

            PreviewQueue = new PreviewImageQueueView
            {
                context = context,
                StackHeight = QueueHeight - 10,
                HeightRequest = QueueHeight
            };

            var grid = new Grid { RowSpacing = 0 };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(QueueHeight) });
            grid.Children.Add(CameraView, 0, 0);
            grid.Children.Add(PreviewQueue, 0, 1);
            PageContent = grid;

            switchButton = CreateButton("fa-sync-alt", () => CameraView.Camera =
                CameraView.Camera == CameraView.CameraOptions.Rear ? CameraView.CameraOptions.Front : CameraView.CameraOptions.Rear);
            flashButton = CreateButton("fa-bolt", () => CameraView.Flash = (CameraView.FlashMode)(((int)CameraView.Flash + 1) % 3));
            torchButton = CreateButton("fa-lightbulb", () => CameraView.Torch = !CameraView.Torch);
            shutterButton = CreateButton("fa-camera", () => TakePhotoAsync());

            BottomBarContent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children = { switchButton, flashButton, torchButton, shutterButton }
            };
            BottomBarVisible = true;

            var acceptItem = new ToolbarItem
            {
                Text = Translator.Dic.Ok,
                Command = new Command(async () => await AcceptAsync())
            };
            if (Application.Current != null && Application.Current.Resources.TryGetValue("toolbar-save-leave", out var icon)
                && icon is OnPlatform<FileImageSource> platformIcon)
            {
                acceptItem.IconImageSource = (FileImageSource)platformIcon;
            }
            ToolbarItems.Add(acceptItem);

            UpdateButtons();
            // Leaving the page in any other way than accepting discards the photos.
            PageTask.ContinueWith(t => Device.BeginInvokeOnMainThread(() => Finish(false)));
        }

        public CameraView CameraView { get; }

        public PreviewImageQueueView PreviewQueue { get; }

        /// <summary>
        /// The photos taken so far, newest first.
        /// </summary>
        public EcmClientFileInfo[] Images => PreviewQueue.Images;

        /// <summary>
        /// Completes when the page is done: with the photos in the order they were taken when
        /// the user accepted, with an empty array (and the temporary files deleted) otherwise.
        /// </summary>
        public Task<EcmClientFileInfo[]> Result => result.Task;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CameraView.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            CameraView.OnDisappearing();
            base.OnDisappearing();
        }

        /// <summary>
        /// Takes a photo and queues it. Completes with its temporary file, or with null when no
        /// photo came (no camera, or it could not be stored). While a photo is on its way, the
        /// same task is returned.
        /// </summary>
        public Task<EcmClientFileInfo> TakePhotoAsync()
        {
            if (pendingPhoto != null)
            {
                return pendingPhoto.Task;
            }
            var pending = new TaskCompletionSource<EcmClientFileInfo>(TaskCreationOptions.RunContinuationsAsynchronously);
            pendingPhoto = pending;
            UpdateButtons();
            try
            {
                if (!CameraView.TakePhoto())
                {
                    CompletePhoto(null);
                }
            }
            catch (Exception e)
            {
                SelriVex.Tools.Logger.Log.Error(SelriVex.Tools.Logger.LOG_CHANNEL.UI, "Could not take a photo.", e);
                CompletePhoto(null);
                Navigation.ShowError(e);
            }
            return pending.Task;
        }

        /// <summary>
        /// Closes the page and hands the photos over through <see cref="Result"/>.
        /// </summary>
        public async Task AcceptAsync()
        {
            Finish(true);
            if (Navigation.NavigationStack.LastOrDefault() == this)
            {
                await Navigation.PopAsync().ConfigureAwait(true);
            }
        }

        private void CameraView_ImageReady(object sender, byte[] image)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                EcmClientFileInfo file = null;
                if (image != null && !result.Task.IsCompleted)
                {
                    file = await PreviewQueue.AddImage(image).ConfigureAwait(true);
                }
                CompletePhoto(file);
            });
        }

        private void CompletePhoto(EcmClientFileInfo file)
        {
            var pending = pendingPhoto;
            pendingPhoto = null;
            UpdateButtons();
            pending?.TrySetResult(file);
        }

        /// <summary>
        /// Ends the page once: releases the camera and completes <see cref="Result"/>.
        /// </summary>
        private void Finish(bool accepted)
        {
            if (result.Task.IsCompleted)
            {
                return;
            }
            CameraView.FreeResources();
            var images = PreviewQueue.Images.Reverse().ToArray();
            if (!accepted)
            {
                foreach (var image in images)
                {
                    DocumentFile.DeleteFile(image);
                }
                images = new EcmClientFileInfo[0];
            }
            result.TrySetResult(images);
        }

        private SvgButton CreateButton(string icon, Action action)
        {
            var button = new SvgButton
            {
                Source = icon,
                Color = Color.White,
                WidthRequest = 50,
                HeightRequest = 50
            };
            button.Clicked += (s, e) => action();
            return button;
        }

        private void UpdateButtons()
        {
            shutterButton.IsEnabled = pendingPhoto == null;
            flashButton.IsVisible = CameraView.IsFlashAvailable;
            torchButton.IsVisible = CameraView.IsTorchAvailable;
            // Flash: white off, yellow on, orange automatic; torch: yellow while on.
            flashButton.Color = CameraView.Flash == CameraView.FlashMode.On ? Color.Yellow
                : CameraView.Flash == CameraView.FlashMode.Auto ? Color.Orange : Color.White;
            torchButton.Color = CameraView.Torch ? Color.Yellow : Color.White;
        }
    }
}
