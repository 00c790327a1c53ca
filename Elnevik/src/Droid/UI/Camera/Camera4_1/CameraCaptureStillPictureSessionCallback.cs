/*
 * Turns the completion of a capture into a call to a settable delegate that receives the session;
 * if no delegate is set, completion is ignored.
 */
using System;
using Android.Hardware.Camera2;

namespace Elnevik.Droid.UI.Camera.Camera4_1 {
   internal class CameraCaptureStillPictureSessionCallback: CameraCaptureSession.CaptureCallback {
      public Action<CameraCaptureSession> OnCaptureCompletedAction;

      public override void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result) {
         OnCaptureCompletedAction?.Invoke(session);
      }
   }
}
