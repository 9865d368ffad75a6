/*
 * Holds a trial entry tied to a MenuId: FID, DateTime start and end, description, status, the
 * FormId, Number, Name, TopClassId and PtNumber, and ApplyUser as an int.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.Trial
{
    public class TrialInfo
    {
        public string FID { get; set; }

        public string MenuId { get; set; }

        /// <summary>
        /// Unset StartTime and EndTime default to DateTime.MinValue, and an unset ApplyUser stays
        /// 0.
        /// </summary>
        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public string Description { get; set; }

        public string Status { get; set; }

        public string FormId { get; set; }

        public string Number { get; set; }

        public string Name { get; set; }

        public string TopClassId { get; set; }

        public string PtNumber { get; set; }

        public int ApplyUser { get; set; }
    }
}
