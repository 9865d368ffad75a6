/*
 * Builds cost-calculation input for sales invoice lines that are linked through receivable entries
 * to outbound stock. GetCost reads the invoice lines from the database and matches each one's
 * receivable source entry to outbound data from the base class's GetOutStock. It keeps only lines
 * whose matched outbound row has a nonzero FSID. The surviving rows then pass, in this order,
 * through the base-class steps GetIsWholeBill, GetCostDataFromHS and SaveCostData. Every path
 * returns the shared ReturnData. Zero-quantity invoice lines get a plus or minus one sign in
 * ParentRow0ZF, taken from the red/blue flag and the source type.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.Object.IV;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    /// <summary>
    /// AR计算成本--发票生成
    /// </summary>
    public class GrabByIVFromOutBill : Grab
    {
        /// <summary>
        /// Hands the context, the bill info dictionary and the mode value 2 to Grab.
        /// </summary>
        public GrabByIVFromOutBill(Context ctx, List<long> lstBillID, Dictionary<long, List<DynamicObject>> dctBillInfo)
            : base(ctx, dctBillInfo, 2)
        { }

        /// <summary>
        /// 获取成本入口方法
        /// </summary>
        /// <returns></returns>
        public override Dictionary<long, Dictionary<long, GetCostResult>> GetCost()
        {
            // Only an empty, non-null BillInfo stops here; a null BillInfo goes on to the database
            // lookup.
            if (this.BillInfo != null && this.BillInfo.Count <= 0)
            {
                return ReturnData;
            }

            // 根据发票获取出库单数据
            List<CostData> lstOutBill = this.GetOutStockByIV();
            // No invoice line matched outbound data with a nonzero FSID, so nothing is calculated
            // or saved and ReturnData is returned as it stands.
            if ((lstOutBill == null) || (lstOutBill.Count <= 0))
            {
                return ReturnData;
            }

            // 获取发票是否整单取
            this.GetIsWholeBill(lstOutBill);

            // 成本计算
            List<IVCostParamsObject> createList = GetCostDataFromHS(lstOutBill);

            // 保存数据
            SaveCostData(createList, lstOutBill, 2);

            return ReturnData;
        }

        /// <summary>
        /// 根据发票获取出库数据
        /// </summary>
        /// <returns></returns>
        private List<CostData> GetOutStockByIV()
        {
            // Each business row carries its receivable source entry ID, which is the key for the
            // outbound lookup; Distinct stops the same entry being queried twice when several
            // invoice lines point at one receivable entry.
            List<CostDataBusiness> businessBillCollec = this.GetBusinessBill();
            List<long> billEntryIDs = businessBillCollec.Select(p => p.FSrcEntryID).Distinct().ToList();
            List<CostData> lstOutBill = this.GetOutStock(billEntryIDs);
            SetMsgType3(businessBillCollec, lstOutBill);

            // GroupBy keeps the first outbound row per FEntryID, so duplicate entry IDs cannot
            // make ToDictionary throw. In the projection below, an invoice line with no match gets
            // the zero, empty and default-date values shown, and its own ParentRow0ZF; a matched
            // line takes ParentRow0ZF from the outbound row. FIsWholeBill compares absolute
            // quantities, so invoice quantity -5 against outbound quantity 5 gives true.
            Dictionary<long, CostData> dctOutBill = lstOutBill.GroupBy(x => x.FEntryID).ToDictionary(x => x.Key, y => y.FirstOrDefault());
            //拼接数据集合
            List<CostData> lstValidBill = businessBillCollec.Select(p => new CostData()
            {
                //取价基础 - 暂估业务类型 - 发票ID
                FID = p.FID,
                //取价基础 - 暂估业务类型 - 发票分录ID
                FEntryID = p.FEntryID,
                //取价基础 - 暂估业务类型 - 收发货通知单单头ID
                FSID = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSID : 0,
                //取价基础 - 暂估业务类型 - 收发货通知单单据标识
                FFormID = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FFormID : string.Empty,
                //取价基础 - 暂估业务类型 - 出库单ID
                FOutBillId = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBillId : 0,
                //取价基础 - 暂估业务类型 - 出库单号
                FOutBillNo = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBillNo : string.Empty,
                //取价基础 - 暂估业务类型 - 出库单分录ID
                FSSEQ = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSSEQ : 0,
                //取价基础 - 暂估业务类型 - 应收单分录上游分录反写id是否大于0
                FIsRevit = (dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSID : 0) == 0 ? false : true,
                //取价基础 - 暂估业务类型 - 发票数量
                FBASICUNITQTY = p.FBASICUNITQTY,
                //结算组织
                SettleOrg = p.FSettleOrgID,
                //出库单分录上游单据表名
                FSTABLENAME = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSTABLENAME : string.Empty,
                //上游业务单据日期
                FSrcBillDate = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSrcBillDate : new DateTime(1900, 1, 1),
                //出库单-基本单数数量
                FOutBASICUNITQTY = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBASICUNITQTY : 0,
                //是否整单取 
                FIsWholeBill = (Math.Abs(p.FBASICUNITQTY) == Math.Abs(dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBASICUNITQTY : 0) ? true : false),
                ParentRow0ZF = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].ParentRow0ZF : p.ParentRow0ZF
            }).ToList();

            // FIsRevit is true only when the matched outbound row has a nonzero FSID, so unmatched
            // lines, whose FSID defaults to 0, are dropped here.
            return lstValidBill.Where(p => p.FIsRevit).ToList();
        }

        /// <summary>
        /// 获取暂估发票基础数据
        /// </summary>
        private List<CostDataBusiness> GetBusinessBill()
        {
            // Stays empty when BillEntryID is null or empty, and the caller then builds an empty
            // source ID list.
            List<CostDataBusiness> dbModel = new List<CostDataBusiness>();
            if (this.BillEntryID != null && this.BillEntryID.Count > 0)
            {
                StringBuilder sqlStr = new StringBuilder();
                // Joins invoice header and entries to link rows whose source table name starts
                // with t_AR_receivableEntry, then to the receivable entry and its header, keeping
                // only receivables whose fsetaccounttype is '3'; FSrcEntryID is the receivable
                // entry ID.
                sqlStr.AppendFormat("select t2.fid,t2.fentryid,t1.fsettleorgid,t1.fredblue,t2.fbasicunitqty,t4.fentryid as FSrcEntryID,t4.fsourcetype ");
                sqlStr.AppendFormat("from t_iv_salesic t1 ");
                sqlStr.AppendFormat("inner join t_iv_salesicentry t2 on t1.fid=t2.fid ");
                // The entry IDs arrive as one table-typed parameter read through fn_StrSplit; the
                // {0} placeholder puts the ID count into the cardinality hint, so 40 IDs gives
                // cardinality(b 40).
                sqlStr.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FENTRYID, ',',1)) b) tryid on t2.FENTRYID=tryid.FID ", this.BillEntryID.Count);
                sqlStr.AppendFormat("inner join t_iv_salesicentry_lk t3 on t2.fentryid=t3.fentryid and t3.fstablename like 't_AR_receivableEntry%' ");
                sqlStr.AppendFormat("inner join t_ar_receivableentry t4 on t4.fid=t3.fsbillid and t4.fentryid=t3.fsid ");
                sqlStr.AppendFormat("inner join t_ar_receivable t5 on t5.fid=t4.fid and t5.fsetaccounttype='3' ");

                List<SqlParam> para = new List<SqlParam>();
                // The parameter name must match the @FENTRYID used in the SQL above.
                para.Add(new SqlParam("@FENTRYID", KDDbType.udt_inttable, this.BillEntryID.ToArray()));

                DynamicObjectCollection dataSet = DBUtils.ExecuteDynamicObject(this.Ctx, sqlStr.ToString(), null, null, System.Data.CommandType.Text, para.ToArray());
                // A null or empty result leaves dbModel empty.
                if ((dataSet != null) && (dataSet.Count > 0))
                {
                    // Receivable lines sourced from SAL_INITOUTSTOCK are checked with
                    // GetIniTHEntryIds. Any IDs it returns are then signed like return lines.
                    List<long> FSrcEntryIDs = dataSet.Where(p => Convert.ToString(p["FSOURCETYPE"]) == "SAL_INITOUTSTOCK").Select(p => Convert.ToInt64(p["FSrcEntryID"])).Distinct().ToList();
                    // Only receivable entries whose source type is SAL_INITOUTSTOCK are passed in;
                    // the IDs returned get the same signing as SAL_RETURNSTOCK lines below.
                    List<long> lstIniTHEntryIds = this.GetIniTHEntryIds(FSrcEntryIDs);
                    foreach (DynamicObject item in dataSet)
                    {
                        CostDataBusiness businessBillItem = new CostDataBusiness();
                        businessBillItem.FID = Convert.ToInt64(item["FID"]);
                        businessBillItem.FEntryID = Convert.ToInt64(item["FENTRYID"]);
                        businessBillItem.FSrcEntryID = Convert.ToInt64(item["FSrcEntryID"]);
                        businessBillItem.FBASICUNITQTY = Convert.ToDecimal(item["FBASICUNITQTY"]);
                        businessBillItem.FSettleOrgID = Convert.ToInt64(item["fsettleorgId"]);
                        // ParentRow0ZF is assigned only for zero-quantity lines; lines with a
                        // quantity keep the CostDataBusiness default.
                        if (businessBillItem.FBASICUNITQTY == 0)
                        {
                            if (Convert.ToString(item["FSOURCETYPE"]) == "SAL_RETURNSTOCK" || lstIniTHEntryIds.Contains(businessBillItem.FSrcEntryID))
                            {
                                // For return and initial-return lines the sign follows FREDBLUE:
                                // "1" gives -1 and any other value gives 1, so a red zero-quantity
                                // return line ends up with -1.
                                if (Convert.ToString(item["FREDBLUE"]) == "1")
                                {
                                    if (lstIniTHEntryIds.Contains(businessBillItem.FSrcEntryID))
                                        businessBillItem.ParentRow0ZF = -1m;
                                    else
                                        businessBillItem.ParentRow0ZF = Convert.ToString(item["FSOURCETYPE"]) == "SAL_RETURNSTOCK" ? -1m : 1m;
                                }
                                else
                                {
                                    if (lstIniTHEntryIds.Contains(businessBillItem.FSrcEntryID))
                                        businessBillItem.ParentRow0ZF = 1m;
                                    else
                                        businessBillItem.ParentRow0ZF = Convert.ToString(item["FSOURCETYPE"]) == "SAL_RETURNSTOCK" ? 1m : -1m;
                                }
                            }
                            // For zero-quantity lines that are neither return nor initial-return
                            // lines, this block sets the ParentRow0ZF value. For example,
                            // FREDBLUE "1" gives -1 and any other FREDBLUE gives 1.
                            else
                            if (Convert.ToString(item["FREDBLUE"]) == "1")
                            {
                                if (lstIniTHEntryIds.Contains(businessBillItem.FSrcEntryID))
                                    businessBillItem.ParentRow0ZF = 1m;
                                else
                                    businessBillItem.ParentRow0ZF = Convert.ToString(item["FSOURCETYPE"]) == "SAL_RETURNSTOCK" ? 1m : -1m;
                            }
                            else
                            {
                                if (lstIniTHEntryIds.Contains(businessBillItem.FSrcEntryID))
                                    businessBillItem.ParentRow0ZF = -1m;
                                else
                                    businessBillItem.ParentRow0ZF = Convert.ToString(item["FSOURCETYPE"]) == "SAL_RETURNSTOCK" ? -1m : 1m;
                            }
                        }
                        // One row is added per query row, so an invoice entry with several
                        // matching receivable links appears once for each link.
                        dbModel.Add(businessBillItem);
                    }
                }
            }

            // Rows are in query order, with no grouping or sorting applied here.
            return dbModel;
        }
    }
}
