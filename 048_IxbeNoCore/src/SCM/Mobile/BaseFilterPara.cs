/*
 * Carries the list-query filters for sales orders and quotations: a sales organization id, an
 * optional date range and five status or type selectors, each an enum from SCMMobEnums.
 */
using System;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 销售订单、报价单的列表查询参数
    /// </summary>
    public class BaseFilterPara
    {
        /// <summary>
        /// A new instance leaves both dates null, sets the organization id to 0 and puts every enum
        /// selector at its All member, so callers change only the filters they need.
        /// </summary>
        public BaseFilterPara()
        {
            // StartTime and EndTime are nullable, so null here means no date bound is set.
            this.StartTime = null;
            this.EndTime = null;
            this.OrderSatus = SCMMobEnums.OrderStatus.All;
            this.OrderType = SCMMobEnums.OrderType.All;
            this.SalOrgId = 0;
            this.SettleStatus = SCMMobEnums.SettleStatus.All;
            this.SignatureStatus = SCMMobEnums.SignatureStatus.All;
            this.OutStockStatus = SCMMobEnums.OutStockStatus.All;
        }

        /// <summary>
        /// 销售组织
        /// </summary>
        public long SalOrgId { get; set; }

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public SCMMobEnums.OrderStatus OrderSatus { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public SCMMobEnums.OrderType OrderType { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public SCMMobEnums.SettleStatus SettleStatus { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public SCMMobEnums.SignatureStatus SignatureStatus { get; set; }


        /// <summary>
        /// 类型
        /// </summary>
        public SCMMobEnums.OutStockStatus OutStockStatus { get; set; }
        
    }
}
