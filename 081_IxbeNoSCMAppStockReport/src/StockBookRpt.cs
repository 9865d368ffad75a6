/*
 * Builds a stock ledger as a paged move report, one page per stock organization and material,
 * optionally split further by owner. GetList reads the filter, stores the same-date sort rule and
 * the organization, and returns the page list. For the page at filter.CurrentPosition,
 * BuilderReportSqlAndTempTable fills the shared work table tmpRptTbl through ordered SQL groups
 * and hands it to SetRptDate, which writes ordered, numbered rows into the framework table.
 * GetThisRptPageData then reads a page and computes running balances in memory, and the summary
 * methods supply group totals. _sameDateSortRule and pagerParm carry state between these calls, so
 * GetList must run first.
 */
namespace IxbeNo.SCM.App.Stock.Report
{
    using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
    using Kingdee.BOS;
    using Kingdee.BOS.App;
    using Kingdee.BOS.App.Data;
    using Kingdee.BOS.Contracts;
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Core.CommonFilter;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Enums;
    using Kingdee.BOS.Core.Org;
    using Kingdee.BOS.Core.Permission.Objects;
    using Kingdee.BOS.Core.Report;
    using Kingdee.BOS.Core.Report.PlugIn;
    using Kingdee.BOS.Core.SqlBuilder;
    using Kingdee.BOS.DataEntity;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.ServiceHelper;
    using Kingdee.BOS.Util;
    using IxbeNo.BD.Contracts;
    using IxbeNo.BD.Contracts.FIN;
    using IxbeNo.SCM.App.Core;
    using IxbeNo.SCM.Common;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// 库存台账
    /// </summary>
    [DisplayName("库存台账"), Description("库存台账服务端插件")]
    public class StockBookRpt : StockRptCommon
    {
        /// <summary>
        /// 相同日期排序策略
        /// </summary>
        private string _sameDateSortRule = "";



        #region 业务实现

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            // The base runs first so that the properties set below override whatever it assigned.
            base.Initialize();
            ReportProperty.IsGroupSummary = true;
            // As a move report it is paged by list position: BuilderReportSqlAndTempTable and
            // GetReportTitles both read the CacheDataList row at filter.CurrentPosition.
            ReportProperty.ReportType = Kingdee.BOS.Core.Report.ReportType.REPORTTYPE_MOVE;
            // These column names let a report row point back to its source bill (form, bill id,
            // bill type), with FBILLNO as the key column.
            ReportProperty.FormIdFieldName = "FFORMID";
            ReportProperty.BillKeyFieldName = "FBILLID";
            ReportProperty.BillTypeFieldName = "FBILLTYPE";
            ReportProperty.ReportName = new LocaleValue(ResManager.LoadKDString("库存台账", "004021030000820", SubSystemType.SCM), base.Context.UserLocale.LCID);
            ReportProperty.PrimaryKeyFieldName = "FBILLNO";
            ReportProperty.IsUIDesignerColumns = true;
            // Display columns and decimal control are set after the report properties above, which
            // they may depend on.
            base.SetDspInsteadColumns();//设置desc为名称字段。与域模型数据类型保持一致。
            base.SetDecimalControl();//设置小数位由核算精度控制
            base.RegisterRptBill("STK_StockBookRpt");
            // The ledger type is set last, after the report form is registered under its id.
            base._rptType = RptType.Book;
        }

        /// <summary>
        /// 获取报表数据(计算数据结果,这是数据源)
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override DataTable GetList(IRptParams filter)
        {
            WriteDebugInfo("Begin GetList");
            // _isBusy stays true while the page list is built and is cleared on both return paths
            // below.
            this._isBusy = true;
            DynamicObject customParameter = filter.FilterParameter.CustomFilter;
            // Nothing in this method assigns a value here, so the organization always comes from
            // StockOrgId in the custom filter.
            string reportStockOrgIdForDebug = "";
            // Clearing the parent filter makes GetOrgDate below read the current custom filter
            // rather than a value left by an earlier run.
            ParentReportCustomerFilter = null;
            parentFilter = string.Empty;
            // The rule is reset to "1" on each call so that a "2" from an earlier query does not
            // carry over when the option is unchecked.
            this._sameDateSortRule = "1";
            if (customParameter["FSameDateByCreateDate"] != null && Convert.ToBoolean(customParameter["FSameDateByCreateDate"]))
            {
                this._sameDateSortRule = "2";
            }
            if (string.IsNullOrWhiteSpace(reportStockOrgIdForDebug))
            {
                // With no stock organization chosen, the existing pageDt is returned at once and
                // no work tables are created.
                if (customParameter["StockOrgId"] == null || string.IsNullOrWhiteSpace(customParameter["StockOrgId"].ToString()))
                {
                    this._isBusy = false;
                    return pageDt;
                }
            }
            //创建本地新的数据
            this.CreateFullTbl();
            this.CreateListTbl();
            stkOrgIdCollect = string.IsNullOrWhiteSpace(reportStockOrgIdForDebug) ? customParameter["StockOrgId"].ToString() : reportStockOrgIdForDebug;
            GetOrgDate(ParentReportCustomerFilter == null ? filter.FilterParameter.CustomFilter : this.ParentReportCustomerFilter);
            this.GetPageDt(filter);
            this._isBusy = false;
            WriteDebugInfo("End GetList");
            return pageDt;
        }

        /// <summary>
        /// 处理报表数据并生成本地临时表，进行持久化
        /// </summary>
        /// <param name="filter">过滤参数</param>
        /// <param name="tableName">临时表名</param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The base-data temp tables chosen in the filter are passed on to GetDetailDataSql to
            // restrict the detail rows.
            List<BaseDataTempTable> tmpQueryBaseFilterTables = filter.BaseDataTempTable;
            // With no pages, nothing is built and the framework table named tableName is left
            // untouched.
            if (this.CacheDataList == null || this.CacheDataList.Count == 0)
            {
                return;
            }
            this._isBusy = true;
            // Remembers the framework table name in tmpTableNames alongside the report's own work
            // tables.
            tmpTableNames.Add(tableName);
            // Every statement for this page runs inside this SessionScope, and
            // DropBuilderSessionTempTable is called before the scope closes.
            using (new SessionScope())
            {
                // The page work table is rebuilt before anything is inserted, so rows from the
                // previous page do not leak in.
                this.ReBuildCurPageTable();
                WriteDebugInfo(string.Format("Begin BuilderReportSqlAndTempTable, Page {0}", filter.CurrentPosition));
                this.SetFilter(filter);
                // The page row must carry FSTOCKORGID and FMATERIALID, plus FOWNERTYPEID and
                // FOWNERID when isSplitPageByOwner is set, and CurrentPosition must index inside
                // CacheDataList.
                DataRow row = this.CacheDataList[filter.CurrentPosition];
                if (isSplitPageByOwner)
                {
                    // When paging by owner, the pager key also includes owner type and owner id,
                    // so each owner of one material gets its own page.
                    pagerParm = new StockRptPager(Convert.ToInt64(row["FSTOCKORGID"]), Convert.ToInt64(row["FMATERIALID"]), row["FOWNERTYPEID"].ToString(), Convert.ToInt64(row["FOWNERID"]));
                }
                else
                {
                    pagerParm = new StockRptPager(Convert.ToInt64(row["FSTOCKORGID"]), Convert.ToInt64(row["FMATERIALID"]));
                }
                string strLotSequence = string.Empty;
                // strInvGroup is the dimension column list reused in the INSERT, SELECT and GROUP
                // BY of the opening rows; strLotSequence receives the sort prefix that SetRptDate
                // later extends.
                string strInvGroup = this.GetInvGroupFieldSql(filter, ref strLotSequence);
                List<SqlObject> lstSql = new List<SqlObject>();
                // This is a subclass hook; the default returns null, and the check below then adds
                // nothing.
                List<SqlObject> lstUpdateIOPriceSql = GetUpdateIOPriceSql(filter);
                if (lstUpdateIOPriceSql != null && lstUpdateIOPriceSql.Count > 0)
                {
                    lstSql.AddRange(lstUpdateIOPriceSql);
                }
                // The detail movement rows for this page are inserted into tmpRptTbl by statements
                // added after any IO price hook statements.
                this.GetDetailDataSql(lstSql, tmpQueryBaseFilterTables, "STK_StockBookRpt");
                //增加重新取计价单位小数位数逻辑
                GetUpdatePricePrecSql(lstSql);
                // The statements run one at a time in list order with a 60-second timeout each.
                foreach (SqlObject sql in lstSql)
                {
                    DBUtils.ExecuteWithTime(this.Context, sql.Sql, sql.Param, 60);
                }
                lstSql.Clear();
                // Creator names are filled only once the detail rows are in tmpRptTbl.
                UpdateCreatorName(tmpRptTbl);
                WriteDebugInfo(string.Format("Begin BuilderReportSqlAndTempTable, mid {0}", filter.CurrentPosition));
                // moreFilterFormat is prepared here because both opening-row inserts and
                // SetRptDate splice it in as their WHERE clause.
                this.SetMoreFilterFormat();
                this.GetUpdateStkQtySql(lstSql);
                string[] tempRegionYMFormatArr = this.GetYMSqlByRegionDateFormat(this.Context);
                // Year and year-month text is set only on dated movement rows (FORDERBY 0), using
                // expressions built for the region's date format.
                lstSql.Add(new SqlObject($"UPDATE {tmpRptTbl} SET FTXTYEAR={tempRegionYMFormatArr[0]},FTXTYM=({tempRegionYMFormatArr[1]}) WHERE FDate IS NOT NULL AND  FORDERBY=0 ", new List<SqlParam>()));
                // The opening rows are appended to the same batch, after the stock quantity
                // updates, so they group over already updated detail rows.
                this.GetQcDataInsertSql(lstSql, strInvGroup);
                DBUtils.ExecuteBatch(this.Context, lstSql);
                lstSql.Clear();
                // The index is created after the opening rows exist, so it covers every row the
                // later updates touch.
                this.CreateRptTableIndex();
                List<SqlObject> lstUpdateQcPriceSql = GetUpdateQcPriceSql(filter);
                if (lstUpdateQcPriceSql != null && lstUpdateQcPriceSql.Count > 0)
                {
                    lstSql.AddRange(lstUpdateQcPriceSql);
                }
                // This third group of updates (opening price, opening amount, IO price, general
                // updates, preformat) runs only after the opening rows and the index are in place.
                base.GetUpdteQcAmount(lstSql);
                GetUpdateIoPriceSql(lstSql, filter);
                this.GetUpdateSql(lstSql);
                this.GetPreFormatSql(lstSql);

                foreach (SqlObject sql in lstSql)
                {
                    DBUtils.ExecuteWithTime(this.Context, sql.Sql, sql.Param, 60);
                }
                // Ordered, numbered rows go to tableName, which the framework reads through
                // GetReportData and GetRowsCount.
                this.SetRptDate(tableName, strInvGroup, strLotSequence);
                this.DropBuilderSessionTempTable();
                WriteDebugInfo(string.Format("End BuilderReportSqlAndTempTable, Page {0}", filter.CurrentPosition));
                this._isBusy = false;
            }
        }

        /// <summary>
        /// Looks up the price and amount decimal digits of the local currency for the current
        /// page's stock organization and queues an UPDATE of FPRICEPRE and FAMOUNTPRE on every row
        /// of tmpRptTbl. pagerParm must already be set for the page.
        /// </summary>
        private void GetUpdatePricePrecSql(List<SqlObject> lstSql)
        {
            string sSql = "";
            // The service returns SQL text that is used as the FROM source below, keyed by the
            // page's stock organization id.
            string defaultRateTypeKeyAndCurrDataOfSubOrg = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForCommon>(base.Context).GetDefaultRateTypeAndCurrDataBySubOrgIds(base.Context, pagerParm.StockOrgId.ToString());
            int price_precision = 0;
            int amount_precision = 0;
            // ISNULL turns missing digits into 0, and TOP 1 takes a single currency row even if
            // the source holds several.
            sSql = $@"SELECT TOP 1 ISNULL(T1.FSETTLEORGID,0) FSETTLEORGID,ISNULL(T2.FPRICEDIGITS,0) FPRICEDIGITS,ISNULL(T2.FAMOUNTDIGITS ,0) FAMOUNTDIGITS
FROM {defaultRateTypeKeyAndCurrDataOfSubOrg} T1 INNER JOIN T_BD_CURRENCY T2 ON T1.FLOCALCURRENCYID= T2.FCURRENCYID";
            var precDt = DBUtils.ExecuteDataSet(base.Context, sSql).Tables[0];
            // With no row, both precisions stay 0.
            if (precDt.Rows.Count > 0)
            {
                price_precision = Convert.ToInt32(precDt.Rows[0]["FPRICEDIGITS"]);
                amount_precision = Convert.ToInt32(precDt.Rows[0]["FAMOUNTDIGITS"]);
            }
            // When both are 0, no statement is added and the precision columns keep their existing
            // values. For example, 6 price digits and 2 amount digits set FPRICEPRE=6 and
            // FAMOUNTPRE=2 on all rows.
            if (price_precision > 0 || amount_precision > 0)
            {
                sSql = $"UPDATE {tmpRptTbl} SET FPRICEPRE = @PricePre,FAMOUNTPRE = @AmountPre";
                var m_pars = new List<SqlParam>();
                m_pars.Add(new SqlParam("@PricePre", KDDbType.Int32, price_precision));
                m_pars.Add(new SqlParam("@AmountPre", KDDbType.Int32, amount_precision));
                lstSql.Add(new SqlObject(sSql, m_pars));
            }

        }

        /// <summary>
        /// Subclass hook for price updates that run before the detail insert; the caller accepts
        /// null or an empty list.
        /// </summary>
        public virtual List<SqlObject> GetUpdateIOPriceSql(IRptParams filter)
        {
            return null;
        }

        /// <summary>
        /// By default this forwards to the base overload with true; an override may return null,
        /// which the caller accepts.
        /// </summary>
        public virtual List<SqlObject> GetUpdateQcPriceSql(IRptParams filter)
        {
            return GetUpdateQcPriceSql(filter, true);
        }

        /// <summary>
        /// 报表头
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Adds the stock organization id of the current page row to the base titles; with no
            // pages, the base titles are returned unchanged.
            ReportTitles reportTitle = base.BuildRptTitle(filter);
            if (this.CacheDataList != null && this.CacheDataList.Count > 0)
            {
                reportTitle.AddTitle("FSTOCKORGID", this.CacheDataList[filter.CurrentPosition]["FSTOCKORGID"].ToString());
            }
            return reportTitle;
        }

        /// <summary>
        /// 获取当前页的报表数据
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            // Page reads go through GetThisRptPageData, which also computes the running balances.
            return this.GetThisRptPageData(tablename, filter);
        }


        /// <summary>
        /// 指定需要合计的列信息
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Seventeen columns are summed: IO amount plus opening, in, out and closing for the
            // base, stock and secondary quantities and for the amount. The closing columns are
            // rewritten as expressions by GetColumnSumExpress.
            List<SummaryField> summaryFields = new List<SummaryField>();
            SummaryField summaryField = new SummaryField("FIOAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FBASEQCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FSTOCKQCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FSECQCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FQCAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FBASEINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FSTOCKINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FSECINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FINAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FBASEOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FSTOCKOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FSECOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FOUTAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FBASEJCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FSTOCKJCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FSECJCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FJCAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            return summaryFields;
        }

        /// <summary>
        /// 设置汇总列的SQL
        /// </summary>
        /// <param name="summaryFields"></param>
        /// <returns></returns>
        protected override string GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            // Builds the aggregate SELECT list: one "AGG(expression) AS key," per field, with the
            // trailing comma removed at the end.
            StringBuilder strSql = new StringBuilder();
            string sumExpress;
            foreach (SummaryField field in summaryFields)
            {
                sumExpress = GetColumnSumExpress(field);
                switch (field.SummaryType)
                {
                    case Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.COUNT:
                        // COUNT ignores the expression and counts the rows of the group.
                        strSql.AppendFormat("Count(*) AS {0}", field.Key);
                        strSql.Append(",");
                        break;
                    case Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM:
                        strSql.AppendFormat("SUM({0}) AS {1}", sumExpress, field.Key);
                        strSql.Append(",");
                        break;
                    case Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.MAX:
                        strSql.AppendFormat("MAX({0}) AS {1}", sumExpress, field.Key);
                        strSql.Append(",");
                        break;
                    case Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.MIN:
                        strSql.AppendFormat("MIN({0}) AS {1}", sumExpress, field.Key);
                        strSql.Append(",");
                        break;
                    case Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.AVG:
                        // Averages are rounded to 10 decimal places.
                        strSql.AppendFormat("ROUND(AVG({0}),10) AS {1}", sumExpress, field.Key);
                        strSql.Append(",");
                        break;
                    // Any other summary type adds no text and no comma.
                    default:
                        break;
                }
            }
            // This drops the last comma, so at least one field must produce text; with none, the
            // index passed would be -1.
            strSql.Remove(strSql.Length - 1, 1);
            return strSql.ToString();
        }

        /// <summary>
        /// 获取合计
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        private string GetColumnSumExpress(SummaryField field)
        {
            // Closing columns are totalled as opening plus in minus out over the grouped rows, not
            // from the stored closing values. For example, rows with FBASEQCQTY 10, FBASEINQTY 5
            // and FBASEOUTQTY 3 add 12 to FBASEJCQTY. Other keys are summed as they are.
            string sumExpress = field.Key;
            switch (field.Key.ToUpperInvariant())
            {
                case "FBASEJCQTY":
                    sumExpress = "FBASEQCQTY+FBASEINQTY-FBASEOUTQTY";
                    break;
                case "FSTOCKJCQTY":
                    sumExpress = "FSTOCKQCQTY+FSTOCKINQTY-FSTOCKOUTQTY";
                    break;
                case "FSECJCQTY":
                    sumExpress = "FSECQCQTY+FSECINQTY-FSECOUTQTY";
                    break;
                case "FJCAMOUNT":
                    sumExpress = "FQCAMOUNT+FINAMOUNT-FOUTAMOUNT";
                    break;
                default:
                    break;
            }
            return sumExpress;
        }

        /// <summary>
        /// Drops the report's own work tables first, then lets the base close the report.
        /// </summary>
        public override void CloseReport()
        {
            DropTmpTbl(false);
            base.CloseReport();
        }

        /// <summary>
        /// The order here is the reverse of CloseReport: base temp tables go first, then the
        /// report's own work tables.
        /// </summary>
        public override void DropTempTable()
        {
            base.DropTempTable();
            DropTmpTbl(false);
        }

        /// <summary>
        /// Counts the rows of the framework table for the current list position, applying the same
        /// summary-row filters that GetThisRptPageData applies to a page.
        /// </summary>
        public override int GetRowsCount(IRptParams filter)
        {
            string tableName = string.Empty;
            // A position outside CacheMapTempTableNameList, or a null entry, leaves the table name
            // empty.
            if (this.CacheMapTempTableNameList != null && this.CacheMapTempTableNameList.Count > this.CurrentListPosition)
            {
                MoveRptCurrentInfo info = this.CacheMapTempTableNameList[this.CurrentListPosition];
                if (info != null)
                {
                    tableName = info.TableName;
                }
            }
            // No table has been built for this position, so there are no rows.
            if (tableName.Length == 0)
            {
                return 0;
            }
            string groupLevelFieldName = base.ReportProperty.GroupSummaryInfoData.GroupLevelFieldName;
            string groupingFieldName = base.ReportProperty.GroupSummaryInfoData.GroupingFieldName;
            string whereSql = "WHERE 1=1";
            // The summary filters apply only when a group-level field is configured and the query
            // is grouped.
            if (!string.IsNullOrWhiteSpace(groupLevelFieldName) && !string.IsNullOrWhiteSpace(filter.FilterParameter.GroupbyString))
            {
                // Probes for any row at all and returns 0 for an empty table before adding
                // filters.
                string sql = string.Format("SELECT TOP 1 1 FCNT FROM {0} ", tableName);
                int rowCount = DBUtils.ExecuteScalar<int>(base.Context, sql, 0);
                if (rowCount < 1)
                {
                    return 0;
                }
                if (filter.IsOnlyQuerySumData)
                {
                    // "Only summary" keeps rows whose group level is above 0.
                    whereSql += string.Format(" AND {0} > 0 ", groupLevelFieldName);
                }
                if (base.IsNoDspSubtotalRow(filter))
                {
                    // Hiding subtotals drops rows with grouping value 0, and hiding totals drops
                    // those with value 1, matching the checks in GetThisRptPageData.
                    whereSql += string.Format(" AND {0} <> 0 ", groupingFieldName);
                }
                if (base.IsNoDspSumtotalRow(filter))
                {
                    whereSql += string.Format(" AND {0} <> 1 ", groupingFieldName);
                }
            }
            // "WHERE 1=1" is 9 characters long, so a length under 10 means no condition was added
            // and the clause is dropped.
            if (whereSql.Length < 10)
            {
                whereSql = "";
            }
            // ISNULL keeps the count at 0 instead of null.
            string getCountSql = string.Format("SELECT ISNULL(COUNT(1),0) as fcount FROM {0}  {1} ", tableName, whereSql);
            return DBUtils.ExecuteScalar<int>(base.Context, getCountSql, 0, null);
        }



        /// <summary>
        /// 生成期初数据
        /// </summary>
        /// <param name="lstSql"></param>
        /// <param name="strInvGroup"></param>
        private void GetQcDataInsertSql(List<SqlObject> lstSql, string strInvGroup)
        {
            // Adds two INSERT statements that give every dimension group of tmpRptTbl an opening
            // row. First comes a -300 placeholder with zero quantities, then a -100 row that sums
            // the -200 and -300 rows. The placeholder ensures a group with no -200 rows still gets
            // a -100 row, since the second insert groups over both values.
            StringBuilder strSql = new StringBuilder();
            //插入期初空行（包括期初）
            strSql.AppendLine($" INSERT /*+ APPEND */ INTO {tmpRptTbl}( ");
            strSql.AppendLine(" FGUID,FORDERBY, ");
            strSql.AppendLine(strInvGroup);
            strSql.AppendLine(" ,FSTOREURNUM,FSTOREURNOM,FBASEUNITPRE,FSTOCKUNITPRE,FSECUNITPRE,FPRICEPRE,FAMOUNTPRE, ");
            strSql.AppendLine(" FBASEQCQTY,FSTOCKQCQTY,FSECQCQTY");
            strSql.AppendLine(" ) ");
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(" NEWID() AS FGUID, -300 AS FORDERBY, ");
            strSql.AppendLine(strInvGroup);
            strSql.AppendLine(" ,MAX(FSTOREURNUM),MAX(FSTOREURNOM),MAX(FBASEUNITPRE),MAX(FSTOCKUNITPRE),MAX(FSECUNITPRE),MAX(FPRICEPRE),MAX(FAMOUNTPRE), ");
            strSql.AppendLine(" 0 ,0 ,0 ");
            strSql.AppendLine($" FROM {tmpRptTbl} ");
            // moreFilterFormat is spliced in as the whole WHERE clause, so when it is not blank it
            // must start with WHERE.
            strSql.AppendLine($" {(string.IsNullOrWhiteSpace(this.moreFilterFormat) ? " " : moreFilterFormat)} ");
            strSql.AppendFormat(" GROUP BY {0} ", strInvGroup);
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

            //插入部分期初数据（仅取期初数据不公平合计）
            strSql.Clear();
            // In the -100 row the closing quantities equal the opening ones. For example, -200
            // rows of 5 and 7 base units plus a zero -300 row give FBASEQCQTY 12 and FBASEJCQTY
            // 12.
            strSql.AppendLine($" INSERT /*+ APPEND */ INTO {tmpRptTbl}( ");
            strSql.AppendLine(" FGUID,FORDERBY, ");
            strSql.AppendLine(strInvGroup);
            strSql.AppendLine(" ,FSTOREURNUM,FSTOREURNOM,FBASEUNITPRE,FSTOCKUNITPRE,FSECUNITPRE,FPRICEPRE,FAMOUNTPRE, ");
            strSql.AppendLine(" FBASEQCQTY,FSTOCKQCQTY,FSECQCQTY,FBASEJCQTY,FSTOCKJCQTY,FSECJCQTY");
            strSql.AppendLine(" ) ");
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(" NEWID() AS FGUID, -100 AS FORDERBY, ");
            strSql.AppendLine(strInvGroup);
            strSql.AppendLine(" ,MAX(FSTOREURNUM),MAX(FSTOREURNOM),MAX(FBASEUNITPRE),MAX(FSTOCKUNITPRE),MAX(FSECUNITPRE),MAX(FPRICEPRE),MAX(FAMOUNTPRE), ");
            strSql.AppendLine(" SUM(FBASEQCQTY) AS FBASEQCQTY,SUM(FSTOCKQCQTY) AS FSTOCKQCQTY,SUM(FSECQCQTY) AS FSECQCQTY, ");
            strSql.AppendLine(" SUM(FBASEQCQTY) AS FBASEJCQTY,SUM(FSTOCKQCQTY) AS FSTOCKJCQTY,SUM(FSECQCQTY) AS FSECJCQTY ");
            strSql.AppendLine($" FROM {tmpRptTbl} ");
            // With no extra filter, a new WHERE is started; otherwise the FORDERBY condition is
            // joined to it with AND.
            strSql.AppendLine($" {(string.IsNullOrWhiteSpace(this.moreFilterFormat) ? " WHERE " : moreFilterFormat + " AND ")} ");
            strSql.AppendLine("  FORDERBY IN(-200,-300) ");
            strSql.AppendFormat(" GROUP BY {0} ", strInvGroup);
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }


        /// <summary>
        /// 添加基本属性关键字
        /// </summary>
        /// <param name="sb">列字符串</param>
        /// <param name="controlField">关键字</param>
        /// <summary>
        /// 分组字段：显示列中的维度及其显示列；strOrderBy 返回排序字段
        /// </summary>
        private string GetInvGroupFieldSql(IRptParams filter, ref string strOrderBy)
        {
            // Passes AddSelectKey and AddBasePropertyKey to the base builder, which returns the
            // dimension column list and fills strOrderBy; the group expression it also returns is
            // not used here.
            string strGroupExp = string.Empty;
            return BuildInvGroupFieldSql(filter, AddSelectKey, AddBasePropertyKey, true, ref strOrderBy, ref strGroupExp);
        }

        /// <summary>
        /// Appends strControlFieldKey and a comma for the listed dimension keys only; every other
        /// key returns at once.
        /// </summary>
        private void AddBasePropertyKey(StringBuilder sb, string strControlFieldKey, string strKey)
        {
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
                    break;
                default:
                    return;
            }
            //仅当关键字与strKey相等时添加
            if (!string.IsNullOrEmpty(strKey) && sb.ToString().ToUpperInvariant().IndexOf(strControlFieldKey.ToUpperInvariant()) < 0)
            {
                sb.Append(strControlFieldKey);
                sb.Append(",");
            }
        }

        /// <summary>
        /// 为SQL语句添加SELECT类型关键字
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="sbOrder"></param>
        /// <param name="strKey"></param>
        private void AddSelectKey(StringBuilder sb, StringBuilder sbOrder, string strKey)
        {
            // For each selected dimension, appends its display columns to sb and its sort column
            // to sbOrder. Every entry ends in a comma, and every sort entry ends in " ASC,".
            switch (strKey.ToUpperInvariant())
            {
                // These keys only add a sort entry; no display column is appended for them here.
                case "FAUXPROPID":
                case "FLOTNO":
                case "FPRODUCEDATE":
                case "FEXPIRYDATE":
                case "FMTONO":
                case "FAUXPROPIDR":
                case "FSTOCKLOCIDR":
                case "FMATERIALGROUP_FNUMBER":
                    sbOrder.Append(strKey);
                    sbOrder.Append(" ASC,");
                    break;
                case "FSTOCKORGID":
                    sb.Append("FSTOCKORGNUMBER,");
                    sb.Append("FSTOCKORGNAME,");
                    sbOrder.Append("FSTOCKORGNUMBER ASC,");
                    break;
                case "FOWNERTYPEID":
                    sb.Append("FOWNERTYPENAME,");
                    sbOrder.Append("FOWNERTYPENAME ASC,");
                    break;
                case "FOWNERID":
                    sb.Append("FOWNERNAME,");
                    sbOrder.Append("FOWNERNAME ASC,");
                    break;
                case "FKEEPERTYPEID":
                    sb.Append("FKEEPERTYPENAME,");
                    sbOrder.Append("FKEEPERTYPENAME ASC,");
                    break;
                case "FKEEPERID":
                    sb.Append("FKEEPERNUMBER,");
                    sb.Append("FKEEPERNAME,");
                    sbOrder.Append("FKEEPERNAME ASC,");
                    break;
                case "FBOMID":
                    sb.Append("FBOMNO,");
                    sbOrder.Append("FBOMNO ASC,");
                    break;
                // Material type and the three units add display columns but no sort entry.
                case "FMATERIALTYPEID":
                    sb.Append("FMATERIALTYPENAME,");
                    break;
                case "FMATERIALID":
                    sb.Append("FMATERIALNO,");
                    sb.Append("FMATERIALNUMBER,");
                    sb.Append("FMATERIALNAME,");
                    sb.Append("FMATERIALMODEL,");
                    sb.Append("FERPCLSID,");
                    sb.Append("FMATERIALGROUP,");
                    sbOrder.Append("FMATERIALNO ASC,");
                    break;
                case "FSTOCKID":
                    sb.Append("FSTOCKNUMBER,");
                    sb.Append("FSTOCKNAME,");
                    sb.Append("FSTOCKGROUP,");
                    sbOrder.Append("FSTOCKNUMBER ASC,");
                    break;
                case "FSTOCKSTATUSID":
                    sb.Append("FSTOCKSTATUSNUMBER,");
                    sb.Append("FSTOCKSTATUSNAME,");
                    sbOrder.Append("FSTOCKSTATUSNAME ASC,");
                    break;
                case "FSTOCKLOCID":
                    sbOrder.Append("FSTOCKLOCID ASC,");
                    break;
                case "FBASEUNITID":
                    sb.Append("FBASEUNITNAME,");
                    break;
                case "FSTOCKUNITID":
                    sb.Append("FSTOCKUNITNAME,");
                    break;
                case "FSECUNITID":
                    sb.Append("FSECUNITNAME,");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 获取库存更新单/库存查询的数据表（1行），凭此构造服务传入参数
        /// </summary>
        /// <param name="sourceFormId"></param>
        /// <param name="sourceBillId"></param>
        /// <returns></returns>
        private DataTable GetInvFilterTable(string sourceFormId, string sourceBillId)
        {
            // Reads one row of an inventory record, taken from the balance query table or the
            // inventory table, with organization, owner, keeper, stock, material, lot and BOM
            // details joined in.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(@"SELECT T1.FID, T1.FSTOCKORGID, TOG.FNUMBER AS FORGNUMBER,
T1.FKEEPERTYPEID, TKP.FITEMID AS FKEEPERID, 
T1.FOWNERTYPEID, TON.FITEMID AS FOWNERID, 
T1.FSTOCKID, TSK.FNUMBER AS FSTOCKNUMBER, TSKL.FNAME AS FSTOCKNAME,
TM.FMATERIALID AS FMATERIALID, TM.FNUMBER AS FMATERIALNUMBER, TML.FNAME AS FMATERIALNAME,
T1.FSTOCKLOCID, T1.FAUXPROPID, T1.FSTOCKSTATUSID, 
T1.FLOT, TL.FLOTID AS FLOTID, TL.FNUMBER AS FLOTNUMBER, TL.FNUMBER AS FLOTNAME,
T1.FMTONO, TB.FID AS FBOMID, T1.FPROJECTNO,");
            // When the material marks dates as part of the lot (FISEXPPARTOFLOT = '1'), production
            // and expiry dates come from the lot master; otherwise they come from the record.
            strSql.AppendLine(" CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FPRODUCEDATE ELSE T1.FPRODUCEDATE END AS FPRODUCEDATE,");
            strSql.AppendLine(" CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FEXPIRYDATE ELSE T1.FEXPIRYDATE END AS FEXPIRYDATE");
            // The source form id picks the table, and the same test later picks the type of the
            // @FID parameter.
            if (StringUtils.EqualsIgnoreCase(sourceFormId, "STK_InvSumQuery"))   //库存结余表
            {
                strSql.AppendFormat(" FROM {0} T1 \n", "T_STK_INVSUMQUERY");
            }
            else        //库存明细表
            {
                strSql.AppendFormat(" FROM {0} T1 \n", "T_STK_INVENTORY");
            }
            //保管者
            strSql.AppendLine(CommonService.GetMultiItemJoinSql(this.Context, "T1", "V_ITEMCLASS_KEEPER", "TKP", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID"));
            //货主
            strSql.AppendLine(CommonService.GetMultiItemJoinSql(this.Context, "T1", "V_ITEMCLASS_OWNER", "TON", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID"));

            strSql.AppendFormat(" INNER JOIN {0} TOG ON TOG.FORGID = T1.FSTOCKORGID\n", "T_ORG_ORGANIZATIONS");
            //物料
            strSql.AppendLine(CommonService.GetItemJoinSql(this.Context, "T1", "T_BD_MATERIAL", "TM", "BD_MATERIAL", "FMATERIALID", "FSTOCKORGID"));
            strSql.AppendFormat(" INNER JOIN {0} TMS ON TM.FMATERIALID = TMS.FMATERIALID \n", "T_BD_MATERIALSTOCK");
            strSql.AppendFormat(" LEFT JOIN {0} TML ON TM.FMATERIALID = TML.FMATERIALID AND TML.FLOCALEID = @FLocalId \n", "T_BD_MATERIAL_L");
            //批号
            strSql.AppendFormat(" LEFT JOIN {0} TL ON T1.FLOT = TL.FMASTERID AND T1.FMATERIALID = TL.FMATERIALID AND T1.FSTOCKORGID = TL.FUSEORGID \n", "T_BD_LOTMASTER");
            //仓库
            strSql.AppendLine(CommonService.GetItemJoinSql(this.Context, "T1", "T_BD_STOCK", "TSK", "BD_STOCK", "FSTOCKID", "FSTOCKORGID"));
            strSql.AppendFormat(" LEFT JOIN {0} TSKL ON TSK.FSTOCKID = TSKL.FSTOCKID AND TSKL.FLOCALEID = @FLocalId \n", "T_BD_STOCK_L");
            //BOM
            strSql.AppendLine(CommonService.GetItemJoinSql(this.Context, "T1", "T_ENG_BOM", "TB", "ENG_BOM", "FBOMID", "FSTOCKORGID"));
            strSql.ToString();

            List<SqlParam> paramList = new List<SqlParam>();
            // @FLocalId selects the material and stock names in the user's language.
            paramList.Add(new SqlParam("@FLocalId", DbType.Int32, this.Context.UserLocale.LCID));
            if (StringUtils.EqualsIgnoreCase(sourceFormId, "STK_InvSumQuery"))      //库存结余表
            {
                long billId;
                // A source bill id that cannot be parsed becomes 0.
                long.TryParse(sourceBillId, out billId);
                paramList.Add(new SqlParam("@FID", DbType.Int64, billId));
                strSql.Append(" WHERE T1.FID = @FID ");
            }
            else
            {
                // For the inventory table, @FID is bound as a string, and null becomes an empty
                // string.
                paramList.Add(new SqlParam("@FID", DbType.String, sourceBillId ?? string.Empty));
                strSql.Append(" WHERE T1.FID = @FID ");
            }
            return DBUtils.ExecuteDataSet(this.Context, strSql.ToString(), paramList).Tables[0];
        }

        /// <summary>
        /// Copies the filtered work table into tableName in final report order and adds a sequence
        /// column that the later statements read as FIDENTITYID. When a hide option is on, it first
        /// goes through a scratch table, deletes rows there, and renumbers. All statements run in
        /// one batch, and the scratch table is dropped afterwards.
        /// </summary>
        private void SetRptDate(string tableName, string strInvGroup, string strOrderBy)
        {
            var m_sqls = new List<SqlObject>();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strRowFieldSql = new StringBuilder();
            // FSORTID orders same-date rows: positive receipts 1, negative issues 2, positive
            // issues 3, negative receipts 4, and everything else 0.
            strRowFieldSql.AppendLine(" ,(CASE WHEN (FSTOCKIO = 'I' AND FSTOCKINQTY > 0) THEN 1 ");
            strRowFieldSql.AppendLine("        WHEN (FSTOCKIO = 'O' AND FSTOCKOUTQTY < 0) THEN 2 ");
            strRowFieldSql.AppendLine("        WHEN (FSTOCKIO = 'O' AND FSTOCKOUTQTY > 0) THEN 3 ");
            strRowFieldSql.AppendLine("        WHEN (FSTOCKIO = 'I' AND FSTOCKINQTY < 0) THEN 4 ");
            strRowFieldSql.AppendLine("        ELSE 0  END) AS FSORTID ");
            // Both rules order by FORDERBY, date and FSORTID. Rule "2" then puts create date
            // before bill name, and rule "1" puts bill name first; bill number, entry sequence and
            // FGUID break any remaining ties.
            if (_sameDateSortRule == "2")
            {
                strOrderBy += "FORDERBY ASC,FDATE ASC,FSORTID ASC,FCREATEDATE ASC,FBILLNAME ASC,FBILLNO ASC,FBILLSEQID ASC,FGUID ASC ";
            }
            else
            {
                strOrderBy += "FORDERBY ASC,FDATE ASC,FSORTID ASC,FBILLNAME ASC,FCREATEDATE ASC,FBILLNO ASC,FBILLSEQID ASC,FGUID ASC ";
            }
            // KSQL_SEQ is filled with the full ORDER BY, so the numbering follows the same order
            // as the SELECT.
            KSQL_SEQ = string.Format(KSQL_SEQ, strOrderBy);
            //已发生隐藏
            string strWhereAddOfHappenNoShow = "";
            if (this.isNoHappenNoShow)
            {
                // This keeps rows with a base movement and every row whose FORDERBY is not -200 or
                // 0, so movement rows with zero in and zero out are dropped.
                strWhereAddOfHappenNoShow = " (FBASEINQTY <> 0 OR FBASEOUTQTY <> 0 OR FORDERBY NOT IN (-200,0)) AND ";
            }
            string tmpTableNameIndex = "";
            //无发生额额隐藏/余额隐藏/余额为0隐藏/数量为0隐藏
            if (isNoHappenNoShow || isNoBalanceNoShow || isNoQtyNoShow || isNoHappenNoQCNoShow)
            {
                IDBService dbService = ServiceHelper.GetService<IDBService>();
                tmpTableNameIndex = dbService.CreateTemporaryTableName(base.Context);
            }
            //结果排序生成连续的行号
            if (this.isNoHappenNoShow)
            {
                //已发生隐藏
                strWhereAddOfHappenNoShow = " (FBASEINQTY <> 0 OR FBASEOUTQTY <> 0 OR FORDERBY NOT IN (-200,0)) AND ";
            }
            // Without a hide option, rows go straight into tableName and keep the numbers they get
            // here.
            strSql.AppendFormat("SELECT {0}.*,{1} INTO {2}  ", tmpRptTbl, KSQL_SEQ, string.IsNullOrWhiteSpace(tmpTableNameIndex) ? tableName : tmpTableNameIndex);
            strSql.AppendFormat(" FROM (SELECT FGUID,FTXTYEAR,FTXTYM,{0},", GetListPageFieldSql());
            strSql.AppendLine(base.GetRptFieldSql(true));
            strSql.AppendLine(",FSTOREURNUM,FSTOREURNOM");
            strSql.AppendLine(strRowFieldSql.ToString());
            strSql.AppendFormat("FROM {0} ) {0} ", tmpRptTbl);
            strSql.AppendLine(string.IsNullOrWhiteSpace(this.moreFilterFormat) ? " WHERE " : moreFilterFormat + " AND ");
            // Only opening rows (-100), movement rows (0) and rows 100 and 200 are copied, so the
            // -200 and -300 helper rows never reach the report.
            strSql.AppendFormat(" {0} FORDERBY IN (-100,0,100,200)", strWhereAddOfHappenNoShow);
            strSql.AppendFormat(" ORDER BY {0} ", strOrderBy);
            m_sqls.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

            if (!string.IsNullOrWhiteSpace(tmpTableNameIndex))
            {
                // An index on FIDENTITYID is created for the deletes below, and only if no index
                // of that name exists yet.
                var tmpIndexName = $" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{tmpTableNameIndex.ToUpperInvariant().Replace("TMP", "IU")}') " +
                       $"CREATE INDEX {tmpTableNameIndex.ToUpperInvariant().Replace("TMP", "IU")} ON {tmpTableNameIndex} (FIDENTITYID)";
                m_sqls.Add(new SqlObject(tmpIndexName, new List<SqlParam>()) );

            }
            //已发生隐藏
            if (this.isNoHappenNoShow)
            {
                strSql.Clear();
                //删除期初行的上一行。
                strSql.AppendFormat(@"DELETE {0}
WHERE FIDENTITYID IN 
   (SELECT T3.FIDENTITYID FROM 
      (SELECT T1.FIDENTITYID FROM 
         (SELECT FIDENTITYID AS FIDENTITYID FROM {0} WHERE FORDERBY = -100) T1 
         INNER JOIN
         (SELECT FIDENTITYID - 1 AS FIDENTITYID FROM {0} WHERE FORDERBY = -100) T2 
         ON T2.FIDENTITYID = T1.FIDENTITYID) T3
      UNION All SELECT MAX(FIDENTITYID) FROM {0}) AND {0}.FORDERBY=-100
                                ", tmpTableNameIndex);//删除已发生为0的数据
                m_sqls.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()) );

            }
            //无发生且期初为0隐藏
            else if (isNoHappenNoQCNoShow)
            {
                strSql.Clear();
                strSql.AppendFormat(@"DELETE {0}
WHERE FIDENTITYID IN (SELECT T3.FIDENTITYID 
   FROM (SELECT T1.FIDENTITYID FROM 
        (SELECT FIDENTITYID    AS FIDENTITYID FROM {0} WHERE FORDERBY = -100) T1 
   INNER JOIN
        (SELECT FIDENTITYID - 1 AS FIDENTITYID FROM {0} WHERE FORDERBY = -100) T2 
   ON T2.FIDENTITYID = T1.FIDENTITYID) T3
      UNION All SELECT MAX(FIDENTITYID) FROM {0}) AND {0}.FORDERBY=-100  AND {0}.FBASEQCQTY = 0
                            ", tmpTableNameIndex);
                m_sqls.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()) );
            }

            // For each material and stock unit whose total opening plus in minus out amount is 0,
            // deletes every row of that pair whose id lies between the group's minimum and maximum
            // ids.
            if (isNoBalanceNoShow)
            {
                strSql.Clear();
                strSql.AppendLine($" DELETE FROM {tmpTableNameIndex} WHERE FIDENTITYID IN (");
                strSql.AppendLine($@"SELECT T1.FIDENTITYID FROM {tmpTableNameIndex} T1 INNER JOIN (
            SELECT t2.* FROM (SELECT ISNULL(MAX(FIDENTITYID), 0) FMAXID, ISNULL(MIN(FIDENTITYID), 0) FMINID, 
                                 ISNULL(SUM((FQCAMOUNT + FINAMOUNT) - FOUTAMOUNT), 0) FJCAMOUNT, FMATERIALID, FSTOCKUNITID
                            FROM {tmpTableNameIndex} GROUP BY FMATERIALID, FSTOCKUNITID) T2
            WHERE T2.FJCAMOUNT = 0) T3
    ON (t1.FMATERIALID = t3.FMATERIALID and t1.FSTOCKUNITID = t3.FSTOCKUNITID  
    AND T1.FIDENTITYID BETWEEN T3.FMINID AND T3.FMAXID))
                                             ");//删除余额为0的数据
                m_sqls.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()) );
            }

            // The same range delete as above, keyed on a net base quantity of 0 instead. For
            // example, opening 10, in 0 and out 10 removes that material's rows.
            if (isNoQtyNoShow)
            {
                strSql.Clear();
                strSql.AppendLine($" DELETE FROM {tmpTableNameIndex} WHERE FIDENTITYID IN (");
                strSql.AppendLine($@"SELECT T1.FIDENTITYID FROM {tmpTableNameIndex} T1 INNER JOIN (
            SELECT t2.* FROM (SELECT ISNULL(MAX(FIDENTITYID), 0) FMAXID, ISNULL(MIN(FIDENTITYID), 0) FMINID, 
                                 ISNULL(SUM(FBASEQCQTY+FBASEINQTY-FBASEOUTQTY),0) AS FJCQTY, FMATERIALID, FSTOCKUNITID
                            FROM {tmpTableNameIndex}  GROUP BY FMATERIALID, FSTOCKUNITID) T2
            WHERE T2.FJCQTY = 0) T3
    ON (t1.FMATERIALID = t3.FMATERIALID and t1.FSTOCKUNITID = t3.FSTOCKUNITID  
    AND T1.FIDENTITYID BETWEEN T3.FMINID AND T3.FMAXID))
                                             ");//删除结存数量为0的数据
                m_sqls.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()) );
            }


            // Renumbers the remaining rows with ROW_NUMBER in FIDENTITYID order. For example, ids
            // 1, 2, 4, 5 become 1, 2, 3, 4, so paging by id keeps working.
            if (!string.IsNullOrWhiteSpace(tmpTableNameIndex))
            {
                strSql.Clear();
                strSql.AppendFormat(" SELECT FTXTYEAR,FTXTYM,{0},", GetListPageFieldSql());
                strSql.AppendLine(base.GetRptFieldSql(true));
                strSql.AppendLine(",FSTOREURNUM,FSTOREURNOM");
                strSql.AppendLine(strRowFieldSql.ToString());
                strSql.AppendFormat(" , ROW_NUMBER() OVER(ORDER BY FIDENTITYID) FIDENTITYID INTO {0} FROM {1} ", tableName, tmpTableNameIndex);
                strSql.AppendFormat(" ORDER BY FIDENTITYID ", strOrderBy);
                m_sqls.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()) );
            }


            strSql.Clear();
            // Copy, index, deletes and renumbering run together in one batch, in the order they
            // were added.
            DBUtils.ExecuteBatch(this.Context, m_sqls);

            if (!string.IsNullOrWhiteSpace(tmpTableNameIndex))
            {
                var tmpService = ServiceHelper.GetService<ITemporaryTableService>();
                tmpService.DropTable(Context, new HashSet<string>(){tmpTableNameIndex});
            }
        }

        /// <summary>
        /// Returns the rows of one page from the framework table. Rows are read back to the nearest
        /// opening row so that the running quantity and amount balances can be accumulated in
        /// identity order. Only rows from startRow on get display values, and they are renumbered
        /// from filter.StartRow.
        /// </summary>
        private DataTable GetThisRptPageData(string tablename, IRptParams filter)
        {
            // Probes for a first row, so an empty table is returned as it is, with its schema.
            string sql = string.Format("SELECT TOP 1 * FROM {0} ", tablename);
            DataTable retTable = DBUtils.ExecuteDataSet(this.Context, sql).Tables[0];
            if (retTable.Rows == null || retTable.Rows.Count < 1)
            {
                return retTable;
            }
            string groupLevelFieldName = base.ReportProperty.GroupSummaryInfoData.GroupLevelFieldName;
            string groupingFieldName = base.ReportProperty.GroupSummaryInfoData.GroupingFieldName;
            long startRow = filter.StartRow;
            long endRow = filter.EndRow;
            // FJcCalculate defaults to "1", which accumulates stock-unit quantities directly; "2"
            // derives them from base quantities.
            string strJcCalculate = "1";
            if (filter.FilterParameter.CustomFilter.Contains("FJcCalculate"))
            {
                strJcCalculate = filter.FilterParameter.CustomFilter["FJcCalculate"].ToString();
            }
            //查所有数据
            if (endRow == -1)
            {
                sql = string.Format(" SELECT * FROM {0} ", tablename, base.ReportProperty.IdentityFieldName);
            }
            else
            {
                // With summary-only or hidden total options on a grouped query, page positions
                // count summary rows only, so ConvertStartEndRow turns them into identity values.
                if (filter.IsOnlyQuerySumData || base.IsNoDspSubtotalRow(filter) || base.IsNoDspSumtotalRow(filter))
                {
                    if (!string.IsNullOrWhiteSpace(filter.FilterParameter.GroupbyString))
                    {
                        this.ConvertStartEndRow(tablename, groupLevelFieldName, ref startRow, ref endRow);
                    }
                }
                // Both values are -1 only when ConvertStartEndRow found the start past the last
                // summary row; the query then returns no rows.
                if (startRow < 0 && endRow < 0) //无数据
                {
                    sql = string.Format("SELECT * FROM {0} WHERE 1 <> 1", tablename);
                }
                else
                {
                    // Reading starts at the last opening row at or before startRow, so balances
                    // begin from it. For example, a page starting at 51 with an opening row at 40
                    // reads 40 onward. If no opening row exists, ISNULL falls back to startRow.
                    sql = string.Format(@" SELECT * FROM {0} t0 WHERE {1} BETWEEN 
                (SELECT ISNULL(MAX({1}),{2}) FROM {0} WHERE FORDERBY = -100  AND {1} <= {2} ) AND {3} ",
                        tablename, base.ReportProperty.IdentityFieldName, startRow.ToString(), endRow.ToString());
                }
            }
            //取当前页数据
            DataTable dtSource = DBUtils.ExecuteDataSet(base.Context, sql).Tables[0];
            // The clone keeps the schema, and dt receives only the rows of this page.
            DataTable dt = dtSource.Clone();
            dt.TableName = "tmp_" + dt.TableName;
            if (dtSource == null || dtSource.Rows.Count == 0)
            {
                return dtSource;
            }
            decimal curBaseQty = 0; //累计BASEQTY
            decimal curStockQty = 0;     //累计stockQTY
            decimal curBase2Qty = 0;    //累计BASE2QTY
            decimal curAmount = 0;      //余额金额
            string pricePerForm = "";//格式化单价格式
            // Rows are sorted by identity so that the running totals follow report order.
            DataRow[] dr = dtSource.Select("", base.ReportProperty.IdentityFieldName + " ASC");
            // Without a group-level column, every row is handled as a detail row.
            if (!dtSource.Columns.Contains(groupLevelFieldName))
            {
                groupLevelFieldName = "";
            }
            for (int i = 0; i < dr.Length; i++)
            {
                //如果是期初取期初的期初数量
                if (dr[i]["FORDERBY"] != DBNull.Value && Convert.ToInt32(dr[i]["FORDERBY"]) == -100)
                {
                    curBaseQty = Convert.ToDecimal(dr[i]["FBASEQCQTY"]);
                    curStockQty = Convert.ToDecimal(dr[i]["FSTOCKQCQTY"]);
                    curBase2Qty = Convert.ToDecimal(dr[i]["FSECQCQTY"]);
                    curAmount = Convert.ToDecimal(dr[i]["FQCAMOUNT"]);
                }

                // Running balances add each row's in and subtract its out, rows before startRow
                // included.
                curAmount = curAmount + Convert.ToDecimal(dr[i]["FINAMOUNT"]) - Convert.ToDecimal(dr[i]["FOUTAMOUNT"]);
                curBaseQty = curBaseQty + Convert.ToDecimal(dr[i]["FBASEINQTY"]) - Convert.ToDecimal(dr[i]["FBASEOUTQTY"]);
                //结存按换算率由基本数量计算库存单位数量
                if (strJcCalculate == "2")
                {
                    // For detail rows, the stock quantity is the base balance times FSTOREURNOM
                    // divided by FSTOREURNUM. For example, 120 × 1 / 12 = 10. If either value is
                    // null or 0, the base balance is used as it is.
                    if (!string.IsNullOrWhiteSpace(groupLevelFieldName) && Convert.ToInt32(dr[i][groupLevelFieldName]) <= 0)
                    {

                        decimal stockNum = 0;
                        if (dr[i]["FSTOREURNUM"] != DBNull.Value && Convert.ToDecimal((dr[i]["FSTOREURNUM"] ?? "0")) != 0
                        && (dr[i]["FSTOREURNOM"] != DBNull.Value && Convert.ToDecimal((dr[i]["FSTOREURNOM"] ?? "0")) != 0))
                        {
                            stockNum = curBaseQty * Convert.ToDecimal(dr[i]["FSTOREURNOM"]) / Convert.ToDecimal(dr[i]["FSTOREURNUM"]);
                        }
                        else
                        {
                            stockNum = curBaseQty;
                        }

                        curStockQty = stockNum;
                    }
                    else
                    {
                        //计算从业务单据到库存的换算关系
                        decimal storeRate = 0.00M;
                        if (dr[i]["FBASEINQTY"] != DBNull.Value && Convert.ToDecimal(dr[i]["FBASEINQTY"] ?? "0") > 0 && dr[i]["FSTOCKINQTY"] != DBNull.Value && Convert.ToDecimal(dr[i]["FSTOCKINQTY"] ?? "0") > 0)
                        {
                            storeRate = Convert.ToDecimal(dr[i]["FSTOCKINQTY"]) / Convert.ToDecimal(dr[i]["FBASEINQTY"]);
                        }
                        if (storeRate <= 0 && dr[i]["FBASEOUTQTY"] != DBNull.Value && Convert.ToDecimal(dr[i]["FBASEOUTQTY"] ?? "0") > 0 && dr[i]["FSTOCKOUTQTY"] != DBNull.Value && Convert.ToDecimal(dr[i]["FSTOCKOUTQTY"] ?? "0") > 0)
                        {
                            storeRate = Convert.ToDecimal(dr[i]["FSTOCKOUTQTY"]) / Convert.ToDecimal(dr[i]["FBASEOUTQTY"]);
                        }
                        if (storeRate <= 0 && dr[i]["FBASEQCQTY"] != DBNull.Value && Convert.ToDecimal(dr[i]["FBASEQCQTY"] ?? "0") > 0 && dr[i]["FSTOCKQCQTY"] != DBNull.Value && Convert.ToDecimal(dr[i]["FSTOCKQCQTY"] ?? "0") > 0)
                        {
                            storeRate = Convert.ToDecimal(dr[i]["FSTOCKQCQTY"]) / Convert.ToDecimal(dr[i]["FBASEQCQTY"]);
                        }
                        curStockQty = (storeRate <= 0 ? curBaseQty : curBaseQty * storeRate);
                    }

                }
                else
                {
                    // Without conversion, the stock balance accumulates its own in and out like
                    // the base balance.
                    curStockQty = curStockQty + Convert.ToDecimal(dr[i]["FSTOCKINQTY"]) - Convert.ToDecimal(dr[i]["FSTOCKOUTQTY"]);
                }
                curBase2Qty = curBase2Qty + Convert.ToDecimal(dr[i]["FSECINQTY"]) - Convert.ToDecimal(dr[i]["FSECOUTQTY"]);

                // Rows before startRow only feed the balances and get no display values.
                if (Convert.ToInt32(dr[i][base.ReportProperty.IdentityFieldName]) >= startRow)
                {
                    // The auxiliary property and stock location texts are looked up only for ids
                    // above 0.
                    if (dr[i]["FAUXPROPID"] != DBNull.Value && Convert.ToInt64(dr[i]["FAUXPROPID"]) > 0)
                    {
                        dr[i]["FAUXPROP"] = FlexService.GetAuxPropExtValues(base.Context, this.AuxArg, Convert.ToInt64(dr[i]["FAUXPROPID"]));
                    }
                    if (dr[i]["FSTOCKLOCID"] != DBNull.Value && Convert.ToInt64(dr[i]["FSTOCKLOCID"]) > 0)
                    {
                        dr[i]["FSTOCKLOC"] = FlexService.GetStockLocExtValues(base.Context, this.LocArg, Convert.ToInt64(dr[i]["FSTOCKLOCID"]));
                    }
                    // Summary rows (group level above 0) get closing values from their own
                    // opening, in and out columns, not from the running balances.
                    if (!string.IsNullOrWhiteSpace(groupLevelFieldName) && Convert.ToInt32(dr[i][groupLevelFieldName]) > 0)
                    {
                        //级别为1才显示结存数量
                        dr[i]["FBASEJCQTY"] = Convert.ToDecimal(dr[i]["FBASEQCQTY"]) + Convert.ToDecimal(dr[i]["FBASEINQTY"]) - Convert.ToDecimal(dr[i]["FBASEOUTQTY"]);
                        if (strJcCalculate == "2")
                        {
                            decimal storeRate = 0.00M;
                            if (dr[i]["FBASEINQTY"] != DBNull.Value && Convert.ToDecimal(dr[i]["FBASEINQTY"] ?? "0") > 0 && dr[i]["FSTOCKINQTY"] != DBNull.Value && Convert.ToDecimal(dr[i]["FSTOCKINQTY"] ?? "0") > 0)
                            {
                                storeRate = Convert.ToDecimal(dr[i]["FSTOCKINQTY"]) / Convert.ToDecimal(dr[i]["FBASEINQTY"]);
                            }
                            if (storeRate <= 0 && dr[i]["FBASEOUTQTY"] != DBNull.Value && Convert.ToDecimal(dr[i]["FBASEOUTQTY"] ?? "0") > 0 && dr[i]["FSTOCKOUTQTY"] != DBNull.Value && Convert.ToDecimal(dr[i]["FSTOCKOUTQTY"] ?? "0") > 0)
                            {
                                storeRate = Convert.ToDecimal(dr[i]["FSTOCKOUTQTY"]) / Convert.ToDecimal(dr[i]["FBASEOUTQTY"]);
                            }
                            if (storeRate <= 0 && dr[i]["FBASEQCQTY"] != DBNull.Value && Convert.ToDecimal(dr[i]["FBASEQCQTY"] ?? "0") > 0 && dr[i]["FSTOCKQCQTY"] != DBNull.Value && Convert.ToDecimal(dr[i]["FSTOCKQCQTY"] ?? "0") > 0)
                            {
                                storeRate = Convert.ToDecimal(dr[i]["FSTOCKQCQTY"]) / Convert.ToDecimal(dr[i]["FBASEQCQTY"]);
                            }
                            dr[i]["FSTOCKJCQTY"] = storeRate <= 0 ? Convert.ToDecimal(dr[i]["FBASEJCQTY"]) : Convert.ToDecimal(dr[i]["FBASEJCQTY"]) * storeRate;

                        }
                        else
                        {
                            dr[i]["FSTOCKJCQTY"] = Convert.ToDecimal(dr[i]["FSTOCKQCQTY"]) + Convert.ToDecimal(dr[i]["FSTOCKINQTY"]) - Convert.ToDecimal(dr[i]["FSTOCKOUTQTY"]);
                        }

                        dr[i]["FSECJCQTY"] = Convert.ToDecimal(dr[i]["FSECQCQTY"]) + Convert.ToDecimal(dr[i]["FSECINQTY"]) - Convert.ToDecimal(dr[i]["FSECOUTQTY"]);

                        // Closing amounts and prices are written only when the user can view
                        // amounts.
                        if (canViewAmount)
                        {
                            dr[i]["FJCAMOUNT"] = Convert.ToDecimal(dr[i]["FQCAMOUNT"]) + Convert.ToDecimal(dr[i]["FINAMOUNT"]) - Convert.ToDecimal(dr[i]["FOUTAMOUNT"]);
                        }
                    }
                    else if (dr[i]["FORDERBY"] == DBNull.Value || Convert.ToInt32(dr[i]["FORDERBY"]) == 0)/*排序为空的数据*/
                    {
                        dr[i]["FBASEJCQTY"] = curBaseQty;
                        dr[i]["FSTOCKJCQTY"] = curStockQty;
                        dr[i]["FSECJCQTY"] = curBase2Qty;
                        if (canViewAmount)
                        {
                            // Prices use N-format with FPRICEPRE decimals and are 0 when the
                            // quantity is 0. For example, amount 100, base quantity 8 and
                            // FPRICEPRE 2 give "12.50".
                            pricePerForm = "{0:N" + dr[i]["FPRICEPRE"].ToString() + "}";
                            dr[i]["FJCAMOUNT"] = curAmount;
                            dr[i]["FBASEJCPRICE"] = curBaseQty == 0 ? string.Format(pricePerForm, 0) : string.Format(pricePerForm, curAmount / curBaseQty);  /*单价*/
                            dr[i]["FSTOCKJCPRICE"] = curStockQty == 0 ? string.Format(pricePerForm, 0) : string.Format(pricePerForm, curAmount / curStockQty);
                            dr[i]["FSECJCPRICE"] = curBase2Qty == 0 ? string.Format(pricePerForm, 0) : string.Format(pricePerForm, curAmount / curBase2Qty);
                        }
                    }
                }
                //基本数量为0时不显示余额金额：余额数量为0则余额金额为0
                if (this.isNoRemainAmout && curBaseQty == 0)
                {
                    dr[i]["FJCAMOUNT"] = 0;
                }
            }
            // The lead-in rows before startRow, read only for the balances, are dropped here.
            DataRow[] drRange = dr.Where(w => Convert.ToInt32(w[base.ReportProperty.IdentityFieldName]) >= startRow).ToArray();
            List<DataRow> result = new List<DataRow>();
            //处理仅看汇总
            if (!string.IsNullOrWhiteSpace(groupLevelFieldName) && !string.IsNullOrWhiteSpace(filter.FilterParameter.GroupbyString))
            {
                bool isNoDspSubtotalRow = base.IsNoDspSubtotalRow(filter);
                bool isNoDspSumtotalRow = base.IsNoDspSumtotalRow(filter);
                foreach (var row in drRange)
                {
                    if (filter.IsOnlyQuerySumData && !(Convert.ToInt32(row[groupLevelFieldName]) > 0))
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
                    result.Add(row);
                }
            }

            // The filtered rows replace drRange only when some remain; otherwise every row from
            // startRow is kept.
            if (result != null && result.Count() > 0)
            {
                drRange = result.ToArray();
            }
            //重新生成行号
            long fRow = filter.StartRow;
            foreach (var row in drRange)
            {
                row[base.ReportProperty.IdentityFieldName] = fRow;
                dt.ImportRow(row);
                fRow++;
            }
            return dt;
        }

        /// <summary>
        /// 根据分组采用行号进行分页时计算准确欲合并的起始及结束行号
        /// </summary>
        /// <param name="startRow"></param>
        /// <param name="endRow"></param>
        private void ConvertStartEndRow(string tablename, string sumGroupKey, ref long startRow, ref long endRow)
        {
            // Turns page positions counted among summary rows (group level above 0) into identity
            // values. For example, with summary rows at ids 5, 12 and 20, startRow 2 becomes 12
            // and endRow 3 becomes 20. A start past the count sets both to -1.
            string sql = string.Format("SELECT ISNULL(COUNT(1), 0) FCNT FROM {0} WHERE {1} > 0", tablename, sumGroupKey);
            int countRow = DBUtils.ExecuteScalar<int>(base.Context, sql, 0);
            if (startRow > countRow)
            {
                startRow = -1;
                endRow = -1;
                return;
            }
            sql = " SELECT MAX({0}) FROM (SELECT TOP {1} {0} FROM {2} WHERE {3} > 0  ORDER BY {0} ) T1 ";
            if (startRow > 1)
            {
                // A start of 1 is kept as 1, so the first page also includes detail rows before
                // the first summary row.
                startRow = DBUtils.ExecuteScalar<long>(base.Context, string.Format(sql, base.ReportProperty.IdentityFieldName, startRow.ToString(), tablename, sumGroupKey), startRow);
            }
            if (endRow != -1)
            {
                // When the query returns null, the original value is kept as the default.
                endRow = DBUtils.ExecuteScalar<long>(base.Context, string.Format(sql, base.ReportProperty.IdentityFieldName, endRow.ToString(), tablename, sumGroupKey), endRow);
            }
        }

        /// <summary>
        /// 生成删除数据的SQL
        /// </summary>
        /// <param name="lstSql"></param>
        protected void GetDeleteSql(List<SqlObject> lstSql)
        {
            // When movement rows are hidden, queues a delete of rows in tmpRptTbl that have no
            // base in or out and FORDERBY -200 or 0; otherwise it adds nothing.
            StringBuilder strSql = new StringBuilder();
            //删除发生额为零的记录
            if (this.isNoHappenNoShow)
            {
                strSql.AppendLine(string.Format(" DELETE FROM {0} WHERE FBASEINQTY=0 AND FBASEOUTQTY=0 AND FORDERBY IN (-200,0) ", tmpRptTbl));
                lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
            }
        }

        /// <summary>
        /// Appends the entry table and entry id columns to the base field list. SetRptDate calls
        /// base.GetRptFieldSql directly, so this override is not used there.
        /// </summary>
        protected override string GetRptFieldSql(bool regexNull = false)
        {
            string strSql = base.GetRptFieldSql(regexNull);
            strSql += ",FENTRYTABLE,FBILLENTRYID";
            return strSql;
        }

        /// <summary>
        /// Appends the same two columns, in the same order, to the base value list.
        /// </summary>
        protected override string GetRptValueSql()
        {
            string strSql = base.GetRptValueSql();
            strSql += ",FENTRYTABLE,FBILLENTRYID";
            return strSql;
        }
        #endregion
    }
}
