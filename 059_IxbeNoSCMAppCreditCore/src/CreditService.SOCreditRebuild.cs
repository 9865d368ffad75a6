/*
 * Rebuilds a sales order's credit bookkeeping after its entries change, then logs the net credit
 * change per credit archive entry. New order entries get price-tracking rows in T_CRE_TRACK and
 * credit rows in T_SAL_ORDERENTRY_CRE. Linked source and target document amounts, the bill amounts
 * and the close amounts are then recomputed from the tracking rows. Each recomputed value is
 * staged in one session temp table as old, new and difference before the real table is updated.
 * That staging must stay in step: every step inserts into the temp table before its UPDATE or
 * MERGE reads it. Finally the differences are summed per archive entry into T_CRE_CREDITUSEDETAIL,
 * and the temp table is dropped.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Credit.Core
{
  public partial class CreditService : ICreditService
  {
    /// <summary>
    /// Works entirely in SQL; the C# only builds statements and passes id lists. `settings` must
    /// hold one row per form id (matched on FBillFormId), giving the amount field key and, for
    /// linked forms, the detail table, entry-id field and price field. `lstDelEntryIds` are order
    /// entries whose credit rows are removed. `lstDelSrcEntryIds` are source entries forced into
    /// the execution-amount recalculation.
    /// </summary>
    public void RebuildSOCreditInfo(
      Context ctx,
      BusinessInfo info,
      DynamicObjectCollection settings,
      string formId,
      long billId,
      List<long> oldEntryIds,
      List<long> lstDelEntryIds,
      List<long> lstDelSrcEntryIds)
    {
      // formId must have a settings row; otherwise FirstOrDefault yields null and the indexer on
      // the next line throws.
      DynamicObject billSetting = Enumerable.FirstOrDefault<DynamicObject>(Enumerable.Where<DynamicObject>((IEnumerable<DynamicObject>) settings, p => Convert.ToString(p["FBillFormId"]) == formId));
      string amountKey = billSetting["FAMOUNT"].ToString();
      // The amount field's entity decides which physical table and column hold each entry's
      // amount, so any configured amount field can drive the calculation.
      Field field = info.GetField(amountKey);
      string tableName = field.Entity.TableName;
      string suffix = field.Suffix;
      // A suffixed entity lives in a split table, e.g. table T_X with suffix L is read as T_X_L.
      if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace((object) suffix))
        tableName = tableName + "_" + suffix;
      string fieldName = field.FieldName;
      string entryPkFieldName = field.Entity.EntryPkFieldName;
      // SQL Server requires a MERGE statement to end with a semicolon, so it is appended only
      // there; the MERGE strings below end with this value.
      string statementEnd = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? ";" : "";
      using (SessionScope sessionScope = new SessionScope())
      {
        // Staging table shared by every step below; FUPDATEFIELD and FFORMID tell apart which
        // column and form each staged row belongs to.
        string tempTableName = this.CreateReBuildCreditTempTable(ctx);
        string sql = "select FSETTLECURRID from T_SAL_ORDERFIN where FID = @FID";
        SqlParam sqlParam = new SqlParam("@FID", KDDbType.Int64, (object) billId);
        // Settlement currency of the order, or 0 when the bill has no finance row; it is stamped
        // on new credit rows and on the usage detail.
        long currencyId = DBUtils.ExecuteScalar<long>(ctx, sql, 0L, new SqlParam[1]
        {
          sqlParam
        });
        // Seeds one tracking row per entry that has neither a credit row nor a tracking row, with
        // unit price = amount / base qty (amount 100, qty 4 gives 25). Zero-qty entries are
        // excluded so the division cannot fail, and the NOT IN on T_CRE_TRACK keeps reruns from
        // duplicating rows.
        sql = string.Format("INSERT INTO T_CRE_TRACK(FID,FBASEUNITQTY,FSOENTRYID,FSOPRICE)\r\nSELECT newid(),T1.FBASEUNITQTY,T1.FENTRYID,TA.{0}/T1.FBASEUNITQTY   FROM T_SAL_ORDERENTRY T1\r\nJOIN T_SAL_ORDERENTRY_F TF ON T1.FENTRYID = TF.FENTRYID\r\nJOIN {1} TA ON T1.FENTRYID = TA.{2}\r\nWHERE T1.FID = @BillId and T1.FENTRYID not in (SELECT FENTRYID FROM T_SAL_ORDERENTRY_CRE) AND T1.FBASEUNITQTY<>0 \r\nAND T1.FENTRYID not in (SELECT FSOENTRYID FROM T_CRE_TRACK)", (object) fieldName, (object) tableName, (object) entryPkFieldName);
        sqlParam = new SqlParam("@BillId", KDDbType.Int64, (object) billId);
        DBUtils.Execute(ctx, sql, new SqlParam[1]
        {
          sqlParam
        });
        string archiveSql = string.Format("SELECT 1 FROM T_SAL_ORDERENTRY T1\r\n    JOIN T_SAL_ORDERENTRY_CRE T2 ON T1.FENTRYID = T2.FENTRYID\r\n    WHERE T1.FID = {0}", (object) billId.ToString());
        // Returns 1 when any entry of this bill already has a credit row, else the default 0.
        int creditEntryCount = DBUtils.ExecuteScalar<int>(ctx, archiveSql, 0, (SqlParam[]) null);
        // With no credit rows left on the bill's entries but deleted entries given, the archive
        // entries are taken from the deleted entries' credit rows; those rows still exist here
        // because they are removed only later. The bill id is emitted as FID so the join on T1.FID
        // in the next statements still matches.
        if (creditEntryCount == 0 && lstDelEntryIds.Count > 0)
        {
          string delEntryIds = string.Join<long>(",", (IEnumerable<long>) lstDelEntryIds);
          archiveSql = string.Format("SELECT distinct {0} AS FID,T2.FARCHIVEENTRYID \r\nFROM T_SAL_ORDERENTRY_CRE T2 WHERE FENTRYID in ({1})", (object) billId.ToString(), (object) delEntryIds);
        }
        else
          archiveSql = string.Format("SELECT distinct T1.FID,T2.FARCHIVEENTRYID FROM T_SAL_ORDERENTRY T1\r\n    JOIN T_SAL_ORDERENTRY_CRE T2 ON T1.FENTRYID = T2.FENTRYID\r\n    WHERE T1.FID = {0}", (object) billId.ToString());
        // Stages each new entry with old 0 and new = diff = full amount, so it counts fully in the
        // final usage total. The join repeats the entry once per archive entry found for the bill.
        // This must run before the credit-row insert below, whose rows would otherwise be filtered
        // out by the NOT IN.
        sql = string.Format("INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)\r\nSELECT T1.FENTRYID,T3.FARCHIVEENTRYID,0,TA.{1},TA.{1},' ',' '  FROM T_SAL_ORDERENTRY T1\r\nJOIN T_SAL_ORDERENTRY_F TF ON T1.FENTRYID = TF.FENTRYID\r\nJOIN {2} TA ON T1.FENTRYID = TA.{3}\r\nJOIN (\r\n    {4} ) T3 ON T1.FID = T3.FID\r\nWHERE T1.FENTRYID not in (SELECT FENTRYID FROM T_SAL_ORDERENTRY_CRE) ", (object[]) new object[5]
        {
          (object) tempTableName,
          (object) fieldName,
          (object) tableName,
          (object) entryPkFieldName,
          (object) archiveSql
        });
        DBUtils.Execute(ctx, sql);
        // Creates the credit rows for the same new entries, with '+' orientation, the order
        // currency and base qty, one per archive entry matched.
        sql = string.Format("INSERT INTO T_SAL_ORDERENTRY_CRE(FENTRYID,FARCHIVEENTRYID,FBILLCREDITAMOUNT,FORIENT,FCURRENCYID,FBASEUNITQTY)\r\nSELECT T1.FENTRYID,T3.FARCHIVEENTRYID,TA.{0},'+',{1},T1.FBASEUNITQTY   FROM T_SAL_ORDERENTRY T1\r\nJOIN T_SAL_ORDERENTRY_F TF ON T1.FENTRYID = TF.FENTRYID\r\nJOIN {2} TA ON T1.FENTRYID = TA.{3}\r\nJOIN (\r\n    {4}) T3 ON T1.FID = T3.FID\r\nWHERE T1.FENTRYID not in (SELECT FENTRYID FROM T_SAL_ORDERENTRY_CRE) ", (object) fieldName, (object) currencyId.ToString(), (object) tableName, (object) entryPkFieldName, (object) archiveSql);
        List<SqlParam> lstParams = new List<SqlParam>();
        DBUtils.Execute(ctx, sql);
        // Lists the source and target form of every credit row on the bill; the helpers below
        // group these into per-form entry lists.
        sql = "SELECT T2.FCREDITSRCFORMID,T2.FCREDITTARGETFORMID,T1.FENTRYID FROM T_SAL_ORDERENTRY T1\r\nJOIN T_SAL_ORDERENTRY_CRE T2 ON T1.FENTRYID = T2.FENTRYID\r\nWHERE T1.FID = @BillId";
        sqlParam = new SqlParam("@BillId", KDDbType.Int64, (object) billId);
        DynamicObjectCollection formEntries = DBUtils.ExecuteDynamicObject(ctx, sql, (IDataEntityType) null, (IDictionary<string, Type>) null, CommandType.Text, new SqlParam[1]
        {
          sqlParam
        });
        // Without credit rows there is nothing to recompute or log, so the temp table is dropped
        // and no usage detail is written.
        if (ObjectUtils.IsNullOrEmpty((object) formEntries) || formEntries.Count == 0)
        {
          DBUtils.DropSessionTemplateTable(ctx, tempTableName);
          return;
        }
        // Its EntryIds are order entry ids; they are matched against FSOEntryId in the filters
        // below.
        IdListData srcFormEntryIds = this.GetSrcFormEntryIds(formEntries);
        List<string> sqls = new List<string>();
        string srcFormId = srcFormEntryIds.Id;
        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace((object) srcFormId))
        {
          // The source form also needs a settings row, or the lookups below throw.
          DynamicObject srcSetting = Enumerable.FirstOrDefault<DynamicObject>(Enumerable.Where<DynamicObject>((IEnumerable<DynamicObject>) settings, p => Convert.ToString(p["FBillFormId"]) == srcFormId));
          string srcEntryIds = string.Join<long>(",", (IEnumerable<long>) srcFormEntryIds.EntryIds);
          string detailTableName = Convert.ToString(srcSetting["FCREDETAILTABLENAME"]);
          string entryIdField = Convert.ToString(srcSetting["FENTRYIDFIELD"]);
          string priceField = Convert.ToString(srcSetting["FPRICEFIELD"]);
          // Selects tracking rows of source entries linked to these order entries, ignoring rows
          // whose source or order entry id is 0, e.g. FSOEntryId in (11,12).
          string filterClause = string.Format("{0} in (select {0} from t_cre_track where {1} in ({2}) and {0} <> 0) AND {1} <> 0 ", (object) entryIdField, (object) "FSOEntryId", (object) srcEntryIds);
          if (Enumerable.Count<long>((IEnumerable<long>) lstDelSrcEntryIds) > 0)
          {
            string delSrcEntryIds = string.Join<long>(",", (IEnumerable<long>) lstDelSrcEntryIds);
            // Deleted source entries are OR-ed in so they are recomputed even when their tracking
            // rows no longer point at an order entry; such rows sum to 0 through the CASE below.
            filterClause = string.Format("( ({0}) OR ({1} in ({2}) ) )", (object) filterClause, (object) entryIdField, (object) delSrcEntryIds);
          }
          // Recomputes the source detail's executed amount as the sum of qty × price over linked
          // tracking rows. diff = old − new (old 100, new 60 gives 40), and only changes above 0.1
          // are staged.
          sql = string.Format("INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)\r\nselect t1.FENTRYID,t1.FARCHIVEENTRYID,t1.FEXECCREDITAMOUNT,t2.FNEWEXECREDITAMOUNT,t1.FEXECCREDITAMOUNT-t2.FNEWEXECREDITAMOUNT as FDIFFAMOUNT,'FEXECCREDITAMOUNT','{1}' \r\nfrom {2}  t1\r\njoin (select {3},sum(case when fsoentryid = 0 then 0 else FBASEUNITQTY*{4} end) as FNEWEXECREDITAMOUNT from t_cre_track \r\nwhere {5}\r\ngroup by {3}) t2 on t1.fentryid = t2.{3}\r\nwhere t1.fcredittargetformid='{6}' AND ABS(t1.FEXECCREDITAMOUNT-t2.FNEWEXECREDITAMOUNT)>0.1 ", (object) tempTableName, (object) srcFormId, (object) detailTableName, (object) entryIdField, (object) priceField, (object) filterClause, (object) formId);
          sqls.Add(sql);
          // This UPDATE only touches rows that have a matching temp-table row; all other rows
          // keep their value.
          sql = string.Format("UPDATE {0} SET (FEXECCREDITAMOUNT) = (SELECT {1}.FNEWAMOUNT \r\n    FROM {1} \r\n    WHERE {0}.FENTRYID = {1}.FENTRYID AND {0}.FARCHIVEENTRYID = {1}.FARCHIVEENTRYID \r\n        AND {1}.FFORMID='{2}' AND {1}.FUPDATEFIELD='FEXECCREDITAMOUNT') \r\nWHERE EXISTS (SELECT 1 FROM {1} \r\n    WHERE {0}.FENTRYID = {1}.FENTRYID AND {0}.FARCHIVEENTRYID = {1}.FARCHIVEENTRYID \r\n        AND {1}.FFORMID='{2}' AND {1}.FUPDATEFIELD='FEXECCREDITAMOUNT') ", (object) detailTableName, (object) tempTableName, (object) srcFormId);
          sqls.Add(sql);
          // Recomputes the order credit rows' source amount from tracking rows with a nonzero
          // source entry. diff is fixed at 0, so this correction never changes the usage total.
          sql = string.Format("INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)\r\nselect t1.FENTRYID,t1.FARCHIVEENTRYID,t1.FSRCCREDITAMOUNT,t2.FNEWSRCCREDITAMOUNT,0 as FDIFFAMOUNT,'FSRCCREDITAMOUNT','{1}' from {2}  t1\r\njoin (select {3},sum(FBASEUNITQTY*{4}) as FNEWSRCCREDITAMOUNT from t_cre_track \r\nwhere {3} in ({5}) and {6} <> 0\r\ngroup by {3}) t2 on t1.fentryid = t2.{3}\r\nwhere t1.FCREDITSRCFORMID='{7}' AND ABS(t1.FSRCCREDITAMOUNT-t2.FNEWSRCCREDITAMOUNT)>0.1 ", (object) tempTableName, (object) formId, (object) "T_SAL_ORDERENTRY_CRE", (object) "FSOEntryId", (object) priceField, (object) srcEntryIds, (object) entryIdField, (object) srcFormId);
          sqls.Add(sql);
          sql = string.Format("UPDATE {0} SET (FSRCCREDITAMOUNT) = (SELECT {1}.FNEWAMOUNT \r\n    FROM {1} \r\n    WHERE {0}.FENTRYID = {1}.FENTRYID AND {0}.FARCHIVEENTRYID = {1}.FARCHIVEENTRYID \r\n        AND {1}.FFORMID='{2}' AND {1}.FUPDATEFIELD='FSRCCREDITAMOUNT' ) \r\nWHERE EXISTS (SELECT 1 FROM {1} \r\n    WHERE {0}.FENTRYID = {1}.FENTRYID AND {0}.FARCHIVEENTRYID = {1}.FARCHIVEENTRYID \r\n        AND {1}.FFORMID='{2}' AND {1}.FUPDATEFIELD='FSRCCREDITAMOUNT' ) ", (object) "T_SAL_ORDERENTRY_CRE", (object) tempTableName, (object) formId);
          sqls.Add(sql);
          // The four statements must run in this order, since each UPDATE reads the rows its
          // preceding INSERT staged; the list is cleared afterwards so later executions do not
          // repeat them.
          DBUtils.ExecuteBatch(ctx, sqls, 100);
          sqls.Clear();
        }
        List<long> orderEntryIds = this.GetOrderEntryIds(formEntries);
        int maxCount = Enumerable.Count<long>((IEnumerable<long>) orderEntryIds);
        // Table expression over the @FID id list; the optimizer hint carries the list size, e.g. 3
        // ids give cardinality(ss 3).
        string orderEntryTable = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", (object) maxCount.ToString());
        // Recomputes bill credit amount and qty from the order price tracking rows. Here diff =
        // new − old (old 100, qty 5 at 25 gives new 125, diff 25). A row is staged if the amount
        // moves more than 0.1 or the qty differs at all.
        sql = string.Format("INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FBASEUNITQTY,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)\r\nselect t1.fentryid,t1.FARCHIVEENTRYID,t2.FNEWBASEUNITQTY,t1.FBILLCREDITAMOUNT,t2.FNEWEBILLCREDITAMOUNT,t2.FNEWEBILLCREDITAMOUNT-t1.FBILLCREDITAMOUNT as fdiffamount,'FBILLCREDITAMOUNT',@FormId\r\n from T_SAL_ORDERENTRY_CRE t1\r\njoin (\r\nselect FSOENTRYID,sum(FBASEUNITQTY*FSOPRICE) as FNEWEBILLCREDITAMOUNT,sum(FBASEUNITQTY) as FNEWBASEUNITQTY\r\nfrom t_cre_track t1\r\ninner join {1}  t2 on  t1.FSOENTRYID = t2.FID \r\ngroup by FSOENTRYID) t2 on t1.fentryid = t2.fsoentryid\r\nwhere (abs(t2.FNEWEBILLCREDITAMOUNT-t1.FBILLCREDITAMOUNT) > 0.1 OR t1.FBASEUNITQTY <> t2.FNEWBASEUNITQTY)", (object) tempTableName, (object) orderEntryTable);
        lstParams = new List<SqlParam>();
        lstParams.Add(new SqlParam("@FormId", KDDbType.String, (object) formId));
        lstParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, (object) orderEntryIds.ToArray()));
        DBUtils.Execute(ctx, sql, (IEnumerable<SqlParam>) lstParams);
        // Applies both the new amount and the new qty staged above, matched on entry and archive
        // entry.
        sql = string.Format("UPDATE {0} SET (FBILLCREDITAMOUNT,FBASEUNITQTY) = (SELECT {1}.FNEWAMOUNT,{1}.FBASEUNITQTY \r\n    FROM {1} \r\n    WHERE {0}.FENTRYID = {1}.FENTRYID AND {0}.FARCHIVEENTRYID = {1}.FARCHIVEENTRYID \r\n        AND {1}.FFORMID='{2}' AND {1}.FUPDATEFIELD='FBILLCREDITAMOUNT') \r\nWHERE EXISTS (SELECT 1 FROM {1} \r\n    WHERE {0}.FENTRYID = {1}.FENTRYID AND {0}.FARCHIVEENTRYID = {1}.FARCHIVEENTRYID \r\n        AND {1}.FFORMID='{2}' AND {1}.FUPDATEFIELD='FBILLCREDITAMOUNT') ", (object) "T_SAL_ORDERENTRY_CRE", (object) tempTableName, (object) formId);
        DBUtils.Execute(ctx, sql);
        // For entries with terminate status 'B', sets close amount = bill − executed, staging diff
        // = old close − new close. Bill 125, executed 40 and close 0 give new close 85 and diff
        // −85. It must follow the bill update so the new bill amount is used.
        sql = string.Format("INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FBASEUNITQTY,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)\r\nselect t1.fentryid,t1.FARCHIVEENTRYID,t1.FBASEUNITQTY,t1.FCLOSECREDITAMOUNT,t1.FBILLCREDITAMOUNT-t1.FEXECCREDITAMOUNT,\r\n\tt1.FCLOSECREDITAMOUNT+t1.FEXECCREDITAMOUNT-t1.FBILLCREDITAMOUNT as fdiffamount,'FCLOSECREDITAMOUNT',@FormId\r\n from T_SAL_ORDERENTRY_CRE t1\r\njoin T_SAL_ORDERENTRY t2 on t1.fentryid = t2.fentryid\r\ninner join {1} td on t2.FENTRYID = td.FID \r\nwhere (t2.FMRPTERMINATESTATUS ='B') \r\n    and abs(t1.FBILLCREDITAMOUNT-t1.FEXECCREDITAMOUNT-t1.FCLOSECREDITAMOUNT) > 0.1", (object) tempTableName, (object) orderEntryTable);
        lstParams = new List<SqlParam>();
        lstParams.Add(new SqlParam("@FormId", KDDbType.String, (object) formId));
        lstParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, (object) orderEntryIds.ToArray()));
        DBUtils.Execute(ctx, sql, (IEnumerable<SqlParam>) lstParams);
        sql = string.Format("UPDATE {0} SET (FCLOSECREDITAMOUNT) = (SELECT {1}.FNEWAMOUNT\r\n    FROM {1} \r\n    WHERE {0}.FENTRYID = {1}.FENTRYID AND {0}.FARCHIVEENTRYID = {1}.FARCHIVEENTRYID \r\n        AND {1}.FFORMID=@FormId AND {1}.FUPDATEFIELD='FCLOSECREDITAMOUNT') \r\nWHERE EXISTS (SELECT 1 FROM {1} \r\n    WHERE {0}.FENTRYID = {1}.FENTRYID AND {0}.FARCHIVEENTRYID = {1}.FARCHIVEENTRYID \r\n        AND {1}.FFORMID=@FormId AND {1}.FUPDATEFIELD='FCLOSECREDITAMOUNT') ", (object) "T_SAL_ORDERENTRY_CRE", (object) tempTableName);
        sqlParam = new SqlParam("@FormId", KDDbType.String, (object) formId);
        DBUtils.Execute(ctx, sql, new SqlParam[1]
        {
          sqlParam
        });
        if (lstDelEntryIds.Count > 0)
        {
          int delCount = Enumerable.Count<long>((IEnumerable<long>) lstDelEntryIds);
          string delEntryTable = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)", (object) delCount.ToString());
          // Deleted entries get the same close-amount staging without the status filter. It must
          // run before the DELETE because it reads the credit rows being removed.
          sql = string.Format("INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FBASEUNITQTY,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)\r\n                    select t1.fentryid,t1.FARCHIVEENTRYID,t1.FBASEUNITQTY,t1.FCLOSECREDITAMOUNT,t1.FBILLCREDITAMOUNT-t1.FEXECCREDITAMOUNT,\r\n                    \tt1.FCLOSECREDITAMOUNT+t1.FEXECCREDITAMOUNT-t1.FBILLCREDITAMOUNT as fdiffamount,'FCLOSECREDITAMOUNT',@FormId\r\n                     from T_SAL_ORDERENTRY_CRE t1 \r\n                      inner join {1} td on t1.FENTRYID = td.FID ", (object) tempTableName, (object) delEntryTable);
          lstParams = new List<SqlParam>();
          lstParams.Add(new SqlParam("@FormId", KDDbType.String, (object) formId));
          lstParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, (object) lstDelEntryIds.ToArray()));
          DBUtils.Execute(ctx, sql, (IEnumerable<SqlParam>) lstParams);
          string existsClause = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss where ss.FID = T_SAL_ORDERENTRY_CRE.FEntryId)", (object) delCount.ToString());
          // Removes the credit rows of the deleted entries; their staged differences still feed
          // the final usage total.
          sql = string.Format("DELETE T_SAL_ORDERENTRY_CRE\r\n                    WHERE EXISTS {0} ", (object) existsClause);
          sqlParam = new SqlParam("@FID", KDDbType.udt_inttable, (object) lstDelEntryIds.ToArray());
          DBUtils.Execute(ctx, sql, new SqlParam[1]
          {
            sqlParam
          });
        }
        List<IdListData> targetFormEntryIds = this.GetTargetFormEntryIds(formEntries);
        // One pass per target form linked to the bill's credit rows.
        foreach (IdListData idListData in targetFormEntryIds)
        {
          string targetFormId = idListData.Id;
          // Each target form needs a settings row, or the lookups below throw.
          DynamicObject targetSetting = Enumerable.FirstOrDefault<DynamicObject>(Enumerable.Where<DynamicObject>((IEnumerable<DynamicObject>) settings, p => Convert.ToString(p["FBillFormId"]) == targetFormId));
          string entryIds = string.Join<long>(",", (IEnumerable<long>) idListData.EntryIds);
          string detailTableName = Convert.ToString(targetSetting["FCREDETAILTABLENAME"]);
          string entryIdField = Convert.ToString(targetSetting["FENTRYIDFIELD"]);
          // Recomputes the target detail's source amount from the order price over tracking rows
          // linked to these order entries. diff is 0, so only the column is corrected.
          sql = string.Format("INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)\r\nselect t1.FENTRYID,t1.FARCHIVEENTRYID,t1.FSRCCREDITAMOUNT,t2.FNEWSRCCREDITAMOUNT,0 as FDIFFAMOUNT,'FSRCCREDITAMOUNT','{1}' from {2}  t1\r\njoin (select {3},sum(FBASEUNITQTY*FSOPRICE) as FNEWSRCCREDITAMOUNT from t_cre_track \r\nwhere {3} in (select {3} from t_cre_track where fsoentryid in ({4}) and {3} <> 0) \r\ngroup by {3}) t2 on t1.fentryid = t2.{3}\r\nwhere t1.FCREDITSRCFORMID='{5}' AND ABS(t1.FSRCCREDITAMOUNT-t2.FNEWSRCCREDITAMOUNT)>0.1 ", (object) tempTableName, (object) targetFormId, (object) detailTableName, (object) entryIdField, (object) entryIds, (object) formId);
          sqls.Add(sql);
          this.ExecuteSqlArray(ctx, ref sqls);
          // MERGE updates only target rows that have a staged FSRCCREDITAMOUNT row for this target
          // form; others stay unchanged.
          sql = string.Format("/*dialect*/ \r\nMERGE INTO {0} LT USING (\r\n\tSELECT FENTRYID,FARCHIVEENTRYID,FNEWAMOUNT \r\n    FROM {1}\r\n    WHERE FFORMID='{2}' AND FUPDATEFIELD='FSRCCREDITAMOUNT' \r\n) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FARCHIVEENTRYID = TT.FARCHIVEENTRYID)\r\nWHEN MATCHED THEN UPDATE SET LT.FSRCCREDITAMOUNT = TT.FNEWAMOUNT{3}", (object) detailTableName, (object) tempTableName, (object) targetFormId, (object) statementEnd);
          sqls.Add(sql);
          this.ExecuteSqlArray(ctx, ref sqls);
          // Recomputes the order credit rows' executed amount from tracking rows with a non-blank
          // FSOISPUSH; diff = old executed − new.
          sql = string.Format("INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FOLDAMOUNT,FNEWAMOUNT,FDIFFAMOUNT,FUPDATEFIELD,FFORMID)\r\nselect t1.FENTRYID,t1.FARCHIVEENTRYID,t1.FSRCCREDITAMOUNT,t2.FNEWEXECCREDITAMOUNT,t1.FEXECCREDITAMOUNT-t2.FNEWEXECCREDITAMOUNT as FDIFFAMOUNT,'FEXECCREDITAMOUNT','{1}' from {2}  t1\r\njoin (select {3},sum(FBASEUNITQTY*FSOPRICE) as FNEWEXECCREDITAMOUNT from t_cre_track \r\nwhere {3} in ({4}) AND  FSOISPUSH <> ' '\r\ngroup by {3} ) t2 on t1.fentryid = t2.{3}\r\nwhere t1.fcredittargetformid='{5}' AND ABS(t1.FEXECCREDITAMOUNT-t2.FNEWEXECCREDITAMOUNT)>0.1 ", (object) tempTableName, (object) formId, (object) "T_SAL_ORDERENTRY_CRE", (object) "FSOEntryId", (object) entryIds, (object) targetFormId);
          sqls.Add(sql);
          this.ExecuteSqlArray(ctx, ref sqls);
          // Writes the new executed amount into order credit rows with a staged row for this order
          // form.
          sql = string.Format("/*dialect*/ \r\nMERGE INTO {0} LT USING (\r\n\tSELECT FENTRYID,FARCHIVEENTRYID,FNEWAMOUNT \r\n    FROM {1}\r\n    WHERE FFORMID='{2}' AND FUPDATEFIELD='FEXECCREDITAMOUNT' \r\n) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FARCHIVEENTRYID = TT.FARCHIVEENTRYID)\r\nWHEN MATCHED THEN UPDATE SET LT.FEXECCREDITAMOUNT = TT.FNEWAMOUNT{3}", (object) "T_SAL_ORDERENTRY_CRE", (object) tempTableName, (object) formId, (object) statementEnd);
          sqls.Add(sql);
          this.ExecuteSqlArray(ctx, ref sqls);
        }
        ITimeService service = ServiceHelper.GetService<ITimeService>();
        DateTime systemDateTime = service.GetSystemDateTime(ctx);
        // Sums every staged difference per archive entry and writes one CHANGE usage row each,
        // with org, object and scope from the archive, the order currency and the server time.
        // Diffs of 25, −85 and 40 on one archive entry give a single row of −20.
        sql = string.Format("INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCTRLSCOPE,FARCHIVEENTRYID,FDEPTID,FTYPE,FFORMID,FBILLID,FCREDITAMOUNT,FDATETIME)\r\nSELECT NEWID(),TC.FORGID,TC.FOBJECTTYPE,TCE.FOBJECTID,{0},TC.FCTRLSCOPE,T1.FARCHIVEENTRYID,TC.FDEPTID,\r\n    '{1}','{2}',{3},T1.FDIFFAMOUNT,{4}\r\nFROM (SELECT FARCHIVEENTRYID,sum(FDIFFAMOUNT) AS FDIFFAMOUNT FROM  {5} GROUP BY FARCHIVEENTRYID ) T1\r\njoin T_CRE_CUSTARCHIVESENTRY TCE ON T1.FARCHIVEENTRYID = TCE.FENTRYID\r\nJOIN T_CRE_CUSTARCHIVES TC ON TCE.FID = TC.FID ", (object) currencyId.ToString(), (object) "CHANGE", (object) formId, (object) billId, (object) DateTimeFormatUtils.ToKSQlFormat(systemDateTime), (object) tempTableName);
        sqls.Add(sql);
        this.ExecuteSqlArray(ctx, ref sqls);
        DBUtils.DropSessionTemplateTable(ctx, tempTableName);
      }
    }

    /// <summary>
    /// Looks up the settlement currency from the finance table that belongs to the form, matched
    /// case-insensitively; any other form id leaves the query blank.
    /// </summary>
    private long GetCurrencyId(Context ctx, string formId, long billId)
    {
      string sql = " ";
      if (StringUtils.EqualsIgnoreCase(formId, "SAL_SaleOrder"))
        sql = "SELECT FSETTLECURRID FROM T_SAL_ORDERFIN WHERE FID = @FID";
      else if (StringUtils.EqualsIgnoreCase(formId, "CRM_Contract"))
        sql = "SELECT FSETTLECURRID FROM T_CRM_CONTRACTFIN WHERE FID = @FID";
      else if (StringUtils.EqualsIgnoreCase(formId, "SAL_DELIVERYNOTICE"))
        sql = "SELECT FSETTLECURRID FROM T_SAL_DELIVERYNOTICEFIN WHERE FID = @FID";
      else if (StringUtils.EqualsIgnoreCase(formId, "SAL_RETURNNOTICE"))
        sql = "SELECT FSETTLECURRID FROM T_SAL_RETURNNOTICEFIN WHERE FID = @FID";
      SqlParam[] sqlParamArray = new SqlParam[1]
      {
        new SqlParam("@FID", KDDbType.Int64, (object) billId)
      };
      // Returns the default 0 when the bill has no finance row.
      return DBUtils.ExecuteScalar<long>(ctx, sql, 0L, sqlParamArray);
    }
  }
}
