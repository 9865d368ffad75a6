/*
 * Builds physical and site-relative paths under the application directory, cleans file names for
 * disk and URL use, and signs JWT claims with a configured key. Both GetPhysicalPath overloads
 * start from GetAppCallingPath. That method returns the web application's physical root inside an
 * ASP.NET domain and the process base directory otherwise. GetServerPath builds the matching
 * "/dir/file" form for links. GetUrlValidFileName runs GetValidFileName first, then replaces the
 * extra characters that break URLs.
 */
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
        /// URL解码
        /// </summary>
        public static string UrlDecode(string url)
        {
            return System.Web.HttpUtility.UrlDecode(url);
        }

        /// <summary>
        /// 应用程序目录（站点根目录或程序所在目录）
        /// </summary>
        public static string GetAppCallingPath()
        {
            // ASP.NET marks its domains with ".appVPath"; asking HostingEnvironment outside one makes Mono swap the
            // process's configuration system for the web one.
            return AppDomain.CurrentDomain.GetData(".appVPath") != null ? HostingEnvironment.ApplicationPhysicalPath : AppDomain.CurrentDomain.BaseDirectory;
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
            // Leading "~", "/" and "\" are stripped because Path.Combine returns a rooted second
            // argument on its own; "~/Temp\a" becomes "Temp" + separator + "a" under the root.
            string relative = relativePath.TrimStart('~', '/', '\\').Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
            return Path.Combine(root, relative);
        }

        /// <summary>
        /// 应用程序目录下指定子目录中文件的物理路径
        /// </summary>
        public static string GetPhysicalPath(string relativePath, string fileName)
        {
            // A null fileName makes Path.Combine throw ArgumentNullException.
            return Path.Combine(GetPhysicalPath(relativePath), fileName);
        }

        /// <summary>
        /// 指定子目录相对站点根的路径（以/开头，如"/TempfilePath"；前面加~即为虚拟路径）
        /// </summary>
        public static string GetServerPath(string relativePath)
        {
            // Traces: "~/TempfilePath/" gives "/TempfilePath", "\Temp\Sub" gives "/Temp/Sub", and
            // null or "" gives "/".
            return "/" + (relativePath ?? string.Empty).TrimStart('~').Replace('\\', '/').Trim('/');
        }

        /// <summary>
        /// 指定子目录中文件相对站点根的路径，如"/TempfilePath/a.xls"
        /// </summary>
        public static string GetServerPath(string relativePath, string fileName)
        {
            // fileName is appended as given, without encoding.
            return GetServerPath(relativePath) + "/" + fileName;
        }

        /// <summary>
        /// 去掉文件名中不能用的字符（\ / : * ? " &lt; &gt; | 及控制字符），各换成下划线
        /// </summary>
        public static string GetValidFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }
            char[] chars = fileName.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // Characters below U+0020 are control codes 0 to 31; each bad character becomes
                // one underscore, so "a:b?.txt" gives "a_b_.txt" and the length never changes.
                if (chars[i] < ' ' || "\\/:*?\"<>|".IndexOf(chars[i]) >= 0)
                {
                    chars[i] = '_';
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// 可用作URL中的文件名：同GetValidFileName，并把破坏URL查询的字符（# % & + ? ; = 和空格）换成_
        /// </summary>
        public static string GetUrlValidFileName(string fileName)
        {
            string name = GetValidFileName(fileName);
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            char[] chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // e.g. "Q1 report#2.xls" gives "Q1_report_2.xls".
                if ("#%&+?;= ".IndexOf(chars[i]) >= 0)
                {
                    chars[i] = '_';
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// 按URL路径段编码（空格为%20）
        /// </summary>
        public static string UrlEncode(string value)
        {
            // EscapeDataString also escapes "/", so "a b/c" becomes "a%20b%2Fc", a single segment.
            return value == null ? null : Uri.EscapeDataString(value);
        }

        /// <summary>
        /// 配置项：签发令牌（tk）的密钥
        /// </summary>
        public const string JsonWebTokenKeyName = "JsonWebTokenKey";

        /// <summary>
        /// 把声明签成JWT令牌（HMAC-SHA256，密钥为配置项JsonWebTokenKey；未配置时不签发）
        /// </summary>
        public static string EncodeJsonWebToken(System.Collections.Generic.Dictionary<string, object> claims)
        {
            string key = CommonUtil.GetTypeKeyConfig(JsonWebTokenKeyName);
            if (string.IsNullOrWhiteSpace(key))
            {
                // An empty or whitespace key throws instead of issuing a token.
                throw new InvalidOperationException("The setting " + JsonWebTokenKeyName + " (the key that signs tokens) is not configured.");
            }
            return JwtUtils.Encode(claims, key);
        }
    }
}
