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

        public async Task AddImage(byte[] image)
        {
            try
            {
                // Numbered from the current queue size, padded to five digits: with three queued,
                // the name is image_00003.jpg.
                var file = await DocumentFile.CreateTempFile(context, $"image_{thumbs.Count:00000}.jpg", image).ConfigureAwait(true);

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
                        (ImageStack.Children.FirstOrDefault(x => (x is PreviewImageQueueImageView imageView && imageView.Image.AbsolutePath == file.AbsolutePath) ) as PreviewImageQueueImageView).UpdateImage();
                    };

                    fileviewer.Delete += (c, a) =>
                    {
                        // Remove from the strip and the list together so Images stays in step with
                        // what is shown.
                        ImageStack.Children.Remove(view);
                        thumbs.Remove(file);
                    };

                    await Navigation.PushAsync(fileviewer);
                };

                // The strip and the list both insert at index 0, so the newest image comes first
                // and their orders match.
                Device.BeginInvokeOnMainThread(() => ImageStack.Children.Insert(0, view));
                thumbs.Insert(0, file);
            }
            catch (Exception e)
            {
                // On failure nothing is added, and the error is shown instead of thrown.
                await Navigation.ShowError(e);
            }
        }
    }
}
