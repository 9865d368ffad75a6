/*
 * Serves an inventory receive, send and balance detail report. It either runs as a drill-down from
 * a parent report, taking the parent's filter and the clicked row from CustomParams, or runs on
 * its own filter when that filter has a nonzero accounting system id. GetReportTitles and
 * GetReportHeaders describe the report's captions and columns. GetList loads data:
 * GetStockDetailList picks the filter, calls InitParameter to copy filter settings into fields,
 * and fills a session temp table by display dimension. It then reads distinct rows with unit names
 * and localized valuation captions, and drops the temp table. GetReportHeaders reads chxExpense,
 * which InitParameter sets, so the expense columns depend on an earlier InitParameter run on the
 * same instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Core;
using Kingdee.BOS.App;
using IxbeNo.FIN.App.Core.SplitTable;


namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 存货核算报表--存货收发存明细表服务插件
    /// </summary>
    [Description("存货核算报表--存货收发存明细表服务插件")]
    public partial class InOutStockDetailService : AbstratCostReport
    {
        private long FDIMID;
        private long FDIMENSIONID; //当前核算维度
        private bool IsFromParent = false;
        /// <summary>
        /// InitParameter fills these four flags from the CHXEXPENSE, CHXNOINOUT, CHXNOCOSTALLOT and
        /// CHXNOSTOCKADJ filter values; chxExpense adds the two expense columns in
        /// GetReportHeaders.
        /// </summary>
        private bool chxExpense;
        private bool chxNoInOut;
        private bool chxNoCostAllot;
        private bool chxNoStockAdj;
        /// <summary>
        /// Set from FDimType when the filter object has that property, else ByStockDim;
        /// GetStockDetailList uses it to choose which temp-table filler runs.
        /// </summary>
        private DisplayDimType _dispalyDimType;
        /// <summary>
        /// The filter InitParameter reads; in a drill-down it is the parent report's filter, with
        /// its row filters and stock range cleared.
        /// </summary>
        private FilterParameter filterPara;
        /// <summary>
        /// SQL fragment returned by GetMatertypeSqlByAcctgOrgId for the current accounting
        /// organization, built with the aliases MAT and MAT_T and the columns FBASEUNITID and
        /// FERPCLSID.
        /// </summary>
        private string matTypeTable = "";
        /// <summary>
        /// Taken from the FISSHOWSTOCKDIME entry of the report parameter data in InitParameter.
        /// </summary>
        private bool isShowStockDime;
        private int tempDataCount;
        /// <summary>
        /// This field and the next are reset to empty on each InitParameter call, so a value from
        /// an earlier run on this instance does not carry over.
        /// </summary>
        private string assiPropTable = string.Empty;
        private string assiPropSpliteTable = string.Empty;
        /// <summary>
        /// Condition text built by BuildConditionTabFilter from filterPara during InitParameter.
        /// </summary>
        private string conditionFilterStr = string.Empty;

        #region 分表处理

        /// <summary>
        /// 增加拆分表
        /// </summary>
        /// <returns></returns>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            // Each tuple pairs a table name with a nullable flag passed to the base class. The
            // sequence, expense and accounting-process tables carry null, and the four balance
            // tables carry false. A new list is built on every call.
            List<Tuple<string, bool?>> addList = new List<Tuple<string, bool?>>()
            {
                new Tuple<string, bool?>("T_HS_OutInStockSeq", null),
                    new Tuple<string, bool?>("T_HS_Expenses", null),
                    new Tuple<string, bool?>("T_HS_InivBalance", false),
                    new Tuple<string, bool?>("T_HS_InivBalanceExp", false),
                    new Tuple<string, bool?>("T_HS_Balance", false),
                    new Tuple<string, bool?>("T_HS_BalanceExp", false),
                    new Tuple<string, bool?>("T_HS_AcctgProcess", null),
                    new Tuple<string, bool?>("T_HS_AcctgProcessEntry", null)
            };
            return addList;
        }

        #endregion

        public override void Initialize()
        {
            // The base initialization runs first, so the report type and ksql assigned below are
            // the values left in place afterwards.
            base.Initialize();
            base.ReportProperty.ReportType = ReportType.REPORT_MOVE;

            this.ksql = KSQL_SEQ;
        }

        /// <summary>
        /// Builds the header titles in one of two ways: from the parent report's filter on a
        /// drill-down, or from this report's own filter. If neither applies, it returns an empty
        /// title set.
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {

            ReportTitles reportTitles = new ReportTitles();
            DynamicObject dyCondition = null;
            Dictionary<string, object> parentReportFilterCondition = filter.CustomParams;

            // A drill-down is recognized only when both the parent filter and the parent's current
            // row are present; CustomParams itself may be null, which falls through to the next
            // branch.
            if (parentReportFilterCondition != null
                && parentReportFilterCondition.ContainsKey("ParentReportFilter")
                && parentReportFilterCondition.ContainsKey("ParentReportCurrentRow"))
            {
                object drillRow = parentReportFilterCondition["ParentReportCurrentRow"];
                FilterParameter parentFilterPara = parentReportFilterCondition["ParentReportFilter"] as FilterParameter;
                if (parentFilterPara != null && parentFilterPara.CustomFilter != null)
                {
                    dyCondition = parentFilterPara.CustomFilter;
                    DynamicObject sys = dyCondition["ACCTGSYSTEMID"] as DynamicObject;
                    DynamicObject org = dyCondition["ACCTGORGID"] as DynamicObject;
                    DynamicObject policy = dyCondition["ACCTPOLICYID"] as DynamicObject;

                    // The system, organization and policy names are added only when the parent
                    // filter gives all three references. The period, valuation and unit titles
                    // below are added in this branch either way.
                    if (sys != null && org != null && policy != null)
                    {
                        reportTitles.AddTitle("FACCTGSYSTEMNAME", sys["Name"].ToString());
                        reportTitles.AddTitle("FACCTGORGNAME", org["Name"].ToString());
                        reportTitles.AddTitle("FACCTPOLICYNAME", policy["Name"].ToString());
                    }

                }

                // The period title is formatted from Year, Period, EndYear and EndPeriod in that
                // order, giving the start and end year and period of the report range.
                reportTitles.AddTitle("FHeadPeriod", string.Format(ResManager.LoadKDString(ResManager.LoadKDString("{0}年第{1}期-{2}年第{3}期", "003203000001321", SubSystemType.FIN), "003041000000448", SubSystemType.FIN), base.Year, base.Period, base.EndYear, base.EndPeriod));
                reportTitles.AddTitle("FValuationMethod", ValuationMethod);
                reportTitles.AddTitle("FUNITID", UnitName);
            }
            else if (filter.FilterParameter != null && filter.FilterParameter.CustomFilter != null && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                dyCondition = filter.FilterParameter.CustomFilter;

                DynamicObject sys = dyCondition["ACCTGSYSTEMID"] as DynamicObject;
                DynamicObject org = dyCondition["ACCTGORGID"] as DynamicObject;
                DynamicObject policy = dyCondition["ACCTPOLICYID"] as DynamicObject;
                reportTitles.AddTitle("FValuationMethod", ValuationMethod);
                reportTitles.AddTitle("FUNITID", UnitName);
                // This branch reads Name from all three references directly, so it expects them to
                // be set whenever the system id is nonzero.
                reportTitles.AddTitle("FACCTGSYSTEMNAME", sys["Name"].ToString());
                reportTitles.AddTitle("FACCTGORGNAME", org["Name"].ToString());
                reportTitles.AddTitle("FACCTPOLICYNAME", policy["Name"].ToString());
                reportTitles.AddTitle("FHeadPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期-{2}年第{3}期", "003203000001321", SubSystemType.FIN), base.Year, base.Period, base.EndYear, base.EndPeriod));

            }

            return reportTitles;
        }

        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            if (((Dictionary<string, object>)filter.CustomParams).ContainsKey("ParentReportCurrentRow"))
            {
                object drillRow = ((Dictionary<string, object>)filter.CustomParams)["ParentReportCurrentRow"];
                FilterParameter parentFilterPara = ((Dictionary<string, object>)filter.CustomParams)["ParentReportFilter"] as FilterParameter;
                DynamicObject dyCondition = parentFilterPara.CustomFilter;
            }
            else if (filter.FilterParameter != null && filter.FilterParameter.CustomFilter != null && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                DynamicObject dyCondition = filter.FilterParameter.CustomFilter;
            }
            // Fixed descriptive columns come first in this order, followed by the optional expense
            // columns and then the three grouped numeric blocks.
            ReportHeader reportHeader = new ReportHeader();

            reportHeader.AddChild("FPERIOD", new LocaleValue(ResManager.LoadKDString("会计期间", "003203000001324", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FMATERIALID", new LocaleValue(ResManager.LoadKDString("物料编码", "003203000001204", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FMATERIALNAME", new LocaleValue(ResManager.LoadKDString("物料名称", "003203000001207", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FMATERIALGROUP", new LocaleValue(ResManager.LoadKDString("物料分组", "003203000017520", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FMODEL", new LocaleValue(ResManager.LoadKDString("规格型号", "003203000001210", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FLOTNO", new LocaleValue(ResManager.LoadKDString("批号", "003203000001216", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FASSIPROPNAME", new LocaleValue(ResManager.LoadKDString("辅助属性", "003203000001228", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FMATERPROPERTY", new LocaleValue(ResManager.LoadKDString("物料属性", "003203000001327", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FMATERTYPE", new LocaleValue(ResManager.LoadKDString("存货类别", "003041000011023", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FBOMNO", new LocaleValue(ResManager.LoadKDString("BOM版本", "003041000010496", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FPLANNO", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "003203000001222", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FOWNERNAME", new LocaleValue(ResManager.LoadKDString("货主", "003203000001231", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FSTOCKORGNAME", new LocaleValue(ResManager.LoadKDString("库存组织", "003203000001234", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FSTOCKNAME", new LocaleValue(ResManager.LoadKDString("仓库", "003203000001237", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FSTOCKPLACENAME", new LocaleValue(ResManager.LoadKDString("仓位", "003203000001240", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FACCTGRANGEID", new LocaleValue(ResManager.LoadKDString("核算范围编码", "003203000001291", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FACCTGRANGENAME", new LocaleValue(ResManager.LoadKDString("核算范围名称", "003203000001246", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FSTOCKSTATUSID", new LocaleValue(ResManager.LoadKDString("库存状态", "003203000001201", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FBUSINESSTYPE", new LocaleValue(ResManager.LoadKDString("事务类型", "003203000001276", SubSystemType.FIN), base.Context.UserLocale.LCID));
            // The business date column is declared with datetime storage; the quantity, price and
            // amount columns below use decimal storage with the same true argument.
            reportHeader.AddChild("FBILLDATE", new LocaleValue(ResManager.LoadKDString("业务日期", "003203000001252", SubSystemType.FIN), base.Context.UserLocale.LCID), SqlStorageType.Sqldatetime, true);
            reportHeader.AddChild("FVOUCHERBILLNO", new LocaleValue(ResManager.LoadKDString("凭证字号", "003041000018369", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FBILLNO", new LocaleValue(ResManager.LoadKDString("单据编号", "003203000001189", SubSystemType.FIN), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FBillSeq", new LocaleValue(ResManager.LoadKDString("单据行号", "003043000010750", SubSystemType.FIN), base.Context.UserLocale.LCID));

            // The expense item code and name columns appear only when the expense checkbox was on
            // in the last InitParameter run.
            if (this.chxExpense)
            {
                reportHeader.AddChild("FEXPENSEID", new LocaleValue(ResManager.LoadKDString("费用项目编码", "003203000001294", SubSystemType.FIN), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FEXPENSENAME", new LocaleValue(ResManager.LoadKDString("费用项目名称", "003203000001273", SubSystemType.FIN), base.Context.UserLocale.LCID));
            }

            // Three captioned parent headers (receive, send, balance) each group a quantity, a
            // unit price and an amount column.
            ListHeader parent = reportHeader.AddChild();
            parent.Caption = new LocaleValue(ResManager.LoadKDString("收入", "003041000000454", SubSystemType.FIN), base.Context.UserLocale.LCID);
            parent.AddChild("FRECEIVEQTY", new LocaleValue(ResManager.LoadKDString("数量", "003041000000457", SubSystemType.FIN), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            parent.AddChild("FRECEIVEPRICE", new LocaleValue(ResManager.LoadKDString("单价", "003041000000460", SubSystemType.FIN), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            parent.AddChild("FRECEIVEAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003041000000463", SubSystemType.FIN), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);

            ListHeader send = reportHeader.AddChild();
            send.Caption = new LocaleValue(ResManager.LoadKDString("发出", "003041000000466", SubSystemType.FIN), base.Context.UserLocale.LCID);
            send.AddChild("FSENDQTY", new LocaleValue(ResManager.LoadKDString("数量", "003041000000457", SubSystemType.FIN), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            send.AddChild("FSENDPRICE", new LocaleValue(ResManager.LoadKDString("单价", "003041000000460", SubSystemType.FIN), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            send.AddChild("FSENDAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003041000000463", SubSystemType.FIN), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);

            ListHeader left = reportHeader.AddChild();
            left.Caption = new LocaleValue(ResManager.LoadKDString("结存", "003041000000469", SubSystemType.FIN), base.Context.UserLocale.LCID);
            left.AddChild("FENDQTY", new LocaleValue(ResManager.LoadKDString("数量", "003041000000457", SubSystemType.FIN), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            left.AddChild("FENDPRICE", new LocaleValue(ResManager.LoadKDString("单价", "003041000000460", SubSystemType.FIN), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            left.AddChild("FENDAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003041000000463", SubSystemType.FIN), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);



            // Binds every numeric column to a precision field: quantities use FQTYDIGITS, unit
            // prices FPRICEDIGITS and amounts FDIGITS, the same way in all three groups.
            List<DecimalControlField> decimalControlFieldList = new List<DecimalControlField>();

            DecimalControlField receiveqty = new DecimalControlField();
            receiveqty.ByDecimalControlFieldName = "FRECEIVEQTY";
            receiveqty.DecimalControlFieldName = "FQTYDIGITS";

            DecimalControlField receiveprice = new DecimalControlField();
            receiveprice.ByDecimalControlFieldName = "FRECEIVEPRICE";
            receiveprice.DecimalControlFieldName = "FPRICEDIGITS";

            DecimalControlField receiveamount = new DecimalControlField();
            receiveamount.ByDecimalControlFieldName = "FRECEIVEAMOUNT";
            receiveamount.DecimalControlFieldName = "FDIGITS";

            DecimalControlField sendqty = new DecimalControlField();
            sendqty.ByDecimalControlFieldName = "FSENDQTY";
            sendqty.DecimalControlFieldName = "FQTYDIGITS";

            DecimalControlField sendprice = new DecimalControlField();
            sendprice.ByDecimalControlFieldName = "FSENDPRICE";
            sendprice.DecimalControlFieldName = "FPRICEDIGITS";

            DecimalControlField sendamount = new DecimalControlField();
            sendamount.ByDecimalControlFieldName = "FSENDAMOUNT";
            sendamount.DecimalControlFieldName = "FDIGITS";

            DecimalControlField endqty = new DecimalControlField();
            endqty.ByDecimalControlFieldName = "FENDQTY";
            endqty.DecimalControlFieldName = "FQTYDIGITS";

            DecimalControlField endprice = new DecimalControlField();
            endprice.ByDecimalControlFieldName = "FENDPRICE";
            endprice.DecimalControlFieldName = "FPRICEDIGITS";

            DecimalControlField endamount = new DecimalControlField();
            endamount.ByDecimalControlFieldName = "FENDAMOUNT";
            endamount.DecimalControlFieldName = "FDIGITS";

            decimalControlFieldList.Add(receiveqty);
            decimalControlFieldList.Add(receiveprice);
            decimalControlFieldList.Add(receiveamount);
            decimalControlFieldList.Add(sendqty);
            decimalControlFieldList.Add(sendprice);
            decimalControlFieldList.Add(sendamount);
            decimalControlFieldList.Add(endqty);
            decimalControlFieldList.Add(endprice);
            decimalControlFieldList.Add(endamount);

            // Replaces the report's decimal-control list each time headers are built, so it always
            // holds exactly these nine bindings.
            base.ReportProperty.DecimalControlFieldList = decimalControlFieldList;
            return reportHeader;
        }

        public override System.Data.DataTable GetList(IRptParams filter)
        {
            // The base GetList runs before the detail query, which then runs inside a SessionScope
            // that covers creating and dropping its session temp table.
            base.GetList(filter);
            DataTable resultTable = null;
            using (new SessionScope())
            {
                resultTable = this.GetStockDetailList(filter);
            }
            return resultTable;
        }

        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The base builder runs first; the table named tableName is then filled by
            // GetStockDetailReportData inside a SessionScope.
            base.BuilderReportSqlAndTempTable(filter, tableName);
            using (new SessionScope())
            {
                this.GetStockDetailReportData(filter, tableName);
            }
        }
        /// <summary>
        /// 设置公共参数
        /// </summary>
        /// <param name="parentParameter"></param>
        protected override void SetParamByParentParam(FilterParameter parentParameter)
        {
            // Copies the accounting system, organization, policy and start/end year and period
            // from the parent filter into base properties; a missing key value converts to 0.
            DynamicObject dyCondition = parentParameter.CustomFilter;
            base.AcctgSystemId = Convert.ToInt64(dyCondition["ACCTGSYSTEMID_ID"]);//账导系统
            base.AcctgOrgId = Convert.ToInt64(dyCondition["ACCTGORGID_ID"]);//核算组织
            base.AcctPolicyId = Convert.ToInt64(dyCondition["ACCTPOLICYID_ID"]);//会计政策
            base.Year = Convert.ToInt32(dyCondition["Year"]);  //起始年
            base.Period = Convert.ToInt32(dyCondition["Period"]);//起始期间
            base.EndYear = Convert.ToInt32(dyCondition["EndYear"]);  //结束年
            base.EndPeriod = Convert.ToInt32(dyCondition["EndPeriod"]);//结束期间
        }
        /// <summary>
        /// Needs filterPara to be assigned first, as GetStockDetailList does, because it reads the
        /// filter's CustomFilter.
        /// </summary>
        private void InitParameter(IRptParams filter)
        {
            DynamicObject dynamicObject = this.filterPara.CustomFilter;
            this.matTypeTable = IxbeNo.FIN.App.Core.CommonFunction.GetMatertypeSqlByAcctgOrgId(base.Context, base.AcctgOrgId, "MAT", "MAT_T", new List<string>
			{
				"FBASEUNITID",
				"FERPCLSID"
			});
            // FDimType is read only if the filter object defines it; the stored string is parsed
            // as an integer and cast to DisplayDimType.
            if (dynamicObject.DynamicObjectType.Properties.ContainsKey("FDimType"))
            {
                this._dispalyDimType = (DisplayDimType)Convert.ToInt32(dynamicObject["FDimType"].ToString());
            }
            else
            {
                this._dispalyDimType = DisplayDimType.ByStockDim;
            }
            // The accounting dimension id is resolved from the system, organization and policy
            // that the base properties currently hold.
            this.FDIMENSIONID = IxbeNo.FIN.App.Core.CommonFunction.GetDimensionIDByAcctPolicy(base.Context, base.AcctgSystemId, base.AcctgOrgId, base.AcctPolicyId);
            // Convert.ToBoolean returns false for a null value, so an unset checkbox counts as
            // off.
            this.chxExpense = Convert.ToBoolean(dynamicObject["CHXEXPENSE"]);
            this.chxNoInOut = Convert.ToBoolean(dynamicObject["CHXNOINOUT"]);
            this.chxNoCostAllot = Convert.ToBoolean(dynamicObject["CHXNOCOSTALLOT"]);
            this.chxNoStockAdj = Convert.ToBoolean(dynamicObject["CHXNOSTOCKADJ"]);
            this.isShowStockDime = Convert.ToBoolean(filter.ParameterData["FISSHOWSTOCKDIME"]);
            this.assiPropTable = string.Empty;
            this.assiPropSpliteTable = string.Empty;
            // Built last, after the flags and tables above are set, from the same filterPara.
            this.conditionFilterStr = this.BuildConditionTabFilter(this.filterPara);
        }

        /// <summary>
        /// Returns the distinct dimension rows for the list view, or an empty table with no columns
        /// when neither the drill-down nor the direct filter applies.
        /// </summary>
        private DataTable GetStockDetailList(IRptParams filter)
        {
            DataTable resultTable = new DataTable();
            StringBuilder sb = new StringBuilder();
            DynamicObject dyCondition = null;
            Dictionary<string, object> ParentReportCurrentRow = null;
            // The temp table's column layout comes from CreateListTempTableSql. DBUtils returns
            // the actual session table name, which every later step must use.
            string tempTableSql = this.CreateListTempTableSql();
            string tempTableName = DBUtils.CreateSessionTemplateTable(base.Context, "TM_HS_StockInDetailList", tempTableSql);
            // Stays 0 unless a drill-down supplies the clicked row's FDIMID; it is passed on to
            // whichever filler runs.
            long fdimId = 0L;
            if (((Dictionary<string, object>)filter.CustomParams).ContainsKey("ParentReportCurrentRow"))
            {
                ParentReportCurrentRow = ((Dictionary<string, object>)filter.CustomParams)["ParentReportCurrentRow"] as Dictionary<string, object>;
                FilterParameter parentFilterPara = ((Dictionary<string, object>)filter.CustomParams)["ParentReportFilter"] as FilterParameter;
                dyCondition = parentFilterPara.CustomFilter;
                this.filterPara = parentFilterPara;
                // Clearing the parent's filter rows and filter string, and nulling the start and
                // end stock, keeps those conditions out of what InitParameter and the fillers read
                // later. The drilled row's FDIMID narrows the data instead.
                this.filterPara.FilterRows.Clear();
                this.filterPara.FilterString = string.Empty;
                dyCondition["STOCKID"] = null;
                dyCondition["ENDSTOCKID"] = null;

                // Throws if the parent row lacks FDIMID; a null value converts to 0.
                fdimId = Convert.ToInt64(ParentReportCurrentRow["FDIMID"]);
            }
            else if (filter.FilterParameter != null && filter.FilterParameter.CustomFilter != null && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                dyCondition = filter.FilterParameter.CustomFilter;
                this.filterPara = filter.FilterParameter;
            }
            if (dyCondition == null)
            {
                return resultTable;
            }

            // Runs only after filterPara has been assigned by one of the branches above, since it
            // reads that filter.
            InitParameter(filter);

            // By stock dimension one filler populates the temp table; any other display type uses
            // the accounting-dimension filler. Both receive the same condition, table name and
            // fdimId.
            if (this._dispalyDimType == DisplayDimType.ByStockDim)
            {
                CreateListMaterTempTable(dyCondition, tempTableName, fdimId);
            }
            else
            {
                CreateListMaterTempTableForAcctgDim(dyCondition, tempTableName, fdimId);
            }
            // DISTINCT collapses duplicate dimension rows that the filler may have written.
            sb.Append(" SELECT distinct  t.FDIMID , t.FACCTGSYSTEMID, t.FACCTGORGID,t.FACCTPOLICYID, t.FMATERIALID,t.FOWNERID,t.FSTOCKORGID,");
            sb.Append(" t.FSTOCKID,t.FSTOCKPLACEID,t.FACCTGRANGEID,unit.FNAME as FUNITID,t.FSTOCKSTATUSID,enumL1.FCAPTION  as FVALUATION");
            sb.AppendFormat(" FROM {0} t ", tempTableName);
            // A LEFT JOIN keeps rows without a unit name in the user's locale; their FUNITID comes
            // back null.
            sb.AppendFormat(" LEFT JOIN {0} unit on t.FUNITID = unit.FUNITID and unit.FLOCALEID={1}", "T_BD_UNIT_L", base.Context.UserLocale.LCID);
            // This INNER JOIN keeps only rows whose FVALUATION matches an item of the given enum
            // form id, so a row with an unmatched valuation value is dropped from the result.
            sb.AppendFormat(" inner join {0} enum1 on enum1.FID = '{1}' and enum1.FValue  = t.FVALUATION  ", "T_META_FORMENUMITEM", "eca675f6-d296-4ba9-b9df-170b7b286a73");
            sb.AppendFormat(" left join {0} enumL1 on enum1.FENUMID = enumL1.FENUMID  and  enumL1.FLOCALEID = {1} ", "T_META_FORMENUMITEM_L", base.Context.UserLocale.LCID);
            // Rows are returned in ascending material id order.
            sb.AppendFormat(" order by t.FMATERIALID asc ", new object[0]);
            // Only the first table of the result set is used.
            resultTable = DBUtils.ExecuteDataSet(base.Context, sb.ToString()).Tables[0];
            // The temp table is dropped right after its rows are read, inside the SessionScope
            // opened by GetList.
            DBUtils.DropSessionTemplateTable(base.Context, tempTableName);

            return resultTable;
        }

    }
}
