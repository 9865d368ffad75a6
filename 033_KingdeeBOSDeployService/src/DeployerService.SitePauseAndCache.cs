/*
 * Coordinates deployment work across the web hosts of the current environment and across data
 * centers: pausing and resuming business sites, importing a composite package with paired log-file
 * and install-log reports, recording a package version in a data center, and pushing site-cache
 * and plugin updates. Loops over hosts catch and log each host's exception, so one failing server
 * does not stop the rest. Cache updates go into a shared queue that a background delegate drains,
 * guarded by a flag and a lock, so callers return at once. Remote features are gated by the API
 * version each host reports through GetAPIVersion.
 */
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.Package.ProductModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Transactions;
using System.Globalization;
using Kingdee.BOS.DeployService.Contract;
using Kingdee.BOS.MC.Contracts;
using Kingdee.BOS.Contracts;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory;

namespace Kingdee.BOS.DeployService
{
    public partial class DeployerService : Kingdee.BOS.Contracts.IPackageService, Kingdee.BOS.MC.Contracts.IPackageService
    {
        /// <summary>
        /// Pauses only the BizSiteInfo sites on each host and returns the sites the hosts report
        /// back, combined across hosts. A host that throws adds nothing to the result and is only
        /// logged. The result is the list a caller can later hand to ResumeSite.
        /// </summary>
        public List<SiteInfo> PauseAllSite(Context mgmt, string comment)
        {
            List<SiteInfo> list = new List<SiteInfo>();
            foreach (WebHost webServer in KDEnvironment.Current.WebServers)
            {
                try
                {
                    List<SiteInfo> sites = (from p in webServer.ManagementService.GetAllSites() where p is BizSiteInfo select p).ToList<SiteInfo>();
                    list.AddRange(webServer.ManagementService.PauseSite(sites, comment));
                }
                catch (Exception ex)
                {
                    Logger.Error("", "Fail to Pause Site at " + webServer.HostName + ex.Message, ex);
                }
            }
            return list;
        }

        /// <summary>
        /// Each host is asked to resume only those requested sites whose Id appears among its own
        /// business sites. A requested site whose Id no host lists is never resumed. A host that
        /// throws is logged and skipped.
        /// </summary>
        public void ResumeSite(Context mgmt, List<SiteInfo> sites)
        {
            foreach (WebHost webServer in KDEnvironment.Current.WebServers)
            {
                try
                {
                    List<SiteInfo> list = (from p in webServer.ManagementService.GetAllSites() where p is BizSiteInfo select p).ToList<SiteInfo>();
                    // The join matches on Id and selects the caller's objects, not the host's. For
                    // example, requested Ids {1,2,3} against host Ids {2,3,4} sends the caller's
                    // sites 2 and 3. Duplicate Ids are passed on as duplicates.
                    List<SiteInfo> hostSites = (from s in sites
                                            join hs in list on s.Id equals hs.Id
                                            select s).ToList<SiteInfo>();
                    webServer.ManagementService.ResumeSite(hostSites);
                }
                catch (Exception ex)
                {
                    Logger.Error("", "Fail to Resume Site at " + webServer.HostName + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Writes a begin entry to the MC log file and the install log, imports the package, then
        /// writes an end entry. Returns true on success. Any exception is caught and reported as an
        /// ERROR entry at level 10, and false is returned, so callers must check the result.
        /// </summary>
        public bool SaveSuperComboPack(Context mgmt, string batchNum, Manifest manifest, CompositePackage package)
        {
            string text = mgmt.DataCenterName;
            // dataBaseID and dcId both take DBId, so DCId and DeployItem in every report carry the
            // same value.
            string dataBaseID = mgmt.DBId;
            string dcId = mgmt.DBId;
            try
            {
                string msg = string.Format("Begin Import Supper Package {0}({1}) {2}", manifest.PackageId, manifest.PackageName, manifest.Version);
                WriteToLogFile(msg, GetLogFileName("MC", batchNum));
                // The begin report uses SourceStartType 0. The end report and the error report
                // both use 1.
                DeployServiceLogHelper.ReportInstall(mgmt, new InstallLogArg
                {
                    InstallID = batchNum,
                    DCId = dataBaseID,
                    DCItem = text,
                    DeployItem = dcId,
                    Message = msg,
                    LogType = "INFO",
                    Level = 6,
                    Title = "Begin",
                    Milestone = "ImportBizPkg",
                    SourceNo = "SN100061",
                    SourceStartType = 0
                });
                mgmt.ImportCompositePackage(manifest, package, null);
                msg = string.Format("End Import Supper Package {0}({1}) {2}", manifest.PackageId, manifest.PackageName, manifest.Version);
                WriteToLogFile(msg, GetLogFileName("MC", batchNum));
                DeployServiceLogHelper.ReportInstall(mgmt, new InstallLogArg
                {
                    InstallID = batchNum,
                    DCId = dataBaseID,
                    DCItem = text,
                    DeployItem = dcId,
                    Message = msg,
                    LogType = "INFO",
                    Level = 6,
                    Title = "Do",
                    Milestone = "ImportBizPkg",
                    SourceNo = "SN100061",
                    SourceStartType = 1
                });
            }
            catch (Exception ex)
            {
                // The error text keeps the package identity and adds the exception message. The
                // install log also receives the exception's source and stack trace.
                string msg = string.Format("Fail To Import Supper Package {0}({1}) {2},Error-{3}", manifest.PackageId, manifest.PackageName, manifest.Version, ex.Message);
                WriteToLogFile(msg, GetLogFileName("MC", batchNum));
                DeployServiceLogHelper.ReportInstall(mgmt, new InstallLogArg
                {
                    InstallID = batchNum,
                    DCId = dataBaseID,
                    DCItem = text,
                    DeployItem = dcId,
                    Message = string.Format("{0}-{1}-{2}", msg, ex.Source, ex.StackTrace),
                    LogType = "ERROR",
                    Level = 10,
                    Title = "End",
                    Milestone = "ImportBizPkg",
                    SourceNo = "SN100061",
                    SourceStartType = 1
                });
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets a context for data center dcId and sets its user locale and both thread cultures to
        /// culture 2052. It then builds a StartPkgInfo from the manifest and records it through a
        /// DataCenterInfo wrapped around the management data center info. Nothing is caught here,
        /// so failures propagate. Otherwise the method returns true.
        /// </summary>
        public bool UpdateSuperInfoInDC(Context mgmt, string batchNum, string dcId, Manifest manifest)
        {
            IDataCenterService dataCenterService = ServiceFactory.GetDataCenterService(mgmt);
            Context dataCenterContextByID = dataCenterService.GetDataCenterContextByID(dcId);
            dataCenterContextByID.UserLocale = new CultureInfo(2052);
            dataCenterContextByID.CurrentThread.CurrentCulture = new CultureInfo(2052);
            dataCenterContextByID.CurrentThread.CurrentUICulture = new CultureInfo(2052);
            AbstarctDataCenterInfo info = dataCenterService.GetManagementDataCenterInfo() as AbstarctDataCenterInfo;
            DataCenterInfo dataCenterInfo = new DataCenterInfo(info);
            StartPkgInfo selectedPkg = new StartPkgInfo
            {
                DepType = (DepType)Enum.Parse(typeof(DepType), manifest.Deploy.ToString()),
                MasterId = manifest.MasterId,
                PkgId = manifest.PackageId,
                PkgName = manifest.PackageName,
                Version = manifest.Version,
                PkgType = manifest.EnumPackageType.ToString()
            };
            dataCenterInfo.UpdateVerPkg(dataCenterContextByID, selectedPkg);
            string msg = string.Format("Info: [{0}] Update Supper Package {1}({2}) {3}", DateTime.Now, manifest.PackageId, manifest.PackageName, manifest.Version);
            // "999" replaces a blank data center name only in DCItem. The log file name below
            // still uses the raw DataCenterName.
            string text = string.IsNullOrWhiteSpace(dataCenterContextByID.DataCenterName) ? "999" : dataCenterContextByID.DataCenterName;
            DeployServiceLogHelper.ReportInstall(dataCenterContextByID, new InstallLogArg
            {
                InstallID = batchNum,
                Message = string.Format("UpdateSuperInfoInDC:{0}", msg),
                LogType = "INFO",
                Level = 3,
                Title = "Do",
                Milestone = "InstallDMToBizDC",
                DCItem = text,
                DCId = dcId,
                DeployItem = dcId
            });
            WriteToLogFile(msg, GetLogFileName(dataCenterContextByID.DataCenterName, batchNum));
            Logger.Info("", msg);
            return true;
        }
        public string GetLocalInstallLogPath(Context mgctx)
        {
            return Utility.GetLocalInstallLogPath();
        }
        /// <summary>
        /// Queues the data and starts a drain if none is running. The call returns without waiting
        /// for any host to receive it.
        /// </summary>
        public void UpdateAllSiteCache(string cacheJsonData)
        {
            UpdateCacheQueue.Enqueue(cacheJsonData);
            BeginUpdate();
        }
        /// <summary>
        /// The unlocked check skips the lock while a drain is already running. The check inside the
        /// lock stops two callers that both saw false from starting two drains. The drain sends one
        /// queued item per pass and clears the flag once the queue is empty after a send.
        /// </summary>
        public void BeginUpdate()
        {
            if (!updateCacheQueueEnable)
            {
                lock (queueRollLock)
                {
                    if (!updateCacheQueueEnable)
                    {
                        updateCacheQueueEnable = true;
                        Action update = delegate
                        {
                            while (updateCacheQueueEnable)
                            {
                                var cacheJsonData = string.Empty;
                                UpdateCacheQueue.TryDequeue(out cacheJsonData);
                                UpdateCache(cacheJsonData);
                                // For example, with A and B queued: the first pass sends A and the
                                // count is 1, so the loop continues. The second pass sends B, the
                                // count is 0, and the flag is cleared, which ends the loop.
                                if (UpdateCacheQueue.Count == 0)
                                {
                                    updateCacheQueueEnable = false;
                                }
                            }
                        };
                        // BeginInvoke runs the drain on a thread-pool thread. No callback or
                        // EndInvoke is attached.
                        update.BeginInvoke(null, null);
                    }
                }
            }
        }
        /// <summary>
        /// Pushes one cache payload to every non-null host through ManagementServiceExt, but only
        /// to hosts reporting API version 3 or higher. If no environment instance is available, it
        /// logs and returns without sending.
        /// </summary>
        private void UpdateCache(string cacheJsonData)
        {
            KDEnvironment kdEnvironment = KDEnvironment.GetCurrentInstance();
            if (kdEnvironment == null)
            {
                Logger.Info("", "Fail to Load kdEnvironment");
                return;
            }
            foreach (WebHost webServer in kdEnvironment.WebServers)
            {
                if (webServer != null)
                {
                    try
                    {
                        IWebServerDeployer iWebServerDeployer = webServer.ManagementServiceExt;
                        // A host reporting "2" is logged as needing an upgrade. A host whose
                        // version query fails gets 1 from GetAPIVersion, so it lands in that same
                        // branch.
                        int webServerVersion = GetAPIVersion(iWebServerDeployer);
                        if (webServerVersion >= 3)
                        {
                            iWebServerDeployer.UpdateAllSiteCache(cacheJsonData);
                        }
                        else if (webServerVersion == -1)
                        {
                            Logger.Info("", string.Format("Fail to find the webHost of {0}", webServer.HostName));
                        }
                        else
                        {
                            Logger.Info("", string.Format("Fail to updateCache, please upgrade ManagementService to 3, version of {0} is {1}", webServer.HostName, webServerVersion));
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("", "Fail to updateCache Site at " + webServer.HostName + ex.Message, ex);
                    }
                }
            }
        }
        /// <summary>
        /// Parses the version string the host reports. Any exception, whether from the remote call
        /// or from int.Parse (null, non-numeric or overflowing text), yields 1. A result of -1
        /// therefore comes only from a host that reports "-1".
        /// </summary>
        public static int GetAPIVersion(IWebServerDeployer deployerProxy)
        {
            try
            {
                var version = deployerProxy.GetAPIVersion();
                return int.Parse(version);
            }
            catch (Exception)
            {
                return 1;
            }
        }
        /// <summary>
        /// Uses the same per-host pattern as UpdateCache. It goes through ManagementService rather
        /// than ManagementServiceExt and requires API version 4 or higher.
        /// </summary>
        public void UpdateManagerServicePlugin()
        {
            KDEnvironment kdEnvironment = KDEnvironment.GetCurrentInstance();
            if (kdEnvironment == null)
            {
                Logger.Info("", "Fail to Load kdEnvironment");
                return;
            }
            foreach (WebHost webServer in kdEnvironment.WebServers)
            {
                if (webServer != null)
                {
                    try
                    {
                        IWebServerDeployer iWebServerDeployer = webServer.ManagementService;
                        int webServerVersion = GetAPIVersion(iWebServerDeployer);
                        // A version 3 host receives cache updates but skips this plugin update and
                        // is only logged.
                        if (webServerVersion >= 4)
                        {
                            iWebServerDeployer.UpdateManagerServicePlugin();
                        }
                        else if (webServerVersion == -1)
                        {
                            Logger.Info("", string.Format("Fail to find the webHost of {0}", webServer.HostName));
                        }
                        else
                        {
                            Logger.Info("", string.Format("Fail to Update Plugin, please upgrade ManagementService to 3, version of {0} is {1}", webServer.HostName, webServerVersion));
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("", "Fail to Update Plugin at " + webServer.HostName + ex.Message, ex);
                    }
                }
            }
        }
    }
}
