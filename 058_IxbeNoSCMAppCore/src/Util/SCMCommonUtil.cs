/*
 * Counts the rows of a temporary table and builds a cardinality optimizer hint from such a count.
 * On Oracle both helpers do nothing and give 0 and an empty string.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.SCM.Core;
using IxbeNo.Core.MFG;
using static IxbeNo.Core.SCM.SCMConst;
using static IxbeNo.Core.SCM.SCMEnums;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.SCM;
using IxbeNo.SCM.App;

namespace IxbeNo.SCM.App.Core.Util
{
    /// <summary>
    /// SCM内部公用工具类
    /// </summary>
    public static class SCMCommonUtil
    {
        /// <summary>
        /// 获取临时表数据量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tempTableName">临时表名</param>
        /// <returns></returns>
        public static long GetTempTableDataCount(Context ctx, String tempTableName)
        {
            long orgCount = 0;
            // On Oracle no count is run and 0 is returned, so callers cannot tell an empty table
            // from a skipped count.
            if (ctx.DatabaseType != Kingdee.BOS.DatabaseType.Oracle)
            {
                // tempTableName goes into the statement text as written, not as a parameter.
                orgCount = DBUtils.ExecuteScalar<long>(ctx, string.Format("SELECT COUNT(1) FROM {0}", tempTableName), 0, new SqlParam[0]);
            }
            return orgCount;
        }

        /// <summary>
        /// 获得基数核对串
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="aliasName">生成资料表的别名</param>
        /// <param name="dataCount">数据量</param>
        /// <returns></returns>
        public static string GetCardinalityString(Context ctx, String aliasName, long dataCount)
        {
            return ctx.DatabaseType == Kingdee.BOS.DatabaseType.Oracle ? "" : string.Format("/*+ cardinality({0} {1})*/", aliasName, dataCount);
        }
    }
}
