using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Tools;

using Elnevik.Navigation;
using Elnevik.Tools;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elnevik.UI.Camera
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreviewImageQueueView : ContentView
    {
        public double StackHeight { get; set; }

        public EcmContext context;

        /// <summary>
        /// Returns a copy, newest first.
        /// </summary>
        public EcmClientFileInfo[] Images => thumbs.ToArray();
        private List<EcmClientFileInfo> thumbs = new List<EcmClientFileInfo>();

        public PreviewImageQueueView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Numbers the temporary image names; it only grows, so no two images of the process get
        /// the same name, even after images were deleted from a queue.
        /// </summary>
        private static int imageCounter;

        /// <summary>
        /// Writes the image to a new temporary file and puts it at the front of the strip.
        /// Returns the file, or null when it could not be written (the error is shown).
        /// </summary>
        public async Task<EcmClientFileInfo> AddImage(byte[] image)
        {
            try
            {
                // The time of day keeps names apart across app starts, the counter within one.
                int number = System.Threading.Interlocked.Increment(ref imageCounter);
                var file = await DocumentFile.CreateTempFile(context, $"image_{DateTime.Now:yyyyMMdd_HHmmss}_{number:00000}.jpg", image).ConfigureAwait(true);

                var view = new PreviewImageQueueImageView
                {
                    StackHeight = this.StackHeight,
                    Image = file
                };

                view.Tap += async (s, e) => 
                {
                    var fileviewer = new FileViewerPage(context, file)
                    {
                        AllowDelete = true,
                        AllowEdit = true,
                        StartInEditingMode = true
                    };

                    fileviewer.Save += () =>
                    {
                        view.UpdateImage();
                    };

                    fileviewer.Delete += (c, a) =>
                    {
                        // Remove from the strip and the list together so Images stays in step with
                        // what is shown; the temporary file goes as well.
                        ImageStack.Children.Remove(view);
                        thumbs.Remove(file);
                        DocumentFile.DeleteFile(file);
                    };

                    await Navigation.PushAsync(fileviewer);
                };

                // The strip and the list both insert at index 0, so the newest image comes first
                // and their orders match.
                Device.BeginInvokeOnMainThread(() => ImageStack.Children.Insert(0, view));
                thumbs.Insert(0, file);
                return file;
            }
            catch (Exception e)
            {
                // On failure nothing is added, and the error is shown instead of thrown.
                await Navigation.ShowError(e);
                return null;
            }
        }
    }
}
