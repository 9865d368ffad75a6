using System;
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Objects.NLP
{
    /// <summary>
    /// 销售组织销售额统计报表请求参数
    /// </summary>
    public class CustSalesVolumeRptPara
    {
        /// <summary>
        /// 销售组织
        /// </summary>
        public List<long> OrgIds { get; set; }

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 上个周期开始日期
        /// </summary>
        public DateTime LastCycleStartDate { get; set; }

        /// <summary>
        /// 上个周期结束日期
        /// </summary>
        public DateTime LastCycleEndDate { get; set; }

        /// <summary>
        /// 排名前N的客户
        /// </summary>
        public int Top { get; set; }

        /// <summary>
        /// 升降序ASC、DESC
        /// </summary>
        public string Sort { get; set; }
    }
}
