/*
 * Builds an input-output quantity report for production, outsourcing and purchase orders over one
 * accounting period, setting opening work in progress, current input, completions by stock state
 * and counted closing work in progress side by side. BuilderReportSqlAndTempTable first turns the
 * filter form into FilterCondition and two flags. It then fills a raw temp table from completion
 * bills, opening WIP, current input and period-end WIP, and patches missing dimensions with a
 * batch of UPDATE and MERGE statements. Next it groups the rows per order line into an inner table
 * and derives closing and difference quantities. Finally it copies the rows, with a sequence
 * column, into the report table. FilterCondition, IsCurrentPeriod and IsShowFBillType are instance
 * state written during filter conversion and read by every SQL builder afterwards, so conversion
 * must come before any query is built.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.CB.BusinessEntity.Enums;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Report;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Contracts;
using IxbeNo.FIN.CB.App.Core;
using Kingdee.BOS.Core.CommonFilter;
using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
#endregion

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 投入产出报表
    /// </summary>
    [Description("投入产出报表实现")]
    public class PutInOutPutRpt : CBReportBaseService
    {
        /// <summary>
        /// 描述：是否需要更新Bom批号，辅助属性
        /// </summary>
        private const string KEY_FNeedUpdateBomLotAid = "FNeedUpdateBomLotAid";

        #region 属性
        /// <summary>
        /// 过滤条件
        /// </summary>
        private CommonBillRptCondition FilterCondition { get; set; }
        /// <summary>
        /// 是否获取当期数据
        /// </summary>
        public bool IsCurrentPeriod { get; set; }

        /// <summary>
        /// 是否显示单据类型
        /// </summary>
        protected bool IsShowFBillType; 
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public PutInOutPutRpt()
        {
            // Both defaults are replaced in ConvertCustomFilterToCondition before any SQL is
            // assembled.
            this.FilterCondition = new CommonBillRptCondition();
            this.IsCurrentPeriod = false;
        }
        /// <summary>
        /// 初始化多核算报表参数
        /// </summary>
        protected override void InitCBParams()
        {
            // Tells the base report that this report has no currency dimension and is selected by
            // period, which matches the Year and Period filter fields read during conversion.
            this.HaveCurrency = false;
            this.HavePeriod = true;
        }

        /// <summary>
        /// 生成报表数据临时表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The base call runs first. The filter is converted next because every later step
            // reads FilterCondition, IsCurrentPeriod and IsShowFBillType, and those are only set
            // by the conversion.
            base.BuilderReportSqlAndTempTable(filter, tableName);
            this.ConvertCustomFilterToCondition(filter, this.FilterCondition);
            // Two scratch tables are used. tempTable receives raw rows from every source, and
            // innerTableName receives them grouped per order line before the final copy into
            // tableName; tableName belongs to the caller and is not dropped here.
            string tempTable = CommonFunction.GetTempTableName(this.Context);
            string innerTableName = CommonFunction.GetTempTableName(this.Context);
            try
            {
                // The step order is fixed. Create the raw table, fill and patch it, group it,
                // compute closing and difference quantities and drop empty rows, then number and
                // copy; each step reads columns that the step before it wrote.
                this.CreateBillTempTable(tempTable);
                this.InsertDataToTempTable(tempTable);
                this.TurnDataInToInnerTable(tempTable, innerTableName);
                this.BatchUpdateEndDataDeleteZeroData(innerTableName);
                this.TurnDataInToRptTable(innerTableName, tableName);
            }
            finally
            {
                // Both scratch tables are dropped in finally, so they are removed whether the
                // steps succeed or throw.
                CommonFunction.DropTempTable(this.Context, tempTable, true);
                CommonFunction.DropTempTable(this.Context, innerTableName, true);
            }
        }

        #region 重写过滤条件方法
        /// <summary>
        /// 通过自定义过滤条件返回执行存储过程参数
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public override void ConvertCustomFilterToCondition(IRptParams filter, AbstractFilterCondition condition)
        {
            // The as-cast would give null for a condition of another type. The only caller here
            // passes this.FilterCondition, which is a CommonBillRptCondition.
            CommonBillRptCondition filterCondition = condition as CommonBillRptCondition;
            base.ConvertCustomFilterToCondition(filter, filterCondition);
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            // Range bounds are wrapped in NumberNameId. Later filters test only their Number, and
            // an empty Number leaves that side of the range open.
            filterCondition.StartCostCenter = new NumberNameId(customFilter.GetValue<DynamicObject>("STARTCOSTCID"));
            filterCondition.EndCostCenter = new NumberNameId(customFilter.GetValue<DynamicObject>("ENDCOSTCID"));
            filterCondition.StartProduct = new NumberNameId(customFilter.GetValue<DynamicObject>("STARTMATERIALID"));

            filterCondition.EndProduct = new NumberNameId(customFilter.GetValue<DynamicObject>("ENDMATERIALID"));
            filterCondition.StartProOrderNo = customFilter.GetValue<string>("STARTPROORDERID");
            filterCondition.EndProOrderNo = customFilter.GetValue<string>("ENDPROORDERID");
            // Year and Period choose the single accounting period the whole report covers. Every
            // source query filters on them, either directly or through a date range derived from
            // them.
            filterCondition.SelectYear = customFilter.GetValue<int>("Year");
            filterCondition.SelectPeriod = customFilter.GetValue<int>("Period");
            int curYear = 0;
            int curPeriod = 0;
            CBAppCommFunction.GetSystemCurYearPeriod(this.Context, filterCondition.AcntSystemId, filterCondition.AcntOrgId, filterCondition.AcntPolicyId, out curYear, out curPeriod);
            // Periods are compared as year*100+period. For example, year 5 period 12 gives 512,
            // which is below the current year 6 period 1 (601), so IsCurrentPeriod is false and
            // GetInitInProQty reads the history tables. Because the test is >=, the current period
            // and any later one both count as current.
            this.IsCurrentPeriod = filterCondition.SelectYear * 100 + filterCondition.SelectPeriod >= curYear * 100 + curPeriod;
            // When the chosen columns include FBILLTYPEID, the current-input and end-WIP inserts
            // add a bill type column and join, and GetUpdateOtherInfos adds UpdateFBillTypeName.
            // Otherwise none of these happen.
            this.IsShowFBillType = filter.FilterParameter.ColumnInfo.Where(it => it.Key == "FBILLTYPEID").ToList().Count > 0;
            // The current year and period are kept on the condition so GetHSRelatedRptCondition
            // can pass them to the completion loader.
            filterCondition.CurYear = curYear;
            filterCondition.CurPeriod = curPeriod;
            string strProOrderType = customFilter.GetValue<string>("PROORDERTYPE");
            if (!string.IsNullOrWhiteSpace(strProOrderType))
            {
                // A comma list becomes a quoted SQL list. For example, SPO,REM becomes
                // 'SPO','REM', with any quote inside a value doubled by EscapeSqlValue. The result
                // is pasted into IN clauses by GetCustomerFilter and TurnDataInToInnerTable.
                string[] splitPor = strProOrderType.Split(new char[] { ',' });
                filterCondition.ProOrderTypeStr = string.Join(",", splitPor.Select(t => "'" + EscapeSqlValue(t) + "'"));
            }
            else
            {
                // With no order type chosen, all four types are included, so the IN filters never
                // receive an empty list.
                filterCondition.ProOrderTypeStr = "'SPO','REM','OUTSRC','PO'";
            }
            // The instance field is pointed at the condition that was just filled. When called
            // from BuilderReportSqlAndTempTable, that condition is the same object.
            this.FilterCondition = filterCondition;
        }
        #endregion

        #region ReportHeader
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // Each listed quantity column takes its displayed decimal places from FQTYDIGITS.
            // TurnDataInToInnerTable fills FQTYDIGITS with the largest precision of the row's base
            // unit.
            List<DecimalControlField> list = new List<DecimalControlField>();

            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FINITINPROQTY", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FCURPUTINQTY", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FSUMCURPUTINQTY", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FCURQUALIFIED", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FCURBAD", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FCURREJECT", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FENDINITINPROQTY", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FENDINITWIPQTY", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FDIFFWIPQTY", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FINITADJQTY", DecimalControlFieldName = "FQTYDIGITS" });
            // The list is stored on ReportProperty before the base class builds the header.
            this.ReportProperty.DecimalControlFieldList = list;
            return base.GetReportHeaders(filter);
        }
        #endregion

        #region GetSummaryColumnInfo
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Summary rows total the same ten quantity columns that carry decimal control; none of
            // the text columns appear in this list.
            List<SummaryField> lstSumField = new List<SummaryField>();
            lstSumField.Add(new SummaryField("FINITINPROQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            lstSumField.Add(new SummaryField("FCURPUTINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            lstSumField.Add(new SummaryField("FSUMCURPUTINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            lstSumField.Add(new SummaryField("FCURQUALIFIED", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            lstSumField.Add(new SummaryField("FCURBAD", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            lstSumField.Add(new SummaryField("FCURREJECT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            lstSumField.Add(new SummaryField("FENDINITINPROQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            lstSumField.Add(new SummaryField("FENDINITWIPQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            lstSumField.Add(new SummaryField("FDIFFWIPQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            lstSumField.Add(new SummaryField("FINITADJQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            return lstSumField;
        } 
        #endregion

        #region 获取数据插入临时表 InsertDataToTempTable
        /// <summary>
        /// 数据插入临时表
        /// </summary>
        /// <param name="tempTable"></param>
        private void InsertDataToTempTable(string tempTable)
        {
            // Statements from the three SQL builders are collected here and executed together in
            // one batch.
            List<string> sqlList = new List<string>();

            // Completion data is loaded first, outside the validity check. GetCompletionQty writes
            // straight into tempTable through AcctgBillData instead of returning SQL.
            this.GetCompletionQty(tempTable);
            // When FilterCondition is not valid, only completion rows reach the table and the
            // batch below gets an empty list.
            if (this.FilterCondition.IsValid())
            {

                // GetInitInProQty returns one statement, or two when activity costing is enabled,
                // hence AddRange.
                sqlList.AddRange(this.GetInitInProQty(tempTable));

                sqlList.Add(this.GetCurPeriodInPutQty(tempTable));

                // Period-end WIP rows are added last. They carry only FENDINITWIPQTY among the
                // quantity columns, with FCURPUTINQTY written as 0.
                sqlList.Add(this.GetCurPeriodWipQty(tempTable));

            }
            FINDBUtils.ExecuteBatchWithTime(this.Context, sqlList, 1);
            //统计信息
            CommonFunction.GetAnalyzeTableStat(this.Context, tempTable);
            // Dimension updates run after all inserts and after statistics are refreshed, because
            // several of them match rows of tempTable against other rows of the same table.
            this.GetUpdateOtherInfos(tempTable);
            FlexParameters flexParamsOwner = new FlexParameters("", 1);
            // The auxiliary property display text is filled last, from the FAidPropertyField id,
            // which GetUpdateOtherInfos may just have copied over from input rows. It lands in
            // FAUXPROPNAME.
            CommonFunction.GetAuxPropShowValueUseCache(this.Context, flexParamsOwner, tempTable, "FAidPropertyField", "FAUXPROPNAME");
        }
        #endregion

        #region 源数据插入内部临时表, 保证序列的唯一性 TurnDataInToInnerTable
        /// <summary>
        /// 源数据插入报表表
        /// </summary>
        /// <param name="innerTableName"></param>
        /// <param name="rptTableName"></param>
        private void TurnDataInToRptTable(string innerTableName, string rptTableName)
        {
            // Creates the report table by SELECT INTO from the grouped rows. It adds the column
            // produced by the base class KSQL_SEQ template over FSEQUENCEID.
            StringBuilder strSql = new StringBuilder(4 * 1024);
            strSql.AppendFormat("SELECT T0.*,{0} ", string.Format(KSQL_SEQ, "T0.FSEQUENCEID"));
            strSql.AppendFormat("INTO {0} FROM {1} T0 ", rptTableName, innerTableName);
            FINDBUtils.ExecuteWithTime(this.Context, strSql.ToString(), null);
        }

        /// <summary>
        /// 生产订单or 外协订单or 采购订单过滤条件
        /// </summary>
        /// <returns></returns>
        protected virtual string GetCustomerFilter(CommonBillRptCondition FilterCondition)
        {
            // Builds only a cost center number range on alias CC, read from the instance
            // FilterCondition; TurnDataInToInnerTable uses it with CC joined on FCOSTCENTERID.
            // Bounds compare as strings, so with start C10 and end C20 a number C3 is excluded
            // while C2 and C100 pass.
            StringBuilder filterSql = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.StartCostCenter.Number)
                || !string.IsNullOrWhiteSpace(this.FilterCondition.EndCostCenter.Number))
            {
                if (!string.IsNullOrWhiteSpace(this.FilterCondition.StartCostCenter.Number))
                {
                    filterSql.AppendFormat(" AND CC.FNUMBER >='{0}'",
                      EscapeSqlValue(this.FilterCondition.StartCostCenter.Number));
                }
                if (!string.IsNullOrWhiteSpace(this.FilterCondition.EndCostCenter.Number))
                {
                    filterSql.AppendFormat(" AND CC.FNUMBER <='{0}'",
                      EscapeSqlValue(this.FilterCondition.EndCostCenter.Number));
                }
            }
            return filterSql.ToString();
        }

        /// <summary>
        /// 生产订单外协更新归集对象
        ///单据类型带出归集对象及生产类型 处理委外订单单头
        /// </summary>
        /// <param name="tempTable"></param>
        /// <returns></returns>
        private string UpdateCostCenterForSrcInsertData(string tempTable)
        {
            StringBuilder strSql = new StringBuilder();
            // For OUTSRC rows still holding cost center 0, copies the cost center from another
            // OUTSRC row with the same order entry id, order number, sequence and product that
            // already has one. For example, a completion row for entry 501 with center 0 next to
            // an input row for entry 501 with center 12 ends with 12. Rows without such a sibling
            // keep 0.
            strSql.AppendFormat(" merge into {0} T0 using(", tempTable);
            strSql.AppendFormat(" select distinct t1.FPROORDERNO,t1.FPROORDERSEQ,t1.FPRODUCTID,t1.FPROORDERTYPE,t1.FPROORDERENTRYID,t1.FCOSTCENTERID from {0} t1", tempTable);
            strSql.AppendFormat(" where t1.FPROORDERTYPE='{0}' and t1.FCOSTCENTERID>0) T2 on T2.FPROORDERENTRYID=T0.FPROORDERENTRYID and T2.FPROORDERTYPE=T0.FPROORDERTYPE", ProOrderType.OUTSRC);
            strSql.AppendFormat(" and T2.FPROORDERNO=T0.FPROORDERNO and T2.FPROORDERSEQ = T0.FPROORDERSEQ and T2.FPRODUCTID = T0.FPRODUCTID");
            strSql.AppendFormat(" when matched then update set T0.FCOSTCENTERID=T2.FCOSTCENTERID where T0.FCOSTCENTERID=0");
            return strSql.ToString();
        }

        /// <summary>
        /// 源数据插入内部临时表, 保证序列的唯一性
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="innerTableName"></param>
        private void TurnDataInToInnerTable(string tempTable, string innerTableName)
        {
            StringBuilder strSql = new StringBuilder(4 * 1024);
            // Null specifications are set to a single space before grouping, in place in the raw
            // table.
            strSql.AppendFormat("update {0} set {1}=' ' where {1} is null  ", tempTable, Seed.KEY_FSPECIFICATION);
            FINDBUtils.ExecuteWithTime(this.Context, strSql.ToString(), null);
            strSql.Clear();
            // FSEQUENCEID numbers the grouped rows from 1 upward, ordered by order number then
            // sequence. It is the key TurnDataInToRptTable builds the report sequence from.
            strSql.AppendFormat("SELECT ROW_NUMBER() OVER(ORDER BY {0} ) FSEQUENCEID , ", this.GetOrderByFields());
            // Grouping is per order type, order number, sequence, product number, cost center
            // number and cost center name. Every other text column is collapsed with MAX or MIN,
            // so an order line whose rows differ in owner or BOM shows a single value.
            strSql.AppendFormat("MAX(T0.{0}) AS {0},MIN(T0.{1}) AS {1},", Seed.KEY_FOWNERNAME, Seed.KEY_FPRODUCTTYPE);
            strSql.AppendFormat("T0.{0} AS {0},T0.{1} AS {1},", Seed.KEY_FPROORDERTYPE, Seed.KEY_FPROORDERNO);
            strSql.AppendFormat("T0.{0} AS {0},ISNULL(CC.FNUMBER,' ') AS {1},", Seed.KEY_FPROORDERSEQ, Seed.KEY_FCOSTCENTERNUMBER);
            strSql.AppendFormat("CCL.FNAME AS {0},T0.{1} AS {1},", Seed.KEY_FCOSTCENTERNAME, Seed.KEY_FPRODUCTNUMBER);
            strSql.AppendFormat("MAX(T0.{0}) AS {0},MAX(isnull(T0.{1} ,' ')) AS {1},", Seed.KEY_FPRODUCTNAME, Seed.KEY_FSPECIFICATION); //物料名称
            strSql.AppendFormat("MAX(T0.{0}) AS {0},MAX(T0.{1}) AS {1},", Seed.KEY_FBOMNUMBER, Seed.KEY_FLOTNUMBER);
            strSql.AppendFormat("MAX(T0.{0}) AS {0}, MAX(T0.{1}) AS {1},MAX(isnull(UNITL.FNAME,' ')) AS {2},", Seed.KEY_FAUXPROPNAME, Seed.KEY_FMTONO, Seed.KEY_FBASEUNITNAME);
            // Opening WIP, current input and opening adjustment are plain sums. Each source row
            // fills only its own column and leaves the others at their default 0.
            strSql.AppendFormat("SUM(T0.{0}) AS {0},SUM(T0.{1}) AS {1},", Seed.KEY_FINITINPROQTY, Seed.KEY_FCURPUTINQTY);
            strSql.AppendFormat("SUM(T0.{0}) AS {0},", Seed.KEY_FINITADJQTY);
            // FQtyField is split by the stock state reached through stock status and status type.
            // For example, rows of 10 qualified and 3 bad give FCURQUALIFIED 10, FCURBAD 3 and
            // FSUMCURPUTINQTY 13. Rows whose status has no matching state give a null state, fall
            // to ELSE 0, and add nothing.
            strSql.AppendFormat("SUM(CASE T2.FSTOCKSTATE WHEN '{0}' THEN {1} WHEN '{2}' THEN {1} WHEN '{3}' THEN {1} ELSE 0 END) AS {4},",
                                ((int)StockState.Qualified).ToString(), Seed.KEY_FQtyField, ((int)StockState.Bad).ToString(),
                                ((int)StockState.Reject).ToString(), Seed.KEY_FSUMCURPUTINQTY);
            strSql.AppendFormat("SUM(CASE T2.FSTOCKSTATE WHEN '{0}' THEN {1} ELSE 0 END ) AS {2},",
                                 ((int)StockState.Qualified).ToString(), Seed.KEY_FQtyField, Seed.KEY_FCURQUALIFIED);
            strSql.AppendFormat("SUM(CASE T2.FSTOCKSTATE WHEN '{0}' THEN {1} ELSE 0 END ) AS {2},",
                                ((int)StockState.Bad).ToString(), Seed.KEY_FQtyField, Seed.KEY_FCURBAD);
            strSql.AppendFormat("SUM(CASE T2.FSTOCKSTATE WHEN '{0}' THEN {1} ELSE 0 END ) AS {2},",
                                ((int)StockState.Reject).ToString(), Seed.KEY_FQtyField, Seed.KEY_FCURREJECT);
            // FENDINITINPROQTY is written as a zero of the quantity column's type only to create
            // the column. BatchUpdateEndDataDeleteZeroData fills it afterwards.
            strSql.AppendFormat("SUM(T0.FINITINPROQTY)-SUM(T0.FINITINPROQTY) AS {0},MAX(UNIT.FPRECISION) AS FQTYDIGITS,",
                Seed.KEY_FENDINITINPROQTY);
            // FDIFFWIPQTY starts as an explicitly typed decimal(28,10) zero, so SELECT INTO
            // creates a decimal column that can hold the difference computed later.
            strSql.AppendFormat("SUM(T0.{0}) AS {0},convert(decimal(28,10),0) AS {1} ", Seed.KEY_FENDINITWIPQTY, Seed.KEY_FDIFFWIPQTY);
            // From here on FBILLTYPEID holds the localized bill type name, or a space, rather than
            // the id stored in the raw table.
            strSql.AppendLine(" ,MAX(ISNULL(BTYPE_L.FNAME,' ')) AS FBILLTYPEID ");
            strSql.AppendFormat("INTO {0} FROM {1} T0 ", innerTableName, tempTable);
            // Stock status, its type and the state of that type are left joins, so rows without a
            // status stay in the result and only their state-based sums count 0.
            strSql.AppendFormat("LEFT JOIN {0} T1 ON T0.{1}=T1.FSTOCKSTATUSID ", Seed.KEY_T_BD_STOCKSTATUS, Seed.KEY_FSTOCKSTATUSFIELD);
            strSql.AppendFormat("LEFT JOIN {0} T2 ON T1.FTYPE=T2.FSTOCKSTATETYPE ", Seed.KEY_T_HS_StockStateType);
            // The unit join is inner. Raw rows whose FBASEUNITID matches no unit record are
            // dropped from the report entirely.
            strSql.AppendFormat("INNER JOIN {0} UNIT ON UNIT.FUNITID=T0.{1} ", Seed.KEY_T_BD_UNIT, Seed.KEY_FBASEUNITID);
            strSql.AppendFormat("LEFT JOIN {0} UNITL ON UNITL.FUNITID=T0.{1} ", Seed.KEY_T_BD_UNIT_L, Seed.KEY_FBASEUNITID);
            strSql.AppendFormat("AND UNITL.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            // Cost center number and name come from the cost center tables in the user's locale. A
            // row with no cost center groups under a null number and shows a single space.
            strSql.AppendFormat("LEFT JOIN {0} CC ON CC.FCOSTCENTERID=T0.{1} ", "T_CB_COSTCENTER", Seed.KEY_FCOSTCENTERID);
            strSql.AppendFormat("LEFT JOIN {0} CCL ON CCL.FCOSTCENTERID=CC.{1} ", "T_CB_COSTCENTER_L", Seed.KEY_FCOSTCENTERID);
            strSql.AppendFormat("AND CCL.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            strSql.AppendFormat("LEFT JOIN {0} BTYPE_L ON BTYPE_L.FBILLTYPEID=T0.FBILLTYPEID ", Seed.KEY_T_BAS_BILLTYPE_L);
            strSql.AppendFormat("AND BTYPE_L.FLOCALEID={0} ", this.Context.UserLocale.LCID);

            strSql.AppendFormat(@"　WHERE 1=1 ");
            //单据类型
            strSql.AppendFormat("AND T0.{0} in ({1}) ", Seed.KEY_FPROORDERTYPE, this.FilterCondition.ProOrderTypeStr);
            // Only rows whose order type is in ProOrderTypeStr pass, so rows whose type stayed at
            // the default space after the dimension updates are left out; the cost center range is
            // then appended.
            string customerFilter = this.GetCustomerFilter(this.FilterCondition);
            strSql.AppendFormat(customerFilter);
            // The GROUP BY keys must match the non-aggregated columns selected above, including
            // CC.FNUMBER and CCL.FNAME used for the cost center number and name.
            strSql.Append("GROUP BY ");
            strSql.AppendFormat("{0},{1},", Seed.KEY_FPROORDERTYPE, Seed.KEY_FPROORDERNO);
            strSql.AppendFormat("{0},{1},", Seed.KEY_FPROORDERSEQ, Seed.KEY_FPRODUCTNUMBER);
            strSql.AppendFormat("CC.FNUMBER,CCL.FNAME ");
            FINDBUtils.ExecuteWithTime(this.Context, strSql.ToString(), null);
            // Statistics are refreshed on the new table before BatchUpdateEndDataDeleteZeroData
            // updates and deletes against it.
            CommonFunction.GetAnalyzeTableStat(this.Context, innerTableName);
        }

        private string GetOrderByFields()
        {
            // Orders by order number first and sequence second. This ordering drives the
            // ROW_NUMBER that becomes FSEQUENCEID.
            return string.Format("{0},{1}", Seed.KEY_FPROORDERNO, Seed.KEY_FPROORDERSEQ);
        }
        #endregion

        #region 准备临时表 CreateBillTempTable
        /// <summary>
        /// 建立单据临时表
        /// </summary>
        private void CreateBillTempTable(string tempTable)
        {
            // 准备临时表      
            StringBuilder strSql = new StringBuilder(4 * 1024);
            // The full field map is used here, so the raw table has the BOM, lot, auxiliary
            // property and MTO columns. The completion loader receives the reduced map without
            // them.
            Dictionary<string, KeyAlaises> dataFields = this.GetDataFieldByCfg(true);
            List<KeyAlaises> keyAlaisesList = dataFields.Select(o => o.Value).ToList();
            List<string> columns = new List<string>();
            foreach (KeyAlaises keyAlaises in keyAlaisesList)
            {
                // Each KeyAlais contributes its Create fragment, one column definition, and the
                // fragments are joined by commas into one CREATE TABLE.
                columns.AddRange(keyAlaises.Select(o => o.Create));
            }
            strSql.AppendFormat("CREATE TABLE {0}", tempTable);
            strSql.AppendLine(" (");
            strSql.AppendLine(string.Join(",", columns));
            strSql.AppendLine(")");
            DBUtils.Execute(this.Context, strSql.ToString());
        }

        /// <summary>
        /// Describes the raw table as groups keyed by a source field name. Each KeyAlais holds a
        /// source field, the temp table column it maps to, and that column's DDL.
        /// CreateBillTempTable uses every group's DDL, and GetCompletionQty passes the same map,
        /// built with getBomLotAidFields false, to AcctgBillData.
        /// </summary>
        private Dictionary<string, KeyAlaises> GetDataFieldByCfg(bool getBomLotAidFields = true)
        {
            Dictionary<string, KeyAlaises> keyValues = new Dictionary<string, KeyAlaises>();
            //货主名称/货主编码
            KeyAlaises keyAlaise = new KeyAlaises();
            // The owner id and the owner name are two columns in one group. The name is the one
            // that UpdateOwnerBomLotAidProId may overwrite.
            keyAlaise.Add(new KeyAlais("FCargoOwnerId", "FCargoOwnerId", string.Format(" {0} int not null default 0", "FCargoOwnerId")));
            keyAlaise.Add(new KeyAlais("FNAME", "FOWNERNAME", string.Format(" {0} nvarchar(255) null default ''", "FOWNERNAME")));
            keyValues.AddWithoutExists("FCargoOwnerId", keyAlaise);
            //分录ID类型
            keyAlaise = new KeyAlaises();
            keyAlaise.Add(new KeyAlais("FEntryIdKey", "FEntryIdKey", string.Format(" {0} int not null default 0", "FEntryIdKey")));
            keyValues.AddWithoutExists("FEntryIdKey", keyAlaise);
            //计划订单号
            keyAlaise = new KeyAlaises();
            // The order number lands in FPROORDERNO and its sequence in FPROORDERSEQ. Together
            // they are the order line key used by grouping, sorting and most dimension updates.
            keyAlaise.Add(new KeyAlais("FOrderNumber", "FPROORDERNO", string.Format(" {0} nvarchar(255) null default ''", Seed.KEY_FPROORDERNO)));
            keyValues.AddWithoutExists("FOrderNumber", keyAlaise);
            //序号
            keyAlaise = new KeyAlaises();
            keyAlaise.Add(new KeyAlais("FOrderNumberSeq", "FPROORDERSEQ", string.Format(" {0} int not null default 0", Seed.KEY_FPROORDERSEQ)));
            keyValues.AddWithoutExists("FOrderNumberSeq", keyAlaise);
            //物料编码/名称/规格
            keyAlaise = new KeyAlaises();
            // One material group maps four columns: product id, name, number and specification.
            // The grouping in TurnDataInToInnerTable keys on the number and aggregates the name
            // and specification.
            keyAlaise.Add(new KeyAlais("FMaterialField", "FPRODUCTID", string.Format(" {0} int not null default 0", Seed.KEY_FPRODUCTID)));
            keyAlaise.Add(new KeyAlais("FNAME", "FPRODUCTNAME", string.Format(" {0} nvarchar(255) null default ''", Seed.KEY_FPRODUCTNAME)));
            keyAlaise.Add(new KeyAlais("FNUMBER", "FPRODUCTNUMBER", string.Format(" {0} nvarchar(255) null default ''", Seed.KEY_FPRODUCTNUMBER)));
            keyAlaise.Add(new KeyAlais("FSPECIFICATION", "FSPECIFICATION", string.Format(" {0} nvarchar(510) null default ''", Seed.KEY_FSPECIFICATION)));
            keyValues.AddWithoutExists("FMaterialField", keyAlaise);

            // When false, the BOM, lot, auxiliary property and MTO groups are left out. Their
            // columns still exist in the raw table and can later be filled for flagged rows by
            // UpdateOwnerBomLotAidProId.
            if (getBomLotAidFields)
            {
                //BOM版本编号
                keyAlaise = new KeyAlaises();
                keyAlaise.Add(new KeyAlais("FNUMBER", "FBOMNUMBER", string.Format(" {0} nvarchar(510) null ", Seed.KEY_FBOMNUMBER)));
                keyValues.AddWithoutExists("FBOMNumberField", keyAlaise);
                //批号编号
                keyAlaise = new KeyAlaises();
                keyAlaise.Add(new KeyAlais("FNUMBER", "FLOTNUMBER", string.Format(" {0} nvarchar(510) null ", Seed.KEY_FLOTNUMBER)));
                keyValues.AddWithoutExists("FBatchField", keyAlaise);
                //辅助属性
                keyAlaise = new KeyAlaises();
                keyAlaise.Add(new KeyAlais("FAidPropertyField", "FAidPropertyField", string.Format(" {0} int not null default 0", "FAidPropertyField")));
                keyAlaise.Add(new KeyAlais("FNAME", "FAUXPROPNAME", string.Format(" {0} nvarchar(255) null default ' '", Seed.KEY_FAUXPROPNAME)));
                keyValues.AddWithoutExists("FAidPropertyField", keyAlaise);
                //计划跟踪号
                keyAlaise = new KeyAlaises();
                keyAlaise.Add(new KeyAlais("FNUMBER", "FMTONO", string.Format(" {0} nvarchar(255) null ", Seed.KEY_FMTONO)));
                keyValues.AddWithoutExists("FPlanTrackField", keyAlaise);
            }

            //基本单位
            keyAlaise = new KeyAlaises();
            keyAlaise.Add(new KeyAlais("FBASICUNITFIELD", "FBASEUNITID", string.Format(" {0} int not null default 0", Seed.KEY_FBASEUNITID)));
            keyValues.AddWithoutExists("FBASICUNITFIELD", keyAlaise);
            //主数量字段
            keyAlaise = new KeyAlaises();
            // FQtyField holds the quantity that TurnDataInToInnerTable splits by stock state. None
            // of the three SQL inserts write it, so their rows keep 0 there.
            keyAlaise.Add(new KeyAlais("FQtyField", "FQtyField", string.Format(" {0} decimal(28,10) not null default 0", Seed.KEY_FQtyField)));
            keyValues.AddWithoutExists("FQtyField", keyAlaise);
            //处理后的部门ID和库存状态id
            keyAlaise = new KeyAlaises();
            // Department and stock status ids are stored as plain ints. The department is used by
            // the cost-center-by-department update, and the stock status by the state split.
            keyAlaise.Add(new KeyAlais("FDEPTFIELD", "FDEPTFIELD", string.Format(" {0} int not null default 0", Seed.KEY_FDEPTFIELD)));
            keyValues.AddWithoutExists("FDEPTFIELD", keyAlaise);
            keyAlaise = new KeyAlaises();
            keyAlaise.Add(new KeyAlais("FSTOCKSTATUSFIELD", "FSTOCKSTATUSFIELD", string.Format(" {0} int not null default 0", Seed.KEY_FSTOCKSTATUSFIELD)));
            keyValues.AddWithoutExists("FSTOCKSTATUSFIELD", keyAlaise);

            //源单类型
            keyAlaise = new KeyAlaises();
            keyAlaise.Add(new KeyAlais("FBillFromId", "FBillFromId", string.Format(" {0} varchar(255) not null default ''", "FBillFromId")));
            keyValues.AddWithoutExists("FBillFromId", keyAlaise);

            keyAlaise = new KeyAlaises();
            // Product type defaults to '1' for rows whose source gives none.
            keyAlaise.Add(new KeyAlais("FPRODUCTTYPE", "FPRODUCTTYPE", string.Format(" {0} char(1) not null default '1'", "FPRODUCTTYPE")));
            keyValues.AddWithoutExists("FPRODUCTTYPE", keyAlaise);

            keyAlaise = new KeyAlaises();
            // Order type defaults to a single space. GetUpdateOtherInfos targets exactly those
            // rows to derive a type, and rows still at the space are excluded when grouping.
            keyAlaise.Add(new KeyAlais("FPROORDERTYPE", "FPROORDERTYPE", string.Format(" {0} varchar(255) not null default ' '", "FPROORDERTYPE")));
            keyValues.AddWithoutExists("FPROORDERTYPE", keyAlaise);
            keyAlaise = new KeyAlaises();
            // Cost center defaults to 0. Both the department-based update and
            // UpdateCostCenterForSrcInsertData only touch rows that still have 0.
            keyAlaise.Add(new KeyAlais("FCOSTCENTERID", "FCOSTCENTERID", string.Format(" {0} int not null default 0", "FCOSTCENTERID")));
            keyValues.AddWithoutExists("FCOSTCENTERID", keyAlaise);
            keyAlaise = new KeyAlaises();
            keyAlaise.Add(new KeyAlais("FINITADJQTY", "FINITADJQTY", string.Format(" {0} decimal(28,10) not null default 0", Seed.KEY_FINITADJQTY)));
            keyValues.AddWithoutExists("FINITADJQTY", keyAlaise);
            keyAlaise = new KeyAlaises();
            keyAlaise.Add(new KeyAlais("FINITINPROQTY", "FINITINPROQTY", string.Format(" {0} decimal(28,10) not null default 0", Seed.KEY_FINITINPROQTY)));
            keyValues.AddWithoutExists("FINITINPROQTY", keyAlaise);
            keyAlaise = new KeyAlaises();
            keyAlaise.Add(new KeyAlais("FCURPUTINQTY", "FCURPUTINQTY", string.Format(" {0} decimal(28,10) not null default 0", Seed.KEY_FCURPUTINQTY)));
            keyValues.AddWithoutExists("FCURPUTINQTY", keyAlaise);
            keyAlaise = new KeyAlaises();
            keyAlaise.Add(new KeyAlais("FENDINITWIPQTY", "FENDINITWIPQTY", string.Format(" {0} decimal(28,10) not null default 0", Seed.KEY_FENDINITWIPQTY)));
            keyValues.AddWithoutExists("FENDINITWIPQTY", keyAlaise);
            //订单分录
            keyAlaise = new KeyAlaises();
            keyAlaise.Add(new KeyAlais("FPROORDERENTRYID", "FPROORDERENTRYID", string.Format(" {0} int not null default 0", Seed.KEY_FPROORDERENTRYID)));
            keyValues.AddWithoutExists("FPROORDERENTRYID", keyAlaise);

            keyAlaise = new KeyAlaises();
            // The flag defaults to 1, meaning the row should receive owner, BOM, lot and auxiliary
            // values. Only current-input rows insert 0 explicitly and act as the source.
            keyAlaise.Add(new KeyAlais(KEY_FNeedUpdateBomLotAid, KEY_FNeedUpdateBomLotAid, string.Format(" {0} int not null default 1", KEY_FNeedUpdateBomLotAid)));
            keyValues.AddWithoutExists(KEY_FNeedUpdateBomLotAid, keyAlaise);

            keyAlaise = new KeyAlaises();
            keyAlaise.Add(new KeyAlais("FSupplierField", "FSupplierField", string.Format(" {0} int null ", "FSupplierField")));
            keyValues.AddWithoutExists("FSupplierField", keyAlaise);
            //单据类型
            keyAlaise = new KeyAlaises();
            // The bill type defaults to a single space, which is the value UpdateFBillTypeName
            // looks for when filling it.
            keyAlaise.Add(new KeyAlais("FBILLTYPEID", "FBILLTYPEID", string.Format(" {0} varchar(36) not null default ' '", "FBILLTYPEID")));
            keyValues.AddWithoutExists("FBILLTYPEID", keyAlaise);

            return keyValues;
        }
        #endregion

        #region 组织临时表数据
        /// <summary>
        /// 组织     月初在制品明细数据
        /// </summary>
        /// <param name="tempTable"></param>
        /// <returns></returns>
        private List<string> GetInitInProQty(string tempTable)
        {
            // Produces the opening work-in-progress inserts from cost calculation results marked
            // as initial for the selected period. It returns a list because activity costing
            // splits the work into two statements.
            List<string> sqlList = new List<string>();
            StringBuilder strSql = new StringBuilder(4 * 1024);
            //表名称全部替换
            string proorderInfo = "T_CB_PROORDERINFO";
            string costExpense = "T_CB_CostCalExpense";
            // A past period reads the history copies of the order info and cost expense tables;
            // the current or a later period reads the live ones.
            if (!this.IsCurrentPeriod)
            {
                proorderInfo = "T_CB_PROORDERINFO_H";
                costExpense = "T_CB_CostCalExpense_H";
            }
            proorderInfo = this.GetSplitTable(proorderInfo, false);
            costExpense = this.GetSplitTable(costExpense, false);
            //是否启用作业成本核算
            bool isEnableActCost = ServiceFactory.GetService<IStartEnableCB>(Context).CheckEnableActivityCost(Context, FilterCondition.AcntSystemId, FilterCondition.AcntOrgId, FilterCondition.AcntPolicyId);
            // The column list must line up one-to-one with the SELECT list below.
            // GetCommonInsertFields(true) matches GetCommonSelectNewFields(true, true), followed
            // by the two quantities, unit, entry id and bill type.
            strSql.AppendFormat("INSERT /*+append*/ INTO {0} ", tempTable);
            strSql.Append("(");
            strSql.AppendFormat("{0},{1},{2},",
                GetCommonInsertFields(true), //非id常用字段
                Seed.KEY_FINITINPROQTY, //初始化在制品
                Seed.KEY_FINITADJQTY);//初始化调整数量
            strSql.AppendFormat("{0},{1}",
                Seed.KEY_FBASEUNITID,  //计量单位
                Seed.KEY_FPROORDERENTRYID); //订单明细内码

            strSql.Append(" ,FBILLTYPEID ");
            strSql.Append(")");

            strSql.Append(" SELECT ");
            // forInit picks order number and sequence from the dimension row and the auxiliary
            // property from the order info row. BOM, lot, auxiliary property and MTO are kept only
            // for SPO and REM orders.
            strSql.Append(GetCommonSelectNewFields(true, true));
            //初始化在制品
            strSql.AppendFormat(", CALEXP.FBEGINQTY AS {0},", Seed.KEY_FINITINPROQTY);
            //初始化调整数量
            strSql.AppendFormat(" CALEXP.FADJCURRINPUTQTY AS {0},", Seed.KEY_FINITADJQTY);
            //计量单位
            strSql.AppendFormat("MTB.FBASEUNITID AS {0},", Seed.KEY_FBASEUNITID);
            //订单分录
            strSql.AppendFormat("T1.FBILLENTRYID AS {0}  ", Seed.KEY_FPROORDERENTRYID);
            strSql.Append(" ,T0.FBILLTYPEID ");

            // Order info rows reach their order line through the shared product dimension id.
            strSql.AppendFormat("FROM {0} T0 INNER JOIN {1} T1 ON T0.FProductDimeId=T1.FProductDimeId ", proorderInfo, "T_CB_PROORDERDIME");

            // A literal {0} is left in the text at this point and filled by string.Format below,
            // either with an extra join or with nothing.
            strSql.Append(" {0} ");
            strSql.AppendFormat(" INNER JOIN {0} CALEXP ON CALEXP.FID=T0.FID ", costExpense);
            // The accounting record supplies the year and period tested in WHERE. Its calculation
            // dimension supplies the system, organization and policy.
            strSql.AppendFormat("INNER JOIN {0} AG ON AG.FID=T0.FACCTGID ", Seed.KEY_T_HS_OUTACCTG);
            strSql.AppendFormat(" INNER JOIN {0} CALDIM ON CALDIM.FDIMENSIONID=AG.FDIMENSIONID ", Seed.KEY_T_HS_CALDIMENSIONS);

            strSql.AppendFormat("LEFT JOIN {0} OOL ON OOL.FORGID=T0.FBUSINESSORG ", Seed.KEY_T_ORG_ORGANIZATIONS_L);
            strSql.AppendFormat("AND OOL.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            strSql.AppendFormat("LEFT JOIN {0} LOT ON LOT.FLOTID=T0.FLOT ", Seed.KEY_T_BD_LOTMASTER);
            strSql.AppendFormat("LEFT JOIN {0} BOM ON BOM.FID=T0.{1} ", Seed.KEY_T_ENG_BOM, Seed.KEY_FBOMID);

            strSql.AppendFormat("LEFT JOIN {0} CC ON CC.FCOSTCENTERID=T1.{1} ", "T_CB_COSTCENTER", Seed.KEY_FCOSTCENTERID);
            strSql.AppendFormat("LEFT JOIN {0} CCL ON CCL.FCOSTCENTERID=CC.FCOSTCENTERID  and   CCL.FLOCALEID={1} ",
                 "T_CB_COSTCENTER_L", this.Context.UserLocale.LCID);

            // The material and material base joins are inner, so rows whose product is missing
            // from the material tables are not inserted. The base unit comes from the material
            // base.
            strSql.AppendFormat("INNER JOIN {0} MT ON T1.FPRODUCTID=MT.FMATERIALID ", Seed.KEY_T_BD_MATERIAL);
            strSql.AppendFormat("INNER JOIN {0} MTB ON MT.FMATERIALID=MTB.FMATERIALID ", "t_BD_MaterialBase");
            strSql.AppendFormat("LEFT JOIN {0} MTL ON MT.FMATERIALID=MTL.FMATERIALID ", Seed.KEY_T_BD_MATERIAL_L);
            strSql.AppendFormat("AND MTL.FLOCALEID={0} ", this.Context.UserLocale.LCID);

            strSql.Append(" WHERE ");
            strSql.AppendFormat("CALDIM.FACCTSYSTEMID={0} AND ", this.FilterCondition.AcntSystemId);
            strSql.AppendFormat("CALDIM.FFINORGID={0} AND ", this.FilterCondition.AcntOrgId);
            strSql.AppendFormat("CALDIM.FACCTPOLICYID={0} AND ", this.FilterCondition.AcntPolicyId);
            strSql.AppendFormat("AG.FYEAR={0} AND ", this.FilterCondition.SelectYear);
            strSql.AppendFormat("AG.FPERIOD={0} AND ", this.FilterCondition.SelectPeriod);
            //期初
            strSql.AppendFormat("T0.{0}='{1}' ", Seed.KEY_FENDINITKEY, (int)ENUM_INIT.INIT);
            // Passing true makes the order number range test T1.FPRODUCTNO, the dimension table's
            // column, instead of FPROORDERNO.
            strSql.AppendFormat(" {0} ", this.GetCustomerFilter(true));
            // A literal {1} is left for an extra order type condition, added by string.Format
            // below.
            strSql.Append(" {1} ");
            string formatSql = strSql.ToString();
            // With activity costing, PO lines are read only where an order type row matches on
            // entry and cost center. A second statement covers SPO, REM and OUTSRC without that
            // join. Without activity costing, a single statement with no extra join or condition
            // is used.
            if (isEnableActCost)//启用了作业成本核算
            {
                sqlList.Add(string.Format(formatSql, " INNER JOIN T_CB_PROORDERTYPE T2 ON T2.FPROORDERTYPE = T1.FPROORDERTYPE AND T2.FPROORDERENTRYID = T1.FBILLENTRYID AND T1.FCOSTCENTERID = T2.FCOSTCENTERID  ", " AND T1.FPROORDERTYPE = 'PO' "));
            }
            sqlList.Add(string.Format(formatSql, string.Empty, isEnableActCost ? " AND T1.FPROORDERTYPE IN ('SPO','REM','OUTSRC') " : string.Empty, string.Empty, string.Empty));
            return sqlList;
        }

        private string GetInitAdjQty(string tempTable)
        {
            StringBuilder strSql = new StringBuilder(4 * 1024);
            strSql.AppendFormat("INSERT /*+append*/ INTO {0} ", tempTable);
            strSql.Append("(");
            strSql.AppendFormat("{0},{1},",
                this.GetCommonInsertFields(), //非id常用字段
                Seed.KEY_FINITADJQTY);//初始化调整数量
            strSql.AppendFormat("{0},{1}",
                Seed.KEY_FBASEUNITID,  //计量单位
                Seed.KEY_FPROORDERENTRYID); //订单明细内码
            strSql.Append(")");
            strSql.AppendLine(" SELECT isnull(OOL.FNAME,' ') AS FOWNERNAME,isnull(MTL.FSPECIFICATION,' ') as FSPECIFICATION,ISNULL(T2.FNUMBER,T1.FPROORDERNO) AS FPROORDERNO,T1.FPROORDERSEQ,");
            strSql.AppendLine(" T1.FPRODUCTID,T1.FCOSTCENTERID,MT.FNUMBER AS FPRODUCTNUMBER,isnull(MTL.FNAME,' ') AS FPRODUCTNAME,");
            strSql.AppendFormat(@" CASE T1.FPROORDERTYPE WHEN '{0}' THEN ISNULL(MOE.FPRODUCTTYPE,'{1}')", ProOrderType.SPO, (int)ProductType.StandardProduct);
            strSql.AppendFormat(@" WHEN '{0}' THEN ISNULL(SUBE.FPRODUCTTYPE,'{1}') ", ProOrderType.REM, (int)ProductType.StandardProduct);
            strSql.AppendFormat(@" ELSE '{0}' END AS FPRODUCTTYPE,", (int)ProductType.StandardProduct);
            strSql.AppendLine(" T1.FPROORDERTYPE,T1.FINITADJQTY,");
            strSql.AppendLine(" T1.FUNITID AS FBASEUNITID,");
            strSql.AppendLine(" ISNULL(T2.FPROORDERENTRYID,0) AS FPROORDERENTRYID ");
            strSql.AppendFormat("FROM {0} T0 INNER JOIN {1} T1 ON T0.FID=T1.FID ", "T_CB_INITPRODUCECOSTADJ",
                "T_CB_INITPRODUCECOSTADJENTRY");
            strSql.AppendFormat("LEFT JOIN {0} T2 ON T2.FENTRYID=T1.FPROORDERID ", "T_CB_PROORDERTYPE");
            strSql.AppendFormat("LEFT JOIN {0} MOE ON MOE.FENTRYID=T2.FPROORDERENTRYID ", Seed.KEY_T_PRD_MOENTRY);
            strSql.AppendFormat("LEFT JOIN {0} SUBE ON SUBE.FENTRYID=T2.FPROORDERENTRYID ", Seed.KEY_T_SUB_REQORDERENTRY);

            //组织
            strSql.AppendFormat("LEFT JOIN {0} OOL ON OOL.FORGID=T1.FBUSINESSORGID ", Seed.KEY_T_ORG_ORGANIZATIONS_L);
            strSql.AppendFormat("AND OOL.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            //批号
            strSql.AppendFormat("LEFT JOIN {0} LOT ON LOT.FLOTID=T1.FLOT ", Seed.KEY_T_BD_LOTMASTER);
            //BOM
            strSql.AppendFormat("LEFT JOIN {0} BOM ON BOM.FID=T1.FBOMID ", Seed.KEY_T_ENG_BOM);
            //归集对象
            strSql.AppendFormat("LEFT JOIN {0} CC ON CC.FCOSTCENTERID=T1.FCOSTCENTERID  ", "T_CB_COSTCENTER");
            //归集对象
            strSql.AppendFormat("LEFT JOIN {0} CCL ON CCL.FCOSTCENTERID=CC.FCOSTCENTERID ", "T_CB_COSTCENTER_L");
            strSql.AppendFormat("AND CCL.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            //产品信息
            strSql.AppendFormat("INNER JOIN {0} MT ON T1.FPRODUCTID=MT.FMATERIALID ", Seed.KEY_T_BD_MATERIAL);
            //物料信息
            strSql.AppendFormat("LEFT JOIN {0} MTL ON T1.FPRODUCTID=MTL.FMATERIALID ", Seed.KEY_T_BD_MATERIAL_L);
            strSql.AppendFormat("AND MTL.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            strSql.Append(" WHERE ");
            strSql.AppendFormat("T0.{0}={1} AND ", Seed.KEY_FACCTGSYSTEMID, this.FilterCondition.AcntSystemId);
            strSql.AppendFormat("T0.{0}={1} AND ", Seed.KEY_FACCTGORGID, this.FilterCondition.AcntOrgId);
            strSql.AppendFormat("T0.{0}={1} AND ", Seed.KEY_FACCTPOLICYID, this.FilterCondition.AcntPolicyId);
            strSql.AppendFormat("T0.{0}={1} AND ", Seed.KEY_FYEAR, this.FilterCondition.SelectYear);
            strSql.AppendFormat("T0.{0}={1} AND ", Seed.KEY_FPERIOD, this.FilterCondition.SelectPeriod);
            strSql.AppendFormat("T0.FDOCUMENTSTATUS='C' AND T0.FFORBIDSTATUS='A' AND ");
            strSql.AppendFormat("T1.FROWTYPE='{0}' {1} ", (int)InitProWIPRow.Row, this.GetCustomerFilter(false));
            return strSql.ToString();
        }

        /// <summary>
        /// 本期投入
        /// </summary>
        private string GetCurPeriodInPutQty(string tempTable)
        {
            //获取当前及下级库存组织
            List<long> orgIds = CommonFunction.GetOrgIdsdByAccountOrgId(this.Context, this.FilterCondition.AcntSystemId, this.FilterCondition.AcntOrgId);

            // orgIds holds the organizations returned for the accounting system and organization.
            // The WHERE clause below keeps input whose business organization is in that list.
            StringBuilder strSql = new StringBuilder(4 * 1024);
            strSql.AppendFormat("INSERT /*+append*/ INTO {0} ", tempTable);
            strSql.Append("(");
            // Current input fills FCURPUTINQTY plus unit, order entry id and the flag. The common
            // columns include the BOM, lot, auxiliary property and MTO group.
            strSql.AppendFormat("{0},{1},", GetCommonInsertFields(true), Seed.KEY_FCURPUTINQTY);
            strSql.AppendFormat("{0},{1},", Seed.KEY_FBASEUNITID, Seed.KEY_FPROORDERENTRYID);
            strSql.AppendFormat("{0}", KEY_FNeedUpdateBomLotAid);
            // The bill type column, its SELECT value and its join are added under the same
            // condition, so the insert and select lists always have the same length.
            if (IsShowFBillType)
            {
                strSql.AppendLine(",FBILLTYPEID");
            }
            strSql.Append(") ");
            // Unlike the initial and WIP inserts, this uses GetCommonSelectFields. BOM, lot,
            // auxiliary property and MTO are therefore taken for every order type, not only SPO
            // and REM.
            strSql.AppendFormat("SELECT {0},",GetCommonSelectFields(false, true));
            strSql.AppendFormat("T1.{0} AS {1},", "FQTY", Seed.KEY_FCURPUTINQTY);
            strSql.AppendFormat("T1.FUNITID AS {0},ISNULL(T1.{1},0) AS {1},", Seed.KEY_FBASEUNITID, Seed.KEY_FPROORDERENTRYID);
            // These rows are written with flag 0. They become the source from which
            // UpdateOwnerBomLotAidProId copies owner, BOM, lot and auxiliary property to the other
            // rows of the same order line.
            strSql.AppendFormat("0 AS {0} ", KEY_FNeedUpdateBomLotAid);
            if (IsShowFBillType)
            {
                strSql.AppendLine(" ,ISNULL(T2.FBILLTYPEID,' ') AS FBILLTYPEID ");
            }
            strSql.AppendFormat("FROM {0} T0 INNER JOIN {1} T1 ON T0.FID=T1.FID ", Seed.KEY_T_CB_INPUTQTY, "T_CB_INPUTQTYENTRY");
            if (IsShowFBillType)
            {
                strSql.AppendFormat(" LEFT JOIN {0} T2 ON T1.FPROORDERID=T2.FENTRYID ", "T_CB_PROORDERTYPE");
            }
            strSql.AppendFormat("LEFT JOIN {0} OOL ON OOL.FORGID=T0.{1} ", Seed.KEY_T_ORG_ORGANIZATIONS_L, Seed.KEY_FBIZORGID);
            strSql.AppendFormat("AND OOL.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            strSql.AppendFormat("LEFT JOIN {0} LOT ON LOT.FLOTID=T1.{1} ", Seed.KEY_T_BD_LOTMASTER, Seed.KEY_FLOTNUMBER);
            strSql.AppendFormat("LEFT JOIN {0} BOM ON BOM.FID=T1.{1} ", Seed.KEY_T_ENG_BOM, Seed.KEY_FBOMID);
            strSql.AppendFormat("LEFT JOIN {0} UNITL ON UNITL.FUNITID=T1.FUNITID ", Seed.KEY_T_BD_UNIT_L);
            strSql.AppendFormat("AND UNITL.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            // The cost center joins on both the workshop relation and the entry's cost center id.
            // An entry whose cost center does not belong to its workshop therefore gets no CC row
            // and fails any cost center range filter.
            strSql.AppendFormat("LEFT JOIN {0} CC ON CC.FRELATION=T1.FWORKSHOPID and CC.FCOSTCENTERID=T1.FCOSTCENTERID ", "T_CB_COSTCENTER");
            strSql.AppendFormat("LEFT JOIN {0} CCL ON CCL.FCOSTCENTERID=CC.FCOSTCENTERID ", "T_CB_COSTCENTER_L");
            strSql.AppendFormat("AND CCL.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            strSql.AppendFormat("INNER JOIN {0} MT ON T1.{1}=MT.FMATERIALID ", Seed.KEY_T_BD_MATERIAL, Seed.KEY_FPRODUCTID);
            strSql.AppendFormat("LEFT JOIN {0} MTL ON T1.{1}=MTL.FMATERIALID ", Seed.KEY_T_BD_MATERIAL_L, Seed.KEY_FPRODUCTID);
            strSql.AppendFormat("AND MTL.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            strSql.AppendFormat("WHERE {0} IN ({1}) ", Seed.KEY_FBIZORGID, string.Join(",", orgIds));
            // Input whose trustee organization is one of the listed organizations is left out.
            strSql.AppendFormat(" AND T1.FTRUSTEEORGID NOT IN({0})", string.Join(",", orgIds));
            // Rows are kept by entry date within the selected period's dates, using the half-open
            // range from GetDateFilter.
            strSql.AppendFormat("AND {0} ", this.GetDateFilter(this.FilterCondition.AcntPolicyId, this.FilterCondition.SelectYear,
                this.FilterCondition.SelectPeriod));
            //归集对象
            strSql.AppendFormat("{0}", this.GetCustomerFilter(false));
            return strSql.ToString();
        }

        /// <summary>
        /// 获取本期完工产品
        /// </summary>
        private void GetCompletionQty(string tempTable)
        {
            // Completion rows are loaded by AcctgBillData into tempTable with the reduced field
            // map and the condition from GetHSRelatedRptCondition. A shared function then updates
            // the department ids of entrusted business on the loaded rows.
            AcctgBillData acctbilldata = new AcctgBillData();
            acctbilldata.GetAcctgBillData(this.Context, this.GetHSRelatedRptCondition(),
                GetDataFieldByCfg(false), tempTable);
            CBAppCommFunction.UpdateDeptIDForEntrustBusiness(this.Context, this.FilterCondition, tempTable);
        }

        /// <summary>
        /// 本期在制品期末初始化数量
        /// 在制品数量
        /// </summary>
        private string GetCurPeriodWipQty(string tempTable)
        {
            // Produces the period-end WIP insert from the WIP data of the selected period marked
            // as end.
            StringBuilder strSql = new StringBuilder(4 * 1024);
            strSql.AppendFormat("INSERT /*+append*/ INTO {0} ", tempTable);
            strSql.Append("(");
            // A literal 0 is written for FCURPUTINQTY, and the real WIP quantity goes to
            // FENDINITWIPQTY. The WIP rows therefore add nothing to current input.
            strSql.AppendFormat("{0},{1},", GetCommonInsertFields(true), Seed.KEY_FCURPUTINQTY);
            strSql.AppendFormat("{0},{1},", Seed.KEY_FBASEUNITID, Seed.KEY_FPROORDERENTRYID);
            strSql.AppendFormat("{0}", Seed.KEY_FENDINITWIPQTY);
            if (IsShowFBillType)
            {
                strSql.AppendFormat(",FBILLTYPEID");
            }
            strSql.Append(") ");
            // The non-init variant is used, so order number and sequence come from the WIP entry.
            // BOM, lot, auxiliary property and MTO are kept only for SPO and REM.
            strSql.AppendFormat("SELECT {0},0,",GetCommonSelectNewFields(false, true ));
            strSql.AppendFormat("T1.{0},ISNULL(T1.{1},0) AS {1},", Seed.KEY_FBASEUNITID, Seed.KEY_FPROORDERENTRYID);
            strSql.AppendFormat("T1.{0} ", Seed.KEY_FREALWIPQTY);
            if (IsShowFBillType)
            {
                strSql.Append(",ISNULL(T3.FBILLTYPEID,' ')  AS FBILLTYPEID ");
            }
            // WIP entries link to their header through FMAINID rather than FID.
            strSql.AppendFormat(" FROM {0} T0 INNER JOIN {1} T1 ON T0.FID=T1.FMAINID ", Seed.KEY_T_CB_WIPDATA, "T_CB_WIPDATAENTRY");
            if (IsShowFBillType)
            {
                strSql.AppendFormat(" LEFT JOIN {0} T3 ON T3.FENTRYID = T1.FPROORDERID ", "T_CB_PROORDERTYPE");
            }
            strSql.AppendFormat("LEFT JOIN {0} OOL ON OOL.FORGID=T1.{1} ", Seed.KEY_T_ORG_ORGANIZATIONS_L, Seed.KEY_FOWNERID);
            strSql.AppendFormat("AND OOL.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            strSql.AppendFormat("LEFT JOIN {0} LOT ON LOT.FLOTID=T1.{1} ", Seed.KEY_T_BD_LOTMASTER, Seed.KEY_FLOTID);
            strSql.AppendFormat("LEFT JOIN {0} BOM ON BOM.FID=T1.{1} ", Seed.KEY_T_ENG_BOM, Seed.KEY_FBOMID);
            strSql.AppendFormat("LEFT JOIN {0} UNITL ON UNITL.FUNITID=T1.{1} ", Seed.KEY_T_BD_UNIT_L, Seed.KEY_FBASEUNITID);
            strSql.AppendFormat("AND UNITL.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            strSql.AppendFormat("LEFT JOIN {0} CC ON CC.FCOSTCENTERID=T1.{1} ", "T_CB_COSTCENTER", Seed.KEY_FCOSTCENTERID);
            strSql.AppendFormat("LEFT JOIN {0} CCL ON CCL.FCOSTCENTERID=CC.FCOSTCENTERID ", "T_CB_COSTCENTER_L");
            strSql.AppendFormat("AND CCL.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            strSql.AppendFormat("INNER JOIN {0} MT ON T1.{1}=MT.FMATERIALID ", Seed.KEY_T_BD_MATERIAL, Seed.KEY_FPRODUCTID);
            strSql.AppendFormat("LEFT JOIN {0} MTL ON T1.{1}=MTL.FMATERIALID ", Seed.KEY_T_BD_MATERIAL_L, Seed.KEY_FPRODUCTID);
            strSql.AppendFormat("AND MTL.FLOCALEID={0} ", this.Context.UserLocale.LCID);
            strSql.AppendFormat("WHERE ");
            strSql.AppendFormat("T0.{0}={1} AND ", Seed.KEY_FACCTGSYSTEMID, this.FilterCondition.AcntSystemId);
            strSql.AppendFormat("T0.{0}={1} AND ", Seed.KEY_FACCTGORGID, this.FilterCondition.AcntOrgId);
            strSql.AppendFormat("T0.{0}={1} AND ", Seed.KEY_FACCTPOLICYID, this.FilterCondition.AcntPolicyId);
            strSql.AppendFormat("T0.{0}={1} AND ", Seed.KEY_FYEAR, this.FilterCondition.SelectYear);
            strSql.AppendFormat("T0.{0}={1} AND ", Seed.KEY_FPERIOD, this.FilterCondition.SelectPeriod);
            // Only WIP rows marked as end are read.
            strSql.AppendFormat("T0.{0}='{1}' ", Seed.KEY_FENDINITKEY, (int)ENUM_END.END);
            strSql.AppendFormat("{0} ", this.GetCustomerFilter(false));
            return strSql.ToString();
        }
        #endregion

        #region 更新最终数据并删除数据为0的行
        /// <summary>
        /// 更新期末初始化在制品,差异数量数据（数据准备完成后）
        /// </summary>
        /// <param name="tempTable"></param>
        private void BatchUpdateEndDataDeleteZeroData(string tempTable)
        {
            // The three statements must run in this order. The closing quantity must exist before
            // the empty-row test, and the difference is only worth computing on the rows that
            // remain.
            List<string> sqlList = new List<string>();

            //更新期末初始化在制品
            StringBuilder strSql = new StringBuilder(4 * 1024);
            // Closing WIP is opening plus input plus adjustment minus everything completed. For
            // example, 100 + 50 + 0 − 120 qualified − 5 bad − 0 reject = 25.
            strSql.AppendFormat(" UPDATE {0} SET FENDINITINPROQTY= FINITINPROQTY + FCURPUTINQTY + FINITADJQTY-FCURBAD-FCURREJECT-FCURQUALIFIED ", tempTable);
            sqlList.Add(strSql.ToString());

            //delete数量为0的时候
            strSql.Clear();
            // A row is deleted only when opening, adjustment, input, completed total, computed
            // closing and counted WIP are all 0. Its difference would also be 0, so nothing shown
            // is lost.
            strSql.AppendFormat(" DELETE FROM {0} WHERE FINITINPROQTY=0 AND FINITADJQTY=0 AND FCURPUTINQTY=0 AND FSUMCURPUTINQTY=0 AND FENDINITINPROQTY=0 AND FENDINITWIPQTY=0 ", tempTable);
            sqlList.Add(strSql.ToString());

            //更新差异在制品数量
            strSql.Clear();
            // Difference is counted WIP minus computed closing WIP. For example, a counted 30
            // against the computed 25 gives 5.
            strSql.AppendFormat(" UPDATE {0} SET FDIFFWIPQTY= FENDINITWIPQTY - FENDINITINPROQTY ", tempTable);
            sqlList.Add(strSql.ToString());
            // Executed as one batch, in list order.
            FINDBUtils.ExecuteBatchWithTime(this.Context, sqlList, 1);
        }
        #endregion

        #region 系列维度update

        /// <summary>
        /// 批量更新
        /// </summary>
        /// <param name="tempTable"></param>
        private void GetUpdateOtherInfos(string tempTable)
        {

            // Collects the dimension-filling statements and runs them in one batch. Later
            // statements match on cost center and order type, which earlier ones may fill, so the
            // order of the list matters.
            List<string> sqlList = new List<string>();

            // Only rows still without a cost center are given one from their department.
            string strFilter = " and t0.FCOSTCENTERID=0 ";
            string ccFilter = string.Empty;
            
            // The cost center range is applied to alias ccenter here, so a department cannot
            // assign a cost center outside the chosen range.
            if (!FilterCondition.StartCostCenter.Number.IsNullOrEmptyOrWhiteSpace())
            {
                ccFilter += string.Format(" AND ccenter.FNUMBER >= '{0}'", EscapeSqlValue(FilterCondition.StartCostCenter.Number));
            }
            if (!FilterCondition.EndCostCenter.Number.IsNullOrEmptyOrWhiteSpace())
            {
                ccFilter += string.Format(" AND ccenter.FNUMBER <= '{0}'", EscapeSqlValue(FilterCondition.EndCostCenter.Number));
            }

            sqlList.Add(CBAppCommFunction.UpdateCostCenterByDeptIdForSubCostCenter(this.Context, tempTable, ccFilter, strFilter));

            // Only rows whose order type is still the default space have type and related values
            // derived from their source form.
            strFilter = " and t0.FPROORDERTYPE = ' ' ";
            //单据类型带出归集对象及生产类型
            sqlList.Add(CBAppCommFunction.UpdateProductionTypeByFormId(this.Context, tempTable, strFilter));
            // 生产订单入库单
            sqlList.AddRange(CBAppCommFunction.UpdateSrcBillInfoForInstock(this.Context, tempTable, Seed.KEY_FPROORDERNO, Seed.KEY_FPROORDERSEQ, Seed.KEY_FBillFromId,
                Seed.KEY_FEntryIdKey, Seed.KEY_FPROORDERENTRYID, string.Empty));
            // 生产退料  MRB
            sqlList.AddRange(CBAppCommFunction.UpdateSrcBillInfoForMRB(this.Context, tempTable, Seed.KEY_FPROORDERNO, Seed.KEY_FPROORDERSEQ, Seed.KEY_FBillFromId,
                Seed.KEY_FEntryIdKey, Seed.KEY_FPROORDERENTRYID, string.Empty));
            // OUTSRC rows take their cost center from the product dimension before the owner and
            // BOM copy. That copy matches on cost center, so the values must agree first.
            sqlList.Add(this.UpdateOusrcCenter(tempTable));

            // Copies owner, BOM, lot and auxiliary property from current-input rows to the other
            // rows of the same order line.
            sqlList.Add(this.UpdateOwnerBomLotAidProId(tempTable));
            sqlList.AddRange(this.UpdateProductType(tempTable));
            // Any OUTSRC rows still at cost center 0 are filled from sibling rows after the other
            // updates have run.
            sqlList.Add(this.UpdateCostCenterForSrcInsertData(tempTable));
            // Bill type is filled only when the report shows it and the condition is valid.
            if (this.FilterCondition.IsValid() && this.IsShowFBillType)
            {
                sqlList.Add(this.UpdateFBillTypeName(tempTable));
            }
            FINDBUtils.ExecuteBatchWithTime(this.Context, sqlList, 1);
        }

        /// <summary>
        /// 外协订单更新归集对象，因为外协订单归集对象在本期取预算单的，保证订单钩稽
        /// </summary>
        /// <param name="tempTable"></param>
        /// <returns></returns>
        private string UpdateOusrcCenter(string tempTable)
        {
            // Sets the cost center of every OUTSRC row to the smallest positive cost center among
            // OUTSRC product dimensions with the same order number and sequence. For example,
            // dimensions with centers 7 and 9 give 7. This overwrites whatever value the row had.
            StringBuilder strSql = new StringBuilder(4 * 1024);
            strSql.AppendFormat("      merge into  {0} T using ( ", tempTable);
            // The source is grouped per order number and sequence, so each target row matches at
            // most one source row.
            strSql.AppendFormat("     select  dime.FPRODUCTNO, dime.FBILLSEQ ,MIN(dime.FCOSTCENTERID) as FCOSTCENTERID ");
            strSql.AppendFormat("     from T_CB_PROORDERDIME dime  inner join  {0}  tm ", tempTable);
            strSql.AppendFormat("     on dime.FPROORDERTYPE='OUTSRC' and dime.FCOSTCENTERID>0  ");//增加条件产品维度订单类型
            strSql.AppendFormat("     and dime.FPRODUCTNO=tm.{0} and dime.FBILLSEQ =tm.{1} ", Seed.KEY_FPROORDERNO, Seed.KEY_FPROORDERSEQ);
            strSql.AppendFormat("     group by dime.FPRODUCTNO, dime.FBILLSEQ ");
            strSql.AppendFormat("     )T0 on (T.{0}=T0.FPRODUCTNO  and T.{1}=T0.FBILLSEQ  and T.{2}='{3}') ", Seed.KEY_FPROORDERNO, Seed.KEY_FPROORDERSEQ, Seed.KEY_FPROORDERTYPE, ProOrderType.OUTSRC);
            strSql.AppendFormat("     when matched then update set T.FCOSTCENTERID=T0.FCOSTCENTERID ");
            return strSql.ToString();
        }

        private string UpdateOwnerBomLotAidProId(string strTempTable)
        {
            // Rows flagged 1 take owner name, BOM number, lot number and auxiliary property from
            // rows flagged 0 with the same product, cost center, order number, order type and
            // sequence. MTO is not copied.
            StringBuilder strSql = new StringBuilder(4 * 1024);
            // On Oracle a correlated UPDATE is used. Its EXISTS clause limits the update to
            // flagged rows that have a source, so rows without one keep their values instead of
            // being set to null.
            if (this.Context.DatabaseType == DatabaseType.Oracle)
            {
                //Oracle使用更新单行的方式
                strSql.AppendFormat(" UPDATE {0} AS T0 SET (FOWNERNAME, FBOMNUMBER, FLOTNUMBER, FAidPropertyField )=( ", strTempTable);
                strSql.AppendFormat(" SELECT DISTINCT T1.FOWNERNAME, T1.FBOMNUMBER, T1.FLOTNUMBER, T1.FAidPropertyField");
                strSql.AppendFormat(" FROM {0} T1 ", strTempTable);
                strSql.Append(" WHERE ");
                strSql.AppendFormat("T0.FPRODUCTID=T1.FPRODUCTID AND ", Seed.KEY_FPRODUCTID);
                strSql.AppendFormat("T0.FCOSTCENTERID=T1.FCOSTCENTERID AND ", Seed.KEY_FCOSTCENTERID);
                strSql.AppendFormat("T0.FPROORDERNO=T1.FPROORDERNO AND ", Seed.KEY_FPROORDERNO);
                strSql.AppendFormat("T0.FPROORDERTYPE=T1.FPROORDERTYPE AND ", Seed.KEY_FPROORDERTYPE);
                strSql.AppendFormat("T0.FPROORDERSEQ=T1.FPROORDERSEQ AND ", Seed.KEY_FPROORDERSEQ);
                strSql.AppendFormat("T0.{0}=1 AND T1.{0}=0)", KEY_FNeedUpdateBomLotAid);
                strSql.AppendFormat(" WHERE T0.{0}=1 AND EXISTS (SELECT 1 FROM {1} T2 WHERE T2.{0}=0 AND T2.FPRODUCTID=T0.FPRODUCTID AND T2.FCOSTCENTERID=T0.FCOSTCENTERID AND T2.FPROORDERNO=T0.FPROORDERNO AND T2.FPROORDERTYPE=T0.FPROORDERTYPE AND T2.FPROORDERSEQ=T0.FPROORDERSEQ)", KEY_FNeedUpdateBomLotAid, strTempTable);
            }
            else
            {
                //其他数据库使用MERGE方式更新
                strSql.AppendFormat("/*dialect*/ MERGE INTO {0} T0 USING ", strTempTable);
                // Elsewhere the source rows are first reduced with MAX per key. Several input rows
                // for one order line thus give a single value per column, and only flag-1 targets
                // are changed.
                strSql.AppendFormat(" (SELECT MAX(FOWNERNAME) AS FOWNERNAME,MAX(FBOMNUMBER) AS FBOMNUMBER,MAX(FLOTNUMBER) AS FLOTNUMBER,MAX(FAidPropertyField) AS FAidPropertyField, ");
                strSql.AppendFormat(" FPRODUCTID,FCOSTCENTERID,FPROORDERNO,FPROORDERTYPE,FPROORDERSEQ ");
                strSql.AppendFormat(" FROM {0}  ", strTempTable);
                strSql.AppendFormat(" WHERE  FNeedUpdateBomLotAid = 0 group by FPRODUCTID,FCOSTCENTERID,FPROORDERNO,FPROORDERTYPE,FPROORDERSEQ) T1 ");
                strSql.AppendFormat("ON (T0.FPRODUCTID = T1.FPRODUCTID  ");
                strSql.AppendFormat("AND T0.FCOSTCENTERID = T1.FCOSTCENTERID   ");
                strSql.AppendFormat("AND T0.FPROORDERNO = T1.FPROORDERNO   ");
                strSql.AppendFormat("AND T0.FPROORDERTYPE = T1.FPROORDERTYPE ");
                strSql.AppendFormat("AND T0.FPROORDERSEQ = T1.FPROORDERSEQ) ");
                strSql.AppendFormat("WHEN MATCHED THEN UPDATE SET T0.FOWNERNAME=T1.FOWNERNAME, ");
                strSql.AppendFormat("T0.FBOMNUMBER=T1.FBOMNUMBER, ");
                strSql.AppendFormat("T0.FLOTNUMBER=T1.FLOTNUMBER, ");
                strSql.AppendFormat("T0.FAidPropertyField=T1.FAidPropertyField ");
                strSql.AppendFormat("WHERE T0.FNeedUpdateBomLotAid = 1 ");
            }
            return strSql.ToString();
        }

        /// <summary>
        /// 更新生产类型
        /// </summary>
        /// <param name="strTempTable">报表临时表</param>
        /// <returns></returns>
        public List<string> UpdateProductType(string strTempTable)
        {
            // The shared function's statements run first, keyed on FPROORDERENTRYID and
            // FBillFromId.
            List<string> strSql = new List<string>();
            strSql.AddRange(CBAppCommFunction.UpdateProductType(Context, strTempTable, "FPRODUCTTYPE", "FPROORDERENTRYID","FBillFromId"));
            //根据生产订单好订单分录ID更新财务字段生产类型

            StringBuilder strProductTypeSql = new StringBuilder(4 * 1024);
            // PO rows then take their product type from the production order entry with the same
            // bill number and entry sequence. MIN picks one value when several entries share that
            // number and sequence.
            strProductTypeSql.AppendFormat(" merge into  {0} T using ( ", strTempTable);
            strProductTypeSql.AppendLine("   select  mo.fbillno,moentry.fseq,  min(moentry.fproducttype ) as fproducttype ");
            strProductTypeSql.AppendLine("  from t_Prd_Mo mo  ");
            strProductTypeSql.AppendLine("  inner join t_Prd_Moentry moentry on mo.fid=moentry.fid ");
            strProductTypeSql.AppendFormat("  inner join {0} Tm   on  Tm.Fproorderno=mo.fbillno and ", strTempTable);
            strProductTypeSql.AppendLine("  moentry.fseq=Tm.Fproorderseq and Tm.Fproordertype='PO' ");
            strProductTypeSql.AppendLine("  group  by  mo.fbillno,moentry.fseq  ");
            strProductTypeSql.AppendLine("   )T0 on (T.Fproorderno=T0.fbillno and T0.fseq=T.Fproorderseq and T.Fproordertype='PO') ");
            strProductTypeSql.AppendLine("  when matched then update set T.Fproducttype=T0.fproducttype  ");
            strSql.Add(strProductTypeSql.ToString());
            return strSql;
        }

        #endregion

        #region IProfitLossOperation
        /// <summary>
        /// 生产订单or 外协订单or 采购订单过滤条件
        /// </summary>
        /// <returns></returns>
        private string GetCustomerFilter(bool forInit)
        {
            // Builds the range filters shared by the initial, input and WIP queries. It expects
            // those queries to alias the cost center as CC, the material as MT and the entry or
            // dimension table as T1. Empty bounds add nothing, and bounds compare as strings.
            StringBuilder filterSql = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.StartCostCenter.Number))
            {
                filterSql.AppendFormat(" and CC.FNumber >= '{0}'", EscapeSqlValue(this.FilterCondition.StartCostCenter.Number));
            }
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.EndCostCenter.Number))
            {
                filterSql.AppendFormat(" and CC.FNumber <= '{0}'", EscapeSqlValue(this.FilterCondition.EndCostCenter.Number));
            }
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.StartProduct.Number))
            {
                filterSql.AppendFormat(" and MT.FNumber >= '{0}'", EscapeSqlValue(this.FilterCondition.StartProduct.Number));
            }
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.EndProduct.Number))
            {
                filterSql.AppendFormat(" and MT.FNumber <= '{0}'", EscapeSqlValue(this.FilterCondition.EndProduct.Number));
            }
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.ProOrderTypeStr))
            {
                // The order type list repeats the IN clause that TurnDataInToInnerTable applies
                // again after grouping.
                filterSql.AppendFormat(" and T1.FPROORDERTYPE in ({0})", this.FilterCondition.ProOrderTypeStr);
            }
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.StartProOrderNo))
            {
                //期初表取得额字段不一样有FPRODUCTNO表示生产订单号,没有就是FPROORDERNO
                if (forInit)
                {
                    filterSql.AppendFormat(" and T1.FPRODUCTNO >= '{0}'", EscapeSqlValue(this.FilterCondition.StartProOrderNo));
                }
                else
                {
                    filterSql.AppendFormat(" and T1.FPROORDERNO >= '{0}'", EscapeSqlValue(this.FilterCondition.StartProOrderNo));
                }
            }
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.EndProOrderNo))
            {
                //期初表取得额字段不一样有FPRODUCTNO表示生产订单号,没有就是FPROORDERNO
                if (forInit)
                {
                    filterSql.AppendFormat(" and T1.FPRODUCTNO <= '{0}'", EscapeSqlValue(this.FilterCondition.EndProOrderNo));
                }
                else
                {
                    filterSql.AppendFormat(" and T1.FPROORDERNO <= '{0}'", EscapeSqlValue(this.FilterCondition.EndProOrderNo));
                }
            }
            return filterSql.ToString();
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so a value can sit inside a quoted SQL literal. For
            // example, a'b becomes a''b. Null comes back as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取完工产品的过滤条件
        /// </summary>
        /// <returns></returns>
        private HSRelatedRptCondition GetHSRelatedRptCondition()
        {
            // Builds the condition handed to the completion loader from FilterCondition. The start
            // and end period are both set to the selected one, so exactly one period is covered.
            HSRelatedRptCondition condition = new HSRelatedRptCondition();
            condition.AcntSystemId = this.FilterCondition.AcntSystemId;
            condition.AcntOrgId = this.FilterCondition.AcntOrgId;
            condition.AcntPolicyId = this.FilterCondition.AcntPolicyId;
            condition.Year = this.FilterCondition.SelectYear;
            condition.Period = this.FilterCondition.SelectPeriod;
            condition.CurYear = this.FilterCondition.CurYear;
            condition.CurPeriod = this.FilterCondition.CurPeriod;
            condition.EndYear = this.FilterCondition.SelectYear;
            condition.EndPeriod = this.FilterCondition.SelectPeriod;
            //获取结束自然日期
            var startEndDate = CommonFunction.GetPeriodDateNext(this.Context, condition.AcntPolicyId, this.FilterCondition.SelectYear, this.FilterCondition.SelectPeriod);
            // Start and end dates are set only when period dates are found; otherwise they keep
            // their defaults.
            if (startEndDate != null)
            {
                condition.StartDate = Convert.ToDateTime(startEndDate.Get("startDate"));
                condition.EndDate = Convert.ToDateTime(startEndDate.Get("endDate"));
            }
            condition.StartCostCenterNo = this.FilterCondition.StartCostCenter.Number;
            condition.EndCostCenterNo = this.FilterCondition.EndCostCenter.Number;
            condition.StartProductNumber = this.FilterCondition.StartProduct.Number;
            condition.EndProductNumber = this.FilterCondition.EndProduct.Number;
            condition.StartBillNo = this.FilterCondition.StartProOrderNo;
            condition.EndBillNo = this.FilterCondition.EndProOrderNo;
            // The configured stock-in filter is derived from the same quoted order type list used
            // by the SQL filters.
            condition.CongfigFilter = CBAppCommFunction.GetStockInConfigFilter(this.Context, this.FilterCondition.ProOrderTypeStr, true);
            return condition;
        }

        /// <summary>
        /// 获取临时表拼写SQL语句-公共字段Insert部分
        /// </summary>
        /// <returns></returns>
        private string GetCommonInsertFields(bool insertBomLotAid = false)
        {
            // The column order here must match GetCommonSelectFields and GetCommonSelectNewFields
            // exactly: owner, specification, order number, sequence, product id, cost center,
            // product number, product name, then optionally auxiliary property, BOM, lot and MTO,
            // then product type and order type.
            StringBuilder strSql = new StringBuilder(1024);
            //货主
            strSql.AppendFormat("{0},{1},", Seed.KEY_FOWNERNAME, Seed.KEY_FSPECIFICATION);
            //计划订单号,,#Temp
            strSql.AppendFormat("{0},{1},", Seed.KEY_FPROORDERNO, Seed.KEY_FPROORDERSEQ);
            //物料内码
            strSql.AppendFormat("{0},{1},", Seed.KEY_FPRODUCTID, Seed.KEY_FCOSTCENTERID);
            //物料代码/物料名称
            strSql.AppendFormat("{0},{1},", Seed.KEY_FPRODUCTNUMBER, Seed.KEY_FPRODUCTNAME);
            // The optional group is included only when the matching select also asks for it. Every
            // caller passes true to both.
            if (insertBomLotAid)
            {
                //辅助属性/BOM版本/批号
                strSql.AppendFormat("{0},{1},", Seed.KEY_FAidPropertyField, Seed.KEY_FBOMNUMBER);
                strSql.AppendFormat("{0},", Seed.KEY_FLOTNUMBER);
                strSql.AppendFormat("{0},", Seed.KEY_FMTONO);
            }
            strSql.AppendFormat("{0},{1}", Seed.KEY_FPRODUCTTYPE, Seed.KEY_FPROORDERTYPE);
            return strSql.ToString();
        }

        /// <summary>
        /// 获取拼写SQL语句-公共字段Select部分
        /// </summary>
        /// <returns></returns>
        private string GetCommonSelectFields(bool forInit, bool selectBomLotAid = false)
        {
            // Select list paired with GetCommonInsertFields. The product id is the material's
            // master id, and a null cost center becomes 0 so it satisfies the not-null column.
            StringBuilder strSql = new StringBuilder(4 * 1024);
            //货主
            strSql.AppendFormat("isnull(OOL.FNAME,' ') AS {0},", Seed.KEY_FOWNERNAME);
            strSql.AppendFormat("isnull(MTL.FSPECIFICATION,' ') AS {0},", Seed.KEY_FSPECIFICATION);
            //计划订单号
            if (forInit)
            {
                // For init reads, order number and sequence come from the dimension's FPRODUCTNO
                // and FBILLSEQ. Otherwise they come from the entry's own FPROORDERNO and
                // FPROORDERSEQ.
                strSql.AppendFormat("T1.FPRODUCTNO AS {0},", Seed.KEY_FPROORDERNO);
                strSql.AppendFormat("T1.FBILLSEQ AS {0},", Seed.KEY_FPROORDERSEQ);
            }
            else
            {
                strSql.AppendFormat("T1.{0} AS {1},", Seed.KEY_FPROORDERNO, Seed.KEY_FPROORDERNO);
                strSql.AppendFormat("T1.{0} AS {1},", Seed.KEY_FPROORDERSEQ, Seed.KEY_FPROORDERSEQ);
            }

            //物料内码
            strSql.AppendFormat("{0} AS {1},", "MT.FMASTERID", Seed.KEY_FPRODUCTID);//#Temp
            strSql.AppendFormat("ISNULL(T1.{0},0) AS {1},", Seed.KEY_FCOSTCENTERID, Seed.KEY_FCOSTCENTERID);
            //物料代码
            strSql.AppendFormat("MT.FNUMBER AS {0},", Seed.KEY_FPRODUCTNUMBER);
            //物料名称
            strSql.AppendFormat("isnull(MTL.FNAME,' ') AS {0},", Seed.KEY_FPRODUCTNAME);
            // In this variant, BOM, lot, auxiliary property and MTO are taken for every order
            // type.
            if (selectBomLotAid)
            {
                //辅助属性
                if (forInit)
                {
                    strSql.AppendFormat("T0.{0} AS {1},", Seed.KEY_FAUXPROPID, Seed.KEY_FAidPropertyField);
                }
                else
                {
                    strSql.AppendFormat("T1.{0} AS {1},", Seed.KEY_FAUXPROPID, Seed.KEY_FAidPropertyField);
                }
                //BOM版本
                strSql.AppendFormat("BOM.FNUMBER AS {0},", Seed.KEY_FBOMNUMBER);
                //批号
                strSql.AppendFormat("LOT.FNUMBER AS {0},", Seed.KEY_FLOTNUMBER);
                //计划跟踪号
                strSql.AppendFormat("T1.{0} AS {1},", Seed.KEY_FMTONO, Seed.KEY_FMTONO);
            }
            //生产类型
            strSql.AppendFormat("T1.{0} AS {1},", Seed.KEY_FPRODUCTTYPE, Seed.KEY_FPRODUCTTYPE);
            //订单类型
            strSql.AppendFormat("T1.{0} AS {1}", Seed.KEY_FPROORDERTYPE, Seed.KEY_FPROORDERTYPE);
            return strSql.ToString();
        }

        /// <summary>
        /// Same columns as GetCommonSelectFields, except that auxiliary property, BOM, lot and MTO
        /// are kept only for SPO and REM orders. Other types get 0 or a single space.
        /// </summary>
        private string GetCommonSelectNewFields(bool forInit, bool selectBomLotAid = false)
        {
            StringBuilder strSql = new StringBuilder(4 * 1024);
            //货主
            strSql.AppendFormat("isnull(OOL.FNAME,' ') AS {0},", Seed.KEY_FOWNERNAME);
            strSql.AppendFormat("isnull(MTL.FSPECIFICATION,' ') AS {0},", Seed.KEY_FSPECIFICATION);
            //计划订单号
            if (forInit)
            {
                strSql.AppendFormat("T1.FPRODUCTNO AS {0},", Seed.KEY_FPROORDERNO);
                strSql.AppendFormat("T1.FBILLSEQ AS {0},", Seed.KEY_FPROORDERSEQ);
            }
            else
            {
                strSql.AppendFormat("T1.{0} AS {1},", Seed.KEY_FPROORDERNO, Seed.KEY_FPROORDERNO);
                strSql.AppendFormat("T1.{0} AS {1},", Seed.KEY_FPROORDERSEQ, Seed.KEY_FPROORDERSEQ);
            }

            //物料内码
            strSql.AppendFormat("{0} AS {1},", "MT.FMASTERID", Seed.KEY_FPRODUCTID);//#Temp
            strSql.AppendFormat("ISNULL(T1.{0},0) AS {1},", Seed.KEY_FCOSTCENTERID, Seed.KEY_FCOSTCENTERID);
            //物料代码
            strSql.AppendFormat("MT.FNUMBER AS {0},", Seed.KEY_FPRODUCTNUMBER);
            //物料名称
            strSql.AppendFormat("isnull(MTL.FNAME,' ') AS {0},", Seed.KEY_FPRODUCTNAME);
            if (selectBomLotAid)
            {
                //辅助属性
                if (forInit)
                {
                    // For init reads the auxiliary property comes from the order info row T0;
                    // otherwise it comes from the entry T1.
                    strSql.AppendFormat("CASE WHEN T1.FPROORDERTYPE IN ('{0}','{1}') THEN T0.{2} ELSE 0 END AS {3},",
                        ProOrderType.SPO, ProOrderType.REM, Seed.KEY_FAUXPROPID, Seed.KEY_FAidPropertyField);
                }
                else
                {
                    strSql.AppendFormat("CASE WHEN T1.FPROORDERTYPE IN ('{0}','{1}') THEN T1.{2} ELSE 0 END AS {3},",
                        ProOrderType.SPO, ProOrderType.REM, Seed.KEY_FAUXPROPID, Seed.KEY_FAidPropertyField);
                }
                //BOM版本
                strSql.AppendFormat("CASE WHEN T1.FPROORDERTYPE IN ('{0}','{1}') THEN BOM.FNUMBER ELSE N' ' END AS {2},", ProOrderType.SPO,
                    ProOrderType.REM, Seed.KEY_FBOMNUMBER);
                //批号
                strSql.AppendFormat("CASE WHEN T1.FPROORDERTYPE IN ('{0}','{1}') THEN LOT.FNUMBER ELSE N' ' END AS {2},", ProOrderType.SPO,
                    ProOrderType.REM, Seed.KEY_FLOTNUMBER);
                //计划跟踪号
                strSql.AppendFormat("CASE WHEN T1.FPROORDERTYPE IN ('{0}','{1}') THEN T1.{2}  ELSE N' ' END AS {3},", ProOrderType.SPO,
                    ProOrderType.REM, Seed.KEY_FMTONO, Seed.KEY_FMTONO);
            }
            //生产类型
            strSql.AppendFormat("T1.{0} AS {1},", Seed.KEY_FPRODUCTTYPE, Seed.KEY_FPRODUCTTYPE);
            //订单类型
            strSql.AppendFormat("T1.{0} AS {1}", Seed.KEY_FPROORDERTYPE, Seed.KEY_FPROORDERTYPE);
            return strSql.ToString();
        }

        /// <summary>
        /// 根据会计政策获取日期过滤条件
        /// </summary>
        /// <param name="acctPolicyId"></param>
        /// <param name="year"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        private string GetDateFilter(long acctPolicyId, int year, int period)
        {
            DateTime startDate;
            DateTime endDate;
            // Period dates come from the accounting policy for the given year and period.
            var dateObj = CommonFunction.GetPeriodDateNext(this.Context, acctPolicyId, year, period);
            startDate = Convert.ToDateTime(dateObj["startDate"]);
            endDate = Convert.ToDateTime(dateObj["endDate"]);
            // Dates are written as ODBC {ts'yyyy-MM-dd'} literals, so any time part is dropped.
            string strStartDate = string.Format("{0}", string.Concat("{ts'" + startDate.ToString("yyyy-MM-dd") + "'}"));
            string strLastDate = string.Format("{0}", string.Concat("{ts'" + endDate.ToString("yyyy-MM-dd") + "'}"));
            // The range is half-open. A record dated on the start date is included, and one dated
            // on the end date is not.
            return string.Format("T1.FDATE>={0} AND T1.FDATE < {1}", strStartDate, strLastDate);
        }

        public string UpdateFBillTypeName(string strTempTable)
        {
            // Fills the bill type id of SPO and REM rows still holding a space, from the order
            // type record with the same order number, sequence and type. The EXISTS clause keeps
            // rows without such a record at a space instead of setting them to null.
            StringBuilder strUpdate = new StringBuilder(4 * 1024);
            strUpdate.AppendFormat(" UPDATE {0} AS T0 SET (FBILLTYPEID) =", strTempTable);
            strUpdate.AppendFormat(" (SELECT DISTINCT type1.FBILLTYPEID FROM {0} type1     ", "T_CB_PROORDERTYPE");
            strUpdate.AppendFormat(" WHERE T0.FPROORDERTYPE IN ('{0}','{1}') and T0.FBILLTYPEID = ' '",
                ProOrderType.SPO.ToString(), ProOrderType.REM.ToString());
            strUpdate.Append(" AND TYPE1.FNUMBER = T0.FPROORDERNO AND type1.FSEQ = T0.FPROORDERSEQ AND TYPE1.FPROORDERTYPE=T0.FPROORDERTYPE)");
            strUpdate.AppendFormat(" WHERE T0.FPROORDERTYPE IN ('{0}','{1}') and T0.FBILLTYPEID = ' '",
                ProOrderType.SPO.ToString(), ProOrderType.REM.ToString());
            strUpdate.AppendFormat(" AND EXISTS (SELECT 1 FROM {0} type2 WHERE type2.FNUMBER = T0.FPROORDERNO AND type2.FSEQ = T0.FPROORDERSEQ AND type2.FPROORDERTYPE=T0.FPROORDERTYPE)", "T_CB_PROORDERTYPE");
            return strUpdate.ToString();
        }
        #endregion
    }
}
