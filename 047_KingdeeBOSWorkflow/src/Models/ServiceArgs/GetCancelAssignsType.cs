/*
 * Ways to find the assignments to cancel: by bill id, process instance or assignment.
 */
namespace Kingdee.BOS.Workflow.Models.ServiceArgs
{
    /// <summary>
    /// 撤销指派类型
    /// </summary>
    public enum GetCancelAssignsType
    {
        ByBillId = 0,
        ByProcessInstance = 1,
        ByAssign = 2
    }
}
