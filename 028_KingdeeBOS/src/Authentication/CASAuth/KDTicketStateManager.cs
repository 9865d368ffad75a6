/*
 * Keeps the state of each CAS single sign-on login in process memory, in three static concurrent
 * dictionaries. The primary store is keyed by reqIsoKey, and two secondary indexes map the CAS
 * ticket and the user token to the same KDCasState objects. InitOriginUrl creates a state and its
 * key for an entry request. SetSPUrl, SetTicket, SetAcctInfo and SetLoginResult then fill that
 * state in over later requests that carry the same key. SetTicket also validates the ticket with
 * the CAS server through UpdateSignedData. Logout only flags a state, and a background pass
 * started from InitOriginUrl removes states flagged more than ten minutes earlier.
 */
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Authentication.CASAuth;
using Kingdee.BOS.Authentication.CASAuth.Cas20;
using Kingdee.BOS.Configuation.EncryptConfiguration;
using System.Runtime.Remoting.Lifetime;

namespace Kingdee.BOS.Authentication.CasAuth
{
    /// <summary>
    /// 对ticket与userToken的缓存管理
    /// 目前采用基于服务器端内存实现的简单存储
    /// </summary>
    public class KDTicketStateManager
    {
        /// <summary>
        /// Primary store keyed by reqIsoKey. InitState is the only method that adds to it.
        /// </summary>
        private static ConcurrentDictionary<string, KDCasState> _states;
        /// <summary>
        /// Secondary index from CAS ticket to the same state object as the primary store. Only
        /// SetLoginResult adds entries, and RemoveState(string) deletes them.
        /// </summary>
        private static ConcurrentDictionary<string, KDCasState> _statesTicket;
        /// <summary>
        /// Secondary index from user token to the same state object. Only SetLoginResult adds
        /// entries, so lookups by token find nothing before login completes.
        /// </summary>
        private static ConcurrentDictionary<string, KDCasState> _statesUserToken;
        // 清理无用的state的标识
        private static bool _clearRunning;

        /// <summary>
        /// All data lives in static fields, so every instance sees the same states.
        /// UpdateSignedData and WriteLogInfo go through this shared instance.
        /// </summary>
        public static KDTicketStateManager Default { get; private set; }

        static KDTicketStateManager()
        {
            _states = new ConcurrentDictionary<string, KDCasState>();
            _statesTicket = new ConcurrentDictionary<string, KDCasState>();
            _statesUserToken = new ConcurrentDictionary<string, KDCasState>();
            _clearRunning = false;

            Default = new KDTicketStateManager();
        }

        /// <summary>
        /// Cas登录过程中Js文件重复调用时，reqIsoKey会变，所以不用url中的参数。使用header中的字段来存储设定
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public KDCasState GetState(HttpRequest req)
        {
            // A null request maps to an empty key, which GetState(string) treats as not found, so
            // the result is null.
            string reqIsoKey = req == null ? string.Empty : KDCasUtils.GetReqIsoKey(req);
            return GetState(reqIsoKey);
        }

        /// <summary>
        /// Returns null for a null or whitespace key and for a key with no stored state.
        /// </summary>
        public KDCasState GetState(string reqIsoKey)
        {
            KDCasState ret = null;

            if (!string.IsNullOrWhiteSpace(reqIsoKey))
            {
                _states.TryGetValue(reqIsoKey, out ret);
            }

            return ret;
        }

        /// <summary>
        /// Finds a state only after SetLoginResult has indexed it under its ticket.
        /// </summary>
        public KDCasState GetStateByTicket(string ticket)
        {
            KDCasState ret = null;

            if (!string.IsNullOrWhiteSpace(ticket))
            {
                _statesTicket.TryGetValue(ticket, out ret);
            }

            return ret;
        }

        /// <summary>
        /// 获取当前缓存中的keys字符串形式
        /// </summary>
        /// <returns></returns>
        public string GetKeyInfos()
        {
            string keyInfos = string.Empty;

            try
            {
                // Each store lists its keys only up to 50 entries. Above that only the count is
                // shown, so 120 states print as "count:120" and the log line stays short.
                var states = _states.Count > 50 ? string.Format("count:{0}", _states.Count) : string.Join(",", _states.Keys);
                var statesTicket = _statesTicket.Count > 50 ? string.Format("count:{0}", _statesTicket.Count) : string.Join(",", _statesTicket.Keys);
                var statesUserToken = _statesUserToken.Count > 50 ? string.Format("count:{0}", _statesUserToken.Count) : string.Join(",", _statesUserToken.Keys);

                keyInfos = string.Format("KDCasState.Keys=[{0}]\r\nKDCasState.TicketKeys=[{1}]\r\nKDCasState.UserTokenKeys=[{2}]",
                    states, statesTicket, statesUserToken);
            }
            catch (Exception)
            {
                // A failure while building the text gives an empty string, so the exception does
                // not reach the logging caller.
                keyInfos = string.Empty;
            }

            return keyInfos;
        }

        /// <summary>
        /// Finds a state only after SetLoginResult has indexed it by user token. The Context
        /// overloads of RemoveState and SetLogoutFlag depend on this lookup.
        /// </summary>
        public KDCasState GetStateByUserToken(string userToken)
        {
            KDCasState ret = null;

            if (!string.IsNullOrWhiteSpace(userToken))
            {
                _statesUserToken.TryGetValue(userToken, out ret);
            }

            return ret;
        }

        public bool RemoveState(HttpRequest req)
        {
            string reqIsoKey = KDCasUtils.GetReqIsoKey(req);
            WriteLogInfo(string.Format("KDTicketStateManager.RemoveState(HttpRequest) \t reqIsoKey={0}", reqIsoKey));
            return RemoveState(reqIsoKey);
        }

        /// <summary>
        /// Resolves the context's user token to a state through the token index, then removes it by
        /// that state's reqIsoKey. Returns false when the context, token or state is missing, or
        /// when an exception is caught and logged.
        /// </summary>
        public bool RemoveState(Context kdctx)
        {
            bool ret = false;
            string userToken = string.Empty;

            try
            {
                userToken = kdctx == null ? string.Empty : kdctx.UserToken;
                if (!string.IsNullOrEmpty(userToken))
                {
                    var state = GetStateByUserToken(userToken);
                    if (state != null)
                    {
                        var reqIsoKey = state.ReqIsoKey;

                        ret = RemoveState(reqIsoKey);
                        WriteLogInfo(string.Format("KDTicketStateManager.RemoveState(Kingdee.BOS.Context) \t reqIsoKey={0}", reqIsoKey));
                    }
                }
            }
            catch (Exception exp)
            {
                WriteLogInfo(string.Format("KDTicketStateManager.RemoveState(Kingdee.BOS.Context) \t userToken={0} \t message={1}",
                    userToken, exp.Message));
            }

            return ret;
        }

        /// <summary>
        /// Removes the state from the primary store and drops its ticket and user-token index
        /// entries. Each step overwrites ret, so the result reports the last TryRemove on the
        /// primary store. A blank key skips all steps and returns true.
        /// </summary>
        public bool RemoveState(string reqIsoKey)
        {
            bool ret = true;
            try
            {
                if (!string.IsNullOrWhiteSpace(reqIsoKey))
                {
                    KDCasState temp = null;
                    KDCasState removed = null;
                    // The state is read before the primary entry is removed so that its ticket and
                    // user token are still known. Without this read, the index entries would be
                    // left behind.
                    ret = _states.TryGetValue(reqIsoKey, out temp);
                    if (temp != null)
                    {
                        if (!string.IsNullOrWhiteSpace(temp.Ticket))
                        {
                            ret = _statesTicket.TryRemove(temp.Ticket, out removed);
                        }
                        if (!string.IsNullOrWhiteSpace(temp.UserToken))
                        {
                            ret = _statesUserToken.TryRemove(temp.UserToken, out removed);
                        }
                    }

                    ret = _states.TryRemove(reqIsoKey, out temp);
                    WriteLogInfo(string.Format("KDTicketStateManager.RemoveState(reqIsoKey) \t reqIsoKey={0}", reqIsoKey));
                }
            }
            catch (Exception exp)
            {
                WriteLogInfo(string.Format("KDTicketStateManager.RemoveState(reqIsoKey) \t reqIsoKey={0} \t message={1} \r\n{2}",
                    reqIsoKey, exp.Message, exp.StackTrace));
            }

            return ret;
        }

        /// <summary>
        /// 处理sso请求入口，初始化KDCasState，生成一个唯一reqIsoKey返回至headers,
        /// </summary>
        /// <param name="req">网站首入口页面(层页面)的请求对象</param>
        /// <returns>reqIsoKey-用于唯一标识每次SSO登录请求</returns>
        public string InitOriginUrl(HttpRequest req)
        {
            // A GUID without hyphens, 32 hex characters, identifies this one login attempt across
            // the requests that follow.
            string reqIsoKey = Guid.NewGuid().ToString().Replace("-", string.Empty);
            // Hands the key to KDCasUtils.SetHeadersWithReqIsoKey so that it goes back out in the
            // headers for the later steps.
            KDCasUtils.SetHeadersWithReqIsoKey(req, reqIsoKey);
            // An empty originUrl makes InitState derive the sub-app, page name and origin from the
            // current request URL.
            KDCasState newState = InitState(req, reqIsoKey, "");

            WriteLogInfo(string.Format("KDTicketStateManager.InitOriginUrl() KDCasState.Count = {0}", _states.Count));
            // Each entry request also queues a cleanup pass, unless one is already running.
            RunBackClearner();

            return reqIsoKey;
        }

        /// <summary>
        /// 该方法的主要目的是为KDCasState实例更新spUrl属性
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public bool SetSPUrl(HttpRequest req)
        {
            // Returns true whether or not a state exists for the key. A missing state is left
            // alone rather than created.
            string reqIsoKey = KDCasUtils.GetReqIsoKey(req);
            KDCasState state = null;
            if (_states.TryGetValue(reqIsoKey, out state)
                && state != null
                )
            {
                state.SPUrl = KDCasUtils.GetCasBridgeUrl(req, reqIsoKey);
            }

            return true;
        }


        /// <summary>
        /// 设置登录状态中的ticket属性，该属性为cas机制中生成的全局唯一id，执行该方式时框架会向cas 服务器发送一个ws请求 用于验证ticket的可用性
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public bool SetTicket(HttpRequest req)
        {
            string reqIsoKey = KDCasUtils.GetReqIsoKey(req);
            KDCasState state = null;
            bool stateExist = _states.TryGetValue(reqIsoKey, out state);
            stateExist = stateExist && state != null;
            // Unlike SetSPUrl, a missing state is created here with the default origin URL, so a
            // ticket that arrives without a prior InitOriginUrl still gets a state.
            if (!stateExist) //if isoKey state is null, we should create one here!
            {
                string originUrl = KDCasUtils.GetDefaulOriginUrl(req);
                state = InitState(req, reqIsoKey, originUrl);
            }
            // Fields left blank by InitState or by earlier steps are filled from this request.
            // Values already present are kept.
            if (string.IsNullOrWhiteSpace(state.SPUrl))
            {
                state.SPUrl = KDCasUtils.GetDefaulOriginUrl(req);
            }
            if (string.IsNullOrWhiteSpace(state.SubApp))
            {
                state.SubApp = KDCasUtils.GetSubApp(req);
            }
            if (string.IsNullOrWhiteSpace(state.PageName))
            {
                state.PageName = KDCasUtils.GetPageName(req);
            }

            // The ticket is always taken from this request and replaces any earlier value.
            state.Ticket = KDCasUtils.GetTicket(req);
            // Must run after the state exists and its ticket is set. UpdateSignedData looks the
            // state up again by the same request key and copies the ticket into SignedData.
            UpdateSignedData(req);
            KDCasUtils.WriteLogInfo("KDTicketStateManager.SetTicket()-- KDCasState = {0}", state);
            return true;
        }

        public bool SetAcctInfo(HttpRequest req)
        {
            bool ret = true;
            try
            {
                // Applies the dbid, dbname and lcid values from the returnvalue JSON to the
                // request's state. Returns true without changes when there is no state, and
                // returns false when any exception is thrown while parsing or applying the values.
                string userData = req.QueryString["returnvalue"];
                JSONObject json = JSONObject.Parse(userData);
                var state = GetState(req);
                if (state != null)
                {
                    if (json.ContainsKey("dbid"))
                        state.DBID = json.GetString("dbid");
                    if (json.ContainsKey("dbname"))
                        state.DBName = json.GetString("dbname");
                    if (json.ContainsKey("lcid"))
                    {
                        // int.TryParse sets langId to 0 on failure, so an unparsable or zero lcid
                        // falls back to 2052. For example, "1033" gives 1033 and "abc" gives 2052.
                        int langId = 2052;
                        int.TryParse(json["lcid"].ToString(), out langId);
                        state.LCID = langId == 0 ? 2052 : langId;
                    }
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        public void SetLoginResult(HttpRequest req, StartAppResult result, string reqIsoKey)
        {
            // Only a result that carries a user token is recorded. The state is found by the
            // request's key, with the reqIsoKey argument as a fallback when the request yields no
            // state.
            if (result != null && !string.IsNullOrWhiteSpace(result.UserToken))
            {
                var state = GetState(req);
                if(state == null && !string.IsNullOrWhiteSpace(reqIsoKey))
                {
                    state = GetState(reqIsoKey);
                }

                if (state != null)
                {
                    state.UserToken = result.UserToken;
                    state.AspNetSessionId = result.SessionId;


                    // This indexing is what lets GetStateByTicket, GetStateByUserToken and the
                    // Context-based logout and removal find the state later. The indexer replaces
                    // any earlier entry for the same ticket or token.
                    if (!string.IsNullOrWhiteSpace(state.Ticket))
                    {
                        _statesTicket[state.Ticket] = state;
                    }
                    _statesUserToken[state.UserToken] = state;

                    KDCasUtils.WriteLogInfo("KDTicketStateManager.SetLoginResult()-- KDCasState = {0}", state);
                }
            }
        }

        public void SetLogoutFlag(HttpRequest req)
        {
            KDCasState state = GetState(req);
            if (state != null)
            {
                SetLogout(state);
                KDCasUtils.WriteLogInfo("KDTicketStateManager.SetLogoutFlag(HttpRequest)-- KDCasState = {0}", state);
            }
        }

        /// <summary>
        /// Only flags the state and stamps the time, and the entry stays in memory.
        /// CheckAndClearState removes it no earlier than ten minutes later, and only when a later
        /// InitOriginUrl starts a cleanup pass.
        /// </summary>
        private static void SetLogout(KDCasState state)
        {
            if (state != null)
            {
                state.LogoutDate = DateTime.Now;
                state.IsLogout = true;
            }
        }

        public void SetLogoutFlag(string casTicket)
        {
            // Goes through the ticket index, so it has an effect only after SetLoginResult ran for
            // that login.
            KDCasState state = GetStateByTicket(casTicket);
            if (state != null)
            {
                SetLogout(state);
                KDCasUtils.WriteLogInfo("KDTicketStateManager.SetLogoutFlag(casTicket)-- KDCasState = {0}", state);
            }
        }

        /// <summary>
        /// Finds the state through the user-token index. Any exception is logged and not rethrown.
        /// </summary>
        public void SetLogoutFlag(Context kdctx)
        {
            string userToken = string.Empty;
            try
            {
                userToken = kdctx == null ? string.Empty : kdctx.UserToken;
                if (!string.IsNullOrEmpty(userToken))
                {
                    var state = GetStateByUserToken(userToken);
                    if (state != null)
                    {
                        SetLogout(state);
                        KDCasUtils.WriteLogInfo("KDTicketStateManager.SetLogoutFlag(Kingdee.BOS.Context)-- KDCasState = {0}", state);
                    }
                }
            }
            catch (Exception exp)
            {
                WriteLogInfo(string.Format("KDTicketStateManager.SetLogoutFlag(Kingdee.BOS.Context) \t userToken={0} \t message={1}",
                    userToken, exp.Message));
            }
        }
        public bool GetLogoutFlag(HttpRequest req)
        {
            // False both when no state exists for the request's key and when the state is not
            // flagged as logged out.
            bool ret = false;
            KDCasState state = GetState(req);
            if (state != null)
            {
                ret = state.IsLogout;
            }

            return ret;
        }

        #region Privates
        private void RunBackClearner()
        {
            // The flag keeps a second pass from being queued while one runs. It is reset in
            // finally, so a pass that throws does not block later passes.
            if (_clearRunning)
                return;

            _clearRunning = true;
            // The task is not awaited, so InitOriginUrl returns at once and any exception from the
            // pass is dropped inside the task.
            var task = new TaskFactory().StartNew(() =>
            {
                try
                {
                    CheckAndClearState();
                }
                catch (Exception)
                {
                }
                finally
                {
                    _clearRunning = false;
                }
            });
        }

        private void CheckAndClearState()
        {
            try
            {
                // Keys are gathered in a first pass and removed in a second through
                // RemoveState(string), which also drops the ticket and user-token index entries.
                List<string> willRm = new List<string>();
                foreach (var pair in _states)
                {
                    // A state that was never flagged as logged out is never removed here. One
                    // flagged 11 minutes before the pass qualifies, and one flagged 9 minutes
                    // before does not.
                    if (pair.Value.IsLogout)
                    {
                        //上一次SetLogoutFlag 起始大于10分钟
                        if (DateTime.Now.AddMinutes(-10) > pair.Value.LogoutDate)
                        {
                            willRm.Add(pair.Key);
                        }
                    }
                }

                foreach (var key in willRm)
                {
                    RemoveState(key);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion


        #region 获取ticket验证后的信息
        /// <summary>
        /// Fetches the CAS validation reply for the request's ticket through
        /// KDCasUtils.GetResponseByTicket and parses it. It then writes the user name, tenant,
        /// message and success flag onto the state for the request's key, and stores a JSON summary
        /// of key, ticket, success and message in SignedData.
        /// </summary>
        private KDCasState UpdateSignedData(HttpRequest req)
        {
            KDCasState state = Default.GetState(req);
            if (state == null)
            {
                _states.TryGetValue(KDCasUtils.GetReqIsoKey(req) ?? string.Empty, out state);
            }

            string response = KDCasUtils.GetResponseByTicket(req);
            ServiceResponse casSignResponse = ServiceResponse.ParseResponse(response);
            string username = string.Empty;
            string tenant = string.Empty;
            string proxies = string.Empty;
            string msg = string.Empty;
            if (casSignResponse.IsAuthenticationSuccess)
            {
                AuthenticationSuccess ok = (AuthenticationSuccess)casSignResponse.Item;
                string user = ok.User;

                if (!string.IsNullOrWhiteSpace(user))
                {
                    // The CAS user is split at '@' with empty parts dropped. "user1@t1" gives user
                    // "user1" and tenant "t1", "user1" gives only a user, and "@t1" gives user
                    // "t1" and no tenant.
                    string[] accSpliers = user.Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
                    if (accSpliers.Length > 0)
                    {
                        username = accSpliers[0];
                    }
                    
                    if (accSpliers.Length > 1)
                    {
                        tenant = accSpliers[1];
                    }

                }
                // When the user field yields no name, the UserName attribute of the reply is used
                // instead. If that is also empty, the case is only logged.
                if(string.IsNullOrWhiteSpace(username))
                {
                    if(ok.Attributes != null)
                    username = ok.Attributes.UserName;
                }
                if(string.IsNullOrWhiteSpace(username))
                {
                    WriteLogInfo("KDTicketStateManager.UpdateSignedData() username is null. cas validate response = "+response);
                }
                if (ok.Proxies != null)
                {
                    proxies = string.Join(",", ok.Proxies);
                }
            }
            else if (casSignResponse.IsAuthenticationFailure)
            {
                AuthenticationFailure fail = (AuthenticationFailure)casSignResponse.Item;
                msg = string.Format("Code {0}, {1}", fail.Code, fail.Message);
                WriteLogInfo(string.Format("CAS Server Response Error in IMCCasAuthModule :{0}, \tresponse = {1}", msg, response));
            }
            else
            {
                // A reply that is neither success nor failure keeps at most its first 200
                // characters in the message, or "[Empty]" when it is blank.
                msg = string.Format("Code 500, UNEXPECTED RESPONSE ::{0}",
                    (string.IsNullOrWhiteSpace(response) ? "[Empty]" : (response.Length > 200 ? response.Substring(0, 200) : response)));
                WriteLogInfo(string.Format("CAS Server Response Error in IMCCasAuthModule :response = {0}", response));
            }

            // These fields are overwritten on every call. A failed validation therefore leaves
            // UserName and Tenant empty, replacing any user name set earlier from loginuidata by
            // SetLoginUIData.
            state.UserName = username;
            state.Tenant = tenant;
            state.Message = msg;
            state.IsSuccess = casSignResponse.IsAuthenticationSuccess;

            JSONObject signedData = new JSONObject();
            signedData["ReqIsoKey"] = state.ReqIsoKey;
            signedData["Ticket"] = state.Ticket;
            signedData["IsSuccess"] = state.IsSuccess;
            signedData["Message"] = state.Message;

            state.SignedData = signedData.ToJSONString();

            // With debug enabled, the log also carries the validation URL and the full reply.
            if (KDCasUtils.GetConfig(req).AllowDebug)
            {
                var serviceUrl = KDCasUtils.GetResponseUrlByTicket(req);
                WriteLogInfo(string.Format(
                    "KDTicketStateManager.SetTicket ~ UpdateSignedData()\tuserName={0}\tvalidateUrl={1}\r\nticketResponse={2} ",
                    state.UserName, serviceUrl, response));
            }

            return state;
        }

        private bool SetTicketValidateData(HttpRequest req, string signedData)
        {
            bool ret = true;

            string reqIsoKey = KDCasUtils.GetReqIsoKey(req);
            KDCasState state = null;
            if (_states.TryGetValue(reqIsoKey, out state) && state != null)
            {
                state.SignedData = signedData;
            }

            return ret;
        }

        /// <summary>
        /// Builds a new state for reqIsoKey and stores it in the primary store. Database id,
        /// database name and LCID start from configuration defaults.
        /// </summary>
        private static KDCasState InitState(HttpRequest req, string reqIsoKey, string originUrl = "")
        {
            var config = KDCasUtils.GetConfig(req);
            string subRootPath = config.SubRootPath;
            string subApp = string.Empty;
            string pageName = string.Empty;
            // An absolute origin URL is reduced to its path and query, so the sub-root handling in
            // GetOriginUrl applies to it as well.
            if(IsAbsUrl(originUrl))
            {
                originUrl = new Uri(originUrl).PathAndQuery;
            }
            if (string.IsNullOrWhiteSpace(originUrl))
            {
                // The trailing space makes the string longer than subRootPath, and the +1 skips
                // the slash after it. With subRootPath "/alletra", "/alletra/app/x.aspx" gives
                // subApp "app". A single segment gives an empty subApp.
                string exp1 = req.Url.PathAndQuery + " ";
                if (exp1.Length > subRootPath.Length)
                    exp1 = exp1.Substring(subRootPath.Length + 1);
                string[] temp1 = exp1.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                subApp = temp1.Length > 1 ? temp1.FirstOrDefault() : string.Empty;
                originUrl = req.Url.PathAndQuery;
                pageName = req.Url.AbsolutePath.Split(new char[] { '/' }).LastOrDefault();
            }
            else
            {
                // When an origin URL is given, the sub-app and page name come from KDCasUtils
                // instead of being parsed from the request path here.
                subApp = KDCasUtils.GetSubApp(req);
                pageName = KDCasUtils.GetPageName(req);
            }
            if (string.IsNullOrWhiteSpace(reqIsoKey))
            {
                WriteLogInfo(string.Format("Cas SSO reqIsoKey is Empty. {0}" ,
                    req.Url));
            }
            string ticket = string.Empty;
            string spUrl = string.Empty;

            ticket = KDCasUtils.GetTicket(req);
            spUrl = KDCasUtils.GetCasBridgeUrl(req, reqIsoKey);
            string dynaCasParam = KDCasUtils.GetDynaCasParam(req);
            // One leading and one trailing slash are trimmed, so "/app/" becomes "app".
            if(subApp.StartsWith("/"))
            {
                subApp = subApp.Substring(1);
            }
            if (subApp.EndsWith("/"))
            {
                subApp = subApp.Substring(0, subApp.Length - 1);
            }
            KDCasState newState = new KDCasState()
            {
                ReqIsoKey = reqIsoKey,
                OriginUrl = GetOriginUrl(req, originUrl),
                SubApp = subApp,
                PageName = pageName,
                SsoSchema = config.SSOSchema,
                SPUrl = spUrl,
                Ticket = ticket,
                DBID = config.DataCenterDefaultID,
                DBName = config.DataCenterDefaultName,
                LCID = config.DataCenterDefaultLCID,
                DynaCasParam = dynaCasParam,
            };
            // Applied after the configuration defaults so that query parameters can override them.
            SetLoginUIData(req, newState);

            // The indexer replaces any state already stored under this key instead of failing.
            _states[reqIsoKey] = newState;
            KDCasUtils.WriteLogInfo("KDTicketStateManager.InitState(last)-- KDCasState = {0}", newState);

            return newState;
        }
        /// <summary>
        /// Adds a leading slash, strips subRootPath by a case-insensitive prefix match, then
        /// prefixes the base path. With subRootPath "alletra", "/AlleTra/html5/a.aspx" becomes the
        /// base path plus "/html5/a.aspx".
        /// </summary>
        private static string GetOriginUrl(HttpRequest req, string originUrl)
        {
            // An empty origin falls back to the current request's path and query.
            if (string.IsNullOrWhiteSpace(originUrl))
            {
                originUrl = req.Url.PathAndQuery;
            }

            var subRootPath = KDCasUtils.GetConfig(req).SubRootPath;
            if(!originUrl.StartsWith("/"))
            {
                originUrl = string.Format("/{0}", originUrl);
            }
            if (!string.IsNullOrWhiteSpace(subRootPath)) //remove subRootPath
            {
                string subPath = subRootPath.StartsWith("/") ? subRootPath : string.Format("/{0}", subRootPath);
                if(originUrl.ToLowerInvariant().StartsWith(subPath.ToLowerInvariant()))
                {
                    originUrl = originUrl.Substring(subPath.Length);
                }
            }

            string url = IsAbsUrl(originUrl) ? originUrl
                : string.Format("{0}{1}{2}", KDCasUtils.GetBasePath(req), originUrl.StartsWith("/") ? "" : "/", originUrl);
            return url;
        }


        private static bool IsAbsUrl(string originUrl)
        {
            bool isAbs = originUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                || originUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
                ;

            return isAbs;
        }

        /// <summary>
        /// Reads the entryrole and loginuidata query parameters. loginuidata may be plain JSON or
        /// Base64 of UTF-8 JSON, and recognised keys override the state's values, while blank
        /// string values are ignored. A non-blank entryrole inside loginuidata wins over the
        /// parameter because it is applied later. On an exception, it logs the error and keeps the
        /// fields set so far.
        /// </summary>
        private static void SetLoginUIData(HttpRequest req, KDCasState state)
        {
            string userData = string.Empty;
            string entryRole = string.Empty;
            try
            {
                userData = req.QueryString.Get("loginuidata");
                entryRole = req.QueryString.Get("entryrole");
                if (!string.IsNullOrWhiteSpace(entryRole))
                {
                    state.EntryRole = entryRole;
                }
                if (!string.IsNullOrWhiteSpace(userData))
                {
                    if (userData.IsBase64Formatted())
                    {
                        userData = System.Text.Encoding.UTF8.GetString(userData.Base64ToBytes());
                    }
                    JSONObject json = JSONObject.Parse(userData);
                    if (json != null)
                    {
                        string temp = string.Empty;
                        if (json.TryGetValue<string>("dbid", string.Empty, out temp) && !string.IsNullOrWhiteSpace(temp))
                            state.DBID = temp;
                        // lcid is applied whenever the key is present, without the blank check
                        // used for the string keys.
                        if (json.ContainsKey("lcid"))
                            state.LCID = json.GetInt("lcid");
                        if (json.TryGetValue<string>("user", string.Empty, out temp) && !string.IsNullOrWhiteSpace(temp))
                            state.UserName = temp;
                        if (json.TryGetValue<string>("formid", string.Empty, out temp) && !string.IsNullOrWhiteSpace(temp))
                            state.FormId = temp;
                        if (json.TryGetValue<string>("formtype", string.Empty, out temp) && !string.IsNullOrWhiteSpace(temp))
                            state.FormType = temp;
                        if (json.TryGetValue<string>("entryrole", string.Empty, out temp) && !string.IsNullOrWhiteSpace(temp))
                            state.EntryRole = temp;
                        if (json.TryGetValue<string>("otherargs", string.Empty, out temp) && !string.IsNullOrWhiteSpace(temp))
                            state.OtherArgs = temp;
                        if (json.TryGetValue<string>("pkid", string.Empty, out temp) && !string.IsNullOrWhiteSpace(temp))
                            state.PKId = temp;
                    }
                }
            }
            catch (Exception exp)
            {
                WriteLogInfo(string.Format("KDTicketStateManager.SetLoginUIData({0})\terrorMessage = {1}", userData, exp.Message));
            }
        }

        #endregion
        /// <summary>
        /// Logs only when the configuration allows debug output, and appends the key dump from
        /// GetKeyInfos to each message. Callers in this class never pass a request, so the
        /// configuration is read with a null request.
        /// </summary>
        private static void WriteLogInfo(string message, HttpRequest req = null)
        {
            if (KDCasUtils.GetConfig(req).AllowDebug)
            {
                Logger.Info("BOS",string.Format("{0}\r\n{1}", message, Default.GetKeyInfos()));
            }
        }
    }
}
