using System.Web;
using Kingdee.BOS.Core.Const;

namespace Kingdee.BOS.Core.Objects.Passport
{
    /// <summary>
    /// Request urls of the cloud passport service, built on the MCloudOpenAPI setting and the
    /// passport client credentials (PassportConst), like the other cloud-erp urls.
    /// </summary>
    public static class PassportCoreHelper
    {
        /// <summary>
        /// Url that asks the cloud for the access token of a passport user in a product instance.
        /// </summary>
        public static string GetClouderpAccesstokenUrl(string prod_inst_code, string kdPassportId)
        {
            string path = string.Format("clouderp/accesstoken?client_id={0}&client_secret={1}&prod_inst_code={2}&uid={3}",
                HttpUtility.UrlEncode(PassportConst.ClientId), HttpUtility.UrlEncode(PassportConst.ClientSecret),
                HttpUtility.UrlEncode(prod_inst_code), HttpUtility.UrlEncode(kdPassportId));
            // MCloudOpenAPI ends with a slash; the relative path is appended to it.
            return KDConfiguration.Current.MCloudOpenAPI + path;
        }
    }
}
