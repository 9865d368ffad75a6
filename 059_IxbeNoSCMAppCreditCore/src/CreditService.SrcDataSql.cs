/*
 * Works out which source bill each credit entry used, for bills whose credit setting has business
 * type "A", and moves credit amounts between the source and destination detail tables.
 * GetAndUpdateSrcDataSql fills session-keyed work tables in stages. It takes track rows for the
 * current entries, splits each row's '|'-separated source form list into up to five pieces, and
 * lets GetUpdateSrcFormSql resolve one source form per row. It then builds execution rows for each
 * source form. Statements are either queued in the shared sqlArray and flushed by ExecuteSqlArray,
 * which clears it, or run at once through DBUtils when a later step needs their result. Each stage
 * reads columns the previous one wrote, so the call order matters.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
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
        /// Runs the whole pipeline for one bill. billCreditDetailTableName holds the entries being
        /// processed and limits which track rows are taken. billDetailTable, from the setting, is
        /// the destination detail table that receives the final source amounts. creditsettings
        /// supplies the setting of each source form found. Statements already in sqlArray on entry
        /// run with the first flush. If the business type is not "A", the method returns with them
        /// still queued.
        /// </summary>
        public void GetAndUpdateSrcDataSql(Context ctx, string formId, string billCreditDetailTableName, CreditSetting setting, List<CreditSetting> creditsettings, string sessionId, ref List<string> sqlArray)
        {
            // 更新来源单据
            if (!setting.BizType.EqualsIgnoreCase("A"))
                return;
            // Quotes are doubled because the session id is spliced into SQL literals; the
            // parameterised statements further down undo this with Replace("''", "'"). Null
            // becomes an empty string.
            sessionId = (sessionId ?? string.Empty).Replace("'", "''");
            // formId is later written as a literal into FCREDITTARGETFORMID of the source detail
            // table, so it is escaped the same way.
            formId = (formId ?? string.Empty).Replace("'", "''");
            // These setting values are spliced into SQL as column and table names: the destination
            // entry id and source form list columns of T_CRE_TRACK, and the destination detail
            // table.
            var destEntryIdField = setting.EntryIdField;
            var srcFormIdField = setting.SrcFormIdField;
            var billDetailTable = setting.CreDetailTableName;
            var sql = "";
            // 删除反查单据详细表
            sql = $"DELETE T_CRE_SRCBILLDATA WHERE FSESSIONID = '{sessionId}'";
            // Clearing both work tables for this session before the insert keeps rows from an
            // earlier run with the same session id out of this run.
            sqlArray.Add(sql);
            // 删除反查单据明细表
            sql = $"DELETE T_CRE_SRCBILLDATASIMPLE WHERE FSESSIONID = '{sessionId}'";
            sqlArray.Add(sql);
            // The deletes must be flushed here, before the insert below is executed directly.
            this.ExecuteSqlArray(ctx, ref sqlArray);

            // 追追踪表最新来源单id去重插入反查单据详细表
            sql = $@"INSERT INTO T_CRE_SRCBILLDATA(FID,FSESSIONID,FBILLENTRYID,FARCHIVEENTRYID,FCHECKRULEID,FSRCALLFORMID) 
SELECT NEWID(),'{sessionId}',t1.FENTRYID,t2.FARCHIVEENTRYID,t2.FCHECKRULEID,t1.FSRCALLFORMID
FROM(
SELECT distinct {destEntryIdField} AS FENTRYID,{srcFormIdField} AS FSRCALLFORMID FROM {"T_CRE_TRACK"} WHERE {destEntryIdField} IN (SELECT FENTRYID FROM {billCreditDetailTableName}) AND {srcFormIdField}<>' '
) t1
join 
(
 SELECT distinct t1.FENTRYID,t1.FARCHIVEENTRYID,t2.FCHECKRULEID
FROM {billCreditDetailTableName} t1  
join T_CRE_CUSTARCHIVESENTRY t2 on t1.FARCHIVEENTRYID = t2.FENTRYID) t2 on t1.FENTRYID=t2.FENTRYID ";
            // Pairs each distinct (destination entry, source form list) from T_CRE_TRACK with that
            // entry's archive entry and its check rule from T_CRE_CUSTARCHIVESENTRY. Only entries
            // in billCreditDetailTableName and non-blank lists are taken. An entry with two
            // archive entries yields two rows. It runs at once because its row count decides
            // whether to go on.
            var ret = DBUtils.Execute(ctx, sql);
            // No track rows means nothing to split or allocate, so the method stops; the deletes
            // above have already run.
            if (ret == 0)
                return;
            // Both branches compute the same columns. FCHARINDEXn is the 1-based position of the
            // n-th '|' (0 when absent), and FSRCFORMIDn is the trimmed text before it. A piece is
            // stored only when a '|' follows it. For "AA|BB|" the positions are 3 and 6 and
            // FCHARINDEX3 is 0. Piece 1 is substring(1, 2) = "AA" and piece 2 is substring(4,
            // 6-3-1 = 2) = "BB". Text after the last '|' is not stored. This branch uses MERGE
            // with INSTR and SUBSTR.
            if (ctx.DatabaseType != DatabaseType.MS_SQL_Server)
            {
                // 找第一个“|”位置
                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT USING (SELECT FID,FSRCALLFORMID FROM T_CRE_SRCBILLDATA WHERE FSESSIONID = '{sessionId}') TT ON (TT.FID=LT.FID )
WHEN MATCHED THEN UPDATE SET LT.FCHARINDEX1 = INSTR(TT.FSRCALLFORMID, '|', 1)";
                // Statements are only queued here; they run together in the flush after the
                // branch.
                sqlArray.Add(sql);
                // 找第二个“|”位置
                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT USING (SELECT FID,FSRCALLFORMID FROM T_CRE_SRCBILLDATA WHERE FCHARINDEX1 > 0 AND FSESSIONID = '{sessionId}') TT ON (TT.FID=LT.FID )
WHEN MATCHED THEN UPDATE SET LT.FCHARINDEX2 = INSTR(FSRCALLFORMID, '|', (FCHARINDEX1 + 1))";
                // Each search starts one past the previous '|' and only on rows where that one was
                // found, so the positions increase. The statements must keep this order within the
                // batch.
                sqlArray.Add(sql);
                // 找第三个“|”位置
                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT USING (SELECT FID,FSRCALLFORMID FROM T_CRE_SRCBILLDATA WHERE FCHARINDEX2 > 0 AND FSESSIONID = '{sessionId}') TT ON (TT.FID=LT.FID )
WHEN MATCHED THEN UPDATE SET LT.FCHARINDEX3 = INSTR(FSRCALLFORMID, '|', (FCHARINDEX2 + 1))";
                sqlArray.Add(sql);
                // 找第四个“|”位置
                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT USING (SELECT FID,FSRCALLFORMID FROM T_CRE_SRCBILLDATA WHERE FCHARINDEX3 > 0 AND FSESSIONID = '{sessionId}') TT ON (TT.FID=LT.FID )
WHEN MATCHED THEN UPDATE SET LT.FCHARINDEX4 = INSTR(FSRCALLFORMID, '|', (FCHARINDEX3 + 1))";
                sqlArray.Add(sql);
                // 找第五个“|”位置
                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT USING (SELECT FID,FSRCALLFORMID FROM T_CRE_SRCBILLDATA WHERE FCHARINDEX4 > 0 AND FSESSIONID = '{sessionId}') TT ON (TT.FID=LT.FID )
WHEN MATCHED THEN UPDATE SET LT.FCHARINDEX5 = INSTR(FSRCALLFORMID, '|', (FCHARINDEX4 + 1))";
                sqlArray.Add(sql);
                // 拆分1
                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT USING (SELECT FID,FSRCALLFORMID FROM T_CRE_SRCBILLDATA WHERE FCHARINDEX1 > 0 AND FSESSIONID = '{sessionId}') TT ON (TT.FID=LT.FID )
WHEN MATCHED THEN UPDATE SET LT.FSRCFORMID1 = RTRIM(LTRIM(SUBSTR(TT.FSRCALLFORMID, 1, (LT.FCHARINDEX1 - 1))))";
                // Piece n is cut only where FCHARINDEXn > 0, so its length, FCHARINDEXn minus the
                // previous position minus 1, is never negative.
                sqlArray.Add(sql);
                // 拆分2
                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT USING (SELECT FID,FSRCALLFORMID FROM T_CRE_SRCBILLDATA WHERE FCHARINDEX2 > 0 AND FSESSIONID = '{sessionId}') TT ON (TT.FID=LT.FID )
WHEN MATCHED THEN UPDATE SET LT.FSRCFORMID2 = RTRIM(LTRIM(SUBSTR(TT.FSRCALLFORMID, (LT.FCHARINDEX1 + 1), (LT.FCHARINDEX2 - LT.FCHARINDEX1 - 1))))";
                sqlArray.Add(sql);
                // 拆分3
                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT USING (SELECT FID,FSRCALLFORMID FROM T_CRE_SRCBILLDATA WHERE FCHARINDEX3 > 0 AND FSESSIONID = '{sessionId}') TT ON (TT.FID=LT.FID )
WHEN MATCHED THEN UPDATE SET LT.FSRCFORMID3 = RTRIM(LTRIM(SUBSTR(TT.FSRCALLFORMID, (LT.FCHARINDEX2 + 1), (LT.FCHARINDEX3 - LT.FCHARINDEX2 - 1))))";
                sqlArray.Add(sql);
                // 拆分4
                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT USING (SELECT FID,FSRCALLFORMID FROM T_CRE_SRCBILLDATA WHERE FCHARINDEX4 > 0 AND FSESSIONID = '{sessionId}') TT ON (TT.FID=LT.FID )
WHEN MATCHED THEN UPDATE SET LT.FSRCFORMID4 = RTRIM(LTRIM(SUBSTR(TT.FSRCALLFORMID, (LT.FCHARINDEX3 + 1), (LT.FCHARINDEX4 - LT.FCHARINDEX3 - 1))))";
                sqlArray.Add(sql);
                // 拆分5
                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT USING (SELECT FID,FSRCALLFORMID FROM T_CRE_SRCBILLDATA WHERE FCHARINDEX5 > 0 AND FSESSIONID = '{sessionId}') TT ON (TT.FID=LT.FID )
WHEN MATCHED THEN UPDATE SET LT.FSRCFORMID5 = RTRIM(LTRIM(SUBSTR(TT.FSRCALLFORMID, (LT.FCHARINDEX4 + 1), (LT.FCHARINDEX5 - LT.FCHARINDEX4 - 1))))";
                sqlArray.Add(sql);
            }
            else
            {
                // 找第一个“|”位置
                sql = $"UPDATE T_CRE_SRCBILLDATA SET FCHARINDEX1 = charindex('|', FSRCALLFORMID, 1) WHERE FSESSIONID = '{sessionId}'";
                // Same steps as the other branch, written as plain UPDATE statements with
                // charindex and substring.
                sqlArray.Add(sql);
                // 找第二个“|”位置
                sql = $"UPDATE T_CRE_SRCBILLDATA SET FCHARINDEX2 = charindex('|', FSRCALLFORMID, FCHARINDEX1 + 1) WHERE FCHARINDEX1 > 0  AND FSESSIONID = '{sessionId}'";
                sqlArray.Add(sql);
                // 找第三个“|”位置
                sql = $"UPDATE T_CRE_SRCBILLDATA SET FCHARINDEX3 = charindex('|', FSRCALLFORMID, FCHARINDEX2 + 1) WHERE FCHARINDEX2 > 0  AND FSESSIONID = '{sessionId}'";
                sqlArray.Add(sql);
                // 找第四个“|”位置
                sql = $"UPDATE T_CRE_SRCBILLDATA SET FCHARINDEX4 = charindex('|', FSRCALLFORMID, FCHARINDEX3 + 1) WHERE FCHARINDEX3 > 0  AND FSESSIONID = '{sessionId}'";
                sqlArray.Add(sql);
                // 找第五个“|”位置
                sql = $"UPDATE T_CRE_SRCBILLDATA SET FCHARINDEX5 = charindex('|', FSRCALLFORMID, FCHARINDEX4 + 1) WHERE FCHARINDEX4 > 0  AND FSESSIONID = '{sessionId}'";
                sqlArray.Add(sql);
                // 拆分1
                sql = $"UPDATE T_CRE_SRCBILLDATA SET FSRCFORMID1 = RTRIM(LTRIM(substring(FSRCALLFORMID,1,FCHARINDEX1 - 1 ))) WHERE FCHARINDEX1 > 0  AND FSESSIONID = '{sessionId}'";
                sqlArray.Add(sql);
                // 拆分2
                sql = $"UPDATE T_CRE_SRCBILLDATA SET FSRCFORMID2 = RTRIM(LTRIM(substring(FSRCALLFORMID,FCHARINDEX1 + 1,FCHARINDEX2 - FCHARINDEX1 - 1))) WHERE FCHARINDEX2 > 0  AND FSESSIONID = '{sessionId}'";
                sqlArray.Add(sql);
                // 拆分3
                sql = $"UPDATE T_CRE_SRCBILLDATA SET FSRCFORMID3 = RTRIM(LTRIM(substring(FSRCALLFORMID,FCHARINDEX2 + 1,FCHARINDEX3 - FCHARINDEX2 - 1))) WHERE FCHARINDEX3 > 0  AND FSESSIONID = '{sessionId}'";
                sqlArray.Add(sql);
                // 拆分4
                sql = $"UPDATE T_CRE_SRCBILLDATA SET FSRCFORMID4 = RTRIM(LTRIM(substring(FSRCALLFORMID,FCHARINDEX3 + 1,FCHARINDEX4 - FCHARINDEX3 - 1))) WHERE FCHARINDEX4 > 0  AND FSESSIONID = '{sessionId}'";
                sqlArray.Add(sql);
                // 拆分5
                sql = $"UPDATE T_CRE_SRCBILLDATA SET FSRCFORMID5 = RTRIM(LTRIM(substring(FSRCALLFORMID,FCHARINDEX4 + 1,FCHARINDEX5 - FCHARINDEX4 - 1))) WHERE FCHARINDEX5 > 0  AND FSESSIONID = '{sessionId}'";
                sqlArray.Add(sql);
            }
            // Flushes all ten split statements; GetUpdateSrcFormSql reads the FSRCFORMIDn pieces
            // and needs them written.
            this.ExecuteSqlArray(ctx, ref sqlArray);

            // Resolves one FSRCFORMID per work row from the pieces; it flushes its own statements
            // before returning.
            this.GetUpdateSrcFormSql(ctx, sessionId, ref sqlArray);

            // 更新完来源单据后，更新简要数据
            sql = $@"INSERT INTO T_CRE_SRCBILLDATASIMPLE(FID,FSESSIONID,FBILLENTRYID,FARCHIVEENTRYID,FCHECKRULEID,FSRCFORMID)
SELECT NEWID(),'{sessionId}',FBILLENTRYID,FARCHIVEENTRYID,FCHECKRULEID,FSRCFORMID FROM (
SELECT DISTINCT FBILLENTRYID,0 AS FARCHIVEENTRYID,0 AS FCHECKRULEID,FSRCFORMID FROM T_CRE_SRCBILLDATA WHERE FSESSIONID = '{sessionId}') T ";
            // Collapses the work rows to distinct (destination entry, resolved source form) pairs.
            // Archive entry and check rule are written as 0, so rows differing only in those
            // merge. A row whose FSRCFORMID stayed empty still yields a pair, which the loop below
            // skips.
            sqlArray.Add(sql);
            this.ExecuteSqlArray(ctx, ref sqlArray);

            sql = $"SELECT DISTINCT FSRCFORMID FROM T_CRE_SRCBILLDATASIMPLE  WHERE FSESSIONID = '{sessionId}'";
            // Read after the flush so the inserted pairs are visible; the loop runs once per
            // distinct source form.
            var srcFormArray = DBUtils.ExecuteDynamicObject(ctx, sql);
            foreach (var item in srcFormArray)
            {
                var srcformId = Convert.ToString(item["FSRCFORMID"]);
                // Blank source forms are skipped, as are forms with no match in creditsettings;
                // with several matches the first in list order is used.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcformId))
                {
                    // 获取来源单据的设置
                    var queryst = from p in creditsettings where (p.BillFormId == srcformId) select p;
                    var srcsetting = queryst.FirstOrDefault();
                    if (!ObjectUtils.IsNullOrEmpty(srcsetting))
                    {
                        // Columns from the source form's setting: its entry id and price columns
                        // in T_CRE_TRACK, and its credit detail table.
                        var srcDestEntryIdField = srcsetting.EntryIdField;
                        var srcBillDetailTable = srcsetting.CreDetailTableName;
                        var srcPriceField = srcsetting.PriceField;
                        // The source form id goes into a literal, so its quotes are doubled like
                        // the session id's.
                        var safeSrcFormId = srcformId.Replace("'", "''");
                        sql = $"DELETE T_CRE_SRCBILLEXECDATA WHERE FSESSIONID = '{sessionId}'";
                        // Clearing the execution table on each pass means every statement below
                        // sees only rows for the current source form.
                        DBUtils.Execute(ctx, sql);

                        // 目标单据汇总报表按照目标单据分录+来源单据分录+单价求和
                        sql = $@"INSERT INTO T_CRE_SRCBILLEXECDATA(FID,FSESSIONID,FSRCENTRYID,FSRCBASEUNITQTY,FSRCCREDITAMOUNT,FDESTENTRYID,FARCHIVEENTRYID,FEXECBASEUNITQTY,FEXECCREDITAMOUNT,FSIGN,FORIENT,FSRCFORMID)
SELECT newid(),'{sessionId}' AS FSESSIONID,A.FSRCENTRYID AS FSRCENTRYID,B.FBASEUNITQTY AS FSRCBASEUNITQTY,B.FBILLCREDITAMOUNT AS FSRCCREDITAMOUNT,A.FBILLENTRYID AS FDESTENTRYID,B.FARCHIVEENTRYID,A.FEXECBASEUNITQTY,A.FEXECCREDITAMOUNT AS FEXECCREDITAMOUNT,B.FSIGN,B.FORIENT,A.FSRCFORMID 
FROM (SELECT t1.FSRCFORMID,t2.FSRCENTRYID,t1.FBILLENTRYID,t2.FEXECCREDITAMOUNT AS FEXECCREDITAMOUNT,t2.FEXECBASEUNITQTY
    FROM T_CRE_SRCBILLDATASIMPLE t1
	    join (SELECT {destEntryIdField} AS FDESTENTRYID,{srcDestEntryIdField} AS FSRCENTRYID,{srcPriceField} AS FSRCPRICE,sum(FBASEUNITQTY) AS FBASEUNITQTY,sum({srcPriceField}*FBASEUNITQTY) AS FEXECCREDITAMOUNT,sum(FBASEUNITQTY) AS FEXECBASEUNITQTY
		    FROM T_CRE_TRACK
		    GROUP BY {destEntryIdField},{srcDestEntryIdField},{srcPriceField}) t2 on t1.FBILLENTRYID = t2.FDESTENTRYID 
    WHERE t1.FSRCFORMID = '{safeSrcFormId}' AND t1.FSESSIONID = '{sessionId}') A
JOIN (SELECT t1.FENTRYID,t1.FARCHIVEENTRYID,t1.FEXECCREDITAMOUNT,SIGN(t1.FBILLCREDITAMOUNT) AS FSIGN,CASE WHEN t1.FORIENT='+' then 1 else -1 END AS FORIENT,
        t1.FBASEUNITQTY,t1.FBILLCREDITAMOUNT
    FROM {srcBillDetailTable} t1  ) B on A.FSRCENTRYID = B.FENTRYID  ";
                        // Builds one row per (destination entry, source entry, price) group from
                        // T_CRE_TRACK, joined to this session's pairs for the current form.
                        // Executed amount is sum(price × base qty): price 2.5 over quantities 4
                        // and 6 gives 25, executed qty 10. Each row also takes from the source
                        // detail table its total qty, credit amount and archive entry. FSIGN is
                        // the SIGN of the credit amount, and FORIENT is 1 for '+' and -1
                        // otherwise.
                        DBUtils.Execute(ctx, sql);
                        // 为了避免精度问题，如果全部执行数量和信控扣减执行数量相等,将两者信控额度设置相等
                        sql = $"UPDATE T_CRE_SRCBILLEXECDATA SET FEXECCREDITAMOUNT = FSRCCREDITAMOUNT WHERE FSESSIONID = '{sessionId}' AND FSRCBASEUNITQTY = FEXECBASEUNITQTY AND ABS(FSRCCREDITAMOUNT - FEXECCREDITAMOUNT) < 0.1";
                        // Example: source qty 3, credit 10.00, executed 3 × 3.333 = 9.999. The
                        // quantities match and the gap is under 0.1, so 10.00 is used. This must
                        // precede the cap below, which makes amounts signed. With credit 100, 80
                        // already executed and 30 now at sign +1, |80+30| ≥ 100, so the row
                        // becomes 100 − 80 = 20; otherwise it keeps 30 × sign. Each row is
                        // compared separately with the stored executed amount.
                        DBUtils.Execute(ctx, sql);

                        // 超出来源单剩余额度时，本次执行额度取剩余额度
                        sql = $@"MERGE INTO T_CRE_SRCBILLEXECDATA LT USING (
SELECT T1.FENTRYID,T1.FARCHIVEENTRYID,T.FDESTENTRYID,CASE WHEN ABS(T1.FEXECCREDITAMOUNT + T.FEXECCREDITAMOUNT*T.FSIGN) >=  ABS(T1.FBILLCREDITAMOUNT) THEN T1.FBILLCREDITAMOUNT - T1.FEXECCREDITAMOUNT
        ELSE T.FEXECCREDITAMOUNT*T.FSIGN END AS FAMOUNT
FROM {srcBillDetailTable} T1 
JOIN T_CRE_SRCBILLEXECDATA T ON T.FSRCENTRYID = T1.FENTRYID and T.FARCHIVEENTRYID = T1.FARCHIVEENTRYID AND T.FSESSIONID='{sessionId}' ) TT 
ON (LT.FSRCENTRYID = TT.FENTRYID and LT.FARCHIVEENTRYID = TT.FARCHIVEENTRYID and LT.FDESTENTRYID = TT.FDESTENTRYID and LT.FSESSIONID = @FSESSIONID)
WHEN MATCHED THEN UPDATE SET LT.FEXECCREDITAMOUNT = TT.FAMOUNT";
                        // The parameter takes the session id as given, without the doubled quotes
                        // of the spliced literals.
                        DBUtils.Execute(ctx, sql, new SqlParam[] { new SqlParam("@FSESSIONID", KDDbType.String, sessionId.Replace("''", "'")) });

                        // 计算本次操作登记/扣减/退还信控额度
                        sql = $@"MERGE INTO {srcBillDetailTable} LT USING (
SELECT FSRCENTRYID,FARCHIVEENTRYID,sum(FEXECCREDITAMOUNT) as FEXECCREDITAMOUNT 
        FROM T_CRE_SRCBILLEXECDATA  WHERE FSESSIONID = '{sessionId}'
        GROUP BY FSRCENTRYID,FARCHIVEENTRYID
) TT ON (LT.FENTRYID = TT.FSRCENTRYID AND LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID  )
WHEN MATCHED THEN UPDATE SET LT.FEXECCREDITAMOUNT=LT.FEXECCREDITAMOUNT + TT.FEXECCREDITAMOUNT,LT.FCREDITTARGETFORMID='{formId}' ";
                        // Adds the session's capped amounts, summed per source entry and archive
                        // entry, onto the source detail table's FEXECCREDITAMOUNT and stamps
                        // formId as the target form. The update is additive, so processing the
                        // same track rows again adds them again.
                        DBUtils.Execute(ctx, sql);

                        // 计算目标单据已执行信控额度及来源单据
                        sql = $@"MERGE INTO {billDetailTable} LT USING (
SELECT FSRCFORMID,FDESTENTRYID,FARCHIVEENTRYID,sum(FEXECCREDITAMOUNT * FORIENT) as FEXECCREDITAMOUNT 
FROM T_CRE_SRCBILLEXECDATA WHERE FSESSIONID = @FSESSIONID
GROUP BY FSRCFORMID,FDESTENTRYID,FARCHIVEENTRYID) TT ON (LT.FENTRYID = TT.FDESTENTRYID and LT.FARCHIVEENTRYID = TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FSRCCREDITAMOUNT=TT.FEXECCREDITAMOUNT,LT.FCREDITSRCFORMID=TT.FSRCFORMID";
                        // Writes the sum of executed amount × FORIENT per destination entry and
                        // archive entry into the destination detail table, with the current source
                        // form. It assigns rather than adds, so when a destination entry has rows
                        // under several source forms, the last form processed leaves its values.
                        DBUtils.Execute(ctx, sql, new SqlParam[] { new SqlParam("@FSESSIONID", KDDbType.String, sessionId.Replace("''", "'")) });
                    }
                }
            }
        }

        // 反查与之对应具体信用额度使用的来源单据
        private void GetUpdateSrcFormSql(Context ctx, string sessionId, ref List<string> sqlArray)
        {
            // Fills FSRCFORMID of this session's work rows, which the insert leaves empty. A row
            // takes the piece that its check rule lists as a bill form in T_CRE_CHECKRULEENTRY,
            // matched through FCHECKRULEID = FID.
            var sql = "";
            // Both branches queue the same six statements. Only the empty test (ISNULL to ''
            // versus NVL to ' ') and the trailing semicolons differ.
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                // 信控检查规则为具体档案，按照具体单据更新对应来源单据
                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT 
USING (SELECT T1.FID,T1.FSRCFORMID5 AS FSRCFORMID 
		FROM T_CRE_SRCBILLDATA T1
		JOIN T_CRE_CHECKRULEENTRY T2 ON T1.FSESSIONID='{sessionId}' AND T1.FCHECKRULEID = T2.FID AND T1.FSRCFORMID5 = T2.FBILLFORMID
		WHERE ISNULL(T1.FSRCFORMID,'')='') TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FSRCFORMID = TT.FSRCFORMID;";
                // Piece 5 is tried first and piece 1 last, and each pass touches only rows still
                // empty, so the highest-numbered matching piece wins. With pieces AA and BB both
                // listed by the rule, BB is kept.
                sqlArray.Add(sql);

                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT 
USING (SELECT T1.FID,T1.FSRCFORMID4 AS FSRCFORMID 
		FROM T_CRE_SRCBILLDATA T1
		JOIN T_CRE_CHECKRULEENTRY T2 ON T1.FSESSIONID='{sessionId}' AND T1.FCHECKRULEID = T2.FID AND T1.FSRCFORMID4 = T2.FBILLFORMID
		WHERE ISNULL(T1.FSRCFORMID,'')='') TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FSRCFORMID = TT.FSRCFORMID;";
                sqlArray.Add(sql);

                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT 
USING (SELECT T1.FID,T1.FSRCFORMID3 AS FSRCFORMID 
		FROM T_CRE_SRCBILLDATA T1
		JOIN T_CRE_CHECKRULEENTRY T2 ON T1.FSESSIONID='{sessionId}' AND T1.FCHECKRULEID = T2.FID AND T1.FSRCFORMID3 = T2.FBILLFORMID
		WHERE ISNULL(T1.FSRCFORMID,'')='') TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FSRCFORMID = TT.FSRCFORMID;";
                sqlArray.Add(sql);

                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT 
USING (SELECT T1.FID,T1.FSRCFORMID2 AS FSRCFORMID 
		FROM T_CRE_SRCBILLDATA T1
		JOIN T_CRE_CHECKRULEENTRY T2 ON T1.FSESSIONID='{sessionId}' AND T1.FCHECKRULEID = T2.FID AND T1.FSRCFORMID2 = T2.FBILLFORMID
		WHERE ISNULL(T1.FSRCFORMID,'')='') TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FSRCFORMID = TT.FSRCFORMID;";
                sqlArray.Add(sql);

                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT 
USING (SELECT T1.FID,T1.FSRCFORMID1 AS FSRCFORMID 
		FROM T_CRE_SRCBILLDATA T1
		JOIN T_CRE_CHECKRULEENTRY T2 ON T1.FSESSIONID='{sessionId}' AND T1.FCHECKRULEID = T2.FID AND T1.FSRCFORMID1 = T2.FBILLFORMID
		WHERE ISNULL(T1.FSRCFORMID,'')='') TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FSRCFORMID = TT.FSRCFORMID;";
                sqlArray.Add(sql);
                // 信控检查规则为客户单据默认取第一个对应单据
                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT USING (SELECT FBILLENTRYID,MIN(FSRCFORMID) AS FSRCFORMID FROM T_CRE_SRCBILLDATA
WHERE FSESSIONID='{sessionId}' AND FSRCFORMID <> ' ' 
GROUP BY FBILLENTRYID) TT ON (LT.FSESSIONID='{sessionId}' AND LT.FBILLENTRYID = TT.FBILLENTRYID AND LT.FCHECKRULEID = 10147)
WHEN MATCHED THEN UPDATE SET LT.FSRCFORMID = TT.FSRCFORMID;";
                // Rows whose check rule id is 10147 are then overwritten, set above or not. They
                // get the smallest non-blank FSRCFORMID among all this session's rows for the same
                // destination entry.
                sqlArray.Add(sql);
            }
            else
            {
                // 信控检查规则为具体档案，按照具体单据更新对应来源单据
                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT 
USING (SELECT T1.FID,T1.FSRCFORMID5 AS FSRCFORMID 
    FROM T_CRE_SRCBILLDATA T1
    JOIN T_CRE_CHECKRULEENTRY T2 ON T1.FSESSIONID='{sessionId}' AND T1.FCHECKRULEID = T2.FID AND T1.FSRCFORMID5 = T2.FBILLFORMID
		WHERE NVL(T1.FSRCFORMID,' ')=' ') TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FSRCFORMID = TT.FSRCFORMID";
                sqlArray.Add(sql);

                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT 
USING (SELECT T1.FID,T1.FSRCFORMID4 AS FSRCFORMID 
    FROM T_CRE_SRCBILLDATA T1
    JOIN T_CRE_CHECKRULEENTRY T2 ON T1.FSESSIONID='{sessionId}' AND T1.FCHECKRULEID = T2.FID AND T1.FSRCFORMID4 = T2.FBILLFORMID
		WHERE NVL(T1.FSRCFORMID,' ')=' ') TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FSRCFORMID = TT.FSRCFORMID";
                sqlArray.Add(sql);

                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT 
USING (SELECT T1.FID,T1.FSRCFORMID3 AS FSRCFORMID 
    FROM T_CRE_SRCBILLDATA T1
    JOIN T_CRE_CHECKRULEENTRY T2 ON T1.FSESSIONID='{sessionId}' AND T1.FCHECKRULEID = T2.FID AND T1.FSRCFORMID3 = T2.FBILLFORMID
		WHERE NVL(T1.FSRCFORMID,' ')=' ') TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FSRCFORMID = TT.FSRCFORMID";
                sqlArray.Add(sql);

                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT 
USING (SELECT T1.FID,T1.FSRCFORMID2 AS FSRCFORMID 
    FROM T_CRE_SRCBILLDATA T1
    JOIN T_CRE_CHECKRULEENTRY T2 ON T1.FSESSIONID='{sessionId}' AND T1.FCHECKRULEID = T2.FID AND T1.FSRCFORMID2 = T2.FBILLFORMID
		WHERE NVL(T1.FSRCFORMID,' ')=' ') TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FSRCFORMID = TT.FSRCFORMID";
                sqlArray.Add(sql);

                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT 
USING (SELECT T1.FID,T1.FSRCFORMID1 AS FSRCFORMID 
    FROM T_CRE_SRCBILLDATA T1
    JOIN T_CRE_CHECKRULEENTRY T2 ON T1.FSESSIONID='{sessionId}' AND T1.FCHECKRULEID = T2.FID AND T1.FSRCFORMID1 = T2.FBILLFORMID
		WHERE NVL(T1.FSRCFORMID,' ')=' ') TT ON (LT.FID = TT.FID)
WHEN MATCHED THEN UPDATE SET LT.FSRCFORMID = TT.FSRCFORMID";
                sqlArray.Add(sql);
                // 信控检查规则为客户单据默认取第一个对应单据
                sql = $@"/*dialect*/ 
MERGE INTO T_CRE_SRCBILLDATA LT USING (SELECT FBILLENTRYID,MIN(FSRCFORMID) AS FSRCFORMID FROM T_CRE_SRCBILLDATA
WHERE FSESSIONID='{sessionId}' AND FSRCFORMID <> ' ' 
GROUP BY FBILLENTRYID) TT ON (LT.FSESSIONID='{sessionId}' AND LT.FBILLENTRYID = TT.FBILLENTRYID AND LT.FCHECKRULEID = 10147)
WHEN MATCHED THEN UPDATE SET LT.FSRCFORMID = TT.FSRCFORMID";
                // The 10147 pass is queued last in both branches, so it overrides the per-piece
                // result.
                sqlArray.Add(sql);
            }
            // Flushes so FSRCFORMID is written before the caller builds T_CRE_SRCBILLDATASIMPLE
            // from it.
            this.ExecuteSqlArray(ctx, ref sqlArray);
        }

        /// <summary>
        /// Runs all queued statements in one DBUtils.ExecuteBatchWithTime call and then empties the
        /// list. The next stage can refill it without rerunning anything. An empty list makes no
        /// call.
        /// </summary>
        private void ExecuteSqlArray(Context ctx, ref List<string> sqlArray)
        {
            if (sqlArray.Count > 0)
            {
                DBUtils.ExecuteBatchWithTime(ctx, sqlArray, 100, 3000);
                sqlArray.Clear();
            }
        }
    }
}
