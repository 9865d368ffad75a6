/*
 * Writes message center data to the database: content headers, their per-locale titles and bodies,
 * per-receiver message rows, result-template snapshots, operation callback links and cross-process
 * messages; it also marks rows read and deletes them. Most write methods first draw primary keys
 * from GetSequenceInt64, then build one parameterized SqlObject per row and send the list through
 * DBUtils.ExecuteBatch. The Build* methods only return statement lists, so callers can combine
 * them into one batch. Content ids flow down to item rows because BuildMessageItemSqlList stamps
 * each item's MsgContentId. MessageItemCreateIds assigns ids in memory without writing, and
 * AddMessageItemsNotCreateIds can later save those entities with the same ids.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App.MessageCenter.Data.Model;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.App.MessageCenter.Data
{
    /// <summary>
    /// 消息中心内容存入器
    /// </summary>
    public class MessageItemWriter : AbstractWriter
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public MessageItemWriter(Context ctx) : base(ctx)
        {
        }


        #region 可以提供给用户端调用的方法
        /// <summary>
        /// 添加消息中心消息
        /// </summary>
        public void Add(List<MessageItemInfo> messageItems)
        {
            if (ListUtils.IsEmpty(messageItems)) { return; }
            // Content id 0 is written as FCONTENTID and stored back into each item's MsgContentId.
            // Because isCreateId is true, new row ids are drawn unless the first item already has
            // a positive Id.
            List<SqlObject> sqlList = BuildMessageItemSqlList(messageItems,0,true);
            DBUtils.ExecuteBatch(this.Context, sqlList);
        }


        /// <summary>
        /// Saves whole messages in one batch: for each entity, its locale rows, one
        /// T_BAS_MESSAGECONTENT row and its receiver rows. A content id is drawn for every entity
        /// up front, so an entity with null ContentInfo still uses up one id and is skipped. If the
        /// drawn ids are [101, 102, 103] and the second entity has no content, the first entity
        /// uses 101 and the third uses 103. The same collection is returned, its items now holding
        /// ids and content ids.
        /// </summary>
        public MessageEntityCollection AddMessageItems(MessageEntityCollection messageEntityCollection)
        {
            if (ListUtils.IsEmpty(messageEntityCollection)) { return messageEntityCollection; }
            List<SqlObject> sqlList = new List<SqlObject>();
            IDBService dbService = ServiceFactory.GetDBService(this.Context);

            //批量获取表ID
            long[] mainIds = dbService.GetSequenceInt64(this.Context, "T_BAS_MESSAGECONTENT", messageEntityCollection.Count).ToArray();
            int index = 0;
            foreach (var messageEntity in messageEntityCollection)
            {
                // The index advances before the null check so each id stays aligned with its
                // entity's position.
                var mainId = mainIds[index];
                index++;
                var contentInfo = messageEntity.ContentInfo;
                if (contentInfo != null)
                {
                    // Locale rows are added first and use the same content id as their FID.
                    List<SqlObject> contentLSqlList = BuildMessageItemCotent_LSqlList(contentInfo, mainId);
                    if (!ListUtils.IsEmpty(contentLSqlList))
                    {
                        sqlList.AddRange(contentLSqlList);
                    }

                    SqlObject contentSqlObject = BuildMessageContentSqlObject(contentInfo, mainId);
                    sqlList.Add(contentSqlObject);

                    // isCreateId keeps its default of true, so items get fresh T_BAS_MESSAGERECENT
                    // ids unless the first item already has a positive Id. Each item's
                    // MsgContentId becomes mainId.
                    List<SqlObject> messageItemSqlList = BuildMessageItemSqlList(messageEntity.MessageItemInfos,mainId);

                    if (!ListUtils.IsEmpty(messageItemSqlList))
                    {
                        sqlList.AddRange(messageItemSqlList);
                    }
                }
            }
            // No rows are written for these entities until this single ExecuteBatch call.
            DBUtils.ExecuteBatch(this.Context, sqlList);
            return messageEntityCollection;
        }

        /// <summary>
        /// Saves messages whose ids are already set, such as those assigned by
        /// MessageItemCreateIds. ContentInfo.DataId is the content row id, and item Ids are kept
        /// because isCreateId is false. In place of the per-locale content rows, it writes a
        /// result-template snapshot. Locale rows can be saved with AddMessageItemContentInfo_Ls,
        /// which also keys on DataId.
        /// </summary>
        public MessageEntityCollection AddMessageItemsNotCreateIds(MessageEntityCollection messageEntityCollection)
        {
            if (ListUtils.IsEmpty(messageEntityCollection)) { return messageEntityCollection; }
            List<SqlObject> sqlList = new List<SqlObject>();
            foreach (var messageEntity in messageEntityCollection)
            {
                var contentInfo = messageEntity.ContentInfo;
                if (contentInfo != null)
                {
                    var mainId = contentInfo.DataId;
                    SqlObject contentSqlObject = BuildMessageContentSqlObject(contentInfo, mainId);
                    sqlList.Add(contentSqlObject);

                    var msgTempInfo = contentInfo.MessageTemplateInfo;
                    // When the converted result is null, no template rows are written and the
                    // items keep their current MsgTempResultId.
                    var msgTempResult = MessageTemplateInfoResult.Convert(msgTempInfo);
                    if (msgTempResult != null)
                    {
                        // This call either reuses an existing template id or draws a new one, and
                        // in both cases stores it in msgTempResult.Id. It must run before the loop
                        // below, which copies that Id into every item.
                        List<SqlObject> tempSqlObject = BuildMessageTemplateSqlObject(msgTempResult, mainId);
                        if (!ListUtils.IsEmpty(tempSqlObject))
                        {
                            sqlList.AddRange(tempSqlObject);
                        }
                        if (!ListUtils.IsEmpty(messageEntity.MessageItemInfos))
                        {
                            foreach (var msgItemInfo in messageEntity.MessageItemInfos)
                            {
                                msgItemInfo.MsgTempResultId = msgTempResult.Id;
                            }
                        }
                    }

                    // Built after MsgTempResultId was set, so FTEMPRESULTID carries the template
                    // id. Passing false keeps the pre-assigned item ids, although each item's
                    // MsgContentId is still overwritten with mainId.
                    List<SqlObject> messageItemSqlList = BuildMessageItemSqlList(messageEntity.MessageItemInfos, mainId,false);

                    if (!ListUtils.IsEmpty(messageItemSqlList))
                    {
                        sqlList.AddRange(messageItemSqlList);
                    }
                }
            }
            DBUtils.ExecuteBatch(this.Context, sqlList);
            return messageEntityCollection;
        }

        /// <summary>
        /// Assigns ids in memory only and writes nothing. Each entity gets one T_BAS_MESSAGECONTENT
        /// id, set as both DataId and Id of its ContentInfo. Its items get T_BAS_MESSAGERECENT ids
        /// and that content id as MsgContentId. As in AddMessageItems, an entity with null
        /// ContentInfo still uses up a content id. Item ids are drawn once per entity, so n
        /// entities make up to n+1 sequence calls.
        /// </summary>
        public MessageEntityCollection MessageItemCreateIds(MessageEntityCollection messageEntityCollection)
        {
            if (ListUtils.IsEmpty(messageEntityCollection)) { return messageEntityCollection; }
            IDBService dbService = ServiceFactory.GetDBService(this.Context);

            //批量获取表ID
            long[] contentIds = dbService.GetSequenceInt64(this.Context, "T_BAS_MESSAGECONTENT", messageEntityCollection.Count).ToArray();
            int index = 0;
            foreach (var messageEntity in messageEntityCollection)
            {
                var contentId = contentIds[index];
                index++;
                var contentInfo = messageEntity.ContentInfo;
                if (contentInfo != null)
                {
                    // 为message content 设置id
                    contentInfo.DataId = contentId;
                    contentInfo.Id = contentId;

                    // 为message item info 设置id
                    var messageItemInfos = messageEntity.MessageItemInfos;
                    if (!ListUtils.IsEmpty(messageItemInfos))
                    {
                        var messageIds = dbService.GetSequenceInt64(this.Context, "T_BAS_MESSAGERECENT", messageItemInfos.Count).ToArray();
                        // Position i of the drawn ids goes to item i, and every item of the entity
                        // points at the same content id.
                        for (var i = 0; i < messageItemInfos.Count; i++)
                        {
                            var messageItemInfo = messageItemInfos[i];
                            messageItemInfo.Id = messageIds[i];
                            messageItemInfo.MsgContentId = contentId;
                        }
                    }
                }
            }
            return messageEntityCollection;
        }

        /// <summary>
        /// Writes the per-locale title and content rows for each entry, using its DataId as FID.
        /// DataId must therefore already hold the content id, for example one set by
        /// MessageItemCreateIds. A null list returns null without touching the database.
        /// </summary>
        public List<MessageItemContentInfo_L> AddMessageItemContentInfo_Ls(List<MessageItemContentInfo_L> messageItemContentInfo_Ls)
        {
            if (messageItemContentInfo_Ls == null) return messageItemContentInfo_Ls;
            List<SqlObject> sqlList = new List<SqlObject>();
            foreach (var messageItemContentInfo_L in messageItemContentInfo_Ls)
            {
                List<SqlObject> contentLSqlList = BuildMessageItemCotent_LSqlList(messageItemContentInfo_L, messageItemContentInfo_L.DataId);
                if (!ListUtils.IsEmpty(contentLSqlList))
                {
                    sqlList.AddRange(contentLSqlList);
                }
            }
            DBUtils.ExecuteBatch(this.Context, sqlList);
            return messageItemContentInfo_Ls;
        }


        /// <summary>
        /// Saves one content header plus its receiver rows, taking the content fields from the
        /// collection itself. Unlike BuildMessageContentSqlObject, this insert has no FSOURCEID
        /// column. Only the header id is drawn here; item ids come from BuildMessageItemSqlList.
        /// </summary>
        public void AddMessageItems(MessageItemInfoCollection messageItemInfoCollection)
        {
            if (ListUtils.IsEmpty(messageItemInfoCollection.MessageItemInfos)) { return; }

            string insert = $@"INSERT INTO T_BAS_MESSAGECONTENT
 (FID,FKEYVALUE,FTEMPALTEID,FOBJECTTYPEID, FPKVALUE,FCREATETIME) 
VALUES
 (@FID,@FKEYVALUE,@FTEMPALTEID,@FOBJECTTYPEID, @FPKVALUE,NOW()) 
";


            IDBService service = ServiceFactory.GetDBService(this.Context);
            long id = service.GetSequenceInt64(this.Context, "T_BAS_MESSAGECONTENT", 1).First();
            List<SqlObject> sqlList = new List<SqlObject>();

            // Missing Data is stored as an empty JSON object rather than null.
            string jsonData = messageItemInfoCollection.Data != null ? messageItemInfoCollection.Data.ToJstring() : "{}";

            List<SqlParam> parameter = new List<SqlParam>();
            parameter.Add(new SqlParam("@FID", KDDbType.Int64, id));
            parameter.Add(new SqlParam("@FKEYVALUE", KDDbType.String, jsonData));
            parameter.Add(new SqlParam("@FTEMPALTEID", KDDbType.AnsiString, messageItemInfoCollection.MsgTemplateId));
            parameter.Add(new SqlParam("@FOBJECTTYPEID", KDDbType.AnsiString, messageItemInfoCollection.ObjectTypeId));
            parameter.Add(new SqlParam("@FPKVALUE", KDDbType.AnsiString, messageItemInfoCollection.PKId));
            SqlObject messageSqlObject = new SqlObject(insert, parameter);
            sqlList.Add(messageSqlObject);

            // Each item gets the new header id as MsgContentId, so all receivers in the collection
            // share one content row.
            List<SqlObject> messageItemSqlList = BuildMessageItemSqlList(messageItemInfoCollection.MessageItemInfos, id);

            if (!ListUtils.IsEmpty(messageItemSqlList))
            {
                sqlList.AddRange(messageItemSqlList);
            }

            DBUtils.ExecuteBatch(this.Context, sqlList);
        }


        /// <summary>
        /// 设置消息是已读状态
        /// </summary>
        public ResultInfo SetMessageItemReaded(long msgId)
        {
            // Sets FVIEWSTATUS to '1' and stamps FVIEWTIME for a single row. Successful is true
            // only when exactly one row matched, so an unknown id yields false.
            string sql =
            $@"UPDATE T_BAS_MESSAGERECENT SET FVIEWSTATUS = @FVIEWSTATUS,FVIEWTIME = NOW() WHERE FID = @FID";
            List<SqlParam> param = new List<SqlParam>();
            param.Add(new SqlParam("@FVIEWSTATUS", KDDbType.AnsiString, "1"));
            param.Add(new SqlParam("@FID", KDDbType.Int64, msgId));

            ResultInfo result = new ResultInfo();
            int aff = DBUtils.Execute(this.Context, sql, param);
            result.Successful = aff == 1;
            return result;
        }


        /// <summary>
        /// Marks as read every row that shares receiver, content id and channel with any of the
        /// given rows, not only the given ids. For example, passing id 5, where rows 5 and 6 share
        /// all three fields, updates both. Passing 5 and 6 collects 5, 6, 5, 6 from the join, and
        /// the IN list absorbs the repeats.
        /// </summary>
        public ResultInfo SetMessageItemsReaded(long[] msgIds)
        {
            ResultInfo result = new ResultInfo();
            // An empty array counts as success and never reaches the database.
            if (msgIds.Count() < 1)
            {
                result.Successful = true;
                return result;
            }
            string ids = string.Join(",", msgIds);
            List<long> existLsit = new List<long>();         
            // ids is built from long values, so the interpolated IN list holds only digits and
            // commas.
            string selectSql = $@"SELECT FID FROM T_BAS_MESSAGERECENT t0
                                INNER JOIN 
                                (
                                SELECT FRECEIVERID,FCONTENTID,FCHANNEL FROM T_BAS_MESSAGERECENT WHERE FID IN ({ids})
                                ) t1 ON t0.FRECEIVERID=t1.FRECEIVERID AND t0.FCONTENTID=t1.FCONTENTID AND t0.FCHANNEL=t1.FCHANNEL";
            selectSql = string.Format(selectSql, ids);
            using (IDataReader read = DBUtils.ExecuteReader(this.Context, selectSql))
            {
                while (read.Read())
                {
                    existLsit.Add(read.GetInt64(0));
                }
            }
            // False here means none of the given ids exist in T_BAS_MESSAGERECENT.
            if (existLsit.Count == 0)
            {
                result.Successful = false;
                return result;
            }
            // The doubled braces survive interpolation as {0}, which string.Format then replaces
            // with the expanded id list.
            string sql =
            $@"UPDATE T_BAS_MESSAGERECENT SET FVIEWSTATUS = @FVIEWSTATUS,FVIEWTIME = NOW() WHERE FID IN ({{0}}) ";
            sql = string.Format(sql, string.Join(",", existLsit));
            List<SqlParam> param = new List<SqlParam>();
            param.Add(new SqlParam("@FVIEWSTATUS", KDDbType.AnsiString, "1"));


            int aff = DBUtils.Execute(this.Context, sql, param);
            // The affected count is compared with msgIds.Length, not with the expanded list.
            // Successful is therefore true only when the two counts are equal.
            result.Successful = aff == msgIds.Length;
            return result;
        }

        /// <summary>
        /// 删除msg有关信息
        /// </summary>
        public ResultInfo DeleteMessageItems(long[] msgIds)
        {
            // Empty input counts as success. Success requires one deleted row per id passed, so an
            // unknown id or a repeated one, such as [5, 5], gives false.
            if (msgIds.Length < 1) return new ResultInfo() { Successful = true };
            string sql =
            $@"DELETE FROM T_BAS_MESSAGERECENT WHERE FID IN ({{0}})";
            string ids = string.Join(",", msgIds);
            sql = string.Format(sql, ids);
            List<SqlParam> param = new List<SqlParam>();
            param.Add(new SqlParam("@FID", KDDbType.Int64, msgIds.First()));

            ResultInfo result = new ResultInfo();
            int aff = DBUtils.Execute(this.Context, sql, param);
            result.Successful = aff == msgIds.Length;
            return result;
        }

        /// <summary>
        /// 删除msg有关信息
        /// </summary>
        /// <param name="msgId"></param>
        public ResultInfo DeleteMessageItem(long msgId)
        {
            // Deletes only the T_BAS_MESSAGERECENT row; the content row it points to is left in
            // place. Successful means exactly one row was removed.
            string sql =
            $@"DELETE FROM T_BAS_MESSAGERECENT WHERE FID = @FID";
            List<SqlParam> param = new List<SqlParam>();
            param.Add(new SqlParam("@FID", KDDbType.Int64, msgId));

            ResultInfo result = new ResultInfo();
            int aff = DBUtils.Execute(this.Context, sql, param);
            result.Successful = aff == 1;
            return result;
        }

        /// <summary>
        /// 构建sql列表
        /// </summary>
        /// <param name="isCreateId">是否重新生成ID（提供给外部用）</param>
        public List<SqlObject> BuildMessageItemSqlList(List<MessageItemInfo> messageItemInfos, long msgContentId, bool isCreateId = true)
        {
            // Returns an empty list for null or empty input, without drawing ids.
            List<SqlObject> sqlList = new List<SqlObject>();
            if (ListUtils.IsEmpty(messageItemInfos)) return sqlList;

            // When ids are requested but the first item already has a positive Id, the whole list
            // is treated as pre-numbered and no ids are drawn. Only the first item is checked, so
            // a list must be either wholly numbered or wholly unnumbered.
            if (isCreateId)
            {
                var messageItemInfo1 = messageItemInfos.First();
                if (messageItemInfo1.Id > 0L)
                {
                    isCreateId = false;
                }
            }

            string insert = $@"INSERT INTO T_BAS_MESSAGERECENT(
FID,FRECEIVERID,FSENDERID,FCREATETIME,FVIEWSTATUS,FPROCESSINGSTATUS,FMSGTYPE,FCHANNEL,FMSGLEVEL,FGUID,
FCONTENTID,FTEMPRESULTID,FCHCONTENTID,FOBJECTTYPEID,FOBJSUBSYSTEM,FTOPCLASS,FLINKPKID,FMSGHANDLE,FMSGSOURCEID,FBATCHID,FMSGSETID,FRELATEID 
) VALUES (
@FID,@FRECEIVERID,@FSENDERID,NOW(),@FVIEWSTATUS,@FPROCESSINGSTATUS,@FMSGTYPE,@FCHANNEL,@FMSGLEVEL,@FGUID,
@FCONTENTID,@FTEMPRESULTID,@FCHCONTENTID,@FOBJECTTYPEID,@FOBJSUBSYSTEM,@FTOPCLASS,@FLINKPKID,@FMSGHANDLE,@FMSGSOURCEID,@FBATCHID,@FMSGSETID,@FRELATEID
)";
            IDBService service = ServiceFactory.GetDBService(this.Context);
            // Stays empty when ids are not drawn; it is indexed only when isCreateId is true.
            long[] messageIds = new long[0];
            if (isCreateId)
            {
                messageIds = service.GetSequenceInt64(this.Context, "T_BAS_MESSAGERECENT", messageItemInfos.Count).ToArray();
            }


            int index = 0;
            foreach (var item in messageItemInfos)
            {
                // Writes MsgContentId back onto the caller's item objects, so callers see the
                // content id after the list is built.
                item.MsgContentId = msgContentId;
                if (isCreateId) item.Id = messageIds[index];
                List<SqlParam> parameter = new List<SqlParam>();
                parameter.Add(new SqlParam("@FID", KDDbType.Int64, item.Id));
                // ReceiverId and SenderId are cast to int to fit the Int32 parameters.
                parameter.Add(new SqlParam("@FRECEIVERID", KDDbType.Int32, (int)item.ReceiverId));
                parameter.Add(new SqlParam("@FSENDERID", KDDbType.Int32, (int)item.SenderId));
                // New rows always start unread and unprocessed ('0'); the Set*Readed methods later
                // change FVIEWSTATUS to '1'.
                parameter.Add(new SqlParam("@FVIEWSTATUS", KDDbType.AnsiString, "0"));
                parameter.Add(new SqlParam("@FPROCESSINGSTATUS", KDDbType.AnsiString, "0"));
                // Type, level and channel are stored as their ToString() text.
                parameter.Add(new SqlParam("@FMSGTYPE", KDDbType.AnsiString, item.MsgType.ToString()));
                parameter.Add(new SqlParam("@FMSGLEVEL", KDDbType.AnsiString, item.MsgLevel.ToString()));
                parameter.Add(new SqlParam("@FCHANNEL", KDDbType.AnsiString, item.MessageChannel.ToString()));
                parameter.Add(new SqlParam("@FGUID", KDDbType.AnsiString, item.GUID));
                parameter.Add(new SqlParam("@FCONTENTID", KDDbType.Int64, item.MsgContentId));//相同记录公用内容
                parameter.Add(new SqlParam("@FTEMPRESULTID", KDDbType.Int64, item.MsgTempResultId));
                // Zero is written when the item has no channel-specific content.
                parameter.Add(new SqlParam("@FCHCONTENTID", KDDbType.Int64, item.MessageChannelContentInfo != null ? item.MessageChannelContentInfo.Id : 0L));
                parameter.Add(new SqlParam("@FOBJECTTYPEID", KDDbType.AnsiString, item.ObjectTypeId)); //单据id
                parameter.Add(new SqlParam("@FOBJSUBSYSTEM", KDDbType.AnsiString, item.SubSystem)); //子系统
                parameter.Add(new SqlParam("@FTOPCLASS", KDDbType.AnsiString, item.TopClass));
                parameter.Add(new SqlParam("@FLINKPKID", KDDbType.AnsiString, item.MsgLinkId));
                parameter.Add(new SqlParam("@FMSGHANDLE", KDDbType.AnsiString, item.HandleTag));
                // Null or empty values are stored as a single space in these four columns, so this
                // path never writes an empty string to them.
                parameter.Add(new SqlParam("@FMSGSOURCEID", KDDbType.AnsiString, string.IsNullOrEmpty(item.SourceId) ? " " : item.SourceId));
                parameter.Add(new SqlParam("@FBATCHID", KDDbType.AnsiString, string.IsNullOrEmpty(item.BatchId) ? " " : item.BatchId));
                parameter.Add(new SqlParam("@FMSGSETID", KDDbType.AnsiString, string.IsNullOrEmpty(item.MsgSettingId) ? " " : item.MsgSettingId));
                parameter.Add(new SqlParam("@FRELATEID", KDDbType.AnsiString, string.IsNullOrEmpty(item.RelateID) ? " " : item.RelateID));

                SqlObject sqlObject = new SqlObject(insert, parameter);
                sqlList.Add(sqlObject);

                index++;
            }
            return sqlList;
        }
        #endregion

        #region 多语言的数据库操作
        /// <summary>
        ///  构建sql列表 消息中心-T_BAS_MESSAGERECENT_L
        /// </summary>
        public List<SqlObject> BuildMessageItem_LSqlList(MessageItemInfo messageItemInfo, long msgId)
        {
            // Builds one T_BAS_MESSAGERECENT_L row per Title entry, with msgId as FID, the entry
            // key as locale id and the entry value as title. One sequence id is drawn per entry,
            // matched by position.
            List<SqlObject> sqlList = new List<SqlObject>();

            string insert = $@"INSERT INTO T_BAS_MESSAGERECENT_L(FPKID,FID,FTITLE,FLOCALEID) VALUES (@FPKID,@FID,@FTITLE,@FLOCALEID)";

            IDBService service = ServiceFactory.GetDBService(this.Context);
            // Title is read without a null check, so callers must supply one.
            long[] pkids = service.GetSequenceInt64(this.Context, "T_BAS_MESSAGERECENT_L", messageItemInfo.Title.Count).ToArray();

            int index = 0;
            foreach (var item in messageItemInfo.Title)
            {
                List<SqlParam> parameter = new List<SqlParam>();
                long pkid = pkids[index];
                parameter.Add(new SqlParam("@FPKID", KDDbType.Int64, pkid));
                parameter.Add(new SqlParam("@FID", KDDbType.Int64, msgId));
                parameter.Add(new SqlParam("@FTITLE", KDDbType.String, item.Value));
                parameter.Add(new SqlParam("@FLOCALEID", KDDbType.Int32, item.Key));

                SqlObject sqlObject = new SqlObject(insert, parameter);
                sqlList.Add(sqlObject);

                index++;
            }
            return sqlList;
        }

        /// <summary>
        /// Builds one T_BAS_MESSAGECONTENT_L row per locale found in Title or Content, with FID set
        /// to msgId. The locale list keeps title locales first, then the content-only ones. For
        /// example, title {2052, 1033} and content {2052, 3076} give [2052, 1033, 3076] and three
        /// rows. The side that lacks a locale is read through the LocaleValue indexer, and a null
        /// there becomes an empty string.
        /// </summary>
        public List<SqlObject> BuildMessageItemCotent_LSqlList(MessageItemContentInfo_L messageItemContentInfo_L, long msgId)
        {
            List<SqlObject> sqlList = new List<SqlObject>();

            string insert = $@"INSERT INTO T_BAS_MESSAGECONTENT_L(FPKID,FID,FTITLE,FCONTENT,FLOCALEID) VALUES (@FPKID,@FID,@FTITLE,@FCONTENT,@FLOCALEID)";

            IDBService service = ServiceFactory.GetDBService(this.Context);
            var titleLocaleValue = messageItemContentInfo_L.Title;
            var contentLocaleValue = messageItemContentInfo_L.Content;

            List<int> lcids = GetLcids(titleLocaleValue);
            List<int> cLcids = GetLcids(contentLocaleValue);
            foreach (var lcid in cLcids)
            {
                if (!lcids.Contains(lcid))
                {
                    lcids.Add(lcid);
                }
            }
            // When neither value has a locale, no rows are built and no sequence call is made.
            if (lcids.Count == 0)
            {
                return sqlList;
            }
            long[] pkids = service.GetSequenceInt64(this.Context, "T_BAS_MESSAGECONTENT_L", lcids.Count).ToArray();

            int index = 0;
            foreach (var lcid in lcids)
            {
                List<SqlParam> parameter = new List<SqlParam>();
                long pkid = pkids[index];

                // Either LocaleValue may be null while the other supplies the locales; the null
                // one contributes empty text.
                string title = titleLocaleValue != null ? titleLocaleValue[lcid] : string.Empty;
                string content = contentLocaleValue != null ? contentLocaleValue[lcid] : string.Empty;
                title = title ?? string.Empty;
                content = content ?? string.Empty;
                // 处理TITLE 和 CONTENT 数据库长度问题
                title = title.SubStr(0, 500);
                content = content.SubStr(0, 2000);

                parameter.Add(new SqlParam("@FPKID", KDDbType.Int64, pkid));
                parameter.Add(new SqlParam("@FID", KDDbType.Int64, msgId));
                parameter.Add(new SqlParam("@FTITLE", KDDbType.String, title));
                parameter.Add(new SqlParam("@FCONTENT", KDDbType.String, content));
                parameter.Add(new SqlParam("@FLOCALEID", KDDbType.Int32, lcid));

                SqlObject sqlObject = new SqlObject(insert, parameter);
                sqlList.Add(sqlObject);

                index++;
            }
            return sqlList;
        }


        /// <summary>
        /// Builds the T_BAS_MESSAGECONTENT header insert with the caller's id and draws no id
        /// itself. The same id must therefore be used for the locale rows and for each item's
        /// FCONTENTID. A null Data is stored as "{}".
        /// </summary>
        public SqlObject BuildMessageContentSqlObject(MessageItemContentInfo messageContentInfo, long id)
        {
            string insert = $@"INSERT INTO T_BAS_MESSAGECONTENT
 (FID,FKEYVALUE,FTEMPALTEID,FOBJECTTYPEID, FPKVALUE,FCREATETIME,FSOURCEID) 
VALUES
 (@FID,@FKEYVALUE,@FTEMPALTEID,@FOBJECTTYPEID, @FPKVALUE,NOW(),@FSOURCEID) 
";

            string jsonData = messageContentInfo.Data != null ? messageContentInfo.Data.ToJstring() : "{}";

            List<SqlParam> parameter = new List<SqlParam>();
            parameter.Add(new SqlParam("@FID", KDDbType.Int64, id));
            parameter.Add(new SqlParam("@FKEYVALUE", KDDbType.String, jsonData));
            parameter.Add(new SqlParam("@FTEMPALTEID", KDDbType.AnsiString, messageContentInfo.MsgTemplateId));
            parameter.Add(new SqlParam("@FOBJECTTYPEID", KDDbType.AnsiString, messageContentInfo.ObjectTypeId));
            parameter.Add(new SqlParam("@FPKVALUE", KDDbType.AnsiString, messageContentInfo.PKId));
            parameter.Add(new SqlParam("@FSOURCEID", KDDbType.AnsiString, messageContentInfo.SourceId));
            SqlObject sqlObject = new SqlObject(insert, parameter);
            return sqlObject;
        }

        /// <summary>
        /// Stores a snapshot of the message template and reports its row id through
        /// messageTemplateInfoResult.Id. The template is serialized to JSON and hashed with
        /// MD5ComputeUtil.MDString, and the hash is compared with the FMDTAG stored in
        /// T_BAS_MSGRESULTTEMPLATE_EXT for the same template id. On a match, no statements are
        /// returned and the stored FID is reused. Otherwise a new T_BAS_MSGRESULTTEMPLATE row is
        /// inserted, and the extension rows for that template are replaced by one pointing at it.
        /// </summary>
        public List<SqlObject>  BuildMessageTemplateSqlObject(MessageTemplateInfoResult messageTemplateInfoResult, long msgContentId)
        {
            List<SqlObject> sqlList = new List<SqlObject>();
            // A null result, a null template or an empty template Id gives an empty list and
            // leaves Id unchanged.
            if (messageTemplateInfoResult == null)
            {
                return sqlList;
            }
            var messageTemplateInfo = messageTemplateInfoResult.MessageTemplateInfo;
            if (messageTemplateInfo == null || StringUtils.IsEmpty(messageTemplateInfo.Id))
            {
                return sqlList;
            }
            var content = messageTemplateInfo.ToJsonObject().ToString();

            string mdTag = MD5ComputeUtil.MDString(content);

            string oldMdTag = string.Empty;
            long mainId = 0;
            // 根据模板ID查询结果模板
            string templateSelect = $@"SELECT FENTRYID,FID,FMDTAG FROM T_BAS_MSGRESULTTEMPLATE_EXT WHERE FTEMPALTEID = @FTEMPALTEID ORDER BY FENTRYID DESC";
            // This read runs immediately, unlike the inserts returned to the caller. Rows arrive
            // in descending FENTRYID order and each one overwrites the previous values, so
            // oldMdTag and mainId end up from the last row read, the one with the smallest
            // FENTRYID.
            using (IDataReader read = DBUtils.ExecuteReader(this.Context, templateSelect,
                new SqlParam("@FTEMPALTEID", KDDbType.AnsiString, messageTemplateInfo.Id)))
            {
                while (read.Read())
                {
                    oldMdTag = DBReaderUtils.GetString(read, "FMDTAG");
                    // FID is read as a string and parsed, so a value that is not a numeric string
                    // makes long.Parse throw.
                    mainId = long.Parse(DBReaderUtils.GetString(read, "FID"));
                }
            }
            // An empty stored tag never counts as a match, so a template whose extension row has
            // no FMDTAG always gets a new snapshot.
            if(!StringUtils.IsEmpty(oldMdTag) && oldMdTag.EqualsIgnoreCase(mdTag))
            {
                messageTemplateInfoResult.Id = mainId;
                return sqlList; 
            }
            IDBService service = ServiceFactory.GetDBService(this.Context);
            // The new id is drawn now and set on the result, although the insert runs only when
            // the caller executes the returned list.
            long id = service.GetSequenceInt64(this.Context, "T_BAS_MSGRESULTTEMPLATE", 1).First();
            messageTemplateInfoResult.Id = id;
            string insert = $@"INSERT INTO T_BAS_MSGRESULTTEMPLATE
 (FID,FCONTENTID,FTEMPALTEID,FKEYVALUE,FCREATETIME) 
VALUES
 (@FID,@FCONTENTID,@FTEMPALTEID,@FKEYVALUE,NOW()) 
";
            List<SqlParam> parameter = new List<SqlParam>();
            parameter.Add(new SqlParam("@FID", KDDbType.Int64, id));
            // FCONTENTID records the content row that produced this snapshot. Later messages with
            // the same hash reuse the row without changing it.
            parameter.Add(new SqlParam("@FCONTENTID", KDDbType.Int64, msgContentId));
            parameter.Add(new SqlParam("@FTEMPALTEID", KDDbType.AnsiString, messageTemplateInfo.Id));
            parameter.Add(new SqlParam("@FKEYVALUE", KDDbType.String, content));
            SqlObject sqlObject = new SqlObject(insert, parameter);
            sqlList.Add(sqlObject);

            // 同步更新扩展表
            // remove old
            if (mainId > 0)
            {
                // mainId above zero means an extension row was found. The delete is placed ahead
                // of the new extension insert in the returned list.
                string delSql = $@"DELETE FROM T_BAS_MSGRESULTTEMPLATE_EXT WHERE FTEMPALTEID = @FTEMPALTEID ";
                SqlObject delSqlObject = new SqlObject(delSql, new SqlParam("@FTEMPALTEID", KDDbType.AnsiString, messageTemplateInfo.Id));
                sqlList.Add(delSqlObject);
            }

            string insertExt = $@"INSERT INTO T_BAS_MSGRESULTTEMPLATE_EXT
 (FENTRYID,FID,FTEMPALTEID,FMDTAG,FCREATETIME) 
VALUES
 (@FENTRYID,@FID,@FTEMPALTEID,@FMDTAG,NOW()) 
";
            // The extension row links the template id to the new snapshot FID and its hash, which
            // is what the lookup above reads on the next call.
            long extId = service.GetSequenceInt64(this.Context, "T_BAS_MSGRESULTTEMPLATE_EXT", 1).First();
            List<SqlParam> paraExt = new List<SqlParam>();
            paraExt.Add(new SqlParam("@FENTRYID", KDDbType.Int64, extId));
            paraExt.Add(new SqlParam("@FID", KDDbType.Int64, id));
            paraExt.Add(new SqlParam("@FTEMPALTEID", KDDbType.AnsiString, messageTemplateInfo.Id));
            paraExt.Add(new SqlParam("@FMDTAG", KDDbType.AnsiString, mdTag));
            SqlObject sqlObjectExt = new SqlObject(insertExt, paraExt);
            sqlList.Add(sqlObjectExt);
            return sqlList;
        }

        #endregion

        /// <summary>
        /// Returns the distinct keys of a LocaleValue in enumeration order, or an empty list for
        /// null. A new list is built on each call, so callers can add to it.
        /// </summary>
        protected List<int> GetLcids(LocaleValue localeValue)
        {
            List<int> lcids = new List<int>();
            if (localeValue != null)
            {
                foreach (var ele in localeValue)
                {
                    if (!lcids.Contains(ele.Key))
                    {
                        lcids.Add(ele.Key);
                    }
                }
            }
            return lcids;
        }
        /// <summary>
        /// 保存部分维度区分校验链接
        /// </summary>
        public void InsertOpsMsgLink(List<OpsMessageLink> OpsMessageLinkList)
        {
            // A null or empty list returns before any sequence id is drawn.
            if (OpsMessageLinkList == null || OpsMessageLinkList.Count == 0) return;

            List<SqlObject> sqlList = new List<SqlObject>();

            string insert = $@"INSERT INTO T_BAS_OPSMSG(FID,FMESSAGEID,FCALLBACKCONTENT) VALUES (@FID,@FMESSAGEID,@FCALLBACKCONTENT)";

            IDBService service = ServiceFactory.GetDBService(this.Context);
            // One id is drawn per link and matched to it by position.
            long[] pkids = service.GetSequenceInt64(this.Context, "T_BAS_OPSMSG", OpsMessageLinkList.Count).ToArray();

            int index = 0;
            foreach (var item in OpsMessageLinkList)
            {
                List<SqlParam> parameter = new List<SqlParam>();
                long pkid = pkids[index];
                parameter.Add(new SqlParam("@FID", KDDbType.Int64, pkid));
                parameter.Add(new SqlParam("@FMESSAGEID", KDDbType.Int64, item.MessageId));
                // The callback content is stored as its JSON string.
                parameter.Add(new SqlParam("@FCALLBACKCONTENT", KDDbType.AnsiString, item.CallBackContent.ToJSONString()));

                SqlObject sqlObject = new SqlObject(insert, parameter);
                sqlList.Add(sqlObject);

                index++;
            }
            DBUtils.ExecuteBatch(this.Context, sqlList);
        }

        /// <summary>
        /// 重新发送消息
        /// </summary>
        public void ResendMessage(Context ctx, DateTime currTime, List<MessageItem> messageItems)
        {
            // Copies each given T_BAS_MESSAGERECENT row into a new row with a fresh id, using
            // currTime as its creation time. Because it uses INSERT ... SELECT, every other listed
            // column, including view and processing status, comes from the source row. FRELATEID
            // is not among the copied columns. An id with no source row inserts nothing.
            List<SqlObject> sqlList = new List<SqlObject>();

            string insert = $@"INSERT INTO T_BAS_MESSAGERECENT(FID,FRECEIVERID,FSENDERID,FCREATETIME,FVIEWSTATUS,
                           FPROCESSINGSTATUS,FMSGTYPE,FCHANNEL,FMSGLEVEL,FGUID,FOBJECTTYPEID,FOBJSUBSYSTEM,
                           FTOPCLASS,FLINKPKID,FCHCONTENTID,FCONTENTID,FMSGHANDLE,FMSGSOURCEID,FTEMPRESULTID,FBATCHID,FMSGSETID)
                           SELECT @NEWFID,FRECEIVERID,FSENDERID,@CURRTIME,FVIEWSTATUS,
                           FPROCESSINGSTATUS,FMSGTYPE,FCHANNEL,FMSGLEVEL,FGUID,FOBJECTTYPEID,FOBJSUBSYSTEM,
                           FTOPCLASS,FLINKPKID,FCHCONTENTID,FCONTENTID,FMSGHANDLE,FMSGSOURCEID,FTEMPRESULTID,FBATCHID,FMSGSETID
                           FROM T_BAS_MESSAGERECENT
                           WHERE FID=@FID";

            // The service is taken from this.Context, while the sequence ids and the batch use the
            // ctx argument.
            IDBService service = ServiceFactory.GetDBService(this.Context);
            long[] pkids = service.GetSequenceInt64(ctx, "T_BAS_MESSAGERECENT", messageItems.Count).ToArray();

            int index = 0;
            foreach (var item in messageItems)
            {
                List<SqlParam> parameter = new List<SqlParam>();
                long pkid = pkids[index];
                parameter.Add(new SqlParam("@NEWFID", KDDbType.Int64, pkid));
                parameter.Add(new SqlParam("@CURRTIME", KDDbType.DateTime, currTime));
                // item.Id goes through Convert.ToInt64, so it must hold a value convertible to a
                // long.
                parameter.Add(new SqlParam("@FID", KDDbType.Int64, Convert.ToInt64(item.Id)));

                SqlObject sqlObject = new SqlObject(insert, parameter);
                sqlList.Add(sqlObject);

                index++;
            }
            DBUtils.ExecuteBatch(ctx, sqlList);
        }


        /// <summary>
        /// Follows the same steps as SetMessageItemsReaded, but on T_BAS_MESSAGEHIS and grouping
        /// only by receiver and content, not by channel. Passing one id therefore marks read every
        /// history row of that receiver for that content, across channels.
        /// </summary>
        public ResultInfo SetHistoryMessageItemsReaded(long[] msgIds)
        {
            ResultInfo result = new ResultInfo();
            if (msgIds.Count() < 1)
            {
                result.Successful = true;
                return result;
            }
            string ids = string.Join(",", msgIds);
            List<long> existLsit = new List<long>();
            string selectSql = $@"SELECT FID FROM T_BAS_MESSAGEHIS t0
                                INNER JOIN 
                                (
                                SELECT FRECEIVERID,FCONTENTID FROM T_BAS_MESSAGEHIS WHERE FID IN ({ids})
                                ) t1 ON t0.FRECEIVERID=t1.FRECEIVERID AND t0.FCONTENTID=t1.FCONTENTID";
            selectSql = string.Format(selectSql, ids);
            using (IDataReader read = DBUtils.ExecuteReader(this.Context, selectSql))
            {
                while (read.Read())
                {
                    existLsit.Add(read.GetInt64(0));
                }
            }
            if (existLsit.Count == 0)
            {
                result.Successful = false;
                return result;
            }
            string sql =
            $@"UPDATE T_BAS_MESSAGEHIS SET FVIEWSTATUS = @FVIEWSTATUS,FVIEWTIME = NOW() WHERE FID IN ({{0}}) ";
            sql = string.Format(sql, string.Join(",", existLsit));
            List<SqlParam> param = new List<SqlParam>();
            param.Add(new SqlParam("@FVIEWSTATUS", KDDbType.AnsiString, "1"));


            int aff = DBUtils.Execute(this.Context, sql, param);
            // The affected count is compared with the number of ids passed, not with the expanded
            // list.
            result.Successful = aff == msgIds.Length;
            return result;
        }

        /// <summary>
        /// Sets FVIEWSTATUS to '1' on every T_BAS_MESSAGERECENT row whose FRELATEID is in the list.
        /// Success needs the affected count to equal the number of relate ids, so an id that
        /// matches two rows, or none, gives false.
        /// </summary>
        public ResultInfo SetRelateMessageItemsReaded(List<String> relateIds)
        {
            ResultInfo result = new ResultInfo();
            if (relateIds == null || relateIds.Count < 1)
            {
                result.Successful = true;
                return result;
            }
            // Each id has its quotes doubled, and the ids are joined with "','" inside the outer
            // quotes of the format string. For example, ["a", "b'c"] becomes 'a','b''c'.
            string ids = string.Join("','", relateIds.Select(relateId => EscapeSqlString(relateId)));
            string sql = $@"UPDATE T_BAS_MESSAGERECENT SET FVIEWSTATUS = @FVIEWSTATUS,FVIEWTIME = NOW() WHERE FRELATEID IN ('{{0}}') ";
            sql = string.Format(sql, ids);
            List<SqlParam> param = new List<SqlParam>();
            param.Add(new SqlParam("@FVIEWSTATUS", KDDbType.AnsiString, "1"));

            int aff = DBUtils.Execute(this.Context, sql, param);
            result.Successful = aff == relateIds.Count;
            return result;
        }

        /// <summary>
        /// For each relate-message description, finds this user's unread rows from the given source
        /// whose related record in the named table has the given status. It then marks them read
        /// through SetRelateMessageItemsReaded.
        /// </summary>
        public ResultInfo UpdateRelateMessageViewStatus(RelateMessageInfoCollection relateMsgInfoCol,long userId)
        {
            ResultInfo result = new ResultInfo() { Successful = true };
            foreach (RelateMessageInfo relateMsgInfo in relateMsgInfoCol)
            {
                List<string> needReadRelateIds = new List<string>();
                // The WHERE condition on a T1 column drops rows with no T1 match, so the LEFT JOIN
                // returns only messages whose related record exists with that status.
                string sql = @"SELECT FRELATEID FROM T_BAS_MESSAGERECENT T0 
 LEFT JOIN {0} T1 ON T0.FRELATEID=T1.{1}
 WHERE T0.FRECEIVERID={2} AND T0.FMSGSOURCEID='{3}' AND T0.FVIEWSTATUS='0' AND T1.{4}='{5}';";
                // Table and field names go through CheckSqlIdentifier, which throws
                // ArgumentException for anything that is not a plain or dotted identifier. String
                // values have their quotes doubled, and userId is a long, so it is formatted as
                // digits. A throw ends the loop, but entries processed earlier stay updated.
                sql = string.Format(sql, CheckSqlIdentifier(relateMsgInfo.RelateMsgTableName), CheckSqlIdentifier(relateMsgInfo.RelateField)
                    , userId, EscapeSqlString(relateMsgInfo.MsgSourceID), CheckSqlIdentifier(relateMsgInfo.StatusField), EscapeSqlString(relateMsgInfo.Status));
                using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql))
                {
                    while (reader.Read())
                    {
                        needReadRelateIds.Add(ObjectUtils.GetString(reader["FRELATEID"]));
                    }
                }
                // The result starts as true and is replaced by any failing inner result; when
                // several entries fail, the last one is returned.
                if (needReadRelateIds.Count > 0)
                {
                    ResultInfo innerResult = SetRelateMessageItemsReaded(needReadRelateIds);
                    if (!innerResult.Successful)
                    {
                        result = innerResult;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 新增跨进程消息
        /// </summary>
        public ResultInfo AddCrossProcessMessage(List<MessageItem> messageItems)
        {
            // Successful starts false, so an empty list reports failure. Each row uses the
            // message's own Id as FID rather than a sequence id, and starts with status '0'.
            ResultInfo result = new ResultInfo() { Successful =false};
            List<SqlObject> sqlList = new List<SqlObject>();
            foreach (var item in messageItems)
            {
                string sql = "INSERT INTO T_BAS_CROSSPROCESSMESSAGE (FID,FRECEIVERID,FSTATUS,FCREATETIME) VALUES (@FID,@FRECEIVERID,@FSTATUS,NOW()) ";
                List<SqlParam> param = new List<SqlParam>();
                param.Add(new SqlParam("@FID", KDDbType.Int64, item.Id));
                param.Add(new SqlParam("@FRECEIVERID", KDDbType.Int32, item.ReceiverId));
                param.Add(new SqlParam("@FSTATUS", KDDbType.AnsiString, "0"));
                SqlObject msgSqlObject = new SqlObject(sql, param);
                sqlList.Add(msgSqlObject);
            } 
            if (sqlList.Count > 0)
            {
                int aff = DBUtils.ExecuteBatch(this.Context, sqlList);
                // True only when the count ExecuteBatch returns equals the number of statements.
                result.Successful = aff == sqlList.Count;
            }          
            return result;
        }

        /// <summary>
        /// 更新跨进程消息状态
        /// </summary>
        /// <param name="msgIds"></param>
        /// <param name="status"></param>
        public ResultInfo UpdateCrossProcessMessage(long[] msgIds,string status)
        {
            // With null or empty msgIds no update runs, and Successful keeps ResultInfo's default
            // value. Otherwise the ids are joined as digits into the IN list, and success requires
            // one affected row per id.
            ResultInfo result = new ResultInfo() {  };
            if (msgIds != null && msgIds.Length>0)
            {
                string sql = "UPDATE T_BAS_CROSSPROCESSMESSAGE SET FSTATUS=@FSTATUS WHERE FID IN ({0})";
                string ids = string.Join(",", msgIds);
                sql = string.Format(sql,ids);
                List<SqlParam> param = new List<SqlParam>();
                param.Add(new SqlParam("@FSTATUS", KDDbType.String, status));
                int aff = DBUtils.Execute(this.Context, sql, param);
                result.Successful = aff == msgIds.Length;
            }            
            return result;
        }

        private static string CheckSqlIdentifier(string name)
        {
            // Accepts letters, digits and underscores, not starting with a digit, optionally
            // followed by one dot and a second such name. T_BAS_X and dbo.T_BAS_X pass, while
            // 1ABC, A.B.C or a name with a space throw.
            if (name == null || !Regex.IsMatch(name, @"^[A-Za-z_][A-Za-z0-9_]*(\.[A-Za-z_][A-Za-z0-9_]*)?$"))
            {
                throw new ArgumentException("Invalid table or field name: " + name);
            }
            return name;
        }

        private static string EscapeSqlString(object value)
        {
            // Convert.ToString turns a null object into an empty string, and the null branch
            // covers a ToString that returns null. Single quotes are doubled, so it's becomes
            // it''s for use inside a quoted SQL literal.
            string text = Convert.ToString(value);
            return text == null ? string.Empty : text.Replace("'", "''");
        }
    }
}
