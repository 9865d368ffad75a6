/*
 * Runs as a scheduled job that fills book and count quantities on today's unapproved stock count
 * input entries from current inventory. Run takes a static lock and opens a transaction and a
 * session scope. GetBackUpData then collects the qualifying entry ids into a session temporary
 * table. UpdateBackUpQty uses that table as the key set for a chain of MERGE statements: inventory
 * quantities go into the temp table, then book, count, auxiliary, gain/loss and serial quantities
 * go into the entry tables, and serial detail rows are rebuilt from the temp table's inventory
 * ids. The merges read columns written by earlier ones, so their order in the batch matters.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.SQL;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Core
{
    ///<summary>
    /// 盘点单更新账面数量服务（盘点前）
    ///</summary>
    public class UpdateAcctQtyService : IScheduleService
    {
        /// <summary>
        /// Static, so one lock is shared by every instance; it serialises calls to Run within the
        /// same process only.
        /// </summary>
        private static readonly object ExecuteObject = new object();

        ///<summary>
        /// 执行计划作业
        ///</summary>
        /// <param name="ctx">上下文</param>
        /// <param name="Schedule">作业信息</param>
        public void Run(Context ctx, Schedule Schedule)
        {
            //独占模式，防止多客户端同时执行
            lock (ExecuteObject)
            {
                // Required joins an ambient transaction if one exists, otherwise it starts one.
                // The temp-table work, the batched merges, the serial delete and the bulk insert
                // all run inside it.
                using (KDTransactionScope transactionScope = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
                {
                    // The temp table is session-level, so its creation, every statement that reads
                    // it and its drop are kept inside this one session scope.
                    using (SessionScope ss = new SessionScope())
                    {
                        // The returned name is the one CreateSessionTemplateTable generated from
                        // the template name, so later SQL must use this value rather than the
                        // template name.
                        string text = this.GetBackUpData(ctx);
                        this.UpdateBackUpQty(ctx, text);
                        // Dropped before Complete, so the temp table does not outlive the job run
                        // that filled it.
                        DBUtils.DropSessionTemplateTable(ctx, text);
                    }
                    // Only reached when every step above returned without throwing; an exception
                    // leaves the scope without calling Complete.
                    transactionScope.Complete();
                }
            }
        }

        /// <summary>
        /// 获取备盘数据到临时表
        /// </summary>
        private string GetBackUpData(Context ctx)
        {
            // Reused below for the insert statement; the empty initial value is overwritten before
            // use.
            string textSqlBuilder = "";
            //先建临时表
            string text = " ( \r\nFID         INT NOT NULL DEFAULT (0),\r\nFENTRYID    INT NOT NULL DEFAULT (0),\r\nFBASEQTY    DECIMAL(23,10) NOT NULL DEFAULT (0),\r\nFSECQTY     DECIMAL(23,10) NOT NULL DEFAULT (0),\r\nFINVID      VARCHAR(36),\r\nFACCTOCOUNT CHAR(1) NOT NULL DEFAULT ('0'))\r\n            ";
            // Creates the session table from the column list above and returns its actual name.
            // FBASEQTY, FSECQTY and FINVID start at their defaults and are filled later by
            // UpdateBackUpQty.
            string tableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_GETBACKUPDATABG", text);//创建session级别临时表
            // Picks entries whose bill has no approver, source '2' and a plan date equal to today,
            // compared as yyyy-MM-dd text so the time of day is ignored. An entry already stamped
            // with FGETBACKUPDATE is picked again only when its stored base gain and base loss
            // both disagree with count minus book. FACCTOCOUNT copies the count scheme's
            // FCHECKQTYDEFAULT, or '0' when no value is found.
            textSqlBuilder = string.Format("INSERT INTO {0} (FID,FENTRYID,FACCTOCOUNT)\r\n            SELECT T1.FID,T1.FENTRYID,ISNULL(T3.FCHECKQTYDEFAULT,'0')\r\n              FROM T_STK_STKCOUNTINPUTENTRY T1 \r\n             INNER JOIN T_STK_STKCOUNTINPUT T2 ON T1.FID = T2.FID \r\n             INNER JOIN T_STK_CYCLECOUNTTABLE T3 ON T2.FSCHEMEID = T3.FID \r\n             WHERE T2.FAPPROVERID = 0 AND T2.FSOURCE = '2' AND TO_CHAR(FPLANDATE,'yyyy-MM-dd')=TO_CHAR(GETDATE(),'yyyy-MM-dd')\r\nAND (T1.FGETBACKUPDATE IS NULL OR (FBASEGAINQTY <> FBASECOUNTQTY - FBASEACCTQTY AND FBASELOSSQTY <> FBASEACCTQTY-FBASECOUNTQTY) ) ", tableName);
            DBUtils.Execute(ctx, textSqlBuilder);

            // The later merges join this table on FENTRYID, hence the index on that column.
            text = string.Format("CREATE INDEX IDX_TM_STK_GETBACKUPDATABGEID ON {0}(FENTRYID)", tableName);
            DBUtils.CreateSessionTemplateTableIndex(ctx, text);

            // Run passes this name on to UpdateBackUpQty and finally to DropSessionTemplateTable.
            return tableName;
        }

        /// <summary>
        /// 更新备盘信息
        /// </summary>
        public bool UpdateBackUpQty(Context ctx, string tempTableName)
        {
            // The row count is also embedded in the Oracle-form statements as a cardinality hint,
            // e.g. 350 rows gives cardinality(IT 350).
            int num = DBUtils.ExecuteScalar<int>(ctx, string.Format("SELECT COUNT(1) FROM {0} ", tempTableName), 0, new SqlParam[0]);
            if (num < 1)
            {
                // With no qualifying entries nothing is executed: no quantities change, no dates
                // are stamped and no serial rows are deleted.
                return true;
            }
            // Default join conditions restrict material, stock and BOM to the stock organisation;
            // GetBaseDataShareString receives them by ref and may replace them for data shared
            // across organisations.
            string text = " AND T1.FSTOCKORGID = TM.FUSEORGID";
            string stockShareSql = " AND T1.FSTOCKORGID = TS.FUSEORGID";
            string bomShareSql = " AND T1.FSTOCKORGID = TBO.FUSEORGID";
            //获取物料、仓库、BOM是否可以跨组织使用的sql片段
            CommonService.GetBaseDataShareString(ctx, ref text, ref bomShareSql, ref stockShareSql);
            IDBService service = ServiceHelper.GetService<IDBService>();
            IUnitConvertService unitConvertService = ServiceHelper.GetService<IUnitConvertService>();
            bool result = false;
            try
            {
                List<SqlObject> list = new List<SqlObject>();
                List<SqlParam> sqlParams = new List<SqlParam>();
                // ODBC date literal substituted for null produce and expiry dates on both sides of
                // the date comparisons, so two nulls compare equal.
                string nullDateText = "{ts'1900-01-01 00:00:00'}";
                string isNullFunc = "";
                // NVL for Oracle, ISNULL for other databases; the chosen name is handed to
                // GetBackUpSerialQty.
                if (ctx.DatabaseType == DatabaseType.Oracle)
                {
                    isNullFunc = "NVL";
                }
                else
                {
                    isNullFunc = "ISNULL";
                }
                //根据盘点条件获取符合条件的盘点单
                string strSQL = string.Format("SELECT ISNULL(T1.FBASEQTY,0) AS FBASEQTY,ISNULL(T1.FSECQTY,0) AS FSECQTY,T1.FID AS FINVID,TC.FENTRYID\r\nFROM T_STK_INVENTORY T1\r\n INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMASTERID {0}\r\n  INNER JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID\r\n INNER JOIN T_BD_STOCK TS ON T1.FSTOCKID = TS.FMASTERID {1}\r\n  {2}\r\n  {3}\r\n LEFT JOIN T_ENG_BOM TBO ON T1.FBOMID = TBO.FMASTERID {4}\r\n LEFT JOIN T_BD_LOTMASTER TLI ON TLI.FMATERIALID = T1.FMATERIALID AND TLI.FMASTERID = T1.FLOT \r\n    AND TLI.FUSEORGID = T1.FSTOCKORGID AND TLI.FBIZTYPE = '1'\r\n LEFT JOIN T_BD_LOTMASTER TLC ON TLC.FMATERIALID = TLI.FMATERIALID AND TLC.FNUMBER = TLI.FNUMBER \r\n    AND TLC.FUSEORGID = TLI.FUSEORGID AND TLC.FBIZTYPE = '2'\r\n  INNER JOIN T_STK_STKCOUNTINPUTENTRY TC ON TC.FSTOCKID=TS.FSTOCKID AND TC.FSTOCKLOCID=T1.FSTOCKLOCID \r\n  AND TC.FSTOCKSTATUSID=T1.FSTOCKSTATUSID \r\n  AND TC.FMATERIALID=TM.FMATERIALID AND TC.FAUXPROPID=T1.FAUXPROPID\r\n  AND TC.FOWNERTYPEID=T1.FOWNERTYPEID AND TC.FOWNERID=TOW.FITEMID \r\n  AND TC.FKEEPERTYPEID=T1.FKEEPERTYPEID AND TC.FKEEPERID = TK.FITEMID \r\n  AND TC.FPROJECTNO = T1.FPROJECTNO AND TC.FMTONO = T1.FMTONO \r\n  AND TC.FBOMID = ISNULL(TBO.FID, 0) AND TC.FLOT = ISNULL(TLC.FLOTID, 0) \r\n  AND ((ISNULL(TC.FPRODUCEDATE, {5})= CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN ISNULL(TLC.FPRODUCEDATE, {5}) ELSE ISNULL(T1.FPRODUCEDATE, {5}) END )\r\n  AND ISNULL(TC.FEXPIRYDATE, {5}) = CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN ISNULL(TLC.FEXPIRYDATE, {5}) ELSE ISNULL(T1.FEXPIRYDATE, {5}) END ) ", text, stockShareSql, CommonService.GetMultiItemJoinSql(ctx, "T1", "V_ITEMCLASS_KEEPER", "TK", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "INNER", false), CommonService.GetMultiItemJoinSql(ctx, "T1", "V_ITEMCLASS_OWNER", "TOW", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "INNER", false), bomShareSql, nullDateText);
                // The select above matches each inventory row to a count entry on stock, location,
                // status, material, auxiliary property, owner, keeper, project and MTO numbers.
                // BOM and lot compare as 0 when none is found. Dates come from the lot master when
                // the material's FISEXPPARTOFLOT is '1', otherwise from the inventory row.
                // Translate converts it to the current database's dialect before it is wrapped in
                // a merge.
                strSQL = TransUtil.Translate(strSQL, (int)ctx.DatabaseType);
                //更新临时表
                string mergeSql = "";
                // The SQL Server form ends with a semicolon, which SQL Server requires after
                // MERGE; the other form adds the cardinality hint. Entries with no matching
                // inventory row keep zero quantities and a null FINVID.
                if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                {
                    mergeSql = string.Format("/*dialect*/ \r\nmerge into {0} IT \r\nUSING ({1}) IT2\r\nON (IT.FENTRYID = IT2.FENTRYID)\r\nWHEN MATCHED THEN UPDATE SET \r\nIT.FBASEQTY = IT2.FBASEQTY, IT.FSECQTY = IT2.FSECQTY, IT.FINVID = IT2.FINVID ;", tempTableName, strSQL);
                }
                else
                {
                    mergeSql = string.Format("/*dialect*/ \r\nmerge /*+ cardinality(IT {0})*/ into {1} IT \r\nUSING ({2}) IT2\r\nON (IT.FENTRYID = IT2.FENTRYID)\r\nWHEN MATCHED THEN UPDATE SET \r\nIT.FBASEQTY = IT2.FBASEQTY, IT.FSECQTY = IT2.FSECQTY, IT.FINVID = IT2.FINVID ", num, tempTableName, strSQL);
                }
                // All statements share the same empty parameter list, because every value is
                // formatted into the SQL text.
                list.Add(new SqlObject(mergeSql, sqlParams));
                #region 更新盘点单
                //1.基本单位数量
                mergeSql = string.Format("merge into T_STK_STKCOUNTINPUTENTRY IT \r\nUSING (SELECT /*+ cardinality(T1 {0})*/ FBASEQTY,FSECQTY, CASE WHEN FACCTOCOUNT = '1' AND FBASEQTY > 0 THEN FBASEQTY ELSE 0 END FBASECOUNTQTY,\r\nCASE WHEN FACCTOCOUNT = '1' AND FSECQTY > 0 THEN FSECQTY ELSE 0 END FSECCOUNTQTY, FENTRYID\r\nFROM {1} T1) IT2\r\nON (IT.FENTRYID = IT2.FENTRYID)\r\nWHEN MATCHED THEN UPDATE SET \r\nIT.FBASEACCTQTY = IT2.FBASEQTY, IT.FSECACCTQTY = IT2.FSECQTY, IT.FBASECOUNTQTY = IT2.FBASECOUNTQTY, \r\nIT.FSECCOUNTQTY = IT2.FSECCOUNTQTY", num, tempTableName);
                // Step 1 copies inventory quantities into the entry's base and secondary book
                // quantities. It sets the count quantity to the book quantity only when
                // FACCTOCOUNT is '1' and the quantity is positive. Example: book 12 with flag '1'
                // gives count 12; book 12 with flag '0' gives 0; book -3 with flag '1' gives 0.
                list.Add(new SqlObject(mergeSql, sqlParams));
                //2.账面数量
                IUnitConvertService unitService = unitConvertService;
                // Conversion from each entry's base unit to its FUNITID, keyed by FENTRYID. The
                // generated select supplies FCONVERTNUMERATOR and FCONVERTDENOMINATOR per entry.
                UnitConvertParam unitConvertParam = new UnitConvertParam(true);
                unitConvertParam.TablePrimaryKey = "FENTRYID";
                unitConvertParam.MaterialFieldName = "FMATERIALID";
                unitConvertParam.SrcUnitFieldName = "FBASEUNITID";
                unitConvertParam.DstUntiFieldName = "FUNITID";
                unitConvertParam.IsMasterId = false;
                unitConvertParam.TableName = "T_STK_STKCOUNTINPUTENTRY";
                unitConvertParam.TableNameAlias = "TR";
                string unitConvertSql = unitService.GetUnitConvertSql(unitConvertParam);
                string unitConvertSelectSql = TransUtil.Translate(unitConvertSql, (int)ctx.DatabaseType);
                // Step 2 reads FBASEACCTQTY from the entry table, so it must run after step 1 has
                // written it. Example: base book 24, numerator 1, denominator 12 gives FACCTQTY 2.
                if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                {
                    mergeSql = string.Format("/*dialect*/ \r\nmerge into T_STK_STKCOUNTINPUTENTRY IT \r\nUSING (SELECT T3.FBASEACCTQTY * T2.FCONVERTNUMERATOR / T2.FCONVERTDENOMINATOR FACCTQTY,T1.FENTRYID FROM {0} T1 INNER JOIN \r\n         ({1}) T2 ON T1.FENTRYID = T2.FENTRYID INNER JOIN T_STK_STKCOUNTINPUTENTRY T3 ON T1.FENTRYID = T3.FENTRYID) IT2\r\nON (IT.FENTRYID = IT2.FENTRYID)\r\nWHEN MATCHED THEN UPDATE SET \r\nIT.FACCTQTY = IT2.FACCTQTY ;", tempTableName, unitConvertSelectSql);
                }
                else
                {
                    mergeSql = string.Format("/*dialect*/ \r\nmerge into T_STK_STKCOUNTINPUTENTRY IT \r\nUSING (SELECT /*+ cardinality(T1 {0})*/ T3.FBASEACCTQTY * T2.FCONVERTNUMERATOR / T2.FCONVERTDENOMINATOR FACCTQTY,T1.FENTRYID FROM {1} T1 INNER JOIN \r\n         ({2}) T2 ON T1.FENTRYID = T2.FENTRYID INNER JOIN T_STK_STKCOUNTINPUTENTRY T3 ON T1.FENTRYID = T3.FENTRYID) IT2\r\nON (IT.FENTRYID = IT2.FENTRYID)\r\nWHEN MATCHED THEN UPDATE SET \r\nIT.FACCTQTY = IT2.FACCTQTY ", num, tempTableName, unitConvertSelectSql);
                }
                list.Add(new SqlObject(mergeSql, sqlParams));
                //3.账面数量
                string roundSql = SqlMetaUtil.GetRoundSqlString("T1.FACCTQTY", "TMU", "TMU.FROUNDTYPE");
                // Step 3 rounds FACCTQTY using the rounding rule of the entry's own unit from
                // T_BD_UNIT. It overwrites the unrounded value written by step 2.
                mergeSql = string.Format("merge into T_STK_STKCOUNTINPUTENTRY IT \r\nUSING (SELECT /*+ cardinality(T2 {0})*/ {1} AS FACCTQTY ,T1.FENTRYID\r\n FROM T_STK_STKCOUNTINPUTENTRY T1 INNER JOIN {2} T2 ON T1.FENTRYID = T2.FENTRYID\r\nINNER JOIN T_BD_UNIT TMU \r\n   ON T1.FUNITID = TMU.FUNITID ) IT2 \r\nON (IT.FENTRYID = IT2.FENTRYID)\r\nWHEN MATCHED THEN UPDATE SET \r\nIT.FACCTQTY = IT2.FACCTQTY", num, roundSql, tempTableName);
                list.Add(new SqlObject(mergeSql, sqlParams));
                //4.盘点数量
                mergeSql = string.Format("merge into T_STK_STKCOUNTINPUTENTRY IT \r\nUSING (SELECT /*+ cardinality(T1 {0})*/ T1.FENTRYID, CASE WHEN T1.FACCTOCOUNT = '1' AND T2.FACCTQTY > 0 THEN T2.FACCTQTY ELSE 0 END FCOUNTQTY  \r\nFROM {1} T1 INNER JOIN T_STK_STKCOUNTINPUTENTRY T2 ON T1.FENTRYID = T2.FENTRYID) IT2\r\nON (IT.FENTRYID = IT2.FENTRYID)\r\nWHEN MATCHED THEN UPDATE SET \r\nIT.FCOUNTQTY = IT2.FCOUNTQTY ", num, tempTableName);
                // Step 4 derives FCOUNTQTY from the rounded FACCTQTY with the same rule as step 1
                // (flag '1' and positive, else 0), so it has to follow step 3.
                list.Add(new SqlObject(mergeSql, sqlParams));
                //辅助单位
                UnitConvertParam secUnitConvertParam = new UnitConvertParam(true);
                // Same conversion pattern for the auxiliary side: FSECACCTQTY, written in step 1,
                // is converted from FSECUNITID to FEXTAUXUNITID.
                secUnitConvertParam.TablePrimaryKey = "FENTRYID";
                secUnitConvertParam.MaterialFieldName = "FMATERIALID";
                secUnitConvertParam.SrcUnitFieldName = "FSECUNITID";
                secUnitConvertParam.DstUntiFieldName = "FEXTAUXUNITID";
                secUnitConvertParam.IsMasterId = false;
                secUnitConvertParam.TableName = "T_STK_STKCOUNTINPUTENTRY";
                secUnitConvertParam.TableNameAlias = "TR";
                unitConvertSql = unitService.GetUnitConvertSql(secUnitConvertParam);
                unitConvertSelectSql = TransUtil.Translate(unitConvertSql, (int)ctx.DatabaseType);
                if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                {
                    // Writes the converted auxiliary book quantity into FEXTSECACCTQTY, joined
                    // through the temp table so only this run's entries change.
                    mergeSql = string.Format("/*dialect*/ \r\nmerge into T_STK_STKCOUNTINPUTENTRY IT \r\nUSING (SELECT T3.FSECACCTQTY * T2.FCONVERTNUMERATOR / T2.FCONVERTDENOMINATOR FEXTSECACCTQTY,T1.FENTRYID FROM {0} T1 INNER JOIN \r\n         ({1}) T2 ON T1.FENTRYID = T2.FENTRYID INNER JOIN T_STK_STKCOUNTINPUTENTRY T3 ON T1.FENTRYID = T3.FENTRYID) IT2\r\nON (IT.FENTRYID = IT2.FENTRYID)\r\nWHEN MATCHED THEN UPDATE SET \r\nIT.FEXTSECACCTQTY = IT2.FEXTSECACCTQTY ;", tempTableName, unitConvertSelectSql);
                }
                else
                {
                    mergeSql = string.Format("/*dialect*/ \r\nmerge into T_STK_STKCOUNTINPUTENTRY IT \r\nUSING (SELECT /*+ cardinality(T1 {0})*/ T3.FSECACCTQTY * T2.FCONVERTNUMERATOR / T2.FCONVERTDENOMINATOR FEXTSECACCTQTY,T1.FENTRYID FROM {1} T1 INNER JOIN \r\n         ({2}) T2 ON T1.FENTRYID = T2.FENTRYID INNER JOIN T_STK_STKCOUNTINPUTENTRY T3 ON T1.FENTRYID = T3.FENTRYID) IT2\r\nON (IT.FENTRYID = IT2.FENTRYID)\r\nWHEN MATCHED THEN UPDATE SET \r\nIT.FEXTSECACCTQTY = IT2.FEXTSECACCTQTY ", num, tempTableName, unitConvertSelectSql);
                }
                list.Add(new SqlObject(mergeSql, sqlParams));
                // Rounds FEXTSECACCTQTY by the rules of the FEXTAUXUNITID unit, not the stock
                // unit.
                roundSql = SqlMetaUtil.GetRoundSqlString("T1.FEXTSECACCTQTY", "TMU", "TMU.FROUNDTYPE");
                mergeSql = string.Format("merge into T_STK_STKCOUNTINPUTENTRY IT \r\nUSING (SELECT /*+ cardinality(T2 {0})*/ {1} AS FEXTSECACCTQTY ,T1.FENTRYID\r\n FROM T_STK_STKCOUNTINPUTENTRY T1 INNER JOIN {2} T2 ON T1.FENTRYID = T2.FENTRYID \r\nINNER JOIN T_BD_UNIT TMU \r\n   ON T1.FEXTAUXUNITID = TMU.FUNITID ) IT2 \r\nON (IT.FENTRYID = IT2.FENTRYID)\r\nWHEN MATCHED THEN UPDATE SET \r\nIT.FEXTSECACCTQTY = IT2.FEXTSECACCTQTY", num, roundSql, tempTableName);
                list.Add(new SqlObject(mergeSql, sqlParams));
                // Auxiliary count quantity follows the same flag-and-positive rule, using the
                // rounded value from the previous merge.
                mergeSql = string.Format("merge into T_STK_STKCOUNTINPUTENTRY IT \r\nUSING (SELECT /*+ cardinality(T1 {0})*/ T1.FENTRYID,CASE WHEN T1.FACCTOCOUNT = '1' AND T2.FEXTSECACCTQTY > 0 THEN T2.FEXTSECACCTQTY ELSE 0 END FEXTAUXUNITQTY \r\nFROM {1} T1 INNER JOIN T_STK_STKCOUNTINPUTENTRY T2 ON T1.FENTRYID = T2.FENTRYID ) IT2\r\nON (IT.FENTRYID = IT2.FENTRYID)\r\nWHEN MATCHED THEN UPDATE SET \r\nIT.FEXTAUXUNITQTY = IT2.FEXTAUXUNITQTY ", num, tempTableName);
                list.Add(new SqlObject(mergeSql, sqlParams));
                //盘盈盘亏数量
                mergeSql = string.Format("merge into T_STK_STKCOUNTINPUTENTRY IT \r\nUSING (SELECT /*+ cardinality(T2 {0})*/ CASE WHEN T1.FBASECOUNTQTY > T1.FBASEACCTQTY THEN T1.FBASECOUNTQTY - T1.FBASEACCTQTY ELSE 0 END AS FBASEGAINQTY,\r\nCASE WHEN T1.FBASECOUNTQTY > T1.FBASEACCTQTY THEN T1.FCOUNTQTY - T1.FACCTQTY ELSE 0 END AS FGAINQTY,\r\nCASE WHEN T1.FBASECOUNTQTY > T1.FBASEACCTQTY THEN T1.FSECCOUNTQTY - T1.FSECACCTQTY ELSE 0 END AS FSECGAINQTY,\r\nCASE WHEN T1.FBASECOUNTQTY > T1.FBASEACCTQTY THEN T1.FEXTAUXUNITQTY - T1.FEXTSECACCTQTY ELSE 0 END AS FEXTSECGAINQTY,\r\nCASE WHEN T1.FBASECOUNTQTY < T1.FBASEACCTQTY THEN T1.FBASEACCTQTY - T1.FBASECOUNTQTY ELSE 0 END AS FBASELOSSQTY,\r\nCASE WHEN T1.FBASECOUNTQTY < T1.FBASEACCTQTY THEN T1.FACCTQTY - T1.FCOUNTQTY ELSE 0 END AS FLOSSQTY,\r\nCASE WHEN T1.FBASECOUNTQTY < T1.FBASEACCTQTY THEN T1.FSECACCTQTY - T1.FSECCOUNTQTY ELSE 0 END AS FSECLOSSQTY,\r\nCASE WHEN T1.FBASECOUNTQTY < T1.FBASEACCTQTY THEN T1.FEXTSECACCTQTY - T1.FEXTAUXUNITQTY ELSE 0 END AS FEXTSECLOSSQTY,\r\nCASE WHEN T1.FBASEACCTQTY = 0 AND T1.FBASECOUNTQTY <> 0 THEN 9999.0 \r\nWHEN T1.FBASEACCTQTY = T1.FBASECOUNTQTY THEN 0.0\r\nWHEN T1.FBASECOUNTQTY > T1.FBASEACCTQTY AND T1.FBASEACCTQTY <> 0 THEN ROUND(ABS((T1.FBASECOUNTQTY - T1.FBASEACCTQTY)/T1.FBASEACCTQTY)*100.0,2)\r\nWHEN T1.FBASEACCTQTY > T1.FBASECOUNTQTY AND T1.FBASEACCTQTY <> 0 THEN ROUND(ABS((T1.FBASEACCTQTY - T1.FBASECOUNTQTY)/T1.FBASEACCTQTY)*(-100.0),2) END\r\n AS FCOUNTERROR,T1.FENTRYID\r\n FROM T_STK_STKCOUNTINPUTENTRY T1 INNER JOIN {1} T2 ON T1.FENTRYID = T2.FENTRYID) IT2\r\nON (IT.FENTRYID = IT2.FENTRYID)\r\nWHEN MATCHED THEN UPDATE SET \r\nIT.FBASEGAINQTY = IT2.FBASEGAINQTY, IT.FGAINQTY = IT2.FGAINQTY, IT.FSECGAINQTY = IT2.FSECGAINQTY,    \r\nIT.FBASELOSSQTY = IT2.FBASELOSSQTY, IT.FLOSSQTY = IT2.FLOSSQTY, IT.FSECLOSSQTY = IT2.FSECLOSSQTY,    \r\nIT.FCOUNTERROR = IT2.FCOUNTERROR, IT.FEXTSECGAINQTY = IT2.FEXTSECGAINQTY, IT.FEXTSECLOSSQTY = IT2.FEXTSECLOSSQTY", num, tempTableName);
                // Gain columns are filled only when base count exceeds base book, and loss columns
                // only in the reverse case; each unit pair is subtracted separately. FCOUNTERROR
                // is 9999.0 when book is 0 and count is not, and 0.0 when they are equal.
                // Otherwise it is the percentage difference against book, positive for gain and
                // negative for loss. Example: book 200, count 250 gives gain 50 and 25.00; flag
                // '0' with book 40 gives count 0, loss 40 and -100.00.
                list.Add(new SqlObject(mergeSql, sqlParams));
                //序列号跟着引用
                list.AddRange(this.GetBackUpSerialQty(ctx, unitConvertService, isNullFunc, tempTableName, num));
                //盘点备盘时间
                list.Add(new SqlObject(string.Format(" UPDATE T_STK_STKCOUNTINPUTENTRY SET FGETBACKUPDATE = GETDATE() \r\nwhere EXISTS (SELECT /*+ cardinality(T2 {0})*/ 1 FROM {1} T2 WHERE T_STK_STKCOUNTINPUTENTRY.FENTRYID=T2.FENTRYID)", num, tempTableName), sqlParams));
                // Together with the entry stamp added just before it, these mark entries and their
                // bills with the current time. Stamped entries are then skipped by GetBackUpData
                // on later runs the same day unless their gain and loss disagree.
                list.Add(new SqlObject(string.Format(" UPDATE T_STK_STKCOUNTINPUT SET FBACKUPDATE = GETDATE() \r\nwhere EXISTS (SELECT /*+ cardinality(T2 {0})*/ 1 FROM {1} T2 WHERE T_STK_STKCOUNTINPUT.FID=T2.FID)", num, tempTableName), sqlParams));
                #endregion
                // The statements run in list order, which the step dependencies above rely on.
                // GetBackUpSerial runs only after this, because it needs the FINVID values that
                // the first merge writes into the temp table.
                DBUtils.ExecuteBatch(ctx, list);
                this.GetBackUpSerial(ctx, unitConvertService, tempTableName, num);
                // Reached only when the batch and the serial rebuild both return without throwing.
                result = true;
            }
            catch (KDException ex)
            {
                // The exception is rethrown right after, so callers see the KDException and never
                // receive false; other exception types are not caught here.
                result = false;
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Builds three merges on T_STK_STKCOUNTINPUTENTRY_T that set serial-unit gain and loss
        /// quantities. They read FBASEGAINQTY and FBASELOSSQTY, so they must be queued after the
        /// gain/loss merge. cnt is the temp table row count, used as the cardinality hint.
        /// </summary>
        private List<SqlObject> GetBackUpSerialQty(Context ctx, IUnitConvertService unitService, string nullStr, string tempTableName, int cnt)
        {
            List<SqlObject> list = new List<SqlObject>();
            List<SqlParam> serialSqlParams = new List<SqlParam>();
            // Conversion from base unit to the entry's serial number unit FSNUNITID. Example: base
            // loss 10 with numerator 1 and denominator 5 gives FSNLOSSQTY 2.
            UnitConvertParam unitConvertParam = new UnitConvertParam(true);
            unitConvertParam.TablePrimaryKey = "FENTRYID";
            unitConvertParam.MaterialFieldName = "FMATERIALID";
            unitConvertParam.SrcUnitFieldName = "FBASEUNITID";
            unitConvertParam.DstUntiFieldName = "FSNUNITID";
            unitConvertParam.IsMasterId = false;
            unitConvertParam.TableName = "T_STK_STKCOUNTINPUTENTRY";
            unitConvertParam.TableNameAlias = "TR";
            string unitConvertSql = unitService.GetUnitConvertSql(unitConvertParam);
            string text = TransUtil.Translate(unitConvertSql, (int)ctx.DatabaseType);
            string sql = "";
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                // The SQL Server form carries no hint and ends with the semicolon MERGE needs
                // there.
                sql = string.Format("/*dialect*/ \r\nmerge into T_STK_STKCOUNTINPUTENTRY_T IT \r\nUSING (SELECT T1.FBASEGAINQTY * T2.FCONVERTNUMERATOR / T2.FCONVERTDENOMINATOR AS FSNGAINQTY, \r\n              T1.FBASELOSSQTY * T2.FCONVERTNUMERATOR / T2.FCONVERTDENOMINATOR AS FSNLOSSQTY,T1.FENTRYID\r\n         FROM T_STK_STKCOUNTINPUTENTRY T1 INNER JOIN ({0}) T2 ON T1.FENTRYID = T2.FENTRYID \r\n        INNER JOIN {1} T3 ON T1.FENTRYID = T3.FENTRYID  ) IT2\r\nON (IT.FENTRYID = IT2.FENTRYID)\r\nWHEN MATCHED THEN UPDATE SET \r\nIT.FSNGAINQTY = IT2.FSNGAINQTY,IT.FSNLOSSQTY = IT2.FSNLOSSQTY;", text, tempTableName);
            }
            else
            {
                sql = string.Format("/*dialect*/ \r\nmerge into T_STK_STKCOUNTINPUTENTRY_T IT \r\nUSING (SELECT /*+ cardinality(T3 {0})*/ T1.FBASEGAINQTY * T2.FCONVERTNUMERATOR / T2.FCONVERTDENOMINATOR AS FSNGAINQTY, \r\n              T1.FBASELOSSQTY * T2.FCONVERTNUMERATOR / T2.FCONVERTDENOMINATOR AS FSNLOSSQTY,T1.FENTRYID\r\n         FROM T_STK_STKCOUNTINPUTENTRY T1 INNER JOIN ({1}) T2 ON T1.FENTRYID = T2.FENTRYID \r\n        INNER JOIN {2} T3 ON T1.FENTRYID = T3.FENTRYID  ) IT2\r\nON (IT.FENTRYID = IT2.FENTRYID)\r\nWHEN MATCHED THEN UPDATE SET \r\nIT.FSNGAINQTY = IT2.FSNGAINQTY,IT.FSNLOSSQTY = IT2.FSNLOSSQTY", cnt, text, tempTableName);
            }
            // The first merge writes unrounded serial gain and loss; the next two round each
            // column using the FSNUNITID unit's rule.
            list.Add(new SqlObject(sql, serialSqlParams));
            string serialRoundSql = SqlMetaUtil.GetRoundSqlString("TT.FSNGAINQTY", "TMU", "TMU.FROUNDTYPE");
            sql = string.Format("merge into T_STK_STKCOUNTINPUTENTRY_T IT \r\nUSING (SELECT /*+ cardinality(T2 {0})*/ {1} AS FSNGAINQTY ,T1.FENTRYID\r\n FROM T_STK_STKCOUNTINPUTENTRY T1 INNER JOIN T_STK_STKCOUNTINPUTENTRY_T TT ON T1.FENTRYID = TT.FENTRYID\r\nINNER JOIN {2} T2 ON T1.FENTRYID = T2.FENTRYID\r\nINNER JOIN T_BD_UNIT TMU ON T1.FSNUNITID = TMU.FUNITID) IT2 \r\nON (IT.FENTRYID = IT2.FENTRYID)\r\nWHEN MATCHED THEN UPDATE SET \r\nIT.FSNGAINQTY = IT2.FSNGAINQTY ", cnt, serialRoundSql, tempTableName);
            list.Add(new SqlObject(sql, serialSqlParams));
            // Reuses the gain rounding expression for the loss column by replacing the column
            // reference in the SQL text.
            serialRoundSql = serialRoundSql.Replace("TT.FSNGAINQTY", "TT.FSNLOSSQTY");
            sql = string.Format("merge into T_STK_STKCOUNTINPUTENTRY_T IT \r\nUSING (SELECT /*+ cardinality(T2 {0})*/ {1} AS FSNLOSSQTY ,T1.FENTRYID\r\n FROM T_STK_STKCOUNTINPUTENTRY T1 INNER JOIN T_STK_STKCOUNTINPUTENTRY_T TT ON T1.FENTRYID = TT.FENTRYID\r\nINNER JOIN {2} T2 ON T1.FENTRYID = T2.FENTRYID\r\nINNER JOIN T_BD_UNIT TMU ON T1.FSNUNITID = TMU.FUNITID ) IT2 \r\nON (IT.FENTRYID = IT2.FENTRYID)\r\nWHEN MATCHED THEN UPDATE SET \r\nIT.FSNLOSSQTY = IT2.FSNLOSSQTY ", cnt, serialRoundSql, tempTableName);
            list.Add(new SqlObject(sql, serialSqlParams));
            return list;
        }

        /// <summary>
        /// 备盘序列号
        /// </summary>
        private void GetBackUpSerial(Context ctx, IUnitConvertService unitService, string tmptbName, int cnt)
        {
            // Clears the existing serial rows of every entry in this run before regenerating them,
            // so a rerun does not duplicate rows. It executes immediately, inside the same
            // transaction.
            string text = string.Format("DELETE T_STK_STKCOUNTINPUTSERIAL WHERE EXISTS (SELECT /*+ cardinality(T1 {0})*/ 1 FROM {1} T1 \r\nWHERE T_STK_STKCOUNTINPUTSERIAL.FENTRYID = T1.FENTRYID )", cnt, tmptbName);
            DBUtils.Execute(ctx, text);
            // MAX(FBILLTRACEID) per serial keeps only each serial's latest trace. Serials are kept
            // when that trace has FSTATE '1' and its inventory id equals an entry's FINVID. The
            // RIGHT JOIN plus the FENTRYID IS NOT NULL filter keeps only matched traces, and blank
            // FINVID traces are excluded.
            text = string.Format("SELECT /*+ cardinality(T0 {0})*/ T0.FINVID,T0.FENTRYID,TS.FNUMBER AS FSERIALNO,TS.FSERIALID \r\nFROM {1} T0 RIGHT JOIN T_BD_SERIALBILLTRACE T2 ON T0.FINVID = T2.FINVID\r\nINNER JOIN (SELECT MAX(FBILLTRACEID) AS FBILLTRACEID,FSERIALID FROM T_BD_SERIALBILLTRACE GROUP BY FSERIALID) TMAX                   \r\n           ON T2.FBILLTRACEID = TMAX.FBILLTRACEID \r\nINNER JOIN T_BD_SERIALMASTER TS ON T2.FSERIALID = TS.FSERIALID\r\nWHERE T2.FSTATE = '1' AND T0.FENTRYID IS NOT NULL AND T2.FINVID <> ' ' ", cnt, tmptbName);
            DataTable dataTable = DBUtils.ExecuteDataSet(ctx, text).Tables[0];
            // With no matching serials nothing is inserted; the rows deleted above stay deleted.
            if (dataTable.Rows.Count > 0)
            {
                // The empty filter returns every row; sorting by entry then serial number keeps
                // each entry's serials contiguous, which the FSEQ numbering below depends on.
                DataRow[] array = dataTable.Select("", " FENTRYID,FSERIALNO ");
                // In-memory table whose column names are used by the bulk insert; every column is
                // filled explicitly in the loop below, so the defaults are not relied on.
                DataTable serialTable = new DataTable("T_STK_STKCOUNTINPUTSERIAL");
                serialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FENTRYID",
                    DataType = typeof(long),
                    DefaultValue = 0
                });
                serialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FDETAILID",
                    DataType = typeof(long),
                    DefaultValue = 0
                });
                serialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FSEQ",
                    DataType = typeof(int),
                    DefaultValue = 0
                });
                serialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FSERIALNO",
                    DataType = typeof(string),
                    DefaultValue = ""
                });
                serialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FSTATUS",
                    DataType = typeof(string),
                    DefaultValue = 0
                });
                serialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FISGAIN",
                    DataType = typeof(string),
                    DefaultValue = 0
                });
                serialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FISLOSS",
                    DataType = typeof(string),
                    DefaultValue = 0
                });
                serialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FISACCOUNT",
                    DataType = typeof(string),
                    DefaultValue = 0
                });
                serialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FSERIALID",
                    DataType = typeof(long),
                    DefaultValue = 0
                });
                IDBService service = ServiceHelper.GetService<IDBService>();
                List<long> list = new List<long>();
                // Requests exactly one id per result row, so list[index] stays in range while
                // index walks the sorted rows.
                list = service.GetSequenceInt64(ctx, "T_STK_STKCOUNTINPUTSERIAL", dataTable.Rows.Count).ToList<long>();
                // index selects the next sequence id, num is the per-entry FSEQ, and lastEntryId
                // detects when the entry changes.
                int index = 0;
                int num = 1;
                long lastEntryId = 0L;
                DataRow[] sortedRows = array;
                foreach (DataRow dataRow in sortedRows)
                {
                    long entryId = Convert.ToInt64(dataRow["FENTRYID"]);
                    // FSEQ restarts at 1 for each new entry. Example: entry 501 with serials A and
                    // B, then entry 502 with C, gives FSEQ 1, 2, 1.
                    if (entryId != lastEntryId)
                    {
                        num = 1;
                        lastEntryId = entryId;
                    }
                    DataRow serialRow = serialTable.NewRow();
                    serialRow.BeginEdit();
                    serialRow["FENTRYID"] = entryId;
                    // Each detail row takes its own id from the sequence block fetched above.
                    serialRow["FDETAILID"] = list[index];
                    serialRow["FSEQ"] = num;
                    serialRow["FSERIALNO"] = dataRow["FSERIALNO"];
                    serialRow["FSERIALID"] = dataRow["FSERIALID"];
                    // Every generated row gets the same fixed status and flags: status '1', gain
                    // '0', loss '0', account '1'.
                    serialRow["FSTATUS"] = "1";
                    serialRow["FISGAIN"] = "0";
                    serialRow["FISLOSS"] = "0";
                    serialRow["FISACCOUNT"] = "1";
                    serialRow.EndEdit();
                    serialTable.Rows.Add(serialRow);
                    index++;
                    num++;
                }
                // Writes all built rows in one bulk insert inside the surrounding transaction.
                DBUtils.BulkInserts(ctx, "", "", serialTable);
            }
        }
    }
}
