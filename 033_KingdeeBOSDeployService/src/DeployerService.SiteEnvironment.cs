/*
 * Prepares per-site environments for the data centers and business sites the caller selects, and
 * reports versions across the environment. InitSiteEnvment makes three passes over one
 * DynInitParams. First, it reads each data center's installed non-Kingdee composite packages and
 * its package-state row, and rewrites that row when the package set is new or changed. Second, it
 * asks each web server's management service to initialise the chosen business sites. Third, it
 * stores the component list for data centers flagged as having components, using the ID and
 * Version set in the first pass, so the passes must run in this order. Progress and errors are
 * appended as DynInitSubResult entries to dynParams.InitResult rather than thrown, and
 * GetEnvVersion gathers the data-center, product and per-site versions into one list.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.DeployService
{
    /// <summary>
    /// 部署服务
    /// </summary>
    public partial class DeployerService : Kingdee.BOS.Contracts.IPackageService, Kingdee.BOS.MC.Contracts.IPackageService
    {
        /// <summary>
        /// 初始化站点的个人环境
        /// </summary>
        /// <param name="mgmt"></param>
        /// <param name="dynParams"></param>
        public DynInitParams InitSiteEnvment(Context mgmt, DynInitParams dynParams)
        {
            // The outer try turns any failure that escapes the per-data-center and per-site
            // handlers into an ErrorType "R" entry and still returns dynParams, so the caller gets
            // the result object back instead of an exception.
            try
            {
                //包信息

                foreach (var db in dynParams.DataCenters)
                {
                    // Failures inside one data center are caught below, so one bad database does
                    // not stop the others; such an entry is not marked IsSuccessGet.
                    try
                    {
                        // Without a database context nothing can be queried, so the entry only
                        // gets ErrorMessage "UnGetContent", with no sub-result and IsSuccessGet
                        // left unset.
                        if (db.DBContext == null)
                        {
                            db.ErrorMessage = "UnGetContent";
                            continue;
                        }

                        dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                        {
                            DataCenterId = db.DataCenterId,
                            DataCenterName = db.DataCenterName,
                            ErrorType = "",
                            IsSuccess = true, OccurTime = System.DateTime.Now,
                            Message = string.Format("Start InitSiteEnvment in MC For Datacenter {0} {1}",db.DataCenterId,db.DataCenterName)
                        });


                        //获取补丁包信息
                        var sql =
                            "select a.FID,a.FPKGID,FDATE,FVERSION,FISVID,FDEVCODE,FPKGTYPE,FPATCHID,b.FNAME from T_BOS_INSTALLEDPACKAGEHIS a inner join T_BOS_INSTALLEDPACKAGEHIS_L b on a.FID=B.FID WHERE FISVID<>'Kingdee' and FPKGTYPE='CompositePackage' and b.FLOCALEID=2052 ORDER BY FDATE ASC";
                        // The query keeps only composite packages from publishers other than
                        // Kingdee, joins the name for locale 2052, and orders by install date
                        // ascending, so the last row is the most recently installed package; the
                        // LastOrDefault calls below depend on that order.
                        var pkgs = DBUtils.ExecuteDynamicObject(db.DBContext, sql);

                        // With no third-party packages there is nothing to track: the data center
                        // counts as read successfully, and the state row is neither read nor
                        // written.
                        if (pkgs.Count == 0)
                        {
                            dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                            {
                                DataCenterId = db.DataCenterId,
                                DataCenterName = db.DataCenterName,
                                ErrorType = "",
                                IsSuccess = true,
                                OccurTime = DateTime.Now,
                                Message = string.Format("Get No Patchs In Datacenter {0} {1}",db.DataCenterId,db.DataCenterName)
                            });
                            db.IsSuccessGet = true;
                            continue;
                        }

                        //未发布的补丁包
                        var viops = from c in pkgs
                                    where c["FPATCHID"] == null || string.IsNullOrWhiteSpace(c["FPATCHID"].ToString())
                                    select c;
                        // A package with a null or blank FPATCHID is reported as an ErrorType "A"
                        // failure, but it is still added to the package list below, so the report
                        // does not exclude it.
                        foreach (var vi in viops)
                        {
                            dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                            {
                                DataCenterId = db.DataCenterId,
                                DataCenterName = db.DataCenterName,
                                ErrorType = "A",
                                IsSuccess = false,
                                OccurTime = System.DateTime.Now,
                                Message = string.Format("Installed Pkg -{0} -{1} -{2} in {3} is Not Publish",vi["FPKGID"].ToString(), vi["FNAME"].ToString(), vi["FVERSION"].ToString(), db.DataCenterName)
                            });
                        }

                        // comfirmation gathers one "--Get Patch name-pkgid-version" fragment per
                        // package, so two packages give two fragments in one string, which is
                        // logged as a single sub-result after the loop.
                        string comfirmation = "";
                        foreach (var pk in pkgs)
                        {
                            // A null FPATCHID becomes an empty string; the other columns are
                            // converted directly.
                            var rq = new RequairPackage()
                            {
                                Id = pk["FID"].ToString(),
                                InstallTime = Convert.ToDateTime(pk["FDATE"]),
                                Name = pk["FNAME"].ToString(),
                                PatchId = pk["FPATCHID"] == null ? "" : pk["FPATCHID"].ToString(),
                                PkgId = pk["FPKGID"].ToString(),
                                Version = pk["FVERSION"].ToString()

                            };
                            comfirmation += string.Format("--Get Patch {0}-{1}-{2}", rq.Name, rq.PkgId, rq.Version);

                            // Packages are appended in query order, so RequairPackageList ends
                            // with the latest install.
                            db.RequairPackageList.Add(rq);
                            var isv = pk["FISVID"].ToString();
                            var devcode = pk["FDEVCODE"].ToString();
                            // The ISV is the developer code when one is present, and otherwise the
                            // ISV id; for example, a blank FDEVCODE with FISVID "X" gives ISV "X".
                            if (!string.IsNullOrWhiteSpace(devcode))
                            {
                                rq.ISV = devcode;
                            }
                            else
                            {
                                rq.ISV = isv;
                            }

                        }
                        dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                        {
                            DataCenterId = db.DataCenterId,
                            DataCenterName = db.DataCenterName,
                            ErrorType = "",
                            IsSuccess = true,
                            OccurTime = System.DateTime.Now,
                            Message = string.Format("{0} in {1} {2}",comfirmation, db.DataCenterId, db.DataCenterName)
                        });

                        //获取环境状态信息的版本 ，是否需要初始化状态
                        //1.进行升级，以及组件包信息发生了变化，不需要重建环境，只需要重建组件信息
                        //2.初始化环境
                        //3.两者都不是，无需重建
                        var queryPkgStatesql = "select * from T_BOS_REQUAIRPACKAGESTATE";//状态只有一条
                        // Only the first row of T_BOS_REQUAIRPACKAGESTATE is used. The write below
                        // deletes every row before inserting one, which keeps the table at a
                        // single state row.
                        var pkgState = DBUtils.ExecuteDynamicObject(db.DBContext, queryPkgStatesql).FirstOrDefault();
                        // With no state row, a fresh state is built: ID is a 32-character GUID
                        // without dashes and Version is a new GUID. ComVersion is empty, so it
                        // cannot equal Version until the component pass stores it. IsInited is not
                        // set in this branch, so the new row is written below.
                        if (pkgState == null)
                        {
                            //获取不到记录
                            db.ID = System.Guid.NewGuid().ToString().Replace("-", "");
                            db.Version = System.Guid.NewGuid().ToString();
                            db.PackageInitDateTime = DateTime.Now;
                            // RequairPackageList is non-empty here because the empty-query case
                            // continued above, and its last element is the latest install from
                            // this query.
                            db.LastInstallTime = db.RequairPackageList.LastOrDefault().InstallTime;
                            db.ComInitDateTime = new DateTime(1997, 1, 1);
                            db.ComVersion = "";
                        }
                        else
                        {
                            // An existing row restores the stored identity and timestamps. ID and
                            // Version are kept in every branch below, so a changed package set
                            // reuses the same state identity.
                            db.ID = pkgState["FID"].ToString();
                            db.Version = pkgState["FVERSION"].ToString();
                            db.PackageInitDateTime = Convert.ToDateTime(pkgState["FPACKAGEINITDATETIME"]);
                            db.LastInstallTime = Convert.ToDateTime(pkgState["FLASTINSTALLTIME"]);
                            db.ComInitDateTime = Convert.ToDateTime(pkgState["FCOMINITDATETIME"]);
                            db.ComVersion = pkgState["FCOMVERSION"].ToString();
                            // ReInit skips the comparison. IsInited is not set to true, and the
                            // package init time and last-install time are refreshed, so the row is
                            // rewritten below.
                            if (!dynParams.ReInit)
                            {
                                // Equal times mean nothing newer was installed since the state was
                                // saved. For example, with three packages where the stored time
                                // matches the third one's FDATE, IsInited becomes true and the row
                                // is kept; a fourth, newer install would make the times differ and
                                // take the else branch.
                                if (db.LastInstallTime == db.RequairPackageList.LastOrDefault().InstallTime)
                                {
                                    db.IsInited = true;
                                    // Version equal to ComVersion means the component pass already
                                    // stored components for this state, so they are reloaded from
                                    // T_BOS_REQUAIRCOMPONENT instead of being rebuilt, and
                                    // IsGetDllComfig records that.
                                    if (db.Version == db.ComVersion)
                                    {
                                        db.IsGetDllComfig = true;
                                        var queryrqsql = "select * from T_BOS_REQUAIRCOMPONENT";
                                        var rqs = DBUtils.ExecuteDynamicObject(db.DBContext, queryrqsql);
                                        foreach (var rq in rqs)
                                        {
                                            // A null FDOWNLOADPATH becomes an empty string; the
                                            // other columns are converted directly.
                                            var r = new RequairComponent()
                                            {
                                                ActionType = rq["FACTIONTYPE"].ToString(),
                                                Deploy = rq["FDEPLOY"].ToString(),
                                                OutputPath = rq["FOUTPUTPATH"].ToString(),
                                                HashCode = rq["FHASHCODE"].ToString(),
                                                LastWriteTime = Convert.ToDateTime(rq["FLASTWRITETIME"]),
                                                DownLoadPath = rq["FDOWNLOADPATH"] == null ? "" : rq["FDOWNLOADPATH"].ToString(),
                                                Id = rq["FID"].ToString(),
                                                ResourceId = rq["FRESOURCEID"].ToString(),
                                                ResourceType = rq["FRESOURCETYPE"].ToString(),
                                                Name = rq["FNAME"].ToString()
                                            };
                                            db.RequairComponentList.Add(r);
                                        }
                                    }


                                }
                                else
                                {
                                    // The package set changed since the state was saved. Only the
                                    // package init time and the last-install time are refreshed,
                                    // ID and Version stay the same, and IsInited is left unset, so
                                    // the row is rewritten below.
                                    db.PackageInitDateTime = DateTime.Now;
                                    db.LastInstallTime = db.RequairPackageList.LastOrDefault().InstallTime;
                                }
                            }
                            else
                            {
                                db.PackageInitDateTime = DateTime.Now;
                                db.LastInstallTime = db.RequairPackageList.LastOrDefault().InstallTime;
                            }



                        }
                        // If IsInited is still false here, the branches above have gone through a
                        // missing row, a changed newest install or ReInit, and the state row is
                        // replaced with the values now on the entry.
                        if (!db.IsInited)
                        {
                            var deletesql = "Delete From T_BOS_REQUAIRPACKAGESTATE";
                            var registersql = "Insert INTO T_BOS_REQUAIRPACKAGESTATE(FID,FLASTINSTALLTIME,FVERSION,FPACKAGEINITDATETIME,FCOMVERSION,FCOMINITDATETIME) values(@FID,@FLASTINSTALLTIME,@FVERSION,@FPACKAGEINITDATETIME,@FCOMVERSION,@FCOMINITDATETIME)";
                            var sqlParams = new List<SqlParam>();
                            sqlParams.Add(new SqlParam("@FID", KDDbType.String, db.ID));
                            sqlParams.Add(new SqlParam("@FLASTINSTALLTIME", KDDbType.DateTime, db.LastInstallTime));
                            sqlParams.Add(new SqlParam("@FVERSION", KDDbType.String, db.Version));
                            sqlParams.Add(new SqlParam("@FPACKAGEINITDATETIME", KDDbType.DateTime, db.PackageInitDateTime));
                            sqlParams.Add(new SqlParam("@FCOMVERSION", KDDbType.String, db.ComVersion));
                            sqlParams.Add(new SqlParam("@FCOMINITDATETIME", KDDbType.DateTime, db.ComInitDateTime));
                            // The delete and the insert run in one KDTransactionScope that commits
                            // only when Complete is reached, so a failed insert does not leave the
                            // table without a state row.
                            using (var tran = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
                            {
                                DBUtils.Execute(db.DBContext, deletesql);
                                DBUtils.Execute(db.DBContext, registersql, sqlParams);
                                tran.Complete();
                            }

                            // After the write, the entry counts as initialised for the passes that
                            // follow.
                            db.IsInited = true;
                            dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                            {
                                DataCenterId = db.DataCenterId,
                                DataCenterName = db.DataCenterName,
                                ErrorType = "",
                                IsSuccess = true,
                                OccurTime = System.DateTime.Now,
                                Message = string.Format("update requairpackagestate in {0} {1}",db.DataCenterId, db.DataCenterName)
                            });
                        }



                        // Reached only when the whole block for this data center ran without an
                        // exception.
                        db.IsSuccessGet = true;
                    }
                    catch (Exception ex)
                    {
                        var message = string.Format("full  dynParams In {0} -{1}", db.DataCenterName, ex.Message);
                        dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                        {
                            DataCenterId = db.DataCenterId,
                            DataCenterName = db.DataCenterName,
                            ErrorType = "B",
                            OccurTime = DateTime.Now,
                            IsSuccess = false,
                            Message = message
                        });
                        db.ErrorMessage = message;
                        Logger.Error("DynInit", message, ex);
                    }


                }



                // Second pass: hands each web server's business sites to its management service.
                // The sites query is deferred, so Count() and the loop below each enumerate
                // GetAllSites again.
                foreach (var webHost in KDEnvironment.Current.WebServers)
                {
                    var sites = from c in webHost.ManagementService.GetAllSites()
                                where c.Type == SiteInfoType.BizSite
                                select c;
                    // A server with no business sites is noted as a success and skipped.
                    if (sites.Count() == 0)
                    {
                        dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                        {
                            ErrorType = "",
                            IsSuccess = true,
                            OccurTime = DateTime.Now,
                            Message = string.Format("Can't Get Any BizSite in {0}", webHost.HostName == null ? "" : webHost.HostName)
                        });

                        continue;
                    }
                    // IsAllSites initialises every business site on the server; otherwise, only
                    // sites whose Id appears in dynParams.Sites are initialised.
                    if (dynParams.IsAllSites)
                    {
                        foreach (var site in sites)
                        {
                            try
                            {
                                dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                                {
                                    ErrorType = "",
                                    IsSuccess = true,
                                    OccurTime = System.DateTime.Now,
                                    Message = string.Format("Start MC.InitSitePlugin in {0}", SiteInfoAnalyzer.GetSiteDisplayName(site))
                                });
                                // InitSitePlugin returns a DynInitParams that replaces dynParams,
                                // and every later sub-result, the component pass and the return
                                // value use that returned object.
                                dynParams = webHost.ManagementService.InitSitePlugin(dynParams, site);

                                dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                                {
                                    ErrorType = "",
                                    IsSuccess = true,
                                    OccurTime = System.DateTime.Now,
                                    Message = string.Format("End MC.InitSitePlugin in {0}", SiteInfoAnalyzer.GetSiteDisplayName(site))
                                });
                            }
                            catch (Exception ex)
                            {
                                // A failing site is recorded as ErrorType "C" with its id and
                                // display name, and the loop goes on to the next site.
                                var message = string.Format("MC.InitSitePlugin Fail: -{0} -{1}", ex.Message, SiteInfoAnalyzer.GetSiteDisplayName(site));
                                dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                                {
                                    SiteId = site.Id,
                                    SiteName = SiteInfoAnalyzer.GetSiteDisplayName(site),
                                    ErrorType = "C",
                                    IsSuccess = false,
                                    OccurTime = DateTime.Now,
                                    Message = message
                                });
                                Logger.Error("DynInit", message, ex);
                            }

                        }
                    }
                    else
                    {
                        // Sites not listed in dynParams.Sites are skipped silently, and if none
                        // match, this server adds no sub-result at all.
                        var filters = from c in sites where dynParams.Sites.Contains(c.Id) select c;//专属站点
                        if (filters.Count() > 0)
                        {

                            foreach (var site in filters)
                            {
                                try
                                {
                                    dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                                    {
                                        ErrorType = "",
                                        IsSuccess = true,
                                        OccurTime = System.DateTime.Now,
                                        Message = string.Format("Start MC.InitSitePlugin in {0}", SiteInfoAnalyzer.GetSiteDisplayName(site))
                                    });
                                    // As in the all-sites branch, the returned object replaces
                                    // dynParams for everything that follows.
                                    dynParams = webHost.ManagementService.InitSitePlugin(dynParams, site);

                                    dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                                    {
                                        ErrorType = "",
                                        IsSuccess = true,
                                        OccurTime = System.DateTime.Now,
                                        Message = string.Format("End MC.InitSitePlugin in {0}", SiteInfoAnalyzer.GetSiteDisplayName(site))
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // The handling matches the all-sites branch except for the
                                    // message prefix.
                                    var message = string.Format("ManagementService.InitSitePlugin Fail: -{0} -{1}", ex.Message, SiteInfoAnalyzer.GetSiteDisplayName(site));
                                    dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                                    {
                                        SiteId = site.Id,
                                        SiteName = SiteInfoAnalyzer.GetSiteDisplayName(site),
                                        ErrorType = "C",
                                        IsSuccess = false,
                                        OccurTime = DateTime.Now,
                                        Message = message
                                    });
                                    Logger.Error("DynInit", message, ex);
                                }

                            }

                        }
                    }

                }



                #region 初始化

                // Third pass: stores components for data centers whose IsGetComponents flag is
                // set. This method never sets that flag, so it reflects what the caller or the
                // site pass left on the entry.
                foreach (var db in dynParams.DataCenters)
                {
                    try
                    {
                        if (db.IsGetComponents)
                        {
                            dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                            {
                                ErrorType = "",
                                IsSuccess = true,
                                OccurTime = System.DateTime.Now,
                                Message = string.Format("GetComponents in {0}-{1},Start To Update Requaircomponent", db.DataCenterId, db.DataCenterName)
                            });
                            //清除组件信息
                            var sqlobjcts = new List<SqlObject>();
                            // The batch starts by deleting every stored component, so the inserts
                            // below replace the whole table rather than merging with it.
                            var deletesqlobjct = new SqlObject("delete from T_BOS_REQUAIRCOMPONENT", new List<SqlParam>());
                            sqlobjcts.Add(deletesqlobjct);
                            foreach (var rc in db.RequairComponentList)
                            {
                                var sw = "insert into T_BOS_REQUAIRCOMPONENT(FID,FDEPLOY,FOUTPUTPATH,FHASHCODE,FLASTWRITETIME,FACTIONTYPE,FRESOURCETYPE,FDOWNLOADPATH,FRESOURCEID,FNAME) values(@FID,@FDEPLOY,@FOUTPUTPATH,@FHASHCODE,@FLASTWRITETIME,@FACTIONTYPE,@FRESOURCETYPE,@FDOWNLOADPATH,@FRESOURCEID,@FNAME)";
                                var ps = new List<SqlParam>();
                                ps.Add(new SqlParam("@FID", KDDbType.String, rc.Id));
                                ps.Add(new SqlParam("@FDEPLOY", KDDbType.String, rc.Deploy));
                                ps.Add(new SqlParam("@FOUTPUTPATH", KDDbType.String, rc.OutputPath));
                                ps.Add(new SqlParam("@FHASHCODE", KDDbType.String, rc.HashCode));
                                // FLASTWRITETIME is stamped with the current time, not with the
                                // component's own LastWriteTime.
                                ps.Add(new SqlParam("@FLASTWRITETIME", KDDbType.DateTime, DateTime.Now));
                                ps.Add(new SqlParam("@FACTIONTYPE", KDDbType.String, rc.ActionType));
                                ps.Add(new SqlParam("@FRESOURCETYPE", KDDbType.String, rc.ResourceType));
                                ps.Add(new SqlParam("@FDOWNLOADPATH", KDDbType.String, rc.DownLoadPath));
                                ps.Add(new SqlParam("@FRESOURCEID", KDDbType.String, rc.ResourceId));
                                ps.Add(new SqlParam("@FNAME", KDDbType.String, rc.Name));
                                var so = new SqlObject(sw, ps);
                                sqlobjcts.Add(so);
                            }

                            //重新生成包状态的名称
                            db.ComVersion = db.Version;
                            // ComVersion now equals Version, and ComInitDateTime is now. Once
                            // stored, a later run whose newest install is unchanged finds Version
                            // equal to ComVersion and reloads these components in the first pass.
                            // The in-memory values change before the batch runs, so they stay
                            // changed even if it fails.
                            db.ComInitDateTime = DateTime.Now;
                            //更新包状态
                            var updatesql =
                                "update  T_BOS_REQUAIRPACKAGESTATE set FCOMVERSION=@FCOMVERSION,FCOMINITDATETIME=@FCOMINITDATETIME where FID=@FID";
                            var updateparams = new List<SqlParam>();
                            updateparams.Add(new SqlParam("@FCOMVERSION",KDDbType.String,db.ComVersion));
                            updateparams.Add(new SqlParam("@FCOMINITDATETIME",KDDbType.DateTime,db.ComInitDateTime));
                            // The update targets the state row by the ID read or created in the
                            // first pass.
                            updateparams.Add(new SqlParam("@FID", KDDbType.String, db.ID));

                            var updatepkg = new SqlObject(updatesql, updateparams);
                            sqlobjcts.Add(updatepkg);

                            // A data center that had no context in the first pass gets one fetched
                            // by its id here, so its components can still be written.
                            if (db.DBContext == null)
                            {
                                db.DBContext = ServiceFactory.GetDataCenterService("").GetDataCenterContextByID(db.DataCenterId);

                            }
                            // The delete, the inserts and the state update run as one batch in one
                            // transaction, so the component table and the state row change
                            // together.
                            using (var tran = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
                            {

                                DBUtils.ExecuteBatch(db.DBContext, sqlobjcts);
                                tran.Complete();
                            }
                            dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                            {
                                ErrorType = "",
                                IsSuccess = true,
                                OccurTime = System.DateTime.Now,
                                Message = string.Format("GetComponents in {0}-{1},End To Update Requaircomponent", db.DataCenterId, db.DataCenterName)
                            });
                        }
                        else
                        {

                            dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                            {
                                ErrorType = "",
                                IsSuccess = true,
                                OccurTime = System.DateTime.Now,
                                Message = string.Format("UnGetComponents in {0}-{1}", db.DataCenterId, db.DataCenterName)
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure here is recorded as ErrorType "W" with the stack trace in the
                        // sub-result, while the log entry carries the exception separately.
                        dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                        {
                            ErrorType = "W",
                            IsSuccess = false,
                            OccurTime = System.DateTime.Now,
                            Message = string.Format("UnGetComponents in {0}-{1},Fail-{2}-{3}", db.DataCenterId, db.DataCenterName, ex.Message, ex.StackTrace)
                        });
                        Logger.Error("DynInit", string.Format("UnGetComponents in {0}-{1},Fail-{2}", db.DataCenterId, db.DataCenterName, ex.Message), ex);
                    }

                }
                // Returns the object last returned by InitSitePlugin if any site ran, and
                // otherwise the caller's own object.
                return dynParams;




                #endregion
            }
            catch (Exception e)
            {
                var message = string.Format("MC.InitSiteEnvment Fail: -{0} -{1}", e.Message, e.StackTrace);
                dynParams.InitResult.DynSubResult.Add(new DynInitSubResult()
                {
                    ErrorType = "R",
                    IsSuccess = false,
                    OccurTime = DateTime.Now,
                    Message = message
                });
                Logger.Error("DynInit", message, e);
                return dynParams;
            }
        }


        /// <summary>
        /// 获取所有环境中的版本信息
        /// </summary>
        /// <param name="mgctx"></param>
        /// <returns></returns>
        public List<EnvVersion> GetEnvVersion(Context mgctx, EnvVersionParam VersionArgs)
        {
            // Entries are tagged by VersionType: "0" for the data center keyed by DBId, "1" for
            // the product keyed "MCSite", and "3" for each business site keyed by its id.
            var vs = new List<EnvVersion>();
            // These two calls are outside any try, so a failure here propagates to the caller and
            // no list is returned.
            var dv = ServiceFactory.GetDataCenterService(mgctx).GetDataCenterVersion(mgctx);
            vs.Add(new EnvVersion { VersionType = "0", Key = mgctx.DBId, Version = dv, IsGetVersion = true });
            var pv = ServiceFactory.GetDataCenterService(mgctx).GetProductVersion(mgctx);
            vs.Add(new EnvVersion { VersionType = "1", Key = "MCSite", Version = pv, IsGetVersion = true });
            // Sites are gathered from every web server in the current environment, keeping only
            // business sites.
            foreach (var webHost in KDEnvironment.Current.WebServers)
            {
                var sites = from c in webHost.ManagementService.GetAllSites()
                            where c.Type == SiteInfoType.BizSite
                            select c;
                foreach (var site in sites)
                {
                    // A site whose version call fails still gets an entry with an empty Version,
                    // IsGetVersion false and the exception message and stack trace, so each
                    // business site appears in the list exactly once per server that reports it.
                    try
                    {
                        var rv = webHost.ManagementService.GetSiteVersion(site, VersionArgs);
                        vs.Add(new EnvVersion { VersionType = "3", Key = site.Id, Version = rv, IsGetVersion = true });
                    }
                    catch (Exception ex)
                    {
                        vs.Add(new EnvVersion { VersionType = "3", Key = site.Id, Version = "", IsGetVersion = false, Message = ex.Message + "-" + ex.StackTrace });
                        Logger.Error("GetEnvVersion", string.Format("Get Site {0} Version Fail", site.Id), ex);
                    }


                }
            }


            return vs;
        }


    }

}
