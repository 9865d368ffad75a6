/*
 * Builds the title block, the column layout and the temp-table data for a cost calculation bill
 * report on top of AbstractCBReportService. BuilderReportSqlAndTempTable reads the report
 * parameters and the custom filter into FilterCondition, CostCalRptPara, PriceDigits and
 * IndirectExpenseCostItemId. It then creates an indexed session temp table and passes it through
 * MaterialExpSql, CombineActivityCost and SumGist. GetReportTitles and GetReportHeaders shape
 * their output from the same FilterCondition, so they only reflect the user's filter once that
 * method has replaced the empty condition made by the constructor. The header layout switches
 * whole column groups on SumGist, ShowWay, IsShowMaterial, IsShowDetailByExpense and
 * IsSFCostCalBill.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.CostItemMatchSet;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 成本计算单报表
    /// </summary>
    [Description("成本计算单报表")]
    public partial class CostCalBillRpt : AbstractCBReportService
    {
        /// <summary>
        /// 过滤条件
        /// </summary>
        protected CostCalBillFilterCondition FilterCondition { get; set; }
        protected string FilterString = string.Empty;
        /// <summary>
        /// 获取间接费用的对应成本项目的ID
        /// </summary>
        protected long IndirectExpenseCostItemId { get; set; }
        /// <summary>
        /// 是否生成标准成本计算单
        /// </summary>
        protected bool IsSFCostCalBill = false;
        /// <summary>
        /// Built in BuilderReportSqlAndTempTable from the context and the freshly converted
        /// FilterCondition, so it is only in step with the filter after that method has run.
        /// </summary>
        protected CostCalBillRptPara CostCalRptPara { get; set; }
        /// <summary>
        /// Read from the FNoBillInfoToSubRow report parameter in BuilderReportSqlAndTempTable;
        /// nothing in the members shown here reads it back.
        /// </summary>
        protected bool NoBillInfoRptDsgSubPara { get; set; }
        public CostCalBillRpt()
        {
            // Gives GetReportTitles and GetReportHeaders a non-null condition to read before
            // BuilderReportSqlAndTempTable swaps in the one converted from the user's filter.
            FilterCondition = new CostCalBillFilterCondition();
        }
        /// <summary>
        /// Amount precision. It comes from the FPRICEDIGITS parameter, and a negative value is
        /// replaced by the decimal count of the accounting policy's currency.
        /// </summary>
        protected int PriceDigits { get; set; }
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            var titles = new ReportTitles();
            // When the condition does not pass IsValid, an empty title set is returned and none of
            // the custom filter objects below are dereferenced.
            if (!FilterCondition.IsValid())
            {
                return titles;
            }
            // Each of the four titles below takes the Name of a base-data object picked in the
            // custom filter, so all four of those fields have to be filled for this to succeed.
            var customFilter = filter.FilterParameter.CustomFilter;
            titles.AddTitle("FACCTGSYSTEMNAME", customFilter.GetValue<DynamicObject>("ACCTGSYSTEMID")["Name"].ToString());//使用会计体系
            titles.AddTitle("FACCTGORGNAME", customFilter.GetValue<DynamicObject>("ACCTGORGID")["Name"].ToString());//核算组织
            titles.AddTitle("FACCTPOLICYNAME", customFilter.GetValue<DynamicObject>("ACCTPOLICYID")["Name"].ToString());//成本核算体系
            titles.AddTitle("FCurrencyNAME", customFilter.GetValue<DynamicObject>("CurrencyID")["Name"].ToString());//本位币
            // Period range text built from start and end year/period. For example, Year 2023,
            // Period 1, EndYear 2023 and EndPeriod 3 fill the four placeholders in that order.
            titles.AddTitle("FPERIOD", string.Format(ResManager.LoadKDString("{0}年{1}期-{2}年{3}期", "003215000009708", SubSystemType.FIN), FilterCondition.Year, FilterCondition.Period, FilterCondition.EndYear, FilterCondition.EndPeriod));//会计期间
            return titles;
        }

        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            var header = new ReportHeader();
            header.AddChild("FYearPeriod", new LocaleValue(ResManager.LoadKDString("年期", "003215000010514", SubSystemType.FIN)));
            // A blank SumGist means no summarising, so the sales order and work-order level
            // columns are only added in that case.
            if (string.IsNullOrWhiteSpace(FilterCondition.SumGist))
            {
                header.AddChild("FOrderBillNo", new LocaleValue(ResManager.LoadKDString("销售订单号", "003215000009709", SubSystemType.FIN), LCID));
                header.AddChild("FOrderBillSeq", new LocaleValue(ResManager.LoadKDString("销售订单行号", "003215000009710", SubSystemType.FIN), LCID));
                header.AddChild("FPRODUCTEDTYPE", new LocaleValue(ResManager.LoadKDString("生产类型", "003215000008935", SubSystemType.FIN), LCID));
                header.AddChild("FBILLTYPENAME", new LocaleValue(ResManager.LoadKDString("单据类型", "003215000009046", SubSystemType.FIN), LCID));
                header.AddChild("FPRODUCTNO", new LocaleValue(ResManager.LoadKDString("工单编号", "003215000008938", SubSystemType.FIN), LCID));
                header.AddChild("FBILLSeq", new LocaleValue(ResManager.LoadKDString("工单行号", "003215000008941", SubSystemType.FIN), LCID));
                header.AddChild("FBILLSTATUS", new LocaleValue(ResManager.LoadKDString("业务状态", "003215000023186", SubSystemType.FIN), LCID));
            }
            // Product columns are dropped only when SumGist is "3", and cost-center columns only
            // when it is "1". Blank or any other value such as "2" keeps both groups, so "1" gives
            // a product-only layout and "3" a cost-center-only layout.
            if (!FilterCondition.SumGist.Equals("3"))
            {
                header.AddChild("FPRODUCTID_FNUMBER", new LocaleValue(ResManager.LoadKDString("产品编码", "003215000008944", SubSystemType.FIN), LCID));
                header.AddChild("FPRODUCTID_FNAME", new LocaleValue(ResManager.LoadKDString("产品名称", "003215000008947", SubSystemType.FIN), LCID));
                header.AddChild("FSPECIFICATION", new LocaleValue(ResManager.LoadKDString("规格型号", "003215000008950", SubSystemType.FIN), LCID));
                header.AddChild("FBASICUNITFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("基本单位", "003215000009073", SubSystemType.FIN), LCID));
            }

            if (!FilterCondition.SumGist.Equals("1"))
            {
                header.AddChild("FCOSTCENTERNUMBER", new LocaleValue(ResManager.LoadKDString("成本中心编码", "003215000008926", SubSystemType.FIN), LCID));
                header.AddChild("FCOSTCENTERNAME", new LocaleValue(ResManager.LoadKDString("成本中心名称", "003215000008929", SubSystemType.FIN), LCID));
            }
            // BOM, batch, tracking number and auxiliary property are bill-level details, so like
            // the order and work-order group they only appear when SumGist is blank.
            if (string.IsNullOrWhiteSpace(FilterCondition.SumGist))
            {
                header.AddChild("FBOMNUMBERFIELD_FNUMBER", new LocaleValue(ResManager.LoadKDString("BOM版本", "003215000010497", SubSystemType.FIN), LCID));
                header.AddChild("FBATCHFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("批号", "003215000009061", SubSystemType.FIN), LCID));
                header.AddChild("FMTONO", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "003215000010899", SubSystemType.FIN), LCID));
                header.AddChild("FAIDPROPERTYFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("辅助属性", "003215000008992", SubSystemType.FIN), LCID));

            }
            // Planned quantity is a decimal column added for every SumGist and ShowWay
            // combination.
            header.AddChild("FPlanQty", new LocaleValue(ResManager.LoadKDString("计划产量", "003215000009711", SubSystemType.FIN), LCID),
                               SqlStorageType.SqlDecimal, true);


            // ShowCost adds none of the breakdown columns. ShowByItem adds cost item columns,
            // IsShowMaterial adds child material columns, and expense item columns appear with
            // ShowByExpense or with the IsShowDetailByExpense flag even under ShowByItem.
            if (FilterCondition.ShowWay != CBCA_RptCostShowType.ShowCost)
            {
                if (FilterCondition.ShowWay == CBCA_RptCostShowType.ShowByItem)
                {
                    header.AddChild("FCOSTITEMID_FNUMBER", new LocaleValue(ResManager.LoadKDString("成本项目编码", "003215000010893", SubSystemType.FIN), LCID));
                    header.AddChild("FCOSTITEMID_FNAME", new LocaleValue(ResManager.LoadKDString("成本项目名称", "003215000010894", SubSystemType.FIN), LCID));
                }
                if (FilterCondition.IsShowMaterial)
                {
                    header.AddChild("FMATERIALFIELD_FNUMBER", new LocaleValue(ResManager.LoadKDString("子项物料编码", "003215000009712", SubSystemType.FIN), LCID));
                    header.AddChild("FMATERIALFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("子项物料名称", "003215000009713", SubSystemType.FIN), LCID));
                }
                if (FilterCondition.IsShowDetailByExpense || FilterCondition.ShowWay == CBCA_RptCostShowType.ShowByExpense)
                {
                    header.AddChild("FEXPENSEITEMFIELD_FNUMBER", new LocaleValue(ResManager.LoadKDString("费用项目编码", "003215000009082", SubSystemType.FIN), LCID));
                    header.AddChild("FEXPENSEITEMFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("费用项目名称", "003215000009085", SubSystemType.FIN), LCID));
                }

            }
            // AddChild with no key creates a captioned group, and the quantity/amount pair added
            // to it sits beneath that caption. The same pattern repeats for each stage that
            // follows.
            var headerQc = header.AddChild();
            headerQc.Caption = new LocaleValue(ResManager.LoadKDString("期初调整", "003215000014711", SubSystemType.FIN), LCID);
            headerQc.AddChild("FAdjCurrInputQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);
            headerQc.AddChild("FAdjCurrInputAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);

            var headerQallCost = header.AddChild();
            headerQallCost.Caption = new LocaleValue(ResManager.LoadKDString("期初在产品", "003215000009714", SubSystemType.FIN), LCID);
            headerQallCost.AddChild("FBeginQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);
            headerQallCost.AddChild("FBeginAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);

            var headerCc = header.AddChild();
            headerCc.Caption = new LocaleValue(ResManager.LoadKDString("本期投入", "003215000009715", SubSystemType.FIN), LCID);
            headerCc.AddChild("FCurrInputQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);
            headerCc.AddChild("FCurrInputAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);

            var headerDc = header.AddChild();
            headerDc.Caption = new LocaleValue(ResManager.LoadKDString("累计投入", "003215000009716", SubSystemType.FIN), LCID);
            headerDc.AddChild("FSumInputQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);
            headerDc.AddChild("FSumInputAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);

            var headerQmc = header.AddChild();
            headerQmc.Caption = new LocaleValue(ResManager.LoadKDString("期末在产品", "003215000009717", SubSystemType.FIN), LCID);
            headerQmc.AddChild("FEndQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);
            headerQmc.AddChild("FEndAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);

            var headerBqcc = header.AddChild();
            headerBqcc.Caption = new LocaleValue(ResManager.LoadKDString("本期完工", "003215000009718", SubSystemType.FIN), LCID);
            headerBqcc.AddChild("FCompleteQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);
            // The completion group carries unit consumption and unit cost between quantity and
            // amount, unlike the quantity/amount-only groups before it.
            headerBqcc.AddChild("FProductUseQty", new LocaleValue(ResManager.LoadKDString("单耗", "003215000013791", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);
            headerBqcc.AddChild("FProductUseCost", new LocaleValue(ResManager.LoadKDString("单位成本", "003215000013792", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);
            headerBqcc.AddChild("FCompleteAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);
            // The WIP allocation standard column is shown only when costs are listed by cost item
            // and the report is not a standard cost calculation bill. It is added after the
            // current completion group and before the cumulative inbound groups.
            if (FilterCondition.ShowWay == CBCA_RptCostShowType.ShowByItem && !IsSFCostCalBill)
            {
                header.AddChild("FALLOSTD_FNAME", new LocaleValue(ResManager.LoadKDString("在产品分配标准", "003215000022435", SubSystemType.FIN), LCID));
            }

            var headerLjJsjRk = header.AddChild();
            headerLjJsjRk.Caption = new LocaleValue(ResManager.LoadKDString("累计合格品入库", "003215000009719", SubSystemType.FIN), LCID);
            headerLjJsjRk.AddChild("FSumQualifiedInQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);
            headerLjJsjRk.AddChild("FSumQualifiedInAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);

            var headerLjBljRk = header.AddChild();
            headerLjBljRk.Caption = new LocaleValue(ResManager.LoadKDString("累计不良品入库", "003215000009720", SubSystemType.FIN), LCID);
            headerLjBljRk.AddChild("FSumDysInQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);
            headerLjBljRk.AddChild("FSumDysInAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);

            var headerLjFpRk = header.AddChild();
            headerLjFpRk.Caption = new LocaleValue(ResManager.LoadKDString("累计废品入库", "003215000009721", SubSystemType.FIN), LCID);
            headerLjFpRk.AddChild("FSumWasteInQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);
            headerLjFpRk.AddChild("FSumWasteInAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);

            var headerLjBqwg = header.AddChild();
            headerLjBqwg.Caption = new LocaleValue(ResManager.LoadKDString("累计完工", "003215000009722", SubSystemType.FIN), LCID);
            headerLjBqwg.AddChild("FSumCompleteQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);
            headerLjBqwg.AddChild("FSumProductUseQty", new LocaleValue(ResManager.LoadKDString("单耗", "003215000013791", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);
            headerLjBqwg.AddChild("FSumProductUseCost", new LocaleValue(ResManager.LoadKDString("单位成本", "003215000013792", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);
            headerLjBqwg.AddChild("FSumCompleteAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FIN), LCID),
                              SqlStorageType.SqlDecimal, true);

            // Runs once every column has been added to the header.
            GenerateDecimalControlField();
            return header;
        }

        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The base implementation runs first, and the fields it may set up stay available to
            // the steps below.
            base.BuilderReportSqlAndTempTable(filter, tableName);
            var filterParameter = filter.FilterParameter.CustomFilter;
            PriceDigits = filter.ParameterData.GetValue<int>("FPRICEDIGITS");//金额精度
            // A negative precision parameter counts as unset. The fallback looks up the currency
            // tied to the chosen accounting policy and uses its decimal count instead.
            if (PriceDigits < 0)
            {
                int decimalMax = 0;
                long id = CommonFunction.GetCurrencyIDByAcctPolicy(Context, filterParameter.GetValue<long>("ACCTPOLICYID_Id"));
                CommonFunction.GetCurrencyDecimal(Context, id, out decimalMax);
                PriceDigits = decimalMax;
            }
            NoBillInfoRptDsgSubPara = filter.ParameterData.GetValue<bool>("FNoBillInfoToSubRow");//不带上单据信息
            // Sets the report that drill-down from a row opens.
            this.ReportProperty.DetailReportId = "CB_MATERIALCOSTRPT";
            // Runs before the filter is converted, so FilterCondition is replaced only after the
            // parent filter parameters have been read.
            GetParentFilterParameter(filter);
            // A fresh condition is created on each build, so nothing from an earlier query or from
            // the constructor's empty instance carries over.
            FilterCondition = new CostCalBillFilterCondition();
            ConvertCustomFilterToCondition(filter, FilterCondition);
            CostCalRptPara = new CostCalBillRptPara(Context, FilterCondition);
            // Cost item match settings are loaded for the accounting organisation held in the
            // newly converted condition, so this has to follow ConvertCustomFilterToCondition.
            List<CostItemMatchSetForCB> cbcSetResults = CommonFunction.GetCostItemMatchSetForCB(Context,
                FilterCondition.AcntOrgId);
            // Takes the cost item of the first setting whose cost center type is overhead fee
            // cost, expense type is YF and cost item id is positive. FirstOrDefault leaves 0 when
            // no setting matches.
            IndirectExpenseCostItemId = cbcSetResults.Where(r =>
                r.CostCenterAttribute == CostCenterBizType.OverheadFeeCost &&
                r.ExpenseType == ExpenseType.YF &&
                r.CostItemId > 0).Select(r => r.CostItemId).FirstOrDefault();
            // The temp table, its indexes and the three fill steps all run inside one session
            // scope.
            using (new SessionScope())
            {
                // Creates a session temp table with the columns defined by CreateTempTableByFields
                // and returns its actual name, which every later statement uses.
                string tempTableName = DBUtils.CreateSessionTemplateTable(Context, "TM_CB_COSTCALBILLRPT",
                    CreateTempTableByFields());
                // The first index covers FPRODUCTDIMEID, and the second covers FCOSTITEMID, FID
                // and FBILLNOSEQ in that column order. Both are created before any of the fill
                // steps run.
                string idx = string.Format(" CREATE INDEX {0} ON {1} (FPRODUCTDIMEID)",
                    CommonFunction.GetTempTableIndexName(""), tempTableName);
                DBUtils.CreateSessionTemplateTableIndex(Context, idx);
                idx = string.Format(" CREATE INDEX {0} ON {1} (FCOSTITEMID ,FID ,FBILLNOSEQ)",
                   CommonFunction.GetTempTableIndexName(""), tempTableName);
                DBUtils.CreateSessionTemplateTableIndex(Context, idx);
                // The three steps run in a fixed order against the same temp table:
                // MaterialExpSql, then CombineActivityCost with the current condition, then
                // SumGist, which also receives the report's own tableName.
                MaterialExpSql(tempTableName);
                CombineActivityCost(tempTableName, FilterCondition);
                SumGist(tempTableName, tableName);
            }


        }
    }
}
