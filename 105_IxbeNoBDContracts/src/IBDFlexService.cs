// Assembly IxbeNo.BD.Contracts: the base-data flex (auxiliary property / stock location) service as the
// stock and cost reports call it (implemented by 160 IxbeNo.BD.App.Core, mapped in ServiceFactory).
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.BD.Contracts
{
    public interface IBDFlexService
    {
        /// <summary>
        /// Splits the flex values of the given flex ids (auxiliary properties when flexType is 1, stock
        /// locations when 0) into a temporary table keyed by a column named fieldName, one column per flex
        /// item, and returns the table's name. flexDatas caches the flex data objects read, by id.
        /// </summary>
        string CreateAuxPropData(Context ctx, Dictionary<long, DynamicObject> flexDatas, IList<long> flexIds, string fieldName, int flexType);
    }

    /// <summary>
    /// The finance split tables (balance/sequence tables split by accounting period), as the stock reports
    /// call them (implemented by 160 IxbeNo.BD.App.Core).
    /// </summary>
    public interface IFINSplitTableService
    {
        /// <summary>Whether the finance data is split into period tables.</summary>
        bool EnableSplitTable(Context ctx);

        /// <summary>The table that holds the source table's data of the accounting book's period (the source table itself when not split).</summary>
        string GetOnlyTargetTable(Context ctx, string sourceTableName, long acctSystemId, long acctOrgId, long acctPolicyId, System.Tuple<int, int> period, bool? isEnd);

        /// <summary>The table, or a "( select .. union all .. )" subquery, holding the source table's data of the period range.</summary>
        string GetTargetSqlString(Context ctx, string sourceTableName, long acctSystemId, long acctOrgId, long acctPolicyId, System.Tuple<int, int> startPeriod, System.Tuple<int, int> endPeriod, bool? isEnd, List<string> selectColumn, string whereStr);
    }
}
