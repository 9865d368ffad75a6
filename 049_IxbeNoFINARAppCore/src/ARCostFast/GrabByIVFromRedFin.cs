/*
 * Extracts inventory cost for sales invoice entries whose source bill type is AR_receivable,
 * tracing each one through linked receivables to the out-stock entries behind them. GetCost runs
 * the steps in a fixed order: GetOutStockByIV builds the cost rows, then the inherited whole-bill
 * check, cost lookup and save run on those rows. GetBusinessBill and GetBusinessBillBy read
 * business rows with two SQL queries. GetOutStockByIV groups those rows per invoice and pairs them
 * with out-stock entries through GetOutStockUnionOutAndBus. Results and message levels collect in
 * the inherited ReturnData, which every exit path returns.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.Object.IV;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    /// <summary>
    /// 提取存货核算专用-蓝字专票、红字专票
    /// </summary>
    public class GrabByIVFromRedFin : Grab
    {
        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstBillID"></param>
        /// <param name="dctBillInfo"></param>
        public GrabByIVFromRedFin(Context ctx, List<long> lstBillID, Dictionary<long, List<DynamicObject>> dctBillInfo) : base(ctx, dctBillInfo, 2)
        {
        }

        /// <summary>
        /// 提取目标单据成本
        /// </summary>
        public override Dictionary<long, Dictionary<long, GetCostResult>> GetCost()
        {
            // Only a non-null, empty BillInfo ends the call here; a null BillInfo goes on to the
            // queries.
            if (BillInfo != null && BillInfo.Count <= 0)
                return this.ReturnData;
            //查询未核算的数据
            List<CostData> lstCostData = GetOutStockByIV();//本次成本提取的单据(出库单信息)
            // With no cost rows, the whole-bill check, cost lookup and save are all skipped, and
            // ReturnData is returned as it stands.
            if (lstCostData == null || !lstCostData.Any())
            {
                return ReturnData;
            }
            //出库单是否整单出库
            this.GetIsWholeBill(lstCostData);
            //提取目标单据成本
            var paramsObjs = this.GetCostDataFromHS(lstCostData);
            //保存成本数据
            this.SaveCostData(paramsObjs, lstCostData, 2);
            // The save step works from lstCostData and writes its results into ReturnData, so
            // ReturnData is read only after the save.
            return this.ReturnData;
        }

        /// <summary>
        /// 获取红字未结分录
        /// </summary>
        /// <returns></returns>
        private List<CostData> GetOutStockByIV()
        {
            //1、获取未结分录对应的蓝字分录
            List<CostDataBusiness> lstBusBill = GetBusinessBill();
            //2、获取销售出库信息
            List<long> lstStryID = lstBusBill.Select(p => p.FSrcEntryID).Distinct().ToList();
            // Out-stock rows are loaded once for the distinct source entry IDs of all invoices;
            // each invoice later filters this shared list down to its own entries.
            List<CostData> lstOutBill = GetOutStock(lstStryID);
            //3、重新赋值MsgType
            SetMsgType3(lstBusBill, lstOutBill);
            //4、整理业务单据数据，根据未结分录单据整理数据
            List<CostData> lstCostData = new List<CostData>();
            // Business rows are keyed by the invoice header FID. BillID decides which invoices are
            // visited, and this dictionary only supplies their rows.
            var dctOutBill = lstBusBill.GroupBy(x => x.FID).ToDictionary(x => x.Key, y => y.ToList());
            foreach (long lngFID in this.BillID)
            {
                // An invoice with no traced business row gets no cost rows; its Warn messages are
                // lowered to Info instead.
                if (dctOutBill.ContainsKey(lngFID))
                {
                    List<CostDataBusiness> lstOut = dctOutBill[lngFID];
                    // Keeps only the out-stock entries whose FEntryID is one of this invoice's
                    // source entry IDs. For example, source entries 101 and 102 select out-stock
                    // entries 101 and 102, whatever invoice first loaded them.
                    List<CostData> lstOutEntry = lstOutBill.Where(p => lstOut.Select(q => q.FSrcEntryID).ToList().Contains(p.FEntryID)).ToList();
                    //同一个单据中，目标单据源头相同且蓝字数量==-1乘以出库单的分录的情况
                    lstCostData.AddRange(GetOutStockUnionOutAndBus(lstOut, lstOutEntry));
                }
                else
                {
                    //找不到发货单数据,出库单状态改为"已处理"
                    if (ReturnData.ContainsKey(lngFID))
                    {
                        // Only existing ReturnData entries for this FID are changed; no new entry
                        // is created when the key is absent.
                        foreach (var item in ReturnData[lngFID])
                        {
                            if (item.Value.MsgType == MsgType.Warn)
                                item.Value.MsgType = MsgType.Info;
                        }
                    }
                }
            }
            return lstCostData;
        }

        /// <summary>
        /// 合并处理业务发票和出库单的成本计算数据(如果源单包含多条出库单数据(存在运输单、销退单-为特例)，每一条出库单分录与业务单据相关数据组合生成一条成本提取数据)
        /// </summary>
        /// <param name="lstBusBill"></param>
        /// <param name="lstOutBill"></param>
        /// <returns></returns>
        protected override List<CostData> GetOutStockUnionOutAndBus(List<CostDataBusiness> lstBusBill, List<CostData> lstOutBill)
        {
            List<CostData> lstCostData = new List<CostData>();
            if (lstBusBill.Count > 0 && lstOutBill.Count > 0)
            {
                // When several business rows share a source entry, only the first row is kept as
                // the lookup value. The out-stock dictionary below does the same per FEntryID, so
                // header IDs, org and out-stock fields always come from the first match.
                var dctBusBill = lstBusBill.GroupBy(x => x.FSrcEntryID).ToDictionary(x => x.Key, y => y.FirstOrDefault());
                var dctOutBill = lstOutBill.GroupBy(x => x.FEntryID).ToDictionary(x => x.Key, y => y.FirstOrDefault());
                //分录粒度整理数据
                List<long> lstStryID = lstBusBill.Select(p => p.FSrcEntryID).Distinct().ToList();//源分录
                // Each distinct source entry takes one of two paths: out-stock rows become the
                // data source, or business rows do.
                foreach (long lngStryID in lstStryID)
                {
                    // When the inherited quantity check holds for this entry, each matching
                    // out-stock row becomes one cost row. Its quantity is negated (5 becomes -5),
                    // it is marked as a whole bill, and it keeps the out-stock FIsRevit. Invoice
                    // FID, FEntryID and settle org are taken from the first business row, or 0 if
                    // there is none.
                    if (this.IsSumQtyEqualForEntry(lstBusBill, lstOutBill, lngStryID))//1.计算数量之和==0
                    {
                        //已关联出库单-以出库单为数据源(此方式数据含未关联出库单的业务单据)
                        lstCostData.AddRange(lstOutBill.Where(p => p.FEntryID == lngStryID).Select(p => new CostData()
                        {
                            FID = dctBusBill.ContainsKey(p.FEntryID) ? dctBusBill[p.FEntryID].FID : 0,
                            FEntryID = dctBusBill.ContainsKey(p.FEntryID) ? dctBusBill[p.FEntryID].FEntryID : 0,

                            FSID = p.FSID,//出库单ID
                            FFormID = p.FFormID,
                            FOutBillId = p.FOutBillId,
                            FOutBillNo = p.FOutBillNo,
                            FSSEQ = p.FSSEQ,
                            FIsRevit = p.FIsRevit,
                            FBASICUNITQTY = (p.FBASICUNITQTY * -1),
                            SettleOrg = dctBusBill.ContainsKey(p.FEntryID) ? dctBusBill[p.FEntryID].FSettleOrgID : 0,
                            FSTABLENAME = p.FSTABLENAME,
                            FSrcBillDate = p.FSrcBillDate,
                            FOutBASICUNITQTY = p.FOutBASICUNITQTY,
                            FIsWholeBill = true,
                            ParentRow0ZF = dctBusBill.ContainsKey(p.FEntryID) ? dctBusBill[p.FEntryID].ParentRow0ZF : p.ParentRow0ZF
                        }).ToList());
                    }
                    else
                    {
                        //已结出库单数量取反＋业务单据取正
                        lstCostData.AddRange(lstBusBill.Where(p => p.FSrcEntryID == lngStryID).Select(p => new CostData()
                        {
                            FID = p.FID,
                            FEntryID = p.FEntryID,

                            FSID = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSID : 0,
                            FFormID = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FFormID : string.Empty,
                            FOutBillId = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBillId : 0,
                            FOutBillNo = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBillNo : string.Empty,
                            FSSEQ = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSSEQ : 0,
                            FIsRevit = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSID != 0 : false,//业务单据(蓝字发票、台账等)关联出库单则标记为true
                            FBASICUNITQTY = (p.FBASICUNITQTY),
                            SettleOrg = p.FSettleOrgID,
                            FSTABLENAME = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSTABLENAME : string.Empty,
                            FSrcBillDate = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSrcBillDate : Convert.ToDateTime("1900-01-01"),
                            FOutBASICUNITQTY = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBASICUNITQTY : 0,
                            FIsWholeBill = false,
                            ParentRow0ZF = p.ParentRow0ZF
                        }).ToList());
                    }
                }
            }
            // Only rows flagged FIsRevit are returned. In the business-row path that flag is true
            // only when an out-stock row was found and its FSID is not 0, so business rows with no
            // linked out-stock entry are dropped here.
            return lstCostData.Where(p => p.FIsRevit == true).ToList();
        }

        /// <summary>
        /// 获取销售发票对应的蓝字发票
        /// </summary>
        /// <returns></returns>
        private List<CostDataBusiness> GetBusinessBill()
        {
            List<CostDataBusiness> lstCDB = new List<CostDataBusiness>();
            // With no invoice entry IDs, both queries are skipped and an empty list is returned.
            if (BillEntryID != null && BillEntryID.Count > 0)
            {
                StringBuilder sbSql = new StringBuilder();
                // The quantity is the matching log's FCUROPENQTY negated, and FSrcEntryID is that
                // log row's FTARGETENTRYID.
                sbSql.AppendFormat(@"select t2.FID,t2.FENTRYID,t9.FCUROPENQTY*(-1.0) as FBASICUNITQTY,t1.FSETTLEORGID,t9.FTARGETENTRYID as FSrcEntryID from T_IV_SALESIC t1 ");
                sbSql.AppendFormat(@"inner join T_IV_SALESICENTRY t2 on t1.FID=t2.FID and t2.FSRCBILLTYPEID='{0}' ", "AR_receivable");//--应收单
                // The invoice entry IDs are bound as one table-valued parameter; the list count is
                // also written into the cardinality hint as a row estimate.
                sbSql.AppendFormat(@"inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t2.FEntryID=tid.FID ", BillEntryID.Count);
                sbSql.AppendFormat(@"inner join T_IV_SALESICENTRY_LK t3 on t2.FENTRYID=t3.FENTRYID and t3.FSTABLENAME like 't_AR_receivableEntry%' ");//发票关联应收
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLEENTRY t4 on t4.FID=t3.FSBillID and t4.FEntryID=t3.FSID ");
                // The chain runs from the invoice entry to a receivable with FREDBLUE '1', through
                // its link to a receivable with FREDBLUE '0'. Both receivables need
                // FSetAccountType '3'.
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLE t5 on t4.FID=t5.FID and t5.FSetAccountType='3' and t5.FREDBLUE='1' ");
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLEENTRY_LK t6 on t6.FEntryID=t4.FEntryID and t6.FSTABLENAME like 't_AR_receivableEntry%' ");
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLEENTRY t7 on t7.FID=t6.FSBillID and t7.FEntryID=t6.FSID ");
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLE t8 on t8.FID=t7.FID and t8.FSetAccountType='3' and t8.FREDBLUE='0' ");
                // The matching-log rows are de-duplicated on the selected columns first. They then
                // join to the FREDBLUE '0' receivable on bill ID, bill number and row, so one
                // receivable row can yield several business rows.
                sbSql.AppendFormat(@"inner join (select distinct fsrcbillid,fsrcbillno,fsrcrowid,FTARGETENTRYID,FCUROPENQTY from T_AR_BILLINGMATCHLOGENTRY where FSOURCEFROMID='{0}' ", "AR_receivable");//--应收蓝字单据
                sbSql.AppendFormat(@"           ) t9 on t9.FSRCBILLID=t8.FID and t9.FSRCBILLNO=t8.FBILLNO and t9.FSRCROWID=t7.FENTRYID ");//应收单关联应收单   

                SqlParam[] sqlParam = new List<SqlParam>()
                {
                    new SqlParam("@FID", KDDbType.udt_inttable, BillEntryID.ToArray())
                }.ToArray();
                DynamicObjectCollection dyValues = DBUtils.ExecuteDynamicObject(this.Ctx, sbSql.ToString(), null, null, CommandType.Text, sqlParam);
                if (dyValues != null && dyValues.Count > 0)
                {
                    // The source entry IDs are collected before the loop so that GetIniTHEntryIds
                    // runs once per query, not once per row.
                    List<long> lstIniTHSrcEntryIDs = dyValues.Select(p => Convert.ToInt64(p["FSrcEntryID"])).Distinct().ToList();
                    List<long> lstIniTHIDs = GetIniTHEntryIds(lstIniTHSrcEntryIDs);

                    foreach (var dy in dyValues)
                    {
                        var d = new CostDataBusiness();
                        d.FID = Convert.ToInt64(dy["FID"]);
                        d.FEntryID = Convert.ToInt64(dy["FENTRYID"]);
                        d.FSrcEntryID = Convert.ToInt64(dy["FSrcEntryID"]);
                        d.FBASICUNITQTY = Convert.ToDecimal(dy["FBASICUNITQTY"]);
                        d.FSettleOrgID = Convert.ToInt64(dy["fsettleorgId"]);
                        
                        // ParentRow0ZF is set only for zero quantities: 1 when the source entry is
                        // in the GetIniTHEntryIds list, otherwise -1. Non-zero rows keep the
                        // default value.
                        if (d.FBASICUNITQTY == 0)
                        {
                            if (lstIniTHIDs.Contains(d.FSrcEntryID))
                                d.ParentRow0ZF = 1;
                            else
                                d.ParentRow0ZF = -1;
                        }

                        lstCDB.Add(d);
                    }
                }

                //获取应收的其他关联单据
                GetBusinessBillBy(lstCDB);
            }

            // Holds the rows from both queries; rows from GetBusinessBillBy come after those from
            // this method.
            return lstCDB;
        }

        /// <summary>
        /// 获取应收其他关联生成的业务单据
        /// </summary>
        /// <param name="lstCDB"></param>
        private void GetBusinessBillBy(List<CostDataBusiness> lstCDB)
        {
            if (BillEntryID != null && BillEntryID.Count > 0)
            {
                StringBuilder sbSql = new StringBuilder();

                // Quantity here is the negated FBASICUNITQTY of the further-linked receivable
                // entry tb, and that entry becomes FSrcEntryID.
                sbSql.AppendFormat(@"select tb.FSOURCETYPE,t2.FID,t2.FENTRYID,tb.FBASICUNITQTY*(-1.0) as FBASICUNITQTY,t1.FSETTLEORGID,tb.FENTRYID as FSrcEntryID from T_IV_SALESIC t1 ");
                sbSql.AppendFormat(@"inner join T_IV_SALESICENTRY t2 on t1.FID=t2.FID and t2.FSRCBILLTYPEID='{0}' ", "AR_receivable");//--应收单
                sbSql.AppendFormat(@"inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t2.FEntryID=tid.FID ", BillEntryID.Count);
                sbSql.AppendFormat(@"inner join T_IV_SALESICENTRY_LK t3 on t2.FENTRYID=t3.FENTRYID and t3.FSTABLENAME like 't_AR_receivableEntry%' ");//发票关联应收
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLEENTRY t4 on t4.FID=t3.FSBillID and t4.FEntryID=t3.FSID ");
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLE t5 on t4.FID=t5.FID and t5.FSetAccountType='3' and t5.FREDBLUE='1' ");
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLEENTRY_LK t6 on t6.FEntryID=t4.FEntryID and t6.FSTABLENAME like 't_AR_receivableEntry%' ");
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLEENTRY t7 on t7.FID=t6.FSBillID and t7.FEntryID=t6.FSID ");
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLE t8 on t8.FID=t7.FID and t8.FSetAccountType='3' and t8.FREDBLUE='0' ");
                // Same chain as GetBusinessBill up to the FREDBLUE '0' receivable entry, then one
                // more link from it to receivables with FSETACCOUNTTYPE '2'.
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLEENTRY_LK ta on t7.FENTRYID=ta.FENTRYID and ta.FSTABLENAME like 't_AR_receivableEntry%' ");
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLEENTRY tb on ta.FSBILLID=tb.FID and ta.FSID=tb.FENTRYID ");
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLE tc on tb.FID=tc.FID and tc.FSETACCOUNTTYPE='2' ");

                SqlParam[] sqlParam = new List<SqlParam>()
                {
                    new SqlParam("@FID", KDDbType.udt_inttable, BillEntryID.ToArray())
                }.ToArray();
                DynamicObjectCollection dyValues = DBUtils.ExecuteDynamicObject(this.Ctx, sbSql.ToString(), null, null, CommandType.Text, sqlParam);
                if (dyValues != null && dyValues.Count > 0)
                {
                    //待匹配的分录
                    List<long> lstSourceEntryIDs = lstCDB.Select(p => p.FEntryID).Distinct().ToList();
                    List<long> lstIniTHSrcEntryIDs = dyValues.Select(p => Convert.ToInt64(p["FSrcEntryID"])).Distinct().ToList();
                    List<long> lstIniTHIDs = GetIniTHEntryIds(lstIniTHSrcEntryIDs);

                    foreach (var dy in dyValues)
                    {
                        var d = new CostDataBusiness();
                        d.FID = Convert.ToInt64(dy["FID"]);
                        d.FEntryID = Convert.ToInt64(dy["FENTRYID"]);
                        // Source entry, quantity and settle org are filled only for invoice
                        // entries that the first query did not return.
                        if (!lstSourceEntryIDs.Contains(d.FEntryID))
                        {
                            d.FSrcEntryID = Convert.ToInt64(dy["FSrcEntryID"]);
                            d.FBASICUNITQTY = Convert.ToDecimal(dy["FBASICUNITQTY"]);
                            d.FSettleOrgID = Convert.ToInt64(dy["fsettleorgId"]);

                            // For zero quantities, a source entry listed by GetIniTHEntryIds gives
                            // 1. Otherwise a SAL_RETURNSTOCK source type gives 1 and any other
                            // type gives -1.
                            if (d.FBASICUNITQTY == 0)
                            {
                                if (lstIniTHIDs.Contains(d.FSrcEntryID))
                                    d.ParentRow0ZF = 1;
                                else
                                    d.ParentRow0ZF = Convert.ToString(dy["FSOURCETYPE"]) == "SAL_RETURNSTOCK" ? 1 : -1;
                            }
                        }
                        // Every result row is appended to the caller's list, whether or not its
                        // fields were filled above.
                        lstCDB.Add(d);
                    }
                }
            }
        }
    }
}
