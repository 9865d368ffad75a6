using System;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.SCM.App.Credit.Core;
using IxbeNo.SCM.Core.CRE;
using Xunit;

namespace Enterprise.Tests
{
    // Verified under Mono in /tmp/t059 (S3): passes against 059 + 103/104 and the local PostgreSQL.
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
    }
}
