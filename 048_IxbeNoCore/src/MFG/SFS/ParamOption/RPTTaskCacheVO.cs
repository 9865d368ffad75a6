/*
 * Holds one cached reporting-task record, keyed by production order entry, operation plan and
 * sequence. It carries product, box and track number, equipment, current and next process, status,
 * organisation and line.
 */
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.SFS.ParamOption
{
    public class RPTTaskCacheVO
    {
        public long MoEntryId { get; set; }
        public long OpPlanningId { get; set; }
        public long OpSeqId { get; set; }
        public int OpNo { get; set; }
        public long ProductId { get; set; }
        public string ProductNumber { get; set; }
        public string ProductName { get; set; }
        public string BoxNumber { get; set; }
        public string TrackNumber { get; set; }
        public long EquipmentId { get; set; }
        public long ProcessId { get; set; }
        public long NextProcessId { get; set; }
        public string TaskStatus { get; set; }
        public long OrganizationId { get; set; }
        public string  SeqType { get; set; }
        public long ProductLineId { get; set; }
        /// <summary>
        /// Maps employee id to name, so each id appears at most once.
        /// </summary>
        public Dictionary<long, string> DicEmpIdName { get; set; }
        public long ProductSerialNoId { get; set; }
    }
}
