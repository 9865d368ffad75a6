namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 功能权限 BusinessObject key
    /// </summary>
    public static class FuncPermissionKey
    {

        /// <summary>
        /// 角色
        /// </summary>
        public const string FRoleId = PermissionInfoKey.FRoleId;

        /// <summary>
        /// 角色ID (数据库真实字段名)
        /// </summary>
        public const string FRoleId_Id = PermissionInfoKey.FRoleId_Id;

        /// <summary>
        /// 业务对象
        /// </summary>
        public const string FObjectTypeId = PermissionInfoKey.FObjectTypeId;

        /// <summary>
        /// 业务对象ID (数据库真实字段名)
        /// </summary>
        public const string FObjectTypeId_Id = PermissionInfoKey.FObjectTypeId_Id;

        /// <summary>
        /// 权限项目
        /// </summary>
        public const string FPermissionItemId = "FPermissionItemId";

        /// <summary>
        /// 权限项目ID (数据库真实字段名)
        /// </summary>
        public const string FPermissionItemId_Id = "FPermissionItemId_Id";

        /// <summary>
        /// 功能权限菜单名称
        /// </summary>
        public const string FPermissionItemName = "FPermissionItemName";

        /// <summary>
        /// 功能允许 禁止状态 前端界面属性
        /// </summary>
        public const string FPermissionStatus = "FPermissionStatus";

        /// <summary>
        /// 数据权限规则
        /// </summary>
        public const string FDataRule = "FDataRule";

        /// <summary>
        /// 数据权限规则名称
        /// </summary>
        public const string FDataRuleName = "FDataRuleName";

        /// <summary>
        /// 字段权限实体
        /// </summary>
        public const string tbFieldPermission = "tbFieldPermission";

        /// <summary>
        /// 数据权限实体
        /// </summary>
        public const string tbDataPermission = "tbDataPermission";
    }
}
