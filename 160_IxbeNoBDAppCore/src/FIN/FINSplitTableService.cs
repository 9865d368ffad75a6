// IxbeNo.BD.App.Core (part 160, new): the finance split tables behind 105's IFINSplitTableService, as 081's
// FINSplitTableCommon calls them. The splitting itself stands in 121's CostTableUtil (the switch STARTHSSPLITTABLE, a
// table per accounting run "{table}_{run}" of T_HS_OUTACCTG); this class hands on to it. isEnd as 121's cost-report
// base reads it: null = the whole period range, true = only its end period, false = only its start period.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using IxbeNo.BD.Contracts;
using IxbeNo.FIN.App.Core;

namespace IxbeNo.BD.App.Core.FIN
{
    public class FINSplitTableService : IFINSplitTableService
    {
        public bool EnableSplitTable(Context ctx)
        {
            return CostTableUtil.EnableSplitTable(ctx);
        }

        public string GetOnlyTargetTable(Context ctx, string sourceTableName, long acctSystemId, long acctOrgId, long acctPolicyId, Tuple<int, int> period, bool? isEnd)
        {
            return CostTableUtil.GetOnlyTargetTable(ctx, sourceTableName, acctSystemId, acctOrgId, acctPolicyId, period.Item1, period.Item2, period.Item1, period.Item2);
        }

        /// <summary>
        /// The source table when the data is not split, or when all the periods' rows stand in it; else a
        /// "( select cols from t1 [where] union all select cols from t2 [where] )" subquery over the runs' tables.
        /// </summary>
        public string GetTargetSqlString(Context ctx, string sourceTableName, long acctSystemId, long acctOrgId, long acctPolicyId, Tuple<int, int> startPeriod, Tuple<int, int> endPeriod, bool? isEnd, List<string> selectColumn, string whereStr)
        {
            if (!CostTableUtil.EnableSplitTable(ctx))
            {
                return sourceTableName;
            }
            Tuple<int, int> from = isEnd == true ? endPeriod : startPeriod;
            Tuple<int, int> to = isEnd == false ? startPeriod : endPeriod;
            List<string> tables = new List<string>();
            foreach (long acctgId in CommonFunction.GetAcctgIDList(ctx, acctSystemId, acctOrgId, acctPolicyId, from.Item1, from.Item2, to.Item1, to.Item2))
            {
                string table = CostTableUtil.GetOnlyTargetTable(ctx, sourceTableName, acctgId, TableInitStatus.OnlyFirstPeriod);
                if (!tables.Contains(table, StringComparer.OrdinalIgnoreCase))
                {
                    tables.Add(table);
                }
            }
            if (tables.Count == 0 || (tables.Count == 1 && string.Equals(tables[0], sourceTableName, StringComparison.OrdinalIgnoreCase)))
            {
                return sourceTableName;
            }
            string columns = selectColumn != null && selectColumn.Count > 0 ? string.Join(",", selectColumn) : "*";
            string where = string.IsNullOrWhiteSpace(whereStr) ? string.Empty : " WHERE " + whereStr;
            StringBuilder sql = new StringBuilder(" ( ");
            for (int i = 0; i < tables.Count; i++)
            {
                sql.AppendFormat("{0}SELECT {1} FROM {2}{3} ", i == 0 ? string.Empty : " UNION ALL ", columns, tables[i], where);
            }
            return sql.Append(") ").ToString();
        }
    }
}
