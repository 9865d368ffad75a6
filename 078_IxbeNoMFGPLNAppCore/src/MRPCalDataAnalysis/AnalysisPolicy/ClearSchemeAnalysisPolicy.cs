/*
 * Derives a log clean-up plan from counts and sizes already stored on the shared analysis data
 * object, and writes the results back to it as ReserveCalCount, PerDeleteCalCount,
 * ReserveDataSpace and GainDataSpace.
 */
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
			// Each input is read with 0 as its fallback; AllCalCount and CalDayCount are written
			// by the log policy, which is registered with the lower Seq 10.
			long allCalCount = this.AnalysisDataContext.MRPCalDataAnalysisData.GetDynamicValue("AllCalCount", 0L);
			long calDayCount = this.AnalysisDataContext.MRPCalDataAnalysisData.GetDynamicValue("CalDayCount", 0L);
			decimal allDataSpace = this.AnalysisDataContext.MRPCalDataAnalysisData.GetDynamicValue("AllDataSpace", 0m);
			decimal perCountDataSpace = this.AnalysisDataContext.MRPCalDataAnalysisData.GetDynamicValue("PerCountDataSpace", 0m);
			// Keeps a tenth of all computations, clamped to 1..30: 5 gives 0, raised to 1; 250
			// gives 25; 900 gives 90, capped at 30.
			long reserveCalCount = allCalCount / 10L;
			reserveCalCount = reserveCalCount < 1L ? 1L : reserveCalCount;
			reserveCalCount = reserveCalCount > 30L ? 30L : reserveCalCount;
			this.AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("ReserveCalCount", reserveCalCount);
			// Batches are a third of the day span, clamped to 1..30, so 45 days give 15.
			long deleteBatchCount = calDayCount / 3L;
			deleteBatchCount = deleteBatchCount < 1L ? 1L : deleteBatchCount;
			deleteBatchCount = deleteBatchCount > 30L ? 30L : deleteBatchCount;
			long deleteCalCount = allCalCount - reserveCalCount;
			// Rounded up so the batches cover every deletable run: 250 runs keep 25, and 225 over
			// 15 batches gives 15 per batch; 226 would give 16.
			long perDeleteCalCount = (long)Math.Ceiling((decimal)deleteCalCount / deleteBatchCount);
			this.AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("PerDeleteCalCount", perDeleteCalCount);
			// Rounds with the shared precision, which is 2 unless changed.
			decimal reserveDataSpace = MathUtil.Round(perCountDataSpace * reserveCalCount, this.Precision(), default(RoundMode));
			this.AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("ReserveDataSpace", reserveDataSpace);
			decimal gainDataSpace = allDataSpace - reserveDataSpace;
			this.AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("GainDataSpace", gainDataSpace);
		}
	}
}
