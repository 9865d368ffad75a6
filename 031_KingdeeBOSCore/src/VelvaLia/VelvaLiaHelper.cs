using System;
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.VelvaLia
{
    /// <summary>
    /// 云之家授权中转服务
    /// </summary>
    public static class VelvaLiaHelper
    {
        /// <summary>
        /// 换取统一授权码: posts the access token (and refer url, target, action when given) to the
        /// authorization relay of the cloud open API (KDConfiguration MCloudOpenAPI). A service error
        /// or a failed request comes back as a failed result, never thrown.
        /// </summary>
        public static ResultInfo<AuthCodeResult> GetAuthCode(Context ctx, AuthCodeRequest request)
        {
            ResultInfo<AuthCodeResult> result = new ResultInfo<AuthCodeResult>(string.Empty, null, true);
            if (request == null || string.IsNullOrWhiteSpace(request.access_token))
            {
                result.SetFaltures(-1, "access_token cannot be empty");
                return result;
            }
            string url = KDConfiguration.Current.MCloudOpenAPI.TrimEnd('/') + "/oauthApi/user/auth_code";
            Dictionary<string, string> postBodys = new Dictionary<string, string>();
            postBodys["access_token"] = request.access_token;
            if (!string.IsNullOrWhiteSpace(request.refer_url)) postBodys["refer_url"] = request.refer_url;
            if (!string.IsNullOrWhiteSpace(request.target_id)) postBodys["target_id"] = request.target_id;
            if (!string.IsNullOrWhiteSpace(request.action_type)) postBodys["action_type"] = request.action_type;
            try
            {
                AuthCodeResult authCode = HttpRequestHelper.Instance.PostData<AuthCodeResult>(url, postBodys, null);
                if (authCode == null || authCode.errcode != 0)
                {
                    result.SetFaltures(authCode == null ? -1 : authCode.errcode, authCode == null ? "no response" : authCode.description);
                    return result;
                }
                result.Result = authCode;
            }
            catch (Exception ex)
            {
                Logger.Error("VelvaLiaHelper.GetAuthCode", ex.Message, ex);
                result.SetFaltures(-1, ex.Message);
            }
            return result;
        }
    }
}
