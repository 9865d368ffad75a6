using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Mobile.Web.Report;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The three HTTP handlers of Kingdee.BOS.Mobile.Web, mapped in the site's Web.config
    /// (*.action, *.alvonix, QydevCallback.ashx), each asked on loopback without a valid login.
    /// </summary>
    public class P071_MobileWebTests : IClassFixture<WebSiteFixture>
    {
        readonly WebSiteFixture site;

        public P071_MobileWebTests(WebSiteFixture site) { this.site = site; }

        [Fact]
        public void AMobileLoginWithAnEmptyUserNameGetsTheHandlersJsonError()
        {
            var (status, body) = site.Post("login.action?username=&password=&appClientId=t&lcid=2052", "");
            Assert.Equal(200, status);
            Assert.Contains("\"success\":false", body);
            Assert.Contains("\"errorCode\":2", body);
        }

        // The mobile account id as the handler reads it (AccId, user -1, key UserParameter), and the staff tables that 163's
        // MobileService reads, in the start's schema's form; no staff yet.
        static void CreateMobileAccount()
        {
            var ctx = new Context();
            DropMobileAccount();
            DBUtils.Execute(ctx, "CREATE TABLE T_BAS_USERPARAMETER (FPARAMETEROBJID VARCHAR(100), FUSERID BIGINT, FKEY VARCHAR(100), FMAINORGID VARCHAR(36), FXML TEXT)");
            DBUtils.Execute(ctx, "INSERT INTO T_BAS_USERPARAMETER VALUES ('AccId', -1, 'UserParameter', '', '100001')");
            DBUtils.Execute(ctx, "CREATE TABLE T_HR_EMPINFO (FID BIGINT, FPERSONID BIGINT)");
            DBUtils.Execute(ctx, "INSERT INTO T_HR_EMPINFO VALUES (70, 7)");
            DBUtils.Execute(ctx, "CREATE TABLE T_BD_STAFF (FSTAFFID BIGINT, FEMPINFOID BIGINT, FDEPTID BIGINT, FUSEORGID BIGINT, FFORBIDSTATUS CHAR(1), FDOCUMENTSTATUS CHAR(1))");
        }

        // A staff of the administrator's employee: not forbidden, audited.
        static void CreateStaff()
        {
            DBUtils.Execute(new Context(), "INSERT INTO T_BD_STAFF VALUES (700, 70, 71, 1, 'A', 'C')");
        }

        static void DropMobileAccount()
        {
            foreach (string table in new[] { "T_BAS_USERPARAMETER", "T_HR_EMPINFO", "T_BD_STAFF" })
                DBUtils.Execute(new Context(), "DROP TABLE IF EXISTS " + table);
        }

        [Fact]
        public void AMobileLoginSignsAKnownUserInAndFillsTheLoginTokenFromTheUsersStaff()
        {
            FreshDomain.Run(P002_WebApiServicesStubTests.CreateUsers);
            FreshDomain.Run(CreateMobileAccount);
            try
            {
                // Each parameter read reads the request body again: the user name, read after the client id, reaches the sign-in.
                var (status, body) = site.Post("login.action?username=Nobody&password=&appClientId=t&lcid=2052", "");
                Assert.Equal(200, status);
                Assert.Contains("\"error\":\"The user is not known to the local data centre.\"", body);

                // A known user without staff is signed in without a login token.
                (status, body) = site.Post("login.action?username=Administrator&password=&appClientId=t&lcid=2052", "");
                Assert.Equal(200, status);
                Assert.Contains("\"success\":true", body);
                Assert.Matches("\"accessToken\":\"[^\"]+\"", body);
                Assert.Contains("\"loginToken\":\"\"", body);

                // With a linked staff, the HR organisation service's staff, department and organisation fill the login token.
                FreshDomain.Run(CreateStaff);
                (status, body) = site.Post("login.action?username=Administrator&password=&appClientId=t&lcid=2052", "");
                Assert.Contains("\"success\":true", body);
                Assert.Matches("\"loginToken\":\"[^\"]+\"", body);
            }
            finally
            {
                FreshDomain.Run(DropMobileAccount);
                FreshDomain.Run(P002_WebApiServicesStubTests.DropUsers);
            }
        }

        [Fact]
        public void AnAlvonixServiceCalledWithoutAMobileLoginIsRefusedWithCode101()
        {
            var (status, body) = site.Post("Kingdee.BOS.Mobile.Web.ALVONIX.ALVONIXBaseService.GetType,Kingdee.BOS.Mobile.Web.alvonix", "username=&password=");
            Assert.Equal(200, status);
            Assert.Contains("\"success\":false", body);
            Assert.Contains("\"errorCode\":101", body);
        }

        [Fact]
        public void AWeChatCallbackWithAWrongSignatureIsNotDecrypted()
        {
            string key = new string('a', 43);
            var (status, body) = site.Post("QydevCallback.ashx?Token=t&CorpID=c&EncodingAESKey=" + key + "&msg_signature=x&timestamp=1&nonce=2",
                "<xml><ToUserName><![CDATA[c]]></ToUserName><Encrypt><![CDATA[abc]]></Encrypt></xml>");
            Assert.Equal(200, status);
            Assert.Equal("ERR: Decrypt fail, ret: -40001", body);
        }

        [Fact]
        public void AnEasyReportSelectsTheBillsOwnNameAfterARelatedRecordsName()
        {
            // The easy report adds a selected column's key only when the select list built so far does not hold it yet.
            string selected = "FID,FCUSTID.FNAME";
            Assert.False(selected.ContainsEx("FNAME"));
            Assert.True(selected.ContainsEx("FCUSTID.FNAME"));
            Assert.True(selected.ContainsEx("FID"));
        }
    }
}
