/*
 * Toolbox entry for a layout grid, with the key "LayoutGrid", no icon and no tooltip text. Its
 * factory builds a starter grid and gives itself to PrintLayoutGridXmlTrans as the grid's XML
 * translator.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans.Grid;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI
{
    public class ToolboxLayoutGrid : AbstractToolboxItem
    {
        protected override String getDefaultKey()
        {
            return "LayoutGrid";
        }

        protected override System.Drawing.Icon getButtonIcon()
        {
            return null;
        }

        protected override String getButtonTooltips()
        {
            return "";
        }

        protected override IAnObjectFactory createAnObjectFactory()
        {
            return new ObjectFactory();
        }

        private class ObjectFactory : IAnObjectFactory
        {
            /// <summary>
            /// Each new grid starts as 3 columns by 3 rows. Every column width and row height is
            /// set to 8 through the Lom setters, so a fresh grid measures 24 by 24 in that unit;
            /// addRow is passed 1 for each row.
            /// </summary>
            public IReportObject create()
            {
                AbstractGrid grid = new LayoutGrid();
                for (int i = 0; i < 3; ++i)
                {
                    AbstractColumn c = grid.addColumn();
                    c.setWidthLom(8);
                }

                for (int i = 0; i < 3; ++i)
                {
                    AbstractRow r = grid.addRow(1);
                    r.setHeightLom(8);
                }
                return grid;
            }

            public IObjectXmlTrans getXmlTrans()
            {
                return new PrintLayoutGridXmlTrans(this);
            }
        }
    }
}
