/*
 * Requests a verification code for a phone number from the cloud. It builds the URL with
 * CloudErpVcodeHelper, makes an HTTP GET and reads the JSON reply. Failures are returned in a
 * ResultInfo rather than thrown.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.KDProduct;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Text;
using Kingdee.BOS.Core.Util;

namespace Kingdee.BOS.Core.Objects.KDProduct
{
    /// <summary>
    /// 验证码发送
    /// </summary>
    public class AccountVcode
    {
        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="prod_inst_code"></param>
        /// <param name="phone"></param>
        /// <returns></returns>
        public static ResultInfo GetVCode(string uid, string prod_inst_code, string phone)
        {
            // The result starts as successful, and only a nonzero errcode or an exception changes
            // it.
            ResultInfo result = new ResultInfo(string.Empty, true);
            try
            {
                // 获取请求地址
                string url = CloudErpVcodeHelper.GetVcodeRequestUrl(uid, prod_inst_code, phone, "2");
                string str = RequestUtility.HttpGet(url, System.Text.Encoding.UTF8);
                // If the deserializer gives null, the errcode read below throws, and the catch
                // turns that into a -1 failure.
                VCodeResult r = KDObjectConverter.DeserializeObject<VCodeResult>(str);
                if (r.errcode != 0)
                {
                    string message = string.Format("clouderp/account/vcode result:{0}", str);
                    Logger.Info("BOS.GetVCode.Error", message);
                    // The whole raw reply is logged, but the caller only gets the cloud's errcode
                    // and description.
                    result.SetFaltures(r.errcode, r.description);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including network errors and bad JSON, becomes code -1 carrying
                // the exception message.
                result.SetFaltures(-1, ex.Message);
                Logger.Error("BOS.GetVCode", ex.Message, ex);
            }
            return result;
        }
    }
}
