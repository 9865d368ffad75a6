namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 权限维护 BizObject Key
    /// </summary>
    public static class PermissionMaintainKey
    {

        /// <summary>
        /// 描述
        /// </summary>
        public const string FDescription = "FDescription";

        /// <summary>
        /// 禁用状态
        /// </summary>
        public const string FForbidStatus = "FForbidStatus";

        /// <summary>
        /// 前置业务对象
        /// </summary>
        public const string FBizObjectEntity = "FBizObjectEntity";

        /// <summary>
        /// 所属应用
        /// </summary>
        public const string FTopClassName = "FTopClassName";

        /// <summary>
        /// 所属子系统
        /// </summary>
        public const string FSubSystemName = "FSubSystemName";

        /// <summary>
        /// 权限项目
        /// </summary>
        public const string FObjectId = "FObjectId";

        /// <summary>
        /// 权限项目
        /// </summary>
        public const string FObjectName = "FObjectName";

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
        /// 业务对象
        /// </summary>
        public const string FObjectTypeName = "FObjectTypeName";
    }
}
