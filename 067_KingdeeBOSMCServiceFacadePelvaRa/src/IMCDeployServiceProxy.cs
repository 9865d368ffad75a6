using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.ManageCenter;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 管理服务器代理
    /// </summary>
    public interface IMCDeployServiceProxy : IAbstractProxy
    {
        /// <summary>
        /// 设置超时时间
        /// </summary>
        /// <param name="seccond"></param>
        void SetTimeOut(int seccond);
        #region 数据同步相关

        /// <summary>
        /// 测试连接是否是管理中心
        /// </summary>
        /// <returns></returns>
        ResultInfo TestConnectIsMC();

        /// <summary>
        /// 从指定的MCUrl中开始同步数据
        /// </summary>
        /// <returns>方法执行结果信息</returns>
        ResultInfo<string> StartSynchronizationFromMasterMC(string  masterMCUrl = null, string tag = null, bool isAsynced=false);

        /// <summary>
        /// 禁用本地产品数据（禁用本地产品数据，使其失效）
        /// </summary>
        /// <param name="masterMCUrl"></param>
        /// <returns></returns>
        ResultInfo<string> SetOffLineFromDistributed(string masterMCUrl = null, bool isAsynced = false);

        /// <summary>
        /// 获取指定主控台进行数据同步作业结果
        /// </summary>
        /// <param name="handleId"></param>
        /// <returns></returns>
        AsyncExecuteResult GetAsyncSynchronizationResultFromMcUrl(string handleId);

        #endregion
        /// <summary>
        /// 获得管理中心数据中心的状态
        /// </summary>
        /// <returns></returns>
        MCDataCenterState GetManagementDataCenterState();

        /// <summary>
        /// 获得管理中心的产品版本号
        /// </summary>
        /// <returns></returns>
        string GetManagementProductVer();

        /// <summary>
        /// 验证管理中心授权
        /// </summary>
        /// <returns></returns>
        ResultInfo ValidateMCLic();

        /// <summary>
        /// 验证是否为本地应用服务器主机：与当前管控台同一部署目录下发的应用服务器主机
        /// </summary>
        /// <param name="hostId"></param>
        /// <returns></returns>
        ResultInfo IsLocalAppHost(string hostId);

        /// <summary>
        /// 启动监控作业
        /// </summary>
        /// <returns></returns>
        ResultInfo StartMonitiorJob();

        /// <summary>
        /// 终止监控作业
        /// </summary>
        /// <returns></returns>
        ResultInfo StopMonitiorJob();


        /// <summary>
        /// 获得所有应用服务器主机信息（string本身即为json序列化后的List&lt;AppHostNode>）
        /// </summary>
        /// <returns></returns>
        string GetAllAppServerHosts();

        /// <summary>
        /// Sends a batch of cache-update items to the management console in one call and returns a
        /// single ResultInfo for the whole list. The console side decides what an empty list means,
        /// since nothing here checks for it. The other members in this interface that take optional
        /// arguments default to the console's own master URL when given null, but this method has
        /// no such default. Callers must build the list themselves, and it is passed as a List
        /// rather than a read-only sequence.
        /// </summary>
        ResultInfo UpdateCache(List<McUpdateCacheItem> upCacheItems);

        /// <summary>
        /// 控制台定时任务调度作业
        /// </summary>
        /// <returns></returns>
        ResultInfo TimerTaskSchedulerRun();

        /// <summary>
        /// 获取 当前数据中心下所有应用服务器主机
        /// </summary>
        /// <returns></returns>
        List<Kingdee.BOS.BusinessEntity.CloudHealthCenter.AppHostNode> GetAllAppHostNodeList(bool isRefresh);

        /// <summary>
        /// 获取 符合条件的当前数据中心下的所有应用服务器主机
        /// </summary>
        /// <returns></returns>
        List<Kingdee.BOS.BusinessEntity.CloudHealthCenter.AppHostNode> GetAppHostNodeList(bool isRefresh, Kingdee.BOS.BusinessEntity.CloudHealthCenter.HostNodeType hostNodeType);





    }
}
