/*
 * Saves notice-type messages as shared content rows plus one row per recipient, and deletes old
 * recipient rows. Add hands the items to MessageItemUtils.GroupByData and passes the resulting
 * groups to BuildMessageSqlList. For each group, that method emits an insert into
 * T_BAS_MESSAGENOTICECONTENT, and BuildMessageItemSqlList adds inserts into T_BAS_MESSAGENOTICEMSG
 * that point back to the content id. Everything runs in one ExecuteBatch, with each group's
 * content row placed ahead of its item rows. Clear deletes from the recipient table only.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.App.Data;

namespace Kingdee.BOS.App.MessageCenter.Data
{
    /// <summary>
    /// 消息中心信息保存,不限于提醒，待办，公告消息的统一保存
    /// </summary>
    public class NoticeMsgWriter : AbstractWriter
    {
        public NoticeMsgWriter(Context ctx) : base(ctx)
        {

        }


        /// <summary>
        /// Returns the same list it received. Ids are assigned to the grouped items while the
        /// statements are built, before the batch executes.
        /// </summary>
        public List<NoticeMessageItem> Add(List<NoticeMessageItem> noticMessageItems)
        {

            if (ListUtils.IsEmpty(noticMessageItems))
            {
                // Null or empty input comes back unchanged with no database work.
                return noticMessageItems;
            }

            NoticeMessageInfoCollection noticeMessageInfoCollection = MessageItemUtils.GroupByData(noticMessageItems);

            // The statement order follows the groups. For example, two groups with 3 and 2 items
            // give content A, A's 3 items, content B and B's 2 items: seven statements in all.
            List<SqlObject> msgSqlList = BuildMessageSqlList(noticeMessageInfoCollection);
            DBUtils.ExecuteBatch(this.Context, msgSqlList);
            return noticMessageItems;
        }

        /// <summary>
        /// 清理过期消息
        /// </summary>
        public void Clear(DateTime startTime, DateTime endTime)
        {
            // Equal or reversed bounds do nothing.
            if (startTime >= endTime)
            {
                return;
            }
            SqlObject sqlObject = BuildClearSqlObject(startTime, endTime);
            DBUtils.Execute(this.Context, sqlObject.Sql, sqlObject.Param);
        }

        /// <summary>
        /// One sequence call reserves an id per group. Each content id stays local here and is not
        /// written onto the group; it is only passed down as the items' FMSGCONTENTID.
        /// </summary>
        protected List<SqlObject> BuildMessageSqlList(NoticeMessageInfoCollection noticeMessageInfoCollection)
        {
            List<SqlObject> sqlObjects = new List<SqlObject>();



            // 插入对应的数据表T_BAS_MESSAGENOTICECONTENT
            string sql = "INSERT INTO T_BAS_MESSAGENOTICECONTENT(FID,FKEYVALUE,FCREATETIME) VALUES (@FID,@FKEYVALUE,NOW())";

            IDBService dbService = ServiceFactory.GetDBService(this.Context);
            //生成ID

            long[] ids = (dbService.GetSequenceInt64(this.Context, "T_BAS_MESSAGENOTICECONTENT", noticeMessageInfoCollection.Count)).ToArray();
            int index = 0;
            foreach (NoticeMessageInfo message in noticeMessageInfoCollection)
            {

                {
                    //获取ID
                    long id = ids[index];
                    List<SqlParam> prms = new List<SqlParam>();
                    prms.Add(new SqlParam("@FID", Kingdee.BOS.KDDbType.Int64, id));
                    // A group without MessageData still gets a content row, with "{}" as its key
                    // value.
                    string value = message.MessageData != null ? message.MessageData.ToJstring() : "{}";
                    prms.Add(new SqlParam("@FKEYVALUE", Kingdee.BOS.KDDbType.String, value));

                    SqlObject sqlObject = new SqlObject(sql, prms);
                    sqlObjects.Add(sqlObject);

                    // Item statements come right after their content row, so each FMSGCONTENTID
                    // refers to a row inserted earlier in the same batch.
                    List<SqlObject> msgItemSqlList = BuildMessageItemSqlList(message.NoticeMessageItems, id);
                    if (!ListUtils.IsEmpty(msgItemSqlList))
                    {
                        sqlObjects.AddRange(msgItemSqlList);
                    }

                    index++;
                }

            }

            return sqlObjects;
        }

        /// <summary>
        /// Makes a separate sequence call per group for item ids and matches them to items by
        /// position, as the content loop does.
        /// </summary>
        protected List<SqlObject> BuildMessageItemSqlList(List<NoticeMessageItem> noticeMessageItems, long contentId)
        {

            List<SqlObject> sqlObjects = new List<SqlObject>();

            string sql = @"INSERT INTO T_BAS_MESSAGENOTICEMSG(FID,FMSGCONTENTID,FRECEIVERID,FSENDERID,FCREATETIME,FVIEWSTATUS,FPROCESSINGSTATUS,FMSGID) 
VALUES (@FID,@FMSGCONTENTID,@FRECEIVERID,@FSENDERID,NOW(),@FVIEWSTATUS,@FPROCESSINGSTATUS,@FMSGID)";


            IDBService dbService = ServiceFactory.GetDBService(this.Context);
            //生成ID
            long[] ids = (dbService.GetSequenceInt64(this.Context, "T_BAS_MESSAGENOTICEMSG", noticeMessageItems.Count)).ToArray();
            int index = 0;
            foreach (NoticeMessageItem noticeMessageItem in noticeMessageItems)
            {
                //获取ID
                noticeMessageItem.Id = ids[index];
                List<SqlParam> prms = new List<SqlParam>();
                prms.Add(new SqlParam("@FID", Kingdee.BOS.KDDbType.Int64, noticeMessageItem.Id));
                prms.Add(new SqlParam("@FMSGCONTENTID", Kingdee.BOS.KDDbType.Int64, contentId));
                // Receiver and sender ids are cast to int to match the Int32 parameter type.
                prms.Add(new SqlParam("@FRECEIVERID", Kingdee.BOS.KDDbType.Int32, (int)noticeMessageItem.ReceiverId));
                prms.Add(new SqlParam("@FSENDERID", Kingdee.BOS.KDDbType.Int32, (int)noticeMessageItem.SenderId));
                prms.Add(new SqlParam("@FMSGID", Kingdee.BOS.KDDbType.Int64, noticeMessageItem.MsgId));
                // Every new recipient row starts with both view status and processing status set
                // to "0".
                prms.Add(new SqlParam("@FVIEWSTATUS", Kingdee.BOS.KDDbType.String, "0"));
                prms.Add(new SqlParam("@FPROCESSINGSTATUS", Kingdee.BOS.KDDbType.String, "0"));
                SqlObject sqlObject = new SqlObject(sql, prms);
                sqlObjects.Add(sqlObject);
                index++;
            }

            return sqlObjects;
        }

        protected SqlObject BuildClearSqlObject(DateTime startTime, DateTime endTime)
        {
            List<SqlParam> prms = new List<SqlParam>();
            // Both bounds are strict, so a row created exactly at startTime or endTime is kept.
            string sql = "DELETE FROM T_BAS_MESSAGENOTICEMSG WHERE FCREATETIME < @ENDTIME AND FCREATETIME > @STARTTIME";
            prms.Add(new SqlParam("@ENDTIME", Kingdee.BOS.KDDbType.DateTime, endTime));
            prms.Add(new SqlParam("@STARTTIME", Kingdee.BOS.KDDbType.DateTime, startTime));
            return new SqlObject(sql, prms);
        }




    }
}
