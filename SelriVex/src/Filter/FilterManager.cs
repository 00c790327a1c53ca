/*
 * Holds the filters of one mask and keeps Combined as the AND of every filter that is Valid and
 * either Active or Forced. Adding a BaseFilter to Filters subscribes BuildCombined to that
 * filter's FilterChanged event, and removing it unsubscribes. In both cases Combined is rebuilt at
 * once. Each rebuild then raises this class's own FilterChanged. GetFilterEnvironment builds the
 * same combination on demand with one filter left out.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SelriVex.Control;

namespace SelriVex.Filter
{
    public class FilterManager
    {
        /// <summary>
        /// Assigned only in the constructor. LoadDefaultFilters reads its DefaultFilters.
        /// </summary>
        public EcmClientMask EcmMask { get; private set; }

        private ObservableCollection<BaseFilter> filters = new ObservableCollection<BaseFilter>();
        public ObservableCollection<BaseFilter> Filters
        {
            get
            {
                return filters;
            }
        }
        /// <summary>
        /// Stays null until the first rebuild, and is reset to null whenever a rebuild finds
        /// Filters empty.
        /// </summary>
        private EcmClientFilterGroup _combined;

        /// <summary>
        /// Raised after each rebuild with the filter whose change caused it, or with null when a
        /// change to the list caused it.
        /// </summary>
        public event BaseFilter.FilterChangedDelegate FilterChanged;

        public EcmClientFilterGroup Combined
        {
            get
            {
                return _combined;
            }
        }

        public FilterManager(EcmClientMask ecmMask)
        {
            this.EcmMask = ecmMask;
            filters.CollectionChanged += CollectionChanged;
        }


        /// <summary>
        /// Wraps each default mask filter that is not already present, marking it active only if
        /// autoFilter is set, so a second call adds nothing. Each Add rebuilds and raises
        /// FilterChanged separately, so three new defaults give three events.
        /// </summary>
        public void LoadDefaultFilters()
        {
            foreach (EcmClientMaskFilter maskFilter in this.EcmMask.DefaultFilters)
            {
                if (!this.Contains(maskFilter))
                {
                    this.filters.Add(new BaseFilter(maskFilter) { Active = maskFilter.autoFilter });
                }
            }
        }

        private void CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (BaseFilter bFilter in e.NewItems)
                {
                    bFilter.FilterChanged += this.BuildCombined;
                }
            }
            if (e.OldItems != null)
            {
                foreach (BaseFilter bFilter in e.OldItems)
                {
                    bFilter.FilterChanged -= this.BuildCombined;
                }
            }
            this.BuildCombined(null);
        }

        /// <summary>
        /// Compares each wrapper's Control with the == operator. Wrappers whose Control is not an
        /// EcmClientMaskFilter never match.
        /// </summary>
        private bool Contains(EcmClientMaskFilter maskFilter)
        {
            foreach (BaseFilter aFilter in this.Filters)
            {
                if (aFilter.Control is EcmClientMaskFilter)
                {
                    if ((EcmClientMaskFilter)aFilter.Control == maskFilter)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Example: with A valid and active, B valid but neither active nor forced, and C forced
        /// but not valid, only A's group enters the AND.
        /// </summary>
        private void BuildCombined(BaseFilter trigger)
        {
            if (Filters.Count > 0)
            {
                List<EcmClientFilterGroup> allGroups = new List<EcmClientFilterGroup>();
                foreach (BaseFilter filter in this.Filters)
                {
                    if (filter.Valid)
                    {
                        if (filter.Active || filter.Forced)
                        {
                            allGroups.Add(filter.FilterGroup);
                        }
                    }
                }
                _combined = EcmClientFilterGroup.And(allGroups.ToArray());
            }
            else
            {
                _combined = null;
            }
            if (FilterChanged != null)
            {
                FilterChanged(trigger);
            }
        }

        /// <summary>
        /// Skips origin by reference. Unlike BuildCombined, it calls And even when no filter
        /// qualifies, instead of giving null.
        /// </summary>
        public EcmClientFilterGroup GetFilterEnvironment(BaseFilter origin)
        {
            List<EcmClientFilterGroup> allGroups = new List<EcmClientFilterGroup>();
            if (Filters.Count > 0)
            {
                foreach (BaseFilter filter in this.Filters)
                {
                    if (!ReferenceEquals(filter, origin))
                    {
                        if (filter.Valid)
                        {
                            if (filter.Active || filter.Forced)
                            {
                                allGroups.Add(filter.FilterGroup);
                            }
                        }
                    }
                }
            }
            return EcmClientFilterGroup.And(allGroups.ToArray());
        }
    }
}
