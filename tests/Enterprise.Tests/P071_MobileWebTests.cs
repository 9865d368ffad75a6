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
