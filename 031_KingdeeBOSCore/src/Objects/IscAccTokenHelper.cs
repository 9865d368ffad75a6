/*
 * Requests ISC tokens over HTTP and turns each reply into a result object holding Success, the
 * token or an error message, and the text of the request. The connection-parameter overload of
 * GetAccessToken serializes the login parameters to JSON, posts them through the string overload
 * to the login endpoint, and then masks the app secret in the returned text. GetAppToken posts the
 * app id and secret to the app-token endpoint. Both calls use a 30000 timeout, read the reply's
 * "state" field first, and deserialize the typed response only on "success", then check that a
 * token is present. Exceptions are logged with the context and reported as a failed result rather
 * than thrown.
 */
using System;
using System.Web.Script.Serialization;
using Kingdee.BOS.Http;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Objects
{
    /// <summary>
    /// ISC的AccToken工具类
    /// </summary>
    public class IscAccTokenHelper
    {
        /// <summary>
        /// 获取AccessToken（ISC平台账套获取AccToken）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="connParam">连接参数</param>
        /// <returns>AccessToken获取结果</returns>
        public HttpGetAccTokenResult GetAccessToken(Context ctx, ConnParams connParam)
        {
            AccessTokenReqParam param = new AccessTokenReqParam(connParam.User, connParam.AppId, connParam.AppSecuret, connParam.TenantId, connParam.AccountId, connParam.AccountName, connParam.Language);
            JavaScriptSerializer jsSer = new JavaScriptSerializer();
            string requestData = jsSer.Serialize(param);
            HttpGetAccTokenResult opRet = this.GetAccessToken(ctx, connParam.BaseUrl, requestData);
            // The string overload copies the posted JSON into RequestData, and into ErrorMsg when
            // the reply is empty, so the secret is replaced afterwards. The secret is matched in
            // its JSON-serialized, quoted form, which is the form it has inside requestData, and
            // is swapped for the serialized "***". This step is skipped when there is no secret to
            // hide.
            if (!string.IsNullOrEmpty(connParam.AppSecuret))
            {
                string secretJson = jsSer.Serialize(connParam.AppSecuret);
                string maskedJson = jsSer.Serialize("***");
                // Either text may be null, since ErrorMsg stays unset on success, so each one is
                // checked before Replace.
                if (opRet.RequestData != null) opRet.RequestData = opRet.RequestData.Replace(secretJson, maskedJson);
                if (opRet.ErrorMsg != null) opRet.ErrorMsg = opRet.ErrorMsg.Replace(secretJson, maskedJson);
            }
            return opRet;
        }

        /// <summary>
        /// 获取AccessToken（ISC平台账套获取AccToken）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="baseUrl">请求地址</param>
        /// <param name="requestData">请求参数</param>
        /// <returns>AccessToken获取结果</returns>
        public HttpGetAccTokenResult GetAccessToken(Context ctx, string baseUrl, string requestData)
        {
            HttpGetAccTokenResult opRet = new HttpGetAccTokenResult();
            try
            {
                string strRtn = "";
                string requestUrl = string.Format("{0}/api/login.do", baseUrl);
                // RequestData is filled before the post so that a failed or throwing call still
                // reports what was sent.
                opRet.RequestData = string.Format("请求地址：{0}，请求参数：{1}", requestUrl, requestData);
                var httpTimeOut = 30000;
                strRtn = Kingdee.BOS.Http.HttpUtil.PostJson(requestUrl, httpTimeOut, requestData);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strRtn))
                {
                    var rspObj = KDObjectConverter.DeserializeObject<JSONObject>(strRtn);
                    // Only a "state" of "success", compared case-insensitively, leads to the typed
                    // parse. Any other value goes to the else branch, which prefers the reply's
                    // "errorMsg" field and falls back to the whole reply text.
                    if (string.Equals(Convert.ToString(rspObj["state"]), "success", StringComparison.OrdinalIgnoreCase))
                    {
                        var accTokenRsp = KDObjectConverter.DeserializeObject<AccessTokenRsp>(strRtn);
                        // A successful state is not enough: the reply must also carry data with a
                        // non-blank access_token. Otherwise the data's error_desc becomes the
                        // message, or an empty text when data is absent.
                        if (accTokenRsp.data == null || string.IsNullOrWhiteSpace(accTokenRsp.data.access_token))
                        {
                            var error_desc = (accTokenRsp != null && accTokenRsp.data != null) ? accTokenRsp.data.error_desc : string.Empty;
                            opRet.Success = false;
                            opRet.ErrorMsg = string.Format("未获取到AccessToken，错误信息：{0}", error_desc);
                        }
                        else
                        {
                            opRet.Success = true;
                            opRet.ResultData = accTokenRsp.data.access_token;
                            // ExpireTime keeps the raw millisecond timestamp from the reply;
                            // turning it into a DateTime is left to the caller, as
                            // GetNewAccessToken does with GetDateTime.
                            opRet.ExpireTime = accTokenRsp.data.expire_time;
                            opRet.ResponseData = strRtn;
                        }
                    }
                    else
                    {
                        var errorMsg = (rspObj != null && rspObj.ContainsKey("errorMsg")) ? Convert.ToString(rspObj["errorMsg"]) : strRtn;
                        opRet.Success = false;
                        opRet.ErrorMsg = string.Format("获取AccessToken失败，错误信息：{0}", errorMsg);
                    }
                }
                else
                {
                    opRet.Success = false;
                    // An empty or whitespace reply is a failure whose message includes the request
                    // body, which is why the connection-parameter overload masks ErrorMsg as well
                    // as RequestData.
                    opRet.ErrorMsg = string.Format("获取AccessToken的请求失败，返回结果为空，请求地址：{0}，请求参数：{1}", requestUrl, requestData);
                }
            }
            catch (Exception ex)
            {
                // The try block covers the post and both parses, so a failure in any of them comes
                // back to the caller as a result object instead of an exception.
                LoggerWithContext.Error(ctx, "BOS", string.Format("IscAccTokenHelper.GetAccessToken() is error.msg:{0}", ex.Message), ex);
                opRet.Success = false;
                opRet.ErrorMsg = string.Format("获取AccessToken异常，详细信息：{0}", ex.Message);
            }
            return opRet;
        }

        /// <summary>
        /// 获取应用Token
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="connParam">连接参数</param>
        /// <returns>应用Token获取结果</returns>
        public HttpOperationResult GetAppToken(Context ctx, ConnParams connParam)
        {
            HttpOperationResult opRet = new HttpOperationResult();
            try
            {
                AppTokenReqParam param = new AppTokenReqParam(connParam.AppId, connParam.AppSecuret);
                JavaScriptSerializer jsSer = new JavaScriptSerializer();
                string requestData = string.Empty;
                string strRtn = string.Empty;
                string requestUrl = string.Format("{0}/api/getAppToken.do", connParam.BaseUrl);
                // The request is serialized twice: first with the secret set to "***" for the text
                // kept in RequestData and in the empty-reply message, then with the real secret
                // for the body actually posted. Swapping the order would leave the real secret in
                // the stored text.
                param.appSecuret = "***";
                requestData = jsSer.Serialize(param);
                string maskedRequestData = requestData;
                opRet.RequestData = string.Format("请求地址：{0}，请求参数：{1}", requestUrl, requestData);
                param.appSecuret = connParam.AppSecuret;
                requestData = jsSer.Serialize(param);
                var httpTimeOut = 30000;
                strRtn = Kingdee.BOS.Http.HttpUtil.PostJson(requestUrl, httpTimeOut, requestData);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strRtn))
                {
                    var rspObj = KDObjectConverter.DeserializeObject<JSONObject>(strRtn);
                    if (string.Equals(Convert.ToString(rspObj["state"]), "success", StringComparison.OrdinalIgnoreCase))
                    {
                        var appTokenRsp = KDObjectConverter.DeserializeObject<AppTokenRsp>(strRtn);
                        // As with the access token, a "success" state still fails when data or
                        // app_token is missing; no expiry is read for the app token.
                        if (appTokenRsp.data == null || string.IsNullOrWhiteSpace(appTokenRsp.data.app_token))
                        {
                            var error_desc = (appTokenRsp != null && appTokenRsp.data != null) ? appTokenRsp.data.error_desc : string.Empty;
                            opRet.Success = false;
                            opRet.ErrorMsg = string.Format("未获取到应用Token，错误信息：{0}", error_desc);
                        }
                        else
                        {
                            opRet.Success = true;
                            opRet.ResultData = appTokenRsp.data.app_token;
                        }
                    }
                    else
                    {
                        var errorMsg = (rspObj != null && rspObj.ContainsKey("errorMsg")) ? Convert.ToString(rspObj["errorMsg"]) : strRtn;
                        opRet.Success = false;
                        opRet.ErrorMsg = string.Format("获取应用Token失败，错误信息：{0}", errorMsg);
                    }
                }
                else
                {
                    opRet.Success = false;
                    // The masked body is reported here, not the posted one, so the secret stays
                    // out of the error text.
                    opRet.ErrorMsg = string.Format("获取应用Token的请求失败，返回结果为空，请求地址：{0}，请求参数：{1}", requestUrl, maskedRequestData);
                }
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(ctx, "BOS", string.Format("IscAccTokenHelper.GetAppToken() is error.msg:{0}", ex.Message), ex);
                opRet.Success = false;
                opRet.ErrorMsg = string.Format("获取应用Token异常，详细信息：{0}", ex.Message);
            }
            return opRet;
        }
    }
}
