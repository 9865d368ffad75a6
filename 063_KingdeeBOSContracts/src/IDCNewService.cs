using System;
using System.ServiceModel;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 数据中心服务接口
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IDCNewService
    {
        /// <summary>
        /// 通过数据中心Id获取Guid
        /// </summary>
        /// <param name="dataCenterId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetGlobalDCID(string dataCenterId);

        /// <summary>
        /// 通过上下文环境获取数据中心的Guid
        /// </summary>
        /// <param name="businessCtx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetGlobalDCIDByContext(Context businessCtx);

        /// <summary>
        /// 获取datacenter的信息
        /// </summary>
        /// <param name="dataCenterId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        UploadFullDCInfo GetUploadFullDCInfo(string dataCenterId);

        /// <summary>
        /// 修改上传时间
        /// </summary>
        /// <param name="dataCenterId"></param>
        /// <param name="uploadDate"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void ChangeUploadDate(string dataCenterId, DateTime? uploadDate);

        /// <summary>
        /// 保存数据中心的信息
        /// </summary>
        /// <param name="dataCenterId">dc id</param>
        /// <param name="ptNo">机型，默认为空[混合编排]</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SaveDataCenterInfo(string dataCenterId, string ptNo = "");

        /// <summary>
        /// 取得当前ISV标识
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ISV GetCurrentISV();

        /// <summary>
        /// 获取机器标识(包含子账套)
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ClientMcInfo GetMCInfoByClient();

        /// <summary>
        /// 保存ISV标识
        /// </summary>
        /// <param name="isvInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool SaveISV(ISV isvInfo);

        /// <summary>
        /// 是否为公有云环境
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsPublicCloud();

        /// <summary>
        /// 获取租户级参数，目前当私有云为物理多租户时需要获取租户参数
        /// </summary>
        /// <param name="mcInfo">只需要给DbIntId赋值</param>
        /// <param name="dataCenterId">dc id</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ClientMcInfo GetMCTenatInfoByClient(ClientMcInfo mcInfo, string dataCenterId);

        #region Synchronized

        /// <summary>
        /// 根据应用包标识获取开发编码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pkgId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetDevCodeFromPkgId(Context ctx, string pkgId);

        /// <summary>
        /// 判断应用包是否为原厂应用包
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pkgId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsKingdeeIsv(Context ctx, string pkgId);


        /// <summary>
        /// 判断是否相同应用,当前环境isv为空时，使用0600
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pkgId">待校验的应用包标识</param>
        /// <param name="currentISV">当前应用标识</param>
        /// <param name="devCode">开发编码</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsSameIsv(Context ctx, string pkgId, string currentISV, string devCode);

        #endregion
    }
}
