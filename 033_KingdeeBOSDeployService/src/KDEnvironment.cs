/*
 * Keeps the deployment environment settings (web servers, FTP and HTTP file servers, and a
 * database host held only in memory) as one static instance that is read from and written to an
 * XML file. Load deserializes the file, then fills a missing HTTP file server from the machine
 * name and a port in SiteInfo.xml, and a missing FTP server from two registry values, saving after
 * each. GetCurrentInstance loads on first use, while Current returns whatever was last loaded, so
 * it is null until Load, GetCurrentInstance or Initialize runs. SetFixConfig, called before
 * loading, sends both reads and writes to another path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Package.ProductModel;
using System.ServiceModel;
using System.Reflection;
using System.Web.Hosting;
using System.Xml.Linq;


namespace Kingdee.BOS.DeployService
{
    /// <summary>
    /// 服务器环境配置
    /// </summary>
    [Serializable]
    public class KDEnvironment
    {
        /// <summary>
        /// While null, the config property falls back to KDEnvironment.xml under AppDataDir.
        /// </summary>
        private static string fixConfig = null;

        /// <summary>
        /// 网站服务器列表
        /// </summary>
        [XmlElement("WebServer")]
        public List<WebHost> WebServers { get; set; }

        /// <summary>
        /// 数据库服务器
        /// </summary>
        [XmlIgnore]
        public DBHost DBServer { get; set; }

        /// <summary>
        /// FTP文件服务器
        /// </summary>
        [XmlElement("FTPFileServer")]
        public FTPFileServer FTPFileServer { get; set; }

        /// <summary>
        /// HTTP文件服务器
        /// </summary>
        [XmlElement("FileSite")]
        public HTTPServer HTTPFileServer { get; set; }

        /// <summary>
        /// Outside code reaches the instance only through the static members.
        /// </summary>
        private KDEnvironment() { }

        private static KDEnvironment _current;

        /// <summary>
        /// 当前环境对象
        /// </summary>
        public static KDEnvironment Current
        {
            get { return _current; }
        }

        /// <summary>
        /// 获取当前的环境，非web站点内创建新对象，web站点内获取当前实例
        /// </summary>
        /// <returns></returns>
        public static KDEnvironment GetCurrentInstance()
        {
            // Only the first call reads the file; later calls return the cached object, so later
            // edits to the file are seen only after Load or Initialize.
            if (_current == null)
            {
                Load();

            }
            return _current;
        }

        /// <summary>
        /// 获取配置文件路径
        /// </summary>
        private static string config
        {

            get
            {
                if(fixConfig!=null)
                {
                    return fixConfig;
                }
                return Path.Combine(AppDataDir, "KDEnvironment.xml");
            }
        }

        private static string AppDataDir
        {

            get
            {
                string appData = null;
                // Outside an ASP.NET host, App_Data is a sibling of the folder holding the
                // assembly from GetCallingAssembly, e.g. C:\Site\bin\X.dll gives C:\Site\App_Data.
                if (!HostingEnvironment.IsHosted)
                {
                    //Assembly.GetEntryAssembly()在Unit test里面无法正常工作总是返回null
                    Assembly entryAsesm = Assembly.GetCallingAssembly();
                    var processBaseDir = Path.GetDirectoryName(entryAsesm.CodeBase);
                    // CodeBase is a file URI, so the directory string is still in URI form until
                    // Uri.LocalPath turns it into a local path.
                    string folderDirectory = new Uri(processBaseDir).LocalPath;
                    DirectoryInfo baseDic = new DirectoryInfo(folderDirectory);
                    appData = Path.Combine(baseDic.Parent.FullName, "App_Data");
                }
                else
                {
                    appData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
                }
                return appData;
            }
        
        }

        /// <summary>
        /// Affects only later Load and Save calls; the object already loaded is not reread.
        /// </summary>
        public static void SetFixConfig(string config)
        {
            fixConfig = config;
        }

        /// <summary>
        /// save
        /// </summary>
        public static void Save()
        {
            // Clears attributes such as read-only so the writer can overwrite the file;
            // File.SetAttributes throws if the file does not exist.
            File.SetAttributes(config, FileAttributes.Normal);
            XmlSerializer ser = new XmlSerializer(typeof(KDEnvironment));
            using (XmlWriter writer = XmlWriter.Create(config))
            {
                ser.Serialize(writer, Current);
            }
        }

        /// <summary>
        /// load
        /// </summary>
        public static void Load()
        {
            Load(false);
        }

        /// <summary>
        /// load
        /// </summary>
        public static void Load(bool isReload=false)
        {
            XmlSerializer ser = new XmlSerializer(typeof(KDEnvironment));
            using (XmlReader reader = XmlReader.Create(config))
            {
                // Replaces the whole instance, so a DBServer set earlier by Initialize is dropped.
                _current = (ser.Deserialize(reader) as KDEnvironment);
            }

            // With isReload true, both file server entries are rebuilt even when the file already
            // has them.
            if (_current.HTTPFileServer == null || isReload)
            {
                _current.HTTPFileServer = new HTTPServer();
                _current.HTTPFileServer.HostName = Environment.MachineName;
                _current.HTTPFileServer.Port = GetManagementSitePort();
                _current.HTTPFileServer.AbsolutePath = "/CommonFileServer/";
                // Outside a host the folder sits two levels above the base directory, inside a
                // host one level above.
                if (!HostingEnvironment.IsHosted)
                {
                    _current.HTTPFileServer.LocalMapDirectory = Path.Combine(new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Parent.FullName, "CommonFileServer");
                }
                else 
                {
                    _current.HTTPFileServer.LocalMapDirectory = Path.Combine(new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.FullName, "CommonFileServer");
                }
                // Saving here keeps the HTTP defaults even if the FTP step below returns early.
                Save();
            }
            if (_current.FTPFileServer == null || isReload)
            {
                string subKey = @"SOFTWARE\Kingdee\AlleTra\WebSite";
                string k1 = RegistryHelper.Read(Microsoft.Win32.RegistryHive.LocalMachine, subKey, "FileServerSiteAddress");
                string k2 = RegistryHelper.Read(Microsoft.Win32.RegistryHive.LocalMachine, subKey, "FileServerSiteDirectory");
                // If either registry value is missing, Load returns and leaves FTPFileServer as
                // deserialized.
                if (String.IsNullOrEmpty(k1) || String.IsNullOrEmpty(k2))
                    return;
                var ftpUri = new Uri(k1);
                _current.FTPFileServer = new FTPFileServer(ftpUri, k2.ToString());
                Save();
            }
        }


        /// <summary>
        /// Reads the first DefautPort under the first DeploySite in SiteInfo.xml; a missing element
        /// or a non-numeric value throws.
        /// </summary>
        private static int GetManagementSitePort()
        {
            string siteDir = Path.Combine(AppDataDir, "SiteInfo.xml");
            XElement xml= XElement.Load(siteDir);
            XElement xSite = xml.Descendants("DeploySite").FirstOrDefault();
            return Convert.ToInt32(xSite.Descendants("DefautPort").FirstOrDefault().Value);//获取端口
        }

        /// <summary>
        /// config the default building environment, this call will refresh load KDEnvironment.xml
        /// </summary>
        /// <param name="dbhost"></param>
        public static void Initialize(DBHost dbhost)
        {
            // The file is reloaded on every call; dbhost is XmlIgnore, so it lives only in memory
            // until the next Load.
            Load();
            _current.DBServer = dbhost;
        }

        /// <summary>
        /// temporary folder
        /// </summary>
        [XmlIgnore]
        public static string TempDir
        {
            get
            {
                // The folder is created on any access where it does not exist yet.
                var logPath = AlleTraTempDirectory.GetInstallLogPath();
                
                var tempDir = Path.Combine(logPath, "AlleTraTemp");
                if (!Directory.Exists(tempDir))
                {
                    Directory.CreateDirectory(tempDir);
                }

                return tempDir;
            }
        }    
    }

    /// <summary>
    /// 数据库服务器的类型
    /// </summary>
    public enum DbServerType
    {
        /// <summary>
        /// oracle db
        /// </summary>
        Oracle,

        /// <summary>
        /// sql server
        /// </summary>
        SqlServer
    }
    
   
}
