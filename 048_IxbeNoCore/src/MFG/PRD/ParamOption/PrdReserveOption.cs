using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 生产订单预留配置参数
    /// </summary>
    [Serializable]
    public class PrdReserveOption
    {
        /// <summary>
        /// 生产订单分录Id集合
        /// </summary>
        public List<long> moEntryIds { get; set; }
        /// <summary>
        /// 优先级
        /// </summary>
        public string priorityorder { get; set; }
        /// <summary>
        /// 来源api
        /// </summary>
        public string SourceFormId { get; set; }
    }
}
