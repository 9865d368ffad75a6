/*
 * Derives URL parts from HttpContext.Current for building links to resource files. GetPageName
 * takes the last path segment, and GetSubPath takes the segment just before that page. GetUrlRoot
 * takes the full URL up to the sub path and may swap in the scheme from X-Forwarded-Proto.
 * GetPreUrl, GetPreUrlAbsolute and GetParentUrl combine these into absolute or relative prefixes,
 * depending on KDConfiguration.Current.UseResAbsolutePath. Results are stored in three static
 * concurrent dictionaries chosen by GetCache and keyed by data from the current request, so every
 * lookup reads HttpContext.Current.Request and the cache is shared by all requests in the process.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Kingdee.BOS;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// WEB时HTML请求url帮助类
    /// </summary>
    public static class HTMLReqUrlUtils
    {
        #region 当前所属目录的URL
        /// <summary>
        /// Logical cache names; GetCache maps each one to its own dictionary and to a key built
        /// from the request.
        /// </summary>
        private const string C_SubPath = "SubPath";
        /// <summary>
        /// 子域名 e.g. http://host:port/alletra/939527/,939527为子域名
        /// </summary>
        /// <returns></returns>
        public static string GetSubPath()
        {
            // Cached per absolute path, so each distinct path computes its own value.
            string sSubpath = GetVarsCahe(C_SubPath);
            // A cache miss comes back as null or empty, and only then, with a live request, is the
            // value computed.
            if (string.IsNullOrWhiteSpace(sSubpath) && HttpContext.Current != null)
            {
                try
                {
                    // 子目录, http://host:port/appLicense/shortName/页面, 2插件请求进到HTML目录(插件是动态编译无法获取文件路径)
                    string pageName = HTMLReqUrlUtils.GetPageName();
                    Uri url = HttpContext.Current.Request.Url;
                    string path = url.LocalPath.ToLowerInvariant();
                    // Splitting an absolute path gives an empty first element, so
                    // "/alletra/m01/index.aspx" becomes ["", "alletra", "m01", "index.aspx"].
                    string[] pathArray = path.Split(new char[] { '/' });
                    //app007/123456[/HTML5]/123.aspx
                    if (pathArray.Length > 0)
                    {
                        // The page name comes from AbsolutePath and is lowercased to match the
                        // lowercased LocalPath. In the example the page sits at index 3, so index
                        // 2 gives "M01" after uppercasing.
                        int pageNameIndex = pathArray.ToList().IndexOf(pageName.ToLowerInvariant());
                        //alletra/939527/HTMLTemplate/123.aspx, 939527的下标为1,区分插件请求
                        if (pageNameIndex > 0)
                        {
                            sSubpath = pathArray[pageNameIndex - 1].ToUpperInvariant();
                        }
                        else
                        {
                            // When the page name is missing or matches only the leading empty
                            // element, the last segment is used. For a path ending in "/", that
                            // segment is empty, so the result is "".
                            if (pathArray.Length > 1)
                            { sSubpath = pathArray[pathArray.Length - 1].ToUpperInvariant(); }
                            else
                            { sSubpath = "HTML5"; }
                        }
                    }
                    // SetVarsCache ignores blank values, so an empty result is computed again on
                    // the next call.
                    SetVarsCache(C_SubPath, sSubpath);
                }
                catch (Exception ex)
                {
                    Logger.Error("BOS", ex.Message, ex);
                }
            }
            if (sSubpath == null)
            {
                sSubpath = "";
            }
            return sSubpath;
        }

        /// <summary>
        /// 图片等资源文件的绝对访问路径
        /// </summary>
        /// <returns></returns>
        public static string GetPreUrlAbsolute()
        {
            return GetUrlRoot() + GetSubPath();
        }

        /// <summary>
        /// 图片等资源文件的相对访问路径
        /// </summary>
        /// <returns></returns>
        public static string GetPreUrl()
        {
            string sPre = string.Empty;
            // With the setting on, the absolute prefix is used. Otherwise a relative prefix is
            // built from RawUrl, and without a request the result stays "".
            bool isUseResAbsolutePath = KDConfiguration.Current.UseResAbsolutePath;
            if (isUseResAbsolutePath)
            {
                sPre = GetPreUrlAbsolute();
            }
            else
            {
                if (HttpContext.Current != null)
                {
                    try
                    {
                        string rawUrl = HttpContext.Current.Request.RawUrl;
                        string subPath = GetSubPath(); //子域名
                        // isExsitSubDomain is true when RawUrl does not contain the sub path. An
                        // empty sub path is found at index 0, which makes the flag false and the
                        // result ".".
                        bool isExsitSubDomain = rawUrl.IndexOf(subPath, StringComparison.OrdinalIgnoreCase) < 0;
                        bool isLastIndexOfSlash = rawUrl.Trim().EndsWith("/");

                        //非首页或不存在子域名
                        //路径包括：http://127.0.0.1/alletra/M01/
                        //子域名：952504,根域名：http://127.0.0.1/alletra/
                        string dirPath = "";
                        // RawUrl "/" keeps dirPath empty and ends with a slash, so it can only
                        // give "./{subPath}" or ".". Any other dirPath comes from the request and
                        // goes through ToCorrectDirPathXSSUrl before it is placed in the prefix.
                        if (rawUrl != "/")
                        {
                            string[] arrRawUrl = rawUrl.Split(new char[] { '/' });
                            // Takes the first non-empty segment: "/alletra/M01/" gives "alletra".
                            // A RawUrl made only of slashes, such as "//", makes First throw. The
                            // catch then leaves sPre as "" rather than ".".
                            dirPath = arrRawUrl.First(s => !string.IsNullOrWhiteSpace(s));//当前目录名

                            //XSS过滤检查
                            dirPath = ToCorrectDirPathXSSUrl(dirPath);
                        }

                        // Examples with sub path "939527": RawUrl "/alletra/" gives "./939527".
                        // "/alletra/a.aspx" gives "./alletra/939527". A RawUrl that contains the
                        // sub path gives ".".
                        sPre = ".";//根路径
                        if (isExsitSubDomain)
                        {
                            if (isLastIndexOfSlash)
                            {
                                sPre = $"./{subPath}";
                            }
                            else
                            {
                                sPre = $"./{dirPath}/{subPath}";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("BOS", ex.Message, ex);
                    }
                }
            }
            return sPre;
        }
        #endregion

        #region 上级目录的URL
        /// <summary>
        /// 上级目录的目录名(图片等资源文件的相对访问路径)
        /// </summary>
        /// <returns></returns>
        public static string GetParentUrl()
        {
            string sPre = string.Empty;
            bool isUseResAbsolutePath = KDConfiguration.Current.UseResAbsolutePath;
            // Both branches sit in one try, so any failure is logged and leaves the result "".
            try
            {
                if (isUseResAbsolutePath)
                {
                    string rootUrl = HTMLReqUrlUtils.GetUrlRoot();
                    sPre = rootUrl.EndsWith("/", StringComparison.Ordinal) ? rootUrl.Substring(0, rootUrl.Length - 1) : rootUrl;
                }
                else
                {
                    // Unlike GetPreUrl, a trailing slash on RawUrl makes no difference here.
                    if (HttpContext.Current != null)
                    {
                        string rawUrl = HttpContext.Current.Request.RawUrl;
                        string subPath = HTMLReqUrlUtils.GetSubPath(); //子域名
                        bool isExsitSubDomain = rawUrl.IndexOf(subPath, StringComparison.OrdinalIgnoreCase) < 0;

                        //非首页或不存在子域名
                        //路径包括：http://127.0.0.1/alletra/M01/
                        //子域名：952504,根域名：http://127.0.0.1/alletra/
                        string dirPath = "";
                        if (rawUrl != "/")
                        {
                            string[] arrRawUrl = rawUrl.Split(new char[] { '/' });
                            dirPath = arrRawUrl.First(s => !string.IsNullOrWhiteSpace(s));//当前目录名

                            //XSS过滤检查
                            dirPath = ToCorrectDirPathXSSUrl(dirPath);
                        }

                        // Uses the same test as GetPreUrl. RawUrl "/alletra/a.aspx" without the
                        // sub path gives "../alletra"; otherwise the result is "..".
                        sPre = isExsitSubDomain ? $"../{dirPath}" : "..";//根路径
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", ex.Message, ex);
            }
            return sPre;
        }

        /// <summary>
        /// XSS过滤处理 看使用场景
        /// </summary>
        /// <param name="dirPath"></param>
        /// <returns></returns>
        private static string ToCorrectDirPathXSSUrl(string dirPath)
        {
            //黑名单，叠加检查中间目录名
            const string defaultPattern = @"['\(\)\<\>]";
            const string keyPathXssChars = "__DirPathXssCharsPattern__";
            string tmpDirPath = dirPath;
            // Blank input is returned as is.
            if (!string.IsNullOrWhiteSpace(tmpDirPath))
            {
                try
                {
                    // The app setting controls filtering. "false" in any letter case turns it off,
                    // a blank value selects defaultPattern, and any other value is used as the
                    // regular expression.
                    string pattern = KDConfiguration.Current.GetAppSettingItemValue(keyPathXssChars);
                    if (!"false".EqualsIgnoreCase(pattern)) //不为false的时候进行替换
                    {
                        if (string.IsNullOrWhiteSpace(pattern))
                        {
                            pattern = defaultPattern;
                        }
                        // Decoding happens before matching, so encoded forms are caught too:
                        // "a%3Cb%3E" becomes "a<b>" and then "a_b_" with the default pattern. With
                        // filtering off, the value comes back still encoded.
                        tmpDirPath = HttpUtility.UrlDecode(tmpDirPath);
                        // An invalid configured pattern makes the Regex constructor throw; the
                        // catch then logs at info level and returns the original, undecoded value.
                        Regex dirPathRegEx = new Regex(pattern, RegexOptions.IgnoreCase);
                        string replacement = "_";
                        tmpDirPath = dirPathRegEx.Replace(tmpDirPath, replacement);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Info("BOS", $"HTMLReqUrlUtils.ToCorrectDirPathXSSUrl() {ex.Message}", true);
                    tmpDirPath = dirPath;//异常回归原值
                }
            }

            return tmpDirPath;
        }
        #endregion

        #region 页面所处的URL

        private const string C_PageName = "PageName";
        /// <summary>
        /// Web时页面名称
        /// </summary>
        /// <returns></returns>
        public static string GetPageName()
        {
            // If the computation below throws, the null from a cache miss is returned. GetSubPath
            // and GetUrlRoot turn null into "", but this method does not.
            string sPageName = GetVarsCahe(HTMLReqUrlUtils.C_PageName);
            if (string.IsNullOrWhiteSpace(sPageName))
            {
                if (HttpContext.Current != null)
                {
                    try
                    {
                        Uri url = HttpContext.Current.Request.Url;
                        string[] localArray = url.AbsolutePath.Split(new char[] { '/' });
                        // Split always yields at least one element, so "/alletra/m01/index.aspx"
                        // gives "index.aspx", and a path ending in "/" gives "".
                        sPageName = localArray.Length > 0 ? localArray[localArray.Length - 1] : "";
                        SetVarsCache(HTMLReqUrlUtils.C_PageName, sPageName);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("BOS", ex.Message, ex);
                    }
                }
            }
            return sPageName;
        }
        #endregion

        #region 根URL
        private const string C_RootPath = "RootPath";//根目录

        /// <summary>
        /// 根URL（子域名之前的部分） e.g. http://host:port/alletra/
        /// </summary>
        /// <returns></returns>
        public static string GetUrlRoot()
        {
            // Cached per scheme, host, port, path and forwarded protocol, while the sub path is cached per path.
            string sRoot = GetVarsCahe(C_RootPath);
            if (string.IsNullOrWhiteSpace(sRoot) && HttpContext.Current != null)
            {
                try
                {
                    Uri url = HttpContext.Current.Request.Url;
                    // The whole URL is lowercased, including any query string, so the root comes
                    // out lowercase too.
                    string fullUrl = url.ToString().ToLowerInvariant();
                    int subPathIndex = fullUrl.IndexOf(GetSubPath().ToLowerInvariant());
                    if (subPathIndex < 0)
                    {
                        subPathIndex = fullUrl.IndexOf("/silverlight/");
                    }
                    // A match at index 0 is not used, and an empty sub path matches there, so in
                    // that case sRoot stays unset.
                    if (subPathIndex > 0 && fullUrl.Length > subPathIndex)
                    {
                        sRoot = fullUrl.Substring(0, subPathIndex);
                    }

                    // 代理转发时替换协议
                    string scheme = url.Scheme;
                    string proto = GetXForwardedProtocol();
                    if (!string.IsNullOrWhiteSpace(proto) && !scheme.Equals(proto, StringComparison.OrdinalIgnoreCase))
                    {
                        Regex schemeRegex = new Regex("^" + scheme + ":\\/\\/", RegexOptions.IgnoreCase);
                        sRoot = schemeRegex.Replace(sRoot, $"{proto}://");
                    }
                    else
                    {
                        proto = scheme;
                    }

                    string originalTo = GetXOriginalTo(sRoot);
                    if (!string.IsNullOrWhiteSpace(originalTo))
                    {
                        Regex hostRegex = new Regex("^" + scheme + ":\\/\\/[^\\/]+\\/", RegexOptions.IgnoreCase);
                        sRoot = hostRegex.Replace(sRoot, $"{proto}://{originalTo}/");
                    }
                    SetVarsCache(C_RootPath, sRoot);
                }
                catch (Exception ex)
                {
                    Logger.Error("BOS", ex.Message, ex);
                }
            }
            if (sRoot == null)
            {
                sRoot = "";
            }
            return sRoot;
        }

        /// <summary>
        /// 获取nginx请求头中X-Forwarded-Proto
        /// </summary>
        /// <returns></returns>
        public static string GetXForwardedProtocol()
        {
            string proto = "";
            try
            {
                // Only http or https, in any letter case, is passed on as sent. A missing or other
                // value gives "", and so does an exception such as having no current request.
                proto = HttpContext.Current.Request.Headers.Get("X-Forwarded-Proto");
                if (string.IsNullOrWhiteSpace(proto))
                {
                    proto = "";
                }
                if (!"https".Equals(proto, StringComparison.OrdinalIgnoreCase)
                    && !"http".Equals(proto, StringComparison.OrdinalIgnoreCase))
                {
                    proto = "";
                }
            }
            catch (Exception e)
            {
                Logger.Error("BOS", "Exception be thrown when getting [X-Forwarded-Proto] in request headers!", e);
            }
            return proto;
        }

        /// <summary>
        /// 获取nginx请求头中X-Forwarded-Port
        /// 
        /// 若域名上原不带端口，且Nginx上监听的为80或443端口，
        ///   则此处返回空
        ///   
        /// 若域名上原不带端口，且Nginx上监听的端口号不是80或443，
        ///   则此处返回对应的端口（如123）
        /// 
        /// 若域名上原带了端口（比如8080），
        ///   则此处返回8080
        /// 
        /// </summary>
        /// <returns></returns>
        public static string GetXForwardedPort()
        {
            string port = "";
            try
            {
                // Any value other than 80 or 443 is returned as sent, with no check that it is a
                // number; a missing header gives "".
                port = HttpContext.Current.Request.Headers.Get("X-Forwarded-Port");
                if (string.IsNullOrWhiteSpace(port))
                {
                    port = "";
                }
                if ("80".Equals(port, StringComparison.OrdinalIgnoreCase)
                    || "443".Equals(port, StringComparison.OrdinalIgnoreCase))
                {
                    port = "";
                }
            }
            catch (Exception e)
            {
                Logger.Error("BOS", "Exception be thrown when getting [X-Forwarded-Port] in request headers!", e);
            }
            return port;
        }

        /// <summary>
        /// 获取请求头中的X-Orignal-To，默认返回空
        /// </summary>
        /// <param name="rootUrl"></param>
        /// <returns></returns>
        private static string GetXOriginalTo(string rootUrl = "")
        {
            return string.Empty;
        }

        #endregion
        /// <summary>
        /// Nothing in this class removes entries, so each dictionary keeps one value for every
        /// distinct key it has stored.
        /// </summary>
        private static ConcurrentDictionary<string, string> _subPaths = new ConcurrentDictionary<string, string>();
        private static ConcurrentDictionary<string, string> _rootPaths = new ConcurrentDictionary<string, string>();
        private static ConcurrentDictionary<string, string> _pageNames = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// 获取缓存参数值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private static string GetVarsCahe(string key)
        {
            string cahceVar = string.Empty;  // 默认值
            if (string.IsNullOrWhiteSpace(key))
            {
                return cahceVar;
            }

            // 获取缓存
            ConcurrentDictionary<string, string> cache = null;
            string cacheKey = GetCache(key, out cache);
            if (null != cache && !string.IsNullOrWhiteSpace(cacheKey))
            {
                // A blank key gives "", but on a miss TryGetValue sets cahceVar to null, so
                // callers must handle null.
                cache.TryGetValue(cacheKey, out cahceVar);
            }

            return cahceVar;
        }

        /// <summary>
        /// 获取缓存参数值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="cache"></param>
        /// <returns></returns>
        private static string GetCache(string key, out ConcurrentDictionary<string, string> cache)
        {
            string cacheKey = string.Empty;
            cache = null;
            // 使用Swith case做匹配
            switch (key)
            {
                // SubPath and PageName use the same AbsolutePath key but separate dictionaries, so
                // their values do not collide. Each case reads HttpContext.Current.Request, so a
                // current request is required.
                case C_SubPath:
                    cache = _subPaths;
                    cacheKey = HttpContext.Current.Request.Url.AbsolutePath; // 独立路径和页面，如：/html/BK/payable_wrap.html
                    break;
                case C_RootPath:
                    cache = _rootPaths;
                    cacheKey = GetXForwardedProtocol() + "|" + HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Path); // 代理转发协议、协议、域名、端口和路径
                    break;
                case C_PageName:// 页面名称
                    cacheKey = HttpContext.Current.Request.Url.AbsolutePath; // 独立路径和页面，如：/html/BK/payable_wrap.html
                    cache = _pageNames;
                    break;
            }

            // An unknown key falls through the switch, leaving cache null and cacheKey empty, so
            // the get and set methods then do nothing.
            return cacheKey;
        }

        /// <summary>
        /// 设置缓存值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private static void SetVarsCache(string key, string value)
        {
            // Blank values are skipped, so an empty or failed computation is retried on the next
            // call rather than stored.
            if (string.IsNullOrWhiteSpace(value) || string.IsNullOrWhiteSpace(key))
            {
                return;
            }
            ConcurrentDictionary<string, string> cache = null;
            string cacheKey = GetCache(key, out cache);
            if (null != cache && !string.IsNullOrWhiteSpace(cacheKey))
            {
                // Indexer assignment overwrites any value already stored for the key.
                cache[cacheKey] = value;
            }
        }
    }
}
