/*
 * Computes sales cost for invoice entries that were generated from other receivables, by following
 * the link table back to those source receivable entries. The constructor first clears cost info
 * for entries outside open status B or C. GetCost then asks GetBusinessBill for invoice-to-source
 * rows, loads CostData for the source entry IDs through GetOutStock, and merges each bill's rows
 * with its matching cost rows. The merged list goes through GetIsWholeBill, GetCostDataFromHS and
 * SaveCostData in that order, and the results build up in ReturnData, which GetCost returns.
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
    /// 场景71：销售发票引用销售出库单（业务）
    /// </summary>
    public class GrabByFin71 : Grab
    {
        public GrabByFin71(Context ctx, List<long> lstBillID, Dictionary<long, List<DynamicObject>> dctBillInfo)
            : base(ctx, dctBillInfo, 1)
        {
            // Entry IDs to clear are collected here: every entry whose fopenstatus is a substring
            // of "BC", such as B or C, is left out and so is never passed to
            // ClearARCostInfoByEntry.
            List<long> lstEntry = new List<long>();
            if (this.BillInfo != null && this.BillInfo.Count > 0)
            {
                foreach (var info in this.BillInfo)
                {
                    lstEntry.AddRange(info.Value.Where(p => !"BC".Contains(Convert.ToString(p["fopenstatus"]))).Select(p => Convert.ToInt64(p["FEntryID"])).ToList());
                }
            }
            this.ClearARCostInfoByEntry(lstEntry);
        }
        /// <summary>
        /// 取数
        /// </summary>
        public override Dictionary<long, Dictionary<long, GetCostResult>> GetCost()
        {
            // Only a BillInfo that exists but is empty returns early, and ReturnData is then
            // handed back as it stands.
            if (this.BillInfo != null && BillInfo.Count <= 0)
            {
                return this.ReturnData;
            }
            List<CostData> lstData = this.GetOutStockByBusiness();
            // If there are no cost rows, none of the costing calls run and ReturnData comes back
            // unchanged.
            if (lstData == null || !lstData.Any())
            {
                return this.ReturnData;
            }

            //成本计算
            this.GetIsWholeBill(lstData);
            // GetIsWholeBill runs on lstData before GetCostDataFromHS. SaveCostData then receives
            // both the computed list and lstData, with the same flag 1 that the constructor passed
            // to the base.
            List<IVCostParamsObject> lstCostData = this.GetCostDataFromHS(lstData);
            this.SaveCostData(lstCostData, lstData, 1);
            return this.ReturnData;
        }

        private List<CostData> GetOutStockByBusiness()
        {
            //获取销售发票
            List<CostDataBusiness> lstBusiness = this.GetBusinessBill();
            // Source entry IDs are deduplicated, so a source entry shared by several invoice rows
            // is loaded only once.
            List<long> lstEntry = lstBusiness.Select(p => p.FSrcEntryID).Distinct().ToList();
            List<CostData> lstData = GetOutStock(lstEntry);
            // SetMsgType3 sees the full business and cost lists before they are split up per bill.
            SetMsgType3(lstBusiness, lstData);
            List<CostData> lstNewCost = new List<CostData>();
            // Rows are grouped by invoice FID so each bill in BillID can find its own rows; a bill
            // missing from this dictionary had no linked source rows.
            Dictionary<long, List<CostDataBusiness>> dctBill = lstBusiness.GroupBy(x => x.FID).ToDictionary(x => x.Key, y => y.ToList());
            foreach (long id in this.BillID)
            {
                List<CostData> lstTempCost;
                if (dctBill.ContainsKey(id))
                {
                    List<CostDataBusiness> bus = dctBill[id];
                    // Picks the cost rows whose FEntryID equals one of this bill's FSrcEntryID
                    // values; for example, rows with FSrcEntryID 501 and 502 select only the cost
                    // rows for entries 501 and 502.
                    lstTempCost = lstData.Where(p => bus.Select(q => q.FSrcEntryID).ToList().Contains(p.FEntryID)).ToList();
                    lstNewCost.AddRange(GetOutStockUnionOutAndBus(bus, lstTempCost));
                }
                else
                {
                    // For a bill with no business rows, each ReturnData result still at MsgType 0
                    // is changed to 3, and results with any other message type are kept.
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
                // Selects invoice entries (t2) built from another receivable and joins the link
                // table to their source receivable entries (t4). Only sources whose header (t5)
                // has FSetAccountType '2' are kept. FSOURCETYPE comes from the source entry and
                // the quantity from the link row.
                sb.AppendFormat("select t4.FSOURCETYPE,t2.FID,t2.FENTRYID,t3.FSID as FSrcEntryID," +
                    "t3.FBASICUNITQTY,t1.FSETTLEORGID from T_AR_RECEIVABLE t1 ");
                sb.AppendFormat("inner join T_AR_RECEIVABLEENTRY t2 on t1.FID=t2.FID and t2.FSOURCETYPE='{0}' ", "AR_receivable");
                // The ID list is passed as an int-table parameter and split by fn_StrSplit; the
                // cardinality hint gives the optimizer the list length as the expected row count.
                sb.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t2.FEntryID=tid.FID ", this.BillEntryID.Count);
                sb.AppendFormat("inner join T_AR_RECEIVABLEENTRY_LK t3 on t2.FENTRYID=t3.FENTRYID and t3.FSTABLENAME like 't_AR_receivableEntry%' ");
                sb.AppendFormat("inner join T_AR_RECEIVABLEENTRY t4 on t4.FID=t3.FSBillID and t4.FEntryID=t3.FSID ");
                sb.AppendFormat("inner join T_AR_RECEIVABLE t5 on t4.FID=t5.FID and t5.FSetAccountType='2' ");

                List<SqlParam> lstParams = new List<SqlParam>();
                lstParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, BillEntryID.ToArray()));

                DynamicObjectCollection dyDocData = DBUtils.ExecuteDynamicObject(this.Ctx, sb.ToString(), null, null, System.Data.CommandType.Text, lstParams.ToArray());
                // A null or empty result leaves lstBill empty.
                if (dyDocData != null && dyDocData.Count > 0)
                {
                    //取出初始化销售单
                    List<long> lstOutEntry = dyDocData.Where(p => Convert.ToString(p["FSOURCETYPE"]) == "SAL_INITOUTSTOCK")
                        .Select(p => Convert.ToInt64(p["FSrcEntryID"])).Distinct().ToList();
                    // Only source entries whose own source type is SAL_INITOUTSTOCK are checked by
                    // GetIniTHEntryIds, and the lstIni it returns decides the zero-quantity sign
                    // below.
                    List<long> lstIni = GetIniTHEntryIds(lstOutEntry);
                    foreach (DynamicObject dyBill in dyDocData)
                    {
                        CostDataBusiness bill = new CostDataBusiness();
                        bill.FID = Convert.ToInt64(dyBill["FID"]);
                        bill.FEntryID = Convert.ToInt64(dyBill["FENTRYID"]);
                        bill.FSrcEntryID = Convert.ToInt64(dyBill["FSrcEntryID"]);
                        bill.FBASICUNITQTY = Convert.ToDecimal(dyBill["FBASICUNITQTY"]);
                        bill.FSettleOrgID = Convert.ToInt64(dyBill["fsettleorgId"]);
                        // A zero-quantity row gets ParentRow0ZF -1 when its source entry is in
                        // lstIni or comes from SAL_RETURNSTOCK, and 1 otherwise; a zero row from
                        // any other source type not in lstIni therefore gets 1. Rows with a
                        // nonzero quantity leave ParentRow0ZF unset.
                        if (bill.FBASICUNITQTY == 0) //特殊零数量记录Z/F
                        {
                            if (lstIni.Contains(bill.FSrcEntryID))
                            {
                                //期初的一定认为和出库单一致
                                bill.ParentRow0ZF = -1;
                            }
                            else
                            {
                                bill.ParentRow0ZF = Convert.ToString(dyBill["FSOURCETYPE"]) == "SAL_RETURNSTOCK" ? -1 : 1;
                            }
                        }
                        lstBill.Add(bill);
                    }
                }
            }
            return lstBill;
        }
    }
}
