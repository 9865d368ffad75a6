/*
 * Persists per-application client settings in one XML file, ClientConfig.xml, under the user's
 * Documents folder in Kingdee\AlleTra. The file holds a list of AppItem entries, each tied to an
 * application base directory and carrying a service site, a tenant id and free key/value pairs, so
 * several installations share the file while each reads its own entry. LoadSetting returns the
 * stored object, or a fresh one with an entry for the current directory, and Save rewrites the
 * whole file to the path it was loaded from. Getters return empty values when the current entry is
 * missing; setters create it.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace IxbeNo.FIN.Business.PlugIn
{
    [Serializable]
    public class AppItem
    {
        /// <summary>
        /// KeyValues starts as an empty list so pairs can be added to a new item without a null
        /// check.
        /// </summary>
        public AppItem()
        {
            KeyValues = new List<KeyValueData>();
        }

        public string KDServiceSite { get; set; }
        public List<KeyValueData> KeyValues { get; set; }
        public string AppPath { get; set; }
        public string TenanID { get; set; }
    }
    [Serializable]
    public class ServiceClientSetting
    {
        /// <summary>
        /// Not serialized, since XmlSerializer writes only public members; it is set after each
        /// load and tells Save where to write.
        /// </summary>
        private string _path;

        private ServiceClientSetting()
        {
            AppItems = new List<AppItem>();
        }

        /// <summary>
        /// With relative false, the bare file name resolves against the process's current
        /// directory.
        /// </summary>
        public static ServiceClientSetting LoadSetting(bool relative = true)
        {
            string path = "ClientConfig.xml";
            if (relative)
            {
                path = ConfigRootFolder + path;
            }
            // Ensures the folder exists before reading, so a later Save can create the file there.
            CreateFolder(path);
            ServiceClientSetting retObj = null;
            if (File.Exists(path))
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(ServiceClientSetting));
                    using (var stream = File.Open(path, FileMode.Open, FileAccess.Read))
                    {
                        retObj = serializer.Deserialize(stream) as ServiceClientSetting;

                        stream.Close();
                    }
                    // _path has to be restored here because deserialization does not fill private
                    // fields.
                    retObj._path = path;

                    if (retObj.AppItems == null)
                    {
                        retObj.AppItems = new List<AppItem>();
                    }

                    if (retObj != null)
                        return retObj;
                }
                catch (Exception ex)
                {
                    // Unreadable or malformed XML is logged and replaced by the defaults below;
                    // the bad file is overwritten on the next Save.
                    CacheUtil.WriteExceptionLog(ex);
                }
            }
            // The fallback holds one entry for the current base directory, and nothing is written
            // until Save is called.
            retObj = new ServiceClientSetting();
            retObj._path = path;
            AppItem item = new AppItem();
            item.AppPath = GetAppExePath();
            retObj.AppItems.Add(item);
            return retObj;
        }
        private static string GetAppExePath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }
        public static string ConfigRootFolder
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Kingdee\\AlleTra\\";
            }
        }
        /// <summary>
        /// Creates the directory part of path, so "...\AlleTra\ClientConfig.xml" becomes
        /// "...\AlleTra\"; a path without a backslash is skipped.
        /// </summary>
        private static void CreateFolder(string path)
        {
            int index = path.LastIndexOf("\\");
            if (index == -1)
            {
                return;
            }
            if (index != path.Length - 1)
            {
                path = path.Substring(0, index + 1);
            }
            if (Directory.Exists(path))
            {
                return;
            }
            Directory.CreateDirectory(path);
        }

        public void Save()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ServiceClientSetting));
            // FileMode.Create truncates an existing file, so the whole object replaces the
            // previous content.
            using (var stream = File.Open(_path, FileMode.Create))
            {
                serializer.Serialize(stream, this);

                stream.Close();
            }
        }

        public List<AppItem> AppItems { get; set; }
        public string GetKDServiceSite()
        {
            AppItem thisOne = GetThisAppItem();
            if (thisOne == null)
            {
                return "";
            }
            return thisOne.KDServiceSite;
        }
        public void SetKDServiceSite(string url)
        {
            AppItem thisOne = GetThisAppItem(true);
            if (thisOne == null)
            {
                return;
            }
            thisOne.KDServiceSite = url;
        }
        public void SetKDServiceTentanid(string tenanid)
        {
            AppItem thisOne = GetThisAppItem(true);
            if (thisOne == null)
            {
                return;
            }
            thisOne.TenanID = tenanid;
        }
        public string GetKDServiceTentanid()
        {
            AppItem thisOne = GetThisAppItem();
            if (thisOne == null)
            {
                return "";
            }
            return thisOne.TenanID ?? "";
        }
        /// <summary>
        /// With bAddOne false and no entry, the returned list is detached, so changes to it are
        /// never saved.
        /// </summary>
        public List<KeyValueData> GetKeyValues(bool bAddOne = false)
        {
            AppItem thisOne = GetThisAppItem(bAddOne);
            if (thisOne == null)
            {
                return new List<KeyValueData>();
            }
            return thisOne.KeyValues;
        }

        /// <summary>
        /// Entries match when AppPath equals the AppDomain base directory ignoring case, and the
        /// first match wins; with bAddOne true a missing entry is appended, otherwise null is
        /// returned.
        /// </summary>
        public AppItem GetThisAppItem(bool bAddOne = false)
        {
            if (AppItems == null)
            {
                return null;
            }
            string val = GetAppExePath();
            foreach (var item in AppItems)
            {
                if (StringUtils.EqualsIgnoreCase(item.AppPath, val))
                {
                    return item;
                }
            }
            AppItem thisOne = null;
            if (bAddOne)
            {
                thisOne = new AppItem();
                thisOne.AppPath = GetAppExePath();
                AppItems.Add(thisOne);
            }
            return thisOne;
        }
    }
}
