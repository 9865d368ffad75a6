using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using System;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox
{
    /// <summary>
    /// Base for toolbox buttons: supplies the key fallback and lazily creates and caches one object
    /// factory per item.
    /// </summary>
    public abstract class AbstractToolboxItem : IToolboxItem
    {
        protected string _key;
        protected IAnObjectFactory _objectFactory;

        /// <summary>
        /// The sub class must implement this method for give the default key value;
        /// </summary>
        /// <returns>the default key value</returns>
        protected abstract string getDefaultKey();

        /// <summary>
        /// Get the icon for the button
        /// </summary>
        /// <returns>Icon maybe null</returns>
        protected abstract Icon getButtonIcon();

        /// <summary>
        /// Gets a tooltip for the button of this item. Returning null or empty string will show no tooltip.
        /// </summary>
        /// <returns>the tooltip to display</returns>
        protected abstract String getButtonTooltips();

        /// <summary>
        /// get the object factory for this tool bar item.
        /// </summary>
        /// <returns>a factory for create new element</returns>
        protected abstract IAnObjectFactory createAnObjectFactory();

        /// <summary>
        ///  Sets a key associated with this {@link IToolboxItem}
        /// </summary>
        public void setKey(String key)
        {
            _key = key;
        }

        /// <summary>
        /// Gets the key associated with this IToolboxItem
        /// </summary>
        /// <returns>key of the toolbox item</returns>
        public String getKey()
        {
            // A null or empty key falls back to the subclass default, so clearing the key restores
            // the built-in one.
            if (string.IsNullOrEmpty(_key))
            {
                return getDefaultKey();
            }
            return _key;
        }

        /// <summary>
        ///  Check if the tool button is visible
        /// </summary>
        /// <returns>true there is no sub class override it.</returns>
        protected bool isVisible()
        {
            return true;
        }

        /// <summary>
        /// Gets the message related to the specified message identifier.
        /// </summary>
        /// <param name="key">the message ID</param>
        /// <param name="defaultValue">the default Message String</param>
        /// <returns>the default Message String</returns>
        protected String getMLS(String key, String defaultValue)
        {
            // The key is ignored here; the given default text is always returned.
            return defaultValue;
        }

        /// <summary>
        /// the R1Object Factory
        /// </summary>
        /// <returns>IAnObjectFactory</returns>
        public IAnObjectFactory getAnObjectFactory() 
        {
            // The factory is created on first request and then reused for the life of this item.
            if (_objectFactory == null)
            {
                _objectFactory = createAnObjectFactory();
            }
            return _objectFactory;
        }

        /// <summary>
        /// Replaces the object's style with the default style first, then sets all four borders to
        /// a single line.
        /// </summary>
        protected static void setDefaultBorder(IReportObject ro)
        {
            // This must run before the border calls, which change the attribute returned by
            // GetStyleAttribute.
            ro.SetStyleAttribute(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.getDefaultSA());
            ro.GetStyleAttribute().setBorderLineStyle(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Position.LEFT, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.LineStyle.SINGLE_LINE);
            ro.GetStyleAttribute().setBorderLineStyle(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Position.RIGHT, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.LineStyle.SINGLE_LINE);
            ro.GetStyleAttribute().setBorderLineStyle(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Position.TOP, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.LineStyle.SINGLE_LINE);
            ro.GetStyleAttribute().setBorderLineStyle(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Position.BOTTOM, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.LineStyle.SINGLE_LINE);
        }
    }
}
