/*
 * Bridges a Xamarin.Forms PrinozaEntry element to a native Android PrinozaEntry control. When an
 * element is attached, the renderer creates the native control once and forwards its text,
 * finalize, select, arrow and focus events to the element's Invoke methods. It then pushes every
 * element property down through UpdateProperty, and later property changes on the element go
 * through the same method with only the changed name. Text flows both ways, and the equality
 * checks on each side keep a change from bouncing back and forth. Dispose detaches the native
 * event handlers.
 */
using System;
using Android.Content;
using Android.Text;
using Android.Views;
using Elnevik.UI;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Elnevik.Droid.UI.IndexMask
{
    public class PrinozaEntryRenderer : Xamarin.Forms.Platform.Android.AppCompat.ViewRenderer<Elnevik.UI.PrinozaEntry, PrinozaEntry>
    {
        public PrinozaEntryRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Elnevik.UI.PrinozaEntry> e)
        {
            base.OnElementChanged(e);

            // The native control is built only the first time an element arrives. A later element
            // change reuses the control and its event subscriptions and only has its properties
            // pushed again.
            if (Control == null && e.NewElement != null)
            {
                var entry = new PrinozaEntry(Context, false);

                SetNativeControl(entry);

                Control.TextChanged += Control_TextChanged;
                Control.Finalized += Control_Finalized;
                Control.Selected += Control_Selected;
                Control.ArrowClicked += Control_ArrowClicked;
                Control.Focused += Control_Focused;

            }

            // Calling with no name copies every property, so a new element fully overwrites what
            // the control showed.
            if (e.NewElement != null)
                UpdateProperty();
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are removed only on an explicit dispose, and before base.Dispose, while
            // Control is still reachable.
            if (disposing && Control != null)
            {
                Control.TextChanged -= Control_TextChanged;
                Control.Finalized -= Control_Finalized;
                Control.Selected -= Control_Selected;
                Control.ArrowClicked -= Control_ArrowClicked;
                Control.Focused -= Control_Focused;
            }

            base.Dispose(disposing);
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The native control is updated before the base handler runs.
            UpdateProperty(e.PropertyName);
            base.OnElementPropertyChanged(sender, e);
        }

        private void Control_TextChanged(object? sender, Android.Text.TextChangedEventArgs? e)
        {
            // Copying only when the texts differ stops a loop: setting Element.Text raises a
            // property change, UpdateProperty then sees equal texts and does not write back. The
            // editing callback fires only when the element's text actually changed.
            if (Element != null && Element.Text != Control.Text)
            {
                Element.Text = Control.Text;
                Element.InvokeEditing(sender, e);
            }
        }

        /// <summary>
        /// This handler and the ones below pass the native sender and args on unchanged; the null
        /// check skips them when no element is attached.
        /// </summary>
        private void Control_Finalized(object? sender, EventArgs e)
        {
            Element?.InvokeFinalized(sender, e);
        }

        private void Control_ArrowClicked(object? sender, EventArgs e)
        {
            Element?.InvokeLookupClicked(sender, e);
        }

        private void Control_Selected(object? sender, EventArgs e)
        {
            Element?.InvokeSelected(sender, e);
        }

        private void Control_Focused(object? sender, EventArgs e)
        {
            Element?.InvokeFocused(sender, e);
        }

        /// <summary>
        /// Returns whether any property was copied; the callers in this class ignore the result.
        /// </summary>
        private bool UpdateProperty(string? propertyName = null)
        {
            var isUpdated = false;
            // Each block runs for its own property name, or for every block when propertyName is
            // null. Most blocks also skip the write when the control already holds the element's
            // value, but IsEnabled is copied whenever its block runs.
            if ((propertyName == Entry.TextProperty.PropertyName && Control.Text != Element.Text) || propertyName == null)
            {
                Control.Text = Element.Text;
                isUpdated = true;
            }
            if ((propertyName == InputView.IsEnabledProperty.PropertyName) || propertyName == null)
            {
                Control.Enabled = Element.IsEnabled;
                isUpdated = true;
            }
            if ((propertyName == Elnevik.UI.PrinozaEntry.IsLookupProperty.PropertyName && Control.IsLookup != Element.IsLookup) || propertyName == null)
            {
                Control.IsLookup = Element.IsLookup;
                isUpdated = true;
            }
            // The Forms color is converted with ToAndroid for both the comparison and the
            // assignment, so both sides are compared as Android colors.
            if ((propertyName == Elnevik.UI.PrinozaEntry.BorderColorProperty.PropertyName && Control.BorderColor != Element.BorderColor.ToAndroid()) || propertyName == null)
            {
                Control.BorderColor = Element.BorderColor.ToAndroid();
                isUpdated = true;
            }
            if ((propertyName == Elnevik.UI.PrinozaEntry.HtmlMaxHeightProperty.PropertyName && Control.HtmlMaxHeight != Element.HtmlMaxHeight) || propertyName == null)
            {
                Control.HtmlMaxHeight = Element.HtmlMaxHeight;
                isUpdated = true;
            }
            // The element's TextAreaColumns value is written to the control's Lines property.
            if ((propertyName == Elnevik.UI.PrinozaEntry.TextAreaColumnsProperty.PropertyName && Control.Lines != Element.TextAreaColumns) || propertyName == null)
            {
                Control.Lines = Element.TextAreaColumns;
                isUpdated = true;
            }
            if ((propertyName == Elnevik.UI.PrinozaEntry.UnitProperty.PropertyName && Control.Unit != Element.Unit) || propertyName == null)
            {
                Control.Unit = Element.Unit;
                isUpdated = true;
            }
            if ((propertyName == Elnevik.UI.PrinozaEntry.EntryTypeProperty.PropertyName && Control.EntryType != Element.EntryType) || propertyName == null)
            {
                Control.EntryType = Element.EntryType;
                isUpdated = true;
            }
            if ((propertyName == Elnevik.UI.PrinozaEntry.MaxTextLengthProperty.PropertyName && Control.MaxTextLength != Element.MaxTextLength) || propertyName == null)
            {
                Control.MaxTextLength = Element.MaxTextLength;
                isUpdated = true;
            }
            return isUpdated;
        }
    }
}
