/*
 * Exposes entries of the appSettings section of CommonConfiguration as typed instance properties
 * of KDConfiguration, plus one static string lookup. Most getters share one lazy pattern: on first
 * read they look up the key, parse it with bool.TryParse or int.TryParse, raise a few numbers to a
 * floor, and store the result in a nullable backing field that later reads return directly. A
 * failed TryParse writes false or 0, so a present but malformed value replaces the default, except
 * in IsVerifyDownloadPermissions. CommonConfiguration must be loaded before the first read of the
 * getters that don't null-check it. MicrosoftGraphParams is re-read on every call.
 */
using System;
using System.Configuration;
using System.Linq;
using Kingdee.BOS.Configuation.EncryptConfiguration;

namespace Kingdee.BOS
{
    /// <summary>
    /// 平台自定义的Key/Value类
    /// </summary>
    public partial class KDConfiguration
    {
        /// <summary>
        /// XSD版输出包上传客户端检查的白名单
        /// </summary>
        public static readonly string UploadWhiteList_AppSetting = "UploadWhiteList";

        #region WebApi

        /// <summary>
        /// 是否允许通过WebApi修改禁用基础资料
        /// </summary>
        public bool IsAllowWebApiUpdateDisBaseData
        {
            get
            {
                // A null backing field means the value has not been computed yet. Once it is set,
                // the value is kept for the life of this instance, so this property does not see
                // configuration edits made after the first read.
                if (_isAllowWebApiUpdateDisBaseData == null)
                {
                    bool isAllow = false;
                    // This getter accepts a null CommonConfiguration and then caches false.
                    // AllKeys.Contains uses the default string comparer, so the key must match in
                    // exact case; a key spelled with different casing counts as absent.
                    if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsAllowWebApiUpdateDisBaseData"))
                    {
                        // The TryParse result is ignored. For a value such as "1" or "yes" it
                        // writes false into isAllow, which is also the default, so only "true" in
                        // any casing turns the switch on.
                        bool.TryParse(CommonConfiguration.AppSettings.Settings["IsAllowWebApiUpdateDisBaseData"].Value, out isAllow);
                    }
                    _isAllowWebApiUpdateDisBaseData = isAllow;
                }
                return _isAllowWebApiUpdateDisBaseData.Value;
            }
        }
        #endregion WebApi

        //审核，打印分页数配置
        public int LoadNotePrintPermisstentSize
        {
            get
            {
                // The default is 50 when the key is absent. This getter reads CommonConfiguration
                // directly without a null check, so that configuration must exist before the first
                // read.
                if (_LoadNotePrintPermisstentSize == null)
                {
                    string key = "LoadNotePrintPermisstentSize";
                    int size = 50;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        // A failed parse overwrites size with 0 rather than leaving 50. Both "abc"
                        // and "2147483648", which is beyond int range, yield 0. No floor follows,
                        // so 0 or a negative number is cached as it is.
                        int.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out size);
                    }
                    this._LoadNotePrintPermisstentSize = size;
                }

                return this._LoadNotePrintPermisstentSize.Value;
            }
        }

        #region 下载权限控制

        /// <summary>
        /// 支持是否启用下载权限控制,默认值true,不为true概不通过
        /// </summary>
        public bool IsVerifyDownloadPermissions
        {
            get
            {
                if (_isVerifyDownloadPermissions == null)
                {
                    string key = "IsVerifyDownloadPermissions";
                    bool isVerify = true;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        // A present but unreadable value such as "1" or "yes" keeps the default
                        // true. Only "true" or "false", in any casing, are recognised.
                        bool parsed;
                        if (bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out parsed))
                        {
                            isVerify = parsed;
                        }
                    }
                    this._isVerifyDownloadPermissions = isVerify;
                }
                return this._isVerifyDownloadPermissions.Value;
            }
        }

        #endregion

        /// <summary>
        /// 无论什么单据切换到启用单据类型上，都无须弹出确认框
        /// </summary>
        public bool DisableBillTypeChangeConfirm
        {
            get
            {
                // Follows the same lazy pattern: a missing key, or any text other than "true" or
                // "false", gives false. The property is true only when the configured value parses
                // as true.
                if (_disableBillTypeChangeConfirm == null)
                {
                    string key = "DisableBillTypeChangeConfirm";
                    bool value = false;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                    }
                    this._disableBillTypeChangeConfirm = value;
                }
                return this._disableBillTypeChangeConfirm.Value;
            }
        }

        /// <summary>
        /// Integer setting whose default and lower bound are both 100.
        /// </summary>
        public int CheckSetValueStackLevel
        {
            get
            {
                // Lazily cached like the others. The floor below runs before the value is stored,
                // so the cached value is never below 100.
                if (_CheckSetValueStackLevel == null)
                {
                    string key = "CheckSetValueStackLevel";
                    int size = 100;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        int.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out size);
                    }
                    // The floor runs after parsing whether or not the key exists, so it also
                    // absorbs parse failures. "50" becomes 100, "abc" parses to 0 and becomes 100,
                    // and "250" stays 250.
                    if (size < 100)
                    {
                        size = 100;
                    }
                    this._CheckSetValueStackLevel = size;
                }

                return this._CheckSetValueStackLevel.Value;
            }
        }

        /// <summary>
        /// 错误提示中，允许未分类的错误消息自动匹配解决方案配置
        /// </summary>
        public bool UnUseErrorCodeAutoMatchGuard
        {
            get
            {
                if (_UnUseErrorCodeAutoMatchGuard == null)
                {
                    string key = "UnUseErrorCodeAutoMatchGuard";
                    bool value = false;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                    }
                    this._UnUseErrorCodeAutoMatchGuard = value;
                }
                return this._UnUseErrorCodeAutoMatchGuard.Value;
            }
        }

        /// <summary>
        /// 流程实例正在自动执行时，锁超时时长（毫秒）
        /// </summary>
        public int WfProcInstLockTimeout
        {
            get
            {
                if (_WfProcInstLockTimeout == null)
                {
                    string key = "WfProcInstLockTimeout";
                    // The default is 0 milliseconds when the key is absent or unparsable. There is
                    // no range check, so a negative configured value is cached unchanged.
                    int value = 0;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        int.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                    }
                    this._WfProcInstLockTimeout = value;
                }
                return this._WfProcInstLockTimeout.Value;
            }
        }

        /// <summary>
        /// 是否验证API状态转换时的ID参数合法性
        /// </summary>
        public bool IsVerifyAPIStatusConvertIds
        {
            get
            {
                // Cached boolean switch that is false unless the key is present and its value
                // parses as true.
                if (_isVerifyAPIStatusConvertIds==null)
                {
                    string key = "IsVerifyAPIStatusConvertIds";
                    bool value = false;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                    }
                    this._isVerifyAPIStatusConvertIds = value;
                }
                return this._isVerifyAPIStatusConvertIds.Value;
            }
        }

        /// <summary>
        /// 是否需要禁用计算数据一致性检查
        /// </summary>
        public bool IsForbidComputeTaskCheck
        {
            get
            {
                // Cached boolean that defaults to false. As in the other boolean getters, a
                // malformed value also yields false.
                if (_isForbidComputeTaskCheck == null)
                {
                    string key = "IsForbidComputeTaskCheck";
                    bool value = false;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                    }
                    this._isForbidComputeTaskCheck = value;
                }
                return this._isForbidComputeTaskCheck.Value;
            }
        }

        /// <summary>
        /// PDF打印导出中，字体配置文件损坏的重试重建个数
        /// </summary>
        public int ExportFontErrorCount
        {
            get
            {
                if (_exportFontErrorCount == null)
                {
                    string key = "ExportFontErrorCount";
                    // 3 applies only when the key is absent. A present but malformed value parses
                    // to 0, which is cached with no lower bound.
                    int value = 3;// 默认3
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        int.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                    }
                    this._exportFontErrorCount = value;
                }
                return this._exportFontErrorCount.Value;
            }
        }

        /// <summary>
        /// Integer limit that defaults to 10 when the key is absent. A malformed value yields 0,
        /// and no floor is applied.
        /// </summary>
        public int CrossProcessMessageLimit
        {
            get
            {
                if (_CrossProcessMessageLimit == null)
                {
                    string key = "CrossProcessMessageLimit";
                    int size = 10;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        int.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out size);
                    }
                    this._CrossProcessMessageLimit = size;
                }

                return this._CrossProcessMessageLimit.Value;
            }
        }

        /// <summary>
        /// 获取配置项的值
        /// 扩建的之前使用ConfigurationManager.Configuration,对于非默认exe文件的config操作，只能获取softruninfo.config中的key。因此建议使用本方法进行key的获取。
        /// 适用于扩建的配置项（appsetting节下的配置项）,非appsetting节下的配置项使用本方法获取，不良影响。
        /// </summary>
        public static string GetConfigItemValue(string key)
        {
            // Starting from string.Empty means the catch path and every blank result end as empty
            // text, so this method never returns null.
            string value = string.Empty;
            try
            {
                // Reads through the shared KDConfiguration.Current instance, so the first lookup
                // goes through its GetAppSettingItemValue rather than through the process's
                // default config file.
                value = KDConfiguration.Current.GetAppSettingItemValue(key);

                // ConfigurationManager.AppSettings is consulted only when the first lookup gave
                // nothing and Current has no CommonConfiguration. When CommonConfiguration exists,
                // a missing key stays blank and there is no fallback.
                if (string.IsNullOrWhiteSpace(value) && KDConfiguration.Current.CommonConfiguration == null)
                {
                    value = ConfigurationManager.AppSettings[key];
                }

                // Turns null, empty and whitespace-only results into string.Empty, so callers see
                // a single blank form.
                if (string.IsNullOrWhiteSpace(value))
                {
                    value = string.Empty;
                }
            }
            catch (Exception)
            {
                // Any exception from either lookup is swallowed and reported as an empty value,
                // which callers cannot tell apart from an absent key.
                value = string.Empty;
            }

            return value;
        }

        /// <summary>
        /// 设计器禁用的高级表单元素
        /// </summary>
        public string IdeDisabledElementTypes
        {
            get
            {
                // String setting that defaults to empty. The configured text is cached exactly as
                // written, with no trimming or splitting.
                if (_ideDisabledElementTypes == null)
                {
                    string key = "IdeDisabledElementTypes";
                    string value = string.Empty;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        value = this.CommonConfiguration.AppSettings.Settings[key].Value;
                    }
                    this._ideDisabledElementTypes = value;
                }
                return this._ideDisabledElementTypes;
            }
        }

        /// <summary>
        /// 批量保存（保存或提交）特性：保存时是否重置单据体DIndex，默认false
        /// </summary>
        public bool BatchSaveIsResetDIndex
        {
            get
            {
                // Cached boolean, false unless the key is present and its value parses as true.
                if (_batchSaveIsResetDIndex == null)
                {
                    string key = "BatchSaveIsResetDIndex";
                    bool value = false;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                    }
                    this._batchSaveIsResetDIndex = value;
                }
                return this._batchSaveIsResetDIndex.Value;
            }
        }


        /// <summary>
        /// 修复计算单据-需处理的月份开始小时
        /// </summary>
        public int RepairComputeStartHour
        {
            get
            {
                // The three repair-compute getters check CommonConfiguration for null. When no
                // common configuration is loaded they cache 0.
                if (_repairComputeStartHour == null)
                {
                    string key = "RepairComputeStartHour";
                    int value = 0;
                    if (this.CommonConfiguration != null && this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        int.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                    }
                    this._repairComputeStartHour = value;
                }
                return this._repairComputeStartHour.Value;
            }
        }

        /// <summary>
        /// 修复计算单据-需处理的月份结束时间
        /// </summary>
        public int RepairComputeEndHour
        {
            get
            {
                if (_repairComputeEndHour == null)
                {
                    // This property reads the key RepairComputeEndTime, not RepairComputeEndHour,
                    // so the config entry must use that spelling.
                    string key = "RepairComputeEndTime";
                    int value = 0;
                    if (this.CommonConfiguration != null && this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        int.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                    }
                    this._repairComputeEndHour = value;
                }
                return this._repairComputeEndHour.Value;
            }
        }

        /// <summary>
        /// 修复计算单据-最大修复数量
        /// </summary>
        public int RepairComputeMaxBillCount
        {
            get
            {
                if (_repairComputeMaxBillCount == null)
                {
                    string key = "RepairComputeMaxBillCount";
                    // 0 serves as the default, and the same 0 results from an unparsable or
                    // out-of-range value. The getter applies no clamping of its own.
                    int value = 0;
                    if (this.CommonConfiguration != null && this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        int.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                    }
                    this._repairComputeMaxBillCount = value;
                }
                return this._repairComputeMaxBillCount.Value;
            }
        }

        /// <summary>
        /// 触发防刷的时间间隔，默认20
        /// </summary>
        public int BlockPastingBatchTimeIntervel
        {
            get
            {
                if (_BlockPastingBatchTimeIntervel == null)
                {
                    string key = "BlockPastingBatchTimeIntervel";
                    // 20 applies only when the key is absent. "abc" parses to 0, and that 0 is
                    // cached because no minimum is enforced.
                    int orderperiod = 20;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        int.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out orderperiod);
                    }
                    this._BlockPastingBatchTimeIntervel = orderperiod;
                }

                return this._BlockPastingBatchTimeIntervel.Value;
            }
        }

        /// <summary>
        /// 云影像 APP/网页域名
        /// </summary>
        public string IntelligenceDoman
        {
            get
            {
                if (_IntelligenceDoman == null)
                {
                    string key = "IntelligenceDoman";
                    // The built-in default URL is used only when the key is absent. A present key
                    // is used as written, even if it is empty.
                    string value = "https://vip.vendor.example/";
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        value = this.CommonConfiguration.AppSettings.Settings[key].Value;
                    }
                    this._IntelligenceDoman = value;
                }

                return this._IntelligenceDoman;
            }
        }

        /// <summary>
        /// 批量过滤使用临时表，但临时表性能正好落后于OR方式的数量临界值，默认为200
        /// </summary>
        public int BatchFilterUseTempTableLimit
        {
            get
            {
                if (_BatchFilterUseTempTableLimit == null)
                {
                    string key = "BatchFilterUseTempTableLimit";
                    // 200 applies only when the key is absent. A malformed value yields 0, and no
                    // lower bound follows.
                    int limit = 200;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        int.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out limit);
                    }
                    _BatchFilterUseTempTableLimit = limit;
                }

                return this._BatchFilterUseTempTableLimit.Value;
            }
        }

        /// <summary>
        /// 元数据的缓存超时时长(秒)，默认3600，配置值最小1200
        /// </summary>
        public int MetadataExpireTimeSpan
        {
            get
            {
                if (_metadataExpireTimeSpan == null)
                {
                    string key = "MetadataExpireTimeSpan";
                    int second = 3600;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        int.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out second);
                        // The 1200-second floor sits inside the key check, so it covers only
                        // configured values. "600" becomes 1200, "abc" parses to 0 and becomes
                        // 1200, "7200" stays 7200, and an absent key keeps 3600.
                        if (second < 1200)
                        {
                            second = 1200;
                        }
                    }
                    this._metadataExpireTimeSpan = second;
                }
                return this._metadataExpireTimeSpan.Value;
            }
        }

        /// <summary>
        /// 工作流操作异常时是否重试
        /// 如关联数量限制超过，单据编号重复时
        /// </summary>
        public bool WorkflowErrorRetry
        {
            get
            {
                // Cached boolean, false unless the key is present and its value parses as true.
                if (_WorkflowErrorRetry == null)
                {
                    string key = "WorkflowErrorRetry";
                    bool value = false;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                    }
                    this._WorkflowErrorRetry = value;
                }
                return this._WorkflowErrorRetry.Value;
            }
        }

        /// <summary>
        /// 用于构造System.Web.Script.Serialization.javaScriptJsonSerializer的对象的MaxJsonLength参数值，单位：字节数
        /// </summary>
        public int JavaScriptSerializerMaxLength
        {
            get
            {
                if (_javaScriptSerializerMaxLength == null)
                {
                    string key = "JavaScriptSerializerMaxLength";
                    int value = 9000000;
                    // Checks CommonConfiguration for null and otherwise keeps 9000000. A value
                    // beyond int range, such as "3000000000", fails to parse and yields 0, with no
                    // floor afterwards.
                    if (this.CommonConfiguration != null && this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        int.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                    }
                    this._javaScriptSerializerMaxLength = value;
                }
                return this._javaScriptSerializerMaxLength.Value;
            }
        }


        /// <summary>
        /// 日志保存天数
        /// </summary>
        public int LogFileKeepDays
        {
            get
            {
                if (_logFileKeepDays == null)
                {
                    int days = 14; // 基础配置
                    string key = "LogFileKeepDays";
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        int.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out days);
                        // The one-day floor applies only when the key exists. "0", "-5" and "abc"
                        // all end as 1, while an absent key leaves the default of 14.
                        if (days < 1)
                        {
                            days = 1;
                        }
                    }
                    this._logFileKeepDays = days;
                }
                return this._logFileKeepDays.Value;
            }
        }


        /// <summary>
        /// 文件每日目录的后缀格式化方式，建议只能按天，按月，按年进行格式化,建议格式：yyyyMMdd,yyyyMM,yyyy
        /// </summary>
        public string FileDateDirectoryFormat
        {
            get
            {
                // 默认yyyyMM
                if (_fileDateDirectoryFormat == null)
                {
                    string key = "FileDateDirectoryFormat";
                    string value = null;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        value = this.CommonConfiguration.AppSettings.Settings[key].Value;
                    }
                    // Unlike the other string settings, an empty or whitespace value also falls
                    // back to yyyyMM, so the cached format is never blank. The text is not checked
                    // for being a valid date format.
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        value = "yyyyMM";
                    }
                    this._fileDateDirectoryFormat = value;
                }
                return this._fileDateDirectoryFormat;
            }
        }

        /// <summary>
        /// 回冲数据的最小月数，默认24，配置值最小12
        /// </summary>
        public int BackDataMinMonths
        {
            get
            {
                if (_backDataMinMonths == null)
                {
                    int months = 24; // 基础配置
                    string key = "BackDataMinMonths";
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        int.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out months);
                        // The 12-month floor applies only to configured values. "6" and "abc"
                        // become 12, "36" stays 36, and an absent key keeps 24.
                        if (months < 12)
                        {
                            months = 12;
                        }
                    }
                    this._backDataMinMonths = months;
                }
                return this._backDataMinMonths.Value;
            }
        }

        /// <summary>
        /// 云平台passport站点的域名
        /// </summary>
        public string CloudPassPortHostName
        {
            get
            {
                // Host name with a built-in default that is used only when the key is absent. A
                // present key, even with an empty value, overrides it.
                if (_CloudPassPortHostName == null)
                {
                    string key = "CloudPassPortHostName";
                    string value = "passport.vendor.example";
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        value = this.CommonConfiguration.AppSettings.Settings[key].Value;
                    }
                    this._CloudPassPortHostName = value;
                }

                return this._CloudPassPortHostName;
            }
        }

        /// <summary>
        /// 云平台种子服务站点域名
        /// </summary>
        public string CloudSeedServiceHostName
        {
            get
            {
                // Same pattern as the passport host name: the built-in default is used unless the
                // key is present.
                if (_CloudSeedServiceHostName == null)
                {
                    string key = "CloudSeedServiceHostName";
                    string value = "mcapi.vendor.example";
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        value = this.CommonConfiguration.AppSettings.Settings[key].Value;
                    }
                    this._CloudSeedServiceHostName = value;
                }

                return this._CloudSeedServiceHostName;
            }
        }

        /// <summary>
        /// 云平台审核通道的AppId
        /// </summary>
        public string CloudAppId
        {
            get
            {
                // Built-in default unless the key is present, in which case its value is cached
                // exactly as written.
                if (_CloudAppId == null)
                {
                    string key = "CloudAppId";
                    string value = "YOUR_CLOUD_APP_ID";
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        value = this.CommonConfiguration.AppSettings.Settings[key].Value;
                    }
                    this._CloudAppId = value;
                }

                return this._CloudAppId;
            }
        }

        /// <summary>
        /// 云平台审核通道的AppSecret
        /// </summary>
        public string CloudAppSecret
        {
            get
            {
                // Takes the secret from appSettings when the key exists. Otherwise it asks
                // EncryptConfigurationUtils for the entry named BAS_CLOUDAPPSECRET.
                if (_CloudAppSecret == null)
                {
                    string key = "CloudAppSecret";
                    string value = string.Empty;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        value = this.CommonConfiguration.AppSettings.Settings[key].Value;
                    }
                    else
                    {
                        value = Kingdee.BOS.Configuation.EncryptConfiguration.EncryptConfigurationUtils.GetValue("BAS_CLOUDAPPSECRET");
                    }
                    // If GetValue returns null, the backing field stays null and the lookup runs
                    // again on the next read, so only a non-null result is actually cached.
                    this._CloudAppSecret = value;
                }

                return this._CloudAppSecret;
            }
        }

        /// <summary>
        /// 云工厂服务站点标识
        /// </summary>
        public string CloudServiceId
        {
            get
            {
                // Built-in default unless the key is present. Either way, the first result is
                // cached.
                if (_CloudServiceId == null)
                {
                    string key = "CloudServiceId";
                    string value = "YOUR_CLOUD_SERVICE_ID";
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        value = this.CommonConfiguration.AppSettings.Settings[key].Value;
                    }
                    this._CloudServiceId = value;
                }

                return this._CloudServiceId;
            }
        }

        /// <summary>
        /// 云平台完成通道的ID
        /// </summary>
        public string CloudTargetId
        {
            get
            {
                // Same lookup-and-cache pattern as CloudServiceId, with its own built-in default.
                if (_CloudTargetId == null)
                {
                    string key = "CloudTargetId";
                    string value = "YOUR_CLOUD_TARGET_ID";
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        value = this.CommonConfiguration.AppSettings.Settings[key].Value;
                    }
                    this._CloudTargetId = value;
                }

                return this._CloudTargetId;
            }
        }

        /// <summary>
        /// [问题编号:QT0310692] - 工作流自动执行步骤的同步超时问题
        /// 默认false同步唤醒自动执行步骤，true异步唤醒
        /// </summary>
        public bool WorkflowAutoActionWakeupAsync
        {
            get
            {
                // Cached boolean, false unless the key is present and its value parses as true.
                if (_WorkflowAutoActionWakeupAsync == null)
                {
                    string key = "WorkflowAutoActionWakeupAsync";
                    bool value = false;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                    }
                    this._WorkflowAutoActionWakeupAsync = value;
                }

                return this._WorkflowAutoActionWakeupAsync.Value;
            }
        }

        /// <summary>
        ///微软
        /// </summary>
        public Tuple<string, string, string, string,string, string> MicrosoftGraphParams
        {
            // Not cached: all six keys are looked up again on every access. Repeated reads
            // therefore reflect the current configuration object, and each access costs six key
            // searches.
            get
            {
                // Each missing key contributes string.Empty, so a tuple built entirely from
                // defaults has no null items.
                string URL = string.Empty;
                string URLKey = "MicrosoftGraphURL";
                if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(URLKey))
                {
                    URL = this.CommonConfiguration.AppSettings.Settings[URLKey].Value;
                }

                string FullURL = string.Empty;
                string FullURLKey = "MicrosoftGraphFullURL";
                if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(FullURLKey))
                {
                    FullURL = this.CommonConfiguration.AppSettings.Settings[FullURLKey].Value;
                }

                string AccessURL = string.Empty;
                string AccessURLKey = "MicrosoftGraphAccessURL";
                if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(AccessURLKey))
                {
                    AccessURL = this.CommonConfiguration.AppSettings.Settings[AccessURLKey].Value;
                }

                string AccessFullURL = string.Empty;
                string AccessFullURLKey = "MicrosoftGraphAccessFullURL";
                if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(AccessFullURLKey))
                {
                    AccessFullURL = this.CommonConfiguration.AppSettings.Settings[AccessFullURLKey].Value;
                }

                string AccessScope = string.Empty;
                string AccessScopeKey = "MicrosoftGraphAccessScope";
                if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(AccessScopeKey))
                {
                    AccessScope = this.CommonConfiguration.AppSettings.Settings[AccessScopeKey].Value;
                }

                string AccessGrantType = string.Empty;
                string AccessGrantTypeKey = "MicrosoftGraphAccessGrantType";
                if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(AccessGrantTypeKey))
                {
                    AccessGrantType = this.CommonConfiguration.AppSettings.Settings[AccessGrantTypeKey].Value;
                }

                // Items are ordered as URL, full URL, access URL, access full URL, access scope
                // and grant type, so callers read them as Item1 to Item6 in that order.
                return Tuple.Create(URL, FullURL, AccessURL, AccessFullURL, AccessScope, AccessGrantType); 
            }
        }


        /// <summary>
        /// 配置的SysParameter表
        /// </summary>
        public bool WorkflowSysParameterFromDb
        {
            get
            {
                // Cached boolean, false unless the key is present and its value parses as true.
                if (_WorkflowSysParameterFromDb == null)
                {
                    string key = "WorkflowSysParameterFromDb";
                    bool value = false;
                    if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                    }
                    this._WorkflowSysParameterFromDb = value;
                }
                return this._WorkflowSysParameterFromDb.Value;
            }
        }
    }

}
