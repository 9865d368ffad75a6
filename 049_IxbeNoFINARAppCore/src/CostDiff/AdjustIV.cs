/*
 * Does the receivable adjustment's work for sales invoices, reading T_IV_SALESIC,
 * T_IV_SALESICENTRY and T_IV_SOCCOSTENTRY. It loads the cost rows of invoices that share a source
 * bill row, red-blue flag and form id with the given bills, and loads their stored cost amounts.
 * It also reports detail rows whose summed cost differs from the entry total. Settle type and
 * verify flag come back as a single space, and the summing and row binding are not overridden
 * here, so they stay with the base class.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.AR.App.Core.CostDiff
{
    /// <summary>
    /// Only the cost query, the cost binding and the difference query are overridden in this class.
    /// </summary>
    public class AdjustIV:Adjust
    {
        public AdjustIV(Context ctx, List<long> lstBillID) : base(ctx, lstBillID, 2)
        {
            // Ctx is reassigned after the base constructor so every query here uses this context.
            this.Ctx = ctx;
        }

        #region 获取成本数据
        protected override List<AdjustData> GetBusCostEntry()
        {
            List<AdjustData> lstBusCostEntryData = new List<AdjustData>() ;
            // Returns an empty list without querying when no bill ids are given.
            if (this.BusBillID!=null && this.BusBillID.Count>0)
            {
                StringBuilder sbSql = new StringBuilder();
                // FSETACCOUNTTYPE and FBYVERIFY are the literal ' ' for every row, so all rows
                // carry the same values for them, and FREDHOOKZF is 0.
                sbSql.AppendFormat("select t3.FFORMIDSRC,t3.FBILLIDSRC,t3.FBILLNOSRC,t3.FROWNOSRC,t3.FACCTSYS,t3.FACCTPOLICY,t3.FFINORGID,' ' as FSETACCOUNTTYPE,' ' as FBYVERIFY,t4.FREDBLUE,0 as FREDHOOKZF,");
                sbSql.AppendFormat("t3.FBASEQTY,t3.FCOSTAMT,t3.FID,t3.FENTRYID,t3.FDENTRYID ");
                sbSql.AppendFormat("from T_IV_SOCCOSTENTRY t3 ");
                sbSql.AppendFormat("inner join T_IV_SALESIC t4 on t3.FID=t4.FID ");
                sbSql.AppendFormat("where exists ( ");
                sbSql.AppendFormat("    select distinct t1.FREDBLUE,t1.FFORMID,t2.FOUTSTOCKTYPE,t2.FBILLNOSRC,t2.FROWNOSRC ");
                sbSql.AppendFormat("    from T_IV_SALESIC t1 ");
                sbSql.AppendFormat("    inner join ({0}) tid on t1.fid=tid.fid ", StringUtils.GetSqlWithCardinality(BusBillID.Count, "@FID", 1, true));
                sbSql.AppendFormat("    inner join T_IV_SOCCOSTENTRY t2 on t1.fid=t2.fid ");
                sbSql.AppendFormat("	where t2.FFORMIDSRC=t3.FFORMIDSRC and t2.FBILLIDSRC=t3.FBILLIDSRC and t2.FROWNOSRC=t3.FROWNOSRC ");
                // Candidate invoices must match the given bills on red-blue flag and form id, as
                // well as on source form, bill and row.
                sbSql.AppendFormat("	and t4.FREDBLUE=t1.FREDBLUE and t4.FFORMID=t1.FFORMID ");
                // Zero-quantity rows are excluded; there is no ORDER BY, so rows come back in
                // whatever order the database returns.
                sbSql.AppendFormat(") AND T3.FBASEQTY <>0 ");
                List<SqlParam> parameters = new List<SqlParam>();
                parameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, this.BusBillID.ToArray()));

                DynamicObjectCollection dycEntryCost = DBUtils.ExecuteDynamicObject(this.Ctx,
                    sbSql.ToString(), null, null, CommandType.Text, parameters.ToArray());

                lstBusCostEntryData = ConvertToAdjData(dycEntryCost);
            }
            return lstBusCostEntryData;
        }
        #endregion

      

        protected override void BindDiffEntryCost(List<AdjustData> busCostEntry)
        {
            Dictionary<string, decimal> dctBusCost = new Dictionary<string, decimal>();
            // Only the invoices present in busCostEntry are queried; an empty list leaves every
            // item unchanged.
            List<long> lstIds = busCostEntry.Select(p => p.FID).Distinct().ToList();
            if (lstIds != null && lstIds.Count > 0)
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendFormat("select t1.FID,t1.FENTRYID,t1.FCOSTAMT ");
                sbSql.AppendFormat("from T_IV_SOCCOSTENTRY t1 ");
                sbSql.AppendFormat("inner join ({0}) tid on t1.fid=tid.fid ", StringUtils.GetSqlWithCardinality(lstIds.Count, "@FID", 1, true));
                List<SqlParam> parameters = new List<SqlParam>();
                parameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstIds.ToArray()));

                DynamicObjectCollection dycResult = DBUtils.ExecuteDynamicObject(this.Ctx,
                    sbSql.ToString(), null, null, CommandType.Text, parameters.ToArray());

                if (dycResult != null && dycResult.Count > 0)
                {
                    string sKey;
                    foreach (DynamicObject dyData in dycResult)
                    {
                        // Keys have the form "FID&FENTRYID" on both sides; items whose key is not
                        // found keep their FSRCCOSTAMT.
                        sKey = string.Format("{0}&{1}", dyData["FID"], dyData["FENTRYID"]);
                        dctBusCost[sKey] = Convert.ToDecimal(dyData["FCOSTAMT"]);
                    }
                    string key;
                    foreach (var item in busCostEntry)
                    {
                        key = string.Format("{0}&{1}", item.FID, item.FENTRYID);
                        if (dctBusCost.ContainsKey(key))
                        {
                            item.FSRCCOSTAMT = dctBusCost[key];
                        }
                    }
                }
            }
        }

        protected override DynamicObjectCollection GetBusEntryCostForUpdate(List<long> lstIds)
        {
            // Null, not an empty collection, is returned for a null or empty id list.
            DynamicObjectCollection dycResult = null;
            if (lstIds !=null && lstIds.Count>0)
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendFormat("select t1.FID,t2.FDENTRYID,sum(t2.FCOSTAMT) as FCOSTAMT ");
                sbSql.AppendFormat("from T_IV_SALESIC t1 ");
                sbSql.AppendFormat("inner join ({0}) tid on t1.fid=tid.fid ", StringUtils.GetSqlWithCardinality(lstIds.Count, "@FID", 1, true));
                // DefaultAcctsys is formatted into the SQL text and restricts the sum to that
                // accounting system.
                sbSql.AppendFormat("inner join T_IV_SOCCOSTENTRY t2 on t1.fid=t2.fid and t2.FACCTSYS={0} ", DefaultAcctsys);
                sbSql.AppendFormat("inner join T_IV_SALESICENTRY t3 on t3.FID=t2.FID and t3.FENTRYID=t2.FDENTRYID ");
                sbSql.AppendFormat("group by t1.FID,t2.FDENTRYID,t3.FCOSTAMTSUM ");
                // Example: an invoice entry with FCOSTAMTSUM 50 and cost rows of 20 and 20 is
                // returned with FCOSTAMT 40; rows that already agree are left out.
                sbSql.AppendFormat("having t3.FCOSTAMTSUM<>sum(t2.FCOSTAMT) ");

                List<SqlParam> parameters = new List<SqlParam>();
                parameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstIds.ToArray()));

                dycResult = DBUtils.ExecuteDynamicObject(this.Ctx,
                    sbSql.ToString(), null, null, CommandType.Text, parameters.ToArray());
            }
            return dycResult;
        }
    }
}
