/*
 * Handles the open, disconnect and error callbacks of a camera device for the CameraView4_1 held
 * in Camera. It stores the device on open and null otherwise, and clears the opening flag in every
 * case.
 */
using Android.Graphics;
using Android.Hardware.Camera2;
using Android.Hardware.Camera2.Params;
using Android.Media;
using Android.OS;

namespace Elnevik.Droid.UI.Camera.Camera4_1 {
   internal class CameraStateListener: CameraDevice.StateCallback {
      public CameraView4_1 Camera;

      public override void OnOpened(CameraDevice camera) {
         if(Camera == null) return;

         Camera._cameraDevice = camera;
         // StartPreview runs before _openingCamera is cleared, so the flag stays set while the
         // preview is being started.
         Camera.StartPreview();
         Camera._openingCamera = false;
      }
      public override void OnDisconnected(CameraDevice camera) {
         if(Camera == null) return;

         camera.Close();
         Camera._cameraDevice = null;
         Camera._openingCamera = false;
      }

      public override void OnError(CameraDevice camera, CameraError error) {
         // The device is closed even when no view is attached, because this runs before the null
         // check, unlike in OnDisconnected.
         camera.Close();
         if(Camera == null) return;

         Camera._cameraDevice = null;
         Camera._openingCamera = false;
      }
   }
}
