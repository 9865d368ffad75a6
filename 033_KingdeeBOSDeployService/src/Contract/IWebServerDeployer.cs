// Deploy contract (namespace Kingdee.BOS.DeployService.Contract): the deploy agent on each web server, a WCF service
// outside this program reached over net.tcp/http at the address its setting names (WebHost.ManagementServiceURL,
// appSettings "ManagementServiceURL"). Only the operations the deploy service calls.
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Install.Core;

namespace Kingdee.BOS.DeployService.Contract
{
    /// <summary>
    /// Every operation is a remote request-reply call to the agent, including the void ones, so the
    /// deploy service waits for each to finish and receives any fault the agent raises. Operation
    /// names, parameter names and serializable argument types form the wire contract and must match
    /// the agent's side.
    /// </summary>
    [ServiceContract]
    public interface IWebServerDeployer
    {
        /// <summary>版本号文本（整数）；旧的部署代理没有此操作</summary>
        [OperationContract]
        string GetAPIVersion();

        [OperationContract]
        List<SiteInfo> GetAllSites();

        [OperationContract]
        bool StopWebServer();

        [OperationContract]
        bool StartWebServer();

        /// <summary>
        /// Here and for UpdateInstalledPackageInfoEx, the Ex variants differ from their plain
        /// counterparts by an extra installID argument passed to the agent.
        /// </summary>
        [OperationContract]
        bool StopWebServerEx(string installID);

        [OperationContract]
        bool StartWebServerEx(string installID);

        [OperationContract]
        bool UpdateInstalledPackageInfo(SiteInfo site, List<StartPkgInfo> pkgs);

        [OperationContract]
        bool UpdateInstalledPackageInfoEx(SiteInfo site, List<StartPkgInfo> pkgs, string installID);

        /// <summary>
        /// Applies the package described by arg to all the listed sites in one call and reports
        /// back through StartResult.
        /// </summary>
        [OperationContract]
        StartResult ApplyPkg(StartArg arg, List<SiteInfo> sites);

        /// <summary>
        /// A failure reported in the returned ResultInfo comes back as an ordinary return value,
        /// not a fault, so Successful must be checked.
        /// </summary>
        [OperationContract]
        ResultInfo ApplyExtPackage(string siteName, string vdName, string pkgUri);

        [OperationContract]
        void DownloadLAC(string packageCollectionDir, string pkgId);

        [OperationContract]
        void DeleteLAC(string packageCollectionDir, string pkgId);

        [OperationContract]
        bool UriCanBeAccess(string uri);

        /// <summary>
        /// appPoolIdentityType travels as a plain int. CreateWebSite below takes the same
        /// arguments, with a port in place of vdName.
        /// </summary>
        [OperationContract]
        ResultInfo CreateVirtualDirectory(string siteName, string vdName, string physicalPath, int appPoolIdentityType, string publishChannel, string defaultPage, string uName, string uPwd);

        [OperationContract]
        ResultInfo CreateWebSite(string siteName, int port, string physicalPath, int appPoolIdentityType, string publishChannel, string defaultPage, string uName, string uPwd);

        [OperationContract]
        ResultInfo RemoveVirtualDirectory(string siteName, string vdName);

        [OperationContract]
        ResultInfo RemoveWebsite(string siteName);

        /// <summary>
        /// Check Successful before reading Result; the generic ResultInfo carries both the flag and
        /// the payload.
        /// </summary>
        [OperationContract]
        ResultInfo<List<VirtualDirectoryInfo>> GetVDList(string siteName);

        [OperationContract]
        ResultInfo<List<WebSiteInfo>> GetWebSites();

        /// <summary>
        /// SetDefaultPage and SetSiteDefaultPage share one signature, so swapping a call between
        /// them still compiles.
        /// </summary>
        [OperationContract]
        void SetDefaultPage(string hostName, string siteName, string vdName, string defaultPage);

        [OperationContract]
        void SetSiteDefaultPage(string hostName, string siteName, string vdName, string defaultPage);

        /// <summary>
        /// Returns a list of SiteInfo; ResumeSite takes a list of the same type, with no comment.
        /// </summary>
        [OperationContract]
        List<SiteInfo> PauseSite(List<SiteInfo> sites, string comment);

        [OperationContract]
        void ResumeSite(List<SiteInfo> sites);

        /// <summary>
        /// The cache data travels as one JSON string rather than as typed objects.
        /// </summary>
        [OperationContract]
        void UpdateAllSiteCache(string cacheJsonData);

        [OperationContract]
        void UpdateManagerServicePlugin();

        /// <summary>
        /// A DynInitParams goes out with the site, and the agent returns a DynInitParams.
        /// </summary>
        [OperationContract]
        DynInitParams InitSitePlugin(DynInitParams dynParams, SiteInfo site);

        [OperationContract]
        string GetSiteVersion(SiteInfo site, EnvVersionParam versionArgs);
    }
}
