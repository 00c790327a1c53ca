using System.Collections.Generic;
using SelriVex.Control;

namespace Elnevik.UI.GlobalFilter
{
    /// <summary>
    /// Selection state: none, a one-field filter or a two-field filter.
    /// </summary>
    abstract class GFMState
    {
        /// <summary>
        /// A config of any other type falls back to the shared empty state, not an exception.
        /// </summary>
        public static GFMState Construct(GlobalFilterConfig config)
        {
            switch (config)
            {
                case GlobalFilterConfigSingle single:
                    return new GFMSingleFilterChoosen(single);

                case GlobalFilterConfigDouble dual:
                    return new GFMDoubleFilterChoosen(dual);
                default:
                    return GFMNoneState.Empty;
            }
        }
    }

    class GFMNoneState : GFMState
    {
        /// <summary>
        /// Single shared instance, so presenters can compare against it by reference.
        /// </summary>
        public static GFMNoneState Empty { get; } = new GFMNoneState();
    }

    class GFMSingleFilterChoosen : GFMState
    {
        public readonly GlobalFilterConfigSingle Config;

        public GFChoice Field1Choice { get; private set; }

        public GFMSingleFilterChoosen(GlobalFilterConfigSingle config)
        {
            Config = config;
        }

        public void SetField1(GFChoice choice)
        {
            // Also persisted in the settings of the filter's own account, so the last value can be
            // restored on the next start; an empty choice overwrites the stored one.
            Field1Choice = choice;

            // save last used value
            var settings = Config.EcmFilter.Context.Config;
            settings.LASTGLOBALFILTERFIELD1CHOICESEARCHFIELD = choice.SearchField;
            settings.LASTGLOBALFILTERFIELD1CHOICEVALUE = choice.Value;
        }

        public EcmClientFilterGroup CurrentFilter(List<EcmClientMaskFilterField> currentFilterFields)
        {
            // Builds the filter group from the chosen value only; the search field is saved but
            // not passed here. Null when the value is empty or no filter field is named.
            return Config.ToFilterGroup(Field1Choice.Value, currentFilterFields);
        }
    }
}
