/*
 * Filter and date settings for a schedule detail query: organization, workshop, line, order number
 * and material lists, a deadline, a start date and an instock quantity basis.
 */
namespace IxbeNo.Core.MFG.PRD.MoSchedulDetail
{
    using System;
    using System.Collections.Generic;

    public class MoSchedulDetailOption
    {
        public long PrdOrgId { get; set; }

        public List<long> WorkShopIds { get; set; }

        public List<long> PrdLineIds { get; set; }

        public List<string> MoBillNos { get; set; }
        
        public List<long> MaterialIds { get; set; }

        public DateTime ScheduleDeadLine { get; set; }

        public DateTime ScheduleDate { get; set; } // 080 MoSchedulDetailRpt: the schedule start date (FScheduleStartDate)

        /// <summary>
        /// Kept as raw text; nothing here checks its value.
        /// </summary>
        public string InstockQtyBasisOfValue { get; set; }
    }
}
