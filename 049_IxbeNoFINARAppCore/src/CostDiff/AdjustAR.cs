/*
 * Collects the cost-entry rows of every receivable that shares a source bill row with the given
 * bills. It then serves the inherited adjustment flow: it sums those rows, loads their stored cost
 * amounts, finds detail rows whose summed cost differs from the entry total, and picks the
 * receivable row each difference is written to. Rows with settle type "2" and verify flag "2" get
 * extra handling. Their bills are flagged through FREDHOOKZF before summing when an entry's
 * quantity sign is opposite to its source entry, and their source-entry links later place the
 * differences of verify-flag "0" rows. Every query takes the bill ids as a table-valued @FID
 * parameter.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.AR.App.Core.CostDiff
{
    /// <summary>
    /// Receivable variant of the adjustment; it reads BusBillID, SrcCostDetailData and
    /// DefaultAcctsys from the base and changes the rows of SrcCostDetailData in place.
    /// </summary>
    public class AdjustAR : Adjust
    {
        public AdjustAR(Context ctx, List<long> lstBillID) : base(ctx, lstBillID, 1)
        {
            // Ctx is assigned again after the base constructor, so every query below runs with the
            // context passed here.
            this.Ctx = ctx;
        }

        #region 获取成本数据
        protected override List<AdjustData> GetBusCostEntry()
        {
            List<AdjustData> lstBusCostEntryData = new List<AdjustData>() ;
            // With no bill ids the method returns an empty list without querying; otherwise the
            // rows become AdjustData through ConvertToAdjData.
            if (this.BusBillID!=null && this.BusBillID.Count>0)
            {
                StringBuilder sbSql = new StringBuilder();
                // Selects cost entries of any receivable, not only the given ones, so all
                // receivables against the same source form, bill and row with the same settle
                // type, verify flag and red-blue flag are included; FREDHOOKZF starts at 0 here
                // and is set later by GetRedHookZF.
                sbSql.AppendFormat("select t3.FFORMIDSRC,t3.FBILLIDSRC,t3.FBILLNOSRC,t3.FROWNOSRC,t3.FACCTSYS,t3.FACCTPOLICY,t3.FFINORGID,t4.FSETACCOUNTTYPE,t4.FBYVERIFY,t4.FREDBLUE,0 as FREDHOOKZF,");
                sbSql.AppendFormat("    t3.FBASEQTY,t3.FCOSTAMT,t3.FID,t3.FENTRYID,t3.FDENTRYID ");
                sbSql.AppendFormat("from T_AR_SOCCOSTENTRY t3 ");
                sbSql.AppendFormat("inner join T_AR_RECEIVABLE t4 on t3.FID=t4.FID ");
                sbSql.AppendFormat("where exists ( ");
                sbSql.AppendFormat("    select t1.FSETACCOUNTTYPE,t1.FBYVERIFY,t1.FREDBLUE,t2.FOUTSTOCKTYPE,t2.FBILLNOSRC,t2.FROWNOSRC ");
                sbSql.AppendFormat("    from T_AR_RECEIVABLE t1 ");
                // GetSqlWithCardinality builds a subquery over the @FID table parameter, exposing
                // the ids as column fid for the join.
                sbSql.AppendFormat("    inner join ({0}) tid on t1.fid=tid.fid ", StringUtils.GetSqlWithCardinality(BusBillID.Count, "@FID", 1, true));
                sbSql.AppendFormat("    inner join T_AR_SOCCOSTENTRY t2 on t1.fid=t2.fid ");
                sbSql.AppendFormat("	where t2.FFORMIDSRC=t3.FFORMIDSRC and t2.FBILLIDSRC=t3.FBILLIDSRC and t2.FROWNOSRC=t3.FROWNOSRC ");
                sbSql.AppendFormat("	and t4.FSETACCOUNTTYPE=t1.FSETACCOUNTTYPE and t4.FBYVERIFY=t1.FBYVERIFY and t4.FREDBLUE=t1.FREDBLUE ");
                // Zero-quantity cost rows are dropped; the ordering puts verify flag "2" before
                // "0" within each settle type, and newest bills and entries first.
                sbSql.AppendFormat(") AND T3.FBASEQTY <>0 order by t4.FSETACCOUNTTYPE,t4.FBYVERIFY DESC,t3.FID DESC,t3.FENTRYID DESC ");
                List<SqlParam> parameters = new List<SqlParam>();
                // udt_inttable passes the whole id array as one table-typed parameter, matching
                // the @FID name used in the subquery.
                parameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, this.BusBillID.ToArray()));

                DynamicObjectCollection dycEntryCost = DBUtils.ExecuteDynamicObject(this.Ctx,
                    sbSql.ToString(), null, null, CommandType.Text, parameters.ToArray());

                lstBusCostEntryData = ConvertToAdjData(dycEntryCost);
            }
            return lstBusCostEntryData;
        }

        /// <summary>
        /// 获取源成本数据（按行合计）
        /// </summary>
        /// <returns></returns>
        protected override List<AdjustData> GetBusCostEntrySum()
        {
            // GetRedHookZF must run first because FREDHOOKZF is part of the grouping key, so
            // flagged rows are summed apart from unflagged rows of the same source row. Example:
            // two rows with equal keys, quantities 3 and 2 and costs 30 and 20, give one row with
            // 5 and 50; if only the second row's bill were flagged, two rows would result.
            GetRedHookZF();
            //（按单据和源单行合计），后面的金额取值处理都要处理正负红标识
            List<AdjustData> lstBusCostEntryData = SrcCostDetailData.GroupBy(p => new
            {
                p.FOUTFORMID,
                p.FBILLIDSRC,
                p.FROWNOSRC,
                p.FACCTSYS,
                p.FACCTPOLICY,
                p.FFINORGID,
                p.FSETACCOUNTTYPE,
                p.FBYVERIFY,
                p.FREDBLUE,
                p.FREDHOOKZF
            }).
            Select(g => new AdjustData
            {
                FOUTFORMID = g.Key.FOUTFORMID,
                FBILLIDSRC = g.Key.FBILLIDSRC,
                FROWNOSRC = g.Key.FROWNOSRC,
                FACCTSYS = g.Key.FACCTSYS,
                FACCTPOLICY = g.Key.FACCTPOLICY,
                FFINORGID = g.Key.FFINORGID,
                FSETACCOUNTTYPE = g.Key.FSETACCOUNTTYPE,
                FBYVERIFY = g.Key.FBYVERIFY,
                FREDBLUE = g.Key.FREDBLUE,
                FREDHOOKZF=g.Key.FREDHOOKZF,
                FBASEQTY = g.Sum(x => x.FBASEQTY),
                FCOSTAMT = g.Sum(x => x.FCOSTAMT)
            }).ToList();
            // FID, FENTRYID and the other non-key fields are left at their defaults in the summed
            // rows.
            return lstBusCostEntryData;
        }

        /// <summary>
        /// 获取红字冲蓝字/蓝字冲红字数据
        /// </summary>
        private void GetRedHookZF()
        {
            //需要处理红蓝冲数据
            List<long> lstRedHookIds = SrcCostDetailData.Where(p => p.FSETACCOUNTTYPE == "2" && p.FBYVERIFY=="2")
                .Select(p => p.FID).Distinct().ToList();
            // Only bills holding rows with settle type "2" and verify flag "2" are checked; when
            // there are none, nothing changes.
            if (lstRedHookIds!=null && lstRedHookIds.Count>0)
            {
                //符合红蓝冲的数据
                List<long> lstAll = lstRedHookIds.Distinct().ToList();
                Dictionary<long, long> dctRedHookZF = GetRedHookZFData(lstAll.Distinct().ToList());
                if (dctRedHookZF !=null && dctRedHookZF.Count>0)
                {
                    List<AdjustData> lstZF = SrcCostDetailData.Where(p => dctRedHookZF.ContainsKey(p.FID)).ToList();
                    foreach (var item in lstZF)
                    {
                        // The map is keyed by bill id only, so every row of a flagged bill gets
                        // the flag, including its rows with other settle types.
                        item.FREDHOOKZF = dctRedHookZF[item.FID];
                    }
                    // DctSrcCostDetailData is reassigned from GetSrcCostDetailDataBy only after
                    // flags have changed; when no bill is flagged this step is skipped and the
                    // earlier lookup stays.
                    this.DctSrcCostDetailData = GetSrcCostDetailDataBy();
                }
            }
        }

        /// <summary>
        /// 获取红冲数据
        /// </summary>
        /// <returns></returns>
        private Dictionary<long, long> GetRedHookZFData(List<long> lstRedHookIds)
        {
            Dictionary<long, long> dctRedHookZF = new Dictionary<long, long>();
            if (lstRedHookIds !=null && lstRedHookIds.Count>0)
            {
                StringBuilder sbSql = new StringBuilder();
                // A bill gets 1 when any of its entries has a base-unit quantity of the opposite
                // sign to the entry named by its FSRCROWID; equal signs or a zero quantity give 0.
                // Entries with no matching source entry drop out through the inner join. Example:
                // an entry of -4 against a source entry of 4 yields 1.
                sbSql.AppendFormat("select distinct t1.FID, case when t1.FBASICUNITQTY>0 and t2.FBASICUNITQTY<0 then 1 when t1.FBASICUNITQTY<0 and t2.FBASICUNITQTY>0 then 1 else 0 end as FREDHOOKZF ");
                sbSql.AppendFormat("from T_AR_RECEIVABLEENTRY t1 ");
                sbSql.AppendFormat("inner join T_AR_RECEIVABLEENTRY t2 on t1.FSRCROWID=t2.FENTRYID ");
                sbSql.AppendFormat("inner join ({0}) tid on t1.fid=tid.fid ", StringUtils.GetSqlWithCardinality(lstRedHookIds.Count, "@FID", 1, true));
                List<SqlParam> parameters = new List<SqlParam>();
                parameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstRedHookIds.ToArray()));

                DynamicObjectCollection result = DBUtils.ExecuteDynamicObject(this.Ctx,
                    sbSql.ToString(), null, null, CommandType.Text, parameters.ToArray());
                if (result !=null && result.Count>0)
                {
                    foreach (DynamicObject dyData in result)
                    {
                        // Only flag 1 is kept, so a bill that returns both 0 and 1 ends up
                        // flagged, and a bill that returns only 0 is absent from the map.
                        if (Convert.ToInt64(dyData["FREDHOOKZF"])>0)
                        {
                            dctRedHookZF[Convert.ToInt64(dyData["FID"])] = Convert.ToInt64(dyData["FREDHOOKZF"]);
                        }
                    }
                }
            }
            return dctRedHookZF;
        }
        #endregion


        #region 获取对应的源成本实际金额
        protected override void BindDiffEntryCost(List<AdjustData> busCostEntry)
        {
            // Keys have the form "FID&FENTRYID" on both sides, so the query rows and the items
            // must format their ids the same way to match.
            Dictionary<string, decimal> dctBusCost = new Dictionary<string, decimal>();
            List<long> lstIds = busCostEntry.Select(p => p.FID).Distinct().ToList();
            if (lstIds !=null && lstIds.Count > 0)
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendFormat("select t1.FID,t1.FENTRYID,t1.FCOSTAMT ");
                sbSql.AppendFormat("from T_AR_SOCCOSTENTRY t1 ");
                // Loads every cost entry of the bills involved, not only the entries in
                // busCostEntry.
                sbSql.AppendFormat("inner join ({0}) tid on t1.fid=tid.fid ", StringUtils.GetSqlWithCardinality(lstIds.Count, "@FID", 1, true));
                List<SqlParam> parameters = new List<SqlParam>();
                parameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstIds.ToArray()));

                DynamicObjectCollection dycResult = DBUtils.ExecuteDynamicObject(this.Ctx,
                    sbSql.ToString(), null, null, CommandType.Text, parameters.ToArray());

                if (dycResult !=null && dycResult.Count>0)
                {
                    string sKey;
                    foreach (DynamicObject dyData in dycResult)
                    {
                        sKey = string.Format("{0}&{1}", dyData["FID"], dyData["FENTRYID"]);
                        dctBusCost[sKey] = Convert.ToDecimal(dyData["FCOSTAMT"]);
                    }
                    string key;
                    foreach (var item in busCostEntry)
                    {
                        key = string.Format("{0}&{1}", item.FID, item.FENTRYID);
                        if (dctBusCost.ContainsKey(key))
                        {
                            // Items with no matching stored entry keep their previous FSRCCOSTAMT.
                            item.FSRCCOSTAMT = dctBusCost[key];
                        }
                    }
                }
            }
        }
        #endregion

        #region 获取存在差异的实体明细金额
        /// <summary>
        /// 获取存在差异的实体明细金额
        /// </summary>
        /// <param name="lstIds">单据内码列表</param>
        /// <returns></returns>
        protected override DynamicObjectCollection GetBusEntryCostForUpdate(List<long> lstIds)
        {
            // Returns null, not an empty collection, when the id list is null or empty, so callers
            // must check for null.
            DynamicObjectCollection dycResult = null;
            if (lstIds !=null && lstIds.Count>0)
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendFormat("select t1.FID,t2.FDENTRYID,sum(t2.FCOSTAMT) as FCOSTAMT ");
                sbSql.AppendFormat("from T_AR_RECEIVABLE t1 ");
                sbSql.AppendFormat("inner join ({0}) tid on t1.fid=tid.fid ", StringUtils.GetSqlWithCardinality(lstIds.Count, "@FID", 1, true));
                // DefaultAcctsys is written into the SQL text rather than passed as a parameter,
                // and it limits the sum to that accounting system.
                sbSql.AppendFormat("inner join T_AR_SOCCOSTENTRY t2 on t1.fid=t2.fid and t2.FACCTSYS={0} ", DefaultAcctsys);
                sbSql.AppendFormat("inner join T_AR_RECEIVABLEENTRY t3 on t3.FID=t2.FID and t3.FENTRYID=t2.FDENTRYID ");
                sbSql.AppendFormat("group by t1.FID,t2.FDENTRYID,t3.FCOSTAMTSUM ");
                // Only detail rows whose stored FCOSTAMTSUM differs from the summed cost are
                // returned, carrying the new sum. Example: FCOSTAMTSUM 100 against cost entries 60
                // and 30 returns that row with 90; entries that sum to 100 are left out.
                sbSql.AppendFormat("having t3.FCOSTAMTSUM<>sum(t2.FCOSTAMT) ");

                List<SqlParam> parameters = new List<SqlParam>();
                parameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstIds.ToArray()));

                dycResult = DBUtils.ExecuteDynamicObject(this.Ctx,
                    sbSql.ToString(), null, null, CommandType.Text, parameters.ToArray());
            }
            return dycResult;
        }
        #endregion


        /// <summary>
        /// 绑定差异源单行
        /// </summary>
        /// <param name="lstData"></param>
        protected override void BindDiffEntry(List<AdjustData> lstData)
        {
            // Built once per call; it maps a red entry, as bill id and entry id, to the entry it
            // was derived from.
            Dictionary<string, HookRed> dctHookLKRed = GetHookLKRed();
            // lstUse collects the rows already chosen for verify-flag "2" items in this call, so a
            // verify-flag "0" item can only match rows added before it, and the order of lstData
            // matters.
            List<AdjustData> lstUse = new List<AdjustData>();
            foreach (AdjustData item in lstData)
            {
                var bkey = GetBusKey(item);
                if (DctSrcCostDetailData.ContainsKey(bkey))
                {
                    var lstjData = DctSrcCostDetailData[bkey];
                    // For settle type "2" with verify flag "0", the target is a row linked through
                    // the hook map from a row chosen earlier. One in the current bills is
                    // preferred, then one in any bill, and last the newest row of the current
                    // bills.
                    if (item.FSETACCOUNTTYPE=="2" && item.FBYVERIFY=="0")
                    {
                        //获取红冲蓝数据，红冲蓝优先找本单据已经执行过的数据，如果没有，再找其他单据已经执行过的
                        var jD = GetHookDiffEntry(lstjData, lstUse, dctHookLKRed, true);
                        if (jD==null)
                        {
                            jD = GetHookDiffEntry(lstjData, lstUse, dctHookLKRed, false);
                        }
                        //如果还没找到，取本次单据中的最后一行
                        if (jD==null)
                        {
                            // Takes the highest FENTRYID among candidate rows that belong to the
                            // bills being adjusted; if none of them do, the item stays unchanged.
                            jD = lstjData.Where(p => this.BusBillID.Contains(p.FID)).OrderByDescending(x => x.FENTRYID).FirstOrDefault();
                        }
                        if (jD !=null)
                        {
                            item.FID = jD.FID;
                            item.FENTRYID = jD.FENTRYID;
                         }
                    }
                    else
                    {
                        // All other items go straight to the highest-FENTRYID row of the current
                        // bills.
                        var jD = lstjData.Where(p => this.BusBillID.Contains(p.FID)).OrderByDescending(x => x.FENTRYID).FirstOrDefault();
                        if (jD!=null)
                        {
                            item.FID = jD.FID;
                            item.FENTRYID = jD.FENTRYID;
                            // Only these rows are remembered, so later verify-flag "0" items can
                            // be routed to the entries they were derived from.
                            if (item.FSETACCOUNTTYPE == "2" && item.FBYVERIFY == "2")
                            {
                                lstUse.Add(jD);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans candidate rows in order and returns the first whose FID and FDENTRYID equal the
        /// source entry of any used row. With isContain true the match must also belong to
        /// BusBillID; otherwise any bill is accepted. Returns null when nothing matches or
        /// lstRedHook is empty.
        /// </summary>
        private AdjustData GetHookDiffEntry(List<AdjustData> lstjData,List<AdjustData> lstRedHook,
            Dictionary<string, HookRed> dctHookLkRed,bool isContain)
        {
            foreach (AdjustData data in lstjData)
            {
                foreach (AdjustData data1 in lstRedHook)
                {
                    // The used row's FDENTRYID is the key part here, matching the fredentryid
                    // written by GetHookLKRed.
                    string bkey = string.Format("{0}&{1}", data1.FID, data1.FDENTRYID);
                    if (dctHookLkRed.ContainsKey(bkey)
                        && data.FID== dctHookLkRed[bkey].fhookid && data.FDENTRYID== dctHookLkRed[bkey].fhookentryid)
                    {
                        if (isContain)
                        {
                            if (BusBillID.Contains(data.FID))
                            {
                                return data;
                            }
                        }
                        else
                        {
                            return data;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取红冲蓝明细数据
        /// </summary>
        /// <returns></returns>
        private Dictionary<string,HookRed> GetHookLKRed()
        {
            // Returns an empty map when no row has settle type "2" and verify flag "2".
            Dictionary<string, HookRed> dctHookLKRed = new Dictionary<string, HookRed>();
            //需要处理红蓝冲数据
            List<long> lstIds = SrcCostDetailData.Where(p => p.FSETACCOUNTTYPE == "2" && p.FBYVERIFY == "2")
                .Select(p => p.FID).Distinct().ToList();
            if (lstIds !=null && lstIds.Count>0)
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendFormat("select t1.fid as fredid,t2.fentryid as fredentryid, t3.FID as fhookid,t3.FENTRYID as fhookentryid ");
                sbSql.AppendFormat("from T_AR_RECEIVABLE t1 ");
                sbSql.AppendFormat("inner join ({0}) tid on t1.fid=tid.fid ", StringUtils.GetSqlWithCardinality(lstIds.Count, "@FID", 1, true));
                sbSql.AppendFormat("inner join T_AR_RECEIVABLEENTRY t2 on t1.fid=t2.fid ");
                // Joins on entry id alone, so the source entry may belong to any receivable;
                // entries without a matching source row drop out.
                sbSql.AppendFormat("inner join T_AR_RECEIVABLEENTRY t3 on t3.fentryid=t2.fsrcrowid ");
                List<SqlParam> parameters = new List<SqlParam>();
                parameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstIds.ToArray()));

                DynamicObjectCollection dycResult = DBUtils.ExecuteDynamicObject(this.Ctx,
                    sbSql.ToString(), null, null, CommandType.Text, parameters.ToArray());

                if (dycResult !=null && dycResult.Count>0)
                {
                    string sKey;
                    HookRed hookRed;
                    foreach (DynamicObject dyData in dycResult)
                    {
                        // Each red entry gets one map entry; a repeated key keeps the last row
                        // read.
                        sKey = string.Format("{0}&{1}", dyData["fredid"], dyData["fredentryid"]);
                        hookRed = new HookRed();
                        hookRed.fhookid = Convert.ToInt64(dyData["fhookid"]);
                        hookRed.fhookentryid = Convert.ToInt64(dyData["fhookentryid"]);
                        dctHookLKRed[sKey] = hookRed;
                    }
                }
            }
            return dctHookLKRed;
        }

        /// <summary>
        /// Holds the bill id and entry id of the receivable entry that a red entry was derived
        /// from.
        /// </summary>
        internal class HookRed
        {
            /// <summary>
            /// 对应源单ID
            /// </summary>
            public long fhookid { get; set; }

            /// <summary>
            /// 对应源单明细ID
            /// </summary>
            public long fhookentryid { get; set; }
        }

        
    }
}
