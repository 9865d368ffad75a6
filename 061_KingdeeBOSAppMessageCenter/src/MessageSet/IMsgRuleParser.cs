namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
    /// <summary>
    /// 消息规则解析接口
    /// </summary>
    public interface IMsgRuleParser
    {
        /// <summary>
        /// 解析消息规则
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="warnRuleParseInfo">消息规则解析实体</param>
        /// <returns>消息规则解析结果实体</returns>
        MsgRuleParserResult Parse(Context ctx, MsgWarnRuleParseInfo warnRuleParseInfo);
    }
}
