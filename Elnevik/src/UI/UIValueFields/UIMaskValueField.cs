using System;
using Elnevik.UI.IndexMask.UIValueFields;
using SelriVex.Control;
using Xamarin.Forms;

namespace Elnevik.UI.UIValueFields
{
    /// <summary>
    /// Delegate for UIMaskValueField.ValueChanged.
    /// </summary>
    public delegate void UIValueChangedEvent(UIMaskValueField sender, object value);

    /// <summary>
    /// The value editor inside an IndexMaskField. Setting Value from code only shows the value;
    /// a value the user entered is reported through ValueChanged (InvokeValueChanged).
    /// </summary>
    public abstract class UIMaskValueField : ContentView
    {
        protected UIMaskValueField(EcmClientMaskField ecmClientMaskField)
        {
            EcmMaskField = ecmClientMaskField ?? throw new ArgumentNullException(nameof(ecmClientMaskField));
        }

        /// <summary>
        /// Picks the editor for a mask field: select buttons give a check list, HTML fields a
        /// read-only HTML view, single booleans a check box, single dates and times a date field,
        /// everything else a text entry.
        /// </summary>
        public static UIMaskValueField Create(EcmClientMaskField maskField)
        {
            var ecmField = maskField.EcmField;
            if (maskField.showSelectButtons && ecmField?.LookupField != null)
            {
                return new UICheckListValueField(maskField);
            }
            if (maskField.IsHtml)
            {
                return new UIHtmlMaskValueField(maskField);
            }
            if (!maskField.IsMulti && ecmField != null)
            {
                switch (ecmField.type)
                {
                    case EcmFieldDefinition.BOOLEAN:
                        return new UIBooleanMaskValueField(maskField);
                    case EcmFieldDefinition.DATE:
                        return new UIDateTimeMaskValueField(maskField, UIDateTimeMaskValueField.TYPE.DATE);
                    case EcmFieldDefinition.TIME:
                        return new UIDateTimeMaskValueField(maskField, UIDateTimeMaskValueField.TYPE.TIME);
                    case EcmFieldDefinition.DATETIME:
                        return new UIDateTimeMaskValueField(maskField, UIDateTimeMaskValueField.TYPE.DATETIME);
                }
            }
            return new UITextMaskValueField(maskField);
        }

        public EcmClientMaskField EcmMaskField { get; }

        /// <summary>
        /// A value the user entered.
        /// </summary>
        public event UIValueChangedEvent ValueChanged;

        /// <summary>
        /// The user asked to choose the value (e.g. tapped a field that only takes chosen values).
        /// </summary>
        public event EventHandler Selected;

        /// <summary>
        /// The user tapped the lookup arrow.
        /// </summary>
        public event EventHandler LookupClicked;

        public void InvokeValueChanged(object value)
        {
            ValueChanged?.Invoke(this, value);
        }

        protected void InvokeSelected()
        {
            Selected?.Invoke(this, EventArgs.Empty);
        }

        protected void InvokeLookupClicked()
        {
            LookupClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Commits pending input, so a value still being typed is reported before it is read.
        /// </summary>
        public virtual void ForceFinalize()
        {
        }

        public abstract object Value { get; set; }
        public abstract bool EnableValueField { get; set; }
        public abstract bool IsLookup { get; set; }
        public abstract bool Required { get; set; }
        public abstract string TextAlign { get; set; }
        public abstract string UnitSign { get; set; }
        public abstract Color TextColor { get; set; }
        public abstract Color BorderColor { get; set; }
        public abstract int HtmlMaxHeight { get; set; }

        /// <summary>
        /// Maps the mask's LEFT/CENTER/RIGHT onto a Forms alignment; anything else is Start.
        /// </summary>
        internal static TextAlignment ToTextAlignment(string textAlign)
        {
            switch (textAlign?.ToUpperInvariant())
            {
                case "CENTER":
                    return TextAlignment.Center;
                case "RIGHT":
                    return TextAlignment.End;
                default:
                    return TextAlignment.Start;
            }
        }
    }
}
