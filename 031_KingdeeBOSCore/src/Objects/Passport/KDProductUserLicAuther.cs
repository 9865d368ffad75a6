/*
 * Asks the cloud for a user's product licence and checks the reply before returning it.
 * GetUserLicence posts the product instance code, SN, software code, a time-based nonce and
 * version 1 to kdproduct/user/auth. It decrypts the returned data and rejects any reply whose
 * nonce is older than the one sent. It then turns OriginalData into a UserLicInfo. Good replies
 * are cached per access token, and the cached copy is handed back only when a later request
 * throws.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Lic.Subscription;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Objects.Network;
using Kingdee.BOS.Security.Subscription;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.Passport
{
    /// <summary>
    /// 产品用户授权
    /// </summary>
    public class KDProductUserLicAuther
    {
        /// <summary>
        /// User Response缓存(key:accesstoken  value:result)针对是个人账号非法授权的问题，每次请求都发到云不太合理，采用缓存处理
        /// </summary>
        private static ConcurrentDictionary<String, AuthUserResponseInfo> _AuthUserResponses = new ConcurrentDictionary<string, AuthUserResponseInfo>();
        /// <summary>
        /// 获取用户授权
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static ResultInfo<AuthUserResponseInfo> GetUserLicence(UserLicRequestParam param)
        {
            // param itself must not be null. It is read here, outside the try.
            if (string.IsNullOrEmpty(param.Access_token) || string.IsNullOrEmpty(param.Prod_inst_code))
            {
                return new ResultInfo<AuthUserResponseInfo>("access_token,prod_inst_code parameter cannot be empty", null, false);
            }
            // The path follows MCloudOpenAPI with no slash in between. The token goes in the query
            // string, and logUrl below leaves it out of the logs.
            string url = string.Format("{0}kdproduct/user/auth?access_token={1}", KDConfiguration.Current.MCloudOpenAPI, param.Access_token);
            string logUrl = string.Format("{0}kdproduct/user/auth", KDConfiguration.Current.MCloudOpenAPI);
            // This key ties the call to ConnectStatus, which is updated only on success and on
            // exceptions.
            const string connKey = "kdproduct_user_auth";
            ResultInfo<AuthUserResponseInfo> result = new ResultInfo<AuthUserResponseInfo>(string.Empty, null, true);
            // 服务挂了处理
            AuthUserResponseInfo authUserResponseInfo = null;
            // When ConnectStatus blocks the call, the method returns before the cache fallback, so
            // no cached licence is returned in that case.
            if (!ConnectStatus.IsTryToConnct(connKey))
            {
                result.SetFaltures(-1, "Connect Failture");
                return result;
            }
            try
            {
                // The nonce is taken just before sending and is checked against the decrypted
                // reply below.
                long nonce = DateTimeFormatUtils.CurrentTimeMillis();
                Dictionary<string, string> pars = new Dictionary<string, string>();
                pars.Add("prod_inst_code", param.Prod_inst_code);
                pars.Add("sn", param.SN);
                pars.Add("sw_code", param.SW_code);
                pars.Add("nonce", nonce.ToString());
                //老授权数据兼容
                pars.Add("version", "1");
                // The form fields go out as a POST with 6000 passed as the request limit.
                string str = RequestUtility.HttpPost(url, pars, 6000, null);
                AuthUserResponseInfo r = KDObjectConverter.DeserializeObject<AuthUserResponseInfo>(str);
                // A nonzero errcode is returned right away, with no caching and no change to
                // ConnectStatus.
                if (r.errcode != 0)
                {
                    string message = string.Format("url:{0} result:{1}", logUrl, str);
                    Logger.Info("BOS.GetUserLicence.Error", message);
                    result.SetFaltures(r.errcode, r.description);
                    return result;
                }
                else
                {
                    // Result is set before the nonce check, so a nonce failure still carries the
                    // response next to code 11001.
                    result.Result = r;
                    //解密
                    KDProductUserEncryptor.Decrypt(r.data);
                    // The reply must echo a nonce no smaller than the one sent. For example,
                    // sending 1000 and getting 999 back fails with 11001.
                    if (r.data.nonce < nonce)
                    {
                        Logger.Info("BOS.GetUserLicence.Error", $"cloudNonce:{r.data.nonce} localNonce:{nonce}");
                        result.SetFaltures(11001, "nonce error");
                        return result;
                    }
                    //将OriginalData 反序列化为UserLicInfo
                    var userLic = KDObjectConverter.DeserializeObject<UserLicInfo>(r.data.OriginalData);
                    // If OriginalData gives no UserLicInfo, UserLic keeps whatever value it had.
                    if (userLic != null)
                    {
                        r.data.UserLic = userLic;
                    }
                    // Only replies that pass the errcode and nonce checks are cached, keyed by the
                    // access token.
                    _AuthUserResponses[param.Access_token] = r;
                    ConnectStatus.SetConnectSucceed(connKey);
                    return result;
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including bad JSON or a decryption error, set code -1 and mark the
                // connection as failed.
                result.SetFaltures(-1, ex.Message);
                ConnectStatus.SetConnectFailture(connKey);
                Logger.Error("BOS.GetUserLicence", logUrl + " " + ex.Message, ex);
            }
            // This line is reached only after an exception. Result then holds the cached reply,
            // but the -1 failure stays set.
            if (_AuthUserResponses.TryGetValue(param.Access_token, out authUserResponseInfo))
            {
                result.Result = authUserResponseInfo;
                return result;
            }
            
            return result;
        }

    }
}
