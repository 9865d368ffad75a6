namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// 移动端报表跳转URL参数
    /// </summary>
    public class MobUrlArgs
    {
        /// <summary>
        /// 应用ID
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// 用户登录授权Key
        /// </summary>
        public string UserToken { get; set; }

        /// <summary>
        /// 账套ID
        /// </summary>
        public string AcctId { get; set; }

        /// <summary>
        /// 微信应用ID
        /// </summary>
        public string WxAppId { get; set; }

        /// <summary>
        /// 应用角色类型，微信端传默认值
        /// </summary>
        public string EntryRole { get; set; }

        /// <summary>
        /// 设备屏幕宽度
        /// </summary>
        public string ScreenWidth { get; set; }

        /// <summary>
        /// 设备屏幕高度
        /// </summary>
        public string ScreenHeight { get; set; }
    }
}
