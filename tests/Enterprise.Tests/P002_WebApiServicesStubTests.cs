using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using Kingdee.BOS.WebApi.ServicesStub;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The Web API login of Kingdee.BOS.WebApi.ServicesStub, registered in the site's kdservice registry, asked
    /// through the service facade on loopback. The sign-in stand-in signs a user of T_SEC_USER in (no password: the
    /// sign-in service is not had); 002's login then meets the licence checks, which stay in force and refuse.
    /// 002's business services are also run in this process with a context, as the facade runs them for a session.
    /// </summary>
    public class P002_WebApiServicesStubTests : IClassFixture<WebSiteFixture>
    {
        readonly WebSiteFixture site;

        public P002_WebApiServicesStubTests(WebSiteFixture site) { this.site = site; }

        const string ValidateUser = "Kingdee.BOS.WebApi.ServicesStub.AuthService.ValidateUser.common.kdsvc";

        static string Parameters(string json) { return "parameters=" + Uri.EscapeDataString(json); }

        // The site and the tests share the local database (KDDBConnectionString); the user table is the test's own.
        internal static void CreateUsers()
        {
            var ctx = new Context();
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_SEC_USER");
            DBUtils.Execute(ctx, "CREATE TABLE T_SEC_USER (FUSERID BIGINT, FNAME VARCHAR(80), FUSERTYPE VARCHAR(10), FLINKOBJECT BIGINT, FTYPE VARCHAR(10))");
            // The administrator is linked to the employee of person 7 (FTYPE '1'), which P071 gives a staff row.
            DBUtils.Execute(ctx, "INSERT INTO T_SEC_USER VALUES (100, 'Administrator', '1', 7, '1')");
        }

        internal static void DropUsers()
        {
            DBUtils.Execute(new Context(), "DROP TABLE IF EXISTS T_SEC_USER");
        }

        [Fact]
        public void ValidateUserSignsTheUserInAndAnswersTheLicenceChecksRefusalSerialised()
        {
            FreshDomain.Run(CreateUsers);
            try
            {
                var (status, body) = site.Post(ValidateUser, Parameters("[\"100001\",\"Administrator\",\"888888\",2052]"));
                Assert.Equal(200, status);
                Assert.StartsWith("{\"LoginResultType\":0,\"Message\":\"The organisation features are not licensed.\"", body);
                Assert.Contains("\"UserName\":\"Administrator\"", body);

                (status, body) = site.Post(ValidateUser, Parameters("[\"100001\",\"Nobody\",\"888888\",2052]"));
                Assert.Equal(200, status);
                Assert.StartsWith("{\"LoginResultType\":0,\"Message\":\"The user is not known to the local data centre.\"", body);
                Assert.Contains("\"Context\":null", body);
            }
            finally
            {
                FreshDomain.Run(DropUsers);
            }
        }

        [Fact]
        public void ValidateUserThroughAProxyThatSendsViaButNoForwardedForSignsTheUserIn()
        {
            FreshDomain.Run(CreateUsers);
            try
            {
                var req = (HttpWebRequest)WebRequest.Create(site.BaseUrl + ValidateUser);
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                req.Headers.Add("Via", "1.1 proxy");
                byte[] data = Encoding.UTF8.GetBytes(Parameters("[\"100001\",\"Administrator\",\"888888\",2052]"));
                using (var s = req.GetRequestStream()) s.Write(data, 0, data.Length);
                using (var resp = (HttpWebResponse)req.GetResponse())
                using (var r = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                    Assert.StartsWith("{\"LoginResultType\":0,\"Message\":\"The organisation features are not licensed.\"", r.ReadToEnd());
            }
            finally
            {
                FreshDomain.Run(DropUsers);
            }
        }

        [Fact]
        public void ValidateUserWithoutAnAccountIdAnswersTheStubsOwnError()
        {
            var (status, body) = site.Post(ValidateUser, Parameters("[\"\",\"Administrator\",\"888888\",2052]"));
            Assert.Equal(500, status);
            Assert.Contains("没有指定数据中心。", body);
        }

        // A 002 service as the facade builds it for a request whose session holds the context.
        static T Service<T>(Context ctx)
        {
            const BindingFlags internalCtor = BindingFlags.NonPublic | BindingFlags.Instance;
            var session = (KDServiceSession)Activator.CreateInstance(typeof(KDServiceSession), internalCtor, null, new object[] { "p002" }, null);
            session.AppContext = ctx;
            var request = Activator.CreateInstance(typeof(KDServiceContext), internalCtor, null, new object[] { null, null, null, session }, null);
            return (T)Activator.CreateInstance(typeof(T), request);
        }

        /// <summary>
        /// Stores the form's metadata (with one layout) as the metadata service reads it: its dcxml text in
        /// T_META_OBJECTTYPE, a table made here for the test (drop it after; other tests read whether it exists).
        /// </summary>
        internal static void StoreForm(Context ctx, BusinessInfo info)
        {
            string id = info.GetForm().Id;
            string xml = new DcxmlSerializer(new DomainModleDcxmlBinder(new DomainModel())).SerializeToString(
                new FormMetadata(info, new List<LayoutInfo> { new LayoutInfo(id, id + "_LAYOUT") }));
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_META_OBJECTTYPE");
            DBUtils.Execute(ctx, "CREATE TABLE T_META_OBJECTTYPE (FID VARCHAR(36), FKERNELXML TEXT)");
            DBUtils.Execute(ctx, "INSERT INTO T_META_OBJECTTYPE (FID, FKERNELXML) VALUES (@id, @xml)",
                new List<SqlParam> { new SqlParam("@id", KDDbType.String, id), new SqlParam("@xml", KDDbType.String, xml) });
        }

        static Dictionary<string, object> Result(object answer)
        {
            return (Dictionary<string, object>)((Dictionary<string, object>)answer)["Result"];
        }

        [Fact]
        public void TheWebApiViewsDeletesAndAuditsAStoredFormsBills()
        {
            FreshDomain.Run(ViewDeleteAudit);
        }

        static void ViewDeleteAudit()
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration system and drops appSettings (see P010).
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            var ctx = new Context { UserId = 100, UserName = "Administrator" };
            // The form's stored metadata: one head table, its bill number, the Web API's operations by id and a layout.
            BusinessInfo info = new BusinessInfo();
            Form form = new Form(Appearance.FORM_KEY) { Id = "P002_BILL", ElementType = 100, PkFieldName = "FID" };
            form.FormOperations.Add(new FormOperation { Operation = "View", OperationId = 10 });
            form.FormOperations.Add(new FormOperation { Operation = "Delete", OperationId = 3 });
            form.FormOperations.Add(new FormOperation { Operation = "Audit", OperationId = 1, Parmeter = new StatusConvertItem() });
            info.Add(form);
            info.Add(new HeadEntity("FBillHead") { TableName = "T_P002_BILL" });
            info.Add(new BillNoField { Key = "FBillNo", FieldName = "FBILLNO", PropertyName = "BillNo", EntityKey = "FBillHead" });
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_P002_BILL");
            DBUtils.Execute(ctx, "CREATE TABLE T_P002_BILL (FID BIGINT, FBILLNO VARCHAR(30))");
            try
            {
                StoreForm(ctx, info);
                DBUtils.Execute(ctx, "INSERT INTO T_P002_BILL VALUES (1, 'P002-A'), (2, 'P002-B'), (3, 'P002-C')");
                DynamicForgaldeRo api = Service<DynamicForgaldeRo>(ctx);

                // The bill with the number is read from its table into the answer.
                var viewed = (DynamicObject)Result(api.View("P002_BILL", "{\"Number\":\"P002-B\"}"))["Result"];
                Assert.Equal("P002-B", viewed["BillNo"]);
                Assert.Equal(2L, viewed["Id"]);

                string deleted = KDObjectConverter.SerializeObject(Result(api.Delete("P002_BILL", "{\"Numbers\":[\"P002-A\"]}"))["ResponseStatus"]);
                Assert.Contains("\"IsSuccess\":true", deleted);
                Assert.Equal(new object[] { 2L, 3L }, DBUtils.ExecuteDynamicObject(ctx, "SELECT FID FROM T_P002_BILL ORDER BY FID").Select(r => r[0]).ToArray());
                // The successful delete is written to the operation log.
                Assert.Equal(1L, Convert.ToInt64(DBUtils.ExecuteScalar<object>(ctx, "SELECT COUNT(*) FROM T_BAS_OperateLog WHERE FOBJECTTYPEID = 'P002_BILL'", 0L)));

                // The status change reaches the operation engine's stand-in, which answers that it did not run.
                string audited = KDObjectConverter.SerializeObject(Result(api.Audit("P002_BILL", "{\"Numbers\":[\"P002-C\"]}"))["ResponseStatus"]);
                Assert.Contains("\"IsSuccess\":false", audited);
                Assert.Contains("operation engine is not part of this build: operation \\\"Audit\\\" was not run", audited);
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_META_OBJECTTYPE");
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_P002_BILL");
                DBUtils.Execute(ctx, "DELETE FROM T_BAS_OperateLog WHERE FOBJECTTYPEID = 'P002_BILL'");
            }
        }

        [Fact]
        public void SmsAndThePasswordResetAnswerThatTheirServicesAreNotHad()
        {
            var ctx = new Context { UserId = 100 };
            var sms = Service<SMSService>(ctx).SendMsg("13800000000", "p002", "100");
            Assert.False(sms.Successful);
            Assert.Equal("No SMS gateway here: nothing was sent.", sms.Message);

            var reset = Service<UserService>(ctx).ResetPwd(100, "p002");
            Assert.False(reset.Successful);
            Assert.Equal("No sign-in service here: the user's password is not kept here and was not changed.", reset.Message);
        }
    }
}
