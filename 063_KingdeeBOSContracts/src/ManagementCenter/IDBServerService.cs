/*
 * Declares a WCF service contract for work done directly on a database server described by an
 * AbstarctDataCenterInfo. It covers listing SQL Server databases and Oracle tablespaces, checking
 * names, users and table comments, browsing server directories and disks, and running SQL text or
 * stored procedures. Every member takes the server description as its first argument, so each call
 * carries its own target and the contract implies no state shared between calls. Most members wrap
 * their answer in ResultInfo, while the four Execute members return ADO.NET types or counts
 * directly.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.ServiceModel;
namespace Kingdee.BOS.Contracts.ManagementCenter
{
	/// <summary>
	/// RpcServiceError together with ServiceContract makes WCF expose the members below that carry
	/// OperationContract; a member without that mark is not part of the service.
	/// </summary>
	[RpcServiceError, ServiceContract]
	public interface IDBServerService
	{
		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo<List<string>> GetSqlServerDatabase(AbstarctDataCenterInfo dataCenterInfo);

		/// <summary>
		/// isAdmin defaults to false for both Oracle tablespace lookups but to true on
		/// ExecuteDataTable and ExecuteStoredProcedure; these are C# compile-time defaults, so only
		/// callers compiling against this interface receive them.
		/// </summary>
		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo<List<string>> GetOracleDefaultSpace(AbstarctDataCenterInfo dataCenterInfo, bool isAdmin = false);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo<List<string>> GetOracleTempSpace(AbstarctDataCenterInfo dataCenterInfo, bool isAdmin = false);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo IsSupportTemplate(AbstarctDataCenterInfo dataCenterInfo);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo<List<string>> GetServerFileDirectory(AbstarctDataCenterInfo dataCenterInfo, string directoryPath, bool includeFile);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo<Dictionary<string, long>> GetServerDiskInfoList(AbstarctDataCenterInfo dataCenterInfo);

		/// <summary>
		/// This member has no OperationContract, so it is not a WCF operation and can only be
		/// called through an in-process implementation of the interface.
		/// </summary>
		ResultInfo<int> DBServerPingAppServer(AbstarctDataCenterInfo dataCenterInfo, string strAppServerName);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo<string> GetServerIP(AbstarctDataCenterInfo dataCenterInfo);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo CheckDatabaseEntityIsExist(AbstarctDataCenterInfo dataCenterInfo, string databaseEntity);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo ExistsTableSpaceName(AbstarctDataCenterInfo dataCenterInfo, string tableSpaceName);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo ExistsTempTableSpaceName(AbstarctDataCenterInfo dataCenterInfo, string tempTableSpaceName);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo CheckUserTableComments(AbstarctDataCenterInfo dataCenterInfo);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo ExistsUser(AbstarctDataCenterInfo dataCenterInfo);

		/// <summary>
		/// The SQL arrives as a single string with no parameter list; ExecuteStoredProcedure is the
		/// only member here that passes DbParameter values.
		/// </summary>
		[OperationContract, FaultContract(typeof(ServiceFault))]
		DataSet ExecuteDataSet(AbstarctDataCenterInfo dataCenterInfo, string sql);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		DataTable ExecuteDataTable(AbstarctDataCenterInfo dataCenterInfo, string sql, bool isAdmin = true);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		int ExecuteNoQuery(AbstarctDataCenterInfo dataCenterInfo, string sql);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		int ExecuteStoredProcedure(AbstarctDataCenterInfo dataCenterInfo, string procedureName, List<DbParameter> parameters, bool isAdmin = true);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo CheckOracleIsRACServer(AbstarctDataCenterInfo dataCenterInfo);

		/// <summary>
		/// These two take SqlServerDataCenterInfo instead of the abstract type, so they apply only
		/// to SQL Server data centers.
		/// </summary>
		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo<string> GetSqlServerWinDirectory(SqlServerDataCenterInfo sqlDataCenterInfo);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo<string> GetSqlServerTempDirectory(SqlServerDataCenterInfo sqlDataCenterInfo);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo<string> GetServerHostName(AbstarctDataCenterInfo dataCenterInfo);
	}
}
