/*
 * Builds a sales-order cost tracking report through a chain of temporary tables.
 * ConvertCustomFilterToCondition turns the filter form into an OrderCostTrackCondition and fixes
 * the year-period cutoff. BuilderReportSqlAndTempTable then fills a helper table with one row per
 * order entry and production row, merges those rows into per-entry totals and rates, and writes
 * one summary row per order entry into a session work table. Cost-center rows are added unless the
 * synthetical switch is on, and per-cost-item amount rows are added when cost items are shown;
 * both join back to the summary rows, so those must be inserted first. Finally the work table is
 * copied, with a sequence column, into the framework's report table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.Acctg;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 销售订单成本跟踪表
    /// </summary>
    [Description("销售订单成本跟踪表")]
    public class OrderCostTrackRpt : AbstractCBReportService
    {
        /// <summary>
        /// 报表数据过滤条件
        /// </summary>
        public OrderCostTrackCondition FilterCondition { get; set; }
        /// <summary>
        /// 产品成本明细表
        /// </summary>
        string CB_PROORDERINFO { get; set; }
        /// <summary>
        /// 成本计算费用数据
        /// </summary>       
        string CB_COSTCALEXPENSE { get; set; }
        /// <summary>
        /// 成本核算费用项目数据
        /// </summary>        
        string CB_COSTCALEXPENSEDETAIL { get; set; }

        /// <summary>
        /// 当前会计年期=会期开始年*100+会计起始期，期末会计年期>当前会计年期时取当前会计年期
        /// </summary>
        int CurYearPeriod { get; set; }
        /// <summary>
        /// 结束年字段
        /// </summary>
        public override string EndYearName
        {
            get
            {
                return "FEndYear";
            }
        }
        /// <summary>
        /// 结束期间字段
        /// </summary>
        public override string EndPeriodName
        {
            get
            {
                return "FEndPeriod";
            }
        }

        /// <summary>
        /// Gives FilterCondition a default instance, so GetReportTitles and GetReportHeaders have
        /// an object to read before BuilderReportSqlAndTempTable replaces it with one filled from
        /// the filter.
        /// </summary>
        public OrderCostTrackRpt()
        {
            FilterCondition = new OrderCostTrackCondition();
        }

        /// <summary>
        /// Localized subtotal label. InsertSalesIntoTMTable writes it into FPRODUCTNO of every
        /// per-order-entry summary row, and those are the only rows that carry an order number.
        /// </summary>
        private string StrTotal 
        {
            get { return  ResManager.LoadKDString("小计", "003215000009707", SubSystemType.FIN); }
        }

        #region 基类
        /// <summary>
        /// 增加需要自动资源分包的表
        /// </summary>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            // Starts from the base class list so its tables stay registered, then adds the three
            // cost tables this report reads.
            List<Tuple<string, bool?>> tablesNeedSplit = base.AddNeedSplitTable();
            // Each table is registered under both flag values. ConvertCustomFilterToCondition
            // later resolves the names with GetTable(..., true), and the resolved names are the
            // ones the SQL in this class joins as CB_PROORDERINFO, CB_COSTCALEXPENSE and
            // CB_COSTCALEXPENSEDETAIL.
            tablesNeedSplit.Add(new Tuple<string, bool?>("T_CB_PROORDERINFO", true));
            tablesNeedSplit.Add(new Tuple<string, bool?>("T_CB_PROORDERINFO", false));
            tablesNeedSplit.Add(new Tuple<string, bool?>("T_CB_CostCalExpense", true));
            tablesNeedSplit.Add(new Tuple<string, bool?>("T_CB_CostCalExpense", false));
            tablesNeedSplit.Add(new Tuple<string, bool?>("T_CB_CostCalExpenseDetail", true));
            tablesNeedSplit.Add(new Tuple<string, bool?>("T_CB_CostCalExpenseDetail", false));
            return tablesNeedSplit;
        }

        /// <summary>
        /// 获取报表合计行列
        /// </summary> 
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Restricts the grand total to rows with a non-blank order number. Only
            // InsertSalesIntoTMTable fills FOrderBillNo. Cost-center and cost-item rows keep the
            // column default of a single space, so their amounts, which break down the same
            // order-entry figures, are not added into the total a second time.
            filter.SumFilter = string.Format(" FOrderBillNo<>' ' ");
            // Only quantity and amount columns are summed. The three rate columns are left out, so
            // the total row never shows a sum of percentages.
            return new List<SummaryField>
            {
                new SummaryField("FBillQty",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FNoProductQty",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FSumProductQty",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FBeginQty",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FSumQualifiedInQty",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FSumDysInQty",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FSumWasteInQty",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FEndQty",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FSumProductAmount",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FBeginAmount",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FSumQualifiedInAmount",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FSumDysInAmount",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FSumWasteInAmount",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FSumCompleteAmount",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FEndAmount",BOSEnums.Enu_SummaryType.SUM),
                 new SummaryField("FSumCompleteQty",BOSEnums.Enu_SummaryType.SUM),
            };
        }

        /// <summary>
        /// 生成报表头信息
        /// </summary> 
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles reportTitles = new ReportTitles();
            //报表过滤条件不符合时，直接返回报表头
            if (!FilterCondition.IsValid())
            {
                return reportTitles;
            }
            // Titles read the Name of the referenced accounting system, org, policy and currency
            // objects straight from the custom filter. The period and date texts come from
            // FilterCondition, which holds the values set during the last
            // BuilderReportSqlAndTempTable run.
            DynamicObject customerInfo = filter.FilterParameter.CustomFilter;
            //会计信息
            reportTitles.AddTitle("FACCTGSYSTEMNAME", customerInfo.GetValue<DynamicObject>("ACCTGSYSTEMID")["Name"].ToString());
            reportTitles.AddTitle("FACCTGORGNAME", customerInfo.GetValue<DynamicObject>("ACCTGORGID")["Name"].ToString());
            reportTitles.AddTitle("FACCTPOLICYNAME", customerInfo.GetValue<DynamicObject>("ACCTPOLICYID")["Name"].ToString());
            reportTitles.AddTitle("FCurrencyNAME", customerInfo.GetValue<DynamicObject>("CurrencyID")["Name"].ToString());
            // Only the end year and period are formatted into the localized year-period pattern;
            // the start year and period are not shown in the title.
            reportTitles.AddTitle("FCostPeriodRange", string.Format(ResManager.LoadKDString("{0}年{1}期", "003215000008917", SubSystemType.FIN), FilterCondition.EndYear, FilterCondition.EndPeriod));
            // ToShortDateString formats the order date range in the current thread culture.
            reportTitles.AddTitle("FOrderDateRange", string.Format(ResManager.LoadKDString("{0} 至 {1}", "003215000010898", SubSystemType.FIN), FilterCondition.StartDate.ToShortDateString(), FilterCondition.EndDate.ToShortDateString()));
            return reportTitles;
        }

        /// <summary>
        /// 报表头
        /// </summary>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // Each key added here is also a column that TransferDataToRptTable selects into the
            // report table, so renaming a column means changing both places and the work table
            // schema.
            ReportHeader header = new ReportHeader();
             
            header.AddChild("FOrderBillDate", new LocaleValue(ResManager.LoadKDString("销售订单日期", "003215000021433", SubSystemType.FIN), LCID), SqlStorageType.SqlSmalldatetime, true);
            
            header.AddChild("FOrderBillNo", new LocaleValue(ResManager.LoadKDString("销售订单号", "003215000009709", SubSystemType.FIN), LCID));
            
            header.AddChild("FOrderBillSeq", new LocaleValue(ResManager.LoadKDString("销售订单行号", "003215000009710", SubSystemType.FIN), LCID));

            header.AddChild("FPRODUCTID_FNUMBER", new LocaleValue(ResManager.LoadKDString("产品编码", "003215000008944", SubSystemType.FIN), LCID));
            
            header.AddChild("FPRODUCTID_FNAME", new LocaleValue(ResManager.LoadKDString("产品名称", "003215000008947", SubSystemType.FIN), LCID));
            
            header.AddChild("FSPECIFICATION", new LocaleValue(ResManager.LoadKDString("规格型号", "003215000008950", SubSystemType.FIN), LCID));

            header.AddChild("FBOMNUMBERFIELD_FNUMBER", new LocaleValue(ResManager.LoadKDString("BOM版本", "003215000010497", SubSystemType.FIN), LCID));
            
            header.AddChild("FBATCHFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("批号", "003215000009061", SubSystemType.FIN), LCID));

            header.AddChild("FAIDPROPERTYFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("辅助属性", "003215000008992", SubSystemType.FIN), LCID));

            header.AddChild("FMtoNo", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "003215000010899", SubSystemType.FIN)));
            
            header.AddChild("FBASICUNITFIELD_FNAME", new LocaleValue(ResManager.LoadKDString("基本单位", "003215000009073", SubSystemType.FIN), LCID));
                        
            header.AddChild("FBillQty", new LocaleValue(ResManager.LoadKDString("订单数量", "003215000010900", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);
            
            header.AddChild("FNoProductQty", new LocaleValue(ResManager.LoadKDString("未投产数量", "003215000010901", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);

            // Cost center, production type and work order columns are shown only in
            // non-synthetical mode, which is also the only mode in which
            // BuilderReportSqlAndTempTable inserts cost-center rows. In synthetical mode these
            // columns still exist in the data but the header leaves them out.
            if (!FilterCondition.Synthetical)
            {
                header.AddChild("FCOSTCENTERNUMBER", new LocaleValue(ResManager.LoadKDString("成本中心编码", "003215000008926", SubSystemType.FIN), LCID));
                
                header.AddChild("FCOSTCENTERNAME", new LocaleValue(ResManager.LoadKDString("成本中心名称", "003215000008929", SubSystemType.FIN), LCID));
                
                header.AddChild("FPRODUCTEDTYPE", new LocaleValue(ResManager.LoadKDString("生产类型", "003215000008935", SubSystemType.FIN), LCID));
                
                header.AddChild("FPRODUCTNO", new LocaleValue(ResManager.LoadKDString("工单编号", "003215000008938", SubSystemType.FIN), LCID));
                
                header.AddChild("FBILLSeq", new LocaleValue(ResManager.LoadKDString("工单行号", "003215000008941", SubSystemType.FIN), LCID));
            }
            
            // Cost item columns appear only when ShowCostItem is set, which is also the only case
            // in which GetCostItemData adds cost-item rows.
            if (FilterCondition.ShowCostItem)
            {
                header.AddChild("FCOSTITEMID_FNUMBER", new LocaleValue(ResManager.LoadKDString("成本项目编码", "003215000010893", SubSystemType.FIN), LCID));
                
                header.AddChild("FCOSTITEMID_FNAME", new LocaleValue(ResManager.LoadKDString("成本项目名称", "003215000010894", SubSystemType.FIN), LCID));
            }

            //累计投产
            ListHeader sumProductHeader = header.AddChild();
            // Each group is a captionless child that is given a caption and two leaf columns,
            // quantity and amount. The same pattern repeats for the inbound, completion and ending
            // work-in-process groups below.
            sumProductHeader.Caption = new LocaleValue(ResManager.LoadKDString("累计投产", "003215000010902", SubSystemType.FIN));
            sumProductHeader.AddChild("FSumProductQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
            sumProductHeader.AddChild("FSumProductAmount", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
            
            //累计合格品入库
            ListHeader qualifiedInHeader = header.AddChild();
            qualifiedInHeader.Caption = new LocaleValue(ResManager.LoadKDString("累计合格品入库", "003215000009719", SubSystemType.FIN), LCID);
            qualifiedInHeader.AddChild("FSumQualifiedInQty",new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
            qualifiedInHeader.AddChild("FSumQualifiedInAmount",new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);

            //累计不良品入库
            ListHeader defectiveInHeader = header.AddChild();
            defectiveInHeader.Caption = new LocaleValue(ResManager.LoadKDString("累计不良品入库", "003215000009720", SubSystemType.FIN), LCID);
            defectiveInHeader.AddChild("FSumDysInQty",new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
            defectiveInHeader.AddChild("FSumDysInAmount",new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);

            //累计废品入库
            ListHeader scrapInHeader = header.AddChild();
            scrapInHeader.Caption = new LocaleValue(ResManager.LoadKDString("累计废品入库", "003215000009721", SubSystemType.FIN), LCID);
            scrapInHeader.AddChild("FSumWasteInQty",new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
            scrapInHeader.AddChild("FSumWasteInAmount",new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);

            //累计完工
            ListHeader completedHeader = header.AddChild();
            completedHeader.Caption = new LocaleValue(ResManager.LoadKDString("累计完工", "003215000009722", SubSystemType.FIN), LCID);
            completedHeader.AddChild("FSumCompleteQty",new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
            completedHeader.AddChild("FSumCompleteAmount",new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);

            //期末在产品
            ListHeader endWipHeader = header.AddChild();
            endWipHeader.Caption = new LocaleValue(ResManager.LoadKDString("期末在产品", "003215000009717", SubSystemType.FIN));
            endWipHeader.AddChild("FEndQty",new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
            endWipHeader.AddChild("FEndAmount",new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FIN), LCID), SqlStorageType.SqlDecimal, true);
            
            // The three rate columns hold percentages that the SQL has already multiplied by 100.
            // For example, 45 qualified out of 60 completed shows as 75, not 0.75.
            header.AddChild("FQualifiedInRate", new LocaleValue(ResManager.LoadKDString("合格率%", "003215000010904", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);
            
            header.AddChild("FDysInRate", new LocaleValue(ResManager.LoadKDString("不良率%", "003215000010905", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);
            
            header.AddChild("FWasteInRte", new LocaleValue(ResManager.LoadKDString("废品率%", "003215000010906", SubSystemType.FIN)), SqlStorageType.SqlDecimal, true);

            // Called here so the decimal mapping is registered every time the header is built.
            GenerateDecimalControlField();
            
            return header;
        }

        /// <summary>
        /// 加载年度金额数量精度
        /// </summary>
        public override void GenerateDecimalControlField()
        {
            // Each entry tells the grid to round a display column using a digit count stored in
            // another column of the same row. Quantities use FQTYDIGITS (the base unit precision),
            // amounts use FAMOUNTDIGITS (the currency's digits), and rates use FRATEDIGITS, which
            // the queries fix at 2.
            List<DecimalControlField> decimalControlFieldList = new List<DecimalControlField>();
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FBillQty", DecimalControlFieldName = "FQTYDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FNoProductQty", DecimalControlFieldName = "FQTYDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FBeginQty", DecimalControlFieldName = "FQTYDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FEndQty", DecimalControlFieldName = "FQTYDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumQualifiedInQty", DecimalControlFieldName = "FQTYDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumDysInQty", DecimalControlFieldName = "FQTYDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumWasteInQty", DecimalControlFieldName = "FQTYDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumCompleteQty", DecimalControlFieldName = "FQTYDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FBeginAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FNoProductAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FEndAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumQualifiedInAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumDysInAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumWasteInAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumCompleteAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FQualifiedInRate", DecimalControlFieldName = "FRATEDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FDysInRate", DecimalControlFieldName = "FRATEDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FWasteInRte", DecimalControlFieldName = "FRATEDIGITS" });
            ReportProperty.DecimalControlFieldList = decimalControlFieldList;
        }
        #endregion
        /// <summary>
        /// 将自定义过滤条件中的数据转换到查询语句类中
        /// </summary>
        public override void ConvertCustomFilterToCondition(IRptParams filter, AbstractFilterCondition condition)
        {
            #region 获取通用报表参数
            // Resolved before the null check below, so the table name properties are set on every
            // call, even when the filter is empty.
            CB_PROORDERINFO = GetTable("T_CB_PROORDERINFO", true);
            CB_COSTCALEXPENSE = GetTable("T_CB_CostCalExpense", true);
            CB_COSTCALEXPENSEDETAIL = GetTable("T_CB_CostCalExpenseDetail", true);
            #endregion
            OrderCostTrackCondition cond = condition as OrderCostTrackCondition;
            // With no custom filter, the condition keeps whatever defaults OrderCostTrackCondition
            // has, and CurYearPeriod keeps its previous value.
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                return;
            }
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            //会计信息
            cond.AcntSystemId = customFilter.GetValue<long>("ACCTGSYSTEMID_Id");
            cond.AcntOrgId = customFilter.GetValue<long>("ACCTGORGID_Id");
            cond.AcntPolicyId = customFilter.GetValue<long>("ACCTPOLICYID_Id");
            cond.CurrencyId = customFilter.GetValue<long>("CurrencyID_Id");
            //会计期间
            cond.Year = customFilter.GetValue<int>("Year");
            cond.Period = customFilter.GetValue<int>("Period");
            cond.EndYear = customFilter.GetValue<int>("FENDYEAR");
            cond.EndPeriod = customFilter.GetValue<int>("FENDPERIOD");
            //取值方案
            cond.DimeId = CommonFunction.GetDimensionIDByAcctPolicy(Context, cond.AcntSystemId, cond.AcntOrgId, cond.AcntPolicyId);
            //汇总折分
            cond.Synthetical = customFilter.GetValue<bool>("FSynthetical",false);
            // Both switches default to false when the filter lacks them, meaning cost-center
            // detail is shown and cost items are hidden.
            cond.ShowCostItem = customFilter.GetValue<bool>("FShowCostItem",false);

            //订单开始日期
            DateTime dt = CommonFunction.GetSystemTime(Context);
            // Missing dates fall back to the system time. Because GetWhereSql always applies both
            // bounds, an absent bound becomes the current moment rather than an open end.
            cond.StartDate = customFilter.GetValue<DateTime>("STARTDATE", dt );
            cond.EndDate = customFilter.GetValue<DateTime>("ENDDATE", dt);

            // A range bound is set only when the referenced material or order has a positive id.
            // Its Number then becomes a text bound in GetWhereSql; an unset bound adds no
            // condition.
            if (customFilter.GetValue<long>("STARTMATERIALID_Id") > 0)
            {
                cond.StartProductNumber = (customFilter["STARTMATERIALID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<long>("ENDMATERIALID_Id") > 0)
            {
                cond.EndProductNumber = (customFilter["ENDMATERIALID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<long>("FSTARTORDERID_Id") > 0)
            {
                cond.StartBillNo = (customFilter["FSTARTORDERID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<long>("FENDORDERID_Id") > 0)
            {
                cond.EndBillNo = (customFilter["FENDORDERID"] as DynamicObject)["Number"].ToString();
            }
            //期初、期末会计期间
            Hs_OutAcctgTable[] acctgs = CommonFunction.GetOrmInfos<Hs_OutAcctgTable>(Context, string.Format("FDIMENSIONID={0} ", FilterCondition.DimeId));
            cond.StartAcctgId = GetStartAcctgId(acctgs);
            cond.EndAcctgId = GetEndAcctgId(acctgs);


            #region 金额小数位
            // Reads the current year and period of the HS ledger for the chosen system, org and
            // policy.
            JSONObject dic = AppServiceContext.CommonService.GetSystemCurYearPeriod(Context, condition.AcntSystemId, condition.AcntOrgId, condition.AcntPolicyId, "HS");
            //期末会计年期
            int endyearperiod = cond.EndYear * 100 + cond.EndPeriod;
            //当前会计年期
            CurYearPeriod = Convert.ToInt32(dic["CurYear"]) * 100 + Convert.ToInt32(dic["CurPeriod"]);
            // CurYearPeriod ends up as the smaller of the ledger's current year-period and the
            // report end, both coded as year*100+period. For example, a current code of 1507 and
            // an end code of 1412 leave 1412. Begin and end amounts use only that exact period;
            // cumulative amounts use every period up to it.
            if (endyearperiod < CurYearPeriod)
            {
                CurYearPeriod = endyearperiod;
            }
            // Amount digits come from the selected currency and fall back to 0 when the currency
            // is not found.
            cond.AmountDigits = GetAmountDigits();

            #endregion


        }
        /// <summary>
        /// 创建报表临时表
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            base.BuilderReportSqlAndTempTable(filter, tableName);
            #region 生成报表数据
            // A fresh condition is built on each run, so values from an earlier filter never carry
            // over. Every helper method below reads this instance.
            FilterCondition = new OrderCostTrackCondition();
            //将过滤条件的数据转换到FilterCondition中
            ConvertCustomFilterToCondition(filter, FilterCondition);
            // All work from here runs inside one session scope, because the main work table is a
            // session template table created inside it.
            using (new SessionScope())
            {
                // The main work table holds order-entry summary rows and, optionally, cost-center
                // and cost-item rows, all using the column set from CreateTempTableByFields.
                string strTempTable = DBUtils.CreateSessionTemplateTable(Context, "TM_CB_ORDERCOSTTRACKRPT", CreateTempTableByFields());
                //用于存储所有的临时表表名
                HashSet<string> TempTableHash = new HashSet<string>();
                string tempSalesTableName = AppServiceContext.DBService.CreateTemporaryTableName(Context, 1)[0];
                //得到销售订单信息 FOrderBillNoSeq 置为1
                DBUtils.Execute(Context, string.Format(@"select  {0} into {1} from {2} where 1=2", insertIntoField(), tempSalesTableName, strTempTable));
                // These three steps must run in this order. GetSalesBillDetailData fills one row
                // per order entry, product and production row. The merge then sets each row to its
                // entry's totals and rates. InsertSalesIntoTMTable collapses those now-identical
                // rows into one summary row per entry.
                GetSalesBillDetailData(tempSalesTableName);
                updateNoproductQytAndRate(tempSalesTableName);
                //插入到目标临时表strTempTable
                InsertSalesIntoTMTable(tempSalesTableName, strTempTable, filter);
                TempTableHash.Add(tempSalesTableName);
                //汇总输出成本中心信息
                if (!FilterCondition.Synthetical)
                {
                    string designTempCenter = AppServiceContext.DBService.CreateTemporaryTableName(Context, 1)[0];
                    // GetCostCenteData receives the main work table, not the helper, as its join
                    // source. It therefore only sees order entries that already have a summary
                    // row, which is why InsertSalesIntoTMTable must run first.
                    GetCostCenteData(designTempCenter, strTempTable);
                    InsertCostCenteDataIntoTempTable(filter, designTempCenter, strTempTable);
                    TempTableHash.Add(designTempCenter);
                }
                //输出成本项目信息
                if (FilterCondition.ShowCostItem)
                {
                    string designTempCostItem = AppServiceContext.DBService.CreateTemporaryTableName(Context, 1)[0];
                    // This runs after the cost-center step. Its join to the work table still
                    // matches only summary rows, because cost-center rows have a blank
                    // FORDERBILLSEQ that never equals an order line's sequence text.
                    GetCostItemData(designTempCostItem, strTempTable);
                    InsertCostItemDataIntoTempTable(designTempCostItem, strTempTable);
                    TempTableHash.Add(designTempCostItem);
                }
                // Copies the finished work table into the report table named by the framework.
                TransferDataToRptTable(filter, strTempTable, tableName);
                // Only the helper tables collected in TempTableHash are dropped here; the session
                // work table is not in that set.
                ITemporaryTableService tableService = ServiceHelper.GetService<ITemporaryTableService>();
                tableService.DropTable(Context, TempTableHash);
            }
            #endregion
        }
        /// <summary>
        /// 更新销售订单信息的产量，合格率等数据
        /// </summary>
        /// <param name="tempSalesTableName"></param>
        private void updateNoproductQytAndRate(string tempSalesTableName)
        {
            StringBuilder sbWhere = new StringBuilder();

            // sbEfficiency and sbWhere refer to the same builder; only sbEfficiency is used to
            // write the statement.
            StringBuilder sbEfficiency=sbWhere;

            // The helper table has one row per order entry and production row. The MERGE groups
            // those rows by FOrderEntryId and writes the entry totals back onto every row of that
            // entry, so all rows of an entry become identical in these columns.
            sbEfficiency.AppendFormat(" MERGE INTO {0} T0 USING ", tempSalesTableName);//T0临时表
            sbEfficiency.AppendFormat(" (  ");
            sbEfficiency.AppendFormat(" select  ");
            sbEfficiency.AppendLine(" T.FOrderEntryId ");
            // Unproduced quantity is the order quantity minus the produced quantity summed over
            // all production rows; for example, an order of 100 with rows of 30 and 50 gives 20.
            // The order quantity repeats on every row, which is why max is used instead of sum.
            sbEfficiency.AppendLine(",max(T.FBillQty)-sum(T.FSumProductQty) as FNoProductQty ");
            // Each rate is a ratio to completed quantity, rounded to four decimals and then scaled
            // to percent, so it keeps two decimals. A completed quantity of zero gives 0 instead
            // of a division. For example, 45 qualified and 10 defective out of 60 completed give
            // 75 and 16.67.
            sbEfficiency.AppendLine(",case when sum(T.FSumCompleteQty)=0 then 0 else round(sum(T.FSumQualifiedInQty)/sum(T.FSumCompleteQty),4)*100 end as FQualifiedInRate ");
            sbEfficiency.AppendLine(",case when sum(T.FSumCompleteQty)=0 then 0 else round(sum(T.FSumDysInQty)/sum(T.FSumCompleteQty),4)*100 end as FDysInRate ");
            sbEfficiency.AppendLine(",case when sum(T.FSumCompleteQty)=0 then 0 else round(sum(T.FSumWasteInQty)/sum(T.FSumCompleteQty),4)*100 end as FWasteInRte ");
            sbEfficiency.AppendLine(",max(T.FBillQty) as FBillQty  ");
            sbEfficiency.AppendLine(",sum(T.FSumQualifiedInQty) as FSumQualifiedInQty");
            sbEfficiency.AppendLine(",sum(T.FSumDysInQty) as FSumDysInQty ");
            sbEfficiency.AppendLine(",sum(T.FSumWasteInQty) as FSumWasteInQty ");
            sbEfficiency.AppendLine(",sum(T.FSumCompleteQty) as FSumCompleteQty ");
            sbEfficiency.AppendLine(",sum(T.FBeginQty) as FBeginQty ");
            sbEfficiency.AppendLine(",sum(T.FEndQty)  as FEndQty ");
            sbEfficiency.AppendLine(",sum(T.FSumProductQty) as FSumProductQty ");
            sbEfficiency.AppendLine(",sum(T.FSumQualifiedInAmount) as FSumQualifiedInAmount ");
            sbEfficiency.AppendLine(",sum(T.FSumDysInAmount) as FSumDysInAmount ");
            sbEfficiency.AppendLine(",sum(T.FSumWasteInAmount) as FSumWasteInAmount ");
            sbEfficiency.AppendLine(",sum(T.FSumCompleteAmount) as FSumCompleteAmount ");
            sbEfficiency.AppendLine(",sum(T.FBeginAmount) as FBeginAmount ");
            sbEfficiency.AppendLine(",sum(T.FEndAmount) as FEndAmount ");
            sbEfficiency.AppendLine(",sum(T.FSumProductAmount) as FSumProductAmount ");
            sbEfficiency.AppendFormat(" from {0} T", tempSalesTableName);
            //关联条件
            sbEfficiency.AppendLine(" group by ");
            sbEfficiency.AppendLine(" T.FOrderEntryId ");
            sbEfficiency.AppendFormat(" ) T ");
            //用于更新和插入的数据行唯一性验证
            sbEfficiency.AppendFormat(" ON(T0.FOrderEntryId=T.FOrderEntryId) ");
            //更新的字段赋值逻辑
            sbEfficiency.AppendFormat(" WHEN MATCHED THEN UPDATE SET");
            sbEfficiency.AppendLine(" T0.FQualifiedInRate=T.FQualifiedInRate");
            sbEfficiency.AppendLine(",T0.FDysInRate=T.FDysInRate");
            sbEfficiency.AppendLine(",T0.FWasteInRte=T.FWasteInRte");
            sbEfficiency.AppendLine(",T0.FBillQty=T.FBillQty  ");
            sbEfficiency.AppendLine(",T0.FNoProductQty=T.FNoProductQty ");
            sbEfficiency.AppendLine(",T0.FSumQualifiedInQty=T.FSumQualifiedInQty");
            sbEfficiency.AppendLine(",T0.FSumDysInQty=T.FSumDysInQty ");
            sbEfficiency.AppendLine(",T0.FSumWasteInQty=T.FSumWasteInQty ");
            sbEfficiency.AppendLine(",T0.FSumCompleteQty=T.FSumCompleteQty ");
            sbEfficiency.AppendLine(",T0.FBeginQty=T.FBeginQty ");
            sbEfficiency.AppendLine(",T0.FEndQty=T.FEndQty ");
            sbEfficiency.AppendLine(",T0.FSumProductQty=T.FSumProductQty ");
            sbEfficiency.AppendLine(",T0.FSumQualifiedInAmount=T.FSumQualifiedInAmount ");
            sbEfficiency.AppendLine(",T0.FSumDysInAmount=T.FSumDysInAmount ");
            sbEfficiency.AppendLine(",T0.FSumWasteInAmount=T.FSumWasteInAmount ");
            sbEfficiency.AppendLine(",T0.FSumCompleteAmount=T.FSumCompleteAmount ");
            sbEfficiency.AppendLine(",T0.FBeginAmount=T.FBeginAmount ");
            sbEfficiency.AppendLine(",T0.FEndAmount=T.FEndAmount ");
            sbEfficiency.AppendLine(",T0.FSumProductAmount=T.FSumProductAmount ");
            // There is no WHEN NOT MATCHED branch, because the source is grouped from the same
            // table and every group finds its own rows.
            DBUtils.Execute(Context, sbEfficiency.ToString());
        }
        /// <summary>
        /// 插入到目标临时表strTempTable
        /// </summary>
        /// <param name="temporaryTableName"></param>
        /// <param name="strTempTable"></param>
        private void InsertSalesIntoTMTable(string temporaryTableName, string strTempTable, IRptParams filter)
        {

            StringBuilder sbWhere = new StringBuilder();
            // Writes one summary row per order entry into the work table. All grouping keys are
            // fixed per order entry, and the merge has already made the figures equal across that
            // entry's rows, so max simply picks that shared value.
            sbWhere.AppendFormat(@"  INSERT  INTO {0}( ", strTempTable);
            sbWhere.AppendLine(" FQTYDIGITS ");
            sbWhere.AppendLine(",FAMOUNTDIGITS ");
            sbWhere.AppendLine(",FRATEDIGITS ");
            sbWhere.AppendLine(",FOrderEntryId ");
            sbWhere.AppendLine(",FPRODUCTID_FNUMBER ");
            sbWhere.AppendLine(",FPRODUCTID_FNAME ");
            sbWhere.AppendLine(",FSPECIFICATION ");
            sbWhere.AppendLine(",FBOMNUMBERFIELD_FNUMBER ");
            sbWhere.AppendLine(",FBATCHFIELD_FNAME ");
            sbWhere.AppendLine(",FBASICUNITFIELD_FNAME ");
            sbWhere.AppendLine(",FAIDPROPERTYFIELD_FNAME ");
            sbWhere.AppendLine(",FSumQualifiedInAmount ");
            sbWhere.AppendLine(",FSumDysInAmount ");
            sbWhere.AppendLine(",FSumWasteInAmount ");
            sbWhere.AppendLine(",FSumCompleteAmount ");
            sbWhere.AppendLine(",FBeginAmount ");
            sbWhere.AppendLine(",FEndAmount ");
            sbWhere.AppendLine(",FSumProductAmount ");
            sbWhere.AppendLine(" ,FOrderBillDate ");
            sbWhere.AppendLine(",FOrderBillNo ");
            sbWhere.AppendLine(",FOrderBillSeq ");
            sbWhere.AppendLine(",FAuxPropId ");
            sbWhere.AppendLine(",FMtoNo ");
            sbWhere.AppendLine(",FPRODUCTNO");
            sbWhere.AppendLine(",FBillQty ");
            sbWhere.AppendLine(",FNoProductQty ");
            sbWhere.AppendLine(",FOrderBillNoSeq ");
            sbWhere.AppendLine(",FSumQualifiedInQty");
            sbWhere.AppendLine(",FSumDysInQty ");
            sbWhere.AppendLine(",FSumWasteInQty ");
            sbWhere.AppendLine(",FSumCompleteQty ");
            sbWhere.AppendLine(",FQualifiedInRate ");
            sbWhere.AppendLine(",FDysInRate ");
            sbWhere.AppendLine(",FWasteInRte ");
            sbWhere.AppendLine(",FBeginQty ");
            sbWhere.AppendLine(",FEndQty ");
            sbWhere.AppendLine(",FSumProductQty ");

            sbWhere.AppendLine(" )");
            sbWhere.AppendFormat(" select  ");
            sbWhere.AppendLine(" T.FQTYDIGITS   ");
            sbWhere.AppendLine(",T.FAMOUNTDIGITS   ");
            sbWhere.AppendLine(",T.FRATEDIGITS ");
            sbWhere.AppendLine(",T.FOrderEntryId ");
            sbWhere.AppendLine(",T.FPRODUCTID_FNUMBER ");
            sbWhere.AppendLine(",T.FPRODUCTID_FNAME ");
            sbWhere.AppendLine(",T.FSPECIFICATION ");
            sbWhere.AppendLine(",T.FBOMNUMBERFIELD_FNUMBER ");
            sbWhere.AppendLine(",T.FBATCHFIELD_FNAME ");
            sbWhere.AppendLine(",T.FBASICUNITFIELD_FNAME ");
            sbWhere.AppendLine(",T.FAIDPROPERTYFIELD_FNAME ");
            sbWhere.AppendLine(",max(T.FSumQualifiedInAmount) as FSumQualifiedInAmount ");
            sbWhere.AppendLine(",max(T.FSumDysInAmount) as FSumDysInAmount ");
            sbWhere.AppendLine(",max(T.FSumWasteInAmount) as FSumWasteInAmount ");
            sbWhere.AppendLine(",max(T.FSumCompleteAmount) as FSumCompleteAmount ");
            sbWhere.AppendLine(",max(T.FBeginAmount) as FBeginAmount ");
            sbWhere.AppendLine(",max(T.FEndAmount) as FEndAmount ");
            sbWhere.AppendLine(",max(T.FSumProductAmount) as FSumProductAmount ");
            sbWhere.AppendLine(",T.FOrderBillDate ");
            sbWhere.AppendLine(",T.FOrderBillNo ");
            sbWhere.AppendLine(",T.FOrderBillSeq ");
            sbWhere.AppendLine(",T.FAuxPropId ");
            sbWhere.AppendLine(",T.FMtoNo ");
            // Every summary row carries the localized subtotal label as its work order number.
            // FBILLENTRYID is not inserted, so it takes the column default 0.
            sbWhere.AppendFormat(",N'{0}' as FPRODUCTNO", StrTotal);
            sbWhere.AppendLine(",max(T.FBillQty) as FBillQty  ");
            sbWhere.AppendLine(",max(T.FNoProductQty) as FNoProductQty ");
            sbWhere.AppendLine(",T.FOrderBillNoSeq   ");
            sbWhere.AppendLine(",max(T.FSumQualifiedInQty) as FSumQualifiedInQty");
            sbWhere.AppendLine(",max(T.FSumDysInQty) as FSumDysInQty ");
            sbWhere.AppendLine(",max(T.FSumWasteInQty) as FSumWasteInQty ");
            sbWhere.AppendLine(",max(T.FSumCompleteQty) as FSumCompleteQty ");
            sbWhere.AppendLine(",max(T.FQualifiedInRate) as FQualifiedInRate  ");
            sbWhere.AppendLine(",max(T.FDysInRate) as FDysInRate ");
            // The waste rate is recomputed as the remainder of 100, so the three rates add up to
            // 100 whenever there is completed quantity. With the example above, 100 - 75 - 16.67 =
            // 8.33.
            sbWhere.AppendLine(",case when max(T.FSumCompleteQty)=0 then 0 else 100-max(T.FQualifiedInRate)-max(T.FDysInRate) end as FWasteInRte ");
            sbWhere.AppendLine(",max(T.FBeginQty) as FBeginQty ");
            sbWhere.AppendLine(",max(T.FEndQty)  as FEndQty ");
            sbWhere.AppendLine(",max(T.FSumProductQty) as FSumProductQty ");
            sbWhere.AppendFormat(" from {0} T", temporaryTableName);
            // The framework filter string is applied to the raw helper rows before grouping, and
            // only here. The cost-center and cost-item queries pick it up indirectly, because they
            // join on the summary rows this insert produces.
            if (!string.IsNullOrWhiteSpace(filter.FilterParameter.FilterString))
            {
                sbWhere.AppendFormat(" WHERE {0} ", filter.FilterParameter.FilterString);
            }
            sbWhere.AppendLine(" group by ");
            sbWhere.AppendLine(" T.FQTYDIGITS   ");
            sbWhere.AppendLine(",T.FAMOUNTDIGITS   ");
            sbWhere.AppendLine(",T.FRATEDIGITS ");
            sbWhere.AppendLine(",T.FOrderEntryId ");
            sbWhere.AppendLine(",T.FOrderBillDate ");
            sbWhere.AppendLine(",T.FOrderBillNo ");
            sbWhere.AppendLine(",T.FOrderBillSeq ");
            sbWhere.AppendLine(",T.FOrderBillNoSeq ");
            sbWhere.AppendLine(",T.FAuxPropId ");
            sbWhere.AppendLine(",T.FMtoNo ");
            sbWhere.AppendLine(",FPRODUCTID_FNUMBER");
            sbWhere.AppendLine(",T.FPRODUCTID_FNAME ");
            sbWhere.AppendLine(",T.FSPECIFICATION ");
            sbWhere.AppendLine(",T.FBOMNUMBERFIELD_FNUMBER ");
            sbWhere.AppendLine(",T.FBATCHFIELD_FNAME ");
            sbWhere.AppendLine(",T.FBASICUNITFIELD_FNAME ");
            sbWhere.AppendLine(",T.FAIDPROPERTYFIELD_FNAME ");

            DBUtils.Execute(Context, sbWhere.ToString());

            #region 插入表后执行分析用于更快速精准的执行SQL  放在循环里面做
            CommonFunction.GetAnalyzeTableStat(Context, strTempTable);
            #endregion

        }
        /// <summary>
        /// 汇总输出成本中心信息插入到目标表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="temporaryTableName"></param>
        /// <param name="strTempTable"></param>
        private void InsertCostCenteDataIntoTempTable(IRptParams filter, string temporaryTableName, string strTempTable)
        {
            // Copies cost-center rows into the work table. FOrderBillNo, FOrderBillSeq and the
            // product columns are left out, so these rows keep the blank defaults. That keeps them
            // out of the grand total and out of the later cost-item join.
            StringBuilder sbWhere = new StringBuilder();
            sbWhere.AppendFormat(@"  INSERT  INTO {0}( ", strTempTable);
            sbWhere.AppendLine(" FQTYDIGITS  ");
            sbWhere.AppendLine(",FAMOUNTDIGITS  ");
            sbWhere.AppendLine(",FRATEDIGITS  ");
            sbWhere.AppendLine(",FOrderEntryId ");
            sbWhere.AppendLine(",FSumQualifiedInAmount  ");
            sbWhere.AppendLine(",FSumDysInAmount  ");
            sbWhere.AppendLine(",FSumWasteInAmount  ");
            sbWhere.AppendLine(",FSumCompleteAmount  ");
            sbWhere.AppendLine(",FBeginAmount  ");
            sbWhere.AppendLine(",FEndAmount  ");
            sbWhere.AppendLine(",FSumProductAmount  ");
            sbWhere.AppendLine(",FBILLENTRYID ");
            sbWhere.AppendLine(",FPRODUCTNO ");
            sbWhere.AppendLine(",FBILLSeq ");
            sbWhere.AppendLine(",FPRODUCTEDTYPE ");
            sbWhere.AppendLine(",FCOSTCENTERNUMBER ");
            sbWhere.AppendLine(",FCOSTCENTERNAME ");
            sbWhere.AppendLine(",FOrderBillNoSeq ");
            sbWhere.AppendLine(",FSumQualifiedInQty ");
            sbWhere.AppendLine(",FSumDysInQty ");
            sbWhere.AppendLine(",FSumWasteInQty ");
            sbWhere.AppendLine(",FSumCompleteQty ");
            sbWhere.AppendLine(",FQualifiedInRate ");
            sbWhere.AppendLine(",FDysInRate ");
            sbWhere.AppendLine(",FWasteInRte ");
            sbWhere.AppendLine(",FBeginQty ");
            sbWhere.AppendLine(",FEndQty ");
            sbWhere.AppendLine(",FSumProductQty  ");
            sbWhere.AppendLine(" )");
            sbWhere.AppendFormat(" select  ");
            sbWhere.AppendLine(" T.FQTYDIGITS   ");
            sbWhere.AppendLine(",T.FAMOUNTDIGITS   ");
            sbWhere.AppendLine(",T.FRATEDIGITS ");
            sbWhere.AppendLine(",T.FOrderEntryId ");
            // The source already has one row per order entry and production row, and every
            // grouping key here is fixed for such a row. The sums therefore pass values through
            // unchanged, and the rates are computed per cost-center row.
            sbWhere.AppendLine(",sum(T.FSumQualifiedInAmount) as FSumQualifiedInAmount ");
            sbWhere.AppendLine(",sum(T.FSumDysInAmount) as FSumDysInAmount ");
            sbWhere.AppendLine(",sum(T.FSumWasteInAmount) as FSumWasteInAmount ");
            sbWhere.AppendLine(",sum(T.FSumCompleteAmount) as FSumCompleteAmount ");
            sbWhere.AppendLine(",sum(T.FBeginAmount) as FBeginAmount ");
            sbWhere.AppendLine(",sum(T.FEndAmount) as FEndAmount ");
            sbWhere.AppendLine(",sum(T.FSumProductAmount) as FSumProductAmount ");
            sbWhere.AppendLine(",T.FBILLENTRYID  ");
            sbWhere.AppendLine(",T.FPRODUCTNO ");
            sbWhere.AppendLine(",T.FBILLSeq ");
            sbWhere.AppendLine(",T.FPRODUCTEDTYPE ");
            sbWhere.AppendLine(",T.FCOSTCENTERNUMBER ");
            sbWhere.AppendLine(",T.FCOSTCENTERNAME ");
            sbWhere.AppendLine(",T.FOrderBillNoSeq   ");
            sbWhere.AppendLine(",sum(T.FSumQualifiedInQty) as FSumQualifiedInQty");
            sbWhere.AppendLine(",sum(T.FSumDysInQty) as FSumDysInQty ");
            sbWhere.AppendLine(",sum(T.FSumWasteInQty) as FSumWasteInQty ");
            sbWhere.AppendLine(",sum(T.FSumCompleteQty) as FSumCompleteQty ");
            sbWhere.AppendLine(",case when sum(T.FSumCompleteQty)=0 then 0 else round(sum(T.FSumQualifiedInQty)/sum(T.FSumCompleteQty),4)*100 end as FQualifiedInRate ");
            sbWhere.AppendLine(",case when sum(T.FSumCompleteQty)=0 then 0 else round(sum(T.FSumDysInQty)/sum(T.FSumCompleteQty),4)*100 end as FDysInRate ");
            // The waste rate is the remainder after the two rounded rates, as in
            // InsertSalesIntoTMTable, and is 0 when there is no completed quantity.
            sbWhere.AppendLine(",case when max(T.FSumCompleteQty)=0 then 0 else (100-round(sum(T.FSumQualifiedInQty)/sum(T.FSumCompleteQty),4)*100    ");
            sbWhere.AppendLine(" - round(sum(T.FSumDysInQty)/sum(T.FSumCompleteQty),4)*100 ) end as FWasteInRte ");
            sbWhere.AppendLine(",sum(T.FBeginQty) as FBeginQty ");
            sbWhere.AppendLine(",sum(T.FEndQty)  as FEndQty ");
            sbWhere.AppendLine(",sum(T.FSumProductQty) as FSumProductQty ");
            sbWhere.AppendFormat(" from {0} T", temporaryTableName);
            sbWhere.AppendLine(" group by ");
            sbWhere.AppendLine(" T.FQTYDIGITS  ");
            sbWhere.AppendLine(",T.FAMOUNTDIGITS  ");
            sbWhere.AppendLine(",T.FRATEDIGITS  ");
            sbWhere.AppendLine(",T.FOrderEntryId ");
            sbWhere.AppendLine(",T.FBILLENTRYID ");
            sbWhere.AppendLine(",T.FPRODUCTNO ");
            sbWhere.AppendLine(",T.FBILLSeq ");
            sbWhere.AppendLine(",T.FPRODUCTEDTYPE ");
            sbWhere.AppendLine(",T.FCOSTCENTERNUMBER ");
            sbWhere.AppendLine(",T.FCOSTCENTERNAME ");
            sbWhere.AppendLine(",T.FOrderBillNoSeq ");
            DBUtils.Execute(Context, sbWhere.ToString());

            #region 插入表后执行分析用于更快速精准的执行SQL  放在循环里面做
            CommonFunction.GetAnalyzeTableStat(Context, strTempTable);
            #endregion

        }
        /// <summary>
        /// 输出成本项目信息插入到目标表
        /// </summary>
        private void InsertCostItemDataIntoTempTable(string temporaryTableName, string strTempTable)
        {

            // Copies cost-item rows. Only amounts and keys are written, so quantity and rate
            // columns stay at their default 0 for these rows. FOrderBillNoSeq arrives as '1' from
            // GetCostItemData.
            StringBuilder sbWhere = new StringBuilder();
            sbWhere.AppendFormat(@"  INSERT  INTO {0}( ", strTempTable);
            sbWhere.AppendLine("FQTYDIGITS  ");
            sbWhere.AppendLine(",FAMOUNTDIGITS  ");
            sbWhere.AppendLine(",FRATEDIGITS  ");
            sbWhere.AppendLine(",FOrderEntryId  ");
            sbWhere.AppendLine(",FSumQualifiedInAmount  ");
            sbWhere.AppendLine(",FSumDysInAmount  ");
            sbWhere.AppendLine(",FSumWasteInAmount  ");
            sbWhere.AppendLine(",FSumCompleteAmount  ");
            sbWhere.AppendLine(",FBeginAmount  ");
            sbWhere.AppendLine(",FEndAmount  ");
            sbWhere.AppendLine(",FSumProductAmount  ");
            sbWhere.AppendLine(",FCostItemId ");
            sbWhere.AppendLine(",FCOSTITEMID_FNUMBER ");
            sbWhere.AppendLine(",FCOSTITEMID_FNAME ");
            sbWhere.AppendLine(",FOrderBillNoSeq ");
            sbWhere.AppendLine(",FBILLENTRYID ");
            sbWhere.AppendLine(" )");
            sbWhere.AppendFormat(" select  ");
            sbWhere.AppendLine(" T.FQTYDIGITS  ");
            sbWhere.AppendLine(",T.FAMOUNTDIGITS  ");
            sbWhere.AppendLine(",T.FRATEDIGITS  ");
            sbWhere.AppendLine(",T.FOrderEntryId  ");
            sbWhere.AppendLine(",T.FSumQualifiedInAmount  ");
            sbWhere.AppendLine(",T.FSumDysInAmount  ");
            sbWhere.AppendLine(",T.FSumWasteInAmount  ");
            sbWhere.AppendLine(",T.FSumCompleteAmount  ");
            sbWhere.AppendLine(",T.FBeginAmount  ");
            sbWhere.AppendLine(",T.FEndAmount  ");
            sbWhere.AppendLine(",T.FSumProductAmount  ");
            sbWhere.AppendLine(",T.FCostItemId ");
            sbWhere.AppendLine(",T.FCOSTITEMID_FNUMBER ");
            sbWhere.AppendLine(",T.FCOSTITEMID_FNAME ");
            sbWhere.AppendLine(",T.FOrderBillNoSeq ");
            sbWhere.AppendLine(",T.FBILLENTRYID ");
            sbWhere.AppendFormat(" from {0} T", temporaryTableName);

            // No grouping is done here, because GetCostItemData has already produced one row per
            // order entry, cost item and, outside synthetical mode, production row.
            DBUtils.Execute(Context, sbWhere.ToString());
            #region 插入表后执行分析用于更快速精准的执行SQL  放在循环里面做
            CommonFunction.GetAnalyzeTableStat(Context, strTempTable);
            #endregion

        }
        /// <summary>
        /// 构造报表核算批次的右区间
        /// </summary>
        /// <param name="acctgs"></param>
        /// <returns></returns>
        private long GetEndAcctgId(Hs_OutAcctgTable[] acctgs)
        {
            // The upper bound is coded as year*100+period; for example, end year 14 and period 6
            // give 1406.
            return FilterCondition.EndYear * 100 + FilterCondition.EndPeriod;
        }
        /// <summary>
        /// 构造报表核算批次的左区间
        /// </summary>
        /// <param name="acctgs"></param>
        /// <returns></returns>
        private long GetStartAcctgId(Hs_OutAcctgTable[] acctgs)
        {
            // The lower bound is fixed at 0, so every period up to the end falls inside the range.
            return 0;
        }
        /// <summary>
        /// 通过入库类型汇总，生成临时表
        /// </summary>
        /// <returns></returns>
        private string CreateTempTableByFields()
        {
            // Schema of the session work table. Every column except the order date is NOT NULL
            // with a default of a single space or 0. Inserts with partial column lists rely on
            // this: a blank order number and sequence mark detail rows, and FBILLENTRYID 0 marks
            // summary rows.
            StringBuilder sbTempTable = new StringBuilder();
            sbTempTable.AppendLine("  (");
            sbTempTable.AppendLine(" FORDERBILLDATE              datetime                null,");
            sbTempTable.AppendLine(" FORDERBILLNO                nvarchar(255)           not null default ' ',");
            sbTempTable.AppendLine(" FORDERBILLSEQ               nvarchar(160)           not null default ' ',");
            sbTempTable.AppendLine(" FORDERBILLNOSEQ             nvarchar(160)           not null default ' ',");
            // FORDERENTRYID ties together all rows of one sales order entry and is the first sort
            // key in GetOrderFielde.
            sbTempTable.AppendLine(" FORDERENTRYID               int                     not null default 0,");
            sbTempTable.AppendLine(" FBILLENTRYID                int                     not null default 0,");
            sbTempTable.AppendLine(" FPRODUCTID_FNUMBER          varchar(255)            not null default ' ',");
            sbTempTable.AppendLine(" FPRODUCTID_FNAME            nvarchar(255)           not null default ' ',");
            sbTempTable.AppendLine(" FSPECIFICATION              nvarchar(510)           not null default ' ',");
            sbTempTable.AppendLine(" FBOMNUMBERFIELD_FNUMBER     varchar(510)            not null default ' ',");
            sbTempTable.AppendLine(" FBATCHFIELD_FNAME           nvarchar(510)           not null default ' ',");
            sbTempTable.AppendLine(" FAUXPROPID                  int                     not null default 0,");
            sbTempTable.AppendLine(" FAIDPROPERTYFIELD_FNAME     nvarchar(1024)           not null default ' ',");
            sbTempTable.AppendLine(" FMTONO                      nvarchar(510)           not null default ' ',");
            sbTempTable.AppendLine(" FBASICUNITFIELD_FNAME       nvarchar(255)           not null default ' ',");
            sbTempTable.AppendLine(" FBILLQTY                    decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FNOPRODUCTQTY               decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FCOSTCENTERNUMBER           varchar(255)            not null default ' ',");
            sbTempTable.AppendLine(" FCOSTCENTERNAME             nvarchar(255)           not null default ' ',");
            sbTempTable.AppendLine(" FPRODUCTEDTYPE              nvarchar(80)            not null default ' ',");
            sbTempTable.AppendLine(" FPRODUCTNO                  nvarchar(255)           not null default ' ',");
            sbTempTable.AppendLine(" FBILLSEQ                    nvarchar(160)           not null default ' ',");
            sbTempTable.AppendLine(" FSUMPRODUCTQTY              decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FSUMPRODUCTAMOUNT           decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FCOSTITEMID                 int                     not null default 0,");
            sbTempTable.AppendLine(" FCOSTITEMID_FNUMBER         varchar(255)            not null default ' ',");
            sbTempTable.AppendLine(" FCOSTITEMID_FNAME           nvarchar(255)           not null default ' ',");
            sbTempTable.AppendLine(" FQTYDIGITS                  int                     not null default 0,");
            sbTempTable.AppendLine(" FAMOUNTDIGITS               int                     not null default 0,");
            sbTempTable.AppendLine(" FRATEDIGITS                 int                     not null default 0,");
            sbTempTable.AppendLine(" FBEGINQTY                   decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FBEGINAMOUNT                decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FSUMQUALIFIEDINQTY          decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FSUMQUALIFIEDINAMOUNT       decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FSUMDYSINQTY                decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FSUMDYSINAMOUNT             decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FSUMWASTEINQTY              decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FSUMWASTEINAMOUNT           decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FSUMCOMPLETEQTY             decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FSUMCOMPLETEAMOUNT          decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FENDQTY                     decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FENDAMOUNT                  decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FQUALIFIEDINRATE            decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FDYSINRATE                  decimal(28,10)          not null default 0,");
            sbTempTable.AppendLine(" FWASTEINRTE                 decimal(28,10)          not null default 0");
            sbTempTable.AppendLine(" )");
            return sbTempTable.ToString();
        }
        /// <summary>
        /// 销售订单信息
        /// </summary>
        /// <returns></returns>
        private void GetSalesBillDetailData(string strTempTable)
        {
            // Fills the helper table with rows grouped by order entry, product and production row
            // (dime.FBILLENTRYID), carrying cost figures from the cost calculation table.
            CBInternationalConst cbConsts = new CBInternationalConst();
            // endyearperiod codes the report end as year*100+period and limits which accounting
            // periods are joined.
            int endyearperiod = FilterCondition.EndYear * 100 + FilterCondition.EndPeriod;
            // Completed quantity is qualified plus defective plus waste inbound quantity. If any
            // of the three is null, the whole sum is null and isnull turns it into 0.
            string strMMQualifiedInQty = "isnull(cost.FSumQualifiedInQty+cost.FSumDysInQty+cost.FSumWasteInQty,0)";//半成品

            //当前会计年期 的 case when
            string strCurYearPeriodCaseWhen =  GetCurYearPeriodCaseWhen();
            //小于等于当前会计年期 的 case when
            string strSumYearPeriodCaseWhen = GetSumYearPeriodCaseWhen();

            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(" insert into {0} (", strTempTable);
            strSql.AppendLine("FBILLENTRYID ");
            strSql.AppendLine(",FQTYDIGITS");
            strSql.AppendFormat(",FAMOUNTDIGITS");
            strSql.AppendFormat(",FRATEDIGITS");
            strSql.AppendLine(",FORDERENTRYID");
            strSql.AppendLine(",FSumQualifiedInAmount");
            strSql.AppendLine(",FSumDysInAmount");
            strSql.AppendLine(",FSumWasteInAmount");
            strSql.AppendLine(",FSumCompleteAmount");
            strSql.AppendLine(",FBeginAmount");
            strSql.AppendLine(",FEndAmount");
            strSql.AppendLine(",FSumProductAmount");

            //新增
            strSql.AppendLine(",FOrderBillDate ");
            strSql.AppendLine(",FOrderBillNo ");
            strSql.AppendLine(",FOrderBillSeq ");
            strSql.AppendLine(",FPRODUCTID_FNUMBER ");
            strSql.AppendLine(",FPRODUCTID_FNAME ");
            strSql.AppendLine(",FSPECIFICATION ");
            strSql.AppendLine(",FBOMNUMBERFIELD_FNUMBER ");
            strSql.AppendLine(",FBATCHFIELD_FNAME ");
            strSql.AppendLine(",FBASICUNITFIELD_FNAME ");
            strSql.AppendLine(",FAIDPROPERTYFIELD_FNAME ");
            strSql.AppendLine(",FAuxPropId ");
            strSql.AppendLine(",FMtoNo ");
            strSql.AppendLine(",FBillQty ");
            strSql.AppendLine(",FNoProductQty ");
            strSql.AppendLine(",FOrderBillNoSeq ");
            strSql.AppendLine(",FSumQualifiedInQty");
            strSql.AppendLine(",FSumDysInQty");
            strSql.AppendLine(",FSumWasteInQty");
            strSql.AppendLine(",FSumCompleteQty ");
            strSql.AppendLine(",FBeginQty");
            strSql.AppendLine(",FEndQty");
            strSql.AppendLine(",FSumProductQty");
            strSql.AppendLine(",FPRODUCTEDTYPE ");
            strSql.AppendLine(",FQualifiedInRate "); 
            strSql.AppendLine(",FDysInRate "); 
            strSql.AppendLine(",FWasteInRte "); 
            //新增end
            strSql.AppendLine(" )");
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(" isnull(dime.FBILLENTRYID,0) as FBILLENTRYID ");
            // Quantity digits come from the base unit's precision, amount digits from the
            // currency, and rate digits are fixed at 2; GenerateDecimalControlField uses all
            // three.
            strSql.AppendLine(",MIN(UNIT.FPRECISION) AS FQTYDIGITS");
            strSql.AppendFormat(",{0} as FAMOUNTDIGITS", FilterCondition.AmountDigits);
            strSql.AppendFormat(",{0} as FRATEDIGITS", 2);
            strSql.AppendLine(",SALENTRY.FENTRYID AS FORDERENTRYID");
            // Cumulative amounts add every joined period up to CurYearPeriod, while begin and end
            // amounts take only the CurYearPeriod rows. Periods after CurYearPeriod but not after
            // the report end are still joined, yet they contribute 0 to the amounts.
            strSql.AppendFormat(",SUM(CASE WHEN {0} then ISNULL(cost.FSumQualifiedInAmount,0) else 0 end) as FSumQualifiedInAmount", strSumYearPeriodCaseWhen);
            strSql.AppendFormat(",SUM(CASE WHEN {0} then ISNULL(cost.FSumDysInAmount,0) else 0 end) as FSumDysInAmount", strSumYearPeriodCaseWhen);
            strSql.AppendFormat(",SUM(CASE WHEN {0} then ISNULL(cost.FSumWasteInAmount,0) else 0 end) as FSumWasteInAmount", strSumYearPeriodCaseWhen);
            strSql.AppendFormat(",SUM(CASE WHEN {0} then ISNULL(cost.FSumQualifiedInAmount+cost.FSumDysInAmount+cost.FSumWasteInAmount,0) else 0 end ) as FSumCompleteAmount", strSumYearPeriodCaseWhen);
            strSql.AppendFormat(",SUM(CASE WHEN {0} then isnull(cost.FBEGINAMOUNT,0) else 0 end) as FBeginAmount", strCurYearPeriodCaseWhen);
            strSql.AppendFormat(",SUM(CASE WHEN {0} then isnull(cost.FENDAMOUNT,0) else 0 end) as FEndAmount", strCurYearPeriodCaseWhen);
            strSql.AppendFormat(",SUM(CASE WHEN {0} then isnull(cost.FSUMCURRINPUTAMOUNT,0) else 0 end) as FSumProductAmount", strSumYearPeriodCaseWhen);

            //新增
            strSql.AppendLine(",min(sal.FDATE) as FOrderBillDate ");
            strSql.AppendLine(",min(sal.FBILLNO) as FOrderBillNo ");
            strSql.AppendLine(",min(salentry.FSEQ) as FOrderBillSeq ");
            strSql.AppendLine(",min(mater.FNUMBER) as FPRODUCTID_FNUMBER ");
            strSql.AppendLine(",min(isnull(mater_L.FNAME,' ')) as FPRODUCTID_FNAME ");
            strSql.AppendLine(",min(isnull(mater_L.FSPECIFICATION,' ')) as FSPECIFICATION ");
            strSql.AppendLine(",min(isnull(bom.FNUMBER,' ')) as FBOMNUMBERFIELD_FNUMBER ");
            strSql.AppendLine(",min(isnull(lot.FNumber,' ')) as FBATCHFIELD_FNAME ");
            strSql.AppendLine(",min(isnull(unit_L.FNAME,' ')) as FBASICUNITFIELD_FNAME ");
            // The aid property name starts blank and is filled from FAuxPropId after the insert.
            strSql.AppendLine(",' ' as FAIDPROPERTYFIELD_FNAME ");
            strSql.AppendLine(",min(salentry.FAUXPROPID) as FAuxPropId ");
            strSql.AppendLine(",min(salentry.FMTONO) as FMtoNo ");
            strSql.AppendLine(",min(salentry.FBASEUNITQTY) as FBillQty ");
            // A provisional value; the merge in updateNoproductQytAndRate replaces it with the
            // order quantity minus the produced quantity summed over the entry.
            strSql.AppendFormat(",min(salentry.FBASEUNITQTY)-Max(case when isnull(AG.FYEAR*100+AG.FPERIOD,0) <= {0} then isnull(cost.FSUMCURRINPUTQTY,0) else 0 end) as FNoProductQty ", endyearperiod);
            //新增end
            strSql.AppendLine(",' ' as FOrderBillNoSeq ");
            // Inbound and completed quantities take the largest value across the joined period
            // rows rather than a sum. Produced quantity does the same for periods up to the report
            // end.
            strSql.AppendLine(",max(isnull(cost.FSumQualifiedInQty,0)) as FSumQualifiedInQty");
            strSql.AppendLine(",max(isnull(cost.FSumDysInQty,0)) as FSumDysInQty");
            strSql.AppendLine(",max(isnull(cost.FSumWasteInQty,0)) as FSumWasteInQty");
            strSql.AppendFormat(",max({0}) as FSumCompleteQty ", strMMQualifiedInQty);
            // The condition holds for any non-negative year-period, so begin quantity sums every
            // joined row.
            strSql.AppendLine(",sum(case when isnull(AG.FYEAR*100+AG.FPERIOD,0) >= 0 then isnull(cost.FBEGINQTY,0) else 0 end) as FBeginQty");
            // End quantity is the minimum over the joined rows, where rows outside the
            // Year/Period-to-end range count as 0.
            strSql.AppendFormat(",min(case when {0} then isnull(cost.FENDQTY,0) else 0 end) as FEndQty", GetAgCaseWhen("AG"));
            strSql.AppendFormat(",max(case when isnull(AG.FYEAR*100+AG.FPERIOD,0) <= {0} then isnull(cost.FSUMCURRINPUTQTY,0) else 0 end) as FSumProductQty", endyearperiod);

            //去掉半成品后统一是生产类型名
            strSql.AppendFormat(" ,min(case when dime.FPROORDERTYPE='{0}' then N'{1}' when dime.FPROORDERTYPE='{2}' then N'{3}' when dime.FPROORDERTYPE='{4}' then N'{5}' else N'{6}' end) as FPRODUCTEDTYPE ",
                ProOrderType.Norm, cbConsts.Producted_Comm, ProOrderType.Sim, cbConsts.Producted_Sim, ProOrderType.Repair, cbConsts.Producted_Rem, cbConsts.Producted_WW);

            //新增
            strSql.AppendLine(",0 as FQualifiedInRate ");
            strSql.AppendLine(",0 as FDysInRate ");
            strSql.AppendLine(",0 as FWasteInRte ");
            //新增end
            strSql.AppendLine(" FROM T_SAL_ORDER SAL");
            strSql.AppendLine(" INNER JOIN T_SAL_ORDERENTRY SALENTRY ON SAL.FID = SALENTRY.FID");
            strSql.AppendLine(" INNER JOIN T_SAL_ORDERENTRY_F FIN ON FIN.FENTRYID = SALENTRY.FENTRYID");
            strSql.AppendLine(" INNER JOIN T_SAL_ORDERentry_E SOE_E ON salentry.FENTRYID=SOE_E.FENTRYID and  SOE_E.FROWTYPE<>'Son'  ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL MATER ON SALENTRY.FMATERIALID = MATER.FMATERIALID");
            strSql.AppendLine(" INNER JOIN T_BD_UNIT UNIT ON SALENTRY.FBASEUNITID=UNIT.FUNITID ");
            //左连接取单据上周期末结束标识打钩的portorderdime关联
            strSql.AppendFormat(" left join (SELECT A.FACCTGID, A.FORDERBILLNO,A.FORDERBILLSEQ,A.FID,A.FPRODUCTDIMEID,B.FYEAR,B.FPERIOD FROM {0} A ", CB_PROORDERINFO);
            strSql.AppendFormat(" INNER JOIN T_HS_OUTACCTG B ON A.FACCTGID=B.FID WHERE B.FDIMENSIONID={0}   AND  B.FYEAR*100+B.FPERIOD<={1} AND A.FENDINITKEY = '1'", FilterCondition.DimeId, endyearperiod);
            strSql.AppendFormat(" ) info on sal.FBILLNO = info.FORDERBILLNO and salentry.FSEQ = info.FORDERBILLSEQ ", endyearperiod);
            strSql.AppendFormat(" inner join T_HS_OUTACCTG AG ON AG.FID=info.FACCTGID", endyearperiod);

            // Each info row links to its cost calculation rows by FID, using the physical table
            // name resolved in ConvertCustomFilterToCondition.
            strSql.AppendFormat(" inner join {0} cost on info.FID = cost.FID", CB_COSTCALEXPENSE);
            // The production dimension must have product type 1 and a product equal to the ordered
            // material's master id. Cost rows for other products under the same order line are
            // therefore not counted.
            strSql.AppendFormat(" inner join T_CB_PROORDERDIME dime on dime.FPRODUCTDIMEID = info.FPRODUCTDIMEID  and dime.fproducttype='{0}' and dime.FPRODUCTID=MATER.FMASTERID", 1);
            strSql.AppendFormat(" left join T_BD_MATERIAL_L mater_L on mater.FMATERIALID = mater_L.FMATERIALID and mater_L.FLOCALEID = {0}", LCID);
            strSql.AppendFormat(" left join T_ENG_BOM bom on salentry.FBOMID=bom.FID", LCID);
            strSql.AppendFormat(" left join T_BD_LOTMASTER lot on salentry.FLOT=lot.FLOTID ", LCID);
            strSql.AppendFormat(" left join T_BD_UNIT_L unit_L on unit.FUNITID=unit_L.FUNITID and unit_L.FLOCALEID={0}", LCID);

            // GetWhereSql adds the date, material and order bounds to listParam. The same list is
            // passed to Execute so that the placeholders get bound.
            List<SqlParam> listParam = new List<SqlParam>();
            string strWhere = GetWhereSql(listParam);          
            strSql.AppendFormat(" WHERE {0}  ",strWhere);
            strSql.AppendFormat(" and AG.FYEAR*100+AG.FPERIOD<={0} ", endyearperiod);
            strSql.AppendFormat(" and AG.FDIMENSIONID={0} ", FilterCondition.DimeId);
            // The string from GetAcctFilterForBizOrg is used as a format string. Its placeholder
            // receives the join between the order's settle org and the accounting org's sub-orgs.
            strSql.AppendFormat(GetAcctFilterForBizOrg(FilterCondition), "FIN.FSETTLEORGID=ACCTSUBORG.FSUBORGID");
            // Grouping by order entry, product and production row yields several rows for an entry
            // produced through several production rows. updateNoproductQytAndRate relies on this
            // shape.
            strSql.AppendFormat(" GROUP BY SALENTRY.FENTRYID, DIME.FPRODUCTID ,dime.FBILLENTRYID ");
            DBUtils.Execute(Context, strSql.ToString(),listParam);
            #region 插入表后执行分析用于更快速精准的执行SQL  放在循环里面做
            CommonFunction.GetAnalyzeTableStat(Context, strTempTable);
            #endregion
            FlexParameters flexP = new FlexParameters("1", 1);
            // Fills FAIDPROPERTYFIELD_FNAME in the helper table, which the insert left blank,
            // using FAuxPropId as the source column.
            CommonFunction.GetAuxPropShowValueUseCache(Context, flexP, strTempTable, "FAuxPropId", "FAIDPROPERTYFIELD_FNAME");
        }
        /// <summary>
        /// 获取成本中心信息
        /// </summary>
        private void GetCostCenteData(string strTempTable, string tempSalesTableName)
        {
            // Builds the cost-center detail table with SELECT INTO. Unlike GetSalesBillDetailData,
            // it applies no date, material or order filters itself. It joins the work table
            // instead, so it covers exactly the order entries that received summary rows.
            CBInternationalConst cbConsts = new CBInternationalConst();
            int endyearperiod = FilterCondition.EndYear * 100 + FilterCondition.EndPeriod;
            string strMMQualifiedInQty = "isnull(cost.FSumQualifiedInQty+cost.FSumDysInQty+cost.FSumWasteInQty,0)";//半成品

            //当前会计年期 的 case when
            string strCurYearPeriodCaseWhen = GetCurYearPeriodCaseWhen();
            //小于等于当前会计年期 的 case when
            string strSumYearPeriodCaseWhen = GetSumYearPeriodCaseWhen();

            StringBuilder strSql = new StringBuilder();

            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(" isnull(dime.FBILLENTRYID,0) as FBILLENTRYID ");
            // Work order number and line come from the production dimension; missing values become
            // a blank and 0.
            strSql.AppendLine(",min(isnull(dime.FPRODUCTNO,' ')) as FPRODUCTNO ");
            strSql.AppendLine(",min(isnull(dime.FBILLSeq,0)) as FBILLSeq ");
            strSql.AppendLine(",MIN(UNIT.FPRECISION) AS FQTYDIGITS");
            strSql.AppendFormat(",{0} as FAMOUNTDIGITS", FilterCondition.AmountDigits);
            strSql.AppendFormat(",{0} as FRATEDIGITS", 2);
            
            // Amount windows follow GetSalesBillDetailData: cumulative amounts run up to
            // CurYearPeriod, and begin and end amounts come only from CurYearPeriod.
            strSql.AppendLine(",SALENTRY.FENTRYID AS FORDERENTRYID");
            strSql.AppendFormat(",SUM(CASE WHEN {0} then ISNULL(cost.FSumQualifiedInAmount,0) else 0 end) as FSumQualifiedInAmount", strSumYearPeriodCaseWhen);
            strSql.AppendFormat(",SUM(CASE WHEN {0} then ISNULL(cost.FSumDysInAmount,0) else 0 end) as FSumDysInAmount", strSumYearPeriodCaseWhen);
            strSql.AppendFormat(",SUM(CASE WHEN {0} then ISNULL(cost.FSumWasteInAmount,0) else 0 end) as FSumWasteInAmount", strSumYearPeriodCaseWhen);
            strSql.AppendFormat(",SUM(CASE WHEN {0} then ISNULL(cost.FSumQualifiedInAmount+cost.FSumDysInAmount+cost.FSumWasteInAmount,0)  else 0 end) as FSumCompleteAmount", strSumYearPeriodCaseWhen);
            strSql.AppendFormat(",SUM(CASE WHEN {0} then isnull(cost.FBEGINAMOUNT,0) else 0 end) as FBeginAmount", strCurYearPeriodCaseWhen);
            strSql.AppendFormat(",SUM(CASE WHEN {0} then isnull(cost.FENDAMOUNT,0) else 0 end) as FEndAmount", strCurYearPeriodCaseWhen);
            strSql.AppendFormat(",sum(CASE WHEN {0} then isnull(cost.FSUMCURRINPUTAMOUNT,0) else 0 end) as FSumProductAmount", strSumYearPeriodCaseWhen);

            //新增
            strSql.AppendLine(",min(sal.FDATE) as FOrderBillDate ");
            strSql.AppendLine(",min(sal.FBILLNO) as FOrderBillNo ");
            strSql.AppendLine(",min(salentry.FSEQ) as FOrderBillSeq ");
            strSql.AppendLine(",min(salentry.FAUXPROPID) as FAuxPropId ");
            strSql.AppendLine(",min(salentry.FMTONO) as FMtoNo ");
            strSql.AppendLine(",min(salentry.FBASEUNITQTY) as FBillQty ");
            strSql.AppendFormat(",min(salentry.FBASEUNITQTY)-Max(case when isnull(AG.FYEAR*100+AG.FPERIOD,0) <= {0} then isnull(cost.FSUMCURRINPUTQTY,0) else 0 end) as FNoProductQty ", endyearperiod);
            //新增end
            strSql.AppendLine(",' ' as FOrderBillNoSeq ");
            // Quantities follow GetSalesBillDetailData: the largest value across periods for
            // inbound, completed and produced quantities, a sum for begin quantity, and a minimum
            // within the Year/Period range for end quantity.
            strSql.AppendLine(",max(isnull(cost.FSumQualifiedInQty,0)) as FSumQualifiedInQty");
            strSql.AppendLine(",max(isnull(cost.FSumDysInQty,0)) as FSumDysInQty");
            strSql.AppendLine(",max(isnull(cost.FSumWasteInQty,0)) as FSumWasteInQty");
            strSql.AppendFormat(",max({0}) as FSumCompleteQty ", strMMQualifiedInQty);
            strSql.AppendLine(",sum(case when isnull(AG.FYEAR*100+AG.FPERIOD,0) >= 0 then isnull(cost.FBEGINQTY,0) else 0 end) as FBeginQty");
            strSql.AppendFormat(",min(case when {0} then isnull(cost.FENDQTY,0) else 0 end) as FEndQty", GetAgCaseWhen("AG"));
            strSql.AppendFormat(",max(case when isnull(AG.FYEAR*100+AG.FPERIOD,0) <= {0} then isnull(cost.FSUMCURRINPUTQTY,0) else 0 end) as FSumProductQty", endyearperiod);

            // The cost center is left-joined, so a production row without a cost center still
            // appears, with a blank number and name.
            strSql.AppendFormat(",min(isnull(center.FNUMBER,' ')) as FCOSTCENTERNUMBER");
            strSql.AppendFormat(",min(isnull(center_l.FNAME,' ')) as FCOSTCENTERNAME");
            strSql.AppendFormat(" ,min(case when dime.FPROORDERTYPE='{0}' then N'{1}' when dime.FPROORDERTYPE='{2}' then N'{3}' when dime.FPROORDERTYPE='{4}' then N'{5}' else N'{6}' end) as FPRODUCTEDTYPE ",
                ProOrderType.Norm, cbConsts.Producted_Comm, ProOrderType.Sim, cbConsts.Producted_Sim, ProOrderType.Repair, cbConsts.Producted_Rem, cbConsts.Producted_WW);
            #region 插入产品成本明细表
            // Placing INTO after the select list makes this a SELECT INTO, which creates the
            // helper table passed in as strTempTable from the result.
            strSql.AppendFormat(" into {0} ", strTempTable);
            #endregion

            #region where条件
            
            strSql.AppendLine(" FROM T_SAL_ORDER SAL");
            strSql.AppendLine(" INNER JOIN T_SAL_ORDERENTRY SALENTRY ON SAL.FID = SALENTRY.FID");
            // TMSAL is the work table. Matching on the order sequence as text picks only the
            // summary rows, whose FORDERBILLSEQ holds the entry's sequence, and skips detail rows
            // that have the blank default.
            strSql.AppendFormat(" INNER JOIN {0} TMSAL ON TMSAL.FORDERENTRYID=SALENTRY.FENTRYID AND TMSAL.FORDERBILLSEQ=to_char(SALENTRY.FSEQ) ", tempSalesTableName);
            strSql.AppendLine(" INNER JOIN T_SAL_ORDERENTRY_F FIN ON FIN.FENTRYID = SALENTRY.FENTRYID");
            strSql.AppendLine(" INNER JOIN T_SAL_ORDERentry_E SOE_E ON salentry.FENTRYID=SOE_E.FENTRYID and  SOE_E.FROWTYPE<>'Son'  ");
            
            strSql.AppendLine(" INNER JOIN T_BD_UNIT UNIT ON SALENTRY.FBASEUNITID=UNIT.FUNITID ");
            //左连接取单据上周期末结束标识打钩的portorderdime关联
            strSql.AppendFormat(" left join (SELECT A.FACCTGID, A.FORDERBILLNO,A.FORDERBILLSEQ,A.FID,A.FPRODUCTDIMEID,B.FYEAR,B.FPERIOD FROM {0} A ", CB_PROORDERINFO);
            strSql.AppendFormat(" INNER JOIN T_HS_OUTACCTG B ON A.FACCTGID=B.FID WHERE B.FDIMENSIONID={0}   AND  B.FYEAR*100+B.FPERIOD<={1} AND A.FENDINITKEY = '1'", FilterCondition.DimeId, endyearperiod);
            strSql.AppendFormat(" ) info on sal.FBILLNO = info.FORDERBILLNO and salentry.FSEQ = info.FORDERBILLSEQ ", endyearperiod);
            strSql.AppendFormat(" inner join T_HS_OUTACCTG AG ON AG.FID=info.FACCTGID", endyearperiod);
            //非空
            strSql.AppendFormat(" inner join {0} cost on info.FID = cost.FID", CB_COSTCALEXPENSE);
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL MATER ON SALENTRY.FMATERIALID = MATER.FMATERIALID ");
            // As in the order-line query, the product here is compared to the ordered material's
            // master record.
            strSql.AppendFormat(" inner join T_CB_PROORDERDIME dime on dime.FPRODUCTDIMEID = info.FPRODUCTDIMEID and dime.FPRODUCTID=MATER.FMASTERID and dime.fproducttype='{0}'", 1);
            strSql.AppendFormat(" left join T_CB_COSTCENTER center on dime.FCOSTCENTERID = center.FCOSTCENTERID  ");
            strSql.AppendFormat(" left join T_CB_COSTCENTER_L center_l on center.FCOSTCENTERID = center_l.FCOSTCENTERID and center_l.FLOCALEID = {0}", LCID);
            strSql.AppendFormat(" WHERE  ");
            // The period and dimension limits repeat those inside the info subquery, this time
            // applied to the AG alias.
            strSql.AppendFormat("  AG.FYEAR*100+AG.FPERIOD<={0} ", endyearperiod);
            strSql.AppendFormat(" and AG.FDIMENSIONID={0} ", FilterCondition.DimeId);
            strSql.AppendFormat(GetAcctFilterForBizOrg(FilterCondition), "FIN.FSETTLEORGID=ACCTSUBORG.FSUBORGID");
            #endregion
            // Produces one row per order entry and production row, which
            // InsertCostCenteDataIntoTempTable copies with rates added.
            strSql.AppendFormat(" GROUP BY SALENTRY.FENTRYID,dime.FBILLENTRYID ");
            DBUtils.Execute(Context, strSql.ToString());

            #region 插入表后执行分析用于更快速精准的执行SQL  放在循环里面做
            CommonFunction.GetAnalyzeTableStat(Context, strTempTable);
            #endregion
        }

        /// <summary>
        /// 获取成本项目信息
        /// </summary>
        private void GetCostItemData(string strTempTable, string tempSalesTableName)
        {
            // Builds the per-cost-item amount table from the expense detail rows. It uses the same
            // period windows as the other queries but reads the detail row's amounts instead of
            // the cost row's.
            CBInternationalConst cbConsts = new CBInternationalConst();
            int endyearperiod = FilterCondition.EndYear * 100 + FilterCondition.EndPeriod;

            //当前会计年期 的 case when
            string strCurYearPeriodCaseWhen = GetCurYearPeriodCaseWhen();
            //小于等于当前会计年期 的 case when
            string strSumYearPeriodCaseWhen = GetSumYearPeriodCaseWhen();

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("  SELECT ");
            strSql.AppendLine(" MIN(UNIT.FPRECISION) AS FQTYDIGITS");
            strSql.AppendFormat(",{0} as FAMOUNTDIGITS", FilterCondition.AmountDigits);
            strSql.AppendLine(",2 as FRATEDIGITS");
            
            strSql.AppendLine(",SALENTRY.FENTRYID AS FORDERENTRYID");
            // Amounts come from the expense detail row for a single cost item; the cost row's own
            // amounts are not read in this query.
            strSql.AppendFormat(",SUM(CASE WHEN {0} then ISNULL(expense.FSumQualifiedInAmount,0) else 0 end) as FSumQualifiedInAmount", strSumYearPeriodCaseWhen);
            strSql.AppendFormat(",SUM(CASE WHEN {0} then ISNULL(expense.FSumDysInAmount,0) else 0 end) as FSumDysInAmount", strSumYearPeriodCaseWhen);
            strSql.AppendFormat(",SUM(CASE WHEN {0} then ISNULL(expense.FSumWasteInAmount,0) else 0 end) as FSumWasteInAmount", strSumYearPeriodCaseWhen);
            strSql.AppendFormat(",SUM(CASE WHEN {0} then ISNULL(expense.FSumQualifiedInAmount+expense.FSumDysInAmount+expense.FSumWasteInAmount,0) else 0 end ) as FSumCompleteAmount", strSumYearPeriodCaseWhen);
            strSql.AppendFormat(",SUM(CASE WHEN {0} then isnull(expense.FBEGINAMOUNT,0) else 0 end) as FBeginAmount", strCurYearPeriodCaseWhen);
            strSql.AppendFormat(",SUM(CASE WHEN {0} then isnull(expense.FENDAMOUNT,0) else 0 end) as FEndAmount", strCurYearPeriodCaseWhen);
            strSql.AppendFormat(",sum(CASE WHEN {0} then isnull(expense.FSUMCURRINPUTAMOUNT,0) else 0 end) as FSumProductAmount", strSumYearPeriodCaseWhen);

            strSql.AppendLine(",isnull(item.FCOSTITEMID,0)      as FCostItemId");
            strSql.AppendLine(",min(isnull(item.FNUMBER,' '))   as FCOSTITEMID_FNUMBER");
            strSql.AppendLine(",min(isnull(item_l.FNAME,' '))   as FCOSTITEMID_FNAME");
            // The value '1' sets cost-item rows apart from summary and cost-center rows, which
            // carry a blank here.
            strSql.AppendLine(",'1'                             as FOrderBillNoSeq");
            // In synthetical mode, cost items are totalled across production rows and get
            // FBILLENTRYID 0, the same as the summary row. Otherwise each production row gets its
            // own set of items.
            if (!FilterCondition.Synthetical)
            {
                strSql.AppendLine(",isnull(dime.FBILLENTRYID,0)     as FBILLENTRYID    ");
            }
            else
            {
                strSql.AppendLine(",0 as FBILLENTRYID    ");
            }
            
            #region 插入产品成本明细表
            strSql.AppendFormat(" INTO {0} ", strTempTable);
            #endregion


            #region where条件
            strSql.AppendLine("FROM T_SAL_ORDER SAL ");
            strSql.AppendLine(" INNER JOIN T_SAL_ORDERENTRY SALENTRY ON SAL.FID = SALENTRY.FID ");
            // Same work-table join as in GetCostCenteData: only summary rows match, so cost items
            // cover exactly the reported order entries.
            strSql.AppendFormat(" INNER JOIN {0} TMSAL ON TMSAL.FORDERENTRYID=SALENTRY.FENTRYID AND TMSAL.FORDERBILLSEQ=to_char(SALENTRY.FSEQ) ", tempSalesTableName);
            strSql.AppendLine(" INNER JOIN T_SAL_ORDERENTRY_F FIN ON FIN.FENTRYID = SALENTRY.FENTRYID ");
            strSql.AppendLine(" INNER JOIN T_SAL_ORDERentry_E SOE_E ON salentry.FENTRYID=SOE_E.FENTRYID and  SOE_E.FROWTYPE<>'Son' ");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL MATER ON SALENTRY.FMATERIALID = MATER.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_UNIT UNIT ON SALENTRY.FBASEUNITID=UNIT.FUNITID ");
            //左连接取单据上周期末结束标识打钩的portorderdime关联
            strSql.AppendFormat(" left join (SELECT A.FACCTGID, A.FORDERBILLNO,A.FORDERBILLSEQ,A.FID,A.FPRODUCTDIMEID,B.FYEAR,B.FPERIOD FROM {0} A ", CB_PROORDERINFO);
            strSql.AppendFormat(" INNER JOIN T_HS_OUTACCTG B ON A.FACCTGID=B.FID WHERE B.FDIMENSIONID={0}   AND  B.FYEAR*100+B.FPERIOD<={1} AND A.FENDINITKEY = '1'", FilterCondition.DimeId, endyearperiod);
            strSql.AppendFormat(" ) info on sal.FBILLNO = info.FORDERBILLNO and salentry.FSEQ = info.FORDERBILLSEQ ", endyearperiod);
            strSql.AppendLine(" inner join T_HS_OUTACCTG AG ON AG.FID=info.FACCTGID ");
            //非空
            strSql.AppendFormat(" inner join T_CB_PROORDERDIME dime on dime.FPRODUCTDIMEID = info.FPRODUCTDIMEID  and dime.fproducttype='{0}' and dime.FPRODUCTID=MATER.FMASTERID ", 1);
            strSql.AppendFormat(" inner join {0} cost on info.FID = cost.FID ", CB_COSTCALEXPENSE);
            // Each cost row fans out to its expense detail rows by FENTRYID, and each detail row
            // must map to an existing cost item, since both joins are inner.
            strSql.AppendFormat(" inner join {0} expense on cost.FENTRYID = expense.FENTRYID ", CB_COSTCALEXPENSEDETAIL);
            strSql.AppendLine(" inner join T_HS_COSTITEM item on expense.FCOSTITEMID = item.FCOSTITEMID ");
            strSql.AppendFormat(" left join T_HS_COSTITEM_L item_l on item.FCOSTITEMID = item_l.FCOSTITEMID and item_l.FLOCALEID = {0} ", LCID);
            strSql.AppendFormat(" WHERE  ");
            strSql.AppendFormat("  AG.FYEAR*100+AG.FPERIOD<={0} ", endyearperiod);
            strSql.AppendFormat(" and AG.FDIMENSIONID={0} ", FilterCondition.DimeId);
            strSql.AppendFormat(GetAcctFilterForBizOrg(FilterCondition), "FIN.FSETTLEORGID=ACCTSUBORG.FSUBORGID");
            #endregion
            // This grouping must match the FBILLENTRYID choice in the select list above. Outside
            // synthetical mode, dime.FBILLENTRYID is selected and so must be grouped.
            if (!FilterCondition.Synthetical)
            {
                strSql.AppendFormat(" GROUP BY SALENTRY.FENTRYID,dime.FBILLENTRYID,item.FCOSTITEMID  ");
            }
            else
            {
                strSql.AppendFormat(" GROUP BY SALENTRY.FENTRYID,item.FCOSTITEMID  ");
            }
            DBUtils.Execute(Context, strSql.ToString());

            #region 插入表后执行分析用于更快速精准的执行SQL  放在循环里面做
            CommonFunction.GetAnalyzeTableStat(Context, strTempTable);
            #endregion
        }
        /// <summary>
        /// 报表过滤条件语句
        /// </summary>
        private string GetWhereSql(List<SqlParam> paras) 
        {
            // Builds the order date, material and order number conditions with named parameters
            // appended to paras. The caller must pass the same list to its execute call.
            var sbWhere = new StringBuilder();

            // Both date bounds are always applied and are inclusive; when the filter had no date,
            // ConvertCustomFilterToCondition supplied the system time.
            sbWhere.AppendLine(" sal.FDATE>=@FStartDate ");
            paras.Add(new SqlParam("@FStartDate", KDDbType.DateTime, FilterCondition.StartDate));
            sbWhere.AppendLine(" and sal.FDATE<=@FEndDate ");
            paras.Add(new SqlParam("@FEndDate", KDDbType.DateTime, FilterCondition.EndDate));


            // Material and order number bounds compare text values, so the order is alphabetical,
            // not numeric; a blank bound adds no condition.
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartProductNumber))
            {
                sbWhere.AppendLine(" and mater.FNumber>=@FStartProductNumber");
                paras.Add(new SqlParam("@FStartProductNumber", KDDbType.String,FilterCondition.StartProductNumber));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndProductNumber))
            {
                sbWhere.AppendLine(" and mater.FNumber<=@FEndProductNumber ");
                paras.Add(new SqlParam("@FEndProductNumber", KDDbType.String,FilterCondition.EndProductNumber));
            }
            if (!string.IsNullOrWhiteSpace( FilterCondition.StartBillNo))
            {
                sbWhere.AppendLine(" and sal.FBILLNO>=@FStartBillNo ");
                paras.Add(new SqlParam("@FStartBillNo", KDDbType.String, FilterCondition.StartBillNo));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndBillNo))
            {
                sbWhere.AppendLine(" and sal.FBILLNO<=@FEndBillNo ");
                paras.Add(new SqlParam("@FEndBillNo", KDDbType.String, FilterCondition.EndBillNo));
            }
            return sbWhere.ToString();
        }
        /// <summary>
        /// 核算配置相关条件语句
        /// </summary>
        private string GetShowAcctgWhereSql(List<SqlParam> paras) 
        {
            // A parameterized form of the period and dimension conditions that the queries above
            // write inline. Its values are added to paras under @FEndAcctgID and @FDIMENSIONID.
            StringBuilder sbWhere = new StringBuilder();
            sbWhere.AppendLine(" and AG.FYEAR*100+AG.FPERIOD<=@FEndAcctgID ");
            paras.Add(new SqlParam("@FEndAcctgID", KDDbType.Int32, FilterCondition.EndYear * 100 + FilterCondition.EndPeriod));
            sbWhere.AppendLine(" and AG.FDIMENSIONID=@FDIMENSIONID ");
            paras.Add(new SqlParam("@FDIMENSIONID", KDDbType.Int32, FilterCondition.DimeId));
            
            return sbWhere.ToString(); 
        }

        /// <summary>
        /// Queries the BD_Currency form for the selected currency's amount digits and returns 0
        /// when no row comes back.
        /// </summary>
        private int GetAmountDigits()
        {
            //币别金额精度
            QueryBuilderParemeter paremeter = new QueryBuilderParemeter();
            paremeter.FormId = "BD_Currency";
            paremeter.SelectItems = SelectorItemInfo.CreateItems("FAMOUNTDIGITS as FAMOUNTDIGITS");
            paremeter.FilterClauseWihtKey = string.Format("FCURRENCYID={0}", FilterCondition.CurrencyId);

            IQueryService queryService = ServiceHelper.GetService<IQueryService>();
            DynamicObjectCollection objs = queryService.GetDynamicObjectCollection(Context, paremeter);
            int amountDigits = 0;
            if (objs.Count > 0)
            {
                // Only the first row is read, and a missing FAMOUNTDIGITS value reads as 0.
                amountDigits = Convert.ToInt32(objs.FirstOrDefault().GetValue<int>("FAMOUNTDIGITS", 0));
            }
            return amountDigits;
        }

        /// <summary>
        /// 通过大批量SQL将数据导入报表临时表中，此语句将含有rownum的字段放在最后，以便克服oracle的兼容性问题
        /// 此句比较重要！！
        /// </summary>
        /// <returns></returns>
        private void TransferDataToRptTable(IRptParams filter, string strTempTable, string tableName)
        {
            var insertSql = new StringBuilder();
            // The accounting system, org and policy ids are written as constants on every copied
            // row.
            insertSql.AppendFormat("select {0} as FAcctgSysId,{1} as FAcctgOrgId,{2} as FAcctPolicyId", FilterCondition.AcntSystemId, FilterCondition.AcntOrgId, FilterCondition.AcntPolicyId);
            // Each listed column must exist in the work table. FOrderEntryId and FBILLENTRYID are
            // not copied here, but they still drive the sort through GetOrderFielde.
            insertSql.AppendLine(",FOrderBillDate,FOrderBillNo,FOrderBillSeq,FPRODUCTEDTYPE,FPRODUCTNO,FBILLSeq,FPRODUCTID_FNUMBER,FPRODUCTID_FNAME");
            insertSql.AppendLine(",FSPECIFICATION,FCOSTCENTERNUMBER,FCOSTCENTERNAME,FBOMNUMBERFIELD_FNUMBER,FBATCHFIELD_FNAME,FMtoNo");
            insertSql.AppendLine(",FBASICUNITFIELD_FNAME,FOrderBillNoSeq,FCOSTITEMID_FNUMBER,FCOSTITEMID_FNAME");
            insertSql.AppendLine(",FQTYDIGITS,FAMOUNTDIGITS,FRATEDIGITS,FBeginQty,FBeginAmount,FBillQty,FNoProductQty,FSumProductQty,FSumProductAmount");
            insertSql.AppendLine(",FEndQty,FEndAmount,FSumQualifiedInQty,FQualifiedInRate as FQualifiedInRate,FDysInRate as FDysInRate,FWasteInRte as FWasteInRte");
            insertSql.AppendLine(",FSumQualifiedInAmount,FSumDysInQty,FSumDysInAmount,FSumWasteInQty,FSumWasteInAmount,FSumCompleteQty,FSumCompleteAmount");
            // KSQL_SEQ, formatted with the sort keys from GetOrderFielde, adds the row sequence
            // column at the end of the select list.
            insertSql.AppendFormat(" ,FAIDPROPERTYFIELD_FNAME,{0} ", string.Format(KSQL_SEQ, GetOrderFielde()));
            insertSql.AppendFormat(" into {0} from {1}", tableName, strTempTable);
            // Runs without parameters, because every value has already been formatted into the SQL
            // text.
            FINDBUtils.ExecuteWithTime(Context, insertSql.ToString(), null);
        }


        /// <summary>
        /// 只有一行的订单分录，工单编号更新为无关联工单
        /// </summary>
        private void UpdateBillNoAndSeq(string strTempTable, List<SqlObject> sqlobjects, List<SqlParam> para)
        {
            // The text appended after the MERGE comes from GetCharForMergeInto for the current
            // database context.
            string charMerge = CommonFunction.GetCharForMergeInto(Context);

            StringBuilder strUpd = new StringBuilder();
            strUpd.AppendFormat("/*dialect*/ MERGE INTO {0} T0 USING ", strTempTable);
            strUpd.AppendFormat(" (  ");
            // Order entries with at most one row in the table get their work order number replaced
            // by the localized label loaded below.
            strUpd.AppendFormat(" SELECT FORDERENTRYID FROM {0} GROUP BY FORDERENTRYID HAVING COUNT(1)<=1 ", strTempTable);
            strUpd.AppendFormat(" ) T ");
            strUpd.AppendFormat(" ON(T0.FORDERENTRYID=T.FORDERENTRYID) ");
            strUpd.AppendFormat(" WHEN MATCHED THEN UPDATE SET T0.FPRODUCTNO=N'{0}' {1}", ResManager.LoadKDString("无关联工单", "003215000015637", SubSystemType.FIN, new object[0]),charMerge);
            // The statement is only queued in sqlobjects together with para; running it is left to
            // whoever receives the list.
            sqlobjects.Add(new SqlObject(strUpd.ToString(), para));
        }


        /// <summary>
        /// 生成排序字段用的临时表，以便克服oracle的rownum的问题
        /// </summary>
        /// <returns></returns>
        private string GetOrderFielde()
        {
            // Sort keys: order entry, then production row, then cost item number. Within an entry,
            // rows with FBILLENTRYID 0, which include the summary row, sort ahead of cost-center
            // rows that carry a positive production row id.
            return "FOrderEntryId,FBILLENTRYID,FCOSTITEMID_FNUMBER";
        }
        /// <summary>
        /// 插入销售订单临时表
        /// </summary>
        /// <returns></returns>
        private StringBuilder insertIntoField() {
            // Column list used to create the helper table. Every column that
            // GetSalesBillDetailData inserts must appear here, and each name must exist in the
            // work table it is copied from.
            StringBuilder sbTempTable = new StringBuilder();
            sbTempTable.AppendLine(" FBILLENTRYID");
            sbTempTable.AppendLine(",FQTYDIGITS");
            sbTempTable.AppendLine(",FAMOUNTDIGITS");
            sbTempTable.AppendLine(",FRATEDIGITS");
            sbTempTable.AppendLine(",FORDERENTRYID");
            sbTempTable.AppendLine(",FSumQualifiedInAmount");
            sbTempTable.AppendLine(",FSumDysInAmount");
            sbTempTable.AppendLine(",FSumWasteInAmount");
            sbTempTable.AppendLine(",FSumCompleteAmount");
            sbTempTable.AppendLine(",FBeginAmount");
            sbTempTable.AppendLine(",FEndAmount");
            sbTempTable.AppendLine(",FSumProductAmount");
            //新增
            sbTempTable.AppendLine(",FOrderBillDate ");
            sbTempTable.AppendLine(",FOrderBillNo ");
            sbTempTable.AppendLine(",FOrderBillSeq ");
            sbTempTable.AppendLine(",FPRODUCTID_FNUMBER ");
            sbTempTable.AppendLine(",FPRODUCTID_FNAME ");
            sbTempTable.AppendLine(",FSPECIFICATION ");
            sbTempTable.AppendLine(",FBOMNUMBERFIELD_FNUMBER ");
            sbTempTable.AppendLine(",FBATCHFIELD_FNAME ");
            sbTempTable.AppendLine(",FBASICUNITFIELD_FNAME ");
            sbTempTable.AppendLine(",FAIDPROPERTYFIELD_FNAME ");
            sbTempTable.AppendLine(",FAuxPropId ");
            sbTempTable.AppendLine(",FMtoNo ");
            sbTempTable.AppendLine(",FBillQty ");
            sbTempTable.AppendLine(",FNoProductQty ");
            sbTempTable.AppendLine(",FOrderBillNoSeq ");
            sbTempTable.AppendLine(",FSumQualifiedInQty");
            sbTempTable.AppendLine(",FSumDysInQty");
            sbTempTable.AppendLine(",FSumWasteInQty");
            sbTempTable.AppendLine(",FSumCompleteQty ");
            sbTempTable.AppendLine(",FBeginQty");
            sbTempTable.AppendLine(",FEndQty");
            sbTempTable.AppendLine(",FSumProductQty");
            sbTempTable.AppendLine(",FPRODUCTEDTYPE");
            sbTempTable.AppendLine(",FQualifiedInRate ");
            sbTempTable.AppendLine(",FDysInRate ");
            sbTempTable.AppendLine(",FWasteInRte "); 

            //新增end
            return sbTempTable;
        }

        /// <summary>
        /// 期初会计年期取首尾两端期间均包含的状态
        /// </summary>
        /// <returns></returns>
        private string GetAgCaseWhen(string tableName = "AG")
        {
            // Builds an inclusive range test on the given alias. For example, start year 14 period
            // 1 and end year 14 period 6 give 1401 to 1406. A null year or period yields 0, which
            // fails any positive start.
            int beginAcctgId = FilterCondition.Year * 100 + FilterCondition.Period;//开始会计年期
            int endAcctgId = FilterCondition.EndYear * 100 + FilterCondition.EndPeriod;//结束会计年期
            return string.Format(" isnull({2}.FYEAR*100+{2}.FPERIOD,0) >= {0} and  ISNULL({2}.FYEAR*100+{2}.FPERIOD,0) <= {1} ",
                                    beginAcctgId, endAcctgId, tableName);
        }

        /// <summary>
        /// 取当前会计年期
        /// </summary>
        /// <returns></returns>
        private string GetCurYearPeriodCaseWhen() 
        {
            // Relies on CurYearPeriod, which ConvertCustomFilterToCondition sets, so it must not
            // be called before that method has run.
            return string.Format(" isnull(AG.FYEAR*100+AG.FPERIOD,0) = {0} ", CurYearPeriod);
        }

        /// <summary>
        /// 取所有大于等于期初年度年期区间的小于等于当前会计年期的数据
        /// </summary>
        /// <returns></returns>
        private string GetSumYearPeriodCaseWhen() 
        {
            // Uses the same alias and coding as GetCurYearPeriodCaseWhen but admits every period
            // up to CurYearPeriod. A null year or period counts as 0 and passes.
            return string.Format(" isnull(AG.FYEAR*100+AG.FPERIOD,0) <= {0} ", CurYearPeriod);
        }
    }
}
