/*
 * Validates, installs and imports deployment packages, and lists the sites that packages can go
 * to. Most entry points first hook the AddedMsg event of their result object. Each message added
 * during the run then goes to a per-batch text log file when its group is "LogToFile", and where a
 * log template exists it is turned into an InstallLogArg sent through
 * DeployServiceLogHelper.ReportInstall. StartPkg validates and installs the requested packages one
 * at a time in RunSeq order and hands the actual install to ImplStartPkg. ImportPkg and
 * ReImportAllPackages pass manifests to ImportPersonalPkg, and GetBizSites and GetMCSites split
 * PackageDeployer's site list by site type.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.DeployService.Contract;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.MC.Contracts;
using Kingdee.BOS.Package.ProductModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.DeployService
{
    public partial class DeployerService : Kingdee.BOS.Contracts.IPackageService, Kingdee.BOS.MC.Contracts.IPackageService
    {
        /// <summary>
        /// 验证所包部署
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="manifests"></param>
        /// <returns></returns>
        public StartResult ValidateToInstallPkg(Context ctx, List<Manifest> manifests)
        {
            string strMsg = "";
            // The arg carries a fresh StartResult and an empty NeedStartPkgs list for
            // PackageDeployer to fill; on an exception the catch clears the list, so no package
            // comes back as ready to start.
            var arg = new StartArg()
            {
                Result = new StartResult(),
                NeedStartPkgs = new List<StartPkgInfo>()
            };
            // Both the invoker name and the milestone code depend on whether the context is the
            // management database, so management and business validations are logged under
            // different codes.
            string invoker = (ctx.DatabaseCategory == Context.DataBaseCategory.Management) ? "VaildateMCPkg" : "VaildateBizPkg";
            string millstone = (ctx.DatabaseCategory == Context.DataBaseCategory.Management) ? "SN100020" : "SN100021";
            string installBatchNum = Utility.GetInstallID();
            InstallLogArg logTemp = null;
            // The database log template is created only when an install ID is available; with a
            // blank ID, logTemp stays null and messages reach only the log file, never
            // ReportInstall.
            if (!string.IsNullOrWhiteSpace(installBatchNum))
            {
                arg.BatchNum = installBatchNum;
                logTemp = PackageDeployer.GetNewLogTemp(arg, ctx, millstone, invoker);
            }
            // Attached before the validation call below, so it also sees every message
            // PackageDeployer adds to arg.Result during validation.
            arg.Result.AddedMsg += delegate (object obj, AddedMsgArg e)
            {
                if ("LogToFile".Equals(e.Msg.Group))
                {
                    // Validation logs always use the fixed prefix "MC", e.g. MC_<batch>.txt; if
                    // the batch number is blank, GetLogFileName substitutes a timestamp.
                    WriteToLogFile(e.Msg.ToString(), GetLogFileName("MC", arg.BatchNum));
                }
                if (logTemp != null)
                {
                    // Each message gets its own clone, so setting Message, SourceNo and the other
                    // fields never alters the shared template used by later messages.
                    InstallLogArg InstallLogObject = logTemp.Clone() as InstallLogArg;
                    InstallLogObject.Message = e.Msg.Text;
                    // SourceNo and MillStone from the message override the template only when
                    // non-blank; otherwise the values from GetNewLogTemp stay.
                    if (!string.IsNullOrWhiteSpace(e.Msg.SourceNo))
                    {
                        InstallLogObject.SourceNo = e.Msg.SourceNo;
                    }
                    if (!string.IsNullOrWhiteSpace(e.Msg.MillStone))
                    {
                        InstallLogObject.Milestone = e.Msg.MillStone;
                    }
                    // Message types map to three level strings; anything other than Error or
                    // Warning is logged as INFO.
                    if (e.Msg.Type == MsgType.Error)
                    {
                        InstallLogObject.LogType = "ERROR";
                    }
                    else if (e.Msg.Type == MsgType.Warning)
                    {
                        InstallLogObject.LogType = "WARNING";
                    }
                    else
                    {
                        InstallLogObject.LogType = "INFO";
                    }
                    // ProcessFlag 1 marks the start of a step (Title Begin, SourceStartType 0) and
                    // 2 marks its end (Title End, SourceStartType 1); any other value keeps the
                    // template's title and start type.
                    if (e.Msg.ProcessFlag == 1)
                    {
                        InstallLogObject.Title = "Begin";
                        InstallLogObject.SourceStartType = 0;
                    }
                    if (e.Msg.ProcessFlag == 2)
                    {
                        InstallLogObject.Title = "End";
                        InstallLogObject.SourceStartType = 1;
                    }
                    DeployServiceLogHelper.ReportInstall(ctx, InstallLogObject);
                }
            };
            try
            {
                var result = PackageDeployer.ValidateToInstallPkg(ctx, manifests, arg);
                return result;
            }
            catch (Exception ex)
            {
                strMsg = string.Format("ValidateToInstallPkg Fail,{0}", ex.Message);
                // Errors use group LogToFile and ProcessFlag 2, so the handler writes them to the
                // file and, when a template exists, reports them as an End entry under this
                // method's milestone.
                arg.Result.AddError(strMsg + string.Format("-{0}-{1}", ex.Source, ex.StackTrace), "LogToFile", null, millstone, 2);
                Kingdee.BOS.Log.Logger.Error("Install", strMsg, ex);
                // Walks the whole InnerException chain and logs each level with its source and
                // stack trace, so the root cause is kept even when it is wrapped several times.
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    strMsg = string.Format("ValidateToInstallPkg Fail,Inner Error{0}", ex.Message);
                    arg.Result.AddError(strMsg + string.Format("-{0}-{1}", ex.Source, ex.StackTrace), "LogToFile", null, millstone, 2);
                    Kingdee.BOS.Log.Logger.Error("Install", strMsg, ex);
                }
                // Both the overall and the validation outcome are set to Fail, so callers that
                // check either field see the failure.
                arg.Result.Result = OpeResult.Fail;
                arg.Result.ValidateResult = OpeResult.Fail;
                arg.NeedStartPkgs.Clear();
                return arg.Result as StartResult;
            }
        }

        /// <summary>
        /// 开始部署
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public StartResult StartPkg(Context ctx, StartArg arg)
        {
            string strMsg = "";
            // The invoker depends on arg.Invoker, while the milestone depends on the context's
            // database category, so they can differ; e.g. an MCProxy call with a business context
            // gets InstallDMToMC with the business milestone.
            string invoker = (arg.Invoker == "MCProxy") ? "InstallDMToMC" : "InstallDMToBizDC";
            string millstone = (ctx.DatabaseCategory == Context.DataBaseCategory.Management) ? "SN100036"
                : "SN100037";
            // Built once here from arg as passed in, then cloned for every message in the handler
            // below.
            var sourceTemp = PackageDeployer.GetNewLogTemp(arg, ctx, millstone, invoker);
            // A missing batch number is replaced with a new install ID, so all messages of this
            // run share the same log files.
            if (string.IsNullOrWhiteSpace(arg.BatchNum))
            {
                arg.BatchNum = Utility.GetInstallID();
            }
            // A result is created when the caller passes none, so the handler has an event to
            // attach to and the method always has a result to return.
            if (arg.Result == null)
            {
                arg.Result = new StartResult();
            }
            arg.Result.AddedMsg += delegate (object obj, AddedMsgArg e)
            {
                if ("LogToFile".Equals(e.Msg.Group))
                {
                    // The file is named after the data center, or "999" when the name is blank, so
                    // each data center gets its own file per batch, e.g. DC1_<batch>.txt.
                    WriteToLogFile(e.Msg.ToString(),
                        GetLogFileName(string.IsNullOrWhiteSpace(ctx.DataCenterName) ? "999" : ctx.DataCenterName, arg.BatchNum));
                }
                // Error messages are written a second time, whatever their group, to a file whose
                // batch part ends in _Error, e.g. DC1_<batch>_Error.txt, so failures can be read
                // without the info lines.
                if (e.Msg.Type == MsgType.Error)
                {
                    WriteToLogFile(e.Msg.ToString(),
                       GetLogFileName(string.IsNullOrWhiteSpace(ctx.DataCenterName) ? "999" : ctx.DataCenterName, arg.BatchNum + "_Error"));
                }
                // The template is created unconditionally above, so every message here is also
                // reported through ReportInstall.
                InstallLogArg InstallLogObject = sourceTemp.Clone() as InstallLogArg;
                InstallLogObject.Message = e.Msg.Text;
                if (!string.IsNullOrWhiteSpace(e.Msg.SourceNo))
                {
                    InstallLogObject.SourceNo = e.Msg.SourceNo;
                }

                if (!string.IsNullOrWhiteSpace(e.Msg.MillStone))
                {
                    InstallLogObject.Milestone = e.Msg.MillStone;
                }

                if (e.Msg.Type == MsgType.Error)
                {
                    InstallLogObject.LogType = "ERROR";
                }
                else if (e.Msg.Type == MsgType.Warning)
                {
                    InstallLogObject.LogType = "WARNING";
                }
                else
                {
                    InstallLogObject.LogType = "INFO";
                }

                if (e.Msg.ProcessFlag == 1)
                {
                    InstallLogObject.Title = "Begin";
                    InstallLogObject.SourceStartType = 0;
                }

                if (e.Msg.ProcessFlag == 2)
                {
                    InstallLogObject.Title = "End";
                    InstallLogObject.SourceStartType = 1;
                }
                DeployServiceLogHelper.ReportInstall(ctx, InstallLogObject);
            };
            try
            {
                // Runs once, before any package is validated; an exception from it is caught below
                // and fails the whole call.
                Initialize(ctx);
                // Set by either the validation branch or the install branch, and checked once
                // after the loop.
                bool anyFailed = false;
                // Packages run in ascending RunSeq, and a failing package does not stop the loop,
                // so later packages are still validated and installed.
                foreach (var item in arg.PkgIds.OrderBy(t => t.RunSeq))
                {
                    // Each package gets its own StartArg, copied from arg's base fields with
                    // PkgIds narrowed to this one package, so validation and install act on a
                    // single package.
                    var s = arg.CopyBaseTo<StartArg>();
                    s.PkgIds = new List<StartPkgInfo> { item };
                    // Sharing the result means each package sets the outcome as it runs. Once the
                    // loop ends, any earlier failure is put back into Result, and the earlier
                    // error messages stay in the result.
                    s.Result = arg.Result;
                    s.InstallItem = arg.InstallItem;
                    // The package is named by PkgName, or by PkgId when the name is blank,
                    // followed by its version, e.g. "Begin to StartPkg PkgA[1.0] in DC1".
                    strMsg = string.Format("Begin to StartPkg {0}[{1}] in {2}", (string.IsNullOrWhiteSpace(item.PkgName) ? item.PkgId : item.PkgName),
                        item.Version, ctx.DataCenterName);
                    arg.Result.AddInfor(strMsg, "LogToFile");
                    strMsg = string.Format("Start to ValidateToStartPkg package {0}[{1}]", (string.IsNullOrWhiteSpace(item.PkgName) ? item.PkgId : item.PkgName),
                        item.Version);
                    arg.Result.AddInfor(strMsg, "LogToFile");
                    // Validation gets the single-package arg s; only a Successfull result leads on
                    // to installation.
                    var vResult = PackageDeployer.ValidateToStartPkg(ctx, s, true);
                    if (vResult.Result == OpeResult.Successfull)
                    {
                        strMsg = string.Format("End to ValidateToStartPkg package {0}[{1}]", (string.IsNullOrWhiteSpace(item.PkgName) ? item.PkgId : item.PkgName),
                        item.Version);
                        arg.Result.AddInfor(strMsg, "LogToFile");
                        strMsg = string.Format("Start to ImplStartPkg package {0}[{1}]", (string.IsNullOrWhiteSpace(item.PkgName) ? item.PkgId : item.PkgName), item.Version);
                        // ProcessFlag 1 here and 2 on the matching end or failure message bracket
                        // the install under milestone SN100046, which gives a Begin and an End log
                        // entry.
                        arg.Result.AddInfor(strMsg, "LogToFile", "SN100046", 1);
                        // ImplStartPkg returns false both for a non-success result and for an
                        // exception, so either case lands in the failure branch.
                        var result = ImplStartPkg(ctx, arg, item, s);
                        if (result == false)
                        {
                            // Unlike the begin message, these put PkgName first and PkgId in
                            // brackets, e.g. "Fail to ImplStartPkg package PkgA[P001]"; with a
                            // blank name the brackets follow an empty name.
                            strMsg = string.Format("Fail to ImplStartPkg package {1}[{0}]", item.PkgId, item.PkgName);
                            anyFailed = true;
                            arg.Result.Result = OpeResult.Fail;
                            arg.Result.AddError(strMsg, "LogToFile", null, "SN100046", 2);
                        }
                        else
                        {
                            strMsg = string.Format("End to ImplStartPkg package {1}[{0}]", item.PkgId, item.PkgName);
                            arg.Result.Result = OpeResult.Successfull;
                            arg.Result.AddInfor(strMsg, "LogToFile", "SN100046", 2);
                        }
                    }
                    else
                    {
                        // A failed validation skips the install and adds an error with no
                        // milestone or ProcessFlag, so the log entry keeps the template's
                        // milestone and title.
                        strMsg = string.Format("Fail to validate package {1}[{0}]", item.PkgId, item.PkgName);
                        anyFailed = true;
                        arg.Result.Result = OpeResult.Fail;
                        arg.Result.AddError(strMsg, "LogToFile");
                    }
                    strMsg = string.Format("End to StartPkg {0}[{1}] in {2}", (string.IsNullOrWhiteSpace(item.PkgName) ? item.PkgId : item.PkgName),
                        item.Version, ctx.DataCenterName);
                    // The per-package end message carries the method's milestone with ProcessFlag
                    // 2, whether the package succeeded or failed.
                    arg.Result.AddInfor(strMsg, "LogToFile", millstone, 2);
                }
                if (anyFailed)
                {
                    arg.Result.Result = OpeResult.Fail;
                }
                return arg.Result as StartResult;
            }
            catch (Exception ex)
            {
                // An exception from Initialize or from validation ends the whole loop, so packages
                // not yet reached are neither validated nor installed.
                strMsg = string.Format("Fail to StartPkg,Error {0}", ex.Message);
                arg.Result.AddError(strMsg + string.Format("-{0}-{1}", ex.Source, ex.StackTrace), "LogToFile", null, millstone, 2);
                Kingdee.BOS.Log.Logger.Error("Install", strMsg, ex);
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    strMsg = string.Format("Fail to StartPkg,Inner Error {0}", ex.Message);
                    arg.Result.AddError(strMsg + string.Format("-{0}-{1}", ex.Source, ex.StackTrace), "LogToFile", null, millstone, 2);
                    Kingdee.BOS.Log.Logger.Error("Install", strMsg, ex);
                }
                arg.Result.Result = OpeResult.Fail;
                return arg.Result as StartResult;
            }
        }

        /// <summary>
        /// 实际启动单个包进行安装处理
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="arg">参数对象</param>
        /// <param name="item">需要启动的包ID</param>
        /// <param name="s">新的StartArg对象，重建的时候需要，因为存在连续安装一批包的情况，对应的安装包ID为1个</param>
        /// <returns>安装结果</returns>
        private static bool ImplStartPkg(Context ctx, StartArg arg, StartPkgInfo item, StartArg s)
        {
            try
            {
                // Uses s, the single-package arg, so PackageDeployer installs only this item; arg
                // serves only for error reporting.
                var result = PackageDeployer.StartPkg(ctx, s);
                if (result.Result != OpeResult.Successfull)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Errors go to arg.Result, which StartPkg makes the same object as s.Result, so
                // they appear in the shared result and pass through its message handler with the
                // install milestone but no Begin or End flag.
                string strMsg = string.Format("Fail to ImplStartPkg package,Error {0}", ex.Message);
                Kingdee.BOS.Log.Logger.Error("Install", strMsg, ex);
                arg.Result.AddError(strMsg + string.Format("-{0}-{1}", ex.Source, ex.StackTrace), "LogToFile", null, "SN100046");
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    strMsg = string.Format("Fail to ImplStartPkg,Inner Error {0}", ex.Message);
                    Kingdee.BOS.Log.Logger.Error("Install", strMsg, ex);
                    arg.Result.AddError(strMsg + string.Format("-{0}-{1}", ex.Source, ex.StackTrace), "LogToFile", null, "SN100046");
                }
                // Exceptions never leave this method; returning false lets StartPkg record the
                // failure and carry on with the next package.
                return false;
            }
        }

        private string GetLogFileName(string dcName, string batchNum)
        {
            // A blank batch number falls back to the current local time to the second, so calls
            // made in different seconds write to different files.
            if (string.IsNullOrWhiteSpace(batchNum))
            {
                batchNum = DateTime.Now.ToString("yyyyMMddHHmmss");
            }
            // Logs sit beside the package directory: for a package directory C:\Root\Pkgs the
            // folder is C:\Root\DataBase\Log, created when missing so that writers need not check.
            var di = new DirectoryInfo(PackageRepository.PackageDirectory);
            string folderPath = Path.Combine(di.Parent.FullName, "DataBase", "Log");
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            // Characters not allowed in Windows file names are removed, then spaces, e.g. "DC 1:
            // Test" becomes "DC1Test", giving DC1Test_<batch>.txt.
            dcName = Regex.Replace(dcName, "[\\\\/:*?\"<>|]", "");
            dcName = dcName.Replace(" ", "");
            return Path.Combine(folderPath, string.Format("{0}_{1}.txt", dcName, batchNum));
        }

        /// <summary>
        /// 导入安装包
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public ImportResult ImportPkg(Context ctx, ImportArg arg)
        {
            // Created before the template and handler, so a result passed in by the caller keeps
            // its earlier messages and also gets the handler.
            if (arg.Result == null)
            {
                arg.Result = new ImportResult();
            }
            string strMsg = "";
            // Both invoker and milestone depend only on arg.Invoker, unlike StartPkg, which takes
            // the milestone from the context's database category.
            string invoker = (arg.Invoker == "MCProxy") ? "ImportMCPkg" : "ImportBizPkg";
            string millstone = (arg.Invoker == "MCProxy") ? "SN100033"
                : "SN100034";
            var sourceTemp = PackageDeployer.GetNewLogTemp(arg, ctx, millstone, invoker);
            arg.Result.AddedMsg += delegate (object obj, AddedMsgArg e)
            {
                if ("LogToFile".Equals(e.Msg.Group))
                {
                    // Import logs use the fixed "MC" prefix whatever the data center.
                    WriteToLogFile(e.Msg.ToString(), GetLogFileName("MC", arg.BatchNum));
                }
                InstallLogArg InstallLogObject = sourceTemp.Clone() as InstallLogArg;
                InstallLogObject.Message = e.Msg.Text;
                if (!string.IsNullOrWhiteSpace(e.Msg.SourceNo))
                {
                    InstallLogObject.SourceNo = e.Msg.SourceNo;
                }

                if (!string.IsNullOrWhiteSpace(e.Msg.MillStone))
                {
                    InstallLogObject.Milestone = e.Msg.MillStone;
                }

                if (e.Msg.Type == MsgType.Error)
                {
                    InstallLogObject.LogType = "ERROR";
                }
                else if (e.Msg.Type == MsgType.Warning)
                {
                    InstallLogObject.LogType = "WARNING";
                }
                else
                {
                    InstallLogObject.LogType = "INFO";
                }

                if (e.Msg.ProcessFlag == 1)
                {
                    InstallLogObject.Title = "Begin";
                    InstallLogObject.SourceStartType = 0;
                }

                if (e.Msg.ProcessFlag == 2)
                {
                    InstallLogObject.Title = "End";
                    InstallLogObject.SourceStartType = 1;
                }
                DeployServiceLogHelper.ReportInstall(ctx, InstallLogObject);
            };
            try
            {
                strMsg = string.Format("Begin To ImportPkg,Start ReadManfiest {0}", arg.PkgUri);
                arg.Result.AddInfor(strMsg, "LogToFile");
                // The manifest is read from PkgUri and the package is saved before importing; an
                // exception in either step skips the import and goes to the catch.
                var manifest = PackageRepository.ReadManfiest(arg.PkgUri);
                strMsg = "ImportPkg,End ReadManfiest";
                arg.Result.AddInfor(strMsg, "LogToFile");
                strMsg = string.Format("ImportPkg Start SaveToPackages {0}", arg.PkgUri);
                arg.Result.AddInfor(strMsg, "LogToFile");
                SaveToPackages(arg.PkgUri, manifest);
                strMsg = string.Format("ImportPkg End SaveToPackages {0}", arg.PkgUri);
                arg.Result.AddInfor(strMsg, "LogToFile");
                // ImportPersonalPkg takes a list of path and manifest pairs; here a single pair is
                // wrapped, while ReImportAllPackages passes many.
                var mfs = new Tuple<string, Manifest>(arg.PkgUri, manifest);
                var mfsTemp = new List<Tuple<string, Manifest>>();
                mfsTemp.Add(mfs);
                return ImportPersonalPkg(ctx, arg, mfsTemp);
            }
            catch (Exception ex)
            {
                strMsg = string.Format("Fail To ImportPkg,Error {0}", ex.Message);
                arg.Result.AddError(strMsg + string.Format("-{0}-{1}", ex.Source, ex.StackTrace), "LogToFile", null);
                Kingdee.BOS.Log.Logger.Error("Install", strMsg, ex);
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    strMsg = string.Format("Fail To ImportPkg,Inner Error {0}", ex.Message);
                    arg.Result.AddError(strMsg + string.Format("-{0}-{1}", ex.Source, ex.StackTrace), "LogToFile", null);
                    Kingdee.BOS.Log.Logger.Error("Install", strMsg, ex);
                }
                // Completed is set to false along with the Fail result, so the import is reported
                // as both failed and unfinished.
                arg.Result.Result = OpeResult.Fail;
                arg.Result.Completed = false;
                return arg.Result as ImportResult;
            }
        }

        #region 公共服务角色
        /// <summary>
        /// 重新导入全部安装包，是把已导入的安装包先删除，再导入
        /// </summary>
        /// <param name="mgtc"></param>
        /// <returns></returns>
        public bool ReImportAllPackages(Context mgtc)
        {
            // Clears the package collection directory first, then reads every manifest returned by
            // GetAllPackagesManifests for reimport.
            PackageRepository.Current.ClearPackageCollectionDir();
            var packageManifests = GetAllPackagesManifests();
            ImportArg arg = new ImportArg();
            arg.RunSameVer = true;
            // The batch number is "ReImport_" plus the time to the minute, so two reimports
            // started in the same minute write to the same MC_ReImport_ log file.
            arg.BatchNum = ("ReImport_" + DateTime.Now.ToString("yyyyMMddHHmm"));
            arg.IgnoreWarning = true;
            if (arg.Result == null)
            {
                arg.Result = new ImportResult();
            }
            // Only file logging is hooked up here; messages are not reported through
            // ReportInstall.
            arg.Result.AddedMsg += delegate (object obj, AddedMsgArg e)
            {
                if ("LogToFile".Equals(e.Msg.Group))
                {
                    WriteToLogFile(e.Msg.ToString(), GetLogFileName("MC", arg.BatchNum));
                }
            };
            var mResult = ImportPersonalPkg(mgtc, arg, packageManifests);
            // A failure becomes an exception carrying the result's error messages, so callers get
            // either true or an exception, never false.
            if (mResult.Result != OpeResult.Successfull)
            {
                throw new Exception(mResult.GetMsg(MsgType.Error));
            }
            return true;
        }
        /// <summary>
        /// 获取环境
        /// </summary>
        /// <param name="mgmt">中心元数据上下文</param>
        /// <param name="dcId">指定当前业务数据中心，只返回关联的环境列表</param>
        /// <returns></returns>
        public List<SiteInfo> GetBizSites(Context mgmt, string dcId = null)
        {
            List<string> filter = null;
            // With a dcId, the IDs of sites linked to that data center are read with a
            // parameterized query and used as a filter; without one, every non-MC site is
            // returned.
            if (!string.IsNullOrWhiteSpace(dcId))
            {
                string sqlCmd = string.Format(@"select FSITEID,FDATACENTERID from T_BAS_DATACENTERFORSITE where FDATACENTERID=@FDATACENTERID");
                var objs = DBUtils.ExecuteDynamicObject(mgmt, sqlCmd, null, null, CommandType.Text, new SqlParam("FDATACENTERID", KDDbType.AnsiString, dcId));
                // If dcId matches no rows, filter is an empty list rather than null, so the result
                // is empty instead of every site.
                filter = objs.Select(item => item["FSITEID"] as string).ToList();
            }
            if (filter == null)
            {
                return PackageDeployer.GetSiteInfo().Where(t => (t.Type != SiteInfoType.MCSite)).ToList();
            }
            else
            {
                // IDs are compared case-insensitively with the current culture, so "abc" in the
                // table matches a site id "ABC".
                return PackageDeployer.GetSiteInfo().Where(t => (t.Type != SiteInfoType.MCSite) && filter.Contains(t.Id, StringComparer.CurrentCultureIgnoreCase)).ToList();
            }
        }
        /// <summary>
        /// 通过站点安装包管理的配置文件来获得，增加是每台AP服务器上无需依赖相同的配置文件
        /// </summary>
        /// <returns>站点列表</returns>
        public List<SiteInfo> GetMCSites(Context mgmt)
        {
            // Returns only MC-type sites, the complement of what GetBizSites returns without a
            // dcId.
            return PackageDeployer.GetSiteInfo().Where(t => (t.Type == SiteInfoType.MCSite)).ToList();
        }
        #endregion
    }
}
