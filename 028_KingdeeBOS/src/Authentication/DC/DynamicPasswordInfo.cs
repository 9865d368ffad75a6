/*
 * Holds the data for one dynamic password token: its identifier, secret key, current password,
 * serial number, binding status and disabled/enabled status, all as plain strings. Every property
 * stores and returns its value as given, with no validation, conversion or defaults, so each reads
 * as null until set.
 */
namespace Kingdee.BOS.Authentication.DC
{
    /// <summary>
    /// 动态口令数据存储
    /// </summary>
    public class DynamicPasswordInfo
    {
        private string _Id;

        /// <summary>
        /// 密钥
        /// </summary>
        private string _secretKey;

        /// <summary>
        /// 动态口令
        /// </summary>
        private string _password;
        /// <summary>
        /// 禁用/启用
        /// </summary>
        public string ForbidStatus { get; set; }

        /// <summary>
        /// 令牌序列号
        /// </summary>
        private string _serialNumber;
        private string _providerId;
        /// <summary>
        /// Backing field for BindingStatus, which accepts any string, so callers decide which
        /// values mean bound or unbound.
        /// </summary>
        private string _bindingStatus;

        /// <summary>
        /// 密钥
        /// </summary>
        public string SecretKey
        {
            get { return _secretKey; }
            set { _secretKey = value; }
        }
        /// <summary>
        /// 动态口令
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// 令牌序列号
        /// </summary>
        public string SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }
        public string Id { get { return _Id; } set { _Id = value; } }

        public string BindingStatus
        {
            get { return _bindingStatus; }
            set { _bindingStatus = value; }
        }
    }
}
