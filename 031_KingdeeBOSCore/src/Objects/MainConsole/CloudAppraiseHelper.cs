/*
 * Builds links to an external survey page and calls a cloud platform API with signed HTTP
 * requests. The GetCloudAppriseString and GetGuardCloudAppriseString methods read options from a
 * JSONObject, AES-encrypt a signature string and a JSON block of current-user data with the class
 * key, make both URL-safe, and join them with plain values into a query string. OpenCloudApprise
 * shows the resulting link in a view. GetAppraisalinvite goes through the platform HttpPost, which
 * builds a sorted query string, signs method, path, parameters, nonce and timestamp with
 * HMAC-SHA256 over the configured client secret, and sends the result as X-Api headers.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Kingdee.BOS.Core.Objects.MainConsole
{
    public class CloudAppraiseHelper
    {
        /// <summary>
        /// Shared key for every AES call in the link builders and AESEncryptCloudAppraise; its
        /// UTF-8 byte length must be a valid AES key size or encryption throws.
        /// </summary>
        internal const string CloudAppriseAPISercet = "REPLACE_ME_16CHR";

        /// <summary>
        /// Milliseconds, as HttpWebRequest.Timeout expects; used only by GetAppraisalinvite, since
        /// the low-level helpers have their own literal default.
        /// </summary>
        private const int TIME_OUT = 6000;

        /// <summary>
        /// Builds the survey link for this view and opens it through ViewCommonAction.ShowWebURL.
        /// </summary>
        public static void OpenCloudApprise(IDynamicFormView view, JSONObject objp)
        {
            // ①objp为空 or ②view为空，都不做任何事情
            if (view == null || objp == null)
            {
                return;
            }

            string url = GetCloudAppriseString(view, objp);

            ViewCommonAction.ShowWebURL(view, url);
        }

        /// <summary>
        /// 获取问卷地址
        /// </summary>
        /// <param name="view"></param>
        /// <param name="objp"></param>
        /// <returns></returns>
        public static string GetCloudAppriseString(IDynamicFormView view, JSONObject objp)
        {
            // Returns an empty string for a null objp. view must be non-null, because its Context
            // is read below without a check. Missing option keys fall back to empty strings, 0 or
            // false.
            if (objp == null)
            {
                return string.Empty;
            }

            string pageId = objp.GetValue("pageid", string.Empty);
            string subsystemName = objp.GetValue("subsysname", string.Empty);
            string appname = objp.GetValue("topclassname", string.Empty);
            string menuname = objp.GetValue("menuname", string.Empty);
            string customer = objp.GetValue("customer", string.Empty);
            string prodinstcode = objp.GetValue("prodinstcode", string.Empty);
            string access_token = objp.GetValue("accesstoken", string.Empty);
            int sno = objp.GetValue("sno", 0);
            bool isInvite = objp.GetValue("isinvite", false);
            string ver = objp.GetValue("ver", "");
            string appId = "";
            string entityId = "";
            // A non-blank pageid names a child view. When that view is found, its top class id and
            // form id fill appId and entityId, which only the cloud-experience link uses;
            // otherwise both stay empty.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(pageId))
            {
                IDynamicFormView dynamicView = view.GetView(Convert.ToString(pageId));
                if (dynamicView != null)
                {
                    string _ = dynamicView.OpenParameter.SubSystemId;
                    appId = dynamicView.OpenParameter.TopClassId;
                    entityId = ViewUtils.GetFormId(dynamicView);
                }
            }
            else
            {
                pageId = "";
            }

            // Turns standard Base64 into a URL-safe form: '+' becomes '-', '/' becomes '_', and
            // padding is dropped, so "ab+/cd==" becomes "ab-_cd". AESDecrypt cannot read the
            // result until this is reversed.
            Func<string, string> signatureBase64Str = delegate (string x) { return x.Replace("+", "-").Replace("/", "_").Replace("=", ""); };

            //拼接需加密的字符串： 应用标识(tid) + 子系统名称(qname) + 用户ID(uid) + 产品实例码(uuid) + 当前时间戳（timestamp）
            long timestamp = DateTimeFormatUtils.GetTimestamp(DateTime.Now);
            // Plain signature text: app name, subsystem name, passport id ("0" when null),
            // instance code and timestamp run together with no separator, so the receiver must
            // rebuild the same string in this order. The same timestamp also goes into the query.
            string sign = $"{appname}{subsystemName}{view.Context.KDPassportId ?? "0"}{prodinstcode}{timestamp}";

            string signAes = AESEncrypt(sign, CloudAppriseAPISercet);

            // User details sent encrypted in the data parameter. prodtype is "0" when TenantId is
            // blank and "1" otherwise, the same rule the query string uses.
            JSONObject data = new JSONObject
            {
                ["dbid"] = view.Context.DBId,
                ["phone"] = view.Context.UserPhone,
                ["email"] = view.Context.UserEmail,
                ["is_advised"] = isInvite,
                ["username"] = view.Context.UserName,
                ["customer"] = customer, //建议问卷上来的时候都是默认为企业用户
                ["client_type"] = view.Context.ClientType.ToString(),
                ["prodtype"] = string.IsNullOrWhiteSpace(view.Context.TenantId) ? "0" : "1",
            };
            // The serialized JSON is encrypted with the class key. AESEncrypt strips spaces and
            // CRLFs first, so spaces inside values such as the user name are not kept.
            string dataStr = AESEncrypt(KDObjectConverter.SerializeObject(data), CloudAppriseAPISercet);

            // Default query: only domain, subsystem and menu are URL-encoded. uid, prodinstcode,
            // access_token and ver go in as they are, and sign and data are already URL-safe
            // Base64.
            string suffix = $"uid={view.Context.KDPassportId ?? "0"}"
                            + $"&prodinstcode={prodinstcode}"
                            + $"&timestamp={timestamp}"
                            + $"&sign={signatureBase64Str(signAes)}"
                            + $"&data={signatureBase64Str(dataStr)}"
                            + $"&domain={HttpUtility.UrlEncode(appname)}"
                            + $"&subsystem={HttpUtility.UrlEncode(subsystemName)}"
                            + $"&menu={HttpUtility.UrlEncode(menuname)}"
                            + $"&access_token={access_token}"
                            + $"&sno={sno}"
                            + $"&prodtype={(string.IsNullOrWhiteSpace(view.Context.TenantId) ? "0" : "1")}"
                            + $"&ver={ver}";

            string url = "https://data.example/datahub-ci-core/appraisal/content";
            // In the cloud experience environment the default query is discarded and rebuilt with
            // different parameter names. It adds appId and entityId and drops subsystem, menu,
            // access_token and sno.
            if (KDConfiguration.Current.IsCloudExperienceEvn)
            {
                suffix = $"customerId=YOUR_CUSTOMER_ID"
                        + $"&prodInstance={prodinstcode}"
                        + $"&appId={appId}"
                        + $"&entityId={entityId}"
                        + $"&prodVersion={ver}"
                        + $"&data={signatureBase64Str(dataStr)}"
                        + $"&domain={HttpUtility.UrlEncode(appname)}"
                        + $"&prodtype={(string.IsNullOrWhiteSpace(view.Context.TenantId) ? "0" : "1")}"
                        + $"&sign={signatureBase64Str(signAes)}"
                        + $"&timestamp={timestamp}"
                        + $"&uid={view.Context.KDPassportId ?? "0"}"
                        + $"&productName={"云·星空"}"
                        + $"&titleName={"云星空问卷"}";
                url = "https://evaluation.example/linkceo-api/evaluation-invoke";

                // The whole inner query becomes one URL-encoded customize value next to a fixed
                // source, so its '&' and '=' reach the endpoint as %26 and %3d.
                suffix = $"source=ProjectContact5&customize={HttpUtility.UrlEncode(suffix)}";
            }

            return $"{url}?{suffix}";
        }

        /// <summary>
        /// 获取问卷地址
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objp"></param>
        /// <returns></returns>
        public static string GetCloudAppriseString(Context ctx, JSONObject objp)
        {
            // Same link as the view overload but built from a Context alone, with no appId or
            // entityId lookup. newapi picks the endpoint, and titlename sets the survey title used
            // in the wrapped form.
            if (objp == null)
            {
                return string.Empty;
            }

            bool isNewApi = objp.GetValue("newapi", false);
            string subsystemName = objp.GetValue("subsysname", string.Empty);
            string appname = objp.GetValue("topclassname", string.Empty);
            string menuname = objp.GetValue("menuname", string.Empty);
            string customer = objp.GetValue("customer", string.Empty);
            string prodinstcode = objp.GetValue("prodinstcode", string.Empty);
            string access_token = objp.GetValue("accesstoken", string.Empty);
            int sno = objp.GetValue("sno", 0);
            bool isInvite = objp.GetValue("isinvite", false);
            string ver = objp.GetValue("ver", "");
            string titlename = objp.GetValue("titlename", "云星空问卷");

            Func<string, string> signatureBase64Str = delegate (string x) { return x.Replace("+", "-").Replace("/", "_").Replace("=", ""); };

            //拼接需加密的字符串： 应用标识(tid) + 子系统名称(qname) + 用户ID(uid) + 产品实例码(uuid) + 当前时间戳（timestamp）
            long timestamp = DateTimeFormatUtils.GetTimestamp(DateTime.Now);
            string sign = $"{appname}{subsystemName}{ctx.KDPassportId ?? "0"}{prodinstcode}{timestamp}";

            string signAes = AESEncrypt(sign, CloudAppriseAPISercet);

            JSONObject data = new JSONObject
            {
                ["dbid"] = ctx.DBId,
                ["phone"] = ctx.UserPhone,
                ["email"] = ctx.UserEmail,
                ["is_advised"] = isInvite,
                ["username"] = ctx.UserName,
                ["customer"] = customer, //建议问卷上来的时候都是默认为企业用户
                ["client_type"] = ctx.ClientType.ToString(),
                ["prodtype"] = string.IsNullOrWhiteSpace(ctx.TenantId) ? "0" : "1",
            };
            string dataStr = AESEncrypt(KDObjectConverter.SerializeObject(data), CloudAppriseAPISercet);
            
            string suffix = $"uid={ctx.KDPassportId ?? "0"}"
                           + $"&prodinstcode={prodinstcode}"
                           + $"&timestamp={timestamp}"
                           + $"&sign={signatureBase64Str(signAes)}"
                           + $"&data={signatureBase64Str(dataStr)}"
                           + $"&domain={HttpUtility.UrlEncode(appname)}"
                           + $"&subsystem={HttpUtility.UrlEncode(subsystemName)}"
                           + $"&menu={HttpUtility.UrlEncode(menuname)}"
                           + $"&access_token={access_token}"
                           + $"&sno={sno}"
                           + $"&prodtype={ (string.IsNullOrWhiteSpace(ctx.TenantId) ? "0" : "1")}"
                           + $"&ver={ver}";

            string url;
            // Without newapi the default query goes to the configured gateway. TrimEnd('/') keeps
            // a base that ends in '/' from producing a double slash before kdgdata.
            if (!isNewApi)
            {
                url = $"{KDConfiguration.Current.LinkCEOCloudGetwayAPI.TrimEnd('/')}/kdgdata/appraisal/content";
                return $"{url}?{suffix}";
            }
            // With newapi the default query is kept when access_token is non-blank. A blank token
            // switches to the wrapped evaluation form below, which uses fixed appId and entityId
            // values.
            url = "https://api.example/kdgdata/appraisal/wscontent";
            if (string.IsNullOrWhiteSpace(access_token))
            {
                suffix = $"customerId=YOUR_CUSTOMER_ID"
                        + $"&prodInstance={prodinstcode}"
                        + $"&appId={"5fb37929169733"}"
                        + $"&entityId={"CS_CloudServiceMain"}"
                        + $"&prodVersion={ver}"
                        + $"&data={signatureBase64Str(dataStr)}"
                        + $"&domain={HttpUtility.UrlEncode(appname)}"
                        + $"&prodtype={(string.IsNullOrWhiteSpace(ctx.TenantId) ? "0" : "1")}"
                        + $"&sign={signatureBase64Str(signAes)}"
                        + $"&timestamp={timestamp}"
                        + $"&uid={ctx.KDPassportId ?? "0"}"
                        + $"&productName={"云·星空"}"
                        + $"&titleName={titlename}";
                url = "https://evaluation.example/linkceo-api/evaluation-invoke";

                // Wrapped the same way as in the view overload.
                suffix = $"source=ProjectContact5&customize={HttpUtility.UrlEncode(suffix)}";
            }
            return $"{url}?{suffix}";
        }

        /// <summary>
        /// 获取问卷地址
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objp"></param>
        /// <param name="passportId"></param>
        /// <returns></returns>
        public static string GetGuardCloudAppriseString(Context ctx, JSONObject objp, string passportId)
        {
            // Variant with fixed subsystem and app names and with the passport id passed in by the
            // caller instead of read from the context. There is no newapi switch: a non-blank
            // access_token keeps the default query, and a blank one switches to the wrapped
            // evaluation form.
            if (objp == null)
            {
                return string.Empty;
            }

            string subsystemName = "星空云服务";
            string appname = "星空卫士";
            string menuname = objp.GetValue("menuname", string.Empty);
            string customer = objp.GetValue("customer", string.Empty);
            string prodinstcode = objp.GetValue("prodinstcode", string.Empty);
            string access_token = objp.GetValue("accesstoken", string.Empty);
            int sno = objp.GetValue("sno", 0);
            bool isInvite = objp.GetValue("isinvite", false);
            string ver = objp.GetValue("ver", "");

            Func<string, string> signatureBase64Str = delegate (string x) { return x.Replace("+", "-").Replace("/", "_").Replace("=", ""); };

            long timestamp = DateTimeFormatUtils.GetTimestamp(DateTime.Now);
            // The signed text here starts with subsystemName and then appname. Below, domain
            // carries subsystemName and subsystem carries appname, the reverse of the other two
            // methods, so both places must stay in step.
            string sign = $"{subsystemName}{appname}{passportId ?? "0"}{prodinstcode}{timestamp}";

            string signAes = AESEncrypt(sign, CloudAppriseAPISercet);

            JSONObject data = new JSONObject
            {
                ["dbid"] = ctx.DBId,
                ["phone"] = ctx.UserPhone,
                ["email"] = ctx.UserEmail,
                ["is_advised"] = isInvite,
                ["username"] = ctx.UserName,
                ["customer"] = customer, //建议问卷上来的时候都是默认为企业用户
                ["client_type"] = ctx.ClientType.ToString(),
                ["prodtype"] = string.IsNullOrWhiteSpace(ctx.TenantId) ? "0" : "1",
            };
            string dataStr = AESEncrypt(KDObjectConverter.SerializeObject(data), CloudAppriseAPISercet);

            string url = $"https://api.example/kdgdata/appraisal/wscontent";
            // menu is always sent empty in this variant.
            string suffix = $"uid={passportId ?? "0"}"
                           + $"&prodinstcode={prodinstcode}"
                           + $"&timestamp={timestamp}"
                           + $"&sign={signatureBase64Str(signAes)}"
                           + $"&data={signatureBase64Str(dataStr)}"
                           + $"&domain={HttpUtility.UrlEncode(subsystemName)}"
                           + $"&subsystem={HttpUtility.UrlEncode(appname)}"
                           + $"&menu={""}"
                           + $"&access_token={access_token}"
                           + $"&sno={sno}"
                           + $"&prodtype={ (string.IsNullOrWhiteSpace(ctx.TenantId) ? "0" : "1")}"
                           + $"&ver={ver}";
            if (string.IsNullOrWhiteSpace(access_token))
            {
                suffix = $"customerId=YOUR_CUSTOMER_ID"
                        + $"&prodInstance={prodinstcode}"
                        + $"&appId={"5fb37929169733"}"
                        + $"&entityId={"CS_CloudServiceMain"}"
                        + $"&prodVersion={ver}"
                        + $"&data={signatureBase64Str(dataStr)}"
                        + $"&domain={HttpUtility.UrlEncode(subsystemName)}"
                        + $"&prodtype={(string.IsNullOrWhiteSpace(ctx.TenantId) ? "0" : "1")}"
                        + $"&sign={signatureBase64Str(signAes)}"
                        + $"&timestamp={timestamp}"
                        + $"&uid={passportId ?? "0"}"
                        + $"&productName={"星空卫士"}"
                        + $"&titleName={"星空卫士问卷"}";
                url = "https://evaluation.example/linkceo-api/evaluation-invoke";

                suffix = $"source=ProjectContact5&customize={HttpUtility.UrlEncode(suffix)}";
            }
            return $"{url}?{suffix}";
        }

        /// <summary>
        /// 邀请评星
        /// </summary>
        /// <param name="prodinstcode"></param>
        /// <param name="dbid"></param>
        /// <returns></returns>
        public static string GetAppraisalinvite(string prodinstcode, string dbid)
        {
            // Asks the platform for an invitation. prodinstcode and dbid go into the signed query
            // string, and the body is an empty JSON object, so the platform HttpPost writes an
            // empty body. Returns the response's Data value, or an empty string when Data is
            // missing.
            JSONObject paramData = new JSONObject
            {
                ["prodinstcode"] = prodinstcode,
                ["dbid"] = dbid
            };
            string hostname = KDConfiguration.Current.CloudPlatformHostname;
            string str = "";
            string responseText = "";
            try
            {
                responseText = HttpPost(hostname, "/kdgdata/appraisal/invite", paramData, new JSONObject(), Encoding.UTF8, TIME_OUT);
                JSONObject jSONObject = JSONObject.Parse(responseText);
                str = jSONObject.GetValue("Data", "");
            }
            catch (Exception ex)
            {
                str = string.Empty;
                // Every failure ends here, including a timeout after TIME_OUT, a non-success
                // status raised by HttpWebRequest as WebException, or unparsable JSON. The raw
                // response is logged (empty when the request itself failed), and the caller gets
                // an empty string instead of an exception.
                Logger.Error("BOS", "CloudAppraiseHelper.GetAppraisalinvite response:" + responseText, ex);
            }
            return str;
        }

        /// <summary>
        /// 云平台API请求HttpGet
        /// </summary>
        /// <param name="parameters">请将所有的查询参数都附在parameters上</param>
        public static string HttpGet(string hostname, string path, JSONObject parameters, Encoding encoding, int timeOut)
        {
            // URL and signature headers are built from the same path and parameters, so query
            // values belong in parameters. The content type is fixed to JSON with UTF-8.
            string url = JointCloudPlatformUrlParameters(hostname, path, parameters);
            JSONObject headers = GetSignatureHeaders("GET", path, parameters);

            return HttpGet(url, headers, "application/json;charset=UTF-8", encoding, timeOut);
        }

        /// <summary>
        /// 云平台API请求HttpPost
        /// </summary>
        /// <param name="parameters">请将所有的查询参数都附在parameters上</param>
        public static string HttpPost(string hostname, string path, JSONObject parameters, JSONObject body, Encoding encoding, int timeOut)
        {
            // Only path and parameters are signed; the body is sent as it is and is not part of
            // the signature.
            string url = JointCloudPlatformUrlParameters(hostname, path, parameters);
            JSONObject headers = GetSignatureHeaders("POST", path, parameters);

            return HttpPost(url, body, headers, "application/json;charset=UTF-8", encoding, timeOut);
        }

        /// <summary>
        /// 拼接url和请求参数
        /// </summary>
        private static string JointCloudPlatformUrlParameters(string hostname, string path, JSONObject parameters)
        {
            // Always https. For example, path "/p" with {b:1, a:2} gets "?a=2&b=1" appended after
            // the host and path. No '?' is added when parameters are null or empty.
            string url = $"https://{hostname}{path}";
            string requestParameters = BuildCloudPlatformURLQueryString(parameters);
            if (string.IsNullOrWhiteSpace(requestParameters))
            {
                return url;
            }
            return $"{url}?{requestParameters}";
        }

        /// <summary>
        /// 构建headers
        /// </summary>
        private static JSONObject GetSignatureHeaders(string method, string path, JSONObject parameters)
        {
            // One timestamp and one nonce go both into the signed text and into the headers, so
            // the receiver can rebuild the same string.
            long timestamp = DateTimeFormatUtils.CurrentTimeMillis();
            int x_api_nonce;
            using (var rng = RandomNumberGenerator.Create())
            {
                byte[] nonceBytes = new byte[4];
                rng.GetBytes(nonceBytes);
                // Four random bytes are read as an int, and masking with int.MaxValue clears the
                // sign bit, so the nonce lies in 0..2147483647. For example, -5 (bits 0xFFFFFFFB)
                // becomes 2147483643.
                x_api_nonce = BitConverter.ToInt32(nonceBytes, 0) & int.MaxValue;
            }
            string x_api_signature = GetXApiSignature(method, path, parameters, timestamp, x_api_nonce);

            // X-Api-SignHeaders names the two headers whose values are inside the signature.
            // HttpGet and HttpPost turn every value into header text with ToString.
            return new JSONObject
            {
                ["X-Api-ClientID"] = KDConfiguration.Current.CloudClientId,
                ["X-Api-Auth-Version"] = "2.0",
                ["X-Api-TimeStamp"] = timestamp,
                ["X-Api-Nonce"] = x_api_nonce,
                ["X-Api-SignHeaders"] = "X-Api-TimeStamp,X-Api-Nonce",
                ["X-Api-Signature"] = x_api_signature
            };
        }

        /// <summary>
        /// 构建云平台请求参数（构建后的参数，不进行url编码）
        /// </summary>
        private static string BuildCloudPlatformURLQueryString(JSONObject parameters)
        {
            // Query for the actual URL. Values pass through ReplaceSpecialCharacter, keys do not,
            // and nothing is URL-encoded. Whole "key=value" strings are sorted ordinally, so
            // "a1=2" comes before "a=1" because '1' (0x31) is less than '=' (0x3D).
            if (parameters == null || parameters.Count == 0)
            {
                return string.Empty;
            }

            List<string> parametersString = new List<string>();
            foreach (var parameter in parameters)
            {
                parametersString.Add($"{parameter.Key}={ReplaceSpecialCharacter(parameter.Value.ToString())}");
            }
            string[] parametersSortedString = parametersString.ToArray();
            Array.Sort(parametersSortedString, string.CompareOrdinal);
            string parametersSortedJoinString = string.Join("&", parametersSortedString);
            return parametersSortedJoinString;
        }

        /// <summary>
        /// 构建云平台请求参数（构建后的参数，进行url编码）
        /// </summary>
        private static string BuildCloudPlatformURLQueryStringEncoded(JSONObject parameters)
        {
            // Sorted form used for the signature. Each value goes through ReplaceSpecialCharacter
            // and then UrlEncode, so the '%' of a replacement is encoded again: "a:b" becomes
            // "a%3Ab" and then "a%253Ab". Keys are only UrlEncoded. Sorting happens after
            // encoding, so the order can differ from the URL's.
            if (parameters == null || parameters.Count == 0)
            {
                return string.Empty;
            }

            List<string> parametersString = new List<string>();
            foreach (var parameter in parameters)
            {
                parametersString.Add($"{HttpUtility.UrlEncode(parameter.Key)}={HttpUtility.UrlEncode(ReplaceSpecialCharacter(parameter.Value.ToString()))}");
            }
            string[] parametersSortedString = parametersString.ToArray();
            Array.Sort(parametersSortedString, string.CompareOrdinal);
            string parametersSortedJoinString = string.Join("&", parametersSortedString);
            return parametersSortedJoinString;
        }

        /// <summary>
        /// HttpGet
        /// </summary>
        /// <param name="url">请将参数拼接于url之上</param>
        public static string HttpGet(string url, JSONObject headers = null, string contentType = "application/json", Encoding encoding = null, int timeOut = 6000)
        {
            // Copies headers as text and reads the whole response with the given encoding, or
            // UTF-8 if none is given. WebRequestHelper.Create must return an HttpWebRequest, since
            // request is used without a null check. GetResponse throws WebException on a
            // non-success status.
            var request = WebRequestHelper.Create(url) as HttpWebRequest;
            request.Method = "GET";
            request.ContentType = contentType;
            request.Timeout = timeOut;
            request.KeepAlive = true;
            if (headers != null)
            {
                foreach (var parameter in headers)
                {
                    request.Headers[parameter.Key] = parameter.Value.ToString();
                }
            }

            var response = (HttpWebResponse)request.GetResponse();
            using (var stream = response.GetResponseStream())
            using (var reader = new StreamReader(stream, encoding ?? Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// HttpPost
        /// </summary>
        /// <param name="url">请将能拼接于url的参数拼接于url，不能拼接于url的参数请放于body</param>
        /// <param name="body">请将不能拼接于url的参数放于body</param>
        public static string HttpPost(string url, JSONObject body, JSONObject headers = null, string contentType = "application/json", Encoding encoding = null, int timeOut = 6000)
        {
            // The body is written and the writer disposed before GetResponse. Disposing closes the
            // request stream, so the full body is sent before the response is requested.
            var request = WebRequestHelper.Create(url) as HttpWebRequest;
            request.Method = "POST";
            request.ContentType = contentType;
            request.Timeout = timeOut;
            request.KeepAlive = true;
            if (headers != null)
            {
                foreach (var parameter in headers)
                {
                    request.Headers[parameter.Key] = parameter.Value.ToString();
                }
            }

            using (var writer = new StreamWriter(request.GetRequestStream(), encoding ?? Encoding.UTF8))
            {
                // For the form content type (compared ignoring case), the body is sent as
                // unencoded key=value pairs joined by '&' in insertion order, and a null body
                // gives an empty string.
                if (StringUtils.EqualsIgnoreCase(contentType, "application/x-www-form-urlencoded"))
                {
                    writer.Write(BuildURLQueryString(body));
                }
                else if (body != null && body.Count > 0)
                {
                    // Any other content type sends the body's JSON text; an empty or null body
                    // sends nothing.
                    writer.Write(body.ToString());
                }
                else
                {
                    writer.Write(string.Empty);
                }
            }

            // 获取响应
            using (var result = new StreamReader(request.GetResponse().GetResponseStream(), encoding ?? Encoding.UTF8))
            {
                return result.ReadToEnd();
            }
        }

        /// <summary>
        /// Converts the parameters into a string appropriate for URL query string format. 
        /// </summary>
        /// <remarks>Please note: the resulting string is not URL-encoded</remarks>
        private static string BuildURLQueryString(JSONObject parameters)
        {
            // Unlike the platform builders, there is no sorting and no character replacement:
            // pairs keep insertion order, and values are their ToString text.
            if (parameters == null || parameters.Count == 0) return string.Empty;
            List<string> parametersString = new List<string>();
            foreach (var parameter in parameters)
            {
                parametersString.Add(string.Format("{0}={1}", parameter.Key, parameter.Value.ToString()));
            }
            return string.Join("&", parametersString);
        }

        /// <summary>
        /// Signed text: the method, the path with every '/' written as "%2F", the encoded sorted
        /// parameters, "x-api-nonce:N" and "x-api-timestamp:T", each ending in a newline. For
        /// example, a POST to /kdgdata/appraisal/invite starts with "POST", newline,
        /// "%2Fkdgdata%2Fappraisal%2Finvite".
        /// </summary>
        private static string GetXApiSignature(string method, string path, JSONObject parameters, long timestamp, int x_api_nonce)
        {
            string requestParameters = BuildCloudPlatformURLQueryStringEncoded(parameters); //此处构造的请求参数是已编码完成的
            string signString = $"{method}\n{path.Replace("/", HttpUtility.UrlEncode("/").ToUpperInvariant())}\n{requestParameters}\n{$"x-api-nonce:{x_api_nonce}"}\n{$"x-api-timestamp:{timestamp}"}\n";
            // Signed with the configured client secret; HMACSHA256Sign treats a null secret as
            // empty.
            string signature = HMACSHA256Sign(signString, KDConfiguration.Current.CloudClientSecret, Encoding.UTF8);

            return signature;
        }

        /// <summary>
        /// Returns Base64 of the lowercase hex digest, not of the raw hash. The 32-byte HMAC
        /// becomes 64 hex characters, and with an ASCII-compatible encoding their Base64 is 88
        /// characters long.
        /// </summary>
        public static string HMACSHA256Sign(string content, string secret, Encoding encoding)
        {
            // 兼容secret为空字符串或者null
            secret = secret ?? "";
            var bSecret = encoding.GetBytes(secret);
            var bContent = encoding.GetBytes(content);
            using (var crypto = new HMACSHA256(bSecret))
            {
                byte[] bSignature = crypto.ComputeHash(bContent);
                // to hex
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < bSignature.Length; i++)
                {
                    builder.Append(bSignature[i].ToString("x2"));
                }
                return Convert.ToBase64String(encoding.GetBytes(builder.ToString()));
            }
        }
        /// <summary>
        /// 取特殊字符与对应替换的字符
        /// </summary>
        public static Dictionary<string, string> SpecialCharacter
        {
            get
            {
                // A new dictionary is built on every read, so a caller's changes to the returned
                // one do not last.
                return new Dictionary<string, string>
                {
                    {":", "%3A"},
                    {"/", "%2F"},
                    {"?", "%3F"},
                    {"#", "%23"},
                    {"[", "%5B"},
                    {"]", "%5D"},
                    {"@", "%40"},
                    {"!", "%21"},
                    {"$", "%24"},
                    {"&", "%26"},
                    {"‘", "%27"},
                    {"(", "%28"},
                    {")", "%29"},
                    {"*", "%2A"},
                    {"+", "%2B"},
                    {",", "%2C"},
                    {";", "%3B"},
                    {"=", "%3D"},
                    {"`", "%60"},
                    {" ", "+" }
                };
            }
        }
        /// <summary>
        /// 特殊字符串替换
        /// </summary>
        /// <param name="str">待替换字符串</param>
        /// <returns>替换后字符串</returns>
        public static string ReplaceSpecialCharacter(string str)
        {
            // Replacements run one after another in enumeration order, each on the result of the
            // previous one. Because '+' is listed before space, "a b+c" becomes "a b%2Bc" and then
            // "a+b%2Bc", and the new '+' is not replaced again. '%' is not in the table and passes
            // through unchanged. A null str throws.
            foreach (KeyValuePair<string, string> item in SpecialCharacter)
            {
                str = str.Replace(item.Key, item.Value);
            }
            return str;
        }

        /// <summary>
        /// Encrypts with the class key constant, the same key the link builders use.
        /// </summary>
        public static string AESEncryptCloudAppraise(string data)
        {
            return AESEncrypt(data, CloudAppriseAPISercet);
        }

        /// <summary>
        /// Returns null for null or empty data. Every CRLF pair and every space is removed before
        /// encrypting, so AESDecrypt gives back the stripped text.
        /// </summary>
        public static string AESEncrypt(string data, string key)
        {
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }

            //AES/ECB/PKCS7Padding
            data = data.Replace("\r\n", "").Replace(" ", "");
            byte[] toEncryptArray = Encoding.UTF8.GetBytes(data);

            // Uses ECB with PKCS7 padding and the default 128-bit block, so there is no IV. The
            // key's UTF-8 byte length must be 16, 24 or 32, or setting Key throws. Output rounds
            // up to the next 16 bytes: 20 input bytes give 32 cipher bytes and 44 Base64
            // characters.
            RijndaelManaged rDel = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        /// <summary>
        /// Same cipher settings, but without whitespace stripping; a null or empty buffer gives
        /// null.
        /// </summary>
        public static string AESEncrypt(byte[] buffer, string key)
        {
            if (buffer == null || buffer.Length <= 0)
            {
                return null;
            }

            RijndaelManaged rDel = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(buffer, 0, buffer.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        /// <summary>
        /// Reverses AESEncrypt; null or empty input gives null. Input must be standard Base64, so
        /// URL-safe text from the link builders needs '-', '_' and padding restored first, or
        /// FromBase64String throws FormatException. A wrong key or damaged data fails the padding
        /// check with a CryptographicException.
        /// </summary>
        public static string AESDecrypt(string str, string key)
        {
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Convert.FromBase64String(str);

            RijndaelManaged rDel = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            ICryptoTransform cTransform = rDel.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Encoding.UTF8.GetString(resultArray);
        }

        /// <summary>
        /// AES解密并返回字节流
        /// </summary>
        /// <param name="str"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static byte[] AESDecryptReturnBytes(string str, string key)
        {
            // Same as AESDecrypt but returns the plain bytes, for callers that need binary data
            // instead of UTF-8 text.
            if (string.IsNullOrEmpty(str)) return null;
            Byte[] toEncryptArray = Convert.FromBase64String(str);

            RijndaelManaged rDel = new RijndaelManaged
            {
                Key = Encoding.UTF8.GetBytes(key),
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };

            ICryptoTransform cTransform = rDel.CreateDecryptor();
            Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return resultArray;
        }
    }
}
