/*
 * Proxy for the management-center deployment service. Each method forwards to the inherited
 * ExecuteService with an operation name and the arguments listed after it, then returns the typed
 * reply. Besides connection and license checks, it covers synchronisation with a master management
 * center, starting and stopping the monitor job, cache updates and listing application host nodes.
 * SetTimeOut changes the inherited TimeOut on this instance, and no other method here touches it.
 * The service name is a compile-time constant read by both ServiceName and OnSetServiceName.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.BusinessEntity.ManageCenter;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 管控中心服务
    /// </summary>
   public class MCDeployServiceProxy : RouterServiceProxy, IMCDeployServiceProxy, IAbstractProxy
    {
        private const string _serviceName = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.MCDeployService";

        /// <summary>
        /// 服务名
        /// </summary>
        protected override string ServiceName
        {
            get
            {
                return _serviceName;
            }
        }

        /// <summary>
        /// 设置服务名
        /// </summary>
        protected override void OnSetServiceName()
        {
            this.serviceName = _serviceName;
        }

        /// <summary>
        /// 设置超时时间,单位-秒
        /// </summary>
        public void SetTimeOut(int seccond)
        {
            // The argument is whole seconds. TimeSpan carries the excess into minutes and hours,
            // so 90 becomes 00:01:30, and a negative value gives a negative span.
            this.TimeOut = new TimeSpan(0, 0, seccond);
        }

        /// <summary>
        /// 测试是否是管控中心
        /// </summary>
        public ResultInfo TestConnectIsMC()
        {
            return ExecuteService<ResultInfo>("TestConnectIsMC");
        }

        /// <summary>
        /// 从主管控地址同步数据
        /// </summary>
        /// <param name="isAsynced">是否异步执行</param>
        /// <returns>如果是同步执行，则返回空字符串，否则返回同步任务的句柄，即handleId</returns>
        public ResultInfo<string> StartSynchronizationFromMasterMC(string masterMCUrl = null, string tag = null, bool isAsynced = false)
        {
            // All three arguments are sent even when left at their defaults. An omitted
            // masterMCUrl or tag goes across as null, and an omitted isAsynced as false.
            return ExecuteService<ResultInfo<string>>("StartSynchronizationFromMasterMC", masterMCUrl, tag, isAsynced);
        }

        public ResultInfo<string> SetOffLineFromDistributed(string masterMCUrl = null, bool isAsynced = false)
        {
            return ExecuteService<ResultInfo<string>>("SetOffLineFromDistributed", masterMCUrl, isAsynced);
        }

        /// <summary>
        /// Takes a handleId string, the kind that the StartSynchronizationFromMasterMC doc comment
        /// says an asynchronous run returns, and reports on that run as an AsyncExecuteResult.
        /// </summary>
        public AsyncExecuteResult GetAsyncSynchronizationResultFromMcUrl(string handleId)
        {
            return ExecuteService<AsyncExecuteResult>("GetAsyncSynchronizationResultFromMcUrl", handleId);
        }

        public MCDataCenterState GetManagementDataCenterState()
        {
            return ExecuteService<MCDataCenterState>("GetManagementDataCenterState");
        }

        public string GetManagementProductVer()
        {
            return ExecuteService<string>("GetManagementProductVer");
        }

        /// <summary>
        /// 验证管控服务器的License是否合法
        /// </summary>
        public ResultInfo ValidateMCLic()
        {
            return ExecuteService<ResultInfo>("ValidateMCLic");
        }

        /// <summary>
        /// 判断是否为本地应用服务器
        /// </summary>
        public ResultInfo IsLocalAppHost(string hostId)
        {
            return ExecuteService<ResultInfo>("IsLocalAppHost");
        }

        /// <summary>
        /// 启动管控监测任务
        /// </summary>
        public ResultInfo StartMonitiorJob()
        {
            return ExecuteService<ResultInfo>("StartMontiorJob");
        }

        /// <summary>
        /// 停止管控监测任务
        /// </summary>
        public ResultInfo StopMonitiorJob()
        {
            return ExecuteService<ResultInfo>("StopMontiorJob");
        }

        /// <summary>
        /// 获取所有产品的服务器节点
        /// </summary>
        public string GetAllAppServerHosts()
        {
            // Returns the hosts as one plain string. GetAllAppHostNodeList gives typed AppHostNode
            // entries instead.
            return ExecuteService<string>("GetAllAppServerHosts");
        }

        public ResultInfo UpdateCache(List<McUpdateCacheItem> upCacheItems)
        {
           // Sends the whole McUpdateCacheItem list in one call; the proxy neither filters nor
           // checks the items.
           return ExecuteService<ResultInfo>("UpdateCache", upCacheItems);
        }

        public ResultInfo TimerTaskSchedulerRun()
        {
            return ExecuteService<ResultInfo>("TimerTaskSchedulerRun");
        }

        public List<AppHostNode> GetAllAppHostNodeList(bool isRefresh)
        {
            // isRefresh is forwarded unchanged. GetAppHostNodeList takes the same flag and sends a
            // HostNodeType after it.
            return ExecuteService<List<AppHostNode>>("GetAllAppHostNodeList", isRefresh);
        }

        public List<AppHostNode> GetAppHostNodeList(bool isRefresh, HostNodeType hostNodeType)
        {
            return ExecuteService<List<AppHostNode>>("GetAppHostNodeList", isRefresh, hostNodeType);
        }
    }
}
