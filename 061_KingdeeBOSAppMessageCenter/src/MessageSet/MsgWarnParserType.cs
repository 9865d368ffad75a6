namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
    /// <summary>
    /// 消息解析器类型
    /// </summary>
    enum MsgWarnParserType
    {
        /// <summary>
        /// 普通预警
        /// </summary>
        Normal = 1,
        /// <summary>
        /// 批量预警
        /// </summary>
        Batch = 2
    }
}
