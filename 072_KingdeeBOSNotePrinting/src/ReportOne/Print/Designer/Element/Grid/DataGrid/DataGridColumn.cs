/*
 * A data grid column for the print designer that is fixed-width from construction. It shows the
 * column, text format, style, border and common-element panels whatever composite is passed in,
 * and it reports the object-common NoPrint key as unsupported.
 */
using System.Collections;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid
{
    public class DataGridColumn : AbstractColumn, IPropertyUnsupported
    {
        public DataGridColumn()
        {
            setFixedWidth(true);
        }

        public override string[] GetPropertyPanelKeys(ICompositeObject co)
        {
            return new string[]{  
            				   R1PrintPropertyPanelProvider.DGridColumn,
                               R1PrintPropertyPanelProvider.TextFormat, 
                               R1PrintPropertyPanelProvider.Style,
                               R1PrintPropertyPanelProvider.Border ,
                               R1PrintPropertyPanelProvider.ElementCommon 
                               };
        }

        /// <summary>
        /// Each call returns a new one-item list.
        /// </summary>
        public IList getUnsupportedPropertyKeys()
        {
            return new System.Collections.ArrayList { PanelObjectCommon.NSP_NoPrint } ;
        }

        /// <summary>
        /// Fixed element type code reported for columns.
        /// </summary>
        public override int ElementType
        {
            get
            {
                return 6007;
            }
        }
    }
}
