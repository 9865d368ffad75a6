// IxbeNo.FIN.App.Core.FINDBUtils (part 121; with the List<string> overloads 051/052 also call):
// the finance reports' statement runner over the data layer (094's DBUtils), with no command time limit: report statements
// over the cost tables may run long. Used by 051 and 052.
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;

namespace IxbeNo.FIN.App.Core
{
    public static class FINDBUtils
    {
        /// <summary>Runs the statement with its parameters (may be null), without a time limit; the rows affected.</summary>
        public static int ExecuteWithTime(Context ctx, string strSQL, List<SqlParam> paramList = null)
        {
            return DBUtils.ExecuteWithTime(ctx, strSQL, paramList, 0);
        }

        /// <summary>Each statement with its own parameters, in order, in one transaction, without a time limit.</summary>
        public static int ExecuteBatchNoTimeOut(Context ctx, List<SqlObject> sqlObjects)
        {
            return DBUtils.ExecuteBatchWithTime(ctx, sqlObjects, 0);
        }

        /// <summary>The statements in order, batchSize of them per round trip, in one transaction, without a time limit.</summary>
        public static void ExecuteBatchNoTimeOut(Context ctx, List<string> sqlList, int batchSize = 1)
        {
            DBUtils.ExecuteBatchWithTime(ctx, sqlList, batchSize, 0);
        }

        /// <summary>As ExecuteBatchNoTimeOut; callers pass the list's count as the batch size (all go in one transaction).</summary>
        public static int ExecuteBatchWithTime(Context ctx, List<SqlObject> sqlObjects, int batchSize = 0)
        {
            return DBUtils.ExecuteBatchWithTime(ctx, sqlObjects, 0);
        }

        /// <summary>The statements in order, batchSize of them per round trip, in one transaction, without a time limit.</summary>
        public static void ExecuteBatchWithTime(Context ctx, List<string> sqlList, int batchSize = 1)
        {
            DBUtils.ExecuteBatchWithTime(ctx, sqlList, batchSize, 0);
        }
    }
}
