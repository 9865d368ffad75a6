/*
 * Gets cost for receivable rows by following sales invoice entries back to the receivable entries
 * they came from and on to their outbound stock entries. Building an instance first clears the
 * stored invoice cost of the rows not excluded by open status. GetCost then calls GetOutStockByIV,
 * which reads invoice-to-receivable links (GetBusinessBill), loads the linked outbound entries and
 * pairs the two per bill. Whole-bill flags, cost lookup and saving run on that list. All results
 * gather in the inherited ReturnData.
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
    public class GrabByIV10 : Grab
    {
        /// <summary>
        /// The lstBillID argument is not read here, so bill and entry IDs come only from what the
        /// base class keeps of dctBillInfo. The value 2 is passed unchanged, just as GetCost later
        /// passes 2 to SaveCostData.
        /// </summary>
        public GrabByIV10(Context ctx, List<long> lstBillID, Dictionary<long, List<DynamicObject>> dctBillInfo) : base(ctx, dctBillInfo, 2)
        {
            var lstEntryID = new List<long>();
            if (BillInfo != null && BillInfo.Count > 0)
            {
                foreach (var item in BillInfo)
                {
                    // This is a substring test on "BC", so a status of B, C or BC skips the row.
                    // Only the entry IDs left over have their invoice cost cleared.
                    lstEntryID.AddRange(item.Value.Where(p => !"BC".Contains(Convert.ToString(p["fopenstatus"]))).Select(p => Convert.ToInt64(p["FEntryID"])).ToList());
                }
            }
            // Clearing runs in the constructor, before GetCost, so rows about to be refetched do
            // not keep old invoice cost.
            ClearIVCostInfoByEntry(lstEntryID);
        }
        /// <summary>
        /// 获取应收单成本
        /// </summary>
        public override Dictionary<long, Dictionary<long, GetCostResult>> GetCost()
        {

            // An empty BillInfo returns at once. Later steps run only when at least one linked
            // outbound row is found; every path returns ReturnData.
            if (BillInfo != null && BillInfo.Count <= 0)
            {
                return ReturnData;
            }
            List<CostData> lstOutStockIVbill = GetOutStockByIV();
            if (lstOutStockIVbill == null || !lstOutStockIVbill.Any())
            {
                return ReturnData;
            }
            // The order matters: whole-bill flags are set on the list before the cost lookup and
            // save use the same list.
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
            // One invoice row may link to several receivable entries and several rows may share
            // one, so source IDs are deduplicated before the outbound lookup.
            var lstEntryID = lstAplBus.Select(p => p.FSrcEntryID).Distinct().ToList();
            var lstOutBill = GetOutStock(lstEntryID);
            SetMsgType3(lstAplBus,lstOutBill);
            List<CostData> lstReturnData = new List<CostData>();
            // Rows are grouped by invoice FID so that each bill in BillID is paired only with
            // outbound rows reached through its own links.
            Dictionary<long, List<CostDataBusiness>> dctBusiness = lstAplBus.GroupBy(x => x.FID).ToDictionary(x => x.Key, y => y.ToList());
            foreach (var item in BillID)
            {
                if (dctBusiness.ContainsKey(item))
                {
                    List<CostDataBusiness> billbus = dctBusiness[item];
                    // Keeps the outbound rows whose FEntryID is one of this bill's receivable
                    // source entries. For example, links to 11 and 12 keep outbound rows 11 and 12
                    // only.
                    List<CostData> lstBill = lstOutBill.Where(p => billbus.Select(q => q.FSrcEntryID).ToList().Contains(p.FEntryID)).ToList();
                    lstReturnData.AddRange(GetOutStockUnionOutAndBus(billbus, lstBill));
                }
                else
                {
                    // A bill with no link rows gets no outbound data. Any of its existing results
                    // still at MsgType 0 are set to 3; other message types are left alone.
                    if (ReturnData.ContainsKey(item))
                    {
                        foreach (var itemReturnData in ReturnData[item])
                        {
                            if (itemReturnData.Value.MsgType == 0)
                            {
                                itemReturnData.Value.MsgType = 3;
                            }
                        }
                    }
                }
            }
            return lstReturnData;
        }
        private List<CostDataBusiness> GetBusinessBill()
        {
            var lstAplBus = new List<CostDataBusiness>();
            if (this.BillEntryID != null && this.BillEntryID.Count > 0)
            {
                StringBuilder sql = new StringBuilder();
                // Joins invoice header, invoice entries sourced from AR_receivable, link rows to
                // receivable entry tables, receivable entries and receivable headers with
                // FSetAccountType 1. FSrcEntryID is the linked receivable entry (FSID), and the
                // quantity comes from the link row.
                sql.AppendFormat("select t4.FSOURCETYPE,t1.FREDBLUE,t2.FID,t2.FENTRYID,t3.FSID as FSrcEntryID,t3.FBASICUNITQTY,t1.FSETTLEORGID from T_IV_SALESIC t1 ");
                sql.AppendFormat("inner join T_IV_SALESICENTRY t2 on t1.FID=t2.FID and t2.FSRCBILLTYPEID='{0}' ", "AR_receivable");
                // The entry IDs arrive as one Int64 array parameter split by fn_StrSplit. The hint
                // gives the optimizer the list size, so a large BillEntryID needs no long IN list.
                sql.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t2.FEntryID=tid.FID ", this.BillEntryID.Count);
                sql.AppendFormat("inner join T_IV_SALESICENTRY_LK t3 on t2.FENTRYID=t3.FENTRYID and t3.FSTABLENAME like 't_AR_receivableEntry%' ");
                sql.AppendFormat("inner join T_AR_RECEIVABLEENTRY t4 on t4.FID=t3.FSBillID and t4.FEntryID=t3.FSID ");
                sql.AppendFormat("inner join T_AR_RECEIVABLE t5 on t4.FID=t5.FID and t5.FSetAccountType='1' ");
                List<SqlParam> lstParams = new List<SqlParam>();
                lstParams.Add(new SqlParam("@FID", KDDbType.Int64, this.BillEntryID.ToArray()));
                DynamicObjectCollection rds = DBUtils.ExecuteDynamicObject(this.Ctx, sql.ToString(), null, null, System.Data.CommandType.Text, lstParams.ToArray());
                if (rds != null && rds.Count > 0)
                {
                    //销售发货单明细id为期初的
                    List<long> lstWithSOID = rds.Where(p => Convert.ToString(p["FSOURCETYPE"]) == "SAL_INITOUTSTOCK").Select(p => Convert.ToInt64(p["FSrcEntryID"])).Distinct().ToList();
                    // Receivable entries whose source type is SAL_INITOUTSTOCK are passed to
                    // GetIniTHEntryIds. Its result decides the first branch below.
                    List<long> retEntryIds = this.GetIniTHEntryIds(lstWithSOID);
                    foreach (var item in rds)
                    {
                        CostDataBusiness costData = new CostDataBusiness();
                        costData.FID = Convert.ToInt64(item["FID"]);
                        costData.FEntryID = Convert.ToInt64(item["FENTRYID"]);
                        costData.FSrcEntryID = Convert.ToInt64(item["FSrcEntryID"]);
                        costData.FBASICUNITQTY = Convert.ToDecimal(item["FBASICUNITQTY"]);
                        costData.FSettleOrgID = Convert.ToInt64(item["fsettleorgId"]);
                        // The sign is set only for zero-quantity rows; other rows keep the default
                        // ParentRow0ZF.
                        if (costData.FBASICUNITQTY == 0)
                        {
                            // Traced case by case, every branch gives -1 when FREDBLUE is 1 and 1
                            // otherwise. A red row from SAL_RETURNSTOCK gets -1 at 128, and a red
                            // ordinary row also gets -1 at 154.
                            if ((Convert.ToString(item["FSOURCETYPE"]) == "SAL_RETURNSTOCK" || retEntryIds.Contains(costData.FSrcEntryID)))
                            {
                                if (Convert.ToString(item["FREDBLUE"]) == "1")
                                {

                                    if (retEntryIds.Contains(costData.FSrcEntryID))
                                    {
                                        costData.ParentRow0ZF = -1;
                                    }
                                    else
                                    {
                                        costData.ParentRow0ZF = Convert.ToString(item["FSOURCETYPE"]) == "SAL_RETURNSTOCK" ? -1 : 1;
                                    }
                                }
                                else
                                {
                                    if (retEntryIds.Contains(costData.FSrcEntryID))
                                    {
                                        costData.ParentRow0ZF = 1;
                                    }
                                    else
                                    {
                                        costData.ParentRow0ZF = Convert.ToString(item["FSOURCETYPE"]) == "SAL_RETURNSTOCK" ? 1 : -1;
                                    }
                                }
                            }
                            else
                            {
                                if (Convert.ToString(item["FREDBLUE"]) == "1")
                                {

                                    if (retEntryIds.Contains(costData.FSrcEntryID))
                                    {
                                        costData.ParentRow0ZF = 1;
                                    }
                                    else
                                    {
                                        costData.ParentRow0ZF = Convert.ToString(item["FSOURCETYPE"]) == "SAL_RETURNSTOCK" ? 1 : -1;
                                    }
                                }
                                else
                                {
                                    if (retEntryIds.Contains(costData.FSrcEntryID))
                                    {
                                        costData.ParentRow0ZF = -1;
                                    }
                                    else
                                    {
                                        costData.ParentRow0ZF = Convert.ToString(item["FSOURCETYPE"]) == "SAL_RETURNSTOCK" ? -1 : 1;
                                    }
                                }
                            }
                        }
                        // Every returned row is added, whatever its quantity.
                        lstAplBus.Add(costData);
                    }
                }
            }
            return lstAplBus;
        }
    }
}
