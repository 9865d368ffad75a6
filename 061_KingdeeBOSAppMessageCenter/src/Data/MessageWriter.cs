/*
 * Moves message records from the recent table into the history table and purges old message data
 * across a creation-time window. BackDataToHistroy counts the recent rows before endTime to decide
 * whether the lower bound applies. It then builds the copy, recent-delete and cross-process-delete
 * statements and runs them in one transaction scope. ClearHistroy applies both bounds to every
 * statement it builds. It deletes content, localized content and view settings first, then
 * history, then result templates that have no extension row. Each Build method returns SQL
 * together with a fresh parameter list, adding the start filter and its parameter at the same
 * time.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;
using System;
using System.Collections.Generic;
using System.Transactions;

namespace Kingdee.BOS.App.MessageCenter.Data
{
    /// <summary>
    /// 消息数据回写器
    /// </summary>
    public class MessageWriter:AbstractWriter
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public MessageWriter(Context ctx):base(ctx)
        {

        }

        /// <summary>
        /// 回写数据到历史库中
        /// </summary>
        public void BackDataToHistroy(DateTime startTime, DateTime endTime)
        {
            // An empty or reversed window, for example start equal to end, returns before any
            // query runs.
            if (startTime>=endTime)
            {
                return;
            }

            // CheckDataValidCount returns true when more than 1,000,000 recent rows precede
            // endTime. In that case isStartTime is false, all three statements drop the lower
            // bound, and every recent row before endTime is handled, not just those after
            // startTime.
            var isStartTime = !CheckDataValidCount(endTime);

            //构造往来表历史回写
            SqlObject insertSql = BuildBackSqlObject(startTime, endTime, isStartTime);
            //构造往来表清理回收站
            SqlObject clearSql = BuildClearSqlObject(startTime, endTime, isStartTime);
            //构造跨业务数据清理
            SqlObject clearCrossSql = BuildClearCrossSqlObject(startTime, endTime, isStartTime);
            // Complete is reached only after all three statements succeed. The insert runs first
            // so rows are already in T_BAS_MESSAGEHIS before they are deleted from
            // T_BAS_MESSAGERECENT.
            using (var ts = new KDTransactionScope(TransactionScopeOption.Required))
            {
                //消息插入
                DBUtils.Execute(this.Context, insertSql.Sql, insertSql.Param);
                DBUtils.Execute(this.Context, clearSql.Sql, clearSql.Param);
                DBUtils.Execute(this.Context, clearCrossSql.Sql, clearCrossSql.Param);
                ts.Complete();
            }
        }

        /// <summary>
        /// 清理历史数据
        /// </summary>
        public void ClearHistroy(DateTime startTime, DateTime endTime)
        {
            if (startTime >= endTime)
            {
                return;
            }
            // Every builder here receives true, so these deletes use both bounds whatever the row
            // count.
            SqlObject clearHisSQL = BuildClearHisSqlObject(startTime, endTime, true);
            List<SqlObject> clearDataSQLArray = BuildClearDataSqlObject(startTime, endTime, true);
            SqlObject clearTemplateSQL = BuildClearTemplateSqlObject(startTime, endTime, true);
            // These three steps are not in one transaction, so a failure partway leaves the
            // earlier deletes in place.
            // Inside the batch, the localized content rows are deleted before the content rows,
            // because they are found through T_BAS_MESSAGECONTENT.
            DBUtils.ExecuteBatch(this.Context, clearDataSQLArray);
            // Runs after the batch because the view-set delete finds its batches through
            // T_BAS_MESSAGEHIS. Deleting history first would leave those view-set rows unmatched.
            DBUtils.Execute(this.Context, clearHisSQL.Sql, clearHisSQL.Param);
            // Templates are filtered by their own creation time, and only those with no
            // T_BAS_MSGRESULTTEMPLATE_EXT row of the same FID are removed.
            DBUtils.Execute(this.Context, clearTemplateSQL.Sql, clearTemplateSQL.Param);
        }

        #region Protected Methods
        /// <summary>
        /// 构造消息往来表转移SQL
        /// </summary>
        protected SqlObject BuildBackSqlObject(DateTime startTime, DateTime endTime, bool isStartTime = false)
        {
            List<SqlParam> paramList = new List<SqlParam>();
            // Columns are copied one to one, so each row keeps its FID when it moves from the
            // recent table to history.
            string sql = @"INSERT INTO T_BAS_MESSAGEHIS(FID,FRECEIVERID,FSENDERID,FCREATETIME,FVIEWSTATUS,FVIEWTIME,FPROCESSINGSTATUS,FPROCESSINGTIME,FMSGTYPE,FCHANNEL
,FMSGLEVEL,FGUID,FCONTENTID,FTEMPRESULTID,FCHCONTENTID,FOBJECTTYPEID,FOBJSUBSYSTEM,FTOPCLASS,FLINKPKID,FMSGSOURCEID,FBATCHID,FMSGSETID)
  SELECT FID,FRECEIVERID,FSENDERID,FCREATETIME,FVIEWSTATUS,FVIEWTIME,FPROCESSINGSTATUS,FPROCESSINGTIME,FMSGTYPE,FCHANNEL
,FMSGLEVEL,FGUID,FCONTENTID,FTEMPRESULTID,FCHCONTENTID,FOBJECTTYPEID,FOBJSUBSYSTEM,FTOPCLASS,FLINKPKID,FMSGSOURCEID,FBATCHID,FMSGSETID
  FROM T_BAS_MESSAGERECENT 
  WHERE FCREATETIME < @ENDTIME ";
            // Both bounds are exclusive. With start 08:00 and end 09:00 and the start filter on, a
            // row created at exactly 08:00 or 09:00 is not copied; with the filter off, the 08:00
            // row is copied.
            paramList.Add(new SqlParam("@ENDTIME",KDDbType.DateTime,endTime));
            if (isStartTime)
            {
                // The condition and its parameter are added together, as in every builder below,
                // so the SQL text and the parameter list stay in step.
                sql = sql + " AND FCREATETIME > @STARTTIME";
                paramList.Add(new SqlParam("@STARTTIME", KDDbType.DateTime, startTime));
            }
            return new SqlObject(sql, paramList);
        }

        /// <summary>
        /// 构造消息往来表清理SQL
        /// </summary>
        protected SqlObject BuildClearSqlObject(DateTime startTime,DateTime endTime,bool isStartTime = false)
        {
            List<SqlParam> paramList = new List<SqlParam>();
            // Built from the same arguments as the insert, so within the shared transaction it
            // removes the same window of rows the insert copied.
            string sql = @"DELETE FROM T_BAS_MESSAGERECENT WHERE FCREATETIME < @ENDTIME";
            paramList.Add(new SqlParam("@ENDTIME", KDDbType.DateTime, endTime));
            if (isStartTime)
            {
                sql = sql + " AND FCREATETIME > @STARTTIME";
                paramList.Add(new SqlParam("@STARTTIME", KDDbType.DateTime, startTime));
            }
            return new SqlObject(sql,paramList);
        }

        /// <summary>
        /// 构造消息结果多样性模板清理SQL
        /// </summary>
        protected SqlObject BuildClearTemplateSqlObject(DateTime startTime, DateTime endTime, bool isStartTime = false)
        {
            List<SqlParam> paramList = new List<SqlParam>();
            // NOT EXISTS keeps any template that still has an extension row, however old it is.
            string sql = @"DELETE FROM T_BAS_MSGRESULTTEMPLATE WHERE NOT EXISTS(SELECT FID FROM 
T_BAS_MSGRESULTTEMPLATE_EXT WHERE T_BAS_MSGRESULTTEMPLATE_EXT.FID = T_BAS_MSGRESULTTEMPLATE.FID)  AND FCREATETIME < @ENDTIME";
            paramList.Add(new SqlParam("@ENDTIME", KDDbType.DateTime, endTime));
            if (isStartTime)
            {
                sql = sql + " AND FCREATETIME > @STARTTIME";
                paramList.Add(new SqlParam("@STARTTIME", KDDbType.DateTime, startTime));
            }
            return new SqlObject(sql, paramList);
        }

        /// <summary>
        /// 构造消息历史表清理SQL
        /// </summary>
        protected SqlObject BuildClearHisSqlObject(DateTime startTime, DateTime endTime, bool isStartTime = false)
        {
            List<SqlParam> paramList = new List<SqlParam>();
            string sql = @"DELETE FROM T_BAS_MESSAGEHIS WHERE FCREATETIME < @ENDTIME";
            paramList.Add(new SqlParam("@ENDTIME", KDDbType.DateTime, endTime));
            if (isStartTime)
            {
                sql = sql + " AND FCREATETIME > @STARTTIME";
                paramList.Add(new SqlParam("@STARTTIME", KDDbType.DateTime, startTime));
            }
            return new SqlObject(sql,paramList);
        }

        /// <summary>
        /// 构造消息数据清理SQL
        /// </summary>
        protected List<SqlObject> BuildClearDataSqlObject(DateTime startTime, DateTime endTime, bool isStartTime = false)
        {
            List<SqlObject> sqlsList = new List<SqlObject>();
            List<SqlParam> paramList = new List<SqlParam>();
            // Localized rows are chosen by the creation time of the content row with the same FID,
            // not by a time of their own.
            string sql = @"DELETE FROM T_BAS_MESSAGECONTENT_L WHERE EXISTS(SELECT FID FROM 
T_BAS_MESSAGECONTENT WHERE T_BAS_MESSAGECONTENT.FID = T_BAS_MESSAGECONTENT_L.FID AND T_BAS_MESSAGECONTENT.FCREATETIME < @ENDTIME ";
            paramList.Add(new SqlParam("@ENDTIME", KDDbType.DateTime, endTime));
            if (isStartTime)
            {
                sql = sql + " AND T_BAS_MESSAGECONTENT.FCREATETIME > @STARTTIME";
                paramList.Add(new SqlParam("@STARTTIME", KDDbType.DateTime, startTime));
            }
            // The closing parenthesis is added after the optional start filter so that filter
            // stays inside the EXISTS subquery.
            sql = sql + ")";
            sqlsList.Add(new SqlObject(sql,paramList));

            // A new list keeps each statement's parameters separate. Reusing the first list would
            // carry its parameters into this statement.
            paramList = new List<SqlParam>();
            sql = @"DELETE FROM T_BAS_MESSAGECONTENT WHERE FCREATETIME < @ENDTIME";
            paramList.Add(new SqlParam("@ENDTIME", KDDbType.DateTime, endTime));
            if (isStartTime)
            {
                sql = sql + " AND FCREATETIME > @STARTTIME";
                paramList.Add(new SqlParam("@STARTTIME", KDDbType.DateTime, startTime));
            }

            sqlsList.Add(new SqlObject(sql, paramList));
            
            List<SqlParam> param = new List<SqlParam>();
            // View-set rows are matched by batch against T_BAS_MESSAGEHIS, so batches that have
            // history messages in the window are removed.
            string sql3 = @"DELETE FROM T_BAS_MESSAGEVIEWSET WHERE EXISTS(SELECT FBATCHID FROM 
T_BAS_MESSAGEHIS WHERE T_BAS_MESSAGEHIS.FBATCHID = T_BAS_MESSAGEVIEWSET.FBATCHID AND T_BAS_MESSAGEHIS.FCREATETIME < @ENDTIME ";
            param.Add(new SqlParam("@ENDTIME", KDDbType.DateTime, endTime));
            if (isStartTime)
            {
                sql3 = sql3 + " AND T_BAS_MESSAGEHIS.FCREATETIME > @STARTTIME";
                param.Add(new SqlParam("@STARTTIME", KDDbType.DateTime, startTime));
            }
            sql3 = sql3 + ")";
            sqlsList.Add(new SqlObject(sql3, param));
            return sqlsList;
        }

        /// <summary>
        /// 构造跨业务数据清理SQL
        /// </summary>
        protected SqlObject BuildClearCrossSqlObject(DateTime startTime, DateTime endTime ,bool isStartTime = false)
        {
            List<SqlParam> paramList = new List<SqlParam>();
            // Cross-process messages are deleted directly. No history copy is made for this table.
            string sql = @"DELETE FROM T_BAS_CROSSPROCESSMESSAGE WHERE FCREATETIME < @ENDTIME";
            paramList.Add(new SqlParam("@ENDTIME", KDDbType.DateTime, endTime));
            if (isStartTime)
            {
                sql = sql + " AND FCREATETIME > @STARTTIME";
                paramList.Add(new SqlParam("@STARTTIME", KDDbType.DateTime, startTime));
            }
            return new SqlObject(sql, paramList);
        }

        /// <summary>
        /// 检查回写数据时是否跨度过大(单位:条)
        /// </summary>
        /// <returns>false为不大,true为大</returns>
        protected bool CheckDataValidCount(DateTime endTime)
        {
            bool isOver = false;
            string tempSql = @"SELECT COUNT(1) FROM T_BAS_MESSAGERECENT WHERE FCREATETIME < @ENDTIME";
            var tempPara = new SqlParam("@ENDTIME", KDDbType.DateTime, endTime);
            int allCount = DBUtils.ExecuteScalar(Context, tempSql,0, tempPara);
            // The test is strictly greater than, so exactly 1,000,000 rows still counts as not too
            // large and the start bound is kept.
            if (allCount > 1000000)
            {
                isOver = true;
            }
            return isOver;
        }
        #endregion
    }

    
}
