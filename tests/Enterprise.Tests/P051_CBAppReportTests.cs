/*
 * Tests three cost-accounting report classes against a live database through the platform's
 * DBUtils. The first test creates the cost centre, activity and link tables and seeds them with a
 * missing name, an unlinked activity and a link to a cost centre that does not exist. It then
 * builds CCWARelationRpt's temporary table twice: once with an open parameter naming the cost
 * centre form, and once with an empty one. For each build it checks row order, names and the first
 * header column. The other two tests check that a fresh WorkHoursCollRpt returns no titles, and
 * that CostCalHorizontalRpt leaves SettingInfo null when its filter carries no accounting system.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Report;
using IxbeNo.FIN.CB.App.Report;
using Xunit;

namespace Enterprise.Tests
{
    public class P051_CBAppReportTests
    {
        /// <summary>
        /// The database work is handed to FreshDomain.Run as a static method instead of being
        /// written inline.
        /// </summary>
        [Fact]
        public void TheCostCentreActivityReportListsEachLinkInTheOrderOfTheFormThatOpenedIt()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(CostCentreActivities);
        }

        /// <summary>
        /// Lists every table the first test touches, including the two temporary tables the report
        /// builds. The list drives the drops before seeding, so leftovers of an earlier run are
        /// cleared, and again in the finally block.
        /// </summary>
        static readonly string[] Tables = { "T_CB_COSTCENTERWA", "T_CB_COSTCENTER", "T_CB_COSTCENTER_L", "T_CB_WORKACTIVITIES",
            "T_CB_WORKACTIVITIES_L", "TM_P051_BYCENTER", "TM_P051_BYACTIVITY" };

        static void CostCentreActivities()
        {
            var ctx = new Context();
            try
            {
                foreach (string t in Tables) DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + t);
                DBUtils.Execute(ctx, "CREATE TABLE T_CB_COSTCENTER (FCOSTCENTERID BIGINT, FNUMBER VARCHAR(30))");
                DBUtils.Execute(ctx, "CREATE TABLE T_CB_COSTCENTER_L (FCOSTCENTERID BIGINT, FLOCALEID INT, FNAME VARCHAR(80))");
                DBUtils.Execute(ctx, "CREATE TABLE T_CB_WORKACTIVITIES (FWORKACTIVEID BIGINT, FNUMBER VARCHAR(30))");
                DBUtils.Execute(ctx, "CREATE TABLE T_CB_WORKACTIVITIES_L (FWORKACTIVEID BIGINT, FLOCALEID INT, FNAME VARCHAR(80))");
                DBUtils.Execute(ctx, "CREATE TABLE T_CB_COSTCENTERWA (FCOSTCENTERID BIGINT, FWORKACTIVEID BIGINT)");

                // Two cost centres (the second has no name in the user's language) and three activities; the third
                // activity is linked to no cost centre, and one link points at a cost centre that does not exist.
                DBUtils.Execute(ctx, "INSERT INTO T_CB_COSTCENTER VALUES (1, 'CC01'), (2, 'CC02')");
                DBUtils.Execute(ctx, "INSERT INTO T_CB_COSTCENTER_L VALUES (1, 2052, 'Assembly'), (2, 1033, 'Painting')");
                DBUtils.Execute(ctx, "INSERT INTO T_CB_WORKACTIVITIES VALUES (10, 'WA10'), (20, 'WA20'), (30, 'WA30')");
                DBUtils.Execute(ctx, "INSERT INTO T_CB_WORKACTIVITIES_L VALUES (10, 2052, 'Setup'), (20, 2052, 'Run'), (30, 2052, 'Idle')");
                // Link (9, 20) points at cost centre 9, which has no row, and activity 30 has no
                // link. Neither produces a row, so exactly two rows are expected.
                DBUtils.Execute(ctx, "INSERT INTO T_CB_COSTCENTERWA VALUES (2, 10), (1, 20), (9, 20)");

                // Opened from the cost centre list: rows follow the cost centre, and its columns come first.
                var byCenter = new CCWARelationRpt { Context = ctx, ReportProperty = new ReportProperty() };
                var filter = new RptParams();
                // The open parameter maps the report's own form id to the form it was opened from.
                // CB_COSTCENTER as the value is what selects the cost-centre-first layout.
                filter.CustomParams["OpenParameter"] = new Dictionary<string, object> { { "CB_CCWARELATIONRPT", "CB_COSTCENTER" } };
                byCenter.BuilderReportSqlAndTempTable(filter, "TM_P051_BYCENTER");
                // FIDENTITYID gives the report's own row order. The expected order is CC01 (linked
                // to WA20) before CC02 (linked to WA10), although the link rows were inserted the
                // other way round.
                DataRow[] rows = DBUtils.ExecuteDataSet(ctx, "SELECT * FROM TM_P051_BYCENTER ORDER BY FIDENTITYID").Tables[0].Rows.Cast<DataRow>().ToArray();
                Assert.Equal(new[] { "CC01/WA20", "CC02/WA10" }, rows.Select(r => r["FCOSTCENTERNUMBER"] + "/" + r["FWORKACTIVITYRNUMBER"]).ToArray());
                // Cost centre 2 has only a 1033 name row, and the test expects a single space for
                // it. A DBNull would come out of Convert.ToString as an empty string, so the space
                // is what the report itself writes.
                Assert.Equal(new[] { "Assembly", " " }, rows.Select(r => Convert.ToString(r["FCOSTCENTERNAME"])).ToArray());
                Assert.Equal(new[] { "Run", "Setup" }, rows.Select(r => Convert.ToString(r["FWORKACTIVITYNAME"])).ToArray());
                // The first child of the header is the leftmost column, so this pins the cost
                // centre columns to the front.
                Assert.Equal("FCOSTCENTERNUMBER", byCenter.GetReportHeaders(filter).GetChilds().First().FieldName);

                // Opened from elsewhere: rows follow the activity, whose columns come first.
                var byActivity = new CCWARelationRpt { Context = ctx, ReportProperty = new ReportProperty() };
                var plain = new RptParams();
                // An empty dictionary under OpenParameter, not a missing key, is the "opened from
                // elsewhere" case tested here.
                plain.CustomParams["OpenParameter"] = new Dictionary<string, object>();
                byActivity.BuilderReportSqlAndTempTable(plain, "TM_P051_BYACTIVITY");
                rows = DBUtils.ExecuteDataSet(ctx, "SELECT * FROM TM_P051_BYACTIVITY ORDER BY FIDENTITYID").Tables[0].Rows.Cast<DataRow>().ToArray();
                // Rows are now ordered by activity: WA10 (cost centre CC02) comes before WA20
                // (cost centre CC01), the reverse of the first table's order.
                Assert.Equal(new[] { "WA10/CC02", "WA20/CC01" }, rows.Select(r => r["FWORKACTIVITYRNUMBER"] + "/" + r["FCOSTCENTERNUMBER"]).ToArray());
                Assert.Equal("FWORKACTIVITYRNUMBER", byActivity.GetReportHeaders(plain).GetChilds().First().FieldName);
            }
            finally
            {
                // Runs even when an assertion fails; DROP TABLE IF EXISTS also tolerates tables
                // that were never created.
                foreach (string t in Tables) DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + t);
            }
        }

        /// <summary>
        /// GetReportTitles is called on a report with no context or report property set, and an
        /// empty result is expected.
        /// </summary>
        [Fact]
        public void ACostBillReportAskedForItsTitlesBeforeItsTableIsBuiltShowsNone()
        {
            // A new report instance has read no filter condition yet.
            Assert.Empty(new WorkHoursCollRpt().GetReportTitles(new RptParams()));
        }

        [Fact]
        public void TheCostPivotReportOpenedWithoutAnAccountingSystemBuildsNoLayout()
        {
            var report = new CostCalHorizontalRpt { Context = new Context(), ReportProperty = new ReportProperty() };
            // The filter parameter has no custom filter, so there is no accounting system for the
            // report to read.
            var filter = new RptParams { FilterParameter = new Kingdee.BOS.Core.CommonFilter.FilterParameter() };

            report.BuilderReportSqlAndTempTable(filter, "TM_P051_NOSYSTEM");

            // A null SettingInfo shows the build stopped before laying out any columns.
            Assert.Null(report.SettingInfo);
        }
    }
}
