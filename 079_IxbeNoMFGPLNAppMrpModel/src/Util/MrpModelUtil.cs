/*
 * Builds and prepares MRP calculation runs from configuration data. It loads a business model,
 * reads semicolon-separated type names from its entries, creates logic units, data policies and
 * compute plug-ins by reflection, and registers the services a run needs. All state is shared
 * through the container behind serviceProvider: the MrpGlobalDataContext, the
 * MrpComputePlugInProxy and the IMrpProgressObject. CreateDSLogicUnit builds a calculation bill in
 * memory, prepares its environment, saves it, then loads plug-ins and units. CreateMrpLogicUnit
 * starts from an existing bill. Either way, MrpGlobalDataContext must already be registered before
 * RegisterDataModelPlugIn runs, because that method uses it without a null check.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.MrpModel;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Threading;
using PlanAreaOption = IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView.PlanAreaOption;
using Enu_MrpCalcBillStatus = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpCalcBillStatus;
using Enu_ModelRunMode = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_ModelRunMode;
using Enu_MrpLogClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogClass;
using Enu_MrpLogDetailClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogDetailClass;

namespace IxbeNo.MFG.PLN.App.MrpModel.Util
{
    /// <summary>
    /// 运算引擎帮助类，提供MRP运算引擎所需的数据
    /// </summary>
    public static class MrpModelUtil
    {
        #region 轻量化MRP的运算引擎初始化

        /// <summary>
        /// 轻量化MRP运算
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialIds">物料ID</param>
        /// <param name="demandOrgIds">需求组织</param>
        /// <param name="supplyOrgIds">组织范围</param>
        /// <param name="option"></param>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public static IList<IMrpLogicUnit> CreateDSLogicUnit(Context ctx, IEnumerable<long> materialIds, IEnumerable<long> demandOrgIds, IEnumerable<long> supplyOrgIds,
          OperateOption option, IExtendServiceProvider serviceProvider, bool IsFromPlanWorkBench = true)
        {
            #region 构造计算单
            // Loads the calculation bill metadata and creates an empty bill from its dynamic type,
            // then wraps it in the MrpCalcBillView view.
            FormMetadata formMetaCalc = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_MRPCALCBILL");
            MrpCalcBillView mrpCalcData = (MrpCalcBillView)new DynamicObject(formMetaCalc.BusinessInfo.GetDynamicObjectType());

            string interactionId;
            // The "computerId" option is required. Without it the method returns null before
            // anything is registered or saved, so callers must handle a null result.
            if (!option.TryGetVariableValue<string>("computerId", out interactionId)) return null;

            // The interaction id becomes the bill's primary key, and each compute row below also
            // uses it as its ComputeId.
            mrpCalcData.Id = interactionId;

            FormMetadata formMetaModel = AppMetadataContext.LoadWithNoVerCheck(ctx, "MRP_BUSINESSMODEL");

            MrpModelView modelData = null;

            // The business model is located through a data map id rather than read from the bill,
            // so this path always uses the model mapped to BillId_STD_DS_ALG.
            modelData = (MrpModelView)MFGBillFieldLinkUtil.LoadDataMapObject(ctx, "MRP_BUSINESSMODEL", MFGDataMapIdConst.T_MRP_BIZMODEL.BillId_STD_DS_ALG);

            mrpCalcData.MrpModelId_Id = modelData.Id;
            // Both the MPS and MRP plan flags are switched on for this bill.
            mrpCalcData.IsMpsPlan = true;
            mrpCalcData.IsMrpPlan = true;
            mrpCalcData.BillNo = "DS000001";
            // The status is stored as the enum's integer written as a decimal string.
            // InitDSDataEnv later overwrites it with the running status.
            mrpCalcData.Status = ((int)Enu_MrpCalcBillStatus.KdReady).ToString("D");
            

            #endregion

            #region 方案设置
            FormMetadata schemaMataEntry = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_PLANSCHEME");
            var areaEntry = schemaMataEntry.BusinessInfo.GetEntryEntity("FPlanAreaEntity");
            // Plan area rows are built against the entry type of the plan scheme form. The
            // collection has no parent object.
            var areaList = new DynamicObjectCollection(areaEntry.DynamicObjectType, null);
            // Every demand organization is paired with every supply organization. For example, 2
            // demand ids and 3 supply ids give 6 area rows. If either sequence is empty, no rows
            // are produced.
            foreach (var demandId in demandOrgIds)
            {
                foreach (var suplayId in supplyOrgIds)
                {
                    var planArea = (PlanAreaOption)new DynamicObject(areaEntry.DynamicObjectType);
                    planArea.DemandOrgId_Id = demandId;
                    planArea.SupplyOrgId_Id = suplayId;
                    areaList.Add(planArea);
                }
            }
            #endregion

            #region 运算环境初始化
            // The default scheme is resolved for the area rows built above, and the workbench flag
            // is passed through unchanged.
            DynamicObject defaultSchema = AppServiceContext.GetService<IPlanSchemaService>().LoadDefaultSchemaData(ctx, areaList, IsFromPlanWorkBench);

            // Adds one compute row per material id, each linked to the bill id. Duplicate ids
            // produce duplicate rows.
            foreach (var pid in materialIds)
            {
                MrpCalcBillView.ComputeData m = mrpCalcData.ComputeDataList.AddNew();
                m.RelationMaterialId_Id = pid;
                m.ComputeId = mrpCalcData.Id;
            }

            #region 运算进程注册依赖服务

            // The registrations below go into the container that serviceProvider exposes, and
            // later GetService calls in this class read from it.
            var serviceContainer = serviceProvider.GetService<IServiceContainer>();
            // 提前将需求物料记录在上下文环境中
            serviceContainer.AddService(typeof(DSGlobalDataContext), new DSGlobalDataContext() { MaterialIds = materialIds.ToList() });
            // Registers MrpGlobalDataContext and MrpComputePlugInProxy, then saves the bill. This
            // must come before RegisterDataModelPlugIn, which reads both objects from the
            // provider.
            InitDSDataEnv(ctx, mrpCalcData, defaultSchema, option, serviceProvider);
            #endregion

            #region 运算进程流程加载
            // Plug-ins are registered before the logic units are created, so units initialized in
            // LoadMrpLogicUnits find them already attached to the global context.
            RegisterDataModelPlugIn(ctx, modelData, serviceProvider);//注册业务模型插件到 上下文中
            IList<IMrpLogicUnit> optimizeArithmeticUnits = LoadMrpLogicUnits(modelData, serviceProvider);
            #endregion ;

            #endregion

            // The list is empty when no configured type name resolves to a usable logic unit.
            return optimizeArithmeticUnits;
        }


        #endregion

        #region 运算进程前的解析和初始化

        /// <summary>
        /// MRP运算进程初始化
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpDataObject">运算数据对象</param>
        /// <param name="option">运算备选项</param>
        /// <param name="serviceProvider">服务容器</param>
        /// <returns>按序号排序并构造了Progress</returns>
        public static IList<IMrpLogicUnit> CreateMrpLogicUnit(Context ctx,
            DynamicObject mrpDataObject, OperateOption option, IExtendServiceProvider serviceProvider, DynamicObject schemaData = null)
        {

            // This metadata supplies the dynamic type for the cached load by model id in the else
            // branch.
            FormMetadata formMetaModel = AppMetadataContext.LoadWithNoVerCheck(ctx, "MRP_BUSINESSMODEL");
            MrpModelView modelData = null;

            // 计算单未指定业务模型时加载标准业务模型，否则按业务模型ID加载
            #region 逻辑2018-02-07

            if (((MrpCalcBillView)mrpDataObject).MrpModelId_Id == 0)
            {
                modelData = (MrpModelView)MFGBillFieldLinkUtil.LoadDataMapObject(ctx, "MRP_BUSINESSMODEL", MFGDataMapIdConst.T_MRP_BIZMODEL.BillId_STD_MRP_ALG);
            }
            else
            {
                // The cached load returns at most one object here. FirstOrDefault yields null when
                // the id matches nothing.
                modelData = (MrpModelView)MFGDataManagerUtil.LoadDataWithCache(ctx, new object[]
                {
                    ((MrpCalcBillView)mrpDataObject).MrpModelId_Id
                },
                  formMetaModel.BusinessInfo.GetDynamicObjectType(), true).FirstOrDefault();
            }

            #endregion

            // A model missing from both lookups is passed to the abort helper with the
            // model-not-found error id.
            if (modelData == null)
            {
                MrpServiceContainerUtil.ThrowAbortedException(serviceProvider, MFGErrorIdConst.PLNErrorId.MrpModelNotFoundError);
            }
            ((MrpCalcBillView)mrpDataObject).MrpModelId_Id = modelData.Id;
            // The chosen model's id is written back to the bill. Then plug-ins are attached and
            // the ordered logic units are returned, following the same sequence as the other entry
            // point.
            RegisterDataModelPlugIn(ctx, modelData, serviceProvider);//注册业务模型插件到 上下文中
            return LoadMrpLogicUnits(modelData, serviceProvider);
        }



        /// <summary>
        /// 根据MrpModelView模型数据加载运算逻辑单元
        /// </summary>
        /// <param name="mrpModelDataView">业务模型数据</param>
        /// <param name="serviceProvider">服务容器</param>
        /// <returns>按序号排序并构造了Progress</returns>
        private static IList<IMrpLogicUnit> LoadMrpLogicUnits(MrpModelView mrpModelDataView, IExtendServiceProvider serviceProvider)
        {
            // The progress object is shared through the container. Clearing it means loading again
            // on the same provider does not keep units from an earlier load.
            var progressObject = serviceProvider.GetService<IMrpProgressObject>();
            progressObject.ProgressItems.Clear();


            IList<IMrpLogicUnit> optimizeArithmeticUnits = new List<IMrpLogicUnit>();
            IMrpLogicUnit logicUnit;

            // Entries are handled in ascending Order, so the returned units and progress items
            // follow that order.
            foreach (MrpModelView.MrpModelEntry entry in mrpModelDataView.MrpModelEntryList.OrderBy(o => o.Order))
            {
                logicUnit = null;
                // Splits on both the ASCII and the full-width semicolon. For example,
                // "A.X,Asm;B.Y,Asm" yields two units, and both are initialized with the same
                // LogicUnitId_Id.
                String[] mrpLogicUnits = entry.LogicUnitId.LogicUnit.Split(new[] { ';', '；' });

                foreach (string mrpLogic in mrpLogicUnits)
                {
                    // Blank segments, such as those left by a trailing separator, are skipped.
                    if (!mrpLogic.IsNullOrEmptyOrWhiteSpace())
                    {
                        try
                        {
                            // TypesContainer resolves the type name. A null result skips the
                            // segment and writes no log entry.
                            var type = TypesContainer.GetOrRegister(mrpLogic);
                            if (type != null)
                            {
                                // The type needs a public parameterless constructor. If an
                                // instance does not implement IMrpLogicUnit, the `as` cast gives
                                // null, a log entry is written, and the segment is skipped.
                                logicUnit = Activator.CreateInstance(type) as IMrpLogicUnit;
                                if (logicUnit == null)
                                {
                                    serviceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager.LoadKDString("算法逻辑单元创建失败:逻辑实现类{0}未继承自{1}", "015095000003089", SubSystemType.MFG), mrpLogic,
                                        typeof(AbstractMrpLogicUnit).AssemblyQualifiedName),
                                        Enu_MrpLogClass.CreateOptimizeArithmeticUnit, Enu_MrpLogDetailClass.CalBill_CreateOptimizeArithmeticError_ComputeFailMsg);
                                    continue;
                                }
                                // 设置算法逻辑单元主数据Id和服务容器
                                logicUnit.InitializeContext(entry.LogicUnitId_Id, serviceProvider);
                                // The unit is kept only after InitializeContext has given it its
                                // logic unit id and the service provider.
                                optimizeArithmeticUnits.Add(logicUnit);
                                // The `as` cast yields null for a unit that is not an
                                // IMrpProgressObject, and that value is what gets added to the
                                // progress list.
                                progressObject.ProgressItems.Add(logicUnit as IMrpProgressObject);// 初始化运行进度
                                // For units derived from AbstractMrpLogicUnit, the child progress
                                // list is rebuilt from the unit's current DataPolicies, in the
                                // same order.
                                if (logicUnit is AbstractMrpLogicUnit)
                                {
                                    (logicUnit as AbstractMrpLogicUnit).ProgressItems.Clear();
                                    foreach (IMrpDataPolicy dataPolicy in (logicUnit as AbstractMrpLogicUnit).DataPolicies)
                                    {
                                        (logicUnit as AbstractMrpLogicUnit).ProgressItems.Add(dataPolicy as IMrpProgressObject);
                                    }
                                }
                            }
                        }
                        catch (FileLoadException ex)
                        {
                            // Only FileLoadException is caught here. Its message and stack trace
                            // are logged and the loop continues. Any other exception leaves the
                            // method.
                            serviceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager.LoadKDString("算法逻辑单元创建失败:{0};{1}", "015095000003090", SubSystemType.MFG),
                                mrpLogic, ex.Message + ex.StackTrace),
                                Enu_MrpLogClass.CreateOptimizeArithmeticUnit, Enu_MrpLogDetailClass.CalBill_CreateOptimizeArithmeticError_ComputeFailMsg);
                        }
                    }
                }
            }
            // Units appear in entry order, and within an entry in the order of their type names.
            return optimizeArithmeticUnits;
        }

        #endregion

        #region 初始化计算过程的数据环境源

        /// <summary>
        /// 校验计算单数据并保存计算单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpDataObject"></param>
        /// <param name="option"></param>
        /// <param name="serviceProvider"></param>
        public static void InitMrpDataEnv(Context ctx,
            DynamicObject mrpDataObject, OperateOption option, IExtendServiceProvider serviceProvider)
        {
            var serviceContainer = serviceProvider.GetService<IServiceContainer>(); //总服务容器
            // MrpGlobalDataContext must already be registered, because SaveMrpCalBillData reads
            // its metadata container and table name.
            var mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();

            IMrpValidationService validationService = AppServiceContext.GetMFGService<IMrpValidationService>();// 数据处理服务接口
            // The bill is validated together with the run options. A failed result goes to the
            // abort helper before the bill is saved.
            var validateResult = validationService.ValidateMrpDataObject(ctx, mrpDataObject, option);// 保存对单据的检查
            if (!validateResult.IsSuccess)
            {
                MrpServiceContainerUtil.ThrowAbortedException(serviceProvider, MFGErrorIdConst.PLNErrorId.MrpDataValidationError);
            }
            // Persists the bill, assigning its primary key if it has none, and updates the compute
            // data table.
            SaveMrpCalBillData(ctx, mrpDataObject, mrpGlobalDataContext);
        }

        /// <summary>
        /// 注册MRP运算所需的服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="option"></param>
        /// <param name="serviceProvider"></param>
        public static void RegisterMrpService(Context ctx, OperateOption option, IExtendServiceProvider serviceProvider)
        {
            var serviceContainer = serviceProvider.GetService<IServiceContainer>(); //总服务容器
            var mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();

            #region 预留关系服务注册
            IReserveLinkService reserveLinkService;
            IReserveLinkQueryService reserveLinkQueryService = null;

            // A simulated run uses simulated reserve-link services, and the query service is built
            // from the global context's reserve-link metadata. Only the non-simulated branch
            // registers the forecast service.
            if (mrpGlobalDataContext.IsSimMrp)
            {
                reserveLinkService = AppServiceContext.GetMFGService<IReserveLinkService>()
                   .GetSimReserveLinkService(ctx, serviceProvider);
                reserveLinkQueryService = AppServiceContext.GetMFGService<IReserveLinkQueryService>()
                    .GetSimReserveLinkQueryService(ctx, mrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMeta);
            }
            else
            {
                serviceContainer.AddService(typeof(IPlanForecastService), AppServiceContext.GetService<IPlanForecastService>());
                reserveLinkService = AppServiceContext.GetMFGService<IReserveLinkService>();
                reserveLinkQueryService = AppServiceContext.GetMFGService<IReserveLinkQueryService>();
            }
            // Whichever branch ran, both reserve-link services are registered under their
            // interface types, so consumers do not need to know which kind they got.
            serviceContainer.AddService(typeof(IReserveLinkService), reserveLinkService);
            serviceContainer.AddService(typeof(IReserveLinkQueryService), reserveLinkQueryService);
            #endregion

            #region 运算插件注册

            // Each MFG service is registered under its interface type, so code holding the
            // provider can resolve it by that type.
            serviceContainer.AddService(typeof(IBomCheckService), AppServiceContext.GetMFGService<IBomCheckService>());

            serviceContainer.AddService(typeof(IMrpAdjustService), AppServiceContext.GetMFGService<IMrpAdjustService>());

            serviceContainer.AddService(typeof(IPriorityCalcService), AppServiceContext.GetMFGService<IPriorityCalcService>());
            serviceContainer.AddService(typeof(IMrpDSDataService), AppServiceContext.GetMFGService<IMrpDSDataService>());
            #endregion

            #region 日历服务注册

            serviceContainer.AddService(typeof(ICalendarService), AppServiceContext.ENGService.CalendarService);
            #endregion

            #region 算法流程服务注册

            // Each registration creates a new CancellationTokenSource, which becomes the single
            // token source shared by everything that resolves it from this container.
            serviceContainer.AddService(typeof(CancellationTokenSource), new CancellationTokenSource());
            #endregion

            // The custom policy comes from a factory that takes the context. RegisterDSMrpService
            // registers the same service.
            serviceContainer.AddService(typeof(IMRPCustomizePolicy), MrpDynamicPolicyFactory.GetMrpCustomizePolicy(ctx));

            // 注册MRP元数据上下文对象
            var currentMetaDataContext = MrpMetadataContext.Instance(ctx);
            // The same metadata context object is both registered in the container and stored on
            // the global context, so both ways of reaching it return one instance.
            serviceContainer.AddService(typeof(MrpMetadataContext), currentMetaDataContext);
            mrpGlobalDataContext.mrpMetadataContext = currentMetaDataContext;
            //设置库存对象备选项
            mrpGlobalDataContext.InitDSMatchOption();
            // The proxy starts out empty. RegisterDataModelPlugIn later fills it, so this
            // registration has to happen first for plug-ins to reach it.
            MrpComputePlugInProxy mrpComPlugInProxy = new MrpComputePlugInProxy();
            serviceContainer.AddService(typeof(MrpComputePlugInProxy), mrpComPlugInProxy);

            // These plug-ins and the strategy provider receive the provider itself, so they can
            // resolve the services registered above.
            var bomExpandServicePlugIn = new MrpTransferDSBomExpandServicePlugIn(serviceProvider);
            serviceContainer.AddService(typeof(MrpTransferDSBomExpandServicePlugIn), bomExpandServicePlugIn);

            var getLinkMtrlBomExpandServicePlugIn = new MrpGetLinkMtrlBomExpandServicePlugIn(serviceProvider);
            serviceContainer.AddService(typeof(MrpGetLinkMtrlBomExpandServicePlugIn), getLinkMtrlBomExpandServicePlugIn);

            SubStrategyProvider subStrategyProvider = new SubStrategyProvider(serviceProvider);
            serviceContainer.AddService(typeof(SubStrategyProvider), subStrategyProvider);
        }

        /// <summary>
        /// Only the custom policy is registered on this path. InitDSDataEnv registers the other
        /// services the run uses.
        /// </summary>
        public static void RegisterDSMrpService(Context ctx, OperateOption option, IExtendServiceProvider serviceProvider)
        {
            var serviceContainer = serviceProvider.GetService<IServiceContainer>(); //总服务容器
            serviceContainer.AddService(typeof(IMRPCustomizePolicy), MrpDynamicPolicyFactory.GetMrpCustomizePolicy(ctx));
            return;
        }


        #endregion

        #region 初始化计算必须要的字段

        /// <summary>
        /// 对计划单的计算时间进行初始化
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpDataObject"></param>
        /// <param name="sysDate"></param>
        public static void InitMrpDateField(Context ctx, DynamicObject mrpDataObject, DateTime sysDate)
        {
            // 时间相关的属性初始化
            #region 设置时间边界
            MrpCalcBillView mrpCalcData = (MrpCalcBillView)mrpDataObject;
            // The scheme is loaded by the bill's plan scheme id. It is used only to work out a
            // replacement end date.
            DynamicObject schemaData = AppServiceContext.GetService<IPlanSchemaService>().LoadSchemaData(ctx,
                mrpCalcData.PlanSchemaId_Id);
            // The start date always becomes the system date. An existing end date is kept only if
            // it is set and not earlier than the start.
            mrpCalcData.StartDate = sysDate;
            // 结束日期为空或早于系统日期时，按计划展望期重新计算
            if (mrpCalcData.EndDate.IsNullOrEmpty() || mrpCalcData.EndDate < sysDate)
            {
                // For example, a scheme horizon of 2 in unit "W" with sysDate 10 March gives an
                // end date of 24 March.
                mrpCalcData.EndDate = CalPlanEndTime(ctx, sysDate, schemaData);
            }
            // The form id and the running status are set here, so the bill is marked as running
            // once its dates are fixed.
            mrpCalcData.FFormId = "PLN_MRPCALCBILL";
            mrpCalcData.Status = ((int)Enu_MrpCalcBillStatus.KdRunning).ToString("D");
            #endregion
        }

        #endregion

        #region 初始化计算过程的各进程所使用的中转数据或动态服务

        /// <summary>
        /// DS中初始化计算过程的数据环境源
        /// 主要来初始化备选项、全局服务容器、日期范围等运行所需要的基本数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpDataObject"></param>
        /// <param name="schemaDataObject"></param>
        /// <param name="option"></param>
        /// <param name="serviceProvider"></param>
        private static void InitDSDataEnv(Context ctx, DynamicObject mrpDataObject, DynamicObject schemaDataObject, OperateOption option, IExtendServiceProvider serviceProvider)
        {
            // One system date serves as both the bill's start date and the date given to the
            // global context.
            DateTime sysDate = AppServiceContext.GetSysDate(ctx);
            MrpCalcBillView mrpCalcData = (MrpCalcBillView)mrpDataObject;
            mrpCalcData.StartDate = sysDate;
            //当前的结束时间设置始终为系统的最大时间
            mrpCalcData.EndDate = Kingdee.BOS.KDTimeZone.MaxSystemDateTime;
            // The form id and the running status match what InitMrpDateField sets on the other
            // path.
            mrpCalcData.FFormId = "PLN_MRPCALCBILL";
            mrpCalcData.Status = ((int)Enu_MrpCalcBillStatus.KdRunning).ToString("D");

            IServiceContainer serviceContainer = serviceProvider.GetService<IServiceContainer>();// 能够获取的服务容器
            // Registering Context lets any service resolve it from the provider instead of
            // receiving it as an argument.
            serviceContainer.AddService(typeof(Context), ctx);

            // The global context is built from the bill, the system date and the options, and the
            // scheme supplied by the caller is attached. Its run mode is set to the normal MRP run
            // mode.
            MrpGlobalDataContext mrpGlobalDataContext = new MrpGlobalDataContext(ctx, mrpDataObject, sysDate, option);
            mrpGlobalDataContext.SetSchemeData(schemaDataObject);
            mrpGlobalDataContext.RunMode = Enu_ModelRunMode.KdRunMrp;
            serviceContainer.AddService(typeof(MrpGlobalDataContext), mrpGlobalDataContext);
            // These registrations are a subset of RegisterMrpService. This path registers no
            // reserve-link, adjustment, forecast or substitution strategy services.
            serviceContainer.AddService(typeof(IBomCheckService), AppServiceContext.GetMFGService<IBomCheckService>());
            serviceContainer.AddService(typeof(IPriorityCalcService), AppServiceContext.GetMFGService<IPriorityCalcService>());
            serviceContainer.AddService(typeof(IMrpDSDataService), AppServiceContext.GetMFGService<IMrpDSDataService>());

            serviceContainer.AddService(typeof(ICalendarService), AppServiceContext.ENGService.CalendarService);
            serviceContainer.AddService(typeof(CancellationTokenSource), new CancellationTokenSource());

            // As in RegisterMrpService, one metadata context instance is shared by the container
            // and the global context.
            MrpMetadataContext currentMetaDataContext = MrpMetadataContext.Instance(ctx);
            serviceContainer.AddService(typeof(MrpMetadataContext), currentMetaDataContext);
            mrpGlobalDataContext.mrpMetadataContext = currentMetaDataContext;

            // Match options are set only after the metadata context is attached to the global
            // context.
            mrpGlobalDataContext.InitDSMatchOption();

            // Creates the empty plug-in proxy that RegisterDataModelPlugIn fills after this method
            // returns.
            MrpComputePlugInProxy mrpComPlugInProxy = new MrpComputePlugInProxy();
            serviceContainer.AddService(typeof(MrpComputePlugInProxy), mrpComPlugInProxy);

            // Both bill-expansion plug-ins receive the provider, so they can resolve the services
            // registered above.
            var bomExpandServicePlugIn = new MrpTransferDSBomExpandServicePlugIn(serviceProvider);
            serviceContainer.AddService(typeof(MrpTransferDSBomExpandServicePlugIn), bomExpandServicePlugIn);

            var getLinkMtrlBomExpandServicePlugIn = new MrpGetLinkMtrlBomExpandServicePlugIn(serviceProvider);
            serviceContainer.AddService(typeof(MrpGetLinkMtrlBomExpandServicePlugIn), getLinkMtrlBomExpandServicePlugIn);

            // The bill is saved last, after the global context whose metadata and table name the
            // save uses has been registered.
            SaveMrpCalBillData(ctx, mrpDataObject, mrpGlobalDataContext);
        }

        public static void SaveMrpCalBillData(Context ctx, DynamicObject mrpDataObject, MrpGlobalDataContext mrpGlobalDataContext)
        {
            // The bill's dynamic type comes from the global context's metadata container, not from
            // the metadata loaded by the callers.
            DynamicObjectType dynamicObjectType = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetDynamicObjectType(true);

            // Assigns a primary key where the bill needs one. On the DS path the id already holds
            // the interaction id.
            AppServiceContext.DBService.AutoSetPrimaryKey(ctx, new DynamicObject[] { mrpDataObject }, dynamicObjectType);

            // The id is read after key assignment, so it reflects any key that was just generated.
            string id = mrpDataObject["Id"].ToString();

            // 提前保存计算单据
            MFGDataManagerUtil.SaveData(ctx, new[] { mrpDataObject }, dynamicObjectType);

            // After saving, rows in the global context's compute data table whose fid equals the
            // bill id get their fcomputeid set to that id. The id is passed as a string parameter.
            DBUtils.Execute(ctx, string.Format("update {0} set fcomputeid=fid where fid=@FID", mrpGlobalDataContext.T_MRP_COMPUTEDATA),
                new List<SqlParam> { new SqlParam("@FID", KDDbType.String, id) });
        }
        #endregion

        /// <summary>
        /// 初始化动态模型服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpBizModelData"></param>
        /// <param name="serviceProvider"></param>
        private static void RegisterDataModelPlugIn(Context ctx, DynamicObject mrpBizModelData, IExtendServiceProvider serviceProvider)
        {
            // 添加MRP动态插件对象
            #region 业务模型动态插件动态加入

            var mrpModelView = (MrpModelView)mrpBizModelData;
            // The global context is used without a null check further down. The proxy may be
            // absent, and that case is checked for.
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
            var mrpComPlugInProxy = serviceProvider.GetService<MrpComputePlugInProxy>();

            // With no plug-in configured, the default compute plug-in type name is written into
            // the model data itself, so later readers of MrpPlugIn also see it.
            if (string.IsNullOrWhiteSpace(mrpModelView.MrpPlugIn))
            {
                mrpModelView.MrpPlugIn = "IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.DefaultMrpComputeServicePlugIn,IxbeNo.MFG.PLN.App.MrpModel";
            }

            // Uses the same two separators as the logic unit list. Each segment goes straight to
            // type resolution.
            string[] mrpPlugIns = mrpModelView.MrpPlugIn.Split(new[] { ';', '；' });
            var plugInServices = new List<AbstractMrpComputeServicePlugIn>();
            foreach (string mrpPlugIn in mrpPlugIns)
            {
                Type type = TypesContainer.GetOrRegister(mrpPlugIn);

                if (type != null)
                {
                    // Types that resolve but do not derive from AbstractMrpComputeServicePlugIn
                    // are dropped without any log entry.
                    var plugInService = Activator.CreateInstance(type) as AbstractMrpComputeServicePlugIn;

                    if (plugInService != null)
                    {
                        plugInServices.Add(plugInService);
                    }
                }
            }

            // The list is handed to the global context, and the loop below reads the plug-ins back
            // through its MrpCalcServicePlugIns property.
            mrpGlobalDataContext.SetMrpCalcPlugIn(plugInServices);

            if (mrpGlobalDataContext.MrpCalcServicePlugIns != null)
            {
                foreach (var plugIn in mrpGlobalDataContext.MrpCalcServicePlugIns)
                {
                    // SetContext is a non-public instance method looked up by reflection on the
                    // base type. When found, it is called with the context and the provider before
                    // the plug-in is added to the proxy.
                    var method = typeof(AbstractMrpComputeServicePlugIn).GetMethod(
                        "SetContext", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                    if (method != null)
                    {
                        method.Invoke(plugIn, new object[] { ctx, serviceProvider });
                    }

                    // Each plug-in is deregistered and then registered again, so the proxy's
                    // registration is refreshed with a plug-in whose context has just been set.
                    if (mrpComPlugInProxy != null)
                    {
                        // 解除注册
                        mrpComPlugInProxy.DeregisterPlugIn(plugIn);

                        // 重新加载注册
                        mrpComPlugInProxy.RegisterPlugIn(plugIn);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 创建运算逻辑单元包中的数据策略(主数据 + 公共自定义的数据策略)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lLogicUnitId"></param>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        internal static IList<IMrpDataPolicy> CreateLogicUnitPolicies(Context ctx, long lLogicUnitId, IExtendServiceProvider serviceProvider)
        {
            // The logic unit comes from a cached load by id. If no unit matches, the result is an
            // empty policy list.
            MrpLogicView mrpLogicUnitUnitObject = (MrpLogicView)LoadMrpLogicUnit(ctx, lLogicUnitId);

            IList<IMrpDataPolicy> dataPolicies = new List<IMrpDataPolicy>();
            if (mrpLogicUnitUnitObject != null)// 逻辑单元配置
            {
                IMrpDataPolicy dataPolicy;
                // Rows are taken in ascending Order. For each row, the policies named in its
                // semicolon list come first, followed by that row's extension classes.
                foreach (var policyRow in mrpLogicUnitUnitObject.LogicUnitEntryList.OrderBy(o => o.Order))
                {
                    dataPolicy = null;
                    String[] mrpPolicyUnits = policyRow.DataPolicyId.DataPolicy.Split(new[] { ';', '；' });

                    foreach (string mrpPolicy in mrpPolicyUnits)
                    {
                        if (!mrpPolicy.IsNullOrEmptyOrWhiteSpace())
                        {
                            // Every policy created from the same row is initialized with that
                            // row's DataPolicyId_Id. Failed creations return null and are left
                            // out.
                            dataPolicy = GetInstanceOfPolicyString(serviceProvider, policyRow, mrpPolicy);
                            if (dataPolicy != null)
                            {
                                dataPolicies.Add(dataPolicy);
                            }
                        }
                    }
                    // 获取数据策略扩展类
                    InitAdditionDataPolicys(serviceProvider, policyRow, dataPolicies);
                }
            }
            return dataPolicies;
        }

        /// <summary>
        /// 通过策略下的逻辑单元Id，加载运算逻辑单元数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lLogicUnitId"></param>
        /// <returns></returns>
        internal static DynamicObject LoadMrpLogicUnit(Context ctx, long lLogicUnitId)
        {
            // Uses the logic unit form's dynamic type for a cached load of a single id. The result
            // is null when nothing matches.
            FormMetadata formMetaLogicUnit = AppMetadataContext.LoadWithNoVerCheck(ctx, "MRP_LOGICUNIT");
            return MFGDataManagerUtil.LoadDataWithCache(ctx, new object[] { lLogicUnitId }, formMetaLogicUnit.BusinessInfo.GetDynamicObjectType(), true).FirstOrDefault();
        }

        /// <summary>
        ///  获取数据策略对应的数据策略类型
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <param name="policyRow"></param>
        /// <param name="lstDataPolicies"></param>
        internal static void InitAdditionDataPolicys(IExtendServiceProvider serviceProvider, MrpLogicView.LogicUnitEntry policyRow, IList<Core.MFG.PLN.MrpModel.IMrpDataPolicy> lstDataPolicies)
        {
            // 逻辑单元配置
            if (policyRow.DataPolicyId.ClassEntityList == null || policyRow.DataPolicyId.ClassEntityList.Count() == 0)
            {
                // A policy with no extension class rows adds nothing to the list.
                return;
            }
            IMrpDataPolicy dataPolicy = null;
            //排序
            foreach (MrpLogicView.ClassEntity rowProperty in policyRow.DataPolicyId.ClassEntityList.OrderBy(o => o.Seq))
            {
                // Extension classes are added in ascending Seq order. Blank or unresolvable class
                // names produce null and are skipped.
                dataPolicy = GetInstanceOfPolicyString(serviceProvider, policyRow, rowProperty.ClassName);
                if (dataPolicy != null)
                {
                    lstDataPolicies.Add(dataPolicy);
                }
            }
        }

        /// <summary>
        /// （数据策略）通过数据策略 类型全名返回数据策略实例
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <param name="policyRow"></param>
        /// <param name="policyTypeString"></param>
        internal static IMrpDataPolicy GetInstanceOfPolicyString(IExtendServiceProvider serviceProvider, MrpLogicView.LogicUnitEntry policyRow, string policyTypeString)
        {
            IMrpDataPolicy policyOfString = null;
            // A blank type name returns null without trying to resolve it.
            if (policyTypeString.IsNullOrEmptyOrWhiteSpace())
            {
                return policyOfString;
            }
            try
            {
                // The type name is resolved in the same way as logic units and plug-ins. A null
                // type falls through and returns null without a log entry.
                Type type = TypesContainer.GetOrRegister(policyTypeString);

                if (type != null)
                {
                    // If the instance does not implement IMrpDataPolicy, the failure is logged and
                    // null is returned, so the caller leaves it out.
                    policyOfString = Activator.CreateInstance(type) as IMrpDataPolicy;
                    if (policyOfString == null)
                    {
                        serviceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager.LoadKDString("数据策略创建失败:策略实现类{0}未继承自{1}", "015095000003091", SubSystemType.MFG),
                            policyTypeString, typeof(AbstractMrpDataPolicy).AssemblyQualifiedName),
                            Enu_MrpLogClass.CreateOptimizeArithmeticUnit, Enu_MrpLogDetailClass.CalBill_CreateOptimizeArithmeticError_ComputeFailMsg);
                        return null;
                    }
                    // 设置数据策略主数据Id和服务容器
                    MrpDataPolicyContext mrpDataPolicyContext = new MrpDataPolicyContext
                    {
                        DataPolicyId = policyRow.DataPolicyId_Id
                    };

                    // The policy receives a context holding only the policy id, together with the
                    // shared service provider.
                    policyOfString.InitializeContext(mrpDataPolicyContext, serviceProvider);
                }
            }
            catch (FileLoadException ex)
            {
                // Only FileLoadException is logged and turned into a null result. Other exceptions
                // reach the caller.
                serviceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager.LoadKDString("数据策略策略创建失败:{0};{1}", "015095000003092", SubSystemType.MFG),
                    policyTypeString, ex.Message + ex.StackTrace),
                    Enu_MrpLogClass.CreateOptimizeArithmeticUnit, Enu_MrpLogDetailClass.CalBill_CreateOptimizeArithmeticError_ComputeFailMsg);
                return null;
            }
            return policyOfString;
        }

        #region MRP Helper Method
        /// <summary>
        /// 加载需求数据策略
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IEnumerable<DynamicObject> LoadMrpDemandDataPolicies(Context ctx)
        {

            // Selects policy ids whose source form is the calculation bill and whose control
            // entity is the demand entity. Column names come from the form's field metadata, not
            // from the field keys.
            FormMetadata formMetaObj = AppMetadataContext.LoadWithNoVerCheck(ctx, "MRP_DATAPOLICY");
            return MFGDataManagerUtil
                .LoadDataWithCache(ctx, formMetaObj.BusinessInfo.GetDynamicObjectType(), string.Format("select fid from {0} where {1}='{2}' and {3}='{4}'",
                "T_MRP_DATAPOLICY", formMetaObj.BusinessInfo.GetField("FSrcFormId").FieldName, "PLN_MRPCALCBILL",
                    formMetaObj.BusinessInfo.GetField("FSrcControlEntity").FieldName, "FDemandEntity"), true);
        }

        /// <summary>
        /// 加载供应数据策略
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static IEnumerable<DynamicObject> LoadMrpSupplyDataPolicies(Context ctx)
        {

            // Same query as the demand version, but filtered on the supply entity.
            FormMetadata formMetaObj = AppMetadataContext.LoadWithNoVerCheck(ctx, "MRP_DATAPOLICY"); ;

            return MFGDataManagerUtil
                .LoadDataWithCache(ctx, formMetaObj.BusinessInfo.GetDynamicObjectType(), string.Format("select fid from {0} where {1}='{2}' and {3}='{4}'",
                "T_MRP_DATAPOLICY", formMetaObj.BusinessInfo.GetField("FSrcFormId").FieldName, "PLN_MRPCALCBILL",
                    formMetaObj.BusinessInfo.GetField("FSrcControlEntity").FieldName, "FSupplyEntity"), true);
        }
        /// <summary>
        /// 获取匹配关系的目标字段
        ///     根据上下文及匹配关系获取匹配关系目标表的字段集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billLinkDataEntity"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetMappingTargetFields(Context ctx, DynamicObject billLinkDataEntity)
        {
            // Delegates directly, without a variable-processing function.
            return MrpDataPolicyUtil.GetMappingTargetFields(ctx, billLinkDataEntity);
        }

        /// <summary>
        /// 获取匹配关系的目标字段
        ///     根据上下文及匹配关系获取匹配关系目标表的字段集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billLinkDataEntity"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetMappingTargetFields(Context ctx, DynamicObject billLinkDataEntity, Func<Dictionary<string, string>, string, string> procVarFunc)
        {
            // Passes null for both the excluded field keys and the following optional argument,
            // and supplies only the variable-processing function.
            return MrpDataPolicyUtil.GetMappingTargetFields(ctx, billLinkDataEntity, null, null, procVarFunc);
        }

        /// <summary>
        /// 获取匹配关系的目标字段
        ///     根据上下文及匹配关系获取匹配关系目标表的字段集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billLinkDataEntity"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetMappingTargetFields(Context ctx, DynamicObject billLinkDataEntity, List<string> lstExceptFieldKey, Func<Dictionary<string, string>, string, string> procVarFunc)
        {
            // Passes the excluded field keys through and leaves the remaining optional argument
            // null.
            return MrpDataPolicyUtil.GetMappingTargetFields(ctx, billLinkDataEntity, lstExceptFieldKey, null, procVarFunc);
        }
        /// <summary>
        /// 拆分保存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="saveItems"></param>
        /// <param name="dt"></param>
        public static void SplitSaveData(Context ctx, IEnumerable<DynamicObject> saveItems, DynamicObjectType dt)
        {
            // Delegates to the shared split-save helper, always passing true for its final flag.
            MFGDataManagerUtil.SplitSaveData(ctx, saveItems, dt, true);
        }

        /// <summary>
        /// 根据计划方案的计划展望期计算计划结束时间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="startDate">开始时间</param>
        /// <param name="shemaData">计划方案数据</param>
        /// <returns></returns>
        public static DateTime CalPlanEndTime(Context ctx, DateTime startDate, DynamicObject shemaData)
        {
            // The end date equals startDate when the horizon is zero or the time unit is none of
            // D, W, M or Y.
            DateTime endDate = startDate;
            PlanSchemaDataView schemaView = (PlanSchemaDataView)shemaData;
            // The shema data is treated as a plan scheme view. Its horizon is a long, so the day
            // cases can use it directly.
            long planHorizon = schemaView.PlanHorizon;
            if (planHorizon != 0)
            {
                switch (schemaView.PHTimeUnit)
                {
                    case "D":
                        endDate = endDate.AddDays(planHorizon);
                        break;
                    case "W":
                        // A week is counted as 7 days. For example, a horizon of 3 weeks adds 21
                        // days.
                        endDate = endDate.AddDays(7 * planHorizon);
                        break;
                    case "M":
                        // Convert.ToInt32 throws OverflowException for horizons outside the int
                        // range. AddMonths keeps the result within the month, so 31 January plus 1
                        // month gives the last day of February.
                        endDate = endDate.AddMonths(Convert.ToInt32(planHorizon));
                        break;
                    case "Y":
                        // AddYears also keeps the result within the month, so 29 February plus 1
                        // year gives 28 February.
                        endDate = endDate.AddYears(Convert.ToInt32(planHorizon));
                        break;
                }
            }
            return endDate;
        }

        #endregion
    }
}
