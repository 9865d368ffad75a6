/*
 * Works out, for a cost report, which physical table each registered table name stands for before
 * the report's SQL is built. The platform first calls BuilderTempTableOrderBySQL or
 * BuilderReportSqlAndTempTable. Both run InitParamters, which fills the accounting ids and the
 * year and period range from the parent report's filter or this report's own filter and then loads
 * the currency digits. Both then run SetSplitTableToDic, which resolves every table from
 * AddNeedSplitTable into splitTables. Later GetTable and GetSplitTable calls read that dictionary,
 * so they must come after initialization; before it they resolve against zero ids and periods. The
 * split switch and the current costing period are each read from the database once and then kept
 * on the instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.App.Core.SplitTable
{
    /// <summary>
    /// 成本报表基类：读取核算体系、核算组织、会计政策与年期间，取本位币及其精度，
    /// 并把子类登记的分表（AddNeedSplitTable）解析为本次查询的物理表。
    /// 分表启用后（系统参数 HS/STARTHSSPLITTABLE 非 "0"），表分为当前表 T_X、历史表 T_X_H 及两者合并的视图 V_X：
    /// 查询期间全在当前会计期间及之后取当前表，全在之前取历史表，跨越时取视图。
    /// 分表标记 isEnd：null 按起止期间取，true 只按结束期间取，false 只按起始期间取。
    /// </summary>
    public abstract class AbstratCostReport : SysReportBaseService
    {
        /// <summary>
        /// Maps each registered table name to its resolved physical name. Keys are
        /// case-insensitive, so "t_x" and "T_X" share one entry. The map is rebuilt on every
        /// initialization.
        /// </summary>
        private readonly Dictionary<string, string> splitTables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Stays null until IsStartSplit is first read; the setter can preset it so the database is
        /// never queried.
        /// </summary>
        private bool? isStartSplit;
        /// <summary>
        /// Holds the latest costing year and period for the current system, org and policy. It
        /// stays null while no row is found, so a miss is queried again on the next call.
        /// </summary>
        private Tuple<int, int> currentYearPeriod;

        public long AcctgSystemId { get; set; }
        public long AcctgOrgId { get; set; }
        public long AcctPolicyId { get; set; }
        public int Year { get; set; }
        public int Period { get; set; }
        /// <summary>
        /// An EndYear of 0 means no end was given; InitParamters then copies the start year and
        /// period into the end.
        /// </summary>
        public int EndYear { get; set; }
        public int EndPeriod { get; set; }

        /// <summary>会计政策的本位币</summary>
        public long LocalCurrencyId { get; set; }
        /// <summary>本位币单价精度</summary>
        public int UserPriceDigit { get; set; }
        /// <summary>本位币金额精度</summary>
        public int UserAmountDigit { get; set; }

        /// <summary>是否已启用核算分表</summary>
        public bool IsStartSplit
        {
            get
            {
                if (!isStartSplit.HasValue)
                {
                    List<SqlParam> paras = new List<SqlParam>
                    {
                        new SqlParam("@FCATEGORY", KDDbType.String, "HS"),
                        new SqlParam("@FKEY", KDDbType.String, "STARTHSSPLITTABLE")
                    };
                    string value = Convert.ToString(DBUtils.ExecuteScalar(this.Context,
                        "SELECT FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = @FCATEGORY AND FKEY = @FKEY", paras));
                    // A null or DBNull result becomes an empty string through Convert.ToString.
                    // Blank or "0" means off, and any other value such as "1" means on.
                    isStartSplit = !string.IsNullOrWhiteSpace(value) && value.Trim() != "0";
                }
                return isStartSplit.Value;
            }
            set { isStartSplit = value; }
        }

        /// <summary>
        /// These are the filter field keys that GetFilterValue reads. They are virtual so a
        /// subclass can point them at other keys.
        /// </summary>
        public virtual string AcctSystemName { get { return "ACCTGSYSTEMID_Id"; } }
        public virtual string AcctOrgName { get { return "ACCTGORGID_Id"; } }
        public virtual string AcctPolicyName { get { return "ACCTPOLICYID_Id"; } }
        public virtual string YearName { get { return "Year"; } }
        public virtual string PeriodName { get { return "Period"; } }
        public virtual string EndYearName { get { return "EndYear"; } }
        public virtual string EndPeriodName { get { return "EndPeriod"; } }

        /// <summary>
        /// 需要分表的表：表名及分表标记
        /// </summary>
        protected virtual List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            // The list is empty by default, so a report that registers nothing gets every table
            // name back exactly as passed.
            return new List<Tuple<string, bool?>>();
        }

        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // InitParamters must run before SetSplitTableToDic, because ResolveSplitTable reads
            // the ids and periods it sets.
            this.InitParamters(filter);
            this.SetSplitTableToDic();
        }

        /// <summary>
        /// 由查询语句建表时（IsCreateTempTableByPlugin = false），平台先取选择字段、再取本排序、后取 From/Where：
        /// 在此初始化参数与分表，使 From/Where 中的 GetSplitTable 取到本次查询的物理表。
        /// 排序取过滤条件的排序串，未设时按常量排序（不定序）。
        /// </summary>
        protected override string BuilderTempTableOrderBySQL(IRptParams filter)
        {
            this.InitParamters(filter);
            this.SetSplitTableToDic();
            string orderBy = filter == null || filter.FilterParameter == null ? null : filter.FilterParameter.SortString;
            return string.IsNullOrWhiteSpace(orderBy) ? "(SELECT 0)" : orderBy;
        }

        /// <summary>
        /// 初始化参数：上级报表联查时取上级报表的条件，否则取本报表的过滤条件
        /// </summary>
        protected virtual void InitParamters(IRptParams filter)
        {
            // A parent filter that carries a custom filter wins over this report's own filter.
            // When neither has one, the properties keep whatever values they held before.
            FilterParameter parent = filter == null ? null : filter.GetParentReportFilter();
            if (parent != null && parent.CustomFilter != null)
            {
                this.SetParamByParentParam(parent);
            }
            else if (filter != null && filter.FilterParameter != null && filter.FilterParameter.CustomFilter != null)
            {
                DynamicObject customFilter = filter.FilterParameter.CustomFilter;
                this.AcctgSystemId = GetFilterValue<long>(customFilter, this.AcctSystemName);
                this.AcctgOrgId = GetFilterValue<long>(customFilter, this.AcctOrgName);
                this.AcctPolicyId = GetFilterValue<long>(customFilter, this.AcctPolicyName);
                this.SetYearPeriod(customFilter);
            }
            // For example, Year 10, Period 3 and EndYear 0 give the range 10/3 to 10/3, a single
            // period.
            if (this.EndYear == 0)
            {
                this.EndYear = this.Year;
                this.EndPeriod = this.Period;
            }
            // This runs last because it needs the AcctPolicyId set just above.
            this.SetCurrencyDigits();
        }

        /// <summary>
        /// 取过滤条件中的起止年期间
        /// </summary>
        public virtual void SetYearPeriod(DynamicObject filterObj)
        {
            this.Year = GetFilterValue<int>(filterObj, this.YearName);
            this.Period = GetFilterValue<int>(filterObj, this.PeriodName);
            this.EndYear = GetFilterValue<int>(filterObj, this.EndYearName);
            this.EndPeriod = GetFilterValue<int>(filterObj, this.EndPeriodName);
        }

        /// <summary>
        /// 联查时取上级报表的条件
        /// </summary>
        protected virtual void SetParamByParentParam(FilterParameter parentParameter)
        {
            DynamicObject parentFilter = parentParameter.CustomFilter;
            this.AcctgSystemId = GetFilterValue<long>(parentFilter, this.AcctSystemName);
            this.AcctgOrgId = GetFilterValue<long>(parentFilter, this.AcctOrgName);
            this.AcctPolicyId = GetFilterValue<long>(parentFilter, this.AcctPolicyName);
            this.SetYearPeriod(parentFilter);
        }

        /// <summary>
        /// 把登记的分表解析为物理表存入字典
        /// </summary>
        protected void SetSplitTableToDic()
        {
            // Clearing first keeps tables resolved for an earlier query with other periods from
            // surviving.
            this.splitTables.Clear();
            List<Tuple<string, bool?>> tables = this.AddNeedSplitTable();
            // A null list from an override is treated the same as no split tables.
            if (tables == null) return;
            foreach (Tuple<string, bool?> table in tables)
            {
                // If a name is registered twice, the result for its last flag is kept.
                this.splitTables[table.Item1] = this.ResolveSplitTable(table.Item1, table.Item2);
            }
        }

        /// <summary>
        /// 取登记表的物理表（按登记时的分表标记）
        /// </summary>
        protected string GetTable(string tableName)
        {
            string table;
            // A name that is not registered falls through and resolves with flag null, that is, by
            // the full range.
            if (this.splitTables.TryGetValue(tableName, out table)) return table;
            return this.GetSplitTable(tableName, this.GetRegisteredFlag(tableName));
        }

        /// <summary>
        /// 取表的物理表（按给定的分表标记）
        /// </summary>
        protected string GetTable(string tableName, bool? isEnd)
        {
            return this.GetSplitTable(tableName, isEnd);
        }

        protected string GetSplitTable(string tableName)
        {
            return this.GetTable(tableName);
        }

        protected string GetSplitTable(string tableName, bool? isEnd)
        {
            string table;
            // The cached entry only holds the result for the registered flag, so any other flag is
            // resolved afresh. For an unregistered name the registered flag is null, so a null
            // isEnd still misses the dictionary and resolves normally.
            if (isEnd == this.GetRegisteredFlag(tableName) && this.splitTables.TryGetValue(tableName, out table)) return table;
            return this.ResolveSplitTable(tableName, isEnd);
        }

        private bool? GetRegisteredFlag(string tableName)
        {
            // AddNeedSplitTable is called anew on every lookup, and the first case-insensitive
            // match gives the flag.
            List<Tuple<string, bool?>> tables = this.AddNeedSplitTable();
            if (tables != null)
            {
                foreach (Tuple<string, bool?> table in tables)
                {
                    if (string.Equals(table.Item1, tableName, StringComparison.OrdinalIgnoreCase)) return table.Item2;
                }
            }
            return null;
        }

        /// <summary>
        /// 未启用分表、或表名已是历史表/视图时原样返回；否则按期间取当前表、历史表或视图
        /// </summary>
        private string ResolveSplitTable(string tableName, bool? isEnd)
        {
            if (string.IsNullOrWhiteSpace(tableName) || !this.IsStartSplit) return tableName;
            // Only T_ tables have split forms, so names such as V_X, temp tables or T_X_H come
            // back unchanged.
            if (!tableName.StartsWith("T_", StringComparison.OrdinalIgnoreCase)
                || tableName.EndsWith("_H", StringComparison.OrdinalIgnoreCase)) return tableName;

            Tuple<int, int> current = this.GetCurrentYearPeriod();
            // When no costing period is on record, the current table is used.
            if (current == null) return tableName;
            // Year*100+period gives one sortable number and stays valid while periods are below
            // 100. For example, year 10 period 6 gives 1006.
            int systemPeriod = current.Item1 * 100 + current.Item2;
            int begin = this.Year * 100 + this.Period;
            int end = this.EndYear * 100 + this.EndPeriod;
            // A flag of true collapses the range to its end period, and false collapses it to its
            // start period.
            if (isEnd == true) begin = end;
            else if (isEnd == false) end = begin;

            // With a system period of 1006, the range 1006–1008 gives T_X, 1001–1005 gives T_X_H,
            // and 1003–1008 gives V_X, with the "T_" prefix swapped for "V_".
            if (begin >= systemPeriod) return tableName;
            if (end < systemPeriod) return tableName + "_H";
            return "V_" + tableName.Substring(2);
        }

        /// <summary>
        /// 核算体系/组织/会计政策的当前核算期间（T_HS_OUTACCTG 中最近一期）
        /// </summary>
        private Tuple<int, int> GetCurrentYearPeriod()
        {
            if (this.currentYearPeriod == null)
            {
                // T_HS_OUTACCTG names its costing dimension (FDIMENSIONID); the dimension holds system, org and policy.
                string sql = "SELECT A.FYEAR, A.FPERIOD FROM T_HS_OUTACCTG A INNER JOIN T_HS_CALDIMENSIONS D ON D.FDIMENSIONID = A.FDIMENSIONID WHERE D.FACCTSYSTEMID = @acctSys AND D.FFINORGID = @acctOrg AND D.FACCTPOLICYID = @acctPolicy ORDER BY A.FYEAR DESC, A.FPERIOD DESC";
                List<SqlParam> paras = new List<SqlParam>
                {
                    new SqlParam("@acctSys", KDDbType.Int64, this.AcctgSystemId),
                    new SqlParam("@acctOrg", KDDbType.Int64, this.AcctgOrgId),
                    new SqlParam("@acctPolicy", KDDbType.Int64, this.AcctPolicyId)
                };
                using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, paras))
                {
                    if (reader.Read())
                    {
                        // The descending ORDER BY makes the first row the latest year, and within
                        // it the latest period.
                        this.currentYearPeriod = new Tuple<int, int>(Convert.ToInt32(reader["FYEAR"]), Convert.ToInt32(reader["FPERIOD"]));
                    }
                }
            }
            return this.currentYearPeriod;
        }

        /// <summary>
        /// 会计政策的本位币及其单价、金额精度
        /// </summary>
        private void SetCurrencyDigits()
        {
            // Without a policy, the currency and digits keep their previous values, which are 0 on
            // a new instance.
            if (this.AcctPolicyId == 0) return;
            List<SqlParam> paras = new List<SqlParam> { new SqlParam("@policyId", KDDbType.Int64, this.AcctPolicyId) };
            string sql = "SELECT P.FCURRENCYID, C.FPRICEDIGITS, C.FAMOUNTDIGITS FROM T_FA_ACCTPOLICY P LEFT JOIN T_BD_CURRENCY C ON C.FCURRENCYID = P.FCURRENCYID WHERE P.FACCTPOLICYID = @policyId";
            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, paras))
            {
                if (reader.Read())
                {
                    // The LEFT JOIN leaves the digit columns null when the currency row is
                    // missing, and each null becomes 0.
                    this.LocalCurrencyId = reader["FCURRENCYID"] == DBNull.Value ? 0 : Convert.ToInt64(reader["FCURRENCYID"]);
                    this.UserPriceDigit = reader["FPRICEDIGITS"] == DBNull.Value ? 0 : Convert.ToInt32(reader["FPRICEDIGITS"]);
                    this.UserAmountDigit = reader["FAMOUNTDIGITS"] == DBNull.Value ? 0 : Convert.ToInt32(reader["FAMOUNTDIGITS"]);
                }
            }
        }

        private static T GetFilterValue<T>(DynamicObject filterObj, string name)
        {
            // A null filter, a blank or unknown key, or a null value all yield default(T), which
            // is 0 for the numeric types used here.
            if (filterObj == null || string.IsNullOrWhiteSpace(name)
                || !filterObj.DynamicObjectType.Properties.ContainsKey(name) || filterObj[name] == null)
            {
                return default(T);
            }
            // Convert.ChangeType converts numbers or strings to T, for example Int32 100 to 100L;
            // a value that is not IConvertible throws.
            return (T)Convert.ChangeType(filterObj[name], typeof(T));
        }
    }
}
