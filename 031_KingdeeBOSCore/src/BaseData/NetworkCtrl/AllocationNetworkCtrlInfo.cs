/*
 * Enums for network control on base data: which kind of operation is controlled, and which lock
 * type the data holds.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BaseData.NetworkCtrl
{
    /// <summary>
    /// Starts at 1, so the default value 0 has no name.
    /// </summary>
    public enum AllocationNetworkCtrlType
    {
        EditOperation = 1,
        AllocatioOperation = 2,
        SyncOperation = 3
    }
    public enum CtrlLockType
    {
        // 无锁
        None = 0,
        // 被分配时加锁
        Allocate = 1,
        // 被下发时加锁
        Sync = 2,
        // 区分远程编辑数据或者 主新建数据
        MainEdit = 3,
        AllocatedEdit = 4
    }

}
