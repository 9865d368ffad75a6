/*
 * Builds signed request headers and query strings for an HTTP API that authenticates with an
 * HMAC-SHA256 signature over the method, path, query, nonce and timestamp. The header builders
 * draw or accept a millisecond timestamp and a nonce, sign them through CreateXApiSignature and
 * return them in the same headers, so the signed values and the sent values always match. The
 * query strings for the URL and for the signature both come from BuildUrlQueryString, and both are
 * sorted ordinally. The URL version is only special-character replaced, while the signature
 * version is also URL-encoded and uppercased. Method is fixed at construction and enters every
 * signature.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.KDHttpUtility
{
    public class ApiZalvoliaComRequestBuilder
    {
        public string AppId { get; set; }
        public string AppSecret { get; set; }
        public string Method { get; set; }

        public ApiZalvoliaComRequestBuilder(string appId, string appSecret, string method)
        {
            this.AppId = appId;
            this.AppSecret = appSecret;
            // A null method becomes GET, and other methods are uppercased, e.g. "post" signs as
            // POST.
            this.Method = method == null ? "GET" : method.ToUpperInvariant();
        }

        public ApiZalvoliaComRequestBuilder(string appId, string appSecret) : this(appId, appSecret, "GET")
        {
        }

        /// <summary>
        /// 生成请求头
        /// </summary>
        /// <param name="path">api URI地址 不包含域名</param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public Dictionary<string, string> BuildHttpRequesHeaders(string path, Dictionary<string, string> parameters)
        {
            long timestamp = DateTimeFormatUtils.CurrentTimeMillis();
            byte[] nonceBytes = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(nonceBytes);
            }
            // Masking with int.MaxValue clears the sign bit, so the nonce always lies between 0
            // and 2147483647.
            int x_api_nonce = BitConverter.ToInt32(nonceBytes, 0) & int.MaxValue;
            string signature = CreateXApiSignature(path, parameters, timestamp, x_api_nonce);

            // The signature covers exactly the timestamp and nonce values written here, and
            // X-Api-SignHeaders lists those two headers.
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["X-Api-ClientID"] = this.AppId;
            headers["X-Api-Auth-Version"] = "2.0";
            headers["X-Api-TimeStamp"] = timestamp.ToString();
            headers["X-Api-Nonce"] = x_api_nonce.ToString();
            headers["X-Api-SignHeaders"] = "X-Api-TimeStamp,X-Api-Nonce";
            headers["X-Api-Signature"] = signature;
            return headers;
        }
        /// <summary>
        /// 生成http请求头
        /// <para>开放平台Api签名涉及timestamp 和 x-api-nonce，请求方已经有自己生成的timestamp和x-api-nonce时可调用。</para>
        /// </summary>
        /// <param name="path">Api URI 地址</param>
        /// <param name="parameters">参数(Url Query Parameters)</param>
        /// <param name="timestamp">时间戳，精度到毫秒</param>
        /// <param name="x_api_nonce">随机数</param>
        /// <returns></returns>
        public Dictionary<string, string> BuildHttpRequesHeaders(string path, Dictionary<string, string> parameters, long timestamp, int x_api_nonce)
        {
            string signature = CreateXApiSignature(path, parameters, timestamp, x_api_nonce);

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["X-Api-ClientID"] = this.AppId;
            headers["X-Api-Auth-Version"] = "2.0";
            headers["X-Api-TimeStamp"] = timestamp.ToString();
            headers["X-Api-Nonce"] = x_api_nonce.ToString();
            headers["X-Api-SignHeaders"] = "X-Api-TimeStamp,X-Api-Nonce";
            headers["X-Api-Signature"] = signature;
            return headers;
        }

        /// <summary>
        /// Returns a new dictionary with the same keys, each value passed through
        /// ReplaceSpecialCharacter and then UrlEncodeToUpper. Null or empty input gives an empty
        /// dictionary, and a null value throws on ToString.
        /// </summary>
        public Dictionary<string, string> BuildUrlQueryParas(Dictionary<string, string> queryParas)
        {
            Dictionary<string, string> pm = new Dictionary<string, string>();

            if (queryParas == null || queryParas.Count == 0)
            {
                return pm;
            }

            foreach (var kv in queryParas)
            {
                // 先替换特殊字符，再进行URL编码并转为大写
                string pmVal = UrlEncodeToUpper(ApiZalvoliaComRequstUtil.ReplaceSpecialCharacter(kv.Value.ToString()));
                pm.Add(kv.Key, pmVal);
            }
            return pm;
        }

        /// <summary>
        /// 构建完整的请求URL地址
        /// </summary>
        /// <param name="url">请求URL地址，不可含有URL参数（Query String）</param>
        /// <param name="parameters">URL参数</param>
        /// <returns></returns>
        public string BuildRequestUrl(string url, Dictionary<string, string> parameters)
        {
            // Rejects an empty url or one that already carries a query, since the query is
            // appended after a single '?'.
            if (StringUtils.IsEmpty(url) || url.Contains("?"))
            {
                throw new ArgumentException("the argument url is invalid,because it is empty or contians '?'");
            }

            string urlQueryParams = this.BuildUrlQueryString(parameters);

            // With no parameters the url is returned unchanged, without a trailing '?'.
            if (string.IsNullOrWhiteSpace(urlQueryParams))
            {
                return url;
            }
            return string.Format("{0}?{1}", url, urlQueryParams);
        }

        /// <summary>
        /// 组装url query paramters
        /// </summary>
        public string BuildUrlQueryString(Dictionary<string, string> queryParas)
        {
            // 组装url query paramters,用于HTTP get、post、delete等
            return this.BuildUrlQueryString(queryParas, false);
        }

        /// <summary>
        /// 生成信头签名
        /// </summary>
        /// <param name="path">api URI地址 不包含域名</param>
        /// <param name="parameters"></param>
        /// <param name="timestamp"></param>
        /// <param name="x_api_nonce"></param>
        /// <returns></returns>
        protected string CreateXApiSignature(string path, Dictionary<string, string> parameters, long timestamp, int x_api_nonce)
        {
            //URL编码后全部大写(注:请求path不能包含域名)
            string encodedPath = path.Replace("/", HttpUtility.UrlEncode("/").ToUpperInvariant());

            //将urlquery编码后的参数拼接起来
            string encodedQueryParams = this.BuildUrlQueryString(parameters, true);

            // The signed text is Method, the path with only '/' replaced by "%2F", the encoded
            // query, the nonce line and the timestamp line, each followed by a newline. For
            // example, GET on "/v1/items" with no parameters, nonce 5 and timestamp 123 signs
            // "GET\n%2Fv1%2Fitems\n\nx-api-nonce:5\nx-api-timestamp:123\n". The header names are
            // lowercase here, although the sent headers use mixed case.
            string signHeader = string.Format("x-api-nonce:{0}", x_api_nonce);
            string timeHeader = string.Format("x-api-timestamp:{0}", timestamp);
            //将请求方法、urlpath、query参数、请求头、时间戳 拼接
            string fmtApiToSigned = string.Format("{0}\n{1}\n{2}\n{3}\n{4}\n", Method, encodedPath, encodedQueryParams, signHeader, timeHeader);
            //计算签名（hmacsha256加密）
            string signature = ApiZalvoliaComRequstUtil.HMACSHA256Sign(fmtApiToSigned, AppSecret, Encoding.UTF8);
            return signature;
        }
       
        /// <summary>
        /// 组装url query paramters
        /// </summary>
        protected string BuildUrlQueryString(Dictionary<string, string> queryParas, bool isUrlEncode)
        {
            if (queryParas == null || queryParas.Count == 0)
            {
                return string.Empty;
            }

            var queryContent = new List<string>();

            // Pairs are built as key=value, and the whole strings are sorted ordinally, so order
            // depends on the key text and then the value. For example "a=1" sorts before "a_b=2"
            // because '=' is below '_'. A null value throws on ToString.
            foreach (var kv in queryParas)
            {
                // In signing mode, keys go through HttpUtility.UrlEncode only, while values also
                // go through ReplaceSpecialCharacter and UrlEncodeToUpper.
                if (isUrlEncode)
                {
                    //URL编码后全部大写(注Url不能包含域名)
                    queryContent.Add(string.Format("{0}={1}", HttpUtility.UrlEncode(kv.Key), UrlEncodeToUpper(ApiZalvoliaComRequstUtil.ReplaceSpecialCharacter(kv.Value.ToString()))));
                }
                else
                {
                    // URL mode only replaces special characters; keys are used as given.
                    queryContent.Add(string.Format("{0}={1}", kv.Key, ApiZalvoliaComRequstUtil.ReplaceSpecialCharacter(kv.Value.ToString())));
                }
            }

            var queryArray = queryContent.ToArray();
            Array.Sort(queryArray, string.CompareOrdinal);
            return string.Join("&", queryArray);
        }

        /// <summary>
        /// Applies ReplaceSpecialCharacter and then HttpUtility.UrlEncode. It uppercases the whole
        /// result, letters of the value included, only when encoding changed the string. For
        /// example "a b" becomes "a+b", then "a%2bb", then "A%2BB", while "abc" is returned as is.
        /// Null and empty input come back unchanged.
        /// </summary>
        public static String UrlEncodeToUpper(String str)
        {
            if (str == null || string.IsNullOrEmpty(str))
            {
                return str;
            }
            string encodeStr = HttpUtility.UrlEncode(ApiZalvoliaComRequstUtil.ReplaceSpecialCharacter(str));
            if (!string.Equals(str, encodeStr))
            {
                return encodeStr.ToUpperInvariant();
            }
            return encodeStr;
        }
    }
}
