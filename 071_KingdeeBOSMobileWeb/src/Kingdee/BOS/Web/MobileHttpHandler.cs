/*
 * Serves the mobile login endpoints of an ASP.NET site and picks the action from the requested
 * file name, so "k3login.action" becomes K3LOGIN. Each request loads the account id from the
 * management data center's user parameters and creates a performance context with a new
 * transaction GUID. It then branches to a login, logout, password check or product-line query.
 * Form and query values come through GetRequestQuery, and device details come from request
 * headers. Every branch produces a JSON string that is written as the whole response body before
 * the response is ended.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.SessionState;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Performance.Common;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Mobile.Web;
using Kingdee.BOS.Web.Core;
using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Web
{
   /// <summary>
   /// Each call stores the request in a field, so the handler is not reused across requests.
   /// </summary>
   public class MobileHttpHandler : IHttpHandler, IRequiresSessionState
    {
       /// <summary>
       /// Holds the request of the current call and is overwritten by each GetRequest and
       /// GetRequestQuery call.
       /// </summary>
       private HttpRequest _request;

        public bool IsReusable
        {
            get { return false; }
        }

        /// <summary>
        /// Builds the client description passed to the login helpers from the DeviceType, UID,
        /// AppID and AppVersion headers. The User-Agent header is parsed as a JSON object for OS,
        /// Brand and Model.
        /// </summary>
        private MobileAppInfo getMobileAppInfo(HttpContext context)
        {
            MobileAppInfo accessToken = new MobileAppInfo();
            accessToken.DeviceType = context.Request.Headers["DeviceType"];
            accessToken.DeviceId = context.Request.Headers["UID"];
            accessToken.AppId = context.Request.Headers["AppID"];
            accessToken.ClientVersion = context.Request.Headers["AppVersion"];
            string userAgent = context.Request.Headers.Get("User-Agent");
            JSONObject json = null;
            if (!string.IsNullOrEmpty(userAgent))
            {
                // A User-Agent that is not JSON makes deserialization throw, and the exception is
                // swallowed. Parsing is skipped when the header is absent or empty, and in those
                // cases ClientOS, Company and DeviceModel stay unset.
                try
                {
                    json = KDObjectConverter.DeserializeObject<JSONObject>(userAgent);
                }
                catch { }
            }
            if (json != null)
            {
                // The "as string" casts yield null when a key is missing or holds a non-string
                // value, so one bad field does not stop the others.
                accessToken.ClientOS = json["OS"] as string;
                accessToken.Company = json["Brand"] as string;
                accessToken.DeviceModel = json["Model"] as string;
            }
            return accessToken;
        }

        public void ProcessRequest(HttpContext context)
        {
            string str = string.Empty;
            string sFun = string.Empty;
            // The action comes from the physical path, not from a query value. "Login.action"
            // becomes "LOGIN" after the ".action" suffix is removed and the text is upper-cased.
            string tmp = System.IO.Path.GetFileName(context.Request.PhysicalPath);
            if (tmp != null)
                sFun = tmp.Replace(".action", "").ToUpper();

            string appClientId = string.Empty;
            string userName;
            string clientSecret;
            string acctId;
            Context ctx = DataCenterService.GetManagementDataCenterContext("");
            // The account id is read with user id -1 from the "UserParameter" store. An empty
            // value makes both login actions return AcctIdErrMsg instead of calling a login
            // service.
            acctId = UserParamterServiceHelper.Load(ctx, "AccId", (long)-1, "UserParameter");
            PerformanceContext perfCtx = PerformanceContext.Create();
            perfCtx.UserTransactionId = System.Guid.NewGuid().ToString();
            switch (sFun)
            {
                case "K3LOGIN":
                    // This check also treats a whitespace-only account id as missing.
                    if (string.IsNullOrWhiteSpace(acctId))
                    {
                        str = AcctIdErrMsg();
                        break;
                    }
                    string requestStr = GetRequest(context);
                    // The K3 login reads a JSON body with UserName and Password, unlike LOGIN,
                    // which reads form or query parameters. A body without either key makes the
                    // indexer result null, so ToString throws.
                    JSONObject requestJson = KDObjectConverter.DeserializeObject<JSONObject>(requestStr);
                    userName = requestJson["UserName"].ToString();
                    clientSecret = requestJson["Password"].ToString();
                    MobileAppInfo accesstoken = getMobileAppInfo(context);
                    str = MobileLoginSvrHelper.GetLoginInfoForK3(perfCtx, acctId, userName, clientSecret, accesstoken);//获取登录票证
                    break;
                case "LOGIN":
                    if (string.IsNullOrEmpty(acctId))
                    {
                        str = AcctIdErrMsg();
                        break;
                    }
                    appClientId = GetRequestQuery(context, "appClientId");
                    userName = GetRequestQuery(context, "username");
                    clientSecret = GetRequestQuery(context, "password");
                    int lcid = 2052;
                    int.TryParse(GetRequestQuery(context, "lcid"), out lcid);
                    string authToken = "";
                    MobileAppInfo accessToken = getMobileAppInfo(context);
                    // The login helper returns the response body and passes the issued access
                    // token out separately. That token is returned to the client in the
                    // "accessToken" response header.
                    str = MobileLoginSvrHelper.GetLoginInfo(perfCtx, acctId, userName, clientSecret, appClientId, accessToken, out authToken, lcid);//获取登录票证
                    context.Response.AddHeader("accessToken", authToken);
                    break;
                case "K3LOGOUT":
                    string loginToken = GetRequestQuery(context, "loginToken");// 登录令牌
                    str = GetK3LogoffInfo(loginToken);
                    break;
                //移动端注销 access_token存储了userid
                case "LOGOUT":
                    string accessTokenStr = GetRequestQuery(context, "accessToken");// 登录令牌
                    str = GetLogoffInfo(accessTokenStr);
                    break;
                case "VALIDATE":
                    appClientId = GetRequestQuery(context, "appClientId");
                    userName = GetRequestQuery(context, "username");
                    clientSecret = GetRequestQuery(context, "password");
                    // The password check runs without testing acctId, so an empty account id is
                    // passed straight to the helper.
                    str = MobileLoginSvrHelper.GetValidatePwdInfo(perfCtx, acctId, userName, clientSecret);
                    break;
                //查询产品线标识
                case "K3PRODUCTLINE":
                    str = GetK3Version();
                    break;
                default:
                    // Unknown action names get an empty response body.
                    str = "";
                    break;
            }
            context.Response.Write(str);
            // Response.End stops the rest of the request pipeline after the JSON is written.
            context.Response.End();
        }

        public string GetRequest(HttpContext ctx)
        {
            _request = ctx.Request;
            string str = string.Empty;
            // The whole body is read in one Read call sized from the stream length and decoded as
            // UTF-8. The stream is left open: each parameter read (GetRequestQuery) comes here again.
            Stream stream = _request.InputStream;
            // Convert.ToInt32 throws an OverflowException if the stream length exceeds
            // int.MaxValue.
            int length = Convert.ToInt32(stream.Length);
            byte[] data = new byte[length];
            stream.Read(data, 0, length);
            str = Encoding.UTF8.GetString(data);
            return str;
        }

        /// <summary>
        /// Returns the trimmed value of a parameter, or "" when it is absent, empty or only
        /// whitespace.
        /// </summary>
        public string GetRequestQuery(HttpContext ctx, string skey)
        {
            _request = ctx.Request;
            // This reads the body stream before the parameter lookup, and the text read is discarded.
            GetRequest(ctx);
            string skeyvalue = "";
            // GET requests look only in the query string. Other verbs use the HttpRequest indexer,
            // which searches the query string, form fields, cookies and server variables in that
            // order.
            if (_request.RequestType == "GET")
            {
                if ((_request.QueryString[skey] != null) && (!string.IsNullOrEmpty(ctx.Request.QueryString[skey])))
                {
                    skeyvalue = _request.QueryString[skey].ToString().Trim();
                }
            }
            else
            {
                if ((_request[skey] != null) && (!string.IsNullOrEmpty(_request[skey])))
                {
                    skeyvalue = _request[skey].ToString().Trim();
                }
            }
            return skeyvalue;
        }

        /// <summary>
        /// Builds the LOGOUT reply in the success/error/errorCode/data shape that AcctIdErrMsg also
        /// uses. errorCode is 0 for a cleared or already-empty token and 2 when clearing throws, in
        /// which case the exception message is returned.
        /// </summary>
        private string GetLogoffInfo(string usertoken)
        {
            JSONObject loginInfo = new JSONObject();
            try
            {
                if (!string.IsNullOrEmpty(usertoken))
                {
                    CommonSession.ClearUserSession(usertoken); //登录注销
                    loginInfo.Put("success", true);
                    loginInfo.Put("error", "");
                    loginInfo.Put("errorCode", 0);
                    loginInfo.Put("data", "");
                }
                else
                {
                    loginInfo.Put("success", false);
                    loginInfo.Put("error", ResManager.LoadKDString("已经注销,无需重复注销", "002130030007426", SubSystemType.BOS));
                    loginInfo.Put("errorCode", 0);
                    loginInfo.Put("data", "");
                }
            }
            catch (Exception ex)
            {
                loginInfo.Put("success", false);
                loginInfo.Put("error", ex.Message);
                loginInfo.Put("errorCode", 2);
                loginInfo.Put("data", "");
            }
            string strLoginInfo = KDObjectConverter.SerializeObject(loginInfo);
            return strLoginInfo;
        }


        //K3 版本调用
        private string GetK3Version()
        {
            // Returns a fixed reply: Result 1, a localized message and Data.ProductLine set to
            // "CLOUD".
            JSONObject k3Info = new JSONObject();
            k3Info.Put("Result", 1);
            k3Info.Put("Message", ResManager.LoadKDString("成功获取产品线标识！", "002130030007429", SubSystemType.BOS));
            JSONObject m_Data = new JSONObject();
            m_Data.Add("ProductLine", "CLOUD");
            k3Info.Put("Data", m_Data);
            string strLoginInfo = KDObjectConverter.SerializeObject(k3Info);
            return strLoginInfo;
        }

        //K3 版本-注销
        private string GetK3LogoffInfo(string usertoken)
        {
            JSONObject loginInfo = new JSONObject();
            try
            {
                if (!string.IsNullOrEmpty(usertoken))
                {
                    CommonSession.ClearUserSession(usertoken); //登录注销
                    loginInfo.Put("Result", 1);                    
                    loginInfo.Put("Message", ResManager.LoadKDString("登出成功！", "002130030007432", SubSystemType.BOS));
                }
                else
                {
                    loginInfo.Put("Result", 0);                                       
                    loginInfo.Put("Message", ResManager.LoadKDString("已经注销,无需重复注销", "002130030007426", SubSystemType.BOS));
                }
            }
            catch (Exception)
            {
                loginInfo.Put("Result", 0);
                loginInfo.Put("Message", ResManager.LoadKDString("登出失败！", "002130030007435", SubSystemType.BOS));
            }
            string strLoginInfo = KDObjectConverter.SerializeObject(loginInfo);
            return strLoginInfo;
        }

        /// <summary>
        /// Builds the reply that both login branches return when no account id is configured:
        /// success false, errorCode 2 and a localized message.
        /// </summary>
        private string AcctIdErrMsg()
        {
            JSONObject loginInfo = new JSONObject();
            loginInfo.Put("success", false);
            loginInfo.Put("error", ResManager.LoadKDString("请检查是否启用3G数据中心！", "002130030007438", SubSystemType.BOS));
            loginInfo.Put("errorCode", 2);
            loginInfo.Put("data", "");
            string strLoginInfo = KDObjectConverter.SerializeObject(loginInfo);
            return strLoginInfo;
        }
    }
}
