namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// 数据中心信息
    /// </summary>
    public interface IDataCenterInfo
    {
        /// <summary>
        /// 数据中心标识
        /// </summary>
        string DataCenterID { get; set; }

        /// <summary>
        /// 数据中心类型
        /// </summary>
        DataCenterType DataCenterType { get; set; }

        /// <summary>
        /// 数据中心账套类型
        /// </summary>
        string AcctType { get; set; }

        /// <summary>
        /// 租户的id
        /// </summary>
        string TenantId { get; set; }
    }

    /// <summary>
    /// 创建数据中心所需的信息
    /// </summary>
    public interface ICreateDataCenter : IDataCenterInfo
    {
    }

    /// <summary>
    /// 升级数据中心所需的信息
    /// </summary>
    public interface IUpgradeDataCenter : IDataCenterInfo
    {
    }

    /// <summary>
    /// 备份数据中心所需的信息
    /// </summary>
    public interface IBackupDataCenter : IDataCenterInfo
    {
    }

    /// <summary>
    /// 恢复数据中心所需的信息
    /// </summary>
    public interface IRestoreDataCenter : IDataCenterInfo
    {
    }
}
