namespace Kingdee.BOS.Log
{
    /// <summary>
    /// 采集性能数据的膜式
    /// </summary>
    public enum CollectPerfDataMode
    {
        /// <summary>
        /// 正常模式，每次采集的时候，之前采集的值都被覆盖
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 附加模式，每次采集的时候，再之前的基础上累加，直到调用clear函数
        /// </summary>
        Append = 1,

        /// <summary>
        /// 跨操作模式，直接累加操作到操作的最终，直到调用clear函数
        /// </summary>
        StrideOverOp = 2,
        None = 3,
        CollectTime = 4,
        BusyCountOnly = 5
    }
}
