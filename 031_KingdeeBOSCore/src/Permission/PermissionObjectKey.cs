namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 权限项目 BizObject Key
    /// </summary>
    public static class PermissionObjectKey
    {
        /// <summary>
        /// 标识
        /// </summary>
        public const string FItemID = "FItemID";

        /// <summary>
        /// 权限项目
        /// </summary>
        public const string FPermissionItemId = "FPermissionItemId";

        /// <summary>
        /// The stored column behind FPermissionItemId, kept apart from the property name the same
        /// way as the SubSystemId pair below.
        /// </summary>
        public const string FPermissionItemId_Id = "FPermissionItemId_Id";

        /// <summary>
        /// 编码
        /// </summary>
        public const string Number = PermissionItemKey.Number;

        /// <summary>
        /// 名称
        /// </summary>
        public const string FName = "FName";

        /// <summary>
        ///  名称
        /// </summary>
        public const string Name = PermissionItemKey.Name;

        /// <summary>
        /// 所属子系统
        /// </summary>
        public const string SubSystemId = "SubSystemId";

        /// <summary>
        /// 所属子系统ID, 数据库真实字段名
        /// </summary>
        public const string SubSystemId_Id = "SubSystemId_Id";

        //业务权限通过查看sql注入的字段看到这个属性，因此临时添加这个
        public const string FSubSystemId = "FSubSystemId";

        //业务权限通过查看sql注入的字段看到这个属性，因此临时添加这个
        public const string FSubSystemId_Id = "FSubSystemId_Id";

        /// <summary>
        /// 序号
        /// </summary>
        public const string Seq = PermissionItemKey.Seq;

        /// <summary>
        /// 禁用状态
        /// </summary>
        public const string ForbidStatus = PermissionItemKey.ForbidStatus;
        
        /// <summary>
        /// 是否系统预置
        /// </summary>
        public const string IsSysPreset = PermissionItemKey.IsSysPreset;
    }
}
