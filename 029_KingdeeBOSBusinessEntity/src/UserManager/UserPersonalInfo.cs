using System;

namespace Kingdee.BOS.BusinessEntity.UserManager
{
    /// <summary>
    /// 获取用户头像姓名返回
    /// </summary>
    public class UserPersonalInfo
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public Int64 UserId { get; set; }

        /// <summary>
        /// 用户姓名
        /// </summary>
        public String UserName { get; set; }

        /// <summary>
        /// 用户头像
        /// </summary>
        public String HeadImg { get; set; }
    }
}
