/*
 * Renders PrinozaLabel elements on Android by reapplying text, color, font size and style to the
 * native TextView whenever an element property changes. Text is treated as HTML through
 * Html.FromHtml and falls back to the raw string when parsing throws a Java exception. The
 * assembly attribute below registers this renderer for PrinozaLabel.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Widget;
using Elnevik.UI;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(PrinozaLabel), typeof(Elnevik.Droid.UI.IndexMask.PrinozaLabelRenderer))]
namespace Elnevik.Droid.UI.IndexMask
{
    [Preserve(AllMembers = true)]
    class PrinozaLabelRenderer : LabelRenderer
    {
        public PrinozaLabelRenderer(Context context) : base(context)
        {
            
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
           
            base.OnElementChanged(e);
        }

        /// <summary>
        /// The sender is cast to PrinozaLabel, so this renderer must only be used with that
        /// element type. Text, color, size and typeface are reapplied on every property change, and
        /// the base handler is not called.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var passedElement = (PrinozaLabel)sender;
            var formattedText = passedElement.Text;

            if (formattedText != null)
                SetText(formattedText);

            SetTextColor(passedElement.TextColor);
            // FontSize is truncated to whole sp units, so 14.5 becomes 14.
            SetTextSize((int)passedElement.FontSize);
            // Each flag is true only when FontAttributes equals that single value.
            SetTypeFace((passedElement.FontAttributes == Xamarin.Forms.FontAttributes.Bold), (passedElement.FontAttributes == Xamarin.Forms.FontAttributes.Italic));
        }

        void OnPropertyUpdate(PrinozaEntry element, string? propertyName = null)
        {
            if (string.IsNullOrEmpty(element.Text))
                element.Text = "(-)";
            SetText(element.Text);
        }

        void SetText(string html)
        {
            try
            {
                var spanned = Html.FromHtml(html);
                // The Spannable buffer type keeps the spans produced from the HTML markup on the
                // text view.
                Control.SetText(spanned, TextView.BufferType.Spannable);
            }
            catch (Java.Lang.Exception)
            {
                // When the HTML parse throws, the raw string is shown as plain text, so the label
                // still displays something.
                Control.Text = html;
            }
        }

        void SetRows(int rows)
        {
            Control.SetMaxLines(rows);
        }

        void SetTextColor(Xamarin.Forms.Color color)
        {
            Control.SetTextColor(color.ToAndroid());
        }

        void SetTextSize(int size)
        {
            Control.SetTextSize(ComplexUnitType.Sp, (float)size);
        }

        void SetTypeFace(bool bold, bool italic)
        {
            TypefaceStyle style;
            if (bold == true && italic == true)
            {
                style = TypefaceStyle.BoldItalic;
            }
            else if (bold == true)
            {
                style = TypefaceStyle.Bold;
            }
            else if (italic == true)
            {
                style = TypefaceStyle.Italic;
            }
            else
            {
                style = TypefaceStyle.Normal;
            }
            // A null typeface with a style makes Android pick the default font family in that
            // style; for example, bold true and italic false gives the default bold face.
            Control.SetTypeface(null, style);
        }
    }
}
