/*
 * Stores, reads and deletes message set configuration in the database, and sends advertisement
 * notices built from a loaded message set. Trigger actions are kept as one row per action in
 * T_BAS_MSGTRIGGERSELECT, keyed by the message set id. A message set can be loaded by id or by
 * number into a MessageSetModel, whose receiver ids come from the joined receiver row. That model
 * then feeds the send methods, which resolve concrete user, phone and mail receivers before
 * handing the notice to MessageSendService. Resend settings are saved as an insert or an update
 * depending on whether the model already has an entry id, which is the FENTRYID that
 * GetMessageResendSetting returns.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App.MessageCenter.Message;
using Kingdee.BOS.App.MessageCenter.MessageReceiver;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageSet;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.MessageCenter.Model.Receiver;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
    /// <summary>
    /// The class has no fields, so an instance carries no state between calls; every method works
    /// through the Context it is given, and most run their own SQL through DBUtils.
    /// </summary>
    public class MessageSetService: IMessageSetService
    {

        /// <summary>
        /// 保存消息触发操作
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgSetId"></param>
        /// <param name="operationList"></param>
        public void SaveMsgSetTriggerAction(Context ctx, string msgSetId, List<string> operationList)
        {
            //清除之前的
            string sql = $"DELETE FROM T_BAS_MSGTRIGGERSELECT WHERE FMSGSETID=@FMSGSETID";
            // The delete runs before any insert, so after the loop the table holds exactly the
            // actions in operationList for this set. An empty list therefore leaves the set with
            // no trigger actions. A null list fails in the foreach only after the old rows are
            // already gone.
            List<SqlParam> para = new List<SqlParam> { new SqlParam("@FMSGSETID", KDDbType.String, msgSetId) };
            DBUtils.Execute(ctx, sql, para);

            // No de-duplication is done: an action listed twice is stored as two rows, each with
            // its own FID.
            foreach (var operation in operationList)
            {
                sql = $"INSERT INTO T_BAS_MSGTRIGGERSELECT(FID,FMSGSETID,FTRIGGERACTION) VALUES (@FID,@FMSGSETID,@FTRIGGERACTION)";
                // One sequence value is drawn per inserted row, so three actions cost three calls
                // to the DB service and give three distinct FIDs.
                string fid = ServiceFactory.GetDBService(ctx).GetSequenceString(1).First();
                para = new List<SqlParam>() {
                            new SqlParam("@FID", KDDbType.String, fid),
                            new SqlParam("@FMSGSETID", KDDbType.String, msgSetId),
                            new SqlParam("@FTRIGGERACTION", KDDbType.String, operation)
                };
                DBUtils.Execute(ctx, sql, para);
            }
        }


        /// <summary>
        /// 获取消息触发操作
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgSetId"></param>
        public List<string> GetMsgSetTriggerActiong(Context ctx, string msgSetId)
        {
            // Returns an empty list, not null, when the set has no stored trigger actions.
            List<string> operationList = new List<string>();

            // There is no ORDER BY, so the actions come back in whatever order the database
            // returns the rows, not necessarily the order they were saved in.
            string sql = "SELECT FTRIGGERACTION FROM T_BAS_MSGTRIGGERSELECT WHERE FMSGSETID=@FMSGSETID";
            List<SqlParam> para = new List<SqlParam> { new SqlParam("@FMSGSETID",KDDbType.String, msgSetId) };
            using (System.Data.IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql, para))
            {
                // Each row adds one entry, so duplicates saved by SaveMsgSetTriggerAction come
                // back as duplicates here.
                while (dataReader.Read())
                {
                    operationList.Add(ObjectUtils.GetString(dataReader["FTRIGGERACTION"]));
                }
            }
            return operationList;
        }

        /// <summary>
        /// 判断该业务类型是不是都接入消息中心消息集
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId"></param>
        /// <returns></returns>
        public bool IsEnabledMsgSetSendMessage(Context ctx, string strObjectTypeId)
        {
            // The result depends only on this application setting, not on strObjectTypeId or ctx.
            // The comparison is ordinal and case-sensitive, so "true" enables it while "True",
            // "1", an empty value or a missing setting all give false.
            string status = Kingdee.BOS.KDConfiguration.Current.GetAppSettingItemValue("_isEnabledMsgSetSendMessage");
            if (status!="true")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取消息集描述
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgsetid"></param>
        /// <returns></returns>
        public MessageSetModel GetMsgSetModel(Context ctx, string msgsetid)
        {
            // MsgViewSet is created up front so the view flags in the loop can be assigned without
            // a null check, and a caller still gets a non-null MsgViewSet when no row matches.
            MessageSetModel msgSetModel = new MessageSetModel
            {
                MsgViewSet = new MessageViewSet()
            };
            //只获取必须字段
            string sql = @"SELECT T0.FID, T0.FMSGNUMBER, T0.FOBJECTID, T0.FSENDCONDITIONID,T0.FMSGLEVEL, T0.FMSGTYPE, T0.FMSGMODELID, T0.FMSGRECEIVERID, T0.FSENDTIME, T0.FISSENDCENTERMSG, T0.FISSENDMOBILEMSG, T0.FISSENDMAILMSG, T0.FISSENDLIGHTAPPMSG, T0.FSENDONCE, T0.FOPENMSGOBJECT, T0.FOPENMSGCUSTOM, T0.FOPENINDETAILFORM, T0.FOPENINPOPFORM, T0.FOPENMSGPLUGIN, T1.FNAME, T2.FRECEIVER FROM T_BAS_MESSAGESETTING T0
 LEFT JOIN T_BAS_MESSAGESETTING_L T1 ON T0.FID=T1.FID AND T1.FLocaleID=@FLocaleID
 LEFT JOIN T_BAS_MESSAGERECEIVER T2 ON T0.FMSGRECEIVERID=T2.FID
WHERE T0.FID=@FID";
            // The locale filter sits in the join condition, so a set with no name row in the
            // user's LCID still returns its row, with an empty name.
            List<SqlParam> para = new List<SqlParam> { new SqlParam("@FID",KDDbType.String, msgsetid), new SqlParam("@FLocaleID", KDDbType.Int32, ctx.UserLocale.LCID) };
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, para))
            {
                string receiver = string.Empty;
                // FID is the key in the WHERE clause, but if several rows came back, each would
                // overwrite the model and the last row read would win.
                while (reader.Read())
                {
                    int level = 0;
                    int msgType = 0;
                    // int.TryParse sets the out value to 0 when parsing fails, so a non-numeric or
                    // empty level or type leaves the model at 0.
                    int.TryParse(ObjectUtils.GetString(reader["FMSGLEVEL"]), out level);
                    int.TryParse(ObjectUtils.GetString(reader["FMSGTYPE"]), out msgType);
                    DateTime sendTime = DateTime.MinValue;
                    // DateTime.TryParse sets sendTime to DateTime.MinValue on failure, so an empty
                    // or unparsable send time shows up as MinValue, not as an exception.
                    DateTime.TryParse(ObjectUtils.GetString(reader["FSENDTIME"]), out sendTime);


                    msgSetModel.Id = ObjectUtils.GetString(reader["FID"]);
                    msgSetModel.MsgSetNumber = ObjectUtils.GetString(reader["FMSGNUMBER"]);
                    msgSetModel.MsgSetName = ObjectUtils.GetString(reader["FNAME"]);
                    msgSetModel.ObjectId = ObjectUtils.GetString(reader["FOBJECTID"]);
                    msgSetModel.SendConditionId = ObjectUtils.GetString(reader["FSENDCONDITIONID"]);
                    msgSetModel.Level = level;
                    msgSetModel.MsgType = msgType;
                    msgSetModel.MsgModelId = ObjectUtils.GetString(reader["FMSGMODELID"]);
                    msgSetModel.MsgReceiverId = ObjectUtils.GetString(reader["FMSGRECEIVERID"]);
                    msgSetModel.SendTime = sendTime;
                    // Each flag is true only when the column reads exactly "1". Any other text,
                    // such as "0", "true" or an empty string, gives false.
                    msgSetModel.IsSendCenterMsg = ObjectUtils.GetString(reader["FISSENDCENTERMSG"]) == "1" ? true : false;
                    msgSetModel.IsSendMobileMsg = ObjectUtils.GetString(reader["FISSENDMOBILEMSG"]) == "1" ? true : false;
                    msgSetModel.IsSendMailMsg = ObjectUtils.GetString(reader["FISSENDMAILMSG"]) == "1" ? true : false;
                    msgSetModel.IsSendLightAppMsg = ObjectUtils.GetString(reader["FISSENDLIGHTAPPMSG"]) == "1" ? true : false;
                    msgSetModel.IsSendOnce = ObjectUtils.GetString(reader["FSENDONCE"]) == "1" ? true : false;
                    msgSetModel.MsgViewSet.OpenMsgObject = ObjectUtils.GetString(reader["FOPENMSGOBJECT"]) == "1" ? true : false;
                    msgSetModel.MsgViewSet.OpenMsgCustom = ObjectUtils.GetString(reader["FOPENMSGCUSTOM"]) == "1" ? true : false;
                    msgSetModel.MsgViewSet.OpenInDetailForm = ObjectUtils.GetString(reader["FOPENINDETAILFORM"]) == "1" ? true : false;
                    msgSetModel.MsgViewSet.OpenInPopForm = ObjectUtils.GetString(reader["FOPENINPOPFORM"]) == "1" ? true : false;
                    // Unlike the other view settings, the plugin column is kept as its raw string
                    // rather than turned into a flag.
                    msgSetModel.MsgViewSet.OpenMsgPlugin = ObjectUtils.GetString(reader["FOPENMSGPLUGIN"]);
                    receiver = ObjectUtils.GetString(reader["FRECEIVER"]);
                }
                // The reader is closed before GetReceiverUserId runs, so that call can use the
                // context's connection without this reader still open on it.
                reader.Close();
                // Receivers are resolved after the loop from the last row read. If no row matched
                // the id, receiver stays empty and the model keeps its default property
                // values.
                msgSetModel.ReceiverIds = MessageSetUtil.GetReceiverUserId(ctx, receiver).ToArray();

            }
            return msgSetModel;
        }

        /// <summary>
        /// 根据消息集编号获取消息集模型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgSetNumber"></param>
        /// <returns></returns>
        public MessageSetModel GetMsgSetModelByNumber(Context ctx, string msgSetNumber)
        {
            // Same field mapping as GetMsgSetModel; only the WHERE clause differs, matching on
            // FMSGNUMBER instead of FID.
            MessageSetModel msgSetModel = new MessageSetModel
            {
                MsgViewSet = new MessageViewSet()
            };
            //只获取必须字段
            string sql = @"SELECT T0.FID, T0.FMSGNUMBER, T0.FOBJECTID, T0.FSENDCONDITIONID,T0.FMSGLEVEL, T0.FMSGTYPE, T0.FMSGMODELID, T0.FMSGRECEIVERID, T0.FSENDTIME, T0.FISSENDCENTERMSG, T0.FISSENDMOBILEMSG, T0.FISSENDMAILMSG, T0.FISSENDLIGHTAPPMSG, T0.FSENDONCE, T0.FOPENMSGOBJECT, T0.FOPENMSGCUSTOM, T0.FOPENINDETAILFORM, T0.FOPENINPOPFORM, T0.FOPENMSGPLUGIN, T1.FNAME, T2.FRECEIVER FROM T_BAS_MESSAGESETTING T0
 LEFT JOIN T_BAS_MESSAGESETTING_L T1 ON T0.FID=T1.FID AND T1.FLocaleID=@FLocaleID
 LEFT JOIN T_BAS_MESSAGERECEIVER T2 ON T0.FMSGRECEIVERID=T2.FID
WHERE T0.FMSGNUMBER=@FMSGNUMBER";
            // The locale filter sits in the join condition, so a set with no name row in the
            // user's LCID still returns its row, with an empty name.
            List<SqlParam> para = new List<SqlParam> { new SqlParam("@FMSGNUMBER",KDDbType.String, msgSetNumber), new SqlParam("@FLocaleID", KDDbType.Int32, ctx.UserLocale.LCID) };
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, para))
            {
                string receiver = string.Empty;
                // FMSGNUMBER is not the key column, so when more than one set shares a number, the
                // fields and receiver of the last row read overwrite those of the earlier ones.
                while (reader.Read())
                {
                    int level = 0;
                    int msgType = 0;
                    // A failed parse leaves level or msgType at 0, as in GetMsgSetModel.
                    int.TryParse(ObjectUtils.GetString(reader["FMSGLEVEL"]), out level);
                    int.TryParse(ObjectUtils.GetString(reader["FMSGTYPE"]), out msgType);
                    DateTime sendTime = DateTime.MinValue;
                    // Unparsable send times fall back to DateTime.MinValue.
                    DateTime.TryParse(ObjectUtils.GetString(reader["FSENDTIME"]), out sendTime);


                    msgSetModel.Id = ObjectUtils.GetString(reader["FID"]);
                    msgSetModel.MsgSetNumber = ObjectUtils.GetString(reader["FMSGNUMBER"]);
                    msgSetModel.MsgSetName = ObjectUtils.GetString(reader["FNAME"]);
                    msgSetModel.ObjectId = ObjectUtils.GetString(reader["FOBJECTID"]);
                    msgSetModel.SendConditionId = ObjectUtils.GetString(reader["FSENDCONDITIONID"]);
                    msgSetModel.Level = level;
                    msgSetModel.MsgType = msgType;
                    msgSetModel.MsgModelId = ObjectUtils.GetString(reader["FMSGMODELID"]);
                    msgSetModel.MsgReceiverId = ObjectUtils.GetString(reader["FMSGRECEIVERID"]);
                    msgSetModel.SendTime = sendTime;
                    // Only an exact "1" counts as true for each of these send and view flags.
                    msgSetModel.IsSendCenterMsg = ObjectUtils.GetString(reader["FISSENDCENTERMSG"]) == "1" ? true : false;
                    msgSetModel.IsSendMobileMsg = ObjectUtils.GetString(reader["FISSENDMOBILEMSG"]) == "1" ? true : false;
                    msgSetModel.IsSendMailMsg = ObjectUtils.GetString(reader["FISSENDMAILMSG"]) == "1" ? true : false;
                    msgSetModel.IsSendLightAppMsg = ObjectUtils.GetString(reader["FISSENDLIGHTAPPMSG"]) == "1" ? true : false;
                    msgSetModel.IsSendOnce = ObjectUtils.GetString(reader["FSENDONCE"]) == "1" ? true : false;
                    msgSetModel.MsgViewSet.OpenMsgObject = ObjectUtils.GetString(reader["FOPENMSGOBJECT"]) == "1" ? true : false;
                    msgSetModel.MsgViewSet.OpenMsgCustom = ObjectUtils.GetString(reader["FOPENMSGCUSTOM"]) == "1" ? true : false;
                    msgSetModel.MsgViewSet.OpenInDetailForm = ObjectUtils.GetString(reader["FOPENINDETAILFORM"]) == "1" ? true : false;
                    msgSetModel.MsgViewSet.OpenInPopForm = ObjectUtils.GetString(reader["FOPENINPOPFORM"]) == "1" ? true : false;
                    msgSetModel.MsgViewSet.OpenMsgPlugin = ObjectUtils.GetString(reader["FOPENMSGPLUGIN"]);
                    receiver = ObjectUtils.GetString(reader["FRECEIVER"]);
                }
                // Closing the reader first keeps receiver resolution from running while this
                // result set is still open.
                reader.Close();
                // As in GetMsgSetModel, receivers come from the last row read, or from an empty
                // string when no set has this number.
                msgSetModel.ReceiverIds = MessageSetUtil.GetReceiverUserId(ctx, receiver).ToArray();
            }
            return msgSetModel;
        }


        /// <summary>
        /// 删除消息集相关
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgSetPkId"></param>
        /// <param name="conditionId"></param>
        /// <param name="receiverBasId"></param>
        public void DeleteMsgSetAbout(Context ctx, string msgSetPkId, string conditionId, string receiverBasId)
        {
            // The batch is built only from the ids that are non-blank, so each argument can be
            // left empty to skip its part. For example, passing only conditionId deletes just the
            // send condition row.
            List<string> deleteSql = new List<string>();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(msgSetPkId))
            {
                // Single quotes in the id are doubled so the value stays one SQL string literal,
                // because these statements are batched as plain text rather than with parameters.
                deleteSql.Add($"DELETE FROM T_BAS_MSGTRIGGERSELECT WHERE FMSGSETID='{msgSetPkId.Replace("'", "''")}';");
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(conditionId))
            {
                deleteSql.Add($"DELETE FROM T_BAS_MSGSENDCONDITION WHERE FID='{conditionId.Replace("'", "''")}';");
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(receiverBasId))
            {
                // The escaped id is reused in all three receiver statements, so they match the
                // same FID value.
                string safeReceiverBasId = receiverBasId.Replace("'", "''");
                // This delete must stay ahead of the T_BAS_MESSAGERECEIVER delete: its subquery
                // reads FOTHERRECEIVERID from the receiver row, and once that row is gone the
                // subquery matches nothing and the other-receiver rows would remain.
                string otherreceiverSql=$"DELETE FROM T_BAS_OTHERRECEIVER WHERE FID IN (SELECT FOTHERRECEIVERID FROM T_BAS_MESSAGERECEIVER WHERE FID='{safeReceiverBasId}');";
                deleteSql.Add(otherreceiverSql);
                deleteSql.Add($"DELETE FROM T_BAS_MESSAGERECEIVER WHERE FID='{safeReceiverBasId}';");
                // T_BAS_MSGRECUSER rows are matched on the same FID as the receiver, which is the
                // same key CheckIsSelectReceiver queries.
                deleteSql.Add($"DELETE FROM T_BAS_MSGRECUSER WHERE FID='{safeReceiverBasId}';");

            }
            // All collected statements go through ExecuteBatch in list order: trigger actions,
            // then the condition, then the receiver rows.
            DBService dbService = new  DBService();
            dbService.ExecuteBatch(ctx, deleteSql);
        }

        /// <summary>
        ///发送广告消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="model"></param>
        public ResultInfo SendAdMessage(Context ctx, MessageSetModel model)
        {
            // Successful starts false and is overwritten only from the send result, so the return
            // value mirrors IsSuccessed.
            ResultInfo resultInfo = new ResultInfo();
            resultInfo.Successful = false;
            MessageSendService msgSendApi = new MessageSendService();
            // The notice is built from the loaded model. The channel list comes from the model's
            // send flags through MessageUtils.GetChannelList, while MessageChannel and
            // SourceNumber are fixed for advertisement messages.
            NoticeMessageSendInfo noticeMsgSendInfo = new NoticeMessageSendInfo
            {
                Level = model.Level,
                MessageTemplateId = model.MsgModelId,//广告消息集设置中只有一个模板
                MsgType = model.MsgType,
                ReceiverIds = model.ReceiverIds,
                ReceiverTemplateId = model.MsgReceiverId,
                MessageChannel = 1,
                MsgSettingId = model.Id,
                Channels = Message.MessageUtils.GetChannelList(model).ToArray(),
                SourceNumber = "SYS_XXLY06"
            };
            // Receivers must be attached before SendNoticeMessage. This call adds user, phone and
            // mail receivers to the send info, in addition to the ReceiverIds already copied from
            // the model.
            this.SetMessageReceiver(ctx, noticeMsgSendInfo);
            // Only the success flag of the send result is kept; the rest of MessageSendResultInfo
            // is dropped here. Use SendAdMessageReturnResult when the caller needs it.
            Kingdee.BOS.MessageCenter.Model.MessageSendResultInfo messageSendResultInfo = msgSendApi.SendNoticeMessage(ctx, noticeMsgSendInfo);
            resultInfo.Successful = messageSendResultInfo.IsSuccessed;
            return resultInfo;
        }
        /// <summary>
        /// 发送广告消息并返回结果信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public MessageSendResultInfo SendAdMessageReturnResult(Context ctx, MessageSetModel model)
        {
            // This instance is replaced by the send result, so what is returned is always the
            // object from SendNoticeMessage.
            MessageSendResultInfo messageSendResultInfo = new MessageSendResultInfo();
            MessageSendService msgSendApi = new MessageSendService();
            // Built the same way as in SendAdMessage, with the same fixed channel value and source
            // number, so the two methods send identical notices.
            NoticeMessageSendInfo noticeMsgSendInfo = new NoticeMessageSendInfo
            {
                Level = model.Level,
                MessageTemplateId = model.MsgModelId,//广告消息集设置中只有一个模板
                MsgType = model.MsgType,
                ReceiverIds = model.ReceiverIds,
                ReceiverTemplateId = model.MsgReceiverId,
                MessageChannel = 1,
                MsgSettingId = model.Id,
                Channels = Message.MessageUtils.GetChannelList(model).ToArray(),
                SourceNumber = "SYS_XXLY06"
            };
            // As in SendAdMessage, concrete receivers are added before sending.
            this.SetMessageReceiver(ctx, noticeMsgSendInfo);
            messageSendResultInfo = msgSendApi.SendNoticeMessage(ctx, noticeMsgSendInfo);
            return messageSendResultInfo;
        }

        /// <summary>
        /// 设置消息接收者
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sendMsgInfo"></param>
        public void SetMessageReceiver(Context ctx, AbstractMessageSendInfo sendMsgInfo)
        {
            // MessageReceiverService works out the receivers from the send info itself, for
            // example from its receiver template and receiver ids, and returns them grouped as
            // user ids, phone numbers and mail addresses.
            MessageReceiverService messageReceiverApi = new MessageReceiverService();
            MsgSetReceiveInfo msgSetReceiveInfo = messageReceiverApi.GetMessageReceiverInfo(ctx, sendMsgInfo);
            // One receiver object is added per entry, users first, then phones, then mail
            // addresses. Nothing is de-duplicated here, so an entry listed twice is added twice.
            foreach (long userId in msgSetReceiveInfo.UserIds)
            {
                UserMessageReceiver userMessageReceiver = new UserMessageReceiver();
                userMessageReceiver.UserId = userId;
                sendMsgInfo.AddMessageReceiver(userMessageReceiver);
            }
            foreach (string phone in msgSetReceiveInfo.PhoneNums)
            {
                MobileMessageReceiver mobileMessageReceiver = new MobileMessageReceiver();
                mobileMessageReceiver.Phone = phone;
                sendMsgInfo.AddMessageReceiver(mobileMessageReceiver);
            }
            foreach (string emailAdd in msgSetReceiveInfo.EmailAdds)
            {
                MailMessageReceiver mailMessageReceiver = new MailMessageReceiver();
                mailMessageReceiver.MailAddress = emailAdd;
                sendMsgInfo.AddMessageReceiver(mailMessageReceiver);
            }
        }

        /// <summary>
        /// 获取数据信息
        /// </summary>
        /// <param name="model"></param>
        /// <param name="channel"></param>
        /// <returns></returns>
        public NoticeSendMessageInfo CreateObjectSendMessageInfo(Kingdee.BOS.Core.MessageCenter.Messageset.MessageSetModel model,int channel)
        {
            // Only copies fields from the model, with no database access or receiver resolution.
            // MsgSettingId, Channels, SourceNumber and the concrete receivers are left unset,
            // unlike the notices built in the send methods.
            NoticeSendMessageInfo noticeMsgSendInfo = new Kingdee.BOS.Core.MessageCenter.NoticeSendMessageInfo
            {
                Level = model.Level,
                MessageTemplateId = model.MsgModelId,//广告消息集设置中只有一个模板
                MsgType = model.MsgType,
                ReceiverIds = model.ReceiverIds,
                ReceiverTemplateId = model.MsgReceiverId,
                MessageChannel = channel//其它信息通道类型
            };

            return noticeMsgSendInfo;
        }

        /// <summary>
        /// 公告消息中设置的是否已发送消息标识
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgSetId"></param>
        /// <param name="isSendAdMsg"></param>
        public void UpdateAdMsgIsSend(Context ctx, string msgSetId, string isSendAdMsg)
        {
            // The flag is written exactly as passed, with no mapping to "1" or "0", and the number
            // of rows affected is not checked. An unknown msgSetId simply changes nothing.
            string sql = $"UPDATE T_BAS_MESSAGESETTING SET FISSENDADMSG=@FISSENDADMSG WHERE FID=@FMSGSETID";
            List<SqlParam> para = new List<SqlParam> { new SqlParam("@FISSENDADMSG", KDDbType.String, isSendAdMsg), new SqlParam("@FMSGSETID", KDDbType.String, msgSetId) };
            DBUtils.Execute(ctx, sql, para);
        }

        /// <summary>
        /// 根据审批流Id获取审批人信息
        /// </summary>
        public List<long> GetReceiverUserIdById(Context ctx, string Id)
        {
            // This list is replaced by the reader's result, so the caller gets whatever
            // MessageSetReader.GetReceiverUserIdById returns for the id.
            List<long> userIds = new List<long>();
            MessageSetReader reader = new MessageSetReader(ctx);
            userIds = reader.GetReceiverUserIdById(Id);
            return userIds;
        }

        /// <summary>
        /// 记录消息集执行的结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgSetExeRst"></param>
        public void RecordMsgSetExecuteResult(Context ctx, MsgSetExecuteResult msgSetExeRst)
        {
            // A new writer is created per call with the caller's context, and recording is fully
            // delegated to MsgSetExecuteWriter.
            MsgSetExecuteWriter writer = new MsgSetExecuteWriter(ctx);
            writer.RecordMsgSetExeRst(msgSetExeRst);
        }

        /// <summary>
        /// 设置消息中心调度的状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="status"></param>
        public void SetMsgCenterScheduleStatus(Context ctx, string status)
        {
            // Every T_BAS_SCHEDULEINFO row with this schedule type id gets the new status; the
            // status string is stored as given.
            string sql = "UPDATE T_BAS_SCHEDULEINFO SET FSTATUS=@FSTATUS WHERE FSCHEDULETYPEID='BAS_MSGCENTERSCHEDULE';";
            List<SqlParam> para = new List<SqlParam> { new SqlParam("@FSTATUS", KDDbType.String, status) };
            DBUtils.Execute(ctx, sql, para);
        }

        /// <summary>
        /// 检查是否选择接收人
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="Id"></param>
        /// <returns></returns>
        public bool CheckIsSelectReceiver(Context ctx, string Id)
        {
            // Stays false when the receiver has no T_BAS_MSGRECUSER rows, or when every row's
            // FENTRYID is blank.
            bool isSelect = false;
            string sql = "SELECT FENTRYID FROM T_BAS_MSGRECUSER WHERE FID=@FID ";
            List<SqlParam> sqlParams = new List<SqlParam> { new SqlParam("@FID", KDDbType.String, Id) };
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, sqlParams))
            {
                string FENTRYID = "";
                while (reader.Read())
                {
                    FENTRYID = ObjectUtils.GetString(reader["FENTRYID"]);
                    // The first row with a non-blank FENTRYID settles the answer, so the loop
                    // stops there instead of reading the rest.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FENTRYID))
                    {
                        isSelect = true;
                        break;
                    }
                }
                reader.Close();
            }

            return isSelect;
        }

        /// <summary>
        /// 删除消息重发
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ruleId"></param>
        public void DeleteExecution(Context ctx, string ruleId)
        {
            // Deletion is delegated to MsgSetExecuteWriter, which receives the rule id as given.
            MsgSetExecuteWriter writer = new MsgSetExecuteWriter(ctx);
            writer.DeleteExecution(ruleId);
        }

        /// <summary>
        ///保存重发设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgResendSetModel"></param>
        public ResultInfo SaveMessageResendSetting(Context ctx, MsgResendSetModel msgResendSetModel)
        {
            ResultInfo resultInfo = new ResultInfo();

            string sql = "";
            List<SqlParam> sqlParams = new List<SqlParam>();
            // A blank Id means the setting has not been stored yet, so a new row is inserted.
            // Otherwise Id is the FENTRYID of an existing row, the same value
            // GetMessageResendSetting returns in the model's Id.
            if (string.IsNullOrWhiteSpace(msgResendSetModel.Id))
            {
                sql = @"INSERT INTO T_BAS_MESSAGERESENDSETTING(FID,FENTRYID,FUNREADTIME,FINTERVALTIME,FRESENDNUM,FSTATUS,FCREATETIME) 
                        VALUES(@FID,@FENTRYID,@FUNREADTIME,@FINTERVALTIME,@FRESENDNUM,@FSTATUS,NOW())";
                // The new FENTRYID comes from the sequence service and is not written back to
                // msgResendSetModel, so the model's Id stays blank after the insert.
                string entryId = ServiceFactory.GetDBService(ctx).GetSequenceString(1).First();
                // FID holds the message set id, which links the resend row to its set;
                // GetMessageResendSetting and UpdateMsgResendSetIsEnable both look rows up by it.
                sqlParams.Add(new SqlParam("@FID", KDDbType.String, msgResendSetModel.MsgSetId));
                sqlParams.Add(new SqlParam("@FENTRYID", KDDbType.String, entryId));
                sqlParams.Add(new SqlParam("@FUNREADTIME", KDDbType.Int32, msgResendSetModel.UnReadTime));
                sqlParams.Add(new SqlParam("@FINTERVALTIME", KDDbType.Int32, msgResendSetModel.IntervalTime));
                sqlParams.Add(new SqlParam("@FRESENDNUM", KDDbType.Int32, msgResendSetModel.ResendNum));
                // The enable flag is stored as "1" or "0", matching the "1" test used when reading
                // it back.
                sqlParams.Add(new SqlParam("@FSTATUS", KDDbType.String, msgResendSetModel.IsEnable ? "1" : "0"));
            }
            else
            {
                // The update matches on FENTRYID, not FID, so it changes only the single entry
                // named by Id and leaves FID as it was.
                sql = @"UPDATE T_BAS_MESSAGERESENDSETTING SET FUNREADTIME=@FUNREADTIME,FINTERVALTIME=@FINTERVALTIME,FRESENDNUM=@FRESENDNUM,FSTATUS=@FSTATUS,FMODIFYTIME=NOW()
                        WHERE FENTRYID=@FENTRYID";
                sqlParams.Add(new SqlParam("@FENTRYID", KDDbType.String, msgResendSetModel.Id));
                sqlParams.Add(new SqlParam("@FUNREADTIME", KDDbType.Int32, msgResendSetModel.UnReadTime));
                sqlParams.Add(new SqlParam("@FINTERVALTIME", KDDbType.Int32, msgResendSetModel.IntervalTime));
                sqlParams.Add(new SqlParam("@FRESENDNUM", KDDbType.Int32, msgResendSetModel.ResendNum));
                sqlParams.Add(new SqlParam("@FSTATUS", KDDbType.String, msgResendSetModel.IsEnable ? "1" : "0"));
            }
            // Success is judged only by affected rows: an update whose FENTRYID no longer exists
            // affects 0 rows and reports false.
            int affectNum = DBUtils.Execute(ctx, sql, sqlParams);
            if (affectNum > 0)
            {
                resultInfo.Successful = true;
            }
            else
            {
                resultInfo.Successful = false;
            }
            return resultInfo;
        }

        /// <summary>
        /// 获取当前消息集消息重发设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgSetId"></param>
        public MsgResendSetModel GetMessageResendSetting(Context ctx, string msgSetId)
        {
            // When no row matches, this model is returned as constructed, without MsgSetId being
            // set.
            MsgResendSetModel resendSetModel = new MsgResendSetModel();
            string sql = "SELECT FENTRYID,FUNREADTIME,FINTERVALTIME,FRESENDNUM,FSTATUS FROM T_BAS_MESSAGERESENDSETTING WHERE FID=@FID";
            List<SqlParam> sqlParams = new List<SqlParam> { new SqlParam("@FID", KDDbType.String, msgSetId) };
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, sqlParams))
            {
                // If a set had several resend rows, each would overwrite the model and the last
                // row read would win.
                while (reader.Read())
                {
                    resendSetModel.MsgSetId = msgSetId;
                    resendSetModel.Id = Convert.ToString(reader["FENTRYID"]);
                    // Convert.ToInt32 throws InvalidCastException on a DBNull value, so a NULL in
                    // any of these three columns makes the read fail rather than default to 0.
                    resendSetModel.UnReadTime = Convert.ToInt32(reader["FUNREADTIME"]);
                    resendSetModel.IntervalTime = Convert.ToInt32(reader["FINTERVALTIME"]);
                    resendSetModel.ResendNum = Convert.ToInt32(reader["FRESENDNUM"]);
                    // Only "1" reads as enabled, matching how SaveMessageResendSetting writes the
                    // flag.
                    resendSetModel.IsEnable = ObjectUtils.GetString(reader["FSTATUS"]) == "1" ? true : false;
                }
                reader.Close();
            }
            return resendSetModel;
        }

        /// <summary>
        /// 开启和停用该行的数据
        /// </summary>
        /// <param name="msgSetId"></param>
        /// <param name="isEnable"></param>
        /// <returns></returns>
        public ResultInfo UpdateMsgResendSetIsEnable(Context ctx, string msgSetId, string isEnable)
        {
            ResultInfo resultInfo = new ResultInfo();
            // Matching on FID updates every resend row of the message set, not one entry, and
            // stamps FENABLETIME on each.
            string sql = "UPDATE T_BAS_MESSAGERESENDSETTING SET FSTATUS=@FSTATUS,FENABLETIME=NOW() WHERE FID=@FID";
            List<SqlParam> sqlParams = new List<SqlParam>();
            // isEnable is stored as passed, but readers treat only "1" as enabled, so any other
            // value reads back as disabled.
            sqlParams.Add(new SqlParam("@FSTATUS", KDDbType.String, isEnable));
            sqlParams.Add(new SqlParam("@FID", KDDbType.String, msgSetId));

            // Success is judged by affected rows: a set with no resend rows affects 0 rows and
            // reports false.
            int affectNum = DBUtils.Execute(ctx, sql, sqlParams);
            if (affectNum > 0)
            {
                resultInfo.Successful = true;
            }
            else
            {
                resultInfo.Successful = false;
            }
            return resultInfo;
        }
    }


}
