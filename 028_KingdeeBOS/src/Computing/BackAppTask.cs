/*
 * Marks a compute task stored under the T_BOS_BACKAPPTASK alias, with all ComputeTask behaviour
 * inherited.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;


namespace Kingdee.BOS.Computing
{
    [Serializable]
    [DataEntityType(Alias = "T_BOS_BACKAPPTASK")]
    public class BackAppTask : ComputeTask
    {
        public BackAppTask()
        {
        }
    }
}
