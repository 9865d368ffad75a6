/*
 * Carries the inputs for a material-return request against one BOM entry: the entry object and id,
 * production org, material and lot objects, quantity, reject flag, stock location, returner,
 * optional source-business-line references and serial numbers.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.SFS.ParamOption
{
    /// <summary>
    /// 退料参数
    /// </summary>
    public class ReturnMtrlParam
    {
        public DynamicObject PpbomInfo { get; set; }
        public long PpBomEntryId { get; set; }
        public long PpbomPrdOrgId { get; set; }
        public DynamicObject Material { get; set; }
        /// <summary>
        /// IsLot is independent of Lot, and the class does not tie them together, so a Lot object
        /// can be set while IsLot is false.
        /// </summary>
        public bool IsLot { get; set; }
        public DynamicObject Lot { get; set; }
        /// <summary>
        /// Decimal quantity; nothing in this class checks its sign or range.
        /// </summary>
        public decimal Qty { get; set; }
        public string CurrRejectFlag { get; set; }
        public bool IsManual { get; set; }
        public long StockId { get; set; }
        public long StockLocId { get; set; }
        public long ReturnerId { get; set; }
        public string LotNumber { get; set; }  // 批号(同时添加批号和批号ID时使用)
        /// <summary>
        /// 启用业务线依赖配置：来源单据类型
        /// </summary>
        public string SrcBizBillType { get; set; }
        /// <summary>
        /// 启用业务线依赖配置：来源单据编号
        /// </summary>
        public string SrcBizBillNo { get; set; }
        /// <summary>
        /// 启用业务线依赖配置：来源单据内码
        /// </summary>
        public long SrcBizInterId { get; set; }
        /// <summary>
        /// 启用业务线依赖配置：来源单据FEntryId
        /// </summary>
        public long SrcBizEntryId { get; set; }
        /// <summary>
        /// 启用业务线依赖配置：来源单据FSeq
        /// </summary>
        public long SrcBizEntrySeq { get; set; }
        /// <summary>
        /// 序列号信息
        /// </summary>
        public List<SerialNumberVO> lSN { get; set; }
    }
}
