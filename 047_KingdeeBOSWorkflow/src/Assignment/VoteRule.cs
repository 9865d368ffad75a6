/*
 * Defines the vote settings of a countersign activity, and how a list of them becomes a string and
 * back. VoteRule keeps a fixed-count field and a ratio field for passing and for deciding, each
 * alongside its own VoteType, plus serial and countersign flags and the decided result.
 * VoteRuleCollection gathers rules, and VoteRuleForSer wraps a collection so WorkflowSerializer
 * can handle it as one object.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Workflow.Elements;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace Kingdee.BOS.Workflow.Assignment
{
    [Serializable]
    [DataEntityType]
    public class VoteRule : IValidate
    {
        /// <summary>
        /// 是否会签
        /// </summary>
        [SimpleProperty]
        public Boolean IsCountersign { get; set; }

        /// <summary>
        /// 是否串行
        /// </summary>
        [SimpleProperty]
        public Boolean IsSerialModel { get; set; }

        /// <summary>
        /// 通过类型
        /// </summary>
        [SimpleProperty]
        public VoteType PassType { get; set; }

        /// <summary>
        /// 通过固定人数
        /// </summary>
        [SimpleProperty]
        public Int32 DeterminePass { get; set; }

        /// <summary>
        /// 通过比例
        /// </summary>
        [SimpleProperty]
        public Decimal PercentPass { get; set; }

        /// <summary>
        /// 决议类型
        /// </summary>
        [SimpleProperty]
        public VoteType DesideType { get; set; }

        /// <summary>
        /// 决议固定人数
        /// </summary>
        [SimpleProperty]
        public Int32 DetermineDeside { get; set; }

        /// <summary>
        /// 决议比例
        /// </summary>
        [SimpleProperty]
        public Decimal PercentDeside { get; set; }

        /// <summary>
        /// 决议结果
        /// </summary>
        [SimpleProperty]
        public String DesideResult { get; set; }

        public void Validate(ValidationStream stream)
        {
        }
    }

    [Serializable]
    [DataEntityType]
    public class VoteRuleCollection : Collection<VoteRule>
    {
        public VoteRuleCollection() { }

        /// <summary>
        /// Adds the rules in their enumeration order; a null sequence leaves the collection empty
        /// rather than throwing.
        /// </summary>
        public VoteRuleCollection(IEnumerable<VoteRule> rules)
        {
            if (rules != null)
            {
                foreach (var rule in rules)
                {
                    Add(rule);
                }
            }
        }
    }

    [Serializable]
    [DataEntityType]
    public class VoteRuleForSer
    {
        [CollectionProperty]
        public VoteRuleCollection VoteRules { get; set; }

        /// <summary>
        /// Null, empty or whitespace input returns null without creating a serializer. Other input
        /// is deserialized into the wrapper, and its VoteRules is returned.
        /// </summary>
        public static VoteRuleCollection GetCollection(String collectionStr)
        {
            VoteRuleCollection result = null;
            if (!String.IsNullOrWhiteSpace(collectionStr))
            {
                var serializer = new WorkflowSerializer();
                result = serializer.Deserialize<VoteRuleForSer>(collectionStr).VoteRules;
            }
            return result;
        }

        public static String GetCollenctionStr(VoteRuleCollection collection)
        {
            String result = null;
            // Null or empty collections produce null, so an empty list does not survive a round
            // trip as an empty list.
            if (collection != null && collection.Count > 0)
            {
                var tempObj = new VoteRuleForSer { VoteRules = collection };
                var serializer = new WorkflowSerializer();
                result = serializer.Serialize(tempObj);
            }
            return result;
        }
    }
}
