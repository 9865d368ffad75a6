// Written for 020 (IxbeNo.Core.MFG) from 080's caller LineResourceAdjust.cs (its removed using named
// IxbeNo.Core.MFG.PRD.Line): the production line's resource change handed to MultiLineMoScheduleServiceHelper.SaveLineChangeEntity.
using System;

namespace IxbeNo.Core.MFG.PRD.Line
{
    /// <summary>产线资源调整</summary>
    [Serializable]
    public class LineChangeOption
    {
        public long LineId { get; set; }

        /// <summary>调整后工时</summary>
        public decimal ChangeHour { get; set; }

        /// <summary>调整后资源数</summary>
        public decimal ChangeResource { get; set; }

        public DateTime CurDateTime { get; set; }
    }
}
