/*
 * Supplies the data-grid entry of the designer toolbox under the key "simplePrintGrid", with a
 * localized tooltip and no icon. Its factory creates a SimpleDataGrid with three 100-pixel columns
 * and two rows, in the order the inline comments describe. getXmlTrans pairs this factory with a
 * SimpleDataGridXmlTrans. The base class creates the factory once and caches it.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans.Grid;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI
{
    /// <summary>
    ///  Simple grid tool.
    /// </summary>
    public class ToolboxSimpleGrid : AbstractToolboxItem
    {
        /// <summary>
        /// Simple grid default key
        /// </summary>
        protected override string getDefaultKey()
        {
            return "simplePrintGrid";
        }

        /// <summary>
        /// Simple grid button icon
        /// </summary>
        protected override Icon getButtonIcon()
        {
            return null;
        }

        /// <summary>
        /// barbutton tips
        /// </summary>
        protected override string getButtonTooltips()
        {
            return ResManager.LoadKDString("数据表格", "002024030006745", SubSystemType.DESIGNER);
        }

        /// <summary>
        /// get Simple Grid Component factory
        /// </summary>
        protected override IAnObjectFactory createAnObjectFactory()
        {
            return new ObjectFactory();
        }

        #region Simple Grid Component Factory
        /// <summary>
        /// This is a private nested factory, so new simple grids come only through this toolbox
        /// item.
        /// </summary>
        private class ObjectFactory : IAnObjectFactory
        {
            #region IFactory 成员

            public IReportObject create()
            {
                SimpleDataGrid dataGrid = new SimpleDataGrid();
                // Each pass appends one column, which gives a starting grid of exactly three
                // columns.
                for (int i = 0; i < 3; i++)
                {
                    AbstractColumn column = dataGrid.addColumn();
                    // Columns hold their width in the unit returned by pixel2Lom, so each width of
                    // 100 pixels is converted before it is set.
                    column.setWidthLom(ReportOne.Common.Utils.Util.pixel2Lom(100));
                }
                // The row calls run in a fixed order, 2 before 1, and the custom-grid factory uses
                // the opposite order.
                dataGrid.addRow(2);//添加表头和主体行
                dataGrid.addRow(1);//焦点默认放列头
                return dataGrid;
            }

            public IObjectXmlTrans getXmlTrans()
            {
                // The serializer for simple grids is constructed around this factory instance.
                return new SimpleDataGridXmlTrans(this);
            }
            #endregion
        }
        #endregion
    }
}
