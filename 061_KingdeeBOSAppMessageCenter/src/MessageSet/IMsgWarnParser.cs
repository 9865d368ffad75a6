namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
    /// <summary>
    /// 消息预警器
    /// </summary>
    public interface IMsgWarnParser
    {
        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="warnParseInfo">预警解析器实体</param>
        /// <returns>预警解析结果实体</returns>
        MsgWarnParseResult Parse(Context ctx, MsgWarnParseInfo warnParseInfo);
    }
}
