/*
 * Declares storage for Dection tasks: inserting a task and its detail items, moving a task by id
 * through pause, stop and complete, updating an item's state, and reading a task back by id or as
 * a project's uncompleted task.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.PlatformDetection.Contracts;
using Kingdee.BOS.Util;
using System.Runtime.CompilerServices;

namespace Kingdee.BOS.Contracts
{
	public interface IDectionTaskRepository
	{
		void InsertDectionTask(Context ctx, IDectionTaskModel taskInfo);

		void InsertDectionDetail(Context ctx, IDectionTaskItem taskItem);

		void PauseDectionTask(Context ctx, string taskId);

		void StopDectionTask(Context ctx, string taskId);

		void CompleteDectionTask(Context ctx, string taskId);

		void UpdateDectionTaskItemState(Context ctx, IDectionTaskItem taskItem);

		IDectionTaskModel GetTaskModel(Context ctx, string taskId);

		IDectionTaskModel GetUnCompletedTask(Context ctx, string projectId);
	}
}
