/*
 * Carries the inputs for a purchase reference price request: a list of detail rows plus the source
 * bill, price field, price type and date range settings. The detail list is created on first read,
 * so the getter never returns null, even after null has been assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 采购参考价参数容器
    /// </summary>
    [Serializable]
    public class PurReferPriceArg
    {
        private List<PurReferPriceDetail> _purReferPriceDetails;

        /// <summary>
        /// 采购参考价参数明细
        /// </summary>
        public List<PurReferPriceDetail> PurReferPriceDetails
        {
            get
            {
                // This check also catches a null assigned through the setter, so callers can call
                // Add straight away.
                if (this._purReferPriceDetails == null)
                {
                    this._purReferPriceDetails = new List<PurReferPriceDetail>();
                }
                return this._purReferPriceDetails;
            }
            // The caller's list instance is stored as is, so later changes to that list show
            // through this property.
            set { _purReferPriceDetails = value; }
        }

        /// <summary>
        /// 来源单据标识
        /// </summary>
        public string SourceBill { get; set; }

        /// <summary>
        /// 价目表编码
        /// </summary>
        public string PriceField { get; set; }

        /// <summary>
        /// 价目表类型
        /// </summary>
        public string PriceType { get; set; }

        /// <summary>
        /// 时间范围
        /// </summary>
        public long DateScope { get; set; }

        /// <summary>
        /// 时间类型
        /// </summary>
        public string DateType { get; set; }
    }
}
