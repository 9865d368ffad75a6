/*
 * Declares starting a Dection task for a project from a dynamic form view, and reading a task's
 * result back by its task id.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.PlatformDetection.Contracts;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
	public interface IDectionTaskService
	{
		IDectionTaskModel StartTask(Context ctx, IDynamicFormView view, string projectId);

		IDectionTaskModel GetTaskResult(Context ctx, string taskId);
	}
}
