using System;

namespace IxbeNo.FIN.AR.App.Core.CostDiff
{
    /// <summary>
    /// One row of cost detail or of a summed group; the id fields stay 0 until they are bound.
    /// </summary>
    public class AdjustData
    {
        /// <summary>
        /// 业务表单ID--FormId
        /// </summary>
        public string FOUTFORMID { get; set; }
        /// <summary>
        /// 单据ID--出库单
        /// </summary>
        public Int64 FBILLIDSRC { get; set; }
        /// <summary>
        /// 单据行号--出库单
        /// </summary>
        public Int64 FROWNOSRC { get; set; }
        /// <summary>
        /// 出库核算账簿--action
        /// </summary>
        public Int64 FACCTSYS { get; set; }
        /// <summary>
        /// 核算体系--action
        /// </summary>
        public Int64 FACCTPOLICY { get; set; }
        /// <summary>
        /// 财务核算组织--action
        /// </summary>
        public Int64 FFINORGID { get; set; }
        /// <summary>
        /// 核算类型--action
        /// </summary>
        public string FSETACCOUNTTYPE { get; set; }
        /// <summary>
        /// 被核销--核算明细单据标识
        /// </summary>
        public string FBYVERIFY { get; set; }
        /// <summary>
        /// 红蓝字--核算明细单据标识
        /// </summary>
        public string FREDBLUE { get; set; }
        /// <summary>
        /// 成本差异率--当前明细核算数量
        /// </summary>
        public decimal FBASEQTY { get; set; }
        /// <summary>
        /// 成本差异率--当前明细核算金额
        /// </summary>
        public decimal FCOSTAMT { get; set; }
        /// <summary>
        ///差异金额
        /// </summary>
        public decimal FDIFFAMT{ get; set; }
        /// <summary>
        /// 成本差异率--当前明细核算PK
        /// </summary>
        public Int64 FID { get; set; }
        /// <summary>
        ///单据体ID(直接在业务表内取值)--销售收票单据体ID 应收明细
        /// </summary>
        public Int64 FENTRYID { get; set; }
        /// <summary>
        /// 源单金额
        /// </summary>
        public decimal FSRCCOSTAMT { get; set; }
        /// <summary>
        ///核算明细单ID
        /// </summary>
        public Int64 FDENTRYID { get; set; }
        /// <summary>
        /// 红冲关联单据ID
        /// </summary>
        public Int64 FREDHOOKZF { get; set; }
    }
}
