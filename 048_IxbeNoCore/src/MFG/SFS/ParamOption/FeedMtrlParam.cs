/*
 * Carries the inputs for one material-issue request against a production BOM entry: the entry's
 * data object and id, material, workshop, quantity, reason, issue type, stock location and lot,
 * optional source-business-line document references, and serial numbers. IsThrow is the only
 * member with a non-default starting value. All other properties keep their type defaults until a
 * caller sets them.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
namespace IxbeNo.Core.MFG.SFS.ParamOption
{
    /// <summary>
    /// 发料参数
    /// </summary>
    public class FeedMtrlParam
    {
        /// <summary>
        /// PpbomInfo and PpbomEntryId are separate properties, and nothing in this class keeps them
        /// in step.
        /// </summary>
        public DynamicObject PpbomInfo { get; set; }
        public long PpbomEntryId { get; set; }
        public long MaterialId { get; set; }
        public long WorkShopId { get; set; }
        /// <summary>
        /// Nothing in this class checks the sign or range of Qty.
        /// </summary>
        public decimal Qty { get; set; }
        public string FeedReason { get; set; }
        /// <summary>
        /// 领料类型：正常领料，红冲领料
        /// </summary>
        public string IssueType { get; set; }
        public bool IsManual {get;set; }
        public long StockId { get; set; }
        public long StockLocId { get; set; }
        public long LotId { get; set; }
        public string LotText { get; set; }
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
        /// 是否需要校验实际投料量
        /// </summary>
        public bool IsValidAcutalQty {get;set;}

        /// <summary>
        /// 序列号信息
        /// </summary>
        public List<SerialNumberVO> lSN { get; set; }
        /// <summary>
        /// 出现异常时抛出，默认抛出
        /// </summary>
        
        private bool _isThrow=true;
        /// <summary>
        /// Backed by a private field that starts at true, so a caller who never sets this property
        /// gets true.
        /// </summary>
        public bool IsThrow 
        {
            get { return _isThrow; }
            set { _isThrow = value;}
        }
    }
}
