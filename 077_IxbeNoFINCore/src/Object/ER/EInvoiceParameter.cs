/*
 * Holds the endpoint addresses and client settings for electronic invoice requests to a remote
 * invoice service. Each URL property builds its address from the protected baseUrl host plus a
 * fixed path, so a subclass that changes baseUrl moves every endpoint at once. None of the getters
 * read the private fields their setters write. Assigning a property therefore has no effect on the
 * value read back from it.
 */
namespace IxbeNo.FIN.Core.Object.ER
{
    public class EInvoiceParameter
    {
        #region 字符串入参
        /// <summary>
        /// Host name only, with no scheme or trailing slash: each URL getter adds its own scheme in
        /// front and its own path after it.
        /// </summary>
        protected string baseUrl = "api.piaozone.com";//基础Url

        private string tokenUrl = "";
        private string isAliveUrl = "";
        private string getInvoicesUrl = "";
        private string updateInvoicesUrl = "";
        private string submitInvoicesUrl = "";
        private string postStateInvoicesUrl = "";

        private string clientId = "";
        private string clientsecret = "";
        private string aesEncryptPwd = "";

        /// <summary>
        /// 在市场小易对应的Token Url
        /// </summary>
        public string TokenUrl
        {
            get { return $"https://{baseUrl}/base/oauth/company/token"; }

            set { tokenUrl = value; }
        }
        /// <summary>
        /// 针对在市场小易的发票状态Url
        /// </summary>
        public string IsAliveUrl
        {
            get { return $@"https://{baseUrl}/api/ssl/invoice/isAlive.action"; ; }

            set { isAliveUrl = value; }
        }
        /// <summary>
        /// 针对在市场小易的获取发票URL
        /// </summary>
        public string GetInvoicesUrl
        {
            // The address ends in a question mark so a query string can be appended to it
            // directly.
            get { return $"https://{baseUrl}/bill/bx/invoice/getInvoices?"; }

            set { getInvoicesUrl = value; }
        }

        /// <summary>
        /// 针对在市场小易的更新发票状态Url
        /// </summary>
        public string UpdateInvoicesUrl
        {
            // The update and submit endpoints are built with the http scheme, while the others use
            // https.
            get { return $@"http://{baseUrl}/api/ssl/invoice/setInvoicesFlag.action"; ; }

            set { updateInvoicesUrl = value; }
        }

        /// <summary>
        /// 针对在市场小易的提交发票Url
        /// </summary>
        public string SubmitInvoicesUrl
        {
            get { return $@"http://{baseUrl}/api/ssl/invoice/submitInvoice.action"; ; }

            set { submitInvoicesUrl = value; }
        }

        /// <summary>
        /// 发票回写状态url
        /// </summary>
        public string PostStateInvoicesUrl
        {
            get { return $@"https://{baseUrl}/bx/invoice/writeback"; ; }

            set { postStateInvoicesUrl = value; }
        }

        /// <summary>
        /// 客户端ID
        /// </summary>
        public string ClientId
        {
            //修改为推送自己的
            get { return "your-client-id"; }

            // Reading ClientId always returns the fixed literal above, whatever was last assigned
            // here.
            set { clientId = value; }
        }

        /// <summary>
        /// 客户端密钥
        /// </summary>
        public string Clientsecret
        {
            //官方提供测试帐号，不提供密钥，所以密钥清空
            get { return string.Empty; }
            // The getter returns string.Empty, so a value set here is never read back through this
            // property.
            set { clientsecret = value; }
        }

        /// <summary>
        /// 发票数据加密密钥
        /// </summary>
        public string AesEncryptPwd
        {
            // Returns a fixed literal regardless of any value assigned through the setter.
            get { return "AES_KEY_16_CHARS"; }

            set { aesEncryptPwd = value; }
        }
        #endregion
    }
}
