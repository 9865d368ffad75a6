/*
 * Resets a passport account password through the cloud open API. ResetPassword builds a form body
 * from the request, sends it by HTTP PUT with the PassportConst client credentials in the query
 * and reads the JSON reply. A nonzero errcode or any exception becomes a failure in the returned
 * ResultInfo, and nothing is thrown to the caller.
 */
using System;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.KDProduct;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Objects.Passport
{

    /// <summary>
    /// 通行证账户相关操作
    /// </summary>
    public static class PassportAccount
    {
        /// <summary>
        /// 重置通行证密码
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static ResultInfo ResetPassword(ResetPwdRequestInfo param)
        {
            ResultInfo result = new ResultInfo(string.Empty, true);
            try
            {
                string clientId = Core.Const.PassportConst.ClientId;
                string clientSecret = Core.Const.PassportConst.ClientSecret;
                string requestUrl = string.Format($"/passport/account/phone?client_id={clientId}&client_secret={clientSecret}");
                string url = KDConfiguration.Current.MCloudOpenAPI + requestUrl;
                //请求体
                System.Collections.Generic.Dictionary<string, string> pars = new System.Collections.Generic.Dictionary<string, string>();
                if (param.Phone.Contains("@"))
                {
                    //邮箱
                    pars.Add("phone", string.Empty);
                    pars.Add("email", param.Phone);
                }
                else {
                    pars.Add("phone", param.Phone);
                    pars.Add("email", string.Empty);
                }
                // ccode, vcode and password are copied from the request unchanged.
                pars.Add("ccode", param.ccode);
                pars.Add("vcode", param.vcode);
                pars.Add("password", param.password);
                // The form body is sent as application/x-www-form-urlencoded with 30000 passed as
                // the request limit.
                string str = RequestUtility.HttpPut(url, pars, "application/x-www-form-urlencoded", 30000);
                ResetPwdResponseInfo r = KDObjectConverter.DeserializeObject<ResetPwdResponseInfo>(str);
                if (r.errcode != 0)
                {
                    string message = string.Format("passport/account/phone result:{0}", str);
                    Logger.Info("BOS.GetUserLicence.Error", message);
                    // The failure uses description_cn from the reply, where the other helpers use
                    // description.
                    result.SetFaltures(r.errcode, r.description_cn);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a null Phone or bad JSON, becomes code -1 with the
                // exception message.
                result.SetFaltures(-1, ex.Message);
                Logger.Error("BOS.GetUserLicence", ex.Message, ex);
            }
            return result;
        }
    }
}
