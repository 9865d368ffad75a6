/*
 * Writes message-setting records with parameterized SQL through DBUtils, using the Context passed
 * to the constructor. CreateYyKdMsgSet first calls CheckMsgSetIsExist. Only when no type-5 setting
 * with that ID exists does it queue inserts for the setting, its locale row, a receiver header,
 * the other-receiver flags, optional receiver entries and trigger actions, then run them all in
 * one ExecuteBatch call. The setting, receiver and other-receiver rows are linked by IDs drawn
 * from the DB service sequence before any insert runs. UpdateAdMsgIsSend and RecordSendOnceMsg
 * each run a single statement on their own.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
    /// <summary>
    /// Holds no state beyond Context, which every method passes to its database calls; the inserts
    /// also read the current user ID from it.
    /// </summary>
    public class MessageSetWriter
    {
        /// <summary>
        /// The setter is public, so each call uses whatever context is set at the time of the call,
        /// not necessarily the one given to the constructor.
        /// </summary>
        public Context Context { get; set; }

        public MessageSetWriter(Context ctx)
        {
            this.Context = ctx;
        }

        /// <summary>
        /// 更新消息设置的是否发送过AD通知的标记字段是否发送AD消息为是
        /// </summary>
        /// <param name="msgSetModel"></param>
        public void UpdateAdMsgIsSend(MessageSetModel msgSetModel)
        {
            // The statement only ever sets the flag to '1'. If msgSetModel.Id matches no row,
            // nothing changes and the affected-row count is discarded.
            string sql = "UPDATE T_BAS_MESSAGESETTING SET FISSENDADMSG='1' WHERE FID=@FMSGSETID";
            List<SqlParam> parameters = new List<SqlParam>() { new SqlParam("@FMSGSETID", KDDbType.String, msgSetModel.Id) };
            DBUtils.Execute(this.Context, sql, parameters);
        }

        /// <summary>
        /// 记录一次性消息的发送，保证每人只能收到一次
        /// </summary>
        public void RecordSendOnceMsg(SendMessageInfo sendMessageInfo)
        {
            string sql = "INSERT INTO T_BAS_SENDONCERECORD(FID,FMSGSETID,FRECEIVERID,FRECEIVETIME) VALUES (@FID,@FMSGSETID,@FRECEIVERID,@FRECEIVETIME)";
            IDBService dbService = ServiceFactory.GetDBService(this.Context);
            // GetSequenceString(1) asks the sequence service for one new ID, and FirstOrDefault
            // takes it as this record's key.
            string pkId = dbService.GetSequenceString(1).FirstOrDefault();
            // The receiver written is the current context user, not anyone named in
            // sendMessageInfo, and the time is the server's local DateTime.Now. This method does
            // not look for an existing row before inserting.
            List<SqlParam> parameters = new List<SqlParam>()
            {
                new SqlParam("@FID",KDDbType.String,pkId),
                new SqlParam("@FMSGSETID",KDDbType.String,sendMessageInfo.MsgSettingId),
                new SqlParam("@FRECEIVERID",KDDbType.Int64,Context.UserId),
                new SqlParam("@FRECEIVETIME",KDDbType.DateTime,DateTime.Now)
            };

            DBUtils.Execute(this.Context, sql, parameters);
        }

        /// <summary>
        /// 创建运营看板消息设置
        /// </summary>
        public ResultInfo CreateYyKdMsgSet(YunYingKDMsgSetModel yyKdMsgSetModel)
        {
            // Successful is only set at the end, when ExecuteBatch returns a positive count; the
            // early return below hands back this object untouched.
            ResultInfo result = new ResultInfo();
            // Copies the caller's fields into a MessageSetModel. The fixed values here (type 5,
            // send-once, center message) match the constants written as parameters in the insert
            // below.
            MessageSetModel msgSetModel = new MessageSetModel();
            msgSetModel.Id = yyKdMsgSetModel.MsgSetId;
            msgSetModel.Level = yyKdMsgSetModel.Level;
            msgSetModel.MsgModelId = yyKdMsgSetModel.MsgModelId;
            msgSetModel.MsgSetName = yyKdMsgSetModel.MsgSetName;
            msgSetModel.MsgSetNumber = yyKdMsgSetModel.MsgSetNumber;
            msgSetModel.MsgType = 5;
            msgSetModel.ObjectId = yyKdMsgSetModel.ObjectId;
            msgSetModel.SendTime = yyKdMsgSetModel.AvailableTime;
            msgSetModel.IsSendOnce = true;
            msgSetModel.IsSendCenterMsg = true;
            IDBService dbService = ServiceFactory.GetDBService(this.Context);
            // The receiver-header ID is drawn here so that one value can be written as
            // FMSGRECEIVERID on the setting and as FID on the receiver header and every
            // receiver-user row.
            msgSetModel.MsgReceiverId = dbService.GetSequenceString(1).FirstOrDefault();

            // Statements are only queued in this list; nothing from this method reaches the
            // database until the single ExecuteBatch call.
            List<SqlObject> sqlObjectList = new List<SqlObject>();

            // When a type-5 setting with this ID already exists, nothing is written. Successful
            // then stays as initialised, the same state as a batch that affected no rows.
            if (this.CheckMsgSetIsExist(msgSetModel))
            {
                return result;
            }

            string pkIdMsgSetting_I = dbService.GetSequenceString(1).FirstOrDefault();//消息配置I_L中的FPKID
            string triggerActName = string.Empty;//触发动作名字采用';'拼接,对应消息配置I_L中的FTRIGGERACTNAME
            if (yyKdMsgSetModel.TriggerActName != null)
            {
                // For example, trigger names ["Save", "Audit"] become "Save;Audit". A null list
                // leaves the empty string.
                triggerActName = string.Join(";", yyKdMsgSetModel.TriggerActName);
            }
            //当前语言ID 创建默认语言的消息配置L表数据
            int localeId = 2052;
            // The locale row uses the user's LCID when the context has a locale; otherwise it
            // falls back to 2052.
            if (this.Context.UserLocale != null)
            {
                int lcid = this.Context.UserLocale.LCID;
                localeId = this.Context.UserLocale.LCID;
            }

            //组织消息设置
            string sqlMsgSetting = @"INSERT INTO T_BAS_MESSAGESETTING(FID,FMSGNUMBER,FMSGTYPE,FOBJECTID,FMSGLEVEL,FSENDTIME,FISSENDCENTERMSG,FISSENDMOBILEMSG,FISSENDMAILMSG,FISSENDLIGHTAPPMSG,FISSENDINFOMSG,FMSGMODELID,FMSGRECEIVERID,FISSYSPRESET,FCREATORID,FCREATEDATE,FSTATUS,FISONLINESYNC,FSENDONCE,FFORBIDSTATUS,FENABLETIME) VALUES (@FID,@FMSGNUMBER,@FMSGTYPE,@FOBJECTID,@FMSGLEVEL,@FSENDTIME,@FISSENDCENTERMSG,@FISSENDMOBILEMSG,@FISSENDMAILMSG,@FISSENDLIGHTAPPMSG,@FISSENDINFOMSG,@FMSGMODELID,@FMSGRECEIVERID,@FISSYSPRESET,@FCREATORID,@FCREATEDATE,@FSTATUS,@FISONLINESYNC,@FSENDONCE,@FFORBIDSTATUS,@FENABLETIME) ";
            // The channel flags are fixed: only the message-center flag is '1', while mobile,
            // mail, light-app and info are '0'. The setting is also marked preset, enabled and
            // send-once. FSENDTIME comes from AvailableTime, and the creator is the context user
            // cast to int.
            List<SqlParam> parametersMsgSetting = new List<SqlParam>()
            {
                new SqlParam("@FID",KDDbType.String,msgSetModel.Id),
                new SqlParam("@FMSGNUMBER",KDDbType.String,msgSetModel.MsgSetNumber),
                new SqlParam("@FMSGTYPE",KDDbType.Int32,5),
                new SqlParam("@FOBJECTID",KDDbType.String,msgSetModel.ObjectId),
                new SqlParam("@FMSGLEVEL",KDDbType.Int32,msgSetModel.Level),
                new SqlParam("@FSENDTIME",KDDbType.DateTime,msgSetModel.SendTime),
                new SqlParam("@FISSENDCENTERMSG",KDDbType.String,"1"),
                new SqlParam("@FISSENDMOBILEMSG",KDDbType.String,"0"),
                new SqlParam("@FISSENDMAILMSG",KDDbType.String,"0"),
                new SqlParam("@FISSENDLIGHTAPPMSG",KDDbType.String,"0"),
                new SqlParam("@FISSENDINFOMSG",KDDbType.String,"0"),
                new SqlParam("@FMSGMODELID",KDDbType.String,msgSetModel.MsgModelId),
                new SqlParam("@FMSGRECEIVERID",KDDbType.String,msgSetModel.MsgReceiverId),
                new SqlParam("@FISSYSPRESET",KDDbType.String,"1"),
                new SqlParam("@FCREATORID",KDDbType.Int32,(int)this.Context.UserId),
                new SqlParam("@FCREATEDATE",KDDbType.DateTime,DateTime.Now),
                new SqlParam("@FSTATUS",KDDbType.String,"1"),//启用状态
                new SqlParam("@FISONLINESYNC",KDDbType.String,"1"),
                new SqlParam("@FSENDONCE",KDDbType.String,"1"),
                new SqlParam("@FFORBIDSTATUS",KDDbType.String,"A"),
                new SqlParam("@FENABLETIME",KDDbType.DateTime,DateTime.Now),
            };
            sqlObjectList.Add(new SqlObject(sqlMsgSetting, parametersMsgSetting));//消息配置 I

            //需要新增的是消息配置I_L，方便设置不同语言的数据
            string sqlMSL = "INSERT INTO T_BAS_MESSAGESETTING_L(FPKID,FID,FLOCALEID,FNAME,FTRIGGERACTNAME) VALUES (@FPKID,@FID,@FLOCALEID,@FNAME,@FTRIGGERACTNAME)";
            List<SqlParam> parameterMSL = new List<SqlParam>()
            {
                 new SqlParam("@FPKID",KDDbType.String,pkIdMsgSetting_I),
                 new SqlParam("@FID",KDDbType.String, msgSetModel.Id),
                 new SqlParam("@FLOCALEID",KDDbType.Int32,localeId),
                 new SqlParam("@FNAME",KDDbType.String,msgSetModel.MsgSetName),
                 new SqlParam("@FTRIGGERACTNAME",KDDbType.String,triggerActName)
            };
            sqlObjectList.Add(new SqlObject(sqlMSL, parameterMSL));//消息配置-多语言

            //创建消息接受人
            string otherReceiverFid = dbService.GetSequenceString(1).FirstOrDefault();
            // The receiver header has an empty FRECEIVER. It points through FOTHERRECEIVERID to
            // the other-receiver row queued next, whose FID is otherReceiverFid.
            string sqlMsgReceiver = "INSERT INTO T_BAS_MESSAGERECEIVER(FID,FRECEIVER,FOTHERRECEIVERID) VALUES (@FID,@FRECEIVER,@FOTHERRECEIVERID)";
            List<SqlParam> parametersMsgReceiver = new List<SqlParam>()
            {
                 new SqlParam("@FID",KDDbType.String,msgSetModel.MsgReceiverId),
                 new SqlParam("@FRECEIVER",KDDbType.String,""),
                 new SqlParam("@FOTHERRECEIVERID",KDDbType.String,otherReceiverFid),
            };
            sqlObjectList.Add(new SqlObject(sqlMsgReceiver, parametersMsgReceiver));

            string sqlOtherReceiver = "INSERT INTO T_BAS_OTHERRECEIVER(FID,FALLUSERREC,FOPERATORREC,FSYSADMIN) VALUES (@FID,@FALLUSERREC,@FOPERATORREC,@FSYSADMIN)";
            // FALLUSERREC is always '0'. The operator and admin flags are the caller's values
            // converted by ObjectUtils.GetString, and the same converted strings decide below
            // whether receiver entries are added.
            List<SqlParam> parametersOtherReceiver = new List<SqlParam>()
            {
                 new SqlParam("@FID",KDDbType.String,otherReceiverFid),
                 new SqlParam("@FALLUSERREC",KDDbType.String,"0"),
                 new SqlParam("@FOPERATORREC",KDDbType.String,ObjectUtils.GetString(yyKdMsgSetModel.IsOperatorReceive)),
                 new SqlParam("@FSYSADMIN",KDDbType.String,ObjectUtils.GetString(yyKdMsgSetModel.IsAdminReceive)),
            };
            sqlObjectList.Add(new SqlObject(sqlOtherReceiver, parametersOtherReceiver));

            // Only a converted value of exactly "1" counts here. Any other value still writes the
            // flag above but adds no entry row.
            bool isOperatorReceive = ObjectUtils.GetString(yyKdMsgSetModel.IsOperatorReceive) == "1";
            if (isOperatorReceive)
            {
                // Each entry gets its own sequence ID but shares FID with the receiver header,
                // which groups it under this setting's receivers. FTYPE and FRECOBJ hold display
                // texts loaded through ResManager.
                string entryId = dbService.GetSequenceString(1).FirstOrDefault();
                string sqlMsgRecUser = "INSERT INTO T_BAS_MSGRECUSER(FID,FENTRYID,FSEQ,FTYPE,FRECOBJ) VALUES (@FID,@FENTRYID,@FSEQ,@FTYPE,@FRECOBJ)";
                List<SqlParam> parametersMsgRecUser = new List<SqlParam>()
                 {
                     new SqlParam("@FID",KDDbType.String,msgSetModel.MsgReceiverId),
                     new SqlParam("@FENTRYID",KDDbType.String,entryId),
                     new SqlParam("@FSEQ",KDDbType.Int32,1),
                     new SqlParam("@FTYPE",KDDbType.String,ResManager.LoadKDString("系统预置接收人","00225801000023043",SubSystemType.BD)),
                     new SqlParam("@FRECOBJ",KDDbType.String,ResManager.LoadKDString("操作本人","00225801000020300",SubSystemType.BD))
                 };
                sqlObjectList.Add(new SqlObject(sqlMsgRecUser, parametersMsgRecUser));//消息表 有操作人的情况
            }

            bool isAdminReceive = ObjectUtils.GetString(yyKdMsgSetModel.IsAdminReceive) == "1";
            if (isAdminReceive)
            {
                // FSEQ numbers the entries from 1. With both flags set, the operator entry gets 1
                // and the admin entry 2; with only the admin flag set, the admin entry gets 1.
                int i = 1;
                if (isOperatorReceive) i++;
                string entryId = dbService.GetSequenceString(1).FirstOrDefault();
                string sqlMsgRecUser = "INSERT INTO T_BAS_MSGRECUSER(FID,FENTRYID,FSEQ,FTYPE,FRECOBJ) VALUES (@FID,@FENTRYID,@FSEQ,@FTYPE,@FRECOBJ)";
                List<SqlParam> parametersMsgRecUser = new List<SqlParam>()
                 {
                     new SqlParam("@FID",KDDbType.String,msgSetModel.MsgReceiverId),
                     new SqlParam("@FENTRYID",KDDbType.String,entryId),
                     new SqlParam("@FSEQ",KDDbType.Int32,i),
                     new SqlParam("@FTYPE",KDDbType.String,ResManager.LoadKDString("系统预置接收人","00225801000023043",SubSystemType.BD)),
                     new SqlParam("@FRECOBJ",KDDbType.String,ResManager.LoadKDString("系统管理员","00226034030043391",SubSystemType.BD))
                 };
                sqlObjectList.Add(new SqlObject(sqlMsgRecUser, parametersMsgRecUser));//消息表 系统管理员
            }

            //消息触发动作表添加中间表数据
            if (yyKdMsgSetModel.TriggerAction != null)
            {
                // Queues one T_BAS_MSGTRIGGERSELECT row per TriggerAction item, each with a new
                // sequence ID. Repeated items queue repeated inserts, and a null list adds none.
                foreach (string item in yyKdMsgSetModel.TriggerAction)
                {
                    string pkId = dbService.GetSequenceString(1).FirstOrDefault();//FID 主键
                    string sqlMsgTriSelectionTable = "INSERT INTO T_BAS_MSGTRIGGERSELECT(FID,FMSGSETID,FTRIGGERACTION) VALUES (@FID,@FMSGSETID,@FTRIGGERACTION)";
                    List<SqlParam> sqlMsgTriSelectionParam = new List<SqlParam>() {
                    new SqlParam("@FID",KDDbType.String,pkId),
                    new SqlParam("@FMSGSETID",KDDbType.String,msgSetModel.Id),
                    new SqlParam("@FTRIGGERACTION",KDDbType.String,item)
                    };
                    sqlObjectList.Add(new SqlObject(sqlMsgTriSelectionTable, sqlMsgTriSelectionParam));//消息触发动作表 T_BAS_MSGTRIGGERSELECT
                }
            }
            // Successful becomes true whenever the batch reports any affected rows; the count is
            // not compared with the number of queued statements.
            int rs = DBUtils.ExecuteBatch(this.Context, sqlObjectList);
            if (rs > 0)
            {
                result.Successful = true;
            }
            return result;
        }

        /// <summary>
        /// 检查消息配置是否存在,即系统管理员是否提前预制数据
        /// </summary>
        /// <param name="msgSetModel">T_BAS_MESSAGESETTING -> MessageSetModel</param>
        /// <returns>bool</returns>
        public bool CheckMsgSetIsExist(MessageSetModel msgSetModel)
        {
            bool result = false;
            // Matches on both FID and type 5, so a setting with the same ID but a different type
            // is not counted as existing.
            string sql = "SELECT COUNT(*) AS COUNT FROM T_BAS_MESSAGESETTING WHERE FID=@FID AND FMSGTYPE=@FMSGTYPE";
            List<SqlParam> parameters = new List<SqlParam>()
            {
                new SqlParam("@FID",KDDbType.String,msgSetModel.Id),
                new SqlParam("@FMSGTYPE",KDDbType.Int32,5)
            };
            // COUNT(*) returns one row. Its value is read as text and parsed, and result becomes
            // true only when it is an integer above zero; anything else leaves result false.
            using (var reader = DBUtils.ExecuteReader(this.Context, sql, parameters))
            {
                while (reader.Read())
                {
                    string count = ObjectUtils.GetString(reader["COUNT"]);
                    if (StringUtils.IsInt(count) && int.Parse(count) > 0)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }
    }
}
