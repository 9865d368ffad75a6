/*
 * Identifies one source order line and date for daily schedule detail work: source bill, entry,
 * BOM and material ids, auxiliary id, bill type, number-and-sequence text, an edit flag, the
 * detail entity and the production lines shown.
 */
namespace IxbeNo.Core.MFG.PRD.SrcOrderSchedule
{
    using System;
    using Kingdee.BOS.Core.Metadata.EntityElement;

    public class DailyScheduleDetailOption
    {
        public long SrcBillId { get; set; }

        public long SrcEntryId { get; set; }

        public long BomMasterId { get; set; }

        public long MaterialMasterId { get; set; }

        public DateTime CurrentScheduleDate { get; set; }

        public long AuxId { get; set; }

        public string SrcBillType { get; set; }

        public string SrcBillNoAndSeq { get; set; }

        public bool IsCanModify { get; set; }

        public Entity DailyScheduleDetailEntity { get; set; }

        public System.Collections.Generic.List<long> LineIds { get; set; } // 080 MulLineScheduleQuery / LineResourceAdjust: the production lines shown
    }
}
