using Kingdee.BOS;
using Kingdee.BOS.App.Data;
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

        // The mobile account id as the handler reads it (AccId, user -1, key UserParameter), in the start's schema's table.
        static void CreateMobileAccount()
        {
            var ctx = new Context();
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_BAS_USERPARAMETER");
            DBUtils.Execute(ctx, "CREATE TABLE T_BAS_USERPARAMETER (FPARAMETEROBJID VARCHAR(100), FUSERID BIGINT, FKEY VARCHAR(100), FMAINORGID VARCHAR(36), FXML TEXT)");
            DBUtils.Execute(ctx, "INSERT INTO T_BAS_USERPARAMETER VALUES ('AccId', -1, 'UserParameter', '', '100001')");
        }

        static void DropMobileAccount()
        {
            DBUtils.Execute(new Context(), "DROP TABLE IF EXISTS T_BAS_USERPARAMETER");
        }

        [Fact]
        public void AMobileLoginWithAUserNameReadsItsParametersAndSignsInOnTheAccount()
        {
            FreshDomain.Run(P002_WebApiServicesStubTests.CreateUsers);
            FreshDomain.Run(CreateMobileAccount);
            try
            {
                // Each parameter read reads the request body again: the user name, read after the client id, reaches the sign-in.
                var (status, body) = site.Post("login.action?username=Nobody&password=&appClientId=t&lcid=2052", "");
                Assert.Equal(200, status);
                Assert.Contains("\"error\":\"The user is not known to the local data centre.\"", body);

                // A known user is signed in; the login then asks the HR organisation service (IxbeNo.HR.ORG.App.Core, in no part) for the user's staff.
                (status, body) = site.Post("login.action?username=Administrator&password=&appClientId=t&lcid=2052", "");
                Assert.Equal(200, status);
                Assert.Contains("IxbeNo.HR.ORG.App.Core", body);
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
    }
}
