/*
 * Extension methods that drive a web server's management service. They apply an extension package,
 * and load or remove a package by id while the web server is stopped.
 */
using System;
using System.IO;

using Kingdee.BOS.Package.ProductModel;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.DeployService
{
    public static class WebHostExt
    {
        public static bool ApplyPackage(this WebHost host, string siteName, string vdName, string pkgUri)
        {
            try
            {
                var re = host.ManagementService.ApplyExtPackage(siteName, vdName, pkgUri);
                // A reply whose Successful is not true becomes an exception carrying its Message,
                // so a normal return is always true.
                if (re.Successful == true)
                    return re.Successful;
                else
                    throw new Exception(re.Message);
            }
            catch
            {
                throw;
            }
        }

        public static bool StartPackage(this WebHost host, string pkgId)
        {
            try
            {
                host.ManagementService.StopWebServer();

                // Packages are looked up under PackageCollection in the FTP server's local map
                // directory; a stop or download exception still reaches the caller after the
                // restart.
                host.ManagementService.DownloadLAC(Path.Combine(KDEnvironment.Current.FTPFileServer.LocalMapDirectory, "PackageCollection"), pkgId);
            }
            finally		    // 无论是否成功，都应该启动服务器
            {
                host.ManagementService.StartWebServer();
            }

            return true;
        }

        public static bool StopPackage(this WebHost host, string pkgId)
        {
            try
            {
                host.ManagementService.StopWebServer();

                // Works like StartPackage but calls DeleteLAC; it returns true only when nothing
                // throws.
                host.ManagementService.DeleteLAC(Path.Combine(KDEnvironment.Current.FTPFileServer.LocalMapDirectory, "PackageCollection"), pkgId);
            }
            finally		    // 无论是否成功，都应该启动服务器
            {
                host.ManagementService.StartWebServer();
            }
            return true;
        }
    }
}
