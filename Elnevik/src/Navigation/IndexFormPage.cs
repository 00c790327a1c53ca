using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Elnevik.Tools;
using Elnevik.UI.IndexMask;
using Elnevik.UI.PopupDialogs;
using Elnevik.UI.PopupDialogs.CreateDialog;
using Elnevik.UI.QueryMask;
using Elnevik.UI.SKViewer;
using Elnevik.UI.Tabs;
using Elnevik.UI.Tabs.Tabs;
using Elnevik.UIControl.Presenters;
using SelriVex;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Storage;
using SelriVex.Tools;
using SelriVex.Tools.Commands;
using SelriVex.Tools.EntryBuilder;
using SelriVex.Tools.Exceptions;
using SelriVex.Tools.Logger;
using Xamarin.Forms;
using Entry = SelriVex.Storage.Entry;

namespace Elnevik.Navigation
{
    /// <summary>
    /// The page of an index form: creates or edits one entry of an index mask. The form is the
    /// first tab; every embedded mask adds a tab listing the entry's child entries. The toolbar
    /// saves (and closes) and, where embedded masks allow it, creates child entries through the
    /// EmbCreateDialog. Created in a file mode, the page first asks for the files (camera page,
    /// or the device's file or image picker); they are attached when the entry is saved.
    /// Entry null or an entry without element id creates; the loading runs in the background
    /// (Loaded), Save is what the toolbar calls.
    /// </summary>
    public class IndexFormPage : DaguContentPage
    {
        private readonly Entry parentEntry;
        private readonly EcmClientMask parentQueryMask;
        private readonly EcmClientMask parentIndexMask;
        private readonly EcmEmbeddedClientMask parentEmbeddedMask;
        private readonly List<EcmEmbeddedClientMask> embeddedMasks;
        private readonly Dictionary<EcmEmbeddedClientMask, QueryView> embeddedLists = new Dictionary<EcmEmbeddedClientMask, QueryView>();
        private readonly Command saveCommand;
        private bool saving;
        private bool closing;
        private bool filesRequested;

        /// <param name="ctx">The account.</param>
        /// <param name="indexMask">Mask of type INDEX.</param>
        /// <param name="entry">The entry to edit; null or an entry without element id creates one.</param>
        /// <param name="mode">How the entry is created (the file modes ask for files); by default UPDATE for an entry with element id, else CREATE_WITHOUT_FILE.</param>
        /// <param name="parentQueryMask">The query mask the entry comes from (its rules may ask for it).</param>
        /// <param name="parentEntry">The entry this one belongs to (child entries).</param>
        /// <param name="parentIndexMask">The index mask of parentEntry.</param>
        /// <param name="parentEmbeddedMask">The embedded mask a new child entry is created for (its values are filled in).</param>
        /// <param name="file">The file a new entry is created for, if any.</param>
        public IndexFormPage(EcmContext ctx, EcmClientMask indexMask, Entry entry, INDEX_MODE? mode = null, EcmClientMask parentQueryMask = null, Entry parentEntry = null,
            EcmClientMask parentIndexMask = null, EcmEmbeddedClientMask parentEmbeddedMask = null, EcmClientFileInfo file = null) : base(ctx)
        {
            IndexMask = indexMask ?? throw new ArgumentNullException(nameof(indexMask));
            this.parentEntry = parentEntry;
            this.parentQueryMask = parentQueryMask;
            this.parentIndexMask = parentIndexMask;
            this.parentEmbeddedMask = parentEmbeddedMask;
            Title = indexMask.Title;

            Form = new IndexMaskForm(indexMask.columns) { VerticalOptions = LayoutOptions.FillAndExpand };
            embeddedMasks = indexMask.EmbeddedMasks.Where(m => m.MainMask != null).ToList();
            TabBar = new IndexMaskTabBar(indexMask, embeddedMasks) { IsVisible = embeddedMasks.Any() };
            TabbedLayout = new TabbedLayout { TabBar = TabBar, VerticalOptions = LayoutOptions.FillAndExpand };
            TabbedLayout.Children.Add(Form);
            foreach (var embeddedMask in embeddedMasks)
            {
                var tab = new TabContentView();
                // The list is built when its tab is first shown.
                tab.OnAppearing += () =>
                {
                    if (tab.Content == null)
                    {
                        tab.Content = CreateEmbeddedList(embeddedMask);
                    }
                };
                TabbedLayout.Children.Add(tab);
            }
            PageContent = new StackLayout { Spacing = 0, Children = { TabBar, TabbedLayout } };

            saveCommand = new Command(async () =>
            {
                if (await Save())
                {
                    await CloseAsync();
                }
            }, () => ToolbarItemCanExecute() && (Presenter?.SaveAllowed ?? false));
            ToolbarItems.Add(new ToolbarItem
            {
                Text = Translator.Dic.Save,
                IconImageSource = ToolbarIcon("toolbar-save-leave"),
                Command = saveCommand
            });
            if (embeddedMasks.Any(m => m.MainMask.AllowCreate))
            {
                ToolbarItems.Add(new ToolbarItem
                {
                    Text = Translator.Dic.Create,
                    Command = new Command(async () => await ShowCreateDialogAsync())
                });
            }

            Loaded = LoadAsync(entry, mode, file);
        }

        #region Properties and events

        public EcmClientMask IndexMask { get; }

        /// <summary>
        /// The form; its fields are reachable through Form.Fields or FindField.
        /// </summary>
        public IndexMaskForm Form { get; }

        public IndexMaskTabBar TabBar { get; }

        public TabbedLayout TabbedLayout { get; }

        /// <summary>
        /// Null until the entry is known (see Loaded).
        /// </summary>
        public IndexFormPresenter Presenter { get; private set; }

        /// <summary>
        /// The entry shown, null until loaded.
        /// </summary>
        public Entry Entry => Presenter?.Entry;

        /// <summary>
        /// Completes when the form is built and the rules of loading ran; faults when the form
        /// could not be loaded.
        /// </summary>
        public Task Loaded { get; }

        /// <summary>
        /// The entry was saved.
        /// </summary>
        public event EventHandler<Entry> Saved;

        /// <summary>
        /// The view of the mask field bound to the field definition with that name, or null.
        /// </summary>
        public IndexMaskField FindField(string fieldName)
        {
            return Form.Fields.FirstOrDefault(f => string.Equals(f.MaskField?.EcmField?.name, fieldName, StringComparison.InvariantCultureIgnoreCase));
        }

        #endregion

        #region Opening

        /// <summary>
        /// Builds a new entry for the query mask's create destination (defaults, parent values,
        /// the embedded mask's values, pre-fill) and returns the form page that creates it.
        /// </summary>
        public static async Task<IndexFormPage> CreateEntryAsync(EcmContext ctx, EcmClientMask queryMask, INDEX_MODE mode = INDEX_MODE.CREATE_WITHOUT_FILE,
            Entry parentEntry = null, EcmEmbeddedClientMask parentEmbeddedMask = null, EcmClientMask parentIndexMask = null,
            EcmClientFileInfo file = null, IEnumerable<KeyValuePair<string, object>> preFill = null)
        {
            if (queryMask == null)
            {
                throw new ArgumentNullException(nameof(queryMask));
            }
            var builder = new EntryBuilder(queryMask) { Parent = parentEntry, ParentEmbeddedMask = parentEmbeddedMask };
            var entry = await builder.BuildAsync(mode, file, preFill);
            return new IndexFormPage(ctx, builder.IndexMask, entry, mode, queryMask, parentEntry, parentIndexMask, parentEmbeddedMask, file);
        }

        /// <summary>
        /// The form page a NAVIGATE_ENTRY command asks for: the index mask (or the destination of
        /// a query mask) and the entry by element id (offline table, else the server) or by key
        /// field and value. Throws DocumentNotFoundException when there is no such entry.
        /// </summary>
        public static async Task<IndexFormPage> FromCommandAsync(EcmContext ctx, PrinozaCommand command)
        {
            if (command == null || command.Action != ACTION.NAVIGATE_ENTRY)
            {
                throw new ArgumentException("Command must be NAVIGATE_ENTRY", nameof(command));
            }
            long.TryParse(command.GetParam(PARAMTYPE.INDEX_MASK_ID), out long maskId);
            var mask = EcmClientMask.QueryByRemoteId(ctx, maskId) ?? throw new ArgumentException("Mask " + maskId + " not found", nameof(command));
            EcmClientMask queryMask = null;
            if (mask.type == EcmClientMask.TYPE_QUERY)
            {
                queryMask = mask;
                mask = mask.QueryDestinationMask ?? throw new ArgumentException("Mask " + maskId + " has no index mask", nameof(command));
            }

            string elementId = command.GetParam(PARAMTYPE.ELEMENT_ID);
            string keyField = command.GetParam(PARAMTYPE.KEY_FIELD);
            string keyValue = command.GetParam(PARAMTYPE.KEY_VALUE);
            var table = mask.IndexDefinition.ToStorageTable();
            Entry entry = null;
            if (!string.IsNullOrEmpty(elementId))
            {
                if (!mask.onlineView)
                {
                    entry = table.QueryById(elementId);
                }
                if (entry == null && (mask.onlineView || NetworkUtils.IsOnline))
                {
                    entry = new Entry(table, true) { ElementId = elementId };
                    await entry.RequeryAsync(true, true, false);
                }
            }
            else if (!string.IsNullOrEmpty(keyField))
            {
                // The command's key names are lower case; the table's field names may not be.
                var field = table.Fields.FirstOrDefault(f => string.Equals(f.Name, keyField, StringComparison.InvariantCultureIgnoreCase));
                if (field != null)
                {
                    entry = table.QueryBy(field.Name, keyValue).FirstOrDefault();
                }
            }
            if (entry == null)
            {
                throw new DocumentNotFoundException(elementId);
            }
            return new IndexFormPage(ctx, mask, entry, INDEX_MODE.UPDATE, queryMask);
        }

        /// <summary>
        /// A new entry for this page's mask when none was given: built by a query mask that
        /// creates into this mask (or a stand-in for one), with the parent's values.
        /// </summary>
        private async Task<Entry> BuildNewEntryAsync(INDEX_MODE mode, EcmClientFileInfo file)
        {
            var queryMask = parentQueryMask != null && parentQueryMask.createDestinationMaskId == IndexMask.remoteId ? parentQueryMask
                : EcmClientMask.QueryBy(Context, "createDestinationMaskId", IndexMask.remoteId).FirstOrDefault(m => m.type == EcmClientMask.TYPE_QUERY)
                ?? new EcmClientMask(Context)
                {
                    type = EcmClientMask.TYPE_QUERY,
                    createDestinationMaskId = IndexMask.remoteId,
                    ecmIndexId = IndexMask.ecmIndexId,
                    onlineView = IndexMask.onlineView
                };
            var builder = new EntryBuilder(queryMask) { Parent = parentEntry, ParentEmbeddedMask = parentEmbeddedMask };
            return await builder.BuildAsync(mode, file);
        }

        private async Task LoadAsync(Entry entry, INDEX_MODE? mode, EcmClientFileInfo file)
        {
            try
            {
                if (entry == null)
                {
                    entry = await BuildNewEntryAsync(mode ?? INDEX_MODE.CREATE_WITHOUT_FILE, file);
                }
                var indexMode = mode ?? (string.IsNullOrEmpty(entry.ElementId) ? INDEX_MODE.CREATE_WITHOUT_FILE : INDEX_MODE.UPDATE);
                if (indexMode == INDEX_MODE.UPDATE && string.IsNullOrEmpty(entry.ElementId))
                {
                    indexMode = INDEX_MODE.CREATE_WITHOUT_FILE;
                }
                Presenter = new IndexFormPresenter(Form, IndexMask, entry, indexMode, parentEntry, parentQueryMask, parentIndexMask, file);
                Presenter.CloseRequested += Presenter_CloseRequested;
                Presenter.CreateDocumentRequested += Presenter_CreateDocumentRequested;
                Presenter.EmbeddedMaskVisibleChanged += Presenter_EmbeddedMaskVisibleChanged;
                Presenter.SaveAllowedChanged += (s, allowed) => saveCommand.ChangeCanExecute();
                await Presenter.BuildAsync();
                saveCommand.ChangeCanExecute();
                await AddFileItemsAsync(entry);
            }
            catch (Exception ex)
            {
                Log.Error(LOG_CHANNEL.UI, "Could not load index mask " + IndexMask, ex);
                try
                {
                    await Navigation.ShowAlertDialog(Translator.Dic.Error, Translator.Dic.ErrorLoadingIndexMask + " " + ex.Message, DialogButtonBar.TYPE.OK, "fa-exclamation-triangle");
                }
                catch (Exception alertException)
                {
                    Log.Error(LOG_CHANNEL.UI, "Could not show the loading error", alertException);
                }
                throw;
            }
        }

        private static ImageSource ToolbarIcon(string resourceKey)
        {
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(resourceKey, out var resource))
            {
                if (resource is OnPlatform<FileImageSource> onPlatform)
                {
                    return (FileImageSource)onPlatform;
                }
                return resource as ImageSource;
            }
            return null;
        }

        #endregion

        #region Saving and closing

        /// <summary>
        /// Saves the entry (see IndexFormPresenter.SaveAsync) and tells the user; the page stays
        /// open. Returns false when nothing was saved, the reason is then shown on the form.
        /// </summary>
        public async Task<bool> Save()
        {
            if (saving)
            {
                return false;
            }
            saving = true;
            try
            {
                await Loaded;
                if (!await Presenter.SaveAsync())
                {
                    return false;
                }
                Saved?.Invoke(this, Presenter.Entry);
                try
                {
                    _ = Navigation.ShowSnackBar(Translator.Dic.EntrySaved);
                }
                catch (Exception ex)
                {
                    Log.Warn(LOG_CHANNEL.UI, "Could not show the saved message", ex);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(LOG_CHANNEL.UI, "Saving failed for mask " + IndexMask, ex);
                return false;
            }
            finally
            {
                saving = false;
            }
        }

        /// <summary>
        /// Leaves the page without asking.
        /// </summary>
        public async Task CloseAsync()
        {
            closing = true;
            Presenter?.CancelJobs();
            try
            {
                if (Navigation.NavigationStack.Contains(this))
                {
                    await Navigation.PopAsync();
                }
                else if (Navigation.ModalStack.Contains(this))
                {
                    await Navigation.PopModalAsync();
                }
            }
            catch (Exception ex)
            {
                Log.Warn(LOG_CHANNEL.UI, "Could not close the index form", ex);
            }
        }

        /// <summary>
        /// Back with unsaved changes asks whether to save them: yes saves (and stays when saving
        /// fails), no drops them, dismissing the question stays.
        /// </summary>
        public override async Task<bool> OnNavigateBack()
        {
            if (closing || Presenter == null || !Presenter.HasChanges)
            {
                closing = true;
                Presenter?.CancelJobs();
                return true;
            }
            bool? answer = await Navigation.ShowQuestionDialog(Translator.Dic.Save, Translator.Dic.SaveChangesBeforeNavigation, true, "fa-save");
            if (answer == null)
            {
                return false;
            }
            if (answer == true && !await Save())
            {
                return false;
            }
            if (answer == false)
            {
                Presenter.Entry.RevertChanges();
            }
            closing = true;
            Presenter.CancelJobs();
            return true;
        }

        private async void Presenter_CloseRequested(object sender, EventArgs e)
        {
            await CloseAsync();
        }

        #endregion

        #region Embedded masks

        private void Presenter_EmbeddedMaskVisibleChanged(EcmEmbeddedClientMask targetMask, bool visible)
        {
            TabBar.SetTabVisible(TabBar.GetTab(targetMask), visible);
        }

        private async void Presenter_CreateDocumentRequested(EcmEmbeddedClientMask targetMask, INDEX_MODE indexMode, bool bulk)
        {
            await CreateChildAsync(targetMask, indexMode);
        }

        /// <summary>
        /// Lets the user pick an embedded mask and a way of creating, then creates the child entry.
        /// </summary>
        private async Task ShowCreateDialogAsync()
        {
            try
            {
                var choices = embeddedMasks
                    .Where(m => m.MainMask.AllowCreate && TabBar.GetTab(m)?.IsVisible != false)
                    .Select(m => new EmbCreateEntry(m))
                    .ToList();
                if (!choices.Any())
                {
                    return;
                }
                var (choice, mode) = await Navigation.ShowPopupDialog(new EmbCreateDialog(choices));
                if (choice != null)
                {
                    await CreateChildAsync(choice.EmbMask, mode);
                }
            }
            catch (Exception ex)
            {
                Log.Error(LOG_CHANNEL.UI, "Could not create a child entry", ex);
                await Navigation.ShowError(ex);
            }
        }

        /// <summary>
        /// Opens the form that creates an entry of the embedded mask under this entry. A new
        /// entry is saved first, since the child refers to it.
        /// </summary>
        public async Task CreateChildAsync(EcmEmbeddedClientMask embeddedMask, INDEX_MODE mode)
        {
            if (embeddedMask?.MainMask == null)
            {
                return;
            }
            await Loaded;
            if (Presenter.IsNew && !await Save())
            {
                return;
            }
            var page = await CreateEntryAsync(Context, embeddedMask.MainMask, mode == INDEX_MODE.UPDATE ? INDEX_MODE.CREATE_WITHOUT_FILE : mode,
                Presenter.Entry, embeddedMask, IndexMask);
            page.Saved += (s, e) => RefreshEmbeddedList(embeddedMask);
            await Navigation.PushAsync(page);
        }

        /// <summary>
        /// The list of the child entries of an embedded mask: its constraints against this entry,
        /// or else the child fields that refer to this entry's key.
        /// </summary>
        private View CreateEmbeddedList(EcmEmbeddedClientMask embeddedMask)
        {
            if (Presenter == null)
            {
                return null;
            }
            var queryMask = embeddedMask.MainMask;
            var pending = new PendingQuery(new PendingQueryIndexSource(queryMask.IndexDefinition, queryMask.onlineView, !queryMask.onlineView))
            {
                AutoInvalidate = false
            };
            pending.FilterGroup = EcmClientFilterGroup.FromEmbeddedMaskConstraints(embeddedMask.Constraints, Presenter.DataHolder) ?? ParentKeyFilter(queryMask);

            var list = new QueryView
            {
                IsEmbedded = true,
                QueryMask = queryMask,
                Columns = queryMask.MaskColumns.Cast<IQueryColumn>().ToList(),
                Icons = queryMask.Icons,
            };
            list.PendingQuery = pending;
            list.ItemSelected += async position =>
            {
                try
                {
                    var child = await pending.GetAsync(position);
                    var childMask = queryMask.QueryDestinationMask ?? queryMask.CreateDestinationMask;
                    if (child == null || childMask == null)
                    {
                        return;
                    }
                    var page = new IndexFormPage(Context, childMask, child, INDEX_MODE.UPDATE, queryMask, Presenter.Entry, IndexMask);
                    page.Saved += (s, e) => RefreshEmbeddedList(embeddedMask);
                    await Navigation.PushAsync(page);
                }
                catch (Exception ex)
                {
                    Log.Error(LOG_CHANNEL.UI, "Could not open child entry", ex);
                    await Navigation.ShowError(ex);
                }
            };
            embeddedLists[embeddedMask] = list;
            return list;
        }

        private EcmClientFilterGroup ParentKeyFilter(EcmClientMask childQueryMask)
        {
            var parentKey = IndexMask.IndexDefinition.FindAutoincrement();
            var references = childQueryMask.IndexDefinition.FindForeignOf(IndexMask.IndexDefinition);
            if (parentKey == null || references == null || !references.Any())
            {
                Log.Warn(LOG_CHANNEL.UI, "Embedded mask " + childQueryMask + " has neither constraints nor a key referring to " + IndexMask);
                return null;
            }
            string key = Convert.ToString(Presenter.Entry[parentKey.name], System.Globalization.CultureInfo.InvariantCulture);
            return EcmClientFilterGroup.CreateFieldsEqual(childQueryMask.IndexDefinition, references.ToDictionary(f => f.name, f => key));
        }

        private void RefreshEmbeddedList(EcmEmbeddedClientMask embeddedMask)
        {
            if (embeddedLists.TryGetValue(embeddedMask, out var list) && list.PendingQuery != null)
            {
                _ = list.PendingQuery.Invalidate(true);
            }
        }

        #endregion

        /// <summary>
        /// With the mask's document panel, each file of the entry gets a toolbar item: images open
        /// in the viewer, other files through the device. An online entry's files are asked from
        /// the server and downloaded when opened; its viewer is read-only.
        /// </summary>
        private async Task AddFileItemsAsync(Entry entry)
        {
            if (!IndexMask.HasViewer || string.IsNullOrEmpty(entry.ElementId)) return;
            if (entry.OnlineData)
            {
                await entry.QueryFilesAsync();
            }
            foreach (var file in entry.OnlineData ? entry.Files ?? new List<EcmClientFileInfo>() : EcmClientFileInfo.QueryBy(Context, "elementId", entry.ElementId))
            {
                ToolbarItems.Add(new ToolbarItem
                {
                    Text = file.name,
                    Order = ToolbarItemOrder.Secondary,
                    Command = new Command(async () =>
                    {
                        try
                        {
                            if (entry.OnlineData && !file.IsDownloaded)
                            {
                                await file.DownloadFile();
                            }
                            if (EcmFileInfoImageViewerSource.IsSupported(file))
                            {
                                await Navigation.PushAsync(new FileViewerPage(Context, file) { AllowEdit = !IndexMask.onlineView && !entry.OnlineData });
                            }
                            else
                            {
                                DependencyService.Get<IDeviceHelper>().OpenFile(file.AbsolutePath);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Error(LOG_CHANNEL.UI, "Could not open file " + file.name, ex);
                            await Navigation.ShowError(ex);
                        }
                    })
                });
            }
        }

        #region Files of a new entry

        /// <summary>
        /// A new entry created in a file mode asks for its files once the page shows.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (filesRequested)
            {
                return;
            }
            filesRequested = true;
            try
            {
                await Loaded;
                if (Presenter.IsNew && Presenter.Files.Count == 0 && Presenter.Mode != INDEX_MODE.CREATE_WITHOUT_FILE)
                {
                    Presenter.Files.AddRange(await RequestFilesAsync(Presenter.Mode));
                }
            }
            catch (Exception ex)
            {
                Log.Error(LOG_CHANNEL.UI, "Could not get the files of the new entry", ex);
            }
        }

        /// <summary>
        /// Photos from the camera page, or files from the device's picker, as temporary files.
        /// </summary>
        private async Task<IEnumerable<EcmClientFileInfo>> RequestFilesAsync(INDEX_MODE mode)
        {
            if (mode == INDEX_MODE.CREATE_WITH_CAMERA)
            {
                var camera = new CameraPage(Context);
                await Navigation.PushAsync(camera);
                return await camera.Result ?? new EcmClientFileInfo[0];
            }
            var import = DependencyService.Get<IMediaImport>();
            if (import == null)
            {
                Log.Warn(LOG_CHANNEL.UI, "No IMediaImport on " + Device.RuntimePlatform + "; entry created without file");
                return new EcmClientFileInfo[0];
            }
            var files = new List<EcmClientFileInfo>();
            foreach (var result in await import.ImportFilesAsync(true) ?? new List<MediaImportResult>())
            {
                if (result.Success && result.Content != null)
                {
                    string extension = string.IsNullOrEmpty(result.Extension) ? "" : (result.Extension.StartsWith(".") ? result.Extension : "." + result.Extension);
                    string name = string.IsNullOrEmpty(result.Name) ? "file" + files.Count : result.Name;
                    if (extension != "" && !name.EndsWith(extension, StringComparison.InvariantCultureIgnoreCase))
                    {
                        name += extension;
                    }
                    files.Add(await DocumentFile.CreateTempFile(Context, name, result.Content));
                }
            }
            return files;
        }

        #endregion

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Leaving for good (not just pushing another page on top) stops the jobs.
            if (closing)
            {
                Presenter?.Clean();
                foreach (var list in embeddedLists.Values)
                {
                    list.Unsubscribe();
                }
            }
        }
    }
}
