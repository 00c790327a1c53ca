/*
 * Base for image sources. A subclass supplies decoding, format and write-back; this class loads
 * the bitmap once off the UI thread and encodes edited bitmaps for saving.
 */
using System;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;
using SkiaSharp.Views.Forms;

namespace Elnevik.UI.SKViewer
{
    public abstract class ImageViewerSource
    {

        private bool valid;
        private SKBitmap cache;

        public abstract SKEncodedImageFormat Format { get; }

        protected abstract SKBitmap CacheBitmap();
        public abstract void SaveBack(SKData data);

        public Task InitializeAsync() {
            // Runs CacheBitmap on the thread pool; a thrown exception and a null bitmap both leave
            // the source invalid.
            return Task.Run(() => {
                try {
                    cache = CacheBitmap();
                    valid = cache != null;
                } catch (Exception) {
                    valid = false;
                }
                
            });
        }

        public bool IsValid {
            get {
                return valid;
            }
        }
        public SKBitmap Bitmap {
            get {
                return cache;
            }
        }

        public void SaveBack(SKBitmap bitmap) {
            using(var s = SKImage.FromBitmap(bitmap)) {
                // Encodes at quality 80, then disposes data and image once the abstract SaveBack
                // returns, so an override must copy whatever it keeps.
                using(var d = s.Encode(Format, 80)) {
                    SaveBack(d);
                }
            }
        }
    }
}
