/*
 * Resolves host names and assembly directories for the web-server and app-server tiers. Web-server
 * values come from the local process: the app domain base directory plus a Bin subfolder, and the
 * machine name. App-server values are fetched through an IPathService that ServiceFactory resolves
 * for the given context.
 */
using System;
using System.IO;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.ServiceHelper
{
    public class PathServiceHelper
    {
        /// <summary>
        /// 获取AppServer的程序集路径
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetAppServerAssemblyPath(Context ctx)
        {
            IPathService pathService = ServiceFactory.GetService<IPathService>(ctx);
            return pathService.GetAppServerAssemblyPath();
        }

        /// <summary>
        /// 获取WebServer的程序集路径
        /// </summary>
        /// <returns></returns>
        public static string GetWebServerAssemblyPath()
        {
            // For example, a base directory of C:\Site\ gives C:\Site\Bin; the folder is not
            // checked for existence.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bin");
        }

        /// <summary>
        /// 获取WebServer的主机名
        /// </summary>
        /// <returns></returns>
        public static string GetWebServerHostName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// 获取AppServer的主机名
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetAppServerHostName(Context ctx)
        {
            IPathService pathService = ServiceFactory.GetService<IPathService>(ctx);
            return pathService.GetAppServerHostName();
        }
    }
}
