using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Transactions;
using System.Text.RegularExpressions;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Enums;
using System.Linq;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.BD.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.DynamicForm;

using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
namespace IxbeNo.SCM.App.Stock.Report
{
    [Description("库存负结余预警服务端插件"), DisplayName("库存负结余预警")]
    public class StockNegativeRpt : StockRptCommon
    {
        /// <summary>
        /// Label written into FBILLNAME of both kinds of opening row (FORDERBY -300 and -100) that
        /// GetQcDataInsertSql inserts, loaded through the resource manager so it follows the user's
        /// language.
        /// </summary>
        protected string FInitBillName = ResManager.LoadKDString("起始数量", "004021000024552", SubSystemType.SCM);

        /// <summary>
        /// 库存地点编码辅助资料
        /// </summary>
        protected Dictionary<string, KeyValuePair<string, string>> StockLocNumbers;

        /// <summary>
        /// Set only when the report is opened by the background warning service. SetRptDate later
        /// reassigns it: to a single space when it is empty on Oracle, and to an empty string in
        /// every other case.
        /// </summary>
        private string _scheduleId = "";    // 计划任务Id

        private DataTable _dtbFilter;

        /// <summary>
        /// Copied from filter.IsRefresh on each GetList. SetSourceFormRptFilter applies the passed
        /// parameters only while this is false, so a refresh keeps whatever filter values are set
        /// by then.
        /// </summary>
        private bool _isRefresh;

        private string _negativeWarnId;

        /// <summary>
        /// 起始日期
        /// </summary>
        private DateTime BeginDate;

        /// <summary>
        /// 是否存在负的结存数据
        /// </summary>
        private bool hasNegativeData;

        /// <summary>
        /// base.Initialize runs first, so the report settings below replace the defaults it sets.
        /// The report is a grouped-summary moving report, and the form id, bill key and bill type
        /// field names tell the framework which columns to use to open the source bill of a row.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.ReportProperty.IsGroupSummary = true;
            this.ReportProperty.ReportType = ReportType.REPORTTYPE_MOVE;
            this.ReportProperty.FormIdFieldName = "FFORMID";//处理("查看源单")所需字段
            this.ReportProperty.BillKeyFieldName = "FBILLID";//处理("查看源单")所需字段
            this.ReportProperty.BillTypeFieldName = "FBILLTYPE";//处理("查看源单")所需字段
            this.ReportProperty.ReportName = new LocaleValue(ResManager.LoadKDString("库存负结余预警", "004021000024566", SubSystemType.SCM), this.Context.UserLocale.LCID);

            this.ReportProperty.PrimaryKeyFieldName = "FBILLNO";  // 不需要合计，可以用单据编号序时

            this.ReportProperty.IsUIDesignerColumns = true;

            SetDspInsteadColumns();
            SetDecimalControl();

            // 注册支持批量引入的单据
            RegisterRptBill("STK_StockNegativeRpt");

            _rptType = RptType.Negative;
        }

        /// <summary>
        /// 满足过滤条件的分组数据
        /// </summary>
        /// <param name="filter">参数</param>
        /// <returns>返回值</returns>
        public override DataTable GetList(IRptParams filter)
        {
            // Runs once per query. It reads the filter, returns early when no stock organization
            // is chosen, and otherwise builds the full and list tables and fills pageDt, which it
            // returns. _isBusy is true while that work runs.
            WriteDebugInfo("Begin GetList");
            //过滤条件
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            string newFilter = "";
            _isRefresh = filter.IsRefresh;
            // Cleared on every call so a parent filter from an earlier query does not carry into
            // this one.
            parentFilter = string.Empty;

            //客户化是否重新设置报表过滤条件标志
            var openParameter =
                ((Dictionary<string, object>)filter.CustomParams)["OpenParameter"]
                    as Dictionary<string, object>;
            // Only a caller that passes SrcBillFormId can preset the filter; a normal user query
            // goes straight on with its own custom filter.
            if (openParameter != null && openParameter.ContainsKey("SrcBillFormId"))
            {
                SetSourceFormRptFilter(filter, openParameter);
            }

            if (string.IsNullOrWhiteSpace(newFilter))
            {
                // With no stock organization the existing pageDt goes back unchanged and no tables
                // are created or filled.
                if (customFilter["StockOrgId"] == null ||
                    string.IsNullOrWhiteSpace(customFilter["StockOrgId"].ToString()))
                {
                    return pageDt;
                }
            }

            _isBusy = true;

            CreateFullTbl();
            CreateListTbl();
            // The stock organization ids are kept as a string in stkOrgIdCollect for later steps
            // in the base class.
            stkOrgIdCollect = string.IsNullOrWhiteSpace(newFilter) ? customFilter["StockOrgId"].ToString() : newFilter;
            // Same precedence as SetSourceFormRptFilter: a parent report's filter wins over this
            // request's own custom filter, so the organization dates come from the filter that was
            // actually changed.
            GetOrgDate(ParentReportCustomerFilter ?? filter.FilterParameter.CustomFilter);

            GetPageDt(filter);

            WriteDebugInfo("End GetList");
            _isBusy = false;
            return pageDt;
        }

        /// <summary>
        /// 设置来源表单的报表过滤条件
        /// </summary>
        /// <param name="filter">报表参数</param>
        /// <param name="opParameter">传来的操作参数</param>
        private void SetSourceFormRptFilter(IRptParams filter, Dictionary<string, object> opParameter)
        {
            // Values are written into the parent report's filter when there is one, otherwise into
            // this request's custom filter, so the later steps read them from the same object
            // GetList passes to GetOrgDate.
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            if (ParentReportCustomerFilter != null)
            {
                customFilter = ParentReportCustomerFilter;
            }

            string srcBillFormId = opParameter["SrcBillFormId"].ToString();
            // Applies only on the first open and only when the caller is
            // StockNegativeWarmBGService; any other caller, or a refresh, leaves the filter as it
            // is.
            if (!_isRefresh && StringUtils.EqualsIgnoreCase(srcBillFormId, "StockNegativeWarmBGService"))
            {
                customFilter["StockOrgId"] = opParameter["OrgId"];
                // DateTime.Parse follows the current culture and throws FormatException on a
                // string it cannot read; a missing key throws KeyNotFoundException.
                BeginDate =
                    DateTime.Parse(opParameter["BeginDate"].ToString());
                customFilter["BeginDate"] = BeginDate;
                customFilter["EndDate"] =
                    DateTime.Parse(opParameter["EndDate"].ToString());
                // Convert.ToString on a null object returns an empty string, so an absent id value
                // becomes "" rather than null.
                _negativeWarnId = Convert.ToString(opParameter["NegativeWarnId"]);
                _scheduleId = Convert.ToString(opParameter["ScheduleId"]);
                // 其他参数设置
                string filterString = Convert.ToString(opParameter["FilterString"]);    // 过滤条件
                // The passed filter string refers to flex fields by dotted paths;
                // FilterStringConvert rewrites them into the column names of the report table
                // before the framework applies the filter.
                filter.FilterParameter.FilterString = FilterStringConvert(filterString);    // 过滤条件交给filter处理
                customFilter["DateOrderType"] =
                    Convert.ToString(opParameter["DateOrderType"]);    // 日期排序方式
                customFilter["ShowForbidMaterial"] =
                    Convert.ToBoolean(opParameter["ShowForbidMaterial"]);    // 显示禁用物料
                customFilter["SplitPageByOwner"] =
                    Convert.ToBoolean(opParameter["SplitPageByOwner"]);    // 货主分页
                customFilter["SplitPageByOrg"] =
                    Convert.ToBoolean(opParameter["SplitPageByOrg"]);    // 库存组织分页
                // These four values are forced whatever the caller sent, so a warning run always
                // uses bills with status C and leaves stock adjustment, inner transfer and WMS
                // receive records in.
                customFilter["BillStatus"] = "C";  //单据状态
                customFilter["NoStockAdjust"] = false; //不含库存事务处理单
                customFilter["NoInnerTrans"] = false;  //不含即时库存异动
                customFilter["IncludReceive"] = false;  //包含WMS分步式异动记录
            }
        }

        /// <summary>
        /// 过滤条件转换
        /// </summary>
        /// <param name="filterString">过滤条件</param>
        /// <returns></returns>
        private string FilterStringConvert(string filterString)
        {
            // Both patterns find a flex field path: the field name, any one character, a shortest
            // run of non-space characters, any one character, then F and everything up to the next
            // whitespace. The match is case-insensitive.
            Regex pattern1 = new Regex(@"(FAUXPROPID.\S+?.F\S+)", RegexOptions.IgnoreCase);
            Regex pattern2 = new Regex(@"(FSTOCKLOCID.\S+?.F\S+)", RegexOptions.IgnoreCase);
            MatchCollection mc = pattern1.Matches(filterString);
            if (mc.Count > 0)
            {
                foreach (Match match in mc)
                {
                    string srcStr = match.Groups[0].ToString();
                    // Every dot inside the match becomes a double underscore and the trailing
                    // FNumber or FDataValue becomes Number or Name. Example:
                    // FAUXPROPID.FF1.FNumber = 'A' becomes FAUXPROPID__FF1__Number = 'A', and the
                    // renaming below turns it into FAUXPROPIDB__FF1__Number = 'A'.
                    string objStr = match.Groups[0].ToString().Replace(".", "__");
                    filterString = filterString.Replace(srcStr, objStr).Replace("__FNumber", "__Number")
                        .Replace("__FDataValue", "__Name");
                }
            }
            // Same rewriting for stock-location paths, except that FName rather than FDataValue is
            // mapped to Name.
            MatchCollection mc1 = pattern2.Matches(filterString);
            if (mc1.Count > 0)
            {
                foreach (Match match in mc1)
                {
                    string srcStr = match.Groups[0].ToString();
                    string objStr = match.Groups[0].ToString().Replace(".", "__");
                    filterString = filterString.Replace(srcStr, objStr).Replace("__FNumber", "__Number")
                        .Replace("__FName", "__Name");
                }
            }

            // Every remaining FAUXPROPID and FSTOCKLOCID, rewritten or not, gets a B suffix, and
            // plain .FNumber or .FName suffixes are then dropped. Example: FSTOCKLOCID.FNumber =
            // '1' does not match pattern2 and ends up as FSTOCKLOCIDB = '1'.
            filterString = filterString.Replace("FAUXPROPID", "FAUXPROPIDB").Replace("FSTOCKLOCID", "FSTOCKLOCIDB");
            filterString = filterString.Replace(".FNumber", "").Replace(".FName", "");
            return filterString;
        }


        /// <summary>
        /// 构造报表的权限SQL
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // Builds the data of one page into tableName. It returns at once when the page list is
            // empty, records the table in tmpTableNames, then runs three steps: detail rows,
            // quantity updates with opening rows, and the final numbered table.
            List<BaseDataTempTable> listBaseDataTempTable = filter.BaseDataTempTable;
            if (CacheDataList == null || CacheDataList.Count == 0) return;
            _isBusy = true;
            tmpTableNames.Add(tableName);
            using (new SessionScope())
            {
                ReBuildCurPageTable();
                WriteDebugInfo(string.Format("Begin BuilderReportSqlAndTempTable, Page {0}", filter.CurrentPosition));
                SetFilter(filter);
                // The cached list row of the current page decides the pager: the stock
                // organization alone, or the organization plus owner type and owner when pages are
                // split by owner. An out-of-range CurrentPosition throws here.
                DataRow row = CacheDataList[filter.CurrentPosition];
                pagerParm = isSplitPageByOwner
                    ? new StockRptPager(Convert.ToInt64(row["FSTOCKORGID"]), row["FOWNERTYPEID"].ToString(),
                        Convert.ToInt64(row["FOWNERID"]))
                    : new StockRptPager(Convert.ToInt64(row["FSTOCKORGID"]));
                string strOrderBy = string.Empty;
                // Returns the comma list of grouping columns used in the opening-row inserts and
                // appends their sort columns to strOrderBy, which SetRptDate then extends.
                string strInvGroup = GetInvGroupFieldSql(filter, ref strOrderBy);
                List<SqlObject> lstSql = new List<SqlObject>();

                // 1、创建临时表，并插入期初数据
                GetDetailDataSql(lstSql, listBaseDataTempTable, "STK_StockNegativeRpt");
                foreach (SqlObject item in lstSql)
                {
                    DBUtils.ExecuteWithTime(Context, item.Sql, item.Param, 60);
                }

                lstSql.Clear();
                this.UpdateCreatorName(this.tmpRptTbl);
                WriteDebugInfo(string.Format("Begin BuilderReportSqlAndTempTable, mid {0}", filter.CurrentPosition));

                // 2、更新发生数量+过滤物料
                SetMoreFilterFormat();
                // The quantity update must run before the opening rows are built, because
                // GetQcDataInsertSql sums the opening quantities already stored in tmpRptTbl. Both
                // go in one batch, in list order.
                GetUpdateStkQtySql(lstSql);
                GetQcDataInsertSql(lstSql, strInvGroup);
                DBUtils.ExecuteBatch(Context, lstSql);
                lstSql.Clear();
                CreateRptTableIndex();
                foreach (SqlObject item in lstSql)
                {
                    DBUtils.ExecuteWithTime(Context, item.Sql, item.Param, 60);
                }

                // 3、生成最终数据表
                SetRptDate(tableName, strInvGroup, strOrderBy, filter);
                DropBuilderSessionTempTable();

                // 删除临时表+释放资源
                WriteDebugInfo(string.Format("End BuilderReportSqlAndTempTable, Page {0}", filter.CurrentPosition));
                _isBusy = false;
            }
        }



        /// <summary>
        /// 生成可供查询的最终数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="strInvGroup">返回值</param>
        /// <param name="strOrderBy">返回值</param>
        /// <param name="filter">参数</param>
        private void SetRptDate(string tableName, string strInvGroup, string strOrderBy, IRptParams filter)
        {
            // Turns tmpRptTbl into the final page table in steps: copy the filtered rows with a
            // sequence number into a work table, compute a group key and running base balance for
            // each row in memory, merge them back, delete the groups that never go negative,
            // number the rest into tableName, and store warning rows when a warning id was passed.
            // The work table is dropped at the end.
            List<SqlObject> lstSql = new List<SqlObject>();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strAdd = new StringBuilder();

            // 排序字段（收发方向）
            strAdd.AppendLine(" ,(CASE WHEN (FSTOCKIO = 'I' AND FSTOCKINQTY > 0) THEN 1 ");
            strAdd.AppendLine("        WHEN (FSTOCKIO = 'O' AND FSTOCKOUTQTY < 0) THEN 2 ");
            strAdd.AppendLine("        WHEN (FSTOCKIO = 'O' AND FSTOCKOUTQTY > 0) THEN 3 ");
            strAdd.AppendLine("        WHEN (FSTOCKIO = 'I' AND FSTOCKINQTY < 0) THEN 4 ");
            strAdd.AppendLine("        ELSE 0  END) AS FSORTID ");

            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            // DateOrderType 2 sorts same-day rows by approve date, any other value by create date;
            // Convert.ToInt64 gives 0 for null, which falls to create date.
            long lngDateOrderType = Convert.ToInt64(customFilter["DateOrderType"]);
            if (lngDateOrderType == 2)  // 审核日期
            {
                strOrderBy += "FORDERBY ASC,FDATE ASC,FAPPROVEDATE ASC,FBILLNAME ASC,FGUID ASC ";
            }
            else
            {
                strOrderBy += "FORDERBY ASC,FDATE ASC,FCREATEDATE ASC,FBILLNAME ASC,FGUID ASC ";
            }

            // The order list fills the placeholder in KSQL_SEQ, so the sequence column of the work
            // table follows the report order.
            KSQL_SEQ = string.Format(KSQL_SEQ, strOrderBy);

            string strByStock = "";
            // With this option, rows of FORDERBY -200 or 0 that have neither inbound nor outbound
            // quantity are left out; rows with other FORDERBY values stay.
            if (isNoHappenNoShow)
            {
                strByStock = " (FBASEINQTY <> 0 OR FBASEOUTQTY <> 0 OR FORDERBY NOT IN (-200,0)) AND ";
            }

            // 插入数据
            IDBService dbService = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
            // When no name comes back, the SELECT writes straight into tableName and the index and
            // final-table steps below are skipped.
            string seqTableName = dbService.CreateTemporaryTableName(Context);
            if (isNoHappenNoShow)
            {
                strByStock = " (FBASEINQTY <> 0 OR FBASEOUTQTY <> 0 OR FORDERBY NOT IN (-200,0)) AND ";
            }

            strSql.AppendFormat("SELECT {0}.*,{1} INTO {2}  ", this.tmpRptTbl, KSQL_SEQ,
                string.IsNullOrWhiteSpace(seqTableName) ? tableName : seqTableName);
            strSql.AppendFormat(" FROM (SELECT FGUID,{0},", GetListPageFieldSql());
            strSql.AppendLine(GetRptFieldSql(true));
            strSql.AppendLine(strAdd.ToString());
            strSql.AppendFormat("FROM {0} ) {0} ", this.tmpRptTbl);
            // moreFilterFormat already contains its WHERE, so the row condition is joined with
            // AND; without it a bare WHERE starts the clause.
            strSql.AppendLine(string.IsNullOrWhiteSpace(this.moreFilterFormat)
                ? " WHERE "
                : this.moreFilterFormat + " AND ");
            // Only opening rows (-100), detail rows (0) and rows of 100 or 200 reach the work
            // table, so the -300 and -200 rows used to build the openings are left behind.
            strSql.AppendFormat(" {0} FORDERBY IN (-100,0,100,200)", strByStock);
            strSql.AppendFormat(" ORDER BY {0} ", strOrderBy);
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
            if (!string.IsNullOrWhiteSpace(seqTableName))
            {
                // The index name is the upper-cased table name with TMP replaced by IU, and the IF
                // NOT EXISTS check stops a second CREATE of the same index.
                string strCreateIndex = string.Format(
                    " IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FIDENTITYID)",
                    seqTableName.ToUpperInvariant().Replace("TMP", "IU"), seqTableName);
                lstSql.Add(new SqlObject(strCreateIndex, new List<SqlParam>()));
            }

            DBUtils.ExecuteBatch(Context, lstSql);
            lstSql.Clear();

            // Session table keyed on FIDENTITYID that receives the values computed below, so a
            // single MERGE can copy them back onto the work table.
            string strTmpFilter = dbService.CreateSessionTemplateTable(Context, "TM_STK_SUMFJCAMOUNT",
                "(FIDENTITYID INT PRIMARY KEY,\r\n                                                                                                                FJCAMOUNT DECIMAL(23,10),\r\n                                                                                                                FBASEJCQTY DECIMAL(23,10),\r\n                                                                                                                FBASEQCQTY DECIMAL(23,10),\r\n                                                                                                                FBASEINQTY DECIMAL(23,10),\r\n                                                                                                                FBASEOUTQTY DECIMAL(23,10))");
            // The in-memory table repeats the session table's columns, which BulkInserts needs to
            // load it by table name; each column refuses nulls and defaults to zero.
            DataTable dt = new DataTable();
            DataColumn column = new DataColumn("FIDENTITYID", typeof(int));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);
            column = new DataColumn("FJCAMOUNT", typeof(decimal));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);
            column = new DataColumn("FBASEJCQTY", typeof(decimal));
            column.AllowDBNull = false;
            column.DefaultValue = "0";
            dt.Columns.Add(column);
            column = new DataColumn("FBASEQCQTY", typeof(decimal));
            column.AllowDBNull = false;
            column.DefaultValue = "0";
            dt.Columns.Add(column);
            column = new DataColumn("FBASEINQTY", typeof(decimal));
            column.AllowDBNull = false;
            column.DefaultValue = "0";
            dt.Columns.Add(column);
            column = new DataColumn("FBASEOUTQTY", typeof(decimal));
            column.AllowDBNull = false;
            column.DefaultValue = "0";
            dt.Columns.Add(column);
            decimal orderBySum = 0;

            DataRow newRow;
            // Maps each group key to the running base balance reached so far in that group.
            Dictionary<decimal, decimal> dic = new Dictionary<decimal, decimal>();
            using (IDataReader reader = DBUtils.ExecuteReader(Context,
                       string.Format("SELECT FIDENTITYID,FJCAMOUNT,FORDERBY,FBASEQCQTY,FBASEINQTY,FBASEOUTQTY FROM {0}",
                           seqTableName)))
            {
                while (reader.Read())
                {
                    orderBySum += Convert.ToDecimal(reader["FORDERBY"] ?? "0"); //  累计排序值，作为分组标识
                    int identityId = Convert.ToInt32(reader["FIDENTITYID"] ?? "0");
                    decimal baseqcqty = Convert.ToDecimal(reader["FBASEQCQTY"] ?? "0");
                    decimal baseinqty = Convert.ToDecimal(reader["FBASEINQTY"] ?? "0");
                    decimal baseoutqty = Convert.ToDecimal(reader["FBASEOUTQTY"] ?? "0");
                    // The row's own opening plus inbound minus outbound is added to the group's
                    // running total. Example with FORDERBY -100, 0, 0: the opening row has opening
                    // 5 and sets key -100 to 5; a detail row with outbound 8 gives 5 - 8 = -3; a
                    // detail row with inbound 4 gives 1.
                    decimal basejcqty = baseqcqty + baseinqty - baseoutqty;
                    // A new FORDERBY -100 row lowers the cumulative sum and therefore starts a new
                    // key, while detail rows with FORDERBY 0 keep the key of the opening row above
                    // them. Example: -100, 0, 0, -100, 0 give the keys -100, -100, -100, -200,
                    // -200.
                    if (dic.Keys.Contains(orderBySum))
                    {
                        basejcqty = basejcqty + dic[orderBySum];
                        dic[orderBySum] = basejcqty;
                    }
                    else
                    {
                        dic.Add(orderBySum, basejcqty);
                    }

                    newRow = dt.NewRow();
                    newRow.BeginEdit();
                    newRow["FIDENTITYID"] = identityId;
                    // FJCAMOUNT holds the group key here, not an amount; the delete below only
                    // reads FBASEJCQTY and the dimension columns, and the final numbering sorts on
                    // FJCAMOUNT.
                    newRow["FJCAMOUNT"] = orderBySum;
                    newRow["FBASEJCQTY"] = basejcqty;
                    newRow["FBASEQCQTY"] = baseqcqty;
                    newRow["FBASEINQTY"] = baseinqty;
                    newRow["FBASEOUTQTY"] = baseoutqty;
                    newRow.EndEdit();
                    dt.Rows.Add(newRow);
                }
            }

            // Naming the DataTable after the session table is how BulkInserts knows where to load
            // the rows.
            dt.TableName = strTmpFilter;
            DBUtils.BulkInserts(Context, dt);
            // Copies the group key and running balance onto the work-table rows with the same
            // FIDENTITYID; rows without a match keep their earlier values.
            string strUpdateSql = string.Format(@"MERGE INTO {0} IT
                                            USING {1} IT2
                                            ON ( IT.FIDENTITYID = IT2.FIDENTITYID )
                                            WHEN MATCHED THEN
                                                UPDATE SET IT.FJCAMOUNT = IT2.FJCAMOUNT ,
                                                           IT.FBASEJCQTY = IT2.FBASEJCQTY", seqTableName,
                strTmpFilter);
            DBUtils.Execute(Context, strUpdateSql);
            if (!string.IsNullOrWhiteSpace(strTmpFilter))
            {
                dbService.DropSessionTemplateTable(Context, strTmpFilter);
            }

            strSql.Clear();


            // Groups the work table by the fifteen dimension columns, with null produce and expiry
            // dates replaced by 1900-01-01 so that nulls compare equal in the GROUP BY and the
            // join. A group whose count of rows equals its count of rows with a balance of zero or
            // more never goes negative, and its rows between its lowest and highest FIDENTITYID
            // are deleted. Example: balances 5, 2, 0 give 3 = 3 and are deleted; 5, -3, 1 give 3
            // against 2 and stay.
            strSql.AppendLine(string.Format(@" DELETE FROM {0} WHERE FIDENTITYID IN(
                        SELECT T4.FIDENTITYID FROM {0} T4 INNER JOIN (
                               --T2过滤出非负结余数量的记录 并生成T3
                               SELECT T2.* FROM (SELECT ISNULL(MAX(TPD.FIDENTITYID), 0) FMAXID, ISNULL(MIN(TPD.FIDENTITYID), 0) FMINID,COUNT(TPD.FIDENTITYID) FCOUNT,SUM(TPD.FJCQTYOK) FJCCOUNT, 
                                                        TPD.FMATERIALID,TPD.FAUXPROPID,TPD.FLOTNO,ISNULL(TPD.FPRODUCEDATE,{1}) FPRODUCEDATE,ISNULL(TPD.FEXPIRYDATE,{1}) FEXPIRYDATE,TPD.FBOMID,
                                                        TPD.FMTONO,TPD.FSTOCKORGID,TPD.FSTOCKID,TPD.FSTOCKLOCID,TPD.FSTOCKSTATUSID,TPD.FOWNERID,TPD.FOWNERTYPEID,TPD.FKEEPERID,TPD.FKEEPERTYPEID
                                                         --找出结存为负的并标注
                                                   FROM (SELECT  FBASEJCQTY ,
                                                            (CASE WHEN FBASEJCQTY >= 0 THEN 1 ELSE 0 END) FJCQTYOK,                                  
                                                            FIDENTITYID ,  
                                                            FBASEQCQTY ,
                                                            FBASEINQTY ,
                                                            FBASEOUTQTY ,
                                                            FMATERIALID ,
                                                            FAUXPROPID ,
                                                            FLOTNO ,
                                                            ISNULL(FPRODUCEDATE,{1}) FPRODUCEDATE ,
                                                            ISNULL(FEXPIRYDATE,{1}) FEXPIRYDATE ,
                                                            FBOMID ,
                                                            FMTONO ,
                                                            FSTOCKORGID ,
                                                            FSTOCKID ,
                                                            FSTOCKLOCID ,
                                                            FSTOCKSTATUSID ,
                                                            FOWNERID ,
                                                            FOWNERTYPEID ,
                                                            FKEEPERID ,
                                                            FKEEPERTYPEID
                                                      FROM  {0}) TPD                                  
                                               GROUP BY FMATERIALID,FAUXPROPID,FLOTNO,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FMTONO,FSTOCKORGID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FOWNERID,FOWNERTYPEID,FKEEPERID,FKEEPERTYPEID
                                    ) T2
                            WHERE T2.FCOUNT = T2.FJCCOUNT) T3
                           ON (T4.FMATERIALID = T3.FMATERIALID
            			  AND T4.FAUXPROPID = T3.FAUXPROPID
            			  AND T4.FLOTNO = T3.FLOTNO
            			  AND ISNULL(T4.FPRODUCEDATE,{1}) = T3.FPRODUCEDATE
            			  AND ISNULL(T4.FEXPIRYDATE,{1}) = T3.FEXPIRYDATE
            			  AND T4.FBOMID = T3.FBOMID
            			  AND T4.FMTONO = T3.FMTONO
            			  AND T4.FSTOCKORGID = T3.FSTOCKORGID
            			  AND T4.FSTOCKID = T3.FSTOCKID
            			  AND T4.FSTOCKLOCID = T3.FSTOCKLOCID
            			  AND T4.FSTOCKSTATUSID = T3.FSTOCKSTATUSID
            			  AND T4.FOWNERID = T3.FOWNERID
            			  AND T4.FOWNERTYPEID = T3.FOWNERTYPEID
            			  AND T4.FKEEPERID = T3.FKEEPERID
            			  AND T4.FKEEPERTYPEID = T3.FKEEPERTYPEID  
                          AND T4.FIDENTITYID BETWEEN T3.FMINID AND T3.FMAXID))", seqTableName,
                GetDateFormat("1900-01-01")));
            // The delete is only queued here; it runs in the batch below before the final table
            // and the warning rows, so both see only groups with a negative balance.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

            // 生成最终数据
            if (!string.IsNullOrWhiteSpace(seqTableName))
            {
                strSql.Clear();
                // Copies the remaining rows into tableName, and ROW_NUMBER ordered by group key,
                // FORDERBY, date and approve or create date becomes their new FIDENTITYID, which
                // the page read uses as its identity.
                strSql.AppendFormat(" SELECT {0},", GetListPageFieldSql());
                strSql.AppendLine(GetRptFieldSql(true));
                strSql.AppendLine(strAdd.ToString());
                strSql.AppendFormat(
                    " , ROW_NUMBER() OVER(ORDER BY FJCAMOUNT ASC,FORDERBY ASC,FDATE ASC,{2} ASC) FIDENTITYID INTO {0} FROM {1} ",
                    tableName, seqTableName, lngDateOrderType == 2 ? "FAPPROVEDATE" : "FCREATEDATE");
                strSql.AppendFormat(" ORDER BY FIDENTITYID ", strOrderBy);
                lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
            }

            // 更新库存负结余预警相关信息
            strSql.Clear();
            var openParameter =
                    ((Dictionary<string, object>)filter.CustomParams)["OpenParameter"]
                        as Dictionary<string, object>;
            // Warning rows are written only for a StockNegativeWarmBGService call that carries a
            // non-blank NegativeWarnId.
            if (openParameter != null && 
                openParameter.ContainsKey("SrcBillFormId") &&
                StringUtils.EqualsIgnoreCase(openParameter["SrcBillFormId"].ToString(), "StockNegativeWarmBGService") &&
                !string.IsNullOrWhiteSpace(openParameter["NegativeWarnId"].ToString()))
            {
                // The current-time function is chosen by database type: GETDATE() on SQL Server,
                // SYSDATE otherwise.
                string strNow = this.Context.DatabaseType == DatabaseType.MS_SQL_Server ? "GETDATE()" : "SYSDATE";
                _scheduleId = string.IsNullOrWhiteSpace(_scheduleId) &&
                              this.Context.DatabaseType == DatabaseType.Oracle ? " " : "";
                string formatBeginDate = GetDateFormat(BeginDate.ToString("yyyy-MM-dd"));
                // One warning entry is stored for each row left in the work table. FORDERBY
                // receives the date order type, FCOUNT the running base balance, FDATE the row's
                // own date when FSORTID is positive and BeginDate otherwise, and the owner number
                // comes from the owner view through a left join, so owners missing there get a
                // null number.
                strSql.AppendFormat(@"INSERT INTO T_STK_NEGATIVEWARNENTRY(FID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FOWNERNUMBER,FOWNERNAME,FKEEPERTYPEID,FKEEPERID,FKEEPERNUMBER,FKEEPERNAME
                                                 ,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FBOMNO,FMATERIALTYPEID,FMATERIALTYPENAME,FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FMATERIALMODEL,FMATERIALGROUP
                                                 ,FERPCLSID,FAUXPROPID,FAUXPROP,FLOTNO,FSTOCKID,FSTOCKNUMBER,FSTOCKNAME,FSTOCKSTATUSID,FSTOCKSTATUSNAME,FSTOCKLOCID,FSTOCKLOC,FSTOCKPOSNUMBER,FMTONO
                                                 ,FMATERIALGROUP_FNUMBER,FORDERBY,FCOUNT,FFORBIDSTATUS,FDATE,FCREATEDATE,FSORTID,FIDENTITYID)
                                                 SELECT　@NegativeWarnId,T1.FSTOCKORGID,T1.FOWNERTYPEID,T1.FOWNERID,TKW.FNUMBER AS FOWNERNUMBER,T1.FOWNERNAME,T1.FKEEPERTYPEID,T1.FKEEPERID,T1.FKEEPERNUMBER,T1.FKEEPERNAME
                                                         ,T1.FPRODUCEDATE,T1.FEXPIRYDATE,T1.FBOMID,T1.FBOMNO,T1.FMATERIALTYPEID,T1.FMATERIALTYPENAME,T1.FMATERIALID,T1.FMATERIALNUMBER,T1.FMATERIALNAME,T1.FMATERIALMODEL,T1.FMATERIALGROUP
                                                         ,T1.FERPCLSID,T1.FAUXPROPID,T1.FAUXPROP,T1.FLOTNO,T1.FSTOCKID,T1.FSTOCKNUMBER,T1.FSTOCKNAME,T1.FSTOCKSTATUSID,T1.FSTOCKSTATUSNAME,T1.FSTOCKLOCID,T1.FSTOCKLOC,T1.FSTOCKPOSNUMBER,T1.FMTONO
                                                         ,T1.FMATERIALGROUP_FNUMBER,'{1}' FORDERBY,T1.FBASEJCQTY,' ' AS FFORBIDSTATUS,(CASE WHEN FSORTID>0 THEN T1.FDATE ELSE {2} END) AS FDATE,{3} AS FCREATEDATE,FSORTID,FIDENTITYID
　                                                　FROM {0} T1
                                               LEFT JOIN {4} TKW ON T1.FOWNERID=TKW.FITEMID ",
                    seqTableName, lngDateOrderType, formatBeginDate, strNow, "V_ITEMCLASS_OWNER");

                lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>
                {
                    new SqlParam("@NegativeWarnId", DbType.String, _negativeWarnId ?? string.Empty)
                }));
                strSql.Clear();
                // Stamps the warning header with the current time, bound to the same id as the
                // entries.
                strSql.AppendFormat(" UPDATE T_STK_NEGATIVEWARN SET FMODIFYDATE={0} WHERE FID=@NegativeWarnId", strNow);
                lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>
                {
                    new SqlParam("@NegativeWarnId", DbType.String, _negativeWarnId ?? string.Empty)
                }));
            }

            // One batch in list order: delete the non-negative groups, build the final table, then
            // write the warning entries and header.
            DBUtils.ExecuteBatch(this.Context, lstSql);

            // tableName already holds the final rows, so the work table can be dropped.
            if (!string.IsNullOrWhiteSpace(seqTableName))
            {
                ITemporaryTableService tempTableService = ServiceHelper.GetService<ITemporaryTableService>();
                tempTableService.DropTable(this.Context, new HashSet<string>() { seqTableName });
            }
        }

        /// <summary>
        /// 转换日期格式
        /// </summary>
        /// <param name="dateFormat"></param>
        /// <returns></returns>
        private string GetDateFormat(string dateFormat)
        {
            // Returns a quoted date literal, wrapped in to_date with the yyyy-mm-dd mask on
            // Oracle. Example: 1900-01-01 gives '1900-01-01' on SQL Server and
            // to_date('1900-01-01','yyyy-mm-dd') on Oracle.
            if (this.Context.DatabaseType != DatabaseType.Oracle)
            {
                return string.Format("'{0}'", dateFormat);
            }
            return string.Format("to_date('{0}','yyyy-mm-dd')", dateFormat);
        }

        /// <summary>
        /// 取报表标题
        /// </summary>
        /// <param name="filter">参数</param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // The stock organization is added as a title only when pages are split by organization
            // and the page list has rows; it comes from the cached row of the current page.
            ReportTitles reportTitle = BuildRptTitle(filter);
            if (CacheDataList != null && CacheDataList.Count > 0 &&
                IsSplitPageByOrg) reportTitle.AddTitle("FSTOCKORGID", CacheDataList[filter.CurrentPosition]["FSTOCKORGID"].ToString());
            return reportTitle;
        }

        /// <summary>
        /// 获取报表数据[GetList时，可以先将整体数据缓存下来_tableName，然后本方法只返回当前页数据]
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            // Pages are read from tableName, the table filled by BuilderReportSqlAndTempTable, not
            // from a fresh query.
            return GetThisRptPageData(tablename, filter);
        }

        /// <summary>
        /// 取汇总列信息
        /// </summary>
        /// <param name="filter">参数</param>
        /// <returns>返回值</returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Twelve sums: opening, inbound, outbound and closing quantity, each in base, stock
            // and secondary units. The three closing sums are rewritten by GetColumnSumExpress
            // before the SQL is built.
            var lstSummaryField = new List<SummaryField>();
            var summaryField = new SummaryField("FBASEQCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummaryField.Add(summaryField);
            summaryField = new SummaryField("FSTOCKQCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummaryField.Add(summaryField);
            summaryField = new SummaryField("FSECQCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummaryField.Add(summaryField);

            summaryField = new SummaryField("FBASEINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummaryField.Add(summaryField);
            summaryField = new SummaryField("FSTOCKINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummaryField.Add(summaryField);
            summaryField = new SummaryField("FSECINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummaryField.Add(summaryField);
            summaryField = new SummaryField("FBASEOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummaryField.Add(summaryField);
            summaryField = new SummaryField("FSTOCKOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummaryField.Add(summaryField);
            summaryField = new SummaryField("FSECOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummaryField.Add(summaryField);

            summaryField = new SummaryField("FBASEJCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummaryField.Add(summaryField);
            summaryField = new SummaryField("FSTOCKJCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummaryField.Add(summaryField);
            summaryField = new SummaryField("FSECJCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            lstSummaryField.Add(summaryField);

            return lstSummaryField;


        }

        /// <summary>
        /// 获取汇总列的表达式
        /// </summary>
        /// <param name="summaryFields"></param>
        /// <returns></returns>
        protected override string GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            // Turns each field into an aggregate followed by a comma and removes the last comma at
            // the end. Example: SUM on FBASEJCQTY gives SUM(FBASEQCQTY+FBASEINQTY-FBASEOUTQTY) AS
            // FBASEJCQTY. Summary types other than the five cases add nothing; an empty list makes
            // the Remove call throw ArgumentOutOfRangeException.
            StringBuilder sb = new StringBuilder();
            string colExpress;
            foreach (SummaryField field in summaryFields)
            {
                colExpress = GetColumnSumExpress(field);
                switch (field.SummaryType)
                {
                    case BOSEnums.Enu_SummaryType.COUNT:
                        sb.AppendFormat("Count(*) AS {0}", field.Key);
                        sb.Append(",");
                        break;
                    case BOSEnums.Enu_SummaryType.SUM:
                        sb.AppendFormat("SUM({0}) AS {1}", colExpress, field.Key);
                        sb.Append(",");
                        break;
                    case BOSEnums.Enu_SummaryType.MAX:
                        sb.AppendFormat("MAX({0}) AS {1}", colExpress, field.Key);
                        sb.Append(",");
                        break;
                    case BOSEnums.Enu_SummaryType.MIN:
                        sb.AppendFormat("MIN({0}) AS {1}", colExpress, field.Key);
                        sb.Append(",");
                        break;
                    case BOSEnums.Enu_SummaryType.AVG:
                        sb.AppendFormat("ROUND(AVG({0}),10) AS {1}", colExpress, field.Key);
                        sb.Append(",");
                        break;
                }
            }

            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        private string GetColumnSumExpress(SummaryField field)
        {
            // Closing quantities on detail rows are running balances, so adding them up would
            // count intermediate states; the total is rebuilt as opening plus inbound minus
            // outbound. Example: rows with opening 5 and outbound 8 sum to -3, while their stored
            // closings 5 and -3 would sum to 2.
            string strSumExpress = field.Key;
            switch (field.Key.ToUpperInvariant())
            {
                case "FBASEJCQTY":
                    strSumExpress = "FBASEQCQTY+FBASEINQTY-FBASEOUTQTY";
                    break;
                case "FSTOCKJCQTY":
                    strSumExpress = "FSTOCKQCQTY+FSTOCKINQTY-FSTOCKOUTQTY";
                    break;
                case "FSECJCQTY":
                    strSumExpress = "FSECQCQTY+FSECINQTY-FSECOUTQTY";
                    break;
            }

            return strSumExpress;
        }

        public override void CloseReport()
        {
            DropTmpTbl(false); // 删除计划任务的临时表
            base.CloseReport();
        }

        /// <summary>
        /// 清理临时表
        /// </summary>
        public override void DropTempTable()
        {
            // Base cleanup runs first here and DropTmpTbl second, the reverse of the order in
            // CloseReport.
            base.DropTempTable();
            DropTmpTbl(false);
        }

        /// <summary>
        /// 查询GetRowsCount
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override int GetRowsCount(IRptParams filter)
        {
            // Counts the rows of the result table at the current list position and returns 0 when
            // there is none. With grouping it returns 0 for an empty table and otherwise counts
            // only the rows that the summary options keep visible.
            string _resultTbl = string.Empty;
            if (this.CacheMapTempTableNameList != null &&
                this.CacheMapTempTableNameList.Count > this.CurrentListPosition)
            {
                MoveRptCurrentInfo mrci = CacheMapTempTableNameList[CurrentListPosition];
                if (mrci != null)
                {
                    _resultTbl = mrci.TableName;
                }
            }

            if (_resultTbl.Length == 0)
            {
                return 0;
            }

            string groupLevelFieldFieldName = ReportProperty.GroupSummaryInfoData.GroupLevelFieldName;
            string groupingFieldName = ReportProperty.GroupSummaryInfoData.GroupingFieldName;
            string filterCondition = "WHERE 1=1";
            if ((!string.IsNullOrWhiteSpace(groupLevelFieldFieldName)) &&
                !string.IsNullOrWhiteSpace(filter.FilterParameter.GroupbyString))
            {
                string strExistSql = string.Format("SELECT TOP 1 1 FCNT FROM {0} ", _resultTbl);
                int iExistCnt = DBUtils.ExecuteScalar<int>(Context, strExistSql, 0);
                if (iExistCnt < 1)
                {
                    return 0;
                }

                if (filter.IsOnlyQuerySumData)
                {
                    // Only summary rows, whose group level is above zero, are counted when the
                    // request asks for sums only.
                    filterCondition += string.Format(" AND {0} > 0 ", groupLevelFieldFieldName);
                }

                if (IsNoDspSubtotalRow(filter))
                {
                    filterCondition += string.Format(" AND {0} <> 0 ", groupingFieldName);
                }

                if (IsNoDspSumtotalRow(filter))
                {
                    filterCondition += string.Format(" AND {0} <> 1 ", groupingFieldName);
                }
            }

            // WHERE 1=1 is nine characters, so a shorter text means no condition was added and the
            // WHERE clause is dropped.
            if (filterCondition.Length < 10)
            {
                filterCondition = "";
            }

            string strSql = string.Format("SELECT ISNULL(COUNT(1),0) as fcount FROM {0}  {1} ", _resultTbl,
                filterCondition);
            return DBUtils.ExecuteScalar<int>(Context, strSql, 0);
        }

        protected override string GetIdentityFieldIndexSQL(string tableName)
        {
            // Returns an empty string in place of an identity-index statement.
            return "";
        }


        private void AddSelectKey(StringBuilder sb,StringBuilder sbOrder, string strKey)
        {
            // Callback for BuildInvGroupFieldSql: for one grouping key it appends display columns
            // to sb and sort columns to sbOrder, each with a trailing comma. Some keys only affect
            // the order (aux property, lot, dates, MTO number, material group), some only add
            // columns (material type, units), and keys not listed add nothing. Example: FOWNERID
            // adds FOWNERNAME to sb and FOWNERNAME ASC,FOWNERID ASC to sbOrder.
            switch (strKey.ToUpperInvariant())
            {
                case "FAUXPROPID":
                case "FLOTNO":
                case "FPRODUCEDATE":
                case "FEXPIRYDATE":
                case "FMTONO":
                case "FAUXPROPIDR":
                case "FSTOCKLOCIDR":
                case "FMATERIALGROUP_FNUMBER":  //  物料组
                    {
                        sbOrder.Append(strKey);
                        sbOrder.Append(" ASC,");
                        break;
                    }

                case "FSTOCKORGID":
                    {
                        sb.Append("FSTOCKORGNUMBER,");
                        sb.Append("FSTOCKORGNAME,");
                        sbOrder.Append("FSTOCKORGNUMBER ASC,");
                        break;
                    }
                case "FOWNERTYPEID":
                    {
                        sb.Append("FOWNERTYPENAME,");
                        sbOrder.Append("FOWNERTYPENAME ASC,");
                        break;
                    }
                case "FOWNERID":
                    {
                        sb.Append("FOWNERNAME,");
                        sbOrder.Append("FOWNERNAME ASC,");
                        sbOrder.Append("FOWNERID ASC,");
                        break;
                    }
                case "FKEEPERTYPEID":
                    {
                        sb.Append("FKEEPERTYPENAME,");
                        sbOrder.Append("FKEEPERTYPENAME ASC,");
                        break;
                    }
                case "FKEEPERID":
                    {
                        sb.Append("FKEEPERNUMBER,");
                        sb.Append("FKEEPERNAME,");
                        sbOrder.Append("FKEEPERNAME ASC,");
                        sbOrder.Append("FKEEPERID ASC,");
                        break;
                    }
                case "FBOMID":
                    {
                        sb.Append("FBOMNO,");
                        sbOrder.Append("FBOMNO ASC,");
                        break;
                    }
                case "FMATERIALTYPEID":
                    {
                        sb.Append("FMATERIALTYPENAME,");
                        break;
                    }
                case "FMATERIALID":
                    {
                        sb.Append("FMATERIALNO,");
                        sb.Append("FMATERIALNUMBER,");
                        sb.Append("FMATERIALNAME,");
                        sb.Append("FMATERIALMODEL,");
                        sb.Append("FERPCLSID,");
                        sb.Append("FMATERIALGROUP,");
                        sbOrder.Append("FMATERIALNO ASC,");
                        break;
                    }
                case "FSTOCKID":
                    {
                        sb.Append("FSTOCKNUMBER,");
                        sb.Append("FSTOCKNAME,");
                        sbOrder.Append("FSTOCKNUMBER ASC,");
                        break;
                    }
                case "FSTOCKSTATUSID":
                    {
                        sb.Append("FSTOCKSTATUSNUMBER,");
                        sb.Append("FSTOCKSTATUSNAME,");
                        sbOrder.Append("FSTOCKSTATUSNAME ASC,");
                        sbOrder.Append("FSTOCKSTATUSID ASC,");
                        break;
                    }
                case "FSTOCKLOCID":
                    {
                        sb.Append("FSTOCKLOC,");
                        sbOrder.Append("FSTOCKLOCID ASC,");
                        break;
                    }
                case "FBASEUNITID":
                    {
                        sb.Append("FBASEUNITNAME,");
                        break;
                    }
                case "FSTOCKUNITID":
                    {
                        sb.Append("FSTOCKUNITNAME,");
                        break;
                    }
                case "FSECUNITID":
                    {
                        sb.Append("FSECUNITNAME,");
                        break;
                    }
            }
        }

        /// <summary>
        /// Adds the control field once, and only when strKey is set and the field is not already in
        /// sb. The check is a substring match, so a field whose name sits inside one already
        /// present is not added.
        /// </summary>
        /// <summary>
        /// 分组字段：显示列中的维度及其显示列（库存组织另行分组）；strOrderBy 返回排序字段
        /// </summary>
        private string GetInvGroupFieldSql(IRptParams filter, ref string strOrderBy)
        {
            // Both callbacks go to the shared builder; the group expression it returns through
            // strGroupExp is not passed on, only the column list and the extended strOrderBy.
            string strGroupExp = string.Empty;
            return BuildInvGroupFieldSql(filter, AddSelectKey, AddBasePropertyKey, false, ref strOrderBy, ref strGroupExp);
        }

        private void AddBasePropertyKey(StringBuilder sb, string strControlFieldKey, string strKey)
        {
            // Only the thirteen control keys listed qualify. Both sides are upper-cased before the
            // search, so case does not matter, and strKey only decides whether to add; its value
            // is never appended.
            switch (strControlFieldKey.ToUpperInvariant())
            {
                case "FSTOCKORGID":
                case "FOWNERTYPEID":
                case "FOWNERNUMBER":
                case "FKEEPERTYPENAME":
                case "FKEEPERNAME":
                case "FBOMID":
                case "FMATERIALTYPEID":
                case "FMATERIALID":
                case "FSTOCKID":
                case "FSTOCKSTATUSID":
                case "FBASEUNITID":
                case "FSTOCKUNITID":
                case "FSECUNITID":
                    {
                        if (!string.IsNullOrEmpty(strKey) &&
                            sb.ToString()
                                .ToUpperInvariant()
                                .IndexOf(strControlFieldKey.ToUpperInvariant(), StringComparison.Ordinal) <
                            0)
                        {
                            sb.Append(strControlFieldKey);
                            sb.Append(",");
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 构造期初数据[1]
        /// </summary>
        /// <param name="lstSql"></param>
        /// <param name="strInvGroup"></param>
        private void GetQcDataInsertSql(List<SqlObject> lstSql, string strInvGroup)
        {
            // Queues two inserts into tmpRptTbl, which run in that order. The first adds one -300
            // row with zero opening for each grouping combination in the filtered table, so a
            // combination with only movement rows still gets an opening. The second sums the -200
            // and -300 rows of each combination into one -100 opening row whose closing equals its
            // opening. Example: a combination with only FORDERBY 0 rows gets a -300 row of 0 and
            // then a -100 row of 0.
            StringBuilder strSql = new StringBuilder();
            // 排单
            strSql.AppendLine(string.Format(" INSERT /*+ APPEND */ INTO {0}( ", this.tmpRptTbl));
            strSql.AppendLine(" FGUID,FORDERBY,FBILLNAME,FSTOCKORGID,FStockOrgName, ");
            strSql.AppendLine(strInvGroup);
            strSql.AppendLine(" ,FSTOREURNUM,FSTOREURNOM,FBASEUNITPRE,FSTOCKUNITPRE,FSECUNITPRE,FPRICEPRE,FAMOUNTPRE, ");
            strSql.AppendLine(" FBASEQCQTY,FSTOCKQCQTY,FSECQCQTY");
            strSql.AppendLine(" ) ");
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(" NEWID() AS FGUID, -300 AS FORDERBY, ");
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME,FSTOCKORGID,FStockOrgName, ", this.FInitBillName));
            strSql.AppendLine(strInvGroup);
            // Unit and price precision values are taken with MAX over the group, since they are
            // not part of the GROUP BY.
            strSql.AppendLine(" ,MAX(FSTOREURNUM),MAX(FSTOREURNOM),MAX(FBASEUNITPRE),MAX(FSTOCKUNITPRE),MAX(FSECUNITPRE),MAX(FPRICEPRE),MAX(FAMOUNTPRE), ");
            strSql.AppendLine(" 0 ,0 ,0 ");
            strSql.AppendLine(string.Format(" FROM {0} ", this.tmpRptTbl));
            // The first insert reads the whole filtered table, so moreFilterFormat is used alone
            // or replaced by a blank.
            strSql.AppendLine(string.Format(" {0} ",
                string.IsNullOrWhiteSpace(this.moreFilterFormat)
                    ? " "
                    : this.moreFilterFormat));
            strSql.AppendFormat(" GROUP BY {0},FSTOCKORGID,FStockOrgName ", strInvGroup);
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

            // 起初数据
            strSql.Clear();
            strSql.AppendLine(string.Format(" INSERT /*+ APPEND */ INTO {0}( ", this.tmpRptTbl));
            strSql.AppendLine(" FGUID,FORDERBY,FBILLNAME,FSTOCKORGID,FStockOrgName, ");
            strSql.AppendLine(strInvGroup);
            strSql.AppendLine(" ,FSTOREURNUM,FSTOREURNOM,FBASEUNITPRE,FSTOCKUNITPRE,FSECUNITPRE,FPRICEPRE,FAMOUNTPRE, ");
            strSql.AppendLine(" FBASEQCQTY,FSTOCKQCQTY,FSECQCQTY,FBASEJCQTY,FSTOCKJCQTY,FSECJCQTY");
            strSql.AppendLine(" ) ");
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(" NEWID() AS FGUID, -100 AS FORDERBY, ");
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME,FSTOCKORGID,FStockOrgName, ", this.FInitBillName));
            strSql.AppendLine(strInvGroup);
            strSql.AppendLine(" ,MAX(FSTOREURNUM),MAX(FSTOREURNOM),MAX(FBASEUNITPRE),MAX(FSTOCKUNITPRE),MAX(FSECUNITPRE),MAX(FPRICEPRE),MAX(FAMOUNTPRE), ");
            strSql.AppendLine(" SUM(FBASEQCQTY) AS FBASEQCQTY,SUM(FSTOCKQCQTY) AS FSTOCKQCQTY,SUM(FSECQCQTY) AS FSECQCQTY, ");
            strSql.AppendLine(" SUM(FBASEQCQTY) AS FBASEJCQTY,SUM(FSTOCKQCQTY) AS FSTOCKJCQTY,SUM(FSECQCQTY) AS FSECJCQTY ");
            strSql.AppendLine(string.Format(" FROM {0} ", this.tmpRptTbl));
            strSql.AppendLine(string.Format(" {0} ",
                string.IsNullOrWhiteSpace(this.moreFilterFormat)
                    ? " WHERE "
                    : this.moreFilterFormat + " AND "));
            // Only rows from earlier periods (-200) and the zero rows just added (-300) go into
            // the opening sums.
            strSql.AppendLine(" FORDERBY IN(-200,-300) ");
            strSql.AppendFormat(" GROUP BY {0},FSTOCKORGID,FStockOrgName ", strInvGroup);
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 填充需要展示的负结余数据
        /// </summary>
        /// <param name="dataRows">需要展示的所有数据</param>
        /// <param name="index">当前数据的索引</param>
        /// <param name="baseJcQty">基本单位结存数量</param>
        /// <param name="stockJcQty">库存单位结存数量</param>
        /// <param name="negativeGroupList">存储需要显示的组</param>
        /// <param name="negativeGroup">需要显示的组</param>
        /// <param name="fIdentityIds">数据序列</param>
        private void FillNegativeData(DataRow[] dataRows, int index, decimal baseJcQty, decimal stockJcQty, List<NegativeGroupInfo> negativeGroupList, NegativeGroupInfo negativeGroup, List<int> fIdentityIds)
        {
            // Adds the row id to the list of the current group and marks the group when the base
            // or stock closing is negative. The group is closed when this is the last row or the
            // next row is an opening row (FORDERBY -100); the list is stored as passed, so the
            // caller has to start a new list for each group. The negativeGroup argument is a copy
            // of the reference, so the new object only reaches the caller through
            // negativeGroupList.
            fIdentityIds.Add(Convert.ToInt32(dataRows[index]["FIDENTITYID"]));
            if (baseJcQty < 0 || stockJcQty < 0)
            {
                hasNegativeData = true;
            }

            // 一组数据到一行的初始数据（FORDERBY = -100），添加到要导出的集合中
            if (index == dataRows.Length - 1 || index < dataRows.Length - 1 &&
                dataRows[index + 1]["FORDERBY"] != DBNull.Value &&
                Convert.ToInt32(dataRows[index + 1]["FORDERBY"]) == -100)
            {
                negativeGroup = new NegativeGroupInfo()
                {
                    HasNegativeData = hasNegativeData,
                    FIdentityIds = fIdentityIds
                };
                negativeGroupList.Add(negativeGroup);
                hasNegativeData = false;
            }
        }

        /// <summary>
        /// Holds one group for FillNegativeData: whether any of its rows had a negative balance,
        /// and the identity values of its rows.
        /// </summary>
        public class NegativeGroupInfo
        {
            public bool HasNegativeData;
            public List<int> FIdentityIds;
        }

        /// <summary>
        /// 获取当前页数据
        /// </summary>
        /// <returns></returns>
        private DataTable GetThisRptPageData(string tablename, IRptParams filter)
        {
            // Reads one page of the final table. It fetches from the last opening row at or before
            // the start up to the end so the running balance starts from an opening, recomputes
            // closing quantities and fills flex text for the rows in the page, filters summary
            // rows per the options, then renumbers the kept rows from StartRow into a copy of the
            // table.
            string strFirst = string.Format("SELECT TOP 1 * FROM {0} ", tablename);
            DataTable _result = DBUtils.ExecuteDataSet(Context, strFirst).Tables[0];
            // A first-row probe: an empty table is returned at once, with its columns, before any
            // paging math runs.
            if (_result.Rows == null || _result.Rows.Count < 1)
            {
                return _result;
            }

            string groupLevelFieldFieldName =
                ReportProperty.GroupSummaryInfoData.GroupLevelFieldName; // 分组级别
            string groupingFieldName = ReportProperty.GroupSummaryInfoData.GroupingFieldName;
            long start = filter.StartRow;
            long end = filter.EndRow;
            string strSql = "";
            // An end row of -1 asks for every row of the table.
            if (end == -1)
            {
                strSql = string.Format(" SELECT * FROM {0} ", tablename, ReportProperty.IdentityFieldName);
            }
            else
            {
                // When only summaries are shown or subtotals or totals are hidden, positions count
                // summary rows only, so ConvertStartEndRow maps them to identity values first.
                if (filter.IsOnlyQuerySumData || IsNoDspSubtotalRow(filter) || IsNoDspSumtotalRow(filter))
                {
                    if (!string.IsNullOrWhiteSpace(filter.FilterParameter.GroupbyString))
                    {
                        ConvertStartEndRow(tablename, groupLevelFieldFieldName, ref start, ref end);
                    }
                }

                // Both are -1 only when ConvertStartEndRow found the start past the last summary
                // row, and an always-false WHERE then returns an empty set with the table's
                // columns.
                if (start < 0 && end < 0)
                {
                    strSql = string.Format("SELECT * FROM {0} WHERE 1 <> 1", tablename);
                }
                else
                {
                    // The lower bound steps back to the nearest opening row so the balance of the
                    // first rows on the page is correct. Example: start 51, end 100, openings at
                    // 40 and 60 give rows 40 to 100; rows 40 to 50 only feed the totals and are
                    // dropped later. With no opening at or before start, ISNULL keeps start.
                    strSql = string.Format(@" SELECT * FROM {0} t0 WHERE {1} BETWEEN 
                (SELECT ISNULL(MAX({1}),{2}) FROM {0} WHERE FORDERBY = -100  AND {1} <= {2} ) AND {3} ",
                        tablename, ReportProperty.IdentityFieldName, start, end);
                }
            }

            DataTable dt = DBUtils.ExecuteDataSet(Context, strSql).Tables[0];
            // Clone copies the columns without rows; the kept rows are imported into it at the
            // end.
            DataTable _srcTbl = dt.Clone();
            _srcTbl.TableName = "tmp_" + _srcTbl.TableName;
            if (dt.Rows.Count == 0)
            {
                return dt;
            }
            // 筛选期初数据值
            decimal baseQCQty = 0;
            decimal stockQCQty = 0;
            decimal secQCQty = 0;
            decimal qcAmount = 0;
            DataRow[] dataRows = dt.Select("", ReportProperty.IdentityFieldName);

            // Without a group level column the summary-row handling below is turned off.
            if (!dt.Columns.Contains(groupLevelFieldFieldName))
            {
                groupLevelFieldFieldName = "";
            }
            bool afterSummaryRow = false;
            for (int index = 0; index < dataRows.Length; index++)
            {
                // The totals restart from a row's stored opening on each opening row and on the
                // first row after a summary row; && binds tighter than ||, so afterSummaryRow
                // alone is enough.
                if (dataRows[index]["FORDERBY"] != DBNull.Value &&
                    Convert.ToInt32(dataRows[index]["FORDERBY"]) == -100 ||
                    afterSummaryRow)
                {
                    baseQCQty = Convert.ToDecimal(dataRows[index]["FBASEQCQTY"]);
                    stockQCQty = Convert.ToDecimal(dataRows[index]["FSTOCKQCQTY"]);
                    secQCQty = Convert.ToDecimal(dataRows[index]["FSECQCQTY"]);
                    qcAmount = Convert.ToDecimal(dataRows[index]["FQCAMOUNT"]);
                }

                // Each row then adds its inbound and subtracts its outbound. Example: opening 5
                // stays 5, outbound 8 gives -3, inbound 4 gives 1.
                qcAmount = qcAmount + Convert.ToDecimal(dataRows[index]["FINAMOUNT"]) -
                           Convert.ToDecimal(dataRows[index]["FOUTAMOUNT"]);
                baseQCQty = baseQCQty + Convert.ToDecimal(dataRows[index]["FBASEINQTY"]) -
                            Convert.ToDecimal(dataRows[index]["FBASEOUTQTY"]);
                stockQCQty = stockQCQty + Convert.ToDecimal(dataRows[index]["FSTOCKINQTY"]) -
                             Convert.ToDecimal(dataRows[index]["FSTOCKOUTQTY"]);
                secQCQty = secQCQty + Convert.ToDecimal(dataRows[index]["FSECINQTY"]) -
                           Convert.ToDecimal(dataRows[index]["FSECOUTQTY"]);

                // Rows before start are only used for the totals; only rows in the page get flex
                // text and closing values.
                if (Convert.ToInt32(dataRows[index][ReportProperty.IdentityFieldName]) >= start)
                {
                    if (dataRows[index]["FAUXPROPID"] != DBNull.Value &&
                        Convert.ToInt64(dataRows[index]["FAUXPROPID"]) > 0)
                    {
                        // A positive aux property id is turned into display text through the flex
                        // service.
                        dataRows[index]["FAUXPROP"] = this.FlexService.GetAuxPropExtValues(this.Context, this.AuxArg,
                            Convert.ToInt64(dataRows[index]["FAUXPROPID"]));

                    }

                    if (dataRows[index]["FSTOCKLOCID"] != DBNull.Value &&
                        Convert.ToInt64(dataRows[index]["FSTOCKLOCID"]) > 0)
                    {
                        // A positive stock-location id gets both the display text and the
                        // label:number list from GetStockLocExtNumber.
                        dataRows[index]["FSTOCKLOC"] = this.FlexService.GetStockLocExtValues(this.Context, this.LocArg,
                            Convert.ToInt64(dataRows[index]["FSTOCKLOCID"]));
                        dataRows[index]["FSTOCKPOSNUMBER"] = this.GetStockLocExtNumber(this.Context,
                            Convert.ToInt64(dataRows[index]["FSTOCKLOCID"]));
                    }


                    // Summary rows get their closing from their own summed columns. afterSummaryRow then
                    // makes the next row restart from its own opening.
                    if (!string.IsNullOrWhiteSpace(groupLevelFieldFieldName) &&
                        Convert.ToInt32(dataRows[index][groupLevelFieldFieldName]) > 0)
                    {
                        afterSummaryRow = true;
                        dataRows[index]["FBASEJCQTY"] = Convert.ToDecimal(dataRows[index]["FBASEQCQTY"]) +
                                                        Convert.ToDecimal(dataRows[index]["FBASEINQTY"]) -
                                                        Convert.ToDecimal(dataRows[index]["FBASEOUTQTY"]);
                        dataRows[index]["FSTOCKJCQTY"] = Convert.ToDecimal(dataRows[index]["FSTOCKQCQTY"]) +
                                                         Convert.ToDecimal(dataRows[index]["FSTOCKINQTY"]) -
                                                         Convert.ToDecimal(dataRows[index]["FSTOCKOUTQTY"]);
                        dataRows[index]["FSECJCQTY"] = Convert.ToDecimal(dataRows[index]["FSECQCQTY"]) +
                                                       Convert.ToDecimal(dataRows[index]["FSECINQTY"]) -
                                                       Convert.ToDecimal(dataRows[index]["FSECOUTQTY"]);
                        if (this.canViewAmount)
                        {
                            dataRows[index]["FJCAMOUNT"] = Convert.ToDecimal(dataRows[index]["FQCAMOUNT"]) +
                                                           Convert.ToDecimal(dataRows[index]["FINAMOUNT"]) -
                                                           Convert.ToDecimal(dataRows[index]["FOUTAMOUNT"]);
                        }

                    }
                    else
                    {
                        afterSummaryRow = false;
                        // Only detail rows (FORDERBY null or 0) take the running totals; opening
                        // rows keep the closing written when they were inserted, and rows of 100
                        // or 200 keep their stored values.
                        if (dataRows[index]["FORDERBY"] == DBNull.Value ||
                            Convert.ToInt32(dataRows[index]["FORDERBY"]) == 0)
                        {
                            dataRows[index]["FBASEJCQTY"] = baseQCQty;
                            dataRows[index]["FSTOCKJCQTY"] = stockQCQty;
                            dataRows[index]["FSECJCQTY"] = secQCQty;
                        }
                    }
                }
            }

            // Drops the lead-in rows that were read only to start the running totals.
            DataRow[] validRows = dataRows.Where(w => Convert.ToInt32(w[ReportProperty.IdentityFieldName]) >= start).ToArray();
            List<DataRow> dataRowList = new List<DataRow>();
            if (!string.IsNullOrWhiteSpace(groupLevelFieldFieldName) &&
                !string.IsNullOrWhiteSpace(filter.FilterParameter.GroupbyString))
            {
                bool isNoDspSubtotalRow = IsNoDspSubtotalRow(filter);
                bool isNoDspSumtotalRow = IsNoDspSumtotalRow(filter);

                foreach (var row in validRows)
                {
                    if (filter.IsOnlyQuerySumData && Convert.ToInt32(row[groupLevelFieldFieldName]) <= 0)
                    {
                        continue;
                    }

                    if (isNoDspSubtotalRow && Convert.ToInt32(row[groupingFieldName]) == 0)
                    {
                        continue;
                    }

                    if (isNoDspSumtotalRow && Convert.ToInt32(row[groupingFieldName]) == 1)
                    {
                        continue;
                    }

                    dataRowList.Add(row);
                }
            }

            // When the summary options filter out every row, validRows still holds the unfiltered
            // page.
            if (dataRowList.Any())
            {
                validRows = dataRowList.ToArray();
            }

            // Identity values are rewritten to run on from StartRow without gaps. Example:
            // StartRow 51 and 30 kept rows give 51 to 80.
            long pageNum = filter.StartRow;
            foreach (DataRow row in validRows)
            {
                row[ReportProperty.IdentityFieldName] = pageNum;
                _srcTbl.ImportRow(row);
                pageNum++;
            }

            return _srcTbl;
        }

        /// <summary>
        /// 获取仓位辅助资料的编码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="stockLocId">仓位的FSTOCKLOCID值</param>
        /// <returns></returns>
        protected string GetStockLocExtNumber(Context ctx, long stockLocId)
        {
            // StockLocNumbers, the location metadata and the view service are each loaded once,
            // and each loaded location is cached in stockLocDatas by id. The result is label:value
            // pieces joined by semicolons with one more semicolon at the end. Example: pieces A:01
            // and B:X give A:01;B:X;. A non-positive id or an empty label map gives an empty
            // string.
            if (this.StockLocNumbers == null)
            {
                this.StockLocNumbers = RptCommon.GetFlexValues(ctx, 0);
            }

            if (this.flexStockLocMetadata == null)
            {
                IMetaDataService metaDataService = Kingdee.BOS.Contracts.ServiceFactory.GetService<IMetaDataService>(ctx);
                this.flexStockLocMetadata =
                    (FormMetadata)metaDataService.Load(ctx, "BD_FLEXVALUESDETAIL", true);
                this.iserver = Kingdee.BOS.Contracts.ServiceFactory.GetService<IViewService>(ctx);
            }

            List<string> retVal = new List<string>();
            if (stockLocId > 0 && this.StockLocNumbers.Count > 0)
            {
                DynamicObject stockLoc = null;
                this.stockLocDatas.TryGetValue(stockLocId, out stockLoc);
                if (stockLoc == null)
                {
                    stockLoc = iserver.LoadSingle(ctx, stockLocId, flexStockLocMetadata.BusinessInfo.GetDynamicObjectType());
                    this.stockLocDatas[stockLocId] = stockLoc;
                }

                foreach (var k in this.StockLocNumbers.Keys)
                {
                    // Keys carry one leading character before the property name, so it is cut off
                    // before the lookup.
                    var key = k.Substring(1, k.Length - 1);
                    if (stockLoc.DynamicObjectType.Properties.ContainsKey(key))
                    {
                        if (stockLoc[key] != null)
                        {
                            if (stockLoc[key] is DynamicObject)
                            {
                                // A reference value shows its Number when it has one, else
                                // FDataValue, else DataValue.
                                if ((stockLoc[key] as DynamicObject).DynamicObjectType.Properties.ContainsKey("Number"))
                                {
                                    retVal.Add(this.StockLocNumbers[k].Key + ":" + (stockLoc[key] as DynamicObject)["Number"]);
                                }
                                else if ((stockLoc[key] as DynamicObject).DynamicObjectType.Properties.ContainsKey("FDataValue"))
                                {
                                    retVal.Add(this.StockLocNumbers[k].Key + ":" + (stockLoc[key] as DynamicObject)["FDataValue"]);
                                }
                                else
                                {
                                    retVal.Add(this.StockLocNumbers[k].Key + ":" + (stockLoc[key] as DynamicObject)["DataValue"]);
                                }
                            }
                            else if (stockLoc[key] is bool)
                            {
                                // A bool value shows as the localized yes or no text; other values
                                // show as text only when not blank.
                                retVal.Add(this.StockLocNumbers[k].Key + ":" +
                                           (Convert.ToBoolean(stockLoc[key]) ? ResManager.LoadKDString("是", "004021030005806", SubSystemType.SCM) : ResManager.LoadKDString("否", "004021030005809", SubSystemType.SCM)));
                            }
                            else if (!string.IsNullOrWhiteSpace(stockLoc[key].ToString()))
                            {
                                retVal.Add(this.StockLocNumbers[k].Key + ":" + stockLoc[key]);
                            }
                        }

                    }
                }
            }
            else
            {
                retVal.Add("");
            }

            string result = String.Join(";", retVal);
            return result.Length > 0 ? string.Format("{0};", result) : result;
        }

        /// <summary>
        /// Maps page positions counted over summary rows to identity values. If start is past the
        /// number of summary rows, both become -1. Otherwise start above 1 and any end other than
        /// -1 become the identity of the start-th or end-th summary row. Example: summary rows at
        /// identities 7, 15 and 22 with start 2 and end 3 give 15 and 22; an end past the count
        /// gives the last identity.
        /// </summary>
        private void ConvertStartEndRow(string tablename, string sumGroupKey, ref long startRow, ref long endRow)
        {
            // 1. 判断开始序号
            string strSql = string.Format("SELECT ISNULL(COUNT(1), 0) FCNT FROM {0} WHERE {1} > 0", tablename,
                sumGroupKey);
            int iGroupCnt = DBUtils.ExecuteScalar<int>(Context, strSql, 0);
            if (startRow > iGroupCnt)
            {
                startRow = -1;
                endRow = -1;
                return;
            }

            // 2. 取真实的groupcolumn中的startRow及endRow
            strSql =
                " SELECT MAX({0}) FROM (SELECT TOP {1} {0} FROM {2} WHERE {3} > 0  ORDER BY {0} ) T1 ";
            if (startRow > 1)
            {
                // ExecuteScalar falls back to the old position when the query returns no value.
                startRow = DBUtils.ExecuteScalar<long>(Context,
                    string.Format(strSql, ReportProperty.IdentityFieldName, startRow, tablename, sumGroupKey), startRow);
            }

            if (endRow != -1)
            {
                endRow = DBUtils.ExecuteScalar<long>(Context,
                    string.Format(strSql, ReportProperty.IdentityFieldName, endRow, tablename, sumGroupKey), endRow);
            }
        }

        /// <summary>
        /// 构造仅显示有发生数据的SQL
        /// </summary>
        protected void GetDeleteSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            // Without the option nothing is queued. With it, rows of FORDERBY -200 or 0 that have
            // no inbound and no outbound quantity are deleted from tmpRptTbl.
            if (!isNoHappenNoShow)
            {
                return;
            }

            strSql.AppendLine(
                string.Format(" DELETE FROM {0} WHERE FBASEINQTY=0 AND FBASEOUTQTY=0 AND FORDERBY IN (-200,0) ",
                    this.tmpRptTbl));
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        protected override string GetRptFieldSql(bool regexNull = false)
        {
            // SetRptDate selects these columns from tmpRptTbl into the work table and from there
            // into the final table, so every column appended here has to exist in tmpRptTbl.
            var result = base.GetRptFieldSql(regexNull);
            result += ",FSTOCKPOSNUMBER,FENTRYTABLE,FBILLENTRYID";
            return result;
        }

        protected override string GetRptValueSql()
        {
            // Adds the entry table and entry id to the value columns of the base list.
            var result = base.GetRptValueSql();
            result += ",FENTRYTABLE,FBILLENTRYID";
            return result;
        }
    }
}
