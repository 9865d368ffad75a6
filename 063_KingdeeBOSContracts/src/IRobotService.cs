/*
 * Declares three robot-task calls that each take a Context: fetch the next task, set a task's
 * status by id, and fetch the current user's waiting task.
 */
using Kingdee.BOS.BusinessEntity.Robot;
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Contracts
{
    public interface IRobotService
    {
        RobotTask GetRobotNextTask(Context ctx);
        bool UptateRobotTaskStatus(Context ctx, long taskId, BOSEnums.Enu_RobotTaskStatus status);
        RobotTask GetCurrentUserWatingTask(Context ctx);
    }
}
