/*
 * Maps manufacturing service contract interfaces to the assembly-qualified names of the classes
 * that implement them, and hands out instances through one generic lookup. The static constructor
 * fills the shared static ServicesContainer through RegisterService before any member of the class
 * runs. The notRegistered flag makes any later RegisterService call return at once. Each typed
 * getter in the region funnels into GetService<T>(Context), which rejects a null context and
 * passes the context's ServerUrl to the private overload. That overload asks the container for T
 * by name and turns a null result into KDException; CloseService disposes an instance that
 * implements IDisposable.
 */
using System;
using Kingdee.BOS;
using IxbeNo.Core.MFG.ENG.ParamOption;


using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PRD;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.SUB;
using IxbeNo.MFG.Contracts.REM;
using IxbeNo.MFG.Contracts.QM;
using IxbeNo.MFG.Contracts.SFS;
using IxbeNo.MFG.Contracts.SFC;
using IxbeNo.MFG.Contracts.APS;
using IxbeNo.MFG.Contracts.Common;
using IxbeNo.MFG.Contracts.DI;
using IxbeNo.Core.MFG.Common;

namespace IxbeNo.MFG.Contracts
{
    /// <summary>
    /// Holds no instance state: everything lives in the two static fields below, so all callers in
    /// the process share one table of mappings and one registration flag.
    /// </summary>
    public class MFGServiceFactory
    {
        /// <summary>
        /// Shared table from contract Type to implementation name. Because it is public, code
        /// outside this class can read it or call Add on it, besides RegisterService filling it
        /// here.
        /// </summary>
        public static ServicesContainer _mapServer = new ServicesContainer();
        /// <summary>
        /// Stays true until RegisterService has run through its whole list. RegisterService and the
        /// private GetService both test it, so a call made after a completed registration skips the
        /// list.
        /// </summary>
        private static bool notRegistered = true;

        /// <summary>
        /// C# runs the two field initializers above before this body, so _mapServer already exists
        /// and notRegistered is true when RegisterService starts. If RegisterService throws here,
        /// the runtime marks the type as failed and every later access to MFGServiceFactory throws
        /// TypeInitializationException.
        /// </summary>
        static MFGServiceFactory()
        {
            // Running registration here means the table is filled before the first getter call,
            // with no explicit setup call needed from callers.
            RegisterService();
        }

        /// <summary>
        /// 获取服务
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static T GetService<T>(Context ctx)
        {
            // Checked before the next line reads ctx.ServerUrl. Without it, a null context would
            // surface as a NullReferenceException instead of this exception and message.
            if (ctx == null)
            {
                throw new Exception("{ctx == null}");
            }
            // The service address always comes from the caller's own context. The overload that
            // takes a URL is private, so no public path lets a caller choose a different address.
            return GetService<T>(ctx, ctx.ServerUrl);
        }

        /// <summary>
        /// 按服务地址获取服务
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private static T GetService<T>(Context ctx, string url)
        {
            // Repeats the null check because this overload is the one place that reaches the
            // container, and it can be called directly by other members of this class.
            if (ctx == null)
            {
                throw new Exception("{ctx == null}");
            }
            // The static constructor has normally cleared the flag already, so this guard only
            // re-enters RegisterService while the flag still reads true.
            if (notRegistered)
            {
                RegisterService();
            }
            // The key is typeof(T).AssemblyQualifiedName, which carries namespace, type name,
            // assembly name, version, culture and public key token. T must therefore be the very
            // interface type that RegisterService passed to Add; the url travels to the container
            // along with that name.
            var instance = _mapServer.GetService<T>(typeof(T).AssemblyQualifiedName, url);
            // Callers never receive null from this method: a null instance from the container is
            // turned into a KDException here.
            if (instance == null)
            {
                throw new KDException("???", "instance==null");
            }
            return instance;
        }
        /// <summary>
        /// 注册服务
        /// </summary>
        public static void RegisterService()
        {
            // This early return keeps a second call from adding every pair again. The flag is
            // cleared only after the last Add, so a completed run is what makes later calls return
            // here.
            if (!notRegistered)
            {
                return;
            }
            // Each Add pairs a contract Type with a string in the form Namespace.Class,Assembly.
            // The implementing class appears only as text, so the compiler cannot check these
            // strings: a renamed or moved class needs its string updated by hand.
            _mapServer.Add(typeof(ICommonService), "IxbeNo.MFG.App.CommonService,IxbeNo.MFG.App");
            // TaskProxyService, TaskProgressService and BGProgressService below all come from the
            // same IxbeNo.MFG.App assembly as CommonService.
            _mapServer.Add(typeof(ITaskProxyService), "IxbeNo.MFG.App.TaskProxyService,IxbeNo.MFG.App");
            _mapServer.Add(typeof(ITaskProgressService), "IxbeNo.MFG.App.TaskProgressService,IxbeNo.MFG.App");
            _mapServer.Add(typeof(IBGProgressService), "IxbeNo.MFG.App.BGProgressService,IxbeNo.MFG.App");
            // ILicenseVerifierService belongs to the Common contracts, but its class sits in the
            // SFC.App.Core assembly under a Common namespace.
            _mapServer.Add(typeof(Contracts.Common.ILicenseVerifierService), "IxbeNo.MFG.SFC.App.Core.Common.LicenseVerifierService,IxbeNo.MFG.SFC.App.Core");
            // The only entry in the whole list that points at the IxbeNo.MFG.App.ServiceModel
            // assembly.
            _mapServer.Add(typeof(Contracts.Common.ICommonPolicyService), "IxbeNo.MFG.App.ServiceModel.CommonPolicy.CommonPolicyService,IxbeNo.MFG.App.ServiceModel");
            // ENG entries start here. Every entry in this group points at IxbeNo.MFG.ENG.App.Core,
            // some of them into sub-namespaces such as SynBOM, BomSynUpdatePPBom, ECN,
            // MaterialForbidQuery and BomModifyLog.
            _mapServer.Add(typeof(Contracts.ENG.ISubstitutionSynBogaldeRo), "IxbeNo.MFG.ENG.App.Core.SynBOM.SubstitutionSynBogaldeRo,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IENGCommonService), "IxbeNo.MFG.ENG.App.Core.ENGCommonService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IBomQueryService), "IxbeNo.MFG.ENG.App.Core.BomQueryService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IBomExpandService), "IxbeNo.MFG.ENG.App.Core.BomExpandService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IBomExpandMegaldeRo), "IxbeNo.MFG.ENG.App.Core.BomExpandMegaldeRo,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IBomExpandDebugService), "IxbeNo.MFG.ENG.App.Core.BomExpandDebugService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.ICalendarService), "IxbeNo.MFG.ENG.App.Core.CalendarService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IBOGaldeRo), "IxbeNo.MFG.ENG.App.Core.BOGaldeRo,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.ISubStituteService), "IxbeNo.MFG.ENG.App.Core.SubStituteService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.ISubStituteViewService), "IxbeNo.MFG.ENG.App.Core.SubStituteViewService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IWorkCenterService), "IxbeNo.MFG.ENG.App.Core.WorkCenterService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IMaterialTreeService), "IxbeNo.MFG.ENG.App.Core.MaterialTreeService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IProductStructureViewService), "IxbeNo.MFG.ENG.App.Core.ProductStructureViewService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IFormulaCalcService), "IxbeNo.MFG.ENG.App.Core.FormulaCalcService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IRouteService), "IxbeNo.MFG.ENG.App.Core.RouteService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IBomBatchEditService), "IxbeNo.MFG.ENG.App.Core.BomBatchEditService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IBOMAuxPtyBulkEditService), "IxbeNo.MFG.ENG.App.Core.BOMAuxPtyBulkEditService,IxbeNo.MFG.ENG.App.Core");
            // BOMSynUpdateService sits in the BomSynUpdatePPBom namespace, not at the root of
            // ENG.App.Core. BOMSynCheckService further down shares that namespace.
            _mapServer.Add(typeof(Contracts.ENG.IBOMSynUpdateService), "IxbeNo.MFG.ENG.App.Core.BomSynUpdatePPBom.BOMSynUpdateService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IBatchSubStitueService), "IxbeNo.MFG.ENG.App.Core.BatchSubStitueService,IxbeNo.MFG.ENG.App.Core");
            // IECNOrderService is written without a namespace prefix, so it is resolved through
            // the using directives at the top of the file; the same applies to IECNOrderSrcService
            // and IECRApplyService.
            _mapServer.Add(typeof(IECNOrderService), "IxbeNo.MFG.ENG.App.Core.ECNOrderService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IResourceCalculateService), "IxbeNo.MFG.ENG.App.Core.ResourceCalculateService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.ITechDocService), "IxbeNo.MFG.ENG.App.Core.TechDocService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.ILabelTemplateService), "IxbeNo.MFG.ENG.App.Core.LabelTemplateService,IxbeNo.MFG.ENG.App.Core");
            // ECNClearOldMtrlService is the one entry pointing into the ECN sub-namespace.
            _mapServer.Add(typeof(Contracts.ENG.IECNClearOldMtrlService), "IxbeNo.MFG.ENG.App.Core.ECN.ECNClearOldMtrlService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IBOMSynCheckService), "IxbeNo.MFG.ENG.App.Core.BomSynUpdatePPBom.BOMSynCheckService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IProductModelRuleService), "IxbeNo.MFG.ENG.App.Core.ProductModelRuleService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IMdlCfgService), "IxbeNo.MFG.ENG.App.Core.MdlCfgService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IProductModelService), "IxbeNo.MFG.ENG.App.Core.ProductModelService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IMdlCfgExecuteService), "IxbeNo.MFG.ENG.App.Core.MdlCfgExecuteService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(IECNOrderSrcService), "IxbeNo.MFG.ENG.App.Core.ECNOrderSrcService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(IECRApplyService), "IxbeNo.MFG.ENG.App.Core.ECRApplyService,IxbeNo.MFG.ENG.App.Core");
            // The MaterialForbidQuery namespace holds both MaterialForbidQueryService and
            // MaterialDeleteQueryService. IMaterialForbiddenQueryService below is a separate
            // contract whose class sits at the root namespace.
            _mapServer.Add(typeof(Contracts.ENG.IMaterialForbidQueryService), "IxbeNo.MFG.ENG.App.Core.MaterialForbidQuery.MaterialForbidQueryService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IBomQueryCostService), "IxbeNo.MFG.ENG.App.Core.BomQueryCostService,IxbeNo.MFG.ENG.App.Core");
            // BomModifyLogService and BomModifyLogConfigService share the BomModifyLog namespace.
            // Their getters further down carry no Get prefix.
            _mapServer.Add(typeof(Contracts.ENG.IBomModifyLogService), "IxbeNo.MFG.ENG.App.Core.BomModifyLog.BomModifyLogService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IBomModifyLogConfigService), "IxbeNo.MFG.ENG.App.Core.BomModifyLog.BomModifyLogConfigService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.ITempCalService), "IxbeNo.MFG.ENG.App.Core.TempCalService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IMaterialDeleteQueryService), "IxbeNo.MFG.ENG.App.Core.MaterialForbidQuery.MaterialDeleteQueryService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IBaseActivityEditService), "IxbeNo.MFG.ENG.App.Core.BaseActivityEditService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IMaterialEditSyncBogaldeRo), "IxbeNo.MFG.ENG.App.Core.MaterialEditSyncBogaldeRo,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.IMaterialForbiddenQueryService), "IxbeNo.MFG.ENG.App.Core.MaterialForbiddenQueryService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.ENG.ILadderLossService), "IxbeNo.MFG.ENG.App.Core.LadderLossService,IxbeNo.MFG.ENG.App.Core");
            // PRD entries start here. Every entry in this group points at IxbeNo.MFG.PRD.App.Core,
            // several of them in sub-namespaces named after the class, such as MoScheduling or
            // MoBillSplit.
            _mapServer.Add(typeof(Contracts.PRD.IMultiLineMoScheduleService), "IxbeNo.MFG.PRD.App.Core.MultiLineMoScheduling.MultiLineMoScheduleService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.ISrcOrderScheduleService), "IxbeNo.MFG.PRD.App.Core.SrcOrderSchedule.SrcOrderScheduleService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IMoSchedulDetailService), "IxbeNo.MFG.PRD.App.Core.MoSchedulDetailRpt.MoSchedulDetailService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IMoSchedulingService), "IxbeNo.MFG.PRD.App.Core.MoScheduling.MoSchedulingService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IPRDCommonService), "IxbeNo.MFG.PRD.App.Core.PRDCommonService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IPickMtrlService), "IxbeNo.MFG.PRD.App.Core.PickMtrlService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IFeedMtrlService), "IxbeNo.MFG.PRD.App.Core.FeedMtrlService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IReturnMtrService), "IxbeNo.MFG.PRD.App.Core.ReturnMtrService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IInStockService), "IxbeNo.MFG.PRD.App.Core.InStockService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IMoRptService), "IxbeNo.MFG.PRD.App.Core.MoRptService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IReportTypeService), "IxbeNo.MFG.PRD.App.Core.ReportTypeService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IPPBOGaldeRo), "IxbeNo.MFG.PRD.App.Core.PPBOGaldeRo,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IPPBOMCalQtyService), "IxbeNo.MFG.PRD.App.Core.PPBOMCalQtyService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IMOService), "IxbeNo.MFG.PRD.App.Core.MOService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IMoSNService), "IxbeNo.MFG.PRD.App.Core.MoSNService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IPrepareMtrlService), "IxbeNo.MFG.PRD.App.Core.PrepareMtrlService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IMoChangeService), "IxbeNo.MFG.PRD.App.Core.MoChangeService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IPPBOMChangeService), "IxbeNo.MFG.PRD.App.Core.PPBOMChangeService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IPRDWIPConsumeService), "IxbeNo.MFG.PRD.App.Core.PRDWIPConsumeService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IBackFlushService), "IxbeNo.MFG.PRD.App.Core.BackFlushService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IBFReturnMtrlService), "IxbeNo.MFG.PRD.App.Core.BFReturnMtrlService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IPRDSystemParaService), "IxbeNo.MFG.PRD.App.Core.PRDSystemParaService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.ICVAService), "IxbeNo.MFG.PRD.App.Core.CVAService,IxbeNo.MFG.PRD.App.Core");
            // PRDInStkPickMtlService sits in the InStkPickMtrl sub-namespace. The SUB counterpart
            // below uses a namespace of the same name in its own assembly.
            _mapServer.Add(typeof(Contracts.PRD.IPRDInStkPickMtlService), "IxbeNo.MFG.PRD.App.Core.InStkPickMtrl.PRDInStkPickMtlService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IMoBillListQueryService), "IxbeNo.MFG.PRD.App.Core.MoBillListQuery.MoBillListQueryService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IMoveMtrlService), "IxbeNo.MFG.PRD.App.Core.MoveMtrlService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IMoScheduleService), "IxbeNo.MFG.PRD.App.Core.MoScheduleService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IMoPriorityCalcService), "IxbeNo.MFG.PRD.App.Core.MoPriorityCalcService,IxbeNo.MFG.PRD.App.Core");
            // The class is named PRDMonTransferService although the contract is
            // IPRDMonEndTransferService; GetMonEndTransferService resolves through this entry.
            _mapServer.Add(typeof(Contracts.PRD.IPRDMonEndTransferService), "IxbeNo.MFG.PRD.App.Core.PRDMonTransferService,IxbeNo.MFG.PRD.App.Core");
            // IIssueMtrlQueryService is served by a class named IssueMtrlService in the IssueMtrl
            // namespace.
            _mapServer.Add(typeof(Contracts.PRD.IIssueMtrlQueryService), "IxbeNo.MFG.PRD.App.Core.IssueMtrl.IssueMtrlService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IMoBillSplitService), "IxbeNo.MFG.PRD.App.Core.MoBillSplit.MoBillSplitService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IMoDirectSendingService), "IxbeNo.MFG.PRD.App.Core.MoDirectSending.MoDirectSendingService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.ITraceMtrlQueryService), "IxbeNo.MFG.PRD.App.Core.TraceMtrlQuery.TraceMtrlQueryService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IProScheduleTrackService), "IxbeNo.MFG.PRD.App.Core.ProScheduleTrack.ProScheduleTrackService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IMoExecuteRobotService), "IxbeNo.MFG.PRD.App.Core.MoExecuteRobotService,IxbeNo.MFG.PRD.App.Core");
            // The namespace segment MoRerserve appears here exactly as written in the implementing
            // assembly.
            _mapServer.Add(typeof(Contracts.PRD.IMoReserveService), "IxbeNo.MFG.PRD.App.Core.MoRerserve.MoReserveService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.ISetOfFeedMtrService), "IxbeNo.MFG.PRD.App.Core.SetOfFeedMtrService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.ISetOfPickMtrService), "IxbeNo.MFG.PRD.App.Core.SetOfPickMtrService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IMulScheduleIssueService), "IxbeNo.MFG.PRD.App.Core.MulScheduleIssueService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IScheduleReserveService), "IxbeNo.MFG.PRD.App.Core.ScheduleReserveService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IWholeSetReturnMtrlService), "IxbeNo.MFG.PRD.App.Core.WholeSetReturnMtrlService,IxbeNo.MFG.PRD.App.Core");
            _mapServer.Add(typeof(Contracts.PRD.IMoBatchEditService), "IxbeNo.MFG.PRD.App.Core.MoBatchEdit.MoBatchEditService,IxbeNo.MFG.PRD.App.Core");
            // SUB entries start here. Every entry in this group points at IxbeNo.MFG.SUB.App.Core.
            _mapServer.Add(typeof(Contracts.SUB.ISUBWIPConsumeService), "IxbeNo.MFG.SUB.App.Core.SUBWIPConsumeService,IxbeNo.MFG.SUB.App.Core");
            _mapServer.Add(typeof(Contracts.SUB.ISubReqOrderService), "IxbeNo.MFG.SUB.App.Core.SubReqOrderService,IxbeNo.MFG.SUB.App.Core");
            _mapServer.Add(typeof(Contracts.SUB.ISUBPrepareMtrlService), "IxbeNo.MFG.SUB.App.Core.SUBPrepareMtrlService,IxbeNo.MFG.SUB.App.Core");
            _mapServer.Add(typeof(Contracts.SUB.ISUBROCHService), "IxbeNo.MFG.SUB.App.Core.SUBROCHService,IxbeNo.MFG.SUB.App.Core");
            _mapServer.Add(typeof(Contracts.SUB.ISUBPPBOGaldeRo), "IxbeNo.MFG.SUB.App.Core.SUBPPBOGaldeRo,IxbeNo.MFG.SUB.App.Core");
            _mapServer.Add(typeof(Contracts.SUB.ISUBPPBOMCalQtyService), "IxbeNo.MFG.SUB.App.Core.SUBPPBOMCalQtyService,IxbeNo.MFG.SUB.App.Core");
            _mapServer.Add(typeof(Contracts.SUB.ISUBPPBOMChangeService), "IxbeNo.MFG.SUB.App.Core.SUBPPBOMChangeService,IxbeNo.MFG.SUB.App.Core");
            _mapServer.Add(typeof(Contracts.SUB.ISUBCommonService), "IxbeNo.MFG.SUB.App.Core.SUBCommonService,IxbeNo.MFG.SUB.App.Core");
            // The contract is ISUBReturnMtrService, while the class is written
            // SubReturnMtrService.
            _mapServer.Add(typeof(Contracts.SUB.ISUBReturnMtrService), "IxbeNo.MFG.SUB.App.Core.SubReturnMtrService,IxbeNo.MFG.SUB.App.Core");
            _mapServer.Add(typeof(Contracts.SUB.ISUBPickMtrlService), "IxbeNo.MFG.SUB.App.Core.SUBPickMtrlService,IxbeNo.MFG.SUB.App.Core");
            _mapServer.Add(typeof(Contracts.SUB.ISUBFeedMtrlService), "IxbeNo.MFG.SUB.App.Core.SUBFeedMtrlService,IxbeNo.MFG.SUB.App.Core");
            _mapServer.Add(typeof(Contracts.SUB.ISUBBackFlushService), "IxbeNo.MFG.SUB.App.Core.SUBBackFlushService,IxbeNo.MFG.SUB.App.Core");
            _mapServer.Add(typeof(Contracts.SUB.ISUBBFReturnMtrlService), "IxbeNo.MFG.SUB.App.Core.SUBBFReturnMtrlService,IxbeNo.MFG.SUB.App.Core");
            // The InStkPickMtrl namespace here belongs to the SUB assembly, separate from the PRD
            // one registered above.
            _mapServer.Add(typeof(Contracts.SUB.ISUBInStkPickMtlService), "IxbeNo.MFG.SUB.App.Core.InStkPickMtrl.SUBInStkPickMtlService,IxbeNo.MFG.SUB.App.Core");
            _mapServer.Add(typeof(Contracts.SUB.ISubBillListQueryService), "IxbeNo.MFG.SUB.App.Core.SubBillListQuery.SubBillListQueryService,IxbeNo.MFG.SUB.App.Core");
            _mapServer.Add(typeof(Contracts.SUB.ISubCVAService), "IxbeNo.MFG.SUB.App.Core.CVA.SubCVAService,IxbeNo.MFG.SUB.App.Core");
            // SUBMonEndTransfer namespace, class SubMonEndTransferService, for the SUB counterpart
            // of the PRD month-end entry.
            _mapServer.Add(typeof(Contracts.SUB.ISUBMonEndTransferService), "IxbeNo.MFG.SUB.App.Core.SUBMonEndTransfer.SubMonEndTransferService,IxbeNo.MFG.SUB.App.Core");
            _mapServer.Add(typeof(Contracts.SUB.ISUBReqOrderSplitService), "IxbeNo.MFG.SUB.App.Core.SUBReqOrderSplit.SUBReqOrderSplitService,IxbeNo.MFG.SUB.App.Core");
            // The namespace segment SubReqOrderRerserve appears here exactly as written in the
            // implementing assembly.
            _mapServer.Add(typeof(Contracts.SUB.ISubReqOrderReserveService), "IxbeNo.MFG.SUB.App.Core.SubReqOrderRerserve.SubReqOrderReserveService,IxbeNo.MFG.SUB.App.Core");
            _mapServer.Add(typeof(Contracts.SUB.IMultiLineSubReqScheduleService), "IxbeNo.MFG.SUB.App.Core.MultiLineSubReqScheduling.MultiLineSubReqScheduleService,IxbeNo.MFG.SUB.App.Core");
            // The class sits in a DynamicForm namespace and is named SubWholeSerReturnMtrlService,
            // which differs from the contract name.
            _mapServer.Add(typeof(Contracts.SUB.ISubWholeSetReturnMtrlService), "IxbeNo.MFG.SUB.App.Core.DynamicForm.SubWholeSerReturnMtrlService,IxbeNo.MFG.SUB.App.Core");
            _mapServer.Add(typeof(Contracts.SUB.ISUBSetOfFeedMtrService), "IxbeNo.MFG.SUB.App.Core.SUBSetOfFeedMtrService,IxbeNo.MFG.SUB.App.Core");
            _mapServer.Add(typeof(Contracts.SUB.ISubSetOfPickMtrlService), "IxbeNo.MFG.SUB.App.Core.SubSetOfPickMtrlService,IxbeNo.MFG.SUB.App.Core");

            // PLN entries start here. Every entry in this group points at IxbeNo.MFG.PLN.App.Core.
            _mapServer.Add(typeof(Contracts.PLN.IPlanSchemaService), "IxbeNo.MFG.PLN.App.Core.PlanSchemaService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IMrpComputeService), "IxbeNo.MFG.PLN.App.Core.MrpComputeService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IMrpValidationService), "IxbeNo.MFG.PLN.App.Core.MrpValidationService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IBomCheckService), "IxbeNo.MFG.PLN.App.Core.BomCheckService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IPlanAreaService), "IxbeNo.MFG.PLN.App.Core.PlanAreaService,IxbeNo.MFG.PLN.App.Core");
            // These two contracts come from a nested Reserve namespace in the PLN contracts, while
            // their classes sit at the root of PLN.App.Core.
            _mapServer.Add(typeof(Contracts.PLN.Reserve.IReserveLinkService), "IxbeNo.MFG.PLN.App.Core.ReserveLinkService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.Reserve.IReserveLinkQueryService), "IxbeNo.MFG.PLN.App.Core.ReserveLinkQueryService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IRequirementOrderService), "IxbeNo.MFG.PLN.App.Core.RequirementOrderService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IPlanOrderBatchService), "IxbeNo.MFG.PLN.App.Core.PlanOrderBatchService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IMrpLogService), "IxbeNo.MFG.PLN.App.Core.MrpLogService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IPriorityCalcService), "IxbeNo.MFG.PLN.App.Core.PriorityCalcService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.ISupplyManagementService), "IxbeNo.MFG.PLN.App.Core.SupplyManagementService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IPlanOrderService), "IxbeNo.MFG.PLN.App.Core.PlanOrderService,IxbeNo.MFG.PLN.App.Core");
            // The contract is nested under PLN.PlanOrderService, while the class lives in the
            // PlanOrder namespace of the implementing assembly.
            _mapServer.Add(typeof(Contracts.PLN.PlanOrderService.IPlaobroBextService), "IxbeNo.MFG.PLN.App.Core.PlanOrder.PlaobroBextService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IPLNCommonService), "IxbeNo.MFG.PLN.App.Core.PLNCommonService,IxbeNo.MFG.PLN.App.Core");
            // IReleaseService, IMergeService and ISplitService all name the same class,
            // PlanOrderActionProxy. Since GetService<T> returns a T, a non-null result for any of
            // the three is that one class typed as the requested contract.
            _mapServer.Add(typeof(Contracts.PLN.IReleaseService), "IxbeNo.MFG.PLN.App.Core.PlanOrderActionProxy,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IMrpDSDataService), "IxbeNo.MFG.PLN.App.Core.MrpDSDataService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IMergeService), "IxbeNo.MFG.PLN.App.Core.PlanOrderActionProxy,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.ISplitService), "IxbeNo.MFG.PLN.App.Core.PlanOrderActionProxy,IxbeNo.MFG.PLN.App.Core");
            // IWriteOffService and INewWriteOffService further down are distinct contracts with
            // distinct classes, WriteOffService and NewWriteOffService.
            _mapServer.Add(typeof(Contracts.PLN.IWriteOffService), "IxbeNo.MFG.PLN.App.Core.WriteOffService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IPlanForecastService), "IxbeNo.MFG.PLN.App.Core.PlanForecastService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IFOChangeService), "IxbeNo.MFG.PLN.App.Core.FOChangeService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IInvReserveLinkService), "IxbeNo.MFG.PLN.App.Core.InvReserveLinkService,IxbeNo.MFG.PLN.App.Core");
            // IPlanWorkBenchService is served by PlanWorkBenchServiceProxy, whose name differs
            // from the contract.
            _mapServer.Add(typeof(Contracts.PLN.IPlanWorkBenchService), "IxbeNo.MFG.PLN.App.Core.PlanWorkBenchServiceProxy,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IMrpWizardService), "IxbeNo.MFG.PLN.App.Core.MrpWizardService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IMrpWarmBodyService), "IxbeNo.MFG.PLN.App.Core.MrpWarmBodyService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IReserveBillService), "IxbeNo.MFG.PLN.App.Core.ReserveBillService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IMrpAdjustService), "IxbeNo.MFG.PLN.App.Core.MrpAdjustService,IxbeNo.MFG.PLN.App.Core");
            // The class name ReserveViewServices ends in a plural s, unlike the contract
            // IReserveViewService.
            _mapServer.Add(typeof(Contracts.PLN.IReserveViewService), "IxbeNo.MFG.PLN.App.Core.ReserveViewServices,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IMrpModelService), "IxbeNo.MFG.PLN.App.Core.MrpModelService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.ISupplyManageCheckService), "IxbeNo.MFG.PLN.App.Core.SupplyManageCheckService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.ISimuMrpBillService), "IxbeNo.MFG.PLN.App.Core.SimuMrpBillService,IxbeNo.MFG.PLN.App.Core");
            // INewWriteOffService comes from a WriteOff sub-namespace of the PLN contracts; its
            // class sits at the root of PLN.App.Core.
            _mapServer.Add(typeof(Contracts.PLN.WriteOff.INewWriteOffService), "IxbeNo.MFG.PLN.App.Core.NewWriteOffService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IWriteOffSchemeService), "IxbeNo.MFG.PLN.App.Core.WriteOffSchemeService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IMtrlDSDataSumCalcService), "IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalcService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.ISupplyDemandStateRptService), "IxbeNo.MFG.PLN.App.Core.SupplyDemandStateRptService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.ICascadeAdjustService), "IxbeNo.MFG.PLN.App.Core.CascadeAdjustService,IxbeNo.MFG.PLN.App.Core");
            // From here most PLN classes sit in a sub-namespace named after the class itself, for
            // example MRPCalDataAnalysis.MRPCalDataAnalysisService.
            _mapServer.Add(typeof(Contracts.PLN.IMRPCalDataAnalysisService), "IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis.MRPCalDataAnalysisService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IOrderDSStateService), "IxbeNo.MFG.PLN.App.Core.OrderDSState.OrderDSStateService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IMRPOrderDSQueryService), "IxbeNo.MFG.PLN.App.Core.MRPOrderDSQuery.MRPOrderDSQueryService,IxbeNo.MFG.PLN.App.Core");
            // OrderRLDataService lives two levels down, under SimuMrp.OrderEntry.
            _mapServer.Add(typeof(Contracts.PLN.IOrderRLDataService), "IxbeNo.MFG.PLN.App.Core.SimuMrp.OrderEntry.OrderRLDataService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IOrderUpdateIsMrpService), "IxbeNo.MFG.PLN.App.Core.OrderUpdateIsMrpService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IMrpLogExtService), "IxbeNo.MFG.PLN.App.Core.MRPLog.MrpLogExtService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IPlnBillListQueryService), "IxbeNo.MFG.PLN.App.Core.PlanBillListQuery.PlnBillListQueryService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IMTOINVAdjustService), "IxbeNo.MFG.PLN.App.Core.MTOINVAdjust.MTOINVAdjustService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IReserveDataAnalysisService), "IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.ReserveDataAnalysisService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IExpMsgAdjustService), "IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.ExpMsgAdjustService,IxbeNo.MFG.PLN.App.Core");
            // These two contracts are served from the PCPlatForm and PlanPlatForm namespaces
            // respectively.
            _mapServer.Add(typeof(Contracts.PLN.IPCPlatForgaldeRo), "IxbeNo.MFG.PLN.App.Core.PCPlatForm.PCPlatForgaldeRo,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IPlanPlatForgaldeRo), "IxbeNo.MFG.PLN.App.Core.PlanPlatForm.PlanPlatForgaldeRo,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IMRPPeriodPlanService), "IxbeNo.MFG.PLN.App.Core.MRPPeriodPlan.MRPPeriodPlanService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IMPSComputeService), "IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.MPSComputeService,IxbeNo.MFG.PLN.App.Core");
            _mapServer.Add(typeof(Contracts.PLN.IMasterPlanApprovalService), "IxbeNo.MFG.PLN.App.Core.MasterPlanApproval.MasterPlanApprovalService,IxbeNo.MFG.PLN.App.Core");



            // QM entries start here. Every entry in this group points at IxbeNo.MFG.QM.App.Core.
            _mapServer.Add(typeof(Contracts.QM.ISSRetrievalService), "IxbeNo.MFG.QM.App.Core.SSRetrievalService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IQCStateTransfer), "IxbeNo.MFG.QM.App.Core.QCStateTransfer,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IInspectService), "IxbeNo.MFG.QM.App.Core.InspectService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IQCSchemeService), "IxbeNo.MFG.QM.App.Core.QCSchemeService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IInspectItegaldeRo), "IxbeNo.MFG.QM.App.Core.InspectItegaldeRo,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IStkAppInspectService), "IxbeNo.MFG.QM.App.Core.StkAppInspectService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IStockInspectService), "IxbeNo.MFG.QM.App.Core.StockInspect.StockInspectService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IInspectSrcService), "IxbeNo.MFG.QM.App.Core.InspectSrcService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IStkQcCtrlCodeService), "IxbeNo.MFG.QM.App.Core.StkQcCtrlCodeService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IInspectTypeValService), "IxbeNo.MFG.QM.App.Core.InspectTypeValService,IxbeNo.MFG.QM.App.Core");
            // Both quality comparison report services live in a DynamicReport sub-namespace.
            _mapServer.Add(typeof(Contracts.QM.IMtrWShopQuaCompareRptService), "IxbeNo.MFG.QM.App.Core.DynamicReport.MtrWShopQuaCompareRptService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IMtrSupQuaCompareRptService), "IxbeNo.MFG.QM.App.Core.DynamicReport.MtrSupQuaCompareRptService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IDefectProcessService), "IxbeNo.MFG.QM.App.Core.DefectProcessService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IMRBReviewService), "IxbeNo.MFG.QM.App.Core.MRBReviewService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IBDInspectRuleService), "IxbeNo.MFG.QM.App.Core.BDInspectRuleService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IStringencyConvertLogService), "IxbeNo.MFG.QM.App.Core.StringencyConvertLogService,IxbeNo.MFG.QM.App.Core");
            // The class is ReturnMtrlAppQCService, with an uppercase QC, while the contract ends
            // in Qc.
            _mapServer.Add(typeof(Contracts.QM.IReturnMtrlAppQcService), "IxbeNo.MFG.QM.App.Core.ReturnMtrlAppQCService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IInspectCommonService), "IxbeNo.MFG.QM.App.Core.InspectCommonService,IxbeNo.MFG.QM.App.Core");
            // ISubRtnMtrlAppService is served by a class named SubRtnMtrlAppQCService.
            _mapServer.Add(typeof(Contracts.QM.ISubRtnMtrlAppService), "IxbeNo.MFG.QM.App.Core.SubRtnMtrlAppQCService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IOtherQcAppService), "IxbeNo.MFG.QM.App.Core.OtherQcAppService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IQMSystemParaService), "IxbeNo.MFG.QM.App.Core.QMSystemParaService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.ITraceShowService), "IxbeNo.MFG.QM.App.Core.TraceShowService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.ITraceModelService), "IxbeNo.MFG.QM.App.Core.TraceModelService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.ITreeModelService), "IxbeNo.MFG.QM.App.Core.TreeModelService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.IDBToolService), "IxbeNo.MFG.QM.App.Core.DBToolService,IxbeNo.MFG.QM.App.Core");
            _mapServer.Add(typeof(Contracts.QM.ILotSNRelationService), "IxbeNo.MFG.QM.App.Core.LotSNRelationService,IxbeNo.MFG.QM.App.Core");



            // SFC entries start here. Every entry in this group points at IxbeNo.MFG.SFC.App.Core
            // except IExportLogService.
            _mapServer.Add(typeof(Contracts.SFC.ISchedulingModelService), "IxbeNo.MFG.SFC.App.Core.SchedulingModelService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.ISchedulingLogService), "IxbeNo.MFG.SFC.App.Core.SchedulingLogService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IOperationPlanningService), "IxbeNo.MFG.SFC.App.Core.OperationPlanningService,IxbeNo.MFG.SFC.App.Core");
            // These two contracts are served by classes named QtyCalculateFacadeContext and
            // BaseQtyCalculateFactory, not by classes ending in Service.
            _mapServer.Add(typeof(Contracts.SFC.IOptRptQtyCalcFacadeCtxService), "IxbeNo.MFG.SFC.App.Core.QtyCalculateFacadeContext,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IOptRptQtyCalcFactoryService), "IxbeNo.MFG.SFC.App.Core.BaseQtyCalculateFactory,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IOperationReportService), "IxbeNo.MFG.SFC.App.Core.OperationReportService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IOperationReportGenerateService), "IxbeNo.MFG.SFC.App.Core.OperationReportGenerateService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IOPSplitService), "IxbeNo.MFG.SFC.App.Core.OPSplitService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.ISimpleDispatchingService), "IxbeNo.MFG.SFC.App.Core.SimpleDispatchingService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.ITransQtyAdjustService), "IxbeNo.MFG.SFC.App.Core.TransQtyAdjustService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IShopWorkBenchService), "IxbeNo.MFG.SFC.App.Core.ShopWorkBenchService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IDispacthRptPergaldeRo), "IxbeNo.MFG.SFC.App.Core.DispacthRptPergaldeRo,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IOperationPlanning4TransferService), "IxbeNo.MFG.SFC.App.Core.OperationPlanning4TransferService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IOperationLogService), "IxbeNo.MFG.SFC.App.Core.OperationLogService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IOperProcBalanceService), "IxbeNo.MFG.SFC.App.Core.OperProcBalanceService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IOptRptWriteBackService), "IxbeNo.MFG.SFC.App.Core.OptRptWriteBackService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IOperationPlanning4InspectBillService), "IxbeNo.MFG.SFC.App.Core.OperationPlanning4InspectBillService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IOperationPickMtrlService), "IxbeNo.MFG.SFC.App.Core.OperationPickMtrlService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IOptRpt2LotSNRelationService), "IxbeNo.MFG.SFC.App.Core.OptRpt2LotSNRelationService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IGetModelService), "IxbeNo.MFG.SFC.App.Core.GetModelService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IEqmScanningService), "IxbeNo.MFG.SFC.App.Core.EqmScanningService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IReworkConsoleService), "IxbeNo.MFG.SFC.App.Core.ReworkConsoleService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IReworkSubstitutionService), "IxbeNo.MFG.SFC.App.Core.ReworkSubstitutionService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IRework4MtrlService), "IxbeNo.MFG.SFC.App.Core.Rework4MtrlService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IReworkSeqService), "IxbeNo.MFG.SFC.App.Core.ReworkSeqService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.ISiteWipService), "IxbeNo.MFG.SFC.App.Core.SiteWipService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.ISFCCommonService), "IxbeNo.MFG.SFC.App.Core.SFCCommonService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IMessageQueueService), "IxbeNo.MFG.SFC.App.Core.MessageQueueService,IxbeNo.MFG.SFC.App.Core");
            // ISFSMsgHandleService is an SFC contract whose class lives in the
            // SFSMessageHandle.ScheduleService namespace of the SFC assembly.
            _mapServer.Add(typeof(Contracts.SFC.ISFSMsgHandleService), "IxbeNo.MFG.SFC.App.Core.SFSMessageHandle.ScheduleService.SFSMsgHandleService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IAlertBillService), "IxbeNo.MFG.SFC.App.Core.AlertBillService,IxbeNo.MFG.SFC.App.Core");
            // IAlertService maps into the Alert sub-namespace, while IAlertBillService and
            // IAlertScheduleService map to the root namespace.
            _mapServer.Add(typeof(Contracts.SFC.IAlertService), "IxbeNo.MFG.SFC.App.Core.Alert.AlertService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IAlertScheduleService), "IxbeNo.MFG.SFC.App.Core.AlertScheduleService,IxbeNo.MFG.SFC.App.Core");
            // DataPolicyService sits in a Mobile namespace inside SFC.App.Core. IExportLogService
            // below points to a separate Mobile.App.Core assembly instead.
            _mapServer.Add(typeof(Contracts.SFC.IDataPolicyService), "IxbeNo.MFG.SFC.App.Core.Mobile.DataPolicyService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IBoardSchemeService), "IxbeNo.MFG.SFC.App.Core.BoardSchemeService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IDispatchDetailService), "IxbeNo.MFG.SFC.App.Core.DispatchDetailService,IxbeNo.MFG.SFC.App.Core");
            // SFCWriteBackService sits in a WriteBackService namespace, not at the root of
            // SFC.App.Core.
            _mapServer.Add(typeof(Contracts.SFC.ISFCWriteBackService), "IxbeNo.MFG.SFC.App.Core.WriteBackService.SFCWriteBackService,IxbeNo.MFG.SFC.App.Core");
            // The contract is named IDeviceMonitorPergaldeRo, but the class is
            // DevMonitorPergaldeRo.
            _mapServer.Add(typeof(Contracts.SFC.IDeviceMonitorPergaldeRo), "IxbeNo.MFG.SFC.App.Core.DevMonitorPergaldeRo,IxbeNo.MFG.SFC.App.Core");
            // The class is found three levels down, under OEECalculate.Framework.
            _mapServer.Add(typeof(Contracts.SFC.IOEECalculateService), "IxbeNo.MFG.SFC.App.Core.OEECalculate.Framework.OEECalculateService,IxbeNo.MFG.SFC.App.Core");
            // PPBOMSMTService lives in the SMT sub-namespace.
            _mapServer.Add(typeof(Contracts.SFC.IPPBOMSMTService), "IxbeNo.MFG.SFC.App.Core.SMT.PPBOMSMTService,IxbeNo.MFG.SFC.App.Core");
            // The only SFC contract whose class comes from IxbeNo.MFG.Mobile.App.Core rather than
            // IxbeNo.MFG.SFC.App.Core.
            _mapServer.Add(typeof(Contracts.SFC.IExportLogService), "IxbeNo.MFG.Mobile.App.Core.SFC.ExportLogService,IxbeNo.MFG.Mobile.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IOptRejectsWriteBackService), "IxbeNo.MFG.SFC.App.Core.OptRejectsWriteBackService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IOperUnitConvertService), "IxbeNo.MFG.SFC.App.Core.OperUnitConvertService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IDispatchConsoleService), "IxbeNo.MFG.SFC.App.Core.DispatchConsoleService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IProcessInspectService), "IxbeNo.MFG.SFC.App.Core.ProcessInspectService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IOperationTransferService), "IxbeNo.MFG.SFC.App.Core.OperationTransferService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IOperWIPCheckService), "IxbeNo.MFG.SFC.App.Core.OperWIPCheckService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IPDAPrintService), "IxbeNo.MFG.SFC.App.Core.PDAPrintService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.ISFCWIPConsumeService), "IxbeNo.MFG.SFC.App.Core.SFCWIPConsumeService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IFixWriteBackService), "IxbeNo.MFG.SFC.App.Core.FixWriteBack.FixWriteBackService,IxbeNo.MFG.SFC.App.Core");
            // LotMasterService lives in its own LotMaster sub-namespace.
            _mapServer.Add(typeof(Contracts.SFC.ILotMasterService), "IxbeNo.MFG.SFC.App.Core.LotMaster.LotMasterService,IxbeNo.MFG.SFC.App.Core");
            _mapServer.Add(typeof(Contracts.SFC.IOperOutGroupService), "IxbeNo.MFG.SFC.App.Core.OperOutGroupService,IxbeNo.MFG.SFC.App.Core");

            // REM entries start here and point at IxbeNo.MFG.REM.App.Core. Several contracts and
            // classes sit in a BusinessModel namespace on both sides.
            _mapServer.Add(typeof(Contracts.REM.ISelBillSchemaModelService), "IxbeNo.MFG.REM.App.Core.SelBillSchemaModelService,IxbeNo.MFG.REM.App.Core");
            _mapServer.Add(typeof(Contracts.REM.BusinessModel.IFeedMtrlPlanService), "IxbeNo.MFG.REM.App.Core.FeedMtrlPlanService,IxbeNo.MFG.REM.App.Core");
            _mapServer.Add(typeof(Contracts.REM.IRunProcedureService), "IxbeNo.MFG.REM.App.Core.RunProcedureService,IxbeNo.MFG.REM.App.Core");
            _mapServer.Add(typeof(Contracts.REM.IIndReqPlanService), "IxbeNo.MFG.REM.App.Core.IndReqPlanService,IxbeNo.MFG.REM.App.Core");
            // IBopExpandService is an ENG contract placed among the REM entries, and it points at
            // ENG.App.Core.
            _mapServer.Add(typeof(Contracts.ENG.IBopExpandService), "IxbeNo.MFG.ENG.App.Core.BopExpandService,IxbeNo.MFG.ENG.App.Core");
            _mapServer.Add(typeof(Contracts.REM.BusinessModel.IProductLineChargeService), "IxbeNo.MFG.REM.App.Core.BusinessModel.ProductLineChargeService,IxbeNo.MFG.REM.App.Core");
            _mapServer.Add(typeof(Contracts.REM.BusinessModel.IMainDayPlanScheduleService), "IxbeNo.MFG.REM.App.Core.BusinessModel.MainDayPlanScheduleService,IxbeNo.MFG.REM.App.Core");
            _mapServer.Add(typeof(Contracts.REM.BusinessModel.IProductLineSelService), "IxbeNo.MFG.REM.App.Core.BusinessModel.ProductLineSelService,IxbeNo.MFG.REM.App.Core");
            _mapServer.Add(typeof(Contracts.REM.ICompleteRptService), "IxbeNo.MFG.REM.App.Core.CompleteRptService,IxbeNo.MFG.REM.App.Core");
            _mapServer.Add(typeof(Contracts.REM.IREMCommonService), "IxbeNo.MFG.REM.App.Core.REMCommonService,IxbeNo.MFG.REM.App.Core");
            _mapServer.Add(typeof(Contracts.REM.IMixFlowPlanService), "IxbeNo.MFG.REM.App.Core.MixFlowPlanService,IxbeNo.MFG.REM.App.Core");
            _mapServer.Add(typeof(Contracts.REM.BusinessModel.ISubDayPlanScheduleService), "IxbeNo.MFG.REM.App.Core.BusinessModel.SubDayPlanScheduleService,IxbeNo.MFG.REM.App.Core");
            _mapServer.Add(typeof(Contracts.REM.ICVAForRegaldeRo), "IxbeNo.MFG.REM.App.Core.CVAForRegaldeRo,IxbeNo.MFG.REM.App.Core");
            _mapServer.Add(typeof(Contracts.REM.ICompleteRptPatchService), "IxbeNo.MFG.REM.App.Core.CompleteRptPatchService,IxbeNo.MFG.REM.App.Core");
            _mapServer.Add(typeof(Contracts.REM.ICompleteRpt4InspectService), "IxbeNo.MFG.REM.App.Core.CompleteRpt4InspectService,IxbeNo.MFG.REM.App.Core");

            // SFS entries start here. Every entry in this group points at the Service
            // sub-namespace of IxbeNo.MFG.SFS.App.Core.
            _mapServer.Add(typeof(Contracts.SFS.ISFSApiExecuteService), "IxbeNo.MFG.SFS.App.Core.Service.SFSApiExecuteService,IxbeNo.MFG.SFS.App.Core");
            _mapServer.Add(typeof(Contracts.SFS.ISFSCacheManagerService), "IxbeNo.MFG.SFS.App.Core.Service.SFSCacheManagerService,IxbeNo.MFG.SFS.App.Core");
            _mapServer.Add(typeof(Contracts.SFS.ISFSDiscreteService), "IxbeNo.MFG.SFS.App.Core.Service.SFSDiscreteService,IxbeNo.MFG.SFS.App.Core");
            _mapServer.Add(typeof(Contracts.SFS.ISFSKBApiExecuteService), "IxbeNo.MFG.SFS.App.Core.Service.SFSKBApiExecuteService,IxbeNo.MFG.SFS.App.Core");
            _mapServer.Add(typeof(Contracts.SFS.ISFSBarCodeExplainService), "IxbeNo.MFG.SFS.App.Core.Service.SFSBarCodeExplainService,IxbeNo.MFG.SFS.App.Core");
            _mapServer.Add(typeof(Contracts.SFS.ISFSApiReqLogService), "IxbeNo.MFG.SFS.App.Core.Service.SFSApiReqLogService,IxbeNo.MFG.SFS.App.Core");
            _mapServer.Add(typeof(Contracts.SFS.ITimeStampService), "IxbeNo.MFG.SFS.App.Core.Service.TimeStampService,IxbeNo.MFG.SFS.App.Core");
            _mapServer.Add(typeof(Contracts.SFS.ISFSLoginPLService), "IxbeNo.MFG.SFS.App.Core.Service.SFSLoginPLService,IxbeNo.MFG.SFS.App.Core");
            _mapServer.Add(typeof(Contracts.SFS.ISFSOfflineService), "IxbeNo.MFG.SFS.App.Core.Service.SFSOfflineService,IxbeNo.MFG.SFS.App.Core");
            _mapServer.Add(typeof(Contracts.SFS.ISFSCommonService), "IxbeNo.MFG.SFS.App.Core.Service.SFSCommonService,IxbeNo.MFG.SFS.App.Core");
            _mapServer.Add(typeof(Contracts.SFS.IInputMaterialsService), "IxbeNo.MFG.SFS.App.Core.Service.InputMaterialsService,IxbeNo.MFG.SFS.App.Core");
            _mapServer.Add(typeof(Contracts.SFS.ISerialMasterService), "IxbeNo.MFG.SFS.App.Core.Service.SerialMasterService,IxbeNo.MFG.SFS.App.Core");
            _mapServer.Add(typeof(Contracts.SFS.ISFSPLMPreviewService), "IxbeNo.MFG.SFS.App.Core.Service.SFSPLMPreviewService,IxbeNo.MFG.SFS.App.Core");
            _mapServer.Add(typeof(Contracts.SFS.ISFSFileImportService), "IxbeNo.MFG.SFS.App.Core.Service.SFSFileImportService,IxbeNo.MFG.SFS.App.Core");
            _mapServer.Add(typeof(Contracts.SFS.IOptRptService), "IxbeNo.MFG.SFS.App.Core.Service.OptRptService,IxbeNo.MFG.SFS.App.Core");

            // The three APS entries point at the root of IxbeNo.MFG.APS.App.Core.
            _mapServer.Add(typeof(Contracts.APS.IAPSApiExecuteService), "IxbeNo.MFG.APS.App.Core.APSApiExecuteService,IxbeNo.MFG.APS.App.Core");
            _mapServer.Add(typeof(Contracts.APS.IAPSCommonService), "IxbeNo.MFG.APS.App.Core.APSCommonService,IxbeNo.MFG.APS.App.Core");
            _mapServer.Add(typeof(Contracts.APS.IAPSScheduleService), "IxbeNo.MFG.APS.App.Core.APSScheduleService,IxbeNo.MFG.APS.App.Core");

            // The two DI entries point at the root of IxbeNo.MFG.DI.App.Core.
            _mapServer.Add(typeof(Contracts.DI.IDICommonService), "IxbeNo.MFG.DI.App.Core.DICommonService,IxbeNo.MFG.DI.App.Core");
            _mapServer.Add(typeof(Contracts.DI.IDIEquipmentService), "IxbeNo.MFG.DI.App.Core.DIEquipmentService,IxbeNo.MFG.DI.App.Core");


            // Cleared only after the last Add, so the flag reads false only once the whole list
            // has been added.
            notRegistered = false;




            notRegistered = false;
        }

        /// <summary>
        /// 关闭会话中已经建立的连接
        /// </summary>
        /// <param name="service"></param>
        public static void CloseService(object service)
        {
            // The as-cast yields null both for a null argument and for an object that does not
            // implement IDisposable, so in either case the method does nothing.
            var con = service as IDisposable;
            if (con != null)
            {
                // Dispose is called on whatever object is passed in; the method does not check
                // whether it came from GetService.
                con.Dispose();
            }
            service = null;
        }

        #region 功能注册
        /// <summary>
        /// 公共服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ICommonService GetCommonService(Context ctx)
        {
            // Resolves the contract mapped to IxbeNo.MFG.App.CommonService. Like every getter
            // below, it inherits the null-context exception and the KDException raised for a null
            // instance.
            return GetService<ICommonService>(ctx);
        }

        //---ENG 端
        /// <summary>
        /// 公式服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IFormulaCalcService GetFormulaCalcService(Context ctx)
        {
            // Resolves IFormulaCalcService, mapped to FormulaCalcService in ENG.App.Core.
            return GetService<IFormulaCalcService>(ctx);
        }

        /// <summary>
        /// 工艺路线服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IRouteService GetRouteService(Context ctx)
        {
            // Resolves IRouteService, mapped to RouteService in ENG.App.Core.
            return GetService<IRouteService>(ctx);
        }

        /// <summary>
        /// 日历服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ICalendarService GetCalendarService(Context ctx)
        {
            // Resolves the ENG ICalendarService, mapped to CalendarService in ENG.App.Core.
            return GetService<ICalendarService>(ctx);
        }

        /// <summary>
        /// Thin wrapper over GetService&lt;T&gt;; returns IBomQueryService, mapped to
        /// BomQueryService in ENG.App.Core.
        /// </summary>
        public static IBomQueryService GetBomQueryService(Context ctx)
        {
            return GetService<IBomQueryService>(ctx);
        }

        /// <summary>
        /// Returns ISubStituteService, mapped to SubStituteService in ENG.App.Core.
        /// </summary>
        public static ISubStituteService GetSubStituteService(Context ctx)
        {
            return GetService<ISubStituteService>(ctx);
        }

        /// <summary>
        /// Placed among the ENG getters but returns the SUB contract ISUBBackFlushService, mapped
        /// to SUBBackFlushService in SUB.App.Core.
        /// </summary>
        public static ISUBBackFlushService GetSUBBackFlushService(Context ctx)
        {
            return GetService<ISUBBackFlushService>(ctx);
        }

        /// <summary>
        /// Returns the PRD IBackFlushService, mapped to BackFlushService in PRD.App.Core.
        /// </summary>
        public static IBackFlushService GetBackFlushService(Context ctx)
        {
            return GetService<IBackFlushService>(ctx);
        }

        /// <summary>
        /// Returns ISUBBFReturnMtrlService, mapped to SUBBFReturnMtrlService in SUB.App.Core.
        /// </summary>
        public static ISUBBFReturnMtrlService GetSUBBFReturnMtrlService(Context ctx)
        {
            return GetService<ISUBBFReturnMtrlService>(ctx);
        }

        /// <summary>
        /// Returns IENGCommonService, mapped to ENGCommonService in ENG.App.Core.
        /// </summary>
        public static IENGCommonService GetENGCommonService(Context ctx)
        {
            return GetService<IENGCommonService>(ctx);
        }


        //--PRD端
        /// <summary>
        /// 获取类型服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IReportTypeService GetReprotTypeService(Context ctx)
        {
            // Resolves IReportTypeService, mapped to ReportTypeService in PRD.App.Core; the method
            // name is spelled GetReprotTypeService.
            return GetService<IReportTypeService>(ctx);
        }

        /// <summary>
        /// 获取服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IPickMtrlService GetPickMtrlService(Context ctx)
        {
            // Resolves IPickMtrlService, mapped to PickMtrlService in PRD.App.Core.
            return GetService<IPickMtrlService>(ctx);
        }

        /// <summary>
        /// Returns IFeedMtrlService, mapped to FeedMtrlService in PRD.App.Core.
        /// </summary>
        public static IFeedMtrlService GetFeedMtrlService(Context ctx)
        {
            return GetService<IFeedMtrlService>(ctx);
        }

        /// <summary>
        /// Returns IPPBOGaldeRo through the PRD entry that names PPBOGaldeRo.
        /// </summary>
        public static IPPBOGaldeRo GetPPBOGaldeRo(Context ctx)
        {
            return GetService<IPPBOGaldeRo>(ctx);
        }
        /// <summary>
        /// Returns IPrepareMtrlService, mapped to PrepareMtrlService in PRD.App.Core.
        /// </summary>
        public static IPrepareMtrlService GetPrepareMtrlService(Context ctx)
        {
            return GetService<IPrepareMtrlService>(ctx);
        }

        /// <summary>
        /// Returns IPRDCommonService, mapped to PRDCommonService in PRD.App.Core.
        /// </summary>
        public static IPRDCommonService GetPRDCommonService(Context ctx)
        {
            return GetService<IPRDCommonService>(ctx);
        }
        /// <summary>
        /// Returns IMOService, mapped to MOService in PRD.App.Core; the method name uses MoService.
        /// </summary>
        public static IMOService GetMoService(Context ctx)
        {
            return GetService<IMOService>(ctx);
        }

        /// <summary>
        /// Returns IPPBOMChangeService from PRD, not the SUB variant ISUBPPBOMChangeService.
        /// </summary>
        public static IPPBOMChangeService GetPPBOMChangeService(Context ctx)
        {
            return GetService<IPPBOMChangeService>(ctx);
        }
        /// <summary>
        /// Returns IMoRptService, mapped to MoRptService in PRD.App.Core.
        /// </summary>
        public static IMoRptService GetMoRptService(Context ctx)
        {
            return GetService<IMoRptService>(ctx);
        }

        /// <summary>
        /// Returns IInStockService, mapped to InStockService in PRD.App.Core.
        /// </summary>
        public static IInStockService GetInStockService(Context ctx)
        {
            return GetService<IInStockService>(ctx);
        }

        /// <summary>
        /// Returns IReturnMtrService, mapped to ReturnMtrService in PRD.App.Core.
        /// </summary>
        public static IReturnMtrService GetReturnMtrService(Context ctx)
        {
            return GetService<IReturnMtrService>(ctx);
        }

        /// <summary>
        /// Returns ISubReqOrderService, mapped to SubReqOrderService in SUB.App.Core.
        /// </summary>
        public static ISubReqOrderService GetSubReqOrderService(Context ctx)
        {
            return GetService<ISubReqOrderService>(ctx);
        }

        /// <summary>
        /// Returns ISUBPPBOGaldeRo through the SUB entry that names SUBPPBOGaldeRo.
        /// </summary>
        public static ISUBPPBOGaldeRo GetSUBPPBOGaldeRo(Context ctx)
        {
            return GetService<ISUBPPBOGaldeRo>(ctx);
        }

        /// <summary>
        /// Returns ISUBCommonService, mapped to SUBCommonService in SUB.App.Core.
        /// </summary>
        public static ISUBCommonService GetSUBCommonService(Context ctx)
        {
            return GetService<ISUBCommonService>(ctx);
        }

        /// <summary>
        /// Returns ISUBReturnMtrService, whose registered class is written SubReturnMtrService.
        /// </summary>
        public static ISUBReturnMtrService GetSUBReturnMtrService(Context ctx)
        {
            return GetService<ISUBReturnMtrService>(ctx);
        }
        /// <summary>
        /// Method name ends in Mtr, but it resolves ISUBFeedMtrlService, mapped to
        /// SUBFeedMtrlService.
        /// </summary>
        public static ISUBFeedMtrlService GetSUBFeedMtrService(Context ctx)
        {
            return GetService<ISUBFeedMtrlService>(ctx);
        }
        /// <summary>
        /// Resolves ISUBPickMtrlService, the same contract as GetSUBPickMtrlService further down,
        /// so both return through the one registered entry.
        /// </summary>
        public static ISUBPickMtrlService GetSUBPickMtrService(Context ctx)
        {
            return GetService<ISUBPickMtrlService>(ctx);
        }

        /// <summary>
        /// Returns the SFC ISchedulingModelService, mapped to SchedulingModelService in
        /// SFC.App.Core.
        /// </summary>
        public static ISchedulingModelService GetSchedulingModelService(Context ctx)
        {
            return GetService<ISchedulingModelService>(ctx);
        }

        /// <summary>
        /// Returns IOperationPlanningService, mapped to OperationPlanningService in SFC.App.Core.
        /// </summary>
        public static IOperationPlanningService GetOperationPlanningService(Context ctx)
        {
            return GetService<IOperationPlanningService>(ctx);
        }

        /// <summary>
        /// Returns ISFCWIPConsumeService from SFC, separate from the PRD and SUB WIP-consume
        /// contracts.
        /// </summary>
        public static ISFCWIPConsumeService GetSFCWIPConsumeService(Context ctx)
        {
            return GetService<ISFCWIPConsumeService>(ctx);
        }

        /// <summary>
        /// Returns IOperationReportService, mapped to OperationReportService in SFC.App.Core.
        /// </summary>
        public static IOperationReportService GetOperationReportService(Context ctx)
        {
            return GetService<IOperationReportService>(ctx);
        }

        /// <summary>
        /// Returns IOperationReportGenerateService, mapped to OperationReportGenerateService in
        /// SFC.App.Core.
        /// </summary>
        public static IOperationReportGenerateService GetOperationReportGenerateService(Context ctx)
        {
            return GetService<IOperationReportGenerateService>(ctx);
        }

        /// <summary>
        /// Returns IOPSplitService, mapped to OPSplitService in SFC.App.Core.
        /// </summary>
        public static IOPSplitService GetOPSplitService(Context ctx)
        {
            return GetService<IOPSplitService>(ctx);
        }

        /// <summary>
        /// Returns ISimpleDispatchingService, mapped to SimpleDispatchingService in SFC.App.Core.
        /// </summary>
        public static ISimpleDispatchingService GetSimpleDispatchingService(Context ctx)
        {
            return GetService<ISimpleDispatchingService>(ctx);
        }
        /// <summary>
        /// Returns ITransQtyAdjustService, mapped to TransQtyAdjustService in SFC.App.Core.
        /// </summary>
        public static ITransQtyAdjustService GetTransQtyAdjustService(Context ctx)
        {
            return GetService<ITransQtyAdjustService>(ctx);
        }

        /// <summary>
        /// Returns IShopWorkBenchService, mapped to ShopWorkBenchService in SFC.App.Core.
        /// </summary>
        public static IShopWorkBenchService GetShopWorkBenchService(Context ctx)
        {
            return GetService<IShopWorkBenchService>(ctx);
        }

        /// <summary>
        /// Returns IDispacthRptPergaldeRo; the contract and class share the spelling used here.
        /// </summary>
        public static IDispacthRptPergaldeRo GetDispacthRptPergaldeRo(Context ctx)
        {
            return GetService<IDispacthRptPergaldeRo>(ctx);
        }

        /// <summary>
        /// Returns IOperationPlanning4TransferService, mapped to OperationPlanning4TransferService
        /// in SFC.App.Core.
        /// </summary>
        public static IOperationPlanning4TransferService GetOperationPlanning4TransferService(Context ctx)
        {
            return GetService<IOperationPlanning4TransferService>(ctx);
        }

        /// <summary>
        /// Returns IOperationLogService, mapped to OperationLogService in SFC.App.Core.
        /// </summary>
        public static IOperationLogService GetOperationLogService(Context ctx)
        {
            return GetService<IOperationLogService>(ctx);
        }

        /// <summary>
        /// Returns IOperProcBalanceService, mapped to OperProcBalanceService in SFC.App.Core.
        /// </summary>
        public static IOperProcBalanceService GetOperProcBalanceService(Context ctx)
        {
            return GetService<IOperProcBalanceService>(ctx);
        }

        /// <summary>
        /// Returns the QM IStockInspectService, whose class sits in the StockInspect sub-namespace
        /// of QM.App.Core.
        /// </summary>
        public static IStockInspectService GetStockInspectService(Context ctx)
        {
            return GetService<IStockInspectService>(ctx);
        }

        /// <summary>
        /// Returns IOptRptWriteBackService, mapped to OptRptWriteBackService in SFC.App.Core.
        /// </summary>
        public static IOptRptWriteBackService GetOptRptWriteBackService(Context ctx)
        {
            return GetService<IOptRptWriteBackService>(ctx);
        }

        /// <summary>
        /// Returns the PRD IPRDInStkPickMtlService from the InStkPickMtrl namespace of
        /// PRD.App.Core.
        /// </summary>
        public static IPRDInStkPickMtlService GetPRDInStkPickMtlService(Context ctx)
        {
            return GetService<IPRDInStkPickMtlService>(ctx);
        }

        /// <summary>
        /// Returns the SUB ISUBInStkPickMtlService from the InStkPickMtrl namespace of
        /// SUB.App.Core.
        /// </summary>
        public static ISUBInStkPickMtlService GetSUBInStkPickMtlService(Context ctx)
        {
            return GetService<ISUBInStkPickMtlService>(ctx);
        }

        /// <summary>
        /// Returns IBOMAuxPtyBulkEditService, mapped to BOMAuxPtyBulkEditService in ENG.App.Core.
        /// </summary>
        public static IBOMAuxPtyBulkEditService GetBOMAuxPtyBulkEditService(Context ctx)
        {
            return GetService<IBOMAuxPtyBulkEditService>(ctx);
        }

        /// <summary>
        /// Returns IMoBillListQueryService from the MoBillListQuery namespace of PRD.App.Core.
        /// </summary>
        public static IMoBillListQueryService GetMoBillListQueryService(Context ctx)
        {
            return GetService<IMoBillListQueryService>(ctx);
        }

        /// <summary>
        /// Returns ISubBillListQueryService from the SubBillListQuery namespace of SUB.App.Core.
        /// </summary>
        public static ISubBillListQueryService GetSubBillListQueryService(Context ctx)
        {
            return GetService<ISubBillListQueryService>(ctx);
        }

        /// <summary>
        /// Returns IMoveMtrlService, mapped to MoveMtrlService in PRD.App.Core.
        /// </summary>
        public static IMoveMtrlService GetMoveMtrlService(Context ctx)
        {
            return GetService<IMoveMtrlService>(ctx);
        }

        /// <summary>
        /// Returns IBOMSynUpdateService, whose class sits in the BomSynUpdatePPBom namespace of
        /// ENG.App.Core.
        /// </summary>
        public static IBOMSynUpdateService GetBOMSynUpdateService(Context ctx)
        {
            return GetService<IBOMSynUpdateService>(ctx);
        }

        /// <summary>
        /// Returns IOperationPickMtrlService, mapped to OperationPickMtrlService in SFC.App.Core.
        /// </summary>
        public static IOperationPickMtrlService GetOperationPickMtrlService(Context ctx)
        {
            return GetService<IOperationPickMtrlService>(ctx);
        }
        /// <summary>
        /// Returns the PLN IMtrlDSDataSumCalcService, mapped to MtrlDSDataSumCalcService in
        /// PLN.App.Core.
        /// </summary>
        public static IMtrlDSDataSumCalcService GetMtrlDSDataSumCalcService(Context ctx)
        {
            return GetService<IMtrlDSDataSumCalcService>(ctx);
        }

        /// <summary>
        /// The method is named GetModelService but resolves the SFC contract IGetModelService,
        /// mapped to GetModelService in SFC.App.Core.
        /// </summary>
        public static IGetModelService GetModelService(Context ctx)
        {
            return GetService<IGetModelService>(ctx);
        }

        /// <summary>
        /// Returns IOptRpt2LotSNRelationService, mapped to OptRpt2LotSNRelationService in
        /// SFC.App.Core.
        /// </summary>
        public static IOptRpt2LotSNRelationService GetOptRpt2LotSNRelationService(Context ctx)
        {
            return GetService<IOptRpt2LotSNRelationService>(ctx);
        }
        /// <summary>
        /// Returns IResourceCalculateService, mapped to ResourceCalculateService in ENG.App.Core.
        /// </summary>
        public static IResourceCalculateService GetResourceCalculateService(Context ctx)
        {
            return GetService<IResourceCalculateService>(ctx);
        }

        /// <summary>
        /// Returns IMoScheduleService, a contract separate from IMoSchedulingService, which
        /// MoSchedulingService below returns.
        /// </summary>
        public static IMoScheduleService GetMoScheduleService(Context ctx)
        {
            return GetService<IMoScheduleService>(ctx);
        }

        /// <summary>
        /// Returns ITechDocService, mapped to TechDocService in ENG.App.Core.
        /// </summary>
        public static ITechDocService GetTechDocService(Context ctx)
        {
            return GetService<ITechDocService>(ctx);
        }

        /// <summary>
        /// Returns IECNClearOldMtrlService from the ECN namespace of ENG.App.Core.
        /// </summary>
        public static IECNClearOldMtrlService GetECNClearOldMtrlService(Context ctx)
        {
            return GetService<IECNClearOldMtrlService>(ctx);
        }

        /// <summary>
        /// Returns IReworkConsoleService, mapped to ReworkConsoleService in SFC.App.Core.
        /// </summary>
        public static IReworkConsoleService GetReworkConsoleService(Context ctx)
        {
            return GetService<IReworkConsoleService>(ctx);
        }

        /// <summary>
        /// Returns IReworkSubstitutionService, mapped to ReworkSubstitutionService in SFC.App.Core.
        /// </summary>
        public static IReworkSubstitutionService GetReworkSubstitutionService(Context ctx)
        {
            return GetService<IReworkSubstitutionService>(ctx);
        }

        /// <summary>
        /// Returns IReworkSeqService, mapped to ReworkSeqService in SFC.App.Core.
        /// </summary>
        public static IReworkSeqService GetReworkSeqService(Context ctx)
        {
            return GetService<IReworkSeqService>(ctx);
        }

        /// <summary>
        /// Returns IProductModelRuleService, mapped to ProductModelRuleService in ENG.App.Core.
        /// </summary>
        public static IProductModelRuleService GetProductModelRuleService(Context ctx)
        {
            return GetService<IProductModelRuleService>(ctx);
        }
        /// <summary>
        /// 工序告警单
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IAlertBillService GetAlertBillService(Context ctx)
        {
            // Resolves IAlertBillService, mapped to AlertBillService at the root of SFC.App.Core.
            return GetService<IAlertBillService>(ctx);
        }

        /// <summary>
        /// Returns IAlertScheduleService, mapped to AlertScheduleService at the root of
        /// SFC.App.Core.
        /// </summary>
        public static IAlertScheduleService GetAlertScheduleService(Context ctx)
        {
            return GetService<IAlertScheduleService>(ctx);
        }

        /// <summary>
        /// Returns IDataPolicyService, whose class sits in the Mobile namespace inside
        /// SFC.App.Core.
        /// </summary>
        public static IDataPolicyService GetDataPolicyService(Context ctx)
        {
            return GetService<IDataPolicyService>(ctx);
        }

        /// <summary>
        /// Returns IPRDMonEndTransferService; the registered class is PRDMonTransferService.
        /// </summary>
        public static IPRDMonEndTransferService GetMonEndTransferService(Context ctx)
        {
            return GetService<IPRDMonEndTransferService>(ctx);
        }
        /// <summary>
        /// Returns IBoardSchemeService, mapped to BoardSchemeService in SFC.App.Core.
        /// </summary>
        public static IBoardSchemeService GetBoardSchemeService(Context ctx)
        {
            return GetService<IBoardSchemeService>(ctx);
        }
        /// <summary>
        /// Returns IIssueMtrlQueryService; the registered class is IssueMtrlService in the
        /// IssueMtrl namespace.
        /// </summary>
        public static IIssueMtrlQueryService GetIssueMtrlQueryService(Context ctx)
        {
            return GetService<IIssueMtrlQueryService>(ctx);
        }

        /// <summary>
        /// Returns IDICommonService from DI.App.Core.
        /// </summary>
        public static IDICommonService GetDICommonService(Context ctx)
        {
            return GetService<IDICommonService>(ctx);
        }
        /// <summary>
        /// Returns IDIEquipmentService from DI.App.Core.
        /// </summary>
        public static IDIEquipmentService GetDIEquipmentService(Context ctx)
        {
            return GetService<IDIEquipmentService>(ctx);
        }
        /// <summary>
        /// Returns IDispatchDetailService, mapped to DispatchDetailService in SFC.App.Core.
        /// </summary>
        public static IDispatchDetailService GetDispatchDetailService(Context ctx)
        {
            return GetService<IDispatchDetailService>(ctx);
        }

        /// <summary>
        /// Returns IMoBillSplitService from the MoBillSplit namespace of PRD.App.Core.
        /// </summary>
        public static IMoBillSplitService GetMoBillSplitService(Context ctx)
        {
            return GetService<IMoBillSplitService>(ctx);
        }

        /// <summary>
        /// Returns IBomQueryCostService, mapped to BomQueryCostService in ENG.App.Core.
        /// </summary>
        public static IBomQueryCostService GetBomQueryCostService(Context ctx)
        {
            return GetService<IBomQueryCostService>(ctx);
        }


        /// <summary>
        /// Returns ISUBReqOrderSplitService from the SUBReqOrderSplit namespace of SUB.App.Core.
        /// </summary>
        public static ISUBReqOrderSplitService GetSUBReqOrderSplitService(Context ctx)
        {
            return GetService<ISUBReqOrderSplitService>(ctx);
        }

        /// <summary>
        /// Returns IOEECalculateService, whose class sits under OEECalculate.Framework in
        /// SFC.App.Core.
        /// </summary>
        public static IOEECalculateService GetOEECalculateService(Context ctx)
        {
            return GetService<IOEECalculateService>(ctx);
        }

        /// <summary>
        /// Returns ISFSLoginPLService from the Service namespace of SFS.App.Core.
        /// </summary>
        public static ISFSLoginPLService GetSFSLoginPLService(Context ctx)
        {
            return GetService<ISFSLoginPLService>(ctx);
        }
        /// <summary>
        /// Returns ISFSCacheManagerService from the Service namespace of SFS.App.Core.
        /// </summary>
        public static ISFSCacheManagerService GetSFSCacheManagerService(Context ctx)
        {
            return GetService<ISFSCacheManagerService>(ctx);
        }

        /// <summary>
        /// Returns ISFSOfflineService from the Service namespace of SFS.App.Core.
        /// </summary>
        public static ISFSOfflineService GetSFSOfflineService(Context ctx)
        {
            return GetService<ISFSOfflineService>(ctx);
        }

        /// <summary>
        /// Returns the SFC contract IExportLogService, whose class comes from the Mobile.App.Core
        /// assembly rather than SFC.App.Core.
        /// </summary>
        public static IExportLogService GetExportLogService(Context ctx)
        {
            return GetService<IExportLogService>(ctx);
        }
        /// <summary>
        /// Returns IOperUnitConvertService, mapped to OperUnitConvertService in SFC.App.Core.
        /// </summary>
        public static IOperUnitConvertService GetOperUnitConvertService(Context ctx)
        {
            return GetService<IOperUnitConvertService>(ctx);
        }

        /// <summary>
        /// Returns the Common ILicenseVerifierService, whose class is registered in the
        /// SFC.App.Core assembly.
        /// </summary>
        public static ILicenseVerifierService GetLicenseVerifierService(Context ctx)
        {
            return GetService<ILicenseVerifierService>(ctx);
        }

        /// <summary>
        /// Returns IMoDirectSendingService from the MoDirectSending namespace of PRD.App.Core.
        /// </summary>
        public static IMoDirectSendingService GetMoDirectSendingService(Context ctx)
        {
            return GetService<IMoDirectSendingService>(ctx);
        }

        /// <summary>
        /// Returns ITraceMtrlQueryService from the TraceMtrlQuery namespace of PRD.App.Core.
        /// </summary>
        public static ITraceMtrlQueryService GetTraceMtrlQueryService(Context ctx)
        {
            return GetService<ITraceMtrlQueryService>(ctx);
        }

        /// <summary>
        /// Returns IProScheduleTrackService from the ProScheduleTrack namespace of PRD.App.Core.
        /// </summary>
        public static IProScheduleTrackService GetProScheduleTrackService(Context ctx)
        {
            return GetService<IProScheduleTrackService>(ctx);
        }

        /// <summary>
        /// Returns ISubstitutionSynBogaldeRo, whose class sits in the SynBOM namespace of
        /// ENG.App.Core.
        /// </summary>
        public static ISubstitutionSynBogaldeRo GetSubstitutionSynBogaldeRo(Context ctx)
        {
            return GetService<ISubstitutionSynBogaldeRo>(ctx);
        }

        /// <summary>
        /// Has no Get prefix but behaves like the other getters; it returns
        /// IBomModifyLogConfigService from the BomModifyLog namespace.
        /// </summary>
        public static IBomModifyLogConfigService BomModifyLogConfigService(Context ctx)
        {
            return GetService<IBomModifyLogConfigService>(ctx);
        }

        /// <summary>
        /// Has no Get prefix; it returns IBomModifyLogService from the BomModifyLog namespace of
        /// ENG.App.Core.
        /// </summary>
        public static IBomModifyLogService BomModifyLogService(Context ctx)
        {
            return GetService<IBomModifyLogService>(ctx);
        }

        /// <summary>
        /// Has no Get prefix; it returns IMoSchedulingService from the MoScheduling namespace of
        /// PRD.App.Core.
        /// </summary>
        public static IMoSchedulingService MoSchedulingService(Context ctx)
        {
            return GetService<IMoSchedulingService>(ctx);
        }

        /// <summary>
        /// Returns ITempCalService, mapped to TempCalService in ENG.App.Core.
        /// </summary>
        public static ITempCalService GetTempCalService(Context ctx)
        {
            return GetService<ITempCalService>(ctx);
        }

        /// <summary>
        /// Has no Get prefix; it returns IMoSchedulDetailService from the MoSchedulDetailRpt
        /// namespace of PRD.App.Core.
        /// </summary>
        public static IMoSchedulDetailService MoSchedulDetailService(Context ctx)
        {
            return GetService<IMoSchedulDetailService>(ctx);
        }

        /// <summary>
        /// Has no Get prefix; it returns ISrcOrderScheduleService from the SrcOrderSchedule
        /// namespace of PRD.App.Core.
        /// </summary>
        public static ISrcOrderScheduleService SrcOrderScheduleService(Context ctx)
        {
            return GetService<ISrcOrderScheduleService>(ctx);
        }


        /// <summary>
        /// Resolves ITransSendMessageTestService by its assembly-qualified name, the same way as
        /// every other getter.
        /// </summary>
        public static ITransSendMessageTestService GetITransSendMessageTestService(Context ctx)
        {
            return GetService<ITransSendMessageTestService>(ctx);
        }
        /// <summary>
        /// Returns IBaseActivityEditService, mapped to BaseActivityEditService in ENG.App.Core.
        /// </summary>
        public static IBaseActivityEditService GetBaseActivityEditService(Context ctx)
        {
            return GetService<IBaseActivityEditService>(ctx);
        }

        /// <summary>
        /// 文件导入服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ISFSFileImportService GetFIleImportService(Context ctx)
        {
            // Resolves ISFSFileImportService from the Service namespace of SFS.App.Core; the
            // method name is spelled GetFIleImportService.
            return GetService<ISFSFileImportService>(ctx);
        }

        /// <summary>
        /// Resolves IWarnParseService by its assembly-qualified name, the same way as every other
        /// getter.
        /// </summary>
        public static IWarnParseService GetIWarnParseService(Context ctx)
        {
            return GetService<IWarnParseService>(ctx);
        }

        /// <summary>
        /// Returns IOperationTransferService, mapped to OperationTransferService in SFC.App.Core.
        /// </summary>
        public static IOperationTransferService GetIOperationTransferService(Context ctx)
        {
            return GetService<IOperationTransferService>(ctx);
        }

        /// <summary>
        /// Has no Get prefix; it returns IPlnBillListQueryService from the PlanBillListQuery
        /// namespace of PLN.App.Core.
        /// </summary>
        public static IPlnBillListQueryService PlnBillListQueryService(Context ctx)
        {
            return GetService<IPlnBillListQueryService>(ctx);
        }

        /// <summary>
        /// Same contract as GetSUBPickMtrService above; both resolve ISUBPickMtrlService through
        /// the one registered entry.
        /// </summary>
        public static ISUBPickMtrlService GetSUBPickMtrlService(Context ctx)
        {
            return GetService<ISUBPickMtrlService>(ctx);
        }

        /// <summary>
        /// Returns IMultiLineMoScheduleService from the MultiLineMoScheduling namespace of
        /// PRD.App.Core.
        /// </summary>
        public static IMultiLineMoScheduleService GetMultiLineMoScheduleService(Context ctx)
        {
            return GetService<IMultiLineMoScheduleService>(ctx);
        }

        /// <summary>
        /// Returns ISubReqOrderReserveService from the SubReqOrderRerserve namespace of
        /// SUB.App.Core.
        /// </summary>
        public static ISubReqOrderReserveService GetSubReqOrderReserveService(Context ctx)
        {
            return GetService<ISubReqOrderReserveService>(ctx);
        }

        /// <summary>
        /// Returns IMoReserveService from the MoRerserve namespace of PRD.App.Core.
        /// </summary>
        public static IMoReserveService GetMoReserveService(Context ctx)
        {
            return GetService<IMoReserveService>(ctx);
        }

        /// <summary>
        /// Returns the PRD ISetOfFeedMtrService; the SUB counterpart is returned by
        /// GetSUBSetOfFeedMtrService.
        /// </summary>
        public static ISetOfFeedMtrService GetSetOfFeedMtrService(Context ctx)
        {
            return GetService<ISetOfFeedMtrService>(ctx);
        }

        /// <summary>
        /// Returns ISetOfPickMtrService, mapped to SetOfPickMtrService in PRD.App.Core.
        /// </summary>
        public static ISetOfPickMtrService GetSetOfPickMtrService(Context ctx)
        {
            return GetService<ISetOfPickMtrService>(ctx);
        }

        /// <summary>
        /// Returns IMulScheduleIssueService, mapped to MulScheduleIssueService in PRD.App.Core.
        /// </summary>
        public static IMulScheduleIssueService GetMulScheduleIssueService(Context ctx)
        {
            return GetService<IMulScheduleIssueService>(ctx);
        }

        /// <summary>
        /// Returns IScheduleReserveService, mapped to ScheduleReserveService in PRD.App.Core.
        /// </summary>
        public static IScheduleReserveService GetScheduleReserveService(Context ctx)
        {
            return GetService<IScheduleReserveService>(ctx);
        }

        /// <summary>
        /// Returns IPDAPrintService, mapped to PDAPrintService in SFC.App.Core.
        /// </summary>
        public static IPDAPrintService GetPDAPrintService(Context ctx)
        {
            return GetService<IPDAPrintService>(ctx);
        }

        /// <summary>
        /// Returns ILadderLossService, mapped to LadderLossService in ENG.App.Core.
        /// </summary>
        public static ILadderLossService GetLadderLossService(Context ctx)
        {
            return GetService<ILadderLossService>(ctx);
        }

        /// <summary>
        /// Returns IMoBatchEditService from the MoBatchEdit namespace of PRD.App.Core.
        /// </summary>
        public static IMoBatchEditService GetMoBatchEditService(Context ctx)
        {
            return GetService<IMoBatchEditService>(ctx);
        }

        /// <summary>
        /// Has no Get prefix; it returns IMultiLineSubReqScheduleService from the
        /// MultiLineSubReqScheduling namespace of SUB.App.Core.
        /// </summary>
        public static IMultiLineSubReqScheduleService MultiLineSubReqScheduleService(Context ctx)
        {
            return GetService<IMultiLineSubReqScheduleService>(ctx);
        }

        /// <summary>
        /// Returns the PLN IPCPlatForgaldeRo from the PCPlatForm namespace of PLN.App.Core.
        /// </summary>
        public static IPCPlatForgaldeRo GetPCPlatForgaldeRo(Context ctx)
        {
            return GetService<IPCPlatForgaldeRo>(ctx);
        }

        /// <summary>
        /// Returns IFixWriteBackService from the FixWriteBack namespace of SFC.App.Core.
        /// </summary>
        public static IFixWriteBackService GetFixWriteBackService(Context ctx)
        {
            return GetService<IFixWriteBackService>(ctx);
        }

        /// <summary>
        /// Returns ISUBSetOfFeedMtrService, mapped to SUBSetOfFeedMtrService in SUB.App.Core.
        /// </summary>
        public static ISUBSetOfFeedMtrService GetSUBSetOfFeedMtrService(Context ctx)
        {
            return GetService<ISUBSetOfFeedMtrService>(ctx);
        }
        /// <summary>
        /// Returns IOperOutGroupService, mapped to OperOutGroupService in SFC.App.Core.
        /// </summary>
        public static IOperOutGroupService GetOperOutGroupService(Context ctx)
        {
            return GetService<IOperOutGroupService>(ctx);
        }

        /// <summary>
        /// Returns IMasterPlanApprovalService from the MasterPlanApproval namespace of
        /// PLN.App.Core; like the other getters, it throws instead of returning null.
        /// </summary>
        public static IMasterPlanApprovalService GetMasterPlanApprovalService(Context ctx)
        {
            return GetService<IMasterPlanApprovalService>(ctx);
        }
        #endregion

    }
}
