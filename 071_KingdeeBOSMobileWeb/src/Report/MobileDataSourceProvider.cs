/*
 * Turns a mobile report's table or chart definition into data. The constructor picks the field's
 * data source. GetData runs its SQL, after filter and system-keyword substitution and the view's
 * before-load event, either into a database temporary table or, for stored procedures, into an
 * in-memory DataTable, and then reads back the first page. GetJSONData and GetChartJSONData shape
 * those rows into JSON with headers built by CreateColumns, and GetJSONData adds per-column sums.
 * The temporary table name and cached DataTable persist between calls until Close or DropALLTable
 * releases them, so MobileFilterRows must be filled before the first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Mobile.Metadata.FieldElement;
using Kingdee.BOS.Mobile.Report;
namespace Kingdee.BOS.Mobile.Web.Report
{
    /// <summary>
    /// 取数接口工具
    /// </summary>
    public class MobileDataSourceProvider
    {
        /// <summary>
        /// 表标识列
        /// </summary>
        private const string RPT_IDENTITYID = "FIDENTITYID";

        /// <summary>
        /// True when the chosen data source is a stored procedure; selects the in-memory path in
        /// GetData, InnerGetData, GetRowCount and DropALLTable instead of the temporary table path.
        /// </summary>
        private bool _isStoredProc;
        /// <summary>
        /// Set only by the table constructor and null otherwise; GetJSONData reads its SplitAt, and
        /// CreateSqlAndTempTable uses its Key when the chart flag is false.
        /// </summary>
        private TableFieldAppearance _tablefield;
        /// <summary>
        /// Set only by the chart constructor and null otherwise; its Key is passed to the
        /// before-load event when the chart flag is true.
        /// </summary>
        private EChartsFieldAppearance _field;
        /// <summary>
        /// Supplies the Context and receives the before-load event that may rewrite the SQL text.
        /// </summary>
        private MobileView _mobileView;
        /// <summary>
        /// Cache of the whole stored procedure result with FIDENTITYID numbered from 1; null until
        /// the first read in stored procedure mode and reset to null by DropALLTable.
        /// </summary>
        private DataTable _dataTable;

        /// <summary>
        /// 取数接口
        /// </summary>
        private ITableFieldDataSource _dataSource;

        /// <summary>
        /// 动态表名
        /// </summary>
        private string TableName { get; set; }

        /// <summary>
        /// 上下文
        /// </summary>
        private Context Context { get; set; }

        /// <summary>
        /// 处理表格参数条件行信息
        /// </summary>
        public List<MobileFilterRow> MobileFilterRows { get; set; }


        /// <summary>
        /// Sets up for a table field. mobileView must not be null, since its Context is read at
        /// once. DataSourceType 0 takes the SQL source and 1 the easy report settings; any other
        /// value leaves _dataSource null and _isStoredProc false.
        /// </summary>
        public MobileDataSourceProvider(MobileView mobileView, TableFieldAppearance tablefield)
        {
            if (tablefield == null)
            {
                throw new ArgumentNullException("tablefield");
            }
            _tablefield = tablefield;
            _mobileView = mobileView;
            this.Context = mobileView.Context;
            if (tablefield.DataSourceType == 0)
            {
                _dataSource = tablefield.SQLDataSource;
            }
            else if (tablefield.DataSourceType == 1)
            {
                _dataSource = tablefield.EasyReportSettingInfo;
            }
            _isStoredProc = _dataSource == null ? false : _dataSource.IsStoredProc;

            MobileFilterRows = new List<MobileFilterRow>();
        }

        /// <summary>
        /// Same setup for a chart field, choosing between the chart's SQL and object data sources
        /// by its DataSourceType; if neither matches, _dataSource stays null and _isStoredProc
        /// false.
        /// </summary>
        public MobileDataSourceProvider(MobileView mobileView, EChartsFieldAppearance field)
        {
            if (field == null)
            {
                throw new ArgumentNullException("field");
            }
            _field = field;
            _mobileView = mobileView;
            this.Context = mobileView.Context;
            if (field.MobECharts.DataSourceType == Kingdee.BOS.Mobile.Report.ChartDataModel.DataSourceType.Sql)
            {
                _dataSource = field.MobECharts.DataSourceSql;
            }
            else if (field.MobECharts.DataSourceType == Kingdee.BOS.Mobile.Report.ChartDataModel.DataSourceType.Object)
            {
                _dataSource = field.MobECharts.DataSourceObj;
            }
            _isStoredProc = _dataSource == null ? false : _dataSource.IsStoredProc;

            MobileFilterRows = new List<MobileFilterRow>();
        }

        /// <summary>
        /// Builds up to three header rows from captions whose parts are joined by '&amp;'. A title
        /// equal, ignoring case, to the one before it in the same row becomes #cspan so it merges;
        /// a column with no part at that level gets #rspan. For captions "Qty&amp;Sales",
        /// "Amt&amp;Sales", "Note" the rows are [Qty, Amt, Note] and [Sales, #cspan, #rspan], and
        /// no third row is added because no caption has three parts.
        /// </summary>
        private JSONArray CreateColumns(GridField[] filds)
        {
            bool doubleSpan = false; //是否有合并列标题
            bool blockSpan = false; //是否有大合并列标题

            JSONArray multiColumns = new JSONArray();
            JSONArray singleColumns = new JSONArray();
            JSONArray doubleColumns = new JSONArray();
            JSONArray blockColumns = new JSONArray();
            string preName = "";
            string preGroupName = "";

            foreach (GridField item in filds)
            {
                JSONObject singleColumn = new JSONObject();
                JSONObject doubleColumn = new JSONObject();
                JSONObject blockColumn = new JSONObject();

                singleColumn.Put("colKey", item.FieldName);

                // A caption with no '&' splits into one element, so colNameFields[0] is always
                // present; Caption itself must not be null.
                string[] colNameFields = item.Caption.Split('&');

                // preName carries over between iterations, so only adjacent columns with the same
                // title merge; a repeat after a different title starts a new caption.
                if (!StringUtils.EqualsIgnoreCase(colNameFields[0], preName))
                {
                    preName = colNameFields[0];
                    singleColumn.Put("colCaption", preName);
                }
                else
                {
                    singleColumn.Put("colCaption", "#cspan");
                }
                if (colNameFields.Length > 1)
                {
                    if (!StringUtils.EqualsIgnoreCase(colNameFields[1], preGroupName))
                    {
                        preGroupName = colNameFields[1];
                        doubleColumn.Put("colCaption", preGroupName);
                    }
                    else
                    {
                        doubleColumn.Put("colCaption", "#cspan");
                    }
                    doubleSpan = true;
                }
                else
                {
                    doubleColumn.Put("colCaption", "#rspan");
                }
                if (colNameFields.Length > 2)
                {
                    blockColumn.Put("colCaption", colNameFields[2]);
                    blockSpan = true;
                }
                else
                {
                    blockColumn.Put("colCaption", "#rspan");
                }
                singleColumn.Put("colAlign", item.ColAlign);
                singleColumn.Put("colWidth", item.Width);
                singleColumn.Put("colFieldType", GetFieldType(item));
                
                singleColumn.Put("colThousands", item.Thousands);
                singleColumn.Put("colDigits", item.Digits);

                // All three rows get an entry for every field, which keeps their indexes aligned
                // with the column order.
                singleColumns.Add(singleColumn);
                doubleColumns.Add(doubleColumn);
                blockColumns.Add(blockColumn);
            }

            // The first row is always present; the group and top rows are added only when at least
            // one caption reached that level. Third-level titles are never merged.
            multiColumns.Add(singleColumns);
            if (doubleSpan)
            {
                multiColumns.Add(doubleColumns);
            }
            if (blockSpan)
            {
                multiColumns.Add(blockColumns);
            }

            return multiColumns;
        }


        /// <summary>
        /// Decimal and integer fields give "number", date-time fields "date", and everything else,
        /// including a null Field, "text".
        /// </summary>
        private static string GetFieldType(GridField field)
        {
            if (field.Field is DecimalField || field.Field is IntegerField)
            {
                return "number";
            }
            else if (field.Field is DateTimeField)
            {
                return "date";
            }
            else
            {
                return "text";
            }
        }

        /// <summary>
        /// 获取表单Json数据
        /// </summary>
        /// <returns></returns>
        public JSONObject GetJSONData()
        {
            // Relies on _tablefield for SplitAt, which only the table constructor sets. Each row
            // is emitted as an array of single-key objects {FieldName: formatted value}, in the
            // same order as the header columns.
            JSONObject jsonObj = new JSONObject();

            JSONArray jsonRows = new JSONArray();
            JSONArray jsonSummarys = new JSONArray();
            JSONArray rowSpanIndexes = new JSONArray();

            //取数
            DataTable sysReportData = GetData();

            #region 处理返回的Json GridField排序
            // This visible, Seq-ordered array drives the headers, rowSpanIndexes, row cells and
            // summaries, so its positions match across all of them.
            GridField[] gridArray = _dataSource.FieldList.Where(t => t.Visible == true).OrderBy(t => t.Seq).ToArray();
            JSONArray jsonCols = CreateColumns(gridArray);

            // Summaries appear only if some visible decimal field has SummaryType above 0;
            // otherwise the summarys key is left out entirely.
            bool bHaveSummary = gridArray.Any(field => field.Field is DecimalField && (field.Field as DecimalField).SummaryType > 0);
            #endregion

            #region 处理json返回结果

            jsonObj.Put("cols", jsonCols);
            jsonObj.Put("rows", jsonRows);
            jsonObj.Put("splitAt", _tablefield.SplitAt);

            // rowSpanIndexes holds positions within gridArray, not field names.
            for (int i = 0; i < gridArray.Length; i++)
            {
                if (gridArray[i].RowSpan)
                {
                    rowSpanIndexes.Add(i);
                }
            }
            jsonObj.Put("rowSpanIndexes", rowSpanIndexes);

            Dictionary<string, decimal> dicSummary = new Dictionary<string, decimal>();
            if (bHaveSummary)
            {
                jsonObj.Put("summarys", jsonSummarys);
                foreach (var field in gridArray)
                {
                    // Every visible field gets an entry, even ones that are not summed, so the
                    // later lookup never misses; two fields sharing a Field.Key would make Add
                    // throw.
                    dicSummary.Add(field.Field.Key, 0);
                }
            }

            foreach (DataRow dr in sysReportData.Rows)
            {
                JSONArray jsonRow = new JSONArray();
                foreach (GridField field in gridArray)
                {
                    
                    JSONObject fieldObj = new JSONObject();
                    // The raw value is read by FieldName, so every visible field must exist as a
                    // column in the fetched table; display formatting is kept apart from summing.
                    object ovalue = dr[field.FieldName];

                    object fmtValue = FormatValueService.FormatFieldValue(field, ovalue);
                    fieldObj.Put(field.FieldName, fmtValue);

                    jsonRow.Add(fieldObj);

                    // Sums use the raw value, not the formatted one, and skip DBNull: for values
                    // 10.5, DBNull and 2 the column total is 12.5.
                    if (bHaveSummary && field.Field is DecimalField && (field.Field as DecimalField).SummaryType > 0 && !(ovalue is DBNull))
                    {
                        dicSummary[field.Field.Key] += Convert.ToDecimal(ovalue);
                    }
                }
                jsonRows.Add(jsonRow);
            }

            if (bHaveSummary)
            {
                // summaryType is reset to 0 after each field, so a column that is not a summed
                // decimal reports type 0 with its zero total.
                int summaryType = 0;
                foreach (var field in gridArray)
                {
                    if (field.Field is DecimalField && (field.Field as DecimalField).SummaryType > 0)
                    {
                        summaryType = (field.Field as DecimalField).SummaryType;
                    }
                    JSONObject summaryObj = new JSONObject();
                    summaryObj.Put("colKey", field.Field.Key);
                    summaryObj.Put("summaryType", summaryType);
                    summaryObj.Put("summaryValue", dicSummary[field.Field.Key]);
                    jsonSummarys.Add(summaryObj);

                    summaryType = 0;
                }
            }
            #endregion

            return jsonObj;
        }

        /// <summary> 
        /// 得到报表展示的数据
        /// </summary>
        /// <returns></returns>
        public JSONObject GetChartJSONData()
        {
            // Gives the same row and header layout as GetJSONData, but without splitAt,
            // rowSpanIndexes or summaries. It fetches with the chart flag so the before-load event
            // receives the chart field's key.
            JSONObject jsonObj = new JSONObject();
            JSONArray jsonRows = new JSONArray();            

            //取数
            DataTable sysReportData = GetData(true);

            #region 处理返回的Json GridField排序
            GridField[] gridArray = _dataSource.FieldList.Where(t => t.Visible == true).OrderBy(t => t.Seq).ToArray();
            JSONArray jsonCols = CreateColumns(gridArray);
            #endregion

            #region 处理json返回结果

            jsonObj.Put("cols", jsonCols);
            jsonObj.Put("rows", jsonRows);

            Dictionary<string, decimal> dicSummary = new Dictionary<string, decimal>();

            foreach (DataRow dr in sysReportData.Rows)
            {
                JSONArray jsonRow = new JSONArray();
                foreach (GridField field in gridArray)
                {

                    JSONObject fieldObj = new JSONObject();
                    object ovalue = dr[field.FieldName];

                    object fmtValue = FormatValueService.FormatFieldValue(field, ovalue);
                    fieldObj.Put(field.FieldName, fmtValue);

                    jsonRow.Add(fieldObj);
                    
                    if (!dicSummary.ContainsKey(field.Field.Key))
                    {
                        dicSummary.Add(field.Field.Key, 0);
                    }
                    
                }
                jsonRows.Add(jsonRow);
            }
            #endregion

            return jsonObj;
        }

        /// <summary>
        /// 得到图表展示dataTable
        /// </summary>
        /// <returns></returns>
        public DataTable GetChartDataTable()
        {
            // Returns the raw rows of the first page, fetched with the chart flag, without any
            // JSON shaping.
            DataTable sysReportData = GetData(true);
            return sysReportData;
        }


        #region 获取数据
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="IsChart"></param>
        /// <returns></returns>
        private DataTable GetData(bool IsChart = false)
        {
            // Stored procedure results are created once and cached in _dataTable. Later calls
            // reuse them even if MobileFilterRows changed, until DropALLTable clears the cache.
            if (this._isStoredProc)
            {
                if (this._dataTable == null )
                {
                    if (!IsChart)
                    {
                        CreateSqlAndTempTable();
                    }
                    else
                    {
                        CreateSqlAndTempTable(true);
                    }
                }
            }
            else
            {
                // In SQL mode a temporary table name is made on first use. A fresh name always
                // leads to creation. An existing name is checked in the database, and the table is
                // rebuilt under the same name when it has gone missing.
                bool blnResult = !string.IsNullOrEmpty(TableName);
                //如果未创建临时表
                if (!blnResult)
                {
                    TableName = DBServiceHelper.CreateTemporaryTableName(Context.GetQueryDBContext());
                }
                //判断是否存在临时表
                if (blnResult)
                {
                    blnResult = DBServiceHelper.IsExistTable(Context.GetQueryDBContext(), TableName);
                }
                //临时表不存在，需要重新创建
                if (!blnResult)
                {
                    if (!IsChart)
                    {
                        CreateSqlAndTempTable();
                    }
                    else
                    {
                        CreateSqlAndTempTable(true);
                    }
                }
            }
            string orderStr = string.Empty;

            // Only easy report settings supply a sort order; other sources pass an empty order
            // string.
            TableEasyReportSettingInfo ereasy = _dataSource as TableEasyReportSettingInfo;
            if (ereasy != null)
            {
                orderStr = TableEasyReporthelper.GetOrderString(ereasy);
            }
            // Always asks for rows 0 to 1000, so callers see only this first page whatever
            // GetRowCount reports.
            return InnerGetData(Context, TableName, 0, 1000, orderStr);
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        /// <param name="startRow"></param>
        /// <param name="endRow"></param>
        /// <param name="orderInfo"></param>
        /// <returns></returns>
        private DataTable InnerGetData(Context ctx, string tableName, int startRow, int endRow, string orderInfo = null)
        {
            // In stored procedure mode the page is cut from the cached table. With startRow 0 and
            // endRow 1000, as GetData passes, Skip(-1) skips nothing and Take(1001) keeps up to
            // 1001 rows.
            if (this._isStoredProc)
            {
                if (this._dataTable == null)
                {
                    return null;
                }
                IEnumerable<DataRow> ir = this._dataTable.AsEnumerable().Skip(startRow - 1).Take(endRow - startRow + 1);
                DataTable desTb = null;
                // CopyToDataTable throws on an empty sequence, so an empty page is returned as
                // Clone(), which keeps the columns but has no rows.
                if (ir != null && ir.Count() > 0)
                {
                    desTb = ir.CopyToDataTable();
                }
                else
                {
                    desTb = this._dataTable.Clone();
                }
                return desTb;
            }
            // In SQL mode, paging and ordering are done by the service against the temporary
            // table.
            return SysReportServiceHelper.GetData(this.Context, TableName, startRow, endRow, orderInfo);
        }
        #endregion

        /// <summary>
        /// Builds the final query text and materialises it. Easy report sources get their SQL
        /// composed from MobileFilterRows. Other sources have each filter KeyWord replaced as plain
        /// text by its Value, or by an empty string when the value is empty.
        /// </summary>
        private void CreateSqlAndTempTable(bool IsChart = false)
        {
            StringBuilder builder = new StringBuilder();
            string Sql = _dataSource.SQL;
            TableEasyReportSettingInfo ereasy = _dataSource as TableEasyReportSettingInfo;
            if (ereasy != null)
            {
                //拼接取数语句
                Sql = TableEasyReporthelper.GetQuerySql(Context, ereasy, MobileFilterRows);
            }
            else
            {
                foreach (MobileFilterRow ffr in MobileFilterRows)
                {
                    Sql = Sql.Replace(ffr.KeyWord, string.IsNullOrEmpty(ffr.Value) ? "" : ffr.Value);
                }
            }
            //获取系统参数
            List<KeyWordField> kwfields = _dataSource.KeyWordList.Where(k => k.DataSource == "-1").ToList();
            // Keywords whose DataSource is "-1" take system values from GetSysValue; an
            // unrecognised key is replaced by an empty string.
            foreach (KeyWordField keyWord in kwfields)
            {
                var value = GetSysValue(keyWord);
                Sql = Sql.Replace(keyWord.Key, string.IsNullOrEmpty(value) ? "" : value);
            }

            //触发取数前事件
            _mobileView.FireBeforeLoadReportData(IsChart ? _field.Key : _tablefield.Key, ref Sql);

            #region 存储过程
            // Handlers of the before-load event may replace Sql by ref. In stored procedure mode
            // only the SQLType 1 branch uses Sql; the other branch builds its call from the
            // unsubstituted _dataSource.SQL.
            if (this._isStoredProc)
            {
                // For SQLType other than 1, the procedure name is parsed from the text and called
                // against Oracle with typed parameters. SQLType 1 runs the substituted text
                // directly as SQL Server.
                if (_dataSource.SQLType != 1)
                {
                    string proName = "";
                    string proHeader = "";
                    // "execute" is tested first and "exec" only when it did not match, because
                    // "exec" is contained in "execute"; "call" overrides either. "exec p_rpt(@a)"
                    // yields "p_rpt", and so does "call p_rpt @a"; the name is lowercased.
                    if (_dataSource.SQL.Trim().ToLower().IndexOf("execute") != -1)
                    {
                        proHeader = "execute";
                    }
                    if (proHeader == "" && _dataSource.SQL.Trim().ToLower().IndexOf("exec") != -1)
                    {
                        proHeader = "exec";
                    }
                    if (_dataSource.SQL.Trim().ToLower().IndexOf("call") != -1)
                    {
                        proHeader = "call";
                    }
                    proName = proHeader == "" ? _dataSource.SQL.Trim().ToLower() : _dataSource.SQL.Trim().ToLower().Replace(proHeader, "").Trim();
                    if (proName.IndexOf('(') != -1)
                    {
                        proName = proName.Substring(0, proName.IndexOf('('));
                    }
                    else if (proName.IndexOf(' ') != -1)
                    {
                        proName = proName.Substring(0, proName.IndexOf(' '));
                    }
                    List<SqlParam> paraList = new List<SqlParam>();
                    // One input parameter is made per keyword, named "@" plus the key with every
                    // '#' and '@' removed, so "#OrgId#" becomes "@OrgId".
                    foreach (KeyWordField keyWord in _dataSource.KeyWordList)
                    {
                        string keyWordName = keyWord.Key;
                        keyWordName = keyWordName.Replace("#", "");
                        keyWordName = keyWordName.Replace("@", "");
                        DbType dbDataType = DbType.String;
                        object value = null;
                        //先判断参数是否存在
                        MobileFilterRow filterRow = this.MobileFilterRows.Where(f => f.KeyWord == keyWord.Key).FirstOrDefault();
                        if (filterRow != null)
                        {
                            value = filterRow.Value;
                        }
                        dbDataType = ParseFromKeyWordValueType(keyWord.ValueType, ref value);
                        // System keywords override both the filter value and the typed default,
                        // and pass a string even when the declared DbType differs.
                        if (keyWord.DataSource == "-1")
                        {
                            value = GetSysValue(keyWord);
                        }
                        paraList.Add(new SqlParam("@" + keyWordName, dbDataType, value, ParameterDirection.Input));
                    }
                    paraList.Add(new SqlParam("cur", DbType.Object, null, ParameterDirection.Output));
                    proName = "/*dialect*/" + proName;
                    _dataTable = SQLScriptServiceHelper.GetDataFromStoredProc(Context, DatabaseType.Oracle, proName, paraList);
                }
                else
                {
                    _dataTable = SQLScriptServiceHelper.GetDataFromStoredProc(Context, DatabaseType.MS_SQL_Server, "/*dialect*/" + Sql, null);
                }
                //返回临时表
                if (!_dataTable.Columns.Contains(RPT_IDENTITYID))
                {
                    _dataTable.Columns.Add(RPT_IDENTITYID, typeof(Int64));
                }
                // Rows are numbered 1, 2, 3 and so on in result order, overwriting any FIDENTITYID
                // the procedure returned, so the cached table carries the same identity column as
                // a temporary table.
                Int64 identityid = 1;
                foreach (DataRow row in _dataTable.Rows)
                {
                    row[RPT_IDENTITYID] = identityid++;
                }
            #endregion
            }
            else
            {
                // SQLType 1 and 3 use SELECT INTO with ROW_NUMBER over a constant column, which
                // numbers rows from 1 without imposing an order; other types use CREATE TABLE AS
                // with ROWNUM. Either way the table gets a FIDENTITYID column.
                if (this._dataSource.SQLType == 1 || _dataSource.SQLType == 3)
                {
                    builder.AppendFormat("Select B.*,ROW_NUMBER() OVER(ORDER BY FIDENTITYID_SEQ) FIDENTITYID INTO {0} FROM (", TableName);
                    builder.AppendFormat("Select A.*,1 FIDENTITYID_SEQ FROM ({0}) A", Sql);
                    builder.AppendLine(") B");
                }
                else
                {
                    //存储临时表
                    builder.AppendFormat("CREATE TABLE {0} AS SELECT A.*, ROWNUM  FIDENTITYID FROM ({1}) A", TableName, Sql);
                }
                if (this._dataSource.SQLType == 1 || _dataSource.SQLType == 2)
                {
                    builder.Insert(0, "/*dialect*/");
                }
                // Runs as a single-statement batch, leaving the full result in the temporary table
                // for InnerGetData to page over.
                ListDataServiceHelper.ExecuteBatch(this.Context, new List<string> { builder.ToString() });
            }
        }

        /// <summary>
        /// Resolves three system keywords from the current context; any other key yields an empty
        /// string. For a user in organisations 1 and 5, _CurrentUserOrgIds_ gives "1,5", and an
        /// empty organisation list gives "".
        /// </summary>
        private string GetSysValue(KeyWordField item)
        {
            switch (item.Key)
            {
                case "_CurrentUserId_": //当前用户id
                    long currentUserId = Context.UserId;
                    return currentUserId.ToString();

                case "_CurrentOrgUnitId_": //当前组织id
                    long currentOrgUnitId = Context.CurrentOrganizationInfo.ID;
                    return currentOrgUnitId.ToString();

                case "_CurrentUserOrgIds_": //当前用户所有组织，逗号分隔

                    string currentUserOrgIds = "";
                    List<long> orgIds = PermissionServiceHelper.GetUserOrg(Context).Select(org => org.Id).ToList();
                    if (orgIds != null && orgIds.Count() > 0)
                    {
                        currentUserOrgIds = string.Join<long>(",", orgIds);
                    }
                    return currentUserOrgIds;
            }
            return "";
        }


        /// <summary>
        /// Maps a keyword's ValueType code to a DbType and fills a default when no value was given:
        /// 1 gives string "", 2 decimal 0, 3 Int32 0, 4 the system date, 5 the system date-time and
        /// 6 its time of day. Given values are kept as-is for codes 1 to 3 but go through
        /// Convert.ToDateTime for 4 to 6, which throws on unparsable text. Any other code forces
        /// String with an empty value, discarding the input.
        /// </summary>
        private DbType ParseFromKeyWordValueType(long keyWordValueType, ref object defaultvalue)
        {
            DbType result;
            switch (keyWordValueType)
            {
                case 1:
                    result = DbType.String;
                    defaultvalue = defaultvalue == null ? "" : defaultvalue;
                    break;
                case 2:
                    result = DbType.Decimal;
                    defaultvalue = defaultvalue == null ? 0 : defaultvalue;
                    break;
                case 3:
                    result = DbType.Int32;
                    defaultvalue = defaultvalue == null ? 0 : defaultvalue;
                    break;
                case 4:
                    result = DbType.Date;
                    defaultvalue = defaultvalue == null ? TimeServiceHelper.GetSystemDateTime(Context).Date : Convert.ToDateTime(defaultvalue).Date;
                    break;
                case 5:
                    result = DbType.DateTime;
                    defaultvalue = defaultvalue == null ? TimeServiceHelper.GetSystemDateTime(Context) : Convert.ToDateTime(defaultvalue);
                    break;
                case 6:
                    result = DbType.Time;
                    defaultvalue = defaultvalue == null ? TimeServiceHelper.GetSystemDateTime(Context).TimeOfDay: Convert.ToDateTime(defaultvalue).TimeOfDay;
                    break;
                default:
                    result = DbType.String;
                    defaultvalue = "";
                    break;
            }
            return result;
        }

        /// <summary>
        /// 电子表单关闭前操作
        /// </summary>
        public void Close()
        {
            //销毁临时表
            DropALLTable();
        }

        /// <summary>
        /// 获取取数行数
        /// </summary>
        /// <returns></returns>
        public int GetRowCount()
        {
            // In stored procedure mode the count covers the whole cached result, not the page
            // GetData returns, and is 0 before any read. In SQL mode it counts the temporary
            // table's rows.
            if (this._isStoredProc)
            {
                if (this._dataTable != null)
                {
                    return _dataTable.Rows.Count;
                }
                else
                {
                    return 0;
                }

            }
            return ListDataServiceHelper.GetRowCount(Context, TableName);
        }

        /// <summary>
        /// 销毁临时表
        /// </summary>
        public void DropALLTable()
        {
            // Stored procedure mode only drops the cache, so the next read runs the procedure
            // again. SQL mode drops the temporary table if it still exists and clears TableName,
            // so the next GetData makes a new name and rebuilds.
            if (this._isStoredProc)
            {
                this._dataTable = null;
                return;
            }
            //清除临时表
            if (!String.IsNullOrWhiteSpace(TableName))
            {
                if (DBServiceHelper.IsExistTable(Context.GetQueryDBContext(), TableName))
                {
                    DBServiceHelper.DropTable(Context.GetQueryDBContext(), new HashSet<string>() { TableName });
                }
                TableName = null;
            }
        }
    }
}
