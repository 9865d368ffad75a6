/*
 * Records calls to an outside interface and maintains per-type exclusion lists of numbers, all in
 * database tables. A caller first calls InsertGYLog, which writes a start row and returns its
 * generated id, then passes that id to UpdateGYLogResultMessage to add the result, message and end
 * time. SaveGYExludeStockInfo and SaveGYExludeShopInfo each rebuild one exclusion type ('STOCK' or
 * 'SHOP') in a single transaction: they copy the current rows to the log table, delete them, then
 * insert the selected rows. GetExcludeGyData reads the exclusion rows back, for one type or for
 * all.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Core
{
    public class GYService : IGYService
    {
        public string InsertGYLog(Kingdee.BOS.Context ctx, string url, string type, string interfaceName, string parameter)
        {
            // The id is a new GUID with its dashes removed, so it is 32 hex characters; the caller
            // must keep it to update the same row later.
            string logId;
            Guid logIds = Guid.NewGuid();
            logId = logIds.ToString().Replace("-","");
            // The start time comes from the platform's time service rather than the local clock.
            DateTime fdate = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            string sql = @"INSERT INTO T_SCM_INVOKEILOG(FLOGID,FTYPE,FURL,FINTERFACENAME,FPARAMETER,FDATETIME)
VALUES(@logId,@type,@url,@interfaceName,@parameter,@fdate)";
            SqlParam[] parameters = new SqlParam[]
            { new SqlParam("@logId", KDDbType.String, logId),
              new SqlParam("@type",KDDbType.String,type),
              new SqlParam("@url",KDDbType.String,url),
              new SqlParam("@interfaceName",KDDbType.String,interfaceName),
              new SqlParam("@parameter",KDDbType.String,parameter),
              new SqlParam("@fdate",KDDbType.DateTime,fdate)};
            DBUtils.Execute(ctx, sql, parameters.ToList<SqlParam>());

            return logId;
        }

        public void UpdateGYLogResultMessage(Context ctx, string logId,string flag, string msg)
        {
            DateTime fdate = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            // Matches on FLOGID only; if the id was never inserted, no row changes and no error is
            // raised.
            string sql = @"UPDATE T_SCM_INVOKEILOG SET FRESULTFLAG = @flag,FMESSAGE=@msg,FENDDATETIME=@fdate WHERE FLOGID=@logId ";
            SqlParam[] parameters = new SqlParam[]
            { new SqlParam("@flag", KDDbType.String, flag),
              new SqlParam("@msg",KDDbType.String,msg),
              new SqlParam("@fdate",KDDbType.DateTime,fdate),
              new SqlParam("@logId", KDDbType.String, logId)};
            DBUtils.Execute(ctx, sql, parameters.ToList<SqlParam>());
        }

        public bool SaveGYExludeStockInfo(Context ctx, List<DynamicObject> dyoc)
        {
            try
            {
                
                List<string> strSQLs = new List<string>();
                foreach (DynamicObject model in dyoc)
                {
                    // Only rows whose FSelect flag converts to true become exclusion entries; the
                    // others are dropped.
                    bool select = Convert.ToBoolean(model["FSelect"]);
                    if (select)
                    {
                        // Single quotes are doubled because the number is placed inside a quoted
                        // SQL literal by string.Format.
                        string number = Convert.ToString(model["FNumber"]).Replace("'", "''");
                        string strSQL = string.Format(@"INSERT INTO T_SCM_GYEXCLUDESET(FID,FEXCLUDETYPE,FNUMBER,FUSERID)
VALUES(NEWID(),'STOCK','{0}',{1})"
                                        , number, ctx.UserId);
                        strSQLs.Add(strSQL);
                    }
                }

                // The log copy, the delete and the inserts run in one transaction, so the old rows
                // are archived before they are removed.
                using (KDTransactionScope tx = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
                {
                    //日志
                    string sql = @"INSERT INTO T_SCM_GYEXCLUDESETLOG(FLOGID,FID,FEXCLUDETYPE,FNUMBER,FDATETIME,FUSERID)
SELECT NEWID(),FID,FEXCLUDETYPE,FNUMBER,FDATETIME,FUSERID FROM T_SCM_GYEXCLUDESET WHERE FEXCLUDETYPE = 'STOCK' ";
                    DBUtils.Execute(ctx, sql);

                    //删除原有的所有数据
                    sql = @"DELETE T_SCM_GYEXCLUDESET WHERE FEXCLUDETYPE = 'STOCK' ";
                    DBUtils.Execute(ctx, sql);

                    // With nothing selected the list is empty, and the type is left with no
                    // exclusion rows after the delete.
                    if (strSQLs.Count > 0)
                    {
                        // The inserts are sent in batches of 100 statements.
                        DBUtils.ExecuteBatch(ctx, strSQLs, 100);
                    }

                    tx.Complete();
                }
                // Any exception skips Complete, is logged under "GY" and turns into false, so
                // callers must check the result.
                return true;
            }catch(Exception ex)
            {
                Logger.Error("GY",ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Follows the same steps as SaveGYExludeStockInfo, only for the 'SHOP' exclusion type.
        /// </summary>
        public bool SaveGYExludeShopInfo(Context ctx, List<DynamicObject> dyoc)
        {
            try
            {

                List<string> strSQLs = new List<string>();
                foreach (DynamicObject model in dyoc)
                {
                    bool select = Convert.ToBoolean(model["FSelect"]);
                    if (select)
                    {
                        string number = Convert.ToString(model["FNumber"]).Replace("'", "''");
                        string strSQL = string.Format(@"INSERT INTO T_SCM_GYEXCLUDESET(FID,FEXCLUDETYPE,FNUMBER,FUSERID)
VALUES(NEWID(),'SHOP','{0}',{1})"
                                        , number, ctx.UserId);
                        strSQLs.Add(strSQL);
                    }
                }

                using (KDTransactionScope tx = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
                {
                    //日志
                    string sql = @"INSERT INTO T_SCM_GYEXCLUDESETLOG(FLOGID,FID,FEXCLUDETYPE,FNUMBER,FDATETIME,FUSERID)
SELECT NEWID(),FID,FEXCLUDETYPE,FNUMBER,FDATETIME,FUSERID FROM T_SCM_GYEXCLUDESET WHERE FEXCLUDETYPE = 'SHOP' ";
                    DBUtils.Execute(ctx, sql);

                    //删除原有的所有数据
                    sql = @"DELETE T_SCM_GYEXCLUDESET WHERE FEXCLUDETYPE = 'SHOP' ";
                    DBUtils.Execute(ctx, sql);

                    if (strSQLs.Count > 0)
                    {
                        DBUtils.ExecuteBatch(ctx, strSQLs, 100);
                    }

                    tx.Complete();
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("GY", ex.Message, ex);
                return false;
            }
        }

        public DynamicObjectCollection GetExcludeGyData(Context ctx, string type)
        {
            string sql = @"SELECT FEXCLUDETYPE,FNUMBER FROM T_SCM_GYEXCLUDESET ";
            List<SqlParam> parameters = new List<SqlParam>();
            // A null, empty or blank type leaves the query without a filter, returning rows of
            // every exclusion type.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(type))
            {
                sql = @"SELECT FEXCLUDETYPE,FNUMBER FROM T_SCM_GYEXCLUDESET WHERE FEXCLUDETYPE = @type";
                parameters.Add(new SqlParam("@type", KDDbType.String, type));
            }

            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, parameters.ToArray());
        }
    }
}
