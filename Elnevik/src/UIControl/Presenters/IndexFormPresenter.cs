using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Elnevik.Rules;
using Elnevik.Tools;
using Elnevik.Tools.Exceptions;
using Elnevik.UI.PopupDialogs;
using Elnevik.UIControl.Interfaces;
using Elnevik.UIControl.Presenters.IndexForm;
using SelriVex.Context;
using SelriVex.Control;
using SelriVex.Rules;
using SelriVex.Storage;
using SelriVex.Tools;
using SelriVex.Tools.Background.Tasks;
using SelriVex.Tools.EntryBuilder;
using SelriVex.Tools.Logger;
using Xamarin.Forms;
using Entry = SelriVex.Storage.Entry;

namespace Elnevik.UIControl.Presenters
{
    /// <summary>
    /// Runs one index form: builds the IMaskForm from the mask's separators, fields, labels and
    /// buttons, drives it by the mask's rules (it is their IIndexMaskController), fills foreign
    /// fields after lookups, runs the form's jobs (GPS values), validates and saves the entry.
    /// What concerns the hosting page (closing, creating child entries, embedded lists, the save
    /// button) is passed on through events.
    /// </summary>
    public class IndexFormPresenter : ViewPresenter<IMaskForm>, IIndexMaskController
    {
        public delegate void CreateDocumentEventHandler(EcmEmbeddedClientMask targetMask, INDEX_MODE indexMode, bool bulk);
        public delegate void EmbeddedMaskVisibleEventHandler(EcmEmbeddedClientMask targetMask, bool visible);

        private const string ErrorIcon = "fa-exclamation-triangle";
        private const string ErrorColor = "#d9534f";

        private readonly List<IndexSeparatorPresenter> separators = new List<IndexSeparatorPresenter>();
        private readonly Dictionary<EcmClientMaskSeparator, IndexSeparatorPresenter> separatorsByMask = new Dictionary<EcmClientMaskSeparator, IndexSeparatorPresenter>();
        private readonly List<IndexMaskFieldPresenter> fields = new List<IndexMaskFieldPresenter>();
        private readonly List<IndexLabelPresenter> labels = new List<IndexLabelPresenter>();
        private readonly List<IndexButtonPresenter> buttons = new List<IndexButtonPresenter>();
        private readonly List<Task> runningJobs = new List<Task>();
        private readonly Dictionary<string, int> jobHints = new Dictionary<string, int>();
        private readonly List<string> validationHints = new List<string>();
        private readonly Dictionary<IndexMaskFieldPresenter, Color> markedFields = new Dictionary<IndexMaskFieldPresenter, Color>();
        private readonly CancellationTokenSource jobCancellation = new CancellationTokenSource();
        private IndexSeparatorPresenter topSection;

        /// <param name="view">The form view.</param>
        /// <param name="indexMask">Mask of type INDEX.</param>
        /// <param name="entry">The record; a record without element id is created on save.</param>
        /// <param name="mode">UPDATE edits, the CREATE_* modes create.</param>
        /// <param name="parentEntry">The entry this one is created or opened under, if any.</param>
        /// <param name="parentQueryMask">The query mask the entry was opened from, if any.</param>
        /// <param name="parentIndexMask">The index mask of the parent entry, if any.</param>
        /// <param name="file">The file the entry is created for, if any (placeholders; attached on save).</param>
        public IndexFormPresenter(IMaskForm view, EcmClientMask indexMask, Entry entry, INDEX_MODE mode, Entry parentEntry = null,
            EcmClientMask parentQueryMask = null, EcmClientMask parentIndexMask = null, EcmClientFileInfo file = null) : base(view)
        {
            IndexMask = indexMask ?? throw new ArgumentNullException(nameof(indexMask));
            Entry = entry ?? throw new ArgumentNullException(nameof(entry));
            Mode = mode;
            IsNew = mode != INDEX_MODE.UPDATE && string.IsNullOrEmpty(entry.ElementId);
            ParentEntry = parentEntry;
            ApplyOfflineFilters = !entry.OnlineData;
            DataHolder = new EntryHolder(entry, file);
            if (file != null)
            {
                Files.Add(file);
            }

            RuleController = new IndexMaskRuleController(indexMask,
                parentQueryMask?.type == EcmClientMask.TYPE_QUERY ? parentQueryMask : null,
                parentIndexMask?.type == EcmClientMask.TYPE_INDEX ? parentIndexMask : null)
            {
                Data = DataHolder,
                ParentData = parentEntry,
                IndexMaskController = this,
                PlaceholderContext = DataHolder.IndexPlaceholderContext
            };
        }

        #region Properties and events

        public EcmClientMask IndexMask { get; }

        public EcmContext Context => IndexMask.Context;

        /// <summary>
        /// The record the form edits.
        /// </summary>
        public Entry Entry { get; }

        public Entry ParentEntry { get; }

        public INDEX_MODE Mode { get; }

        /// <summary>
        /// True until a new entry was saved for the first time.
        /// </summary>
        public bool IsNew { get; private set; }

        public EntryHolder DataHolder { get; }

        public IndexPlaceholderContext PlaceholderContext => DataHolder.IndexPlaceholderContext;

        public bool ApplyOfflineFilters { get; }

        public IndexMaskRuleController RuleController { get; }

        public IReadOnlyList<IndexMaskFieldPresenter> Fields => fields;

        public IReadOnlyList<IndexSeparatorPresenter> Separators => separators;

        public IReadOnlyList<IndexLabelPresenter> Labels => labels;

        public IReadOnlyList<IndexButtonPresenter> Buttons => buttons;

        /// <summary>
        /// Files attached to the entry when it is saved (e.g. photos of a new entry).
        /// </summary>
        public List<EcmClientFileInfo> Files { get; } = new List<EcmClientFileInfo>();

        /// <summary>
        /// False while a rule (SETERROR, DISABLEUPLOAD) blocks saving.
        /// </summary>
        public bool SaveAllowed { get; private set; } = true;

        /// <summary>
        /// False while a rule (DISABLEFORM) has disabled the form.
        /// </summary>
        public bool FormEnabled { get; private set; } = true;

        /// <summary>
        /// Messages of the last failed validation, empty when it passed.
        /// </summary>
        public IReadOnlyList<string> ValidationErrors => validationHints;

        /// <summary>
        /// True when the record holds changes that are not saved.
        /// </summary>
        public bool HasChanges => IsNew || Entry.HasChanges;

        /// <summary>
        /// A rule (CLOSEITEM) asks to close the form.
        /// </summary>
        public event EventHandler CloseRequested;

        /// <summary>
        /// A rule asks to create an entry of an embedded mask under this one.
        /// </summary>
        public event CreateDocumentEventHandler CreateDocumentRequested;

        /// <summary>
        /// A rule (HIDEEMBEDDED) shows or hides the list of an embedded mask.
        /// </summary>
        public event EmbeddedMaskVisibleEventHandler EmbeddedMaskVisibleChanged;

        /// <summary>
        /// SaveAllowed changed.
        /// </summary>
        public event EventHandler<bool> SaveAllowedChanged;

        #endregion

        #region Building

        /// <summary>
        /// Builds the form, shows the values, fills the select lists, starts the GPS jobs of a new
        /// entry and runs the rules of loading.
        /// </summary>
        public async Task BuildAsync()
        {
            var maskSeparators = IndexMask.MaskSeparators.OrderBy(s => s.maskRow).ToList();
            var maskFields = IndexMask.MaskFields.OrderBy(f => f.maskRow).ThenBy(f => f.maskColumn).ToList();
            var maskLabels = IndexMask.MaskLabels.OrderBy(l => l.maskRow).ThenBy(l => l.maskColumn).ToList();
            var maskButtons = IndexMask.MaskButtons.OrderBy(b => b.maskRow).ThenBy(b => b.maskColumn).ToList();

            // Elements above the first separator (or outside any) go to a section without header.
            bool needsTop = maskFields.Any(f => FindMaskSeparator(maskSeparators, f.maskRow, f.separatorId) == null)
                || maskLabels.Any(l => FindMaskSeparator(maskSeparators, l.maskRow, 0) == null)
                || maskButtons.Any(b => FindMaskSeparator(maskSeparators, b.maskRow, 0) == null);
            if (needsTop)
            {
                topSection = AddSection(new EcmClientMaskSeparator(Context) { label = "", showLabel = false, allowMinimize = false, maskRow = -1 });
            }
            foreach (var maskSeparator in maskSeparators)
            {
                separatorsByMask[maskSeparator] = AddSection(maskSeparator);
            }

            foreach (var maskField in maskFields)
            {
                if (maskField.EcmField == null)
                {
                    Log.Warn(LOG_CHANNEL.UI, "Mask field without field definition left out: " + maskField);
                    continue;
                }
                var presenter = new IndexMaskFieldPresenter(View.AddField(maskField.maskRow, maskField.maskColumn), maskField, DataHolder, PlaceholderContext, ApplyOfflineFilters);
                await presenter.BuildFieldAsync(this);
                SectionOf(maskSeparators, maskField.maskRow, maskField.separatorId).InsertField(presenter);
                presenter.UpdateValue();
                presenter.ValueChanged += Field_ValueChanged;
                presenter.MultiResult += Field_MultiResult;
                presenter.NSTResult += Field_NSTResult;
                fields.Add(presenter);
            }

            foreach (var maskLabel in maskLabels)
            {
                var view = View.AddLabel(maskLabel.maskRow, maskLabel.maskColumn);
                if (view is BindableObject bindable)
                {
                    Grid.SetColumnSpan(bindable, Math.Max(1, maskLabel.colspan));
                }
                var presenter = new IndexLabelPresenter(view, maskLabel, DataHolder);
                await presenter.BuildLabelAsync();
                SectionOf(maskSeparators, maskLabel.maskRow, 0).InsertLabel(presenter);
                labels.Add(presenter);
            }

            foreach (var maskButton in maskButtons)
            {
                var presenter = new IndexButtonPresenter(View.AddButton(maskButton.maskRow, maskButton.maskColumn), maskButton, DataHolder);
                presenter.BuildButton();
                presenter.Clicked += Button_Clicked;
                SectionOf(maskSeparators, maskButton.maskRow, 0).InsertButton(presenter);
                buttons.Add(presenter);
            }

            foreach (var field in fields.Where(f => f.MaskField.showSelectButtons))
            {
                _ = field.PopulateChecklistAsync();
            }

            if (Mode != INDEX_MODE.UPDATE)
            {
                foreach (var field in fields)
                {
                    if (!string.IsNullOrEmpty(field.MaskField.defaultValue) && EcmClientMask.LocationRegex.IsMatch(field.MaskField.defaultValue))
                    {
                        StartLocationJob(field, field.MaskField.defaultValue);
                    }
                }
            }

            await RuleController.TriggerOnLoad(Mode);
        }

        private IndexSeparatorPresenter AddSection(EcmClientMaskSeparator maskSeparator)
        {
            var presenter = new IndexSeparatorPresenter(View.AddSeparator(), maskSeparator, DataHolder);
            presenter.BuildSeparator();
            separators.Add(presenter);
            return presenter;
        }

        /// <summary>
        /// The separator named by separatorId, else the last one at or above the row, else null.
        /// </summary>
        private static EcmClientMaskSeparator FindMaskSeparator(List<EcmClientMaskSeparator> maskSeparators, int maskRow, long separatorId)
        {
            if (separatorId > 0)
            {
                var byId = maskSeparators.FirstOrDefault(s => s.remoteId == separatorId);
                if (byId != null)
                {
                    return byId;
                }
            }
            return maskSeparators.LastOrDefault(s => s.maskRow <= maskRow);
        }

        private IndexSeparatorPresenter SectionOf(List<EcmClientMaskSeparator> maskSeparators, int maskRow, long separatorId)
        {
            var maskSeparator = FindMaskSeparator(maskSeparators, maskRow, separatorId);
            return maskSeparator != null ? separatorsByMask[maskSeparator] : topSection;
        }

        #endregion

        #region Field changes

        private async void Field_ValueChanged(IndexMaskFieldPresenter presenter, object value)
        {
            await AfterUserChangeAsync(presenter);
        }

        private async void Field_MultiResult(IndexMaskFieldPresenter presenter, object value)
        {
            await AfterUserChangeAsync(presenter);
        }

        /// <summary>
        /// A value chosen from the lookup (page or select buttons) becomes the field's value.
        /// </summary>
        private async void Field_NSTResult(IndexMaskFieldPresenter presenter, List<Entry> nstResults, string selection)
        {
            DataHolder[presenter.MaskField.EcmField.name, nameof(Field_NSTResult)] = string.IsNullOrEmpty(selection) ? null : selection;
            presenter.UpdateValue();
            await AfterUserChangeAsync(presenter);
        }

        /// <summary>
        /// After the user changed a field: fills the fields that depend on a lookup field (or
        /// clears them when the lookup field was emptied), then runs the rules of the changed field
        /// and of every field the lookup changed.
        /// </summary>
        private async Task AfterUserChangeAsync(IndexMaskFieldPresenter presenter)
        {
            try
            {
                var ecmField = presenter.MaskField.EcmField;
                var foreignChanged = new List<EcmFieldDefinition>();
                if (ecmField.LookupField != null && presenter.MaskField.AutoFills.Any())
                {
                    var before = Snapshot();
                    var builder = CreateBuilder();
                    if (presenter.MaskField.IsMulti)
                    {
                        await builder.FillForeignMulti(Entry, PlaceholderContext, presenter.MaskField, true);
                    }
                    else if (Entry.EqualNullValue(DataHolder[ecmField.name], ecmField.DataType))
                    {
                        await builder.FillForeignFields(Entry, PlaceholderContext, presenter.MaskField, null, true);
                    }
                    else
                    {
                        await builder.FillForeignFields(Entry, PlaceholderContext, presenter.MaskField, true);
                    }
                    foreignChanged = ChangedSince(before).Where(f => f != ecmField).ToList();
                    if (foreignChanged.Any())
                    {
                        UpdateAllValues();
                        DataHolder.InvokeEntryChanged();
                    }
                }

                await RuleController.TriggerFieldValueChange(ecmField, Entry.FieldChangedFlag.User);
                foreach (var changed in foreignChanged)
                {
                    await RuleController.TriggerFieldValueChange(changed, Entry.FieldChangedFlag.ForeignField);
                }
            }
            catch (Exception ex)
            {
                Log.Error(LOG_CHANNEL.UI, "Handling the change of " + presenter.MaskField + " failed", ex);
            }
        }

        /// <summary>
        /// A builder for lookups on this form's record. Its query mask is a stand-in whose create
        /// destination is this form's mask, so auto-fills find this mask's fields.
        /// </summary>
        private EntryBuilder CreateBuilder()
        {
            var queryMask = new EcmClientMask(Context)
            {
                type = EcmClientMask.TYPE_QUERY,
                createDestinationMaskId = IndexMask.remoteId,
                ecmIndexId = IndexMask.ecmIndexId,
                onlineView = Entry.OnlineData
            };
            return new EntryBuilder(queryMask, Entry.OnlineData) { ApplyOfflineFilters = ApplyOfflineFilters, Parent = ParentEntry };
        }

        private Dictionary<EcmFieldDefinition, object> Snapshot()
        {
            var snapshot = new Dictionary<EcmFieldDefinition, object>();
            foreach (var field in fields)
            {
                snapshot[field.MaskField.EcmField] = Entry[field.MaskField.EcmField.name];
            }
            return snapshot;
        }

        private IEnumerable<EcmFieldDefinition> ChangedSince(Dictionary<EcmFieldDefinition, object> snapshot)
        {
            return snapshot.Where(p => !Entry.EqualInValue(p.Value, Entry[p.Key.name], p.Key)).Select(p => p.Key).ToList();
        }

        private void UpdateAllValues()
        {
            foreach (var field in fields)
            {
                field.UpdateValue();
            }
        }

        private async void Button_Clicked(IndexButtonPresenter presenter)
        {
            try
            {
                // Values still being typed count for the button's rules.
                ForceFinalizeAll();
                await RuleController.TriggerButtonAsync(presenter.MaskButton);
            }
            catch (Exception ex)
            {
                Log.Error(LOG_CHANNEL.RULE, "Rules of button " + presenter.MaskButton.label + " failed", ex);
            }
        }

        /// <summary>
        /// Reports the input still being typed in any field.
        /// </summary>
        public void ForceFinalizeAll()
        {
            foreach (var field in fields)
            {
                field.ForceFinalize();
            }
        }

        #endregion

        #region Jobs

        /// <summary>
        /// Starts a job that fills a field with the device position ("=gps_lat(precise)" or
        /// "=gps_long(...)"); an argument that reads as true asks for a precise position.
        /// </summary>
        private void StartLocationJob(IndexMaskFieldPresenter field, string expression)
        {
            var match = EcmClientMask.LocationRegex.Match(expression);
            if (!match.Success)
            {
                return;
            }
            var type = match.Groups[1].Value.Equals("lat", StringComparison.InvariantCultureIgnoreCase)
                ? LocationJob.LocationFieldType.LATITUDE : LocationJob.LocationFieldType.LONGITUDE;
            bool precision = match.Groups[2].Value.Trim().ToBool();

            // The expression itself is no value; the field stays empty until the job delivers.
            Entry[field.MaskField.EcmField.name, Entry.FieldChangedFlag.Unknown] = null;
            field.UpdateValue();
            StartJob(new LocationJob(this, field, type, precision));
        }

        private void StartJob(IndexFormJob job)
        {
            if (!string.IsNullOrEmpty(job.WaitMessage))
            {
                lock (jobHints)
                {
                    jobHints.TryGetValue(job.WaitMessage, out int count);
                    jobHints[job.WaitMessage] = count + 1;
                }
                OnUI(() => View.ShowHint(job.WaitMessage, job.Icon, null, true));
            }
            lock (runningJobs)
            {
                runningJobs.Add(job.InvokeAsync(jobCancellation.Token));
            }
        }

        /// <summary>
        /// Completes when every job started so far has finished.
        /// </summary>
        public Task WaitForJobsAsync()
        {
            lock (runningJobs)
            {
                return Task.WhenAll(runningJobs.ToList());
            }
        }

        /// <summary>
        /// Stops the running jobs (the form is closed).
        /// </summary>
        public void CancelJobs()
        {
            jobCancellation.Cancel();
        }

        /// <summary>
        /// Called by every job when it ends. The wait hint goes away; a failure is logged, and for
        /// a job the form needs (its field is required) the user is told.
        /// </summary>
        public void JobFinished(IndexFormJob job, Exception exception)
        {
            if (!string.IsNullOrEmpty(job.WaitMessage))
            {
                bool last = false;
                lock (jobHints)
                {
                    if (jobHints.TryGetValue(job.WaitMessage, out int count))
                    {
                        last = count <= 1;
                        if (last)
                        {
                            jobHints.Remove(job.WaitMessage);
                        }
                        else
                        {
                            jobHints[job.WaitMessage] = count - 1;
                        }
                    }
                }
                if (last)
                {
                    OnUI(() => View.ShowHint(job.WaitMessage, job.Icon, null, false));
                }
            }
            if (exception == null || exception is OperationCanceledException)
            {
                return;
            }
            Log.Warn(LOG_CHANNEL.UI, "Job " + job.GetType().Name + " failed for mask " + IndexMask, exception);
            if (job.Required)
            {
                string message = exception is LocationDisabledException ? Translator.Dic.PleaseActivateLocationService : exception.Message;
                ShowAlert(Translator.Dic.Error, job.Icon ?? ErrorIcon, ErrorColor, message);
            }
        }

        #endregion

        #region Validation and saving

        /// <summary>
        /// Checks the visible fields: required ones must hold a value; values must meet the
        /// field's input rules and validation conditions, and lookup-only fields a value the lookup
        /// knows. The messages are shown on the form and invalid fields get a red border.
        /// </summary>
        public async Task<bool> ValidateAsync()
        {
            foreach (var hint in validationHints)
            {
                View.ShowHint(hint, ErrorIcon, ErrorColor, false);
            }
            validationHints.Clear();
            foreach (var marked in markedFields)
            {
                marked.Key.BorderColor = marked.Value;
            }
            markedFields.Clear();

            var missing = new List<IndexMaskFieldPresenter>();
            var messages = new List<string>();
            foreach (var field in fields)
            {
                if (!IsShown(field))
                {
                    continue;
                }
                var ecmField = field.MaskField.EcmField;
                object value = DataHolder[ecmField.name];
                if (Entry.EqualNullValue(value, ecmField.DataType))
                {
                    if (field.Required)
                    {
                        missing.Add(field);
                    }
                    continue;
                }
                string error = ValidateValue(field.MaskField, value);
                if (error == null && field.MaskField.LookupValuesOnly && field.MaskField.IsLookup)
                {
                    var found = await ecmField.LookupField.ForeignFieldLookup(field.MaskField, DataHolder, PlaceholderContext, ToLookupText(value, ecmField), DataHolder.OnlineData, ApplyOfflineFilters);
                    if (found == null || !found.Any())
                    {
                        error = value.Format(ecmField) + " ?";
                    }
                }
                if (error != null)
                {
                    messages.Add(Translator.Dic.SaveNotPossible + " " + field.Label + ": " + error);
                    Mark(field);
                }
            }
            if (missing.Any())
            {
                messages.Insert(0, Translator.Dic.PleaseFillMandatoryFields + " " + string.Join(", ", missing.Select(f => f.Label)));
                missing.ForEach(Mark);
            }
            foreach (var message in messages)
            {
                validationHints.Add(message);
                View.ShowHint(message, ErrorIcon, ErrorColor, true);
            }
            return !messages.Any();
        }

        /// <summary>
        /// A value as a lookup compares it: numbers without culture formatting (no grouping),
        /// dates formatted for the field, anything else as text.
        /// </summary>
        private static string ToLookupText(object value, EcmFieldDefinition ecmField)
        {
            switch (value)
            {
                case DateTime _:
                    return value.Format(ecmField);
                case IFormattable formattable:
                    return formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }

        private void Mark(IndexMaskFieldPresenter field)
        {
            if (!markedFields.ContainsKey(field))
            {
                markedFields[field] = field.BorderColor;
            }
            field.BorderColor = Color.Red;
        }

        /// <summary>
        /// A field counts as shown while it, its row and its section are visible.
        /// </summary>
        private bool IsShown(IndexMaskFieldPresenter field)
        {
            if (!field.IsVisible)
            {
                return false;
            }
            var section = separators.FirstOrDefault(s => s.Contains(field));
            return section == null || (section.IsVisible && section.IsRowVisible(field.MaskField.maskRow));
        }

        /// <summary>
        /// The reason a value is invalid, or null. With validate set, text must meet the length
        /// limits and consist of the allowed kinds of characters (when any kind is named). The
        /// validation conditions are grouped by filterGroup; the value must meet all conditions of
        /// at least one group.
        /// </summary>
        private string ValidateValue(EcmClientMaskField maskField, object value)
        {
            var ecmField = maskField.EcmField;
            var dataType = ecmField.DataType;
            bool isText = dataType == DataType.STRING || dataType == DataType.TEXT || dataType == DataType.FULLTEXT;

            if (maskField.validate && isText)
            {
                string text = value.ToString();
                if (maskField.minLength > 0 && text.Length < maskField.minLength)
                {
                    return "min. " + maskField.minLength;
                }
                if (maskField.maxLength > 0 && text.Length > maskField.maxLength)
                {
                    return "max. " + maskField.maxLength;
                }
                bool restricted = maskField.allowUpperCharacters || maskField.allowLowerCharacters || maskField.allowNumbers
                    || maskField.allowWhitespaces || !string.IsNullOrEmpty(maskField.allowedSigns);
                if (restricted)
                {
                    foreach (char c in text)
                    {
                        bool allowed = (maskField.allowUpperCharacters && char.IsUpper(c))
                            || (maskField.allowLowerCharacters && char.IsLower(c))
                            || (maskField.allowNumbers && char.IsDigit(c))
                            || (maskField.allowWhitespaces && char.IsWhiteSpace(c))
                            || (maskField.allowedSigns?.IndexOf(c) >= 0);
                        if (!allowed)
                        {
                            return "'" + c + "'";
                        }
                    }
                }
            }

            var conditions = maskField.ValidationConditions;
            if (conditions.Any())
            {
                bool valid = conditions.GroupBy(c => c.filterGroup).Any(group => group.All(c => CheckCondition(c, value, dataType, isText)));
                if (!valid)
                {
                    return string.Join(" / ", conditions.Select(c => c.isRange ? c.value + " - " + c.valueTo : c.chooseValue + " " + c.value));
                }
            }
            return null;
        }

        private bool CheckCondition(EcmClientMaskFieldValidationCondition condition, object value, DataType dataType, bool isText)
        {
            string compare = PlaceholderSolver.Solve(condition.value, dataType, PlaceholderContext);
            string compareTo = PlaceholderSolver.Solve(condition.valueTo, dataType, PlaceholderContext);
            if (isText && !condition.caseSensitive)
            {
                value = value.ToString().ToLowerInvariant();
                compare = compare?.ToLowerInvariant();
                compareTo = compareTo?.ToLowerInvariant();
            }
            if (condition.isRange)
            {
                return ValueComparator.Compare(value, compare, "GREATERTHANEQUALS", dataType)
                    && ValueComparator.Compare(value, compareTo, "LESSTHANEQUALS", dataType);
            }
            return ValueComparator.Compare(value, compare, string.IsNullOrEmpty(condition.chooseValue) ? "EQUAL" : condition.chooseValue, dataType);
        }

        /// <summary>
        /// Saves the record: takes the input still being typed, waits for running jobs, runs the
        /// save rules and validates. An online record is committed to the server; otherwise a new
        /// record goes to the offline table and an edited one is updated there, and the upload
        /// queue gets it. Returns false (with the reason on the form) when nothing was saved.
        /// </summary>
        public async Task<bool> SaveAsync()
        {
            ForceFinalizeAll();
            await WaitForJobsAsync();

            if (SaveAllowed)
            {
                await RuleController.TriggerOnSave();
            }
            if (!SaveAllowed)
            {
                ShowSaveError(Translator.Dic.SaveNotPossible);
                return false;
            }
            if (!await ValidateAsync())
            {
                return false;
            }

            try
            {
                if (Entry.OnlineData)
                {
                    if (!NetworkUtils.IsOnline)
                    {
                        ShowSaveError(Translator.Dic.SaveNotPossible + " " + Translator.Dic.NoInternetConnection);
                        return false;
                    }
                    // The server takes one file with the data.
                    var file = IsNew ? Files.FirstOrDefault() : null;
                    if (Files.Count > 1 && IsNew)
                    {
                        Log.Warn(LOG_CHANNEL.UI, "Online commit takes one file; " + (Files.Count - 1) + " more not uploaded for mask " + IndexMask);
                    }
                    await Entry.CommitOnline(file);
                }
                else
                {
                    if (IsNew)
                    {
                        await Entry.InsertLocalAsync(ParentEntry);
                    }
                    else
                    {
                        Entry.Update();
                    }
                    foreach (var file in Files.Where(f => f.elementId != Entry.ElementId))
                    {
                        AttachFile(file);
                    }
                    App.BackgroundWorker?.Schedule(new LocalEntrySyncBackgroundTask(Context, Entry));
                }
            }
            catch (Exception ex)
            {
                Log.Error(LOG_CHANNEL.UI, "Could not save entry of mask " + IndexMask, ex);
                ShowSaveError(Translator.Dic.RecordCouldNotSaved + " " + ex.Message);
                return false;
            }

            IsNew = false;
            UpdateAllValues();
            return true;
        }

        /// <summary>
        /// Moves a (temporary) file to the entry's folder and stores it for the entry, so the
        /// upload of the entry takes it along.
        /// </summary>
        private void AttachFile(EcmClientFileInfo file)
        {
            string oldPath = DocumentFile.GetFilePath(file);
            file.SubRoot = null;
            file.definitionId = Entry.StorageTable.IndexDefinition.remoteId;
            file.elementId = Entry.ElementId;
            file.NeedsCommit = true;
            string newPath = DocumentFile.CreateFilePath(file);
            if (oldPath != null && newPath != null && oldPath != newPath && System.IO.File.Exists(oldPath))
            {
                System.IO.File.Move(oldPath, newPath, true);
            }
            if (file.Id == 0)
            {
                file.Insert();
            }
            else
            {
                file.Update();
            }
        }

        private void ShowSaveError(string message)
        {
            validationHints.Add(message);
            View.ShowHint(message, ErrorIcon, ErrorColor, true);
        }

        #endregion

        #region IIndexMaskController

        /// <summary>
        /// Runs view work on the UI thread; rules may call from elsewhere.
        /// </summary>
        private static void OnUI(Action action)
        {
            if (Device.IsInvokeRequired)
            {
                Device.BeginInvokeOnMainThread(action);
            }
            else
            {
                action();
            }
        }

        private IEnumerable<IndexMaskFieldPresenter> FieldsOf(EcmFieldDefinition ecmField)
        {
            if (ecmField == null)
            {
                return Enumerable.Empty<IndexMaskFieldPresenter>();
            }
            return fields.Where(f => f.MaskField.EcmField == ecmField
                || string.Equals(f.MaskField.EcmField.name, ecmField.name, StringComparison.InvariantCultureIgnoreCase)).ToList();
        }

        private IEnumerable<IndexLabelPresenter> LabelsOf(EcmClientMaskLabel maskLabel)
        {
            return labels.Where(l => maskLabel != null && l.MaskLabel == maskLabel).ToList();
        }

        private IEnumerable<IndexSeparatorPresenter> SectionsOf(EcmClientMaskSeparator maskSeparator)
        {
            return separators.Where(s => maskSeparator != null && (s.MaskSeparator == maskSeparator || s.MaskSeparator.remoteId == maskSeparator.remoteId)).ToList();
        }

        private static Color ToColor(string color, Color fallback)
        {
            return string.IsNullOrWhiteSpace(color) ? fallback : (Color)color.ToColor((System.Drawing.Color)fallback);
        }

        /// <summary>
        /// Shown on the form's own page: the rules of loading run before that page is pushed.
        /// </summary>
        public void ShowAlert(string title, string icon, string iconColor, string message)
        {
            OnUI(async () =>
            {
                try
                {
                    Element page = View as Element;
                    while (page != null && !(page is Navigation.DaguContentPage))
                    {
                        page = page.Parent;
                    }
                    var popups = (page as Navigation.DaguContentPage)?.PopupPresenter ?? View.Navigation.GetPopupPresenter();
                    await popups.ShowAlertDialog(title, message, DialogButtonBar.TYPE.OK, icon);
                }
                catch (Exception ex)
                {
                    Log.Error(LOG_CHANNEL.UI, "Could not show alert " + title, ex);
                }
            });
        }

        public void ShowHint(string message, string icon, string iconColor, bool visible)
        {
            OnUI(() => View.ShowHint(message, icon, iconColor, visible));
        }

        /// <summary>
        /// Shows the value a rule wrote; a "=gps_..." value starts the GPS job of the field.
        /// </summary>
        public void UpdateFieldValue(EcmFieldDefinition ecmField)
        {
            OnUI(() =>
            {
                foreach (var field in FieldsOf(ecmField))
                {
                    if (DataHolder[ecmField.name] is string text && EcmClientMask.LocationRegex.IsMatch(text))
                    {
                        StartLocationJob(field, text);
                    }
                    else
                    {
                        field.UpdateValue();
                    }
                }
            });
        }

        public void SetFieldRequired(EcmFieldDefinition ecmField, bool required)
        {
            OnUI(() => FieldsOf(ecmField).ToList().ForEach(f => f.Required = required));
        }

        public void SetFieldVisible(EcmFieldDefinition targetField, bool visible)
        {
            OnUI(() => FieldsOf(targetField).ToList().ForEach(f => f.IsVisible = visible));
        }

        /// <summary>
        /// Enabling restores what the mask defines for the field (a disabled mask field stays
        /// disabled), and nothing is enabled while the form is disabled.
        /// </summary>
        public void SetFieldEnabled(EcmFieldDefinition targetField, bool enabled)
        {
            OnUI(() => FieldsOf(targetField).ToList().ForEach(f => f.EnableValueField = enabled && FormEnabled && (f.MaskField.IsHtml || !f.MaskField.disabled)));
        }

        public void SetFieldRowVisible(EcmFieldDefinition targetField, bool visible)
        {
            OnUI(() =>
            {
                foreach (var field in FieldsOf(targetField))
                {
                    separators.Where(s => s.Contains(field)).ToList().ForEach(s => s.SetRowVisible(field.MaskField.maskRow, visible));
                }
            });
        }

        public void SetSectionVisible(EcmClientMaskSeparator targetSeparator, bool visible)
        {
            OnUI(() => SectionsOf(targetSeparator).ToList().ForEach(s => s.IsVisible = visible));
        }

        public void SetSectionExpanded(EcmClientMaskSeparator targetSeparator, bool expand)
        {
            OnUI(() => SectionsOf(targetSeparator).ToList().ForEach(s => s.ShowContent = expand));
        }

        public void SetEmbeddedMaskVisible(EcmEmbeddedClientMask targetMask, bool visible)
        {
            OnUI(() => EmbeddedMaskVisibleChanged?.Invoke(targetMask, visible));
        }

        /// <summary>
        /// Opens the field's section and gives the field the focus.
        /// </summary>
        public void FocusField(EcmFieldDefinition targetField)
        {
            OnUI(() =>
            {
                var field = FieldsOf(targetField).FirstOrDefault();
                if (field == null)
                {
                    return;
                }
                separators.Where(s => s.Contains(field)).ToList().ForEach(s => s.ShowContent = true);
                (field.View as VisualElement)?.Focus();
            });
        }

        public void SetFieldColor(EcmFieldDefinition targetField, string color)
        {
            OnUI(() => FieldsOf(targetField).ToList().ForEach(f => f.TextColor = ToColor(color, Color.Black)));
        }

        /// <summary>
        /// Disables every field and button, or enables them again as the mask defines them.
        /// </summary>
        public void SetFormEnabled(bool enabled)
        {
            FormEnabled = enabled;
            OnUI(() =>
            {
                foreach (var field in fields)
                {
                    field.EnableValueField = enabled && (field.MaskField.IsHtml || !field.MaskField.disabled);
                }
                foreach (var button in buttons)
                {
                    if (button.View is VisualElement element)
                    {
                        element.IsEnabled = enabled;
                    }
                }
            });
        }

        public void SetLabel(EcmClientMaskLabel targetLabel, string text)
        {
            OnUI(() => LabelsOf(targetLabel).ToList().ForEach(l => l.Label = text));
        }

        public void SetLabelVisible(EcmClientMaskLabel targetLabel, bool visible)
        {
            OnUI(() => LabelsOf(targetLabel).ToList().ForEach(l => l.IsVisible = visible));
        }

        public void SetCellColor(EcmFieldDefinition targetField, string color)
        {
            OnUI(() => FieldsOf(targetField).ToList().ForEach(f => f.CellColor = ToColor(color, Color.Transparent)));
        }

        public void SetLabelColor(EcmClientMaskLabel targetLabel, string color)
        {
            OnUI(() => LabelsOf(targetLabel).ToList().ForEach(l => l.TextColor = ToColor(color, Color.Black)));
        }

        public void SetBorderColor(EcmFieldDefinition targetField, string color)
        {
            OnUI(() => FieldsOf(targetField).ToList().ForEach(f => f.BorderColor = ToColor(color, Color.Gray)));
        }

        public void CreateDocument(EcmEmbeddedClientMask targetMask, INDEX_MODE indexMode, bool bulk = false)
        {
            OnUI(() => CreateDocumentRequested?.Invoke(targetMask, indexMode, bulk));
        }

        public void SetSectionEnabled(EcmClientMaskSeparator targetSeparator, bool enabled)
        {
            OnUI(() => SectionsOf(targetSeparator).ToList().ForEach(s => s.SetSectionFieldsEnabled(enabled && FormEnabled)));
        }

        public void AllowSave(bool enabled)
        {
            if (SaveAllowed == enabled)
            {
                return;
            }
            SaveAllowed = enabled;
            OnUI(() => SaveAllowedChanged?.Invoke(this, enabled));
        }

        public void CloseItem()
        {
            OnUI(() => CloseRequested?.Invoke(this, EventArgs.Empty));
        }

        public void UpdateChecklist(EcmFieldDefinition targetField)
        {
            OnUI(() => FieldsOf(targetField).ToList().ForEach(f => _ = f.PopulateChecklistAsync()));
        }

        #endregion

        /// <summary>
        /// Detaches the form's handlers and stops its jobs.
        /// </summary>
        public void Clean()
        {
            CancelJobs();
            foreach (var field in fields)
            {
                field.ValueChanged -= Field_ValueChanged;
                field.MultiResult -= Field_MultiResult;
                field.NSTResult -= Field_NSTResult;
                field.Clean();
            }
            foreach (var button in buttons)
            {
                button.Clicked -= Button_Clicked;
                button.Clean();
            }
        }
    }
}
