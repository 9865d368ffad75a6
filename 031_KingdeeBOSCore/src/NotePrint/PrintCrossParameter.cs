using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// State of a print task handed to another machine; ItemCount against TotalItemCount gives
    /// batch progress.
    /// </summary>
    [System.Serializable]
    public class PrintCrossParameter
    {
        /// <summary>
        /// 跨机打印ID
        /// </summary>
        public string PrintCrossId { get; set; }

        /// <summary>
        /// 打印对象标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 套打单模板标识
        /// </summary>
        public string SchemeId { get; set; }

        /// <summary>
        /// 跨机打印任务状态
        /// </summary>
        public BackgroundPrintTaskStatus Status { get; set; }

        /// <summary>
        /// 任务处理失败的错误消息
        /// </summary>
        public string ErrorMsg { get; set; }

        /// <summary>
        /// 批量打印总张数
        /// </summary>
        public int TotalItemCount { get; set; }

        /// <summary>
        /// 批量打印当前处理张数
        /// </summary>
        public int ItemCount { get; set; }
    }
}
