using SelriVex.Context;
using SelriVex.Rules;
using SelriVex.Storage;
using Xamarin.Forms;

namespace Elnevik.Rules
{
    /// <summary>
    /// Placeholder context of a query (list and filter editing). Without field data, field
    /// references resolve to nothing; an embedded list passes its parent entry's data.
    /// </summary>
    public class QueryPlaceholderContext : BasePlaceholderContext
    {
        public QueryPlaceholderContext(EcmContext context)
            : base(context, Device.RuntimePlatform, App.HR_VERSION)
        {
        }

        public QueryPlaceholderContext(IFieldDataProvider parentData)
            : base(parentData, Device.RuntimePlatform, App.HR_VERSION)
        {
        }
    }
}
