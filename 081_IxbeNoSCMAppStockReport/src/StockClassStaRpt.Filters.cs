/*
 * Turns the stock receive/issue category report's filter object into SQL fragments and column
 * layouts held in instance fields, which later query-building code reads. SetQuickFilter reads the
 * ranges and dates and the bill-source list for each in/out category. For each category whose list
 * is not empty, AddObjToInfoList builds quantity column names, adds the category to the RK or CK
 * list and to the full list, and extends the combined bill-source strings. The per-category SUM
 * and column snippets, the material/stock joins and the prefilter are then derived from those
 * fields. SetShowColField and SplitFilter add the displayed-column flags and a flat filter over
 * result columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.App;


namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 存货收发分类统计报表
    /// </summary>
    public partial class StockClassStaRpt : SysReportBaseService
    {
        #region 查询过滤条件

        /// <summary>
        /// 获取查询过滤条件
        /// </summary>
        /// <param name="dyFilter"></param>
        private void SetQuickFilter(DynamicObject dyFilter)
        {
            // The organization value is copied as text and later placed unchanged inside "IN
            // (...)" by GetPreFilter and SplitFilter, so it is expected to be a comma-separated id
            // list.
            this._stkOrgIdCollect = dyFilter["StockOrgId"].ToString();
            // The begin date is widened to the start of its day and the end date to the end of its
            // day, so the whole end day is included.
            this._BeginDate = GetKsqlDatetime(DateTimeFormatUtils.BeginDateTimeOfDay(Convert.ToDateTime(dyFilter["BeginDate"])));
            this._EndDate = GetKsqlDatetime(DateTimeFormatUtils.EndDateTimeOfDay(Convert.ToDateTime(dyFilter["EndDate"])));
            // GetDateFilter reads _BeginDate and _EndDate, so it must run after the two lines
            // above.
            this._dateFilter = GetDateFilter("T.FDATE");
            // Each range bound becomes a number string, or "" when nothing was picked; "" later
            // means "no bound" in the join and filter builders.
            this._materialFrom = GetBaseDateNumber(dyFilter["BeginMaterialId"] as DynamicObject);
            this._materialTo = GetBaseDateNumber(dyFilter["EndMaterialId"] as DynamicObject);
            this._stockFrom = GetBaseDateNumber(dyFilter["BeginStockId"] as DynamicObject);
            this._stockTo = GetBaseDateNumber(dyFilter["EndStockId"] as DynamicObject);
            this._lotFrom = GetBaseDateNumber(dyFilter["BeginLotNo"] as DynamicObject);
            this._lotTo = GetBaseDateNumber(dyFilter["EndLotNo"] as DynamicObject);
            this.isNoHappenNoShow = Convert.ToBoolean(dyFilter["NoHappenNoShow"]);
            // Runs after every range field is read and before they feed the joins and filters
            // below.
            TruncateParams();  //规整参数

            IntervalTypeInfo typeInfo = new IntervalTypeInfo();
            bool isInStock = true;//判断出入库
            #region 入库
            List<string> _billTypeSource;
            // An empty filter value splits into a single empty entry, and AddObjToInfoList then
            // skips that category entirely, so it gets no columns.
            _billTypeSource = dyFilter["CGRKBillSource"].ToString().Split(',').ToList();
            // The call order sets the column order: in-categories are added to the RK list in the
            // order written here.
            AddObjToInfoList(ResManager.LoadKDString("采购入库", "004021000018521", SubSystemType.SCM,
               new object[] { }), "cgrk", _billTypeSource, isInStock);
            _billTypeSource = dyFilter["SCRKBillSource"].ToString().Split(',').ToList();
            AddObjToInfoList(ResManager.LoadKDString("生产入库", "004021000018522", SubSystemType.SCM,
              new object[] { }), "scrk", _billTypeSource, isInStock);
            _billTypeSource = dyFilter["WWRKBillSource"].ToString().Split(',').ToList();
            AddObjToInfoList(ResManager.LoadKDString("委外入库", "004021000018523", SubSystemType.SCM,
              new object[] { }), "wwrk", _billTypeSource, isInStock);
            _billTypeSource = dyFilter["DBRKBillSource"].ToString().Split(',').ToList();
            AddObjToInfoList(ResManager.LoadKDString("调拨入库", "004021000018524", SubSystemType.SCM,
              new object[] { }), "dbrk", _billTypeSource, isInStock);
            _billTypeSource = dyFilter["PYRKBillSource"].ToString().Split(',').ToList();
            AddObjToInfoList(ResManager.LoadKDString("盘盈入库", "004021000018525", SubSystemType.SCM,
              new object[] { }), "pyrk", _billTypeSource, isInStock);
            _billTypeSource = dyFilter["QTRKBillSource"].ToString().Split(',').ToList();
            AddObjToInfoList(ResManager.LoadKDString("其他入库", "004021000018526", SubSystemType.SCM,
              new object[] { }), "qtrk", _billTypeSource, isInStock);
            
            _billTypeSource = dyFilter["ZTRKBillSource"].ToString().Split(',').ToList();
            AddObjToInfoList(ResManager.LoadKDString("在途入库", "004021000035423", SubSystemType.SCM,
            new object[] { }), "ztrk", _billTypeSource, isInStock);
            _billTypeSource = dyFilter["QYRKBillSource"].ToString().Split(',').ToList();
            AddObjToInfoList(ResManager.LoadKDString("其余类型入库", "004021000018527", SubSystemType.SCM,
              new object[] { }), "qyrk", _billTypeSource, isInStock);

            #endregion
            // From here on every category is added to the CK list instead of the RK list.
            isInStock = false;
            AddObjToInfoList(ResManager.LoadKDString("销售出库", "004021000018528", SubSystemType.SCM,
            new object[] { }), "xsck", dyFilter["XSCKBillSource"].ToString().Split(',').ToList(), isInStock);
            AddObjToInfoList(ResManager.LoadKDString("领料出库", "004021000018529", SubSystemType.SCM,
            new object[] { }), "lnck", dyFilter["LNCKBillSource"].ToString().Split(',').ToList(), isInStock);
            AddObjToInfoList(ResManager.LoadKDString("委外出库", "004021000018530", SubSystemType.SCM,
            new object[] { }), "wwck", dyFilter["WWCKBillSource"].ToString().Split(',').ToList(), isInStock);
            AddObjToInfoList(ResManager.LoadKDString("调拨出库", "004021000018531", SubSystemType.SCM,
            new object[] { }), "dbck", dyFilter["DBCKBillSource"].ToString().Split(',').ToList(), isInStock);
            AddObjToInfoList(ResManager.LoadKDString("盘亏出库", "004021000018532", SubSystemType.SCM,
            new object[] { }), "pkck", dyFilter["PKCKBillSource"].ToString().Split(',').ToList(), isInStock);
            AddObjToInfoList(ResManager.LoadKDString("其他出库", "004021000018533", SubSystemType.SCM,
            new object[] { }), "qtck", dyFilter["QTCKBillSource"].ToString().Split(',').ToList(), isInStock);
            AddObjToInfoList(ResManager.LoadKDString("在途出库", "004021000035424", SubSystemType.SCM,
             new object[] { }), "ztck", dyFilter["ZTCKBillSource"].ToString().Split(',').ToList(), isInStock);
            AddObjToInfoList(ResManager.LoadKDString("其余类型出库", "004021000018534", SubSystemType.SCM,
            new object[] { }), "qyck", dyFilter["QYCKBillSource"].ToString().Split(',').ToList(), isInStock);
            
            var sb = new StringBuilder();
            // One aggregate per RK category: for "cgrk" this yields " SUM(FBaseQty_cgrk) AS
            // FBaseQty_cgrk ,  SUM(FStockQty_cgrk) AS FStockQty_cgrk , SUM(FAuxQty_cgrk) AS
            // FAuxQty_cgrk".
            this._intervalSumStrRK = _intervalInfoListRK.Select(p => string.Format
                (" SUM({0}) AS {0} ,  SUM({1}) AS {1} , SUM({2}) AS {2}", p.BaseKey, p.StockKey, p.AuxKey)).ToList();


            // Column definitions list stock, base, aux, while the select list and sums list base,
            // stock, aux, so consumers must match by name, not position.
            this._intervalColStrRK = _intervalInfoListRK.Select(p => p.CreateColKey).ToList();
            this._intervalSelColStrRK = _intervalInfoListRK.Select(p => p.SelectColKey).ToList();
            // ISNULL turns missing quantities into 0, so a category with no rows adds zero instead
            // of making the total NULL.
            this._intervalBaseStrRK = _intervalInfoListRK.Select(p => string.Format(" SUM(ISNULL({0},0)) ", p.BaseKey)).ToList();

            this._intervalStockStrRK = _intervalInfoListRK.Select(p => string.Format(" SUM(ISNULL({0},0)) ", p.StockKey
                )).ToList();
            this._intervalAuxStrRK = _intervalInfoListRK.Select(p => string.Format(" SUM(ISNULL({0},0)) ", p.AuxKey)).ToList();


            // The CK snippets are built the same way from the out-category list.
            this._intervalSumStrCK = _intervalInfoListCK.Select(p => string.Format
                (" SUM({0}) AS {0} ,  SUM({1}) AS {1} , SUM({2}) AS {2}", p.BaseKey, p.StockKey, p.AuxKey)).ToList();
            this._intervalColStrCK = _intervalInfoListCK.Select(p => p.CreateColKey).ToList();
            this._intervalSelColStrCK = _intervalInfoListCK.Select(p => p.SelectColKey).ToList();
            this._intervalBaseStrCK = _intervalInfoListCK.Select(p => string.Format(" SUM(ISNULL({0},0)) ", p.BaseKey)).ToList();
            this._intervalStockStrCK = _intervalInfoListCK.Select(p => string.Format(" SUM(ISNULL({0},0)) ", p.StockKey)).ToList();
            this._intervalAuxStrCK = _intervalInfoListCK.Select(p => string.Format(" SUM(ISNULL({0},0)) ", p.AuxKey)).ToList();

            // Wraps the accumulated "A','B" text into a literal list "'A','B'" usable in IN (...);
            // with no categories added, null or empty gives "''". This must run only after every
            // AddObjToInfoList call.
            this._billSourceRK = "'" + _billSourceRK + "'";
            this._billSourceCK = "'" + _billSourceCK + "'";
            this._billSource = "'" + _billSource + "'";

            #region 获取过滤条件
            // Paging, grouping and forbidden-material options are read as plain booleans.
            this.isSplitPageByOwner = Convert.ToBoolean(dyFilter["SplitPageByOwner"]);
            this.isSplitPageByOrg = Convert.ToBoolean(dyFilter["SplitPageByOrg"]);
            this.isShowForbidMaterial = Convert.ToBoolean(dyFilter["ShowForbidMaterial"]);
            //按条件查询出物料范围
            this._preMaterialJoinSql = this.GetMaterialPreJoinSql("E", "FMATERIALID", "M");
            //按条件查询出仓库范围
            this._preStockJoinSql = GetStockPreJoinSql("E", "FSTOCKID", "SK");
            // The aliases M and SK must match the aliases passed to the two join builders above,
            // and T and E must exist in the query these fragments go into.
            this._preFilter = this.GetPreFilter
                ("T.FSTOCKORGID", "M.FNUMBER", "SK.FNUMBER", "E.FLOT_TEXT");
            #endregion
            // Runs last because it relies on all fields set above.
            this.SetClassBillData();
        }

        /// <summary>
        /// Formats a date as an ODBC timestamp literal "{ts 'yyyy-MM-dd HH:mm:ss'}", or with
        /// isShortDate as a quoted 'yyyy-MM-dd' string.
        /// </summary>
        protected string GetKsqlDatetime(DateTime dateTime, bool isShortDate = false)
        {
            if (isShortDate)
            {
                return string.Concat("'", dateTime.ToString("yyyy-MM-dd"), "'");
            }
            return string.Concat("{ts '", dateTime.ToString("yyyy-MM-dd HH:mm:ss"), "'}");
        }




        /// <summary>
        /// 获取日期筛选语句
        /// </summary>
        /// <returns></returns>
        private string GetDateFilter(string dateField)
        {
            string filter = string.Empty;
            // Both bounds are required. Since GetKsqlDatetime never returns empty text,
            // SetQuickFilter always gets a filter of the form " AND T.FDATE>={begin} AND
            // T.FDATE<={end} ".
            if (!string.IsNullOrWhiteSpace(this._BeginDate) && !string.IsNullOrWhiteSpace(this._EndDate))
            {
                filter = string.Format(" AND {0}>={1} AND {0}<={2} ", dateField, this._BeginDate, this._EndDate);
            }
            return filter;
        }

        /// <summary>
        /// Returns the "Number" property of the picked base-data object, or "" when the object or
        /// its number is null.
        /// </summary>
        private String GetBaseDateNumber(DynamicObject obj)
        {
            if (obj == null)
            {
                return "";
            }
            if (obj["Number"] != null)
            {
                return obj["Number"].ToString();
            }
            else
            {
                return "";
            }
        }

        private void AddObjToInfoList(string intervalTxt, string intervalName, List<string> _billTypeSource, bool isInStock)
        {
            // Joining with the separator gives "" only when every entry is empty or whitespace,
            // such as the single "" from an empty filter field, so such categories are ignored.
            if(!string.IsNullOrWhiteSpace(string.Join("','", _billTypeSource)))
            {
                // Single quotes inside each id are doubled, then the ids are joined so that
                // wrapping them in outer quotes yields an SQL list: ["A","B"] gives "A','B" and
                // BillSouce becomes "'A','B'".
                string billSourceText = string.Join("','", _billTypeSource.Select(p => p.Replace("'", "''")));
                var typeInfo = new IntervalTypeInfo();
                typeInfo.IntervalTxt = intervalTxt;
                typeInfo.BillTypeSouce = _billTypeSource;
                typeInfo.BillSouce = "'" + billSourceText + "'";
                typeInfo.IntervalName = intervalName;
                // Column names are the category name with a fixed prefix, for example "cgrk" gives
                // FStockQty_cgrk, FBaseQty_cgrk and FAuxQty_cgrk.
                typeInfo.StockKey = "FStockQty_" + typeInfo.IntervalName;
                typeInfo.BaseKey = "FBaseQty_" + typeInfo.IntervalName;
                typeInfo.AuxKey = "FAuxQty_" + typeInfo.IntervalName;
                typeInfo.IsInFlag = isInStock;
                typeInfo.CreateColKey = typeInfo.StockKey + " DECIMAL(23, 10) ,"
                    + typeInfo.BaseKey + " DECIMAL(23, 10) ,"
                    + typeInfo.AuxKey + " DECIMAL(23, 10) ";
                typeInfo.SelectColKey = typeInfo.BaseKey + " ," + typeInfo.StockKey + "," + typeInfo.AuxKey;
                if (isInStock)
                {
                    _intervalInfoListRK.Add(typeInfo);
                    // The "','" separator is added only when text already exists: after "A','B",
                    // adding "C" gives "A','B','C".
                    _billSourceRK += (string.IsNullOrEmpty(_billSourceRK) ? "" : "','") + billSourceText;
                }
                else
                {
                    _intervalInfoListCK.Add(typeInfo);
                    _billSourceCK += (string.IsNullOrEmpty(_billSourceCK) ? "" : "','") + billSourceText;
                }
                  
                // Every accepted category also goes into the combined list and combined source
                // string, whatever its direction.
                _intervalInfoList.Add(typeInfo);

                _billSource += (string.IsNullOrEmpty(_billSource) ? "" : "','") + billSourceText;
            }

        }

        /// <summary>
        /// Adds the material table join only when a material bound exists, because GetPreFilter
        /// refers to the material number only in that case. ("E","FMATERIALID","M") gives " INNER
        /// JOIN T_BD_MATERIAL M ON E.FMATERIALID = M.FMATERIALID ".
        /// </summary>
        private string GetMaterialPreJoinSql(string matFieldTableas, string matIdField, string matTableAs)
        {
            string joinPreFilterSql = "";
            if (!string.IsNullOrWhiteSpace(this._materialFrom) || !string.IsNullOrWhiteSpace(this._materialTo))
            {
                joinPreFilterSql = string.Format
                    (" INNER JOIN T_BD_MATERIAL {0} ON {1}.{2} = {0}.FMATERIALID ",
                    matTableAs, matFieldTableas, matIdField);
            }
            return joinPreFilterSql;
        }
        /// <summary>
        /// Same pattern for the stock table: the join is produced only when a stock bound is set,
        /// matching the stock-number conditions in GetPreFilter.
        /// </summary>
        private string  GetStockPreJoinSql(string  stockFieldTableAs,string  stockField,string stockTableAs)
        {
            string joinPreFilterSql="";
            if (!string.IsNullOrWhiteSpace(this._stockFrom) || !string.IsNullOrWhiteSpace(this._stockTo))
            {
                joinPreFilterSql = string.Format(" INNER JOIN T_BD_STOCK {0} ON {1}.{2} = {0}.FSTOCKID ",
                    stockTableAs, stockFieldTableAs, stockField);
            }
            return joinPreFilterSql;
        }

        
        /// <summary>
        /// Builds an " AND ..." chain, so it must follow an existing WHERE condition. Each part is
        /// emitted only when both its value and its field name are non-empty, so an empty field
        /// name switches that condition off.
        /// </summary>
        private string GetPreFilter(string orgIdField, string matNumberField, string stockNumberField,string lotNumberField)
        {
            StringBuilder preFilter = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(this._stkOrgIdCollect) && !string.IsNullOrWhiteSpace(orgIdField))
            {
                preFilter.AppendFormat(" AND  {0} IN ({1}) ", orgIdField, this._stkOrgIdCollect);
            }
            if (!string.IsNullOrWhiteSpace(this._materialFrom)  && !string.IsNullOrWhiteSpace(matNumberField))
            {
                // Bounds compare numbers as Unicode string literals with single quotes doubled, so
                // the range is ordered by text, not numerically.
                preFilter.AppendFormat(" AND  {0} >= N'{1}' ", matNumberField, this._materialFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this._materialTo) && !string.IsNullOrWhiteSpace(matNumberField))
            {
                preFilter.AppendFormat(" AND  {0} <= N'{1}' ", matNumberField, this._materialTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this._stockFrom) && !string.IsNullOrWhiteSpace(stockNumberField))
            {
                preFilter.AppendFormat(" AND  {0} >= N'{1}' ", stockNumberField, this._stockFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this._stockTo) && !string.IsNullOrWhiteSpace(stockNumberField))
            {
                preFilter.AppendFormat(" AND  {0} <= N'{1}' ", stockNumberField, this._stockTo.Replace("'", "''"));
            }
            // The lot bounds use the lot text column passed in, which needs no extra join.
            if (!string.IsNullOrWhiteSpace(this._lotFrom) && !string.IsNullOrWhiteSpace(lotNumberField))
            {
                preFilter.AppendFormat(" AND  {0} >= N'{1}' ", lotNumberField, this._lotFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this._lotTo) && !string.IsNullOrWhiteSpace(lotNumberField))
            {
                preFilter.AppendFormat(" AND  {0} <= N'{1}' ", lotNumberField, this._lotTo.Replace("'", "''"));
            }
            return preFilter.ToString();
            
        }
        /// <summary>
        /// 判断是不是要显示的列
        /// </summary>
        /// <param name="filter"></param>
        private void SetShowColField(IRptParams filter)
        {
            // Every flag and the sort map are reset first, so a call reflects only the current
            // column set.
            string colKey = string.Empty;
            _dQtySort.Clear();
            isShowFBaseQty = false;
            isShowFStockQty = false;
            isShowFSecQty = false;
            isShowFInStock = false;
            isShowFOutStock = false;
            isShowFQcStock = false;
            isShowFJcStock = false;

            foreach (var item in filter.FilterParameter.ColumnInfo)
            {
                // Keys are compared in upper case, so column-key case does not matter.
                colKey = item.Key.ToUpperInvariant();

                {
                    switch (colKey)
                    {
                        // Only the three quantity columns record their column index in _dQtySort,
                        // with BASE, STOCK or SEC, keeping the order in which they are displayed.
                        case "FBASEQTY":
                            this.isShowFBaseQty = true;
                            _dQtySort.Add(item.ColIndex, "BASE");
                            break;
                        case "FSTOCKQTY":
                            this.isShowFStockQty = true;
                            _dQtySort.Add(item.ColIndex, "STOCK");
                            break;
                        case "FSECQTY":
                            this.isShowFSecQty = true;
                            _dQtySort.Add(item.ColIndex, "SEC");
                            break;
                        // The in, out, opening and closing balance columns only set visibility
                        // flags and have no sort entry.
                        case "FINSTOCK":
                            this.isShowFInStock = true;
                            break;
                        case "FOUTSTOCK":
                            this.isShowFOutStock = true;
                            break;
                        case "FQCSTOCK":
                            this.isShowFQcStock = true;
                            break;
                        case "FJCSTOCK":
                            this.isShowFJcStock = true;
                            break;
                        default:
                            break;
                    }
                }
            }

        }

        

        private void SplitFilter()
        {          
            // Unlike GetPreFilter, the text starts with the organization condition rather than "
            // AND", so it can stand alone after WHERE. It filters on result-set columns such as
            // FMaterialNumber instead of table aliases.
            this._filterStr = string.Format(" FSTOCKORGID IN ({0}) ", this._stkOrgIdCollect);

            if (!string.IsNullOrWhiteSpace(this._materialFrom) )
            {
                // Each bound is added only when set, with single quotes doubled, for example
                // _materialFrom "M01" adds " AND FMaterialNumber>='M01' ".
                _filterStr += string.Format(" AND FMaterialNumber>='{0}' ", this._materialFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this._materialTo) )
            {
                _filterStr += string.Format(" AND FMaterialNumber<='{0}' ", this._materialTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this._stockFrom) )
            {
                _filterStr += string.Format(" AND FStockNumber>='{0}' ", this._stockFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this._stockTo) )
            {
                _filterStr += string.Format(" AND FStockNumber<='{0}' ", this._stockTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this._lotFrom) )
            {
                _filterStr += string.Format(" AND FLotNo>='{0}' ", this._lotFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this._lotTo))
            {
                _filterStr += string.Format(" AND FLotNo<='{0}' ", this._lotTo.Replace("'", "''"));
            }
            // The extra filter text is appended unchanged behind AND, after all the range
            // conditions.
            if (!string.IsNullOrWhiteSpace(this._supperFilter))
            {
                _filterStr += string.Format(" AND {0} ", this._supperFilter);
            }
        }

        #endregion
    }
}
