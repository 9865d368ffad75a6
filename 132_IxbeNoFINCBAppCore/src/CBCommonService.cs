// Assembly IxbeNo.FIN.CB.App.Core: the cost (CB) application services 051's reports use —
// CBCommonService (ICBCommonService of IxbeNo.FIN.CB.Contracts; also made directly: AbstractHSRelatedRpt.cs:900,
// CompletionQtyRpt.cs:229, StockInCostDetailRpt.cs:673), StartEnableCBService (IStartEnableCB) and CBServiceForHS
// (IxbeNo.FIN.Contracts.ICBServiceForHS). Cost-centre children: T_CB_COSTCENTER.FPARENTID (chosen, no evidence).
// Unit rates: T_BD_UNITCONVERTRATE (FMATERIALID, FCURRENTUNITID, FDESTUNITID, FCONVERTNUMERATOR, FCONVERTDENOMINATOR;
// a quantity in the current unit times numerator / denominator is the quantity in the destination unit, as 058 reads it;
// a material's own rate first, then the general one with FMATERIALID = 0).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Contracts;
using IxbeNo.FIN.Contracts;

namespace IxbeNo.FIN.CB.App.Core
{
    public class CBCommonService : ICBCommonService
    {
        /// <summary>Whether suppliers are base data shared by all orgs.</summary>
        public bool IsBaseDataShare(Context ctx)
        {
            return CommonFunction.IsBaseDataShare(ctx, "BD_Supplier");
        }

        public long[] GetCostCenterIdsIncludeChilds(Context ctx, string startCostCenterNumber, string endCostCenterNumber)
        {
            List<SqlParam> paras = new List<SqlParam>();
            string where = " WHERE 1=1";
            if (!string.IsNullOrWhiteSpace(startCostCenterNumber))
            {
                where += " AND FNUMBER >= @Start";
                paras.Add(new SqlParam("@Start", KDDbType.String, startCostCenterNumber));
            }
            if (!string.IsNullOrWhiteSpace(endCostCenterNumber))
            {
                where += " AND FNUMBER <= @End";
                paras.Add(new SqlParam("@End", KDDbType.String, endCostCenterNumber));
            }
            HashSet<long> ids = new HashSet<long>(DBUtils.ExecuteDynamicObject(ctx, "SELECT FCOSTCENTERID FROM T_CB_COSTCENTER" + where, null, null,
                CommandType.Text, paras.ToArray()).Select(r => Convert.ToInt64(r["FCOSTCENTERID"])));
            List<KeyValuePair<long, long>> parents = DBUtils.ExecuteDynamicObject(ctx, "SELECT FCOSTCENTERID, FPARENTID FROM T_CB_COSTCENTER WHERE FPARENTID > 0")
                .Select(r => new KeyValuePair<long, long>(Convert.ToInt64(r["FCOSTCENTERID"]), Convert.ToInt64(r["FPARENTID"]))).ToList();
            bool added = true;
            while (added)
            {
                added = false;
                foreach (KeyValuePair<long, long> child in parents)
                {
                    if (ids.Contains(child.Value) && ids.Add(child.Key))
                    {
                        added = true;
                    }
                }
            }
            return ids.OrderBy(id => id).ToArray();
        }

        /// <summary>
        /// Converts each row's quantity between its two units, rounded to the row's precision: with toDestination the quantity
        /// is taken in the source unit and written in the destination unit, otherwise the other way round. Rows whose units
        /// are equal or have no rate keep their quantity.
        /// </summary>
        public void UpdateQtyByUnit(Context ctx, string tableName, string keyField, string materialField, string srcUnitField, string dstUnitField,
            string qtyField, string precisionField, bool toDestination)
        {
            DynamicObjectCollection rows = DBUtils.ExecuteDynamicObject(ctx, string.Format("SELECT {0} AS FKEY, {1} AS FMATERIALID, {2} AS FSRCUNIT, {3} AS FDSTUNIT, {4} AS FQTY, {5} AS FPRECISION FROM {6}",
                keyField, materialField, srcUnitField, dstUnitField, qtyField, precisionField, tableName));
            if (rows.Count == 0)
            {
                return;
            }
            Dictionary<string, decimal> rates = new Dictionary<string, decimal>();
            foreach (DynamicObject rate in DBUtils.ExecuteDynamicObject(ctx,
                "SELECT FMATERIALID, FCURRENTUNITID, FDESTUNITID, FCONVERTNUMERATOR, FCONVERTDENOMINATOR FROM T_BD_UNITCONVERTRATE WHERE FCONVERTNUMERATOR > 0 AND FCONVERTDENOMINATOR > 0"))
            {
                decimal value = Convert.ToDecimal(rate["FCONVERTNUMERATOR"]) / Convert.ToDecimal(rate["FCONVERTDENOMINATOR"]);
                long material = Convert.ToInt64(rate["FMATERIALID"]);
                long from = Convert.ToInt64(rate["FCURRENTUNITID"]);
                long to = Convert.ToInt64(rate["FDESTUNITID"]);
                rates[material + "|" + from + "|" + to] = value;
                string reverse = material + "|" + to + "|" + from;
                if (!rates.ContainsKey(reverse))
                {
                    rates[reverse] = 1m / value;
                }
            }
            List<SqlObject> updates = new List<SqlObject>();
            foreach (DynamicObject row in rows)
            {
                long material = Convert.ToInt64(row["FMATERIALID"]);
                long from = Convert.ToInt64(toDestination ? row["FSRCUNIT"] : row["FDSTUNIT"]);
                long to = Convert.ToInt64(toDestination ? row["FDSTUNIT"] : row["FSRCUNIT"]);
                decimal rate;
                if (from == to || !(rates.TryGetValue(material + "|" + from + "|" + to, out rate) || rates.TryGetValue("0|" + from + "|" + to, out rate)))
                {
                    continue;
                }
                int precision = row["FPRECISION"] == null || row["FPRECISION"] is DBNull ? 10 : Convert.ToInt32(row["FPRECISION"]);
                decimal qty = Math.Round(Convert.ToDecimal(row["FQTY"]) * rate, Math.Max(0, Math.Min(precision, 28)), MidpointRounding.AwayFromZero);
                updates.Add(new SqlObject(string.Format("UPDATE {0} SET {1} = @Qty WHERE {2} = @Key", tableName, qtyField, keyField),
                    new List<SqlParam> { new SqlParam("@Qty", KDDbType.Decimal, qty), new SqlParam("@Key", KDDbType.Int64, Convert.ToInt64(row["FKEY"])) }));
            }
            if (updates.Count > 0)
            {
                DBUtils.ExecuteBatch(ctx, updates);
            }
        }
    }

    /// <summary>The cost system's start/enable settings (IStartEnableCB).</summary>
    public class StartEnableCBService : IStartEnableCB
    {
        public bool CheckEnableActivityCost(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId)
        {
            return CBAppCommFunction.GetActivityCostYesNo(ctx, acctSystemId, acctOrgId, acctPolicyId);
        }
    }

    /// <summary>The cost services offered to inventory costing (IxbeNo.FIN.Contracts.ICBServiceForHS).</summary>
    public class CBServiceForHS : ICBServiceForHS
    {
        public bool CheckEnableActivityCost(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId)
        {
            return CBAppCommFunction.GetActivityCostYesNo(ctx, acctSystemId, acctOrgId, acctPolicyId);
        }
    }
}
