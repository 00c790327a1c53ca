using System;
using Xamarin.Forms;

namespace Elnevik.UI
{
    /// <summary>
    /// The text entry of a mask field. It draws nothing itself: the platform renderer (Droid
    /// PrinozaEntryRenderer) shows a native edit box with border, unit, lookup arrow and HTML height,
    /// mirrors the bindable properties below and reports user input through the Invoke* methods.
    /// </summary>
    public class PrinozaEntry : View, IPrinozaEdit
    {
        /// <summary>
        /// Kind of input the native box accepts; only the numeric kinds restrict it.
        /// </summary>
        public enum EntryTypeEnum
        {
            TEXT = 0,
            INTEGER = 1,
            DECIMAL = 2
        }

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(PrinozaEntry), null, BindingMode.TwoWay);
        public static readonly BindableProperty IsLookupProperty =
            BindableProperty.Create(nameof(IsLookup), typeof(bool), typeof(PrinozaEntry), false);
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(PrinozaEntry), Color.Gray);
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(PrinozaEntry), Color.Black);
        public static readonly BindableProperty HtmlMaxHeightProperty =
            BindableProperty.Create(nameof(HtmlMaxHeight), typeof(int), typeof(PrinozaEntry), 0);
        public static readonly BindableProperty TextAreaColumnsProperty =
            BindableProperty.Create(nameof(TextAreaColumns), typeof(int), typeof(PrinozaEntry), 1);
        public static readonly BindableProperty UnitProperty =
            BindableProperty.Create(nameof(Unit), typeof(string), typeof(PrinozaEntry), null);
        public static readonly BindableProperty EntryTypeProperty =
            BindableProperty.Create(nameof(EntryType), typeof(EntryTypeEnum), typeof(PrinozaEntry), EntryTypeEnum.TEXT);
        public static readonly BindableProperty MaxTextLengthProperty =
            BindableProperty.Create(nameof(MaxTextLength), typeof(int), typeof(PrinozaEntry), 0);
        public static readonly BindableProperty HorizontalTextAlignmentProperty =
            BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(PrinozaEntry), TextAlignment.Start);
        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(PrinozaEntry), null);

        public event EventHandler Selected;
        public event EventHandler Editing;
        public event EventHandler Finalized;
        public event EventHandler LookupClicked;
        public event EventHandler InfoClicked;
        /// <summary>
        /// Raised by the renderer when the native box gains focus; hides VisualElement.Focused,
        /// which the renderer does not drive.
        /// </summary>
        public new event EventHandler Focused;

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsLookup
        {
            get => (bool)GetValue(IsLookupProperty);
            set => SetValue(IsLookupProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        /// <summary>
        /// Height limit for HTML content; 0 means none.
        /// </summary>
        public int HtmlMaxHeight
        {
            get => (int)GetValue(HtmlMaxHeightProperty);
            set => SetValue(HtmlMaxHeightProperty, value);
        }

        /// <summary>
        /// Number of text lines (the renderer maps it onto the native Lines).
        /// </summary>
        public int TextAreaColumns
        {
            get => (int)GetValue(TextAreaColumnsProperty);
            set => SetValue(TextAreaColumnsProperty, value);
        }

        /// <summary>
        /// The same setting as TextAreaColumns, under the name IPrinozaEdit uses.
        /// </summary>
        public int Lines
        {
            get => TextAreaColumns;
            set => TextAreaColumns = value;
        }

        public string Unit
        {
            get => (string)GetValue(UnitProperty);
            set => SetValue(UnitProperty, value);
        }

        public EntryTypeEnum EntryType
        {
            get => (EntryTypeEnum)GetValue(EntryTypeProperty);
            set => SetValue(EntryTypeProperty, value);
        }

        /// <summary>
        /// Longest text the box accepts; 0 means no limit.
        /// </summary>
        public int MaxTextLength
        {
            get => (int)GetValue(MaxTextLengthProperty);
            set => SetValue(MaxTextLengthProperty, value);
        }

        public TextAlignment HorizontalTextAlignment
        {
            get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty);
            set => SetValue(HorizontalTextAlignmentProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        /// <summary>
        /// Ends the input from code: raises Finalized as if the user had left the box.
        /// </summary>
        public void FinalizeInput()
        {
            InvokeFinalized(this, EventArgs.Empty);
        }

        public void InvokeEditing(object sender, EventArgs e) => Editing?.Invoke(this, e);
        public void InvokeFinalized(object sender, EventArgs e) => Finalized?.Invoke(this, e);
        public void InvokeLookupClicked(object sender, EventArgs e) => LookupClicked?.Invoke(this, e);
        public void InvokeSelected(object sender, EventArgs e) => Selected?.Invoke(this, e);
        public void InvokeFocused(object sender, EventArgs e) => Focused?.Invoke(this, e);
        public void InvokeInfoClicked(object sender, EventArgs e) => InfoClicked?.Invoke(this, e);
    }
}
