/*
 * Defines two role attributes, each tagged with a description plus an enum-item key and resource.
 */
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity.Deployment;

namespace Kingdee.BOS.BusinessEntity.Organizations
{
    /// <summary>
    /// 角色管理枚举
    /// </summary>
    public enum Enum_RoleAttribute
    {
        /// <summary>
        /// The EnumItem's first argument, "0", matches the member's numeric value.
        /// </summary>
        [Description("公共角色")]
        [EnumItem("0", "PublicData", "SYS_Enum_Res_RoleManager")]
        Public = 0,
        [Description("私有角色")]
        [EnumItem("1", "PrivateData", "SYS_Enum_Res_RoleManager")]
        Private = 1
    }
}
