/*
 * Carries the report ids to audit, the entry ids to update and per-entry error text keyed by entry
 * id; nothing here creates them, so each starts null.
 */
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.SFC.ParamOption
{
    public class ReportDelayAuditParam
    {
        /// <summary>
        /// 需要进行审批的完工报告单Id
        /// </summary>
        public List<long> LstToAuditRptIds{get;set;}
        /// <summary>
        /// 需要更新的完工报告单分录Id
        /// </summary>
        public List<long> LstToUpdateEntryIds{get;set;}
        /// <summary>
        /// 完工报告单分录错误日志
        /// </summary>
        public Dictionary<long, string> DicRptEntryErrMsg{get;set;}
    }
}
