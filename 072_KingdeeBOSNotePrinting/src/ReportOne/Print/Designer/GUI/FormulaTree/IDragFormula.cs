
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.FormulaTree
{
	/// <summary>
	/// 可拖动处理公式接口
	/// </summary>
	
	public interface IDragFormula
	{
		/// <summary>
		/// Drop is allowed only if isFormulaCanDrop. isAskClearContent decides whether to ask
		/// before replacing content.
		/// </summary>
		bool isFormulaCanDrop();
		
		bool isAskClearContent();

		//包含 描述,公式名
		//如 计算轧差,Summary_GrossMargin(,,所有计算公式,本位币,)
		void dropFormula(FormulaInfo info);
	}
}
