/*
 * Gets and caches cloud access tokens per passport id. GetAccesstoken first looks in a static,
 * process-wide ConcurrentDictionary and returns any entry whose IsValid is true. Otherwise it
 * checks ConnectStatus for the "clouderp_access_token" key, fetches a new token by HTTP GET and
 * stores it. GetAccesstokenInCache only reads the cache, SetAccesstoken writes to it and
 * ClearAccesstoken removes an entry, so all four methods share one dictionary.
 */
using System;
using System.Collections.Concurrent;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.VelvaLia;
using Kingdee.BOS.Core.Objects.Network;
using Kingdee.BOS.Core.Util;

namespace Kingdee.BOS.Core.Objects.Passport
{
    public class KDProductAccessToken
    {
        /// <summary>
        /// Keyed by passport id string. Entries that have expired stay until they are overwritten
        /// or cleared.
        /// </summary>
        private static ConcurrentDictionary<String, VelvaLiaAccessToken> _AccessToken = new ConcurrentDictionary<string, VelvaLiaAccessToken>();

        public static ResultInfo<VelvaLiaAccessToken> GetAccesstoken(string prod_inst_code, string kdPassportId)
        {
            // A null, empty or whitespace argument returns a failure without touching the cache or
            // the network.
            if (string.IsNullOrWhiteSpace(prod_inst_code) || string.IsNullOrWhiteSpace(kdPassportId))
            {
                return new ResultInfo<VelvaLiaAccessToken>("parameter cannot be empty", null, false);
            }
            ResultInfo<VelvaLiaAccessToken> result = new ResultInfo<VelvaLiaAccessToken>(string.Empty, null, true);
            VelvaLiaAccessToken accessToken = null;
            if (_AccessToken.TryGetValue(kdPassportId, out accessToken))
            {
                // An expired cached token is not removed here. The code goes on to fetch a new
                // one, which replaces it on success.
                if (accessToken.IsValid)
                {
                    result.Result = accessToken;
                    return result;
                }
            }
            const string connKey = "clouderp_access_token";
            string url = PassportCoreHelper.GetClouderpAccesstokenUrl(prod_inst_code, kdPassportId);
            // If ConnectStatus says not to try this key, the method returns a -1 "Connect
            // Failture" without making any request.
            if (!ConnectStatus.IsTryToConnct(connKey))
            {
                result.SetFaltures(-1, "Connect Failture");
                return result;
            }
            string str;
            try
            {
                str = RequestUtility.HttpGet(url, 3000);
                AccessTokenResponseInfo responseInfo = KDObjectConverter.DeserializeObject<AccessTokenResponseInfo>(str);
                // A nonzero errcode is logged with the URL and reply and then returned. It neither
                // caches anything nor changes ConnectStatus.
                if (responseInfo.errcode != 0)
                {
                    string message = string.Format("url:{0} result:{1}", url, str);
                    Logger.Info("BOS.GetAccesstoken.Error", message);
                    result.SetFaltures(responseInfo.errcode, responseInfo.description);
                    return result;
                }

                result.Result = responseInfo.data;
                // Two concurrent callers that miss the cache can both fetch a token. Whichever
                // write comes last stays in the cache.
                _AccessToken[kdPassportId] = responseInfo.data;
                ConnectStatus.SetConnectSucceed(connKey);
                return result;
            }
            catch (Exception ex)
            {
                result.SetFaltures(-1, ex.Message);
                // Only exceptions mark the connection as failed, which feeds the IsTryToConnct
                // check on later calls.
                ConnectStatus.SetConnectFailture(connKey);
                Logger.Error("BOS.GetAccesstoken", ex.Message, ex);
            }

            return result;
        }
        
        /// <summary>
        /// 缓存中获取之前保存的AccessToken
        /// </summary>
        /// <param name="kdPassportId">用户通行证ID</param>
        /// <returns>缓存的token,如果没有或者为null或者过期则返回false</returns>
        public static ResultInfo<VelvaLiaAccessToken> GetAccesstokenInCache(string kdPassportId)
        {
            // Same argument rule as GetAccesstoken, but this method never makes a request.
            if ( string.IsNullOrWhiteSpace(kdPassportId))
            {
                return new ResultInfo<VelvaLiaAccessToken>("parameter cannot be empty", null, false);
            }
            ResultInfo<VelvaLiaAccessToken> result = new ResultInfo<VelvaLiaAccessToken>(string.Empty, null, true);
            VelvaLiaAccessToken accessToken = null;
            if (_AccessToken.TryGetValue(kdPassportId, out accessToken))
            {
                if (accessToken.IsValid)
                {
                    result.Result = accessToken;
                    return result;
                }
            }
            // The result is marked failed both when no entry exists and when the cached token is
            // no longer valid.
            result.Successful = false;
            result.Message = "Can not find token in Cache";
            return result;
        }
        /// <summary>
        /// 保存accesstoken值
        /// </summary>
        /// <param name="accessTokenInfo"></param>
        public static void SetAccesstoken(VelvaLiaAccessToken accessTokenInfo)
        {
            // The key is uid as a string. The lookups use kdPassportId, so a token stored here is
            // found only when that id equals the uid's string. An entry for the same uid is
            // replaced.
            _AccessToken[accessTokenInfo.uid.ToString()] = accessTokenInfo;
        }

        /// <summary>
        /// 清除Accesstoken缓存
        /// </summary>
        /// <param name="kdPassportId"></param>
        public static void ClearAccesstoken(string kdPassportId)
        {
            VelvaLiaAccessToken _;
            // Removing an id that isn't in the cache does nothing.
            _AccessToken.TryRemove(kdPassportId, out _);
        }
    }
}
