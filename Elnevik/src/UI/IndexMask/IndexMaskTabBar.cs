using System.Collections.Generic;
using Elnevik.UI.Tabs;
using SelriVex.Control;

namespace Elnevik.UI.IndexMask
{
    /// <summary>
    /// Tabs of an index form: the form itself first, then one tab per embedded mask (the child
    /// entries), in the order given.
    /// </summary>
    public class IndexMaskTabBar : TabBarView
    {
        private readonly Dictionary<EcmEmbeddedClientMask, Tab> embeddedTabs = new Dictionary<EcmEmbeddedClientMask, Tab>();

        public IndexMaskTabBar(EcmClientMask indexMask, IEnumerable<EcmEmbeddedClientMask> embeddedMasks)
        {
            IndexTab = AddTab(indexMask.Title, "fa-edit");
            foreach (var embeddedMask in embeddedMasks)
            {
                embeddedTabs[embeddedMask] = AddTab(embeddedMask.name, embeddedMask.iconCss);
            }
        }

        public Tab IndexTab { get; }

        /// <summary>
        /// The tab of an embedded mask, or null for a mask without a tab.
        /// </summary>
        public Tab GetTab(EcmEmbeddedClientMask embeddedMask)
        {
            return embeddedMask != null && embeddedTabs.TryGetValue(embeddedMask, out var tab) ? tab : null;
        }
    }
}
