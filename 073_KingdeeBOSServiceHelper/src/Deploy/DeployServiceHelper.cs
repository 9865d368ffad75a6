/*
 * Reads deployment information, such as the common HTTP file server and the application host
 * nodes, and refreshes or looks up host IPs through an IDeployService proxy. Each method creates
 * the proxy with the caller's Context and closes it in finally. The file-server and host-list
 * calls use the Context only to create the proxy, while the IP methods also pass it to the
 * service.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Deploy;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.Deploy
{
    public class DeployServiceHelper
    {
        /// <summary>
        /// 获取Http文件服务器信息
        /// </summary>
        public static HTTPFileServer GetHttpCommonFileServer(Context ctx)
        {
            // The service call takes no arguments, so ctx matters here only for creating the
            // proxy.
            IDeployService service = ServiceFactory.GetService<IDeployService>(ctx);
            try {
                return service.GetHttpCommonFileServer();
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }
        //获取主机节点列表
        public static List<AppHostNode> GetAppHostNodeList(Context ctx,bool isRefresh)
        {
            // First of three GetAppHostNodeList overloads. The compiler picks among them by the
            // extra argument: none, a bool isSiteInfo, or a HostNodeType. In all three, isRefresh
            // is forwarded unchanged.
            IDeployService service = ServiceFactory.GetService<IDeployService>(ctx);
            try {
                return service.GetAppHostNodeList(isRefresh);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// isSiteInfo is forwarded to the service's matching two-flag overload.
        /// </summary>
        public static List<AppHostNode> GetAppHostNodeList(Context ctx, bool isRefresh,bool isSiteInfo)
        {
            IDeployService service = ServiceFactory.GetService<IDeployService>(ctx);
            try {
                return service.GetAppHostNodeList(isRefresh, isSiteInfo);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// hostNodeType takes the place of isSiteInfo; as in the other overloads, ctx is not passed
        /// to the service call.
        /// </summary>
        public static List<AppHostNode> GetAppHostNodeList(Context ctx, bool isRefresh, HostNodeType hostNodeType)
        {
            IDeployService service = ServiceFactory.GetService<IDeployService>(ctx);
            try {
                return service.GetAppHostNodeList(isRefresh, hostNodeType);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 刷新指定节点的节点IP
        /// </summary>
        /// <param name="hostId">Id</param>
        /// <param name="strIps">IP</param>
        public static ResultInfo RefreshHostIp(Context ctx, string hostId, string hostName, string[] strIps)
        {
            // hostId, hostName and the IP array go over together in one call, and the ResultInfo
            // is returned as the service built it.
            IDeployService service = ServiceFactory.GetService<IDeployService>(ctx);
            try {
                return service.RefreshHostIp(ctx, hostId,hostName, strIps);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 根据HostId获取HOST的IP信息
        /// </summary>
        public static ResultInfo<string> GetHostIp(Context ctx, string hostId)
        {
            // Keyed by hostId; GetHostIpByHostName below does the lookup by host name instead.
            IDeployService service = ServiceFactory.GetService<IDeployService>(ctx);
            try {
                return service.GetHostIp(ctx,hostId);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 根据HostName获取HostIp信息
        /// </summary>
        public static ResultInfo<string> GetHostIpByHostName(Context ctx, string hostName)
        {
            // Returns the service's ResultInfo<string> directly from the try block.
            IDeployService service = ServiceFactory.GetService<IDeployService>(ctx);
            try {
                return service.GetHostIpByHostName(ctx, hostName);
            }
            finally {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
