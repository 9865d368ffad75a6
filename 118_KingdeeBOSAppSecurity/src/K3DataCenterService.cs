// Kingdee.BOS.App.Security — plain stand-in for the application server's data-centre service (the server is not
// had here; 063's ServiceFactory names "Kingdee.BOS.App.Security.K3DataCenterService, Kingdee.BOS.App.Security").
// Only the management data centre's context is served, from the settings; the data-centre administration
// (create/backup/restore/upgrade of data centres) is the server's work and is refused.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Package;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DataCenter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ProductModel;
using KDElement = Kingdee.BOS.ProductModel.KDElement;

namespace Kingdee.BOS.App.Security
{
    /// <summary>
    /// Implements the data-centre service interface but answers only one request: the management
    /// data centre's context, built from an application setting and a fixed database type. Every
    /// other member either throws NotSupportedException or returns without doing anything. The
    /// class holds no state, so each call to GetManagementDataCenterContext reads the configuration
    /// again and returns a fresh Context. A caller asking for any other data centre's context or
    /// information gets an exception rather than an empty result, so only paths that start from the
    /// management context can run.
    /// </summary>
    public class K3DataCenterService : IDataCenterService
    {
        /// <summary>appSettings key of the management data centre's id (the local database otherwise).</summary>
        public const string ManagementDataCenterIdKey = "KDManagementDataCenterId";

        /// <summary>The management data centre's context: its id from the settings, on the local PostgreSQL database.</summary>
        public Context GetManagementDataCenterContext()
        {
            // A new Context is made on every call, so one caller changing it never affects what
            // the next caller gets. Only DBId and DatabaseType are set; every other member keeps
            // Context's defaults.
            Context ctx = new Context();
            // The setting is read through ConfigurationManager on every call. When the key is
            // absent, DBId is the empty string rather than null.
            ctx.DBId = ConfigurationManager.AppSettings[ManagementDataCenterIdKey] ?? string.Empty;
            // Fixed here, whatever the settings say.
            ctx.DatabaseType = DatabaseType.PostgreSQL;
            return ctx;
        }

        /// <summary>
        /// Every query about files and disks on a data centre's server throws, so nothing here
        /// reaches a server's file system.
        /// </summary>
        public List<string> GetFileDirectoryFromServerSpecified(IDataCenterInfo dc, string sFileDirectoryPath, bool bReturnFile) { throw new NotSupportedException(); }
        public Dictionary<string, long> GetDiskInfoFromServerSpecified(IDataCenterInfo dc) { throw new NotSupportedException(); }
        /// <summary>
        /// Activation, cloud validation and purchase checks also throw, so a caller needing a yes
        /// or no gets an exception instead of false.
        /// </summary>
        public string GetActitityCode(Context ctx) { throw new NotSupportedException(); }
        public string GetCloudValidatePara(Context ctx) { throw new NotSupportedException(); }
        public bool NeedContinueSend(Context ctx, bool force = false) { throw new NotSupportedException(); }
        public bool IsBoughtenUszhHK(Context ctx) { throw new NotSupportedException(); }
        public bool IsBoughtShareService(Context ctx) { throw new NotSupportedException(); }
        /// <summary>
        /// The template check and the listing of databases, default spaces and temporary spaces
        /// throw for any data centre passed.
        /// </summary>
        public bool IsSupportTemplate(ICreateDataCenter dc) { throw new NotSupportedException(); }
        public List<string> GetAllDatabaseFromServerSpecified(Context ctx, IDataCenterInfo dc) { throw new NotSupportedException(); }
        public List<string> GetAllDefaultSpace(Context ctx, IDataCenterInfo dc) { throw new NotSupportedException(); }
        public List<string> GetAllTempSpace(Context ctx, IDataCenterInfo dc) { throw new NotSupportedException(); }
        /// <summary>
        /// A caller that omits ftp_user or ftp_password gets the defaults of the type it calls
        /// through, because C# binds optional-parameter defaults at the call site. This method
        /// throws before using them.
        /// </summary>
        public ResultInfo FtpUploadFileFromDbServer(FTPFileServer ftpServer, AbstarctDataCenterInfo dc, string from_dir, string from_file, string to_file, string ftp_user = "Anonymous", string ftp_password = "") { throw new NotSupportedException(); }
        public ResultInfo<string> FtpDownloadFileToDbServer(FTPFileServer ftpServer, AbstarctDataCenterInfo dc, string ftpFilePath, string to_dir = "", string ftp_user = "Anonymous", string ftp_password = "") { throw new NotSupportedException(); }
        /// <summary>
        /// Listing data centres throws for any filter, a null one included; the overload taking a
        /// DataBaseCategory further down does the same.
        /// </summary>
        public List<Dictionary<string, string>> GetDataCenterList(Context ctx, List<string> lstDataCenterIDFilter = null) { throw new NotSupportedException(); }
        public IDataCenterInfo GetBusinessDataCenterInfo(string dataCenterId) { throw new NotSupportedException(); }
        /// <summary>
        /// The backup and restore entry points throw before touching the data centre, so no backup
        /// is taken and no restore information is returned.
        /// </summary>
        public bool BackupDataCenter(Context ctx, IBackupDataCenter dc, bool overwrite) { throw new NotSupportedException(); }
        public Dictionary<string, string> GetRestoreDataCenterInfo(Context ctx, IRestoreDataCenter dc) { throw new NotSupportedException(); }
        public bool RestoreDataCenter(Context ctx, IRestoreDataCenter dc) { throw new NotSupportedException(); }
        /// <summary>
        /// Raw SQL, non-query and stored-procedure calls against a data centre throw before the
        /// statement is used, whatever bSYSDBA is.
        /// </summary>
        public DataSet ExecuteSQL(IRestoreDataCenter dc, string strSQL) { throw new NotSupportedException(); }
        public DataTable Execute(IDataCenterInfo dc, string sSQL, bool bSYSDBA = true) { throw new NotSupportedException(); }
        public int ExecuteNoQuery(IRestoreDataCenter dc, string strSQL) { throw new NotSupportedException(); }
        public int ExecuteStoredProcedure(IDataCenterInfo dc, string storedProcedureName, List<DbParameter> parameters, bool bSYSDBA = true) { throw new NotSupportedException(); }
        /// <summary>
        /// The ping and app-server address lookups throw.
        /// </summary>
        public bool DataBasePingApperver(IDataCenterInfo dc, string strAppServerName) { throw new NotSupportedException(); }
        public string GetAppServerIP(IDataCenterInfo dc) { throw new NotSupportedException(); }
        /// <summary>
        /// Reading the backup log throws, whatever filter and order strings are passed.
        /// </summary>
        public List<DynamicObject> GetDataCenterBackupLog(Context ctx, bool bIsArchiveLog = false, string strWhere = "", string strOrderBy = "") { throw new NotSupportedException(); }
        public string GetDbidByGDCID(string gdcid) { throw new NotSupportedException(); }
        /// <summary>
        /// Every way of getting a context other than the management one throws, the cached and
        /// by-number lookups below included. Code holding only a data-centre id cannot get a
        /// context here.
        /// </summary>
        public Context GetDataCenterContext(Context.DataBaseCategory dataBaseCategory, string dataCenterId = null) { throw new NotSupportedException(); }
        public Context GetDataCenterContextByID(string dataCenterID) { throw new NotSupportedException(); }
        public Context GetDataCenterContextFromCache(string dataCenterID) { throw new NotSupportedException(); }
        /// <summary>
        /// Tenant listing and tenant id lookup by number throw.
        /// </summary>
        public DynamicObjectCollection GetTenantList(Context ctx) { throw new NotSupportedException(); }
        public string GetTenantFIDByFNumber(Context ctx, string strFNumber) { throw new NotSupportedException(); }
        public Context GetBusinessDataCenterContext(AbstarctDataCenterInfo dcInfo) { throw new NotSupportedException(); }
        public Context GetDataCenterContextByNum(string number) { throw new NotSupportedException(); }
        /// <summary>
        /// Access to the multi-language data centre throws, both as a table and as a context.
        /// </summary>
        public DataTable GetMultiLanguageDataCenter() { throw new NotSupportedException(); }
        public Context GetMultiLanguageDataCenterContext() { throw new NotSupportedException(); }
        /// <summary>
        /// Organisation and language lists throw.
        /// </summary>
        public DataTable GetOrgList(Context ctx) { throw new NotSupportedException(); }
        public DataTable GetLangList(Context ctx) { throw new NotSupportedException(); }
        /// <summary>
        /// Deleting and creating data centres throw, so neither the result dictionary nor the
        /// success flag is ever produced.
        /// </summary>
        public Dictionary<string, string> DeleteDataCenter(Context ctx, AbstarctDataCenterInfo[] dataCenters) { throw new NotSupportedException(); }
        public bool CreateDataCenter(ICreateDataCenter dc) { throw new NotSupportedException(); }
        public bool ArchiveDataCenterBackupLog(Context mgmtCtx, List<string> lstLogID) { throw new NotSupportedException(); }
        /// <summary>
        /// Both connection tests throw. The first one's out error message is never assigned for the
        /// caller, who gets the exception instead.
        /// </summary>
        public bool TestDbOpenConnection(DatabaseType dbType, IDataCenterInfo dataCenterInfo, bool bIsDBAConnection, out string strErrMsg) { throw new NotSupportedException(); }
        public ResultInfo TestDbOpenConnection(AbstarctDataCenterInfo dataCenterInfo, bool bIsDBAConnection) { throw new NotSupportedException(); }
        /// <summary>
        /// Metadata script runs throw, so strDoFaultMessage never reaches the caller and no table
        /// is changed.
        /// </summary>
        public bool DoParseAndRunMetaDataScript(Context ctx, string strExtension, string metaFileFullName, out string strDoFaultMessage, ParseMetaDataFileType parseType = ParseMetaDataFileType.UPGRADE, bool bCompareMetaDataVersion = false, string packageId = null, bool isRunSameVersion = false) { throw new NotSupportedException(); }
        /// <summary>
        /// Throws, while the single-table variant on the next line does not.
        /// </summary>
        public bool AlterTableByMetas(Context ctx, List<string> metaIds) { throw new NotSupportedException(); }
        /// <summary>
        /// Returns at once without doing anything, so a caller altering one table by metadata id
        /// carries on without error while no table changes.
        /// </summary>
        public void AlterTableByMetaSingle(Context ctx, string metaId) { }
        public bool DoParseAndRunMetaDataScripts(Context ctx, string metaId, string metaFileFullName, string[] metaMultiFiles, bool updateTable, out string strDoFaultMessage, ParseMetaDataFileType parseType = ParseMetaDataFileType.UPGRADE, bool bCompareMetaDataVersion = false, string packageId = null, bool isRunSameVersion = false) { throw new NotSupportedException(); }
        /// <summary>
        /// SQL and XML data scripts throw before the script path is read.
        /// </summary>
        public bool ParseAndRunSQLDataScript(Context ctx, string strSQLScriptName, string strSQLScriptFullPath, string strAssertion, bool bDialect, bool bExecuteBatch, out string strErrorMessage) { throw new NotSupportedException(); }
        public bool ParseAndRunXMLDataScript(Context ctx, string strXMLScriptName, string strXMLScriptFullPath, out string strErrorMessage) { throw new NotSupportedException(); }
        /// <summary>
        /// Upgrade, password change and cache clearing for a data centre throw.
        /// </summary>
        public ResultInfo UpgradeDataCenter(IUpgradeDataCenter dc) { throw new NotSupportedException(); }
        public int UpdateDataCenterPassword(string strDataCenterId, string strPassword) { throw new NotSupportedException(); }
        public bool ClearDataCenterInfoCache(string strDataCenterId) { throw new NotSupportedException(); }
        /// <summary>
        /// The database existence check throws rather than returning false.
        /// </summary>
        public bool CheckDataBaseIsExist(AbstarctDataCenterInfo dcInfo, string strDataCenterName) { throw new NotSupportedException(); }
        /// <summary>
        /// Registering and unregistering management, business, query and log data centres throw,
        /// here and further down.
        /// </summary>
        public bool RegistMCOrMLCenter(IDataCenterInfo dc) { throw new NotSupportedException(); }
        public bool UnRegistManagementCenter(Context ctx) { throw new NotSupportedException(); }
        /// <summary>
        /// Business data-centre lists throw.
        /// </summary>
        public List<AbstarctDataCenterInfo> GetAllBusinessDataCenterInfo(Context ctx) { throw new NotSupportedException(); }
        /// <summary>
        /// Package and version queries throw, so no version dictionary or version string comes
        /// back.
        /// </summary>
        public Dictionary<string, Version> GetAllStartedPackage(Context ctx) { throw new NotSupportedException(); }
        public Dictionary<string, Version> GetAllStartedLanguagePackage(Context ctx, int lcid) { throw new NotSupportedException(); }
        public string GetDataCenterProductVersion(Context ctx) { throw new NotSupportedException(); }
        public string GetDataCenterVersion(Context ctx) { throw new NotSupportedException(); }
        /// <summary>
        /// GetManagementDataCenterInfo throws even though GetManagementDataCenterContext above is
        /// served, so a caller that needs the info object rather than the context fails.
        /// </summary>
        public IDataCenterInfo GetMultiLanguageDataCenterInfo() { throw new NotSupportedException(); }
        public IDataCenterInfo GetManagementDataCenterInfo() { throw new NotSupportedException(); }
        public IDataCenterInfo RegistBusinessDataCenter(IDataCenterInfo dc, bool isRegist = false) { throw new NotSupportedException(); }
        public ResultInfo RegistQueryDatabase(Context ctx, string datacenterId, AbstarctDataCenterInfo queryDbInfo, string oldQueryDbId = null) { throw new NotSupportedException(); }
        public bool UnRegistBusinessDataCenter(string[] dataCenterIds) { throw new NotSupportedException(); }
        public bool UnRegistQueryDataCenter(string[] dataCenterIds) { throw new NotSupportedException(); }
        /// <summary>
        /// Account types and product information throw, whether read, written or synchronised.
        /// </summary>
        public List<EnumItem> GetAllAcctTypes(Context ctx, bool includeMC = false) { throw new NotSupportedException(); }
        public DataCenterProductInfo GetDataCenterProductInfo(Context ctx) { throw new NotSupportedException(); }
        public bool SetDataCenterProductInfo(Context ctx, DataCenterProductInfo info) { throw new NotSupportedException(); }
        public ResultInfo SynchronousProductInfoFromBC(Context ctx) { throw new NotSupportedException(); }
        public ResultInfo<int> ValidateDataCenterProductVersion(Context ctx) { throw new NotSupportedException(); }
        /// <summary>
        /// Table, temporary table, comment, user and query-database checks throw, so no ResultInfo
        /// with a check outcome is returned.
        /// </summary>
        public ResultInfo CheckDataTable(IDataCenterInfo dc) { throw new NotSupportedException(); }
        public ResultInfo CheckTempTable(IDataCenterInfo dc) { throw new NotSupportedException(); }
        public ResultInfo CheckUserTableComments(IDataCenterInfo dc) { throw new NotSupportedException(); }
        public ResultInfo CheckUser(IDataCenterInfo dc) { throw new NotSupportedException(); }
        public ResultInfo<string> CheckHasQueryDatabase(Context ctx, string dataCenterId) { throw new NotSupportedException(); }
        public ResultInfo<QueryDbInfo> QueryDataCenterInfo(IDataCenterInfo dc) { throw new NotSupportedException(); }
        /// <summary>
        /// Enabling the FTP service throws.
        /// </summary>
        public ResultInfo EnableFTPService(AbstarctDataCenterInfo dc) { throw new NotSupportedException(); }
        /// <summary>
        /// The registration code, software code, product model, product name and product validation
        /// flag all throw.
        /// </summary>
        public string GetUserRegistrationCode(Context ctx, bool needGenuine = false) { throw new NotSupportedException(); }
        public string GetSoftwareUniqueCode(Context ctx) { throw new NotSupportedException(); }
        public KDSimpleProduct GetSimpleProductInfo(Context ctx) { throw new NotSupportedException(); }
        public string GetProductCustomName(Context ctx) { throw new NotSupportedException(); }
        public bool ValidateProductFail(Context ctx) { throw new NotSupportedException(); }
        /// <summary>
        /// This overload, which selects by database category, site and tenant, throws like the
        /// id-filter overload above.
        /// </summary>
        public List<DataCenter> GetDataCenterList(Context ctx, Context.DataBaseCategory curDBCategory, string siteId = null, string TenantId = null) { throw new NotSupportedException(); }
        /// <summary>
        /// A data centre's security setting throws whether it is saved, loaded by BusinessInfo,
        /// loaded by form id or read below through GetDCSafeSetting.
        /// </summary>
        public bool SaveDCSafeSetting(Context ctx, BusinessInfo info, DynamicObject dataCenterObj, string dataCenterId) { throw new NotSupportedException(); }
        public DynamicObject LoadDCSafeSetting(Context ctx, BusinessInfo info, string dataCenterId) { throw new NotSupportedException(); }
        public DynamicObject LoadDCSafeSetting(Context ctx, string formId, string dataCenterId) { throw new NotSupportedException(); }
        /// <summary>
        /// The query-database context of a business data centre throws.
        /// </summary>
        public Context GetQueryDbContextForBusinessDataCenter(Context ctx) { throw new NotSupportedException(); }
        /// <summary>
        /// Key-code validation for business and management centres throws.
        /// </summary>
        public ResultInfo<string> ValidateKeyCode(Context ctx) { throw new NotSupportedException(); }
        public ResultInfo<string> ValidateMCKeyCode(Context ctx) { throw new NotSupportedException(); }
        /// <summary>
        /// Lists from the management centre throw for every overload and parameter object.
        /// </summary>
        public List<DataCenter> GetDataCentersFromMC(Context ctx, Context.DataBaseCategory curDBCategory, string TenantId = null) { throw new NotSupportedException(); }
        public List<DataCenter> GetDataCentersFromMC(Context ctx, Context.DataBaseCategory curDBCategory, string TenantId, string host) { throw new NotSupportedException(); }
        public List<DataCenter> GetDataCentersFromMCByParam(Context ctx, DCListParam param) { throw new NotSupportedException(); }
        public KDProduct GetProductModel(Context ctx) { throw new NotSupportedException(); }
        /// <summary>
        /// Throws rather than answering false, so a caller cannot learn the deployment kind here.
        /// </summary>
        public bool IsDeployAsPublicCloud(Context ctx) { throw new NotSupportedException(); }
        /// <summary>
        /// Does nothing and returns, so a caller clearing the domain model cache goes on without
        /// error.
        /// </summary>
        public void ClearDomainModelCacheData(Context ctx) { }
        /// <summary>
        /// Does nothing: no common SQL runs for the given context, and the call still returns
        /// normally.
        /// </summary>
        public void ExecuteCommonSql(Context ctx) { }
        /// <summary>
        /// Package ids for an account type throw.
        /// </summary>
        public Dictionary<string, Version> GetProcessPkgIds(string acctType, Context newctx, bool autoImport = true) { throw new NotSupportedException(); }
        /// <summary>
        /// Does nothing, leaving both contexts and the stored version untouched while the caller
        /// carries on.
        /// </summary>
        public void ChangeDataCenterVersion(string acctType, string dataCenterID, Context bussinessCtx, Context mgmt) { }
        /// <summary>
        /// Pre-data and plain script runs throw, so the out message is never assigned for the
        /// caller.
        /// </summary>
        public bool DoParseAndRunPreDataScript(Context ctx, string strExtension, string metaFileFullName, out string strDoFaultMessage, string packageId = null) { throw new NotSupportedException(); }
        public bool RestoreAndUpdateDataCenter(IRestoreDataCenter dc) { throw new NotSupportedException(); }
        public bool DoParseAndRunScript(Context ctx, string strExtension, string scriptContent, out string strDoFaultMessage, string packageId = null, string fileName = "") { throw new NotSupportedException(); }
        /// <summary>
        /// Does nothing: getRecordsFunc is never invoked, so no record count is taken for the form
        /// and no limit is applied.
        /// </summary>
        public void DemoLicControl(Context ctx, KDElement.LinkedFormId form, Func<Context, string, long> getRecordsFunc) { }
        public DynamicObject GetDCSafeSetting(Context ctx, string dataCenterId) { throw new NotSupportedException(); }
        /// <summary>
        /// The registration permission check throws instead of returning a ResultInfo.
        /// </summary>
        public ResultInfo<bool> DataCenterIsPermittedRegister(Context ctx, IDataCenterInfo dc) { throw new NotSupportedException(); }
        public bool ParseAndRunSqlDataScriptIDE(Context ctx, string strSQLScriptName, string strAssertion, bool bDialect, bool bExecuteBatch, string scriptContent, out string strErrorMessage) { throw new NotSupportedException(); }
        /// <summary>
        /// The product version and edition throw.
        /// </summary>
        public string GetProductVersion(Context ctx) { throw new NotSupportedException(); }
        public int GetProductEdition() { throw new NotSupportedException(); }
        /// <summary>
        /// Validate-and-register and the lookups of connection and log data-centre information
        /// throw.
        /// </summary>
        public ResultInfo<IDataCenterInfo> ValidateAndRegistDataCenter(IDataCenterInfo dataCenterInfo) { throw new NotSupportedException(); }
        public AbstarctDataCenterInfo GetDataCenterInfoForDBConnect(string dbId) { throw new NotSupportedException(); }
        public AbstarctDataCenterInfo GetLogDbInfoByDataCenterId(string dataCenterId) { throw new NotSupportedException(); }
        public AbstarctDataCenterInfo GetLogDbInfoByLogDataCenterId(string logDataCenterId) { throw new NotSupportedException(); }
        public AbstarctDataCenterInfo GetDataCenterInfoByLogDataCenterId(string logDataCenterId) { throw new NotSupportedException(); }
        /// <summary>
        /// The log data centre's context, registration, unregistration and creation all throw.
        /// </summary>
        public Context GetLogDataCenterContext(Context ctx) { throw new NotSupportedException(); }
        public ResultInfo RegistLogDataCenterId(Context ctx, string dataCenterId, string logDataCenterId) { throw new NotSupportedException(); }
        public ResultInfo UnRegistLogDataCenterId(Context ctx, string dataCenterId) { throw new NotSupportedException(); }
        public ResultInfo<AbstarctDataCenterInfo> CreateLogDataCenter(AbstarctDataCenterInfo logDataCenter, object[] args) { throw new NotSupportedException(); }
        public ResultInfo<AbstarctDataCenterInfo> ValidateAndRegistLogDataCenter(AbstarctDataCenterInfo logDataCenter) { throw new NotSupportedException(); }
        /// <summary>
        /// The log package list from configuration throws.
        /// </summary>
        public string[] GetLogPackagesFromCfg() { throw new NotSupportedException(); }
        /// <summary>
        /// Mobile and default data-centre lists throw for any host, the default included.
        /// </summary>
        public List<DataCenter> GetMobileDataCenterList(string host = "") { throw new NotSupportedException(); }
        public List<DataCenter> GetDefaultDataCenterList(string host = "") { throw new NotSupportedException(); }
        /// <summary>
        /// Mobile database ids throw.
        /// </summary>
        public List<string> GetMobileDBIds() { throw new NotSupportedException(); }
        public ResultInfo UnRegistLogDCInfoByDataCenterId(Context ctx, string dataCenterId) { throw new NotSupportedException(); }
        /// <summary>
        /// Query data-centre information throws.
        /// </summary>
        public AbstarctDataCenterInfo GetQueryDataCenterInfo(string queryDbId) { throw new NotSupportedException(); }
        /// <summary>
        /// Throws before any machine key is generated or stored.
        /// </summary>
        public ResultInfo SetNewMachineKey() { throw new NotSupportedException(); }
    }
}
