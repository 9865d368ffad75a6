namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// 数据中心类型
    /// </summary>
    public enum DataCenterType
    {
        /// <summary>
        /// 业务数据中心
        /// </summary>
        Biz = 0,

        /// <summary>
        /// 管理中心
        /// </summary>
        ManagementCenter = 1,

        /// <summary>
        /// 临时数据中心
        /// </summary>
        Temp = 2,

        /// <summary>
        /// P10数据中心
        /// </summary>
        P10 = 3,

        /// <summary>
        /// 云管理中心
        /// </summary>
        CloudManagementCenter = 4
    }
}
