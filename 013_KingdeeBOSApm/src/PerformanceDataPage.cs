/*
 * Describes one traced page: its page and trace ids, the form it shows and its creation time.
 */
using System;

namespace Kingdee.BOS.Apm
{
    [Serializable()]
    public class PerformanceDataPage
    {
        public string PageId { get; set; }

        public string TraceId { get; set; }

        public string FormId { get; set; }

        public string FormName { get; set; }

        public DateTime CreateTime { get; set; }
    }
}
