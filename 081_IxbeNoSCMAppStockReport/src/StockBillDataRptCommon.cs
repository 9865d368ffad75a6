/*
 * Builds a stock reconciliation data set from business documents plus stored inventory balances,
 * and leaves it in a temporary "gather" table whose name is returned to the caller. GetStockData
 * is the entry point: BuildStockBillData creates a session temp table and the gather table, then
 * fills the temp table with one INSERT…SELECT per merged update-stock setting and org/date group.
 * BuildGatherData then aggregates the signed quantities into the gather table. It merges in
 * balance rows from T_STK_INVBAL and finally fills missing stock units. The session table is
 * dropped at the end, but the gather table is kept. BuildTempTableName must run before
 * BuildGatherData because it assigns m_GetherTableName, which every later statement writes into.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Transactions;
using Microsoft.VisualBasic;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.ServiceHelper;

using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.App.Core;


namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库存单据类业务报表公共类
    /// </summary>
    public class StockBillDataRptCommon
    {
        /// <summary>
        /// Assigned only by InitData; with the parameterless constructor it stays null and every
        /// database call in this class would fail.
        /// </summary>
        private Context m_Context;
        /// <summary>
        /// Empty until BuildTempTableName stores a generated temporary table name;
        /// InsertGatherTable, GetInvBalData, the unit merge and GetStockData's return value all use
        /// it.
        /// </summary>
        private string m_GetherTableName = string.Empty;
        /// <summary>
        /// Every OrgDate passed in, duplicates included; GetOrgDateGroup groups them by date range
        /// into one SQL statement per group.
        /// </summary>
        private List<OrgDate> m_StockOrgDates;
        /// <summary>
        /// Distinct org ids from m_StockOrgDates; they drive the close/start date lookups and limit
        /// which orgs get balance rows.
        /// </summary>
        private List<long> m_OrgIds = new List<long>();
        /// <summary>
        /// Cache of close dates per org; null means "not yet loaded", so the StkOrgCloseDate getter
        /// queries it on first use.
        /// </summary>
        private Dictionary<long, DateTime> m_StkOrgCloseDate;
        /// <summary>
        /// Cache of start dates per org, filled lazily by StkOrgStartDate when the constructor
        /// received null.
        /// </summary>
        private Dictionary<long, DateTime> m_StkOrgStartDate;

        /// <summary>
        /// The report's cut-off date: BuildStockBillDataSql keeps documents dated before the day
        /// after it.
        /// </summary>
        private DateTime queryDate;


        /// <summary>
        /// Leaves m_Context and m_StockOrgDates unset, so only the parameterized constructor
        /// produces a usable instance.
        /// </summary>
        public StockBillDataRptCommon() { }

        /// <summary>
        /// 汇总表名称
        /// </summary>
        private string GetherTableName
        {
            get
            {
                return m_GetherTableName;
            }
        }
        /// <summary>
        /// 各库存组织的库存关账日期
        /// </summary>
        public Dictionary<long, DateTime> StkOrgCloseDate
        {
            get
            {
                // Lazy load: a dictionary passed to the constructor is used as is, and only a null
                // one triggers the lookup for m_OrgIds.
                if (m_StkOrgCloseDate == null)
                {
                    m_StkOrgCloseDate = IxbeNo.SCM.App.Core.CommonService.GetStkCloseDate(this.m_Context, this.m_OrgIds);
                }
                return this.m_StkOrgCloseDate;
            }
        }

        /// <summary>
        /// 各库存组织的库存启用日期
        /// </summary>
        public Dictionary<long, DateTime> StkOrgStartDate
        {
            get
            {
                if (m_StkOrgStartDate == null)
                {
                    IxbeNo.SCM.App.Core.StartStockService service = new IxbeNo.SCM.App.Core.StartStockService();
                    // The service returns string keys with object values, so the loop below
                    // converts both to the typed cache.
                    Dictionary<string, object> orgStockDate = service.GetBatchStockDate(this.m_Context, this.m_OrgIds);

                    // The cache is assigned before the loop, so after the first call the lookup is
                    // not repeated even when no org has a start date.
                    this.m_StkOrgStartDate = new Dictionary<long, DateTime>();
                    foreach (KeyValuePair<string, object> para in orgStockDate)
                    {
                        // Orgs with no start date are left out, so BuildGatherData adds no
                        // start-date balance for them.
                        if (para.Value != null)
                        {
                            // Key is parsed as a 64-bit org id and the value through its string
                            // form with DateTime.Parse; a key or value that does not parse throws
                            // FormatException. A repeated org id would throw on Add.
                            this.m_StkOrgStartDate.Add(Convert.ToInt64(para.Key), DateTime.Parse(para.Value.ToString()));
                        }
                    }
                }

                return this.m_StkOrgStartDate;
            }
        }



        /// <summary>
        /// Either dictionary may be null; the matching property then loads it for the orgs in
        /// stockOrgDates.
        /// </summary>
        public StockBillDataRptCommon(Context ctx, List<OrgDate> stockOrgDates, Dictionary<long, DateTime> stkOrgCloseDate,
            Dictionary<long, DateTime> stkOrgStartDate, DateTime queryDate)
        {
            // Runs first so m_OrgIds is complete before any lazy date lookup can use it.
            this.InitData(ctx, stockOrgDates);

            this.m_StkOrgCloseDate = stkOrgCloseDate;
            this.m_StkOrgStartDate = stkOrgStartDate;

            this.queryDate = queryDate;
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData(Context ctx, List<OrgDate> stockOrgDates)
        {

            // stockOrgDates must not be null, since the loop below enumerates it.
            m_Context = ctx;

            this.m_StockOrgDates = stockOrgDates;

            // Several OrgDate entries may share an org id, for example one per stock list; the id
            // is recorded once.
            foreach (OrgDate obj in stockOrgDates)
            {
                if (!m_OrgIds.Contains(obj.OrgId))
                {
                    m_OrgIds.Add(obj.OrgId);
                }
            }
        }

        /// <summary>
        /// 获取一致性核对数据
        /// </summary>
        public string GetStockData(string commonFilter = "")
        {
            // The whole build runs inside a SessionScope, the scope in which the session temp
            // table is created and then dropped in the finally block.
            using (new SessionScope())
            {
                // Placeholder name so the finally block has something to drop if an exception
                // occurs before BuildStockBillData returns the real table name.
                string tempTable = "TM_STK_RPTBILLDATACOMTMP";

                try
                {
                    List<string> useFormIds = new List<string>();
                    List<string> excludeFormIds = new List<string>();
                    // Fills both lists by reference; only excludeFormIds is used here, to skip
                    // settings for those forms.
                    IxbeNo.SCM.App.Core.CommonService.GetUseAndBlankStockFormIds(m_Context, ref useFormIds, ref excludeFormIds);

                    // Initial-inventory documents are always excluded, so opening quantities reach
                    // the gather table only through the T_STK_INVBAL merges in BuildGatherData.
                    if (!excludeFormIds.Contains("STK_InvInit"))
                    {
                        excludeFormIds.Add("STK_InvInit");
                    }

                    // The filter is later appended as "AND ( filter )", so a leading AND is
                    // removed: " AND F=1" becomes " F=1" and "AND F=1" becomes " F=1". The check
                    // is case-sensitive, so a lowercase "and" is kept.
                    string filter = commonFilter;
                    if (commonFilter.StartsWith(" AND"))
                    {
                        filter = commonFilter.Substring(4);
                    }
                    else if (commonFilter.StartsWith("AND"))
                    {
                        filter = commonFilter.Substring(3);
                    }

                    // Replaces the placeholder with the real session table name so the finally
                    // block drops the table that was actually created.
                    tempTable = BuildStockBillData(excludeFormIds, filter);

                    BuildGatherData(tempTable);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Runs on success and on failure; only the session table is dropped, and the
                    // gather table stays for the caller to read.
                    DBUtils.DropSessionTemplateTable(this.m_Context, tempTable);
                }
            }
            // The caller receives the gather table name and is responsible for it from here on.
            return this.m_GetherTableName;
        }

        /// <summary>
        /// 构造业务单据表数据
        /// </summary>
        public string BuildStockBillData(List<string> excludeFormIds = null, string commonFilter = "")
        {
            // lstSqlObject holds one setting's statements and listSql accumulates them until a
            // batch is flushed.
            List<SqlObject> lstSqlObject = new List<SqlObject>();
            List<SqlObject> listSql = new List<SqlObject>();

            // Creates the session temp table and the gather table together; the returned name is
            // the session table that every INSERT below targets.
            string tempTable = BuildTempTableName();

            #region 查询设置表，需排除的单据（启用库存或者不需要用到的）
            // Settings for excluded forms are dropped, only Audit and Save settings are kept, and
            // duplicates are merged, so each document population is inserted once.
            List<UpdateStockSetting> mergedSettings = ReadAndMargeSetting(excludeFormIds);
            #endregion 查询设置表，需排除的单据

            Dictionary<string, List<OrgDate>> orgGroup = GetOrgDateGroup();

            IEnumerable<string> lstFormId = mergedSettings.Select(p => p.FormId);
            // Metadata is loaded once per distinct form id, even when several settings share a
            // form.
            Dictionary<string, FormMetadata> dictFormMeta = LoadFormMetaDataList(lstFormId);

            FormMetadata formMeta = null;
            foreach (UpdateStockSetting setting in mergedSettings)
            {
                // TryGetValue sets formMeta to null on a miss, so settings whose form has no
                // metadata are skipped by the check below.
                dictFormMeta.TryGetValue(setting.FormId, out formMeta);
                if (formMeta == null)
                {
                    continue;
                }

                // Produces one INSERT…SELECT per usable org/date group for this setting.
                lstSqlObject = BuildStockBillDataSql(formMeta.BusinessInfo, setting, tempTable, commonFilter, orgGroup);
                listSql.AddRange(lstSqlObject);
                // Flushes once more than 20 statements are pending, with a 600 timeout argument;
                // for example 18 pending plus 5 new gives 23, and all 23 run together.
                if (listSql.Count > 20)
                {
                    DBUtils.ExecuteBatchWithTime(this.m_Context, listSql, 600);
                    listSql.Clear();
                }
            }
            // Runs the statements left over from the last partial batch.
            if (listSql.Count > 0)
            {
                DBUtils.ExecuteBatchWithTime(this.m_Context, listSql, 600);
                listSql.Clear();
            }

            List<SqlParam> sqlParam = new List<SqlParam>();

            // On SQL Server an empty string is used; other databases get a single space, because
            // Oracle stores an empty string as NULL and the update would not take effect.
            string nullStr = (this.m_Context.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ");
            #region 字段为空处理
            // Text dimensions get the blank value instead of NULL so that grouping and the later
            // equality matches in GetInvBalData compare real values.
            string strSql = string.Format(" update {0} set {1} = '{2}' WHERE {1} IS NULL ", tempTable, FieldTempTable.FMTONO, nullStr);
            listSql.Add(new SqlObject(strSql, sqlParam));
            strSql = string.Format(" update {0} set {1} = '{2}' WHERE {1} IS NULL ", tempTable, FieldTempTable.FPROJECTNO, nullStr);
            listSql.Add(new SqlObject(strSql, sqlParam));
            // Id dimensions default to 0, the same default InsertGatherTable applies through
            // ISNULL, so NULL and 0 rows fall into one group.
            strSql = string.Format(" update {0} set {1} = 0 WHERE {1} IS NULL", tempTable, FieldTempTable.FBOMID);
            listSql.Add(new SqlObject(strSql, sqlParam));
            strSql = string.Format(" update {0} set {1} = 0 WHERE {1} IS NULL", tempTable, FieldTempTable.FLOT);
            listSql.Add(new SqlObject(strSql, sqlParam));
            strSql = string.Format(" update {0} set {1} = 0 WHERE {1} IS NULL", tempTable, FieldTempTable.FSTOCKLOCID);
            listSql.Add(new SqlObject(strSql, sqlParam));
            strSql = string.Format(" update {0} set {1} = 0 WHERE {1} IS NULL", tempTable, FieldTempTable.FSTOCKID);
            listSql.Add(new SqlObject(strSql, sqlParam));
            strSql = string.Format(" update {0} set {1} = 0 WHERE {1} IS NULL", tempTable, FieldTempTable.FSTOCKSTATUSID);
            listSql.Add(new SqlObject(strSql, sqlParam));
            strSql = string.Format(" update {0} set {1} = 0 WHERE {1} IS NULL", tempTable, FieldTempTable.FAUXPROPID);
            listSql.Add(new SqlObject(strSql, sqlParam));
            strSql = string.Format(" update {0} set {1} = 0 WHERE {1} IS NULL", tempTable, FieldTempTable.FSECUNITID);
            listSql.Add(new SqlObject(strSql, sqlParam));
            strSql = string.Format(" update {0} set {1} = 0 WHERE {1} IS NULL", tempTable, FieldTempTable.FBASEUNITID);
            listSql.Add(new SqlObject(strSql, sqlParam));
            strSql = string.Format(" update {0} set {1} = 0 WHERE {1} IS NULL", tempTable, FieldTempTable.FSTOCKUNITID);
            listSql.Add(new SqlObject(strSql, sqlParam));
            // All eleven updates share the same empty parameter list and run as one batch after
            // every document insert has finished.
            DBUtils.ExecuteBatchWithTime(m_Context, listSql, 600);

            #endregion

            // The caller owns this session table and must drop it, as GetStockData does in its
            // finally block.
            return tempTable;

        }

        /// <summary>
        /// Fills the gather table in a fixed order: aggregated document rows first, then balance
        /// merges (close-date balances before start-date ones), and lastly the stock unit fill.
        /// Each balance merge either adds to an existing gather row or inserts a new one.
        /// </summary>
        private void BuildGatherData(string tempTableName)
        {
            // The aggregated document movements go in first, so the balance merges can add onto
            // rows that already exist.
            DBUtils.Execute(this.m_Context, InsertGatherTable(tempTableName));

            List<SqlObject> lstSqlObject = new List<SqlObject>();
            // Orgs with a close date contribute their balance as of that date, with balance type
            // 0.
            foreach (KeyValuePair<long, DateTime> p in this.StkOrgCloseDate)
            {
                // The dictionary may come from the caller and hold orgs outside this report, so
                // only the report's orgs are merged.
                if (this.m_OrgIds.Contains(p.Key))
                {
                    lstSqlObject.AddRange(this.GetInvBalData(m_Context, p.Key, p.Value, 0));
                }
            }
            DBUtils.ExecuteBatch(this.m_Context, lstSqlObject);
            lstSqlObject.Clear();


            // Start-date balances (type 1) are added only for orgs without a close date, so no org
            // receives both balances.
            foreach (KeyValuePair<long, DateTime> p in this.StkOrgStartDate)
            {
                if (this.m_OrgIds.Contains(p.Key) && !this.StkOrgCloseDate.ContainsKey(p.Key))
                {
                    lstSqlObject.AddRange(this.GetInvBalData(m_Context, p.Key, p.Value, 1));
                }
            }

            #region 更新默认库存单位
                // Sets FSTOCKUNITID from T_BD_MATERIALSTOCK for materials that have a gather row
                // with unit 0 or NULL; the match is on material id alone, so every gather row of
                // such a material is updated. SQL Server needs the trailing semicolon after MERGE.
                string mergeSQL = string.Format(
@"/*dialect*/ 
merge into {0} IT using (SELECT DISTINCT TMS.FSTOREUNITID,TMS.FMATERIALID
    FROM {0} TP 
    INNER JOIN T_BD_MATERIALSTOCK TMS ON TP.FMATERIALID = TMS.FMATERIALID WHERE TP.FSTOCKUNITID = 0 OR TP.FSTOCKUNITID IS NULL ) IT2
ON (IT.FMATERIALID = IT2.FMATERIALID) 
WHEN MATCHED THEN UPDATE 
SET IT.FSTOCKUNITID = IT2.FSTOREUNITID {1} ", GetherTableName,
(m_Context.DatabaseType == DatabaseType.MS_SQL_Server ? ";" : ""));

                lstSqlObject.Add(new SqlObject(mergeSQL, new List<SqlParam>()));
                // The start-date balance merges gathered above run in this same batch, ahead of
                // the unit merge.
                DBUtils.ExecuteBatch(this.m_Context, lstSqlObject);
                lstSqlObject.Clear();
            #endregion
        }

        /// <summary>
        /// Returns metadata only for forms that load; a form whose Load result is not FormMetadata
        /// is left out, and BuildStockBillData then skips its settings.
        /// </summary>
        private Dictionary<string, FormMetadata> LoadFormMetaDataList(IEnumerable<string> formIdList)
        {
            IMetaDataService service = ServiceHelper.GetService<IMetaDataService>();
            FormMetadata formMeta = null;
            Dictionary<string, FormMetadata> dictFormMeta = new Dictionary<string, FormMetadata>();
            // ToArray enumerates the deferred Select over the settings once.
            foreach (string formId in formIdList.ToArray())
            {
                // A form id listed by several settings is loaded only on its first occurrence.
                if (dictFormMeta.ContainsKey(formId))
                {
                    continue;
                }
                formMeta = service.Load(this.m_Context, formId, true) as FormMetadata;
                if (formMeta == null)
                {
                    continue;
                }
                if (!dictFormMeta.ContainsKey(formId))
                {
                    dictFormMeta.Add(formId, formMeta);
                }
            }
            return dictFormMeta;
        }

        /// <summary>
        /// 生成期初库存数据
        /// </summary>
        private List<SqlObject> GetInvBalData(Context ctx, long stkOrgId, DateTime dtDate, int balType)
        {
            // Returns a single MERGE statement; the org id, balance type and date are written into
            // the SQL text, so the parameter list stays empty.
            List<SqlObject> lstSqlObject = new List<SqlObject>();
            List<SqlParam> paras = new List<SqlParam>();

            string minDate = GetDateFormat(new DateTime(1900, 1, 1));

            // NVL is the default; on SQL Server it becomes ISNULL, and the statement is ended with
            // the semicolon that MERGE requires there.
            string nvl = "NVL";
            string fromDual = "";
            string endUseSemicolon = "";
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                nvl = "ISNULL";
                endUseSemicolon = ";";
            }
            // Merges T_STK_INVBAL rows for one org, balance type and exact balance date into the
            // gather table. The match uses FCOMBINEID plus MTO, project and the two dates,
            // treating NULL dates as equal. On a match the quantities are added, for example a
            // gather row of 10 plus a balance of 4 gives 14; otherwise the balance row is
            // inserted. Missing end quantities count as 0.
            string strOutSql = string.Format(
@"/*dialect*/ 
merge into {0} IT using (SELECT {1}(TI.FBASEENDQTY,0) FBASEQTY,{1}(TI.FSECENDQTY,0) FSECQTY,TI.FMATERIALID,TI.FSTOCKORGID
,TI.FAUXPROPID,TI.FKEEPERID,TI.FKEEPERTYPEID,TI.FLOT,TI.FOWNERID,TI.FOWNERTYPEID,TI.FSTOCKID,TI.FSTOCKLOCID
,TI.FSTOCKSTATUSID,TI.FBOMID,TI.FMTONO,TI.FPROJECTNO,TI.FPRODUCEDATE,TI.FEXPIRYDATE,TI.FBASEUNITID,TI.FSECUNITID,TI.FCOMBINEID
 FROM T_STK_INVBAL TI {2} WHERE TI.FSTOCKORGID = {3} AND TI.FBALTYPE = {4} AND TI.FBALDATE = {5} ) IT2 
ON (IT.FCOMBINEID = IT2.FCOMBINEID AND IT.FMTONO = IT2.FMTONO AND IT.FPROJECTNO = IT2.FPROJECTNO 
AND (IT.FPRODUCEDATE = IT2.FPRODUCEDATE OR (IT.FPRODUCEDATE IS NULL AND IT2.FPRODUCEDATE IS NULL))
AND (IT.FEXPIRYDATE = IT2.FEXPIRYDATE OR (IT.FEXPIRYDATE IS NULL AND IT2.FEXPIRYDATE IS NULL)))
WHEN MATCHED THEN
UPDATE SET IT.FBASEQTY = IT.FBASEQTY+IT2.FBASEQTY,IT.FSECQTY=IT.FSECQTY+IT2.FSECQTY
WHEN NOT MATCHED THEN 
INSERT (FMATERIALID,FSTOCKORGID,FAUXPROPID,FKEEPERID,FKEEPERTYPEID,FLOT,FOWNERID,FOWNERTYPEID,FSTOCKID,FSTOCKLOCID
,FSTOCKSTATUSID,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FBASEQTY,FBASEUNITID,FSECQTY,FSECUNITID)
VALUES(IT2.FMATERIALID,IT2.FSTOCKORGID,IT2.FAUXPROPID,IT2.FKEEPERID,IT2.FKEEPERTYPEID,IT2.FLOT,IT2.FOWNERID,IT2.FOWNERTYPEID
,IT2.FSTOCKID,IT2.FSTOCKLOCID,IT2.FSTOCKSTATUSID,IT2.FBOMID,IT2.FMTONO,IT2.FPROJECTNO,IT2.FPRODUCEDATE,IT2.FEXPIRYDATE
,IT2.FBASEQTY,IT2.FBASEUNITID,IT2.FSECQTY,IT2.FSECUNITID) {6}", this.GetherTableName, nvl, fromDual, stkOrgId, balType, this.GetDateFormat(dtDate), endUseSemicolon);

            lstSqlObject.Add(new SqlObject(strOutSql, paras));

            return lstSqlObject;
        }

        /// <summary>
        /// 读取并排除设置
        /// </summary>
        private List<UpdateStockSetting> ReadAndMargeSetting(List<string> excludeFormIds)
        {
            // Works in two passes: first filter by exclusion list and operation, then keep the
            // first of any settings judged the same.
            List<UpdateStockSetting> allSettings = ReadAllSetting(this.m_Context);


            List<UpdateStockSetting> saveSettings = new List<UpdateStockSetting>();
            List<UpdateStockSetting> mergedSettings = new List<UpdateStockSetting>();
            // Each setting is checked against the exclusion list, then kept only if its operation
            // is Audit or Save, compared case-insensitively.
            foreach (UpdateStockSetting setting in allSettings)
            {
                //在设置里面排除的单据不需要处理。
                if (excludeFormIds != null && excludeFormIds.Contains(setting.FormId))
                {
                    continue;
                }

                //只提取审核、保存操作的设置。
                if (StringUtils.EqualsIgnoreCase(setting.Operator, "Audit") ||
                StringUtils.EqualsIgnoreCase(setting.Operator, "Save"))
                {
                    saveSettings.Add(setting);
                }
            }

            foreach (UpdateStockSetting setting in saveSettings)
            {
                if (excludeFormIds != null && excludeFormIds.Contains(setting.FormId))
                {
                    continue;
                }

                // Linear search over the settings kept so far; a later Save or Audit setting with
                // the same form and field settings is dropped, so its documents are not inserted
                // twice.
                UpdateStockSetting localSetting = mergedSettings.FirstOrDefault(item => SettingIsSame(item, setting));
                if (localSetting == null)
                {
                    mergedSettings.Add(setting);
                }
            }

            return mergedSettings;
        }

        /// <summary>
        /// 读取所有设置
        /// </summary>
        private List<UpdateStockSetting> ReadAllSetting(Context ctx)
        {
            // Reads the ids first and then loads full setting objects by id with the setting's
            // dynamic type; only settings whose FFORMID appears in T_META_OBJECTTYPE are returned.
            List<UpdateStockSetting> ret = new List<UpdateStockSetting>();

            string sql = string.Format("SELECT FID FROM {0} WHERE FFORMID IN (SELECT FID FROM T_META_OBJECTTYPE)", "T_BAS_UPDATESTOCKSETTING");
            var list = DBUtils.ExecuteObjectsById(ctx, sql, UpdateStockSetting.DynamicType);
            foreach (var item in list)
            {
                // Each loaded DynamicObject is wrapped in an UpdateStockSetting so callers use
                // typed properties.
                ret.Add(new UpdateStockSetting((DynamicObject)item));
            }
            return ret;
        }
        /// <summary>
        /// 判断是否是相同的设置
        /// </summary>
        private bool SettingIsSame(UpdateStockSetting obj1, UpdateStockSetting obj2)
        {
            // Form ids compare case-insensitively; both the form id and the field settings must
            // match.
            return StringUtils.EqualsIgnoreCase(obj1.FormId, obj2.FormId) && obj1.FieldSettingEquals(obj2);
        }

        /// <summary>
        /// 插入汇总表
        /// </summary>
        private string InsertGatherTable(string tableName)
        {
            // Builds one INSERT…SELECT that collapses the session table into the gather table, one
            // row per stock dimension combination. Ids are replaced by the master ids from the
            // joined tables, and quantities are summed with their sign.
            StringBuilder strSql = new StringBuilder();
            // Same blank value as BuildStockBillData, so ISNULL on MTO and project yields the text
            // already written there.
            string nullStr = (this.m_Context.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ");

            strSql.AppendFormat("INSERT INTO {0} (", GetherTableName).AppendLine();
            strSql.Append("FSTOCKORGID").AppendLine(",");
            strSql.Append("FMATERIALID").AppendLine(",");
            strSql.Append("FLOT").AppendLine(",");
            strSql.Append("FAUXPROPID").AppendLine(",");
            strSql.Append("FSTOCKID").AppendLine(",");
            strSql.Append("FSTOCKLOCID").AppendLine(",");
            strSql.Append("FSTOCKSTATUSID").AppendLine(",");
            strSql.Append("FKEEPERID").AppendLine(",");
            strSql.Append("FKEEPERTYPEID").AppendLine(",");
            strSql.Append("FOWNERID").AppendLine(",");
            strSql.Append("FOWNERTYPEID").AppendLine(",");
            strSql.Append("FBASEQTY").AppendLine(",");
            strSql.Append("FBASEUNITID").AppendLine(",");
            strSql.Append("FQTY").AppendLine(",");
            strSql.Append("FSTOCKUNITID").AppendLine(",");
            strSql.Append("FSECQTY").AppendLine(",");
            strSql.Append("FSECUNITID").AppendLine(",");
            strSql.Append("FBOMID").AppendLine(",");
            strSql.Append("FMTONO").AppendLine(",");
            strSql.Append("FPROJECTNO").AppendLine(",");
            strSql.Append("FPRODUCEDATE").AppendLine(",");
            strSql.Append("FEXPIRYDATE");
            strSql.Append(") ");

            strSql.Append("SELECT ");
            strSql.AppendFormat("t0.{0}", "FSTOCKORGID");
            // Material, lot, stock, keeper, owner and BOM are stored as the FMASTERID of the
            // joined row, so rows whose lookup finds nothing get 0.
            strSql.AppendFormat(",ISNULL(t1.FMASTERID,0) AS {0}", "FMATERIALID");
            strSql.AppendFormat(",ISNULL(tl.FMASTERID,0) AS {0}", "FLOT");
            strSql.AppendFormat(",ISNULL(t0.{0},0) AS {0}", "FAUXPROPID");
            strSql.AppendFormat(",ISNULL(ts.FMASTERID,0) AS {0}", "FSTOCKID");
            strSql.AppendFormat(",ISNULL(t0.{0},0) AS {0}", "FSTOCKLOCID");
            strSql.AppendFormat(",ISNULL(t0.{0},0) AS {0}", "FSTOCKSTATUSID");
            strSql.AppendFormat(",ISNULL(vkp.FMASTERID,0) AS {0}", "FKEEPERID");
            strSql.AppendFormat(",t0.{0}", "FKEEPERTYPEID");
            strSql.AppendFormat(",ISNULL(von.FMASTERID,0) AS {0}", "FOWNERID");
            strSql.AppendFormat(",t0.{0}", "FOWNERTYPEID");
            // FQTYADDOPTION is +1 or -1, so inbound and outbound documents cancel out: 10 received
            // with +1 and 3 issued with -1 gives 7.
            strSql.AppendFormat(",SUM(t0.{0} * t0.{1}) as FBASEQTY", "FBASEQTY", "FQTYADDOPTION");
            // MIN picks one unit per group, since the unit is not part of the grouping.
            strSql.AppendFormat(",MIN(t0.{0})", "FBASEUNITID");
            // Stock-unit quantity is written as 0 for every row; only base and secondary
            // quantities are summed.
            strSql.AppendFormat(",0 as FQTY", "FQTY");
            // The stock unit comes from the material's stock settings; rows without one are filled
            // later by the merge in BuildGatherData.
            strSql.AppendFormat(",MIN(t2.FSTOREUNITID) AS FSTOCKUNITID");
            strSql.AppendFormat(",SUM(t0.{0} * t0.{1}) as FSECQTY", "FSECQTY", "FQTYADDOPTION");
            strSql.AppendFormat(",MIN(t0.{0})", "FSECUNITID");
            strSql.AppendFormat(",ISNULL(tb.FMASTERID,0) AS {0}", "FBOMID");
            strSql.AppendFormat(",ISNULL(t0.{0}, '{1}') AS {0}", "FMTONO", nullStr);
            strSql.AppendFormat(",ISNULL(t0.{0}, '{1}') AS {0}", "FPROJECTNO", nullStr);
            // Production and expiry dates are kept only when FISEXPPARTOFLOT is not '1'; otherwise
            // they become NULL so those rows group without dates. A NULL flag also yields NULL,
            // since the comparison is then unknown.
            strSql.Append(",CASE WHEN t2.FISEXPPARTOFLOT <> '1' THEN t0.FPRODUCEDATE ELSE NULL END AS FPRODUCEDATE ");
            strSql.Append(",CASE WHEN t2.FISEXPPARTOFLOT <> '1' THEN t0.FEXPIRYDATE ELSE NULL END AS FEXPIRYDATE ");
            strSql.AppendFormat(" FROM {0} t0 ", tableName).AppendLine();
            // The inner joins to material and material stock drop rows whose material has no entry
            // in either table.
            strSql.AppendFormat(" INNER JOIN {0} t1 ON T0.{1}=t1.FMATERIALID ", "T_BD_MATERIAL", "FMATERIALID");
            strSql.AppendFormat(" INNER JOIN {0} t2 ON T0.{1}=t2.FMATERIALID ", "T_BD_MATERIALSTOCK", "FMATERIALID");
            strSql.AppendFormat(" LEFT JOIN {0} tl ON T0.{1}= tl.FLOTID", "T_BD_LOTMASTER ", "FLOT");
            strSql.AppendFormat(" LEFT JOIN {0} ts ON T0.{1}= ts.FSTOCKID", "T_BD_STOCK", "FSTOCKID");
            strSql.AppendFormat(" LEFT JOIN {0} vkp ON T0.{1} = vkp.FFORMID AND T0.{2}= vkp.FITEMID", "V_ITEMCLASS_KEEPER", "FKEEPERTYPEID", "FKEEPERID");
            // Owner is an inner join while keeper is a left join, so a row without a matching
            // owner entry is left out entirely.
            strSql.AppendFormat(" INNER JOIN {0} von ON T0.{1} = von.FFORMID AND T0.{2}= von.FITEMID", "V_ITEMCLASS_OWNER", "FOWNERTYPEID", "FOWNERID");
            strSql.AppendFormat(" LEFT JOIN {0} tb ON T0.{1}= tb.FID", "T_ENG_BOM", "FBOMID");
            // Rows whose base and secondary quantities are both zero are skipped, and only rows
            // with FUPSTOCKFLAG equal to '1' count; a NULL flag excludes the row.
            strSql.AppendFormat(" WHERE (t0.{0} != 0 OR t0.{1} != 0 ) AND FUPSTOCKFLAG = '1' ", "FBASEQTY", "FSECQTY");
            // The grouping repeats the non-aggregated SELECT expressions exactly; changing one
            // without the other makes the statement invalid.
            strSql.Append(" GROUP BY ");
            strSql.AppendFormat("t0.{0}", "FSTOCKORGID");
            strSql.Append(",ISNULL(t1.FMASTERID,0)");
            strSql.Append(",ISNULL(tl.FMASTERID,0)");
            strSql.AppendFormat(",ISNULL(t0.{0},0)", "FAUXPROPID");
            strSql.Append(",ISNULL(ts.FMASTERID,0)");
            strSql.AppendFormat(",ISNULL(t0.{0},0)", "FSTOCKLOCID");
            strSql.AppendFormat(",ISNULL(t0.{0},0)", "FSTOCKSTATUSID");
            strSql.Append(",ISNULL(vkp.FMASTERID,0)");
            strSql.AppendFormat(",t0.{0}", "FKEEPERTYPEID");
            strSql.Append(",ISNULL(von.FMASTERID,0)");
            strSql.AppendFormat(",t0.{0}", "FOWNERTYPEID");
            strSql.Append(",ISNULL(tb.FMASTERID,0)");
            strSql.AppendFormat(",ISNULL(t0.{0},'{1}')", "FMTONO", nullStr);
            strSql.AppendFormat(",ISNULL(t0.{0},'{1}')", "FPROJECTNO", nullStr);
            strSql.Append(",CASE WHEN t2.FISEXPPARTOFLOT <> '1' THEN t0.FPRODUCEDATE ELSE NULL END ");
            strSql.Append(",CASE WHEN t2.FISEXPPARTOFLOT <> '1' THEN t0.FEXPIRYDATE ELSE NULL END ");

            return strSql.ToString();
        }

        /// <summary>
        /// 建立一致性核对更新的SQL
        /// </summary>
        private List<SqlObject> BuildStockBillDataSql(BusinessInfo info, UpdateStockSetting setting, string tempTable, string commonFilter, Dictionary<string, List<OrgDate>> orgGroup)
        {
            // Returns one INSERT…SELECT per org/date group. The column list, the selected field
            // keys and the alias map are built once, and only the filter changes per group.
            List<SqlObject> result = new List<SqlObject>();
            SqlObject sqlObj = null;
            string strSql = string.Empty;

            //使用库存组织字符串代替字段，如果出现同一个设置下有一个库存组织的启用日期不同于其他的库存组织，则拆成不同语句来取数。
            Dictionary<string, string> dctSelectedFieldAs = new Dictionary<string, string>();
            // selectedField and dctSelectedFieldAs map setting field keys to temp columns and are
            // filled together by AddSetExistsField.
            List<string> selectedField = new List<string>();

            #region 构造插入SQL
            // FFORMID and FQTYADDOPTION open the column list to match the two literals spliced
            // into the SELECT further down.
            StringBuilder sbInsertSql = new StringBuilder(string.Format("INSERT INTO {0} (", tempTable));
            sbInsertSql.Append("FFORMID").AppendLine(",");
            sbInsertSql.Append("FQTYADDOPTION");
            // Bill fields and then stock dimension fields are appended in the same order to both
            // the column list and selectedField; the column pairing depends on the query builder
            // emitting the fields in that order.
            AddBillRelateField(info, setting, dctSelectedFieldAs, selectedField, sbInsertSql);

            AddSelectedFields(setting, dctSelectedFieldAs, selectedField, sbInsertSql);

            sbInsertSql.AppendLine(")");

            #endregion

            #region 构造过滤条件

            StringBuilder sbFilterClause = new StringBuilder();

            // When the form has a form id column, rows must carry this setting's form id, which is
            // written into the SQL as a literal.
            string formIdFieldKey = info.GetForm().FormIdFieldName;
            if (!string.IsNullOrWhiteSpace(formIdFieldKey))
            {
                // The " AND " separator is added only when the clause already has text.
                sbFilterClause.AppendFormat((sbFilterClause.Length > 0 ? " AND " : ""));
                sbFilterClause.AppendFormat(" {0} = '{1}'", formIdFieldKey, setting.FormId);
            }

            // When the setting names a cancel status field that exists on the form, only rows
            // whose value is 'A' are kept.
            Field cancelField = info.GetField(setting.CancelStatusFieldKey);
            if (cancelField != null)
            {
                sbFilterClause.AppendFormat((sbFilterClause.Length > 0 ? " AND " : ""));
                sbFilterClause.AppendFormat(" {0} = 'A'", cancelField.FieldName);
            }

            // Default clause so that the later " AND …" appends always produce valid SQL.
            string filterClause = " 1= 1 ";

            // SETTING[...] placeholders in the caller's filter become this setting's field keys
            // before the filter is used.
            commonFilter = RegexCommonFilter(info, setting, commonFilter);


            if (sbFilterClause.Length > 0)
            {
                filterClause = sbFilterClause.ToString();
            }
            // The caller's filter is wrapped in parentheses so any OR inside it cannot widen the
            // other conditions.
            if (!string.IsNullOrWhiteSpace(commonFilter))
            {
                filterClause = filterClause + " AND (" + commonFilter + " ) ";
            }
            // Receive bills count only rows whose FSTOCKFLAG is '1'.
            if (StringUtils.EqualsIgnoreCase("PUR_ReceiveBill", setting.FormId))
            {
                filterClause += " AND FSTOCKFLAG = '1' ";
            }

            // For stock-in and MRB forms whose update flag field is FReceiveStockFlag, rows must
            // also have FRECEIVESTOCKFLAG equal to '1'.
            if (StringUtils.EqualsIgnoreCase("STK_InStock", setting.FormId) || StringUtils.EqualsIgnoreCase("PUR_MRB", setting.FormId))
            {
                if (StringUtils.EqualsIgnoreCase(setting.UpdateFlagFieldKey, "FReceiveStockFlag"))
                {
                    filterClause += " AND FRECEIVESTOCKFLAG = '1' ";
                }
            }

            #endregion

            // Only the entities that hold a configured field are joined into the query.
            List<EntityTable> lstStklEntity = SelectFromTable(info, setting);
            QueryInfo queryInfo = info.GetQueryInfo();

            #region 构建表达式串
            //当前使用的库存规则有设置过滤条件
            string strExpression = setting.Filter;
            // The setting's own filter expression is turned into SQL once and then reused for
            // every org group.
            if (!string.IsNullOrWhiteSpace(strExpression))
            {
                ExpressionParser expParser = new ExpressionParser();
                strExpression = expParser.ParseExpression(this.m_Context, info, strExpression);
            }

            #endregion

            string succesFilterClause = "";
            // Each key is "begin|end^suffix"; every usable group adds its own statement with its
            // own date and org filter.
            foreach (string key in orgGroup.Keys)
            {
                List<OrgDate> orgDate = orgGroup[key];

                if (orgDate == null || orgDate.Count < 1)
                {
                    continue;
                }

                long[] orgIds = orgDate.Select(p => p.OrgId).ToArray();
                // The begin date is read from the first ten characters of the key, and the end
                // date from the ten characters after the bar.
                DateTime beginDate = Convert.ToDateTime(key.Substring(0, 10));

                DateTime endDate = Convert.ToDateTime(key.Substring(key.IndexOf('|') + 1, 10));

                // Groups whose end date does not come after their begin date produce no statement.
                if (endDate <= beginDate)
                {
                    continue;
                }

                // The builder is reused for the per-group fragments; its earlier form id and
                // cancel text was already copied into filterClause.
                sbFilterClause.Clear();

                #region 过滤SQL，增加日期范围过滤，组织过滤
                // Documents dated from the day after the group's begin date up to, but not
                // including, the day after queryDate are kept. The group's end date serves only
                // the skip test above. If queryDate carries a time of day, the upper bound keeps
                // that time.
                Field busDate = info.GetField(setting.BusinessDateFieldKey);
                if (busDate != null && setting.FormId.ToUpperInvariant() != "STK_INVINIT")
                {
                    sbFilterClause.AppendFormat(" AND  ({0} >= {1} AND {0} < {2}) ", busDate.Key, this.GetDateFormat(beginDate.Date.AddDays(1)), this.GetDateFormat(queryDate.AddDays(1)));
                }

                List<SqlParam> sqlParam = new List<SqlParam>();

                Field organizationIdField = info.GetField(setting.StockOrgIdFieldKey);
                if (organizationIdField != null)
                {
                    // One org gives "F = id" and 2 to 49 orgs give an IN list such as "IN
                    // (1,2,3)". With 50 or more, the ids go through the @OrgId table parameter
                    // split by fn_StrSplit, with the count as a cardinality hint.
                    if (orgIds.Length == 1)
                    {
                        sbFilterClause.AppendFormat((" AND  {0}={1} "), organizationIdField.Key, orgIds[0]);
                    }
                    else if (orgIds.Length < 50)
                    {
                        sbFilterClause.AppendFormat((" AND  {0} IN ({1}) "),
                            organizationIdField.Key, string.Join(",", orgIds));
                    }
                    else
                    {
                        sbFilterClause.AppendFormat((" AND {0} IN (SELECT /*+ cardinality(b {1})*/ FID FROM TABLE(fn_StrSplit(@OrgId, ',', 1))b)  "),
                            organizationIdField.Key, orgIds.Length);

                        sqlParam.Add(new SqlParam("@OrgId", KDDbType.udt_inttable, orgIds));
                    }
                }
                // Stock-restricted entries get a group key of their own in GetOrgDateGroup, so
                // such a group holds exactly one entry and orgDate[0] carries its stock list.
                if (orgDate[0].StockId.Count > 0)
                {
                    Field stockIdField = info.GetField(setting.StockIdFieldKey);
                    if (stockIdField != null)
                    {
                        sbFilterClause.AppendFormat((" AND  {0} in ({1}) "),
                            stockIdField.Key, string.Join(",", orgDate[0].StockId.ToArray()));
                    }
                }

                // The setting's expression applies to every form except receive bills.
                if (!string.IsNullOrWhiteSpace(strExpression) && !StringUtils.EqualsIgnoreCase("PUR_ReceiveBill", setting.FormId))
                {
                    sbFilterClause.AppendFormat(" AND  {0} ", strExpression);
                }

                // 本次过滤条件
                succesFilterClause =
                    sbFilterClause.Length < 1
                        ? filterClause
                        : sbFilterClause.ToString(4, sbFilterClause.Length - 4) + " AND " + filterClause;

                SqlBuilderParameter param = new SqlBuilderParameter()
                {
                    SelectedFieldKeys = selectedField,
                    SelectEntityTables = lstStklEntity,
                    FilterClauseWihtKey = succesFilterClause,
                    SqlParams = sqlParam
                };

                #endregion

                // The alias map makes the builder output each selected field under its temp column
                // name.
                SCMDynamicSqlBuilder sqlBuilder = new SCMDynamicSqlBuilder(m_Context, queryInfo, param, dctSelectedFieldAs);
                strSql = sqlBuilder.BuildSqlForQuery();

                int index = 0;
                // Both literals are inserted seven characters after the first SELECT, which
                // assumes one character follows the keyword.
                index = strSql.IndexOf("SELECT", StringComparison.InvariantCultureIgnoreCase);
                // QtyAddOption true gives 1 and false gives -1; InsertGatherTable multiplies the
                // quantities by this sign.
                strSql = setting.QtyAddOption ? strSql.Insert(index + 7, string.Format(" 1 as {0},", "FQTYADDOPTION")) : strSql.Insert(index + 7, string.Format(" -1 as {0},", "FQTYADDOPTION"));
                // Inserted at the same spot, so it ends up before FQTYADDOPTION: "SELECT a"
                // becomes "SELECT  'F' as FFORMID, 1 as FQTYADDOPTION,a", matching the column
                // order of the INSERT.
                strSql = strSql.Insert(index + 7, string.Format(" '{0}' as {1},", setting.FormId, "FFORMID"));
                // Prefixes the INSERT column list, turning the query into INSERT…SELECT on the
                // session table.
                strSql = strSql.Insert(0, sbInsertSql.ToString());
                sqlObj = new SqlObject(strSql, sqlParam);
                result.Add(sqlObj);


            }
            return result;
        }

        /// <summary>
        /// 根据开始日期，结束日期对组织分组
        /// </summary>
        private Dictionary<string, List<OrgDate>> GetOrgDateGroup()
        {
            // Groups entries by their date range, so orgs sharing a range are queried in one
            // statement; entries with a stock list each get a group of their own.
            Dictionary<string, List<OrgDate>> orgGroup = new Dictionary<string, List<OrgDate>>();

            // Counter for stock-restricted entries; it starts at 1 so their suffixes never collide
            // with "0".
            int i = 1;
            foreach (OrgDate item in m_StockOrgDates)
            {
                // Entries with an org id of zero or less are ignored.
                if (item.OrgId <= 0)
                    continue;
                string orgType = "0";
                // Two orgs with the same range and no stocks share the key "…^0"; an entry with
                // stocks gets "…^1", the next one "…^2", and so on.
                if (item.StockId != null && item.StockId.Count > 0)
                { orgType = Convert.ToString(i++); }
                string key = string.Format("{0}|{1}^{2}", item.BeginDate.ToString("yyyy-MM-dd"), item.EndDate.ToString("yyyy-MM-dd"), orgType);

                List<OrgDate> itemGroup = null;
                orgGroup.TryGetValue(key, out itemGroup);
                if (itemGroup == null)
                {
                    itemGroup = new List<OrgDate>();
                    orgGroup.Add(key, itemGroup);
                }

                // An entry already in its group is not added a second time.
                if (!itemGroup.Contains(item))
                {
                    itemGroup.Add(item);
                }
            }

            return orgGroup;
        }

        /// <summary>
        /// 替换设置字段下标
        /// </summary>
        private string RegexCommonFilter(BusinessInfo info, UpdateStockSetting setting, string commonFilter)
        {
            // Plain, case-sensitive string replacement of fixed placeholders. Material and stock
            // numbers are addressed through the field key plus ".FNUMBER". A null setting key
            // removes its placeholder, because String.Replace with a null replacement deletes the
            // match.
            string strFilter = commonFilter.Replace("SETTING[FDOCUMENTSTATUS]", setting.DocumentStatusFieldKey);
            strFilter = strFilter.Replace("SETTING[FOWNERTYPEID]", setting.OwnerTypeIdFieldKey);
            strFilter = strFilter.Replace("SETTING[FOWNERID]", setting.OwnerIdFieldKey);
            strFilter = strFilter.Replace("SETTING[FSTOCKORGID]", setting.StockOrgIdFieldKey);
            strFilter = strFilter.Replace("SETTING[FMATERIALNUMBER]", setting.MaterialIdFieldKey + ".FNUMBER");
            strFilter = strFilter.Replace("SETTING[FSTOCKNUMBER]", setting.StockIdFieldKey + ".FNUMBER");
            return strFilter;
        }

        /// <summary>
        /// 根据不同数据库类型，构造时间格式
        /// </summary>
        private string GetDateFormat(DateTime dt)
        {
            // Oracle gets a to_date(...) call, and every other database gets the text in single
            // quotes; the value is written into the SQL rather than passed as a parameter.
            string dtStr = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dt);
            dtStr = m_Context.DatabaseType == DatabaseType.Oracle ? string.Format("to_date('{0}','yyyy-mm-dd hh24-mi-ss')", dtStr) : string.Format("'{0}'", dtStr);
            return dtStr;
        }

        /// <summary>
        /// 根据不同数据库类型，构造时间格式
        /// </summary>
        private string GetDateFormat(string dtStr)
        {
            // Same wrapping as the DateTime overload, for a string the caller has already
            // formatted.
            dtStr = m_Context.DatabaseType == DatabaseType.Oracle ? string.Format("to_date('{0}','yyyy-mm-dd hh24-mi-ss')", dtStr) : string.Format("'{0}'", dtStr);
            return dtStr;
        }

        /// <summary>
        /// 构造from的实体表
        /// </summary>
        private List<EntityTable> SelectFromTable(BusinessInfo info, UpdateStockSetting setting)
        {
            // Collects the entity key of each configured field, skipping blank and unknown keys
            // and repeats.
            List<string> listEntry = new List<string>();
            AddEntry(listEntry, info, setting.AuxPropertyIdFieldKey);
            AddEntry(listEntry, info, setting.BaseQtyFieldKey);
            AddEntry(listEntry, info, setting.BaseUnitIdFieldKey);
            AddEntry(listEntry, info, setting.BusinessDateFieldKey);
            AddEntry(listEntry, info, setting.CancelStatusFieldKey);
            AddEntry(listEntry, info, setting.DocumentStatusFieldKey);
            AddEntry(listEntry, info, setting.AuxPropertyIdFieldKey);
            AddEntry(listEntry, info, setting.KeeperTypeIdFieldKey);
            AddEntry(listEntry, info, setting.LotFieldKey);
            AddEntry(listEntry, info, setting.MaterialIdFieldKey);
            AddEntry(listEntry, info, setting.OwnerIdFieldKey);
            AddEntry(listEntry, info, setting.OwnerTypeIdFieldKey);
            AddEntry(listEntry, info, setting.ProductDateFieldKey);
            AddEntry(listEntry, info, setting.SecQtyFieldKey);
            AddEntry(listEntry, info, setting.SecUnitIdFieldKey);
            AddEntry(listEntry, info, setting.StockIdFieldKey);
            AddEntry(listEntry, info, setting.StockOrgIdFieldKey);
            AddEntry(listEntry, info, setting.StockPlaceIdFieldKey);
            AddEntry(listEntry, info, setting.StockStatusIdFieldKey);
            AddEntry(listEntry, info, setting.UpdateFlagFieldKey);
            AddEntry(listEntry, info, setting.ValidateToFieldKey);
            AddEntry(listEntry, info, setting.BomIdFieldKey);

            // 按单据库存处理，使用库存量更新库存
            AddEntry(listEntry, info, setting.MtoNoFieldKey);
            AddEntry(listEntry, info, setting.ProjectNoFieldKey);

            QueryInfo queryInfo = new QueryInfo(info);

            // Keeps the QueryInfo entity tables whose key matches a collected entity key, compared
            // case-insensitively.
            return queryInfo.EntityTables.Where(p => !string.IsNullOrWhiteSpace(listEntry.FirstOrDefault(e => StringUtils.EqualsIgnoreCase(e, p.Key)))).ToList();
        }

        /// <summary>
        /// 加入单据相关睡到需要的变量字段中
        /// </summary>
        private static void AddBillRelateField(BusinessInfo info, UpdateStockSetting setting, Dictionary<string, string> dctSelectedFieldAs, List<string> selectedField, StringBuilder sbInsertSql)
        {
            // The date, status and update flag columns are added whenever their setting key is
            // non-blank. The bill number and cancel status are added only when the form has those
            // fields.
            AddSetExistsField(setting.BusinessDateFieldKey, FieldTempTable.FBILLDATE, sbInsertSql, selectedField, dctSelectedFieldAs);
            Field billNoField = info.GetBillNoField();
            if (billNoField != null)
            {
                AddSetExistsField(billNoField.Key, FieldTempTable.FBILLNO, sbInsertSql, selectedField, dctSelectedFieldAs);
            }
            // The form's primary key column fills FBILLID.
            AddSetExistsField(info.GetForm().PkFieldName, FieldTempTable.FBILLID, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.DocumentStatusFieldKey, FieldTempTable.FBILLSTATUS, sbInsertSql, selectedField, dctSelectedFieldAs);
            billNoField = info.GetField(setting.CancelStatusFieldKey);
            if (billNoField != null)
            {
                AddSetExistsField(setting.CancelStatusFieldKey, FieldTempTable.FBILLCANCELSTATUS, sbInsertSql, selectedField, dctSelectedFieldAs);
            }
            AddSetExistsField(setting.UpdateFlagFieldKey, FieldTempTable.FUPSTOCKFLAG, sbInsertSql, selectedField, dctSelectedFieldAs);
        }

        /// <summary>
        /// 拼装需要选择的字段
        /// </summary>
        private static void AddSetExistsField(string setFieldKey, string tmpFieldName, StringBuilder sbInsertSql, List<string> selectedField, Dictionary<string, string> dctSelectedFieldAs)
        {
            // Blank keys add nothing, so the temp column stays NULL or takes its default. Mapping
            // the same field key twice throws ArgumentException from Dictionary.Add.
            if (!string.IsNullOrWhiteSpace(setFieldKey))
            {
                // The comma goes before each name because the column list opens with FQTYADDOPTION
                // and has no trailing comma.
                sbInsertSql.Append(",");
                sbInsertSql.AppendLine(tmpFieldName);
                selectedField.Add(setFieldKey);
                dctSelectedFieldAs.Add(setFieldKey, tmpFieldName);
            }
        }

        /// <summary>
        /// 拼装需要选择的字段
        /// </summary>
        private static void AddSelectedFields(UpdateStockSetting setting, Dictionary<string, string> dctSelectedFieldAs, List<string> selectedField, StringBuilder sbInsertSql)
        {

            // Stock dimension fields, quantities and units, appended after the bill fields in a
            // fixed order.
            AddSetExistsField(setting.StockOrgIdFieldKey, FieldTempTable.FSTOCKORGID, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.MaterialIdFieldKey, FieldTempTable.FMATERIALID, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.LotFieldKey, FieldTempTable.FLOT, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.AuxPropertyIdFieldKey, FieldTempTable.FAUXPROPID, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.StockIdFieldKey, FieldTempTable.FSTOCKID, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.StockPlaceIdFieldKey, FieldTempTable.FSTOCKLOCID, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.StockStatusIdFieldKey, FieldTempTable.FSTOCKSTATUSID, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.BaseQtyFieldKey, FieldTempTable.FBASEQTY, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.BaseUnitIdFieldKey, FieldTempTable.FBASEUNITID, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.SecQtyFieldKey, FieldTempTable.FSECQTY, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.SecUnitIdFieldKey, FieldTempTable.FSECUNITID, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.KeeperIdFieldKey, FieldTempTable.FKEEPERID, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.KeeperTypeIdFieldKey, FieldTempTable.FKEEPERTYPEID, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.OwnerIdFieldKey, FieldTempTable.FOWNERID, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.OwnerTypeIdFieldKey, FieldTempTable.FOWNERTYPEID, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.BomIdFieldKey, FieldTempTable.FBOMID, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.MtoNoFieldKey, FieldTempTable.FMTONO, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.ProjectNoFieldKey, FieldTempTable.FPROJECTNO, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.ProductDateFieldKey, FieldTempTable.FPRODUCEDATE, sbInsertSql, selectedField, dctSelectedFieldAs);
            AddSetExistsField(setting.ValidateToFieldKey, FieldTempTable.FEXPIRYDATE, sbInsertSql, selectedField, dctSelectedFieldAs);

        }

        /// <summary>
        /// 加入表
        /// </summary>
        private void AddEntry(List<string> listEntry, BusinessInfo info, string settingKey)
        {
            // Blank keys and fields not found on the form add no entity; each entity key is
            // recorded once.
            if (string.IsNullOrWhiteSpace(settingKey))
            {
                return;
            }
            string entityKey = SelectEntity(info, settingKey);
            if (!string.IsNullOrWhiteSpace(entityKey) && !listEntry.Contains(entityKey))
            {
                listEntry.Add(entityKey);
            }

        }

        /// <summary>
        /// 字段所在的实体
        /// </summary>
        private string SelectEntity(BusinessInfo info, string fieldKey)
        {
            // Returns an empty string when the key is blank or the field is not on the form.
            string entity = string.Empty;
            if (!string.IsNullOrWhiteSpace(fieldKey))
            {
                Field fld = info.GetField(fieldKey);

                if (fld != null)
                {
                    entity = fld.Entity.Key;
                }
            }

            return entity;
        }
        /// <summary>
        /// 解析表达式
        /// </summary>
        private string ParseExpression(BusinessInfo info, string expression)
        {
            // Turns the tokens nan, @null and null into 0, then replaces each whole-word field key
            // from the expression with its database field name. "$" is doubled because the
            // replacement is a regex replacement string. Double quotes become single quotes for
            // SQL string literals.
            string parsedExp = Regex.Replace(expression, @"\bnan\b", "0");
            parsedExp = Regex.Replace(parsedExp, @"@null\b", "0");
            parsedExp = Regex.Replace(parsedExp, @"\bnull\b", "0");

            List<String> fieldKeys = ConditionParser.GetExpFieldKeys(expression);
            Field field = null;

            foreach (String fieldKey in fieldKeys)
            {
                field = info.GetField(fieldKey);
                if (field != null)
                {
                    parsedExp = Regex.Replace(parsedExp, @"(?<!\w)" + Regex.Escape(fieldKey) + @"(?!\w)", field.FieldName.Replace("$", "$$"));
                }
            }

            parsedExp = parsedExp.Replace("\"", "'");

            return parsedExp;
        }

        /// <summary>
        /// 业务单据返回表的临时表
        /// </summary>
        private string BuildTempTableName()
        {
            // Creates the session temp table and the gather table, each with indexes, and returns
            // the session table's name. m_GetherTableName is set here as a side effect.
            StringBuilder strSQL = new StringBuilder();

            strSQL.AppendFormat(" (   {0} CHAR(1) NULL , ", FieldTempTable.FUPSTOCKFLAG).AppendLine();
            strSQL.AppendFormat("    {0} VARCHAR(36) NOT NULL DEFAULT '', ", FieldTempTable.FFORMID).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FQTYADDOPTION).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL , ", FieldTempTable.FSTOCKORGID).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FMATERIALID).AppendLine();
            strSQL.AppendFormat("    {0} VARCHAR(255) NULL,", FieldTempTable.FLOT).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FAUXPROPID).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FSTOCKID).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FSTOCKLOCID).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FSTOCKSTATUSID).AppendLine();
            strSQL.AppendFormat("    {0} DECIMAL(23,10) NULL,", FieldTempTable.FBASEQTY).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FBASEUNITID).AppendLine();
            strSQL.AppendFormat("    {0} DECIMAL(23,10) NULL,", FieldTempTable.FQTY).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FSTOCKUNITID).AppendLine();
            strSQL.AppendFormat("    {0} DECIMAL(23,10) NULL,", FieldTempTable.FSECQTY).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FSECUNITID).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FKEEPERID).AppendLine();
            strSQL.AppendFormat("    {0} VARCHAR(36) NULL,", FieldTempTable.FKEEPERTYPEID).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FOWNERID).AppendLine();
            strSQL.AppendFormat("    {0} VARCHAR(36) NULL,", FieldTempTable.FOWNERTYPEID).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FBOMID).AppendLine();
            strSQL.AppendFormat("    {0} NVARCHAR(255) NULL,", FieldTempTable.FMTONO).AppendLine();
            strSQL.AppendFormat("    {0} NVARCHAR(30) NULL,", FieldTempTable.FPROJECTNO).AppendLine();
            strSQL.AppendFormat("    {0} DATETIME NULL,", FieldTempTable.FPRODUCEDATE).AppendLine();
            strSQL.AppendFormat("    {0} DATETIME NULL,", FieldTempTable.FEXPIRYDATE).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FBILLID).AppendLine();
            strSQL.AppendFormat("    {0} NVARCHAR(255) NULL,", FieldTempTable.FBILLNO).AppendLine();
            strSQL.AppendFormat("    {0} DATETIME NULL,", FieldTempTable.FBILLDATE).AppendLine();
            strSQL.AppendFormat("    {0} CHAR(1) NULL,", FieldTempTable.FBILLSTATUS).AppendLine();
            strSQL.AppendFormat("    {0} CHAR(1) NULL)", FieldTempTable.FBILLCANCELSTATUS).AppendLine();

            // The database layer returns the session table's actual name, which is used from here
            // on.
            string createTableSql = DBUtils.CreateSessionTemplateTable(m_Context, "TM_STK_RPTBILLDATACOMTMP", strSQL.ToString());

            // Index names are "IDX_MAT" plus the first 22 hex characters of a new GUID, 29
            // characters in all, which stays under Oracle's 30-character identifier limit.
            string indexName1 = string.Format("IDX_MAT{0}", Guid.NewGuid().ToString("N").Substring(0, 22));
            string createIndexSql = string.Format(" CREATE INDEX {0} ON {1} ({2}) ", indexName1, createTableSql, FieldTempTable.FMATERIALID);
            DBUtils.CreateSessionTemplateTableIndex(m_Context, createIndexSql);

            strSQL.Clear();

            IDBService dbService = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
            // The gather table gets a fresh temporary name on each call, and BuildGatherData and
            // GetStockData read it afterwards.
            m_GetherTableName = dbService.CreateTemporaryTableName(m_Context);

            strSQL.AppendFormat("CREATE TABLE {0} (", GetherTableName).AppendLine();
            strSQL.AppendLine("    FID VARCHAR(36) NOT NULL DEFAULT NEWID(), ").AppendLine();
            strSQL.AppendFormat("    {0} INT NOT NULL DEFAULT 0, ", FieldTempTable.FSTOCKORGID).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FMATERIALID).AppendLine();
            strSQL.AppendFormat("    {0} VARCHAR(255) NULL,", FieldTempTable.FLOT).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FAUXPROPID).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FSTOCKID).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FSTOCKLOCID).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FSTOCKSTATUSID).AppendLine();
            strSQL.AppendFormat("    {0} DECIMAL(23,10) NULL,", FieldTempTable.FBASEQTY).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FBASEUNITID).AppendLine();
            strSQL.AppendFormat("    {0} DECIMAL(23,10) NULL,", FieldTempTable.FQTY).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FSTOCKUNITID).AppendLine();
            strSQL.AppendFormat("    {0} DECIMAL(23,10) NULL,", FieldTempTable.FSECQTY).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FSECUNITID).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FKEEPERID).AppendLine();
            strSQL.AppendFormat("    {0} VARCHAR(36) NULL,", FieldTempTable.FKEEPERTYPEID).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FOWNERID).AppendLine();
            strSQL.AppendFormat("    {0} VARCHAR(36) NULL,", FieldTempTable.FOWNERTYPEID).AppendLine();
            strSQL.AppendFormat("    {0} INT NULL,", FieldTempTable.FBOMID).AppendLine();
            strSQL.AppendFormat("    {0} NVARCHAR(255) NULL,", FieldTempTable.FMTONO).AppendLine();
            strSQL.AppendFormat("    {0} NVARCHAR(30) NULL,", FieldTempTable.FPROJECTNO).AppendLine();
            strSQL.AppendFormat("    {0} DATETIME NULL,", FieldTempTable.FPRODUCEDATE).AppendLine();
            strSQL.AppendFormat("    {0} DATETIME NULL,", FieldTempTable.FEXPIRYDATE).AppendLine();
            // FCOMBINEID concatenates material, org, stock, keeper, owner, location, aux property,
            // status, lot and BOM into one indexed key. MTO, project and the dates are not part of
            // it, so GetInvBalData compares those separately.
            strSQL.AppendLine("     FCOMBINEID AS ( TO_CHAR(FMATERIALID) || TO_CHAR('_') || TO_CHAR(FSTOCKORGID) || TO_CHAR('_') || TO_CHAR(FSTOCKID) " +
                                "\r\n\t || TO_CHAR(FKEEPERTYPEID) || TO_CHAR(FKEEPERID) " +
      "\r\n\t || TO_CHAR(FOWNERTYPEID) || TO_CHAR(FOWNERID) || TO_CHAR('_') " +
                                "\r\n     || TO_CHAR(FSTOCKLOCID) || TO_CHAR('_') || TO_CHAR(FAUXPROPID) || TO_CHAR('_') " +
                                "\r\n     || TO_CHAR(FSTOCKSTATUSID) || TO_CHAR('_') || TO_CHAR(FLOT) || TO_CHAR('_') || TO_CHAR(FBOMID)) PERSISTED)");


            List<string> lstSql = new List<string>();

            lstSql.Add(strSQL.ToString());

            string indexName2 = string.Format("IDX_MAT{0}", Guid.NewGuid().ToString("N").Substring(0, 22));
            createIndexSql = string.Format(" CREATE INDEX {0} ON {1} ({2}) ", indexName2, m_GetherTableName, FieldTempTable.FMATERIALID);
            lstSql.Add(createIndexSql);

            string indexName3 = string.Format("IDX_MAT{0}", Guid.NewGuid().ToString("N").Substring(0, 22));
            // The FCOMBINEID index supports the balance merges, which join on that column.
            createIndexSql = string.Format(" CREATE INDEX {0} ON {1} (FCOMBINEID) ", indexName3, m_GetherTableName);

            lstSql.Add(createIndexSql);

            // The table and index DDL runs with any ambient transaction suppressed, outside any
            // transaction the caller may hold open.
            using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                DBUtils.ExecuteBatch(m_Context, lstSql, lstSql.Count);

                scope.Complete();
            }

            // Returns the session table name; the gather table name is available only through
            // m_GetherTableName.
            return createTableSql;
        }

        /// <summary>
        /// 库存单据临时表字段 
        /// </summary>
        public class FieldTempTable
        {
            /// <summary>单据类型</summary>
            public const string FFORMID = "FFORMID";

            /// <summary>组织</summary>
            public const string FSTOCKORGID = "FSTOCKORGID";

            /// <summary>是否影响库存</summary>
            public const string FUPSTOCKFLAG = "FUPSTOCKFLAG";

            /// <summary>操作标志</summary>
            public const string FQTYADDOPTION = "FQTYADDOPTION";

            /// <summary>仓管员类型</summary>
            public const string FKEEPERTYPEID = "FKEEPERTYPEID";

            /// <summary>仓管员</summary>
            public const string FKEEPERID = "FKEEPERID";

            /// <summary>库存归属者类型ID</summary>
            public const string FOWNERTYPEID = "FOWNERTYPEID";

            /// <summary>库存归属者ID（货主）</summary>
            public const string FOWNERID = "FOWNERID";

            /// <summary>仓库</summary>
            public const string FSTOCKID = "FSTOCKID";

            /// <summary>仓位</summary>

            public const string FSTOCKLOCID = "FSTOCKLOCID";

            /// <summary>物料</summary>
            public const string FMATERIALID = "FMATERIALID";

            /// <summary>库存状态</summary>
            public const string FSTOCKSTATUSID = "FSTOCKSTATUSID";

            /// <summary>辅助属性</summary>
            public const string FAUXPROPID = "FAUXPROPID";

            /// <summary>批号</summary>
            public const string FLOT = "FLOT";

            /// <summary>生产日期</summary>
            public const string FPRODUCEDATE = "FPRODUCEDATE";

            /// <summary>保质期</summary>
            public const string FEXPIRYDATE = "FEXPIRYDATE";

            /// <summary>基本数量 </summary>
            public const string FBASEQTY = "FBASEQTY";

            /// <summary>基本单位</summary>
            public const string FBASEUNITID = "FBASEUNITID";

            /// <summary>库存数量 </summary>
            public const string FQTY = "FQTY";

            /// <summary>库存单位</summary>
            public const string FSTOCKUNITID = "FSTOCKUNITID";

            /// <summary>第二数量 </summary>
            public const string FSECQTY = "FSECQTY";

            /// <summary>第二单位</summary>
            public const string FSECUNITID = "FSECUNITID";

            /// <summary>BOMID</summary>
            public const string FBOMID = "FBOMID";

            /// <summary>计划跟踪号</summary>
            public const string FMTONO = "FMTONO";

            /// <summary>项目号</summary>
            public const string FPROJECTNO = "FPROJECTNO";

            /// <summary>单据日期</summary>
            public const string FBILLDATE = "FBILLDATE";

            /// <summary>单据编号</summary>
            public const string FBILLNO = "FBILLNO";

            /// <summary>单据主键</summary>
            public const string FBILLID = "FBILLID";

            /// <summary>单据状态</summary>
            public const string FBILLSTATUS = "FBILLSTATUS";

            /// <summary>单据作废状态</summary>
            public const string FBILLCANCELSTATUS = "FBILLCANCELSTATUS";
        }
    }
}
