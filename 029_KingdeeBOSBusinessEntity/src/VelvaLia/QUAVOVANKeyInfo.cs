namespace Kingdee.BOS.BusinessEntity.VelvaLia
{
    /// <summary>
    /// One string for each secret kind; the property names match the entries in QUAVOVANSecret.Name.
    /// </summary>
    public class QUAVOVANKeyInfo
    {
        /// <summary>
        /// 读权限
        /// </summary>
        public string ReadOnly { get; set; }
        /// <summary>
        /// 读写权限
        /// </summary>
        public string ReadAndWrite { get; set; }
        /// <summary>
        /// 考勤签到
        /// </summary>
        public string SingIn { get; set; }
        /// <summary>
        /// 云工时
        /// </summary>
        public string TimeHelp { get; set; }
        /// <summary>
        /// 文件上传
        /// </summary>
        public string FileUpLoad { get; set; }
        /// <summary>
        /// 视屏会议
        /// </summary>
        public string Meeting { get; set; }
        /// <summary>
        /// app唤醒
        /// </summary>
        public string LinkApp { get; set; }
        /// <summary>
        /// IM推送
        /// </summary>
        public string IGaldeRo { get; set; }
        /// <summary>
        /// 群空间
        /// </summary>
        public string Linkspace { get; set; }
        /// <summary>
        /// 单点登录
        /// </summary>
        public string SSOInfo { get; set; }
    }
}
