/*
 * Reads optional switches, limits and address strings from the appSettings section of
 * CommonConfiguration, one property per key, and falls back to a built-in default when the key is
 * absent. Most getters check a nullable or reference backing field first, and once that field is
 * set they return it without reading the configuration again. BPSiteRowCount,
 * BPSitePrintItemCount, CompressRateLimit and the three CqMarket properties read their setting on
 * every access instead. Boolean and numeric text goes through TryParse, so a present value that
 * does not parse gives false or 0 rather than the default; only NetCtrlClearOffLineHour,
 * NetCtrlClearOnLineHour and OfficeWorkingSetMaxSize clamp the result. Keys are found with LINQ
 * Contains over AllKeys, which compares exactly, so a key written in a different case counts as
 * missing.
 */
using Kingdee.BOS.Util;
using System;
using System.Linq;

namespace Kingdee.BOS
{
    /// <summary>
    /// 常用组件配置，读取KingdeeBOS.exe.config文件中的appSetting配置节
    /// </summary>
    public partial class KDConfiguration
    {
        /// <summary>
        /// Boolean switch with a false default, built in the same cache-then-parse way as the other
        /// boolean properties below.
        /// </summary>
        public bool IsFilterClientIP
        {
            get
            {
                // A value cached by an earlier read is returned here and the configuration is not
                // consulted.
                if (_IsFilterClientIP.HasValue) return _IsFilterClientIP.Value;
                var key = "IsFilterClientIP";

                var isEnableIpFilter = false;
                // A null CommonConfiguration and a missing key both skip the parse, so the
                // property stays false in either case.
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    // bool.TryParse accepts only true or false, ignoring case and surrounding
                    // white space; text such as 1 or yes fails, and the out variable becomes
                    // false.
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out isEnableIpFilter);
                }
                // The result is cached whether it came from the file or from the default.
                this._IsFilterClientIP=isEnableIpFilter;
                return isEnableIpFilter;
            }
        }

        /// <summary>
        /// 自动化测试，目的原脚本只能单指执行
        /// </summary>
        public bool AutomationTest
        {
            get
            {
                if (_isAutomationTest.HasValue)
                {
                    return _isAutomationTest.Value;
                }
                string key = "AutomationTest";
                bool value = false;
                // Same guard as above: without a loaded configuration or without the key, the flag
                // stays false.
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }
                // Once stored, the flag is returned from the field on every later read.
                _isAutomationTest = value;
                return value;
            }
        }

        /// <summary>
        /// 脱网数据清理时间（小时），可配置，默认0.1小时，最小0.1小时
        /// </summary>
        public decimal NetCtrlClearOffLineHour
        {
            get
            {
                if (_NetCtrlClearOffLineHour.HasValue)
                {
                    return _NetCtrlClearOffLineHour.Value;
                }
                // The default of 0.1 hours is used only when the key is missing; it already equals
                // the minimum, so it needs no clamp.
                decimal value = 0.1m;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("NetCtrlClearOffLineHour"))
                {
                    // decimal.TryParse uses the current culture, so the decimal separator in the
                    // file must match it; on failure the value becomes 0.
                    decimal.TryParse(CommonConfiguration.AppSettings.Settings["NetCtrlClearOffLineHour"].Value, out value);
                    // Example: a setting of 0.05, or unparseable text that parsed to 0, both end
                    // up as 0.1, while 0.5 passes through unchanged. There is no upper bound.
                    if (value < 0.1m) value = 0.1m;//至少0.1小时
                }

                _NetCtrlClearOffLineHour = value;
                return value;
            }
        }

        /// <summary>
        /// 在线数据清理时间（小时），可配置，默认12小时，最小6小时
        /// </summary>
        public decimal NetCtrlClearOnLineHour
        {
            get
            {
                if (_NetCtrlClearOnLineHour.HasValue)
                {
                    return _NetCtrlClearOnLineHour.Value;
                }
                // The default of 12 applies only when the key is missing; a present key always
                // goes through TryParse and the clamp below.
                decimal value = 12;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("NetCtrlClearOnLineHour"))
                {
                    decimal.TryParse(CommonConfiguration.AppSettings.Settings["NetCtrlClearOnLineHour"].Value, out value);
                    // Example: 3, or an invalid string that parsed to 0, becomes 6; 24 stays 24.
                    if (value < 6) value = 6;//至少6小时
                }

                // Assigns the nullable field and reads back its Value in one expression, so the
                // number returned is exactly the one cached.
                return (_NetCtrlClearOnLineHour=value).Value;
            }
        }

        /// <summary>
        /// 是否检查移动端附件上传令牌，默认true
        /// </summary>
        public bool IsCheckMobFileUploadToken
        {
            get
            {
                if (_isCheckMobFileUploadToken.HasValue)
                {
                    return _isCheckMobFileUploadToken.Value;
                }
                // Defaults to true, but once the key exists its text decides: an empty or misspelt
                // value parses as false and this property returns false.
                bool value = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsCheckMobFileUploadToken"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["IsCheckMobFileUploadToken"].Value, out value);
                }

                return (_isCheckMobFileUploadToken=value).Value;
            }
        }

        /// <summary>
        /// 附件上传时强制附件传目录ID，默认true
        /// </summary>
        public bool IsForceFileUploadFolder
        {
            get
            {
                if (_isForceFileUploadFolder.HasValue)
                {
                    return _isForceFileUploadFolder.Value;
                }
                // Same true default as above; a present but unparseable value gives false.
                bool value = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsForceFileUploadFolder"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["IsForceFileUploadFolder"].Value, out value);
                }

                return (_isForceFileUploadFolder=value).Value;
            }
        }

        /// <summary>
        /// 启用自定义报表分组优化，默认是不启用
        /// </summary>
        public bool ReportGroupLevelOptimize
        {
            get
            {
                if (_reportGroupLevelOptimize.HasValue)
                {
                    return _reportGroupLevelOptimize.Value;
                }
                // False unless the key is present with text that bool.TryParse reads as true.
                bool value = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("ReportGroupLevelOptimize"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["ReportGroupLevelOptimize"].Value, out value);
                }

                return (_reportGroupLevelOptimize=value).Value;
            }
        }

        /// <summary>
        /// 下载文件时使用SaveFileDialog（不推荐）还是FolderBrowserDialog，默认是使用SaveFileDialog，因为FolderBrowserDialog在windows10系统下会出检查框
        /// </summary>
        public bool IsWpfDownloadFileUseSaveAs
        {
            get
            {
                if (_isWpfDownloadFileUseSaveAs.HasValue)
                {
                    return _isWpfDownloadFileUseSaveAs.Value;
                }
                // True when the key is missing; a present value that fails to parse yields false.
                bool value = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsWpfDownloadFileUseSaveAs"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["IsWpfDownloadFileUseSaveAs"].Value, out value);
                }

                return (_isWpfDownloadFileUseSaveAs=value).Value;
            }
        }

        /// <summary>
        /// 是否启用云服务提供WebApi接口执行sql脚本功能，默认true
        /// </summary>
        public bool IsEnableStubServiceExecuteSqlScript
        {
            get
            {
                if (_isEnableStubServiceExecuteSqlScript.HasValue)
                {
                    return _isEnableStubServiceExecuteSqlScript.Value;
                }
                // True when the configuration or the key is missing, so only a present value that
                // parses to false, or any unparseable text, turns this off.
                bool value = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsEnableStubServiceExecuteSqlScript"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["IsEnableStubServiceExecuteSqlScript"].Value, out value);
                }

                return (_isEnableStubServiceExecuteSqlScript=value).Value;
            }
        }

        /// <summary>
        /// 启用WebApi接口功能后，是否自动支持admin账号登录，默认true
        /// </summary>
        public bool IsEnableWebAPIByAdmin
        {
            get
            {
                if (_isEnableWebApiByAdmin.HasValue)
                {
                    return _isEnableWebApiByAdmin.Value;
                }
                var key = "IsEnableWebAPIByAdmin";

                // True by default; a value that parses as false or fails to parse turns it off.
                var isEnableWebApiByAdmin = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out isEnableWebApiByAdmin);
                }
                // Cached before returning, so later reads skip the configuration lookup.
                this._isEnableWebApiByAdmin=isEnableWebApiByAdmin;
                return isEnableWebApiByAdmin;
            }
        }

        /// <summary>
        /// String setting returned exactly as written in the file, or the built-in default; the
        /// text is not validated or trimmed.
        /// </summary>
        public string YungYingMsgAPIUrl
        {
            get
            {
                // Null means not yet read; any non-null result, including an empty string taken
                // from the file, is cached.
                if (_YungYingMsgAPIUrl != null)
                {
                    return _YungYingMsgAPIUrl;
                }

                string value = "https://automsg.open.example/";
                string key = "YungYingMsgAPIUrl";
                // This getter has no null guard on CommonConfiguration, so the configuration must
                // be loaded before the first read.
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains((key)))
                {
                    value = CommonConfiguration.AppSettings.Settings[key].Value;
                }

                // The assignment expression yields the stored string, so caching and returning
                // happen in one step.
                return _YungYingMsgAPIUrl = value;
            }
        }

        public bool IsForbidPythonCheck
        {
            get
            {
                if (_isForbidPythonCheck.HasValue)
                {
                    return _isForbidPythonCheck.Value;
                }

                string key = "IsForbidPythonCheck";
                // False when the key is missing or its text does not parse.
                var value = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }
                _isForbidPythonCheck = value;

                return value;
            }
        }

        /// <summary>
        /// 是否启用CvpMk的开关，默认true
        /// </summary>
        public bool IsEnableCvpMk
        {
            get
            {
                if (_isEnableCvpMk.HasValue)
                {
                    return _isEnableCvpMk.Value;
                }

                string key = "IsEnableCvpMk";
                // True by default; a present value that fails to parse makes it false.
                var value = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }
                _isEnableCvpMk = value;

                return value;
            }
        }

        /// <summary>
        /// 禁用2052的XML导出
        /// 默认值 true
        /// 是否禁用导出 Export2052Xml 导出功能
        /// </summary>
        public bool IsDisabledExport2052Xml
        {
            get
            {
                if (_isDisabledExport2052Xml.HasValue)
                {
                    return _isDisabledExport2052Xml.Value;
                }
                string key = "IsDisabledExport2052Xml";
                // Defaults to true, so the property reports the export as disabled unless the key
                // is present and parses as false.
                bool value = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }
                this._isDisabledExport2052Xml = value;
                return value ;
            }
        }

        /// <summary>
        /// 禁用旧移动流程报表清理功能
        /// </summary>
        public bool IsForbidMoveRptClean
        {
            get
            {
                if (_isForbidMoveRptClean.HasValue)
                {
                    return _isForbidMoveRptClean.Value;
                }

                string key = "IsForbidMoveRptClean";
                // False unless the key is present and parses as true.
                var value = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }
                _isForbidMoveRptClean = value;

                return value;
            }
        }

        /// <summary>
        /// BP站点的URL，在appSettings节中配置BPSiteUrl，默认为空
        /// </summary>
        public string BPSiteUrl
        {
            get
            {
                if (_bPSiteUrl != null)
                    return _bPSiteUrl;

                // An empty string rather than null is cached when the key is missing, which keeps
                // the non-null cache test above satisfied on later reads.
                var siteUrl = string.Empty;
                // The key comes from the BPSiteUrl_AppSetting field; there is no null guard on
                // CommonConfiguration here.
                if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(BPSiteUrl_AppSetting))
                {
                    siteUrl = this.CommonConfiguration.AppSettings.Settings[BPSiteUrl_AppSetting].Value;
                }
                this._bPSiteUrl = siteUrl;
                return siteUrl;
            }
        }

        /// <summary>
        /// 从BP取数据时，每批读取的记录数，默认20000
        /// </summary>
        public int BPSiteRowCount
        {
            get
            {
                // There is no cache check: the setting is read and parsed on every access, and the
                // backing field is overwritten each time.
                var value = 20000;
                if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(BPSiteRowCount_AppSetting))
                {
                    // Example: 5000 gives 5000 and 5k gives 0; nothing clamps the result, so zero
                    // and negative numbers pass through.
                    int.TryParse(this.CommonConfiguration.AppSettings.Settings[BPSiteRowCount_AppSetting].Value, out value);
                }
                this._bPSiteRowCount = value;
                return value;
            }
        }

        /// <summary>
        /// 每次打印数据时，打印数据条数，默认100
        /// </summary>
        public int BPSitePrintItemCount
        {
            get
            {
                // Read on every access like BPSiteRowCount; default 100, and a present non-numeric
                // value gives 0.
                var value = 100;
                if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(BPSitePrintItemCount_AppSetting))
                {
                    int.TryParse(this.CommonConfiguration.AppSettings.Settings[BPSitePrintItemCount_AppSetting].Value, out value);
                }
                this._bPSitePrintItemCount = value;
                return value;
            }
        }

        /// <summary>
        /// 是否启用【组织控制条件方案】引用自【业务领域隔离】，默认是false
        /// </summary>
        public bool IsEnableOrgCondDistinct
        {
            get
            {
                if (_isEnableOrgCondDistinct.HasValue)
                {
                    return _isEnableOrgCondDistinct.Value;
                }
                string key = "IsEnableOrgCondDistinct";
                // False unless the key is present with text that parses as true.
                var value = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }
                this._isEnableOrgCondDistinct = value;
                return value;
            }
        }

        /// <summary>
        /// 是否云体验环境
        /// </summary>
        public bool IsCloudExperienceEvn
        {
            get
            {
                if (_isCloudExperienceEvn.HasValue)
                {
                    return _isCloudExperienceEvn.Value;
                }
                string key = "IsCloudExperienceEvn";
                // False when the configuration or the key is missing.
                var value = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }
                _isCloudExperienceEvn = value;
                return value;
            }
        }

        /// <summary>
        /// iERP域名地址
        /// </summary>
        public string IERPDemainUrl
        {
            get
            {
                if (_ierpDemainUrl != null)
                    return _ierpDemainUrl;

                string key = "IERPDemainUrl";
                // The built-in default is used only when the key is absent; a key present with an
                // empty value yields an empty string, which is cached.
                var value = "https://ierptest.example/";
                // There is no null guard on CommonConfiguration here.
                if (this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    value = this.CommonConfiguration.AppSettings.Settings[key].Value;
                }
                return _ierpDemainUrl=value;
            }
        }

        /// <summary>
        /// 启动部门隔离组织
        /// </summary>
        public bool IsStartDepartmentOrgIsolation
        {
            get
            {
                if (_isStartDepartmentOrgIsolation.HasValue)
                {
                    return _isStartDepartmentOrgIsolation.Value;
                }
                string key = "IsStartDepartmentOrgIsolation";
                // True by default; a present value that fails to parse gives false.
                var value = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }
                this._isStartDepartmentOrgIsolation = value;
                return value;
            }
        }
        /// <summary>
        /// Switch with a true default, cached after the first read like the others.
        /// </summary>
        public bool IsFlexColListDefaultDsp
        {
            get
            {
                if (_isFlexColListDefaultDsp.HasValue)
                {
                    return _isFlexColListDefaultDsp.Value;
                }
                string key = "IsFlexColListDefaultDsp";
                var value = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }
                this._isFlexColListDefaultDsp = value;
                return value;
            }
        }
        public string OfficeWeb365PrintInfoParam
        {
            get
            {
                // The cache test calls the IsNullOrEmptyOrWhiteSpace extension rather than using
                // the null check of the other string getters.
                if (!_officeWeb365PrintInfoParam.IsNullOrEmptyOrWhiteSpace()) return _officeWeb365PrintInfoParam;
                // The default text is "4"; the value is handed on as a string and never parsed
                // here.
                var fontSize = "4";
                string key = "OfficeWeb365PrintInfoParam";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    fontSize = CommonConfiguration.AppSettings.Settings[key].Value;
                }

                return _officeWeb365PrintInfoParam = fontSize;
            }
        }

        /// <summary>
        /// 是否禁用导出功能
        /// 默认 false
        /// </summary>
        public bool IsDisablePreInsertExport
        {
            get
            {
                if (_isDisablePreInsertExport.HasValue)
                {
                    return _isDisablePreInsertExport.Value;
                }
                string key = "IsDisablePreInsertExport";
                // False when the configuration or the key is missing or the text does not parse.
                var isDisableExport = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out isDisableExport);
                }
                this._isDisablePreInsertExport = isDisableExport;
                return isDisableExport;
            }
        }

        /// <summary>
        /// 隐私政策更新后的版本号，用于判断用户是否同意隐私政策
        /// </summary>
        public string PrivacyPolicyVersion
        {
            get
            {
                if (_privacyPolicyVersion != null) return _privacyPolicyVersion;
                // The default is "3.0". The value stays text and is not parsed as a number.
                var privacyPolicyVersion = "3.0";
                string key = "PrivacyPolicyVersion";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    privacyPolicyVersion = CommonConfiguration.AppSettings.Settings[key].Value;
                }

                return _privacyPolicyVersion = privacyPolicyVersion;
            }
        }

        /// <summary>
        /// 是否开启WebAPI白名单，默认true
        /// </summary>
        public bool IsEnableWebAPIOpWhiteList
        {
            get
            {
                if (_isEnableWebAPIOpWhiteList.HasValue)
                {
                    return _isEnableWebAPIOpWhiteList.Value;
                }
                // True by default; only a value that parses as false, or text that fails to parse,
                // disables it.
                bool value = true;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsEnableWebAPIOpWhiteList"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["IsEnableWebAPIOpWhiteList"].Value, out value);
                }

                return (_isEnableWebAPIOpWhiteList=value).Value;
            }
        }
        /// <summary>
        /// 是否开启WebAPI黑名单，默认是false
        /// </summary>
        public bool IsEnableWebAPIOpBlackList
        {
            get
            {
                if (_isEnableWebAPIOpBlackList.HasValue)
                {
                    return _isEnableWebAPIOpBlackList.Value;
                }
                // This switch is read independently of the whitelist one; nothing here stops both
                // from being true.
                bool value = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsEnableWebAPIOpBlackList"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["IsEnableWebAPIOpBlackList"].Value, out value);
                }

                return (_isEnableWebAPIOpBlackList=value).Value;
            }
        }

        /// <summary>
        /// 隐私政策更新后的版本号，用于判断用户是否同意隐私政策
        /// </summary>
        public string GuarddPrivacyPolicyVersion
        {
            get
            {
                if (_GuardprivacyPolicyVersion != null) return _GuardprivacyPolicyVersion;
                // Kept in its own cache field, separate from PrivacyPolicyVersion, with its own
                // default of "1.0".
                var privacyPolicyVersion = "1.0";
                // The key is GuardPrivacyPolicyVersion, which is spelt differently from the
                // property name, so the file must use this spelling.
                string key = "GuardPrivacyPolicyVersion";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    privacyPolicyVersion = CommonConfiguration.AppSettings.Settings[key].Value;
                }

                return _GuardprivacyPolicyVersion = privacyPolicyVersion;
            }
        }
        /// <summary>
        /// 相关Guard守护进程创建时使用此指定版本号
        /// </summary>
        public string GuardLoadBOSVersion
        {
            get
            {
                if (_GuardLoadBOSVersion != null) return _GuardLoadBOSVersion;
                // An empty string is returned when the key is unset, and it is cached because the
                // test above only checks for null.
                var strLoadNewBos = string.Empty;
                string key= "GuardLoadBOSVersion";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    strLoadNewBos = CommonConfiguration.AppSettings.Settings[key].Value;
                }

                return _GuardLoadBOSVersion = strLoadNewBos;
            }
        }

        /// <summary>
        /// 批量打印-打印票据编辑允许打印的最大单据数，0表示不限制
        /// </summary>
        public int MaxNotePrintBillCount
        {
            get
            {
                if (_maxNotePrintBillCount.HasValue)
                {
                    return _maxNotePrintBillCount.Value;
                }
                string key = "MaxNotePrintBillCount";
                // 0 is the default, and a present but unparseable value also gives 0; negative
                // numbers pass through unchanged.
                var value = 0;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (_maxNotePrintBillCount=value).Value;
            }
        }

        /// <summary>
        /// 用于限制用于打印的进程的物理内存的最大值，单位MB
        /// </summary>
        public int OfficeWorkingSetMaxSize
        {
            get
            {
                if (_officeWorkingSetMaxSize.HasValue)
                {
                    return _officeWorkingSetMaxSize.Value;
                }
                string key = "OfficeWorkingSetMaxSize";
                // The default is 500 MB when the key is missing.
                int value = 500;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                    // Example: 0, -10, or non-numeric text that parsed to 0 all fall back to 500;
                    // 800 stays 800.
                    if (value <= 0) value = 500;
                }

                return (_officeWorkingSetMaxSize=value).Value;
            }
        }

        /// <summary>
        /// 是否禁止新增python插件
        /// </summary>
        public bool IsForbidNewPythonPlugIn
        {
            get
            {
                if (_isForbidNewPythonPlugIn.HasValue)
                {
                    return _isForbidNewPythonPlugIn.Value;
                }
                string key = "IsForbidNewPythonPlugIn";
                var value = false;
                // There is no null guard on CommonConfiguration; false when the key is absent or
                // does not parse.
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (_isForbidNewPythonPlugIn = value).Value;
            }
        }

        /// <summary>
        /// 是否禁止编辑python插件
        /// </summary>
        public bool IsForbidEditPythonPlugIn
        {
            get
            {
                if (_isForbidEditPythonPlugIn.HasValue)
                {
                    return _isForbidEditPythonPlugIn.Value;
                }
                string key = "IsForbidEditPythonPlugIn";
                var value = false;
                // Same pattern as IsForbidNewPythonPlugIn, with its own key and cache field.
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (_isForbidEditPythonPlugIn = value).Value;
            }
        }

        /// <summary>
        /// 是否允许使用云IDE，默认false
        /// </summary>
        public bool IsAllowCloudIDE
        {
            get
            {
                if (_isAllowCloudIDE.HasValue) return _isAllowCloudIDE.Value;
                // False unless the key is present and parses as true.
                bool value = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("IsAllowCloudIDE"))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings["IsAllowCloudIDE"].Value, out value);
                }
                this._isAllowCloudIDE = value;
                return value;
            }
        }

        /// <summary>
        /// Reads the key CloudIDEV9Url, which does not match the property name; an empty string is
        /// returned and cached when it is absent.
        /// </summary>
        public string CloudIDEUrl
        {
            get
            {
                if (_CloudIDEUrl != null) return _CloudIDEUrl;
                string value = "";
                string key = "CloudIDEV9Url";
                // There is no null guard on CommonConfiguration here.
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    value = CommonConfiguration.AppSettings.Settings[key].Value;
                }
                _CloudIDEUrl = value;
                return value;
            }
        }

        /// <summary>
        /// Switch with a false default, cached after the first read.
        /// </summary>
        public bool IsF8DisableZeroOrg
        {
            get
            {
                if (_isF8DisableZeroOrg.HasValue)
                {
                    return _isF8DisableZeroOrg.Value;
                }
                string key = "IsF8DisableZeroOrg";
                var value = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (_isF8DisableZeroOrg = value).Value;
            }
        }
        /// <summary>
        /// False when the configuration or the key is missing or the text does not parse.
        /// </summary>
        public bool IsLookupSearchUseWith
        {
            get
            {
                if (_isLookupSearchUseWith.HasValue) return _isLookupSearchUseWith.Value;
                var key = "IsLookupSearchUseWith";

                var isUseWith = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out isUseWith);
                }
                this._isLookupSearchUseWith = isUseWith;
                return isUseWith;
            }
        }

        /// <summary>
        /// Integer read from the BuildQueryBDSqlFromLimit key and cached in _buildBDSqlFromLimit;
        /// the default is 0.
        /// </summary>
        public int BuildQueryBDSqlFromLimit
        {
            get
            {
                if (_buildBDSqlFromLimit.HasValue)
                {
                    return _buildBDSqlFromLimit.Value;
                }
                string key = "BuildQueryBDSqlFromLimit";
                var value = 0;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    // Non-numeric text gives 0, the same as the default, and negative values are
                    // not clamped.
                    int.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (_buildBDSqlFromLimit = value).Value;
            }
        }
        /// <summary>
        /// There is no cache test: the key is read on every access, and the field is overwritten
        /// each time.
        /// </summary>
        public int CompressRateLimit {
            get
            {
                string key = "CompressRateLimit";
                // Default 20; a present non-numeric value gives 0.
                int value = 20;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[key].Value,out value);
                }
                return _compressRateLimit = value;
            }
        }

        public string CqMarketQueryApiApp
        {
            get
            {
                // Unlike the other getters, this one overwrites its field only when the key
                // exists; without the key it returns whatever the field already holds. The key is
                // re-read on every access.
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("CqMarketQueryApiApp"))
                {
                    _cqMarketQueryApiApp = CommonConfiguration.AppSettings.Settings["CqMarketQueryApiApp"].Value;
                }
                return _cqMarketQueryApiApp;
            }
        }

        public string CqMarketGenerApiOrder
        {
            get
            {
                // Same overwrite-only-when-present pattern as CqMarketQueryApiApp.
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("CqMarketGenerApiOrder"))
                {
                    _cqMarketGenerApiOrder = CommonConfiguration.AppSettings.Settings["CqMarketGenerApiOrder"].Value;
                }
                return _cqMarketGenerApiOrder;
            }
        }

        public string CqMarketServerAddress
        {
            get
            {
                // Same overwrite-only-when-present pattern; the field keeps its earlier content
                // when the key is missing.
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains("CqMarketServerAddress"))
                {
                    _cqMarketServerAddress = CommonConfiguration.AppSettings.Settings["CqMarketServerAddress"].Value;
                }
                return _cqMarketServerAddress;
            }
        }

        /// <summary>
        /// 使用物理索引：优化前“CreateDtlTableKey”方法逻辑
        /// </summary>
        public bool UseOldCompositePkValidator
        {
            get
            {
                if (_useOldCompositePkValidator.HasValue)
                {
                    return _useOldCompositePkValidator.Value;
                }
                string key = "UseOldCompositePkValidator";
                // False when the configuration or the key is missing or the text does not parse.
                var value = false;
                if (CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }
                _useOldCompositePkValidator = value;
                return value;
            }
        }

        /// <summary>
        /// 兼容旧版：若没有启用索引，则默认使用优化前“CreateDtlTableKey”方法逻辑
        /// </summary>
        public bool NoTempTableCompositePkValidator
        {
            get
            {
                if (_noTempTableCompositePkValidator.HasValue)
                {
                    return _noTempTableCompositePkValidator.Value;
                }

                string key = "NoTempTableCompositePkValidator";
                var value = false;
                // Unlike UseOldCompositePkValidator, this getter does not check
                // CommonConfiguration for null before the lookup.
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }
                _noTempTableCompositePkValidator = value;
                return value;
            }
        }
    }
}
