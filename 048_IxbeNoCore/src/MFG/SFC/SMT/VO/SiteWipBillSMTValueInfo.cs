/*
 * Pure data carriers for on-site work-in-process warehouse items, with no behavior of their own.
 * SiteWIPBillValueInfo holds where material sits: line, equipment, process, work order and row. It
 * also holds the picked, in-process and consumed quantities, each in two forms: the plain Qty
 * fields and Base-prefixed ones beside BaseUnitID. SiteWipBillSMTValueInfo extends it for
 * surface-mount lines with feeder, track and mounter position, offline counts, the SMT material
 * list entry it came from, and numerator and denominator pairs for unit conversion. Nothing here
 * derives or checks one quantity from another, so whoever fills these objects must keep each pair
 * consistent.
 */
using System;

namespace IxbeNo.Core.MFG.SFC.SMT.VO
{
    /// <summary>
    /// 现场在制仓辅助信息项
    /// </summary>
    public class SiteWIPBillValueInfo
    {
        /// <summary>
        /// 产线
        /// </summary>
        public long PrdLineId { get; set; }

        /// <summary>
        /// 设备
        /// </summary>
        public long EquipmentId { get; set; }

        /// <summary>
        /// 工序
        /// </summary>
        public long ProcessId { get; set; }

        /// <summary>
        /// 工序号
        /// </summary>
        public string SeqNumber { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        public string MOBillNo { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public int MOSeq { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public long MtrlLot { get; set; }
        /// <summary>
        /// Text form of the lot, carried beside the numeric MtrlLot. The two are independent
        /// properties, so code that sets or changes one must set the other too, or readers of each
        /// will see different lots.
        /// </summary>
        public string MtrlLot_Text { get; set; }

        /// <summary>
        /// 基本单位
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 领取数量
        /// </summary>
        public decimal PickQty { get; set; }

        /// <summary>
        /// 在制数量
        /// </summary>
        public decimal WIPQty { get; set; }

        /// <summary>
        /// 消耗数量
        /// </summary>
        public decimal ConsumeQty { get; set; }

        /// <summary>
        /// 领料人
        /// </summary>
        public long PickerId { get; set; }

        /// <summary>
        /// 领料时间
        /// </summary>
        public DateTime Picktime { get; set; }

        /// <summary>
        /// 状态标记
        /// </summary>
        public string WIPStatus { get; set; }

        /// <summary>
        /// 基本数量单位
        /// </summary>
        public long BaseUnitID { get; set; }

        /// <summary>
        /// 过账领料数量
        /// </summary>
        public decimal BasePickQty { get; set; }

        /// <summary>
        /// 过账在制数量
        /// </summary>
        public decimal BaseWIPQty { get; set; }

        /// <summary>
        /// 过账消耗数量
        /// </summary>
        public decimal BaseConsumeQty { get; set; }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// 生产订单关联ID
        /// </summary>
        public long MOEntryId { get; set; }

        /// <summary>
        /// 工序计划ID
        /// </summary>
        public long OPSeqId { get; set; }

        /// <summary>
        /// 仓库id
        /// </summary>
        public string CacheId { set; get; }

        /// <summary>
        /// 工序号
        /// </summary>
        public string OperNo { get; set; }
    }

    /// <summary>
    /// SMT表体现场在制仓信息VO
    /// </summary>
    public class SiteWipBillSMTValueInfo : SiteWIPBillValueInfo
    {
        /// <summary>
        /// 飞达编码
        /// </summary>
        public long FeederId { get; set; }

        /// <summary>
        /// 轨道号
        /// </summary>
        public string Track { get; set; }

        /// <summary>
        /// 贴片机位置
        /// </summary>
        public string ChipMounterLocation { get; set; }

        /// <summary>
        /// 下机数量
        /// </summary>
        public decimal OfflineCountQty { get; set; }

        /// <summary>
        /// 基本单位下机数
        /// </summary>
        public decimal BaseOfflineCountQty { get; set; }

        /// <summary>
        /// 是否退料到飞达
        /// </summary>
        public bool IsNeedReturnFeed { get; set; }
        
        /// <summary>
        /// SMT用料表分录内码
        /// </summary>
        public long PPBOMEntryId { get; set; }

        /// <summary>
        /// SMT用料表来源ID
        /// </summary>
        public long PPBOMSMTDetailId { get; set; }

        /// <summary>
        /// 领料子单 单位换算分子
        /// </summary>
        public decimal Numerator { get; set; }


        /// <summary>
        /// 基本代领数量换算分子
        /// </summary>
        public decimal BaseNumerator { get; set; }

        /// <summary>
        /// 领料子单 单位换算分母
        /// </summary>
        public decimal Denominator { get; set; }

        /// <summary>
        /// 基本代领数量换算分母
        /// </summary>
        public decimal BaseDenominator { get; set; }

        /// <summary>
        /// 发料类型
        /// </summary>
        public string IssueType { get; set; }

        /// <summary>
        /// 拉动批次
        /// </summary>
        public string LoadLot { get; set; }
    }
}
