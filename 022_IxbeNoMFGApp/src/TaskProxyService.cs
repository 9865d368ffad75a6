/*
 * Runs a task by reflection: it registers progress under the task id, loads the named type,
 * creates it and calls the named method synchronously. A business exception is raised when the
 * type or the method cannot be found.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.Common;
using IxbeNo.MFG.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace IxbeNo.MFG.App
{
	public class TaskProxyService : ITaskProxyService
	{
		public virtual void StartTask(Context ctx, TaskProxyItem taskItem)
		{
			ITaskProgressService taskProgressService = AppServiceContext.GetMFGService<ITaskProgressService>();
			// Registration comes before the type lookup, so the progress entry exists even when
			// StartTask throws.
			taskProgressService.RegisterTaskProgress(ctx, taskItem.TaskId);
			List<object> parameters = new List<object>(taskItem.Parameters);
			Type type = Type.GetType(taskItem.ClassName);
			if (type != null)
			{
				// The type needs a public parameterless constructor.
				object obj = Activator.CreateInstance(type);
				Type[] array = (from o in parameters
				select o.GetType()).ToArray<Type>();
				// The overload is matched on the exact runtime types of the arguments, e.g.
				// parameters {"A", 5} look up MethodName(String, Int32).
				MethodInfo method = type.GetMethod(taskItem.MethodName, array);
				bool methodFound = method != null;
				if (methodFound)
				{
					method.Invoke(obj, parameters.ToArray());
				}
				else
				{
					throw new KDBusinessException("KD-TaskProxy-0001", string.Format(ResManager.LoadKDString("方法签名【{0}({1})】不存在!", "015064000015043", SubSystemType.MFG, new object[0]), taskItem.MethodName, string.Join(",", from o in array
					select o.Name)));
				}
			}
			else
			{
				throw new KDBusinessException("KD-TaskProxy-0001", string.Format("类型【{0}】不存在!", taskItem.ClassName));
			}
		}
	}
}
