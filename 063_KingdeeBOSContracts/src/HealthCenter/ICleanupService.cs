using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.HealthCenter
{
    /// <summary>
    /// Tenant cleanup operations exposed over WCF. The optional parameter defaults (an empty
    /// computeTaskId, isRunEnd false) are C# call-site defaults only. A remote caller going through
    /// a generated proxy must pass these values explicitly. An empty computeTaskId returns the
    /// tenant's most recent compute progress. StartComputeSizeTask is expected to run before a
    /// detection task starts.
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface ICleanupService
    {
        /// <summary>
        /// 获取计算大小的任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="computeTaskId">计算大小任务Id，为空获取当前租户最后一次进度</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ComputeSizeResult GetCleaningComputeSizeResult(Context ctx, string computeTaskId = "");

        /// <summary>
        /// 开始计算清理项大小[检测任务开始先调用计算大小]
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<string> StartComputeSizeTask(Context ctx);
       
        /// <summary>
        /// 开始执行清理任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId">用户内码</param>
        /// <param name="parameters">清理服务项参数</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<int> StartClearServiceTask(Context ctx, long userId, Dictionary<string, object> parameters);

        /// <summary>
        /// 获取清理设置(加载上次配置项)
        /// </summary>
        /// <param name="ctx">服务上线文</param>
        /// <param name="userId">用户内码</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        CleanupSetting GetClearSetting(Context ctx, long userId);

        /// <summary>
        /// 保存设置清理任务参数
        /// </summary>
        /// <param name="ctx">服务上下文</param>
        /// <param name="userId">用户内码</param>
        /// <param name="id">参数Id</param>
        /// <param name="val">参数名</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo SaveTaskParameterSetting(Context ctx, long userId, string id,string val);

        /// <summary>
        /// 保存清理项设置
        /// </summary>
        /// <param name="ctx">服务上下文</param>
        /// <param name="userId">用户内码</param>
        /// <param name="id">清理项Id(全部为-1)</param>
        /// <param name="val">清理项名称(字符串)</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo SaveCleanupItemSetting(Context ctx, long userId, string id,string val);

        /// <summary>
        /// 获取清理服务任务的明细
        /// </summary>
        /// <param name="ctx">服务上下文</param>
        /// <param name="taskId">清理任务Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<ClearServiceTaskLAppResult> GetTaskDetailInfo(Context ctx, int taskId);

        /// <summary>
        /// 获取清理服务任务的分页列表
        /// </summary>
        /// <param name="ctx">服务上下文</param>
        /// <param name="isRunEnd">任务是否执行完成</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ClearServiceTaskLAppResult> GetTaskPageList(Context ctx, int startRow, int count, bool isRunEnd=false);

        /// <summary>
        /// 获取正在运行中进度值
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<ClearServiceTaskLAppResult> GetStartServiceTask(Context ctx);

        /// <summary>
        /// 获取轻应用授权用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<string> GetLightAppAuthUserInfo(Context ctx, long userId);

        /// <summary>
        /// 为轻应用授权用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo SetLightAuthAppUser(Context ctx, long userId);
    }
}
