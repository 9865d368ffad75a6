/*
 * Request data for obtaining an authorization code. The client ID and secret default to the cloud
 * values in KDConfiguration.Current when an instance is created, and the setters can override
 * them. The caller supplies the user name and password, and IsEncrypted says whether the password
 * value is already encrypted.
 */
namespace Kingdee.BOS.BusinessEntity.CloudPlatform
{
    public class AuthCodeReqInfo
    {
        /// <summary>
        /// 应用ID
        /// </summary>
        private string _clientId = KDConfiguration.Current.CloudClientId;
        public string ClientId
        {
            get { return _clientId; }
            set { _clientId = value; }
        }
        /// <summary>
        /// 应用密钥
        /// </summary>
        private string _ClientSecret = KDConfiguration.Current.CloudClientSecret;
        public string ClientSecret
        {
            get { return _ClientSecret; }
            set { _ClientSecret = value; }
        }
        /// <summary>
        /// 昆仑账户账号
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 昆仑账户密码
        /// </summary>
        public string UserPPd { get; set; }

        /// <summary>
        /// UserPPd是否已经加密了
        /// </summary>
        public bool IsEncrypted { get; set; }
    }
}
