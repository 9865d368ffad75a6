/*
 * Deletes message history rows from T_BAS_MESSAGEHIS by FID, either several at once or a single
 * row. Each method reports success from the number of rows the statement affected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity;
namespace Kingdee.BOS.App.MessageCenter.Data
{
    public class MessageItemHistoryWriter : AbstractWriter
    {
        public MessageItemHistoryWriter(Context ctx) : base(ctx)
        { }

        public ResultInfo DeleteMessageItems(long[] msgIds)
        {
            // An empty id array returns success at once, and no statement is sent to the database.
            if (msgIds.Length < 1) return new ResultInfo() { Successful = true };
            string sql = "DELETE FROM T_BAS_MESSAGEHIS WHERE FID IN ({0})";
            // The ids are joined into the IN list, so the ids {3, 7} give "DELETE FROM
            // T_BAS_MESSAGEHIS WHERE FID IN (3,7)".
            var msgIdStr = string.Join(",", msgIds);
            sql = string.Format(sql, msgIdStr);
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@FID", KDDbType.Int64, msgIds.First()));
            var ret = new ResultInfo();
            int  count = DBUtils.Execute(this.Context, sql, parameters);
            // Success only means at least one row was removed, so a batch where just some of the
            // ids existed still reports success.
            ret.Successful = count > 0;
            return ret;
        }

        /// <summary>
        /// 删除消息项
        /// </summary>
        /// <param name="msgId"></param>
        public ResultInfo DeleteMessageItem(long msgId)
        {
            string sql = "DELETE FROM T_BAS_MESSAGEHIS WHERE FID = @FID";
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@FID", KDDbType.Int64, msgId));
            var ret = new ResultInfo();
            int count = DBUtils.Execute(this.Context, sql, parameters);
            // Success needs exactly one affected row, so an id with no history row reports
            // failure.
            ret.Successful = count == 1;
            return ret;
        }
    }
}
