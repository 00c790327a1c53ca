/*
 * Drives the global filter picker for one account. It loads the account's filter configurations,
 * keeps the chosen filter and its field values as a state object held by the account's manager,
 * and fills two observable choice lists from that state. The constructor starts Init without
 * awaiting it: InitSemaphore is released and IsInitialized turns true once loading finishes. Every
 * state change raises StateHasChange, whose handler, subscribed in Init, rebuilds the lists.
 * SetFilter, SetField1, SetField2 and SetActive write to the state or the manager and raise
 * UpdateInterface so the view redraws.
 */
using System;
using SelriVex.Control;
using System.Collections.Generic;
using SelriVex.Context;
using System.Linq;
using DaguCombo;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Threading;
using SelriVex.Tools.Logger;

namespace Elnevik.UI.GlobalFilter
{
    public class GlobalFilterPresenter
    {
        /// <summary>
        /// The account whose manager, settings and filters this presenter uses; it is set once in
        /// the constructor.
        /// </summary>
        EcmContext Context { get; }

        /// <summary>
        /// Null until Init's load completes; Count, First and Select on it all depend on that.
        /// </summary>
        private List<GlobalFilterConfig> Filter { get; set; }

        /// <summary>
        /// The manager of this presenter's account.
        /// </summary>
        private GlobalFilterManager Manager => GlobalFilterManager.ForContext(Context);

        /// <summary>
        /// True once Init has loaded the filters; before that AllFilter must not be read.
        /// </summary>
        public bool IsInitialized => Filter != null;

        /// <summary>
        /// State lives on the account's manager, so every presenter of the account sees the same
        /// choice; setting it raises StateHasChange with the previous state.
        /// </summary>
        internal GFMState CurrentState
        {
            get => Manager.CurrentState;
            private set
            {
                var oldState = Manager.CurrentState;
                Manager.CurrentState = value;

                StateHasChange?.Invoke(this, oldState);
            }
        }

        /// <summary>
        /// Handlers receive the replaced state; Init's handler ignores it and reads the current
        /// state instead.
        /// </summary>
        internal event EventHandler<GFMState> StateHasChange;

        /// <summary>
        /// Static, so it reads GlobalFilterManager.CurrentLocalManager rather than the Manager of
        /// this presenter's Context that SetActive writes to.
        /// </summary>
        internal static bool GlobalFilterActive => GlobalFilterManager.CurrentLocalManager.GlobalFilterActive;

        /// <summary>
        /// Starts at zero and Init releases it once, so exactly one wait returns after loading
        /// unless it is released again.
        /// </summary>
        internal SemaphoreSlim InitSemaphore = new SemaphoreSlim(0);

        /// <summary>
        /// Cleared and refilled in place rather than replaced, so bindings to the collection see
        /// each update.
        /// </summary>
        public ObservableCollection<Choice> Field1Choices { get; private set; } = new ObservableCollection<Choice>();

        public ObservableCollection<Choice> Field2Choices { get; private set; } = new ObservableCollection<Choice>();

        internal event EventHandler UpdateInterface;

        public GlobalFilterPresenter(EcmContext context)
        {
            Context = context;
            // Init is async void, so the constructor returns before the filters load, and
            // exceptions from Init are not returned to the caller.
            Init();
        }

        private async void Init()
        {
            Filter = await GlobalFilterManager.GetAllFilters(Context);

            // Subscribed before the first state assignment so that assignment already fills the
            // lists; the async handler lets the refill finish after the setter returns.
            StateHasChange += async (sender, state) => await UpdateFieldChoices();

            // Chooses the starting state. A non-empty state the manager already holds, for example
            // from another presenter on the same account, is kept. Otherwise an account with
            // exactly one filter gets it preselected, and any other count gets the empty state.
            // Example: Count == 1 and Manager holds GFMNoneState.Empty gives InitFilter's state.
            // Assigning an unchanged state still raises StateHasChange.
            CurrentState = new Func<GFMState>(() =>
            {
                if (CurrentState == null) return Filter.Count == 1 ? InitFilter() : GFMNoneState.Empty;
                
                if(CurrentState == GFMNoneState.Empty)
                    return Filter.Count == 1 ? InitFilter() : CurrentState;
                else
                    return CurrentState;
                    
            })();

            // The list refill triggered by the assignment above may still be running when waiters
            // are released.
            InitSemaphore.Release();
        }

        private async Task UpdateFieldChoices()
        {
            switch (CurrentState)
            {
                case GFMSingleFilterChoosen single:
                    // Cleared before the await, so the list stays empty while choices load.
                    // Entries are sorted by search field, or by value where the search field is
                    // empty. The delete entry has no Value and sorts as "", so it comes first.
                    // Example: search fields "B" and "", the latter with value "A", give delete,
                    // "A", "B".
                    Field1Choices.Clear();
                    (await GetField1Choices())
                        .OrderBy(x => x.Value == null ? string.Empty : string.IsNullOrEmpty(((GFChoice)x.Value).SearchField) ? ((GFChoice)x.Value).Value : ((GFChoice)x.Value).SearchField)
                        .ToList()
                        .ForEach(c => Field1Choices.Add(c));

                    break;
                case GFMDoubleFilterChoosen doubleChoosen:
                    Field1Choices.Clear();
                    (await GetField1Choices())
                        .OrderBy(x => x.Value == null ? string.Empty : string.IsNullOrEmpty(((GFChoice)x.Value).SearchField) ? ((GFChoice)x.Value).Value : ((GFChoice)x.Value).SearchField)
                        .ToList()
                        .ForEach(c => Field1Choices.Add(c));

                    // Refilled after the first list because the second field's choices are queried
                    // with field 1's value.
                    await UpdateField2Choices();

                    break;
                default:
                    // No filter chosen: nothing to offer.
                    Field1Choices.Clear();
                    Field2Choices.Clear();
                    break;
            }
        }

        /// <summary>
        /// Refills the second list, whose choices depend on the first field's value.
        /// </summary>
        private async Task UpdateField2Choices()
        {
            // Loaded before clearing, unlike field 1, so the old entries stay visible during the
            // load.
            var choices = await GetField2Choices();
            Field2Choices.Clear();
            choices
                .OrderBy(x => x.Value == null ? string.Empty : string.IsNullOrEmpty(((GFChoice)x.Value).SearchField) ? ((GFChoice)x.Value).Value : ((GFChoice)x.Value).SearchField)
                .ToList()
                .ForEach(c => Field2Choices.Add(c));
        }

        /// <summary>
        /// Built anew on each read and throws if read before Init sets Filter; Icon is only set
        /// when the config has a non-empty one.
        /// </summary>
        public List<Choice> AllFilter => Filter
            .Select(filter =>
            {
                if (!string.IsNullOrEmpty(filter.Icon))
                    return new Choice { Label = filter.FilterLabelText, Value = filter, Icon = filter.Icon };
                return new Choice { Label = filter.FilterLabelText, Value = filter };
            })
            .ToList();

        public void SetFilter(GlobalFilterConfig choice)
        {
            // Remembers the chosen filter in this account's settings so it can be restored later;
            // the cache is invalidated before the state changes so refreshed lists don't use old
            // results. The new filter starts without values, also in the settings.
            Context.Config.LASTGLOBALFILTER = choice.EcmFilter.remoteId;
            Manager.InvalidateCache();

            // A config that is neither single nor double yields the empty state, and the switch
            // below resets nothing for it.
            var state = GFMState.Construct(choice);
            switch (state)
            {
                case GFMSingleFilterChoosen single:
                    single.SetField1(GFChoice.Empty);
                    break;
                case GFMDoubleFilterChoosen dual:
                    dual.SetField1(GFChoice.Empty);
                    dual.SetField2(GFChoice.Empty);
                    break;
            }

            // Assigned after the reset, so the StateHasChange handler loads the lists with an
            // empty field 1.
            CurrentState = state;
            UpdateInterface?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Switches the global filter on or off without changing the chosen values.
        /// </summary>
        public void SetActive(bool active)
        {
            Manager.GlobalFilterActive = active;
            UpdateInterface?.Invoke(this, EventArgs.Empty);
        }

        public void SetField1(Choice choice)
        {
            Manager.InvalidateCache();

            switch (CurrentState)
            {
                case GFMSingleFilterChoosen current:
                    // The delete entry is recognised by its icon. It clears the field but leaves
                    // the active flag as it is, while any other choice switches the filter on. In
                    // this branch UpdateInterface fires here and again at the end.
                    if (choice.Icon == deleteItem)
                    {
                        current.SetField1(GFChoice.Empty);
                        UpdateInterface?.Invoke(this, EventArgs.Empty);
                    }
                    else
                    {
                        // Choice.Value must hold a GFChoice; for anything else, or null, .Value on
                        // the empty nullable throws InvalidOperationException.
                        current.SetField1((choice.Value as GFChoice?).Value);
                        Manager.GlobalFilterActive = true;
                    }
                    break;
                case GFMDoubleFilterChoosen current:
                    if (choice.Icon == deleteItem)
                        current.SetField1(GFChoice.Empty);
                    else
                    {
                        current.SetField1((choice.Value as GFChoice?).Value);
                        Manager.GlobalFilterActive = true;
                    }
                    // The second field's choices depend on the first value.
                    UpdateField2Choices().ContinueWith(t => Log.Error(LOG_CHANNEL.UI, "Global filter: second field choices not loaded.", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
                    break;
                // No filter chosen: only the cache invalidation and the final UpdateInterface
                // happen.
                default:
                    break;
            }

            UpdateInterface?.Invoke(this, EventArgs.Empty);
        }

        public void SetField2(Choice choice)
        {
            Manager.InvalidateCache();

            // Single-filter and empty states have no second field; for them only the cache
            // invalidation happens.
            if (CurrentState is GFMDoubleFilterChoosen current)
            {
                if (choice.Icon == deleteItem)
                    current.SetField2(GFChoice.Empty);
                else
                {
                    current.SetField2((choice.Value as GFChoice?).Value);
                    Manager.GlobalFilterActive = true;
                }

                UpdateInterface?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Icon marking the delete entry placed at the top of each choice list.
        /// </summary>
        private const string deleteItem = "fa-times";
        private async Task<List<Choice>> GetField1Choices()
        {
            switch (CurrentState)
            {
                case GFMSingleFilterChoosen current:
                    // Union drops entries equal under Choice's equality and keeps the delete entry
                    // first. DialogSub puts a newline before each additional search field, e.g.
                    // ["x","y"] gives "\nx\ny".
                    return new List<Choice>() { new Choice { Label = "Eintrag löschen", Icon = deleteItem }}
                       .Union((await current.Config.Field1Choices())
                           .Select(choice => new Choice { Label = choice.Text, Value = choice, DialogSub = choice.AdditionalSearchFields.Aggregate(string.Empty, (t, p) => t + "\n" + p) }))
                       .ToList();
                case GFMDoubleFilterChoosen current:
                    return new List<Choice>() { new Choice { Label = "Eintrag löschen", Icon = deleteItem } }
                       .Union((await current.Config.Field1Choices())
                           .Select(choice => new Choice { Label = choice.Text, Value = choice, DialogSub = choice.AdditionalSearchFields.Aggregate(string.Empty, (t, p) => t + "\n" + p) }))
                       .ToList();
                default:
                    return new List<Choice>();
            }
        }

        public async Task<List<Choice>> GetField2Choices()
        {
            switch (CurrentState)
            {
                // Queried with the current field 1 value, which may be GFChoice.Empty.
                case GFMDoubleFilterChoosen current:
                    return new List<Choice>() { new Choice { Label = "Eintrag löschen", Icon = deleteItem } }
                       .Union((await current.Config.Field2Choices(current.Field1Choice))
                           .Select(choice => new Choice { Label = choice.Text, Value = choice, DialogSub = choice.AdditionalSearchFields.Aggregate(string.Empty, (t, p) => t + "\n" + p) }))
                       .ToList();
                default:
                    return new List<Choice>();
            }
        }

        /// <summary>
        /// Also stores the remote id as the last used filter in this account's settings, matching
        /// SetFilter.
        /// </summary>
        private GFMState InitFilter()
        {
            // First() would throw on an empty list; Init only calls this when Count == 1. Unlike
            // SetFilter, it neither resets the stored field values nor invalidates the cache.
            var config = Filter.First();
            Context.Config.LASTGLOBALFILTER = config.EcmFilter.remoteId;
            return GFMState.Construct(config);
        }
    }
}
