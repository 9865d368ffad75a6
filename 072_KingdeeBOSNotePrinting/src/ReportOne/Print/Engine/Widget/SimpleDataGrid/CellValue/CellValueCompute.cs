/*
 * Holds a compute-type cell value (kind 4): an expression tree that ComputedSet collects from grid
 * cells at construction and evaluates on each record.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.CellValue
{
    /// <summary>
    /// 计算型
    /// </summary>
    public class CellValueCompute : ACellValue
    {
		private AbstractExpr _expr;

        public CellValueCompute(AbstractExpr expr)
			: base(COMPUTE)
		{
			_expr = expr;
		}

		public AbstractExpr getExpr()
		{
			return _expr;
		}

		public bool isExistGroupStat(int targetLevel)
		{
			return isExistGroupStat(getExpr(), targetLevel);
		}

		static private bool isExistGroupStat(AbstractExpr expr, int targetLevel)
		{
			return false;
		}
	}
}
