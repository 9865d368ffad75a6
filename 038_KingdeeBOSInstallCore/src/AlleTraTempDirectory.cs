/*
 * Resolves the folder for install logs: a non-blank stored path is returned as is, otherwise a
 * Temp folder is placed a fixed number of levels above the application's base directory, chosen by
 * which known folder name that directory contains, with the temp environment variable as the last
 * resort.
 */
using System;
using System.IO;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// AlleTra临时目录
    /// </summary>
    public class AlleTraTempDirectory
    {
        /// <summary>
        /// Blank by default; GetInstallLogPath returns it directly only when it holds
        /// non-whitespace text.
        /// </summary>
        private static string installLogPath = "";
        /// <summary>
        /// 获取安装日志文件夹
        /// </summary>
        /// <returns></returns>
        public static string GetInstallLogPath()
        {
            if (string.IsNullOrWhiteSpace(installLogPath))
            {
                string dir = "";
                string bin = AppDomain.CurrentDomain.BaseDirectory;

                DirectoryInfo directory = new DirectoryInfo(bin);

                // Matching is done on the lower-cased path with backslash separators, and the
                // longer pattern must be tested first because any path containing
                // packagetool\private also contains packagetool.
                if (bin.ToLowerInvariant().Contains("packagetool\\private"))
                {
                    // For a base directory of D:\X\PackageTool\Private\bin\, three Parent steps go
                    // from bin to Private to PackageTool to D:\X, giving D:\X\Temp.
                    dir = Path.Combine(directory.Parent.Parent.Parent.FullName, "Temp");
                }
                else if (bin.ToLowerInvariant().Contains("packagetool"))
                {
                    dir = Path.Combine(directory.Parent.Parent.FullName, "Temp");
                }

                else if (bin.ToLowerInvariant().Contains("services\\managementservice")) // 微服务
                {
                    dir = Path.Combine(directory.Parent.Parent.FullName, "Temp");
                }
                else if (bin.ToLowerInvariant().Contains("website\\bin"))
                {
                    dir = Path.Combine(directory.Parent.Parent.FullName, "Temp");
                }
                else if (bin.ToLowerInvariant().Contains("website"))
                {
                    dir = Path.Combine(directory.Parent.FullName, "Temp");
                }

                else if (bin.ToLowerInvariant().Contains("website\\bin"))
                {
                    dir = Path.Combine(directory.Parent.Parent.FullName, "Temp");
                }
                else if (bin.ToLowerInvariant().Contains("website"))
                {
                    dir = Path.Combine(directory.Parent.FullName, "Temp");
                }

                else if (bin.ToLowerInvariant().Contains("managesite\\bin"))
                {
                    dir = Path.Combine(directory.Parent.Parent.FullName, "Temp");
                }
                else if (bin.ToLowerInvariant().Contains("managesite"))
                {
                    dir = Path.Combine(directory.Parent.FullName, "Temp");
                }
                else
                {
                    // Environment lookup of temp; the result is null when that variable is not
                    // defined.
                    dir = Environment.GetEnvironmentVariable("temp");
                }
                return dir;
            }
            return installLogPath;
        }

    }
}
