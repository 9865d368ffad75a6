using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.BatchSubStitue
{
    /// <summary>
    /// Settings for bulk component substitution across many BOMs.
    /// </summary>
    public class BatchSubStitueOption
    {
        public BatchSubStitueOption()
        {
            // Only these two collections are created here. The other lists, such as BomIds and
            // CreatorIds, stay null until assigned.
            this.RepalceBomEntryIds = new Dictionary<string, List<long>>();
            this.bomEntryIds = new List<long>();
        }

        /// <summary>
        /// 替代路线主替换集合
        /// </summary>
        public DynamicObjectCollection MainReplaceMaterialRows { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public DynamicObjectCollection ReplaceMaterialRows { get; set; }

        /// <summary>
        /// 替代策略
        /// </summary>
        public string ReplacePolicy { get; set; }

        /// <summary>
        /// 替代类型
        /// </summary>
        public string ReplaceType { get; set; }

        /// <summary>
        /// 替代方案ID
        /// </summary>
        public long SubstitutionId { get; set; }

        /// <summary>
        /// 计算ID
        /// </summary>
        public string ComputeId { get; set; }

        /// <summary>
        /// 使用组织
        /// </summary>
        public long UseOrgId { get; set; }

        /// <summary>
        /// 主替代BOM内码
        /// </summary>
        public long mainMaterialBomId { get; set; }

        /// <summary>
        /// 主替代物料内码
        /// </summary>
        public long mainMaterialId { get; set; }

        /// <summary>
        /// 母件替代物料辅助属性
        /// </summary>
        public long AuxProPid { get; set; }

        /// <summary>
        /// 替代关系
        /// </summary>
        public List<long> ReplaceGroup { get; set; }

        /// <summary>
        /// 要替代的BOMIds集合
        /// </summary>
        public List<long> BomIds { get; set; }

        /// <summary>
        /// 要替代组件的母件MatrilaIds
        /// </summary>
        public List<long> ParentMtrlIds { get; set; }

        /// <summary>
        /// 替代从
        /// </summary>
        public string MtrlIdFrom { get; set; }

        /// <summary>
        /// 替代至
        /// </summary>
        public string MtrlIdTo { get; set; }

        /// <summary>
        /// BOM创建日期从
        /// </summary>
        public DateTime BeginCreateDate { get; set; }

        /// <summary>
        /// BOM创建日期至
        /// </summary>
        public DateTime EndCreateDate { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public List<long> CreatorIds { get; set; }

        /// <summary>
        /// 审核人
        /// </summary>
        public List<long> ApproverIds { get; set; }

        /// <summary>
        /// 是否创建新版本
        /// </summary>
        public bool IsUpdateVersion { get; set; }

        /// <summary>
        /// 记录替换前的bom替代组Ids
        /// </summary>
        public Dictionary<string, List<long>> RepalceBomEntryIds { get; set; }

        /// <summary>
        /// bomEntryID
        /// </summary>
        public List<long> bomEntryIds { get; set; }

        /// <summary>
        /// 单据状态
        /// </summary>
        public string NewBomStatus { get; set; }


    }
}
