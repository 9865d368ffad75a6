/*
 * Collects the bill entries that stock-update settings cover into a new temporary table, one row
 * per entry, and returns the table's name. GetStockBillErrorData first merges the subclass's
 * excluded form ids with those from CommonService. BuildStockBillData then creates the table and
 * reads the Audit/Save settings, dropping duplicates. It loads each form's metadata once and
 * builds one INSERT…SELECT per setting and per OrgDate window, running them in batches before
 * indexing the table. m_Context and m_StockOrgDates, set by the constructor, are read by every
 * step. Subclasses change the result through the virtual filter, exclusion, field, table and
 * insert hooks.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.App.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Transactions;

namespace IxbeNo.SCM.App.Core.PAT
{
    /// <summary>
    /// 通用单据数据取数
    /// </summary>
    public abstract class AbstractStockBillDataChecker
    {
        #region 属性
        /// <summary>
        /// 需要检查的库存组织及日期列表
        /// </summary>
        protected List<OrgDate> m_StockOrgDates;

        /// <summary>
        /// 服务器上下文
        /// </summary>
        protected Context m_Context;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="stockOrgDates">更新存货核算时间和库存组织列表</param>
        public AbstractStockBillDataChecker(Context ctx, List<OrgDate> stockOrgDates)
        {
            // Only stores its arguments; nothing is queried until GetStockBillErrorData runs. A
            // null date list makes the later per-window loop throw, and GetStockBillErrorData
            // turns that into an empty result.
            InitData(ctx, stockOrgDates);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="stockOrgDates"></param>
        private void InitData(Context ctx, List<OrgDate> stockOrgDates)
        {
            m_Context = ctx;
            m_StockOrgDates = stockOrgDates;
        }
        #region 外部接口
        /// <summary>
        /// 取单据类型明细，返回值为临时表名
        /// </summary>
        /// <param name="tranId">交易ID</param>
        /// <returns>临时表</returns>  
        public virtual string GetStockBillErrorData(string tranId)
        {
            string tableName = string.Empty;
            try
            {
                //需要排除的单据列表
                List<string> excludeFormIds = GetExcludeFormIds();
                ////需要公共的过滤条件
                string commonFilter = GetCommonFilter();
                List<string> stPras = new List<string>();
                List<string> stoPras = new List<string>();
                // Both lists are filled by reference. Only the second one, stoPras, feeds the
                // exclusion list below.
                CommonService.GetUseAndBlankStockFormIds(m_Context, ref stPras, ref stoPras);                
                if (excludeFormIds != null)
                {
                    // Union also drops duplicate ids, so a form named both by the subclass and by
                    // the service is excluded once.
                    excludeFormIds = excludeFormIds.Union(stoPras).ToList();
                }
                else
                {
                    // When the subclass hook returns null, the service list alone becomes the
                    // exclusion list.
                    excludeFormIds = stoPras;
                }
                
                // Creates the temporary table, fills it and returns its name. This is the only
                // path that yields a non-empty result.
                tableName = BuildStockBillData(tranId, excludeFormIds, commonFilter);
                return tableName;
            }
            catch (Exception)
            {
                // Any exception gives an empty string. This includes failures after the temporary
                // table was already created, so callers must treat "" as failure and get no table
                // name back.
                return "";
            }
        }
        #endregion

        #region 扩展方法
        /// <summary>
        /// 取公司的过滤条件
        /// </summary>
        /// <returns>过滤语句 返空值时则无过滤条件</returns>
        protected virtual string GetCommonFilter()
        {
            // Default: no company filter. A non-empty override is ANDed in parentheses into every
            // setting's query. Any SETTING[...] placeholders in it are first swapped for that
            // setting's field keys by RegexCommonFilter.
            return "";
        }

        /// <summary>
        /// 取公共的过滤条件, 如计划订单的已关闭过滤条件为 FCloseStatus
        /// </summary>
        /// <param name="org">库存组织</param>
        /// <returns>过滤语句 返空值则无过滤条件</returns>
        protected virtual string GetFilterByOrg(OrgDate org)
        {
            // Called once per OrgDate window. A non-empty result gets the same SETTING[...]
            // placeholder substitution and is ANDed into that window's condition only.
            return "";
        }

        /// <summary>
        /// 取需要排除的单据列表
        /// </summary>
        /// <returns>需要排除的单据列表</returns>
        protected virtual List<string> GetExcludeFormIds()
        {
            // Null means the subclass excludes nothing. The service's form ids are still excluded
            // either way.
            return null;
        }

        #endregion

        #region 业务方法
        /// <summary>
        /// 调用基类方法，生成临时表 存放处理后的单据数据列表
        /// </summary>
        /// <param name="tranId"></param>
        /// <param name="excludeFormIds"></param>
        /// <param name="commonFilter"></param>
        /// <returns></returns>
        private string BuildStockBillData(string tranId, List<string> excludeFormIds, string commonFilter)
        {
            // lstInsertSql holds one setting's statements, one per OrgDate window. lstInsertAllSql
            // collects them across settings until a batch is run.
            List<SqlObject> lstInsertSql = new List<SqlObject>();
            List<SqlObject> lstInsertAllSql = new List<SqlObject>();
            /// 组装出表结构
            string tempTable = BuildTempTableName();
            List<UpdateStockSetting> settings = ReadAndMargeSetting(excludeFormIds);
            // 预先加载所有FormMetaData
            IEnumerable<string> formIdList = settings.Select(p => p.FormId);
            var dicFormMetaData = LoadFormMetaDataList(formIdList);
            FormMetadata formMetaData = null;
            foreach (UpdateStockSetting setting in settings)
            {
                // TryGetValue sets formMetaData to null when the id is missing. A setting whose
                // form metadata did not load is therefore skipped rather than reusing the previous
                // form's metadata.
                dicFormMetaData.TryGetValue(setting.FormId, out formMetaData);
                if (formMetaData != null)
                {
                    lstInsertSql = BuildStockBillDataSql(tranId, formMetaData.BusinessInfo, setting, tempTable, commonFilter);
                    lstInsertAllSql.AddRange(lstInsertSql);
                    // The batch is flushed once it holds more than 20 statements, so it can
                    // overshoot by one setting's worth. For example, with 3 active windows the
                    // seventh setting brings it to 21, which then runs.
                    if (lstInsertAllSql.Count > 20)
                    {
                        // Each batch runs with a 600-second command timeout because every
                        // statement is a full INSERT…SELECT over a bill's tables.
                        DBUtils.ExecuteBatchWithTime(m_Context, lstInsertAllSql, 600);
                        lstInsertAllSql.Clear();
                    }                    
                }
            }

            // Runs whatever is left after the loop, which is fewer than 21 statements.
            if (lstInsertAllSql.Count > 0)
            {
                DBUtils.ExecuteBatchWithTime(m_Context, lstInsertAllSql, 600);
                lstInsertAllSql.Clear();
            }

            // The index is built after all rows are inserted rather than before, so the inserts do
            // not maintain it row by row.
            List<string> indexSql = new List<string>();
            indexSql.AddRange(this.GetTempTableIndexSqls(tempTable));
            // Suppress runs the DDL outside any ambient transaction the caller may have open.
            using (KDTransactionScope kdts = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                DBUtils.ExecuteBatch(m_Context, indexSql, indexSql.Count);
                kdts.Complete();
            }

            // 非SQLServer数据库抽样方式取统计信息
            if (m_Context.DatabaseType != DatabaseType.MS_SQL_Server)
            {
                using (KDTransactionScope kdts = new KDTransactionScope(TransactionScopeOption.Suppress))
                {
                    DBUtils.Execute(m_Context, CommonFunction.GetAnalizeTableStat(tempTable));
                    kdts.Complete();
                }
            }

            return tempTable;
        }
        /// <summary>
        /// 根据数据库不同创建临时表
        /// 1、组装表结构
        /// 2、执行创建表语句
        /// 3、返回创建后的表临时名
        /// 开放给子类修改 
        /// </summary>
        /// <returns>创建的表名</returns>
        protected virtual string BuildTempTableName()
        {
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            // The service supplies only a name; the CREATE TABLE below actually creates the table.
            string tempTable = dbService.CreateTemporaryTableName(m_Context);
            // An INSERT with a column list matches values to columns by position. BuildInsertSql
            // prepends literals for the first three columns, and the query must supply the rest in
            // the order of BuildInsertSqlModel's list. FMATERIALID and FSTOCKORGID allow NULL; the
            // other columns default to '' or 0.
            string strSql = string.Format(@"CREATE TABLE {0} (
FTRANID VARCHAR(36) NOT NULL DEFAULT '',
FFORMID VARCHAR(36) NOT NULL DEFAULT '',
FSTOCKFLAGKEY VARCHAR(36) NOT NULL DEFAULT '',
FBILLNO VARCHAR(255) NOT NULL DEFAULT '',
FBILLID INT NOT NULL DEFAULT 0,
FENTRYID INT NOT NULL DEFAULT 0,
FENTRYSEQ INT NOT NULL DEFAULT 0,
FMATERIALID INT NULL,
FSTOCKORGID INT NULL
)", tempTable);
            List<string> sqlCreateTable = new List<string>();
            sqlCreateTable.Add(strSql);
            // Suppress keeps the CREATE TABLE out of any surrounding transaction so the table
            // exists independently of it.
            using (KDTransactionScope kdts = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                DBUtils.ExecuteBatch(m_Context, sqlCreateTable, sqlCreateTable.Count);
                kdts.Complete();
            }
            return tempTable;
        }

        /// <summary>
        /// 取临时表的索引语句
        /// </summary>
        /// <param name="strTableName"></param>
        /// <returns></returns>
        protected virtual List<string> GetTempTableIndexSqls(string strTableName)
        {
            List<string> lstSql = new List<string>();
            // Taking 22 characters of a fresh Guid in "N" format gives each call its own index
            // name. "IDX_EID" plus 22 characters makes a 29-character name.
            string strIndexTimeKey = Guid.NewGuid().ToString("N").Substring(0, 22);
            lstSql.Add(string.Format(" CREATE INDEX IDX_EID{0} ON {1} (FENTRYID) ", strIndexTimeKey, strTableName));
            return lstSql;
        }

        /// <summary>
        /// 读入配置文件并根据需要排除的单据列表合并取出的结果
        /// </summary>
        /// <param name="excludeFormIds">需要排除的单据ID列表</param>
        /// <returns>res：读取并过滤之后的元数据对象列表</returns>
        private List<UpdateStockSetting> ReadAndMargeSetting(List<string> excludeFormIds)
        {
            // 取存货配置控制表
            List<UpdateStockSetting> setting = ReadAllSetting(m_Context);
            // lstFilterSetting holds settings that pass exclusion and operator checks. lstRes
            // holds those left after removing duplicates.
            List<UpdateStockSetting> lstFilterSetting = new List<UpdateStockSetting>();
            List<UpdateStockSetting> lstRes = new List<UpdateStockSetting>();
            foreach (UpdateStockSetting s in setting)
            {

                // Settings for excluded forms are dropped here. A null exclusion list excludes
                // nothing.
                if (excludeFormIds != null && excludeFormIds.Contains(s.FormId))
                {
                    continue;
                }

                // Only settings triggered by Audit or Save, compared case-insensitively, are kept.
                // Settings for other operators are not used to build queries.
                if (s.Operator.EqualsIgnoreCase("Audit") || s.Operator.EqualsIgnoreCase("Save"))
                {
                    lstFilterSetting.Add(s);
                }
            }

            foreach (UpdateStockSetting setting2 in lstFilterSetting)
            {
                if (excludeFormIds != null && excludeFormIds.Contains(setting2.FormId))
                {
                    continue;
                }
                // Keeps the first setting for each combination of form id and field settings. A
                // later setting that SettingIsSame reports as equal adds nothing, so the same
                // entries are not inserted twice.
                UpdateStockSetting mutilSetting = lstRes.FirstOrDefault(item => SettingIsSame(item, setting2));
                if (mutilSetting == null)
                {
                    lstRes.Add(setting2);
                }
            }
            return lstRes;
        }

        /// <summary>
        /// 读取所有存货配置
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>UpdateStockSetting</returns>
        private List<UpdateStockSetting> ReadAllSetting(Context ctx)
        {
            List<UpdateStockSetting> lstUpdateStock = new List<UpdateStockSetting>();
            // Only setting rows whose FFORMID exists in T_META_OBJECTTYPE are selected, so
            // settings pointing at unknown forms are never loaded.
            string selectSql =
                string.Format(
                    "SELECT FID FROM {0} WHERE FFORMID IN (SELECT FID FROM T_META_OBJECTTYPE)",
                    "T_BAS_UPDATESTOCKSETTING");
            // The query returns ids only. ExecuteObjectsById then loads the full setting objects
            // for those ids using UpdateStockSetting.DynamicType.
            IEnumerable objList =
                DBUtils.ExecuteObjectsById(ctx, selectSql, UpdateStockSetting.DynamicType);
            foreach (DynamicObject dObj in objList)
            {
                lstUpdateStock.Add(new UpdateStockSetting(dObj));
            }
            return lstUpdateStock;
        }

        /// <summary>
        /// 判断配置是否相同
        /// </summary>
        /// <param name="obj1">UpdateStockSetting</param>
        /// <param name="obj2">UpdateStockSetting</param>
        /// <returns>bool类型</returns>
        private bool SettingIsSame(UpdateStockSetting obj1, UpdateStockSetting obj2)
        {
            // Form ids are compared case-insensitively. The rest of the comparison is left to
            // FieldSettingEquals on the setting class.
            return obj1.FormId.EqualsIgnoreCase(obj2.FormId) && obj1.FieldSettingEquals(obj2);
        }

        /// <summary>
        /// 预加载FormMetaData
        /// </summary>
        /// <param name="formIdList">formIds</param>
        /// <returns>单据标识与元数据的字典</returns>
        private Dictionary<string, FormMetadata> LoadFormMetaDataList(IEnumerable<string> formIdList)
        {
            IMetaDataService service = ServiceHelper.GetService<IMetaDataService>();
            FormMetadata formMetadata = null;

            Dictionary<string, FormMetadata> dicRes = new Dictionary<string, FormMetadata>();
            string[] formIds = formIdList.ToArray();
            for (int i = 0; i < formIds.Length; i++)
            {
                // The dictionary key uses the form id exactly as stored, so ids differing only in
                // case are loaded separately.
                if (!dicRes.ContainsKey(formIds[i]))
                {
                    formMetadata = (FormMetadata)service.Load(m_Context, formIds[i], true);
                    if (formMetadata != null && !dicRes.ContainsKey(formIds[i]))
                    {
                        // Forms whose metadata loads as null get no entry, which makes
                        // BuildStockBillData skip their settings.
                        dicRes.Add(formIds[i], formMetadata);
                    }
                }
            }
            return dicRes;
        }

        /// <summary>
        /// 生成取存货数据的Sql语句
        /// </summary>
        /// <param name="tranId">导出时生成的唯一ID</param>
        /// <param name="info">业务影响分析对象</param>
        /// <param name="setting">更新设置</param>
        /// <param name="tempTable"></param>
        /// <param name="commonFilter"></param>
        /// <returns>取存货数据的Sql语句</returns>
        private List<SqlObject> BuildStockBillDataSql(string tranId, BusinessInfo info, UpdateStockSetting setting, string tempTable, string commonFilter)
        {
            List<SqlObject> lstSql = new List<SqlObject>();
            SqlObject sqlObj = null;
            // This empty parameter list is shared by every SqlObject below. All values are written
            // into the SQL text itself.
            List<SqlParam> lstSqlParams = new List<SqlParam>();
            string strSqlForQuery = string.Empty;
            // 需要替换的字段
            Dictionary<string, string> dctSelectedFieldAs = new Dictionary<string, string>();
            // 需要获取的字段
            List<string> lstSelectedField = new List<string>();
            // 拼接插入的字段附加条件
            StringBuilder sbInsertSql = new StringBuilder();
            // 第一步：拼出插入数据的Sql语句
            AddBillRelateField(info, setting, dctSelectedFieldAs, lstSelectedField, sbInsertSql);
            // Only the INSERT INTO … (columns) head is built here; BuildInsertSql later joins it
            // to each window's SELECT.
            string strInsertSqlModel = BuildInsertSqlModel(info, tranId, setting, tempTable);
            //// 第二步 拼出查询数据的Sql语句
            StringBuilder sbFilter = new StringBuilder();
            Field field = info.GetField(setting.UpdateFlagFieldKey);

            Field materialField = info.GetField(setting.MaterialIdFieldKey);     // 物料
            // When the form has a form-id column, rows are limited to those whose column equals
            // this setting's FormId.
            string formIdName = info.GetForm().FormIdFieldName;
            if (!string.IsNullOrWhiteSpace(formIdName))
            {
                // " AND " is added only when a condition is already present, so the first
                // condition has no leading connector.
                sbFilter.AppendFormat(sbFilter.Length > 0 ? " AND " : "");
                sbFilter.AppendFormat(" {0} = '{1}'", formIdName, setting.FormId);
            }

            // The cancel-status and document-status conditions are each added only when the
            // setting's key resolves to a field. They compare the field's column name with the
            // literal values shown.
            field = info.GetField(setting.CancelStatusFieldKey);
            if (field != null)
            {
                sbFilter.AppendFormat(sbFilter.Length > 0 ? " AND " : "");
                sbFilter.AppendFormat(@" {0} = 'A'", field.FieldName);
            }

            field = info.GetField(setting.DocumentStatusFieldKey);
            if (field != null)
            {
                sbFilter.AppendFormat(sbFilter.Length > 0 ? " AND " : "");
                sbFilter.AppendFormat(@" {0} <> 'Z'", field.FieldName);
            }

            // " 1= 1 " stands in when no condition was built, so the " AND (...)" parts appended
            // later still form valid SQL.
            string filter = " 1= 1 ";
            // Placeholders in the company filter are replaced with this setting's field keys
            // before the filter is combined.
            commonFilter = RegexCommonFilter(info, setting, commonFilter);
            if (sbFilter.Length > 0)
            {
                filter = sbFilter.ToString();
            }

            if (!string.IsNullOrWhiteSpace(commonFilter))
            {
                filter = filter + " AND (" + commonFilter + " ) ";

            }

            //-----------按收料更新库存标志取数------------------
            if ("STK_InStock".EqualsIgnoreCase(setting.FormId) ||
                "PUR_MRB".EqualsIgnoreCase(setting.FormId))
            {
                // For STK_InStock and PUR_MRB, when the update flag is FReceiveStockFlag (compared
                // case-insensitively), only rows with FRECEIVESTOCKFLAG = '1' are taken.
                if ("FReceiveStockFlag".EqualsIgnoreCase(setting.UpdateFlagFieldKey))
                {
                    filter += " AND FRECEIVESTOCKFLAG = '1' ";
                }
            }
            //-------------只取退料类型为StockReMat的--------
            if ("STK_OEMInStockRETURN".EqualsIgnoreCase(setting.FormId))
            {
                // STK_OEMInStockRETURN rows are limited to return type StockReMat.
                filter += " AND FRETURNTYPE='StockReMat' ";
            }

            // A setting's own filter expression is translated into a WHERE clause by
            // ExpressionParser and ANDed in. PUR_ReceiveBill is the only form whose setting filter
            // is left out.
            if (!string.IsNullOrWhiteSpace(setting.Filter) &&
                "PUR_ReceiveBill".EqualsIgnoreCase(setting.FormId) == false)
            {
                ExpressionParser ep = new ExpressionParser();
                string strWhere = ep.ParseExpression(m_Context, info, setting.Filter);
                filter += string.Format(" AND  {0} ", strWhere);
            }

            // The same entity table list and selected fields serve every window; only the filter
            // differs per window.
            List<EntityTable> lstEntry = SelectFromTable(info, setting);
            // 准备条件
            QueryInfo queryInfo = info.GetQueryInfo();
            string tCondition = "";
            foreach (OrgDate v in m_StockOrgDates)
            {
                // A window is skipped unless its end day is after its begin day; times are
                // ignored. For example, begin and end on the same day produce no statement for
                // that window.
                if (v.EndDate.Date <= v.BeginDate.Date)
                {
                    continue;
                }
                // sbFilter is reused from the setting-level conditions above and cleared so each
                // window starts with only its own conditions.
                sbFilter.Clear();
                // 期初数据不用检查日期
                field = info.GetField(setting.BusinessDateFieldKey);
                // Rows are kept when the business date is on or after midnight of begin day + 1
                // and before midnight of end day + 1. For begin day 10 and end day 20 of a month,
                // that covers days 11 through 20 inclusive. STK_INVINIT is exempt from the date
                // check.
                if (field != null && setting.FormId.ToUpperInvariant() != "STK_INVINIT")
                {
                    sbFilter.AppendFormat(" AND  ({0} >= {1} AND {0} < {2}) ", field.Key, GetDateFormat(v.BeginDate.Date.AddDays(1)), GetDateFormat(v.EndDate.Date.AddDays(1)));
                }

                // The organization condition is added only for a positive OrgId and when the
                // setting names a stock-organization field.
                if (v.OrgId > 0)
                {
                    field = info.GetField(setting.StockOrgIdFieldKey);
                    if (field != null)
                    {
                        sbFilter.AppendFormat(" AND  {0}={1} ", field.Key, v.OrgId);
                    }
                }

                // Warehouse ids are written into an IN list as plain numbers. An empty StockId
                // list adds no warehouse restriction.
                if (v.StockId.Count > 0)
                {
                    field = info.GetField(setting.StockIdFieldKey);
                    if (field != null)
                    {
                        sbFilter.AppendFormat(" AND  {0} in ({1}) ", field.Key, string.Join(",", v.StockId.ToArray()));
                    }
                }

                // Each window condition starts with " AND  ", and ToString(4, …) drops the leading
                // " AND". For example, " AND  (d>=x) " becomes "  (d>=x) AND ( filter )". With no
                // window conditions, the setting filter is used alone.
                tCondition = sbFilter.Length < 1 ? filter : sbFilter.ToString(4, sbFilter.Length - 4) + " AND ( " + filter + " )";
                // The per-organization hook gets the same placeholder substitution and is ANDed
                // after the window condition.
                string orgFilter = GetFilterByOrg(v);
                if (!string.IsNullOrWhiteSpace(orgFilter))
                {
                    orgFilter = RegexCommonFilter(info, setting, orgFilter);
                    tCondition = tCondition.Length < 1 ? orgFilter : tCondition + " AND ( " + orgFilter + " )";
                }

                // Selected fields and entity tables are the same for every window; only
                // FilterClauseWihtKey changes.
                SqlBuilderParameter buildParamter = new SqlBuilderParameter()
                {
                    SelectedFieldKeys = lstSelectedField,
                    SelectEntityTables = lstEntry,
                    FilterClauseWihtKey = tCondition
                };

                // 调用定制完成后的Sql语句生成类 目的是重写GetOutfixUnion方法
                SCMDynamicSqlBuilder sb = new SCMDynamicSqlBuilder(m_Context, queryInfo, buildParamter, dctSelectedFieldAs);
                // The builder produces the SELECT for this window, with columns aliased through
                // dctSelectedFieldAs.
                strSqlForQuery = sb.BuildSqlForQuery();
                // Turns the SELECT into INSERT INTO the temporary table with the three identifying
                // literals added to its select list.
                strSqlForQuery = BuildInsertSql(info, tranId, setting, strSqlForQuery, strInsertSqlModel);
                sqlObj = new SqlObject(strSqlForQuery, lstSqlParams);
                // One statement per window that passed the date check, so a setting yields as many
                // statements as there are valid windows.
                lstSql.Add(sqlObj);
            }

            return lstSql;
        }

        /// <summary>
        /// 开放子类, 可以修改insert语句以适应扩展
        /// </summary>
        /// <param name="info">业务信息</param>
        /// <param name="tranId">导出时生成的唯一ID</param>
        /// <param name="setting">单据设置的内容</param>
        /// <param name="querySql">查询语句</param>
        /// <param name="insertModelSql">插入临时表语句部分</param>
        /// <returns>增加的insert语句</returns>
        protected virtual string BuildInsertSql(BusinessInfo info, string tranId, UpdateStockSetting setting, string querySql, string insertModelSql)
        {
            int insertPos = 0;
            // Uses the first SELECT keyword found, case-insensitively, which is expected to open
            // the query text.
            insertPos = querySql.IndexOf("SELECT", StringComparison.InvariantCultureIgnoreCase);
            // Only tranId has its single quotes doubled. FormId and UpdateFlagFieldKey are written
            // into the literals unchanged.
            string strInsertFieldSql = string.Format(@" '{0}' AS FTRANID, '{1}' AS FFORMID,'{2}' AS FSTOCKFLAGKEY,  ",
                (tranId ?? string.Empty).Replace("'", "''"),
                setting.FormId,
                setting.UpdateFlagFieldKey);
            // The offset of 7 skips "SELECT" plus the one character after it. For example, "SELECT
            // t0.FBILLNO" becomes "SELECT  'id' AS FTRANID, … ,  t0.FBILLNO", so the literals fill
            // the first three columns.
            querySql = querySql.Insert(insertPos + 7, strInsertFieldSql);
            // The INSERT head is placed at the front, giving "INSERT INTO tmp (…) SELECT …".
            querySql = querySql.Insert(0, insertModelSql);
            return querySql;
        }

        /// <summary>
        /// 生成插入临时表的语句模型
        /// </summary>
        /// <param name="info">业务影响分析对象</param>
        /// <param name="tranId">导出时生成的唯一ID</param>
        /// <param name="setting">更新设置</param>
        /// <param name="tempTable">临时表名称</param>
        /// <returns>插入临时表的语句</returns>
        protected virtual string BuildInsertSqlModel(BusinessInfo info, string tranId, UpdateStockSetting setting, string tempTable)
        {
            // An override must keep this column list in the same order as the select list, since
            // values are matched to columns by position.
            return string.Format("INSERT INTO {0} (FTRANID,FFORMID,FSTOCKFLAGKEY,FBILLNO,FBILLID,FENTRYID,FENTRYSEQ,FMATERIALID,FSTOCKORGID)", tempTable);
        }

        /// <summary>
        /// 取出表格查询所需要的字段内容
        /// 1.0需要重写SELECT语句的字段
        /// 2.0需要执行SELECT语句的字段
        /// </summary>
        /// <returns>取出表格查询所需要的字段内容</returns>
        protected virtual List<KeyValuePair<string, string>> GetNeedSelectFieldSetKeys()
        {
            // Each pair maps a generic field name, optionally followed by ".subkey", to a
            // temporary-table column. AddNeedFieldEx resolves it against the setting. Null adds no
            // extra columns.
            return null;
        }

        /// <summary>
        /// 拼接临时表字段以及查询取数的字段 1.2
        /// 需要取值的字段类型:
        /// 1. 基本内容 以及 关联单据 
        /// 2. 配置所需内容
        /// </summary>
        /// <param name="info">影响因子信息</param>
        /// <param name="setting">单据设置的内容</param>
        /// <param name="dctSelectedFieldAs">需要取值的字段集合</param>
        /// <param name="selectedField">需要取值的字段</param>
        /// <param name="sbInsertSql">插入insert语句</param>
        private void AddBillRelateField(BusinessInfo info, UpdateStockSetting setting,
            Dictionary<string, string> dctSelectedFieldAs, List<string> selectedField, StringBuilder sbInsertSql)
        {
            // 1. 基本内容 以及 关联单据 
            // 单据编号
            Field field = info.GetBillNoField();
            // The bill number is mapped only when the form has a bill-number field.
            if (field != null)
            {
                // Each AddSetExistsField call appends one selected field. The order of the calls
                // here becomes the column order after the three prepended literals.
                AddSetExistsField(field.Key, "FBILLNO", sbInsertSql, selectedField, dctSelectedFieldAs);
            }
            // 内码
            AddSetExistsField(info.GetForm().PkFieldName, "FBILLID", sbInsertSql, selectedField, dctSelectedFieldAs);

            // 单据体内码
            Entity entry = info.GetField(setting.UpdateFlagFieldKey).Entity;
            // FENTRYID and FENTRYSEQ come from the entry that holds the update-flag field, using
            // the keys entry key + "_" + primary-key name and entry key + "_" + sequence key.
            AddSetExistsField(entry.Key + "_" + entry.EntryPkFieldName, "FENTRYID", sbInsertSql, selectedField, dctSelectedFieldAs);
            // 顺序号
            AddSetExistsField(entry.Key + "_" + entry.SeqFieldKey, "FENTRYSEQ", sbInsertSql, selectedField, dctSelectedFieldAs);

            // 2. 配置所需的 
            // 物料内码
            AddSetExistsField(setting.MaterialIdFieldKey, "FMATERIALID", sbInsertSql, selectedField, dctSelectedFieldAs);
            //存货核算组织
            AddSetExistsField(setting.StockOrgIdFieldKey, "FSTOCKORGID", sbInsertSql, selectedField, dctSelectedFieldAs);

            // Extra fields requested by a subclass are appended after the fixed ones, in the
            // hook's list order.
            List<KeyValuePair<string, string>> lstNeedField = GetNeedSelectFieldSetKeys();
            if (lstNeedField != null)
            {
                foreach (KeyValuePair<string, string> needField in lstNeedField)
                {
                    AddNeedFieldEx(info, setting, dctSelectedFieldAs, selectedField, sbInsertSql, needField);
                }

            }
        }

        /// <summary>
        /// 加入需要的字段
        /// </summary>
        /// <param name="info">影响因子信息</param>
        /// <param name="setting">单据设置的内容</param>
        /// <param name="dctSelectedFieldAs">需要取值的字段集合</param>
        /// <param name="selectedField">需要取值的字段</param>
        /// <param name="sbInsertSql">插入insert语句</param>
        /// <param name="field">字段</param>
        private void AddNeedFieldEx(BusinessInfo info, UpdateStockSetting setting, Dictionary<string, string> dctSelectedFieldAs,
           List<string> selectedField, StringBuilder sbInsertSql, KeyValuePair<string, string> field)
        {
            // A pair with a blank name or blank column is ignored.
            if (string.IsNullOrWhiteSpace(field.Key) || string.IsNullOrWhiteSpace(field.Value))
            {
                return;
            }
            // 先处理的是实体Key or 字段Key
            string newKey = field.Key;
            int index = 0;
            // Only the part before the first dot picks the switch case. For "FSTOCKID.FNumber" the
            // case is FSTOCKID.
            if (newKey.Contains('.'))
            {
                // 分割得到 实体Key or 字段Key
                index = newKey.IndexOf('.');
                newKey = newKey.Substring(0, index);
            }
            string fieldSetKey = "";
            // Maps a generic name to the key this setting actually uses. Cases that Replace keep
            // the dotted suffix: with a StockIdFieldKey of "FStockId2", "FSTOCKID.FNumber" becomes
            // "FStockId2.FNumber". Cases assigned the bare setting key drop any suffix.
            switch (newKey.ToUpper())
            {
                case "FMATERIALID":
                    // Bare FMATERIALID and FSTOCKORGID are skipped because AddBillRelateField
                    // already selected those keys. Mapping one again would add a duplicate
                    // dictionary key.
                    if (field.Key.Contains('.'))
                    {
                        // 存在点 物料属性id.id
                        fieldSetKey = field.Key.Replace(newKey, setting.MaterialIdFieldKey);
                    }
                    break;
                case "FSTOCKORGID":
                    if (field.Key.Contains('.'))
                    {
                        // 存在点 库存组织属性id.id
                        fieldSetKey = field.Key.Replace(newKey, setting.StockOrgIdFieldKey);
                    }
                    break;
                case "FOWNERTYPEID":
                    // 货主类型
                    fieldSetKey = setting.OwnerTypeIdFieldKey;
                    break;
                case "FOWNERID":
                    // 货主
                    fieldSetKey = field.Key.Replace(newKey, setting.OwnerIdFieldKey);
                    break;
                case "FKEEPERTYPEID":
                    // 保管者类型
                    fieldSetKey = setting.KeeperTypeIdFieldKey;
                    break;
                case "FKEEPERID":
                    // 保管者
                    fieldSetKey = field.Key.Replace(newKey, setting.KeeperIdFieldKey);
                    break;
                case "FAUXPROPID":
                    // 辅助属性ID
                    fieldSetKey = setting.AuxPropertyIdFieldKey;
                    break;
                case "FSTOCKID":
                    // 仓库ID
                    fieldSetKey = field.Key.Replace(newKey, setting.StockIdFieldKey);
                    break;
                case "FSTOCKPLACEID":
                    // 仓位ID
                    fieldSetKey = setting.StockPlaceIdFieldKey;
                    break;
                case "FSTOCKSTATUSID":
                    // 库存状态ID
                    fieldSetKey = field.Key.Replace(newKey, setting.StockStatusIdFieldKey);
                    break;
                case "FLOT":
                    // 批次号
                    fieldSetKey = field.Key.Replace(newKey, setting.LotFieldKey);
                    break;
                case "FPRODUCTDATE":
                    // 生产日期
                    fieldSetKey = setting.ProductDateFieldKey;
                    break;
                case "FVALIDATETO":
                    // 有效期至
                    fieldSetKey = setting.ValidateToFieldKey;
                    break;
                case "FPROJECTNO":
                    // 项目号
                    fieldSetKey = setting.ProjectNoFieldKey;
                    break;
                case "FMTONO":
                    // 计划跟踪号
                    fieldSetKey = setting.MtoNoFieldKey;
                    break;
                case "FBASEUNITID":
                    // 基本计量单位
                    fieldSetKey = field.Key.Replace(newKey, setting.BaseUnitIdFieldKey);
                    break;
                case "FSECUNITID":
                    // 辅助计量单位
                    fieldSetKey = field.Key.Replace(newKey, setting.SecUnitIdFieldKey);
                    break;
                case "FDATE":
                    // 业务日期
                    fieldSetKey = setting.BusinessDateFieldKey;
                    break;
                case "FDOCUMENTSTATUS":
                    // 单据状态 
                    fieldSetKey = setting.DocumentStatusFieldKey;
                    break;
                case "FCANCELSTATUS":
                    // 作废状态
                    fieldSetKey = setting.CancelStatusFieldKey;
                    break;
                case "FSTOCKFLAG":
                    // 参与存货核算更新的标志字段标识
                    fieldSetKey = setting.UpdateFlagFieldKey;
                    break;
            }

            // Unknown names, and setting keys that are blank for this form, add nothing.
            if (!string.IsNullOrWhiteSpace(fieldSetKey))
            {
                AddSetExistsField(fieldSetKey, field.Value, sbInsertSql, selectedField, dctSelectedFieldAs);
            }
        }

        /// <summary>
        /// 判断字段是否存在
        /// </summary>
        /// <param name="setFieldKey">key</param>
        /// <param name="tmpFieldName">别名</param>
        /// <param name="sbInsertSql">插入的sql语句</param>
        /// <param name="selectedField">查询出形成的字段</param>
        /// <param name="dctSelectedFieldAs">形成的字段的关系</param>
        private static void AddSetExistsField(string setFieldKey, string tmpFieldName, StringBuilder sbInsertSql, List<string> selectedField,
            Dictionary<string, string> dctSelectedFieldAs)
        {
            // Blank keys are skipped, so optional setting fields that a form does not define drop
            // out of the select list.
            if (!string.IsNullOrWhiteSpace(setFieldKey))
            {
                sbInsertSql.Append(",");
                sbInsertSql.AppendLine(tmpFieldName);
                selectedField.Add(setFieldKey);
                // Dictionary.Add throws on a key mapped twice, which GetStockBillErrorData turns
                // into an empty result. Each field key can therefore be selected only once per
                // statement.
                dctSelectedFieldAs.Add(setFieldKey, tmpFieldName);
            }
        }

        /// <summary>
        /// 查询语句中Select语句所需要的表
        /// </summary>
        /// <param name="info">业务影响分析对象</param>
        /// <param name="setting">更新设置</param>
        /// <returns>生成的语句</returns>
        private List<EntityTable> SelectFromTable(BusinessInfo info, UpdateStockSetting setting)
        {
            // 如果是单据体  SELECT TABLE Entity                
            List<string> listEntry = new List<string>();
            // Collects the entities that hold the setting's key fields. Each entity is listed
            // once; unset or unresolved keys add nothing.
            AddEntry(listEntry, info, setting.BaseUnitIdFieldKey);
            AddEntry(listEntry, info, setting.BusinessDateFieldKey);
            AddEntry(listEntry, info, setting.CancelStatusFieldKey);
            AddEntry(listEntry, info, setting.DocumentStatusFieldKey);
            AddEntry(listEntry, info, setting.MaterialIdFieldKey);
            AddEntry(listEntry, info, setting.SecUnitIdFieldKey);
            AddEntry(listEntry, info, setting.StockOrgIdFieldKey);
            AddEntry(listEntry, info, setting.UpdateFlagFieldKey);
            // 按照设置的实体Key添加单据体表名
            QueryInfo queryInfo = new QueryInfo(info);
            // Keeps only those entity tables of the form's query whose key matches a collected
            // entity, compared case-insensitively. This limits the query to the entities the
            // setting uses.
            return queryInfo.EntityTables.Where(p =>
                !string.IsNullOrWhiteSpace(listEntry.FirstOrDefault(e => e.EqualsIgnoreCase(p.Key)))
                ).ToList();
        }

        /// <summary>
        /// 添加坐标内容
        /// </summary>
        /// <param name="listEntry">表名</param>
        /// <param name="info">字段信息</param>
        /// <param name="settingKey">设置Key</param>
        private void AddEntry(List<string> listEntry, BusinessInfo info, string settingKey)
        {
            if (string.IsNullOrWhiteSpace(settingKey))
            {
                return;
            }
            // SelectEntity returns an empty string for a key that does not resolve to a field, so
            // such keys add no table.
            string key = SelectEntity(info, settingKey);
            if (!string.IsNullOrWhiteSpace(key) && !listEntry.Contains(key))
            {
                listEntry.Add(key);
            }
        }

        /// <summary>
        /// 判定Key相当对应的单据体
        /// </summary>
        /// <param name="info">字段信息</param>
        /// <param name="fieldKey">字段Key</param>
        /// <returns>entity表名</returns>
        private string SelectEntity(BusinessInfo info, string fieldKey)
        {
            // Returns the key of the entity owning the field, or an empty string when the key is
            // blank or unknown.
            string res = string.Empty;
            if (!string.IsNullOrWhiteSpace(fieldKey))
            {
                Field field = info.GetField(fieldKey);
                if (field != null)
                {
                    res = field.Entity.Key;
                }
            }
            return res;
        }

        /// <summary>
        /// 替换CommonFilter中的SETTING信息
        /// </summary>
        /// <param name="info">影响因子</param>
        /// <param name="setting">配置</param>
        /// <param name="commonFilter">通用配置</param>
        /// <returns>Filter条件</returns>
        private string RegexCommonFilter(BusinessInfo info, UpdateStockSetting setting, string commonFilter)
        {
            // Each literal SETTING[...] token is replaced with the matching setting key. For
            // example, "SETTING[FOWNERID] > 0" with OwnerIdFieldKey "FOwnerId" becomes "FOwnerId >
            // 0". A null setting key removes the token, and tokens not listed here stay unchanged.
            string strRegexCommonFilter = commonFilter.Replace(@"SETTING[FDOCUMENTSTATUS]", setting.DocumentStatusFieldKey);
            strRegexCommonFilter = strRegexCommonFilter.Replace(@"SETTING[FOWNERTYPEID]", setting.OwnerTypeIdFieldKey);
            strRegexCommonFilter = strRegexCommonFilter.Replace(@"SETTING[FOWNERID]", setting.OwnerIdFieldKey);
            strRegexCommonFilter = strRegexCommonFilter.Replace(@"SETTING[FSTOCKORGID]", setting.StockOrgIdFieldKey);
            // 物料
            strRegexCommonFilter = strRegexCommonFilter.Replace(@"SETTING[FMATERIALID]", setting.MaterialIdFieldKey);
            strRegexCommonFilter = strRegexCommonFilter.Replace(@"SETTING[FSTOCKID]", setting.StockIdFieldKey);
            strRegexCommonFilter = strRegexCommonFilter.Replace(@"SETTING[FUPDATEFLAG]", setting.UpdateFlagFieldKey);
            strRegexCommonFilter = strRegexCommonFilter.Replace(@"SETTING[FBASEUNITID]", setting.BaseUnitIdFieldKey);
            strRegexCommonFilter = strRegexCommonFilter.Replace(@"SETTING[FSECUNITID]", setting.SecUnitIdFieldKey);
            return strRegexCommonFilter;
        }

        /// <summary>
        /// 日期格式化
        /// </summary>
        /// <param name="dt">日期</param>
        /// <returns>格式化的日期</returns>
        private string GetDateFormat(DateTime dt)
        {
            // On Oracle, the text in one fixed pattern is wrapped in to_date with the matching mask.
            // Other databases receive the same text as a quoted literal.
            return m_Context.DatabaseType == DatabaseType.Oracle ? string.Format(@"to_date('{0}','yyyy-mm-dd hh24:mi:ss')", dt.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)) : string.Format("'{0}'", dt.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
        }
        #endregion
    }
}
