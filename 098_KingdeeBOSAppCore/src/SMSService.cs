// STAND-IN: the SMS service 063's ServiceFactory names for ISMSService ("Kingdee.BOS.App.Core.SMSService"). It is the
// door to the SMS gateway (the cloud SMS platform and the configured SMS interfaces), which is not had here: every send
// answers that nothing was sent, no SMS interface is configured or started and no message is counted. The gateway's
// administration (signatures, templates, server checks) says it is not in this build.
using System;
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.BusinessEntity.CloudPlatform.SMS;
using Kingdee.BOS.BusinessEntity.Mobile;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.App.Core
{
    public class SMSService : ISMSService
    {
        internal const string NotSent = "No SMS gateway here: nothing was sent.";

        /// <summary>A failed result saying that nothing was sent (the SMS gateway is not had).</summary>
        public ResultInfo<CloudApiInfo> SendMessage(Context ctx, CloudSMSInfo smsInfo)
        {
            return new ResultInfo<CloudApiInfo>(NotSent, null, false);
        }

        public bool SendMessage(Context ctx, IMessageSendWithBillInfo<IMsgUser> msgSendInfo, bool outboxToo = false) { return false; }

        public bool SendMessage(Context ctx, IMessageSendInfo<IMsgUser> msgSendInfo, bool outboxToo = false) { return false; }

        public bool SendSMS(Context ctx, List<string> phone, string SMSMessage) { return false; }

        public bool SendSMS(Context ctx, SMSMessageInfo message) { return false; }

        public bool SendSMS(Context ctx, DynamicObject SMSConfigInfo, List<string> phone, string SMSMessage) { return false; }

        public bool SendSMS(Context ctx, DynamicObject SMSConfigInfo, SMSMessageInfo message) { return false; }

        public bool SendSMSByGroup(Context ctx, Dictionary<string, List<string>> MsgToPhoneGroup) { return false; }

        public bool SendSMSByGroup(Context ctx, Dictionary<string, SMSMessageInfo> MsgToPhoneGroup) { return false; }

        /// <summary>No SMS interface is configured (callers read null as "not configured").</summary>
        public DynamicObject GetSMSInterfaceConfig(Context ctx) { return null; }

        public bool IsStartSms(Context ctx) { return false; }

        public int GetSMSCount(Context ctx) { return 0; }

        public ResultInfo<CloudApiInfo> CheckKingdeeSMSServer(Context ctx) { return new ResultInfo<CloudApiInfo>(NotSent, null, false); }

        // The gateway's administration has no caller on the paths that run here; it says so when called.
        public SMSCheckResultInfo CheckSMSServer(string serverUrl, string userName, string passWord) { throw NotInBuild("CheckSMSServer"); }
        public SMSModifyPWReturnInfo ModifySMSPW(string serverUrl, string userName, string oldPassWord, string newPassWord) { throw NotInBuild("ModifySMSPW"); }
        public bool SetSMSCount(Context ctx, int smsaddcount) { throw NotInBuild("SetSMSCount"); }
        public List<PhoneInfo> GetUserMemberReceiverCollection(Context ctx, List<PhoneInfo> member) { throw NotInBuild("GetUserMemberReceiverCollection"); }
        public ResultInfo<CloudSMSSignAndModInfo> CreateSMSSign(Context ctx, CloudSMSCreateRequest smsInfo) { throw NotInBuild("CreateSMSSign"); }
        public ResultInfo<SignInfo> CreateSMSSignature(Context ctx, CloudSMSSignRequest smsInfo) { throw NotInBuild("CreateSMSSignature"); }
        public ResultInfo<string> UpdateSMSSignature(Context ctx, CloudSMSSignRequest smsInfo) { throw NotInBuild("UpdateSMSSignature"); }
        public ResultInfo<string> DeleteSMSSign(Context ctx, CloudSMSRequest smsInfo, string signID) { throw NotInBuild("DeleteSMSSign"); }
        public ResultInfo<List<CloudSMSSignInfo>> GetSMSSignatureList(Context ctx, CloudSMSRequest smsInfo) { throw NotInBuild("GetSMSSignatureList"); }
        public ResultInfo<CloudSMSSignInfo> GetSMSSignature(Context ctx, CloudSMSSigleSignRequest smsInfo) { throw NotInBuild("GetSMSSignature"); }
        public ResultInfo<List<CloudSMSSignApproveInfo>> GetSMSSignApproveList(Context ctx, CloudSMSRequest smsInfo) { throw NotInBuild("GetSMSSignApproveList"); }
        public ResultInfo<int> CreateSMSModel(Context ctx, CloudSMSModelRequest smsInfo) { throw NotInBuild("CreateSMSModel"); }
        public ResultInfo<string> UpdateSMSModel(Context ctx, CloudSMSModelRequest smsInfo) { throw NotInBuild("UpdateSMSModel"); }
        public ResultInfo<string> DeleteSMSModel(Context ctx, CloudSMSRequest smsInfo, string modelID) { throw NotInBuild("DeleteSMSModel"); }
        public ResultInfo<CloudSMSModelInfo> GetSMSModel(Context ctx, CloudSMSSigleModelRequest smsInfo) { throw NotInBuild("GetSMSModel"); }
        public ResultInfo<List<CloudSMSModelInfo>> GetSMSModelList(Context ctx, CloudSMSRequest smsInfo) { throw NotInBuild("GetSMSModelList"); }
        public ResultInfo<List<CloudSMSModelApproveInfo>> GetSMSModelApproveList(Context ctx, CloudSMSRequest smsInfo) { throw NotInBuild("GetSMSModelApproveList"); }
        public void DeleteSmsExceptionLog(Context ctx, IEnumerable<int> fids) { throw NotInBuild("DeleteSmsExceptionLog"); }

        private static NotSupportedException NotInBuild(string member)
        {
            return new NotSupportedException("SMSService." + member + " is not in this build: the SMS gateway is not had here.");
        }
    }
}
