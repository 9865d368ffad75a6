using System;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// SYNEVO.ERPWebApi.Stub's SQL service, registered in the site's kdservice registry, asked through the facade:
    /// a token that no login on the site gave is refused before any SQL runs.
    /// </summary>
    public class P084_ERPWebApiStubTests : IClassFixture<WebSiteFixture>
    {
        readonly WebSiteFixture site;

        public P084_ERPWebApiStubTests(WebSiteFixture site) { this.site = site; }

        [Fact]
        public void ExecutDataSetWithATokenThatNoLoginGaveIsRefusedAndRunsNoSql()
        {
            var (status, body) = site.Post("SYNEVO.ERPWebApi.Stub.CustomWebApiService.ExecutDataSet.common.kdsvc",
                "parameters=" + Uri.EscapeDataString("[\"0A1B2C3D4E5F6071\"]"), "t1");
            Assert.Equal(403, status);
            Assert.DoesNotContain("resultCode", body);
        }

        [Fact]
        public void ExecutDataSetReadsSqlEncryptedWithTheBuiltInKeyAndWithTheKeyASiteSets()
        {
            FreshDomain.Run(ExecutDataSetWithBothKeys);
        }

        [Fact]
        public void ExecutBatchEncryptedWithAnotherKeyAnswersAFailureAndRunsNothing()
        {
            FreshDomain.Run(ExecutBatchWithAnotherKey);
        }

        static void ExecutDataSetWithBothKeys()
        {
            dynamic service = SqlService(out var encrypt);
            dynamic answer = service.ExecutDataSet((string)encrypt.Invoke(null, new object[] { "SELECT 41 AS FANSWER", "CHANGEME" }));
            Assert.Equal("0000", (string)answer.resultCode);
            Assert.Equal(41, Convert.ToInt32(((System.Data.DataSet)answer.data).Tables[0].Rows[0][0]));

            // A site that gives its clients a key of its own names it in the appSetting ERPWebApiSqlKey.
            System.Configuration.ConfigurationManager.AppSettings.Set("ERPWebApiSqlKey", "Site8Key");
            answer = service.ExecutDataSet((string)encrypt.Invoke(null, new object[] { "SELECT 42 AS FANSWER", "Site8Key" }));
            Assert.Equal("0000", (string)answer.resultCode);
            Assert.Equal(42, Convert.ToInt32(((System.Data.DataSet)answer.data).Tables[0].Rows[0][0]));
        }

        static void ExecutBatchWithAnotherKey()
        {
            dynamic service = SqlService(out var encrypt);
            var ctx = new Kingdee.BOS.Context();
            try
            {
                Kingdee.BOS.App.Data.DBUtils.Execute(ctx, "CREATE TABLE T_P084_BATCH (FID INT)");
                dynamic answer = service.ExecutBatch((string)encrypt.Invoke(null, new object[] { "INSERT INTO T_P084_BATCH VALUES (1)", "Other8Ky" }));
                Assert.Equal("0001", (string)answer.resultCode);
                Assert.Equal(0L, Kingdee.BOS.App.Data.DBUtils.ExecuteScalar<long>(ctx, "SELECT COUNT(1) FROM T_P084_BATCH", -1L));
            }
            finally
            {
                Kingdee.BOS.App.Data.DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_P084_BATCH");
            }
        }

        // The SQL service as the facade builds it for a request whose session holds a context, and DESHelper.Encrypt.
        static object SqlService(out System.Reflection.MethodInfo encrypt)
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration and drops appSettings: swap it up
            // front and put the connection string back.
            string connection = System.Configuration.ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                System.Configuration.ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            // The test project does not reference the part: its assembly is taken from the laid-out site (start.sh --layout).
            string root = System.IO.Path.GetFullPath(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
            var stub = System.Reflection.Assembly.LoadFrom(System.IO.Path.Combine(root, "run", "site", "bin", "SYNEVO.ERPWebApi.Stub.dll"));
            const System.Reflection.BindingFlags internalCtor = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var session = (Kingdee.BOS.ServiceFacade.KDServiceFx.KDServiceSession)Activator.CreateInstance(typeof(Kingdee.BOS.ServiceFacade.KDServiceFx.KDServiceSession), internalCtor, null, new object[] { "p084" }, null);
            session.AppContext = new Kingdee.BOS.Context();
            var request = Activator.CreateInstance(typeof(Kingdee.BOS.ServiceFacade.KDServiceFx.KDServiceContext), internalCtor, null, new object[] { null, null, null, session }, null);
            encrypt = stub.GetType("SYNEVO.ERPWebApi.Stub.DESHelper").GetMethod("Encrypt");
            return Activator.CreateInstance(stub.GetType("SYNEVO.ERPWebApi.Stub.CustomWebApiService"), request);
        }
    }
}
