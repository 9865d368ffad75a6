/*
 * Supplies the barcode entry of the designer toolbox: the key "Barcode", a localized tooltip, no
 * icon, and a factory. The factory's create makes a BarcodeObject with the default style attribute
 * already applied. Its getXmlTrans returns a BarcodeXmlTrans built around the factory itself.
 * AbstractToolboxItem creates this factory only once and caches it, so both calls go through a
 * single factory instance per toolbox item.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI
{
    /// <summary>
    /// Barcode tool
    /// </summary>
    public class ToolboxBarcode : AbstractToolboxItem
    {
        /// <summary>
        /// default Barcode key
        /// </summary>
        protected override string getDefaultKey()
        {
            return "Barcode";
        }

        /// <summary>
        /// the toolbar button icon
        /// </summary>
        protected override Icon getButtonIcon()
        {
            // A null icon is allowed by the base contract; the button is then shown without an
            // image.
            return null;
        }

        /// <summary>
        /// the barbutton tips
        /// </summary>
        protected override string getButtonTooltips()
        {
            return ResManager.LoadKDString("条形码", "002024030026653", SubSystemType.DESIGNER);
        }

        /// <summary>
        /// get Barcode component factory
        /// </summary>
        protected override IAnObjectFactory createAnObjectFactory()
        {
            return new BarcodeFactory();
        }

        #region Barcode Factory
        /// <summary>
        /// Unlike the other toolbox factories, this one is internal rather than private, so other
        /// code in the same assembly can create it directly.
        /// </summary>
        internal class BarcodeFactory : IAnObjectFactory
        {
            #region IFactory 成员

            public IReportObject create()
            {
                BarcodeObject ro = new BarcodeObject();
                // A new barcode starts with the default style attribute; no border lines are added
                // here.
                ro.SetStyleAttribute(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.getDefaultSA());
                return ro;
            }

            public IObjectXmlTrans getXmlTrans()
            {
                // The serializer receives the factory that created it.
                return new BarcodeXmlTrans(this);
            }
            #endregion
        }
        #endregion


    }
}
