/*
 * Tests the HSErrorLog report end to end against a live database. Each test recreates the costing
 * tables and turns on split-table mode through a system profile row. It seeds dimensions, periods,
 * check results, processes and stock sequences so that the requested period sits in the _H history
 * tables. The filter is built twice over: as a typed custom filter object and as matching
 * CustomParams. The report gets a context and a business info holding one form, GetData builds and
 * reads its temporary table, and that table is dropped at once. The asserts check rows, columns
 * and the currency digits, and every table is dropped again in finally.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.FIN.HS.App.Report;
using Xunit;

namespace Enterprise.Tests
{
    // Verified under Mono against the built parts 052, 121 (its AbstratCostReport) and 128 and the
    // local PostgreSQL; fails (0 rows) when the split-table resolution is broken.
    public class P052_FINHSAppReportTests
    {
        [Fact]
        public void TheErrorLogListsTheWrongEntriesOfThePeriodFromTheHistoryTablesOnceSplit()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(ErrorLog);
        }

        /// <summary>
        /// Shared by both tests. It covers the current and _H pairs of the process and stock
        /// sequence tables, the split switch, the policy and its currency.
        /// </summary>
        static readonly string[] Tables = { "T_HS_OUTACCTG", "T_HS_OUTACCTGCHECK", "T_HS_ACCTGPROCESS", "T_HS_ACCTGPROCESS_H",
            "T_HS_OUTINSTOCKSEQ", "T_HS_OUTINSTOCKSEQ_H", "T_HS_CALDIMENSIONS", "T_BAS_SYSTEMPROFILE", "T_FA_ACCTPOLICY", "T_BD_CURRENCY" };

        // The costing tables both error-log tests read, dropped first where a run left them.
        static void CreateTables(Context ctx)
        {
            foreach (string t in Tables) DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + t);
            // FDIMENSIONID ties each T_HS_OUTACCTG record to a T_HS_CALDIMENSIONS row, which
            // carries the system, organisation and policy the filter selects on.
            DBUtils.Execute(ctx, "CREATE TABLE T_HS_OUTACCTG (FID BIGINT, FDIMENSIONID BIGINT, FYEAR INT, FPERIOD INT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_HS_CALDIMENSIONS (FDIMENSIONID BIGINT, FACCTSYSTEMID BIGINT, FFINORGID BIGINT, FACCTPOLICYID BIGINT)");
            // Check rows join T_HS_OUTACCTG by FID; one FID can have several check items.
            DBUtils.Execute(ctx, "CREATE TABLE T_HS_OUTACCTGCHECK (FID BIGINT, FBILLCHECKITEM VARCHAR(10), FBILLCHECKRESULT VARCHAR(10))");
            // The current and history tables get identical columns, so either one can be read
            // depending on the period.
            foreach (string t in new[] { "T_HS_ACCTGPROCESS", "T_HS_ACCTGPROCESS_H" })
                DBUtils.Execute(ctx, "CREATE TABLE " + t + " (FID BIGINT, FENTRYID BIGINT, FACCTGRANGEID BIGINT, FACCTGSYSID BIGINT, FACCTGORGID BIGINT)");
            // Stock sequence rows join process entries by FENTRYID. Their FBILLENTRYID values are
            // what the asserts read back under the column FSRCENTRYID.
            foreach (string t in new[] { "T_HS_OUTINSTOCKSEQ", "T_HS_OUTINSTOCKSEQ_H" })
                DBUtils.Execute(ctx, "CREATE TABLE " + t + " (FENTRYID BIGINT, FMATERIALID BIGINT, FSTOCKORGID BIGINT, FSTOCKID BIGINT, FCARGOOWNERID BIGINT, FBILLID BIGINT, FBILLENTRYID BIGINT, FQTY DECIMAL(23,10))");
            DBUtils.Execute(ctx, "CREATE TABLE T_BAS_SYSTEMPROFILE (FCATEGORY VARCHAR(20), FKEY VARCHAR(50), FVALUE VARCHAR(50))");
            DBUtils.Execute(ctx, "CREATE TABLE T_FA_ACCTPOLICY (FACCTPOLICYID BIGINT, FCURRENCYID BIGINT)");
            DBUtils.Execute(ctx, "CREATE TABLE T_BD_CURRENCY (FCURRENCYID BIGINT, FPRICEDIGITS INT, FAMOUNTDIGITS INT)");
        }

        /// <summary>
        /// Seeds one dimension with two periods and expects only period 11's wrong entries, which
        /// live only in the history tables.
        /// </summary>
        static void ErrorLog()
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration system and drops appSettings (see P010).
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            // The value must be read before IsHosted is touched, because that touch is what drops
            // appSettings. Writing it back when not hosted restores it before Context and DBUtils
            // are used.
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            var ctx = new Context();
            try
            {
                CreateTables(ctx);

                // Costing has been split: dimension 5 (accounting system 1, organisation 100, policy 10) is costing December 2026, so
                // November's processes and stock sequence now stand in the history tables.
                DBUtils.Execute(ctx, "INSERT INTO T_BAS_SYSTEMPROFILE VALUES ('HS', 'STARTHSSPLITTABLE', '1')");
                DBUtils.Execute(ctx, "INSERT INTO T_FA_ACCTPOLICY VALUES (10, 7)");
                // Policy 10 uses currency 7, which has price digits 6 and amount digits 2; these
                // are the values asserted at the end.
                DBUtils.Execute(ctx, "INSERT INTO T_BD_CURRENCY VALUES (7, 6, 2)");
                DBUtils.Execute(ctx, "INSERT INTO T_HS_CALDIMENSIONS VALUES (5, 1, 100, 10)");
                // FID 1 is period 11 and FID 2 is period 12 of the same dimension, so the period
                // filter must leave FID 2 out.
                DBUtils.Execute(ctx, "INSERT INTO T_HS_OUTACCTG VALUES (1, 5, 2026, 11), (2, 5, 2026, 12)");
                // FID 1 has three check rows, with results 2, 3 and 0; only "3" is expected on the
                // output rows.
                DBUtils.Execute(ctx, "INSERT INTO T_HS_OUTACCTGCHECK VALUES (1, 'PRICE', '2'), (1, 'QTY', '3'), (1, '0', '0')");
                // Process entry 11 (FID 1) exists only in the history table and entry 21 (FID 2)
                // only in the current one. Both are in range 500 of system 1 and organisation 100.
                DBUtils.Execute(ctx, "INSERT INTO T_HS_ACCTGPROCESS_H VALUES (1, 11, 500, 1, 100)");
                DBUtils.Execute(ctx, "INSERT INTO T_HS_ACCTGPROCESS VALUES (2, 21, 500, 1, 100)");
                // Bill 9000 has two entries in November (5 and 7 pieces); December's own entry stays in the current table.
                DBUtils.Execute(ctx, "INSERT INTO T_HS_OUTINSTOCKSEQ_H VALUES (11, 801, 100, 61, 100, 9000, 90001, 5), (11, 802, 100, 61, 100, 9000, 90002, 7)");
                DBUtils.Execute(ctx, "INSERT INTO T_HS_OUTINSTOCKSEQ VALUES (21, 803, 100, 61, 100, 9100, 91001, 11)");

                // The custom filter is a dynamic object whose registered properties mirror the
                // filter fields. All id keys are typed long, which is why the values below are
                // long literals.
                DynamicObjectType filterType = new DynamicObjectType("HSErrorLogFilter");
                foreach (string key in new[] { "ACCTGSYSTEMID_Id", "ACCTGORGID_Id", "ACCTPOLICYID_Id", "ACCTGRANGEID_Id", "STOCKORGID_Id", "STOCKID_Id", "OwnerID_Id" })
                    filterType.RegisterSimpleProperty(key, typeof(long));
                filterType.RegisterSimpleProperty("Year", typeof(int));
                filterType.RegisterSimpleProperty("Period", typeof(int));
                filterType.RegisterSimpleProperty("OnlyWrong", typeof(bool));
                DynamicObject custom = new DynamicObject(filterType);
                custom["ACCTGSYSTEMID_Id"] = 1L; custom["ACCTGORGID_Id"] = 100L; custom["ACCTPOLICYID_Id"] = 10L;
                custom["Year"] = 2026; custom["Period"] = 11; custom["OnlyWrong"] = true;
                // SortString refers to a column through the alias seq; the asserted row order
                // follows FBILLENTRYID.
                var filter = new RptParams { FilterParameter = new FilterParameter { CustomFilter = custom, SortString = "seq.FBILLENTRYID" } };
                // The same system, organisation, year and period are set in CustomParams as well
                // as in the custom filter.
                filter.CustomParams["ACCTGSYSTEMID_Id"] = 1L; filter.CustomParams["ACCTGORGID_Id"] = 100L;
                filter.CustomParams["Year"] = 2026; filter.CustomParams["Period"] = 11;

                filter.StartRow = 1;
                // With this row window the test expects every matching row back, both 90001 and
                // 90002.
                filter.EndRow = -1;

                // The platform's report host builds the table (select, from/where and its index in one batch) and reads it: GetData.
                var report = new HSErrorLog();
                var info = new BusinessInfo();
                // SetContext takes a business info, and a single form with a test id is enough for
                // GetData here.
                info.Add(new Form(Appearance.FORM_KEY) { Id = "P052_HSErrorLog" });
                report.SetContext(ctx, info);
                DataTable rows = report.GetData(filter);
                // The temporary table is dropped before any assert runs, so a failing assert does
                // not leave it behind.
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + report.TempTableName);
                // One row per November entry, each with its highest check result, in the sort order asked for.
                Assert.Equal(2, rows.Rows.Count);
                // Sorted by bill entry: 90001 (5 pieces) comes before 90002 (7 pieces). Entry
                // 91001 of bill 9100 belongs to period 12 and is absent.
                Assert.Equal(new[] { 90001L, 90002L }, rows.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["FSRCENTRYID"])).ToArray());
                Assert.All(rows.Rows.Cast<DataRow>(), r => Assert.Equal("3", Convert.ToString(r["RESULT"])));
                // 500 occurs only as the FACCTGRANGEID of process entry 11, which both listed
                // entries join to.
                Assert.All(rows.Rows.Cast<DataRow>(), r => Assert.Equal(500L, Convert.ToInt64(r["FACCTRANGEID"])));
                // The base class read the policy's currency and its digits.
                Assert.Equal(7L, report.LocalCurrencyId);
                Assert.Equal(6, report.UserPriceDigit);
                Assert.Equal(2, report.UserAmountDigit);
            }
            finally
            {
                foreach (string t in Tables) DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + t);
            }
        }

        [Fact]
        public void TheErrorLogKeepsToTheChosenAccountingOrganisationAndStockOrganisation()
        {
            FreshDomain.Run(ErrorLogOfOneOrganisation);
        }

        /// <summary>
        /// Adds organisation 200 in the same system and period, and sets stock organisation 300 in
        /// the filter, so that both filters have something to reject.
        /// </summary>
        static void ErrorLogOfOneOrganisation()
        {
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            var ctx = new Context();
            try
            {
                CreateTables(ctx);

                // Organisations 100 and 200 of accounting system 1 both cost November 2026; their goods are held by stock
                // organisations 300 and 400.
                DBUtils.Execute(ctx, "INSERT INTO T_BAS_SYSTEMPROFILE VALUES ('HS', 'STARTHSSPLITTABLE', '1')");
                DBUtils.Execute(ctx, "INSERT INTO T_FA_ACCTPOLICY VALUES (10, 7)");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_CURRENCY VALUES (7, 6, 2)");
                // Dimension 6 differs from dimension 5 only in organisation, so only the
                // organisation filter separates them.
                DBUtils.Execute(ctx, "INSERT INTO T_HS_CALDIMENSIONS VALUES (5, 1, 100, 10), (6, 1, 200, 10)");
                // FID 3 is organisation 200's period-11 record. FID 2 is period 12 and has no
                // check or process rows.
                DBUtils.Execute(ctx, "INSERT INTO T_HS_OUTACCTG VALUES (1, 5, 2026, 11), (2, 5, 2026, 12), (3, 6, 2026, 11)");
                DBUtils.Execute(ctx, "INSERT INTO T_HS_OUTACCTGCHECK VALUES (1, 'QTY', '3'), (3, 'QTY', '3')");
                DBUtils.Execute(ctx, "INSERT INTO T_HS_ACCTGPROCESS_H VALUES (1, 11, 500, 1, 100), (3, 31, 500, 1, 200)");
                // Three candidate entries: 90001 (organisation 100, stock organisation 300), 90002
                // (100, 400) and 92001 (200, 300). Only the first passes both filters.
                DBUtils.Execute(ctx, "INSERT INTO T_HS_OUTINSTOCKSEQ_H VALUES (11, 801, 300, 61, 100, 9000, 90001, 5), (11, 802, 400, 61, 100, 9000, 90002, 2), (31, 803, 300, 61, 200, 9200, 92001, 7)");

                DynamicObjectType filterType = new DynamicObjectType("HSErrorLogFilter");
                foreach (string key in new[] { "ACCTGSYSTEMID_Id", "ACCTGORGID_Id", "ACCTPOLICYID_Id", "ACCTGRANGEID_Id", "STOCKORGID_Id", "STOCKID_Id", "OwnerID_Id" })
                    filterType.RegisterSimpleProperty(key, typeof(long));
                filterType.RegisterSimpleProperty("Year", typeof(int));
                filterType.RegisterSimpleProperty("Period", typeof(int));
                filterType.RegisterSimpleProperty("OnlyWrong", typeof(bool));
                DynamicObject custom = new DynamicObject(filterType);
                custom["ACCTGSYSTEMID_Id"] = 1L; custom["ACCTGORGID_Id"] = 100L; custom["ACCTPOLICYID_Id"] = 10L;
                // Only the custom filter carries the stock organisation; CustomParams below gets
                // no stock key.
                custom["STOCKORGID_Id"] = 300L;
                custom["Year"] = 2026; custom["Period"] = 11; custom["OnlyWrong"] = true;
                var filter = new RptParams { FilterParameter = new FilterParameter { CustomFilter = custom, SortString = "seq.FBILLENTRYID" } };
                filter.CustomParams["ACCTGSYSTEMID_Id"] = 1L; filter.CustomParams["ACCTGORGID_Id"] = 100L;
                filter.CustomParams["Year"] = 2026; filter.CustomParams["Period"] = 11;
                filter.StartRow = 1;
                filter.EndRow = -1;

                var report = new HSErrorLog();
                var info = new BusinessInfo();
                info.Add(new Form(Appearance.FORM_KEY) { Id = "P052_HSErrorLog" });
                report.SetContext(ctx, info);
                DataTable rows = report.GetData(filter);
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + report.TempTableName);
                // Only organisation 100's entry held by stock organisation 300 is listed.
                Assert.Equal(new[] { 90001L }, rows.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["FSRCENTRYID"])).ToArray());
                // FACCTORGID and FSTOCKORGID echo back the organisations that passed the filter.
                Assert.Equal(100L, Convert.ToInt64(rows.Rows[0]["FACCTORGID"]));
                Assert.Equal(300L, Convert.ToInt64(rows.Rows[0]["FSTOCKORGID"]));
            }
            finally
            {
                foreach (string t in Tables) DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + t);
            }
        }
    }
}
