namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 用户信息，用于短信、邮件发送
    /// </summary>
    public class UserContactInfo
    {
        /// <summary>
        /// 用户内码
        /// </summary>
        public long UserId { get; set; }
        /// <summary>
        /// 用户名称
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 用户邮箱
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string Phone { get; set; }
    }
}
