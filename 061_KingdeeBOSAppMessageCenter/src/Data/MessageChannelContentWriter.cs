/*
 * Inserts channel contents into T_BAS_MESSAGECHCONTENT and their per-language title and content
 * rows into T_BAS_MESSAGECHCONTENT_L. AddMessageChannelContents reserves ids and assigns each one
 * back onto its input object. It then collects the statements built by the two Build methods and
 * sends them to the database in one batch.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App.MessageCenter.Message;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter.Data
{
    /// <summary>
    /// 消息通道内容数据写入
    /// </summary>
    public class MessageChannelContentWriter : AbstractWriter
    {
        /// <summary>
        /// 构造 
        /// </summary>
        /// <param name="ctx"></param>
        public MessageChannelContentWriter(Context ctx) : base(ctx)
        {
        }

        /// <summary>
        /// 新增消息通道内容
        /// </summary>
        public List<MessageChannelContentInfo> AddMessageChannelContents(List<MessageChannelContentInfo> channelContentInfos)
        {
            // An empty list is returned as is, with no ids reserved and nothing written.
            if (ListUtils.IsEmpty(channelContentInfos))
                return channelContentInfos;

            List<SqlObject> sqlObjectList = new List<SqlObject>();
            var dbService = ServiceFactory.GetDBService(this.Context);
            // Ids for the whole list are reserved in one call; for three items, three ids are
            // fetched and handed out in list order.
            var seqs = dbService.GetSequenceInt64(this.Context, "T_BAS_MESSAGECHCONTENT", channelContentInfos.Count).ToArray();
            int segIndex = 0;
            foreach (MessageChannelContentInfo msgChnInfo in channelContentInfos)
            {
                long seq = seqs[segIndex];
                segIndex++;
                // The id is written back onto the caller's object, which is why the same list is
                // returned: callers read the new ids from it.
                msgChnInfo.Id = seq;

                // Each item's language rows are queued before its main row, and all of them run
                // together in the single batch below.
                var multiLangSqlObject = this.BuildContent_LSqlList(msgChnInfo, seq);
                if (!ListUtils.IsEmpty(multiLangSqlObject))
                {
                    sqlObjectList.AddRange(multiLangSqlObject);
                }

                //消息通道内容
                var sqlObject = this.BuildContentSqlObject(msgChnInfo, seq);
                sqlObjectList.Add(sqlObject);

            }
            DBUtils.ExecuteBatch(this.Context, sqlObjectList);
            return channelContentInfos;
        }

        /// <summary>
        /// 构造消息通道内容SqlObject
        /// </summary>
        /// <param name="channelContentInfo"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        protected SqlObject BuildContentSqlObject(MessageChannelContentInfo channelContentInfo, long id)
        {
            var extData = channelContentInfo.Data?.ToJstring();

            // The creation time comes from the database clock through NOW() rather than from a
            // parameter.
            var sql = @"INSERT INTO T_BAS_MESSAGECHCONTENT
 (FID,FCONTENTID,FCHANNEL,FKEYVALUE,FCREATETIME) 
VALUES
 (@FID,@FCONTENTID,@FCHANNEL,@FKEYVALUE,NOW()) 
";
            List<SqlParam> sqlParams = new List<SqlParam>();
            sqlParams.Add(new SqlParam("@FID", KDDbType.Int64, id));
            sqlParams.Add(new SqlParam("@FCONTENTID", KDDbType.Int64, channelContentInfo.DataId));
            sqlParams.Add(new SqlParam("@FCHANNEL", KDDbType.Int32, channelContentInfo.MessageChannel));
            // The key-value column holds "{}" unless the item is a send-type content carrying a
            // data table; in that case the serialized table is stored.
            string keyStr = "{}";
            if (channelContentInfo is SendMessageChannelContentInfo sendMessageChannelContentInfo && sendMessageChannelContentInfo.DataTableKeyValueCollection != null)
            {
                keyStr = sendMessageChannelContentInfo.DataTableKeyValueCollection.Serialize();
            }
            sqlParams.Add(new SqlParam("@FKEYVALUE", KDDbType.String, keyStr));

            var sqlObject = new SqlObject(sql, sqlParams);
            return sqlObject;
        }

        /// <summary>
        /// 构造消息通道内容的多语SqlObject
        /// </summary>
        /// <param name="channelContentInfo"></param>
        /// <param name="msgId"></param>
        /// <returns></returns>
        protected List<SqlObject> BuildContent_LSqlList(MessageChannelContentInfo channelContentInfo, long msgId)
        {
            List<SqlObject> sqlObjectList = new List<SqlObject>();
            string sql_L = @"INSERT INTO T_BAS_MESSAGECHCONTENT_L(FPKID,FID,FTITLE,FCONTENT,FLOCALEID) VALUES (@FPKID,@FID,@FTITLE,@FCONTENT,@FLOCALEID)";
            var dbService = ServiceFactory.GetDBService(this.Context);

            LocaleValue titleLocal = channelContentInfo.Title;
            LocaleValue contentLocal = channelContentInfo.Content;


            //优化取数逻辑把lcid放到这里
            //找一找标题和内容有多少种语言
            var titleLcids = MessageUtils.GetLcids(titleLocal);
            var contentLcids = MessageUtils.GetLcids(contentLocal);
            // The language list is the union of title and content languages, title order first and
            // then content-only ones. Title {2052} and content {2052, 1033} give [2052, 1033].
            foreach (var item in contentLcids)
            {
                if (!titleLcids.Contains(item))
                {
                    titleLcids.Add(item);
                }
            }
            if (titleLcids.Count == 0)
            {
                //没有则返回空的集合
                return sqlObjectList;
            }

            // One id is reserved per language, so the count must match the loop below. A missing
            // title or content value is written as an empty string.
            var seqs = dbService.GetSequenceInt64(this.Context, "T_BAS_MESSAGECHCONTENT_L", titleLcids.Count).ToArray();
            int segIndex = 0;

            foreach (int lcid in titleLcids)
            {
                var sqlParams_L = new List<SqlParam>();
                var seq_L = seqs[segIndex];
                sqlParams_L.Add(new SqlParam("@FPKID", KDDbType.Int64, seq_L));
                sqlParams_L.Add(new SqlParam("@FID", KDDbType.Int64, msgId));
                sqlParams_L.Add(new SqlParam("@FTITLE", KDDbType.String, titleLocal == null ? string.Empty : titleLocal[lcid]));
                sqlParams_L.Add(new SqlParam("@FCONTENT", KDDbType.String, contentLocal == null ? string.Empty : contentLocal[lcid]));
                sqlParams_L.Add(new SqlParam("@FLOCALEID", KDDbType.Int32, lcid));
                var sqlObject_L = new SqlObject(sql_L, sqlParams_L);

                sqlObjectList.Add(sqlObject_L);
                segIndex++;
            }
            return sqlObjectList;
        }
    }
}
