/*
 * Records package deployment progress and forwards web-host management requests for the deploy
 * service. Unless both package ids are null, WritePackageLog first stores the message under
 * "ProcessingLog" in the shared _catchLogMapInfo dictionary, which QueryProcessingPackageLog reads
 * back. It then either appends the text to a log file under DataBase\Log, which QueryPackageLog
 * can read, or writes database rows. The database rows are a header in T_BOS_PRDPKGLOG per package
 * and operation, plus a detail row per data center in T_BOS_PRDPKGLOGdETAIL. The same dictionary
 * caches header ids under "package#operation" keys and maps extension package ids to product
 * package ids, so repeated calls skip those queries. The web-host methods look up a server in
 * KDEnvironment.Current.WebServers by case-insensitive host name, call its ManagementService and
 * copy the outcome into ResultInfo.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DeployService.Contract;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.MC.Contracts;
using Kingdee.BOS.MC.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Package.ProductModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ResultInfo = Kingdee.BOS.BusinessEntity.ResultInfo;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory;
using IDataCenterService = Kingdee.BOS.Contracts.IDataCenterService;
using IDBService = Kingdee.BOS.Contracts.IDBService;

namespace Kingdee.BOS.DeployService
{
    public partial class DeployerService : Kingdee.BOS.Contracts.IPackageService, Kingdee.BOS.MC.Contracts.IPackageService
    {
        public void WritePackageLog(Context ctx, string prdPkgId, string operationId, string logDescription, string extPkgId = null, bool bToLogFile = false, string logFile = null)
        {
            // Both ids null leaves nothing to attach the log to, so even the ProcessingLog cache
            // is not updated; empty strings are not caught here and continue.
            if (prdPkgId == null && extPkgId == null)
            {
                return;
            }
            // Set before either branch, so QueryProcessingPackageLog sees the latest message even
            // when the file or database write later fails or returns early.
            _catchLogMapInfo["ProcessingLog"] = logDescription;
            if (bToLogFile)
            {
                // With no explicit file, the path comes from the data center's LogFileFullPath;
                // once that is non-empty on the returned info, it is reused instead of building a
                // new name.
                if (logFile == null)
                {
                    DataCenterInfo dataCenter = PackageDeployer.GetDataCenter(ctx);
                    if (string.IsNullOrEmpty(dataCenter.DataCenter.LogFileFullPath))
                    {
                        DirectoryInfo directoryInfo = new DirectoryInfo(PackageRepository.PackageDirectory);
                        // The log folder sits beside the package directory: its parent plus
                        // DataBase\Log, created on demand.
                        var dir = Path.Combine(directoryInfo.Parent.FullName,"DataBase","Log");
                        if (!Directory.Exists(dir))
                        {
                            Directory.CreateDirectory(dir);
                        }
                         // File name is the data center name plus the current time to the second,
                         // e.g. DC1_yyyyMMddHHmmss.txt.
                         dataCenter.DataCenter.LogFileFullPath = Path.Combine(dir, String.Format("{0}_{1}.txt", ctx.DataCenterName, DateTime.Now.ToString("yyyyMMddHHmmss")));   
                    }
                    logFile = dataCenter.DataCenter.LogFileFullPath;
                }
                WriteToLogFile(logDescription, logFile);
            }
            else
            {
                // Every exception on the database path is swallowed by the empty catch, so a
                // failed log write never reaches the caller.
                try
                {
                    IDataCenterService dcSvr = ServiceFactory.GetDataCenterService(ctx);
                    // Log tables are read and written through the management data center context,
                    // not the data center in ctx.
                    var mgmt = dcSvr.GetManagementDataCenterContext();
                    IDBService dbsvr = ServiceFactory.GetDBService(mgmt);
                    SqlParam pkgLogId = null;
                    SqlParam pkgId = null;
                    var pkgOpKey = string.Format("{0}#{1}", prdPkgId, operationId);
                    // A cached header id for this package and operation skips the header lookup
                    // and insert entirely.
                    if (_catchLogMapInfo.ContainsKey(pkgOpKey))
                    {
                        pkgLogId = new SqlParam("@FID", DbType.String, _catchLogMapInfo[pkgOpKey]);
                    }
                    else
                    {
                        // Only an extension package id was given, so the owning product package id
                        // is resolved first, from the cache or from T_BOS_COMPOSITEPACKAGEDETAIL.
                        if (string.IsNullOrEmpty(prdPkgId))
                        {
                            if (_catchLogMapInfo.ContainsKey(extPkgId))
                            {
                                prdPkgId = _catchLogMapInfo[extPkgId];
                            }
                            else
                            {
                                SqlParam extPkgIdParam = new SqlParam("@FEXTPACKAGEID", DbType.AnsiString, extPkgId);
                                string sqlGetPkgId = "SELECT FCPID FROM T_BOS_COMPOSITEPACKAGEDETAIL WHERE FEXTPACKAGEID = @FEXTPACKAGEID";

                                DynamicObjectCollection pkgIdResult = dbsvr.ExecuteDynamicObject(mgmt, sqlGetPkgId, null, null, CommandType.Text, extPkgIdParam);
                                if (pkgIdResult.Count > 0)
                                {
                                    prdPkgId = pkgIdResult.First()["FCPID"] as string;
                                    // Caching the extension-to-product mapping means later calls
                                    // for the same extension package skip this query.
                                    _catchLogMapInfo[extPkgId]=prdPkgId;
                                }
                                else
                                {
                                    // No composite package owns the extension package, so no row
                                    // is written.
                                    return;
                                }
                            }
                        }
                        pkgId = new SqlParam("@FPRDPKG", DbType.AnsiString, prdPkgId);


                        //检查指定包是否已有该操作的日志记录
                        string sqlSelectLog = "SELECT FID FROM T_BOS_PRDPKGLOG WHERE FPRDPKG=@FPRDPKG AND FOPERATION = @FOPERATION";
                        SqlParam operationId_param = new SqlParam("@FOPERATION", DbType.String, operationId);

                        DynamicObjectCollection logIdResult = dbsvr.ExecuteDynamicObject(mgmt, 
                            sqlSelectLog,
                            null,
                            null,
                            CommandType.Text,  pkgId, operationId_param);
                        // A null result from the query also ends the call without writing.
                        if (logIdResult == null)
                        {
                            return;
                        }
                        // No header yet for this package and operation: insert one with a new GUID
                        // id, the caller's machine, IP, user, time and the package's version.
                        if (logIdResult.Count == 0)
                        {
                            pkgLogId = new SqlParam("@FID", DbType.AnsiString, Guid.NewGuid().ToString());
                            //写入单据头
                            SqlParam computer = new SqlParam("@FCOMPUTER", DbType.String, ctx.ComputerName);
                            SqlParam ip = new SqlParam("@FIP", DbType.String, ctx.IpAddress);
                            SqlParam userId = new SqlParam("@FUSERID", DbType.AnsiString, ctx.UserId);
                            SqlParam date = new SqlParam("@FDATE", DbType.DateTime, DateTime.Now);
                            SqlParam pkgVersion = new SqlParam("@FPKGVERSION", KDDbType.String,GetPkgVersion(dbsvr,  mgmt , prdPkgId));

                            string sqlInsertLog = "INSERT INTO T_BOS_PRDPKGLOG(FID,FPRDPKG,FOPERATION,FCOMPUTER,FIP,FUSERID,FDATE,FPKGVERSION) VALUES(@FID,@FPRDPKG,@FOPERATION,@FCOMPUTER,@FIP,@FUSERID,@FDATE,@FPKGVERSION)";
                            dbsvr.Execute(mgmt, sqlInsertLog, new List<SqlParam>() { pkgLogId, pkgId, operationId_param, computer, ip, userId, date, pkgVersion });
                        }
                        else
                        {
                            // An existing header is reused, so every call for the same package and
                            // operation adds detail under one FID.
                            pkgLogId = new SqlParam("@FID", DbType.AnsiString, logIdResult.First()["FID"]);
                        }
                        pkgOpKey = string.Format("{0}#{1}", prdPkgId, operationId);
                        _catchLogMapInfo[pkgOpKey] = pkgLogId.Value as string;
                    }
                    
                    string sqlDelLogDetail = "DELETE FROM T_BOS_PRDPKGLOGdETAIL WHERE FID = @FID AND FDATACENTER = @FDATACENTER";

                    string sqlInsertLogDetail = "INSERT INTO T_BOS_PRDPKGLOGdETAIL(FEntryID,FID,FDATETIME,FDETAILLOG,FDATACENTER) VALUES(@FEntryID,@FID,@FDATETIME,@FDETAILLOG,@FDATACENTER)";

                    var entryId = new SqlParam("@FEntryID", DbType.AnsiString, Guid.NewGuid().ToString());
                    var datetime = new SqlParam("@FDATETIME", DbType.DateTime, DateTime.Now);
                    var deailLog = new SqlParam("@FDETAILLOG", DbType.AnsiString, logDescription);
                    var dataCenterId = new SqlParam("@FDATACENTER", DbType.String, ctx.DBId);

                    // Delete-then-insert leaves at most one detail row per header and data center,
                    // so each call replaces the previous message for ctx.DBId instead of
                    // appending.
                    dbsvr.Execute(mgmt, sqlDelLogDetail, new List<SqlParam>() { pkgLogId, dataCenterId });

                    dbsvr.Execute(mgmt, sqlInsertLogDetail, new List<SqlParam>() { entryId, pkgLogId, datetime, deailLog, dataCenterId });
                }
                catch
                {

                }

            }
        }
        
        /// <summary>
        /// 获取包版本
        /// </summary>
        private string GetPkgVersion(IDBService dbSvr,Context mgmt ,string strPkgId)
        {
            // Looks up the version string of a package in T_BOS_PACKAGE by its id.
            string sqlSelectPkgVersion = @"
SELECT FVERSION
FROM
  T_BOS_PACKAGE
WHERE
  FPKGID = @FPKGID";
            List<DynamicObject> versionResult = dbSvr.ExecuteDynamicObject(mgmt, sqlSelectPkgVersion, null, null, CommandType.Text, new SqlParam("@FPKGID", KDDbType.String, strPkgId)).ToList();
            // A package with no T_BOS_PACKAGE row yields an empty version rather than null.
            if (versionResult!=null && versionResult.Count>0)
            {
                return versionResult[0]["FVERSION"] as string;
            }
            return string.Empty;
        }
        public string AddPrdPkgLog(Context mgmt, string targetDCId, string operationId, string pkgId, string logFile)
        {
            // The header id is generated before the try, so it is returned even when an insert
            // below fails and only the error is logged.
            string returnPkgLogId = Guid.NewGuid().ToString();
            try
            {
                // IP is cut to its first 36 characters; a null IpAddress throws here and is
                // reported by the catch below.
                var ip = mgmt.IpAddress.Length> 36 ? mgmt.IpAddress.Substring(0, 36) : mgmt.IpAddress;
                IDataCenterService dcSvr = ServiceFactory.GetDataCenterService(mgmt);
                IDBService dbsvr = ServiceFactory.GetDBService(mgmt);
                SqlParam operationIdParam = new SqlParam("@FOPERATION", DbType.String, operationId);
                SqlParam pkgIdParam = new SqlParam("@FPRDPKG", DbType.String, pkgId);
                SqlParam pkgLogIdParam = new SqlParam("@FID", DbType.AnsiString, returnPkgLogId);
                SqlParam host = new SqlParam("@FCOMPUTER", DbType.String, mgmt.ComputerName);
                SqlParam ipParam = new SqlParam("@FIP", DbType.String, ip);


                SqlParam usrId = new SqlParam("@FUSERID", DbType.String, mgmt.UserId);
                SqlParam date = new SqlParam("@FDATE", DbType.DateTime, DateTime.Now);
                SqlParam pkgVersion = new SqlParam("@FPKGVERSION", KDDbType.String, GetPkgVersion(dbsvr, mgmt, pkgId));
                       
                // Unlike WritePackageLog, no lookup for an existing header is made: every call
                // inserts a new header row.
                string insSqlLog = "INSERT INTO T_BOS_PRDPKGLOG(FID,FPRDPKG,FOPERATION,FCOMPUTER,FIP,FUSERID,FDATE,FPKGVERSION) VALUES(@FID,@FPRDPKG,@FOPERATION,@FCOMPUTER,@FIP,@FUSERID,@FDATE,@FPKGVERSION)";

                dbsvr.Execute(mgmt, insSqlLog, new List<SqlParam>() { pkgLogIdParam,
                    pkgIdParam,
                    operationIdParam,
                    host,
                    ipParam,
                    usrId,
                    date,
                    pkgVersion

                });

                string delSqlLogDetail = "DELETE FROM T_BOS_PRDPKGLOGdETAIL WHERE FID = @FID AND FDATACENTER = @FDATACENTER";
                string insSqlLogDetail = "INSERT INTO T_BOS_PRDPKGLOGdETAIL(FEntryID,FID,FDATETIME,FDETAILLOG,FDATACENTER) VALUES(@FEntryID,@FID,@FDATETIME,@FDETAILLOG,@FDATACENTER)";

                SqlParam entryId = new SqlParam("@FEntryID", DbType.String, Guid.NewGuid().ToString());
                SqlParam datetime = new SqlParam("@FDATETIME", DbType.DateTime, DateTime.Now);
                // Here the detail text is the logFile argument, stored against targetDCId rather
                // than the context's data center.
                SqlParam deailLog = new SqlParam("@FDETAILLOG", DbType.String, logFile);
                SqlParam dataCenterId = new SqlParam("@FDATACENTER", DbType.String, targetDCId);

                // Same replace pattern as WritePackageLog: at most one detail row per header and
                // data center remains.
                dbsvr.Execute(mgmt, delSqlLogDetail, new List<SqlParam>() { pkgLogIdParam, dataCenterId });
                dbsvr.Execute(mgmt, insSqlLogDetail, new List<SqlParam>() { entryId, pkgLogIdParam, datetime, deailLog, dataCenterId });

            }
            catch(Exception ex)
            {
                if (mgmt.IpAddress == null)
                {
                    Logger.Error("Upgrade", "mgmt.IpAddress is Null", null);
                }
                Logger.Error("Upgrade", ex.Message, ex);
            }
            return returnPkgLogId;
        }       

        /// <summary>
        /// Appends the message followed by a blank line; FileShare.ReadWrite lets other readers and
        /// writers keep the file open meanwhile, and any I/O error is logged, not thrown.
        /// </summary>
        private static void WriteToLogFile(string logDescription, string logFile)
        {
            try
            {
                using (FileStream fs = System.IO.File.Open(logFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (StreamWriter writer = new StreamWriter(fs))
                    {
                        writer.WriteLine(string.Format("{0}", logDescription));
                        writer.WriteLine();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("", string.Format("Error for Write log {0} to {1}", ex.Message, logFile), ex);
            }
        }

        /// <summary>
        /// Returns the message most recently passed to WritePackageLog, or null if none has been
        /// cached yet.
        /// </summary>
        public string QueryProcessingPackageLog(Context ctx)
        {
            if (_catchLogMapInfo.ContainsKey("ProcessingLog"))
            {
                return _catchLogMapInfo["ProcessingLog"];
            }
            return null;
        }

        /// <summary>
        /// Reads a whole log file from the DataBase\Log folder; returns null for a blank name, a
        /// missing folder or file, or a name resolving outside that folder.
        /// </summary>
        public string QueryPackageLog(Context ctx,string logFileName)
        {
            if (string.IsNullOrWhiteSpace(logFileName))
            {
                return null;
            }
            string value=null;
            DirectoryInfo directoryInfo = new DirectoryInfo(PackageRepository.PackageDirectory);
            var dir = Path.Combine(directoryInfo.Parent.FullName, "DataBase", "Log");
            if (Directory.Exists(dir))
            {
                var baseDir = Path.GetFullPath(dir);
                // The trailing separator keeps the prefix test exact, so a sibling folder such as
                // Log2 does not pass as inside Log.
                if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseDir += Path.DirectorySeparatorChar;
                }
              var filePath=  Path.GetFullPath(Path.Combine(baseDir, logFileName));
                // Names like ..\other.txt resolve outside baseDir after GetFullPath and are
                // rejected here; the comparison ignores case.
                if (!filePath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
                if (File.Exists(filePath))
                {
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader reader = new StreamReader(fs))
                        {
                            value = reader.ReadToEnd();
                        }
                    }
                }

            }
            return value;
        }

        public ResultInfo CreateVirtualDirectory(string hostname, string siteName, string vdName, string physicalPath = null, int appPoolIdentityType = 2, string publishChannel = "", string defaultPage = "", string uName = null, string uPwd = null)
        {
            // Uses First(), so an unregistered host name throws InvalidOperationException here
            // rather than the KDException GetWebHost raises.
            var resultContract = KDEnvironment.Current.WebServers.Where(h => h.HostName.Equals(hostname, StringComparison.CurrentCultureIgnoreCase)).First().ManagementService.CreateVirtualDirectory(siteName, vdName, physicalPath, appPoolIdentityType, publishChannel, defaultPage, uName, uPwd);
            ResultInfo resultBusiness = new ResultInfo() {Message= resultContract.Message,Successful= resultContract.Successful };
            return resultBusiness;
        }
        public List<HostInfo> GetHosts(Context mmtx)
        {
            return PackageDeployer.GetHostInfos();
        }

        /// <summary>
        /// Probes each registered server by asking for its sites; any exception marks that host as
        /// failed with its message instead of stopping the loop.
        /// </summary>
        public List<CheckWebHostResult> GetWebHostState(Context mcCtx)
        {
            var result = new List<CheckWebHostResult>();
            foreach (var host in KDEnvironment.Current.WebServers)
            {
                try
                {
                    host.ManagementService.GetAllSites();
                    result.Add(new CheckWebHostResult()
                    {
                        Result = true,
                        HostName = string.IsNullOrWhiteSpace(host.Ip) ? host.HostName : host.Ip
                    });
                }
                catch (Exception ex)
                {
                    result.Add(new CheckWebHostResult()
                    {
                        Result=false,
                        HostName= string.IsNullOrWhiteSpace(host.Ip) ? host.HostName : host.Ip,
                        Msg=ex.Message
                    });
                }
            }
            return result;
        }
        public List<VirtualDirectoryInfo> GetVDList(Context mmtx, string hostName, string siteName)
        {
            // Takes the Result of the management call and returns its items as a new list.
            List<VirtualDirectoryInfo> vds = GetWebHost(hostName).ManagementService.GetVDList(siteName).Result;
            return vds.ToList();
        }
        public List<WebSiteInfo> GetWebSites(Context mmtx, string hostName)
        {
            List<WebSiteInfo> sites = GetWebHost(hostName).ManagementService.GetWebSites().Result;
            return sites.ToList();
        }
        public ResultInfo CreateWebSite(string hostname, string siteName, int port, string physicalPath = null, int appPoolIdentityType = 2, string publishChannel = "", string defaultPage = "", string uName = null, string uPwd = null)
        {
            // Copies message and success flag from the management service's result into the
            // business ResultInfo.
            var resultContract = GetWebHost(hostname).ManagementService.CreateWebSite(siteName, port, physicalPath, appPoolIdentityType, publishChannel, defaultPage, uName, uPwd);
            ResultInfo resultBusiness = new ResultInfo() {Message= resultContract.Message,Successful= resultContract.Successful };
            return resultBusiness;
        }
        /// <summary>
        /// 移除虚拟目录
        /// </summary>
        public ResultInfo RemoveVirtualDirectory(string hostName, string siteName, string vdName)
        {
            var resultContract = GetWebHost(hostName).ManagementService.RemoveVirtualDirectory(siteName, vdName);
            // The two-argument ResultInfo constructor takes the message first and the success flag
            // second.
            ResultInfo resultBusiness = new ResultInfo(resultContract.Message, resultContract.Successful);
            return resultBusiness;
        }

        /// <summary>
        /// 移除站点
        /// </summary>
        public ResultInfo RemoveWebsite(string hostname, string siteName)
        {
            var resultContract = GetWebHost(hostname).ManagementService.RemoveWebsite(siteName);
            ResultInfo resultBusiness = new ResultInfo(resultContract.Message, resultContract.Successful);
            return resultBusiness;
        }

        [Obsolete("方法已废除,请使用ApplyPkgsInSite")]
        public ResultInfo ApplyExtPackage(Context ctx, string hostName, string siteName, string vdName, string pkgId, bool forced = true)
        {
            // Always throws; callers must use ApplyPkgsInSite.
            throw new NotImplementedException("ApplyExtPackage is obsolete,replace by ApplyPkgsInSite");
        }

        /// <summary>
        /// Case-insensitive host lookup; an unregistered name raises KDException with the name
        /// appended to the message.
        /// </summary>
        private WebHost GetWebHost(string hostName)
        {
            var host = KDEnvironment.Current.WebServers.Where(t => t.HostName.Equals(hostName, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
            if (host == null)
            {
                throw new KDException("", "指定的主机未注册，或已被取消注册" + hostName);
            }
            return host;
        }

        /// <summary>
        /// Reports success unconditionally: only an exception from the lookup or the management
        /// call signals failure.
        /// </summary>
        public ResultInfo SetDefaultPage(Context ctx, string hostName, string siteName, string vdName, string defaultPage)
        {
            var host = KDEnvironment.Current.WebServers.Where(t => t.HostName.Equals(hostName, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
            if (host == null)
            {
                throw new KDException("", "指定的主机未注册，或已被取消注册" + hostName);
            }
            host.ManagementService.SetDefaultPage(hostName, siteName, vdName, defaultPage);
            return new ResultInfo("", true);
        }

        /// <summary>
        /// Same pattern as SetDefaultPage, but calls the site-level default page setter.
        /// </summary>
        public ResultInfo SetSiteDefaultPage(Context ctx, string hostName, string siteName, string vdName, string defaultPage)
        {
            var host = KDEnvironment.Current.WebServers.Where(t => t.HostName.Equals(hostName, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
            if (host == null)
            {
                throw new KDException("", "指定的主机未注册，或已被取消注册" + hostName);
            }
            host.ManagementService.SetSiteDefaultPage(hostName, siteName, vdName, defaultPage);
            return new ResultInfo("", true);
        }

        [Obsolete("方法已废除,请使用GetBizSites")]
        public List<DeployItem> GetAllDeploySites(string dcId)
        {
            // Passes a null context, so GetDeploySites always takes the unfiltered path and
            // returns every web virtual directory.
            return GetDeploySites(null, dcId);
        }

        [Obsolete("方法已废除,请使用GetBizSites")]
        public List<DeployItem> GetDeploySites(Context ctx, string dcId)
        {
            DynamicObjectCollection allSites = null ;
            // Filtering needs both a context and a data center id; otherwise allSites stays null
            // and everything is returned.
            if (ctx != null && !string.IsNullOrWhiteSpace(dcId))
            {
                var mgmt = Kingdee.BOS.MC.Contracts.ServiceFactory.GetService<IDataCenterService>(ctx).GetManagementDataCenterContext();
                SqlParam prdPkgIdParam = new SqlParam("@FDATACENTERID", DbType.String, dcId);
                // Selects the app servers registered for this data center through
                // T_BAS_DATACENTERFORAPPSVR.
                string sqlSelectLog = "select FCOMPUTER,FSITENAME,FVDNAME from T_BOS_APPSERVER WHERE FID IN(select FAPPSERVERID from T_BAS_DATACENTERFORAPPSVR WHERE FDATACENTERID = @FDATACENTERID)";
                allSites = DBUtils.ExecuteDynamicObject(mgmt, sqlSelectLog, null, null, CommandType.Text, prdPkgIdParam);
            }
            // A data center with no registered app servers is treated like no filter and gets the
            // full list.
            if (allSites == null || allSites.Count == 0)
            {
                return InternalGetAllDeploySites();
            }
            else
            {
                var datacenterSites = (from item in allSites
                                       select new DeployItem
                                       {
                                           HostName = item["FCOMPUTER"] as string,
                                           SiteName = item["FSITENAME"] as string,
                                           VDName = item["FVDNAME"] as string
                                       });


                // Keeps an installed site only if some registered row has the same host_site_vd
                // key ignoring case; e.g. row SRV1/Site/K3Cloud matches installed
                // srv1/site/k3cloud.
                var result = from item in InternalGetAllDeploySites()
                             where datacenterSites.Where(t => string.Format("{0}_{1}_{2}", t.HostName, t.SiteName, t.VDName).Equals(string.Format("{0}_{1}_{2}", item.HostName, item.SiteName, item.VDName), StringComparison.CurrentCultureIgnoreCase)).Count() > 0
                             select item;

                return result.ToList();
            }
        }

        private List<DeployItem> InternalGetAllDeploySites()
        {
            List<DeployItem> iteminfo = new List<DeployItem>();
            foreach (var host in PackageDeployer.GetHostInfos())
            {
                foreach (var site in host.Sites)
                {
                    // Only virtual directories of type WEB become deploy items.
                    foreach (var vd in from t in site.VirtualDirs where t.Type == VDType.WEB select t)
                    {
                        var item = new DeployItem()
                        {
                            HostName = host.Name,
                            SiteName = site.Name,
                            VDName = vd.DisplayName,
                        };
                        // Protocol and port come from the site's first binding; with no bindings
                        // they keep their default values.
                        SiteBindingInfor bindingInfor = site.BindingInfors.FirstOrDefault();
                        if (bindingInfor != null)
                        {
                            item.Protocol = bindingInfor.Protocol;
                            item.DefautPort = bindingInfor.Port;
                        }
                        iteminfo.Add(item);
                    }
                }
            }
            return iteminfo;
        }

        public List<StartPkgInfo> GetImportedPacakges(Context mgmt)
        {
            IDBService dbService = ServiceFactory.GetDBService(mgmt);
            // Joins the localized name for the current user's locale; a package with no name row
            // for that locale still appears.
            string sqlSelectComponent = $"select p.FPKGID,p.FVERSION,p.FDEPLOYTYPE, l.FNAME from T_BOS_PACKAGE p Left join T_BOS_PACKAGE_L l on p.FPKGID=l.FPKGID And l.FLOCALEID={mgmt.UserLocale.LCID}";
            return dbService.ExecuteDynamicObject(mgmt, sqlSelectComponent)
                .Select(t => new StartPkgInfo()
                {
                    PkgId = t["FPKGID"].ToString(),
                    DepType = (DepType)Enum.Parse(typeof(DepType), t["FDEPLOYTYPE"].ToString()),
                    PkgName = t["FName"] == null ? "UnNamePkg" : t["FName"].ToString(),
                    Version = t["FVERSION"].ToString()
                }).ToList();
        }

        public List<InstalledPackage> GetInstalledPacakges(Context ctx, string dcId)
        {
            var dcInfo = PackageDeployer.GetDataCenter(ctx);
            // Maps each started package's key to Id and its value's string form to Version, for
            // the data center resolved from ctx.
            return dcInfo.Depoyer.GetAllStartedPackage(ctx).Select(item =>
            new InstalledPackage()
            {
                Id = item.Key,
                Version = item.Value.ToString(),

            }).ToList();

        }
    }
}
