/*
 * Outcome of evaluating a warning: whether it fired, its level and the per-message info list. It
 * also holds the wrapped row, its object type and the operation code.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.RealTimeWarn
{
    public class WarnResult
    {
        public bool IsWarning { get; set; }

        public WarnLevel Levle { get; set; }

        public List<WarnMessageInfo> WarnMessageInfo { get; set; }

        public string MessageId { get; set; }

        public RLWarnData WarnData { get; set; }

        public string ObjectTypeId { get; set; }

        public string OperationCode { get; set; }
    }
}
