using System;

namespace Kingdee.BOS.BusinessEntity.UserManager
{
    /// <summary>
    /// 用户锁定配置
    /// </summary>
    public class UserLockOption
    {
        /// <summary>
        /// 启用锁定
        /// </summary>
        public Boolean lockEnable { get; set; }   

        /// <summary>
        /// 首次登录启用
        /// </summary>
        public Boolean firstLoginLock { get; set; }

        /// <summary> 
        /// 用户锁定方式
        /// </summary>
        public Boolean lockAll { get; set; }
    }
}
