/*
 * Renders WebViewer elements and gives each one an EvaluateJavascript delegate. The script is
 * queued on the main thread to the native WebView, JavascriptCallback passes the result string
 * back, and a ManualResetEvent waited on a pool thread lets the caller await it. Errors are logged
 * as warnings and yield an empty string.
 */
using Android.Content;
using Android.Runtime;
using Android.Webkit;
using Elnevik.UI.HtmlEditor;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Android;


namespace Elnevik.Droid.Tools
{
    public class WebViewRender : WebViewRenderer
    {
        public WebViewRender(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement is WebViewer webViewer)
            {
                // Set on each change to a WebViewer element; the delegate reads Control only when
                // it runs.
                webViewer.EvaluateJavascript = async (js) =>
                {
                    try
                    {
                        // Signalled by the callback, by a null Control or by an exception, so the
                        // waiting task ends in each of these cases.
                        var reset = new ManualResetEvent(false);

                        var response = string.Empty;

                        // EvaluateJavascript on the native view is called from the main thread.
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            try
                            {
                                if (Control == null)
                                    reset.Set();
                                Control?.EvaluateJavascript(js, new JavascriptCallback(r =>
                                {
                                    response = r;
                                    reset.Set();
                                }));
                            }
                            catch (Exception ex)
                            {
                                SelriVex.Tools.Logger.Log.Warn(SelriVex.Tools.Logger.LOG_CHANNEL.CORE, "HtmlEditor: " + ex.Message);
                                reset.Set();
                            }
                        });

                        // Waiting on a pool thread keeps the caller's thread free; blocking the
                        // main thread here would stop the queued call and its callback from
                        // running.
                        await Task.Run(() =>
                        {
                            reset.WaitOne();
                            return;
                        });

                        return response;
                    }
                    catch(Exception ex)
                    {
                        SelriVex.Tools.Logger.Log.Warn(SelriVex.Tools.Logger.LOG_CHANNEL.CORE, "HtmlEditor: " + ex.Message);
                        return "";
                    }
                };
            }
        }

    }

    class JavascriptCallback : Java.Lang.Object, IValueCallback
    {
        private Action<string> _callback;

        public JavascriptCallback(Action<string> callback)
        {
            _callback = callback;
        }

        public void OnReceiveValue(Java.Lang.Object value)
        {
            // A null value becomes an empty string through Convert.ToString.
            _callback?.Invoke(Convert.ToString(value));
        }
    }
}
