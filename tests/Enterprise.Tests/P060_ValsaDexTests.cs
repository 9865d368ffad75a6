/*
 * Loads two report plug-ins by type name, the way the platform's loader reaches them, and feeds
 * each a filter holding only a start date of 15 March 2023. The tests then check the column
 * headers: captions for this year and last year take their years from that date, and column types,
 * widths and summed columns are fixed per report.
 */
using System;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    public class P060_ValsaDexTests
    {
        [Fact]
        public void TheKanbanReportLoadedByNameHeadsItsYearColumnsFromTheFilterStartDate()
        {
            // The report plug-in is reached by class name, as the platform's loader does.
            Type type = TypesContainer.GetOrRegister("ValsaDex.JiXiaoKanBan.ResultsKanbanSumReport, ValsaDex");
            // The cast requires the loaded type to derive from AbstractSysReportServicePlugIn; if
            // it does not, an InvalidCastException fails the test before any assertion.
            var report = (AbstractSysReportServicePlugIn)Activator.CreateInstance(type);

            var filterType = new DynamicObjectType("P060Filter");
            // The ad hoc filter type carries only FSDate, so the start date is the one filter
            // value this test supplies.
            filterType.RegisterSimpleProperty("FSDate", typeof(DateTime?));
            var custom = new DynamicObject(filterType);
            custom["FSDate"] = new DateTime(2023, 3, 15);
            var filter = new RptParams { FilterParameter = new FilterParameter { CustomFilter = custom } };

            ReportHeader header = report.GetReportHeaders(filter);
            var columns = header.GetChilds();

            // With a start date of 2023-03-15, the target caption carries the start year 2023 and
            // the last-year total caption carries 2023 − 1 = 2022.
            Assert.Equal("2023年业绩目标（万元）", columns.Single(c => c.Key == "本年业绩目标_万元").Caption.ToString());
            Assert.Equal("2022合计业绩额（万元）", columns.Single(c => c.Key == "去年合计业绩额_万元").Caption.ToString());
            Assert.Equal(SqlStorageType.SqlVarchar, columns.Single(c => c.Key == "达标率").ColType);
            // Every header column is expected at width 160, not only the three checked above.
            Assert.All(columns, c => Assert.Equal(160, c.Width));

            // Only the amount columns are summed; the rate columns are not.
            var sums = report.GetSummaryColumnInfo(filter).Select(s => s.Key).ToList();
            Assert.Contains("回款额_万元", sums);
            Assert.DoesNotContain("回款率", sums);
        }

        [Fact]
        public void TheSalesRankingReportHeadsItsYearColumnsFromTheFilterStartDate()
        {
            // The report plug-in is reached by class name, as the platform's loader does.
            Type type = TypesContainer.GetOrRegister("ValsaDex.YeJiPaiHangBang.PHBSaleOrderReport, ValsaDex");
            var report = (AbstractSysReportServicePlugIn)Activator.CreateInstance(type);

            var filterType = new DynamicObjectType("P060RankingFilter");
            // This report's filter key is F_SDate, not the FSDate used for the kanban report, so
            // each test builds its own filter type.
            filterType.RegisterSimpleProperty("F_SDate", typeof(DateTime?));
            var custom = new DynamicObject(filterType);
            custom["F_SDate"] = new DateTime(2023, 3, 15);
            var filter = new RptParams { FilterParameter = new FilterParameter { CustomFilter = custom } };

            var columns = report.GetReportHeaders(filter).GetChilds();

            Assert.Equal("2023年销售目标-新", columns.Single(c => c.Key == "本年销售目标-新").Caption.ToString());
            // From the same 2023-03-15 date, the target column names 2023 and the annual sales
            // column keyed with the suffix 1 names the prior year, 2022.
            Assert.Equal("2022年度销售额", columns.Single(c => c.Key == "年度销售额1").Caption.ToString());
        }
    }
}
