/*
 * Declares report data calls. GetData reads a row window of a named table into a DataTable.
 * CreateDirectSqlData has no OperationContract, so WCF does not expose it on this contract.
 */
using System.ServiceModel;

using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Rpc;
using System.Data;

namespace Kingdee.BOS.Contracts
{
    [ServiceContract]
    [RpcServiceError]
    public interface ISQLReportService
    {
        /// <summary>
        /// orderInfo defaults to null, so callers may leave out ordering; startRow and endRow bound
        /// the rows asked for.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataTable GetData(Context ctx, string tableName, int startRow, int endRow, string orderInfo = null);

        /// <summary>
        /// 根据条件与数据源创建报表数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filter">客户端传来的查询条件</param>
        /// <param name="sqlDataSource">查询数据源</param>
        /// <returns></returns>
        SqlReportQueryResult CreateDirectSqlData(Context ctx, SQLFilterParameter filter, SQLDataSource sqlDataSource);
    }
}
