/*
 * Helpers for the deployment service. They find a package file and a URI a target server can
 * reach, pick localized text, and truncate strings. They also call start, stop and package-report
 * operations on a remote web-server deployer, in whichever form its API version supports.
 * GetInvokeVersion drives that choice: any version above 0 selects the Ex calls that carry an
 * install ID. The install ID is taken from the newest .kdil log in an install-log directory, whose
 * path is read once from App_Data/KDEnvironment.xml and cached, with a path beside the base
 * directory as fallback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

using Kingdee.BOS.DeployService.Contract;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.Package.ProductModel;
using System.Web.Hosting;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.DeployService
{
    static class Utility
    {
        internal const string Group_LogToFile = "LogToFile";
        /// <summary>
        /// Cache for GetLocalInstallLogPath, set only after a successful read, so a failed read is
        /// tried again on the next call.
        /// </summary>
        private static string localInstallLogPath;

        internal static string GetPkgUri(string pkgId,string hostName = null)
        {
            string pkgDir = PackageRepository.Current.GetPackageDir(pkgId);
            // Only the top level of the package directory is searched, and the first .kdpkg found
            // is used; uri is null when there is none.
            string uri = Directory.GetFiles(pkgDir, "*.kdpkg", SearchOption.TopDirectoryOnly).FirstOrDefault();

            // 优先使用目标服务器可访问的目录
            if (hostName != null)
            {
                // The check goes over HTTP to port 8088 on the target host; a null hostName skips
                // it and goes straight to the FTP form.
                IWebServerDeployer webServer = WCFServiceFactory.CreateDeployer(new Uri(string.Format("http://{0}:8088/App/galdero", hostName)));

                if (webServer.UriCanBeAccess(uri)) // 客户端能访问研发包
                    return uri;
            }

                // 对于不在同一个网段中的服务器，应该使用网络可见地址( FTP 文件服务器 )
            return string.Format("ftp://{0}:{1}{2}/{3}/{4}",
                KDEnvironment.Current.FTPFileServer.HostName,
                KDEnvironment.Current.FTPFileServer.Port,
                KDEnvironment.Current.FTPFileServer.AbsolutePath,
                pkgId,
                Path.GetFileName(uri));

        }

        /// <summary>
        /// 获取语言对应的文本
        /// </summary>
        /// <param name="lcId"></param>
        /// <param name="defVal"></param>
        /// <param name="dict"></param>
        /// <returns></returns>
        internal static string GetLanText(int lcId, string defVal, Dictionary<int, string> dict)
        {
            // A null dictionary or a missing key both yield defVal, e.g. {1: "a"} with lcId 2
            // returns defVal.
            if (dict == null)
                return defVal;

            if (dict.ContainsKey(lcId) == true)
                return dict[lcId];

            return defVal;
        }

        /// <summary>
        /// 截取字符串
        /// </summary>
        /// <param name="input"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        internal static string CutStr(string input, int len)
        {
            // Null, empty and whitespace-only input comes back as is; longer strings are cut, e.g.
            // "abcdef" with len 3 gives "abc", and a negative len throws from Substring.
            if (string.IsNullOrWhiteSpace(input))
                return input;

            if (input.Length > len)
                return input.Substring(0, len);

            return input;
        }

        #region Extension for Power

        /// <summary>
        /// The installID overloads pass installID to the Ex call whenever the API version is above
        /// 0, even if it is null or empty; every wrapper first spends a GetAPIVersion round trip.
        /// </summary>
        public static bool StopWebServer(IWebServerDeployer webService, string installID)
        {
            if (GetInvokeVersion(webService) > 0)
                return webService.StopWebServerEx(installID);
            else
                return webService.StopWebServer();
        }

        public static bool StartWebServer(IWebServerDeployer webService, string installID)
        {
            if (GetInvokeVersion(webService) > 0)
                return webService.StartWebServerEx(installID);
            else
                return webService.StartWebServer();
        }

        public static bool UpdateInstalledPackageInfo(IWebServerDeployer webService, SiteInfo site, List<StartPkgInfo> pkgs, string installID)
        {
            if (GetInvokeVersion(webService) > 0)
                return webService.UpdateInstalledPackageInfoEx(site, pkgs, installID);
            else
                return webService.UpdateInstalledPackageInfo(site, pkgs);
        }

        /// <summary>
        /// 停止web服务器
        /// </summary>
        /// <param name="webService"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static bool StopWebServer(IWebServerDeployer webService, StartArg arg)
        {
            // BatchNum serves as the install ID for the Ex call.
            if (GetInvokeVersion(webService) > 0)
            {
                // 如果批处理码为空，可能是安装程序在其它工具中引用，
                // 无法准确获取到安装日志路径，因此直接调用旧接口
                if (arg != null && !string.IsNullOrWhiteSpace(arg.BatchNum))
                    return webService.StopWebServerEx(arg.BatchNum);
                else
                    return webService.StopWebServer();
            }
            else
                return webService.StopWebServer();
        }

        /// <summary>
        /// 启动web服务器
        /// </summary>
        /// <param name="webService"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static bool StartWebServer(IWebServerDeployer webService, StartArg arg)
        {
            if (GetInvokeVersion(webService) > 0)
            {
                if (arg != null && !string.IsNullOrWhiteSpace(arg.BatchNum))
                    return webService.StartWebServerEx(arg.BatchNum);
                else
                    return webService.StartWebServer();
            }
            else
                return webService.StartWebServer();
        }

        /// <summary>
        /// 上报启动信息
        /// </summary>
        /// <param name="webService"></param>
        /// <param name="site"></param>
        /// <param name="pkgs"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static bool UpdateInstalledPackageInfo(IWebServerDeployer webService, SiteInfo site, List<StartPkgInfo> pkgs, StartArg arg)
        {
            if (GetInvokeVersion(webService) > 0)
            {
                if (arg != null && !string.IsNullOrWhiteSpace(arg.BatchNum))
                    return webService.UpdateInstalledPackageInfoEx(site, pkgs, arg.BatchNum);
                else
                    return webService.UpdateInstalledPackageInfo(site, pkgs);
            }
            else
                return webService.UpdateInstalledPackageInfo(site, pkgs);
        }

        #endregion
        /// <summary>
        /// 探测部署服务器的版本
        /// </summary>
        /// <param name="webService"></param>
        /// <returns>获取或解析版本号失败时返回0</returns>
        public static int GetInvokeVersion(IWebServerDeployer webService)
        {
            // Any failure yields 0 and so selects the old calls, whether it is an unreachable
            // service, a null reply or a non-numeric string such as "1.2".
            try
            {
                var ver = webService.GetAPIVersion();
                return int.Parse(ver);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns null, after logging, when the directory is missing, no recent .kdil exists or
        /// anything throws.
        /// </summary>
        public static string GetInstallID()
        {
            try
            {
                string localInstallLogPath = GetLocalInstallLogPath();
                if (!String.IsNullOrWhiteSpace(localInstallLogPath) && Directory.Exists(localInstallLogPath))
                    return GetLastFileName(localInstallLogPath);
                else
                    Logger.Error("", string.Format("Get logPath Fail: {0}", localInstallLogPath));
            }
            catch (Exception ex)
            {
                Logger.Error("", "GetInstallID Fail!", ex);
            }
            return null;
        }

        static private string GetDefalutInstallLocalLogPath()
        {
            try
            {
                // e.g. base C:\A\Site\ is trimmed to C:\A\Site, whose parent C:\A gives
                // C:\A\CommonFileServer\InstallLog; with no backslash the result is null.
                string BaseDirectory = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\');
                int X = BaseDirectory.LastIndexOf("\\");
                if (X != -1)
                {
                    string parentDirectory = BaseDirectory.Substring(0, X);

                    return Path.Combine(parentDirectory, "CommonFileServer\\InstallLog");
                }
                else
                    Logger.Error("", "Get logPath Fail (GetBaseDirectory)");
            }
            catch (Exception)
            {
                Logger.Error("", "Get default local installation log Path fail !");
            }

            return null;
        }

        static private string GetLastFileName(string logPath)
        {
            // Files are sorted newest first and the first .kdil is kept; the extension test is
            // case-sensitive.
            var creations = Directory.GetFiles(logPath)
                .Select(f => new { f, fi = new FileInfo(f) })
                .OrderByDescending(c => c.fi.CreationTime)
                .Select(c => c.fi)
                .Where(t => t.Extension == ".kdil").Take(1);

            if (creations.Count() > 0)
            {
                //检查是不是已经安装完
                FileInfo finfo = creations.First(); 
                // A log six hours old or more is reported as out of date and yields null.
                if (DateTime.Now.Subtract(finfo.CreationTime).TotalHours < 6)
                {
                    string installKeyName = Path.GetFileNameWithoutExtension(finfo.FullName);
                    // Removes every CPL_ occurrence, e.g. CPL_B7.kdil gives B7.
                    return installKeyName.Replace("CPL_", string.Empty);
                }
                else
                    Logger.Info("", string.Format("The log out of date: {0}", logPath));
            }

            return null;
        }

        /// <summary>
        /// 获取本地文件服务器的安装日志目录 应用服务器使用
        /// </summary>
        /// <returns></returns>
        public static string GetLocalInstallLogPath()
        {
            try
            {
                // The file is read only while the cache is empty; later calls return the cached
                // path.
                if (string.IsNullOrWhiteSpace(localInstallLogPath))
                {
                    string path_2 = AppDomain.CurrentDomain.BaseDirectory;
                    //if HostingEnvironment.IsHosted == false 当前宿主管理开发过程不是IIS
                    if (!HostingEnvironment.IsHosted)
                    {
                        // Outside IIS hosting, the site root is taken as the parent of the
                        // directory holding the calling assembly's CodeBase.
                        var bin = System.Reflection.Assembly.GetCallingAssembly();
                        var pa = new Uri(Path.GetDirectoryName(bin.CodeBase));
                        var binDirectory = new DirectoryInfo(pa.LocalPath);

                        //vs调试还原原来路径
                        path_2 = Path.Combine(new[] { binDirectory.Parent.FullName });
                    }

                    string kdEnvFilename = Path.Combine(path_2, "App_Data", "KDEnvironment.xml");
                    XmlDocument xDoc = new XmlDocument();
                    // With no resolver, Load does not fetch external DTDs or entities that the
                    // file refers to.
                    xDoc.XmlResolver = null;
                    xDoc.Load(kdEnvFilename);
                    // A missing node leaves pathNode null; the exception that follows is caught
                    // below, and the default path is used.
                    var pathNode = xDoc.SelectSingleNode("/KDEnvironment/FileSite/LocalMapDirectory");
                    string basedir = pathNode.InnerText;


                    localInstallLogPath = Path.Combine(basedir, "InstallLog");
                }

                return localInstallLogPath;
            }
            catch (Exception ex)
            {
                Logger.Error("", "Get local installation log path fail!", ex);
                // The fallback is not cached, so the XML read is tried again on every call while
                // it keeps failing.
                return GetDefalutInstallLocalLogPath();
            }
        }
    }
}
