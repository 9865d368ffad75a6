using System;

namespace Kingdee.BOS.Mail.OAuth
{
    /// <summary>
    /// 邮件OAuth对象
    /// </summary>
    [Serializable]
    public class EmailOAuth
    {
        /// <summary>
        /// 微软Azure ID
        /// </summary>
        public string AZureID { get; set; }

        /// <summary>
        /// 租户Id
        /// </summary>
        public string TenantId { get; set; }

        /// <summary>
        /// 应用程序 (客户端) ID
        /// </summary>
        public string AppClientId { get; set; }

        /// <summary>
        /// 客户端密码 用于向AAD证明应用程序身份的机密
        /// </summary>
        public string ClientSecret { get; set; }

        /// <summary>
        /// 启用Office365及IMAP协议
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        /// 保存已发送邮件
        /// </summary>
        public bool IsSaveEmail { get; set; }
    }
}
