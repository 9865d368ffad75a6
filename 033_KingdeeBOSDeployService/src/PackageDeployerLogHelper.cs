/*
 * Wraps each install-lifecycle call (pre-install, begin, report, complete) the same way: it
 * deserializes a JSON argument, hands it to PackageDeployerLogger for file logging, and serializes
 * the returned result back to JSON, or returns an empty string if that chain throws. Begin, report
 * and complete also copy progress into database tables when T_BOS_PACKAGEINSTALLTASK exists; that
 * check runs once and is cached in a static field. Begin inserts a task row keyed by a new GUID,
 * plus child rows for each deploy site and deploy center. Report finds that GUID by install ID,
 * adds error and warning rows, and updates site or center status. Complete marks the task finished
 * and judges success from the stored ERROR rows. The database writes sit in their own try blocks,
 * so a failure there is only logged and the logger result is still returned.
 */
namespace Kingdee.BOS.DeployService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Kingdee.BOS.App.Data;
    using Kingdee.BOS.Install.Core;
    using Kingdee.BOS.JSON;
    using Kingdee.BOS.Log;

    /// <summary>
    /// 部署执行过程记录帮助类
    /// </summary>
    public class PackageDeployerLogHelper
    {
        /// <summary>
        /// 是否已创建过表
        /// </summary>
        public static int isCreateTable = 0;

        /// <summary>
        /// 检查是否已创建表
        /// </summary>
        /// <param name="mgCtx">平台上下文</param>
        /// <returns>结果，-1不存在，1存在</returns>
        public static int IsCreateTable(Context mgCtx)
        {
            // The database is queried only while the cached value is 0. After that, 1 (table
            // exists) or -1 (missing) is returned for as long as the field holds it, so a table
            // created later is not noticed unless the field is set back to 0.
            if (isCreateTable == 0)
            {
                isCreateTable = DBUtils.IsExistTable(mgCtx, "T_BOS_PACKAGEINSTALLTASK") == true ? 1 : -1;
            }
            return isCreateTable;
        }

        /// <summary>
        /// 完成安装前
        /// </summary>
        /// <param name="mgCtx">平台上下文</param>
        /// <param name="argObj">参数</param>
        /// <returns>返回安装ID</returns>
        public static string PreInstallPkg(Context mgCtx, string argObj)
        {
            // Any exception from deserialization or the logger is logged and becomes an empty
            // string, so callers must treat an empty return as failure rather than as JSON.
            try
            {
                var preInstallArg = KDObjectConverter.DeserializeObject<PreInstallArg>(argObj);
                // The logger keeps a supplied InstallID or generates one when it is blank; nothing
                // is written to the database at this stage.
                var ret = PackageDeployerLogger.PreInstallPkg(mgCtx, preInstallArg);
                return KDObjectConverter.SerializeObject(ret);
            }
            catch (Exception ex)
            {
                Logger.Error("", "PackageDeployerLogHelper.PreInstallPkg Fail", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 开始安装包
        /// </summary>
        /// <param name="mgCtx">平台上下文</param>
        /// <param name="argObj">参数</param>
        /// <returns>返回安装结果</returns>
        public static string BeginInstallPkg(Context mgCtx, string argObj)
        {
            try
            {
                var arg = KDObjectConverter.DeserializeObject<BeginInstallArg>(argObj);
                // File logging happens first, and its result is what gets returned no matter how
                // the database writes below turn out.
                var ret = PackageDeployerLogger.BeginInstallPkg(mgCtx, arg);

                // 在新表中写入管理中心更新记录--重复记录或记录失败也不影响正常运行
                try
                {
                    // The whole database record is skipped when the task table is absent (cached
                    // -1).
                    if (IsCreateTable(mgCtx) == 1)
                    {
                        string sql = @"INSERT INTO T_BOS_PACKAGEINSTALLTASK(FID,FINSTALLID,FBEGINTIME,FISV,FPKGID,FPKGVERSION,FISVCODE,FPKGNAME,FAUTORUN,FNOTRUNMCPKG,FFORERESTARTIIS,FIMPORTSAMEPKG,FRUNSAMEPKG) 
                                                               VALUES(@FID,@FINSTALLID,@FBEGINTIME,@FISV,@FPKGID,@FPKGVERSION,@FISVCODE,@FPKGNAME,@FAUTORUN,@FNOTRUNMCPKG,@FFORERESTARTIIS,@FIMPORTSAMEPKG,@FRUNSAMEPKG)";
                        // This GUID is the task row's key and the FID that every site and center
                        // row below points to; ReportInstall later finds it again through
                        // FINSTALLID.
                        string FID = Guid.NewGuid().ToString();
                        // Blank or missing text fields are stored as a single space rather than
                        // null, and PkgName is cut to 50 characters. The five flags come only from
                        // the first InstallStartInfo entry and are "1" or "0", or null when there
                        // is no start info.
                        var sqlParams = new List<SqlParam>()
                        {
                             new SqlParam("@FID", KDDbType.String, FID),
                             new SqlParam("@FINSTALLID", KDDbType.String , arg.InstallID),
                             new SqlParam("@FBEGINTIME", KDDbType.DateTime, arg.OccurTime),
                             new SqlParam("@FISV", KDDbType.String, arg.Data == null || string.IsNullOrWhiteSpace(arg.Data.ISV) ? " " : arg.Data.ISV),
                             new SqlParam("@FPKGID", KDDbType.String, arg.Data == null || string.IsNullOrWhiteSpace(arg.Data.PkgId) ? " " : arg.Data.PkgId),
                             new SqlParam("@FPKGVERSION", KDDbType.String, arg.Data == null || string.IsNullOrWhiteSpace(arg.Data.PkgVersion) ? " " : arg.Data.PkgVersion),
                             new SqlParam("@FISVCODE", KDDbType.String, arg.Data == null || string.IsNullOrWhiteSpace(arg.Data.ISVCode) ? " " : arg.Data.ISVCode),
                             new SqlParam("@FPKGNAME", KDDbType.String, arg.Data == null || string.IsNullOrWhiteSpace(arg.Data.PkgName) ? " " : SafeSubstring(arg.Data.PkgName, 50)),
                             new SqlParam("@FAUTORUN", KDDbType.String, arg.Data == null || arg.Data.InstallStartInfo == null || arg.Data.InstallStartInfo.Count <= 0 ? null : (arg.Data.InstallStartInfo[0].AutoRun ? "1" : "0")),
                             new SqlParam("@FNOTRUNMCPKG", KDDbType.String, arg.Data == null || arg.Data.InstallStartInfo == null || arg.Data.InstallStartInfo.Count <= 0 ? null : (arg.Data.InstallStartInfo[0].NotRunMCPkg ? "1" : "0")),
                             new SqlParam("@FFORERESTARTIIS", KDDbType.String, arg.Data == null || arg.Data.InstallStartInfo == null || arg.Data.InstallStartInfo.Count <= 0 ? null : (arg.Data.InstallStartInfo[0].ForeRestartIIS ? "1" : "0")),
                             new SqlParam("@FIMPORTSAMEPKG", KDDbType.String, arg.Data == null || arg.Data.InstallStartInfo == null || arg.Data.InstallStartInfo.Count <= 0 ? null : (arg.Data.InstallStartInfo[0].ImportSamePkg ? "1" : "0")),
                             new SqlParam("@FRUNSAMEPKG", KDDbType.String, arg.Data == null || arg.Data.InstallStartInfo == null || arg.Data.InstallStartInfo.Count <= 0 ? null : (arg.Data.InstallStartInfo[0].RunSamePkg ? "1" : "0")),
                        };
                        // If a later site or center insert throws, the inner catch logs it and the
                        // remaining children are not written; rows already executed are not
                        // removed by this method.
                        DBUtils.Execute(mgCtx, sql, sqlParams);

                        // 写入实例列表
                        if (arg.Data != null && arg.Data.InstallStartInfo != null && arg.Data.InstallStartInfo.Count > 0)
                        {
                            // Only the first start-info entry supplies the site and center lists;
                            // any further entries are ignored.
                            BOS.Install.Core.InstallStartInfo iss = arg.Data.InstallStartInfo[0];
                            // A null DeploySites makes this foreach throw into the inner catch,
                            // leaving the task row without site or center rows.
                            foreach (DeploySiteInfo site in iss.DeploySites)
                            {
                                string sqlSite = @"INSERT INTO T_BOS_INSTALLDEPLOYSITEINFO(FENTRYID,FID,FDEPLOYSITEID,FTYPE,FINSTALLPATH,FHOSTNAME,FREMOTEHOSTNAME,FSITEURL) 
                                                               VALUES(@FENTRYID,@FID,@FDEPLOYSITEID,@FTYPE,@FINSTALLPATH,@FHOSTNAME,@FREMOTEHOSTNAME,@FSITEURL)";
                                // Each child row gets its own GUID as FENTRYID. Text columns go
                                // through SafeSubstring with 45, so null becomes " " and longer
                                // values are cut to 45 characters. The site Id is stored
                                // untruncated and is what ReportInstall matches against a
                                // message's DeployItem.
                                sqlParams = new List<SqlParam>()
                                {
                                     new SqlParam("@FENTRYID", KDDbType.String, Guid.NewGuid().ToString()),
                                     new SqlParam("@FID", KDDbType.String , FID),
                                     new SqlParam("@FDEPLOYSITEID", KDDbType.String, site.Id),
                                     new SqlParam("@FTYPE", KDDbType.String, SafeSubstring(site.Type, 45)),
                                     new SqlParam("@FINSTALLPATH", KDDbType.String, SafeSubstring(site.InstallPath, 45)),
                                     new SqlParam("@FHOSTNAME", KDDbType.String, SafeSubstring(site.HostName, 45)),
                                     new SqlParam("@FREMOTEHOSTNAME", KDDbType.String, SafeSubstring(site.RemoteHostName, 45)),
                                     new SqlParam("@FSITEURL", KDDbType.String, SafeSubstring(site.SiteUrl, 45))
                                };
                                DBUtils.Execute(mgCtx, sqlSite, sqlParams);
                            }

                            // Centers are recorded like sites; their Id is what the
                            // StartInstallBiz, EndInstallBiz and ErrorInstallBiz messages match.
                            foreach (DeployCenter center in iss.DeployCenters)
                            {
                                string sqlCenter = @"INSERT INTO T_BOS_INSTALLDEPLOYCENTER(FENTRYID,FID,FDEPLOYCENTERID,FNUMBER,FNAME,FACCTTYPE,FDBTYPE,FTENANTID) 
                                                               VALUES(@FENTRYID,@FID,@FDEPLOYCENTERID,@FNUMBER,@FNAME,@FACCTTYPE,@FDBTYPE,@FTENANTID)";
                                sqlParams = new List<SqlParam>()
                                {
                                     new SqlParam("@FENTRYID", KDDbType.String, Guid.NewGuid().ToString()),
                                     new SqlParam("@FID", KDDbType.String , FID),
                                     new SqlParam("@FDEPLOYCENTERID", KDDbType.String, center.Id),
                                     new SqlParam("@FNUMBER", KDDbType.String, SafeSubstring(center.Number, 45)),
                                     new SqlParam("@FNAME", KDDbType.String, SafeSubstring(center.Name, 45)),
                                     new SqlParam("@FACCTTYPE", KDDbType.String, SafeSubstring(center.AcctType, 45)),
                                     new SqlParam("@FDBTYPE", KDDbType.String, SafeSubstring(center.DBType, 45)),
                                     new SqlParam("@FTENANTID", KDDbType.String, SafeSubstring(center.TenantId, 45))
                                };
                                DBUtils.Execute(mgCtx, sqlCenter, sqlParams);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catching here keeps a database problem, such as a duplicate or failed
                    // insert, from changing the result returned to the caller.
                    Logger.Error("Install", "MC Recode BeginInstallPkg Info Fail," + ex.Message, ex);
                }

                return KDObjectConverter.SerializeObject(ret);
            }
            catch (Exception ex)
            {
                // Reached only when deserialization, the logger or serialization fails; database
                // errors are already handled by the inner catch.
                Logger.Error("Install", "PackageDeployerLogHelper.BeginInstallPkg Fail", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 万一有异常 截取
        /// </summary>
        /// <param name="source">需截取的数据</param>
        /// <param name="length">截取长度</param>
        /// <returns>有效数据</returns>
        public static string SafeSubstring(string source, int length)
        {
            // Null becomes a single space, the same placeholder BeginInstallPkg uses for blank
            // fields. Example: SafeSubstring("abcdef", 4) returns "abcd", and SafeSubstring("abc",
            // 4) returns "abc" unchanged. A negative length makes Substring throw for any non-null
            // source.
            if (source == null)
            {
                return " ";
            }
            else
            {
                if (source.Length <= length)
                {
                    return source;
                }
                else
                {
                    return source.Substring(0, length);
                }
            }
        }

        /// <summary>
        /// 报告安装进度
        /// </summary>
        /// <param name="mgCtx">平台上下文</param>
        /// <param name="argObj">参数</param>
        /// <returns>返回安装结果</returns>
        public static string ReportInstall(Context mgCtx, string argObj)
        {
            try
            {
                var arg = KDObjectConverter.DeserializeObject<ReportInstallerArg>(argObj);
                // The logger writes every message to the local log file before any database work,
                // so the file log is complete even when the database part is skipped or fails. A
                // null Logs throws there, and the outer catch returns an empty string.
                var ret = PackageDeployerLogger.ReportInstall(mgCtx, arg);

                // 在安装历史记录表中写入管理中心更新记录--重复记录或记录失败也不影响正常运行
                try
                {
                    if (IsCreateTable(mgCtx) == 1)
                    {
                        // 仅在含有错误、警告或实例安装节点时记录
                        if (arg.Logs.Any(c => c.Type == "ERROR" || c.Type == "WARNING" || c.Milestone == "StartInstallSite" || c.Milestone == "EndInstallSite" || c.Milestone == "ErrorInstallSite" || c.Milestone == "StartInstallBiz" || c.Milestone == "EndInstallBiz" || c.Milestone == "ErrorInstallBiz"))
                        {
                            // The task row is found by install ID. If BeginInstallPkg recorded
                            // none (table missing then, or insert failed), FID comes back blank
                            // and nothing from this report is stored.
                            string sqlId = @"SELECT FID FROM T_BOS_PACKAGEINSTALLTASK WHERE FINSTALLID=@FINSTALLID";
                            string FID = DBUtils.ExecuteScalar<string>(mgCtx, sqlId, "", new SqlParam("@FINSTALLID", KDDbType.String, arg.InstallID));
                            if (!string.IsNullOrWhiteSpace(FID))
                            {
                                // 写入步骤、错误表内容
                                foreach (InstallMsg msg in arg.Logs)
                                {
                                    // 错误和警告存表
                                    if (msg.Type == "ERROR" || msg.Type == "WARNING")
                                    {
                                        // Milestone is cut to 95, title to 45 and message to 1995
                                        // characters; the other fields are stored as received.
                                        // CompleteInstallPkg counts these ERROR rows to decide
                                        // success.
                                        string sql = @"INSERT INTO T_BOS_INSTALLERRORLOG(FENTRYID,FID,FINSTALLID,FMILLSTONE,FTITLE,FMESSAGE,FTYPE,FOCCURTIME,FINVOKER,FMACHINENAME,FDEPLOYITEM,FDCITEM,FDCID,FSOURCENO)
                                                               VALUES(@FENTRYID,@FID,@FINSTALLID,@FMILLSTONE,@FTITLE,@FMESSAGE,@FTYPE,@FOCCURTIME,@FINVOKER,@FMACHINENAME,@FDEPLOYITEM,@FDCITEM,@FDCID,@FSOURCENO)";
                                        var sqlParams = new List<SqlParam>()
                                        {
                                             new SqlParam("@FENTRYID", KDDbType.String, Guid.NewGuid().ToString()),
                                             new SqlParam("@FID", KDDbType.String, FID),
                                             new SqlParam("@FINSTALLID", KDDbType.String , arg.InstallID),
                                             new SqlParam("@FMILLSTONE", KDDbType.String , SafeSubstring(msg.Milestone, 95)),
                                             new SqlParam("@FTITLE", KDDbType.String , SafeSubstring(msg.Title, 45)),
                                             new SqlParam("@FMESSAGE", KDDbType.String , SafeSubstring(msg.Message, 1995)),
                                             new SqlParam("@FTYPE", KDDbType.String, msg.Type),
                                             new SqlParam("@FOCCURTIME", KDDbType.DateTime, msg.OccurTime),
                                             new SqlParam("@FINVOKER", KDDbType.String, msg.Invoker),
                                             new SqlParam("@FMACHINENAME", KDDbType.String, msg.MachineName),
                                             new SqlParam("@FDEPLOYITEM", KDDbType.String, msg.DeployItem),
                                             new SqlParam("@FDCITEM", KDDbType.String, msg.DCItem),
                                             new SqlParam("@FDCID", KDDbType.String, msg.DCId),
                                             new SqlParam("@FSOURCENO", KDDbType.String, msg.SourceNo),
                                        };
                                        DBUtils.Execute(mgCtx, sql, sqlParams);
                                    }

                                    // 收集实例安装过程
                                    switch (msg.Milestone)
                                    {
                                        // start
                                        case "StartInstallSite":
                                            // Each site or center milestone updates the child row
                                            // matched by the task FID plus msg.DeployItem as the
                                            // site or center Id; if no row matches, nothing
                                            // changes. Timestamps use the server's DateTime.Now,
                                            // not msg.OccurTime.
                                            string sqlStartSite = @"update T_BOS_INSTALLDEPLOYSITEINFO set FISSTART='1',FBEGINTIME=@FBEGINTIME where FID=@FID AND FDEPLOYSITEID=@FDEPLOYSITEID";
                                            var sqlParamsStartSite = new List<SqlParam>()
                                            {
                                                 new SqlParam("@FBEGINTIME", KDDbType.DateTime, DateTime.Now),
                                                 new SqlParam("@FID", KDDbType.String, FID),
                                                 new SqlParam("@FDEPLOYSITEID", KDDbType.String, msg.DeployItem)
                                            };
                                            DBUtils.Execute(mgCtx, sqlStartSite, sqlParamsStartSite);
                                            break;
                                        // end 成功
                                        case "EndInstallSite":
                                            // End and Error both also set FISSTART, so a site
                                            // counts as started even if its start message never
                                            // arrived; the two cases differ only in FSUCCESSFULLY.
                                            string sqlEndSite = @"update T_BOS_INSTALLDEPLOYSITEINFO set FISSTART='1',FISCOMPLETED='1',FSUCCESSFULLY='1',FCOMPLETETIME=@FCOMPLETETIME where FID=@FID AND FDEPLOYSITEID=@FDEPLOYSITEID";
                                            var sqlParamsEndSite = new List<SqlParam>()
                                            {
                                                 new SqlParam("@FCOMPLETETIME", KDDbType.DateTime, DateTime.Now),
                                                 new SqlParam("@FID", KDDbType.String, FID),
                                                 new SqlParam("@FDEPLOYSITEID", KDDbType.String, msg.DeployItem)
                                            };
                                            DBUtils.Execute(mgCtx, sqlEndSite, sqlParamsEndSite);
                                            break;
                                        // end 失败
                                        case "ErrorInstallSite":
                                            string sqlEndErrorSite = @"update T_BOS_INSTALLDEPLOYSITEINFO set FISSTART='1',FISCOMPLETED='1',FSUCCESSFULLY='0',FCOMPLETETIME=@FCOMPLETETIME where FID=@FID AND FDEPLOYSITEID=@FDEPLOYSITEID";
                                            var sqlParamsEndErrorSite = new List<SqlParam>()
                                            {
                                                 new SqlParam("@FCOMPLETETIME", KDDbType.DateTime, DateTime.Now),
                                                 new SqlParam("@FID", KDDbType.String, FID),
                                                 new SqlParam("@FDEPLOYSITEID", KDDbType.String, msg.DeployItem)
                                            };
                                            DBUtils.Execute(mgCtx, sqlEndErrorSite, sqlParamsEndErrorSite);
                                            break;
                                        // start
                                        case "StartInstallBiz":
                                            // The center cases mirror the site cases against
                                            // T_BOS_INSTALLDEPLOYCENTER, keyed by FDEPLOYCENTERID.
                                            string sqlStartBiz = @"update T_BOS_INSTALLDEPLOYCENTER set FISSTART='1',FBEGINTIME=@FBEGINTIME where FID=@FID AND FDEPLOYCENTERID=@FDEPLOYCENTERID";
                                            var sqlParamsStartBiz = new List<SqlParam>()
                                            {
                                                 new SqlParam("@FBEGINTIME", KDDbType.DateTime, DateTime.Now),
                                                 new SqlParam("@FID", KDDbType.String, FID),
                                                 new SqlParam("@FDEPLOYCENTERID", KDDbType.String, msg.DeployItem)
                                            };
                                            DBUtils.Execute(mgCtx, sqlStartBiz, sqlParamsStartBiz);
                                            break;
                                        // end 成功
                                        case "EndInstallBiz":
                                            string sqlEndBiz = @"update T_BOS_INSTALLDEPLOYCENTER set FISSTART='1',FISCOMPLETED='1',FSUCCESSFULLY='1',FCOMPLETETIME=@FCOMPLETETIME where FID=@FID AND FDEPLOYCENTERID=@FDEPLOYCENTERID";
                                            var sqlParamsEndBiz = new List<SqlParam>()
                                            {
                                                 new SqlParam("@FCOMPLETETIME", KDDbType.DateTime, DateTime.Now),
                                                 new SqlParam("@FID", KDDbType.String, FID),
                                                 new SqlParam("@FDEPLOYCENTERID", KDDbType.String, msg.DeployItem)
                                            };
                                            DBUtils.Execute(mgCtx, sqlEndBiz, sqlParamsEndBiz);
                                            break;
                                        // end 失败
                                        case "ErrorInstallBiz":
                                            string sqlEndErrorBiz = @"update T_BOS_INSTALLDEPLOYCENTER set FISSTART='1',FISCOMPLETED='1',FSUCCESSFULLY='0',FCOMPLETETIME=@FCOMPLETETIME where FID=@FID AND FDEPLOYCENTERID=@FDEPLOYCENTERID";
                                            var sqlParamsEndErrorBiz = new List<SqlParam>()
                                            {
                                                 new SqlParam("@FCOMPLETETIME", KDDbType.DateTime, DateTime.Now),
                                                 new SqlParam("@FID", KDDbType.String, FID),
                                                 new SqlParam("@FDEPLOYCENTERID", KDDbType.String, msg.DeployItem)
                                            };
                                            DBUtils.Execute(mgCtx, sqlEndErrorBiz, sqlParamsEndErrorBiz);
                                            break;
                                        // Any other milestone is recorded only in the error table
                                        // above, and only when its type is ERROR or WARNING.
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Database failures are only logged; the report result is still returned
                    // below.
                    Logger.Error("Install", "MC Record Install Fail," + ex.Message, ex);
                }

                return KDObjectConverter.SerializeObject(ret);
            }
            catch (Exception ex)
            {
                Logger.Error("Install", "PackageDeployerLogHelper.ReportInstall Fail", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 完成安装包
        /// </summary>
        /// <param name="mgCtx">平台上下文</param>
        /// <param name="argObj">参数</param>
        /// <returns>返回安装结果</returns>
        public static string CompleteInstallPkg(Context mgCtx, string argObj)
        {
            try
            {
                var arg = KDObjectConverter.DeserializeObject<CompleteInstallArg>(argObj);
                // The completion entry is written to the file log before the database update.
                var ret = PackageDeployerLogger.CompleteInstallPkg(mgCtx, arg);

                // 在安装历史记录表中写入管理中心更新记录--重复记录或记录失败也不影响正常运行
                try
                {
                    if (IsCreateTable(mgCtx) == 1)
                    {
                        // 是否无错误
                        string sqlIsError = @"SELECT COUNT(1) FROM T_BOS_INSTALLERRORLOG WHERE FINSTALLID=@FINSTALLID AND FTYPE='ERROR'";
                        // isError is true when no ERROR rows exist for this install ID, and that
                        // true value writes FSUCCESSFULLY = "1"; WARNING rows do not affect the
                        // outcome. Example: two ERROR rows give a count of 2, isError is false,
                        // and FSUCCESSFULLY is "0".
                        bool isError = DBUtils.ExecuteScalar<int>(mgCtx, sqlIsError, 0, new SqlParam("@FINSTALLID", KDDbType.String, arg.InstallID)) == 0;

                        // 更新任务结果
                        string sqlUpdateTask = @"UPDATE T_BOS_PACKAGEINSTALLTASK SET FISCOMPLETED=@FISCOMPLETED,FSUCCESSFULLY=@FSUCCESSFULLY,FCOMPLETETIME=@FCOMPLETETIME WHERE FINSTALLID=@FINSTALLID";
                        var sqlParamsUpdate = new List<SqlParam>()
                        {
                                new SqlParam("@FISCOMPLETED", KDDbType.String, "1"),
                                new SqlParam("@FSUCCESSFULLY", KDDbType.String, isError ? "1" : "0"),
                                new SqlParam("@FCOMPLETETIME", KDDbType.DateTime, arg.OccurTime),
                                new SqlParam("@FINSTALLID", KDDbType.String, arg.InstallID),
                        };
                        // The update matches by FINSTALLID, so it changes nothing if
                        // BeginInstallPkg recorded no task row. Completion time is the caller's
                        // OccurTime, unlike the DateTime.Now used for site and center rows.
                        DBUtils.Execute(mgCtx, sqlUpdateTask, sqlParamsUpdate);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Install", "MC Recode CompelteInstallPkg Info Fail," + ex.Message, ex);
                }

                return KDObjectConverter.SerializeObject(ret);
            }
            catch (Exception ex)
            {
                Logger.Error("Install", "PackageDeployerLogHelper.CompleteInstallPkg Fail", ex);
                return string.Empty;
            }
        }
    }
}
