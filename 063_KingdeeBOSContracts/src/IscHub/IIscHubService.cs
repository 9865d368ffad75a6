using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.Objects.IscHub;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts.IscHub
{
    /// <summary>
    /// 事件中心服务
    /// </summary>
    public interface IIscHubService
    {
        /// <summary>
        /// 获取区域事件绑定的方案（参数为空）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="operationKey"></param>
        /// <returns></returns>
        List<EventBindingModel> GetEventBinding(Context ctx, string formId, string operationKey);

        /// <summary>
        /// 获取事件中心中与前台事件绑定的方案
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        List<EventBindingModel> GetEventBindings(Context ctx);


        /// <summary>
        /// 更新日志的处理状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dataId"></param>
        /// <param name="resultData"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        bool UpdateLogDataStatus(Context ctx, string dataId, string resultData, string status);

        /// <summary>
        /// 获取事件中心服务器本地缓存 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="serverId"></param>
        /// <returns></returns>
        IscCQServer GetServerByServerId(Context ctx, string serverId);

        /// <summary>
        /// 获取服务器授权码 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="appId"></param>
        /// <returns></returns>
        string GetAccessKeyData(Context ctx, string appId, string cipherText);

        /// <summary>
        /// 测试连通性
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseUrl"></param>
        /// <param name="reqData"></param>
        /// <returns></returns>
        HttpOperationResult DoConnTest(Context ctx, string baseUrl, string reqData);

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="reqPram">请求参数</param>
        /// <returns></returns>
        HttpEventHandleResult SendLogData(Context ctx, EventHandleReqParam reqPram);

        /// <summary>
        /// 清楚事件中心缓存
        /// </summary>
        /// <param name="ctx"></param>
        void ClearIscHubCache(Context ctx);
    }
}
