/*
 * Displays a mask field's HTML text in a PrinozaLabel wrapped in a ScrollView, so text taller than
 * the height limit can be scrolled. Value keeps the raw object and pushes its string form to the
 * label. The other overrides map enabling, alignment and colour onto that label.
 */
using SelriVex.Control;
using Xamarin.Forms;

namespace Elnevik.UI.UIValueFields
{
    /// <summary>
    /// Shows the HTML of a field. It is edited through the field's HTML action (rich text editor),
    /// which sets the value from outside; HtmlMaxHeight limits the shown height.
    /// </summary>
    public class UIHtmlMaskValueField : UIMaskValueField
    {
        private object value;
        private int htmlMaxHeight;
        private string textAlign;

        public UIHtmlMaskValueField(EcmClientMaskField ecmClientMaskField) : base(ecmClientMaskField)
        {
            HtmlLabel = new PrinozaLabel { HorizontalOptions = LayoutOptions.FillAndExpand };
            Scroller = new ScrollView { Content = HtmlLabel };
            Content = Scroller;
        }

        public PrinozaLabel HtmlLabel { get; }

        private ScrollView Scroller { get; }

        public override object Value
        {
            get => value;
            set
            {
                this.value = value;
                // A null value gives the label null text. Any other object shows its ToString
                // result.
                HtmlLabel.Text = value?.ToString();
            }
        }

        public override bool EnableValueField
        {
            get => HtmlLabel.IsEnabled;
            set => HtmlLabel.IsEnabled = value;
        }

        public override bool IsLookup { get; set; }

        public override bool Required { get; set; }

        public override string TextAlign
        {
            get => textAlign;
            set
            {
                textAlign = value;
                // The raw string is kept for the getter, and ToTextAlignment from the base class
                // decides the alignment.
                HtmlLabel.HorizontalTextAlignment = ToTextAlignment(value);
            }
        }

        public override string UnitSign { get; set; }

        public override Color TextColor
        {
            get => HtmlLabel.TextColor;
            set => HtmlLabel.TextColor = value;
        }

        public override Color BorderColor { get; set; }

        /// <summary>
        /// 0 shows the whole text.
        /// </summary>
        public override int HtmlMaxHeight
        {
            get => htmlMaxHeight;
            set
            {
                htmlMaxHeight = value;
                // -1 is the Xamarin.Forms value for no height request, so the scroller sizes to
                // its content. A value of 200 caps the scroller at 200, and the rest scrolls.
                Scroller.HeightRequest = value > 0 ? value : -1;
            }
        }
    }
}
