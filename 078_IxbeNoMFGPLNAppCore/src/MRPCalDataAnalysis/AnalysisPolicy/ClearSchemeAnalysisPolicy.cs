using Kingdee.BOS;
using IxbeNo.Core.MFG.EntityHelper;
using System;

namespace IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis.AnalysisPolicy
{
	/// <summary>
	/// MRP计算数据分析策略  清理方案分析
	/// </summary>
	public class ClearSchemeAnalysisPolicy : AbstractAnalysisPolicy
	{
		/// <summary>
		/// 分析
		/// </summary>
		public override void Analysis()
		{
			base.Analysis();
			this.ClearSchemeAnalysis();
		}

		/// <summary>
		/// 清理方案分析
		/// </summary>
		private void ClearSchemeAnalysis()
		{
			long dynamicValue = this.AnalysisDataContext.MRPCalDataAnalysisData.GetDynamicValue("AllCalCount", 0L);
			long dynamicValue2 = this.AnalysisDataContext.MRPCalDataAnalysisData.GetDynamicValue("CalDayCount", 0L);
			decimal dynamicValue3 = this.AnalysisDataContext.MRPCalDataAnalysisData.GetDynamicValue("AllDataSpace", 0m);
			decimal dynamicValue4 = this.AnalysisDataContext.MRPCalDataAnalysisData.GetDynamicValue("PerCountDataSpace", 0m);
			// Runs to keep are one tenth of all runs, clamped to 1..30. For example, 250 runs keep
			// 25, and 5 runs keep 1.
			long d = dynamicValue / 10L;
			d = d < 1L ? 1L : d;
			d = d > 30L ? 30L : d;
			this.AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("ReserveCalCount", d);
			// The deletion is spread over days/3 batches, clamped to 1..30. For example, 250 runs
			// and 90 days give 30 batches, deleting ceil(225/30)=8 runs each.
			long num = dynamicValue2 / 3L;
			num = num < 1L ? 1L : num;
			num = num > 30L ? 30L : num;
			long d2 = dynamicValue - d;
			long perDeleteCalCount = (long)Math.Ceiling((decimal)d2 / num);
			this.AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("PerDeleteCalCount", perDeleteCalCount);
			// Kept space is per-run space times kept runs, and the space gained is the total minus
			// that. For example, 0.5 and 25 give 12.5.
			decimal d3 = MathUtil.Round(dynamicValue4 * d, this.Precision(), default(RoundMode));
			this.AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("ReserveDataSpace", d3);
			decimal d4 = dynamicValue3 - d3;
			this.AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("GainDataSpace", d4);
		}
	}
}
