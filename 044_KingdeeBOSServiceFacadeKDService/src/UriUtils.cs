/*
 * Decides whether an app-relative URL names a valid service endpoint. Each answer is kept in a
 * static cache shared by all requests, so a URL is checked once per process and later file changes
 * are not seen.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Web;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    internal class UriUtils
    {
        private static ConcurrentDictionary<string, bool> _cache = new ConcurrentDictionary<string, bool>();

        internal static bool Validate(string appRelativeUrl)
        {
            bool v = false;
            if (!_cache.TryGetValue(appRelativeUrl, out v))
            {
                // "~/common.kdsvc" gives directory "~", which trims to "" and is valid.
                // "~/a/common.kdsvc" gives "~\a", which trims to "\a" and is valid, compared
                // ignoring case. Any other folder, such as "~/b/common.kdsvc", is invalid.
                if (appRelativeUrl.EndsWith("common.kdsvc"))
                {
                    var fileName = Path.GetDirectoryName(appRelativeUrl).Trim('~').Replace('/', '\\');
                    if (string.IsNullOrEmpty(fileName) || StringUtils.EqualsIgnoreCase(fileName, "\\a"))
                    {
                        v = true;
                    }
                    else
                    {
                        v = false;
                    }
                }
                else if (!appRelativeUrl.Contains("kdsvc"))
                {
                    v = false;
                }
                else
                {
                    // Other kdsvc URLs are valid only if a file exists at the mapped physical
                    // path, which needs HttpContext.Current.
                    v = File.Exists(HttpContext.Current.Server.MapPath(appRelativeUrl));
                }
                _cache[appRelativeUrl] = v;
            }
            return v;
        }

    }
}
