/*
 * Names the operation-option variables that flag an operation as an allocation, an allocation
 * cancel or an allocation sync.
 */
namespace Kingdee.BOS.Core.BaseData
{
    public class AllocationConst
    {
        public const string Operaction_Variable_Allocation = "IsAllocationOperation";

        public const string Operaction_Variable_AllocationCancel = "IsAllocationCancelOperation";

        public const string Operaction_Variable_AllocationSync = "IsAllocationSyncOperation";
    }
}
