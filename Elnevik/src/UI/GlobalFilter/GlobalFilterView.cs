using System;
using System.Linq;
using DaguCombo;
using SelriVex.Context;
using Xamarin.Forms;

namespace Elnevik.UI.GlobalFilter
{
    /// <summary>
    /// The global-filter bar of the dashboard: a combo for the filter (only when there is more than
    /// one), a combo for the first value and, for two-field filters, one for the second value,
    /// plus a button that switches the filter on and off. It drives a GlobalFilterPresenter for its
    /// account and raises FilterChanged after every change, so the host can refresh what the
    /// filter narrows (GlobalFilterManager.ForContext(ctx).GetFilterGroup(mask)). Hidden while the
    /// account has no global filter.
    /// </summary>
    public class GlobalFilterView : ContentView
    {
        public GlobalFilterPresenter Presenter { get; }

        /// <summary>
        /// The chosen filter, a value or the on/off switch changed.
        /// </summary>
        public event EventHandler FilterChanged;

        public DaguComboView FilterCombo { get; }

        public DaguComboView Field1Combo { get; }

        public DaguComboView Field2Combo { get; }

        private readonly SvgButton activeButton;
        private readonly EcmContext context;

        public GlobalFilterView(EcmContext context)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));
            FilterCombo = new DaguComboView { Placeholder = Translator.Dic.GlobalFilter };
            Field1Combo = new DaguComboView();
            Field2Combo = new DaguComboView();

            activeButton = new SvgButton
            {
                WidthRequest = 40,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center,
            };
            activeButton.Clicked += (sender, args) => Presenter.SetActive(!GlobalFilterManager.ForContext(context).GlobalFilterActive);

            var combos = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { FilterCombo, Field1Combo, Field2Combo },
            };
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { combos, activeButton },
            };
            IsVisible = false;

            Presenter = new GlobalFilterPresenter(context);
            Field1Combo.ItemsSource = Presenter.Field1Choices;
            Field2Combo.ItemsSource = Presenter.Field2Choices;

            FilterCombo.SelectionChanged += (sender, choice) =>
            {
                if (choice?.Value is GlobalFilterConfig config)
                {
                    Presenter.SetFilter(config);
                }
            };
            Field1Combo.SelectionChanged += (sender, choice) => Presenter.SetField1(choice);
            Field2Combo.SelectionChanged += (sender, choice) => Presenter.SetField2(choice);

            Presenter.StateHasChange += (sender, oldState) => Changed();
            Presenter.UpdateInterface += (sender, args) => Changed();

            // Init may still be loading the filters; the first state change updates the view then.
            UpdateView();
        }

        private void Changed()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                UpdateView();
                FilterChanged?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Shows the presenter's current state: chosen filter, field labels and values, switch.
        /// </summary>
        private void UpdateView()
        {
            if (!Presenter.IsInitialized)
            {
                return;
            }

            var filters = Presenter.AllFilter;
            IsVisible = filters.Count > 0;
            FilterCombo.ItemsSource = filters;
            FilterCombo.IsVisible = filters.Count > 1;

            var active = GlobalFilterManager.ForContext(context).GlobalFilterActive;
            activeButton.Source = active ? "fa-filter" : "fa-times";
            activeButton.Color = active ? Color.Black : Color.Gray;

            switch (Presenter.CurrentState)
            {
                case GFMSingleFilterChoosen single:
                    ShowFilter(filters, single.Config);
                    ShowField(Field1Combo, single.Config.EcmFilter.labelValueOne, single.Field1Choice);
                    Field2Combo.IsVisible = false;
                    break;
                case GFMDoubleFilterChoosen dual:
                    ShowFilter(filters, dual.Config);
                    ShowField(Field1Combo, dual.Config.EcmFilter.labelValueOne, dual.Field1Choice);
                    ShowField(Field2Combo, dual.Config.EcmFilter.labelValueTwo, dual.Field2Choice);
                    break;
                default:
                    FilterCombo.SelectedItem = null;
                    Field1Combo.IsVisible = false;
                    Field2Combo.IsVisible = false;
                    break;
            }
        }

        private void ShowFilter(System.Collections.Generic.List<Choice> filters, GlobalFilterConfig config)
        {
            FilterCombo.SelectedItem = filters.FirstOrDefault(c => (c.Value as GlobalFilterConfig)?.EcmFilter.remoteId == config.EcmFilter.remoteId);
        }

        private static void ShowField(DaguComboView combo, string label, GFChoice choice)
        {
            combo.IsVisible = true;
            combo.Placeholder = label;
            combo.Icon = "fa-search";
            combo.SelectedItem = choice.IsEmpty ? null : new Choice { Label = choice.Text, Value = choice };
        }
    }
}
