/*
 * Caches a rework task record that keeps two parallel views of an operation, the scanned one and
 * the real one, as matching Scan and Real pairs of sequence, entry, number and process, plus
 * inspection results.
 */
namespace IxbeNo.Core.MFG.SFS.ParamOption
{
    public class RPTTaskCacheVO4ReworkConsole
    {
        public long OpPlanningId { get; set; }
        public long ScanOpSeqId { get; set; }
        public long RealOpSeqId { get; set; }
        public long ScanOpEntryId { get; set; }
        public long RealOpEntryId { get; set; }
        public int ScanOpNo { get; set; }
        public int RealOpNo { get; set; }
        public string ScanSeqNumber { get; set; }
        public string RealSeqNumber { get; set; }
        public long ScanProcessId { get; set; }
        public long RealProcessId { get; set; }
        public string FeatureFlag { get; set; }
        public string TrackNumber { get; set; }
        public string TaskStatus { get; set; }
        public bool IsQualified { get; set; }
        public string InspectStatus { get; set; }
        /// <summary>
        /// Typed as object, so callers cast it before use.
        /// </summary>
        public object SerialNoObj { get; set; }  // DynamicObject SerialNo
    }

}
