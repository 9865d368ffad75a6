using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.Core.MFG.ENG.BomExpand
{
    /// <summary>
    /// Bom展开参数上下文对象
    /// </summary>
    [System.Serializable()]
    public class BomExpandContext
    {
        #region Public
        /// <summary>
        /// 构造方法
        /// </summary>
        public BomExpandContext()
        {
            // Weight 1 makes an unset weight neutral when multiplied into child supply quantities.
            TotalSupplyWeight = 1; // 默认供应权重
            // The default scrap rate type applies unless a caller ties it to a specific
            // organization.
            ScrapRateType = Enums.Enu_ScrapRateType.kdDefault;
        }
        #endregion

        #region Public 成员属性

        /// <summary>
        /// 要展开的BOM子项数据
        /// </summary>
        public DynamicObject BomEntryDataEntity { get; set; }

        /// <summary>
        /// BOM多级展开后得到的每个BOM子项展开信息数据，包含层级、损耗率、供应权重等信息，用于供应优先级的处理
        /// </summary>
        public DynamicObject BomViewItem { get; set; }

        /// <summary>
        /// 参考数据来源对象动态对象
        /// </summary>
        public DynamicObject ParentDataEntity { get; set; }

        /// <summary>
        /// 输出BOM展开结果数据对象
        /// </summary>
        public DynamicObject ExpandResultDataEntity { get; set; }

        /// <summary>
        /// 计划的供应来源规则，用于判断该子项是否需要展开、过滤条件/起始日期/库位/供应权重/供应顺序
        /// </summary>
        public DynamicObject SupplySourceRule { get; set; }

        /// <summary>
        /// 被展开物料的供应权重
        /// </summary>
        public decimal TotalSupplyWeight { get; set; }

        /// <summary>
        /// 损耗计算方式
        /// 非BOM配置的损耗计算参数，仅供与特定组织产生了关联才设置（如计算采购物料使用采购组织损耗率）
        /// </summary>
        public Enums.Enu_ScrapRateType ScrapRateType { get; set; }

        #endregion
    }

    /// <summary>
    /// BOM子项展开维度(分层归并时区别BOM子项记录的维度)
    /// </summary>
    public struct BomChildRowDim
    {
        /// <summary>
        /// 子项物料ID
        /// </summary>
        public long MaterialId;

        /// <summary>
        /// 子项辅助属性ID
        /// </summary>
        public long AuxPropId;

        /// <summary>
        /// BOM子项展开维度构造方法
        /// </summary>
        /// <param name="materialId"></param>
        /// <param name="auxPropId"></param>
        public BomChildRowDim(long materialId, long auxPropId)
        {
            // As a struct it compares by value on both fields, so two rows with the same material
            // and aux property merge into one key, e.g. (100, 0) equals (100, 0).
            this.MaterialId = materialId;
            this.AuxPropId = auxPropId;
        }
    }
}
