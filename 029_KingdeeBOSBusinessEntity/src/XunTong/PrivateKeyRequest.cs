/*
 * Request fields for obtaining a private key, each backed by an explicit field. The constructor
 * sets every backed field to an empty string, so a new request carries empty text there instead of
 * null. businessType is an auto-property and stays null until it is set.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.BusinessEntity.XunTong
{
    public class PrivateKeyRequest
    {
        private string _eid;
        private string _sn;
        private string _custName;
        private string _email;
        private string _password;
        private string _serverURL;
        private string _name;
        private string _phone;

        /// <summary>
        /// With empty defaults, callers can read or concatenate any backed field right after
        /// construction without a null check. Setting a property to null still stores null.
        /// </summary>
        public PrivateKeyRequest()
        {
            _eid = string.Empty;
            _sn = string.Empty;
            _custName = string.Empty;
            _email = string.Empty;
            _password = string.Empty;
            _serverURL = string.Empty;
            _name = string.Empty;
            _phone = string.Empty;
        }
        /// <summary>
        /// eid
        /// </summary>
        public string eid
        {
            // Plain pass-through accessors with no validation or trimming, so the value given is
            // the value stored and returned.
            get { return _eid; }
            set { _eid = value; }
        }
        /// <summary>
        /// 序列号
        /// </summary>
        public string sn
        {
            get { return _sn; }
            set { _sn = value; }
        }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string custName
        {
            get { return _custName; }
            set { _custName = value; }
        }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string email
        {
            get { return _email; }
            set { _email = value; }
        }
        /// <summary>
        /// 密码
        /// </summary>
        public string password
        {
            get { return _password; }
            set { _password = value; }
        }
        /// <summary>
        /// 访问地址
        /// </summary>
        public string serverURL
        {
            // Stored as given; no URL format is checked.
            get { return _serverURL; }
            set { _serverURL = value; }
        }
        /// <summary>
        /// 联系人名称
        /// </summary>
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// 联系人电话
        /// </summary>
        public string phone
        {
            get { return _phone; }
            set { _phone = value; }
        }
        /// <summary>
        /// 集成商业务类型
        /// </summary>
        public string businessType { get; set; }     
    }
}
