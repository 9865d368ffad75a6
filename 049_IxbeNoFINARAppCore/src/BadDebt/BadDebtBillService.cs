/*
 * Reads bad-debt data for one settlement organization straight from the database. Each method
 * formats ids and dates into a SQL string and returns the rows from DBUtils as a
 * DynamicObjectCollection. One method loads the bill with the highest FID for the organization,
 * together with its currency entries and details. Four methods sum matched amounts from the
 * write-off tables per currency, contact unit and preset bases, split by two bill type ids and by
 * a date window. The rest look up latest dates and bill numbers per organization, or check for
 * non-initial bills. No method keeps state between calls.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.AR.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.AR.App.Core.BadDebt
{
    public class BadDebtBillService : IBadDebtBillService
    {
        /// <summary>
        /// Returns one row per detail of a single bill. The inner join to the grouped subquery
        /// matches on FID only, so the bill chosen is the one with the highest FID for the
        /// organization, whatever its date. The LEFT JOINs keep a bill with no currency entries as
        /// one row whose entry and detail columns are null. D.FNAME stays null when no text exists
        /// for the user's locale id.
        /// </summary>
        public DynamicObjectCollection GetLastBadDebtBill(Context ctx, long settleOrgId)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendFormat(@" SELECT A.FID,A.FBILLNO,A.FDATE,B.FCONTACTUNITTYPE,B.FCONTACTUNIT,B.FCURRENCYID,B.FNORECAMOUNTFOR,B.FSEQ AS ENTRYSEQ,C.FAMOUNTFOR,C.FBADRATE,
                              C.FBADAMOUNTFOR,C.FSEQ AS DETAILSEQ,D.FNAME ,FDOCUMENTSTATUS,FPRESETBASE1,FPRESETBASE2  
                              FROM T_AR_BADDEBT A  INNER JOIN (
SELECT MAX(FDATE) AS FDATE,MAX(FID) AS FID FROM T_AR_BADDEBT WHERE FSETTLEORGID={0} GROUP BY FSETTLEORGID ) T ON A.FID=T.FID
                              LEFT JOIN T_AR_BADDEBTCURENTRY B ON A.FID=B.FID 
                              LEFT JOIN T_AR_BADDEBTCURDETAIL C ON B.FENTRYID=C.FENTRYID 
                              LEFT JOIN T_AR_BADDEBTCURDETAIL_L D ON C.FDETAILID=D.FDETAILID  and D.FLOCALEID={1}
                              WHERE A.Fsettleorgid= {0}",
                              settleOrgId,
                              ctx.UserLocale.LCID
                                 );

            return DBUtils.ExecuteDynamicObject(ctx, sqlBuilder.ToString());
        }

        /// <summary>
        /// Sums matching amounts for the write-off bill type strictly after lastTime up to and
        /// including curTime, one row per currency, contact unit and preset bases. FPRESETBASE2
        /// here is filled from B.FPRESETBASE2.
        /// </summary>
        public DynamicObjectCollection GetCurBadAmountfor(Context ctx, long  settleOrgId, DateTime  lastTime, DateTime curTime)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            // The select lists both preset bases while grouping by both preset bases, so two
            // groups that differ only in FPRESETBASE2 come back as separate rows with their own
            // values in those columns.
            sqlBuilder.AppendFormat(@" SELECT A.FSETTLEORGID,B.FCURRENCYID,B.FCONTACTUNITTYPE,B.FCONTACTUNIT, B.FPRESETBASE1 as FPRESETBASE1,B.FPRESETBASE2 as FPRESETBASE2,SUM(B.FMATCHAMOUNT) AS FCURMATCHAMOUNT,
                                 SUM(B.FMATCHAMOUNTFOR) AS FCURMATCHAMOUNTFOR  
                                FROM T_AR_MATCK A INNER JOIN T_AR_MATCKENTRY B ON A.FID=B.FID 
                                WHERE A.FBILLTYPEID='5e1697dd50eda8' AND A.FSETTLEORGID = {0} AND FDATE > {1} AND FDATE <= {2}
                                GROUP BY A.FSETTLEORGID,B.FCURRENCYID,B.FCONTACTUNITTYPE,B.FCONTACTUNIT ,B.FPRESETBASE1,B.FPRESETBASE2",
                               settleOrgId, DateTimeFormatUtils.ToKSQlFormat(lastTime), DateTimeFormatUtils.ToKSQlFormat(curTime)
                                );

            // FDATE > lastTime leaves out a match dated exactly at lastTime, which
            // GetLastSumBadAmountfor counts through FDATE <= lastTime. Calling both with the same
            // lastTime therefore splits the matches up to curTime with no overlap and no gap.
            return DBUtils.ExecuteDynamicObject(ctx, sqlBuilder.ToString());
        }

        /// <summary>
        /// Cumulative counterpart of GetCurBadAmountfor, with the same bill type, grouping and
        /// columns. It covers every match dated up to and including lastTime and returns the sums
        /// as FSUMMATCHAMOUNT and FSUMMATCHAMOUNTFOR instead of the FCUR names.
        /// </summary>
        public DynamicObjectCollection GetLastSumBadAmountfor(Context ctx, long settleOrgId, DateTime lastTime)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendFormat(@" SELECT A.FSETTLEORGID,B.FCURRENCYID,B.FCONTACTUNITTYPE,B.FCONTACTUNIT,B.FPRESETBASE1 as FPRESETBASE1,B.FPRESETBASE2 as FPRESETBASE2,SUM(B.FMATCHAMOUNT) AS FSUMMATCHAMOUNT,
                                 SUM(B.FMATCHAMOUNTFOR) AS FSUMMATCHAMOUNTFOR  
                                FROM T_AR_MATCK A INNER JOIN T_AR_MATCKENTRY B ON A.FID=B.FID 
                                WHERE A.FBILLTYPEID='5e1697dd50eda8' AND A.FSETTLEORGID = {0} AND  FDATE <= {1}
                                GROUP BY A.FSETTLEORGID,B.FCURRENCYID,B.FCONTACTUNITTYPE,B.FCONTACTUNIT ,B.FPRESETBASE1 ,B.FPRESETBASE2",
                               settleOrgId, DateTimeFormatUtils.ToKSQlFormat(lastTime)
                                );

            return DBUtils.ExecuteDynamicObject(ctx, sqlBuilder.ToString());
        }

        /// <summary>
        /// Same shape as GetCurBadAmountfor, filtered on the recovery bill type, and with each
        /// preset base in its own preset column.
        /// </summary>
        public DynamicObjectCollection GetCurBadRecoverAmountfor(Context ctx, long settleOrgId, DateTime lastTime, DateTime curTime)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendFormat(@" SELECT A.FSETTLEORGID,B.FCURRENCYID,B.FCONTACTUNITTYPE,B.FCONTACTUNIT, B.FPRESETBASE1 as FPRESETBASE1,B.FPRESETBASE2 as FPRESETBASE2,SUM(B.FMATCHAMOUNT) AS FCURMATCHAMOUNT,
                                 SUM(B.FMATCHAMOUNTFOR) AS FCURMATCHAMOUNTFOR  
                                FROM T_AR_MATCK A INNER JOIN T_AR_MATCKENTRY B ON A.FID=B.FID 
                                WHERE A.FBILLTYPEID='5fe2de8c7c3bdc' AND A.FSETTLEORGID = {0} AND FDATE > {1} AND FDATE <= {2}
                                GROUP BY A.FSETTLEORGID,B.FCURRENCYID,B.FCONTACTUNITTYPE,B.FCONTACTUNIT ,B.FPRESETBASE1,B.FPRESETBASE2",
                               settleOrgId, DateTimeFormatUtils.ToKSQlFormat(lastTime), DateTimeFormatUtils.ToKSQlFormat(curTime)
                                );

            return DBUtils.ExecuteDynamicObject(ctx, sqlBuilder.ToString());
        }

        /// <summary>
        /// Cumulative counterpart of GetCurBadRecoverAmountfor, on the recovery bill type. It
        /// covers all matches dated up to and including lastTime and sums them into the
        /// FSUMMATCHAMOUNT columns.
        /// </summary>
        public DynamicObjectCollection GetLastSumBadRecoverAmountfor(Context ctx, long settleOrgId, DateTime lastTime)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendFormat(@" SELECT A.FSETTLEORGID,B.FCURRENCYID,B.FCONTACTUNITTYPE,B.FCONTACTUNIT,B.FPRESETBASE1 as FPRESETBASE1,B.FPRESETBASE2 as FPRESETBASE2,SUM(B.FMATCHAMOUNT) AS FSUMMATCHAMOUNT,
                                 SUM(B.FMATCHAMOUNTFOR) AS FSUMMATCHAMOUNTFOR  
                                FROM T_AR_MATCK A INNER JOIN T_AR_MATCKENTRY B ON A.FID=B.FID 
                                WHERE A.FBILLTYPEID='5fe2de8c7c3bdc' AND A.FSETTLEORGID = {0} AND  FDATE <= {1}
                                GROUP BY A.FSETTLEORGID,B.FCURRENCYID,B.FCONTACTUNITTYPE,B.FCONTACTUNIT ,B.FPRESETBASE1 ,B.FPRESETBASE2",
                               settleOrgId, DateTimeFormatUtils.ToKSQlFormat(lastTime)
                                );

            return DBUtils.ExecuteDynamicObject(ctx, sqlBuilder.ToString());
        }

        /// <summary>
        /// Returns one row per listed organization id that has any bad-debt bill; ids with none
        /// produce no row. MAX(FDATE) and MAX(FBILLNO) are taken separately, so the date and the
        /// number can come from different bills. The number maximum follows the column's text
        /// ordering, where for example BD10 sorts before BD9.
        /// </summary>
        public DynamicObjectCollection GetNextBadDebtBills(Context ctx, List<long> settleOgIds)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendFormat(@" SELECT MAX(FDATE) as FDATE,MAX(FBILLNO) AS FBILLNO,FSETTLEORGID AS FSETTLEORGID FROM T_AR_BADDEBT WHERE FSETTLEORGID IN ({0}) GROUP BY FSETTLEORGID ",
                               string.Join(",", settleOgIds.ToArray())
                                );

            return DBUtils.ExecuteDynamicObject(ctx, sqlBuilder.ToString());
        }
        /// <summary>
        /// Reports whether the organization has at least one bad-debt bill whose FISINIT is '0'. A
        /// count of zero gives false and any positive count gives true.
        /// </summary>
        public bool ExistsNoInistBadDebtBill(Context ctx, long settleOgId)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendFormat(@" SELECT COUNT(1) FROM T_AR_BADDEBT WHERE FSETTLEORGID = {0} and FISINIT='0'  ",
                               settleOgId);
            if (DBUtils.ExecuteScalar<int>(ctx, sqlBuilder.ToString(), 0) <= 0)
            {
                return false;
            }
            return true;
        }
    }
}
