using System;

namespace IxbeNo.Core.MFG.SFC.SMT.VO
{
    /// <summary>
    /// Values for one SMT load or unload detail row; the New* and Old* pairs describe the state
    /// after and before the change.
    /// </summary>
    public class LoadUnloadDetailValueInfo
    {
        /// <summary>
        /// 缓存表的Guid或ID
        /// </summary>
        public string CacheId { get; set; }

        /// <summary>
        /// 是否生成新流程
        /// </summary>
        public bool IsCreateNewFlow { get; set; }

        /// <summary>
        /// 是否更新老站点的工单流程[下线站点为合件时]
        /// </summary>
        public bool IsUpdateOldSiteWipOffStatus { get; set; }

        /// <summary>
        /// 更新老站点的工单流程依据---FA-允许同批次同站点的FA和PCBA同时下线
        /// </summary>
        public bool IsInsertOffFlowByOldSiteWip { get; set; }

        /// <summary>
        /// 是否是产品下线
        /// </summary>
        public bool IsPrdUnLoad { get; set; }

        /// <summary>
        /// 单据号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 设备ID
        /// </summary>
        public long EquipmentId { get; set; }

        /// <summary>
        /// 产线ID
        /// </summary>
        public long ProductLineId { get; set; }

        /// <summary>
        /// 财务组织
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 工序ID
        /// </summary>
        public long ProcessId { get; set; }

        /// <summary>
        /// 操作员ID
        /// </summary>
        public long OperatorId { get; set; }

        /// <summary>
        /// 作业时间
        /// </summary>
        public DateTime OperateTime { get; set; }

        /// <summary>
        /// 基本单位数量
        /// </summary>
        public decimal BaseQty { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 基本单位ID
        /// </summary>
        public long BaseUnitId { get; set; }

        /// <summary>
        /// 单位ID
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 旧工单编号
        /// </summary>
        public string OldMOBillNo { get; set; }

        /// <summary>
        /// 旧工单明细单号
        /// </summary>
        public int OldMOEntrySeq { get; set; }

        /// <summary>
        /// 旧工单明细内码
        /// </summary>
        public long OldMOEntryId { get; set; }

        /// <summary>
        /// 工单编号
        /// </summary>
        public string MOBillNo { get; set; }

        /// <summary>
        /// 工单明细单号
        /// </summary>
        public int MOEntrySeq { get; set; }

        /// <summary>
        /// 工单明细内码
        /// </summary>
        public long MOEntryId { get; set; }

        /// <summary>
        /// 贴片机位置
        /// </summary>
        public string ChipMounterLocation { get; set; }

        /// <summary>
        /// 旧流通卡条码
        /// </summary>
        public string OldTrack { get; set; }

        /// <summary>
        /// 流通卡条码
        /// </summary>
        public string NewTrack { get; set; }

        /// <summary>
        /// 上下料类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 新物料ID
        /// </summary>
        public long NewMaterialId { get; set; }

        /// <summary>
        /// 原物料ID
        /// </summary>
        public long OldMaterialId { get; set; }

        /// <summary>
        /// 新料站ID
        /// </summary>
        public long NewFeederId { get; set; }

        /// <summary>
        /// 旧料站ID
        /// </summary>
        public long OldFeederId { get; set; }

        /// <summary>
        /// 新批次ID
        /// </summary>
        public long NewLot { get; set; }

        /// <summary>
        /// 批次文本
        /// </summary>
        public string NewLot_Text { get; set; }

        /// <summary>
        /// 原批次ID
        /// </summary>
        public long OldLot { get; set; }

        /// <summary>
        /// 原批次文本
        /// </summary>
        public string OldLot_Text { get; set; }

        /// <summary>
        /// 下线换料[线体内清空]记录下线时的原料站上物料数量，不使用OldWip【可会因为人工调整的问题而不一致】，使用页面勾选下线的数量[全量]
        /// </summary>
        public decimal OfflineCountQty { get; set; }

        /// <summary>
        /// 是否需要清零料站数量
        /// FAI升级大改同步，增加下料参数IsNeedReturnFeed值
        /// </summary>
        public bool IsNeedReturnFeed { get; set; }

        /// <summary>
        /// 料站剩余数量
        /// </summary>
        public decimal OldWipQty { get; set; }

        /// <summary>
        /// 换料至新料站BOM明细内码
        /// </summary>
        public long NewPPBOMSMTDetailId { get; set; }

        /// <summary>
        /// 分子对应BOM分录主键 --取入站时料站上的新物料分子数量
        /// </summary>
        public long NewPPBOMEntryId { get; set; }

        /// <summary>
        /// 下线站点上物料分子--取入站时料站上的新物料数量
        /// </summary>
        public decimal NewNumerator { get; set; }

        /// <summary>
        /// 下线料站上的分母--取入站时料站上的新物料数量
        /// </summary>
        public decimal NewDenominator { get; set; }

        /// <summary>
        /// 下线站点上物料基本单位分子--取入站时料站上的新物料数量
        /// </summary>
        public decimal NewBaseNumerator { get; set; }

        /// <summary>
        /// 下线料站基本单位分母--取入站时料站上的新物料数量
        /// </summary>
        public decimal NewBaseDenominator { get; set; }

    }
}
