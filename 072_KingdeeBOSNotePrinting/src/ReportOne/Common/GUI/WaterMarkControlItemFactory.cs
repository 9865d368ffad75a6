/*
 * Factory for the watermark element that is shared through Instance(). It makes a new
 * WaterMarkObject, or a new WaterMarkObjectXmlTrans, on every call.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI
{
    class WaterMarkControlItemFactory : IAnObjectFactory
    {
        private static WaterMarkControlItemFactory factory;

        /// <summary>
        /// The instance is created on the first call and reused after that.
        /// </summary>
        public static WaterMarkControlItemFactory Instance()
        {
            if (factory == null)
            {
                factory = new WaterMarkControlItemFactory();
            }
            return factory;
        }
        
        #region IAnObjectFactory 成员

        public IReportObject create()
        {
            return new WaterMarkObject();
        }

        public IObjectXmlTrans getXmlTrans()
        {
            // Passes the static field, which is set once Instance() has run, as it has whenever a
            // WaterMarkControlItem hands out this factory.
            return new WaterMarkObjectXmlTrans(factory);
        }

        #endregion
    }
}
