/*
 * Runs a system report service by passing each report step to overridable hooks. Their base
 * versions forward to InvokePluginMethod, which here always returns null, so callers get empty
 * defaults or null. SetContext must run first: once only, it builds the ReportProperty and the
 * field analyzers, then calls Initialize. GetData and GetListAndReportData then either read data
 * straight from the plugin or take the virtual-mode path. That path creates or reuses one
 * temporary table per list position, indexes it, collects headers and group summaries, and caches
 * the table name. Later summary and precision queries read the same cached table lists through
 * CurrentListPosition, so they must follow a data call on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report.PivotReport;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Text;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Linq;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Interaction;

namespace Kingdee.BOS.Core.Report.PlugIn
{
    public abstract class AbstractSysReportServicePlugIn : IMoveReportServicePlugIn, ITreeReportServicePlugIn, ISysReportServicePlugIn
    {
        /// <summary>
        /// 临时表前缀，
        /// </summary>
        protected const string TEMPTABLEPREFIX = "rpt";
        /// <summary>
        /// Template for a row-number column, where {0} takes the ORDER BY expression.
        /// CreateTempTable rewrites this field so that the alias is the current IdentityFieldName
        /// instead of a fixed name.
        /// </summary>
        public string KSQL_SEQ = " ROW_NUMBER() OVER(ORDER BY {0} ) FIDENTITYID ";
        /// <summary>
        /// 创建临时表索引的语句
        /// </summary>
        private string _Clusteredindex = "IF Exists(SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = ucase('{1}'))  CREATE  INDEX IDX_{0} ON {1}({2}) ";
        /// <summary>
        /// True by default, so CreateTempTable lets BuilderReportSqlAndTempTable create the table
        /// itself. When false, the class assembles one SELECT ... INTO statement from
        /// BuilderSelectFieldSQL, BuidlerTempTableSQL and BuilderFromWhereSQL.
        /// </summary>
        protected bool IsCreateTempTableByPlugin = true;//标识是否为插件创建临时表
        /// <summary>
        /// Maps a field metadata type to its analyzer object. InitFieldAnalyzePolicies fills it
        /// during SetContext and replaces this initial empty dictionary.
        /// </summary>
        protected Dictionary<Type, object> ListFieldAnalyzePolicies = new Dictionary<Type, object>();
        //一个初始化的标识：
        //为了保证SetContext方法里面的参数只被初始化一次
        private bool Initialized;

        /// <summary>
        /// 当前行group Code
        /// </summary>
        public string CurrentGroupID { get; private set; }

        /// <summary>
        /// Summary fields assigned through SummarySpecialFields. When this is null or empty, the
        /// getter falls back to fields read from BusinessInfo and stores those here.
        /// </summary>
        private List<SummaryField> _summarySpecialFields;
        public ReportProperty ReportProperty { get; set; }

        public DynamicHeader DynamicHeader { get;private set; }

        public ReportHeader ReportHeader { get; set; }

        /// <summary>
        /// 动态表头-模板显示特殊使用
        /// </summary>
        public ReportHeader ReportHeaderForDesigner { get; set; }

        public ReportTitles ReportTitles { get; set; }
        public Dictionary<string, string> DctSpecialTempSumTable { get; set; }
        /// <summary>
        /// Reading never hands back an empty stored list as it is: GetIDEMetaSummaryFields
        /// substitutes DecimalField entries whose SummaryType is above zero. Assigning an empty
        /// list therefore still yields the metadata-defined summary columns.
        /// </summary>
        public List<SummaryField> SummarySpecialFields
        {
            get { return GetIDEMetaSummaryFields(); }
            private set { _summarySpecialFields = value; }
        }

        /// <summary>
        /// Exposes the index statement template. Its placeholders are {0} an index-name suffix, {1}
        /// the table name and {2} the column. The CREATE INDEX runs only if KSQL_USERTABLES lists
        /// the upper-cased table name.
        /// </summary>
        protected string Clusteredindex
        {
            get { return _Clusteredindex; }
        }

        /// <summary>
        /// Slot index that summary and precision queries use to pick a table from TempTableNameList
        /// or ExportTempTableList. GetData resets it to 0, and GetListAndReportData sets it to the
        /// requested page position.
        /// </summary>
        public int CurrentListPosition { get; private set; }

        /// <summary>
        /// Condition rows of a move report, keyed by zero-based row index. It is filled once from
        /// GetList and reused for later pages, and its count also sizes the temp table lists.
        /// </summary>
        public Dictionary<int, DataRow> CacheDataList { get; set; }

        /// <summary>
        /// Per-position cache of table name, header and titles, so that going back to a page of a
        /// move report skips rebuilding its temporary table.
        /// </summary>
        public Dictionary<int, MoveRptCurrentInfo> CacheMapTempTableNameList { get; set; }

        /// <summary>
        /// Table name per list position for normal viewing. Slots start as null or empty and are
        /// filled by CreateTempTable.
        /// </summary>
        public List<string> TempTableNameList { get; set; }

        /// <summary>
        /// Export counterpart of TempTableNameList, used when filter.IsMoveRptExport is set, so
        /// exported tables never overwrite the viewing cache.
        /// </summary>
        public List<string> ExportTempTableList { get; set; }

        private Context _ctx;
        protected Dictionary<string, IBusinessMetadata> MetadataList;

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the stored context is returned in two cases:
        /// UserParamDisableQueryDb is set, or a ReportProperty exists with DisabledQueryContext
        /// set. In every other case, including a null ReportProperty, queries go through
        /// GetQueryDBContext.
        /// </summary>
        public Context Context
        {
            get
            {
                if (this.ReportProperty != null && this.ReportProperty.DisabledQueryContext || UserParamDisableQueryDb)
                {
                    return _ctx;
                }
                return _ctx.GetQueryDBContext();
            }
            set { _ctx = value; }
        }
        /// <summary>
        /// Columns of the last returned data table, recorded by SetColumns.
        /// BuildSqlForSummaryDecimal uses them to skip precision fields the table lacks, and
        /// accepts every field while this is still null.
        /// </summary>
        private DataColumnCollection _columns;
        public BusinessInfo BusinessInfo { get; set; }
        public string ReportId { get; set; }

        public PivotReportSettingInfo SettingInfo { get; protected set; }

        /// <summary>
        /// 账表临时表名称
        /// </summary>
        public string TempTableName { get; set; }

        /// <summary>
        /// 标识不使用查询库连接
        /// </summary>
        public bool UserParamDisableQueryDb { get; set; }

        public ReportProcessInfo ProcessInfo { get; set; }

        /// <summary>
        /// 通过插件创建的Group Summary Data
        /// </summary>
        /// <returns></returns>
        protected virtual string CreateGroupSummaryData(IRptParams filter, string tablename)
        {
            // The hook wrappers share one pattern. The base InvokePluginMethod returns null, so
            // string results become an empty string through Convert.ToString, counts become 0, and
            // cast results become null unless the method supplies an empty default.
            object result = this.InvokePluginMethod("CreateGroupSummaryData", filter, tablename);
            return Convert.ToString(result);
        }

        /// <summary>
        /// 批量执行SQL语句
        /// </summary>
        protected virtual void ExecuteBatch(List<string> listSql)
        {
            this.InvokePluginMethod("ExecuteBatch", listSql);
        }

        /// <summary>
        /// Only filter is forwarded, so this overload reaches the same plugin entry as
        /// GetReportData(filter). GetDataForVirtual sets TempTableName just before calling it.
        /// </summary>
        protected virtual DataTable GetReportData(string tablename, IRptParams filter)
        {
            object table = this.InvokePluginMethod("GetReportData", filter);
            return (DataTable)table;
        }

        /// <summary>
        /// 删除临时表
        /// </summary>    
        public virtual void DropTempTable()
        {
            this.InvokePluginMethod("DropTempTable");
        }

        /// <summary>
        /// 获取报表的行数
        /// </summary>
        /// <returns></returns>
        public virtual int GetRowsCount(IRptParams filter)
        {
            // A null plugin result converts to 0.
            object result = this.InvokePluginMethod("GetRowsCount", filter);
            return Convert.ToInt32(result);
        }

        /// <summary>
        ///  获取临时表名
        /// </summary>
        /// <returns></returns>
        public virtual string GetTableName()
        {
            object result = this.InvokePluginMethod("GetTableName");
            return Convert.ToString(result);
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <param name="sSQL"></param>
        protected virtual void CreateTempTable(string sSQL)
        {
            this.InvokePluginMethod("CreateTempTable", sSQL);
        }

        /// <summary>
        /// 查询表数据
        /// </summary>
        /// <param name="sSQL"></param>
        /// <returns></returns>
        protected virtual DataTable GetListData(string sSQL)
        {
            object result = this.InvokePluginMethod("GetListData", sSQL);
            return (DataTable)result;
        }

        /// <summary>
        /// 更新账表动态显示的列
        /// </summary>
        /// <returns>[返回描述]</returns>
        protected virtual string AnalyzeDspCloumn(IRptParams filter, string tablename)
        {
            object result = this.InvokePluginMethod("AnalyzeDspCloumn", filter, tablename);
            return Convert.ToString(result);
        }

        public virtual List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            object summaryFields = this.InvokePluginMethod("GetSummaryColumnInfo", filter);
            // A missing result becomes an empty list, and GetSummaryData then falls back to the
            // metadata summary fields through SummarySpecialFields.
            if (summaryFields == null)
            {
                return new List<SummaryField>();
            }
            return (List<SummaryField>)summaryFields;
        }

        /// <summary>
        /// 设置报表动态表头
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public virtual ReportHeader GetReportHeaders(IRptParams filter)
        {
            object returnHeader = this.InvokePluginMethod("GetReportHeaders", filter);
            // Returns an empty header instead of null, so callers can store and cache it without
            // null checks.
            if (returnHeader == null)
            {
                return new ReportHeader();
            }
            return (ReportHeader)returnHeader;
        }

        /// <summary>
        /// 设置报表动态表头 模板专用
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public virtual ReportHeader GetReportHeadersForDesigner(IRptParams filter)
        {
            object returnHeader = this.InvokePluginMethod("GetReportHeadersForDesigner", filter);
            if (returnHeader == null)
            {
                return new ReportHeader();
            }
            return (ReportHeader)returnHeader;
        }

        public virtual ReportTitles GetReportTitles(IRptParams filter)
        {
            object reportTitles = this.InvokePluginMethod("GetReportTitles", filter);
            // There is no empty default here: a null result is stored as ReportTitles and cached
            // together with the table.
            return (ReportTitles)reportTitles;
        }

        /// <summary>
        /// 移动式账表导出所有页数据
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public virtual MoveRptAllPage ExportMoveRptAllPage(IRptParams filter)
        {
            object returnMoveAll = this.InvokePluginMethod("ExportMoveRptAllPage", filter);
            return (MoveRptAllPage)returnMoveAll;
        }

        /// <summary>
        /// 由插件构建账表SQL并生成指定名称的临时表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public virtual void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            this.InvokePluginMethod("BuilderReportSqlAndTempTable", filter, tableName);
        }

        /// <summary>
        /// 查询移动账表数据列表
        /// </summary>
        /// <returns></returns>
        public virtual DataTable GetList(IRptParams filter)
        {
            object table = this.InvokePluginMethod("GetList", filter);
            return (DataTable)table;
        }

        /// <summary>
        /// 获取树状账表Node节点
        /// </summary>
        /// <returns></returns>
        public virtual List<TreeNode> GetTreeNodes(IRptParams filter)
        {
            object returnNodes = this.InvokePluginMethod("GetTreeNodes", filter);
            return (List<TreeNode>)returnNodes;
        }

        /// <summary>
        /// 关闭报表
        /// </summary>
        public virtual void CloseReport()
        {
            this.InvokePluginMethod("CloseReport");
        }
        /// <summary>
        /// 关闭报表实例
        /// </summary>
        public virtual void CloseReportInstance()
        {
            this.InvokePluginMethod("CloseReportInstance");
        }

        public virtual void Initialize()
        {
            this.InvokePluginMethod("Initialize");
        }

        public virtual List<long> GetOrgIdList(IRptParams filter)
        {
            // An empty list replaces a null plugin result.
            object orgIdlist = this.InvokePluginMethod("GetOrgIdList", filter);
            if (orgIdlist == null)
            {
                return new List<long>();
            }
            return (List<long>)orgIdlist;
        }

        protected virtual DataTable GetReportData(IRptParams filter)
        {
            object table = this.InvokePluginMethod("GetReportData", filter);
            return (DataTable)table;
        }

        /// <summary>
        /// 构建选择字段的SQL语句
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected virtual string BuilderSelectFieldSQL(IRptParams filter)
        {
            object selectSQL = this.InvokePluginMethod("BuilderSelectFieldSQL", filter);
            return (string)selectSQL;
        }

        /// <summary>
        /// 构建From,Where的SQL语句
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected virtual string BuilderFromWhereSQL(IRptParams filter)
        {
            object fromSQL = this.InvokePluginMethod("BuilderFromWhereSQL", filter);
            return (string)fromSQL;
        }

        /// <summary>
        /// 临时表OrderBy的Sql
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected virtual string BuilderTempTableOrderBySQL(IRptParams filter)
        {
            object builderByID = this.InvokePluginMethod("BuilderTempTableOrderBySQL", filter);
            return (string)builderByID;
        }

        /// <summary>
        /// 创建临时表之后的处理
        /// </summary>
        /// <param name="tablename"></param>
        protected virtual void AfterCreateTempTable(string tablename)
        {
            this.InvokePluginMethod("AfterCreateTempTable", tablename);
        }

        /// <summary>
        /// 构建临时表的SQL
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        protected string BuidlerTempTableSQL(string tableName, IRptParams filter)
        {
            // Produces the tail of the select list, which numbers the rows and turns the query
            // into SELECT ... INTO. For example, order FDATE, identity FIDENTITYID and table t1
            // give "ROW_NUMBER() OVER(ORDER BY FDATE) FIDENTITYID into t1 ", which must come
            // before the FROM clause.
            return string.Format("ROW_NUMBER() OVER(ORDER BY {0}) {1} into {2} ", BuilderTempTableOrderBySQL(filter),
                this.ReportProperty.IdentityFieldName, tableName);
        }
        /// <summary>
        /// 清除缓存数据
        /// </summary>
        protected void ResetVaribale()
        {
            // Drops the page caches so the next GetDataForVirtual or GetListAndReportData call
            // rebuilds them. ExportTempTableList and the stored header are left unchanged.
            TempTableNameList = null;
            CacheMapTempTableNameList = null;
            CacheDataList = null;
            DctSpecialTempSumTable = null;
        }

        /// <summary>
        /// 设置上下文
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        public void SetContext(Context ctx, BusinessInfo businessInfo)
        {
            // The setup runs only on the first call, and later calls keep the first context and
            // BusinessInfo. ReportProperty is created before Context and InitFieldAnalyzePolicies
            // because the Context getter and every analyzer read it. Initialize runs last so the
            // plugin sees the finished state. businessInfo must not be null, since GetForm is
            // called on it.
            if (!Initialized)
            {
                this.ReportProperty = new ReportProperty();
                this.Context = ctx;
                this.BusinessInfo = businessInfo;
                this.ReportId = businessInfo.GetForm().Id;
                this.ReportProperty.ReportType = ReportType.REPORTTYPE_NORMAL;
                this.ReportProperty.DetailReportType = ReportType.REPORTTYPE_NORMAL;
                this.ReportProperty.SimpleAllCols = true;
                this.ReportProperty.IsUIDesignerColumns = false;
                this.DynamicHeader = new DynamicHeader();
                this.MetadataList = new Dictionary<string, IBusinessMetadata>(StringComparer.InvariantCultureIgnoreCase);
                this.InitFieldAnalyzePolicies();
                this.Initialize();
            }

            Initialized = true;

        }

        #region 虚拟表获取数据
        /// <summary>
        /// Returns page data in virtual mode. It finds or creates the temporary table for
        /// filter.CurrentPosition, then reads it with GetReportData. Progress moves to 20 here, 50
        /// to 80 inside CreateTempTable, then 90 and 100.
        /// </summary>
        private DataTable GetDataForVirtual(IRptParams filter)
        {
            // A new ProcessInfo on each call restarts progress from zero, which
            // SetProcessValueAndTips depends on.
            this.ProcessInfo = new ReportProcessInfo() { IsShowProcess = filter.IsShowProcess };
            this.SetProcessValueAndTips(20, "创建账表临时表");

            string tableName = string.Empty;
            if (this.CacheMapTempTableNameList == null)
            {
                this.CacheMapTempTableNameList = new Dictionary<int, MoveRptCurrentInfo>();
            }
            if (this.TempTableNameList == null)
            {
                this.TempTableNameList = new List<string>();
            }
            if (this.ExportTempTableList == null)
            {
                this.ExportTempTableList = new List<string>();
            }
            // Sizes the table list once so CreateTempTable can assign by position. A move report
            // with 3 cached condition rows gets [null, null, null]; any other report gets a single
            // empty slot, so non-move reports must use position 0.
            if (this.TempTableNameList.Count == 0)
            {
                if (this.ReportProperty.ReportType == ReportType.REPORTTYPE_MOVE && this.CacheDataList != null)
                {
                    if (this.CacheDataList.Count > 0)
                    {
                        this.TempTableNameList.AddRange(new string[this.CacheDataList.Count]);
                    }
                    else
                    {
                        this.TempTableNameList.Add(string.Empty);
                    }
                }
                else
                {
                    this.TempTableNameList.Add(string.Empty);
                }
            }
            // Export slots are sized the same way, but only when a move report is being exported.
            if (this.ExportTempTableList.Count == 0
                && this.ReportProperty.ReportType == ReportType.REPORTTYPE_MOVE
                && filter.IsMoveRptExport)
            {
                if (this.CacheDataList != null && this.CacheDataList.Count > 0)
                {
                    this.ExportTempTableList.AddRange(new string[this.CacheDataList.Count]);
                }
                else
                {
                    this.ExportTempTableList.Add(string.Empty);
                }
            }

            // Move reports first consult the page cache. Exporting uses ExportTempTableList only
            // when ExportFromCache is set and the slot exists. A blank name in either case leads
            // to a new table.
            if (this.ReportProperty.ReportType == ReportType.REPORTTYPE_MOVE)
            {
                if (!filter.IsMoveRptExport)
                {
                    MoveRptCurrentInfo cacheEntry = null;
                    // A missing cache entry leaves tableName empty, so the table is created below.
                    this.CacheMapTempTableNameList.TryGetValue(filter.CurrentPosition, out cacheEntry);
                    if (cacheEntry != null)
                    {
                        tableName = cacheEntry.TableName;
                        this.ReportHeader = cacheEntry.ReportHeader;
                        this.ReportTitles = cacheEntry.ReportTitles;
                    }
                }
                else if (filter.ExportFromCache
                    && this.ExportTempTableList != null
                    && this.ExportTempTableList.Count > filter.CurrentPosition)
                {
                    tableName = this.ExportTempTableList[filter.CurrentPosition];
                }
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(tableName))
                {
                    tableName = this.CreateTempTable(filter, tableName);
                }
            }
            else
            {
                // Tree reports record the requested group before the table is built or reused.
                // Every other non-move report reuses slot 0 once it has a name.
                if (this.ReportProperty.ReportType == ReportType.REPORTTYPE_TREE
                    && filter is TreeRptParams)
                {
                    this.CurrentGroupID = (filter as TreeRptParams).CurrentGroupID;
                }
                if (this.TempTableNameList.Count == 0 || ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.TempTableNameList[0]))
                {
                    tableName = this.CreateTempTable(filter, tableName);
                }
                else
                {
                    tableName = this.TempTableNameList[0];
                }
            }
            this.SetProcessValueAndTips(90, "获取账表数据");
            // TempTableName is set before GetReportData so the plugin can read the current table.
            this.TempTableName = tableName;
            DataTable currentData = this.GetReportData(tableName, filter);
            this.SetProcessValueAndTips(100, string.Empty);

            return currentData;
        }

        /// <summary>
        /// 为指定的表附加索引的语句
        /// </summary>
        /// <returns></returns>
        protected virtual string GetIdentityFieldIndexSQL(string tableName)
        {
            // tableName must have at least 13 characters, or Substring throws. Its first 13
            // characters with hyphens removed form the index suffix: for example,
            // "rpt1234-5678-9abc" gives "rpt12345678", so the index is IDX_rpt12345678.
            string s = tableName.Substring(0, 13).ToString().Replace("-", "").ToString();
            return string.Format(_Clusteredindex, s, tableName, this.ReportProperty.IdentityFieldName);
        }

        /// <summary>
        /// 创建账表临时表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tablename"></param>
        /// <returns></returns>
        private string CreateTempTable(IRptParams filter, string tablename)
        {
            // Builds one temporary table and its metadata in a fixed order: name from
            // GetTableName, table creation, index, headers and titles, column analysis,
            // AfterCreateTempTable, then the optional group summary. Each later step works on the
            // table name returned by the step before it.
            this.DynamicHeader = new DynamicHeader();
            tablename = this.GetTableName();//获取当前生成临时表的名称
            List<string> listSql = new List<string>();
            //构建临时表的Select Sql ,一次性查询所有的数
            KSQL_SEQ = " ROW_NUMBER() OVER(ORDER BY {0} ) " + this.ReportProperty.IdentityFieldName + " ";
            string selectFieldSql;
            if (IsCreateTempTableByPlugin)
            {
                // The plugin creates the table itself, so listSql then holds at most the index
                // statement.
                this.BuilderReportSqlAndTempTable(filter, tablename);
            }
            else
            {
                //选择字段的Sql
                selectFieldSql = this.BuilderSelectFieldSQL(filter);
                // Joins the plugin's select field list with the row-number and INTO clause, then
                // adds the FROM and WHERE text, to form a single statement.
                selectFieldSql = selectFieldSql + ", " + this.BuidlerTempTableSQL(tablename, filter);
                //From，where的Sql
                string fromWhereSql = this.BuilderFromWhereSQL(filter);
                selectFieldSql = selectFieldSql + " " + fromWhereSql;
                listSql.Add(selectFieldSql);
            }

            this.SetProcessValueAndTips(50, "创建账表临时表索引");
            // Queued after the create statement, so the batch creates the table before indexing
            // it. The IF Exists guard in the template covers a table the plugin did not create.
            string sql = this.GetIdentityFieldIndexSQL(tablename);//添加索引
            if (!StringUtils.IsEmpty(sql))
            {
                listSql.Add(sql);
            }
            //生成临时表
            this.ExecuteBatch(listSql);
            this.SetProcessValueAndTips(60, "分析补充账表字段");

            this.ReportHeader = this.GetReportHeaders(filter);
            this.ReportHeaderForDesigner = this.GetReportHeadersForDesigner(filter);
            this.ReportTitles = this.GetReportTitles(filter);
            // The returned name replaces tablename, so later steps and the caches use whatever
            // table AnalyzeDspCloumn reports.
            tablename = this.AnalyzeDspCloumn(filter, tablename);
            this.SetProcessValueAndTips(70, "处理分组汇总信息");

            //创建临时表后需要做的操作
            this.AfterCreateTempTable(tablename);
            //通过DynamicFilterGroupbyString分组字段，获取汇总列的值（共用临时表实现）
            this.ReportProperty.GroupSummaryInfoData.DynamicFilterGroupbyString = "";
            // DynamicFilterGroupbyString has just been cleared. Group summaries are built only
            // when a group-by string comes from the filter or the default settings. IsGrouping is
            // set to false before CreateGroupSummaryData, and that call's returned table name then
            // replaces the current one.
            if (this.ReportProperty.IsGroupSummary)
            {
                if (!string.IsNullOrEmpty(filter.FilterParameter.GroupbyString) || !string.IsNullOrEmpty(this.ReportProperty.GroupSummaryInfoData.DefaultGroupbyString))
                {
                    this.ReportProperty.IsGrouping = false;
                    tablename = this.CreateGroupSummaryData(filter, tablename);
                }
            }
            this.ReportProperty.DspInsteadColumnsInfo.MergeDefaultDspInsteadColumnsToDynamicFilterDspInsteadColumns();

            this.SetProcessValueAndTips(80, string.Empty);
            // Viewing stores the name, header and titles in the page caches at
            // filter.CurrentPosition; exporting stores only the name. Both indexers need the slot
            // sized in GetDataForVirtual, and an out-of-range position throws.
            if (!filter.IsMoveRptExport)
            {
                MoveRptCurrentInfo cache = new MoveRptCurrentInfo(tablename, this.ReportHeader, this.ReportTitles);
                this.CacheMapTempTableNameList[filter.CurrentPosition] = cache;
                this.TempTableNameList[filter.CurrentPosition] = tablename;
            }
            else
            {
                this.ExportTempTableList[filter.CurrentPosition] = tablename;
            }
            return tablename;
        }

        /// <summary>
        /// Base plugin dispatch returns null for every name, so the virtual wrappers fall back to
        /// their defaults unless a subclass overrides these methods.
        /// </summary>
        protected virtual object InvokePluginMethod(string name)
        {
            return null;
        }
        protected virtual object InvokePluginMethod(string name, object args)
        {
            return null;
        }
        protected virtual object InvokePluginMethod(string name, object args1, object args2)
        {
            return null;
        }
        /// <summary>
        /// Used only by GetSummaryColumsSQL, to see whether a script plugin defines its own column
        /// SQL; the base version returns false.
        /// </summary>
        protected virtual bool HasPyDefMethod(string name) { return false; }
        /// <summary>
        /// A new dictionary is created first, so repeated calls never fail on duplicate keys.
        /// OrgField, UserField and ModifyerField each get their own base-data analyzer instance.
        /// </summary>
        private void InitFieldAnalyzePolicies()
        {
            ListFieldAnalyzePolicies = new Dictionary<Type, object>();
            this.ListFieldAnalyzePolicies.Add(typeof(ILookUpField), new LookUpFieldAnalyze(this.Context, this.ReportProperty));
            this.ListFieldAnalyzePolicies.Add(typeof(AssistantField), new BasePropertyAssistantFieldAnalyze(this.Context, this.ReportProperty));
            this.ListFieldAnalyzePolicies.Add(typeof(BaseDataField), new BasePropertyBaseDataFieldAnalyze(this.Context, this.ReportProperty));
            this.ListFieldAnalyzePolicies.Add(typeof(OrgField), new BasePropertyBaseDataFieldAnalyze(this.Context, this.ReportProperty));
            this.ListFieldAnalyzePolicies.Add(typeof(UserField), new BasePropertyBaseDataFieldAnalyze(this.Context, this.ReportProperty));
            this.ListFieldAnalyzePolicies.Add(typeof(ModifyerField), new BasePropertyBaseDataFieldAnalyze(this.Context, this.ReportProperty));
            this.ListFieldAnalyzePolicies.Add(typeof(TextField), new BasePropertyNameFieldAnalyze(this.Context, this.ReportProperty));
            this.ListFieldAnalyzePolicies.Add(typeof(ComboField), new BasePropertyComboFieldAnalyze(this.Context, this.ReportProperty));
            this.ListFieldAnalyzePolicies.Add(typeof(GroupField), new BasePropertyGroupFieldAnalyze(this.Context, this.ReportProperty));
        }

        /// <summary>
        /// Resets CurrentListPosition to 0 so that later summary and precision queries read the
        /// first table slot. A missing ReportProperty is created with VirtualMode true, which sends
        /// the call down the temporary table path.
        /// </summary>
        public DataTable GetData(IRptParams filter)
        {
            this.CurrentListPosition = 0;
            if (this.ReportProperty == null)
            {
                this.ReportProperty = new ReportProperty();
            }

            DataTable currentData = null;
            if (this.ReportProperty.VirtualMode)
            {
                currentData = GetDataForVirtual(filter);
            }
            else
            {
                currentData = GetReportData(filter);
            }

            // Columns are recorded only when a table came back; otherwise the previous set stays
            // in place.
            SetColumns(currentData);
            return currentData;
        }

        private void SetColumns(DataTable DataSource)
        {
            if (DataSource != null)
            {
                _columns = DataSource.Columns;
            }
        }

        /// <summary>
        /// Drops the temp table and closes the report only after GetData has produced the in-memory
        /// result, so any later query on this instance no longer has that table.
        /// </summary>
        public DataTable GetData(IRptParams filter, bool isAfterQueryCloseReport)
        {
            this.CurrentListPosition = 0;
            DataTable currentData = GetData(filter);
            if (isAfterQueryCloseReport)
            {
                this.DropTempTable();
                this.CloseReport();
            }
            return currentData;
        }

        /// <summary>
        /// Returns one page of a move report. The condition list is fetched once and cached in
        /// CacheDataList, and then the page at filter.CurrentPosition gets its data through the
        /// virtual or the direct path.
        /// </summary>
        public IMoveReport GetListAndReportData(IRptParams filter)
        {
            this.CurrentListPosition = filter.CurrentPosition;
            IMoveReport moveRpt = new MoveReport();

            if (this.ReportProperty == null)
            {
                this.ReportProperty = new ReportProperty();
                this.ReportProperty.VirtualMode = true;
            }

            // The cache is reused only when it holds rows. An empty list from an earlier call
            // leaves an empty dictionary, so GetList is asked again on the next call.
            if (this.CacheDataList != null && this.CacheDataList.Count > 0)
            {
                moveRpt.SetCondition(this.CacheDataList, filter.CurrentPosition);
            }
            else
            {
                this.CacheDataList = new Dictionary<int, DataRow>();
                DataTable listTable = this.GetList(filter);
                if (listTable != null && listTable.Rows.Count > 0)
                {
                    for (int index = 0; index < listTable.Rows.Count; index++)
                    {
                        this.CacheDataList[index] = listTable.Rows[index];
                    }
                    moveRpt.SetCondition(this.CacheDataList, filter.CurrentPosition);
                }
                //需要返回全部条件或按字段命名导出文件时，保留条件表
                if (this.ReportProperty.IsReturnAllPageCondition
                    || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.ReportProperty.ReportExprotFileNameFieldName))
                {
                    // The whole condition table is attached when all page conditions are requested
                    // or when export file names are taken from a field.
                    moveRpt.ConditionTable = listTable;
                }
            }
            // Reads the property rather than a local variable; one of the branches above has
            // always set it.
            moveRpt.ListCount = CacheDataList.Count;

            //条件为空时直接返回 moveRptModel
            if (moveRpt.ListCount == 0
                && !this.ReportProperty.ContinueGetDataWhenNoListData)
            {
                // With no condition rows and ContinueGetDataWhenNoListData false, only headers and
                // titles are fetched, and DataSource stays unset.
                this.ReportHeader = this.GetReportHeaders(filter);
                this.ReportTitles = this.GetReportTitles(filter);
                moveRpt.ReportHeader = this.ReportHeader;
                return moveRpt;
            }
            if (this.ReportProperty.VirtualMode)
            {
                moveRpt.DataSource = this.GetDataForVirtual(filter);
                SetColumns(moveRpt.DataSource);
            }
            else
            {
                moveRpt.DataSource = this.GetReportData(filter);
                SetColumns(moveRpt.DataSource);
            }
            moveRpt.ReportHeader = this.ReportHeader;

            return moveRpt;
        }

        public DataTable GetSummaryData(IRptParams filter)
        {
            // The plugin result comes first. Because the getter falls back to metadata, an empty
            // plugin list still produces columns from DecimalField summary types.
            this.SummarySpecialFields = this.GetSummaryColumnInfo(filter);
            if (this.SummarySpecialFields == null || this.SummarySpecialFields.Count == 0)
            {
                return null;
            }
            // Runs against the temp table slot picked by CurrentListPosition, so a data call must
            // already have created it.
            string summarySql = BuildSqlForSummary(filter);
            return this.GetListData(summarySql);
        }

        /// <summary>
        /// Builds SELECT &lt;aggregates&gt; FROM &lt;current table&gt; WHERE 1=1 plus optional
        /// filters. For example, one SUM field FQTY, grouping field FGRP and SumFilter "FQTY&gt;0"
        /// give " SELECT SUM(FQTY) AS FQTY FROM t WHERE 1=1  AND FGRP= -1  AND FQTY&gt;0".
        /// </summary>
        private string BuildSqlForSummary(IRptParams filter)
        {
            if (this.SummarySpecialFields == null || this.SummarySpecialFields.Count == 0)
            {
                return string.Empty;
            }
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(" SELECT ");
            stringBuilder.Append(GetSummaryColumsSQL(SummarySpecialFields));
            stringBuilder.Append(" FROM ");
            // Export of a move report reads the export table list; everything else reads the
            // viewing list.
            if (this.ReportProperty.ReportType == ReportType.REPORTTYPE_MOVE && filter.IsMoveRptExport)
            {
                stringBuilder.Append(this.ExportTempTableList[this.CurrentListPosition]);
            }
            else
            {
                stringBuilder.Append(this.TempTableNameList[this.CurrentListPosition]);
            }
            // WHERE 1=1 lets each optional condition start with AND.
            stringBuilder.AppendFormat(" WHERE 1=1 ");
            // While grouping is shown and a group-by string exists, only rows whose grouping field
            // equals -1 are summed.
            if (this.ReportProperty.IsGrouping) //当分组显示为真时
            {
                if (!string.IsNullOrEmpty(filter.FilterParameter.GroupbyString) || !string.IsNullOrEmpty(this.ReportProperty.GroupSummaryInfoData.DefaultGroupbyString))
                {
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.ReportProperty.GroupSummaryInfoData.GroupingFieldName))
                    {
                        stringBuilder.AppendFormat(" AND {0}= -1 ", this.ReportProperty.GroupSummaryInfoData.GroupingFieldName);
                    }
                }
            }
            // SumFilter is appended as raw SQL text.
            if (filter != null && !string.IsNullOrWhiteSpace(filter.SumFilter))
            {
                stringBuilder.AppendFormat(" AND {0}", filter.SumFilter);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns the stored list when it has entries. Otherwise it scans BusinessInfo for
        /// DecimalField entries with SummaryType above zero, caches them and returns them. If none
        /// qualify, the stored value (null or empty) is returned unchanged. BusinessInfo must be
        /// set.
        /// </summary>
        protected List<SummaryField> GetIDEMetaSummaryFields()
        {
            if (this._summarySpecialFields == null || this._summarySpecialFields.Count == 0)
            {
                List<Field> summaryFieldList = this.BusinessInfo.GetFieldList().Where(fd => fd is DecimalField && ((DecimalField)fd).SummaryType > 0).ToList();
                if (summaryFieldList != null && summaryFieldList.Count > 0)
                {
                    List<SummaryField> list = new List<SummaryField>();
                    SummaryField summaryField;
                    foreach (Field field in summaryFieldList)
                    {
                        // The numeric SummaryType is cast directly to Enu_SummaryType.
                        summaryField = new SummaryField(field.Key, (BOSEnums.Enu_SummaryType)((DecimalField)field).SummaryType);
                        list.Add(summaryField);
                    }
                    this._summarySpecialFields = list;
                    return list;
                }
            }
            return this._summarySpecialFields;
        }

        /// <summary>
        /// 获取报表显示的精度。
        /// </summary>
        public DataTable GetMaxSummaryDecimalData()
        {
            return GetMaxSummaryDecimalData(null);
        }

        /// <summary>
        /// 获取报表显示的精度。
        /// </summary>
        public DataTable GetMaxSummaryDecimalData(IRptParams rptPara)
        {
            // No control fields means no precision query.
            if (this.ReportProperty.DecimalControlFieldList == null || this.ReportProperty.DecimalControlFieldList.Count == 0)
            {
                return null;
            }
            string sql = "";
            // Any failure while building or running the query is rethrown as a KDException. Its
            // message is the localized text followed by the SQL built so far, which is empty if
            // the failure happened while building.
            try
            {
                sql =BuildSqlForSummaryDecimal(rptPara);
                if (sql.Length == 0)
                {
                    return null;
                }
                else
                {
                    return this.GetListData(sql);
                }
            }
            catch
            {
                throw new KDException("??????", ResManager.LoadKDString("获取精度失败：", "002057030024092", SubSystemType.BOS) + sql);
            }
        }

        /// <summary>
        /// 构建所选的控制方案控制字段
        /// </summary>
        /// <param name="rptPara"></param>
        /// <returns></returns>
        private string BuildSqlForSummaryDecimal(IRptParams rptPara)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(" SELECT ");
            Dictionary<string, string> dictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Locks the shared control field list so it is not changed while being enumerated; the
            // whole SQL is built inside the lock.
            lock (this.ReportProperty.DecimalControlFieldList)
            {
                // Returns an empty string when the slot for CurrentListPosition is missing or
                // unnamed, which stops GetMaxSummaryDecimalData before it queries.
                if (rptPara != null && rptPara.IsMoveRptExport)
                {
                    if (this.ExportTempTableList == null
                        || this.ExportTempTableList.Count <= this.CurrentListPosition
                        || ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.ExportTempTableList[this.CurrentListPosition]))
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    if (this.TempTableNameList == null || this.TempTableNameList.Count <= this.CurrentListPosition
                        || ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.TempTableNameList[this.CurrentListPosition]))
                    {
                        return string.Empty;
                    }
                }
                foreach (DecimalControlField decimalControlField in this.ReportProperty.DecimalControlFieldList)
                {
                    if (decimalControlField != null
                        && !ObjectUtils.IsNullOrEmpty(decimalControlField.DecimalControlFieldName)
                        && !ObjectUtils.IsNullOrEmpty(decimalControlField.ByDecimalControlFieldName))
                    {
                        // A field is used only when both it and its controlling field are columns
                        // of the last data table, or when no columns are known yet. The
                        // case-insensitive dictionary keeps each name only once.
                        if (_columns == null
                            || (_columns.Contains(decimalControlField.DecimalControlFieldName) && _columns.Contains(decimalControlField.ByDecimalControlFieldName)))
                        {
                            if (!dictionary.ContainsKey(decimalControlField.DecimalControlFieldName))
                            {
                                stringBuilder.AppendFormat("MAX({0}) AS {0},", decimalControlField.DecimalControlFieldName);
                                dictionary.Add(decimalControlField.DecimalControlFieldName, "");
                            }
                        }
                    }
                }
                // " SELECT " is 8 characters, so a longer builder means at least one MAX column
                // was appended, and the trailing comma is removed before FROM. For example, two
                // entries naming FPRECISION yield " SELECT MAX(FPRECISION) AS FPRECISION FROM t".
                if (stringBuilder.Length > 8)
                {
                    stringBuilder.Remove(stringBuilder.Length - 1, 1);
                    stringBuilder.Append(" FROM ");
                    if (rptPara != null && rptPara.IsMoveRptExport)
                    {
                        stringBuilder.Append(this.ExportTempTableList[this.CurrentListPosition]);
                    }
                    else
                    {
                        stringBuilder.Append(this.TempTableNameList[this.CurrentListPosition]);
                    }
                    return stringBuilder.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }


        /// <summary>
        /// 构建汇总列的SQL
        /// </summary>
        /// <param name="summaryFields"></param>
        /// <returns></returns>
        protected virtual string GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            // The script plugin type supplies its own column SQL only when it defines this method;
            // otherwise the built-in mapping below is used.
            if (this.GetType().Name == "PythonReportServicePlugIn" && this.HasPyDefMethod("GetSummaryColumsSQL"))
            {
                return (string)this.InvokePluginMethod("GetSummaryColumsSQL", summaryFields);
            }
            else
            {
                var stringBuilder = new StringBuilder();
                foreach (var summaryField in summaryFields)
                {
                    // Each aggregate keeps the field key as its alias, and types not listed add
                    // nothing. At least one field must produce a column, because the final Remove
                    // expects a trailing comma.
                    switch (summaryField.SummaryType)
                    {
                        case BOSEnums.Enu_SummaryType.COUNT:
                            stringBuilder.AppendFormat("Count(*) AS {0}", summaryField.Key);
                            stringBuilder.Append(",");
                            break;
                        case BOSEnums.Enu_SummaryType.SUM:
                            stringBuilder.AppendFormat("SUM({0}) AS {0}", summaryField.Key);
                            stringBuilder.Append(",");
                            break;
                        case BOSEnums.Enu_SummaryType.MAX:
                            stringBuilder.AppendFormat("MAX({0}) AS {0}", summaryField.Key);
                            stringBuilder.Append(",");
                            break;
                        case BOSEnums.Enu_SummaryType.MIN:
                            stringBuilder.AppendFormat("MIN({0}) AS {0}", summaryField.Key);
                            stringBuilder.Append(",");
                            break;
                        case BOSEnums.Enu_SummaryType.AVERAGE:
                            // Averages are rounded to 10 decimal places.
                            stringBuilder.AppendFormat("ROUND(AVG({0}),10) AS {0}", summaryField.Key);
                            stringBuilder.Append(",");
                            break;
                    }
                }
                //去掉最后一个","
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Progress only moves forward, and only when display is on: after 60, a call with 50 is
        /// ignored. ProcessInfo must already exist; GetDataForVirtual creates it.
        /// </summary>
        protected void SetProcessValueAndTips(int value, string tips)
        {
            if (this.ProcessInfo.IsShowProcess && this.ProcessInfo.ProcessValue < value)
            {
                this.ProcessInfo.ProcessValue = value;
                this.ProcessInfo.ProcessTips = tips;
            }
        }
        #endregion
    }
}
