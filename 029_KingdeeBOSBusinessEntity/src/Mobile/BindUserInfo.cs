using Kingdee.BOS.BusinessEntity.Mobile;

namespace Kingdee.BOS.BusinessEntity.Mobile
{
    /// <summary>
    /// Parameters passed when opening a form from the mobile side; BindUserInfo and ModifyPWDInfo
    /// extend it.
    /// </summary>
    public class TranferInfo
    {
        /// <summary>
        /// 要打开的单据标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 要打开单据显示类型 common updateView
        /// </summary>
        public string FormType { get; set; }

        /// <summary>
        /// 必传应用APPID
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// 当前账套Id
        /// </summary>
        public string Acctid { get; set; }

        /// <summary>
        /// 传递的非核心数据
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 签名
        /// </summary>
        public string Signature { get; set; }

        /// <summary>
        /// 本次语言
        /// </summary>
        public int Lcid { get; set; }

        /// <summary>
        /// 内码
        /// </summary>
        public string Pkid { get; set; }

        /// <summary>
        /// Free-form custom parameter, carried through unchanged.
        /// </summary>
        public string Custparam { get; set; }

        /// <summary>
        /// 屏幕宽度
        /// </summary>
        public string ScreenWidth { get; set; }

        /// <summary>
        /// 屏幕高度
        /// </summary>
        public string ScreenHeight { get; set; }

        /// <summary>
        /// 设备标识
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// 企业编码
        /// </summary>
        public string GsId { get; set; }

        /// <summary>
        /// 传递等级
        /// </summary>
        public int TrLevel { get; set; }

        /// <summary>
        /// 移动端支持内嵌iframe
        /// </summary>
        public bool SupportXMobile { get; set; }
    }

    /// <summary>
    /// 与服务器绑定需要的用户信息
    /// </summary>
    public class BindUserInfo : TranferInfo
    {
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 密码是否是MD5密文
        /// </summary>
        public bool PasswordIsEncrypted { get; set; }

        /// <summary>
        /// 自定义备用参数*
        /// </summary>
        public string CustomizationParameter { get; set; }

        /// <summary>
        /// 是否校验密码策略
        /// </summary>
        public bool IsVerifyPasswordTactic = true;

        /// <summary>
        /// 登录认证方式
        /// </summary>
        [Newtonsoft.Json.JsonProperty("authenticationType")]
        public MobileBindAuthenticationType MobileBindAuthenticationType { get; set; }
    }
}
