/*
 * Imports package manifests and applies installed packages to deployment sites. ImportInternal can
 * validate first, then imports the non-product packages one by one. It then imports each product
 * package, extracts it, and recursively imports that product's follow packages without validation,
 * logging every step. UpdateInstalledPackageInfo and ApplyPkgsInSite both start a StartResult as
 * Successfull and hand it to InternalApplyPkgsInSite. UpdateInstalledPackageInfo rethrows
 * failures. ApplyPkgsInSite instead turns the result's messages into install log entries and
 * reports failures inside the returned result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Kingdee.BOS.DeployService.Contract;
using Kingdee.BOS.Package.ProductModel;


namespace Kingdee.BOS.DeployService
{
    /// <summary>
    /// 提供系统部署服务
    /// </summary>
    public partial class DeployerService : Contracts.IPackageService, MC.Contracts.IPackageService
    {
        /// <summary>
        /// 导入包
        /// </summary>
        private ResultInfo<ConflictInfo> ImportInternal(Context ctx, List<Tuple<string, Manifest>> manifests, bool doValidate, string prdPkgId = null)
        {
            ResultInfo<ConflictInfo> resultInfo;
            List<string> needImportedPkgs;
            // With validation, ValidateToImport picks which package ids still need importing, and
            // a failed validation returns at once with nothing imported. Without it, a successful
            // empty result is built and every given manifest's id counts as needed.
            if (doValidate)
            {
                resultInfo = PackageDeployer.ValidateToImport(ctx, manifests.Select(m => m.Item2).ToList());
                if (resultInfo.Successful)
                {
                    needImportedPkgs = resultInfo.Result.NeedImportedPackages;
                }
                else
                {
                    return resultInfo;
                }
            }
            else
            {
                resultInfo = new ResultInfo<ConflictInfo>("",null, true);
                needImportedPkgs = manifests.Select(t => t.Item2.PackageId).ToList();
            }
            // An empty list means nothing to import: the log names every package passed in, and
            // the validation result is returned unchanged.
            if (needImportedPkgs.Count == 0)
            {
                string v5 = string.Format("The package [{0}] has been imported.",string.Join(",", manifests.Select(m => m.Item2.PackageName)));
                Kingdee.BOS.Log.Logger.Info("", v5);
                return resultInfo;
            }
            // This LINQ query is deferred, so it re-filters the manifests each time the loops
            // below enumerate it.
            IEnumerable<Tuple<string, Manifest>> manifestTuples = from mf in manifests
                where needImportedPkgs.Contains(mf.Item2.PackageId)
                select mf;
            // Non-product packages are all imported before any product package is handled in the
            // second loop.
            foreach (Tuple<string, Manifest> current in manifestTuples.Where(t=>t.Item2.EnumPackageType != PackageType.Product))
            {
                Tuple<string, Manifest> packageTuple = current;
                // Import gets every selected tuple that shares this package id, not just the
                // current one.
                PackageDeployer.Import(ctx, manifestTuples.Where(t => t.Item2.PackageId.Equals(packageTuple.Item2.PackageId)));
                // During a recursive call for follow packages, prdPkgId holds the product's id. It
                // prefixes the message, e.g. "[P1]Successfully imported package ...", and the log
                // entries are filed under the product instead of the package itself.
                string prdPkgIdStr = prdPkgId == null ? "" : "[" + prdPkgId + "]";
                string text = prdPkgIdStr + string.Format("Successfully imported package {0}({1}[{2}]).",
                                packageTuple.Item2.PackageId, packageTuple.Item2.PackageName, packageTuple.Item2.Version);
                WritePackageLog(ctx, prdPkgId == null ? packageTuple.Item2.PackageId : prdPkgId, "Import", text,  packageTuple.Item2.PackageId);
                // Same entry as the line above, written again with the trailing flag set to true.
                WritePackageLog(ctx, prdPkgId == null ? packageTuple.Item2.PackageId : prdPkgId, "Import", text, packageTuple.Item2.PackageId,true);
            }
            foreach (Tuple<string, Manifest> current in manifestTuples.Where(t => t.Item2.EnumPackageType==PackageType.Product))
            {
                WritePackageLog(ctx, current.Item2.PackageId, "Import",
                    string.Format("Begin import product package:{0}({1}[{2}])",current.Item2.PackageId, current.Item2.PackageName, current.Item2.Version),
                    current.Item2.PackageId,true);
                Tuple<string, Manifest> packageTuple = current;
                PackageDeployer.Import(ctx, manifestTuples.Where(t => t.Item2.PackageId.Equals(packageTuple.Item2.PackageId)));
                // The path returned here is the folder against which each follow package's
                // FilePath is resolved.
                string cp_FullPath = PackageRepository.Current.ExtractePackage(current.Item2.PackageId);
                // A follow package is kept only if its HashCode is not blank and its file exists.
                // Its manifest is read from a file with the same base name next to it, e.g.
                // FilePath "sub/a.zip" reads "<folder>/sub/a.manifest".
                IEnumerable<Tuple<string, Manifest>> pkgs = from im in current.Item2.ResourceItems
                                    where im.ResourceType == ResourceType.FollowPkg && !string.IsNullOrWhiteSpace(im.HashCode) && System.IO.File.Exists(Path.Combine(cp_FullPath, im.FilePath))
                                    select new Tuple<string, Manifest>(Path.Combine(cp_FullPath, im.FilePath), Manifest.ReadFrom(Path.Combine(Path.GetDirectoryName(Path.Combine(cp_FullPath, im.FilePath)),Path.GetFileNameWithoutExtension(im.FilePath) + ".manifest")));
                // This is the complement of the query above: follow packages with a blank hash or
                // a missing file. They are only logged, never imported.
                IEnumerable<string> enumerable2 = from im in current.Item2.ResourceItems
                                   where im.ResourceType == ResourceType.FollowPkg && (string.IsNullOrWhiteSpace(im.HashCode) || !System.IO.File.Exists(Path.Combine(cp_FullPath, im.FilePath)))
                                   select im.FilePath;
                if (enumerable2.Count() > 0)
                {
                    WritePackageLog(ctx, current.Item2.PackageId, "Import", string.Format("Follow package can't found out：{0}",
                        string.Join(",", enumerable2)), null,true);
                }
                // The follow packages are imported recursively with validation turned off, and the
                // product id is passed so their logs are filed under the product. The result this
                // call returns is ignored.
                this.ImportInternal(ctx, pkgs.ToList(), false, current.Item2.PackageId);
                string text = string.Format("Successfully imported product package {0}({1}[{2}]).",
                                current.Item2.PackageId, current.Item2.PackageName, current.Item2.Version);
                WritePackageLog(ctx, current.Item2.PackageId, "Import", text, current.Item2.PackageId);
                WritePackageLog(ctx, current.Item2.PackageId, "Import", text, current.Item2.PackageId, true);
            }
            // The result is either the validation result or the default success result; the
            // outcome of each import is not added to it.
            return resultInfo;
        }

        /// <summary>
        /// 立即部署服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pkgIdCollection"></param>
        /// <param name="actionType"></param>
        /// <returns></returns>
        [Obsolete("请使用StartPkg")]
        public Kingdee.BOS.BusinessEntity.ResultInfo<Kingdee.BOS.BusinessEntity.ConflictInfo> Start(Context ctx, List<string> pkgIdCollection, int actionType=0)
        {
            // This method always throws, so callers must use StartPkg instead.
            throw new NotImplementedException("Start is Obsolete");
        }

        /// <summary>
        /// 更新产品版本信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sites"></param>
        /// <param name="batchNum"></param>
        /// <param name="pkgIds"></param>
        /// <param name="runSameVer"></param>
        /// <returns></returns>
        private Kingdee.BOS.Install.Core.StartResult UpdateInstalledPackageInfo(Context ctx, List<string> sites, string batchNum, bool runSameVer, List<string> pkgIds)
        {
            // The result starts as Successfull; InternalApplyPkgsInSite receives the site list,
            // true for the flag that ApplyPkgsInSite sets to false, and no install item.
            Kingdee.BOS.Install.Core.StartResult startResult = new Kingdee.BOS.Install.Core.StartResult();
            startResult.Result = Kingdee.BOS.Install.Core.OpeResult.Successfull;
            try
            {
                Kingdee.BOS.Install.Core.DeployServiceLogHelper.ReportInstall(ctx, new Kingdee.BOS.Install.Core.InstallLogArg()
                {
                    InstallID = batchNum,
                    Message = string.Format("Start UpdateInstalledPackageInfo, runSameVer:{0}", runSameVer),
                    LogType = "INFO",
                    Level = 7,
                    Title = "Do",
                    Milestone = "InstallAMToBIZ_UpdateVersion"
                });
                return InternalApplyPkgsInSite(ctx, batchNum, runSameVer, pkgIds, sites, startResult, true, null);
            }
            catch (Exception e)
            {
                // The result is marked Fail, but the exception is still thrown, so the caller sees
                // the exception rather than this result.
                startResult.Result = Kingdee.BOS.Install.Core.OpeResult.Fail;
                Kingdee.BOS.Log.Logger.Error(string.Empty, " Fail UpdateInstalledPackageInfo  " + e.Message, e);
                throw e;
            }
        }

        /// <summary>
        /// 更新产品版本信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="batchNum"></param>
        /// <param name="runSameVer"></param>
        /// <param name="pkgIds"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public Kingdee.BOS.Install.Core.StartResult ApplyPkgsInSite(Context ctx, string batchNum,
            bool runSameVer, List<string> pkgIds, Kingdee.BOS.Install.Core.InstallItem item)
        {
            Kingdee.BOS.Install.Core.StartResult startResult = new Kingdee.BOS.Install.Core.StartResult();
            startResult.Result = Kingdee.BOS.Install.Core.OpeResult.Successfull;
            // sourceNo is the default source number used on log entries and on the errors added in
            // the catch block below.
            string msg = "", sourceNo = "SN100065";
            string deployItem = "";

            // Only the first deploy item supplies the display name; with none, the log field stays
            // empty.
            if (item.DeployItems != null && item.DeployItems.Count > 0)
            {
                var displayName = Kingdee.BOS.Install.Core.SiteInfoAnalyzer.GetSiteDisplayName(item.DeployItems[0]);
                deployItem = displayName;
            }
            // This is a template: each message clones it, so changes made for one message do not
            // carry over to the next.
            var logTemp = new Kingdee.BOS.Install.Core.InstallLogArg() { InstallID = batchNum, LogType = "INFO", Level = 7, Title = "Do", Milestone = "InstallAMToBIZ", SourceNo = sourceNo, SourceStartType = 0, DeployItem = deployItem };
            // Each message added to the result is forwarded to the install log as it arrives.
            startResult.AddedMsg += (obj, e) =>
            {

                // Messages in the "LogToFile" group also go to the MC log file for this batch; the
                // errors added in the catch block use this group.
                if ("LogToFile".Equals(e.Msg.Group))
                {
                    WriteToLogFile($"{e.Msg}", GetLogFileName("MC", batchNum));
                }
                var l = (logTemp.Clone() as Kingdee.BOS.Install.Core.InstallLogArg);
                l.Message = e.Msg.Text;
                // Source number and milestone are overridden only when the message supplies
                // non-blank values.
                if (!string.IsNullOrWhiteSpace(e.Msg.SourceNo))
                {
                    l.SourceNo = e.Msg.SourceNo;
                }
                if (!string.IsNullOrWhiteSpace(e.Msg.MillStone))
                {
                    l.Milestone = e.Msg.MillStone;
                }
                // FatalError maps to ERROR and Warning to WARNING; any other type becomes INFO.
                if (e.Msg.Type == Kingdee.BOS.Install.Core.MsgType.FatalError)
                {
                    l.LogType = "ERROR";
                }
                else if (e.Msg.Type == Kingdee.BOS.Install.Core.MsgType.Warning)
                {
                    l.LogType = "WARNING";
                }
                else
                {
                    l.LogType = "INFO";
                }
                // ProcessFlag 1 marks a Begin entry with start type 0 and 2 marks an End entry
                // with start type 1; any other value keeps the template's "Do" and 0.
                if (e.Msg.ProcessFlag == 1)
                {
                    l.Title = "Begin";
                    l.SourceStartType = 0;
                }
                if (e.Msg.ProcessFlag == 2)
                {
                    l.Title = "End";
                    l.SourceStartType = 1;
                }
                Kingdee.BOS.Install.Core.DeployServiceLogHelper.ReportInstall(ctx, l);
            };

            try
            {
                // The site ids come from the install item's deploy items. If DeployItems is null,
                // Select throws here and the catch block turns that into a failed result.
                return InternalApplyPkgsInSite(ctx, batchNum, runSameVer, pkgIds, item.DeployItems.Select(s=>s.Id).ToList(), startResult, false, installItem:item);
            }
            catch (Exception e)
            {
                // The outer exception and then each inner exception in turn are added to the
                // result as LogToFile errors, with source and stack trace, and also logged. The
                // method then returns Fail instead of throwing.
                Exception ex = e;
                msg = string.Format("Fail ApplyPkgsInSite,Error {0}", ex.Message);
                startResult.AddError(msg + string.Format("-{0}-{1}", ex.Source, ex.StackTrace),
                    "LogToFile", default(bool?), sourceNo, 2, null);
                Kingdee.BOS.Log.Logger.Error("Install", msg, ex);

                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    msg = string.Format("Fail ApplyPkgsInSite,Inner Error {0}", ex.Message);
                    startResult.AddError(msg + string.Format("-{0}-{1}", ex.Source, ex.StackTrace),
                        "LogToFile", default(bool?), sourceNo, 2, null);
                    Kingdee.BOS.Log.Logger.Error("Install", msg, ex);
                }
                startResult.Result = Kingdee.BOS.Install.Core.OpeResult.Fail;
                return startResult;
            }
        }
    }
}
