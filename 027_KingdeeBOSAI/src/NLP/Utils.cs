/*
 * URL, query-string and hashing helpers. ParseQueryString splits a query into a case-insensitive
 * NameValueCollection and, when asked, decodes each part with MyUrlDeCode, which guesses between
 * UTF-8 and GB2312. CombileUrl(url, kvrs) merges an existing query with new pairs through
 * CombileQueryString, which parses without decoding and rebuilds with GetQueryString. UrlSearchKey
 * reads one parameter through the decoding parse. Values are URL-encoded only in
 * ConvertToKvrString; GetQueryString writes keys and values as given.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.AI.NLP
{
    public static class Utils
    {
        public static string GetSHA256(string source)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                return GetHash(sha256, source);
            }
        }
        
        /// <summary>
        /// Produces lowercase hex, two digits per byte, so a SHA-256 digest becomes 64 characters.
        /// </summary>
        static string GetHash(HashAlgorithm hash, string input)
        {
            byte[] data = hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            var sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sb.Append(data[i].ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Only values are URL-encoded; keys are written as given. For example, {a:"x y"} gives
        /// "a=x+y". A null or empty dictionary gives "".
        /// </summary>
        public static string ConvertToKvrString(IDictionary<string, string> keyValues)
        {
            if (keyValues != null && keyValues.Any())
            {
                System.Collections.Generic.IEnumerable<string> kvrs = keyValues.Select(x => string.Format("{0}={1}", x.Key, HttpUtility.UrlEncode(x.Value)));
                return string.Join("&", kvrs);
            }
            else
            {
                return string.Empty;
            }
        }

        public static string UrlSearchKey(this string pageURL, string searchKey)
        {
            var uri = new Uri(pageURL);
            var query = uri.Query;
            var queryKvrs = ParseQueryString(query);
            // The key comparison ignores case, and so does the indexer on the parsed collection,
            // so "ID" finds "id=5" and returns the decoded value.
            if (queryKvrs.AllKeys.Contains(searchKey, StringComparer.OrdinalIgnoreCase))
            {
                return searchKey = queryKvrs[searchKey];
            }
            return string.Empty;
        }

        public static string AppendUrlWithBackslash(string url)
        {
            if (url.EndsWith("/"))
            {
                return url;
            }
            else
            {
                return url + "/";
            }
        }

        public static string CombileUrl(string hostAndPath, string pathAndQuery)
        {
            if (!hostAndPath.EndsWith("/"))
            {
                hostAndPath += "/";
            }
            if (pathAndQuery.StartsWith("/"))
            {
                pathAndQuery = pathAndQuery.Substring(1);
            }
            return hostAndPath + pathAndQuery;
        }

        public static string CombileUrl(string url, NameValueCollection urlKvrs)
        {
            var uri = new Uri(url);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(uri.Query))
            {
                // Cuts at the first "?" in url, so everything before
                // "?a=1" is kept as the path.
                var path = url.Substring(0, url.IndexOf('?'));
                var query = CombileQueryString(new string[] { uri.Query, GetQueryString(urlKvrs) });
                return string.Format("{0}?{1}", path, query);
            }
            // With no existing query, the pairs are appended after "?". A null collection leaves a
            // bare trailing "?".
            return string.Format("{0}?{1}", url, GetQueryString(urlKvrs));
        }

        public static string GetQueryString(NameValueCollection urlKvrs)
        {
            var query = string.Empty;
            if (urlKvrs != null)
            {
                // Neither keys nor values are encoded here, so callers must pass text that is
                // already URL-safe.
                var kvrStrs = urlKvrs.AllKeys.Select(x => string.Format("{0}={1}", x, urlKvrs[x]));
                query = string.Join("&", kvrStrs);
            }
            return query;
        }

        public static string CombileQueryString(params string[] querys)
        {
            // Each query string overwrites earlier keys, so the order of querys decides which
            // value survives.
            var urlKvrs = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            if (querys != null && querys.Any())
            {
                foreach (var url in querys)
                {
                    var kvrs = ParseQueryString(url, encoding: null, isEncoded: false);
                    if (kvrs != null)
                    {
                        foreach (var key in kvrs.AllKeys)
                        {
                            urlKvrs[key] = kvrs[key];
                        }
                    }
                }
            }
            return GetQueryString(urlKvrs);
        }
        
        public static NameValueCollection ParseQueryString(string queryString)
        {
            return ParseQueryString(queryString, encoding: null, isEncoded: true);
        }

        public static NameValueCollection ParseQueryString(string queryString, Encoding encoding, bool isEncoded)
        {
            // Removes every "?" in the string, not only a leading one.
            queryString = queryString.Replace("?", "");
            var result = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            if (!string.IsNullOrEmpty(queryString))
            {
                int count = queryString.Length;
                for (int i = 0; i < count; i++)
                {
                    int startIndex = i;
                    int index = -1;
                    char ch;
                    // Scans to the next '&' and remembers only the first '='. So "a=b=c&d" gives
                    // a="b=c", and d has no value.
                    while (i < count)
                    {
                        ch = queryString[i];
                        if (ch == '=')
                        {
                            if (index < 0)
                            {
                                index = i;
                            }
                        }
                        else if (ch == '&')
                        {//&符号
                            break;
                        }
                        i++;
                    }
                    string name = null, value = null;
                    if (index >= 0)
                    {
                        name = queryString.Substring(startIndex, index - startIndex);
                        value = queryString.Substring(index + 1, i - index - 1);
                    }
                    else
                    {
                        name = queryString.Substring(startIndex, i - startIndex);
                    }
                    // Pairs with a blank name and a blank value, such as the empty segment in
                    // "a=1&&b=2", are skipped.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(name) || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                    {
                        if (isEncoded)
                        {
                            result[MyUrlDeCode(name, encoding)] = MyUrlDeCode(value, encoding);
                        }
                        else
                        {
                            result[name] = value;
                        }
                        // After a '&' that is the final character, the preceding pair is reset to
                        // "". So "a=1&" yields a="". This reset is keyed by the undecoded name.
                        if ((i == count - 1) && (queryString[i] == '&'))
                        {
                            result[name] = string.Empty;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A blank input returns "". With no encoding given, the input is decoded as UTF-8 and
        /// re-encoded, then compared with the original ignoring case. If they match, UTF-8 is used;
        /// otherwise GB2312 is used.
        /// </summary>
        public static string MyUrlDeCode(string str, Encoding encoding)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(str))
            {
                return string.Empty;
            }
            if (encoding == null)
            {
                //判断是否UTF-8编码
                Encoding utf8 = Encoding.UTF8;
                //UrlDeCode解码后的编
                var tempStr = HttpUtility.UrlDecode(str, utf8);
                //重新编码后与原始的str比较
                var code = HttpUtility.UrlEncode(tempStr, utf8).ToUpper();
                if (string.Equals(str, code, StringComparison.OrdinalIgnoreCase))
                {
                    encoding = Encoding.UTF8;
                }
                else
                {
                    encoding = Encoding.GetEncoding("gb2312");
                }
            }
            //返回正常的字符串
            return HttpUtility.UrlDecode(str, encoding);
        }
    }
}
