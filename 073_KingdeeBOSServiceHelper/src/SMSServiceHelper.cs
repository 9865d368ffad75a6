/*
 * Static wrappers that route short-message and message-center operations to an ISMSService
 * obtained from ServiceFactory for the caller's Context. Apart from DoSMSValidate, every method
 * opens a new service, makes one forwarded call and closes the service in a finally block, so no
 * service instance or other state is shared between calls. The operations cover direct and grouped
 * sending, server checks, password change, send counts, cloud signature and template management,
 * exception-log cleanup and the enabled flag. DoSMSValidate combines GetSMSInterfaceConfig with
 * the third-party message check and then opens a verification form.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.BusinessEntity.CloudPlatform.SMS;
using Kingdee.BOS.BusinessEntity.Mobile;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// Holds no fields, so its methods can be called in any order and from any caller holding a
    /// Context; each wrapper's result is whatever the service returns, passed back unchanged.
    /// </summary>
    public class SMSServiceHelper
    {
        /// <summary>
        /// 发送短信(以平台账号直接发送，只需传入接收短信手机号码和短信内容)
        /// </summary>
        /// <param name="ctx">用户信息</param>
        /// <param name="phone">手机号码集合List</param>
        /// <param name="SMSMessage">短信内容</param>
        /// <returns></returns>
        public static bool SendSMS(Context ctx, List<string> phone, string SMSMessage)
        {
            // The service is requested per call rather than cached, so a failure to obtain it
            // surfaces here, before the try block; in that case the finally below never runs and
            // there is nothing to close.
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);

            try
            {
                // The phone list and text go to the service unchanged; an empty list or empty
                // message is not filtered here, so how those cases behave is decided by the
                // service.
                return service.SendSMS(ctx, phone, SMSMessage);
            }
            catch (Exception ex)
            {
                // The exception is passed on to the caller; the finally block still runs first, so
                // the service is closed on both the success and the failure path.
                throw ex;
            }
            finally
            {
                // Closing in finally releases the service even when SendSMS throws; without it a
                // failing send would leave the instance open.
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Overload for callers that package recipients and content in an SMSMessageInfo; C# picks
        /// it by the argument type, and it goes to the service's matching SendSMS overload.
        /// </summary>
        public static bool SendSMS(Context ctx, SMSMessageInfo smsMessageInfo)
        {
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);

            try
            {
                return service.SendSMS(ctx, smsMessageInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Takes a dictionary whose values are phone lists and forwards it to the service's
        /// SendSMSByGroup under this spelling of the name; a caller searching for the service name
        /// will not find this wrapper by it. An empty dictionary is passed on as is.
        /// </summary>
        public static bool SednSMSByGroup(Context ctx, Dictionary<string, List<string>> MsgToPhoneGroup)
        {
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);

            try
            {
                return service.SendSMSByGroup(ctx, MsgToPhoneGroup);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 检查服务器连通
        /// </summary>
        /// <param name="ctx">用户</param>
        /// <param name="serverUrl">服务器网址</param>
        /// <param name="userName">登录帐号</param>
        /// <param name="passWord">登录密码</param>
        /// <returns></returns>
        public static SMSCheckResultInfo CheckSMSServer(Context ctx, string serverUrl, string userName, string passWord)
        {
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);

            try
            {
                // Only the URL and credentials reach the service; ctx is used just to obtain it,
                // so this check works on the supplied values rather than on any stored
                // configuration.
                return service.CheckSMSServer(serverUrl, userName, passWord);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 检查云短信服务器连通
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ResultInfo<CloudApiInfo> CheckKingdeeSMSServer(Context ctx)
        {
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);

            try
            {
                // Unlike CheckSMSServer, no address or credentials are passed; the service
                // receives only ctx, so the cloud check uses whatever the context and service
                // hold.
                return service.CheckKingdeeSMSServer(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 修改短信接口元数据密码
        /// </summary>
        /// <param name="ctx">用户</param>
        /// <param name="serverUrl">服务器网址</param>
        /// <param name="userName">登录帐号</param>
        /// <param name="oldPassWord">登录旧密码</param>
        /// <param name="newPassWord">登录新密码</param>
        /// <returns></returns>
        public static SMSModifyPWReturnInfo ModifySMSPW(Context ctx, string serverUrl, string userName, string oldPassWord, string newPassWord)
        {
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);

            try
            {
                // As with CheckSMSServer, ctx is not forwarded; the old and new passwords travel
                // to the service as plain strings and the outcome comes back in
                // SMSModifyPWReturnInfo.
                return service.ModifySMSPW(serverUrl, userName, oldPassWord, newPassWord);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 业务短信验证（先验证短信接口是否可用，再准备短信验证数据，弹出业务短信验证界面）
        /// <param name="ctx">用户</param>
        /// <param name="curView">当前视图</param>
        /// <param name="bussinessName">短信接口内部交易名称</param>
        /// <param name="errMessage">错误提示信息，无论短信服务是否可用，都需要提示</param>
        /// <param name="callback">实际操作的回调方法</param>
        /// </summary>
        /// <returns></returns>
        public static bool DoSMSValidate(Context ctx, IDynamicFormView curView, string bussinessName, ref string errMessage, Action<FormResult> callback)
        {
            //判断短信服务是否配置可用
            DynamicObject dyInterfaceConfig = GetSMSInterfaceConfig(ctx);
            //判断第三方消息是否启用
            var isThirdMsg = ThirdMsgServiceHelper.IsStartThirdMsg(ctx);
            //如果短信服务和第三方消息均没启用则提示
            if ((dyInterfaceConfig == null || !(bool)dyInterfaceConfig["HasStarted"]) && !isThirdMsg)
            {
                // Reached only when both channels are off: the config is null or its HasStarted
                // value is false, and IsStartThirdMsg returned false. The null test runs first and
                // short-circuits, so the cast of HasStarted happens only on a non-null config and
                // requires that field to hold a boolean. Example: config present with HasStarted
                // false but third-party messaging on gives a false condition, so the form opens.
                errMessage = ResManager.LoadKDString("请并启第三方消息配置", "002037000008266", SubSystemType.BOS);
                // False tells the caller not to proceed; the form is not shown and callback is
                // never invoked.
                return false;
            }

            // From here on either the SMS interface or third-party messaging is enabled. On this
            // path errMessage is not assigned by this method, so the caller keeps whatever value
            // it passed in.
            DynamicFormShowParameter para = new DynamicFormShowParameter();
            // The form id and the custom parameter key below are the contract with the
            // verification form; it reads the business name under the key SMSPrompting, so
            // renaming either side breaks the prompt.
            para.FormId = "BAS_SMSPIN";
            para.CustomParams.Add("SMSPrompting", bussinessName);
            // What the user does in the form reaches the caller only through callback as a
            // FormResult.
            curView.ShowForm(para, callback);//打开动态表单
            // True reports that the availability check passed and the form was asked for, not that
            // verification succeeded.
            return true;
        }

        /// <summary> 发送消息接口
        /// <para/>【消息中心接口-将消息保存到消息中心】
        /// 如：发送邮件、标签打印完成通知消息等
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgSendInfo">消息接口参数</param>
        /// <returns></returns>
        public static bool SendMessage(Context ctx, IMessageSendWithBillInfo<IMsgUser> msgSendInfo, bool outboxToo = false)
        { 
            // Three SendMessage overloads exist; this one takes message info tied to a bill and,
            // like the next one, forwards outboxToo, which defaults to false when omitted.
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.SendMessage(ctx, msgSendInfo, outboxToo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary> 发送消息接口
        /// <para/>【消息中心接口-将消息保存到消息中心】
        /// 如：发送邮件、标签打印完成通知消息等
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgSendInfo">消息接口参数</param>
        /// <returns></returns>
        public static bool SendMessage(Context ctx, IMessageSendInfo<IMsgUser> msgSendInfo, bool outboxToo = false)
        {
            // Same as the bill-based overload but for plain IMessageSendInfo; the compiler chooses
            // between them by the static type of msgSendInfo.
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.SendMessage(ctx, msgSendInfo, outboxToo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 发送短信新服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<CloudApiInfo> SendMessage(Context ctx, CloudSMSInfo smsInfo)
        {
            // Cloud overload: it has no outboxToo flag and returns a ResultInfo<CloudApiInfo>
            // instead of a bool.
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.SendMessage(ctx, smsInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取短信接口元数据
        /// 提供给WEB调用
        /// <param name="ctx">用户</param>
        /// </summary>
        public static DynamicObject GetSMSInterfaceConfig(Context ctx)
        {
            // DoSMSValidate relies on the returned object: a null result is treated as no SMS
            // interface configured, and a non-null one must carry a HasStarted boolean.
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);

            try
            {
                return service.GetSMSInterfaceConfig(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// Returns the count reported by the service as an int; nothing here caches or adjusts it.
        /// </summary>
        public static int GetSMSCount(Context ctx)
        {
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);

            try
            {
                return service.GetSMSCount(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// smsaddcount is forwarded unchanged; whether it is added to or replaces the stored count
        /// is decided by the service, and the bool result reports its outcome.
        /// </summary>
        public static bool SetSMSCount(Context ctx, int smsaddcount)
        {
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);

            try
            {
                return service.SetSMSCount(ctx, smsaddcount);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>获取短信用户的会员对应的手机
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="member"></param>
        /// <returns></returns>
        public static List<PhoneInfo> GetUserMemberReceiverCollection(Context ctx, List<PhoneInfo> member)
        {
            // Takes the caller's PhoneInfo list and returns the list the service builds from it;
            // whether the input list is changed depends on the service.
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.GetUserMemberReceiverCollection(ctx, member);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 创建短信签名
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<CloudSMSSignAndModInfo> CreateSMSSign(Context ctx, CloudSMSCreateRequest smsInfo)
        {
            // One of two signature-creation wrappers: this one takes a CloudSMSCreateRequest and
            // returns a combined signature-and-template info, while CreateSMSSignature takes a
            // CloudSMSSignRequest and returns SignInfo.
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.CreateSMSSign(ctx, smsInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 云短信签名申请(后面方便统一调整新服务名称用新服务名称)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<SignInfo> CreateSMSSignature(Context ctx, CloudSMSSignRequest smsInfo)
        {
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.CreateSMSSignature(ctx, smsInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 修改签名
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<string> UpdateSMSSignature(Context ctx, CloudSMSSignRequest smsInfo)
        {
            // Uses the same request type as CreateSMSSignature but returns only a string result.
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.UpdateSMSSignature(ctx, smsInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 删除短信签名
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<string> DeleteSMSSign(Context ctx, CloudSMSRequest smsInfo, string signID)
        {
            // The signature to delete is named by signID, passed separately from the common
            // request object.
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.DeleteSMSSign(ctx, smsInfo, signID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取签名列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<List<CloudSMSSignInfo>> GetSMSSignatureList(Context ctx, CloudSMSRequest smsInfo)
        {
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.GetSMSSignatureList(ctx, smsInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取单个签名
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<CloudSMSSignInfo> GetSMSSignature(Context ctx, CloudSMSSigleSignRequest smsInfo)
        {
            // Fetches one signature through a single-signature request, in contrast to
            // GetSMSSignatureList, which takes the common request.
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.GetSMSSignature(ctx, smsInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 查询审批记录 (对应查询签名状态)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<List<CloudSMSSignApproveInfo>> GetSMSSignApproveList(Context ctx, CloudSMSRequest smsInfo)
        {
            // Returns the approval records that carry each signature's review state.
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.GetSMSSignApproveList(ctx, smsInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 短信模板申请
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<int> CreateSMSModel(Context ctx, CloudSMSModelRequest smsInfo)
        {
            // Template creation returns its result as a ResultInfo<int>, while update and delete
            // return string results.
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.CreateSMSModel(ctx, smsInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 修改模板
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<string> UpdateSMSModel(Context ctx, CloudSMSModelRequest smsInfo)
        {
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.UpdateSMSModel(ctx, smsInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 删除模板
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<string> DeleteSMSModel(Context ctx, CloudSMSRequest smsInfo, string modelID)
        {
            // As with DeleteSMSSign, the target is named by modelID outside the request object.
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.DeleteSMSModel(ctx, smsInfo, modelID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取模板信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<CloudSMSModelInfo> GetSMSModel(Context ctx, CloudSMSSigleModelRequest smsInfo)
        {
            // Single-template lookup through its own request type; GetSMSModelList returns the
            // whole list.
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.GetSMSModel(ctx, smsInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取模板信列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<List<CloudSMSModelInfo>> GetSMSModelList(Context ctx, CloudSMSRequest smsInfo)
        {
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.GetSMSModelList(ctx, smsInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 查询短信模板状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="smsInfo"></param>
        /// <returns></returns>
        public static ResultInfo<List<CloudSMSModelApproveInfo>> GetSMSModelApproveList(Context ctx, CloudSMSRequest smsInfo)
        {
            // Returns template approval records, the template counterpart of
            // GetSMSSignApproveList.
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.GetSMSModelApproveList(ctx, smsInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>删除短信异常日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fids"></param>
        public static void DeleteSmsExceptionLog(Context ctx, IEnumerable<int> fids)
        {
            // No catch here: an exception from the service goes straight to the caller after the
            // finally closes the service. The ids are handed over as an IEnumerable, so when and
            // how often they are enumerated is up to the service.
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                service.DeleteSmsExceptionLog(ctx, fids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>当前系统是否启用短信服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool IsStartSms(Context ctx)
        {
            // Asks the service for the enabled flag. DoSMSValidate does not call this; it reads
            // HasStarted from the interface config instead, and also accepts third-party
            // messaging.
            ISMSService service = ServiceFactory.GetService<ISMSService>(ctx);
            try
            {
                return service.IsStartSms(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
