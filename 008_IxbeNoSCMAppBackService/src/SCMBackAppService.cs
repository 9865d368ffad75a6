/*
 * Routes background compute-task operations to a remote service: the service name comes from the
 * static _ServiceName, and the host address is read from the "ComputeSiteUrl" configuration key.
 * The two submit methods first save the task through BackAppTaskRepository, tagging it with a
 * submit-source property, and only then forward the call. UpdateTask and GetTaskWithResult work
 * only on the repository and make no remote call. Every method that calls ExecuteService reloads
 * HostURL from configuration just before the call, so a changed setting is picked up on the next
 * call.
 */
using Kingdee.BOS;
using Kingdee.BOS.Computing;
using Kingdee.BOS.Computing.Repositories;
using Kingdee.BOS.Contracts.Computing;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using Kingdee.BOS.Util;
using System;
namespace IxbeNo.SCM.App.BackService
{
    /// <summary>
    /// 后台服务实现类
    /// </summary>
    public class SCMBackAppService : RouterServiceProxy, IBackAppService
    {
        /// <summary>
        /// 后台服务名
        /// </summary>
        static string _ServiceName = "IxbeNo.SCM.WebApi.ServicesStub.BackService.SCMBackService";
        
        /// <summary>
        /// Sets the routed service name from the same static field that the ServiceName property
        /// returns, so both paths name one remote service.
        /// </summary>
        protected override void OnSetServiceName()
        {
           this.serviceName = _ServiceName;
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public SCMBackAppService()
        {
            // The constructor loads the host once, and the methods below reload it before each
            // remote call.
            this.HostURL = CommonUtil.GetTypeKeyConfig("ComputeSiteUrl");
        }
        /// <summary>
        /// 替换路由传入的服务名
        /// </summary>
        protected override string ServiceName
        {
            get
            {
                return _ServiceName;
            }
        }
        /// <summary>
        /// Validates, stores, then forwards, in that order. The task is created in the repository
        /// before the remote SubmitTask runs, and nothing in this method removes that record if the
        /// remote call fails.
        /// </summary>
        public void SubmitTask(Context ctx, ComputeTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            // The repository is built from the task's own BOSContext, not from the ctx argument.
            BackAppTaskRepository taskRepository = new BackAppTaskRepository(task.BOSContext);
            // Marks the task with "BOS_SubmitSource" set to "1" before it is saved, so the stored
            // record carries that value.
            task.Properties.Add("BOS_SubmitSource", "1");
            taskRepository.Create(task);
            this.HostURL = CommonUtil.GetTypeKeyConfig("ComputeSiteUrl");
            base.ExecuteService<object>("SubmitTask", new object[] { ctx, task });
        }
        /// <summary>
        /// 异步提交任务
        /// </summary>
        public void AsynSubmitTask(Context ctx, ComputeTask task)
        {
            // Follows the same steps as SubmitTask and differs only in the remote operation name
            // "AsynSubmitTask".
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            BackAppTaskRepository taskRepository = new BackAppTaskRepository(task.BOSContext);
            task.Properties.Add("BOS_SubmitSource", "1");
            taskRepository.Create(task);
            this.HostURL = CommonUtil.GetTypeKeyConfig("ComputeSiteUrl");
            base.ExecuteService<object>("AsynSubmitTask", new object[] { ctx, task });
        }

        /// <summary>
        /// Updates the repository only. CompleteAfter defaults to false and is passed straight
        /// through to the repository.
        /// </summary>
        public void UpdateTask(Context ctx, ComputeTask task, bool CompleteAfter = false)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            BackAppTaskRepository taskRepository = new BackAppTaskRepository(task.BOSContext);
            // The as-cast hands null to Update when the task is not a BackAppTask.
            taskRepository.Update(task as BackAppTask, CompleteAfter);
        }
        /// <summary>
        /// 取消任务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="taskId">计算任务Id</param>
        /// <returns>取消结果true:成功,false:失败</returns>
        public bool CancelTask(Context ctx, string taskId)
        {
            // The task is identified only by its string id, and the bool comes straight back from
            // the remote CancelTask operation.
            this.HostURL = CommonUtil.GetTypeKeyConfig("ComputeSiteUrl");
            return base.ExecuteService<bool>("CancelTask", new object[] { ctx, taskId });
        }
        /// <summary>
        /// 获取任务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="taskId">任务Id</param>
        /// <returns></returns>
        public ComputeTask GetComputeTask(Context ctx, string taskId)
        {
            this.HostURL = CommonUtil.GetTypeKeyConfig("ComputeSiteUrl");
            return base.ExecuteService<ComputeTask>("GetComputeTask", new object[] { ctx, taskId });
        }
        /// <summary>
        /// GetTask, GetSimplifyTask and the two by-user variants differ only in the remote
        /// operation name and the result type they expect. In the by-user variants, userId is sent
        /// as a long.
        /// </summary>
        public SimpleComputeTask GetTask(Context ctx, string taskId)
        {
            this.HostURL = CommonUtil.GetTypeKeyConfig("ComputeSiteUrl");
            return base.ExecuteService<SimpleComputeTask>("GetTask", new object[] { ctx, taskId });
        }
        public SimplifySimpleComputeTask GetSimplifyTask(Context ctx, string taskId)
        {
            this.HostURL = CommonUtil.GetTypeKeyConfig("ComputeSiteUrl");
            return base.ExecuteService<SimplifySimpleComputeTask>("GetSimplifyTask", new object[] { ctx, taskId });
        }
        public SimpleComputeTask[] GetTaskByUser(Context ctx, long userId)
        {
            this.HostURL = CommonUtil.GetTypeKeyConfig("ComputeSiteUrl");
            return base.ExecuteService<SimpleComputeTask[]>("GetTaskByUser", new object[] { ctx, userId });
        }
        public SimplifySimpleComputeTask[] GetSimplifyTaskByUser(Context ctx, long userId)
        {
            this.HostURL = CommonUtil.GetTypeKeyConfig("ComputeSiteUrl");
            return base.ExecuteService<SimplifySimpleComputeTask[]>("GetSimplifyTaskByUser", new object[] { ctx, userId });
        }
        /// <summary>
        /// 据Id获取任务详情
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskIds"></param>
        /// <returns></returns>
        public ComputeTask[] GetTaskWithResult(Context ctx, string[] taskIds)
        {
            // Reads the tasks from the repository using ctx, without going through the remote
            // service.
            BackAppTaskRepository taskRepository = new BackAppTaskRepository(ctx);
            return taskRepository.Read(taskIds);
        }
        /// <summary>
        /// 获取任务列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>任务列表</returns>
        public SimpleComputeTask[] GetTasks(Context ctx)
        {
            this.HostURL = CommonUtil.GetTypeKeyConfig("ComputeSiteUrl");
            return base.ExecuteService<SimpleComputeTask[]>("GetTasks", new object[] { ctx });
        }
        /// <summary>
        /// Works like GetTasks, but asks the remote GetSimplifyTasks operation for the simplified
        /// task type.
        /// </summary>
        public SimplifySimpleComputeTask[] GetSimplifyTasks(Context ctx)
        {
            this.HostURL = CommonUtil.GetTypeKeyConfig("ComputeSiteUrl");
            return base.ExecuteService<SimplifySimpleComputeTask[]>("GetSimplifyTasks", new object[] { ctx });
        }
    }
}
