/*
 * Serializable result holding four temporary table names and a master id count, as plain settable
 * values with no logic.
 */
using System;

namespace Kingdee.BOS.Core.BusinessFlow.ServiceArgs
{
    [Serializable]
    public class ReadInstDatasWithHisResult
    {
        public string TmpTableMasterIds { get; set; }
        public string TmpTableInst { get; set; }
        public string TmpTableEntry { get; set; }
        public string TmpTableAmount { get; set; }
        public int TmpTableMasterIdsCount { get; set; }
    }
}
