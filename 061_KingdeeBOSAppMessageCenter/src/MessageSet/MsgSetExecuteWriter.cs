/*
 * Keeps message-set execution records in four tables: a result row per message set
 * (T_BAS_MSGSETEXERESULT), its execution log (_L), one detail row per receiver
 * (T_BAS_MSGSETEXEDETAIL) and each detail's description (_L). RecordMsgSetExeRst finds the result
 * row by message-set id and passes to InsertExeResult or UpdateExeResult, which queue
 * parameterized statements and run them as one batch. The DeleteExecution overloads walk the chain
 * backwards: they read result ids and detail ids first, then queue deletes for all four tables.
 * Every call uses the constructor's Context, whose user locale also keys the log and description
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
    /// <summary>
    /// 消息执行记录创建、删除的实现
    /// <remarks>消息中心/消息执行记录的分表优化</remarks>
    /// </summary>
    public class MsgSetExecuteWriter
    {
        /// <summary>
        /// 上下文
        /// </summary>
        protected Context Context { get; set; }

        /// <summary>
        /// The context is kept for the object's lifetime and is passed to every reader, sequence
        /// and batch call below, so all work runs against that context's database and locale.
        /// </summary>
        public MsgSetExecuteWriter(Context ctx)
        {
            this.Context = ctx;
        }

        /// <summary>
        /// 批量删除执行记录
        /// </summary>
        /// <param name="msgSetIdList">消息集的Id列表</param>
        public void DeleteExecution(List<string> msgSetIdList)
        {
            // A null or empty list returns before any query, so nothing is read or deleted.
            if (msgSetIdList == null || msgSetIdList.Count == 0)
            {
                return;
            }
            var sqlObjectList = new List<string>();
            List<string> executionIdList = new List<string>();

            // Builds the IN list by quoting each id and doubling inner quotes, e.g. ["A","B'C"]
            // becomes 'A','B''C'.
            string msgSetIdIn = string.Join(",", msgSetIdList.Select(p => "'" + EscapeSql(p) + "'").ToArray());
            // Result ids are read before anything is deleted because the _L and detail tables are
            // keyed by result FID, not by message-set id.
            string executionIdStrSQL =
                string.Format("SELECT FID FROM T_BAS_MSGSETEXERESULT WHERE FMSGSETID IN ({0})", msgSetIdIn);
            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, executionIdStrSQL))
            {
                while (reader.Read())
                {
                    string exeId = DBReaderUtils.GetString(reader, "FID");
                    // Null or empty FID values are skipped so they never end up in the IN list.
                    if (!ObjectUtils.IsNullOrEmpty(exeId))
                    {
                        executionIdList.Add(exeId);
                    }
                }
            }
            {
                List<string> detailIdList = new List<string>();
                // With no result rows found, no delete is queued at all, not even the main delete
                // by message-set id.
                if (executionIdList.Count > 0)
                {
                    // The detail ids are collected while the detail rows still exist, because
                    // T_BAS_MSGSETEXEDETAIL_L is keyed by FDETAILID and can only be reached
                    // through them.
                    string exeIdIn = string.Join(",", executionIdList.Select(p => "'" + EscapeSql(p) + "'").ToArray());
                    string detailIdStrSQL =
                        string.Format("SELECT FDETAILID FROM T_BAS_MSGSETEXEDETAIL WHERE FID IN ({0})", exeIdIn);
                    using (IDataReader reader = DBUtils.ExecuteReader(this.Context, detailIdStrSQL))
                    {
                        while (reader.Read())
                        {
                            string detailId = DBReaderUtils.GetString(reader, "FDETAILID");
                            if (!ObjectUtils.IsNullOrEmpty(detailId))
                            {
                                detailIdList.Add(detailId);
                            }
                        }
                    }
                    // The main table is deleted by message-set id, while its log and detail tables
                    // are deleted by the result ids found above.
                    string mainSql = string.Format("DELETE FROM T_BAS_MSGSETEXERESULT WHERE FMSGSETID IN ({0});",
                        msgSetIdIn);
                    sqlObjectList.Add(mainSql);
                    string mainLSql = string.Format("DELETE FROM T_BAS_MSGSETEXERESULT_L WHERE FID IN ({0});", exeIdIn);
                    sqlObjectList.Add(mainLSql);
                    string subSql = string.Format("DELETE FROM T_BAS_MSGSETEXEDETAIL WHERE FID IN ({0});", exeIdIn);
                    sqlObjectList.Add(subSql);
                }
                // The detail-description delete is added last and only when at least one detail id
                // was read; with result rows but no details, the batch holds three statements.
                if (detailIdList.Count > 0)
                {
                    string detailIdIn = string.Join(",", detailIdList.Select(p => "'" + EscapeSql(p) + "'").ToArray());
                    string subLSql = string.Format("DELETE FROM T_BAS_MSGSETEXEDETAIL_L WHERE FDETAILID IN ({0});",
                        detailIdIn);
                    sqlObjectList.Add(subLSql);
                }
                // All queued deletes go out in a single ExecuteBatch call, e.g. two message sets
                // with three details give four statements.
                if (sqlObjectList.Count > 0)
                {
                    DBService dbService = new DBService();
                    dbService.ExecuteBatch(this.Context, sqlObjectList);
                }
            }
        }

        /// <summary>
        /// 删除执行记录
        /// </summary>
        /// <param name="msgSetId">消息集的Id</param>
        public void DeleteExecution(string msgSetId)
        {
            // Blank, empty or null ids return at once without touching the database.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(msgSetId))
            {
                return;
            }
            var sqlObjectList = new List<string>();
            string resultId = string.Empty;
            //1、查询是否存在执行记录主键Id
            string strSQL = string.Format("SELECT FID FROM T_BAS_MSGSETEXERESULT WHERE FMSGSETID='{0}'",
                EscapeSql(msgSetId));
            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, strSQL))
            {
                // The loop keeps the FID of the last row read; if several rows share the
                // message-set id, only that last FID is used for the log and detail lookups below.
                while (reader.Read())
                {
                    resultId = DBReaderUtils.GetString(reader, "FID");
                }
            }
            //2、批量组装sql
            List<string> executionIds = new List<string>();
            {
                string detailId = string.Empty;
                //1、拼装删除执行明细数据SQL
                {
                    // The detail query runs even when no result row was found; the deletes below
                    // are guarded by the result-id check instead.
                    string detailStrSQL = string.Format("SELECT FDETAILID FROM T_BAS_MSGSETEXEDETAIL WHERE FID='{0}'",
                        EscapeSql(resultId));
                    using (IDataReader reader = DBUtils.ExecuteReader(this.Context, detailStrSQL))
                    {
                        while (reader.Read())
                        {
                            detailId = DBReaderUtils.GetString(reader, "FDETAILID");
                            if (!ObjectUtils.IsNullOrEmpty(detailId))
                            {
                                executionIds.Add(detailId);
                            }
                        }
                    }
                    // The three deletes for the main, log and detail tables are queued only when a
                    // result id was found, so a message set with no record produces no delete for
                    // them.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(resultId))
                    {
                        string mainSql = string.Format("DELETE FROM T_BAS_MSGSETEXERESULT WHERE FMSGSETID='{0}';",
                            EscapeSql(msgSetId));
                        string mainLSql = string.Format("DELETE FROM T_BAS_MSGSETEXERESULT_L WHERE FID='{0}';", EscapeSql(resultId));
                        string subSql = string.Format("DELETE FROM T_BAS_MSGSETEXEDETAIL WHERE FID='{0}';", EscapeSql(resultId));
                        sqlObjectList.Add(mainSql);
                        sqlObjectList.Add(mainLSql);
                        sqlObjectList.Add(subSql);
                    }
                    // The description delete is queued only when detail ids were read, and it is
                    // placed after the detail delete in the batch.
                    if (executionIds.Count() > 0)
                    {
                        string detailIdIn = string.Join(",", executionIds.Select(p => "'" + EscapeSql(p) + "'").ToArray());
                        string subLSql = string.Format("DELETE FROM T_BAS_MSGSETEXEDETAIL_L WHERE FDETAILID IN ({0});",
                            detailIdIn);
                        sqlObjectList.Add(subLSql);
                    }
                    //3、执行sql语句
                    if (sqlObjectList.Count > 0)
                    {
                        DBService dbService = new DBService();
                        dbService.ExecuteBatch(this.Context, sqlObjectList);
                    }

                }

            }

        }

        /// <summary>
        /// 记录消息执行记录
        /// </summary>
        /// <param name="msgSetExeRst"></param>
        public void RecordMsgSetExeRst(MsgSetExecuteResult msgSetExeRst)
        {
            // Looks up an existing result row for the message set; only the first row read is used
            // because of the break below.
            string s = string.Format("SELECT FID FROM T_BAS_MSGSETEXERESULT WHERE FMSGSETID='{0}'",
                EscapeSql(msgSetExeRst.MsgSetId));
            string executionId = string.Empty;
            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, s))
            {
                while (reader.Read())
                {
                    executionId = DBReaderUtils.GetString(reader, "FID");
                    break;
                }
            }
            //1、不存在记录
            if (ObjectUtils.IsNullOrEmpty(executionId))
            {
                //插入新的消息执行记录
                IDBService dbService = ServiceFactory.GetDBService(this.Context);
                // One sequence value is drawn and used as the new result row's FID, which the log
                // and detail rows then point to.
                string fid = dbService.GetSequenceString(1).First();
                this.InsertExeResult(msgSetExeRst, fid);
            }
            else
            {
                this.UpdateExeResult(msgSetExeRst, executionId);
            }
        }

        /// <summary>
        /// 插入执行记录
        /// </summary>
        /// <param name="msgSetExeRst"></param>
        /// <param name="fid"></param>
        private void InsertExeResult(MsgSetExecuteResult msgSetExeRst, string fid)
        {
            // Collects every insert so the main row, its log row and all detail rows are written
            // in one batch call.
            List<SqlObject> sqlObjectList = new List<SqlObject>();
            //1、插入消息记录主表
            string mainSql =
                @"INSERT INTO T_BAS_MSGSETEXERESULT (FID,FMSGSETID,FOBJECTTYPEID,FEXECUTETIME,FEXECUTESTATUS,FEXECUTOR,FMSGLEVEL) VALUES (@FID,@FMSGSETID,@FOBJECTTYPEID,@FEXECUTETIME,@FEXECUTESTATUS,@FEXECUTOR,@FMSGLEVEL)";
            var mainSqlParamList = new List<SqlParam>()
            {
                new SqlParam("@FID", KDDbType.String, fid),
                new SqlParam("@FMSGSETID", KDDbType.String, msgSetExeRst.MsgSetId),
                new SqlParam("@FOBJECTTYPEID", KDDbType.String, msgSetExeRst.ObjectTypeId),
                new SqlParam("@FEXECUTETIME", KDDbType.DateTime, msgSetExeRst.ExecuteTime),
                new SqlParam("@FEXECUTESTATUS", KDDbType.String, msgSetExeRst.ExecuteStatus),
                new SqlParam("@FEXECUTOR", KDDbType.Int64, msgSetExeRst.Executor),
                new SqlParam("@FMSGLEVEL", KDDbType.Int64, msgSetExeRst.MsgLevel)
            };
            IDBService dbService = ServiceFactory.GetDBService(this.Context);
            // The log row gets its own sequence id as FPKID and links to the result row through
            // FID.
            string executionInfoFid = dbService.GetSequenceString(1).First();
            //2、插入消息集的执行日志
            string executionInfoSQL = @"INSERT INTO T_BAS_MSGSETEXERESULT_L (FPKID,FID,FLOCALEID,FEXECUTEINFO) VALUES (@FPKID,@FID,@FLOCALEID,@FEXECUTEINFO)";
            var executionInfoSqlParams = new List<SqlParam>()
            {
                new SqlParam("@FPKID",KDDbType.String,executionInfoFid),
                new SqlParam("@FID",KDDbType.String,fid),
                new SqlParam("@FLOCALEID",KDDbType.Int64,this.Context.UserLocale.LCID),
                new SqlParam("@FEXECUTEINFO",KDDbType.String, ObjectUtils.GetString(msgSetExeRst.ExecuteInfo))
            };
            //3、插入消息执行明细信息
            foreach (var rstDetail in msgSetExeRst.ExecuteResultDetail)
            {
                string subFid = dbService.GetSequenceString(1).First();
                string subSql =
                    @"INSERT INTO T_BAS_MSGSETEXEDETAIL (FDETAILID,FID,FRECEIVERID,FRECEIVETIME,FSENDERID,FMESSAGECHANNEL,FSENDSTATUS) VALUES (@FDETAILID,@FID,@FRECEIVERID,@FRECEIVETIME,@FSENDERID,@FMESSAGECHANNEL,@FSENDSTATUS)";
                var subSqlParamList = new List<SqlParam>()
                {
                    new SqlParam("@FDETAILID", KDDbType.String, subFid),
                    new SqlParam("@FID", KDDbType.String, fid),
                    new SqlParam("@FRECEIVERID", KDDbType.Int64, rstDetail.ReceiverId),
                    new SqlParam("@FRECEIVETIME", KDDbType.DateTime, rstDetail.ReceiveTime),
                    new SqlParam("@FSENDERID", KDDbType.Int64, rstDetail.SenderId),
                    new SqlParam("@FMESSAGECHANNEL", KDDbType.String, rstDetail.MessageChannel),
                    new SqlParam("@FSENDSTATUS", KDDbType.String, rstDetail.SendStatus)
                };
                // The description row references the detail through subFid, so both must come from
                // the same loop pass.
                string subLFid = dbService.GetSequenceString(1).First();
                string subLSql =
                    @"INSERT INTO T_BAS_MSGSETEXEDETAIL_L (FPKID,FDETAILID,FDESCRIPTION,FLOCALEID) VALUES (@FPKID,@FDETAILID,@FDESCRIPTION,@FLOCALEID) ";
                var subLSqlParamList = new List<SqlParam>()
                {
                    new SqlParam("@FPKID", KDDbType.String, subLFid),
                    new SqlParam("@FDETAILID", KDDbType.String, subFid),
                    new SqlParam("@FDESCRIPTION", KDDbType.String, rstDetail.Description),
                    new SqlParam("@FLOCALEID", KDDbType.Int64, this.Context.UserLocale.LCID)
                };
                sqlObjectList.Add(new SqlObject(subSql, subSqlParamList));
                sqlObjectList.Add(new SqlObject(subLSql, subLSqlParamList));
            }
            //4、写SQL集合
            sqlObjectList.Add(new SqlObject(mainSql, mainSqlParamList));
            sqlObjectList.Add(new SqlObject(executionInfoSQL, executionInfoSqlParams));
            DBUtils.ExecuteBatch(this.Context, sqlObjectList);
        }

        /// <summary>
        /// 更新执行记录
        /// </summary>
        /// <param name="msgSetExeRst"></param>
        /// <param name="executionId"></param>
        private void UpdateExeResult(MsgSetExecuteResult msgSetExeRst, string executionId)
        {
            // Holds the update statements, plus any inserts for new receivers, for one batch at
            // the end.
            List<SqlObject> sqlObjectList = new List<SqlObject>();
            //1、更新消息执行记录的主信息
            string mainSql =
                @"UPDATE T_BAS_MSGSETEXERESULT SET FMSGSETID=@FMSGSETID,FOBJECTTYPEID=@FOBJECTTYPEID,FEXECUTETIME=@FEXECUTETIME,FEXECUTESTATUS=@FEXECUTESTATUS,FEXECUTOR=@FEXECUTOR,FMSGLEVEL=@FMSGLEVEL WHERE FID=@FID";
            var mainSqlParamList = new List<SqlParam>()
            {
                new SqlParam("@FMSGSETID", KDDbType.String, msgSetExeRst.MsgSetId),
                new SqlParam("@FOBJECTTYPEID", KDDbType.String, msgSetExeRst.ObjectTypeId),
                new SqlParam("@FEXECUTETIME", KDDbType.DateTime, msgSetExeRst.ExecuteTime),
                new SqlParam("@FEXECUTESTATUS", KDDbType.String, msgSetExeRst.ExecuteStatus),
                new SqlParam("@FEXECUTOR", KDDbType.Int64, msgSetExeRst.Executor),
                new SqlParam("@FMSGLEVEL", KDDbType.String, msgSetExeRst.MsgLevel),
                new SqlParam("@FID", KDDbType.String, executionId)
            };
            sqlObjectList.Add(new SqlObject(mainSql, mainSqlParamList));
            //2、更新消息执行的主的执行日志
            string executionInfoSQL =
                @"UPDATE T_BAS_MSGSETEXERESULT_L  SET FEXECUTEINFO=@FEXECUTEINFO WHERE FID=@FID AND FLOCALEID=@FLOCALEID";
            var executionInfoSqlParams = new List<SqlParam>()
            {
                new SqlParam("@FEXECUTEINFO", KDDbType.String, ObjectUtils.GetString(msgSetExeRst.ExecuteInfo)),
                new SqlParam("@FID", KDDbType.String, executionId),
                new SqlParam("@FLOCALEID", KDDbType.Int64, this.Context.UserLocale.LCID)
            };
            sqlObjectList.Add(new SqlObject(executionInfoSQL, executionInfoSqlParams));
            //3、更新消息执行记录的子信息
            foreach (var rstDetail in msgSetExeRst.ExecuteResultDetail)
            {
                // Existing details are matched by result FID and receiver id, so each receiver has
                // at most one detail row per result that this method updates.
                string detailIdStrSQL = string.Format(
                    "SELECT FDETAILID FROM T_BAS_MSGSETEXEDETAIL WHERE FID='{0}' AND FRECEIVERID={1}", EscapeSql(executionId),
                    rstDetail.ReceiverId);
                string detailId = string.Empty;
                // This lookup runs at once while writes are only queued, so two details with the
                // same receiver id in one call both find no row and both become inserts.
                using (IDataReader reader = DBUtils.ExecuteReader(this.Context, detailIdStrSQL))
                {
                    while (reader.Read())
                    {
                        detailId = DBReaderUtils.GetString(reader, "FDETAILID");
                        break;
                    }
                }
                //若不存在则插入，否则更新
                if (ObjectUtils.IsNullOrEmpty(detailId))
                {
                    IDBService dbService = ServiceFactory.GetDBService(this.Context);
                    string subFId = dbService.GetSequenceString(1).First();
                    string insertSubSql =
                        @"INSERT INTO T_BAS_MSGSETEXEDETAIL (FDETAILID,FID,FRECEIVERID,FRECEIVETIME,FSENDERID,FMESSAGECHANNEL,FSENDSTATUS) VALUES (@FDETAILID,@FID,@FRECEIVERID,@FRECEIVETIME,@FSENDERID,@FMESSAGECHANNEL,@FSENDSTATUS)";
                    var insertSubSqlParamList = new List<SqlParam>()
                    {
                        new SqlParam("@FDETAILID", KDDbType.String, subFId),
                        new SqlParam("@FID", KDDbType.String, executionId),
                        new SqlParam("@FRECEIVERID", KDDbType.Int64, rstDetail.ReceiverId),
                        new SqlParam("@FRECEIVETIME", KDDbType.DateTime, rstDetail.ReceiveTime),
                        new SqlParam("@FSENDERID", KDDbType.Int64, rstDetail.SenderId),
                        new SqlParam("@FMESSAGECHANNEL", KDDbType.String, rstDetail.MessageChannel),
                        new SqlParam("@FSENDSTATUS", KDDbType.String, rstDetail.SendStatus)
                    };
                    sqlObjectList.Add(new SqlObject(insertSubSql, insertSubSqlParamList));
                    // The description row's FDETAILID is the new subFId, which links it to the
                    // detail insert queued just before.
                    string subLFId = dbService.GetSequenceString(1).First();
                    string insertSubLSql =
                        @"INSERT INTO T_BAS_MSGSETEXEDETAIL_L (FPKID,FDETAILID,FDESCRIPTION,FLOCALEID) VALUES (@FPKID,@FDETAILID,@FDESCRIPTION,@FLOCALEID) ";
                    var insertSubLSqlParamList = new List<SqlParam>()
                    {
                        new SqlParam("@FPKID", KDDbType.String, subLFId),
                        new SqlParam("@FDETAILID", KDDbType.String, subFId),
                        new SqlParam("@FDESCRIPTION", KDDbType.String, rstDetail.Description),
                        new SqlParam("@FLOCALEID", KDDbType.Int64, this.Context.UserLocale.LCID)
                    };
                    sqlObjectList.Add(new SqlObject(insertSubLSql, insertSubLSqlParamList));
                }
                else
                {
                    // The update is keyed by result FID and receiver id, not by the detail id that
                    // was read, and it overwrites time, sender, channel and status.
                    string subSql =
                        @"UPDATE T_BAS_MSGSETEXEDETAIL SET FRECEIVETIME=@FRECEIVETIME,FSENDERID=@FSENDERID,FMESSAGECHANNEL=@FMESSAGECHANNEL,FSENDSTATUS=@FSENDSTATUS WHERE FID=@FID AND FRECEIVERID=@FRECEIVERID";
                    var subSqlParamList = new List<SqlParam>()
                    {
                        new SqlParam("@FRECEIVETIME", KDDbType.DateTime, rstDetail.ReceiveTime),
                        new SqlParam("@FSENDERID", KDDbType.Int64, rstDetail.SenderId),
                        new SqlParam("@FMESSAGECHANNEL", KDDbType.String, rstDetail.MessageChannel),
                        new SqlParam("@FSENDSTATUS", KDDbType.String, rstDetail.SendStatus),
                        new SqlParam("@FID", KDDbType.String, executionId),
                        new SqlParam("@FRECEIVERID", KDDbType.String, rstDetail.ReceiverId)
                    };
                    sqlObjectList.Add(new SqlObject(subSql, subSqlParamList));
                    // The description update uses the detail id just read and the current locale,
                    // so descriptions saved under other locales stay unchanged.
                    string subLSql =
                        @"UPDATE T_BAS_MSGSETEXEDETAIL_L SET FDESCRIPTION=@FDESCRIPTION WHERE FDETAILID=@FDETAILID AND FLOCALEID=@FLOCALEID";
                    var subLSqlParamList = new List<SqlParam>()
                    {
                        new SqlParam("@FDESCRIPTION", KDDbType.String, rstDetail.Description),
                        new SqlParam("@FDETAILID", KDDbType.String, detailId),
                        new SqlParam("@FLOCALEID", KDDbType.Int64, this.Context.UserLocale.LCID)
                    };
                    sqlObjectList.Add(new SqlObject(subLSql, subLSqlParamList));
                }
            }
            //4、执行sql的批量操作
            DBUtils.ExecuteBatch(this.Context, sqlObjectList);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. a'b
            // becomes a''b; null is passed back as null.
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
