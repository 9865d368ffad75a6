/*
 * Maps service contracts to implementation types through one shared static ServicesContainer, then
 * hands out instances of those contracts. The static constructor creates the container and fills
 * it by calling RegisterService, which adds one entry per contract. Each entry is keyed by the
 * contract's assembly-qualified name and names an implementation in "Namespace.Type,Assembly"
 * form; a static flag keeps that table from being added more than once after it has completed.
 * Every Get* method funnels into the private GetService<T>(string url), which registers again if
 * the flag is still set, asks the container for T with the URL, and throws KDException when
 * nothing comes back. Context-based getters take the URL from Context.ServerUrl and reject a null
 * Context, URL-based getters take it from the caller, and most of the GARTEDOR reporting getters
 * pass the instance through ServiceFactoryAopExtension.AOP before returning it.
 */
using System;
using Kingdee.BOS.Performance;
using Kingdee.BOS;

namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// Every member is static and none keeps per-instance data, so callers use the type directly,
	/// as in ServiceFactory.GetSaveService(ctx); the container and the registration flag are shared
	/// by all callers in the process.
	/// </summary>
	public class ServiceFactory
	{
		/// <summary>
		/// Registry read by every lookup in this class; it maps a contract's name to an
		/// implementation name. It is public and mutable, so code outside this class can add
		/// entries alongside the ones from RegisterService. Within this class it is assigned once,
		/// in the static constructor, and never replaced.
		/// </summary>
		public static ServicesContainer _mapServer;

		/// <summary>
		/// True until RegisterService reaches its last statement, which clears it.
		/// GetService&lt;T&gt;(string) reads it before each lookup, so a registration run that
		/// stopped partway is repeated on the next lookup rather than leaving the table half filled
		/// without notice.
		/// </summary>
		private static bool notRegistered;

		/// <summary>
		/// Runs once, before the first access to any ServiceFactory member, so every getter sees a
		/// filled container. The flag has to be set to true before RegisterService is called,
		/// because RegisterService adds entries only while the flag is true; with the default false
		/// the table would stay empty. If RegisterService throws here, .NET records the failed type
		/// initializer, and every later access to ServiceFactory throws TypeInitializationException
		/// instead of retrying.
		/// </summary>
		static ServiceFactory()
		{
			ServiceFactory._mapServer = new ServicesContainer();
			ServiceFactory.notRegistered = true;
			ServiceFactory.RegisterService();
		}

		/// <summary>
		/// Shared entry point for the Context-based getters and also usable directly for contracts
		/// that have no dedicated getter. The Context supplies the URL through ServerUrl, so two
		/// contexts with different ServerUrl values pass different url arguments to the container
		/// for the same contract.
		/// </summary>
		public static T GetService<T>(Context ctx)
		{
			// Checking before ServerUrl is read turns a null Context into a plain System.Exception
			// carrying this message, instead of a NullReferenceException thrown from the property
			// access.
			if (ctx == null)
			{
				throw new Exception("{ctx == null}");
			}
			return ServiceFactory.GetService<T>(ctx, ctx.ServerUrl);
		}

		/// <summary>
		/// Middle step of the Context chain. It repeats the null check for callers that arrive with
		/// a separate URL and then drops the Context, so the container receives only the contract
		/// name and the URL and never the Context itself.
		/// </summary>
		private static T GetService<T>(Context ctx, string url)
		{
			if (ctx == null)
			{
				throw new Exception("{ctx == null}");
			}
			return ServiceFactory.GetService<T>(url);
		}

		/// <summary>
		/// Single lookup routine behind every getter. It works in three steps: it registers the
		/// table if still needed, looks the contract up by typeof(T).AssemblyQualifiedName together
		/// with the url, and rejects a null result. For example, GetTimeService(ctx) arrives here
		/// with T = ITimeService, builds the same key that RegisterService stored for ITimeService,
		/// and asks the container for that entry with ctx.ServerUrl.
		/// </summary>
		private static T GetService<T>(string url)
		{
			// After a successful static constructor this is false and the branch is skipped. It is
			// true only when an earlier RegisterService run stopped before its final statement,
			// and then the whole list is run again from the top.
			if (ServiceFactory.notRegistered)
			{
				ServiceFactory.RegisterService();
			}
			// The key is the contract's assembly-qualified name, the same string that most Add
			// calls in RegisterService pass. Entries added with a Type argument go through a
			// different Add overload, so whether they are found under this key depends on how that
			// overload stores them.
			T service = ServiceFactory._mapServer.GetService<T>(typeof(T).AssemblyQualifiedName, url);
			// The cast to object lets the null test compile for an unconstrained T. For a
			// value-type T the boxed value is never null, so the check only has effect for
			// interface and class types, which is what every getter here requests.
			if ((object) service == null)
			{
				// Because of this throw, each getter that goes through this method either returns
				// a non-null instance or throws. A contract the container cannot supply surfaces
				// at the call site as KDException, not as a null that fails later.
				throw new KDException("???", "instance==null");
			}
			return service;
		}

		/// <summary>
		/// Fills the container with the fixed table of contract-to-implementation pairs. It is
		/// public, but once a run has completed, further calls do nothing because the flag guard
		/// skips the whole body. Implementation names are plain strings, so moving or renaming an
		/// implementation class or its assembly has to be mirrored by hand here; the compiler
		/// checks only the contract types on the left.
		/// </summary>
		public static void RegisterService()
		{
			// The guard keeps the static constructor's call, the retry in GetService<T>(string)
			// and any outside caller from adding the whole table again after it has completed
			// once.
			if (ServiceFactory.notRegistered)
			{
				// Each entry pairs typeof(contract).AssemblyQualifiedName, the same key that
				// lookups build, with an implementation name in "Namespace.Type,Assembly" form.
				// This first block points at classes in the Kingdee.BOS.App.Core,
				// Kingdee.BOS.App.Security and Kingdee.BOS.App.LogService assemblies.
				ServiceFactory._mapServer.Add(typeof(ITimeService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.TimeService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IMetaDataService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.MetaDataService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IBusinessDataService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BusinessDataService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ISQLScriptService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.SQLScriptService,Kingdee.BOS.App.Core");
				// IAcctService and ILoginService resolve to classes in Kingdee.BOS.App.Security.
				// Their getters take a URL string rather than a Context, and the ILoginService
				// getter replaces that string with an empty one before the lookup.
				ServiceFactory._mapServer.Add(typeof(IAcctService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.K3AcctService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(ILoginService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.AlleTraLoginService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(IListDataServices).AssemblyQualifiedName, "Kingdee.BOS.App.Core.ListDataService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ICommonFilterService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.CommonFilterService,Kingdee.BOS.App.Core");
				// ILogService resolves to a class named Log in its own Kingdee.BOS.App.LogService
				// assembly; the implementation's name does not follow the contract's name.
				ServiceFactory._mapServer.Add(typeof(ILogService).AssemblyQualifiedName, "Kingdee.BOS.App.LogService.Log,Kingdee.BOS.App.LogService");
				ServiceFactory._mapServer.Add(typeof(IOrganizationService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.OrganizationService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IAutoAllocLogService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BaseService.AutoAllocLogService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IDBService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.DBService,Kingdee.BOS.App.Core");
				// This Add receives the Type object itself instead of its AssemblyQualifiedName
				// string, so it goes to the container's Type-taking overload. Entries written the
				// same way are IFlexService here, the block from IUserWeiXinService to
				// IKDWeiboMenuService, and the four PlatformDetection contracts together with
				// IGroupService further down.
				ServiceFactory._mapServer.Add(typeof(IFlexService), "Kingdee.BOS.App.Core.FlexService,Kingdee.BOS.App.Core");
				// IPermissionService and IPermissionInnerService name the same implementation
				// class, NewPermissionService. The IPermissionVersionCacheService entry right
				// after them names a different class, PermissionService, in the same namespace.
				ServiceFactory._mapServer.Add(typeof(IPermissionService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.Permission.NewPermissionService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(IPermissionInnerService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.Permission.NewPermissionService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(IPermissionVersionCacheService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.Permission.PermissionService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(ISystemParameterService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.SystemParameterService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IUserParameterService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.UserParameterService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ICustomLayoutService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.CustomLayoutService,Kingdee.BOS.App.Core");
				// Contracts from sub-namespaces such as Kingdee.BOS.Contracts.DataTemplate are
				// written fully qualified only for the compiler; the stored key is still the
				// type's assembly-qualified name, so how the namespace is spelled here has no
				// effect on lookup.
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.DataTemplate.IBillDataTemplateService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.DataTemplate.BillDataTemplateService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ITrackService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.TrackService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IConvertService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.ConvertService,Kingdee.BOS.App.Core");
				// The implementation name must carry the full namespace path, here including the
				// BusinessFlow segment, as well as the assembly name after the comma; giving only
				// the class name would not identify the type.
				ServiceFactory._mapServer.Add(typeof(IBusinessFlowService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BusinessFlow.BusinessFlowMetadataService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IBusinessFlowDataService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BusinessFlow.BusinessFlowDataService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IBusinessFlowTrackerService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BusinessFlow.BusinessFlowTrackerService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IPasswordPolicyService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PasswordPolicyService,Kingdee.BOS.App.Core");
				// IDataCenterService has two getters below, one taking a Context and one taking a
				// server URL; both ask the container for this same key.
				ServiceFactory._mapServer.Add(typeof(IDataCenterService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.K3DataCenterService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(IDCNewService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.DCNewService,Kingdee.BOS.App.Security");
				// IPackageService resolves to DeployerService in its own Kingdee.BOS.DeployService
				// assembly. Its getter is named GetDeployerService, after the implementation
				// rather than after the contract.
				ServiceFactory._mapServer.Add(typeof(IPackageService).AssemblyQualifiedName, "Kingdee.BOS.DeployService.DeployerService,Kingdee.BOS.DeployService");
				ServiceFactory._mapServer.Add(typeof(INetworkCtrlService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.NetworkCtrl.NetworkCtrlService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IQueryService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Query.QueryService,Kingdee.BOS.App.Core");
				// IScheduleBusinessService resolves to a class named ScheduleService inside a
				// namespace of the same name; the contract and class names differ.
				ServiceFactory._mapServer.Add(typeof(IScheduleBusinessService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.ScheduleService.ScheduleService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ICustPortalService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.CustPortalService,Kingdee.BOS.App.Core");
				// IIntegrationService is served from a separate Kingdee.BOS.App.IntegrationService
				// assembly rather than from Kingdee.BOS.App.Core.
				ServiceFactory._mapServer.Add(typeof(IIntegrationService).AssemblyQualifiedName, "Kingdee.BOS.App.IntegrationService.IntegrationService,Kingdee.BOS.App.IntegrationService");
				// The operation contracts from here through ICancelAssignService all map into
				// Kingdee.BOS.App.Core. The ones without a dedicated getter below, namely
				// IAbortProcInstService, IAbortWithUnAuditProcInstService and
				// ICancelAssignService, are reached through the public GetService<T>(Context).
				ServiceFactory._mapServer.Add(typeof(IOperationService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.OperationService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IViewService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.ViewService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ISaveService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.SaveService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IDraftService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.DraftService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ISubmitService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.SubmitService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IDeleteService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.DeleteService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ISetStatusService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.SetStatusService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IDoNothingService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.DoNothingService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IAllocateService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.AllocateService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ITrackService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.TrackService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IAuditService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.AuditService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IAbortProcInstService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.AbortProcInstService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IAbortWithUnAuditProcInstService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.AbortWithUnAuditProcInstService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ICancelAssignService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.CancelAssignService,Kingdee.BOS.App.Core");
				// IMLMultiLangToolService and IMultiLangToolService are separate contracts whose
				// implementations share the class name MultiLangToolService but live in different
				// assemblies, Kingdee.BOS.MLLang.App.Core and Kingdee.BOS.Lang.App.Core. Each
				// contract has its own getter below.
				ServiceFactory._mapServer.Add(typeof(IMLMultiLangToolService).AssemblyQualifiedName, "Kingdee.BOS.MLLang.App.Core.MultiLangToolService,Kingdee.BOS.MLLang.App.Core");
				ServiceFactory._mapServer.Add(typeof(IMultiLangToolService).AssemblyQualifiedName, "Kingdee.BOS.Lang.App.Core.MultiLangToolService,Kingdee.BOS.Lang.App.Core");
				ServiceFactory._mapServer.Add(typeof(ILangSysManagerService).AssemblyQualifiedName, "Kingdee.BOS.Lang.App.Core.LangSysManagerService,Kingdee.BOS.Lang.App.Core");
				ServiceFactory._mapServer.Add(typeof(ISysReportService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.SysReportService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ISQLReportService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.SQLReportService,Kingdee.BOS.App.Core");
				// Both report contracts come from Kingdee.BOS.Contracts.Report. Only
				// IDevReportService has a dedicated getter; IDevReportRuntimeService is reached
				// through GetService<T>(Context).
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Report.IDevReportService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Report.DevReportService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Report.IDevReportRuntimeService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Report.DevReportRuntimeService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ILightAnalysisService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.LightAnalysisService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IIntelligenceDataService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.IntelligenceDataService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IVisualIdentityService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.VisualIdentityService,Kingdee.BOS.App.Core");
				// The GARTEDOR entries map into two assemblies, Kingdee.BOS.App.GARTEDORService
				// and Kingdee.BOS.App.GARTEDORCaculateService. Most of these contracts have
				// getters below that wrap the resolved instance with
				// ServiceFactoryAopExtension.AOP, so the object handed out is not necessarily the
				// class named here.
				ServiceFactory._mapServer.Add(typeof(ISoldeRelInfoService).AssemblyQualifiedName, "Kingdee.BOS.App.GARTEDORService.SoldeRelInfoService,Kingdee.BOS.App.GARTEDORService");
				ServiceFactory._mapServer.Add(typeof(ISoldeRelUpdateService).AssemblyQualifiedName, "Kingdee.BOS.App.GARTEDORService.SoldeRelUpdateService,Kingdee.BOS.App.GARTEDORService");
				ServiceFactory._mapServer.Add(typeof(IKDSFunctionInfoService).AssemblyQualifiedName, "Kingdee.BOS.App.GARTEDORService.GARTEDORFunctionInfoService,Kingdee.BOS.App.GARTEDORService");
				ServiceFactory._mapServer.Add(typeof(IKDSAutoCreateReportService).AssemblyQualifiedName, "Kingdee.BOS.App.GARTEDORService.GARTEDORAutoCreateReportService,Kingdee.BOS.App.GARTEDORService");
				// The two calculation contracts resolve into the separate GARTEDORCaculateService
				// assembly, while the other GARTEDOR contracts resolve into GARTEDORService.
				ServiceFactory._mapServer.Add(typeof(IKDSFunctionCalculateService).AssemblyQualifiedName, "Kingdee.BOS.App.GARTEDORCaculateService.GARTEDORFunctionCalculateService,Kingdee.BOS.App.GARTEDORCaculateService");
				ServiceFactory._mapServer.Add(typeof(IKDSCaculateService).AssemblyQualifiedName, "Kingdee.BOS.App.GARTEDORCaculateService.GARTEDORCaculateService,Kingdee.BOS.App.GARTEDORCaculateService");
				ServiceFactory._mapServer.Add(typeof(IKDSCommonService).AssemblyQualifiedName, "Kingdee.BOS.App.GARTEDORService.GARTEDORCommonService,Kingdee.BOS.App.GARTEDORService");
				ServiceFactory._mapServer.Add(typeof(IKDSKPICalculateService).AssemblyQualifiedName, "Kingdee.BOS.App.GARTEDORService.KDSKPICalculateService,Kingdee.BOS.App.GARTEDORService");
				ServiceFactory._mapServer.Add(typeof(IKDSAmbService).AssemblyQualifiedName, "Kingdee.BOS.App.GARTEDORService.AmbService,Kingdee.BOS.App.GARTEDORService");
				ServiceFactory._mapServer.Add(typeof(IRptExportService).AssemblyQualifiedName, "Kingdee.BOS.App.GARTEDORService.RptExportService,Kingdee.BOS.App.GARTEDORService");
				// ISoldeRelAPIService is the one contract in the GARTEDOR group whose getter
				// returns the container's instance directly, without the AOP step.
				ServiceFactory._mapServer.Add(typeof(ISoldeRelAPIService).AssemblyQualifiedName, "Kingdee.BOS.App.GARTEDORService.SoldeRelAPIService,Kingdee.BOS.App.GARTEDORService");
				ServiceFactory._mapServer.Add(typeof(IKDSBatchReportRecalService).AssemblyQualifiedName, "Kingdee.BOS.App.GARTEDORService.GARTEDORBatchReportRecalService,Kingdee.BOS.App.GARTEDORService");
				// These two entries and the IReserveServiceInBusinessFlow entry further down name
				// implementations in assemblies outside the Kingdee.BOS namespace; registration
				// and lookup treat them the same as the rest.
				ServiceFactory._mapServer.Add(typeof(IBillOcrService).AssemblyQualifiedName, "IxbeNo.FIN.App.BillOcrService.BillOcrService,IxbeNo.FIN.App.BillOcrService");
				ServiceFactory._mapServer.Add(typeof(IOcrToBillService).AssemblyQualifiedName, "IxbeNo.FIN.App.BillOcrService.OcrToBillService,IxbeNo.FIN.App.BillOcrService");
				ServiceFactory._mapServer.Add(typeof(IPathService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PathService.PathService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.StateTracker.IStateTrackerApplyService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.StateTracker.StateTrackerApplyService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IUserOftenFuncService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.UserOftenFuncService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MainConsole.IUserOftenFuncGroupService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.MainConsole.UserOftenFuncGroupService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IImprotantNoticeService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.ImprotantNoticeService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IInOutDataService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.InputOutput.InputOutputLib,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.InitImplementation.IInitDataService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.InitImplementation.InitDataService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IFunctionService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.FunctionService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ITemporaryTableService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.TemporaryTableService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IReserveServiceInBusinessFlow).AssemblyQualifiedName, "IxbeNo.MFG.PLN.App.Core.ReserveLinkService,IxbeNo.MFG.PLN.App.Core");
				// The IComputeService contract lives in Kingdee.BOS.Computing rather than in
				// Kingdee.BOS.Contracts, and IBackAppService maps to a class named
				// BackAppServiceProxy; both implementations are in the
				// Kingdee.BOS.Computing.Services assembly.
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Computing.IComputeService).AssemblyQualifiedName, "Kingdee.BOS.Computing.Services.ComputeService,Kingdee.BOS.Computing.Services");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Computing.IBackAppService).AssemblyQualifiedName, "Kingdee.BOS.Computing.Services.BackAppServiceProxy,Kingdee.BOS.Computing.Services");
				ServiceFactory._mapServer.Add(typeof(IAssistantDataService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.AssistantDataService,Kingdee.BOS.App.Core");
				// IWeiboService is served from the GARTEDORService assembly but has no getter of
				// its own, so it is reached only through GetService<T>(Context).
				ServiceFactory._mapServer.Add(typeof(IWeiboService).AssemblyQualifiedName, "Kingdee.BOS.App.GARTEDORService.WeiboService,Kingdee.BOS.App.GARTEDORService");
				ServiceFactory._mapServer.Add(typeof(IBackDataService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BackData.BackDataService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IBaseDataService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BaseDataService,Kingdee.BOS.App.Core");
				// This implementation string has a space after the comma, as do a few entries
				// further down. The "Type, Assembly" form with a space is the usual shape of an
				// assembly-qualified type name in .NET.
				ServiceFactory._mapServer.Add(typeof(IDataCenterService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.K3DataCenterService, Kingdee.BOS.App.Security");
				// ICloudAnalyseDataService resolves to a class named CloudAnalyseData in the
				// LogService assembly, the same assembly as the Log class registered for
				// ILogService.
				ServiceFactory._mapServer.Add(typeof(ICloudAnalyseDataService).AssemblyQualifiedName, "Kingdee.BOS.App.LogService.CloudAnalyseData,Kingdee.BOS.App.LogService");
				ServiceFactory._mapServer.Add(typeof(ISMSService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.SMSService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IThirdMsgService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BaseService.ThirdMsgService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ISendMailService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.SendMailService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IWarnService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.WarnService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Warn.IWarnObjectService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Warn.WarnObject.WarnObjectService,Kingdee.BOS.App.Core");
				// The Workflow contracts map into the Kingdee.BOS.Workflow.App.Core assembly.
				// IMapStatusMqService resolves to a class named BOSWorkflowService, whose name
				// does not follow the contract's.
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Workflow.IUserRepository).AssemblyQualifiedName, "Kingdee.BOS.Workflow.App.Core.Repositories.UserRepository,Kingdee.BOS.Workflow.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Workflow.IWarnVeriableService).AssemblyQualifiedName, "Kingdee.BOS.Workflow.App.Core.Warn.WarnVeriableService,Kingdee.BOS.Workflow.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Workflow.IMapStatusMqService).AssemblyQualifiedName, "Kingdee.BOS.Workflow.App.Core.BOSWorkflowService,Kingdee.BOS.Workflow.App.Core");
				// IDynamiceServiceModelManager resolves to DynamicServiceManager, and its getter
				// below is named GetDynamicServiceManager; the contract's spelling appears only in
				// the key.
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.DynamicService.IDynamiceServiceModelManager).AssemblyQualifiedName, "Kingdee.BOS.App.Core.DynamiceService.DynamicServiceManager,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IBusinessChartService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BusinessChartService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IDomainIndustryDateService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BASData.DomainIndustryDate,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IMainConsoleServer).AssemblyQualifiedName, "Kingdee.BOS.App.Core.MainConsole.MainConsoleServer,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IDynamicPasswordCardService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.DynamicPasswordCardService,Kingdee.BOS.App.Core");
				// IAuthService resolves into the Authentication namespace of the Security
				// assembly, the same namespace as the ILicenseService implementation registered
				// further down.
				ServiceFactory._mapServer.Add(typeof(IAuthService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.Authentication.AuthService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(IUserXunTongService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.UserXunTongService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Messages.IXunTongService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Messages.XunTongService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Messages.IThirdPlatformMsgService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Messages.ThirdPlatformMsgService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Messages.IThirdPlatformMsgResendService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Messages.ThirdPlatformMsgResendService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Language.ILangTextTranslateService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Language.LangTextTranslateService,Kingdee.BOS.App.Core");
				// IPaaSScheduleService shares the ScheduleService namespace with
				// IScheduleBusinessService's implementation, one level deeper in a PaaS
				// sub-namespace.
				ServiceFactory._mapServer.Add(typeof(IPaaSScheduleService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.ScheduleService.PaaS.PaaSScheduleService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IPublicAccountService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.PublicAccountService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IPrintService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Printing.PrintService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IBackgroundPrintTaskService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Printing.BackgroundPrintTaskService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Globalization.Tax.ITaxService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Globalization.Tax.TaxService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IUserService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BaseService.UserService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IOnLineViewService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.OnLineViewService,Kingdee.BOS.App.Core");
				// From here through IKDWeiboMenuService every Add passes the contract Type itself
				// rather than its assembly-qualified name string. Their getters, such as
				// GetUserWeiXinService and GetCRGaldeRo, still look up by AssemblyQualifiedName.
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.WeiXin.IUserWeiXinService), "Kingdee.BOS.App.Core.WeiXin.UserWeiXinService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IFloadUnitConvertService), "Kingdee.BOS.App.Core.FloadUnitConvert.FloadUnitConvertService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IAcronygaldeRo), "Kingdee.BOS.App.Core.Acronym.AcronygaldeRo,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.LaiJie100.ILianJie100Service), "Kingdee.BOS.App.Core.LianJie100.LianJie100Service,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Messages.IQYWeiXinService), "Kingdee.BOS.App.Core.Messages.QYWeiXinService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Messages.IWx3rdService), "Kingdee.BOS.App.Core.Messages.Wx3rdService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ICRGaldeRo), "Kingdee.BOS.App.Core.CRGaldeRo,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.KDWeibo.IKDWeiboMenuService), "Kingdee.BOS.App.Core.KDWeibo.KDWeiboMenuService,Kingdee.BOS.App.Core");
				// The deployment-metadata contract maps into Kingdee.BOS.App.Core, while
				// IClearAndInitData, the next entry, is served from a plug-in assembly,
				// Kingdee.BOS.App.ClearAndInitDataPlugIn.
				ServiceFactory._mapServer.Add(typeof(IDeployMetaService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Deploy.DeployMetaService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IClearAndInitData).AssemblyQualifiedName, "Kingdee.BOS.App.ClearAndInitDataPlugIn.ClearAndInitDataService,Kingdee.BOS.App.ClearAndInitDataPlugIn");
				ServiceFactory._mapServer.Add(typeof(IDisassemblyService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.DisassemblyService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IMergeService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.MergeService,Kingdee.BOS.App.Core");
				// IDeployService maps into Kingdee.BOS.App.EnvironmentService. The same assembly
				// also serves IDBServerService and IDBEnviormentDetectService further down, both
				// of which have URL-based getters.
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Deploy.IDeployService).AssemblyQualifiedName, "Kingdee.BOS.App.EnvironmentService.DeployService,Kingdee.BOS.App.EnvironmentService");
				// The health-center and cloud-service contracts map into
				// Kingdee.BOS.App.CloudHealthService, spread over several namespaces in that
				// assembly (Service, CloudService, CloudShieldADV, ClearService, MonthReport and
				// MC.Service).
				ServiceFactory._mapServer.Add(typeof(IHealthCenterService).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.Service.HealthCenterService,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(IHCMonitorWarnMessageService).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.Service.HCMonitorWarnMessageService,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.CloudService.ICloudServiceService).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.CloudService.CloudServiceService,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.CloudService.ICloudServiceSubscribeService).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.CloudService.CloudServiceSubscribeService,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.CloudService.ICloudServiceNoticeMessageService).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.CloudService.CloudServiceNoticeMessageService,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(IAlleTraDataExtendService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.AlleTraDataExtendService,Kingdee.BOS.App.Security");
				// The VelvaLia contracts map into the VelvaLia namespace of Kingdee.BOS.App.Core,
				// while several of the contracts themselves live in
				// Kingdee.BOS.Contracts.VelvaliaAccess. The namespace spelling of a contract and
				// that of its implementation are independent of each other.
				ServiceFactory._mapServer.Add(typeof(IVelvaLiaService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.VelvaLia.VelvaLiaService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IVelvaLiaAccessService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.VelvaLia.VelvaLiaAccessService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ILightAppService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.LightAppService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.VelvaliaAccess.IQRCodeService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.VelvaLia.QRCodeService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.VelvaliaAccess.ISupplierInfoService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.VelvaLia.SupplierInfoService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.VelvaliaAccess.IIMSdkInfoService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.VelvaLia.IMSdkInfoService,Kingdee.BOS.App.Core");
				// IYZJUnifiedProcessService maps to a class with a different name,
				// QUAVOVANUnifiedProcessService; its getter is GetIYZJUnifiedProcessService.
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.VelvaliaAccess.IYZJUnifiedProcessService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.VelvaLia.QUAVOVANUnifiedProcessService,Kingdee.BOS.App.Core");
				// The FileServer contracts resolve into their own Kingdee.BOS.FileServer.App.Core
				// assembly rather than into Kingdee.BOS.App.Core.
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.FileServer.IFileServerService).AssemblyQualifiedName, "Kingdee.BOS.FileServer.App.Core.FileServerService,Kingdee.BOS.FileServer.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.FileServer.IPreviewFileConvertService).AssemblyQualifiedName, "Kingdee.BOS.FileServer.App.Core.PreviewFileConvertService,Kingdee.BOS.FileServer.App.Core");
				ServiceFactory._mapServer.Add(typeof(IPostPermissionService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.Permission.PostPermissionService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.CloudPlat.ICloudPlatServcie).AssemblyQualifiedName, " Kingdee.BOS.App.Core.CloudPlat.CloudPlatService,Kingdee.BOS.App.Core");
				// IDeptService resolves to DepartmentService, and its getter below is named
				// GetDepartmentService after the implementation.
				ServiceFactory._mapServer.Add(typeof(IDeptService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.DepartmentService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IStaffPostAboutService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.StaffPostAboutService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IOperatorService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.OperatorService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IProductVersionService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.ProductVersion.ProductVersionService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Messages.IMQMessageService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Messages.MQMessageService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IKingdeeCloudService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.KingdeeCloudService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IScheduleMsgService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.ScheduleService.ScheduleMsgService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IRobotService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.RobotService,Kingdee.BOS.App.Core");
				// The two K3BD implementation strings here also carry a space after the comma; the
				// other two K3BD entries do not.
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.K3BD.IBigDataCollectService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.K3BD.BigDataCollectService, Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.K3BD.IWorkReportService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.K3BD.WorkReportService, Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.K3BD.IAdvertisementService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.K3BD.AdvertisementService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.K3BD.IUserBehaviorService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.K3BD.UserBehaviorService,Kingdee.BOS.App.Core");
				// IInformationService is served from its own Kingdee.BOS.App.InformationCenter
				// assembly, and IOSLogService on the next entry is served from
				// Kingdee.BOS.App.OSS.
				ServiceFactory._mapServer.Add(typeof(IInformationService).AssemblyQualifiedName, "Kingdee.BOS.App.InformationCenter.InformationService, Kingdee.BOS.App.InformationCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.OSS.IOSLogService).AssemblyQualifiedName, "Kingdee.BOS.App.OSS.OSLogService,Kingdee.BOS.App.OSS");
				// The LightApp warning contracts all resolve into the Warn.LightApp namespace of
				// Kingdee.BOS.App.Core.
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Warn.IWarnLightAppService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Warn.LightApp.WarnLightAppService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Warn.IWarnAppSettingService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Warn.LightApp.WarnAppSettingService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Warn.IWarnAppSettingDetialService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Warn.LightApp.WarnAppSettingDetialService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Warn.IWarnAppSettingFieldService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Warn.LightApp.WarnAppSettingFieldService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Warn.IWarnAppSetDetialStyleService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Warn.LightApp.WarnAppSetDetialStyleService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Warn.IEMailMsgProcessService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Warn.EMailMsgProcessService,Kingdee.BOS.App.Core");
				// Most ManagementCenter contracts resolve into the Security assembly, while
				// IDBServerService resolves into Kingdee.BOS.App.EnvironmentService. The ones with
				// dedicated getters below take a server URL instead of a Context.
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.ManagementCenter.IMCSysParameterService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.ManagementCenter.MCSysParameterService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.ManagementCenter.IDBServerService).AssemblyQualifiedName, "Kingdee.BOS.App.EnvironmentService.DBServerService,Kingdee.BOS.App.EnvironmentService");
				ServiceFactory._mapServer.Add(typeof(IITManagerService).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.Service.ITManagerService,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.HealthCenter.ICloudShieldADVService).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.CloudShieldADV.CloudShieldADVService,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.HealthCenter.ICloudClearService).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.Service.CloudClearService,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.HealthCenter.ICleanupService).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.Service.CleanupService,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.HealthCenter.ICleaningServiceItemServer).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.ClearService.CleaningServiceItemServer,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.ManagementCenter.IUserMangerService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.ManagementCenter.UserMangerService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.HealthCenter.ICloudSubscribeService).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.Service.CloudSubscribeService,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.ManagementCenter.IDataCenterRegistService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.ManagementCenter.DataCenterRegistService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.ManagementCenter.ILogDataCenterService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.ManagementCenter.LogDataCenterService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.ManagementCenter.IDataCenterBuildService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.ManagementCenter.DataCenterBuildService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.ManagementCenter.IDataCenterManagerService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.ManagementCenter.DataCenterManagerService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.ManagementCenter.IDataCenterBackupService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.ManagementCenter.DataCenterBackupService,Kingdee.BOS.App.Security");
				// The OAuth2, initialization-guide and application-initialization contracts
				// resolve into separate namespaces of Kingdee.BOS.App.Core;
				// IApplicationInitializationService's getter needs no Context at all.
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.OAuth2.IOAuth2VerificationService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.OAuth2.OAuth2VerificationService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.InitImplementation.IInitGuideService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.InitImplementation.InitGuideService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.ApplicationInitialization.IApplicationInitializationService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.ApplicationInitialization.ApplicationInitializationService,Kingdee.BOS.App.Core");
				// Both ThirdPartySystem entries resolve into the same namespace;
				// ISimplePassportService's getter, like the application-initialization one, looks
				// up with an empty URL and no Context.
				ServiceFactory._mapServer.Add(typeof(IThirdPartySystegaldeRo).AssemblyQualifiedName, "Kingdee.BOS.App.Core.ThirdPartySystem.ThirdPartySystegaldeRo,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ISimplePassportService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.ThirdPartySystem.SimplePassportService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.HealthCenter.IDBEnviormentDetectService).AssemblyQualifiedName, "Kingdee.BOS.App.EnvironmentService.DBEnviormentDetectService,Kingdee.BOS.App.EnvironmentService");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.HealthCenter.ISysMonthReportService).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.MonthReport.SysMonthReportService,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(IBizTipsInfosService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BizTipsInfosService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ITaxSyncService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.TaxManagement.TaxSyncService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IForgetPwdService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BaseService.ForgetPwdService,Kingdee.BOS.App.Core");
				// ISHRMessageService resolves to CYLALIOMessageService in the CYLALIOManagement
				// namespace; the contract and class names differ.
				ServiceFactory._mapServer.Add(typeof(ISHRMessageService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.CYLALIOManagement.CYLALIOMessageService,Kingdee.BOS.App.Core");
				// The permission contracts from here on map into the Permission namespace of
				// Kingdee.BOS.App.Security, like the IPermissionService entries near the top of
				// the table.
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Permission.IGroupDataRuleService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.Permission.GroupDataRuleService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(IKDConfigurationService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.KDConfigurationService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ILogClearService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.LogClearService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IMetadataCheckService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BosCheck.MetadataCheckService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.BaseData.IBatchEditService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BaseData.BatchEditService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IPermissionDataService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.Permission.PermissionDataService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(IEncyptionKeyService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.EncryptionKeyService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Permission.IPermissionParameteService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.Permission.PermissionParameteService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Permission.ISystemAdminPermissionService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.Permission.SystemAdminPermissionService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Permission.IPermissionDataRuleService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.Permission.PermissionDataRuleService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Permission.IPermissionBaseDataApplyService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.Permission.PermissionBaseDataApplyService,Kingdee.BOS.App.Security");
				// These four PlatformDetection entries and IGroupService pass the contract Type
				// rather than its name string. The four PlatformDetection implementations come
				// from Kingdee.BOS.PlatformDetection.Service, one of them from its Repositories
				// sub-namespace.
				ServiceFactory._mapServer.Add(typeof(IDectionItegaldeRo), "Kingdee.BOS.PlatformDetection.Service.DectionItegaldeRo,Kingdee.BOS.PlatformDetection.Service");
				ServiceFactory._mapServer.Add(typeof(IDectionProjectService), "Kingdee.BOS.PlatformDetection.Service.DectionProjectService,Kingdee.BOS.PlatformDetection.Service");
				ServiceFactory._mapServer.Add(typeof(IDectionTaskService), "Kingdee.BOS.PlatformDetection.Service.DectionTaskService,Kingdee.BOS.PlatformDetection.Service");
				ServiceFactory._mapServer.Add(typeof(IDectionTaskRepository), "Kingdee.BOS.PlatformDetection.Service.Repositories.DectionTaskRepository,Kingdee.BOS.PlatformDetection.Service");
				ServiceFactory._mapServer.Add(typeof(IGroupService), "Kingdee.BOS.App.Core.GroupService,Kingdee.BOS.App.Core");
				// The IT-management assessment and collection contracts resolve into the
				// MC.Service namespace of Kingdee.BOS.App.CloudHealthService.
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.HealthCenter.IITManagementAssessmentService).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.MC.Service.ITManagementAssessmentService,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.HealthCenter.IITAssessmentItemResultServie).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.MC.Service.ITAssessmentItemResultServie,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.HealthCenter.IITAssessmentItemServie).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.MC.Service.ITAssessmentItemServie,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.HealthCenter.ICollectResourceResultService).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.MC.Service.CollectResourceResultService,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.HealthCenter.ICollectDCWorkerService).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.MC.Service.CollectDCWorkerService,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.HealthCenter.ICollectDataCenterInfoService).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.MC.Service.CollectDataCenterInfoService,Kingdee.BOS.App.CloudHealthService");
				// IGetSecDevAnalyzeService resolves to SecDevAnalyzeServicePlugin in the
				// Kingdee.BOS.CDP.ServicePlugIn assembly.
				ServiceFactory._mapServer.Add(typeof(IGetSecDevAnalyzeService).AssemblyQualifiedName, "Kingdee.BOS.CDP.ServicePlugIn.SecDevAnalyzeServicePlugin,Kingdee.BOS.CDP.ServicePlugIn");
				ServiceFactory._mapServer.Add(typeof(IDBEncryptService).AssemblyQualifiedName, " Kingdee.BOS.App.Core.DataBase.DBEncryptService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.ExcelPrint.IExcelPrintService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.ExcelPrint.ExcelPrintService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Regular.IRegularService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Regular.RegularService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.RealTimeWarn.IRealTimeWarnService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.RealTimeWarn.RealTimeWarnService,Kingdee.BOS.App.Core");
				// ILicenseService resolves into the Security assembly's Authentication namespace,
				// and its getter below takes a URL rather than a Context.
				ServiceFactory._mapServer.Add(typeof(ILicenseService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.Authentication.LicenseService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(IBaseDataControlPolicyService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BaseDataControlPolicyService,Kingdee.BOS.App.Core");
				// The message-center block maps into Kingdee.BOS.App.MessageCenter. Its contracts
				// come from three namespaces: Kingdee.BOS.Contracts.MessageCenter,
				// Kingdee.BOS.Contracts.MessageSet and Kingdee.BOS.MessageCenter.Contracts.
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MessageCenter.IMessageNotifyService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.MessageNotifyService,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MessageCenter.IMessageRuleServcie).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.MessageRuleServcie,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MessageSet.IMessageSetService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.MessageSet.MessageSetService,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MessageCenter.IMessageService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.MessageService,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MessageCenter.IMessageCenterService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.MessageCenterService,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MessageCenter.IMessageParameterService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.MessageParameterService,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MessageCenter.IMessageTemplateService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.MessageTemplate.MessageTemplateService,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MessageCenter.IBusNoticeMessageTemplateService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.MessageTemplate.BusNoticeMessageTemplateService,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MessageCenter.IWarnMessageTemplateService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.MessageTemplate.WarnMessageTemplateService,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MessageCenter.IOperateMessageTemplateService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.MessageTemplate.OperateMessageTemplateService,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MessageCenter.IPublicMessageTemplateService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.MessageTemplate.PublicMessageTemplateService,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MessageCenter.IMsgTemplateOperateKDParseService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.MessageTemplate.MsgTemplateOperateKDParseService,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MessageCenter.INoticeMessageService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.NoticeMessage.NoticeMessageService,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MessageCenter.IMessageSettingService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.MessageSettingService,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MessageCenter.IMessageQueryService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.MessageQueryService,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MessageCenter.IOpsMessageService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.OpsMessageService,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.MessageCenter.Contracts.IMessageCenterSettingService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.Setting.MessageCenterSettingService,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.MessageCenter.Contracts.IMessageSourceService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.Setting.MessageSourceService,Kingdee.BOS.App.MessageCenter");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.MessageCenter.Contracts.IMessageViewSetService).AssemblyQualifiedName, "Kingdee.BOS.App.MessageCenter.MessageViewSetService,Kingdee.BOS.App.MessageCenter");
				// ICachedDistributedMessageService has a URL-based getter below, as do the two
				// IPSecurity contracts registered a few entries further down.
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.DistributedMessage.ICachedDistributedMessageService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.DistributedMessage.CachedDistributedMessageService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Trial.ITrialInfoService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Trial.TrialInfoService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(ITrackAllFlowService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.TrackAllFlow.TrackAllFlowService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Trial.ICloudTrialInfoService).AssemblyQualifiedName, "Kingdee.BOS.App.CloudHealthService.CloudService.Trial.CloudTrialInfoService,Kingdee.BOS.App.CloudHealthService");
				ServiceFactory._mapServer.Add(typeof(IBasePlatService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BaseService.BasePlatService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.IPSecurity.IIPSecurityService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.IPSecurity.IPSecurityService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(ISafeDoService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.DataBase.SafeDoService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.MainConsole.IUserSystemMenuSettingService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.MainConsole.UserSystemMenuSettingService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.IPSecurity.IClientIPSecurityService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.IPSecurity.ClientIPSecurityService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Cvp.ICvpMkService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.CvpManage.CvpMkService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Cvp.ICvpService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.CvpManage.CvpService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Export.IExportService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Export.ExportService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Permission.IPermissionItegaldeRo).AssemblyQualifiedName, "Kingdee.BOS.App.Security.Permission.ItegaldeRo.PermissionItegaldeRo,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.CloudPlat.IHelpAssistantService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.CloudPlat.HelpAssistantService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(IGuardService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.Guard.GuardService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(ISafeService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.SafeService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.CollaborativeCloud.ICollaborativeCloudService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.CollaborativeCloud.CollaborativeCloudService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.ThirdPartySystem.IThirdSysClearService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.ThirdPartySystem.ThirdSysClearService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Configuration.IDbConfigurationService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.Configuration.DbConfigurationService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.CloudPlat.IOnLineTipsService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.CloudPlat.OnLineTipsService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Permission.IFieldPermissionService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.Permission.FieldPermissionService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.Permission.IPermissionMenuService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.Permission.PermissionMenuService,Kingdee.BOS.App.Security");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.BillCodeRule.IBillNoRuleService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.BillCodeRule.BillNoRuleService,Kingdee.BOS.App.Core");
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.ManagementCenter.IDataCenterBuildTaskService).AssemblyQualifiedName, "Kingdee.BOS.App.Security.ManagementCenter.DataCenterBuildTaskService,Kingdee.BOS.App.Security");
				// Last entry of the table; new contracts are added above the statement that clears
				// the flag, so that they count as part of one registration run.
				ServiceFactory._mapServer.Add(typeof(Kingdee.BOS.Contracts.TaskWorker.IAsyncTaskWorkerService).AssemblyQualifiedName, "Kingdee.BOS.App.Core.TaskWorker.Async.AsyncTaskWorkerService,Kingdee.BOS.App.Core");
				// Cleared only after every Add above has returned. A run that throws partway
				// leaves the flag set, and the next lookup through GetService<T>(string) starts
				// the table again from the top.
				ServiceFactory.notRegistered = false;
			}
		}

		/// <summary>
		/// Typed shortcut for GetService&lt;ITrackAllFlowService&gt;(ctx), which resolves to
		/// TrackAllFlowService. A null ctx throws System.Exception, and a null result from the
		/// container throws KDException.
		/// </summary>
		public static ITrackAllFlowService GetTrackAllFlowService(Context ctx)
		{
			return ServiceFactory.GetService<ITrackAllFlowService>(ctx);
		}

		/// <summary>
		/// Same Context path as the other typed getters; IRobotService resolves to RobotService in
		/// Kingdee.BOS.App.Core.
		/// </summary>
		public static IRobotService GetRobotService(Context ctx)
		{
			return ServiceFactory.GetService<IRobotService>(ctx);
		}

		/// <summary>
		/// The container key is the contract IDynamiceServiceModelManager, spelled as declared,
		/// even though this getter and the implementation use the name DynamicServiceManager.
		/// </summary>
		public static Kingdee.BOS.Contracts.DynamicService.IDynamiceServiceModelManager GetDynamicServiceManager(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.DynamicService.IDynamiceServiceModelManager>(ctx);
		}

		/// <summary>
		/// Resolves the development-report contract from Kingdee.BOS.Contracts.Report with the
		/// Context's ServerUrl.
		/// </summary>
		public static Kingdee.BOS.Contracts.Report.IDevReportService GetDevReportService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.Report.IDevReportService>(ctx);
		}

		/// <summary>
		/// Returns the IScheduleBusinessService entry, whose implementation is the class named
		/// ScheduleService.
		/// </summary>
		public static IScheduleBusinessService GetScheduleBusinessService(Context ctx)
		{
			return ServiceFactory.GetService<IScheduleBusinessService>(ctx);
		}

		public static IUserOftenFuncService GetUserOftenFuncService(Context ctx)
		{
			return ServiceFactory.GetService<IUserOftenFuncService>(ctx);
		}

		public static ISysReportService GetSysReportService(Context ctx)
		{
			return ServiceFactory.GetService<ISysReportService>(ctx);
		}

		public static ISQLReportService GetSQLReportService(Context ctx)
		{
			return ServiceFactory.GetService<ISQLReportService>(ctx);
		}

		/// <summary>
		/// The operation getters from here through GetTrackService follow the same path: they pass
		/// the Context, the lookup uses its ServerUrl, and the container's instance is returned as
		/// is.
		/// </summary>
		public static IOperationService GetOperationService(Context ctx)
		{
			return ServiceFactory.GetService<IOperationService>(ctx);
		}

		public static IDoNothingService GetDoNothingService(Context ctx)
		{
			return ServiceFactory.GetService<IDoNothingService>(ctx);
		}

		public static IViewService GetViewService(Context ctx)
		{
			return ServiceFactory.GetService<IViewService>(ctx);
		}

		public static IDeleteService GetDeleteService(Context ctx)
		{
			return ServiceFactory.GetService<IDeleteService>(ctx);
		}

		public static ISaveService GetSaveService(Context ctx)
		{
			return ServiceFactory.GetService<ISaveService>(ctx);
		}

		public static IDraftService GetDraftService(Context ctx)
		{
			return ServiceFactory.GetService<IDraftService>(ctx);
		}

		public static ISubmitService GetSubmitService(Context ctx)
		{
			return ServiceFactory.GetService<ISubmitService>(ctx);
		}

		public static IAllocateService GetAllocateService(Context ctx)
		{
			return ServiceFactory.GetService<IAllocateService>(ctx);
		}

		/// <summary>
		/// Same Context path; the contract asked for is IModifiedService.
		/// </summary>
		public static IModifiedService GetModifiedService(Context ctx)
		{
			return ServiceFactory.GetService<IModifiedService>(ctx);
		}

		public static ISetStatusService GetSetStatusService(Context ctx)
		{
			return ServiceFactory.GetService<ISetStatusService>(ctx);
		}

		public static IAuditService GetAuditService(Context ctx)
		{
			return ServiceFactory.GetService<IAuditService>(ctx);
		}

		public static ITrackService GetTrackService(Context ctx)
		{
			return ServiceFactory.GetService<ITrackService>(ctx);
		}

		/// <summary>
		/// The getter's name differs from the contract it returns: it resolves
		/// ICommonFilterService, whose implementation is CommonFilterService.
		/// </summary>
		public static ICommonFilterService GetSchemeDataService(Context ctx)
		{
			return ServiceFactory.GetService<ICommonFilterService>(ctx);
		}

		public static ITimeService GetTimeService(Context ctx)
		{
			return ServiceFactory.GetService<ITimeService>(ctx);
		}

		/// <summary>
		/// IPermissionVersionCacheService resolves to the PermissionService class, not to
		/// NewPermissionService used for IPermissionService.
		/// </summary>
		public static IPermissionVersionCacheService GetPermissionVersionCacheService(Context ctx)
		{
			return ServiceFactory.GetService<IPermissionVersionCacheService>(ctx);
		}

		/// <summary>
		/// Context overload; the URL comes from ctx.ServerUrl. The string overload below lets a
		/// caller with no Context supply the URL directly.
		/// </summary>
		public static IMetaDataService GetMetaDataService(Context ctx)
		{
			return ServiceFactory.GetService<IMetaDataService>(ctx);
		}

		/// <summary>
		/// For callers without a Context. There is no Context null check on this path, so
		/// serverUrl, including null or empty, is handed to the container unchanged.
		/// </summary>
		public static IMetaDataService GetMetaDataService(string serverUrl)
		{
			IMetaDataService service = ServiceFactory.GetService<IMetaDataService>(serverUrl);
			if (service == null)
			{
				throw new KDException("???", "MetaDataService instance is null.");
			}
			return service;
		}

		public static IBusinessDataService GetBusinessDataService(Context ctx)
		{
			return ServiceFactory.GetService<IBusinessDataService>(ctx);
		}

		public static ISQLScriptService GetSQLScriptService(Context ctx)
		{
			return ServiceFactory.GetService<ISQLScriptService>(ctx);
		}

		/// <summary>
		/// IPermissionService and the inner-permission contract in the next getter are registered
		/// with the same implementation class, NewPermissionService, but each getter asks the
		/// container for its own contract key.
		/// </summary>
		public static IPermissionService GetPermissionService(Context ctx)
		{
			return ServiceFactory.GetService<IPermissionService>(ctx);
		}

		public static IPermissionInnerService GetPermissionInnerService(Context ctx)
		{
			return ServiceFactory.GetService<IPermissionInnerService>(ctx);
		}

		public static INetworkCtrlService GetNetworkCtrlService(Context ctx)
		{
			return ServiceFactory.GetService<INetworkCtrlService>(ctx);
		}

		/// <summary>
		/// URL-based getter with no Context: ServerUrl is passed straight to the container lookup,
		/// and KDException is thrown if nothing is resolved.
		/// </summary>
		public static IAcctService GetAcctServices(string ServerUrl)
		{
			return ServiceFactory.GetService<IAcctService>(ServerUrl);
		}

		/// <summary>
		/// Takes a URL parameter like GetAcctServices, but the lookup does not use the value passed
		/// in.
		/// </summary>
		public static ILoginService GetLoginService(string ServerUrl)
		{
			// The argument is overwritten, so every caller's lookup is made with string.Empty
			// regardless of the URL it supplied.
			ServerUrl = string.Empty;
			return ServiceFactory.GetService<ILoginService>(ServerUrl);
		}

		public static IListDataServices GetListDataService(Context ctx)
		{
			return ServiceFactory.GetService<IListDataServices>(ctx);
		}

		public static IDBService GetDBService(Context ctx)
		{
			return ServiceFactory.GetService<IDBService>(ctx);
		}

		/// <summary>
		/// IFlexService is one of the contracts added to the container with a Type argument rather
		/// than a name string; the lookup here still uses its assembly-qualified name.
		/// </summary>
		public static IFlexService GetFlexService(Context ctx)
		{
			return ServiceFactory.GetService<IFlexService>(ctx);
		}

		/// <summary>
		/// Releases a service obtained from the getters when it implements IDisposable. Any other
		/// object is ignored, and so is null, because the "as" cast yields null and the branch is
		/// skipped, so callers can pass any service here without checking its type first.
		/// </summary>
		public static void CloseService(object service)
		{
			IDisposable disposable = service as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		public static IUserParameterService GetUserParameterService(Context ctx)
		{
			return ServiceFactory.GetService<IUserParameterService>(ctx);
		}

		public static ISystemParameterService GetSystemParameterService(Context ctx)
		{
			return ServiceFactory.GetService<ISystemParameterService>(ctx);
		}

		public static ICustomLayoutService GetCustomLayoutService(Context ctx)
		{
			return ServiceFactory.GetService<ICustomLayoutService>(ctx);
		}

		/// <summary>
		/// The contract comes from Kingdee.BOS.Contracts.DataTemplate and resolves to
		/// BillDataTemplateService in the matching DataTemplate namespace of the Core assembly.
		/// </summary>
		public static Kingdee.BOS.Contracts.DataTemplate.IBillDataTemplateService GetBillDataTemplateService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.DataTemplate.IBillDataTemplateService>(ctx);
		}

		public static IConvertService GetConvertService(Context ctx)
		{
			return ServiceFactory.GetService<IConvertService>(ctx);
		}

		/// <summary>
		/// The three BusinessFlow getters each ask for a separate contract; their implementations
		/// share the BusinessFlow namespace of Kingdee.BOS.App.Core.
		/// </summary>
		public static IBusinessFlowService GetBusinessFlowService(Context ctx)
		{
			return ServiceFactory.GetService<IBusinessFlowService>(ctx);
		}

		public static IBusinessFlowDataService GetBusinessFlowDataService(Context ctx)
		{
			return ServiceFactory.GetService<IBusinessFlowDataService>(ctx);
		}

		public static IBusinessFlowTrackerService GetBusinessFlowTrackerService(Context ctx)
		{
			return ServiceFactory.GetService<IBusinessFlowTrackerService>(ctx);
		}

		public static IPasswordPolicyService GetPasswordPolicyService(Context ctx)
		{
			return ServiceFactory.GetService<IPasswordPolicyService>(ctx);
		}

		/// <summary>
		/// Context overload; the URL comes from ctx.ServerUrl. The string overload further down
		/// takes the URL directly and skips the Context check.
		/// </summary>
		public static IDataCenterService GetDataCenterService(Context ctx)
		{
			return ServiceFactory.GetService<IDataCenterService>(ctx);
		}

		/// <summary>
		/// Named after the implementation, DeployerService, but resolves the IPackageService
		/// contract.
		/// </summary>
		public static IPackageService GetDeployerService(Context ctx)
		{
			return ServiceFactory.GetService<IPackageService>(ctx);
		}

		/// <summary>
		/// URL overload of the data-center getter; serverUrl goes to the container as given, with
		/// no Context involved.
		/// </summary>
		public static IDataCenterService GetDataCenterService(string ServerUrl)
		{
			IDataCenterService service = ServiceFactory.GetService<IDataCenterService>(ServerUrl);
			if (service == null)
			{
				throw new KDException("???", "instance==null");
			}
			return service;
		}

		/// <summary>
		/// Returns the ILogService entry, whose implementation is the class named Log in the
		/// Kingdee.BOS.App.LogService assembly.
		/// </summary>
		public static ILogService GetLogService(Context ctx)
		{
			return ServiceFactory.GetService<ILogService>(ctx);
		}

		/// <summary>
		/// The GARTEDOR reporting getters first resolve the instance, then pass it through
		/// ServiceFactoryAopExtension.AOP with the contract type. The object returned to the caller
		/// is what AOP returns, which can be a wrapper rather than the registered class itself.
		/// </summary>
		public static ISoldeRelInfoService GetSoldeRelInfoService(Context ctx)
		{
			ISoldeRelInfoService service = ServiceFactory.GetService<ISoldeRelInfoService>(ctx);
			// The instance passed to AOP has already passed the null check in
			// GetService<T>(string), so AOP always receives a non-null service together with the
			// contract type.
			return Kingdee.BOS.AOP.ServiceFactoryAopExtension.AOP<ISoldeRelInfoService>(service, typeof(ISoldeRelInfoService));
		}

		public static ISoldeRelUpdateService GetSoldeRelUpdateService(Context ctx)
		{
			ISoldeRelUpdateService service = ServiceFactory.GetService<ISoldeRelUpdateService>(ctx);
			// Same two-step pattern: resolve through the Context path, then return whatever AOP
			// produces for ISoldeRelUpdateService.
			return Kingdee.BOS.AOP.ServiceFactoryAopExtension.AOP<ISoldeRelUpdateService>(service, typeof(ISoldeRelUpdateService));
		}

		public static IKDSFunctionInfoService GetGARTEDORFunctionInfoService(Context ctx)
		{
			IKDSFunctionInfoService service = ServiceFactory.GetService<IKDSFunctionInfoService>(ctx);
			// The getter's name uses GARTEDOR while the contract is IKDSFunctionInfoService; the
			// container key is the contract's name.
			return Kingdee.BOS.AOP.ServiceFactoryAopExtension.AOP<IKDSFunctionInfoService>(service, typeof(IKDSFunctionInfoService));
		}

		public static IKDSAutoCreateReportService GetGARTEDORAutoCreateReportService(Context ctx)
		{
			IKDSAutoCreateReportService service = ServiceFactory.GetService<IKDSAutoCreateReportService>(ctx);
			return Kingdee.BOS.AOP.ServiceFactoryAopExtension.AOP<IKDSAutoCreateReportService>(service, typeof(IKDSAutoCreateReportService));
		}

		public static IKDSFunctionCalculateService GetGARTEDORFunctionCalculateService(Context ctx)
		{
			IKDSFunctionCalculateService service = ServiceFactory.GetService<IKDSFunctionCalculateService>(ctx);
			// IKDSFunctionCalculateService is one of the two contracts served from the
			// GARTEDORCaculateService assembly; the AOP step is the same as for the others.
			return Kingdee.BOS.AOP.ServiceFactoryAopExtension.AOP<IKDSFunctionCalculateService>(service, typeof(IKDSFunctionCalculateService));
		}

		public static IKDSCaculateService GetGARTEDORCaculateService(Context ctx)
		{
			IKDSCaculateService service = ServiceFactory.GetService<IKDSCaculateService>(ctx);
			return Kingdee.BOS.AOP.ServiceFactoryAopExtension.AOP<IKDSCaculateService>(service, typeof(IKDSCaculateService));
		}

		public static IKDSCommonService GetGARTEDORCommonService(Context ctx)
		{
			IKDSCommonService service = ServiceFactory.GetService<IKDSCommonService>(ctx);
			return Kingdee.BOS.AOP.ServiceFactoryAopExtension.AOP<IKDSCommonService>(service, typeof(IKDSCommonService));
		}

		public static IKDSKPICalculateService GetKDSKPICalculateService(Context ctx)
		{
			IKDSKPICalculateService service = ServiceFactory.GetService<IKDSKPICalculateService>(ctx);
			// Wrapped with AOP like the other KDS contracts; the resolved class is
			// KDSKPICalculateService in the GARTEDORService assembly.
			return Kingdee.BOS.AOP.ServiceFactoryAopExtension.AOP<IKDSKPICalculateService>(service, typeof(IKDSKPICalculateService));
		}

		public static IKDSAmbService GetGARTEDORAmbService(Context ctx)
		{
			IKDSAmbService service = ServiceFactory.GetService<IKDSAmbService>(ctx);
			return Kingdee.BOS.AOP.ServiceFactoryAopExtension.AOP<IKDSAmbService>(service, typeof(IKDSAmbService));
		}

		/// <summary>
		/// IRptExportService is wrapped in the same way as the GARTEDOR contracts, even though its name
		/// has no GARTEDOR prefix.
		/// </summary>
		public static IRptExportService GetRptExportService(Context ctx)
		{
			IRptExportService service = ServiceFactory.GetService<IRptExportService>(ctx);
			return Kingdee.BOS.AOP.ServiceFactoryAopExtension.AOP<IRptExportService>(service, typeof(IRptExportService));
		}

		/// <summary>
		/// Unlike its neighbours, this getter returns the container's instance directly, with no
		/// AOP step.
		/// </summary>
		public static ISoldeRelAPIService GetSoldeRelAPIService(Context ctx)
		{
			return ServiceFactory.GetService<ISoldeRelAPIService>(ctx);
		}

		/// <summary>
		/// The batch recalculation service is wrapped with AOP in the same way as the other GARTEDOR
		/// services.
		/// </summary>
		public static IKDSBatchReportRecalService GetGARTEDORBatchReportRecalService(Context ctx)
		{
			IKDSBatchReportRecalService service = ServiceFactory.GetService<IKDSBatchReportRecalService>(ctx);
			return Kingdee.BOS.AOP.ServiceFactoryAopExtension.AOP<IKDSBatchReportRecalService>(service, typeof(IKDSBatchReportRecalService));
		}

		/// <summary>
		/// Resolves the Lang assembly's MultiLangToolService; the next getter resolves the
		/// same-named class from the MLLang assembly through a different contract.
		/// </summary>
		public static IMultiLangToolService GetMultiLangToolService(Context ctx)
		{
			return ServiceFactory.GetService<IMultiLangToolService>(ctx);
		}

		public static IMLMultiLangToolService GetMLMultiLangToolService(Context ctx)
		{
			return ServiceFactory.GetService<IMLMultiLangToolService>(ctx);
		}

		public static ITemporaryTableService GetTemporaryTableService(Context ctx)
		{
			return ServiceFactory.GetService<ITemporaryTableService>(ctx);
		}

		public static IAssistantDataService GetAssistantDataService(Context ctx)
		{
			return ServiceFactory.GetService<IAssistantDataService>(ctx);
		}

		/// <summary>
		/// Two XunTong contracts exist: this one from Kingdee.BOS.Contracts.Messages, and
		/// IUserXunTongService in the next getter; each resolves to its own class.
		/// </summary>
		public static Kingdee.BOS.Contracts.Messages.IXunTongService GetXunTongService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.Messages.IXunTongService>(ctx);
		}

		public static IUserXunTongService GetUserXunTongService(Context ctx)
		{
			return ServiceFactory.GetService<IUserXunTongService>(ctx);
		}

		public static IPublicAccountService GetPublicAccountService(Context ctx)
		{
			return ServiceFactory.GetService<IPublicAccountService>(ctx);
		}

		/// <summary>
		/// The two printing getters resolve classes from the Printing namespace of the Core
		/// assembly, one for direct printing and one for background print tasks.
		/// </summary>
		public static IPrintService GetPrintService(Context ctx)
		{
			return ServiceFactory.GetService<IPrintService>(ctx);
		}

		public static IBackgroundPrintTaskService GetBackgroundPrintTaskService(Context ctx)
		{
			return ServiceFactory.GetService<IBackgroundPrintTaskService>(ctx);
		}

		public static IOnLineViewService GetOnLineViewService(Context ctx)
		{
			return ServiceFactory.GetService<IOnLineViewService>(ctx);
		}

		/// <summary>
		/// IUserWeiXinService is registered with a Type argument; this getter looks it up by
		/// assembly-qualified name like every other getter.
		/// </summary>
		public static Kingdee.BOS.Contracts.WeiXin.IUserWeiXinService GetUserWeiXinService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.WeiXin.IUserWeiXinService>(ctx);
		}

		/// <summary>
		/// ICRGaldeRo is also registered with a Type argument and resolves to CRGaldeRo in the Core
		/// assembly.
		/// </summary>
		public static ICRGaldeRo GetCRGaldeRo(Context ctx)
		{
			return ServiceFactory.GetService<ICRGaldeRo>(ctx);
		}

		public static IUserService GetUserService(Context ctx)
		{
			return ServiceFactory.GetService<IUserService>(ctx);
		}

		public static IVelvaLiaService GetVelvaLiaService(Context ctx)
		{
			return ServiceFactory.GetService<IVelvaLiaService>(ctx);
		}

		public static IVelvaLiaAccessService GetVelvaLiaAccessService(Context ctx)
		{
			return ServiceFactory.GetService<IVelvaLiaAccessService>(ctx);
		}

		/// <summary>
		/// Context overload; the string overload below lets a caller pick the URL and skips the
		/// Context null check.
		/// </summary>
		public static ILightAppService GetLightAppService(Context ctx)
		{
			return ServiceFactory.GetService<ILightAppService>(ctx);
		}

		/// <summary>
		/// URL overload: the url is passed unchanged, including null or empty, to the container
		/// lookup.
		/// </summary>
		public static ILightAppService GetLightAppService(string url)
		{
			return ServiceFactory.GetService<ILightAppService>(url);
		}

		public static Kingdee.BOS.Contracts.VelvaliaAccess.ISupplierInfoService GetSupplierInfoService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.VelvaliaAccess.ISupplierInfoService>(ctx);
		}

		public static Kingdee.BOS.Contracts.VelvaliaAccess.IIMSdkInfoService GetIMSdkInfoService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.VelvaliaAccess.IIMSdkInfoService>(ctx);
		}

		/// <summary>
		/// The getter's name keeps the contract's "I" prefix; the resolved class is
		/// QUAVOVANUnifiedProcessService.
		/// </summary>
		public static Kingdee.BOS.Contracts.VelvaliaAccess.IYZJUnifiedProcessService GetIYZJUnifiedProcessService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.VelvaliaAccess.IYZJUnifiedProcessService>(ctx);
		}

		/// <summary>
		/// The two FileServer getters resolve classes from the separate
		/// Kingdee.BOS.FileServer.App.Core assembly.
		/// </summary>
		public static Kingdee.BOS.Contracts.FileServer.IFileServerService GetFileServerService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.FileServer.IFileServerService>(ctx);
		}

		public static Kingdee.BOS.Contracts.FileServer.IPreviewFileConvertService GetPreviewFileConvertService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.FileServer.IPreviewFileConvertService>(ctx);
		}

		public static IPostPermissionService GetPostPermissionService(Context ctx)
		{
			return ServiceFactory.GetService<IPostPermissionService>(ctx);
		}

		/// <summary>
		/// Named after the implementation, DepartmentService, but resolves the IDeptService
		/// contract.
		/// </summary>
		public static IDeptService GetDepartmentService(Context ctx)
		{
			return ServiceFactory.GetService<IDeptService>(ctx);
		}

		public static IOperatorService GetOperatorService(Context ctx)
		{
			return ServiceFactory.GetService<IOperatorService>(ctx);
		}

		/// <summary>
		/// Context overload; a URL overload of the same name further down also exists for callers
		/// with no Context.
		/// </summary>
		public static IDCNewService GetDCNewService(Context ctx)
		{
			return ServiceFactory.GetService<IDCNewService>(ctx);
		}

		/// <summary>
		/// Takes no Context and no URL: the lookup is made with string.Empty, so this contract can
		/// be requested without a Context.
		/// </summary>
		public static Kingdee.BOS.Contracts.ApplicationInitialization.IApplicationInitializationService GetApplicationInitializationService()
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.ApplicationInitialization.IApplicationInitializationService>(string.Empty);
		}

		/// <summary>
		/// Same no-Context form as the application-initialization getter: the lookup is made with
		/// string.Empty.
		/// </summary>
		public static ISimplePassportService GetSimplePassportService()
		{
			return ServiceFactory.GetService<ISimplePassportService>(string.Empty);
		}

		/// <summary>
		/// URL-based getter for the environment-detection contract served from
		/// Kingdee.BOS.App.EnvironmentService.
		/// </summary>
		public static Kingdee.BOS.Contracts.HealthCenter.IDBEnviormentDetectService GetDBEnviormentDetectService(string url)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.IDBEnviormentDetectService>(url);
		}

		/// <summary>
		/// The ManagementCenter getters from here through GetDBServerService take a server URL
		/// instead of a Context and pass it straight to the container.
		/// </summary>
		public static Kingdee.BOS.Contracts.ManagementCenter.IDataCenterBuildService GetDataCenterBuildService(string ServerUrl)
		{
			Kingdee.BOS.Contracts.ManagementCenter.IDataCenterBuildService service = ServiceFactory.GetService<Kingdee.BOS.Contracts.ManagementCenter.IDataCenterBuildService>(ServerUrl);
			if (service == null)
			{
				throw new KDException("???", "instance==null");
			}
			return service;
		}

		public static Kingdee.BOS.Contracts.ManagementCenter.IDataCenterBuildTaskService GetDataCenterBuildTaskService(string ServerUrl)
		{
			Kingdee.BOS.Contracts.ManagementCenter.IDataCenterBuildTaskService service = ServiceFactory.GetService<Kingdee.BOS.Contracts.ManagementCenter.IDataCenterBuildTaskService>(ServerUrl);
			if (service == null)
			{
				throw new KDException("???", "instance==null");
			}
			return service;
		}

		public static Kingdee.BOS.Contracts.ManagementCenter.IDataCenterRegistService GetDataCenterRegistService(string ServerUrl)
		{
			Kingdee.BOS.Contracts.ManagementCenter.IDataCenterRegistService service = ServiceFactory.GetService<Kingdee.BOS.Contracts.ManagementCenter.IDataCenterRegistService>(ServerUrl);
			if (service == null)
			{
				throw new KDException("???", "instance==null");
			}
			return service;
		}

		public static Kingdee.BOS.Contracts.ManagementCenter.IDataCenterManagerService GetDataCenterManagerService(string ServerUrl)
		{
			Kingdee.BOS.Contracts.ManagementCenter.IDataCenterManagerService service = ServiceFactory.GetService<Kingdee.BOS.Contracts.ManagementCenter.IDataCenterManagerService>(ServerUrl);
			if (service == null)
			{
				throw new KDException("???", "instance==null");
			}
			return service;
		}

		/// <summary>
		/// IDBServerService is the ManagementCenter contract served from
		/// Kingdee.BOS.App.EnvironmentService rather than from Security.
		/// </summary>
		public static Kingdee.BOS.Contracts.ManagementCenter.IDBServerService GetDBServerService(string serverUrl)
		{
			Kingdee.BOS.Contracts.ManagementCenter.IDBServerService service = ServiceFactory.GetService<Kingdee.BOS.Contracts.ManagementCenter.IDBServerService>(serverUrl);
			if (service == null)
			{
				throw new KDException("???", "instance==null");
			}
			return service;
		}

		/// <summary>
		/// URL overload of GetDCNewService; serverUrl reaches the container as given.
		/// </summary>
		public static IDCNewService GetDCNewService(string serverUrl)
		{
			IDCNewService service = ServiceFactory.GetService<IDCNewService>(serverUrl);
			if (service == null)
			{
				throw new KDException("???", "instance==null");
			}
			return service;
		}

		public static IKDConfigurationService GetKDConfigurationService(Context ctx)
		{
			return ServiceFactory.GetService<IKDConfigurationService>(ctx);
		}

		public static ILogClearService GetLogClearService(Context ctx)
		{
			return ServiceFactory.GetService<ILogClearService>(ctx);
		}

		/// <summary>
		/// The four PlatformDetection getters each resolve one of the contracts registered with a
		/// Type argument, looking them up by assembly-qualified name.
		/// </summary>
		public static IDectionItegaldeRo GetDectionItegaldeRo(Context ctx)
		{
			return ServiceFactory.GetService<IDectionItegaldeRo>(ctx);
		}

		public static IDectionProjectService GetDectionProjectService(Context ctx)
		{
			return ServiceFactory.GetService<IDectionProjectService>(ctx);
		}

		public static IDectionTaskService GetDectionTaskService(Context ctx)
		{
			return ServiceFactory.GetService<IDectionTaskService>(ctx);
		}

		public static IDectionTaskRepository GetDectionTaskRepository(Context ctx)
		{
			return ServiceFactory.GetService<IDectionTaskRepository>(ctx);
		}

		/// <summary>
		/// Returns the IGetSecDevAnalyzeService entry, whose implementation is
		/// SecDevAnalyzeServicePlugin from the CDP plug-in assembly.
		/// </summary>
		public static IGetSecDevAnalyzeService GetSecDevAnalyzeService(Context ctx)
		{
			return ServiceFactory.GetService<IGetSecDevAnalyzeService>(ctx);
		}

		public static IDBEncryptService GetDBEncryptService(Context ctx)
		{
			return ServiceFactory.GetService<IDBEncryptService>(ctx);
		}

		public static Kingdee.BOS.Contracts.ExcelPrint.IExcelPrintService GetExcelPrintService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.ExcelPrint.IExcelPrintService>(ctx);
		}

		/// <summary>
		/// URL-based getter; the license service is resolved from the Security assembly's
		/// Authentication namespace.
		/// </summary>
		public static ILicenseService GetLicenseService(string servelUrl)
		{
			ILicenseService service = ServiceFactory.GetService<ILicenseService>(servelUrl);
			if (service == null)
			{
				throw new KDException("???", "licenseService == null");
			}
			return service;
		}

		public static IBaseDataControlPolicyService GetBaseDataControlPolicyService(Context ctx)
		{
			return ServiceFactory.GetService<IBaseDataControlPolicyService>(ctx);
		}

		public static IBasePlatService GetBasePlatService(Context ctx)
		{
			return ServiceFactory.GetService<IBasePlatService>(ctx);
		}

		/// <summary>
		/// URL-based getter with no Context check; a null or empty URL is handed to the container
		/// unchanged.
		/// </summary>
		public static Kingdee.BOS.Contracts.DistributedMessage.ICachedDistributedMessageService GetCachedDistributedMessageService(string servelUrl)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.DistributedMessage.ICachedDistributedMessageService>(servelUrl);
		}

		/// <summary>
		/// The two IPSecurity getters both take a URL; this one resolves IPSecurityService and
		/// GetClientIPSecurityService resolves ClientIPSecurityService.
		/// </summary>
		public static Kingdee.BOS.Contracts.IPSecurity.IIPSecurityService GetIPSecurityService(string servelUrl)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.IPSecurity.IIPSecurityService>(servelUrl);
		}

		public static ISafeDoService GetSafeDoService(Context ctx)
		{
			return ServiceFactory.GetService<ISafeDoService>(ctx);
		}

		public static Kingdee.BOS.Contracts.IPSecurity.IClientIPSecurityService GetClientIPSecurityService(string servelUrl)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.IPSecurity.IClientIPSecurityService>(servelUrl);
		}

		public static Kingdee.BOS.Contracts.Export.IExportService GetExportService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.Export.IExportService>(ctx);
		}

		public static Kingdee.BOS.Contracts.CloudPlat.IHelpAssistantService GetHelpAssistantService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.CloudPlat.IHelpAssistantService>(ctx);
		}

		/// <summary>
		/// Resolves GuardService from the Guard namespace of Kingdee.BOS.App.Security.
		/// </summary>
		public static IGuardService GetGuardService(Context ctx)
		{
			return ServiceFactory.GetService<IGuardService>(ctx);
		}

		public static ISafeService GetSafeService(Context ctx)
		{
			return ServiceFactory.GetService<ISafeService>(ctx);
		}

		public static Kingdee.BOS.Contracts.ThirdPartySystem.IThirdSysClearService GetThirdSysClearService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.ThirdPartySystem.IThirdSysClearService>(ctx);
		}

		/// <summary>
		/// Same Context path; the contract asked for is IBillNoRepairService from
		/// Kingdee.BOS.Contracts.BillCodeRule.
		/// </summary>
		public static Kingdee.BOS.Contracts.BillCodeRule.IBillNoRepairService GetBillNoRepairService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.BillCodeRule.IBillNoRepairService>(ctx);
		}

		public static Kingdee.BOS.Contracts.IscHub.IIscHubService GetIscHubService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.IscHub.IIscHubService>(ctx);
		}

		public static Kingdee.BOS.Contracts.Configuration.IWebAPIConfigurationService GetAWebAPIConfigurationService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.Configuration.IWebAPIConfigurationService>(ctx);
		}

		/// <summary>
		/// Resolves DbConfigurationService from the Configuration namespace of the Core assembly.
		/// </summary>
		public static Kingdee.BOS.Contracts.Configuration.IDbConfigurationService GetDbConfigurationService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.Configuration.IDbConfigurationService>(ctx);
		}

		public static Kingdee.BOS.Contracts.CloudPlat.IOnLineTipsService GetOnLineTipsService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.CloudPlat.IOnLineTipsService>(ctx);
		}

		/// <summary>
		/// Resolves BillNoRuleService from the BillCodeRule namespace of the Core assembly, with
		/// ctx.ServerUrl as the URL.
		/// </summary>
		public static Kingdee.BOS.Contracts.BillCodeRule.IBillNoRuleService GetBillNoRuleService(Context ctx)
		{
			return ServiceFactory.GetService<Kingdee.BOS.Contracts.BillCodeRule.IBillNoRuleService>(ctx);
		}
	}
}
