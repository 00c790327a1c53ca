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
        /// Stores the choice and also writes its search field and value to the settings, so the
        /// last selection is remembered.
        /// </summary>
        public void SetField1(GFChoice choice)
        {
            Field1Choice = choice;
            Navigation.MainPage.Current.Context.Config.LASTGLOBALFILTERFIELD1CHOICESEARCHFIELD = choice.SearchField;
            Navigation.MainPage.Current.Context.Config.LASTGLOBALFILTERFIELD1CHOICEVALUE = choice.Value;
        }

        public void SetField2(GFChoice choice)
        {
            Field2Choice = choice;
            Navigation.MainPage.Current.Context.Config.LASTGLOBALFILTERFIELD2CHOICESEARCHFIELD = choice.SearchField;
            Navigation.MainPage.Current.Context.Config.LASTGLOBALFILTERFIELD2CHOICEVALUE = choice.Value;
        }

        /// <summary>
        /// Both fields must have been set first; an unset choice is null here and dereferencing it
        /// throws.
        /// </summary>
        public EcmClientFilterGroup CurrentFilter(List<EcmClientMaskFilterField> currentFilterFields)
        {
            return Config.ToFilterGroup(Field1Choice.Value, Field2Choice.Value, currentFilterFields);
        }
    }
}
