using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.ENG.BomExpand.PlugIn;
using Kingdee.BOS.Orm;

namespace IxbeNo.Core.MFG.ENG.ParamOption
{
    /// <summary>
    /// BOM展开参数 (base of the options of the database and the in-memory expansion)
    /// </summary>
    [Serializable]
    public class BomExpandOption
    {
        public BomExpandOption()
        {
            this.Option = OperateOption.Create();
        }

        /// <summary>Id of one expansion, keeping concurrent expansions' results apart.</summary>
        public string BomExpandId { get; set; }

        /// <summary>Options handed to the expansion (e.g. "requireDataPermission").</summary>
        public OperateOption Option { get; set; }

        /// <summary>Deepest level expanded; 0 = no limit.</summary>
        public int ExpandLevelTo { get; set; }

        /// <summary>Expand the lower levels of virtual materials / delete the virtual rows.</summary>
        public bool ExpandVirtualMaterial { get; set; }

        public bool DeleteVirtualMaterial { get; set; }

        /// <summary>Expand skipped rows / delete them.</summary>
        public bool ExpandSkipRow { get; set; }

        public bool DeleteSkipRow { get; set; }

        /// <summary>Consider material substitution.</summary>
        public bool CsdSubstitution { get; set; }

        /// <summary>Scale quantities by the parent's / the child's yield rate.</summary>
        public bool ParentCsdYieldRate { get; set; }

        public bool ChildCsdYieldRate { get; set; }

        /// <summary>Show the outsourcing relation.</summary>
        public bool IsShowOutSource { get; set; }

        /// <summary>Convert quantities into base-unit quantities.</summary>
        public bool IsConvertUnitQty { get; set; }

        /// <summary>Expand the supply managers.</summary>
        public bool IsExpandSupplyManager { get; set; }

        /// <summary>How the expanded quantities are calculated.</summary>
        public IxbeNo.Core.MFG.EnumConst.Enums.Enu_BomExpandCalType BomExpandCalType { get; set; }
    }

    /// <summary>
    /// 基于内存数据源的Bom展开参数
    /// </summary>
    [Serializable]
    public class MemBomExpandOption : BomExpandOption
    {
        /// <summary>The expansion mode (057 LowestBomCode: SmallLargeQty).</summary>
        public IxbeNo.Core.MFG.EnumConst.Enums.BomExpand.Enu_BomExpandMode Mode { get; set; }

        /// <summary>The system date of the run.</summary>
        public DateTime SysDate { get; set; }

        /// <summary>The date the BOM rows must be valid on.</summary>
        public DateTime? ValidDate { get; set; }

        /// <summary>Whether the materials' planning strategy is considered.</summary>
        public bool CsdMtrlPlanStrategy { get; set; }

        /// <summary>Whether expired child materials are removed.</summary>
        public bool DeleteExpireMaterial { get; set; }

        /// <summary>Whether forbidden BOMs are expanded.</summary>
        public bool IsExpandForbidden { get; set; }

        public bool IsExpandSubMtrl { get; set; } // 080 SrcOrderScheduleQuery

        // 079 (MRP data policies: GetRelativeMaterialDataPolicy.cs:89, CloseVirtualDemandForAtoPolicy.cs:85-88,
        // CreateDelayDemandByVirtualMtrl.cs:715-728) hand the run's caches and switches to the in-memory expansion.
        public bool AutoDelNonMpsMtrl { get; set; }

        public bool IsKeepNumeratorUnchange { get; set; }

        public bool IsStandReplaceGroup { get; set; }

        /// <summary>Workshop of an issuing organisation's material, by "org_material" key.</summary>
        public Dictionary<string, long> IssueOrgMtrlWorkShopMaps { get; set; }

        /// <summary>BOM data rows of the run, by BOM id.</summary>
        public Dictionary<long, DynamicObject> BomBillDataViewCacheGroups { get; set; }

        public IEnumerable<AbstractBomExpandMegaldeRoPlugIn> BomExpandPlugIns { get; private set; }

        public void SetBomExpandPlugIn(IEnumerable<AbstractBomExpandMegaldeRoPlugIn> plugIns)
        {
            this.BomExpandPlugIns = plugIns;
        }
    }

    /// <summary>
    /// The in-memory expansion option of the product-simulation (PSV) expansion.
    /// </summary>
    [Serializable]
    public class MemBomExpandOption_ForPSV : MemBomExpandOption
    {
    }
}
