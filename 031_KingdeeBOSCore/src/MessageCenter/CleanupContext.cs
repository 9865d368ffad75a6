/*
 * Bundles a Context with four DateTime values, a start and end time plus a history start and end
 * time, in one parameter object.
 */
namespace Kingdee.BOS.Core.MessageCenter
{
    using System;

    public class CleanupContext
    {
        public Context Context { get; set; }

        public DateTime HistoryStartTime { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public DateTime HistoryEndTime { get; set; }
    }
}
