/*
 * Node of a health assessment tree: each node carries a score, a base score, counts of items by
 * status, host, data center and database identifiers, and links to a parent and children. The node
 * kind lives in AssessmentNodeType, which only the constructors of this class and its subclasses
 * set; the four subclasses add nothing but their own kind. Clone makes a shallow copy that shares
 * the child list and the parent with the source.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    [Serializable]
    public class HealthAssessmentNodeResult : BaseItemInfo
    {

        public string PkId { get; set; }

        /// <summary>
        /// The setter is protected so outside code can't change the kind, and the JsonProperty
        /// attribute lets Json.NET still set it when deserializing.
        /// </summary>
        [JsonProperty]
        public AssessmentNodeType AssessmentNodeType { get; protected set; }

        public HealthAssessmentNodeResult()
        {
            // Plain nodes default to Nomal; each subclass constructor runs after this one and
            // overwrites the value.
            AssessmentNodeType = AssessmentNodeType.Nomal;
        }

        /// <summary>
        /// 主机
        /// </summary>
        public string HostId { get; set; }

        /// <summary>
        /// 得分
        /// </summary>
        public decimal Score { get; set; }


        /// <summary>
        /// 基础得分
        /// </summary>
        public decimal BaseScore { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int ItemCount { get; set; }

        /// <summary>
        /// 警告数量
        /// </summary>
        public int WaringCount { get; set; }

        /// <summary>
        /// 严重数量
        /// </summary>
        public int SeriousCount { get; set; }

        /// <summary>
        /// 正常数量
        /// </summary>
        public int NomalCount { get; set; }

        /// <summary>
        /// 检测日期
        /// </summary>
        public DateTime Date { get; set; }

        public HealthIndicatorStatus Status { get; set; }

        public HealthIndicatorGroup Group { get; set; }

        public HealthAssessmentNodeResult Parent { get; set; }

        /// <summary>
        /// Nothing in this class initializes the child list, so it is null until assigned.
        /// </summary>
        public List<HealthAssessmentNodeResult> Childrens { get; set; }


        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }

        public string ItemId { get; set; }

        public string DisplayItemId { get; set; }

        public string DataCenterId { get;set; }

        /// <summary>
        /// 数据库
        /// </summary>
        public string DataBaseName { get; set; }

        /// <summary>
        /// Copies fields one by one into a new base-class instance, so cloning a subclass instance
        /// yields a plain HealthAssessmentNodeResult that keeps the source's AssessmentNodeType
        /// value; Childrens and Parent are reference copies, so adding to the clone's child list
        /// also changes the source's.
        /// </summary>
        public virtual HealthAssessmentNodeResult Clone()
        {
            return new HealthAssessmentNodeResult()
            {
                AssessmentNodeType = this.AssessmentNodeType,
                Childrens = Childrens,
                Parent = Parent,
                Code = Code,
                ItemCount = ItemCount,
                DataBaseName = DataBaseName,
                DataCenterId = DataCenterId,
                Date = Date,
                Group = Group,
                HostId = HostId,
                Id = Id,
                ItemId = ItemId,
                Name = Name,
                NomalCount = NomalCount,
                Score = Score,
                SeriousCount = SeriousCount,
                Status = Status,
                Value = Value,
                WaringCount = WaringCount,
                DisplayItemId = DisplayItemId,
                BaseScore = BaseScore
            };

        }
    }

    /// <summary>
    /// Node kind DataCenter; this is the type HealthIndicatorDCItemScoreResult.Convert builds.
    /// </summary>
    [Serializable]
    public class HealthAssessmentDataCenterNodeResult: HealthAssessmentNodeResult
    {
        public HealthAssessmentDataCenterNodeResult()
        {
            AssessmentNodeType = AssessmentNodeType.DataCenter;
        }
    }

    /// <summary>
    /// Node kind Group; no other member is added.
    /// </summary>
    [Serializable]
    public class HealthAssessmentGroupNodeResult: HealthAssessmentNodeResult
    {
        public HealthAssessmentGroupNodeResult()
        {
            AssessmentNodeType = AssessmentNodeType.Group;
        }
    }

    /// <summary>
    /// Node kind Host; no other member is added.
    /// </summary>
    [Serializable]
    public class HealthAssessmentHostNodeResult : HealthAssessmentNodeResult
    {
        public HealthAssessmentHostNodeResult()
        {
            AssessmentNodeType = AssessmentNodeType.Host;
        }
    }

    /// <summary>
    /// Node kind Item; no other member is added.
    /// </summary>
    [Serializable]
    public class HealthAssessmentItemNodeResult : HealthAssessmentNodeResult
    {
        public HealthAssessmentItemNodeResult()
        {
            AssessmentNodeType = AssessmentNodeType.Item;
        }
    }
}
