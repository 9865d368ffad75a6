/*
 * Two cost grabbers walk the sales invoice entries in BillEntryID through their receivable links
 * to outbound stock rows, then hand those rows to the shared Grab pipeline. GetCost in each class
 * runs a fixed order. GetOutStockByIV builds the cost rows, then GetIsWholeBill, GetCostDataFromHS
 * and SaveCostData run on them, and ReturnData, inherited from Grab, is what every path returns.
 * GrabByIV71 reaches the source through a second receivable link whose header has FSetAccountType
 * '2', and it keeps a sign for zero-quantity rows. GrabByIV72 reaches it through billing match log
 * entries and builds its CostData rows itself.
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
namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    /// <summary>
    /// 分录引用销售发票
    /// </summary>
    public class GrabByIV71 : Grab
    {
        /// <summary>
        /// Passes the InvoicingInvoice cost note type to Grab, the same type that GetCost later
        /// hands to SaveCostData.
        /// </summary>
        public GrabByIV71(Context ctx, List<long> lstBillID, Dictionary<long, List<DynamicObject>> dctBillInfo) :
            base(ctx, dctBillInfo, (int)EnumCostNoteType.InvoicingInvoice)
        {
        }

        public override Dictionary<long, Dictionary<long, GetCostResult>> GetCost()
        {
            #region 组装数据
            // Returns early only when BillInfo exists but is empty; a null BillInfo falls through
            // to the query.
            if (BillInfo != null && BillInfo.Count <= 0)
            {
                return ReturnData;
            }
            List<CostData> lstCostData = GetOutStockByIV();
            // With no cost rows the later steps are skipped, and ReturnData comes back as built so
            // far, including any message types changed inside GetOutStockByIV.
            if (lstCostData == null || !lstCostData.Any())
            {
                return ReturnData;
            }
            // The three steps run in this order on the same lstCostData list, and SaveCostData
            // receives both the HS results and those original rows.
            GetIsWholeBill(lstCostData);
            List<IVCostParamsObject> lstCostDataFromHS = GetCostDataFromHS(lstCostData);
            SaveCostData(lstCostDataFromHS, lstCostData, (int)EnumCostNoteType.InvoicingInvoice);
            return ReturnData;
            #endregion
        }

        #region 取外销出库单数据
        /// <summary>
        /// 取外销出库单数据
        /// </summary>
        /// <returns></returns>
        private List<CostData> GetOutStockByIV()
        {
            List<CostDataBusiness> lstCostDataBusiness = GetBusinessBill();
            // FSrcEntryID here is the entry of the receivable whose header has FSetAccountType
            // '2', so an entry shared by several invoice rows is queried once.
            List<long> lstIDs = lstCostDataBusiness.Select(p => p.FSrcEntryID).Distinct().ToList();
            //取上游出库单数据
            List<CostData> lstCostData = GetOutStock(lstIDs);
            SetMsgType3(lstCostDataBusiness, lstCostData);
            List<CostData> lstResult = new List<CostData>();
            // Groups business rows by invoice FID so each bill in BillID can find its own rows; a
            // bill whose receivable chain produced no rows has no key.
            Dictionary<long, List<CostDataBusiness>> dctBus = (from x in lstCostDataBusiness group x by x.FID into y select y).
                ToDictionary(x => x.Key, y => y.ToList());
            foreach (var id in BillID)
            {
                if (dctBus.ContainsKey(id))
                {
                    var busData = dctBus[id];
                    // Keeps only the out-stock rows whose FEntryID matches one of this bill's
                    // FSrcEntryID values, so a row shared by several bills is added under each of
                    // them.
                    var outData = lstCostData.Where(p => busData.Select(q => q.FSrcEntryID).ToList().Contains(p.FEntryID)).ToList();
                    lstResult.AddRange(GetOutStockUnionOutAndBus(busData, outData));
                }
                else if (ReturnData.ContainsKey(id))
                {
                    // A bill that produced no business rows has its plain Msg results changed to
                    // Msg3; other message types are left as they are.
                    foreach (var item in ReturnData[id])
                    {
                        if (item.Value.MsgType == (int)EnumMsg.Msg)
                        {
                            item.Value.MsgType = (int)EnumMsg.Msg3;
                        }
                    }
                }
            }
            return lstResult;
        }

        /// <summary>
        /// 取业务类单据
        /// </summary>
        /// <returns></returns>
        private List<CostDataBusiness> GetBusinessBill()
        {
            List<CostDataBusiness> lstBusiness = new List<CostDataBusiness>();
            // A null or empty BillEntryID yields an empty list without running the query.
            if (BillEntryID != null && BillEntryID.Count > 0)
            {
                StringBuilder sbSql = new StringBuilder();
                // The join walks invoice entry to receivable entry t4 whose header has
                // FSetAccountType '3', then through link row t6 to receivable entry t7 whose
                // header has FSetAccountType '2'. FBASICUNITQTY comes from that second link row,
                // and FSrcEntryID is the t7 entry.
                sbSql.AppendFormat(@"select t7.FSOURCETYPE, t1.FREDBLUE,t2.FID,t2.FENTRYID,t6.FBASICUNITQTY,t1.FSETTLEORGID,t6.FSID as FSrcEntryID from T_IV_SALESIC t1 ");
                sbSql.AppendFormat(@"inner join T_IV_SALESICENTRY t2 on t1.FID=t2.FID and t2.FSRCBILLTYPEID='{0}' ",
                    "AR_receivable");
                // The entry IDs go in as one udt_inttable parameter split by fn_StrSplit, and the
                // entry count is written into the cardinality hint.
                sbSql.AppendFormat(@"inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FENTRYID, ',',1)) b) tryid on t2.FENTRYID=tryid.FID ",
                                    BillEntryID.Count);
                sbSql.AppendFormat(@"inner join T_IV_SALESICENTRY_LK t3 on t2.FENTRYID=t3.FENTRYID and t3.FSTABLENAME like 't_AR_receivableEntry%' ");
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLEENTRY t4 on t4.FID=t3.FSBillID and t4.FEntryID=t3.FSID ");
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLE t5 on t4.FID=t5.FID and t5.FSetAccountType='3' ");
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLEENTRY_LK t6 on t6.FEntryID=t4.FEntryID and t6.FSTABLENAME like 't_AR_receivableEntry%' ");
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLEENTRY t7 on t7.FID=t6.FSBillID and t7.FEntryID=t6.FSID ");
                sbSql.AppendFormat(@"inner join T_AR_RECEIVABLE t8 on t8.FID=t7.FID and t8.FSetAccountType='2' ");
                List<SqlParam> lstSqlParam = new List<SqlParam>();
                lstSqlParam.Add(new SqlParam("@FENTRYID", Kingdee.BOS.KDDbType.udt_inttable, BillEntryID.ToArray()));
                DynamicObjectCollection dycHistoryResult = DBUtils.ExecuteDynamicObject(Ctx, sbSql.ToString(), null, null, CommandType.Text, lstSqlParam.ToArray());
                if (dycHistoryResult != null && dycHistoryResult.Count > 0)
                {
                    //需要相反单据头负数的标志
                    var lstSRCIds = dycHistoryResult.Where(p => Convert.ToString(p["FSOURCETYPE"]) == "SAL_INITOUTSTOCK").
                        Select(p => Convert.ToInt64(p["FSrcEntryID"])).Distinct().ToList();
                    var lstZFRFs = GetIniTHEntryIds(lstSRCIds);
                    foreach (DynamicObject dy in dycHistoryResult)
                    {
                        CostDataBusiness costDataBusiness = new CostDataBusiness();
                        costDataBusiness.FID = Convert.ToInt64(dy["FID"]);
                        costDataBusiness.FEntryID = Convert.ToInt64(dy["FENTRYID"]);
                        costDataBusiness.FSrcEntryID = Convert.ToInt64(dy["FSrcEntryID"]);
                        costDataBusiness.FBASICUNITQTY = Convert.ToDecimal(dy["FBASICUNITQTY"]);
                        costDataBusiness.FSettleOrgID = Convert.ToInt64(dy["fsettleorgId"]);
                        // ParentRow0ZF is set only for zero-quantity rows. Traced case by case,
                        // every branch gives -1 when FREDBLUE is "1" and 1 otherwise. For example,
                        // a SAL_RETURNSTOCK row with FREDBLUE "1" that is not in lstZFRFs takes
                        // the first branch and gets -1. A row of any other source type with
                        // FREDBLUE "0" that is not in lstZFRFs takes the last branch and gets 1.
                        if (costDataBusiness.FBASICUNITQTY == 0)
                        {
                            //价格调整单需要相反的处理
                            if (Convert.ToString(dy["FSOURCETYPE"]) == "SAL_RETURNSTOCK" || lstZFRFs.Contains(costDataBusiness.FSrcEntryID))
                            {
                                if (Convert.ToString(dy["FREDBLUE"]) == "1")
                                {
                                    if (lstZFRFs.Contains(costDataBusiness.FSrcEntryID))
                                    {
                                        costDataBusiness.ParentRow0ZF = -1;
                                    }
                                    else
                                    {
                                        costDataBusiness.ParentRow0ZF = Convert.ToString(dy["FSOURCETYPE"]) == "SAL_RETURNSTOCK" ? -1 : 1;
                                    }
                                }
                                else
                                {
                                    if (lstZFRFs.Contains(costDataBusiness.FSrcEntryID))
                                    {
                                        costDataBusiness.ParentRow0ZF = 1;
                                    }
                                    else
                                    {
                                        costDataBusiness.ParentRow0ZF = Convert.ToString(dy["FSOURCETYPE"]) == "SAL_RETURNSTOCK" ? 1 : -1;
                                    }
                                }
                            }
                            else
                            {
                                if (Convert.ToString(dy["FREDBLUE"]) == "1")
                                {
                                    if (lstZFRFs.Contains(costDataBusiness.FSrcEntryID))
                                    {
                                        costDataBusiness.ParentRow0ZF = 1;
                                    }
                                    else
                                    {
                                        costDataBusiness.ParentRow0ZF = Convert.ToString(dy["FSOURCETYPE"]) == "SAL_RETURNSTOCK" ? 1 : -1;
                                    }
                                }
                                else
                                {
                                    if (lstZFRFs.Contains(costDataBusiness.FSrcEntryID))
                                    {
                                        costDataBusiness.ParentRow0ZF = -1;
                                    }
                                    else
                                    {
                                        costDataBusiness.ParentRow0ZF = Convert.ToString(dy["FSOURCETYPE"]) == "SAL_RETURNSTOCK" ? -1 : 1;
                                    }
                                }
                            }
                        }
                        // Rows with a non-zero quantity are added with ParentRow0ZF left
                        // untouched.
                        lstBusiness.Add(costDataBusiness);
                    }
                }
            }
            return lstBusiness;
        }
        #endregion
    }

    /// <summary>
    /// 取获赠出库单
    /// </summary>
    public class GrabByIV72 : Grab
    {
        /// <summary>
        /// Same wiring as GrabByIV71, with InvoicingInvoice as the cost note type given to Grab.
        /// </summary>
        public GrabByIV72(Context ctx, List<long> lstBillID, Dictionary<long, List<DynamicObject>> dctBillInfo) :
            base(ctx, dctBillInfo, (int)EnumCostNoteType.InvoicingInvoice)
        {
        }

        public override Dictionary<long, Dictionary<long, GetCostResult>> GetCost()
        {
            #region 组装数据
            if (BillInfo != null && BillInfo.Count <= 0)
            {
                return ReturnData;
            }
            List<CostData> lstCostData = GetOutStockByIV();
            if (lstCostData == null || !lstCostData.Any())
            {
                return ReturnData;
            }
            GetIsWholeBill(lstCostData);
            List<IVCostParamsObject> lstCostDataFromHS = GetCostDataFromHS(lstCostData);
            SaveCostData(lstCostDataFromHS, lstCostData, (int)EnumCostNoteType.InvoicingInvoice);
            return ReturnData;
            #endregion
        }

        #region 取销售出库单数据
        /// <summary>
        /// 取销售出库单数据
        /// </summary>
        /// <returns></returns>
        private List<CostData> GetOutStockByIV()
        {
            List<CostDataBusiness> lstCostDataBusiness = GetBusinessBill();
            // Here FSrcEntryID is the FTARGETENTRYID taken from the billing match log.
            List<long> lstIDs = lstCostDataBusiness.Select(p => p.FSrcEntryID).Distinct().ToList();
            //取上游出库单数据
            List<CostData> lstCostData = GetOutStock(lstIDs);
            SetMsgType3(lstCostDataBusiness, lstCostData);
            //为了不影响其他地方，此处需要单独处理下
            Dictionary<long, CostData> dctOutBill = (from x in lstCostData group x by x.FEntryID into y select y).
                ToDictionary(x => x.Key, y => y.FirstOrDefault());
            // Builds one CostData per business row rather than per out-stock row. Fields from the
            // out-stock side fall back to 0, an empty string or 1900-01-01 when FSrcEntryID has no
            // match.
            List<CostData> lstCostDataFinal = lstCostDataBusiness.Select(p => new CostData
            {
                FID = p.FID,
                FEntryID = p.FEntryID,
                FSID = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSID : 0,
                FFormID = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FFormID : string.Empty,
                FOutBillId = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBillId : 0,
                FOutBillNo = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBillNo : string.Empty,
                FSSEQ = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSSEQ : 0,
                FIsRevit = (dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSID : 0) != 0,
                FBASICUNITQTY = p.FBASICUNITQTY,
                SettleOrg = p.FSettleOrgID,
                FSTABLENAME = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSTABLENAME : string.Empty,
                FSrcBillDate = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSrcBillDate : new DateTime(1900, 1, 1),
                FOutBASICUNITQTY = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBASICUNITQTY : 0,
                FIsWholeBill = Math.Abs(p.FBASICUNITQTY) == Math.Abs(dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBASICUNITQTY : 0) ? true : false
            }).ToList();
            // FIsRevit is true only when a match with a non-zero FSID was found, so unmatched rows
            // are dropped here. FIsWholeBill compares absolute quantities: a business quantity of
            // -5 against an out-stock quantity of 5 gives true, and 3 against 5 gives false. Bills
            // without business rows are not revisited as in GrabByIV71, so no Msg3 change happens
            // in this class.
            return lstCostDataFinal.Where(p => p.FIsRevit).ToList();
        }

        /// <summary>
        /// 取业务类单据
        /// </summary>
        /// <returns></returns>
        private List<CostDataBusiness> GetBusinessBill()
        {
            List<CostDataBusiness> lstBusiness = new List<CostDataBusiness>();
            // A null or empty BillEntryID returns an empty list without querying.
            if (BillEntryID != null && BillEntryID.Count > 0)
            {
                StringBuilder sbSql = new StringBuilder();
                // The quantity is the match log's FCUROPENQTY and FSrcEntryID is its
                // FTARGETENTRYID. Both are reached from invoice entries through receivable entries
                // whose header has FSetAccountType '3'.
                sbSql.AppendFormat(@"select t2.fid,t2.fentryid,t1.fsettleorgid,t6.FCUROPENQTY as fbasicunitqty,t6.FTARGETENTRYID as FSrcEntryID ");
                sbSql.AppendFormat(@"from t_iv_salesic t1 ");
                sbSql.AppendFormat(@"inner join t_iv_salesicentry t2 on t1.fid=t2.fid ");
                sbSql.AppendFormat(@"inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FENTRYID, ',',1)) b) tryid on t2.FENTRYID=tryid.FID ",
                                    BillEntryID.Count);
                sbSql.AppendFormat(@"inner join t_iv_salesicentry_lk t3 on t2.fentryid=t3.fentryid and t3.fstablename like 't_AR_receivableEntry%' ");
                sbSql.AppendFormat(@"inner join t_ar_receivableentry t4 on t4.fid=t3.fsbillid and t4.fentryid=t3.fsid ");
                sbSql.AppendFormat(@"inner join t_ar_receivable t5 on t5.fid=t4.fid and t5.fsetaccounttype='3' ");
                // The subquery keeps distinct log rows from AR_receivable sources and matches them
                // on bill ID, row ID and bill number. Identical log rows therefore count once,
                // while rows that differ, for instance in FCUROPENQTY, still yield separate
                // results.
                sbSql.AppendFormat(@"inner join (select distinct fsrcbillid,fsrcbillno,fsrcrowid,FTARGETENTRYID,FCUROPENQTY from T_AR_BILLINGMATCHLOGENTRY where FSOURCEFROMID='{0}' ",
                                    "AR_receivable");
                sbSql.AppendFormat(@"           ) t6 on t6.fsrcbillid=t4.fid and t6.fsrcrowid=t4.fentryid and t6.fsrcbillno=t5.fbillno ");

                List<SqlParam> lstSqlParam = new List<SqlParam>();
                lstSqlParam.Add(new SqlParam("@FENTRYID", Kingdee.BOS.KDDbType.udt_inttable, BillEntryID.ToArray()));
                DynamicObjectCollection dycHistoryResult = DBUtils.ExecuteDynamicObject(Ctx, sbSql.ToString(), null, null, CommandType.Text, lstSqlParam.ToArray());
                if (dycHistoryResult != null && dycHistoryResult.Count > 0)
                {
                    // Each result row maps straight to a CostDataBusiness, with no ParentRow0ZF
                    // sign set as GrabByIV71 does.
                    lstBusiness.AddRange(dycHistoryResult.Select(p =>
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
            return lstBusiness;
        }
        #endregion
    }
}
