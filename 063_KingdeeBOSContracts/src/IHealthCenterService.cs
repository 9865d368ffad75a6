using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 服务器巡检助手-健康中心
    /// </summary>
    [ServiceContract]
    public interface IHealthCenterService
    {
        /// <summary>
        /// 执行自定义命令任务
        /// </summary>
        /// <param name="mgCtx">上下文</param>
        /// <param name="command">脚本命令</param>
        /// <param name="paramters">命令参数</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<string> ExcuteCommad(Context mgCtx, string command, Dictionary<string, string> paramters);

        /// <summary>
        /// 设置命令执行结果
        /// </summary>
        /// <param name="mgCtx">上下文对象</param>
        /// <param name="taskId">命令任务id</param>
        /// <param name="result">命令执行结果</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ResultInfo SetExcuteCommadResult(Context mgCtx, string taskId, ResultInfo<string> result);

        /// <summary>
        /// 试探性的从消息中心拿取任务命令并执行
        /// 如果缓存和消息中心没有命令，直接返回；如果有则执行
        /// </summary>
        /// <param name="hostId">主机标识</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<TaskCommandInfo> TryGetTaskCommandFormMC(string hostId);

        /// <summary>
        /// 获取健康中心巡检数据
        /// </summary>
        /// <param name="mgCtx"></param>
        /// <param name="hostid"></param>
        /// <param name="hostType"></param>
        /// <param name="dataType"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ResultInfo<JSONArray> GetHealthCenterDatas(Context mgCtx, string hostid, string hostType, string dataType, Dictionary<string, string> parameters = null);

        /// <summary>
        /// 获取所有产品的产品信息
        /// </summary>
        /// <param name="mgCtx"></param>
        /// <returns></returns>
        ResultInfo<JSONObject> GetProductInfos(Context mgCtx);

        /// <summary>
        /// 获取在线报表
        /// </summary>
        /// <param name="mgCtx"></param>
        /// <param name="isOnline"></param>
        /// <returns></returns>
        ResultInfo<JSONObject> GetCloudReportData(Context mgCtx, bool isOnline = true);
    }
}
