/*
 * One split of a reserve supply: the source demand it comes from, the demand and supply it links,
 * the base-unit quantity split off, the reserve entry being split, and the new reserve-link data.
 */
namespace IxbeNo.Core.MFG.PLN.Reserved
{
    using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Orm.DataEntity;
    using System;

    /// <summary>
    /// 预留供应拆分行
    /// </summary>
    [Serializable]
    public class SupplySplitRow
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SupplySplitRow()
        {
            // The three bill identities start non-null; ReserveEntryId and TargetReserveLinkData
            // start null and BaseSplitQty starts at zero.
            this.SourceDemandInfo = new OriBillInfo();
            this.RelationDemandInfo = new OriBillInfo();
            this.RelationSupplyInfo = new OriBillInfo();
        }

        /// <summary>
        /// 源需求
        /// </summary>
        public OriBillInfo SourceDemandInfo { get; set; }

        /// <summary>
        /// 对应的需求
        /// </summary>
        public OriBillInfo RelationDemandInfo { get; set; }

        /// <summary>
        /// 对应的供应
        /// </summary>
        public OriBillInfo RelationSupplyInfo { get; set; }

        /// <summary>
        /// 拆分数量
        /// </summary>
        public decimal BaseSplitQty { get; set; }

        /// <summary>
        /// 对应的预留关系ID(针对待拆分预留)
        /// </summary>
        public string ReserveEntryId { get; set; }

        /// <summary>
        /// 对应的数据信息(增加的预留关系)
        /// </summary>
        public DynamicObject TargetReserveLinkData { get; set; }
    }
}
