/*
 * Gets cost for receivable rows from billing match log entries rather than invoice link rows, then
 * joins each match to its outbound stock entry. Unlike GrabByIV10, building an instance clears
 * nothing. GetCost runs the same sequence: collect matched rows, set whole-bill flags, look up
 * cost, save with 2, and return the inherited ReturnData. Here GetOutStockByIV builds each
 * CostData directly from the match row and its outbound entry instead of pairing per bill.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.AR.Common.BusinessEntity;
using IxbeNo.FIN.Core.Object.IV;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    public class GrabByIV10No : Grab
    {
        /// <summary>
        /// The constructor adds nothing to the base constructor, and lstBillID is not read.
        /// </summary>
        public GrabByIV10No(Context ctx, List<long> lstBillID, Dictionary<long, List<DynamicObject>> dctBillInfo) : base(ctx, dctBillInfo, 2)
        {
           
        }
        /// <summary>
        /// 获取应收单成本
        /// </summary>
        public override Dictionary<long, Dictionary<long, GetCostResult>> GetCost()
        {

            if (BillInfo != null && BillInfo.Count <= 0)
            {
                return ReturnData;
            }
            List<CostData> lstOutStockIVbill = GetOutStockByIV();
            // A null or empty matched list returns ReturnData before any cost lookup or save.
            if (lstOutStockIVbill == null || !lstOutStockIVbill.Any())
            {
                return ReturnData;
            }
            GetIsWholeBill(lstOutStockIVbill);
            var lstCostParam = GetCostDataFromHS(lstOutStockIVbill);
            SaveCostData(lstCostParam, lstOutStockIVbill, 2);
            return ReturnData;
        }
        /// <summary>
        /// 根据发票反写金额查出关联出库单
        /// </summary>
        private List<CostData> GetOutStockByIV()
        {
            List<CostDataBusiness> lstAplBus = GetBusinessBill();
            var lstEntryID = lstAplBus.Select(p => p.FSrcEntryID).Distinct().ToList();
            var lstOutBill = GetOutStock(lstEntryID);
            SetMsgType3(lstAplBus, lstOutBill);
            // If several outbound rows share an FEntryID, only the first is used for lookups.
            Dictionary<long, CostData> dctOutBill = lstOutBill.GroupBy(x => x.FEntryID).ToDictionary(x => x.Key, y => y.FirstOrDefault());
            // Each match row keeps its own FID, FEntryID, quantity and settlement org. The
            // outbound fields come from the entry found by FSrcEntryID; with no match they fall
            // back to 0, empty text or 1900-01-01.
            List<CostData> lst= lstAplBus.Select(p => new CostData { FID = p.FID, 
                FEntryID = p.FEntryID, 
                FSID = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSID : 0,
                FFormID = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FFormID : string.Empty,
                FOutBillId = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBillId : 0,
                FOutBillNo = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBillNo : string.Empty,
                FSSEQ = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSSEQ : 0,
                FIsRevit = (dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSID : 0) == 0 ? false : true,
                FBASICUNITQTY = p.FBASICUNITQTY,
                SettleOrg = p.FSettleOrgID,
                FSTABLENAME = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSTABLENAME : string.Empty,
                FSrcBillDate = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSrcBillDate : new System.DateTime(1900, 1, 1),
                FOutBASICUNITQTY = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBASICUNITQTY : 0,
                FIsWholeBill = Math.Abs(p.FBASICUNITQTY) == Math.Abs(dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBASICUNITQTY : 0) ? true : false
            }).ToList();
            // Only rows with a real outbound match are returned. Bills with no match simply drop
            // out, and their MsgType is not changed here.
            return lst.Where(p => p.FIsRevit).ToList();
        }
        private List<CostDataBusiness> GetBusinessBill()
        {
            var lstAplBus = new List<CostDataBusiness>();
            if (this.BillEntryID != null && this.BillEntryID.Count > 0)
            {
                StringBuilder strSql = new StringBuilder();
                // The match log's source bill and row become FID and FEntryID, and its target
                // entry becomes FSrcEntryID. FCUROPENQTY is summed as the quantity.
                strSql.AppendFormat("select t1.fsrcbillid as FID,t1.fsrcrowid as FEntryID,t1.FSETTLEORGID,t1.FTARGETENTRYID as FSrcEntryID,sum(t1.FCUROPENQTY) as FBASICUNITQTY ");
                strSql.AppendFormat("from T_AR_BILLINGMATCHLOGENTRY t1 ");
                // The filter is on the match log's source row, not an invoice entry. The array
                // parameter and size hint work as in GrabByIV10.
                strSql.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t1.fsrcrowid=tid.FID ", this.BillEntryID.Count);
                strSql.AppendFormat("where t1.FSOURCEFROMID in ('{0}','{1}') ", "IV_SALESIC", "IV_SALESOC");
                // Rows with the same source bill, row, settlement org and target entry merge into
                // one. For example, open quantities 3 and 2 give 5.
                strSql.AppendFormat("group by t1.fsrcbillid,t1.fsrcrowid,t1.FSETTLEORGID,t1.FTARGETENTRYID ");
                List<SqlParam> lstParams = new List<SqlParam>();
                lstParams.Add(new SqlParam("@FID", KDDbType.Int64, this.BillEntryID.ToArray()));
                DynamicObjectCollection rds = DBUtils.ExecuteDynamicObject(this.Ctx, strSql.ToString(), null, null, System.Data.CommandType.Text, lstParams.ToArray());
                if (rds != null && rds.Count > 0)
                {
                    lstAplBus.AddRange(rds.Select(p =>
                            new CostDataBusiness()
                            {
                                FID = Convert.ToInt64(p["FID"]),
                                FEntryID = Convert.ToInt64(p["FENTRYID"]),
                                FSrcEntryID = Convert.ToInt64(p["FSrcEntryID"]),
                                FBASICUNITQTY = Convert.ToDecimal(p["FBASICUNITQTY"]),
                                FSettleOrgID = Convert.ToInt64(p["fsettleorgId"])
                            }).ToList());
                }
            }
            return lstAplBus;
        }
    }
}
