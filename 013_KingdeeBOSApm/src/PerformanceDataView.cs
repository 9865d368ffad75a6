/*
 * Result set for viewing trace data: requests, pages, trace records and an operation summary.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Apm
{
    [Serializable()]
    public class PerformanceDataView : IDisposable
    {
        public List<PerformanceRequest> Requests { get; set; }

        public List<PerformanceDataPage> PageList { get; set; }

        public List<PerformanceTraceData> Datas { get; set; }

        public PerformanceSummary Summary { get; set; }

        /// <summary>
        /// Disposes each trace record, then clears all three lists and sets them to null; Summary
        /// is left as it is, and a second call finds null lists and does nothing.
        /// </summary>
        public void Dispose()
        {
            if (Datas != null)
            {
                foreach (PerformanceTraceData data in Datas)
                {
                    data.Dispose();
                }
                Datas.Clear();
                Datas = null;
            }
            if (Requests != null)
            {
                Requests.Clear();
                Requests = null;
            }
            if (PageList != null)
            {
                PageList.Clear();
                PageList = null;
            }
        }
    }
}
