using System;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.Core.MFG.PLN.ParamOption
{
    /// <summary>
    /// Arguments for computing a finish date from a start date and a quantity by a calendar (057 PlanOrderSplitForm).
    /// </summary>
    public class ComputeFinishDateArgs
    {
        public long MaterialId { get; set; }
        /// <summary>The row of the entity the dates belong to (1-based).</summary>
        public int rowIndex { get; set; }
        /// <summary>The calendar's owner (organisation or department id).</summary>
        public long CalRefId { get; set; }
        public Enums.Enu_CalendarOwnerLayerType CalRefType { get; set; }
        public DateTime StartTime { get; set; }
        /// <summary>The captions of the start and finish date fields (for messages).</summary>
        public string SrcDateFieldName { get; set; }
        public string DestDateFieldName { get; set; }
        public string EntityKey { get; set; }
        public long MainOrgId { get; set; }
        public decimal BaseQty { get; set; }
    }
}
