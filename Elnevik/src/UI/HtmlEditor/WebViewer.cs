/*
 * Extends WebView with a bindable delegate that runs a script string and returns its result,
 * pushed one way to the source so a bound model can call it.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Elnevik.UI.HtmlEditor
{


    public class WebViewer : WebView
    {

        /// <summary>
        /// Defaults to null, so callers check it before running scripts.
        /// </summary>
        public static BindableProperty EvaluateJavascriptProperty = BindableProperty.Create(nameof(EvaluateJavascript), typeof(Func<string, Task<string>>), typeof(WebViewer), default(Func<string, Task<string>>), BindingMode.OneWayToSource);

        public Func<string, Task<string>> EvaluateJavascript
        {
            get { return (Func<string, Task<string>>)GetValue(EvaluateJavascriptProperty); }
            set { SetValue(EvaluateJavascriptProperty, value); }
        }


    }
}
