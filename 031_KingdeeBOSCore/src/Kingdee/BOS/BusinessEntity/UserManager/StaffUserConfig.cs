namespace Kingdee.BOS.BusinessEntity.UserManager
{
    /// <summary>
    /// Switches for mirroring employee changes onto the linked user account. Each one defaults to
    /// false, meaning no automatic sync.
    /// </summary>
    public class StaffUserConfig
    {
        /// <summary>
        /// 新增员工时，是否自动创建关联用户
        /// </summary>
        public bool addUser { get; set; }

        /// <summary>
        /// 禁用员工时，是否自动禁用关联用户
        /// </summary>
        public bool forbiddenUser { get; set; }

        /// <summary>
        /// 修改员工时，是否自动修改关联用户
        /// </summary>
        public bool updateUser { get; set; }

        /// <summary>
        /// 开启员工时，是否自动开启关联用户
        /// </summary>
        public bool unForbiddenUser { get; set; }

    }
}
