using System;
using System.IO;
using System.Web.Hosting;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 路径工具
    /// </summary>
    public static class PathUtils
    {
        /// <summary>
        /// 应用程序目录（站点根目录或程序所在目录）
        /// </summary>
        /// <summary>
        /// URL解码
        /// </summary>
        public static string UrlDecode(string url)
        {
            return System.Web.HttpUtility.UrlDecode(url);
        }

        public static string GetAppCallingPath()
        {
            return HostingEnvironment.IsHosted ? HostingEnvironment.ApplicationPhysicalPath : AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// 应用程序目录下指定子目录的物理路径
        /// </summary>
        public static string GetPhysicalPath(string relativePath)
        {
            string root = GetAppCallingPath();
            if (string.IsNullOrEmpty(relativePath))
            {
                return root;
            }
            string relative = relativePath.TrimStart('~', '/', '\\').Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
            return Path.Combine(root, relative);
        }
    }
}
