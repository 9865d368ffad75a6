/*
 * Reads and writes configuration for the plug-in through two stores. The first is an appSettings
 * file found two folders above the assembly, reopened on every GetTypeKeyConfig call. The second
 * is the per-user ServiceClientSetting XML, held in a lazily loaded static cache. Writers to the
 * XML store call Save on the cached instance and then drop the cache, so the next read reloads
 * from disk. KDServiceSite and KDServiceTenanID let an in-memory value override what the XML
 * holds, and GetCurrentStackInfo separately renders the call stack as indented text.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Util;
using System.Reflection;
namespace IxbeNo.FIN.Business.PlugIn
{
    public static class CommonUtil
    {

        /// <summary>
        /// 获得类型同目录自定义App.config
        /// 注:没有区分不同site站点。公有配置
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetTypeConfig(Type type)
        {
            // The name is appended directly to the folder two levels above the assembly file, so
            // it must begin with a backslash.
            return GetTypeConfig(type, "\\APP_DATA\\Common.config");
        }

        /// <summary>
        /// 获得类型同目录自定义App.config
        /// 注:没有区分不同site站点。公有配置
        /// </summary>
        /// <param name="type"></param>
        /// <param name="baseSiteCfgName"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetTypeConfig(Type type, string baseSiteCfgName)
        {
            ExeConfigurationFileMap fileMap = null;
            Configuration configuration = null;
            Dictionary<string, string> retObj = new Dictionary<string, string>();
            try
            {

                var barPath = GetPathParent(GetPathParent(type.Assembly.CodeBase));
                fileMap = new ExeConfigurationFileMap();
                fileMap.ExeConfigFilename = barPath + baseSiteCfgName;

                configuration = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

                foreach (KeyValueConfigurationElement kv in configuration.AppSettings.Settings)
                {
                    // The ContainsKey check keeps the first value seen for a key and skips any
                    // later one.
                    if (!retObj.ContainsKey(kv.Key))
                    {
                        retObj.Add(kv.Key, kv.Value);
                    }
                }


            }
            catch (Exception ex)
            {
                // Any failure, such as a bad path or a malformed file, is logged and turns the
                // result into null, so callers must test for null, not just for an empty
                // dictionary.
                CacheUtil.WriteExceptionLog(ex);
                retObj = null;
            }
            finally
            {
                fileMap = null;
                configuration = null;
            }
            return retObj;
        }


        public static string GetPathParent(string path)
        {

            string p = path.Replace("\\", "/").Replace("file:///", "");

            string[] pstr = p.Split("/".ToCharArray());
            // A path with no slash has one part and is returned unchanged apart from separator
            // conversion; a trailing slash gives an empty last part, so only the slash is removed.
            if (pstr.Length > 1)
            {
                // Removes the last segment plus the separator before it; "C:/a/bin/x.dll" has last
                // part "x.dll" (5 chars), so 6 chars go and "C:/a/bin" remains.
                p = p.Substring(0, p.Length - pstr[pstr.Length - 1].Length - 1);
            }

            // The result uses backslashes, which is why callers join further parts with a leading
            // backslash.
            p = p.Replace("/", "\\");
            return p;
        }
        /// <summary>
        /// Returns the value for strKey from the shared Common.config, or an empty string when the
        /// key is absent or the file could not be read.
        /// </summary>
        public static string GetTypeKeyConfig(string strKey)
        {
            Dictionary<string, string> configFromApp = new Dictionary<string, string>();
            configFromApp = CommonUtil.GetTypeConfig(typeof(CommonUtil));
            string strConfigValue = "";
            if (configFromApp != null)
            {
                if (configFromApp.Keys.Contains(strKey))
                {
                    strConfigValue = configFromApp[strKey];
                }
                configFromApp = null;
            }
            return strConfigValue;
        }
        /// <summary>
        /// Builds a trace of up to topLevel frames, outermost caller first, with each deeper frame
        /// indented by two more spaces.
        /// </summary>
        public static string GetCurrentStackInfo(int topLevel = 100)
        {
            var frames = new List<string>();
            for (var i = 0; i < topLevel; i++)
            {
                var frame = new StackFrame(i);
                if (frame == null)
                {
                    break;
                }

                var method = frame.GetMethod();
                // A frame created past the top of the stack has no method, which ends the walk
                // before topLevel is reached on shallow stacks.
                if (method == null)
                {
                    break;
                }
                var medthodBody = method.GetMethodBody();

                // Each entry reads Type.Method(ParamTypes) with short type names; frame 0 is this
                // method itself, so it ends up on the last line.
                frames.Add($"{method.ReflectedType.FullName}.{method.Name}({string.Join(",", method.GetParameters().Select(p => p.ParameterType.Name))})");
            }
            // Frames were gathered innermost first; reversing puts the entry point on top with no
            // indent.
            frames.Reverse();
            var sb = new System.Text.StringBuilder();
            for (var i = 0; i < frames.Count; i++)
            {
                string preStr = "";
                for (int j = 0; j < i; j++)
                {
                    preStr += "  ";
                }
                sb.AppendLine(preStr + frames[i]);
            }

            return sb.ToString();

        }
        /// <summary>
        /// Writes newKey=newValue into the appSettings of the named file, so that the key ends with
        /// exactly newValue.
        /// </summary>
        public static void UpdateAppConfig(string fileName, string newKey, string newValue)
        {
            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = fileName;
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            bool exist = false;
            foreach (var key in config.AppSettings.Settings.AllKeys)
            {
                if (key == newKey)
                {
                    exist = true;
                }
            }

            // Removing an existing key first makes the following Add create a single fresh entry
            // instead of combining with the old one.
            if (exist)
                config.AppSettings.Settings.Remove(newKey);
            config.AppSettings.Settings.Add(newKey, newValue);
            // Modified mode writes only changed settings; RefreshSection then makes
            // ConfigurationManager.AppSettings reread the section on next access instead of
            // serving its cached copy.
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>
        /// Stores a key in the current application's entry of the XML setting; an empty key does
        /// nothing.
        /// </summary>
        public static void UpdateAppConfig(string newKey, string newValue)
        {
            if(string.IsNullOrEmpty(newKey))
            {
                return;
            }
            // KDServiceSite is held in the entry's site field, not in its key list, so it is
            // routed there.
            if (newKey == "KDServiceSite")
            {
                SetServiceSite(newValue);
                return;
            }
            ServiceClientSetting setting = LoadServiceClientSetting();
            KeyValueData data;
            // Passing true creates this application's entry when missing, so the list searched is
            // the one that gets saved; the lookup yields either the existing pair or a newly
            // appended one, so data is never null here.
            TryGetKeyValueByKey(setting.GetKeyValues(true),newKey, out data);
            data.Value = newValue;
            setting.Save();
            // Dropping the cache makes the next LoadServiceClientSetting reread the file just
            // written.
            serviceClientSetting = null;
        }

        /// <summary>
        /// Finds the first pair whose key equals newKey exactly (case-sensitive).
        /// </summary>
        static bool TryGetKeyValueByKey(List<KeyValueData> kvs, string newKey, out KeyValueData value)
        {
            foreach (var item in kvs)
            {
                if(item.Key == newKey)
                {
                    value = item;
                    return true;
                }
            }

            // On a miss a pair with only the key set is appended to the list passed in, so the
            // caller's list changes even though false is returned.
            value = new KeyValueData {Key = newKey};
            kvs.Add(value);
            return false;
        }

        /// <summary>
        /// Reads a key from the current application's entry; returns null for an empty key or a
        /// missing pair.
        /// </summary>
        public static string GetAppConfig(string newKey)
        {
            if(string.IsNullOrEmpty(newKey))
            {
                return null;
            }

            if (newKey == "KDServiceSite")
            {
                return KDServiceSite;
            }
            ServiceClientSetting setting = LoadServiceClientSetting();
            // Called without creating the entry; when the entry exists, a missing key is still
            // appended to its in-memory list with a null value, and that pair is written if the
            // cached instance is saved later, for example by the ResponseUnzip setter.
            if (TryGetKeyValueByKey(setting.GetKeyValues(),newKey,out KeyValueData data))
            {
                return data.Value;
            }
            return null;
        }
        /// <summary>
        /// Sets the site on the current application's entry, creating the entry if needed, saves,
        /// then clears the cache.
        /// </summary>
        public static void SetServiceSite(string url)
        {
            ServiceClientSetting setting = LoadServiceClientSetting();
            setting.SetKDServiceSite(url);
            setting.Save();
            serviceClientSetting = null;
        }

        /// <summary>
        /// Same save-then-clear pattern as SetServiceSite, for the tenant id.
        /// </summary>
        public static void SetServiceTenanID(string tenanid)
        {
            ServiceClientSetting setting = LoadServiceClientSetting();
            setting.SetKDServiceTentanid(tenanid);
            setting.Save();
            serviceClientSetting = null;
        }
        /// <summary>
        /// Shared loaded setting; null means the next access loads from disk. Every writer except
        /// the ResponseUnzip setter resets it after saving.
        /// </summary>
        private static ServiceClientSetting serviceClientSetting = null;
        private static ServiceClientSetting LoadServiceClientSetting()
        {
            if (serviceClientSetting != null)
            {
                return serviceClientSetting;
            }
            serviceClientSetting = ServiceClientSetting.LoadSetting();
            return serviceClientSetting;
        }

        /// <summary>
        /// In-memory override for KDServiceSite; it is never written to the XML file.
        /// </summary>
        private static string hostURL = "";
        public static string KDServiceSite
        {
            get
            {
                if (string.IsNullOrEmpty(hostURL))
                {
                    ServiceClientSetting setting = LoadServiceClientSetting();
                    string site = setting.GetKDServiceSite();
                    if (string.IsNullOrEmpty(site))
                    {
                        string host = "localhost";
                        return $"http://{host}/AlleTra/";
                    }
                    return site.ToString();
                }
                return hostURL;
            }
            set
            {
                hostURL = value;
            }
        }
        private static string tenanid = "";
        public static string KDServiceTenanID
        {
            get
            {
                // Whitespace counts as unset; the stored tenant id is returned, or an empty string
                // when this application has no entry.
                if (string.IsNullOrWhiteSpace(tenanid))
                {
                    ServiceClientSetting setting = LoadServiceClientSetting();
                    return setting.GetKDServiceTentanid();
                }
                return tenanid;
            }
            set
            {
                tenanid = value;
            }
        }
        /// <summary>
        /// Value of the ResponseUnZip pair for the current site, or an empty string when no entry
        /// or pair matches.
        /// </summary>
        public static string ResponseUnzip
        {
            get
            {
                string site = "";
                ServiceClientSetting setting = LoadServiceClientSetting();
                foreach (var item in setting.AppItems)
                {
                    // Entries are matched by site rather than by application path, so the first
                    // entry with the same site as this application's entry is used, even if it
                    // belongs to another folder.
                    if (item.KDServiceSite == setting.GetKDServiceSite())
                    {
                        foreach (var appItem in item.KeyValues)
                        {
                            if (appItem.Key == "ResponseUnZip")
                            {
                                site = appItem.Value;
                                break;
                            }
                        }
                        break;
                    }
                }
                return site;
            }
            set
            {
                ServiceClientSetting setting = LoadServiceClientSetting();
                foreach (var item in setting.AppItems)
                {
                    if (item.KDServiceSite == setting.GetKDServiceSite())
                    {
                        KeyValueData removeIt = null;
                        foreach (var appItem in item.KeyValues)
                        {
                            if (appItem.Key == "ResponseUnZip")
                            {
                                removeIt = appItem;
                                break;
                            }
                        }
                        // The first ResponseUnZip pair, if present, is replaced by a new pair
                        // holding value.
                        if (removeIt != null)
                            item.KeyValues.Remove(removeIt);
                        item.KeyValues.Add(new KeyValueData { Key = "ResponseUnZip", Value = value });
                        break;
                    }
                }
                // The file is rewritten even when no entry matched; the cache is kept because the
                // instance saved is the cached one.
                setting.Save();
            }
        }

    }
}
