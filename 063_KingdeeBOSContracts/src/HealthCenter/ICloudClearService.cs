using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.HealthCenter
{
    /// <summary>
    /// Cloud cleanup engine contract. GetSystemSize returns the system size in bytes. GetItemStart
    /// starts sizing for the listed item ids and returns a task id. StartTask and UpdateTask act on
    /// ids returned by SaveClearingServiceTask. UpdateTask with start set to true also runs the
    /// task. StartTestRunClearTask returns a thread id string, and SotpTestRunClearTask expects
    /// that same string to stop the run. SetClearTaskMessageIsReady defaults taskId to null; as a
    /// C# optional value it is not carried across WCF, so proxy callers must pass it themselves.
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface ICloudClearService
    {
        /// <summary>
        /// 获取当前系统大小 - b
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        long GetSystemSize(Context ctx);

        /// <summary>
        /// 计算清理项大小
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns>任务Id</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string GetItemStart(Context ctx, List<int> param);

        /// <summary>
        /// 保存清理任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int SaveClearingServiceTask(Context ctx, CleaningServiceTask model);

        /// <summary>
        /// 根据内码获取任务信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskid"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        CleaningServiceTask GetClearingTaskByTaskId(Context ctx, int taskid);

        /// <summary>
        /// 获取所有清理项
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<ServiceItem> GetAllServiceItem(Context ctx);

        /// <summary>
        /// 获取所有清理项清理结果(计算-清理结果)
        /// </summary>
        /// <param name="ctx">服务上下文</param>
        /// <returns>清理项清理集合</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<ServiceItemClearResult> ComputeAllItemClearResult(Context ctx);

        /// <summary>
        /// 计算单项清理项清理结果
        /// </summary>
        /// <param name="ctx">服务上下文</param>
        /// <param name="serviceItems"> 清理的key</param>
        /// <returns>清理项清理集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ServiceItemClearResult> ComputeServiceItemsClearResult(Context ctx, List<ServiceItem> serviceItems);

        /// <summary>
        /// 检测所有项清理数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<ResultInfo> ValidateAllItems(Context ctx);

        /// <summary>
        /// 校验清理项
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="serviceItems"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<ResultInfo> ValidateItems(Context ctx, List<ServiceItem> serviceItems);

        /// <summary>
        /// 开始清理任务
        /// </summary>
        /// <param name="ctx">服务上下文</param>
        /// <param name="taskId">任务编号</param>
        /// <returns>执行结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo StartTask(Context ctx, int taskId);

        /// <summary>
        /// 更新清理任务
        /// </summary>
        /// <param name="taskId">更新任务编号</param>
        /// <param name="start">是否立即执行</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo UpdateTask(Context ctx, int taskId, bool start);

        /// <summary>
        /// 获取清理任务明细
        /// </summary>
        /// <param name="ctx">服务上下文</param>
        /// <param name="taskId">清理任务Id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ClearServiceTaskInfo GetTaskInfoById(Context ctx, int taskId);

        /// <summary>
        /// 测试运行清理任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ResultInfo<string> StartTestRunClearTask(Context ctx, int taskId);

        /// <summary>
        /// 停止测试线程
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskThreaId"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SotpTestRunClearTask(Context ctx, string taskThreaId);

        /// <summary>
        /// 云巡检项信息订阅
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ResultInfo IsSubscribed(Context ctx);

        /// <summary>
        /// 订阅云盾服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ResultInfo SubscribService(Context ctx);

        /// <summary>
        /// 获取云盾巡检服务订阅消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ResultInfo<string> GetNeedSubscribedMessage(Context ctx);

        /// <summary>
        /// 获取云盾开启服务提示
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<string> GetRemindStartServiceMessage(Context ctx);

        /// <summary>
        /// 轻应用设置云盾服务开启提示为已读
        /// </summary>
        /// <param name="ctx"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetStartServiceMessageIsShow(Context ctx);

        /// <summary>
        /// 设置订阅消息以查看
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo SetSubscribedMessageIsShow(Context ctx);

        /// <summary>
        /// 获取清理任务提示
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ResultInfo<string> GetClearTaskMessage(Context ctx);

        /// <summary>
        /// 设置云巡检清理任务已读
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ResultInfo SetClearTaskMessageIsReady(Context ctx, string taskId = null);
    }

}
