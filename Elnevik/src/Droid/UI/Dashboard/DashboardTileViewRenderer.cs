/*
 * Shows the shared DashboardTileView through a native DashboardTileView. The native view is
 * created once, and its tap and long-tap events are forwarded to the element's InvokeClicked and
 * InvokeLongClicked. Every bindable property is copied onto the native view when a new element
 * arrives, and single properties are copied as they change. Xamarin.Forms colours are converted to
 * Android colours on the way.
 */
using System;
using System.Runtime.CompilerServices;

using Xamarin.Forms.Platform.Android;

using Elnevik.UI.Dashboard;

namespace Elnevik.Droid.UI.Dashboard {
   public class DashboardTileViewRenderer: ViewRenderer<Elnevik.UI.Dashboard.DashboardTileView, Droid.UI.Dashboard.DashboardTileView> {

      public DashboardTileViewRenderer(Android.Content.Context context): base(context) {}

      protected override void OnElementChanged(ElementChangedEventArgs<Elnevik.UI.Dashboard.DashboardTileView> e) {
         base.OnElementChanged(e);

         // The native view is built once per renderer and kept when the element is swapped.
         if(Control == null && Element != null) {
            Droid.UI.Dashboard.DashboardTileView view = new Droid.UI.Dashboard.DashboardTileView(Context);
            view.TileClicked += View_TileClicked;
            view.TileLongClicked += View_TileLongClicked;

            SetNativeControl(view);
         }

         if(e.NewElement != null) {
            // The native view is reused, so every property is copied again for each new element.
            UpdateProperty(null);
         }
      }
      private void View_TileClicked(object sender, EventArgs e) {
         // Element can be null after the renderer is detached; the tap is then dropped.
         Element?.InvokeClicked();
      }
      private void View_TileLongClicked(object sender, EventArgs e) {
         Element?.InvokeLongClicked();
      }

      protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
         base.OnElementPropertyChanged(sender, e);
         UpdateProperty(e.PropertyName);
      }
      private void UpdateProperty(string propertyName) {
         // Changes that arrive before the native view exists are ignored, because the full copy in
         // OnElementChanged covers them.
         if(Control == null) return;

         // Each block runs for its own property name or for null, which stands for all properties.
         if(propertyName == null ||propertyName == Elnevik.UI.Dashboard.DashboardTileView.TitleProperty.PropertyName) {
            Control.Title = Element.Title;
         }
         if(propertyName == null || propertyName == Elnevik.UI.Dashboard.DashboardTileView.IconProperty.PropertyName) {
            Control.Icon = Element.Icon;
         }

         if(propertyName == null || propertyName == Elnevik.UI.Dashboard.DashboardTileView.CountProperty.PropertyName) {
            Control.Count = Element.Count;
         }
         if(propertyName == null || propertyName == Elnevik.UI.Dashboard.DashboardTileView.ShowCountProperty.PropertyName) {
            Control.ShowCount = Element.ShowCount;
         }

         if(propertyName == null ||propertyName == Elnevik.UI.Dashboard.DashboardTileView.StatusProperty.PropertyName) {
            Control.Status = Element.Status;
         }

         if(propertyName == null ||propertyName == Elnevik.UI.Dashboard.DashboardTileView.TextColorProperty.PropertyName) {
            Control.TextColor = ToAndroidColor(Element.TextColor);
         }
         if(propertyName == null || propertyName == Elnevik.UI.Dashboard.DashboardTileView.IconColorProperty.PropertyName) {
            Control.IconColor = ToAndroidColor(Element.IconColor);
         }
      }

      /// <summary>
      /// Scales each channel from the range 0 to 1 up to 0 to 255 with Math.Round, which rounds
      /// halves to even. For example, 0.5 gives 127.5, which rounds to 128, and 1.0 gives 255.
      /// </summary>
      private Android.Graphics.Color ToAndroidColor(Xamarin.Forms.Color color) {
         return Android.Graphics.Color.Argb(
            (byte)Math.Round(color.A * 255.0),
            (byte)Math.Round(color.R * 255.0),
            (byte)Math.Round(color.G * 255.0),
            (byte)Math.Round(color.B * 255.0)
            );
      }
   }
}
