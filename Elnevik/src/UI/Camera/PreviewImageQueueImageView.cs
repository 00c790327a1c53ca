using System;
using System.IO;

using SelriVex.Control;

using SkiaSharp;

using Xamarin.Forms;

namespace Elnevik.UI.Camera
{
    /// <summary>
    /// Square thumbnail of one image of the <see cref="PreviewImageQueueView"/>, StackHeight on
    /// each side. A tap raises <see cref="Tap"/>.
    /// </summary>
    public class PreviewImageQueueImageView : ContentView
    {
        /// <summary>
        /// Longest edge of the thumbnail bitmap in pixels.
        /// </summary>
        private const int ThumbnailSize = 256;

        private readonly Xamarin.Forms.Image thumbnail;
        private EcmClientFileInfo image;
        private double stackHeight;

        public event EventHandler Tap;

        public PreviewImageQueueImageView()
        {
            thumbnail = new Xamarin.Forms.Image { Aspect = Aspect.AspectFill };
            Content = thumbnail;
            Padding = new Thickness(2);

            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Tap?.Invoke(this, EventArgs.Empty);
            GestureRecognizers.Add(tap);
        }

        public double StackHeight
        {
            get
            {
                return stackHeight;
            }
            set
            {
                stackHeight = value;
                WidthRequest = value;
                HeightRequest = value;
            }
        }

        /// <summary>
        /// The image file; setting it shows it.
        /// </summary>
        public EcmClientFileInfo Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
                UpdateImage();
            }
        }

        /// <summary>
        /// Shows the file as it is now on disk, e.g. after it was painted on; nothing while it
        /// is missing or no image.
        /// </summary>
        public void UpdateImage()
        {
            var bytes = LoadThumbnail(image?.AbsolutePath);
            thumbnail.Source = bytes == null ? null : ImageSource.FromStream(() => new MemoryStream(bytes));
        }

        /// <summary>
        /// The file scaled down to <see cref="ThumbnailSize"/> and encoded as JPEG, so that a
        /// strip of camera images keeps little memory; null when it cannot be read.
        /// </summary>
        private static byte[] LoadThumbnail(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            try
            {
                using (var bitmap = SKBitmap.Decode(path))
                {
                    if (bitmap == null)
                    {
                        return null;
                    }
                    float scale = Math.Min(1f, (float)ThumbnailSize / Math.Max(bitmap.Width, bitmap.Height));
                    var info = new SKImageInfo(Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale)));
                    using (var small = bitmap.Resize(info, SKFilterQuality.Medium))
                    using (var encoded = (small ?? bitmap).Encode(SKEncodedImageFormat.Jpeg, 80))
                    {
                        return encoded?.ToArray();
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
