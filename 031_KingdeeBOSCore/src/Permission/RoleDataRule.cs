/*
 * Carries the data rule found for a role, business object and permission item, and a request that
 * asks for such rules by a list of role ids.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 角色与业务对象与功能ID对应的数据规则信息
    /// </summary>
    public class RoleDataRule
    {
        public int RoleId { get; set; }

        public string ObjectTypeId { get; set; }

        public string PermissionItemId { get; set; }

        public DataRule DataRule { get; set; }

        /// <summary>
        /// The rule id is stored beside the DataRule object, and nothing here keeps the two in
        /// step.
        /// </summary>
        public string DataRuleId { get; set; }
    }

    /// <summary>
    /// 角色与业务对象与功能ID的数据规则请求
    /// </summary>
    public class RoleDataRuleRequest
    {
        public List<int> RoleIds { get; set; }

        public string ObjectTypeId { get; set; }

        public string PermissionItemId { get; set; }
    }
}
