/*
 * Reads T_PLN_MRPLOG to record how many distinct computations ran, over how many calendar days,
 * and the rounded-up daily average, storing all three on the shared analysis data.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.Core.MFG.EntityHelper;
using System;

namespace IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis.AnalysisPolicy
{
	/// <summary>
	/// MRP计算数据分析策略 MRP日志信息分析
	/// </summary>
	public class MrpLogInfoAnalysisPolicy : AbstractAnalysisPolicy
	{
		/// <summary>
		/// 分析
		/// </summary>
		public override void Analysis()
		{
			base.Analysis();
			this.GetMrpAllCalCount();
		}

		/// <summary>
		/// 获取mrp计算总次数及计算天数
		/// </summary>
		private void GetMrpAllCalCount()
		{
			string sql = " SELECT COUNT(DISTINCT FCOMPUTEID) FCOUNT FROM T_PLN_MRPLOG ";
			long num = DBUtils.ExecuteScalar<long>(this.Context, sql, 0L, new SqlParam[0]);
			// No logged computation means there is nothing to analyse, so the shared break flag is
			// set and no counts are written.
			if (num==0L)
			{
				this.AnalysisDataContext.BreakAnalysis = true;
				return;
			}
			sql = " SELECT DATEDIFF(D, MIN(FCREATEDATE), MAX(FCREATEDATE)) AS FDAYS FROM T_PLN_MRPLOG ";
			// DATEDIFF counts day boundaries, so 1 is added to include both ends: logs on a single
			// day give 1, and logs from the 1st to the 10th give 10.
			long calDayCount = DBUtils.ExecuteScalar<long>(this.Context, sql, 0L, new SqlParam[0]) + 1L;
			calDayCount=calDayCount==0L ? 1L : calDayCount;
			// For example, 25 computations over 10 days give 2.5, rounded up to 3.
			decimal d = Math.Ceiling((decimal)num / (decimal)calDayCount);
			this.AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("AllCalCount", num);
			this.AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("CalDayCount", calDayCount);
			this.AnalysisDataContext.MRPCalDataAnalysisData.SetDynamicObjectItemValue("PerDayCalCount", d);
		}
	}
}
