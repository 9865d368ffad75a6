/*
 * Tracks the progress of long-running tasks in one process-wide concurrent dictionary keyed by
 * task id, which every instance of the service shares. A caller registers the task first. The
 * running task then updates its value, message and result in place, while a poller reads the
 * entry. The entry is dropped on deregistration or when a read sees progress of 100 or more.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.Common;
using IxbeNo.MFG.Contracts;
using System.Collections.Concurrent;

namespace IxbeNo.MFG.App
{
	public class TaskProgressService : ITaskProgressService
	{
		public void DeregisterTaskProgress(Context ctx, string taskId)
		{
			TaskProgressItem item;
			// Removing an unknown id just returns false, so deregistering twice does no harm.
			TaskProgressService.dctTaskProgressCache.TryRemove(taskId, out item);
		}

		public virtual TaskProgressItem GetTaskProgress(Context ctx, string taskId)
		{
			TaskProgressItem result;
			TaskProgressService.dctTaskProgressCache.TryGetValue(taskId, out result);
			// Completion is detected on read: the first call that sees 100 removes the entry but
			// still returns it, so later calls for that id get null.
			if (result != null && result.ProgressValue >= 100)
			{
				TaskProgressService.dctTaskProgressCache.TryRemove(taskId, out result);
			}
			return result;
		}

		public virtual TaskProgressItem RegisterTaskProgress(Context ctx, string taskId)
		{
			TaskProgressItem taskProgItem = new TaskProgressItem
			{
				ProgressValue = 0,
				Message = ResManager.LoadKDString("正在初始化计算任务……请稍候", "015064000015042", SubSystemType.MFG, new object[0])
			};
			// If the id is already registered, the update delegate keeps the stored item and
			// points taskProgItem at it, so the caller gets that item and its progress is not
			// reset to 0.
			TaskProgressService.dctTaskProgressCache.AddOrUpdate(taskId, taskProgItem, delegate(string id, TaskProgressItem item)
			{
				taskProgItem = item;
				return item;
			});
			return taskProgItem;
		}

		public void SetTaskProgressMessage(Context ctx, string taskId, string progressMessage)
		{
			TaskProgressItem taskProgressItem;
			TaskProgressService.dctTaskProgressCache.TryGetValue(taskId, out taskProgressItem);
			// Ids that are unregistered or already removed are ignored without error, and the
			// value and result setters below do the same.
			if (taskProgressItem != null)
			{
				taskProgressItem.Message = progressMessage;
			}
		}

		public void SetTaskProgressValue(Context ctx, string taskId, int progressValue)
		{
			TaskProgressItem taskProgressItem;
			TaskProgressService.dctTaskProgressCache.TryGetValue(taskId, out taskProgressItem);
			if (taskProgressItem != null)
			{
				taskProgressItem.ProgressValue = progressValue;
			}
		}

		public void SetTaskReturnData(Context ctx, string taskId, IOperationResult result)
		{
			TaskProgressItem taskProgressItem;
			TaskProgressService.dctTaskProgressCache.TryGetValue(taskId, out taskProgressItem);
			if (taskProgressItem != null)
			{
				taskProgressItem.Result = result;
			}
		}

		protected static ConcurrentDictionary<string, TaskProgressItem> dctTaskProgressCache = new ConcurrentDictionary<string, TaskProgressItem>();
	}
}
