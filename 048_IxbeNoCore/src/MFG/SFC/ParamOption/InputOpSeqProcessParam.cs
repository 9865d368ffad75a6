/*
 * Carries one operation-sequence step: TrackNo, OpSeqId, MoBillNo with MoSeq, SeqNumber, and the
 * process id, number and name. No values are initialized here.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.MFG.SFC.ParamOption
{
    public class InputOpSeqProcessParam
    {
        public string TrackNo { get; set; }
        public long OpSeqId { get; set; }
        public string MoBillNo { get; set; }
        public int MoSeq { get; set; }
        public string SeqNumber { get; set; }
        public long ProcessId { get; set; }
        public string ProcessNumber { get; set; }
        public string ProcessName { get; set; }
    }
}
