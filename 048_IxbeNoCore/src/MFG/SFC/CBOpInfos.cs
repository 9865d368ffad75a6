using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;


namespace IxbeNo.Core.MFG.SFC
{
    /// <summary>
    /// 操作选项类
    /// </summary>
    public class CBOpInfos
    {
        /// <summary>
        /// 操作类型
        /// WORKORDER=生产任务;FINISHREPORT=完工报告单;OPERATIONREPORT=工序报告单;PRODUCEINSTOCK=产品入库单;
        /// MATERIALREQUISITION=领料单;GETTRACK=工序汇报获取任务;MATERIALPDA=生产领料;PACKAGING=生产装箱;ACTIVEREPORT=主动汇报生产任务状态;
        /// PUSHTOBILLFORMID=汇报类型;PRODUCEPACKGROUP=生产装箱组合
        /// </summary>
        public string FFormId {get;set;}

        /// <summary>
        /// 操作单据体内码
        /// </summary>
        public long FEntryid {get;set;}

        /// <summary>
        /// 操作单据头内码
        /// </summary>
        public long Fid {get;set;}

        /// <summary>
        /// 生产订单内码
        /// </summary>
        public long FMoId { get; set; }

        /// <summary>
        /// 生产订单分录内码
        /// </summary>
        public long FMoEntryId { get; set; }

        /// <summary>
        /// 基本单位数量
        /// </summary>
        public decimal FQty { get; set; }

        /// <summary>
        /// 工序号
        /// </summary>
        public string FSeqNumber { get; set; }

        /// <summary>
        /// 工步号
        /// </summary>
        public int FOperNumber { get; set; }

        /// <summary>
        /// 工序内码
        /// </summary>
        public int FPassNumber { get; set; }

        /// <summary>
        /// 工作中心
        /// </summary>
        public long FWorkCenterId { get; set; }

        /// <summary>
        /// 工作中心编码
        /// </summary>
        public string FOpNumber { get; set; }

        /// <summary>
        /// 是否分批生产
        /// </summary>
        public bool FIsSplit { get; set; }
    }
}
