using SelriVex.Control;
using SelriVex.Rules;
using SelriVex.Storage;
using Xamarin.Forms;

namespace Elnevik.Rules
{
    /// <summary>
    /// Placeholder context of an index form: field references resolve against the form's data,
    /// OS and version are those of the running app.
    /// </summary>
    public class IndexPlaceholderContext : BasePlaceholderContext
    {
        public IndexPlaceholderContext(IFieldDataProvider fields, EcmClientFileInfo file = null, int iterator = 0)
            : base(fields, Device.RuntimePlatform, App.HR_VERSION, iterator, file)
        {
        }
    }
}
