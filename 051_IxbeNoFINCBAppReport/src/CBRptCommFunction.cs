/*
 * Provides static helpers for cost reports: one returns the current year and period of the
 * accounting dimension that matches a filter's book, organization and policy, and one picks which
 * of three tables a report should read for a period range. The constant class holds business type
 * codes.
 */
using System;
using System.Linq;
using IxbeNo.FIN.CB.App.Core;
using Kingdee.BOS;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.Core.Object;
using Kingdee.BOS.JSON;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 成本报表（CBReport）共用方法
    /// </summary>
    public class CBRptCommFunction : CBAppCommFunction
    {
        /// <summary>
        /// 获取当前账簿期间
        /// </summary>
        public static int GetCurrentAccountPeriod(Context ctx, ExpenseFilterInfo filterCondition)
        {
            var dimesionList = IxbeNo.FIN.App.Core.CommonFunction.GetAllMatchCalDimesion(ctx, "HS", string.Empty, null);
            var dimesion = dimesionList.Where(o => o.AcctSystemId == filterCondition.AcntSystemId &&
                o.AcctOrgId == filterCondition.AcntOrgId &&
                o.AcctPolicyId == filterCondition.AcntPolicyId)
                .FirstOrDefault();

            // Packs year and period into one sortable integer: year * 100 + period, so period 7 of
            // year Y gives Y07.
            return dimesion.CurYear * 100 + dimesion.CurPeriod;
        }

        /// <summary>
        /// 历史表转换
        /// </summary>
        /// <param name="startPeriod"></param>
        /// <param name="endPeriod"></param>
        /// <param name="tables"></param>
        /// <returns></returns>
        public static string ExchangeHistoryTable(Context ctx, long acctSysId, long acctOrgId, long acctPolicyId,
            YearPeriod startPeriod, YearPeriod endPeriod, Tuple<string, string, string> tables)
        {
            // Picks Item1 for a single period equal to the book's current one, Item2 for any other
            // single period or when the current period cannot be read, and Item3 for a range of
            // periods.
            var isCurPeriod = startPeriod.Period == endPeriod.Period && startPeriod.Year == endPeriod.Year;//开始=结束期间

            //获取账簿当前会计年期
            JSONObject obj = IxbeNo.FIN.App.Core.CommonFunction.GetSystemCurYearPeriod(ctx, acctSysId, acctOrgId, acctPolicyId, "HS");
            // Checked before the range test, so even a multi-period range gets Item2 when the
            // current period is unavailable.
            if (obj == null)
                return tables.Item2;
            int acctYear = Convert.ToInt32(obj["CurYear"]);
            int acctPeriod = Convert.ToInt32(obj["CurPeriod"]);
            if (isCurPeriod)
            {
                return (startPeriod.Year == acctYear && startPeriod.Period == acctPeriod) ? tables.Item1 : tables.Item2;

            }
            else
            {
                return tables.Item3;
            }
        }
    }

    /// <summary>
    /// 成本报表（CBReport） 常量定义
    /// </summary>
    public class CBRptCommConst
    {
        #region 采购业务类型标识
        /// <summary>
        /// The code "WW" is shared by this and the two constants below.
        /// </summary>
        [Obsolete("暂时无用")]
        public const string PurBizType_WW = "WW";
        #endregion

        #region 生产入库类型业务标识
        public const string InStockBizType_WW = "WW";
        #endregion
        #region 生产退货类型
        public const string MRBBizType_WW = "WW";
        public const string MRB_MRMODE_CUT = "B";
        #endregion
    }
}
