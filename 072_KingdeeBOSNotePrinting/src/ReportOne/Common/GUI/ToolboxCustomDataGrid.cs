/*
 * Supplies the toolbox entry for the dynamic (custom) data grid under the key "customGrid", with a
 * localized tooltip and no icon. Its factory builds a CustomDataGrid with three columns 100 pixels
 * wide, then adds rows and returns the grid. getXmlTrans returns a CustomDataGridXmlTrans bound to
 * that same factory instance. The base class caches the factory after its first creation.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.CustomGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans.Grid;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI
{
    /// <summary>
    /// custom grid tool
    /// </summary>
    public class ToolboxCustomDataGrid : AbstractToolboxItem
    {
        /// <summary>
        /// default custom grid key
        /// </summary>
        protected override string getDefaultKey()
        {
            return "customGrid";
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
            return ResManager.LoadKDString("动态表格", "002425030028798", SubSystemType.DESIGNER);
        }

        /// <summary>
        /// get custom grid component factory
        /// </summary>
        protected override IAnObjectFactory createAnObjectFactory()
        {
            return new CustomGridFactory();
        }

        #region CustomGrid Factory
        /// <summary>
        /// This is a private nested factory, reachable only through createAnObjectFactory and the
        /// base class's cache.
        /// </summary>
        private class CustomGridFactory : IAnObjectFactory
        {
            #region IFactory 成员

            public IReportObject create()
            {
                CustomDataGrid dataGrid = new CustomDataGrid();
                // Three columns are added in sequence, so the new grid starts three columns wide.
                for (int i = 0; i < 3; i++)
                {
                    AbstractColumn column = dataGrid.addColumn();
                    // The width is given in pixels and converted with pixel2Lom because columns
                    // store their width in that unit; each column is 100 pixels wide.
                    column.setWidthLom(ReportOne.Common.Utils.Util.pixel2Lom(100));
                }
                // Rows are added with argument 1 and then 2, which is the reverse of the order the
                // simple-grid factory uses.
                dataGrid.addRow(1);
                dataGrid.addRow(2);
                return dataGrid;
            }

            /// <summary>
            /// The serializer for custom grids is created around this factory.
            /// </summary>
            public IObjectXmlTrans getXmlTrans()
            {
                return new CustomDataGridXmlTrans(this);
            }
            #endregion
        }
        #endregion

    }
}
