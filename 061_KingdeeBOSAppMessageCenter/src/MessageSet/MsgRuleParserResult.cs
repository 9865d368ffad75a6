/*
 * Carries the outcome of rule parsing. MsgRuleParserResult holds one rule's match flag, level and
 * rule ID, plus an optional rule and data. MsgRuleParserResultCollection gathers these results and
 * tracks whether any matched and the highest level seen. Those two summaries are updated only by
 * AddParserResult; items added through inherited List methods, or removed with RemoveParserResult,
 * leave them unchanged.
 */
using Kingdee.BOS.Core.MessageCenter.Messageset;

namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
    /// <summary>
    /// 规则解析器运行后的结果【只做预警的数据接口处理】系统中需要同时返回满足规则的消息的下标和满足的规则的规则id
    /// </summary>
    public class MsgRuleParserResult
    {
        /// <summary>
        /// 是否满足预警规则
        /// </summary>
        public bool IsWarning { get; set; }

        /// <summary>
        /// 预警等级【默认1】
        /// </summary>
        public int Levle { get; set; }

        /// <summary>
        /// 预警规则ID
        /// </summary>
        public string RuleId { get; set; }

        /// <summary>
        /// 消息规则
        /// </summary>
        public MessageRule MessageRule { get; set; }

        /// <summary>
        /// 满足预警规则的数据行【单体那么该数组长度为数组，列表预警时则表示不满足条件的数据行】
        /// </summary>
        public MsgWarnData WarnData { get; set; }
    }

    /// <summary>
    /// 规则解析结果集合
    /// </summary>
    public class MsgRuleParserResultCollection : System.Collections.Generic.List<MsgRuleParserResult>
    {
        /// <summary>
        /// 预警解析可能针对多个单据，false表示全部单据不符合条件【当一个结果都没有的时候也是这么处理】
        /// </summary>
        public bool IsSuccessed { get; set; }

        /// <summary>
        /// 最大预警等级
        /// </summary>
        public int MaxLevel { get; set; }

        public MsgRuleParserResultCollection()
        {
            this.MaxLevel = 0;
            this.IsSuccessed = false;
        }

        /// <summary>
        /// For example, adding (IsWarning false, level 2) and then (IsWarning true, level 1) leaves
        /// IsSuccessed true and MaxLevel 2. Once IsSuccessed is true it stays true.
        /// </summary>
        public void AddParserResult(MsgRuleParserResult msgRuleParserResult)
        {
            this.IsSuccessed = this.IsSuccessed || msgRuleParserResult.IsWarning;
            if (this.MaxLevel < msgRuleParserResult.Levle)
            {
                this.MaxLevel = msgRuleParserResult.Levle;
            }
            this.Add(msgRuleParserResult);
        }

        public void RemoveParserResult(MsgRuleParserResult msgRuleParserResult)
        {
            this.Remove(msgRuleParserResult);
        }
    }
}
