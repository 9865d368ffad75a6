/*
 * Finds the physical tables behind split financial data by handing the work to
 * IFINSplitTableService, fetched from ServiceFactory on every call. Callers pass accounting-book
 * periods as rows carrying FYEAR, FPERIOD, FACCTSYSTEMID, FSTOCKORGID and FACCTPOLICYID, which
 * become a (year, period) tuple and three ids. The batch overload returns either the plain source
 * name or a parenthesized UNION ALL subquery usable where a table name goes in FROM.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.BD.Contracts;
using System;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report
{
	/// <summary>
	/// 业务查询分表动态取数
	/// </summary>
	public class FINSplitTableCommon
	{
		/// <summary>
		/// 传入唯一的账簿期间获取数据表，用于取某个期间的数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="sourceTableName">原始表</param>
		/// <param name="StkOrgAcctPeriod">帐薄期间，包含年，期间，核算体系，组织，会计政策</param>
		/// <param name="isEnd">isEnd</param>
		/// <returns></returns>
		public static string GetOnlyTargetTable(Context ctx, string sourceTableName, DynamicObject StkOrgAcctPeriod, bool? isEnd = default(bool?))
		{
			var service = ServiceFactory.GetService<IFINSplitTableService>(ctx);
			var year = Convert.ToInt32(StkOrgAcctPeriod["FYEAR"]);
			var period = Convert.ToInt32(StkOrgAcctPeriod["FPERIOD"]);
			// Year and period are packed as (year, period), so FPERIOD 3 in year y gives (y, 3),
			// and passed as the start period along with the system, organisation and policy ids.
			Tuple<int, int> startPeriod = new Tuple<int, int>(year, period);
            var acctSysId = Convert.ToInt64(StkOrgAcctPeriod["FACCTSYSTEMID"]);
            var stockId = Convert.ToInt64(StkOrgAcctPeriod["FSTOCKORGID"]);
            var acctPolicyId = Convert.ToInt64(StkOrgAcctPeriod["FACCTPOLICYID"]);
			return service.GetOnlyTargetTable(ctx, sourceTableName, acctSysId, stockId, acctPolicyId, startPeriod, isEnd);
		}

		/// <summary>
        /// 批量取账簿期间对应的数据表
        /// </summary>
        /// <param name="ctx">业务上下文</param>
        /// <param name="sourceTableName">原始表名</param>
        /// <param name="StkOrgAcctPeriods">帐薄期间，包含年，期间，组织</param>
        /// <param name="isEnd">isEnd</param>
        /// <returns>原始表名，或多个表 union all 组成的子查询</returns>
        public static string GetTargetSqlString(Context ctx, string sourceTableName, DynamicObjectCollection StkOrgAcctPeriods, bool? isEnd = default(bool?), List<string> selectColumn = null)
        {
            var service = ServiceFactory.GetService<IFINSplitTableService>(ctx);

            List<string> lstSplitTable = new List<string>();
            foreach (var period in StkOrgAcctPeriods)
            {
                var year = Convert.ToInt32(period["FYEAR"]);
                var month = Convert.ToInt32(period["FPERIOD"]);
                Tuple<int, int> startPeriod = new Tuple<int, int>(year, month);
                var acctSysId = Convert.ToInt64(period["FACCTSYSTEMID"]);
                var stockId = Convert.ToInt64(period["FSTOCKORGID"]);
                var acctPolicyId = Convert.ToInt64(period["FACCTPOLICYID"]);
                // Each period row is resolved on its own, and several periods can map to the same
                // physical table, so results are collected before any SQL is built.
                string splitTable = service.GetOnlyTargetTable(ctx, sourceTableName, acctSysId, stockId, acctPolicyId, startPeriod, isEnd);
                // Keeps each table once, in first-seen order, and drops null or empty results so
                // they never reach the generated SQL.
                if (!lstSplitTable.Exists(m => m == splitTable) && !String.IsNullOrEmpty(splitTable))
                {
                    lstSplitTable.Add(splitTable);
                }
            }
            // With nothing resolved, or with the only resolved table being the source itself,
            // there is no split and the bare name is returned. A single resolved table that
            // differs from the source is still wrapped as a subquery below.
            if (lstSplitTable.Count == 0 || (lstSplitTable.Count == 1 && lstSplitTable[0] == sourceTableName))
            {
                return sourceTableName;
            }
            else
            {
                StringBuilder sbSql = new StringBuilder();
                string strSelectCol = "*";
                // A null or empty column list falls back to *, and the same list is used in every
                // branch so the UNION ALL parts line up.
                if (selectColumn != null && selectColumn.Count > 0)
                {
                    strSelectCol = String.Join(",", selectColumn);
                }
                
                for (int i = 0; i < lstSplitTable.Count; i++)
                {
                    if (i == 0)
                    {
                        sbSql.AppendFormat(" ( select {0} from {1} ", strSelectCol, lstSplitTable[i]);
                    }
                    else
                    {
                        sbSql.AppendFormat(" union all select {0} from {1} ", strSelectCol, lstSplitTable[i]);
                    }

                    // The closing parenthesis follows the last table, so tables A and B yield (
                    // select * from A  union all select * from B  ) with no alias of its own.
                    if (i == lstSplitTable.Count - 1)
                    {
                        sbSql.AppendFormat(" ) ");
                    }
                }
                return sbSql.ToString();
            }
        }

        /// <summary>
        /// 传入一段期间的账簿期间获取数据表用于取一段期间的数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sourceTableName">所取的原始表</param>
        /// <param name="startPeriod">开始期间</param>
        /// <param name="endPeriod">结束期间</param>
        /// <returns></returns>
        public static string GetTargetSqlString(Context ctx, string sourceTableName, long acctgSysId, long acctgOrgId, long acctgPolicyId, Tuple<int, int> startPeriod, Tuple<int, int> endPeriod, bool? isEnd = default(bool?), List<string> selectColumn = null, string whereStr = null)
        {
            var service = ServiceFactory.GetService<IFINSplitTableService>(ctx);
            // The range overload leaves all table resolution, including the optional column list
            // and where text, to the service.
            return service.GetTargetSqlString(ctx, sourceTableName, acctgSysId, acctgOrgId, acctgPolicyId, startPeriod, endPeriod, isEnd, selectColumn, whereStr);
        }

		public static bool EnableSplitTable(Context ctx)
		{
			var service = ServiceFactory.GetService<IFINSplitTableService>(ctx);
			return service.EnableSplitTable(ctx);
		}
	}
}
