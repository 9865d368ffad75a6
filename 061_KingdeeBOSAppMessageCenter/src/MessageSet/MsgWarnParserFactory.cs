/*
 * Supplies the factories and helpers around message warning parsing. MsgWarnParserFactory hands
 * out an IMsgWarnParser, which is a MsgWarnParser from the parameterless form and a batch parser
 * from the typed form when Batch is asked for. MsgWarnRuleParserFactory gives the per-rule parser
 * that MsgWarnParser.ParseByRule calls with a MsgWarnRuleParseInfo. MsgWarnParseUtils groups rule
 * parse results by their message setting.
 */
using Kingdee.BOS.App.MessageCenter.Log;
using System.Collections.Generic;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
    /// <summary>
    /// 业务对象实时消息解析工厂
    /// </summary>
    internal class MsgWarnParserFactory
    {
        /// <summary>
        /// 创建业务对象实时消息解析器
        /// </summary>
        public IMsgWarnParser Create()
        {
            return new MsgWarnParser();
        }

        /// <summary>
        /// 创建业务对象实时消息解析器
        /// </summary>
        /// <param name="msgWarnParserType">消息解析类型</param>
        public IMsgWarnParser Create(MsgWarnParserType msgWarnParserType)
        {
            // Any value other than Batch, including Normal, gives the single-record parser.
            switch (msgWarnParserType)
            {
                case MsgWarnParserType.Normal:
                    return new MsgWarnParser();
                case MsgWarnParserType.Batch:
                    return new MsgWarnBatchParser();
                default:
                    return new MsgWarnParser();

            }
        }
    }

    public static class MsgWarnParseUtils
    {
        /// <summary>
        /// 按照消息模板分组规则结果集
        /// </summary>
        public static Dictionary<string, MsgRuleParserResultCollection> GroupByMsgSetModel(List<MsgRuleParserResult> msgWarnParseResults)
        {
            // Results whose rule or message setting is missing are skipped, and the rest are
            // grouped by setting id, with each group keeping input order. For example, results for
            // settings A, B, A give two entries: A with two results and B with one. Empty input
            // gives an empty dictionary.
            Dictionary<string, MsgRuleParserResultCollection> ruleParserResults = new Dictionary<string, MsgRuleParserResultCollection>();

            if (ListUtils.IsEmpty(msgWarnParseResults))
            {
                return ruleParserResults;
            }

            foreach (MsgRuleParserResult result in msgWarnParseResults)
            {
                if (result.MessageRule == null || result.MessageRule.MsgSetModel == null)
                {
                    continue;
                }

                var msgSetModel = result.MessageRule.MsgSetModel;

                MsgRuleParserResultCollection resultCollection;

                if (!ruleParserResults.TryGetValue(msgSetModel.Id, out resultCollection))
                {
                    resultCollection = new MsgRuleParserResultCollection();
                    ruleParserResults.Add(msgSetModel.Id, resultCollection);
                }

                resultCollection.AddParserResult(result);
            }

            return ruleParserResults;
        }
    }

    /// <summary>
    /// 消息预警-规则解析参数
    /// </summary>
    public class MsgWarnRuleParseInfo
    {
        /// <summary>
        /// 实时预警数据
        /// </summary>
        public MsgWarnData WarnData
        {
            get; set;
        }

        /// <summary>
        /// 预警规则
        /// </summary>
        public MessageRule WarnRule
        {
            get; set;
        }

        ///<summary> 
        ///对象类型ID
        ///<summary> 
        public string ObjectTypeId
        {
            get; set;
        }
    }

    /// <summary>
    /// 消息规则解析器工厂
    /// </summary>
    public class MsgWarnRuleParserFactory
    {
        /// <summary>
        /// 创建预警消息规则解析器
        /// </summary>
        public IMsgRuleParser Create()
        {
            // Returns a new MsgRuleParser on each call.
            return new MsgRuleParser();
        }
    }
}
