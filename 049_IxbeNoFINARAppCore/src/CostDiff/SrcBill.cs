/*
 * Loads the cost amount and base quantity of each entry of one bill type, for a given set of bill
 * IDs, into a dictionary. The key of each entry joins the bill type, accounting system, policy,
 * finance org, bill ID and entry ID. At construction the base class writes the distinct bill IDs
 * into a database temporary table, so an instance must exist before any query runs. GetOutCostInfo
 * groups the supplied adjustment rows by accounting dimension, resolves a history view for each
 * group and merges what the subclass's GetOutCostInfoBy returns. The sales initial out-stock
 * subclass skips that path: it reads its own bill tables and takes the dimensions from the
 * adjustment rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.AR.Common.BusinessEntity;
using IxbeNo.FIN.AR.Common.Core;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Contracts;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.ARAP;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.AR.App.Core.CostDiff
{
    /// <summary>
    /// 用于处理完工单出单价的出库单据类
    /// </summary>
    public class SrcBill
    {
        /// <summary>
        /// Context passed to every database call and service lookup in this class and its
        /// subclasses.
        /// </summary>
        protected Context Ctx { get; set; }

        /// <summary>
        /// The requested bill IDs with duplicates removed; the same values are loaded into the
        /// temporary table.
        /// </summary>
        protected List<long> OutBillId { get; set; }

        /// <summary>
        /// Name of the temporary table that holds OutBillId; each subclass query inner-joins it as
        /// "tid", which limits the results to the requested bills.
        /// </summary>
        protected string OutBillIdTabName { get; set; }

        /// <summary>
        /// 出库单据单别
        /// </summary>
        protected string FOUTFORMID { get; set; }

        /// <summary>
        /// 出库核算数据
        /// </summary>
        protected List<AdjustData> SrcCostDetailData { get; set; }

        /// <summary>
        /// Sets OutBillId before the temporary table is built because GetOutBillIdForTempTable
        /// reads it. For example, IDs [5, 5, 7] become [5, 7] and two rows are inserted. A null
        /// list throws in Distinct.
        /// </summary>
        public SrcBill(Context ctx, List<long> lstOutBillId, string outFormId, List<AdjustData> srcCostDetailData)
        {
            Ctx = ctx;
            OutBillId = lstOutBillId.Distinct().ToList();
            OutBillIdTabName = GetOutBillIdForTempTable();
            FOUTFORMID = outFormId;
            SrcCostDetailData = srcCostDetailData;
        }

        /// <summary>
        /// 得到临时表对象
        /// </summary>
        /// <returns></returns>
        protected string GetOutBillIdForTempTable()
        {
            // The table gets a fresh temporary name from the platform service, so each instance
            // has its own table.
            IDBService dbService = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
            string tabName = dbService.CreateTemporaryTableName(Ctx);
            string strSQL = string.Format(@"CREATE TABLE {0} (FID int default 0 )", tabName);
            Kingdee.BOS.App.Data.DBUtils.Execute(Ctx, strSQL);

            // The DataTable for the bulk insert is matched to the temporary table by name and has
            // a single Int64 FID column.
            List<KeyValuePair<string, System.Data.DbType>> names = new List<KeyValuePair<string, System.Data.DbType>>();
            names.Add(new KeyValuePair<string, System.Data.DbType>("FID", System.Data.DbType.Int64));
            DataTable dt = CommonFunction.GenerateMatchDataTable(tabName, names);
            // With no IDs, the table is created but left empty, and every query that joins it then
            // returns no rows.
            if (OutBillId != null && OutBillId.Count > 0)
            {
                foreach (long fid in OutBillId)
                {
                    System.Data.DataRow row = dt.NewRow();
                    row["FID"] = fid;
                    dt.Rows.Add(row);
                }
                Kingdee.BOS.App.Data.DBUtils.BulkInserts(Ctx, dt);
            }
            // The returned name is stored in OutBillIdTabName and substituted into the later SQL.
            return tabName;
        }

        /// <summary>
        ///  获取出库单据单别， 库存核算表名(isHistory区分历史期间表)，主键、分录ID之间的关系
        /// </summary>
        public virtual Dictionary<string, HSBillData> GetOutCostInfo()
        {
            //出库单据ID 查询出库单价
            Dictionary<string, HSBillData> outCostInfos = new Dictionary<string, HSBillData>();    
            // Null or empty adjustment data returns an empty dictionary without touching the
            // database.
            if (SrcCostDetailData != null && SrcCostDetailData.Count > 0)
            {
                // Keeps only the adjustment rows for this bill type and these bills, then reduces
                // them to distinct (system, org, policy) triples so that each view is queried
                // once. For example, rows (1,100,2), (1,100,2) and (1,200,2) give two groups.
                List<AdjustData> lstData = SrcCostDetailData.Where(p => p.FOUTFORMID == FOUTFORMID
                    && OutBillId.Contains(p.FBILLIDSRC)).GroupBy(p => new { p.FACCTSYS, p.FFINORGID, p.FACCTPOLICY }).Select(g =>
                        {
                            return new AdjustData()
                            {
                                FACCTSYS = g.Key.FACCTSYS,
                                FFINORGID = g.Key.FFINORGID,
                                FACCTPOLICY = g.Key.FACCTPOLICY
                            };
                        }).ToList();
                if (lstData != null && lstData.Count > 0)
                {
                    foreach (AdjustData item in lstData)
                    {
                        //2  获取系统会计年度、期间
                        Tuple<int, int> yearPeriod = CommonFunction.GetSystemCurrYearPeriod(Ctx, item.FACCTSYS, item.FFINORGID, item.FACCTPOLICY, "HS");
                        // The HS current year and period for the group pick which sequence view
                        // GetOutCostInfoBy reads.
                        string HSTableName = CostTableUtil.GetDefaultHistoryView(Ctx, "V_HS_OutInStockSeq", item.FACCTSYS, item.FFINORGID, item.FACCTPOLICY, yearPeriod.Item1, yearPeriod.Item2, 0, null);
                        var getOutCostInfos = GetOutCostInfoBy(HSTableName);
                        if (getOutCostInfos.Count > 0)
                        {
                            foreach (var iInfo in getOutCostInfos)
                            {
                                // Indexer assignment, so a key returned for more than one group
                                // keeps the last value instead of throwing as Add would.
                                outCostInfos[iInfo.Key] = iInfo.Value;
                            }
                        }                        
                    }
                }
            }
            return outCostInfos;
        }

        /// <summary>
        /// The base version returns an empty result, so a subclass that does not override it
        /// contributes nothing to GetOutCostInfo.
        /// </summary>
        protected virtual Dictionary<string, HSBillData> GetOutCostInfoBy(string HSTableName)
        {
            return new Dictionary<string, HSBillData>();
        }

        /// <summary>
        /// 得到出库的业务单据对象关键字
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected virtual string GetOutKey(DynamicObject item)
        {
            // The key order is bill type, system, policy, org, bill ID, entry ID, for example
            // "SAL_OUTSTOCK&1&2&100&5001&7". GetIniOutKey builds the same format from HSBillData,
            // so the keys from both paths match.
            return string.Format("{0}&{1}&{2}&{3}&{4}&{5}",
                item["FBILLFROMID"], item["FACCTSYSTEMID"],
                item["FACCTPOLICYID"], item["FFINORGID"],
                item["FBILLID"], item["FBILLENTRYID"]);
        }

        protected HSBillData ConvertToHSBillData(DynamicObject data)
        {
            // The query aliases must be exactly these column names, because every subclass query
            // feeds its rows through this mapping.
            return new HSBillData()
            {
                FOUTFORMID = Convert.ToString(data["FBILLFROMID"]),
                FACCTSYSTEMID = Convert.ToInt64(data["FACCTSYSTEMID"]),
                FFINORGID = Convert.ToInt64(data["FFINORGID"]),
                FACCTPOLICYID = Convert.ToInt64(data["FACCTPOLICYID"]),
                FBILLIDSRC = Convert.ToInt64(data["FBILLID"]),
                FBILLENTRYID = Convert.ToInt64(data["FBILLENTRYID"]),
                FCOSTAMT = Convert.ToDecimal(data["FCOSTAMT"]),
                FBASEQTY = Convert.ToDecimal(data["FBASEQTY"])
            };
        }

    }


    /// <summary>
    /// 研发领料重计
    /// </summary>
    public class SrcBillExconSume : SrcBill
    {
        /// <summary>
        /// Fixes the bill type to SUB_EXCONSUME.
        /// </summary>
        public SrcBillExconSume(Context ctx, List<long> lstOutBillId, List<AdjustData> srcCostDetailData)
            : base(ctx, lstOutBillId, "SUB_EXCONSUME", srcCostDetailData)
        {
            Ctx = ctx;
        }

        protected override Dictionary<string, HSBillData> GetOutCostInfoBy(string HSTableName)
        {
            StringBuilder sb = new StringBuilder();
            // The accounting dimension comes from CAL, reached through the outbound accounting
            // record, and not from the bill itself.
            sb.AppendFormat("select SEQ.FBILLFROMID,CAL.FACCTSYSTEMID,CAL.FFINORGID,CAL.FACCTPOLICYID,"); //单别、账簿、维度数据
            // The cost amount is the sequence view's FACCTGAMOUNT; the quantity is the entry's
            // base unit quantity, taken unchanged.
            sb.AppendFormat("SEQ.FBILLID,SEQ.FBILLENTRYID,SEQ.FACCTGAMOUNT AS FCOSTAMT,OE.FBASEUNITQTY AS FBASEQTY "); //单据ID、分录ID、成本金额、基本单位数量
            sb.AppendFormat("from T_SUB_EXCONSUME OH ");
            sb.AppendFormat("inner join {0} tid on OH.fid=tid.fid ", OutBillIdTabName);
            sb.AppendFormat("INNER JOIN T_SUB_EXCONSUMEENTRY OE ON OE.FID=OH.FID ");
            // Matches sequence rows by bill ID, entry ID and a literal bill type equal to the
            // FOUTFORMID passed to the base constructor.
            sb.AppendFormat("INNER JOIN {0} SEQ ON OH.FID=SEQ.FBILLID AND OE.FENTRYID=SEQ.FBILLENTRYID AND SEQ.FBILLFROMID='SUB_EXCONSUME' ", HSTableName);
            // Inner joins drop any sequence row that has no outbound accounting record or
            // dimension record.
            sb.AppendFormat("INNER JOIN T_HS_OUTACCTG ACCTG ON SEQ.FACCTGID=ACCTG.FID ");
            sb.AppendFormat("INNER JOIN T_HS_CALDIMENSIONS CAL ON ACCTG.FDIMENSIONID=CAL.FDIMENSIONID ");
            DynamicObjectCollection outCost = Kingdee.BOS.App.Data.DBUtils.ExecuteDynamicObject(Ctx, sb.ToString());
            Dictionary<string, HSBillData> outCostInfos = new Dictionary<string, HSBillData>();
            if (outCost != null && outCost.Count > 0)
            {
                foreach (DynamicObject item in outCost)
                {
                    // Rows that produce the same key overwrite each other, so the last one read
                    // wins.
                    outCostInfos[GetOutKey(item)] = ConvertToHSBillData(item);
                }
            }
            return outCostInfos;
        }
    }


    /// <summary>
    /// 销售即时出库单-重计
    /// </summary>
    public class SrcBillInitOutStock : SrcBill
    {
        /// <summary>
        /// Fixes the bill type to SAL_INITOUTSTOCK.
        /// </summary>
        public SrcBillInitOutStock(Context ctx, List<long> lstOutBillId, List<AdjustData> srcCostDetailData)
            : base(ctx, lstOutBillId, "SAL_INITOUTSTOCK", srcCostDetailData)
        {

        }

        /// <summary>
        /// 销售出库-业务取数 （核算维度数据从出库核算数据中获取）
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, HSBillData> GetOutCostInfo()
        {
            //2.1取事务表数据
            StringBuilder sb = new StringBuilder();
            // Reads the bill and entry finance tables directly rather than an HS view, so no year
            // or period lookup happens. The cost amount and quantity come from the entry's finance
            // row.
            sb.AppendFormat(@"select '{0}' as FBILLFROMID,t1.FID AS FBILLID,T2.FENTRYID as FBILLENTRYID,T3.FCOSTAMOUNT_LC as FCOSTAMT,t3.FPRICEBASEQTY as FBASEQTY ", "SAL_INITOUTSTOCK");
            // The dimension columns are zero placeholders; they are replaced below when adjustment
            // data matches the entry.
            sb.AppendLine(",0 as FACCTSYSTEMID,0 as FACCTPOLICYID,0 as FFINORGID ");
            sb.AppendFormat("from T_SAL_INITOUTSTOCK t1 ");
            sb.AppendFormat("inner join {0} tid on t1.fid=tid.fid ", OutBillIdTabName);
            sb.AppendFormat("inner join T_SAL_INITOUTSTOCKENTRY t2 on t1.fid=t2.fid ");
            sb.AppendFormat("inner join T_SAL_INITOUTSTOCKENTRY_F t3 on t2.fid=t3.fid and t2.fentryid=t3.fentryid ");
            DynamicObjectCollection outCost = Kingdee.BOS.App.Data.DBUtils.ExecuteDynamicObject(Ctx, sb.ToString());
            Dictionary<string, HSBillData> outCostInfos = new Dictionary<string, HSBillData>();
            if (outCost != null && outCost.Count > 0)
            {
                // Built only when the bill query returned rows.
                Dictionary<string, List<AcSys>> dicCostDetails = GetCostDetailBy();
                foreach (DynamicObject item in outCost)
                {
                    // This key pairs the entry ID with the adjustment row's FROWNOSRC, because
                    // that is how GetCostDetailBy keys its dictionary.
                    string strKey = string.Format("{0}&{1}", item["FBILLID"], item["FBILLENTRYID"]);
                    if (dicCostDetails.ContainsKey(strKey))
                    {
                        // Adds one copy of the entry for each distinct dimension triple. For
                        // example, entry 5001&7 with triples (1,2,100) and (3,2,100) yields two
                        // keys that differ in system ID.
                        foreach (var iAcs in dicCostDetails[strKey])
                        {
                            // A new HSBillData is built for each triple, so the copies do not
                            // share an object.
                            HSBillData cData = ConvertToHSBillData(item);
                            cData.FACCTSYSTEMID = iAcs.FACCTSYSTEMID;
                            cData.FACCTPOLICYID = iAcs.FACCTPOLICYID;
                            cData.FFINORGID = iAcs.FFINORGID;
                            outCostInfos[GetIniOutKey(cData)] = cData;
                        }                        
                    }
                    else
                    {
                        // With no matching adjustment data, the entry keeps the zero dimensions,
                        // for example "SAL_INITOUTSTOCK&0&0&0&5001&7".
                        outCostInfos[GetOutKey(item)] = ConvertToHSBillData(item);
                    }
                }
            }
            return outCostInfos;
        }

        /// <summary>
        /// Builds the same six-part format as GetOutKey, but from the already overwritten
        /// HSBillData fields.
        /// </summary>
        private string GetIniOutKey(HSBillData item)
        {
            return string.Format("{0}&{1}&{2}&{3}&{4}&{5}",
                item.FOUTFORMID, item.FACCTSYSTEMID,
                item.FACCTPOLICYID, item.FFINORGID,
                item.FBILLIDSRC, item.FBILLENTRYID);
        }

        /// <summary>
        /// Groups every adjustment row by bill ID and source row number, without filtering on bill
        /// type. Each group keeps its distinct (system, policy, org) triples in first-seen order.
        /// </summary>
        private Dictionary<string, List<AcSys>> GetCostDetailBy()
        {
            Dictionary<string, List<AcSys>> dicCostDetails = new Dictionary<string, List<AcSys>>();
            if (SrcCostDetailData != null && SrcCostDetailData.Count > 0)
            {
                foreach (AdjustData item in SrcCostDetailData)
                {
                    // Both key parts must be formatted the same way as FBILLID and FBILLENTRYID in
                    // GetOutCostInfo for the lookup to hit.
                    string strKey = string.Format("{0}&{1}", item.FBILLIDSRC, item.FROWNOSRC);
                    if (dicCostDetails.ContainsKey(strKey))
                    {
                        // Duplicate triples under one key are skipped, so the caller never emits
                        // the same key twice for one entry.
                        if (!AcsIsExists(dicCostDetails[strKey], item))
                        {
                            dicCostDetails[strKey].Add(ConvertToAcSys(item));
                        }
                    }
                    else
                    {
                        List<AcSys> lstAcs = new List<AcSys>();
                        lstAcs.Add(ConvertToAcSys(item));
                        dicCostDetails[strKey] = lstAcs;
                    }
                }
            }
            return dicCostDetails;
        }

        private bool AcsIsExists(List<AcSys> lstAcs, AdjustData dData)
        {
            bool bExists = false;
            // A linear scan is enough, because the list holds only the distinct triples of one
            // bill entry.
            foreach (AcSys item in lstAcs)
            {
                if (item.FACCTSYSTEMID == dData.FACCTSYS && item.FACCTPOLICYID == dData.FACCTPOLICY && item.FFINORGID == dData.FFINORGID)
                {
                    bExists = true;
                    break;
                }
            }
            return bExists;
        }

        private AcSys ConvertToAcSys(AdjustData dData)
        {
            return new AcSys()
            {
                FACCTSYSTEMID = dData.FACCTSYS,
                FACCTPOLICYID = dData.FACCTPOLICY,
                FFINORGID = dData.FFINORGID
            };
        }

        /// <summary>
        /// One accounting dimension triple attached to a bill entry.
        /// </summary>
        internal class AcSys
        {
            public long FACCTSYSTEMID { get; set; }

            public long FACCTPOLICYID { get; set; }

            public long FFINORGID { get; set; }
        }



    }

    /// <summary>
    /// 销售零售出库单-重计
    /// </summary>
    public class SrcBillOutStock : SrcBill
    {
        /// <summary>
        /// Fixes the bill type to SAL_OUTSTOCK.
        /// </summary>
        public SrcBillOutStock(Context ctx, List<long> lstOutBillId, List<AdjustData> srcCostDetailData)
            : base(ctx, lstOutBillId, "SAL_OUTSTOCK", srcCostDetailData)
        {
            Ctx = ctx;
        }

        protected override Dictionary<string, HSBillData> GetOutCostInfoBy(string HSTableName)
        {
            Dictionary<string, HSBillData> outCostInfos = new Dictionary<string, HSBillData>();
            //2.1取事务表数据
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select SEQ.FBILLFROMID,CAL.FACCTSYSTEMID,CAL.FFINORGID,CAL.FACCTPOLICYID,"); //单别、账簿、维度数据
            sb.AppendFormat("SEQ.FBILLID,SEQ.FBILLENTRYID,SEQ.FACCTGAMOUNT AS FCOSTAMT,OE.FBASEUNITQTY AS FBASEQTY "); //单据ID、分录ID、成本金额、基本单位数量
            sb.AppendFormat("from T_SAL_OUTSTOCK OH ");
            sb.AppendFormat("inner join {0} tid on OH.fid=tid.fid ", OutBillIdTabName);
            sb.AppendFormat("INNER JOIN T_SAL_OUTSTOCKENTRY OE ON OE.FID=OH.FID ");
            // The bill type filter uses FOUTFORMID, so it stays in line with the value passed to
            // the base constructor.
            sb.AppendFormat("INNER JOIN {0} SEQ ON OH.FID=SEQ.FBILLID AND OE.FENTRYID=SEQ.FBILLENTRYID AND SEQ.FBILLFROMID='{1}' ", HSTableName, FOUTFORMID);
            sb.AppendFormat("INNER JOIN T_HS_OUTACCTG ACCTG ON SEQ.FACCTGID=ACCTG.FID ");
            sb.AppendFormat("INNER JOIN T_HS_CALDIMENSIONS CAL ON ACCTG.FDIMENSIONID=CAL.FDIMENSIONID ");
            DynamicObjectCollection outCost = Kingdee.BOS.App.Data.DBUtils.ExecuteDynamicObject(Ctx, sb.ToString());
            if (outCost != null && outCost.Count > 0)
            {
                foreach (DynamicObject item in outCost)
                {
                    outCostInfos[GetOutKey(item)] = ConvertToHSBillData(item);
                }
            }
            return outCostInfos;
        }

    }

    /// <summary>
    /// 销售退料出库单-重计
    /// </summary>
    public class SrcBillReturnStock : SrcBill
    {
        /// <summary>
        /// Fixes the bill type to SAL_RETURNSTOCK.
        /// </summary>
        public SrcBillReturnStock(Context ctx, List<long> lstOutBillId, List<AdjustData> srcCostDetailData)
            : base(ctx, lstOutBillId, "SAL_RETURNSTOCK", srcCostDetailData)
        {
            Ctx = ctx;
        }

        protected override Dictionary<string, HSBillData> GetOutCostInfoBy(string HSTableName)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select SEQ.FBILLFROMID,CAL.FACCTSYSTEMID,CAL.FFINORGID,CAL.FACCTPOLICYID,"); //单别、账簿、维度数据
            // The base quantity is negated for returns, so an entry of 10 is reported as -10,
            // while the cost amount keeps the sequence view's sign.
            sb.AppendFormat("SEQ.FBILLID,SEQ.FBILLENTRYID,SEQ.FACCTGAMOUNT AS FCOSTAMT,OE.FBASEUNITQTY*-1 AS FBASEQTY "); //单据ID、分录ID、成本金额、基本单位数量
            sb.AppendFormat("from T_SAL_RETURNSTOCK OH ");
            sb.AppendFormat("inner join {0} tid on OH.fid=tid.fid ", OutBillIdTabName);
            sb.AppendFormat("INNER JOIN T_SAL_RETURNSTOCKENTRY OE ON OE.FID=OH.FID ");
            sb.AppendFormat("INNER JOIN {0} SEQ ON OH.FID=SEQ.FBILLID AND OE.FENTRYID=SEQ.FBILLENTRYID AND SEQ.FBILLFROMID='{1}' ", HSTableName, FOUTFORMID);
            sb.AppendFormat("INNER JOIN T_HS_OUTACCTG ACCTG ON SEQ.FACCTGID=ACCTG.FID ");
            sb.AppendFormat("INNER JOIN T_HS_CALDIMENSIONS CAL ON ACCTG.FDIMENSIONID=CAL.FDIMENSIONID ");
            DynamicObjectCollection outCost = Kingdee.BOS.App.Data.DBUtils.ExecuteDynamicObject(Ctx, sb.ToString());
            Dictionary<string, HSBillData> outCostInfos = new Dictionary<string, HSBillData>();
            if (outCost != null && outCost.Count > 0)
            {
                foreach (DynamicObject item in outCost)
                {
                    outCostInfos[GetOutKey(item)] = ConvertToHSBillData(item);
                }
            }
            return outCostInfos;
        }
    }

    /// <summary>
    /// 调拨入库单-重计
    /// </summary>
    public class SrcBillTransferIn : SrcBill
    {
        /// <summary>
        /// Fixes the bill type to STK_TRANSFERIN.
        /// </summary>
        public SrcBillTransferIn(Context ctx, List<long> lstOutBillId, List<AdjustData> srcCostDetailData)
            : base(ctx, lstOutBillId, "STK_TRANSFERIN", srcCostDetailData)
        {
            Ctx = ctx;
        }

        protected override Dictionary<string, HSBillData> GetOutCostInfoBy(string HSTableName)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select SEQ.FBILLFROMID,CAL.FACCTSYSTEMID,CAL.FFINORGID,CAL.FACCTPOLICYID,"); //单别、账簿、维度数据
            // A header whose direction is RETURN negates the quantity, so an entry of 8 becomes
            // -8; any other direction keeps it positive.
            sb.AppendFormat("SEQ.FBILLID,SEQ.FBILLENTRYID,SEQ.FACCTGAMOUNT AS FCOSTAMT,CASE WHEN OH.FTRANSFERDIRECT='RETURN' THEN -1 ELSE 1 END * OE.FBASEQTY AS FBASEQTY "); //单据ID、分录ID、成本金额、基本单位数量
            sb.AppendFormat("from T_STK_STKTRANSFERIN OH ");
            sb.AppendFormat("inner join {0} tid on OH.fid=tid.fid ", OutBillIdTabName);
            sb.AppendFormat("INNER JOIN T_STK_STKTRANSFERINENTRY OE ON OE.FID=OH.FID ");
            sb.AppendFormat("INNER JOIN {0} SEQ ON OH.FID=SEQ.FBILLID AND OE.FENTRYID=SEQ.FBILLENTRYID AND SEQ.FBILLFROMID='{1}' ", HSTableName, FOUTFORMID);
            sb.AppendFormat("INNER JOIN T_HS_OUTACCTG ACCTG ON SEQ.FACCTGID=ACCTG.FID ");
            sb.AppendFormat("INNER JOIN T_HS_CALDIMENSIONS CAL ON ACCTG.FDIMENSIONID=CAL.FDIMENSIONID ");
            DynamicObjectCollection outCost = Kingdee.BOS.App.Data.DBUtils.ExecuteDynamicObject(Ctx, sb.ToString());
            Dictionary<string, HSBillData> outCostInfos = new Dictionary<string, HSBillData>();
            if (outCost != null && outCost.Count > 0)
            {
                foreach (DynamicObject item in outCost)
                {
                    outCostInfos[GetOutKey(item)] = ConvertToHSBillData(item);
                }
            }
            return outCostInfos;
        }

    }

    /// <summary>
    /// 调拨出库单-重计
    /// </summary>
    public class SrcBillTransferOut : SrcBill
    {
        /// <summary>
        /// Fixes the bill type to STK_TRANSFEROUT.
        /// </summary>
        public SrcBillTransferOut(Context ctx, List<long> lstOutBillId, List<AdjustData> srcCostDetailData)
            : base(ctx, lstOutBillId, "STK_TRANSFEROUT", srcCostDetailData)
        {
            Ctx = ctx;
        }

        protected override Dictionary<string, HSBillData> GetOutCostInfoBy(string HSTableName)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select SEQ.FBILLFROMID,CAL.FACCTSYSTEMID,CAL.FFINORGID,CAL.FACCTPOLICYID,"); //单别、账簿、维度数据
            // The direction rule is the same as for transfer-in: RETURN headers give negative
            // quantities, and all others give positive ones.
            sb.AppendFormat("SEQ.FBILLID,SEQ.FBILLENTRYID,SEQ.FACCTGAMOUNT AS FCOSTAMT,CASE WHEN OH.FTRANSFERDIRECT='RETURN' THEN -1 ELSE 1 END * OE.FBASEQTY AS FBASEQTY "); //单据ID、分录ID、成本金额、基本单位数量
            sb.AppendFormat("from T_STK_STKTRANSFEROUT OH ");
            sb.AppendFormat("inner join {0} tid on OH.fid=tid.fid ", OutBillIdTabName);
            sb.AppendFormat("INNER JOIN T_STK_STKTRANSFEROUTENTRY OE ON OE.FID=OH.FID ");
            sb.AppendFormat("INNER JOIN {0} SEQ ON OH.FID=SEQ.FBILLID AND OE.FENTRYID=SEQ.FBILLENTRYID AND SEQ.FBILLFROMID='{1}' ", HSTableName, FOUTFORMID);
            sb.AppendFormat("INNER JOIN T_HS_OUTACCTG ACCTG ON SEQ.FACCTGID=ACCTG.FID ");
            sb.AppendFormat("INNER JOIN T_HS_CALDIMENSIONS CAL ON ACCTG.FDIMENSIONID=CAL.FDIMENSIONID ");
            DynamicObjectCollection outCost = Kingdee.BOS.App.Data.DBUtils.ExecuteDynamicObject(Ctx, sb.ToString());
            Dictionary<string, HSBillData> outCostInfos = new Dictionary<string, HSBillData>();
            if (outCost != null && outCost.Count > 0)
            {
                foreach (DynamicObject item in outCost)
                {
                    outCostInfos[GetOutKey(item)] = ConvertToHSBillData(item);
                }
            }
            return outCostInfos;
        }
    }

}
