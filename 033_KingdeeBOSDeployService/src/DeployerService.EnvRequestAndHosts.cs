/*
 * Collects, per data center, the installed composite packages and a stored package/component
 * state. It also defines the XML-serializable host descriptors and a multi-language text type used
 * by the deploy service. GetEnvRequestPackage reads install history ordered by date, then checks
 * the newest install time and the stored version pair against one state row to decide whether
 * stored component rows can be loaded. HTTPServer, FTPFileServer and FileServer fill BaseHost's Ip
 * and HostName from a Uri or a UNC path. MutiLuanguageText parses "{key:value}" pairs into a
 * concurrent dictionary and writes them back in the same form.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Cache;
using Kingdee.BOS.Contracts; //IPackageService
using Kingdee.BOS.DeployService.Contract;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.DeployService;
using Kingdee.BOS.Package.ProductModel;
 

namespace Kingdee.BOS.DeployService
{
    /// <summary>
    /// 部署服务，定义了安装和回退，获取安装点列表，获取环境操作的系统
    /// </summary>
    public partial class DeployerService   : Kingdee.BOS.Contracts.IPackageService, Kingdee.BOS.MC.Contracts.IPackageService
    {
        /// <summary>
        /// Fills each RequairPackageState in place; nothing is returned, so callers read
        /// IsSuccessGet, ErrorMessage and the lists afterwards. Items are independent: one item's
        /// failure is caught and recorded without stopping the loop. The mgctx and Args parameters
        /// are not read here.
        /// </summary>
        public void GetEnvRequestPackage(Context mgctx, List<RequairPackageState> dcs, PatchRequestParam Args)
        {
            foreach (RequairPackageState RequairPackageStateItem in dcs)
            {
                try
                {
                    // An item without a database context is marked "UnGetContent" and skipped;
                    // IsSuccessGet stays as it was.
                    if (RequairPackageStateItem.DBContext == null)
                    {
                        RequairPackageStateItem.ErrorMessage = "UnGetContent";
                        continue;
                    }
                    // Only composite packages in locale 2052 whose FISVID differs from one fixed
                    // vendor value are read. Ascending FDATE makes the last list element the most
                    // recent install.
                    var querySql = "select a.FID,a.FPKGID,FDATE,FVERSION,FISVID,FDEVCODE,FPKGTYPE,FPATCHID,b.FNAME from T_BOS_INSTALLEDPACKAGEHIS a inner join T_BOS_INSTALLEDPACKAGEHIS_L b on a.FID=B.FID WHERE FISVID<>'Kingdee' and FPKGTYPE='CompositePackage' and b.FLOCALEID=2052 ORDER BY FDATE ASC";
                    var queryResult = DBUtils.ExecuteDynamicObject(RequairPackageStateItem.DBContext, querySql);
                    // No history counts as success. This also skips the state lookup, which relies
                    // on the package list having at least one entry for LastOrDefault().
                    if (queryResult.Count == 0)
                    {
                        RequairPackageStateItem.IsSuccessGet = true;
                        continue;
                    }
                    foreach (var itme in queryResult)
                    {
                        RequairPackage requairPackage = new RequairPackage
                        {
                            Id = itme["FID"].ToString(),
                            InstallTime = System.Convert.ToDateTime(itme["FDATE"]),
                            Name = itme["FNAME"].ToString(),
                            PatchId = itme["FPATCHID"].ToString(),
                            PkgId = itme["FPKGID"].ToString(),
                            Version = itme["FVERSION"].ToString()
                        };
                        RequairPackageStateItem.RequairPackageList.Add(requairPackage);
                        var isv = itme["FISVID"].ToString();
                        var ismy = itme["FDEVCODE"].ToString();
                        // The package's ISV is FDEVCODE when it has non-blank text, otherwise
                        // FISVID.
                        if (!string.IsNullOrWhiteSpace(ismy))
                        {
                            requairPackage.ISV = ismy;
                        }
                        else
                        {
                            requairPackage.ISV = isv;
                        }
                    }
                    var ReischemaSql = "select * from T_BOS_REQUAIRPACKAGESTATE";
                    // Only the first row of the state table is used; any further rows are ignored.
                    var Reischema = DBUtils.ExecuteDynamicObject(RequairPackageStateItem.DBContext, ReischemaSql).FirstOrDefault();

                    // With no stored state, a new state is built: ID is a GUID with dashes removed
                    // (32 hex characters), Version is a separate GUID, and ComVersion is empty.
                    // Because empty never equals a GUID string, component rows are not loaded on
                    // this path.
                    if (Reischema==null)
                    {
                        RequairPackageStateItem.ID = Guid.NewGuid().ToString().Replace("-","");
                        RequairPackageStateItem.Version = Guid.NewGuid().ToString();

                        RequairPackageStateItem.PackageInitDateTime = DateTime.Now;
                        RequairPackageStateItem.LastInstallTime = RequairPackageStateItem.RequairPackageList.LastOrDefault().InstallTime;
                        RequairPackageStateItem.ComInitDateTime = new DateTime(1997, 01, 01);  //初始为假的初始时间
                        RequairPackageStateItem.ComVersion = "";
                    }
                    else
                    {

                        RequairPackageStateItem.ID = Reischema["FID"].ToString();
                        RequairPackageStateItem.Version = Reischema["FVERSION"].ToString();
                        RequairPackageStateItem.PackageInitDateTime = System.Convert.ToDateTime(Reischema["FPACKAGEINITDATETIME"]);
                        RequairPackageStateItem.LastInstallTime = System.Convert.ToDateTime(Reischema["FLASTINSTALLTIME"]);
                        RequairPackageStateItem.ComInitDateTime = System.Convert.ToDateTime(Reischema["FCOMINITDATETIME"]);
                        RequairPackageStateItem.ComVersion = Reischema["FCOMVERSION"].ToString();
                        // Equal times mean no composite package has been installed since the state
                        // was stored. If Version also matches ComVersion, the stored component
                        // rows are treated as current and loaded. Otherwise nothing is loaded and
                        // IsGetDllComfig keeps its prior value.
                        if (RequairPackageStateItem.LastInstallTime == RequairPackageStateItem.RequairPackageList.LastOrDefault().InstallTime)
                        {
                            if (RequairPackageStateItem.Version == RequairPackageStateItem.ComVersion)
                            {
                                RequairPackageStateItem.IsGetDllComfig = true;
                                var ReiscomponentSql = "select * from T_BOS_REQUAIRCOMPONENT";
                                var Reiscomponent = DBUtils.ExecuteDynamicObject(RequairPackageStateItem.DBContext, ReiscomponentSql);
                                foreach (var itme in Reiscomponent)
                                {
                                    // A null FDOWNLOADPATH becomes an empty string. The other
                                    // columns are converted with ToString or Convert.ToDateTime,
                                    // so a failing conversion falls into the catch block for the
                                    // whole item.
                                    RequairComponent requairPackage = new RequairComponent
                                    {
                                        ActionType = itme["FACTIONTYPE"].ToString(),
                                        Deploy = itme["FDEPLOY"].ToString(),
                                        OutputPath = itme["FOUTPUTPATH"].ToString(),
                                        HashCode = itme["FHASHCODE"].ToString(),
                                        LastWriteTime = System.Convert.ToDateTime(itme["FLASTWRITETIME"]),
                                        DownLoadPath = itme["FDOWNLOADPATH"] == null ? "" : itme["FDOWNLOADPATH"].ToString(),
                                        Id = itme["FID"].ToString(),
                                        ResourceId = itme["FRESOURCEID"].ToString(),
                                        ResourceType = itme["FRESOURCETYPE"].ToString(),
                                        Name = itme["FNAME"].ToString()
                                    };
                                    RequairPackageStateItem.RequairComponentList.Add(requairPackage);
                                }
                            }
                        }
                        else
                        {
                            // A newer install was found: the init time is reset to now and
                            // LastInstallTime moves to the newest package. ID, Version and
                            // ComVersion keep their stored values.
                            RequairPackageStateItem.PackageInitDateTime = DateTime.Now;
                            RequairPackageStateItem.LastInstallTime = RequairPackageStateItem.RequairPackageList.LastOrDefault().InstallTime;
                        }
                    }
                    // Reached only when every step above completed for this item.
                    RequairPackageStateItem.IsSuccessGet = true;
                }
                catch (Exception ex)
                {
                    // The message combines the data center name and the exception text. The full
                    // exception goes to the log under "DynInit", and IsSuccessGet is not set for
                    // this item.
                    var error = string.Format("full  dynParams In {0} -{1}", RequairPackageStateItem.DataCenterName, ex.Message);
                    RequairPackageStateItem.ErrorMessage = error;
                    Logger.Error("DynInit", error, ex);
                }
            }
          
        }
        /// <summary>
        /// Obtains the current environment instance, runs Initialize with the given context, and
        /// only then re-imports. The result is whatever ReImportAllPackages returns.
        /// </summary>
        public bool ReImportAllPackagesByShell(Context mgtc)
        {
            KDEnvironment.GetCurrentInstance();
            Initialize(mgtc);
            return ReImportAllPackages(mgtc);
        }
        #region 静态缓存 

        #region LockObject


        /// <summary>
        /// Static lock objects and fields are shared by every DeployerService instance in the
        /// process, not per instance.
        /// </summary>
        private static readonly object queueOutLock = new object();

        private static readonly object queueRollLock = new object();

        private static bool updateCacheQueueEnable = false;

        private static Dictionary<string, string> _catchLogMapInfo = new Dictionary<string, string>();

        #endregion


        private static Manifest m_GetManifestByPackageId(string id)
        {

            return PackageRepository.Current.GetManifest(id);
        }

        /// <summary>
        /// Builds "Name(Id)[Version]"; for example PackageName "A", PackageId "p1" and Version
        /// "1.0" give "A(p1)[1.0]".
        /// </summary>
        private static string m_FormattablePackageIdentity(Manifest m)
        {

            return string.Format("{0}({1})[{2}]", m.PackageName, m.PackageId, m.Version);
        }

        /// <summary>
        /// True only for manifests whose package type is CompositePackage; m_IsCompositeManifest
        /// and m_IsCompositePackage below apply the same test.
        /// </summary>
        private static bool m_QueryManifest(Manifest cm)
        {

            return cm.EnumPackageType == PackageType.CompositePackage;
        }

        #endregion


        /// <summary>
        /// 父站点取基站点名称
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        private static string m_GetBaseSiteName(SiteInfo t) => SiteInfoAnalyzer.GetBaseSiteName(t);

        private static string m_GetPackageName(StartPkgInfo t) => t.PkgName;
        private static string m_GetPkgName(StartPkgInfo t) => t.PkgName;
        private static bool m_IsCompositeManifest(Manifest c) => c.EnumPackageType == PackageType.CompositePackage;
        private static bool m_IsCompositePackage(Manifest m) => m.EnumPackageType == PackageType.CompositePackage;
        /// <summary>
        /// Projects a manifest to StartPkgInfo. Deploy is cast directly to DepType, so its numeric
        /// value must match a DepType member. PkgType holds the enum member's name as text.
        /// </summary>
        private static StartPkgInfo m_SelectToKSPackageInfo(Manifest m) => new StartPkgInfo
        {
            DepType = (DepType)m.Deploy,
            PkgId = m.PackageId,
            PkgName = m.PackageName,
            Version = m.Version,
            MasterId = m.MasterId,
            PkgType = m.EnumPackageType.ToString()
        };
        private static string m_GetStartPkgName(StartPkgInfo t) => t.PkgName;

        /// <summary>
        /// Holds the state for two predicates: manifests matching the install item's main manifest
        /// id, and sites whose Id appears in siteIds. Both fields must be set before either
        /// predicate runs.
        /// </summary>
        private sealed class InstallItemFilter
        {
            public List<string> siteIds;
            public InstallItem installItem;

            public bool m_QueryManifest(Manifest c) => c.PackageId == installItem.MainMenifestId;

            public bool m_QueryHostInstallItem(SiteInfo s)
            {
                // True when any entry in siteIds equals the site's Id; a null siteIds makes the
                // LINQ Where call throw.
                return siteIds.Where(t => s.Id == t).Count() > 0;
            }
        }
    }
 

    /// <summary>
    /// Base for server descriptors; Ip and HostName are serialized as XML attributes.
    /// </summary>
    public class BaseHost
    {
        [XmlAttribute]
        public string Ip { get; set; }

        [XmlAttribute]
        public string HostName { get; set; }
         
        private static Func<IPAddress, bool> fd ;

        /// <summary>
        /// Precedence is HostName, then Ip, then the literal "localhost" when both are null or
        /// empty.
        /// </summary>
        protected string GetAvalibeIpOrHostName()
        {
            if (!string.IsNullOrEmpty(HostName))
                return HostName;
            if (!string.IsNullOrEmpty(Ip))
                return Ip.ToString();
            return "localhost";
        }

        /// <summary>
        /// "localhost", this machine's name and "::1" are returned unchanged without a DNS lookup,
        /// compared case-insensitively. Other names go through Dns.GetHostEntry, whose lookup
        /// failures are not caught here. The first IPv4 address is returned if there is one;
        /// otherwise the name itself is returned.
        /// </summary>
        private string RsolveHost(string hostName)
        {
            if (hostName.Equals("localhost", StringComparison.CurrentCultureIgnoreCase) ||
                hostName.Equals(Environment.MachineName, StringComparison.CurrentCultureIgnoreCase) ||
                ("::1".Equals(hostName, StringComparison.CurrentCultureIgnoreCase)))
                return hostName;

            var hostEnt = Dns.GetHostEntry(hostName);
            if (hostEnt == null || hostEnt.AddressList.Count() == 0) return hostName;
            var curIPv4 =
                    hostEnt.AddressList.Where(ip => ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).FirstOrDefault();
            if (curIPv4 != null)
                return curIPv4.ToString();
            return hostName;
        }

    }
      
    [Serializable]
    public class HTTPServer : BaseHost
    {
        public HTTPServer()
        {

        }
        public HTTPServer(string ip, string hostname, int port, string absolutePath, string localpath)
        {
            Ip = ip;
            HostName = hostname;
            Port = port;
            AbsolutePath = absolutePath;
            LocalMapDirectory = localpath;

        }

        /// <summary>
        /// A literal IPv4 or IPv6 host sets only Ip; a DNS name sets only HostName, and the other
        /// stays null. Port comes from Uri.Port, which gives the scheme's default port when the Uri
        /// names none.
        /// </summary>
        public HTTPServer(Uri ftp, string localpath)
        {
            if (ftp.HostNameType == UriHostNameType.IPv4
                      || ftp.HostNameType == UriHostNameType.IPv6)
            {
                this.Ip = ftp.Host;
            }
            else
            {
                this.HostName = ftp.Host;
            }
            Port = ftp.Port;
            AbsolutePath = ftp.AbsolutePath;
            LocalMapDirectory = localpath;
        }

        public string AbsolutePath { set; get; }
        public int Port { set; get; }
        public string LocalMapDirectory { set; get; }
    }

    [Serializable]
    public class FileServer : BaseHost
    {
        public FileServer()
        {

        }

        /// <summary>
        /// Parses a UNC path. For example, "\\server\share\pkgs" finds the next backslash at index
        /// 8, so both Ip and HostName become "server" and PackageSharedPath becomes "share\pkgs". A
        /// non-UNC path, or one with no backslash after the host, leaves every property null.
        /// </summary>
        public FileServer(string path)
        {
            if (!string.IsNullOrEmpty(path) && path.StartsWith(@"\\"))
            {
                string host = null;
                int index = path.IndexOf('\\', 2);
                if (index > 0)
                {
                    host = path.Substring(2, index - 2);
                    this.Ip = host;
                    this.HostName = host;
                    this.PackageSharedPath = path.Substring(index + 1, path.Length - (index + 1));
                }
            }
        }
 

        /// <summary>
        /// Serialized as the element's text content, while Ip and HostName stay attributes.
        /// </summary>
        [XmlText]
        public string PackageSharedPath { get; set; }

        /// <summary>
        /// Rebuilds the UNC path from HostName, so "server" with "share\pkgs" gives
        /// "\\server\share\pkgs". Returns null when no shared path is set.
        /// </summary>
        public string GetFullSharedPath()
        {
            if (!string.IsNullOrEmpty(PackageSharedPath))
            {
                return Path.Combine(@"\\" + HostName, PackageSharedPath);
            }
            return null;
        }
    }

    [Serializable]
    public class FTPFileServer : BaseHost
    {
        public FTPFileServer()
        {

        }
        public FTPFileServer(string ip, string hostname, int port, string absolutePath, string localpath)
        {
            Ip = ip;
            HostName = hostname;
            Port = port;
            AbsolutePath = absolutePath;
            LocalMapDirectory = localpath;

        }

        public FTPFileServer(Uri ftp, string localpath)
        {
            if (ftp.HostNameType == UriHostNameType.IPv4
                      || ftp.HostNameType == UriHostNameType.IPv6)
            {
                this.Ip = ftp.Host;
            }
            else
            {
                this.HostName = ftp.Host;
            }
            Port = ftp.Port;
            AbsolutePath = ftp.AbsolutePath;
            LocalMapDirectory = localpath;
        }

        public string AbsolutePath { set; get; }
        public int Port { set; get; }
        public string LocalMapDirectory { set; get; }
    }



    /// <summary>
    /// 多语言文本
    /// </summary>
    internal class MutiLuanguageText
    {
        /// <summary>
        /// Maps a key, as written before the colon, to its text.
        /// </summary>
        private ConcurrentDictionary<string, string> dicts = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();
        public MutiLuanguageText()
        {

        }
        /// <summary>
        /// Input such as "{a:x}{b:y}" stores a→x and b→y. Keys and values may not contain braces or
        /// colons, and a repeated key keeps its first value. Text with no such pair, including null
        /// treated as "", is stored whole under key "2052".
        /// </summary>
        public MutiLuanguageText(string value)
        {
            if (value == null)
            {
                value = "";
            }
            var x = Regex.Matches(value, @"{([^{}:]*):([^{}:]*)}", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (x.Count > 0)
            {
                foreach (Match c in x)
                {
                    if (c.Groups.Count == 3)
                    {
                        this.dicts.TryAdd(c.Groups[1].Value, c.Groups[2].Value);
                    }
                }
            }
            else
            {
                this.AddOrUpdate((int)2052, value);
            }
        }
        /// <summary>
        /// Because TryAdd is used, an entry that already exists for the same lcid stays in place.
        /// </summary>
        public void AddOrUpdate(int lcid, string value)
        {
            this.dicts.TryAdd(lcid.ToString(), value);
        }

        /// <summary>
        /// Returns the value of whichever entry the dictionary enumerates first, or "" when it is
        /// empty. ConcurrentDictionary does not promise an order, so with several entries the
        /// choice is not fixed.
        /// </summary>
        public override string ToString()
        {
            string result = "";
            if (result == null || (result == "" && this.dicts.Count > 0))
            {
                result = this.dicts.First().Value;
            }
            return result;
        }

        /// <summary>
        /// Writes every entry back as "{key:value}" in enumeration order; an empty dictionary gives
        /// "".
        /// </summary>
        public string GetFullString()
        {

            StringBuilder g = new StringBuilder();
            foreach (var k in this.dicts)
            {
                g.Append("{" + k.Key + ":" + k.Value + "}");
            }
            return g.ToString();
        }

        /// <summary>
        /// Yields entries lazily, so the dictionary is read while the caller enumerates rather than
        /// when this method is called.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> GetIEnumerable()
        {
            foreach (var k in this.dicts)
            {
                yield return k;
            }
        }
    }
}
