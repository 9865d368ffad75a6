/*
 * Builds an inventory receipt, issue and balance summary. A session working table gets one row per
 * stock or accounting dimension entry, also per period and per expense item when those options are
 * on. A batch of merge and update statements then fills the opening, receipt, issue, closing and
 * optional difference figures. Expense subtotal rows (FISTOTAL 1) and group total rows (FISTOTAL
 * 3) are added, and the result is copied with localized names into the report's output table.
 * InitPara must run before any SQL is built, because every builder reads the fields it sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS;
using IxbeNo.BD.Contracts;
using IxbeNo.Core;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Contracts;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.Core;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 存货收发存汇总表
    /// </summary>
    [Description("存货核算报表--存货收发存汇总表服务插件")]
    public class InOutStockSummaryService : AbstratCostReport
    {
        #region 变量
        /// <summary>
        /// 核算维度结构体
        /// </summary>
        protected struct HSDim
        {
            /// <summary>
            /// 核算体系
            /// </summary>
            public long AcctSysId;
            /// <summary>
            /// 核算组织
            /// </summary>
            public long AcctOrgId;

            /// <summary>
            /// 会计政策
            /// </summary>
            public long AcctPolicyId;

            /// <summary>
            /// 核算维度
            /// </summary>
            public long DimensionId;

            /// <summary>
            /// 开始年
            /// </summary>
            public int StartYear;

            /// <summary>
            /// 开始期间
            /// </summary>
            public int StartPeriod;

            /// <summary>
            /// 结束年
            /// </summary>
            public int EndYear;

            /// <summary>
            /// 结束期间
            /// </summary>
            public int EndPeriod;
        }

        /// <summary>
        /// 核算维度
        /// </summary>
        protected HSDim hsDim;

        /// <summary>
        /// 会计核算期间ID
        /// </summary>
        protected List<long> AcctgIds
        {
            // Filled by InitPara from CommonFunction.GetAcctgIDList for the dimension and the
            // start and end year and period. Many builders read AcctgIds[0] when periods are not
            // displayed, so an empty list makes them throw ArgumentOutOfRangeException. Others
            // join the list into an IN clause, for example ids 41 and 42 give "in (41,42)".
            get;set;
        }
        /// <summary>
        /// 不含成本调拨
        /// </summary>
        private bool chxNoCostAllot;
        /// <summary>
        /// 不含库存调整
        /// </summary>
        private bool chxNoStockAdj;
        /// <summary>
        /// 显示费用项目
        /// </summary>
        protected bool chxExpense;
        /// <summary>
        /// 按期间显示
        /// </summary>
        protected bool isDisplayPeriod;
        /// <summary>
        /// 维度类型
        /// </summary>
        protected int dispalyDimType;
        /// <summary>
        /// 语言ID
        /// </summary>
        private int lCID;
        /// <summary>
        /// 组合显示字段
        /// </summary>
        private string groupField;
        /// <summary>
        /// 临时表维度字段
        /// </summary>
        protected string dimeEntryIdField;
        /// <summary>
        /// 临时表维度过滤条件
        /// </summary>
        protected string tempDimeFilter;
        /// <summary>
        /// 辅助属性临时表
        /// </summary>
        private string assiPropTable;
        /// <summary>
        /// 辅助属性拆分临时表
        /// </summary>
        private string assiPropSpliteTable;
        /// <summary>
        /// 生成数据条数
        /// </summary>
        protected int tempDataCount;
        /// <summary>
        /// 是否存在期末结存差异
        /// </summary>
        protected bool HaveDiffEndData
        {
            // Set twice in GetSummaryData. It is first set by a check on the end period's outbound
            // accounting record, then narrowed by JudgeHaveDiffData to whether any row really
            // differs. GetReportHeaders and QueryTempTableData read it to add the closing-balance
            // and difference columns.
            get; set;
        }
        /// <summary>
        /// 小计
        /// </summary>
        private string strSubTotal = ResManager.LoadKDString("小计", "003203000001738", SubSystemType.FIN);
        /// <summary>
        /// 总计
        /// </summary>
        private string strTotal = ResManager.LoadKDString("总计", "003203000001747", SubSystemType.FIN);
        /// <summary>
        /// 是否只显示差异化非0数据
        /// </summary>
        protected bool OnlyShowDiffExcData
        {
            // InitPara resets it to false. It is read from the OnlyShowDiffExcData custom option
            // only when differences were found, and QueryTempTableData then keeps only rows whose
            // quantity or amount difference is nonzero.
            get; set;
        }
        /// <summary>
        /// 过滤器值
        /// </summary>
        protected IRptParams FilterParam
        {
            // Stored by InitPara so that BuildOrderTabStr and ClearNoInNoOut can read the sort
            // rows and the CHXNOINOUT option without a filter argument. It stays null until
            // GetSummaryData has called InitPara.
            get;
            private set;
        }
        /// <summary>
        /// 基数提示SQL
        /// </summary>
        protected string cardinarySql = "/*+ cardinality({0} {1}) */";
        #endregion 变量

        #region 初始化数据
        /// <summary>
        /// 初始化相关属性
        /// </summary>
        public override void Initialize()
        {
            // The base setup runs first, and the report properties below are assigned after it.
            base.Initialize();
            #region 设置报表属性
            // Each output row names its drill-down form in FDetailReportFormID. QueryTempTableData
            // fills it from FDetailBillFormId, which the working-table insert sets to the same
            // constant form key for every detail row.
            this.ReportProperty.DetailReportFormIdFieldName = "FDetailReportFormID";
            this.ReportProperty.DetailReportType = ReportType.REPORT_LIST;

            // FMATERIALBASEID holds the internal material id and FMATERIALID holds the material
            // number text, so the number is shown in place of the id. The stock id column is
            // likewise shown through FSTOCKNAME.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALBASEID", "FMATERIALID");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKID", "FSTOCKNAME");            
            // Each figure column takes its precision from a companion column that
            // QueryTempTableData writes on every row. FDIGITS comes from UserAmountDigit,
            // FPRICEDIGITS from UserPriceDigit, and FQtyDigits from the precision of the row's
            // base unit.
            List<DecimalControlField> list = new List<DecimalControlField>();
            list.Add(new DecimalControlField() { ByDecimalControlFieldName = "FINITQTY", DecimalControlFieldName = "FQtyDigits" });
            list.Add(new DecimalControlField() { ByDecimalControlFieldName = "FINITPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            list.Add(new DecimalControlField() { ByDecimalControlFieldName = "FINITAMOUNT", DecimalControlFieldName = "FDIGITS" });
            list.Add(new DecimalControlField() { ByDecimalControlFieldName = "FRECEIVEQTY", DecimalControlFieldName = "FQtyDigits" });
            list.Add(new DecimalControlField() { ByDecimalControlFieldName = "FRECEIVEPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            list.Add(new DecimalControlField() { ByDecimalControlFieldName = "FRECEIVEAMOUNT", DecimalControlFieldName = "FDIGITS" });
            list.Add(new DecimalControlField() { ByDecimalControlFieldName = "FSENDQTY", DecimalControlFieldName = "FQtyDigits" });
            list.Add(new DecimalControlField() { ByDecimalControlFieldName = "FSENDPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            list.Add(new DecimalControlField() { ByDecimalControlFieldName = "FSENDAMOUNT", DecimalControlFieldName = "FDIGITS" });
            list.Add(new DecimalControlField() { ByDecimalControlFieldName = "FENDQTY", DecimalControlFieldName = "FQtyDigits" });
            list.Add(new DecimalControlField() { ByDecimalControlFieldName = "FENDPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            list.Add(new DecimalControlField() { ByDecimalControlFieldName = "FENDAMOUNT", DecimalControlFieldName = "FDIGITS" });
            this.ReportProperty.DecimalControlFieldList = list;


            #endregion 设置报表属性
        }
        #endregion 初始化数据

        #region 报表抬头信息
        /// <summary>
        /// 获取报表大标题
        /// </summary>
        /// <param name="filter">过滤条件</param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Titles are added only when a custom filter with a nonzero accounting system id
            // exists. Otherwise the empty title set is returned.
            var title = new ReportTitles();
            if (((filter.FilterParameter != null) && (filter.FilterParameter.CustomFilter != null)) && (Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0))
            {
                DynamicObject customFilter = filter.FilterParameter.CustomFilter;
                DynamicObject acctgSys = customFilter["ACCTGSYSTEMID"] as DynamicObject;
                DynamicObject acctOrg = customFilter["ACCTGORGID"] as DynamicObject;
                DynamicObject acctPolicy = customFilter["ACCTPOLICYID"] as DynamicObject;
                // The two start and two end values are read as text before the null check on the
                // three objects below, and are then formatted into the period-range title in the
                // order start year, start period, end year, end period.
                string year = customFilter["Year"].ToString();
                string period = customFilter["Period"].ToString();
                string endYear = customFilter["EndYear"].ToString();
                string endPeriod = customFilter["EndPeriod"].ToString();
                // All three selected objects must be resolved for any title to be added. If one is
                // missing, even the period and currency titles are skipped.
                if (((acctgSys != null) && (acctOrg != null)) && (acctPolicy != null))
                {
                    long lacctSysId=Convert.ToInt64(acctgSys["Id"]);
                    long lacctOrgId=Convert.ToInt64(acctOrg["Id"]);
                    long lacctPolicyId=Convert.ToInt64(acctPolicy["Id"]);
                    title.AddTitle("FACCTGSYSTEMNAME", acctgSys["Name"].ToString());
                    title.AddTitle("FACCTGORGNAME", acctOrg["Name"].ToString());
                    title.AddTitle("FACCTPOLICYNAME", acctPolicy["Name"].ToString());
                    title.AddTitle("FPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期-{2}年第{3}期", "003203000001321", SubSystemType.FIN, new object[0]), new object[]{year, period, endYear, endPeriod}));
                    // A currency chosen in the filter supplies its name directly. Otherwise the
                    // name of LocalCurrencyId is read from the currency language table for the
                    // user's locale, and ExecuteScalar is given an empty string as the default
                    // when no row matches.
                    if (customFilter["FCURRENCYID"] != null)
                    {
                        title.AddTitle("FCURRENCYID", (customFilter["FCURRENCYID"] as DynamicObject)["Name"].ToString());
                    }
                    else
                    {
                        CommonFunction.GetCurrencyIDByAcctPolicy(this.Context, lacctPolicyId);
                        string sql = $"select FName from {"T_BD_CURRENCY_L"} curl where curl.FLOCALEID = {base.Context.UserLocale.LCID} and FCURRENCYID = {LocalCurrencyId}";
                        title.AddTitle("FCURRENCYID", DBUtils.ExecuteScalar<string>(this.Context, sql, ""));
                    }

                }
            }
            return title;
        }
        #endregion 报表抬头信息

        #region 获取报表列头信息
        /// <summary>
        /// 获取报表列标题
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // The class name of the calling frame selects the path. A call from
            // AbstractSysReportServicePlugIn trims the user's column layout and returns the base
            // header. Any other caller gets the fixed header tree built further down.
            StackTrace ss = new StackTrace();
            StackFrame sf = ss.GetFrame(1);
            MethodBase mb = sf.GetMethod();
            string name = mb.ReflectedType.Name;
            // When end differences exist and the user's layout lacks FDBENDQTY, the four
            // difference columns are appended after the current highest ColIndex. For example, a
            // maximum index of 20 gives FDBENDQTY 21, FDBENDAMOUNT 22, FDIFFENDQTY 23 and
            // FDIFFENDAMOUNT 24.
            if (this.HaveDiffEndData && filter.FilterParameter.ColumnInfo!=null)
            {
                var endFields = filter.FilterParameter.ColumnInfo.Where(o => o.Key.Equals("FDBENDQTY", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if(endFields == null)
                {
                    int index = filter.FilterParameter.ColumnInfo.Max(i => i.ColIndex);
                    endFields = new ColumnField();
                    endFields.FieldName=endFields.Key = "FDBENDQTY";
                    endFields.ColIndex = ++index;
                    var endDiffFields = new ColumnField();
                    endDiffFields.FieldName = endDiffFields.Key = "FDBENDAMOUNT";
                    endDiffFields.ColIndex = ++index;
                    var endDiffQtyFiedls = new ColumnField();
                    endDiffQtyFiedls.FieldName = endDiffQtyFiedls.Key = "FDIFFENDQTY";
                    endDiffQtyFiedls.ColIndex = ++index;
                    var endDiffAmtFields = new ColumnField();
                    endDiffAmtFields.FieldName=endDiffAmtFields.Key = "FDIFFENDAMOUNT";
                    endDiffAmtFields.ColIndex = ++index;
                    filter.FilterParameter.ColumnInfo.AddRange(new ColumnField[] { endFields, endDiffFields, endDiffQtyFiedls, endDiffAmtFields });
                }
            }
            (filter.FilterParameter.CustomOption)["HaveDiffEndData"] = HaveDiffEndData;
            // This path serves the platform's column-layout header. The columns removed below are
            // the ones the output table does not contain in the current mode: FYearPeriod is
            // selected only when periods are shown, and the expense columns only when expenses are
            // shown.
            if (name== "AbstractSysReportServicePlugIn")
            {
                if (filter.FilterParameter.ColumnInfo != null)
                {
                    if (!isDisplayPeriod)
                    {
                        var field = filter.FilterParameter.ColumnInfo.Where(o => o.Key.Equals("FYEARPERIOD", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                        if (field != null)
                        {
                            filter.FilterParameter.ColumnInfo.Remove(field);
                        }
                    }
                    if (!chxExpense)
                    {
                        var idField = filter.FilterParameter.ColumnInfo.Where(o => o.Key.Equals("FEXPENSEID", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                        var nameField = filter.FilterParameter.ColumnInfo.Where(o => o.Key.Equals("FEXPENSENAME", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                        if (idField != null)
                        {
                            filter.FilterParameter.ColumnInfo.Remove(idField);
                        }
                        if (nameField != null)
                        {
                            filter.FilterParameter.ColumnInfo.Remove(nameField);
                        }
                    }
                }
                return base.GetReportHeaders(filter);
            }
            // The fixed header follows the same rules: the period column appears only with period
            // display, and the expense columns only with expenses. The leading keys match the
            // columns QueryTempTableData writes.
            ReportHeader header = new ReportHeader();

            if (this.isDisplayPeriod)
            {
                header.AddChild("FYEARPERIOD", new LocaleValue(ResManager.LoadKDString("会计期间", "003203000001324", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            }
            header.AddChild("FMATERIALBASEID", new LocaleValue(ResManager.LoadKDString("物料编码", "003203000001204", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FMATERIALNAME", new LocaleValue(ResManager.LoadKDString("物料名称", "003203000001207", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FMATERIALGROUP", new LocaleValue(ResManager.LoadKDString("物料分组", "003203000017520", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FMODEL", new LocaleValue(ResManager.LoadKDString("规格型号", "003203000001210", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FLOTNO", new LocaleValue(ResManager.LoadKDString("批号", "003203000001216", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FASSIPROPNAME", new LocaleValue(ResManager.LoadKDString("辅助属性", "003203000001228", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FMATERPROPERTY", new LocaleValue(ResManager.LoadKDString("物料属性", "003203000001327", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FMATERTYPE", new LocaleValue(ResManager.LoadKDString("存货类别", "003041000011023", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FBOMNO", new LocaleValue(ResManager.LoadKDString("BOM版本", "003041000010496", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FPLANNO", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "003203000001222", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FPROJECTNO", new LocaleValue(ResManager.LoadKDString("项目编号", "003203000001225", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FOWNERNAME", new LocaleValue(ResManager.LoadKDString("货主", "003203000001231", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FSTOCKORGNAME", new LocaleValue(ResManager.LoadKDString("库存组织", "003203000001234", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FSTOCKID", new LocaleValue(ResManager.LoadKDString("仓库", "003203000001237", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FSTOCKPLACENAME", new LocaleValue(ResManager.LoadKDString("仓位", "003203000001240", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FACCTGRANGEID", new LocaleValue(ResManager.LoadKDString("核算范围编码", "003203000001291", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FACCTGRANGENAME", new LocaleValue(ResManager.LoadKDString("核算范围名称", "003203000001246", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FSTOCKSTATUSNAME", new LocaleValue(ResManager.LoadKDString("库存状态", "003203000001201", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            if (chxExpense)
            {
                header.AddChild("FEXPENSEID", new LocaleValue(ResManager.LoadKDString("费用项目编码", "003203000001294", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                header.AddChild("FEXPENSENAME", new LocaleValue(ResManager.LoadKDString("费用项目名称", "003203000001273", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            }
            header.AddChild("FUNITNAME", new LocaleValue(ResManager.LoadKDString("基本单位", "003203000001213", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            // Each group header holds quantity, price and amount children for opening balance,
            // receipts, issues and closing balance. The keys match the output table columns and
            // the decimal control list set in Initialize, and all are decimal columns.
            ListHeader listHeaderT1 = header.AddChild();
            listHeaderT1.Caption = new LocaleValue(ResManager.LoadKDString("期初结存", "003203000001348", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID);
            listHeaderT1.AddChild("FINITQTY", new LocaleValue(ResManager.LoadKDString("数量", "003041000000457", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            listHeaderT1.AddChild("FINITPRICE", new LocaleValue(ResManager.LoadKDString("单价", "003041000000460", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            listHeaderT1.AddChild("FINITAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003041000000463", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);

            ListHeader listHeaderT2 = header.AddChild();
            listHeaderT2.Caption = new LocaleValue(ResManager.LoadKDString("本期收入", "003203000001351", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID);
            listHeaderT2.AddChild("FRECEIVEQTY", new LocaleValue(ResManager.LoadKDString("数量", "003041000000457", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            listHeaderT2.AddChild("FRECEIVEPRICE", new LocaleValue(ResManager.LoadKDString("单价", "003041000000460", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            listHeaderT2.AddChild("FRECEIVEAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003041000000463", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);

            ListHeader listHeaderT3 = header.AddChild();
            listHeaderT3.Caption = new LocaleValue(ResManager.LoadKDString("本期发出", "003203000001354", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID);
            listHeaderT3.AddChild("FSENDQTY", new LocaleValue(ResManager.LoadKDString("数量", "003041000000457", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            listHeaderT3.AddChild("FSENDPRICE", new LocaleValue(ResManager.LoadKDString("单价", "003041000000460", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            listHeaderT3.AddChild("FSENDAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003041000000463", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);

            ListHeader listHeaderT4 = header.AddChild();
            listHeaderT4.Caption = new LocaleValue(ResManager.LoadKDString("期末结存", "003203000001357", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID);
            listHeaderT4.AddChild("FENDQTY", new LocaleValue(ResManager.LoadKDString("数量", "003041000000457", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            listHeaderT4.AddChild("FENDPRICE", new LocaleValue(ResManager.LoadKDString("单价", "003041000000460", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            listHeaderT4.AddChild("FENDAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003041000000463", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);

            // Two extra groups, the accounting-side closing balance and the difference, appear
            // only while HaveDiffEndData is true. Only GetSummaryData sets that flag to true.
            if (this.HaveDiffEndData)
            {
                ListHeader listHeaderT5 = header.AddChild();
                listHeaderT5.Caption = new LocaleValue(ResManager.LoadKDString("核算期末结存", "003203000023873", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID);
                listHeaderT5.AddChild("FDBENDQTY", new LocaleValue(ResManager.LoadKDString("数量", "003041000000457", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
                listHeaderT5.AddChild("FDBENDAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003041000000463", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);

                ListHeader listHeaderT6 = header.AddChild();
                listHeaderT6.Caption = new LocaleValue(ResManager.LoadKDString("期末结存差异", "003203000023874", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID);
                listHeaderT6.AddChild("FDIFFENDQTY", new LocaleValue(ResManager.LoadKDString("数量", "003041000000457", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
                listHeaderT6.AddChild("FDIFFENDAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003041000000463", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);

            }
            return header;
        }
        #endregion 获取报表列头信息

        #region 生成报表和临时表
        /// <summary>
        /// 方法名:BuilderReportSqlAndTempTable
        /// 功能:报表关联过滤条件拼sql和生成临时表。
        /// 参数:filter-过滤对象,tableName-传入自定义临时表名，非充血时为空
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // SetGroupByColumnVisiable sets groupField, which InsertSumDataByField and the
            // ordering in QueryTempTableData read. It therefore has to run before GetSummaryData.
            base.BuilderReportSqlAndTempTable(filter, tableName);
            SetGroupByColumnVisiable(filter);
            //创建数据
            using (new SessionScope())
            {
                // The whole build runs inside a SessionScope. That is the scope in which
                // GetSummaryData creates its session template tables.
                GetSummaryData(filter, tableName);
            }
        }
        #endregion 生成报表和临时表

        /// <summary>
        /// 汇总字段
        /// </summary>
        /// <param name="filter"></param>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // SumFilter selects the rows the platform's summary uses. FISTOTAL = 1 takes the
            // expense subtotal rows when expenses are shown. FISTOTAL = 3 takes the group total
            // rows when the total-only option is on without grouped summary. FISTOTAL = 0 takes
            // the detail rows otherwise. These are the values written by InsertExpenSumData,
            // InsertSumDataByField and the detail inserts.
            if (this.chxExpense)
            {
                filter.SumFilter = " FISTOTAL = 1 ";
            }
            else if(!base.ReportProperty.IsGroupSummary &&
                Convert.ToBoolean(filter.FilterParameter.CustomFilter["CHXTOTAL"]))
            {
                filter.SumFilter = " FISTOTAL = 3 ";
            }
            else
            {
                filter.SumFilter = " FISTOTAL = 0 ";
            }
            // Quantities and amounts are summed, while the four price columns use the PRICE type.
            // GetSummaryColumsSQL adds their weighted expressions.
            return new List<SummaryField>()
            {
                    new SummaryField("FINITQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FINITAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FINITPRICE", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.PRICE),
                    new SummaryField("FRECEIVEQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FRECEIVEAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FRECEIVEPRICE",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.PRICE),
                    new SummaryField("FSENDQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSENDAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSENDPRICE",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.PRICE),
                    new SummaryField("FENDQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FENDAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FENDPRICE",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.PRICE),
            };
        }
        /// <summary>
        /// 汇总SQL
        /// </summary>
        /// <param name="summaryFields"></param>
        /// <returns></returns>
        protected override string GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            // Summary prices are recomputed as summed amount over summed quantity instead of
            // adding prices. For example, amounts 100 and 50 over quantities 10 and 5 give 150 /
            // 15 = 10. A zero quantity sum yields 0 rather than a division by zero. These
            // expressions are appended after the base column list.
            StringBuilder strSb = new StringBuilder();
            strSb.Append(" ,case Sum(FINITQTY)    when 0 then 0 else Round(to_decimal(Sum(FINITAMOUNT),28,10)   /Sum(FINITQTY),10)    end as FINITPRICE ");
            strSb.Append(" ,case Sum(FRECEIVEQTY) when 0 then 0 else Round(to_decimal(Sum(FRECEIVEAMOUNT),28,10)/Sum(FRECEIVEQTY),10) end as FRECEIVEPRICE ");
            strSb.Append(" ,case Sum(FSENDQTY)    when 0 then 0 else Round(to_decimal(Sum(FSENDAMOUNT),28,10)   /Sum(FSENDQTY),10)    end as FSENDPRICE ");
            strSb.Append(" ,case Sum(FENDQTY)     when 0 then 0 else Round(to_decimal(Sum(FENDAMOUNT),28,10)    /Sum(FENDQTY),10)     end as FENDPRICE ");
            return base.GetSummaryColumsSQL(summaryFields) + strSb.ToString();
        }
        /// <summary>
        /// 分表
        /// </summary>
        /// <returns></returns>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            // Each tuple names a table that GetTable may resolve to a split physical table. The
            // second value is the flag passed with that name to GetTable in the queries below:
            // null for the sequence and expense tables, false for opening-balance reads and true
            // for closing-balance reads.
            return new List<Tuple<string, bool?>>
            {
                new Tuple<string, bool?>("T_HS_OutInStockSeq",null),
                new Tuple<string, bool?>("T_HS_Expenses",null),
                new Tuple<string, bool?>("T_HS_InivBalance",false),
                new Tuple<string, bool?>("T_HS_InivBalanceExp",false),
                new Tuple<string, bool?>("T_HS_InivBalance",true),
                new Tuple<string, bool?>("T_HS_InivBalanceExp",true),
                new Tuple<string, bool?>("T_HS_Balance",false),
                new Tuple<string, bool?>("T_HS_BalanceExp",false),
                new Tuple<string, bool?>("T_HS_Balance",true),
                new Tuple<string, bool?>("T_HS_BalanceExp",true)
            };
        }

        /// <summary>
        /// Column list of the working table. It holds identifying ids, display texts, the twelve
        /// opening, receipt, issue and closing figures, the four difference figures, FISTOTAL (0
        /// detail, 1 expense subtotal, 3 group total), and the grouping and drill-down fields.
        /// Figures are decimal(28,10), the same precision as the to_decimal(...,28,10) casts in the
        /// updates.
        /// </summary>
        private string CreateRetTableSql()
        {
            StringBuilder strSb = new StringBuilder();
            strSb.Append(" (FDIMID int,FACCTGDIMID int, FACCTGSYSTEMID int, FACCTGSYSTEMNAME nvarchar(255),FACCTGORGID int,FACCTGORGNAME nvarchar(255),FACCTPOLICYID int,FACCTPOLICYNAME nvarchar(255), FYear int,FPeriod int,");
            strSb.Append(" FACCTGID int not null default 0,FMATERIALBASEID int not null default 0,FMATERIALID nvarchar(255), FMATERIALNAME nvarchar(255),FMODEL nvarchar(510),FLOTNO varchar(1020),FASSIPROPERTYID nvarchar(510),");
            strSb.Append(" FMATERPROPERTY nvarchar(255), FMATERTYPE nvarchar(255),FBOMNO varchar(255),FPLANNO nvarchar(255), FSEQUENCENO varchar(255),FPROJECTNO varchar(255),FOWNERID int,FOWNERNAME nvarchar(255),");
            strSb.Append(" FSTOCKORGID int ,FSTOCKORGNAME nvarchar(100),FSTOCKID int, FSTOCKNAME nvarchar(255) , FSTOCKPLACEID int,FSTOCKPLACENAME nvarchar(255),FACCTGRANGEID nvarchar(255) ,FACCTGRANGENAME nvarchar(255),");
            strSb.Append(" FEXPENSEID nvarchar(255),FUNITNAME nvarchar(255),FVALUATION nvarchar(255),FINITQTY decimal(28,10),FINITPRICE decimal(28,10), FINITAMOUNT decimal(28,10),FRECEIVEQTY decimal(28,10), ");
            strSb.Append(" FRECEIVEPRICE decimal(28,10),FRECEIVEAMOUNT decimal(28,10),FEXPENSENAME nvarchar(255),FSENDQTY decimal(28,10), FSENDPRICE decimal(28,10), FSENDAMOUNT decimal(28,10),FENDQTY decimal(28,10),");
            strSb.Append(" FENDPRICE decimal(28,10),FENDAMOUNT decimal(28,10),FDBENDQTY decimal(28,10),FDBENDAMOUNT decimal(28,10),FDIFFENDQTY decimal(28,10),FDIFFENDAMOUNT decimal(28,10),FISTOTAL int,");
            strSb.Append(" FASSIPROPNAME nvarchar(510),FSTOCKSTATUSID nvarchar(255),FGroupByField nvarchar(255),FDetailBillFormID nvarchar(255),FUnitID int )");
            return strSb.ToString();
        }

        /// <summary>
        /// Creates a clustered index on FDIMID and FACCTGID, plus FEXPENSEID when expenses are
        /// shown. These are the keys the merge statements match on. It is called after
        /// CreateMaterialInfo has inserted the rows.
        /// </summary>
        private void CreateIndex(string tableName)
        {
            //先建索引，提升统计速度
            StringBuilder strSb = new StringBuilder();
            strSb.AppendFormat(" create clustered index {0} ON {1} ", CommonFunction.GetTempTableIndexName(tableName), tableName);
            strSb.AppendFormat(" (FDIMID,FACCTGID {0})", chxExpense ? ",FEXPENSEID" : "");
            //创建索引
            DBUtils.CreateSessionTemplateTableIndex(Context, strSb.ToString());
        }
        /// <summary>
        /// 获取汇总数据
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        protected void GetSummaryData(IRptParams filter, string tableName)
        {
            //创建TM临时表
            string strRetSql = DBUtils.CreateSessionTemplateTable(Context, "TM_HS_StockInSummaryData",CreateRetTableSql());
            // strRetSql is the physical name of the working table just created from
            // CreateRetTableSql. Every later step reads and writes it, and only QueryTempTableData
            // copies rows into tableName.
            StringBuilder strSb = new StringBuilder();
            List<SqlObject> lsSql = new List<SqlObject>();
            // Without a filter that names an accounting system, nothing is calculated.
            // CreateTmpTableForNoInit copies the still empty working table into tableName, so the
            // report still gets its columns.
            if (((filter.FilterParameter != null) && (filter.FilterParameter.CustomFilter != null)) && (Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0))
            {
                DynamicObject customFilter = filter.FilterParameter.CustomFilter;
                //初始化过滤参数和核算对象
                InitPara(filter);
                // Inserts the base rows and stores the inserted row count in tempDataCount. Every
                // cardinality hint built afterwards uses that count, so this call must come before
                // the SQL strings below are produced.
                CreateMaterialInfo(strRetSql, filter);
                //需要取临时表维度数据
               tempDimeFilter=string.Format(" and {{0}}.{2} in (select {1} distinct FDIMID from {0} TDIME)",strRetSql,string.Format(cardinarySql , "TDIME", tempDataCount),dimeEntryIdField);
               //创建索引
               CreateIndex(strRetSql);
               //计算期初余额
               lsSql.Add(new SqlObject(this.UpdateInitQty(strRetSql), new List<SqlParam>()));
               // tempDimeFilter, built just above, keeps {0} as the slot for each query's alias
               // and limits source rows to dimension ids already in the working table. With T1 it
               // reads " and T1.<dimeEntryIdField> in (select ... FDIMID from <table> TDIME)".
               // This price step runs after the quantity merge because it divides by the
               // T.FINITQTY that merge wrote. The batch runs in list order.
               lsSql.Add(new SqlObject(this.UpdateInitPriceAmount(strRetSql), new List<SqlParam>()));
               //更新未入成本的调拨出库的出库数量
               lsSql.AddRange(this.GetTransOutNotInBalance(strRetSql));
              //本期收入,本期发出
               lsSql.Add(new SqlObject(this.UpdateReceiveSendQty(strRetSql), new List<SqlParam>()));
               // Receipt and issue prices likewise divide by the quantities written by the
               // preceding merge. Both merges come after the opening steps, so UpdateEndData sees
               // all three parts.
               lsSql.Add(new SqlObject(this.UpdateReceiveSendPriceAmount(strRetSql), new List<SqlParam>()));
               //计算期末余额
               lsSql.Add(new SqlObject(this.UpdateEndData(strRetSql), new List<SqlParam>()));
               //判断期末结存和核算期末结存是否存在差异数据
               if (!chxNoCostAllot && !chxNoStockAdj
                   && ((this.hsDim.StartYear == this.hsDim.EndYear) && (this.hsDim.StartPeriod == this.hsDim.EndPeriod) || this.isDisplayPeriod))
               {
                   // The difference check runs only when both exclusion options are off and either
                   // a single period is chosen or periods are displayed. It asks whether the end
                   // period's accounting record of this dimension has an end date later than its
                   // start date.
                   string strAcctSql =string.Format("select 1 from {0} where FDIMENSIONID={1} and FYEAR={2} and FPERIOD = {3} and FACCTGENDDATE>FACCTGSTARTDATE", "T_HS_OUTACCTG", this.hsDim.DimensionId,
                       this.hsDim.EndYear,this.hsDim.EndPeriod);
                    // ExecuteScalar returns the supplied default false when the query yields no
                    // row.
                    this.HaveDiffEndData = DBUtils.ExecuteScalar<bool>(this.Context, strAcctSql, false, new SqlParam[0]);
                    if (this.HaveDiffEndData)
                    {
                        //获取核算期末差异数据
                        lsSql.Add(new SqlObject(this.UpdateDBEndQtyAmount(strRetSql), new List<SqlParam>()));
                        // The difference is computed from FENDQTY and FENDAMOUNT, written by
                        // UpdateEndData, and from the accounting-side values written by the merge
                        // just before. Both statements must therefore stay after those two steps.
                        lsSql.Add(new SqlObject(this.UpdateDiffData(strRetSql), new List<SqlParam>()));
                    }
                }
               else
                   {
                        // In every other case the difference columns stay null and are not shown.
                        HaveDiffEndData = false;
                   }
                   //清除全0数据
                   lsSql.Add(new SqlObject(this.CleanAllZeroRow(strRetSql), new List<SqlParam>()));
                   //清除无进无出数据
                   lsSql.AddRange(this.ClearNoInNoOut(strRetSql));
                   //获取费用小计行汇总的SQL
                   lsSql.AddRange(this.GetExpenSumDataSQL(strRetSql));
                   //插入小计总计数据
                   if (!this.ReportProperty.IsGroupSummary)
                   {
                       // With expenses shown, the expense steps above have already inserted
                       // FISTOTAL = 1 rows. InsertSumDataByField then builds group totals from
                       // those subtotals instead of from the individual expense rows.
                       lsSql.Add(new SqlObject(this.InsertSumDataByField(strRetSql), new List<SqlParam>()));

                   }
                
                //更新发生的SQL执行
                FINDBUtils.ExecuteBatchNoTimeOut(this.Context, lsSql);
                
                //物料核算方式的更新不要合并，不然出现一个物料多笔核算维度，核算方式会重新计算。(合并SQL会导致这种情况的发生，其它影响未知)
                this.UpdateValuationMethod(strRetSql);
                // After the batch has filled the difference columns, the flag is narrowed to
                // whether any row has a nonzero difference. Headers and output then carry those
                // columns only when a difference exists.
                this.HaveDiffEndData = JudgeHaveDiffData(strRetSql);
                if(this.HaveDiffEndData)
                {
                    object value;
                    filter.FilterParameter.CustomOption.TryGetValue("OnlyShowDiffExcData", out value);
                    // A missing option gives a null value, which Convert.ToBoolean turns into
                    // false.
                    OnlyShowDiffExcData = Convert.ToBoolean(value);
                }
                //查询临时表数据
                this.QueryTempTableData(tableName, strRetSql, customFilter);
                return;
            }
            // Reached only when the filter has no accounting system. The empty working table is
            // copied into the output table.
            this.CreateTmpTableForNoInit(tableName, strRetSql);
        }
        /// <summary>
        /// 创建没有初始化表数据的临时表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="retTableName"></param>
        private void CreateTmpTableForNoInit(string tableName, string retTableName)
        {
            // SELECT ... INTO creates tableName from the working table with the summary columns,
            // plus a row-number column produced by KSQL_SEQ ordered by FGROUPBYFIELD.
            StringBuilder strSb = new StringBuilder();
            //插入数据
            strSb.AppendFormat(" SELECT FISTOTAL,FINITQTY,FINITAMOUNT,FRECEIVEQTY,FRECEIVEAMOUNT,FSENDQTY,FSENDAMOUNT,FENDQTY,", new object[0]);
            strSb.AppendFormat("  FENDAMOUNT,{0} into {1} from {2} ", string.Format(this.KSQL_SEQ, "FGROUPBYFIELD"), tableName, retTableName);
            //执行SQL
            DBUtils.Execute(Context, strSb.ToString());

        }
        /// <summary>
        /// 创建物料信息
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="filter"></param>
        protected virtual void CreateMaterialInfo(string tableName, IRptParams filter)
        {
            //插入基础数据
            string sql = string.Empty;
            // With expenses shown, rows come only from dimensions that appear in opening balances,
            // in/out sequences or adjustment bills of the chosen periods, each with its expense
            // item. Otherwise every dimension of the accounting range is inserted, and rows
            // without any figures are deleted later by CleanAllZeroRow.
            if (this.chxExpense)
            {
                sql=this.GetMaterialInfoSQL(tableName,filter);
            }
            else
             {
                 sql = this.GetMaterialInfoSQLSimple(tableName,filter);
             }
            // The count returned by ExecuteWithTime is kept as the row estimate for all
            // cardinality hints, and table statistics are then gathered on the new rows.
            tempDataCount = FINDBUtils.ExecuteWithTime(Context, sql);
            CommonFunction.GetAnalyzeTableStat(Context, tableName);
        }
        /// <summary>
        /// 获取创建物料基础数据的SQL
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private string GetMaterialInfoSQL(string tableName,IRptParams filter)
        {
            // For accounting dimensions the material comes from HSDIM.FMASTERID, and for stock
            // dimensions from STOCKDIM.FMATERIALID. This choice decides which alias the material
            // join below uses.
            string materialDim = dispalyDimType == 0 ? "HSDIM.FMASTERID" : "STOCKDIM.FMATERIALID";
            StringBuilder sbSql = new StringBuilder();
            //获取材料类别的SQL
            string materTypeSql = CommonFunction.GetMatertypeSqlByAcctgOrgId(Context, AcctgOrgId, "MAT", "MAT_T", new List<string>() { "FERPCLSID", "FBASEUNITID" });
            //条件标签SQL
            string tabFilter = BuildConditionTabFilter(filter);
            #region 插入期初数据
            // The three SELECTs joined by UNION all use the select list from
            // GetFieldByDisPlayDimType, so they return identical columns. UNION drops duplicate
            // rows when the same dimension, period and expense appears in more than one source.
            sbSql.AppendFormat(" insert /*+append*/ into {0} ", tableName);
            sbSql.AppendFormat(" (FDIMID,FACCTGDIMID,FACCTGSYSTEMID, FACCTGORGID,FACCTPOLICYID,FYEAR,FPERIOD,FACCTGID,FMATERIALBASEID,FMATERIALID,FMATERIALNAME,", tableName);
            sbSql.AppendFormat("  FMODEL,FLOTNO,FASSIPROPERTYID,FMATERPROPERTY,FMATERTYPE,FBOMNO,FPLANNO,FSEQUENCENO,FPROJECTNO,FOWNERID,FSTOCKORGID,", tableName);
            sbSql.AppendFormat("  FSTOCKSTATUSID,FSTOCKID,FSTOCKPLACEID,FACCTGRANGEID,FUNITID,FVALUATION,FDetailBillFormID,FISTOTAL {0}) ", GetExpenField());
            sbSql.AppendFormat(this.GetFieldByDisPlayDimType(), tableName);
            sbSql.AppendFormat(" from {0} AG ", "T_HS_OUTACCTG");
            // The first source is opening-balance rows joined to their outbound accounting record.
            sbSql.AppendFormat(" inner join {0} IV on AG.FID = IV.FID ", base.GetTable("T_HS_InivBalance", false));
            // Stock dimensions add the stock dimension table and the lot master, because the
            // select list reads STOCKDIM and LOT columns in that mode.
            if (dispalyDimType == 1)
            {
                sbSql.AppendFormat(" inner join {0} STOCKDIM ", "T_HS_InivStockDimension");
                sbSql.AppendFormat("  on IV.FDimeEntryId = STOCKDIM.FENTRYID ", new object[0]);
                sbSql.AppendFormat(" left join {0} LOT on STOCKDIM.FLOT = LOT.FLOTID ","T_BD_LOTMASTER");
            }
            sbSql.AppendFormat(" inner join {0} HSDIM ", "T_HS_StockDimension");
            sbSql.AppendFormat("  on HSDIM.FENTRYID=IV.FACCTGDIMEENTRYID ", new object[0]);
            // Expense joins are left joins. A balance entry without an expense line still gives a
            // row, with a blank FEXPENSEID from the Isnull in the select list.
            if (chxExpense)
            {
                sbSql.AppendFormat(" left join {0} IEXP ", base.GetTable("T_HS_InivBalanceExp", false));
                sbSql.AppendFormat(" on IV.FENTRYID = IEXP.FENTRYID ", new object[0]);
                sbSql.AppendFormat(" left join {0} EXP ", "T_BD_EXPENSE");
                sbSql.AppendFormat(" on IEXP.FEXPENSESITEMID = EXP.FEXPID ", new object[0]);
                sbSql.AppendFormat(" left join {0} EXP_L ", "T_BD_EXPENSE_L");
                sbSql.AppendFormat(" on IEXP.FEXPENSESITEMID = EXP_L.FEXPID ", new object[0]);
                sbSql.AppendFormat(" and EXP_L.FLOCALEID = {0} ", lCID);
            }
            sbSql.AppendFormat(" inner join {0} MAT ", "t_bd_Material");
            sbSql.AppendFormat(" on {0} = MAT.FMATERIALID ", materialDim);
            sbSql.Append(materTypeSql);
            sbSql.AppendFormat(" left join {0} STOCK on STOCK.FSTOCKID={1}.FSTOCKID ", "t_BD_Stock", dispalyDimType == 0 ? "HSDIM" : "STOCKDIM");
            sbSql.AppendFormat(" left join {0} MAT_L ", "t_bd_Material_l");
            sbSql.AppendFormat(" on MAT.FMATERIALID = MAT_L.FMATERIALID AND MAT.FUSEORGID = MAT_L.FUSEORGID ", new object[0]);
            sbSql.AppendFormat(" and MAT_L.FLOCALEID = {0} ", lCID);
            
            // Opening balances are the rows with FENDINITKEY '0'. UpdateDBEndQtyAmount reads the
            // rows with '1' as closing balances.
            sbSql.AppendFormat(" where  IV.FENDINITKEY = '0'", new object[0]);
            // Without period display only the first accounting id is read, which matches the
            // single FACCTGID written for every row in that mode.
            if (!isDisplayPeriod)
            {
                sbSql.AppendFormat(" and IV.FID = {0} ", AcctgIds[0]);
            }
            else
            {
                sbSql.AppendFormat(" and IV.FID in ({0}) " , String.Join(",",AcctgIds));
            }
                
             // BindFilterSQL uses the MAT, HSDIM, STOCK, EXP and MAT_T aliases, so each branch has
             // to define them. The condition-tab clause ties to HSDIM or STOCKDIM.
             sbSql.Append(this.BindFilterSQL(filter));
             sbSql.Append(tabFilter);
             sbSql.AppendLine(" union ");
            // The second source is in/out sequence rows of all chosen periods, with the same
            // exclusions from GetNoStatistical that the receipt and issue merges apply.
            sbSql.AppendFormat(GetFieldByDisPlayDimType(),tableName);
            sbSql.AppendFormat(" from {0} AG ", "T_HS_OUTACCTG");
            sbSql.AppendFormat(" inner join {0} SEQ ", this.GetTable("T_HS_OutInStockSeq", null));
            sbSql.AppendFormat("  on AG.FID = SEQ.FACCTGID ", new object[0]);
            if (dispalyDimType == 1)
            {
                sbSql.AppendFormat(" inner join {0} STOCKDIM ", "T_HS_InivStockDimension");
                sbSql.AppendFormat("  on SEQ.FDIMEENTRYID = STOCKDIM.FENTRYID ", new object[0]);
                sbSql.AppendFormat(" left join {0} LOT on STOCKDIM.FLOT = LOT.FLOTID ", "T_BD_LOTMASTER");
            }
            sbSql.AppendFormat(" inner join {0} HSDIM ", "T_HS_StockDimension");
            sbSql.AppendFormat("  on HSDIM.FENTRYID=SEQ.FACCTGDIMEENTRYID ", new object[0]);
            if (chxExpense)
            {
                sbSql.AppendFormat("  left join {0} T4 ", GetTable("T_HS_Expenses", null));
                sbSql.AppendFormat("  on SEQ.FENTRYID = T4.FSEQENTRYID ", new object[0]);
                sbSql.AppendFormat("  left join {0} EXP ", "T_BD_EXPENSE");
                sbSql.AppendFormat("  on T4.FEXPENSESITEMID = EXP.FEXPID ", new object[0]);
                sbSql.AppendFormat("  left join {0} EXP_L ", "T_BD_EXPENSE_L");
                sbSql.AppendFormat("  on T4.FEXPENSESITEMID = EXP_L.FEXPID and EXP_L.FLOCALEID = {0} ", lCID);
            }
            sbSql.AppendFormat("  inner join {0} MAT ", "t_bd_Material");
            sbSql.AppendFormat("  on {0} = MAT.FMATERIALID ", materialDim);
            sbSql.Append(materTypeSql);
            sbSql.AppendFormat("  left join {0} STOCK on STOCK.FSTOCKID={1}.FSTOCKID ", "t_BD_Stock", (dispalyDimType == 0 ? "HSDIM" : "STOCKDIM"));
            sbSql.AppendFormat("  left join {0} MAT_L ", "t_bd_Material_l");
            sbSql.AppendFormat("  on MAT.FMATERIALID = MAT_L.FMATERIALID and MAT_L.FLOCALEID = {0} AND MAT.FUSEORGID = MAT_L.FUSEORGID ", lCID);
            sbSql.AppendFormat("  where SEQ.FACCTGID in ({0}) ", String.Join(",", AcctgIds));
            sbSql.Append(GetNoStatistical("SEQ"));
            sbSql.Append(BindFilterSQL(filter));
            sbSql.Append(tabFilter);
            sbSql.AppendLine(" union ");
            // The third source is adjustment bill entries, so dimensions that only received cost
            // adjustments still get a row.
            sbSql.AppendFormat(GetFieldByDisPlayDimType(),tableName);
            sbSql.AppendFormat(" from {0} AG ", "T_HS_OUTACCTG");
            sbSql.AppendFormat(" inner join {0} CALD on AG.FID = CALD.FACCTGID ", "T_HS_AdjustmentBill");
            sbSql.AppendFormat(" inner join {0} ADJENTRY on CALD.FID = ADJENTRY.FID ", "T_HS_AdjustmentBillEntry");
            if(dispalyDimType == 1)
            {
                sbSql.AppendFormat(" inner join {0} STOCKDIM ", "T_HS_InivStockDimension");
                sbSql.AppendFormat("  on ADJENTRY.FDIMEENTRYID = STOCKDIM.FENTRYID ", new object[0]);
                sbSql.AppendFormat(" left join {0} LOT on STOCKDIM.FLOT = LOT.FLOTID ", "T_BD_LOTMASTER");
            }
            sbSql.AppendFormat(" inner join {0} HSDIM ", "T_HS_StockDimension");
            sbSql.AppendFormat("  on HSDIM.FENTRYID=ADJENTRY.FACCTGDIMEENTRYID ", new object[0]);
            sbSql.AppendFormat(" inner join {0} MAT on {1} = MAT.FMATERIALID ", "t_bd_Material", materialDim);
            sbSql.Append(materTypeSql);
            sbSql.AppendFormat(" left join {0} STOCK on STOCK.FSTOCKID={1}.FSTOCKID ", "t_BD_Stock", (dispalyDimType == 0 ? "HSDIM" : "STOCKDIM"));
            sbSql.AppendFormat(" left join {0} MAT_L on ( MAT.FMATERIALID = MAT_L.FMATERIALID ", "t_bd_Material_l");
            sbSql.AppendFormat("  and MAT_L.FLOCALEID = {0} AND MAT.FUSEORGID = MAT_L.FUSEORGID) ", lCID);
            if (chxExpense)
            {
                sbSql.AppendFormat("  inner join T_HS_ADJUSTEXPENSEENTRY ADJEX ", new object[0]);
                sbSql.AppendFormat("  on ADJEX.FENTRYID = ADJENTRY.FENTRYID ", new object[0]);
                sbSql.AppendFormat("  left join {0} EXP ", "T_BD_EXPENSE");
                sbSql.AppendFormat("  on ADJEX.FEXPENSEID = EXP.FEXPID ", new object[0]);
                sbSql.AppendFormat("  left join {0} EXP_L ", "T_BD_EXPENSE_L");
                sbSql.AppendFormat("  on ADJEX.FEXPENSEID = EXP_L.FEXPID ", new object[0]);
                sbSql.AppendFormat("  and EXP_L.FLOCALEID = {0} ", lCID);
            }
            sbSql.AppendFormat(" where CALD.FACCTGID in ({0}) " ,String.Join(",", AcctgIds));
            // An adjustment bill counts when its business type is '0' or it was generated by
            // accounting, and only when its document status is C and its forbid status is A.
            // GetAdjustDataByPeriod applies the same rule when summing the amounts.
            sbSql.AppendFormat(" and ( CALD.FBUSINESSTYPE = '{0}' or CALD.FISACCTGGENERATE = '1') ", "0");
            sbSql.AppendFormat(" and CALD.FDOCUMENTSTATUS = '{0}' ", IxbeNo.FIN.Core.DocumentStatus.C);
            sbSql.AppendFormat(" and CALD.FFORBIDSTATUS = '{0}'  ", IxbeNo.FIN.Core.ForbidStatus.A);
            // The isAdjust argument is passed as true here, while the other branches use the
            // default false.
            sbSql.Append(BindFilterSQL(filter,true));
            sbSql.Append(tabFilter);
            #endregion 插入期初数据
            return sbSql.ToString();
        }
        /// <summary>
        /// 获取创建物料基础数据的SQL(无统收)
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private string GetMaterialInfoSQLSimple(string tableName,IRptParams filter)
        {
            // Without expenses the base rows come straight from the dimension tables, limited to
            // the accounting range of the chosen system, organization and policy. This avoids
            // scanning the balance and sequence tables at this stage.
            StringBuilder sbSql = new StringBuilder();
            #region 插入期初数据
            sbSql.AppendFormat(" insert /*+append*/ into {0} ", tableName);
            sbSql.AppendFormat(" (FDIMID,FACCTGDIMID,FACCTGSYSTEMID,FACCTGORGID,FACCTPOLICYID,FYEAR,FPERIOD,FACCTGID,FMATERIALBASEID,FMATERIALID,FMATERIALNAME,", tableName);
            sbSql.AppendFormat("  FMODEL,FLOTNO,FASSIPROPERTYID,FMATERPROPERTY,FMATERTYPE,FBOMNO,FPLANNO,FSEQUENCENO,FPROJECTNO,FOWNERID,FSTOCKORGID,", tableName);
            sbSql.AppendFormat("  FSTOCKSTATUSID,FSTOCKID,FSTOCKPLACEID,FACCTGRANGEID,FUNITID,FVALUATION,FDETAILBILLFORMID,FISTOTAL {0}) ", GetExpenField());
            sbSql.AppendFormat(this.GetFieldByDisPlayDimType(), tableName);
            // Accounting dimensions are read directly. Stock dimensions are joined to their
            // accounting dimension through FDIMEENTRYID, because the range filter below uses
            // HSDIM.FACCTGRANGEID.
            if (dispalyDimType == 0)
            {
                sbSql.AppendFormat(" from {0} HSDIM ", "T_HS_StockDimension");
                sbSql.AppendFormat(" inner join {0} MAT on HSDIM.FMASTERID = MAT.FMATERIALID ", "t_bd_Material");
                sbSql.AppendFormat(" left  join {0} STOCK on STOCK.FSTOCKID=HSDIM.FSTOCKID ", "t_BD_Stock");
            }
            else
            {
                sbSql.AppendFormat(" from {0} STOCKDIM ", "T_HS_InivStockDimension");
                sbSql.AppendFormat(" inner join {0} HSDIM on HSDIM.FENTRYID=STOCKDIM.FDIMEENTRYID ", "T_HS_StockDimension");
                sbSql.AppendFormat(" inner join {0} MAT on STOCKDIM.FMATERIALID = MAT.FMATERIALID ", "t_bd_Material");
                sbSql.AppendFormat(" left  join {0} LOT on STOCKDIM.FLOT = LOT.FLOTID ","T_BD_LOTMASTER");
                sbSql.AppendFormat(" left  join {0} STOCK on STOCK.FSTOCKID=STOCKDIM.FSTOCKID ", "t_BD_Stock");
            }
            sbSql.AppendFormat(" inner join {0} RAG on HSDIM.FACCTGRANGEID=RAG.FACCTGRANGEID ", "T_HS_ACCTGRANGE");

            // With period display, each dimension is crossed with every accounting record of the
            // dimension that passes GetYearPeriodFilter, giving one row per period. Otherwise the
            // select list writes the start year, start period and first accounting id as
            // constants.
            if (isDisplayPeriod)
                sbSql.AppendFormat(" inner join {0} AG on AG.FDIMENSIONID = {1} ", "T_HS_OUTACCTG", this.hsDim.DimensionId);
            sbSql.Append(CommonFunction.GetMatertypeSqlByAcctgOrgId(Context, AcctgOrgId, "MAT", "MAT_T", new List<string>() { "FERPCLSID", "FBASEUNITID" }));
            sbSql.AppendFormat(" left join {0} MAT_L on MAT.FMATERIALID = MAT_L.FMATERIALID AND MAT.FUSEORGID = MAT_L.FUSEORGID and MAT_L.FLOCALEID = {1} ", "t_bd_Material_l", lCID);
            
            // The range join restricts dimensions to ranges of the same accounting system,
            // organization and policy as the filter.
            sbSql.AppendFormat(" where RAG.FACCTGSYSTEMID = {0} and RAG.FACCTGORGID = {1} and RAG.FACCTPOLICYID = {2} ", this.hsDim.AcctSysId, hsDim.AcctOrgId, hsDim.AcctPolicyId);
            if (isDisplayPeriod)
            {
                sbSql.AppendFormat(this.GetYearPeriodFilter("AG"));
            }
            sbSql.Append(this.BindFilterSQL(filter));
            string tabFilter = BuildConditionTabFilter(filter);
            sbSql.Append(tabFilter);
            #endregion 插入期初数据
            return sbSql.ToString();
        }

        /// <summary>
        /// 查询绑定的过滤条件
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected virtual string BindFilterSQL(IRptParams filter,bool isAdjust = false)
        {
            // Adds one AND clause for each filter value that is set. Material, stock and expense
            // numbers are compared as an inclusive text range with single quotes doubled, and ids
            // are written as numbers. An unset value adds nothing, so an empty filter returns an
            // empty string.
            DynamicObject filterObj = filter.FilterParameter.CustomFilter;
            StringBuilder strWhere = new StringBuilder();
            DynamicObject materialObj = filterObj["MATERIALID"] as DynamicObject;
            DynamicObject endmaterialObj = filterObj["ENDMATERIALID"] as DynamicObject;
            if (materialObj != null)
            {
                strWhere.AppendFormat(" and MAT.FNUMBER >= N'{0}'", Convert.ToString(materialObj["Number"]).Replace("'", "''"));
            }
            if (endmaterialObj != null)
            {
                strWhere.AppendFormat(" and MAT.FNUMBER <= N'{0}'", Convert.ToString(endmaterialObj["Number"]).Replace("'", "''"));
            }

            DynamicObject acctRangeId = filterObj["ACCTGRANGEID"] as DynamicObject;
            if (acctRangeId != null)
            {
                strWhere.AppendFormat(" and HSDIM.FACCTGRANGEID = {0}", Convert.ToInt64(acctRangeId["Id"]));
            }
            // Stock organization, owner and stock status exist only on stock dimensions, so these
            // conditions are added only in that mode.
            if(dispalyDimType == 1)
            {
                DynamicObject stockOrgId = filterObj["STOCKORGID"] as DynamicObject;
                if (stockOrgId != null)
                {
                    strWhere.AppendFormat(" and STOCKDIM.FSTOCKORGID = {0}", Convert.ToInt64(stockOrgId["Id"]));
                }
                DynamicObject ownerId = filterObj["OWNERID"] as DynamicObject;
                if (ownerId != null)
                {
                    strWhere.AppendFormat(" and STOCKDIM.FCARGOOWNERID = {0}", Convert.ToInt64(ownerId["Id"]));
                }
                DynamicObjectCollection STOCKSTATUSID = filterObj["STOCKSTATUSID"] as DynamicObjectCollection;
                if (STOCKSTATUSID != null && STOCKSTATUSID.Count > 0)
                {
                    // The selected statuses become an IN list. For example, ids 10 and 20 give "in
                    // (10,20)". An empty selection adds no condition.
                    string stockstatus = string.Join(",", STOCKSTATUSID.Select(a => Convert.ToInt64(a["STOCKSTATUSID_Id"])));
                    strWhere.AppendFormat(" and STOCKDIM.FSTOCKSTATUSID in ({0})", stockstatus);
                }
            }
            DynamicObject stockObj = filterObj["STOCKID"] as DynamicObject;
            if (stockObj != null)
            {
                strWhere.AppendFormat(" and STOCK.FNUMBER >= N'{0}'", Convert.ToString(stockObj["Number"]).Replace("'", "''"));
            }
            DynamicObject endstockObj = filterObj["ENDSTOCKID"] as DynamicObject;
            if (endstockObj != null)
            {
                strWhere.AppendFormat(" and STOCK.FNUMBER <= N'{0}'", Convert.ToString(endstockObj["Number"]).Replace("'", "''"));
            }
            DynamicObject expenObj = filterObj["EXPENID"] as DynamicObject;
            DynamicObject endExpenObj = filterObj["ENDEXPENID"] as DynamicObject;
            if (expenObj != null)
            {
                strWhere.AppendFormat(" and EXP.FNUMBER >= N'{0}'", Convert.ToString(expenObj["Number"]).Replace("'", "''"));
            }
            if (endExpenObj != null)
            {
                strWhere.AppendFormat(" and EXP.FNUMBER <= N'{0}'", Convert.ToString(endExpenObj["Number"]).Replace("'", "''"));
            }

            // The material type condition needs the MAT_T alias, which the join text from
            // GetMatertypeSqlByAcctgOrgId provides in every caller.
            DynamicObject materObj = filterObj.GetValue<DynamicObject>("MATERTYPE");
            if (materObj != null)
            {
                strWhere.AppendFormat(" and  MAT_T.FCATEGORYID={0}", materObj.GetValue<long>("Id"));
            }
            return strWhere.ToString();
        }
        /// <summary>
        /// 构建条件标签的过滤条件
        /// </summary>
        /// <param name="filter">过滤对象</param>
        /// <returns></returns>
        protected virtual string BuildConditionTabFilter(IRptParams filter)
        {
            // Turns the condition-tab filter into an EXISTS subquery over the dimension table.
            // That subquery exposes only the columns the filter mentions, under the names the
            // filter uses. A blank filter string adds nothing.
            if (string.IsNullOrWhiteSpace(filter.FilterParameter.FilterString))
            {
                return string.Empty;
            }
            string filterString = filter.FilterParameter.FilterString;
            StringBuilder strDim = new StringBuilder();
            StringBuilder strWhere = new StringBuilder();
            // Field names used by the filter rows. Each optional column below is added when its
            // name appears here or anywhere in the raw filter string, and only then is its join
            // added.
            Dictionary<string, string> dicFields = filter.FilterParameter.FilterRows.Select(i => i.FilterField.FieldName).Distinct().ToDictionary(k => k, v => v);
            string enTryDimCol = string.Empty;
            // Stock dimensions are keyed by FENTRYID of T_HS_InivStockDimension, so the outer
            // query is linked through STOCKDIM.FENTRYID.
            if (dispalyDimType == 1)
            {
                enTryDimCol = "STOCKDIM.FENTRYID";

                strDim.Append(" select dime.FENTRYID FDIMEENTRYID ");
                strWhere.AppendFormat(" from {0} dime ", "T_HS_InivStockDimension");
                if (dicFields.ContainsKey("FMATERIALNUMBER") || filter.FilterParameter.FilterString.Contains("FMATERIALNUMBER"))
                {
                    strDim.Append(",mat.FNUMBER FMATERIALNUMBER");
                    strWhere.AppendFormat(" inner join {0} mat on dime.FMATERIALID = mat.FMATERIALID ", "t_bd_Material");
                }
                if (dicFields.ContainsKey("FMATERIALNAME") || dicFields.ContainsKey("FMODEL")
                    || filter.FilterParameter.FilterString.Contains("FMATERIALNAME") || filter.FilterParameter.FilterString.Contains("FMODEL"))
                {
                    if (dicFields.ContainsKey("FMATERIALNAME") || filter.FilterParameter.FilterString.Contains("FMATERIALNAME"))
                    {
                        strDim.Append(",isnull(matL.FNAME,N' ')FMATERIALNAME");
                    }
                    if (dicFields.ContainsKey("FMODEL") || filter.FilterParameter.FilterString.Contains("FMODEL"))
                    {
                        strDim.Append(",isnull(matL.FSPECIFICATION,N' ') FMODEL");
                    }
                    strWhere.AppendFormat(" left join {0} matL on dime.FMATERIALID = matL.FMATERIALID and matL.FLOCALEID={1} ", "t_bd_Material_l", Context.LogLocale.LCID);
                }
                if (dicFields.ContainsKey("FMATERIALGROUP") || filter.FilterParameter.FilterString.Contains("FMATERIALGROUP"))
                {
                    strDim.Append(",isnull (matGL.FNAME ,N' ') FMATERIALGROUP");
                    // The material table is joined again only when the number column has not
                    // already joined it, so the alias mat is defined once.
                    if (!dicFields.ContainsKey("FMATERIALNUMBER")&&!filter.FilterParameter.FilterString.Contains("FMATERIALNUMBER"))
                    {
                        strWhere.AppendFormat(" inner join {0} mat on dime.FMATERIALID = mat.FMATERIALID ", "t_bd_Material");
                    }
                    strWhere.AppendFormat(" left join {0} matGL on mat.FMATERIALGROUP = matGL.FID and matGL.FLOCALEID={1} ", "T_BD_MATERIALGROUP_L", Context.LogLocale.LCID);
                }
                if (dicFields.ContainsKey("FMATERTYPE") || filter.FilterParameter.FilterString.Contains("FMATERTYPE"))
                {
                    strDim.Append(",isnull (cateL.FNAME,N' ') FMATERTYPE");
                    // The material table is needed for the category join, and it is added only
                    // when neither the number column nor the group column has already brought it
                    // in.
                    if (!dicFields.ContainsKey("FMATERIALNUMBER") && !filter.FilterParameter.FilterString.Contains("FMATERIALNUMBER")
                        && !dicFields.ContainsKey("FMATERIALGROUP") && !filter.FilterParameter.FilterString.Contains("FMATERIALGROUP"))
                    {
                        strWhere.AppendFormat(" inner join {0} mat on mat.FMATERIALID = dime.FMATERIALID ", "t_bd_Material");
                    }
                    strWhere.Append(CommonFunction.GetMatertypeSqlByAcctgOrgId(Context, AcctgOrgId, "mat", "matB"));
                    strWhere.AppendFormat(" left join {0} cateL on cateL.FCATEGORYID = matB.FCATEGORYID and cateL.FLOCALEID={1} ", "T_BD_MATERIALCATEGORY_L", Context.LogLocale.LCID);
                }
                if (dicFields.ContainsKey("FLOTNO") || filter.FilterParameter.FilterString.Contains("FLOTNO"))
                {
                    strDim.Append(",isnull(lot.fnumber,N' ') FLOTNO");
                    strWhere.AppendFormat(" left join {0} lot on dime.FLOT = lot.FLOTID ", "T_BD_LOTMASTER");
                }
                if (dicFields.ContainsKey("FSTOCKNAME") || filter.FilterParameter.FilterString.Contains("FSTOCKNAME"))
                {
                    strDim.Append(",isnull(STOCKL.FNAME,N' ') FSTOCKNAME");
                    strWhere.AppendFormat(" left join {0} STOCKL on dime.FSTOCKID = stockl.FSTOCKID and STOCKL.FLOCALEID= {1} ", "t_BD_Stock_L", Context.UserLocale.LCID);
                }
                if (dicFields.ContainsKey("FMTONO") || filter.FilterParameter.FilterString.Contains("FMTONO"))
                {
                    strDim.Append(",dime.FMTONO");
                }
                if (dicFields.ContainsKey("FBOMNO") || filter.FilterParameter.FilterString.Contains("FBOMNO"))
                {
                    strDim.Append(",isnull(bom.FNUMBER,N' ') FBOMNO");
                    strWhere.AppendFormat(" left join {0}  bom on dime.FBOMID = bom.FID ", "t_eng_bom");
                }
                if (dicFields.ContainsKey("FOWNERNAME") || filter.FilterParameter.FilterString.Contains("FOWNERNAME"))
                {
                    strDim.Append(",isnull(orgL.FNAME,N' ' ) FOWNERNAME");
                    strWhere.AppendFormat(" left join {0} orgL on dime.FCARGOOWNERID = orgL.FORGID and  orgL.FLOCALEID={1} ", "T_ORG_ORGANIZATIONS_L", Context.UserLocale.LCID);
                }
                if (dicFields.ContainsKey("FSTOCKORGNAME") || filter.FilterParameter.FilterString.Contains("FSTOCKORGNAME"))
                {
                    strDim.Append(",isnull(orgL1.FNAME,N' ' ) FSTOCKORGNAME");
                    strWhere.AppendFormat(" left join {0} orgL1 on dime.FSTOCKORGID = orgL1.FORGID and  orgL1.FLOCALEID={1} ", "T_ORG_ORGANIZATIONS_L", Context.UserLocale.LCID);
                }
                if (dicFields.ContainsKey("FSTOCKSTATUSNAME") || filter.FilterParameter.FilterString.Contains("FSTOCKSTATUSNAME"))
                {
                    strDim.Append(",isnull(staL.FNAME,N' ') FSTOCKSTATUSNAME");
                    strWhere.AppendFormat(" left join {0} staL on dime.FSTOCKSTATUSID = staL.FSTOCKSTATUSID and staL.FLOCALEID={1} ", "T_BD_STOCKSTATUS_L", Context.UserLocale.LCID);
                }
                // The range number and name are reached through the accounting dimension linked by
                // FDIMEENTRYID. The name branch joins HSDime only when the number branch has not
                // already done so.
                if (dicFields.ContainsKey("FACCTGRANGENUMBER") || filter.FilterParameter.FilterString.Contains("FACCTGRANGENUMBER"))
                {
                    strDim.Append(",isnull(rang.FNUMBER,N' ') FACCTGRANGENUMBER");
                    strWhere.AppendFormat(" left join {0} HSDime on dime.FDIMEENTRYID=hsdime.FENTRYID ", "T_HS_StockDimension");
                    strWhere.AppendFormat(" left join {0} rang on rang.FACCTGRANGEID = HSDime.FACCTGRANGEID ", "T_HS_ACCTGRANGE");
                }
                if (dicFields.ContainsKey("FACCTGRANGENAME") || filter.FilterParameter.FilterString.Contains("FACCTGRANGENAME"))
                {
                    strDim.Append(",isnull(rangL.FNAME,N' ') FACCTGRANGENAME");
                    if (!dicFields.ContainsKey("FACCTGRANGENUMBER") && !filter.FilterParameter.FilterString.Contains("FACCTGRANGENUMBER"))
                    {
                        strWhere.AppendFormat(" left join {0} HSDime on dime.FDIMEENTRYID=hsdime.FENTRYID ", "T_HS_StockDimension");
                    }
                    strWhere.AppendFormat(" left join {0} rangL on hsdime.FACCTGRANGEID = rangL.FACCTGRANGEID and rangL.FLOCALEID={1} ", "T_HS_ACCTGRANGE_L", Context.UserLocale.LCID);
                }
            }
            else
            {
                 // Accounting dimensions are keyed by FENTRYID of T_HS_StockDimension, so the
                 // outer query is linked through HSDIM.FENTRYID.
                 enTryDimCol = "HSDIM.FENTRYID";
                 strDim.Append(" select dime.FENTRYID FDIMEENTRYID ");
                 strWhere.AppendFormat(" from {0} dime ", "T_HS_StockDimension");
                 if (dicFields.ContainsKey("FMATERIALNUMBER") || filter.FilterParameter.FilterString.Contains("FMATERIALNUMBER"))
                 {
                     strDim.Append(",mat.FNUMBER FMATERIALNUMBER");
                     strWhere.AppendFormat(" inner join {0} mat on dime.FMASTERID = mat.FMATERIALID ", "t_bd_Material");
                 }
                 if (dicFields.ContainsKey("FMATERIALNAME") || dicFields.ContainsKey("FMODEL")
                    || filter.FilterParameter.FilterString.Contains("FMATERIALNAME") || filter.FilterParameter.FilterString.Contains("FMODEL"))
                {
                    if (dicFields.ContainsKey("FMATERIALNAME") || filter.FilterParameter.FilterString.Contains("FMATERIALNAME"))
                    {
                        strDim.Append(",isnull(matL.FNAME,N' ')FMATERIALNAME");
                    }
                    if (dicFields.ContainsKey("FMODEL") || filter.FilterParameter.FilterString.Contains("FMODEL"))
                    {
                        strDim.Append(",isnull(matL.FSPECIFICATION,N' ') FMODEL");
                    }
                    strWhere.AppendFormat(" left join {0} matL on dime.FMASTERID = matL.FMATERIALID and matL.FLOCALEID={1} ", "t_bd_Material_l", Context.LogLocale.LCID);
                }
                 if (dicFields.ContainsKey("FMATERIALGROUP") || filter.FilterParameter.FilterString.Contains("FMATERIALGROUP"))
                {
                    strDim.Append(",isnull (matGL.FNAME ,N' ') FMATERIALGROUP");
                    if (!dicFields.ContainsKey("FMATERIALNUMBER") || !filter.FilterParameter.FilterString.Contains("FMATERIALNUMBER"))
                    {
                        strWhere.AppendFormat(" inner join {0} mat on dime.FMASTERID = mat.FMATERIALID ", "t_bd_Material");
                    }
                    strWhere.AppendFormat(" left join {0} matGL on mat.FMATERIALGROUP = matGL.FID and matGL.FLOCALEID={1} ", "T_BD_MATERIALGROUP_L", Context.LogLocale.LCID);
                }
                if (dicFields.ContainsKey("FMATERTYPE") || filter.FilterParameter.FilterString.Contains("FMATERTYPE"))
                {
                    strDim.Append(",isnull (cateL.FNAME,N' ') FMATERTYPE");
                    if (!dicFields.ContainsKey("FMATERIALNUMBER") && !filter.FilterParameter.FilterString.Contains("FMATERIALNUMBER")
                        && !dicFields.ContainsKey("FMATERIALGROUP") && !filter.FilterParameter.FilterString.Contains("FMATERIALGROUP"))
                    {
                        strWhere.AppendFormat(" inner join {0} mat on mat.FMATERIALID = dime.FMASTERID ", "t_bd_Material");
                    }
                    strWhere.Append(CommonFunction.GetMatertypeSqlByAcctgOrgId(Context, AcctgOrgId, "mat", "matB"));
                    strWhere.AppendFormat(" left join {0} cateL on cateL.FCATEGORYID = matB.FCATEGORYID and cateL.FLOCALEID={1} ", "T_BD_MATERIALCATEGORY_L", Context.LogLocale.LCID);
                }
                 // The accounting dimension stores the lot number text itself, so no lot join is
                 // needed here.
                 if (dicFields.ContainsKey("FLOTNO") || filter.FilterParameter.FilterString.Contains("FLOTNO"))
                 {
                     strDim.Append(",dime.FLOTNUMBER FLOTNO");
                 }
                 if (dicFields.ContainsKey("FSTOCKNAME") || filter.FilterParameter.FilterString.Contains("FSTOCKNAME"))
                {
                    strDim.Append(",isnull(STOCKL.FNAME,N' ') FSTOCKNAME");
                    strWhere.AppendFormat(" left join {0} STOCKL on dime.FSTOCKID = stockl.FSTOCKID and STOCKL.FLOCALEID= {1} ", "t_BD_Stock_L", Context.UserLocale.LCID);
                }
                if (dicFields.ContainsKey("FMTONO") || filter.FilterParameter.FilterString.Contains("FMTONO"))
                {
                    strDim.Append(",dime.FMTONO");
                }
                if (dicFields.ContainsKey("FBOMNO") || filter.FilterParameter.FilterString.Contains("FBOMNO"))
                {
                    strDim.Append(",isnull(bom.FNUMBER,N' ') FBOMNO");
                    strWhere.AppendFormat(" left join {0} bom on dime.FBOMID = bom.FID ", "t_eng_bom");
                }
                // This dimension table has no owner, stock organization or stock status, so these
                // columns are a single space. Any condition on them is tested against that blank
                // value.
                if (dicFields.ContainsKey("FOWNERNAME") || filter.FilterParameter.FilterString.Contains("FOWNERNAME"))
                {
                    strDim.Append(",N' '  FOWNERNAME");
                }
                if (dicFields.ContainsKey("FSTOCKORGNAME") || filter.FilterParameter.FilterString.Contains("FSTOCKORGNAME"))
                {
                    strDim.Append(",N' '  FSTOCKORGNAME");
                }
                if (dicFields.ContainsKey("FSTOCKSTATUSNAME") || filter.FilterParameter.FilterString.Contains("FSTOCKSTATUSNAME"))
                {
                    strDim.Append(",N' ' FSTOCKSTATUSNAME");
                }
                if (dicFields.ContainsKey("FACCTGRANGENUMBER") || filter.FilterParameter.FilterString.Contains("FACCTGRANGENUMBER"))
                {
                    strDim.Append(",isnull(rang.FNUMBER,N' ') FACCTGRANGENUMBER");
                    strWhere.AppendFormat(" inner join {0} rang on rang.FACCTGRANGEID = dime.FACCTGRANGEID ", "T_HS_ACCTGRANGE");
                }
                if (dicFields.ContainsKey("FACCTGRANGENAME") || filter.FilterParameter.FilterString.Contains("FACCTGRANGENAME"))
                {
                    strDim.Append(",isnull(rangL.FNAME,N' ') FACCTGRANGENAME");
                    strWhere.AppendFormat(" left join {0} rangL on dime.FACCTGRANGEID = rangL.FACCTGRANGEID and rangL.FLOCALEID={1} ", "T_HS_ACCTGRANGE_L", Context.UserLocale.LCID);
                }
            }
            // When a material range is set, strMater limits the auxiliary property and stock place
            // lookups below to materials in that range.
            DynamicObject materialObj = filter.FilterParameter.CustomFilter["MATERIALID"] as DynamicObject;
            DynamicObject endmaterialObj = filter.FilterParameter.CustomFilter["ENDMATERIALID"] as DynamicObject;
            StringBuilder strMater = new StringBuilder();
            if (materialObj != null || endmaterialObj != null)
            {
                strMater.AppendFormat(" select FMATERIALID from {0} where 1 = 1 ", "t_bd_Material");
                if (materialObj != null)
                {
                    strMater.AppendFormat(" and FNUMBER >= N'{0}'", Convert.ToString(materialObj["Number"]).Replace("'", "''"));
                }
                if (endmaterialObj != null)
                {
                    strMater.AppendFormat(" and FNUMBER <= N'{0}'", Convert.ToString(endmaterialObj["Number"]).Replace("'", "''"));
                }
            }
            // Item1 tells whether a prepared auxiliary property cache table exists, and Item2
            // names it. When it exists, it replaces the temp tables built below for property names
            // and split columns, but stock place names still come from assiPropTable.
            var assiCacheTable =AppServiceContext.GetService<IAuxPropCacheService>().GetAuxPropCacheTable(this.Context);
            //辅助属性 储位名称
            if (dicFields.ContainsKey("FASSIPROPNAME") || dicFields.ContainsKey("FSTOCKPLACENAME")
                || filter.FilterParameter.FilterString.Contains("FASSIPROPNAME") || filter.FilterParameter.FilterString.Contains("FSTOCKPLACENAME"))
            {
                StringBuilder strAssistPropertyTable = new StringBuilder();
                // The temp table is created at most once per run. InitPara clears assiPropTable,
                // and the name assigned here makes a later call reuse the table.
                // QueryTempTableData drops it at the end.
                if (string.IsNullOrWhiteSpace(assiPropTable))
                {
                    assiPropTable =CommonFunction.GetTempTableName(Context);
                    strAssistPropertyTable.AppendFormat(" create table {0}  ", assiPropTable);
                    strAssistPropertyTable.AppendFormat("( FASSIPROPID     INT           NOT NULL DEFAULT 0 ,", new object[0]);
                    strAssistPropertyTable.AppendFormat("  FASSIPROPNAME   NVARCHAR(510) NOT NULL DEFAULT ' ' ,", new object[0]);
                    strAssistPropertyTable.AppendFormat("  FSTOCKPLACEID   INT           NOT NULL DEFAULT 0 ,", new object[0]);
                    strAssistPropertyTable.AppendFormat("  FSTOCKPLACENAME NVARCHAR(510) NOT NULL DEFAULT ' ' )", new object[0]);
                    //创建辅助属性临时表
                    DBUtils.Execute(Context, strAssistPropertyTable.ToString());
                    strAssistPropertyTable.Clear();
                    // Without the cache, distinct nonzero property ids are inserted and indexed.
                    // GetAuxPropShowValueUseCache then fills FASSIPROPNAME for them.
                    if(!assiCacheTable.Item1)
                    {
                        if (dicFields.ContainsKey("FASSIPROPNAME") || filter.FilterParameter.FilterString.Contains("FASSIPROPNAME"))
                        {
                            strAssistPropertyTable.AppendFormat(" insert /*+append*/ into {0} (FASSIPROPID) ", assiPropTable);
                            strAssistPropertyTable.AppendFormat(" select distinct FAUXPROPID from {0} where FAUXPROPID<>0 ", dispalyDimType == 1 ? "T_HS_InivStockDimension" : "T_HS_StockDimension");
                            if (!string.IsNullOrWhiteSpace(strMater.ToString()))
                            {
                                strAssistPropertyTable.AppendFormat(" and {0} in ({1}) ", dispalyDimType == 1 ? "FMATERIALID" : "FMASTERID", strMater.ToString());
                            }
                            DBUtils.Execute(Context, strAssistPropertyTable.ToString());
                            strAssistPropertyTable.Clear();

                            //将数据插入到辅助属性临时表后创建索引
                            strAssistPropertyTable.AppendFormat(" create clustered index {0} ON {1} (FASSIPROPID) " , CommonFunction.GetTempTableIndexName(""), assiPropTable);
                            DBUtils.Execute(Context, strAssistPropertyTable.ToString());
                            strAssistPropertyTable.Clear();

                            FlexParameters flexParameter = new FlexParameters("", 1);
                            CommonFunction.GetAuxPropShowValueUseCache(Context, flexParameter, assiPropTable, "FASSIPROPID", "FASSIPROPNAME");
                        }
                    }

                    //将仓位名称插入到临时表中
                    if (dicFields.ContainsKey("FSTOCKPLACENAME") || filter.FilterParameter.FilterString.Contains("FSTOCKPLACENAME"))
                    {
                        // Stock place ids are added as separate rows with FASSIPROPID left at 0.
                        // GetFlexShowName then fills their names, so property and place rows share
                        // one table without colliding.
                        strAssistPropertyTable.AppendFormat(" insert /*+append*/ into {0} (FSTOCKPLACEID) ", assiPropTable);
                        strAssistPropertyTable.AppendFormat(" select distinct FSTOCKLOCID from {0} where FSTOCKLOCID<>0 ", dispalyDimType == 1 ? "T_HS_InivStockDimension" : "T_HS_StockDimension");                       
                        if (!string.IsNullOrWhiteSpace(strMater.ToString()))
                        {
                            strAssistPropertyTable.AppendFormat(" and {0} in ({1}) ", dispalyDimType == 1 ? "FMATERIALID" : "FMASTERID", strMater.ToString());
                        }
                        DBUtils.Execute(Context, strAssistPropertyTable.ToString());
                        strAssistPropertyTable.Clear();
                        strAssistPropertyTable.AppendFormat(" create index {0} ON {1} (FSTOCKPLACEID) ", CommonFunction.GetTempTableIndexName(""),assiPropTable);
                        DBUtils.Execute(Context, strAssistPropertyTable.ToString());
                        strAssistPropertyTable.Clear();
                        FlexParameters flexParameter = new FlexParameters("", 2);
                        CommonFunction.GetFlexShowName(Context, flexParameter, assiPropTable, "FSTOCKPLACEID", "FSTOCKPLACENAME");
                    }
                }
               
                if (dicFields.ContainsKey("FASSIPROPNAME") || filter.FilterParameter.FilterString.Contains("FASSIPROPNAME"))
                {
                    strDim.Append(",isnull(ASSIT.FASSIPROPNAME,N' ') FASSIPROPNAME");
                    // The extra condition on FAUXPROPID excludes dimensions without a property
                    // from the join, and isnull then gives them a blank name.
                    strWhere.AppendFormat(" left join {0} ASSIT on dime.FAUXPROPID = ASSIT.FASSIPROPID and dime.FAUXPROPID<>0 ", assiCacheTable.Item1 ? assiCacheTable.Item2 : assiPropTable);
                }
                if (dicFields.ContainsKey("FSTOCKPLACENAME") || filter.FilterParameter.FilterString.Contains("FSTOCKPLACENAME"))
                {
                    strDim.Append(",isnull(ASSIT1.FSTOCKPLACENAME,N' ') FSTOCKPLACENAME");
                    strWhere.AppendFormat(" left join {0} ASSIT1 on dime.FSTOCKLOCID = ASSIT1.FSTOCKPLACEID and dime.FSTOCKLOCID<>0 ", assiPropTable);

                }
            }

            // Filters on individual auxiliary property parts use field names that start with
            // $$FASSIPROPERTYID. They need a table split into one column per part.
            if (dicFields.Any(i => i.Key.StartsWith("$$FASSIPROPERTYID")) || filter.FilterParameter.FilterString.Contains("$$FASSIPROPERTYID"))
            {
                // The split table is built once from the distinct property ids in use, restricted
                // to the material range. It is skipped when the cache table is available.
                if (string.IsNullOrWhiteSpace(assiPropSpliteTable) && !assiCacheTable.Item1)
                {
                    string dimeTable = dispalyDimType == 1 ? "T_HS_InivStockDimension" : "T_HS_StockDimension";  
                    StringBuilder strAssistPropertyIds = new StringBuilder();
                    strAssistPropertyIds.AppendFormat("select distinct FAUXPROPID from {0} where FAUXPROPID <> 0 ", dimeTable);
                    if (!string.IsNullOrWhiteSpace(strMater.ToString()))
                    {
                        strAssistPropertyIds.AppendFormat(" and {0} in ({1}) ", dispalyDimType == 1 ? "FMATERIALID" : "FMASTERID", strMater.ToString());
                    }
                    List<long> auxpropIds = new List<long>();
                    DynamicObjectCollection assistPropertys = DBUtils.ExecuteDynamicObject(this.Context, strAssistPropertyIds.ToString());
                    if (!ListUtils.IsEmpty(assistPropertys))
                    {
                        auxpropIds = assistPropertys.Select(i => Convert.ToInt64(i["FAUXPROPID"])).ToList();
                    }
                    IBDFlexService ktgaldeRo = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(Context);
                    Dictionary<long, DynamicObject> cacheAuxData = new Dictionary<long, DynamicObject>();
                    assiPropSpliteTable = ktgaldeRo.CreateAuxPropData(Context, cacheAuxData, auxpropIds, "FASSIPROPID", 1);
                }
                if (!string.IsNullOrWhiteSpace(assiPropSpliteTable) || assiCacheTable.Item1)
                {
                    List<string> names = dicFields.Where(i => i.Key.StartsWith("$$FASSIPROPERTYID")).Select(k => k.Key.Replace("$$FASSIPROPERTYID", "FASSIPROPID")).ToList();
                    // The raw filter string is also scanned. Each occurrence runs up to the next
                    // space or comma, whichever comes first. For example, in "$$FASSIPROPERTYID_A
                    // = 1" the token "$$FASSIPROPERTYID_A" becomes the column "FASSIPROPID_A". An
                    // occurrence with no later space or comma ends the scan.
                    int index = filter.FilterParameter.FilterString.IndexOf("$$FASSIPROPERTYID");
                    while (index > -1)
                    {
                        int spaceIndex = filter.FilterParameter.FilterString.IndexOf(" ", index);
                        int comaIndex = filter.FilterParameter.FilterString.IndexOf(",", index);
                        if (comaIndex < spaceIndex && comaIndex > -1)
                        {
                            spaceIndex = comaIndex;
                        }
                        if (spaceIndex > -1)
                        {
                            string userName = filter.FilterParameter.FilterString.Substring(index, spaceIndex - index);
                            names.Add(userName.Replace("$$FASSIPROPERTYID", "FASSIPROPID"));
                            index = filter.FilterParameter.FilterString.IndexOf("$$FASSIPROPERTYID", spaceIndex);
                            continue;
                        }
                        break;
                    }
                    // Distinct removes names found both in the filter rows and in the string scan,
                    // so each column is selected once.
                    names = names.Distinct().ToList();
                    StringBuilder sbAssist = new StringBuilder();
                    foreach (string fieldName in names)
                    {
                        sbAssist.AppendFormat(",isnull(ASSITS.{0},N' ') {0} ", fieldName);
                    }
                    strDim.Append(sbAssist.ToString());
                    strWhere.AppendFormat("  LEFT JOIN {0} ASSITS ON ASSITS.FASSIPROPID = dime.FAUXPROPID ", assiCacheTable.Item1 ? assiCacheTable.Item2: assiPropSpliteTable);
                    // The condition text is rewritten to the renamed columns. When this block does
                    // not run, filterString keeps the original text.
                    filterString = filter.FilterParameter.FilterString.Replace("$$FASSIPROPERTYID", "FASSIPROPID");
                }
            }

            if (strDim.Length == 0)
            {
                return string.Empty;
            }
            // The result is shaped like " and exists (select 1 from (select dime.FENTRYID
            // FDIMEENTRYID,... from ... ) EXT where <filter> and EXT.FDIMEENTRYID =
            // HSDIM.FENTRYID)". It refers to the outer query's HSDIM or STOCKDIM alias, which
            // every caller's FROM clause defines.
            return string.Format(" and exists (select 1 from ({0}) EXT where {1} and EXT.FDIMEENTRYID = {2}) ", strDim.ToString() + strWhere.ToString(), filterString,enTryDimCol);
        }

        /// <summary>
        /// 更新期初数量
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string UpdateInitQty(string tableName)
        {
            // Sums opening-balance quantities per dimension entry and accounting id and writes
            // them into matching rows. Rows without an opening balance keep a null FINITQTY until
            // ClearNoInNoOut sets it to 0.
            StringBuilder strsb = new StringBuilder();
            strsb.AppendFormat(" merge {1} into {0} T using ( ", tableName, string.Format(cardinarySql, "T", tempDataCount));
            strsb.AppendFormat("  select T1.{0} FDIMEENTRYID,Sum(T1.FQty) FINITQTY,T1.FID ", dimeEntryIdField);
            // With stock dimensions, the accounting dimension entry is also written into
            // FACCTGDIMID, which the insert left at 0. max picks one value per group.
            // UpdateValuationMethod later joins on this column.
            if (dispalyDimType == 1)
            {
                strsb.AppendFormat(",max(T1.FACCTGDIMEENTRYID)FACCTGDIMEENTRYID ", dimeEntryIdField);
            }
            strsb.AppendFormat("  from {0} T1 ", base.GetTable("T_HS_InivBalance", false));
            strsb.AppendFormat(" where T1.FENDINITKEY='0' ");
            if (isDisplayPeriod)
            {
                strsb.AppendFormat(" and T1.FID in ({0}) ", string.Join(",", AcctgIds));

            }
            else
            {
                strsb.AppendFormat(" and T1.FID = {0} " , AcctgIds[0]);
            }
            strsb.AppendFormat(tempDimeFilter, "T1");
            strsb.AppendFormat(" group by T1.{0},T1.FID) RET ", dimeEntryIdField);
            strsb.AppendFormat(" on (T.FDIMID = RET.FDIMEENTRYID and T.FACCTGID = RET.FID)", new object[0]);
            strsb.AppendFormat(" when matched then update set T.FINITQTY = RET.FINITQTY ", new object[0]);
            if (dispalyDimType == 1)
            {
                strsb.AppendFormat(",T.FACCTGDIMID = RET.FACCTGDIMEENTRYID ", dimeEntryIdField);
            }
            return strsb.ToString();
        }
        /// <summary>
        /// 更新期初单价,金额
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string UpdateInitPriceAmount(string tableName)
        {
            StringBuilder strsb = new StringBuilder();
            strsb.AppendFormat(" merge {1} into {0} t using ( ", tableName,string.Format(cardinarySql, "T", tempDataCount));
            // Expense amounts are grouped per expense number, using the same Isnull blank as the
            // insert so rows without an expense still match on FEXPENSEID.
            if (chxExpense)
            {
                strsb.AppendFormat(" select T1.{0} FDIMEENTRYID,isnull(exp.FNUMBER,N' ') as FEXPENSEID,", dimeEntryIdField);
                strsb.AppendFormat(" to_decimal(Sum(T2.FEXPENSESAMOUNT),28,10) FINITAMOUNT,T1.FID ", new object[0]);
                strsb.AppendFormat(" from {0} T1 ", GetTable("T_HS_InivBalance", false));
                strsb.AppendFormat(" left join {0} t2 on t1.FEntryId=t2.FEntryId ", GetTable("T_HS_InivBalanceExp", false));
                strsb.AppendFormat(" left join {0} exp on t2.FExpensesItemId = exp.FEXPID  ","T_BD_EXPENSE");
                strsb.AppendFormat(" where T1.FENDINITKEY  = '0' ", new object[0]);
                if (isDisplayPeriod)
                {
                    strsb.AppendFormat(" and T1.FID in ({0}) ", string.Join(",", AcctgIds));
                }
                else
                {
                    strsb.AppendFormat(" and T1.FID = {0} ", AcctgIds[0]);
                }
                strsb.AppendFormat(tempDimeFilter, "T1");
                strsb.AppendFormat(" group by T1.{0},T1.FID,EXP.FNUMBER) RET ", dimeEntryIdField);
                strsb.AppendFormat(" on (T.FDIMID = RET.FDIMEENTRYID and T.FACCTGID = RET.FID and t.FEXPENSEID =RET.FEXPENSEID) ", new object[0]);
            }
            else
            {
                strsb.AppendFormat(" select T1.{0} FDIMEENTRYID,to_decimal(Sum(t1.FAMOUNT),28,10) FINITAMOUNT,T1.FID ", dimeEntryIdField);
                strsb.AppendFormat(" from {0} T1 ",GetTable("T_HS_InivBalance", false));
                strsb.AppendFormat(" where T1.FENDINITKEY  = '0' ", new object[0]);
                if (isDisplayPeriod)
                {
                    strsb.AppendFormat(" and T1.FID in ({0}) ", string.Join(",", AcctgIds));
                }
                else
                {
                    strsb.AppendFormat(" and T1.FID = {0} ", AcctgIds[0]);
                }
                strsb.AppendFormat(tempDimeFilter, "T1");
                strsb.AppendFormat(" group by T1.{0},T1.FID) RET ", dimeEntryIdField);
                strsb.AppendFormat(" on (T.FDIMID = RET.FDIMEENTRYID and T.FACCTGID = RET.FID ) ", new object[0]);
            }
            strsb.AppendFormat("when matched then update set ", new object[0]);
            // The price divides the summed amount by the quantity from UpdateInitQty. For example,
            // 250 over 20 gives 12.5, and a zero quantity gives 0. With expenses, each expense row
            // is divided by the dimension's full quantity.
            strsb.AppendFormat(" T.FINITPRICE = case T.FINITQTY when  0 then 0 else Round(RET.FINITAMOUNT / T.FINITQTY, 10) end,T.FINITAMOUNT = RET.FINITAMOUNT ", new object[0]);
            return strsb.ToString();
        }
        /// <summary>
        /// 更新收发数量的SQL
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        protected virtual string UpdateReceiveSendQty(string tableName)
        {
            // FINOUTINDEX '1' counts as receipt and '0' as issue. Without period display, all
            // chosen periods are summed per dimension and matched on FDIMID alone. With period
            // display, the sums are also grouped and matched per accounting id.
            StringBuilder strsb = new StringBuilder();
            strsb.AppendFormat(" merge {1} into {0} T ", tableName, string.Format(cardinarySql, "T", tempDataCount));
            strsb.AppendFormat(" using (select T1.{0} FDIMEENTRYID {1},", dimeEntryIdField, isDisplayPeriod ? ",T1.FACCTGID" : string.Empty);
            strsb.AppendFormat(" Sum(case when T1.FINOUTINDEX = '1' then T1.FQTY else 0 end) as FRECEIVEQTY,", new object[0]);
            strsb.AppendFormat(" Sum(case when T1.FINOUTINDEX = '0' then T1.FQTY else 0 end) as FSENDQTY  ", new object[0]);
            if (dispalyDimType == 1)
            {
                strsb.AppendFormat(",max(T1.FACCTGDIMEENTRYID)FACCTGDIMEENTRYID ", dimeEntryIdField);
            }
            strsb.AppendFormat(" from {0} T1 ", GetTable("T_HS_OutInStockSeq", null));
            strsb.AppendFormat(" where T1.FACCTGID in ({0}) ", string.Join(",", AcctgIds));
            strsb.AppendFormat(tempDimeFilter, "T1");
            // GetNoStatistical adds the same exclusions used when the base rows were selected, so
            // quantities and rows agree.
            strsb.AppendFormat(GetNoStatistical("T1"), new object[0]);
            strsb.AppendFormat(" group by T1.{0}{1}) RET ", dimeEntryIdField, isDisplayPeriod ? ",T1.FACCTGID" : string.Empty);
            strsb.AppendFormat(" on (T.FDIMID = RET.FDIMEENTRYID {0}) ", isDisplayPeriod ? " and T.FACCTGID = RET.FACCTGID " : string.Empty);
            strsb.AppendFormat(" when matched then update set T.FRECEIVEQTY = RET.FRECEIVEQTY, T.FSENDQTY = RET.FSENDQTY ", new object[0]);
            if (dispalyDimType == 1)
            {
                strsb.AppendFormat(",T.FACCTGDIMID = RET.FACCTGDIMEENTRYID ", dimeEntryIdField);
            }
            return strsb.ToString();
        }

        /// <summary>
        /// 更新收发单价,金额的SQL
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        protected virtual string UpdateReceiveSendPriceAmount(string tableName)
        {
            // Sequence rows with FINOUTINDEX '1' add to receipts unless FINDEXENTRYID is 32. Such
            // a row goes to issues with its sign reversed, so an amount of 40 lowers FSENDAMOUNT
            // by 40. Rows with '0' add to issues. Adjustment amounts are unioned in and summed
            // with them.
            StringBuilder strsb = new StringBuilder();
            strsb.AppendFormat(" merge {1} into {0} T using ( ", tableName, string.Format(cardinarySql, "T", tempDataCount));
            if (chxExpense)
            {
                strsb.AppendFormat(" select to_decimal(sum(rt2.FRECEIVEAMOUNT),28,10) as FRECEIVEAMOUNT,to_decimal(sum(rt2.FSENDAMOUNT),28,10) as FSENDAMOUNT,rt2.FDIMEENTRYID {0},FEXPENSEID ", isDisplayPeriod ? ",rt2.FACCTGID" : string.Empty);
                strsb.AppendFormat(" from ( select T1.FACCTGID,t1.{0} FDIMEENTRYID,isnull(exp.FNUMBER,N' ') FEXPENSEID,", dimeEntryIdField);
                strsb.AppendFormat("  case when t1.FInOutIndex='1' and t1.FINDEXENTRYID <> 32 then t2.FAcctgAmount else 0 end  as FRECEIVEAMOUNT,", new object[0]);
                strsb.AppendFormat("  case when t1.FInOutIndex='0' then t2.FAcctgAmount when t1.FINDEXENTRYID = 32 then 0-t2.FAcctgAmount else 0 end as FSENDAMOUNT ", new object[0]);
                strsb.AppendFormat("  from {0} t1", GetTable("T_HS_OutInStockSeq",null));
                strsb.AppendFormat("  left join {0} t2 on t1.FEntryId =t2.FSeqEntryId ", GetTable("T_HS_Expenses", null));
                strsb.AppendFormat("  left join {0} exp on t2.FExpensesItemId = exp.FEXPID  ", "T_BD_EXPENSE");
                strsb.AppendFormat(" where T1.FACCTGID in ({0}) ", string.Join(",", AcctgIds));
                strsb.AppendFormat(tempDimeFilter, "T1");
                strsb.AppendFormat(GetNoStatistical("T1"), new object[0]);
                // The unioned subquery must list the same columns in the same order: accounting
                // id, dimension entry, the optional expense number, then receipt and issue
                // amounts.
                strsb.AppendFormat(" union all {0} ) rt2 ", this.GetAdjustDataByPeriod());
                strsb.AppendFormat(" group by FDIMEENTRYID {0},FEXPENSEID) ret ", isDisplayPeriod ? ",FACCTGID" : string.Empty);
                strsb.AppendFormat(" on (T.FDIMID = RET.FDIMEENTRYID {0} and t.FEXPENSEID =ret.FEXPENSEID ) ", isDisplayPeriod ? " and T.FACCTGID = RET.FACCTGID " : string.Empty);
            }
            else
            {
                strsb.AppendFormat(" select to_decimal(sum(rt2.FRECEIVEAMOUNT),28,10) as FRECEIVEAMOUNT,to_decimal(sum(rt2.FSENDAMOUNT),28,10) as FSENDAMOUNT,rt2.FDIMEENTRYID {0} ", isDisplayPeriod ? ",rt2.FACCTGID" : string.Empty);
                strsb.AppendFormat(" from ( select T1.FACCTGID,t1.{0} FDIMEENTRYID,", dimeEntryIdField);
                strsb.AppendFormat(" case when t1.FInOutIndex='1' and t1.FINDEXENTRYID <> 32 then t1.FAcctgAmount else 0 end  as FRECEIVEAMOUNT,", new object[0]);
                strsb.AppendFormat(" case when t1.FInOutIndex='0' then t1.FAcctgAmount when t1.FINDEXENTRYID = 32 then 0-t1.FAcctgAmount else 0 end as FSENDAMOUNT ", new object[0]);
                strsb.AppendFormat(" from {0} T1 ", GetTable("T_HS_OutInStockSeq", null));
                strsb.AppendFormat(" where T1.FACCTGID in ({0}) ", string.Join(",", AcctgIds));
                strsb.AppendFormat(tempDimeFilter, "T1");
                strsb.AppendFormat(GetNoStatistical("T1"), new object[0]);
                strsb.AppendFormat(" union all {0} ) rt2 ", this.GetAdjustDataByPeriod());
                strsb.AppendFormat(" group by FDIMEENTRYID {0}) ret ", isDisplayPeriod ? ",FACCTGID" : string.Empty);
                strsb.AppendFormat(" on (T.FDIMID = RET.FDIMEENTRYID {0})", isDisplayPeriod ? " and T.FACCTGID = RET.FACCTGID " : string.Empty);
            }
            // Adjustments change amounts but not quantities, so the price can move with no
            // quantity change. For example, receipts of 10 units at 100 plus an adjustment of 20
            // give a price of 12. A zero quantity gives price 0.
            strsb.AppendFormat(" when matched then update set ", new object[0]);
            strsb.AppendFormat("  t.FRECEIVEPRICE=case t.FRECEIVEQTY when 0 then 0 else round(ret.FRECEIVEAMOUNT/t.FRECEIVEQTY,10) end, ", new object[0]);
            strsb.AppendFormat("  t.FSENDPRICE=case t.FSENDQTY when 0 then 0 else round(ret.FSENDAMOUNT/t.FSENDQTY,10) end, ", new object[0]);
            strsb.AppendFormat("  t.FRECEIVEAMOUNT =ret.FRECEIVEAMOUNT,t.FSENDAMOUNT=ret.FSENDAMOUNT ", new object[0]);
            return strsb.ToString();
        }

        /// <summary>
        /// 计算期末数量、金额、单价
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        protected string UpdateEndData(string tableName)
        {
            // Closing = opening + receipts − issues, with nulls treated as 0. For example, 10 + 5
            // − 3 = 12 units and 100 + 60 − 30 = 130 give a price of 130 / 12 rounded to 10
            // places. It runs over every row before any subtotal or total rows are inserted.
            StringBuilder strsb = new StringBuilder();
            strsb.AppendFormat(" update {0} set ", tableName);
            strsb.Append(" FENDQTY = isnull(FINITQTY,0)+ isnull(FRECEIVEQTY,0)-isnull(FSENDQTY,0),");
            strsb.Append(" FENDAMOUNT = isnull(FINITAMOUNT,0)+isnull(FRECEIVEAMOUNT,0)-isnull(FSENDAMOUNT,0),");
            strsb.Append(" FENDPRICE = case when isnull(FINITQTY,0)+ isnull(FRECEIVEQTY,0)-isnull(FSENDQTY,0) =0 then 0 ");
            strsb.Append(" else round(to_decimal(isnull(FINITAMOUNT,0)+isnull(FRECEIVEAMOUNT,0)-isnull(FSENDAMOUNT,0),28,10)/ ");
            strsb.Append(" (isnull(FINITQTY,0)+ isnull(FRECEIVEQTY,0)-isnull(FSENDQTY,0)),10) end ");
            return strsb.ToString();
        }
        /// <summary>
        /// 更新核算期末数量、金额
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string UpdateDBEndQtyAmount(string tableName)
        {
            // Reads closing balances (FENDINITKEY '1') per dimension and accounting id, then adds
            // adjustment bills of business type '0' with their amounts negated. This gives the
            // accounting-side closing figures that UpdateDiffData compares with the computed ones.
            StringBuilder strSb = new StringBuilder();
            strSb.AppendFormat(" merge {1} into {0} T using ( ", tableName, string.Format(cardinarySql, "T", tempDataCount));
            
            if (chxExpense)
            {
                strSb.AppendFormat("  select FDIMEENTRYID,FEXPENSEID,Sum(FQty) FEndQTY, Sum(FEXPENSESAMOUNT) FENDAMOUNT,FACCTGID from ", new object[0]);
                strSb.AppendFormat(" ( select T1.FDIMEENTRYID,isnull(exp.FNUMBER,N' ') as FEXPENSEID,T1.FQty,T2.FEXPENSESAMOUNT,T1.FID FACCTGID ", new object[0]);
                // With expenses, accounting dimensions read the T_HS_Balance tables and stock
                // dimensions read the T_HS_InivBalance tables. Without expenses, the
                // T_HS_InivBalance table is always used.
                if (dispalyDimType == 0)
                {
                    strSb.AppendFormat(" from {0} T1", GetTable("T_HS_Balance", true));
                    strSb.AppendFormat(" left join {0} t2 on t1.FEntryId=t2.FEntryId ", GetTable("T_HS_BalanceExp", true));
                }
                else
                {
                    strSb.AppendFormat(" from {0} T1 ", GetTable("T_HS_InivBalance", true));
                    strSb.AppendFormat(" left join {0} t2 on t1.FEntryId=t2.FEntryId ", GetTable("T_HS_InivBalanceExp", true));
                }
                strSb.AppendFormat(" left join {0} exp on t2.FExpensesItemId = exp.FEXPID  ", "T_BD_EXPENSE");
                strSb.AppendFormat(" where T1.FENDINITKEY  = '1' ", new object[0]);
                strSb.AppendFormat(" and T1.FID in ({0}) ", string.Join(",", AcctgIds));
                strSb.AppendFormat(" and T1.FDIMEENTRYID in (select {1} distinct FDIMID from {0} TDIME)",tableName, string.Format(cardinarySql, "TDIME", tempDataCount));
                strSb.AppendFormat(" union all ", new object[0]);
                strSb.AppendFormat(" select T1.{0} FDIMEENTRYID,isnull(BDEXP.FNUMBER,0) FEXPENSESITEMID,0,-1*EXP.FEXPENSEAMOUNT,T0.FACCTGID ", dimeEntryIdField);
                strSb.AppendFormat(" from {0} T0 ", "T_HS_AdjustmentBill");
                strSb.AppendFormat(" inner join {0} T1 on T1.FID = T0.FID ", "T_HS_AdjustmentBillEntry");
                strSb.AppendFormat(" left  join {0} EXP on T1.FENTRYID = EXP.FENTRYID ", "T_HS_ADJUSTEXPENSEENTRY");
                strSb.AppendFormat(" left  join {0} BDEXP on EXP.FEXPENSEID = BDEXP.FEXPID ", "T_BD_EXPENSE");
                strSb.AppendFormat(" where T0.FACCTGID in ({0})  and T0.FBUSINESSTYPE = '{1}' ", string.Join(",", AcctgIds), "0");
                strSb.AppendFormat(tempDimeFilter, "T1");
                strSb.AppendFormat(" and T0.FDOCUMENTSTATUS = '{0}' and T0.FFORBIDSTATUS = '{1}') TM ", IxbeNo.FIN.Core.DocumentStatus.C, IxbeNo.FIN.Core.ForbidStatus.A);
                strSb.AppendFormat(" group by TM.FDIMEENTRYID,TM.FACCTGID,TM.FEXPENSEID) RET  ", new object[0]);
                strSb.AppendFormat(" on (T.FDIMID = RET.FDimeEntryId and T.FACCTGID = RET.FACCTGID and t.FEXPENSEID =RET.FEXPENSEID) ", new object[0]);
            }
            else
            {
                strSb.AppendFormat(" select FDIMEENTRYID,Sum(FQty) FEndQTY, Sum(FAmount) FENDAMOUNT,FACCTGID from ", new object[0]);
                strSb.AppendFormat(" (select T1.{0} FDIMEENTRYID,T1.FQty,T1.FAmount,T1.FID FACCTGID ", dimeEntryIdField);
                strSb.AppendFormat("  from {0} T1 ", GetTable("T_HS_InivBalance", true));
                strSb.AppendFormat("  where T1.FENDINITKEY='1'", new object[0]);
                strSb.AppendFormat(" and T1.FID in ({0}) ", string.Join(",", AcctgIds));
                strSb.AppendFormat(tempDimeFilter, "T1");
                strSb.AppendFormat(" union all ", new object[0]);
                strSb.AppendFormat(" select T1.{0},0,-1*T1.FADJUSTMENTAMOUNT,T0.FACCTGID ", dimeEntryIdField);
                strSb.AppendFormat(" from {0} T0 ", "T_HS_AdjustmentBill");
                strSb.AppendFormat(" inner join {0} T1 on T1.FID = T0.FID ", "T_HS_AdjustmentBillEntry");
                strSb.AppendFormat(" where T0.FACCTGID in ({0}) and T0.FBUSINESSTYPE = '{1}' ", string.Join(",", AcctgIds), "0");
                strSb.AppendFormat(tempDimeFilter, "T1");
                strSb.AppendFormat(" and T0.FDOCUMENTSTATUS = '{0}' and T0.FFORBIDSTATUS = '{1}') TM ", IxbeNo.FIN.Core.DocumentStatus.C, IxbeNo.FIN.Core.ForbidStatus.A);
                strSb.AppendFormat(" group by TM.FDIMEENTRYID,TM.FACCTGID) RET ", new object[0]);
                strSb.AppendFormat(" on (T.FDIMID = RET.FDIMEENTRYID and T.FACCTGID = RET.FACCTGID)", new object[0]);
            }
            // Only rows matched by dimension and accounting id, and by expense when shown, receive
            // values. The others keep null accounting-side figures.
            strSb.AppendFormat(" when matched then update set T.FDBEndQTY = RET.FEndQTY,T.FDBEndAmount = RET.FEndAmount ", new object[0]);
            return strSb.ToString();
        }
        /// <summary>
        /// 生成期末差异数据
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string UpdateDiffData(string tableName)
        {
            // Difference = computed closing − accounting closing, with nulls treated as 0. For
            // example, FENDQTY 12 and FDBENDQTY 10 give 2. With expenses only the amount
            // difference is written, and FDIFFENDQTY stays null.
            string strDiffData = string.Empty;
            if (this.chxExpense)
            {
                strDiffData = string.Format(" update {0} set FDIFFENDAMOUNT = isnull(FENDAMOUNT,0)-isnull(FDBENDAMOUNT,0) ", tableName);

            }
            else
            {
                strDiffData = string.Format(" update {0} set FDIFFEndQTY = isnull(FENDQTY,0) - isnull(FDBENDQTY,0),FDIFFENDAMOUNT = isnull(FENDAMOUNT,0)-isnull(FDBENDAMOUNT,0) ", tableName);
            }
            return strDiffData;
        }

        /// <summary>
        /// 判断是否有期末结存差异
        /// </summary>
        /// <returns></returns>
        protected virtual bool JudgeHaveDiffData(string tableName)
        {
            // Runs only when the earlier check allowed difference columns. Any row with a nonzero
            // quantity or amount difference returns true, and no row gives the default false.
            if (this.HaveDiffEndData)
            {
                string strHaveDiffSql = string.Format(" select 1 from {0} where isnull(FDIFFENDQTY,0)<>0 or isnull(FDIFFENDAMOUNT,0)<>0 ", tableName);
                return DBUtils.ExecuteScalar<bool>(this.Context, strHaveDiffSql.ToString(), false, new SqlParam[0]);
            }
            return false;
        }


        /// <summary>
        /// 获取调整单按期间发生的数据
        /// </summary>
        /// <returns></returns>
        protected virtual string GetAdjustDataByPeriod()
        {
            // Column order must match the sequence subquery it is unioned with in
            // UpdateReceiveSendPriceAmount: accounting id, dimension entry, the optional expense
            // number, then receipt and issue amounts. FINOUTINDEX '1' on the bill puts the amount
            // into receipts, and any other value puts it into issues.
            StringBuilder strSb = new StringBuilder();
            //是否显示费用项目，所以需要根据是否存在费用项目来确定SQL
            strSb.AppendFormat(" select T0.FACCTGID,ADJENTRY.{0} FDIMEENTRYID,", dimeEntryIdField);
            if (this.chxExpense)
            {
                strSb.AppendFormat(" Isnull(BDEXP.FNUMBER, N' ') as FEXPENSEID, ", new object[0]);
                strSb.AppendFormat(" case when T0.FINOUTINDEX = '1' then EXP.FEXPENSEAMOUNT  else 0  end as FRECEIVEAMOUNT,", new object[0]);
                strSb.AppendFormat(" case when T0.FINOUTINDEX = '1' then 0 else EXP.FEXPENSEAMOUNT end as FSENDAMOUNT ", new object[0]);
                strSb.AppendFormat(" from {0} T0 ", "T_HS_AdjustmentBill");
                strSb.AppendFormat(" inner join {0} ADJENTRY on T0.FID = ADJENTRY.FID ", "T_HS_AdjustmentBillEntry");
                strSb.AppendFormat(" left join {0} EXP on ADJENTRY.FENTRYID = EXP.FENTRYID ", "T_HS_ADJUSTEXPENSEENTRY");
                strSb.AppendFormat(" left join {0} BDEXP on EXP.FEXPENSEID = BDEXP.FEXPID ", "T_BD_EXPENSE");
            }
            else
            {
                strSb.AppendFormat(" case when T0.FINOUTINDEX = '1' then ADJENTRY.FADJUSTMENTAMOUNT else 0 end as FRECEIVEAMOUNT,", new object[0]);
                strSb.AppendFormat(" case when T0.FINOUTINDEX = '1' then 0  else ADJENTRY.FADJUSTMENTAMOUNT end as FSENDAMOUNT ", new object[0]);
                strSb.AppendFormat(" from {0} T0 ", "T_HS_AdjustmentBill");
                strSb.AppendFormat(" inner join {0} ADJENTRY on T0.FID = ADJENTRY.FID ", "T_HS_AdjustmentBillEntry");
            }
            strSb.AppendFormat(" where T0.FACCTGID in ({0}) ", string.Join(",", AcctgIds));
            strSb.AppendFormat(" and (T0.FBUSINESSTYPE = '{0}' or T0.FISACCTGGENERATE = '1')", "0");
            strSb.AppendFormat(" and T0.FDOCUMENTSTATUS = '{0}' and T0.FFORBIDSTATUS = '{1}' ", IxbeNo.FIN.Core.DocumentStatus.C, IxbeNo.FIN.Core.ForbidStatus.A);
            // The alias passed is ADJENTRY, because the dimension key lives on the bill entry
            // rather than on the bill header.
            strSb.AppendFormat(tempDimeFilter, "ADJENTRY");
            return strSb.ToString();
        }
        #region 汇总  
        /// <summary>
        /// 获取费用汇总的SQL
        /// </summary>
        /// <param name="retTableName"></param>
        /// <returns></returns>
        protected virtual List<SqlObject> GetExpenSumDataSQL(string retTableName)
        {
            // The order is fixed. UpdateExpenSumData reads quantities from the FISTOTAL = 0 rows,
            // so CleanExpQtyPrice, which zeroes them, must come after it. Without expenses the
            // list is empty.
            List<SqlObject> sqlObj = new List<SqlObject>();
            if (!this.chxExpense)
            {
                return sqlObj;
            }
            sqlObj.Add(new SqlObject(this.InsertExpenSumData(retTableName), new List<SqlParam>()));
            //更新合计行数量单价金额数据
            sqlObj.Add(new SqlObject(this.UpdateExpenSumData(retTableName), new List<SqlParam>()));
            //清除费用小计行数据
            sqlObj.Add(new SqlObject(this.CleanExpQtyPrice(retTableName), new List<SqlParam>()));
            return sqlObj;
        }
        /// <summary>
        /// 按费用维度插入合计行数据
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        protected string InsertExpenSumData(string tableName)
        {
            // Inserts one FISTOTAL = 1 row per set of identical dimension fields, with a blank
            // expense id and the localized subtotal text as expense name. Only the four amounts
            // are summed, and quantities and prices are left for UpdateExpenSumData.
            StringBuilder strSb = new StringBuilder();
            strSb.AppendFormat(" insert /*+append*/ into {0} ", tableName);
            strSb.Append(" (FDIMID,FACCTGDIMID,FACCTGSYSTEMID, FACCTGORGID,FACCTPOLICYID,FYEAR,FPERIOD,FACCTGID,FMATERIALBASEID,FMATERIALID,FMATERIALNAME,FMODEL,FLOTNO,");
            strSb.Append("  FASSIPROPERTYID,FMATERPROPERTY,FMATERTYPE,FBOMNO,FPLANNO,FSEQUENCENO,FPROJECTNO,FOWNERID,FSTOCKORGID, ");
            strSb.Append("  FSTOCKID,FSTOCKPLACEID,FACCTGRANGEID,FEXPENSEID , FEXPENSENAME,");
            strSb.Append("  FUnitID,FSTOCKSTATUSID,FINITAMOUNT,FRECEIVEAMOUNT,FSENDAMOUNT,FENDAMOUNT,FISTOTAL)");
            strSb.Append(" SELECT ");
            strSb.Append("  FDIMID,FACCTGDIMID,FACCTGSYSTEMID, FACCTGORGID,FACCTPOLICYID,FYEAR,FPERIOD,FACCTGID,FMATERIALBASEID,FMATERIALID,FMATERIALNAME,FMODEL, FLOTNO,");
            strSb.Append("  FASSIPROPERTYID,FMATERPROPERTY,FMATERTYPE,FBOMNO,FPLANNO,FSEQUENCENO,FPROJECTNO ,FOWNERID,FSTOCKORGID, ");
            strSb.AppendFormat("  FSTOCKID,FSTOCKPLACEID,FACCTGRANGEID,N'' as FEXPENSEID,N'{0}' as FEXPENSENAME,", strSubTotal);
            strSb.Append("  FUnitID,FSTOCKSTATUSID,sum(FINITAMOUNT) as FINITAMOUNT,sum(FRECEIVEAMOUNT) as FRECEIVEAMOUNT, ");
            strSb.Append("  sum(FSENDAMOUNT) as FSENDAMOUNT,sum(FENDAMOUNT) as FENDAMOUNT,1 as FISTOTAL");
            strSb.AppendFormat(" FROM {0} where FISTOTAL=0 ", tableName);
            strSb.Append(" GROUP BY ");
            strSb.Append(" FDIMID,FACCTGDIMID,FACCTGSYSTEMID, FACCTGORGID,FACCTPOLICYID,FYEAR,FPERIOD,FACCTGID,FMATERIALBASEID,FMATERIALID,FMATERIALNAME,");
            strSb.Append(" FMODEL, FLOTNO, FASSIPROPERTYID,FMATERPROPERTY,FMATERTYPE,FBOMNO,FPLANNO,FSEQUENCENO,FPROJECTNO, ");
            strSb.Append(" FOWNERID,FSTOCKORGID, FSTOCKID,FSTOCKPLACEID,FACCTGRANGEID,FUnitID,FSTOCKSTATUSID");
            return strSb.ToString();
        }

        /// <summary>
        /// 更新合计数据
        /// </summary>
        /// <param name="tableName">临时表名称</param>
        /// <returns></returns>
        protected string UpdateExpenSumData(string tableName)
        {
            // Quantity merges match on dimension and accounting id only, so every expense row of a
            // dimension carries the same quantities. select distinct therefore gives one source
            // row: three expense rows each with FINITQTY 10 yield one row of 10. Subtotal prices
            // are the summed amount over that quantity.
            StringBuilder strSb = new StringBuilder();
            strSb.AppendFormat(" merge {1} into {0} T using ( ", tableName, string.Format(cardinarySql, "T", tempDataCount));
            strSb.AppendFormat("  select distinct FACCTGID,FDIMID,FINITQTY,FRECEIVEQTY,FSENDQTY,FENDQTY from {0} where FISTOTAL=0) RET ", tableName);
            strSb.AppendFormat("  on (T.FDIMID=RET.FDIMID and T.FACCTGID=RET.FACCTGID) ", new object[0]);
            strSb.AppendFormat(" WHEN MATCHED THEN UPDATE SET T.FINITQTY=RET.FINITQTY,T.FINITPRICE=case when isnull(RET.FINITQTY,0)=0 then 0  ", new object[0]);
            strSb.AppendFormat("  else round(isnull(T.FINITAMOUNT,0)/RET.FINITQTY,10) end ,T.FRECEIVEQTY=RET.FRECEIVEQTY, ", new object[0]);
            strSb.AppendFormat("  T.FRECEIVEPRICE=case when isnull(RET.FRECEIVEQTY,0)=0 then 0 else round(isnull(T.FRECEIVEAMOUNT,0)/RET.FRECEIVEQTY,10) end,", new object[0]);
            strSb.AppendFormat("  T.FSENDQTY=RET.FSENDQTY,T.FSENDPRICE=case when isnull(RET.FSENDQTY,0)=0 then 0 else round(isnull(T.FSENDAMOUNT,0)/RET.FSENDQTY,10) end, ", new object[0]);
            strSb.AppendFormat("  T.FENDQTY=RET.FENDQTY,T.FENDPRICE=case when isnull(RET.FENDQTY,0)=0 then 0 else round(isnull(T.FENDAMOUNT,0)/RET.FENDQTY,10) end ", new object[0]);
            strSb.AppendFormat(" where T.FISTOTAL=1 ", new object[0]);
            return strSb.ToString();
        }
        /// <summary>
        /// 清除费用小计行数据
        /// </summary>
        /// <param name="tableName">临时表名称</param>
        /// <returns></returns>
        protected string CleanExpQtyPrice(string tableName)
        {
            // With expenses, detail rows keep only their amounts once the subtotal holds the
            // quantities. Summing quantities over the expense rows would otherwise count them once
            // per expense item.
            return string.Format("update {0} set FINITQTY=0,FINITPRICE=0,FRECEIVEQTY=0,FRECEIVEPRICE=0,\r\n                                   FSENDQTY=0, FSENDPRICE=0,FENDQTY=0,FENDPRICE=0 where FISTOTAL = 0 ", tableName);
        }

        /// <summary>
        /// 添加按组合显示字段的合计小计
        /// </summary>
        /// <param name="tableName">插入的临时表物理名称</param>
        protected string InsertSumDataByField(string tableName)
        {
            // Adds one FISTOTAL = 3 row per groupField value, and per year and period when periods
            // are shown. FDIMID is set to the group's highest FDIMID plus one, so rows 7 and 12
            // give a total with 13, which sorts after them. Grouping by material also carries
            // name, model, unit, type, property and id through Min.
            StringBuilder strSb = new StringBuilder();
            string name = groupField.Equals("FMATERIALID") ? "FMATERIALID,Min(FMATERIALNAME) FMATERIALNAME,Min(FMODEL) FMODEL,min(FUNITID) FUNITID,min(FMATERTYPE) FMATERTYPE,min(FMATERPROPERTY) FMATERPROPERTY,min(FMATERIALBASEID)FMATERIALBASEID " : groupField;
            string insertName = groupField.Equals("FMATERIALID") ? "FMATERIALID,FMATERIALNAME,FMODEL,FUNITID,FMATERTYPE,FMATERPROPERTY,FMATERIALBASEID " : groupField;
            string reportPage = isDisplayPeriod ? "FYEAR,FPERIOD," : "";
            strSb.AppendFormat(" insert /*+append*/ into {0}", tableName);
            strSb.AppendFormat(" ({0}{1},FDIMID,FISTOTAL,FINITQTY,FINITPRICE, FINITAMOUNT,FRECEIVEQTY,", reportPage, insertName);
            strSb.AppendFormat("  FRECEIVEPRICE, FRECEIVEAMOUNT,FSENDQTY,FSENDPRICE, FSENDAMOUNT,FENDQTY,FENDPRICE,FENDAMOUNT) ", new object[0]);
            // Total prices are recomputed from the summed amount and quantity rather than taken
            // from the detail prices.
            strSb.AppendFormat("  SELECT {0}{1},max(FDIMID)+1 as FDIMID,3 as FISTOTAL,sum(FINITQTY) as FINITQTY, ", reportPage, name, strTotal);
            strSb.AppendFormat("  case when sum(FINITQTY)=0 then 0 else round(to_decimal(sum(FINITAMOUNT),28,10)/sum(FINITQTY),10) end as FINITPRICE,", new object[0]);
            strSb.AppendFormat("  sum(FINITAMOUNT) as FINITAMOUNT, sum(FRECEIVEQTY) as FRECEIVEQTY,case when sum(FRECEIVEQTY)=0 then 0 else round(to_decimal(sum(FRECEIVEAMOUNT),28,10)/sum(FRECEIVEQTY),10) end as FRECEIVEPRICE,", new object[0]);
            strSb.AppendFormat("  sum(FRECEIVEAMOUNT) as FRECEIVEAMOUNT,sum(FSENDQTY) as FSENDQTY,case when sum(FSENDQTY)=0 then 0 else round(to_decimal(sum(FSENDAMOUNT),28,10)/sum(FSENDQTY),10) end as FSENDPRICE,", new object[0]);
            strSb.AppendFormat("  sum(FSENDAMOUNT) as FSENDAMOUNT,sum(FENDQTY) as FENDQTY,case when sum(FENDQTY)=0 then 0 else round(to_decimal(sum(FENDAMOUNT),28,10)/sum(FENDQTY),10) end as FENDPRICE,sum(FENDAMOUNT) as FENDAMOUNT ", new object[0]);
            strSb.AppendFormat("  FROM {0} t0  ", tableName);
            // With expenses, only subtotal rows are summed, because their detail rows now hold
            // amounts only and would otherwise be counted twice.
            if (this.chxExpense)
            {
                strSb.AppendFormat(" where FISTOTAL = 1 ", new object[0]);
            }
            strSb.AppendFormat(" group by {0}{1}", reportPage, groupField);
            return strSb.ToString();
        }
        #endregion
        /// <summary>
        ///     查询临时表数据
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="retTableName"></param>
        /// <param name="filterDyo"></param>
        protected virtual void QueryTempTableData(string tableName, string retTableName, DynamicObject filterDyo)
        {
            var strSb = new StringBuilder();
            var iList = new List<string>();
            // Fills FASSIPROPNAME from FASSIPROPERTYID and FSTOCKPLACENAME from FSTOCKPLACEID in
            // the working table before it is copied.
            FlexParameters flexParameter = new FlexParameters("", 1);
            CommonFunction.GetAuxPropShowValueUseCache(Context, flexParameter, retTableName, "FASSIPROPERTYID", "FASSIPROPNAME");
            FlexParameters flexParameter1 = new FlexParameters("", 2);
            CommonFunction.GetFlexShowName(Context, flexParameter1, retTableName, "FSTOCKPLACEID", "FSTOCKPLACENAME");
            string strOrder = BuildOrderTabStr(retTableName);

            // Row-numbering order is: year and period when shown, the group field, the user's sort
            // columns, FDIMID, FACCTGDIMID, then FISTOTAL descending so an expense subtotal (1)
            // precedes its detail rows (0), and finally the expense number.
            string strTemp = string.Format("{0} T.{1} asc,{3} T.FDIMID asc,T.FACCTGDIMID asc,T.FISTOTAL desc {2} ",
                isDisplayPeriod ? " T.FYEAR asc,T.FPERIOD asc ," : "", groupField, this.chxExpense ? ",T.FExpenseID asc" : "", strOrder);
            // The difference columns are selected only when differences were found, so the output
            // has them exactly when GetReportHeaders shows them.
            string strDiffQty = HaveDiffEndData ? ",T.FDBENDQTY,T.FDBENDAMOUNT,T.FDIFFENDQTY,T.FDIFFENDAMOUNT" : "";
            // With period display, FYearPeriod is the year, a dot and a two-digit period. Period 3
            // becomes "03", and two-digit periods are kept as they are.
            strSb.AppendFormat(" SELECT {1} {0} ", isDisplayPeriod ? "TOCHAR(T.fyear)||'.'||(case when len(T.fperiod)=1 then '0'||TOCHAR(T.fperiod) else TOCHAR(T.fperiod) end) FYearPeriod ," : "", string.Format(cardinarySql, "T", tempDataCount));
            strSb.AppendFormat(" T.FACCTGID,T.FMATERIALBASEID,T.FMATERIALID,T.FMATERIALNAME,GROUPL.FNAME FMATERIALGROUP,T.FMODEL, T.FLOTNO, T.FASSIPROPERTYID,ENUML.FCAPTION FMATERPROPERTY,MT.FNAME FMATERTYPE,", new object[0]);
            strSb.AppendFormat(" BOM.FNUMBER FBOMNO,T.FPLANNO,T.FSEQUENCENO,T.FPROJECTNO,T.FOWNERID,OWN.FNAME FOWNERNAME,T.FSTOCKORGID,SORG.FNAME FSTOCKORGNAME,T.FSTOCKID,STOCK.FNAME FSTOCKNAME,", new object[0]);
            strSb.AppendFormat(" T.FSTOCKPLACEID,T.FSTOCKPLACENAME,RANG.FNUMBER FACCTGRANGEID,RANGL.FNAME FACCTGRANGENAME,UNITL.FNAME FUNITNAME,T.FUnitID {0},", GetExpenField("T"));
            strSb.AppendFormat(" T.FINITQTY,T.FINITPRICE, T.FINITAMOUNT,T.FRECEIVEQTY, T.FRECEIVEPRICE, T.FRECEIVEAMOUNT,T.FSENDQTY, T.FSENDPRICE, T.FSENDAMOUNT,T.FENDQTY,T.FENDPRICE,", new object[0]);
            // FDIGITS and FPRICEDIGITS are the same constants on every row, while FQtyDigits comes
            // from each row's unit precision. These are the columns named in the decimal control
            // list.
            strSb.AppendFormat(" T.FENDAMOUNT{1},t.FSTOCKSTATUSID,sts.FNAME FSTOCKSTATUSNAME,T.FDIMID,T.FACCTGDIMID,T.FASSIPROPNAME,{0} as FDIGITS,", this.UserAmountDigit, strDiffQty);
            strSb.AppendFormat(" {0} as FPRICEDIGITS,unit.FPRECISION as FQtyDigits,ENUML1.FCAPTION FVALUATION,T.FIsTotal,T.FGroupByFIeld,T.FDetailBillFormId FDetailReportFormId, ",
                this.UserPriceDigit);
            // KSQL_SEQ numbers the rows in the strTemp order, and SELECT ... INTO creates the
            // output table with those rows.
            strSb.AppendFormat(" {0} into {1} from {2} T ", string.Format(KSQL_SEQ, strTemp), tableName, retTableName);
            strSb.AppendFormat("  left join {0} sts on t.FSTOCKSTATUSID = sts.FSTOCKSTATUSID and sts.FLOCALEID={1}", "T_BD_STOCKSTATUS_L", lCID);
            strSb.AppendFormat("  left join {0} unit on unit.funitid = t.FUnitID ", "T_BD_UNIT");
            strSb.AppendFormat("  left join {0} RANG ", "T_HS_ACCTGRANGE");
            strSb.AppendFormat("    on T.FACCTGRANGEID = RANG.FACCTGRANGEID ", new object[0]);
            strSb.AppendFormat("  left join {0} SORG ", "T_ORG_ORGANIZATIONS_L");
            strSb.AppendFormat("    on T.FSTOCKORGID = SORG.FORGID and SORG.FLOCALEID = {0} ",
                lCID);
            strSb.AppendFormat("  left join {0}  OWN ", "T_ORG_ORGANIZATIONS_L");
            strSb.AppendFormat("    on T.FOWNERID = OWN.FORGID  and OWN.FLOCALEID = {0} ", lCID);
            strSb.AppendFormat("  left join {0}  STOCK ", "t_BD_Stock_L");
            strSb.AppendFormat("    on T.FSTOCKID = STOCK.FSTOCKID  and STOCK.FLOCALEID = {0} ",lCID);
            strSb.AppendFormat("  left join {0}  RANGL ", "T_HS_ACCTGRANGE_L");
            strSb.AppendFormat("    on T.FACCTGRANGEID = RANGL.FACCTGRANGEID and RANGL.FLOCALEID = {0} ", lCID);
            strSb.AppendFormat("  left join {0}  UNITL ", "T_BD_UNIT_L");
            strSb.AppendFormat("    on T.FUNITID = UNITL.FUNITID and UNITL.FLOCALEID = {0} ", lCID);
            strSb.AppendFormat("  left join {0}  MT ", "T_BD_MATERIALCATEGORY_L");
            strSb.AppendFormat("    on T.FMATERTYPE = MT.FCATEGORYID and MT.FLOCALEID = {0} ", lCID);
            strSb.AppendFormat("  left join {0} BOM ", "t_eng_bom");
            strSb.AppendFormat("    on BOM.FID = T.FBOMNO ", new object[0]);
            strSb.AppendFormat("  left join {0} ENUM ", "T_META_FORMENUMITEM");
            // Material property and valuation captions come from enumeration items fixed by form
            // id and matched on the stored value, in the user's locale.
            strSb.AppendFormat("    on ENUM.FID = '{0}' and ENUM.FVALUE = T.FMATERPROPERTY ", "ac14913e-bd72-416d-a50b-2c7432bbff63");
            strSb.AppendFormat("  left join {0} ENUML ", "T_META_FORMENUMITEM_L");
            strSb.AppendFormat("    on ENUM.FENUMID = ENUML.FENUMID and ENUML.FLOCALEID = {0} ",lCID);
            strSb.AppendFormat("  left join {0} ENUM1 ", "T_META_FORMENUMITEM");
            strSb.AppendFormat("   on ENUM1.FID = '{0}' and ENUM1.FValue  = t.FVALUATION  ", "eca675f6-d296-4ba9-b9df-170b7b286a73");
            strSb.AppendFormat("  left join {0} ENUML1  ", "T_META_FORMENUMITEM_L");
            strSb.AppendFormat("   on ENUM1.FENUMID = ENUML1.FENUMID and ENUML1.FLOCALEID = {0} ",lCID);
            strSb.AppendFormat("  left join {0} MAT ON T.FMATERIALBASEID = MAT.FMATERIALID ", "t_bd_Material");
            strSb.AppendFormat("  left join T_BD_MATERIALGROUP_L GROUPL ON MAT.FMATERIALGROUP=GROUPL.FID AND GROUPL.FLOCALEID= {0} " ,lCID);
            // With OnlyShowDiffExcData, rows without a quantity or amount difference are left out
            // of the output.
            strSb.AppendFormat(" where 1 = 1 {0} ", this.OnlyShowDiffExcData ? "and (FDIFFEndQTY<>0 or FDIFFENDAMOUNT<>0) " : "");
            // The total-only option keeps just the group total rows. It applies only when grouped
            // summary is off.
            if (!this.ReportProperty.IsGroupSummary
             && Convert.ToBoolean(filterDyo["CHXTotal"]))
            {
                strSb.Append(" and ( FISTOTAL = 3 ) ");
            }
            iList.Add(strSb.ToString());
            strSb.Clear();
            if (!this.ReportProperty.IsGroupSummary)
            {
                // groupField switches to the display-name form so it names a column in the output
                // table. Total rows get the largest unit precision among detail rows, and the
                // total text is appended to their group value, so "A" becomes "A-" followed by
                // that text.
                groupField = GetGroupByField(filterDyo["COMBOTotalType"].ToString());
                strSb.AppendFormat(" update {0} set FQtyDigits=(select max(unit.FPRECISION) from {1} t ", tableName, retTableName);
                strSb.AppendFormat("  left join {0} unit on unit.funitid = t.FUnitID where t.FISTOTAL=0 ), ", "T_BD_UNIT");
                strSb.AppendFormat("  {0}={0}||N'-{1}' where FISTOTAL = 3 ", groupField, strTotal);
                iList.Add(strSb.ToString());
            }
            // The copy and the total-row update run as one batch in list order, so the update sees
            // the rows just created. Afterwards the property and split temp tables are dropped,
            // because only the working-table inserts needed them.
            FINDBUtils.ExecuteBatchWithTime(Context, iList, iList.Count);
            if (!string.IsNullOrWhiteSpace(assiPropTable))
            {
                CommonFunction.DropTempTable(Context, assiPropTable,true);
            }
            if (!string.IsNullOrWhiteSpace(assiPropSpliteTable))
            {
                CommonFunction.DropTempTable(Context, assiPropSpliteTable, true);
            }
        }

        /// <summary>
        /// Must run before any SQL is built. It reads the filter options, sets the dimension type
        /// and key field, derives the dimension id and accounting ids for the year-period range,
        /// and clears the temp table names and the difference-only flag so nothing from an earlier
        /// call on this instance is reused.
        /// </summary>
        private void InitPara(IRptParams filterParams)
        {
            FilterParam = filterParams;
            DynamicObject filterQuery = filterParams.FilterParameter.CustomFilter;
            chxExpense = Convert.ToBoolean(filterQuery["CHXEXPENSE"]);
            chxNoStockAdj = Convert.ToBoolean(filterQuery["CHXNOSTOCKADJ"]);
            isDisplayPeriod = Convert.ToBoolean(filterQuery["IsDisplayPeriod"]);
            chxNoCostAllot = Convert.ToBoolean(filterQuery["CHXNOCOSTALLOT"]);
            //维度类型
            dispalyDimType = Convert.ToInt32(filterQuery["FDimType"]);
            // Grouped summary is on whenever the filter has summary rows. The SumFilter choice and
            // the insertion of group total rows both depend on it.
            if (filterParams.FilterParameter.SummaryRows != null && filterParams.FilterParameter.SummaryRows.Count > 0)
            {
                ReportProperty.IsGroupSummary = true;
            }
            else
            {
                ReportProperty.IsGroupSummary = false;
            }
            lCID = Context.UserLocale.LCID;
            long dimensionId = CommonFunction.GetDimensionIDByAcctPolicy(Context, AcctgSystemId, AcctgOrgId, AcctPolicyId);
            hsDim = new HSDim { AcctOrgId = AcctgOrgId,AcctPolicyId = AcctPolicyId,AcctSysId = AcctgSystemId
                ,StartYear = Year,StartPeriod = Period,EndYear = EndYear,EndPeriod = EndPeriod,DimensionId = dimensionId};
            assiPropTable = string.Empty;
            //辅助属性拆分临时表
            assiPropSpliteTable = string.Empty;
            OnlyShowDiffExcData = false;
            AcctgIds = CommonFunction.GetAcctgIDList(Context, dimensionId, Year, Period, EndYear, EndPeriod);
            // Source tables are keyed by FACCTGDIMEENTRYID for accounting dimensions (type 0) and
            // by FDIMEENTRYID for stock dimensions (type 1). Every merge groups by this column and
            // matches it to FDIMID.
            dimeEntryIdField = dispalyDimType == 0 ? "FACCTGDIMEENTRYID" : "FDIMEENTRYID";
        }
        /// <summary>
        /// 连接维度表
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        protected string JoinDimTable(string tableName = "T1")
        {
            // Joins DIM on the same key rule: FACCTGDIMEENTRYID for accounting dimensions and
            // FDIMEENTRYID for stock dimensions.
            StringBuilder strInSql = new StringBuilder();
            if (dispalyDimType == 0)
            {
                strInSql.AppendFormat("  inner join {0} DIM ", "T_HS_StockDimension");
                strInSql.AppendFormat("  on {0}.FACCTGDIMEENTRYID = DIM.FENTRYID ", tableName);
            }
            else
            {
                strInSql.AppendFormat("  inner join {0} DIM ", "T_HS_InivStockDimension");
                strInSql.AppendFormat("  on {0}.FDIMEENTRYID = DIM.FENTRYID ", tableName);
            }
            return strInSql.ToString();
        }
        /// <summary>
        /// 获取费用相关字段
        /// </summary>
        /// <returns></returns>
        protected string GetExpenField(string tableName="")
        {
            // Returns the expense columns only when expenses are shown, optionally prefixed with
            // an alias. The inserts and the final select both use it, so their column lists match
            // the select list from GetFieldByDisPlayDimType.
            if (this.chxExpense)
            {
                if (string.IsNullOrWhiteSpace(tableName))
                {
                    return ",FEXPENSEID , FEXPENSENAME ";
                }
                else
                {
                    return string.Format(" ,{0}.FEXPENSEID , {0}.FEXPENSENAME ", tableName);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取组合显示字段
        /// </summary>
        /// <param name="groupKey"></param>
        /// <param name="isColumnName"></param>
        /// <returns></returns>
        private string GetGroupByField(string groupKey,bool isColumnName=true)
        {
            // Maps the total-type option to a column: "0" material, "1" material property, "2"
            // inventory type, "3" accounting range. "4" to "6" give owner, stock organization and
            // stock, as the name column when isColumnName is true and the id column otherwise.
            // Other keys fall back to material.
            string groupField = " FMaterialID";
            switch (groupKey)
            {
                case "0":   //按物料
                    groupField = "FMATERIALID";
                    break;
                case "1"://按物料属性
                    groupField = "FMATERPROPERTY";
                    break;
                case "2"://按存货类别
                    groupField = "FMATERTYPE";
                    break;
                case "3":
                    groupField = "FACCTGRANGEID";
                    break;
                case "4":
                    groupField =  isColumnName?"FOWNERNAME":"FOWNERID";
                    break;
                case "5":
                    groupField = isColumnName ? "FSTOCKORGNAME" : "FSTOCKORGID";
                    break;
                case "6":
                    groupField =  isColumnName ? "FSTOCKNAME" : "FSTOCKID"; 
                    break;
            }
            return groupField;
        }

        /// <summary>
        /// 清除全0数据
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        protected virtual string CleanAllZeroRow(string tableName)
        {
            // Deletes rows with no opening quantity or amount and no receipt or issue at all.
            // Those columns are still null only when no merge matched the row, so a row whose
            // movements net to 0 is kept.
            return string.Format(" delete {0} where isnull(FINITQTY,0) = 0 and isnull(FINITAMOUNT,0)=0 and FRECEIVEQTY is null and FRECEIVEAMOUNT is null and FSENDQTY is null and FSENDAMOUNT is null ", tableName);
        }

        /// <summary>
        /// 收发存汇总表需求:修改原始序时簿汇总查询功能
        /// </summary>
        /// <param name="filter"></param>
        protected void SetGroupByColumnVisiable(IRptParams filter)
        {
            // An empty option defaults to "0", material. groupField takes the id form used in SQL
            // grouping, and the column key takes the display form.
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            string val = customFilter["COMBOTotalType"].ToString();
            if (string.IsNullOrWhiteSpace(val))
            {
                val = "0";
            }
            groupField = GetGroupByField(val,false);
            string columnKey=GetGroupByField(val);
            // The header shows the material through FMATERIALBASEID and the stock through
            // FSTOCKID, so the column key is mapped to those.
            if (StringUtils.EqualsIgnoreCase(columnKey, "FMATERIALID"))
            {
                columnKey="FMATERIALBASEID";
            }
            else if (StringUtils.EqualsIgnoreCase(columnKey, "FSTOCKNAME"))
            {
                columnKey = "FSTOCKID";
            }

            //设置分类汇总列不可见（通过设置property）
            if ((filter != null) && (filter.FilterParameter != null) && (filter.FilterParameter.CustomFilter != null) && filter.FilterParameter.ColumnInfo!=null && filter.FilterParameter.ColumnInfo.Count>0)
            {
                List<ColumnField> lstColumns = filter.FilterParameter.ColumnInfo;
                ColumnField fieldInfo = lstColumns.Where(o => StringUtils.EqualsIgnoreCase(o.Key, columnKey)).FirstOrDefault();
                if (fieldInfo != null)
                {
                    return;
                }
            }
            // When the layout lacks the group column, it is inserted at position 0 so the grouping
            // value stays visible.
            ColumnField column = new ColumnField();
            column.Key = columnKey;
            column.ColIndex = 0;
            filter.FilterParameter.ColumnInfo.Insert(0, column);
        }

        /// <summary>
        /// 获取是否统计的SQL
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        protected string GetNoStatistical(string tableName = "T1")
        {
            // With no cost allotment, transfer rows count only when settled, or when they are
            // neither transfer in nor out and FISGENFORIOS is '0', and rows of FOUTINSTOCKTYPE
            // '12' are excluded. With no stock adjustment, lot adjust, stock convert and status
            // convert bills are excluded.
            StringBuilder strSb = new StringBuilder();
            if (chxNoCostAllot)
            {
                strSb.AppendFormat(" and ({0}.FISSETTLE = '1' or ({0}.FBILLFROMID <> 'STK_TRANSFERIN' and {0}.FBILLFROMID <> 'STK_TRANSFEROUT' and {0}.FISGENFORIOS = '0')) ", tableName);
                strSb.AppendFormat(" and {0}.FOUTINSTOCKTYPE<>'{1}' ", tableName, "12");
            }
            if (chxNoStockAdj)
            {
                strSb.AppendFormat(" and {0}.FBILLFROMID not in ('{1}',", tableName, "STK_LOTADJUST");
                strSb.AppendFormat(" '{0}','{1}') ", "STK_StockConvert", "STK_StatusConvert");
            }
            return strSb.ToString();
        }

        /// <summary>
        /// 获取年期的过滤条件
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        protected string GetYearPeriodFilter(string tableName = "T0")
        {
            // Builds the range condition on year and period. Same year, periods 3 to 5 gives FYEAR
            // = Y with FPERIOD from 3 to 5. For adjacent years, the first year's periods from the
            // start or the next year's periods up to the end are taken. Longer ranges also take
            // every whole year in between.
            StringBuilder strWhere = new StringBuilder();
            if (this.hsDim.StartYear == this.hsDim.EndYear)
            {
                if (this.hsDim.StartPeriod == this.hsDim.EndPeriod)
                {
                    strWhere.AppendFormat(" and {0}.FYEAR = {1} and {0}.FPERIOD = {2} ", tableName, this.hsDim.StartYear, this.hsDim.StartPeriod);
                }
                else
                {
                    strWhere.AppendFormat(" and {0}.FYEAR = {1} and {0}.FPERIOD >= {2} ", tableName, this.hsDim.StartYear, this.hsDim.StartPeriod);
                    strWhere.AppendFormat(" and {0}.FPERIOD <= {1} ", tableName, this.hsDim.EndPeriod);
                }
            }
            else if (this.hsDim.EndYear == (this.hsDim.StartYear + 1))
            {
                strWhere.AppendFormat(" and (({0}.FYEAR = {1} and {0}.FPERIOD >= {2}) ", tableName, this.hsDim.StartYear, this.hsDim.StartPeriod);
                strWhere.AppendFormat(" or ({0}.FYEAR = {1} and {0}.FPERIOD <= {2})) ", tableName, this.hsDim.EndYear, this.hsDim.EndPeriod);
            }
            else
            {
                strWhere.AppendFormat(" and (({0}.FYEAR > {1} and {0}.FYEAR < {2})  ",tableName, this.hsDim.StartYear, this.hsDim.EndYear);
                strWhere.AppendFormat(" or ({0}.FYEAR = {1} and {0}.FPERIOD >= {2}) ", tableName, this.hsDim.StartYear, this.hsDim.StartPeriod);
                strWhere.AppendFormat(" or ({0}.FYEAR = {1} and {0}.FPERIOD <= {2})) ",tableName,this.hsDim.EndYear, this.hsDim.EndPeriod);
            }
            return strWhere.ToString();
        }

        /// <summary>
        /// 根据维度类型获取字段
        /// </summary>
        /// <returns></returns>
        private string GetFieldByDisPlayDimType()
        {

            StringBuilder strSb = new StringBuilder();
            // Without period display, the start year, start period and first accounting id are
            // written as literals, so all rows share one FACCTGID. With period display they come
            // from the AG row of each period.
            string strAcctgId = this.isDisplayPeriod ? " AG.FYEAR FYEAR,AG.FPERIOD FPERIOD,AG.FID," : this.hsDim.StartYear + "," + this.hsDim.StartPeriod + "," + AcctgIds[0] + ",";
            if (dispalyDimType == 0)
            {
                // INSERT ... SELECT matches columns by position, not by alias, so this list must
                // follow the insert column list exactly. For accounting dimensions, FDIMID and
                // FACCTGDIMID are both the dimension entry, owner, stock organization and status
                // are 0, and the valuation comes from HSDIM.
                strSb.AppendFormat(" select HSDIM.FENTRYID FDIMID, HSDIM.FENTRYID FACCTGDIMID,{0} FACCTGSYSTEMID,{1} FACCTGORGID,{2} FACCTPOLICYID,{3} ", AcctgSystemId,AcctgOrgId,
                    AcctPolicyId,strAcctgId);
                strSb.AppendFormat("  HSDIM.FMASTERID FMATERIALBASEID,MAT.FNUMBER FMATERIALID,MAT_L.FNAME FMATERIALNAME,MAT_L.FSPECIFICATION FMODEL,HSDIM.FLOTNUMBER FLOTNO,", new object[0]);
                strSb.AppendFormat("  HSDIM.FAUXPROPID FASSIPROPERTYID, MAT_T.FERPCLSID  FMATERPROPERTY,MAT_T.FCATEGORYID  FMATERTYPE, ", new object[0]);
                strSb.AppendFormat("  HSDIM.FBOMID FBOMNO,HSDIM.FMTONO  FPLANNO,N'' FSEQUENCENO,HSDIM.FPROJECTNO  FPROJECTNO, 0  FOWNERID,0  FSTOCKORGID, ", new object[0]);
                strSb.AppendFormat("  0  FSTOCKSTATUSID,HSDIM.FSTOCKID  FSTOCKID,HSDIM.FSTOCKLOCID FSTOCKPLACEID,HSDIM.FACCTGRANGEID  FACCTGRANGEID, ", new object[0]);
                strSb.AppendFormat("  MAT_T.FBASEUNITID FUNITID,HSDIM.FVALUATIONMETHOD FVALUATIO,'HS_INOUTSTOCKDETAILRPT',0 ", new object[0]);
            }
            else
            {
                // For stock dimensions, FACCTGDIMID starts at 0 and the quantity merges fill it.
                // The valuation starts as '0' and UpdateValuationMethod replaces it.
                strSb.AppendFormat(" select STOCKDIM.FENTRYID FDIMID,0 FACCTGDIMID,{0} FACCTGSYSTEMID,{1} FACCTGORGID,{2} FACCTPOLICYID,{3} ", AcctgSystemId, AcctgOrgId,
                    AcctPolicyId, strAcctgId);
                strSb.AppendFormat("  STOCKDIM.FMATERIALID FMATERIALBASEID,MAT.FNUMBER FMATERIALID,MAT_L.FNAME FMATERIALNAME,MAT_L.FSPECIFICATION FMODEL,LOT.FNUMBER FLOTNO,", new object[0]);
                strSb.AppendFormat("  STOCKDIM.FAUXPROPID FASSIPROPERTYID,MAT_T.FERPCLSID  FMATERPROPERTY,MAT_T.FCATEGORYID  FMATERTYPE,STOCKDIM.FBOMID FBOMNO,", new object[0]);
                strSb.AppendFormat("  STOCKDIM.FMTONO  FPLANNO,  N'' FSEQUENCENO,STOCKDIM.FPROJECTNO  FPROJECTNO,STOCKDIM.FCargoOwnerId FOWNERID, ", new object[0]);
                strSb.AppendFormat("  STOCKDIM.FStockOrgId FSTOCKORGID,STOCKDIM.FSTOCKSTATUSID  FSTOCKSTATUSID,STOCKDIM.FSTOCKID  FSTOCKID,STOCKDIM.FSTOCKLOCID FSTOCKPLACEID,", new object[0]);
                strSb.AppendFormat("  HSDIM.FACCTGRANGEID FACCTGRANGEID,MAT_T.FBASEUNITID FUNITID,'0' FVALUATIO ,'HS_INOUTSTOCKDETAILRPT',0 ", new object[0]);
            }
            // Expense number and name are appended last, matching the position of GetExpenField's
            // columns in the insert list.
            if (this.chxExpense)
            {
                strSb.Append(" ,Isnull(EXP.FNUMBER, N' ') as FEXPENSEID,EXP_L.FNAME as FEXPENSENAME ");
            }
            return strSb.ToString();
        }
        /// <summary>
        /// 更新调出未入成本的出库数量
        /// </summary>
        /// <returns></returns>
        private List<SqlObject> GetTransOutNotInBalance(string tableName)
        {
            // Runs only when cost allotment is excluded and the dimension has the
            // transfer-out-not-in parameter enabled. It adds the rows of T_HS_TRANSOUTNOTINBALANCE
            // whose FNEXTACCTGID lies in range to the opening figures. It sits in the batch after
            // the opening merges, which it builds on.
            List<SqlObject> sqlObjs = new List<SqlObject>();
            //勾选不含成本调拨时取调拨出库未统计前的数量，并且在当前会计维度期末开启调出未入成本
            if (!this.chxNoCostAllot)
            {
                return sqlObjs;
            }
            var endEable= CommonFunction.GetTransOutNotInParaIsStart(Context, hsDim.DimensionId);
            if(!endEable)
            {
                return sqlObjs;
            }
            StringBuilder strSb = new StringBuilder();
            //更新数量 
            if (chxExpense)
            {
                // With expenses there are two merges. The first adds the quantity to every row of
                // the dimension. The second adds each expense amount and recomputes the price from
                // the quantity the first merge already raised.
                strSb.AppendFormat(" merge {1} into {0} T using ( ", tableName, string.Format(cardinarySql, "T", tempDataCount));
                strSb.AppendFormat("  select T0.{0} FDIMEENTRYID,Sum(T0.FQty) FINITQTY,T0.FNEXTACCTGID FACCTGID ", dimeEntryIdField);
                strSb.AppendFormat("  from  {0} T0 ", "T_HS_TRANSOUTNOTINBALANCE");
                if (isDisplayPeriod)
                {
                    strSb.AppendFormat(" where T0.FNEXTACCTGID in ({0}) ", string.Join(",", AcctgIds));
                }
                else
                {
                    strSb.AppendFormat(" where T0.FNEXTACCTGID = {0} ", AcctgIds[0]);
                }
                strSb.AppendFormat(" group by T0.{0},T0.FNEXTACCTGID) RET ", dimeEntryIdField);
                strSb.AppendFormat(" on (T.FDIMID = RET.FDIMEENTRYID and T.FACCTGID = RET.FACCTGID)", new object[0]);
                strSb.AppendFormat(" when matched then update set T.FINITQTY = isnull(T.FINITQTY,0)+RET.FINITQTY ", new object[0]);
                sqlObjs.Add(new SqlObject(strSb.ToString(), new List<SqlParam>()));
                strSb.Clear();
                strSb.AppendFormat(" merge {1} into {0} T using ( ", tableName, string.Format(cardinarySql, "T", tempDataCount));
                strSb.AppendFormat("  select T0.{0} FDIMEENTRYID,Sum(T0.FQty) FINITQTY, isnull(EXP.FNUMBER,N' ') FEXPENSEID,Sum(EX.FEXPENSESAMOUNT) FINITAMOUNT,T0.FNEXTACCTGID FACCTGID", dimeEntryIdField);
                strSb.AppendFormat("  from  {0} T0 ", "T_HS_TRANSOUTNOTINBALANCE");
                strSb.AppendFormat("  inner join {0} EX on T0.FACCTGID=EX.FACCTGID and T0.FDIMEENTRYID=EX.FDIMEENTRYID ", "T_HS_TRANSOUTNOTINBALANCEEXP");
                strSb.AppendFormat("  inner join {0} EXP on EX.FEXPENSESITEMID = EXP.FEXPID  ", "T_BD_EXPENSE");
                if (isDisplayPeriod)
                {
                    strSb.AppendFormat(" where T0.FNEXTACCTGID in ({0}) ", string.Join(",", AcctgIds));
                }
                else
                {
                    strSb.AppendFormat(" where T0.FNEXTACCTGID = {0} ", AcctgIds[0]);
                }
                strSb.AppendFormat(" group by T0.{0},T0.FNEXTACCTGID,EXP.FNUMBER) RET ", dimeEntryIdField);
                strSb.AppendFormat(" on ( T.FDIMID = RET.FDIMEENTRYID and T.FACCTGID = RET.FACCTGID and T.FEXPENSEID = RET.FEXPENSEID)", new object[0]);
                strSb.AppendFormat(" when matched then update set T.FINITAMOUNT = isnull(T.FINITAMOUNT,0)+RET.FINITAMOUNT, ", new object[0]);
                strSb.AppendFormat(" T.FINITPRICE = case T.FINITQTY when 0 then 0 else Round((RET.FINITAMOUNT+isnull(T.FINITAMOUNT,0)) / (T.FINITQTY), 10) end ", new object[0]);
            }
            else
            {
                strSb.AppendFormat(" merge {1} into {0} T using ( ", tableName, string.Format(cardinarySql, "T", tempDataCount));
                strSb.AppendFormat("  select T0.{0} FDIMEENTRYID,Sum(T0.FQty) FINITQTY,Sum(FAMOUNT)FINITAMOUNT,T0.FNEXTACCTGID FACCTGID ", dimeEntryIdField);
                strSb.AppendFormat("  from  {0} T0 ", "T_HS_TRANSOUTNOTINBALANCE");
                if (isDisplayPeriod)
                {
                    strSb.AppendFormat(" where T0.FNEXTACCTGID in ({0}) ", string.Join(",", AcctgIds));
                }
                else
                {
                    strSb.AppendFormat(" where T0.FNEXTACCTGID = {0} ", AcctgIds[0]);
                }
                strSb.AppendFormat(" group by T0.{0},T0.FNEXTACCTGID) RET ", dimeEntryIdField);
                strSb.AppendFormat(" on (T.FDIMID = RET.FDIMEENTRYID and T.FACCTGID = RET.FACCTGID)", new object[0]);
                strSb.AppendFormat(" when matched then update set T.FINITQTY = isnull(T.FINITQTY,0)+RET.FINITQTY,T.FINITAMOUNT = isnull(T.FINITAMOUNT,0)+RET.FINITAMOUNT, ", new object[0]);
                // SET expressions see the values before this update, so the new quantity is
                // written out again. For example, an opening of 10 units at 100 plus 2 units at 30
                // gives 12 units, an amount of 130 and a price of 130 / 12.
                strSb.AppendFormat(" T.FINITPRICE = case isnull(T.FINITQTY,0)+RET.FINITQTY when 0 then 0 else Round((RET.FINITAMOUNT+isnull(T.FINITAMOUNT,0)) / (isnull(T.FINITQTY,0)+RET.FINITQTY), 10) end ", new object[0]);
            }
            sqlObjs.Add(new SqlObject(strSb.ToString(), new List<SqlParam>()));
            return sqlObjs;
        }
        /// <summary>
        /// 构建排序条件
        /// </summary>
        /// <returns></returns>
        private string BuildOrderTabStr(string retTableName)
        {
            // Returns the user's sort string with a trailing comma, so the caller can append its
            // own keys. FMATERIALID and FMATERIALNAME get the T. prefix and a leading null check
            // that puts rows without material last. For example, "FMATERIALID desc" becomes "case
            // when T.FMATERIALID is null then 1 else 0 end asc,T.FMATERIALID desc,".
            string strOrder = string.Empty;
            if (!string.IsNullOrWhiteSpace(FilterParam.FilterParameter.SortString))
            {
                strOrder = FilterParam.FilterParameter.SortString + ",";
                string strStartOrder = string.Empty;
                if (FilterParam.FilterParameter.SortRows.Exists(i => i.SortField.Key == "FMATERIALID"))
                {
                    strOrder = strOrder.Replace("FMATERIALID", "T.FMATERIALID");
                    strStartOrder = "case when T.FMATERIALID is null then 1 else 0 end asc,";
                }
                if (FilterParam.FilterParameter.SortRows.Exists(i => i.SortField.Key == "FMATERIALNAME"))
                {
                    strOrder = strOrder.Replace("FMATERIALNAME", "T.FMATERIALNAME");
                    if (string.IsNullOrWhiteSpace(strStartOrder))
                    {
                        strStartOrder = "case when T.FMATERIALNAME is null then 1 else 0 end asc,";
                    }
                }
                strOrder = strStartOrder + strOrder;
            }
            return strOrder;
        }
        /// <summary>
        /// 清除无进无出的数据
        /// </summary>
        /// <param name="tableName">临时表物理名称</param>
        protected virtual List<SqlObject> ClearNoInNoOut(string tableName)
        {
            // With CHXNOINOUT, rows whose four receipt and issue figures are all still null are
            // deleted. The deletion tests for null, so it must come before the updates that
            // follow, which set every remaining null opening, receipt and issue figure to 0.
            List<SqlObject> sqlObjs = new List<SqlObject>();
            StringBuilder strSb = new StringBuilder();
            //上期结存=FINITQTY
            //(本期收入=FRECEIVEQTY)
            //(本期发出=FSENDQTY)
            //期末结存=FENDQTY
            if (Convert.ToBoolean(FilterParam.FilterParameter.CustomFilter["CHXNOINOUT"]))
            {
                strSb.AppendFormat(" delete {0} where FRECEIVEQTY is null and FSENDQTY is null and FRECEIVEAMOUNT is null and FSENDAMOUNT is null ", tableName);
                sqlObjs.Add(new SqlObject(strSb.ToString(), new List<SqlParam>()));
                strSb.Clear();
            }
            strSb.AppendFormat(" update {0} set FINITQTY = 0 where FINITQTY is null ", tableName);
            sqlObjs.Add(new SqlObject(strSb.ToString(), new List<SqlParam>()));
            strSb.Clear();
            strSb.AppendFormat(" update {0} set FINITAMOUNT = 0 where FINITAMOUNT is null ", tableName);
            sqlObjs.Add(new SqlObject(strSb.ToString(), new List<SqlParam>()));
            strSb.Clear();
            strSb.AppendFormat(" update {0} set FINITPRICE = 0 where FINITPRICE is null ", tableName);
            sqlObjs.Add(new SqlObject(strSb.ToString(), new List<SqlParam>()));
            strSb.Clear();
            strSb.AppendFormat(" update {0} set FRECEIVEQTY = 0 where FRECEIVEQTY is null ", tableName);
            sqlObjs.Add(new SqlObject(strSb.ToString(), new List<SqlParam>()));
            strSb.Clear();
            strSb.AppendFormat(" update {0} set FRECEIVEAMOUNT = 0 where FRECEIVEAMOUNT is null ", tableName);
            sqlObjs.Add(new SqlObject(strSb.ToString(), new List<SqlParam>()));
            strSb.Clear();
            strSb.AppendFormat(" update {0} set FRECEIVEPRICE = 0 where FRECEIVEPRICE is null ", tableName);
            sqlObjs.Add(new SqlObject(strSb.ToString(), new List<SqlParam>()));
            strSb.Clear();
            strSb.AppendFormat(" update {0} set FSENDQTY = 0 where FSENDQTY is null ", tableName);
            sqlObjs.Add(new SqlObject(strSb.ToString(), new List<SqlParam>()));
            strSb.Clear();
            strSb.AppendFormat(" update {0} set FSENDAMOUNT = 0 where FSENDAMOUNT is null ", tableName);
            sqlObjs.Add(new SqlObject(strSb.ToString(), new List<SqlParam>()));
            strSb.Clear();
            strSb.AppendFormat(" update {0} set FSENDPRICE = 0 where FSENDPRICE is null ", tableName);
            sqlObjs.Add(new SqlObject(strSb.ToString(), new List<SqlParam>()));
            return sqlObjs;
        }
        /// <summary>
        /// 更新维度方式的核算方式
        /// </summary>
        /// <param name="tableName"></param>
        protected void UpdateValuationMethod(string tableName)
        {
            // Only stock dimensions need this step. It copies the valuation method of the
            // accounting dimension found through FACCTGDIMID, which the quantity merges filled.
            // Rows never matched by those merges keep 0 there and their initial '0' valuation.
            if (dispalyDimType == 0)
            {
                return;
            }
            StringBuilder strSb = new StringBuilder();
            strSb.AppendFormat(" merge {1} into {0} T using ", tableName, string.Format(cardinarySql, "T", tempDataCount));
            strSb.AppendFormat(" {0} T1 ", "T_HS_StockDimension");
            strSb.AppendFormat(" on (T.FACCTGDIMID = T1.FENTRYID) ", new object[0]);
            strSb.AppendFormat("when matched then update set T.FVALUATION = T1.FVALUATIONMETHOD ", new object[0]);
            DBUtils.Execute(Context, strSb.ToString());
        }
    }
}
