/*
 * Describes a form in metadata, stores that form and inserts rows into its table, then checks what
 * BusinessDataServiceHelper.Load returns. With no filter it returns every record in key order, and
 * with a head-entity filter only the matching ones. The connection string is restored before any
 * data access. Both tables are dropped whatever the outcome.
 */
using System.Configuration;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.ServiceHelper;
using Xunit;

namespace Enterprise.Tests
{
    public class P098_AppCoreTests
    {
        [Fact]
        public void AStoredFormsRecordsAreReadByFormIdAndFilterAsTheFileProxyReadsItsServers()
        {
            FreshDomain.Run(LoadByFormId);
        }

        static void LoadByFormId()
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration system and drops appSettings (see P010).
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            // The value is read before System.Web is touched and written back when not hosted, so
            // the DBUtils calls below still find it after the swap.
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context();
            BusinessInfo info = new BusinessInfo();
            // Form P098_SERVER is keyed by FID, with its head entity mapped to T_P098_SERVER.
            // FHOST and FPORT are exposed as the Host and Port properties read below.
            info.Add(new Form(Appearance.FORM_KEY) { Id = "P098_SERVER", ElementType = 100, PkFieldName = "FID" });
            info.Add(new HeadEntity("FBillHead") { TableName = "T_P098_SERVER" });
            info.Add(new TextField { Key = "FHost", FieldName = "FHOST", PropertyName = "Host", EntityKey = "FBillHead" });
            info.Add(new DecimalField { Key = "FPort", FieldName = "FPORT", PropertyName = "Port", EntityKey = "FBillHead" });
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_P098_SERVER");
            DBUtils.Execute(ctx, "CREATE TABLE T_P098_SERVER (FID BIGINT, FHOST VARCHAR(80), FPORT DECIMAL(23,10))");
            try
            {
                P002_WebApiServicesStubTests.StoreForm(ctx, info);
                // Rows go in out of key order, so the first assertion shows that Load orders them
                // by FID.
                DBUtils.Execute(ctx, "INSERT INTO T_P098_SERVER VALUES (3, 'c', 8082), (1, 'a', 80), (2, 'b', 8081)");

                // All records of the form, as 065's IISFileServerProxy reads BOS_FileServerAdr (no selector, no filter), in key order.
                Assert.Equal(new object[] { "a", "b", "c" }, BusinessDataServiceHelper.Load(ctx, "P098_SERVER", null, null).Select(o => o["Host"]).ToArray());
                // Only those the head filter keeps.
                var kept = BusinessDataServiceHelper.Load(ctx, "P098_SERVER", null, OQLFilter.CreateHeadEntityFilter("FPort > 80"));
                // FPort > 80 drops row 1 (port 80), leaving ids 2 and 3, read back as long.
                // kept[1] is id 3, whose port 8082 comes back as a decimal.
                Assert.Equal(new object[] { 2L, 3L }, kept.Select(o => o["Id"]).ToArray());
                Assert.Equal(8082m, kept[1]["Port"]);
            }
            finally
            {
                // These drops run even when an assertion fails, so no table from this test
                // outlives it.
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_META_OBJECTTYPE");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_P098_SERVER");
            }
        }
    }
}
