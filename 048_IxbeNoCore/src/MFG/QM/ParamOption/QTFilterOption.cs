using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
    /// <summary>
    /// 追溯单据头条件
    /// </summary>
    [Serializable]
    public class QTFilterOption
    { 
        /// <summary>
        /// OrgIds and showFields start empty so callers can add to them directly. The range bounds
        /// are number strings that stay null until set, and the bill dates default to
        /// DateTime.MinValue.
        /// </summary>
        public QTFilterOption()
        {
            this.OrgIds = new List<long>();
            this.showFields = new List<string>();
        }
        /// <summary>
        /// 使用组织
        /// </summary>
        public List<long> OrgIds { get; set; }

        /// <summary>
        /// 追溯方案
        /// </summary>
        public long TraceSchemeId { get; set; }

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime BeginBillDate { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndBillDate { get; set; }

        /// <summary>
        /// 开始供应商
        /// </summary>
        public string BeginSupplierNumber { get; set; }

        /// <summary>
        /// 结束供应商
        /// </summary>
        public string EndSupplierNumber { get; set; }

        /// <summary>
        /// 开始生产车间
        /// </summary>
        public string BeginWorkShopNumber { get; set; }

        /// <summary>
        /// 结束生产车间
        /// </summary>
        public string EndWorkShopNumber { get; set; }

        /// <summary>
        /// 开始客户
        /// </summary>
        public string BeginCustomerNumber { get; set; }

        /// <summary>
        /// 结束客户
        /// </summary>
        public string EndCustomerNumber { get; set; }

        /// <summary>
        /// 需要显示的字段
        /// </summary>
        public List<string> showFields { get; set; }
    }

}
