/*
 * Computes sales cost for invoices through matching-log records rather than document links.
 * GetBusinessBill sums open quantities from T_AR_BILLINGMATCHLOGENTRY per invoice row and target
 * entry, and ConvertToCDB turns those rows into CostDataBusiness objects. GetOutStockByFin72 loads
 * CostData for the target entries and merges it per bill, after which GetCost runs GetIsWholeBill,
 * GetCostDataFromHS and SaveCostData and returns ReturnData. Unlike GrabByFin71, the constructor
 * clears nothing and zero-quantity rows get no ParentRow0ZF sign.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.Object.IV;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    /// <summary>
    /// 场景72：销售发票引用销售出库单（匹配）
    /// </summary>
    public class GrabByFin72 : Grab
    {
        /// <summary>
        /// Only hands the context, the bill info and flag 1 to the base; no entries are cleared
        /// here.
        /// </summary>
        public GrabByFin72(Context ctx, List<long> lstBillID, Dictionary<long, List<DynamicObject>> dctBillInfo)
            : base(ctx, dctBillInfo, 1)
        {

        }
        /// <summary>
        /// 取数
        /// </summary>
        public override Dictionary<long, Dictionary<long, GetCostResult>> GetCost()
        {
            // Only a BillInfo that exists but is empty returns ReturnData early.
            if (this.BillInfo != null && BillInfo.Count <= 0)
            {
                return this.ReturnData;
            }
            List<CostData> lstData = this.GetOutStockByFin72();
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

        private List<CostData> GetOutStockByFin72()
        {
            //获取销售发票
            List<CostDataBusiness> lstBusiness = this.GetBusinessBill();
            // Target entry IDs from the match log are deduplicated before loading.
            List<long> lstEntry = lstBusiness.Select(p => p.FSrcEntryID).Distinct().ToList();
            List<CostData> lstData = GetOutStock(lstEntry);
            SetMsgType3(lstBusiness, lstData);
            List<CostData> lstNewCost = new List<CostData>();
            Dictionary<long, List<CostDataBusiness>> dctBill = lstBusiness.GroupBy(x => x.FID).ToDictionary(x => x.Key, y => y.ToList());
            // Bills that have log rows are merged with the cost rows for their target entries;
            // bills without any log rows have their results at MsgType 0 set to 3.
            foreach (long id in this.BillID)
            {
                List<CostData> lstTempCost;
                if (dctBill.ContainsKey(id))
                {
                    List<CostDataBusiness> bus = dctBill[id];
                    // Keeps the cost rows whose FEntryID is one of this bill's target entries, so
                    // a bill matched to entries 700 and 701 takes only those two cost rows.
                    lstTempCost = lstData.Where(p => bus.Select(q => q.FSrcEntryID).ToList().Contains(p.FEntryID)).ToList();
                    lstNewCost.AddRange(GetOutStockUnionOutAndBus(bus, lstTempCost));
                }
                else
                {
                    if (this.ReturnData.ContainsKey(id))
                    {
                        foreach (var r in this.ReturnData[id])
                        {
                            if (r.Value.MsgType == 0)
                            {
                                r.Value.MsgType = 3;
                            }
                        }
                    }
                }
            }
            return lstNewCost;
        }

        /// <summary>
        /// 获取财务相关信息
        /// </summary>
        /// <returns></returns>
        private List<CostDataBusiness> GetBusinessBill()
        {
            List<CostDataBusiness> lstBill = new List<CostDataBusiness>();
            if (this.BillEntryID != null && this.BillEntryID.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                List<SqlParam> lstParams = new List<SqlParam>();
                // Each log row maps the invoice bill and row to FID and FEntryID, and its
                // FTARGETENTRYID to FSrcEntryID. Grouping sums FCUROPENQTY, so two log rows of 3
                // and 2 for the same invoice row, org and target entry give one row with
                // FBASICUNITQTY 5.
                sb.AppendFormat("select t1.fsrcbillID as FID,t1.fsrcrowid as FEntryID,t1.fsettleorgId,t1.FTARGETENTRYID as FSrcEntryID," +
                    "sum(t1.FCUROPENQTY) as FBASICUNITQTY ");
                sb.AppendFormat("from T_AR_BILLINGMATCHLOGENTRY t1 ");
                sb.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t1.fsrcrowid=tid.FID ", this.BillEntryID.Count);
                // Only log rows whose FSOURCEFROMID is AR_receivable are counted.
                sb.AppendFormat("where t1.FSOURCEFROMID='{0}' ", "AR_receivable");
                sb.AppendFormat("group by t1.fsrcbillID,t1.fsrcrowid,t1.fsettleorgId,t1.FTARGETENTRYID ");
                lstParams = new List<SqlParam>();
                lstParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, this.BillEntryID.ToArray()));

                DynamicObjectCollection dyDocData = DBUtils.ExecuteDynamicObject(this.Ctx, sb.ToString(), null, null, System.Data.CommandType.Text, lstParams.ToArray());
                //存储基于财务核算匹配记录数据
                ConvertToCDB(lstBill, dyDocData);
            }
            return lstBill;
        }

        /// <summary>
        /// Appends to the caller's list instead of returning a new one; a null list, or a null or
        /// empty result, leaves it unchanged.
        /// </summary>
        private void ConvertToCDB(List<CostDataBusiness> lstCDB, DynamicObjectCollection docData)
        {
            if (lstCDB != null && docData != null && docData.Count > 0)
            {
                lstCDB.AddRange(
                    docData.Select(p => new CostDataBusiness()
                    {
                        FID = Convert.ToInt64(p["FID"]),
                        FEntryID = Convert.ToInt64(p["FENTRYID"]),
                        FSrcEntryID = Convert.ToInt64(p["FSrcEntryID"]),
                        FBASICUNITQTY = Convert.ToDecimal(p["FBASICUNITQTY"]),
                        FSettleOrgID = Convert.ToInt64(p["fsettleorgId"])
                    }).ToList()
                    );
            }
        }
    }
}
