using System;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 生产月结引出交易过滤器
    /// </summary>
    public class PRDMoMonTransferOption
    {
        /// <summary>
        /// 批号内码
        /// </summary>
        public long lotId { get; set; }
        /// <summary>
        /// 批号_TEXT
        /// </summary>
        public object lotIdText { get; set; }
        /// <summary>
        /// 联产品用料物料内码-即生产投料单分录内码
        /// </summary>
        public long ppBomEntryId { get; set; }
        /// <summary>
        /// 联副产用料表内码
        /// </summary>
        public long ppBomId { get; set; }
        /// <summary>
        /// 退料单编号
        /// </summary>
        public string retBillNo { get; set; }
        /// <summary>
        /// 联副产退料单单据内码
        /// </summary>
        public long retId { get; set; }
        /// <summary>
        /// 基本单位数量
        /// </summary>
        public decimal baseQty { get; set; }
        /// <summary>
        /// 仓库内码
        /// </summary>
        public long stockId { get; set; }
        /// <summary>
        /// 仓位内码
        /// </summary>
        public long stockLocId { get; set; }
        /// <summary>
        /// 来源单据类型
        /// </summary>
        public long srcBizBillType { get; set; }
        /// <summary>
        /// 来源单据编号(子单据)
        /// </summary>
        public string srcBizBillNo { get; set; }
        /// <summary>
        /// 来源单据Id
        /// </summary>
        public long srcBizInterId { get; set; }
        /// <summary>
        /// 来源单据明细Id
        /// </summary>
        public long srcBizEntryId { get; set; }
        /// <summary>
        /// 来源单据明细行号
        /// </summary>
        public long srcBizEntrySeq { get; set; }
        /// <summary>
        /// 单据名称
        /// </summary>
        public string billName { get; set; }
        /// <summary>
        /// 物料内码
        /// </summary>
        public long materilId { get; set; }
        /// <summary>
        /// 基本单位内码
        /// </summary>
        public long baseUnitId { get; set; }
        /// <summary>
        /// 单位内码
        /// </summary>
        public long unitId { get; set; }
        /// <summary>
        /// BomId
        /// </summary>
        public long bomId { get; set; }
        /// <summary>
        /// 辅助属性内码
        /// </summary>
        public long auxpropId { get; set; }
        /// <summary>
        /// 计划跟踪号
        /// </summary>
        public string mtono { get; set; }
        /// <summary>
        /// 货主类型内码
        /// </summary>
        public string ownerTypeId { get; set; }
        /// <summary>
        /// 货主内码
        /// </summary>
        public long ownerId { get; set; }
        /// <summary>
        /// 保管者类型内码
        /// </summary>
        public string keeperTypeId { get; set; }
        /// <summary>
        /// 保管者内码
        /// </summary>
        public long keeperId { get; set; }
        /// <summary>
        /// 转入日期
        /// </summary>
        public DateTime transInDate { get; set; }
        /// <summary>
        /// 实出日期
        /// </summary>
        public DateTime transOutDate { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime produceDate { get; set; }
        /// <summary>
        /// 到期日期
        /// </summary>
        public DateTime expiryDate { get; set; }
        /// <summary>
        /// 库存状态
        /// </summary>
        public long stockStatusId { get; set; }
        /// <summary>
        /// 物料类型
        /// </summary>
        public string mtrlType { get; set; }
        /// <summary>
        /// 转出来源单据表单ID
        /// </summary>
        public string transFormId { get; set; }
        /// <summary>
        /// 转出来源单据编号
        /// </summary>
        public string transBillNo { get; set; }
        /// <summary>
        /// 转出来源单据内码
        /// </summary>
        public long transRetId { get; set; }
        /// <summary>
        /// 转出来源单据分录内码
        /// </summary>
        public long transRetEntryId { get; set; }
        /// <summary>
        /// 转出来源单据分录行号
        /// </summary>
        public long transRetEntrySeq { get; set; }

    }
}
