/*
 * Credentials for cloud passport and cloud SMS calls, exposed as static read-only properties. Each
 * access calls EncryptConfigurationUtils.GetValue with a fixed key, so nothing is held in this
 * class and every read reflects the encrypted configuration at that moment.
 */
using Kingdee.BOS.Configuation.EncryptConfiguration;

namespace Kingdee.BOS.Core.Const
{
    /// <summary>
    /// 云平台（通行证、云短信）的第三方应用凭据。与 KDWeiboConst 一样，每次读取都取自加密配置，
    /// 不在代码中保存；未配置时为空，调用云平台的请求随之被拒绝。
    /// </summary>
    public class PassportConst
    {
        public static string ClientId { get { return EncryptConfigurationUtils.GetValue("BAS_PASSPORT_CLIENTID"); } }

        public static string ClientSecret { get { return EncryptConfigurationUtils.GetValue("BAS_PASSPORT_CLIENTSECRET"); } }

        /// <summary>
        /// 加密请求内容、校验应答签名用的公钥
        /// </summary>
        public static string PublicPkForThrid { get { return EncryptConfigurationUtils.GetValue("BAS_PASSPORT_PUBLICKEY"); } }

        /// <summary>
        /// 签名请求内容、解密应答用的私钥
        /// </summary>
        public static string PrivatePkForThrid { get { return EncryptConfigurationUtils.GetValue("BAS_PASSPORT_PRIVATEKEY"); } }

        /// <summary>
        /// The three cloud SMS values come from their own keys, independent of the passport
        /// credentials above.
        /// </summary>
        public static string CliDevID { get { return EncryptConfigurationUtils.GetValue("BAS_CLOUDSMS_DEVID"); } }

        public static string CliProjectID { get { return EncryptConfigurationUtils.GetValue("BAS_CLOUDSMS_PROJECTID"); } }

        public static string CliUserID { get { return EncryptConfigurationUtils.GetValue("BAS_CLOUDSMS_USERID"); } }
    }
}
