using System;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.BusinessFlow
{
    /// <summary>
    /// 消息接收者
    /// </summary>
    [Serializable]
    [Orm.DataEntity.DataEntityType]
    public class Member : IMember
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        [Orm.DataEntity.SimpleProperty(true)]
        public string Id { get; set; }
    }

    /// <summary>
    /// 用户
    /// </summary>
    [Serializable]
    [Orm.DataEntity.DataEntityType]
    public class UserMember : Member
    {
        /// <summary>
        /// 用户内码
        /// </summary>
        [Orm.DataEntity.SimpleProperty]
        public string UserId { get; set; }
    }

    /// <summary>
    /// 角色
    /// </summary>
    [Serializable]
    [Orm.DataEntity.DataEntityType]
    public class RoleMember : Member
    {
        /// <summary>
        /// 角色内码
        /// </summary>
        [Orm.DataEntity.SimpleProperty]
        public string RoleId { get; set; }
    }
}
