/*
 * Builds ordered lists of parameterized SQL statements that move stock changes from staging tables
 * into the inventory table. Nothing runs here: each method returns its SqlObject list in the order
 * the statements must run. GetSyncInventoryIdSql points one transaction's staged change rows at
 * matching inventory rows, or at an id shared by staged rows with the same dimensions.
 * GetTempToInvSql then sets lock values, merges the summed changes into T_STK_INVENTORY and copies
 * every staged row to the inventory log. GetRecordPreInvSql creates missing inventory rows and
 * lock rows from the pre-dimension table for a transaction, then clears that transaction's rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.SCM.Core;
using System;
using System.Collections.Generic;

namespace IxbeNo.SCM.App.Core.AppBusinessService.UpdateStock
{
    class UpdateStockByTmpSqlBuilder
    {
        /// <summary>
        /// Returns two statements that fill FINVENTORYID on the transaction's T_STK_INVMINUSCHECK
        /// rows. Their order matters: the second statement only touches rows whose id still matches
        /// no inventory row after the first has run.
        /// </summary>
        public static List<SqlObject> GetSyncInventoryIdSql(Context ctx, string transId)
        {
            var sqlList = new List<SqlObject>();
            var sqlParam = new List<SqlParam>();
            // Date literal that stands in for NULL production and expiry dates, so two NULL dates
            // compare equal in the joins below.
            var dateFormat = CommonService.GetDateFormat(ctx, new DateTime(1900, 1, 1));


            var sql = "";
            // SQL Server uses UPDATE ... FROM with ISNULL and @ parameters. Every other database
            // gets MERGE with NVL and : parameters, and both branches apply the same logic.
            if (ctx.DatabaseType == DatabaseType.MSSQL)
            {
                sqlParam.Add(new SqlParam("@TranId", KDDbType.AnsiString, transId));
                // Matches on combine id, MTO number, project number, both dates and all three unit
                // ids. For example, a staged row with a NULL expiry date matches an inventory row
                // with a NULL expiry date, because both become the 1900-01-01 literal. It then
                // takes that inventory row's FID when the two ids differ.
                sql = string.Format(@"/*dialect*/ 
UPDATE IT SET IT.FINVENTORYID = IT2.FID 
FROM T_STK_INVMINUSCHECK IT INNER JOIN T_STK_INVENTORY IT2
ON (IT.FCOMBINEID = IT2.FCOMBINEID AND IT.FMTONO = IT2.FMTONO AND IT.FPROJECTNO = IT2.FPROJECTNO 
AND ISNULL(IT.FPRODUCEDATE,{0}) = ISNULL(IT2.FPRODUCEDATE,{0}) 
AND ISNULL(IT.FEXPIRYDATE,{0}) = ISNULL(IT2.FEXPIRYDATE,{0}) 
AND IT.FBASEUNITID = IT2.FBASEUNITID 
AND IT.FSTOCKUNITID = IT2.FSTOCKUNITID 
AND IT.FSECUNITID = IT2.FSECUNITID)
WHERE IT.FTRANID = @TranId AND IT.FINVENTORYID <> IT2.FID", dateFormat);
                sqlList.Add(new SqlObject(sql, sqlParam));

                
                // For staged rows whose FINVENTORYID matches no inventory row, assigns the
                // smallest FINVENTORYID among all staged rows with the same dimensions. The
                // grouping subquery reads the whole table, not just this transaction. Rows already
                // linked by the first statement fail the NOT EXISTS test and keep their id.
                sql = string.Format(@"/*dialect*/ 
UPDATE IT SET IT.FINVENTORYID = IT2.FINVENTORYID 
FROM T_STK_INVMINUSCHECK IT INNER JOIN (SELECT MIN(FINVENTORYID) AS FINVENTORYID,FSTOCKORGID,FKEEPERTYPEID,
FKEEPERID,FOWNERTYPEID,FOWNERID,FSTOCKID,FSTOCKLOCID,FAUXPROPID,FSTOCKSTATUSID,FLOT,FBOMID,FMTONO,FPROJECTNO,
FPRODUCEDATE,FEXPIRYDATE,FBASEUNITID,FSTOCKUNITID,FMATERIALID,FSECUNITID,FCOMBINEID FROM T_STK_INVMINUSCHECK 
GROUP BY FMATERIALID,FSTOCKORGID,FKEEPERTYPEID,FKEEPERID,FOWNERTYPEID,FOWNERID,FSTOCKID,FSTOCKLOCID,FAUXPROPID,FSTOCKSTATUSID,
FLOT,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FBASEUNITID,FSTOCKUNITID,FSECUNITID,FCOMBINEID ) IT2
ON (IT.FCOMBINEID = IT2.FCOMBINEID AND IT.FMTONO = IT2.FMTONO AND IT.FPROJECTNO = IT2.FPROJECTNO 
AND ISNULL(IT.FPRODUCEDATE,{0}) = ISNULL(IT2.FPRODUCEDATE,{0}) AND ISNULL(IT.FEXPIRYDATE,{0}) = ISNULL(IT2.FEXPIRYDATE,{0}) 
AND IT.FBASEUNITID = IT2.FBASEUNITID 
AND IT.FSTOCKUNITID = IT2.FSTOCKUNITID 
AND IT.FSECUNITID = IT2.FSECUNITID)
WHERE IT.FTRANID = @TranId 
AND NOT EXISTS(SELECT 1 FROM T_STK_INVENTORY IT3 WHERE IT.FINVENTORYID = IT3.FID )", dateFormat);
                // Both SqlObjects share the same parameter list instance, which holds the single
                // transaction parameter.
                sqlList.Add(new SqlObject(sql, sqlParam));

            }
            else
            {
                sqlParam.Add(new SqlParam(":TranId", KDDbType.AnsiString, transId));
                // MERGE form of the first update. The WHERE clause on WHEN MATCHED limits the
                // update to this transaction and to ids that differ.
                sql = string.Format(@"/*dialect*/ 
MERGE /*+ index(IT2 IDX_STK_INVENTORY_CLUST) */ INTO T_STK_INVMINUSCHECK IT USING T_STK_INVENTORY IT2
ON (IT.FCOMBINEID = IT2.FCOMBINEID AND IT.FMTONO = IT2.FMTONO AND IT.FPROJECTNO = IT2.FPROJECTNO 
AND NVL(IT.FPRODUCEDATE,{0}) = NVL(IT2.FPRODUCEDATE,{0}) AND NVL(IT.FEXPIRYDATE,{0}) = NVL(IT2.FEXPIRYDATE,{0}) 
AND IT.FBASEUNITID = IT2.FBASEUNITID 
AND IT.FSTOCKUNITID = IT2.FSTOCKUNITID 
AND IT.FSECUNITID = IT2.FSECUNITID)
WHEN MATCHED THEN
UPDATE SET IT.FINVENTORYID = IT2.FID 
WHERE IT.FTRANID = :TranId AND IT.FINVENTORYID <> IT2.FID ", dateFormat);
                sqlList.Add(new SqlObject(sql, sqlParam));

                
                // MERGE form of the second update, with the same grouping and the same NOT EXISTS
                // rule.
                sql = string.Format(@"/*dialect*/ 
MERGE INTO T_STK_INVMINUSCHECK IT
USING (SELECT MIN(FINVENTORYID) AS FINVENTORYID,FSTOCKORGID,FKEEPERTYPEID,FKEEPERID,FOWNERTYPEID,FOWNERID,
FSTOCKID,FSTOCKLOCID,FAUXPROPID,FSTOCKSTATUSID,FLOT,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,
FBASEUNITID,FSTOCKUNITID,FMATERIALID,FSECUNITID,FCOMBINEID FROM T_STK_INVMINUSCHECK 
GROUP BY FMATERIALID,FSTOCKORGID,FKEEPERTYPEID,FKEEPERID,FOWNERTYPEID,FOWNERID,FSTOCKID,FSTOCKLOCID,FAUXPROPID,FSTOCKSTATUSID,
FLOT,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FBASEUNITID,FSTOCKUNITID,FSECUNITID,FCOMBINEID) IT2
ON (IT.FCOMBINEID = IT2.FCOMBINEID AND IT.FMTONO = IT2.FMTONO AND IT.FPROJECTNO = IT2.FPROJECTNO 
AND NVL(IT.FPRODUCEDATE,{0}) = NVL(IT2.FPRODUCEDATE,{0}) AND NVL(IT.FEXPIRYDATE,{0}) = NVL(IT2.FEXPIRYDATE,{0}) 
AND IT.FBASEUNITID = IT2.FBASEUNITID 
AND IT.FSTOCKUNITID = IT2.FSTOCKUNITID 
AND IT.FSECUNITID = IT2.FSECUNITID)
WHEN MATCHED THEN
UPDATE SET IT.FINVENTORYID = IT2.FINVENTORYID 
WHERE IT.FTRANID = :TranId 
AND NOT EXISTS(SELECT 1 FROM T_STK_INVENTORY IT3 WHERE IT.FINVENTORYID = IT3.FID )", dateFormat);
                sqlList.Add(new SqlObject(sql, sqlParam));
            }

            return sqlList;
        }


        /// <summary>
        /// 将临时表的数据插入到库存表
        /// </summary>
        public static List<SqlObject> GetTempToInvSql(Context ctx, string transId)
        {
            // Returns three statements: set lock values, merge the quantities, then write the log.
            // The merge matches staged FINVENTORYID values against inventory FID, so those ids are
            // expected to have been set already, as GetSyncInventoryIdSql does.
            var sqlList = new List<SqlObject>();

            var sqlParam = new List<SqlParam>();

            // Sets FVALUE to "1" on every lock row whose inventory id appears in this
            // transaction's staged rows.
            var sql = @"UPDATE T_STK_INVUPLOCKIDTABLE SET FVALUE = @LockValue 
WHERE FINVENTORYID IN (SELECT FINVENTORYID FROM T_STK_INVMINUSCHECK WHERE FTRANID = @TransId) ";
            sqlParam.Add(new SqlParam("@LockValue", KDDbType.String, "1"));
            sqlParam.Add(new SqlParam("@TransId", KDDbType.String, transId));
            sqlList.Add(new SqlObject(sql, sqlParam));

            //merge
            var mErgeEnd = ctx.DatabaseType == DatabaseType.MSSQL ? ";" : "";

            // Current-time function for each dialect, used to stamp FUPDATETIME.
            var sysDateFormat = ctx.DatabaseType == DatabaseType.MSSQL ? "GETDATE()" : "SYSDATE";
            // {0} in the merge text is replaced by this parameter name, not by the value, so
            // transId is still passed as a bound parameter.
            var tranIdParamName = ctx.DatabaseType == DatabaseType.MSSQL ? "@TransId" : ":TransId";
            sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam(tranIdParamName, KDDbType.String, transId));

            // Groups the transaction's staged rows by their dimensions and sums the update
            // quantities. For example, rows of +5 and -2 with identical dimensions become one
            // source row of +3. A matched inventory row gets the quantities added. An unmatched
            // one is inserted with the smallest staged id, zero lock and available quantities, and
            // the effective flag set. The trailing text closes the MERGE with ";" on SQL Server,
            // which requires that terminator.
            sql = string.Format(@"/*dialect*/ 
MERGE INTO T_STK_INVENTORY IT 
USING (SELECT MIN(FINVENTORYID) AS FINVENTORYID, SUM(FUPDATEBASEQTY) AS FBASEQTY,SUM(FUPDATESECQTY) AS FSECQTY,
FSTOCKORGID,FKEEPERTYPEID,FKEEPERID,FOWNERTYPEID,FOWNERID,FSTOCKID,FSTOCKLOCID,FAUXPROPID,FSTOCKSTATUSID,
FLOT,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FBASEUNITID,FSTOCKUNITID,FMATERIALID,FSECUNITID
FROM T_STK_INVMINUSCHECK WHERE FTRANID = {0}
GROUP BY FMATERIALID,FSTOCKORGID,FKEEPERTYPEID,FKEEPERID,FOWNERTYPEID,FOWNERID,FSTOCKID,FSTOCKLOCID,FAUXPROPID,FSTOCKSTATUSID,
FLOT,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FBASEUNITID,FSTOCKUNITID,FSECUNITID ) IT2
ON (IT.FID = IT2.FINVENTORYID)
    WHEN MATCHED THEN
UPDATE SET IT.FBASEQTY = IT.FBASEQTY + IT2.FBASEQTY,IT.FSECQTY = IT.FSECQTY + IT2.FSECQTY,FUPDATETIME = {1} ,FISEFFECTIVED = '1'
    WHEN NOT MATCHED THEN
INSERT (FID,FSTOCKORGID,FKEEPERTYPEID,FKEEPERID,FOWNERTYPEID,FOWNERID,FSTOCKID,
FSTOCKLOCID,FAUXPROPID,FSTOCKSTATUSID,FLOT,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,
FEXPIRYDATE,FBASEUNITID,FBASEQTY,FBASELOCKQTY,FSECQTY,FSECLOCKQTY,FSTOCKUNITID,FMATERIALID,FQTY,FLOCKQTY,FSECUNITID,
FOBJECTTYPEID,FBASEAVBQTY,FAVBQTY,FSECAVBQTY,FISEFFECTIVED)
VALUES(IT2.FINVENTORYID,IT2.FSTOCKORGID,IT2.FKEEPERTYPEID,IT2.FKEEPERID,IT2.FOWNERTYPEID,IT2.FOWNERID,IT2.FSTOCKID,
IT2.FSTOCKLOCID,IT2.FAUXPROPID,IT2.FSTOCKSTATUSID,IT2.FLOT,IT2.FBOMID,IT2.FMTONO,IT2.FPROJECTNO,IT2.FPRODUCEDATE,
IT2.FEXPIRYDATE,IT2.FBASEUNITID,IT2.FBASEQTY,0,IT2.FSECQTY,0,IT2.FSTOCKUNITID,IT2.FMATERIALID,0,0,IT2.FSECUNITID,
'STK_Inventory',0,0,0,'1') {2} ", tranIdParamName, sysDateFormat, mErgeEnd);
            sqlList.Add(new SqlObject(sql, sqlParam));


            // Writes one log row for each staged row of the transaction, keeping the source bill
            // keys and the signed update quantities.
            sql = @"INSERT INTO T_STK_INVENTORYLOG(FLOGID,FINVENTORYID,FSOURFORMID,FSOURENTITYKEY,
FSOURQTYFIELDKEY,FSOURSECQTYFIELDKEY,FSOURENTRYID,FUPDATEBASEQTY,FUPDATEBASEUNITID,FUPDATESECQTY,
FUPDATESECUNITID,FOPERATIONNUMBER,FTRANID)
SELECT FINVLOGID,FINVENTORYID,FBILLFORMID,FBILLENTITYKEY,
FSOURQTYFIELDKEY,FSOURSECQTYFIELDKEY,FBILLENTRYID,FUPDATEBASEQTY,FBASEUNITID,FUPDATESECQTY,
FSECUNITID,FOPERATIONNUMBER,FTRANID FROM T_STK_INVMINUSCHECK  WHERE FTRANID = @TransId";
            // A new list, so this statement's parameter does not share state with the merge's
            // list.
            sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@TransId", KDDbType.String, transId));
            sqlList.Add(new SqlObject(sql, sqlParam));


            return sqlList;
        }

        /// <summary>
        /// 根据库存预处理表追加库存记录
        /// </summary>
        public static List<SqlObject> GetRecordPreInvSql(Context ctx, string preInvTransid)
        {
            // Returns three statements: create missing inventory rows, register their lock ids,
            // then delete the transaction's pre-dimension rows. The delete must come last because
            // the first two statements read those rows.
            var sqlList = new List<SqlObject>();

            var sqlParam = new List<SqlParam>();
            // Value bound in place of NULL dates, so NULL compares equal to NULL in the joins
            // below.
            var nullDate = new DateTime(1900, 1, 1);
            // The insert groups the whole pre-dimension table by dimensions, taking the smallest
            // id per group. It keeps only groups whose key columns appear in this transaction, and
            // inserts them with the effective flag '0' when no inventory row matches on the key
            // columns and the three units.
            var sql = "";

            //追加库存表记录
            sql = @"INSERT INTO T_STK_INVENTORY(FID,FSTOCKORGID,FKEEPERTYPEID,FKEEPERID,FOWNERTYPEID,FOWNERID,
FSTOCKID,FSTOCKLOCID,FAUXPROPID,FSTOCKSTATUSID,FLOT,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,
FBASEUNITID,FSTOCKUNITID,FMATERIALID,FSECUNITID,FOBJECTTYPEID,FISEFFECTIVED)
SELECT IT.FINVENTORYID,IT.FSTOCKORGID,IT.FKEEPERTYPEID,IT.FKEEPERID,IT.FOWNERTYPEID,IT.FOWNERID,IT.FSTOCKID,IT.FSTOCKLOCID,IT.FAUXPROPID,
IT.FSTOCKSTATUSID,IT.FLOT,IT.FBOMID,IT.FMTONO,IT.FPROJECTNO,IT.FPRODUCEDATE,IT.FEXPIRYDATE,IT.FBASEUNITID,IT.FSTOCKUNITID,
IT.FMATERIALID,IT.FSECUNITID, 'STK_Inventory','0'
FROM (SELECT MIN(FINVENTORYID) AS FINVENTORYID,FSTOCKORGID,FKEEPERTYPEID,FKEEPERID,FOWNERTYPEID,FOWNERID,
FSTOCKID,FSTOCKLOCID,FAUXPROPID,FSTOCKSTATUSID,FLOT,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,
FBASEUNITID,FSTOCKUNITID,FMATERIALID,FSECUNITID,FCOMBINEID FROM T_STK_PREINVDIMENSION 
GROUP BY FMATERIALID,FSTOCKORGID,FKEEPERTYPEID,FKEEPERID,FOWNERTYPEID,FOWNERID,FSTOCKID,FSTOCKLOCID,FAUXPROPID,FSTOCKSTATUSID,
FLOT,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FBASEUNITID,FSTOCKUNITID,FSECUNITID,FCOMBINEID) IT
INNER JOIN (SELECT DISTINCT FCOMBINEID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE FROM T_STK_PREINVDIMENSION WHERE FTRANID = @TranId) IT2
ON IT.FCOMBINEID = IT2.FCOMBINEID AND IT.FMTONO = IT2.FMTONO AND IT.FPROJECTNO = IT2.FPROJECTNO 
AND ISNULL(IT.FPRODUCEDATE,@NullDefDate1) = ISNULL(IT2.FPRODUCEDATE,@NullDefDate2) AND ISNULL(IT.FEXPIRYDATE,@NullDefDate3) = ISNULL(IT2.FEXPIRYDATE,@NullDefDate4) 
WHERE NOT EXISTS(SELECT 1 FROM T_STK_INVENTORY IT3 WHERE IT.FCOMBINEID = IT3.FCOMBINEID AND IT.FMTONO = IT3.FMTONO AND IT.FPROJECTNO = IT3.FPROJECTNO 
  AND ISNULL(IT.FPRODUCEDATE,@NullDefDate5) = ISNULL(IT3.FPRODUCEDATE,@NullDefDate6) AND ISNULL(IT.FEXPIRYDATE,@NullDefDate7) = ISNULL(IT3.FEXPIRYDATE,@NullDefDate8) 
  AND IT.FBASEUNITID = IT3.FBASEUNITID AND IT.FSTOCKUNITID = IT3.FSTOCKUNITID AND IT.FSECUNITID = IT3.FSECUNITID)";
            // Each ISNULL placeholder has its own named parameter, so eight parameters carry the
            // same date.
            sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@TranId", KDDbType.AnsiString, preInvTransid));
            sqlParam.Add(new SqlParam("@NullDefDate1", KDDbType.DateTime, nullDate));
            sqlParam.Add(new SqlParam("@NullDefDate2", KDDbType.DateTime, nullDate));
            sqlParam.Add(new SqlParam("@NullDefDate3", KDDbType.DateTime, nullDate));
            sqlParam.Add(new SqlParam("@NullDefDate4", KDDbType.DateTime, nullDate));
            sqlParam.Add(new SqlParam("@NullDefDate5", KDDbType.DateTime, nullDate));
            sqlParam.Add(new SqlParam("@NullDefDate6", KDDbType.DateTime, nullDate));
            sqlParam.Add(new SqlParam("@NullDefDate7", KDDbType.DateTime, nullDate));
            sqlParam.Add(new SqlParam("@NullDefDate8", KDDbType.DateTime, nullDate));
            sqlList.Add(new SqlObject(sql, sqlParam));

            // 追加锁临时ID
            sql = @"INSERT INTO T_STK_INVUPLOCKIDTABLE(FINVENTORYID) SELECT IT2.FID FROM (SELECT DISTINCT FCOMBINEID,
   FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE FROM T_STK_PREINVDIMENSION WHERE FTRANID = @TranId) IT 
INNER JOIN T_STK_INVENTORY IT2 ON IT.FCOMBINEID = IT2.FCOMBINEID AND IT.FMTONO = IT2.FMTONO AND IT.FPROJECTNO = IT2.FPROJECTNO 
  AND ISNULL(IT.FPRODUCEDATE,@NullDefDate1) = ISNULL(IT2.FPRODUCEDATE,@NullDefDate2) AND ISNULL(IT.FEXPIRYDATE,@NullDefDate3) = ISNULL(IT2.FEXPIRYDATE,@NullDefDate4) 
WHERE NOT EXISTS(SELECT 1 FROM T_STK_INVUPLOCKIDTABLE IT3 WHERE IT3.FINVENTORYID = IT2.FID)";
            // The lock-id statement above joins on the five key columns only, not on units. It
            // therefore adds a lock row for every matching inventory row, including ones just
            // inserted, and NOT EXISTS skips ids that are already present.
            sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@TranId", KDDbType.AnsiString, preInvTransid));
            sqlParam.Add(new SqlParam("@NullDefDate1", KDDbType.DateTime, nullDate));
            sqlParam.Add(new SqlParam("@NullDefDate2", KDDbType.DateTime, nullDate));
            sqlParam.Add(new SqlParam("@NullDefDate3", KDDbType.DateTime, nullDate));
            sqlParam.Add(new SqlParam("@NullDefDate4", KDDbType.DateTime, nullDate));
            sqlList.Add(new SqlObject(sql, sqlParam));

            //清理预维表
            sql = "DELETE FROM T_STK_PREINVDIMENSION WHERE FTRANID = @TranId ";
            // Removes only this transaction's pre-dimension rows. Other transactions' rows stay
            // available to the grouping in the first statement.
            sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@TranId", KDDbType.AnsiString, preInvTransid));
            sqlList.Add(new SqlObject(sql, sqlParam));

            return sqlList;
        }
    }
}
