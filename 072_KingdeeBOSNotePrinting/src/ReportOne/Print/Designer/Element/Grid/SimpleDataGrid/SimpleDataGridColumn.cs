/*
 * Defines the column of the simple data grid: each new column gets a fixed width, shows the
 * grid-column, text format, style, border and common property panels, and marks the no-print
 * property as unsupported.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid
{

    /// <summary> 
    /// 部件报表的表格列
    /// </summary>
    public class SimpleDataGridColumn : AbstractColumn, IPropertyUnsupported
    {
        public SimpleDataGridColumn()
            : base()
        {
            // Set in the constructor, so every column the factory creates starts with a fixed
            // width.
            setFixedWidth(true);
        }

        public override string[] GetPropertyPanelKeys(ReportOne.Common.Model.IO.ICompositeObject co)
        {
            return new string[] { R1PrintPropertyPanelProvider.DGridColumn, R1PrintPropertyPanelProvider.TextFormat, R1PrintPropertyPanelProvider.Style,
                R1PrintPropertyPanelProvider.Border, R1PrintPropertyPanelProvider.ElementCommon };
        }

        /*IPropertyUnsupported*/
        public IList getUnsupportedPropertyKeys()
        {
            // Uses PanelObjectCommon's key, whereas the cell uses PanelElementCommon's.
            return new ArrayList { PanelObjectCommon.NSP_NoPrint };
        }


        public override int ElementType
        {
            get { return 6007; }
        }
    }
}
