/*
 * User configuration holding a single flag, UserPhoneEncry, with no logic.
 */
namespace Kingdee.BOS.BusinessEntity.UserManager
{
    /// <summary>
    /// 用户配置
    /// </summary>
    public class UserOptionConfig
    {
        public bool UserPhoneEncry { get; set; }
    }
}
