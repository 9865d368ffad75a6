/*
 * Two job states with implicit values: UnComplete is zero, Complete one.
 */
namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
    /// <summary>
    /// 每天凌晨退回超时未处理单据状态
    /// </summary>
    public enum OvertimeBackJobStatus
    {
        UnComplete,
        Complete
    }
}
