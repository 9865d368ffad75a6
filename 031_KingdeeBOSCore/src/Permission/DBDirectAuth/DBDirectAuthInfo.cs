using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission.DBDirectAuth
{
    /// <summary>
    /// 传送体信息
    /// </summary>
    public class DBDirectAuthInfo
    {
        /// <summary>
        /// 表单标识
        /// </summary>
        public string formId { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        public long pkid { get; set; }

        /// <summary>
        /// 人员列表ID集合
        /// </summary>
        public List<long> userIds { get; set; }

    }
}
