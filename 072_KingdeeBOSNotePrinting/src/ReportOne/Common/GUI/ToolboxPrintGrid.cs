/*
 * Toolbox entry for a data grid, with the key "printGrid", no icon and a localized tooltip from
 * ResManager. Its factory builds a starter DataGrid and gives itself to PrintDataGridXmlTrans as
 * that grid's XML translator.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans.Grid;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI
{
    public class ToolboxPrintGrid : AbstractToolboxItem
    {
        protected override String getDefaultKey()
        {
            return "printGrid";
        }

        protected override System.Drawing.Icon getButtonIcon()
        {
            return null;
        }

        protected override String getButtonTooltips()
        {
            return ResManager.LoadKDString("数据表格", "002024030006745", SubSystemType.NOTEPRINTING);
        }

        protected override IAnObjectFactory createAnObjectFactory()
        {
            return new ObjectFactory();
        }

        private class ObjectFactory : IAnObjectFactory
        {
            /// <summary>
            /// Each new grid has 3 columns, each 100 pixels wide after Util.pixel2Lom converts that
            /// width to the Lom unit, so the columns span 300 pixels in total. Three rows follow,
            /// added with the arguments 1, 2 and 1 in that order. No row height is set here, so
            /// rows keep whatever height addRow gives them.
            /// </summary>
            public IReportObject create()
            {
                DataGrid grid = new DataGrid();
                for (int i = 0; i < 3; ++i)
                {
                    AbstractColumn c = grid.addColumn();
                    c.setWidthLom(Utils.Util.pixel2Lom(100));
                }

                grid.addRow(1);
                grid.addRow(2);
                grid.addRow(1);
                return grid;
            }

            public IObjectXmlTrans getXmlTrans()
            {
                return new PrintDataGridXmlTrans(this);
            }
        }
    }
}
