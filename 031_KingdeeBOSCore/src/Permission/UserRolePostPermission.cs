using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 用户角色过滤条件
    /// </summary>
    public class UserRolePostPermission
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 角色ID
        /// </summary>
        public long RoleId { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        /// 本人任职
        /// </summary>
        public List<long> MyEmp { get; set; }

        /// <summary>
        /// 下级任职
        /// </summary>
        public List<long> UnderEmp { get; set; }

        /// <summary>
        /// 下级所有任职
        /// </summary>
        public List<long> AllUnderEmp { get; set; }

        /// <summary>
        /// 其他任职
        /// </summary>
        public List<long> OtherEmp { get; set; }

        /// <summary>
        /// 本人所在机构
        /// </summary>
        public List<long> MyDept { get; set; }

        /// <summary>
        /// 辖下机构
        /// </summary>
        public List<long> UnderDept { get; set; }

        /// <summary>
        /// 辖下所有机构
        /// </summary>
        public List<long> AllUnderDept { get; set; }

        /// <summary>
        /// 其他机构
        /// </summary>
        public List<long> OtherDept { get; set; }

        /// <summary>
        /// 数据规则
        /// </summary>
        public DataRule DataRuleInfo { get; set; }

        /// <summary>
        /// 条件参数
        /// </summary>
        public string FilterString { get; set; }

        /// <summary>
        /// 参数
        /// </summary>
        public List<SqlParam> SQLFilterParams { get; set; }
    }
}
