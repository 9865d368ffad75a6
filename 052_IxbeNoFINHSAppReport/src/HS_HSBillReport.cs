/*
 * Builds a cost accounting report of inventory documents. Filter settings decide the columns, the
 * summary fields and the title lines. BuilderReportSqlAndTempTable fills a session working table
 * from the split in/out stock sequence table and from accounting adjustment bills, adds auxiliary
 * property names, stock locations, voucher numbers and target costs, and can add subtotal rows per
 * group; it then copies the rows, sorted and formatted, into the report table. BuildFlexCondition
 * sets instance tuples that both insert queries read, so it must run before they are built;
 * UpdateFlexItem and UpdateTargetCost then fill only what those tuples left open. GetReportData
 * can later refresh edited rows in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.Contracts;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Enums;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 核算单据查询报表插件
    /// </summary>
    [System.ComponentModel.Description("核算单据查询报表插件")]
    public class HS_HSBillReport : AbstratCostReport
    {
        /// <summary>
        /// 单据状态枚举表ID
        /// </summary>
        private const string DocumentStatusEnumID = "868a81ef-bd35-4f98-a172-4e9293655411";
        /// <summary>
        /// 小计文本
        /// </summary>
        private string strSum
        {
            // InsertSumRows writes this localized label into FMaterialNO of every subtotal row, so
            // those rows show it in the material code column.
            get { return ResManager.LoadKDString("小计:", "003041000014852", SubSystemType.FIN, new object[0]); }
        }
        private List<SqlParam> custParam;
        /// <summary>
        /// 环节表
        /// </summary>
        protected string AcctgProcessTable { get; private set; }
        /// <summary>
        /// 出入库序列表
        /// </summary>
        protected string OutInStockSeqTable { get; private set; }
        /// <summary>
        /// 临时表数据量
        /// </summary>
        private int tempDataCount = 0;
        /// <summary>
        /// 过滤条件中是否包含了类型、日期等业务条件
        /// </summary>
        private bool hasConditionFilter;
        /// <summary>
        /// 辅助属性表【如果为空需要动态生成一个】
        /// </summary>
        Tuple<string, string> assiPropTable = Tuple.Create<string, string>(string.Empty, "N' '");
        /// <summary>
        /// 仓位表【如果为空需要动态生成一个】
        /// </summary>
        Tuple<string, string> stockLocTable = Tuple.Create<string, string>(string.Empty, "N' '");
        /// <summary>
        /// 凭证字号表【如果为空需要动态生成一个】
        /// </summary>
        Tuple<string, string> voucherNoTable = Tuple.Create<string, string>(string.Empty, "N' '");
        /// <summary>
        /// 目标成本表[表名，[FTARGETCOST,FDIFFAMOUNT,FDIFFRATE,FWARNINGRATE,FWARNINGRATEUP]]
        /// </summary>
        Tuple<string, List<string>> targetCostTable = Tuple.Create<string, List<string>>(string.Empty, new List<string>() { "0", "0", "0", "0", "0" });
        /// <summary>
        /// 数据量提示语句
        /// </summary>
        private string cardinarySql = "/*+ cardinality({0} {1}) */";
        /// <summary>
        /// 已经废弃，为了兼容保留
        /// </summary>
        [Obsolete("标准产品已支持按多期间查询，此方法不再起作用")]
        protected virtual bool UseHSTableView()
        {
            return false;
        }
        /// <summary>
        /// 获取条件字符串
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected virtual string GetCustomerFilterString(IRptParams filter)
        {
            // Year and period are encoded as year*100+period so that one comparison handles a
            // range crossing a year end. For a range from period 11 of one year to period 2 of the
            // next, period 12 of the first year encodes between the two bounds, where a check on
            // period alone would drop it. The method is virtual, and both the sequence filter and
            // the adjustment filter append its text against the alias OUTACCT.
            return string.Format(" and (OUTACCT.FYEAR*100+OUTACCT.FPERIOD) >= {0} and (OUTACCT.FYEAR*100+OUTACCT.FPERIOD) <= {1} ",
                this.Year * 100 + this.Period, this.EndYear * 100 + this.EndPeriod);
        }

        #region 基类属性重载
        /// <summary>
        /// 获取报表列标题
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // When AcctgSystemId is 0 the custom filter is not read, all three flags stay false,
            // and the full detail column set is built.
            bool byOwnerSrcBill = false;
            bool onlyShowColRow = false;
            // 是否显示目标成本
            bool isShowTargetCost = false;
            if (this.AcctgSystemId != 0)
            {
                DynamicObject customFilter = filter.FilterParameter.CustomFilter;
                // Convert.ToBoolean turns a null filter value into false, so an unset option
                // behaves as unchecked.
                byOwnerSrcBill = Convert.ToBoolean(customFilter["ByOwnerSrcBill"]);
                onlyShowColRow = Convert.ToBoolean(customFilter["OnlyShowColRow"]);
                isShowTargetCost = Convert.ToBoolean(customFilter["IsShowTargetCost"]);
            }

            ReportHeader reportHeader = new ReportHeader();
            // Subtotal-only mode, grouped by owner and source bill with only subtotal rows shown,
            // gets a short column set. These are the columns InsertSumRows fills: period, owner,
            // bill type, in/out direction, the label placed in the material code column, and
            // summed quantity and amount.
            if (byOwnerSrcBill && onlyShowColRow == true)
            {
                reportHeader.AddChild("FYEARPERIOD", new LocaleValue(ResManager.LoadKDString("会计期间", "003203000001324", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FOWNERNAME", new LocaleValue(ResManager.LoadKDString("货主", "003203000001231", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FSrcBillType", new LocaleValue(ResManager.LoadKDString("单据类型", "003203000001186", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FINOUTINDEX", new LocaleValue(ResManager.LoadKDString("出入库序列", "003203000001195", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FMaterialNO", new LocaleValue(ResManager.LoadKDString("物料编码", "003203000001204", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                // Quantity and amount are declared as decimal columns. These are the fields
                // GetSummaryColumnInfo sums and the decimal control list below formats.
                reportHeader.AddChild("fbaseqty", new LocaleValue(ResManager.LoadKDString("数量", "003041000000457", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.Sqldecimal, true);
                reportHeader.AddChild("FAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003041000000463", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.Sqldecimal, true);
            }
            else
            {
                // Detail mode shows one line per sequence row or adjustment entry, with the
                // descriptive names filled in by the insert queries and by UpdateFlexItem.
                reportHeader.AddChild("FYEARPERIOD", new LocaleValue(ResManager.LoadKDString("会计期间", "003203000001324", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FOWNERNAME", new LocaleValue(ResManager.LoadKDString("货主", "003203000001231", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FSrcBillType", new LocaleValue(ResManager.LoadKDString("单据类型", "003203000001186", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FBILLNO", new LocaleValue(ResManager.LoadKDString("单据编号", "003203000001189", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FVOUCHERBILLNO", new LocaleValue(ResManager.LoadKDString("凭证字号", "003041000018369", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FDeptId", new LocaleValue(ResManager.LoadKDString("部门", "003041000011139", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FBILLSEQID", new LocaleValue(ResManager.LoadKDString("单据行号", "003043000010750", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FGiveAway", new LocaleValue(ResManager.LoadKDString("是否赠品", "003203000001717", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FINOUTINDEX", new LocaleValue(ResManager.LoadKDString("出入库序列", "003203000001195", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FTransferDirect", new LocaleValue(ResManager.LoadKDString("调拨方向", "003203000001198", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FSTOCKSTATUSID", new LocaleValue(ResManager.LoadKDString("库存状态", "003203000001201", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FMaterialNO", new LocaleValue(ResManager.LoadKDString("物料编码", "003203000001204", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FMaterialName", new LocaleValue(ResManager.LoadKDString("物料名称", "003203000001207", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FMaterialGroup", new LocaleValue(ResManager.LoadKDString("物料分组", "003203000017520", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FMODEL", new LocaleValue(ResManager.LoadKDString("规格型号", "003203000001210", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FUNITID", new LocaleValue(ResManager.LoadKDString("基本单位", "003203000001213", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FLOTNO", new LocaleValue(ResManager.LoadKDString("批号", "003203000001216", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FBOMId", new LocaleValue(ResManager.LoadKDString("BOM版本", "003041000010496", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FPlanTrack", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "003203000001222", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FItemNumber", new LocaleValue(ResManager.LoadKDString("项目编号", "003203000001225", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FAidPropertyName", new LocaleValue(ResManager.LoadKDString("辅助属性", "003203000001228", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FCategoryID", new LocaleValue(ResManager.LoadKDString("存货类别", "003041000011023", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("fbaseqty", new LocaleValue(ResManager.LoadKDString("数量", "003041000000457", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.Sqldecimal, true);
                reportHeader.AddChild("FPRICE", new LocaleValue(ResManager.LoadKDString("单价", "003041000000460", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.Sqldecimal, true);
                reportHeader.AddChild("FAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003041000000463", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.Sqldecimal, true);
                reportHeader.AddChild("FSTOCKORGNAME", new LocaleValue(ResManager.LoadKDString("库存组织", "003203000001234", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FSTOCKNAME", new LocaleValue(ResManager.LoadKDString("仓库", "003203000001237", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FSTOCKPLACENAME", new LocaleValue(ResManager.LoadKDString("仓位", "003203000001240", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FSTOCKSTATUSID", new LocaleValue(ResManager.LoadKDString("库存状态", "003203000001201", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("facctgrangeno", new LocaleValue(ResManager.LoadKDString("核算范围编码", "003203000001291", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("facctgrangename", new LocaleValue(ResManager.LoadKDString("核算范围名称", "003203000001246", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FDocumentStatus", new LocaleValue(ResManager.LoadKDString("单据状态", "003203000001249", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("fbusinessdate", new LocaleValue(ResManager.LoadKDString("业务日期", "003203000001252", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlSmalldatetime, true);
                reportHeader.AddChild("FACCTGPRICESOURCE", new LocaleValue(ResManager.LoadKDString("成本来源", "003041000021540", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
                reportHeader.AddChild("FACCTGPRICEDATE", new LocaleValue(ResManager.LoadKDString("成本赋值日期", "003041000021541", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDatetime, true);
                reportHeader.AddChild("FACCTGVOUCHERDATE", new LocaleValue(ResManager.LoadKDString("凭证生成日期", "003041000021542", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDatetime, true);
            }

            // The target cost columns are added in either mode when the option is set. Their
            // values come from the targetCostTable expressions or from UpdateTargetCost, and they
            // stay at the table default 0 otherwise.
            if (isShowTargetCost)
            {
                reportHeader.AddChild("FTARGETCOST", new LocaleValue(ResManager.LoadKDString("目标成本", "003041000036049", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.Sqldecimal, true);
                reportHeader.AddChild("FDIFFAMOUNT", new LocaleValue(ResManager.LoadKDString("差异金额", "003203000017295", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.Sqldecimal, true);
                reportHeader.AddChild("FDIFFRATE", new LocaleValue(ResManager.LoadKDString("差异率", "003041000036050", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.Sqldecimal, true);
            }

            // Each entry pairs a displayed column with a column that holds its digit count.
            // fbaseqty uses the per-row FQTYDIGITS, taken from the unit's precision. FPRICE uses
            // FPRICEDIGITS and FAMOUNT uses FDIGITS; TransferToRptTempTable writes both as
            // constants from the user's price and amount digit settings.
            List<DecimalControlField> accountingDecimalField = new List<DecimalControlField>();
            DecimalControlField qtyDecimalControl = new DecimalControlField();
            qtyDecimalControl.ByDecimalControlFieldName = "fbaseqty";
            qtyDecimalControl.DecimalControlFieldName = "FQTYDIGITS";
            DecimalControlField priceDecimalControl = new DecimalControlField();
            priceDecimalControl.ByDecimalControlFieldName = "FPRICE";
            priceDecimalControl.DecimalControlFieldName = "FPRICEDIGITS";
            DecimalControlField amountDecimalControl = new DecimalControlField();
            amountDecimalControl.ByDecimalControlFieldName = "FAMOUNT";
            amountDecimalControl.DecimalControlFieldName = "FDIGITS";
            accountingDecimalField.Add(qtyDecimalControl);
            accountingDecimalField.Add(priceDecimalControl);
            accountingDecimalField.Add(amountDecimalControl);
            //成本的输出
            accountingDecimalField.Add(new DecimalControlField("FPRICEDIGITS","FTARGETCOST"));
            // The difference amount is a price difference, so like the target cost it is paired
            // with the price digit column. The difference rate has no entry in this list.
            accountingDecimalField.Add(new DecimalControlField("FPRICEDIGITS", "FDIFFAMOUNT"));
            // The list is assigned to ReportProperty, so each header request replaces the previous
            // settings.
            this.ReportProperty.DecimalControlFieldList = accountingDecimalField;
            return reportHeader;
        }

        /// <summary>
        /// 生成报表临时表：先构造出入库序列及会计调整单数据，再补充辅助资料、目标成本及分组小计，最后转入报表临时表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // Base preparation runs first. BuildTempTable later asks base.GetTable for the split
            // names of the two tables that AddNeedSplitTable lists.
            base.BuilderReportSqlAndTempTable(filter, tableName);

            // Creating and dropping the session working table both happen inside this one
            // SessionScope.
            using (new SessionScope())
            {
                // Both insert queries write into this table without naming target columns. The
                // column order in CreateTempTableSql must therefore match the select lists of
                // GetOutInSeqSql and GetAdjustSql position by position.
                string tempTableSql = CreateTempTableSql();
                string tempTableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_HS_BillReport", tempTableSql);
                // When no accounting system is chosen this returns at once, and every later step
                // works on an empty table.
                BuildTempTable(tempTableName, filter);

                // 动态生成源临时表所没有的数据行
                UpdateFlexItem(tempTableName, filter);

                //目标成本数据处理
                UpdateTargetCost(tempTableName,filter);

                // Subtotals are inserted after UpdateFlexItem and UpdateTargetCost have filled the
                // detail rows. The sums then cover final amounts, and the subtotal rows pass
                // through the same transfer and sort as the detail rows.
                InsertSumRows(tempTableName, filter);
                // Copies the working table into the report table tableName. The report reads only
                // tableName after this point.
                TransferToRptTempTable(tableName, tempTableName, filter);

                // The working table is dropped as soon as its rows have been copied.
                DBUtils.DropSessionTemplateTable(this.Context, tempTableName);
                // The auxiliary property helper is dropped only when BuildFlexCondition created it
                // as a temp table. T_HS_AUXPROPCACHEMANAGE is the permanent cache table that
                // BuildFlexCondition falls back to, so it is kept.
                if(!string.IsNullOrWhiteSpace(assiPropTable.Item1) && !StringUtils.EqualsIgnoreCase(assiPropTable.Item1, "T_HS_AUXPROPCACHEMANAGE"))
                {
                    // 删除此临时表
                    CommonFunction.DropTempTable(this.Context, assiPropTable.Item1, true);
                }

                // When the stock location helper is set, it is always a temp table created in
                // BuildFlexCondition. voucherNoTable holds a subquery text rather than a table, so
                // there is nothing to drop for it.
                if(!string.IsNullOrWhiteSpace(stockLocTable.Item1))
                {
                    // 删除此临时表
                    CommonFunction.DropTempTable(this.Context, stockLocTable.Item1, true);
                }
            }
        }
        #endregion

        /// <summary>
        /// 获取报表标题
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Without an accounting system no titles are built and null is returned.
            if (this.AcctgSystemId != 0)
            {
                var customFilter = filter.FilterParameter.CustomFilter;

                ReportTitles reportTitles = new ReportTitles();
                // These lines cast the reference fields to DynamicObject and read Name. The
                // system, organisation and policy fields must therefore be filled whenever
                // AcctgSystemId is non-zero.
                reportTitles.AddTitle("FAcctSysName", (customFilter["ACCTGSYSTEMID"] as DynamicObject)["Name"].ToString());
                reportTitles.AddTitle("FAcctOrgName", (customFilter["ACCTGORGID"] as DynamicObject)["Name"].ToString());
                reportTitles.AddTitle("FACCTPOLICYNAME", (customFilter["ACCTPOLICYID"] as DynamicObject)["Name"].ToString());
                // The period range in the title uses the same base year and period values that
                // GetCustomerFilterString encodes for the queries.
                reportTitles.AddTitle("FPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期-{2}年第{3}期", "003203000001321", SubSystemType.FIN, new object[0]), base.Year, base.Period, base.EndYear, base.EndPeriod));
                // When no currency is chosen, the title shows the local currency's name in the
                // user's language. If the lookup finds nothing, the title is an empty string.
                if (customFilter["FCURRENCYID"] != null)
                    reportTitles.AddTitle("FCURRENCYID", (customFilter["FCURRENCYID"] as DynamicObject)["Name"].ToString());
                else
                {
                    // LocalCurrencyId and the locale id are numbers formatted directly into the
                    // query text.
                    string sql = string.Format(@"select FName from {2} currencyL where currencyL.FLOCALEID = {1} and FCURRENCYID = {0}", LocalCurrencyId, Context.UserLocale.LCID, "T_BD_CURRENCY_L");
                    reportTitles.AddTitle("FCURRENCYID", DBUtils.ExecuteScalar<string>(this.Context, sql, ""));
                }

                return reportTitles;
            }
            return null;
        }

        /// <summary>
        /// 实现非固定表头的金额字段小计，除现结外的小计，全部采用客户端小计逻辑
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            bool byOwnerSrcBill = false;
            bool onlyShowColRow = false;
            if (this.AcctgSystemId != 0)
            {
                DynamicObject customFilter = filter.FilterParameter.CustomFilter;
                byOwnerSrcBill = Convert.ToBoolean(customFilter["ByOwnerSrcBill"]);
                onlyShowColRow = Convert.ToBoolean(customFilter["OnlyShowColRow"]);
            }

            // Grouped detail mode returns no summary fields. Its data already holds the
            // InsertSumRows subtotal rows, and a column total would add them to the detail rows
            // they summarise. In every other mode, subtotal-only included, quantity and amount are
            // summed.
            if(byOwnerSrcBill && onlyShowColRow == false)
            {
                return null;
            }

            return new List<SummaryField>()
            {
                new SummaryField("fbaseqty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                new SummaryField("FAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM)
            };
        }

        /// <summary>
        /// 清空源数据
        /// </summary>
        public override void DropTempTable()
        {
            // While DetailReportId is set, the base drop is skipped and the report tables stay in
            // place. GetReportData clears the id on the next data request, and after that the drop
            // takes place again.
            if (string.IsNullOrWhiteSpace(base.ReportProperty.DetailReportId))
            {
                base.DropTempTable();
            }
        }

        /// <summary>
        /// 获取报表分页数据之前的公集处理
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            // Runs only when DetailReportId is set. Clearing the id means later requests go
            // straight to the base read.
            if(!string.IsNullOrWhiteSpace(base.ReportProperty.DetailReportId))
            {
                // 请勿显示钻上处理
                base.ReportProperty.DetailReportId = null;
                // 会计核算单据单据界面编辑核算成本后处理
                object obj = null;
                // HSBILLSEQIDS carries the sequence entry ids edited in the bill. The option value
                // must be a List<long>; the as-cast passes anything else on as null.
                if (filter.FilterParameter.CustomOption.TryGetValue("HSBILLSEQIDS", out obj))
                {
                    // 移除此参数，否则会影响数据取数，会直接取实时的表
                    filter.FilterParameter.CustomOption.Remove("HSBILLSEQIDS");

                    // Refreshes the affected rows inside the already built report table instead of
                    // rebuilding the report, and then the base read pages the updated data.
                    UpdateAmountAfterBillEdit(tablename, obj as List<long>);
                }
            }
            return base.GetReportData(tablename, filter);
        }

        /// <summary>
        /// 需要拆分的表
        /// </summary>
        /// <returns></returns>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            // Both tables the report reads through GetTable are declared here, with no flag value.
            // BuildTempTable and UpdateAmountAfterBillEdit look up their split names by exactly
            // these keys.
            return new List<Tuple<string, bool?>>()
            {
                new Tuple<string, bool?>("T_HS_OutInStockSeq", default(bool?)),
                new Tuple<string, bool?>("T_HS_AcctgProcess", default(bool?))
            };
        }

        /// <summary>
        /// 分组合计
        /// </summary>
        /// <param name="tempTableName"></param>
        /// <param name="filter"></param>
        private void InsertSumRows(string tempTableName, IRptParams filter)
        {
            bool byOwnerSrcBill = false;
            if (this.AcctgSystemId != 0)
            {
                DynamicObject customFilter = filter.FilterParameter.CustomFilter;
                byOwnerSrcBill = Convert.ToBoolean(customFilter["ByOwnerSrcBill"]);
            }

            // Only grouping by owner and source bill produces subtotal rows.
            if (!byOwnerSrcBill)
                return;

            StringBuilder strSql = new StringBuilder();
            // One subtotal row is added per year, period, owner, source bill type and in/out
            // direction. It carries FOrderBy '1', while detail rows carry '0'. With two outbound
            // rows of amount 10 and 5 in one group, the result is a single row with FAMOUNT 15,
            // FINOUTINDEX '0' and the localized subtotal label.
            strSql.AppendFormat(" insert  /*+append*/  into {0}(FYEAR,FPERIOD,FOwnerNO,FOwnerName,fsrcbilltypeid,FSrcBillType,FINOUTINDEX,FMaterialNO,FOrderBy,fbaseqty,FAMOUNT)", tempTableName);
            strSql.AppendFormat(" select FYEAR,FPERIOD,FOwnerNO,FOwnerName,fsrcbilltypeid,FSrcBillType,FINOUTINDEX,N'{0}','1',sum(fbaseqty) as fbaseqty,sum(FAMOUNT) as FAMOUNT", strSum);
            strSql.AppendFormat(" from {0} group by FYEAR,FPERIOD,FOwnerNO,FOwnerName,fsrcbilltypeid,FSrcBillType,FINOUTINDEX", tempTableName);

            // Columns not listed stay NULL or take their table defaults; the target cost columns,
            // for example, default to 0. TransferToRptTempTable relies on the '1' in FOrderBy to
            // sort these rows and, in subtotal-only mode, to select them.
            DBUtils.Execute(this.Context, strSql.ToString());
        }

        /// <summary>
        /// 组织报表查询sql
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tempTableName"></param>
        /// <returns></returns>
        private string GetOutInSeqSql(IRptParams filter, string tempTableName)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" insert /*+append*/ into {0} ", tempTableName);
            // When the user has filter rows, the whole select is wrapped as derived table T.
            // FilterString is written against report column names, so it can only be applied to
            // the computed aliases of the outer query.
            if (this.hasConditionFilter)
            {
                sb.Append(" select * from ( ");
            }
            // Rows whose FINDEXENTRYID is 32 are reported as outbound ('0') whatever FINOUTINDEX
            // they carry, and their amount is negated further down, so they subtract in sums.
            sb.AppendFormat(" SELECT OUTACCT.FYEAR,OUTACCT.FPERIOD,Material.FMasterID,process.FENTRYID FProcessEntryId, seq.FEntryId as FSeqEntryId, seq.FSEQ, case when (seq.FINDEXENTRYID = 32) then '0' else seq.FINOUTINDEX end as FINOUTINDEX,");
            // FVOUCHERBILLNO is either a blank literal or the ASSITVOUCHER column expression,
            // depending on what BuildFlexCondition put into voucherNoTable. The location,
            // auxiliary property and target cost columns below follow the same pattern, and each
            // alias they use is joined near the end only in the matching case.
            sb.AppendFormat("  FOUTINSTOCKTYPE,{0} AS FVOUCHERBILLNO, seq.FBILLTYPEID fsrcbilltypeid,BillType_L.FName as FSrcBillType, FBILLFROMID,",
                voucherNoTable.Item2);
            sb.AppendFormat("  FBILLID,FBillEntryId, seq.FBILLNO, FBILLSEQID, isnull(bom.FNumber,N' ') as FBOMId,dim.FMtoNo as FPlanTrack,dim.FPROJECTNO as FItemNumber, seq.FBASEUNITID,");
            sb.AppendFormat("  unitL.FName as FUNITID, ISNULL(batch.FNumber,' ') as FLOTNO,dim.FAuxPropId fassipropertyid, dim.FCARGOOWNERTYPE fownertype, N' ' as FSEQNO, seq.FQTY fbaseqty,");
            // For example, an FACCTGAMOUNT of 100 on a row with FINDEXENTRYID 32 is stored as
            // -100, and its price keeps its sign.
            sb.AppendFormat("  FACCTGPRICE as FPRICE,case when (seq.FINDEXENTRYID = 32) then 0-FACCTGAMOUNT else FACCTGAMOUNT end as FAMOUNT, ");
            sb.AppendFormat("  acctgRange.FNumber as FACCTGRANGENO,acctgRangeL.FName as FACCTGRANGENAME, dim.FAuxPropId as FAidPropertyId, FBillDate fbusinessdate, ");
            sb.AppendFormat("  Material.Fnumber as FMaterialNO,MaterialL.FName as FMaterialName,isnull(matgruopL.FNAME,N' ') as FMaterialGroup,MaterialL.FSPECIFICATION as FMODEL ,OwnerOrgs.FNumber as FOWNERNO,");
            sb.AppendFormat("  OwnerOrgsL.FName as FOwnerName,StockOrgs.FNumber as FSTOCKORGNO,StockOrgsL.FName as FStockOrgName,stock.FNumber as FStockNo, stockL.FName as FStockName,");
            sb.AppendFormat("  dim.FStockLocId as FStockPlaceId,N' ' as FSTOCKPLACENO,{0} as FSTOCKPLACENAME,enumItemL.FCAPTION as  FDocumentStatus,",
                stockLocTable.Item2);
            sb.AppendFormat("  {0} as FAidPropertyName , seq.FTransferBizType,seq.FTransferDirect,stockdim.FStockState,dim.FSTOCKSTATUSID ,cald.FACCTSYSTEMID as FACCTSYSTEMID,",
                assiPropTable.Item2);
            // FISVOUCHER starts at 0 here. UpdateFlexItem passes this column's name to the voucher
            // number update.
            sb.AppendFormat("  cald.FFinOrgID  as FACCTORGID, cald.FACCTPOLICYID as FACCTPOLICYID, 0 as FISVOUCHER,  seq.FTransferDirect FTransferDirectHide,unit.FPRECISION as FQtyDigits,seq.FGiveAway,");
            // FHasAdjustBill starts at '0' with a blank bill number; the merge at the end of
            // BuildTempTable sets both. FOrderBy '0' marks a detail row.
            sb.AppendFormat("  '0' as FHasAdjustBill,' ' as FAdjustBillNo,isnull(dept_L.FName,N' ') as FDeptId,isnull(gory_L.FName,N' ') as FCategoryID,'0' as FOrderBy,seq.FISSETTLE,");
            // The five target cost columns are the constant 0 unless targetCostTable holds the
            // join expressions built in BuildFlexCondition. They are read by index in the order
            // target, difference amount, difference rate, lower warning rate, upper warning rate.
            sb.AppendFormat("  dim.FENTRYID AS FINIVDIMEENTRYID,{0} as FTARGETCOST,{1} AS FDIFFAMOUNT,{2} AS FDIFFRATE, ",
                targetCostTable.Item2[0], targetCostTable.Item2[1], targetCostTable.Item2[2]);
            sb.AppendFormat("  {0} AS FWARNINGRATE,{1} AS FWARNINGRATEUP,seq.FACCTGPRICESOURCE,seq.FACCTGPRICEDATE,seq.FACCTGVOUCHERDATE ",
                targetCostTable.Item2[3], targetCostTable.Item2[4]);
            // OutInStockSeqTable and AcctgProcessTable are the split names that BuildTempTable
            // sets before it calls this method.
            sb.AppendFormat(" FROM {0} seq ", OutInStockSeqTable);
            // Inner joins here and below drop a sequence row that lacks its inventory dimension,
            // process entry, stock dimension, output accounting header, calculation dimension,
            // accounting range, material, category or document status item.
            sb.AppendFormat(" inner join {0} dim on seq.FDimeEntryId = dim.FEntryId ", "T_HS_InivStockDimension");
            sb.AppendFormat(" left join {0} dept_L on seq.FDEPTID = dept_L.FDEPTID and dept_L.FLOCALEID = {1}",
                "T_BD_DEPARTMENT_L", this.Context.UserLocale.LCID);
            sb.AppendFormat(" INNER JOIN {0} process ON process.FEntryId = seq.FPROCESSENTRYID  ", AcctgProcessTable);
            sb.AppendFormat(" inner join {0} stockDim on process.FDimeEntryId = stockDim.FEntryId ", "T_HS_StockDimension");
            // The output accounting header supplies the year and period. Its calculation dimension
            // supplies the accounting system, organisation and policy that the where clause tests.
            sb.AppendFormat(" INNER JOIN {0} outacct ON outacct.FID = process.FID ", "T_HS_OUTACCTG");
            sb.AppendFormat(" inner join {0} cald  on outacct.FDIMENSIONID=cald.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
            sb.AppendFormat(" inner join {0} acctgRange on acctgRange.FACCTGRANGEID = stockDim.FAcctgRangeId ", "T_HS_ACCTGRANGE");
            sb.AppendFormat(" left join {0} acctgRangeL on acctgRangeL.FACCTGRANGEID = stockDim.FAcctgRangeId and acctgRangeL.FLOCALEID = {1}  ",
                "T_HS_ACCTGRANGE_L", this.Context.UserLocale.LCID);
            sb.AppendFormat(" left join {0} BillType_L on BillType_L.FBILLTYPEID = seq.FBILLTYPEID and BillType_L.FLOCALEID = {1}", "T_BAS_BILLTYPE_L", this.Context.UserLocale.LCID);
            sb.AppendFormat(" inner join {0} material on material.fmaterialID = dim.fmaterialID ", "t_bd_Material");
            // This helper adds the join that defines the alias materialBase, which the category
            // join on the next lines depends on.
            sb.Append(CommonFunction.GetMatertypeSqlByAcctgOrgId(this.Context, AcctgOrgId, "material", "materialBase", new List<string> { "FBASEUNITID" }));
            sb.AppendFormat(" left join {0} matgruopL on material.FMATERIALGROUP=matgruopL.FID and matgruopL.FLOCALEID={1}", "T_BD_MATERIALGROUP_L", this.Context.UserLocale.LCID);
            sb.AppendFormat(" inner join {0} gory on materialBase.FCATEGORYID = gory.FCATEGORYID", "T_BD_MATERIALCATEGORY");
            sb.AppendFormat(" left join {0} gory_L on gory.FCATEGORYID = gory_L.FCATEGORYID and gory_L.FLOCALEID = {1}", "T_BD_MATERIALCATEGORY_L", this.Context.UserLocale.LCID);
            sb.AppendFormat(" left join {0} materialL on materialL.FUSEORGID = material.FUSEORGID AND materialL.FMaterialID =Material.FMATERIALID  and MaterialL.FLOCALEID = {1}  ",
                "t_bd_Material_l", this.Context.UserLocale.LCID);
            sb.AppendFormat(" left join {0} StockOrgs on StockOrgs.FORGID = dim.FStockOrgId ",
                "T_ORG_ORGANIZATIONS");
            sb.AppendFormat(" left join {0} StockOrgsL on StockOrgsL.FORGID = StockOrgs.FORGID and StockOrgsL.FLOCALEID = {1}  ",
                "T_ORG_ORGANIZATIONS_L", this.Context.UserLocale.LCID);
            sb.AppendFormat(" left join {0} OwnerOrgs on OwnerOrgs.FORGID = dim.FCargoOwnerId ",
                "T_ORG_ORGANIZATIONS");
            sb.AppendFormat(" left join {0} OwnerOrgsL on OwnerOrgsL.FORGID = dim.FCargoOwnerId  and OwnerOrgsL.FLOCALEID = {1}  ",
                "T_ORG_ORGANIZATIONS_L", this.Context.UserLocale.LCID);
            sb.AppendFormat(" left join {0} batch on batch.FLOTID = dim.FLOT  ", "T_BD_LOTMASTER");
            sb.AppendFormat(" left join {0} stock on stock.FStockId = dim.FStockID ", "t_BD_Stock");
            sb.AppendFormat(" left join {0} stockL on stockL.FStockId = stock.FStockId and stockL.FLOCALEID = {1}  ",
                "t_BD_Stock_L", this.Context.UserLocale.LCID);
            sb.AppendFormat(" left join {0} unit on unit.funitid = seq.FBASEUNITID ", "T_BD_UNIT");
            sb.AppendFormat(" left join {0} unitL on unitL.funitid = seq.FBASEUNITID and unitL.FLOCALEID = {1}  ",
                "T_BD_UNIT_L", this.Context.UserLocale.LCID);
            sb.AppendFormat(" left join {0} bom on bom.FID = dim.FBOMID ", "t_eng_bom");
            // The status code of each row is matched to an item of the document status enum, and
            // the localized caption is then joined by locale.
            sb.AppendFormat(" inner join {0} enumItem on enumItem.fid = '{1}' and enumItem.FVALUE = seq.FDocumentStatus ",
                "T_META_FORMENUMITEM", DocumentStatusEnumID);
            sb.AppendFormat(" left join {0} enumItemL on enumItemL.FENUMID = enumItem.FENUMID and enumItemL.FLOCALEID = {1} ",
                "T_META_FORMENUMITEM_L", this.Context.UserLocale.LCID);

            // Each optional helper is joined only when its name was set. The column expressions
            // above refer to its alias only in that case and use a blank literal otherwise, so the
            // two must stay in step.
            if (!string.IsNullOrWhiteSpace(assiPropTable.Item1))
            {
                sb.AppendFormat(" left join {0} ASSITAUX on dim.FAUXPROPID = ASSITAUX.FASSIPROPID ", assiPropTable.Item1);
            }
            if (!string.IsNullOrWhiteSpace(stockLocTable.Item1))
            {
                sb.AppendFormat(" left join {0} ASSITLOC on dim.FSTOCKLOCID = ASSITLOC.FSTOCKPLACEID ", stockLocTable.Item1);
            }
            if (!string.IsNullOrWhiteSpace(voucherNoTable.Item1))
            {
                // Vouchers are matched on source bill id and on the bill form key held in
                // FBILLFROMID. Here voucherNoTable.Item1 is a parenthesised subquery, not a table
                // name.
                sb.AppendFormat(" left join {0} ASSITVOUCHER on seq.FBILLID = ASSITVOUCHER.FSOURCEBILLID and seq.FBILLFROMID = ASSITVOUCHER.FSOURCEBILLKEY  ", voucherNoTable.Item1);
            }
            if (!string.IsNullOrWhiteSpace(targetCostTable.Item1))
            {
                sb.AppendFormat(" left join {0} ASSITTTARGET on seq.FENTRYID = ASSITTTARGET.FSEQENTRYID ", targetCostTable.Item1);
            }
            // Adds the where clause with the accounting keys, the period range and the quick
            // filter conditions.
            sb.AppendLine(this.BuildSeqQuickFilterSQL(filter));

            if (this.hasConditionFilter)
            {
                // Closes the derived table and applies the user's filter string as it stands
                // against the inner aliases.
                sb.Append(" ) T where ");
                sb.AppendLine(filter.FilterParameter.FilterString);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 构造出入库查询条件
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        private string BuildSeqQuickFilterSQL(IRptParams filter)
        {
            StringBuilder sb = new StringBuilder();
            // Quick filter conditions are built only when an accounting system is chosen;
            // otherwise the else branch makes the query return nothing.
            if (this.AcctgSystemId != 0)
            {
                var customFilter = filter.FilterParameter.CustomFilter;
                // All three accounting keys must match the calculation dimension. They are numeric
                // and are formatted directly into the text.
                sb.AppendFormat(" where cald.FACCTSYSTEMID = {0} and cald.FFinOrgID = {1} and cald.FACCTPOLICYID={2}  ",
                this.AcctgSystemId, this.AcctgOrgId, this.AcctPolicyId);
                // The period range from GetCustomerFilterString is added here, against the output
                // accounting header.
                sb.AppendFormat(this.GetCustomerFilterString(filter));
                // Convert.ToInt64 turns a null reference id into 0, and an id of 0 adds no
                // condition, so an empty reference field does not restrict the rows.
                if (Convert.ToInt64(customFilter["ACCTGRANGEID_Id"]) != 0)
                {
                    sb.AppendFormat(" and stockdim.FAcctgRangeId={0} ", customFilter["ACCTGRANGEID_Id"]);
                }
                if (Convert.ToInt64(customFilter["STOCKORGID_Id"]) != 0)
                {
                    sb.AppendFormat(" and dim.FStockOrgId={0} ", customFilter["STOCKORGID_Id"]);
                }
                if (Convert.ToInt64(customFilter["STOCKID_Id"]) != 0)
                {
                    sb.AppendFormat(" and dim.FStockID={0} ", customFilter["STOCKID_Id"]);
                }
                if (Convert.ToInt64(customFilter["OwnerID_Id"]) != 0)
                {
                    sb.AppendFormat(" and dim.FCargoOwnerId={0} ", customFilter["OwnerID_Id"]);
                }
                // The bill number range compares strings, so '10' sorts before '9'. SqlText
                // doubles any quote inside the value.
                if (customFilter["BILLNO"] != null && !string.IsNullOrEmpty(customFilter["BILLNO"].ToString()))
                {
                    sb.AppendFormat(" and seq.FBILLNO>='{0}' ", SqlText(customFilter["BILLNO"]));
                }
                if (customFilter["ENDBILLNO"] != null && !string.IsNullOrEmpty(customFilter["ENDBILLNO"].ToString()))
                {
                    sb.AppendFormat(" and seq.FBILLNO<='{0}' ", SqlText(customFilter["ENDBILLNO"]));
                }
                if (Convert.ToInt64(customFilter["FCategoryID_Id"]) != 0)
                {
                    sb.AppendFormat(" and  gory.FNumber>='{0}' ", SqlText(((DynamicObject)customFilter["FCategoryID"])["Number"]));
                }
                if (Convert.ToInt64(customFilter["FENDCategoryID_Id"]) != 0)
                {
                    sb.AppendFormat(" and  gory.FNumber<='{0}' ", SqlText(((DynamicObject)customFilter["FENDCategoryID"])["Number"]));
                }
                if (Convert.ToInt64(customFilter["MATERIALID_Id"]) != 0)
                {
                    sb.AppendFormat(" and  material.FNumber>='{0}' ", SqlText(((DynamicObject)customFilter["MATERIALID"])["Number"]));
                }
                if (Convert.ToInt64(customFilter["ENDMATERIALID_Id"]) != 0)
                {
                    sb.AppendFormat(" and  material.FNumber<='{0}' ", SqlText(((DynamicObject)customFilter["ENDMATERIALID"])["Number"]));
                }
                // The amount bounds test the accounting amount as stored, before the sign change
                // applied to rows with FINDEXENTRYID 32.
                if (customFilter["Amount"] != null)
                {
                    sb.AppendFormat(" and seq.FAcctgAmount>={0} ", Convert.ToDecimal(customFilter["Amount"]));
                }
                if (customFilter["EndAmount"] != null)
                {
                    sb.AppendFormat(" and seq.FAcctgAmount<={0} ", Convert.ToDecimal(customFilter["EndAmount"]));
                }
                // Several selected lots give an exact IN list with duplicates removed. A single
                // lot acts as the lower bound of a range whose upper bound is ENDLOTID. For
                // example, lots A and B give in ('A','B'), while lot A alone with end lot C gives
                // >= 'A' and <= 'C'.
                if (!ListUtils.IsEmpty(customFilter["LOTIDS"] as DynamicObjectCollection))
                {
                    DynamicObjectCollection lots = customFilter["LOTIDS"] as DynamicObjectCollection;
                    if (lots.Count > 1)
                    {
                        List<string> lotids = lots.Select(i => SqlText((i["LOTIDS"] as DynamicObject)["NUMBER"])).Distinct().ToList();
                        sb.AppendFormat(" and batch.FNUMBER in ('{0}') ", string.Join("','", lotids));
                    }
                    else if (lots.Count == 1)
                    {
                        sb.AppendFormat(" and batch.FNUMBER >= N'{0}' ", SqlText((lots[0]["LOTIDS"] as DynamicObject)["NUMBER"]));
                    }
                }

                if (customFilter["ENDLOTID"] != null)
                {
                    sb.AppendFormat(" and batch.FNUMBER <= N'{0}' ", SqlText((customFilter["ENDLOTID"] as DynamicObject)["NUMBER"]));
                }

                // The BOM selection follows the lot pattern: several numbers form an IN list, and
                // one number is a lower bound paired with ENDBOMID.
                if (!ListUtils.IsEmpty(customFilter["BOMIDS"] as DynamicObjectCollection))
                {
                    DynamicObjectCollection boms = customFilter["BOMIDS"] as DynamicObjectCollection;
                    if (boms.Count > 1)
                    {
                        List<string> bomIds = boms.Select(i => SqlText((i["BOMIDS"] as DynamicObject)["NUMBER"])).Distinct().ToList();
                        sb.AppendFormat(" and bom.FNUMBER in ('{0}') ", string.Join("','", bomIds));
                    }
                    else if (boms.Count == 1)
                    {
                        sb.AppendFormat(" and bom.FNUMBER >= N'{0}' ", SqlText((boms[0]["BOMIDS"] as DynamicObject)["NUMBER"]));
                    }
                }
                if (customFilter["ENDBOMID"] != null)
                {
                    sb.AppendFormat(" and bom.FNUMBER <= N'{0}' ", SqlText((customFilter["ENDBOMID"] as DynamicObject)["NUMBER"]));
                }
                // The MTO number range compares the dimension's FMTONO as text and applies only to
                // non-blank values.
                if (!string.IsNullOrWhiteSpace(Convert.ToString(customFilter["MTONO"])))
                {
                    sb.AppendFormat(" and dim.FMTONO >= '{0}' ", SqlText(customFilter["MTONO"]));
                }
                if (!string.IsNullOrWhiteSpace(Convert.ToString(customFilter["ENDMTONO"])))
                {
                    sb.AppendFormat(" and dim.FMTONO <= '{0}' ", SqlText(customFilter["ENDMTONO"]));
                }
                // The date bounds are converted with ToKSQlFormat and compared with the sequence
                // bill date, inclusive at both ends.
                if (customFilter["DATE"] != null)
                {
                    sb.AppendFormat(" and seq.FBILLDATE >= {0} ", DateTimeFormatUtils.ToKSQlFormat(Convert.ToDateTime(customFilter["DATE"])));
                }
                if (customFilter["ENDDATE"] != null)
                {
                    sb.AppendFormat(" and seq.FBILLDATE <= {0} ", DateTimeFormatUtils.ToKSQlFormat(Convert.ToDateTime(customFilter["ENDDATE"])));
                }
                // The material group range compares the localized group name, not a number.
                if (customFilter["MaterialGroup"] != null)
                {
                    sb.AppendFormat(" and matgruopL.FNAME >= '{0}' ", SqlText(((DynamicObject)customFilter["MaterialGroup"])["NAME"]));
                }
                if (customFilter["ENDMaterialGroup"] != null)
                {
                    sb.AppendFormat(" and matgruopL.FNAME <= '{0}' ", SqlText(((DynamicObject)customFilter["ENdMaterialGroup"])["NAME"]));
                }
                // The status comparison ignores case. UN_AUDIT selects every status except 'C', C
                // selects exactly 'C', and any other value adds no condition.
                if (customFilter["DocumentStatus"] != null && !string.IsNullOrEmpty(customFilter["DocumentStatus"].ToString()))
                {
                    switch (customFilter["DocumentStatus"].ToString().ToUpperInvariant())
                    {
                        case "UN_AUDIT":
                            sb.AppendFormat(" and seq.FDocumentStatus <> '{0}' ", "C");
                            break;
                        case "C":
                            sb.AppendFormat(" and seq.FDocumentStatus = '{0}' ", customFilter["DocumentStatus"]);
                            break;
                    }
                }
                // Blank bill type ids are skipped. The rest have their quotes doubled and are
                // joined into a quoted list, so ids X and Y give in ('X','Y').
                DynamicObjectCollection billTypeIds = customFilter["SrcBillTypeId"] as DynamicObjectCollection;
                if (billTypeIds != null && billTypeIds.Count > 0)
                {
                    string[] ids = billTypeIds.Where(i => !string.IsNullOrWhiteSpace(Convert.ToString(i["SrcBillTypeId_Id"]))).Select(i => SqlText(i["SrcBillTypeId_Id"])).ToArray();
                    string info = string.Format("'{0}'", string.Join("','", ids));
                    if (!string.IsNullOrEmpty(info))
                    {
                        sb.AppendFormat(" and seq.FBillTypeId in ({0}) ", info);
                    }
                }

                //库存状态
                var cloStocks = customFilter["STOCKSTATUSID"] as DynamicObjectCollection;
                // Each stock status id is converted to int before joining, so the list holds only
                // numbers.
                if (cloStocks != null && cloStocks.Count > 0)
                {
                    var ids = cloStocks.Select(i => Convert.ToInt32(i["STOCKSTATUSID_Id"]));
                    string strStks = string.Join(",", ids);
                    sb.AppendFormat(" and dim.FSTOCKSTATUSID in ({0})", strStks);
                }
                // This option keeps settled rows, plus rows that are neither transfer-in nor
                // transfer-out bills and are not flagged FISGENFORIOS. It also removes rows of
                // out/in type 12.
                if (Convert.ToBoolean(customFilter["CHXNOCOSTALLOT"]))
                {
                    sb.AppendFormat(@" and (seq.FISSETTLE = '1' or (seq.FBILLFROMID <> 'STK_TRANSFERIN' and seq.FBILLFROMID <> 'STK_TRANSFEROUT' and seq.FISGENFORIOS = '0')) ");
                    sb.AppendFormat(" and seq.FOUTINSTOCKTYPE<>'{0}' ", 12);
                }
                // This option drops lot adjustment, stock conversion and status conversion rows,
                // identified by their bill form key.
                if (Convert.ToBoolean(customFilter["CHXNOSTOCKADJ"]))
                {
                    sb.AppendFormat(" and seq.FBILLFROMID not in ('{0}','{1}','{2}')", "STK_LOTADJUST", "STK_StockConvert",
                        "STK_StatusConvert");
                }
                //新增异常开关控制
                if (customFilter["ExceptionBill"] != null && Convert.ToBoolean(customFilter["ExceptionBill"]))
                {
                    // Exception mode reads the HS_CloseWithZeroPrice system parameter of the
                    // accounting organisation.
                    Kingdee.BOS.Contracts.ISystemParameterService srv = new Kingdee.BOS.App.Core.SystemParameterService();
                    object Temp = srv.GetParamter(Context, this.AcctgOrgId, 0, "HS_SystemParameter", SystemParaKeyConst.HS_CloseWithZeroPrice, 0);
                    // When the parameter is true, a price of 0 counts as an exception only for
                    // non-gift rows, and gift rows need a negative price. When it is false, every
                    // row priced at or below 0 is kept. For example, a gift row priced 0 is listed
                    // only when the parameter is false.
                    if ((Temp != null && (bool)Temp) ? true : false)
                    {
                        sb.AppendLine("and  ((seq.FACCTGPRICE <= 0 and seq.FGIVEAWAY = '0') or (seq.FACCTGPRICE < 0 and seq.FGIVEAWAY = '1')) ");
                    }
                    else
                    {
                        sb.AppendLine("and  seq.FACCTGPRICE <= 0 ");
                    }
                    // Adjustment bill rows are excluded here as well, and BuildTempTable also
                    // skips the adjustment insert in this mode.
                    sb.Append(" and seq.FBILLFROMID<>'HS_AdjustmentBill' ");
                }

            }
            else
            {
                // Without an accounting system the condition 1 = 2 makes the query insert no rows.
                sb.AppendLine("where 1= 2 ");
            }
            return sb.ToString();
        }

        /// <summary>
        /// 构建临时表的create语句
        /// </summary>
        /// <returns></returns>
        private string CreateTempTableSql()
        {
            //下面的语句组成了临时表，从上面的select查询过来,比如会计做是期初存货，那么从期初存货，T_HS_OUTINSTOCKSEQ查询过来，获取各种数据，放在下面的表里。
            string strsql = string.Format(@"(FYEAR int,FPERIOD int,FMasterID int,FProcessEntryId int,FSeqEntryId int,FSEQ int,FINOUTINDEX char(1),FOUTINSTOCKTYPE varchar(2),FVOUCHERBILLNO NVARCHAR(60),
                                   fsrcbilltypeid nvarchar(255),FSrcBillType nvarchar(255),FBILLFROMID varchar(255), FBILLID int,FBILLENTRYID int, FBILLNO varchar(255), FBILLSEQID int,
                                   FBOMId nvarchar(255),FPlanTrack nvarchar(255),FItemNumber nvarchar(255),FBASEUNITID int,FUNITID nvarchar(255),FLOTNO nvarchar(255),
                                   fassipropertyid int,fownertype varchar(255), FSEQNO nvarchar(255),fbaseqty decimal(28,10),FPRICE decimal(28,10),FAMOUNT decimal(28,10),
                                   FACCTGRANGENO nvarchar(255),FACCTGRANGENAME nvarchar(255),FAidPropertyId int,fbusinessdate datetime,FMaterialNO nvarchar(255),
                                   FMaterialName nvarchar(255),FMaterialGroup nvarchar(255), FMODEL nvarchar(510),FOWNERNO varchar(255),FOwnerName nvarchar(255),FSTOCKORGNO nvarchar(255),FStockOrgName nvarchar(255),
                                   FStockNo nvarchar(255),FStockName nvarchar(255),FStockPlaceId int,FSTOCKPLACENO nvarchar(255),FSTOCKPLACENAME nvarchar(2000),FDocumentStatus nvarchar(100),FAidPropertyName nvarchar(2000),
                                   FTransferBizType nvarchar(255),FTransferDirect nvarchar(255),FStockState char(1),FSTOCKSTATUSID int ,FACCTSYSTEMID int, FACCTORGID int,FACCTPOLICYID int,FISVOUCHER int,FTransferDirectHide varchar(255),
                                   FQtyDigits int ,FGiveAway char(1),FHasAdjustBill char(1),FAdjustBillNo varchar(255),FDeptId nvarchar(255),FCategoryID nvarchar(255),FOrderBy char(1),FISSETTLE char(1),
                                   FINIVDIMEENTRYID INT NOT NULL DEFAULT(0),FTARGETCOST DECIMAL(28,10) NOT NULL DEFAULT(0),FDIFFAMOUNT DECIMAL(28,10) NOT NULL DEFAULT(0),FDIFFRATE DECIMAL(28,10) NOT NULL DEFAULT(0),
                                   FWARNINGRATE DECIMAL(28,10) NOT NULL DEFAULT(0), FWARNINGRATEUP DECIMAL(28,10) NOT NULL DEFAULT(0),FACCTGPRICESOURCE varchar(5) not null default '0', FACCTGPRICEDATE datetime null,FACCTGVOUCHERDATE datetime null) ");
            // Returns only the parenthesised column list; CreateSessionTemplateTable supplies the
            // table name. FINOUTINDEX holds one character, where '0' means outbound in
            // TransferToRptTempTable. The NOT NULL DEFAULT columns give subtotal rows, which never
            // set them, a target cost of 0.
            return strsql;
        }

        /// <summary>
        /// 构造报表临时表
        /// </summary>
        /// <param name="tempTableName"></param>
        /// <param name="filter"></param>
        private void BuildTempTable(string tempTableName, IRptParams filter)
        {
            // Without an accounting system the working table stays empty.
            if (this.AcctgSystemId == 0)
                return;

            // 从缓存表中拿到分割表的名称
            AcctgProcessTable = base.GetTable("T_HS_AcctgProcess");
            // Both split names must be set before BuildFlexCondition and GetOutInSeqSql run,
            // because the target cost branch and the insert both read OutInStockSeqTable.
            OutInStockSeqTable = base.GetTable("T_HS_OutInStockSeq");

            //构造单据类型、物料、其他辅助项等条件
            BuildFlexCondition(filter);
            // 构造出入库序列查询语句
            this.tempDataCount = FINDBUtils.ExecuteWithTime(this.Context, GetOutInSeqSql(filter, tempTableName));

            //构造会计调整单查询语句
            if (!Convert.ToBoolean(filter.FilterParameter.CustomFilter["ExceptionBill"]))
            {
                // Adjustment bills are added only outside exception mode. custParam is passed
                // after GetAdjustSql has rebuilt it, because C# evaluates arguments left to right.
                this.tempDataCount += FINDBUtils.ExecuteWithTime(this.Context, GetAdjustSql(filter, tempTableName), custParam);
            }

            // 更新调整单生成出入库单单据编码
            StringBuilder sb = new StringBuilder();
            // Marks each row that an adjustment bill entry refers to through its source bill type
            // and source entry id. FAdjustBillNo stores the smallest such bill number, so entries
            // in bills 2 and 1 on the same row give '1'. Rows with no referring entry keep '0' and
            // a blank.
            sb.AppendFormat(" merge {1} into {0} T0 using( ", tempTableName, string.Format(cardinarySql, "T0", tempDataCount));
            sb.AppendFormat("  select /*+ cardinality(T3 {0}) leading(T1) use_hash(T3,T2)*/ T3.fsrcbilltypeid,T3.FBILLENTRYID,min(T1.FBillNo) as FBillNo ", tempDataCount);
            sb.AppendFormat("   from {0} T1 ", "T_HS_AdjustmentBill");
            sb.AppendFormat("   inner join {0} T2 on T2.fid = T1.fid ", "T_HS_AdjustmentBillEntry");
            sb.AppendFormat("   inner join {0} T3 on T2.FSRCBILLTYPEID=T3.fsrcbilltypeid and T2.FSRCENTRYID=T3.FBILLENTRYID ", tempTableName);
            sb.AppendFormat("   group by T3.fsrcbilltypeid,T3.FBILLENTRYID ) T ");
            sb.AppendFormat("    on (T.fsrcbilltypeid=T0.fsrcbilltypeid and T.FBILLENTRYID=T0.FBILLENTRYID) ");
            sb.AppendFormat("  when matched then update set T0.FHasAdjustBill='1',T0.FAdjustBillNo=t.FBillNo ");
            DBUtils.Execute(this.Context, sb.ToString());

            // Called once the inserts and the merge have finished writing the working table.
            CommonFunction.GetAnalyzeTableStat(this.Context, tempTableName);

        }

        /// <summary>
        /// 将基础临时表中需要四舍五入的字段全部四舍五入，然后将数据转移到要返回的临时表中
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="tempTableName"></param>
        /// <param name="filter"></param>
        private void TransferToRptTempTable(string tableName, string tempTableName, IRptParams filter)
        {
            bool byOwnerSrcBill = false;
            bool onlyShowColRow = false;
            bool onlyShowErrorCost = false;
            string orderBy = string.Empty;
            if (this.AcctgSystemId != 0)
            {
                DynamicObject customFilter = filter.FilterParameter.CustomFilter;
                byOwnerSrcBill = Convert.ToBoolean(customFilter["ByOwnerSrcBill"]);
                onlyShowColRow = Convert.ToBoolean(customFilter["OnlyShowColRow"]);
                onlyShowErrorCost = Convert.ToBoolean(customFilter["IsOnlyShowErrorCost"]);
            }
            // In detail mode the user's sort string is used, with every item checked by
            // BuildSortItem. If no item survives, the rows are ordered by year, period, owner,
            // bill type, bill number, bill line and process entry.
            if (!byOwnerSrcBill)
            {
                List<string> sortItems = new List<string>();
                if(!string.IsNullOrWhiteSpace(filter.FilterParameter.SortString))
                {
                    // The sort string is split on commas. 'FBILLNO desc, FAMOUNT' becomes
                    // 't.FBILLNO desc,t.FAMOUNT', while an item such as 'FBILLNO; x' is dropped.
                    var sorts = filter.FilterParameter.SortString.Split(',');
                    foreach (var sort in sorts)
                    {
                        string sortItem = BuildSortItem(sort);
                        if (sortItem != null)
                        {
                            sortItems.Add(sortItem);
                        }
                    }
                }
                if (sortItems.Count > 0)
                {
                    orderBy = string.Join(",", sortItems);
                }
                else
                {
                    orderBy = "T.FYEAR asc,T.FPERIOD asc,T.FOWNERNAME asc,T.FSRCBILLTYPEID asc,T.FBILLNO asc,T.FBILLSEQID asc,T.FPROCESSENTRYID asc ";
                }
            }            
            else
            {
                // Grouped mode always sorts by year, period, owner name, bill type id and
                // FOrderBy, so subtotal rows ('1') follow the detail rows ('0') of their bill
                // type.
                orderBy = string.Format(" t.FYEAR,T.FPERIOD,t.FOwnerName,t.fsrcbilltypeid,t.FOrderBy ");
            }

            // 出库
            string outType = ResManager.LoadKDString("出库", "003203000001729", SubSystemType.FIN, new Object[0]);
            // 入库
            string inType = ResManager.LoadKDString("入库", "003203000001732", SubSystemType.FIN, new Object[0]);
            // 普通
            string normalType = ResManager.LoadKDString("普通", "003203000001735", SubSystemType.FIN, new Object[0]);
            // 退货
            string returnType = ResManager.LoadKDString("退货", "003203000001720", SubSystemType.FIN, new Object[0]);
            // 是
            string isType = ResManager.LoadKDString("是", "003203000001723", SubSystemType.FIN, new Object[0]);
            // 否
            string noType = ResManager.LoadKDString("否", "003203000001726", SubSystemType.FIN, new Object[0]);
            StringBuilder sb = new StringBuilder();
            // Selects into the report table tableName. The raw direction code is kept as
            // FINOUTINDEXFlag, and FINOUTINDEX shows a localized word: out for '0', in for any
            // other value.
            sb.AppendFormat(" SELECT {0} FMasterID,FProcessEntryId, FSeqEntryId, t.FSEQ,FINOUTINDEX as FINOUTINDEXFlag,", string.Format(cardinarySql, "T", tempDataCount));
            sb.AppendFormat(" case when FINOUTINDEX='0' then N'{0}' else N'{1}'  end as FINOUTINDEX,", outType, inType);
            sb.AppendFormat(" FOUTINSTOCKTYPE,FVOUCHERBILLNO, fsrcbilltypeid ,FSrcBillType, FBILLFROMID, FBILLID as FBILLIDKEY, FBILLENTRYID,FBILLNO,FBILLSEQID,");
            sb.AppendFormat(" FBOMId,FPlanTrack, FItemNumber,FBASEUNITID, FUNITID, FLOTNO,  fassipropertyid,  fownertype, FSEQNO,fbaseqty, FPRICE, FAMOUNT, FACCTGRANGENO, ");
            sb.AppendFormat(" FACCTGRANGENAME, FAidPropertyId, fbusinessdate, FMaterialNO,FMaterialName,FMaterialGroup,FMODEL, FOWNERNO,FOwnerName, FSTOCKORGNO,");
            sb.AppendFormat(" FStockOrgName,FStockNo,FStockName,FStockPlaceId, FSTOCKPLACENO,FSTOCKPLACENAME,  FDocumentStatus,FAidPropertyName,FTransferBizType,");
            // The codes GENERAL and RETURN are localized; other values, including the blank of
            // adjustment rows, pass through unchanged.
            sb.AppendFormat(" case when FTransferDirect='GENERAL' then N'{0}' when FTransferDirect= 'RETURN' then N'{1}' else FTransferDirect end as FTransferDirect ,",
                normalType, returnType);
            // The stock status shows its localized name from the left join below, or nothing when
            // none matches. The amount and price digit counts are written as constants for the
            // decimal control set in GetReportHeaders.
            sb.AppendFormat(" FStockState,sts.FNAME as FSTOCKSTATUSID, {0} as FDIGITS, {1} as FPRICEDIGITS,FQtyDigits,FACCTSYSTEMID, FACCTORGID,FACCTPOLICYID,",
                this.UserAmountDigit, this.UserPriceDigit);
            // A gift flag of '0' or '1' becomes localized no or yes. Any other value, such as the
            // NULL on subtotal rows, falls to the else branch and shows a blank.
            sb.AppendFormat(" FISVOUCHER,FTransferDirectHide,case FGiveAway when '0' then N'{0}' when '1' then N'{1}' else N' ' end as FGiveAway,FHasAdjustBill,",
                noType, isType);
            sb.AppendFormat(" FAdjustBillNo,FDeptId,FCategoryID,FTARGETCOST,FDIFFAMOUNT,FDIFFRATE,FISSETTLE, T.FACCTGPRICESOURCE,t.FACCTGPRICEDATE,t.FACCTGVOUCHERDATE,");
            // FYEARPERIOD pads one-digit periods with a leading zero, so period 3 of year Y gives
            // 'Y.03' and period 11 gives 'Y.11'.
            sb.AppendFormat(" TOCHAR(T.FYEAR)||'.'||(case when len(T.FPERIOD)=1 then '0'||TOCHAR(T.FPERIOD) else TOCHAR(T.FPERIOD) end) FYEARPERIOD,T.FYEAR,T.FPERIOD, ");
            // The base template KSQL_SEQ receives the order clause chosen above.
            sb.AppendFormat(KSQL_SEQ, orderBy);
            sb.AppendFormat(" into {0} from {1} t ", tableName, tempTableName);
            sb.AppendFormat(" LEFT JOIN {0} sts on t.FSTOCKSTATUSID = sts.FSTOCKSTATUSID and sts.FLOCALEID={1}",
                "T_BD_STOCKSTATUS_L", this.Context.UserLocale.LCID);
            sb.AppendFormat(" where 1 = 1 ");
            if (byOwnerSrcBill)
            {
                // Subtotal-only mode keeps only the rows whose FOrderBy is '1', and only
                // InsertSumRows writes that value.
                if (onlyShowColRow)
                    sb.Append(" and t.FOrderBy = '1' ");
            }
            if (onlyShowErrorCost) // 仅显示核算成本异常
            {
                // Warning rates are stored as percentages and FDIFFRATE as a fraction, so the
                // rates are divided by 100. With bounds -5 and 10, rows at 0.12 or -0.08 are kept
                // and a row at 0.03 is dropped. A row without a target cost has all three values
                // at 0 and is dropped.
                sb.Append(" AND (FDIFFRATE > FWARNINGRATEUP/100 OR FDIFFRATE < FWARNINGRATE/100) ");
            }
            DBUtils.Execute(this.Context, sb.ToString());
        }

        /// <summary>
        /// 构造出入库序列中，与源头单据相关的字段sql，包括物料，货主，库存地点等各种辅助资料字段
        /// </summary>
        /// <param name="filter"></param>
        private void BuildFlexCondition(IRptParams filter)
        {
            // Resets all four helper tuples and the wrapper flag, so that values from an earlier
            // build on the same instance do not carry into this one. Each tuple pairs a table name
            // or subquery with the column expression that the insert queries select.
            assiPropTable = Tuple.Create<string, string>(string.Empty, "N' '");
            stockLocTable = Tuple.Create<string, string>(string.Empty, "N' '");
            voucherNoTable = Tuple.Create<string, string>(string.Empty, "N' '");
            targetCostTable = Tuple.Create<string, List<string>>(string.Empty, new List<string>() { "0", "0", "0", "0", "0" });
            hasConditionFilter = false;
            // With no filter string no helper is built. The insert queries then select blank
            // literals and constant zeros, and UpdateFlexItem and UpdateTargetCost fill the
            // working table afterwards.
            if (string.IsNullOrWhiteSpace(filter.FilterParameter.FilterString))
            {
                return;
            }

            hasConditionFilter = true;
            // Collects the distinct field names of the filter rows. A helper is built when its
            // column appears either as a filter row field or anywhere in the filter string text.
            Dictionary<string, string> customFilters = filter.FilterParameter.FilterRows.Select(i => i.FilterField.FieldName).Distinct().ToDictionary(k => k, v => v);
            DynamicObject minMaterailInfo = filter.FilterParameter.CustomFilter["MATERIALID"] as DynamicObject;
            DynamicObject maxMaterialInfo = filter.FilterParameter.CustomFilter["ENDMATERIALID"] as DynamicObject;
            StringBuilder sbMetarailFilter = new StringBuilder();
            // A material range, when set, becomes a subquery that narrows which auxiliary property
            // and stock location ids the helpers collect.
            if (minMaterailInfo != null || maxMaterialInfo != null)
            {
                sbMetarailFilter.AppendFormat(" select FMATERIALID from {0} where 1 = 1 ", "t_bd_Material");
                if (minMaterailInfo != null)
                {
                    sbMetarailFilter.AppendFormat(" and FNUMBER >= N'{0}'", SqlText(minMaterailInfo["Number"]));
                }
                if (maxMaterialInfo != null)
                {
                    sbMetarailFilter.AppendFormat(" and FNUMBER <= N'{0}'", SqlText(maxMaterialInfo["Number"]));
                }
            }

            // 辅助属性表
            if (customFilters.ContainsKey("FAidPropertyName") || filter.FilterParameter.FilterString.Contains("FAidPropertyName"))
            {
                // The cache service decides the source. When Item1 of its result is false, a temp
                // table is filled with the distinct non-zero ids and named through
                // GetAuxPropShowValueUseCache; otherwise the permanent cache table is joined
                // directly.
                var assiPropCachedT = AppServiceContext.GetService<IAuxPropCacheService>().GetAuxPropCacheTable(this.Context);
                if (!assiPropCachedT.Item1)
                {
                    StringBuilder sb = new StringBuilder();
                    string tableName = CommonFunction.GetTempTableName(this.Context);
                    sb.AppendFormat(" create table {0}  ", tableName);
                    sb.AppendFormat("( FASSIPROPID     INT           NOT NULL DEFAULT 0 ,");
                    sb.AppendFormat("  FASSIPROPNAME   NVARCHAR(510) NOT NULL DEFAULT ' ') ");
                    DBUtils.Execute(this.Context, sb.ToString());

                    sb.Clear();
                    sb.AppendFormat(" insert /*+append*/ into {0} (FASSIPROPID) ", tableName);
                    sb.AppendFormat(" select distinct FAUXPROPID from {0} where FAUXPROPID<>0 ", "T_HS_InivStockDimension");
                    if (!string.IsNullOrWhiteSpace(sbMetarailFilter.ToString()))
                    {
                        sb.AppendFormat(" and FMATERIALID in ({0}) ", sbMetarailFilter.ToString());
                    }
                    DBUtils.Execute(this.Context, sb.ToString());

                    sb.Clear();
                    // The clustered index on FASSIPROPID is built after the insert and backs the
                    // left join on that column in both insert queries.
                    sb.AppendFormat(" create clustered index {0} ON {1} (FASSIPROPID) ", CommonFunction.GetTempTableIndexName(""), tableName);
                    DBUtils.Execute(this.Context, sb.ToString());
                    sb.Clear();

                    // This is the same FlexParameters argument that UpdateFlexItem uses for
                    // auxiliary properties. Here it writes FASSIPROPNAME in the helper table
                    // instead of the working table.
                    FlexParameters flexInfo = new FlexParameters("", 1);
                    CommonFunction.GetAuxPropShowValueUseCache(this.Context, flexInfo, tableName, "FASSIPROPID", "FASSIPROPNAME");
                    assiPropTable = Tuple.Create<string, string>(tableName, "isnull(ASSITAUX.FASSIPROPNAME,N' ')");
                }
                else
                {
                    assiPropTable = Tuple.Create<string, string>("T_HS_AUXPROPCACHEMANAGE", "isnull(ASSITAUX.FASSIPROPNAME,N' ')");
                }
            }
            // 仓位
            if (customFilters.ContainsKey("FSTOCKPLACENAME") || filter.FilterParameter.FilterString.Contains("FSTOCKPLACENAME"))
            {
                // A new temp table is always built for stock locations, holding the distinct
                // non-zero location ids. BuilderReportSqlAndTempTable drops it at the end.
                StringBuilder sb = new StringBuilder();
                string tableName = CommonFunction.GetTempTableName(this.Context);
                sb.AppendFormat(" create table {0}  ", tableName);
                sb.AppendFormat(" (FSTOCKPLACEID   INT           NOT NULL DEFAULT 0 ,");
                sb.AppendFormat("  FSTOCKPLACENAME NVARCHAR(510) NOT NULL DEFAULT ' ' )");
                DBUtils.Execute(this.Context, sb.ToString());

                sb.Clear();
                sb.AppendFormat(" insert /*+append*/ into {0} (FSTOCKPLACEID) ", tableName);
                sb.AppendFormat(" select distinct FSTOCKLOCID from {0} where FSTOCKLOCID<>0 ", "T_HS_InivStockDimension");
                if (!string.IsNullOrWhiteSpace(sbMetarailFilter.ToString()))
                {
                    sb.AppendFormat(" and FMATERIALID in ({0}) ", sbMetarailFilter.ToString());
                }
                DBUtils.Execute(this.Context, sb.ToString());

                sb.Clear();
                sb.AppendFormat(" create index {0} ON {1} (FSTOCKPLACEID) ", CommonFunction.GetTempTableIndexName(""), tableName);
                DBUtils.Execute(this.Context, sb.ToString());
                sb.Clear();

                FlexParameters flexInfo = new FlexParameters("", 2);
                CommonFunction.GetFlexShowName(this.Context, flexInfo, tableName, "FSTOCKPLACEID", "FSTOCKPLACENAME");
                stockLocTable = Tuple.Create<string, string>(tableName, "isnull(ASSITLOC.FSTOCKPLACENAME,N' ')");
            }

            // 会计凭证字
            if (customFilters.ContainsKey("FVOUCHERBILLNO") || filter.FilterParameter.FilterString.Contains("FVOUCHERBILLNO"))
            {
                // Voucher numbers are read from one account book: the only book if there is one,
                // else the book whose FBOOKTYPE is '1', else the smallest book id. For example,
                // books 5 and 3 with neither of type '1' give book 3.
                DynamicObjectCollection sourceBooks = CommonFunction.GetAcctBookData(this.Context, AcctgSystemId, AcctgOrgId, this.AcctPolicyId);

                // When there are no books, the method returns early. voucherNoTable stays blank
                // and the target cost setup below is skipped too, so UpdateTargetCost fills target
                // cost later.
                if (ListUtils.IsEmpty(sourceBooks))
                    return;

                // Periods are encoded as year*100+period, as in GetCustomerFilterString.
                int beginPeriod = (int)(Year * 100 + Period);
                int endPeriod = (int)(EndYear * 100 + EndPeriod);
                long minBookId = 0;
                bool singleBook = sourceBooks.Count == 1;
                bool singlePeriod = beginPeriod == endPeriod;
                if (singleBook)
                {
                    minBookId = Convert.ToInt64((sourceBooks[0]["FBOOKID"]));
                }
                else
                {
                    DynamicObject priBook = sourceBooks.FirstOrDefault(i => Convert.ToString(i["FBOOKTYPE"]) == ("1"));
                    if (priBook == null)
                    {
                        minBookId = sourceBooks.Min(i => Convert.ToInt64(i["FBOOKID"]));
                    }
                    else
                    {
                        minBookId = Convert.ToInt64(priBook["FBOOKID"]);
                    }
                }

                // A book id of 0 ends the method early in the same way as the empty book list
                // above.
                if (minBookId == 0)
                {
                    return;
                }

                // Builds a parenthesised subquery, not a table. It yields one row per source bill
                // id and form key, with the voucher group name and number joined by '_' from the
                // maximum of each, so group name N with number 12 gives 'N_12'. Vouchers with
                // FINVALID other than '0' are skipped.
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("  (select s0.FSOURCEBILLID,s0.FSOURCEBILLKEY,isnull(max(S2.FNAME), N' ') || '_' ||  to_char(max(S1.FVOUCHERGROUPNO)) as FVOUCHERGROUPNO ");
                sb.AppendFormat("  from {0} s0 ", "t_bas_voucher");
                sb.AppendFormat("  inner join {0} s1 on s0.FGLVOUCHERID = s1.FVOUCHERID ", "T_GL_VOUCHER");
                sb.AppendFormat("  left  join {0} S2 on S1.FVOUCHERGROUPID = S2.FVCHGROUPID and S2.FLOCALEID = {1} ", "T_BD_VOUCHERGROUP_L", this.Context.UserLocale.LCID);
                sb.AppendFormat("  where s0.FACCOUNTBOOKID = {0} and s0.FINVALID='0' ", minBookId);

                // A single period is tested by equality on year and period, and a range by the
                // encoded value.
                if (singlePeriod)
                {
                    sb.AppendFormat(" and s0.FYEAR={0} AND s0.FPERIOD = {1} ", this.Year, this.Period);
                }
                else
                {
                    sb.AppendFormat(" and (s0.FYEAR * 100 + s0.FPERIOD) >= {0} AND(s0.FYEAR * 100 + s0.FPERIOD) <= {1} ", beginPeriod, endPeriod);
                }

                sb.AppendFormat(" group by s0.FSOURCEBILLID,s0.FSOURCEBILLKEY) ");
                voucherNoTable = Tuple.Create<string, string>(sb.ToString(), "isnull(ASSITVOUCHER.FVOUCHERGROUPNO,N' ')");
            }
            //目标成本处理
            if (Convert.ToBoolean(filter.FilterParameter.CustomFilter["IsShowTargetCost"]))
            {
                // Target cost is computed inside the insert only when the filter refers to one of
                // its columns. FilterString is applied in the wrapped select, so the values must
                // exist at that point; otherwise UpdateTargetCost fills them after the insert.
                if (customFilters.ContainsKey("FTARGETCOST") || filter.FilterParameter.FilterString.Contains("FTARGETCOST")
                    || customFilters.ContainsKey("FDIFFAMOUNT") || filter.FilterParameter.FilterString.Contains("FDIFFAMOUNT")
                    || customFilters.ContainsKey("FDIFFRATE") || filter.FilterParameter.FilterString.Contains("FDIFFRATE"))
                {
                    //生成目标成本临时表
                    string targetCostTableName = GetTargetCostTable(this.OutInStockSeqTable, "FDIMEENTRYID", "FENTRYID");
                    // The temp table is built from the whole split sequence table, linked through
                    // FDIMEENTRYID with FENTRYID as the row key, because the working table is
                    // still empty at this point.
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(" (SELECT T0.FSEQENTRYID,T2.FTARGETCOSTPRICE,T.FWARNINGRATE,T.FWARNINGRATEUP ");
                    sb.AppendFormat(" FROM {0} T0 ", targetCostTableName);
                    sb.AppendFormat(" INNER JOIN T_HS_TARGETCOST T ON T0.FTARGETID = T.FID ");
                    sb.AppendFormat(" INNER JOIN T_HS_TARGETCOSTENTRY T2 ON T0.FTARGETID = T2.FID AND T2.FSTOCKID = T0.FSTOCKID");
                    sb.AppendFormat(" AND T2.FSTOCKLOCID = T0.FSTOCKLOCID AND T2.FLOT = T0.FLOT AND T2.FMTONO = T0.FMTONO");
                    sb.AppendFormat(" AND T2.FAUXPROPID = T0.FAUXPROPID AND T2.FBOMID = T0.FBOMID AND T2.FSTOCKORGID = T0.FSTOCKORGID AND T2.FOWNERID = T0.FOWNERID) ");
                    // Five expressions, in the order the insert reads them by index: target cost,
                    // difference amount, difference rate, lower warning rate and upper warning
                    // rate. The rate is rounded to 4 decimals and is 0 without a target, so price
                    // 110 against target 100 gives a difference of 10 and a rate of 0.1000.
                    List<string> sqls = new List<string>();
                    sqls.Add("isnull(ASSITTTARGET.FTARGETCOSTPRICE,0)"); // FTARGETCOST
                    sqls.Add("SEQ.FACCTGPRICE - isnull(ASSITTTARGET.FTARGETCOSTPRICE,0)"); // FDIFFAMOUNT
                    sqls.Add("(CASE WHEN isnull(ASSITTTARGET.FTARGETCOSTPRICE,0) = 0 THEN 0 ELSE CONVERT(DECIMAL(28, 4), (SEQ.FACCTGPRICE - isnull(ASSITTTARGET.FTARGETCOSTPRICE,0)) / isnull(ASSITTTARGET.FTARGETCOSTPRICE,0)) END)"); // FDIFFRATE
                    sqls.Add("isnull(ASSITTTARGET.FWARNINGRATE,0)"); // FWARNINGRATE
                    sqls.Add("isnull(ASSITTTARGET.FWARNINGRATEUP,0)"); // FWARNINGRATEUP
                    targetCostTable = Tuple.Create<string, List<string>>(sb.ToString(), sqls);
                }
            }
        }

        /// <summary>
        /// 更新出入库序列表中缺失的辅助资料数据
        /// </summary>
        /// <param name="tempTableName"></param>
        /// <param name="filter"></param>
        private void UpdateFlexItem(string tempTableName, IRptParams filter)
        {
            // 辅助属性表
            if(string.IsNullOrWhiteSpace(assiPropTable.Item1))
            {
                // Without a helper table, names are resolved directly in the working table, from
                // FAidPropertyId into FAidPropertyName.
                FlexParameters flexInfo = new FlexParameters("", 1);
                CommonFunction.GetAuxPropShowValueUseCache(this.Context, flexInfo, tempTableName, "FAidPropertyId", "FAidPropertyName");
            }

            // 仓位
            if (string.IsNullOrWhiteSpace(stockLocTable.Item1))
            {
                // The stock location is handled the same way, from FStockPlaceId into
                // FSTOCKPLACENAME, using the location FlexParameters argument.
                FlexParameters flexInfo = new FlexParameters("", 2);
                CommonFunction.GetFlexShowName(this.Context, flexInfo, tempTableName, "FStockPlaceId", "FSTOCKPLACENAME");
            }

            // 会计凭证字
            if (string.IsNullOrWhiteSpace(voucherNoTable.Item1))
            {
                // UpdateVoucherGroupNo is called in both branches, with the encoded period range,
                // FBILLFROMID and FBILLID as keys, tempDataCount and the FISVOUCHER column. Only
                // this branch names FVOUCHERBILLNO as the column to write; the other passes an
                // empty name because the voucher subquery already filled it.
                HSRptCommonfunction.UpdateVoucherGroupNo(this.Context, this.AcctgSystemId, this.AcctgOrgId, this.AcctPolicyId, this.Year * 100 + this.Period,
                    this.EndYear * 100 + this.EndPeriod, tempTableName, "FBILLFROMID", "FBILLID",
                    "FVOUCHERBILLNO", this.tempDataCount, "FISVOUCHER");
            }
            else
            {
                HSRptCommonfunction.UpdateVoucherGroupNo(this.Context, this.AcctgSystemId, this.AcctgOrgId, this.AcctPolicyId, this.Year * 100 + this.Period,
                    this.EndYear * 100 + this.EndPeriod, tempTableName, "FBILLFROMID", "FBILLID",
                    string.Empty, this.tempDataCount, "FISVOUCHER");
            }
        }

        /// <summary>
        /// 构造会计调整单执行sql
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tempTableName"></param>
        /// <returns></returns>
        private string GetAdjustSql(IRptParams filter, string tempTableName)
        {
            // The user's locale id is reused in every localized join of this query.
            var locale_id = this.Context.UserLocale.LCID;
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" insert /*+append*/ into {0} ", tempTableName);
            // Uses the same wrapper as GetOutInSeqSql, so the user's filter string applies to
            // adjustment rows under the same column names.
            if (this.hasConditionFilter)
            {
                sb.Append(" select * from ( ");
            }
            // Adjustment rows are shaped to the working table's column order: process entry 0,
            // outbound '0', out/in type 7 and form key HS_AdjustmentBill. UpdateTargetCost and
            // GetTargetCostTable use that key to leave these rows out.
            sb.AppendFormat(" select OUTACCT.FYEAR,OUTACCT.FPERIOD,MAT.FMASTERID,0 FPROCESSENTRYID,ADJENTRY.FENTRYID FSEQENTRYID,ADJENTRY.FSEQ FSEQENTRYSEQ,'0' FINOUTINDEX,'{0}' FOUTINSTOCKTYPE,",
                7);
            sb.AppendFormat("   {1} AS FVOUCHERBILLNO,T0.FBILLTYPEID,BILLTYPE_L.FNAME FSRCBILLTYPE,'{0}' FBILLFROMID,",
                "HS_AdjustmentBill", voucherNoTable.Item2);
            // The adjustment entry id fills both the sequence entry id and the bill entry id
            // columns, and the entry's FSEQ fills both FSEQ and the bill line column.
            sb.AppendFormat("   T0.FID,ADJENTRY.FENTRYID,TO_CHAR(T0.FBILLNO) FBILLNO,ADJENTRY.FSEQ FBILLSEQID,isnull(BOM.FNUMBER,N' ') FBOMID,DIM.FMTONO FPLANTRACK,DIM.FPROJECTNO FITEMNUMBER,");
            sb.AppendFormat("   MAT_BASE.FBASEUNITID,UNITL.FNAME FUNITID,BATCH.FNUMBER FLOTNO,DIM.FAUXPROPID FASSIPROPERTYID,DIM.FCARGOOWNERTYPE FOWNERTYPE,");
            // The amount is the adjustment amount with its own sign; the sign flip used for
            // sequence rows does not apply here.
            sb.AppendFormat("   N' ' FSEQNO,ADJENTRY.FQTY FBASEQTY,ADJENTRY.FPRICE,ADJENTRY.FADJUSTMENTAMOUNT FAMOUNT,ACCTGRANGE.FNUMBER FACCTGRANGENO,");
            sb.AppendFormat("   ACCTGRANGEL.FNAME FACCTGRANGENAME,DIM.FAUXPROPID FAIDPROPERTYID,T0.FDATE FBUSINESSDATE,MAT.FNUMBER FMATERIALNO,MAT_L.FNAME FMATERIALNAME,");
            sb.AppendFormat("   isnull(matgruopL.FNAME,N' ') as FMaterialGroup,MAT_L.FSPECIFICATION FMODEL,OWNERORGS.FNUMBER FOWNERNO,OWNERORGSL.FNAME FOWNERNAME, STOCKORGS.FNUMBER FSTOCKORGNO,");
            sb.AppendFormat("   STOCKORGSL.FNAME FSTOCKORGNAME,STOCK.FNUMBER FSTOCKNO,STOCKL.FNAME FSTOCKNAME, DIM.FSTOCKLOCID FSTOCKPLACEID,N' ' FSTOCKPLACENO,{0} FSTOCKPLACENAME,",
                stockLocTable.Item2);
            sb.AppendFormat("   ENUMITEML.FCAPTION FDOCUMENTSTATUS, {0} FAIDPROPERTYNAME,' ' FTRANSFERBIZTYPE ,' ' FTRANSFERDIRECT,STOCKDIM.FSTOCKSTATE,DIM.FSTOCKSTATUSID,",
                assiPropTable.Item2);
            sb.AppendFormat("   T0.FACCTGSYSTEMID,T0.FACCTORGID,T0.FACCTPOLICYID,0 FISVOUCHER,' ' FTRANSFERDIRECTHIDE,UNIT.FPRECISION FQTYDIGITS,'0' FGIVEAWAY,'0' FHASADJUSTBILL,' ' FADJUSTBILLNO,");
            // Department is blank, and the target cost, warning rate and price source columns are
            // fixed values that later steps do not change.
            sb.AppendFormat("   N' ' FDEPTID,GORY_L.FNAME  FCATEGORYID, '0' FORDERBY,' ' FISSETTLE,DIM.FENTRYID AS FINIVDIMEENTRYID,0 AS FTARGETCOST,");
            sb.AppendFormat("   0 AS FDIFFAMOUNT,0 AS FDIFFRATE,0 AS FWARNINGRATE,0 AS FWARNINGRATEUP,'0' as FACCTGPRICESOURCE,null as FACCTGPRICEDATE,null as FACCTGVOUCHERDATE ");
            sb.AppendFormat(" from {0} T0 ", "T_HS_AdjustmentBill");
            sb.AppendFormat("   inner join {0} ADJENTRY on T0.FID = ADJENTRY.FID",
                "T_HS_AdjustmentBillEntry");
            sb.AppendFormat("   inner join {0} DIM on ADJENTRY.FDIMEENTRYID = DIM.FENTRYID ",
                "T_HS_InivStockDimension");
            sb.AppendFormat("   inner join {0} STOCKDIM on ADJENTRY.FACCTGDIMEENTRYID = STOCKDIM.FENTRYID ",
                "T_HS_StockDimension");
            sb.AppendFormat("   inner join {0} ACCTGRANGE on ACCTGRANGE.FACCTGRANGEID = STOCKDIM.FACCTGRANGEID ",
                "T_HS_ACCTGRANGE");
            sb.AppendFormat("   inner join {0} MAT on DIM.FMATERIALID = MAT.FMATERIALID ", "t_bd_Material");
            sb.Append(CommonFunction.GetMatertypeSqlByAcctgOrgId(this.Context, AcctgOrgId, "MAT", "MAT_BASE", new List<string> { "FBASEUNITID" }));
            // Adjustments have no process link. Their year and period come from the accounting
            // period whose start and end dates contain the bill date, limited to the calendar of
            // the bill's accounting policy.
            sb.AppendFormat("   inner join {0} OUTACCT  on T0.FDATE between OUTACCT.FPERIODSTARTDATE and OUTACCT.FPERIODENDDATE ",
                 "T_BD_ACCOUNTPERIOD");
            sb.AppendFormat("   inner join {0} T2  on OUTACCT.FID = T2.FACCTCALENDARID and T2.FACCTPOLICYID=T0.FACCTPOLICYID ",
                 "T_FA_ACCTPOLICY");
            // The enum join has no row condition of its own. The status match sits in the ON
            // clause of the category join, which gives the same result because both joins are
            // inner.
            sb.AppendFormat("   inner join {0} ENUMITEM on ENUMITEM.FID = '{1}'",
                "T_META_FORMENUMITEM", DocumentStatusEnumID);
            sb.AppendFormat("   inner join {0} GORY on ( MAT_BASE.FCATEGORYID = GORY.FCATEGORYID and ENUMITEM.FVALUE = T0.FDOCUMENTSTATUS ) ",
                "T_BD_MATERIALCATEGORY");
            sb.AppendFormat("   left join {0} MAT_L on ( DIM.FMATERIALID = MAT_L.FMATERIALID and MAT_L.FLOCALEID = {1} AND MAT.FUSEORGID = MAT_L.FUSEORGID)",
                "t_bd_Material_l", locale_id);
            sb.AppendFormat("   left join {0} matgruopL on MAT.FMATERIALGROUP=matgruopL.FID and matgruopL.FLOCALEID={1}", "T_BD_MATERIALGROUP_L", this.Context.UserLocale.LCID);
            sb.AppendFormat("   left join {0} BILLTYPE_L on (BILLTYPE_L.FBILLTYPEID = T0.FBILLTYPEID and BILLTYPE_L.FLOCALEID = {1}) ",
                "T_BAS_BILLTYPE_L", locale_id);
            sb.AppendFormat("   left join {0} BOM  on BOM.FID = DIM.FBOMID ", "t_eng_bom");
            sb.AppendFormat("   left join {0} BATCH on BATCH.FLOTID = DIM.FLOT ", "T_BD_LOTMASTER");
            sb.AppendFormat("   left join {0} ACCTGRANGEL on(ACCTGRANGEL.FACCTGRANGEID = STOCKDIM.FACCTGRANGEID and ACCTGRANGEL.FLOCALEID = {1}) ",
                "T_HS_ACCTGRANGE_L", locale_id);
            sb.AppendFormat("   left join {0} OWNERORGS on OWNERORGS.FORGID = DIM.FCARGOOWNERID ",
                "T_ORG_ORGANIZATIONS");
            sb.AppendFormat("   left join {0} OWNERORGSL on ( OWNERORGSL.FORGID = DIM.FCARGOOWNERID and OWNERORGSL.FLOCALEID = {1}) ",
                "T_ORG_ORGANIZATIONS_L", locale_id);
            sb.AppendFormat("   left join {0} STOCK  on STOCK.FSTOCKID = DIM.FSTOCKID ",
                "t_BD_Stock");
            sb.AppendFormat("   left join {0} STOCKL on (STOCKL.FSTOCKID = STOCK.FSTOCKID and STOCKL.FLOCALEID = {1}) ",
                "t_BD_Stock_L", locale_id);
            sb.AppendFormat("   left join {0} STOCKORGS  on STOCKORGS.FORGID = DIM.FSTOCKORGID ",
                "T_ORG_ORGANIZATIONS");
            sb.AppendFormat("   left join {0} STOCKORGSL on (STOCKORGSL.FORGID = STOCKORGS.FORGID and STOCKORGSL.FLOCALEID = {1}) ",
                "T_ORG_ORGANIZATIONS_L", locale_id);
            sb.AppendFormat("   left join {0} ENUMITEML on (ENUMITEML.FENUMID = ENUMITEM.FENUMID and ENUMITEML.FLOCALEID = {1}) ",
                 "T_META_FORMENUMITEM_L", locale_id);
            sb.AppendFormat("   left join {0} UNIT on UNIT.FUNITID = MAT_BASE.FBASEUNITID ",
                "T_BD_UNIT");
            sb.AppendFormat("   left join {0} UNITL on (UNITL.FUNITID = MAT_BASE.FBASEUNITID and UNITL.FLOCALEID = {1}) ",
                "T_BD_UNIT_L", locale_id);
            sb.AppendFormat("   left join {0} GORY_L on GORY.FCATEGORYID = GORY_L.FCATEGORYID and GORY_L.FLOCALEID = {1} ",
                "T_BD_MATERIALCATEGORY_L", locale_id);
            if (!string.IsNullOrWhiteSpace(assiPropTable.Item1))
            {
                sb.AppendFormat(" left join {0} ASSITAUX on dim.FAUXPROPID = ASSITAUX.FASSIPROPID ", assiPropTable.Item1);
            }
            if (!string.IsNullOrWhiteSpace(stockLocTable.Item1))
            {
                sb.AppendFormat(" left join {0} ASSITLOC on dim.FSTOCKLOCID = ASSITLOC.FSTOCKPLACEID ", stockLocTable.Item1);
            }
            if (!string.IsNullOrWhiteSpace(voucherNoTable.Item1))
            {
                // Vouchers for adjustments are matched on the bill id together with the fixed form
                // key HS_AdjustmentBill.
                sb.AppendFormat(" left join {0} ASSITVOUCHER on T0.FID = ASSITVOUCHER.FSOURCEBILLID and ASSITVOUCHER.FSOURCEBILLKEY = '{1}' ",
                    voucherNoTable.Item1, "HS_AdjustmentBill");
            }

            // Only adjustment bills with business type '0', or flagged FISACCTGGENERATE '1', are
            // listed.
            sb.AppendFormat(" where (T0.FBUSINESSTYPE = '0' or T0.FISACCTGGENERATE = '1') ");
            sb.Append(this.GetAdjustFilter(filter));

            // The wrapper closes exactly as in GetOutInSeqSql.
            if (this.hasConditionFilter)
            {
                sb.Append(" ) T where ");
                sb.AppendLine(filter.FilterParameter.FilterString);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 构造会计调整单的过滤条件
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        private string GetAdjustFilter(IRptParams filter)
        {
            DynamicObject customInfo = filter.FilterParameter.CustomFilter;
            // 构造sql参数
            custParam = new List<SqlParam>();
            // Ids, bill numbers, categories, materials and amounts are sent as parameters. Lots,
            // BOMs, MTO numbers, dates, groups, bill types and stock statuses are formatted into
            // the text instead, with quotes doubled where they are strings.
            custParam.Add(new SqlParam("@ACCTSYSID", KDDbType.Int32, this.AcctgSystemId));
            custParam.Add(new SqlParam("@ACCTORGID", KDDbType.Int32, this.AcctgOrgId));
            custParam.Add(new SqlParam("@ACCTPOLICYID", KDDbType.Int32, this.AcctPolicyId));

            // 获取调整单查询语句
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" and T0.FACCTGSYSTEMID = @ACCTSYSID and T0.FACCTORGID = @ACCTORGID and T0.FACCTPOLICYID=@ACCTPOLICYID ");
            // Uses the same period range helper as the sequence filter, here tested against the
            // accounting period joined as OUTACCT.
            sb.AppendFormat(this.GetCustomerFilterString(filter));
            // Reads the same filter keys as BuildSeqQuickFilterSQL, so both parts of the report
            // honour the same conditions. The tests target the adjustment header T0 and entry
            // ADJENTRY where the sequence query uses seq.
            if (Convert.ToInt64(customInfo["ACCTGRANGEID_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@FACCTGRANGE", KDDbType.Int32, customInfo["ACCTGRANGEID_Id"]));
                sb.AppendFormat(" and stockdim.FAcctgRangeId=@FACCTGRANGE ");
            }
            if (Convert.ToInt64(customInfo["STOCKORGID_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@STOCKORGID", KDDbType.Int32, customInfo["STOCKORGID_Id"]));
                sb.AppendFormat(" and dim.FStockOrgId=@STOCKORGID ");
            }
            if (Convert.ToInt64(customInfo["STOCKID_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@STOCKID", KDDbType.Int32, customInfo["STOCKID_Id"]));
                sb.AppendFormat(" and dim.FStockID= @STOCKID ");
            }
            if (Convert.ToInt64(customInfo["OwnerID_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@OWNERID", KDDbType.Int32, customInfo["OwnerID_Id"]));
                sb.AppendFormat(" and dim.FCargoOwnerId=@OWNERID ");
            }

            if (!string.IsNullOrEmpty(Convert.ToString(customInfo["BILLNO"])))
            {
                custParam.Add(new SqlParam("@BEGINBILLNO", KDDbType.String, customInfo["BILLNO"]));
                sb.AppendFormat(" and T0.FBILLNO>=@BEGINBILLNO ");
            }
            if (!string.IsNullOrEmpty(Convert.ToString(customInfo["ENDBILLNO"])))
            {
                custParam.Add(new SqlParam("@ENDBILLNO", KDDbType.String, customInfo["ENDBILLNO"]));
                sb.AppendFormat(" and T0.FBILLNO<=@ENDBILLNO ");
            }
            if (Convert.ToInt64(customInfo["FCategoryID_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@BEGINFCATEGORY", KDDbType.String, ((DynamicObject)customInfo["FCategoryID"])["Number"]));
                sb.AppendFormat(" and GORY.FNUMBER>=@BEGINFCATEGORY ");
            }
            if (Convert.ToInt64(customInfo["FENDCategoryID_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@ENDFCATEGORY", KDDbType.String, ((DynamicObject)customInfo["FENDCategoryID"])["Number"]));
                sb.AppendFormat(" and GORY.FNUMBER<=@ENDFCATEGORY ");
            }
            if (Convert.ToInt64(customInfo["MATERIALID_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@BEGINMATERIAL", KDDbType.String, ((DynamicObject)customInfo["MATERIALID"])["Number"]));
                sb.AppendFormat(" and  MAT.FNUMBER>=@BEGINMATERIAL ");
            }
            if (Convert.ToInt64(customInfo["ENDMATERIALID_Id"]) != 0)
            {
                custParam.Add(new SqlParam("@ENDMATERIAL", KDDbType.String, ((DynamicObject)customInfo["ENDMATERIALID"])["Number"]));
                sb.AppendFormat(" and  MAT.FNumber<=@ENDMATERIAL ");
            }
            // The amount range is tested on the adjustment amount of each entry.
            if (customInfo["Amount"] != null)
            {
                custParam.Add(new SqlParam("@BEGINAMOUNT", KDDbType.Decimal, customInfo["Amount"]));
                sb.AppendFormat(" and ADJENTRY.FADJUSTMENTAMOUNT>=@BEGINAMOUNT ");
            }
            if (customInfo["EndAmount"] != null)
            {
                custParam.Add(new SqlParam("@ENDAMOUNT", KDDbType.Decimal, customInfo["EndAmount"]));
                sb.AppendFormat(" and ADJENTRY.FADJUSTMENTAMOUNT<=@ENDAMOUNT ");
            }
            // The lot list is checked for null only. An empty list matches neither count branch
            // and adds no condition.
            if (customInfo["LOTIDS"] != null)
            {
                DynamicObjectCollection lots = customInfo["LOTIDS"] as DynamicObjectCollection;
                if (lots.Count > 1)
                {
                    List<string> lotids = lots.Select(i => SqlText((i["LOTIDS"] as DynamicObject)["NUMBER"])).Distinct().ToList();
                    sb.AppendFormat(" and batch.FNUMBER in ('{0}') ", string.Join("','", lotids));
                }
                else if (lots.Count == 1)
                {
                    sb.AppendFormat(" and batch.FNUMBER >= '{0}' ", SqlText((lots[0]["LOTIDS"] as DynamicObject)["NUMBER"]));
                }
            }
            if (customInfo["ENDLOTID"] != null)
            {
                sb.AppendFormat(" and batch.FNUMBER <= '{0}' ", SqlText((customInfo["ENDLOTID"] as DynamicObject)["NUMBER"]));
            }
            if (customInfo["BOMIDS"] != null)
            {
                DynamicObjectCollection boms = customInfo["BOMIDS"] as DynamicObjectCollection;
                if (boms.Count > 1)
                {
                    List<string> bomIds = boms.Select(i => SqlText((i["BOMIDS"] as DynamicObject)["NUMBER"])).Distinct().ToList();
                    sb.AppendFormat(" and bom.FNUMBER in ('{0}') ", string.Join("','", bomIds));
                }
                else if (boms.Count == 1)
                {
                    sb.AppendFormat(" and bom.FNUMBER >= '{0}' ", SqlText((boms[0]["BOMIDS"] as DynamicObject)["NUMBER"]));
                }
            }
            if (customInfo["ENDBOMID"] != null)
            {
                sb.AppendFormat(" and bom.FNUMBER <= '{0}' ", SqlText((customInfo["ENDBOMID"] as DynamicObject)["NUMBER"]));
            }
            if (!string.IsNullOrWhiteSpace(Convert.ToString(customInfo["MTONO"])))
            {
                sb.AppendFormat(" and dim.FMTONO >= '{0}' ", SqlText(customInfo["MTONO"]));
            }
            if (!string.IsNullOrWhiteSpace(Convert.ToString(customInfo["ENDMTONO"])))
            {
                sb.AppendFormat(" and dim.FMTONO <= '{0}' ", SqlText(customInfo["ENDMTONO"]));
            }
            // The date bounds are compared with the adjustment bill date T0.FDATE.
            if (customInfo["DATE"] != null)
            {
                sb.AppendFormat(" and T0.FDATE >= {0} ", DateTimeFormatUtils.ToKSQlFormat(Convert.ToDateTime(customInfo["DATE"])));
            }
            if (customInfo["ENDDATE"] != null)
            {
                sb.AppendFormat(" and T0.FDATE <= {0} ", DateTimeFormatUtils.ToKSQlFormat(Convert.ToDateTime(customInfo["ENDDATE"])));
            }
            if (customInfo["MaterialGroup"] != null)
            {
                sb.AppendFormat(" and matgruopL.FNAME >= '{0}' ", SqlText(((DynamicObject)customInfo["MaterialGroup"])["NAME"]));
            }
            if (customInfo["ENDMaterialGroup"] != null)
            {
                sb.AppendFormat(" and matgruopL.FNAME <= '{0}' ", SqlText(((DynamicObject)customInfo["ENdMaterialGroup"])["NAME"]));
            }
            // Status handling ignores case as in the sequence filter, and here both cases compare
            // with the literal 'C'.
            if (customInfo["DocumentStatus"] != null && !string.IsNullOrEmpty(customInfo["DocumentStatus"].ToString()))
            {
                switch (customInfo["DocumentStatus"].ToString().ToUpperInvariant())
                {
                    case "UN_AUDIT":
                        sb.AppendFormat(" and T0.FDocumentStatus <> 'C' ");
                        break;
                    case "C":
                        sb.AppendFormat(" and T0.FDocumentStatus = 'C' ");
                        break;
                }
            }
            DynamicObjectCollection billTypeIds = customInfo["SrcBillTypeId"] as DynamicObjectCollection;
            if (billTypeIds != null && billTypeIds.Count > 0)
            {
                string info = string.Empty;
                string[] ids = billTypeIds.Where(i => !string.IsNullOrWhiteSpace(Convert.ToString(i["SrcBillTypeId_Id"]))).Select(i => SqlText(i["SrcBillTypeId_Id"])).ToArray();
                info = string.Format("'{0}'", string.Join("','", ids));
                if (!string.IsNullOrEmpty(info))
                {
                    sb.AppendFormat(" and T0.FBillTypeId in ({0}) ", info);
                }
            }
            //库存状态
            var cloStocks = customInfo["STOCKSTATUSID"] as DynamicObjectCollection;
            if (cloStocks != null && cloStocks.Count > 0)
            {
                var ids = cloStocks.Select(i => Convert.ToInt32(i["STOCKSTATUSID_Id"]));
                string strStks = string.Join(",", ids);
                sb.AppendFormat(" and dim.FSTOCKSTATUSID in ({0})", strStks);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 生成目标成本数据
        /// </summary>
        /// <param name="sourceTable"></param>
        /// <param name="filter"></param>
        private void UpdateTargetCost(string sourceTable, IRptParams filter)
        {
            // Skipped when target cost is not shown, or when BuildFlexCondition already computed
            // it inside the insert.
            if (!Convert.ToBoolean(filter.FilterParameter.CustomFilter["IsShowTargetCost"])
                || !string.IsNullOrWhiteSpace(targetCostTable.Item1))
                return;

            // Works on the filled working table, with FINIVDIMEENTRYID as the dimension link and
            // FSEQENTRYID as the row key.
            string targetCostTableName = GetTargetCostTable(sourceTable, "FINIVDIMEENTRYID", "FSEQENTRYID");

            StringBuilder sb = new StringBuilder();
            sb = new StringBuilder();
            // The first merge copies the target cost price and warning rates onto each matched row
            // that is not an adjustment. A row with no target cost entry matching on every masked
            // dimension keeps its default of 0.
            sb.AppendFormat("MERGE INTO {0} U0 USING (SELECT T0.FSEQENTRYID,T2.FTARGETCOSTPRICE,T.FWARNINGRATE,T.FWARNINGRATEUP FROM {1} T0", sourceTable, targetCostTableName);
            sb.AppendFormat(" INNER JOIN T_HS_TARGETCOST T ON T0.FTARGETID = T.FID ");
            sb.AppendFormat(" INNER JOIN T_HS_TARGETCOSTENTRY T2 ON T0.FTARGETID = T2.FID AND T2.FSTOCKID = T0.FSTOCKID");
            sb.AppendFormat(" AND T2.FSTOCKLOCID = T0.FSTOCKLOCID AND T2.FLOT = T0.FLOT AND T2.FMTONO = T0.FMTONO");
            sb.AppendFormat(" AND T2.FAUXPROPID = T0.FAUXPROPID AND T2.FBOMID = T0.FBOMID AND T2.FSTOCKORGID = T0.FSTOCKORGID AND T2.FOWNERID = T0.FOWNERID) U1 ON (U0.FSEQENTRYID = U1.FSEQENTRYID)");
            sb.AppendFormat(" WHEN MATCHED THEN UPDATE SET U0.FTARGETCOST = U1.FTARGETCOSTPRICE,U0.FWARNINGRATE = U1.FWARNINGRATE,U0.FWARNINGRATEUP = U1.FWARNINGRATEUP ");
            sb.AppendFormat(" WHERE U0.FBILLFROMID<>'{0}' ", "HS_AdjustmentBill");
            DBUtils.Execute(this.Context, sb.ToString());
            sb.Clear();
            // The second merge joins the table to itself on FSEQENTRYID to derive the difference
            // amount and the rate, rounded to 4 decimals and 0 when the target is 0. It runs after
            // the first merge so that it reads the targets just written; price 90 against target
            // 100 gives -10 and -0.1000.
            sb.AppendFormat("MERGE INTO {0} U0 USING (SELECT T0.FSEQENTRYID,T0.FTARGETCOST,T0.FPRICE FROM {0} T0) U1 ON (U0.FSEQENTRYID = U1.FSEQENTRYID)",sourceTable);
            sb.AppendFormat(" WHEN MATCHED THEN UPDATE SET U0.FDIFFAMOUNT = U0.FPRICE-U1.FTARGETCOST,U0.FDIFFRATE=(CASE  WHEN U1.FTARGETCOST = 0 THEN 0 ELSE CONVERT(DECIMAL(28,4),(U0.FPRICE - U1.FTARGETCOST)/U1.FTARGETCOST) END) ");
            sb.AppendFormat(" WHERE U0.FBILLFROMID<>'{0}' ", "HS_AdjustmentBill");
            DBUtils.Execute(this.Context, sb.ToString());
        }

        /// <summary>
        /// 创建目标成本临时表
        /// </summary>
        private string GetTargetCostTable(string sourceTable, string sourceField,string seqEntryId)
        {
            // The temp table name comes from the temporary table service, and the table is created
            // just below.
            string tableName = AppServiceContext.DBService.CreateTemporaryTableName(this.Context);
            string tableSql = string.Format(@"CREATE TABLE {0} (FSEQENTRYID INT NOT NULL DEFAULT(0),
                            FTARGETID INT NOT NULL DEFAULT(0),
                            FSTOCKORGID INT NOT NULL DEFAULT(0),
                            FSTOCKID INT NOT NULL DEFAULT(0),
                            FSTOCKLOCID INT NOT NULL DEFAULT(0),
                            FLOT INT NOT NULL DEFAULT(0),
                            FMTONO NVARCHAR(255) NOT NULL DEFAULT(' '),
                            FAUXPROPID INT NOT NULL DEFAULT(0),
                            FOWNERID INT NOT NULL DEFAULT(0),
                            FBOMID INT NOT NULL DEFAULT(0))", tableName);
            DBUtils.Execute(this.Context, tableSql);
            StringBuilder sb = new StringBuilder();
            // Rows are produced only for source rows whose material has a target cost header with
            // status 'C' in the report's accounting system, organisation and policy.
            sb.AppendFormat("/*dialect*/ INSERT INTO {0}(FSEQENTRYID,FTARGETID,FSTOCKID,FSTOCKLOCID,FLOT,FMTONO,FAUXPROPID,FBOMID,FSTOCKORGID,FOWNERID)", tableName);
            sb.AppendFormat(" SELECT T.{0} AS FSEQENTRYID,T1.FID AS FTARGETID,", seqEntryId);
            // FCOSTDIMEINTER is a bit mask. Bits 1, 2, 4, 8, 16, 32, 64 and 128 keep stock,
            // location, lot, MTO number, auxiliary property, BOM, stock organisation and owner. An
            // unset bit writes 0, or a blank for the MTO number, so the merge only matches entries
            // holding that same value; mask 5, for example, keeps stock and lot. SQL Server uses &
            // and other databases BITAND.
            if (this.Context.DatabaseType == Kingdee.BOS.DatabaseType.MS_SQL_Server)
            {
                sb.AppendFormat(" CASE WHEN T1.FCOSTDIMEINTER&1 = 1 THEN T0.FSTOCKID ELSE 0 END AS FSTOCKID,");
                sb.AppendFormat(" CASE WHEN T1.FCOSTDIMEINTER&2 = 2 THEN T0.FSTOCKLOCID ELSE 0 END AS FSTOCKLOCID,");
                sb.AppendFormat(" CASE WHEN T1.FCOSTDIMEINTER&4 = 4 THEN T0.FLOT ELSE 0 END AS FLOT,");
                sb.AppendFormat(" CASE WHEN T1.FCOSTDIMEINTER&8 = 8 THEN T0.FMTONO ELSE N' ' END AS FMTONO,");
                sb.AppendFormat(" CASE WHEN T1.FCOSTDIMEINTER&16 = 16 THEN T0.FAUXPROPID ELSE 0 END AS FAUXPROPID,");
                sb.AppendFormat(" CASE WHEN T1.FCOSTDIMEINTER&32 = 32 THEN T0.FBOMID ELSE 0 END AS FBOMID,");
                sb.AppendFormat(" CASE WHEN T1.FCOSTDIMEINTER&64 = 64 THEN T0.FSTOCKORGID ELSE 0 END AS FSTOCKORGID,");
                sb.AppendFormat(" CASE WHEN T1.FCOSTDIMEINTER&128 = 128 THEN T0.FCARGOOWNERID ELSE 0 END AS FOWNERID");
            }
            else
            {
                sb.AppendFormat(" CASE WHEN BITAND(T1.FCOSTDIMEINTER,1) = 1 THEN T0.FSTOCKID ELSE 0 END AS FSTOCKID,");
                sb.AppendFormat(" CASE WHEN BITAND(T1.FCOSTDIMEINTER,2) = 2 THEN T0.FSTOCKLOCID ELSE 0 END AS FSTOCKLOCID,");
                sb.AppendFormat(" CASE WHEN BITAND(T1.FCOSTDIMEINTER,4) = 4 THEN T0.FLOT ELSE 0 END AS FLOT,");
                sb.AppendFormat(" CASE WHEN BITAND(T1.FCOSTDIMEINTER,8) = 8 THEN T0.FMTONO ELSE N' ' END AS FMTONO,");
                sb.AppendFormat(" CASE WHEN BITAND(T1.FCOSTDIMEINTER,16) = 16 THEN T0.FAUXPROPID ELSE 0 END AS FAUXPROPID,");
                sb.AppendFormat(" CASE WHEN BITAND(T1.FCOSTDIMEINTER,32) = 32 THEN T0.FBOMID ELSE 0 END AS FBOMID,");
                sb.AppendFormat(" CASE WHEN BITAND(T1.FCOSTDIMEINTER,64) = 64 THEN T0.FSTOCKORGID ELSE 0 END AS FSTOCKORGID,");
                sb.AppendFormat(" CASE WHEN BITAND(T1.FCOSTDIMEINTER,128) = 128 THEN T0.FCARGOOWNERID ELSE 0 END AS FOWNERID");
            }
            sb.AppendFormat(" FROM {0} T", sourceTable);
            sb.AppendFormat(" INNER JOIN T_HS_INIVSTOCKDIMENSION T0 ON T.{0} = T0.FENTRYID", sourceField);
            sb.AppendFormat(" INNER JOIN T_BD_MATERIAL BD ON T0.FMATERIALID = BD.FMATERIALID");
            // Target cost headers are found through the material's FMASTERID.
            sb.AppendFormat(" INNER JOIN T_HS_TARGETCOST T1 ON BD.FMASTERID = T1.FMATERIALID");
            List<SqlParam> filters = new List<SqlParam>();
            // The parameter prefix follows the database type: @ on SQL Server and : elsewhere,
            // both for the text and for the SqlParam names.
            if (this.Context.DatabaseType == Kingdee.BOS.DatabaseType.MS_SQL_Server)
            {
                sb.AppendFormat(" WHERE T1.FACCTGSYSTEMID = @AcctgSystemId AND T1.FACCTGORGID = @AcctgOrgId AND T1.FACCTGPOLICYID = @AcctgPolicyId");
                filters.Add(new SqlParam("@AcctgSystemId", KDDbType.Int64, this.AcctgSystemId));
                filters.Add(new SqlParam("@AcctgOrgId", KDDbType.Int64, this.AcctgOrgId));
                filters.Add(new SqlParam("@AcctgPolicyId", KDDbType.Int64, this.AcctPolicyId));
            }
            else
            {
                sb.AppendFormat(" WHERE T1.FACCTGSYSTEMID = :AcctgSystemId AND T1.FACCTGORGID = :AcctgOrgId AND T1.FACCTGPOLICYID = :AcctgPolicyId");
                filters.Add(new SqlParam(":AcctgSystemId", KDDbType.Int64, this.AcctgSystemId));
                filters.Add(new SqlParam(":AcctgOrgId", KDDbType.Int64, this.AcctgOrgId));
                filters.Add(new SqlParam(":AcctgPolicyId", KDDbType.Int64, this.AcctPolicyId));
            }
            // Adjustment rows are excluded by their form key, and only headers with status 'C' are
            // used.
            sb.AppendFormat(" AND T1.FDOCUMENTSTATUS = 'C' and T.FBILLFROMID <> '{0}' ", "HS_AdjustmentBill");
            DBUtils.Execute(this.Context, sb.ToString(), filters);
            return tableName;
        }

        /// <summary>
        /// 单据编辑成本后实时更新数据
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="seqIds"></param>
        private void UpdateAmountAfterBillEdit(string tempTable, List<long> seqIds)
        {
            // The same id list is passed twice, once for each half of the union. Each copy goes in
            // as an int table parameter with a cardinality hint equal to the list's count.
            string cardinary1 = StringUtils.GetSqlWithCardinality(seqIds.Count, "@FID", 1, true);
            string cardinary2 = StringUtils.GetSqlWithCardinality(seqIds.Count, "@FID1", 1, true);
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" merge into {0} T0 ", tempTable);
            // The first half reads the current price, amount, price source and price date of each
            // edited sequence entry from the split table.
            sb.AppendFormat(" using (select SEQ.FENTRYID,SEQ.FACCTGPRICE,SEQ.FACCTGAMOUNT,SEQ.FACCTGPRICESOURCE,SEQ.FACCTGPRICEDATE ", tempTable);
            sb.AppendFormat("  from  {0} seq ", this.GetTable("T_HS_OutInStockSeq"));
            sb.AppendFormat("  where seq.FENTRYID in {0} ", cardinary1);
            sb.AppendFormat(" union ");
            // The second half adds every other entry that shares FACCTGID, form key and bill entry
            // id with an edited STK_TransferDirect entry. The paired row of a direct transfer is
            // therefore refreshed along with it.
            sb.AppendFormat(" select seqTran.FENTRYID,seqTran.FACCTGPRICE,seqTran.FACCTGAMOUNT,seqTran.FACCTGPRICESOURCE,seqTran.FACCTGPRICEDATE ", tempTable);
            sb.AppendFormat("  from  {0} seq ", this.GetTable("T_HS_OutInStockSeq"));
            sb.AppendFormat("  inner join {0} seqTran on seq.FACCTGID = seqTran.FACCTGID and seq.FBILLFROMID = seqTran.FBILLFROMID ", this.GetTable("T_HS_OutInStockSeq"));
            sb.AppendFormat("  and seq.FBILLENTRYID = seqTran.FBILLENTRYID  and seq.FENTRYID <> seqTran.FENTRYID  ");
            sb.AppendFormat(" where seq.FBILLFROMID = 'STK_TransferDirect' and seq.FENTRYID in {0}) T ",cardinary2);
            // Matched rows take the new amount, price, price source and price date. Quantity,
            // target cost and difference columns, and rows without a sequence entry id such as
            // subtotals, stay as they were.
            sb.AppendFormat(" on T0.FSEQENTRYID = T.FENTRYID ");
            sb.AppendFormat(" when matched then update set T0.FAMOUNT = T.FACCTGAMOUNT,T0.FPRICE = T.FACCTGPRICE,T0.FACCTGPRICESOURCE = T.FACCTGPRICESOURCE,T0.FACCTGPRICEDATE = T.FACCTGPRICEDATE ");
            SqlParam[] param = new SqlParam[]
            {
                new SqlParam("@FID", KDDbType.udt_inttable, seqIds.ToArray()),
                new SqlParam("@FID1", KDDbType.udt_inttable, seqIds.ToArray()),
            };
            DBUtils.Execute(this.Context, sb.ToString(), param);
        }

        /// <summary>
        /// 转义拼入SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // Doubling single quotes keeps a value inside its SQL literal, so a'b becomes a''b.
            // Convert.ToString turns null into an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 将排序项转换为临时表字段的排序语句，字段名或排序方向不合法时返回null
        /// </summary>
        /// <param name="sort"></param>
        /// <returns></returns>
        private static string BuildSortItem(string sort)
        {
            // An empty separator array splits on whitespace, and empty entries are removed, so
            // extra spaces do not matter.
            string[] parts = (sort ?? string.Empty).Split(new char[0], StringSplitOptions.RemoveEmptyEntries);
            // Accepts one field name made only of letters, digits or underscores, optionally
            // followed by asc or desc in any case. Anything else returns null, and
            // TransferToRptTempTable skips that item.
            if (parts.Length == 0 || parts.Length > 2 || !parts[0].All(c => char.IsLetterOrDigit(c) || c == '_'))
            {
                return null;
            }
            if (parts.Length == 2 && !parts[1].Equals("asc", StringComparison.OrdinalIgnoreCase)
                && !parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            // Prefixes the working table alias t, so 'FAMOUNT DESC' becomes 't.FAMOUNT DESC'.
            return "t." + string.Join(" ", parts);
        }
    }
}
