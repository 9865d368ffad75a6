/*
 * Collects cost rows for receivables settled by red-blue matching and feeds them into the base
 * Grab cost routine. GetCost drives the flow. GetBusinessBill reads the matched receivable lines
 * for BillEntryID and tags zero-quantity lines with ParentRow0ZF, using GetBillZF and the base
 * initialization lookup. GetOutStockByRedHook then loads the outbound rows those lines point to
 * and pairs them bill by bill, in BillID order, through GetOutStockUnionOutAndBus. Each pair
 * either keeps the outbound row, signed by GetSymbol, or keeps each receivable line with outbound
 * details copied in. The rows then pass through the base whole-bill, cost-fetch and save steps.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.FIN;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.IV;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    /// <summary>
    /// 获取红蓝匹配匹配单源单
    /// </summary>
    public class GrabByRedHook : Grab
    {
        /// <summary>
        /// Forwards ctx and dctBillInfo to the base together with the fixed value 1; BillID,
        /// BillEntryID, BillInfo and ReturnData used below are base members.
        /// </summary>
        public GrabByRedHook(Context ctx, List<long> lstBillID, Dictionary<long, List<DynamicObject>> dctBillInfo)
            : base(ctx, dctBillInfo, 1)
        {
        }

        /// <summary>
        /// 获取成本数据
        /// </summary>
        /// <returns></returns>
        public override Dictionary<long, Dictionary<long, GetCostResult>> GetCost()
        {
            // A BillInfo that is non-null but empty ends the call here; a null BillInfo does not
            // stop here and goes on to the queries.
            if (BillInfo != null && BillInfo.Count <= 0)
            {
                return ReturnData;
            }
            List<CostData> lstOutBill = GetOutStockByRedHook();
            // With no outbound rows there is nothing to cost, so ReturnData is returned without
            // the cost and save steps running.
            if (lstOutBill == null || !lstOutBill.Any())
            {
                return ReturnData;
            }

            //处理数据是否是整单
            GetIsWholeBill(lstOutBill);

            // Whole-bill marking runs on the list before costs are fetched from it, and the save
            // step receives both the cost parameters and the same rows.
            List<IVCostParamsObject> lstCostParams = GetCostDataFromHS(lstOutBill);
            //保存成本计算日志
            SaveCostData(lstCostParams, lstOutBill, 1);
            return ReturnData;
        }

        /// <summary>
        /// 按红蓝匹配单取数
        /// </summary>
        /// <returns></returns>
        private List<CostData> GetOutStockByRedHook()
        {
            // Receivable lines are read first because their FSrcEntryID values are the keys for
            // loading outbound rows; SetMsgType3 then receives both lists before any pairing.
            List<CostDataBusiness> lstRedHook = GetBusinessBill();
            //业务单源单ID
            List<long> lstSrcEntryID = lstRedHook.Select(p => p.FSrcEntryID).Distinct().ToList();
            //出库单
            List<CostData> lstOutBill = GetOutStock(lstSrcEntryID);
            //处理负数出库单
            SetMsgType3(lstRedHook, lstOutBill);
            List<CostData> lstResult = new List<CostData>();
            // Groups receivable lines by receivable bill FID so each bill in BillID is paired only
            // with its own lines.
            Dictionary<long, List<CostDataBusiness>> dctBusBill = lstRedHook.GroupBy(x => x.FID).ToDictionary(x => x.Key, y => y.ToList());
            // Walking BillID rather than the groups keeps the output in BillID order and skips
            // bills that produced no matched lines.
            foreach (long lngBillID in BillID)
            {
                if (dctBusBill.ContainsKey(lngBillID))
                {
                    List<CostDataBusiness> lstBus = dctBusBill[lngBillID];
                    // Outbound rows are matched by FEntryID against this bill's FSrcEntryID
                    // values. An outbound row referenced by two bills therefore lands in both
                    // subsets. Example: lines with sources 100 and 101 pick only outbound rows 100
                    // and 101.
                    List<CostData> lstBillOut = lstOutBill.Where(p => lstBus.Select(q => q.FSrcEntryID).ToList().Contains(p.FEntryID)).ToList();
                    lstResult.AddRange(GetOutStockUnionOutAndBus(lstBus, lstBillOut));
                }
            }
            return lstResult;
        }

        /// <summary>
        /// 获取业务单和出库单互相关联的数据
        /// </summary>
        /// <param name="lstBusBill"></param>
        /// <param name="lstOutBill"></param>
        /// <returns></returns>
        protected override List<CostData> GetOutStockUnionOutAndBus(List<CostDataBusiness> lstBusBill, List<CostData> lstOutBill)
        {
            List<CostData> lstResult = new List<CostData>();
            // If either side is empty, an empty list is returned.
            if (lstBusBill.Count > 0 && lstOutBill.Count > 0)
            {
                // Both lookups keep only the first row per key. When several receivable lines
                // share one source entry, the whole-bill branch takes FID, FEntryID and settlement
                // org from the first of them.
                Dictionary<long, CostDataBusiness> dctBusBill = lstBusBill.GroupBy(x => x.FSrcEntryID).ToDictionary(x => x.Key, y => y.FirstOrDefault());
                Dictionary<long, CostData> dctOutBill = lstOutBill.GroupBy(x => x.FEntryID).ToDictionary(x => x.Key, y => y.FirstOrDefault());
                List<long> lstSrcEntryID = lstBusBill.Select(p => p.FSrcEntryID).Distinct().ToList();
                foreach (long lngStryID in lstSrcEntryID)
                {
                    // The base check IsSumQtyEqualForEntry decides, per source entry, which side
                    // supplies the rows: outbound rows in this branch, receivable lines in the
                    // other.
                    if (IsSumQtyEqualForEntry(lstBusBill, lstOutBill, lngStryID))//出库单是全额红冲
                    {
                        //红冲单需要抛成本的行
                        lstResult.AddRange(lstOutBill.Where(p => p.FEntryID == lngStryID).Select(p => new CostData
                        {
                            FID = dctBusBill.ContainsKey(p.FEntryID) ? dctBusBill[p.FEntryID].FID : 0,
                            FEntryID = dctBusBill.ContainsKey(p.FEntryID) ? dctBusBill[p.FEntryID].FEntryID : 0,
                            FSID = p.FSID,
                            FFormID = p.FFormID,
                            FOutBillId = p.FOutBillId,
                            FOutBillNo = p.FOutBillNo,
                            FSSEQ = p.FSSEQ,
                            FIsRevit = p.FIsRevit,
                            FBASICUNITQTY = p.FBASICUNITQTY * GetSymbol(lstBusBill, lstOutBill, p.FEntryID),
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
                        // Each receivable line becomes its own row with its own quantity, and
                        // outbound details come from the first outbound row for its source entry.
                        // Example: lines of -3 and -2 against source 100 give two rows, -3 and -2.
                        // With no matching outbound row, FIsRevit is false and the row is dropped
                        // below.
                        lstResult.AddRange(lstBusBill.Where(p => p.FSrcEntryID == lngStryID).Select(p => new CostData
                            {
                                FID = p.FID,
                                FEntryID = p.FEntryID,
                                FSID = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSID : 0,
                                FFormID = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FFormID : string.Empty,
                                FOutBillId = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBillId : 0,
                                FOutBillNo = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBillNo : string.Empty,
                                FSSEQ = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSSEQ : 0,
                                FIsRevit = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSID == 0 ? false : true : false,
                                FBASICUNITQTY = p.FBASICUNITQTY,
                                SettleOrg = p.FSettleOrgID,
                                FSTABLENAME = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSTABLENAME : string.Empty,
                                FSrcBillDate = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSrcBillDate : new DateTime(1900, 1, 1),
                                FOutBASICUNITQTY = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBASICUNITQTY : 0,
                                FIsWholeBill = false,
                                ParentRow0ZF = p.ParentRow0ZF
                            }).ToList());
                    }
                }
            }
            // Only rows flagged FIsRevit are kept. In the whole-bill branch that flag is copied
            // from the outbound row; in the other it means a matched outbound row with a nonzero
            // FSID.
            return lstResult.Where(p => p.FIsRevit).ToList();
        }

        /// <summary>
        /// 两方单据数量之和为0时返回 -1，否则返回 1
        /// </summary>
        /// <param name="lstRedHook"></param>
        /// <param name="lstOutBill"></param>
        /// <param name="lngSrcEntryID"></param>
        /// <returns></returns>
        private decimal GetSymbol(List<CostDataBusiness> lstRedHook, List<CostData> lstOutBill, long lngSrcEntryID)
        {
            // Totals every receivable line for the source entry into one object; the result is
            // null when no line matches.
            CostDataBusiness redhook = lstRedHook.Where(p => p.FSrcEntryID == lngSrcEntryID)
                                                 .GroupBy(p => new { p.FSrcEntryID })
                                                 .Select(g => new CostDataBusiness
                                                    {
                                                        FSrcEntryID = g.Key.FSrcEntryID,
                                                        FBASICUNITQTY = g.Sum(x => x.FBASICUNITQTY)
                                                    }).FirstOrDefault();
            // Totals every outbound row for the same entry the same way; the result is null when
            // no row matches.
            CostData sourceout = lstOutBill.Where(p => p.FEntryID == lngSrcEntryID)
                                                   .GroupBy(p => new { p.FEntryID })
                                                   .Select(g => new CostData
                                                   {
                                                        FEntryID = g.Key.FEntryID,
                                                        FBASICUNITQTY = g.Sum(x => x.FBASICUNITQTY)
                                                   }).FirstOrDefault();
            // Example: receivable lines of -3 and -2 against outbound 5 give -5 + 5 = 0, so -1 is
            // returned and the whole-bill quantity 5 becomes -5. Totals of -3 against 5, or a side
            // with no rows, give 1 and the quantity is kept.
            if (redhook != null && sourceout != null && redhook.FBASICUNITQTY + sourceout.FBASICUNITQTY == 0)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// 通过红蓝应收单计算需要抛成本的单据
        /// </summary>
        /// <returns></returns>
        private List<CostDataBusiness> GetBusinessBill()
        {
            List<CostDataBusiness> lstResult = new List<CostDataBusiness>();
            // Without any BillEntryID the query is skipped and an empty list is returned, which
            // makes GetCost exit early.
            if (BillEntryID != null && BillEntryID.Count > 0)
            {
                StringBuilder strSql = new StringBuilder();
                strSql.AppendFormat("select a4.FSOURCETYPE,a2.FID,a2.FENTRYID,a2.FSRCROWID as FSrcEntryID,a1.FSETTLEORGID,a2.FBASICUNITQTY ");
                strSql.AppendFormat("from T_AR_RECEIVABLE a1 ");
                // Starts from receivable lines whose header has FBYVERIFY '2' and FSETACCOUNTTYPE
                // '2'.
                strSql.AppendFormat("inner join T_AR_RECEIVABLEENTRY a2 on a1.fid=a2.fid and a1.FBYVERIFY='2' and a1.FSETACCOUNTTYPE='2' ");
                // The entry ID list is passed as a table parameter and split in SQL, and the
                // cardinality hint is given its size.
                strSql.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on a2.fentryid=tid.FID ", BillEntryID.Count);
                // The source receivable is found by bill number rather than ID, and its entry by
                // FSRCROWID. A line whose source is not such a receivable yields no row.
                strSql.AppendFormat("inner join T_AR_RECEIVABLE a3 on a2.FSOURCEBILLNO=a3.FBILLNO and a3.FSETACCOUNTTYPE='2' and a3.FBYVERIFY='0' ");
                strSql.AppendFormat("inner join T_AR_RECEIVABLEENTRY a4 on a4.FID=a3.fid and a2.FSRCROWID=a4.FENTRYID ");

                List<SqlParam> paramss = new List<SqlParam>();
                paramss.Add(new SqlParam("@FID", KDDbType.udt_inttable, BillEntryID.ToArray()));
                DynamicObjectCollection dyData = DBUtils.ExecuteDynamicObject(Ctx, strSql.ToString(), null, null, CommandType.Text, paramss.ToArray());
                if (dyData != null && dyData.Count > 0)
                {
                    // The initialization lookup and the GetBillZF list are each fetched once for
                    // the whole result, not once per row.
                    List<long> lstScrID = dyData.Select(p => Convert.ToInt64(p["FSrcEntryID"])).Distinct().ToList();
                    //关联了初始化的单据
                    List<long> lstInit = GetIniTHEntryIds(lstScrID);
                    List<long> lstBillZF = GetBillZF();
                    foreach (DynamicObject dy in dyData)
                    {
                        CostDataBusiness model = new CostDataBusiness();
                        model.FID = Convert.ToInt64(dy["FID"]);
                        model.FEntryID = Convert.ToInt64(dy["FENTRYID"]);
                        model.FSrcEntryID = Convert.ToInt64(dy["FSrcEntryID"]);
                        model.FBASICUNITQTY = Convert.ToDecimal(dy["FBASICUNITQTY"]);
                        model.FSettleOrgID = Convert.ToInt64(dy["fsettleorgId"]);
                        // Only zero-quantity lines get a ParentRow0ZF value here; for all other
                        // lines it is left unset by this method.
                        if (Convert.ToDecimal(dy["FBASICUNITQTY"]) == 0)
                        {
                            // For a return-stock source the value is -1 unless the bill is in the
                            // GetBillZF list. For a source linked to an initialization bill it is
                            // +1 if the bill is in the list, else -1. For any other source it is
                            // -1 only if the bill is in the list.
                            if (Convert.ToString(dy["FSOURCETYPE"]) == "SAL_RETURNSTOCK")//出库单的负数
                            {
                                if (!lstBillZF.Contains(Convert.ToInt64(dy["FID"])))
                                {
                                    model.ParentRow0ZF = 0 - (decimal)1;
                                }
                            }
                            else if (lstInit.Contains(model.FSrcEntryID))//关联了初始化单据
                            {
                                if (lstBillZF.Contains(Convert.ToInt64(dy["FID"])))
                                {
                                    model.ParentRow0ZF = (decimal)1;
                                }
                                else
                                {
                                    model.ParentRow0ZF = 0 - (decimal)1;
                                }
                            }
                            else
                            {
                                if (lstBillZF.Contains(Convert.ToInt64(dy["FID"])))
                                {
                                    model.ParentRow0ZF = 0 - (decimal)1;
                                 }
                            }
                        }
                        lstResult.Add(model);
                    }
                }
            }
            return lstResult;
        }

        /// <summary>
        /// 根据红蓝匹配日志源单获取是否是反的单据
        /// </summary>
        /// <returns></returns>
        private List<long> GetBillZF()
        {
            List<long> lstResult = new List<long>();
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("select t1.FSRCBILLID from T_AR_RECMACTHLOGENTRY t1 ");
            // The lookup is keyed by receivable bill ID from BillID, and the FSRCBILLID values it
            // returns are compared with each line's FID in GetBusinessBill.
            strSql.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t1.FSRCBILLID=tid.FID ", BillID.Count);
            // Both log entry levels are limited to AR_receivable sources.
            strSql.AppendFormat("inner join T_AR_RECMACTHLOG t2 on t1.FID=t2.FID and t1.FSOURCEFROMID='{0}' ", "AR_receivable");
            strSql.AppendFormat("inner join T_AR_BILLINGMATCHLOG t3 on t2.FBILLMATCHLOGID=t3.FID ");
            strSql.AppendFormat("inner join T_AR_BILLINGMATCHLOGENTRY t4 on t3.FID=t4.FID and t4.FSOURCEFROMID='{0}' ", "AR_receivable");
            // A bill qualifies only if its match log links, through the billing match log, to a
            // receivable with FSETACCOUNTTYPE '3' and FREDBLUE '0'.
            strSql.AppendFormat("inner join T_AR_RECEIVABLE t5 on t4.FSRCBILLID=t5.FID and t5.FSETACCOUNTTYPE ='3' and t5.FREDBLUE='0' ");

            List<SqlParam> paramss = new List<SqlParam>();
            paramss.Add(new SqlParam("@FID", KDDbType.udt_inttable, BillID.ToArray()));
            DynamicObjectCollection dyData = DBUtils.ExecuteDynamicObject(Ctx, strSql.ToString(), null, null, CommandType.Text, paramss.ToArray());
            if (dyData != null && dyData.Count > 0)
            {
                // Duplicates are removed; when no row comes back, the list stays empty rather than
                // null.
                lstResult = dyData.Select(p => Convert.ToInt64(p["FSRCBILLID"])).Distinct().ToList();
            }
            return lstResult;
        }
    }
}
