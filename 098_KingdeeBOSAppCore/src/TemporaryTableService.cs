using System;
using System.Collections.Generic;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.App.Core
{
    /// <summary>
    /// 临时表服务 (own logic, written from its callers: 081 StockInventoryLogRpt/StockRptCommon/StockQueryRpt, reached through
    /// ServiceHelper.GetService&lt;ITemporaryTableService&gt;(); 063's ServiceFactory names this class): drops work tables. The
    /// register of handed-out temp-table names that the other members keep is not held here (names are not recorded),
    /// so those are not supported.
    /// </summary>
    public class TemporaryTableService : ITemporaryTableService
    {
        /// <summary>Drops each of the tables that stands.</summary>
        public void DropTable(Context ctx, HashSet<string> tableName)
        {
            if (tableName == null)
            {
                return;
            }
            foreach (string name in tableName)
            {
                if (!string.IsNullOrWhiteSpace(name))
                {
                    DBUtils.DropSessionTemplateTable(ctx, name);
                }
            }
        }

        public bool DeleteTemporaryTableName(Context ctx) { throw new NotSupportedException(); }

        public bool DropAllTemporaryTable(Context ctx) { throw new NotSupportedException(); }

        public int CountNeedDeleteTemporaryTable(Context ctx) { throw new NotSupportedException(); }

        public int GetNeedDeleteTemporaryTableCount(Context ctx, bool isRefresh = false) { throw new NotSupportedException(); }
    }
}
