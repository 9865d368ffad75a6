/*
 * Declares counting, deleting and dropping of temporary tables for a given context.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts
{
    public interface ITemporaryTableService
    {
        bool DeleteTemporaryTableName(Context ctx);

        bool DropAllTemporaryTable(Context ctx);

        void DropTable(Context ctx, HashSet<string> tableName);

        /// <summary>
        /// 清理多少张临时表
        /// </summary>
        int CountNeedDeleteTemporaryTable(Context ctx);

        /// <summary>
        /// isRefresh defaults to false when omitted.
        /// </summary>
        int GetNeedDeleteTemporaryTableCount(Context ctx, bool isRefresh = false);
    }
}
