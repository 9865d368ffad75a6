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

        private bool? _IsManagementSite;
        private string _ManagementSiteUrl;
        private string _MicrosoftSchemasUrl;
        private int? _StackTraceLevel;
        private int? _SyncRCacheSeconds;
        private bool? _OpenLogModel;
        private bool? _CloseLogOfHostFolderFlg;
        private string _KingdeeKiotUrl;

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
            get { return (int)(this._StackTraceLevel ?? (this._StackTraceLevel = this.GetInt("StackTraceLevel", 0))); }
        }

        /// <summary>
        /// 本地缓存与Redis同步版本的间隔秒数，默认300
        /// </summary>
        public int SyncRCacheSeconds
        {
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
            PackageConfigSection section = this.GetPackageConfigSection();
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
            return this.CommonConfiguration == null ? null : this.CommonConfiguration.GetSection(PackageConfigSectionName) as PackageConfigSection;
        }

        private bool GetBool(string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(this.GetAppSettingItemValue(key), out value) ? value : defaultValue;
        }

        private int GetInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(this.GetAppSettingItemValue(key), out value) ? value : defaultValue;
        }
    }
}
