/*
 * Arguments passed after an archive batch: whether archiving has finished, its progress, and the
 * primary keys that succeeded, stored in both single-key and composite-key form.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    [Serializable]
    public class AfterBatchBackDataEventArgs : BackDataEventArgs
    {
        /// <summary>
        /// 是否归档完成
        /// </summary>
        public bool IsFinish { get; set; }

        /// <summary>
        /// 进度
        /// </summary>
        public decimal ProcessRate { get; set; }

        public Dictionary<string, List<string>> SuccessPkIds { get; set; }

        /// <summary>
        /// Each inner list holds the values of one composite key.
        /// </summary>
        public Dictionary<string, List<List<string>>> SuccessUnionPkIds { get; set; }
    }
}
