/*
 * Reads message-center data from the recent-message table, the history table and their content,
 * template and source tables, and maps each result row into one of several message objects. Most
 * id-based readers follow one pattern. They remove duplicate ids, bind them as a single
 * table-valued @MSGIDS parameter joined as T2, and bind the current user's locale id, or a fixed
 * fallback, for the localized title and content joins. The per-user readers filter by receiver and
 * by the optional MessageQueryInfo settings. GetUserMessagInfoCount and GetUserMessagInfos both
 * build their SQL through BulidQuerySql, so they apply exactly the same filters. Template and
 * channel-content lookups are keyed by content id, and two further queries select messages due for
 * resending and today's cross-process records.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.MessageCenter.Model;



namespace Kingdee.BOS.App.MessageCenter.Data
{
    /// <summary>
    /// 消息查询类
    /// </summary>
    public class MessageItemReader : AbstractReader
    {
        /// <summary>
        /// 消息查询类
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        public MessageItemReader(Context ctx) : base(ctx) { }

        /// <summary>
        /// 获取用户消息数量
        /// </summary>
        /// <param name="userId">接收者</param>
        /// <param name="messageQueryInfo">消息查询信息</param>
        /// <returns>消息数量</returns>
        public int GetUserMessagItemsCount(long userId,MessageQueryInfo messageQueryInfo)
        {
            // Counts recent-message rows for one receiver. Each optional setting of
            // messageQueryInfo appends one AND clause and binds its own parameter, so a null
            // messageQueryInfo counts every recent message of that receiver.
            string sql = "SELECT COUNT(FID) FROM T_BAS_MESSAGERECENT WHERE FRECEIVERID = @FRECEIVERID";
            List<SqlParam> sqlParams = new List<SqlParam>();
            var localId = this.Context.UserLocale != null ? this.Context.UserLocale.LCID : 2052;
            // The long receiver id is cast to Int32 before binding, so only ids within the Int32
            // range are matched as given.
            sqlParams.Add(new SqlParam("@FRECEIVERID", KDDbType.Int32, (int)userId));
            if (messageQueryInfo != null)
            {
                // BeginTime is nullable, and a lower bound on creation time is added only when it
                // has a value; the bound includes that exact instant.
                if (messageQueryInfo.BeginTime != null)
                {
                    sql += " AND FCREATETIME >= @FCREATETIME";
                    sqlParams.Add(new SqlParam("@FCREATETIME", KDDbType.DateTime, messageQueryInfo.BeginTime.Value));
                }
                // A null or empty ViewStatus leaves view status unfiltered; any other string is
                // compared exactly as an ANSI string.
                if (!StringUtils.IsEmpty(messageQueryInfo.ViewStatus))
                {
                    sql += " AND FVIEWSTATUS = @FVIEWSTATUS";
                    sqlParams.Add(new SqlParam("@FVIEWSTATUS", KDDbType.AnsiString, messageQueryInfo.ViewStatus));
                }
                if (!ListUtils.IsEmpty(messageQueryInfo.MsgTypes))
                {
                    // Duplicates are removed first so each distinct type gets one placeholder. For
                    // MsgTypes {1, 1, 3}, AddInParams binds @MSGTYPE0 and @MSGTYPE1, and the
                    // clause becomes FMSGTYPE IN (@MSGTYPE0,@MSGTYPE1).
                    var msgTypes = messageQueryInfo.MsgTypes.Distinct().ToArray();
                    var msgTypesStr = AddInParams(msgTypes, "@MSGTYPE", sqlParams);
                    sql += string.Format(" AND FMSGTYPE IN ({0}) ", msgTypesStr);
                }
                if (!ListUtils.IsEmpty(messageQueryInfo.Channels))
                {
                    // Channels use their own @CHANNEL prefix, so their placeholders do not collide
                    // with the message-type placeholders in the same parameter list.
                    var channels = messageQueryInfo.Channels.Distinct().ToArray();
                    var channelsStr = AddInParams(channels, "@CHANNEL", sqlParams);
                    sql += string.Format(" AND FCHANNEL IN ({0}) ", channelsStr);
                }
                // A level of zero or less leaves the level unfiltered; only a positive level
                // narrows the count.
                if (messageQueryInfo.MsgLevel > 0)
                {
                    sql += " AND FMSGLEVEL = @FMSGLEVEL";
                    sqlParams.Add(new SqlParam("@FMSGLEVEL", KDDbType.Int32, messageQueryInfo.MsgLevel));
                }
            }

            // The statement assembled above runs as one scalar query together with every parameter
            // collected along the way.
            var ct= DBUtils.ExecuteScalar<int>(this.Context, sql,0, sqlParams.ToArray());
            return ct;
        }

        /// <summary>
        /// 获取用户消息数据
        /// </summary>
        /// <param name="userId">接收者</param>
        /// <param name="messageQueryInfo">消息查询信息</param>
        /// <returns>消息集合</returns>
        public List<MessageItem> GetUserMessagItems(long userId, MessageQueryInfo messageQueryInfo)
        {
            // Lists a receiver's recent messages with localized titles. The title comes through
            // two LEFT JOINs, so a message without a content row, or without text for the current
            // locale, is still returned, only with no title.
            List<MessageItem> msgs = new List<MessageItem>();
            string sql = "SELECT M.FID,M.FRECEIVERID,M.FSENDERID,M.FCREATETIME,M.FVIEWSTATUS,M.FPROCESSINGSTATUS,M.FMSGTYPE,M.FGUID,\r\n" +
                "M.FCONTENTID,M.FOBJECTTYPEID,M.FOBJSUBSYSTEM,M.FTOPCLASS,M.FLINKPKID,\r\n" +
                "CL.FTITLE,CL.FCONTENT\r\n" +
                "FROM T_BAS_MESSAGERECENT M\r\n" +
                "LEFT JOIN T_BAS_MESSAGECONTENT MC ON MC.FID = M.FCONTENTID \r\n" +
                "LEFT JOIN T_BAS_MESSAGECONTENT_L CL ON CL.FID = MC.FID AND CL.FLOCALEID = @FLOCALEID\r\n" +
                "WHERE 1 =1 AND M.FRECEIVERID = @FRECEIVERID";
            List<SqlParam> sqlParams = new List<SqlParam>();
            // When the context carries no user locale, the fixed fallback locale id is bound for
            // the localized join instead.
            var localId = 2052;
            if (this.Context.UserLocale != null) localId = this.Context.UserLocale.LCID;
            sqlParams.Add(new SqlParam("@FLOCALEID", KDDbType.Int32, localId));
            sqlParams.Add(new SqlParam("@FRECEIVERID", KDDbType.Int32, (int)userId));
            // Only BeginTime, ViewStatus and MsgTypes are read from messageQueryInfo here. No
            // ORDER BY is added, so rows come back in whatever order the database returns them.
            if (messageQueryInfo != null)
            {
                if (messageQueryInfo.BeginTime != null)
                {
                    sql += " AND M.FCREATETIME >= @FCREATETIME";
                    sqlParams.Add(new SqlParam("@FCREATETIME", KDDbType.DateTime, messageQueryInfo.BeginTime.Value));
                }
                if (!StringUtils.IsEmpty(messageQueryInfo.ViewStatus))
                {
                    sql += " AND M.FVIEWSTATUS = @FVIEWSTATUS";
                    sqlParams.Add(new SqlParam("@FVIEWSTATUS", KDDbType.AnsiString, messageQueryInfo.ViewStatus));
                }
                if (!ListUtils.IsEmpty(messageQueryInfo.MsgTypes))
                {
                    var msgTypes = messageQueryInfo.MsgTypes.Distinct().ToArray();
                    var msgTypesStr = AddInParams(msgTypes, "@MSGTYPE", sqlParams);
                    sql += string.Format(" AND M.FMSGTYPE IN ({0}) ", msgTypesStr);
                }
            }

            // The reader is disposed by the using block even if mapping a row throws part way
            // through the loop.
            using (var reader = DBUtils.ExecuteReader(this.Context, sql, sqlParams))
            {
                while (reader.Read())
                {
                    // Column 0 is M.FID, read directly as Int64 and stored on the item as a string
                    // id.
                    var msgid = reader.GetInt64(0);
                    var receiverId = DBReaderUtils.GetInt(reader, "FRECEIVERID");
                    var msgType = DBReaderUtils.GetString(reader, "FMSGTYPE");
                    var title = DBReaderUtils.GetString(reader, "FTITLE");
                    var msgTypeValue = 0;
                    // FMSGTYPE is read as text and parsed. Text that is not an integer leaves
                    // msgTypeValue at 0, because TryParse writes 0 when it fails.
                    int.TryParse(msgType, out msgTypeValue);
                    var msg = new MessageItem() { Id = msgid.ToString(),ReceiverId=receiverId,MessageType=msgTypeValue,Title=title };
                    msgs.Add(msg);
                }
            }
            return msgs;
        }

        /// <summary>
        /// 获取消息数据
        /// </summary>
        /// <param name="msgIds">ids</param>
        /// <returns>消息集合</returns>
        public List<MessageItem> GetMessagItems(long[] msgIds)
        {
            List<MessageItem> msgs = new List<MessageItem>();
            // A null or empty id array returns an empty list without touching the database; the
            // same guard opens every id-based reader below.
            if (ListUtils.IsEmpty(msgIds))
            {
                return msgs;
            }
            // Ids are deduplicated before binding, so the table-valued parameter holds each id
            // only once.
            var ids = msgIds.Distinct().ToArray();
            // The returned SQL fragment goes into the FROM clause as T2 and is inner-joined on
            // FID, so only messages whose id is in @MSGIDS are read. WHERE 1 =1 is a neutral
            // clause with nothing appended to it.
            var sqlIds = StringUtils.GetSqlWithCardinality(ids.Length, "@MSGIDS", 1, true);
            string sql = string.Format("SELECT M.FID,M.FRECEIVERID,M.FSENDERID,M.FCREATETIME,M.FVIEWSTATUS,M.FPROCESSINGSTATUS,M.FMSGTYPE,M.FGUID,\r\n" +
                "M.FCONTENTID,M.FOBJECTTYPEID,M.FOBJSUBSYSTEM,M.FTOPCLASS,M.FLINKPKID,\r\n" +
                "CL.FTITLE,CL.FCONTENT\r\n" +
                "FROM T_BAS_MESSAGERECENT M \r\n" +
                "INNER JOIN {0} T2 on T2.FID = M.FID \r\n"+
                "LEFT JOIN T_BAS_MESSAGECONTENT MC ON MC.FID = M.FCONTENTID \r\n" +
                "LEFT JOIN T_BAS_MESSAGECONTENT_L CL ON CL.FID = MC.FID AND CL.FLOCALEID = @FLOCALEID\r\n" +
                "WHERE 1 =1 ",sqlIds);
            List<SqlParam> sqlParams = new List<SqlParam>();
            var localId = 2052;
            if (this.Context.UserLocale != null) localId = this.Context.UserLocale.LCID;
            // @MSGIDS is bound as udt_inttable with the deduplicated array, matching the
            // placeholder inside the fragment. @FLOCALEID feeds the localized join.
            sqlParams.Add(new SqlParam("@MSGIDS", KDDbType.udt_inttable, ids));
            sqlParams.Add(new SqlParam("@FLOCALEID", KDDbType.Int32, localId));
            using (var reader = DBUtils.ExecuteReader(this.Context, sql, sqlParams))
            {
                while (reader.Read())
                {
                    var msgid = reader.GetInt64(0);
                    var receiverId = DBReaderUtils.GetInt(reader, "FRECEIVERID");
                    // Unlike GetUserMessagItems, this method reads the message type through the
                    // base-class GetValue, passing 0 as the fallback argument, instead of parsing
                    // text.
                    var msgType = this.GetValue(reader,"FMSGTYPE",0);
                    var title = DBReaderUtils.GetString(reader, "FTITLE");
                    var msg = new MessageItem() { Id = msgid.ToString(), ReceiverId = receiverId, MessageType = msgType, Title = title };
                    msgs.Add(msg);
                }
            }
            // The list holds one item per row read. Ids that match no recent message simply
            // produce no item.
            return msgs;
        }

        /// <summary>
        /// 获取消息数据
        /// </summary>
        /// <param name="msgIds">ids</param>
        /// <returns>消息集合</returns>
        public List<MessageItemInfo> GetMessagItemInfos(long[] msgIds)
        {
            List<MessageItemInfo> msgs = new List<MessageItemInfo>();
            if (ListUtils.IsEmpty(msgIds))
            {
                return msgs;
            }
            var ids = msgIds.Distinct().ToArray();
            var sqlIds = StringUtils.GetSqlWithCardinality(ids.Length, "@MSGIDS", 1, true);
            // Besides the message row, this query joins the message setting for its template id
            // and the message source with its localized name. @FLOCALEID is bound once and used by
            // both localized joins.
            string sql = string.Format("SELECT M.FID,M.FRECEIVERID,M.FSENDERID,M.FCREATETIME,M.FVIEWSTATUS,M.FPROCESSINGSTATUS,M.FMSGTYPE,M.FGUID\r\n" +
                ",MC.FKEYVALUE,M.FCHANNEL\r\n"+
                ",M.FCONTENTID,M.FOBJECTTYPEID,M.FOBJSUBSYSTEM,M.FTOPCLASS,M.FLINKPKID,M.FMSGSOURCEID,M.FMSGHANDLE,M.FMSGSETID,MS.FMSGMODELID,MSS.FNUMBER AS SOURCENUMBER,MSSL.FNAME AS SOURCENAME,\r\n" +
                "CL.FTITLE,CL.FCONTENT\r\n" +
                "FROM T_BAS_MESSAGERECENT M \r\n" +
                "INNER JOIN {0} T2 on T2.FID = M.FID \r\n" +
                "LEFT JOIN T_BAS_MESSAGECONTENT MC ON MC.FID = M.FCONTENTID \r\n" +
                "LEFT JOIN T_BAS_MESSAGECONTENT_L CL ON CL.FID = MC.FID AND CL.FLOCALEID = @FLOCALEID \r\n" +
                "LEFT JOIN T_BAS_MESSAGESETTING MS ON M.FMSGSETID = MS.FID \r\n" +
                "LEFT JOIN T_BAS_MSGSOURCE MSS ON MSS.FID=M.FMSGSOURCEID\r\n" +
                "LEFT JOIN T_BAS_MSGSOURCE_L MSSL ON MSSL.FID = MSS.FID AND MSSL.FLOCALEID = @FLOCALEID\r\n" +
                "WHERE 1 =1 ", sqlIds);
            List<SqlParam> sqlParams = new List<SqlParam>();
            var localId = 2052;
            if (this.Context.UserLocale != null) localId = this.Context.UserLocale.LCID;
            sqlParams.Add(new SqlParam("@MSGIDS", KDDbType.udt_inttable, ids));
            sqlParams.Add(new SqlParam("@FLOCALEID", KDDbType.Int32, localId));
            using (var reader = DBUtils.ExecuteReader(this.Context, sql, sqlParams))
            {
                while (reader.Read())
                {
                    var msgid = reader.GetInt64(0);
                    var receiverId = DBReaderUtils.GetInt(reader, "FRECEIVERID");
                    // FKEYVALUE comes from the joined content row and is turned into the item's
                    // Data further down.
                    var keyValue = Kingdee.BOS.Util.DBReaderUtils.GetString(reader, "FKEYVALUE");
                    // Source, number, name, handle and link values are read through
                    // ObjectUtils.GetString on the raw column value and kept as strings, not as
                    // numbers.
                    var sourceId = Kingdee.BOS.Util.ObjectUtils.GetString(reader["FMSGSOURCEID"]);
                    var number = Kingdee.BOS.Util.ObjectUtils.GetString(reader["SOURCENUMBER"]);
                    var sourceName = Kingdee.BOS.Util.ObjectUtils.GetString(reader["SOURCENAME"]);
                    var handleTag = Kingdee.BOS.Util.ObjectUtils.GetString(reader["FMSGHANDLE"]);
                    var linkId = Kingdee.BOS.Util.ObjectUtils.GetString(reader["FLINKPKID"]);
                    
                    var msgType = this.GetValue(reader, "FMSGTYPE", 0);
                    var channel = this.GetValue(reader, "FCHANNEL", 0);
                    var title = Kingdee.BOS.Util.DBReaderUtils.GetString(reader, "FTITLE");
                    // The stored key/value text is converted by
                    // MessageVariableValueCollection.Convert into the variable collection that
                    // becomes Data.
                    var data = Kingdee.BOS.Core.MessageCenter.Variable.MessageVariableValueCollection.Convert(keyValue);
                    var msgSettingId = Kingdee.BOS.Util.ObjectUtils.GetString(reader["FMSGSETID"]);
                    var msgTemplateId = Kingdee.BOS.Util.ObjectUtils.GetString(reader["FMSGMODELID"]);
                    // The title is read above but not assigned to this object; only the listed
                    // identifiers, type, channel and Data are filled.
                    var msg = new MessageItemInfo() {
                        Id = msgid,
                        ReceiverId = receiverId,
                        MsgType = msgType,
                        Data = data,
                        MessageChannel = channel,
                        SourceId = sourceId,
                        SourceNumber = number,
                        SourceName = sourceName,
                        HandleTag = handleTag,
                        MsgLinkId = linkId,
                        MsgTemplateId = msgTemplateId,
                        MsgSettingId=msgSettingId
                    };
                    msgs.Add(msg);
                }
            }
            return msgs;
        }

        /// <summary>
        /// 获取消息(消息中心)
        /// </summary>
        /// <param name="msgIds">ids</param>
        /// <returns>消息集合</returns>
        public List<MessageItemEntityInfo> GetMessageItemEntityInfos(long[] msgIds)
        {
            List<MessageItemEntityInfo> msgs = new List<MessageItemEntityInfo>();
            if (ListUtils.IsEmpty(msgIds))
            {
                return msgs;
            }
            var ids = msgIds.Distinct().ToArray();
            var sqlIds = StringUtils.GetSqlWithCardinality(ids.Length, "@MSGIDS", 1, true);
            // The entity query selects the content row's own id as FCONTENTID, together with its
            // template id and key/value text, plus the message's level, template result id, view
            // status, sender and send time. These are the fields needed to rebuild a message with
            // its template.
            string sql = string.Format("SELECT M.FID,M.FRECEIVERID,M.FSENDERID,M.FCREATETIME,M.FVIEWSTATUS,M.FPROCESSINGSTATUS\r\n" +
                ",M.FMSGTYPE,M.FMSGLEVEL,M.FGUID\r\n" +
                ",M.FMSGSOURCEID\r\n" +
                ",M.FTEMPRESULTID,M.FCHANNEL,MC.FID FCONTENTID\r\n" +
                ",MC.FKEYVALUE,MC.FTEMPALTEID,M.FCHANNEL\r\n" +
                ",M.FCONTENTID,M.FOBJECTTYPEID,M.FOBJSUBSYSTEM,M.FTOPCLASS\r\n" +
                ",M.FLINKPKID,M.FMSGHANDLE\r\n" +
                ",CL.FTITLE,CL.FCONTENT\r\n" +
                "FROM T_BAS_MESSAGERECENT M \r\n" +
                "INNER JOIN {0} T2 on T2.FID = M.FID \r\n" +
                "LEFT JOIN T_BAS_MESSAGECONTENT MC ON MC.FID = M.FCONTENTID \r\n" +
                "LEFT JOIN T_BAS_MESSAGECONTENT_L CL ON CL.FID = MC.FID AND CL.FLOCALEID = @FLOCALEID\r\n" +
                "WHERE 1 =1 ", sqlIds);
            List<SqlParam> sqlParams = new List<SqlParam>();
            var localId = 2052;
            if (this.Context.UserLocale != null) localId = this.Context.UserLocale.LCID;
            sqlParams.Add(new SqlParam("@MSGIDS", KDDbType.udt_inttable, ids));
            sqlParams.Add(new SqlParam("@FLOCALEID", KDDbType.Int32, localId));
            using (var reader = DBUtils.ExecuteReader(this.Context, sql, sqlParams))
            {
                while (reader.Read())
                {
                    var msgid = reader.GetInt64(0);
                    // Content id and template result id are read as long, with 0 as the fallback
                    // argument. GetMessageTemplateInfo treats a content id below 1 as absent and
                    // prefers a positive template result id.
                    var contentId = this.GetValue<long>(reader, "FCONTENTID", 0);
                    var tempresultid = this.GetValue<long>(reader, "FTEMPRESULTID", 0);
                    var receiverId = DBReaderUtils.GetInt(reader, "FRECEIVERID");
                    var msgType = this.GetValue(reader, "FMSGTYPE", 0);
                    var level = this.GetValue(reader, "FMSGLEVEL", 0);
                    var channel = this.GetValue(reader, "FCHANNEL", 0);
                    // View status is read as an int here, while the gateway readers below keep it
                    // as a string.
                    var viewStatus = this.GetValue(reader, "FVIEWSTATUS", 0);
                    var title = DBReaderUtils.GetString(reader, "FTITLE");
                    var content = DBReaderUtils.GetString(reader, "FCONTENT");
                    var senderId = this.GetValue<long>(reader, "FSENDERID", 0);
                    // FCREATETIME becomes SendTime on the entity, so send time here means the
                    // row's creation time.
                    var sendTime = DBReaderUtils.GetDateTime(reader, "FCREATETIME");
                    var templateId = DBReaderUtils.GetString(reader, "FTEMPALTEID");
                    var handleTag = DBReaderUtils.GetString(reader, "FMSGHANDLE");
                    var sourceId = DBReaderUtils.GetString(reader, "FMSGSOURCEID");
                    var keyValue= Kingdee.BOS.Util.DBReaderUtils.GetString(reader, "FKEYVALUE");
                    // Parametes starts as an empty JSONObject and is replaced only when the
                    // key/value text is non-empty, so this method never assigns a null parameter
                    // object.
                    var param = new JSONObject();
                    if (!Kingdee.BOS.Util.StringUtils.IsEmpty(keyValue))
                    {
                        param = JSONObject.Parse(keyValue);
                    }
                    // Level, view status and content id are stored as read. Zero values come from
                    // the fallback arguments whenever the columns yield nothing.
                    var msg = new MessageItemEntityInfo()
                    {
                        Id = msgid,
                        ReceiverId = receiverId,
                        MessageType = msgType,
                        MessageChannel = channel,
                        Title = title,
                        Content = content,
                        Level = level,
                        MsgConentId = contentId,
                        ViewStatus = viewStatus,
                        SenderId = senderId,
                        SendTime = sendTime,
                        Parametes = param,
                        TemplateId=templateId,
                        HandleTag=handleTag,
                        MsgTempResultId=tempresultid,
                        SourceId= sourceId
                    };
                    msgs.Add(msg);
                }
            }
            return msgs;
        }


        /// <summary>
        /// 获取消息(消息网关)
        /// </summary>
        /// <param name="msgIds">ids</param>
        /// <returns>消息集合</returns>
        public List<MessageCenterItem> GetMessageInfos(long[] msgIds)
        {
            List<MessageCenterItem> msgs = new List<MessageCenterItem>();
            if (ListUtils.IsEmpty(msgIds))
            {
                return msgs;
            }
            var ids = msgIds.Distinct().ToArray();
            var sqlIds = StringUtils.GetSqlWithCardinality(ids.Length, "@MSGIDS", 1, true);
            // The gateway variant also reads view time, level and localized content, converts the
            // key/value text into Data, and returns MessageCenterItem objects.
            string sql = string.Format("SELECT M.FID,M.FRECEIVERID,M.FSENDERID,M.FCREATETIME,M.FVIEWTIME,M.FVIEWSTATUS,M.FPROCESSINGSTATUS\r\n" +
                ",M.FMSGTYPE,M.FGUID,M.FMSGLEVEL,M.FCONTENTID,M.FOBJECTTYPEID,M.FOBJSUBSYSTEM,M.FTOPCLASS,M.FLINKPKID,M.FMSGSOURCEID\r\n" +
                ",MC.FKEYVALUE,CL.FTITLE,CL.FCONTENT\r\n" +
                "FROM T_BAS_MESSAGERECENT M \r\n" +
                "INNER JOIN {0} T2 on T2.FID = M.FID \r\n" +
                "LEFT JOIN T_BAS_MESSAGECONTENT MC ON MC.FID = M.FCONTENTID \r\n" +
                "LEFT JOIN T_BAS_MESSAGECONTENT_L CL ON CL.FID = MC.FID AND CL.FLOCALEID = @FLOCALEID\r\n" +
                "WHERE 1 =1 ", sqlIds);
            List<SqlParam> sqlParams = new List<SqlParam>();
            var localId = 2052;
            if (this.Context.UserLocale != null) localId = this.Context.UserLocale.LCID;
            sqlParams.Add(new SqlParam("@MSGIDS", KDDbType.udt_inttable, ids));
            sqlParams.Add(new SqlParam("@FLOCALEID", KDDbType.Int32, localId));
            using (var reader = DBUtils.ExecuteReader(this.Context, sql, sqlParams))
            {
                while (reader.Read())
                {
                    var msgid = reader.GetInt64(0);
                    var receiverId = DBReaderUtils.GetInt(reader, "FRECEIVERID");
                    var msgType = DBReaderUtils.GetString(reader, "FMSGTYPE");
                    // msgTypeInt is first read through GetValue and then overwritten by
                    // int.TryParse on the text form. The final value is therefore the parsed
                    // integer, or 0 when the text is not a valid integer.
                    var msgTypeInt = this.GetValue(reader, "FMSGTYPE", 0);
                    var level = this.GetValue(reader, "FMSGLEVEL", 0);
                    var createTime = DBReaderUtils.GetDateTime(reader, "FCREATETIME");
                    // A database null in FVIEWTIME becomes DateTime.MinValue, so the non-nullable
                    // ViewTime property still receives a value.
                    var viewTime = reader["FVIEWTIME"] is DBNull ? DateTime.MinValue : DBReaderUtils.GetDateTime(reader, "FVIEWTIME");
                    // View status is kept as the raw string here, not converted to a number.
                    var status = DBReaderUtils.GetString(reader, "FVIEWSTATUS");
                    var sourceId = ObjectUtils.GetString(reader["FMSGSOURCEID"]);
                    int.TryParse(msgType, out msgTypeInt);

                    var title = DBReaderUtils.GetString(reader, "FTITLE");
                    var content = DBReaderUtils.GetString(reader, "FCONTENT");
                    var keyValue = Kingdee.BOS.Util.DBReaderUtils.GetString(reader, "FKEYVALUE");
                    var data = Kingdee.BOS.Core.MessageCenter.Variable.MessageVariableValueCollection.Convert(keyValue);

                    // Channel is set to 1 on every item built here instead of being read from the
                    // row.
                    var msg = new MessageCenterItem() { Id = msgid.ToString(), ReceiverId = receiverId, MessageType = msgTypeInt, Title=title,Content=content,Data=data,Level=level,CreateTime=createTime,ViewTime=viewTime,ViewStatus=status,Channel=1,SourceId=sourceId };
                    msgs.Add(msg);
                }
            }
            return msgs;
        }

        /// <summary>
        /// 获取消息模板
        /// </summary>
        /// <param name="contentId">消息内容ID</param>
        /// <param name="tempresultid">模板结果ID</param>
        /// <returns>消息模板</returns>
        public MessageTemplateInfo GetMessageTemplateInfo(long contentId,long tempresultid)
        {
            MessageTemplateInfo templateInfo = null;
            // A content id below 1 returns null at once, even when a template result id is given.
            if (contentId < 1)
            {
                return templateInfo;
            }
            string sql = "SELECT FID,FCONTENTID,FTEMPALTEID,FKEYVALUE FROM T_BAS_MSGRESULTTEMPLATE " +
                " WHERE 1 =1  ";
            List<SqlParam> sqlParams = new List<SqlParam>();
            // A positive template result id selects the row by its own FID and ignores the content
            // id; otherwise the row is found by content id. For contentId 42 and tempresultid 0,
            // the clause is AND FCONTENTID = @FCONTENTID.
            if (tempresultid > 0)
            {
                sql += " AND FID = @FID";
                sqlParams.Add(new SqlParam("@FID", KDDbType.Int64, tempresultid));
            }
            else {
                sql += " AND FCONTENTID = @FCONTENTID";
                sqlParams.Add(new SqlParam("@FCONTENTID", KDDbType.Int64, contentId));
            }

            var templateJson = string.Empty;
            using (var reader = DBUtils.ExecuteReader(this.Context, sql, sqlParams))
            {
                // Each matching row overwrites templateJson, so when several rows match, the last
                // one read wins.
                while (reader.Read())
                {
                    templateJson = DBReaderUtils.GetString(reader, "FKEYVALUE");
                }
            }
            // No matching row, or an empty key/value text, leaves the result null. Only non-empty
            // JSON is converted into a MessageTemplateInfo.
            if (!StringUtils.IsEmpty(templateJson))
                templateInfo = MessageTemplateInfo.Convert(templateJson);

            return templateInfo;
        }

        /// <summary>
        /// 获取消息模板
        /// </summary>
        /// <param name="messageItemEntityInfos">MessageItemEntityInfo集合</param>
        /// <returns>消息模板集合</returns>
        public Dictionary<long, MessageTemplateInfo> GetMessageTemplateInfoByContentId(List<MessageItemEntityInfo> messageItemEntityInfos)
        {
            // Loads the templates for a batch of entity messages in one query and returns them
            // keyed by content id.
            Dictionary<long, MessageTemplateInfo> templateInfos = new Dictionary<long, MessageTemplateInfo>();
            if (ListUtils.IsEmpty(messageItemEntityInfos))
            {
                return templateInfos;
            }
            List<long> fcontentIds = new List<long>();
            // Content ids are collected once each, in first-seen order, using a linear Contains
            // check; entities with content ids 7, 7 and 9 give the list 7, 9.
            foreach (var entityItem in messageItemEntityInfos)
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(entityItem.MsgConentId) && !fcontentIds.Contains(entityItem.MsgConentId))
                {
                    fcontentIds.Add(entityItem.MsgConentId);
                }
            }
            if (fcontentIds.Count > 0)
            {
                // The ids are long values joined with commas straight into the IN list, not bound
                // as parameters; the list 7, 9 produces FCONTENTID IN (7,9).
                string where = string.Format("SELECT FID,FCONTENTID,FTEMPALTEID,FKEYVALUE FROM T_BAS_MSGRESULTTEMPLATE WHERE FCONTENTID IN ({0})", string.Join(",", fcontentIds.ToArray()));
                using (var reader = DBUtils.ExecuteReader(this.Context, where))
                {
                    while (reader.Read())
                    {
                        var templateJson = DBReaderUtils.GetString(reader, "FKEYVALUE");
                        // The content id is read as a string and parsed back to long to serve as
                        // the dictionary key.
                        var fcontentid = long.Parse(DBReaderUtils.GetString(reader, "FCONTENTID"));
                        MessageTemplateInfo templateInfo = null;
                        if (!StringUtils.IsEmpty(templateJson))
                            templateInfo = MessageTemplateInfo.Convert(templateJson);
                        // Dictionary.Add throws ArgumentException if two template rows share the
                        // same content id. A row with empty JSON is stored with a null template.
                        templateInfos.Add(fcontentid, templateInfo);
                    }
                }
            }
            // Content ids with no template row are absent from the dictionary, so lookups need
            // TryGetValue or ContainsKey to avoid a KeyNotFoundException.
            return templateInfos;
        }

        /// <summary>
        /// 获取消息参数表
        /// </summary>
        /// <param name="contentId">消息内容ID</param>
        /// <param name="channel">渠道</param>
        /// <returns>消息参数表</returns>
        public DataTableKeyValueCollection GetDataTableKeyValueCollection(long contentId,int channel)
        {
            DataTableKeyValueCollection data = new DataTableKeyValueCollection();
            // A content id below 1, or no matching row, returns a new empty collection, never
            // null.
            if (contentId < 1)
            {
                return data;
            }
            string sql = "SELECT FID,FCONTENTID,FCHANNEL,FKEYVALUE FROM T_BAS_MESSAGECHCONTENT " +
                " WHERE FCONTENTID = @FCONTENTID AND FCHANNEL = @FCHANNEL ";//微信模板没有多语言
            List<SqlParam> sqlParams = new List<SqlParam>();
            // Both the content id and the channel must match. The channel is bound as Int32, while
            // the content id is bound as Int64.
            sqlParams.Add(new SqlParam("@FCONTENTID", KDDbType.Int64, contentId));
            sqlParams.Add(new SqlParam("@FCHANNEL", KDDbType.Int32, channel));
            var keyvalue = string.Empty;
            using (var reader = DBUtils.ExecuteReader(this.Context, sql, sqlParams))
            {
                // If several rows match, the last one read supplies the key/value text.
                while (reader.Read())
                {
                    keyvalue = DBReaderUtils.GetString(reader, "FKEYVALUE");
                }
            }
            // Only non-empty text is deserialized into a DataTableKeyValueCollection.
            if (!StringUtils.IsEmpty(keyvalue))
                data = DataTableKeyValueCollection.DeserializeDataTable(keyvalue);

            return data;
        }
        /// <summary>
        /// 获取用户消息数量
        /// </summary>
        /// <param name="userId">接收者</param>
        /// <param name="messageQueryInfo">消息查询信息</param>
        /// <returns>消息数量</returns>
        public int GetUserMessagInfoCount(long userId,MessageQueryInfo messageQueryInfo)
        {
            // Passing isCount true makes the builder return a plain COUNT statement with no
            // ordering or paging. It shares every filter with GetUserMessagInfos, so a count and a
            // page always describe the same set.
            var sqlObject = this.BulidQuerySql(userId, messageQueryInfo, true);
            var ct = DBUtils.ExecuteScalar<int>(this.Context, sqlObject.Sql, 0, sqlObject.Param.ToArray());
            return ct;
        }

        /// <summary>
        /// 获取用户消息数据
        /// </summary>
        /// <param name="userId">接收者</param>
        /// <param name="messageQueryInfo">消息查询信息</param>
        /// <returns>消息集合</returns>
        public List<MessageInfo> GetUserMessagInfos(long userId, MessageQueryInfo messageQueryInfo)
        {
            List<MessageInfo> msgs = new List<MessageInfo>();
            // With isCount false, the builder wraps the query with ordering and, for a
            // MessagePagingQueryInfo, a row-number window, so rows arrive already sorted and, when
            // requested, paged.
            var sqlObject = this.BulidQuerySql(userId, messageQueryInfo,false);
            using (var reader = DBUtils.ExecuteReader(this.Context, sqlObject.Sql, sqlObject.Param))
            {
                while (reader.Read())
                {
                    var msgid = reader.GetInt64(0);
                    var receiverId = DBReaderUtils.GetInt(reader, "FRECEIVERID");
                    var msgType = this.GetValue(reader, "FMSGTYPE", 0);
                    var channel = this.GetValue(reader, "FCHANNEL", 0);
                    // Level is read with DBReaderUtils.GetInt, while type and channel go through
                    // GetValue with 0 as the fallback.
                    var level = DBReaderUtils.GetInt(reader, "FMSGLEVEL");
                    // The variable named content holds FKEYVALUE, the key/value text that becomes
                    // Data. The builder does not select the localized title or content.
                    var content = DBReaderUtils.GetString(reader, "FKEYVALUE");
                    var createTime = DBReaderUtils.GetDateTime(reader, "FCREATETIME");
                    // As in GetMessageInfos, a null view time is mapped to DateTime.MinValue.
                    var viewTime= reader["FVIEWTIME"] is DBNull ? DateTime.MinValue : DBReaderUtils.GetDateTime(reader, "FVIEWTIME");
                    var status = DBReaderUtils.GetString(reader, "FVIEWSTATUS");
                    var data = Kingdee.BOS.Core.MessageCenter.Variable.MessageVariableValueCollection.Convert(content);
                    var msg = new MessageInfo() { Id = msgid.ToString(), ReceiverId = receiverId, MessageType = msgType,CreateTime=createTime,Channel=channel,Level= level,ViewTime=viewTime,
                        ViewStatus = status,Data=data };
                    msgs.Add(msg);
                }
            }
            return msgs;
        }

        /// <summary>
        /// 获取消息数据
        /// </summary>
        /// <param name="msgIds">ids</param>
        /// <returns>消息集合</returns>
        public List<MessageInfo> GetMessagInfosByIds(long[] msgIds)
        {
            List<MessageInfo> msgs = new List<MessageInfo>();
            // The empty check has to happen here because BulidQuerySqlByIds calls Distinct on the
            // array without any guard of its own.
            if (ListUtils.IsEmpty(msgIds))
            {
                return msgs;
            }
            // The statement and its single @MSGIDS parameter come from BulidQuerySqlByIds, so the
            // columns read below match that builder's select list.
            var sqlObject = this.BulidQuerySqlByIds(msgIds);
            using (var reader = DBUtils.ExecuteReader(this.Context, sqlObject.Sql, sqlObject.Param))
            {
                while (reader.Read())
                {
                    var msgid = reader.GetInt64(0);
                    var receiverId = DBReaderUtils.GetInt(reader, "FRECEIVERID");
                    var msgType = this.GetValue(reader, "FMSGTYPE", 0);
                    var channel = this.GetValue(reader, "FCHANNEL", 0);
                    var level = DBReaderUtils.GetInt(reader, "FMSGLEVEL");
                    var content = DBReaderUtils.GetString(reader, "FKEYVALUE");
                    var createTime = DBReaderUtils.GetDateTime(reader, "FCREATETIME");
                    var viewTime = reader["FVIEWTIME"] is DBNull ? DateTime.MinValue : DBReaderUtils.GetDateTime(reader, "FVIEWTIME");
                    var status = DBReaderUtils.GetString(reader, "FVIEWSTATUS");
                    var data = Kingdee.BOS.Core.MessageCenter.Variable.MessageVariableValueCollection.Convert(content);
                    var msg = new MessageInfo()
                    {
                        Id = msgid.ToString(),
                        ReceiverId = receiverId,
                        MessageType = msgType,
                        CreateTime = createTime,
                        Channel = channel,
                        Level = level,
                        ViewTime = viewTime,
                        ViewStatus = status,
                        Data = data
                    };
                    msgs.Add(msg);
                }
            }
            return msgs;
        }

        /// <summary>
        /// 获取待重复发送的消息(消息中心)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="currTime">当前时间</param>
        /// <returns>消息集合</returns>
        public List<MessageItem> GetMessageResendInfos(Context ctx,DateTime currTime)
        {
            List<MessageItem> msgs = new List<MessageItem>();
            // The inner query keeps unread channel-1 messages whose message setting and resend
            // setting are both enabled and which were created after both enable times. It groups
            // them by receiver and content: the newest FID becomes FMSGID, the oldest and newest
            // creation times bound the series, and COUNT gives how many copies have been sent.
            string sql = @"SELECT FMSGID FROM
                           (SELECT t1.FRECEIVERID,t1.FCONTENTID,MAX(t1.FID) FMSGID,MIN(t1.FCREATETIME)FEARLIESTTIME,MAX(t1.FCREATETIME)FLATESTTIME,
                           COUNT(t1.FID)FHADSENDNUM,MAX(t3.FUNREADTIME)FUNREADTIME,MAX(t3.FINTERVALTIME)FINTERVALTIME,MAX(t3.FRESENDNUM)FRESENDNUM
                           FROM T_BAS_MESSAGERECENT t1
                           INNER JOIN T_BAS_MESSAGESETTING t2 ON t1.FMSGSETID=t2.FID
                           INNER JOIN T_BAS_MESSAGERESENDSETTING t3 ON t2.FID=t3.FID
                           WHERE t1.FVIEWSTATUS='0' AND t1.FCHANNEL='1' AND t2.FSTATUS='1' AND t3.FSTATUS='1' AND t1.FCREATETIME>t2.FENABLETIME
                           AND t1.FCREATETIME>t3.FENABLETIME
                           GROUP BY t1.FRECEIVERID,t1.FCONTENTID
                           ) T
                           WHERE DATEDIFF(MINUTE, FEARLIESTTIME, @CURRTIME)>=FUNREADTIME
                           AND DATEDIFF(MINUTE, FLATESTTIME, @CURRTIME)>=FINTERVALTIME
                           AND FHADSENDNUM<=FRESENDNUM";
            List<SqlParam> sqlParams = new List<SqlParam>();
            // The outer filter compares minute differences against @CURRTIME. With earliest 10:00,
            // latest 10:30, current 10:45, unread time 30 and interval 15, both 45 >= 30 and 15 >=
            // 15 hold. The group's newest message id is then returned, provided its sent count is
            // at most FRESENDNUM.
            sqlParams.Add(new SqlParam("@CURRTIME", KDDbType.DateTime, currTime));
            // This query runs on the ctx argument, not on this.Context, so the database used is
            // the one the passed context points to.
            using (var reader = DBUtils.ExecuteReader(ctx, sql, sqlParams))
            {
                while (reader.Read())
                {
                    var msgid = Kingdee.BOS.Util.DBReaderUtils.GetValue<long>(reader, "FMSGID");
                    // Only the id is filled on each returned MessageItem.
                    var msg = new MessageItem() { Id = msgid.ToString()};
                    msgs.Add(msg);
                }
            }
            return msgs;
        }

        /// <summary>
        /// 获取消息从FMESSAGEHIS
        /// </summary>
        /// <param name="msgIds">ids</param>
        /// <returns>消息集合</returns>
        public List<MessageItemInfo> GetHistoryMessageItemInfos(long[] msgIds)
        {
            // Reads the same shape as GetMessagItemInfos, but from the history table and without
            // the setting and source joins. Source number, source name, template id and setting id
            // therefore stay unset.
            List<MessageItemInfo> msgs = new List<MessageItemInfo>();
            if (ListUtils.IsEmpty(msgIds))
            {
                return msgs;
            }
            var ids = msgIds.Distinct().ToArray();
            var sqlIds = StringUtils.GetSqlWithCardinality(ids.Length, "@MSGIDS", 1, true);
            string sql = string.Format(@"SELECT M.FID,M.FRECEIVERID,M.FSENDERID,M.FCREATETIME,M.FVIEWSTATUS,M.FPROCESSINGSTATUS,
                                 MC.FKEYVALUE,M.FCHANNEL,M.FCONTENTID,M.FOBJECTTYPEID,M.FOBJSUBSYSTEM,M.FTOPCLASS,
                                 M.FLINKPKID,M.FMSGSOURCEID,M.FMSGTYPE,M.FGUID,M.FMSGHANDLE,CL.FTITLE,CL.FCONTENT
                                 FROM T_BAS_MESSAGEHIS M 
                                 INNER JOIN {0} T2 on T2.FID = M.FID 
                                 LEFT JOIN T_BAS_MESSAGECONTENT MC ON MC.FID = M.FCONTENTID 
                                 LEFT JOIN T_BAS_MESSAGECONTENT_L CL ON CL.FID = MC.FID AND CL.FLOCALEID = @FLOCALEID
                                 WHERE 1 =1 ", sqlIds);
            List<SqlParam> sqlParams = new List<SqlParam>();
            var localId = 2052;
            if (this.Context.UserLocale != null) localId = this.Context.UserLocale.LCID;
            sqlParams.Add(new SqlParam("@MSGIDS", KDDbType.udt_inttable, ids));
            sqlParams.Add(new SqlParam("@FLOCALEID", KDDbType.Int32, localId));
            using (var reader = DBUtils.ExecuteReader(this.Context, sql, sqlParams))
            {
                while (reader.Read())
                {
                    // Column 0 is M.FID from the history table, read directly as Int64.
                    var msgid = reader.GetInt64(0);
                    var receiverId = DBReaderUtils.GetInt(reader, "FRECEIVERID");
                    var keyValue = Kingdee.BOS.Util.DBReaderUtils.GetString(reader, "FKEYVALUE");
                    var sourceId = Kingdee.BOS.Util.ObjectUtils.GetString(reader["FMSGSOURCEID"]);
                    var handleTag = Kingdee.BOS.Util.ObjectUtils.GetString(reader["FMSGHANDLE"]);
                    var linkId = Kingdee.BOS.Util.ObjectUtils.GetString(reader["FLINKPKID"]);

                    var msgType = this.GetValue(reader, "FMSGTYPE", 0);
                    var channel = this.GetValue(reader, "FCHANNEL", 0);
                    var title = Kingdee.BOS.Util.DBReaderUtils.GetString(reader, "FTITLE");
                    // Data is built from the content row's key/value text exactly as in the
                    // recent-table reader.
                    var data = Kingdee.BOS.Core.MessageCenter.Variable.MessageVariableValueCollection.Convert(keyValue);
                    var msg = new MessageItemInfo()
                    {
                        Id = msgid,
                        ReceiverId = receiverId,
                        MsgType = msgType,
                        Data = data,
                        MessageChannel = channel,
                        SourceId = sourceId,
                        HandleTag = handleTag,
                        MsgLinkId = linkId
                    };
                    msgs.Add(msg);
                }
            }
            return msgs;
        }

        /// <summary>
        /// 获取消息(消息中心)FMESSAGEHIS
        /// </summary>
        /// <param name="msgIds">ids</param>
        /// <returns>消息集合</returns>
        public List<MessageItemEntityInfo> GetHistoryMessageItemEntityInfos(long[] msgIds)
        {
            // Mirrors GetMessageItemEntityInfos against the history table, with the same column
            // list and the same mapping into MessageItemEntityInfo. The two methods return
            // interchangeable objects only while they are kept in step.
            List<MessageItemEntityInfo> msgs = new List<MessageItemEntityInfo>();
            if (ListUtils.IsEmpty(msgIds))
            {
                return msgs;
            }
            var ids = msgIds.Distinct().ToArray();
            var sqlIds = StringUtils.GetSqlWithCardinality(ids.Length, "@MSGIDS", 1, true);
            string sql = string.Format(@"SELECT M.FID,M.FRECEIVERID,M.FSENDERID,M.FCREATETIME,M.FVIEWSTATUS,M.FPROCESSINGSTATUS,M.FMSGTYPE,M.FMSGLEVEL,
                                 M.FGUID,M.FMSGSOURCEID,M.FTEMPRESULTID,M.FCHANNEL,MC.FID FCONTENTID,MC.FKEYVALUE,MC.FTEMPALTEID,M.FCHANNEL,
                                 M.FCONTENTID,M.FOBJECTTYPEID,M.FOBJSUBSYSTEM,M.FTOPCLASS,M.FLINKPKID,M.FMSGHANDLE,CL.FTITLE,CL.FCONTENT
                                 FROM T_BAS_MESSAGEHIS M 
                                 INNER JOIN {0} T2 on T2.FID = M.FID 
                                 LEFT JOIN T_BAS_MESSAGECONTENT MC ON MC.FID = M.FCONTENTID 
                                 LEFT JOIN T_BAS_MESSAGECONTENT_L CL ON CL.FID = MC.FID AND CL.FLOCALEID = @FLOCALEID
                                 WHERE 1 =1 ", sqlIds);
            List<SqlParam> sqlParams = new List<SqlParam>();
            var localId = 2052;
            if (this.Context.UserLocale != null) localId = this.Context.UserLocale.LCID;
            sqlParams.Add(new SqlParam("@MSGIDS", KDDbType.udt_inttable, ids));
            sqlParams.Add(new SqlParam("@FLOCALEID", KDDbType.Int32, localId));
            using (var reader = DBUtils.ExecuteReader(this.Context, sql, sqlParams))
            {
                while (reader.Read())
                {
                    var msgid = reader.GetInt64(0);
                    var contentId = this.GetValue<long>(reader, "FCONTENTID", 0);
                    var tempresultid = this.GetValue<long>(reader, "FTEMPRESULTID", 0);
                    var receiverId = DBReaderUtils.GetInt(reader, "FRECEIVERID");
                    var msgType = this.GetValue(reader, "FMSGTYPE", 0);
                    var level = this.GetValue(reader, "FMSGLEVEL", 0);
                    var channel = this.GetValue(reader, "FCHANNEL", 0);
                    var viewStatus = this.GetValue(reader, "FVIEWSTATUS", 0);
                    var title = DBReaderUtils.GetString(reader, "FTITLE");
                    var content = DBReaderUtils.GetString(reader, "FCONTENT");
                    var senderId = this.GetValue<long>(reader, "FSENDERID", 0);
                    var sendTime = DBReaderUtils.GetDateTime(reader, "FCREATETIME");
                    var templateId = DBReaderUtils.GetString(reader, "FTEMPALTEID");
                    var handleTag = DBReaderUtils.GetString(reader, "FMSGHANDLE");
                    var sourceId = DBReaderUtils.GetString(reader, "FMSGSOURCEID");
                    var keyValue = Kingdee.BOS.Util.DBReaderUtils.GetString(reader, "FKEYVALUE");
                    var param = new JSONObject();
                    if (!Kingdee.BOS.Util.StringUtils.IsEmpty(keyValue))
                    {
                        param = JSONObject.Parse(keyValue);
                    }
                    var msg = new MessageItemEntityInfo()
                    {
                        Id = msgid,
                        ReceiverId = receiverId,
                        MessageType = msgType,
                        MessageChannel = channel,
                        Title = title,
                        Content = content,
                        Level = level,
                        MsgConentId = contentId,
                        ViewStatus = viewStatus,
                        SenderId = senderId,
                        SendTime = sendTime,
                        Parametes = param,
                        TemplateId = templateId,
                        HandleTag = handleTag,
                        MsgTempResultId = tempresultid,
                        SourceId = sourceId
                    };
                    msgs.Add(msg);
                }
            }
            return msgs;
        }

        /// <summary>
        /// 获取用户消息查询语句(消息网关自用)
        /// </summary>
        /// <param name="userId">接收者</param>
        /// <param name="messageQueryInfo">消息查询信息</param>
        /// <param name="isCount">是否统计数量</param>
        /// <returns>查询语句</returns>
        protected SqlObject BulidQuerySql(long userId, MessageQueryInfo messageQueryInfo,bool isCount=false)
        {
            // selectStr lists the message columns plus the content's key/value text. The trailing
            // --,CL.FTITLE,CL.FCONTENT follows a line break, so that SQL line comment ends at the
            // end of its line and the FROM clause after it is still parsed.
            string selectStr = "M.FID,M.FRECEIVERID,M.FSENDERID,M.FCREATETIME,M.FVIEWTIME,M.FVIEWSTATUS,M.FPROCESSINGSTATUS,M.FMSGLEVEL\r\n" +
                "" +
                ",M.FMSGTYPE,M.FCHANNEL,M.FGUID,M.FCONTENTID,M.FOBJECTTYPEID,M.FOBJSUBSYSTEM,M.FTOPCLASS,M.FLINKPKID,\r\n"+
                 "MC.FKEYVALUE\r\n--,CL.FTITLE,CL.FCONTENT";
            // The commented-out localized join ends with its own line break for the same reason;
            // without it, the WHERE clause would fall inside the comment. Because that join is
            // inert, @FLOCALEID is never bound in this builder.
            string fromStr = "\r\nFROM T_BAS_MESSAGERECENT M\r\n" +
                "LEFT JOIN T_BAS_MESSAGECONTENT MC ON MC.FID = M.FCONTENTID \r\n" +
                "--LEFT JOIN T_BAS_MESSAGECONTENT_L CL ON CL.FID = MC.FID AND CL.FLOCALEID = @FLOCALEID\r\n" +
                "WHERE 1=1 AND M.FRECEIVERID = @FRECEIVERID ";
            // Count mode replaces the whole column list with a single COUNT, and the branch
            // further down skips all outer wrapping and ordering for it.
            if (isCount)
            {
                selectStr = " COUNT(M.FID) CT ";
            }
            List<SqlParam> sqlParams = new List<SqlParam>();
            var localId = this.Context.UserLocale != null ? this.Context.UserLocale.LCID : 2052;
            string extWhere = string.Empty;
            // The receiver condition is part of fromStr itself, so @FRECEIVERID is always bound;
            // every other filter goes into extWhere.
            sqlParams.Add(new SqlParam("@FRECEIVERID", KDDbType.Int32, (int)userId));
            if (messageQueryInfo != null)
            {
                if (messageQueryInfo.BeginTime != null)
                {
                    extWhere += " AND M.FCREATETIME >= @FCREATETIME";
                    sqlParams.Add(new SqlParam("@FCREATETIME", KDDbType.DateTime, messageQueryInfo.BeginTime.Value));
                }
                // EndTime gives an inclusive upper bound. With both times set, the range is
                // BeginTime <= FCREATETIME <= EndTime.
                if (messageQueryInfo.EndTime != null)
                {
                    extWhere += " AND M.FCREATETIME <= @ENDTIME";
                    sqlParams.Add(new SqlParam("@ENDTIME", KDDbType.DateTime, messageQueryInfo.EndTime.Value));
                }
                if (!StringUtils.IsEmpty(messageQueryInfo.ViewStatus))
                {
                    extWhere += " AND M.FVIEWSTATUS = @FVIEWSTATUS";
                    sqlParams.Add(new SqlParam("@FVIEWSTATUS", KDDbType.AnsiString, messageQueryInfo.ViewStatus));
                }
                // The single positive Channel and the Channels list can both be set, and their
                // clauses are then ANDed. Channel 2 together with Channels {1, 3} matches no rows.
                if (messageQueryInfo.Channel > 0)
                {
                    extWhere += " AND M.FCHANNEL = @FCHANNEL";
                    sqlParams.Add(new SqlParam("@FCHANNEL", KDDbType.Int32, messageQueryInfo.Channel));
                }
                if (!ListUtils.IsEmpty(messageQueryInfo.Channels))
                {
                    var channels = messageQueryInfo.Channels.Distinct().ToArray();
                    var channelsStr = AddInParams(channels, "@CHANNEL", sqlParams);
                    extWhere += string.Format(" AND M.FCHANNEL IN ({0}) ", channelsStr);
                }
                // MsgType binds @FMSGTYPE while the MsgTypes list binds @MSGTYPE0 and onward, so
                // the two names never clash. As with channels, setting both requires a row to
                // satisfy both.
                if (messageQueryInfo.MsgType > 0)
                {
                    extWhere += " AND M.FMSGTYPE = @FMSGTYPE";
                    sqlParams.Add(new SqlParam("@FMSGTYPE", KDDbType.Int32, messageQueryInfo.MsgType));
                }
                if (!ListUtils.IsEmpty(messageQueryInfo.MsgTypes))
                {
                    var msgTypes = messageQueryInfo.MsgTypes.Distinct().ToArray();
                    var msgTypesStr = AddInParams(msgTypes, "@MSGTYPE", sqlParams);
                    extWhere += string.Format(" AND M.FMSGTYPE IN ({0}) ", msgTypesStr);
                }
            }
            // In count mode selectStr is replaced by " COUNT(M.FID) CT ". The leading "SELECT "
            // here also starts the count statement. Keep the two strings in step if either one
            // changes.
            string sql = string.Format("SELECT {0} {1} {2}", selectStr, fromStr, extWhere);
            if (!isCount)
            {
                // The default ordering puts the newest id first.
                string orderByfields = " FID DESC ";
                // The inner statement is wrapped as derived table T, so the ordering and row
                // numbering below can use bare column names such as FID.
                sql = string.Format(@"SELECT FID,FRECEIVERID,FSENDERID,FCREATETIME,FVIEWSTATUS
,FPROCESSINGSTATUS,FMSGLEVEL,FMSGTYPE,FCHANNEL,FGUID,FCONTENTID,FOBJECTTYPEID,FOBJSUBSYSTEM,FTOPCLASS,FVIEWTIME
,FLINKPKID,FKEYVALUE
--,FTITLE,FCONTENT 
FROM (
{0}
) T
", sql);
                // A caller-supplied OrderBy is used only if it consists entirely of word
                // characters, whitespace, commas and dots. "FCREATETIME DESC, FID" passes, while
                // text containing parentheses, quotes or dashes falls back to FID DESC, because
                // the accepted text is formatted directly into the SQL.
                if (messageQueryInfo != null && !StringUtils.IsEmpty(messageQueryInfo.OrderBy)
                    && Regex.IsMatch(messageQueryInfo.OrderBy, @"^[\w\s,.]+$"))
                {
                    orderByfields = messageQueryInfo.OrderBy;
                }
                // Paging applies only when messageQueryInfo is a MessagePagingQueryInfo. A plain
                // MessageQueryInfo, or null, gets a simple ORDER BY over the whole result.
                var pageMessageQueryInfo = messageQueryInfo as MessagePagingQueryInfo;
                if (pageMessageQueryInfo != null)
                {
                    int startRow = pageMessageQueryInfo.StartRow;
                    int rowCount = pageMessageQueryInfo.RowCount;
                    // ROW_NUMBER over the chosen ordering numbers the rows from 1 as FIDENTITYID.
                    // The outer query keeps rows numbered from StartRow through RowCount
                    // inclusive, so StartRow 11 with RowCount 20 returns rows 11 to 20. Each
                    // returned row also carries the extra FIDENTITYID column.
                    sql = string.Format("SELECT T.*,ROW_NUMBER() OVER(ORDER BY {0} ) FIDENTITYID FROM ({1}) T ", orderByfields, sql);
                    sql = string.Format("SELECT * FROM ({0}) T WHERE FIDENTITYID >= {1} AND FIDENTITYID <= {2}", sql, startRow, rowCount);
                }
                else
                {
                    sql = string.Format("{0} ORDER BY {1}", sql, orderByfields);
                }
            }
            // The SqlObject carries the final text together with the same parameter list filled
            // above, so callers must run the two together.
            return new SqlObject(sql, sqlParams);
        }

        /// <summary>
        /// 为IN条件添加参数并返回参数名列表
        /// </summary>
        private static string AddInParams<T>(IEnumerable<T> values, string prefix, List<SqlParam> sqlParams)
        {
            // Each value gets a numbered placeholder built from the prefix and is bound as an ANSI
            // string of its default string form. Values {2, 5} with prefix @CHANNEL add @CHANNEL0
            // = "2" and @CHANNEL1 = "5" and return "@CHANNEL0,@CHANNEL1".
            var names = new List<string>();
            int i = 0;
            foreach (var value in values)
            {
                // The counter restarts at 0 on every call, so two calls on the same parameter list
                // need different prefixes to keep the names unique.
                var name = prefix + i++;
                names.Add(name);
                sqlParams.Add(new SqlParam(name, KDDbType.AnsiString, string.Format("{0}", value)));
            }
            // An empty sequence returns an empty string; every caller in this class first checks
            // ListUtils.IsEmpty before calling.
            return string.Join(",", names);
        }

        /// <summary>
        /// 获取按消息ID查询的语句(消息网关自用)
        /// </summary>
        /// <param name="msgIds">ids</param>
        /// <returns>查询语句</returns>
        protected SqlObject BulidQuerySqlByIds(long[] msgIds)
        {
            // Builds the same column list as BulidQuerySql, with no filter, ordering or localized
            // join, keyed only by the deduplicated ids bound as @MSGIDS. msgIds must not be null,
            // since Distinct is called on it directly.
            var ids = msgIds.Distinct().ToArray();
            var sqlIds = StringUtils.GetSqlWithCardinality(ids.Length, "@MSGIDS", 1, true);
            string sql = string.Format(@"SELECT M.FID,M.FRECEIVERID,M.FSENDERID,M.FCREATETIME,M.FVIEWTIME,M.FVIEWSTATUS,M.FPROCESSINGSTATUS,M.FMSGLEVEL
,M.FMSGTYPE,M.FCHANNEL,M.FGUID,M.FCONTENTID,M.FOBJECTTYPEID,M.FOBJSUBSYSTEM,M.FTOPCLASS,M.FLINKPKID,
MC.FKEYVALUE 
FROM T_BAS_MESSAGERECENT M 
INNER JOIN {0} T2 on T2.FID = M.FID 
LEFT JOIN T_BAS_MESSAGECONTENT MC ON MC.FID = M.FCONTENTID 
WHERE 1=1 ", sqlIds);
            List<SqlParam> sqlParams = new List<SqlParam>();
            sqlParams.Add(new SqlParam("@MSGIDS", KDDbType.udt_inttable, ids));
            // Only @MSGIDS is bound, because nothing else in this statement takes a parameter.
            return new SqlObject(sql, sqlParams);
        }

        /// <summary>
        /// 获取跨业务系统消息记录
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="status">状态</param>
        /// <returns></returns>
        public long[] GetCrossProcessMessageIds(int userId, string status)
        {
            // Returns the ids of cross-process records for one receiver and status, created since
            // midnight today.
            string sql = "SELECT FID FROM T_BAS_CROSSPROCESSMESSAGE WHERE FRECEIVERID=@FRECEIVERID AND FSTATUS=@FSTATUS AND FCREATETIME >= @FCREATETIME";
            // DateTime.Now.Date is midnight of the current day on the server's local clock, so the
            // window resets at local midnight.
            var dt = DateTime.Now.Date;
            List<SqlParam> ps = new List<SqlParam>();
            ps.Add(new SqlParam("@FRECEIVERID", KDDbType.Int32, userId));
            // Status is bound as a Unicode string, unlike the ANSI strings used for the
            // view-status filters above.
            ps.Add(new SqlParam("@FSTATUS", KDDbType.String, status));
            ps.Add(new SqlParam("@FCREATETIME", KDDbType.DateTime, dt));
            List<long> ids = new List<long>();
            using (var reader = DBUtils.ExecuteReader(this.Context, sql, ps))
            {
                int ct = 0;
                while (reader.Read())
                {
                    // The limit is checked before each id is added, so ids are collected while the
                    // count so far does not exceed it. With a limit of 100, up to 101 ids are
                    // returned, and the remaining rows are left unread when the reader is
                    // disposed.
                    if (ct > KDConfiguration.Current.CrossProcessMessageLimit)
                    {
                        //记录数量超过阈值，则中断查询
                        break;
                    }
                    var id = DBReaderUtils.GetValue<long>(reader, "FID");
                    ids.Add(id);
                    ct++;
                }
            }
            // An empty array comes back when nothing matches.
            return ids.ToArray();
        }
    }
}
