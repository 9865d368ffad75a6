using System.Collections.Generic;
using System.Configuration;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.WebApi.ForgaldeRo;
using Xunit;

// Needs ProjectReferences to 010_KingdeeBOSWebApiForgaldeRo and 098_KingdeeBOSAppCore (MetaDataService reads the stored
// form metadata, Query.QueryService runs the query).
namespace Enterprise.Tests
{
    public class P015_ExecuteBillQueryTests
    {
        [Fact]
        public void ExecuteBillQueryReadsTheFormsStoredMetadataAndAnswersTheRowsOfItsTable()
        {
            // KDDBConnectionString (App.config) names the local PostgreSQL database kdtest.
            FreshDomain.Run(QueryByFormId);
        }

        static void QueryByFormId()
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration system and drops appSettings (see P010).
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context();
            BusinessInfo info = new BusinessInfo();
            info.Add(new Form(Appearance.FORM_KEY) { Id = "P015_BILL", ElementType = 100, PkFieldName = "FID" });
            info.Add(new HeadEntity("FBillHead") { TableName = "T_P015_BILL" });
            info.Add(new BillNoField { Key = "FBillNo", FieldName = "FBILLNO", PropertyName = "BillNo", EntityKey = "FBillHead" });
            info.Add(new DecimalField { Key = "FQty", FieldName = "FQTY", PropertyName = "Qty", EntityKey = "FBillHead" });
            string xml = new DcxmlSerializer(new DomainModleDcxmlBinder(new DomainModel())).SerializeToString(new FormMetadata(info, new List<LayoutInfo>()));

            // The metadata table and the bill table are the test's own, made for it and dropped after it (other tests, e.g.
            // P033's upgrade, read whether T_META_OBJECTTYPE exists).
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_META_OBJECTTYPE");
            DBUtils.Execute(ctx, "CREATE TABLE T_META_OBJECTTYPE (FID VARCHAR(36), FKERNELXML TEXT)");
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_P015_BILL");
            DBUtils.Execute(ctx, "CREATE TABLE T_P015_BILL (FID BIGINT, FBILLNO VARCHAR(30), FQTY DECIMAL(23,10))");
            try
            {
                DBUtils.Execute(ctx, "INSERT INTO T_META_OBJECTTYPE (FID, FKERNELXML) VALUES (@id, @xml)",
                    new List<SqlParam> { new SqlParam("@id", KDDbType.String, "P015_BILL"), new SqlParam("@xml", KDDbType.String, xml) });
                DBUtils.Execute(ctx, "INSERT INTO T_P015_BILL VALUES (1, 'P015-A', 1), (2, 'P015-B', 5), (3, 'P015-C', 7)");

                // The Web API's bill query as DynamicForgaldeRo.ExecuteBillQuery hands it on: by form id, field keys, filter and order.
                List<List<object>> rows = WebApiServiceCall.ExecuteBillQuery(ctx,
                    "{\"FormId\":\"P015_BILL\",\"FieldKeys\":\"FBillNo,FQty\",\"FilterString\":\"FQty > 2\",\"OrderString\":\"FBillNo DESC\"}");

                Assert.Equal(2, rows.Count);
                Assert.Equal(new object[] { "P015-C", 7m }, rows[0].ToArray());
                Assert.Equal(new object[] { "P015-B", 5m }, rows[1].ToArray());
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_META_OBJECTTYPE");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_P015_BILL");
            }
        }
    }
}
