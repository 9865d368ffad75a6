/*
 * Holds the data for a dynamic password check: SecretKey holds the secret key and Password holds
 * the dynamic password to check. Both are plain get/set wrappers over private fields that start as
 * null, with no validation.
 */
namespace Kingdee.BOS.Authentication.DC
{
    /// <summary>
    /// 动态口令验证使用的实体类
    /// </summary>
    public class DynamicPasswordVerifyInfo
    {
        private string _secretKey = null;
        /// <summary>
        /// 动态口令秘钥
        /// </summary>
        public string SecretKey
        {
            get
            {
                return _secretKey;
            }

            set
            {
                _secretKey = value;
            }
        }

        /// <summary>
        /// 动态口令
        /// </summary>
        private string _password = null;

        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                _password = value;
            }
        } 
    }
}
