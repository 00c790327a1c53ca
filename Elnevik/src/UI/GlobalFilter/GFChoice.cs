using System.Collections.Generic;
using System.Linq;

namespace Elnevik.UI.GlobalFilter
{
    /// <summary>
    /// One value offered for a global-filter field: Value is what the masks are filtered by (the
    /// value field of the chosen entry), Text what the user sees, SearchField the entry's search
    /// field value (kept in the settings with Value) and AdditionalSearchFields the display fields
    /// shown below it. A struct: an unset choice is default(GFChoice), whose strings read as empty,
    /// like Empty.
    /// </summary>
    public struct GFChoice
    {
        /// <summary>
        /// The cleared field: no value, so no mask is narrowed by it.
        /// </summary>
        public static GFChoice Empty { get; } = new GFChoice(string.Empty, string.Empty, string.Empty);

        private readonly string value;
        private readonly string text;
        private readonly string searchField;
        private readonly IEnumerable<string> additionalSearchFields;

        public GFChoice(string value, string text, string searchField, IEnumerable<string> additionalSearchFields = null)
        {
            this.value = value;
            this.text = text;
            this.searchField = searchField;
            this.additionalSearchFields = additionalSearchFields?.ToList();
        }

        public string Value => value ?? string.Empty;

        public string Text => text ?? string.Empty;

        public string SearchField => searchField ?? string.Empty;

        public IEnumerable<string> AdditionalSearchFields => additionalSearchFields ?? Enumerable.Empty<string>();

        public bool IsEmpty => string.IsNullOrEmpty(value);

        public override string ToString() => Text;
    }
}
