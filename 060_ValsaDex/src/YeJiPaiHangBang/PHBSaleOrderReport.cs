/*
 * Builds a sales performance ranking report on the BOS report framework. Initialize sets the
 * report name, its temp-table mode and FID as the primary key. GetReportHeaders defines the
 * visible columns, with year captions taken from the start date. BuilderReportSqlAndTempTable runs
 * the stored procedure GZYJPHB_TH with the date range and the selected departments, then copies
 * the rows of YJPHB_GZTH into the framework's temp table, filtered by the clause from
 * GetFilterWhere. GetSummaryColumnInfo chooses which amount columns are summed in the footer.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System.Data;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;

namespace ValsaDex.YeJiPaiHangBang
{
    /// <summary>
    /// 【报表服务插件】销售业绩排行榜_TH
    /// </summary>
    [Description("【报表服务插件】销售业绩排行榜_TH")]
    [HotUpdate]
    public class PHBSaleOrderReport : SysReportBaseService
    {
        public override void Initialize()
        {
            base.Initialize();
            base.ReportProperty.ReportName = new LocaleValue("销售业绩排行榜", base.Context.UserLocale.LCID);
            base.ReportProperty.IsUIDesignerColumns = false;
            base.ReportProperty.ReportType = 0;
            // Marks the temp table as created by this plug-in, which BuilderReportSqlAndTempTable
            // does with SELECT ... INTO.
            base.IsCreateTempTableByPlugin = true;
            this.IsCreateTempTableByPlugin = true;
            ReportProperty.IsGroupSummary = true;//是否启用合计功能
            ReportProperty.SimpleAllCols = false;
            ReportProperty.PrimaryKeyFieldName = "FID";//设置主键，在点击下一页按钮时列表能记录位置。
            ReportProperty.IsDefaultOnlyDspSumAndDetailData = true;

            List<DecimalControlField> list = new List<DecimalControlField>
            {
                new DecimalControlField("FDECIMALS","OrigInvoiceAmount"),
                new DecimalControlField("FDECIMALS","ExchangeRate"),
                new DecimalControlField("FDECIMALS","InvoiceAmountTHB"),
                new DecimalControlField("FDECIMALS","MonthEndExRate"),
                new DecimalControlField("FDECIMALS","RevaluationAountInTHB"),
                new DecimalControlField("FDECIMALS","UnrealizedGainLoss"),

            };

            ReportProperty.DecimalControlFieldList = list;

        }



        /// <summary>
        /// 设置报表的列头
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            DynamicObject filterDynamicObject = filter.FilterParameter.CustomFilter;

            // The header returned by the base call is discarded, so only the columns added below
            // are shown.
            base.GetReportHeaders(filter);
            ReportHeader header = new ReportHeader();
            // 开始时间
            var sDate = filterDynamicObject["F_SDate"];
            // 开始年
            int sYear = (sDate == null || sDate.ToString().Trim() == "") ? DateTime.Now.Year : Convert.ToDateTime(sDate).Year;


            // Each key must match a column name in the temp table, because SELECT * copies the
            // source columns under their own names; columns are shown in the order they are added.
            header.AddChild("部门_SBU", new LocaleValue("部门(SBU)"), SqlStorageType.Sqlvarchar, true);          
            header.AddChild("区域明细", new LocaleValue("区域明细"), SqlStorageType.Sqlvarchar, true);
            header.AddChild("职位名称", new LocaleValue("职位名称"), SqlStorageType.Sqlvarchar, true);
            header.AddChild("姓名", new LocaleValue("姓名"), SqlStorageType.Sqlvarchar, true);
            // The keys ending in 1 point to the text columns made with FORMAT in the build SQL,
            // not to the raw date columns.
            header.AddChild("入司时间1", new LocaleValue("入司时间"), SqlStorageType.SqlDatetime, true);
            header.AddChild("担任本职位日期1", new LocaleValue("担任本职位日期"), SqlStorageType.SqlDatetime, true);
            header.AddChild("担任销售日期1", new LocaleValue("担任销售日期"), SqlStorageType.SqlDatetime, true);
            header.AddChild("入职年限", new LocaleValue("入职年限"), SqlStorageType.Sqlvarchar, true);
            header.AddChild("派诺集团_已进行集团业绩调整_含往年订单变更", new LocaleValue("甲集团-已进行集团业绩调整(含往年订单变更)"), SqlStorageType.SqlDecimal, true);
            header.AddChild("派诺业绩_含往年订单变更", new LocaleValue("甲公司业绩(含往年订单变更)"), SqlStorageType.SqlDecimal, true);
            header.AddChild("兴诺业绩_含往年订单变更", new LocaleValue("乙公司业绩(含往年订单变更)"), SqlStorageType.SqlDecimal, true);
            header.AddChild("武汉派诺业绩_含往年订单变更", new LocaleValue("丙公司业绩(含往年订单变更)"), SqlStorageType.SqlDecimal, true);
            header.AddChild("广东碳索业绩_含往年订单变更", new LocaleValue("丁公司业绩(含往年订单变更)"), SqlStorageType.SqlDecimal, true);
            header.AddChild("香港派诺业绩_含往年订单变更", new LocaleValue("戊公司业绩(含往年订单变更)"), SqlStorageType.SqlDecimal, true);
            header.AddChild("华夏云联业绩_含往年订单变更", new LocaleValue("己公司业绩(含往年订单变更)"), SqlStorageType.SqlDecimal, true);
            header.AddChild("当年累计业绩", new LocaleValue("当年累计业绩"), SqlStorageType.SqlDecimal, true);
            header.AddChild("往年变更合同额", new LocaleValue("往年变更合同额"), SqlStorageType.SqlDecimal, true);
            header.AddChild("集团回款合计", new LocaleValue("集团回款合计"), SqlStorageType.SqlDecimal, true); 
            header.AddChild("派诺累计回款额", new LocaleValue("甲公司累计回款额"), SqlStorageType.SqlDecimal, true);
            header.AddChild("兴诺累计回款额", new LocaleValue("乙公司累计回款额"), SqlStorageType.SqlDecimal, true);
            header.AddChild("武汉派诺累计回款额", new LocaleValue("丙公司累计回款额"), SqlStorageType.SqlDecimal, true);
            header.AddChild("广东碳索累计回款额", new LocaleValue("丁公司累计回款额"), SqlStorageType.SqlDecimal, true);
            header.AddChild("香港派诺累计回款额", new LocaleValue("戊公司累计回款额"), SqlStorageType.SqlDecimal, true);
            header.AddChild("华夏云联累计回款额", new LocaleValue("己公司累计回款额"), SqlStorageType.SqlDecimal, true);
            // Captions follow the start year: if F_SDate is 2024-03-15, this column reads
            // 2024年销售目标-新; if F_SDate is null or blank, the current year is used.
            header.AddChild("本年销售目标-新", new LocaleValue($"{sYear}年销售目标-新"), SqlStorageType.SqlDecimal, true);
            header.AddChild("本年达标率_不含往年订单变更_新", new LocaleValue($"{sYear}年达标率(不含往年订单变更)-新"), SqlStorageType.SqlDecimal, true);
            header.AddChild("本年销售目标-原", new LocaleValue($"{sYear}年销售目标-原"), SqlStorageType.SqlDecimal, true);
            header.AddChild("本年达标率_不含往年订单变更_原", new LocaleValue($"{sYear}年达标率(不含往年订单变更)-原"), SqlStorageType.SqlDecimal, true);
            header.AddChild("目标调整金额", new LocaleValue("目标调整金额"), SqlStorageType.SqlDecimal, true);
            // The six yearly columns count back from sYear: with sYear 2024, 年度销售额1 is captioned
            // 2023 and 年度销售额6 is captioned 2018.
            header.AddChild("年度销售额1", new LocaleValue($"{sYear - 1}年度销售额"), SqlStorageType.SqlDecimal, true);
            header.AddChild("年度销售额2", new LocaleValue($"{sYear - 2}年度销售额"), SqlStorageType.SqlDecimal, true);
            header.AddChild("年度销售额3", new LocaleValue($"{sYear - 3}年度销售额"), SqlStorageType.SqlDecimal, true);
            header.AddChild("年度销售额4", new LocaleValue($"{sYear - 4}年度销售额"), SqlStorageType.SqlDecimal, true);
            header.AddChild("年度销售额5", new LocaleValue($"{sYear - 5}年度销售额"), SqlStorageType.SqlDecimal, true);
            header.AddChild("年度销售额6", new LocaleValue($"{sYear - 6}年度销售额"), SqlStorageType.SqlDecimal, true);


            // 列表头字段的宽度
            foreach (var item in header.GetChilds())
            {
                // Every column gets the same width of 160.
                item.Width = 160;
            }

            return header;
        }

        /// <summary>
        /// 构建报表数据以及汇总临时表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {

            // The WHERE clause is built from the employee filter and is appended to the SELECT,
            // not passed to the procedure.
            string where = GetFilterWhere(filter);

            DynamicObject obj = filter.FilterParameter.CustomFilter;

            base.BuilderReportSqlAndTempTable(filter, tableName);//不可删除
            // 开始时间
            var starttime = obj["F_SDate"] == null ? "" : Convert.ToDateTime(obj["F_SDate"]).ToString("yyyy-MM-dd");
            // 结束时间
            var endtime = obj["F_EDate"] == null ? "" : Convert.ToDateTime(obj["F_EDate"]).ToString("yyyy-MM-dd");


            // Each row of the multi-select holds the chosen department under the same key as the
            // collection itself.
            DynamicObjectCollection deptnobj = obj["F_YKQC_MulBase_83g"] as DynamicObjectCollection;

            // 定义一个字符串变量用于存储部门ID
            string deptId = "";

            // 检查 deptnobj 是否有元素
            if (deptnobj.Count > 0)
            {
                // 创建一个字符串列表来存储所有的部门ID
                List<string> deptIds = new List<string>();

                // 遍历集合中的每个部门对象
                foreach (DynamicObject dobj in deptnobj)
                {
                    // 获取当前对象中的部门信息
                    DynamicObject depobj = dobj["F_YKQC_MulBase_83g"] as DynamicObject;

                    // 将部门ID添加到列表中
                    deptIds.Add(depobj["ID"].ToString().Replace("'", "''"));
                }

                // 将所有部门ID拼接成一个用逗号分隔的字符串
                deptId = string.Join(",", deptIds);
            }

            // The procedure runs first in the same batch, before the SELECT reads YJPHB_GZTH. FID
            // and FIDENTITYID both number rows 1..n in descending 部门_SBU order, which gives the
            // primary key set in Initialize; rows with the same 部门_SBU have no fixed order among
            // themselves. SELECT * INTO creates tableName with every source column plus the
            // generated ones.
            var sql = $@"/*dialect*/
            EXEC GZYJPHB_TH '{starttime}','{endtime}','{deptId}'

            SELECT 
            ROW_NUMBER() OVER (ORDER BY [部门_SBU] DESC) AS FID,
            ROW_NUMBER() OVER (ORDER BY [部门_SBU] DESC) AS FIDENTITYID,
            FORMAT(入司时间,'yyyy-MM-dd') AS 入司时间1,
            FORMAT(担任本职位日期,'yyyy-MM-dd') AS 担任本职位日期1,
            FORMAT(担任销售日期,'yyyy-MM-dd') AS 担任销售日期1,
            * INTO {tableName} FROM YJPHB_GZTH {where}
            ";
            // The whole batch runs as one call, so a failure in the procedure stops the table from
            // being filled.
            DBUtils.Execute(base.Context, sql);

        }

        /// <summary>
        /// 查询过滤条件
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        private string GetFilterWhere(IRptParams filter)
        {
            DynamicObject obj = filter.FilterParameter.CustomFilter;
            StringBuilder sb = new StringBuilder();
            // WHERE 1=1 lets each condition start with AND. With no employee selected, the clause
            // filters nothing.
            sb.AppendLine("WHERE 1=1");
            // 员工
            DynamicObjectCollection nameobj = obj["F_YKQC_MulBase_re5"] as DynamicObjectCollection;

            if (nameobj.Count > 0)
            {
                List<string> recorde = new List<string>();
                foreach (DynamicObject dobj in nameobj)
                {
                    DynamicObject depobj = dobj["F_YKQC_MulBase_re5"] as DynamicObject;
                    // Matching is by display name, not ID, so every employee who has that name is
                    // kept.
                    recorde.Add(depobj["Name"].ToString());
                }
                // Each name is quoted, with inner quotes doubled. Names A and O'Neil give AND 姓名
                // IN ('A','O''Neil').
                sb.AppendLine($"AND 姓名 IN ({string.Join(",", recorde.Select(x => "'" + x.Replace("'", "''") + "'"))})");
            }
            return sb.ToString();
        }


        /// <summary>
        /// 获取表尾合计数据
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // The list starts from the base summary fields and adds a SUM for each amount column.
            // Target, rate and adjustment columns are left out, so percentage columns are not
            // summed in the footer.
            List<SummaryField> summaryFieldList = base.GetSummaryColumnInfo(filter);
            summaryFieldList.Add(new SummaryField("派诺集团_已进行集团业绩调整_含往年订单变更", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("派诺业绩_含往年订单变更", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("兴诺业绩_含往年订单变更", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("武汉派诺业绩_含往年订单变更", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("广东碳索业绩_含往年订单变更", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("香港派诺业绩_含往年订单变更", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("华夏云联业绩_含往年订单变更", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("当年累计业绩", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("往年变更合同额", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("集团回款合计", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("派诺累计回款额", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("兴诺累计回款额", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("武汉派诺累计回款额", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("广东碳索累计回款额", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("香港派诺累计回款额", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("华夏云联累计回款额", BOSEnums.Enu_SummaryType.SUM));
            // The six prior-year sales columns are summed as well, whatever years their captions
            // show.
            summaryFieldList.Add(new SummaryField("年度销售额1", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("年度销售额2", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("年度销售额3", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("年度销售额4", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("年度销售额5", BOSEnums.Enu_SummaryType.SUM));
            summaryFieldList.Add(new SummaryField("年度销售额6", BOSEnums.Enu_SummaryType.SUM));

            return summaryFieldList;
        }

    }

}
