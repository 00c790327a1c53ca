/*
 * Connects the shared CameraView element to the native CameraView4_1. On first attach it creates
 * the native view, pushes the camera choice and wires events both ways. Image, preview size,
 * orientation and flash or torch availability go from the native view to the element. The
 * element's flash, torch, release and appear or disappear requests go to the native view. Photo
 * requests run through PhotoDelegate, which moves from the old element to the new one on each
 * element change.
 */
using Android.Hardware.Camera2;

using Xamarin.Forms.Platform.Android;

using Elnevik.Droid.UI.Camera.Camera4_1;
using Elnevik.UI;

namespace Elnevik.Droid.UI.Camera {
   public class CameraViewRenderer: ViewRenderer<CameraView, Droid.UI.Camera.Camera4_1.CameraView4_1> {

      public CameraViewRenderer(Android.Content.Context context): base(context) {

      }

      protected override void OnElementChanged(ElementChangedEventArgs<CameraView> e) {
         base.OnElementChanged(e);
         // The native view and its event wiring are created only once, when the first element
         // arrives. The lambdas read Element when they run, not when they are registered.
         if(Control == null && e.NewElement != null) {
            var cameraView = new Droid.UI.Camera.Camera4_1.CameraView4_1(Context);
            SetNativeControl(cameraView);

            // A null name updates every handled property, here only Camera, so the native view
            // starts with the element's camera choice.
            UpdateProperty(null);
            cameraView.ImageAvaible += (s, i) => {
               Element.GetReadyimage(i);
            };
            cameraView.PreviewSizeAvaible += (object o, Android.Util.Size s) => {
               Element.InvokePreviewSizeAvaible(new Xamarin.Forms.Size(s.Width, s.Height));
            };
            cameraView.OrientationChanged += (s, o) => {
               Element.InvokeOrientationChanged(o);
            };
            Element.FlashModeChanged += (s, m) => {
               cameraView.SetFlashMode(m);
            };
            Element.TorchModeChanged += (s, m) => {
               cameraView.SetTorchMode(m);
            };

            cameraView.FlashButtonAvaible += (s, u) => {
               Element.InvokeFlashModeAvailble();
            };
            cameraView.TorchButtonAvaible += (s, u) => {
               Element.InvokeTorchModeAvailble();
            };
            Element.FreeAllRessources += (s, u) => {
               cameraView.FreeAllRessources();
            };

            Element.ViewAppaering += (a, b) => cameraView.OnAppaering();
            Element.ViewDissapaering += (a, b) => cameraView.OnDissappaering();
         }

         if(Control != null) {
            if(e.OldElement != null) {
               // Detaching from the old element keeps it from requesting photos from a control it
               // no longer owns.
               e.OldElement.PhotoDelegate -= Control.TakePhoto;
            }
            if(e.NewElement != null) {
               e.NewElement.PhotoDelegate += Control.TakePhoto;
            }
         }
      }

      protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
         base.OnElementPropertyChanged(sender, e);
         UpdateProperty(e.PropertyName);
      }

      private void UpdateProperty(string propertyName) {
         // A null name, as passed during setup, means all properties.
         if(propertyName == CameraView.CameraProperty.PropertyName || 
            propertyName == null) {

            Control.Camera = Element.Camera;
         }
      }
   }
}
