/*
 * Converts a cost calculation report's filter input into a CostCalBillFilterCondition and tells
 * the base report how to round, sum and store its numeric columns. ConvertCustomFilterToCondition
 * reads the custom filter into the condition. When the report is opened from a parent row it
 * narrows the ranges to that row. It then looks up the accounting period rows for the dimension to
 * set start and end period ids and the amount precision. GenerateDecimalControlField and
 * GetSummaryColumnInfo name the columns that are rounded and summed, and CreateTempTableByFields
 * supplies the column list of the working table that holds those values, including the digit
 * columns that rounding reads. GetParentFilterParameter changes conversion only if it runs before
 * ConvertCustomFilterToCondition reads the custom filter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.CommonFilter;
using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using Acctg = IxbeNo.FIN.Core.Object.Acctg;

namespace IxbeNo.FIN.CB.App.Report
{
    public partial class CostCalBillRpt : AbstractCBReportService
    {
        /// <summary>
        /// 设置数值字段的小数位数控制
        /// </summary>
        public override void GenerateDecimalControlField()
        {
            //兼容工时制,折算计划数量和当月投入_本位币的小数位数 数量精度
            var list = new List<DecimalControlField>();
            //期初/本月完工/本月继续加工/合格品入库/废品入库/累计
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FPlanQty", DecimalControlFieldName = "FQTYDIGITS" });
            // Each entry pairs a report value column with the column that holds its digit count,
            // so quantities are rounded row by row to the value stored in FQTYDIGITS, which the
            // temp table defaults to 0.
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FBeginQty", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FCurrInputQty", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FAdjCurrInputQty", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumCurrInputQty", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumInputQty", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FEndQty", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FCompleteQty", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumQualifiedInQty", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumDysInQty", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumWasteInQty", DecimalControlFieldName = "FQTYDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumCompleteQty", DecimalControlFieldName = "FQTYDIGITS" });

            // Amount columns take their precision from FAMOUNTDIGITS, which is a separate per-row
            // column in the temp table, so quantities and amounts on the same row can show
            // different numbers of decimals.
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FBeginAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FCurrInputAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FAdjCurrInputAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumCurrInputAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumInputAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FEndAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FCompleteAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumQualifiedInAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumDysInAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumWasteInAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumCompleteAmount", DecimalControlFieldName = "FAMOUNTDIGITS" });

            // 单位产品材料费用、单位产品材料累计费用 价格精度
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FProductUseCost", DecimalControlFieldName = "FPRICEDIGITS" });
            // FPRICEDIGITS is not one of the columns declared in CreateTempTableByFields, so the
            // data that fills these two unit cost columns has to provide it elsewhere.
            list.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumProductUseCost", DecimalControlFieldName = "FPRICEDIGITS" });

            //设置父类的小数控制
            this.ReportProperty.DecimalControlFieldList = list;
        }

        /// <summary>
        /// Does nothing in this class; since it is virtual, a subclass can supply a body.
        /// </summary>
        protected virtual void UpdatePriceDigits()
        {

        }

        /// <summary>
        /// 设置条件实体类
        /// </summary>
        /// <param name="filter">报表取数条件</param>
        /// <param name="condition">条件实体类</param>
        public override void ConvertCustomFilterToCondition(IRptParams filter, AbstractFilterCondition condition)
        {
            // Cleared before the null checks so that an early return leaves it empty instead of
            // holding the filter text from a previous run.
            FilterString = string.Empty;
            // The as cast gives null if the caller passes a condition of another type, and every
            // assignment below expects a CostCalBillFilterCondition.
            var costCalCondition = condition as CostCalBillFilterCondition;

            // With no custom filter, the condition keeps whatever values it already had, and the
            // period ids, dimension and AmountDigits set further down are not computed.
            if (null == filter || null == filter.FilterParameter || null == filter.FilterParameter.CustomFilter)
            {
                return;
            }

            // Values named with an _Id suffix are read as long ids, and the matching unsuffixed
            // keys hold the related objects that supply the Number values.
            var customFilter = filter.FilterParameter.CustomFilter;
            // 会计体系
            costCalCondition.AcntSystemId = customFilter.GetValue<long>("ACCTGSYSTEMID_Id");
            // 核算组织
            costCalCondition.AcntOrgId = customFilter.GetValue<long>("ACCTGORGID_Id");
            // 核算政策
            costCalCondition.AcntPolicyId = customFilter.GetValue<long>("ACCTPOLICYID_Id");
            // 本位币
            costCalCondition.CurrencyId = customFilter.GetValue<long>("CurrencyID_Id");
            
            // 开始年
            costCalCondition.Year = customFilter.GetValue<int>("Year");
            // 开始期间
            costCalCondition.Period = customFilter.GetValue<int>("Period");
            // 结束年
            costCalCondition.EndYear = customFilter.GetValue<int>("FENDYEAR");
            // 结束期间
            costCalCondition.EndPeriod = customFilter.GetValue<int>("FENDPERIOD");
            // 核算维度
            costCalCondition.DimeId =
                CommonFunction.GetDimensionIDByAcctPolicy(this.Context,
                                                          costCalCondition.AcntSystemId,
                                                          costCalCondition.AcntOrgId,
                                                          costCalCondition.AcntPolicyId);
            // 其他字段
            costCalCondition.IsShowMaterial = customFilter.GetValue<bool>("FISSHOWMATERIA", false);
            // The stored integer is cast straight to CBCA_RptCostShowType, with 0 when the key is
            // absent, so a value the enum does not define passes through unchecked.
            costCalCondition.ShowWay = (CBCA_RptCostShowType)customFilter.GetValue<int>("FSHOWWAY", 0);
            // Detail by expense is allowed only while materials are shown: ISSHOWDETAIL true with
            // FISSHOWMATERIA false still yields false.
            costCalCondition.IsShowDetailByExpense = customFilter.GetValue<bool>("ISSHOWDETAIL", false) && costCalCondition.IsShowMaterial;
            // Unlike the setting above, this flag is read on its own and does not depend on
            // IsShowMaterial.
            costCalCondition.ShowIndirectExpenseDetial = customFilter.GetValue<bool>("FShowIndirectExpenseDetial", false);
            // 是否有汇总基准的汇总数据
            costCalCondition.SumGist = customFilter.GetValue<string>("FSumGist", "");
            // 增加“对未完工产品不进行成本归集”
            costCalCondition.NoInCompNoShow = customFilter.GetValue<bool>("NOINCOMPNOSHOW", false);

            #region ORM低性能代码段
            // 成本中心开始结束
            if (customFilter.GetValue<long>("STARTCOSTCID_Id") > 0)
            {
                // Only a positive id leads to reading the object's Number, so 0 or a missing id
                // leaves StartCostCenterNo unset and that end of the range open.
                costCalCondition.StartCostCenterNo = (customFilter["STARTCOSTCID"] as DynamicObject)["Number"].ToString();
            }
            // The end of the range is checked on its own, so a start without an end (or the other
            // way round) gives a one-sided range.
            if (customFilter.GetValue<long>("ENDCOSTCID_Id") > 0)
            {
                costCalCondition.EndCostCenterNo = (customFilter["ENDCOSTCID"] as DynamicObject)["Number"].ToString();
            }
            // 费用项目开始结束
            if (customFilter.GetValue<long>("STARTEXPENSEID_Id") > 0)
            {
                // Expense item bounds follow the same rule: the Number is copied only when the
                // matching _Id value is positive.
                costCalCondition.StartExpenseItemNo = (customFilter["STARTEXPENSEID"] as DynamicObject)["Number"].ToString();
            }
            // With no positive end expense id, EndExpenseItemNo keeps its earlier value.
            if (customFilter.GetValue<long>("ENDEXPENSEID_Id") > 0)
            {
                costCalCondition.EndExpenseItemNo = (customFilter["ENDEXPENSEID"] as DynamicObject)["Number"].ToString();
            }
            //成本项目开始结束
            if (customFilter.GetValue<long>("STARTCOSTITEMID_Id") > 0)
            {
                // Cost item bounds are taken from the Number of the selected object, not from its
                // id.
                costCalCondition.StartCostItemNo = (customFilter["STARTCOSTITEMID"] as DynamicObject)["Number"].ToString();
            }
            // With no positive end cost item id, EndCostItemNo stays as it was.
            if (customFilter.GetValue<long>("ENDCOSTITEMID_Id") > 0)
            {
                costCalCondition.EndCostItemNo = (customFilter["ENDCOSTITEMID"] as DynamicObject)["Number"].ToString();
            }
            //物料开始结束
            if (customFilter.GetValue<long>("STARTMATERIALID_Id") > 0)
            {
                // Product bounds store material numbers, which GetParentFilterSpecialConditon may
                // later overwrite with the parent row's material.
                costCalCondition.StartProductNumber = (customFilter["STARTMATERIALID"] as DynamicObject)["Number"].ToString();
            }
            // A missing end material leaves EndProductNumber untouched.
            if (customFilter.GetValue<long>("ENDMATERIALID_Id") > 0)
            {
                costCalCondition.EndProductNumber = (customFilter["ENDMATERIALID"] as DynamicObject)["Number"].ToString();
            }
            //生产订单开始结束
            costCalCondition.StartBillNo = customFilter.GetValue<string>("STARTPROORDERID");
            // Production order bounds are read as plain strings with no id check, so an absent key
            // gives the GetValue default instead of leaving the old value.
            costCalCondition.EndBillNo = customFilter.GetValue<string>("ENDPROORDERID");
            // These order bill numbers are held separately from StartBillNo and EndBillNo, and
            // drill-down does not override them.
            costCalCondition.StartOrderBillNo = customFilter.GetValue<string>("StartOrderBillNo");
            // Read the same way as StartOrderBillNo, straight from the filter string.
            costCalCondition.EndOrderBillNo = customFilter.GetValue<string>("EndOrderBillNo");
            // 委外生产类型
            costCalCondition.OutSrcProductionType = customFilter.GetValue<string>("FOUTSRCMULCOMBOX", string.Empty);
            #endregion

            // 生产类型
            if (customFilter.GetValue<string>("PROORDERTYPE", string.Empty).Length > 0)
            {
                // The stored value is a comma-separated list of the selected production types.
                var prodOrderTypeArr = customFilter["PROORDERTYPE"].ToString().Split(',');
                // Each item is wrapped in single quotes for a SQL IN list: a stored value of 1,2
                // becomes '1','2'. The items are joined exactly as stored, without escaping.
                costCalCondition.ProductionType = "'" + string.Join("','", prodOrderTypeArr) + "'";
            }

            //下钻时传过来父报表的过滤条件
            GetParentFilterSpecialConditon(filter, costCalCondition);

            // The dimension is looked up again here from FilterCondition's system, org and policy,
            // and that id alone chooses which accounting period rows are loaded.
            var dimensionID = CommonFunction.GetDimensionIDByAcctPolicy(this.Context, FilterCondition.AcntSystemId, FilterCondition.AcntOrgId, FilterCondition.AcntPolicyId);
            // The rows come back filtered by FDIMENSIONID only. Their order in the array decides
            // which row GetEndAcctgId treats as last.
            Acctg.Hs_OutAcctgTable[] acctgs = CommonFunction.GetOrmInfos<Acctg.Hs_OutAcctgTable>(
                                this.Context,
                                string.Format("FDIMENSIONID={0} ", dimensionID));
            // Both period ids come from the same row set, so an empty set makes GetEndAcctgId
            // return 0.
            costCalCondition.StartAcctgId = this.GetStartAcctgId(acctgs);
            // Runs after the drill-down overrides, but it reads only the end year and period,
            // which the overrides do not touch.
            costCalCondition.EndAcctgId = this.GetEndAcctgId(acctgs);
            
            // 本位币精度
            costCalCondition.AmountDigits = GetAmountDigits();

            //获取过滤条件字符串,在校验是否有单据的时候使用该过滤条件
            FilterString = filter.FilterParameter.FilterString;
        }

        /// <summary>
        /// 获取汇总字段
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Totals are limited to rows whose FBillNoSeq is a single space. That space is the
            // column's default in the temp table, so only rows that kept the default take part in
            // the sums.
            filter.SumFilter = " FBillNoSeq = ' ' ";
            return new List<SummaryField>() { 
                                                new SummaryField("FAdjCurrInputQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),  //数量调整单
                                                new SummaryField("FAdjCurrInputAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),  //金额调整单
												new SummaryField("FPlanQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                //---期初
                                                new SummaryField("FBeginQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),  //数量
                                                new SummaryField("FBeginAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM), //金额
                //---当月合格品入库
                                                new SummaryField("FCurrInputQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                                new SummaryField("FCurrInputAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                //---累计投入
                                                new SummaryField("FSumInputQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                                new SummaryField("FSumInputAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                //---期末
                                                new SummaryField("FEndQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                                new SummaryField("FEndAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                //---本月完工
                                                new SummaryField("FCompleteQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                                new SummaryField("FCompleteAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                //---累计完工（当月为止）
                                                new SummaryField("FSumCompleteQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                                new SummaryField("FSumCompleteAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                                // 累计合格品入库
                                                new SummaryField("FSumQualifiedInQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                                new SummaryField("FSumQualifiedInAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                                 // 累计返修品入库
                                                new SummaryField("FSumDysInQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                                new SummaryField("FSumDysInAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                                 // 累计废品入库
                                                new SummaryField("FSumWasteInQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                                                new SummaryField("FSumWasteInAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM)
                };
        }

        /// <summary>
        /// 获取上级报表过滤条件
        /// </summary>
        /// <param name="filter"></param>
        protected void GetParentFilterParameter(IRptParams filter)
        {
            // Returns unless the report was opened by drill-down, which shows up as a
            // ParentReportCurrentRow entry; without it the current filter is left as entered.
            if (!filter.CustomParams.ContainsKey("ParentReportCurrentRow"))
            {
                return;
            }

            // The as cast gives null for a value of another type, and that case is treated like an
            // empty row.
            var parentReportCurrentRow = filter.CustomParams["ParentReportCurrentRow"] as Dictionary<string, object>;
            // An empty parent row also skips copying, even when a parent filter is present.
            if (null == parentReportCurrentRow || parentReportCurrentRow.Count == 0)
            {
                // Returns with the current filter unchanged.
                return;
            }

            // The current custom filter is changed in place, so every later read of it sees the
            // parent's values.
            var currentFilter = filter.FilterParameter.CustomFilter;
            // Expects ParentReportFilter to hold a FilterParameter whenever a non-empty parent row
            // is present; the direct cast does not check for this.
            var parentReportFilter = ((FilterParameter)filter.CustomParams["ParentReportFilter"]).CustomFilter;

            // The related objects are copied first and the _Id values next, so the object keys and
            // the id keys that ConvertCustomFilterToCondition reads stay consistent.
            currentFilter["ACCTGSYSTEMID"] = parentReportFilter["ACCTGSYSTEMID"];
            currentFilter["ACCTGORGID"] = parentReportFilter["ACCTGORGID"];
            currentFilter["ACCTPOLICYID"] = parentReportFilter["ACCTPOLICYID"];

            // These _Id values are the ones ConvertCustomFilterToCondition reads through
            // GetValue<long>.
            currentFilter["ACCTGSYSTEMID_Id"] = parentReportFilter["ACCTGSYSTEMID_Id"];
            currentFilter["ACCTGORGID_Id"] = parentReportFilter["ACCTGORGID_Id"];
            currentFilter["ACCTPOLICYID_Id"] = parentReportFilter["ACCTPOLICYID_Id"];

            // Currency, year and period keys are copied over the child's own entries without
            // checking that the parent has them.
            currentFilter["CurrencyID"] = parentReportFilter["CurrencyID"];
            currentFilter["CurrencyID_Id"] = parentReportFilter["CurrencyID_Id"];
            currentFilter["Year"] = parentReportFilter["Year"];
            currentFilter["Period"] = parentReportFilter["Period"];
            // The end year and period keys are written as FEndYear and FEndPeriod, while
            // conversion reads FENDYEAR and FENDPERIOD, so whether they match depends on how the
            // filter compares key names.
            currentFilter["FEndYear"] = parentReportFilter["FEndYear"];
            currentFilter["FEndPeriod"] = parentReportFilter["FEndPeriod"];

            //上级报表的生产类型过滤条件在下钻时需要向下传
            currentFilter["PROORDERTYPE"] = parentReportFilter["PROORDERTYPE"];
        }

        /// <summary>
        /// Called from ConvertCustomFilterToCondition after the ranges are read from the custom
        /// filter, so each non-blank value in the parent row overwrites both ends of its range and
        /// narrows it to that single cost center, product or order.
        /// </summary>
        private void GetParentFilterSpecialConditon(IRptParams filter, CostCalBillFilterCondition filterCondition)
        {
            // Without drill-down data the ranges read from the custom filter stay as they are.
            if (!filter.CustomParams.ContainsKey("ParentReportCurrentRow"))
            {
                return;
            }

            // A missing or empty row leaves every range unchanged.
            var parentReportCurrentRow = filter.CustomParams["ParentReportCurrentRow"] as Dictionary<string, object>;
            if (null == parentReportCurrentRow || parentReportCurrentRow.Count == 0)
            {
                return;
            }


            // The key has to be present and its text non-blank before it is used; the value is
            // expected to be non-null, because ToString is called before the blank check.
            if (parentReportCurrentRow.ContainsKey("fcostcenternumber") && !string.IsNullOrWhiteSpace(parentReportCurrentRow["fcostcenternumber"].ToString()))
            {
                // Start and end are set to the same number, so the range covers exactly that cost
                // center.
                filterCondition.StartCostCenterNo = parentReportCurrentRow["fcostcenternumber"].ToString();
                filterCondition.EndCostCenterNo = parentReportCurrentRow["fcostcenternumber"].ToString();
            }

            // Narrows the product range to the material number shown on the parent row.
            if (parentReportCurrentRow.ContainsKey("FMaterialField_FNUMBER") && !string.IsNullOrWhiteSpace(parentReportCurrentRow["FMaterialField_FNUMBER"].ToString()))
            {
                filterCondition.StartProductNumber = parentReportCurrentRow["FMaterialField_FNUMBER"].ToString();
                filterCondition.EndProductNumber = parentReportCurrentRow["FMaterialField_FNUMBER"].ToString();
            }

            // Narrows StartBillNo and EndBillNo to the parent row's order number; StartOrderBillNo
            // and EndOrderBillNo are left as read.
            if (parentReportCurrentRow.ContainsKey("FOrderNumber") && !string.IsNullOrWhiteSpace(parentReportCurrentRow["FOrderNumber"].ToString()))
            {
                filterCondition.StartBillNo = parentReportCurrentRow["FOrderNumber"].ToString();
                filterCondition.EndBillNo = parentReportCurrentRow["FOrderNumber"].ToString();
            }
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <returns></returns>
        protected string CreateTempTableByFields()
        {
            // Builds only the parenthesized column definitions, from the opening bracket to the
            // closing bracket, with no table name or CREATE keyword.
            var sbSqlBuilder = new StringBuilder();
            sbSqlBuilder.AppendLine(" (");
            // Every column is not null with a default, 0 for numbers and a single space for text,
            // so an insert that names only some columns still fills every row completely.
            sbSqlBuilder.AppendLine("FPRODUCTDIMEID               int                   not null default 0,");
            sbSqlBuilder.AppendLine("FMATERIALID                  int                   not null default 0,");
            sbSqlBuilder.AppendLine("FEXPTYPE                     char(1)               not null default '0',");
            sbSqlBuilder.AppendLine("FID                          int                   not null default 0,");
            sbSqlBuilder.AppendLine("FCOSTITEMID                  int                   not null default 0,");
            sbSqlBuilder.AppendLine("FEXPENSESITEMID              int                   not null default 0,");
            sbSqlBuilder.AppendLine("FORDERBILLNO                 nvarchar(510)         not null default ' ',");
            sbSqlBuilder.AppendLine("FYEARPERIOD                  nvarchar(160)         not null default ' ',");
            sbSqlBuilder.AppendLine("FYEARPERIODSEQ               int                   not null default 0,");
            // The single-space default matters here, because the SumFilter set in
            // GetSummaryColumnInfo matches FBillNoSeq against exactly one space.
            sbSqlBuilder.AppendLine("FBILLNOSEQ                   nvarchar(200)         not null default ' ',");
            sbSqlBuilder.AppendLine("FORDERBILLSEQ                nvarchar(160)         not null default ' ',");
            sbSqlBuilder.AppendLine("FPRODUCTEDTYPE               nvarchar(80)          not null default ' ',");
            sbSqlBuilder.AppendLine("FPROORDERTYPE                varchar(20)          not null default ' ',");
            sbSqlBuilder.AppendLine("FBILLNOSEQLK                 nvarchar(200)         not null default ' ',");
            sbSqlBuilder.AppendLine("FSEQOPERNUMBER               nvarchar(15)          not null default ' ',");
            sbSqlBuilder.AppendLine("FPRODUCTNO                   nvarchar(255)         not null default ' ',");
            sbSqlBuilder.AppendLine("FBILLSEQ                     nvarchar(160)         not null default ' ',");
            sbSqlBuilder.AppendLine("FBILLSTATUS                  nvarchar(20)         not null default ' ',");
            sbSqlBuilder.AppendLine("FPRODUCTID                   nvarchar(255)         not null default ' ',");
            sbSqlBuilder.AppendLine("FPRODUCTID_FNUMBER           nvarchar(255)          not null default ' ',");
            sbSqlBuilder.AppendLine("FPRODUCTID_FNAME             nvarchar(255)         not null default ' ',");
            sbSqlBuilder.AppendLine("FCOSTCENTERID                nvarchar(255)         not null default ' ',");
            sbSqlBuilder.AppendLine("FCOSTITEMID_FNUMBER          varchar(255)          not null default ' ',");
            sbSqlBuilder.AppendLine("FCOSTITEMID_FNAME            nvarchar(255)         not null default ' ',");
            sbSqlBuilder.AppendLine("FALLOSTD_FNAME            nvarchar(255)         not null default ' ',");
            sbSqlBuilder.AppendLine("FSPECIFICATION               nvarchar(510)         not null default ' ',");
            sbSqlBuilder.AppendLine("FCOSTCENTERNUMBER            nvarchar(255)          not null default ' ',");
            sbSqlBuilder.AppendLine("FCOSTCENTERNAME              nvarchar(255)         not null default ' ',");
            sbSqlBuilder.AppendLine("FBOMNUMBERFIELD_FNUMBER      nvarchar(510)          not null default ' ',");
            sbSqlBuilder.AppendLine("FBATCHFIELD_FNAME            nvarchar(510)         not null default ' ',");
            sbSqlBuilder.AppendLine("FMTONO                       nvarchar(510)         not null default ' ',");
            sbSqlBuilder.AppendLine("FAUXPROPID                   int                   not null default 0,");
            sbSqlBuilder.AppendLine("FAIDPROPERTYFIELD_FNAME      nvarchar(1024)         not null default ' ',");
            sbSqlBuilder.AppendLine("FBASICUNITFIELD_FNAME        nvarchar(255)         not null default ' ',");
            // Quantities and amounts are stored at decimal(28,10), and display rounding to
            // FQTYDIGITS or FAMOUNTDIGITS happens through the decimal control list.
            sbSqlBuilder.AppendLine("FPLANQTY                     decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FMATERIALFIELD_FNUMBER       varchar(255)          not null default ' ',");
            sbSqlBuilder.AppendLine("FMATERIALFIELD_FNAME         nvarchar(255)         not null default ' ',");
            sbSqlBuilder.AppendLine("FEXPENSEITEMFIELD_FNUMBER    varchar(255)          not null default ' ',");
            sbSqlBuilder.AppendLine("FEXPENSEITEMFIELD_FNAME      nvarchar(255)         not null default ' ',");
            // These per-row digit counts are the columns that GenerateDecimalControlField names as
            // the precision source for quantity and amount values.
            sbSqlBuilder.AppendLine("FQTYDIGITS                   int                   not null default 0,");
            sbSqlBuilder.AppendLine("FAMOUNTDIGITS                int                   not null default 0,");
            sbSqlBuilder.AppendLine("FBEGINQTY                    decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FBEGINAMOUNT                 decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FCURRINPUTQTY                decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FCURRINPUTAMOUNT             decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FADJCURRINPUTQTY             decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FADJCURRINPUTAMOUNT          decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FSUMCURRINPUTQTY             decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FSUMCURRINPUTAMOUNT          decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FSUMINPUTQTY                 decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FSUMINPUTAMOUNT              decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FENDQTY                      decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FENDAMOUNT                   decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FCOMPLETEQTY                 decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FPRODUCTUSEQTY               decimal(28,10)        not null default 0,");
            // FPRODUCTUSECOST and FSUMPRODUCTUSECOST are rounded by FPRICEDIGITS in the decimal
            // control list, but no such column is declared in this list.
            sbSqlBuilder.AppendLine("FPRODUCTUSECOST              decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FCOMPLETEAMOUNT              decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FSUMQUALIFIEDINQTY           decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FSUMQUALIFIEDINAMOUNT        decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FSUMDYSINQTY                 decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FSUMDYSINAMOUNT              decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FSUMWASTEINQTY               decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FSUMWASTEINAMOUNT            decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FSUMCOMPLETEQTY              decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FSUMPRODUCTUSECOST           decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FSUMPRODUCTUSEQTY            decimal(28,10)        not null default 0,");
            sbSqlBuilder.AppendLine("FSUMCOMPLETEAMOUNT           decimal(28,10)        not null default 0,");
            // As the last column it has no trailing comma, so any column added after it has to add
            // a comma here.
            sbSqlBuilder.AppendLine("FBILLTYPENAME                nvarchar(255)         not null default ' ' ");
            sbSqlBuilder.AppendLine(")");
            // The returned text starts with a space and a bracket and ends with a closing bracket
            // and a line break.
            return sbSqlBuilder.ToString();
        }

        /// <summary>
        /// 获取期间ID
        /// </summary>
        /// <returns></returns>
        private long GetEndAcctgId(Acctg.Hs_OutAcctgTable[] acctgs)
        {
            // Stays 0 when the requested end period is neither found nor later than the last
            // loaded row.
            var acctgId = 0L;

            // An exact match on EndYear and EndPeriod takes priority over the fallback below.
            if (acctgs.Any(r => r.Year == FilterCondition.EndYear && r.Period == FilterCondition.EndPeriod))
            {
                // FirstOrDefault cannot return null here because Any just confirmed a match, and
                // it picks the first of any duplicate year and period rows.
                acctgId = acctgs.Where(r => r.Year == FilterCondition.EndYear && r.Period == FilterCondition.EndPeriod).FirstOrDefault().AcctgId;
            }
            
            else
            {
                // The fallback uses the last element in the order the rows were returned, not a
                // sorted maximum.
                var lastacctg = acctgs.LastOrDefault();
                // No rows for the dimension at all, for example a dimension id of 0 with nothing
                // stored, returns 0 straight away.
                if (lastacctg == null)
                {
                    return 0; //如果账簿表不存在记录
                }

                // Example: last row is year 5 period 12. An end of year 6 period 1 is later, so
                // that row's id is used. An end of year 5 period 3 with no matching row is
                // earlier, so 0 is kept.
                if (FilterCondition.EndYear > lastacctg.Year || (FilterCondition.EndYear == lastacctg.Year && FilterCondition.EndPeriod > lastacctg.Period))
                {
                    // An end period beyond the loaded rows is capped to the last row, so the
                    // report can run up to the latest period that exists.
                    acctgId = lastacctg.AcctgId;
                }
            }

            // Returns 0 or the AcctgId of the chosen row. ConvertCustomFilterToCondition stores
            // the value without checking for 0.
            return acctgId;
        }
    }
}
