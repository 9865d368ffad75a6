/*
 * Manages the package collection on disk. Uploaded .kdpkg cabinet files are stored in a
 * per-package folder under the file server's PackageCollection directory. Their app.manifest and
 * app.pkgdef entries are extracted and parsed into Manifest and BasePackage objects. Two static
 * dictionaries cache these objects by package id across all instances; lookups, GetManifestFromPkg
 * and the composite-package scan fill them, and Remove drops them per id. Save and GetPackageDir
 * resolve names through CombineWithinDir so they cannot leave their parent folder. Package files
 * reach deployers as local paths or as HTTP/FTP URIs built from the configured file server, and an
 * optional ImportConfig.xml can override manifest fields.
 */
using Kingdee.BOS.Package.ProductModel;
using Microsoft.Cab;
using Kingdee.BOS.DeployService.Contract;
using Kingdee.BOS.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Web.Hosting;
using System.Xml;
using System.Web;

using Kingdee.BOS.Install.Core;
using Kingdee.BOS.App;

namespace Kingdee.BOS.DeployService
{
    public class PackageRepository
    {
        /// <summary>
        /// Entry names looked up inside each .kdpkg cabinet: the manifest and the package
        /// definition.
        /// </summary>
        private static string manifestfile = "app.manifest";
        private static string pkgdeffile = "app.pkgdef";
        private static string packageExtractedDir = "package";

        #region For TenancyDeploy Accessorial!
        /// <summary>
        /// Process-wide caches keyed by package id. Every PackageRepository shares them, because
        /// Current creates a fresh instance on each access. Entries stay until they are overwritten
        /// or Remove drops them.
        /// </summary>
        private static Dictionary<string, Manifest> _catchManifestCollection = new Dictionary<string, Manifest>();
        private static Dictionary<string, BasePackage> _catchBasePackageCollection = new Dictionary<string, BasePackage>();
        #endregion

        public static PackageRepository Current
        {
            // Returns a new object on every access, so per-instance state such as the loaded
            // import config is not reused between callers; only the static caches persist.
            get { return new PackageRepository(); }
        }

        /// <summary>
        /// Stores an uploaded package as file inside the folder for pkgId, creating the folder
        /// first. It returns the manifest read back from the saved cabinet, so the file must be a
        /// cabinet holding both app.manifest and app.pkgdef or reading it throws.
        /// </summary>
        internal Manifest Save(string file, string pkgId, Stream stream)
        {
            string dir = GetPackageDir(pkgId);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // Rejects file names such as ..\x that would resolve outside the package folder.
            string path = CombineWithinDir(dir, file);
            return SaveFullPath(path, stream);
        }

        /// <summary>
        /// Combines baseDir and name and throws ArgumentException if the normalised result does not
        /// lie under baseDir. A trailing separator is added to the base before the case-insensitive
        /// prefix test. So with baseDir C:\pc, the name ..\pc2\a resolves to C:\pc2\a, which fails
        /// against C:\pc\ even though it starts with C:\pc. The un-normalised combined path is what
        /// gets returned.
        /// </summary>
        private static string CombineWithinDir(string baseDir, string name)
        {
            string combined = Path.Combine(baseDir, name);
            string baseFull = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(combined);
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException($"Invalid path name [{name}]", nameof(name));
            }
            return combined;
        }

        /// <summary>
        /// Copies an existing file at source over fullFileName, creating the target folder if
        /// needed, then reads the manifest from the copy.
        /// </summary>
        internal static Manifest SaveFullPath(string fullFileName, string source)
        {
            string dir = Path.GetDirectoryName(fullFileName);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            File.Copy(source, fullFileName, true);
            return ReadManfiest(fullFileName);
        }

        /// <summary>
        /// Streams the content into fullFileName, replacing any existing file, then parses its
        /// manifest.
        /// </summary>
        internal static Manifest SaveFullPath(string fullFileName, Stream stream)
        {
            int bufferSize = 1024;
            byte[] buffer = new byte[bufferSize];
            int tickIndex = 0;
            int readCount = 0;
            
            string dir = Path.GetDirectoryName(fullFileName);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // The caller's stream is disposed here together with the file stream, so it cannot be
            // used after this call.
            using (stream)
            using (FileStream fs = new FileStream(fullFileName, FileMode.Create))
            {
                do {
                    // tickIndex never changes, so each chunk of up to 1024 bytes is read into and
                    // written from the start of the buffer. The loop ends when Read returns 0, and
                    // that last Write of 0 bytes writes nothing.
                    readCount = stream.Read(buffer, tickIndex * bufferSize, bufferSize);
                    fs.Write(buffer, tickIndex * bufferSize, readCount);
                } while (readCount > 0);
            }

            return ReadManfiest(fullFileName);
        }

        /// <summary>
        /// The application's App_Data\Packages folder, where ImportConfig.xml is looked for.
        /// </summary>
        internal static string PackageDirectory
        {
            get
            {
                string dir = null;
                // Outside ASP.NET hosting, the calling assembly's CodeBase (a file URI) is turned
                // into a local path and its parent folder is used: an assembly in ...\site\bin
                // gives ...\site\App_Data\Packages.
                if (!HostingEnvironment.IsHosted)
                {
                    System.Reflection.Assembly asm = System.Reflection.Assembly.GetCallingAssembly();
                    Uri asmFileUri = new Uri(Path.GetDirectoryName(asm.CodeBase));
                    DirectoryInfo dirInfo = new DirectoryInfo(asmFileUri.LocalPath);
                    dir = Path.Combine(dirInfo.Parent.FullName, @"App_Data\Packages");
                }
                else
                {
                    dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"App_Data\Packages");
                }
                return dir;
            }
        }

        /// <summary>
        /// Extracts both entries of the cabinet into a scratch folder named MCDeploy under the
        /// install log path, then parses them. Each copy gets a new GUID prefix, so two calls never
        /// write to the same temporary file.
        /// </summary>
        internal static void ReadManfiestAndPackage(string fullFileName, out Manifest manifest, out BasePackage package)
        {
            CabinetInfo cabInfo = new CabinetInfo(fullFileName);
            manifest = null;
            package = null;
            string tmpDir = "";
            string tmpCopyManifest = "";
            string tmpCopyPkgDef = "";
            
            try
            {
                tmpDir = Path.Combine(AlleTraTempDirectory.GetInstallLogPath(), "MCDeploy");
                if (!Directory.Exists(tmpDir))
                {
                    Directory.CreateDirectory(tmpDir);
                }

                tmpCopyManifest = Path.Combine(tmpDir, Guid.NewGuid().ToString() + "app.manifest");
                tmpCopyPkgDef = Path.Combine(tmpDir, Guid.NewGuid().ToString() + "app.pkgdef");
                //必须解包到指定路径，避免产品部升级时被拒绝访问
                cabInfo.ExtractFile(manifestfile, tmpCopyManifest);
                cabInfo.ExtractFile(pkgdeffile, tmpCopyPkgDef);
                manifest = Manifest.ReadFrom(tmpCopyManifest);
                package = BasePackage.ReadFrom(tmpCopyPkgDef);
            }
            catch (CabinetExtractException cabEx)
            {
                // Cabinet extraction errors are logged with the package path and rethrown as a
                // plain Exception that keeps the original as its inner exception.
                string msg = $"UnException CabInfo,Can't Extract from {fullFileName}";
                string logmsg = $"{msg} {fullFileName}";
                Logger.Error("", logmsg, cabEx);
                throw new Exception(msg, cabEx);
            }
            catch (UnauthorizedAccessException uaEx)
            {
                // Raised when the scratch folder cannot be created or written; the message names
                // that folder for the log.
                string dirpath = Path.Combine(AlleTraTempDirectory.GetInstallLogPath(), "MCDeploy");
                string msg = $"Temp Dir is UnauthorizedAccess from {fullFileName} To {dirpath}";
                string logmsg = $"{msg} {fullFileName}";
                Logger.Error("", logmsg, uaEx);
                throw new Exception(msg, uaEx);
            }
            catch (Exception ex)
            {
                // Any other failure, including a parse error, deletes whichever temporary copies
                // already exist before rethrowing.
                string msg = $"can't Extract {fullFileName} To Temp";
                if (File.Exists(tmpCopyManifest))
                {
                    File.Delete(tmpCopyManifest);
                }
                if (File.Exists(tmpCopyPkgDef))
                {
                    File.Delete(tmpCopyPkgDef);
                }
                throw new Exception(msg, ex);
            }

        }

        /// <summary>
        /// Returns only the manifest, but the package definition is parsed as well, so a cabinet
        /// without app.pkgdef still fails here.
        /// </summary>
        internal static Manifest ReadManfiest(string fullFileName)
        {
            Manifest manifest = null;
            BasePackage package = null;
            ReadManfiestAndPackage(fullFileName, out manifest, out package);
            return manifest;
        }

        /// <summary>
        /// Extracts app.manifest next to the package file, overwriting an earlier copy, and parses
        /// it. Unless addToCache is false, it caches the result under the PackageId read from the
        /// manifest itself, not under a caller-supplied id.
        /// </summary>
        internal Manifest GetManifestFromPkg(string pkgFullPath, bool addToCache = true)
        {
            CabinetInfo cabInfo = new CabinetInfo(pkgFullPath);
            string tempManifestFile = Path.Combine(Path.GetDirectoryName(pkgFullPath), manifestfile);
            SafeCab(cabInfo, manifestfile, tempManifestFile, pkgFullPath);
            Manifest manifest = Manifest.ReadFrom(tempManifestFile);
            if (addToCache)
            {
                _catchManifestCollection[manifest.PackageId] = manifest;
            }
            return manifest;
        }
        /// <summary>
        /// Tries the extraction up to five times, logging each failure and sleeping 10 seconds
        /// before the next attempt, so a cabinet that keeps failing blocks for about 50 seconds. It
        /// throws only if the target file is absent afterwards, so a file left by an earlier
        /// extraction also counts as success.
        /// </summary>
        internal void SafeCab(CabinetInfo cab,string  manifestfile, string tempManifestFile,string pkgFullPath)
        {
            bool fialExeption = true;
            int count = 0;
            while (fialExeption && count < 5)
            {
                try
                {
                    cab.ExtractFile(manifestfile, tempManifestFile);
                    fialExeption = false;
                }
                catch (Exception ex)
                {
                    Logger.Error("Install", $"Fail To ExtractFile PackageRepository [{tempManifestFile}]-[{count}]: {ex.Message}", ex);
                    System.Threading.Thread.Sleep(10000);
                    count++;
                }

            }
            if (!File.Exists(tempManifestFile))
                throw new Exception($"ExtractFile PackageRepository Error-Source kdpkg {pkgFullPath},manifest {tempManifestFile}");
        }

        /// <summary>
        /// Replaces or adds the cached manifest for pkgId. A null pkg removes any cached
        /// definition, so the next GetPackageDefination call re-reads app.pkgdef from disk.
        /// </summary>
        internal void UpdateManifestCache(string pkgId, Manifest manifest, BasePackage pkg)
        {
            if (_catchManifestCollection.ContainsKey(pkgId))
            {
                _catchManifestCollection[pkgId] = manifest;
            }
            else {
                _catchManifestCollection.Add(pkgId, manifest); 
            }
            if (pkg != null)
            {
                if (_catchBasePackageCollection.ContainsKey(pkgId))
                {
                    _catchBasePackageCollection[pkgId] = pkg;
                }
                else
                {
                    _catchBasePackageCollection.Add(pkgId, pkg);
                }
            }
            else
            {
                if (_catchBasePackageCollection.ContainsKey(pkgId))
                {
                    _catchBasePackageCollection.Remove(pkgId);
                }
            }


        }

        /// <summary>
        /// 复合产品包自动扫描所附属包，缓存之，并返回扫描结果的清单信息
        /// </summary>
        /// <param name="packageId"></param>
        /// <returns></returns>
        internal IEnumerable<Manifest> GetChildrenForCompositePackage(string packageId)
        {
            List<Manifest> list = new List<Manifest>();
            // Child packages are looked for in the folder produced by ExtractePackage, so they are
            // found only if the parent's resource items copy them there.
            string packageDir = this.ExtractePackage(packageId);
            var pkgFiles = Directory.GetFiles(packageDir, "*.kdpkg", SearchOption.AllDirectories);
            foreach (var kdpkgFile in pkgFiles)
            {
                string tempManifestFile = Path.Combine(packageDir, Path.GetFileNameWithoutExtension(kdpkgFile) + ".manifest");
                string json = Path.Combine(packageDir, kdpkgFile);
                CabinetInfo cabInfo = new CabinetInfo(json);
                cabInfo.ExtractFile(manifestfile, tempManifestFile);
                Manifest manifest = Manifest.ReadFrom(tempManifestFile);
                list.Add(manifest);
                _catchManifestCollection[manifest.PackageId] = manifest;
            }
            return list;
        }

        /// <summary>
        /// Resolves the folder for one package id under PackageCollection; an id whose path
        /// segments escape that folder throws ArgumentException. Remove, GetManifest and the other
        /// lookups go through here, so they all validate ids the same way.
        /// </summary>
        internal string GetPackageDir(string pkgId)
        {
            return CombineWithinDir(this.GetPackageCollectionDir(), pkgId);
        }
        #region Import
        private XmlDocument _importConfig;

        private bool isLoad;

        /// <summary>
        /// Loads ImportConfig.xml on first access only. isLoad is set even when the file is
        /// missing, so this instance keeps returning null without checking the disk again.
        /// </summary>
        private XmlDocument CurrentImportConfig {
            get 
            {
                if (!this.isLoad)
                {
                    string fileName = System.IO.Path.Combine(PackageRepository.PackageDirectory, "ImportConfig.xml");
                    if (System.IO.File.Exists(fileName))
                    {
                        this._importConfig = new XmlDocument();
                        this._importConfig.Load(fileName);
                    }
                    else
                    {
                        this._importConfig = null;
                    }
                    this.isLoad = true;
                }
                return this._importConfig;
            }
        }

        /// <summary>
        /// Overrides manifest fields from the ImportConfig Package element whose Id equals the
        /// manifest's PackageId, changing and returning the same object. Without the config file or
        /// a matching element, the manifest is returned unchanged.
        /// </summary>
        internal Manifest ExtManifestInfo(Manifest manifest) 
        {
            if (CurrentImportConfig != null)
            {
                XmlNode xmlNode = CurrentImportConfig.SelectSingleNode($"/ImportConfig/Pkgs/Package[@Id='{manifest.PackageId}']");
                if (xmlNode != null) {
                    foreach (XmlAttribute xmlAttribute in xmlNode.Attributes)
                    {
                        if (xmlAttribute.NodeType == XmlNodeType.Attribute) {
                            XmlAttribute att = xmlAttribute;
                            if (att.Name.Equals("Id"))
                            {
                                continue;
                            }
                            else
                            {
                                if (att.Name.Equals("Name") || att.Name.Equals("Description"))
                                {
                                    // Name and Description hold multi-language text. Its keys are
                                    // parsed with int.Parse, which throws on a non-numeric key,
                                    // into the dictionary that replaces Names or Descriptions.
                                    // Name also sets PackageName from the text's string form.
                                    MutiLuanguageText item = new MutiLuanguageText(att.Value);
                                    Dictionary<int, string> xx = new Dictionary<int, string>();
                                    foreach (KeyValuePair<string, string> kv in item.GetIEnumerable())
                                    {
                                        xx.Add(int.Parse(kv.Key), kv.Value);
                                    }
                                    if (att.Name.Equals("Name"))
                                    {
                                        manifest.Names = xx;
                                        manifest.PackageName = item.ToString();
                                    }
                                    else if (att.Name.Equals("Description")) {
                                        manifest.Descriptions = xx;
                                    }
                                }
                                else
                                {
                                    
                                    // Any other attribute sets the public property of the same
                                    // name, matched case-sensitively by reflection; names with no
                                    // such property are ignored.
                                    System.Reflection.PropertyInfo prop = manifest.GetType().GetProperty(att.Name);
                                    if (prop != null)
                                        prop.SetValue(manifest, ConvertToObj(prop.PropertyType, att.Value), null); 
                                }
                            }
                        }
                    }
                }
            }
            return manifest;
        }
        /// <summary>
        /// Chooses a conversion by comparing type names only. String, Boolean and Int32 are
        /// handled, and bool.Parse and int.Parse throw on bad text; any other property type is
        /// given the raw string.
        /// </summary>
        private object ConvertToObj(Type type, string val) {
            if (type.Name.Equals(typeof(string).Name))
            {
                return val;
            }
            else if (type.Name.Equals(typeof(bool).Name))
            {
                return bool.Parse(val);
            }
            else if (type.Name.Equals(typeof(int).Name))
            {
                return int.Parse(val);
            }
            return val;
        }

        #endregion

        /// <summary>
        /// Uses the HTTP file server's local folder when one is configured, otherwise the FTP
        /// server's, and throws when neither exists. The PackageCollection folder is created on
        /// demand, so callers always get an existing directory.
        /// </summary>
        internal string GetPackageCollectionDir()
        {
            string dir = null;
            if (KDEnvironment.Current.HTTPFileServer != null)
            {
                dir = Path.Combine(KDEnvironment.Current.HTTPFileServer.LocalMapDirectory,
                "PackageCollection");
            }
            else if (KDEnvironment.Current.FTPFileServer != null)
            {
                dir = Path.Combine(KDEnvironment.Current.FTPFileServer.LocalMapDirectory, "PackageCollection");
            }
            else
            {
                throw new Exception("Can't Find PackageCollection Dir！");
            }

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return dir;
        }

        internal void ClearPackageCollectionDir()
        {
            // Empties the whole collection, every stored package at once; the static caches are
            // not touched here.
            PackageDeployer.ClearDir(new DirectoryInfo(GetPackageCollectionDir()));
        }

        /// <summary>
        /// True only when the package folder exists and has at least one .kdpkg directly inside it;
        /// subfolders are not searched.
        /// </summary>
        internal bool CheckExistPackage(string pkgId) {
            string pkgdir = GetPackageDir(pkgId);
            DirectoryInfo pkgDirInfo = new DirectoryInfo(pkgdir);
            if (pkgDirInfo.Exists) { 
                FileInfo fileInfo = pkgDirInfo.GetFiles("*.kdpkg").FirstOrDefault();
                if (fileInfo != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The 'package' subfolder of the package folder, which ExtractePackage fills.
        /// </summary>
        internal string getPackageExtractedDir(string pkgId)
        {
            string name = "package";
            return Path.Combine(this.GetPackageDir(pkgId), name);
        }

        /// <summary>
        /// Picks the most recently created .kdpkg in the package folder. When there is none, it
        /// tries to delete the folder, which succeeds only if it is empty and only logs a failure,
        /// and then throws.
        /// </summary>
        private string getPackageFileFullPath(string pkgId)
        {
            string pkgdir = GetPackageDir(pkgId);
            DirectoryInfo pkgDirInfo = new DirectoryInfo(pkgdir);
            FileInfo fileInfo = pkgDirInfo.GetFiles("*.kdpkg").OrderByDescending(o => o.CreationTime).FirstOrDefault();
            if (fileInfo != null)
            {
                return fileInfo.FullName;
            }
            else {
                try
                {
                    Directory.Delete(pkgDirInfo.FullName);
                }
                catch (Exception ex)
                {
                    Logger.Error("AutoDelete","Auto Delete Empty Dir Error"+ex.Message,ex);
                }
                string msg = $"Can't get any package in dir [{pkgDirInfo.FullName}]";
                Logger.Error("", msg, null);
                throw new Exception(msg);
            }
        }

        /// <summary>
        /// isLocal chooses between the file-system path and the file-server URI built by
        /// GetPkgUriPath.
        /// </summary>
        private string GetPackageFileFullUri(string pkgId, bool isLocal=true)
        {
            string fullName = getPackageFileFullPath(pkgId);
            if (isLocal)
                return fullName;
            else
                return GetPkgUriPath(fullName, pkgId);
        }

        /// <summary>
        /// Prefers the local path when the deployer reports it can reach it, otherwise falls back
        /// to the file-server URI. The newest package file is looked up again on each call.
        /// </summary>
        public string GetFileUriForDeployer(IWebServerDeployer deployer, string pkgId)
        {
            string fileUri = GetPackageFileFullUri(pkgId, true);
            if (deployer.UriCanBeAccess(fileUri))
            {
                return fileUri;
            }
            else
            {
                return GetPackageFileFullUri(pkgId, false);
            }
        }

        /// <summary>
        /// 获取文件的URI
        /// </summary>
        /// <param name="pkgId"></param>
        /// <returns></returns>
        public string GetFileUriForDeployer(string pkgId)
        {
            return GetPackageFileFullUri(pkgId, false);
        }
        
        #region Web-frame
        private string GetPkgUriPath(string fullName, string pkgId)
        {
            if (KDEnvironment.Current.HTTPFileServer != null)
            {
                string protocol = "http";
                string strContextPath = KDEnvironment.Current.HTTPFileServer.Port != 80 ? ":" + (KDEnvironment.Current.HTTPFileServer.Port).ToString() : "";

                string directory = KDEnvironment.Current.HTTPFileServer.AbsolutePath.TrimStart('/').TrimEnd('/');
                return $"{protocol}://{KDEnvironment.Current.HTTPFileServer.HostName}{strContextPath}/{directory}/PackageCollection/{pkgId}/{Path.GetFileName(fullName)}";
            }
            else if (KDEnvironment.Current.FTPFileServer != null)
            {
                // The FTP form uses the fixed CommonFileServer segment and no port.
                return $"ftp://{KDEnvironment.Current.FTPFileServer.HostName}/CommonFileServer/PackageCollection/{pkgId}/{Path.GetFileName(fullName)}";
            }
            else
            {
                return fullName;
            }
        }
        #endregion
        /// <summary>
        /// Returns the manifest for pkgId from the cache, or else from app.manifest in the package
        /// folder, and caches the result under pkgId. The file is extracted from the newest .kdpkg
        /// only when no extracted copy exists yet. A null or empty id gives null, and a missing
        /// package folder throws KDException.
        /// </summary>
        internal Manifest GetManifest(string pkgId)
        {

            if (string.IsNullOrEmpty(pkgId)) {
                return null;
            }
            if (_catchManifestCollection.ContainsKey(pkgId)) {
                return _catchManifestCollection[pkgId];
            }
            string pkgdir = GetPackageDir(pkgId);
            if (!Directory.Exists(pkgdir))
            {
                string msg = $"Can't Find Package in PackCollection{pkgId}：{Environment.NewLine}{pkgdir}";
                throw new KDException("GetManifest", msg);
            }
            string manifestFile = Path.Combine(pkgdir, manifestfile);
            if (!File.Exists(manifestFile))
            {
                CabinetInfo cabInfo = new CabinetInfo(getPackageFileFullPath(pkgId));
                cabInfo.ExtractFile(manifestfile, manifestFile);
            }
            Manifest manifestdata = Manifest.ReadFrom(manifestFile);
            if (!_catchManifestCollection.ContainsKey(pkgId))
            {
                _catchManifestCollection[pkgId] = manifestdata;
            }
            else
            {
                _catchManifestCollection.Add(pkgId, manifestdata);
            }
            return manifestdata;
        }

        /// <summary>
        /// Returns the package definition for pkgId, cached after the first read. app.pkgdef is
        /// extracted only if absent and parsed according to the manifest's PackageType, which loads
        /// and caches the manifest too. Its Version is then replaced by the manifest's version
        /// string, and a string that Version cannot parse throws.
        /// </summary>
        internal Kingdee.BOS.Package.ProductModel.BasePackage GetPackageDefination(string pkgId)
        {
            if (string.IsNullOrEmpty(pkgId))
            {
                return null;
            }
            if (!_catchBasePackageCollection.ContainsKey(pkgId))
            {
                string pkgdir = GetPackageDir(pkgId);
                if (!Directory.Exists(pkgdir))
                {
                    string msg = $"Can't Find Package in PackCollection{pkgId}：{Environment.NewLine}{pkgdir}";
                    throw new KDException("GetManifest", msg);
                }
                string manifestFile = Path.Combine(pkgdir, pkgdeffile);
                if (!File.Exists(manifestFile))
                {
                    CabinetInfo cabInfo = new CabinetInfo(getPackageFileFullPath(pkgId));
                    cabInfo.ExtractFile(pkgdeffile, manifestFile);
                }
                Manifest manifestdata = GetManifest(pkgId);
                _catchBasePackageCollection[pkgId] = BasePackage.ReadFrom(manifestdata.PackageType, manifestFile);
                _catchBasePackageCollection[pkgId].Version = new Version(manifestdata.Version);
            }
            return _catchBasePackageCollection[pkgId];

        }
        internal string ExtractePackage(string pkgId)
        {
            return ExtractePackageCore(pkgId).Item1;
        }
        internal Manifest ExtractePackageToManifest(string pkgId)
        {
            return ExtractePackageCore(pkgId).Item2;
        }
        /// <summary>
        /// Unpacks the whole newest cabinet into a fresh GUID folder under the temp directory and
        /// reads its manifest there. Each resource item then copies its part into the package's
        /// 'package' subfolder, and the temp folder is dropped. Returns the target folder and the
        /// manifest, and ExtractePackage and ExtractePackageToManifest each take one half.
        /// </summary>
        private Tuple<string, Manifest> ExtractePackageCore(string pkgId)
        {
            string target = getPackageExtractedDir(pkgId);
     
            CabinetInfo cabInfo = new CabinetInfo(getPackageFileFullPath(pkgId));
            string cabPath = System.IO.Path.Combine(KDEnvironment.TempDir, System.Guid.NewGuid().ToString());
            if (!Directory.Exists(cabPath))
                System.IO.Directory.CreateDirectory(cabPath);
            cabInfo.ExtractAll(cabPath);
            string manifestPath = Path.Combine(cabPath, manifestfile);
            Manifest manifestdata = Manifest.ReadFrom(manifestPath);

            Directory.CreateDirectory(target);
            foreach (var item in manifestdata.ResourceItems)
            {
                item.CopyToSetup(cabPath, target, false);
                // After each resource copy the target folder must still exist, otherwise the
                // failure is logged and KDException is thrown.
                if (!Directory.Exists(target))
                {
                    string msg = $"Fail To ExtractePackageCore, Unable To Extracte Package from {cabPath} To {target})";
                    Logger.Info("Install", msg);
                    throw new KDException("Install", msg);
                }
            }
            PackageDeployer.DropDir(cabPath);
            return new Tuple<string, Manifest>(target, manifestdata);
        }

        /// <summary>
        /// Deletes each package folder along with its cached manifest and definition. Ids with no
        /// folder or cache entry are skipped, but an id that resolves outside the collection throws
        /// before later ids are processed.
        /// </summary>
        internal void Remove(List<string> pkgIdCollection)
        {
            foreach (string id in pkgIdCollection)
            {
                string targetDir = GetPackageDir(id);
                if (Directory.Exists(targetDir))
                {
                    PackageDeployer.DropDir(targetDir);
                }
                if (_catchManifestCollection.ContainsKey(id)) {
                    _catchManifestCollection.Remove(id);
                }
                if (_catchBasePackageCollection.ContainsKey(id))
                {
                    _catchBasePackageCollection.Remove(id);
                }
            }
        }
    }
}
