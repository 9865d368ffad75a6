/*
 * Finds configuration files in an App_Data folder and opens a named section from them.
 * GetConfigurationSection picks how to find the folder: inside an ASP.NET host it uses this
 * assembly's location, and outside one it uses the calling assembly's folder. Then
 * GetConfiguartion opens the file as a mapped exe configuration.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web.Hosting;

namespace Kingdee.BOS.Configuation
{
    /// <summary>
    /// App_Data目录下配置文件加载工具类
    /// </summary>
    public class AppDataConfigurationUtils
    {
        /// <summary>
        ///  获取指定App_Data配置文件下的配置块
        /// </summary>
        /// <typeparam name="TConfigSection"></typeparam>
        /// <param name="configFileName"></param>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        public static TConfigSection GetConfigurationSection<TConfigSection>(string configFileName, string sectionName) where TConfigSection : ConfigurationSection
        {
            string configFile = string.Empty;
            // HostingEnvironment.IsHosted is true only inside ASP.NET, which decides which folder
            // layout is assumed.
            if (!HostingEnvironment.IsHosted)
            {
                configFile = LoadLocalAppConfigFile(configFileName);
            }
            else
            {
                configFile = LoadWebAppConfigFile(configFileName);
            }
            Configuration configuration = GetConfiguartion(configFile);
            // GetSection returns null when the section is absent; a section of another type makes
            // this cast throw.
            return (TConfigSection)configuration.GetSection(sectionName);
        }

        public static Configuration GetConfiguartion(string configFile)
        {
            if (!File.Exists(configFile))
            {
                // A missing file is reported as an exception here rather than as an empty
                // configuration.
                throw new FileNotFoundException(string.Format("the config manager file '{0}' is not exists.", configFile), configFile);
            }
            return ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap() { ExeConfigFilename = configFile }, ConfigurationUserLevel.None);
        }

        /// <summary>
        /// 加载本地App_Data配置文件
        /// </summary>
        /// <param name="configFileName"></param>
        /// <returns></returns>
        public static string LoadLocalAppConfigFile(string configFileName)
        {
            // This is the assembly of the method that called this one, so direct callers resolve
            // App_Data from their own location.
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
            string path = new System.Uri(Path.GetDirectoryName(assembly.CodeBase)).LocalPath;
            // The test ignores case: an assembly in "app\Bin" resolves to "app\App_Data", while
            // one in "app" resolves to "app\App_Data" directly.
            if (path != null && path.ToLower().EndsWith("bin"))
            {
                path = Directory.GetParent(path).FullName;
            }
            string configBasePath = Path.Combine(path, "App_Data");
            return Path.Combine(configBasePath, configFileName);
        }

        /// <summary>
        /// 加载Web下App_Data配置文件
        /// </summary>
        /// <param name="configFileName"></param>
        /// <returns></returns>
        public static string LoadWebAppConfigFile(string configFileName)
        {
            string path = new System.Uri(typeof(AppDataConfigurationUtils).Assembly.CodeBase).LocalPath;
            // The parent of the assembly folder is always used, so "site\bin\x.dll" gives
            // "site\App_Data\<name>".
            string configBasePath = Path.Combine(System.IO.Directory.GetParent(System.IO.Path.GetDirectoryName(path)).FullName, "App_Data");
            return Path.Combine(configBasePath, configFileName);
        }
    }
}
