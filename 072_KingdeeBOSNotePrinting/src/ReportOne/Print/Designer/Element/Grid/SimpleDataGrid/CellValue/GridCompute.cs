/*
 * Cell value that stands for a computed expression. It reports type code 11 and stays invalid
 * until an expression is set.
 */
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute;

using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;


namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid.CellValue
{
    public  class GridCompute : ICellValue
    {
        public const int CELL_COMPUTE = 11;
        /// <summary>
        /// Null until setExpr is called, and isInvalid tests exactly this.
        /// </summary>
        private AbstractExpr _expr;

        public AbstractExpr getExpr()
        {
            return _expr;
        }

        public void setExpr(AbstractExpr expr)
        {
            _expr = expr;
        }

        #region ICellValue 成员

        public int getCellType()
        {
            return CELL_COMPUTE;
        }

        public bool isInvalid()
        {
            return _expr == null;
        }

        /// <summary>
        /// The drawn text is a fixed localized label, whatever the expression holds.
        /// </summary>
        public String getDrawString()
        {
            return ResManager.LoadKDString("[运算]", "002024030006802", SubSystemType.REPORT, new object[0]);
        }

        #endregion
    }
}
