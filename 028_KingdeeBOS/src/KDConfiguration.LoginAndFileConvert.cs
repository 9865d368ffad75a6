/*
 * Exposes application settings as read-only properties of the partial KDConfiguration class. Each
 * property looks up its key in CommonConfiguration.AppSettings and falls back to a hard-coded
 * default when the key is absent. Most getters cache the result in a nullable or reference backing
 * field: null means not yet read, and the first read stores either the parsed value or the
 * default, so later edits to the settings are not seen by that property. Numeric and boolean
 * values go through int, long or bool TryParse, which writes 0 or false into the output when the
 * text does not parse, replacing the default. A few getters skip the cache or re-read on certain
 * paths, and GetConfig offers a shared key-or-default lookup for string settings.
 */
using Kingdee.BOS.Util;
using System;
using System.Linq;

namespace Kingdee.BOS
{
    /// <summary>
    /// 组件页设置
    /// </summary>
    public partial class KDConfiguration
    {
        /// <summary>
        /// 主控台请求最大并发次数
        /// </summary>
        public int Html5MainConsoleMaxRquestCount
        {
            // Default is 10. A present but unparsable value such as "abc" makes int.TryParse write
            // 0 into retValue, so 0 is cached rather than 10.
            get
            {
                // A null backing field means the setting has not been loaded yet; any non-null
                // value, including 0, is served from the cache.
                if (_Html5MainConsoleMaxRquestCount != null)
                {
                    return _Html5MainConsoleMaxRquestCount.Value;
                }
                string configkey = "Html5MainConsoleMaxRquestCount";
                int retValue = 10;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(configkey))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[configkey].Value, out retValue);
                }

                // The assignment expression stores the value in the nullable field and returns it
                // in one step, so every later read takes the early return above.
                return (_Html5MainConsoleMaxRquestCount = retValue).Value;
            }
        }

        /// <summary>
        /// MiniDump间隔时间（单位是分钟）
        /// </summary>
        public int MiniDumpInterval
        {
            // Default is 5. Unlike the getter above, this one checks CommonConfiguration for null
            // first, so a missing configuration object yields 5 instead of reading AppSettings.
            get
            {
                if (_MiniDumpInterval != null)
                {
                    return _MiniDumpInterval.Value;
                }
                string configkey = "MiniDumpInterval";
                int retValue = 5;
                // A present value of "x" leaves retValue at 0 after TryParse, and 0 is what gets
                // cached.
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(configkey))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[configkey].Value, out retValue);
                }
                return (_MiniDumpInterval = retValue).Value;
            }

        }

        /// <summary>
        /// MiniDump保存路径(路径需要在应用程序目录下)
        /// </summary>
        public string MiniDumpSavePath
        {
            // The setting resolves to either the configured path or a folder under the application
            // base directory.
            get
            {
                if (_MiniDumpSavePath != null)
                {
                    return _MiniDumpSavePath;
                }
                string configkey = "MiniDumpSavePath";
                // Path.Combine joins the base directory with the relative "TempfilePath\\DUMP", so
                // with a base of C:\App\ the default becomes C:\App\TempfilePath\DUMP.
                string defaultPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempfilePath\\DUMP");
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(configkey))
                {
                    string path = CommonConfiguration.AppSettings.Settings[configkey].Value;
                    // An empty or whitespace-only configured value falls back to the default path
                    // rather than returning a blank path.
                    if (string.IsNullOrWhiteSpace(path))
                    {
                        return defaultPath;
                    }
                    // The configured path is returned as written, without being combined with the
                    // base directory, and it is not stored in _MiniDumpSavePath, so this branch
                    // reads AppSettings again on each call.
                    return path;
                }
                // The default is cached only when the key is absent or there is no configuration
                // object.
                return _MiniDumpSavePath = defaultPath;
            }
        }

        /// <summary>
        ///  整库删除数据中心时是否需要备份原数据库
        /// </summary>
        public bool IsDeleteDataCenterNeedBackup
        {
            // Default is true. Because bool.TryParse accepts only "true" or "false"
            // (case-insensitive), a value such as "yes" or "1" parses as false and switches backup
            // off.
            get
            {
                if (_IsDeleteDataCenterNeedBackup != null)
                {
                    return _IsDeleteDataCenterNeedBackup.Value;
                }
                bool isNeeddBackup = true;
                // The key name comes from IsDeleteDataCenterNeedBackup_AppSetting rather than from
                // a literal in this getter.
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(IsDeleteDataCenterNeedBackup_AppSetting))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[IsDeleteDataCenterNeedBackup_AppSetting].Value, out isNeeddBackup);
                }
                return (_IsDeleteDataCenterNeedBackup = isNeeddBackup).Value;
            }
        }

        /// <summary>
        /// 是否允许隔行粘贴
        /// </summary>
        public bool IsEnableAsynBlockPasting
        {
            // Default is false. Only a value that bool.TryParse reads as true turns this on;
            // anything else, including a malformed value, stays false.
            get
            {

                if (_IsEnableAsynBlockPasting != null)
                {
                    return _IsEnableAsynBlockPasting.Value;
                }
                bool retValue = false;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsEnableAsynBlockPasting"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["IsEnableAsynBlockPasting"].Value, out retValue);
                }
                return (_IsEnableAsynBlockPasting = retValue).Value;
            }
        }

        /// <summary>
        /// Sql 并发执行的数量
        /// </summary>
        public int SqlBukCopyCount
        {
            // Default is 1. A configured "4" gives 4, while a non-numeric value gives 0, and that
            // 0 is cached.
            get
            {

                if (_SqlBukCopyCount != null)
                {
                    return _SqlBukCopyCount.Value;
                }
                int retValue = 1;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains("SqlBukCopyCount"))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings["SqlBukCopyCount"].Value, out retValue);
                }
                return (_SqlBukCopyCount = retValue).Value;
            }
        }

        /// <summary>
        /// ORM Sql 并发执行的数量
        /// </summary>
        public int ORMSqlBukCopyCount
        {
            // Same pattern as SqlBukCopyCount but with a default of 10; an unparsable value still
            // ends up as 0.
            get
            {

                if (_ORMSqlBukCopyCount != null)
                {
                    return _ORMSqlBukCopyCount.Value;
                }
                int retValue = 10;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains("ORMSqlBukCopyCount"))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings["ORMSqlBukCopyCount"].Value, out retValue);
                }
                return (_ORMSqlBukCopyCount = retValue).Value;
            }
        }

        /// <summary>
        /// 是否启用重复的上下文
        /// </summary>
        public string IsEnabledWebApIRepeatedUserContext
        {
            // Returns the raw string with no parsing, so callers must interpret it themselves.
            get
            {
                if (_IsEnabledWebApIRepeatedUserContext != null)
                {
                    return _IsEnabledWebApIRepeatedUserContext;
                }

                // The looked-up key starts with an underscore and a lower-case i, so it differs
                // from the property name; only that exact key is matched.
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains("_isEnabledWebApIRepeatedUserContext"))
                {
                    // When the key is absent the field stays null, so null is returned and the
                    // lookup is repeated on the next read instead of being cached.
                    _IsEnabledWebApIRepeatedUserContext = CommonConfiguration.AppSettings.Settings["_isEnabledWebApIRepeatedUserContext"].Value;
                }
                return _IsEnabledWebApIRepeatedUserContext;
            }
        }

        /// <summary>
        /// 浏览器字体选择项
        /// </summary>
        public string BrowserFontFamilys
        {
            // Returns the configured text verbatim, or null when the key is absent; a null result
            // is not cached, so absence is re-checked on each call.
            get
            {

                if (_BrowserFontFamilys != null)
                {
                    return _BrowserFontFamilys;
                }

                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains("BrowserFontFamilys"))
                {
                    _BrowserFontFamilys = CommonConfiguration.AppSettings.Settings["BrowserFontFamilys"].Value;
                }
                return _BrowserFontFamilys;
            }
        }

        /// <summary>
        /// edittype=6的报表，最多能容纳有效期（小时）
        /// </summary>
        public int OnlineUsersMaxEffectiveTime
        {
            // Default is 24. The summary describes this as hours for the reports it names.
            get
            {
                if (_OnlineUsersMaxEffectiveTime != null)
                {
                    return _OnlineUsersMaxEffectiveTime.Value;
                }
                int result = 24;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains("OnlineUsersMaxEffectiveTime"))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings["OnlineUsersMaxEffectiveTime"].Value, out result);
                }

                // Non-positive results are replaced with 24. For example, "0", "-3" or an
                // unparsable "abc" (which TryParse turns into 0) all become 24, while "48" stays
                // 48.
                if (result < 1) result = 24;

                return (_OnlineUsersMaxEffectiveTime = result).Value;
            }
        }

        /// <summary>
        /// 是否禁用不签名登录
        /// </summary>
        public bool IsDisableNoThirdLogin
        {
            // Default is false. A missing configuration object or an absent key both leave the
            // flag off.
            get
            {
                if (_IsDisableNoThirdLogin != null)
                {
                    return _IsDisableNoThirdLogin.Value;
                }
                string configkey = "IsDisableNoThirdLogin";
                bool retValue = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(configkey))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[configkey].Value, out retValue);
                }

                return (_IsDisableNoThirdLogin = retValue).Value;
            }
        }
        /// <summary>
        /// 轻应用 WebAPI地址
        /// </summary>
        public string LightAppManagerAPI
        {
            // Resolved through GetConfig with "kdclightservice" as the fallback, then cached.
            get
            {
                if (_LightAppManagerAPI != null)
                {
                    return _LightAppManagerAPI;
                }
                string result = "kdclightservice";
                // GetConfig returns the default only when there is no configuration object or the
                // key is absent; a present but empty value comes back as an empty string and is
                // cached as such.
                result = GetConfig("LightAppManagerAPI", result);
                return _LightAppManagerAPI = result;
            }
        }

        /// <summary>
        /// 是否禁用非绿盾登录
        /// </summary>
        public bool IsDisableUnSafeLogin
        {
            // Default is false. The value is parsed once and then served from
            // _IsDisableUnSafeLogin.
            get
            {
                if (_IsDisableUnSafeLogin != null)
                {
                    return _IsDisableUnSafeLogin.Value;
                }
                string configkey = "IsDisableUnSafeLogin";
                bool retValue = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(configkey))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[configkey].Value, out retValue);
                }

                return (_IsDisableUnSafeLogin = retValue).Value;
            }
        }

        /// <summary>
        /// 供应市场模块Id
        /// </summary>
        public string SupplyMarketAppId
        {
            // Default is the string "10980". Any configured text, including an empty one, replaces
            // it and is cached.
            get
            {
                if (_SupplyMarketAppId != null)
                {
                    return _SupplyMarketAppId;
                }
                string defaultVal = "10980";
                string key = "SupplyMarketAppId";
                // This getter reads AppSettings without first checking CommonConfiguration for
                // null, unlike the ones that use GetConfig.
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    defaultVal = CommonConfiguration.AppSettings.Settings[key].Value;
                }
                return _SupplyMarketAppId = defaultVal;
            }
        }

        /// <summary>
        /// 多语序列化开关
        /// </summary>
        public bool IsLanguageSerialize
        {
            // Default is false. The value is parsed with bool.TryParse and cached on the first
            // read.
            get
            {
                if (_IsLanguageSerialize != null)
                {
                    return _IsLanguageSerialize.Value;
                }
                string configkey = "IsLanguageSerialize";
                bool retValue = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(configkey))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[configkey].Value, out retValue);
                }

                return (_IsLanguageSerialize = retValue).Value;
            }
        }

        /// <summary>
        /// 获取配置
        /// </summary>
        /// <returns></returns>
        private string GetConfig(string configKey, string defaultValue)
        {
            // Without a configuration object there is nothing to read, so the fallback is returned
            // at once.
            if (CommonConfiguration == null) return defaultValue;
            if (!CommonConfiguration.AppSettings.Settings.AllKeys.Contains(configKey))
            {
                return defaultValue;
            }
            return CommonConfiguration.AppSettings.Settings[configKey].Value;
        }

        /// <summary>
        /// 是否同步执行报表查询(系统报表)
        /// </summary>
        public bool SyncQuerySysReportData
        {
            // Default is false. Together with SyncQuerySQLReportData it forms a separate switch
            // for each report kind named in the summaries.
            get
            {
                if (_SyncQuerySysReportData != null)
                {
                    return _SyncQuerySysReportData.Value;
                }
                string configkey = "SyncQuerySysReportData";
                bool retValue = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(configkey))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[configkey].Value, out retValue);
                }

                return (_SyncQuerySysReportData = retValue).Value;
            }
        }

        /// <summary>
        /// 是否同步执行报表查询(SQL语句报表)
        /// </summary>
        public bool SyncQuerySQLReportData
        {
            // Default is false. It is parsed and cached exactly as in SyncQuerySysReportData.
            get
            {

                if (_SyncQuerySQLReportData != null)
                {
                    return _SyncQuerySQLReportData.Value;
                }
                string configkey = "SyncQuerySQLReportData";
                bool retValue = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(configkey))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[configkey].Value, out retValue);
                }

                return (_SyncQuerySQLReportData = retValue).Value;
            }
        }

        /// <summary>
        /// 工作流日志最大队列数量
        /// </summary>
        public int WfLogQueueMaxCount
        {
            // Default is 30000. A present but non-numeric value gives 0, which is cached.
            get
            {
                if (_WfLogQueueMaxCount != null)
                {
                    return _WfLogQueueMaxCount.Value;
                }
                string configkey = "WfLogQueueMaxCount";
                int retValue = 30000;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(configkey))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[configkey].Value, out retValue);
                }

                return (_WfLogQueueMaxCount = retValue).Value;
            }
        }

        /// <summary>
        /// 工作流日志队列最大空闲时间
        /// </summary>
        public int WfLogQueueMaxIdle
        {
            // Default is 60. The code applies no unit or range check, so any value that
            // int.TryParse accepts is cached as is, including 0 or a negative number.
            get
            {
                if (_WfLogQueueMaxIdle != null)
                {
                    return _WfLogQueueMaxIdle.Value;
                }
                string configkey = "WfLogQueueMaxIdle";
                int retValue = 60;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(configkey))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[configkey].Value, out retValue);
                }

                return (_WfLogQueueMaxIdle = retValue).Value;
            }
        }

        /// <summary>
        /// 邮件发送服务器
        /// </summary>
        public string EmailSmtpClient
        {
            // Returns the configured server string or, when the key is absent, an empty string.
            get
            {
                if (_EmailSmtpClient != null)
                {
                    return _EmailSmtpClient;
                }
                string configkey = "EmailSmtpClient";
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(configkey))
                {
                    string retValue = CommonConfiguration.AppSettings.Settings[configkey].Value;

                    // The configured value is returned without being assigned to _EmailSmtpClient,
                    // so each read on this path goes back to AppSettings; only the empty-string
                    // result is cached.
                    return retValue;
                }
                return _EmailSmtpClient = string.Empty;
            }
        }

        /// <summary>
        ///  审批流 审批文件最大长度限制 为空时候 为不限制
        /// </summary>
        public long FileUploadMaxLength
        {
            // Default is -1 when the key is absent. A configured value is parsed as a 64-bit long,
            // so sizes above int.MaxValue fit.
            get
            {

                if (_FileUploadMaxLength != null)
                {
                    return _FileUploadMaxLength.Value;
                }

                long retValue = -1;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(FileUploadMaxLength_AppSetting))
                {
                    // A present but unparsable value, including an empty one, makes long.TryParse
                    // write 0, so the cached limit becomes 0 rather than -1.
                    long.TryParse(CommonConfiguration.AppSettings.Settings[FileUploadMaxLength_AppSetting].Value, out retValue);
                }
                return (_FileUploadMaxLength = retValue).Value;
            }
        }

        /// <summary>
        /// 列表禁用Query语句
        /// </summary>
        public bool ListDisableQueryDb
        {
            // Default is true. A malformed value parses as false and is cached, which turns the
            // setting off.
            get
            {
                if (_ListDisableQueryDb != null)
                {
                    return _ListDisableQueryDb.Value;
                }

                bool retValue = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(ListDisableQueryDb_AppSetting))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[ListDisableQueryDb_AppSetting].Value, out retValue);
                }

                return (_ListDisableQueryDb = retValue).Value;
            }
        }

        /// <summary>
        ///  列表批量异步操作下载EXCEL，模板下载等，如果超过指定的数量，就启用异步进行，小于指定的数量，就直接在主线程处理，一些配置项
        /// </summary>
        public int BlockAsyncMinCount
        {
            // Default is 20. The summary describes this as the count above which list batch work
            // runs asynchronously; a malformed value gives 0.
            get
            {
                if (_BlockAsyncMinCount != null)
                {
                    return _BlockAsyncMinCount.Value;
                }

                int retValue = 20;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(BlockAsyncMinCount_AppSetting))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[BlockAsyncMinCount_AppSetting].Value, out retValue);
                }

                return (_BlockAsyncMinCount = retValue).Value;
            }
        }

        /// <summary>
        /// 是否开启监测轻应用草稿bug
        /// </summary>
        public bool IsLogLightAppAutoDraft
        {
            // This getter has no backing field: each read calls GetConfig and parses the text
            // again, so edits to the setting take effect at once.
            get
            {

                string isInterceptNavigationDraftBug = GetConfig("IsLogLightAppAutoDraft", "false");
                bool isTrue = false;
                // When GetConfig returns null (a present key with a null value), bool.TryParse
                // yields false; the "false" fallback likewise yields false.
                bool.TryParse(isInterceptNavigationDraftBug, out isTrue);
                return isTrue;
            }
        }

        /// <summary>
        /// 获取附件清单下载地址时，是否校验参数
        /// </summary>
        public bool IsVerifyDownloadUrl
        {
            // Default is true. Any value other than a case-insensitive "false" or "true" parses as
            // false and disables the check.
            get
            {
                if (_isVerifyDownloadUrl != null)
                {
                    return _isVerifyDownloadUrl.Value;
                }

                var retValue = true;//默认开启
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(IsVerifyDownloadUrl_AppSetting))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[IsVerifyDownloadUrl_AppSetting].Value, out retValue);
                }
                return (_isVerifyDownloadUrl = retValue).Value;
            }
        }

        /// <summary>
        /// 数据智能服务地址
        /// </summary>
        public string DataIntelligenceService
        {
            // Returns the configured service address, or the current field value when the key is
            // absent.
            get
            {
                // The cache test uses IsNullOrWhiteSpace, so a blank cached address counts as not
                // loaded and causes a fresh lookup on every read.
                if (!string.IsNullOrWhiteSpace(_dataIntelligenceService))
                {
                    return _dataIntelligenceService;
                }

                var key = "DataIntelligenceService";
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    // When the key is absent the field keeps its earlier value, which may be null.
                    _dataIntelligenceService = CommonConfiguration.AppSettings.Settings[key].Value;
                }
                return _dataIntelligenceService;
            }
        }

        /// <summary>
        /// 单据影像识别服务地址
        /// </summary>
        public string VisualIdentityServiceHostUrl
        {
            // Uses the same read-through-blank caching as DataIntelligenceService.
            get
            {
                if (!string.IsNullOrWhiteSpace(_visualIdentityServiceHostUrl))
                {
                    return _visualIdentityServiceHostUrl;
                }

                var key = "VisualIdentityServiceHostUrl";
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    // A configured blank value is stored, but the guard above treats it as
                    // unloaded, so the next read looks it up again.
                    _visualIdentityServiceHostUrl = CommonConfiguration.AppSettings.Settings[key].Value;
                }
                return _visualIdentityServiceHostUrl;
            }
        }

        /// <summary>
        /// 简单登录服务版本
        /// </summary>
        public string SimplePassportVersion
        {
            // This getter does no caching: it resets the field to "V0" on each call before looking
            // up the key.
            get
            {
                _simplePassportVersion = "V0";

                // The key name comes from SimplePassportVersion_AppSetting. A present key replaces
                // "V0" with its raw text, even if that text is empty.
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(SimplePassportVersion_AppSetting))
                {
                    _simplePassportVersion = CommonConfiguration.AppSettings.Settings[SimplePassportVersion_AppSetting].Value;
                }
                return _simplePassportVersion;
            }
        }

        /// <summary>
        /// 是否执行NLP作业任务
        /// </summary>
        public bool EnableNLPJob
        {
            // Default is true. A present but malformed value parses as false and turns the job
            // off.
            get
            {
                if (_EnableNLPJob != null)
                {
                    return _EnableNLPJob.Value;
                }

                bool result = true;
                string configkey = "EnableNLPJob";
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(configkey))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[configkey].Value, out result);
                }

                return (_EnableNLPJob = result).Value;
            }
        }

        /// <summary>
        /// 是否显示/Hosting/home/index 成功页面
        /// </summary>
        public bool WebApiView_IsShowSuccess
        {
            // Default is true. The parsed result is cached in _webApiView_IsShowSuccess after the
            // first read.
            get
            {
                if (_webApiView_IsShowSuccess != null)
                {
                    return _webApiView_IsShowSuccess.Value;
                }

                bool result = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("WebApiView_IsShowSuccess"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["WebApiView_IsShowSuccess"].Value, out result);
                }

                return (_webApiView_IsShowSuccess = result).Value;
            }
        }

        /// <summary>
        /// webapi收单查询是否检测查询那些业务单据，可以配置关闭相应功能
        /// </summary>
        public bool IsCheckWebApiQueryBilFilterString
        {
            // Default is true. Only a value that bool.TryParse reads as false, or a malformed one,
            // switches the check off.
            get
            {
                if (_isCheckWebApiQueryBilFilterString != null)
                {
                    return _isCheckWebApiQueryBilFilterString.Value;
                }

                bool result = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsCheckWebApiQueryBilFilterString"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["IsCheckWebApiQueryBilFilterString"].Value, out result);
                }
                return (_isCheckWebApiQueryBilFilterString = result).Value;
            }
        }

        /// <summary>
        /// 是否关闭javajob任务
        /// </summary>
        public bool DisableJobProcess
        {
            // Default is false. Only a value that bool.TryParse reads as true disables the job
            // processing.
            get
            {
                if (_disableJobProcess != null)
                {
                    return _disableJobProcess.Value;
                }

                bool result = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("DisableJobProcess"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["DisableJobProcess"].Value, out result);
                }
                return (_disableJobProcess = result).Value;
            }
        }

        /// <summary>
        /// 是否关闭文件转换服务（PDF和xml）
        /// </summary>
        public bool DisableJobFileConvertService
        {
            // Default is false. Only a value that bool.TryParse reads as true disables the
            // service.
            get
            {
                if (_disableJobFileConvertService != null)
                {
                    return _disableJobFileConvertService.Value;
                }

                bool result = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("DisableJobFileConvertService"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["DisableJobFileConvertService"].Value, out result);
                }
                return (_disableJobFileConvertService = result).Value;
            }
        }

        /// <summary>
        /// 是否启用下载验证sessionid（gif和附件）
        /// </summary>
        public bool IsDownloadFileCheckSessionId
        {
            // The parsed result is cached in _isDownloadFileCheckSessionId. A malformed value
            // parses as false and switches the check off despite the default.
            get
            {
                if (_isDownloadFileCheckSessionId != null)
                {
                    return _isDownloadFileCheckSessionId.Value;
                }
                //默认开启
                bool result = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsDownloadFileCheckSessionId"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["IsDownloadFileCheckSessionId"].Value, out result);
                }
                return (_isDownloadFileCheckSessionId = result).Value;
            }
        }

        /// <summary>
        /// 是否启用草稿状态下暂存校验单据状态
        /// </summary>
        public bool IsCheckBillStatusWhenDraft
        {
            // The parsed result is cached in _IsCheckBillStatusWhenDraft. As with the other
            // default-true flags, an unparsable value yields false.
            get
            {
                if (_IsCheckBillStatusWhenDraft != null)
                {
                    return _IsCheckBillStatusWhenDraft.Value;
                }

                //默认开启
                bool result = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsCheckBillStatusWhenDraft"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["IsCheckBillStatusWhenDraft"].Value, out result);
                }
                return (_IsCheckBillStatusWhenDraft = result).Value;
            }
        }

        /// <summary>
        /// 是否关闭WIME接口警告规则对查询的FilterString进行检测
        /// </summary>
        public bool DisableWebAPIQueryBillFilterString
        {
            // Default is false. Only a value that bool.TryParse reads as true disables the
            // filter-string check.
            get
            {
                if (_disableWebAPIQueryBillFilterString != null)
                {
                    return _disableWebAPIQueryBillFilterString.Value;
                }

                bool result = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("DisableWebAPIQueryBillFilterString"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["DisableWebAPIQueryBillFilterString"].Value, out result);
                }
                return (_disableWebAPIQueryBillFilterString = result).Value;
            }
        }

        /// <summary>
        /// 网络控制监控日志刪除最小时长 傳入int類型 單位分鐘 默認5分鐘
        /// </summary>
        public int NetCtrlMonitorDeleteMinTime
        {
            // The key holds whole minutes. Non-numeric text gives 0, which is cached, and there is
            // no floor like the one in OnlineUsersMaxEffectiveTime.
            get
            {
                if (_NetCtrlMonitorDeleteMinTime != null)
                {
                    return _NetCtrlMonitorDeleteMinTime.Value;
                }

                int minutes = 5;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("NetCtrlMonitorDeleteMinTime"))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings["NetCtrlMonitorDeleteMinTime"].Value, out minutes);
                }
                return (_NetCtrlMonitorDeleteMinTime = minutes).Value;
            }
        }

        /// <summary>
        /// 启动HttpServer 的协议类型（http 或者 https）
        /// </summary>
        public string HttpServerScheme
        {
            // Default is "https". The configured text is taken verbatim, with no check that it is
            // http or https.
            get
            {
                // The guard tests the cached field with ObjectUtils.IsNullOrEmptyOrWhiteSpace, so
                // a blank configured scheme is stored but re-read on the next call.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_HttpServerScheme))
                {
                    return _HttpServerScheme;
                }
                string httpServerScheme = "https";
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("HttpServerScheme"))
                {
                    httpServerScheme = CommonConfiguration.AppSettings.Settings["HttpServerScheme"].Value;
                }
               
                return _HttpServerScheme = httpServerScheme;
            }
        }

        /// <summary>
        /// 启动HttpServer 的主机（HTTP工作者进程进程,简称oaserver进程）
        /// </summary>
        public string HttpServerHost
        {
            get
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_HttpServerHost))
                {
                    return _HttpServerHost;
                }
                string httpServerHost = "127.0.0.1";
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("HttpServerHost"))
                {
                    httpServerHost = CommonConfiguration.AppSettings.Settings["HttpServerHost"].Value;
                }
               
                return _HttpServerHost = httpServerHost;
            }
        }

        /// <summary>
        /// 启动HttpServer 的时候需要的CERPD
        /// </summary>
        public string HttpServerCerpd
        {
            // The configured value replaces the built-in literal when the key exists. It uses the
            // same blank-means-reload caching as the other HttpServer settings.
            get
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_HttpServerCerpd))
                {
                    return _HttpServerCerpd;
                }
                string httpServerCerpd = "<HTTP_SERVER_CERT_PASSWORD>";
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("HttpServerCerpd"))
                {
                    httpServerCerpd = CommonConfiguration.AppSettings.Settings["HttpServerCerpd"].Value;
                }
               
                return _HttpServerCerpd = httpServerCerpd;
            }
        }

        /// <summary>
        /// 文件转换服务端的端口
        /// </summary>
        public int FileConvertServiceJobPort
        {
            // Default port is 8078. No range check is applied, so a value such as "70000" parses
            // and is cached unchanged, while non-numeric text gives 0.
            get
            {
                if (_fileConvertServiceJobPort != null)
                {
                    return _fileConvertServiceJobPort.Value;
                }

                int result = 8078;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("FileConvertServiceJobPort"))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings["FileConvertServiceJobPort"].Value, out result);
                }
                return (_fileConvertServiceJobPort = result).Value;
            }
        }

        /// <summary>
        /// 文件转换服务端 监听数量
        /// </summary>
        public int FileConvertServiceJobListenCount
        {
            // Default is 10. A malformed value gives 0, which is cached.
            get
            {
                if (_fileConvertServiceJobListenCount != null)
                {
                    return _fileConvertServiceJobListenCount.Value;
                }

                int result = 10;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("FileConvertServiceJobListenCount"))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings["FileConvertServiceJobListenCount"].Value, out result);
                }
                return (_fileConvertServiceJobListenCount = result).Value;
            }
        }

        /// <summary>
        /// 图片文件转换服务 线程最大执行数量
        /// </summary>
        public int ImageConvertThreadCount
        {
            // Default is 10. Any integer that parses, including 0 or a negative number, is cached
            // as is.
            get
            {
                if (_imageConvertThreadCount != null)
                {
                    return _imageConvertThreadCount.Value;
                }

                int result = 10;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("ImageConvertThreadCount"))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings["ImageConvertThreadCount"].Value, out result);
                }
                return (_imageConvertThreadCount = result).Value;
            }
        }

        /// <summary>
        /// 获取文件转换服务端
        /// </summary>
        public string ImageConvertUrl
        {
            // The default is a one-character string holding a single space, not an empty string.
            get
            {
                // The cache guard uses ObjectUtils.IsNullOrEmpty, which differs from the
                // whitespace-aware helper used by the HttpServer getters.
                if (!ObjectUtils.IsNullOrEmpty(_imageConvertUrl))
                {
                    return _imageConvertUrl;
                }
                string result = " ";
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("ImageConvertUrl"))
                {
                    // The configured URL is taken verbatim and then cached through the assignment
                    // below.
                    result = CommonConfiguration.AppSettings.Settings["ImageConvertUrl"].Value;
                }
                return _imageConvertUrl = result;
            }
        }
    }
}
