using System;

using Xamarin.Forms;

namespace Elnevik.UI
{
    /// <summary>
    /// Camera preview with capture. The platform renderer (Droid CameraViewRenderer) shows the
    /// preview, takes the photo on <see cref="PhotoDelegate"/> and reports back through the
    /// Invoke methods and <see cref="GetReadyimage"/>; the page uses <see cref="TakePhoto"/>,
    /// <see cref="Flash"/>, <see cref="Torch"/> and <see cref="ImageReady"/>.
    /// </summary>
    public class CameraView : View
    {
        public enum CameraOptions
        {
            Rear,
            Front
        }

        public enum FlashMode
        {
            Off,
            On,
            Auto
        }

        public static readonly BindableProperty CameraProperty =
            BindableProperty.Create(nameof(Camera), typeof(CameraOptions), typeof(CameraView), CameraOptions.Rear);

        private FlashMode flash = FlashMode.Off;
        private bool torch;
        private bool isFlashAvailable;
        private bool isTorchAvailable;
        private Size previewSize;
        private int orientation;

        /// <summary>
        /// Asks the renderer for a photo; it answers with <see cref="GetReadyimage"/>.
        /// </summary>
        public event Action PhotoDelegate;

        /// <summary>
        /// A photo has been taken (JPEG bytes). It may arrive on another thread.
        /// </summary>
        public event EventHandler<byte[]> ImageReady;

        /// <summary>
        /// For the renderer: <see cref="Flash"/> and <see cref="Torch"/> changed.
        /// </summary>
        public event EventHandler<FlashMode> FlashModeChanged;
        public event EventHandler<bool> TorchModeChanged;

        /// <summary>
        /// For the renderer: the page appears or disappears (open or pause the camera), or is
        /// done with the camera (release it).
        /// </summary>
        public event EventHandler ViewAppaering;
        public event EventHandler ViewDissapaering;
        public event EventHandler FreeAllRessources;

        /// <summary>
        /// Which camera is shown.
        /// </summary>
        public CameraOptions Camera
        {
            get { return (CameraOptions)GetValue(CameraProperty); }
            set { SetValue(CameraProperty, value); }
        }

        public FlashMode Flash
        {
            get
            {
                return flash;
            }
            set
            {
                if (flash == value)
                {
                    return;
                }
                flash = value;
                OnPropertyChanged();
                FlashModeChanged?.Invoke(this, value);
            }
        }

        /// <summary>
        /// The flash as a steady light.
        /// </summary>
        public bool Torch
        {
            get
            {
                return torch;
            }
            set
            {
                if (torch == value)
                {
                    return;
                }
                torch = value;
                OnPropertyChanged();
                TorchModeChanged?.Invoke(this, value);
            }
        }

        /// <summary>
        /// Whether the current camera has a flash (resp. a torch), as the renderer reported.
        /// </summary>
        public bool IsFlashAvailable
        {
            get { return isFlashAvailable; }
            private set { isFlashAvailable = value; OnPropertyChanged(); }
        }

        public bool IsTorchAvailable
        {
            get { return isTorchAvailable; }
            private set { isTorchAvailable = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Size of the camera preview in pixels, as the renderer reported; empty before.
        /// </summary>
        public Size PreviewSize
        {
            get { return previewSize; }
            private set { previewSize = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Rotation of the device as the renderer reported it.
        /// </summary>
        public int Orientation
        {
            get { return orientation; }
            private set { orientation = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Asks for a photo. False when no renderer listens, so that none will come.
        /// </summary>
        public bool TakePhoto()
        {
            var photo = PhotoDelegate;
            if (photo == null)
            {
                return false;
            }
            photo();
            return true;
        }

        public void OnAppearing()
        {
            ViewAppaering?.Invoke(this, EventArgs.Empty);
        }

        public void OnDisappearing()
        {
            ViewDissapaering?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Releases the camera; the page calls it when it is closed.
        /// </summary>
        public void FreeResources()
        {
            FreeAllRessources?.Invoke(this, EventArgs.Empty);
        }

        #region Renderer callbacks

        public void GetReadyimage(byte[] image)
        {
            ImageReady?.Invoke(this, image);
        }

        public void InvokePreviewSizeAvaible(Size size)
        {
            PreviewSize = size;
        }

        public void InvokeOrientationChanged(int orientation)
        {
            Orientation = orientation;
        }

        public void InvokeFlashModeAvailble()
        {
            IsFlashAvailable = true;
        }

        public void InvokeTorchModeAvailble()
        {
            IsTorchAvailable = true;
        }

        #endregion
    }
}
