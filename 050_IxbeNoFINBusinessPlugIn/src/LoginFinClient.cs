/*
 * Builds URLs for the financial report service and asks the client view to open them in a window.
 * LoginFinReport picks the service address by RptStyleType and serializes a report login parameter
 * into a query string with the session, user token and database id. It then adds an openUrlWindow
 * action to the view. The other methods decide whether a configured URL is rewritten to the
 * scheme, host and port of the current HTTP request: the IsRedirectClient setting forces the
 * choice, and when it is blank the request host decides. All of them need HttpContext.Current.
 */
using Kingdee.BOS.App;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Web;

namespace IxbeNo.FIN.Business.PlugIn
{
    public class LoginFinClient
    {
        /// 财务报表服务地址配置
        public const string KEY_FINREPORTURL = "FinReportUrl";

        /// 财务报表服务地址配置
        public const string KEY_SOLDERELURL = "soldeRelUrl";

        /// 登陆地址
        public const string KEY_LOGINURL = "LoginUrl";

        /// 需要重定向本地
        public const string ISREDIRECTCLIENT = "IsRedirectClient";

        /// <summary>
        /// Needs a current web request with a session, plus non-null View and CustomParam. A
        /// RptStyleType other than 0 or 1 leaves originUrl empty, so the opened url starts with
        /// "?".
        /// </summary>
        public static void LoginFinReport(LoginFinClientParameter loginParam)
        {
            // Tools, RequestUtils, LoginGARTEDORDesignerParam, RptParam and KDObjectConverter are used
            // as they stand.
            string loginUrl = Tools.GetRptLoginUrl();

            string originUrl = "";
            // 处理服务器配置localhost问题
            if (loginParam.RptStyleType == 0)
            {
                originUrl = RequestUtils.GetUrlKey($"{KEY_FINREPORTURL}");
            } else if (loginParam.RptStyleType == 1)
            {
                originUrl = RequestUtils.GetUrlKey($"{KEY_SOLDERELURL}");
            }

            LoginGARTEDORDesignerParam param = new LoginGARTEDORDesignerParam();

            // 这个需要按照每个应用模块的简码来指定，否则引用后会出错误，以为是没有权限
            param.GARTEDORContext.SubSystemName = "BM";
            param.Action = loginParam.Action;

            string FormId = loginParam.FormId;
            param.RptParam = new RptParam {
                RptId = loginParam.RptId,
                RptType = (int)loginParam.ReportType
            };

            foreach (KeyValuePair<string, string> item in loginParam.CustomParam)
            {
                param.RptParam.CustomParam.Put(item.Key, item.Value);
            }

            // Double quotes in the serialized JSON become single quotes before it goes into the
            // query string.
            string strParam = KDObjectConverter.SerializeObject(param).Replace("\"", "'");

            // SubSystemName is sent as ExeType, and the query string ends with a trailing '&'.
            string postDataStr = string.Format("SessionId={0}&UserToken={1}&AcctID={2}&LoginUrl={3}&LoginParam={4}&ExeType={5}&FormId={6}&",
                HttpContext.Current.Session.SessionID, loginParam.View.Context.UserToken, loginParam.View.Context.DBId, loginUrl, strParam,
                loginParam.SubSystemName, FormId);

            JSONArray actions = new JSONArray();
            JSONObject selectData = new JSONObject();
            actions.Add(selectData);
            selectData.Put("url", $"{originUrl}?{postDataStr}");

            //报表标题
            selectData.Put("title", $"{loginParam.Title}");
            // The client view runs this action, opening the url in a window titled with Title.
            loginParam.View.AddAction("openUrlWindow", actions);
        }
        /// <summary>
        /// 获取登录地址
        /// </summary>
        /// <returns></returns>
        public static string GetLoginUrl()
        {
            // IsRedirectClient decides: blank always rewrites the login url to the request host,
            // false returns it as configured, true goes through GetUrlKey; any other text makes
            // bool.Parse throw.
            string ret = Kingdee.BOS.Util.CommonUtil.GetTypeKeyConfig(ISREDIRECTCLIENT);
            if (string.IsNullOrWhiteSpace(ret))
            {
                return ConvertToRequestUrl(Kingdee.BOS.Util.CommonUtil.GetTypeKeyConfig(KEY_LOGINURL), true);
            }
            else if (!bool.Parse(ret))
            {
                return Kingdee.BOS.Util.CommonUtil.GetTypeKeyConfig(KEY_LOGINURL);
            }
            else
            {
                return GetUrlKey(KEY_LOGINURL);
            }
        }
        public static string ConvertToRequestUrl(string url, bool force = false, bool? cScheme = null)
        {
            Uri requestUrl = HttpContext.Current.Request.Url;
            if (force || CheckNeedReplace(requestUrl.Host))
            {
                // url must be absolute, otherwise the Uri constructor throws.
                Uri uri = new Uri(url);
                // Uses the request scheme unless the configured url uses the alletra scheme.
                // cScheme overrides this choice.
                bool usew = cScheme.HasValue ? cScheme.Value : !uri.Scheme.Equals("alletra", StringComparison.OrdinalIgnoreCase);
                // The port is added unless the request is plain http on its default port, so an
                // https request on 443 still gets ":443".
                var needport = !requestUrl.Scheme.Equals("http", StringComparison.OrdinalIgnoreCase) || !requestUrl.IsDefaultPort;
                string port = needport ? ":" + requestUrl.Port : "";
                var replcae = string.Format("{0}://{1}{2}{3}", usew ? requestUrl.Scheme : uri.Scheme, requestUrl.Host, port, uri.PathAndQuery);
                return replcae;
            }

            return url;
        }

        /// <summary>
        /// Like GetLoginUrl for any key, except that with a blank IsRedirectClient the rewrite
        /// happens only when CheckNeedReplace approves the request host; cSchme is passed through
        /// to the scheme choice.
        /// </summary>
        public static string GetUrlKey(string key, bool? cSchme = null)
        {
            if (HttpContext.Current == null)
                throw new Exception("System.Web.HttpContext.Current is null");
            string cuRl = Kingdee.BOS.Util.CommonUtil.GetTypeKeyConfig(key);
            string isRedirect = Kingdee.BOS.Util.CommonUtil.GetTypeKeyConfig(ISREDIRECTCLIENT);
            if (string.IsNullOrWhiteSpace(isRedirect))
            {
                bool check = CheckNeedReplace(HttpContext.Current.Request.Url.Host);

                return ConvertToRequestUrl(cuRl, check, cSchme);
            }
            if (bool.Parse(isRedirect))
            {
                return ConvertToRequestUrl(cuRl, true, cSchme);
            }
            return cuRl;
        }

        /// <summary>
        /// 检查是否需要替换
        /// </summary>
        private static bool CheckNeedReplace(string host)
        {
            // Reads IsRedirectClient through this namespace's CommonUtil; when set, its value
            // alone decides.
            string isRedirect = CommonUtil.GetTypeKeyConfig(ISREDIRECTCLIENT);
            if (!string.IsNullOrWhiteSpace(isRedirect))
            {
                return bool.Parse(isRedirect);
            }
            bool check = false;
            // Otherwise a public IPv4 literal or a host name containing a dot past its first
            // character needs rewriting. Private IPv4, IPv6 literals and single-label names such
            // as localhost do not.
            if (IPAddress.TryParse(host, out IPAddress ip))
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork && !IsPrivateIP(ip.Address))
                {
                    check = true;
                }
            }
            else if (host.IndexOf(".") > 0)
            {
                check = true;
            }

            return check;
        }

        private static bool IsPrivateIP(long ipVal)
        {
            long value = ToHostOrder(ipVal);

            long[] startIp = new long[]
            {
                    ToHostOrder(IPAddress.Parse("10.0.0.0").Address),
                    ToHostOrder(IPAddress.Parse("172.16.0.0").Address),
                    ToHostOrder(IPAddress.Parse("192.168.0.0").Address)
            };
            long[] endIp = new long[]
            {
                    ToHostOrder(IPAddress.Parse("10.255.255.255").Address),
                    ToHostOrder(IPAddress.Parse("172.31.255.255").Address),
                    ToHostOrder(IPAddress.Parse("192.168.255.255").Address)
            };

            bool isPrivateIp = false;

            // The ranges do not overlap, so the loop direction does not affect the result.
            for (int i = startIp.Length - 1; i >= 0; i--)
            {
                if (value >= startIp[i] && value <= endIp[i])
                {
                    isPrivateIp = true;
                    break;
                }
            }
            return isPrivateIp;
        }

        private static long ToHostOrder(long address)
        {
            return (uint)IPAddress.NetworkToHostOrder((int)address);
        }
    }
}
