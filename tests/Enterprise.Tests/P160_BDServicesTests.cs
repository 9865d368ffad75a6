using System;
using System.Configuration;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Xunit;

namespace Enterprise.Tests
{
    public class P160_BDServicesTests
    {
        // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
        [Fact]
        public void TheCostReportsAuxPropertyTableIsBuiltThroughTheBaseDataFlexService()
        {
            FreshDomain.Run(AuxPropertyTable);
        }

        [Fact]
        public void TheSupplyChainExchangeRateComesThroughTheFinanceServiceForCommon()
        {
            FreshDomain.Run(ExchangeRate);
        }

        static Context NewContext()
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration system and drops appSettings:
            // swap it up front and put the connection string back.
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            return new Context();
        }

        static void AuxPropertyTable()
        {
            Context ctx = NewContext();
            string auxTable = null;
            try
            {
                // The auxiliary property values (one column per flex item) and a report work table of three rows.
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_BD_FLEXSITEMDETAILV");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS TM_P160_WORK");
                DBUtils.Execute(ctx, "CREATE TABLE T_BD_FLEXSITEMDETAILV (FID BIGINT, FF100001 VARCHAR(100), FF100002 VARCHAR(100))");
                DBUtils.Execute(ctx, "CREATE TABLE TM_P160_WORK (FAUXPROPID BIGINT)");
                DBUtils.Execute(ctx, @"INSERT INTO T_BD_FLEXSITEMDETAILV VALUES (101, 'Red', 'L');
INSERT INTO T_BD_FLEXSITEMDETAILV VALUES (102, 'Blue', 'M');
INSERT INTO T_BD_FLEXSITEMDETAILV VALUES (103, 'Green', 'S');
INSERT INTO TM_P160_WORK VALUES (101); INSERT INTO TM_P160_WORK VALUES (102); INSERT INTO TM_P160_WORK VALUES (102); INSERT INTO TM_P160_WORK VALUES (0)");

                // 052's sales and purchase reports get the table they join on FASSIPROPID from this function: 122's table
                // answers that no cache table is in use, 105's table hands the build to IxbeNo.BD.App.Core.BDFlexService.
                auxTable = IxbeNo.FIN.HS.App.Report.HSRptCommonfunction.GetTempAuxTableName(ctx, "TM_P160_WORK", "FAuxPropId", "FASSIPROPID");
                Assert.False(string.IsNullOrWhiteSpace(auxTable));

                DataTable rows = DBUtils.ExecuteDataSet(ctx, "SELECT FASSIPROPID, FF100001, FF100002 FROM " + auxTable + " ORDER BY FASSIPROPID").Tables[0];
                Assert.Equal(2, rows.Rows.Count);
                Assert.Equal(101L, Convert.ToInt64(rows.Rows[0]["FASSIPROPID"]));
                Assert.Equal("Red", rows.Rows[0]["FF100001"]);
                Assert.Equal("L", rows.Rows[0]["FF100002"]);
                Assert.Equal(102L, Convert.ToInt64(rows.Rows[1]["FASSIPROPID"]));
                Assert.Equal("Blue", rows.Rows[1]["FF100001"]);
            }
            finally
            {
                if (auxTable != null)
                {
                    DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + auxTable);
                }
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS TM_P160_WORK");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_BD_FLEXSITEMDETAILV");
            }
        }

        static void ExchangeRate()
        {
            Context ctx = NewContext();
            try
            {
                // Two audited rates of USD (7) into CNY (1), rate type 1, for January and February; a forbidden one for January.
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_BD_RATE");
                DBUtils.Execute(ctx, "CREATE TABLE T_BD_RATE (FRATEID BIGINT, FCYFORID BIGINT, FCYTOID BIGINT, FRATETYPEID BIGINT, FBEGDATE TIMESTAMP, FENDDATE TIMESTAMP, FEXCHANGERATE DECIMAL(23,10), FDOCUMENTSTATUS CHAR(1), FFORBIDSTATUS CHAR(1))");
                DBUtils.Execute(ctx, @"INSERT INTO T_BD_RATE VALUES (1, 7, 1, 1, TIMESTAMP '2026-01-01', TIMESTAMP '2026-01-31', 7.1, 'C', 'A');
INSERT INTO T_BD_RATE VALUES (2, 7, 1, 1, TIMESTAMP '2026-02-01', TIMESTAMP '2026-02-28', 7.2, 'C', 'A');
INSERT INTO T_BD_RATE VALUES (3, 7, 1, 1, TIMESTAMP '2026-01-01', TIMESTAMP '2026-01-31', 9.9, 'C', 'B')");

                // The supply chain's common service, made through 102's service table as the SCM callers get it; it asks
                // 105's table for IFINServiceForCommon, which is IxbeNo.BD.App.Core.FIN.FINServiceForCommon.
                IxbeNo.SCM.Contracts.ICommonService scm = IxbeNo.SCM.Contracts.ServiceFactory.GetService<IxbeNo.SCM.Contracts.ICommonService>(ctx);
                Assert.Equal(7.2m, scm.GetExchangeRate(ctx, 7L, 1L, 1L, new DateTime(2026, 2, 10)));
                Assert.Equal(7.1m, scm.GetExchangeRate(ctx, 7L, 1L, 1L, new DateTime(2026, 1, 31)));
                Assert.Equal(1m, scm.GetExchangeRate(ctx, 1L, 1L, 1L, new DateTime(2026, 1, 31)));
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_BD_RATE");
            }
        }
    }
}
