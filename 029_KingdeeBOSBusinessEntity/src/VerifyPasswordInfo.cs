/*
 * Carries one flag for password verification, with no logic.
 */
namespace Kingdee.BOS.BusinessEntity
{
    public class VerifyPasswordInfo
    {
        /// <summary>
        /// 是否为管理员 编辑非管理员普通密码
        /// </summary>
        public bool isAdminEditNomalPassword { get; set; }
    }
}
