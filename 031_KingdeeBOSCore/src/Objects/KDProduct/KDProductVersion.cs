/*
 * Gets the version information for a product instance from the cloud open API. It signs the query
 * with the PassportConst client credentials, makes one HTTP GET and returns the reply's data when
 * errcode is 0. When the call fails, a ResultInfo holding the error code comes back and Result
 * stays null.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.KDProduct;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.Log;
using System;

namespace Kingdee.BOS.Core.Objects.KDProduct
{
    public class KDProductVersion
    {
        public static ResultInfo<KDProductVersionInfo> GetVersion(string prod_inst_code)
        {
            // Result starts as null and successful. It is filled only on the errcode == 0 branch.
            ResultInfo<KDProductVersionInfo> result = new ResultInfo<KDProductVersionInfo>(string.Empty, null, true);
            try
            {
                string clientId = Core.Const.PassportConst.ClientId;
                string clientSecret = Core.Const.PassportConst.ClientSecret;
                string requestUrl = string.Format($"/kdproduct/sync/version?client_id={clientId}&client_secret={clientSecret}&prod_inst_code={prod_inst_code}");

                // The request path begins with a slash and is joined straight onto MCloudOpenAPI.
                string url = KDConfiguration.Current.MCloudOpenAPI + requestUrl;
                // The 3000 is passed to RequestUtility.HttpGet as its limit for this call.
                string str = RequestUtility.HttpGet(url, 3000);
                KDProductVersionResponse r = KDObjectConverter.DeserializeObject<KDProductVersionResponse>(str);
                if (r.errcode != 0)
                {
                    string message = string.Format("kdproduct/sync/version result:{0}", str);
                    Logger.Info("BOS.GetUserLicence.Error", r.description);
                    // The error path logs under the GetUserLicence tag and returns the cloud's
                    // description as the failure message.
                    result.SetFaltures(r.errcode, r.description);
                }
                else
                {
                    result.Result = r.data;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the request or the JSON parsing become code -1 with the
                // exception message.
                result.SetFaltures(-1, ex.Message);
                Logger.Error("BOS.GetUserLicence", ex.Message, ex);
            }
            return result;
        }
    }
}
