/*
 * Holds the input for syncing child rows into BOMs: the target entity, the main and substitute
 * material row collections, substitution settings, and filters on BOM, parent material, material
 * range, creation dates, creators and approvers. It has no logic, and nothing here assigns a
 * value, so the collections start null and the dates start at DateTime.MinValue until a caller
 * fills them.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.SynBom
{
    /// <summary>
    /// 同步子项到BOM
    /// </summary>
    public class SynBOMOption
    {
        
        public Entity SynBOMEntity { set; get; }

        /// <summary>
        /// 主替代物料行集合
        /// </summary>
        public DynamicObjectCollection MainReplaceMaterialRows { set; get; }

        /// <summary>
        /// 替代物料行集合
        /// </summary>
        public DynamicObjectCollection ReplaceMaterialRows { set; get; }

        /// <summary>
        /// 替代计划
        /// </summary>
        public string ReplacePolicy { set; get; }

        /// <summary>
        /// 替代方式
        /// </summary>
        public string ReplaceType { set; get; }

        /// <summary>
        /// 替代方案Id
        /// </summary>
        public long SubstitutionId { set; get; }

        /// <summary>
        /// 生效方案Id
        /// </summary>
        public string ComputeId { set; get; }
        
        /// <summary>
        /// 使用组织
        /// </summary>
        public long UseOrgId { set; get; }

        /// <summary>
        /// 主物料Id
        /// </summary>
        public List<long> mainMaterialIds { set; get; }

        /// <summary>
        /// 主物料EntryId
        /// </summary>
        public List<long> mainEntryIds { set; get; }

        /// <summary>
        /// 替代组
        /// </summary>
        public List<long> ReplaceGroup { set; get; }

        public List<long> BomIds { set; get; }

        public List<long> ParentMtrlIds { set; get; }

        /// <summary>
        /// MtrlIdFrom and MtrlIdTo are strings, unlike the other material filters, which are lists
        /// of long ids.
        /// </summary>
        public string MtrlIdFrom { set; get; }

        public string MtrlIdTo { set; get; }

        public DateTime BeginCreateDate { set; get; }

        public DateTime EndCreateDate { set; get; }

        public List<long> CreatorIds { set; get; }

        public List<long> ApproverIds { set; get; }

        /// <summary>
        /// Property names are held as text, so they must match the entity's property names exactly.
        /// </summary>
        public List<string> ExtensionFieldPropNames { set; get; }

        /// <summary>
        /// Maps long ids to bool flags; it stays null unless a caller assigns a dictionary.
        /// </summary>
        public Dictionary<long, bool> DicsubCarryMainExtFieldValue { set; get; }

    }
}
