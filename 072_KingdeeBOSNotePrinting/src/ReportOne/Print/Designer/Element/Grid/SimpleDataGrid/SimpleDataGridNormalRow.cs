/*
 * Normal row of the simple data grid. It supplies a localized type prompt, the property panel keys
 * for the row, the simple grid's factory for creating its parts, and the row element type.
 * Construction passes the size straight to the base row.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;

using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;


namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid
{
    public class SimpleDataGridNormalRow : AbstractNormalRow
    {

        public SimpleDataGridNormalRow(int size)
            : base(size)
        {
        }

        public override string GetTypePrompt()
        {
            return ResManager.LoadKDString("普通行", "002024030006841", SubSystemType.REPORT, new object[0]);
        }

        public override string[] GetPropertyPanelKeys(Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO.ICompositeObject co)
        {
            // Five panels in this order: row settings, text format, style, border and common
            // element properties.
            return new string[] { R1PrintPropertyPanelProvider.DGridRow
                                    , R1PrintPropertyPanelProvider.TextFormat
                                    , R1PrintPropertyPanelProvider.Style
                                    , R1PrintPropertyPanelProvider.Border
                                    , R1PrintPropertyPanelProvider.ElementCommon};
        }

        protected override IGridsFactory getGridsFactory()
        {
            // Uses the simple grid's own factory, not the print data grid factory that
            // CustomDataGrid returns.
            return Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid.SimpleDataGridFactory.GetPrintDataGridFactory();
        }

        public override int ElementType
        {
            get
            {
                return (int)DesignerElementType.row;
            }
        }
    }
}
