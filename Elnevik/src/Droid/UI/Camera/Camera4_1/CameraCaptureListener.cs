/*
 * Receives progress and result callbacks from a Camera2 capture session on behalf of a
 * CameraView4_1. It keeps the auto-exposure state from the latest partial result in aeState, where
 * other code in the assembly can read it. The started and completed callbacks only pass through to
 * the base class.
 */
using System;
using Android.Hardware.Camera2;

namespace Elnevik.Droid.UI.Camera.Camera4_1 {

   internal class CameraCaptureListener: CameraCaptureSession.CaptureCallback {
      private readonly CameraView4_1 owner;
      internal Java.Lang.Integer aeState;

      public CameraCaptureListener(CameraView4_1 owner) {
         // A missing owner fails at construction with ArgumentNullException, not later during a
         // capture.
         this.owner = owner ?? throw new ArgumentNullException(nameof(owner));
      }

      internal event EventHandler FlashStateCorrecture;

      public override void OnCaptureStarted(CameraCaptureSession session, CaptureRequest request, long timestamp, long frameNumber) {
         base.OnCaptureStarted(session, request, timestamp, frameNumber);
      }
      public override void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result) {
         base.OnCaptureCompleted(session, request, result);
      }

      public override void OnCaptureProgressed(CameraCaptureSession session, CaptureRequest request, CaptureResult partialResult) {
         // Each partial result overwrites the field, so it holds only the most recent
         // auto-exposure state.
         this.aeState = (Java.Lang.Integer)partialResult.Get(CaptureResult.ControlAeState);
         base.OnCaptureProgressed(session, request, partialResult);
      }
   }
}
