/*
 * Declares a WCF service contract for software packages, marked obsolete with a pointer to a
 * replacement interface. Package files go into Import as streams keyed by string, while Start and
 * Remove act on lists of package ids, and all three return a ResultInfo carrying ConflictInfo.
 * Other operations get, set and rebuild the shared FTP file server, and write or read package
 * logs. Every operation declares ServiceFault as its fault contract.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;

using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 反序列化软件包文件
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    [System.Obsolete("本'类、方法'将废除，请使用： Kingdee.BOS.MC.Contracts.IPackageService")]
    public interface IPackageService
    {
        /// <summary>
        /// Takes only the context and returns nothing. Unlike RebuildCommonFileServer, it gives
        /// back no ResultInfo, so a caller learns of a failure only through the declared
        /// ServiceFault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void Initialize(Context ctx);

        /// <summary>
        /// Has the same shape as Initialize but is a separate operation. The contract sets no order
        /// between the two, so any required sequence must come from callers or the implementation.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void InitializeKernalRunTime(Context ctx);

        /// <summary>
        /// 重建通用文件服务器
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo RebuildCommonFileServer(Context ctx);

        /// <summary>
        /// 初始化：添加指定软件包文件
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="dctPackageFiles">要添加的软件包集合</param>
        /// <returns>所添加的软件包的内码集合</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<ConflictInfo> Import(Context ctx, Dictionary<string, Stream> dctPackageFiles);

        /// <summary>
        /// 开始产品
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="pkgIdCollection">软件包ID集合</param>
        /// <returns>冲突结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<ConflictInfo> Start(Context ctx, List<string> pkgIdCollection, int actionType = 0);

        /// <summary>
        /// 终止产品
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="pkgIdCollection">软件包ID集合</param>
        /// <returns>冲突结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<ConflictInfo> Remove(Context ctx, List<string> pkgIdCollection);

        /// <summary>
        /// 获取通用的文件服务器信息
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        FTPFileServer GetCommonFileServer();

        /// <summary>
        /// 设置通用的文件服务器信息，在设置前，需要检查该文件服务器的账号、密码、域名是否为空，若为空则抛出异常，不允许执行设置
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetCommonFileServer(FTPFileServer commonFileServer);

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <remarks>
        /// 注意对日志描述字段长度管理。
        /// 本应该在此处追加KSQL_USERID=xxx到当前Ctx的内存，但由于不是位置参数类型Context，需要由调用者追加
        /// </remarks>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WritePackageLog(Context ctx, string prdPkgId, string operationId, string logDescription, string extPkgId = null, bool bToLogFile = false);


        /// <summary>
        /// 查询当前产品包正在处理的日志记录
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string QueryProcessingPackageLog(Context ctx);

        /// <summary>
        /// 查询当前产品包正在处理的日志记录
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string QueryPackageLog(Context ctx, string logFileName);
    }
}
