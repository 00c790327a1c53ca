using System;
using System.Linq;
using System.Threading.Tasks;

using Elnevik.Tools;
using Elnevik.UI.SKViewer;

using SelriVex.Context;
using SelriVex.Control;

using Xamarin.Forms;

namespace Elnevik.Navigation
{
    /// <summary>
    /// Shows an image file in an <see cref="ImageViewer"/>. With AllowEdit the user can paint on
    /// it and save (the file is overwritten in its own format and marked for upload, a stored
    /// entry's file is queued for upload with its entry, then <see cref="Save"/> is raised);
    /// with AllowDelete a toolbar item raises <see cref="Delete"/>, and the opener decides what
    /// deleting means. Both close the page.
    /// Set the flags before the page appears.
    /// </summary>
    public class FileViewerPage : DaguContentPage
    {
        private readonly EcmClientFileInfo file;
        private readonly ImageViewer viewer;
        private readonly ToolbarItem saveItem;
        private readonly ToolbarItem deleteItem;
        private Task loadTask;
        private bool closing;

        /// <summary>
        /// The painted image has been written to the file.
        /// </summary>
        public event Action Save;

        /// <summary>
        /// The user asked to delete the file.
        /// </summary>
        public event EventHandler Delete;

        public FileViewerPage(EcmContext context, EcmClientFileInfo file) : base(context)
        {
            this.file = file ?? throw new ArgumentNullException(nameof(file));
            Title = file.name;

            viewer = new ImageViewer
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            PageContent = viewer;

            saveItem = new ToolbarItem
            {
                Text = Translator.Dic.Save,
                Command = new Command(async () => await SaveAsync())
            };
            if (Application.Current != null && Application.Current.Resources.TryGetValue("toolbar-save-leave", out var icon))
            {
                if (icon is OnPlatform<FileImageSource> platformIcon)
                {
                    saveItem.IconImageSource = (FileImageSource)platformIcon;
                }
                else if (icon is ImageSource imageSource)
                {
                    saveItem.IconImageSource = imageSource;
                }
            }
            deleteItem = new ToolbarItem
            {
                Text = Translator.Dic.Delete,
                Order = ToolbarItemOrder.Secondary,
                Command = new Command(async () => await DeleteAsync())
            };
        }

        public EcmClientFileInfo File => file;

        public ImageViewer Viewer => viewer;

        /// <summary>
        /// Painting and saving are offered.
        /// </summary>
        public bool AllowEdit
        {
            get
            {
                return viewer.AllowEdit;
            }
            set
            {
                viewer.AllowEdit = value;
                if (!value)
                {
                    viewer.PaintModeActive = false;
                }
                UpdateToolbar();
            }
        }

        /// <summary>
        /// Deleting is offered.
        /// </summary>
        public bool AllowDelete
        {
            get
            {
                return viewer.AllowDelete;
            }
            set
            {
                viewer.AllowDelete = value;
                UpdateToolbar();
            }
        }

        /// <summary>
        /// With AllowEdit, the viewer starts in paint mode.
        /// </summary>
        public bool StartInEditingMode { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadAsync();
        }

        /// <summary>
        /// Loads the image (once; OnAppearing starts it). An image that cannot be read leaves the
        /// viewer showing its error message.
        /// </summary>
        public Task LoadAsync()
        {
            if (loadTask == null)
            {
                loadTask = LoadImageAsync();
            }
            return loadTask;
        }

        private async Task LoadImageAsync()
        {
            await viewer.InitializeAsync(new EcmFileInfoImageViewerSource(file)).ConfigureAwait(true);
            if (viewer.Status != ViewerStatus.READY)
            {
                // Nothing to paint on: only the error message is shown.
                AllowEdit = false;
            }
            viewer.PaintModeActive = AllowEdit && StartInEditingMode;
            viewer.InvalidateSurface();
        }

        /// <summary>
        /// Writes what was painted into the file, raises <see cref="Save"/> and closes the page.
        /// With nothing painted the file stays as it is and the page just closes. Returns false
        /// when writing failed (the error is shown and the page stays).
        /// </summary>
        public async Task<bool> SaveAsync()
        {
            if (!await WriteChangesAsync().ConfigureAwait(true))
            {
                return false;
            }
            await CloseAsync().ConfigureAwait(true);
            return true;
        }

        /// <summary>
        /// Raises <see cref="Delete"/> and closes the page.
        /// </summary>
        public async Task DeleteAsync()
        {
            Delete?.Invoke(this, EventArgs.Empty);
            await CloseAsync().ConfigureAwait(true);
        }

        /// <summary>
        /// Asks whether to save unsaved painting before leaving: yes saves, no drops it, dismissing
        /// stays on the page.
        /// </summary>
        public override async Task<bool> OnNavigateBack()
        {
            if (closing || !AllowEdit || !viewer.HasChanges)
            {
                return true;
            }
            bool? result = await Navigation.ShowQuestionDialog(Translator.Dic.Save, Translator.Dic.SaveChangesBeforeNavigation, true, "fa-save").ConfigureAwait(true);
            if (result == null)
            {
                return false;
            }
            if ((bool)result)
            {
                return await WriteChangesAsync().ConfigureAwait(true);
            }
            return true;
        }

        /// <summary>
        /// Saves when there is something to save, queues the upload, reloads the file (so the
        /// painting is now part of the image) and raises <see cref="Save"/>.
        /// </summary>
        private async Task<bool> WriteChangesAsync()
        {
            if (!AllowEdit || !viewer.HasChanges)
            {
                return true;
            }
            try
            {
                viewer.Save();
            }
            catch (Exception e)
            {
                SelriVex.Tools.Logger.Log.Error(SelriVex.Tools.Logger.LOG_CHANNEL.UI, "Image could not be saved.", e);
                await Navigation.ShowError(Translator.Dic.ImageCouldNotBeSaved).ConfigureAwait(true);
                return false;
            }
            QueueUpload();
            await viewer.InitializeAsync(new EcmFileInfoImageViewerSource(file)).ConfigureAwait(true);
            viewer.InvalidateSurface();
            Save?.Invoke();
            return true;
        }

        /// <summary>
        /// A stored file of an offline entry goes to the server with its entry: the entry is
        /// queued for upload as a saved form does. Temporary files (no entry yet) are left to
        /// the opener.
        /// </summary>
        private void QueueUpload()
        {
            var entry = file.Id == 0 || string.IsNullOrEmpty(file.elementId) ? null
                : EcmIndexDefinition.QueryByRemoteId(Context, file.definitionId)?.ToStorageTable().QueryById(file.elementId);
            if (entry != null)
            {
                entry.Update();
                App.BackgroundWorker?.Schedule(new SelriVex.Tools.Background.Tasks.LocalEntrySyncBackgroundTask(Context, entry));
            }
        }

        private async Task CloseAsync()
        {
            closing = true;
            if (Navigation.NavigationStack.LastOrDefault() == this)
            {
                await Navigation.PopAsync().ConfigureAwait(true);
            }
        }

        private void UpdateToolbar()
        {
            ShowToolbarItem(deleteItem, AllowDelete);
            ShowToolbarItem(saveItem, AllowEdit);
        }

        private void ShowToolbarItem(ToolbarItem item, bool visible)
        {
            if (visible && !ToolbarItems.Contains(item))
            {
                ToolbarItems.Add(item);
            }
            else if (!visible)
            {
                ToolbarItems.Remove(item);
            }
        }
    }
}
