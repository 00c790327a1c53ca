using System.Collections.Generic;
using SelriVex.Control;

namespace Elnevik.UI.GlobalFilter
{
    class GFMDoubleFilterChoosen : GFMState
    {
        public readonly GlobalFilterConfigDouble Config; //config used for evaluation

        public GFChoice Field1Choice { get; private set;}
        public GFChoice Field2Choice { get; private set;}

        public GFMDoubleFilterChoosen(GlobalFilterConfigDouble config)
        {
            Config = config;
        }

        /// <summary>
        /// Stores the choice and also writes its search field and value to the settings of the
        /// filter's own account, so the last selection is remembered.
        /// </summary>
        public void SetField1(GFChoice choice)
        {
            Field1Choice = choice;
            var settings = Config.EcmFilter.Context.Config;
            settings.LASTGLOBALFILTERFIELD1CHOICESEARCHFIELD = choice.SearchField;
            settings.LASTGLOBALFILTERFIELD1CHOICEVALUE = choice.Value;
        }

        public void SetField2(GFChoice choice)
        {
            Field2Choice = choice;
            var settings = Config.EcmFilter.Context.Config;
            settings.LASTGLOBALFILTERFIELD2CHOICESEARCHFIELD = choice.SearchField;
            settings.LASTGLOBALFILTERFIELD2CHOICEVALUE = choice.Value;
        }

        /// <summary>
        /// An unset field is default(GFChoice), whose empty value narrows nothing; null when
        /// neither value narrows the given filter fields.
        /// </summary>
        public EcmClientFilterGroup CurrentFilter(List<EcmClientMaskFilterField> currentFilterFields)
        {
            return Config.ToFilterGroup(Field1Choice.Value, Field2Choice.Value, currentFilterFields);
        }
    }
}
