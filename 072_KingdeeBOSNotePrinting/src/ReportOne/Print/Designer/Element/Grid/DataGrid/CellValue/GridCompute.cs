/*
 * Represents a grid cell whose value is a computation expression: getCellType reports 11, the cell
 * counts as invalid until setExpr gives it a non-null expression, and the designer draws a fixed
 * localized placeholder instead of the expression.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.CellValue
{
    /// <summary>
    /// 报表数据格单元的表格运算，运算类专用于表格中
    /// </summary>
    public class GridCompute : ICellValue
    {
        public const int CELL_COMPUTE = 11;

        private AbstractExpr _expr;

        public AbstractExpr getExpr()
        {
            return _expr;
        }

        public void setExpr(AbstractExpr expr)
        {
            _expr = expr;
        }

        public int getCellType()
        {
            return CELL_COMPUTE;
        }

        public bool isInvalid()
        {
            return (_expr == null);
        }

        public string getDrawString()
        {
            // The placeholder is the same whatever expression is set.
            return ResManager.LoadKDString("[运算]", "002024030006802", SubSystemType.BOS);
        }
    }
}
