using System;

namespace Kingdee.BOS.Core.RalraTor
{
    /// <summary>
    /// 任务上下上文
    /// </summary>
    public class RalraTorContext
    {
        /// <summary>
        /// 工作进度条
        /// </summary>
        public IRalraTorProgressBar IKDWorkderProgressBar { get; set; }

        /// <summary>
        /// 工作任务ID
        /// </summary>
        public String WorkerId { get; set; }

        /// <summary>
        /// 数据中心上下文
        /// </summary>
        public Context DataCenterContext { get; set; }
    }
}
