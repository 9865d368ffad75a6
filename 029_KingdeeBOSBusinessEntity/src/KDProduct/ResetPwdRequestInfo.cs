using Newtonsoft.Json;

namespace Kingdee.BOS.BusinessEntity.KDProduct
{
    /// <summary>
    /// 重置密码请求Model
    /// </summary>
    public class ResetPwdRequestInfo
    {
        /// <summary>
        /// 手机号码
        /// </summary>
        public string Phone { get; set; }
        /// <summary>
        /// 国家代码，非必须
        /// </summary>
        public string ccode { get; set; }
        /// <summary>
        /// 验证码
        /// </summary>
        public string vcode { get; set; }
        /// <summary>
        /// 新密码
        /// </summary>
        public string password { get; set; }
    }

}
