/*
 * Allocation enums: how a run was started, which step a log entry records, that entry's run
 * status, and the allocation version.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.BaseData.NetworkCtrl;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BaseData
{
    public enum AllocationRunWay
    {
        UnKnow = 0,

        Auto = 1,

        NotAuto = 2,

        Apply = 3
    }
    /// <summary>
    /// Values start at 1, so default(AllocationLogExcuteType), which is 0, matches no named member.
    /// </summary>
    public enum AllocationLogExcuteType
    {
        Allocate = 1,
        SyncData = 2,
        SyncForbid = 3,
        SyncUnForbid = 4,
        CancelAllocate = 5
    }

    public enum AllocationLogRunStatus
    {
        UnKnow = 0,

        Successed = 1,

        Failed= 2,

        SuccessedPart = 3,
        /// <summary>
        /// Syncing (4) comes after SuccessedPart (3), so these codes are not ordered by progress.
        /// </summary>
        Syncing = 4
    }
    public enum AllocationVerType
    {
        Version1=1,

        Version2=2,
    }

}
