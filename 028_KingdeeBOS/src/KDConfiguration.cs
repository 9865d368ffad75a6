/*
 * Exposes application settings as typed, lazily cached properties on a partial class. Every getter
 * except the two image-list and SimpleLoginApp ones follows the same path. It checks a nullable or
 * reference backing field, and on the first call it looks up a key in
 * CommonConfiguration.AppSettings.Settings. It then parses the text with bool.TryParse or
 * int.TryParse, or takes it as a string, falls back to a built-in default when the key is absent,
 * and stores the result. The key is either a literal in the getter or comes from a matching
 * *_AppSetting member. Some getters first check that CommonConfiguration is non-null; the rest
 * dereference it directly, so for those it must be set before the first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS
{
    /// <summary>
    /// K/3 Cloud 的配置
    /// </summary>
    public partial class KDConfiguration
    {
        /// <summary>
        /// 后台管理员登录，限制在什么IP范围之内进行登录，默认不限制
        /// </summary>
        public List<string> LoginAdminIP
        {
            // Builds the admin login address list on first access and caches it. The test is for
            // null rather than for an empty list, so an empty list produced by a missing key is
            // cached too, and every later call returns that same list instance, including any
            // changes a caller makes to it.
            get
            {
                // A non-null field means the settings were already read for this instance; later
                // edits to the settings are not picked up.
                if (this._LoginAdminIP != null)
                {
                    return this._LoginAdminIP;
                }

                // Starts empty, so a missing key, or a value with no usable entries, returns an
                // empty list rather than null.
                List<string> list = new List<string>();
                string text = "LoginAdminIP";
                // The key is matched against AllKeys with LINQ Contains, which uses ordinary
                // case-sensitive string equality.
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    // The value is read only after the key is known to exist, so the indexer
                    // lookup here always finds an element.
                    string value = CommonConfiguration.AppSettings.Settings[text].Value;
                    // Splits on commas only. An empty value splits into a single empty entry,
                    // which the emptiness check below skips.
                    string[] array = value.Split(new char[]
                    {
                        ','
                    });

                    // Reads at most the first two entries. For "a,b,c" the count is 2 and "c" is
                    // dropped; for "a" the count is 1 and a single address is returned.
                    for (int count = (array.Length > 2) ? 2 : array.Length, i = 0; i < count; i++)
                    {
                        // Emptiness is tested before trimming. So "a, b" yields "a" and "b", but
                        // an entry made only of spaces passes the test and is stored as an empty
                        // string after Trim.
                        if (!string.IsNullOrEmpty(array[i]))
                        {
                            list.Add(array[i].Trim());
                        }
                    }
                }

                // The assignment expression stores the list in the cache field and returns it in
                // one step.
                return this._LoginAdminIP = list;
            }
        }
        /// <summary>
        /// 是否根据许可自动同步云之家登录
        /// </summary>
        public bool IsAutoSyncVelvaLiaByLic
        {
            // Same lazy pattern with a nullable bool field, where null stands for "not yet read".
            // The default is false when the key is missing.
            get
            {
                if (this._IsAutoSyncVelvaLiaByLic != null)
                {
                    // The cast unboxes the cached value. It is reached only after the null test,
                    // so it cannot throw here.
                    return (bool)this._IsAutoSyncVelvaLiaByLic;
                }

                string text = "IsAutoSyncVelvaLiaByLic";
                bool value = false;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    // bool.TryParse accepts "true" or "false" in any letter case. Any other text,
                    // such as "1" or "yes", makes it write false into value, replacing the
                    // default.
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[text].Value, out value);
                }

                // Wraps the result in a nullable, stores it and casts it back, so the settings are
                // consulted at most once per instance.
                return (bool)(this._IsAutoSyncVelvaLiaByLic = new bool?(value));
            }
        }
        /// <summary>
        /// 允许外部用户
        /// </summary>
        public string IsAllowExternalUser
        {
            // Returns the raw setting text without parsing it. A missing key caches string.Empty,
            // which is non-null, so the lookup is not repeated on later calls.
            get
            {
                if (this._IsAllowExternalUser != null)
                {
                    return this._IsAllowExternalUser;
                }

                string value = string.Empty;
                // The key name comes from the IsAllowExternalUser_AppSetting member rather than a
                // literal, so changing that member changes which setting is read.
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(this.IsAllowExternalUser_AppSetting))
                {
                    value = CommonConfiguration.AppSettings.Settings[this.IsAllowExternalUser_AppSetting].Value;
                }

                return this._IsAllowExternalUser = value;
            }
        }
        /// <summary>
        /// 允许检查重试次数
        /// </summary>
        public int AllowedSendMsgCount
        {
            // Retry count with a default of 3. If the key is present but its value is not an
            // integer, int.TryParse writes 0. For example, "abc" yields 0 rather than 3, while "5"
            // yields 5.
            get
            {
                if (this._AllowedSendMsgCount != null)
                {
                    return (int)this._AllowedSendMsgCount;
                }

                int value = 3;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(this.AllowedSendMsgCount_AppSetting))
                {
                    // Negative or zero numbers are accepted as they are; this getter applies no
                    // range check.
                    int.TryParse(CommonConfiguration.AppSettings.Settings[this.AllowedSendMsgCount_AppSetting].Value, out value);
                }

                return (int)(this._AllowedSendMsgCount = new int?(value));
            }
        }
        /// <summary>
        /// 是否更新组织、用户信息到YZJ 
        /// </summary>
        public bool IsUpdateQUAVOVANInfo
        {
            // Unlike most flags here, the default is true, so a missing key enables the behaviour.
            // A present key with text that fails to parse, such as "yes", turns it off, because
            // TryParse resets value to false.
            get
            {
                if (this._IsUpdateQUAVOVANInfo != null)
                {
                    return (bool)this._IsUpdateQUAVOVANInfo;
                }

                string text = "IsUpdateQUAVOVANInfo";
                bool value = true;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[text].Value, out value);
                }

                return (bool)(this._IsUpdateQUAVOVANInfo = new bool?(value));
            }
        }
        /// <summary>
        /// 允许云之家登录使用多账套
        /// </summary>
        public bool IsAllowMutilDCForVelvaLia
        {
            // Flag keyed through IsAllowMutilDCForVelvaLia_AppSetting, defaulting to false.
            // Unparsable text also gives false, the same as a missing key.
            get
            {
                if (this._IsAllowMutilDCForVelvaLia != null)
                {
                    return (bool)this._IsAllowMutilDCForVelvaLia;
                }

                bool value = false;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(this.IsAllowMutilDCForVelvaLia_AppSetting))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[this.IsAllowMutilDCForVelvaLia_AppSetting].Value, out value);
                }

                return (bool)(this._IsAllowMutilDCForVelvaLia = new bool?(value));
            }
        }
        /// <summary>
        /// 是否显示所有的系统消息（包括已读该提示信息）
        /// </summary>
        public bool IsShowAllXTMessage
        {
            // Literal-key flag, defaulting to false. The result is cached after the first read.
            get
            {
                if (this._IsShowAllXTMessage != null)
                {
                    return (bool)this._IsShowAllXTMessage;
                }

                string text = "IsShowAllXTMessage";
                bool value = false;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[text].Value, out value);
                }

                return (bool)(this._IsShowAllXTMessage = new bool?(value));
            }
        }
        /// <summary>
        ///  请求云之家API的MainAppId
        /// </summary>
        public string VelvaLiaCloudAppId
        {
            // Guards against a null CommonConfiguration. With none set, the built-in default is
            // returned and cached, and a configuration assigned later is never consulted by this
            // property.
            get
            {
                if (this._VelvaLiaCloudAppId != null)
                {
                    return this._VelvaLiaCloudAppId;
                }

                string value = "<VELVALIA_APP_ID>";
                // The && short-circuits, so AppSettings is touched only when CommonConfiguration
                // exists.
                if (this.CommonConfiguration != null && CommonConfiguration.AppSettings.Settings.AllKeys.Contains(this.VelvaLiaCloudAppId_AppSetting))
                {
                    value = CommonConfiguration.AppSettings.Settings[this.VelvaLiaCloudAppId_AppSetting].Value;
                }

                return this._VelvaLiaCloudAppId = value;
            }
        }
        /// <summary>
        ///  启动记录日志 结合企微 日志 配置文件和数据库
        /// </summary>
        public bool IsStartWriteDebugLog
        {
            // Debug-log switch, defaulting to false. Only text that parses as true enables it.
            get
            {
                if (this._IsStartWriteDebugLog != null)
                {
                    return (bool)this._IsStartWriteDebugLog;
                }

                string text = "IsStartWriteDebugLog";
                bool value = false;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[text].Value, out value);
                }

                return (bool)(this._IsStartWriteDebugLog = new bool?(value));
            }
        }
        /// <summary>
        ///  登录后显示信息提示框
        /// </summary>
        public bool IsShowLoggedInMessage
        {
            // Flag for the post-login message, defaulting to false and cached after the first
            // read.
            get
            {
                if (this._IsShowLoggedInMessage != null)
                {
                    return (bool)this._IsShowLoggedInMessage;
                }

                string text = "IsShowLoggedInMessage";
                bool value = false;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[text].Value, out value);
                }

                return (bool)(this._IsShowLoggedInMessage = new bool?(value));
            }
        }
        /// <summary>
        ///  立即下推/后台排程下推位移值  
        /// </summary>
        public int BatchPushAsyncShiftValue
        {
            // Integer shift value, defaulting to 100. Text that fails to parse gives 0, not 100.
            // For example, "1O0" with a letter O yields 0.
            get
            {
                if (this._BatchPushAsyncShiftValue != null)
                {
                    return (int)this._BatchPushAsyncShiftValue;
                }

                string text = "BatchPushAsyncShiftValue";
                int value = 100;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[text].Value, out value);
                }

                return (int)(this._BatchPushAsyncShiftValue = new int?(value));
            }
        }
        /// <summary>
        /// SQLServer并行查询最大线程数，0为不限制其他的值将限制最大线程数
        /// </summary>
        public int DbQueryParallelMaxThreads
        {
            // Defaults to 0, which the summary describes as no thread limit. Unparsable text also
            // yields 0, so it behaves the same as a missing key.
            get
            {
                if (this._DbQueryParallelMaxThreads != null)
                {
                    return (int)this._DbQueryParallelMaxThreads;
                }

                string text = "DbQueryParallelMaxThreads";
                int value = 0;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[text].Value, out value);
                }

                return (int)(this._DbQueryParallelMaxThreads = new int?(value));
            }
        }
        /// <summary>
        /// 是否开启服务配置：启用单据业务流程测算数据升级任务服务
        /// </summary>
        public bool IsEnabelBFDataUpgrade
        {
            // The cache field and property names differ from the key that is read, so
            // configuration files must use the key spelled below.
            get
            {
                if (this._IsEnabelBFDataUpgrade != null)
                {
                    return (bool)this._IsEnabelBFDataUpgrade;
                }

                string key = "IsEnableBusinessFlowDataUpgrade";
                bool value = false;
                // Both the null guard and the lookup go through this.CommonConfiguration, so a
                // missing configuration object yields the false default instead of throwing.
                if (this.CommonConfiguration != null && this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (bool)(this._IsEnabelBFDataUpgrade = new bool?(value));
            }
        }
        /// <summary>
        /// 撤销正在使用的思路（是否是旧的配置文件中包含管理员控制台的，或者切换数据库的功能）
        /// </summary>
        public bool IsUndoAdminConsole
        {
            // Flag with a literal key and no null guard on CommonConfiguration. The default is
            // false.
            get
            {
                if (this._IsUndoAdminConsole != null)
                {
                    return (bool)this._IsUndoAdminConsole;
                }

                string key = "IsUndoAdminConsole";
                bool value = false;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (bool)(this._IsUndoAdminConsole = new bool?(value));
            }
        }
        /// <summary>
        /// 是否检验操作权限：如果行数据没有操作权限导致表单设置控制失效
        /// </summary>
        public bool IsUpdateFieldValidatePermission
        {
            // The backing field starts with a lower-case letter, unlike its neighbours. Any code
            // clearing the cache must use that exact name.
            get
            {
                if (this._isUpdateFieldValidatePermission != null)
                {
                    return (bool)this._isUpdateFieldValidatePermission;
                }

                string key = "IsUpdateFieldValidatePermission";
                bool value = false;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (bool)(this._isUpdateFieldValidatePermission = new bool?(value));
            }
        }
        /// <summary>
        /// 服务端下载文件请求超时时间
        /// </summary>
        public int FileServerDownloadTimeout
        {
            // Download timeout with a default of 90. Non-numeric text gives 0. The value is
            // returned unchanged, so any unit conversion is left to the caller.
            get
            {
                if (this._FileServerDownloadTimeout != null)
                {
                    return (int)this._FileServerDownloadTimeout;
                }

                string text = "FileServerDownloadTimeout";
                int value = 90;
                if (this.CommonConfiguration != null && this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    int.TryParse(this.CommonConfiguration.AppSettings.Settings[text].Value, out value);
                }

                return (int)(this._FileServerDownloadTimeout = new int?(value));
            }
        }
        /// <summary>
        /// 是否按上下文数据库ID加载MQ消息
        /// </summary>
        public bool IsLoadMQMessageByContextDbId
        {
            // Guarded flag, defaulting to false. With no CommonConfiguration, false is cached
            // permanently for this instance.
            get
            {
                if (this._IsLoadMQMessageByContextDbId != null)
                {
                    return (bool)this._IsLoadMQMessageByContextDbId;
                }

                string key = "IsLoadMQMessageByContextDbId";
                bool value = false;
                if (this.CommonConfiguration != null && this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (bool)(this._IsLoadMQMessageByContextDbId = new bool?(value));
            }
        }
        /// <summary>
        /// 优化配置,Robot执行周期
        /// </summary>
        public int RobotCycle
        {
            // Robot cycle with a default of 0. Missing, non-numeric and explicit "0" values all
            // produce the same result.
            get
            {
                if (this._RobotCycle != null)
                {
                    return (int)this._RobotCycle;
                }

                string key = "RobotCycle";
                int value = 0;
                if (this.CommonConfiguration != null && this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    int.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (int)(this._RobotCycle = new int?(value));
            }
        }
        /// <summary>
        /// 品牌资源键
        /// </summary>
        public string BrandResourceKey
        {
            // The null guard uses this.CommonConfiguration, while the read uses the bare property.
            // Both refer to the same member, so the guard covers the read.
            get
            {
                if (this._BrandResourceKey != null)
                {
                    return this._BrandResourceKey;
                }

                string value = "";
                if (this.CommonConfiguration != null && this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(this.BrandResourceKey_AppSetting))
                {
                    value = CommonConfiguration.AppSettings.Settings[this.BrandResourceKey_AppSetting].Value;
                }

                return this._BrandResourceKey = value;
            }
        }
        /// <summary>
        /// 是否允许人脸登录
        /// </summary>
        public bool IsAllowFaceLogin
        {
            // Guarded flag, defaulting to false. Only text that parses as true enables face login.
            get
            {
                if (this._IsAllowFaceLogin != null)
                {
                    return (bool)this._IsAllowFaceLogin;
                }

                string key = "IsAllowFaceLogin";
                bool value = false;
                if (this.CommonConfiguration != null && this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (bool)(this._IsAllowFaceLogin = new bool?(value));
            }
        }
        /// <summary>
        /// 是否发送用户使用体验数据
        /// </summary>
        public bool SendUserBehaviorData
        {
            // Defaults to true, so sending stays on unless a key is present. A present key with
            // unparsable text disables it.
            get
            {
                if (this._SendUserBehaviorData != null)
                {
                    return (bool)this._SendUserBehaviorData;
                }

                string key = "SendUserBehaviorData";
                bool value = true;
                if (this.CommonConfiguration != null && this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (bool)(this._SendUserBehaviorData = new bool?(value));
            }
        }
        /// <summary>
        /// 是否使用旧版的控制台
        /// </summary>
        public bool IsOldMainConsole
        {
            // Guarded flag, defaulting to false, for choosing the older console.
            get
            {
                if (this._IsOldMainConsole != null)
                {
                    return (bool)this._IsOldMainConsole;
                }

                string key = "IsOldMainConsole";
                bool value = false;
                if (this.CommonConfiguration != null && this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (bool)(this._IsOldMainConsole = new bool?(value));
            }
        }
        /// <summary>
        /// 不登录中的历史用户管理
        /// </summary>
        public bool IsNotLoginUserByHistory
        {
            // Guarded flag, defaulting to false, cached once read.
            get
            {
                if (this._IsNotLoginUserByHistory != null)
                {
                    return (bool)this._IsNotLoginUserByHistory;
                }

                string key = "IsNotLoginUserByHistory";
                bool value = false;
                if (this.CommonConfiguration != null && this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (bool)(this._IsNotLoginUserByHistory = new bool?(value));
            }
        }
        /// <summary>
        /// 不显示多特色登录界面
        /// </summary>
        public bool IsNotShowCharacteristicGate
        {
            // Guarded flag, defaulting to false. True suppresses the characteristic gate screen,
            // as the name states.
            get
            {
                if (this._IsNotShowCharacteristicGate != null)
                {
                    return (bool)this._IsNotShowCharacteristicGate;
                }

                string key = "IsNotShowCharacteristicGate";
                bool value = false;
                if (this.CommonConfiguration != null && this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (bool)(this._IsNotShowCharacteristicGate = new bool?(value));
            }
        }
        /// <summary>
        /// 是否禁止广播消息
        /// </summary>
        public bool IsForbidBroadcast
        {
            // Guarded flag, defaulting to false. True forbids broadcast messages.
            get
            {
                if (this._IsForbidBroadcast != null)
                {
                    return (bool)this._IsForbidBroadcast;
                }

                string key = "IsForbidBroadcast";
                bool value = false;
                if (this.CommonConfiguration != null && this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (bool)(this._IsForbidBroadcast = new bool?(value));
            }
        }
        /// <summary>
        /// 是否解密SI控件的参数
        /// </summary>
        public bool IsDecryptSISqlParameter
        {
            // Defaults to true. Decryption stays enabled unless the key is present with a value
            // other than one that parses as true.
            get
            {
                if (this._IsDecryptSISqlParameter != null)
                {
                    return (bool)this._IsDecryptSISqlParameter;
                }

                string key = "IsDecryptSISqlParameter";
                bool value = true;
                if (this.CommonConfiguration != null && this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (bool)(this._IsDecryptSISqlParameter = new bool?(value));
            }
        }
        /// <summary>
        /// 统一用户部署环境
        /// </summary>
        public string SSOModuleFilter
        {
            // String setting read through SSOModuleFilter_AppSetting, with string.Empty as the
            // default and no null guard on CommonConfiguration.
            get
            {
                if (this._SSOModuleFilter != null)
                {
                    return this._SSOModuleFilter;
                }

                string value = string.Empty;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(this.SSOModuleFilter_AppSetting))
                {
                    value = CommonConfiguration.AppSettings.Settings[this.SSOModuleFilter_AppSetting].Value;
                }

                return this._SSOModuleFilter = value;
            }
        }
        /// <summary>
        /// 是否推送工作报告，即允许上传业务数据
        /// </summary>
        public bool IsPushWorkReport
        {
            // Defaults to true. A missing configuration object or missing key leaves report
            // pushing enabled.
            get
            {
                if (this._IsPushWorkReport != null)
                {
                    return (bool)this._IsPushWorkReport;
                }

                string key = "IsPushWorkReport";
                bool value = true;
                if (this.CommonConfiguration != null && this.CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(this.CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (bool)(this._IsPushWorkReport = new bool?(value));
            }
        }
        /// <summary>
        /// 数据中心获取年度报表数据的URL地址
        /// </summary>
        public string AnnualReportDataUrl { 
            // String setting read through AnnualReportDataUrl_AppSetting. The empty-string default
            // means callers can test for string.Empty to detect an unset address.
            get {
                if (this._AnnualReportDataUrl != null)
                {
                    return this._AnnualReportDataUrl;
                }

                string value = string.Empty;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(this.AnnualReportDataUrl_AppSetting))
                {
                    value = CommonConfiguration.AppSettings.Settings[this.AnnualReportDataUrl_AppSetting].Value;
                }

                return this._AnnualReportDataUrl = value;
            } 
        }
        /// <summary>
        /// 年度报表站点的URL地址
        /// </summary>
        public string AnnualReportSiteUrl
        {
            // Same lookup as AnnualReportDataUrl, but through AnnualReportSiteUrl_AppSetting, with
            // its own cache field.
            get
            {
                if (this._AnnualReportSiteUrl != null)
                {
                    return this._AnnualReportSiteUrl;
                }

                string value = string.Empty;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(this.AnnualReportSiteUrl_AppSetting))
                {
                    value = CommonConfiguration.AppSettings.Settings[this.AnnualReportSiteUrl_AppSetting].Value;
                }

                return this._AnnualReportSiteUrl = value;
            }
        }
        /// <summary>
        /// 使用资源文件的绝对路径，不启动多环境
        /// </summary>
        public bool UseResAbsolutePath { 
            // Bool flag whose key comes from UseResAbsolutePath_AppSetting instead of a literal,
            // defaulting to false.
            get {
                if (this._UseResAbsolutePath != null)
                {
                    return (bool)this._UseResAbsolutePath;
                }

                string key = UseResAbsolutePath_AppSetting;
                bool value = false;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (bool)(this._UseResAbsolutePath = new bool?(value));
            } 
        }
        /// <summary>
        /// H5在线查看允许的图片类型
        /// </summary>
        public string AllowOnLineViewImgTypeListForH5
        {
            // Pipe-separated list of extensions with leading dots. A configured value replaces the
            // whole built-in list rather than adding to it.
            get
            {
                if (this._AllowOnLineViewImgTypeListForH5 != null)
                {
                    return this._AllowOnLineViewImgTypeListForH5;
                }

                string value = ".bmp|.dib|.gif|.ico|.jfif|.jpe|.jpeg|.jpg|.png";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(this.AllowOnLineViewImgTypeListForH5_AppSetting))
                {
                    value = CommonConfiguration.AppSettings.Settings[this.AllowOnLineViewImgTypeListForH5_AppSetting].Value;
                }

                // Lowercased after the source is chosen, so a configured ".PNG|.JPG" is cached and
                // returned as ".png|.jpg".
                return this._AllowOnLineViewImgTypeListForH5 = value.ToLowerInvariant();
            }
        }
        /// <summary>
        /// SL在线查看允许的图片类型
        /// </summary>
        public string AllowOnLineViewImgTypeListForSL
        {
            // Not read from settings and not cached. It returns the same fixed lowercase list on
            // every call.
            get
            {
                return ".png|.jpg|.jpeg".ToLowerInvariant();
            }
        }
        /// <summary>
        /// 客户端是否接收广告信息
        /// </summary>
        public bool ReceiveAdvertisement
        {
            // Defaults to true. It has no null guard, so CommonConfiguration must be set before
            // the first read.
            get
            {
                if (this._ReceiveAdvertisement != null)
                {
                    return (bool)this._ReceiveAdvertisement;
                }

                string key = "ReceiveAdvertisement";
                bool value = true;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(key))
                {
                    bool.TryParse(CommonConfiguration.AppSettings.Settings[key].Value, out value);
                }

                return (bool)(this._ReceiveAdvertisement = new bool?(value));
            }
        }
        /// <summary>
        /// 获取重定向页面内的应用
        /// </summary>
        public string SimpleLoginApp
        {
            // Unlike the other string settings, this getter keeps no cache field. It reads the
            // settings on every call, so later changes to them are visible here.
            get
            {
                string textByKeyFromStrKeyProperty = string.Empty; ;
                // Uses the literal key text both for the existence check and for the indexer, so
                // the two must stay identical.
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains("SimpleLoginApp"))
                {
                    textByKeyFromStrKeyProperty = CommonConfiguration.AppSettings.Settings["SimpleLoginApp"].Value;
                }

                return textByKeyFromStrKeyProperty;
            }
        }

        /// <summary>
        /// 获取灰度广告链接
        /// </summary>
        public string AdvertisementUrl
        {
            // A present key replaces the built-in address even when its value is empty, so an
            // empty setting yields an empty string rather than the default.
            get
            {
                if (this._AdvertisementUrl != null)
                {
                    return this._AdvertisementUrl;
                }

                string text = "AdvertisementUrl";
                string value = "https://api.cloudvendor.example/kdcinformations";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    value = CommonConfiguration.AppSettings.Settings[text].Value;
                }

                return this._AdvertisementUrl = value;
            }
        }

        /// <summary>
        /// 数据云开放平台域名
        /// </summary>
        public string DataCloudOpenKingdeeDoman
        {
            // The key text matches the property name, while the cache field is named
            // _DataCloudOpenKingdeeUrl. Resetting the cache means clearing that field.
            get
            {
                if (this._DataCloudOpenKingdeeUrl != null)
                {
                    return this._DataCloudOpenKingdeeUrl;
                }

                string text = "DataCloudOpenKingdeeDoman";
                string value = "https://data.open.cloudvendor.example/";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    value = CommonConfiguration.AppSettings.Settings[text].Value;
                }

                return this._DataCloudOpenKingdeeUrl = value;
            }
        }

        /// <summary>
        /// 批零管理中心项目跳转路径
        /// </summary>
        public string PosManagementCenterPath
        {
            // Default is a relative path beginning with a slash. A configured value is returned
            // exactly as written, with no slash added or removed.
            get
            {
                if (this._PosManagementCenterPath != null)
                {
                    return this._PosManagementCenterPath;
                }

                string text = "PosManagementCenterPath";
                string value = "/kdgdata/pos";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    value = CommonConfiguration.AppSettings.Settings[text].Value;
                }

                return this._PosManagementCenterPath = value;
            }
        }

        /// <summary>
        /// ISV数据库请求域名
        /// </summary>
        public string ISVApiRequestHost
        {
            // The default includes the scheme. A configured value is used verbatim, so it should
            // carry a scheme in the same way.
            get
            {
                if (this._ISVApiRequestHost != null)
                {
                    return this._ISVApiRequestHost;
                }

                string text = "ISVApiRequestHost";
                string value = "https://bj1-api.cloudvendor.example";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    value = CommonConfiguration.AppSettings.Settings[text].Value;
                }

                return this._ISVApiRequestHost = value;
            }
        }

        /// <summary>
        /// ISV数据库扩展应用请求api
        /// </summary>
        public string ISVExtendApi
        {
            // The default is a path beginning with a slash and carrying no host, which sets it
            // apart from ISVApiRequestHost.
            get
            {
                if (this._ISVExtendApi != null)
                {
                    return this._ISVExtendApi;
                }

                string text = "ISVExtendApi";
                string value = "/amkapi/app/alletraRecommendAppList";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    value = CommonConfiguration.AppSettings.Settings[text].Value;
                }

                return this._ISVExtendApi = value;
            }
        }

        /// <summary>
        /// ISV数据库整合应用请求api
        /// </summary>
        public string ISVIntegrationApi
        {
            // Same pattern as ISVExtendApi, with its own literal key and path default.
            get
            {
                if (this._ISVIntegrationApi != null)
                {
                    return this._ISVIntegrationApi;
                }

                string text = "ISVIntegrationApi";
                string value = "/amkapi/app/alletraIntegratedRecommendAppList";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    value = CommonConfiguration.AppSettings.Settings[text].Value;
                }

                return this._ISVIntegrationApi = value;
            }
        }

        /// <summary>
        /// ISV数据库自研应用请求api
        /// </summary>
        public string ISVOwnApi
        {
            // Same pattern again. A present key with an empty value yields an empty path.
            get
            {
                if (this._ISVOwnApi != null)
                {
                    return this._ISVOwnApi;
                }

                string text = "ISVOwnApi";
                string value = "/amkapi/app/queryProductListBySwCode";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    value = CommonConfiguration.AppSettings.Settings[text].Value;
                }

                return this._ISVOwnApi = value;
            }
        }

        /// <summary>
        /// 云平台域名
        /// </summary>
        public string CloudPlatformHostname
        {
            // The default here is a bare host name without a scheme, unlike ISVApiRequestHost.
            get
            {
                if (this._CloudPlatformHostname != null)
                {
                    return this._CloudPlatformHostname;
                }

                string text = "CloudPlatformHostname";
                string value = "api.cloudvendor.example";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    value = CommonConfiguration.AppSettings.Settings[text].Value;
                }

                return this._CloudPlatformHostname = value;
            }
        }

        /// <summary>
        /// 云平台ID
        /// </summary>
        public string CloudClientId
        {
            // A present key replaces the built-in default, even with an empty value. The result is
            // cached after the first read.
            get
            {
                if (this._CloudClientId != null)
                {
                    return this._CloudClientId;
                }

                string text = "CloudClientId";
                string value = "<CLOUD_CLIENT_ID>";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    value = CommonConfiguration.AppSettings.Settings[text].Value;
                }

                return this._CloudClientId = value;
            }
        }

        /// <summary>
        /// 云平台口令
        /// </summary>
        public string CloudClientSecret
        {
            // Read once and cached like the other strings. A present key overrides the built-in
            // default.
            get
            {
                if (this._CloudClientSecret != null)
                {
                    return this._CloudClientSecret;
                }

                string text = "CloudClientSecret";
                string value = "<CLOUD_CLIENT_SECRET>";
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    value = CommonConfiguration.AppSettings.Settings[text].Value;
                }

                return this._CloudClientSecret = value;
            }
        }

        /// <summary>
        /// 首次同步数据间隔
        /// </summary>
        public int InformationStartInterval
        {
            // First-sync interval with a default of 5. Non-numeric text gives 0.
            get
            {
                if (this._InformationStartInterval != null)
                {
                    return (int)this._InformationStartInterval;
                }

                string text = "InformationStartInterval";
                int value = 5;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[text].Value, out value);
                }

                return (int)(this._InformationStartInterval = new int?(value));
            }
        }

        /// <summary>
        /// 同步数据间隔
        /// </summary>
        public int InformationSynchroInterval
        {
            // Repeat-sync interval with a default of 20. Like the other integer settings, text
            // that fails to parse gives 0, not the default.
            get
            {
                if (this._InformationSynchroInterval != null)
                {
                    return (int)this._InformationSynchroInterval;
                }

                string text = "InformationSynchroInterval";
                int value = 20;
                if (CommonConfiguration.AppSettings.Settings.AllKeys.Contains(text))
                {
                    int.TryParse(CommonConfiguration.AppSettings.Settings[text].Value, out value);
                }

                return (int)(this._InformationSynchroInterval = new int?(value));
            }
        }
    }
}
