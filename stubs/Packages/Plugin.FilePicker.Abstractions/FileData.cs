// Stand-in for the package Xamarin.Plugin.FilePicker (Plugin.FilePicker.Abstractions.FileData),
// which no registry here serves. Elnevik only names the type (IDeviceHelper.ConvertHeicToJpg)
// and never creates or reads one, so it has no members.
namespace Plugin.FilePicker.Abstractions
{
    /// <summary>
    /// A file the user picked.
    /// </summary>
    public class FileData
    {
    }
}
