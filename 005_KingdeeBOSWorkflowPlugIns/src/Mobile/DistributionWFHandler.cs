/*
 * Serves the mobile request that fetches the parameters for handling a workflow task.
 * ProcessRequest gets a Context from the session, or for DistributionWF from an acctId, then
 * dispatches by method name. DistributionWF passes the query-string pkId and custparam to
 * MobileWFProvider and writes its JSON back. The method name and acctId come from the JSON request
 * body when present and otherwise from the query string, so both calling styles work. Every
 * failure is answered with a JSON body rather than an HTTP error.
 */
using System;
using System.Web;
using Kingdee.BOS.JSON;
using System.Text;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;


namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{ 
    /// <summary>办理审批api接口</summary>
    public class DistributionWFHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        private const string METHODNAME = "methodName";
        private const string ACCTID = "acctId";
        private Context _ctx;
        private HttpContext _httpContext;

        /// <summary>
        /// Returning false gives each request its own handler instance, so the per-request _ctx and
        /// _httpContext fields are never shared between requests.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext httpContext)
        {
            try
            {
                this._httpContext = httpContext;
                //必须通过SessionId获取上下文
                this._ctx = httpContext.Session["mobilecontext"] as Context;

                JSONObject jsonPar = this.GetRequest(httpContext);

                string methodName;
                // The body is consulted only when it parsed; a null body or a missing key falls
                // back to the query string, e.g. a body of {} with ?methodName=DistributionWF
                // still yields DistributionWF.
                if (jsonPar == null || !jsonPar.TryGetValue<string>(METHODNAME, "", out methodName))
                {//兼容之前WorkFlowParameter interface={}这个参数方式
                    methodName = Convert.ToString(httpContext.Request.QueryString[METHODNAME]);
                }
                string acctId;
                if (jsonPar == null || !jsonPar.TryGetValue<string>(ACCTID, "", out acctId))
                { 
                    acctId = Convert.ToString(httpContext.Request.QueryString[ACCTID]);
                }

                // A session context always wins; the acctId route is taken only for
                // DistributionWF, compared ignoring case, and only when acctId is not blank.
                if (this._ctx == null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(acctId) && StringUtils.EqualsIgnoreCase(methodName, "DistributionWF"))
                {//消息处理传入acctId初始化数据中心上下文
                    this._ctx = DataCenterService.GetDataCenterContextByID(acctId);
                }

                if (this._ctx != null)
                {
                    if (string.IsNullOrWhiteSpace(methodName)) { return; }
                    this.WrokflowHandler(methodName);
                }
                else
                {
                    // Without any context the caller gets success false and errorCode 4, and no
                    // method runs.
                    JSONObject result = new JSONObject();
                    result.Put("success", false);
                    result.Put("error", ResManager.LoadKDString("未登录系统", "002406030017953", SubSystemType.BOS));
                    result.Put("errorCode", 4);
                    httpContext.Response.Write(result.ToJSONString());
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any step, including reading or parsing the body, are reported as
                // Result -1 with the exception message.
                JSONObject jss = new JSONObject();
                jss.Add("Result", -1);
                jss.Add("Message", ex.Message);
                httpContext.Response.Write(jss.ToJSONString());
            }
        }


        private void WrokflowHandler(string methodName)
        {
            // Unlike the case-insensitive check in ProcessRequest, this comparison is exact, so
            // only the spelling DistributionWF runs anything.
            if (methodName == "DistributionWF")
            {
                this.DistributionWF();
            }
        }

        /// <summary>办理任务获取数据</summary>
        private void DistributionWF()
        {
            JSONObject result = new JSONObject();
            // pkId and custparam are always read from the query string, never from the JSON body;
            // a missing custparam becomes an empty string.
            string pkId = Convert.ToString(_httpContext.Request.QueryString["pkId"]);
            string custParam = Convert.ToString(_httpContext.Request.QueryString["custparam"]) ?? string.Empty;
           
            MobileWFProvider provider = new MobileWFProvider(this._ctx);
            result = provider.GetDistributionParameter(pkId, custParam);
            this._httpContext.Response.ContentType = "application/json";
            this._httpContext.Response.Write(result.ToString());
        }
 
        /// <summary>获取请求参数</summary>
        private JSONObject GetRequest(HttpContext ctx)
        {
            string jsonstr = string.Empty;
            using (var stream = ctx.Request.InputStream)
            {
                // The whole body is read into one buffer sized by the stream length and decoded as
                // UTF-8 before deserialization.
                var length = Convert.ToInt32(stream.Length); 
                byte[] buffer = new byte[length]; 
                stream.Read(buffer, 0, length); 
                stream.Close(); 
                jsonstr = Encoding.UTF8.GetString(buffer); //字节数组转json字符串
            }
            JSONObject json = KDObjectConverter.DeserializeObject<JSONObject>(jsonstr);
            return json;
        }
    }
}
