using System;
using System.Collections.Generic;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.Core
{
    /// <summary>
    /// 数据库服务: the application server's batch execution and id source, over the data layer (DBUtils).
    /// </summary>
    public class DBService
    {
        /// <summary>Each statement with its own parameters, in one transaction; the rows affected, added up.</summary>
        public int ExecuteBatch(Context ctx, List<SqlObject> sqlObjects)
        {
            return DBUtils.ExecuteBatch(ctx, sqlObjects);
        }

        /// <summary>The statements in order, in one transaction; the number of statements run.</summary>
        public int ExecuteBatch(Context ctx, List<string> sqlArray)
        {
            if (sqlArray == null || sqlArray.Count == 0)
            {
                return 0;
            }
            DBUtils.ExecuteBatch(ctx, sqlArray, sqlArray.Count);
            return sqlArray.Count;
        }

        /// <summary>count new string keys (sequential guids, 32 hex digits), each one never handed out before.</summary>
        public string[] GetSequenceString(int count)
        {
            string[] keys = new string[Math.Max(0, count)];
            for (int i = 0; i < keys.Length; i++)
            {
                keys[i] = SequentialGuid.NewGuid().ToString("N");
            }
            return keys;
        }
    }
}
