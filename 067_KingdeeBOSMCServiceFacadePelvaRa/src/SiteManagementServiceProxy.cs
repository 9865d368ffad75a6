/*
 * Creates and removes web sites and virtual directories on named hosts, sets default pages, lists
 * hosts, sites and directories, and submits extension package installs. It is built on
 * BaseServiceProxy. Calls go out two ways: ExecuteByQuery, which takes a QueryCallback before the
 * arguments, and ExecuteService, which does not. Only ApplyExtPackage passes a caller-supplied
 * callback; the other ExecuteByQuery calls pass null. The ServiceName property returns the service
 * name directly, with no OnSetServiceName override as in the routed proxies.
 */
using Kingdee.BOS.MC.ServiceFacade.BrariRia;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.ServiceFacade.BrariRia;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    public class SiteManagementServiceProxy : BaseServiceProxy
    {
        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.MC.ServiceFacade.ServicesStub.SiteManagementService";
            }
        }

        /// <summary>
        /// 创建站点
        /// </summary>
        /// <param name="hostName">主机名</param>
        /// <param name="siteName">站点名称</param>
        /// <param name="port">端口</param>
        /// <param name="physicalPath">站点路径</param>
        /// <param name="publishChannel">DEBUG,RELEASE</param>
        /// <param name="defaultPage">默认页</param>
        public bool CreateWebSite(
           Context ctx,
           string hostName,
           string siteName,
           int port,
           string physicalPath = null,
           int appPoolIdentityType = 2,
           string publishChannel = "",
           string defaultPage = "",
           string uName = null,
           string uPwd = null)
        {
            // Every parameter, defaults included, is forwarded in order after the Context, so
            // trailing values the caller omits are still sent. appPoolIdentityType goes as 2,
            // publishChannel and defaultPage as empty strings, and uName and uPwd as null.
            return ExecuteByQuery<bool>("CreateWebSite", null, ctx, hostName, siteName, port, physicalPath, appPoolIdentityType, publishChannel, defaultPage, uName, uPwd);
        }

        /// <summary>
        /// 删除web站点
        /// </summary>
        public bool RemoveWebsite(Context ctx, string hostName, string siteName)
        {
            // Removing a site goes through ExecuteService. RemoveVirtualDirectory instead uses
            // ExecuteByQuery with a null callback.
            return ExecuteService<bool>("RemoveWebsite", ctx, hostName, siteName);
        }

        /// <summary>
        /// 设置站点默认页
        /// </summary>
        public bool SetSiteDefaultPage(Context ctx, string hostName, string siteName, string vdName, string defaultPage)
        {
            return ExecuteService<bool>("SetSiteDefaultPage", ctx, hostName, siteName, vdName, defaultPage);
        }

        /// <summary>
        /// 设置目录默认页
        /// </summary>
        public bool SetDefaultPage(Context ctx, string hostName, string siteName, string vdName, string defaultPage)
        {
            // Sends exactly the same argument list as SetSiteDefaultPage; only the operation name
            // string differs.
            return ExecuteService<bool>("SetDefaultPage", ctx, hostName, siteName, vdName, defaultPage);
        }

        /// <summary>
        /// 创建Web虚拟目录
        /// </summary>
        /// <param name="physicalPath">为空时自动生成默认站点路径</param>
        /// <param name="publishChannel">DEBUG,RELEASE</param>
        public bool CreateVirtualDirectory(
           Context ctx,
           string hostName,
           string siteName,
           string vdName,
           string physicalPath = null,
           int appPoolIdentityType = 2,
           string publishChannel = "",
           string defaultPage = "",
           string uName = null,
           string uPwd = null)
        {
            // Uses the same argument layout as CreateWebSite, with vdName where port would be. The
            // doc comment says a null physicalPath yields a default path.
            return ExecuteByQuery<bool>("CreateVirtualDirectory", null, ctx, hostName, siteName, vdName, physicalPath, appPoolIdentityType, publishChannel, defaultPage, uName, uPwd);
        }

        /// <summary>
        /// 删除Web虚拟目录
        /// </summary>
        public bool RemoveVirtualDirectory(Context ctx, string hostName, string siteName, string vdName)
        {
            return ExecuteByQuery<bool>("RemoveVirtualDirectory", null, ctx, hostName, siteName, vdName);
        }

        /// <summary>
        /// 提交安装部署请求
        /// </summary>
        public ResultInfo<Boolean> ApplyExtPackage(QueryCallback callback, Context ctx, String hostName, String siteName, String vdName, String pkgId, Boolean fored = false)
        {
            // The caller's QueryCallback is passed through, and fored defaults to false and is
            // sent last. The reply is a Boolean inside ResultInfo, not the bare bool that the site
            // calls return.
            return ExecuteByQuery<ResultInfo<Boolean>>("ApplyExtPackage", callback, ctx, hostName, siteName, vdName, pkgId, fored);
        }

        /// <summary>
        /// 获取主机列表
        /// </summary>
        public ResultInfo<List<HostInfo>> GetHosts(Context mmtx)
        {
            // The context parameter is named mmtx but is used just like ctx elsewhere: it is the
            // first forwarded argument.
            return ExecuteByQuery<ResultInfo<List<HostInfo>>>("GetHosts", null, mmtx);
        }

        /// <summary>
        /// 获取Web站点列表
        /// </summary>
        public ResultInfo<List<SiteInfor>> GetWebSites(Context mmtx, string hostName)
        {
            return ExecuteService<ResultInfo<List<SiteInfor>>>("GetWebSites", mmtx, hostName);
        }

        /// <summary>
        /// 获取站点的虚拟目录列表
        /// </summary>
        public ResultInfo<List<VirtualDirectoryInfo>> GetVDList(Context mmtx,string hostName, string siteName)
        {
            // Lists the virtual directories of one site on one host. Unlike GetWebSites, it goes
            // through ExecuteByQuery with a null callback.
            return ExecuteByQuery<ResultInfo<List<VirtualDirectoryInfo>>>("GetVDList", null,mmtx, hostName, siteName);
        }
    }
}
