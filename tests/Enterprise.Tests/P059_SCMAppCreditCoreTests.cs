using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.SCM.App.Credit.Core;
using IxbeNo.SCM.Core.CRE;
using Xunit;
using CreditSetting = IxbeNo.SCM.Common.BusinessEntity.Credit.CreditSetting;

namespace Enterprise.Tests
{
    // Verified under Mono: passes against 059 + 103/104 and the local PostgreSQL.
    public class P059_SCMAppCreditCoreTests
    {
        [Fact]
        public void AnApproversOverLimitPermitIsTheLatestEntryStartedByTheBillsMonth()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(PermitRule);
        }

        static void PermitRule()
        {
            var ctx = new Context();
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE T_CRE_CREDITSUMPERMIT (FID BIGINT, FCREATEORGID BIGINT, FRANGE VARCHAR(1), FUSERID BIGINT, FNEEDINPUTPASS INT, FPASSWORD VARCHAR(100), FCURRENCYID BIGINT, FSALT VARCHAR(100), FDOCUMENTSTATUS VARCHAR(1), FFORBIDSTATUS VARCHAR(1))");
                DBUtils.Execute(ctx, "CREATE TABLE T_CRE_CREDITSUMPERMITENTRY (FID BIGINT, FENTRYID BIGINT, FSTARTYEAR INT, FSTARTPERIOD INT, FOVERAMOUNT DECIMAL(23,10), FOVERDAYS INT, FOVERDUEAMOUNT DECIMAL(23,10), FMONTHLYROLL INT)");
                DBUtils.Execute(ctx, "CREATE TABLE T_CRE_PERMITAMOUNTUSEDETAIL (FPERMITENTRY BIGINT, FSTARTYEAR INT, FSTARTPERIOD INT)");
                // Approver 7 holds an audited permit of organisation 100 with three entries: March and November 2026, January 2027.
                DBUtils.Execute(ctx, "INSERT INTO T_CRE_CREDITSUMPERMIT VALUES (1, 100, '2', 7, 0, '', 1, '', 'C', 'A')");
                DBUtils.Execute(ctx, "INSERT INTO T_CRE_CREDITSUMPERMITENTRY VALUES (1, 11, 2026, 3, 1000, 5, 100, 1), (1, 12, 2026, 11, 5000, 10, 500, 1), (1, 13, 2027, 1, 9000, 20, 900, 1)");

                var service = new CreditService();
                var bill = new CreditAmountPermitBillInfo { BillOrgId = 100, ParentOrgId = 0, BillDate = new DateTime(2026, 12, 13) };

                AmountPermitInfo permit = service.GetCreditAmountPermitInfo(ctx, bill, new CreditAmountPermitReturnInfo { SpecialApproveId = 7 });
                // November 2026 is the latest start on or before December 2026 (January 2027 has not started; a text sort would pick March).
                Assert.NotNull(permit);
                Assert.Equal(12L, permit.PermitEntryId);
                Assert.Equal(5000m, permit.AmountPermitDetail.PermissionOverAmount);
                Assert.False(permit.ExistsDetailData);

                // Another approver holds no permit, so there is none to apply.
                Assert.Null(service.GetCreditAmountPermitInfo(ctx, bill, new CreditAmountPermitReturnInfo { SpecialApproveId = 8 }));
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_CRE_CREDITSUMPERMIT");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_CRE_CREDITSUMPERMITENTRY");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_CRE_PERMITAMOUNTUSEDETAIL");
            }
        }

        [Fact]
        public void AnExchangeRateIsTakenFromTheOrganisationsRateType()
        {
            FreshDomain.Run(RateOfTheOrgsRateType);
        }

        static void RateOfTheOrgsRateType()
        {
            // The time service's first touch of System.Web drops appSettings under Mono (see P058): swap up front.
            string connection = System.Configuration.ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                System.Configuration.ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context();
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE V_ORG_ORGRATETYPE (FORGID BIGINT, FRATETYPEID BIGINT)");
                DBUtils.Execute(ctx, "CREATE TABLE T_BD_RATE (FCYFORID BIGINT, FCYTOID BIGINT, FRATETYPEID BIGINT, FEXCHANGERATE DECIMAL(23,10), FREVERSEEXRATE DECIMAL(23,10), FBEGDATE TIMESTAMP, FENDDATE TIMESTAMP)");
                // Organisation 100 converts with rate type 2; a rate of type 1 for the same pair starts later.
                DBUtils.Execute(ctx, "INSERT INTO V_ORG_ORGRATETYPE VALUES (100, 2)");
                DBUtils.Execute(ctx, "INSERT INTO T_BD_RATE VALUES (7, 1, 2, 6.5, 0.15, '2000-01-01', '2100-01-01'), (7, 1, 1, 9, 0.11, '2010-01-01', '2100-01-01')");

                Assert.Equal(6.5m, new CreditService().GetCreditExchangeRate(ctx, 100, 1, 7));
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS V_ORG_ORGRATETYPE");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_BD_RATE");
            }
        }

        [Fact]
        public void TheDimensionTableHoldsEachArchiveDimensionOnce()
        {
            FreshDomain.Run(DistinctDimension);
        }

        static void DistinctDimension()
        {
            var ctx = new Context();
            const string cols = "FARCHIVEENTRYID BIGINT, FCTRLSCOPE VARCHAR(1), FORGID BIGINT, FSALERID BIGINT, FSALEPERSONID BIGINT, FSALEGROUPID BIGINT, FCUSTOMERID BIGINT, FDEPTID BIGINT, FCURRENCYID BIGINT, FOBJECTTYPE VARCHAR(36), FOBJECTID BIGINT";
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE TM_P059_DIMENSION (FID VARCHAR(36), " + cols + ")");
                DBUtils.Execute(ctx, "CREATE TABLE TM_P059_ARCHIVE (" + cols + ")");
                // Archive entry 5 is staged twice, entry 6 once.
                DBUtils.Execute(ctx, "INSERT INTO TM_P059_ARCHIVE VALUES (5,'1',100,0,0,0,0,0,1,'BD_Customer',9), (5,'1',100,0,0,0,0,0,1,'BD_Customer',9), (6,'1',100,0,0,0,0,0,1,'BD_Customer',10)");

                new CreditService().InsertDistinctDimension(ctx, "TM_P059_DIMENSION", "TM_P059_ARCHIVE");

                Assert.Equal(2, DBUtils.ExecuteScalar<int>(ctx, "SELECT COUNT(*) FROM TM_P059_DIMENSION", 0));
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS TM_P059_DIMENSION");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS TM_P059_ARCHIVE");
            }
        }

        [Fact]
        public void CleanDataOfFormsWithoutACreditSettingIsEmpty()
        {
            FreshDomain.Run(CleanDataWithoutSetting);
        }

        static void CleanDataWithoutSetting()
        {
            var ctx = new Context();
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE T_CRE_CREDITBILLSET (FBILLFORMID VARCHAR(36), FBILLNO VARCHAR(30), FCUSTID VARCHAR(30), FCUSTITEMID VARCHAR(30), FORGID VARCHAR(30), FDATE VARCHAR(30), FAMOUNT VARCHAR(30), FENTRYKEY VARCHAR(30), FCURRENCYID VARCHAR(30))");

                var rows = new CreditService().GetCreditUserCleanData(ctx, new System.Collections.Generic.List<string> { "SAL_SALEORDER" },
                    new DateTime(2026, 1, 1), new DateTime(2026, 12, 31), new DateTime(2026, 1, 1), new DateTime(2026, 12, 31), null, null, null);

                Assert.Empty(rows);
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_CRE_CREDITBILLSET");
            }
        }

        [Fact]
        public void RebuildingAnOrderLeavesTheCreditRowsOfOtherOrdersAsTheyAre()
        {
            FreshDomain.Run(RebuildOneOrder);
        }

        static void RebuildOneOrder()
        {
            // The time service's first touch of System.Web drops appSettings under Mono (see P058): swap up front.
            string connection = System.Configuration.ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                System.Configuration.ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context();
            string[] tables = { "T_SAL_ORDERFIN", "T_SAL_ORDERENTRY", "T_SAL_ORDERENTRY_F", "T_CRE_TRACK", "T_SAL_ORDERENTRY_CRE", "T_CRE_CREDITUSEDETAIL", "T_CRE_CUSTARCHIVES", "T_CRE_CUSTARCHIVESENTRY" };
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE T_SAL_ORDERFIN (FID BIGINT, FSETTLECURRID BIGINT)");
                DBUtils.Execute(ctx, "CREATE TABLE T_SAL_ORDERENTRY (FID BIGINT, FENTRYID BIGINT, FBASEUNITQTY DECIMAL(23,10), FMRPTERMINATESTATUS VARCHAR(1))");
                DBUtils.Execute(ctx, "CREATE TABLE T_SAL_ORDERENTRY_F (FENTRYID BIGINT, FALLAMOUNT DECIMAL(23,10))");
                DBUtils.Execute(ctx, "CREATE TABLE T_CRE_TRACK (FID VARCHAR(36), FBASEUNITQTY DECIMAL(23,10), FSOENTRYID BIGINT, FSOPRICE DECIMAL(23,10))");
                DBUtils.Execute(ctx, "CREATE TABLE T_SAL_ORDERENTRY_CRE (FENTRYID BIGINT, FARCHIVEENTRYID BIGINT, FBILLCREDITAMOUNT DECIMAL(23,10), FEXECCREDITAMOUNT DECIMAL(23,10), FSRCCREDITAMOUNT DECIMAL(23,10), FCLOSECREDITAMOUNT DECIMAL(23,10), FORIENT VARCHAR(1), FCURRENCYID BIGINT, FBASEUNITQTY DECIMAL(23,10), FCREDITSRCFORMID VARCHAR(36), FCREDITTARGETFORMID VARCHAR(36))");
                DBUtils.Execute(ctx, "CREATE TABLE T_CRE_CREDITUSEDETAIL (FROWID VARCHAR(36), FORGID BIGINT, FOBJECTTYPE VARCHAR(36), FOBJECTID BIGINT, FCURRENCYID BIGINT, FCTRLSCOPE VARCHAR(1), FARCHIVEENTRYID BIGINT, FDEPTID BIGINT, FTYPE VARCHAR(36), FFORMID VARCHAR(36), FBILLID BIGINT, FCREDITAMOUNT DECIMAL(23,10), FDATETIME TIMESTAMP)");
                DBUtils.Execute(ctx, "CREATE TABLE T_CRE_CUSTARCHIVES (FID BIGINT, FORGID BIGINT, FOBJECTTYPE VARCHAR(36), FCTRLSCOPE VARCHAR(1), FDEPTID BIGINT)");
                DBUtils.Execute(ctx, "CREATE TABLE T_CRE_CUSTARCHIVESENTRY (FID BIGINT, FENTRYID BIGINT, FOBJECTID BIGINT)");
                // Orders 1 and 2 hold credit on archive entry 5. Order 1's line went from 1000 to 1200 (10 at 120); order 2 is not touched.
                DBUtils.Execute(ctx, "INSERT INTO T_SAL_ORDERFIN VALUES (1, 7), (2, 7)");
                DBUtils.Execute(ctx, "INSERT INTO T_SAL_ORDERENTRY VALUES (1, 11, 10, 'A'), (2, 21, 5, 'A')");
                DBUtils.Execute(ctx, "INSERT INTO T_SAL_ORDERENTRY_F VALUES (11, 1200), (21, 500)");
                DBUtils.Execute(ctx, "INSERT INTO T_CRE_TRACK VALUES ('P059-T11', 10, 11, 120), ('P059-T21', 5, 21, 100)");
                DBUtils.Execute(ctx, "INSERT INTO T_SAL_ORDERENTRY_CRE VALUES (11, 5, 1000, 0, 0, 0, '+', 7, 10, ' ', ' '), (21, 5, 500, 0, 0, 0, '+', 7, 5, ' ', ' ')");
                DBUtils.Execute(ctx, "INSERT INTO T_CRE_CUSTARCHIVES VALUES (50, 100, 'BD_Customer', '1', 0)");
                DBUtils.Execute(ctx, "INSERT INTO T_CRE_CUSTARCHIVESENTRY VALUES (50, 5, 9)");

                var info = new BusinessInfo();
                info.Add(new EntryEntity("FSaleOrderEntry") { TableName = "T_SAL_ORDERENTRY", EntryPkFieldName = "FENTRYID" });
                info.Add(new DecimalField { Key = "FAllAmount", FieldName = "FALLAMOUNT", PropertyName = "AllAmount", EntityKey = "FSaleOrderEntry", Suffix = "F" });
                var settingType = new DynamicObjectType("P059Setting");
                settingType.RegisterSimpleProperty("FBillFormId", typeof(string));
                settingType.RegisterSimpleProperty("FAMOUNT", typeof(string));
                var setting = new DynamicObject(settingType);
                setting["FBillFormId"] = "SAL_SaleOrder";
                setting["FAMOUNT"] = "FAllAmount";
                var settings = new DynamicObjectCollection(settingType) { setting };

                new CreditService().RebuildSOCreditInfo(ctx, info, settings, "SAL_SaleOrder", 1, new List<long> { 11 }, new List<long>(), new List<long>());

                Assert.Equal(1200m, DBUtils.ExecuteScalar<decimal>(ctx, "SELECT FBILLCREDITAMOUNT FROM T_SAL_ORDERENTRY_CRE WHERE FENTRYID = 11", 0m));
                Assert.Equal(200m, DBUtils.ExecuteScalar<decimal>(ctx, "SELECT SUM(FCREDITAMOUNT) FROM T_CRE_CREDITUSEDETAIL WHERE FBILLID = 1", 0m));
                // Order 2 keeps its credit amount, quantity and closed amount.
                Assert.Equal(1, DBUtils.ExecuteScalar<int>(ctx, "SELECT COUNT(*) FROM T_SAL_ORDERENTRY_CRE WHERE FENTRYID = 21 AND FBILLCREDITAMOUNT = 500 AND FBASEUNITQTY = 5 AND FCLOSECREDITAMOUNT = 0", 0));
            }
            finally
            {
                foreach (string table in tables)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table);
                }
            }
        }

        const string OutStockTables = @"T_SAL_OUTSTOCKENTRY (FID BIGINT, FENTRYID BIGINT, FSRCENTRYID VARCHAR(100))
T_SAL_OUTSTOCKENTRY_F (FID BIGINT, FENTRYID BIGINT, FSALBASEQTY DECIMAL(23,10), FALLAMOUNT DECIMAL(23,10))
T_CRE_TRACK (FID VARCHAR(36), FBASEUNITQTY DECIMAL(23,10), FSOENTRYID BIGINT, FSOISPUSH VARCHAR(1), FSOPRICE DECIMAL(23,10), FSOSRCFORMID VARCHAR(36), FSOSRCFORMIDLAST VARCHAR(36), FBBCENTRYID BIGINT, FBBCISPUSH VARCHAR(1), FBBCPRICE DECIMAL(23,10), FBBCSRCFORMID VARCHAR(36), FBBCSRCFORMIDLAST VARCHAR(36), FDELIVERYENTRYID BIGINT, FDELIVERYISPUSH VARCHAR(1), FDELIVERYPRICE DECIMAL(23,10), FDELIVERYSRCFORMID VARCHAR(36), FDELIVERYSRCFORMIDLAST VARCHAR(36), FOUTENTRYID BIGINT, FOUTISPUSH VARCHAR(1), FOUTPRICE DECIMAL(23,10), FOUTSRCFORMID VARCHAR(36), FOUTSRCFORMIDLAST VARCHAR(36))
T_SAL_OUTSTOCKENTRY_CRE (FENTRYID BIGINT, FARCHIVEENTRYID BIGINT, FBILLCREDITAMOUNT DECIMAL(23,10), FEXECCREDITAMOUNT DECIMAL(23,10), FSRCCREDITAMOUNT DECIMAL(23,10), FCLOSECREDITAMOUNT DECIMAL(23,10), FORIENT VARCHAR(1), FCURRENCYID BIGINT, FBASEUNITQTY DECIMAL(23,10), FCREDITSRCFORMID VARCHAR(36), FCREDITTARGETFORMID VARCHAR(36))
T_CRE_BILLENTRY_CRE (FDETAILID VARCHAR(36), FENTRYID BIGINT, FARCHIVEENTRYID BIGINT, FBILLCREDITAMOUNT DECIMAL(23,10), FEXECCREDITAMOUNT DECIMAL(23,10), FSRCCREDITAMOUNT DECIMAL(23,10), FCLOSECREDITAMOUNT DECIMAL(23,10), FORIENT VARCHAR(1), FCURRENCYID BIGINT, FBASEUNITQTY DECIMAL(23,10), FCREDITSRCFORMID VARCHAR(36), FCREDITTARGETFORMID VARCHAR(36), FBILLFORMID VARCHAR(36), FSESSIONID VARCHAR(100))
T_CRE_CREDITUSEDETAIL (FROWID VARCHAR(36), FORGID BIGINT, FOBJECTTYPE VARCHAR(36), FOBJECTID BIGINT, FCURRENCYID BIGINT, FCTRLSCOPE VARCHAR(1), FARCHIVEENTRYID BIGINT, FDEPTID BIGINT, FTYPE VARCHAR(36), FFORMID VARCHAR(36), FBILLID BIGINT, FCREDITAMOUNT DECIMAL(23,10), FDATETIME TIMESTAMP)
T_CRE_CUSTARCHIVES (FID BIGINT, FORGID BIGINT, FOBJECTTYPE VARCHAR(36), FCTRLSCOPE VARCHAR(1), FDEPTID BIGINT)
T_CRE_CUSTARCHIVESENTRY (FID BIGINT, FENTRYID BIGINT, FOBJECTID BIGINT)";

        /// <summary>Creates the outbound stock bill and credit tables, runs the body and drops the tables.</summary>
        static void WithOutStockTables(Action<Context> body)
        {
            // The time service's first touch of System.Web drops appSettings under Mono (see P058): swap up front.
            string connection = System.Configuration.ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                System.Configuration.ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context();
            string[] tables = OutStockTables.Split('\n');
            try
            {
                foreach (string table in tables)
                {
                    DBUtils.Execute(ctx, "CREATE TABLE " + table);
                }
                DBUtils.Execute(ctx, "INSERT INTO T_CRE_CUSTARCHIVES VALUES (50, 100, 'BD_Customer', '1', 0)");
                DBUtils.Execute(ctx, "INSERT INTO T_CRE_CUSTARCHIVESENTRY VALUES (50, 5, 9)");
                body(ctx);
            }
            finally
            {
                foreach (string table in tables)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table.Substring(0, table.IndexOf(' ')));
                }
            }
        }

        [Fact]
        public void SplittingAnOutboundBillKeepsOneCreditRowForTheLinesNotSplit()
        {
            FreshDomain.Run(SplitInDomain);
        }

        static void SplitInDomain()
        {
            WithOutStockTables(SplitOneLine);
        }

        static void SplitOneLine(Context ctx)
        {
            // Bill 1 had line 11 (10 for 1000) and line 12 (5 for 500); 4 of line 11 went to line 21 of the new bill 2.
            DBUtils.Execute(ctx, "INSERT INTO T_SAL_OUTSTOCKENTRY VALUES (1, 11, ' '), (1, 12, ' '), (2, 21, '1_11')");
            DBUtils.Execute(ctx, "INSERT INTO T_SAL_OUTSTOCKENTRY_F VALUES (1, 11, 6, 600), (1, 12, 5, 500), (2, 21, 4, 400)");
            DBUtils.Execute(ctx, "INSERT INTO T_CRE_TRACK (FID, FBASEUNITQTY, FSOENTRYID, FOUTENTRYID, FOUTISPUSH) VALUES ('P059-T11', 10, 1, 11, ' '), ('P059-T12', 5, 2, 12, ' ')");
            DBUtils.Execute(ctx, "INSERT INTO T_SAL_OUTSTOCKENTRY_CRE VALUES (11, 5, 1000, 0, 1000, 0, '+', 7, 10, ' ', ' '), (12, 5, 500, 0, 500, 0, '+', 7, 5, ' ', ' ')");

            new CreditService().SplitOutStockCredit(ctx, 1, new List<long> { 11 }, 2);

            Assert.Equal(600m, DBUtils.ExecuteScalar<decimal>(ctx, "SELECT SUM(FBILLCREDITAMOUNT) FROM T_SAL_OUTSTOCKENTRY_CRE WHERE FENTRYID = 11", 0m));
            Assert.Equal(400m, DBUtils.ExecuteScalar<decimal>(ctx, "SELECT SUM(FBILLCREDITAMOUNT) FROM T_SAL_OUTSTOCKENTRY_CRE WHERE FENTRYID = 21", 0m));
            // Line 12 was not split: it keeps its one credit row, and the bills still hold 1500 in all.
            Assert.Equal(1, DBUtils.ExecuteScalar<int>(ctx, "SELECT COUNT(*) FROM T_SAL_OUTSTOCKENTRY_CRE WHERE FENTRYID = 12", 0));
            Assert.Equal(1500m, DBUtils.ExecuteScalar<decimal>(ctx, "SELECT SUM(FBILLCREDITAMOUNT) FROM T_SAL_OUTSTOCKENTRY_CRE", 0m));
        }

        [Fact]
        public void MergingALineBackMovesItsTrackRowToTheSourceLine()
        {
            FreshDomain.Run(MergeInDomain);
        }

        static void MergeInDomain()
        {
            WithOutStockTables(MergeOneLine);
        }

        static void MergeOneLine(Context ctx)
        {
            // Line 21 of bill 2 (4 units) came from line 11 of bill 1, whose remaining quantity is all pushed on: it has no unpushed track row.
            DBUtils.Execute(ctx, "INSERT INTO T_SAL_OUTSTOCKENTRY VALUES (1, 11, ' '), (2, 21, '1_11')");
            DBUtils.Execute(ctx, "INSERT INTO T_SAL_OUTSTOCKENTRY_F VALUES (1, 11, 6, 600), (2, 21, 4, 400)");
            DBUtils.Execute(ctx, "INSERT INTO T_CRE_TRACK (FID, FBASEUNITQTY, FSOENTRYID, FOUTENTRYID, FOUTISPUSH) VALUES ('P059-T11', 6, 1, 11, '1'), ('P059-T21', 4, 1, 21, ' ')");
            DBUtils.Execute(ctx, "INSERT INTO T_SAL_OUTSTOCKENTRY_CRE VALUES (11, 5, 600, 0, 600, 0, '+', 7, 6, ' ', ' '), (21, 5, 400, 0, 400, 0, '+', 7, 4, ' ', ' ')");

            new CreditService().MergeOutStockCredit(ctx, 2, 1);

            // The merged 4 units stay tracked, now on line 11; line 11 carries the whole 1000.
            Assert.Equal(4m, DBUtils.ExecuteScalar<decimal>(ctx, "SELECT SUM(FBASEUNITQTY) FROM T_CRE_TRACK WHERE FOUTENTRYID = 11 AND FOUTISPUSH = ' '", 0m));
            Assert.Equal(0, DBUtils.ExecuteScalar<int>(ctx, "SELECT COUNT(*) FROM T_CRE_TRACK WHERE FOUTENTRYID = 21", 0));
            Assert.Equal(1000m, DBUtils.ExecuteScalar<decimal>(ctx, "SELECT SUM(FBILLCREDITAMOUNT) FROM T_SAL_OUTSTOCKENTRY_CRE", 0m));
        }

        [Fact]
        public void AnOutboundLinesSourceCreditCountsOnlyItsOwnSessionsRows()
        {
            FreshDomain.Run(SrcCreditOfOneSession);
        }

        static void SrcCreditOfOneSession()
        {
            var ctx = new Context();
            string[] tables = { "T_CRE_TRACK (FID VARCHAR(36), FBASEUNITQTY DECIMAL(23,10), FSOENTRYID BIGINT, FSOPRICE DECIMAL(23,10), FOUTENTRYID BIGINT, FOUTSRCFORMID VARCHAR(255))",
                "T_CRE_CUSTARCHIVESENTRY (FID BIGINT, FENTRYID BIGINT, FCHECKRULEID BIGINT)", "T_CRE_CHECKRULEENTRY (FID BIGINT, FBILLFORMID VARCHAR(36))",
                "T_CRE_SRCBILLDATA (FID VARCHAR(36), FSESSIONID VARCHAR(100), FBILLENTRYID BIGINT, FARCHIVEENTRYID BIGINT, FCHECKRULEID BIGINT, FSRCALLFORMID VARCHAR(255), FCHARINDEX1 INT, FCHARINDEX2 INT, FCHARINDEX3 INT, FCHARINDEX4 INT, FCHARINDEX5 INT, FSRCFORMID VARCHAR(36), FSRCFORMID1 VARCHAR(36), FSRCFORMID2 VARCHAR(36), FSRCFORMID3 VARCHAR(36), FSRCFORMID4 VARCHAR(36), FSRCFORMID5 VARCHAR(36))",
                "T_CRE_SRCBILLDATASIMPLE (FID VARCHAR(36), FSESSIONID VARCHAR(100), FBILLENTRYID BIGINT, FARCHIVEENTRYID BIGINT, FCHECKRULEID BIGINT, FSRCFORMID VARCHAR(36))",
                "T_CRE_SRCBILLEXECDATA (FID VARCHAR(36), FSESSIONID VARCHAR(100), FSRCENTRYID BIGINT, FSRCBASEUNITQTY DECIMAL(23,10), FSRCCREDITAMOUNT DECIMAL(23,10), FDESTENTRYID BIGINT, FARCHIVEENTRYID BIGINT, FEXECBASEUNITQTY DECIMAL(23,10), FEXECCREDITAMOUNT DECIMAL(23,10), FSIGN INT, FORIENT INT, FSRCFORMID VARCHAR(36))",
                "TM_P059_SOCRE (FENTRYID BIGINT, FARCHIVEENTRYID BIGINT, FEXECCREDITAMOUNT DECIMAL(23,10), FBILLCREDITAMOUNT DECIMAL(23,10), FORIENT VARCHAR(1), FBASEUNITQTY DECIMAL(23,10), FCREDITTARGETFORMID VARCHAR(36))",
                "TM_P059_OUTCRE (FENTRYID BIGINT, FARCHIVEENTRYID BIGINT, FSRCCREDITAMOUNT DECIMAL(23,10), FCREDITSRCFORMID VARCHAR(36))" };
            try
            {
                foreach (string table in tables)
                {
                    DBUtils.Execute(ctx, "CREATE TABLE " + table);
                }
                // SQL Server's charindex, which the statements use, for the local PostgreSQL.
                DBUtils.Execute(ctx, "CREATE OR REPLACE FUNCTION charindex(f TEXT, s TEXT, st INT) RETURNS INT AS $f$ SELECT CASE WHEN strpos(substr(s, st), f) = 0 THEN 0 ELSE strpos(substr(s, st), f) + st - 1 END $f$ LANGUAGE SQL");
                // Outbound line 31 took all 10 units (1000) of order line 11 on archive entry 5.
                DBUtils.Execute(ctx, "INSERT INTO T_CRE_TRACK VALUES ('P059-T31', 10, 11, 100, 31, 'SAL_SaleOrder|')");
                DBUtils.Execute(ctx, "INSERT INTO T_CRE_CUSTARCHIVESENTRY VALUES (50, 5, 9)");
                DBUtils.Execute(ctx, "INSERT INTO T_CRE_CHECKRULEENTRY VALUES (9, 'SAL_SaleOrder')");
                DBUtils.Execute(ctx, "INSERT INTO TM_P059_SOCRE VALUES (11, 5, 0, 1000, '+', 10, ' ')");
                DBUtils.Execute(ctx, "INSERT INTO TM_P059_OUTCRE VALUES (31, 5, 0, ' ')");
                // Another session's run over the same lines has its own execution row of 400.
                DBUtils.Execute(ctx, "INSERT INTO T_CRE_SRCBILLEXECDATA VALUES ('P059-X', 'P059-OTHER', 11, 10, 1000, 31, 5, 4, 400, 1, 1, 'SAL_SaleOrder')");

                var outSetting = new CreditSetting { BillFormId = "SAL_OUTSTOCK", BizType = "A", EntryIdField = "FOUTENTRYID", SrcFormIdField = "FOUTSRCFORMID", CreDetailTableName = "TM_P059_OUTCRE" };
                var soSetting = new CreditSetting { BillFormId = "SAL_SaleOrder", EntryIdField = "FSOENTRYID", PriceField = "FSOPRICE", CreDetailTableName = "TM_P059_SOCRE" };
                var sqlArray = new List<string>();
                new CreditService().GetAndUpdateSrcDataSql(ctx, "SAL_OUTSTOCK", "TM_P059_OUTCRE", outSetting, new List<CreditSetting> { outSetting, soSetting }, "P059-S1", ref sqlArray);

                Assert.Equal(1000m, DBUtils.ExecuteScalar<decimal>(ctx, "SELECT FSRCCREDITAMOUNT FROM TM_P059_OUTCRE WHERE FENTRYID = 31", 0m));
                Assert.Equal(400m, DBUtils.ExecuteScalar<decimal>(ctx, "SELECT FEXECCREDITAMOUNT FROM T_CRE_SRCBILLEXECDATA WHERE FSESSIONID = 'P059-OTHER'", 0m));
            }
            finally
            {
                foreach (string table in tables)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + table.Substring(0, table.IndexOf(' ')));
                }
                DBUtils.Execute(ctx, "DROP FUNCTION IF EXISTS charindex(TEXT, TEXT, INT)");
            }
        }
    }
}
