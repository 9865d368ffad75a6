/*
 * Turns the stock-age report's filter parameters into shared state and SQL fragments that the rest
 * of the report class embeds in its queries. SetFilter first calls SetQuickFilter, which reads the
 * quick-filter object, builds the age-interval column lists and prepares the join and pre-filter
 * fragments. SetFilter then collects the grouping keys and visible quantity flags, fetches
 * base-data isolation SQL and finally calls SplitFilter to compose _filterStr. GetJoinFelxSql
 * later reads _filterStr and the temporary inventory table, so it only works after both exist.
 * CreateTargetInfoDt and CreateNewpTbl define the in-memory result table and the working database
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.Data;

using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.App;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Resource;

using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.App.Core;
using IxbeNo.BD.Contracts;
using Kingdee.BOS.Core.Permission.Objects;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库存账龄分析表
    /// </summary>
    public partial class InvAgeAnalyze : SysReportBaseService
    {
        #region 公共辅助方法

        /// <summary>
        /// Returns LEFT JOIN clauses for the flex dimensions that _filterStr refers to, or an empty
        /// string when it refers to neither. Both joins use the alias TV, so the query that embeds
        /// this text must alias the inventory source as TV.
        /// </summary>
        private string GetJoinFelxSql()
        {
            StringBuilder builder = new StringBuilder();

            string sqlStr = string.Empty;


            var service = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(Context);

            // The distinct auxiliary-property IDs already in _tmpInvTable are handed to the
            // service, so its lookup table holds only values that can actually be joined.
            if (_filterStr.ToUpperInvariant().IndexOf("FAUXPROPID") > 0)
            {
                #region 辅助账
                sqlStr = string.Format("select distinct FAUXPROPID from {0} ", _tmpInvTable);
                DynamicObject[] rows = DBUtils.ExecuteDynamicObject(Context, sqlStr).ToArray();
                IList<long> datas = (from p in rows select Convert.ToInt64(p["FAUXPROPID"])).ToList();
                tempAuxTableName = service.CreateAuxPropData(Context, auxPropDatas, datas, "FAUXPROPID", 1);
                builder.AppendFormat("  LEFT JOIN {0} ON TV.FAUXPROPID={0}.FAUXPROPID  ", tempAuxTableName);
                // Each created table name goes into tbNameList, so the list holds every temporary
                // table made here.
                tbNameList.Add(tempAuxTableName);
                #endregion
            }

            // The location branch mirrors the auxiliary branch: distinct FSTOCKLOCID values from
            // _tmpInvTable feed the service, and the returned table is joined on TV.FSTOCKLOCID.
            if (_filterStr.ToUpperInvariant().IndexOf("FSTOCKLOCID") > 0)
            {
                #region 仓位
                sqlStr = string.Format("select distinct FSTOCKLOCID from {0} ", _tmpInvTable);
                DynamicObject[] rows = DBUtils.ExecuteDynamicObject(Context, sqlStr).ToArray();
                IList<long> datas = (from p in rows select Convert.ToInt64(p["FSTOCKLOCID"])).ToList();
                tempStockLocTableName = service.CreateAuxPropData(Context, stockLocDatas, datas, "FSTOCKLOCID", 0);
                builder.AppendFormat("  LEFT JOIN {0} ON TV.FSTOCKLOCID={0}.FSTOCKLOCID  ", tempStockLocTableName);

                tbNameList.Add(tempStockLocTableName);
                #endregion
            }

            return builder.ToString();
        }

        /// <summary>
        /// 建个Table存放结果集
        /// </summary>
        /// <param name="tmpStockBillSumTb"></param>
        /// <returns></returns>
        private DataTable CreateTargetInfoDt(string tmpStockBillSumTb)
        {
            // Builds an empty DataTable whose name is the caller's table name, with the per-row
            // sums, quantities and the FAGEDAYS text column.
            DataTable dt = new DataTable(tmpStockBillSumTb);

            DataColumn dc = new DataColumn();

            #region 创建结果集表
            dc.DataType = typeof(Int64);
            dc.ColumnName = "FGUID";
            dt.Columns.Add(dc);

            // A fresh DataColumn is created before every Add because one DataColumn instance
            // cannot belong to a table twice; reusing dc without new would throw.
            dc = new DataColumn();
            dc.DataType = typeof(Decimal);
            dc.ColumnName = "FSUMQTY";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = typeof(Decimal);
            dc.ColumnName = "FSUMBASEQTY";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = typeof(Decimal);
            dc.ColumnName = "FSUMSECQTY";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = typeof(Decimal);
            dc.ColumnName = "FQTY";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.ColumnName = "FBASEQTY";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.ColumnName = "FSECQTY";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = typeof(string);
            dc.ColumnName = "FAGEDAYS";
            dt.Columns.Add(dc);
            #endregion

            return dt;
        }

        /// <summary>
        /// Must run before any query is built. It resets the four show flags on every call and
        /// leaves _filterStr, lstSqlKey and the interval lists ready for the SQL builders.
        /// </summary>
        private void SetFilter(IRptParams filter)
        {
            var quickFilter = filter.FilterParameter.CustomFilter;
            SetQuickFilter(quickFilter);
            // The advanced filter string is trimmed and every "$$" is removed before it is
            // appended to _filterStr in SplitFilter.
            _supperFilter = filter.FilterParameter.FilterString.Trim().Replace("$$", "");

            _isShowFBaseQty = false;
            _isShowFStockQty = false;
            _isShowFSecQty = false;
            _isShowAmout = false;

            // When the user groups by any column, detail rows are shown along with the sums; with
            // no grouping the report shows only sum and detail data by default.
            if (filter.FilterParameter.SummaryRows.Count > 0)
            {
                // 如果有分组汇总, 必须显示明细数据
                this.ReportProperty.IsDefaultOnlyDspSumAndDetailData = false;
            }
            else
            {
                this.ReportProperty.IsDefaultOnlyDspSumAndDetailData = true;
            }
            // Grouping keys from the five listed fields are recorded in upper case in lstSqlKey,
            // which tells later SQL which extra material or keeper columns to fetch.
            foreach (var item in filter.FilterParameter.SummaryRows)
            {
                if (item.Key.ToUpperInvariant().Equals("FERPCLSID")
                 || item.Key.ToUpperInvariant().Equals("FMATERIALGROUPNAME")
                 || item.Key.ToUpperInvariant().Equals("FMATERIALGROUP_FNUMBER")
                 || item.Key.ToUpperInvariant().Equals("FMATERIALTYPEID")
                 || item.Key.ToUpperInvariant().Equals("FKEEPERID"))
                {
                    lstSqlKey.Add(item.Key.ToUpperInvariant());
                }

            }

            foreach (var item in filter.FilterParameter.ColumnInfo)
            {
                var fieldName = item.FieldName.ToUpperInvariant();
                // Displayed columns add the same five keys (skipping ones already present, so no
                // duplicates), and the quantity and amount columns switch on their show flags.
                switch (fieldName)
                {
                    case "FERPCLSID":
                    case "FMATERIALGROUPNAME":
                    case "FMATERIALGROUP_FNUMBER":
                    case "FMATERIALTYPEID":
                    case "FKEEPERID":

                        if (lstSqlKey.Contains(fieldName)) continue;

                        lstSqlKey.Add(fieldName);
                        break;
                    case "FBASEQTY":
                        _isShowFBaseQty = true;
                        break;
                    case "FQTY":
                        _isShowFStockQty = true;
                        break;
                    case "FSECQTY":
                        _isShowFSecQty = true;
                        break;
                    case "FAMOUNT":
                        _isShowAmout = true;
                        break;
                }

            }

            // Fields used only in the advanced filter also need their columns. For example, a
            // filter mentioning FMATERIALTYPENAME adds the key FMATERIALTYPEID, since the name
            // comes from that id.
            var fStr = _supperFilter.ToUpper();

            if (!lstSqlKey.Contains("FMATERIALTYPEID"))
            {
                if (fStr.IndexOf("FMATERIALTYPENAME") > 0)
                    lstSqlKey.Add("FMATERIALTYPEID");
            }

            if (!lstSqlKey.Contains("FMATERIALGROUPNAME"))
            {
                if (fStr.IndexOf("FMATERIALGROUPNAME") > 0)
                    lstSqlKey.Add("FMATERIALGROUPNAME");
            }

            if (!lstSqlKey.Contains("FMATERIALGROUP_FNUMBER"))
            {
                if (fStr.IndexOf("FMATERIALGROUP_FNUMBER") > 0)
                    lstSqlKey.Add("FMATERIALGROUP_FNUMBER");
            }
            // FIsHsStockField is only read when the quick filter has it and it is not null;
            // otherwise IsHsStockFields keeps its prior value.
            if (quickFilter.Contains("FIsHsStockField") && quickFilter["FIsHsStockField"] != null)
            {
                IsHsStockFields = Convert.ToBoolean(quickFilter["FIsHsStockField"].ToString());
            }



            List<BaseDataTempTable> baseDataTemps = filter.BaseDataTempTable;
            var baseDataIsoService =
                IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDCommonService>(this.Context);
            // The isolation SQL is fetched for the report STK_InvAgeAnalyzeRpt using the rule
            // table T_BAS_RptDataRuleConfig and the base-data temp tables of this run.
            _sBaseDataIsolationSql =
                baseDataIsoService.GetBaseDataIsolationSql(this.Context, "T_BAS_RptDataRuleConfig",
                "STK_InvAgeAnalyzeRpt", baseDataTemps);

             // Called last because SplitFilter consumes _supperFilter, the range values set by
             // SetQuickFilter and _sBaseDataIsolationSql.
             SplitFilter();
        }

        private void SetQuickFilter(DynamicObject dyFilter)
        {
            // The stock-organization list is rebuilt from parsed numbers only, so the text later
            // placed inside IN (...) holds nothing but digits and commas.
            _stkOrgIdCollect = GetOrgIdList(dyFilter["StockOrgId"].ToString());
            queryDate = Convert.ToDateTime(dyFilter["QueryDate"]);
            string queryType = Convert.ToString(dyFilter["QueryGroup"]);

            // In history mode the user's query date is kept and historyStockQuery is set before
            // GetMaxDateFilter, which returns text only when that flag is true, giving " AND
            // T.FDATE<@MaxDate ".
            if (StringUtils.EqualsIgnoreCase(queryType, "History"))
            {
                historyStockQuery = true;
                _dateFilter = GetMaxDateFilter("T", "FDATE");
            }
            else
            {
                // Outside history mode the user's date is replaced by today's system date and no
                // date condition is added.
                queryDate = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(Context).Date; // 当前日期
                historyStockQuery = false;
                _dateFilter = string.Empty;
            }

            // CurDateIsOne is optional on the filter form; when absent, _curDateIsOne is left
            // unchanged.
            if (dyFilter.DynamicObjectType.Properties.ContainsKey("CurDateIsOne"))
            {
                _curDateIsOne = Convert.ToBoolean(dyFilter["CurDateIsOne"]);
            }

            // 账龄范围
            string rangeType = Convert.ToString(dyFilter["RadioGroup"]);
            // Range type "A" uses the user-defined age intervals in InvAgeEntity; any other value
            // uses a single step size, QueryRange, with the unit RangeUnit.
            if (StringUtils.EqualsIgnoreCase(rangeType, "A"))
            {
                _showRange = true;
            }
            else
            {
                _showRange = false;

                _queryRange = Convert.ToInt32(dyFilter["QueryRange"]);
                _rangeUnit = Convert.ToString(dyFilter["RangeUnit"]);
            }

            isSplitPageByOwner = Convert.ToBoolean(dyFilter["SplitPageByOwner"]);

            // 账龄统计单据类型
            var lstBillSource = ((Object)dyFilter["BillSource"]).ToString().Split(new char[] { ',' }).ToList();

            var dyInvAgeRange = (DynamicObjectCollection)dyFilter["InvAgeEntity"];
            // The interval lists are reset on each call, so a run without custom intervals ends
            // with empty lists rather than the previous run's columns.
            _intervalInfoList.Clear();

            _intervalStr = new List<string>();
            _intervalSumStr = new List<string>();

            // Custom interval columns are built only with more than one interval row and range
            // type "A". Rows without IntervalTxt are dropped and the rest sorted by DownDay, so
            // the columns follow age order.
            if (dyInvAgeRange.Count > 1 && _showRange)
            {
                _intervalInfoList = dyInvAgeRange.Where(p => (p["IntervalTxt"] != null))
                    .Select(p => new IntervalDayInfo()
                    {
                        IntervalTxt = Convert.ToString(((Object)p["IntervalTxt"])),
                        IntervalDay = Convert.ToInt32(p["IntervalDay"]),
                        DownDay = Convert.ToInt32(p["DownDay"]),
                        UpperDay = Convert.ToInt32(p["UpperDay"]),
                        BaseQtyKey = "FBaseQty_" + Convert.ToString(p["DownDay"]),
                        QtyKey = "FStockQty_" + Convert.ToString(p["DownDay"]),
                        SecQtyKey = "FSecQty_" + Convert.ToString(p["DownDay"]),
                        AmountKey = "FAmount_" + Convert.ToString(p["DownDay"])
                    }).OrderBy(p => p.DownDay).ToList();

                // Each interval adds four zero-filled DECIMAL(23,10) columns named after DownDay.
                // For DownDay 30 these are FBaseQty_30, FStockQty_30, FSecQty_30 and FAmount_30,
                // so two rows with the same DownDay produce the same aliases.
                _intervalStr = _intervalInfoList.Select(p => string.Format("CONVERT(DECIMAL(23,10),0.0) AS {0},CONVERT(DECIMAL(23,10),0.0) AS {1},CONVERT(DECIMAL(23,10),0.0) AS {2},CONVERT(DECIMAL(23,10),0.0) AS {3}", p.BaseQtyKey, p.QtyKey, p.SecQtyKey, p.AmountKey)).ToList();
                // The sum list totals the same four columns. The amount is rounded to the
                // FAmountDecimal column of the grouped rows, while the quantities are summed
                // unrounded.
                _intervalSumStr = _intervalInfoList.Select(p => string.Format("SUM({0}) AS {0},SUM({1}) AS {1},SUM({2}) AS {2},ROUND(SUM({3}),FAmountDecimal) AS {3}", p.BaseQtyKey, p.QtyKey, p.SecQtyKey, p.AmountKey)).ToList();
            }

            // 过滤字段
            _materialFrom = GetBaseDateNumber((DynamicObject)dyFilter["MaterialFrom"]);
            _materialTo = GetBaseDateNumber((DynamicObject)dyFilter["MaterialTo"]);
            _stockFrom = GetBaseDateNumber((DynamicObject)dyFilter["StockFrom"]);
            _stockTo = GetBaseDateNumber((DynamicObject)dyFilter["StockTo"]);
            _lotFrom = GetBaseDateNumber((DynamicObject)dyFilter["LotFrom"]);
            _lotTo = GetBaseDateNumber((DynamicObject)dyFilter["LotTo"]);

            // 计价
            _priceSource = (dyFilter["PriceSource"] == null || string.IsNullOrWhiteSpace(((Object)dyFilter["PriceSource"]).ToString()))
              ? 0 : Convert.ToInt32(dyFilter["PriceSource"]);

            _qcZeroPriceType = (dyFilter["ZeroBegPriceType"] == null || string.IsNullOrWhiteSpace(((Object)dyFilter["ZeroBegPriceType"]).ToString()))
              ? 0 : Convert.ToInt32(dyFilter["ZeroBegPriceType"]);

            // Forbidden materials are hidden unless the optional ShowForbidMaterial flag is
            // present and true.
            _showForbitMat = false;
            if (dyFilter.DynamicObjectType.Properties.ContainsKey("ShowForbidMaterial"))
            {
                _showForbitMat = Convert.ToBoolean(dyFilter["ShowForbidMaterial"]);
            }

            // Runs after the bounds and _showForbitMat are set because these helpers read them.
            // The aliases T, E, M and SK must match the queries that embed the fragments.
            _preMaterialJoinSql = GetMaterialPreJoinSql("E", "FMATERIALID", "M");
            _preStockJoinSql = GetStockPreJoinSql("E", "FSTOCKID", "SK");
            _preFilter = GetPreFilter("T.FSTOCKORGID", "M.FNUMBER", "SK.FNUMBER", "E.FLOT_TEXT");

            // TrackPeriods defaults to 3 when the form lacks it, and any negative value is raised
            // to 0.
            if (dyFilter.DynamicObjectType.Properties.ContainsKey("TrackPeriods"))
            {
                _trackPeriods = Convert.ToInt32(dyFilter["TrackPeriods"]);
            }
            else
            {
                _trackPeriods = 3;
            }

            if (_trackPeriods < 0) _trackPeriods = 0;
        }

        /// <summary>
        /// Keeps only the items that parse as long. For example, " 1, x,2 " becomes "1,2", and null
        /// or whitespace input becomes an empty string.
        /// </summary>
        private static string GetOrgIdList(string orgIds)
        {
            if (string.IsNullOrWhiteSpace(orgIds)) return string.Empty;
            List<string> ids = new List<string>();
            foreach (var item in orgIds.Split(','))
            {
                long id;
                if (long.TryParse(item.Trim(), out id)) ids.Add(id.ToString());
            }
            return string.Join(",", ids);
        }

        private void SplitFilter()
        {
            // Composes the main filter against flat columns (FMaterialNumber, FStockNumber,
            // FLotNo) and not aliased ones. Each bound has its quotes doubled, so a bound A'1
            // yields FMaterialNumber>='A''1'.
            _filterStr = string.Format(" FSTOCKORGID IN ({0}) ", _stkOrgIdCollect);

            if (!string.IsNullOrWhiteSpace(_materialFrom))
            {
                _filterStr += string.Format(" AND FMaterialNumber>='{0}' ", _materialFrom.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(_materialTo))
            {
                _filterStr += string.Format(" AND FMaterialNumber<='{0}' ", _materialTo.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(_stockFrom))
            {
                _filterStr += string.Format(" AND FStockNumber>='{0}' ", _stockFrom.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(_stockTo))
            {
                _filterStr += string.Format(" AND FStockNumber<='{0}' ", _stockTo.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(_lotFrom))
            {
                _filterStr += string.Format(" AND FLotNo>='{0}' ", _lotFrom.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(_lotTo))
            {
                _filterStr += string.Format(" AND FLotNo<='{0}' ", _lotTo.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(_supperFilter))
            {
                // The advanced filter is appended as-is after AND, apart from the trimming and
                // "$$" removal done in SetFilter.
                _filterStr += string.Format(" AND {0} ", _supperFilter);
            }

            // The isolation SQL names columns through aliases such as TM and TS. These are
            // rewritten to the flat column names so the text fits the same source as _filterStr,
            // and it is then appended with no AND added.
            if (!string.IsNullOrWhiteSpace(_sBaseDataIsolationSql))
            {
                _sBaseDataIsolationSql = _sBaseDataIsolationSql.Replace("TM.FMATERIALID",
                    "FMATERIALID");
                _sBaseDataIsolationSql = _sBaseDataIsolationSql.Replace("TUB.FUNITID",
                    "FBASEUNITID");
                _sBaseDataIsolationSql = _sBaseDataIsolationSql.Replace("MB.FCATEGORYID",
                    "FCATEGORYID");
                _sBaseDataIsolationSql = _sBaseDataIsolationSql.Replace("TS.FStockId",
                    "FSTOCKID");
                
                _filterStr += _sBaseDataIsolationSql;
            }
        }

        /// <summary>
        /// Joins T_BD_MATERIAL when a material bound is set or forbidden materials must be hidden,
        /// because GetPreFilter then refers to the material alias for FNUMBER and FFORBIDSTATUS.
        /// </summary>
        private string GetMaterialPreJoinSql(string matFieldTableas, string matIdField, string matTableAs)
        {
            string preSql = "";
            if (!string.IsNullOrWhiteSpace(_materialFrom)
                || !string.IsNullOrWhiteSpace(_materialTo)
                || !_showForbitMat)
            {
                preSql = string.Format(" INNER JOIN T_BD_MATERIAL {0} ON {1}.{2} = {0}.FMATERIALID ", 
                    matTableAs,matFieldTableas, matIdField);
            }
            return preSql;
        }

        /// <summary>
        /// Joins T_BD_STOCK only when a stock bound is set, since only the stock-number conditions
        /// need it.
        /// </summary>
        private string GetStockPreJoinSql(string stockFieldTableAs, string stockField, string stockTableAs)
        {
            string preSql = "";
            if (!string.IsNullOrWhiteSpace(_stockFrom)
                || !string.IsNullOrWhiteSpace(_stockTo))
            {
                preSql = string.Format(" INNER JOIN T_BD_STOCK {0} ON {1}.{2} = {0}.FSTOCKID ",
                    stockTableAs, stockFieldTableAs, stockField);
            }
            return preSql;
        }

        /// <summary>
        /// Same condition as GetStockPreJoinSql but with LEFT JOIN, so rows whose stock id has no
        /// T_BD_STOCK match are kept instead of dropped.
        /// </summary>
        private string GetStockTransOutPreJoinSql(string stockFieldTableAs, string stockField, string stockTableAs)
        {
            string preSql = "";
            if (!string.IsNullOrWhiteSpace(_stockFrom)
                || !string.IsNullOrWhiteSpace(_stockTo))
            {
                preSql = string.Format(" LEFT JOIN T_BD_STOCK {0} ON {1}.{2} = {0}.FSTOCKID ",
                    stockTableAs, stockFieldTableAs, stockField);
            }
            return preSql;
        }


        /// <summary>
        /// Each clause starts with " AND  " and is skipped when its bound or its field name is
        /// empty. Passing empty names lets callers ask for only the stock or lot part.
        /// </summary>
        private string GetPreFilter(string orgIdField, string matNumberField,
            string stockNumberField, string lotNumberField)
        {
            StringBuilder preFilter = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(_stkOrgIdCollect) && !string.IsNullOrWhiteSpace(orgIdField))
            {
                preFilter.AppendFormat(" AND  {0} IN ({1}) ", orgIdField, _stkOrgIdCollect);
            }

            if (!string.IsNullOrWhiteSpace(_materialFrom) && !string.IsNullOrWhiteSpace(matNumberField))
            {
                preFilter.AppendFormat(" AND  {0} >= '{1}' ", matNumberField, _materialFrom.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(_materialTo) && !string.IsNullOrWhiteSpace(matNumberField))
            {
                preFilter.AppendFormat(" AND  {0} <= '{1}' ", matNumberField, _materialTo.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(_stockFrom) && !string.IsNullOrWhiteSpace(stockNumberField))
            {
                preFilter.AppendFormat(" AND  {0} >= '{1}' ", stockNumberField, _stockFrom.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(_stockTo) && !string.IsNullOrWhiteSpace(stockNumberField))
            {
                preFilter.AppendFormat(" AND  {0} <= '{1}' ", stockNumberField, _stockTo.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(_lotFrom) && !string.IsNullOrWhiteSpace(lotNumberField))
            {
                preFilter.AppendFormat(" AND  {0} >= '{1}' ", lotNumberField, _lotFrom.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(_lotTo) && !string.IsNullOrWhiteSpace(lotNumberField))
            {
                preFilter.AppendFormat(" AND  {0} <= '{1}' ", lotNumberField, _lotTo.Replace("'", "''"));
            }

            // The forbidden-status check takes the alias before the dot. For example, "M.FNUMBER"
            // gives ISNULL(M.FFORBIDSTATUS, 'A') = 'A', so unmatched (null) rows count as 'A' and
            // are kept.
            if (!string.IsNullOrWhiteSpace(matNumberField) && !_showForbitMat && matNumberField.IndexOf('.') > 0)
            {
                var tableAs = matNumberField.Substring(0, matNumberField.IndexOf('.'));
                if (!string.IsNullOrWhiteSpace(tableAs))
                {
                    preFilter.AppendFormat(" AND ISNULL({0}.FFORBIDSTATUS, 'A') = 'A' ", tableAs);
                }
            }

            return preFilter.ToString();
        }

        private string GetMaxDateFilter(string dateFieldTableAs, string dateField)
        {
            string maxDateFilter = string.Empty;
            if (historyStockQuery)
            {
                maxDateFilter = string.Format(" AND  {0}.{1}<@MaxDate ", dateFieldTableAs, dateField);
            }
            return maxDateFilter;

        }

        /// <summary>
        /// Lets a row pass when either of two stock-number fields is in range. With both bounds "a"
        /// and "b", Substring(5) drops the leading " AND " and gives " AND ( x &gt;= 'a' AND x
        /// &lt;= 'b' OR (y &gt;= 'a' AND y &lt;= 'b') ) ", which groups correctly because AND binds
        /// tighter than OR.
        /// </summary>
        private string GetTransStockFilter(string stkNumberField1, string stkNumberField2)
        {
            if (string.IsNullOrWhiteSpace(stkNumberField1))
            {
                return "";
            }

            string filter1 = GetPreFilter("", "", stkNumberField1, "");
            if (string.IsNullOrWhiteSpace(filter1))
            {
                return "";
            }

            // Once a stock bound exists, the second field must be non-empty: an empty field gives
            // an empty filter2, and Substring(5, -5) on it throws.
            string filter2 = GetPreFilter("", "", stkNumberField2, "");
            string filterResult = string.Format(" AND ( {0} OR ({1}) ) ",
                filter1.Substring(5, filter1.Length - 5), filter2.Substring(5, filter2.Length - 5));

            return (filterResult);
        }

        /// <summary>
        /// Follows the same pattern as GetTransStockFilter for two lot-text fields and returns a
        /// string typed as object.
        /// </summary>
        private object GetConvertLotTextFilter(string lotTextField1, string lotTextField2)
        {
            if (string.IsNullOrWhiteSpace(lotTextField1))
            {
                return "";
            }

            string filter1 = GetPreFilter("", "", "", lotTextField1);
            if (string.IsNullOrWhiteSpace(filter1))
            {
                return "";
            }

            string filter2 = GetPreFilter("", "", "", lotTextField2);
            string filterResult = string.Format(" AND ( {0} OR ({1}) ) ",
                filter1.Substring(5, filter1.Length - 5), filter2.Substring(5, filter2.Length - 5));

            return (filterResult);
        }

        /// <summary>
        /// 创建UnionAll临时表
        /// </summary>
        protected void CreateNewpTbl()
        {
            // A new temporary table name is created on each call and stored in _tmpNewpTable for
            // the later inserts and queries.
            IDBService service = ServiceHelper.GetService<IDBService>();
            _tmpNewpTable = service.CreateTemporaryTableName(Context);

            StringBuilder sqlSb = new StringBuilder();
            sqlSb.AppendLine(string.Format("CREATE TABLE {0} ( ", _tmpNewpTable));
            // The GUID and the three date columns are stored as VARCHAR(36), while the id columns
            // are INT defaulting to 0 and the type columns default to a single space.
            sqlSb.AppendLine("     FGUID VARCHAR(36) NULL, ");
            sqlSb.AppendLine("     FIOPRICE DECIMAL(23,10) NULL DEFAULT(0), ");
            sqlSb.AppendLine("     FDATE VARCHAR(36) NULL, ");
            sqlSb.AppendLine("     FMATERIALID INT NULL DEFAULT(0), ");
            sqlSb.AppendLine("     FLOT INT NULL DEFAULT(0), ");
            sqlSb.AppendLine("     FOWNERTYPEID VARCHAR(36) NULL DEFAULT(' '), ");
            sqlSb.AppendLine("     FOWNERID INT NULL DEFAULT(0), ");
            sqlSb.AppendLine("     FKEEPERTYPEID VARCHAR(36) NULL DEFAULT(' '), ");
            sqlSb.AppendLine("     FKEEPERID INT NULL DEFAULT(0), ");
            sqlSb.AppendLine("     FSTOCKORGID INT NULL DEFAULT(0), ");
            sqlSb.AppendLine("     FSTOCKSTATUSID INT NULL DEFAULT(0), ");
            sqlSb.AppendLine("     FAUXPROPID INT NULL DEFAULT(0), ");
            sqlSb.AppendLine("     FSTOCKID INT NULL DEFAULT(0), ");
            sqlSb.AppendLine("     FSTOCKLOCID INT NULL DEFAULT(0), ");
            sqlSb.AppendLine("     FBOMID INT NULL DEFAULT(0), ");
            sqlSb.AppendLine("     FPRODUCEDATE VARCHAR(36) NULL, ");
            sqlSb.AppendLine("     FEXPIRYDATE VARCHAR(36) NULL, ");
            sqlSb.AppendLine("     FPRICEDIGITS INT NULL DEFAULT(0),");
            sqlSb.AppendLine("     FAMOUNTDIGITS INT NULL DEFAULT(0)");
            sqlSb.AppendLine(" ) ");

            // The Suppress scope runs the CREATE TABLE outside any surrounding transaction, so
            // that transaction's rollback or locks do not affect the table.
            using (KDTransactionScope scope = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                DBUtils.Execute(this.Context, sqlSb.ToString());
                scope.Complete();
            }
        }

        #endregion 公共辅助方法

    }
}
