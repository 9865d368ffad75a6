namespace Kingdee.BOS.Msg.UnifiedProcessModel
{
    /// <summary>
    /// 待办初始化数据文件列表枚举
    /// </summary>
    public enum InitFileTypeEnum
    {
        /// <summary>
        /// 文本类型
        /// </summary>
        textWidget,

        /// <summary>
        /// 数字类型
        /// </summary>
        numberWidget,

        /// <summary>
        /// 金额类型
        /// </summary>
        moneyWidget
    }
}
