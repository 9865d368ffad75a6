using Kingdee.BOS.ServiceFacade.PelvaRa;
using System.IO;
using System.Collections.Generic;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.ServiceFacade.BrariRia;
using System;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Package.ProductModel;
namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 
    /// <remarks>
    /// description: 
    /// 1、安装包管理服务的远程调用代理
    /// 2、包含了安装包导入、安装、创建业务中心的远程调用方法
    /// </remarks>
    /// </summary>
    public class PackageMgtServiceProxy : BaseServiceProxy
    {
        /// <summary>
        /// 服务名
        /// </summary>
        protected override string ServiceName
        {
            // The service is addressed by this exact string, so it has to match the server stub's
            // type name; renaming the server class without changing this breaks every call in the
            // proxy.
            get { return "Kingdee.BOS.MC.ServiceFacade.ServicesStub.PackageMgtService"; }
        }

        /// <summary>
        /// 创建云业务中心
        /// </summary>
        /// <param name="dc"></param>
        /// <returns></returns>
        public SqlServerDataCenterInfo CreateBusinessDC(SqlServerDataCenterInfo dc)
        {
            // This calls the remote operation "BeginCreateBusinessDC", not "CreateBusinessDC", and
            // always passes no callback, so progress cannot be observed here.
            return ExecuteByQuery<SqlServerDataCenterInfo>("BeginCreateBusinessDC", null, dc);
        }

        /// <summary>
        /// 通过应用ID，得到该应用的数据中心上下文
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public Context GetDataCenterContextByNum(string number)
        {
            // The argument goes to the server as a number, even though the summary speaks of an
            // application ID.
            return ExecuteService<Context>("GetDataCenterContextByNum", number);
        }

        /// <summary>
        /// 删除云业务中心
        /// </summary>
        /// <param name="datacenterId"></param>
        /// <returns></returns>
        public bool DeleteBusinessDC(string datacenterId)
        {
            // The server answers with a dictionary, not a bool. If the "RESULT" key is missing,
            // the indexer throws KeyNotFoundException rather than returning false.
            Dictionary<string, object> result = ExecuteService<Dictionary<string, object>>("DeleteBusinessDC", datacenterId);
            // Convert.ToBoolean turns a null value into false, accepts the strings "True" and
            // "False", and throws FormatException on any other string.
            return Convert.ToBoolean(result["RESULT"]);
        }

        /// <summary>
        /// This is the replacement named by the Obsolete attribute on InstallMCPackage. With a null
        /// callback, ExecuteByQuery is given no way to report progress.
        /// </summary>
        public InstallationResult InstallMCPkg(Context mgmt, InstallationArg arg, QueryCallback callback = null)
        {
            return ExecuteByQuery<InstallationResult>("InstallMCPkg", callback, mgmt, arg);
        }

        /// <summary>
        /// 业务中心安装包前期验证安装包是否可用；1> 安装包依赖，2> 版本对比
        /// </summary>
        /// <param name="mgmt"></param>
        /// <param name="dcId">运行安装包的业务中心ID</param>
        /// <param name="manifests">要验证的安装包</param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public StartResult ValidateToInstallPkg(Context mgmt, string dcId, List<Manifest> manifests, QueryCallback callback = null)
        {
            // The order of arguments is part of the remote contract (mgmt, dcId, manifests).
            // Reordering them here without changing the server breaks the call.
            return ExecuteByQuery<StartResult>("ValidateToInstallPkg", callback, mgmt, dcId, manifests);
        }

        /// <summary>
        /// 导入安装包
        /// </summary>
        /// <param name="mgmt"></param>
        /// <param name="arg"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public ImportResult ImportPkg(Context mgmt, ImportArg arg, QueryCallback callback = null)
        {
            return ExecuteByQuery<ImportResult>("ImportPkg", callback, mgmt, arg);
        }

        /// <summary>
        /// 已导入安装包列表
        /// </summary>
        /// <param name="mgmt"></param>
        /// <returns></returns>
        public List<StartPkgInfo> GetImportedPacakges(Context mgmt)
        {
            return ExecuteService<List<StartPkgInfo>>("GetImportedPacakges", mgmt);
        }

        /// <summary>
        /// 升级安装包
        /// </summary>
        /// <param name="mgmt"></param>
        /// <param name="arg"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public StartResult StartPkg(Context mgmt, StartArg arg, QueryCallback callback = null)
        {
            // StartPkg and ApplyPkgsInSite both return a StartResult, whereas the older
            // ApplyPackage only returns a bool.
            return ExecuteByQuery<StartResult>("StartPkg", callback, mgmt, arg);
        }

        /// <summary>
        /// 将多个MC(平台级)安装包安装到数据中心
        /// </summary>
        /// <param name="mgctx">管理中心上下文</param>
        /// <param name="pkgNames">安装包名称集合</param>
        /// <param name="streams">安装包文件流</param>
        /// <param name="callback"></param>
        /// <returns></returns>
        [Obsolete("请使用InstallMCPkg")]
        public bool InstallMCPackage(Context mgctx, string[] pkgNames, Stream[] streams, QueryCallback callback = null)
        {
            // The pkgNames and streams arrays are sent as separate parameters, so their elements
            // are expected to pair up by index. This proxy does not check that the two lengths
            // match.
            return ExecuteByQuery<bool>("InstallMCPackage", callback, mgctx, pkgNames, streams);
        }

        /// <summary>
        /// 将MC(平台级)安装包导入
        /// <remarks>
        /// description: 
        /// 文件获取方式：　
        /// 1、通过文件路径
        /// 2、通过URI路径
        /// </remarks>
        /// </summary>
        /// <param name="pkgName">安装包文件路径</param>
        /// <param name="callback">回调方法，用在暂缓使用</param>
        /// <returns>
        /// 导入成功返回True，否则抛出错误信息
        /// </returns>
        [Obsolete("请使用ImportPkg")]
        public bool ImportPackage(string pkgName, Stream stream, QueryCallback callback = null)
        {
            return ExecuteByQuery<bool>("ImportPackage", callback, pkgName, stream);
        }

        /// <summary>
        /// 将多个MC(平台级)安装包导入
        /// <remarks>
        /// description: 
        /// 文件获取方式：　
        /// 1、通过文件路径
        /// 2、通过URI路径
        /// </remarks>
        /// </summary>
        /// <param name="pkgNames">安装包文件路径</param>
        /// <param name="callback">回调方法，用在暂缓使用</param>
        /// <returns>
        /// 导入成功返回True，否则抛出错误信息
        /// </returns>
        [Obsolete("请使用ImportPkg")]
        public bool ImportPackages(string[] pkgNames, Stream[] streams, QueryCallback callback = null)
        {
            // As with InstallMCPackage, names and streams pair up by position, so the arrays must
            // be the same length and in the same order.
            return ExecuteByQuery<bool>("ImportPackages", callback, pkgNames, streams);
        }

        /// <summary>
        /// 判断MC SERVER端是否存在安装包文件，此方法为远端调用
        /// </summary>
        /// <param name="pkgFile"></param>
        /// <returns></returns>
        public bool UriCanAccess(string pkgFile)
        {
            // The check runs on the server, so a path that exists only on the client machine still
            // reports false.
            return ExecuteService<bool>("UriCanAccess", pkgFile);
        }

        /// <summary>
        /// 导入一个通过路径获取的安装包
        /// </summary>
        /// <param name="pkgFile">安装包路径(可以为路径或URI地址)</param>
        /// <param name="callback">回调函数</param>
        /// <returns></returns>
        [Obsolete("请使用ImportPkg")]
        public bool ImportPackageByPkgFile(string pkgFile, QueryCallback callback = null)
        {
            return ExecuteByQuery<bool>("ImportPackageByPkgFile", callback, pkgFile);
        }

        /// <summary>
        /// 导入安装
        /// <remarks>
        /// description: 安装一个安装包
        /// </remarks>
        /// </summary>
        /// <param name="datacenterId">部署的数据中心Id</param>
        /// <param name="packageId">安装包Id</param>
        /// <param name="callback">回调方法，用于查看安装状态</param>
        /// <returns></returns>
        [Obsolete("请使用StartPkg")]
        public bool ApplyPackage(string datacenterId, string packageId, QueryCallback callback = null)
        {
            return ExecuteByQuery<bool>("ApplyPackage", callback, datacenterId, packageId);
        }

        /// <summary>
        /// 批量导入安装
        /// <remarks>
        /// description: 批量安装多个安装包
        /// </remarks>
        /// </summary>
        /// <param name="datacenterId">部署的数据中心Id(有多个可用；分隔</param>
        /// <param name="packageIds">安装包的Id列表(去重，确认后传递)</param>
        /// <param name="callback">回调方法,直接填NULL即可</param>
        /// <returns></returns>
        public bool ApplyPackages(string datacenterId, string[] packageIds, QueryCallback callback = null)
        {
            // Unlike ApplyPackage, this is not marked Obsolete. datacenterId can carry several IDs
            // separated by semicolons, and packageIds should already be de-duplicated by the
            // caller.
            return ExecuteByQuery<bool>("ApplyPackages", callback, datacenterId, packageIds);
        }

        /// <summary>
        /// 批量删除业务包
        /// <remarks>
        /// description: 批量移除多个业务包
        /// </remarks>
        /// </summary>
        /// <param name="datacenterId">部署的数据中心Id(有多个可用；分隔)</param>
        /// <param name="packagesIds">要移除的业务包ID列表</param>
        public bool RemovePackage(string datacenterId, string[] packagesIds)
        {
            // No callback is passed, so removal cannot report progress. The call blocks until the
            // server returns.
            return ExecuteByQuery<bool>("RemovePackage", null, datacenterId, packagesIds);
        }

        /// <summary>
        /// 将安装包部署到站点。部署前需要确保两种情况：
        /// （1）所有的安装包都已经成功导入（保存） KDPackage；
        /// （2）所有部署请求将要上传的文件（zip）已经上传成功（保存）；
        /// 
        /// 部署过程中，要创建或获取安装环境的上下文信息（Context）
        /// </summary>
        /// <param name="mgmt">当前用户的管理中心上下文</param>
        /// <param name="batchNum">安装的批次号</param>
        /// <param name="pkgIds">所有的安装包，自定义安装方案与构建安装方案 （只传依赖包）</param>
        /// <param name="item">安装方案(自定义安装与构建安装使用的参数)</param>
        /// <param name="callback">回调函数(X)<bool>的形式</param>
        public StartResult ApplyPkgsInSite(Context mgmt, string batchNum, bool runSameVer, List<string> pkgIds, InstallItem item, QueryCallback callback = null)
        {
            // runSameVer is sent between batchNum and pkgIds, and its position must match the
            // server signature. The package imports and zip uploads described above have to finish
            // before this call.
            return ExecuteByQuery<StartResult>("ApplyPkgsInSite", callback, mgmt, batchNum, runSameVer, pkgIds, item);
        }

        /// <summary>
        /// 获取已经安装的包信息
        /// </summary>
        /// <param name="dcId">数据中心id</param>
        /// <returns></returns>
        public List<InstalledPackage> GetInstalledPackages(string dcId)
        {
            return ExecuteService<List<InstalledPackage>>("GetInstalledPackages", dcId);
        }

        /// <summary>
        /// 发布解决方案时，传入解决方案的程序包
        /// </summary>
        /// <param name="mgmt"></param>
        /// <param name="batchNum"></param>
        /// <param name="manifest"></param>
        /// <param name="package"></param>
        /// <returns></returns>
        public bool SaveSuperComboPack(Context mgmt, string batchNum, Manifest manifest, CompositePackage package)
        {
            // Manifest and CompositePackage are sent as XML strings instead of objects, so the
            // server has to deserialize them with a compatible serializer.
            string manifestXml = Serializer.SerializeToXml(manifest);
            string packageXml = Serializer.SerializeToXml(package);
            return ExecuteService<bool>("SaveSuperComboPack", mgmt, batchNum, manifestXml, packageXml);
        }

        /// <summary>
        /// 执行supercombo的安装包时，需要包解压到指定目录
        /// </summary>
        /// <param name="mgmt"></param>
        /// <param name="batchNum"></param>
        /// <param name="dcId"></param>
        /// <param name="mainfest"></param>
        /// <returns></returns>
        public bool UpdateSuperInfoInDC(Context mgmt, string batchNum, string dcId, Manifest mainfest)
        {
            // The manifest goes over the wire as XML text, the same way as in SaveSuperComboPack.
            string mainfestXml = Serializer.SerializeToXml(mainfest);
            return ExecuteService<bool>("UpdateSuperInfoInDC", mgmt, batchNum, dcId, mainfestXml);
        }

        /// <summary>
        /// 获取管理中心与数据中心组成的站点信息
        /// </summary>
        /// <param name="dcId">在平台运营中，指定数据中心ID才有用</param>
        /// <returns></returns>
        public List<SiteInfo> GetBizSites(string dcId = null)
        {
            // A null dcId is sent as is, and the summary says only platform operation makes use of
            // it.
            return ExecuteService<List<SiteInfo>>("GetBizSites", dcId);
        }

        /// <summary>
        /// 获取站点的安装包集合
        /// </summary>
        /// <param name="siteType"></param>
        /// <returns></returns>
        public List<StartPkgInfo> GetSitePkgSets(SiteInfoType siteType)
        {
            return ExecuteService<List<StartPkgInfo>>("GetSitePkgSets", siteType);
        }

        /// <summary>
        /// 开始安装包安装日志
        /// </summary>
        /// <param name="argObj"></param>
        /// <returns></returns>
        public string LogBeginInstallPkg(string argObj)
        {
            // The log calls swallow every exception and return an empty string, so a logging
            // failure never interrupts the install. Callers cannot tell a failure apart from an
            // empty reply.
            try
            {
                // The remote operation carries an "Ex" suffix that the method name does not have.
                return ExecuteService<string>("LogBeginInstallPkgEx", argObj);
            }
            catch (Exception ex) { Log.Logger.Error("", "PackageMgtServiceProxy.LogBeginInstallPkg Fail!", ex); }
            return string.Empty;
        }

        /// <summary>
        /// 报告安装过程
        /// </summary>
        /// <param name="argObj"></param>
        /// <returns></returns>
        public string LogReportInstall(string argObj)
        {
            try
            {
                return ExecuteService<string>("LogReportInstallEx", argObj);
            }
            catch (Exception ex) { Log.Logger.Error("", "PackageMgtServiceProxy.LogReportInstall Fail!", ex); }
            return string.Empty;
        }

        /// <summary>
        /// 完成安装包日志
        /// </summary>
        /// <param name="argObj"></param>
        /// <returns></returns>
        public string LogCompleteInstallPkg(string argObj)
        {
            try
            {
                return ExecuteService<string>("LogCompleteInstallPkgEx", argObj);
            }
            catch (Exception ex) { Log.Logger.Error("", "PackageMgtServiceProxy.LogCompleteInstallPkg Fail!", ex); }
            return string.Empty;
        }

        /// <summary>
        /// 服务器端获取的服务器本地安装日志路径
        /// </summary>
        /// <returns></returns>
        public string GetLocalInstallLogPath()
        {
            try
            {
                // If the call fails, the empty string returned is indistinguishable from a server
                // that has no log path.
                return ExecuteService<string>("GetLocalInstallLogPath");
            }
            catch (Exception ex) { Log.Logger.Error("", "PackageMgtServiceProxy.GetLocalInstallLogPath Fail!", ex); }
            return string.Empty;
        }

        /// <summary>
        /// 初始化站点环境
        /// </summary>
        /// <param name="dynParams">需要初始化的账套中心类型及参数</param>
        /// <returns>true:初始化成功，false：初始化失败，需要执行安装补丁操作后重试</returns>
        public DynInitParams InitSiteEnvment(DynInitParams dynParams)
        {
            // The return comment speaks of true and false, but the method returns the
            // DynInitParams object that the server fills in.
            return ExecuteService<DynInitParams>("InitSiteEnvment", dynParams);
        }

        /// <summary>
        /// 获取所有环境的版本信息(组件版本/站点版本)
        /// </summary>
        /// <returns></returns>
        public List<EnvVersion> GetEnvVersion(EnvVersionParam VersionArgs)
        {
            return ExecuteService<List<EnvVersion>>("GetEnvVersion", VersionArgs);
        }
        
        /// <summary>
        /// 逻辑包包及补丁安装包的当前状态
        /// </summary>
        /// <param name="Args"></param>
        /// <returns></returns>
        public List<RequairPackageState> GetEnvRequestPackage(PatchRequestParam Args)
        {
            return ExecuteService<List<RequairPackageState>>("GetEnvRequestPackage", Args);
        }
        
    }
}
