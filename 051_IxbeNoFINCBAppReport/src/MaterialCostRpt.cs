/*
 * Builds the material consumption cost report on top of BillCalCostRptBase. It defines the columns
 * and total rules, and turns either the user's custom filter or a parent report's drill-down row
 * into the shared FilterCondition plus a private ExpenseFilterInfo. It also copies any picked
 * production orders into a temporary table. The other overrides then read that state to shape and
 * prune the report's temporary table with SQL: order filtering, removal of other-outbound and
 * unallocated rows, department and cost-center updates, and a column-filter subquery.
 * GetTransWhereSql uses the cost-center ids that SetCostCenterRange stored and then clears them,
 * so each range applies to one transfer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.List;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.CommonFilter;
using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.Core;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Enums;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Core.Object;
using Kingdee.BOS.App.Data;
using System.Data;


namespace IxbeNo.FIN.CB.App.Report
{
    ///<summary>材料耗用成本查询报表实现</summary>
    [System.ComponentModel.Description("材料耗用成本查询报表实现")]
    public class MaterialCostRpt : BillCalCostRptBase
    {
        /// <summary>
        /// 当前过滤条件
        /// </summary>
        private ExpenseFilterInfo filterCondition { get; set; }

        /// <summary>
        /// 起始成本中心内码
        /// </summary>
        private string StartCostCenterId;

        /// <summary>
        /// 结束成本中心内码
        /// </summary>
        private string EndCostCenterId;

        /// <summary>
        /// 列过滤自定义过滤的过滤规则集合
        /// </summary>
        protected List<FilterRow> FilterRows = new List<FilterRow>();

        /// <summary>
        /// 列过滤自定义过滤的过滤条件SQL
        /// </summary>
        protected string FilterString = string.Empty;
        /// <summary>
        /// Name of the temporary table that holds the production order numbers and line numbers
        /// picked in the filter. It is empty when no valid order was picked.
        /// GetDataByProOrderCustomFilter filters by order only when it is non-empty, and it drops
        /// the table after use.
        /// </summary>
        protected string ProOrderTMP = string.Empty;

        /// <summary>
        /// 列过滤自定义过滤的过滤规则集合是否包含过滤列来源单据类型名称（SourceBillTypeName）
        /// </summary>
        protected bool IsShowFBillType = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MaterialCostRpt()
        {
            // Records which related report this instance is, through the inherited
            // HSRelatedRptEnum member.
            HSRelatedRptEnum = HSRelatedRpt.MaterialCostRpt;
        }

        /// <summary>
        /// 初始化报表插件参数
        /// </summary>
        protected override void InitCBParams()
        {
            // The base initialisation runs first, and then the private condition object is
            // created.
            base.InitCBParams();

            // A fresh ExpenseFilterInfo gives filterCondition an object before
            // GetFilterSetCondition replaces it. On the drill-down path only
            // GetParentFilterParameter and GetParentFilterSpecialConditon touch it, and they only
            // clear UnAllocateExpData.
            filterCondition = new ExpenseFilterInfo();
        }

        /// <summary>
        /// 获取报表列头
        /// </summary>
        /// <param name="filter">过滤参数</param>
        /// <returns></returns>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // Columns are added in display order. Each key names a field of the report data, and
            // each caption is loaded as localized text for the current LCID.
            ReportHeader header = new ReportHeader();
            header.AddChild("FCARGOOWNERID_FNAME",new LocaleValue(ResManager.LoadKDString("货主","003215000009043",SubSystemType.CB), LCID));//货主
            header.AddChild("FBILLTYPEID_FNAME",new LocaleValue(ResManager.LoadKDString("来源单据类型","003215000024459",SubSystemType.CB), LCID));//来源单据类型
            header.AddChild("FBILLNOKEY", new LocaleValue(ResManager.LoadKDString("来源单据编号", "003215000024458", SubSystemType.CB), LCID));//来源单据编号
            header.AddChild("FBILLSEQKEY",new LocaleValue(ResManager.LoadKDString("来源单据行号","003215000024460",SubSystemType.CB), LCID));//来源单据行号
            // The business date column is declared as smalldatetime. It is passed the same
            // trailing true flag as the quantity, amount and price columns.
            header.AddChild("FBillDateField", new LocaleValue(ResManager.LoadKDString("业务日期","003215000009055",SubSystemType.CB), LCID), SqlStorageType.SqlSmalldatetime, true);//业务日期
            header.AddChild("FPRODUCTIONTYPE",new LocaleValue(ResManager.LoadKDString("生产类型","003215000008935",SubSystemType.CB), LCID));//生产类型
            header.AddChild("FSourceBillTypeName",new LocaleValue(ResManager.LoadKDString("单据类型","003215000009046",SubSystemType.CB), LCID));//单据类型
            header.AddChild("FORDERNUMBER",new LocaleValue(ResManager.LoadKDString("工单编号","003215000008938",SubSystemType.CB), LCID));//工单编号
            header.AddChild("FORDERNUMBERSEQ",new LocaleValue(ResManager.LoadKDString("工单行号","003215000008941",SubSystemType.CB), LCID));//工单行号
            header.AddChild("FPRODUCTID_FNUMBER",new LocaleValue(ResManager.LoadKDString("产品编码","003215000008944",SubSystemType.CB), LCID));//产品编码
            header.AddChild("FPRODUCTID_FNAME",new LocaleValue(ResManager.LoadKDString("产品名称","003215000008947",SubSystemType.CB), LCID));//产品名称
            header.AddChild("FMATERIALFIELD_FNUMBER",new LocaleValue(ResManager.LoadKDString("物料编码","003215000009076",SubSystemType.CB), LCID));//物料编码
            header.AddChild("FMATERIALFIELD_FNAME",new LocaleValue(ResManager.LoadKDString("物料名称","003215000009079",SubSystemType.CB), LCID));//物料名称
            header.AddChild("FSPECIFICATION",new LocaleValue(ResManager.LoadKDString("规格型号","003215000008950",SubSystemType.CB), LCID));//规格型号
            header.AddChild("FCOSTCENTERNUMBER",new LocaleValue(ResManager.LoadKDString("成本中心编码","003215000008926",SubSystemType.CB), LCID));//成本中心编码
            header.AddChild("FCOSTCENTERNAME",new LocaleValue(ResManager.LoadKDString("成本中心名称","003215000008929",SubSystemType.CB), LCID));//成本中心名称
            header.AddChild("FBOMNUMBERFIELD_FNUMBER",new LocaleValue(ResManager.LoadKDString("BOM版本","003215000010497",SubSystemType.CB), LCID));//BOM版本
            header.AddChild("FBATCHFIELD_FNAME",new LocaleValue(ResManager.LoadKDString("批号","003215000009061",SubSystemType.CB), LCID));//批号
            header.AddChild("FAIDPROPERTYFIELD_FNAME",new LocaleValue(ResManager.LoadKDString("辅助属性","003215000008992",SubSystemType.CB), LCID));//辅助属性
            // FMTONO is not part of the default transfer fields. GetDataFieldByCfg adds it so that
            // this column is filled.
            header.AddChild("FMTONO", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "003215000010899", SubSystemType.CB)));//计划跟踪号
            header.AddChild("FSTOCKSTATUSFIELD_FNAME",new LocaleValue(ResManager.LoadKDString("库存状态","003215000009064",SubSystemType.CB), LCID));//库存状态
            header.AddChild("FSTOCKFIELD_FNAME",new LocaleValue(ResManager.LoadKDString("仓库","003215000009067",SubSystemType.CB), LCID));//仓库
            header.AddChild("FSTOCKLOCFIELD_FNAME",new LocaleValue(ResManager.LoadKDString("仓位","003215000009070",SubSystemType.CB), LCID));//仓位
            // The expense item columns appear only when the condition asks for detail by expense.
            // The same flag makes GetSummaryColumnInfo limit the totals to detail lines.
            if (FilterCondition.IsShowDetailByExpense)
            {
                header.AddChild("FEXPENSEITEMFIELD_FNUMBER",new LocaleValue(ResManager.LoadKDString("费用项目编码","003215000009082",SubSystemType.CB), LCID));//费用项目编码
                header.AddChild("FEXPENSEITEMFIELD_FNAME",new LocaleValue(ResManager.LoadKDString("费用项目名称","003215000009085",SubSystemType.CB), LCID));//费用项目名称
            }
            header.AddChild("FBASICUNITFIELD_FNAME",new LocaleValue(ResManager.LoadKDString("基本单位","003215000009073",SubSystemType.CB), LCID));//基本单位
            // Quantity, amount and price are decimal columns. Quantity and amount are summed in
            // totals, while FPRICE is recomputed in GetSummaryColumsSQL.
            header.AddChild("FQTYFIELD",new LocaleValue(ResManager.LoadKDString("数量","003215000008956",SubSystemType.CB), LCID),SqlStorageType.SqlDecimal, true);//数量
            header.AddChild("FAMOUNTFIELD",new LocaleValue(ResManager.LoadKDString("金额","003215000009088",SubSystemType.CB), LCID),SqlStorageType.SqlDecimal, true);//金额
            header.AddChild("FPRICE",new LocaleValue(ResManager.LoadKDString("单价","003215000009106",SubSystemType.CB), LCID),SqlStorageType.SqlDecimal, true);//单价
            header.AddChild("FSUPPLIERFIELD_FNUMBER",new LocaleValue(ResManager.LoadKDString("供应商编码","003215000023924",SubSystemType.CB), LCID));//供应商编码
            header.AddChild("FSUPPLIERFIELD_FNAME",new LocaleValue(ResManager.LoadKDString("供应商名称","003215000023925",SubSystemType.CB), LCID));//供应商名称
            GenerateDecimalControlField();

            return header;
        }

        /// <summary>
        /// 设置成本中心范围
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="filterCondition"></param>
        protected override void SetCostCenterRange(DynamicObject dynamicObject, HSRelatedRptCondition filterCondition)
        {
            // Each bound is set only when its lookup id is positive. An unset bound keeps its
            // previous value, which is null after GetTransWhereSql has run. The filterCondition
            // parameter hides the field of the same name and is not read here.
            if (dynamicObject.GetValue<long>("STARTCOSTCID_Id") > 0)
            {
                // The id is read from the referenced object and kept as text, because
                // GetTransWhereSql writes it unquoted into SQL.
                StartCostCenterId = (dynamicObject["STARTCOSTCID"] as DynamicObject)["Id"].ToString();
            }
            if (dynamicObject.GetValue<long>("ENDCOSTCID_Id") > 0)
            {
                EndCostCenterId = (dynamicObject["ENDCOSTCID"] as DynamicObject)["Id"].ToString();
            }
        }

        /// <summary>
        /// 获取合计列信息，单价列不直接汇总
        /// </summary>
        /// <param name="filter">过滤参数</param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // SumFilter is reset on every call, so an expense-detail filter from an earlier query
            // does not carry over.
            filter.SumFilter = "";
            if (FilterCondition.IsShowDetailByExpense)//按费用显示分录数据
            {
                // In expense-detail mode, only rows whose FLINEDATATYPE equals the Detail enum
                // value count toward totals, so split lines are left out.
                filter.SumFilter = string.Format(" FLINEDATATYPE = {0} ", (int)LineDataTypeEnum.Detail);//只计算分录，不计算拆分行
            }
            // Quantity, amount and the adjustment amounts are summed. The two price columns are
            // marked NOPRINT because adding unit prices gives no meaningful total; their total
            // values come from GetSummaryColumsSQL.
            return new List<SummaryField>()
            {
                new SummaryField("FQTYFIELD",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FAMOUNTFIELD",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FPRICE",BOSEnums.Enu_SummaryType.NOPRINT),
                new SummaryField("FADJAMOUNT",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FADJAFTERAMOUNT",BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FADJAFTERPRICE",BOSEnums.Enu_SummaryType.NOPRINT)
            };
        }

        /// <summary>
        /// 重写计算合计行的SQL,让没有数量的汇总行的单价显示为0
        /// </summary>
        /// <param name="summaryFields">需要计算合计的列</param>
        /// <returns></returns>
        protected override string GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            StringBuilder priceSQL = new StringBuilder();
            // The total price is the summed amount divided by the summed quantity, rounded to the
            // largest FPRICEDIGITS in the group. For example, amounts 100 and 60 over quantities 4
            // and 2 give 160/6 = 26.67 at two digits, not 25+30. A zero quantity sum gives 0
            // instead of dividing by zero.
            priceSQL.Append(" ,case Sum(FQTYFIELD) when 0 then 0 else Round(Sum(FAMOUNTFIELD)/Sum(FQTYFIELD),MAX(FPRICEDIGITS)) end as FPRICE ");
            // The adjusted price follows the same rule, using the summed adjusted amount over the
            // summed quantity, and it is also 0 when the quantity sum is 0.
            priceSQL.Append(" ,case Sum(FQTYFIELD) when 0 then 0 else Round(Sum(FADJAFTERAMOUNT)/Sum(FQTYFIELD),MAX(FPRICEDIGITS)) end as FADJAFTERPRICE ");
            // Each fragment starts with a comma, so appending them after the base SQL adds two
            // extra select-list items.
            return base.GetSummaryColumsSQL(summaryFields) + priceSQL.ToString();
        }

        /// <summary>
        /// 转钩稽数据到报表表中重写(列过滤的处理)
        /// </summary>
        /// <param name="strTempTable">提供要转移数据的临时表</param>
        /// <param name="tableName">要填充的报表临时表名</param>
        /// <param name="dataFields">数据临时表需要转移的字段</param>
        public override void TransferDataToRptTable(string strTempTable, string tableName, Dictionary<string, KeyAlaises> dataFields)
        {
            // When a column filter expression exists, the base receives the parenthesised subquery
            // from BuildConditionTabFilter in place of the table name. The filter is therefore
            // applied while the rows are copied.
            if (!string.IsNullOrWhiteSpace(FilterString))//如果有列过滤的条件，则用带过滤条件的子查询作为数据来源
            {
                base.TransferDataToRptTable(BuildConditionTabFilter(strTempTable), tableName, dataFields);
            }
            else
            {
                base.TransferDataToRptTable(strTempTable, tableName, dataFields);
            }
        }

        /// <summary>
        ///获取钩稽历史数据Where语句(成本中心按区间过滤)
        /// </summary>
        /// <returns></returns>
        public override string GetTransWhereSql()
        {
            // Starting with 1=1 lets each bound be appended with AND whether or not the other
            // bound is present.
            StringBuilder sbWhere = new StringBuilder();
            sbWhere.AppendLine(" where 1=1 ");
            if (!(StringUtils.IsEmpty(StartCostCenterId)))
            {
                // The ids are inserted unquoted, so they compare numerically against
                // tmp.FCOSTCENTERID. Both bounds are inclusive.
                sbWhere.AppendFormat(" and  tmp.FCOSTCENTERID >={0} ",StartCostCenterId);
            }
            if (!(StringUtils.IsEmpty(EndCostCenterId)))
            {
                sbWhere.AppendFormat(" and  tmp.FCOSTCENTERID <={0} ",EndCostCenterId);
            }
            // Both ids are cleared after use. A later call applies a range only if
            // SetCostCenterRange has set the ids again.
            StartCostCenterId = null;
            EndCostCenterId = null;
            return sbWhere.ToString();
        }

        /// <summary>
        /// 获取报表标题
        /// </summary>
        /// <param name="filter">过滤参数</param>        
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // The titles come from GetReportTitlesPri, which also calls AddCustomParams on the
            // filter.
            ReportTitles rptTitles = GetReportTitlesPri(filter);
            if (!(this.FilterCondition.IsValid()))
            {
                return rptTitles;
            }
            return rptTitles;
        }

        /// <summary>
        /// 过滤条件转成统一的对象
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="condition"></param>
        public override void ConvertCustomFilterToCondition(IRptParams filter, AbstractFilterCondition condition)
        {
            // 初始化赋值
            FilterRows = new List<FilterRow>();
            // The column filter, its rows and the order table name are reset first. A call that
            // returns early therefore keeps nothing from the previous query.
            FilterString = string.Empty;
            ProOrderTMP = string.Empty;
            // 没有过滤条件，则不处理
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null) { return; }
            // On the drill-down path GetParentFilterParameter writes parent values into this same
            // object, so later readers of CustomFilter see the parent's accounting set and period.
            DynamicObject dynamicObject = filter.FilterParameter.CustomFilter;
            // 创建下钻过滤参数
            if (filter.CustomParams.ContainsKey("ParentReportCurrentRow"))
            {
                // 设计过滤界面相关参数
                this.GetParentFilterParameter(filter, dynamicObject);
                // 设置额外过滤条件
                this.GetParentFilterSpecialConditon(filter);
                // 不显示分访间接材料数据
                this.filterCondition.UnAllocateExpData = false;
                //是否显示来源单据类型名称列
                this.IsShowFBillType = filter.FilterParameter.ColumnInfo.Where(it => it.Key == "FSourceBillTypeName").ToList().Count > 0;
                // The drill-down path ends here. The base conversion, material range, period
                // handling, column filter and order table are all skipped, so FilterString and
                // ProOrderTMP stay empty.
                return;
            }
            // The base conversion fills FilterCondition first, and the code below overwrites or
            // adds to it.
            base.ConvertCustomFilterToCondition(filter, condition);
            // 物料区间
            if (dynamicObject.GetValue<long>("STARTMATID_Id") > 0) { FilterCondition.StartMaterialNumber = (dynamicObject["STARTMATID"] as DynamicObject)["Number"].ToString(); }
            // The start and end material bounds are stored as material numbers. Each is set only
            // when its lookup id is positive.
            if (dynamicObject.GetValue<long>("ENDMATID_Id") > 0) { FilterCondition.EndMaterialNumber = (dynamicObject["ENDMATID"] as DynamicObject)["Number"].ToString(); }
            // 选择期间
            if (string.Concat(dynamicObject["FRADIOGROUP"]) == "" || System.Convert.ToInt32(dynamicObject["FRADIOGROUP"]) == 0) 
            {
                // Period mode applies when FRADIOGROUP is empty or 0. When it is empty the end
                // equals the start, giving a single period; when it is 0, ENDYEAR and ENDPERIOD
                // are read. Only the end year and period are written here, and the start values
                // stay as the base conversion set them.
                int startYear = dynamicObject.GetValue<int>("Year");
                int startPeriod = dynamicObject.GetValue<int>("Period");
                int endYear = startYear;
                int endPeriod = startPeriod;
                if (string.Concat(dynamicObject["FRADIOGROUP"]) != "") 
                {
                    endYear = dynamicObject.GetValue<int>("ENDYEAR");
                    endPeriod = dynamicObject.GetValue<int>("ENDPERIOD");
                }
                FilterCondition.EndPeriod = endPeriod;
                FilterCondition.EndYear = endYear;
                // The start date comes from the start period and the end date from the end period.
                // If GetPeriodDateNext returns null, the matching date on FilterCondition is left
                // unchanged.
                JSONObject begindate = CommonFunction.GetPeriodDateNext(Context, FilterCondition.AcntPolicyId, startYear, startPeriod);
                JSONObject enddate = CommonFunction.GetPeriodDateNext(Context, FilterCondition.AcntPolicyId, endYear, endPeriod);
                if (begindate!=null) { FilterCondition.StartDate = System.Convert.ToDateTime(begindate.Get("startDate")); }
                if (enddate != null) { FilterCondition.EndDate = System.Convert.ToDateTime(enddate.Get("endDate")); }
            }
            else 
            {
                // In date mode EndDate is one day after the chosen end date, so it acts as an
                // exclusive upper bound. GetReportTitlesPri subtracts that day again for display.
                FilterCondition.StartDate = dynamicObject.GetValue<DateTime>("startDate");
                FilterCondition.EndDate = dynamicObject.GetValue<DateTime>("endDate").AddDays(1);
                List<YearPeriod> list = new List<YearPeriod>();
                // The periods containing the start date and the chosen end date (EndDate minus the
                // added day) are collected, so the year and period fields can be derived from the
                // dates.
                list.AddRange(CommonFunction.GetYearPeriodByDates(Context, FilterCondition.AcntPolicyId, FilterCondition.StartDate, FilterCondition.StartDate));
                list.AddRange(CommonFunction.GetYearPeriodByDates(Context, FilterCondition.AcntPolicyId, FilterCondition.EndDate.AddDays(-1), FilterCondition.EndDate.AddDays(-1)));
                // Year*1000+Period packs both into one sortable number; for example, year Y and
                // period 3 give Y*1000+3. Min and Max then pick the earliest and latest period,
                // and /1000 and %1000 split them back. If neither lookup returns a period, Min
                // throws on the empty list.
                var start = list.Select(p => p.Year * 1000 + p.Period).Min();
                var end = list.Select(p => p.Year * 1000 + p.Period).Max();
                FilterCondition.Year = start / 1000;
                FilterCondition.Period = start % 1000;
                FilterCondition.EndYear = end / 1000;
                FilterCondition.EndPeriod = end % 1000;
            }
            // 过滤设置
            this.GetFilterSetCondition(filter);
            // 列过滤表达式
            FilterRows = filter.FilterParameter.FilterRows;
            // The column filter rows and SQL text are kept for TransferDataToRptTable and
            // BuildConditionTabFilter. IsShowFBillType decides whether GetUpdateTempTableInfos
            // fills the source bill type name.
            FilterString = filter.FilterParameter.FilterString;
            //是否显示来源单据类型名称列
            this.IsShowFBillType = filter.FilterParameter.ColumnInfo.Where(it => it.Key == "FSourceBillTypeName").ToList().Count > 0;
            //获取生产订单信息
            DynamicObjectCollection proOrderList = dynamicObject.GetValue<DynamicObjectCollection>("ProorderEntity");
            // The temporary table is created only when the ProorderEntity grid has rows.
            if (proOrderList!=null && proOrderList.Count>0)
            {
                // One temporary table name is requested, and the table is created with two NOT
                // NULL columns that have defaults.
                ProOrderTMP = AppServiceContext.DBService.CreateTemporaryTableName(this.Context, 1)[0];
                DBUtils.Execute(this.Context, String.Format("CREATE TABLE {0}{1}",ProOrderTMP,"(FPROORDERNO    NVARCHAR(255)    NOT NULL    DEFAULT ' ',FPROORDERSEQ    INT     NOT NULL    DEFAULT 0)"));
                DataTable dt = new DataTable(ProOrderTMP);
                dt.Columns.Add(new DataColumn("FPROORDERNO", typeof(string)));
                dt.Columns.Add(new DataColumn("FPROORDERSEQ", typeof(int)));
                //主键（生产订单编号_空白_空白_工序行号）
                Dictionary<string, string> dicNo = new Dictionary<string, string>();
                foreach (DynamicObject orderItem in proOrderList)
                {
                    if (orderItem.GetValue<string>("PROORDERNO")!=null  && !string.IsNullOrWhiteSpace(orderItem.GetValue<string>("PROORDERNO")))
                    {
                        string  FPROORDERNO=orderItem.GetValue<string>("PROORDERNO");
                        int FPROORDERSEQ = orderItem.GetValue<int>("PROORDERSEQ");
                        string FPROORDERKEY = FPROORDERNO.ToUpperInvariant() + "_ _ _" + FPROORDERSEQ;
                        if (!dicNo.ContainsKey(FPROORDERKEY))
                        {
                            DataRow row = dt.NewRow();
                            row["FPROORDERNO"] = FPROORDERNO;
                            row["FPROORDERSEQ"] = FPROORDERSEQ;
                            dt.Rows.Add(row);
                            dicNo.Add(FPROORDERKEY, FPROORDERKEY);
                        }
                    }
                }
                if (dt.Rows!=null && dt.Rows.Count>0)
                {
                    // The collected rows are bulk inserted into the table created above, because
                    // the DataTable was given that table's name.
                    DBUtils.BulkInserts(this.Context, dt);
                }
                else
                {
                    // When every picked row was blank, nothing is inserted and the name is
                    // cleared, so no order filtering is done later.
                    ProOrderTMP = string.Empty;
                }
            }
        }

        /// <summary>
        /// 默认报表统计供解析单据取数的单据类型
        /// </summary>
        /// <returns></returns>
        public override List<string> GetDefaultBillFormIds()
        {
            // The bill form ids used to collect data are those returned by
            // CBAppCommFunction.GetMaterialCostFormIds for the current context.
            return CBAppCommFunction.GetMaterialCostFormIds(Context);
        }

        /// <summary>
        /// 报表是否按自定义过滤显示数据
        /// </summary>
        /// <param name="strTempTable"></param>
        public override void GetDataByProOrderCustomFilter(string strTempTable)
        {
            // The base filtering runs first, and then the rows are narrowed further by the picked
            // orders.
            base.GetDataByProOrderCustomFilter(strTempTable);
            //按选择的生产订单过滤数据
            if (!string.IsNullOrWhiteSpace(ProOrderTMP))
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendFormat(" delete from {0} where not exists (",strTempTable);
                sbSql.AppendFormat(" select 1 from (",strTempTable);
                sbSql.AppendFormat(" select distinct t0.FORDERNUMBER,t0.FORDERNUMBERSEQ",strTempTable);
                sbSql.AppendFormat(" from {0} t0",strTempTable);
                sbSql.AppendFormat(" inner join {0} t1 on t1.FPROORDERNO=t0.FORDERNUMBER and t1.FPROORDERSEQ=0",ProOrderTMP);
                sbSql.AppendFormat(" union all",strTempTable);
                sbSql.AppendFormat(" select distinct t0.FORDERNUMBER,t0.FORDERNUMBERSEQ",strTempTable);
                sbSql.AppendFormat(" from {0} t0",strTempTable);
                sbSql.AppendFormat(" inner join {0} t1 on t1.FPROORDERNO=t0.FORDERNUMBER and t1.FPROORDERSEQ>0 and t1.FPROORDERSEQ=t0.FORDERNUMBERSEQ",ProOrderTMP);
                sbSql.AppendFormat(" ) t", strTempTable);
                sbSql.AppendFormat(" where t.FORDERNUMBER={0}.FORDERNUMBER and t.FORDERNUMBERSEQ={0}.FORDERNUMBERSEQ", strTempTable);
                sbSql.AppendFormat(" )", strTempTable);
                DBUtils.Execute(Context, sbSql.ToString());
                // The order table is dropped once the delete has run, so it serves only this
                // query.
                CommonFunction.DropTempTable(Context, ProOrderTMP, true);
            }
        }
        /// <summary>
        /// 删除报表临时表不需要的数据
        /// </summary>
        /// <param name="strTempTable"></param>
        public override void RemoveNoNeededData(String strTempTable)
        {
            //删除不参与统计的其他出库单数据
            StringBuilder removeSql = new StringBuilder();
            // This deletes other-outbound (STK_MisDelivery) rows whose source entry has
            // FDISTRIBUTION '0', whose header business type is '1' or '3', or whose header
            // department is 0. Rows are matched on FEntryIdKey against the entry's FENTRYID.
            removeSql.AppendFormat(" DELETE FROM {0} WHERE EXISTS(", strTempTable);
            removeSql.AppendFormat(" SELECT 1 FROM T_STK_MISDELIVERYENTRY T0 inner join T_STK_MISDELIVERY T on T.FID = T0.FID ", strTempTable);
            removeSql.AppendFormat(" WHERE (T0.FDISTRIBUTION='{0}' or T.FBIZTYPE in ('1','3') or T.FDEPTID=0)", 0);
            removeSql.AppendFormat(" AND {0}.{1}=T0.FENTRYID", strTempTable, "FEntryIdKey");
            removeSql.AppendFormat(" AND {0}.{1}='{2}')", strTempTable, "FBillFromId", "STK_MisDelivery");
            DBUtils.Execute(Context,removeSql.ToString());
            //是否显示分访间接材料数据
            if (this.filterCondition.UnAllocateExpData)
            {
                // acctgID is the accounting period id for the selected start year and period, and
                // acctgIDEnd is the id for the end period. dimensionId comes from the accounting
                // policy, and accountPeriod is the current account period in year*100+period form.
                long acctgID = CommonFunction.GetAcctgID(this.Context, filterCondition.AcntSystemId, filterCondition.AcntOrgId, filterCondition.AcntPolicyId, filterCondition.SelectYear, filterCondition.SelectPeriod);
                long acctgIDEnd = CommonFunction.GetAcctgID(this.Context, filterCondition.AcntSystemId, filterCondition.AcntOrgId, filterCondition.AcntPolicyId, FilterCondition.EndYear, FilterCondition.EndPeriod);
                long dimensionId = CommonFunction.GetDimensionIDByAcctPolicy(this.Context,filterCondition.AcntSystemId,filterCondition.AcntOrgId,filterCondition.AcntPolicyId);
                int accountPeriod = CBRptCommFunction.GetCurrentAccountPeriod(this.Context, filterCondition);
                //删除不需要的数据
                StringBuilder sbSql = new StringBuilder();
                string currAllocExObjS = string.Empty;
                string currAllocExObjR = string.Empty;
                // The branch depends on where the range lies relative to the current period. If
                // the start is at or after it, the current result tables are searched at acctgID
                // only. If the end is before it, the history tables are searched from acctgID
                // through acctgIDEnd. Otherwise the current tables are merged with history rows
                // from acctgID on. For example, with the current period at Y*100+5 and a range of
                // Y*100+3 to Y*100+4, the history branch is used.
                if (this.FilterCondition.SelectYear * 100 + this.FilterCondition.SelectPeriod >= accountPeriod)
                {
                    currAllocExObjS = "T_CB_COSTALLORESULTSEND";
                    currAllocExObjR = "T_CB_COSTALLORESULTREC";
                    sbSql.AppendFormat(" DELETE FROM {0}", strTempTable);
                    // A row is kept only if a send record exists for its form id and entry id
                    // whose matching receive record has FPRODUCTDIMEID 0. Every other row is
                    // deleted.
                    sbSql.AppendFormat(" where not  exists (select 1  FROM {2} t0 inner join {3} t1 on t1.FSENDID=t0.FSENDID and  t0.FDIMENSIONID=t1.FDIMENSIONID" , strTempTable, acctgID, currAllocExObjS, currAllocExObjR, dimensionId);
                    sbSql.AppendFormat("    where t0.FDIMENSIONID={4} and   t0.FSRCBIILLFORMID={0}.fbillfromid  and t0.FBILLENTRYID={0}.fentryidkey and t0.FOUTACCTGID={1} and t1.FPRODUCTDIMEID=0 )  ",strTempTable, acctgID, currAllocExObjS, currAllocExObjR, dimensionId);
                }
                else if (FilterCondition.EndYear * 100 + FilterCondition.EndPeriod < accountPeriod)
                {
                    currAllocExObjS = "T_CB_COSTALLORESULTSEND_H";
                    currAllocExObjR = "T_CB_COSTALLORESULTREC_H";
                    sbSql.AppendFormat(" DELETE FROM {0}", strTempTable);
                    sbSql.AppendFormat(" where not exists (select 1  FROM {2} t0 inner join {3} t1 on t1.FSENDID=t0.FSENDID  and   t0.FDIMENSIONID=t1.FDIMENSIONID" , strTempTable, acctgID, currAllocExObjS, currAllocExObjR, acctgIDEnd, dimensionId);
                    sbSql.AppendFormat("   where t0.FDIMENSIONID={5} and  t0.FSRCBIILLFORMID={0}.fbillfromid  and t0.FBILLENTRYID={0}.fentryidkey and t0.FOUTACCTGID>={1} and t1.FPRODUCTDIMEID=0  and  t0.FOUTACCTGID<={4} )  ", strTempTable, acctgID, currAllocExObjS, currAllocExObjR, acctgIDEnd, dimensionId);
                }
                else
                {
                    sbSql.AppendFormat(" DELETE FROM {0}", strTempTable);
                    sbSql.AppendFormat(" where not  exists (select 1  FROM  " , strTempTable);
                    sbSql.AppendFormat("   ( "  );
                    sbSql.AppendFormat("   select  t0.FSRCBIILLFORMID,t0.FBILLENTRYID,t0.FOUTACCTGID  ");
                    sbSql.AppendFormat("   from T_CB_COSTALLORESULTSEND t0 inner join  T_CB_COSTALLORESULTREC t1 on t0.FSENDID=t1.FSENDID " );
                    sbSql.AppendFormat("        and t0.FDIMENSIONID=t1.FDIMENSIONID  " );
                    sbSql.AppendFormat("   where t0.FDIMENSIONID={0}  and t1.FPRODUCTDIMEID=0 ", dimensionId);
                    sbSql.AppendFormat("   union all ");
                    sbSql.AppendFormat("   select  t0.FSRCBIILLFORMID,t0.FBILLENTRYID,t0.FOUTACCTGID  "  );
                    sbSql.AppendFormat("   from  T_CB_COSTALLORESULTSEND_H t0 inner join  T_CB_COSTALLORESULTREC_H t1 on t0.FSENDID=t1.FSENDID " );
                    sbSql.AppendFormat("         and t0.FDIMENSIONID=t1.FDIMENSIONID " );
                    // In the spanning case, the current-table part has no period condition and the
                    // history part starts at acctgID. Both parts are restricted to the policy's
                    // dimension and to receive records with FPRODUCTDIMEID 0.
                    sbSql.AppendFormat("   where t0.FDIMENSIONID={0} and t0.FOUTACCTGID>={1} and t1.FPRODUCTDIMEID=0    )A     ", dimensionId, acctgID);
                    sbSql.AppendFormat("     where A.FSRCBIILLFORMID={0}.fbillfromid  and A.FBILLENTRYID={0}.fentryidkey  ) ",strTempTable);
                }
                DBUtils.Execute(this.Context,sbSql.ToString());
            }
            //是否启用成本分配
            CommonService service = new CommonService();
            // This runs only when the CostAllocate system parameter is true for the accounting
            // org.
            if (Convert.ToBoolean(service.GetSystemParaData(this.Context, FilterCondition.AcntOrgId, "CostAllocate", "HS_SystemParameter")))
            {
                List<string> sqlList = new List<string>();
                // removeSql is cleared and reused. The first statement deletes every remaining
                // STK_MisDelivery row.
                removeSql.Clear();
                removeSql.AppendFormat(" DELETE FROM {0} WHERE FBillFromId = '{1}' ", strTempTable, "STK_MisDelivery");
                sqlList.Add(removeSql.ToString());
                removeSql.Clear();
                // The second statement deletes SP_PickMtrl and SP_ReturnMtrl rows whose order
                // number is a single space and whose product number is null. Both statements are
                // then run as one batch.
                removeSql.AppendFormat(" DELETE FROM {0} WHERE FBillFromId in  ( '{1}', '{2}' ) AND FORDERNUMBER= ' ' and  FPRODUCTID_FNUMBER is null", strTempTable, "SP_PickMtrl", "SP_ReturnMtrl");
                sqlList.Add(removeSql.ToString());
                Kingdee.BOS.App.Data.DBUtils.ExecuteBatch(this.Context, sqlList, 2);
            }
        }

        /// <summary>
        /// 根据部门更新成本中心
        /// </summary>
        /// <param name="strTempTable">需要处理的临时表</param>
        /// <returns></returns>
        public override string UpdateCostCenterByDeptId(string strTempTable)
        {
            //1.更新生产领料、发料、退料单据的部门
            this.UpdateDeptActivityCost(strTempTable);
            //2.更新销售出库注塑部门
            this.UpdateSPDeliveryDept(strTempTable);
            //3.按成本中心编码区间过滤
            StringBuilder operaSB = new StringBuilder();
            // The cost-center number range is compared as text, with single quotes doubled so a
            // number like CC'1 becomes 'CC''1'. Because the comparison is textual, "10" sorts
            // before "9".
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.FilterCondition.StartCostCenterNo))
            {
                operaSB.AppendFormat(" AND ccenter.FNUMBER >= '{0}'", this.FilterCondition.StartCostCenterNo.Replace("'", "''"));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndCostCenterNo))
            {
                operaSB.AppendFormat(" AND ccenter.FNUMBER <= '{0}'", this.FilterCondition.EndCostCenterNo.Replace("'", "''"));
            }

            //更新跨组织业务单据的部门
            this.UpdateCrossOrgBussinessDept(strTempTable);
            // The cost-center helper receives the number range together with the extra condition
            // t0.FCOSTCENTERID=0. It runs after all the department updates above, so it reads
            // their results.
            string otherWhereSql = " and t0.FCOSTCENTERID=0";
            return CBAppCommFunction.UpdateCostCenterByDeptIdForSubCostCenter(this.Context, strTempTable, operaSB.ToString(), otherWhereSql);
        }

        /// <summary>
        /// 给子类提供的钩子方法，便于不同的报表指定需要钩稽的字段更新到临时表
        /// *Base类中有默认使用钩稽参数设置的实现
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, KeyAlaises> GetDataFieldByCfg()
        {
            // The base field map comes first. FMTONO is then added as a field mapped to itself,
            // with a nullable nvarchar(255) column definition.
            Dictionary<string, KeyAlaises> dataField = base.GetDataFieldByCfg();
            KeyAlaises rsltKeyAlais = null;
            rsltKeyAlais = new KeyAlaises
            {
                new KeyAlais("FMTONO", "FMTONO", string.Format(" {0} nvarchar(255) null", "FMTONO")),
            };
            dataField.AddWithoutExists("FMTONO", rsltKeyAlais);
            return dataField;
        }

        /// <summary>
        /// 更新生产类型
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <returns></returns>
        public override List<string> UpdateProductionTypeByFormId(string strTempTable)
        {
            List<string> sqlList = new List<string>();
            StringBuilder strSql = new StringBuilder();
            // A single UPDATE sets the production type through a CASE in which the first matching
            // WHEN wins. The PRD forms get Producted_Comm; STK_InStock, PUR_MRB and the SUB forms
            // get Producted_WW; the SP forms get Producted_Sim; and the REM forms get
            // Producted_Rem.
            strSql.AppendFormat(" update {0} set FPRODUCTIONTYPE= (",strTempTable);
            strSql.AppendFormat(" case when FBillFromId in ('{0}','{1}','{2}','{3}','{4}') then N'{5}'", "PRD_INSTOCK", "PRD_RetStock", "PRD_FeedMtrl", "PRD_PickMtrl", "PRD_ReturnMtrl", CBInternationalConst.Producted_Comm);
            strSql.AppendFormat(" when FBillFromId in ('{0}','{1}','{2}','{3}','{4}') and fcostcenterid=0 then N'{5}'", "PRD_INSTOCK", "PRD_RetStock", "PRD_FeedMtrl", "PRD_PickMtrl", "PRD_ReturnMtrl", CBInternationalConst.Producted_WW);
            strSql.AppendFormat(" when FBillFromId in ('{0}','{1}','{2}','{3}','{4}') then N'{5}'", "STK_InStock", "PUR_MRB", "SUB_FEEDMTRL", "SUB_PickMtrl", "SUB_RETURNMTRL", CBInternationalConst.Producted_WW);
            strSql.AppendFormat(" when FBillFromId in ('{0}','{1}','{2}','{3}') then N'{4}'", "SP_InStock", "SP_OUTSTOCK", "SP_PickMtrl", "SP_ReturnMtrl", CBInternationalConst.Producted_Sim);
            strSql.AppendFormat(" when FBillFromId in ('{0}','{1}','{2}','{3}','{4}') then N'{5}'", "REM_INSTOCK", "REM_OUTSTOCK", "REM_PickMtrl", "REM_ReturnMtrl", "REM_TransferDirect", CBInternationalConst.Producted_Rem);
            // Any form not listed gets a single space, so FPRODUCTIONTYPE is never left null by
            // this statement.
            strSql.AppendFormat(" else N' ' end )");
            sqlList.Add(strSql.ToString());
            return sqlList;
        }

        /// <summary>
        /// 获取更新的语句集合
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <returns>SQL语句集合</returns>
        public override List<string> GetUpdateTempTableInfos(string strTempTable)
        {
            // The base updates are added first, then the supplier updates, and then the bill type
            // name updates, but only when that column is shown. The list order is the order in
            // which the statements are returned.
            List<string> sqlList = new List<string>();
            sqlList.AddRange(base.GetUpdateTempTableInfos(strTempTable));
            sqlList.AddRange(UpdateSupplierInfo(strTempTable));
            if (IsShowFBillType)
            {
                sqlList.AddRange(UpdateFBillTypeName(strTempTable));
            }
            return sqlList;
        }

        /// <summary>
        /// 更新用料单来源业务类型是销售出库(特殊)单时的部门
        /// 特殊情形：该用料单来源业务类型是销售出库(特殊)单，此类销售出库是委外订单转出，所以没有生产车间
        /// </summary>
        /// <param name="strTempTable"></param>
        private void UpdateSPDeliveryDept(string strTempTable)
        {
            //将生产车间等于0改成生产车间等于-1
            string sql = string.Format(" update {0} set FDEPTFIELD=-1 where FBillTypeId='9a1621221f4c47cfb018a11640b1b03f' and FDEPTFIELD=0", strTempTable);
            // Rows of this one bill type that have FDEPTFIELD 0 are set to -1, so they no longer
            // carry the zero department when UpdateCostCenterByDeptId continues.
            FINDBUtils.ExecuteWithTime(this.Context, sql, null);
        }
        /// <summary>
        /// 获取报表上年份、期间区间和本位币上级传递过来的参数
        /// </summary>
        /// <param name="filter">报表过滤参数</param>
        /// <param name="dynamicObject">过滤动态对象</param>
        private void GetParentFilterParameter(IRptParams filter, DynamicObject dynamicObject)
        {
            // The drill-down key is checked again so the method can also be called without
            // ConvertCustomFilterToCondition doing the check first.
            if (!filter.CustomParams.ContainsKey("ParentReportCurrentRow"))
            {
                return;
            }
            Dictionary<string, object> currentRow = filter.CustomParams["ParentReportCurrentRow"] as Dictionary<string, object>;
            if ((currentRow == null) || (currentRow.Count == 0))
            {
                return;
            }
            //取得上级报表的会计期间
            string yearPeriodSeq = currentRow["FYEARPERIODSEQ"].ToString();
            // FYEARPERIODSEQ is split as text: the first four characters are the year and the rest
            // is the period. For example, "YYYY12" gives period 12.
            int year = Convert.ToInt32(yearPeriodSeq.Substring(0, 4));
            int period = Convert.ToInt32(yearPeriodSeq.Substring(4, yearPeriodSeq.Length - 4));
            // 取得上级报表设置的条件
            DynamicObject cparenf = ((FilterParameter)filter.CustomParams["ParentReportFilter"]).CustomFilter;
            // The accounting system, org, policy and currency objects and ids are copied from the
            // parent's CustomFilter. This requires ParentReportFilter to be present as a
            // FilterParameter.
            dynamicObject["ACCTGSYSTEMID"] = cparenf["ACCTGSYSTEMID"];
            dynamicObject["ACCTGORGID"] = cparenf["ACCTGORGID"];
            dynamicObject["ACCTPOLICYID"] = cparenf["ACCTPOLICYID"];
            // 取得上级报表设置的基础属性
            dynamicObject["ACCTGSYSTEMID_Id"] = cparenf["ACCTGSYSTEMID_Id"];
            dynamicObject["ACCTGORGID_Id"] = cparenf["ACCTGORGID_Id"];
            dynamicObject["ACCTPOLICYID_Id"] = cparenf["ACCTPOLICYID_Id"];
            dynamicObject["CurrencyID"] = cparenf["CurrencyID"];
            dynamicObject["CurrencyID_Id"] = cparenf["CurrencyID_Id"];
            // 设置区间为一致
            dynamicObject["Year"] = year;
            dynamicObject["Period"] = period;
            dynamicObject["ENDYEAR"] = year;
            dynamicObject["ENDPERIOD"] = period;
            filterCondition.UnAllocateExpData = false;
        }

        /// <summary>
        /// 获取额外设置的过滤条件filterCondition
        /// *包括：成本中心、产品/生产订单的指定(单品成本差异提取会传递过来)
        /// </summary>
        /// <param name="filter">报表过滤参数</param>
        private void GetParentFilterSpecialConditon(IRptParams filter)
        {
            // The method returns without changes unless the parent's current row is present and
            // not empty.
            if (!filter.CustomParams.ContainsKey("ParentReportCurrentRow"))
            {
                return;
            }
            Dictionary<string, object> currentRow = filter.CustomParams["ParentReportCurrentRow"] as Dictionary<string, object>;
            string formID = ObjectUtils.IsNullOrEmpty(filter.CustomParams["ParentFormId"]) ? string.Empty : filter.CustomParams["ParentFormId"].ToString();

            if ((currentRow == null) || (currentRow.Count == 0))
            {
                return;
            }

            // When the row carries FProductDimeId and the parent is not CB_CostCalBill,
            // FilterCondition is replaced by a new HSRelatedRptCondition that holds only that
            // dimension id. The code after the if/else then refills its accounting and period
            // fields.
            if (currentRow.ContainsKey("FProductDimeId") && formID!= "CB_CostCalBill")
            {
                this.FilterCondition = new HSRelatedRptCondition();
                this.FilterCondition.ProductDimeId = Convert.ToInt64(currentRow["FProductDimeId"]);
            }
            else // 设置生产订单,成本定义,产品
            {
                // Otherwise the product dimension id is looked up from the order number, bill
                // line, cost center and product.
                List<SqlParam> sqlParams = new List<SqlParam>();

                if (currentRow.ContainsKey("FProductDimeId"))
                {
                    // When the row has a dimension id but no product number or bill line, both are
                    // read from T_CB_PROORDERDIME for that id and written back into the row. If
                    // several rows come back, the last one read wins.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(currentRow["FPRODUCTNO"]) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(currentRow["FBILLSEQ"]))
                    {
                        using (var reader = DBUtils.ExecuteReader(this.Context, String.Format(" select FPRODUCTNO,FBILLSEQ from T_CB_PROORDERDIME where FPRODUCTDIMEID = {0}", Convert.ToInt64(currentRow["FProductDimeId"]))))
                        {
                            while (reader.Read())
                            {
                                currentRow["FPRODUCTNO"] = DBReaderUtils.GetValue<string>(reader, "FPRODUCTNO");
                                currentRow["FBILLSEQ"] = DBReaderUtils.GetValue<long>(reader, "FBILLSEQ");
                            }
                            reader.Close();
                        }
                    }
                }

                sqlParams.Add(new SqlParam("@FPRODUCTNO", KDDbType.String, string.Concat(currentRow["FPRODUCTNO"])));
                sqlParams.Add(new SqlParam("@FBILLSEQ", KDDbType.Int64, currentRow["FBILLSEQ"]));
                sqlParams.Add(new SqlParam("@FCOSTCENTERID", KDDbType.Int64, currentRow["FCOSTCENTERID"]));
                sqlParams.Add(new SqlParam("@FPRODUCTID", KDDbType.Int64, currentRow["FPRODUCTID"]));

                // The product id from the row is converted to its material master id through
                // T_BD_MATERIAL before it is matched.
                string sql = string.Format(@" select FPRODUCTDIMEID from T_CB_PROORDERDIME where FPRODUCTNO = @FPRODUCTNO and FBILLSEQ =@FBILLSEQ  
                                            and FCOSTCENTERID =@FCOSTCENTERID and FPRODUCTID=(select fmasterid from T_BD_MATERIAL where FMATERIALID=@FPRODUCTID)");
                FilterCondition.ProductDimeId = DBUtils.ExecuteScalar<long>(this.Context, sql, -1, sqlParams.ToArray());
            }
            // The accounting system, org and policy ids are taken straight from the parent row.
            FilterCondition.AcntSystemId = Convert.ToInt64(currentRow["FAcctgSysId"]);
            FilterCondition.AcntOrgId = Convert.ToInt64(currentRow["FAcctgOrgId"]);
            FilterCondition.AcntPolicyId = Convert.ToInt64(currentRow["FAcctPolicyId"]);

            // Here the sequence is numeric: year = value/100 and period = value%100. For example,
            // Y*100+7 gives year Y and period 7. The start and end are set to the same period.
            int yearPeriodSeq = Convert.ToInt32(currentRow["FYearPeriodSeq"]);
            FilterCondition.Year = yearPeriodSeq / 100;
            FilterCondition.Period = yearPeriodSeq % 100;
            FilterCondition.EndYear = yearPeriodSeq / 100;
            FilterCondition.EndPeriod = yearPeriodSeq % 100;

            // The dates come from that period. Unlike date mode, EndDate here is the period's end
            // date with no extra day added.
            JSONObject jsonObject = CommonFunction.GetPeriodDateNext(this.Context, Convert.ToInt32(FilterCondition.AcntPolicyId), FilterCondition.Year, FilterCondition.Period);
            if (jsonObject != null)
            {
                FilterCondition.StartDate = Convert.ToDateTime(jsonObject.Get("startDate"));
                FilterCondition.EndDate = Convert.ToDateTime(jsonObject.Get("endDate"));
            }

            string control = "";
            // An empty control string is passed when the bill form ids are read back from the
            // selection.
            FilterCondition.BillFormIds = this.GetBillFormIdsBySelected(control);

            int curYear = 0;
            int curPeriod = 0;
            // The accounting set's current system year and period are read through out parameters
            // and stored in the condition.
            CBAppCommFunction.GetSystemCurYearPeriod(this.Context,FilterCondition.AcntSystemId,FilterCondition.AcntOrgId,FilterCondition.AcntPolicyId,out curYear,out curPeriod);
            FilterCondition.CurYear = curYear;
            FilterCondition.CurPeriod = curPeriod;

        }

        /// <summary>
        /// 获取额外设置的过滤条件(客户化分录)
        /// </summary>
        /// <param name="filter">报表过滤参数</param>
        private void GetFilterSetCondition(IRptParams filter)
        {
            // On the normal path a new ExpenseFilterInfo replaces the existing one. It is filled
            // with the accounting ids, currency, selected year and period, and the
            // unallocated-data flag; RemoveNoNeededData reads all of these.
            if (!filter.CustomParams.ContainsKey("ParentReportCurrentRow"))
            {
                DynamicObject dynamicObject = filter.FilterParameter.CustomFilter;
                this.filterCondition = new ExpenseFilterInfo();
                filterCondition.AcntSystemId = dynamicObject.GetValue<long>("ACCTGSYSTEMID_Id");
                filterCondition.AcntOrgId = dynamicObject.GetValue<long>("ACCTGORGID_Id");
                filterCondition.AcntPolicyId = dynamicObject.GetValue<long>("ACCTPOLICYID_Id");
                filterCondition.CurrencyId = dynamicObject.GetValue<long>("CurrencyID_Id");
                filterCondition.SelectYear = dynamicObject.GetValue<int>("Year");
                filterCondition.SelectPeriod = dynamicObject.GetValue<int>("Period");
                //是否显示分访间接材料数据
                filterCondition.UnAllocateExpData = dynamicObject.GetValue<bool>("FUNALLOCATEEXPDATA");
            }
            else//下级报表不显示分访间接材料数据
            {
                // When a parent row is present, the existing object is kept and only the
                // unallocated-data flag is cleared.
                filterCondition.UnAllocateExpData = false;
            }
        }

        /// <summary>
        /// 按工作中心所属部门更新生产领料、发料、退料单据的部门
        /// </summary>
        /// <param name="strTempTable"></param>
        private void UpdateDeptActivityCost(string strTempTable)
        {
            // The department update runs only when the inherited HaveActivityCost flag is set.
            if (HaveActivityCost)
            {
                DynamicObjectCollection funcOrgCollection = CommonFunction.GetOrgFunctionsdByAcctOrgId(this.Context, FilterCondition.AcntSystemId, FilterCondition.AcntOrgId);
                // The sub-org ids of the accounting org are joined with commas for use in an IN
                // list; for example, ids 100 and 200 become "100,200".
                List<long> ids = funcOrgCollection.Select(m => long.Parse(m["FSUBORGID"].ToString())).ToList();
                string orgJoin = string.Join(",", ids);
                //领料
                this.UpdateBillDept(strTempTable, "PRD_PickMtrl", orgJoin);
                //发料
                this.UpdateBillDept(strTempTable, "PRD_FeedMtrl", orgJoin);
                //退料
                this.UpdateBillDept(strTempTable, "PRD_ReturnMtrl", orgJoin);
                
            }
        }

        /// <summary>
        /// 更新不同的单的部门
        /// </summary>
        /// <param name="strTempTable">大表</param>
        /// <param name="TableType">类型PRD_PickMtrl,PRD_FeedMtrl,PRD_ReturnMtrl</param>
        /// <param name="strOrgJoin">组织Key</param>
        private void UpdateBillDept(string strTempTable, string TableType, string strOrgJoin)
        {
            // Each supported form maps to its header, body and body-extension table names. An
            // unlisted form leaves all three null.
            string mainEntity = null; //表头
            string dataTableEntity = null; //表体
            string dataEntity = null; //表体扩展
            switch (TableType)
            {
                case "PRD_PickMtrl":
                    mainEntity = "T_PRD_PICKMTRL";
                    dataTableEntity = "T_PRD_PICKMTRLDATA";
                    dataEntity = "T_PRD_PICKMTRLDATA_A";
                    break;
                case "PRD_FeedMtrl":
                    mainEntity = "T_PRD_FEEDMTRL";
                    dataTableEntity = "T_PRD_FEEDMTRLDATA";
                    dataEntity = "T_PRD_FEEDMTRLDATA";
                    break;
                case "PRD_ReturnMtrl":
                    mainEntity = "T_PRD_RETURNMTRL";
                    dataTableEntity = "T_PRD_RETURNMTRLENTRY";
                    dataEntity = "T_PRD_RETURNMTRLENTRY_A";
                    break;
                default:
                    break;
            }
            StringBuilder sbSql = new StringBuilder();
            // The MERGE sets FDEPTFIELD on this form's temporary rows from the department of the
            // entry's work center. Only departments used by the given orgs are considered.
            sbSql.AppendFormat("  MERGE INTO {0} tm using",strTempTable);
            sbSql.AppendFormat(" (");
            sbSql.AppendFormat(" select distinct case when dpt.FDEPTID is null then WorkShop.FWORKSHOPID else dpt.FDEPTID end  FDEPTID,  t1.FENTRYID");
            sbSql.AppendFormat(" from  ",strTempTable);
            sbSql.AppendFormat(" {0} t0 inner join {1}  t1 on t0.fid =t1.fid",mainEntity,dataEntity);
            sbSql.AppendFormat(" inner join {0} work  on  work.fid =t1.FWORKCENTERID","T_ENG_WORKCENTER");
            // The inner join to the temporary table limits the source to entries that are already
            // present in the report data for this form.
            sbSql.AppendFormat(" inner join {0} tmp  on  tmp.fbillfromid ='{1}' and tmp.fentryidkey=t1.FENTRYID",strTempTable, TableType);
            sbSql.AppendFormat(" inner join {0} WorkShop   on t0.fid =WorkShop.fid",dataTableEntity);
            sbSql.AppendFormat(" left join T_BD_DEPARTMENT dpt  on  dpt.FDEPTID =work.FDEPTID  " );
            sbSql.AppendFormat("  where  dpt.FUSEORGID in ({0})  ", strOrgJoin);
            // Rows are matched on entry id and form id, and unmatched temporary rows keep their
            // current department.
            sbSql.AppendFormat(" )  T  on (T.FENTRYID=tm.fentryidkey and tm.fbillfromid='{0}')",TableType);
            sbSql.AppendFormat(" WHEN MATCHED THEN UPDATE SET  tm.FDEPTFIELD=T.FDEPTID ");
            DBUtils.Execute(this.Context, sbSql.ToString());
        }

        /// <summary>
        /// 报表标题
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        private ReportTitles GetReportTitlesPri(IRptParams filter)
        {
            // The title values are the names of the accounting system, org and policy objects held
            // in the custom filter.
            ReportTitles titles = new ReportTitles();
            DynamicObject dynamicObject = filter.FilterParameter.CustomFilter;
            titles.AddTitle("FACCTGSYSTEMNAME", dynamicObject.GetValue<DynamicObject>("ACCTGSYSTEMID")["Name"].ToString());
            titles.AddTitle("FACCTGORGNAME", dynamicObject.GetValue<DynamicObject>("ACCTGORGID")["Name"].ToString());
            titles.AddTitle("FACCTPOLICYNAME", dynamicObject.GetValue<DynamicObject>("ACCTPOLICYID")["Name"].ToString());
            // This uses the same mode test as ConvertCustomFilterToCondition, so the title matches
            // how the range was built.
            if (string.Concat(dynamicObject["FRADIOGROUP"]) == "" || System.Convert.ToInt32(dynamicObject["FRADIOGROUP"]) == 0) 
            {
                 titles.AddTitle("FPERIOD", string.Format(ResManager.LoadKDString("{0}年{1}期-{2}年{3}期", "003215000009708", SubSystemType.CB), FilterCondition.Year, FilterCondition.Period, FilterCondition.EndYear, FilterCondition.EndPeriod));
            }
            else 
            {
                // In date mode EndDate is exclusive, so one day is subtracted for display. For
                // example, a stored EndDate on the 1st shows the last day of the previous month.
                DateTime EndDateReally = FilterCondition.EndDate;
                titles.AddTitle("FPERIOD", string.Format("{0}/{1}/{2}-{3}/{4}/{5}", FilterCondition.StartDate.Year, FilterCondition.StartDate.Month, FilterCondition.StartDate.Day, EndDateReally.AddDays(-1).Year, EndDateReally.AddDays(-1).Month, EndDateReally.AddDays(-1).Day));
            }
            
            // The currency title is added only when the inherited HaveCurrency flag is set.
            if (HaveCurrency)
            {
                titles.AddTitle("FCurrencyNAME", dynamicObject.GetValue<DynamicObject>("CurrencyID")["Name"].ToString());
            }
            this.AddCustomParams(filter);

            return titles;
        }

        /// <summary>
        /// 构建带过滤
        /// </summary>
        /// <returns></returns>
        public string BuildConditionTabFilter(string strTempTable)
        {
            // The result is a subquery string: T0.* plus any looked-up columns that the column
            // filter needs, wrapped as "( select * from (...) tabfilter where <FilterString> )".
            StringBuilder sbTmpTableBody = new StringBuilder();
            StringBuilder sbTmpTableWhere = new StringBuilder();
            sbTmpTableBody.AppendFormat(" select T0.* ");
            
            // The joins are chosen by a plain substring search of the filter text. Each join is
            // added only when its column name appears.
            if (FilterString.Contains("FCOSTCENTERNUMBER"))
            {
                sbTmpTableBody.AppendFormat(" ,ISNULL(cc.FNUMBER,N' ' )as FCOSTCENTERNUMBER");
                sbTmpTableWhere.AppendFormat(" left join {0} cc on cc.FCOSTCENTERID=T0.FCOSTCENTERID", "T_CB_COSTCENTER");
            }
            if (FilterString.Contains("FCOSTCENTERNAME"))
            {
                sbTmpTableBody.AppendFormat(" ,ISNULL(ccL.FNAME,N' ') as FCOSTCENTERNAME");
                // The cost-center name is joined for the current user's locale LCID.
                sbTmpTableWhere.AppendFormat(" left join {0} ccL on ccL.FCOSTCENTERID=T0.FCOSTCENTERID and ccL.FLOCALEID={1}", "T_CB_COSTCENTER_L", this.Context.UserLocale.LCID);
            }
            if (FilterString.Contains("FSUPPLIERFIELD_FNUMBER"))
            {
                // The supplier joins add tables but no select columns.
                sbTmpTableWhere.AppendFormat(" left join {0} sup on sup.FSUPPLIERID=T0.FSUPPLIERFIELD","T_BD_SUPPLIER");
            }
            if (FilterString.Contains("FSUPPLIERFIELD_FNAME"))
            {
                sbTmpTableWhere.AppendFormat(" left join {0} supl on supl.FSUPPLIERID=T0.FSUPPLIERFIELD and supl.FLOCALEID={1}", "T_BD_SUPPLIER_L", this.Context.UserLocale.LCID);
            }
            sbTmpTableBody.AppendFormat(" from {0} T0", strTempTable);
            // For example, FilterString "FCOSTCENTERNUMBER='A'" gives "( select * from ( select
            // T0.* ,ISNULL(cc.FNUMBER,N' ' )as FCOSTCENTERNUMBER from tmp T0 left join
            // T_CB_COSTCENTER cc on ...) tabfilter where FCOSTCENTERNUMBER='A' )".
            return string.Format(" ( select * from ({0}) tabfilter where {1} ) ", sbTmpTableBody.ToString() + sbTmpTableWhere.ToString(), FilterString);
        }
    }
}
