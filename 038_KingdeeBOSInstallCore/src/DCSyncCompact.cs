/*
 * Pairs one DCNewInfo with a list of SyncRecord entries; a plain data holder with no logic.
 */
using System.Collections.Generic;
using Kingdee.BOS.DataCenterInfo;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// DC 同步、上传CDP操作
    /// </summary>
    public class DCSyncCompact
    {
        public DCNewInfo DCInfo { get; set; }
        public List<SyncRecord> SyncRecords { get; set; }
    }
}
