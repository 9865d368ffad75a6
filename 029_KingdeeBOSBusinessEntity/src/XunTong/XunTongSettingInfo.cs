namespace Kingdee.BOS.BusinessEntity.XunTong
{
    /// <summary>
    /// 企业服务注册显示类
    /// </summary>
    public class XunTongSettingInfo
    {
        /// <summary>
        /// 企业名称
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// 服务编码
        /// </summary>
        public string MCloudID { get; set; }
         
        /// <summary>
        /// 公钥文件
        /// </summary>
        public string KeyFileName { get; set; }

        /// <summary>
        /// 同意接入
        /// </summary>
        public bool IsAgreed { get; set; }
        /// <summary>
        /// 设置的邀请码校验
        /// </summary>
        public string InvitationCode { get; set; }
    }
}
