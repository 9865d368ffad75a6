namespace Kingdee.BOS.BusinessEntity.OSS.Enums
{
    /// <summary>
    /// 配置单位类型（目前分组由用户的应用组织决定，所以自定义分组与特性标记都映射为子系统）
    /// </summary>
    public enum UnitType
    {
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 应用组（准确到服务组织的某应用集合）
        /// </summary>
        AppGroup,
        /// <summary>
        /// 特性（准确到各子系统的功能模块）
        /// </summary>
        Feature,
        /// <summary>
        /// 子系统（准确到子系统）
        /// </summary>
        SubSystem
    }
}
