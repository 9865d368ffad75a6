/*
 * Builds the property panels for a selection. It asks KeysUtil for the panel keys shared by all
 * selected elements, then resolves each key through the subclass's cache. When the cache has
 * nothing for a key, the first selected element is asked for an extended panel. Results that are
 * not IPropertyPanel are dropped, and each kept panel receives the same context before the panels
 * are returned in key order.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property
{
    public abstract class AbstractPropertyPanelProvider : IPropertyPanelProvider
    {
        /// <summary>
        /// elePaths must hold at least one path, since both KeysUtil and the fallback read the
        /// first entry.
        /// </summary>
        public IPropertyPanel[] getPanels(ElementPath[] elePaths)
        {
            string[] panelKeys = KeysUtil.getCommonKeys(elePaths, new KeysGetter());

            List<IPropertyPanel> panels = new List<IPropertyPanel>();
            Object context = createContext();
            for (int i = 0; i < panelKeys.Length; ++i)
            {
                Object panel = getCache().getInstance(panelKeys[i]);
                if (panel==null)
                {
                    panel = ((IElement)elePaths[0].getLastPathComponent()).getExtendPropertyPanel(panelKeys[i]);
                }
                
                if (panel!=null && panel is IPropertyPanel)
                {
                    IPropertyPanel iPanel = panel as IPropertyPanel;
                    iPanel.setContext(context);
                    panels.Add(panel as IPropertyPanel);
                }
            }
            return panels.ToArray();
        }

        /// <summary>
        /// Returns null as shown, so every panel receives null in setContext.
        /// </summary>
        protected Object createContext()
        {
            return null;
        }

        protected abstract LazyObjectCache getCache();
    }
}
