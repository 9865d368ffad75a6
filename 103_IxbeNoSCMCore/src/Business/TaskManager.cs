// Assembly IxbeNo.SCM.Core (part 103): types 058 names, members as 058 calls them.
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.Core.Business
{
    /// <summary>The progress of a background task: value (0-100), message, and the task's result.</summary>
    public class TaskProcItem
    {
        /// <summary>
        /// Result starts as an empty OperationResult, so a reader gets a non-null result even
        /// before SetTaskReturnData runs.
        /// </summary>
        public TaskProcItem()
        {
            this.Result = new OperationResult();
        }

        public string TaskName { get; set; }
        public int ProgressValue { get; set; }
        public string Message { get; set; }
        public IOperationResult Result { get; set; }
    }

    /// <summary>
    /// The SCM tasks' progress store (as the MFG application's TaskProgressService keeps it): one item per task id
    /// in this process; an item is dropped when it is read at 100 or deregistered.
    /// </summary>
    public class TaskManager
    {
        /// <summary>
        /// The dictionary is static, so all TaskManager instances in the process share one table.
        /// Items are handed out by reference, so a setter's change is seen by anyone already
        /// holding the item.
        /// </summary>
        private static readonly ConcurrentDictionary<string, TaskProcItem> Items = new ConcurrentDictionary<string, TaskProcItem>();

        /// <summary>
        /// If taskId is already registered, the existing item is kept and returned with its
        /// progress untouched. For example, a second call for an id standing at 40 returns that
        /// same item, still at 40.
        /// </summary>
        public TaskProcItem RegisterTaskProgress(Context ctx, string taskId, string taskName)
        {
            TaskProcItem item = new TaskProcItem
            {
                TaskName = taskName,
                ProgressValue = 0,
                Message = ResManager.LoadKDString("正在初始化计算任务……请稍候", "015064000015042", SubSystemType.SCM, new object[0])
            };
            return Items.AddOrUpdate(taskId, item, (id, old) => old);
        }

        /// <summary>
        /// Returns null for an unknown id. Reading an item whose value is 100 or more also removes
        /// it, so the first poll after completion gets the item and the next poll gets null.
        /// </summary>
        public TaskProcItem GetTaskProgress(Context ctx, string taskId)
        {
            TaskProcItem item;
            Items.TryGetValue(taskId, out item);
            if (item != null && item.ProgressValue >= 100)
            {
                Items.TryRemove(taskId, out item);
            }
            return item;
        }

        public void DeregisterTaskProgress(Context ctx, string taskId)
        {
            TaskProcItem item;
            Items.TryRemove(taskId, out item);
        }

        /// <summary>
        /// The setters change an item only while its id is registered, and silently do nothing once
        /// it has been removed. A result should therefore be set before the value reaches 100;
        /// otherwise a poll in between may remove the item first.
        /// </summary>
        public void SetTaskProgressMessage(Context ctx, string taskId, string progressMessage)
        {
            TaskProcItem item;
            if (Items.TryGetValue(taskId, out item))
            {
                item.Message = progressMessage;
            }
        }

        public void SetTaskProgressValue(Context ctx, string taskId, int progressValue)
        {
            TaskProcItem item;
            if (Items.TryGetValue(taskId, out item))
            {
                item.ProgressValue = progressValue;
            }
        }

        public void SetTaskReturnData(Context ctx, string taskId, IOperationResult result)
        {
            TaskProcItem item;
            if (Items.TryGetValue(taskId, out item))
            {
                item.Result = result;
            }
        }
    }

    public class TaskItemInfo
    {
        public string TaskId { get; set; }
        public string ClassName { get; set; }
        public string MethodName { get; set; }
        public object[] Parameters { get; set; }
    }

}
