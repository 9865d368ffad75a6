/*
 * Carries one closing-period record: a scope type id and a cycle id, with a starting year and
 * period and a closing year and period.
 */
using System;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    /// <summary>
    /// 结账期间服务类
    /// </summary>
    [Serializable]
    public class CloseAccountEntry
    {
        public long FSCOPETYPEID { get; set; }
        public int FCYCLEID { get; set; }
        public int FSTARTYEAR { get; set; }
        public int FSTARTPERIOD { get; set; }
        public int FCLOSEYEAR { get; set; }
        public int FCLOSEPERIOD { get; set; }
    }
}
