/*
 * Persists message-center send logs and their payload rows to the database, and deletes old ones.
 * Both Add overloads pass their logs through BuildMessageLogSqlObjects. That method reserves a
 * block of sequence ids, writes them back onto the log objects and builds one parameterized INSERT
 * per log; all of them then run in a single batch. AddMessageLogData stores one text payload row
 * on its own and returns the id it assigned. Clear removes rows from both tables by creation time,
 * using the two protected builders, which subclasses can also call.
 */
using System;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter.Data
{
    /// <summary>
    /// 消息日志保存对象
    /// </summary>
    public class MessageLogWriter : AbstractWriter
    {

        /// <summary>
        /// The context goes to AbstractWriter and is read back as this.Context for every sequence
        /// and DBUtils call in this class.
        /// </summary>
        public MessageLogWriter(Context ctx) : base(ctx)
        {

        }


        /// <summary>
        /// 新增消息日志
        /// </summary>
        public void Add(MessageLogInfo messageLogInfo)
        {
            //非空验证
            if (messageLogInfo == null)
            {
                // A null log is ignored silently, so nothing is written and no sequence id is
                // consumed.
                return;
            }

            //构建SQL对象
            List<SqlObject> sqlObjects = BuildMessageLogSqlObjects(new List<MessageLogInfo> { messageLogInfo });

            //执行保存
            DBUtils.ExecuteBatch(this.Context, sqlObjects);


        }

        /// <summary>
        /// All logs go to the database in one ExecuteBatch call, and each object's Id is
        /// overwritten with its newly reserved id before the insert runs.
        /// </summary>
        public void Add(List<MessageLogInfo> messageLogInfos)
        {
            //非空验证
            if (ListUtils.IsEmpty(messageLogInfos))
            {
                // Null or empty input returns before the sequence is asked for any ids.
                return;
            }

            List<SqlObject> sqlObjects = BuildMessageLogSqlObjects(messageLogInfos);
            //执行保存
            DBUtils.ExecuteBatch(this.Context, sqlObjects);
        }

        /// <summary>
        /// Inserts one payload row into T_BAS_MESSAGELOGDATA and returns its id, which is drawn
        /// from the sequence named T_BAS_MESSAGELOG, the same one BuildMessageLogSqlObjects uses.
        /// </summary>
        public long AddMessageLogData(string msgLogData)
        {
            // Null or empty input is stored as "{}" rather than as an empty string.
            string logData = string.IsNullOrEmpty(msgLogData) ? "{}" : msgLogData;
            string sql = "INSERT INTO T_BAS_MESSAGELOGDATA(FID,FCREATETIME,FDATA) VALUES (@FID,NOW(),@FDATA)";
            IDBService dbService = ServiceFactory.GetDBService(this.Context);
            // A block of exactly one id is requested, and First takes it.
            long id = (dbService.GetSequenceInt64(this.Context, "T_BAS_MESSAGELOG", 1)).First();
            List<SqlParam> prms = new List<SqlParam>();
            prms.Add(new SqlParam("@FID", Kingdee.BOS.KDDbType.Int64, id));
            prms.Add(new SqlParam("@FDATA", Kingdee.BOS.KDDbType.String, logData));
            DBUtils.Execute(this.Context, sql, prms);
            return id;
        }

        /// <summary>
        /// Makes one sequence call sized to the list, then pairs ids with logs by position. For
        /// three logs the sequence returns three values, so log 0 gets ids[0] and log 2 gets
        /// ids[2]. Statements are only built here; nothing runs until the caller executes them.
        /// </summary>
        protected List<SqlObject> BuildMessageLogSqlObjects(List<MessageLogInfo> messageLogInfos)
        {
            List<SqlObject> sqlObjects = new List<SqlObject>();


            if (ListUtils.IsEmpty(messageLogInfos))
            {
                return sqlObjects;
            }

            // Every statement shares this SQL text and differs only in its parameters; FCREATETIME
            // comes from NOW() on the database, which is the column Clear later filters on.
            string sql = @"INSERT INTO T_BAS_MESSAGELOG(
FID,FMSGID,FRECEIVERID,FMSGTYPE,FMSGLEVEL,FMSGCHANNNEL,FMSGTEMPLATEID,FMSGSETTINGID,FDATAID,FCONTENT,FOBJECTTYPEID,FSENDERID,FCREATETIME,FSENDSTATUS
) VALUES (
@FID,@FMSGID,@FRECEIVERID,@FMSGTYPE,@FMSGLEVEL,@FMSGCHANNNEL,@FMSGTEMPLATEID,@FMSGSETTINGID,@FDATAID,@FCONTENT,@FOBJECTTYPEID,@FSENDERID,NOW(),@FSENDSTATUS
)";

            IDBService dbService = ServiceFactory.GetDBService(this.Context);
            //生成ID
            long[] ids = (dbService.GetSequenceInt64(this.Context, "T_BAS_MESSAGELOG", messageLogInfos.Count)).ToArray();
            int index = 0;
            foreach (MessageLogInfo messageLog in messageLogInfos)
            {
                // The id is written back onto the caller's object, so after Add returns the caller
                // holds the stored key.
                messageLog.Id = ids[index];

                List<SqlParam> sqlParams = new List<SqlParam>();
                sqlParams.Add(new SqlParam("@FID", Kingdee.BOS.KDDbType.Int64, messageLog.Id));
                sqlParams.Add(new SqlParam("@FMSGID", Kingdee.BOS.KDDbType.Int64, messageLog.MsgId));
                sqlParams.Add(new SqlParam("@FRECEIVERID", Kingdee.BOS.KDDbType.Int32, messageLog.ReceiverId));
                // Type, level and channel are stored by their ToString form, while SendStatus
                // below is stored as its number.
                sqlParams.Add(new SqlParam("@FMSGTYPE", Kingdee.BOS.KDDbType.String, messageLog.MsgType.ToString()));
                sqlParams.Add(new SqlParam("@FMSGLEVEL", Kingdee.BOS.KDDbType.String, messageLog.MsgLevel.ToString()));
                sqlParams.Add(new SqlParam("@FMSGCHANNNEL", Kingdee.BOS.KDDbType.String, messageLog.Channel.ToString()));
                sqlParams.Add(new SqlParam("@FMSGTEMPLATEID", Kingdee.BOS.KDDbType.String, messageLog.MessageTemplateId));
                sqlParams.Add(new SqlParam("@FMSGSETTINGID", Kingdee.BOS.KDDbType.String, messageLog.MsgSettingId));
                sqlParams.Add(new SqlParam("@FDATAID", Kingdee.BOS.KDDbType.Int64, messageLog.MsgDataId));
                sqlParams.Add(new SqlParam("@FCONTENT", Kingdee.BOS.KDDbType.String, messageLog.Content));
                sqlParams.Add(new SqlParam("@FOBJECTTYPEID", Kingdee.BOS.KDDbType.String, messageLog.ObjecttypeId));
                sqlParams.Add(new SqlParam("@FSENDERID", Kingdee.BOS.KDDbType.Int32, messageLog.SenderId));
                // Casting to int first makes the column hold the enum's numeric value as text,
                // e.g. "1", not the member name.
                sqlParams.Add(new SqlParam("@FSENDSTATUS", Kingdee.BOS.KDDbType.String, ((int)messageLog.SendStatus).ToString()));

                SqlObject sqlObject = new SqlObject(sql, sqlParams);
                sqlObjects.Add(sqlObject);
                index++;
            }

            return sqlObjects;
        }

        /// <summary>
        ///  清理过期日志
        /// </summary>
        public void Clear(DateTime startTime, DateTime endTime)
        {
            // An empty or reversed range, where startTime is equal to or after endTime, deletes
            // nothing.
            if (startTime >= endTime)
            {
                return;
            }
            // Neither builder is passed isStartTime, so both deletes remove every row created
            // before endTime; startTime only takes part in the guard above.
            SqlObject sqlObject = BuildClearSqlObject(startTime, endTime);
            DBUtils.Execute(this.Context, sqlObject.Sql, sqlObject.Param);
            SqlObject dataSqlObject = BuildClearDataSqlObject(startTime, endTime);
            DBUtils.Execute(this.Context, dataSqlObject.Sql, dataSqlObject.Param);
        }

        /// <summary>
        /// When isStartTime is true the window is open at both ends, so rows stamped exactly at
        /// startTime or endTime survive.
        /// </summary>
        protected SqlObject BuildClearDataSqlObject(DateTime startTime, DateTime endTime, bool isStartTime = false)
        {
            List<SqlParam> prms = new List<SqlParam>();
            string sql = "DELETE FROM T_BAS_MESSAGELOGDATA WHERE FCREATETIME < @ENDTIME";
            prms.Add(new SqlParam("@ENDTIME", Kingdee.BOS.KDDbType.DateTime, endTime));
            if (isStartTime)
            {
                sql = sql + " AND FCREATETIME > @STARTTIME";
                prms.Add(new SqlParam("@STARTTIME", Kingdee.BOS.KDDbType.DateTime, startTime));
            }
            return new SqlObject(sql, prms);
        }

        /// <summary>
        /// Same shape as BuildClearDataSqlObject but aimed at T_BAS_MESSAGELOG, with the same
        /// strict bounds.
        /// </summary>
        protected SqlObject BuildClearSqlObject(DateTime startTime, DateTime endTime, bool isStartTime = false)
        {
            List<SqlParam> prms = new List<SqlParam>();
            string sql = "DELETE FROM T_BAS_MESSAGELOG WHERE FCREATETIME < @ENDTIME";
            prms.Add(new SqlParam("@ENDTIME", Kingdee.BOS.KDDbType.DateTime, endTime));
            if (isStartTime)
            {
                sql = sql + " AND FCREATETIME > @STARTTIME";
                prms.Add(new SqlParam("@STARTTIME", Kingdee.BOS.KDDbType.DateTime, startTime));
            }
            return new SqlObject(sql, prms);
        }



    }
}
