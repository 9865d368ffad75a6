using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Objects.RFM
{
    /// <summary>
    /// 查询客户价值统计汇总分析结果，数据权限控制项
    /// </summary>
    public class QueryDataRuleFilter
    {
        /// <summary>
        /// 客户
        /// </summary>
        public List<long> CustomerIds { get; set; }

        /// <summary>
        /// 销售组织
        /// </summary>
        public List<long> SaleGroupIds { get; set; }

        /// <summary>
        /// 销售部门
        /// </summary>
        public List<long> SaleDeptIds { get; set; }

        /// <summary>
        /// 销售员
        /// </summary>
        public List<long> SalerIds { get; set; }
    }
}
