using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.Deploy
{
    /// <summary>
    /// Node discovery and host address lookup. The GetAppHostNodeList overloads take no Context, so
    /// they do not depend on the calling user. isRefresh forces the node list to be reloaded
    /// instead of served from cache. GetHostIp and GetHostIpByHostName both return the internal IP
    /// and internal port as one string.
    /// </summary>
    [ServiceContract]
    public interface IDeployService
    {
        /// <summary>
        /// 获取文件服务器
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        HTTPFileServer GetHttpCommonFileServer();

        /// <summary>
        /// 获取云盾调用节点列表
        /// </summary>
        /// <param name="isRefresh">是否刷新缓存：无特殊情况，不刷新</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<AppHostNode> GetAppHostNodeList(bool isRefresh);

        /// <summary>
        /// 获取云盾调用节点列表
        /// </summary>
        /// <param name="isRefresh"></param>
        /// <param name="isSiteInfo"></param>
        /// <returns></returns>
        [OperationContract(Name = "GetAppHostNodeListWithSiteInfo")]
        [FaultContract(typeof(ServiceFault))]
        List<AppHostNode> GetAppHostNodeList(bool isRefresh, bool isSiteInfo);

        /// <summary>
        /// 根据类型获取云盾调用节点列表
        /// </summary>
        /// <param name="isRefresh"></param>
        /// <param name="hostNodeType"></param>
        /// <returns></returns>
        [OperationContract(Name = "GetAppHostNodeListByType")]
        [FaultContract(typeof(ServiceFault))]
        List<AppHostNode> GetAppHostNodeList(bool isRefresh, HostNodeType hostNodeType);

        /// <summary>
        /// 刷新节点的IP
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="hostId"></param>
        /// <param name="hostName"></param>
        /// <param name="strIps"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo RefreshHostIp(Context ctx, string hostId, string hostName, string[] strIps);

        /// <summary>
        /// 获取节点内部IP+内部端口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="hostId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ResultInfo<string> GetHostIp(Context ctx, string hostId);

        /// <summary>
        /// 获取节点内部IP+内部端口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="hostName"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<string> GetHostIpByHostName(Context ctx, string hostName);
    }
}
