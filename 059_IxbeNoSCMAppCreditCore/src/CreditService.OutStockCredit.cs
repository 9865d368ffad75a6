/*
 * Keeps credit tracking in step when a sales outbound bill is split into a new bill, or when a
 * bill is merged back into another. Both methods work only through SQL on shared tables: unpushed
 * quantity rows in T_CRE_TRACK (FOUTISPUSH = ' '), per-line credit rows in
 * T_SAL_OUTSTOCKENTRY_CRE, and the log T_CRE_CREDITUSEDETAIL. A line that came from another line
 * names its origin in FSRCENTRYID as two ids joined by an underscore, and only lines in that form
 * are handled. Splitting stages new credit rows in T_CRE_BILLENTRY_CRE under one session id, logs
 * the differences, and then swaps the staged rows in. Merging adds the removed bill's quantities
 * and amounts straight onto the origin lines.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Common.BusinessEntity.Credit;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.SCM.App.Credit.Core
{
	public partial class CreditService : ICreditService
	{
		/// <summary>
		/// 销售出库单拆分
		/// </summary>
		/// <param name="srcbillId">源单Id</param>
		/// <param name="lstSrcEntryIds">要拆分的明细Id</param>
		/// <param name="newbillId">新单Id</param>
		public void SplitOutStockCredit(Context ctx, long srcbillId, List<long> lstSrcEntryIds, long newbillId)
		{
			// One session id tags every row staged by this call, and the final copy into
			// T_SAL_OUTSTOCKENTRY_CRE selects rows by that id alone.
			string sessionGID = CreditUtils.GetNextGID(ctx);
			string strSql = "";
			// An empty list returns before any change is made, though a session id has already
			// been drawn.
			if (lstSrcEntryIds.Count == 0)
			{
				return;
			}
			// The ids go straight into the IN lists below, so a list such as [11, 12] becomes
			// "11,12".
			string strIds = string.Join(",", lstSrcEntryIds);
            // Unpushed rows of the split lines are zeroed first, so any row the next statement
            // does not reach stays at zero and is removed later.
            strSql = string.Format(@"UPDATE T_CRE_TRACK SET FBASEUNITQTY = 0 WHERE FOUTENTRYID IN ( {0} ) AND FOUTISPUSH = ' ' ", strIds);
			DBUtils.Execute(ctx, strSql);
            // Each unpushed row of the source bill is reset to the line's quantity less what has
            // already been pushed downstream, e.g. 10 on the line with 4 pushed leaves 6. Pushed
            // sums are only gathered for the listed lines, so other lines of the bill get their
            // full quantity.
            strSql = string.Format(@"MERGE INTO T_CRE_TRACK LT USING (
SELECT T1.FENTRYID,T1.FSALBASEQTY - ISNULL(T2.FPUSHBASEUNITQTY,0) AS FBASEUNITQTY   
FROM T_SAL_OUTSTOCKENTRY_F  T1
LEFT JOIN (
	SELECT FOUTENTRYID,SUM(FBASEUNITQTY) FPUSHBASEUNITQTY FROM T_CRE_TRACK WHERE FOUTENTRYID IN ( {0} ) AND FOUTISPUSH <> ' ' GROUP BY FOUTENTRYID
) T2 ON T1.FENTRYID = T2.FOUTENTRYID
WHERE T1.FID = {1}
) TT ON (LT.FOUTENTRYID = TT.FENTRYID AND LT.FOUTISPUSH = ' ')
WHEN MATCHED THEN UPDATE SET LT.FBASEUNITQTY = TT.FBASEUNITQTY
", strIds, srcbillId);
			DBUtils.Execute(ctx, strSql);
			strSql = string.Format(@"SELECT TE.FENTRYID,TE.FSRCENTRYID,TEF.FSALBASEQTY,TEF.FALLAMOUNT  
FROM T_SAL_OUTSTOCKENTRY TE
JOIN T_SAL_OUTSTOCKENTRY_F TEF ON TE.FENTRYID = TEF.FENTRYID
WHERE TEF.FID = {0} ", newbillId);
			DynamicObjectCollection dycol = DBUtils.ExecuteDynamicObject(ctx, strSql);
			foreach (DynamicObject item in dycol)
			{
				string srcEntryIds = Convert.ToString(item["FSRCENTRYID"]);
				// FSRCENTRYID is expected as "billId_entryId"; a line in any other form is skipped
				// and gets no track or credit rows.
				string[] arrayIds = srcEntryIds.Split('_');
				if (arrayIds.Count() == 2)
				{
					long srcbillId_s = Convert.ToInt64(arrayIds[0]);
					long srcEntryId_s = Convert.ToInt64(arrayIds[1]);
					long entryId = Convert.ToInt64(item["FENTRYID"]);
					decimal baseQty = Convert.ToDecimal(item["FSALBASEQTY"]);
					// The unpushed track row of the origin line is copied with its upstream chain
					// kept, and is given the new line's quantity and the new line as FOUTENTRYID.
					strSql = string.Format(@"INSERT INTO T_CRE_TRACK (FID,FBASEUNITQTY,FSOENTRYID,FSOISPUSH,FSOPRICE,FSOSRCFORMID,FSOSRCFORMIDLAST,
	FBBCENTRYID,FBBCISPUSH,FBBCPRICE,FBBCSRCFORMID,FBBCSRCFORMIDLAST,
	FDELIVERYENTRYID,FDELIVERYISPUSH,FDELIVERYPRICE,FDELIVERYSRCFORMID,FDELIVERYSRCFORMIDLAST,
	FOUTENTRYID,FOUTPRICE,FOUTSRCFORMID,FOUTSRCFORMIDLAST)
SELECT NEWID(),{0},FSOENTRYID,FSOISPUSH,FSOPRICE,FSOSRCFORMID,FSOSRCFORMIDLAST,
	FBBCENTRYID,FBBCISPUSH,FBBCPRICE,FBBCSRCFORMID,FBBCSRCFORMIDLAST,
	FDELIVERYENTRYID,FDELIVERYISPUSH,FDELIVERYPRICE,FDELIVERYSRCFORMID,FDELIVERYSRCFORMIDLAST,
	{1},FOUTPRICE,FOUTSRCFORMID,FOUTSRCFORMIDLAST
FROM T_CRE_TRACK T1 
WHERE T1.FOUTENTRYID IN ( {2} ) AND T1.FOUTISPUSH = ' ' ", baseQty, entryId, srcEntryId_s);
					DBUtils.Execute(ctx, strSql);
					// Credit rows of the origin line are staged for the new line: bill credit
					// becomes the line amount, executed credit starts at 0, and source credit is
					// capped at the amount. For example, amount 300 against source 500 gives 300,
					// while amount 600 gives 500.
					strSql = string.Format(@"INSERT INTO T_CRE_BILLENTRY_CRE(FDETAILID,FENTRYID,FARCHIVEENTRYID,FBILLCREDITAMOUNT,FEXECCREDITAMOUNT,FSRCCREDITAMOUNT,FCLOSECREDITAMOUNT,FORIENT,FCURRENCYID,FBASEUNITQTY,FCREDITSRCFORMID,FCREDITTARGETFORMID,FBILLFORMID,FSESSIONID)
SELECT NEWID(),TE.FENTRYID,T1.FARCHIVEENTRYID,TE.FALLAMOUNT,0 FEXECCREDITAMOUNT,CASE WHEN TE.FALLAMOUNT > T1.FSRCCREDITAMOUNT THEN T1.FSRCCREDITAMOUNT ELSE TE.FALLAMOUNT END AS FSRCCREDITAMOUNT,
	T1.FCLOSECREDITAMOUNT,T1.FORIENT,T1.FCURRENCYID,TE.FSALBASEQTY,T1.FCREDITSRCFORMID,T1.FCREDITTARGETFORMID,'SAL_OUTSTOCK','{0}'
FROM T_SAL_OUTSTOCKENTRY_CRE T1
JOIN T_SAL_OUTSTOCKENTRY_F TE ON TE.FENTRYID = {1}
WHERE T1.FENTRYID = {2}", sessionGID, entryId, srcEntryId_s);
					DBUtils.Execute(ctx, strSql);

				}
			}
			// Drops the split lines' rows that are still at zero, either because the reset did not
			// reach them or because everything was already pushed.
			strSql = string.Format(@"DELETE T_CRE_TRACK WHERE FOUTENTRYID IN ( {0} ) AND FBASEUNITQTY = 0", strIds);
			DBUtils.Execute(ctx, strSql);
			// The source bill's credit rows of the split entries are restaged with the current line
			// amounts under the same session, so the change log and rebuild below can compare old against new.
			strSql = string.Format(@"INSERT INTO T_CRE_BILLENTRY_CRE(FDETAILID,FENTRYID,FARCHIVEENTRYID,FBILLCREDITAMOUNT,FEXECCREDITAMOUNT,FSRCCREDITAMOUNT,
    FCLOSECREDITAMOUNT,FORIENT,FCURRENCYID,FBASEUNITQTY,FCREDITSRCFORMID,FCREDITTARGETFORMID,FBILLFORMID,FSESSIONID)
SELECT NEWID(),T1.FENTRYID,T1.FARCHIVEENTRYID,TE.FALLAMOUNT,T1.FEXECCREDITAMOUNT,CASE WHEN TE.FALLAMOUNT > T1.FSRCCREDITAMOUNT THEN T1.FSRCCREDITAMOUNT ELSE TE.FALLAMOUNT END AS FSRCCREDITAMOUNT,
	T1.FCLOSECREDITAMOUNT,T1.FORIENT,T1.FCURRENCYID,TE.FSALBASEQTY,T1.FCREDITSRCFORMID,T1.FCREDITTARGETFORMID,'SAL_OUTSTOCK','{0}'
FROM T_SAL_OUTSTOCKENTRY_CRE T1
JOIN T_SAL_OUTSTOCKENTRY_F TE ON T1.FENTRYID = TE.FENTRYID
WHERE TE.FID = {1} AND T1.FENTRYID IN ( {2} )", sessionGID, srcbillId, strIds);
			DBUtils.Execute(ctx, strSql);
			// One system timestamp, in KSQL format, stamps both log inserts.
			var tv = ServiceHelper.GetService<ITimeService>();
			var lstgr = tv.GetSystemDateTime(ctx).ToKSQlFormat();
			// Logs, per archive entry and currency, the change on the source lines as staged
			// amount minus current amount; 1000 before and 600 staged gives -400. With no staged
			// row, the whole old amount is logged as negative. This must run before the delete
			// below, which removes the current amounts it reads.
			strSql = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,
    FTYPE,FFORMID,FBILLID,FCREDITAMOUNT,FDATETIME)
                    SELECT NEWID(),TC.FORGID,TC.FOBJECTTYPE,TCE.FOBJECTID,T1.FCURRENCYID,TC.FCTRLSCOPE,T1.FARCHIVEENTRYID,TC.FDEPTID,
    'SplitBill','SAL_OUTSTOCK',{0}, ISNULL(T2.FBILLCREDITAMOUNT,0) - T1.FBILLCREDITAMOUNT AS FDIFFAMOUNT,{1}
FROM  (SELECT FARCHIVEENTRYID,FCURRENCYID,SUM(FBILLCREDITAMOUNT) AS FBILLCREDITAMOUNT FROM  T_SAL_OUTSTOCKENTRY_CRE WHERE FENTRYID IN ( {2} )  GROUP BY FARCHIVEENTRYID,FCURRENCYID ) T1 
LEFT JOIN (SELECT FARCHIVEENTRYID,FCURRENCYID,SUM(FBILLCREDITAMOUNT) AS FBILLCREDITAMOUNT FROM T_CRE_BILLENTRY_CRE WHERE FENTRYID IN ( {2} )  AND FSESSIONID = '{3}' GROUP BY FARCHIVEENTRYID,FCURRENCYID ) T2 ON T1.FARCHIVEENTRYID = T2.FARCHIVEENTRYID AND T1.FCURRENCYID = T2.FCURRENCYID
JOIN T_CRE_CUSTARCHIVESENTRY TCE ON T1.FARCHIVEENTRYID = TCE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TC ON TCE.FID = TC.FID ", srcbillId, lstgr, strIds,sessionGID);
			DBUtils.Execute(ctx, strSql);
            // Logs the staged amounts of the new bill's lines as positive use, with FBILLID still
            // carrying the source bill id.
            strSql = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,
    FTYPE,FFORMID,FBILLID,FCREDITAMOUNT,FDATETIME)
                    SELECT NEWID(),TC.FORGID,TC.FOBJECTTYPE,TCE.FOBJECTID,T1.FCURRENCYID,TC.FCTRLSCOPE,T1.FARCHIVEENTRYID,TC.FDEPTID,
    'SplitBill','SAL_OUTSTOCK',{0}, T1.FBILLCREDITAMOUNT AS FDIFFAMOUNT,{1}
FROM  (SELECT A.FARCHIVEENTRYID,A.FCURRENCYID,SUM(A.FBILLCREDITAMOUNT) AS FBILLCREDITAMOUNT FROM T_CRE_BILLENTRY_CRE A
JOIN T_SAL_OUTSTOCKENTRY B ON A.FENTRYID = B.FENTRYID
WHERE B.FID = {2}  AND FSESSIONID = '{3}' 
GROUP BY A.FARCHIVEENTRYID,A.FCURRENCYID ) T1
JOIN T_CRE_CUSTARCHIVESENTRY TCE ON T1.FARCHIVEENTRYID = TCE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TC ON TCE.FID = TC.FID ", srcbillId, lstgr, newbillId, sessionGID);
            DBUtils.Execute(ctx, strSql);
            // The source lines' live credit rows are replaced by every row staged under this
            // session, which covers both the source lines and the new bill's lines.
            strSql = string.Format(@"DELETE T_SAL_OUTSTOCKENTRY_CRE WHERE FENTRYID IN ({0})", strIds);
			DBUtils.Execute(ctx, strSql);
			strSql = string.Format(@"INSERT INTO T_SAL_OUTSTOCKENTRY_CRE (FENTRYID,FARCHIVEENTRYID,FBILLCREDITAMOUNT,FEXECCREDITAMOUNT,FSRCCREDITAMOUNT,FCLOSECREDITAMOUNT,FORIENT,FCURRENCYID,FBASEUNITQTY,FCREDITSRCFORMID,FCREDITTARGETFORMID)
SELECT T1.FENTRYID,T1.FARCHIVEENTRYID,T1.FBILLCREDITAMOUNT,T1.FEXECCREDITAMOUNT,T1.FSRCCREDITAMOUNT,
	T1.FCLOSECREDITAMOUNT,T1.FORIENT,T1.FCURRENCYID,T1.FBASEUNITQTY,T1.FCREDITSRCFORMID,T1.FCREDITTARGETFORMID 
FROM T_CRE_BILLENTRY_CRE T1 WHERE FSESSIONID = '{0}' ", sessionGID);
			DBUtils.Execute(ctx, strSql);
        }

		/// <summary>
		/// Folds the lines of bill delbillId back into their origin lines and moves the credit use
		/// logged for it over to bill billId.
		/// </summary>
		public void MergeOutStockCredit(Context ctx, long delbillId, long billId)
		{
			string sessionGID = CreditUtils.GetNextGID(ctx);
			string strSql = "";
			strSql = string.Format(@"SELECT TE.FENTRYID,TE.FSRCENTRYID,TEF.FSALBASEQTY,TEF.FALLAMOUNT  
FROM T_SAL_OUTSTOCKENTRY TE
JOIN T_SAL_OUTSTOCKENTRY_F TEF ON TE.FENTRYID = TEF.FENTRYID
WHERE TEF.FID = {0} ", delbillId);
			DynamicObjectCollection dycol = DBUtils.ExecuteDynamicObject(ctx, strSql);
			foreach (DynamicObject item in dycol)
			{
				string srcEntryIds = Convert.ToString(item["FSRCENTRYID"]);
				string[] arrayIds = srcEntryIds.Split('_');
				if (arrayIds.Count() == 2)
				{
					long srcbillId = Convert.ToInt64(arrayIds[0]);
					long srcEntryId = Convert.ToInt64(arrayIds[1]);
					long entryId = Convert.ToInt64(item["FENTRYID"]);
					decimal baseQty = Convert.ToDecimal(item["FSALBASEQTY"]);
					// The removed line's quantity is added to the unpushed track row of its origin
					// line.
					strSql = string.Format(@"UPDATE T_CRE_TRACK SET FBASEUNITQTY = FBASEUNITQTY+{0} WHERE FOUTENTRYID IN ( {1} ) AND FOUTISPUSH = ' '  ", baseQty,srcEntryId);
					int num = DBUtils.Execute(ctx, strSql);
					// If no source track row exists, the deleted line's unpushed row is repointed
					// to the source entry.
					if(num == 0)
					{
						// When the first update touches no row, the removed line's own unpushed
						// row takes its place, so the later delete by the removed bill's line ids
						// no longer matches it.
						strSql = string.Format(@"UPDATE T_CRE_TRACK SET FOUTENTRYID= {0} WHERE FOUTENTRYID = {1} AND FOUTISPUSH = ' '  ", srcEntryId,entryId);
						num = DBUtils.Execute(ctx, strSql);
					}
					// For archive entries present on both lines, the removed line's bill credit,
					// source credit and quantity are added onto the origin line's credit row. Rows
					// whose archive entry is found only on the removed line are not carried over.
					strSql = string.Format(@"MERGE INTO T_SAL_OUTSTOCKENTRY_CRE LT USING (
SELECT T1.FENTRYID,T1.FARCHIVEENTRYID,T2.FBILLCREDITAMOUNT,T2.FSRCCREDITAMOUNT,T2.FBASEUNITQTY FROM T_SAL_OUTSTOCKENTRY_CRE T1
JOIN T_SAL_OUTSTOCKENTRY_CRE T2 ON T1.FARCHIVEENTRYID = T2.FARCHIVEENTRYID
WHERE T1.FENTRYID ={0}   AND T2.FENTRYID = {1}
) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FARCHIVEENTRYID = TT.FARCHIVEENTRYID) 
WHEN MATCHED THEN UPDATE SET LT.FBILLCREDITAMOUNT = LT.FBILLCREDITAMOUNT + TT.FBILLCREDITAMOUNT,
        LT.FSRCCREDITAMOUNT = LT.FSRCCREDITAMOUNT + TT.FSRCCREDITAMOUNT,
        LT.FBASEUNITQTY =LT.FBASEUNITQTY + TT.FBASEUNITQTY ", srcEntryId, entryId);
					DBUtils.Execute(ctx, strSql);
				}
			}

			// Track rows still pointing at the removed bill's lines are deleted.
			strSql = string.Format(@"DELETE T_CRE_TRACK WHERE FOUTENTRYID IN ( SELECT FENTRYID FROM T_SAL_OUTSTOCKENTRY WHERE FID = {0} AND FENTRYID > 0) ", delbillId);
			DBUtils.Execute(ctx, strSql);
			var tv = ServiceHelper.GetService<ITimeService>();
			var lstgr = tv.GetSystemDateTime(ctx).ToKSQlFormat();
			// Two logs move the removed bill's credit: its summed amounts are logged negative
			// under delbillId, then the same sums positive under billId. Both read delbillId's
			// rows in T_SAL_OUTSTOCKENTRY_CRE, so they must run before the delete below.
			strSql = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,
    FTYPE,FFORMID,FBILLID,FCREDITAMOUNT,FDATETIME)
                    SELECT NEWID(),TC.FORGID,TC.FOBJECTTYPE,TCE.FOBJECTID,T1.FCURRENCYID,TC.FCTRLSCOPE,T1.FARCHIVEENTRYID,TC.FDEPTID,
    'MergeBill','SAL_OUTSTOCK',{0}, 0-T1.FBILLCREDITAMOUNT AS FDIFFAMOUNT,{1}
FROM  (SELECT A.FARCHIVEENTRYID,A.FCURRENCYID,SUM(A.FBILLCREDITAMOUNT) AS FBILLCREDITAMOUNT FROM T_SAL_OUTSTOCKENTRY_CRE A
JOIN T_SAL_OUTSTOCKENTRY B ON A.FENTRYID = B.FENTRYID
WHERE B.FID = {0}    
GROUP BY A.FARCHIVEENTRYID,A.FCURRENCYID ) T1
JOIN T_CRE_CUSTARCHIVESENTRY TCE ON T1.FARCHIVEENTRYID = TCE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TC ON TCE.FID = TC.FID ", delbillId, lstgr);
			DBUtils.Execute(ctx, strSql);
			strSql = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,
    FTYPE,FFORMID,FBILLID,FCREDITAMOUNT,FDATETIME)
                    SELECT NEWID(),TC.FORGID,TC.FOBJECTTYPE,TCE.FOBJECTID,T1.FCURRENCYID,TC.FCTRLSCOPE,T1.FARCHIVEENTRYID,TC.FDEPTID,
    'MergeBill','SAL_OUTSTOCK',{0}, T1.FBILLCREDITAMOUNT AS FDIFFAMOUNT,{1}
FROM  (SELECT A.FARCHIVEENTRYID,A.FCURRENCYID,SUM(A.FBILLCREDITAMOUNT) AS FBILLCREDITAMOUNT FROM T_SAL_OUTSTOCKENTRY_CRE A
JOIN T_SAL_OUTSTOCKENTRY B ON A.FENTRYID = B.FENTRYID
WHERE B.FID = {2}    
GROUP BY A.FARCHIVEENTRYID,A.FCURRENCYID ) T1
JOIN T_CRE_CUSTARCHIVESENTRY TCE ON T1.FARCHIVEENTRYID = TCE.FENTRYID
JOIN T_CRE_CUSTARCHIVES TC ON TCE.FID = TC.FID ", billId, lstgr, delbillId);
			DBUtils.Execute(ctx, strSql);
			// Finally the removed bill's credit rows are deleted; where archive entries matched,
			// their amounts now sit on the origin lines.
			strSql = string.Format(@"DELETE T_SAL_OUTSTOCKENTRY_CRE WHERE FENTRYID IN ( SELECT FENTRYID FROM T_SAL_OUTSTOCKENTRY WHERE FID = {0} AND FENTRYID > 0) ", delbillId);
			DBUtils.Execute(ctx, strSql);
		}
	}

	
}
