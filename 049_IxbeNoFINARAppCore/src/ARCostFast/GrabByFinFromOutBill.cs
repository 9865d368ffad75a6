/*
 * Computes sales cost straight from the outbound entries listed in BillInfo, with no link or
 * match-log lookup. Every FEntryID in BillInfo is passed to GetOutStock, and only the CostData
 * rows with FIsRevit set go on to GetIsWholeBill, GetCostDataFromHS and SaveCostData, whose
 * results fill ReturnData.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.Core.Object.IV;

namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    /// <summary>
    /// 场景：销售发票根据出库单财务核算取销售成本
    /// </summary>
    public class GrabByFinFromOutBill : Grab
    {
        /// <summary>
        /// Only passes the context, the bill info and flag 1 to the base.
        /// </summary>
        public GrabByFinFromOutBill(Context ctx, List<long> lstBillID, Dictionary<long, List<DynamicObject>> dctBillInfo)
            : base(ctx, dctBillInfo, 1)
        {

        }
        /// <summary>
        /// 取数
        /// </summary>
        public override Dictionary<long, Dictionary<long, GetCostResult>> GetCost()
        {
            if (this.BillInfo != null && BillInfo.Count <= 0)
            {
                return this.ReturnData;
            }
            List<CostData> lstData = this.GetOutStockByFinThrough();
            if (lstData == null || !lstData.Any())
            {
                return this.ReturnData;
            }

            //成本计算
            this.GetIsWholeBill(lstData);
            List<IVCostParamsObject> lstCostData = this.GetCostDataFromHS(lstData);
            this.SaveCostData(lstCostData, lstData, 1);
            return this.ReturnData;
        }

        private List<CostData> GetOutStockByFinThrough()
        {
            List<long> lstOutEntry = new List<long>();
            // Rows are taken whatever their open status, and entry IDs repeated across bills are
            // removed before loading.
            foreach (var info in this.BillInfo)
            {
                lstOutEntry.AddRange(info.Value.Select(p => Convert.ToInt64(p["FEntryID"])).ToList());
            }
            List<CostData> lstData = GetOutStock(lstOutEntry.Distinct().ToList());
            // Rows with FIsRevit false are dropped, so when none is set GetCost returns ReturnData
            // without any costing.
            List<CostData> lstReturn = lstData.Where(p => p.FIsRevit).ToList();
            return lstReturn;
        }
    }
}
