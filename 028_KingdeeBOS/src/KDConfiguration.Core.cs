/*
 * Loads the host's configuration once per process, lazily on first access to Current, and reads
 * appSettings entries from it. Load opens the application root's web configuration inside an
 * ASP.NET domain and the executable's configuration otherwise. If opening fails, the error is
 * logged and an instance with a null CommonConfiguration is still returned, so every lookup
 * through GetAppSettingItemValue then answers null. The readonly string fields hold appSettings
 * key names, and the remaining fields are per-setting value slots on this single shared instance.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web.Configuration;
using System.Web.Hosting;

namespace Kingdee.BOS
{
    /// <summary>
    /// 配置的载入和读取：CommonConfiguration是宿主的配置（站点的web.config，或程序的exe.config），
    /// 各属性从其appSettings读取一次后缓存在下面的字段中。
    /// </summary>
    public partial class KDConfiguration
    {
        /// <summary>
        /// 配置值以此开头时替换默认值，否则追加在默认值之前
        /// </summary>
        private const string C_Override_Flag = "*x*";

        /// <summary>
        /// Lazy in its default mode runs Load only once even when several threads ask at the same
        /// time, and they all receive the same instance.
        /// </summary>
        private static readonly Lazy<KDConfiguration> current = new Lazy<KDConfiguration>(Load);

        /// <summary>
        /// 当前配置
        /// </summary>
        public static KDConfiguration Current
        {
            // Every access returns that one instance, so its fields live as long as the process.
            get { return current.Value; }
        }

        /// <summary>
        /// 宿主的配置；打不开时为null
        /// </summary>
        public Configuration CommonConfiguration { get; private set; }

        /// <summary>
        /// appSettings中的配置值，没有此项时为null
        /// </summary>
        public string GetAppSettingItemValue(string key)
        {
            // A null key is answered with null before the Settings indexer is reached.
            if (this.CommonConfiguration == null || key == null)
            {
                return null;
            }
            // The Settings indexer gives null for an absent key, and that is passed on. A present
            // key with an empty value gives an empty string instead, so callers can tell the two
            // apart.
            KeyValueConfigurationElement element = this.CommonConfiguration.AppSettings.Settings[key];
            return element == null ? null : element.Value;
        }

        private static KDConfiguration Load()
        {
            // The object is created before the file is opened, so a failure below still leaves an
            // instance to return.
            KDConfiguration configuration = new KDConfiguration();
            try
            {
                // ASP.NET marks its domains with ".appVPath"; asking HostingEnvironment outside one
                // makes Mono swap the process's configuration system for the web one.
                configuration.CommonConfiguration = AppDomain.CurrentDomain.GetData(".appVPath") != null
                    ? WebConfigurationManager.OpenWebConfiguration("~")
                    : ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            }
            catch (Exception ex)
            {
                // A failure to open is logged instead of thrown, and the instance keeps
                // CommonConfiguration as null from then on.
                Kingdee.BOS.Log.Logger.Error("KDConfiguration", "打开配置文件失败。", ex);
            }
            return configuration;
        }

        // appSettings中的配置项名
        private readonly string AllowOnLineViewImgTypeListForH5_AppSetting = "AllowOnLineViewImgTypeListForH5";
        /// <summary>
        /// Each key is the field name without the _AppSetting suffix; for example,
        /// BPSiteUrl_AppSetting holds "BPSiteUrl". These are instance fields, held by the one
        /// instance that Load creates.
        /// </summary>
        private readonly string AllowedSendMsgCount_AppSetting = "AllowedSendMsgCount";
        private readonly string AnnualReportDataUrl_AppSetting = "AnnualReportDataUrl";
        private readonly string AnnualReportSiteUrl_AppSetting = "AnnualReportSiteUrl";
        private readonly string BPSitePrintItemCount_AppSetting = "BPSitePrintItemCount";
        private readonly string BPSiteRowCount_AppSetting = "BPSiteRowCount";
        private readonly string BPSiteUrl_AppSetting = "BPSiteUrl";
        private readonly string BlockAsyncMinCount_AppSetting = "BlockAsyncMinCount";
        private readonly string BrandResourceKey_AppSetting = "BrandResourceKey";
        private readonly string CheckBarItemBusyInterval_AppSetting = "CheckBarItemBusyInterval";
        private readonly string FileUploadMaxLength_AppSetting = "FileUploadMaxLength";
        private readonly string IsAllowExternalUser_AppSetting = "IsAllowExternalUser";
        private readonly string IsAllowMutilDCForVelvaLia_AppSetting = "IsAllowMutilDCForVelvaLia";
        private readonly string IsDeleteDataCenterNeedBackup_AppSetting = "IsDeleteDataCenterNeedBackup";
        private readonly string IsF7FieldPermission_AppSetting = "IsF7FieldPermission";
        private readonly string IsShowDiffLoginAddressRemind_AppSetting = "IsShowDiffLoginAddressRemind";
        private readonly string IsVerifyDownloadUrl_AppSetting = "IsVerifyDownloadUrl";
        private readonly string KCacheCycleCheckClearLimit_AppSetting = "KCacheCycleCheckClearLimit";
        private readonly string ListDisableQueryDb_AppSetting = "ListDisableQueryDb";
        private readonly string SSOModuleFilter_AppSetting = "SSOModuleFilter";
        private readonly string SimplePassportVersion_AppSetting = "SimplePassportVersion";
        private readonly string UseResAbsolutePath_AppSetting = "UseResAbsolutePath";
        private readonly string VelvaLiaCloudAppId_AppSetting = "VelvaLiaCloudAppId";
        private readonly string WFDataBackUpRowCount_AppSetting = "WFDataBackUpRowCount";

        // 各属性读取后缓存的值
        private int? _APMBatchInterval;
        /// <summary>
        /// Nullable value types start as null, so a slot that was never assigned can be told apart
        /// from one holding 0 or false.
        /// </summary>
        private int? _APMBatchRecordSize;
        /// <summary>
        /// A bool? has three states, null, false and true, so a stored false is not confused with
        /// an empty slot.
        /// </summary>
        private bool? _APMGlobalSwitch;
        /// <summary>
        /// For string slots, null is both the starting value and what GetAppSettingItemValue
        /// returns for a missing key. Null alone therefore cannot show whether a lookup already
        /// happened.
        /// </summary>
        private string _AdvertisementUrl;
        private string _AllowOnLineViewImgTypeListForH5;
        private bool? _AllowUtilReqSvr;
        private int? _AllowedSendMsgCount;
        private string _AnnualReportDataUrl;
        private string _AnnualReportSiteUrl;
        private string _AppSiteOuterNetUrl;
        private int? _ApplicationInitializationMaxNumber;
        private int? _BatchFilterUseTempTableLimit;
        private int? _BatchPushAsyncShiftValue;
        private int? _BlockAsyncMinCount;
        private int? _BlockPastingBatchTimeIntervel;
        private string _BrandResourceKey;
        private string _BrowserFontFamilys;
        private int? _CheckBarItemBusyInterval;
        private int? _CheckSetValueStackLevel;
        private string _CloudAppId;
        private string _CloudAppSecret;
        private string _CloudClientId;
        private string _CloudClientSecret;
        private string _CloudIDEUrl;
        private string _CloudPassPortHostName;
        private string _CloudPlatformHostname;
        private string _CloudSeedServiceHostName;
        private string _CloudServiceId;
        private string _CloudTargetId;
        private int? _CrossProcessMessageLimit;
        private string _DataCloudOpenKingdeeUrl;
        private int? _DbQueryParallelMaxThreads;
        private bool? _ERPCloudDebug;
        private string _EmailSmtpClient;
        private bool? _EnableNLPJob;
        private int? _EncryptKeyLocationType;
        private int? _EndlessLoopMaxTimes;
        private string _ExcludeWafVerifySvrKWs;
        private int? _ExportPageSize;
        private int? _ExportParalleNumber;
        private int? _FileServerDownloadTimeout;
        /// <summary>
        /// Typed long? rather than int?, so values above int.MaxValue (2147483647) fit.
        /// </summary>
        private long? _FileUploadMaxLength;
        private string _GuardLoadBOSVersion;
        private string _GuardprivacyPolicyVersion;
        private int? _Html5MainConsoleMaxRquestCount;
        private string _HttpServerCerpd;
        private string _HttpServerHost;
        private string _HttpServerScheme;
        private string _ISVApiRequestHost;
        private string _ISVExtendApi;
        private string _ISVIntegrationApi;
        private string _ISVOwnApi;
        private int? _ImportMaxMemoryUsedRate;
        private int? _ImportParalleNumber;
        private int? _InformationStartInterval;
        private int? _InformationSynchroInterval;
        private string _IntelligenceDoman;
        /// <summary>
        /// Typed string although named like the bool? flags, so it holds text rather than a parsed
        /// true or false.
        /// </summary>
        private string _IsAllowExternalUser;
        private bool? _IsAllowFaceLogin;
        private bool? _IsAllowMutilDCForVelvaLia;
        private bool? _IsApplicationInitialization;
        private bool? _IsAutoSyncVelvaLiaByLic;
        private bool? _IsByOldWayGetVelvaLiaOpenId;
        private bool? _IsCheckBillStatusWhenDraft;
        private bool? _IsDecryptSISqlParameter;
        private bool? _IsDeleteDataCenterNeedBackup;
        private bool? _IsDisableNoThirdLogin;
        private bool? _IsDisableUnSafeLogin;
        private bool? _IsEnabelBFDataUpgrade;
        private bool? _IsEnableAsynBlockPasting;
        private bool? _IsEnableExportCache;
        private bool? _IsEnableLoadPlugsDLL;
        private bool? _IsEnableParallelExtendMetaData;
        private bool? _IsEnablePlugInHotUpdate;
        private bool? _IsEnabledIPSecurity;
        /// <summary>
        /// Also typed string despite its flag-like name.
        /// </summary>
        private string _IsEnabledWebApIRepeatedUserContext;
        private bool? _IsF7FieldPermission;
        private bool? _IsFilterClientIP;
        private bool? _IsForbidBroadcast;
        private bool? _IsForceShowUnderstandCloundGalaxy;
        private bool? _IsHideOtherOrgBillData;
        private bool? _IsImportBlankSpaceEnabled;
        private bool? _IsLanguageSerialize;
        private bool? _IsLoadMQMessageByContextDbId;
        private bool? _IsNotLoginUserByHistory;
        private bool? _IsNotShowCharacteristicGate;
        private bool? _IsOldMainConsole;
        private bool? _IsPushWorkReport;
        private bool? _IsShowAllXTMessage;
        private bool? _IsShowDiffLoginAddressRemind;
        private bool? _IsShowLoggedInMessage;
        private bool? _IsShowScheduleRecoveryTime;
        private bool? _IsSkipH5RoleSelectionInterface;
        private bool? _IsStartWriteDebugLog;
        private bool? _IsUndoAdminConsole;
        private bool? _IsUpdateQUAVOVANInfo;
        private bool? _IsUseNewPreviewService;
        private string _LightAppManagerAPI;
        private bool? _ListDisableQueryDb;
        private int? _LoadNotePrintPermisstentSize;
        /// <summary>
        /// A list rather than a single string. As a reference type it starts as null, like the
        /// string slots.
        /// </summary>
        private List<string> _LoginAdminIP;
        private int? _MiniDumpInterval;
        private string _MiniDumpSavePath;
        private string _NLPServerUrl;
        /// <summary>
        /// Typed decimal?, so fractional values such as 0.5 are held exactly.
        /// </summary>
        private decimal? _NetCtrlClearOffLineHour;
        private decimal? _NetCtrlClearOnLineHour;
        private int? _NetCtrlMonitorDeleteMinTime;
        private int? _ORMSqlBukCopyCount;
        private int? _OnlineUsersMaxEffectiveTime;
        private string _PosManagementCenterPath;
        private string _PreviewFileConvertServiceUrl;
        private int? _PythonEngineMaxNum;
        private bool? _ReceiveAdvertisement;
        private int? _RobotCycle;
        private string _SSOModuleFilter;
        private bool? _SendUserBehaviorData;
        private int? _SqlBukCopyCount;
        private string _SupplyMarketAppId;
        private string _SwfFileConvertArgs;
        private bool? _SyncQuerySQLReportData;
        private bool? _SyncQuerySysReportData;
        private bool? _UnUseErrorCodeAutoMatchGuard;
        private bool? _UseResAbsolutePath;
        private string _UtilReqSvrKWs;
        private string _VelvaLiaCloudAppId;
        private bool? _VelvaLiaGetDeviceId;
        private int? _WFDataBackUpRowCount;
        private int? _WfLogQueueMaxCount;
        private int? _WfLogQueueMaxIdle;
        private int? _WfProcInstLockTimeout;
        private bool? _WorkflowAutoActionWakeupAsync;
        private bool? _WorkflowErrorRetry;
        private bool? _WorkflowSysParameterFromDb;
        private string _YungYingMsgAPIUrl;
        private int? _bPSitePrintItemCount;
        private int? _bPSiteRowCount;
        private string _bPSiteUrl;
        private int? _backDataMinMonths;
        private bool? _batchSaveIsResetDIndex;
        private string _bprCtxBKWs;
        private int? _buildBDSqlFromLimit;
        /// <summary>
        /// Unlike its neighbours this is a plain int, so it starts at 0 rather than null.
        /// </summary>
        private int _compressRateLimit;
        private string _cqMarketGenerApiOrder;
        private string _cqMarketQueryApiApp;
        private string _cqMarketServerAddress;
        private string _dataIntelligenceService;
        private bool? _disableBillTypeChangeConfirm;
        private bool? _disableJobFileConvertService;
        private bool? _disableJobProcess;
        private bool? _disableWebAPIQueryBillFilterString;
        private bool? _enableHandshake;
        private bool? _enableKDSVCJsonProg;
        private bool? _enableOSSLogger;
        private bool? _enablePLMRequestCompatibility;
        private string _excludeJsonReqKWs;
        private string _excpOpenStatusBills;
        private int? _exportFontErrorCount;
        private int? _fileConvertServiceJobListenCount;
        private int? _fileConvertServiceJobPort;
        private string _fileDateDirectoryFormat;
        private string _funcsForNewLogic;
        private string _handshakeReqKWs;
        private string _ideDisabledElementTypes;
        private string _ierpDemainUrl;
        private int? _imageConvertLimitCount;
        private int? _imageConvertReqTimeOut;
        private int? _imageConvertThreadCount;
        private string _imageConvertUrl;
        private int? _importLimitMemoryUsage;
        private int? _importTemplateExportPageSize;
        private bool? _isAllowCloudIDE;
        private bool? _isAllowWebApiUpdateDisBaseData;
        private bool? _isAutomationTest;
        private bool? _isCheckMobFileUploadToken;
        private bool? _isCheckWebApiQueryBilFilterString;
        private bool? _isCloudExperienceEvn;
        private bool? _isDisablePreInsertExport;
        private bool? _isDisabledExport2052Xml;
        private bool? _isDownloadFileCheckSessionId;
        private bool? _isEnableCvpMk;
        private bool? _isEnableOrgCondDistinct;
        private bool? _isEnableStubServiceExecuteSqlScript;
        private bool? _isEnableWebAPIOpBlackList;
        private bool? _isEnableWebAPIOpWhiteList;
        private bool? _isEnableWebApiByAdmin;
        private bool? _isF8DisableZeroOrg;
        private bool? _isFlexColListDefaultDsp;
        private bool? _isForbidComputeTaskCheck;
        private bool? _isForbidEditPythonPlugIn;
        private bool? _isForbidMoveRptClean;
        private bool? _isForbidNewPythonPlugIn;
        private bool? _isForbidPythonCheck;
        private bool? _isForceFileUploadFolder;
        private bool? _isLookupSearchUseWith;
        private bool? _isOpenBillByViewOperation;
        private bool? _isOpenCloudRegion;
        private bool? _isStartDepartmentOrgIsolation;
        private bool? _isUpdateFieldValidatePermission;
        private bool? _isVerifyAPIStatusConvertIds;
        private bool? _isVerifyDownloadPermissions;
        private bool? _isVerifyDownloadUrl;
        private bool? _isWpfDownloadFileUseSaveAs;
        private int? _javaScriptSerializerMaxLength;
        private string _jsonExtConverters;
        private int? _logFileKeepDays;
        private int? _maxNotePrintBillCount;
        private int? _metadataExpireTimeSpan;
        private bool? _noTempTableCompositePkValidator;
        private string _officeWeb365PrintInfoParam;
        private int? _officeWorkingSetMaxSize;
        /// <summary>
        /// Typed long? like the upload limit, so values beyond the int range fit.
        /// </summary>
        private long? _ossTimerDueTime;
        private long? _ossTimerPeriod;
        private int? _overMemoryUsageExportLimitRow;
        private int? _overMemoryUsageImportLimitRow;
        private string _privacyPolicyVersion;
        private string _quavovanNotifyChanelAppIds;
        private string _quavovanRelFormIds;
        private int? _repairComputeEndHour;
        private int? _repairComputeMaxBillCount;
        private int? _repairComputeStartHour;
        private bool? _reportGroupLevelOptimize;
        private string _simplePassportVersion;
        private int? _tempTableModeExporCount;
        private bool? _useOldCompositePkValidator;
        private string _usertokenKey;
        private string _visualIdentityServiceHostUrl;
        private bool? _webApiView_IsShowSuccess;

        /// <summary>
        /// Named without the leading underscore, but typed bool? like the other flag slots and null
        /// until assigned.
        /// </summary>
        private bool? isApmDataLogMqMode;
        private bool? enabledApmDataLogWebApi;
    }
}
