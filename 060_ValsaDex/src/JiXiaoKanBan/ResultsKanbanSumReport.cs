/*
 * Kingdee BOS report plugin for a performance dashboard summary, with rows grouped by SBU, region
 * and salesperson. Initialize switches the report to plugin-built temp tables and group summaries.
 * GetReportHeaders defines the columns, using the year of the start-date filter in their captions.
 * BuilderReportSqlAndTempTable runs the GZ_JXKBHZB_OBROBEX procedure for the date range, then
 * copies the JXKBHZB table, filtered by salesperson, into the temp table the platform names.
 * GetSummaryColumnInfo lists the amount columns to total, so the column keys in the header, the
 * JXKBHZB table and the summary list must agree.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Resources;
using System.Text;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;

namespace ValsaDex.JiXiaoKanBan
{
    [HotUpdate]
    [Description("【列表插件】绩效看板汇总报表【报表】")]
    public class ResultsKanbanSumReport : SysReportBaseService
    {
        /// <summary>
        /// 用该方法初始化一些参数设置，例如：IsCreateTempTableByPlugin，ReportProperty等
        /// </summary>

        public override void Initialize()
        {
            base.Initialize();
            this.ReportProperty.ReportName = new LocaleValue("绩效看板汇总", base.Context.UserLocale.LCID);
            this.ReportProperty.IsUIDesignerColumns = false;
            ReportProperty.ReportType = ReportType.REPORTTYPE_NORMAL;//报表类型
            // The plugin creates and fills the temp table itself in BuilderReportSqlAndTempTable,
            // so the platform only reads the table by name.
            this.IsCreateTempTableByPlugin = true;
            this.IsCreateTempTableByPlugin = true;

            // Group summaries total the columns returned by GetSummaryColumnInfo.
            this.ReportProperty.IsGroupSummary = true; //是否分组汇总
            this.ReportProperty.SimpleAllCols = false; //true-报表数据库查询时走简单模式，不组织复杂的关联查询语句    
            ReportProperty.IsDefaultOnlyDspSumAndDetailData = true;
            //设置需要控制精度的字段及精度代码
            var DecimalControlField = new List<DecimalControlField>()
            {
                new DecimalControlField("FDECIMALS", "OrigInvoiceAmount"),
                new DecimalControlField("FDECIMALS", "ExchangeRate"),
                new DecimalControlField("FDECIMALS", "InvoiceAmountTHB"),
                new DecimalControlField("FDECIMALS", "MonthEndExRate"),
                new DecimalControlField("FDECIMALS", "RevaluationAountInTHB"),
                new DecimalControlField("FDECIMALS", "UnrealizedGainLoss")
            };
            this.ReportProperty.DecimalControlFieldList = DecimalControlField;//设置需要控制精度的字段及精度代码
        }


        /// <summary>
        /// 返回报表列头,包含表头
        /// </summary>
        /// <remarks>重新此方法主要用于：1、创建自定义报列（非实体数据）；2、扩展字段显示设置。</remarks>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // The start date read here only changes column captions, not column keys.
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            base.GetReportHeaders(filter);
            var header = new ReportHeader();
            var defaultYear = DateTime.Now.Year;
            // With no start date the string is just the current year, for example "2024". With a
            // date it is "2023-03-01". Splitting on '-' and taking the first part gives 2024 or
            // 2023, so both cases yield a year.
            var sdateStr = customFilter["FSDate"] == null ? Convert.ToString(defaultYear) : Convert.ToDateTime(customFilter["FSDate"]).ToString("yyyy-MM-dd");
            var year = Convert.ToInt32(sdateStr.Split(new char[] { '-' })[0]);
            #region 【表头显示列】
            header.AddChild("F_SBU", new LocaleValue("SBU"), SqlStorageType.SqlVarchar, true);
            header.AddChild("F_MXQY", new LocaleValue("明细区域"), SqlStorageType.SqlVarchar, true);
            header.AddChild("销售员", new LocaleValue("销售员"), SqlStorageType.SqlVarchar, true);
            // Only the caption carries the year. The key stays fixed so it still matches the
            // JXKBHZB column of that name.
            header.AddChild("本年业绩目标_万元", new LocaleValue($"{year}年业绩目标（万元）"), SqlStorageType.SqlDecimal, true);
            header.AddChild("本年派诺业绩_万元", new LocaleValue($"{year}派诺业绩（万元）"), SqlStorageType.SqlDecimal, true);
            header.AddChild("本年兴诺业绩_万元", new LocaleValue($"{year}兴诺业绩（万元）"), SqlStorageType.SqlDecimal, true);
            header.AddChild("本年武汉派诺_万元", new LocaleValue($"{year}武汉派诺（万元）"), SqlStorageType.SqlDecimal, true);
            header.AddChild("本年碳索业绩_万元", new LocaleValue($"{year}碳索业绩（万元）"), SqlStorageType.SqlDecimal, true);
            header.AddChild("本年香港派诺业绩_万元", new LocaleValue($"{year}香港派诺业绩（万元）"), SqlStorageType.SqlDecimal, true);
            header.AddChild("本年华夏云联业绩_万元", new LocaleValue($"{year}华夏云联业绩（万元）"), SqlStorageType.SqlDecimal, true);
            header.AddChild("往年订单变更金额_万元", new LocaleValue($"往年订单变更金额（万元）"), SqlStorageType.SqlDecimal, true);
            header.AddChild("本年业绩合计_万元", new LocaleValue($"{year}合计业绩额（万元）"), SqlStorageType.SqlDecimal, true);
            // The rate columns are text, so they are not in the summary list and are shown as
            // stored rather than summed.
            header.AddChild("达标率", new LocaleValue("达标率"), SqlStorageType.SqlVarchar, true);
            // The prior-year column is labelled year - 1, for example 2022 when the start date is
            // in 2023.
            header.AddChild("去年合计业绩额_万元", new LocaleValue($"{year - 1}合计业绩额（万元）"), SqlStorageType.SqlDecimal, true);
            header.AddChild("同比增长率", new LocaleValue("同比增长率"), SqlStorageType.SqlVarchar, true);
            header.AddChild("本年回款目标_万元", new LocaleValue($"{year}回款目标（万元）"), SqlStorageType.SqlDecimal, true);
            header.AddChild("回款额_万元", new LocaleValue("回款额（万元）"), SqlStorageType.SqlDecimal, true);
            header.AddChild("回款率", new LocaleValue("回款率"), SqlStorageType.SqlVarchar, true);
            header.AddChild("已发货应收款_万元", new LocaleValue("已发货应收款（万元）"), SqlStorageType.SqlDecimal, true);
            header.AddChild("已到期应收款_万元", new LocaleValue("已到期应收款（万元）"), SqlStorageType.SqlDecimal, true);
            // Every column gets the same width of 160.
            foreach (var col in header.GetChilds())
            {
                col.Width = 160;
            }
            #endregion

            return header;
        }

        /// <summary>
        /// 通过存储过程将数据插入到临时表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {

            // The salesperson condition is built first and appended to the SELECT below.
            var where = GetFilterWhere(filter);

            base.BuilderReportSqlAndTempTable(filter, tableName);
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            //起始日期
            string FSDate = customFilter["FSDate"] == null ? "" : Convert.ToDateTime(customFilter["FSDate"]).ToString("yyyy-MM-dd");
            //结束日期
            string FEDate = customFilter["FEDate"] == null ? "" : Convert.ToDateTime(customFilter["FEDate"]).ToString("yyyy-MM-dd");
            var sql = $@"/*dialect*/
        SET XACT_ABORT ON
        BEGIN TRAN
        EXEC sp_getapplock @Resource = 'JXKBHZB', @LockMode = 'Exclusive', @LockOwner = 'Transaction'
        EXEC GZ_JXKBHZB_OBROBEX '{FSDate}','{FEDate}'
        SELECT 
        ROW_NUMBER() OVER (ORDER BY F_SBU DESC) AS FID,
        ROW_NUMBER() OVER (ORDER BY F_SBU DESC) AS FIDENTITYID,
        * INTO {tableName} FROM JXKBHZB {where}
        COMMIT TRAN
";
            // The lock, the procedure call and the copy all run as a single batch.
            DBUtils.Execute(base.Context, sql);
        }

        //过滤条件
        private string GetFilterWhere(IRptParams filter)
        {
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            StringBuilder sb = new StringBuilder();
            // Starting with 1=1 lets the optional condition be appended with AND whether or not it
            // is present.
            sb.AppendLine("WHERE 1=1");
            // The multi-select salesperson filter; an empty selection adds no condition and
            // returns all salespeople.
            var items = customFilter["F_Salesperson"] as DynamicObjectCollection;
            if (items.Count > 0)
            {
                var list = new List<string>();
                foreach (var item in items)
                {
                    var user = item["F_Salesperson"] as DynamicObject;
                    // The match uses the user's display Name against the text column 销售员, so users
                    // with the same name match the same rows.
                    list.Add(user["Name"].ToString());
                }
                // Single quotes are doubled before quoting. For example, a name A'B becomes
                // 'A''B', and two names give IN ('X','Y').
                sb.AppendLine($"AND 销售员 IN ({string.Join(",", list.Select(x => "'" + x.Replace("'", "''") + "'"))})");
            }
            return sb.ToString();
        }

        #region 合计
        /// <summary>
        /// 返回需要合计的列
        /// </summary> 
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // The base list is kept and the amount columns are added to it.
            var result = base.GetSummaryColumnInfo(filter);

            // Each key must equal a header key from GetReportHeaders and a JXKBHZB column. Only
            // SQL decimal columns are listed, and each is totalled with SUM.
            result.Add(new SummaryField("本年业绩目标_万元", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            result.Add(new SummaryField("本年派诺业绩_万元", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            result.Add(new SummaryField("本年兴诺业绩_万元", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            result.Add(new SummaryField("本年武汉派诺_万元", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            result.Add(new SummaryField("本年碳索业绩_万元", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            result.Add(new SummaryField("本年香港派诺业绩_万元", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            result.Add(new SummaryField("本年华夏云联业绩_万元", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            result.Add(new SummaryField("往年订单变更金额_万元", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            result.Add(new SummaryField("本年业绩合计_万元", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            result.Add(new SummaryField("去年合计业绩额_万元", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            result.Add(new SummaryField("回款额_万元", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            result.Add(new SummaryField("已发货应收款_万元", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            result.Add(new SummaryField("已到期应收款_万元", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            return result;
        }
        #endregion
    }


}
