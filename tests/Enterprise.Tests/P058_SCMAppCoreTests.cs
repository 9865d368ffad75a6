using System;
using System.Configuration;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using IxbeNo.SCM.App.Core;
using Xunit;

namespace Enterprise.Tests
{
    public class P058_SCMAppCoreTests
    {
        [Fact]
        public void TheMinusCheckJobDeletesOnlyTheRowsStampedMoreThanAnHourAgo()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(MinusCheckCleanup);
        }

        static void MinusCheckCleanup()
        {
            // Under Mono the first touch of System.Web (the service registry asks HostingEnvironment.IsHosted when the job
            // gets its time service) swaps this domain's configuration system and drops appSettings: swap it up front and
            // put the connection string back.
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context();
            try
            {
                DBUtils.Execute(ctx, "CREATE TABLE t_STK_InvMinusCheck (FID BIGINT, FUpdateTime TIMESTAMP)");
                // Row 1 is two hours old, row 2 ten minutes old, row 3 half an hour old (times from the database clock the job reads).
                DBUtils.Execute(ctx, "INSERT INTO t_STK_InvMinusCheck VALUES (1, CURRENT_TIMESTAMP - INTERVAL '2 hours'), (2, CURRENT_TIMESTAMP - INTERVAL '10 minutes'), (3, CURRENT_TIMESTAMP - INTERVAL '30 minutes')");

                // The scheduler runs the job through its IScheduleService contract.
                Kingdee.BOS.Contracts.IScheduleService job = new InventoryMinusCheckBGService();
                job.Run(ctx, new Schedule());

                Assert.Equal(0L, DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM t_STK_InvMinusCheck WHERE FID = 1", -1L));
                Assert.Equal(2L, DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM t_STK_InvMinusCheck WHERE FID IN (2, 3)", -1L));
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS t_STK_InvMinusCheck");
            }
        }

        [Fact]
        public void AliServiceFindsAnExistingSupplierByItsNameAndOrganisation()
        {
            FreshDomain.Run(AliServiceSupplierLookup);
        }

        static void AliServiceSupplierLookup()
        {
            var ctx = new Context();
            try
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS t_bd_supplier_l");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS t_bd_supplier");
                DBUtils.Execute(ctx, "CREATE TABLE t_bd_supplier_l (fsupplierid BIGINT, fname VARCHAR(80))");
                DBUtils.Execute(ctx, "CREATE TABLE t_bd_supplier (fsupplierid BIGINT, fuseorgid BIGINT, fdocumentstatus CHAR(1))");
                DBUtils.Execute(ctx, "INSERT INTO t_bd_supplier_l VALUES (7, 'Acme')");
                DBUtils.Execute(ctx, "INSERT INTO t_bd_supplier VALUES (7, 100, 'C')");

                // Each pair is "supplier name,organisation id".
                var found = new AliService().GetExistSuppliersInfo(ctx, new System.Collections.Generic.List<string> { "Acme,100" });

                Assert.Equal(7L, found["Acme"]);
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS t_bd_supplier_l");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS t_bd_supplier");
            }
        }
    }
}
