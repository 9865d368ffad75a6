/*
 * Wraps calls to a cloud server's web API behind callback methods. Each method builds a positional
 * argument list and sends it through AbstractWebApiBusinessServiceAsync to CloudUrl plus the
 * operation key plus ".common.kdsvc", then parses the JSON reply and passes a typed result to the
 * caller's callback. Login stores the returned session ids as cookies for CloudUrl in
 * KDBizHttpClient's shared cookie table, and later requests to the same URL carry them, so Login
 * comes first. When a reply cannot be parsed, most methods log and hand the callback an empty
 * string or empty dictionary rather than throw. UploadBizTipsData runs both save paths side by
 * side and reports once both results are in.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.BizTipsInfo;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using System;

using System.Collections.Generic;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Remote
{
    /// <summary>
    /// 提示消息的接口包装类，便于简化客户端的代码，客户端只需要提供biztips对象数组，并调用相应的服务接口即可.
    /// </summary>
    public class BizTipsInfosRemoteInvokeHelper
    {
        #region 日志处理
        /// <summary>
        /// Delegates to KDBizHttpClient.WriteLog, so messages from this class go through the same
        /// logger and formatting as the HTTP client.
        /// </summary>
        private static void WriteLog(string subSystem, string message, Exception ex)
        {
            KDBizHttpClient.WriteLog(subSystem, message, ex);
        }
        #endregion

        /// <summary>
        /// 在新架构中，是云服务器的地址
        /// </summary>
        private string CloudUrl = "";

        public BizTipsInfosRemoteInvokeHelper(string cloudUrl)
        {
            if (!cloudUrl.Trim().EndsWith("/"))
            {
                this.CloudUrl = cloudUrl + @"/";
            }
            else
            {
                this.CloudUrl = cloudUrl;
            }
        }

        /// <summary>
        /// 查询云服务器的某个账套的Id，通过账套名称查询.
        /// </summary>
        /// <param name="number">要查询的账套的Number编码</param>
        /// <param name="callback">查询账套后回调函数，如果没有查到，返回空字符串.</param>
        public void GetAcctIdByName(string number, Action<string> callback)
        {
            List<object> paras = new List<object>();
            // No arguments are sent: the full data center list is fetched and matched here on the
            // client.
            this.AbstractWebApiBusinessServiceAsync("Kingdee.BOS.ServiceFacade.ServicesStub.Account.AccountService.GetDataCenterList", paras, delegate (string str)
            {
                try
                {
                    // An empty or non-JSON reply throws here and ends in the catch, which answers
                    // with empty string.
                    JSONArray jsonArray = JSONArray.Parse(str);
                    var dtRet = jsonArray.ConvertToObject<List<DataCenter>>();
                    bool bfind = false;
                    foreach (var dt in dtRet)
                    {
                        // The comparison ignores case, so "ACC01" matches "acc01". The first match
                        // wins and the loop stops.
                        if (number.Equals(dt.Number, StringComparison.OrdinalIgnoreCase))
                        {
                            callback(dt.Id);
                            bfind = true;
                            break;
                        }
                    }
                    // Reached only when no entry matched, so the callback gets empty string.
                    if (!bfind)
                    {
                        callback(string.Empty);
                    }
                }
                catch (Exception)
                {
                    callback(string.Empty);
                }
            });
        }

        /// <summary>
        /// 客户端登陆
        /// </summary>
        /// <param name="li">登陆所需的登陆参数</param>
        /// <param name="callback">登陆完成后的回调函数，如果返回值是LoginResult.Success则验证成功，否则告知登录失败原因</param>
        public void Login(LoginInfo li, Action<LoginResult> callback)
        {
            List<object> paras = new List<object>();
            // Argument order is CloudUrl, then the login info, which become ap0 and ap1 in the
            // request envelope.
            paras.Add(this.CloudUrl);
            // This changes the caller's LoginInfo, which keeps the BackGround client info after
            // the call.
            li.ClientInfo = GetClientInfo();
            paras.Add(li);
            this.AbstractWebApiBusinessServiceAsync("Kingdee.BOS.ServiceFacade.ServicesStub.User.UserService.ValidateLoginInfo", paras,
                delegate (string str)
                {
                    try
                    {
                        var json = JSONObject.Parse(str);
                        // Context is read out and removed before conversion, and the result then
                        // gets a fresh Context holding only SessionId. If the reply has no
                        // Context, an empty object stands in.
                        var contextjson = json.GetValue<JSONObject>("Context", new JSONObject());
                        json.Remove("Context");
                        var result = (LoginResult)json.ConvertToObject<LoginResult>();
                        result.Context = new Context() { SessionId = contextjson.GetString("SessionId") };
                        // Registers both session ids as cookies for CloudUrl. TryAddCookie only
                        // adds to an empty container, so a later login to the same URL leaves the
                        // first cookies in place.
                        KDBizHttpClient.TryAddCookie(this.CloudUrl, result.Context.SessionId, result.KDSVCSessionId);
                        callback(result);
                    }
                    catch (Exception ex)
                    {
                        // Any parse failure becomes a Failure result whose Message is the raw
                        // reply, so the caller still gets a callback instead of an exception.
                        var result = new LoginResult() { LoginResultType = LoginResultType.Failure, Message = str };
                        callback(result);
                        WriteLog("BOS", string.Format("Kingdee.BOS.ServiceFacade.PelvaRa.Remote.BizTipsInfosRemoteInvokeHelper.Login() Failure! {0}", str), ex);
                    }
                });
        }

        /// <summary>
        /// Builds the client info that Login attaches to the outgoing LoginInfo.
        /// </summary>
        private ClientInfo GetClientInfo()
        {
            ClientInfo ci = null;
            try
            {
                // If PelvaRa.ClientInfo is missing or not valid JSON, a bare ClientInfo is
                // used. In both cases ClientType is forced to BackGround.
                ci = JSONObject.Parse(PelvaRa.ClientInfo).ConvertToObject<ClientInfo>();
                ci.ClientType = ClientType.BackGround;
            }
            catch (Exception)
            {
                ci = new ClientInfo()
                {
                    ClientType = ClientType.BackGround
                };
            }
            return ci;
        }

        /// <summary>
        /// 保存业务提示消息
        /// </summary>
        /// <param name="tips">提示消息</param>
        /// <param name="callback">保存完成后的回调，将调用者回传一个Dictionary，其中为消息id，如果该id在Dictionary中是false则表示服务器已经存在该id</param>
        public void SaveBizTipsInfos(List<IBizTipsInfos> tips, Action<IDictionary<string, bool>> callback)
        {
            List<object> paras = new List<object>();
            JSONArray jsonArray = new JSONArray();
            // A null list still sends an empty array, so the server is called even when there is
            // nothing to save.
            if (tips != null)
            {
                foreach (var tip in tips)
                {
                    jsonArray.Add(tip);
                }
            }
            // The whole array is one argument and is sent as ap0.
            paras.Add(jsonArray);

            // Shares the send-and-parse path with UploadBizTipsData, which passes in an array it
            // has already built.
            SaveBizTipsInfosCore(paras, callback);
        }

        /// <summary>
        /// 保存到服务器，提供公共方法
        /// </summary>
        /// <param name="paras"></param>
        /// <param name="callback"></param>
        private void SaveBizTipsInfosCore(List<object> paras, Action<IDictionary<string, bool>> callback)
        {
            try
            {
                // The reply is expected to be a JSON object mapping tip id to bool.
                this.AbstractWebApiBusinessServiceAsync("Kingdee.BOS.ServiceFacade.ServicesStub.BizTipsInfosService.SaveRemoteBizTipsInfos", paras, (sr) =>
                {
                    // Set to empty first, so a reply that fails to parse still gives the callback
                    // a dictionary.
                    IDictionary<string, bool> ret = new Dictionary<string, bool>();
                    try
                    {
                        ret = JSONObject.Parse(sr).ConvertToObject<Dictionary<string, bool>>();
                    }
                    catch (Exception ex)
                    {
                        WriteLog("BOS", "BizTipsInfosRemoteInvokeHelper.SaveBizTipsInfos invoke failure!\r\n" + sr, ex);
                    }
                    callback(ret);
                });
            }
            catch (Exception ex)
            {
                // Reached only if starting the call throws. The callback is not invoked on this
                // path.
                WriteLog("BOS", "Kingdee.BOS.ServiceFacade.PelvaRa.Remote.BizTipsInfosRemoteInvokeHelper.SaveBizTipsInfos invoke failure!", ex);
            }
        }

        /// <summary>
        /// 从云服务器获取业务提示消息
        /// </summary>
        /// <param name="qpara">查询消息的参数</param>
        /// <param name="callback">消息查询完毕之后的回调函数，参数中的Dictionary，业务消息，可用于界面显示</param>
        public void GetBizTipsInfos(KDBizTipsQueryParameter qpara, Action<IDictionary<string, IBizTipsInfos>> callback)
        {

            // Declared outside the reply handler and filled by copying, because a
            // Dictionary<string, KDBizTipsInfos> cannot be assigned to IDictionary<string,
            // IBizTipsInfos>: these generic type arguments are invariant.
            var rets = new Dictionary<string, IBizTipsInfos>();
            try
            {
                List<object> paras = new List<object>();
                paras.Add(qpara);
                this.AbstractWebApiBusinessServiceAsync("Kingdee.BOS.ServiceFacade.ServicesStub.BizTipsInfosService.GetRemoteBizTipsInfos", paras, (str) =>
                {
                    Dictionary<string, KDBizTipsInfos> ret = new Dictionary<string, KDBizTipsInfos>();

                    try
                    {
                        // Deserialization finishes before any copying starts, so a failure here
                        // leaves rets empty.
                        ret = KDObjectConverter.DeserializeObject<Dictionary<string, KDBizTipsInfos>>(str);
                        foreach (var item in ret)
                        {
                            rets[item.Key] = item.Value;
                        }
                    }
                    catch (Exception ex)
                    {
                        WriteLog("BOS", "Kingdee.BOS.ServiceFacade.PelvaRa.Remote.BizTipsInfosRemoteInvokeHelper.GetBizTipsInfos invoke failure!\r\n" + str, ex);
                    }
                    // Runs after success or after a logged failure, so when a reply arrives the
                    // caller gets a dictionary, possibly empty.
                    callback(rets);
                });
            }
            catch (Exception ex)
            {
                WriteLog("BOS", "Kingdee.BOS.ServiceFacade.PelvaRa.Remote.BizTipsInfosRemoteInvokeHelper.GetBizTipsInfos invoke failure!", ex);
            }
        }

        /// <summary>
        /// 保存客户发送的调查数据
        /// </summary>
        /// <param name="invests">客户的调查</param>
        /// <param name="callback">保存完成后的回调，客户的调查，用于客户端显示，以便去掉已经回答了部分调查</param>
        public void SaveInvestigates(List<KDBizTipsInvestigate> invests, Action<Dictionary<string, bool>> callback)
        {
            List<object> paras = new List<object>();
            JSONArray jsonArray = new JSONArray();
            // Built the same way as SaveBizTipsInfos: null becomes an empty array, sent as one
            // argument.
            if (invests != null)
            {
                foreach (var tip in invests)
                {
                    jsonArray.Add(tip);
                }
            }
            paras.Add(jsonArray);

            SaveInvestigatesCore(paras, callback);
        }

        /// <summary>
        /// 保存调查数据，提供基本方法实现
        /// </summary>
        /// <param name="paras"></param>
        /// <param name="callback"></param>
        private void SaveInvestigatesCore(List<object> paras, Action<Dictionary<string, bool>> callback)
        {
            try
            {
                this.AbstractWebApiBusinessServiceAsync("Kingdee.BOS.ServiceFacade.ServicesStub.BizTipsInfosService.SaveRemoteInvestigates", paras, (sr) =>
                {
                    // Empty default, kept if the reply cannot be deserialized.
                    Dictionary<string, bool> ret = new Dictionary<string, bool>();
                    try
                    {
                        // Uses KDObjectConverter rather than the JSONObject.Parse used by the tips
                        // save. The reply is still expected to map id to bool.
                        ret = KDObjectConverter.DeserializeObject<Dictionary<string, bool>>(sr);
                    }
                    catch (Exception ex)
                    {
                        WriteLog("BOS", "Kingdee.BOS.ServiceFacade.PelvaRa.Remote.BizTipsInfosRemoteInvokeHelper.SaveInvestigates invoke failure!\r\n" + sr, ex);
                    }
                    callback(ret);
                });
            }
            catch (Exception ex)
            {
                WriteLog("BOS", "BizTipsInfosRemoteInvokeHelper.SaveInvestigates invoke failure!", ex);
            }
        }

        /// <summary>
        /// 上传biztips、客户调查数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="callback"></param>
        public void UploadBizTipsData(JSONObject data, Action<JSONObject> callback)
        {
            // A missing key yields an empty array, which is treated the same as no items.
            var biztips = data.GetValue<JSONArray>("biztipsinfos", new JSONArray());
            // Collects both results under saveBizTipsReturn and saveInvestigatesReturn. The
            // callback fires only when both keys are present.
            JSONObject callBackRet = new JSONObject();
            if (biztips.Count > 0)
            {
                List<object> paras = new List<object>();
                paras.Add(biztips);
                this.SaveBizTipsInfosCore(paras, (sret) =>
                {
                    callBackRet["saveBizTipsReturn"] = sret;
                    // Only the completion that finds the other key already set invokes the
                    // callback, so the report waits for both saves.
                    if (callBackRet.ContainsKey("saveInvestigatesReturn"))
                    {
                        callback(callBackRet);
                    }
                });
            }
            else
            {
                // With no tips nothing is sent. An empty result is recorded up front, so the
                // investigates completion or the branch below can finish the pair.
                callBackRet["saveBizTipsReturn"] = new Dictionary<string, bool>();
            }

            var invests = data.GetValue<JSONArray>("investigates", new JSONArray());
            if (invests.Count > 0)
            {
                List<object> paras = new List<object>();
                paras.Add(invests);
                this.SaveInvestigatesCore(paras, (sret) =>
                {
                    callBackRet["saveInvestigatesReturn"] = sret;
                    if (callBackRet.ContainsKey("saveBizTipsReturn"))
                    {
                        callback(callBackRet);
                    }
                });
            }
            else
            {
                // With no investigates, an empty result is recorded. If tips were empty too,
                // nothing is pending and the callback runs now, synchronously, with two empty
                // dictionaries. Otherwise the pending tips save completes it.
                callBackRet["saveInvestigatesReturn"] = new Dictionary<string, bool>();
                if (biztips.Count == 0)
                {
                    callback(callBackRet);
                }
            }
        }

        /// <summary>
        /// 发送webapi请求
        /// </summary>
        /// <param name="key"></param>
        /// <param name="args"></param>
        [Obsolete("Instead this with AbstractWebApiBusinessServiceAsync")]
        public string AbstractWebApiBusinessService(string key, List<object> args, bool compressed = true)
        {
            KDBizHttpClient httpClient = new KDBizHttpClient(this.CloudUrl, args, compressed);
            httpClient.Url = this.CloudUrl + key + ".common.kdsvc";
            string serCoreRet = httpClient.SyncRequest();
            return serCoreRet;
        }

        /// <summary>
        /// 异步发送WebApi请求
        /// </summary>
        /// <param name="key"></param>
        /// <param name="args"></param>
        /// <param name="compressed"></param>
        public void AbstractWebApiBusinessServiceAsync(string key, List<object> args, Action<string> callback, bool compressed = true)
        {
            // Wraps the caller's callback. A null callback is skipped, and an exception the
            // callback throws is logged with the URL and key instead of propagating.
            Action<string> cbk = (string sret) =>
            {
                if (callback != null)
                {
                    try
                    {
                        callback(sret);
                    }
                    catch (Exception ex)
                    {
                        WriteLog("BOS", string.Format("Remote invoke the server's({0}) method({1}) failure! {2}", CloudUrl, key, ex.Message), ex);
                    }
                }
            };
            try
            {
                // Same URL scheme and cookie host as the synchronous variant.
                KDBizHttpClient httpClient = new KDBizHttpClient(this.CloudUrl, args, compressed);
                httpClient.Url = this.CloudUrl + key + ".common.kdsvc";
                httpClient.AsyncRequest(cbk);
            }
            catch (Exception ex)
            {
                // If setting up the client throws, the wrapped callback still gets empty string.
                // The handlers above then fall back to their empty or failure results when parsing
                // fails.
                cbk(string.Empty);
                WriteLog("Kingdee.BOS.ServiceFacade.PelvaRa.Remote.AbstractWebApiBusinessServiceAsync", ex.Message, ex);
            }
        }
    }
}
