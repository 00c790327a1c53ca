// Stand-in for the Android head's CameraViewRenderer (src/Droid/UI/Camera/CameraViewRenderer.cs)
// with its native Camera2 view CameraView4_1: this machine has no camera, so a photo is the content
// of the image file that a setting names.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Elnevik.UI;
using SkiaSharp;
using Xamarin.Forms;

namespace Host
{
    /// <summary>
    /// Connects to a shared <see cref="CameraView"/> as the Droid renderer does: answers
    /// PhotoDelegate with <see cref="CameraView.GetReadyimage"/> and reports the preview size when
    /// the view appears. The photo is the file <see cref="ImageFile"/>; there is no flash and no
    /// torch. <see cref="Register"/> attaches one to every CameraView that enters the app's pages,
    /// as the platform creates a renderer for each; <see cref="Attach"/> does it for one view.
    /// </summary>
    public class CameraViewRenderer
    {
        private static readonly ConditionalWeakTable<CameraView, CameraViewRenderer> Renderers = new ConditionalWeakTable<CameraView, CameraViewRenderer>();

        /// <summary>
        /// The image file every photo hands over; by default the environment variable
        /// ENTERPRISE_CAMERA_IMAGE.
        /// </summary>
        public static string ImageFile { get; set; } = Environment.GetEnvironmentVariable("ENTERPRISE_CAMERA_IMAGE");

        private CameraViewRenderer(CameraView element)
        {
            Element = element;
            element.PhotoDelegate += TakePhoto;
            element.ViewAppaering += OnAppearing;
        }

        public CameraView Element { get; }

        /// <summary>
        /// Gives every CameraView added to the app's pages a renderer, and takes it away when the
        /// view leaves them.
        /// </summary>
        public static void Register(Application app)
        {
            if (app == null)
            {
                throw new ArgumentNullException(nameof(app));
            }
            app.DescendantAdded += (s, e) =>
            {
                if (e.Element is CameraView view)
                {
                    Attach(view);
                }
            };
            app.DescendantRemoved += (s, e) =>
            {
                if (e.Element is CameraView view)
                {
                    Detach(view);
                }
            };
        }

        /// <summary>
        /// The renderer of a view, created on the first call.
        /// </summary>
        public static CameraViewRenderer Attach(CameraView view)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }
            return Renderers.GetValue(view, v => new CameraViewRenderer(v));
        }

        public static void Detach(CameraView view)
        {
            if (view != null && Renderers.TryGetValue(view, out var renderer))
            {
                view.PhotoDelegate -= renderer.TakePhoto;
                view.ViewAppaering -= renderer.OnAppearing;
                Renderers.Remove(view);
            }
        }

        /// <summary>
        /// Hands the bytes of <see cref="ImageFile"/> to the view. Throws when no such file is
        /// set or it does not exist.
        /// </summary>
        public void TakePhoto()
        {
            var path = ImageFile;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                throw new InvalidOperationException("The camera stand-in has no image: set CameraViewRenderer.ImageFile or ENTERPRISE_CAMERA_IMAGE to an image file (now: \"" + path + "\").");
            }
            Element.GetReadyimage(File.ReadAllBytes(path));
        }

        private void OnAppearing(object sender, EventArgs e)
        {
            var path = ImageFile;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }
            using (var codec = SKCodec.Create(path))
            {
                if (codec != null)
                {
                    Element.InvokePreviewSizeAvaible(new Size(codec.Info.Width, codec.Info.Height));
                }
            }
        }
    }
}
