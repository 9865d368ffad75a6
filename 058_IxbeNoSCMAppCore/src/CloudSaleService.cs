/*
 * Computes sales figures for a sales organization by running SQL directly against receivable,
 * sales order, outbound, return, receipt and refund tables, each call returning one scalar from
 * DBUtils. Dates are embedded in the SQL as ODBC {ts '...'} literals, and every date range is
 * inclusive at both ends. The amount methods first call GetOwnOrgs to widen the org to its
 * affiliated orgs valid at the period end. They then run either a single-org query or a query
 * joined to fn_StrSplit over the @FID org list. The count methods filter on the passed org alone,
 * and no state is kept between calls.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Enums;
using static Kingdee.BOS.Core.Enums.BOSEnums;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.BD;
using IxbeNo.Core.SCM;
using static IxbeNo.Core.SCM.Common;
using IxbeNo.Core.SCM.SAL;
using IxbeNo.SCM.Common.BusinessEntity;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.SAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// Has no fields, so each call depends only on its arguments and the Context it queries
    /// through.
    /// </summary>
    public class CloudSaleService : ICloudSaleService
    {

        /// <summary>
        /// Returns the orgs linked to orgId through an affiliation whose root is orgId, whose type
        /// equals the numeric value of funType, and whose start and end dates enclose dateTime,
        /// plus orgId itself. Only affiliations with document status 'C', forbid status 'A' and
        /// default flag '1' count. Example: if the query yields 101 and 102 for root 100, the
        /// result is [101, 102, 100]; if it yields nothing, the result is [100].
        /// </summary>
        public List<long> GetOwnOrgs(Context ctx, long orgId, Enu_OrgFuncs funType, DateTime dateTime)
        {

            // ODBC timestamp escape, so the database reads the value as a datetime; both date
            // bounds in the query reuse it.
            string dtime = "{ts '" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'}";


            string sql = string.Format(@"select DISTINCT tr.forgid from T_ORG_AFFILIATION t
                                            inner join t_org_affiliationentry tr on t.faffiliationid=tr.faffiliationid

                                            where t.fdocumentstatus='C' AND T.FFORBIDSTATUS='A'
                                            AND T.FISDEFAULT='1'
                                            and t.frootorgid={0}
                                            AND T.FTYPE='{1}' 
                                            and {2}>=t.fstartdate 
                                            and {2}<=t.fenddate ",orgId,(long)funType,dtime);
            DynamicObjectCollection obj = DBUtils.ExecuteDynamicObject(ctx, sql);


            List <long> retOrgs = new List <long>();
            // A null or empty result leaves the list empty, so only orgId is returned.
            if(obj!=null&&obj.Count>0)
            {
                foreach (var item in obj)
                {
                    retOrgs.Add(Convert.ToInt64(item["forgid"]));
                }
            }

            // Adding orgId only when it is missing keeps it in the list exactly once. Together
            // with DISTINCT, this means the list has no repeats, and Count == 1 in callers means
            // the list is just [orgId].
            if(!retOrgs.Contains(orgId))
            {
                retOrgs.Add(orgId);
            }
            return retOrgs;
           


        }

        /// <summary>
        /// Sums FALLAMOUNT over entries of receivables with status 'C' and the fixed bill type id,
        /// for the org set, dated between startDate and endDate inclusive.
        /// </summary>
        public decimal GetSaleAllAmout(Context ctx, long orgId, DateTime startDate, DateTime endDate)
        {
            string sdate = "{ts '" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
            string edate = "{ts '" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "'}";

            string sql = string.Empty;
            // Affiliations are taken as they stand at endDate, so an org's membership is judged by
            // its state at the end of the period.
            List<long> orgids = GetOwnOrgs(ctx, orgId, Enu_OrgFuncs.SaleOrg, endDate);
            // A single-element list can only be [orgId], so a plain equality filter on fsaleorgid
            // replaces the split-table join.
            if (orgids.Count == 1)
            {

                sql = string.Format(@"SELECT sum(TR.FALLAMOUNT)  
                                            FROM t_AR_receivable T 
                                            INNER JOIN t_AR_receivableENTRY TR ON TR.FID=T.FID 
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and t.fbilltypeid='180ecd4afd5d44b5be78a6efe4a7e041' 
                                            and t.fsaleorgid={0} 
                                            and t.fdate>={1} and t.fdate<={2} ", orgId, sdate, edate);


                return DBUtils.ExecuteScalar(ctx, sql, 0M);
            }
            else 
            {
                // The org ids go in as the @FID parameter and are joined to the rows from
                // fn_StrSplit on ',', so one statement sums over all orgs in the list.
                sql = string.Format(@"SELECT sum(TR.FALLAMOUNT)  
                                            FROM t_AR_receivable T 
                                            INNER JOIN t_AR_receivableENTRY TR ON TR.FID=T.FID 
                                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and t.fbilltypeid='180ecd4afd5d44b5be78a6efe4a7e041' 
                                            and t.fdate>={0} and t.fdate<={1}

                                          ", sdate, edate);

                SqlParam param1 = new SqlParam("@FID", DbType.String, orgids.ToArray());
                return DBUtils.ExecuteScalar(ctx, sql, 0M, new SqlParam[] { param1 });
            }

          
        }

        /// <summary>
        /// Counts sales orders of this org only, not its affiliated orgs, whose document status is
        /// A, B or D. There is no date filter.
        /// </summary>
        public int GetWaitingAuditOrderCount(Context ctx, long orgId)
        {

            string sql = string.Format(@"select count(t.fid) from t_sal_order t
                                         where T.FSALEORGID={0}
                                         AND t.fdocumentstatus in ('A','B','D') ", orgId);

            return DBUtils.ExecuteScalar(ctx, sql, 0);

        }

        /// <summary>
        /// Counts this org's orders with status 'C', cancel status 'A' and close status 'A' that
        /// have at least one qualifying entry. An entry qualifies when its three MRP statuses are
        /// 'A', its base unit quantity exceeds its base stock-out quantity, and its delivery date
        /// is before dateTime.
        /// </summary>
        public int GetWaitingDeliverGoodsOrdersCount(Context ctx, long orgId, DateTime dateTime)
        {
            string dtime = "{ts '" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'}";

            // DISTINCT on t.fid is needed because each qualifying entry yields its own joined row;
            // an order with three such entries would otherwise count as 3 instead of 1.
            string sql = string.Format(@"select count(DISTINCT t.fid) from t_sal_order t
                                            INNER JOIN T_SAL_ORDERENTRY TR ON TR.FID=T.FID 
                                            AND TR.FMRPFREEZESTATUS='A' 
                                            AND tr.FMRPCLOSESTATUS='A'
                                            AND tr.FMRPTERMINATESTATUS='A'
                                            INNER JOIN T_SAL_ORDERENTRY_R TRR ON TRR.FENTRYID=TR.FENTRYID 
                                            AND TR.FBASEUNITQTY>TRR.FBASESTOCKOUTQTY
                                            INNER JOIN T_SAL_ORDERENTRY_D td ON td.FENTRYID=TR.FENTRYID 
                                            AND TD.FDELIVERYDATE<{0}
                                            where T.FSALEORGID={1}
                                            AND t.fdocumentstatus='C'
                                            AND T.Fcancelstatus='A'
                                            AND T.FCLOSESTATUS='A'
                                             ", dtime, orgId);

            return DBUtils.ExecuteScalar(ctx, sql, 0);
        }

        /// <summary>
        /// Same shape as GetWaitingAuditOrderCount, applied to this org's sales return documents.
        /// </summary>
        public int GetWaitingSaleReturnCount(Context ctx, long orgId)
        {
            string sql = string.Format(@"select count(t.fid) from T_SAL_RETURNSTOCK t
                                         where T.FSALEORGID={0}
                                         AND t.fdocumentstatus in ('A','B','D') ", orgId);

            return DBUtils.ExecuteScalar(ctx, sql, 0);
        }

        /// <summary>
        /// Counts this org's receivables with status 'C' and the fixed bill type id that have a
        /// plan row still owing (FPAYAMOUNTFOR above FRELATEHADPAYAMOUNT) whose end date is before
        /// dateTime.
        /// </summary>
        public int GetWaitingCollectMoneyCount(Context ctx, long orgId, DateTime dateTime)
        {

            string dtime = "{ts '" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'}";



            // Joining both entries and plan rows multiplies rows per receivable; for example, 2
            // entries and 2 qualifying plans give 4 rows, so DISTINCT t.fid collapses them back to
            // one.
            string sql = string.Format(@"SELECT count(DISTINCT t.fid)  
                                            FROM t_AR_receivable T 
                                            INNER JOIN t_AR_receivableENTRY TR ON TR.FID=T.FID 
                                            INNER JOIN t_AR_receivablePlan TP ON TP.FID=T.FID 
                                            and TP.FPAYAMOUNTFOR>TP.FRELATEHADPAYAMOUNT
                                            AND  tp.fenddate<{0} 
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and t.fbilltypeid='180ecd4afd5d44b5be78a6efe4a7e041' 
                                            and t.fsaleorgid={1} 
                                             ", dtime, orgId);

            return DBUtils.ExecuteScalar(ctx, sql, 0);
        }

        /// <summary>
        /// Computes the untaxed receivable amount minus outbound cost plus return cost for the
        /// period, each summed over the org set from GetOwnOrgs with inclusive date bounds.
        /// </summary>
        public decimal GetSaleGrossProfit(Context ctx, long orgId, DateTime startDate, DateTime endDate)
        {
            string sdate = "{ts '" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
            string edate = "{ts '" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "'}";


            string sql1 = string.Empty;
            string sql2 = string.Empty;
            string sql3 = string.Empty;
            List<long> orgids = GetOwnOrgs(ctx, orgId, Enu_OrgFuncs.SaleOrg, endDate);
            decimal amount1 = 0;
            decimal amount2 = 0;
            decimal amount3 = 0;
            // Both branches run the same three sums; only the org filter differs, using equality
            // on orgId in one and a join to the split @FID list in the other.
            if (orgids.Count == 1)
            {

                sql1 = string.Format(@"SELECT sum(TR.FNOTAXAMOUNT)  
                                            FROM t_AR_receivable T 
                                            INNER JOIN t_AR_receivableENTRY TR ON TR.FID=T.FID 
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and t.fbilltypeid='180ecd4afd5d44b5be78a6efe4a7e041' 
                                            and t.fsaleorgid={0} 
                                            and t.fdate>={1} and t.fdate<={2} ", orgId, sdate, edate);


                 amount1 = DBUtils.ExecuteScalar(ctx, sql1, 0M);


                // Outbound cost is FBILLCOSTAMOUNT_LC from the finance rows of outbound documents
                // with status 'C' and fisgenforios '0'.
                sql2 = string.Format(@"SELECT sum(tf.FBILLCOSTAMOUNT_LC)  
                                            FROM T_SAL_OUTSTOCK T 
                                            inner join T_SAL_OUTSTOCKFIN tf on tf.fid=t.fid
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and tf.fisgenforios='0'
                                            and t.fsaleorgid={0} 
                                            and t.fdate>={1} and t.fdate<={2} ", orgId, sdate, edate);


                amount2 = DBUtils.ExecuteScalar(ctx, sql2, 0M);

                // Return cost uses the same column and filters on the sales return tables, and is
                // added in the result rather than subtracted.
                sql3 = string.Format(@"SELECT sum(tf.FBILLCOSTAMOUNT_LC)  
                                            FROM T_SAL_RETURNSTOCK T 
                                            inner join T_SAL_RETURNSTOCKFIN tf on tf.fid=t.fid
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and tf.fisgenforios='0'
                                            and t.fsaleorgid={0} 
                                            and t.fdate>={1} and t.fdate<={2} ", orgId, sdate, edate);


                amount3 = DBUtils.ExecuteScalar(ctx, sql3, 0M);
            }
            else
            {
                sql1 = string.Format(@"SELECT sum(TR.FNOTAXAMOUNT)  
                                            FROM t_AR_receivable T 
                                            INNER JOIN t_AR_receivableENTRY TR ON TR.FID=T.FID 
                                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and t.fbilltypeid='180ecd4afd5d44b5be78a6efe4a7e041' 
                                            and t.fdate>={0} and t.fdate<={1}
                                          ", sdate, edate);

                SqlParam param1 = new SqlParam("@FID", DbType.String, orgids.ToArray());
                amount1 = DBUtils.ExecuteScalar(ctx, sql1, 0M, new SqlParam[] { param1 });


                sql2 = string.Format(@"SELECT sum(tf.FBILLCOSTAMOUNT_LC)  
                                            FROM T_SAL_OUTSTOCK T 
                                            inner join T_SAL_OUTSTOCKFIN tf on tf.fid=t.fid
                                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and tf.fisgenforios='0'
                                            and t.fdate>={0} and t.fdate<={1}

                                          ", sdate, edate);

                // Each query gets its own SqlParam instance carrying the same org array.
                SqlParam param2 = new SqlParam("@FID", DbType.String, orgids.ToArray());
                amount2 = DBUtils.ExecuteScalar(ctx, sql2, 0M, new SqlParam[] { param2 });


                sql3 = string.Format(@"SELECT sum(tf.FBILLCOSTAMOUNT_LC)  
                                            FROM T_SAL_RETURNSTOCK T 
                                            inner join T_SAL_RETURNSTOCKFIN tf on tf.fid=t.fid
                                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and tf.fisgenforios='0'
                                            and t.fdate>={0} and t.fdate<={1}

                                          ", sdate, edate);

                SqlParam param3 = new SqlParam("@FID", DbType.String, orgids.ToArray());
                amount3 = DBUtils.ExecuteScalar(ctx, sql3, 0M, new SqlParam[] { param3 });
            }


            // Example: untaxed receivables 1000, outbound cost 600 and return cost 50 give 1000 -
            // 600 + 50 = 450.
            return amount1 - amount2 + amount3;
        }



        /// <summary>
        /// Returns receipts minus refunds for the period: FREALRECAMOUNTFOR of receive bills less
        /// FREFUNDTOTALAMOUNT of refund bills. Both sides use status 'C' and business type '1',
        /// over the org set from GetOwnOrgs.
        /// </summary>
        public decimal  GetSaleReturnMoney(Context ctx, long orgId, DateTime startDate, DateTime endDate)
        {
            string sdate = "{ts '" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
            string edate = "{ts '" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "'}";


            string sql1 = string.Empty;
            string sql2 = string.Empty;

            // As in the other amount methods, the affiliated orgs are resolved at endDate.
            List<long> orgids = GetOwnOrgs(ctx, orgId, Enu_OrgFuncs.SaleOrg, endDate);
            decimal ret = 0;
            decimal amount1 = 0;
            decimal amount2 = 0;

            if (orgids.Count == 1)
            {

                sql1 = string.Format(@"SELECT sum(t.FREALRECAMOUNTFOR)  
                                            FROM T_AR_RECEIVEBILL T 
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and t.fbusinesstype='1' 
                                            and t.fsaleorgid={0} 
                                            and t.fdate>={1} and t.fdate<={2} ", orgId, sdate, edate);

                amount1 = DBUtils.ExecuteScalar(ctx, sql1, 0M);


                sql2 = string.Format(@"SELECT sum(t.FREFUNDTOTALAMOUNT)  
                                            FROM T_AR_REFUNDBILL T 
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and t.fbusinesstype='1' 
                                            and t.fsaleorgid={0} 
                                            and t.fdate>={1} and t.fdate<={2} ", orgId, sdate, edate);


                amount2 = DBUtils.ExecuteScalar(ctx, sql2, 0M);
                
            }
            else
            {
                // The multi-org branch swaps the sale org equality for the fn_StrSplit join over
                // @FID; the dates and other filters stay the same.
                sql1 = string.Format(@"SELECT sum(t.FREALRECAMOUNTFOR)  
                                            FROM T_AR_RECEIVEBILL T 
                                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and t.fbusinesstype='1' 
                                            and t.fdate>={0} and t.fdate<={1}

                                          ", sdate, edate);

                SqlParam param1 = new SqlParam("@FID", DbType.String, orgids.ToArray());
                amount1 = DBUtils.ExecuteScalar(ctx, sql1, 0M, new SqlParam[] { param1 });


                sql2 = string.Format(@"SELECT sum(t.FREFUNDTOTALAMOUNT)  
                                            FROM T_AR_REFUNDBILL T 
                                            inner join TABLE(fn_StrSplit(@FID, ',', 1)) b on t.fsaleorgid=b.fid 
                                            WHERE T.FDOCUMENTSTATUS='C' 
                                            and t.fbusinesstype='1' 
                                            and t.fdate>={0} and t.fdate<={1}

                                          ", sdate, edate);

                SqlParam param2 = new SqlParam("@FID", DbType.String, orgids.ToArray());
                amount2 = DBUtils.ExecuteScalar(ctx, sql2, 0M, new SqlParam[] { param2 });
      
            }
          

           // Example: receipts of 800 and refunds of 100 give 700; the result is negative when
           // refunds exceed receipts.
           ret =  amount1 - amount2;
            return ret;

        }

    





    }



}
