/*
 * Password-change request: the binding user details plus the new password.
 */
namespace Kingdee.BOS.BusinessEntity.Mobile
{
    public class ModifyPWDInfo : BindUserInfo
    {
        /// <summary>
        /// 新密码
        /// </summary>
        public string NewPassword { get; set; }
    }
}
