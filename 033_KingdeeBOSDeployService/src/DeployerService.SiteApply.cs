/*
 * Applies deployment packages to chosen web sites on each web server of the environment in turn,
 * and also offers package stop, remove and logging. InternalApplyPkgsInSite loads the package
 * manifests once. For each host it applies the management-tool packages first, restarting the host
 * proxy if asked. It then applies the other managed packages, restarts the web server if an apply
 * stopped it, and records client-side extra packages as installed on each matched site.
 * ApplyInSite makes one ApplyPkg call per package group, stopping the web server beforehand unless
 * the install is a dynamic init. Messages and status accumulate in the one StartResult passed
 * through both methods, while Remove and Stop validate before acting and BridgeResultInfo converts
 * the deploy contract result into the service's result type.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Install.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.Package.ProductModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.DeployService
{
	public partial class DeployerService : Kingdee.BOS.Contracts.IPackageService, Kingdee.BOS.MC.Contracts.IPackageService
	{
		/// <summary>
		/// Returns the same sresult it was given, with messages added. A failure on any host is
		/// rethrown wrapped with the host name, so later hosts are not processed. installItem may
		/// be null, which leaves dynamic init off and skips the client-package version check.
		/// </summary>
		private Kingdee.BOS.Install.Core.StartResult InternalApplyPkgsInSite(Kingdee.BOS.Context ctx, string batchNum, bool runSameVer, System.Collections.Generic.List<string> pkgIds, System.Collections.Generic.List<string> siteIds, Kingdee.BOS.Install.Core.StartResult sresult, bool onlyUpdateVer = false, Kingdee.BOS.Install.Core.InstallItem installItem = null)
		{
			// Tag attached to every message so update-only runs are logged apart from full
			// installs.
			string operation = onlyUpdateVer ? "InstallAMToBIZ_UpdateVersion" : "InstallAMToBIZ";
			// Manifests are resolved once here and reused for every host and every pass below.
			List<Kingdee.BOS.Package.ProductModel.Manifest> manifests = pkgIds.Select(id => PackageRepository.Current.GetManifest(id)).ToList();
			bool isDynamicInit = false;
			if (installItem != null)
				isDynamicInit = installItem.IsDynmicInit;
			string message = "";
			List<Kingdee.BOS.Package.ProductModel.Manifest> clientManifests = manifests.Where(cm => cm.EnumPackageType == Kingdee.BOS.Package.ProductModel.PackageType.ClientSideExtraPackages).ToList();
			// When installItem names a main manifest among the client-side packages, its
			// repository version must equal the expected one. For example, expected 1.2 with 1.3
			// in the repository throws before any host is touched; a main id not found in the list
			// skips the check.
			if (clientManifests.Count > 0 && installItem != null)
			{
				Kingdee.BOS.Package.ProductModel.Manifest manifest = clientManifests.Where(c => c.PackageId == installItem.MainMenifestId).FirstOrDefault();
				if (manifest != null && manifest.Version != installItem.MainMenifestVersion)
				{
					string failMessage = string.Format("Fail to InternalApplyPkgsInSite, Need Install Package {0}-version-{1},Actual Version {2}", manifest.PackageName, installItem.MainMenifestVersion, manifest.Version);
					throw new Exception(failMessage);
				}
			}
			foreach (WebHost webHost in KDEnvironment.Current.WebServers)
			{
				try
				{
					WebHost h = webHost;
					// Keeps only this host's sites whose Id appears in siteIds. A host with no
					// matching site gets a warning and is skipped, so other hosts still run.
					List<SiteInfo> sites = h.ManagementService.GetAllSites().Where(s => siteIds.Where(t => s.Id == t).Count() > 0).ToList();
					if (sites.Count == 0)
					{
						message = string.Format(string.Format("InternalApplyPkgsInSite Can't Find the Site {0} in KDEnvironment", string.Join(",", siteIds)));
						sresult.AddWarning(message, "LogToFile", "SN100065", 0, operation);
						continue;
					}
					string siteNames = string.Join(",", sites.Select(t => SiteInfoAnalyzer.GetBaseSiteName(t)));
					// Set when an apply call reports that it stopped the web server, so the server
					// is started once after both package groups.
					bool needDoApplyWebServer = false;
					Kingdee.BOS.Install.Core.StartResult startResult = null;
					List<StartPkgInfo> servicePkgs = new List<StartPkgInfo>();
					foreach (Kingdee.BOS.Package.ProductModel.Manifest manifest in manifests)
					{
						// First pass: only managed packages whose MasterId is ManagementService or
						// PackageTool; these are applied before any other managed package on this
						// host.
						if (manifest.EnumPackageType == Kingdee.BOS.Package.ProductModel.PackageType.Managed && (manifest.MasterId == "ManagementService" || manifest.MasterId == "PackageTool"))
						{
							try
							{
								// Skips the package with a warning when the product version lies
								// outside the range from ExecuteBaseVersion to ExecuteTopVersion,
								// where a blank bound leaves that side open. Example: base 2.0
								// with product 1.9 gives 1.9 < 2.0, so the package is skipped; top
								// 3.0 with product 3.1 is skipped too.
								if (!string.IsNullOrWhiteSpace(manifest.ExecuteBaseVersion) || !string.IsNullOrWhiteSpace(manifest.ExecuteTopVersion))
								{
									Version baseVersion = null;
									Version topVersion = null;
									if (!string.IsNullOrWhiteSpace(manifest.ExecuteBaseVersion))
										baseVersion = Version.Parse(manifest.ExecuteBaseVersion);
									if (!string.IsNullOrWhiteSpace(manifest.ExecuteTopVersion))
										topVersion = Version.Parse(manifest.ExecuteTopVersion);
									Version productVersion = Version.Parse(ProductVersionUtils.GetProductVersion());
									if (baseVersion != null && productVersion < baseVersion)
									{
										sresult.AddWarning(string.Format("m.ExecuteBaseVersion [{0}] is Higher Than MCVersion [{1}]", manifest.ExecuteBaseVersion, productVersion.ToString()), "LogToFile", "SN100065", 0, operation);
										// continue inside the try moves on to the next manifest
										// without adding this one.
										continue;
									}
									if (topVersion != null && productVersion > topVersion)
									{
										sresult.AddWarning(string.Format("m.ExecuteTopVersion [{0}] is Lower Than DbVersion [{1}]", manifest.ExecuteTopVersion, productVersion.ToString()), "LogToFile", "SN100065", 0, operation);
										continue;
									}
								}
							}
							catch (Exception)
							{
								// Reached when Version.Parse rejects a bound or the product
								// version, such as a single number like 8 or non-numeric text. The
								// warning is recorded and the package is still added below, as if
								// it had no range.
								sresult.AddWarning(string.Format("ExecuteBaseVersion HandleWanning,ExecuteVersion {0}-{1}", manifest.ExecuteBaseVersion == null ? "" : manifest.ExecuteBaseVersion, manifest.ExecuteTopVersion == null ? "" : manifest.ExecuteTopVersion), "LogToFile", "SN100065", 0, operation);
							}
							// Uri is resolved against this host's management service, so each host
							// gets its own location for the same package.
							servicePkgs.Add(new StartPkgInfo()
							{
								DepType = (DepType)manifest.Deploy,
								PkgId = manifest.PackageId,
								PkgName = manifest.PackageName,
								Version = manifest.Version,
								MasterId = manifest.MasterId,
								Uri = PackageRepository.Current.GetFileUriForDeployer(h.ManagementService, manifest.PackageId),
								PkgType = manifest.EnumPackageType.ToString()
							});
						}
					}
					if (servicePkgs.Count > 0)
					{
						message = string.Format("Begin ApplyInSite For PackTool [Aution Send From DeployerService] Or  ManagementService:{0}, HostName:{1}, svrpkgs:{2}", siteNames, h.HostName, string.Join(",", servicePkgs.Select(t => t.PkgName)));
						sresult.AddInfor(message, "LogToFile", "SN100065", 0, operation);
						Kingdee.BOS.Install.Core.StartResult tsr;
						// Service packages go without a client manifest and with dynamic init off,
						// so ApplyInSite stops the web server before this apply.
						if (DeployerService.ApplyInSite(ctx, batchNum, runSameVer, h, sites, servicePkgs, onlyUpdateVer, null, sresult, false, out tsr))
						{
							needDoApplyWebServer = true;
						}
						message = string.Format("End ApplyInSite For PackTool [Aution Send From DeployerService] Or  ManagementService:{0}, HostName:{1}, svrpkgs:{2}", siteNames, h.HostName, string.Join(",", servicePkgs.Select(t => t.PkgName)));
						sresult.AddInfor(message, "LogToFile", "SN100065", 0, operation);
						// A restart request from the service-package apply restarts the host proxy
						// before the application packages are applied.
						if (tsr.RequireRestart)
						{
							message = string.Format("Begin RestartHostProxy For ManagementService [Aution Send From DeployerService] in Host:{0}", h.HostName);
							sresult.AddInfor(message, "LogToFile", "SN100065", 0, operation);
							h.HostProxy.RestartHostProxy();
							message = string.Format("End RestartHostProxy For ManagementService [Aution Send From DeployerService] in Host:{0}", h.HostName);
							sresult.AddInfor(message, "LogToFile", "SN100065", 0, operation);
						}
					}
					// Second pass: every other managed package, filtered by the same version range
					// as above.
					List<StartPkgInfo> appPkgs = new List<StartPkgInfo>();
					foreach (Kingdee.BOS.Package.ProductModel.Manifest manifest in manifests)
					{
						if (manifest.EnumPackageType == Kingdee.BOS.Package.ProductModel.PackageType.Managed && manifest.MasterId != "ManagementService" && manifest.MasterId != "PackageTool")
						{
							try
							{
								// Same range check as the first pass; see the example there.
								if (!string.IsNullOrWhiteSpace(manifest.ExecuteBaseVersion) || !string.IsNullOrWhiteSpace(manifest.ExecuteTopVersion))
								{
									Version baseVersion = null;
									Version topVersion = null;
									if (!string.IsNullOrWhiteSpace(manifest.ExecuteBaseVersion))
										baseVersion = Version.Parse(manifest.ExecuteBaseVersion);
									if (!string.IsNullOrWhiteSpace(manifest.ExecuteTopVersion))
										topVersion = Version.Parse(manifest.ExecuteTopVersion);
									Version productVersion = Version.Parse(ProductVersionUtils.GetProductVersion());
									if (baseVersion != null && productVersion < baseVersion)
									{
										sresult.AddWarning(string.Format("m.ExecuteBaseVersion [{0}] is Higher Than MCVersion [{1}]", manifest.ExecuteBaseVersion, productVersion.ToString()), "LogToFile", "SN100065", 0, operation);
										continue;
									}
									if (topVersion != null && productVersion > topVersion)
									{
										sresult.AddWarning(string.Format("m.ExecuteTopVersion [{0}] is Lower Than DbVersion [{1}]", manifest.ExecuteTopVersion, productVersion.ToString()), "LogToFile", "SN100065", 0, operation);
										continue;
									}
								}
							}
							catch (Exception)
							{
								sresult.AddWarning(string.Format("ExecuteBaseVersion HandleWanning,ExecuteVersion {0}-{1}", manifest.ExecuteBaseVersion == null ? "" : manifest.ExecuteBaseVersion, manifest.ExecuteTopVersion == null ? "" : manifest.ExecuteTopVersion), "LogToFile", "SN100065", 0, operation);
							}
							appPkgs.Add(new StartPkgInfo()
							{
								DepType = (DepType)manifest.Deploy,
								PkgId = manifest.PackageId,
								PkgName = manifest.PackageName,
								Version = manifest.Version,
								MasterId = manifest.MasterId,
								Uri = PackageRepository.Current.GetFileUriForDeployer(h.ManagementService, manifest.PackageId),
								PkgType = manifest.EnumPackageType.ToString()
							});
						}
					}
					if (appPkgs.Count > 0)
					{
						// The first client-side extra package, if any, gives its deploy type and
						// master id to this apply. Only the application group receives it,
						// together with the dynamic init flag.
						Kingdee.BOS.Package.ProductModel.Manifest manifest = manifests.Where(c => c.EnumPackageType == Kingdee.BOS.Package.ProductModel.PackageType.ClientSideExtraPackages).FirstOrDefault();
						// Only this call's result is kept in startResult and merged into sresult
						// later. The service-package result only decides the proxy restart.
						if (DeployerService.ApplyInSite(ctx, batchNum, runSameVer, h, sites, appPkgs, onlyUpdateVer, manifest, sresult, isDynamicInit, out startResult))
						{
							needDoApplyWebServer = true;
						}
					}
					// Starts the web server once for this host whenever either apply reported
					// stopping it. With dynamic init the application apply never stops it.
					if (needDoApplyWebServer)
					{
						message = string.Format("Start StartWebServer [Aution Send From DeployerService], HostName:{0}", h.HostName);
						sresult.AddInfor(message, "LogToFile", "SN100065", 0, operation);
						Utility.StartWebServer(h.ManagementService, batchNum);
						message = string.Format("End StartWebServer [Aution Send From DeployerService], HostName:{0}", h.HostName);
						sresult.AddInfor(message, "LogToFile", "SN100065", 0, operation);
					}
					// Client-side extra packages are not applied through ApplyPkg. Their installed
					// info is only recorded on each matched site, built without a Uri.
					List<StartPkgInfo> clientPkgs = manifests.Where(m => m.EnumPackageType == Kingdee.BOS.Package.ProductModel.PackageType.ClientSideExtraPackages).Select<Kingdee.BOS.Package.ProductModel.Manifest, StartPkgInfo>(CreateStartPkgInfo).ToList();
					if (clientPkgs.Count > 0)
					{
						string clientPkgNames = string.Join(",", clientPkgs.Select(t => t.PkgName));
						// Recorded per site, so a host with two matched sites gets two updates
						// with the same package list.
						foreach (SiteInfo site in sites)
						{
							message = string.Format("Start UpdateInstalledPackageInfo [Aution Send From DeployerService], SiteName:{0}, CPList:{1}", SiteInfoAnalyzer.GetBaseSiteName(site), clientPkgNames);
							sresult.AddInfor(message, "LogToFile", "SN100065", 0, operation);
							Utility.UpdateInstalledPackageInfo(h.ManagementService, site, clientPkgs, batchNum);
							message = string.Format("End UpdateInstalledPackageInfo [Aution Send From DeployerService], SiteName:{0}, CPList:{1}", SiteInfoAnalyzer.GetBaseSiteName(site), clientPkgNames);
							sresult.AddInfor(message, "LogToFile", "SN100065", 0, operation);
						}
					}
					// A non-successful status from the application apply overrides sresult's
					// status, and its messages are appended. When no application packages were
					// applied, sresult keeps its own status.
					if (startResult != null)
					{
						if (startResult.Result != OpeResult.Successfull)
							sresult.Result = startResult.Result;
						sresult.ResultMsgs.AddRange(startResult.ResultMsgs);
					}
				}
				catch (Exception ex)
				{
					// Wraps the failure with the host name and rethrows, which ends the loop over
					// the remaining hosts. Nothing done on earlier hosts is undone here.
					string failMessage = string.Format("Fail to InternalApplyPkgsInSite in {0},{1}", webHost.HostName, ex.Message);
					throw new Exception(failMessage, ex);
				}
			}
			return sresult;
		}

		/// <summary>
		/// Runs one ApplyPkg call for a package group on one host and its matched sites. Returns
		/// true only when it stopped the web server and the apply did not fail, which tells the
		/// caller to start the server again. With dynamic init the server is not stopped and false
		/// is returned.
		/// </summary>
		private static bool ApplyInSite(Kingdee.BOS.Context ctx, string batchNum, bool runSameVer, WebHost h, List<Kingdee.BOS.Install.Core.SiteInfo> depInHost, List<Kingdee.BOS.Install.Core.StartPkgInfo> ampkgs, bool onlyUpdateVer, Kingdee.BOS.Package.ProductModel.Manifest cpManifest, Kingdee.BOS.Install.Core.StartResult sresult, bool isDynInit, out Kingdee.BOS.Install.Core.StartResult tsr)
		{
			// Labels in the form Name(Id)[Version], used only in log messages.
			string[] pkgNames = ampkgs.Select(m => string.Format("{0}({1})[{2}]", m.PkgName, m.PkgId, m.Version)).ToList().ToArray();
			string operation = onlyUpdateVer ? "InstallAMToBIZ_UpdateVersion" : "InstallAMToBIZ";
			Kingdee.BOS.Install.Core.StartArg arg = null;
			// Without a client manifest the CP fields stay unset on the argument.
			if (cpManifest == null)
			{
				arg = new Kingdee.BOS.Install.Core.StartArg()
				{
					BatchNum = batchNum,
					PkgIds = ampkgs,
					RunSameVer = runSameVer,
					IsDynmicInit = isDynInit
				};
			}
			else
			{
				// CPDepType is converted by member name through Enum.Parse, not by numeric cast as
				// elsewhere in this code. The two enums must therefore share names, and a name
				// missing from DepType throws ArgumentException.
				arg = new Kingdee.BOS.Install.Core.StartArg()
				{
					BatchNum = batchNum,
					PkgIds = ampkgs,
					RunSameVer = runSameVer,
					IsDynmicInit = isDynInit,
					CPDepType = (Kingdee.BOS.Install.Core.DepType)Enum.Parse(typeof(Kingdee.BOS.Install.Core.DepType), cpManifest.Deploy.ToString()),
					CPMasterId = cpManifest.MasterId
				};
			}
			bool webServerStopped = false;
			tsr = null;
			string message = string.Format("Prepare To Install AM List {0} in {1}", string.Join(",", pkgNames), h.HostName);
			Logger.Info("Install", message);
			sresult.AddInfor(message, "LogToFile", "SN100065", 0, operation);
			// A dynamic init applies with the web server left running.
			if (!isDynInit)
			{
				message = string.Format("Begin To StopWebServer [Action Send From DeployerService] in {0}", h.HostName);
				sresult.AddInfor(message, "LogToFile", "SN100065", 0, operation);
				webServerStopped = Utility.StopWebServer(h.ManagementService, batchNum);
				message = string.Format("End To StopWebServer [Action Send From DeployerService] in {0}", h.HostName);
				sresult.AddInfor(message, "LogToFile", "SN100065", 0, operation);
			}
			message = string.Format("Begin To ApplyPkg [{0}]-[Action Send From DeployerService] in {1}", string.Join(",", pkgNames), h.HostName);
			sresult.AddInfor(message, "LogToFile", "SN100065", 0, operation);
			tsr = h.ManagementService.ApplyPkg(arg, depInHost);
			// Only Fail is treated as an error, and any other result returns normally. On failure
			// the web server is started again here if this method stopped it, and then the
			// exception skips the caller's own restart.
			if (tsr.Result == OpeResult.Fail)
			{
				if (webServerStopped && !isDynInit)
				{
					message = string.Format("Start StartWebServer [Aution Send From DeployerService], HostName:{0}", h.HostName);
					sresult.AddInfor(message, "LogToFile", "SN100065", 0, operation);
					Utility.StartWebServer(h.ManagementService, batchNum);
					message = string.Format("End StartWebServer [Aution Send From DeployerService], HostName:{0}", h.HostName);
					sresult.AddInfor(message, "LogToFile", "SN100065", 0, operation);
				}
				message = string.Format("Fail To ApplyPkg [{0}] in {1},See More Details in AlleTraManager", string.Join(",", pkgNames), h.HostName);
				throw new Exception(message);
			}
			message = string.Format("End To ApplyPkg [{0}]-[Action Send From DeployerService] in {1}", string.Join(",", pkgNames), h.HostName);
			sresult.AddInfor(message, "LogToFile", "SN100065", 0, operation);
			// The stop flag doubles as the caller's signal to start the web server.
			return webServerStopped;
		}

		/// <summary>
		/// Copies a deploy-contract result into the service result type. A null input gives null,
		/// and a null Result leaves Result unset. Repeated business objects are reduced to Id, Name
		/// and Status.
		/// </summary>
		/// <summary>
		/// 包清单 → 上报给站点的已安装包信息（客户端附加包没有站点上的包地址）。
		/// </summary>
		private static StartPkgInfo CreateStartPkgInfo(Kingdee.BOS.Package.ProductModel.Manifest manifest)
		{
			return new StartPkgInfo()
			{
				DepType = (DepType)manifest.Deploy,
				PkgId = manifest.PackageId,
				PkgName = manifest.PackageName,
				Version = manifest.Version,
				MasterId = manifest.MasterId,
				PkgType = manifest.EnumPackageType.ToString()
			};
		}

		/// <summary>
		/// Successful and Message are copied, and the conflict lists are assigned directly. Only
		/// RepeatedBusinessObjects is rebuilt, with each Status converted by numeric cast, so both
		/// status enums must keep matching values.
		/// </summary>
		private ResultInfo<ConflictInfo> BridgeResultInfo(global::Kingdee.BOS.DeployService.Contract.ResultInfo<global::Kingdee.BOS.DeployService.Contract.ConflictInfo> result)
		{
			if (result == null)
			{
				return null;
			}
			ResultInfo<ConflictInfo> resultInfo = new ResultInfo<ConflictInfo>();
			resultInfo.Successful = result.Successful;
			resultInfo.Message = result.Message;
			if (result.Result != null)
			{
				resultInfo.Result = new ConflictInfo();
				resultInfo.Result.NotImportedPackages = result.Result.NotImportedPackages;
				resultInfo.Result.ExclusivePackages = result.Result.ExclusivePackages;
				resultInfo.Result.NotStoppedPackages = result.Result.NotStoppedPackages;
				resultInfo.Result.UsingPackagesWhenRemove = result.Result.UsingPackagesWhenRemove;
				resultInfo.Result.NeedImportedPackages = result.Result.NeedImportedPackages;
				// Null repeated objects stay null rather than becoming an empty list.
				if (result.Result.RepeatedBusinessObjects != null)
				{
					resultInfo.Result.RepeatedBusinessObjects = new List<SimpleBusinessObject>();
					foreach (global::Kingdee.BOS.Package.ProductModel.BusinessObject businessObject in result.Result.RepeatedBusinessObjects)
					{
						resultInfo.Result.RepeatedBusinessObjects.Add(new SimpleBusinessObject
						{
							Id = businessObject.Id,
							Name = businessObject.Name,
							Status = (Kingdee.BOS.BusinessEntity.BusinessObjectStatus)businessObject.Status
						});
					}
				}
			}
			return resultInfo;
		}

		/// <summary>
		/// Extraction runs before validation. PackageDeployer.Stop receives the extracted result
		/// only when validation succeeds; otherwise an ApplicationException carrying the
		/// validator's message is thrown.
		/// </summary>
		public void Stop(Context ctx, string pkgId)
		{
			string package = PackageRepository.Current.ExtractePackage(pkgId);
			global::Kingdee.BOS.DeployService.Contract.ResultInfo<global::Kingdee.BOS.DeployService.Contract.ConflictInfo> resultInfo = PackageDeployer.ValidateToStop(ctx, pkgId);
			if (resultInfo.Successful)
			{
				PackageDeployer.Stop(ctx, package, pkgId);
				return;
			}
			throw new ApplicationException(resultInfo.Message);
		}

		/// <summary>
		/// Null or empty input yields an unsuccessful result with a localized message. A failed
		/// validation is returned as it is, with its conflict details.
		/// </summary>
		public ResultInfo<ConflictInfo> Remove(Context ctx, List<string> pkgIdCollection)
		{
			global::Kingdee.BOS.DeployService.Contract.ResultInfo<global::Kingdee.BOS.DeployService.Contract.ConflictInfo> resultInfo;
			if (pkgIdCollection != null && pkgIdCollection.Count > 0)
			{
				resultInfo = PackageDeployer.ValidateToRemove(ctx, pkgIdCollection);
				if (resultInfo.Successful)
				{
					// Removes the set given by the validation result, while the success log is
					// written for each requested id.
					PackageDeployer.Remove(ctx, resultInfo.Result.NeedRemovedPackages);
					foreach (string text in pkgIdCollection)
					{
						this.WritePackageLog(ctx, text, "Remove", ResManager.LoadKDString("移除成功", "002556030021409", SubSystemType.BOS, new object[0]), null);
					}
					// Replaces the validation result with a success carrying no Result, so the
					// bridged Result is null.
					resultInfo = new global::Kingdee.BOS.DeployService.Contract.ResultInfo<global::Kingdee.BOS.DeployService.Contract.ConflictInfo>(ResManager.LoadKDString("包移除成功", "002556030021410", SubSystemType.BOS, new object[0]), null, true);
				}
			}
			else
			{
				resultInfo = new global::Kingdee.BOS.DeployService.Contract.ResultInfo<global::Kingdee.BOS.DeployService.Contract.ConflictInfo>(ResManager.LoadKDString("没有可移除的包", "002556030021411", SubSystemType.BOS, new object[0]), null, false);
			}
			return this.BridgeResultInfo(resultInfo);
		}

		/// <summary>
		/// Forwards with bToLogFile set to false.
		/// </summary>
		public void WritePackageLog(Context ctx, string prdPkgId, string operationId, string logDescription, string extPkgId = null)
		{
			this.WritePackageLog(ctx, prdPkgId, operationId, logDescription, extPkgId, false);
		}

		/// <summary>
		/// Forwards all arguments with a trailing null added.
		/// </summary>
		public void WritePackageLog(Context ctx, string prdPkgId, string operationId, string logDescription, string extPkgId = null, bool bToLogFile = false)
		{
			this.WritePackageLog(ctx, prdPkgId, operationId, logDescription, extPkgId, bToLogFile, null);
		}
	}
}
