/*
 * Converts an asset filename to the form each platform expects; AssetResource first looks the
 * filename up in the application resources.
 */
using System;
using Xamarin.Forms;

namespace Elnevik.Tools
{
    public class Platforms
    {
        public static string Asset(string filename)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                return filename;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                // For example, icon-big.png becomes icon_big.png here, while iOS keeps the name
                // unchanged and other platforms prefix it with Assets/.
                return filename.Replace('-', '_');
            }
            return "Assets/" + filename;
        }
        public static string AssetResource(string resourceName)
        {
            return Asset((string)Xamarin.Forms.Application.Current.Resources[resourceName]);
        }
    }
}
