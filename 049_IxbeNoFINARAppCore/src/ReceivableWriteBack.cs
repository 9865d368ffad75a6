/*
 * Reads every column of the rows whose fentryid is in the given list, from one of two link tables:
 * the receive-bill or the refund-bill source entry link table.
 */
namespace IxbeNo.FIN.AR.App.Core
{
    using Kingdee.BOS;
    using Kingdee.BOS.App.Data;
    using Kingdee.BOS.Orm.DataEntity;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    public class ReceivableWriteBack
    {
        public DynamicObjectCollection GetRecLinkAmount(Context ctx, IEnumerable<string> listEntryID)
        {
            string tableSql = "select * from t_ar_receivebillsrcentry_lk where fentryid in ({0})";
            return this.GetLinkAmount(ctx, listEntryID, tableSql);
        }

        public DynamicObjectCollection GetRefundLinkAmount(Context ctx, IEnumerable<string> listEntryID)
        {
            string tableSql = "select * from t_ar_refundbillsrcentry_lk where fentryid in ({0})";
            return this.GetLinkAmount(ctx, listEntryID, tableSql);
        }

        private DynamicObjectCollection GetLinkAmount(Context ctx, IEnumerable<string> listEntryID, string tableSql)
        {
            // Each id goes through Convert.ToInt64 before being joined into the IN list, so the
            // SQL text holds only numbers and a non-numeric id throws before any query runs.
            string str = string.Join(",", listEntryID.Select(id => Convert.ToInt64(id)));
            string sqlText = string.Format(tableSql, str);
            return DBUtils.ExecuteDynamicObject(ctx, sqlText, null, null, CommandType.Text, new SqlParam[0]);
        }
    }
}
