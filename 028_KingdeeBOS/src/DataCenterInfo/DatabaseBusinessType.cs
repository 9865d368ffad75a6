namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// 数据库商务类型
    /// </summary>
    public enum DatabaseBusinessType
    {
        /// <summary>
        /// 正式
        /// </summary>
        Formal = 0,

        /// <summary>
        /// 演示
        /// </summary>
        Demo = 1,

        /// <summary>
        /// 测试
        /// </summary>
        Test = 2
    }
}
