/*
 * Builds SQL text and parameter lists for metadata-driven fetch functions, each described by
 * SELECT items keyed by name, a FROM clause, a WHERE clause and a keyed set of parameters. For one
 * call, BuildSigleFullSQL wraps the chosen column in an aggregate and then hands off to
 * Build4BillFunction or Build4SQLFunction. Those append joins and conditions and return SqlParam
 * values. BuildBatchFullSQL merges many argument rows into one grouped query, and BuildFilter
 * writes the same kind of conditions as literal text instead of parameters. FormatParam maps
 * positional arguments onto parameter numbers, and SetDefaultValue rewrites blank or relative
 * arguments from a ReportProperty. The profit-center and detail-ID properties are read while
 * building, and the builders trim a leading AND off SQLWhere in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Log;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.SyveDor.BalanceReport;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    /// <summary>
    /// Holds one fetch function's metadata plus the lookup data used while building its SQL. Params
    /// is walked in insertion order, and that order has to match the positional argument arrays:
    /// FormatParam, Build4SQLFunction and SetDefaultValue all advance one argument index per
    /// parameter entry. ProfitCenterIds, ProfitCenterData, DetailMaterialIds and DetailCustomerIds
    /// are read during building whenever a parameter refers to profit centers or material or
    /// customer groups.
    /// </summary>
    [Serializable]
    [HotUpdate]
    public class FunctionElement
    {
        #region Private Members

        /// <summary>
        /// Starts as an empty string rather than null, so the setter's SequenceEqual call has a
        /// non-null receiver on the first assignment.
        /// </summary>
        private string _dataServiceClass = string.Empty;
        /// <summary>
        /// Lazily resolved from _dataServiceClass by the DataServiceType getter; the setter of
        /// DataServiceClass clears it when the class name text changes.
        /// </summary>
        private Type _dataServiceType;

        #endregion

        #region ctor

        /// <summary>
        /// Both dictionaries use StringComparer.OrdinalIgnoreCase, so "Amount" and "AMOUNT" address
        /// the same entry and adding both throws a duplicate-key exception; selectKey lookups in
        /// the build methods ignore case for the same reason.
        /// </summary>
        public FunctionElement()
        {
            this.SQLSelects = new Dictionary<string, FunctionFetchProperty>(StringComparer.OrdinalIgnoreCase);
            this.Params = new Dictionary<string, FunctionParamProperty>(StringComparer.OrdinalIgnoreCase);
        }

        #endregion

        #region Public Property

        /// <summary>
        /// 数据访问类
        /// </summary>
        public string DataServiceClass { get { return _dataServiceClass; }
            set {
                // SequenceEqual compares the two strings character by character, ordinally; only a
                // real change of text drops the cached Type, so reassigning the same name keeps
                // the resolved type.
                if (!_dataServiceClass.SequenceEqual(value))
                {
                    _dataServiceType = null;
                }
                _dataServiceClass = value;
            }
        }

        /// <summary>
        /// 数据访问类（自定义函数专用）
        /// </summary>
        public Type DataServiceType
        {
            get
            {
                // Resolution happens on first read. Type.GetType returns null when the name cannot
                // be found, so an unresolvable name is looked up again on every read rather than
                // cached.
                if (_dataServiceType == null && !string.IsNullOrWhiteSpace(this._dataServiceClass))
                {
                    _dataServiceType = Type.GetType(this._dataServiceClass);
                }
                return _dataServiceType;
            }
            set
            {
                // A Type assigned here is returned as is until DataServiceClass is set to
                // different text, which clears it and brings back name-based resolution.
                this._dataServiceType = value;
            }
        }
        /// <summary>
        /// 取数数据源
        /// </summary>
        public string DataSourceFormId { get; set; }
        /// <summary>
        /// 函数描述
        /// </summary>
        public string Descrption { get; set; }
        /// <summary>
        /// 函数执行类（服务出口）
        /// </summary>
        public string FunctionClass { get; set; }
        /// <summary>
        /// 函数类型
        /// </summary>
        public int FunctionType { get; set; }
        /// <summary>
        /// 是否系统预设
        /// </summary>
        public bool IsSysPreset { get; set; }
        /// <summary>
        /// 函数名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 数值,修改时传入的Id
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 参数集
        /// </summary>
        public Dictionary<string, FunctionParamProperty> Params { get; set; }

        /// <summary>
        /// 取数From字段
        /// </summary>
        public string SQLFrom { get; set; }

        /// <summary>
        /// 资表取数前置条件值
        /// </summary>
        public string SQLPreConditionVal { get; set; }
        /// <summary>
        /// 取数Select字段
        /// </summary>
        public Dictionary<string, FunctionFetchProperty> SQLSelects { get; set; }
        /// <summary>
        /// 取数Where字段
        /// </summary>
        public string SQLWhere { get; set; }
        /// <summary>
        /// 使用模式
        /// </summary>
        public int UseType { get; set; }
        /// <summary>
        /// 利润中心数据缓存
        /// </summary>
        public DynamicObjectCollection ProfitCenterData { get; set; }
        /// <summary>
        /// 取数范围内选择的利润中心ID
        /// </summary>
        public IEnumerable<long> ProfitCenterIds { get; set; }

        /// <summary>
        /// 转化物料分类
        /// 存储物料ID
        /// </summary>
        public IEnumerable<long> DetailMaterialIds { get; set; }

        /// <summary>
        /// 转化客户分类
        /// </summary>
        public IEnumerable<long> DetailCustomerIds { get; set; }

        #endregion

        #region Public Method

        /// <summary>
        /// Convenience overload that passes no report property; the result is the same as the full
        /// overload with rptProperty null.
        /// </summary>
        public virtual string BuildSigleFullSQL(Context ctx, string selectKey, object[] args, out List<SqlParam> sqlParams)
        {
            return BuildSigleFullSQL(ctx, selectKey, args, null, out sqlParams);
        }

        /// <summary>
        /// Builds one query for one SELECT item and one argument set: it picks the SQL expression
        /// for selectKey, wraps it according to the function kind and FetchType, writes SELECT and
        /// FROM, and then lets the parameter builder append joins, WHERE and SqlParam values.
        /// sqlParams is reset first, so early exits return an empty list.
        /// </summary>
        public virtual string BuildSigleFullSQL(Context ctx, string selectKey, object[] args, ReportProperty rptProperty, out List<SqlParam> sqlParams)
        {
            sqlParams = new List<SqlParam>();

            // User-defined functions get no SQL from this class: the result is an empty string
            // with an empty parameter list.
            if (FunctionType == (int)EumFunctionType.UserDefineFunc)
            {
                return string.Empty;
            }

            StringBuilder fullSQL = new StringBuilder();
            // The Dictionary indexer throws KeyNotFoundException for a key that is not present, so
            // the null check below catches only an entry stored with a null value.
            FunctionFetchProperty selectItem = this.SQLSelects[selectKey];
            if (selectItem == null)
            {
                throw new KDException("", ResManager.LoadKDString("取数字段不存在!", "002410000001409", SubSystemType.GARTEDOR, new object[0]));
            }
            // Extra arguments beyond Params.Count are allowed and ignored by the builders, which
            // read arguments by parameter position.
            if (args.Length < this.Params.Count)
            {
                throw new KDException("", ResManager.LoadKDString("取数参数个数不匹配!", "002410000001410", SubSystemType.GARTEDOR, new object[0]));
            }

            string selectField = selectItem.SelectSQL;
            // Price-table sources and SQL functions keep the raw expression with an alias and no
            // aggregate, so the query may return several rows.
            if (CustomFunc.PriceTable.Contains(this.DataSourceFormId) || this.FunctionType == (int)EumFunctionType.SQLFunc)
            {
                selectField = string.Format(" {0} AS {1}", selectField, selectItem.SelectKey);
            }
            else
            {
                // For bill functions FetchType chooses the aggregate. For example, SelectSQL
                // "t1.FQty" with SelectKey "Qty" and FetchType Sum becomes "SUM(t1.FQty) AS Qty".
                switch (selectItem.FetchType)
                {
                    case (int)EumFunctionSpecialFetchType.Sum:
                        selectField = string.Format("SUM({0}) AS {1}", selectField, selectItem.SelectKey);
                        break;
                    case (int)EumFunctionSpecialFetchType.Count:
                        selectField = string.Format("COUNT({0}) AS {1}", selectField, selectItem.SelectKey);
                        break;
                    case (int)EumFunctionSpecialFetchType.Max:
                        selectField = string.Format("MAX({0}) AS {1}", selectField, selectItem.SelectKey);
                        break;
                    case (int)EumFunctionSpecialFetchType.Min:
                        selectField = string.Format("MIN({0}) AS {1}", selectField, selectItem.SelectKey);
                        break;
                    case (int)EumFunctionSpecialFetchType.Top:
                        // TOP 1 is placed inside the select list, which produces "SELECT TOP 1
                        // expr AS key FROM ..." once the SELECT keyword is prefixed below.
                        selectField = string.Format("TOP 1 {0} AS {1}", selectField, selectItem.SelectKey);
                        break;
                    default:
                        selectField = string.Format(" {0} AS {1}", selectField, selectItem.SelectKey);
                        break;
                }
            }
            // The FROM clause is written before the parameter builder runs, because that builder
            // appends INNER JOINs straight after it and then the WHERE clause.
            fullSQL.AppendFormat("SELECT {0} FROM {1}", selectField, this.SQLFrom);

            // SQL functions bind arguments positionally to their declared parameter keys, while
            // bill functions turn each parameter into a join or WHERE condition.
            if (this.FunctionType == (int)EumFunctionType.SQLFunc)
            {
                sqlParams = Build4SQLFunction(fullSQL, args);
            }
            else
            {
                sqlParams = Build4BillFunction(fullSQL, args);
            }

            return fullSQL.ToString();
        }



        /// <summary>
        /// Builds one grouped query that answers many argument rows at once. Each requested key
        /// becomes an aggregate column. The batch Build4BillFunction merges the values of all rows
        /// into one condition per parameter and returns the condition columns, which are added to
        /// SELECT and GROUP BY so the result has one row per distinct parameter-value combination.
        /// profitCenterOrGroup carries, by 1-based parameter position, the ID-to-number lookups for
        /// profit-center parameters.
        /// </summary>
        public string BuildBatchFullSQL(Context ctx, List<string> lstSelectKey, List<string[]> args, ReportProperty rptProperty, out List<SqlParam> sqlParams, out List<Tuple<int, Dictionary<long, string>>> profitCenterOrGroup)
        {
            sqlParams = new List<SqlParam>();
            profitCenterOrGroup = new List<Tuple<int, Dictionary<long, string>>>();
            // Unlike the single-call path, SQL functions are also excluded here, so only bill
            // functions produce batch SQL.
            if (FunctionType == (int)EumFunctionType.UserDefineFunc || FunctionType == (int)EumFunctionType.SQLFunc)
            {
                return string.Empty;
            }
            // GROUP BY is added only while every select column is aggregated. A price-table source
            // or a Top fetch leaves its column raw and turns grouping off.
            bool isMergeSelect = true;
            StringBuilder fullSQL = new StringBuilder();
            //查询字段SQL
            List<string> lstSelectField = new List<string>();
            FunctionFetchProperty selectItem;
            string selectSQL;
            foreach (var key in lstSelectKey)
            {
                selectItem = this.SQLSelects[key];
                if (selectItem == null)
                {
                    throw new KDException("", ResManager.LoadKDString("取数字段不存在!", "002410000001409", SubSystemType.GARTEDOR, new object[0]));
                }

                selectSQL = selectItem.SelectSQL;
                if (CustomFunc.PriceTable.Contains(this.DataSourceFormId))
                {
                    isMergeSelect = false;
                    selectSQL = string.Format(" {0} AS {1}", selectSQL, selectItem.SelectKey);
                }
                else
                {
                    switch (selectItem.FetchType)
                    {
                        case (int)EumFunctionSpecialFetchType.Sum:
                            // ISNULL turns a NULL sum into 0 for a group, whereas the single-call
                            // path returns SUM without it.
                            selectSQL = string.Format("ISNULL(SUM({0}),0) AS {1}", selectSQL, selectItem.SelectKey);
                            break;
                        case (int)EumFunctionSpecialFetchType.Count:
                            selectSQL = string.Format("COUNT({0}) AS {1}", selectSQL, selectItem.SelectKey);
                            break;
                        case (int)EumFunctionSpecialFetchType.Max:
                            selectSQL = string.Format("MAX({0}) AS {1}", selectSQL, selectItem.SelectKey);
                            break;
                        case (int)EumFunctionSpecialFetchType.Min:
                            selectSQL = string.Format("MIN({0}) AS {1}", selectSQL, selectItem.SelectKey);
                            break;
                        case (int)EumFunctionSpecialFetchType.Top:
                            isMergeSelect = false;
                            selectSQL = string.Format("{0} AS {1}", selectSQL, selectItem.SelectKey);
                            break;
                        default:
                            // Unknown fetch types are summed here, while the single-call path
                            // leaves them raw; with GROUP BY every non-grouped column has to be
                            // aggregated.
                            selectSQL = string.Format("SUM({0}) AS {1}", selectSQL, selectItem.SelectKey);
                            break;
                    }
                }


                lstSelectField.Add(selectSQL);
            }
            // The FROM part is built separately so the parameter builder can append joins and the
            // WHERE clause to it before it is placed after the select list.
            StringBuilder sbFromSql = new StringBuilder(string.Format(" FROM {0}", this.SQLFrom));

            List<Tuple<string, string>> lstSelectField1 = new List<Tuple<string, string>>();
            // lstSelectField1 receives (expression, alias) pairs for the condition columns, for
            // example ("t1.FMaterialId", "t1_FMaterialId"), and profitCenterOrGroup receives the
            // lookups for profit-center parameters.
            sqlParams = Build4BillFunction(sbFromSql, args, out lstSelectField1, out profitCenterOrGroup);

            if (CustomFunc.PriceTable.Contains(this.DataSourceFormId))
            {
                // Price-table queries also return the effective date column under the alias
                // t1_FEFFECTIVEDATE next to the condition columns.
                lstSelectField1.Add(new Tuple<string, string>("t1.FEFFECTIVEDATE", "t1_FEFFECTIVEDATE"));
            }
            //把Where条件中用到的字段也放在Select字段中。
            string select2 = string.Join(",", lstSelectField1.Distinct().Select(f => string.Format("{0} AS {1}", f.Item1, f.Item2)));

            // The comma between the aggregate list and the condition columns is written only when
            // select2 is non-blank. For example: "SELECT ISNULL(SUM(t1.FAmt),0) AS Amt , t0.FOrgId
            // AS t0_FOrgId  FROM ...".
            fullSQL.AppendFormat("SELECT {0} {1} {2} {3}",
                string.Join(",", lstSelectField),
                ObjectUtils.IsNullOrEmptyOrWhiteSpace(select2) ? string.Empty : ",",
                select2,
                sbFromSql.ToString());
            // The grouping uses the raw expressions (Item1), not the aliases, after Distinct
            // removes pairs repeated by several parameters on the same column.
            if (isMergeSelect)
            {
                fullSQL.AppendFormat(" Group by {0}", string.Join(",", lstSelectField1.Distinct().Select(f => f.Item1)));
            }
            return fullSQL.ToString();
        }

        /// <summary>
        /// Turns one argument set into joins and WHERE fragments for a bill function. It walks
        /// Params in order and skips parameters of type None and blank arguments that allow null.
        /// Group and list parameters become INNER JOINs on table-valued SqlParams; the others
        /// become fragments with named scalar SqlParams. After that it adds fixed conditions for
        /// certain source forms, writes SQLWhere, and joins all fragments with AND.
        /// </summary>
        private List<SqlParam> Build4BillFunction(StringBuilder sql, object[] args)
        {
            List<SqlParam> sqlParams = new List<SqlParam>();

            List<string> lstTempWhere = new List<string>();

            // FormatParam keys ordinary arguments by Parameter.Number and places the start and end
            // dates under SYS_KSRQ and SYS_JSRQ, so the lookup below goes by number rather than by
            // position.
            Dictionary<string, object> dicRealArgs = FormatParam(args);

            StringBuilder sbGroupWhere;

            foreach (var item in this.Params)
            {
                var param = item.Value;
                if (param.Parameter.Type == (int)EumParamType.None)
                {
                    continue;
                }
                var arg = dicRealArgs[param.Parameter.Number];
                // A blank argument on a parameter that allows null adds no condition, so the query
                // is not filtered on that field.
                if( param.AllowNull && ObjectUtils.IsNullOrEmptyOrWhiteSpace(arg))
                {
                    continue;
                }

                var dbType = GetDbTypeByParameter(param.Parameter.Type);
                var dataEntity = param.ParamEntry["ParameterId"] as DynamicObject;
                var checkObjectKey = GetCheckObjectKey(param.Rules);
                var checkObjectPK = GetCheckObjectPKFieldName(param.Rules, checkObjectKey);
                // The table alias is the text before the first dot of ParamFieldSQL; for example
                // "t2.FNumber" gives "t2", which the profit-center and group joins qualify with.
                var tableName = param.ParamFieldSQL.Split('.')[0];
                // Profit-center parameters either join on the IDs of the cost centers or
                // departments under the selected profit centers, or compare the alias's FNumber
                // with the typed numbers.
                if (dataEntity != null && dataEntity["ObjectKey"] != null && dataEntity["ObjectKey"].ToString() == "BD_ProfitCenter")
                {
                    sbGroupWhere = new StringBuilder(256);

                    long[] lstProfitCenterCheckObjectIds = GetProfitCenterCheckObjectIdList(this.ProfitCenterIds, this.ProfitCenterData, checkObjectKey);
                    // When ProfitCenterData is empty, GetProfitCenterCheckObjectIdList returns a
                    // one-element array holding 0, so Length is 1 and this join branch still runs
                    // with ID 0.
                    if ((checkObjectKey == "CB_COSTCENTER" || checkObjectKey == "BD_Department") && !string.IsNullOrWhiteSpace(checkObjectPK) && lstProfitCenterCheckObjectIds.Length > 0)
                    {
                        // The parameter name is "@Param" plus the key field, for example
                        // "@ParamFCOSTCENTERID". Throughout this class the third argument to
                        // GetSqlWithCardinality is 1 with udt_inttable values and 2 with
                        // udt_varchartable values.
                        var paramPName = "@Param" + checkObjectPK;var sqlName = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(lstProfitCenterCheckObjectIds.Count(), paramPName, 1, true);
                        sql.AppendFormat(" INNER JOIN " + sqlName + " tempFCOSTCENTERID ON {0}.{1}=tempFCOSTCENTERID.FID ", tableName, checkObjectPK);
                        sqlParams.Add(new SqlParam(paramPName, KDDbType.udt_inttable, lstProfitCenterCheckObjectIds));
                    }
                    else
                    {

                        // A colon marks a number range. Suffixes "1" and "2" are appended to
                        // ParamKey as text, so for ParamKey "@Org" the value "A01:A09" gives
                        // FNumber>=@Org1 and FNumber<=@Org2.
                        if (arg.ToString().Contains(":"))
                        {
                            string[] argVal = arg.ToString().Split(':');

                            dbType = GetDbTypeByParameter(param.Parameter.Type);
                            var argMore = argVal.First();

                            // Either side of the range can be blank, which leaves it open; for
                            // example ":A09" adds only the upper bound with @Org2.
                            if (!string.IsNullOrWhiteSpace(argMore))
                            {
                                lstTempWhere.Add(string.Format(" {0}.FNumber>={1}", tableName, param.ParamKey + 1));
                                sqlParams.Add(new SqlParam(param.ParamKey + 1, dbType, FormateArgValue(argMore, dbType)));
                            }

                            var argLess = argVal.Last();

                            if (!string.IsNullOrWhiteSpace(argLess))
                            {
                                lstTempWhere.Add(string.Format(" {0}.FNumber<={1}", tableName, param.ParamKey + 2));
                                sqlParams.Add(new SqlParam(param.ParamKey + 2, dbType, FormateArgValue(argLess, dbType)));
                            }
                        }
                        else if (arg.ToString().Contains(","))
                        {
                            // A comma list becomes a join on a varchar table of distinct numbers,
                            // matching FNumber against the table's FID column; "A,B,A" binds
                            // {"A","B"}.
                            var numbers = arg.ToString().Split(',').Distinct().ToArray();
                            var sqlName = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(numbers.Length, param.ParamKey, 2, true);
                            sql.AppendFormat(" INNER JOIN " + sqlName + "  {0} ON {1}.FNumber={0}.FID ", "temp" + param.Parameter.Number, tableName);
                            sqlParams.Add(new SqlParam(param.ParamKey, KDDbType.udt_varchartable, numbers));
                        }
                        else
                        {
                            // A single number is compared by equality and always bound as a
                            // string, whatever the parameter type.
                            lstTempWhere.Add(string.Format(" {0}.FNumber ={1}", tableName, param.ParamKey));
                            sqlParams.Add(new SqlParam(param.ParamKey, KDDbType.String, arg.ToString()));
                        }
                    }
                }
                else if (dataEntity != null && dataEntity["ObjectKey"] != null && dataEntity["ObjectKey"].ToString() == "AMB_MaterialGroup")
                {
                    long[] lstIds = DetailMaterialIds.Distinct().ToArray();
                    if (lstIds.Length > 0)
                    {var paramPName = "@Param" + checkObjectPK;var sqlName = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(lstIds.Length, paramPName, 1, true);

                        sql.AppendFormat(" INNER JOIN " + sqlName + " tempDetailMaterialIds ON {0}.{1}=tempDetailMaterialIds.FID ", tableName, checkObjectPK);
                        sqlParams.Add(new SqlParam(paramPName, KDDbType.udt_inttable, lstIds));
                    }
                    else
                    {
                        // With no detail IDs the condition 1=0 is added, so the query returns no
                        // rows rather than falling back to no filter.
                        lstTempWhere.Add(" 1=0 ");
                    }
                }
                else if (dataEntity != null && dataEntity["ObjectKey"] != null && dataEntity["ObjectKey"].ToString() == "AMB_CustomerGroup")
                {
                    // Customer groups mirror the material-group branch but use DetailCustomerIds
                    // and the alias tempDetailCustomerIds.
                    long[] lstIds = DetailCustomerIds.Distinct().ToArray();
                    if (lstIds.Length > 0)
                    {var paramPName = "@Param" + checkObjectPK;var sqlName = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(lstIds.Length, paramPName, 1, true);

                        sql.AppendFormat(" INNER JOIN " + sqlName + " tempDetailCustomerIds ON {0}.{1}=tempDetailCustomerIds.FID ", tableName, checkObjectPK);
                        sqlParams.Add(new SqlParam(paramPName, KDDbType.udt_inttable, lstIds));
                    }
                    else
                    {
                        lstTempWhere.Add(" 1=0 ");
                    }
                }
                else
                {
                    // Other parameters are handled by CompareOperator: IN lists, BETWEEN ranges,
                    // or a single comparison using the stored operator.
                    switch (param.CompareOperator)
                    {
                        case "IN":
                            {
                                // RemoveEmptyEntries drops blanks, so ",5," counts as the single
                                // value "5".
                                var arrIn = arg.ToString().Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                // When no values remain the method returns at once with the
                                // parameters collected so far; the remaining parameters, the fixed
                                // form conditions and SQLWhere are then not appended by this call.
                                if (arrIn.Length == 0)
                                {
                                    sql = new StringBuilder();//清空掉已拼接的工作表取数条件，让取过滤框未录入条件时全量取数,
                                    return sqlParams;
                                }
                                else if (arrIn.Length == 1)
                                {
                                    // One value is compared directly and converted by
                                    // FormateArgValue, so an integer parameter binds a long.
                                    lstTempWhere.Add(string.Format("{0}={1}", param.ParamFieldSQL, param.ParamKey));
                                    sqlParams.Add(new SqlParam(
                                        param.ParamKey,
                                        dbType,
                                        FormateArgValue(arrIn[0], dbType)));
                                }
                                else
                                {
                                    // Several values join a table-valued parameter through the
                                    // alias "temp" plus the parameter number. Integer parameters
                                    // switch to udt_inttable and bind longs: "3,5,3" binds {3,5}.
                                    string pTable = "temp" + param.Parameter.Number;
                                    dbType = GetDbTypeByParameter(param.Parameter.Type, true);
                                    var argVal = arrIn.Distinct().ToArray();var pName = param.ParamKey;var sqlName = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(argVal.Count(), pName, dbType == KDDbType.udt_inttable ? 1 : 2, true);
                                    sql.AppendFormat(" INNER JOIN " + sqlName + "  {0} ON {1}={0}.FID ", pTable, param.ParamFieldSQL);
                                    if (dbType != KDDbType.udt_inttable)
                                    {
                                        sqlParams.Add(new SqlParam(param.ParamKey, dbType, argVal));
                                    }
                                    else
                                    {
                                        sqlParams.Add(new SqlParam(param.ParamKey, dbType, argVal.Select(p => Convert.ToInt64(p)).ToArray()));
                                    }
                                }
                            }
                            break;
                        case "BETWEEN":
                            {
                                // BETWEEN arguments are split on ':'; a value without a colon has
                                // First equal to Last and falls into the equality case below.
                                var arrIn = arg.ToString().Split(":".ToCharArray());
                                var argVal = arrIn.Last();
                                // A date end with no time part is moved to 23:59:59 on the same
                                // day, so rows stamped later that day stay inside the range.
                                if (param.Parameter.Type == (int)EumParamType.Date && !string.IsNullOrWhiteSpace(argVal))
                                {
                                    DateTime time = Convert.ToDateTime(arrIn.Last());
                                    if (time.Hour + time.Minute + time.Second == 0)
                                    {
                                        argVal = time.ToString("yyyy-MM-dd") + " 23:59:59";
                                    }
                                }

                                // The equality test uses the raw split parts, so "d:d" binds d
                                // itself as an equality, not the extended end-of-day value.
                                if (arrIn.First() == arrIn.Last())
                                {
                                    lstTempWhere.Add(string.Format("{0}={1}", param.ParamFieldSQL, param.ParamKey));
                                    sqlParams.Add(new SqlParam(
                                        param.ParamKey,
                                        dbType,
                                        FormateArgValue(arrIn.First(), dbType)));
                                }
                                else if (!string.IsNullOrWhiteSpace(arrIn.First()) && !string.IsNullOrWhiteSpace(arrIn.Last()))
                                {
                                    // Both bounds present: the bounds are bound to ParamKey plus
                                    // "1" and plus "2", the upper one being the end-of-day
                                    // adjusted argVal.
                                    lstTempWhere.Add(string.Format("{0}>={1} AND {0}<={2} ", param.ParamFieldSQL, param.ParamKey + 1, param.ParamKey + 2));
                                    sqlParams.Add(new SqlParam(
                                        param.ParamKey + 1,
                                        dbType,
                                        FormateArgValue(arrIn.First(), dbType)));
                                    sqlParams.Add(new SqlParam(
                                        param.ParamKey + 2,
                                        dbType,
                                        FormateArgValue(argVal, dbType)));
                                }
                                else if (!string.IsNullOrWhiteSpace(arrIn.First()) && string.IsNullOrWhiteSpace(arrIn.Last()))
                                {
                                    // Only a lower bound: a single >= condition under ParamKey
                                    // itself.
                                    lstTempWhere.Add(string.Format("{0}>={1}", param.ParamFieldSQL, param.ParamKey));
                                    sqlParams.Add(new SqlParam(
                                        param.ParamKey,
                                        dbType,
                                        FormateArgValue(arrIn.First(), dbType)));
                                }
                                else if (string.IsNullOrWhiteSpace(arrIn.First()) && !string.IsNullOrWhiteSpace(arrIn.Last()))
                                {
                                    // Only an upper bound: a single <= condition under ParamKey,
                                    // using the adjusted end value.
                                    lstTempWhere.Add(string.Format("{0}<={1}", param.ParamFieldSQL, param.ParamKey));
                                    sqlParams.Add(new SqlParam(
                                        param.ParamKey,
                                        dbType,
                                        FormateArgValue(argVal, dbType)));
                                }
                            }
                            break;
                        default:
                            // Price-table date parameters compare the argument against the field
                            // rather than the reverse. SYS_KSRQ adds "@key >= field", SYS_JSRQ
                            // adds "@key BETWEEN t1.FEFFECTIVEDATE AND field", and other date
                            // parameters add nothing here.
                            if (CustomFunc.PriceTable.Contains(this.DataSourceFormId) && dbType == KDDbType.Date)
                            {
                                if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(param.Parameter.Number, "SYS_KSRQ"))
                                {
                                    lstTempWhere.Add(string.Format(" {0} >={1}", param.ParamKey, param.ParamFieldSQL));
                                    sqlParams.Add(new SqlParam(param.ParamKey, dbType, FormateArgValue(arg, dbType)));
                                }
                                else if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(param.Parameter.Number, "SYS_JSRQ"))
                                {
                                    lstTempWhere.Add(
                                        string.Format(" {0} BETWEEN t1.FEFFECTIVEDATE AND {1} ", param.ParamKey, param.ParamFieldSQL));
                                    sqlParams.Add(new SqlParam(param.ParamKey, dbType, FormateArgValue(arg, dbType)));
                                }
                            }
                            else
                            {
                                // A "<=" date compare at midnight is widened to 23:59:59. A blank
                                // operator is written as "="; for example "t0.FQty>=@Qty" binds
                                // the argument converted by FormateArgValue.
                                var querArg = Convert.ToString(arg);
                                if (param.Parameter.Type == (int)EumParamType.Date && param.CompareOperator == "<=")
                                {
                                    DateTime time = Convert.ToDateTime(arg);
                                    if (time.Hour + time.Minute + time.Second == 0)
                                    {
                                        querArg = Convert.ToDateTime(arg).ToString("yyyy-MM-dd") + " 23:59:59";
                                    }
                                }

                                lstTempWhere.Add(string.Format("{0}{1}{2}", param.ParamFieldSQL, string.IsNullOrWhiteSpace(param.CompareOperator) ? "=" : param.CompareOperator, param.ParamKey));
                                sqlParams.Add(new SqlParam(param.ParamKey, dbType, FormateArgValue(querArg, dbType)));
                            }
                            break;
                    }
                }
            }

            // The two expense reimbursement forms are told apart by t0.FFORMID, which is set to
            // the form ID written as a literal.
            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.DataSourceFormId, "ER_ExpReimbursement") || Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.DataSourceFormId, "ER_ExpReimbursement_Travel"))
            {
                lstTempWhere.Add(string.Format("t0.FFORMID='{0}'", this.DataSourceFormId));
            }
            // The two transfer forms are likewise separated by t0.FOBJECTTYPEID equal to the form
            // ID.
            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.DataSourceFormId, "STK_TRANSFERIN") || Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.DataSourceFormId, "STK_TransferDirect"))
            {
                lstTempWhere.Add(string.Format("t0.FOBJECTTYPEID='{0}'", this.DataSourceFormId));
            }
            // For this form the line-type filter follows from which field keys appear among the
            // parameters. For example, FCOSTITEMID and FMATERIALID without FEXPENSEITEMID builds "
            // AND t1.FLINEDATATYPE=20  AND t1.FEXPENSEITEMID=0 "; with neither cost nor expense
            // item it builds "FEXPENSEITEMID=0" and "FLINEDATATYPE=40".
            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.DataSourceFormId, "CB_PRODUCTRESTORECOSTDIFF"))
            {
                StringBuilder whereWP = new StringBuilder();
                List<string> lstParamKey = Params.Select(p => p.Value.ParamFieldKey.ToUpperInvariant()).ToList();
                bool has_COSTITEMPARAM = true;
                bool has_EXPENSEITEMPARAM = true;
                if (!lstParamKey.Contains("FCOSTITEMID"))
                {
                    has_COSTITEMPARAM = false;
                }
                else
                {
                    if (lstParamKey.Contains("FMATERIALID"))
                    {
                        whereWP.Append(" AND t1.FLINEDATATYPE=20 ");
                    }
                    else
                    {
                        whereWP.Append(" AND t1.FLINEDATATYPE=30 ");
                    }
                }
                if (!lstParamKey.Contains("FEXPENSEITEMID"))
                {
                    whereWP.Append(" AND t1.FEXPENSEITEMID=0 ");
                    has_EXPENSEITEMPARAM = false;
                }
                else
                {
                    if (lstParamKey.Contains("FMATERIALID"))
                    {
                        whereWP.Append(" AND t1.FLINEDATATYPE=20 ");
                    }
                    else
                    {
                        whereWP.Append(" AND t1.FLINEDATATYPE=10 ");
                    }
                }
                if (has_COSTITEMPARAM == false && has_EXPENSEITEMPARAM == false)
                {
                    whereWP.Append(" AND t1.FLINEDATATYPE=40 ");
                }
                // The leading AND is cut off because the fragment is later joined with the others
                // by " AND ".
                var tem = whereWP.ToString().TrimStart();
                if (tem.StartsWith("AND", StringComparison.InvariantCultureIgnoreCase))
                {
                    lstTempWhere.Add(tem.Substring(3));
                }
            }
            // The trimmed text is written back to SQLWhere, so later calls on the same instance,
            // including BuildBatchFullSQL, see it without the leading AND.
            if (this.SQLWhere.Trim().StartsWith("AND", StringComparison.InvariantCultureIgnoreCase))
            {
                this.SQLWhere = this.SQLWhere.TrimStart().Substring(3);
            }
            sql.Append((string.IsNullOrWhiteSpace(this.SQLWhere) ? "" : " WHERE " + this.SQLWhere));

            if (lstTempWhere.Count > 0)
            {
                // The collected fragments start the WHERE clause when SQLWhere is blank; otherwise
                // they are added after it with AND.
                sql.AppendFormat(" {0} {1} ", (string.IsNullOrWhiteSpace(this.SQLWhere) ? " WHERE " : " AND "), string.Join(" AND ", lstTempWhere));
            }

            return sqlParams;
        }

        /// <summary>
        /// Writes the same parameter conditions as literal SQL text instead of bound parameters,
        /// appending to the caller's builder and returning its whole content. It starts with "1 =
        /// 1" so that every later condition can begin with AND. It compares ParamFieldKey rather
        /// than ParamFieldSQL and renders values through ToFilterLiteral. Unlike Build4BillFunction
        /// it adds no joins, no form-specific conditions and no SQLWhere.
        /// </summary>
        public string BuildFilter(StringBuilder sql, object[] args)
        {
            //预置条件
            sql.Append(" 1 = 1 ");

            // SQLPreConditionVal is appended verbatim as the first real condition.
            if (!string.IsNullOrWhiteSpace(this.SQLPreConditionVal))
            {
                sql.Append(" AND " + this.SQLPreConditionVal);
            }

            //条件
            List<string> lstTempWhere = new List<string>();

            Dictionary<string, object> dicRealArgs = FormatParam(args);

            foreach (var item in this.Params)
            {
                var param = item.Value;
                if (param.Parameter.Type == (int)EumParamType.None)
                {
                    continue;
                }
                var arg = dicRealArgs[param.Parameter.Number];
                if (param.AllowNull && ObjectUtils.IsNullOrEmptyOrWhiteSpace(arg))
                {
                    continue;
                }

                var dbType = GetDbTypeByParameter(param.Parameter.Type);
                var dataEntity = param.ParamEntry["ParameterId"] as DynamicObject;
                var checkObjectKey = GetCheckObjectKey(param.Rules);
                if (dataEntity != null && dataEntity["ObjectKey"] != null && dataEntity["ObjectKey"].ToString() == "BD_ProfitCenter")
                {
                    StringBuilder sbGroupWhere = new StringBuilder(256);

                    long[] lstProfitCenterCheckObjectIds = GetProfitCenterCheckObjectIdList(this.ProfitCenterIds, this.ProfitCenterData, checkObjectKey);
                    // Cost-center and department IDs are written inline as a comma list, for
                    // example "t0.FCOSTCENTERID IN(11,12)".
                    if ((checkObjectKey == "CB_COSTCENTER" || checkObjectKey == "BD_Department") && lstProfitCenterCheckObjectIds.Length > 0)
                    {
                        sql.Append(string.Format(" AND {0} IN({1})", param.ParamFieldKey, string.Join<long>(",", lstProfitCenterCheckObjectIds)));
                    }
                    else
                    {

                        // Number ranges go on ParamFieldKey directly as quoted or numeric
                        // literals, depending on the parameter's db type.
                        if (arg.ToString().Contains(":"))
                        {
                            string[] argVal = arg.ToString().Split(':');
                            var argMore = argVal.First();

                            if (!string.IsNullOrWhiteSpace(argMore))
                            {
                                sql.Append(string.Format(" AND {0}>={1}", param.ParamFieldKey, ToFilterLiteral(argMore, dbType)));
                            }

                            var argLess = argVal.Last();

                            if (!string.IsNullOrWhiteSpace(argLess))
                            {
                                sql.Append(string.Format(" AND {0}<={1}", param.ParamFieldKey, ToFilterLiteral(argLess, dbType)));
                            }
                        }
                        else if (arg.ToString().Contains(","))
                        {
                            // Comma lists become a quoted IN list, with single quotes doubled
                            // inside each value by ToFilterLiteral.
                            sql.Append(string.Format(" AND {0} IN({1})", param.ParamFieldKey, string.Join(",", arg.ToString().Split(',').Select(v => ToFilterLiteral(v, KDDbType.String)))));
                        }
                        else
                        {
                            sql.Append(string.Format(" AND {0} = {1}", param.ParamFieldKey, ToFilterLiteral(arg.ToString(), KDDbType.String)));
                        }
                    }
                }
                else if (dataEntity != null && dataEntity["ObjectKey"] != null && dataEntity["ObjectKey"].ToString() == "AMB_MaterialGroup")
                {
                    // Unlike the parameterised builder, empty detail ID lists add no condition
                    // here, so the filter does not narrow on material or customer.
                    long[] lstIds = DetailMaterialIds.Distinct().ToArray();
                    if (lstIds.Length > 0)
                    {
                        sql.Append(string.Format(" AND {0} IN({1})", param.ParamFieldKey, string.Join<long>(",", lstIds)));
                    }
                }
                else if (dataEntity != null && dataEntity["ObjectKey"] != null && dataEntity["ObjectKey"].ToString() == "AMB_CustomerGroup")
                {
                    long[] lstIds = DetailCustomerIds.Distinct().ToArray();
                    if (lstIds.Length > 0)
                    {
                        sql.Append(string.Format(" AND {0} IN({1})", param.ParamFieldKey, string.Join<long>(",", lstIds)));
                    }
                }
                else
                {
                    // Text parameters compare through the parameter's NumberFieldName and
                    // base-data parameters through FNumber, for example "FSupplierId.FNumber";
                    // other types compare the key itself.
                    var paramFieldName = param.ParamFieldKey;
                    if (param.Parameter.Type == (int)EumParamType.Text)
                    {
                        paramFieldName = string.Format("{0}.{1}", param.ParamFieldKey, param.Parameter.NumberFieldName);
                    }
                    else if (param.Parameter.Type == (int)EumParamType.Base)
                    {
                        paramFieldName = string.Format("{0}.{1}", param.ParamFieldKey, "FNumber");
                    }
                    switch (param.CompareOperator)
                    {
                        case "IN":
                            {
                                // A single value after dropping empties gives an equality, and
                                // continue moves on to the next parameter without running the list
                                // code below.
                                var arrIn = arg.ToString().Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                if (arrIn.Length == 1)
                                {
                                    sql.Append(string.Format(" AND {0}={1}", paramFieldName, ToFilterLiteral(arrIn[0], dbType)));
                                    continue;
                                }
                                // Duplicates are removed before each value is rendered as a
                                // literal of the parameter's db type.
                                var argVal = arrIn.Distinct().ToArray();
                                if (dbType != KDDbType.Int64)
                                {
                                    sql.Append(string.Format(" AND {0} IN({1})", paramFieldName, string.Join(",", argVal.Select(v => ToFilterLiteral(v, dbType)))));
                                }
                                else
                                {
                                    sql.Append(string.Format(" AND {0} IN({1})", paramFieldName, string.Join(",", argVal.Select(v => ToFilterLiteral(v, dbType)))));
                                }
                            }
                            break;
                        case "BETWEEN":
                            {
                                // Ranges are split on ':' into equality, closed-range, lower-only
                                // and upper-only conditions, following the same case order as the
                                // parameterised builder.
                                var arrIn = arg.ToString().Split(":".ToCharArray());
                                var argVal = arrIn.Last();
                                if (param.Parameter.Type == (int)EumParamType.Date && !string.IsNullOrWhiteSpace(argVal))
                                {
                                    DateTime time = Convert.ToDateTime(arrIn.Last());
                                    if (time.Hour + time.Minute + time.Second == 0)
                                    {
                                        argVal = time.ToString("yyyy-MM-dd") + " 23:59:59";
                                    }
                                }


                                if (arrIn.First() == arrIn.Last())
                                {
                                    if (dbType != KDDbType.Int64)
                                        sql.Append(string.Format(" AND {0}={1}", paramFieldName, ToFilterLiteral(arrIn.First(), dbType)));
                                    else
                                        sql.Append(string.Format(" AND {0}={1}", paramFieldName, ToFilterLiteral(arrIn.First(), dbType)));
                                }
                                else if (!string.IsNullOrWhiteSpace(arrIn.First()) && !string.IsNullOrWhiteSpace(arrIn.Last()))
                                {
                                    if (dbType != KDDbType.Int64)
                                        sql.Append(string.Format(" AND {0}>={1} AND {0}<={2} ",
                                            paramFieldName, ToFilterLiteral(arrIn.First(), dbType), ToFilterLiteral(arrIn.Last(), dbType)));
                                    else
                                        sql.Append(string.Format(" AND {0}>={1} AND {0}<={2} ",
                                            paramFieldName, ToFilterLiteral(arrIn.First(), dbType), ToFilterLiteral(arrIn.Last(), dbType)));
                                }
                                else if (!string.IsNullOrWhiteSpace(arrIn.First()) && string.IsNullOrWhiteSpace(arrIn.Last()))
                                {
                                    if (dbType != KDDbType.Int64)
                                        sql.Append(string.Format(" AND {0}>={1}", paramFieldName, ToFilterLiteral(arrIn.First(), dbType)));
                                    else
                                        sql.Append(string.Format(" AND {0}>={1}", paramFieldName, ToFilterLiteral(arrIn.First(), dbType)));
                                }
                                else if (string.IsNullOrWhiteSpace(arrIn.First()) && !string.IsNullOrWhiteSpace(arrIn.Last()))
                                {
                                    if (dbType != KDDbType.Int64)
                                        sql.Append(string.Format(" AND {0}<={1}", paramFieldName, ToFilterLiteral(arrIn.Last(), dbType)));
                                    else
                                        sql.Append(string.Format(" AND {0}<={1}", paramFieldName, ToFilterLiteral(arrIn.Last(), dbType)));
                                }
                            }
                            break;
                        default:
                            {
                                // Date values are written through TO_DATE with an invariant
                                // "yyyy-MM-dd HH:mm:ss" string; "<" and "<=" compares at midnight
                                // first move to 23:59:59. Other types go through FormateArgValue
                                // and ToFilterLiteral, so an integer "12" is written unquoted as
                                // 12.
                                var querArg = Convert.ToString(arg);
                                if (param.Parameter.Type == (int)EumParamType.Date)
                                {
                                    if (param.CompareOperator == "<=" || param.CompareOperator == "<")
                                    {
                                        DateTime time = Convert.ToDateTime(arg);
                                        if (time.Hour + time.Minute + time.Second == 0)
                                        {
                                            querArg = Convert.ToDateTime(arg).ToString("yyyy-MM-dd") + " 23:59:59";
                                        }
                                    }

                                }
                                if (param.Parameter.Type == (int)EumParamType.Date)
                                {
                                    sql.Append(string.Format(" AND {0}{1}TO_DATE('{2}')", paramFieldName, string.IsNullOrWhiteSpace(param.CompareOperator) ? "=" : param.CompareOperator, ((DateTime)FormateArgValue(querArg, dbType)).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)));
                                }
                                else
                                {
                                    sql.Append(string.Format(" AND {0}{1}{2}", paramFieldName, string.IsNullOrWhiteSpace(param.CompareOperator) ? "=" : param.CompareOperator, ToFilterLiteral(FormateArgValue(querArg, dbType), dbType)));
                                }
                            }
                            break;
                    }
                }
            }
            return sql.ToString();
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Batch counterpart of the single-set builder. For each parameter it gathers the values
        /// from every argument row and folds them into one condition wide enough to cover all rows.
        /// It also records the parameter's column for SELECT and GROUP BY, so results can be told
        /// apart per row. Parameters of type None or with operator "&lt;&gt;" add no condition but
        /// still contribute their column.
        /// </summary>
        private List<SqlParam> Build4BillFunction(StringBuilder sbFromSql, List<string[]> args, out List<Tuple<string, string>> lstSelectField, out List<Tuple<int, Dictionary<long, string>>> profitCenterOrGroup)
        {
            profitCenterOrGroup = new List<Tuple<int, Dictionary<long, string>>>();
            lstSelectField = new List<Tuple<string, string>>();
            List<SqlParam> sqlParams = new List<SqlParam>();

            List<string> lstTempWhere = new List<string>();
            List<Dictionary<string, object>> dicRealArgs = new List<Dictionary<string, object>>();
            // Each argument row is normalised by FormatParam separately, so the merge below works
            // on per-row values keyed by parameter number.
            foreach (var itemArgs in args)
                dicRealArgs.Add(FormatParam(itemArgs));

            int index = 0;
            string tableName;
            StringBuilder sbGroupWhere = new StringBuilder();
            foreach (var item in this.Params)
            {
                // index is 1-based and counts every parameter, including skipped ones, so
                // positions in profitCenterOrGroup match the order of Params.
                index++;
                var param = item.Value;
                var dbType = GetDbTypeByParameter(param.Parameter.Type);
                string relCompareOperator = param.CompareOperator;
                // The default select column is ParamFieldSQL with dots turned into underscores for
                // the alias: "t1.FMaterialId" becomes "t1_FMaterialId".
                lstSelectField.Add(new Tuple<string, string>(param.ParamFieldSQL, param.ParamFieldSQL.Replace(".", "_")));

                var dataEntity = param.ParamEntry["ParameterId"] as DynamicObject;
                var checkObjectKey = GetCheckObjectKey(param.Rules);
                var checkObjectPK = GetCheckObjectPKFieldName(param.Rules, checkObjectKey);
                tableName = param.ParamFieldSQL.Split('.')[0];
                if (dataEntity != null && dataEntity["ObjectKey"] != null &&
                    (dataEntity["ObjectKey"].ToString() == "AMB_MaterialGroup"))
                {
                    //物料类参数生成SQL时会生成"物料类表".FNumber ，然后物料类的变量赋值时用的"物料类表".FID
                    //导致解析点击单据时转换到物料表出错。【基本原则：赋值语句中的变量，恒定用FID】
                    lstSelectField.RemoveAt(lstSelectField.Count - 1);
                    // The replacement column has no separator in its alias; with alias t3 and key
                    // FMATERIALID it becomes "t3.FMATERIALID AS t3FMATERIALID". No condition is
                    // added for group parameters in batch mode.
                    lstSelectField.Add(new Tuple<string, string>(string.Format("{0}.{1}", tableName, checkObjectPK), string.Format("{0}{1}", tableName, checkObjectPK)));
                    //取数WHERE语句不生成
                }
                else if (dataEntity != null && dataEntity["ObjectKey"] != null && (dataEntity["ObjectKey"].ToString() == "AMB_CustomerGroup"))
                {
                    lstSelectField.RemoveAt(lstSelectField.Count - 1);
                    lstSelectField.Add(new Tuple<string, string>(string.Format("{0}.{1}", tableName, checkObjectPK), string.Format("{0}{1}", tableName, checkObjectPK)));
                }
                else if (param.Parameter.Type != (int)EumParamType.None && relCompareOperator != "<>")//不等于放在累计取数公式中再使用
                {
                    #region

                    // valIN gathers plain values, while valBetweenMore and valBetweenLess gather
                    // the lower and upper range ends from all rows; HashSet removes repeats.
                    HashSet<object> valIN = new HashSet<object>();
                    HashSet<object> valBetweenMore = new HashSet<object>();
                    HashSet<object> valBetweenLess = new HashSet<object>();

                    foreach (var dicArgs in dicRealArgs)
                    {
                        var arg = dicArgs[param.Parameter.Number];
                        // For BETWEEN, "a:b" feeds both range sets, a single date counts as both
                        // ends, another single value goes to valIN, and a blank row adds "" to
                        // valIN.
                        if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(param.CompareOperator, "BETWEEN"))
                        {
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(arg))
                            {
                                if (Convert.ToString(arg).Contains(":"))
                                {
                                    string[] argVal = arg.ToString().Split(':');
                                    valBetweenMore.Add(argVal.First());
                                    valBetweenLess.Add(argVal.Last());
                                }
                                else if (param.Parameter.Type == (int)EumParamType.Date)
                                {
                                    //单日期需要转换
                                    valBetweenLess.Add(arg);
                                    valBetweenMore.Add(arg);
                                }
                                else
                                {
                                    valIN.Add(arg);
                                }
                            }
                            else
                            {
                                valIN.Add("");
                            }
                        }
                        else
                        {
                            valIN.Add(arg);
                        }
                    }

                    List<object> realArgVal = new List<object>();

                    // Equality across rows becomes IN over the distinct values: rows "A","B","A"
                    // give the list A,B.
                    if (relCompareOperator == "=")
                    {
                        realArgVal = valIN.ToList();
                        relCompareOperator = "IN";
                    }
                    // A lower-bound compare keeps the smallest value, which satisfies every row's
                    // bound; rows 5 and 8 with ">=" give ">= 5". Upper-bound compares keep the
                    // largest value in the same way.
                    if (relCompareOperator == ">" || relCompareOperator == ">=")
                    {
                        realArgVal.Clear();
                        realArgVal.Add(valIN.Min());
                    }
                    if (relCompareOperator == "<" || relCompareOperator == "<=")
                    {
                        realArgVal.Clear();

                        realArgVal.Add(valIN.Max());
                    }
                    if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(relCompareOperator, "BETWEEN"))
                    {
                        realArgVal.Clear();

                        // Rows that held only plain values turn BETWEEN into an IN list over those
                        // values.
                        if (valIN.Count > 0 && valBetweenMore.Count == 0 && valBetweenLess.Count == 0)
                        {
                            realArgVal = valIN.ToList();

                            relCompareOperator = "IN";
                        }
                        else
                        {
                            // Otherwise the merged range runs from the least lower end to the
                            // greatest upper end, with plain values taking part in both; rows
                            // "1:5" and "3:9" merge to "1:9".
                            valIN.Add(valBetweenMore.Min());

                            var argMore = valIN.Min();

                            valIN.Add(valBetweenLess.Max());

                            var argLess = valIN.Max();

                            // A blank upper end in any row leaves the merged range open at the
                            // top.
                            if (valBetweenLess.Contains(""))
                            {
                                argLess = "";
                            }

                            realArgVal.Add(argMore + ":" + argLess);
                        }
                    }
                    else if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(relCompareOperator, "IN"))
                    {
                        realArgVal.Clear();
                        realArgVal = valIN.ToList();
                    }

                    // If the merged values join to blank text the parameter gets no condition,
                    // although its column is still selected and grouped.
                    var arg1 = string.Join(",", realArgVal);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(arg1))
                    {
                        continue;
                    }
                    if (dataEntity != null && dataEntity["ObjectKey"] != null && dataEntity["ObjectKey"].ToString() == "BD_ProfitCenter")
                    {
                        sbGroupWhere = new StringBuilder(256);

                        // The ID-to-number lookup is stored with this parameter's position. The
                        // merged argument is split on both ':' and ',' to see whether a blank
                        // value is present.
                        Dictionary<long, string> lstProfitCenterCheckObjectIds = GetProfitCenterCheckObjectList(checkObjectKey);
                        profitCenterOrGroup.Add(new Tuple<int, Dictionary<long, string>>(index, lstProfitCenterCheckObjectIds));
                        string[] keysIN = arg1.ToString().Split(":,".ToCharArray());

                        // When cost centers or departments are known, the query joins on their
                        // IDs, and the select column becomes table.key so rows can be mapped back
                        // through the stored lookup. A blank key in the merged argument skips the
                        // join.
                        if ((checkObjectKey == "CB_COSTCENTER" || checkObjectKey == "BD_Department") && !string.IsNullOrWhiteSpace(checkObjectPK) && lstProfitCenterCheckObjectIds != null && lstProfitCenterCheckObjectIds.Keys.Count > 0)
                        {
                            if (!keysIN.Contains(string.Empty))
                            {
                                var paramPName = "@Param" + checkObjectPK;
                                var sql = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(lstProfitCenterCheckObjectIds.Keys.Count, paramPName, 1, true);
                                sbFromSql.AppendFormat(" INNER JOIN " + sql + " tempFCOSTCENTERID ON {0}.{1}=tempFCOSTCENTERID.FID ", tableName, checkObjectPK);
                                sqlParams.Add(new SqlParam(paramPName, KDDbType.udt_inttable, lstProfitCenterCheckObjectIds.Keys));
                            }

                            lstSelectField.RemoveAt(lstSelectField.Count - 1);
                            lstSelectField.Add(new Tuple<string, string>(string.Format("{0}.{1}", tableName, checkObjectPK), string.Format("{0}{1}", tableName, checkObjectPK)));
                        }
                        else
                        {
                            if (!keysIN.Contains(string.Empty))
                            {
                                // A single number gives an equality; several numbers are reduced
                                // to a range from the lowest to the highest in string order, so
                                // "P03,P01,P02" gives FNumber between P01 and P03.
                                if (keysIN.Length == 1)
                                {
                                    sbGroupWhere.AppendLine(string.Format(" {0}.FNumber={1}", tableName, param.ParamKey));
                                    lstTempWhere.Add(sbGroupWhere.ToString());
                                    sqlParams.Add(
                                        new SqlParam(
                                            param.ParamKey,
                                            dbType,
                                            FormateArgValue(arg1, dbType)));
                                }
                                else
                                {
                                    string argMore = string.Empty;
                                    string argLess = string.Empty;

                                    string[] keys = keysIN.OrderByDescending(w => Convert.ToString(w)).ToArray();

                                    argMore = keys[keys.Length - 1];
                                    argLess = keys[0];
                                    sbGroupWhere.AppendLine(string.Format(" ({0}.FNumber>={1} AND {0}.FNumber<={2})", tableName, param.ParamKey + 1, param.ParamKey + 2));
                                    lstTempWhere.Add(sbGroupWhere.ToString());
                                    sqlParams.Add(
                                        new SqlParam(
                                            param.ParamKey + 1,
                                            dbType,
                                            FormateArgValue(argMore, dbType)));
                                    sqlParams.Add(
                                        new SqlParam(
                                            param.ParamKey + 2,
                                            dbType,
                                            FormateArgValue(argLess, dbType)));
                                }
                            }
                        }
                        // Profit-center parameters are fully handled here, so the loop skips the
                        // generic IN, BETWEEN and comparison handling below.
                        continue;
                    }

                    if (relCompareOperator == "IN")
                    {
                        // An empty entry, for example from a blank row merged into the list, drops
                        // the condition, so no row is filtered on this parameter.
                        var arrIn = arg1.ToString().Split(",".ToCharArray());
                        if (arrIn.Contains(string.Empty))
                        {
                            continue;
                        }


                        if (arrIn.Length == 1)
                        {
                            lstTempWhere.Add(string.Format("{0}={1}", param.ParamFieldSQL, param.ParamKey));
                            sqlParams.Add(
                                new SqlParam(
                                    param.ParamKey,
                                    dbType,
                                    FormateArgValue(arrIn[0], dbType)));
                        }
                        else
                        {
                            // Several values join a table-valued parameter exactly as in the
                            // single-set builder, with integer parameters bound as longs.
                            string pTable = "temp" + param.Parameter.Number;
                            dbType = GetDbTypeByParameter(param.Parameter.Type, true);

                            var argVal = arrIn.Distinct().ToArray();
                            var pName = param.ParamKey;

                            var sql = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(argVal.Count(), pName, dbType == KDDbType.udt_inttable ? 1 : 2, true);

                            sbFromSql.AppendFormat(" INNER JOIN " + sql + "  {0} ON {1}={0}.FID ", pTable, param.ParamFieldSQL);

                            if (dbType != KDDbType.udt_inttable)
                            {
                                sqlParams.Add(new SqlParam(param.ParamKey, dbType, argVal));
                            }
                            else
                            {
                                sqlParams.Add(new SqlParam(param.ParamKey, dbType, argVal.Select(p => Convert.ToInt64(p)).ToArray()));
                            }


                        }
                    }
                    else if (relCompareOperator == "BETWEEN")
                    {
                        // A blank end on either side drops the range condition. A value without a
                        // colon gives an equality.
                        var arrIn = arg1.ToString().Split(":".ToCharArray());

                        if (arrIn.Contains(string.Empty))
                        {
                            continue;
                        }
                        if (arrIn.Length == 1)
                        {
                            lstTempWhere.Add(string.Format("{0}={1}", param.ParamFieldSQL, param.ParamKey));
                            sqlParams.Add(
                                new SqlParam(
                                    param.ParamKey,
                                    dbType,
                                    FormateArgValue(arrIn[0], dbType)));
                        }
                        else
                        {

                            // Date ranges always use two bounds, with the end at midnight moved to
                            // 23:59:59 on the same day.
                            if (param.Parameter.Type == (int)EumParamType.Date)
                            {
                                var argMore = arrIn.First();
                                var argLess = arrIn.Last();
                                if (!string.IsNullOrWhiteSpace(argLess))
                                {
                                    DateTime time = Convert.ToDateTime(arrIn.Last());
                                    if (time.Hour + time.Minute + time.Second == 0)
                                    {
                                        argLess = time.ToString("yyyy-MM-dd") + " 23:59:59";
                                    }
                                }


                                lstTempWhere.Add(string.Format("{0}>={1} AND {0}<={2} ", param.ParamFieldSQL, param.ParamKey + 1, param.ParamKey + 2));
                                sqlParams.Add(
                                    new SqlParam(
                                        param.ParamKey + 1,
                                        dbType,
                                        FormateArgValue(argMore, dbType)));
                                sqlParams.Add(
                                    new SqlParam(
                                        param.ParamKey + 2,
                                        dbType,
                                        FormateArgValue(argLess, dbType)));
                            }
                            else if (arrIn[0] == arrIn[1])
                            {
                                lstTempWhere.Add(string.Format("{0}={1}", param.ParamFieldSQL, param.ParamKey));
                                sqlParams.Add(
                                    new SqlParam(
                                        param.ParamKey,
                                        dbType,
                                        FormateArgValue(arrIn[0], dbType)));
                            }
                            else
                            {
                                lstTempWhere.Add(string.Format("{0}>={1} AND {0}<={2} ", param.ParamFieldSQL, param.ParamKey + 1, param.ParamKey + 2));
                                sqlParams.Add(
                                    new SqlParam(
                                        param.ParamKey + 1,
                                        dbType,
                                        FormateArgValue(arrIn[0], dbType)));
                                sqlParams.Add(
                                    new SqlParam(
                                        param.ParamKey + 2,
                                        dbType,
                                        FormateArgValue(arrIn[1], dbType)));
                            }
                        }
                    }
                    else
                    {
                        // Price-table date parameters add no condition in batch mode, unlike the
                        // SYS_KSRQ and SYS_JSRQ conditions written by the single-set builder.
                        if (CustomFunc.PriceTable.Contains(this.DataSourceFormId) && dbType == KDDbType.Date)
                        {
                            //代码写死了.只能用于自定义函数。它的参数必定叫SYS_KSRQ，SYS_JSRQ
                            continue;
                        }
                        else
                        {
                            // After merging, arg1 holds one value, for example the maximum for
                            // "<=". A date at midnight with "<=" is moved to the end of that day
                            // before binding.
                            var querArg = Convert.ToString(arg1);
                            if (param.Parameter.Type == (int)EumParamType.Date && param.CompareOperator == "<=")
                            {
                                DateTime time = Convert.ToDateTime(arg1);
                                if (time.Hour + time.Minute + time.Second == 0)
                                {
                                    querArg = Convert.ToDateTime(arg1).ToString("yyyy-MM-dd") + " 23:59:59";
                                }
                            }
                            string strOp = string.IsNullOrWhiteSpace(param.CompareOperator) ? "=" : param.CompareOperator;
                            lstTempWhere.Add(string.Format("{0}{1}{2}", param.ParamFieldSQL, strOp, param.ParamKey));

                            sqlParams.Add(new SqlParam(param.ParamKey, dbType, FormateArgValue(querArg, dbType)));
                        }
                    }

                    #endregion
                }
            }

            // The same fixed form-ID and object-type conditions as in the single-set builder are
            // added here.
            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.DataSourceFormId, "ER_ExpReimbursement") || Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.DataSourceFormId, "ER_ExpReimbursement_Travel"))
            {
                lstTempWhere.Add(string.Format("t0.FFORMID='{0}'", this.DataSourceFormId));
            }
            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.DataSourceFormId, "STK_TRANSFERIN") || Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.DataSourceFormId, "STK_TransferDirect"))
            {
                lstTempWhere.Add(string.Format("t0.FOBJECTTYPEID='{0}'", this.DataSourceFormId));
            }
            // Same derivation of the line-type filter from parameter field keys as in the
            // single-set builder, applied to the batch FROM text.
            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.DataSourceFormId, "CB_PRODUCTRESTORECOSTDIFF"))
            {
                StringBuilder whereWP = new StringBuilder();
                List<string> lstParamKey = Params.Select(p => p.Value.ParamFieldKey.ToUpperInvariant()).ToList();
                bool has_COSTITEMPARAM = true;
                bool has_EXPENSEITEMPARAM = true;
                if (!lstParamKey.Contains("FCOSTITEMID"))
                {
                    has_COSTITEMPARAM = false;
                }
                else
                {
                    if (lstParamKey.Contains("FMATERIALID"))
                    {
                        whereWP.Append(" AND t1.FLINEDATATYPE=20 ");
                    }
                    else
                    {
                        whereWP.Append(" AND t1.FLINEDATATYPE=30 ");
                    }
                }
                if (!lstParamKey.Contains("FEXPENSEITEMID"))
                {
                    whereWP.Append(" AND t1.FEXPENSEITEMID=0 ");
                    has_EXPENSEITEMPARAM = false;
                }
                else
                {
                    if (lstParamKey.Contains("FMATERIALID"))
                    {
                        whereWP.Append(" AND t1.FLINEDATATYPE=20 ");
                    }
                    else
                    {
                        whereWP.Append(" AND t1.FLINEDATATYPE=10 ");
                    }
                }
                if (has_COSTITEMPARAM == false && has_EXPENSEITEMPARAM == false)
                {
                    whereWP.Append(" AND t1.FLINEDATATYPE=40 ");
                }
                var tem = whereWP.ToString().TrimStart();
                if (tem.StartsWith("AND", StringComparison.InvariantCultureIgnoreCase))
                {
                    lstTempWhere.Add(tem.Substring(3));
                }
            }
            // SQLWhere is trimmed in place here as well before the WHERE clause and the merged
            // conditions are appended.
            if (this.SQLWhere.Trim().StartsWith("AND", StringComparison.InvariantCultureIgnoreCase))
            {
                this.SQLWhere = this.SQLWhere.TrimStart().Substring(3);
            }
            sbFromSql.Append((string.IsNullOrWhiteSpace(this.SQLWhere) ? "" : " WHERE " + this.SQLWhere));

            if (lstTempWhere.Count > 0)
            {
                sbFromSql.AppendFormat(" {0} {1} ", (string.IsNullOrWhiteSpace(this.SQLWhere) ? " WHERE " : " AND "), string.Join(" AND ", lstTempWhere));
            }

            return sqlParams;
        }

        /// <summary>
        /// Binds SQL-function arguments by position: the i-th argument goes to the i-th Params
        /// entry. SQLWhere is appended with a WHERE keyword when non-blank. MaterialList parameters
        /// bind the distinct comma-separated values as a table type, and others bind the text
        /// before the first comma.
        /// </summary>
        private List<SqlParam> Build4SQLFunction(StringBuilder sql, object[] args)
        {
            if (!string.IsNullOrWhiteSpace(this.SQLWhere))
            {
                sql.Append(" WHERE ");
            }
            sql.Append(this.SQLWhere);

            List<SqlParam> sqlParams = new List<SqlParam>();
            int i = 0;
            foreach (var item in this.Params)
            {
                var arrStr = args[i].ToString().Split(",".ToCharArray());
                switch (item.Value.SelectType)
                {
                    case (int)EumSQLFuncParaSelectType.MaterialList:
                        {
                            var dbType = GetDbTypeByParameter(item.Value.Parameter.Type, true);
                            sqlParams.Add(new SqlParam(item.Value.ParamKey, dbType, arrStr.Distinct()));
                        }
                        break;
                    default:
                        {
                            // The parameter keyed "@ReturnValPos" gets no SqlParam, but i still
                            // advances, so the arguments that follow keep their positions.
                            if (!item.Value.ParamKey.Equals("@ReturnValPos"))
                            {
                                var dbType = GetDbTypeByParameter(item.Value.Parameter.Type);
                                sqlParams.Add(new SqlParam(item.Value.ParamKey, dbType, arrStr[0]));
                            }
                        }
                        break;
                }
                i++;
            }
            return sqlParams;
        }

        private List<SqlParam> Build4SQLFunction(StringBuilder sql, List<string[]> args)
        {
            if (!string.IsNullOrWhiteSpace(this.SQLWhere))
            {
                sql.Append(" WHERE ");
            }
            sql.Append(this.SQLWhere);

            List<SqlParam> sqlParams = new List<SqlParam>();
            int i = 0;
            foreach (var item in this.Params)
            {
                var arrStr = args[i].ToString().Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                switch (item.Value.SelectType)
                {
                    case (int)EumSQLFuncParaSelectType.MaterialList:
                        {
                            var dbType = GetDbTypeByParameter(item.Value.Parameter.Type, true);
                            sqlParams.Add(new SqlParam(item.Value.ParamKey, dbType, arrStr.Distinct()));
                        }
                        break;
                    default:
                        {
                            var dbType = GetDbTypeByParameter(item.Value.Parameter.Type);
                            sqlParams.Add(new SqlParam(item.Value.ParamKey, dbType, arrStr[0]));
                        }
                        break;
                }
                i++;
            }
            return sqlParams;
        }

        /// <summary>
        /// Returns the distinct FCostCenterId values from profit-center rows whose FProfitCenterId
        /// is among the given IDs. For keys other than BD_Department a row must also have
        /// FCostCenterType equal to the key. An empty collection yields a one-element array holding
        /// 0 instead of an empty array.
        /// </summary>
        public long[] GetProfitCenterCheckObjectIdList(IEnumerable<long> profitCenterids, DynamicObjectCollection ProfitCenterData, string checkObjectKey)
        {
            var profitCenterCollection = ProfitCenterData;
            if (profitCenterCollection.Count == 0)
            {
                return new long[1];
            }
            List<long> resultSet = new List<long>();
            foreach (var item in profitCenterCollection)
            {
                string fCostCenterType = item["FCostCenterType"] as string ?? "";
                if (!profitCenterids.Contains(Convert.ToInt64(item["FProfitCenterId"])))
                {
                    continue;
                }
                if (checkObjectKey != "BD_Department" && checkObjectKey != fCostCenterType)
                {
                    continue;
                }
                resultSet.Add(Convert.ToInt64(item["FCostCenterId"]));
            }

            return resultSet.Distinct().ToArray();
        }

        /// <summary>
        /// Dictionary form of the profit-center lookup, mapping FCostCenterId to FNumber and
        /// filtered the same way, using the instance's ProfitCenterIds. It returns null when there
        /// is no data, and a later row with the same ID overwrites the earlier number.
        /// </summary>
        public Dictionary<long, string> GetProfitCenterCheckObjectList(string checkObjectKey)
        {
            if (ProfitCenterData == null || ProfitCenterData.Count == 0)
            {
                return null;
            }
            Dictionary<long, string> dicResult = new Dictionary<long, string>();
            foreach (var item in ProfitCenterData)
            {
                string fCostCenterType = item["FCostCenterType"] as string ?? "";
               
                if (!this.ProfitCenterIds.Contains(Convert.ToInt64(item["FProfitCenterId"])))
                {
                    continue;
                }
                if (checkObjectKey != "BD_Department" && checkObjectKey != fCostCenterType)
                {
                    continue;
                }
                dicResult[Convert.ToInt64(item["FCostCenterId"])] = Convert.ToString(item["FNumber"]);
            }

            return dicResult;
        }

        /// <summary>
        /// Renders a value as SQL literal text. Decimals and longs, or any value under Int64, are
        /// written as invariant-culture numbers, for example "12" becomes 12. Everything else is
        /// wrapped in single quotes with embedded quotes doubled, so a'b becomes 'a''b'.
        /// </summary>
        private static string ToFilterLiteral(object value, KDDbType dbType)
        {
            if (value is decimal)
            {
                return ((decimal)value).ToString(CultureInfo.InvariantCulture);
            }
            if (value is long || dbType == KDDbType.Int64)
            {
                return Convert.ToDecimal(value).ToString(CultureInfo.InvariantCulture);
            }
            return "'" + Convert.ToString(value).Replace("'", "''") + "'";
        }

        /// <summary>
        /// Converts an argument to the CLR type of its db type. Convert.ToInt64 rounds decimals
        /// half to even, so 2.5 becomes 2 and 3.5 becomes 4. Decimal parameters map to String and
        /// keep their decimal value unchanged.
        /// </summary>
        private object FormateArgValue(object arg, KDDbType dbType)
        {
            switch (dbType)
            {
                case KDDbType.Date:
                    return Convert.ToDateTime(arg);
                case KDDbType.Int64:
                    return Convert.ToInt64(arg);
                default:
                    return arg;
            }
        }

        /// <summary>
        /// 格式动态参数
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public Dictionary<string, object> FormatParam(object[] args)
        {
            Dictionary<string, object> dicRealArgs = new Dictionary<string, object>();
            object sysDateFrom = "";
            object sysDateTo = "";
            object specialTimeFrom = "";
            object specialTimeTo = "";
            int index = 0;
            foreach (var item in this.Params)
            {
                var param = item.Value;

                // System date and time parameters use up an argument position but are not stored
                // under their own number here.
                switch (param.Parameter.Number)
                {
                    case "SYS_KSRQ":
                        sysDateFrom = args[index++];
                        continue;
                    case "SYS_JSRQ":
                        sysDateTo = args[index++];
                        continue;
                    case "SYS_KSSJ":
                        specialTimeFrom = args[index++];
                        continue;
                    case "SYS_JSSJ":
                        specialTimeTo = args[index++];
                        continue;
                }

                if (string.IsNullOrWhiteSpace(param.Parameter.Number))
                {
                    // A blank parameter number is replaced on the parameter object by its argument
                    // position, so the change persists and later lookups use that number.
                    param.Parameter.Number = index.ToString();
                }
                string strNumArg = Convert.ToString(args[index]);
                // Numeric IN or BETWEEN arguments that contain ',' or ':' stay as text, because
                // parsing "1,2" as a decimal would lose the list.
                if ((param.Parameter.Type == (int)EumParamType.Interger || param.Parameter.Type == (int)EumParamType.Decimal)
                    && (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(param.CompareOperator, "IN") || Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(param.CompareOperator, "BETWEEN"))
                    && (strNumArg.Contains(",") || strNumArg.Contains(":")))
                {
                    // Lists and ranges for IN and BETWEEN are kept as text and split later.
                    dicRealArgs.Add(param.Parameter.Number, strNumArg);
                }
                else if (param.Parameter.Type == (int)EumParamType.Interger||param.Parameter.Type == (int)EumParamType.Decimal)
                {
                    decimal tmp = 0.0M;
                    // TryParse uses the current culture and leaves 0 on failure, so "abc" becomes
                    // 0 rather than raising an error.
                    decimal.TryParse(Convert.ToString(args[index]), out tmp);
                    dicRealArgs.Add(param.Parameter.Number, tmp);
                }
                else
                {
                    dicRealArgs.Add(param.Parameter.Number, args[index]);
                }
                index++;
            }
            // A start time is attached to the start date's day: a date with time "08:30" becomes
            // that day followed by " 08:30".
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sysDateFrom) &&
                !ObjectUtils.IsNullOrEmptyOrWhiteSpace(specialTimeFrom))
            {
                DateTime time = Convert.ToDateTime(sysDateFrom);
                sysDateFrom = time.ToString("yyyy-MM-dd") + " " + specialTimeFrom;
            }
            // An end date without an end time is extended to 23:59:59 of that day, except for
            // price-table sources, which keep the date as given.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sysDateTo))
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(specialTimeTo))
                {
                    DateTime time = Convert.ToDateTime(sysDateTo);
                    sysDateTo = time.ToString("yyyy-MM-dd") + " " + specialTimeTo;
                }
                else if (!CustomFunc.PriceTable.Contains(this.DataSourceFormId))
                {
                    sysDateTo = Convert.ToDateTime(sysDateTo).ToString("yyyy-MM-dd 23:59:59");
                }
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sysDateFrom))
            {
                dicRealArgs.Add("SYS_KSRQ", sysDateFrom);
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sysDateTo))
            {
                dicRealArgs.Add("SYS_JSRQ", sysDateTo);
            }

            return dicRealArgs;
        }

        /// <summary>
        /// Integer parameters map to Int64, or udt_inttable when a table is wanted. Date and None
        /// map to Date. All other types map to String, or udt_varchartable for tables.
        /// </summary>
        private KDDbType GetDbTypeByParameter(int paramType, bool isTable = false)
        {
            switch (paramType)
            {
                case (int)EumParamType.Interger:
                    return isTable ? KDDbType.udt_inttable : KDDbType.Int64;
                case (int)EumParamType.Date:
                case (int)EumParamType.None:
                    return KDDbType.Date;
                default:
                    return isTable ? KDDbType.udt_varchartable : KDDbType.String;
            }
        }
        /// <summary>
        /// Reads the check-object key from a parameter rule: ObjectKey inside a non-empty
        /// DataBaseInfo dictionary, otherwise the ParamRelateInfo value. The result is "" when
        /// neither is present or when the value is not a string.
        /// </summary>
        public string GetCheckObjectKey(JSONObject rule)
        {
            object objKey = "";
            object objRule;
            if (rule.TryGetValue("DataBaseInfo", out objRule))
            {
                Dictionary<string, object> paramRule = objRule as Dictionary<string, object>;
                if (paramRule != null && paramRule.Count > 0)//指定的是对象
                {
                    objKey = paramRule["ObjectKey"].ToString();
                    paramRule.TryGetValue("ObjectKey", out objKey);
                }
            }
            else if (rule.ContainsKey("ParamRelateInfo"))//需要求关联关系
            {
                rule.TryGetValue("ParamRelateInfo", out objKey);
            }

            return objKey as string ?? "";
        }

        /// <summary>
        /// Department and cost center have fixed key fields; for other objects the key field is
        /// PKFieldName from the rule's DataBaseInfo. The result is "" when the field cannot be
        /// found.
        /// </summary>
        public string GetCheckObjectPKFieldName(JSONObject rule, string checkObjectKey = "")
        {
            object sPKFieldName = "";
            switch (checkObjectKey)
            {
                case "BD_Department":
                    sPKFieldName = "FDeptID";
                    break;
                case "CB_COSTCENTER":
                    sPKFieldName = "FCOSTCENTERID";
                    break;
                default:
                    {
                        object objRule;
                        if (rule.TryGetValue("DataBaseInfo", out objRule))
                        {
                            Dictionary<string, object> paramRule = objRule as Dictionary<string, object>;
                            if (paramRule != null && paramRule.Count > 0)//指定的是对象
                            {
                                paramRule.TryGetValue("PKFieldName", out sPKFieldName);
                            }
                        }
                    }
                    break;
            }

            return sPKFieldName as string ?? "";
        }
        /// <summary>
        /// 根据是否需要路径数、年、期、季替代
        /// </summary>
        /// <param name="args"></param>
        /// <param name="reportProp"></param>
        /// <returns></returns>
        public string[] SetDefaultValue(Context ctx, string[] args, ReportProperty reportProp = null)
        {
            string[] arrArgs = (string[])args.Clone();
            // arrIndex holds only the year positions seen so far in Params order, so a year
            // parameter has to come before the period parameter for the wrap to shift it.
            List<int> arrIndex = new List<int>();
            bool hasUpdateYearPre = false;
            int index = 0;
            foreach (var item in this.Params.Values)
            {
                var param = item;

                if (param.ReportPropertyRef == (int)CurrentReportProperty.AcctYear || param.ReportPropertyRef == (int)CurrentReportProperty.StartYear)
                {
                    //期间1数据和年1数据，期间2数据和年2数据缓存起来
                    arrIndex.Add(index);
                }
                // Both a blank argument and "0" count as unset and are replaced.
                if (Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(args[index]) || args[index].ToString() == "0")
                {
                    if (param.ReportPropertyRef > 0 && reportProp != null)
                    {
                        switch (param.ReportPropertyRef)
                        {
                            case (int)CurrentReportProperty.AcctSystem:
                                arrArgs[index] = reportProp.AcctSystemNumber;
                                break;
                            case (int)CurrentReportProperty.Org:
                                arrArgs[index] = reportProp.OrgNumber;
                                break;
                            case (int)CurrentReportProperty.ProfitCenter:
                                arrArgs[index] = reportProp.ProfitCenterNumber;
                                break;
                            case (int)CurrentReportProperty.AcctPolicy:
                                arrArgs[index] = reportProp.AcctPolicyNumber;
                                break;
                            case (int)CurrentReportProperty.Cycle:
                                arrArgs[index] = reportProp.Cycle.ToString();
                                break;
                            case (int)CurrentReportProperty.ReportDateAndPeriod:
                                arrArgs[index] = reportProp.ReportDate.ToString("yyyy-MM-dd");
                                break;
                            case (int)CurrentReportProperty.AcctYear:
                                arrArgs[index] = reportProp.Year.ToString();
                                break;
                            case (int)CurrentReportProperty.AcctPeriod:
                                arrArgs[index] = reportProp.Period.ToString();
                                break;
                            case (int)CurrentReportProperty.ReportCurrency:
                                arrArgs[index] = reportProp.CurrencyNumber;
                                break;
                            case (int)CurrentReportProperty.UnitConvertCurrency:
                                arrArgs[index] = reportProp.CurrencyUnitNumber;
                                break;
                            case (int)CurrentReportProperty.StartTime:
                                if (reportProp.AcctParameter == null)
                                {
                                    // Without accounting parameters StartTime falls back to the
                                    // first day of the report month, and EndTime to the first day
                                    // of the following month.
                                    arrArgs[index] = reportProp.ReportDate.ToString("yyyy-MM") + "-01";
                                }
                                else
                                {
                                    arrArgs[index] = reportProp.AcctParameter.StartDate.ToString("yyyy-MM-dd");
                                }
                                break;
                            case (int)CurrentReportProperty.EndTime:
                                if (reportProp.AcctParameter == null)
                                {
                                    arrArgs[index] = (reportProp.ReportDate).AddMonths(1).ToString("yyyy-MM") + "-01";
                                }
                                else
                                {
                                    arrArgs[index] = reportProp.AcctParameter.EndDate.ToString("yyyy-MM-dd");
                                }
                                break;
                            case (int)CurrentReportProperty.MonthlyStartTime:
                                arrArgs[index] = reportProp.ReportDate.ToString("yyyy-MM") + "-01";
                                break;
                            case (int)CurrentReportProperty.StartProfitCenter:
                                if (reportProp.AcctParameter == null || string.IsNullOrWhiteSpace(reportProp.AcctParameter.ProfitCenterNumber))
                                {
                                    arrArgs[index] = reportProp.ProfitCenterNumber;
                                }
                                else
                                {
                                    arrArgs[index] = reportProp.AcctParameter.ProfitCenterNumber;
                                }
                                break;
                            case (int)CurrentReportProperty.StartYear:
                                if (reportProp.AcctParameter == null || reportProp.AcctParameter.Year == 0)
                                {
                                    arrArgs[index] = reportProp.Year.ToString();
                                }
                                else
                                {
                                    arrArgs[index] = reportProp.AcctParameter.Year.ToString();
                                }
                                break;
                            case (int)CurrentReportProperty.StartPeriod:
                                if (reportProp.AcctParameter == null || reportProp.AcctParameter.StartPeriod == 0)
                                {
                                    arrArgs[index] = reportProp.Period.ToString();
                                }
                                else
                                {
                                    arrArgs[index] = reportProp.AcctParameter.StartPeriod.ToString();
                                }
                                break;
                            case (int)CurrentReportProperty.EndPeriod:
                                if (reportProp.AcctParameter == null || reportProp.AcctParameter.EndPeriod == 0)
                                {
                                    arrArgs[index] = reportProp.Period.ToString();
                                }
                                else
                                {
                                    arrArgs[index] = reportProp.AcctParameter.EndPeriod.ToString();
                                }
                                break;
                        }
                    }
                    else
                    {
                        // With no report reference or report property, integers default to "0" and
                        // dates to today in the system time zone, except SYS_HLRQ, which stays
                        // blank.
                        switch (param.Parameter.Type)
                        {
                            case (int)EumParamType.Interger:
                                arrArgs[index] = "0";
                                break;
                            case (int)EumParamType.Date:
                                if (!StringUtils.EqualsIgnoreCase(param.Parameter.Number, "SYS_HLRQ"))
                                {
                                    arrArgs[index] = ctx.SystemTimeZone.ConvertTime(DateTime.Now.Date, ctx.SystemTimeZone).ToString("yyyy-MM-dd");
                                }
                                break;
                        }
                    }
                }
                else if (param.Parameter.Type == (int)EumParamType.Date)
                {
                    // A value that fails as a date is read as a whole number of days added to a
                    // base date. For example "-7" with a StartTime reference gives seven days
                    // before the period start; 0 or unparsable text leaves the argument unchanged.
                    DateTime dt = Convert.ToDateTime("1900-01-01");
                    DateTime.TryParse(args[index].ToString(), out dt);
                    if (!Kingdee.BOS.Util.DateTimeFormatUtils.IsValidDate(dt))
                    {
                        int days = 0;
                        int.TryParse(args[index].ToString(), out days);
                        string dateForm = "";

                        if (reportProp != null)
                        {
                            switch (param.ReportPropertyRef)
                            {
                                case (int)CurrentReportProperty.ReportDateAndPeriod:
                                    dateForm = reportProp.ReportDate.ToString("yyyy-MM-dd");
                                    break;
                                case (int)CurrentReportProperty.StartTime:
                                    if (reportProp.AcctParameter == null)
                                    {
                                        dateForm = reportProp.ReportDate.ToString("yyyy-MM") + "-01";
                                    }
                                    else
                                    {
                                        dateForm = reportProp.AcctParameter.StartDate.ToString("yyyy-MM-dd");
                                    }
                                    break;
                                case (int)CurrentReportProperty.EndTime:
                                    if (reportProp.AcctParameter == null)
                                    {
                                        dateForm = (reportProp.ReportDate).AddMonths(1).ToString("yyyy-MM") + "-01";
                                    }
                                    else
                                    {
                                        // The end date carries 23:59:59, but the offset result
                                        // below is written as yyyy-MM-dd, so the time part does
                                        // not reach the output.
                                        dateForm = reportProp.AcctParameter.EndDate.ToString("yyyy-MM-dd 23:59:59");
                                    }
                                    break;
                                case (int)CurrentReportProperty.MonthlyStartTime:
                                    dateForm = reportProp.ReportDate.ToString("yyyy-MM") + "-01";
                                    break;
                            }
                        }

                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dateForm))
                        {
                            dateForm = ctx.SystemTimeZone.ConvertTime(DateTime.Now.Date, ctx.SystemTimeZone).ToString("yyyy-MM-dd");
                        }

                        if (days != 0)
                        {
                            arrArgs[index] = Convert.ToDateTime(dateForm).AddDays(days).ToString("yyyy-MM-dd");
                        }
                    }
                }
                else if (param.Parameter.Type == (int)EumParamType.Interger)
                {
                    // Negative integers are offsets from the report values. For example, with
                    // period 2 and argument "-3", the period becomes -1 and then 11 after the
                    // wrap.
                    int d = 0;
                    int.TryParse(arrArgs[index], out d);
                    if (d < 0)
                    {
                        if (param.ReportPropertyRef == (int)CurrentReportProperty.AcctYear)
                        {
                            arrArgs[index] = (reportProp.Year + d).ToString();
                        }
                        else if (param.ReportPropertyRef == (int)CurrentReportProperty.StartYear)
                        {
                            // Without accounting parameters the offset is taken from the report
                            // year.
                            if (reportProp.AcctParameter != null && reportProp.AcctParameter.Year > 0)
                            {
                                arrArgs[index] = (reportProp.AcctParameter.Year + d).ToString();
                            }
                            else
                            {
                                arrArgs[index] = (reportProp.Year + d).ToString();
                            }
                        }
                        else if (param.ReportPropertyRef == (int)CurrentReportProperty.AcctPeriod || param.ReportPropertyRef == (int)CurrentReportProperty.StartPeriod
                            || param.ReportPropertyRef == (int)CurrentReportProperty.EndPeriod)
                        {
                            int tmpPeriod = reportProp.Period + d;

                            // Start and end periods offset from the accounting parameters' own
                            // periods when those are set above zero.
                            if (param.ReportPropertyRef == (int)CurrentReportProperty.StartPeriod && reportProp.AcctParameter != null && reportProp.AcctParameter.StartPeriod > 0)
                            {
                                tmpPeriod = reportProp.AcctParameter.StartPeriod + d;
                            }
                            else if (param.ReportPropertyRef == (int)CurrentReportProperty.EndPeriod && reportProp.AcctParameter != null && reportProp.AcctParameter.EndPeriod > 0)
                            {
                                tmpPeriod = reportProp.AcctParameter.EndPeriod + d;
                            }

                            if (tmpPeriod <= 0)
                            {
                                // Adding 12 covers a wrap of up to one year. The year arguments
                                // are shifted once per call, as hasUpdateYearPre and the cleared
                                // list stop a second shift.
                                tmpPeriod = tmpPeriod + 12;
                                //涉及到年月替代
                                if (arrIndex.Count > 0 && !hasUpdateYearPre)
                                {
                                    UpdatePreYear(arrArgs, arrIndex);
                                    //只用更新一次前置年
                                    arrIndex.Clear();
                                    hasUpdateYearPre = true;
                                }
                            }
                            arrArgs[index] = tmpPeriod.ToString();
                        }
                    }
                }
                // Time arguments are copied back unchanged, replacing any default written above,
                // because FormatParam joins them to the dates as text.
                if (param.Parameter.Number=="SYS_KSSJ"|| param.Parameter.Number=="SYS_JSSJ")
                {
                    arrArgs[index] = args[index];
                }
                index++;
            }

            return arrArgs;
        }

        /// <summary>
        /// Decrements each listed year argument by one in place; Convert.ToInt32 throws if such an
        /// argument is not numeric.
        /// </summary>
        private void UpdatePreYear(string[] args, List<int> lstYearParamIndex)
        {
            foreach (int index in lstYearParamIndex)
            {
                args[index] =( Convert.ToInt32(args[index]) - 1).ToString();
            }
        }
        #endregion
    }
}
