// Part 121: the last IxbeNo.FIN.App.Core members 051's cost reports call — the cost-item match
// set of an accounting org (CostCalBillRpt.Headers.cs:270, SFCCostCalBillRpt.cs:264), the id work tables of ComFuncFINOthers
// (ProductPerRealCostDiffRpt.cs:392,460), the log sub-systems and the cost detail line types the reports name unqualified.
// No file of the tree shows where the match set is kept: it is read from T_CB_COSTITEMMATCHSET (FACCTORGID, FCOSTITEMID,
// FCOSTCENTERATTR = CostCenterBizType, FEXPENSETYPE = ExpenseType; chosen names) and is empty while that table is absent.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.CostItemMatchSet;

namespace IxbeNo.FIN.App.Core
{
    public static partial class CommonFunction
    {
        /// <summary>The cost-item match set of the accounting org: each cost item with its cost-centre attribute and collection type.</summary>
        public static List<CostItemMatchSetForCB> GetCostItemMatchSetForCB(Context ctx, long acctOrgId)
        {
            List<CostItemMatchSetForCB> result = new List<CostItemMatchSetForCB>();
            if (!DBUtils.IsExistTable(ctx, "T_CB_COSTITEMMATCHSET"))
            {
                return result;
            }
            foreach (DynamicObject row in Rows(ctx, "SELECT FCOSTITEMID, FCOSTCENTERATTR, FEXPENSETYPE FROM T_CB_COSTITEMMATCHSET WHERE FACCTORGID = @OrgId ORDER BY FCOSTITEMID",
                LongParam("@OrgId", acctOrgId)))
            {
                result.Add(new CostItemMatchSetForCB
                {
                    CostItemId = Convert.ToInt64(row["FCOSTITEMID"]),
                    CostCenterAttribute = (CostCenterBizType)Convert.ToInt32(row["FCOSTCENTERATTR"]),
                    ExpenseType = (ExpenseType)Convert.ToInt32(row["FEXPENSETYPE"])
                });
            }
            return result;
        }
    }

    /// <summary>Work tables of ids that the cost reports join with NOT IN (one column FMATERIALID, as the callers read it).</summary>
    public static class ComFuncFINOthers
    {
        /// <summary>A new work table holding the ids (empty when there are none: callers then skip the filter).</summary>
        public static string GetUdtIntTempTable(Context ctx, List<long> ids)
        {
            if (ids == null || ids.Count == 0)
            {
                return string.Empty;
            }
            string table = CommonFunction.GetTempTableName(ctx);
            DBUtils.Execute(ctx, string.Format("CREATE TABLE {0} (FMATERIALID BIGINT NOT NULL DEFAULT 0)", table));
            DataTable data = new DataTable(table);
            data.Columns.Add("FMATERIALID", typeof(long));
            foreach (long id in ids.Distinct())
            {
                data.Rows.Add(id);
            }
            DBUtils.BulkInserts(ctx, data);
            return table;
        }

        /// <summary>Drops a table made by GetUdtIntTempTable (nothing for an empty name).</summary>
        public static void ClearUdtIntTempTable(Context ctx, string tableName)
        {
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                CommonFunction.DropTempTable(ctx, tableName, true);
            }
        }
    }

    /// <summary>Sub-systems under which the cost reports write the platform log (the name is the log's text).</summary>
    public enum LogSubSystem
    {
        GeneralLedger = 1,
        CB,
        CbFin
    }

    /// <summary>
    /// The line types of the product cost restore work table (FLINEDATATYPE). The report itself marks restored consumption
    /// with FNeedRestore = 1 AND FLINEDATATYPE = 20 (ProductRestoreCostDiffRpt.RestoreFromCalData.cs:351) where it otherwise names CurrOut, and
    /// numbers its lines 10/20/30/40 (CBCA_CalLineType); the other three follow that numbering (chosen).
    /// </summary>
    public enum CostDetailDataType
    {
        CurrMaterialEnterStock = 10,
        CurrOut = 20,
        BalReStore = 30,
        OutCost = 40
    }
}
