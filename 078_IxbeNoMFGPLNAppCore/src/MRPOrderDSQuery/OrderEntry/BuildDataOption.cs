/*
 * Carries the inputs and working indexes for building one supply-demand tree: the calculation id,
 * the selected entries, lookup groups keyed by text or by reservation id, and the output list
 * OdEntrys. BuildTreeAction reads the groups such as RlIdInfoGroups, DemSrcInfoGroups and
 * PreSrcInfoGroups, plus the id sets HsPoIds and HsROIds. Of this object, the tree builders write
 * only OdEntrys, so the other members must be filled before a build runs.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.MRPOrderDSQuery.OrderEntry
{
    [System.Serializable]
    public class BuildDataOption
    {
        /// <summary>
        /// The selection list is kept by reference, not copied, and every list and dictionary
        /// starts empty, so lookups with TryGetValue need no null checks.
        /// </summary>
        public BuildDataOption(string computeId, List<DynamicObject> selEntrys)
        {
            // SelEntry, HsPoIds and HsROIds are not set here, but BuildTreeAction reads SelEntry
            // and both id sets, so a caller must assign them before building.
            this.ComputeId = computeId;
            this.SelEntrys = selEntrys;
            this.RlInfos = new List<DynamicObject>();
            this.RleInfos = new List<DynamicObject>();
            this.OdEntrys = new List<DynamicObject>();
            this.DemInfoGroups = new Dictionary<string, List<DynamicObject>>();
            this.DemSrcInfoGroups = new Dictionary<string, List<DynamicObject>>();
            this.PreSrcInfoGroups = new Dictionary<string, List<DynamicObject>>();
            this.SupInfoGroups = new Dictionary<string, List<DynamicObject>>();
            this.RlIdInfoGroups = new Dictionary<long, List<DynamicObject>>();
            this.RelaInfoDemandGroups = new Dictionary<string, DynamicObject>();
        }

        /// <summary>需求追踪-供需体计算Id</summary>
        public string ComputeId { get; set; }

        /// <summary>单条分录</summary>
        public DynamicObject SelEntry { get; set; }

        /// <summary>选中的分录数据集</summary>
        public List<DynamicObject> SelEntrys { get; set; }

        /// <summary>保留器信息</summary>
        public List<DynamicObject> RlInfos { get; set; }

        /// <summary>保留器分组信息</summary>
        public List<DynamicObject> RleInfos { get; set; }

        /// <summary>供需明细数据集</summary>
        public List<DynamicObject> OdEntrys { get; set; }

        /// <summary>需求-保留器 分组 信息</summary>
        public Dictionary<string, List<DynamicObject>> DemInfoGroups { get; set; }

        /// <summary>需求源-保留器 分组 信息</summary>
        public Dictionary<string, List<DynamicObject>> DemSrcInfoGroups { get; set; }

        /// <summary>预计需求源-保留器 分组 信息</summary>
        public Dictionary<string, List<DynamicObject>> PreSrcInfoGroups { get; set; }

        /// <summary>供应-保留器 分组 数据集</summary>
        public Dictionary<string, List<DynamicObject>> SupInfoGroups { get; set; }

        /// <summary>保留器Id 分组 数据集</summary>
        public Dictionary<long, List<DynamicObject>> RlIdInfoGroups { get; set; }

        /// <summary>关系数据 可满足结果 分组数据集</summary>
        public Dictionary<string, DynamicObject> RelaInfoDemandGroups { get; set; }

        /// <summary>计划订单Ids</summary>
        public HashSet<long> HsPoIds { get; set; }

        /// <summary>需求订单Ids</summary>
        public HashSet<long> HsROIds { get; set; }
    }
}
