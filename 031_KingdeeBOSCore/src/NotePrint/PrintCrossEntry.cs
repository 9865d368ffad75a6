using System;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// Print counts of one task, held as a tuple of two integers and a string.
    /// </summary>
    [System.Serializable]
    public class PrintCrossDetail
    {
        /// <summary>
        /// 任务标识
        /// </summary>
        public string TaskId { get; set; }

        /// <summary>
        /// 打印动作标识
        /// </summary>
        public string ActionKey { get; set; }

        /// <summary>
        /// 打印件张数
        /// </summary>
        public Tuple<int, int, string> PrintData { get; set; }
    }

    /// <summary>
    /// Links one print item to its parent cross-machine print by PrintCrossId.
    /// </summary>
    [System.Serializable]
    public class PrintCrossEntry
    {
        /// <summary>
        /// 子任务标识（打印件标识）
        /// </summary>
        public string TaskId { get; set; }

        /// <summary>
        /// 跨机打印ID
        /// </summary>
        public string PrintCrossId { get; set; }

        /// <summary>
        /// 打印动作标识
        /// </summary>
        public string ActionKey { get; set; }
    }
}
