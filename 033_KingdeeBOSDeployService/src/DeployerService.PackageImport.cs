/*
 * Imports extension package files (.kdpkg cabinet archives) into the deployment environment and
 * reads or writes the shared file-server settings. Package files come from a recursive scan of the
 * package directory or from caller-supplied streams. Each file's app.manifest is read and paired
 * with its path, and the resulting list of (path, manifest) tuples is passed to ImportInternal.
 * ImportPersonalPkg validates a batch, imports single packages first, then imports each composite
 * package, extracts it and recurses into the child packages it lists, with all messages collected
 * on the shared ImportArg.Result. CombineWithinDirectory keeps every path built from
 * caller-supplied names inside its base folder.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.DeployService.Contract;
using Kingdee.BOS.Log;
using Kingdee.BOS.Package.ProductModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow;
using Microsoft.Cab;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.ServiceModel;
using System.Web;
using System.Web.Hosting;
using System.Xml;
using System.Xml.Linq;
using Kingdee.BOS.MC.Contracts;
using ConflictInfo = Kingdee.BOS.BusinessEntity.ConflictInfo;
using ResourceItem = Kingdee.BOS.Package.ProductModel.ResourceItem;
using ResultInfo = Kingdee.BOS.BusinessEntity.ResultInfo;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory;
using Kingdee.BOS.Core.DynamicForm.Operation;

namespace Kingdee.BOS.DeployService
{
    public partial class DeployerService : Contracts.IPackageService, Kingdee.BOS.MC.Contracts.IPackageService
    {
        /// <summary>
        /// 初始化当前环境的部署内核运行环境，主要用于恢复缓存的信息
        /// </summary>
        /// <param name="ctx"></param>
        public void InitializeKernalRunTime(Context ctx)
        {
            // The kernel runtime is restored against the management data center held in the
            // environment settings, not against the database named by ctx.
            var core = KDEnvironment.Current.DBServer.ManagementDataCenter;
            DataCenterInfoExt.InitializeKernalRunTime(core, ctx);
        }

        /// <summary>
        /// The obsolete message names ReImportAllPackages.
        /// </summary>
        [Obsolete("ReImportAllPackages")]
        public ResultInfo RebuildCommonFileServer(Context ctx)
        {
            // The package collection directory is cleared before every package on the server is
            // re-imported, so nothing from an earlier collection survives the rebuild; the import
            // passes false where the stream import passes true.
            PackageRepository.Current.ClearPackageCollectionDir();
            var manifests = GetAllPackagesManifests();
            var result = ImportInternal(ctx, manifests, false);
            // Only the message and the success flag are carried over into the business-entity
            // result; any other detail of the internal result is dropped.
            return new ResultInfo(result.Message, result.Successful);
        }

        /// <summary>
        /// 获取文件服务器中的扩展包信息集合
        /// </summary>
        /// <param name="packageDirectory">扩展包文件存放文件夹</param>
        /// <returns></returns>
        private List<Tuple<string, Manifest>> GetAllPackagesManifests(string packageDirectory = null)
        {
            // A null or empty argument falls back to the repository's default package directory.
            if (String.IsNullOrEmpty(packageDirectory))
            {
                packageDirectory = PackageRepository.PackageDirectory;
            }
            var dctPkgs = new List<Tuple<string, Manifest>>();
            var pkgsDir = new DirectoryInfo(packageDirectory);
            // Subdirectories are searched too, so packages nested at any depth are picked up.
            var allPkgFiles = pkgsDir.GetFiles("*.kdpkg", SearchOption.AllDirectories);
            foreach (var f in allPkgFiles.OrderBy(t=>t.LastWriteTimeUtc))
            {
                AddPkgFile(dctPkgs, f);
            }
            return dctPkgs;
        }

        /// <summary>
        /// 同一个包ID的扩展包只保留版本最高的(版本相同时保留先加入的)
        /// </summary>
        /// <param name="dctPkgs"></param>
        /// <param name="pkgFile"></param>
        private void AddPkgFile(List<Tuple<string, Manifest>> dctPkgs, FileInfo pkgFile)
        {
            // The package is opened as a cabinet archive, and only its app.manifest entry is
            // extracted.
            var cab = new CabinetInfo(pkgFile.FullName);
            // A GUID file name keeps concurrent extractions from overwriting each other's
            // temporary manifest.
            var maniTemp = Path.Combine(KDEnvironment.TempDir, (Guid.NewGuid().ToString() + ".manifest"));
            cab.ExtractFile("app.manifest", maniTemp);
            var mani = Manifest.ReadFrom(maniTemp);
            // IDs are matched case-insensitively. Because a higher version replaces the existing
            // entry instead of being added beside it, the list holds at most one entry per ID, so
            // the first match is the only one.
            var sameOne = dctPkgs.Where(t => t.Item2.PackageId.Equals(mani.PackageId, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
            if (sameOne != null)
            {
                //同一个包ID,高版本的扩展包保留;同版本则保留先者
                if (ConvertToVer(mani.Version) > ConvertToVer(sameOne.Item2.Version))
                {
                    dctPkgs.Remove(sameOne);
                    dctPkgs.Add(new Tuple<string, Manifest>(pkgFile.FullName, mani));
                    Logger.Info("", string.Format("Reduplicative package {0}(heigher:{1},lower:{2}) is on the server,follow version {3}({1}) can be imported only.",
                        mani.PackageId, Path.GetFileName(pkgFile.FullName), Path.GetFileName(sameOne.Item1), mani.Version));
                }
            }
            else
            {
                dctPkgs.Add(new Tuple<string, Manifest>(pkgFile.FullName, mani));
            }
            // The temporary manifest is deleted only after Manifest.ReadFrom has loaded it and the
            // list has been updated.
            File.Delete(maniTemp);
        }

        private Version ConvertToVer(string ver)
        {
            if (string.IsNullOrWhiteSpace(ver))
            {
                return new Version(0, 0, 0, 0);
            }
            Version result;
            if (Version.TryParse(ver, out result))
            {
                return result;
            }
            return new Version(0, 0, 0, 0);
        }

        /// <summary>
        /// Builds a DBHost holding the management data center plus every business data center keyed
        /// by its ID, and as a side step restores the kernel runtime for the database that ctx
        /// points at.
        /// </summary>
        private DBHost GetDBHost(Context ctx)
        {
            var result = new DBHost();
            var dataSvr = ServiceFactory.GetDataCenterService(ctx);
            var mngCenter = dataSvr.GetManagementDataCenterInfo();
            result.ManagementDataCenter = new DataCenterInfo(mngCenter as AbstarctDataCenterInfo);
            IDataCenterInfo cloudCore;
            //我们系统中云服务器中的数据库被分为：管理库与商业库，非云的情况，默认就是一个DB中，管理库与商业库是在一起的
            // 1: 如果当前要初始化的数据库ID跟管理库的ID相同的话，就无需加载
            if (mngCenter.DataCenterID != ctx.DBId)
            {
                // 2: 加载云服务器中当前的商业库
                cloudCore = dataSvr.GetBusinessDataCenterInfo(ctx.DBId);
                // ctx.DBId differs from the management ID, so the runtime is initialized against
                // that business database loaded from the data center service.
                var core = new DataCenterInfo(cloudCore as AbstarctDataCenterInfo);
                DataCenterInfoExt.InitializeKernalRunTime(core, ctx);
            }
            else
            {
                // In a single-database setup the management and business data share one database,
                // so the management center is reused.
                DataCenterInfoExt.InitializeKernalRunTime(result.ManagementDataCenter, ctx);
            }
            var lstBizDB = dataSvr.GetAllBusinessDataCenterInfo(ctx);
            result.BusinessDataCenters = new Dictionary<string, DataCenterInfo>();
            foreach (var bizDB in lstBizDB)
            {
                var info = new DataCenterInfo(bizDB);
                // Assignment through the indexer means a repeated data center ID overwrites the
                // earlier entry instead of throwing.
                result.BusinessDataCenters[bizDB.DataCenterID] = info;
            }
            return result;
        }

        /// <summary>
        /// 获取公共文件服务器配置
        /// </summary>
        /// <returns></returns>
        public Kingdee.BOS.BusinessEntity.FTPFileServer GetCommonFileServer()
        {
            Kingdee.BOS.BusinessEntity.FTPFileServer result = null;
            // The environment settings are reloaded before reading, so the result reflects what is
            // stored at the time of the call; null is returned when no FTP server is configured.
            KDEnvironment.Load();

            if (KDEnvironment.Current.FTPFileServer != null)
            {
                result = new Kingdee.BOS.BusinessEntity.FTPFileServer();
                result.IP = KDEnvironment.Current.FTPFileServer.Ip;
                result.HostName = KDEnvironment.Current.FTPFileServer.HostName;
                result.AbsolutePath = KDEnvironment.Current.FTPFileServer.AbsolutePath;
                result.Port = KDEnvironment.Current.FTPFileServer.Port;
                result.LocalMapDirectory = KDEnvironment.Current.FTPFileServer.LocalMapDirectory;
            }
            return result;
        }

        /// <summary>
        /// 设置公共文件服务器配置
        /// </summary>
        public void SetCommonFileServer(Kingdee.BOS.BusinessEntity.FTPFileServer commonFileServer)
        {
            // Current settings are loaded first so that Save writes them back with only the FTP
            // server entry replaced.
            KDEnvironment.Load();
            KDEnvironment.Current.FTPFileServer = new FTPFileServer(commonFileServer.IP, commonFileServer.HostName, commonFileServer.Port,
                commonFileServer.AbsolutePath, commonFileServer.LocalMapDirectory);
            KDEnvironment.Save();
        }

        /// <summary>
        ///     导入扩展包资源
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dctPackageFiles"></param>
        /// <returns></returns>
        public Kingdee.BOS.BusinessEntity.ResultInfo<ConflictInfo> Import(Context ctx, Dictionary<string, Stream> dctPackageFiles)
        {
            // The stream import returns the deploy-service contract result type, and
            // BridgeResultInfo converts it into the business-entity type this interface returns.
            var iResult = ImportByPkgStreams(ctx, dctPackageFiles);
            return BridgeResultInfo(iResult);
        }

        /// <summary>
        /// 根据文件流导入扩展包
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dctPackageFiles"></param>
        /// <returns></returns>
        private Contract.ResultInfo<Contract.ConflictInfo> ImportByPkgStreams(Context ctx, Dictionary<string, Stream> dctPackageFiles)
        {
            // With no streams nothing is written to disk, and a failed result carrying a localized
            // message is returned.
            if (dctPackageFiles == null || dctPackageFiles.Count == 0)
            {
                return new Contract.ResultInfo<Contract.ConflictInfo>(
                    ResManager.LoadKDString("至少需要一个扩展包的文件流", "002556030021406", SubSystemType.BOS), null, false);
            }
            // Each call gets its own GUID-named temporary folder, so parallel imports do not share
            // files.
            var tmpPath = Path.Combine(KDEnvironment.TempDir, Guid.NewGuid().ToString());
            var tmpFiles = new List<Tuple<string, Manifest>>();
            foreach (var kvPkg in dctPackageFiles)
            {
                // Dictionary keys are file names relative to the temporary folder; a key such as
                // "..\x.kdpkg" or an absolute path makes CombineWithinDirectory throw
                // ArgumentException before anything is written.
                var pkgFile = CombineWithinDirectory(tmpPath, kvPkg.Key);
                // SaveFullPath writes the stream to pkgFile and returns the Manifest that is
                // paired with that path.
                var addItm = new Tuple<string, Manifest>(pkgFile, PackageRepository.SaveFullPath(pkgFile, kvPkg.Value));
                tmpFiles.Add(addItm);
                // Each package is also copied into App_Data\Packages\Install under its package ID
                // before the import itself runs.
                SaveToPackages(pkgFile, addItm.Item2);
            }
            var result = ImportInternal(ctx, tmpFiles,true);
            // A failure to remove the temporary folder is only logged, and the import result is
            // still returned unchanged.
            try
            {
                if (Directory.Exists(tmpPath))
                {
                    PackageDeployer.DropDir(tmpPath);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("", string.Format("Fail to clear the temporary path {0}", tmpPath),ex);
            }
            return result;
        }

        /// <summary>
        /// 保存到Packages下
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="manifest"></param>
        private void SaveToPackages(string fileName, Manifest manifest)
        {
            string tmPath;
            // Outside a hosted web application the site root is taken as the parent of the folder
            // holding the assembly that called this method; when hosted, the application domain's
            // base directory is used.
            if (!HostingEnvironment.IsHosted)
            {
                var callingAssembly = Assembly.GetCallingAssembly();
                // CodeBase is a file URI, so it is wrapped in Uri and read back through LocalPath
                // to get an ordinary file system path.
                Uri uri = new Uri(Path.GetDirectoryName(callingAssembly.CodeBase));
                DirectoryInfo dir = new DirectoryInfo(uri.LocalPath);
                tmPath = string.Format(@"{0}\App_Data\Packages", dir.Parent.FullName);
            }
            else
            {
                tmPath = string.Format(@"{0}\App_Data\Packages", AppDomain.CurrentDomain.BaseDirectory);
            }
            Version ver;
            Version.TryParse(manifest.Version, out ver);

            // The Install folder is created on first use.
            tmPath = Path.Combine(tmPath, string.Format("Install"));
            if (!Directory.Exists(tmPath))
            {
                Directory.CreateDirectory(tmPath);
            }
            // The package ID becomes a subfolder name, and an ID that would resolve outside
            // Install is rejected with ArgumentException.
            tmPath = CombineWithinDirectory(tmPath, manifest.PackageId);
            if (!Directory.Exists(tmPath))
            {
                Directory.CreateDirectory(tmPath);
            }
            // Every .kdpkg already in the package's folder is deleted, so the folder holds only
            // the file copied next.
            var files = Directory.GetFiles(tmPath, "*.kdpkg");
            foreach (var file in files)
            {
                File.Delete(file);
            }
            var destName = CombineWithinDirectory(tmPath, string.Format("{0}{1}.kdpkg", manifest.PackageName, manifest.Version));
            if (!fileName.Equals(destName, StringComparison.CurrentCultureIgnoreCase))
            {
                File.Copy(fileName, destName);
            }
        }

        /// <summary>
        /// 组合路径，并确保结果位于指定目录之内
        /// </summary>
        /// <param name="baseDir"></param>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        private static string CombineWithinDirectory(string baseDir, string relativePath)
        {
            // The base is normalized to end in exactly one separator, so a sibling such as C:\tmp2
            // cannot pass the prefix check for the base C:\tmp.
            var baseFull = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." segments, and Path.Combine returns an absolute
            // relativePath unchanged, so both kinds of escape reach the check below in resolved
            // form.
            var fullPath = Path.GetFullPath(Path.Combine(baseFull, relativePath));
            // For example, base C:\t with "..\x.kdpkg" resolves to C:\x.kdpkg, which does not
            // start with C:\t\ and so throws.
            if (!fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException(string.Format("The path {0} is outside of the directory {1}", relativePath, baseDir));
            }
            return fullPath;
        }

        /// <summary>
        /// 将当前PKG文件添加到全局管理控制台
        /// </summary>
        /// <param name="pkgId"></param>
        /// <param name="version"></param>
        /// <param name="tf"></param>
        private static void AddMSIComponent(string pkgId, string version, string tf)
        {
            // On a 64-bit system the 32-bit Program Files folder is used.
            var strWinPath = Environment.Is64BitOperatingSystem
                ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86)
                : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            var xmlPath = Path.Combine(strWinPath, "InstallShield Installation Information",
                "KD{43028fe3-eb51-481a-859a-f1b381918a61}", "KDPackages");
            var xmlPkgPath = Path.Combine(xmlPath, @"KDPackages.xml");
            // When the registry XML file does not exist the method does nothing.
            if (File.Exists(xmlPkgPath))
            {
                var doc = new XmlDocument();
                doc.Load(xmlPkgPath);
                // The path descends through the first node at each level, SetupTypes, SetupType,
                // Features, KDFeature and Components, and new components are added under that
                // first Components node.
                XmlNodeList nodeLst = doc.DocumentElement.SelectNodes("SetupTypes");
                nodeLst = nodeLst[0].SelectNodes("SetupType");
                nodeLst = nodeLst[0].SelectNodes("Features");
                nodeLst = nodeLst[0].SelectNodes("KDFeature");
                nodeLst = nodeLst[0].SelectNodes("Components");
                var isCP = false;
                // An existing MSIComponent whose ComponentId matches pkgId case-insensitively has
                // its ComponentName set to tf, and the file is saved only when the name actually
                // changes.
                foreach (XmlNode componentNode in nodeLst[0].SelectNodes("MSIComponent"))
                {
                    if (componentNode.SelectNodes("ComponentId")[0].InnerText.Equals(pkgId, StringComparison.CurrentCultureIgnoreCase))
                    {
                        isCP = true;
                        if (tf.Equals(componentNode.SelectNodes("ComponentName")[0].InnerText, StringComparison.CurrentCultureIgnoreCase))
                        {
                            break;
                        }
                        componentNode.SelectNodes("ComponentName")[0].InnerText = tf;
                        doc.Save(xmlPkgPath);
                        break;
                    }
                }
                // A new entry gets ComponentName tf, ComponentId pkgId, FileSize "1024" and a
                // DirectoryName pointing at the Install\pkgId folder that SaveToPackages fills.
                if (!isCP)
                {
                    var newElem = doc.CreateElement("MSIComponent");
                    var innerElem = doc.CreateElement("ComponentName");
                    innerElem.InnerText = tf;
                    newElem.AppendChild(innerElem);
                    innerElem = doc.CreateElement("ComponentId");
                    innerElem.InnerText = pkgId;
                    newElem.AppendChild(innerElem);
                    innerElem = doc.CreateElement("FileSize");
                    innerElem.InnerText = "1024";
                    newElem.AppendChild(innerElem);
                    innerElem = doc.CreateElement("TopDirectory");
                    var innerElemSub = doc.CreateElement("DirectoryName");
                    innerElemSub.InnerText = @"ManageSite\App_Data\Packages\Install\" + pkgId;
                    innerElem.AppendChild(innerElemSub);
                    newElem.AppendChild(innerElem);
                    nodeLst[0].AppendChild(newElem);
                    doc.Save(xmlPkgPath);
                }
            }
        }

        /// <summary>
        /// 依次导入每个扩展包
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="arg"></param>
        /// <param name="manifests"></param>
        /// <param name="prdPkgId">产品集合包导入的产品包ID</param>
        private ImportResult ImportPersonalPkg(Context ctx, ImportArg arg, List<Tuple<string, Manifest>> manifests, string prdPkgId = null)
        {
            // The first call creates the result; recursive calls for composite children receive
            // the same arg, so every message ends up on one ImportResult.
            if (arg.Result == null)
            {
                arg.Result = new ImportResult();
            }
            //先验证是否满足导入的条件
            var pkgStrs = string.Join(",", manifests.Select(m => m.Item2.PackageName));
            var msg = "";
            msg = string.Format("Start To Validate Import Package [{0}]", pkgStrs);
            arg.Result.AddInfor(msg);

            // Validation runs over the whole batch before anything in it is imported.
            ImportResult result = PackageDeployer.ValidateToImportPkg(ctx, arg, manifests.Select(m=>m.Item2).ToList());

            msg = string.Format("End To Validate Import Package [{0}]", pkgStrs);
            arg.Result.AddInfor(msg);

            // A failed validation is returned as is, and nothing from this batch is imported.
            if (result.ValidateResult != OpeResult.Successfull)
            {
                return result;
            }
            // The package IDs that still need importing are read from arg once validation has
            // passed.
            var needImportedPkgs = arg.NeedImportPkgs;
            // When nothing needs importing the call counts as a success and only a warning is
            // recorded.
            if (needImportedPkgs.Count == 0)
            {
                msg = string.Format("The package [{0}],No package Need To Import", string.Join(",", manifests.Select(m => m.Item2.PackageName)));
                arg.Result.AddWarning(msg);
                result.Result = OpeResult.Successfull;
                return result;
            }
            // This query is deferred, so it is evaluated again on each use below.
            var waitFitPkgs = manifests.Where(mf => needImportedPkgs.Contains(mf.Item2.PackageId));
            // Single packages are imported before composite ones, so the packages a composite
            // relies on are already in place when it is imported.
            foreach (var item in waitFitPkgs.Where(t => t.Item2.EnumPackageType != PackageType.CompositePackage))
            {
                // When called for a composite's children, each message is prefixed with the parent
                // ID, for example "[P1]Start imported Single package ...".
                msg = (prdPkgId == null ? "" : "[" + prdPkgId +"]")+ string.Format("Start imported Single package {0}({1}[{2}]).", item.Item2.PackageId,
                    item.Item2.PackageName, item.Item2.Version);
                arg.Result.AddInfor(msg);
                // Only entries whose ID matches the current one (case-sensitive) are passed to the
                // deployer.
                PackageDeployer.ImportPkg(ctx, arg,
                    waitFitPkgs.Where(t => t.Item2.PackageId.Equals(item.Item2.PackageId)));
                msg = (prdPkgId == null ? "" : "[" + prdPkgId +"]") +string.Format("Successfully imported Single package {0}({1}[{2}]).", item.Item2.PackageId,
                    item.Item2.PackageName, item.Item2.Version);
                arg.Result.AddInfor(msg);
            }
            //依次导入复杂包,
            //复杂包任然采用文件流导入的方式，保证必要的包已经提前导入进系统中
            //然后解压复杂包，生成 manifest集合，通过这个集合的依赖关系
            //找出其他的依赖包继续下一层次的导入
            foreach (var item in waitFitPkgs.Where(t => t.Item2.EnumPackageType == PackageType.CompositePackage))
            {
                msg = string.Format("Start import CompositePackage:{0}({1}[{2}])", item.Item2.PackageId,
                    item.Item2.PackageName, item.Item2.Version);
                arg.Result.AddInfor(msg);
                //先导入复杂包
                PackageDeployer.ImportPkg(ctx, arg, waitFitPkgs.Where(t => t.Item2.PackageId.Equals(item.Item2.PackageId)));

                //将复杂包解压，查询复杂包下的普通包是否都已经导入进系统中,如没有将继续导入复杂包中的普通包(递归调用)
                msg = string.Format("Start ExtractePackage import  CompositePackage:{0}({1}[{2}])", item.Item2.PackageId,
                    item.Item2.PackageName, item.Item2.Version);
                arg.Result.AddInfor(msg);
                // The composite package is extracted, and its child package files are read from
                // the returned folder.
                string cp_FullPath = PackageRepository.Current.ExtractePackage(item.Item2.PackageId);
                msg = string.Format("End ExtractePackage import  CompositePackage:{0}({1}[{2}])", item.Item2.PackageId,
                    item.Item2.PackageName, item.Item2.Version);
                arg.Result.AddInfor(msg);
                //获取复杂包中的相关子包
                var personalMnf = item.Item2.ResourceItems.Where(im => im.ResourceType == ResourceType.Package && !String.IsNullOrWhiteSpace(im.HashCode)
                    && File.Exists(Path.Combine(cp_FullPath, im.FilePath)))
                    .Select(m => new Tuple<string, Manifest>(Path.Combine(cp_FullPath, m.FilePath), Manifest.ReadFrom(Path.Combine(Path.GetDirectoryName(Path.Combine(cp_FullPath, m.FilePath)), Path.GetFileNameWithoutExtension(m.FilePath)+".manifest"))));
                // A Package resource with a hash code and an existing file becomes a child, with
                // its manifest read from a sibling file of the same base name; for example
                // FilePath "sub\A.kdpkg" gives cp\sub\A.kdpkg and cp\sub\A.manifest. A resource
                // with no hash code or no file is listed as missing.
                var lostPkgs = item.Item2.ResourceItems.Where(im => im.ResourceType == ResourceType.Package && (String.IsNullOrWhiteSpace(im.HashCode) || !File.Exists(Path.Combine(cp_FullPath, im.FilePath))))
                    .Select(im => im.FilePath);
                // Missing children do not stop the import; they are recorded as a warning and
                // written to the package log.
                if (lostPkgs.Count() > 0)
                {
                    msg = string.Format("Follow package can't found out：{0}", string.Join(",", lostPkgs));
                    arg.Result.AddWarning(msg);
                    WritePackageLog(ctx, item.Item2.PackageId, "Import", msg, null, true);
                }
                if (personalMnf.Count() > 0)
                {
                    // Children are imported by a recursive call that passes the composite's ID; a
                    // failed child validation is returned at once, and any remaining composites
                    // are not processed.
                    var childResult = ImportPersonalPkg(ctx, arg, personalMnf.ToList(), item.Item2.PackageId);
                    if (childResult.ValidateResult != OpeResult.Successfull)
                    {
                        return childResult;
                    }
                }
                msg = string.Format("End imported CompositePackage {0}({1}[{2}]).", item.Item2.PackageId,
                    item.Item2.PackageName, item.Item2.Version);
                arg.Result.AddInfor(msg);
            }
            // Success and completion are set only after every single package and every composite
            // with its children has been processed.
            result.Result = OpeResult.Successfull;
            result.Completed = true;
            return result;
        }
    }
}
