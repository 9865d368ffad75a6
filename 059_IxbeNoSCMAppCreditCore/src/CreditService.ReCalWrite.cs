/*
 * Rebuilds credit balances for one recalculation, driven by a CreditReCalArgs whose ComplexParam
 * dictionary carries the session id (RECALID), a ReCalParam filter, the credit settings and the
 * names of session temp tables. An empty org list together with an empty object type means a full
 * rebuild; otherwise deletes and inserts are limited to the archive entries listed in the
 * TEMPARCHIVESDATA table. Staged rows in T_CRE_BILLENTRY_CRE are copied into each bill form's
 * credit detail table, and write-off amounts from the receivable and payable match logs are summed
 * per archive entry and currency into args.TempCreditDetail. InsertCreditDetail totals that temp
 * table into T_CRE_CREDITUSEDETAIL, so write-off rows must be written before it runs.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.Business.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Org;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.CRE;
using IxbeNo.SCM.App;
using IxbeNo.SCM.Common.BusinessEntity.Credit;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Transactions;

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// 信用管理 服务类
    /// </summary>
    public partial class CreditService : ICreditService
    {
        #region 重算
        
        /// <summary>
        /// 清理及写入信用单据体表
        /// </summary>
        private void ClearAndInsertCreTable(Context ctx, string formId, CreditReCalArgs args)
        {
            // The form metadata supplies the primary key field and the head and entry table names,
            // so the same statements work for any bill form that has a credit setting.
            IMetaDataService metaDataService = ServiceHelper.GetService<IMetaDataService>();
            var formMetaData = metaDataService.Load(ctx, formId, true) as FormMetadata;
            BusinessInfo bizInfo = formMetaData.BusinessInfo;
            
            
            // The dictionary indexer throws KeyNotFoundException if "CreditSettings" is absent;
            // the setting matched to this form supplies the entry entity key, the credit detail
            // table name and the entry id column.
            var credSets = ((Dictionary<string, object>)args.ComplexParam)["CreditSettings"] as List<CreditSetting>;
            var credSet = credSets.Where(p => p.BillFormId == formId).FirstOrDefault();
            // A form with no credit setting is left untouched: nothing is deleted or inserted for
            // it.
            if (credSet == null)
            {
                return;
            }

            if (((Dictionary<string, object>)args.ComplexParam) == null)
            {
                return;
            }

            // The "as" cast yields null for a missing value of another type, and the method then
            // returns before deleting anything.
            var pFilter = ((Dictionary<string, object>)args.ComplexParam)["ReCalFilter"] as ReCalParam;
            if (pFilter == null)
            {
                return;
            }

            // These two values pick the mode: both blank means a full rebuild of the form's table,
            // either one set means a partial rebuild.
            string objectType = pFilter.ObjectType;
            string mulOrgIds = pFilter.StrMulOrgIds;

            // RECALID is the session id that tags this run's staged rows in T_CRE_BILLENTRY_CRE
            // (FSESSIONID) and its rows in the temp credit detail table (FRECALID).
            var pCreditRecalId = Convert.ToString(((Dictionary<string, object>)args.ComplexParam)["RECALID"]);

            string sql = "";
            string pkFieldName = bizInfo.GetForm().PkFieldName;
            string entityTable = bizInfo.GetEntity(credSet.EntryEntityKey).TableName;
            string headTable = bizInfo.GetEntity("FBillHead").TableName;
            var entityPkName = bizInfo.GetEntity(credSet.EntryEntityKey).EntryPkFieldName;
            string filterString = "";

            //重算全部数据
            //删除信用单据体
            string deleteCreDetailTableSql = string.Format(@"select {0} 
        from {1} t1 join {2} t2 on t1.{3} = t2.{3}  where t1.{4} = '{5}' ", entityPkName, headTable, entityTable, pkFieldName,filterString, formId);
            // Full rebuild: neither an org list nor an object type was given, so the form's whole
            // credit detail table is emptied.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(mulOrgIds)
                && ObjectUtils.IsNullOrEmptyOrWhiteSpace(objectType))
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterString))
                {
                    // Every row is removed because every row for this form is inserted again from
                    // the staging table below.
                    sql = string.Format("DELETE {0} ", credSet.CreDetailTableName);
                }
                else
                {
                    sql = string.Format("DELETE {0} WHERE FENTRYID in ({1})"
                          , credSet.CreDetailTableName, deleteCreDetailTableSql);
                }
                DBUtils.Execute(ctx, sql);
            }
            else
            {
                //重算部分数据，只删除部分客户的数据
                string tmpTableName = Convert.ToString(((Dictionary<string, object>)args.ComplexParam)["TEMPARCHIVESDATA"]);
                // Partial rebuild: only rows whose archive entry appears in the TEMPARCHIVESDATA
                // temp table are deleted, so other customers' balances stay as they are.
                string getArchiveSql = string.Format("SELECT FARCHIVEENTRYID FROM {0} "
                    , tmpTableName);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterString))
                {
                    sql = string.Format(@"DELETE FROM {0}
        WHERE FARCHIVEENTRYID IN ( {1} )  "
                        , credSet.CreDetailTableName, getArchiveSql);
                }
                else
                {
                    sql = string.Format(@"DELETE FROM {0}
        WHERE FARCHIVEENTRYID IN ( {1} )  
            AND FENTRYID in ({2}) "
                        , credSet.CreDetailTableName, getArchiveSql, deleteCreDetailTableSql);
                }
                DBUtils.Execute(ctx, sql);
            }

            //插入单据体
            sql = string.Format(
@"INSERT INTO {0}(FENTRYID,FARCHIVEENTRYID,FCURRENCYID,FORIENT,FBASEUNITQTY,FBILLCREDITAMOUNT,FSRCCREDITAMOUNT,FEXECCREDITAMOUNT,FCLOSECREDITAMOUNT,FCREDITSRCFORMID,FCREDITTARGETFORMID)
SELECT FENTRYID,FARCHIVEENTRYID,FCURRENCYID,FORIENT,FBASEUNITQTY,FBILLCREDITAMOUNT,FSRCCREDITAMOUNT,FEXECCREDITAMOUNT,FCLOSECREDITAMOUNT,FCREDITSRCFORMID,FCREDITTARGETFORMID 
FROM T_CRE_BILLENTRY_CRE t1 WHERE t1.FSESSIONID='{1}' AND t1.FBILLFORMID='{2}' ",
credSet.CreDetailTableName, pCreditRecalId, formId);
            // Copies every staged row of this session and form from T_CRE_BILLENTRY_CRE; no
            // archive filter is applied here, so in partial mode the inserted rows are whatever
            // the staging table holds for this session and form.
            DBUtils.Execute(ctx, sql);

            // Track rows are refreshed only when the filter asks for it and the setting names an
            // entry id column.
            if (pFilter.IsRefreshTrack && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(credSet.EntryIdField))
            {
                //删除追踪单，重算的情况下同时对追追踪单进行重算
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mulOrgIds) || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(objectType))
                {
                    // Only in partial mode are T_CRE_TRACK rows deleted: those whose entry id
                    // column, named by EntryIdField, matches a positive value in the
                    // RECALTRACKTABLE temp table.
                    string tempTrackTableName = Convert.ToString(((Dictionary<string, object>)args.ComplexParam)["RECALTRACKTABLE"]);
                    sql = string.Format("DELETE T_CRE_TRACK WHERE {0} IN (SELECT {0} FROM {1} WHERE {0} > 0)", credSet.EntryIdField, tempTrackTableName);
                    DBUtils.Execute(ctx, sql);
                }
            }
        }

        /// <summary>
        /// 删除信用余额
        /// </summary>
        private void DeleteCreditDetail(CreditReCalArgs args)
        {
            // Clears the rows of T_CRE_CREDITUSEDETAIL that InsertCreditDetail will write again;
            // running it first keeps the table from holding both old and recalculated rows for the
            // same archive entry.
            string sql = "";
            //重算全部数据

            if (((Dictionary<string, object>)args.ComplexParam) == null)
            {
                return;
            }

            var pFilter = ((Dictionary<string, object>)args.ComplexParam)["ReCalFilter"] as ReCalParam;
            if (pFilter == null)
            {
                return;
            }

            string mulOrgIds = pFilter.StrMulOrgIds;
            string objectType = pFilter.ObjectType;

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(mulOrgIds)
                && ObjectUtils.IsNullOrEmptyOrWhiteSpace(objectType))
            {
                // In a full rebuild every row goes; Oracle uses TRUNCATE, which on that database
                // commits on its own and cannot be rolled back with a surrounding transaction,
                // while other databases use DELETE.
                if (args.Context.DatabaseType == DatabaseType.Oracle)
                {
                    sql = "TRUNCATE TABLE T_CRE_CREDITUSEDETAIL";
                }else
                {
                    sql = "DELETE T_CRE_CREDITUSEDETAIL";
                }
            }
            else
            {
                //重算部分数据，只删除部分客户的数据
                string tmpTableName = Convert.ToString(((Dictionary<string, object>)args.ComplexParam)["TEMPARCHIVESDATA"]);
                // Uses the same TEMPARCHIVESDATA list as ClearAndInsertCreTable and
                // InsertCreditDetail, so the deleted archive entries are exactly the ones
                // re-inserted.
                string getArchiveSql = string.Format("SELECT FARCHIVEENTRYID FROM {0} "
                    , tmpTableName);
                sql = string.Format(
@"DELETE FROM T_CRE_CREDITUSEDETAIL WHERE FARCHIVEENTRYID IN ( {0} )", getArchiveSql);
            }

            // Skips the database call when no statement was built.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sql))
            {
                DBUtils.Execute(args.Context, sql);
            }
        }

        /// <summary>
        /// 写入信用余额
        /// </summary>
        private void InsertCreditDetail(Context ctx, CreditReCalArgs args)
        {
            List<string> sqlList = new List<string>();
            // Progress 85 is reported before the parameter checks, so it is cached and logged even
            // when the method then returns early.
            var pCreditRecalId = Convert.ToString(((Dictionary<string, object>)args.ComplexParam)["RECALID"]);

            //正在写入信用余额表。
            this.SetProcessData(args.Context, pCreditRecalId, 85, ResManager.LoadKDString("正在写入信用余额表。", "004114030007404", SubSystemType.SCM));
            //插入金额分配结果
            if (((Dictionary<string, object>)args.ComplexParam) == null)
            {
                return;
            }

            var pFilter = ((Dictionary<string, object>)args.ComplexParam)["ReCalFilter"] as ReCalParam;
            if (pFilter == null)
            {
                return;
            }

            string mulOrgIds = pFilter.StrMulOrgIds;
            string objectType = pFilter.ObjectType;
            //插入全部数据
            var timeService = ServiceHelper.GetService<ITimeService>();
            // Server time, not client time, stamps FDATETIME; one value is used for every row this
            // call inserts.
            DateTime serverTime = timeService.GetSystemDateTime(ctx);

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(mulOrgIds)
                && ObjectUtils.IsNullOrEmptyOrWhiteSpace(objectType))
            {
                // Sums this run's temp detail rows by archive entry and currency, e.g. rows of 100
                // and -30 for the same entry and currency become one row of 70, then joins the
                // archive entry and head for org, department, control scope and object data;
                // entries with no archive row are dropped by the inner joins, and each row gets a
                // new FROWID and FTYPE 'RECAL'.
                sqlList.Add(string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FDEPTID,FARCHIVEENTRYID,FCTRLSCOPE,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCREDITAMOUNT,FTYPE,FDATETIME)
SELECT NEWID(),T3.FORGID,T3.FDEPTID,T1.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FOBJECTTYPE,T2.FOBJECTID,T1.FCURRENCYID,T1.FCREDITAMOUNT,'{0}',{1}
FROM (
SELECT FARCHIVEENTRYID,FCURRENCYID,sum(FCREDITAMOUNT) AS FCREDITAMOUNT
FROM {2}
WHERE FRECALID = '{3}'
GROUP BY FARCHIVEENTRYID,FCURRENCYID) T1
JOIN T_CRE_CUSTARCHIVESENTRY T2 ON T1.FARCHIVEENTRYID = T2.FENTRYID 
JOIN T_CRE_CUSTARCHIVES T3 ON T2.FID = T3.FID", "RECAL", DateTimeFormatUtils.ToKSQlFormat(serverTime), args.TempCreditDetail, pCreditRecalId));
            }
            else
            {
                string tmpTableName = Convert.ToString(((Dictionary<string, object>)args.ComplexParam)["TEMPARCHIVESDATA"]);
                string getArchiveSql = string.Format("SELECT FARCHIVEENTRYID FROM {0} "
                    , tmpTableName);
                // Same statement, with the grouped rows limited to archive entries listed in the
                // TEMPARCHIVESDATA table.
                string sql = string.Format(@"INSERT INTO T_CRE_CREDITUSEDETAIL(FROWID,FORGID,FDEPTID,FARCHIVEENTRYID,FCTRLSCOPE,FOBJECTTYPE,FOBJECTID,FCURRENCYID,FCREDITAMOUNT,FTYPE,FDATETIME)
SELECT NEWID(),T3.FORGID,T3.FDEPTID,T1.FARCHIVEENTRYID,T3.FCTRLSCOPE,T3.FOBJECTTYPE,T2.FOBJECTID,T1.FCURRENCYID,T1.FCREDITAMOUNT,'{0}',{1}
FROM (
SELECT FARCHIVEENTRYID,FCURRENCYID,sum(FCREDITAMOUNT) AS FCREDITAMOUNT
FROM {2} t1 WHERE FRECALID = '{3}' AND  T1.FARCHIVEENTRYID IN ({4})
GROUP BY FARCHIVEENTRYID,FCURRENCYID) T1
JOIN T_CRE_CUSTARCHIVESENTRY T2 ON T1.FARCHIVEENTRYID = T2.FENTRYID 
JOIN T_CRE_CUSTARCHIVES T3 ON T2.FID = T3.FID", "RECAL", DateTimeFormatUtils.ToKSQlFormat(serverTime), args.TempCreditDetail, pCreditRecalId, getArchiveSql);
                sqlList.Add(sql);
            }

            // The list is passed by reference to ExecuteSqlArray, which runs the statements
            // collected here.
            this.ExecuteSqlArray(args.Context, ref sqlList);

        }

        /// <summary>
        /// 设置进度值
        /// </summary>
        private void SetProcessData(Context ctx, string sessionId, int rate, string msg)
        {
            // Progress is kept as a JSON object holding the rate and the message.
            JSONObject jsonData = new JSONObject();
            jsonData["ProcessRate"] = rate;
            jsonData["Message"] = msg;

            // The cache key depends only on the database id, so each call replaces the previous
            // progress value for that database.
            CacheUtil.SetCache(ctx.DBId, "CreditRecal", "ProgressValue", jsonData);
            // Every progress step is also written to the process log under the session id with
            // type "RECAL".
            CreditUtils.WriteProcessLog(ctx, sessionId, msg, "RECAL");
        }

        #endregion

        #region 核销更新

        /// <summary>
        /// 非物料核销
        /// </summary>
        private void GetReCalWriteSql(CreditReCalArgs args, ref List<string> sqlArray)
        {
            //正在写入核销数据。
            var pCreditRecalId = Convert.ToString(((Dictionary<string, object>)args.ComplexParam)["RECALID"]);
            // Reports progress 80 for the non-material write-off step.
            this.SetProcessData(args.Context, pCreditRecalId, 80, ResManager.LoadKDString("正在写入核销数据", "004114030007414", SubSystemType.SCM));
            string tmpWriteInfo = args.TempWriteInfo;
            // Statements already collected in sqlArray run first, before the shared write-info
            // temp table is cleared.
            this.ExecuteSqlArray(args.Context, ref sqlArray);

            //增加余额管控后，需要写入核销数据
            //先清空临时表
            string sql = string.Format(@"TRUNCATE TABLE  {0}", tmpWriteInfo);
            // Clears rows left in args.TempWriteInfo, which GetReCalWriteMaterialSql also fills,
            // so sums are not counted twice.
            DBUtils.Execute(args.Context, sql);
            //写入核销信息(对公)
            //应收核销台账的核销金额(不包含贷项核销)-应付核销台账的核销金额
            sql = string.Format(@"
INSERT INTO {0}(FSOURCEFROMID,FSRCBILLID,FCURWRITTENOFFAMOUNTFOR)
SELECT FSOURCEFROMID,FSRCBILLID,sum(FCURWRITTENOFFAMOUNTFOR) AS FCURWRITTENOFFAMOUNTFOR
FROM (
    SELECT FSOURCEFROMID,FSRCBILLID,FSRCROWID,FCURWRITTENOFFAMOUNTFOR 
    FROM T_AR_RECMACTHLOGENTRY T1
    WHERE FSOURCEFROMID in ('AR_OtherRecAble','AR_receivable', 'AR_RECEIVEBILL', 'AR_REFUNDBILL')   
    UNION ALL 
    SELECT FSOURCEFROMID,FSRCBILLID,FSRCROWID,FCURWRITTENOFFAMOUNTFOR 
    FROM T_AP_PAYMATCHLOGENTRY T1
    WHERE FSOURCEFROMID in ('AR_OtherRecAble','AR_receivable', 'AR_RECEIVEBILL', 'AR_REFUNDBILL')
) t 
WHERE t.FCURWRITTENOFFAMOUNTFOR <> 0
GROUP BY FSOURCEFROMID,FSRCBILLID", tmpWriteInfo);
            // Sums non-zero written-off amounts from both the receivable and the payable match
            // logs for four receivable-side forms, one row per source form and bill, e.g. entries
            // of 50 and 20 on one receivable become 70.
            DBUtils.Execute(args.Context, sql);

            // AnalyzeOracleTable is called on each table after it is filled and before it is
            // joined below.
            AnalyzeOracleTable(args.Context, tmpWriteInfo);
            //使用临时表
            AnalyzeOracleTable(args.Context, "T_CRE_BILLENTRY_CRE");

            //核销信用影响单据临时表
            string tmpBillWriteOffTable = CreditUtils.CreateTempBillWriteTable(args.Context);
            //创建客户临时表
            string tmpBillDistinctTable = CreditUtils.CreateTempDistinctBillInfoTable(args.Context);
            //创建往来账单据表
            sql = string.Format(@"INSERT INTO {0}(FBILLFORMID,FBILLID,FARCHIVEENTRYID,FCURRENCYID)
SELECT DISTINCT a.FBILLFORMID,a.FBILLID,a.FARCHIVEENTRYID,a.FCURRENCYID 
FROM T_CRE_BILLENTRY_CRE a
join T_CRE_CUSTARCHIVESENTRY b on a.FARCHIVEENTRYID = b.FENTRYID
join T_CRE_CUSTARCHIVES c on b.FID=c.FID and c.FOBJECTTYPE not in ('BD_MATERIAL','BD_MATERIALGROUP')
WHERE a.FSESSIONID = '{1}' ", tmpBillDistinctTable, pCreditRecalId);

            // Lists each distinct form, bill, archive entry and currency staged in this session
            // whose archive object type is neither material nor material group;
            // material-controlled archives are handled by GetReCalWriteMaterialSql.
            DBUtils.Execute(args.Context, sql);
            AnalyzeOracleTable(args.Context, tmpBillDistinctTable);

            sql = string.Format(@"INSERT INTO {0}(FID,FBILLID,FFROMID,FARCHIVEENTRYID,FCURRENCYID,FCURWRITTENOFFAMOUNTFOR)
SELECT NEWID(),t1.FSRCBILLID,t1.FSOURCEFROMID,t2.FARCHIVEENTRYID,t2.FCURRENCYID,-1*t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {1} t1
join {2} t2 on t1.FSOURCEFROMID = t2.FBILLFORMID AND t1.FSRCBILLID = t2.FBILLID 
WHERE t1.FSOURCEFROMID in ('AR_receivable','AR_OtherRecAble','AR_REFUNDBILL') ", tmpBillWriteOffTable, tmpWriteInfo, tmpBillDistinctTable);
            // Receivables, other receivables and refunds are stored with the sign flipped, e.g. 70
            // written off becomes -70; a bill linked to two archive entries or currencies gets one
            // row for each.
            DBUtils.Execute(args.Context, sql);

            sql = string.Format(@"INSERT INTO {0}(FID,FBILLID,FFROMID,FARCHIVEENTRYID,FCURRENCYID,FCURWRITTENOFFAMOUNTFOR)
SELECT NEWID(),t1.FSRCBILLID,t1.FSOURCEFROMID,t2.FARCHIVEENTRYID,t2.FCURRENCYID,t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {1} t1
join {2} t2 on t1.FSRCBILLID = t2.FBILLID AND  t1.FSOURCEFROMID = t2.FBILLFORMID
WHERE t1.FSOURCEFROMID in ('AR_RECEIVEBILL') ", tmpBillWriteOffTable, tmpWriteInfo, tmpBillDistinctTable);
            // Receipt bills keep the sign of their written-off amount.
            DBUtils.Execute(args.Context, sql);
            //按客户汇总创建临时表
            sql = string.Format(@"INSERT INTO {0}(FDETAILID,FRECALID,FARCHIVEENTRYID,FCURRENCYID,FCREDITAMOUNT,FFORMID)
SELECT NEWID(),'{1}',FARCHIVEENTRYID,FCURRENCYID,SUM(FCURWRITTENOFFAMOUNTFOR) AS FWRITTENOFFAMOUNT,'WRITEOFF' 
FROM {2} t
WHERE t.FCURWRITTENOFFAMOUNTFOR <> 0  
GROUP BY t.FARCHIVEENTRYID,t.FCURRENCYID ", args.TempCreditDetail, pCreditRecalId, tmpBillWriteOffTable);
            // Totals the write-off rows per archive entry and currency, skipping zero rows, e.g.
            // -70 and +20 give -50, and tags them with this run's id and FFORMID 'WRITEOFF' so
            // InsertCreditDetail adds them to the other amounts.
            DBUtils.Execute(args.Context, sql);

            // Only the two tables created in this method are dropped; args.TempWriteInfo is left
            // in place.
            DBUtils.DropSessionTemplateTable(args.Context, tmpBillWriteOffTable);
            DBUtils.DropSessionTemplateTable(args.Context, tmpBillDistinctTable);
            //核销更新-5
            CreditUtils.WriteProcessLog(args.Context, pCreditRecalId, ResManager.LoadKDString("核销更新-5", "004114030007422", SubSystemType.SCM), "RECAL");
        }

        /// <summary>
        /// 物料，按分配规则分配核销金额
        /// </summary>
        private void GetReCalWriteMaterialSql(CreditReCalArgs args, ref List<string> sqlArray)
        {
            //正在写入核销数据。
            var pCreditRecalId = Convert.ToString(((Dictionary<string, object>)args.ComplexParam)["RECALID"]);
            // Same progress step as the non-material write-off, with " M" appended to the message.
            this.SetProcessData(args.Context, pCreditRecalId, 80, ResManager.LoadKDString("正在写入核销数据", "004114030007414", SubSystemType.SCM) + " M"); 

            string tmpWriteInfo = args.TempWriteInfo;
            // Collected statements run first, as in GetReCalWriteSql.
            this.ExecuteSqlArray(args.Context, ref sqlArray);

            //增加余额管控后，需要写入核销数据
            //先清空临时表
            string sql = string.Format(@"TRUNCATE TABLE  {0}", tmpWriteInfo);
            // The shared write-info table is emptied before this variant fills it.
            DBUtils.Execute(args.Context, sql);
            //写入核销信息(对公)
            //应收核销台账的核销金额(不包含贷项核销)-应付核销台账的核销金额
            sql = string.Format(@"
INSERT INTO {0}(FTYPE,FSOURCEFROMID,FSRCBILLID,FCURWRITTENOFFAMOUNTFOR)
SELECT '0' AS FTYPE,t.FSOURCEFROMID,t.FSRCBILLID,sum(t.FCURWRITTENOFFAMOUNTFOR) AS FCURWRITTENOFFAMOUNTFOR
FROM (
    SELECT FSOURCEFROMID,FSRCBILLID,FSRCROWID,FCURWRITTENOFFAMOUNTFOR 
    FROM T_AR_RECMACTHLOGENTRY T1
    WHERE FSOURCEFROMID in ('AR_receivable', 'AR_RECEIVEBILL', 'AR_REFUNDBILL')   
    UNION ALL 
    SELECT FSOURCEFROMID,FSRCBILLID,FSRCROWID,FCURWRITTENOFFAMOUNTFOR 
    FROM T_AP_PAYMATCHLOGENTRY T1
    WHERE FSOURCEFROMID in ('AR_receivable', 'AR_RECEIVEBILL', 'AR_REFUNDBILL')
) t 
WHERE t.FCURWRITTENOFFAMOUNTFOR <> 0
GROUP BY t.FSOURCEFROMID,t.FSRCBILLID", tmpWriteInfo);
            // Rows are marked FTYPE '0' and summed per source form and bill; unlike the
            // non-material variant, other receivables are not among the source forms read here.
            DBUtils.Execute(args.Context, sql);
            // The bill-level rows go to GetAllocationRow and the result is written back into the
            // same table; the queries below read only rows with FTYPE '1', so write-off amounts
            // reach the credit detail only through rows that carry that type.
            Dictionary<string, List<CREPartionRow>> allocationRows = GetAllocationRow(args.Context, tmpWriteInfo);
            this.WriteAllocationRowToTable(args.Context, allocationRows, tmpWriteInfo);
    
            
            // The write-info table is analyzed after the allocation rows are added and before it
            // is joined.
            AnalyzeOracleTable(args.Context, tmpWriteInfo);

            //核销信用影响单据临时表
            string tmpBillWriteOffTable = CreditUtils.CreateTempBillWriteTable(args.Context);
            //创建客户临时表
            string tmpBillDistinctTable = CreditUtils.CreateTempDistinctBillInfoTable(args.Context);
            //创建往来账单据表
            sql = string.Format(@"INSERT INTO {0}(FBILLFORMID,FBILLID,FARCHIVEENTRYID,FCURRENCYID)
SELECT DISTINCT a.FBILLFORMID,a.FENTRYID,a.FARCHIVEENTRYID,a.FCURRENCYID 
FROM T_CRE_BILLENTRY_CRE a
join T_CRE_CUSTARCHIVESENTRY b on a.FARCHIVEENTRYID = b.FENTRYID
join T_CRE_CUSTARCHIVES c on b.FID=c.FID and c.FOBJECTTYPE in ('BD_MATERIAL','BD_MATERIALGROUP')
WHERE a.FSESSIONID = '{1}' AND a.FBILLCREDITAMOUNT <> 0  ", tmpBillDistinctTable, pCreditRecalId);
            // The material variant keys bills by entry: a.FENTRYID goes into the FBILLID column,
            // only material and material-group archives are taken, and staged rows with zero bill
            // credit amount are skipped.
            DBUtils.Execute(args.Context, sql);
            AnalyzeOracleTable(args.Context, tmpBillDistinctTable);

            sql = string.Format(@"INSERT INTO {0}(FID,FENTRYID,FFROMID,FARCHIVEENTRYID,FCURRENCYID,FCURWRITTENOFFAMOUNTFOR)
SELECT NEWID(),t1.FSRCENTRYID,t1.FSOURCEFROMID,t2.FARCHIVEENTRYID,t2.FCURRENCYID,-1*t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {1} t1
join {2} t2 on t1.FSOURCEFROMID = t2.FBILLFORMID AND t1.FSRCENTRYID = t2.FBILLID 
WHERE t1.FTYPE='1' AND t1.FSOURCEFROMID in ('AR_receivable','AR_OtherRecAble','AR_REFUNDBILL') ", tmpBillWriteOffTable, tmpWriteInfo, tmpBillDistinctTable);
            // Allocated receivable, other receivable and refund amounts are matched by entry id
            // and stored with the sign flipped, as in the non-material variant.
            DBUtils.Execute(args.Context, sql);

            sql = string.Format(@"INSERT INTO {0}(FID,FENTRYID,FFROMID,FARCHIVEENTRYID,FCURRENCYID,FCURWRITTENOFFAMOUNTFOR)
SELECT NEWID(),t1.FSRCBILLID,t1.FSOURCEFROMID,t2.FARCHIVEENTRYID,t2.FCURRENCYID,t1.FCURWRITTENOFFAMOUNTFOR AS FWRITTENOFFAMOUNT
FROM {1} t1
join {2} t2 on  t1.FSOURCEFROMID = t2.FBILLFORMID AND t1.FSRCENTRYID = t2.FBILLID
WHERE t1.FTYPE='1' AND t1.FSOURCEFROMID in ('AR_RECEIVEBILL') ", tmpBillWriteOffTable, tmpWriteInfo, tmpBillDistinctTable);
            // Allocated receipt bill amounts keep their sign.
            DBUtils.Execute(args.Context, sql);
            //插入结果集
            sql = string.Format(@"INSERT INTO {0}(FDETAILID,FRECALID,FARCHIVEENTRYID,FCURRENCYID,FCREDITAMOUNT,FFORMID)
SELECT NEWID(),'{1}',FARCHIVEENTRYID,FCURRENCYID,SUM(FCURWRITTENOFFAMOUNTFOR) AS FWRITTENOFFAMOUNT,'WRITEOFF' 
FROM {2} t
WHERE t.FCURWRITTENOFFAMOUNTFOR <> 0  
GROUP BY t.FARCHIVEENTRYID,t.FCURRENCYID ", args.TempCreditDetail, pCreditRecalId, tmpBillWriteOffTable);
            // Totals per archive entry and currency into the temp credit detail, like the
            // non-material step, under the same 'WRITEOFF' form tag.
            DBUtils.Execute(args.Context, sql);

            //Delete临时表
            DBUtils.DropSessionTemplateTable(args.Context, tmpBillWriteOffTable);
            // Drops both session tables created in this method.
            DBUtils.DropSessionTemplateTable(args.Context, tmpBillDistinctTable);
            //核销更新-5
            CreditUtils.WriteProcessLog(args.Context, pCreditRecalId, ResManager.LoadKDString("核销更新-5", "004114030007422", SubSystemType.SCM) + "Material", "RECAL");
        }

        /// <summary>
        /// 更新信用余额相关档案信息.
        /// </summary>
        private void UpdateTempCreditRelationData(CreditReCalArgs args)
        {
            //可以用来写入核销
            var pCreditRecalId = Convert.ToString(((Dictionary<string, object>)args.ComplexParam)["RECALID"]);
            // For each temp detail row of this run, copies org, object type, department, customer
            // and object id from its archive entry and head; rows with no matching archive entry
            // keep their existing values.
            string sql = string.Format(@"MERGE INTO {0} LT USING 
(SELECT T2.FENTRYID,T1.FORGID,T1.FOBJECTTYPE,T1.FDEPTID,T1.FCUSTOMERID,T2.FOBJECTID
FROM T_CRE_CUSTARCHIVES T1
JOIN T_CRE_CUSTARCHIVESENTRY T2 ON T1.FID = T2.FID ) TT ON (LT.FARCHIVEENTRYID = TT.FENTRYID AND LT.FRECALID ='{1}')
WHEN MATCHED THEN UPDATE SET LT.FORGID = TT.FORGID,LT.FOBJECTTYPE=TT.FOBJECTTYPE,
	LT.FDEPTID=TT.FDEPTID,LT.FCUSTOMERID = TT.FCUSTOMERID,LT.FOBJECTID = TT.FOBJECTID", args.TempCreditDetail, pCreditRecalId);
            DBUtils.Execute(args.Context, sql);
        }
        #endregion

        #region 信用追踪

        
        /// <summary>
        /// 创建追踪租户模型
        /// </summary>
        public DynamicObjectType PrepareCreTrackType(List<CreditSetting> sets)
        {
            // Builds a runtime ORM type named CRE_Track mapped to T_CRE_TRACK; FID is a string and
            // is the only fixed column registered with a SimplePropertyAttribute.
            DynamicObjectType objType = new DynamicObjectType("CRE_Track", null, null, DataEntityTypeFlag.Class
                , new DataEntityTypeAttribute { Alias = "T_CRE_TRACK" });

            objType.RegisterSimpleProperty("FID", typeof(string), null, false, new SimplePropertyAttribute(true));
            objType.RegisterSimpleProperty("FBASEUNITQTY", typeof(decimal));
            objType.RegisterSimpleProperty("FSRCID", typeof(string));
            objType.RegisterSimpleProperty("FFLAG", typeof(string));
            //根据信用配置--新增追踪模型FBaseUnitCreditAmt、FEntryId、FFormId、FFormIdLast、具体值一一对应
            foreach (var set in sets)
            {
                // Only settings whose BizType is "A", compared case-insensitively, add columns;
                // each adds five, e.g. a source form field FFORMID yields both FFORMID and
                // FFORMIDLAST.
                var bizType = Convert.ToString(set.BizType);
                if (!bizType.EqualsIgnoreCase("A"))
                {
                    continue;
                }

                objType.RegisterSimpleProperty(set.EntryIdField, typeof(long));
                objType.RegisterSimpleProperty(set.PriceField, typeof(decimal));
                objType.RegisterSimpleProperty(set.SrcFormIdField, typeof(string));
                objType.RegisterSimpleProperty(set.SrcFormIdField + "LAST", typeof(string));
                objType.RegisterSimpleProperty(set.IsPushField, typeof(string));
            }

            return objType;
        }

        /// <summary>
        /// 档案过滤
        /// </summary>
        private string GetArchiveFilter(CreditReCalArgs args)
        {
            // An empty string means no restriction and is returned when there is no parameter
            // dictionary or filter.
            string filterString = string.Empty;
            if (((Dictionary<string, object>)args.ComplexParam) == null)
            {
                return filterString;
            }

            var pFilter = ((Dictionary<string, object>)args.ComplexParam)["ReCalFilter"] as ReCalParam;
            if (pFilter == null)
            {
                return filterString;
            }

            var creditObjIds = pFilter.CreditObjectIds;
            string objectType = pFilter.ObjectType;
            string mulOrgIds = pFilter.StrMulOrgIds;

            // Org ids go through ToIdListString, so only parsed numbers reach the SQL text.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mulOrgIds))
            {
                filterString = StringUtils.JoinFilterString(filterString, string.Format("t4.FOrgId in ({0})", ToIdListString(mulOrgIds)), "AND");
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(objectType))
            {
                // Single quotes in the object type are doubled so the value stays inside its
                // string literal.
                filterString = StringUtils.JoinFilterString(filterString, string.Format("t4.FOBJECTTYPE='{0}'", objectType.Replace("'", "''")), "AND");
            }
            if (!ObjectUtils.IsNullOrEmpty(creditObjIds) && creditObjIds.Count > 0)
            {
                string credObjString = string.Join<long>(",", creditObjIds);
                // Credit object ids are joined as longs; the fragment uses the aliases t4 and t3,
                // so it fits only a query that defines both.
                filterString = StringUtils.JoinFilterString(filterString, string.Format("t3.FOBJECTID in ({0})", credObjString), "AND");
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterString))
            {
                // The leading " and " lets the caller append the fragment after an existing WHERE
                // condition.
                filterString = string.Format(" and {0} ", filterString);    
            }
            return filterString;
        }

        /// <summary>
        /// 将逗号分隔的内码串转换为数值列表
        /// </summary>
        private static string ToIdListString(string ids)
        {
            // Splits on commas, trims spaces and single quotes, and keeps only entries that parse
            // as long, e.g. "'101', 102,abc" gives "101,102".
            List<long> idList = new List<long>();
            foreach (string item in ids.Split(','))
            {
                long id;
                if (long.TryParse(item.Trim().Trim('\'').Trim(), out id))
                {
                    idList.Add(id);
                }
            }
            // When nothing parses, "0" is returned so the IN list is never empty; a null input
            // would throw on Split, and the caller checks for blank before calling.
            return idList.Count > 0 ? string.Join<long>(",", idList) : "0";
        }

        #endregion
    }
}
