/*
 * Hosts one mask field and passes values and events between the form and a value editor chosen by
 * UIMaskValueField.Create. Settings such as Required, UnitSign, the colours and Value are kept in
 * private fields, so they can be set before Build. Build creates the editor, copies all of them
 * into it and subscribes to its events; after that, every setter writes both the private field and
 * the editor. Editor events are re-raised with this view as sender, and the select, action and
 * info buttons raise their own events. Calling Build again unsubscribes the old editor and
 * replaces it.
 */
using System;
using System.Collections.Generic;
using Elnevik.UI.IndexMask.UIValueFields;
using Elnevik.UI.UIValueFields;
using Elnevik.UIControl.Interfaces;
using SelriVex.Control;
using SelriVex.Tools;
using Xamarin.Forms;

namespace Elnevik.UI.IndexMask
{
    /// <summary>
    /// The view of one mask field: its label (a star marks required fields), the value editor
    /// that Build picks for the field, a select button for multi-value fields, the action button
    /// and the debug info button, and the field's hint below.
    /// </summary>
    public class IndexMaskField : ContentView, IMaskField
    {
        private readonly Label titleLabel;
        private readonly Label hintLabel;
        private readonly ContentView valueHost;
        private readonly SvgButton selectButton;
        private readonly SvgButton actionButton;
        private readonly SvgButton infoButton;

        /// <summary>
        /// These fields back the matching properties. Build copies them into each new editor, and
        /// they keep their values across rebuilds.
        /// </summary>
        private string label;
        private bool required;
        private bool enableValueField = true;
        private bool isLookup;
        private string unitSign;
        /// <summary>
        /// Holds the last value given to Value. Build hands it to each new editor, so a rebuild
        /// shows this value rather than what was typed into the previous editor.
        /// </summary>
        private object pendingValue;
        private Color textColor = Color.Black;
        private Color borderColor = Color.Gray;

        public event MaskFieldEventHandler InfoClicked;
        public event MaskFieldEventHandler ActionButtonClicked;
        public event OnValueChangedEvent ValueChanged;
        public event MaskFieldEventHandler Selected;
        public event MaskFieldEventHandler LookupClicked;

        public IndexMaskField()
        {
            titleLabel = new Label { FontSize = 12, TextColor = Color.DimGray, MaxLines = 2 };
            hintLabel = new Label { FontSize = 11, TextColor = Color.Gray, IsVisible = false };
            valueHost = new ContentView { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center };
            // Starts hidden. Build shows it only for multi-value fields whose editor is not a
            // checklist.
            selectButton = MakeButton("fa-list-ul");
            selectButton.IsVisible = false;
            selectButton.Clicked += (s, e) => Selected?.Invoke(this);
            // Created without an icon; ActionButtonSource supplies the icon and
            // ActionButtonVisible shows the button.
            actionButton = MakeButton(null);
            actionButton.IsVisible = false;
            actionButton.Clicked += (s, e) => ActionButtonClicked?.Invoke(this);
            infoButton = MakeButton("fa-info-circle");
            infoButton.IsVisible = false;
            infoButton.Clicked += (s, e) => InfoClicked?.Invoke(this);

            // The editor takes the star column. The three buttons each take an Auto column to its
            // right, in the order select, action, info.
            var valueRow = new Grid
            {
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                }
            };
            valueRow.Children.Add(valueHost, 0, 0);
            valueRow.Children.Add(selectButton, 1, 0);
            valueRow.Children.Add(actionButton, 2, 0);
            valueRow.Children.Add(infoButton, 3, 0);

            Content = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(4, 2),
                Children = { titleLabel, valueRow, hintLabel }
            };
        }

        /// <summary>
        /// Uses the application's BrandColor resource when it exists and is a Color, otherwise
        /// gray. The lookup happens once per button, so a later change to the resource does not
        /// recolour it.
        /// </summary>
        private static SvgButton MakeButton(string icon)
        {
            return new SvgButton
            {
                Source = icon,
                WidthRequest = 40,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center,
                Color = Application.Current?.Resources != null && Application.Current.Resources.TryGetValue("BrandColor", out var brand) && brand is Color color ? color : Color.Gray,
            };
        }

        /// <summary>
        /// The mask field Build was called with.
        /// </summary>
        public EcmClientMaskField MaskField { get; private set; }

        /// <summary>
        /// The value editor, null before Build.
        /// </summary>
        public UIMaskValueField ValueField { get; private set; }

        public int MaskRow { get; set; }

        public int MaskColumn { get; set; }

        public void Build(EcmClientMaskField type)
        {
            // Throws before touching any state, so a null argument leaves the previous editor in
            // place.
            MaskField = type ?? throw new ArgumentNullException(nameof(type));
            // Unsubscribing first stops the replaced editor from raising events through this view.
            // The old editor leaves the layout when valueHost.Content is reassigned below.
            if (ValueField != null)
            {
                DetachValueField();
            }
            MaskRow = type.maskRow;
            MaskColumn = type.maskColumn;
            // A colspan of 0 or below still spans one grid column.
            Grid.SetColumnSpan(this, Math.Max(1, type.colspan));

            // The editor kind follows the field type. Its events are attached before the settings
            // below are copied in, so anything it raises while they are applied already reaches
            // this view's events.
            ValueField = UIMaskValueField.Create(type);
            ValueField.ValueChanged += ValueField_ValueChanged;
            ValueField.Selected += ValueField_Selected;
            ValueField.LookupClicked += ValueField_LookupClicked;
            ValueField.TextAlign = type.textAlign;
            ValueField.HtmlMaxHeight = type.htmlMaxHeight;
            ValueField.Required = required;
            ValueField.EnableValueField = enableValueField;
            ValueField.IsLookup = isLookup;
            ValueField.UnitSign = unitSign;
            ValueField.TextColor = textColor;
            ValueField.BorderColor = borderColor;
            // Value is applied last, after Required, the colours and the unit are in place.
            ValueField.Value = pendingValue;
            // Replacing the content also removes any previous editor from the layout.
            valueHost.Content = ValueField;

            // Multi values are chosen in the multi value dialog unless select buttons list them.
            selectButton.IsVisible = type.IsMulti && !(ValueField is UICheckListValueField);
            // The hint row is shown only for a non-blank hint, so a whitespace-only hint takes no
            // space.
            hintLabel.Text = type.hint;
            hintLabel.IsVisible = !string.IsNullOrWhiteSpace(type.hint);
            // A blank cellColor leaves CellColor as it was, so a rebuild keeps an earlier colour.
            if (!string.IsNullOrWhiteSpace(type.cellColor))
            {
                CellColor = type.cellColor.ToColor(System.Drawing.Color.Transparent);
            }
        }

        /// <summary>
        /// Removes exactly the three handlers that Build attached; ValueField itself stays set.
        /// </summary>
        private void DetachValueField()
        {
            ValueField.ValueChanged -= ValueField_ValueChanged;
            ValueField.Selected -= ValueField_Selected;
            ValueField.LookupClicked -= ValueField_LookupClicked;
        }

        /// <summary>
        /// These forwarders re-raise the editor's events with this view as sender. ValueChanged
        /// also carries the new value.
        /// </summary>
        private void ValueField_ValueChanged(UIMaskValueField sender, object value) => ValueChanged?.Invoke(this, value);

        private void ValueField_Selected(object sender, EventArgs e) => Selected?.Invoke(this);

        private void ValueField_LookupClicked(object sender, EventArgs e) => LookupClicked?.Invoke(this);

        /// <summary>
        /// Only unsubscribes from the editor. The editor stays in the view and ValueField still
        /// refers to it, so settings keep reaching it but its events no longer come through.
        /// </summary>
        public void Clean()
        {
            if (ValueField != null)
            {
                DetachValueField();
            }
        }

        /// <summary>
        /// Passes the call through to the editor; before Build it does nothing.
        /// </summary>
        public void ForceFinalize()
        {
            ValueField?.ForceFinalize();
        }

        /// <summary>
        /// Shows the value without reporting it; before Build it is kept for the editor.
        /// </summary>
        public object Value
        {
            // Before Build, this returns the stored value. After Build, it returns the editor's
            // current value, which can differ once the user has edited it.
            get => ValueField != null ? ValueField.Value : pendingValue;
            set
            {
                // The value is stored even after Build, so a later rebuild restores it.
                pendingValue = value;
                if (ValueField != null)
                {
                    ValueField.Value = value;
                }
            }
        }

        public string Label
        {
            get => label;
            set
            {
                label = value;
                UpdateTitle();
            }
        }

        public bool Required
        {
            get => required;
            set
            {
                required = value;
                if (ValueField != null)
                {
                    ValueField.Required = value;
                }
                UpdateTitle();
            }
        }

        private void UpdateTitle()
        {
            // For example, label "Name" on a required field shows "Name *". A null label shows
            // only " *", or nothing when the field is not required.
            titleLabel.Text = (label ?? "") + (required ? " *" : "");
        }

        public bool InfoButtonVisible
        {
            get => infoButton.IsVisible;
            set => infoButton.IsVisible = value;
        }

        public bool ActionButtonVisible
        {
            get => actionButton.IsVisible;
            set => actionButton.IsVisible = value;
        }

        public string ActionButtonSource
        {
            get => actionButton.Source;
            set => actionButton.Source = value;
        }

        public string UnitSign
        {
            get => unitSign;
            set
            {
                unitSign = value;
                if (ValueField != null)
                {
                    ValueField.UnitSign = value;
                }
            }
        }

        public bool IsLookup
        {
            get => isLookup;
            set
            {
                isLookup = value;
                if (ValueField != null)
                {
                    ValueField.IsLookup = value;
                }
            }
        }

        /// <summary>
        /// Disabling the value also disables choosing it; info and action stay usable.
        /// </summary>
        public bool EnableValueField
        {
            get => enableValueField;
            set
            {
                enableValueField = value;
                // The select button follows this flag even before Build, because it exists from
                // the constructor on.
                selectButton.IsEnabled = value;
                if (ValueField != null)
                {
                    ValueField.EnableValueField = value;
                }
            }
        }

        /// <summary>
        /// Shares BackgroundColor with the view, so setting either one changes both.
        /// </summary>
        public Color CellColor
        {
            get => BackgroundColor;
            set => BackgroundColor = value;
        }

        public Color TextColor
        {
            get => textColor;
            set
            {
                textColor = value;
                if (ValueField != null)
                {
                    ValueField.TextColor = value;
                }
            }
        }

        public Color BorderColor
        {
            get => borderColor;
            set
            {
                borderColor = value;
                if (ValueField != null)
                {
                    ValueField.BorderColor = value;
                }
            }
        }

        /// <summary>
        /// Does nothing unless the editor is a UICheckListValueField, for example before Build or
        /// for other field kinds.
        /// </summary>
        public void SetChecklistLoading()
        {
            (ValueField as UICheckListValueField)?.SetChecklistLoading();
        }

        /// <summary>
        /// Uses the same type check as SetChecklistLoading. The entries are passed through together
        /// with the names of the value and display fields.
        /// </summary>
        public void PopulateCheckList(IEnumerable<SelriVex.Storage.Entry> entries, string valueFieldName, string displayFieldName)
        {
            (ValueField as UICheckListValueField)?.BuildList(entries, valueFieldName, displayFieldName);
        }
    }
}
