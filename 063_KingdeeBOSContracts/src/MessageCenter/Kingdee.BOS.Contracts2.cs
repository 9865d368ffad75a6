/*
 * Declares the service contracts callers use for in-app messages, message rule sets, outside
 * messaging channels, OAuth2 token records, operation logs, permissions, real-time warnings,
 * regular rules and report data; none of these types carries an implementation. Every method takes
 * the caller's Context first, except the two entity-key lookups on IPermissionDataRuleService and
 * MappingRepeatSendMsgReceivers, which work from a BusinessInfo or a LogInfo alone. Where a method
 * carries WCF's OperationContract, it also declares FaultContract(ServiceFault), so the service
 * can return failures to a WCF client as that typed fault. Some reads take an isCache or
 * isEnabledCache flag and sit beside a matching Clear...Cache call in the same contract.
 */
using Kingdee.BOS.Rpc;
namespace Kingdee.BOS.Contracts.MessageCenter
{
  using System.Collections.Generic;
  using Kingdee.BOS.BusinessEntity;
  using Kingdee.BOS.BusinessEntity.MessageCenter;
  using Kingdee.BOS.Core.MessageCenter;
  using Kingdee.BOS.Core.Msg;

  /// <summary>
  /// Message operations keyed by numeric message ids. Single-id and array forms sit side by side,
  /// as with SetMessageItemReaded and SetMessageItemsReaded. Each array form returns one ResultInfo
  /// for the whole batch, so a caller cannot tell from the return type which id in the batch
  /// failed.
  /// </summary>
  public interface IMessageService
  {
    SendMessageResult SendMessage(Context ctx, SendMessageInfo sendMessageInfo);

    /// <summary>
    /// Takes the same SendMessageInfo as SendMessage, but returns only a ResultInfo. The
    /// asynchronous caller therefore never receives the SendMessageResult that the synchronous call
    /// produces.
    /// </summary>
    ResultInfo AsyncSendMessage(Context ctx, SendMessageInfo sendMessageInfo);

    /// <summary>
    /// Takes the same userId and MessageQueryInfo as GetUserMessagItemsCount. Passing one query
    /// object to both gives the items and their count under the same filter.
    /// </summary>
    List<MessageItem> GetUserMessageItems(Context ctx, long userId, MessageQueryInfo messageQueryInfo);

    int GetUserMessagItemsCount(Context ctx, long userId, MessageQueryInfo messageQueryInfo);

    /// <summary>
    /// This and the next two lookups all take the same msgIds array and differ only in the shape
    /// they return: MessageItem, MessageItemInfo or MessageItemEntityInfo.
    /// </summary>
    List<MessageItem> GetMessageItems(Context ctx, long[] msgIds);

    List<MessageItemInfo> GetMessagItemInfos(Context ctx, long[] msgIds);

    List<MessageItemEntityInfo> GetMessageItemEntityInfos(Context ctx, long[] msgIds);

    ResultInfo SetMessageItemReaded(Context ctx, long msgId);

    ResultInfo SetMessageItemsReaded(Context ctx, long[] msgIds);

    ResultInfo DeleteMessageItems(Context ctx, long[] msgIds);

    /// <summary>
    /// Has exactly the same signature as DeleteMessageItems, so only the method name decides which
    /// set of stored messages the ids are matched against.
    /// </summary>
    ResultInfo DeleteHistoryMessageItems(Context ctx, long[] msgIds);

    ResultInfo AsyncSendNormalTextMessage(Context ctx, NormalTextSendMessageInfo normalTextMessageInfo);

    /// <summary>
    /// Returns void, so the caller gets no per-message outcome; a failure can reach the caller only
    /// as an exception.
    /// </summary>
    void SendSimpleMessageByBasicPlatform(Context ctx, BPMsgSourceNumber sourceNumber, List<MessageSend> msgSends);

    List<MessageItem> GetCrossProcessMessageItems(Context ctx, CrossProcessMessageStatus crstatus);

    /// <summary>
    /// Takes ids together with a CrossProcessMessageStatus, the same type
    /// GetCrossProcessMessageItems filters on. Items read under one status can be moved to another
    /// by passing their ids here.
    /// </summary>
    ResultInfo UpdateCrossProMessage(Context ctx, long[] msgIds, CrossProcessMessageStatus crstatus);
  }
}

namespace Kingdee.BOS.Contracts.MessageCenter
{
  using System.ServiceModel;
  using Kingdee.BOS.BusinessEntity;
  using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
  using Kingdee.BOS.Rpc;

  /// <summary>
  /// Every operation carries both OperationContract and FaultContract(ServiceFault). The order of
  /// the two attributes varies from member to member, which has no effect in C#.
  /// </summary>
  [RpcServiceError]
  [ServiceContract]
  public interface IMessageSettingService
  {
    [OperationContract]
    [FaultContract(typeof (ServiceFault))]
    MessageSetting GetSetting(Context ctx, long userId);

    /// <summary>
    /// The isCache flag is the only difference from the two-argument overload.
    /// ClearMessageSettingCache takes the same userId.
    /// </summary>
    [FaultContract(typeof (ServiceFault))]
    [OperationContract]
    MessageSetting GetSetting(Context ctx, long userId, bool isCache);

    [OperationContract]
    [FaultContract(typeof (ServiceFault))]
    ResultInfo SetSetting(Context ctx, long userId, MessageSetting messageSetting);

    [OperationContract]
    [FaultContract(typeof (ServiceFault))]
    UserMessageRemindSetting GetUserMessageRemindSetting(Context ctx, long userId);

    [OperationContract]
    [FaultContract(typeof (ServiceFault))]
    ResultInfo SetUserMessageRemindSetting(Context ctx, long userId, UserMessageRemindSetting userMessageRemindSetting);

    [FaultContract(typeof (ServiceFault))]
    [OperationContract]
    void ClearMessageSettingCache(Context ctx, long userId);

    [FaultContract(typeof (ServiceFault))]
    [OperationContract]
    bool IsEnabledKingdeeYunYing(Context ctx, bool isSetting);
  }
}

namespace Kingdee.BOS.Contracts.MessageCenter
{
  using System.Collections.Generic;
  using Kingdee.BOS.Core.MessageCenter;
  using Kingdee.BOS.Orm.DataEntity;

  /// <summary>
  /// Templates are looked up by a string template id (the parameter is spelled mssageTempleateId)
  /// and channels by an int. Per-channel data can be read for one channel, for an int[] of
  /// channels, or for all channels.
  /// </summary>
  public interface IMessageTemplateService
  {
    MessageTemplateInfo GetMessageTemplateInfo(Context ctx, string mssageTempleateId);

    /// <summary>
    /// Takes an already loaded MessageTemplateInfo plus a DynamicObject of data instead of an id,
    /// so it works on a template the caller already holds.
    /// </summary>
    MessageTemplateInfo GetMessageTemplateInfo(
      Context ctx,
      MessageTemplateInfo messageTemplateInfo,
      DynamicObject objData);

    MessageTemplateChannelInfo GetMessageTemplateChannelInfo(
      Context ctx,
      string mssageTempleateId,
      int msgChannel);

    List<MessageTemplateChannelInfo> GetMessageTemplateChannelInfos(
      Context ctx,
      string mssageTempleateId,
      int[] msgChannels);

    List<MessageTemplateChannelInfo> GetAllMessageTemplateChannelInfos(
      Context ctx,
      string mssageTempleateId);
  }
}

namespace Kingdee.BOS.Contracts.MessageCenter
{
  using System.Collections.Generic;
  using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
  using Kingdee.BOS.Core.Metadata;
  using Kingdee.BOS.Orm.DataEntity;

  /// <summary>
  /// A YunYingKDMsgTemplateModel returned by GetOperateKdMsgTemplateModel is the input type
  /// CreateMsgTemplateDataPackage expects, together with the FormMetadata that shapes the
  /// DynamicObject it returns.
  /// </summary>
  public interface IMsgTemplateOperateKDParseService
  {
    List<YunYingKDMsgTemplateModel> GetOperateKdMsgTemplateModel(Context ctx);

    DynamicObject CreateMsgTemplateDataPackage(
      Context ctx,
      YunYingKDMsgTemplateModel msgTemplateModel,
      FormMetadata metaData);

    void TestParse(Context ctx);
  }
}

namespace Kingdee.BOS.Contracts.MessageCenter
{
  using Kingdee.BOS.BusinessEntity.MessageCenter;

  /// <summary>
  /// Offers two lookup keys: the notice record's own id, or the id of the message it belongs to.
  /// </summary>
  public interface INoticeMessageService
  {
    NoticeMessageItem GetNoticeMessageItem(Context ctx, long id);

    NoticeMessageItem GetNoticeMessageItemByMessageId(Context ctx, long msgId);
  }
}

namespace Kingdee.BOS.Contracts.MessageCenter
{
  using Kingdee.BOS.BusinessEntity;

  /// <summary>
  /// Offers the single-id and id-array forms of the same callback. Each returns one ResultInfo.
  /// </summary>
  public interface IOpsMessageService
  {
    ResultInfo CallBackOpsMsgReaded(Context ctx, long msgId);

    ResultInfo CallBackOpsMsgsReaded(Context ctx, long[] msgIds);
  }
}

namespace Kingdee.BOS.Contracts.MessageSet
{
  using System.Collections.Generic;
  using Kingdee.BOS.BusinessEntity;
  using Kingdee.BOS.Core.MessageCenter.Messageset;
  using Kingdee.BOS.MessageCenter.Model;

  /// <summary>
  /// Rule sets are addressed by string ids throughout, including flags such as isSendAdMsg and
  /// isEnable, which are passed as strings rather than bool.
  /// </summary>
  public interface IMessageSetService
  {
    /// <summary>
    /// Saves the list of operation codes for one msgSetId; GetMsgSetTriggerActiong reads the same
    /// list back by that id.
    /// </summary>
    void SaveMsgSetTriggerAction(Context ctx, string msgSetId, List<string> operationList);

    List<string> GetMsgSetTriggerActiong(Context ctx, string msgSetId);

    bool IsEnabledMsgSetSendMessage(Context ctx, string strObjectTypeId);

    /// <summary>
    /// Looks a model up by id. GetMsgSetModelByNumber returns the same MessageSetModel type looked
    /// up by number instead.
    /// </summary>
    MessageSetModel GetMsgSetModel(Context ctx, string msgsetid);

    /// <summary>
    /// Returns only a ResultInfo. SendAdMessageReturnResult takes the same MessageSetModel and
    /// returns a MessageSendResultInfo for callers that need the send details.
    /// </summary>
    ResultInfo SendAdMessage(Context ctx, MessageSetModel model);

    /// <summary>
    /// Takes three separate ids (rule set key, condition and receiver) in one call and returns
    /// nothing.
    /// </summary>
    void DeleteMsgSetAbout(
      Context ctx,
      string msgSetPkId,
      string conditionId,
      string receiverBasId);

    void UpdateAdMsgIsSend(Context ctx, string msgSetId, string isSendAdMsg);

    List<long> GetReceiverUserIdById(Context ctx, string Id);

    void SetMsgCenterScheduleStatus(Context ctx, string status);

    bool CheckIsSelectReceiver(Context ctx, string Id);

    void RecordMsgSetExecuteResult(Context ctx, MsgSetExecuteResult msgSetExeRst);

    void DeleteExecution(Context ctx, string ruleId);

    void SetMessageReceiver(Context ctx, AbstractMessageSendInfo sendMsgInfo);

    /// <summary>
    /// Pairs with GetMessageResendSetting: the MsgResendSetModel saved here is the type read back
    /// by msgSetId.
    /// </summary>
    ResultInfo SaveMessageResendSetting(Context ctx, MsgResendSetModel msgResendSetModel);

    MsgResendSetModel GetMessageResendSetting(Context ctx, string msgSetId);

    ResultInfo UpdateMsgResendSetIsEnable(Context ctx, string msgSetId, string isEnable);

    MessageSetModel GetMsgSetModelByNumber(Context ctx, string msgSetNumber);

    MessageSendResultInfo SendAdMessageReturnResult(Context ctx, MessageSetModel model);
  }
}

namespace Kingdee.BOS.Contracts.Messages
{
  using Kingdee.BOS.Core.Schedules;

  /// <summary>
  /// Both members take the same AsyncMessage and report success only as a bool.
  /// </summary>
  public interface IMQMessageService
  {
    bool ExcuteMessageService(Context ctx, AsyncMessage msg);

    bool RestoreExcuteMessageService(Context ctx, AsyncMessage msg);
  }
}

namespace Kingdee.BOS.Contracts.Messages
{
  using System.Collections.Generic;
  using System.Runtime.InteropServices;
  using System.ServiceModel;

  /// <summary>
  /// AgentID is marked Optional without a default value. A C# caller that omits it passes
  /// default(int), so SendMessage(ctx, text, users, appId) arrives with AgentID 0.
  /// </summary>
  [ServiceContract]
  public interface IQYWeiXinService
  {
    void SendMessage(
      Context ctx,
      string message,
      List<string> users,
      string AppID,
      [Optional] int AgentID);

    void SendMessageNews(
      Context ctx,
      string title,
      string message,
      string url,
      string picurl,
      List<string> users,
      string AppID,
      [Optional] int AgentID);

    bool HasDefaultAgent(Context ctx);
  }
}

namespace Kingdee.BOS.Contracts.Messages
{
  using System.Collections.Generic;
  using Kingdee.BOS.BusinessEntity;
  using Kingdee.BOS.BusinessEntity.ThirdSystem.MessageLog;

  /// <summary>
  /// The int limit is passed through as-is; the contract itself fixes no range or unit for it.
  /// </summary>
  public interface IThirdPlatformMsgResendService
  {
    ResultInfo ResendChangeTodoMessageByTimeLimit(Context ctx, int limit);

    ResultInfo UpdateTaskMessageStatusBySelected(Context ctx, List<LogInfo> logInfos);
  }
}

namespace Kingdee.BOS.Contracts.Messages
{
  using System.Collections.Generic;
  using Kingdee.BOS.BusinessEntity.ThirdSystem;
  using Kingdee.BOS.BusinessEntity.ThirdSystem.Message;
  using Kingdee.BOS.BusinessEntity.ThirdSystem.MessageLog;
  using Kingdee.BOS.Core.Robot;
  using Kingdee.BOS.JSON;

  /// <summary>
  /// The four send calls (plain, news, task, text card) all take an appId and a list of user id
  /// strings, and they return void. Log records can be fetched by id or by a where-clause string,
  /// then handed to RepeatSendMessage.
  /// </summary>
  public interface IThirdPlatformMsgService
  {
    void SendMessage(Context ctx, string appId, List<string> userIds, string message);

    void SendNewsMessage(
      Context ctx,
      string appId,
      List<string> userIds,
      string title,
      string message,
      string url,
      string picUrl);

    void SendTaskMessage(
      Context ctx,
      string appId,
      List<string> userIds,
      string title,
      string subTitle,
      string message,
      string url,
      string bizId);

    void SendTextCardMessage(
      Context ctx,
      string appId,
      List<string> userIds,
      string title,
      string message,
      string url);

    List<LogInfo> GetLogInfosByIds(Context ctx, long[] ids);

    List<LogInfo> GetLogInfosByWhereSql(Context ctx, string whereSql);

    void MappingChangeTodoRealReceiversLogInfo(Context ctx, List<LogInfo> logInfos);

    /// <summary>
    /// Needs no Context: it maps one LogInfo to a list of ThirdSysUserInfo. That is the receiver
    /// type UpdateTaskMessageStatusWithThirdSysUserInfo takes.
    /// </summary>
    List<ThirdSysUserInfo> MappingRepeatSendMsgReceivers(LogInfo logInfo);

    void UpdateTaskMessageStatus(Context ctx, string appId, List<string> userIds, string bizId);

    /// <summary>
    /// Differs from UpdateTaskMessageStatus by taking ThirdSysUserInfo receivers and a JSONObject
    /// option instead of user id strings. logAppId may be omitted.
    /// </summary>
    void UpdateTaskMessageStatusWithThirdSysUserInfo(
      Context ctx,
      string appId,
      List<ThirdSysUserInfo> toUsers,
      string bizId,
      JSONObject option,
      string logAppId = "");

    AppMessageResult SendRobotMessage(Context ctx, RobotMessageInput input);

    AppMessageResult RepeatSendMessage(Context ctx, LogInfo logInfo);

    /// <summary>
    /// Adds a JSONObject option to the two-argument RepeatSendMessage. Both take a LogInfo such as
    /// one returned by GetLogInfosByIds or GetLogInfosByWhereSql.
    /// </summary>
    AppMessageResult RepeatSendMessage(Context ctx, LogInfo logInfo, JSONObject option);

    string GetThirdMessageRebuildUrl(
      Context ctx,
      string appId,
      string corpId,
      string suiteId,
      string url,
      string platformType);
  }
}

namespace Kingdee.BOS.Contracts.Messages
{
  using System.Collections.Generic;

  /// <summary>
  /// Each single-corpId overload has a lightAppId parameter with a fixed default. The overloads
  /// taking a List of corpIds have no lightAppId parameter at all.
  /// </summary>
  public interface IWx3rdService
  {
    void SendMessage(
      Context ctx,
      string message,
      List<string> users,
      string corpId,
      string lightAppId = "10681");

    void SendMessage(Context ctx, string message, List<string> users, List<string> corpIds);

    void SendMessageNews(
      Context ctx,
      string title,
      string message,
      string url,
      string picurl,
      List<string> users,
      string corpId,
      string lightAppId = "10681");

    void SendMessageNews(
      Context ctx,
      string title,
      string message,
      string url,
      string picurl,
      List<string> users,
      List<string> corpIds);

    void SendMessageTestCard(
      Context ctx,
      string title,
      string message,
      string url,
      string btntxt,
      List<string> users,
      List<string> corpIds);

    /// <summary>
    /// Unlike the other sends here, it takes receivers as one string and reports the outcome as a
    /// bool. bIsDebugger defaults to false.
    /// </summary>
    bool SendWx3rdMessage(
      Context ctx,
      string appId,
      string corpId,
      string toUsers,
      string msgType,
      string content,
      bool bIsDebugger = false);
  }
}

namespace Kingdee.BOS.Contracts.Messages
{
  using System;
  using System.Collections.Generic;
  using System.ServiceModel;
  using Kingdee.BOS.BusinessEntity.VelvaLia;
  using Kingdee.BOS.Msg;

  /// <summary>
  /// Obsolete members take loose parameters and return void. Their replacements take a message
  /// object and return XTSendResult, and most replacements have an extra appId overload. Obsolete
  /// is used with a message only, so calls to those members still compile, with a warning rather
  /// than an error.
  /// </summary>
  [ServiceContract]
  public interface IXunTongService
  {
    /// <summary>
    /// The Obsolete message names SendMessage(Context, XunTongMessage) as the replacement, which
    /// returns an XTSendResult.
    /// </summary>
    [Obsolete("该接口废弃，请使用 XTSendResult SendMessage(Context ctx, XunTongMessage message);方法")]
    void SendMessage(Context ctx, XunTongMessage message, List<string> users);

    [Obsolete("该接口废弃，请使用 XTSendResult SendMessage(Context ctx, XunTongMessage message);方法")]
    void SendMessage(
      Context ctx,
      XunTongMessage message,
      List<string> users,
      string pubAcctCode,
      string pubAcctKey,
      bool isOpenUser = false);

    [Obsolete("该接口废弃，请使用SendPlainTextMessage(Context ctx, XTPlainTextMessage msg)方法")]
    void SendPlainTextMessage(
      Context ctx,
      string message,
      List<string> users,
      string pubAcctCode,
      string url = "",
      string pubAcctKey = "",
      bool isOpenUser = false);

    [Obsolete("该接口废弃，请使用SendSingleMessage(Context ctx, XTSingleTextMessage msg)方法")]
    void SendSingleMessage(
      Context ctx,
      string title,
      string message,
      string datetime,
      List<string> users,
      string pubAcctCode,
      string url = "",
      string zipHtml = "",
      string pubAcctKey = "",
      bool isOpenUser = false);

    /// <summary>
    /// The appId overload that follows is not marked obsolete, unlike the appId overloads of the
    /// Ansy* sends further down.
    /// </summary>
    XTSendResult SendPlainTextMessage(Context ctx, XTPlainTextMessage msg);

    XTSendResult SendPlainTextMessage(Context ctx, XTPlainTextMessage msg, string appId);

    XTSendResult SendSingleMessage(Context ctx, XTSingleTextMessage msg);

    XTSendResult SendSingleMessage(Context ctx, XTSingleTextMessage msg, string appId);

    XTSendResult ChangeMsgStatus(Context ctx, TodoStatusMessage msg);

    XTSendResult ChangeMsgStatus(Context ctx, TodoStatusMessage msg, string appId);

    /// <summary>
    /// Third overload of ChangeMsgStatus. Each overload adds one argument to the previous one:
    /// first appId, then a DateTime.
    /// </summary>
    XTSendResult ChangeMsgStatus(
      Context ctx,
      TodoStatusMessage msg,
      string appId,
      DateTime assginTime);

    XTSendResult SendMessage(Context ctx, XunTongMessage message);

    XTSendResult SendMessage(Context ctx, XunTongMessage message, string appId);

    /// <summary>
    /// Takes an ErrorLogMessage, the element type GetErrorLogList returns, so an entry from that
    /// list can be passed straight back to resend it.
    /// </summary>
    XTSendResult XuntongRepeatSendMessage(Context ctx, ErrorLogMessage logmsg);

    List<XTLogMessageInfo> GetXuntongErrorMsg(Context ctx, XTLogMsgParam logType);

    List<ErrorLogMessage> GetErrorLogList(Context ctx);

    XTSendResult SendLightAppMessag(Context ctx, LightAppMessage msg);

    /// <summary>
    /// For the Ansy* sends, the overloads taking appId are obsolete. Each Obsolete message names
    /// the two-argument overload without appId.
    /// </summary>
    [Obsolete("AnsySendMessage(Context ctx, XunTongMessage msg)")]
    XTSendResult AnsySendMessage(Context ctx, XunTongMessage message, string appId);

    XTSendResult AnsySendMessage(Context ctx, XunTongMessage message);

    [Obsolete("AnsySendSingleMessage(Context ctx, XTSingleTextMessage msg)")]
    XTSendResult AnsySendSingleMessage(Context ctx, XTSingleTextMessage msg, string appId);

    XTSendResult AnsySendSingleMessage(Context ctx, XTSingleTextMessage msg);

    [Obsolete("接口定义错误使用如下接口AnsySendPlainTextMessage(Context ctx, XTPlainTextMessage msg)")]
    XTSendResult AnsySendPlainTextMessage(Context ctx, XTPlainTextMessage msg, string appId);

    XTSendResult AnsySendPlainTextMessage(Context ctx, XTPlainTextMessage msg);

    /// <summary>
    /// Takes the same XTPlainTextMessage type as AnsySendPlainTextMessage, so the method name alone
    /// selects between the two.
    /// </summary>
    XTSendResult AnsySendSimpleTextMessage(Context ctx, XTPlainTextMessage msg);

    XTSendResult AnsyPushToDoMessage(Context ctx, XunTongMessage msg);

    /// <summary>
    /// Returns ReportResult&lt;string&gt; rather than XTSendResult. It takes only plain strings: a
    /// token, the source type, the source item id and an openid.
    /// </summary>
    ReportResult<string> CheckMsgStatus(
      Context ctx,
      string token,
      string sourcetype,
      string sourceitemid,
      string openid);

    XTSendResult AnsyChangeMsgStatus(Context ctx, TodoStatusMessage msg);
  }
}

namespace Kingdee.BOS.Contracts.OAuth2
{
  using Kingdee.BOS.BusinessEntity.OAuth2;

  /// <summary>
  /// SaveOAuthInfo returns an int. Lookup is by accesstoken, and a refresh needs both the access
  /// token and the refresh token.
  /// </summary>
  public interface IOAuth2VerificationService
  {
    int SaveOAuthInfo(Context ctx, OAuthInfo model);

    OAuthInfo GetOAuthInfo(Context ctx, string accesstoken);

    OAuthInfo RefreshAccessToken(Context ctx, string accesstoken, string refreshtoken);
  }
}

namespace Kingdee.BOS.Contracts.OSS
{
  using System;
  using System.Collections.Generic;
  using Kingdee.BOS.BusinessEntity.OSS.Enums;
  using Kingdee.BOS.BusinessEntity.OSS.LogModel;
  using Kingdee.BOS.KDThread;

  /// <summary>
  /// IsOpen is checked per LogType and invokingId. The six Put/PutAsync overloads cover a single
  /// entry or a list, synchronously or asynchronously. Of the PutAsync forms, only those taking an
  /// Action&lt;AsynResult&gt; callback give the caller any outcome.
  /// </summary>
  public interface IOSLogService
  {
    bool IsOpen(Context ctx, LogType logType, int invokingId);

    void Put(Context ctx, List<BaseLogInfo> logInfos);

    void Put(Context ctx, BaseLogInfo logInfo);

    void PutAsync(Context ctx, BaseLogInfo logInfo);

    void PutAsync(Context ctx, List<BaseLogInfo> logInfos);

    void PutAsync(Context ctx, BaseLogInfo logInfo, Action<AsynResult> callback);

    void PutAsync(Context ctx, List<BaseLogInfo> logInfos, Action<AsynResult> callback);
  }
}

namespace Kingdee.BOS.Contracts.Permission
{
  using Kingdee.BOS.Orm.DataEntity;

  public interface IFieldPermissionService
  {
    DynamicObjectCollection GetUserFiledRoles(Context ctx, long userId);
  }
}

namespace Kingdee.BOS.Contracts.Permission
{
  using System.Collections.Generic;
  using Kingdee.BOS.BusinessEntity;
  using Kingdee.BOS.Core.Metadata.FieldElement;
  using Kingdee.BOS.Core.Permission;

  /// <summary>
  /// GetGroupRuleFilterInfoList and SaveGroupRule use the same Dictionary&lt;string,
  /// GroupRuleFilterInfo&gt; shape for one dataRuleId. A dictionary read from one can be edited and
  /// passed to the other.
  /// </summary>
  public interface IGroupDataRuleService
  {
    Dictionary<string, GroupRuleFilterInfo> GetGroupRuleFilterInfoList(
      Context ctx,
      string dataRuleId);

    ResultInfo SaveGroupRule(
      Context ctx,
      string dataRuleId,
      Dictionary<string, GroupRuleFilterInfo> filterInfoList);

    List<GroupRuleFilterNodeInfo> GetNodeInfos(
      Context ctx,
      GroupField groupField,
      List<long> groupIds);
  }
}

namespace Kingdee.BOS.Contracts.Permission
{
  using System.Collections.Generic;
  using Kingdee.BOS.BusinessEntity;
  using Kingdee.BOS.BusinessEntity.Permission;
  using Kingdee.BOS.Core.Metadata;
  using Kingdee.BOS.Orm.DataEntity;

  public interface IPermissionBaseDataApplyService
  {
    DynamicObject GetApplySettingData(Context ctx, string strObjectTypeId);

    List<BaseDataApplySettingFieldInfo> GetBaseDataFieldList(Context ctx, string strObjectTypeId);

    ResultInfo SetBaseDataApplyEnabledStatus(
      Context ctx,
      string strBaseDataObjectTypeId,
      bool isEnabled);

    /// <summary>
    /// The four ClearBaseDataCache overloads scope the clear in different ways: by BusinessInfo, by
    /// user ids plus BusinessInfo, by one user, or by object root table name. Each defaults isNow
    /// to false when omitted.
    /// </summary>
    void ClearBaseDataCache(Context ctx, BusinessInfo businessInfo, bool isNow = false);

    void ClearBaseDataCache(Context ctx, long[] userIds, BusinessInfo businessInfo, bool isNow = false);

    void ClearBaseDataCache(Context ctx, long userId, bool isNow = false);

    void ClearBaseDataCache(Context ctx, string objectRootTableName, bool isNow = false);

    void ClearParameterSettingCache(Context ctx);

    /// <summary>
    /// Takes an array of object type ids, so several settings can be cleared in one call.
    /// </summary>
    void ClearBaseDataSettingCache(Context ctx, string[] strObjectTypeids);

    bool IsExistsApplySettingData(Context ctx);
  }
}

namespace Kingdee.BOS.Contracts.Permission
{
  using System.Collections.Generic;
  using Kingdee.BOS.BusinessEntity;
  using Kingdee.BOS.Core.Metadata;
  using Kingdee.BOS.Core.Permission;

  /// <summary>
  /// The first two members need no Context and work only from the BusinessInfo passed in.
  /// </summary>
  public interface IPermissionDataRuleService
  {
    /// <summary>
    /// Returns a HashSet, so each entity key appears at most once. IsContainsEntry is the only
    /// switch on what the set includes.
    /// </summary>
    HashSet<string> GetDataRuleValidEntityKeys(
      BusinessInfo businessInfo,
      bool IsContainsEntry);

    string GetDataRuleValidFrirstEntityKey(BusinessInfo businessInfo);

    /// <summary>
    /// Sets detail data-rule status for the listed objectIds. SetDetailDataRuleForAllObjectStatus
    /// applies the same bool to all objects without a list.
    /// </summary>
    ResultInfo SetDetailDataRuleForObjectStatus(
      Context ctx,
      List<string> objectIds,
      bool isEnabled);

    ResultInfo SetDetailDataRuleForAllObjectStatus(Context ctx, bool isEnabled);

    void SaveDetailDataRule(Context ctx, DataRule dataRule);

    DataRule GetDetailDataRule(Context ctx, string ruleId);

    List<string> GetAllowSetDataRulePermissionItemIds(Context ctx);
  }
}

namespace Kingdee.BOS.Contracts.Permission
{
  using System.Collections.Generic;
  using System.ServiceModel;
  using Kingdee.BOS.BusinessEntity.Permission;
  using Kingdee.BOS.Core.Permission;
  using Kingdee.BOS.Rpc;

  /// <summary>
  /// Every operation carries both OperationContract and FaultContract(ServiceFault). Two reads take
  /// an isEnabledCache flag, which pairs with ClearPermissionItemCache.
  /// </summary>
  [RpcServiceError]
  [ServiceContract]
  public interface IPermissionItegaldeRo
  {
    [FaultContract(typeof (ServiceFault))]
    [OperationContract]
    PerItemValidateResultInfo ValidateExistsEqualsPreviousItem(
      Context ctx,
      string strItemId,
      List<string> strParentItemIds,
      bool isEnabledCache);

    [FaultContract(typeof (ServiceFault))]
    [OperationContract]
    List<PerItemValidateResultInfo> ValidateAllPreviousItemRepeated(Context ctx);

    [OperationContract]
    [FaultContract(typeof (ServiceFault))]
    PermissionItemInfoCollection GetPermissionItemNodeCollection(Context ctx, bool isEnabledCache);

    [FaultContract(typeof (ServiceFault))]
    [OperationContract]
    void ClearPermissionItemCache(Context ctx);
  }
}

namespace Kingdee.BOS.Contracts.Permission
{
  using Kingdee.BOS.Core.Permission;

  public interface IPermissionMenuService
  {
    ConsoleDetailPermissionDict GetUserConsoleDetailPermissionDict(Context ctx, long userId);

    /// <summary>
    /// Adds an orgId to GetUserConsoleDetailPermissionDict and returns the same dictionary type for
    /// that organisation.
    /// </summary>
    ConsoleDetailPermissionDict GetUserOrgConsoleDetailPermissionDict(
      Context ctx,
      long userId,
      long orgId);
  }
}

namespace Kingdee.BOS.Contracts.Permission
{
  using Kingdee.BOS.Core.Objects.Permission.Objects;

  public interface IPermissionParameteService
  {
    SysAdminPermissionParameterSetting GetSysAdminParameterSetting(Context ctx);

    BaseDataApplyListSetting GetBaseDataApplyListSetting(Context ctx);

    PermissionDataRuleSetting GetPermissionDataRuleSetting(Context ctx);

    void ClearPermissionDataRuleSettingCache(Context ctx);

    /// <summary>
    /// Returns the enabled version as a string rather than a number, so any comparison is the
    /// caller's job.
    /// </summary>
    string GetEnabledPermissionServiceVer(Context ctx);
  }
}

namespace Kingdee.BOS.Contracts.Permission
{
  using Kingdee.BOS.BusinessEntity;

  /// <summary>
  /// StartService and StopService take only a Context and each returns a ResultInfo.
  /// </summary>
  public interface ISystemAdminPermissionService
  {
    ResultInfo StartService(Context ctx);

    ResultInfo StopService(Context ctx);
  }
}

namespace Kingdee.BOS.Contracts.RealTimeWarn
{
  using System.Collections.Generic;
  using System.ServiceModel;
  using Kingdee.BOS.Core.RealTimeWarn;
  using Kingdee.BOS.Orm.DataEntity;

  /// <summary>
  /// Every member carries OperationContract with FaultContract(ServiceFault). operationEvent
  /// defaults to WarnOperationEvent.After wherever it appears. C# takes a default from the type the
  /// call is made through, so calls through this interface get After when it is omitted.
  /// </summary>
  public interface IRealTimeWarnService
  {
    [FaultContract(typeof (ServiceFault))]
    [OperationContract]
    bool IsEnabledWarn(Context ctx, string strObjectTypeId);

    [OperationContract]
    [FaultContract(typeof (ServiceFault))]
    bool IsEnabledWarn(
      Context ctx,
      string strObjectTypeId,
      List<string> operationCods,
      WarnOperationEvent operationEvent = WarnOperationEvent.After);

    [OperationContract]
    [FaultContract(typeof (ServiceFault))]
    bool IsEnabledWarn(
      Context ctx,
      string strObjectTypeId,
      string operationCode,
      WarnOperationEvent operationEvent = WarnOperationEvent.After);

    [OperationContract]
    [FaultContract(typeof (ServiceFault))]
    WarnResult ExecuteWarn(
      Context ctx,
      string strObjectTypeId,
      DynamicObject data,
      string operationCode,
      WarnOperationEvent operationEvent = WarnOperationEvent.After);

    /// <summary>
    /// Same as the single-code ExecuteWarn, but it takes a list of operation codes and returns a
    /// List of WarnResult instead of one WarnResult.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof (ServiceFault))]
    List<WarnResult> ExecuteWarn(
      Context ctx,
      string strObjectTypeId,
      DynamicObject data,
      List<string> operationCodes,
      WarnOperationEvent operationEvent = WarnOperationEvent.After);

    /// <summary>
    /// Takes a DynamicObject array together with a string array of pkIds and a list of operation
    /// codes, and returns all results in one list.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof (ServiceFault))]
    List<WarnResult> ExecuteWarnBatch(
      Context ctx,
      string strObjectTypeId,
      DynamicObject[] datas,
      List<string> operationCodes,
      string[] pkIds,
      WarnOperationEvent operationEvent = WarnOperationEvent.After);

    [OperationContract]
    [FaultContract(typeof (ServiceFault))]
    void AddToWarn(Context ctx, string strObjectTypeId, DynamicObject data, string operationCode);

    [FaultContract(typeof (ServiceFault))]
    [OperationContract]
    void ClearCache(Context ctx, string strObjectTypeId);

    [OperationContract]
    [FaultContract(typeof (ServiceFault))]
    void ClearAllCache(Context ctx);
  }
}

namespace Kingdee.BOS.Contracts.Regular
{
  using System.Collections.Generic;
  using Kingdee.BOS.Core.Regular;

  /// <summary>
  /// Mirrors IMessageSetService's trigger-action pair: it saves and reads back a list of operation
  /// codes for one regularId. It also mirrors IRealTimeWarnService's ClearCache and ClearAllCache
  /// names.
  /// </summary>
  public interface IRegularService
  {
    RegularModel GetRegularModel(Context ctx, string regularId);

    void SaveRegularTriggerAction(Context ctx, string regularId, List<string> operationList);

    List<string> GetRegularTriggerActiong(Context ctx, string regularId);

    List<RegularRefModel> GetRegularRef(Context ctx, string regularId);

    void ClearCache(Context ctx, string strObjectTypeId);

    void ClearAllCache(Context ctx);
  }
}

namespace Kingdee.BOS.Contracts.Report
{
  using System.Data;
  using Kingdee.BOS.Core.WNReport;
  using Kingdee.BOS.Orm.DataEntity;

  /// <summary>
  /// GetBillData returns a System.Data.DataSet for the form, report id and primary-key array.
  /// GetBillReportResult takes the same three arguments and returns a DevReportResult.
  /// </summary>
  public interface IDevReportRuntimeService
  {
    DataSet GetBillData(Context ctx, string formId, string reportId, object[] pkArray);

    DynamicObjectCollection GetBillReportTemplate(Context ctx, string formId);

    DevReportResult GetBillReportResult(Context ctx, string formId, string reportId, object[] pkArray);
  }
}
