namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// 数据库备份类型
    /// </summary>
    public enum DataBaseBackupType
    {
        /// <summary>
        /// 完整备份
        /// </summary>
        Full = 0,

        /// <summary>
        /// 差异备份
        /// </summary>
        Differential = 1,

        /// <summary>
        /// 日志备份
        /// </summary>
        Log = 2
    }
}
