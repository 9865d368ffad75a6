/*
 * Wraps TaskManager so callers can register, read, update and deregister the progress record of a
 * task by its id, and it also runs a task by reflection. Every method builds its own TaskManager,
 * so the service keeps no state between calls, and the task id is the only link between them.
 * StartTask registers progress first. It then loads the named class, creates an instance and calls
 * the named method with the task's parameters on the calling thread. It throws KDBusinessException
 * when the type or a matching method is not found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.Business;
using Newtonsoft.Json;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 任务执行服务
    /// </summary>
    public class TaskService : ITaskService
    {
        /// <summary>
        /// 注销任务进度
        /// </summary>
        public void DeregisterTaskProgress(Context ctx, string taskId)
        {
            TaskManager taskManager = new TaskManager();
            taskManager.DeregisterTaskProgress(ctx, taskId);
        }

        /// <summary>
        /// 获取任务进度
        /// </summary>
        public TaskProcItem GetTaskProgress(Context ctx, string taskId)
        {
            TaskManager taskManager = new TaskManager();
            return taskManager.GetTaskProgress(ctx, taskId);
        }

        /// <summary>
        /// 注册任务进度
        /// </summary>
        public TaskProcItem RegisterTaskProgress(Context ctx, string taskId, string taskName)
        {
            TaskManager taskManager = new TaskManager();
            return taskManager.RegisterTaskProgress(ctx, taskId, taskName);
        }

        /// <summary>
        /// 设置任务进度文本信息
        /// </summary>
        public void SetTaskProgressMessage(Context ctx, string taskId, string progressMessage)
        {
            TaskManager taskManager = new TaskManager();
            taskManager.SetTaskProgressMessage(ctx, taskId, progressMessage);
        }

        /// <summary>
        /// 设置任务进度信息
        /// </summary>
        public void SetTaskProgressValue(Context ctx, string taskId, int progressValue)
        {
            TaskManager taskManager = new TaskManager();
            taskManager.SetTaskProgressValue(ctx, taskId, progressValue);
        }

        /// <summary>
        /// 设置任务返回数据信息
        /// </summary>
        public void SetTaskReturnData(Context ctx, string taskId, IOperationResult result)
        {
            TaskManager taskManager = new TaskManager();
            taskManager.SetTaskReturnData(ctx, taskId, result);
        }

        /// <summary>
        /// 启动处理任务
        /// </summary>
        public void StartTask(Context ctx, TaskItemInfo taskItem)
        {
            // Progress is registered with an empty name before the type is resolved, so a progress
            // record already exists when either throw below is reached.
            this.RegisterTaskProgress(ctx, taskItem.TaskId, "");
            List<object> objects = new List<object>(taskItem.Parameters);            
            // Type.GetType looks up a name that is not assembly-qualified only in this assembly
            // and the core library. It returns null when nothing is found, which leads to the last
            // throw.
            Type type = Type.GetType(taskItem.ClassName);
            if (type != null)
            {
                // Activator.CreateInstance needs a public parameterless constructor on the type.
                object calssNew = Activator.CreateInstance(type);
                // The method is chosen by the runtime types of the arguments. For example, an
                // Int64 argument whose target parameter is Int32 finds no method and ends in the
                // signature exception, which lists the actual type names.
                Type[] types = objects.Select(o => o.GetType()).ToArray();
                MethodInfo method = type.GetMethod(taskItem.MethodName, types);
                if (method != null)
                {
                    // The call runs synchronously and its return value is discarded. An exception
                    // thrown inside the invoked method reaches the caller wrapped in
                    // TargetInvocationException.
                    method.Invoke(calssNew, objects.ToArray());
                }
                else
                {
                    throw new KDBusinessException("KD-TaskProxy-0001", string.Format(ResManager.LoadKDString("方法签名【{0}({1})】不存在!", "015064000015043", SubSystemType.SL, new object[0]), taskItem.MethodName, string.Join(",", types.Select(o => o.Name))));
                }
            }
            else
            {
                throw new KDBusinessException("KD-TaskProxy-0001", string.Format("类型【{0}】不存在!", taskItem.ClassName));
            }
        }
    }
}
