using System;

namespace Kingdee.BOS.NotePrinting.Framework.Object
{
    /// <summary>
    /// One approval step of a workflow approve route as printed: the activity (node) and, per
    /// action on it, who received it, the result, the comment and when it was completed.
    /// </summary>
    public class ApproveRouteInfo
    {
        public int ActivityId { get; set; }

        public string ActivityName { get; set; }

        public string SourceActivityName { get; set; }

        public string StatuDesc { get; set; }

        public string Title { get; set; }

        public string Receivers { get; set; }

        public string ReceiverName { get; set; }

        public string ActionResult { get; set; }

        public string ActionResultId { get; set; }

        public string DisPosition { get; set; }

        public DateTime? CompletedTime { get; set; }

        public string ConsignNames { get; set; }
    }
}
