/*
 * Query filter for source order schedules: a start and end date window, a list of source bill
 * numbers and one bill type.
 */
namespace IxbeNo.Core.MFG.PRD.SrcOrderSchedule
{
    using System;
    using System.Collections.Generic;

    public class SrcOScheQueryOption
    {
        public DateTime currentStartDate { get; set; }

        public DateTime currentEndDate { get; set; }

        public List<string> srcBillNo { get; set; }

        public string srcBillType { get; set; }
    }
}
