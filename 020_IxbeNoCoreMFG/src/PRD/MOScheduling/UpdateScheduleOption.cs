// Written for 020 (IxbeNo.Core.MFG) from 080's caller UpdateMoScheduleQty.cs (更新已排).
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PRD.MOScheduling
{
    /// <summary>更新已排数量的参数</summary>
    [Serializable]
    public class UpdateScheduleOption
    {
        /// <summary>组织</summary>
        public long OrgId { get; set; }

        /// <summary>the form's choice of orders (FRadioGroup)</summary>
        public string UpdateGroup { get; set; }

        /// <summary>起始日期 (FStrDate)</summary>
        public DateTime FStarDate { get; set; }

        /// <summary>当前日期 (start of day)</summary>
        public DateTime CurrentDate { get; set; }

        /// <summary>订单编号 (filled only for the bill-number choice)</summary>
        public List<string> BillNos { get; set; }
    }
}
