using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.BusinessEntity.CloudPlatform.SMS;
using Kingdee.BOS.BusinessEntity.Mobile;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 短信发送
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface ISMSService
    {
        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="phone"></param>
        /// <param name="SMSMessage"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        [System.Obsolete("该接口废弃，请使用 ResultInfo<CloudApiInfo> SendMessage(Context ctx,CloudSMSInfo smsInfo);方法")]
        bool SendSMS(Context ctx, List<string> phone, string SMSMessage);

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="message">短信信息</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        [System.Obsolete("该接口废弃，请使用 ResultInfo<CloudApiInfo> SendMessage(Context ctx,CloudSMSInfo smsInfo);方法")]
        bool SendSMS(Context ctx, SMSMessageInfo message);

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="SMSConfigInfo">短信配置信息</param>
        /// <param name="phone">手机号码</param>
        /// <param name="SMSMessage">短信消息</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        [System.Obsolete("该接口废弃，请使用 ResultInfo<CloudApiInfo> SendMessage(Context ctx,CloudSMSInfo smsInfo);方法")]
        bool SendSMS(Context ctx, DynamicObject SMSConfigInfo, List<string> phone, string SMSMessage);

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="SMSConfigInfo">短信配置信息</param>
        /// <param name="message">短信消息</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        [System.Obsolete("该接口废弃，请使用 ResultInfo<CloudApiInfo> SendMessage(Context ctx,CloudSMSInfo smsInfo);方法")]
        bool SendSMS(Context ctx, DynamicObject SMSConfigInfo, SMSMessageInfo message);

        /// <summary>
        /// 以手机号码分组发送批量短信
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="MsgToPhoneGroup"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        [System.Obsolete("该接口废弃，请使用 ResultInfo<CloudApiInfo> SendMessage(Context ctx,CloudSMSInfo smsInfo);方法")]
        bool SendSMSByGroup(Context ctx, Dictionary<string, List<string>> MsgToPhoneGroup);

        /// <summary>
        /// 以手机号码分组发送批量短信
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="MsgToPhoneGroup"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        [System.Obsolete("该接口废弃，请使用 ResultInfo<CloudApiInfo> SendMessage(Context ctx,CloudSMSInfo smsInfo);方法")]
        bool SendSMSByGroup(Context ctx, Dictionary<string, SMSMessageInfo> MsgToPhoneGroup);

        /// <summary>
        /// 检查短信配置
        /// </summary>
        /// <param name="serverUrl">消息服务器</param>
        /// <param name="userName">用户账号</param>
        /// <param name="passWord">用户密码</param>
        /// <returns>检查结果</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        SMSCheckResultInfo CheckSMSServer(string serverUrl, string userName, string passWord);

        /// <summary>
        /// 修改短信配置
        /// </summary>
        /// <param name="serverUrl">消息服务器</param>
        /// <param name="userName">用户账号</param>
        /// <param name="oldPassWord">旧密码</param>
        /// <param name="newPassWord">新密码</param>
        /// <returns>修改信息返回对象</returns>
        SMSModifyPWReturnInfo ModifySMSPW(string serverUrl, string userName, string oldPassWord, string newPassWord);

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="ctx">执行环境</param>
        /// <param name="msgSendInfo">消息发送描述对象</param>
        /// <param name="outboxToo">是否移至已发送消息</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool SendMessage(Context ctx, IMessageSendWithBillInfo<IMsgUser> msgSendInfo, bool outboxToo = false);

        /// <summary>
        /// 使用消息发送模板发送消息
        /// </summary>
        /// <param name="ctx">执行环境</param>
        /// <param name="msgSendInfo">消息发送描述对象</param>
        /// <param name="outboxToo">是否移至已发送消息</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool SendMessage(Context ctx, IMessageSendInfo<IMsgUser> msgSendInfo, bool outboxToo = false);

      
        /// <summary>
        /// The replacement for every obsolete SendSMS and SendSMSByGroup overload; new callers
        /// should use this one, which returns a result object instead of a bare bool.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ResultInfo<CloudApiInfo> SendMessage(Context ctx, CloudSMSInfo smsInfo);

        /// <summary>
        /// 检查短信服务器
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ResultInfo<CloudApiInfo> CheckKingdeeSMSServer(Context ctx);
        #region 标准短信接口解决方案

        /// <summary>
        ///  查询短信接口
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObject GetSMSInterfaceConfig(Context ctx);

        /// <summary>
        /// 获取短信总条数
        /// (默认限制条数：100)
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetSMSCount(Context ctx);

        /// <summary>
        /// 增加短信条数
        /// </summary>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool SetSMSCount(Context ctx, int smsaddcount);

        /// <summary>
        /// 获取所有消息接收对象成员（用于群发）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="member"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<PhoneInfo> GetUserMemberReceiverCollection(Context ctx, List<PhoneInfo> member);


        /// <summary>
        /// 创建短信签名
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<CloudSMSSignAndModInfo> CreateSMSSign(Context ctx, CloudSMSCreateRequest smsInfo);

        /// <summary>
        /// 创建短信签名
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<SignInfo> CreateSMSSignature(Context ctx, CloudSMSSignRequest smsInfo);

        /// <summary>
        /// 更新短信签名信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ResultInfo<string> UpdateSMSSignature(Context ctx, CloudSMSSignRequest smsInfo);

        /// <summary>
        /// 删除短信签名信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<string> DeleteSMSSign(Context ctx, CloudSMSRequest smsInfo, string signID);

        /// <summary>
        /// 获取短信签名信息列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<List<CloudSMSSignInfo>> GetSMSSignatureList(Context ctx, CloudSMSRequest smsInfo);

        /// <summary>
        /// 获取单条短信签名信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<CloudSMSSignInfo> GetSMSSignature(Context ctx, CloudSMSSigleSignRequest smsInfo);

        /// <summary>
        /// 获取短信所有的审批状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<List<CloudSMSSignApproveInfo>> GetSMSSignApproveList(Context ctx, CloudSMSRequest smsInfo);

        /// <summary>
        /// 创建短信模板
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ResultInfo<int> CreateSMSModel(Context ctx, CloudSMSModelRequest smsInfo);

        /// <summary>
        /// 更新短信模板
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<string> UpdateSMSModel(Context ctx, CloudSMSModelRequest smsInfo);

        /// <summary>
        /// 删除短信模板
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<string> DeleteSMSModel(Context ctx, CloudSMSRequest smsInfo, string modelID);

        /// <summary>
        /// 获取单个短信模板
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ResultInfo<CloudSMSModelInfo> GetSMSModel(Context ctx, CloudSMSSigleModelRequest smsInfo);

        /// <summary>
        /// 获取短信模板信息列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<List<CloudSMSModelInfo>> GetSMSModelList(Context ctx, CloudSMSRequest smsInfo);

        /// <summary>
        /// 获取短信模板审批状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ResultInfo<List<CloudSMSModelApproveInfo>> GetSMSModelApproveList(Context ctx, CloudSMSRequest smsInfo);

        /// <summary>
        /// 删除短信异常日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fids"></param>
        void DeleteSmsExceptionLog(Context ctx,IEnumerable<int>fids);
        /// <summary>
        /// Has no OperationContract, so it is not callable through the WCF channel even though it
        /// sits inside the contract interface.
        /// </summary>
        bool IsStartSms(Context ctx);
        #endregion
    }
}
