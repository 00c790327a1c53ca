/*
 * The file viewer and the camera are exercised on entries from the stubbed server. StartOnOrders
 * connects, points the host's camera renderer at the site photo, syncs and opens the "All orders"
 * list. Tests reach images through an entry form or the camera page and check pixels, shapes,
 * files on disk and the uploads the server recorded. Touch goes straight to ImageViewer.SendTouch
 * as press-move-release triples in screen points. With the 480x640 layout these map to image
 * pixels as x/10 and (y-160)/10.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using EcmServerStub;
using Elnevik;
using Elnevik.Context;
using Elnevik.Navigation;
using Elnevik.UI;
using Elnevik.UI.Camera;
using Elnevik.UI.Dashboard;
using Elnevik.UI.PopupDialogs.CreateDialog;
using Elnevik.UI.SKViewer;
using Elnevik.UI.SKViewer.Paint;
using SelriVex.Control;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>Files of an entry after a sync or from the online list: its image in the viewer, camera photos.</summary>
    [Collection("app")]
    public class ViewerTests
    {
        /// <summary>
        /// The same photo file serves as the server's file for entry 2001, as the camera's captured
        /// image and as the reference for pixel comparisons.
        /// </summary>
        private static readonly string Photo = Path.Combine(EcmServer.DefaultDataFolder, "files", "site-photo.png");

        /// <summary>Synced, camera stand-in attached as stubs/Host does, "All orders" open.</summary>
        private static async Task<(EcmServer, App, XamarinContext, QueryPage)> StartOnOrders()
        {
            var (server, app, ctx) = await Ui.StartConnected();
            // Photos taken on the camera page come from this file.
            Host.CameraViewRenderer.ImageFile = Photo;
            Assert.True(await app.Sync());
            var query = await app.OpenTile("All orders");
            // The list must finish loading before GetEntry can find rows.
            await query.QueryView.LoadingTask;
            return (server, app, ctx, query);
        }

        /// <summary>
        /// Entry 2001's form, then its image F1 through the form's file item, on a 480x640
        /// screen: the 48x32 image at scale 10 from y 160.
        /// </summary>
        private static async Task<(IndexFormPage, FileViewerPage)> OpenEntryImage(QueryPage query, XamarinContext ctx)
        {
            // Only the first four rows are searched for element 2001; First throws if it is not
            // among them.
            var form = await query.OpenEntryAsync(Enumerable.Range(0, 4).First(i => query.Presenter.GetEntry(i)?.ElementId == "2001"));
            await form.Loaded;
            // Each of the form's files appears as a toolbar item named after the file; running it
            // opens the viewer.
            form.ToolbarItems.Single(t => t.Text == "site-photo.png").Command.Execute(null);
            await Ui.WaitFor(() => form.Navigation.NavigationStack.Last() is FileViewerPage);
            var page = (FileViewerPage)form.Navigation.NavigationStack.Last();
            await page.LoadAsync();
            // Width fits 48 pixels at scale 10 into 480; the resulting 320-high image is centred,
            // so it starts at (640-320)/2 = 160.
            page.Viewer.Layout(new Rectangle(0, 0, 480, 640));
            return (form, page);
        }

        /// <summary>
        /// Finger id 1 is pressed, moved and released; the last argument is whether it is still in
        /// contact.
        /// </summary>
        private static void Drag(ImageViewer viewer, SKPoint from, SKPoint to)
        {
            viewer.SendTouch(new SKTouchEventArgs(1, SKTouchAction.Pressed, from, true));
            viewer.SendTouch(new SKTouchEventArgs(1, SKTouchAction.Moved, to, true));
            viewer.SendTouch(new SKTouchEventArgs(1, SKTouchAction.Released, to, false));
        }

        /// <summary>
        /// A tap is a drag that starts and ends on the button's centre.
        /// </summary>
        private static void Tap(ImageViewer viewer, SKRect button) => Drag(viewer, new SKPoint(button.MidX, button.MidY), new SKPoint(button.MidX, button.MidY));

        /// <summary>A rectangle over image pixels 8,2-16,12, then a label (image middle).</summary>
        private static async Task DrawRectangleAndLabel(ImageViewer viewer)
        {
            Tap(viewer, viewer.EditButton);
            Tap(viewer, viewer.RectButton);
            // Screen (80,180) maps to image (8, (180-160)/10 = 2) and (160,280) to (16,12), the
            // rectangle in the summary.
            Drag(viewer, new SKPoint(80, 180), new SKPoint(160, 280));
            Tap(viewer, viewer.LabelButton);
            var text = viewer.ActiveLabelDialog.Find<Xamarin.Forms.Entry>().Single();
            text.Text = "OK";
            ((IEntryController)text).SendCompleted();
            await Ui.WaitFor(() => viewer.PaintLayer.Shapes.Count == 2);
        }

        /// <summary>Create → camera → the new entry's form, which opens the camera.</summary>
        private static async Task<(IndexFormPage, CameraPage)> OpenCameraForNewOrder(App app, QueryPage query)
        {
            query.ToolbarItems.Single(t => t.Text == Translator.Dic.Create).Command.Execute(null);
            await Ui.WaitFor(() => query.PopupPresenter.CurrentDialog is EmbCreateDialog);
            ((EmbCreateDialog)query.PopupPresenter.CurrentDialog).Find<SvgButton>().Single(b => b.Source == "fa-camera").SendClicked();
            await Ui.WaitFor(() => app.CurrentPage() is CameraPage);
            // The new entry's form stays in the stack beneath the camera page.
            var form = query.Navigation.NavigationStack.OfType<IndexFormPage>().Single();
            return (form, (CameraPage)app.CurrentPage());
        }

        [Fact]
        public Task SyncedImageOfAnEntryOpensInTheViewer() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx, query) = await StartOnOrders();
            using var stop = server;
            var (_, page) = await OpenEntryImage(query, ctx);
            using var original = SKBitmap.Decode(Photo);
            Assert.Equal(ViewerStatus.READY, page.Viewer.Status);
            // Pixel 24,16 is the middle of the 48x32 image, compared with the decoded original.
            Assert.Equal(original.GetPixel(24, 16), page.Viewer.Source.Bitmap.GetPixel(24, 16));
            Assert.Equal(10f, page.Viewer.Viewport.Scale);
        });

        [Fact]
        public Task ImageOfAnEntryCreatedOnTheServerOpensFromTheOnlineList() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx, query) = await StartOnOrders();
            using var stop = server;
            // A new element for definition 2 exists only on the server, so only the online search
            // can list it.
            string id = server.State.AddElement(2, new Dictionary<long, string> { [202] = "1", [203] = "Online photo", [204] = "open" });
            // The file is added while holding SyncRoot, so the change does not overlap the running
            // server's access to Elements.
            lock (server.State.SyncRoot) server.State.Elements.Single(e => e.ElementId == id).Files.Add(new ServerFile { FileId = "F90", Name = "online-photo.png", Data = File.ReadAllBytes(Photo) });
            await query.SearchOnlineAsync();
            var entry = Enumerable.Range(0, 4).Select(i => query.Presenter.GetEntry(i)).First(e => e?.ElementId == id);
            // As OpenEntryAsync does, but pushed once loaded: the host has no UI thread to queue the
            // file items added after the server's reply, so they would race the push.
            var form = new IndexFormPage(ctx, query.QueryMask.QueryDestinationMask, entry, parentQueryMask: query.QueryMask);
            await form.Loaded;
            await query.Navigation.PushAsync(form);
            form.ToolbarItems.Single(t => t.Text == "online-photo.png").Command.Execute(null);
            await Ui.WaitFor(() => app.CurrentPage() is FileViewerPage);
            var page = (FileViewerPage)app.CurrentPage();
            await page.LoadAsync();
            Assert.Equal(ViewerStatus.READY, page.Viewer.Status);
            // The downloaded file matches the server's bytes, and a file opened from the online
            // list cannot be edited.
            Assert.Equal(File.ReadAllBytes(Photo), File.ReadAllBytes(page.File.AbsolutePath));
            Assert.False(page.AllowEdit);
        });

        [Fact]
        public Task SavedRectangleAndLabelChangeTheFileAndAreUploaded() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx, query) = await StartOnOrders();
            using var stop = server;
            var (form, page) = await OpenEntryImage(query, ctx);
            await DrawRectangleAndLabel(page.Viewer);
            // Saving returns to the form, which the wait below checks.
            page.ToolbarItems.Single(t => t.Text == Translator.Dic.Save).Command.Execute(null);
            await Ui.WaitFor(() => app.CurrentPage() == form);

            using var before = SKBitmap.Decode(Photo);
            using var after = SKBitmap.Decode(page.File.AbsolutePath);
            // Pixel 12,7 lies in the rectangle 8,2-16,12 and 24,16 under the label in the middle;
            // 40,28 lies outside both and must not change.
            Assert.NotEqual(before.GetPixel(12, 7), after.GetPixel(12, 7));
            Assert.NotEqual(before.GetPixel(24, 16), after.GetPixel(24, 16));
            Assert.Equal(before.GetPixel(40, 28), after.GetPixel(40, 28));
            // The upload follows the save on its own, without a sync.
            await Ui.WaitFor(() => server.State.UploadsSnapshot().Any(u => u.ElementId == "2001"));
            Assert.Equal(File.ReadAllBytes(page.File.AbsolutePath), server.State.UploadsSnapshot().Single().Data);
            // After a sync the server holds exactly one file for 2001, with the saved bytes.
            Assert.True(await app.Sync());
            Assert.Equal(File.ReadAllBytes(page.File.AbsolutePath), Assert.Single(server.State.FindElement("2001").Files).Data);
        });

        [Fact]
        public Task UndoRemovesTheLastShapeAndNothingLeftLeavesTheFile() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx, query) = await StartOnOrders();
            using var stop = server;
            var (_, page) = await OpenEntryImage(query, ctx);
            await DrawRectangleAndLabel(page.Viewer);

            // The first undo removes the label, the last shape, leaving the rectangle.
            Tap(page.Viewer, page.Viewer.UndoButton);
            Assert.IsType<RectangleShape>(Assert.Single(page.Viewer.PaintLayer.Shapes));
            Tap(page.Viewer, page.Viewer.UndoButton);
            // With no shapes left, saving keeps the file byte-identical and does not mark it for
            // upload.
            Assert.True(await page.SaveAsync());
            Assert.Equal(File.ReadAllBytes(Photo), File.ReadAllBytes(page.File.AbsolutePath));
            Assert.False(EcmClientFileInfo.QueryAll(ctx).Single(f => f.elementId == "2001").NeedsCommit);
        });

        [Fact]
        public Task CapturedImagesStayApartWhenOneIsDeleted() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx, query) = await StartOnOrders();
            using var stop = server;
            var (form, camera) = await OpenCameraForNewOrder(app, query);
            var first = await camera.TakePhotoAsync();
            var second = await camera.TakePhotoAsync();
            await Ui.WaitFor(() => camera.PreviewQueue.Find<PreviewImageQueueImageView>().Count() == 2);
            var thumb = camera.PreviewQueue.Find<PreviewImageQueueImageView>().Single(t => t.Image == first);
            ((TapGestureRecognizer)thumb.GestureRecognizers.Single()).SendTapped(thumb);
            await Ui.WaitFor(() => app.CurrentPage() is FileViewerPage);
            app.CurrentPage().ToolbarItems.Single(t => t.Text == Translator.Dic.Delete).Command.Execute(null);
            await Ui.WaitFor(() => app.CurrentPage() == camera);
            var third = await camera.TakePhotoAsync();

            // Images lists the newest first; the third photo gets its own file and does not
            // overwrite the second.
            Assert.Equal(new[] { third, second }, camera.Images);
            Assert.NotEqual(second.AbsolutePath, third.AbsolutePath);
            Assert.True(File.Exists(second.AbsolutePath) && File.Exists(third.AbsolutePath) && !File.Exists(first.AbsolutePath));
            // The camera's only toolbar item hands the photos to the form, which lists them in
            // capture order, the reverse of Images.
            camera.ToolbarItems.Single().Command.Execute(null);
            await Ui.WaitFor(() => form.Presenter.Files.Count == 2);
            Assert.Equal(new[] { second, third }, form.Presenter.Files);
        });

        [Fact]
        public Task NewEntryCreatedInCameraModeCarriesTheCapturedImage() => Ui.OnMainThread(async () =>
        {
            var (server, app, ctx, query) = await StartOnOrders();
            using var stop = server;
            var (form, camera) = await OpenCameraForNewOrder(app, query);
            // Bytes are read now for comparison with the server's copy later.
            var photo = File.ReadAllBytes((await camera.TakePhotoAsync()).AbsolutePath);
            camera.ToolbarItems.Single().Command.Execute(null);
            await Ui.WaitFor(() => app.CurrentPage() == form && form.Presenter.Files.Count == 1);
            form.Presenter.Fields.Single(f => f.MaskField.EcmField.name == "SUBJECT").SetValue("Site photo");
            form.Presenter.Fields.Single(f => f.MaskField.EcmField.name == "CUSTOMER_NO").SetValue(1L);
            // The form's first toolbar item saves the new order and returns to the list.
            form.ToolbarItems.First().Command.Execute(null);
            await Ui.WaitFor(() => app.CurrentPage() == query);

            // The sync must create the order on the server together with the captured image.
            Assert.True(await app.Sync());
            var order = server.State.ElementsOf(2).Single(e => e.Values.ContainsValue("Site photo"));
            Assert.Equal(photo, order.Files.Single().Data);
        });
    }
}
