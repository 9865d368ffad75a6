// IxbeNo.FIN.HS.Common: enums and small helpers of the stock-costing forms (053's callers), in the namespace they import.
// Numbers without evidence in the tree are said so at each enum; names are what the callers compare or print.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.HS.Common.BusinessEntity;

namespace IxbeNo.FIN.HS.Common.Core
{
    /// <summary>The other-stock bills of the other-stock cost calculation; the name is the bill's form id (callers look for it in a filter string).</summary>
    public enum OtherStockBillType
    {
        STK_StockConvert = 1,
        STK_StatusConvert = 2,
        STK_LOTADJUST = 3,
        STK_AssembledApp = 4,
        STK_DisAssembledApp = 5
    }

    /// <summary>The kind of a scheduled accounting run (combo FACCTGTYPE of HS_ScheduledAcctg): outbound-stock accounting or cost calculation. Numbers: no evidence.</summary>
    public enum ScheduledAcctgType
    {
        OutStockAcctg = 1,
        CostCal = 2
    }

    /// <summary>State of a costing history-table split, as its log row keeps it. Numbers: no evidence.</summary>
    public enum SpliteStateEnum
    {
        InProgress = 0,
        Success = 1,
        Fail = 2
    }

    /// <summary>The transfer direction codes of the stock bills' FTRANSFERDIRECT (058 writes 'GENERAL' / 'RETURN').</summary>
    public static class TransferDirect
    {
        public const string Normal = "GENERAL";
        public const string Return = "RETURN";
    }

    /// <summary>The range group of a valuation-method change (FRANGEGroup): by the material's ERP class, or another grouping (2 = rows entered by hand). ERPClss = 1: no evidence beyond group 2 being the manual one.</summary>
    public enum ValuationRangeGroup
    {
        ERPClss = 1,
        Material = 2
    }

    /// <summary>Status of a sent costing service in the platform's schedule list (T_BAS_SCHEDULEINFO.FSTATUS): limited = sent and not yet run
    /// (031 ScheduleStatus.Ready), Finished = run to its end (ScheduleStatus.Stop).</summary>
    public enum EnumStatus
    {
        limited = 0,
        Finished = 3
    }

    /// <summary>Fee helpers of the outsourcing in-stock forms.</summary>
    public static class HSCommonFunction
    {
        /// <summary>
        /// Splits a line's fees (ExpenseAmount, item -> amount) into its material and processing lists, the inverse of the form's
        /// UpdateExpenseList: the material cost stands under the material expense item, the rest of each item is processing fee.
        /// Without itemised expenses (isCalExp false) both lists hold one item, the material expense item. For the export
        /// (isExport) items whose processing part is zero are left out of the processing list.
        /// </summary>
        public static void GetMaterialCostListFromExpenseData(OutSrcInStockCalObject fee, bool isCalExp, long materialCostId, bool isExport = false)
        {
            if (fee == null)
            {
                return;
            }
            fee.MaterialAmountList = new Dictionary<long, decimal>();
            fee.ProcessAmountList = new Dictionary<long, decimal>();
            if (fee.ExpenseAmount == null || fee.ExpenseAmount.Count == 0)
            {
                return;
            }
            if (!isCalExp)
            {
                decimal total = fee.ExpenseAmount.Values.Sum(v => v.Item1);
                fee.MaterialAmountList[materialCostId] = fee.MaterialCost;
                fee.ProcessAmountList[materialCostId] = total - fee.MaterialCost;
                return;
            }
            foreach (KeyValuePair<long, Tuple<decimal, string, string>> item in fee.ExpenseAmount)
            {
                decimal material = item.Key == materialCostId ? fee.MaterialCost : 0m;
                if (material != 0m)
                {
                    fee.MaterialAmountList[item.Key] = material;
                }
                decimal process = item.Value.Item1 - material;
                if (process != 0m || !isExport)
                {
                    fee.ProcessAmountList[item.Key] = process;
                }
            }
            if (!fee.MaterialAmountList.ContainsKey(materialCostId) && fee.MaterialCost != 0m)
            {
                fee.MaterialAmountList[materialCostId] = fee.MaterialCost;
            }
        }
    }

    /// <summary>Row helpers of the other-stock cost calculation (OtherStockCal / OtherStockCalListEdit).</summary>
    public class OtherStockCalCommon
    {
        /// <summary>The rows ordered by the system parameter's field (default FBILLNO), then by entry id; a field the rows lack keeps the given order.</summary>
        public List<DynamicObject> OrderByDatas(DynamicObjectCollection data, string orderByField)
        {
            if (data == null)
            {
                return new List<DynamicObject>();
            }
            List<DynamicObject> rows = data.ToList();
            if (string.IsNullOrWhiteSpace(orderByField) || rows.Count == 0 || !rows[0].DynamicObjectType.Properties.ContainsKey(orderByField))
            {
                return rows;
            }
            string entryKey = rows[0].DynamicObjectType.Properties.ContainsKey("FENTRYID") ? "FENTRYID" : null;
            IOrderedEnumerable<DynamicObject> ordered = rows.OrderBy(r => r[orderByField] == null ? string.Empty : Convert.ToString(r[orderByField]), StringComparer.Ordinal);
            if (entryKey != null)
            {
                ordered = ordered.ThenBy(r => r[entryKey] == null ? 0L : Convert.ToInt64(r[entryKey]));
            }
            return ordered.ToList();
        }

        /// <summary>
        /// The weight-coefficient conversion of the rows (lot adjustments apart): done by the costing application server, which stands
        /// in no part of this tree; refuses.
        /// </summary>
        public List<JSONObject> GetResult(List<DynamicObject> rows, bool isLotAdjust)
        {
            throw new Kingdee.BOS.KDBusinessException("HS.AppServer", string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("存货核算应用服务“{0}”未部署，无法执行。", "143000000000001", Kingdee.BOS.Resource.SubSystemType.FIN), "OtherStockCalService.GetResult"));
        }
    }
}
