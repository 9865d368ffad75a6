namespace Kingdee.BOS.Core.Warn
{
    /// <summary>
    /// 预警参数配置信息
    /// </summary>
    public class WarnParamConfigInfo
    {
        /// <summary>
        /// 是否可以用邮件发送消息
        /// </summary>
        public bool IsEMailProcess { get; set; }
        /// <summary>
        /// 服务器Web地址
        /// </summary>
        public string ServerUrl { get; set; }
        /// <summary>
        /// 可警告天数
        /// </summary>
        public int CanProDay { get; set; }
        /// <summary>
        /// 是否可发送短信
        /// </summary>
        public bool EnableSendMsg { get; set; }
        /// <summary>
        /// 当前DBID
        /// </summary>
        public string Dbid { get; set; }
        /// <summary>
        /// 版本格式：
        /// 手机版
        /// 服务器地址\webapi\Kingdee.BOS.MobileResource.ServicesStub.WarnService.AppVersion,Kingdee.BOS.MobileResource.ServicesStub.WarnService
        /// </summary>
        public int AppVersion { get; set; }
    }
}
