using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Elnevik.Tools;
using SelriVex.Context;
using SelriVex.Control;

namespace Elnevik.UI.GlobalFilter
{
    /// <summary>
    /// The global-filter selection of one account: which filter is chosen (CurrentState, with the
    /// chosen values), whether it is switched on (GlobalFilterActive) and the filter it gives each
    /// mask. There is one manager per context, so every presenter of an account sees the same
    /// choice. A new manager restores the choice from the account's settings, where the states
    /// and GlobalFilterPresenter keep it (LASTGLOBALFILTER, LASTGLOBALFILTERFIELD1/2*,
    /// GLOBALFILTERACTIVE).
    /// </summary>
    public class GlobalFilterManager
    {
        private static readonly ConditionalWeakTable<EcmContext, GlobalFilterManager> managers = new ConditionalWeakTable<EcmContext, GlobalFilterManager>();

        /// <summary>
        /// The manager of the given account, created (and restored) on first use.
        /// </summary>
        public static GlobalFilterManager ForContext(EcmContext context)
        {
            return managers.GetValue(context, c => new GlobalFilterManager(c));
        }

        /// <summary>
        /// The manager of the account in use (GlobalConfig.CurrentContext).
        /// </summary>
        internal static GlobalFilterManager CurrentLocalManager => ForContext(GlobalConfig.CurrentContext);

        /// <summary>
        /// Every global filter of the account, in remote-id order.
        /// </summary>
        public static Task<List<GlobalFilterConfig>> GetAllFilters(EcmContext context)
        {
            return Task.FromResult(EcmGlobalFilter.QueryAll(context, "remoteId ASC").Select(GlobalFilterConfig.Create).ToList());
        }

        public EcmContext Context { get; }

        private GFMState currentState;
        private readonly Dictionary<long, EcmClientFilterGroup> filterGroups = new Dictionary<long, EcmClientFilterGroup>();

        /// <summary>
        /// Null until a filter was chosen or restored.
        /// </summary>
        internal GFMState CurrentState
        {
            get => currentState;
            set
            {
                currentState = value;
                InvalidateCache();
            }
        }

        /// <summary>
        /// Kept in the account's settings. Picking a value switches it on.
        /// </summary>
        public bool GlobalFilterActive
        {
            get => Context.Config.GLOBALFILTERACTIVE;
            set
            {
                Context.Config.GLOBALFILTERACTIVE = value;
                InvalidateCache();
            }
        }

        private GlobalFilterManager(EcmContext context)
        {
            Context = context;
            Restore();
        }

        /// <summary>
        /// Rebuilds the last chosen filter and its values from the settings; an unknown filter id
        /// leaves the state null.
        /// </summary>
        private void Restore()
        {
            var config = Context.Config;
            var filterId = config.LASTGLOBALFILTER;
            if (filterId <= 0)
            {
                return;
            }

            var ecmFilter = EcmGlobalFilter.QueryByRemoteId(Context, filterId);
            if (ecmFilter == null)
            {
                return;
            }

            var state = GFMState.Construct(GlobalFilterConfig.Create(ecmFilter));
            var choice1 = Restored(config.LASTGLOBALFILTERFIELD1CHOICEVALUE, config.LASTGLOBALFILTERFIELD1CHOICESEARCHFIELD);
            var choice2 = Restored(config.LASTGLOBALFILTERFIELD2CHOICEVALUE, config.LASTGLOBALFILTERFIELD2CHOICESEARCHFIELD);

            switch (state)
            {
                case GFMSingleFilterChoosen single:
                    single.SetField1(choice1);
                    break;
                case GFMDoubleFilterChoosen dual:
                    dual.SetField1(choice1);
                    dual.SetField2(choice2);
                    break;
            }

            currentState = state;
        }

        private static GFChoice Restored(string value, string searchField)
        {
            if (string.IsNullOrEmpty(value))
            {
                return GFChoice.Empty;
            }
            return new GFChoice(value, string.IsNullOrEmpty(searchField) ? value : searchField, searchField);
        }

        /// <summary>
        /// Forgets the filters built per mask; called whenever the choice changes.
        /// </summary>
        public void InvalidateCache()
        {
            lock (filterGroups)
            {
                filterGroups.Clear();
            }
        }

        /// <summary>
        /// The filter the global filter adds to a mask: null while it is switched off, nothing is
        /// chosen, the mask does not apply global filters (applyGlobalFilters) or none of its filter
        /// fields is named by the chosen filter.
        /// </summary>
        public EcmClientFilterGroup GetFilterGroup(EcmClientMask mask)
        {
            if (mask == null || !mask.applyGlobalFilters || !GlobalFilterActive)
            {
                return null;
            }

            lock (filterGroups)
            {
                if (!filterGroups.TryGetValue(mask.Id, out var group))
                {
                    switch (CurrentState)
                    {
                        case GFMSingleFilterChoosen single:
                            group = single.CurrentFilter(mask.FilterFields);
                            break;
                        case GFMDoubleFilterChoosen dual:
                            group = dual.CurrentFilter(mask.FilterFields);
                            break;
                        default:
                            group = null;
                            break;
                    }
                    filterGroups[mask.Id] = group;
                }
                return group;
            }
        }
    }
}
