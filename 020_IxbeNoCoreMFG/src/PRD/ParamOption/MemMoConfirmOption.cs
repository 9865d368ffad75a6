namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Orm.DataEntity;
    using IxbeNo.Core.MFG.ENG.ParamOption;
    using static IxbeNo.Core.MFG.EnumConst.Enums;
    using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomView;

    /// <summary>
    /// The constructor fixes a plan-confirm call with no virtual-part expansion and no virtual
    /// sync. Reverse confirmation or expansion must be switched on afterwards through the setters.
    /// PPBomMetadata can only be set here.
    /// </summary>
    [Serializable]
    public class MemMoConfirmOption : MemBomExpandOption
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="ppbomMetadata">配置组装件生产用料表元数据</param>
        public MemMoConfirmOption(FormMetadata ppbomMetadata)
        {
            this.PPBomMetadata = ppbomMetadata;
            this.IsPlanConfirm = true;
            this.IsPpBomExpand = false;
            this.IsVirtualSync = false;
        }

        /// <summary>
        /// 是否计划确认调
        /// </summary>
        public bool IsPlanConfirm { get; set; }

        /// <summary>
        /// 是否反确认调用
        /// </summary>
        public bool IsRet { get; set; }

        /// <summary>
        /// 来源单据（反确认会用到）
        /// </summary>
        public List<DynamicObject> SourceData { get; set; }

        /// <summary>
        /// 来源单单据,重新获取的数据
        /// </summary>
        public List<DynamicObject> SourceData2 { get; set; }

        /// <summary>
        /// 展开的数据
        /// </summary>
        public DynamicObject BomExpandData { get; set; }

        /// <summary>
        /// Bom返回结果字段 与PPBom字段对应关系
        /// </summary>
        public DynamicObject BomResultToPPBOMEntryFieldsMap { get; set; }

        /// <summary>
        /// 生产用料表元数据
        /// </summary>
        public FormMetadata PPBomMetadata { get; private set; }

        /// <summary>
        /// 废品率计算方式
        /// </summary>
        public Enu_ScrapRateType ScrapRateTypeMo { get; set; }

        /// <summary>
        /// 缓存BOM RESULT明细
        /// </summary>
        public Dictionary<long, IGrouping<long, TreeEntity>> CatchBomEntityListGroups { get; set; }

        /// <summary>
        /// 缓存BOM RESULT对应明细物料实体
        /// </summary>
        public Dictionary<long, IGrouping<long, DynamicObject>> CatchMaterialListGroups { get; set; }

        /// <summary>
        /// 允许共享与物料相关联的库存组织
        /// </summary>
        public long[] CacheStockOrgIds { get; set; }

        /// <summary>
        /// 适用组织（包含允许共享与物料相关联的库存组织）提前期字典
        /// </summary>
        public Dictionary<string, int> CacheLendTimeOrgIds { get; set; }

        /// <summary>
        /// 是否需要展开虚拟件
        /// </summary>
        public bool IsPpBomExpand { get; set; }

        /// <summary>
        /// 展开类型
        /// </summary>
        public int PpBomExpandType { get; set; }

        /// <summary>
        /// 是不是虚拟件展开后的同步操作
        /// </summary>
        public bool IsVirtualSync { get; set; }
    }
}
