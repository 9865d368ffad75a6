/*
 * Defines parameter objects for period-end adjustments that transfer material out of one order and
 * into another. BatchSUBBuildBillParam describes one group by org, stock location, dates and
 * adjust type. BuildSubMonEndOption collects those groups with the transfer-in order entries, BOM
 * entries, conversion rule, target form and selected rows. SUBMonTransferOption holds one line's
 * material, lot, quantity, ownership, and source and transfer document references.
 * SUBPickPPBOMOption pairs the transfer-out and transfer-in orders with their BOM entry lists and
 * id-keyed maps.
 */
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.SUB.MonEndTransfer
{
    /// <summary>
    /// 批量转出入参-期末调整
    /// </summary>
    public class BatchSUBBuildBillParam
    {
        /// <summary>
        /// 组织
        /// </summary>
        public long prdOrgId { get; set; }
        /// <summary>
        /// 仓库
        /// </summary>
        public long stockId { get; set; }
        /// <summary>
        /// 库位
        /// </summary>
        public long stockLocId { get; set; }
        /// <summary>
        /// 转出日期
        /// </summary>
        public DateTime transOutDate { get; set; }
        /// <summary>
        ///  转入日期
        /// </summary>
        public DateTime transInDate { get; set; }
  
        /// <summary>
        /// 调整类型
        /// </summary>
        public string adjustType { get; set; }
    }
    /// <summary>
    /// 期末调整参数
    /// </summary>
    public class BuildSubMonEndOption
    {
        /// <summary>
        /// 调整单组别
        /// </summary>
        public List<BatchSUBBuildBillParam> batchSUBBuildBillParam { get; set; }
        /// <summary>
        /// 转入日期
        /// </summary>
        public DateTime transInDate { get; set; }
        /// <summary>
        /// 转出日期
        /// </summary>
        public DateTime transOutDate { get; set; }
        /// <summary>
        /// 转入方工单子集
        /// </summary>
        public List<DynamicObject> moEntryLst { get; set; }
        /// <summary>
        /// 投料结果集
        /// </summary>
        public List<DynamicObject> ppbomEntryLst { get; set; }
        /// <summary>
        /// 转换规则
        /// </summary>
        public string ConvertRuleKey { get; set; }
        /// <summary>
        /// 目标单据标识
        /// </summary>
        public string targetFormId { get; set; }
        /// <summary>
        /// 选中项
        /// </summary>
        public List<ListSelectedRow> BizSelectRows { get; set; }
        /// <summary>
        /// Nothing in this class creates this option, so it stays null until a caller sets it.
        /// </summary>
        public OperateOption Option { get; set; }
    }

    /// <summary>
    /// 期末调整参数
    /// </summary>
    public class SUBMonTransferOption
    {
        /// <summary>
        /// lotIdText sits next to the numeric lotId and is typed as object, so callers convert it
        /// before use.
        /// </summary>
        public long lotId { get; set; }
        public object lotIdText { get; set; }
        public long ppBomEntryId { get; set; }

        public long ppBomId { get; set; }
        public string retBillNo { get; set; }
        public long retId { get; set; }
        public decimal baseQty { get; set; }
        public long stockId { get; set; }
        public long stockLocId { get; set; }
        /// <summary>
        /// Typed as long here, while FeedMtrlParam and ReturnMtrlParam hold SrcBizBillType as a
        /// string, so values need conversion to pass between them.
        /// </summary>
        public long srcBizBillType { get; set; }
        public string srcBizBillNo { get; set; }
        public long srcBizInterId { get; set; }
        public long srcBizEntryId { get; set; }
        public long srcBizEntrySeq { get; set; }
        public string billName { get; set; }
        public long materilId { get; set; }
        public long baseUnitId { get; set; }
        public long unitId { get; set; }
        public long bomId { get; set; }
        public long auxpropId { get; set; }
        public string mtono { get; set; }
        public string ownerTypeId { get; set; }
        public long ownerId { get; set; }
        public string keeperTypeId { get; set; }
        public long keeperId { get; set; }
        /// <summary>
        /// These per-line dates are separate from the dates on BuildSubMonEndOption and
        /// BatchSUBBuildBillParam, and nothing here copies one to the other. Unset values stay at
        /// DateTime.MinValue.
        /// </summary>
        public DateTime transInDate { get; set; }
        public DateTime transOutDate { get; set; }
        public DateTime produceDate { get; set; }
        public DateTime expiryDate { get; set; }
        public long stockStatusId { get; set; }
        public string mtrlType { get; set; }
        /// <summary>
        /// The trans fields form a second document reference next to the srcBiz fields, and the two
        /// are held independently.
        /// </summary>
        public string transFormId { get; set; }
        public string transBillNo { get; set; }
        public long transRetId { get; set; }
        public long transRetEntryId { get; set; }
        public long transRetEntrySeq { get; set; }
        
    }

    /// <summary>
    /// 转出转入工单的用料清单
    /// </summary>
    public class SUBPickPPBOMOption
    {
        /// <summary>
        /// Both the out and the in order are referenced by header id and entry id.
        /// </summary>
        public long transOutMoId { get; set; }
        public long transOutMoEntryId { get; set; }
        public long transInMoId { get; set; }
        public long transInMoEntryId { get; set; }
        public List<DynamicObject> transOutPPBOM { get; set; }
        public List<DynamicObject> transInPPBOM { get; set; }
        public List<DynamicObject> transOutAddNoPPBOM { get; set; }
        /// <summary>
        /// Keyed by long id, so each id maps to at most one DynamicObject.
        /// </summary>
        public Dictionary<long, DynamicObject> transOutFeelPPBOM { get; set; }
        public Dictionary<long, DynamicObject> transOutPickPPBOM { get; set; }
    }
}
