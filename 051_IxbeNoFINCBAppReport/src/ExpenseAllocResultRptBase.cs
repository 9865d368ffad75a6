/*
 * Base report service for expense allocation result detail reports; derived reports fill in the
 * data, columns and column order. BuilderReportSqlAndTempTable runs the steps in a fixed order:
 * base setup, converting the user's filter into FilterCondition, the derived InsertDataInToTemp,
 * then SetColumnIndex. FilterCondition is the shared state; titles, headers and the SQL from
 * GetFilterSql all read it. When the report is opened as a drill-down from a parent report, the
 * parent's filter and current row replace the accounting scope, product dimension and period
 * range.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.CB.App.Report
{
    [Description("费用分配结果明细报表公共实现。费用分配明细表和材料费用分配明细表从此类派生")]
    public class ExpenseAllocResultRptBase : CBReportBaseService
    {
        #region 常量定义
        /// <summary>
        /// 报程参数分组
        /// </summary>
        private const String ORM_FGroupBy = "FGroupBy";
        #endregion
        #region 枚举
        /// <summary>
        /// Tells an ordinary row (0) apart from a group-sum row (-1); the values line up with
        /// Detail and SubTotal in RowType below.
        /// </summary>
        protected enum GroupBySumRowType
        {
            Nomal = 0,
            /// <summary>
            /// 分组汇总
            /// </summary>
            GroupBySum = -1
        }

        /// <summary>
        /// 行类型
        /// </summary>
        protected enum RowType
        {
            /// <summary>
            /// 小计
            /// </summary>
            SubTotal = -1,
            /// <summary>
            /// 明细
            /// </summary>
            Detail = 0
        }

        /// <summary>
        /// 统计类型
        /// </summary>
        protected enum TotalType
        {
            /// <summary>
            /// 数据
            /// </summary>
            Data = 0,
            /// <summary>
            /// 合计
            /// </summary>
            Total = 1
        }
        #endregion

        #region 属性

        /// <summary>
        /// Reset to empty at the start of each filter conversion. It gets the platform filter
        /// string only after a custom filter has been converted, so it stays empty when no custom
        /// filter is supplied.
        /// </summary>
        protected String FilterString = string.Empty;

        /// <summary>
        /// 费用分配结果报表过滤类
        /// </summary>
        protected ExpenseAllocResultConditon FilterCondition;

        /// <summary>
        /// Running counter for SetColomnIndexByKey; each successful call takes the current value
        /// and moves it up by one.
        /// </summary>
        private int _curSetIndex;

        /// <summary>
        /// 材料分类过滤类
        /// </summary>
        protected String MatTypeTable { get; set; }

        #endregion

        #region 重写方法

        /// <summary>
        /// 初始化参数
        /// </summary>
        protected override void InitCBParams()
        {
            // Runs before any filter is converted, so the empty condition created here is what
            // GetReportTitles and GetReportHeaders see until ConvertCustomFilterToCondition
            // replaces it.
            HaveCurrency = true;
            HavePeriod = true;
            FilterCondition = new ExpenseAllocResultConditon();
        }

        /// <summary>
        /// 有设置过滤参数，需要把用户的条件填充到Condition类中，一面后续进行使用;
        /// 创建报表临时表并插入数据
        /// </summary>
        /// <param name="filter">过滤参数</param>
        /// <param name="tableName">报表临时表</param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // Base setup runs first; the condition must then be filled before InsertDataInToTemp,
            // because derived inserts read FilterCondition, for example through GetFilterSql.
            base.BuilderReportSqlAndTempTable(filter, tableName);

            //转换过滤字段
            ConvertCustomFilterToCondition(filter, FilterCondition);

            // Derived reports fill the temporary table here; the base version does nothing.
            InsertDataInToTemp(filter, tableName);

            //设置列号字段
            _curSetIndex = 0;
            // The counter is reset just above so that each build numbers columns again from 0 in
            // the order SetColumnIndex names them.
            SetColumnIndex(filter);
        }

        /// <summary>
        /// 设置报表的标题头
        /// </summary>
        /// <param name="filter">用户的过滤条件</param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles reportTitles = base.GetReportTitles(filter);
            // A condition that fails IsValid leaves the base titles unchanged and adds no period
            // title.
            if (!FilterCondition.IsValid())
            {
                return reportTitles;
            }
            // Stays true only while no FPERIOD title exists, so the period text replaces an
            // existing title instead of adding a second one.
            var find = true;
            if (reportTitles != null && reportTitles.Count > 0)
            {
                foreach (ReportTitle tl in reportTitles)
                {
                    if (tl.TitleKey.Equals("FPERIOD"))
                    {
                        find = false;
                        // Four placeholders filled with start year, start period, end year and end
                        // period from the converted condition.
                        tl.TitleValue = string.Format(ResManager.LoadKDString("{0}年{1}期-{2}年{3}期", "003215000009708",
                         SubSystemType.FIN), FilterCondition.StartYear, FilterCondition.StartPeriod, FilterCondition.EndYear, FilterCondition.EndPeriod);
                    }
                }
            }
            if (find)
            {
                reportTitles.AddTitle("FPERIOD", string.Format(ResManager.LoadKDString("{0}年{1}期-{2}年{3}期", "003215000009708",
                 SubSystemType.FIN), FilterCondition.StartYear, FilterCondition.StartPeriod, FilterCondition.EndYear, FilterCondition.EndPeriod));
            }
            return reportTitles;
        }

        /// <summary>
        /// 创建报表的列
        /// </summary>
        /// <param name="filter">用户的过滤条件</param>
        /// <returns></returns>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            ReportHeader reportHeader = null;
            // GroupBy -1 means plain detail; 0 to 3 pick the cost center, source bill type,
            // production order and product category layouts. The checks are separate ifs, but the
            // values cannot overlap, so at most one runs.
            if (FilterCondition.GroupBy == -1)
            {
                reportHeader = CreateHeaderByDetail();
            }

            if (FilterCondition.GroupBy == 0)
            {
                reportHeader = CreateHeaderByCostCenterGroup();
            }

            if (FilterCondition.GroupBy == 1)
            {
                reportHeader = CreateHeaderBySrcBillGroup();
            }

            if (FilterCondition.GroupBy == 2)
            {
                reportHeader = CreateHeaderByProOrderGroup();
            }

            if (FilterCondition.GroupBy == 3)
            {
                reportHeader = CreateHeaderByCategoryGroup();
            }

            // Runs after the header is built, whichever layout was chosen.
            GenerateDecimalControlField();

            return reportHeader;
        }

        /// <summary>
        /// 转换过滤对象
        /// </summary>
        /// <param name="filter">过滤条件</param>
        /// <param name="condition">过滤对象</param>
        public override void ConvertCustomFilterToCondition(IRptParams filter, AbstractFilterCondition condition)
        {
            FilterString = string.Empty;
            // Without a custom filter the condition keeps its earlier values and FilterString
            // stays empty.
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                return;
            }
            ExpenseAllocResultConditon expenseAllocResultConditon = condition as ExpenseAllocResultConditon;
            DynamicObject dyFilterParameter = filter.FilterParameter.CustomFilter;

            // A drill-down copies the parent's accounting scope, currency and start period into
            // this filter. In that case the base conversion is not called.
            if (filter.CustomParams.ContainsKey("ParentReportCurrentRow"))
            {
                GetParentFilterParameter(filter, dyFilterParameter);
            }
            else
            {
                base.ConvertCustomFilterToCondition(filter, expenseAllocResultConditon);
            }
            expenseAllocResultConditon.StartYear = dyFilterParameter.GetValue<int>("Year");
            expenseAllocResultConditon.StartPeriod = dyFilterParameter.GetValue<int>("Period");
            var tmpEndYear = dyFilterParameter.GetValue<int>("ENDYEAR");
            var tmpEndPeriod = dyFilterParameter.GetValue<int>("ENDPERIOD");
            // A zero end year or end period falls back to the start value, so a filter with only a
            // start gives a single-period range; for example year 10 period 3 with no end becomes
            // 10/3 to 10/3.
            expenseAllocResultConditon.EndYear = tmpEndYear == 0 ? expenseAllocResultConditon.StartYear : tmpEndYear;
            expenseAllocResultConditon.EndPeriod = tmpEndPeriod == 0 ? expenseAllocResultConditon.StartPeriod : tmpEndPeriod;
            expenseAllocResultConditon.StartCostCenter = new NumberNameId(dyFilterParameter.GetValue<DynamicObject>("STARTCOSTCID"));
            expenseAllocResultConditon.EndCostCenter = new NumberNameId(dyFilterParameter.GetValue<DynamicObject>("ENDCOSTCID"));
            expenseAllocResultConditon.StartCostItem = new NumberNameId(dyFilterParameter.GetValue<DynamicObject>("STARTCOSTITEMID"));
            expenseAllocResultConditon.EndCostItem = new NumberNameId(dyFilterParameter.GetValue<DynamicObject>("ENDCOSTITEMID"));
            expenseAllocResultConditon.StartExpenseItem = new NumberNameId(dyFilterParameter.GetValue<DynamicObject>("STARTEXPENSEID"));
            expenseAllocResultConditon.EndExpenseItem = new NumberNameId(dyFilterParameter.GetValue<DynamicObject>("ENDEXPENSEID"));
            expenseAllocResultConditon.StartProduct = new NumberNameId(dyFilterParameter.GetValue<DynamicObject>("STARTMATERIALID"));
            expenseAllocResultConditon.EndProduct = new NumberNameId(dyFilterParameter.GetValue<DynamicObject>("ENDMATERIALID"));
            expenseAllocResultConditon.StartBillNo = dyFilterParameter.GetValue<string>("STARTPROORDERID");
            expenseAllocResultConditon.EndBillNo = dyFilterParameter.GetValue<string>("ENDPROORDERID");
            // An empty group-by value maps to -1 (detail layout); a value that does not convert
            // also falls back to -1.
            if (Convert.ToString(dyFilterParameter[ORM_FGroupBy]) == string.Empty)
            {
                expenseAllocResultConditon.GroupBy = -1;
            }
            else
            {
                expenseAllocResultConditon.GroupBy = dyFilterParameter.GetValue<int>(ORM_FGroupBy, -1);
            }
            var proOrderType = dyFilterParameter.GetValue<string>("PROORDERTYPE");
            expenseAllocResultConditon.ExpenseType = dyFilterParameter.GetValue<string>("FEXPENSETYPE");
            if (!string.IsNullOrWhiteSpace(proOrderType))
            {
                var proOrderTypeSet = proOrderType.Split(',');
                // Each comma-separated order type is wrapped in single quotes with inner quotes
                // doubled; for example a,b becomes 'a','b', ready to sit inside an SQL IN list.
                expenseAllocResultConditon.ProOrderTypeStr = string.Join(",", proOrderTypeSet.Select(t => "'" + t.Replace("'", "''") + "'"));
            }
            // 组装特殊过滤条件
            GetParentFilterSpecialConditon(filter, expenseAllocResultConditon);
            // Runs last, after the drill-down overrides, so that single period and scope from the
            // parent row win over the filter values read above.
            FilterCondition = expenseAllocResultConditon;
            FilterString = filter.FilterParameter.FilterString;
        }

        #endregion

        #region 虚拟方法

        /// <summary>
        /// 插入到临时表中
        /// </summary>
        /// <param name="filter">过滤参数</param>
        /// <param name="strTable">临时表名</param>
        protected virtual void InsertDataInToTemp(IRptParams filter, String strTable)
        {
        }

        /// <summary>
        /// Doubles single quotes so that a value stays inside its quoted SQL literal; for example
        /// a'b becomes a''b. A null value passes through as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 将FilterCondition转换成Sql
        /// </summary>
        /// <returns></returns>
        protected virtual string GetFilterSql()
        {
            // The result always starts with " and ", so callers append it after an existing WHERE
            // condition. The query must use the aliases DIM, ACCTG, cc02, t2_Dim, mat, cost and
            // ex.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat(" and DIM.FACCTSYSTEMID = {0} and DIM.FFINORGID={1} and DIM.FACCTPOLICYID={2} ",
                FilterCondition.AcntSystemId, FilterCondition.AcntOrgId, FilterCondition.AcntPolicyId);

            // Year and period are packed as year*100+period so that one integer comparison covers
            // ranges that cross a year. For example 10/11 to 11/2 gives 1011 to 1102, and period
            // 12 of year 10 (1012) falls inside. This works only while periods stay below 100.
            stringBuilder.AppendFormat(" and ACCTG.FYEAR*100+ACCTG.FPERIOD>={0} and ACCTG.FYEAR*100+ACCTG.FPERIOD<={1}",
                FilterCondition.StartYear * 100 + FilterCondition.StartPeriod, FilterCondition.EndYear * 100 + FilterCondition.EndPeriod);


            // Each bound is added only when its number is not blank. Bounds compare code strings
            // inclusively, so they follow text order, not numeric order.
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartCostCenter.Number))
            {
                stringBuilder.AppendFormat(" and cc02.FNumber>='{0}' ",
                    EscapeSqlValue(FilterCondition.StartCostCenter.Number));
            }

            if (!string.IsNullOrWhiteSpace(FilterCondition.EndCostCenter.Number))
            {
                stringBuilder.AppendFormat(" and cc02.FNumber<='{0}' ",
                    EscapeSqlValue(FilterCondition.EndCostCenter.Number));
            }

            if (!string.IsNullOrWhiteSpace(FilterCondition.StartBillNo))
            {
                stringBuilder.AppendFormat(" and t2_Dim.FProductNo>='{0}' ",
                    EscapeSqlValue(FilterCondition.StartBillNo));
            }

            if (!string.IsNullOrWhiteSpace(FilterCondition.EndBillNo))
            {
                stringBuilder.AppendFormat(" and t2_Dim.FProductNo<='{0}' ",
                    EscapeSqlValue(FilterCondition.EndBillNo));
            }

            if (!string.IsNullOrWhiteSpace(FilterCondition.StartProduct.Number))
            {
                stringBuilder.AppendFormat(" and mat.FNumber>='{0}' ",
                    EscapeSqlValue(FilterCondition.StartProduct.Number));
            }

            if (!string.IsNullOrWhiteSpace(FilterCondition.EndProduct.Number))
            {
                stringBuilder.AppendFormat(" and mat.FNumber<='{0}' ",
                    EscapeSqlValue(FilterCondition.EndProduct.Number));
            }

            //成本项目
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartCostItem.Number))
            {
                stringBuilder.AppendFormat(" and cost.FNumber>='{0}' ",
                    EscapeSqlValue(FilterCondition.StartCostItem.Number));
            }

            if (!string.IsNullOrWhiteSpace(FilterCondition.EndCostItem.Number))
            {
                stringBuilder.AppendFormat(" and cost.FNumber<='{0}' ",
                    EscapeSqlValue(FilterCondition.EndCostItem.Number));
            }

            //费用项目
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartExpenseItem.Number) && FilterCondition.IsShowDetailExpense)
            {
                stringBuilder.AppendFormat(" and ex.FNumber>='{0}' ",
                    EscapeSqlValue(FilterCondition.StartExpenseItem.Number));
            }

            if (!string.IsNullOrWhiteSpace(FilterCondition.EndExpenseItem.Number) && FilterCondition.IsShowDetailExpense)
            {
                stringBuilder.AppendFormat(" and ex.FNumber<='{0}' ",
                    EscapeSqlValue(FilterCondition.EndExpenseItem.Number));
            }

            if (!string.IsNullOrWhiteSpace(FilterCondition.ProOrderTypeStr))
            {
                // Inserted without further escaping because ConvertCustomFilterToCondition already
                // quoted and escaped each item.
                stringBuilder.AppendFormat(" and t2_Dim.FPROORDERTYPE in ({0}) ",
                       FilterCondition.ProOrderTypeStr);
            }

            // Set only from a drill-down's parent row; zero or a negative value adds no product
            // dimension filter.
            if (FilterCondition.ProductDimeId > 0)
            {
                stringBuilder.AppendFormat(" and t2_Dim.FProductDimeId ={0} ",
                       FilterCondition.ProductDimeId);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// 创建报表的列（单据明细）
        /// </summary>
        /// <returns></returns>
        protected virtual ReportHeader CreateHeaderByDetail()
        {
            // Returns an empty header; derived reports override this and the other Create methods
            // with their real columns.
            var header = new ReportHeader();

            return header;
        }

        /// <summary>
        ///  创建报表的列（按成本中心）
        /// </summary>
        /// <returns></returns>
        protected virtual ReportHeader CreateHeaderByCostCenterGroup()
        {
            var header = new ReportHeader();

            return header;
        }

        /// <summary>
        /// 创建报表的列（按源单类型）
        /// </summary>
        /// <returns></returns>
        protected virtual ReportHeader CreateHeaderBySrcBillGroup()
        {
            var header = new ReportHeader();

            return header;
        }

        /// <summary>
        ///  创建报表的列（按生产订单号排序）
        /// </summary>
        /// <returns></returns>
        protected virtual ReportHeader CreateHeaderByProOrderGroup()
        {
            var header = new ReportHeader();

            return header;
        }

        /// <summary>
        /// 创建报表的列（按产品分类）
        /// </summary>
        /// <returns></returns>
        protected virtual ReportHeader CreateHeaderByCategoryGroup()
        {
            var header = new ReportHeader();

            return header;
        }

        /// <summary>
        /// Derived reports call SetColomnIndexByKey here, once per column, in display order.
        /// </summary>
        protected virtual void SetColumnIndex(IRptParams filter)
        {
        }

        /// <summary>
        /// Gives the first column whose Key matches the next index. A null list or an unknown key
        /// leaves the counter unchanged, so later columns are not shifted; a matched key always
        /// takes a new number, even if it was numbered before.
        /// </summary>
        public void SetColomnIndexByKey(List<ColumnField> fieldList, string key)
        {
            if (fieldList == null)
            {
                return;
            }

            ColumnField column = null;
            List<ColumnField> fieldName = fieldList.Where(p => p.Key == key).ToList();
            if (fieldName == null || fieldName.Count == 0)
            {
                return;
            }

            column = fieldName.FirstOrDefault();
            column.ColIndex = _curSetIndex++;

        }
        /// <summary>
        /// Copies accounting system, organization, policy, currency, year and period, both value
        /// and _Id forms, from the parent report's custom filter into this report's filter. The
        /// later reads of Year and Period therefore see the parent's values.
        /// </summary>
        private void GetParentFilterParameter(IRptParams filter, DynamicObject dynamicObject)
        {
            if (!filter.CustomParams.ContainsKey("ParentReportCurrentRow"))
            {
                return;
            }
            // A current row that is not a non-empty dictionary ends the copy without changing
            // anything.
            var parentReportCurrentRow = filter.CustomParams["ParentReportCurrentRow"] as Dictionary<string, object>;

            if (parentReportCurrentRow == null || parentReportCurrentRow.Count == 0)
            {
                return;
            }
            // Assumes ParentReportFilter holds a FilterParameter whenever a current row is
            // present; the cast throws otherwise.
            DynamicObject parentFilterParameter = ((FilterParameter)filter.CustomParams["ParentReportFilter"]).CustomFilter;

            dynamicObject["ACCTGSYSTEMID"] = parentFilterParameter["ACCTGSYSTEMID"];
            dynamicObject["ACCTGORGID"] = parentFilterParameter["ACCTGORGID"];
            dynamicObject["ACCTPOLICYID"] = parentFilterParameter["ACCTPOLICYID"];
            dynamicObject["ACCTGSYSTEMID_Id"] = parentFilterParameter["ACCTGSYSTEMID_Id"];
            dynamicObject["ACCTGORGID_Id"] = parentFilterParameter["ACCTGORGID_Id"];
            dynamicObject["ACCTPOLICYID_Id"] = parentFilterParameter["ACCTPOLICYID_Id"];

            dynamicObject["CurrencyID"] = parentFilterParameter["CurrencyID"];
            dynamicObject["CurrencyID_Id"] = parentFilterParameter["CurrencyID_Id"];

            dynamicObject["Year"] = parentFilterParameter["Year"];
            dynamicObject["Period"] = parentFilterParameter["Period"];
        }

        /// <summary>
        /// 获取父报表当前行的产品维度、核算范围和期间信息
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="filterCondition"></param>
        private void GetParentFilterSpecialConditon(IRptParams filter, ExpenseAllocResultConditon filterCondition)
        {
            if (!filter.CustomParams.ContainsKey("ParentReportCurrentRow"))
            {
                return;
            }
            var parentReportCurrentRow = filter.CustomParams["ParentReportCurrentRow"] as Dictionary<string, object>;

            if (parentReportCurrentRow == null || parentReportCurrentRow.Count == 0)
            {
                return;
            }
            // These keys must be present in the parent row, or the dictionary lookup throws.
            filterCondition.ProductDimeId = Convert.ToInt64(parentReportCurrentRow["FProductDimeId"]);
            
            filterCondition.AcntSystemId = Convert.ToInt64(parentReportCurrentRow["FAcctgSysId"]);
            filterCondition.AcntOrgId = Convert.ToInt64(parentReportCurrentRow["FAcctgOrgId"]);
            filterCondition.AcntPolicyId = Convert.ToInt64(parentReportCurrentRow["FAcctPolicyId"]);

            // Split packed year*100+period; for example 1003 gives year 10 and period 3.
            var yearPeriodSeq = Convert.ToInt32(parentReportCurrentRow["FYearPeriodSeq"]);
            filterCondition.SelectYear = yearPeriodSeq / 100;
            filterCondition.SelectPeriod = yearPeriodSeq % 100;
            // Start and end are set to the same period, so a drill-down always reports exactly the
            // parent row's period, whatever range the filter held.
            filterCondition.StartYear = filterCondition.SelectYear;
            filterCondition.StartPeriod = filterCondition.SelectPeriod;
            filterCondition.EndYear = filterCondition.SelectYear;
            filterCondition.EndPeriod = filterCondition.SelectPeriod;
        }

        #endregion
    }
}
