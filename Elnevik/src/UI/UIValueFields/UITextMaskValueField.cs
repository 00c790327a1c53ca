using System;
using SelriVex.Control;
using SelriVex.Tools;
using Xamarin.Forms;

namespace Elnevik.UI.UIValueFields
{
    /// <summary>
    /// Text editor of a mask field (PrinozaEntry). The typed text is reported once, when the input
    /// is finalized and differs from the last reported or shown text. Multi-value fields only show
    /// their joined value; choosing goes through Selected.
    /// </summary>
    public class UITextMaskValueField : UIMaskValueField
    {
        private string committedText;
        private bool enabled = true;
        private bool required;
        private Color borderColor = Color.Gray;

        public UITextMaskValueField(EcmClientMaskField ecmClientMaskField) : base(ecmClientMaskField)
        {
            var ecmField = ecmClientMaskField.EcmField;
            Entry = new PrinozaEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextAreaColumns = Math.Max(1, ecmClientMaskField.textAreaColumns),
                Placeholder = ecmClientMaskField.placeholder,
                EntryType = ToEntryType(ecmField?.type),
                // The mask's own limit wins over the length of the field definition.
                MaxTextLength = ecmClientMaskField.maxLength > 0 ? ecmClientMaskField.maxLength
                    : (ecmField?.type == EcmFieldDefinition.STRING && !ecmClientMaskField.IsMulti ? ecmField.length : 0),
            };
            Entry.Finalized += (s, e) => Commit();
            Entry.Selected += (s, e) => InvokeSelected();
            Entry.LookupClicked += (s, e) => InvokeLookupClicked();
            UpdateEnabled();
            Content = Entry;
        }

        /// <summary>
        /// The entry the user types in.
        /// </summary>
        public PrinozaEntry Entry { get; }

        private static PrinozaEntry.EntryTypeEnum ToEntryType(string fieldType)
        {
            switch (fieldType)
            {
                case EcmFieldDefinition.INTEGER:
                case EcmFieldDefinition.AUTOINCREMENT:
                    return PrinozaEntry.EntryTypeEnum.INTEGER;
                case EcmFieldDefinition.DOUBLE:
                case EcmFieldDefinition.CURRENCY:
                    return PrinozaEntry.EntryTypeEnum.DECIMAL;
                default:
                    return PrinozaEntry.EntryTypeEnum.TEXT;
            }
        }

        /// <summary>
        /// The value the text stands for; the text when nothing better parses, null when empty.
        /// </summary>
        protected virtual object ParseText(string text)
        {
            return string.IsNullOrEmpty(text) ? null : text;
        }

        /// <summary>
        /// The text shown for a value: strings as they are, other values formatted for the field.
        /// </summary>
        protected virtual string FormatValue(object value)
        {
            if (value == null)
            {
                return null;
            }
            if (value is string text)
            {
                return text;
            }
            return EcmMaskField.EcmField != null ? value.Format(EcmMaskField.EcmField) : value.ToString();
        }

        private void Commit()
        {
            var text = Entry.Text ?? "";
            if (text == (committedText ?? ""))
            {
                return;
            }
            committedText = text;
            UpdateBorder();
            InvokeValueChanged(ParseText(text));
        }

        public override void ForceFinalize()
        {
            Entry.FinalizeInput();
        }

        public override object Value
        {
            get => ParseText(Entry.Text);
            set
            {
                committedText = FormatValue(value);
                Entry.Text = committedText;
                UpdateBorder();
            }
        }

        /// <summary>
        /// Multi-value text is never typed in directly.
        /// </summary>
        public override bool EnableValueField
        {
            get => enabled;
            set
            {
                enabled = value;
                UpdateEnabled();
            }
        }

        private void UpdateEnabled()
        {
            Entry.IsEnabled = enabled && !EcmMaskField.IsMulti;
        }

        public override bool IsLookup
        {
            get => Entry.IsLookup;
            set => Entry.IsLookup = value;
        }

        /// <summary>
        /// A required field shows a red border while it is empty.
        /// </summary>
        public override bool Required
        {
            get => required;
            set
            {
                required = value;
                UpdateBorder();
            }
        }

        private string textAlign;
        public override string TextAlign
        {
            get => textAlign;
            set
            {
                textAlign = value;
                Entry.HorizontalTextAlignment = ToTextAlignment(value);
            }
        }

        public override string UnitSign
        {
            get => Entry.Unit;
            set => Entry.Unit = value;
        }

        public override Color TextColor
        {
            get => Entry.TextColor;
            set => Entry.TextColor = value;
        }

        public override Color BorderColor
        {
            get => borderColor;
            set
            {
                borderColor = value;
                UpdateBorder();
            }
        }

        private void UpdateBorder()
        {
            Entry.BorderColor = Required && string.IsNullOrWhiteSpace(Entry.Text) ? Color.Red : borderColor;
        }

        public override int HtmlMaxHeight
        {
            get => Entry.HtmlMaxHeight;
            set => Entry.HtmlMaxHeight = value;
        }
    }
}
