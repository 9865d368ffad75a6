/*
 * Exposes individual appSettings values as typed properties, and reads two lists from the
 * packageConfig section. Every property passes its key to GetUrl, GetBool or GetInt, or reads it
 * raw through GetAppSettingItemValue. Those helpers fall back to a fixed default when the value is
 * missing or cannot be parsed. Properties with a backing nullable field read the value on first
 * access and keep it for the life of the instance, so later changes to the settings are not seen.
 * Properties without a field read the setting again on every access.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS
{
    /// <summary>
    /// 其余配置项（appSettings中的同名项），以及packageConfig配置节中的集合
    /// </summary>
    public partial class KDConfiguration
    {
        /// <summary>
        /// 包配置节的名称
        /// </summary>
        public const string PackageConfigSectionName = "packageConfig";

        /// <summary>
        /// Lazily filled caches, one per cached property: null (or no value for nullable types)
        /// means not read yet, and once set a field is never cleared here.
        /// </summary>
        private bool? _IsManagementSite;
        private string _ManagementSiteUrl;
        private string _MicrosoftSchemasUrl;
        private int? _StackTraceLevel;
        private int? _SyncRCacheSeconds;
        private bool? _OpenLogModel;
        private bool? _CloseLogOfHostFolderFlg;
        private string _KingdeeKiotUrl;
        private int? _ExpParseLimit;
        private string _FileServerSiteUrl;
        private bool? _ImportEff_IgnoreRowFilter;
        private bool? _IsShowBarIcon;
        private bool? _IsShowInnerTitle;
        private string _MCloudOpenAPI;
        private string _MCloudDomain;
        private string _KingdeeCloudAccountUrl;
        private string _VelvaLiaPathUrl;
        private string _KnowLedgeUrl;
        private string _CloudKnowLedgeUrl;
        private string _IAlleTraGateWays;
        private string _LinkCEOCloudGetwayAPI;
        private string _KingdeeApiUrl;
        private bool? _IsFileConvert;
        private bool? _IsOfficeFileConvert;
        private string _MQModel;

        /// <summary>
        /// 消息队列的方式（MSMQ或CLOUDMQ），默认CLOUDMQ
        /// </summary>
        public string MQModel
        {
            // The ?? assignment runs GetUrl only while the field is null; since GetUrl never
            // returns null for a non-null default, the first result sticks.
            get { return this._MQModel ?? (this._MQModel = this.GetUrl("MQModel", "CLOUDMQ")); }
        }

        /// <summary>
        /// 云盘开放接口的地址（以/结尾），默认本机
        /// </summary>
        public string KingdeeApiUrl
        {
            // A configured value is returned trimmed but otherwise as written, so the trailing
            // slash described above is not enforced here.
            get { return this._KingdeeApiUrl ?? (this._KingdeeApiUrl = this.GetUrl("KingdeeApiUrl", "http://127.0.0.1/")); }
        }

        /// <summary>
        /// 是否启用文件转换（Excel预览），默认否
        /// </summary>
        public bool IsFileConvert
        {
            // The cast unwraps the nullable; it cannot fail because the ?? branch always stores a
            // concrete bool before the value is unwrapped.
            get { return (bool)(this._IsFileConvert ?? (this._IsFileConvert = this.GetBool("IsFileConvert", false))); }
        }

        /// <summary>
        /// 是否启用Office文件转换（Office文档预览），默认否
        /// </summary>
        public bool IsOfficeFileConvert
        {
            get { return (bool)(this._IsOfficeFileConvert ?? (this._IsOfficeFileConvert = this.GetBool("IsOfficeFileConvert", false))); }
        }

        /// <summary>
        /// 知识库（帮助）服务的地址，默认本机
        /// </summary>
        public string KnowLedgeUrl
        {
            get { return this._KnowLedgeUrl ?? (this._KnowLedgeUrl = this.GetUrl("KnowLedgeUrl", "http://127.0.0.1/")); }
        }

        /// <summary>
        /// 云知识站点的地址；未配置时为空串（不用云知识）
        /// </summary>
        public string CloudKnowLedgeUrl
        {
            // An empty-string default is still non-null, so "not configured" is cached too and the
            // setting is not read again.
            get { return this._CloudKnowLedgeUrl ?? (this._CloudKnowLedgeUrl = this.GetUrl("CloudKnowLedgeUrl", string.Empty)); }
        }

        /// <summary>
        /// 云网关的地址（以/结尾），默认本机
        /// </summary>
        public string IAlleTraGateWays
        {
            get { return this._IAlleTraGateWays ?? (this._IAlleTraGateWays = this.GetUrl("IAlleTraGateWays", "http://127.0.0.1/")); }
        }

        /// <summary>
        /// 云评价网关的地址，默认本机
        /// </summary>
        public string LinkCEOCloudGetwayAPI
        {
            get { return this._LinkCEOCloudGetwayAPI ?? (this._LinkCEOCloudGetwayAPI = this.GetUrl("LinkCEOCloudGetwayAPI", "http://127.0.0.1/")); }
        }

        /// <summary>
        /// 云平台开放接口的地址（以/结尾，调用方在后面接接口路径），默认本机
        /// </summary>
        public string MCloudOpenAPI
        {
            get { return this._MCloudOpenAPI ?? (this._MCloudOpenAPI = this.GetUrl("MCloudOpenAPI", "http://127.0.0.1/")); }
        }

        /// <summary>
        /// 云平台站点的域名地址（不以/结尾），默认本机
        /// </summary>
        public string MCloudDomain
        {
            // Unlike the neighbouring URLs this default has no trailing slash, so callers must add
            // their own separator.
            get { return this._MCloudDomain ?? (this._MCloudDomain = this.GetUrl("MCloudDomain", "http://127.0.0.1")); }
        }

        /// <summary>
        /// 云账号服务的地址（以/结尾），默认本机
        /// </summary>
        public string KingdeeCloudAccountUrl
        {
            get { return this._KingdeeCloudAccountUrl ?? (this._KingdeeCloudAccountUrl = this.GetUrl("KingdeeCloudAccountUrl", "http://127.0.0.1/")); }
        }

        /// <summary>
        /// 云之家开放接口的地址（以/结尾），默认本机
        /// </summary>
        public string VelvaLiaPathUrl
        {
            get { return this._VelvaLiaPathUrl ?? (this._VelvaLiaPathUrl = this.GetUrl("VelvaLiaPathUrl", "http://127.0.0.1/")); }
        }

        /// <summary>
        /// 过滤条件表达式解析的项数上限，默认500
        /// </summary>
        public int ExpParseLimit
        {
            // A non-numeric or out-of-range value such as "abc" or "99999999999" fails
            // int.TryParse, so the value becomes 500; a parsed 0 or negative number is kept as is.
            get { return (int)(this._ExpParseLimit ?? (this._ExpParseLimit = this.GetInt("ExpParseLimit", 500))); }
        }

        /// <summary>
        /// 本站点的地址（未配置时为空串）
        /// </summary>
        public string CurrentSiteUrl
        {
            // Not cached: each access reads the setting again, and a null result becomes an empty
            // string.
            get { return this.GetAppSettingItemValue("CurrentSiteUrl") ?? string.Empty; }
        }

        /// <summary>
        /// 计算站点的地址（未配置时为空串）
        /// </summary>
        public string ComputeSiteUrl
        {
            get { return this.GetAppSettingItemValue("ComputeSiteUrl") ?? string.Empty; }
        }

        /// <summary>
        /// 是否把计算请求交给计算站点，默认否
        /// </summary>
        public bool UseComputeSiteUrl
        {
            // Not cached, so a changed setting takes effect on the next read.
            get { return this.GetBool("UseComputeSiteUrl", false); }
        }

        /// <summary>
        /// 引出时每个文件的单据行数（0为不拆分文件）
        /// </summary>
        public int BillCountPerExportFile
        {
            // Zero is the default returned when the value is missing or not an integer.
            get { return this.GetInt("BillCountPerExportFile", 0); }
        }

        /// <summary>
        /// 引出时每个文件的报表数（0为不拆分文件）
        /// </summary>
        public int ReportCountPerExportFile
        {
            get { return this.GetInt("ReportCountPerExportFile", 0); }
        }

        /// <summary>
        /// 是否启用云之家协同，默认否
        /// </summary>
        public bool VelvaLiaCosmic
        {
            get { return this.GetBool("VelvaLiaCosmic", false); }
        }

        /// <summary>
        /// 桌面客户端一次套打的最多页数，默认1000
        /// </summary>
        public int MaxNotePrintPage
        {
            get { return this.GetInt("MaxNotePrintPage", 1000); }
        }

        /// <summary>
        /// 递归的层数上限，默认100
        /// </summary>
        public int RecursionLevelLimit
        {
            get { return this.GetInt("RecursionLevelLimit", 100); }
        }

        /// <summary>
        /// 是否启用流式布局设置（FluidSetting），默认否
        /// </summary>
        public bool FluidSeting
        {
            get { return this.GetBool("FluidSeting", false); }
        }

        /// <summary>
        /// 是否对上传做客户端IP校验（内网地址经控制台白名单校验），默认否
        /// </summary>
        public bool IsKDYFUpLoadControl
        {
            get { return this.GetBool("IsKDYFUpLoadControl", false); }
        }

        /// <summary>
        /// 控制台服务的地址（以/结尾，调用方在后面接接口路径），默认本机
        /// </summary>
        public string ConsoleUrl
        {
            // Not cached, unlike most URL properties above; each call re-reads and trims the
            // value.
            get { return this.GetUrl("ConsoleUrl", "http://127.0.0.1/"); }
        }

        /// <summary>
        /// 许可管理站点的地址，默认本机
        /// </summary>
        public string LicManagementSiteUrl
        {
            get { return this.GetUrl("LicManagementSiteUrl", "http://127.0.0.1/"); }
        }

        /// <summary>
        /// 云之家授权回调的地址（调用方未给出时用），未配置时为空串
        /// </summary>
        public string KingdeeHubRedirectUri
        {
            // Whitespace-only values also yield the empty string, because GetUrl treats them as
            // missing.
            get { return this.GetUrl("KingdeeHubRedirectUri", string.Empty); }
        }

        /// <summary>
        /// 社区站点的地址（以/结尾，调用方在后面接页面路径），默认本机
        /// </summary>
        public string KingdeeClubUrl
        {
            get { return this.GetUrl("KingdeeClubUrl", "http://127.0.0.1/"); }
        }

        /// <summary>
        /// 文件服务器站点的地址（未配置时为空串）
        /// </summary>
        public string FileServerSiteUrl
        {
            // Unlike GetUrl, the raw value is neither trimmed nor checked for whitespace; only
            // null becomes empty, and that empty result is cached.
            get { return this._FileServerSiteUrl ?? (this._FileServerSiteUrl = this.GetAppSettingItemValue("FileServerSiteUrl") ?? string.Empty); }
        }

        /// <summary>
        /// 引入时是否忽略行过滤（系统参数未设置时的取值），默认否
        /// </summary>
        public bool ImportEff_IgnoreRowFilter
        {
            get { return (bool)(this._ImportEff_IgnoreRowFilter ?? (this._ImportEff_IgnoreRowFilter = this.GetBool("ImportEff_IgnoreRowFilter", false))); }
        }

        /// <summary>
        /// 菜单项是否显示图标，默认否
        /// </summary>
        public bool IsShowBarIcon
        {
            get { return (bool)(this._IsShowBarIcon ?? (this._IsShowBarIcon = this.GetBool("IsShowBarIcon", false))); }
        }

        /// <summary>
        /// 是否显示单据体内的标题，默认否
        /// </summary>
        public bool IsShowInnerTitle
        {
            get { return (bool)(this._IsShowInnerTitle ?? (this._IsShowInnerTitle = this.GetBool("IsShowInnerTitle", false))); }
        }

        /// <summary>
        /// 人脸识别服务的地址
        /// </summary>
        public string KingdeeKiotUrl
        {
            get { return this._KingdeeKiotUrl ?? (this._KingdeeKiotUrl = this.GetAppSettingItemValue("KingdeeKiotUrl") ?? string.Empty); }
        }

        /// <summary>
        /// 是否产品管理站点（管理站点不写业务日志）
        /// </summary>
        public bool IsManagementSite
        {
            // Parsed with bool.TryParse, so only "true" or "false" (any letter case) count; values
            // such as "1" or "yes" give false.
            get { return (bool)(this._IsManagementSite ?? (this._IsManagementSite = this.GetBool("IsManagementSite", false))); }
        }

        /// <summary>
        /// 管理站点的地址
        /// </summary>
        public string ManagementSiteUrl
        {
            get { return this._ManagementSiteUrl ?? (this._ManagementSiteUrl = this.GetAppSettingItemValue("ManagementSiteUrl") ?? string.Empty); }
        }

        /// <summary>
        /// CDO配置项名称的前缀（Web邮件发送用）
        /// </summary>
        public string MicrosoftSchemasUrl
        {
            get
            {
                if (this._MicrosoftSchemasUrl == null)
                {
                    string value = this.GetAppSettingItemValue("MicrosoftSchemasUrl");
                    // Missing or whitespace-only values use the default prefix, while a configured
                    // value is kept untrimmed, unlike GetUrl.
                    this._MicrosoftSchemasUrl = string.IsNullOrWhiteSpace(value) ? "http://schemas.microsoft.com/" : value;
                }
                return this._MicrosoftSchemasUrl;
            }
        }

        /// <summary>
        /// 异常信息中堆栈的详细程度，100为输出全部堆栈
        /// </summary>
        public int StackTraceLevel
        {
            // Default 0 when unset or unparsable; the value is cached after the first read.
            get { return (int)(this._StackTraceLevel ?? (this._StackTraceLevel = this.GetInt("StackTraceLevel", 0))); }
        }

        /// <summary>
        /// 本地缓存与Redis同步版本的间隔秒数，默认300
        /// </summary>
        public int SyncRCacheSeconds
        {
            // Cached after the first read, so a changed interval needs a new instance to take
            // effect.
            get { return (int)(this._SyncRCacheSeconds ?? (this._SyncRCacheSeconds = this.GetInt("SyncRCacheSeconds", 300))); }
        }

        /// <summary>
        /// 是否输出按日志模式记录的信息
        /// </summary>
        public bool OpenLogModel
        {
            get { return (bool)(this._OpenLogModel ?? (this._OpenLogModel = this.GetBool("OpenLogModel", false))); }
        }

        /// <summary>
        /// 是否关闭宿主目录下的日志
        /// </summary>
        public bool CloseLogOfHostFolderFlg
        {
            get { return (bool)(this._CloseLogOfHostFolderFlg ?? (this._CloseLogOfHostFolderFlg = this.GetBool("CloseLogOfHostFolderFlg", false))); }
        }

        /// <summary>
        /// 包配置节中配置的业务服务（接口名 -> 服务端类型）
        /// </summary>
        public List<KeyValuePairElement> GetAllBusinessServices()
        {
            // The section is read again on every call; a missing section or collection yields a
            // fresh empty list instead of null.
            PackageConfigSection section = this.GetPackageConfigSection();
            // Cast copies the configuration elements into a new list, so callers may change the
            // list without touching the section's collection.
            return section == null || section.BusinessServices == null
                ? new List<KeyValuePairElement>()
                : section.BusinessServices.Cast<KeyValuePairElement>().ToList();
        }

        /// <summary>
        /// 包配置节中的业务提示服务器设置项
        /// </summary>
        public List<KeyValuePairElement> GetBizTipsServerSetting()
        {
            PackageConfigSection section = this.GetPackageConfigSection();
            return section == null || section.BizTipsServerSetting == null
                ? new List<KeyValuePairElement>()
                : section.BizTipsServerSetting.Cast<KeyValuePairElement>().ToList();
        }

        private PackageConfigSection GetPackageConfigSection()
        {
            // Returns null when CommonConfiguration is null, when the section is absent, or when
            // the section is not a PackageConfigSection (the as cast).
            return this.CommonConfiguration == null ? null : this.CommonConfiguration.GetSection(PackageConfigSectionName) as PackageConfigSection;
        }

        private bool GetBool(string key, bool defaultValue)
        {
            bool value;
            // bool.TryParse returns false for null input, so a missing key yields defaultValue as
            // well as an unparsable one.
            return bool.TryParse(this.GetAppSettingItemValue(key), out value) ? value : defaultValue;
        }

        private string GetUrl(string key, string defaultValue)
        {
            string value = this.GetAppSettingItemValue(key);
            return string.IsNullOrWhiteSpace(value) ? defaultValue : value.Trim();
        }

        private int GetInt(string key, int defaultValue)
        {
            int value;
            // int.TryParse returns false on null, on non-digits and on overflow, and in each case
            // the default is used.
            return int.TryParse(this.GetAppSettingItemValue(key), out value) ? value : defaultValue;
        }
    }
}
