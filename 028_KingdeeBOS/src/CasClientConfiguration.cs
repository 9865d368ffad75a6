/*
 * Provides the CAS client settings, read from an XML file in App_Data and cached in static fields
 * for the whole process. GetConfig reads the file name from the CasAuthCfg app setting,
 * deserializes the first casClientConfig element, keeps its raw XML and starts a file watcher.
 * When the file changes, watcher_Changed clears every cache and calls GetConfig again, which
 * reloads the file and replaces the watcher. GetDynaConfig builds one extra copy of the settings
 * for each requested server URL prefix from the cached XML. Until a file loads, callers get a
 * default instance that holds only the constructor's defaults.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml;
using System.Xml.Serialization;
using System.Configuration;
using System.Reflection;
using Kingdee.BOS.Log;
using Kingdee.BOS.Configuation;
using System.Collections.Concurrent;

namespace Kingdee.BOS
{
    /// <summary>
    /// XmlSerializer creates this type from an element named casClientConfig, and each public
    /// property maps to one attribute of that element.
    /// </summary>
    [Serializable, XmlRoot("casClientConfig")]
    public class CasClientConfiguration
    {
        /// <summary>
        /// These constants are both XML attribute names and, for the prefix, the name inside the
        /// %casServerUrlPrefix% token that GetCasMethodUrl expands.
        /// </summary>
        public const string CAS_SERVER_LOGIN_URL = "casServerLogin";

        public const string CAS_SERVER_URL_PREFIX = "casServerUrlPrefix";

        public const string CAS_SERVER_VALIDATE = "casServerValidate";

        public const string CAS_SERVER_LOGOUT = "casServerLogout";

        /// <summary>
        /// Set while watcher_Changed runs, so a change event that arrives during a reload returns
        /// at once instead of starting a second reset.
        /// </summary>
        private static volatile bool _configChanging = false;
        //default
        private static CasClientConfiguration _defaultInstance = new CasClientConfiguration();
        //configfile
        private static volatile CasClientConfiguration _instance = null;  
        //current config file watcher
        private static FileSystemWatcher _configWatcher = null;

        private string _CasServerUrlPrefix = string.Empty;

        private string _CasServerLoginUrl = string.Empty;

        private string _CasServerValidate = string.Empty;

       
        private string _CasServerLogout = string.Empty;

        [XmlAttribute(CAS_SERVER_URL_PREFIX)]
        public string CasServerUrlPrefix
        {
            get
            {
                string url = this._CasServerUrlPrefix;
                // Only one trailing slash is removed: "abc/" gives "abc" and "abc//" gives "abc/".
                url = url.EndsWith("/") ? url.Substring(0, url.Length-1) : url;
                return url;
            }
            set { this._CasServerUrlPrefix = value; }
        }

        [XmlAttribute(CAS_SERVER_LOGIN_URL)]
        public string CasServerLoginUrl
        {
            get 
            {
                string url = this._CasServerLoginUrl;
                // The stored value may contain the prefix token, so "%casServerUrlPrefix%/login"
                // with a prefix of "p/" returns "p/login".
                url =this.GetCasMethodUrl(url);
                return url;
            }
            set { this._CasServerLoginUrl = value; }
        }

        [XmlAttribute(CAS_SERVER_VALIDATE)]
        public string CasServerValidate
        {
            get 
            {
                string url = this._CasServerValidate;
                url = this.GetCasMethodUrl(url);
                return url;
            }
            set { this._CasServerValidate = value; }
        }

        [XmlAttribute(CAS_SERVER_LOGOUT)]
        public string CasServerLogout
        {
            get 
            {
                string url = this._CasServerLogout;
                url = this.GetCasMethodUrl(url);
                return url;
            }
            set { this._CasServerLogout = value; }
        }

        /// <summary>
        /// Deserializes a whole casClientConfig element; attributes that are absent keep the values
        /// set by the parameterless constructor.
        /// </summary>
        public static CasClientConfiguration Load(string responseXml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CasClientConfiguration));
            
            using (System.IO.StringReader reader = new System.IO.StringReader(responseXml))
            {
               return (CasClientConfiguration)serializer.Deserialize(reader);
            }
        }

        [XmlAttribute("ssoSchema")]  //与CC相比新增属性
        public string SSOSchema { get; set; }
        
        [XmlAttribute("serverName")] 
        public string ServerName { get; set; }

        [XmlAttribute("bridgePage")] 
        public string BridgePage { get; set; }

        [XmlAttribute("defSubApp")]  
        public string DefSubApp { get; set; }

        [XmlAttribute("defPageName")]  
        public string DefPageName { get; set; }

        [XmlAttribute("subRootPath")]  
        public string SubRootPath { get; set; }

        [XmlAttribute("renew", DataType = "boolean")] 
        public bool AllowRenew { get; set; }

        [XmlAttribute("singleSignOut", DataType = "boolean")] 
        public bool SingleSignOut { get; set; }

        [XmlAttribute("ticketExpires", DataType = "int")] 
        public int TicketExpires { get; set; }

        [XmlAttribute("kdCacheExpires", DataType ="int")]
        public int KDCacheExpires { get; set; }

        [XmlAttribute("dataCenterManualSelected", DataType = "boolean")] 
        public bool DataCenterManualSelected { get; set; }

        [XmlAttribute("dataCenterSelectedPage")] 
        public string DataCenterSelectedPage { get; set; }

        [XmlAttribute("dataCenterDefaultID")] 
        public string DataCenterDefaultID { get; set; }

        [XmlAttribute("dataCenterDefaultName")] 
        public string DataCenterDefaultName { get; set; }
        [XmlAttribute("dataCenterDefaultLCID", DataType = "int")]
        public int DataCenterDefaultLCID { get; set; }

        [XmlAttribute("allowDebug", DataType = "boolean")] 
        public bool AllowDebug { get; set; }

        [XmlAttribute("enabled", DataType = "boolean")] 
        public bool Enabled { get; set; }

        [XmlAttribute("loginPatterns")]  
        public string LoginPatterns { get; set; }

        [XmlAttribute("logoutPatterns")]  
        public string LogoutPatterns { get; set; }

        [XmlAttribute("dynaCasParamKey")] 
        public string DynaCasParamKey { get; set; }

        [XmlAttribute("dynaCasParamDecryptKey")]  
        public string DynaCasParamDecryptKey { get; set; }

        [XmlAttribute("dynaCasParamDefaultSingleSignOut", DataType="boolean")] 
        public bool DynaCasParamDefaultSingleSignOut { get; set; }

        [XmlAttribute("enableAuthoritys")] 
        public string EnableAuthoritys { get; set; }

        [XmlAttribute("allowCustomUseDefLoginUI", DataType="boolean")] 
        public bool AllowCustomUseDefLoginUI { get; set; }

        [XmlAttribute("customLoginUI")] 
        public string CustomLoginUI { get; set; }

        /// <summary>
        /// Raw XML of the last loaded element, kept so GetDynaConfig can build fresh copies without
        /// reading the file again; empty until a load succeeds.
        /// </summary>
        private static string _casCfgXml = string.Empty; //casCfgXml
        /// <summary>
        /// Per-prefix copies, keyed by the exact prefix string passed to GetDynaConfig with the
        /// default case-sensitive comparer.
        /// </summary>
        private static ConcurrentDictionary<string, CasClientConfiguration> _casPrefixConfigs = new ConcurrentDictionary<string, CasClientConfiguration>();

        static CasClientConfiguration()
        {
            // With an empty prefix this is just GetConfig, so the first use of the type loads the
            // file and starts the watcher.
            GetDynaConfig(string.Empty,"imccas.config");    //激活文件监视器或修改库配置值
        }

        public CasClientConfiguration()
        {
            // XmlSerializer calls this constructor before it sets attributes, so these three
            // values stay in place whenever the XML leaves them out.
            this.SubRootPath = "alletra";//默认云环境
            this.DefSubApp = "html5";
            this.DefPageName = "index.aspx";//默认云环境
        }

        public bool IsEmpty()
        {
            bool isEmptyPrefix = false;
            // Tests the trimmed getter, so a prefix of "/" becomes "" and counts as empty.
            isEmptyPrefix = string.IsNullOrWhiteSpace(this.CasServerUrlPrefix);
            return isEmptyPrefix;
        }

        private string GetCasMethodUrl(string url)
        {
            // Uses the trimmed prefix, so a token followed by "/" does not produce a double slash
            // when the prefix ends in one.
            return url.Replace(string.Format("%{0}%", CAS_SERVER_URL_PREFIX), this.CasServerUrlPrefix);
        }

        #region 监控文件变化

        //监控配置文件变化
        private static void WatchConfigFile(string filter)
        {
            string configBasePath = string.Empty;
            try
            {
                configBasePath = GetConfigBaseFullPath();
                if (Directory.Exists(configBasePath))
                {
                    // Watches only files in App_Data that match the filter, and only their Changed
                    // events.
                    FileSystemWatcher config = new FileSystemWatcher(configBasePath, filter);
                    config.EnableRaisingEvents = true;
                    config.Changed += new FileSystemEventHandler(watcher_Changed);
                    // The exchange keeps just one live watcher, so repeated loads do not pile up
                    // handlers.
                    FileSystemWatcher oldWatcher = System.Threading.Interlocked.Exchange(ref _configWatcher, config);
                    if (oldWatcher != null)
                        oldWatcher.Dispose();
                }
            }
            catch (Exception exc)
            {
                // Failures are logged and swallowed; the settings still load, but later edits are
                // not picked up.
                Kingdee.BOS.Log.Logger.Info("BOS", string.Format("IMCCas.CasClientConfiguration.WatchConfigFile()\t{0}\\{1}\t{2}", configBasePath, filter, exc.Message));
            }
        }

        private static void watcher_Changed(object sender, FileSystemEventArgs e)
        {
            // The flag is volatile but is not locked, so two events that arrive at exactly the
            // same moment can both get past this check.
            if (_configChanging) return;

            string configFilePath = string.Empty;
            try
            {                
                _configChanging = true;
                //1. 重置缓存
                _defaultInstance = new CasClientConfiguration();
                _instance = null;
                _casCfgXml = string.Empty;
                _casPrefixConfigs.Clear();

                //2. 避免重复事件
                FileSystemWatcher watcher = sender as FileSystemWatcher;
                if (watcher != null)
                {
                    // Detaching stops this watcher from raising more events for the same edit; the
                    // reload below installs a new watcher.
                    watcher.Changed -= new FileSystemEventHandler(watcher_Changed);
                    configFilePath = string.Format("{0}\\{1}", watcher.Path, watcher.Filter);
                }

                //3. 触发一次加载，以捕获相关加载错误
                //  default filter
                CasClientConfiguration config = CasClientConfiguration.GetConfig();
                if(config != null && config.AllowDebug)
                    Kingdee.BOS.Log.Logger.Info("BOS", string.Format("IMCCas.CasClientConfiguration.watcher_Changed()\t{0}", configFilePath));
            }
            catch (Exception exc)
            {
                Kingdee.BOS.Log.Logger.Info("BOS", string.Format("IMCCas.CasClientConfiguration.watcher_Changed()\t{0}\t{1}\t{2}", configFilePath, exc.Message, exc.StackTrace));
            }
            finally
            {
                // Cleared in finally, so a failed reload does not block later change events.
                _configChanging = false;
            }
        }

        #endregion

        //获取CasClientConfiguartion节点内容
        public static CasClientConfiguration GetConfig(string configKey="")
        {
            //configKey {CustomName}.imccas.config
            try
            {
                if (_instance == null)
                {
                    // The app setting names the file; if it is blank, nothing loads and the
                    // default instance is returned.
                    string fliter  = KDConfiguration.Current.GetAppSettingItemValue("CasAuthCfg"); //web .config CasAuthCfg = imccas.config
                    if (!string.IsNullOrWhiteSpace(fliter))
                    {
                        string cfgfile = string.IsNullOrWhiteSpace(fliter) ? configKey : fliter;
                        ConfigXmlDocument doc = new System.Configuration.ConfigXmlDocument();
                        string path = GetConfigPath(cfgfile);
                        if (File.Exists(path))
                        {
                            // If the file does not exist, _instance stays null and the default is
                            // returned without an error.
                            doc.Load(path);//加载配置文件
                            //watch
                            WatchConfigFile(fliter);
                            //cfgXml
                            _casCfgXml = doc.GetElementsByTagName("casClientConfig").Item(0).OuterXml;
                            // If no casClientConfig element exists, Item(0) is null and the catch
                            // below logs the failure.
                            _instance = CasClientConfiguration.Load(_casCfgXml);
                            // This promotes the file settings to the default, so after a later
                            // reset that fails, callers still get this instance until the next
                            // reload builds a fresh default.
                            if (_instance != null && _defaultInstance.IsEmpty())
                                _defaultInstance = _instance;
                        }                        
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are logged rather than thrown, so callers always get an instance, the
                // default one if loading failed.
                Kingdee.BOS.Log.Logger.Error("BOS", "GetConfig", new CasConfigurationException(string.Format("App_Data\\{0} not found or wrong xml format.", configKey), exc));
            }

            // Returns the loaded file settings when there are any, otherwise the default.
            if (_instance == null) 
                return _defaultInstance;
            else
                return _instance;
        }

        //根据casServerUrlPrefix 动态获取配置
        public static CasClientConfiguration GetDynaConfig(string casPrefx,string configKey = "imccas.config") //各种客户化需求带来儒事的配置信息
        {
            CasClientConfiguration config = GetConfig(configKey);
            // Per-prefix copies need both a prefix and cached XML; otherwise the shared instance
            // from GetConfig is returned.
            if (!string.IsNullOrWhiteSpace(casPrefx) && !string.IsNullOrWhiteSpace(_casCfgXml))
            {
                if (!_casPrefixConfigs.TryGetValue(casPrefx, out config))
                { 
                    config = CasClientConfiguration.Load(_casCfgXml);
                    // Each copy is deserialized again from the XML, so changing it does not affect
                    // the shared instance.
                    config.CasServerUrlPrefix = casPrefx;
                    // For dynamic prefixes, the single sign-out flag comes from
                    // dynaCasParamDefaultSingleSignOut instead of singleSignOut.
                    config.SingleSignOut = config.DynaCasParamDefaultSingleSignOut;
                    _casPrefixConfigs[casPrefx] = config;
                }
            }

            // A cache entry found with a null value falls back to the shared configuration.
            if (config == null) config = GetConfig(configKey);
            return config;
        }

        public static void ClearDynaConfig(string casPrefx)
        {
            if (!string.IsNullOrWhiteSpace(casPrefx))
            {
                CasClientConfiguration config = null;
                // Removing a prefix that is not cached does nothing; the next GetDynaConfig for it
                // builds a new copy.
                if (!_casPrefixConfigs.TryRemove(casPrefx, out config))
                {
                    _casPrefixConfigs.TryRemove(casPrefx, out config);                    
                }
            }
        }
 
        private static string GetConfigBaseFullPath()
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
            // CodeBase is a URI, so its directory is turned back into a local path before the
            // parent folder is taken; an assembly in site\bin gives site\App_Data.
            string path = new System.Uri(System.IO.Path.GetDirectoryName(assembly.CodeBase)).LocalPath;
            return System.IO.Path.Combine(System.IO.Directory.GetParent(path).FullName, "App_Data");
        }

        private static string GetConfigPath(string configName)
        {
            string configBasePath = GetConfigBaseFullPath();
            return System.IO.Path.Combine(configBasePath, configName);
        }


        /// <summary>
        /// EnableAuthoritys is a semicolon-separated list compared without regard to case; an empty
        /// list allows every authority.
        /// </summary>
        public bool IsEnableAuthority(string authority)
        {
            bool authorityEnabled = true;
            if (!string.IsNullOrWhiteSpace(this.EnableAuthoritys))
            {
                // Once a list exists, a blank authority is always refused.
                if (string.IsNullOrWhiteSpace(authority))
                {
                    authorityEnabled = false;
                }
                else if (string.Format(" ;{0}; ", this.EnableAuthoritys).ToLowerInvariant().IndexOf(string.Format(";{0};", authority).ToLowerInvariant()) < 0)
                {
                    // With EnableAuthoritys "a;B", the search text is " ;a;b; ", so "b" matches
                    // ";b;" and "c" does not; spaces next to the separators count as part of an
                    // entry.
                    authorityEnabled = false;
                }

            }

            return authorityEnabled;
        }

    }

    /// <summary>
    /// Wraps load failures so they are logged with the App_Data file name as the message.
    /// </summary>
    public class CasConfigurationException : Exception
    {
        public CasConfigurationException(string message) : base(message)
        {

        }
        public CasConfigurationException(string message, Exception exception) : base(message, exception)
        {

        }
    }
}
