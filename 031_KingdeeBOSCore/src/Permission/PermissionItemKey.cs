namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 权限项目 BusinessObject key
    /// </summary>
    public static class PermissionItemKey
    {
        /// <summary>
        /// 标识
        /// </summary>
        public const string Id = "Id";

        /// <summary>
        /// 标识
        /// </summary>
        public const string FItemId = "FItemId";

        /// <summary>
        /// 编码
        /// </summary>
        public const string Number = "Number";

        /// <summary>
        /// 编码
        /// </summary>
        public const string FNumber = "FNumber";

        /// <summary>
        /// 名称
        /// </summary>
        public const string Name = "Name";

        /// <summary>
        /// 名称
        /// </summary>
        public const string FName = "FName";

        /// <summary>
        /// 前置权限项目ID
        /// </summary>
        public const string PrePerItemId = "PrePerItemId";

        /// <summary>
        /// 前置权限项目ID
        /// </summary>
        public const string FPrePerItemId = "FPrePerItemId";

        /// <summary>
        /// 前置权限项目ID, 数据库真实字段名
        /// </summary>
        public const string PrePerItemId_Id = "PrePerItemId_Id";

        /// <summary>
        /// 权限项目子实体
        /// </summary>
        public const string PermissionItemEntry = "PermissionItemEntry";

        /// <summary>
        /// 序号
        /// </summary>
        public const string Seq = "Seq";

        /// <summary>
        /// 序号
        /// </summary>
        public const string FSeq = "FSeq";

        /// <summary>
        /// 描述
        /// </summary>
        public const string Description = "Description";

        /// <summary>
        /// 描述
        /// </summary>
        public const string FDescription = "FDescription";

        /// <summary>
        /// 禁用状态
        /// </summary>
        public const string ForbidStatus = "ForbidStatus";

        /// <summary>
        /// 分组
        /// </summary>
        public const string Group = "Group";

        /// <summary>
        /// 分组
        /// </summary>
        public const string FGroup = "FGroup";

        /// <summary>
        /// 权限项目权限实体实体
        /// </summary>
        public const string FPerItemEntity = "FPerItemEntity";
        
        /// <summary>
        /// 是否系统预置
        /// </summary>
        public const string IsSysPreset = "IsSysPreset";
    }
}
