using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 生产进度跟踪查询过滤条件
    /// </summary>
    [Serializable]
    public class ProScheduleTrackOption
    {
        /// <summary>
        /// 查询条件-业务组织
        /// </summary>
        public long OrgId { get; set; }
        /// <summary>
        /// 查询条件-销售订单编号
        /// </summary>
        public string SalBillNo { get; set; }
        /// <summary>
        /// 查询条件-销售预测单编号
        /// </summary>
        public string ForecastNo { get; set; }
        /// <summary>
        /// 查询条件-销售订单分录Id
        /// </summary>
        public List<long> SalEntryIds { get; set; }
        /// <summary>
        /// 查询条件-销售预测单分录Id
        /// </summary>
        public List<long> ForecastEntryIds { get; set; }
        /// <summary>
        /// 查询条件-追溯模式，当存在销售订单编号或销售预测单编号时，追溯模式生效
        /// </summary>
        public string TrackMode { get; set; }
        /// <summary>
        /// 扩展参数
        /// </summary>
        public Dictionary<string, Object> extendOption = new Dictionary<string, Object>();
    }
}
