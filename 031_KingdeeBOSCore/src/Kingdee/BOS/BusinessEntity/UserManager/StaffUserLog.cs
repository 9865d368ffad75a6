using System;

namespace Kingdee.BOS.BusinessEntity.UserManager
{
    /// <summary>
    /// 快速关联用户时的日志信息
    /// </summary>
    public class StaffUserLog
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public long UserId { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 操作环境
        /// </summary>
        public string Environment { get; set; }
        /// <summary>
        /// 操作描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 操作是否成功
        /// </summary>
        public bool IsSucess { get; set; }

    }
}
