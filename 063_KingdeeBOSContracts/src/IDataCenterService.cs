/*
 * Defines the WCF service contract through which clients manage data centers: listing, registering
 * and unregistering them, producing Context objects for them, backing up and restoring them,
 * running SQL and metadata scripts against their databases, and reading product and license
 * details. Operations address a data center in one of two ways: by an IDataCenterInfo or
 * AbstarctDataCenterInfo describing its database, or by a Context. The Context-returning methods,
 * such as GetDataCenterContextByID, produce exactly the type that the Context-taking operations
 * expect. Members tagged FaultContract report failures to WCF clients as typed ServiceFault
 * faults. Members with no OperationContract stay out of the remote contract and serve only
 * in-process callers.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Package;
using Kingdee.BOS.Core.DataCenter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.Rpc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.ServiceModel;
using KDElement = Kingdee.BOS.ProductModel.KDElement;

namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// WCF builds the remote contract from this interface, and each member tagged OperationContract
	/// becomes one operation; FaultContract(typeof(ServiceFault)) lets an operation return
	/// ServiceFault details to clients as a declared fault rather than an untyped one.
	/// </summary>
	[ServiceContract]
	[RpcServiceError]
	public interface IDataCenterService
	{
		/// <summary>
		/// Takes no Context, only the server description in dc, so a caller can use it before any
		/// data center Context exists; the same holds for GetDiskInfoFromServerSpecified below.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		List<string> GetFileDirectoryFromServerSpecified(IDataCenterInfo dc, string sFileDirectoryPath, bool bReturnFile);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		Dictionary<string, long> GetDiskInfoFromServerSpecified(IDataCenterInfo dc);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		string GetActitityCode(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		string GetCloudValidatePara(Context ctx);

		/// <summary>
		/// force defaults to false; C# fills in such defaults at the call site, so only callers
		/// compiled against this interface get them automatically.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool NeedContinueSend(Context ctx, bool force = false);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool IsBoughtenUszhHK(Context ctx);

		/// <summary>
		/// Carries no OperationContract, so WCF leaves it out of the remote contract and only code
		/// holding an implementation in process can call it.
		/// </summary>
		bool IsBoughtShareService(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool IsSupportTemplate(ICreateDataCenter dc);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		List<string> GetAllDatabaseFromServerSpecified(Context ctx, IDataCenterInfo dc);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		List<string> GetAllDefaultSpace(Context ctx, IDataCenterInfo dc);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		List<string> GetAllTempSpace(Context ctx, IDataCenterInfo dc);

		/// <summary>
		/// Returns a ResultInfo rather than a bool, takes the concrete AbstarctDataCenterInfo
		/// rather than the interface, and defaults ftp_user to "Anonymous" when no credentials are
		/// passed.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo FtpUploadFileFromDbServer(FTPFileServer ftpServer, AbstarctDataCenterInfo dc, string from_dir, string from_file, string to_file, string ftp_user = "Anonymous", string ftp_password = "");

		/// <summary>
		/// Download counterpart of FtpUploadFileFromDbServer with the same credential defaults, but
		/// it has no OperationContract and returns a ResultInfo&lt;string&gt;, so it is reachable
		/// only in process.
		/// </summary>
		ResultInfo<string> FtpDownloadFileToDbServer(FTPFileServer ftpServer, AbstarctDataCenterInfo dc, string ftpFilePath, string to_dir = "", string ftp_user = "Anonymous", string ftp_password = "");

		/// <summary>
		/// lstDataCenterIDFilter defaults to null; results come back as string dictionaries, unlike
		/// the overload further down that takes a database category and returns DataCenter objects.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		List<Dictionary<string, string>> GetDataCenterList(Context ctx, List<string> lstDataCenterIDFilter = null);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		IDataCenterInfo GetBusinessDataCenterInfo(string dataCenterId);

		/// <summary>
		/// overwrite has no default, so every caller must state it explicitly.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool BackupDataCenter(Context ctx, IBackupDataCenter dc, bool overwrite);

		/// <summary>
		/// Takes the same IRestoreDataCenter as RestoreDataCenter, which lets a caller read the
		/// string details of a restore before running it.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		Dictionary<string, string> GetRestoreDataCenterInfo(Context ctx, IRestoreDataCenter dc);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool RestoreDataCenter(Context ctx, IRestoreDataCenter dc);

		/// <summary>
		/// ExecuteSQL and ExecuteNoQuery address the database through an IRestoreDataCenter, while
		/// Execute and ExecuteStoredProcedure take an IDataCenterInfo; this one returns a DataSet,
		/// so several result tables can come back from one call.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		DataSet ExecuteSQL(IRestoreDataCenter dc, string strSQL);

		/// <summary>
		/// bSYSDBA defaults to true here and in ExecuteStoredProcedure, so a caller must pass false
		/// explicitly to opt out of it.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		DataTable Execute(IDataCenterInfo dc, string sSQL, bool bSYSDBA = true);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		int ExecuteNoQuery(IRestoreDataCenter dc, string strSQL);

		/// <summary>
		/// DbParameter is the provider-neutral ADO.NET base class, so parameters built by any
		/// ADO.NET provider fit the list.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		int ExecuteStoredProcedure(IDataCenterInfo dc, string storedProcedureName, List<DbParameter> parameters, bool bSYSDBA = true);

		/// <summary>
		/// Takes the application server name as a plain string and answers with a bool, without
		/// needing a Context.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool DataBasePingApperver(IDataCenterInfo dc, string strAppServerName);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		string GetAppServerIP(IDataCenterInfo dc);

		/// <summary>
		/// bIsArchiveLog defaults to false unless a caller asks otherwise; rows come back as
		/// DynamicObject entries rather than a DataTable.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		List<DynamicObject> GetDataCenterBackupLog(Context ctx, bool bIsArchiveLog = false, string strWhere = "", string strOrderBy = "");

		/// <summary>
		/// Takes no arguments, so it can supply a first Context for a session, such as the
		/// management Context that ArchiveDataCenterBackupLog and ChangeDataCenterVersion expect.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		Context GetManagementDataCenterContext();

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		string GetDbidByGDCID(string gdcid);

		/// <summary>
		/// Not exposed over WCF; dataCenterId defaults to null, so in-process callers may pass only
		/// the database category.
		/// </summary>
		Context GetDataCenterContext(Context.DataBaseCategory dataBaseCategory, string dataCenterId = null);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		Context GetDataCenterContextByID(string dataCenterID);

		/// <summary>
		/// Has the same signature as GetDataCenterContextByID; ClearDataCenterInfoCache takes the
		/// same kind of string id.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		Context GetDataCenterContextFromCache(string dataCenterID);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		DynamicObjectCollection GetTenantList(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		string GetTenantFIDByFNumber(Context ctx, string strFNumber);

		/// <summary>
		/// Builds a Context from a database description rather than from an id or number, as the
		/// neighbouring Context getters do.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		Context GetBusinessDataCenterContext(AbstarctDataCenterInfo dcInfo);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		Context GetDataCenterContextByNum(string number);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		DataTable GetMultiLanguageDataCenter();

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		Context GetMultiLanguageDataCenterContext();

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		DataTable GetOrgList(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		DataTable GetLangList(Context ctx);

		/// <summary>
		/// Accepts several data centers in one call and answers with a string-to-string dictionary
		/// instead of a single bool, so results can be reported per entry.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		Dictionary<string, string> DeleteDataCenter(Context ctx, AbstarctDataCenterInfo[] dataCenters);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool CreateDataCenter(ICreateDataCenter dc);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool ArchiveDataCenterBackupLog(Context mgmtCtx, List<string> lstLogID);

		/// <summary>
		/// Two overloads share this name: this one needs an explicit DatabaseType and reports
		/// through a bool plus strErrMsg, while the next returns a ResultInfo and takes only the
		/// concrete AbstarctDataCenterInfo.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool TestDbOpenConnection(DatabaseType dbType, IDataCenterInfo dataCenterInfo, bool bIsDBAConnection, out string strErrMsg);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo TestDbOpenConnection(AbstarctDataCenterInfo dataCenterInfo, bool bIsDBAConnection);

		/// <summary>
		/// parseType defaults to UPGRADE, and version comparison, packageId and same-version rerun
		/// are off or null by default; DoParseAndRunMetaDataScripts takes the same trailing options
		/// plus a metaId, extra files and an updateTable flag.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool DoParseAndRunMetaDataScript(Context ctx, string strExtension, string metaFileFullName, out string strDoFaultMessage, ParseMetaDataFileType parseType = ParseMetaDataFileType.UPGRADE, bool bCompareMetaDataVersion = false, string packageId = null, bool isRunSameVersion = false);

		/// <summary>
		/// AlterTableByMetas handles a list of metadata ids and returns a bool, while
		/// AlterTableByMetaSingle takes one id and returns nothing, so its caller learns of failure
		/// only through a fault.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool AlterTableByMetas(Context ctx, List<string> metaIds);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		void AlterTableByMetaSingle(Context ctx, string metaId);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool DoParseAndRunMetaDataScripts(Context ctx, string metaId, string metaFileFullName, string[] metaMultiFiles, bool updateTable, out string strDoFaultMessage, ParseMetaDataFileType parseType = ParseMetaDataFileType.UPGRADE, bool bCompareMetaDataVersion = false, string packageId = null, bool isRunSameVersion = false);

		/// <summary>
		/// bDialect and bExecuteBatch are required flags, and the error text comes back through
		/// strErrorMessage; ParseAndRunSqlDataScriptIDE takes the same flags with script content
		/// instead of a file path.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool ParseAndRunSQLDataScript(Context ctx, string strSQLScriptName, string strSQLScriptFullPath, string strAssertion, bool bDialect, bool bExecuteBatch, out string strErrorMessage);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool ParseAndRunXMLDataScript(Context ctx, string strXMLScriptName, string strXMLScriptFullPath, out string strErrorMessage);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo UpgradeDataCenter(IUpgradeDataCenter dc);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		int UpdateDataCenterPassword(string strDataCenterId, string strPassword);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool ClearDataCenterInfoCache(string strDataCenterId);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool CheckDataBaseIsExist(AbstarctDataCenterInfo dcInfo, string strDataCenterName);

		/// <summary>
		/// Takes only the IDataCenterInfo, whereas UnRegistManagementCenter below works from a
		/// Context.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool RegistMCOrMLCenter(IDataCenterInfo dc);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool UnRegistManagementCenter(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		List<AbstarctDataCenterInfo> GetAllBusinessDataCenterInfo(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		Dictionary<string, Version> GetAllStartedPackage(Context ctx);

		/// <summary>
		/// lcid is a numeric locale identifier, for example 1033 for English (United States).
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		Dictionary<string, Version> GetAllStartedLanguagePackage(Context ctx, int lcid);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		string GetDataCenterProductVersion(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		string GetDataCenterVersion(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		IDataCenterInfo GetMultiLanguageDataCenterInfo();

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		IDataCenterInfo GetManagementDataCenterInfo();

		/// <summary>
		/// isRegist defaults to false, and the call returns an IDataCenterInfo rather than a status
		/// flag.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		IDataCenterInfo RegistBusinessDataCenter(IDataCenterInfo dc, bool isRegist = false);

		/// <summary>
		/// oldQueryDbId is optional and defaults to null, for calls with no previous query database
		/// id to supply.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo RegistQueryDatabase(Context ctx, string datacenterId, AbstarctDataCenterInfo queryDbInfo, string oldQueryDbId = null);

		/// <summary>
		/// Both unregister methods take arrays of ids, so several entries can be removed in one
		/// call.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool UnRegistBusinessDataCenter(string[] dataCenterIds);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool UnRegistQueryDataCenter(string[] dataCenterIds);

		/// <summary>
		/// includeMC defaults to false, so callers must ask explicitly to include it.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		List<EnumItem> GetAllAcctTypes(Context ctx, bool includeMC = false);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		DataCenterProductInfo GetDataCenterProductInfo(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool SetDataCenterProductInfo(Context ctx, DataCenterProductInfo info);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo SynchronousProductInfoFromBC(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo<int> ValidateDataCenterProductVersion(Context ctx);

		/// <summary>
		/// The four Check methods share one shape, an IDataCenterInfo in and a ResultInfo out, so
		/// none of them needs a Context.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo CheckDataTable(IDataCenterInfo dc);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo CheckTempTable(IDataCenterInfo dc);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo CheckUserTableComments(IDataCenterInfo dc);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo CheckUser(IDataCenterInfo dc);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo<string> CheckHasQueryDatabase(Context ctx, string dataCenterId);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo<QueryDbInfo> QueryDataCenterInfo(IDataCenterInfo dc);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo EnableFTPService(AbstarctDataCenterInfo dc);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		string GetUserRegistrationCode(Context ctx, bool needGenuine = false);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		string GetSoftwareUniqueCode(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		KDSimpleProduct GetSimpleProductInfo(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		string GetProductCustomName(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool ValidateProductFail(Context ctx);

		/// <summary>
		/// Overload of the earlier GetDataCenterList: takes a database category and optional site
		/// and tenant ids, and returns typed DataCenter objects.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		List<DataCenter> GetDataCenterList(Context ctx, Context.DataBaseCategory curDBCategory, string siteId = null, string TenantId = null);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool SaveDCSafeSetting(Context ctx, BusinessInfo info, DynamicObject dataCenterObj, string dataCenterId);

		/// <summary>
		/// LoadDCSafeSetting has two overloads, one taking a BusinessInfo like SaveDCSafeSetting
		/// and one taking a form id string; GetDCSafeSetting further down needs neither.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		DynamicObject LoadDCSafeSetting(Context ctx, BusinessInfo info, string dataCenterId);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		DynamicObject LoadDCSafeSetting(Context ctx, string formId, string dataCenterId);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		Context GetQueryDbContextForBusinessDataCenter(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo<string> ValidateKeyCode(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo<string> ValidateMCKeyCode(Context ctx);

		/// <summary>
		/// Three ways to list data centers from the MC: TenantId is optional here, required in the
		/// overload that adds host, or all inputs are bundled in a DCListParam.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		List<DataCenter> GetDataCentersFromMC(Context ctx, Context.DataBaseCategory curDBCategory, string TenantId = null);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		List<DataCenter> GetDataCentersFromMC(Context ctx, Context.DataBaseCategory curDBCategory, string TenantId, string host);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		List<DataCenter> GetDataCentersFromMCByParam(Context ctx, DCListParam param);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		KDProduct GetProductModel(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool IsDeployAsPublicCloud(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		void ClearDomainModelCacheData(Context ctx);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		void ExecuteCommonSql(Context ctx);

		/// <summary>
		/// Unlike most members, the Context comes second here; autoImport defaults to true.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		Dictionary<string, Version> GetProcessPkgIds(string acctType, Context newctx, bool autoImport = true);

		/// <summary>
		/// Takes two Context values, one named for the business data center and one for the
		/// management side, alongside the account type and data center id.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		void ChangeDataCenterVersion(string acctType, string dataCenterID, Context bussinessCtx, Context mgmt);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool DoParseAndRunPreDataScript(Context ctx, string strExtension, string metaFileFullName, out string strDoFaultMessage, string packageId = null);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool RestoreAndUpdateDataCenter(IRestoreDataCenter dc);

		/// <summary>
		/// Takes the script text itself rather than a file path; packageId defaults to null and
		/// fileName is optional.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool DoParseAndRunScript(Context ctx, string strExtension, string scriptContent, out string strDoFaultMessage, string packageId = null, string fileName = "");
		/// <summary>
		/// No OperationContract; it also takes a Func callback that receives a Context and a string
		/// and returns a long, which only an in-process caller can supply.
		/// </summary>
		void DemoLicControl(Context ctx, KDElement.LinkedFormId form, Func<Context, string, long> getRecordsFunc);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		DynamicObject GetDCSafeSetting(Context ctx, string dataCenterId);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo<bool> DataCenterIsPermittedRegister(Context ctx, IDataCenterInfo dc);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		bool ParseAndRunSqlDataScriptIDE(Context ctx, string strSQLScriptName, string strAssertion, bool bDialect, bool bExecuteBatch, string scriptContent, out string strErrorMessage);

		/// <summary>
		/// GetProductVersion, GetProductEdition and ValidateAndRegistDataCenter are remote
		/// operations with no FaultContract, so they declare no typed ServiceFault for clients.
		/// </summary>
		[OperationContract]
		string GetProductVersion(Context ctx);

		[OperationContract]
		int GetProductEdition();

		[OperationContract]
		ResultInfo<IDataCenterInfo> ValidateAndRegistDataCenter(IDataCenterInfo dataCenterInfo);

		/// <summary>
		/// Not exposed over WCF; in-process callers use it to look up a data center by a database
		/// id string.
		/// </summary>
		AbstarctDataCenterInfo GetDataCenterInfoForDBConnect(string dbId);

		/// <summary>
		/// The three log lookups each return an AbstarctDataCenterInfo but start from different
		/// ids: the data center id, the log data center id, or a log data center id resolved back
		/// to its data center.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		AbstarctDataCenterInfo GetLogDbInfoByDataCenterId(string dataCenterId);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		AbstarctDataCenterInfo GetLogDbInfoByLogDataCenterId(string logDataCenterId);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		AbstarctDataCenterInfo GetDataCenterInfoByLogDataCenterId(string logDataCenterId);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		Context GetLogDataCenterContext(Context ctx);

		/// <summary>
		/// Links a log data center id to a data center id; UnRegistLogDataCenterId and
		/// UnRegistLogDCInfoByDataCenterId both take only the data center id.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo RegistLogDataCenterId(Context ctx, string dataCenterId, string logDataCenterId);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo UnRegistLogDataCenterId(Context ctx, string dataCenterId);

		/// <summary>
		/// args is an untyped object array passed alongside the description, and the created
		/// AbstarctDataCenterInfo comes back wrapped in a ResultInfo.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo<AbstarctDataCenterInfo> CreateLogDataCenter(AbstarctDataCenterInfo logDataCenter, object[] args);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo<AbstarctDataCenterInfo> ValidateAndRegistLogDataCenter(AbstarctDataCenterInfo logDataCenter);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		string[] GetLogPackagesFromCfg();
		/// <summary>
		/// These three list methods have no OperationContract, so they are reachable only in
		/// process; host is optional in the first two.
		/// </summary>
		List<DataCenter> GetMobileDataCenterList(string host = "");
		List<DataCenter> GetDefaultDataCenterList(string host = "");
		List<string> GetMobileDBIds();

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		ResultInfo UnRegistLogDCInfoByDataCenterId(Context ctx, string dataCenterId);

		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		AbstarctDataCenterInfo GetQueryDataCenterInfo(string queryDbId);
		/// <summary>
		/// Takes no arguments and is not exposed over WCF; the outcome comes back as a ResultInfo.
		/// </summary>
		ResultInfo SetNewMachineKey();
	}
}
