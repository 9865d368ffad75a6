/*
 * Sends a text message through the cloud platform for the logged-in session. SendMsg builds a
 * CloudSMSInfo with one phone and receiver user and hands it to SMSServiceHelper with the
 * session's AppContext. Both the outcome and any exception are logged at Info level. On success
 * the helper's own ResultInfo is returned; on an exception the caller gets the preset unsuccessful
 * result, with ErrorCode -1 and the exception message.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.Msg;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.WebApi.ForgaldeRo;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.WebApi.ServicesStub
{
    public class SMSService : KDBaseService
    {
        public SMSService(KDServiceContext context) : base(context) { }
        /// <summary>
        /// 云平台短信发送
        /// </summary>
        /// <param name="mobile"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public ResultInfo<CloudApiInfo> SendMsg(string mobile, string msg,string userid)
        {
            Logger.Info("CP-UserId-Send", userid);

            // Preset as unsuccessful; it is replaced completely when SendMessage returns.
            var result = new ResultInfo<CloudApiInfo>(string.Empty, null, false);
            // userid is converted to a long outside the try block, so a non-numeric userid throws
            // to the caller instead of producing ErrorCode -1.
            CloudSMSInfo sms = new CloudSMSInfo
            {
                SMSMessage = msg,
                PhoneInfos = new List<PhoneInfo> { new PhoneInfo { Phone = mobile, ReceiverUser = Convert.ToInt64(userid) } }
            };

            result.ErrorCode = 0;
            try
            {
                result = SMSServiceHelper.SendMessage(this.KDContext.Session.AppContext, sms);

                Logger.Info("CP-SendMsg-result", $":{result}");
            }
            catch (Exception ex)
            {
                // If SendMessage threw, result is still the preset object, so the -1 code and
                // message are written onto it.
                Logger.Info("CP-SendMsg", ex.Message);
                result.ErrorCode = -1;
                result.Message = ex.Message;
                result.Successful = false;
            }

            return result;
        }
    }
}
