/*
 * Supplies the electronic-signature entry of the designer toolbox under the key "esignature", with
 * a localized tooltip and no icon. Its factory returns a bare ESignatureObject and pairs it with
 * an ESignatureXmlTrans created around the same factory. AbstractToolboxItem builds that factory
 * lazily and reuses it on every later request.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI
{
    /// <summary>
    /// ESignature tool
    /// </summary>
    public class ToolboxESignature : AbstractToolboxItem
    {
        /// <summary>
        /// default ESignature key
        /// </summary>
        protected override string getDefaultKey()
        {
            return "esignature";
        }

        /// <summary>
        /// the toolbar button icon
        /// </summary>
        protected override Icon getButtonIcon()
        {
            return null;
        }

        /// <summary>
        /// the barbutton tips
        /// </summary>
        protected override string getButtonTooltips()
        {
            return ResManager.LoadKDString("电子签章", "002425000006728", SubSystemType.DESIGNER);
        }

        /// <summary>
        /// get ESignature component factory
        /// </summary>
        protected override IAnObjectFactory createAnObjectFactory()
        {
            return new ESignatureFactory();
        }

        #region ESignature Factory
        /// <summary>
        /// This is a private factory that is reached only through the toolbox item's cached
        /// getAnObjectFactory.
        /// </summary>
        private class ESignatureFactory : IAnObjectFactory
        {
            #region IFactory 成员

            public IReportObject create()
            {
                // Unlike the barcode factory, this one applies no default style attribute to the
                // new object.
                ESignatureObject ro = new ESignatureObject();
                return ro;
            }

            public IObjectXmlTrans getXmlTrans()
            {
                // The serializer keeps a reference to the factory that creates its objects.
                return new ESignatureXmlTrans(this);
            }
            #endregion
        }
        #endregion
    }
}
