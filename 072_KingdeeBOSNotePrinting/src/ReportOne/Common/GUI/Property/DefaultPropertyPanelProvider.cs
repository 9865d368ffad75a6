/*
 * Supplies its panel cache lazily: the first getCache call creates one LazyObjectCache, and later
 * calls on the same provider reuse it.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property
{
    public class DefaultPropertyPanelProvider : AbstractPropertyPanelProvider
    {
        protected override LazyObjectCache getCache()
        {
            if (m_Cache==null)
            {
                m_Cache = new LazyObjectCache();
            }
            
            return m_Cache;
        }

        private LazyObjectCache m_Cache = null;

    }
}
