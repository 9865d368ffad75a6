/*
 * A binary expression node: left and right subexpressions joined by an Oper.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute
{
	public interface ICompositeExpr
	{
		AbstractExpr getLeftExpr();

		AbstractExpr getRightExpr();

		Oper getOper();
	}
}
