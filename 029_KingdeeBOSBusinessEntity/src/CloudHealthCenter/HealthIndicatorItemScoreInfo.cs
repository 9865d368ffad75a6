/*
 * Data chain for scoring health indicators: a HealthIndicatorScoreItem, carrying min, max and base
 * values and a weight percent, converts into a HealthIndicatorItemScoreInfo that points back to
 * it; that info converts into a HealthIndicatorItemScoreResult with zero scores, and the result
 * converts into a single-item HealthAssessmentNodeResult. Each step has a data-center variant (the
 * DC classes) that also carries DataCenterId and DataBaseName and whose overrides build the DC
 * type of the next stage. The two collection classes fix the generic host and Id collections to
 * these types.
 */
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// Unscored input for one indicator on one host, built from a HealthIndicatorScoreItem and
    /// turned into a result by Convert.
    /// </summary>
    [Serializable]
    public class HealthIndicatorItemScoreInfo : BaseItemInfo
    {
        public string ResourceKey { get; set; }

        public string ResourceCateoryKey { get; set; }

        public string HostId { get; set; }

        public string Value { get; set; }

        public decimal WeightPercent { get; set; }

        public decimal BaseScore { get; set; }

        public HealthIndicatorStatus Status { get; set; }

        public string ItemId { get; set; }
        public string DisplayItemId { get; set; }

        public string ItemCode { get; set; }

        public HealthIndicatorGroup Group { get; set; }

        public string GroupName { get; set; }

        /// <summary>
        /// Back reference to the scoring item this info was built from, set by ConvertItemInfo and
        /// ConvertDCItemInfo.
        /// </summary>
        public HealthIndicatorScoreItem HealthIndicatorScoreItem { get; set; }

        public List<HealthIndicatorItemScoreInfo> Childs { get; set; }

        /// <summary>
        /// Copies identity, value, status, group and weight into a new result and starts Score and
        /// MaxScore at 0; ResourceKey, the source HealthIndicatorScoreItem and Childs are not
        /// carried over.
        /// </summary>
        public virtual HealthIndicatorItemScoreResult Convert()
        {
            return new HealthIndicatorItemScoreResult()
            {
                Id = Id,
                Name = Name,
                Value = Value,
                Group = Group,
                ItemCode = ItemCode,
                ItemId = ItemId,
                Status = Status,
                Code = Code,
                WeightPercent = WeightPercent,
                GroupName = GroupName,
                Score = 0,
                MaxScore = 0,
                HostId = HostId,
                DisplayItemId = DisplayItemId,
                BaseScore = BaseScore
            };
        }
    }

    /// <summary>
    /// Data-center variant of the info; its Convert override is what carries the DC type into the
    /// result stage.
    /// </summary>
    public class HealthIndicatorDCItemScoreInfo: HealthIndicatorItemScoreInfo
    {
        public string DataCenterId { get; set; }


        public string DataBaseName { get; set; }

        /// <summary>
        /// Returns the DC result type through the base return type, so a caller holding a
        /// HealthIndicatorItemScoreInfo still gets a result whose own Convert builds a data-center
        /// node.
        /// </summary>
        public override HealthIndicatorItemScoreResult Convert()
        {
            return new HealthIndicatorDCItemScoreResult()
            {
                Id = Id,
                Name = Name,
                Value = Value,
                Group = Group,
                ItemCode = ItemCode,
                ItemId = ItemId,
                Status = Status,
                Code = Code,
                WeightPercent = WeightPercent,
                GroupName = GroupName,
                Score = 0,
                MaxScore = 0,
                HostId = HostId,
                DataCenterId = DataCenterId,
                DataBaseName = DataBaseName,
                DisplayItemId = DisplayItemId,
                BaseScore = BaseScore
            };
        }
    }

    /// <summary>
    /// Scored form of an indicator; when made by Convert from an info, Score and MaxScore start at
    /// 0.
    /// </summary>
    [Serializable]
    public class HealthIndicatorItemScoreResult : BaseItemInfo
    {
        public decimal Score { get; set; }

        public decimal BaseScore { get; set; }


        public string Value { get; set; }

        public string ValueDesc { get; set; }

        public decimal MaxScore { get; set; }

        public decimal WeightPercent { get; set; }

        public HealthIndicatorStatus Status { get; set; }

        public string ItemId { get; set; }
        public string ItemCode { get; set; }
        public string DisplayItemId { get; set; }

        public string HostId { get; set; }

        public HealthIndicatorGroup Group { get; set; }

        public string GroupName { get; set; }

        public List<HealthIndicatorItemScoreResult> Childs { get; set; }

        /// <summary>
        /// Turns one scored item into a leaf node: ItemCount is 1 and at most one of NomalCount,
        /// SeriousCount and WaringCount is 1, matching Status. For example Status Warning gives
        /// item, normal, serious and warning counts of 1, 0, 0, 1; a Status other than these three
        /// leaves all three at 0. Date is the local time of the call, Parent and Childrens start
        /// null, and the node kind stays Nomal.
        /// </summary>
        public virtual HealthAssessmentNodeResult Convert()
        {
            HealthAssessmentNodeResult assessment = new HealthAssessmentNodeResult();
            assessment.Id = this.Id;
            assessment.Name = this.Name;
            assessment.Childrens = null;
            assessment.Code = this.Code;
            assessment.Date = DateTime.Now;
            assessment.Group = this.Group;
            assessment.Status = this.Status;
            assessment.Score = this.Score;
            assessment.Parent = null;
            assessment.ItemCount = 1;
            assessment.NomalCount = this.Status == HealthIndicatorStatus.Nomal ? 1 : 0;
            assessment.SeriousCount = this.Status == HealthIndicatorStatus.Serious ? 1 : 0;
            assessment.WaringCount = this.Status == HealthIndicatorStatus.Warning ? 1 : 0;
            assessment.ItemId = ItemId;
            assessment.Value = Value;
            assessment.HostId = HostId;
            assessment.DisplayItemId = DisplayItemId;
            assessment.BaseScore = BaseScore;
            return assessment;
        }


        /// <summary>
        /// Builds a new base-type result; the DC subclass overrides it to keep its own type and
        /// extra fields.
        /// </summary>
        public virtual HealthIndicatorItemScoreResult Clone()
        {
            return new HealthIndicatorItemScoreResult
            {
                Id = this.Id,
                Name = this.Name,
                Value = this.Value,
                Group = this.Group,
                ItemCode = this.ItemCode,
                ItemId = this.ItemId,
                Status = this.Status,
                Code = this.Code,
                WeightPercent = this.WeightPercent,
                GroupName = this.GroupName,
                Score = this.Score,
                MaxScore = this.MaxScore,
                HostId = HostId,
                BaseScore = BaseScore
            };
        }
    }

    public class HealthIndicatorDCItemScoreResult: HealthIndicatorItemScoreResult
    {
        public string DataCenterId { get; set; }

        public string DataBaseName { get; set; }

        /// <summary>
        /// Same counts and copying as the base Convert, but builds a
        /// HealthAssessmentDataCenterNodeResult, so the node's AssessmentNodeType is DataCenter,
        /// and adds DataBaseName and DataCenterId.
        /// </summary>
        public override HealthAssessmentNodeResult Convert()
        {
            HealthAssessmentDataCenterNodeResult assessment = new HealthAssessmentDataCenterNodeResult();
            assessment.Id = this.Id;
            assessment.Name = this.Name;
            assessment.Childrens = null;
            assessment.Code = this.Code;
            assessment.Date = DateTime.Now;
            assessment.Group = this.Group;
            assessment.Status = this.Status;
            assessment.Score = this.Score;
            assessment.Parent = null;
            assessment.ItemCount = 1;
            assessment.NomalCount = this.Status == HealthIndicatorStatus.Nomal ? 1 : 0;
            assessment.SeriousCount = this.Status == HealthIndicatorStatus.Serious ? 1 : 0;
            assessment.WaringCount = this.Status == HealthIndicatorStatus.Warning ? 1 : 0;
            assessment.ItemId = ItemId;
            assessment.Value = Value;
            assessment.HostId = HostId;
            assessment.DataBaseName = DataBaseName;
            assessment.DataCenterId = DataCenterId;
            assessment.DisplayItemId = DisplayItemId;
            assessment.BaseScore = BaseScore;
            return assessment;
        }

        /// <summary>
        /// This override also copies Childs, as a shared list reference rather than a new list.
        /// </summary>
        public override HealthIndicatorItemScoreResult Clone()
        {
            return new HealthIndicatorDCItemScoreResult
            {
                Id = this.Id,
                Name = this.Name,
                Value = this.Value,
                Group = this.Group,
                ItemCode = this.ItemCode,
                ItemId = this.ItemId,
                Status = this.Status,
                Code = this.Code,
                WeightPercent = this.WeightPercent,
                GroupName = this.GroupName,
                Score = this.Score,
                MaxScore = this.MaxScore,
                HostId = HostId,
                DataBaseName = DataBaseName,
                DataCenterId = DataCenterId,
                DisplayItemId = DisplayItemId,
                Childs = Childs,
                BaseScore = BaseScore
            };
        }

    }


    [Serializable]
    public class HealthIndicatorItem : BaseItemInfo
    {
        public int Order { get; set; }

        public int AppType { get; set; }

        public int DataCenterType { get; set; }

        public LocaleValue Name_L { get; set; }

        public HealthIndicatorGroup Group { get; set; }

        public string DisplayItemId { get; set; }

        /// <summary>
        /// Name_L goes through LocaleValue.Clone when non-null and stays null otherwise; the as
        /// cast yields null if that Clone returns something other than a LocaleValue.
        /// </summary>
        public HealthIndicatorItem Clone()
        {
            return new HealthIndicatorItem
            {
                Group = this.Group,
                Id = this.Id,
                Name = this.Name,
                Name_L = this.Name_L != null ? this.Name_L.Clone() as LocaleValue : null,
                Code = this.Code,
                AppType = this.AppType,
                DataCenterType = this.DataCenterType,
                DisplayItemId = this.DisplayItemId,
                Order = this.Order
            };
        }
    }

    /// <summary>
    /// Indicator definition plus a measured Value string.
    /// </summary>
    [Serializable]
    public class HealthIndicatorItemResult : HealthIndicatorItem
    {
        public string Value { get; set; }
    }

    /// <summary>
    /// Host index only; unlike the result collection below, it has no Id index.
    /// </summary>
    public class HealthIndicatorItemScoreInfoCollection : HealthIndicatorHostCollection<HealthIndicatorItemScoreInfo>
    {
        public HealthIndicatorItemScoreInfoCollection()
        {

        }
    }

    /// <summary>
    /// Adds the Id index from HealthIndicatorItemCollection, so results can be looked up by Id
    /// across hosts.
    /// </summary>
    [Serializable]
    public class HealthIndicatorItemScoreResultCollection : HealthIndicatorItemCollection<HealthIndicatorItemScoreResult>
    {
        public HealthIndicatorItemScoreResultCollection():base()
        {

        }
    }


    [Serializable]
    public class HealthIndicatorScoreItem : BaseItemInfo
    {
        public decimal Score { get; set; }

        /// <summary>
        /// 基础得分
        /// </summary>
        public decimal BaseScore { get; set; }

        public string MaxValue { get; set; }

        public string MinValue { get; set; }

        public string BaseValue { get; set; }

        public decimal WeightPercent { get; set; }
        public string HealthTargetItemId { get; set; }

        public HealthIndicatorGroup Group { get; set; }

        public string ItemId { get; set; }

        public string ItemCode { get; set; }

        public string Type { get; set; }

        public int AppType { get; set; }

        public int DataCenterType { get; set; }

        public HealthIndicatorStatus Status { get; set; }

        public string DisplayItemId { get; set; }

        public HealthIndicatorScoreItem Clone()
        {
            return new HealthIndicatorScoreItem
            {
                AppType = this.AppType,
                BaseValue = this.BaseValue,
                Code = this.Code,
                DataCenterType = this.DataCenterType,
                Group = this.Group,
                HealthTargetItemId = this.HealthTargetItemId,
                Id = this.Id,
                ItemCode = this.ItemCode,
                ItemId = this.ItemId,
                MaxValue = this.MaxValue,
                MinValue = this.MinValue,
                Name = this.Name,
                Score = this.Score,
                Type = this.Type,
                WeightPercent = this.WeightPercent,
                Status = this.Status,
                DisplayItemId = DisplayItemId
            };
        }

        /// <summary>
        /// The info's HealthIndicatorScoreItem points back at this same instance, not a copy, so
        /// later changes to this item show through the info. Both ItemCode and ResourceKey take
        /// this item's Code while ItemId is copied separately; Value starts as an empty string, and
        /// WeightPercent, HostId and GroupName are left unset.
        /// </summary>
        public HealthIndicatorItemScoreInfo ConvertItemInfo()
        {
            return new HealthIndicatorItemScoreInfo()
            {
                HealthIndicatorScoreItem = this,
                Code = base.Code,
                Group = this.Group,
                ItemCode = this.Code,
                Name =  base.Name,
                Status = Status,
                ItemId = this.ItemId,
                Id = this.Id,
                Value = string.Empty,
                ResourceKey = this.Code,
                DisplayItemId = DisplayItemId,
                BaseScore = BaseScore
            };
        }

        /// <summary>
        /// Same mapping as ConvertItemInfo but yields the data-center info type, so its Convert
        /// later builds a DC result; DataCenterId and DataBaseName start null.
        /// </summary>
        public HealthIndicatorDCItemScoreInfo ConvertDCItemInfo()
        {
            return new HealthIndicatorDCItemScoreInfo()
            {
                HealthIndicatorScoreItem = this,
                Code = base.Code,
                Group = this.Group,
                ItemCode = this.Code,
                Name = base.Name,
                Status  = Status,
                ItemId = this.ItemId,
                Id = this.Id,
                Value = string.Empty,
                ResourceKey = this.Code,
                DisplayItemId = DisplayItemId,
                BaseScore = BaseScore
            };
        }
    }
}
