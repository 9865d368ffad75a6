/*
 * Drives extension packages through import, start (apply) and removal on a deployment server,
 * working against the management data center database, the local package repository and remote web
 * sites. Import first checks each manifest against the version the management center already
 * records, then copies package files into repository folders, records them in the database and
 * refreshes the manifest cache. Start first works out which packages still need applying and
 * whether their required packages are started or can be auto-installed, filling
 * StartArg.NeedStartPkgs. StartPkg then expands composite packages into assembly-model and
 * data-model parts, pushes assembly parts to web sites and starts data-model parts in the data
 * center. All members are static and share state through KDEnvironment.Current,
 * PackageRepository.Current and the Result object carried on each argument, so the environment
 * must be initialised before most calls.
 */
using Kingdee.BOS;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.DeployService.Contract;
using Kingdee.BOS.Install.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.ServiceModel;
using System.Threading;
using System.Web.Hosting;
using Kingdee.BOS.Package.ProductModel;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DataCenter;
using System.Reflection;

namespace Kingdee.BOS.DeployService
{
    public class PackageDeployer
    {
        #region ImportPkgs
        internal static ImportResult ValidateToImportPkg(Context ctx, ImportArg arg, List<Manifest> manifests)
        {
            //Import 导入跳过重复导入的,最高版本的
            var SucessPkg = string.Format("");
            // The dictionary maps package id to its recorded Version; every indexer lookup below
            // sits in a branch where ContainsKey was true.
            var importedPackages = DataCenterInfoExt.GetAllImportedPackage(KDEnvironment.Current.DBServer.ManagementDataCenter);
            // Appends to an existing list rather than replacing it, so ids gathered before this
            // call stay in NeedImportPkgs.
            if (arg.NeedImportPkgs == null) { arg.NeedImportPkgs = new List<string>(); }
            foreach (var item in manifests)
            {
                if (!importedPackages.ContainsKey(item.PackageId))
                {
                    SucessPkg = string.Format("Package {0}-{1}-{2} Never Impoert,Need Import",
                               item.PackageId, item.PackageName, item.Version);
                    arg.Result.AddInfor(SucessPkg);
                    arg.NeedImportPkgs.Add(item.PackageId);
                }
                else
                    if (arg.ImportSameVer)
                {

                    // Version.Parse throws on a malformed manifest version, which ends the whole
                    // loop; here "<=" lets a re-import of the same version through.
                    if (importedPackages[item.PackageId] <= Version.Parse(item.Version))
                    {
                        SucessPkg = string.Format("Package {0}-{1}-{2} Import same or Lower Version {3},Need Import",
                            item.PackageId, item.PackageName, item.Version, importedPackages[item.PackageId].ToString());
                        arg.Result.AddInfor(SucessPkg);
                        arg.NeedImportPkgs.Add(item.PackageId);
                    }
                    else
                    {
                        var SkipPkg = string.Format("Package {0}-{1}-{2} Import Higher Version {3},don't Need Import",
                               item.PackageId, item.PackageName, item.Version, importedPackages[item.PackageId].ToString());
                        // A newer recorded version is reported as an error message, but the loop
                        // goes on and ValidateResult is not changed by it.
                        arg.Result.AddError(SkipPkg);
                    }

                }
                else
                {
                    if (importedPackages[item.PackageId] < Version.Parse(item.Version))
                    {
                        SucessPkg = string.Format("Package {0}-{1}-{2} Import Lower Version {3},Need Import",
                             item.PackageId, item.PackageName, item.Version, importedPackages[item.PackageId].ToString());
                        arg.Result.AddInfor(SucessPkg);
                        arg.NeedImportPkgs.Add(item.PackageId);
                    }
                    else
                        if (importedPackages[item.PackageId] == Version.Parse(item.Version))
                    {
                        var SkipWarningPkg = string.Format("Package {0}-{1}-{2} Import same Version {3},don't Need Import",
                             item.PackageId, item.PackageName, item.Version, importedPackages[item.PackageId].ToString());
                        arg.Result.AddWarning(SkipWarningPkg);
                        continue;
                    }
                    else
                    {

                        var msg = string.Format("Package {0}-{1}-{2} Import Higher Version {3},don't Need Import",
                             item.PackageId, item.PackageName, item.Version, importedPackages[item.PackageId].ToString());

                        arg.Result.AddError(msg);

                    }
                }
            }

            // ValidateResult is set to Successfull on every path that reaches here; the verdict
            // for each package lives only in the messages and in NeedImportPkgs. The "as" cast
            // yields null if arg.Result is not an ImportResult.
            arg.Result.ValidateResult = OpeResult.Successfull;
            return arg.Result as ImportResult;
        }
        /// <summary>
        /// Legacy import check that returns a ConflictInfo instead of filling an ImportArg. When no
        /// environment exists yet, it first initialises KDEnvironment from the context's data
        /// centers. It keeps a manifest when its package was never imported, or when the package is
        /// replaceable and the recorded version is not higher than its own. An empty selection is
        /// returned as an unsuccessful ResultInfo whose message lists the manifests' package names.
        /// </summary>
        [Obsolete("请使用方法ValidateToImportPkg")]
        internal static ResultInfo<ConflictInfo> ValidateToImport(Context ctx, List<Manifest> manifests)
        {
            ConflictInfo need = new ConflictInfo();
            //初始化环境
            if (KDEnvironment.Current == null)
            {
                DBHost host = GetDBHost(ctx);
                KDEnvironment.Initialize(host);
            }
            var importedPackages = DataCenterInfoExt.GetAllImportedPackage(KDEnvironment.Current.DBServer.ManagementDataCenter);
            // Precedence groups this as "not imported OR (IsReplace AND recorded <= incoming)";
            // the indexer runs only after ContainsKey was true, so no missing-key lookup happens.
            var needImportPackages = manifests.Where(item => !importedPackages.ContainsKey(item.PackageId) || item.IsReplace&&importedPackages[item.PackageId]<=Version.Parse(item.Version))
                .Select(item => item.PackageId)
                .ToList();
            need.NeedImportedPackages = needImportPackages;
            bool result = need.NeedImportedPackages.Count != 0;
            if (!result)
            {
                return new ResultInfo<ConflictInfo>(string.Format("当前包({0})被标识为不可重复执行或其更高版本的包已导入，不能再导入当前包", string.Join(",", manifests.Select<Manifest, string>(p => p.PackageName))), need, result);
            }
            else
                return new ResultInfo<ConflictInfo>(ResManager.LoadKDString("校验成功", "002556030021413", SubSystemType.BOS), need, true);
        }
        /// <summary>
        /// Builds the DBHost used to initialise KDEnvironment: the management data center plus a
        /// dictionary of every business data center keyed by DataCenterID. Before the business list
        /// is loaded, it also initialises the kernel runtime for whichever data center the context
        /// points at, management or business.
        /// </summary>
        private static DBHost GetDBHost(Context ctx)
        {
            DBHost host = new DBHost();
            IDataCenterService service = Kingdee.BOS.Contracts.ServiceFactory.GetDataCenterService(ctx);
            IDataCenterInfo mgmtDC = service.GetManagementDataCenterInfo();
            host.ManagementDataCenter = new DataCenterInfo(mgmtDC as AbstarctDataCenterInfo);
            IDataCenterInfo currentDC = null;
            // ctx.DBId names the current data center; equality with the management id decides
            // which DataCenterInfo gets its runtime initialised.
            if (mgmtDC.DataCenterID == ctx.DBId)
            {
                DataCenterInfoExt.InitializeKernalRunTime(host.ManagementDataCenter, ctx);
            }
            else
            {
                currentDC = service.GetBusinessDataCenterInfo(ctx.DBId);
                var bizDc = new DataCenterInfo(currentDC as AbstarctDataCenterInfo);
                DataCenterInfoExt.InitializeKernalRunTime(bizDc, ctx);
            }

            // The explicit cast needs the service to return a List<AbstarctDataCenterInfo>;
            // another enumerable type would throw InvalidCastException here.
            List<AbstarctDataCenterInfo> dbdc = (List<AbstarctDataCenterInfo>)service.GetAllBusinessDataCenterInfo(ctx);
            host.BusinessDataCenters = new Dictionary<string, DataCenterInfo>();
            DataCenterInfo dci;
            foreach (var item in dbdc)
            {
                dci = new DataCenterInfo(item as AbstarctDataCenterInfo);
                // Indexer assignment means a repeated DataCenterID replaces the earlier entry
                // instead of throwing.
                host.BusinessDataCenters[item.DataCenterID] = dci;
            }
            return host;
        }

        /// <summary>
        /// Flattens the manifests into a list of package ids, adding the dependent and extended
        /// packages found through the repository. The list keeps first-seen order and drops
        /// duplicates and empty ids.
        /// </summary>
        private static IEnumerable<string> getNeedImportedPackage(IEnumerable<Manifest> manifestCollection)
        {
            List<string> needImportedPackages = new List<string>();
            foreach (var item in manifestCollection)
            {
                if (!string.IsNullOrEmpty(item.PackageId) && !needImportedPackages.Contains(item.PackageId))
                {
                    needImportedPackages.Add(item.PackageId);
                }
                //需要导入的依赖
                parseNeedImportedPackages(item, ref needImportedPackages);
            }
            return needImportedPackages;
        }
        /// <summary>
        /// Adds the manifest's dependent ids and extended id to the shared list, then recurses into
        /// the manifests of those the repository returns. Example: A depends on B and B extends C
        /// gives A, B, C when called through getNeedImportedPackage. The list object itself is
        /// mutated, so the caller's list receives the ids. List.Contains makes each duplicate check
        /// linear in the list length.
        /// </summary>
        private static void parseNeedImportedPackages(Manifest manifest, ref List<string> lstNeedImportedPackages)
        {
            if (manifest == null) { return; }
            Stack<Manifest> manifestStack = new Stack<Manifest>();
            Manifest dependentMf;
            foreach (var packageId in manifest.DependentPackageIds)
            {
                if (!string.IsNullOrEmpty(packageId) && !lstNeedImportedPackages.Contains(packageId))
                {
                    lstNeedImportedPackages.Add(packageId);
                }
                // Only a non-null manifest from the repository is pushed for descent; the id
                // itself was already recorded above either way.
                dependentMf = PackageRepository.Current.GetManifest(packageId);
                if (dependentMf != null) { manifestStack.Push(dependentMf); }
            }

            if (!string.IsNullOrEmpty(manifest.ExtendedPackageId) && !lstNeedImportedPackages.Contains(manifest.ExtendedPackageId))
            {
                lstNeedImportedPackages.Add(manifest.ExtendedPackageId);
            }
            var mfExt = PackageRepository.Current.GetManifest(manifest.ExtendedPackageId);
            if (mfExt != null) { manifestStack.Push(mfExt); }
            // The stack only orders the recursive calls. The extended package is pushed last, so
            // it is visited first, followed by the dependents in reverse order of
            // DependentPackageIds.
            while (manifestStack.Count > 0)
            {
                var item = manifestStack.Pop();
                parseNeedImportedPackages(item, ref lstNeedImportedPackages);
            }
        }

        /// <summary>
        /// Walks the ExtendedPackageId chain upward and prepends each id, so the list ends
        /// base-first. Starting from A, where A extends B and B extends C, it yields C, B, A.
        /// </summary>
        private static void getPackageInheritedPath(Manifest manifest, ref LinkedList<string> inheritedPath)
        {
            if (manifest == null) { return; }
            inheritedPath.AddFirst(manifest.PackageId);
            var manifestExt = PackageRepository.Current.GetManifest(manifest.ExtendedPackageId);
            getPackageInheritedPath(manifestExt, ref inheritedPath);
        }

        /// <summary>
        /// Copies each package file into its repository folder, then records all manifests in the
        /// management center database in one call, then refreshes the manifest cache per package.
        /// The database record is written only after every file step has finished, because a failed
        /// copy throws first. Each tuple holds the source file path in Item1 and its manifest in
        /// Item2.
        /// </summary>
        internal static void ImportPkg(Context ctx, ImportArg arg, IEnumerable<Tuple<string, Manifest>> manifests)
        {
            var SuccessMsg = "";
            if (manifests == null || manifests.Count() == 0)
                return;
            if (arg.Result == null)
                arg.Result = new ImportResult();
            foreach (var item in manifests)
            {
                var pkgDestDir = PackageRepository.Current.GetPackageDir(item.Item2.PackageId);
                SuccessMsg = string.Format("ImportPkg Get PackageCollection Dir {0})", pkgDestDir);
                arg.Result.AddInfor(SuccessMsg);
                //copy package to repository
                var pkgPath = Path.Combine(pkgDestDir, Path.GetFileName(item.Item1));
                if (!pkgPath.ToLowerInvariant().EndsWith(".kdpkg"))
                {
                    if (item.Item2 != null)
                        pkgPath = Path.Combine(pkgDestDir, string.Format("{0}{1}.kdpkg", item.Item2.PackageName, item.Item2.Version));
                    else
                        pkgPath = Path.Combine(pkgDestDir, Path.GetFileName(item.Item1), ".kdpkg");
                }
                // When the source already is the destination path, nothing is cleared or copied;
                // clearing the folder in that case would delete the source file itself.
                if (!string.Equals(item.Item1, pkgPath))
                {
                    // Earlier content of the package folder is removed so only the newly imported
                    // file remains; ClearDir empties the folder but keeps it.
                    if (Directory.Exists(pkgDestDir))
                        PackageDeployer.ClearDir(new DirectoryInfo(pkgDestDir));
                    else
                    {
                        Directory.CreateDirectory(pkgDestDir);

                        if (!Directory.Exists(pkgDestDir))
                        {
                            // A single one-second wait when the new folder is not yet visible; the
                            // copy below runs whether or not it appeared.
                            Thread.Sleep(1000);
                        }
                    }
                    if (!string.Equals(item.Item1, pkgPath))
                    {
                        // Overwrite is true, so a file of the same name in the folder is replaced.
                        File.Copy(item.Item1, pkgPath, true);
                        SuccessMsg = string.Format("ImportPkg copy Package from {0} To {1})", item.Item1, pkgPath);
                        arg.Result.AddInfor(SuccessMsg);
                        Logger.Info("Install", SuccessMsg);

                    }

                    // The existence check turns a copy that left no file into a KDException, which
                    // stops the import before any database record is written.
                    if (!File.Exists(pkgPath))
                    {
                        SuccessMsg = string.Format("Fail To ImportPkg, Unable To copy Package from {0} To {1})", item.Item1, pkgPath);
                        Logger.Info("Install", SuccessMsg);
                        throw new KDException("Install", SuccessMsg);
                    }
                }
            }
            var importPkgs = string.Join(",", manifests.Select(m => m.Item2.PackageName));
            SuccessMsg = string.Format("Start Record ImportPkg [{0}]  Info To MCDB ", importPkgs);
            arg.Result.AddInfor(SuccessMsg);

            //try save pkg in db
            DataCenterInfoExt.ImportPkg(KDEnvironment.Current.DBServer.ManagementDataCenter, ctx, arg, manifests.Select(m => m.Item2));
            SuccessMsg = "End Record ImportPkg Info To MCDB";
            arg.Result.AddInfor(SuccessMsg);
            //record property
            foreach (var item in manifests)
            {
                // Refreshes the repository's cached manifest for this id with the imported one;
                // the third argument is passed as null.
                PackageRepository.Current.UpdateManifestCache(item.Item2.PackageId, item.Item2, null);
                SuccessMsg = string.Format("ImportPkg UpdateManifestCache [{0}]", item.Item2.PackageName);
                arg.Result.AddInfor(SuccessMsg);
            }

        }

        /// <summary>
        /// Legacy import with the same copy, record and cache order as ImportPkg, but it writes no
        /// result messages, does not compare source and destination paths or check the copied file,
        /// and records through DataCenterInfoExt.Import.
        /// </summary>
        [Obsolete("请使用方法ImportPkg")]
        internal static void Import(Context ctx, IEnumerable<Tuple<string, Manifest>> manifests)
        {
            if (manifests == null || manifests.Count() == 0)
                return;
            foreach (var item in manifests)
            {
                var pkgDestDir = PackageRepository.Current.GetPackageDir(item.Item2.PackageId);
                var pkgPath = Path.Combine(pkgDestDir, Path.GetFileName(item.Item1));
                if (!pkgPath.ToLowerInvariant().EndsWith(".kdpkg"))
                {
                    if (item.Item2 != null)
                        pkgPath = Path.Combine(pkgDestDir, string.Format("{0}{1}.kdpkg", item.Item2.PackageName, item.Item2.Version));
                    else
                        pkgPath = Path.Combine(pkgDestDir, Path.GetFileName(item.Item1), ".kdpkg");
                }
                if (Directory.Exists(pkgDestDir))
                    PackageDeployer.ClearDir(new DirectoryInfo(pkgDestDir));
                else
                {
                    Directory.CreateDirectory(pkgDestDir);

                    if (!Directory.Exists(pkgDestDir))
                    {
                        Thread.Sleep(1000);
                    }
                }
                File.Copy(item.Item1, pkgPath, true);
                Logger.Info("", string.Format("Import:copy package {0} to {1}", item.Item1, pkgPath));
            }
            DataCenterInfoExt.Import(KDEnvironment.Current.DBServer.ManagementDataCenter, ctx, manifests.Select(m => m.Item2));
            foreach (var item in manifests)
            {
                PackageRepository.Current.UpdateManifestCache(item.Item2.PackageId, item.Item2, null);
            }
        }


        #endregion
        #region StartPkgs

        /// <summary>
        /// Validates a batch of packages to install in the context's data center and fills
        /// arg.NeedStartPkgs. The steps run in order: read started versions, decide which manifests
        /// need starting, reject excluded patch packages, resolve a manifest for each package to
        /// start, then check required packages. A failure is rethrown as an Exception whose message
        /// names the data center and the step, with the original kept as inner exception.
        /// </summary>
        internal static StartResult ValidateToInstallPkg(Context ctx, List<Manifest> manifests, StartArg arg)
        {
            var log = string.Format("");
            var dc = GetDataCenter(ctx);
            Dictionary<string, Version> startedPackages = null;
            try
            {
                // This is the first database read of the run; a failure is rethrown with the data
                // center name and the original exception as inner exception.
                startedPackages = dc.Depoyer.GetAllStartedPackage(ctx);
            }
            catch (Exception ex)
            {

                log = string.Format("Fail to GetAllStartedPackage,May Fail to connect DB {0} {1}", ctx.DataCenterName, ex.Message);
                throw new Exception(log, ex);
            }

            // The imported rows carry FPKGID, FNAME and FVERSION, which are used below for display
            // names and version bounds.
            var allImportedPkgs = dc.GetAllImportedPackageObj();//获取当前租户导入的所有成功的包
            log = string.Format("Start to GetToBeStartPkg from {0}", ctx.DataCenterName);
            arg.Result.AddInfor(log, milestone: "SN100026", index: 1);
            InstallLogArg logTemp = new InstallLogArg() { SourceNo = "SN100026" };//记录日志标识
            // ignoreVer, riaseExcetiopn and sameVerCanRun are all false. So an installed package
            // that is not replaceable is only warned about and skipped, and a replaceable one is
            // queued again only when CompareVersion returns a positive value.
            var ret = GetToBeStartPkg(ctx, arg, manifests, startedPackages, false, false, dc, false, logTemp);
            log = string.Format("End to GetToBeStartPkg from {0}", ctx.DataCenterName);
            arg.Result.AddInfor(log, milestone: "SN100026", index: 2);

            try
            {
                Manifest errorItme = null;
                // CheckPatch fills errorItme; when it returns false, errorItme holds the excluded
                // patch manifest whose name goes into the message.
                if (!CheckPatch(ctx, manifests, ref errorItme))
                {
                    log = string.Format("Fail To CheckPatch in {0}, Pkg {1} is LowerVersion", ctx.DataCenterName, errorItme.PackageName);
                    // This exception is caught by the catch just below and wrapped again, so its
                    // text appears nested inside the outer message.
                    throw new Exception(log);
                }
            }
            catch (Exception exCheckPatch)
            {
                log = string.Format("Fail To CheckPatch in {0}, {1}", ctx.DataCenterName, exCheckPatch.Message);
                throw new Exception(log, exCheckPatch);
            }
            try
            {
                if (arg.NeedStartPkgs.Count > 0)
                {
                    log = string.Format("Start to ValidateLost/RequiredPkg from {0}", ctx.DataCenterName);
                    arg.Result.AddInfor(log, milestone: "SN100028", index: 1);
                }
                //validate package required
                var requiredPkgs = new List<Manifest>();
                //wait to start
                var willBeStarted = new List<StartPkgInfo>();
                foreach (var item in arg.NeedStartPkgs)
                {
                    Manifest tpk = null;
                    try
                    {
                        // A manifest found in the repository means the package was installed
                        // before. Its RequiredPackages are then replaced by those of the incoming
                        // manifest with the same id (case-sensitive match), so the requirement
                        // check uses the newer dependency list.
                        tpk = PackageRepository.Current.GetManifest(item.PkgId);
                        log = item.PkgId + " have find in PackageCollection,the package have Installed Before";
                        arg.Result.AddInfor(log, milestone: "SN100028");
                        requiredPkgs.Add(tpk);
                        var sm = manifests.Where((t) => { return t.PackageId.Equals(tpk.PackageId); }).FirstOrDefault();//从传入的参数获取最新的pkg的依赖包
                        if (sm != null) { tpk.RequiredPackages = sm.RequiredPackages; }
                       
                    }
                    catch (KDException ex)
                    {
                        // Only a KDException whose Code is "GetManifest" is treated as "not in the
                        // repository"; any other error ends validation.
                        if (ex.Code == "GetManifest")
                        {
                            log = item.PkgId + " have not find in PackageCollection,the package have not Installed Before";
                            arg.Result.AddInfor(log, milestone: "SN100028");

                            // Falls back to the incoming manifest with the same id; with no such
                            // manifest there is nothing to validate against, and the package is
                            // collected as unresolved.
                            tpk = manifests.Where(t => t.PackageId == item.PkgId).FirstOrDefault();
                            if (tpk == null)
                            { willBeStarted.Add(item); }
                            else
                            {
                                requiredPkgs.Add(tpk);
                            }
                        }
                        else
                        {
                            throw new Exception(string.Format("Fail To GetManifest {0}[{1}],Error-{2}", item.PkgId, item.PkgName, ex.Message), ex);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format("Fail To GetManifest {0}[{1}],Error-{2}", item.PkgId, item.PkgName, ex.Message), ex);
                    }
                    if (tpk == null)
                    {
                        willBeStarted.Add(item);
                    }
                }
                // Any unresolved package stops validation. A name is taken from the imported row's
                // FNAME when the id matches case-insensitively, otherwise "id(name)" is used, each
                // followed by " Ver:" and the requested version.
                if (willBeStarted.Count > 0)
                {

                    var noneInstallPrePkg = willBeStarted.Select((item) =>
                    {
                        return "Pkg:" + (allImportedPkgs.Where((t) => { return item.PkgId.Equals(t["FPKGID"].ToString(), StringComparison.CurrentCultureIgnoreCase); }).Count() > 0 ?
                        allImportedPkgs.Where((t) => { return item.PkgId.Equals(t["FPKGID"].ToString(), StringComparison.CurrentCultureIgnoreCase); }).FirstOrDefault()["FNAME"].ToString() :
                        string.Format("{0}({1})", item.PkgId, item.PkgName)) + " Ver:" + item.Version;
                    });
                    log = string.Format("[{0}],Need To Install Pre Package:({1})", ctx.DataCenterName, string.Join(",", noneInstallPrePkg));
                    throw new Exception(log);
                }

                var logArg2 = new InstallLogArg()
                { SourceNo = "SN100030" };
                // requiredPkgs goes in as the list to check and the incoming manifests as the
                // packages started together, so a requirement met by another package of the same
                // batch is not reported as missing.
                ValidateRequiredPkg(ctx, arg, allImportedPkgs, requiredPkgs, manifests, startedPackages, ret, logArg2);
            }
            catch (Exception ex)
            {
                log = string.Format("Fail to ValidateLost/RequiredPkg in {0},Error:{1}", ctx.DataCenterName, ex.Message);
                throw new Exception(log, ex);
            }
            if (arg.NeedStartPkgs.Count > 0)
            {
                log = string.Format("End to ValidateLost/RequiredPkg from {0}", ctx.DataCenterName);
                arg.Result.AddInfor(log, milestone: "SN100028", index: 2);
            }
            return arg.Result as StartResult;
        }

        /// <summary>
        /// Returns false when a patch-category manifest appears in the exclusion list that
        /// PkgVerConfigHelper gives for the account type and the published BOS major version.
        /// Manifests of other categories are not checked. errorItme is set to each patch manifest
        /// as it is reached, so after a true result it can still hold the last patch checked.
        /// </summary>
        private static bool CheckPatch(Context ctx, List<Manifest> manifests, ref Manifest errorItme)
        {
            var dc = ServiceFactory.GetDataCenterService(ctx);
            var managementDC = dc.GetManagementDataCenterContext();
            PkgVerConfigHelper helper = new PkgVerConfigHelper();
            var dcInfo = PackageDeployer.GetDataCenterProductInfo(ctx, managementDC);
            var excludePkg = helper.GetExcludePkgItems(GetAccType(ctx, managementDC), dcInfo.PublishedBOSVersion.Major);
            foreach (var item in manifests)
            {
                if (item.PackageCategory == PackageCategory.PatchPackage)
                {
                    errorItme = item;
                    // The exclusion dictionary is keyed by package id, and the first excluded
                    // patch ends the scan.
                    if (excludePkg.Keys.Contains(item.PackageId)) { return false; }
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the account type of the context's data center from T_BAS_DATACENTER in the
        /// management database; a cloud-server context returns a fixed literal without querying.
        /// First() throws InvalidOperationException when no row matches ctx.DBId.
        /// </summary>
        private static string GetAccType(Context ctx, Context mgmt)
        {
            //目前客户端连接方式下，限价值需求启用
            if (ctx.DatabaseCategory == Context.DataBaseCategory.ClouldSvrDb)
            {
                return "999";
            }
            // The data center id is bound as a parameter instead of being concatenated into the
            // SQL text.
            var dycobj = DBUtils.ExecuteDynamicObject(mgmt, "SELECT FNUMBER,FACCTTYPE,FDATABASETYPE FROM T_BAS_DATACENTER WHERE FDATACENTERID =@FDATACENTERID",
                              null, null, System.Data.CommandType.Text,
                               new SqlParam("@FDATACENTERID", System.Data.DbType.String, (ctx).DBId)
                              );
            var obj = dycobj.First();
            return obj["FACCTTYPE"].ToString();
        }

        /// <summary>
        /// Loads the data center's product info from the user parameter stored under
        /// "BOS_DataCenter"/"DataCenterProductInf" and never returns null. An empty stored value
        /// gives a default whose AccountType depends on whether ctx is the management data center.
        /// A missing parameter table gives a default with empty account type and version "0.0". Any
        /// exception gives a default whose version string is built from PublishedBOSVersion.
        /// </summary>
        public static DataCenterProductInfo GetDataCenterProductInfo(Context ctx, Context mgmt)
        {
            DataCenterProductInfo productInfo = null;
            try
            {
                IDBService dbService = ServiceFactory.GetDBService(ctx);
                bool isExsit = dbService.IsExistTable(ctx, "T_BAS_UserParameter");
                if (isExsit)
                {
                    IUserParameterService svr = ServiceFactory.GetService<IUserParameterService>(ctx);
                    string data = svr.Load(ctx, "BOS_DataCenter", -1L, "DataCenterProductInf");
                    if (!string.IsNullOrEmpty(data))
                    {
                        productInfo = DataCenterProductInfo.DeserializeFromXml(data);
                    }
                    else
                    {
                        // ctx and mgmt are compared by DBId to choose between the two fixed
                        // account type literals.
                        productInfo = new DataCenterProductInfo() { AccountType = ctx.DBId == mgmt.DBId ? "999" : "10", CurrentAccountBasedBOSVersion = "0.5" };
                    }
                }
            }
            catch
            {
                productInfo = new DataCenterProductInfo();
                productInfo.AccountType = string.Empty;
                // "{0}.{1}" takes only major and minor, e.g. major 7 and minor 5 give "7.5".
                productInfo.CurrentAccountBasedBOSVersion = string.Format("{0}.{1}", productInfo.PublishedBOSVersion.Major, productInfo.PublishedBOSVersion.Minor);
            }
            if (productInfo == null)
            {
                productInfo = new DataCenterProductInfo() { AccountType = string.Empty, CurrentAccountBasedBOSVersion = "0.0" };


            }
            return productInfo;

        }

        /// <summary>
        /// 启动包的时候校验
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sarg"></param>
        /// <param name="riaseExcetiopn"></param>
        /// <returns></returns>
        internal static StartResult ValidateToStartPkg(Context ctx, StartArg sarg, bool riaseExcetiopn)
        {
            // Validates the packages in sarg.PkgIds for starting in the context's data center,
            // then clears and refills sarg.NeedStartPkgs. StartPkg calls it for each data-model
            // batch and PreStartCP for each child package, both with riaseExcetiopn false. A
            // missing Result is created with its Result set to Successfull.
            if (sarg.Result == null)
            {
                sarg.Result = new StartResult() { Result = OpeResult.Successfull };
            }
            // Because the list is reset, each call reports only its own PkgIds; StartPkg and
            // PreStartCP read the list right after the call returns.
            sarg.NeedStartPkgs = new List<StartPkgInfo>();

            var log = "";
            // The label marks a management-center run apart from a business data center run in the
            // logged packageType.
            var milestone = ctx.DatabaseCategory == Context.DataBaseCategory.ClouldSvrDb ? "VaildateMCPkg" : "VaildateBizPkg";

            var dc = GetDataCenter(ctx);
            var allImportedPkgs = dc.GetAllImportedPackageObj();//获取当前租户导入的所有成功的包

            // Every id is looked up in the repository, so an id the repository cannot resolve ends
            // validation with the exception from GetManifest.
            var manifests = sarg.PkgIds.Select(item => PackageRepository.Current.GetManifest(item.PkgId)).ToList();

            //获取当前所有包
            var startedPackages = dc.Depoyer.GetAllStartedPackage(ctx);

            log = string.Format("Start to GetToBeStartPkg package {0}", ctx.DataCenterName);


            sarg.Result.AddInfor(log, milestone: "SN100040", index: 1, packageType: milestone);
            var logArg = new InstallLogArg() { SourceNo = "SN100040" };//记录日志标识
            var ret = GetToBeStartPkg(ctx, sarg, manifests, startedPackages, false, riaseExcetiopn, dc, sarg.RunSameVer, logArg);

            log = string.Format("End to GetToBeStartPkg package {0}", ctx.DataCenterName);
            sarg.Result.AddInfor(log, milestone: "SN100040", index: 2, packageType: milestone);

            var logArg2 = new InstallLogArg() { SourceNo = "SN100041" };

            //待启用包的所有依赖列表
            var requiredPkgs = sarg.NeedStartPkgs.Select(pkgId => PackageRepository.Current.GetManifest(pkgId.PkgId)).ToList();

            // The argument order differs from ValidateToInstallPkg: here the batch manifests are
            // checked for requirements, and the packages still to be started serve as the ones
            // started together.
            ValidateRequiredPkg(ctx, sarg, allImportedPkgs, manifests, requiredPkgs, startedPackages, ret, logArg2);



            return sarg.Result as StartResult;
        }
        /// <summary>
        /// 对依赖的包的检查
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="arg"></param>
        /// <param name="allImportedPkgs"></param>
        /// <param name="requiredPkgs"></param>
        /// <param name="willBeStarted"></param>
        /// <param name="startedPkgs"></param>
        /// <param name="result"></param>
        /// <param name="logTemp"></param>
        private static void ValidateRequiredPkg(Context ctx, StartArg arg, DynamicObjectCollection allImportedPkgs, List<Manifest> requiredPkgs, List<Manifest> willBeStarted, Dictionary<string, Version> startedPkgs, StartResult result, InstallLogArg logTemp)
        {
            // Checks every manifest in requiredPkgs that declares RequiredPackages. For each
            // requirement not met by a started package or by willBeStarted, it looks up the
            // imported row with that id. When the imported version is within the requirement's
            // bounds and AutoInstall is allowed, the package is queued at the front of
            // arg.NeedStartPkgs. Otherwise an error is recorded and the package is collected. All
            // collected packages end in one exception that lists them together.
            var log = "";
            var noinstallPkgs = new List<StartPkgInfo>();//需要启用，但是未导入的包
            //需先启用依赖的包
            foreach (var mf in requiredPkgs.Where((t) => { return t.RequiredPackages != null && t.RequiredPackages.Count > 0; }))
            {
                log = string.Format("Start to Validate requiredPkg {0}-{1} in {2}", mf.PackageId, mf.PackageName == null ? "" : mf.PackageName, ctx.DataCenterName);
                arg.Result.AddInfor(log, milestone: logTemp.SourceNo);


                //如果依赖的包引用了，某些版本限制的包，则装载到其中
                var lostPkgs = GetLostPkg(mf, arg, startedPkgs, willBeStarted.Select(item => new StartPkgInfo() { PkgId = item.PackageId, Version = item.Version, PkgName = item.PackageName, PkgType = item.EnumPackageType.ToString() }).ToList());

                foreach (var mfItem in lostPkgs)
                {
                    log = string.Format("Start to Validate requiredPkgLostPackage is Imported {0}-{1} in {2}", mfItem.PkgId, mfItem.PkgName == null ? "" : mfItem.PkgName, ctx.DataCenterName);
                    arg.Result.AddInfor(log, milestone: logTemp.SourceNo);

                    // The FPKGID match is case-insensitive and only the first matching imported
                    // row is used.
                    var tempdb = allImportedPkgs.Where(d => d["FPKGID"].ToString().Equals(mfItem.PkgId, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();//当前依存句的包已经在mc中导入了的
                    if (tempdb != null)
                    {
                        //导入包的版本不满足实际最小依赖版本的要求
                        if (Version.Parse(tempdb["FVERSION"].ToString()) < Version.Parse(mfItem.Version))
                        {
                            log = string.Format("Package {0} current version is {1} in {2},require higher than {3}", tempdb["FNAME"], tempdb["FVERSION"], ctx.DataCenterName, mfItem.Version);
                            arg.Result.AddError(log, milestone: logTemp.SourceNo);
                            tempdb = null;
                        }
                        else if (!string.IsNullOrEmpty(mfItem.LessThenVersion) && Version.Parse(tempdb["FVERSION"].ToString()) > Version.Parse(mfItem.LessThenVersion))
                        {
                            log = string.Format("Package {0} current version is {1} in {2},require lower than {3}", tempdb["FNAME"], tempdb["FVERSION"], ctx.DataCenterName, mfItem.LessThenVersion);
                            arg.Result.AddError(log, milestone: logTemp.SourceNo);
                            tempdb = null;
                        }
                    }
                    // The RequiredPackage entry is found by exact id to read its AutoInstall flag;
                    // GetLostPkg built each lost package from one of mf.RequiredPackages, so the
                    // id comes from that list.
                    if (tempdb != null && mf.RequiredPackages.Where(t => t.Id == mfItem.PkgId).FirstOrDefault().AutoInstall)
                    {
                        // A package already queued is not added again; the comparison ignores
                        // case.
                        var pkgStartInfo = arg.NeedStartPkgs.Where(t => t.PkgId.Equals(mfItem.PkgId, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                        if (pkgStartInfo == null)
                        {
                            log = string.Format("Auto Install requiredPkg:{0}[{1}]", mfItem.PkgId, mfItem.PkgName);
                            var mpack = arg.NeedStartPkgs.Where(t => t.PkgId == mf.PackageId).FirstOrDefault();
                            // Inserting at index 0 puts the dependency ahead of the packages that
                            // need it in start order. It takes RunSeq and PkgType from the
                            // dependent package's own queue entry.
                            arg.NeedStartPkgs.Insert(0, new StartPkgInfo() { PkgId = mfItem.PkgId, Version = mfItem.Version, PkgName = mfItem.PkgName, RunSeq = mpack.RunSeq, PkgType = mpack.PkgType });
                            arg.Result.AddWarning(log, milestone: logTemp.SourceNo);
                        }
                    }
                    else
                    {
                        // Reached when the package is not imported, when its imported version is
                        // out of bounds, or when AutoInstall is off.
                        log = string.Format("Package {0}-{1}-{2}-{3} in {4} is Required and Can't AutoInstall,need Install Frist", mfItem.PkgId, mfItem.PkgName, mfItem.Version, string.IsNullOrWhiteSpace(mfItem.LessThenVersion) ? "" : mfItem.LessThenVersion, ctx.DataCenterName);
                        arg.Result.AddError(log, milestone: logTemp.SourceNo);
                        Logger.Error("Install", log);
                        noinstallPkgs.Add(mfItem);
                    }
                    log = string.Format("End to Validate requiredPkgLostPackage is Imported {0}-{1} in {2}", mfItem.PkgId, mfItem.PkgName == null ? "" : mfItem.PkgName, ctx.DataCenterName);
                    arg.Result.AddInfor(log, milestone: logTemp.SourceNo);
                }
                log = string.Format("End to Validate requiredPkg {0}-{1} in {2}", mf.PackageId, mf.PackageName == null ? "" : mf.PackageName, ctx.DataCenterName);
                arg.Result.AddInfor(log, milestone: logTemp.SourceNo);
            }

            // The list can hold one package several times when several manifests require it;
            // Distinct on the formatted strings folds such repeats into one entry.
            if (noinstallPkgs.Count > 0)
            {
                var noneInstallPrePkg = noinstallPkgs.Select((item) =>
                {
                    // The conditionals nest right to left: a non-blank PkgName is used first, then
                    // the FNAME of a matching imported row, then "id(name)".
                    return "Pkg:" + (!string.IsNullOrWhiteSpace(item.PkgName) ? item.PkgName : allImportedPkgs.Where((t) => { return item.PkgId.Equals(t["FPKGID"].ToString(), StringComparison.CurrentCultureIgnoreCase); }).Count() > 0 ?
                    allImportedPkgs.Where((t) => { return item.PkgId.Equals(t["FPKGID"].ToString(), StringComparison.CurrentCultureIgnoreCase); }).FirstOrDefault()["FNAME"].ToString() :
                    string.Format("{0}({1})", item.PkgId, item.PkgName)) + " Ver:" + item.Version;
                });

                log = string.Format("[{0}],Need To Install Follow Pakcages:({1})", ctx.DataCenterName, string.Join(",", noneInstallPrePkg.Distinct<string>()));
                throw new Exception(log);
            }

        }

        /// <summary>
        /// Legacy overload that takes the data center from the context through GetDataCenter and
        /// delegates.
        /// </summary>
        [Obsolete("请使用方法ValidateToStartPkg")]
        internal static ResultInfo<ConflictInfo> ValidateToStart(Context ctx, List<string> pkgIdCollection, bool riaseExcetiopn, bool sameVerCanRun = true)
        {
            DataCenterInfo dc = GetDataCenter(ctx);
            return ValidateToStart(ctx, dc, pkgIdCollection, riaseExcetiopn, sameVerCanRun);
        }

        /// <summary>
        /// Legacy start check on imported rows instead of manifests. It maps each requested id to
        /// its imported row, runs GetToBeStart, and, when raising is requested, checks the target
        /// data center type and whether the required packages are started or in the same batch.
        /// Outcomes are reported through Successful and Message rather than exceptions, and errors
        /// inside the dependency check are only logged.
        /// </summary>
        [Obsolete("请使用方法ValidateToStartPkg")]
        internal static ResultInfo<ConflictInfo> ValidateToStart(Context ctx, DataCenterInfo dc, List<string> pkgIdCollection, bool riaseExcetiopn, bool sameVerCanRun = true)
        {
            var allImportedPkgs = dc.GetAllImportedPackageObj();
            // Ids are matched to FPKGID case-insensitively, and each position in willBeStarted
            // corresponds to the requested id at the same position.
            var willBeStarted = pkgIdCollection.Select(item => allImportedPkgs.Where(t => item.Equals(t["FPKGID"].ToString(), StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault()).ToList();
            var startedPackages = dc.Depoyer.GetAllStartedPackage(ctx);
            var ret = GetToBeStart(willBeStarted, startedPackages, false, riaseExcetiopn, sameVerCanRun);
            string msg = null;
            // The target check runs only when riaseExcetiopn is true, and a failure there returns
            // before the dependency check.
            if (riaseExcetiopn && !ValidateTargetDC(dc, willBeStarted, out msg))
            {
                ret.Message = msg;
                ret.Successful = false;
                return ret;
            }
            if (ret.Successful && ret.Result.NeedStartedPackages.Count == 0)
            {
                var log = string.Format("Don't need to apply follow package({0}),all package had been applied in {1}", string.Join(",", pkgIdCollection), ctx.DataCenterName);
                Logger.Info("", log);
            }
            else if (riaseExcetiopn && ret.Successful)
            {
                try
                {
                    var needStartMfs = ret.Result.NeedStartedPackages.Select(pkgId => PackageRepository.Current.GetManifest(pkgId)).ToList();
                    var lostPkgs = new Dictionary<string, string>();
                    foreach (var mf in needStartMfs.Where(t => t.RequiredPackages != null && t.RequiredPackages.Count > 0))
                    {
                        // The batch dictionary maps FPKGID to FVersion; ToDictionary throws
                        // ArgumentException if the batch holds the same FPKGID twice.
                        RequirePkgIsStarted(mf, startedPackages, lostPkgs, willBeStarted.ToDictionary(k => k["FPKGID"].ToString(), k => k["FVersion"].ToString()));
                    }
                    if (lostPkgs.Count > 0)
                    {
                        var noneInstallPrePkg = lostPkgs.Select((item) =>
                        {
                            return "Pkg:" + (allImportedPkgs.Where((t) => { return item.Key.Equals(t["FPKGID"].ToString(), StringComparison.CurrentCultureIgnoreCase); }).Count() > 0 ?
                            allImportedPkgs.Where((t) => { return item.Key.Equals(t["FPKGID"].ToString(), StringComparison.CurrentCultureIgnoreCase); }).FirstOrDefault()["FNAME"].ToString() :
                            item.Key) + " Ver:" + item.Value;
                        });
                        // lostPkgs maps id to required version; the id is shown through the
                        // imported FNAME when a row matches.
                        ret.Message = string.Format(ResManager.LoadKDString("目标数据中心[{0}],需要先安装以下包:({1})", "002556030026220", SubSystemType.BOS), ctx.DataCenterName, string.Join(",", noneInstallPrePkg));
                        ret.Successful = false;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("", string.Format("Fail to Check depc Package!", ex.Message), ex);
                }
            }
            return ret;
        }

        /// <summary>
        /// Marks the result failed when a package meant only for the management center would be
        /// started in a business data center; a management or cloud management data center accepts
        /// every package here. An exception during the check is logged and also marks the result
        /// failed.
        /// </summary>
        private static StartResult ValidateTargetDCPkg(DataCenterInfo dc, List<Manifest> willBeStarted, StartResult ret)
        {
            try
            {
                List<Manifest> unfitPkgs = null;
                if (dc.DataCenter.DataCenterType == Kingdee.BOS.DataCenterInfo.DataCenterType.ManagementCenter || dc.DataCenter.DataCenterType == Kingdee.BOS.DataCenterInfo.DataCenterType.CloudManagementCenter)
                {
                    unfitPkgs = new List<Manifest>();
                }
                else
                {
                    // Equality is used, so only a Deploy value exactly equal to Management counts
                    // as unfit.
                    unfitPkgs = willBeStarted.Where(t => t.Deploy == DeployType.Management).ToList();
                }
                if (unfitPkgs.Count > 0)
                {
                    var msg = string.Format(ResManager.LoadKDString("拟启用的包({0})不适用于[{1}]!", "002556030026221", SubSystemType.BOS), string.Join(",", unfitPkgs.Select(item => item.PackageName).ToList()), dc.DataCenter.DataCenterName);
                    ret.AddError(msg);
                    ret.Result = OpeResult.Fail;
                }
            }
            catch (Exception ex)
            {
                var msg = string.Format("Fail to validate target DC catetory:{0}", ex.Message);
                Logger.Error("", msg, ex);
                ret.AddError(msg);
                ret.Result = OpeResult.Fail;
            }
            return ret;
        }

        /// <summary>
        /// Legacy form of the target check on imported rows. In a management data center a package
        /// is unfit when its manifest's Deploy lacks the Management flag; elsewhere, when Deploy
        /// equals Management. Unfit package names go into msg. An exception during the check is
        /// logged and the method returns true, letting the start go on.
        /// </summary>
        [Obsolete("请使用方法ValidateTargetDCPkg")]
        private static bool ValidateTargetDC(DataCenterInfo dc, List<DynamicObject> pkgIdCollections, out string msg)
        {
            msg = null;
            try
            {
                List<DynamicObject> unfitPkgs = null;
                if (dc.DataCenter.DataCenterType == Kingdee.BOS.DataCenterInfo.DataCenterType.ManagementCenter || dc.DataCenter.DataCenterType == Kingdee.BOS.DataCenterInfo.DataCenterType.CloudManagementCenter)
                {
                    unfitPkgs = pkgIdCollections.Where(t => !PackageRepository.Current.GetManifest(t["FPKGID"].ToString()).Deploy.HasFlag(DeployType.Management)).ToList();
                }
                else
                {
                    unfitPkgs = pkgIdCollections.Where(t => PackageRepository.Current.GetManifest(t["FPKGID"].ToString()).Deploy == DeployType.Management).ToList();
                }
                if (unfitPkgs.Count > 0)
                {
                    msg = string.Format(ResManager.LoadKDString("拟启用的包({0})不适用于[{1}]!", "002556030026221", SubSystemType.BOS), string.Join(",", unfitPkgs.Select(item => item["FNAME"]).ToList()), dc.DataCenter.DataCenterName);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("", string.Format("Fail to validate target DC catetory:{0}", ex.Message), ex);
                return true;
            }
        }
        #endregion
        /// <summary>
        /// Lists the required packages of mf that are not met by started packages or by the
        /// packages started together. startingPkgs is first turned into an id-to-version-string
        /// dictionary that keeps the first entry for a repeated id and reads a null version as
        /// 0.0.0.0.
        /// </summary>
        private static List<StartPkgInfo> GetLostPkg(Manifest mf, StartArg arg, Dictionary<string, Version> startedPkgs, List<StartPkgInfo> startingPkgs)
        {
            List<StartPkgInfo> lostPkgs = new List<StartPkgInfo>();
            if (mf.RequiredPackages == null)
            {
                return lostPkgs;
            }

            var dictStarting = new Dictionary<string, string>();
            foreach (var item in startingPkgs)
            {
                if (!dictStarting.ContainsKey(item.PkgId) && item.PkgId != null)
                {
                    if (item.Version == null)
                    {
                        dictStarting.Add(item.PkgId, new Version(0, 0, 0, 0).ToString());
                    }
                    else
                    {
                        dictStarting.Add(item.PkgId, item.Version);
                    }

                }
            }
            Dictionary<string, string> lostPkgTemp;
            // For each entry in RequiredPackages, the whole manifest is checked by
            // RequirePkgIsStarted with a fresh scratch dictionary; when that returns false, the
            // entry is added with its Id, Version, LessThenVersion and Name.
            foreach (var item in mf.RequiredPackages)
            {
                lostPkgTemp = new Dictionary<string, string>();
                if (!RequirePkgIsStarted(mf, startedPkgs, lostPkgTemp, dictStarting))
                {
                    lostPkgs.Add(new StartPkgInfo() { PkgId = item.Id, Version = item.Version, LessThenVersion = item.LessThenVersion, PkgName = item.Name });
                }
            }
            return lostPkgs;
        }

        /// <summary>
        /// 判断需要require的pkg是否已经启用
        /// </summary>
        /// <param name="mf">主mainfest</param>
        /// <param name="startedPkgs">已经启用的包</param>
        /// <param name="lostPkgs">需要加载的包</param>
        /// <param name="startingPkgs">是否在启动过程中，被加载了</param>
        /// <returns></returns>
        private static bool RequirePkgIsStarted(Manifest mf, Dictionary<string, Version> startedPkgs, Dictionary<string, string> lostPkgs, Dictionary<string, string> startingPkgs)
        {
            // Returns false when a requirement of mf is unmet and adds id to minimum version for
            // each unmet one to lostPkgs, keeping the first. The lower bound is met when either
            // the started or the starting version reaches item.Version. A set upper bound is met
            // when either one is at or below LessThenVersion. Example: require 2.0 with upper
            // bound 3.0, started 1.5 and starting 2.1: the lower bound passes through 2.1 and the
            // upper bound through 1.5.
            bool value = true;
            if (mf.RequiredPackages == null) { return value; }
            foreach (RequiredPackage item in mf.RequiredPackages)
            {
                if (!startedPkgs.ContainsKey(item.Id) || startedPkgs[item.Id] < Version.Parse(item.Version))
                {
                    if (!startingPkgs.ContainsKey(item.Id) || Version.Parse(startingPkgs[item.Id]) < Version.Parse(item.Version))
                    {
                        if (!lostPkgs.ContainsKey(item.Id))
                            lostPkgs.Add(item.Id, item.Version);
                        value = false;
                    }
                }
                // Only a non-blank LessThenVersion turns on the upper-bound test; an unmet upper
                // bound still records the minimum version, not the upper bound.
                if (item.LessThenVersion != null && item.LessThenVersion.Trim().Length > 0)
                {
                    if (!startedPkgs.ContainsKey(item.Id) || startedPkgs[item.Id] > Version.Parse(item.LessThenVersion))
                    {
                        if (!startingPkgs.ContainsKey(item.Id) || Version.Parse(startingPkgs[item.Id]) > Version.Parse(item.LessThenVersion))
                        {
                            if (!lostPkgs.ContainsKey(item.Id))
                                lostPkgs.Add(item.Id, item.Version);
                            value = false;
                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Decides for each manifest whether it must be started or started again, appends those to
        /// arg.NeedStartPkgs and writes one message per decision to arg.Result. Management-deploy
        /// packages are skipped unless the data center type is ManagementCenter, and packages not
        /// yet started are queued. Started packages are queued again only when replaceable and the
        /// version comparison allows it. The returned object is arg.Result itself.
        /// </summary>
        private static StartResult GetToBeStartPkg(Context ctx, StartArg arg, List<Manifest> willBeStarted, Dictionary<string, Version> started, bool ignoreVer, bool riaseExcetiopn, DataCenterInfo dc, bool sameVerCanRun, InstallLogArg logTemp)
        {
            var ret = arg.Result as StartResult;


            var log = "";
            if (arg.NeedStartPkgs == null)
            {
                arg.NeedStartPkgs = new List<StartPkgInfo>();
            }
            foreach (var item in willBeStarted)
            {
                StartPkgInfo ipi = (new StartPkgInfo() { PkgId = item.PackageId, Version = item.Version, PkgName = item.PackageName, DepType = (DepType)item.Deploy, PkgType = item.EnumPackageType.ToString() });

                log = string.Format("Start to Validate To Be Start Pkg {0}-{1}-{2}", ipi.PkgId, ipi.PkgName, ipi.Version);
                ret.AddInfor(log, milestone: ApplyPkgMileStone.VaildateSubPackage.SmCode(), index: 1);

                // The test compares against ManagementCenter only; for any other data center type
                // a Management-deploy package is logged and left out.
                if (dc.DataCenter.DataCenterType != Kingdee.BOS.DataCenterInfo.DataCenterType.ManagementCenter && (ipi.DepType == Install.Core.DepType.Management))
                {
                    log = string.Format("The DC type is not managerDc,unvaild for package {0}({1}),don't need to apply",
                        ipi.PkgId, ipi.PkgName);
                    ret.AddInfor(log, milestone: ApplyPkgMileStone.VaildateSubPackage.SmCode());
                    Logger.Info("StartPkg", log);
                }
                else
                    if (started.ContainsKey(ipi.PkgId))
                {
                    log = string.Format("The package {0}({1}) have Installed,need to validate reduplicated", ipi.PkgId, ipi.PkgName);
                    ret.AddInfor(log, milestone: ApplyPkgMileStone.VaildateSubPackage.SmCode());
                    //判断是否支持重复安装
                    if (!item.IsReplace)
                    {

                        // With riaseExcetiopn true, an installed package that is not replaceable
                        // ends the whole validation instead of being skipped with a warning.
                        if (riaseExcetiopn)
                        {
                            log = string.Format("The package {0}({1}) don't allow be apply reduplicated in {2}", ipi.PkgId, ipi.PkgName, ctx.DataCenterName);
                            throw new System.Exception(log);
                        }
                        log = string.Format("The package {0}({1}) have installed,and don't allow be apply reduplicated", ipi.PkgId, ipi.PkgName);
                        ret.AddWarning(log, milestone: ApplyPkgMileStone.VaildateSubPackage.SmCode());
                        continue;
                    }
                    else
                    {
                        var vpMf = started[ipi.PkgId];
                        var verMf = ConverToVer(ipi.Version);


                        var isFromKingdee = false;
                        // The flag comes from a case-insensitive match of ISVId against one vendor
                        // id and is passed into CompareVersion.
                        if (item.ISVId != null && item.ISVId.ToUpperInvariant() == "KINGDEE")
                        {
                            isFromKingdee = true;
                        }

                        log = string.Format("The package {0}({1}) can be reduplicated Installed,need to validate Version,pkgVersion-{2},dbVersion-{3},pkg from kingdee -{4},isRunsameVersion-{5}", ipi.PkgId, ipi.PkgName, verMf, vpMf, isFromKingdee ? "true" : "false", sameVerCanRun ? "true" : "false");
                        ret.AddInfor(log, milestone: ApplyPkgMileStone.VaildateSubPackage.SmCode());

                        var normalCompareResult = VersonCompareUtil.CompareVersion(verMf, vpMf, isFromKingdee);
                        // With sameVerCanRun, any CompareVersion result above -1 queues the
                        // package; without it only a positive result does. A result of -1 is
                        // reported as a newer installed version. The remaining cases (0 without
                        // sameVerCanRun, or anything other than -1 when ignoreVer is set) are
                        // warned about and not queued.
                        if (sameVerCanRun && !ignoreVer && normalCompareResult > -1)
                        {

                            log = string.Format("The lower or same version {0} has been applied for package {1}({2}-{3}), need to apply again", vpMf, ipi.PkgId, ipi.PkgName, verMf);
                            ret.AddInfor(log, milestone: ApplyPkgMileStone.VaildateSubPackage.SmCode());
                            arg.NeedStartPkgs.Add(ipi);
                        }
                        else if (!sameVerCanRun && !ignoreVer && normalCompareResult > 0)
                        {
                            log = string.Format("The lower version {0} has been applied for package {1}({2}-{3}), need to apply again", vpMf, ipi.PkgId, ipi.PkgName, verMf);
                            ret.AddInfor(log, milestone: ApplyPkgMileStone.VaildateSubPackage.SmCode());
                            arg.NeedStartPkgs.Add(ipi);
                        }
                        else if (normalCompareResult == -1)
                        {
                            log = string.Format("The higher version {0} has been applied for package {1}({2}-{3}), don't  need to apply again", vpMf, ipi.PkgId, ipi.PkgName, verMf);
                            ret.AddError(log, milestone: ApplyPkgMileStone.VaildateSubPackage.SmCode());
                        }
                        else
                        {
                            log = string.Format("The Same version {0} has been applied for package {1}({2}-{3}),need to apply again", vpMf, ipi.PkgId, ipi.PkgName, verMf);
                            ret.AddWarning(log, milestone: ApplyPkgMileStone.VaildateSubPackage.SmCode());
                            Logger.Info("StartPkg", log);
                        }
                    }
                }
                else
                {
                    //待添加的包在数据中心中不存在
                    log = string.Format("The package {0}({1}) have not Installed,need to start", ipi.PkgId, ipi.PkgName);
                    ret.AddInfor(log, milestone: ApplyPkgMileStone.VaildateSubPackage.SmCode());
                    arg.NeedStartPkgs.Add(ipi);
                }
                log = string.Format("End to Validate To Be Start Pkg {0}-{1}-{2}", ipi.PkgId, ipi.PkgName, ipi.Version);
                ret.AddInfor(log, milestone: ApplyPkgMileStone.VaildateSubPackage.SmCode());
            }
            return ret;
        }



        /// <summary>
        /// Legacy variant of GetToBeStartPkg on imported rows. A started row whose FISREPLACE is 0
        /// is skipped, or with riaseExcetiopn ends the loop with Successful false. A replaceable
        /// row is queued when the installed version is at or below (sameVerCanRun) or strictly
        /// below the row's FVersion. Rows not yet started are queued.
        /// </summary>
        [Obsolete("请使用方法GetToBeStartPkg")]
        private static ResultInfo<ConflictInfo> GetToBeStart(List<DynamicObject> willBeStarted, Dictionary<string, Version> started, bool ignoreVer, bool riaseExcetiopn, bool sameVerCanRun = false)
        {
            ResultInfo<ConflictInfo> ret = new ResultInfo<ConflictInfo>("", new ConflictInfo() { NeedStartedPackages = new List<string>() }, true);

            foreach (var item in willBeStarted)
            {
                if (started.ContainsKey(item["FPKGID"].ToString()))
                {
                    if (Convert.ToInt32(item["FISREPLACE"]) == 0)
                    {
                        Logger.Info("", string.Format("The package {0}({1}) don't allow be apply reduplicated", item["FPKGID"], item["FName"]));
                        if (riaseExcetiopn)
                        {
                            ret.Message = string.Format(ResManager.LoadKDString("此安装包{0}({1})不允许重复执行安装", "002556030026217", SubSystemType.BOS), item["FPKGID"], item["FName"]);
                            ret.Successful = false;
                            break;
                        }

                        continue;
                    }
                    else
                    {
                        var vpMF = started[item["FPKGID"].ToString()];
                        if (sameVerCanRun && !ignoreVer && vpMF <= ConverToVer(item["FVersion"].ToString()))
                        {
                            ret.Result.NeedStartedPackages.Add(item["FPKGID"].ToString());
                            continue;
                        }
                        else if (!sameVerCanRun && !ignoreVer && vpMF < ConverToVer(item["FVersion"].ToString()))
                        {
                            ret.Result.NeedStartedPackages.Add(item["FPKGID"].ToString());
                            continue;
                        }
                        else
                        {
                            Logger.Info("", string.Format("The higher version has been applied in for package {0}({1}),don't need to apply again", item["FPKGID"], item["FName"]));
                        }
                    }

                }
                else
                {
                    ret.Result.NeedStartedPackages.Add(item["FPKGID"].ToString());
                }

            }
            return ret;
        }


        private static Version ConverToVer(string input)
        {
            Version tempTarget;
            if (Version.TryParse(input, out tempTarget))
            {
                return tempTarget;
            }
            return new Version(0, 0, 0, 0);
        }

        /// <summary>
        /// Replaces composite package ids in the list with the extension package ids listed for
        /// them in the management database and returns the same list object after changing it. Null
        /// or empty input returns null. Ids that are not composite stay where they are, and detail
        /// ids are appended at the end.
        /// </summary>
        private static List<string> TransformPrdPkgToExcutePkg(Context ctx, List<string> pkgIdCollection)
        {
            if (pkgIdCollection == null || pkgIdCollection.Count == 0)
            {
                return null;
            }

            // The service is obtained with an empty string and then asked for the management
            // context, so both queries run against the management database whatever the caller's
            // data center.
            IDataCenterService dataCenterService = Kingdee.BOS.Contracts.ServiceFactory.GetDataCenterService("");
            Context managementDCCtx = dataCenterService.GetManagementDataCenterContext();
            IDBService dbSvr = Kingdee.BOS.Contracts.ServiceFactory.GetDBService(managementDCCtx);
            // Each id gets its own parameter: ids [A, B] give "@FCPID0,@FCPID1" in the IN list, so
            // the values never enter the SQL text.
            var pkgParams = pkgIdCollection.Select((e, i) => new SqlParam("@FCPID" + i, System.Data.DbType.String, e)).ToArray();
            string compositeSql = "SELECT FCPID FROM T_BOS_COMPOSITEPACKAGE WHERE FCPID IN(" + string.Join(",", pkgIdCollection.Select((e, i) => "@FCPID" + i)) + ")";
            DynamicObjectCollection compositeRows = dbSvr.ExecuteDynamicObject(managementDCCtx, compositeSql, null, null, System.Data.CommandType.Text, pkgParams);
            if (compositeRows != null && compositeRows.Count > 0)
            {
                var cpids = compositeRows.Select(e => e["FCPID"] as string).ToList();
                // Parameters are rebuilt from the composite ids that matched, so their numbering
                // starts again at 0 for the detail query.
                var cpParams = cpids.Select((e, i) => new SqlParam("@FCPID" + i, System.Data.DbType.String, e)).ToArray();
                string detailSql = "SELECT FEXTPACKAGEID FROM T_BOS_COMPOSITEPACKAGEDETAIL WHERE FCPID IN(" + string.Join(",", cpids.Select((e, i) => "@FCPID" + i)) + ")";
                DynamicObjectCollection detailRows = dbSvr.ExecuteDynamicObject(managementDCCtx, detailSql, null, null, System.Data.CommandType.Text, cpParams);
                if (detailRows != null && detailRows.Count > 0)
                {
                    pkgIdCollection.AddRange(detailRows.Select(e => e["FEXTPACKAGEID"] as string));
                }
                foreach (var item in cpids)
                {
                    // List.Remove deletes only the first occurrence of each composite id.
                    pkgIdCollection.Remove(item);
                }
            }
            return pkgIdCollection;
        }

        /// <summary>
        /// Recursively expands composite packages into their leaf package ids, extracting each
        /// composite so the child packages inside it can be read. Other ids pass through unchanged;
        /// order follows the input, with children in resource order. GetManifest must succeed for
        /// every id, including child ids found inside composites.
        /// </summary>
        private static List<string> GetPkgIdsCollection(List<string> pkgIdCollection)
        {
            List<string> cltPkgs = new List<string>();
            foreach (var item in pkgIdCollection)
            {
                var mf = PackageRepository.Current.GetManifest(item);
                if (mf.PackageType == typeof(CompositePackage))
                {
                    PackageRepository.Current.ExtractePackage(item);
                    var pkgDir = PackageRepository.Current.getPackageExtractedDir(item);
                    foreach (var p in mf.ResourceItems.Where(t => t.ResourceType == ResourceType.CompositedPackage))
                    {
                        var childManifest = PackageRepository.Current.GetManifestFromPkg(Path.Combine(pkgDir, p.FilePath));
                        cltPkgs.AddRange(GetPkgIdsCollection(new List<string>() { childManifest.PackageId }));
                    }
                    continue;
                }
                else
                {
                    cltPkgs.Add(item);
                }
            }
            return cltPkgs;
        }

        /// <summary>
        /// Starts the packages in arg.NeedStartPkgs, so a validation call must have filled that
        /// list first. It makes three passes over one StartEntity list: build entities per package
        /// type, push assembly-model packages to web sites (skipped on upgrade), then validate and
        /// start data-model packages in the data center and record the composite main package's
        /// version. Any error while building entities is logged and rethrown.
        /// </summary>
        internal static StartResult StartPkg(Context ctx, StartArg arg)
        {
            var dc = GetDataCenter(ctx);
            List<StartEntity> startEtys = new List<StartEntity>();
            var log = string.Format("");
            foreach (var p in arg.NeedStartPkgs)
            {
                Manifest mf;
                try
                {
                    arg.Result.AddInfor(string.Format("StartPkg GetManifest{0}",p.PkgId), milestone: "SN100047");
                    mf = PackageRepository.Current.GetManifest(p.PkgId);

                    if (mf.PackageType == typeof(AssemblyModel))
                    {
                        arg.Result.AddInfor(string.Format("StartPkg PreStartAM-{0}", mf.PackageName), milestone: "SN100047");
                        // Stand-alone assembly and data-model packages each get an entity of their
                        // own, with the package itself as MainPkg.
                        startEtys.Add(PreStartAM(ctx, arg, null, mf));
                    }
                    else if (mf.PackageType == typeof(DataModel))
                    {
                        arg.Result.AddInfor(string.Format("StartPkg  PreStartDM-{0}", mf.PackageName), milestone: "SN100047");
                        startEtys.Add(PreStartDM(ctx, arg, null, mf));
                    }
                    else if (mf.PackageType == typeof(CompositePackage))
                    {
                        arg.Result.AddInfor(string.Format("StartPkg  PreStartCP-{0}", mf.PackageName), milestone: "SN100047");
                        // PreStartCP appends its entity to startEtys itself, so its return value
                        // is not needed here.
                        PreStartCP(ctx, arg, startEtys, mf);
                    }
                    else
                    {
                        // Any other package type is rejected; the catch below wraps it like the
                        // other failures.
                        throw new NotSupportedException(string.Format("UnSupport PackageType{0}", mf.PackageType.ToString()));
                    }
                }
                catch (Exception ex)
                {
                    log = string.Format("Fail To GetManifest or PreStart Package {0}", ex.Message);
                    Logger.Error("Install", log, ex);
                    throw new Exception(log, ex);
                }
            }
            //只有升级的时候不执行asp.net的评估代码
            if (!arg.IsUpgrade)
            {
                foreach (var ety in startEtys)
                {
                    // Entities without sites, such as data-model packages or management assembly
                    // packages, give no site work.
                    if (ety.Sites == null || ety.Sites.Count == 0) { continue; }
                    arg.Result.AddInfor("Current Process is Not Upgrade，Need To ApplyPkgAtBizSite in Site", milestone: "SN100070", index: 1);
                    //先下发AM包到asp.net站点
                    ApplyPkgAtBizSite(arg, ety, ctx);
                }
            }
            foreach (var ety in startEtys)
            {
                //先下放DM包，然后在启动DM和AM包
                if (ety.DC != null && ety.DC.DMPkgs.Count > 0)
                {
                    arg.Result.AddInfor(string.Format("Begin To Start startEntity follow DM[{0}] in {1}", string.Join(",", ety.DC.DMPkgs.Select((c) => { return c.PackageName; })), ctx.DataCenterName), milestone: "SN100042", index: 1); //在当前国家（DC）下启用的数据模式包
                    //保证PkgIds里面不包含重复的包
                    var arg2 = arg.CopyBaseTo<StartArg>();
                    arg2.PkgIds = ety.DC.DMPkgs.ToStartPkgList();
                    arg2.InstallItem = new InstallItem() { DataCenterIds = new List<string>() { ety.DC.DcId } };
                    arg2.Result = arg.Result;
                    // Data-model packages are validated again against the current started
                    // versions, so only those that still need starting are passed to dc.StartPkg.
                    var r = ValidateToStartPkg(ctx, arg2, false);
                    // Because Result is the shared arg.Result, a Fail status set on it earlier in
                    // the run also triggers this throw.
                    if (r.Result == OpeResult.Fail)
                    {
                        throw new Exception(string.Format("Fail ValidateToStartPkg [{0}] in {1}", string.Join(",", ety.DC.DMPkgs.Select((c) => { return c.PackageName; })), ctx.DataCenterName));
                    }
                    // Only the validated NeedStartPkgs and the shared Result are carried into the
                    // argument handed to dc.StartPkg.
                    var stargArg4Dc = arg2.CopyBaseTo<StartArg>();//应为  arg2含有的属性，ctx无法使用
                    stargArg4Dc.Result = arg.Result;
                    stargArg4Dc.NeedStartPkgs = arg2.NeedStartPkgs;
                    dc.StartPkg(ctx, stargArg4Dc);
                    arg.Result.AddInfor(string.Format("End To Start startEntity follow DM[{0}] in {1}", string.Join(",", ety.DC.DMPkgs.Select((c) => { return c.PackageName; })), ctx.DataCenterName), milestone: "SN100042", index: 2);
                }
                // The composite test compares type names, and composites whose Deploy is Client
                // get no version update.
                if (ety.MainPkg.PackageType.Name.Equals(typeof(CompositePackage).Name) && ety.MainPkg.Deploy != DeployType.Client)
                {
                    //↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓ 更新补丁版本号 ↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓↓    
                    arg.Result.AddInfor(string.Format("Start UpdateVerPkg package {0}[{1}] In {2}", ety.MainPkg.PackageName, (ety.MainPkg.Version), string.IsNullOrWhiteSpace((ctx.DataCenterName))?"MC":ctx.DataCenterName), milestone: "SN100043", index: 1);
                    // arg.UnHiddenPkg is forwarded together with the main package's id, name,
                    // version and type.
                    dc.Depoyer.UpdateVerPkg(ctx, new StartPkgInfo() { PkgId = ety.MainPkg.PackageId, PkgName = ety.MainPkg.PackageName, Version = ety.MainPkg.Version, PkgType =ety.MainPkg.EnumPackageType.ToString() },arg.UnHiddenPkg);
                    arg.Result.AddInfor(string.Format("End UpdateVerPkg package {0}[{1}] In {2}", ety.MainPkg.PackageName, (ety.MainPkg.Version), string.IsNullOrWhiteSpace((ctx.DataCenterName)) ? "MC" : ctx.DataCenterName), milestone: "SN100043", index: 2);

                    //↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑ 更新补丁版本号 ↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑
                }
            }
            return arg.Result as StartResult;
        }

        /// <summary>
        /// For each site of the entity: stop the web server, apply the entity's assembly packages,
        /// record the main package as installed on the site, and restart the server only if this
        /// call stopped it. A failure on a site is logged and rethrown, so later sites are not
        /// processed, but the finally block still restarts that site's server.
        /// </summary>
        private static void ApplyPkgAtBizSite(StartArg arg, StartEntity entity, Context ctx = null)
        {

            foreach (var item in entity.Sites)
            {
                // A new deployer is created from the site's deploy item before each remote step,
                // and again for the restart.
                var deployer = item.Site.DeploySite.CreateDeployerByDeployItem();
                var isStoppedWeb = Utility.StopWebServer(deployer, arg);
                var arg1 = arg.CopyBaseTo<StartArg>();
                // Each assembly package gets a download Uri prepared for this deployer through
                // GetTargetPackageUri.
                arg1.PkgIds = item.AMPkgs.Select<Manifest, StartPkgInfo>((i) =>
                {
                    return new StartPkgInfo()
                    {
                        PkgId = i.PackageId,
                        MasterId = i.MasterId,
                        PkgName = i.PackageName,
                        DepType = (DepType)Enum.Parse(typeof(DepType), i.Deploy.ToString()),
                        Version = i.Version,
                        Uri = GetTargetPackageUri(deployer, i.PackageId, ctx, "InstallAMToBIZ"),
                        PkgType = i.EnumPackageType.ToString()
                    };
                }).ToList();

                try
                {


                    var pkgLogMsg = "";
                    pkgLogMsg = string.Format("Begin Installed package {0}[{1}] In {2} When StartPkg", entity.MainPkg.PackageName, entity.MainPkg.Version, item.Site.DeploySite.DisplayName);
                    arg.Result.AddInfor(pkgLogMsg, milestone: "SN100070", packageType: "InstallAMToBIZ");
                    deployer = item.Site.DeploySite.CreateDeployerByDeployItem();
                    deployer.ApplyPkg(arg1, new List<SiteInfo>() { item.Site });
                    deployer = item.Site.DeploySite.CreateDeployerByDeployItem();
                    // The installed record names the entity's main package, not the individual
                    // assembly packages that were applied.
                    Utility.UpdateInstalledPackageInfo(deployer, item.Site, new List<StartPkgInfo>() {
                        new StartPkgInfo(){ PkgId=entity.MainPkg.PackageId,MasterId=entity.MainPkg.MasterId,
                         DepType = (DepType)Enum.Parse(typeof(DepType), entity.MainPkg.Deploy.ToString()),
                         PkgName = entity.MainPkg.PackageName, Version=entity.MainPkg.Version.ToString(),PkgType=entity.MainPkg.EnumPackageType.ToString() } }, arg);


                    pkgLogMsg = string.Format("Installed package {0}[{1}] In {2} When StartPkg", entity.MainPkg.PackageName, entity.MainPkg.Version, item.Site.DeploySite.DisplayName);
                    arg.Result.AddInfor(pkgLogMsg, milestone: "SN100070", index: 2);
                }
                catch (Exception eBiz)
                {
                    var errMsg = string.Format("Fail to apply pkg at biz site where StartPkg, error:{0}", eBiz.Message);
                    Logger.Error("Install", errMsg, eBiz);
                    throw new Exception(errMsg, eBiz);

                }
                finally
                {
                    // A restart failure is recorded as an error and logged but not thrown, so an
                    // exception from the try block still reaches the caller unchanged.
                    if (isStoppedWeb)//只有之钱停了的,这里才启动
                    {
                        try
                        {
                            deployer = item.Site.DeploySite.CreateDeployerByDeployItem();
                            Utility.StartWebServer(deployer, arg);
                        }
                        catch (Exception ex)
                        {
                            arg.Result.AddError(string.Format("Begin Installed package When StartPkg To StartWebServer Fail,{0}-{1}-{2}", ex.Message, ex.Source, ex.StackTrace), milestone: "SN100070");
                            Logger.Error("Install", "Begin Installed package When StartPkg To StartWebServer Fail", ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the repository's file Uri for the package as seen by the given deployer.
        /// </summary>
        private static string GetTargetPackageUri(IWebServerDeployer deployer, string pkgId, Context context = null, string milestone = null)
        {
            var value = PackageRepository.Current.GetFileUriForDeployer(deployer, pkgId);

            return value;
        }
        /// <summary>
        /// Legacy entry point; every call throws NotSupportedException.
        /// </summary>
        [Obsolete("请使用StartPkg")]
        internal static void Start(Context ctx, Kingdee.BOS.MC.Contracts.IPackageService ipsvr, List<string> pkgIdCollection, List<HostInfo> hosts, int actionType = 0, bool fored = false)
        {
            throw new NotSupportedException("Start is Obsolete");
        }

        /// <summary>
        /// 应用组合包
        /// </summary>
        /// <param name="actionType">0.start 1.upgrade 2.install</param>
        [Obsolete("请使用方法PreStartCP")]
        private static void ApplyCompositePackage(Context ctx, Kingdee.BOS.MC.Contracts.IPackageService ipsvr,
            List<Manifest> lstAssemblyModelManifest, List<Manifest> lstDataModelManifest,
            string pkgId, Manifest manifest, List<HostInfo> hosts,
            List<ApplySiteItem> needApplyAMItems, int actionType)
        {
            // Legacy composite apply; every call throws NotSupportedException.
            throw new NotSupportedException("Start is Obsolete");
        }

        /// <summary>
        /// Copies the LicModelCollection resources of a manifest from the extracted package folder
        /// dir into the setup folder, considering only resources whose file exists under dir.
        /// Without ASP.NET hosting, the setup folder is the parent of the calling assembly's
        /// folder; when hosted, it is the application base folder.
        /// </summary>
        private static void ExtractLicModel(StartArg ar, Manifest manifest, string dir)
        {
            var pkgs = manifest.ResourceItems.Where(t => t.ResourceType == ResourceType.LicModelCollection && File.Exists(Path.Combine(dir, t.FilePath))).ToList();
            if (pkgs.Count > 0)
            {
                ar.Result.AddInfor(string.Format("Start ExtractLicModel From {0} ", manifest.PackageName));
            }

            foreach (var lp in pkgs)
            {
                string setupDir = null;
                if (!HostingEnvironment.IsHosted)
                {
                    Assembly asm = Assembly.GetCallingAssembly();
                    // CodeBase is a URI string, so its folder is parsed as a Uri and LocalPath
                    // turns it back into a file path.
                    Uri uri = new Uri(Path.GetDirectoryName(asm.CodeBase));
                    setupDir = new DirectoryInfo(uri.LocalPath).Parent.FullName;
                }
                else
                {
                    setupDir = AppDomain.CurrentDomain.BaseDirectory;
                }
                ar.Result.AddInfor(string.Format("ExtractLicModel CopyToSetup From {0} To {1}", dir, setupDir));
                lp.CopyToSetup(dir, setupDir, true);
            }
            if (pkgs.Count > 0)
            {
                ar.Result.AddInfor(string.Format("End ExtractLicModel From {0} ", manifest.PackageName));
            }
        }

        /// <summary>
        /// Prepares a composite package for starting. It records its master id and deploy type on
        /// ar, extracts it in the repository, checks that the extracted manifest has the same id
        /// and version, copies LicModelCollection resources and adds one StartEntity for it. Each
        /// child package inside is validated on its own. Children that still need starting go to
        /// the entity's site list (assembly models) or data-model list.
        /// </summary>
        private static List<StartEntity> PreStartCP(Context ctx, StartArg ar, List<StartEntity> entitys, Manifest manifest)
        {
            if (entitys == null)
            {
                entitys = new List<StartEntity>();
            }
            if (ar != null)
            {
                ar.CPMasterId = manifest.MasterId;
                ar.CPDepType = (DepType)Enum.Parse(typeof(DepType), manifest.Deploy.ToString());
            }
            ar.Result.AddInfor(string.Format("PreStartCP Start ExtractePackage {0} from Temp To PackageCollect", manifest.PackageName));
            var extractMf = PackageRepository.Current.ExtractePackageToManifest(manifest.PackageId);
            // A mismatch means the repository extracted a different id or version than the one
            // requested, and starting is refused.
            if (extractMf.PackageId != manifest.PackageId || extractMf.Version != manifest.Version)
            {
                throw new Exception(string.Format("Fail To PreStartCP,Need Start Manifest {0}-{1},Actual Start Manifest {2}-{3}", manifest.PackageName, manifest.Version, extractMf.PackageName, extractMf.Version));
            }
            var pkgDir = PackageRepository.Current.getPackageExtractedDir(manifest.PackageId);
            ar.Result.AddInfor(string.Format("PreStartCP End ExtractePackage {0} from Temp To PackageCollect", manifest.PackageName));

            ExtractLicModel(ar, manifest, pkgDir);//解压许可model
            // InstallItem.DataCenterIds must hold at least one id; only the first is used as the
            // entity's target data center.
            StartEntity entity = new StartEntity() { MainPkg = manifest, DC = new DCEntityItem() { DcId = ar.InstallItem.DataCenterIds[0], DMPkgs = new List<Manifest>() } };
            entitys.Add(entity);

            foreach (var item in manifest.ResourceItems.Where(t => t.ResourceType == ResourceType.CompositedPackage))
            {
                // Child manifests are read from the package files inside the extracted folder,
                // found by each resource's FilePath.
                Manifest childs = PackageRepository.Current.GetManifestFromPkg(Path.Combine(pkgDir, item.FilePath), true);
                ar.Result.AddInfor(string.Format("PreStartCP Start ValidateToStartPkg {0} in {1}", childs.PackageName, ctx.DataCenterName));
                var arg2 = ar.CopyBaseTo<StartArg>();
                arg2.Result = ar.Result;
                arg2.InstallItem = ar.InstallItem;
                arg2.PkgIds = new List<StartPkgInfo>() { new StartPkgInfo() { PkgId = childs.PackageId, Version = childs.Version, PkgName = childs.PackageName, PkgType = childs.EnumPackageType.ToString() } };
                // Each child is validated in its own StartArg so its NeedStartPkgs stays apart
                // from the parent's list, while messages still go to the shared Result.
                var r = ValidateToStartPkg(ctx, arg2, false);
                if (r.Result == OpeResult.Fail)
                {
                    throw new Exception(string.Format("Fail ValidateToStartPkg {0} in {1}", childs.PackageName, ctx.DataCenterName));
                }
                ar.Result.AddInfor(string.Format("PreStartCP End ValidateToStartPkg {0} in {1} ", childs.PackageName, ctx.DataCenterName));
                // Children already started at an acceptable version are left out of the entity.
                if (arg2.NeedStartPkgs.Count > 0)
                {
                    if (childs.PackageType == typeof(AssemblyModel))
                    {
                        // PreStartAM writes into entity.Sites, so the list must exist before that
                        // call.
                        if (entity.Sites == null)
                        {
                            entity.Sites = new List<SiteEntityItem>();
                        }
                        PreStartAM(ctx, ar, entity, childs);
                    }
                    else if (childs.PackageType == typeof(DataModel))
                    {
                        if (entity.DC == null)
                        {
                            entity.DC = new DCEntityItem() { DcId = ar.InstallItem.DataCenterIds[0], DMPkgs = new List<Manifest>() };
                        }
                        PreStartDM(ctx, ar, entity, childs);
                    }
                }
            }
            return entitys;
        }

        /// <summary>
        /// Adds an assembly-model manifest to every deploy site in ar.InstallItem.DeployItems,
        /// grouping by site Id so that one SiteEntityItem holds all packages for a site. A new
        /// entity is created only when none is passed, and a passed entity must already have Sites.
        /// A package whose Deploy equals Management is added to no site and only gives a warning.
        /// </summary>
        private static StartEntity PreStartAM(Context ctx, StartArg ar, StartEntity entity, Manifest manifest)
        {
            if (entity == null)
            {
                entity = new StartEntity() { MainPkg = manifest, Sites = new List<SiteEntityItem>() };
            }
            if (manifest.Deploy == DeployType.Management)
            {
                var log = string.Format("For management package,don't need to deploy to business site {0}({1})", manifest.PackageId, manifest.PackageName);
                ar.Result.AddWarning(log, milestone: "SN100047");
                Logger.Info("", log);
                return entity;
            }
            if (ar.InstallItem.DeployItems != null)
            {
                SiteEntityItem sei;
                foreach (var deploySite in ar.InstallItem.DeployItems)
                {
                    // Sites are matched by Id with Equals; the first package for a site creates
                    // its entry with that package as its only member.
                    sei = entity.Sites.Where(t => t.Site.Id.Equals(deploySite.Id)).FirstOrDefault();
                    if (sei == null)
                    {
                        sei = new SiteEntityItem() { AMPkgs = new List<Manifest>() { manifest }, Site = deploySite };
                        entity.Sites.Add(sei);
                    }
                    else
                    {
                        sei.AMPkgs.Add(manifest);
                    }

                }
            }
            return entity;
        }

        /// <summary>
        /// Appends a data-model manifest to the entity's DC list. When no entity is passed, a new
        /// one targets the first data center id of ar.InstallItem; a passed entity must have DC
        /// set.
        /// </summary>
        private static StartEntity PreStartDM(Context ctx, StartArg ar, StartEntity entity, Manifest manifest)
        {
            if (entity == null)
            {
                entity = new StartEntity() { MainPkg = manifest, DC = new DCEntityItem() { DcId = ar.InstallItem.DataCenterIds[0], DMPkgs = new List<Manifest>() } };
            }

            entity.DC.DMPkgs.Add(manifest);

            return entity;
        }

        /// <summary>
        /// Legacy collection of assembly packages. For an upgrade (actionType 1) the manifest is
        /// only listed; management-only packages are neither listed nor deployed. Otherwise one
        /// ApplySiteItem is queued for each ApplicationObjectServer virtual directory of each host
        /// site. Errors on one host are logged and the other hosts still run.
        /// </summary>
        [Obsolete("请使用ApplyAssemblyPkg")]
        private static void ApplyAssemblyPackage(Context ctx, Kingdee.BOS.MC.Contracts.IPackageService pkgSvr, List<Manifest> lstAssemblyModelManifest,
            string pkgId, Manifest manifest, List<HostInfo> hosts, List<ApplySiteItem> needApplyAMs, int actionType = 0)
        {
            if (actionType == 1)
            {
                //升级不需要下发，只需要初始化MainFest
                lstAssemblyModelManifest.Add(manifest);
                var log = string.Format("For upgrading,the assembly package don't need to deploy {0}({1})", manifest.PackageId, manifest.PackageName);
                Logger.Info("", log);
                //不下发，只需要加到清单
                return;
            }

            if (manifest.Deploy == DeployType.Management)
            {
                //如果待启动的包是管理中心专属的，
                var log = string.Format("For management package,don't need to deploy to business site {0}({1})", manifest.PackageId, manifest.PackageName);
                Logger.Info("", log);
                return;
            }
            lstAssemblyModelManifest.Add(manifest);


            var webs = KDEnvironment.Current.WebServers;
            if (webs != null && webs.Count > 0)
            {
                foreach (var host in hosts)
                {
                    try
                    {
                        // Hosts are matched to configured web servers by name, ignoring case; a
                        // host with no match or no sites is logged and skipped.
                        var webHost = webs.Where(t => { return t.HostName.Equals(host.Name, StringComparison.CurrentCultureIgnoreCase); }).FirstOrDefault();
                        if (webHost == null || host.Sites == null || host.Sites.Count == 0)
                        {
                            Logger.Error("", string.Format("Can't found  the Host Site {0} in({1})", host.Name, string.Join(",", webs.Select(p => p.HostName).ToList())));
                            continue;
                        }
                        string targetUri = PackageRepository.Current.GetFileUriForDeployer(webHost.ManagementService, pkgId);
                        foreach (var site in host.Sites)
                        {
                            // A null VirtualDirs collection is read as empty.
                            foreach (var vd in (site.VirtualDirs ?? new List<VirtualDirectoryInfo>()).Where(t => t.Type == VDType.ApplicationObjectServer))
                            {
                                needApplyAMs.Add(new ApplySiteItem()
                                {
                                    WebHost = webHost,
                                    Host = host,
                                    PkgId = pkgId,
                                    PkgUri = targetUri,
                                    Site = site,
                                    VirtaulDir = vd,
                                    PkgDisplay = string.Format("{0}({1})", manifest.PackageName, manifest.Version)
                                });
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        var log = string.Format("Error to deploy package {0}:{1}", manifest.PackageName, ex.Message + ex.StackTrace);
                        Logger.Error("", log, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Applies one queued package to one virtual directory through the web host's management
        /// service and writes a package log entry for the outcome. Exceptions are logged and
        /// written to the package log, not rethrown.
        /// </summary>
        private static void ApplyPkgInVD(Context ctx, Kingdee.BOS.MC.Contracts.IPackageService pkgSvr, ApplySiteItem item, int actionType)
        {
            // actionType 0 is labelled "Start" and any other value "Upgrade".
            var operate = actionType == 0 ? "Start" : "Upgrade";
            try
            {
                ResultInfo ret = item.WebHost.ManagementService.ApplyExtPackage(item.Site.Name, item.VirtaulDir.Name, item.PkgUri);
                if (ret.Successful)
                {
                    var log = string.Format("Successfully deploy package {3}({0},{1},{2}).", item.Host.Name, item.Site.Name, item.VirtaulDir.DisplayName, item.PkgDisplay);
                    pkgSvr.WritePackageLog(ctx, item.PkgId, operate, log, item.PkgId, true);
                    Logger.Info("", log);
                }
                else
                {
                    var log = string.Format("Fail to deploy package {3}({0},{1},{2}):{4}", item.Host.Name, item.Site.Name, item.VirtaulDir.DisplayName, item.PkgDisplay, ret.Message);
                    pkgSvr.WritePackageLog(ctx, item.PkgId, "Start", log, item.PkgId, true);
                    Logger.Error("", log);
                }
            }
            catch (Exception ex)
            {
                var log = string.Format("Error to deploy package {0}:{1}", item.PkgDisplay, ex.Message + ex.StackTrace);
                Logger.Error("", log, ex);
                pkgSvr.WritePackageLog(ctx, item.PkgId, operate, log, item.PkgId, true);
            }
        }

        #region Host And Site helper
        /// <summary>
        /// Builds one HostInfo per configured web server, holding the sites that server's
        /// management service reports. A server that fails to answer is logged and reported to the
        /// install log but kept with an empty site list. With no web servers configured, an empty
        /// list is returned.
        /// </summary>
        internal static List<HostInfo> GetHostInfos()
        {
            List<HostInfo> hosts = new List<HostInfo>();
            if (KDEnvironment.Current.WebServers == null) { return hosts; }
            foreach (var item in KDEnvironment.Current.WebServers)
            {
                HostInfo host = new HostInfo() { Name = item.HostName, Sites = new List<WebSiteInfo>() };
                hosts.Add(host);
                try
                {
                    var sites = item.ManagementService.GetWebSites().Result.Select(webSite => webSite).ToList();
                    host.Sites.AddRange(sites.Select((webSiteObject) => { return (WebSiteInfo)webSiteObject; }).ToList());
                }
                catch (Exception ex)
                {
                    var log = string.Format("Fail to load WebSite :{0}-{1}", item.HostName, ex.Message);
                    Logger.Error("Install", log, ex);
                    Install.Core.DeployServiceLogHelper.ReportInstall(null, new Install.Core.InstallLogArg()
                    {
                        InstallID = Utility.GetInstallID(),
                        Message = log,
                        LogType = "ERROR",
                        Level = 10,
                        Title = "Do",
                        Milestone = "Common"
                    });
                }
            }
            return hosts;
        }
        /// <summary>
        /// Collects every site from every configured web server, setting RemoteHostName on each to
        /// the host it came from. A server that fails is logged and reported, and its sites are
        /// left out.
        /// </summary>
        internal static List<SiteInfo> GetSiteInfo()
        {
            List<SiteInfo> sites = new List<SiteInfo>();
            if (KDEnvironment.Current.WebServers == null) { return sites; }
            foreach (var item in KDEnvironment.Current.WebServers)
            {
                try
                {
                    var sc = item.ManagementService.GetAllSites().ToList();
                    foreach (var site in sc)
                    {
                        site.RemoteHostName = item.HostName;
                    }
                    sites.AddRange(sc);
                }
                catch (Exception ex)
                {
                    var log = string.Format("Fail to load WebSite :{0}-{1}", item.HostName, ex.Message);
                    Logger.Error("Install", log, ex);
                    Install.Core.DeployServiceLogHelper.ReportInstall(null, new Install.Core.InstallLogArg()
                    {
                        InstallID = Utility.GetInstallID(),
                        Message = log,
                        LogType = "ERROR",
                        Level = 10,
                        Title = "Do",
                        Milestone = "InstallAMToBIZ"
                    });
                }
            }
            return sites;
        }
        /// <summary>
        /// 根据Context，过滤出可用的HostInfo
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="allHosts"></param>
        /// <returns></returns>
        internal static List<HostInfo> FilterHostInfoByContex(Context ctx, List<HostInfo> allHosts)
        {
            //目前没有东西可以区分
            return allHosts;
        }

        /// <summary>
        /// Same as GetSiteInfo, but only for web servers whose HostName equals hostName exactly,
        /// with case counting. It returns null when no web servers are configured and an empty list
        /// when none matches.
        /// </summary>
        internal static List<SiteInfo> GetSiteInfoInHost(string hostName)
        {
            List<SiteInfo> sites = new List<SiteInfo>();
            if (KDEnvironment.Current.WebServers == null) { return null; }
            foreach (var item in KDEnvironment.Current.WebServers)
            {
                try
                {
                    if (hostName != item.HostName)
                    {
                        continue;
                    }
                    var sc = item.ManagementService.GetAllSites().ToList();
                    foreach (var site in sc)
                    {
                        site.RemoteHostName = item.HostName;
                    }
                    sites.AddRange(sc);
                }
                catch (Exception ex)
                {
                    var log = string.Format("Fail to load WebSite :{0}-{1}", item.HostName, ex.Message);
                    Logger.Error("Install", log, ex);
                    Install.Core.DeployServiceLogHelper.ReportInstall(null, new Install.Core.InstallLogArg()
                    {
                        InstallID = Utility.GetInstallID(),
                        Message = log,
                        LogType = "ERROR",
                        Level = 10,
                        Title = "Do",
                        Milestone = "InstallAMToBIZ"
                    });
                }
            }
            return sites;
        }

        /// <summary>
        /// Picks the DataCenterInfo to work on: the management data center for a cloud-server
        /// context, otherwise the business data center keyed by ctx.DBId. The dictionary indexer
        /// throws KeyNotFoundException when that id is not among the loaded business data centers.
        /// </summary>
        internal static DataCenterInfo GetDataCenter(Context ctx)
        {
            DataCenterInfo dc = null;
            if (ctx.DatabaseCategory == Context.DataBaseCategory.ClouldSvrDb)
            {
                dc = KDEnvironment.Current.DBServer.ManagementDataCenter;
            }
            else
            {
                dc = KDEnvironment.Current.DBServer.BusinessDataCenters[ctx.DBId];
            }
            return dc;
        }
        #endregion

        /// <summary>
        /// Builds an install log entry for the batch in arg. DCId and DeployItem both take
        /// ctx.DBId, while DCItem takes the data center name; SourceStartType is set to 0.
        /// </summary>
        internal static InstallLogArg GetNewLogTemp(AbstractInstallationArg arg, Context ctx, string SourceNo, string Milestone)
        {
            var DCName = ctx.DataCenterName;
            var DCId = ctx.DBId;
            var DCItem = ctx.DBId;
            var newLog = new InstallLogArg()
            {
                InstallID = arg.BatchNum,
                Title = "Do",
                Milestone = Milestone,
                DCId = DCId,
                DCItem = DCName,
                DeployItem = DCItem,
                SourceNo = SourceNo,
                SourceStartType = 0,
            };
            return newLog;
        }

        #region RemovePkgs
        /// <summary>
        /// 移除包的时候校验
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pkgIdCollection"></param>
        /// <returns></returns>
        internal static ResultInfo<ConflictInfo> ValidateToRemove(Context ctx, List<string> pkgIdCollection)
        {
            // Accepts the removal only when every id resolves to a manifest of PackageType.Normal;
            // otherwise it returns an unsuccessful result with a fixed message and no
            // ConflictInfo. On success the ids are copied into NeedRemovedPackages.
            ResultInfo<ConflictInfo> r = null;

            // The query is deferred; Count() below runs it and calls GetManifest once per id.
            var normalPkgs = pkgIdCollection.Select(p => PackageRepository.Current.GetManifest(p)).Where(p => p.EnumPackageType == PackageType.Normal);

            // Repeated ids are counted on both sides, so repeats alone do not fail the check.
            if (normalPkgs.Count() == pkgIdCollection.Count())
            {
                r = new ResultInfo<ConflictInfo>("", new ConflictInfo() { NeedRemovedPackages = pkgIdCollection.ToList() }, true);
            }
            else
            {
                r = new ResultInfo<ConflictInfo>(ResManager.LoadKDString("检测到当前移除的包中含有非组合包类型的扩展包", "002556030021418", SubSystemType.BOS), null, false);
            }

            return r;
        }

        internal static void Remove(Context ctx, List<string> pkgIdCollection)
        {
            // The management database record is removed before the repository copy.
            DataCenterInfoExt.Remove(KDEnvironment.Current.DBServer.ManagementDataCenter, ctx, pkgIdCollection);
            PackageRepository.Current.Remove(pkgIdCollection);
        }

        /// <summary>
        /// 停用前校验：只有在当前数据中心已启用的包才能停用。
        /// </summary>
        internal static ResultInfo<ConflictInfo> ValidateToStop(Context ctx, string pkgId)
        {
            // A null dictionary from GetAllStartedPackage is handled like a package that is not
            // started.
            DataCenterInfo dc = GetDataCenter(ctx);
            var startedPackages = dc.Depoyer.GetAllStartedPackage(ctx);
            if (startedPackages != null && startedPackages.ContainsKey(pkgId))
            {
                return new ResultInfo<ConflictInfo>("", null, true);
            }
            return new ResultInfo<ConflictInfo>(string.Format("包({0})在数据中心{1}中未启用，不能停用", pkgId, ctx.DataCenterName), null, false);
        }

        /// <summary>
        /// 在当前数据中心停用包（package 为已解压的包路径）。
        /// </summary>
        internal static void Stop(Context ctx, string package, string pkgId)
        {
            // Goes through GetDataCenter, so the same cloud or business routing picks the data
            // center that stops the package.
            GetDataCenter(ctx).Stop(ctx, pkgId);
        }
        #endregion
        #region 文件操作类
        /// <summary>
        /// Deletes every file and subfolder under dirInfo but keeps dirInfo itself. Read-only files
        /// are made Normal first, because FileInfo.Delete refuses read-only files.
        /// </summary>
        internal static void ClearDir(DirectoryInfo dirInfo)
        {

            foreach (FileInfo fileInfo in dirInfo.GetFiles())
            {
                if ((File.GetAttributes(fileInfo.FullName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    File.SetAttributes(fileInfo.FullName, FileAttributes.Normal);
                }
                fileInfo.Delete();
            }
            foreach (DirectoryInfo directoryInfo in dirInfo.GetDirectories())
            {
                // A read-only subfolder is reset to Normal before recursing; once ClearDir has
                // emptied it, Delete(true) removes the folder itself.
                if ((File.GetAttributes(directoryInfo.FullName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    File.SetAttributes(directoryInfo.FullName, FileAttributes.Normal);
                }
                ClearDir(directoryInfo);
                directoryInfo.Delete(true);
            }
        }

        /// <summary>
        /// Removes dir with everything in it; any failure, a missing folder included, is logged and
        /// swallowed.
        /// </summary>
        internal static void DropDir(string dir)
        {
            try
            {
                ClearDir(new DirectoryInfo(dir));
                System.IO.Directory.Delete(dir);
            }
            catch (Exception ex)
            {
                Logger.Error("", "Fail to drop dir:" + dir, ex);
            }


        }

        /// <summary>
        /// Resolves a package location to a local file path. Absolute local file URIs return their
        /// path, and UNC paths are first copied into pkgDir. ftp, http and https are downloaded
        /// into KDEnvironment.TempDir, and any other scheme returns the original string. A string
        /// that cannot form a Uri raises KDException.
        /// </summary>
        internal static string LoadFile(string fileUri, string pkgDir)
        {
            var temp = Path.Combine(pkgDir, "Install");
            Uri uri = null;
            if (Uri.TryCreate(fileUri, UriKind.RelativeOrAbsolute, out uri))
            {
                string destFile = null;
                switch (uri.Scheme.ToLower())
                {
                    case "file":
                        if (uri.IsAbsoluteUri)
                        {
                            if (uri.IsUnc)
                            {
                                // Only the file name is kept, so two sources with the same name
                                // replace each other in pkgDir.
                                destFile = Path.Combine(pkgDir, Path.GetFileName(uri.LocalPath));
                                File.Copy(fileUri, destFile, true);
                                return destFile;
                            }
                            else
                            {
                                return uri.LocalPath;
                            }
                        }
                        return uri.LocalPath;

                    case "ftp":
                    case "http":
                    case "https":
                        var request = uri.Scheme.Equals("ftp") ? WebRequest.Create(uri) : WebRequest.Create(uri);

                        var response = request.GetResponse();

                        // The download is named after the last path segment: a URI path ending in
                        // /pkgs/a.kdpkg gives a.kdpkg in TempDir, replacing any earlier file of
                        // that name.
                        destFile = Path.Combine(KDEnvironment.TempDir, Path.GetFileName(uri.LocalPath));
                        using (var fout = new FileStream(destFile, FileMode.Create))
                        {
                            var sstream = response.GetResponseStream();
                            // Copies in 1 KB chunks until Read returns 0, which marks the end of
                            // the response stream.
                            byte[] buffer = new byte[1024];
                            int size = sstream.Read(buffer, 0, buffer.Length);
                            while (size > 0)
                            {
                                fout.Write(buffer, 0, size);
                                size = sstream.Read(buffer, 0, buffer.Length);
                            }
                            fout.Flush();
                            sstream.Close();
                        }
                        return destFile;

                    default:

                        return uri.OriginalString;
                }

            }
            // Reached only when TryCreate fails, in which case uri is null and the message ends
            // with an empty value.
            throw new KDException("", "File format is not surpport:" + uri);
        }
        #endregion

    }
}
