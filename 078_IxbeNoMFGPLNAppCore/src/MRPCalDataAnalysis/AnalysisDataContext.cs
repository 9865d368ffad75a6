using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis
{
	/// <summary>
	/// MRP计算数据分析上下文
	/// </summary>
	public class AnalysisDataContext
	{
		/// <summary>
		/// MRP计算数据分析数据
		/// </summary>
		public DynamicObject MRPCalDataAnalysisData { get; set; }

		/// <summary>
		/// 中断分析策略执行
		/// </summary>
		public bool BreakAnalysis { get; set; }

		/// <summary>
		/// 保留小数位数
		/// </summary>
		public int Precision { get; set; }

		/// <summary>
		/// 构造函数
		/// </summary>
		public AnalysisDataContext()
		{
			// Analysis runs by default, and derived values are rounded to 2 decimals.
			this.BreakAnalysis = false;
			this.Precision = 2;
		}
	}
}
