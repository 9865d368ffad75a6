/*
 * Builds, filters and matches MRP supply (expected quantity) data for demand rows. The two public
 * entry methods each build a private service container, register progress, log and compute
 * services, execute the logic units, load the resulting calc record by its compute id and tear the
 * environment down in a finally block. While a run is active its container sits in a static map
 * keyed by computer id, so GetQueryProgressRate can read its progress from another call. For a
 * single demand, GetMrpSupplyData walks the supplies through organization, project number, BOM,
 * auxiliary property, substitution and date checks, then sorts accepted rows into ahead or delayed
 * lists on the demand context. IsAuxPropIdMatch, IsMtoNoMatch and IsBomIdMatch compare two values
 * using material settings read from the database; only the first caches its results.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.MrpModel;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Framework;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomView;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// Holds no instance state; the only state shared between calls is the static provider map
    /// below, keyed by computer id.
    /// </summary>
    public class MrpDSDataService : IMrpDSDataService
    {
        /// <summary>
        /// Maps a run's computer id to the service container built for that run, so
        /// GetQueryProgressRate can reach the run's progress objects from a separate call. Entries
        /// are added at the start of each run and removed by ClearQueryProgressRate during cleanup.
        /// </summary>
        private static ConcurrentDictionary<string, IExtendServiceProvider> dctMrpServiceProviderCache = new ConcurrentDictionary<string, IExtendServiceProvider>();
        /// <summary>
        /// 获取供应数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialIds"></param>
        /// <param name="demandOrgIds"></param>
        /// <param name="supplyOrgIds"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public IOperationResult GetSupplyData(Context ctx, IEnumerable<long> materialIds, IEnumerable<long> demandOrgIds, IEnumerable<long> supplyOrgIds, GetSupplyBillListOption option)
        {
            // FuncResult is set only after the whole pipeline succeeds; if any step throws, the
            // exception propagates after cleanup and nothing is returned.
            OperationResult opResult = new OperationResult();
            // A fresh container per call holds every service of this run; it is also the object
            // published in the static map and the one ClearDSRunTimeStatus tears down.
            BizServiceContainer provider = new BizServiceContainer();

            // Task progress is optional: taskItem stays null when the caller gave no taskId, and
            // every progress update below is guarded for that case.
            var strTaskId = string.Empty;
            var strComputerId = string.Empty;
            TaskProgressItem taskItem = null;

            // 获取任务组件
            if (option.Option.TryGetVariableValue<string>("taskId", out strTaskId))
            {
                // The task progress service resolves the caller's task, so this method can report
                // stage text and percentage back to it.
                var taskProgressContract = AppServiceContext.GetService<IxbeNo.Core.MFG.Common.ITaskProgressService>();

                // 重新设置进度条任务ID
                option.Option.SetVariableValue<string>("taskId", strTaskId);

                // 获取任务组件
                taskItem = taskProgressContract.GetTaskProgress(ctx, strTaskId);
            }

            // A caller-supplied computerId is kept; otherwise a new sequential GUID in 32-digit
            // form without hyphens is generated and written back into the options, so later
            // services and the caller share the same key.
            if (!option.Option.TryGetVariableValue<string>("computerId", out strComputerId))
            {
                strComputerId = SequentialGuid.NewGuid().ToString("N");
                option.Option.SetVariableValue<string>("computerId", strComputerId);
            }

            // 设置进度条信息
            if (taskItem != null)
            {
                // Progress moves through fixed stages: 10 at setup, 30 before the logic units run,
                // 90 while filtering and 95 during cleanup.
                taskItem.ProgressValue = 10;
                taskItem.Message = ResManager.LoadKDString("初始化预计量获取环境", "015094000015693", SubSystemType.MFG);
            }

            // The finally block below runs cleanup of the run's scheme snapshot, computed data and
            // map entry whether the steps in try finish or throw.
            try
            {
                // The progress context and progress object are registered first, so a progress
                // message is already available while the rest of the environment is being built.
                MrpProgressContext mrpProgressContext = new MrpProgressContext();
                provider.AddService(typeof(MrpProgressContext), mrpProgressContext);
                MrpProgressObject progressObj = new MrpProgressObject();
                progressObj.ProgressMessage = ResManager.LoadKDString("正在初始化预计量获取环境...", "015094000003096", SubSystemType.MFG);
                provider.AddService(typeof(IMrpProgressObject), progressObj);

                // The update delegate returns the existing value, so if the computer id is already
                // present, the earlier container stays in the map and this one is not published.
                MrpDSDataService.dctMrpServiceProviderCache.AddOrUpdate(strComputerId, provider, (k, v) => v);
                // 获取MRP环境下的各种逻辑单元
                var logicUnits = MrpModelUtil.CreateDSLogicUnit(ctx, materialIds, demandOrgIds, supplyOrgIds, option.Option, provider, false);

                // 注册日志服务
                var mrpLogService = new MrpLogToFileService();
                // The log service receives the container through an option keyed by the
                // interface's assembly-qualified name, and is then registered so later steps can
                // resolve IMrpLogService.
                OperateOption logOption = OperateOption.Create();
                logOption.SetVariableValue(typeof(IExtendServiceProvider).AssemblyQualifiedName, (object)provider);
                mrpLogService.Initialize(logOption);
                provider.AddService(typeof(IMrpLogService), mrpLogService);

                // 注册服务
                MrpModelUtil.RegisterDSMrpService(ctx, option.Option, provider);
                // Looked up after the service registration step; IsCsdNegativeStockMtrl is forced
                // to false for every run started here.
                var dsGlobalDataContext = provider.GetService<DSGlobalDataContext>();
                dsGlobalDataContext.IsCsdNegativeStockMtrl = false;

                // The proxy dispatches compute events to registered plug-ins;
                // GetSupplyBillListServicePlugIn is the plug-in this supply-list path adds.
                var computePlugInProxy = provider.GetService<MrpComputePlugInProxy>();
                var getSupplyBillListServicePlugIn = new GetSupplyBillListServicePlugIn();

                // 使用反射调用非公开方法SetContext
                MethodInfo setContextMethod = typeof(AbstractMrpComputeServicePlugIn).GetMethod("SetContext", BindingFlags.Instance | BindingFlags.NonPublic);
                // SetContext is not public on the base plug-in class, so reflection is used to
                // hand the plug-in the context and this run's container. If the method is not
                // found, the plug-in is registered without them.
                if (setContextMethod != null)
                {
                    setContextMethod.Invoke(getSupplyBillListServicePlugIn, new object[] { ctx, provider });
                }

                // Registration happens before the initialize event is raised below, so the plug-in
                // is already in the proxy when FireInitializeLogicUnit runs.
                computePlugInProxy.RegisterPlugIn(getSupplyBillListServicePlugIn);

                if (computePlugInProxy != null)
                {
                    // Hands the list of logic units to the registered plug-ins before any unit
                    // executes.
                    computePlugInProxy.FireInitializeLogicUnit(new InitializeLogicUnitEventArgs(logicUnits));
                }

                if (taskItem != null)
                {
                    taskItem.ProgressValue = 30;
                    taskItem.Message = ResManager.LoadKDString("正在获取预计量", "015094000015694", SubSystemType.MFG);
                }
                // Units run in the order CreateDSLogicUnit returned them; their outcome is then
                // read back from the database under the run's compute id.
                foreach (var logicUnil in logicUnits)
                {
                    logicUnil.Execute();
                }

                // 获取预计量
                var globalContext = provider.GetService<MrpGlobalDataContext>();

                // Loads the calc record by compute id, using the dynamic type from the run's calc
                // metadata; FirstOrDefault yields null if no record is found under that id.
                var dynamicObject = IxbeNo.MFG.App.MFGDataManagerUtil.LoadData(ctx, new object[] { globalContext.ComputeId }, globalContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetDynamicObjectType()).OfType<DynamicObject>().FirstOrDefault();

                // 过滤符合订单关联规则的预计量
                var supplyIds = ((IEnumerable<DynamicObject>)dynamicObject["SupplyData"]).Where(c => c.GetDynamicObjectItemValue<string>("RelationFormId_Id", null) == "PLN_REQUIREMENTORDER").Select(c => c.GetDynamicObjectItemValue<string>("RelationInterId", null)).ToList();
                // Only supply rows that point to requirement orders are candidates for removal;
                // for those rows, RelationInterId holds the requirement order's FID as text.
                if (supplyIds.Count > 0)
                {
                    if (taskItem != null)
                    {
                        taskItem.ProgressValue = 90;
                        taskItem.Message = ResManager.LoadKDString("正在对预计量进行过滤处理", "015094000015695", SubSystemType.MFG);
                    }

                    // 获取关联销售组织不符合条件的预计量
                    var supplyFIds = supplyIds.Select(id => { long fid; return long.TryParse(id, out fid) ? fid : 0L; });
                    // Ids that do not parse become 0 inside the joined list. The query returns the
                    // FIDs of requirement orders whose demand organization is outside
                    // demandOrgIds. For example, FIDs 501 and 502 with demand orgs 1 and 2 return
                    // 502 if its FDEMANDORGID is 7.
                    var result = AppServiceContext.DBService.ExecuteDynamicObject(ctx, string.Format("select FID from T_PLN_REQUIREMENTORDER where FID in ({0}) AND FDEMANDORGID not in ({1})", string.Join(",", supplyFIds), string.Join(",", demandOrgIds)), null, null, CommandType.Text, new SqlParam[0]);

                    // A null or empty result means every linked requirement order belongs to a
                    // requested demand organization, and the supply list stays as loaded.
                    if (result != null && result.Count > 0)
                    {
                        // FIDs are converted to strings because RelationInterId is read and
                        // compared as a string.
                        List<string> removeBillsId = result.Select(c => Convert.ToString(c["FID"])).ToList();
                        // The matching rows are materialized with ToList first, so removal does
                        // not happen while the same collection is being enumerated.
                        var removeEntry = ((IEnumerable<DynamicObject>)dynamicObject["SupplyData"]).Where(c => removeBillsId.Contains(c.GetDynamicObjectItemValue<string>("RelationInterId", null)) && c.GetDynamicObjectItemValue<string>("RelationFormId_Id", null) == "PLN_REQUIREMENTORDER").ToList();

                        // 整行移除预计量
                        foreach (var item in removeEntry)
                        {
                            ((DynamicObjectCollection)dynamicObject["SupplyData"]).Remove(item);
                        }
                    }
                }

                // The returned calc record keeps its other entity collections; only the SupplyData
                // collection was filtered.
                opResult.FuncResult = dynamicObject;
            }
            finally
            {
                // Progress is set to 95 before cleanup, whether the try block finished or threw.
                if (taskItem != null)
                {
                    taskItem.ProgressValue = 95;
                    taskItem.Message = ResManager.LoadKDString("正在清理预计量数据", "015094000015696", SubSystemType.MFG);
                }

                // Cleanup deletes the rows stored for this run and drops its map entry; see
                // ClearDSRunTimeStatus.
                ClearDSRunTimeStatus(provider);
            }

            // Reached only on success, because an exception thrown in try leaves the method after
            // the finally block; the task then carries the same result object that is returned.
            if (taskItem != null)
            {
                taskItem.Result = opResult;
                taskItem.Message = ResManager.LoadKDString("供应单据获取完成", "015094000015697", SubSystemType.MFG);
            }

            return opResult;
        }

        /// <summary>
        /// 创建预计量数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialIds"></param>
        /// <param name="demandOrgIds"></param>
        /// <param name="supplyOrgIds"></param>
        /// <param name="option"></param>
        /// <returns>DynamicObject</returns>
        public IOperationResult CreateDSData(Context ctx, IEnumerable<long> materialIds, IEnumerable<long> demandOrgIds, IEnumerable<long> supplyOrgIds, OperateOption option)
        {
            // Runs the same pipeline as GetSupplyData but without task progress and without the
            // requirement-order organization filter; here the options are the operate option
            // itself, not a wrapper.
            OperationResult opResult = new OperationResult();
            BizServiceContainer provider = new BizServiceContainer();

            var strComputerId = string.Empty;
            // Same computerId rule as in GetSupplyData: keep the caller's value, or generate one
            // and write it back.
            if (!option.TryGetVariableValue<string>("computerId", out strComputerId))
            {
                strComputerId = SequentialGuid.NewGuid().ToString("N");
                option.SetVariableValue<string>("computerId", strComputerId);
            }

            try
            {
                MrpProgressContext mrpProgressContext = new MrpProgressContext();
                provider.AddService(typeof(MrpProgressContext), mrpProgressContext);
                MrpProgressObject progressObj = new MrpProgressObject();
                progressObj.ProgressMessage = ResManager.LoadKDString("正在初始化预计量获取环境...", "015094000003096", SubSystemType.MFG);
                provider.AddService(typeof(IMrpProgressObject), progressObj);

                // As in GetSupplyData, an existing entry under the same computer id is kept in
                // place of this container.
                MrpDSDataService.dctMrpServiceProviderCache.AddOrUpdate(strComputerId, provider, (k, v) => v);
                // 获取MRP环境下的各种逻辑单元

                var logicUnits = MrpModelUtil.CreateDSLogicUnit(ctx, materialIds, demandOrgIds, supplyOrgIds, option, provider, true);

                // 注册日志服务
                var mrpLogService = new MrpLogToFileService();
                OperateOption logOption = OperateOption.Create();
                logOption.SetVariableValue(typeof(IExtendServiceProvider).AssemblyQualifiedName, (object)provider);
                mrpLogService.Initialize(logOption);
                provider.AddService(typeof(IMrpLogService), mrpLogService);

                // 注册服务
                MrpModelUtil.RegisterDSMrpService(ctx, option, provider);
                // IsCsdNegativeStockMtrl is forced to false, as in GetSupplyData.
                var dsGlobalDataContext = provider.GetService<DSGlobalDataContext>();
                dsGlobalDataContext.IsCsdNegativeStockMtrl = false;

                var computePlugInProxy = provider.GetService<MrpComputePlugInProxy>();
                // Both the initialize event and the plug-in registration are skipped when the
                // proxy is not in the container.
                if (computePlugInProxy != null)
                {
                    computePlugInProxy.FireInitializeLogicUnit(new InitializeLogicUnitEventArgs(logicUnits));

                    // 购进计划逻辑调用插件
                    AbstractMrpComputeServicePlugIn getDataService = new GetSupplyDataPlugIn();
                    // GetSupplyDataPlugIn is registered only after FireInitializeLogicUnit has
                    // been raised, the reverse of the order used in GetSupplyData.
                    computePlugInProxy.RegisterPlugIn(getDataService);
                }

                // Each unit that also implements IMrpProgressObject gets progress value 100 once
                // its Execute returns; a unit that throws keeps its previous value.
                foreach (var logicUnit in logicUnits)
                {
                    if (logicUnit is IMrpProgressObject)
                    {
                        (logicUnit as IMrpProgressObject).ProgressMessage = (logicUnit as IMrpProgressObject).ProgressMessage;
                    }
                    logicUnit.Execute();
                    if (logicUnit is IMrpProgressObject)
                    {
                        (logicUnit as IMrpProgressObject).ProgressValue = new decimal(100);
                    }
                }

                // 获取预计量
                var globalContext = provider.GetService<MrpGlobalDataContext>();
                // Loads the calc record saved under the run's compute id, in the same way as
                // GetSupplyData.
                var dynamicObject = IxbeNo.MFG.App.MFGDataManagerUtil.LoadData(ctx, new object[] { globalContext.ComputeId }, globalContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetDynamicObjectType()).OfType<DynamicObject>().FirstOrDefault();
                // No filtering is applied here; the whole calc record is returned.
                opResult.FuncResult = dynamicObject;
            }
            finally
            {
                // Runs even when a logic unit throws, so the stored calc record is deleted after
                // being loaded into the result.
                ClearDSRunTimeStatus(provider);
            }

            return opResult;
        }

        /// <summary>
        /// 清理预计量计算环境（获取预计量进度）
        /// </summary>
        /// <param name="strComputerId"></param>
        private void ClearQueryProgressRate(string strComputerId)
        {
            // Removes the container for the given id; TryRemove ignores a missing key.
            IExtendServiceProvider provider;
            MrpDSDataService.dctMrpServiceProviderCache.TryRemove(strComputerId, out provider);
        }

        /// <summary>
        /// 获取预计量计算进度
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpComputeId"></param>
        /// <returns></returns>
        public IOperationResult GetQueryProgressRate(Context ctx, string mrpComputeId)
        {
            // When no container is registered under the id, FuncResult is null, so callers must
            // handle a null progress context.
            IOperationResult opResult = new OperationResult();

            MrpProgressContext progressContext = null;
            IExtendServiceProvider mrpProvider;
            // The key must equal the id under which a running calculation registered its
            // container.
            if (MrpDSDataService.dctMrpServiceProviderCache.TryGetValue(mrpComputeId, out mrpProvider))
            {
                // Copies the latest message and value from the run's progress object into its
                // progress context, which is the object handed back.
                progressContext = mrpProvider.GetService<MrpProgressContext>();
                var progressObj = mrpProvider.GetService<IMrpProgressObject>();

                // 构建进度条上下文信息
                progressContext.ProgressMessage = progressObj.ProgressMessage;
                progressContext.ProgressValue = progressObj.ProgressValue;
            }

            opResult.FuncResult = progressContext;
            return opResult;
        }

        /// <summary>
        /// 获取混合预计量（物料获取）
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="mrpDemandContext">MrpDemandContext</param>
        /// <param name="provider">MrpDemandConextInServiceContainer</param>
        /// <param name="allSupplyItems">IDictionary<long, List<dynamicobject>></param>
        /// <returns></returns>
        public IOperationResult GetMrpSupplyData(Context ctx, MrpDemandContext mrpDemandContext, IExtendServiceProvider serviceProvider, Dictionary<long, List<DynamicObject>> allSupplyItems)
        {
            // The result wraps the same demand context that was passed in; supply rows are added
            // to that context's lists as a side effect rather than returned separately.
            var result = new OperationResult();
            result.FuncResult = mrpDemandContext;

            // dctMatchMsterIds maps plan dimension keys to whether they belong to a substitute
            // group; lstMasterIds collects every material master id whose supplies must be
            // examined, possibly with repeats.
            Dictionary<string, bool> dctMatchMsterIds = new Dictionary<string, bool>();
            List<long> lstMasterIds = new List<long>();
            DynamicObject materialData = mrpDemandContext.MaterialDataEntity;
            DynamicObject demandData = mrpDemandContext.DemandDataEntity;

            // 统计需要获取数据的物料
            GetSupplyMtrlListByDemandInfo(mrpDemandContext, serviceProvider, ref dctMatchMsterIds, ref lstMasterIds);

            // 构建供应数据对象
            PostProcessSupplyData(ctx, mrpDemandContext, serviceProvider, lstMasterIds.Distinct(), dctMatchMsterIds, allSupplyItems);

            return result;
        }

        /// <summary>
        /// 获取物料供应数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="masterIds">物料内码</param>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public Dictionary<long, List<DynamicObject>> GetMrpSupplyData(Context ctx, IEnumerable<long> masterIds, IExtendServiceProvider serviceProvider)
        {
            // Loads all supply rows of the given materials in one query, then groups them by
            // material master id, so per-demand matching can look them up without more queries.
            IEnumerable<DynamicObject> allSupplyEntities = this.GetSupplyDataEntities(ctx, serviceProvider, masterIds.ToArray());
            Dictionary<long, List<DynamicObject>> allSupplyItems = new Dictionary<long, List<DynamicObject>>();
            List<DynamicObject> lstSupply = null;

            // Example: supplies of masters 10, 10 and 20 yield {10: [row1, row2], 20: [row3]}; a
            // master with no supply gets no key at all.
            foreach (var supplyItem in allSupplyEntities)
            {
                var supplyRow = (SupplyData)supplyItem;
                if (allSupplyItems.TryGetValue(supplyRow.MaterialId.MsterID, out lstSupply))
                {
                    lstSupply.Add(supplyItem);
                    continue;
                }
                lstSupply = new List<DynamicObject>();
                lstSupply.Add(supplyItem);
                allSupplyItems[supplyRow.MaterialId.MsterID] = lstSupply;
            }
            return allSupplyItems;
        }

        /// <summary>
        /// 获取当前需求对应的可用供应数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mrpDemandContext">需求信息</param>
        /// <param name="serviceProvider"></param>
        /// <param name="lstMasterIds">需要获取供应的物料</param>
        /// <param name="allSupplyItems">所有供应单据</param>
        /// <returns></returns>
        private IEnumerable<DynamicObject> GetCurDemandSupplyData(Context ctx, MrpDemandContext mrpDemandContext, IExtendServiceProvider serviceProvider, IEnumerable<long> lstMasterIds, Dictionary<long, List<DynamicObject>> allSupplyItems)
        {
            // Keeps the supplies of the requested masters that pass the plan-area organization
            // check. For materials whose plan mode is KdMTO, they must also pass the project
            // number match.
            List<DynamicObject> lstCurDemandSupplyData = new List<DynamicObject>();
            DemandData demandRowView = (DemandData)mrpDemandContext.DemandDataEntity;
            MaterialData materialView = (MaterialData)mrpDemandContext.MaterialDataEntity;
            var globalContext = serviceProvider.GetService<MrpGlobalDataContext>();
            var MrpPlanSchemeDataView = (PlanSchemaDataView)globalContext.SchemaData;
            var demandOrgId = demandRowView.DemandOrgId_Id;

            // For requirement orders, the plan-area lookup uses the demand row's supply
            // organization instead of its demand organization.
            if (demandRowView.RelationFormId_Id.Equals("PLN_REQUIREMENTORDER"))
            {
                demandOrgId = demandRowView.SupplyOrgId_Id;
            }

            // 目标组织规划库存组织
            var planArea = MrpPlanSchemeDataView.PlanAreaOptionList.Where(o => o.DemandOrgId_Id == demandOrgId);
            // Lists the supply organizations of every plan area whose demand organization equals
            // demandOrgId; the list is empty when no such area is configured.
            var supplyOrgIds = planArea.Select(o => o.SupplyOrgId_Id).ToList();
            List<DynamicObject> lstSupply;
            foreach (var supplyId in lstMasterIds)
            {
                if (allSupplyItems.TryGetValue(supplyId, out lstSupply))
                {
                    foreach (var supplyItem in lstSupply)
                    {
                        SupplyData supplyRowView = (SupplyData)supplyItem;
                        bool isMatch = IsInSupplyOrgs(supplyOrgIds, supplyRowView);

                        // PlanMode holds numeric text, so it is compared with the enum value
                        // formatted with "D".
                        if (isMatch && (materialView.PlanMode != Enu_PlanMode.KdMTO.ToString("D") || MrpNetCalcUtil.IsMtoMatch(globalContext, demandRowView.RelationFormId_Id, demandRowView.MtoNo, supplyRowView.RelationFormId_Id, supplyRowView.MtoNo)))
                        {
                            lstCurDemandSupplyData.Add(supplyItem);
                        }
                    }
                }
            }
            return lstCurDemandSupplyData;
        }

        /// <summary>
        /// 判断需求目标组织是否在规划库存组织中
        /// </summary>
        /// <param name="supplyOrgId">需求对应的规划库存组织</param>
        /// <param name="supplyItemView">供应行</param>
        /// <returns></returns>
        private bool IsInSupplyOrgs(List<long> supplyOrgId, SupplyData supplyItemView)
        {
            // A supply passes when its supply or in-stock organization is in the list. Otherwise,
            // requirement orders and MRP_PLANORDER rows still pass if their business organization
            // is in the list, and any other form fails. With list {5}, supply org 3 and in-stock
            // org 4, a requirement order with OrgId 5 passes.
            bool isMatch = true;

            // 供应组织不在配下，并且是入库组织不在配下，不符合供应组织条件
            if (!supplyOrgId.Contains(supplyItemView.SupplyOrgId_Id) && !supplyOrgId.Contains(supplyItemView.InStockOrgId))
            {
                // Form ids are compared case-insensitively in this method.
                if (StringUtils.EqualsIgnoreCase(supplyItemView.RelationFormId_Id, "PLN_REQUIREMENTORDER"))
                {
                    if (!supplyOrgId.Contains(supplyItemView.OrgId_Id))
                    {
                        isMatch = false;
                    }
                }
                else if (StringUtils.EqualsIgnoreCase(supplyItemView.RelationFormId_Id, "MRP_PLANORDER"))
                {
                    if (!supplyOrgId.Contains(supplyItemView.OrgId_Id))
                    {
                        isMatch = false;
                    }
                }
                else
                {
                    isMatch = false;
                }
            }

            return isMatch;
        }

        /// <summary>
        /// 比对辅助属性
        /// 当辅助属性影响计划属性时，供应类型单据的辅助属性间要求严格匹配
        /// 需求类型单据的辅助属性间要求严格匹配
        /// </summary>
        /// <param name="ctx">环境变量</param>
        /// <param name="lMaterialId">物料ID</param>
        /// <param name="lSrcAuxPropId">源辅助属性ID</param>
        /// <param name="lDstAuxPropId">目标辅助属性ID</param>
        /// <param name="option">匹配选项</param>
        /// <returns>是否匹配</returns>
        public bool IsAuxPropIdMatch(Context ctx, long lMaterialId, long lSrcAuxPropId, long lDstAuxPropId, DSMatchOption option)
        {
            // A null option turns auxiliary property matching off, and every pair is treated as
            // matching.
            if (option == null)
            {
                return true;
            }
            #region 相同属性返回匹配
            // Identical ids match without any lookup, including two zero ids.
            if (lSrcAuxPropId == lDstAuxPropId)
            {
                return true;
            }
            #endregion

            #region 缓存判断
            // The key object starts with HasAffectedAuxProperty set to true; that value is
            // replaced below before anything is cached.
            AuxPropMatchInfo matchInfo = new AuxPropMatchInfo
            {
                MatchType = option.MatchType,
                MaterialId = lMaterialId,
                SrcAuxPropId = lSrcAuxPropId,
                DstAuxPropId = lDstAuxPropId,
                HasAffectedAuxProperty = true
            };
            // Two cache entries are consulted: the exact pair key, and a per-material,
            // per-match-type key that records whether the material has any affecting properties at
            // all.
            var cacheInfo = IxbeNo.MFG.App.AppServiceContext.MFGCacheManager.GetData<AuxPropMatchInfo>(ctx, matchInfo.ToString());
            var affectedCacheInfo = IxbeNo.MFG.App.AppServiceContext.MFGCacheManager.GetData<AuxPropMatchInfo>(ctx, matchInfo.GetAffectedCacheKey());

            // 直接从缓存获取
            if (cacheInfo != null)
            {
                // A cached pair result ends the method at once.
                return cacheInfo.IsMatch;
            }

            // 没有影响属性，直接返回匹配
            if (affectedCacheInfo != null && !affectedCacheInfo.HasAffectedAuxProperty)
            {
                // If an earlier call found no affecting property for this material and match type,
                // any pair of ids matches without a database query.
                return true;
            }
            // From here on, the new key object is filled in and cached under both keys.
            cacheInfo = matchInfo;
            #endregion

            #region 构建查询确定影响属性
            // Affecting property ids come either from a preloaded material-to-ids map in
            // option.Option or from the material's property table.
            List<long> lstAffectedAuxProperty = new List<long>();
            Dictionary<long, List<long>> materialAuxPropertyMap;
            // When the map is present, a material missing from it gets an empty list, which makes
            // every pair match.
            if (!option.Option.IsNullOrEmpty() && option.Option.TryGetVariableValue("MaterialIdPlanAuxIdMaps", out materialAuxPropertyMap))
            {
                materialAuxPropertyMap.TryGetValue(lMaterialId, out lstAffectedAuxProperty);
                if (lstAffectedAuxProperty == null)
                {
                    lstAffectedAuxProperty = new List<long>();
                }
            }
            else
            {
                // The filter keeps table rows flagged for the chosen match type; any other match
                // type leaves the filter empty, and every linked property counts.
                var sqlFilter = "";
                switch (option.MatchType)
                {
                    case Enu_AuxPropIdMatchType.KdPlanFlexItem:
                        sqlFilter = " and FISAFFECTPLAN='1' ";
                        break;
                    case Enu_AuxPropIdMatchType.KdCostFlexItem:
                        sqlFilter = " and FISAFFECTCOST='1' ";
                        break;
                    case Enu_AuxPropIdMatchType.KdPriceFlexItem:
                        sqlFilter = " and FISAFFECTPRICE='1' ";
                        break;
                }

                // The material id is bound as a parameter; only the fixed filter text is
                // concatenated.
                var sqlText = "select FAUXPROPERTYID as AuxPropertyId from T_BD_MATERIALAUXPTY where FMATERIALID=@materialId" + sqlFilter;
                using (var reader = AppServiceContext.DBService.ExecuteReader(ctx, sqlText, new List<SqlParam> { new SqlParam("@materialId", KDDbType.Int64, lMaterialId) }))
                {
                    while (reader.Read())
                    {
                        lstAffectedAuxProperty.Add(Convert.ToInt64(reader["AuxPropertyId"]));
                    }
                }
            }
            #endregion

            // 设置属性影响标识
            cacheInfo.HasAffectedAuxProperty = !lstAffectedAuxProperty.IsEmpty();

            #region 属性影响判断
            // With no affecting property, the ids are treated as matching even though they differ.
            if (!lstAffectedAuxProperty.IsEmpty())
            {
                IEnumerable<DynamicObject> auxPropertyItems;
                // Property definitions can be passed in as AllAuxPropertyItems. Otherwise,
                // definitions with document status 'C' and forbid status 'A' are loaded through
                // the cached loader.
                if (option.Option.IsNullOrEmpty() || !option.Option.TryGetVariableValue("AllAuxPropertyItems", out auxPropertyItems))
                {
                    var queryBuilderParams = new List<SqlParam>();
                    queryBuilderParams.Add(new SqlParam("@DocumentStatus", KDDbType.String, 'C'));
                    queryBuilderParams.Add(new SqlParam("@ForBidStatus", KDDbType.String, 'A'));

                    var permCond = "select fid from t_bd_flexauxproperty where fdocumentstatus=@DocumentStatus and fforbidstatus=@ForBidStatus";

                    auxPropertyItems = MFGDataManagerUtil.LoadDataWithCache(ctx, option.AuxPropertyDefMetadata.BusinessInfo.GetDynamicObjectType(), permCond, false, null, queryBuilderParams.ToArray());
                }

                // The join keeps only the definitions whose Id is one of the material's affecting
                // property ids.
                var affectedAuxPropertyItems = auxPropertyItems.Join(lstAffectedAuxProperty, auxPropertyItem => (long)auxPropertyItem["Id"], mtrlAuxPropItem => mtrlAuxPropItem, (auxPropertyItem, mtrlAuxPropItem) => auxPropertyItem);
                // Both property value records are loaded by id. If either cannot be loaded, the
                // array has fewer than two entries and the pair is treated as not matching.
                var afedPropertyValues = MFGDataManagerUtil.LoadDataWithCache(ctx, new object[] { lSrcAuxPropId, lDstAuxPropId }, option.AuxPropertyValueMetadata.BusinessInfo.GetDynamicObjectType()).ToArray();
                if (afedPropertyValues.Length == 2)
                {
                    Boolean isMatch = true;
                    DynamicObject srcDynamicObject = afedPropertyValues[0];
                    DynamicObject dstDynamicObject = afedPropertyValues[1];
                    // Each affecting definition names a field through FlexNumber. Reference values
                    // are compared by Id and plain values by string form. The loop stops at the
                    // first mismatch; a definition whose field is not found leaves the previous
                    // result unchanged.
                    foreach (DynamicObject auxPropertyItem in affectedAuxPropertyItems)
                    {
                        Field field = option.AuxPropertyValueMetadata.BusinessInfo.GetField(auxPropertyItem["FlexNumber"] as string);
                        if (field != null)
                        {
                            object srcSecValue = field.DynamicProperty.GetValue(srcDynamicObject);
                            object dstSecValue = field.DynamicProperty.GetValue(dstDynamicObject);
                            if (srcSecValue != null && dstSecValue != null)
                            {
                                if (srcSecValue is DynamicObject)
                                {
                                    isMatch = ((srcSecValue as DynamicObject)["Id"]).ToString() == ((dstSecValue as DynamicObject)["Id"]).ToString();
                                }
                                else
                                {
                                    isMatch = srcSecValue.ToString() == dstSecValue.ToString();
                                }
                            }
                            else
                            {
                                // Reached when at least one side is null: both null counts as a
                                // match, while one null against a value does not.
                                isMatch = (srcSecValue == dstSecValue);
                            }
                        }
                        if (!isMatch) break;
                    }
                    cacheInfo.IsMatch = isMatch;
                }
                else
                {
                    cacheInfo.IsMatch = false;
                }
            }
            else
            {
                cacheInfo.IsMatch = true;
            }
            #endregion
            // The same object is stored under both keys. Later calls for this pair hit the exact
            // key, and other pairs of this material can use its flag. The key is ordered: material
            // 7 with ids 11 and 12 and match type 1 gives MRP_7_11_12_1, which differs from the
            // key for 12 against 11.
            AppServiceContext.MFGCacheManager.SetData(ctx, cacheInfo.ToString(), cacheInfo);
            AppServiceContext.MFGCacheManager.SetData(ctx, cacheInfo.GetAffectedCacheKey(), cacheInfo);
            return cacheInfo.IsMatch;

        }


        /// <summary>
        /// 存货控制策略：在确认是否匹配时，需先判断关键物料开关对受控策略的影响，如果开关是启用关键物料，则必须比较项目号的值；如果开关为不启用关键物料，则必须不比较项目号的值。
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lMaterialId"></param>
        /// <param name="srcMtoNo"></param>
        /// <param name="dstMtoNo"></param>
        /// <param name="matchType"></param>
        /// <returns></returns>
        public bool IsMtoNoMatch(Context ctx, long lMaterialId, string srcMtoNo, string dstMtoNo, Enu_InvPtyMatchType matchType = Enu_InvPtyMatchType.KdPlanFlexItem)
        {
            // Null, empty and whitespace project numbers are turned into empty strings, so a blank
            // value and a null compare equal.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcMtoNo))
            {
                srcMtoNo = string.Empty;
            }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dstMtoNo))
            {
                dstMtoNo = string.Empty;
            }

            #region 当项目号相等时返回匹配
            // Equal numbers always match, whatever the material's settings; the comparison is
            // ordinal and case-sensitive.
            if (srcMtoNo.Equals(dstMtoNo))
            {
                return true;
            }
            #endregion

            // The match type picks which flag column must be '1'; a match type not listed here
            // adds no flag filter.
            var sqlFilter = string.Empty;
            switch (matchType)
            {
                case Enu_InvPtyMatchType.KdPlanFlexItem:
                    sqlFilter = " and FISAFFECTPLAN='1' ";
                    break;
                case Enu_InvPtyMatchType.KdCostFlexItem:
                    sqlFilter = " and FISAFFECTCOST='1' ";
                    break;
                case Enu_InvPtyMatchType.KdPriceFlexItem:
                    sqlFilter = " and FISAFFECTPRICE='1' ";
                    break;
            }
            // Property id 10006 is fixed in the query. A result above zero means the material has
            // such a row with the chosen flag, so differing project numbers do not match;
            // otherwise they do.
            var sqlText = $"select finvptyid from t_BD_MaterialInvPty where fmaterialId=@materialId and finvptyid=10006 " + sqlFilter;
            var invPy = AppServiceContext.DBService.ExecuteScalar<long>(ctx, sqlText, 0, new SqlParam("@materialId", KDDbType.Int64, lMaterialId));
            if (invPy > 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 比对BOM版本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lMaterialId">物料内码</param>
        /// <param name="lSrcBomId">源BOM版本（即需求物料分录对应的BOM版本）</param>
        /// <param name="lDstBomId">目标BOM版本（即供应物料分录对应的BOM版本）</param>
        /// <param name="matchType"></param>
        /// <returns></returns>
        public bool IsBomIdMatch(Context ctx, long lMaterialId, long lSrcBomId, long lDstBomId, Enu_InvPtyMatchType matchType = Enu_InvPtyMatchType.KdPlanFlexItem)
        {
            #region 当BOM版本相等时，返回匹配
            // Equal BOM ids match, including two zeros.
            if (lSrcBomId == lDstBomId)
            {
                return true;
            }
            #endregion

            var sqlFilter = string.Empty;
            switch (matchType)
            {
                case Enu_InvPtyMatchType.KdPlanFlexItem:
                    sqlFilter = " and FISAFFECTPLAN='1' ";
                    break;
                case Enu_InvPtyMatchType.KdCostFlexItem:
                    sqlFilter = " and FISAFFECTCOST='1' ";
                    break;
                case Enu_InvPtyMatchType.KdPriceFlexItem:
                    sqlFilter = " and FISAFFECTPRICE='1' ";
                    break;
            }
            // Same pattern as IsMtoNoMatch but with fixed property id 10003: any returned row
            // means differing BOM ids do not match, and no row means they do.
            var sqlText = $"select finvptyid from t_BD_MaterialInvPty where fmaterialId=@materialId and finvptyid=10003 " + sqlFilter;
            var invPys = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sqlText, null, null, CommandType.Text, new SqlParam("@materialId", KDDbType.Int64, lMaterialId));
            if (!invPys.IsEmpty())
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 清理DS计算环境
        /// </summary>
        private void ClearDSRunTimeStatus(IExtendServiceProvider provider)
        {
            // Handles partly built environments: if the container, the global data context or the
            // context is missing, nothing is deleted and the map entry stays.
            if (provider == null)
            {
                return;
            }
            var mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            var ctx = provider.GetService<Context>();
            if (mrpGlobalDataContext == null || ctx == null)
            {
                return;
            }
            // Database cleanup runs only when the run has a compute id; the metadata reset, the
            // dispose and the map removal below happen either way.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mrpGlobalDataContext.ComputeId))
            {
                // 方案数据
                if (!ObjectUtils.IsNullOrEmpty(mrpGlobalDataContext.SchemaDataView) && mrpGlobalDataContext.SchemaDataView.Id > 0)
                {
                    // Deletes the run's scheme snapshot from the scheme history form without going
                    // through the cache.
                    var formMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, "PLN_PLANSCHEME_HIS");
                    MFGDataManagerUtil.DeleteDataNoCache(ctx, new long[] { mrpGlobalDataContext.SchemaDataView.Id }, formMetadata.BusinessInfo.GetDynamicObjectType());
                }

                // 删除计算数据
                var dynamicObjectType = mrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetDynamicObjectType();
                // Deletes the calc record saved under the compute id, which is the record the
                // entry methods loaded as their result.
                if (dynamicObjectType != null)
                {
                    IEnumerable<string> ids = new List<string> { mrpGlobalDataContext.ComputeId };
                    MFGDataManagerUtil.DeleteData(ctx, ids, dynamicObjectType, null);
                }
            }
            // After the reset and disposal, the map entry keyed by the run's ComputeId is removed,
            // so progress queries under that id no longer find a container.
            mrpGlobalDataContext.ResetMetadataTable();
            mrpGlobalDataContext.Dispose();
            ClearQueryProgressRate(mrpGlobalDataContext.ComputeId);

        }

        public void PreRefreshDefBomCache(Context ctx)
        {
            // Calls the default BOM lookup with both numeric arguments set to zero and discards
            // the result; this method does nothing else.
            MFGBomHelperUtil.GetDefaultBomIdByOrgId(ctx, 0, 0);
        }

        /// <summary>
        /// 获取需求对应的子代需要搜索供应的物料
        /// </summary>
        /// <param name="mrpDemandContext">需求信息上下文</param>
        /// <param name="serviceProvider">服务容器</param>
        /// <returns></returns>
        private void GetSupplyMtrlListByDemandInfo(MrpDemandContext mrpDemandContext, IExtendServiceProvider serviceProvider, ref Dictionary<string, bool> dctMatchMsterIds, ref List<long> lstMasterIds)
        {
            // The demand's own plan dimension key is recorded as not a substitute, and the
            // demand's own material is always searched.
            var globalContext = serviceProvider.GetService<MrpGlobalDataContext>();
            var metadataContext = serviceProvider.GetService<MrpMetadataContext>();
            var demandRowView = (DemandData)mrpDemandContext.DemandDataEntity;
            var materialView = (MaterialData)mrpDemandContext.MaterialDataEntity;
            dctMatchMsterIds[demandRowView.DPlanDimKey] = false;
            lstMasterIds.Add(materialView.MasterId);
            // Substitute materials are added only when the demand has substitution data, carries
            // the CsdFormulaSubs extend attribute, and the scheme's first calc option has
            // CsdSubsMtrl set.
            if (mrpDemandContext.SubstitutionDataObjects != null && MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView, Enu_MrpDemandExtendControl.CsdFormulaSubs) && MrpServiceContainerUtil.GetSchemaDataView(globalContext).CalcOptionList.First().CsdSubsMtrl)
            {
                foreach (var subInfo in mrpDemandContext.SubstitutionDataObjects)
                {
                    // In each substitution group, only rows marked IskeyItem whose ReplacePolicy
                    // differs from the numeric text of Enu_ReplaceStrategy.Replace count. A group
                    // keyed by the demand's own dimension key is skipped.
                    var subsItems = subInfo.Value.Where(o =>
                    {
                        if (Convert.ToBoolean(o.Value["IskeyItem"]) && ((object)o.Value["ReplacePolicy"]).ToString() != Enu_ReplaceStrategy.Replace.ToString("D"))
                        {
                            return subInfo.Key != demandRowView.DPlanDimKey;
                        }
                        return false;
                    });
                    foreach (var mtrlSubsitute in subsItems)
                    {
                        // The group key is marked true, so supplies carrying that plan dimension
                        // key are later handled as substitute supply. The child's master id may be
                        // added more than once; the caller applies Distinct.
                        dctMatchMsterIds[subInfo.Key] = true;
                        lstMasterIds.Add(((TreeEntity)mtrlSubsitute.Value).MATERIALIDCHILD.MsterID);
                    }
                }
            }
        }


        /// <summary>
        /// 获取供应对象
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="provider">MrpDemandConextInServiceContainer</param>
        /// <param name="lstMsterIds">需要获取供应的物料内码集合</param>
        /// <returns>List<supplydata></returns>
        private IEnumerable<DynamicObject> GetSupplyDataEntities(Context ctx, IExtendServiceProvider serviceProvider, long[] lstMsterIds)
        {
            IEnumerable<DynamicObject> supplys = new List<DynamicObject>();

            // An empty id array returns an empty list without querying.
            if (lstMsterIds.IsEmpty())
            {
                return supplys;
            }

            // Duplicates are removed before binding, so the table parameter holds each master id
            // once.
            long[] lstParams = lstMsterIds.Distinct().ToArray();

            var globalContext = serviceProvider.GetService<MrpGlobalDataContext>();
            var metadataContext = serviceProvider.GetService<MrpMetadataContext>();
            var entry = globalContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FSupplyEntity");

            StringBuilder strSql = new StringBuilder();
            // GetSqlWithCardinality turns the @FID integer table parameter into a joinable table,
            // and joining it on the material data's master id selects every supply entry of the
            // requested masters. The table names come from the run's global context.
            string strIds = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(lstParams.Length, "@FID", 1, true);
            strSql.AppendFormat(" select distinct t0.fentryid from {0} t0 \r\n", globalContext.T_MRP_SUPPLYDATA)
                .AppendFormat(" inner join {0} t1 on t0.fmaterialid=t1.fmaterialid  \r\n", globalContext.T_MRP_MATERIALDATA)
                .AppendFormat(" inner join {0} t ON t1.FMASTERID = t.FID", strIds);

            // Rows are loaded as FSupplyEntity entries of the run's calc metadata.
            supplys = MFGDataManagerUtil.LoadDataWithCache(ctx, entry.DynamicObjectType, strSql.ToString(), true, null, new SqlParam[] { new SqlParam("@FID", KDDbType.udt_inttable, lstParams) });
            return supplys;
        }

        /// <summary>
        /// 获取需求目标组织有效的供应组织
        /// </summary>
        /// <param name="planSchemeDataView"></param>
        /// <param name="demandOrgId"></param>
        /// <returns></returns>
        private List<long> GetValidSupplyOrgIds(PlanSchemaDataView planSchemeDataView, long demandOrgId)
        {
            // Returns the supply organizations of every plan area whose demand organization
            // matches; the list is empty when none does.
            return planSchemeDataView.PlanAreaOptionList.Where(o => o.DemandOrgId_Id == demandOrgId).Select(o => o.SupplyOrgId_Id).ToList();
        }

        /// <summary>
        /// 构建供应数据结果集
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="provider">MrpDemandConextInServiceContainer</param>
        /// <param name="lstMasterIds">物料内码集合</param>
        /// <param name="dctSupplyMtrlList">匹配物料替代的替代物料</param>
        /// <param name="allSupplyItems"></param>
        /// <returns></returns>
        private void PostProcessSupplyData(Context ctx, MrpDemandContext mrpDemandContext, IExtendServiceProvider serviceProvider, IEnumerable<long> lstMasterIds, Dictionary<string, bool> dctSupplyMtrlList, Dictionary<long, List<DynamicObject>> allSupplyItems)
        {
            // Here plan areas are always looked up by the demand organization, even for
            // requirement orders, unlike GetCurDemandSupplyData.
            DemandData demandSource = ((DemandData)(DynamicObject)mrpDemandContext.DemandDataEntity);
            MrpMetadataContext metadataContext = serviceProvider.GetService<MrpMetadataContext>();
            MrpGlobalDataContext globalContext = serviceProvider.GetService<MrpGlobalDataContext>();
            // validSupplyOrgIds and supplyOrgIds use the same filter, read from SchemaDataView and
            // SchemaData respectively; the first feeds IsSupplyOrgCondition, the second
            // IsInSupplyOrgs.
            List<long> validSupplyOrgIds = GetValidSupplyOrgIds(globalContext.SchemaDataView, demandSource.DemandOrgId_Id);
            var materialView = (MaterialData)(DynamicObject)mrpDemandContext.MaterialDataEntity;
            var MrpPlanSchemeDataView = (PlanSchemaDataView)(DynamicObject)globalContext.SchemaData;
            var demandOrgId = demandSource.DemandOrgId_Id;

            // 构建配置子代供应的开关
            var matchSubsData = this.GetMatchOrderSubData(ctx, mrpDemandContext, serviceProvider);
            // When an order substitution matches this demand, the demand id is recorded in
            // LstOrderSubDeamndId.
            if (matchSubsData != null)
            {
                globalContext.LstOrderSubDeamndId.Add(demandSource.Id);
            }

            // 目标组织规划库存组织
            var planArea = MrpPlanSchemeDataView.PlanAreaOptionList.Where(o => o.DemandOrgId_Id == demandOrgId);
            var supplyOrgIds = planArea.Select(o => o.SupplyOrgId_Id).ToList();

            List<DynamicObject> lstSupply;
            // Each candidate supply runs through the checks in order and is dropped at the first
            // failure. The order is: plan-area organization, KdMTO project number, then the
            // requirement-order, supply-organization and project-number conditions, then BOM and
            // auxiliary property with an order-substitution fallback, and finally dates.
            foreach (var masterId in lstMasterIds)
            {
                if (allSupplyItems.TryGetValue(masterId, out lstSupply))
                {
                    foreach (var supplyItem in lstSupply)
                    {
                        // SetSupplyPlanDimKey runs before any filter, because SPlanDimKey is
                        // needed for the substitute lookup below and inside the match helpers.
                        SupplyData rowSupplySource = ((SupplyData)(DynamicObject)supplyItem);

                        // 预先设置好补料方案
                        SetSupplyPlanDimKey(ctx, mrpDemandContext, rowSupplySource, serviceProvider);

                        // 检查供应是否是指定的组织下的
                        if (!this.IsInSupplyOrgs(supplyOrgIds, rowSupplySource))
                        {
                            continue;
                        }

                        // 过滤掉项目号不符合的供应数据
                        if (materialView.PlanMode == Enu_PlanMode.KdMTO.ToString("D") && !MrpNetCalcUtil.IsMtoMatch(globalContext, demandSource.RelationFormId_Id, demandSource.MtoNo, rowSupplySource.RelationFormId_Id, rowSupplySource.MtoNo))
                        {
                            continue;
                        }

                        var isAheadSupply = true;
                        var isSubsItem = false;
                        DynamicObject supplySubsEntryData = null;
                        var bMtrlMatchSubsInfo = false;
                        // A dimension key that GetSupplyMtrlListByDemandInfo did not record reads
                        // as false, the default for bool.
                        dctSupplyMtrlList.TryGetValue(rowSupplySource.SPlanDimKey, out bMtrlMatchSubsInfo);

                        #region 需求单据类型与供应单据类型的组合条件以及物料替代
                        // All three conditions must hold; if any fails, the supply is dropped
                        // without a log entry, since nothing follows this block inside the loop.
                        if (IsRoConditionMatch(demandSource, rowSupplySource)
                            && IsSupplyOrgCondition(mrpDemandContext, rowSupplySource, bMtrlMatchSubsInfo, validSupplyOrgIds, metadataContext)
                            && IsMtoNoMatch(globalContext, mrpDemandContext, ((DynamicObject)rowSupplySource), serviceProvider, bMtrlMatchSubsInfo))
                        {
                            // When the BOM or auxiliary property does not match, the supply can
                            // still be accepted through the order substitution rows. The BOM check
                            // runs first, and the auxiliary check is skipped if the BOM already
                            // failed.
                            if (!IsPlanBomMatch(ctx, mrpDemandContext, ((DynamicObject)rowSupplySource), serviceProvider, bMtrlMatchSubsInfo) || !IsPlanAuxDimMatch(ctx, mrpDemandContext, ((DynamicObject)rowSupplySource), ref supplySubsEntryData, bMtrlMatchSubsInfo, serviceProvider))
                            {
                                // 匹配配置的供应关系
                                if (!IsOrderSubMatch(ctx, mrpDemandContext, matchSubsData, supplyItem, serviceProvider))
                                {
                                    continue;
                                }

                                // 检查订单关联的辅助属性是否匹配
                                isSubsItem = true;
                            }
                            else if (matchSubsData != null)
                            {
                                // When both match and an order substitution exists, the priority
                                // is taken from MainPriority of its first main item. The row is
                                // flagged as order-substituted, so AddSupplyRow keeps that
                                // priority.
                                var TreeEntities = matchSubsData["EntityMainItems"] as DynamicObjectCollection;
                                rowSupplySource.SubsPriority = TreeEntities.FirstOrDefault().GetDynamicValue<long>("MainPriority", 0);
                                // 物料替代
                                isSubsItem = true;
                            }

                            // 获取库存组织的日历
                            if (rowSupplySource.RelationFormId_Id != "STK_Inventory")
                            {
                                // Inventory rows skip the calendar window check. Every other form
                                // is checked against the demand date shifted on a working
                                // calendar, starting from the calendar found for the supply
                                // organization.
                                var workCalDemandId = MrpDSDataUtil.FindWorkCalId(globalContext, rowSupplySource.SupplyOrgId_Id, 1);

                                // 只有订单才需要判断是否配置了车间与工作日历的关系
                                var workCalSupplyId = (long)0;
                                var actWorkCalId = workCalDemandId;

                                // Only PRD_MO and PLN_PLANORDER rows can switch to a workshop
                                // calendar, found through SupplyInfoWorkshopIdMaps.
                                if (StringUtils.EqualsIgnoreCase(rowSupplySource.RelationFormId_Id, "PRD_MO") || StringUtils.EqualsIgnoreCase(rowSupplySource.RelationFormId_Id, "PLN_PLANORDER"))
                                {
                                    var workshopId = (long)0;
                                    var identification = string.Empty;

                                    // An empty or "0" entry id leaves the third part empty. For
                                    // example, form PRD_MO, inter id 1001 and entry id " 5 " build
                                    // the key PRD_MO|1001|5; without an entry id the key is
                                    // PRD_MO|1001|.
                                    if (!rowSupplySource.RelationEntryId.IsNullOrEmptyOrWhiteSpace()
                                        && !rowSupplySource.RelationEntryId.Equals("0"))
                                    {
                                        identification = rowSupplySource.RelationEntryId.Trim();
                                    }

                                    var key = string.Format("{0}|{1}|{2}", rowSupplySource.RelationFormId_Id, rowSupplySource.RelationInterId, identification);
                                    if (globalContext.SupplyInfoWorkshopIdMaps.TryGetValue(key, out workshopId))
                                    {
                                        workCalSupplyId = MrpDSDataUtil.FindWorkCalId(globalContext, workshopId, 2);
                                        // A workshop calendar id of 0 or less leaves the supply
                                        // organization's calendar in use.
                                        if (workCalSupplyId > 0)
                                        {
                                            actWorkCalId = workCalSupplyId;
                                        }
                                    }
                                }

                                // 比对供应的日期在不在计划跨度内，不在则不符合
                                // 获取规划日期加上提前规划或则延后规划的时间
                                DateTime actDate = workCalSupplyId > 0
                                    ? MFGCalendarHelperUtil.ToCalendarDateByCalId(ctx, demandSource.DemandDate.Value, workCalSupplyId, 2, true).Value
                                    : MFGCalendarHelperUtil.ToCalendarDateByCalId(ctx, demandSource.DemandDate.Value, workCalDemandId, 1, true).Value;

                                // The shifted demand date must lie inside the supply's StartDate
                                // to EndDate window, both ends inclusive; otherwise the supply is
                                // dropped.
                                if (!(rowSupplySource.StartDate <= actDate && actDate <= rowSupplySource.EndDate))
                                {
                                    continue;
                                }

                                // 需要根据供应的计划日期反算规划日期
                                if (rowSupplySource.SupplyDate != actDate)
                                {
                                    // A supply dated on or before the shifted date counts as
                                    // ahead, a later one as delayed. With the shifted date on day
                                    // 10, a supply on day 8 is ahead and one on day 12 is delayed;
                                    // either shift is recorded through MrpAdjustUtil. A supply
                                    // exactly on the shifted date stays ahead and gets no record.
                                    isAheadSupply = (rowSupplySource.SupplyDate <= actDate);

                                    // 添加供应日期调整记录
                                    MrpAdjustUtil.AddAdjustRecord(rowSupplySource, actWorkCalId, mrpDemandContext, actDate, serviceProvider);
                                }
                            }
                            else if (globalContext.IsKFPeriod && !IsInvExpiryDateMatch(demandSource, rowSupplySource))
                            {
                                // Inventory rows are date-checked only when IsKFPeriod is set, in
                                // which case IsInvExpiryDateMatch rejects stock whose planned
                                // finish day is before the demand day.
                                continue;
                            }

                            // 添加供应数据行
                            AddSupplyRow(mrpDemandContext, ((DynamicObjectView)rowSupplySource).DataEntity, bMtrlMatchSubsInfo, isSubsItem, isAheadSupply, (TreeEntity)((DynamicObject)supplySubsEntryData));
                        }
                        #endregion

                    }
                }
            }

        }

        /// <summary>
        /// 检查辅助属性匹配
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpDemandContext"></param>
        /// <param name="supplyRow"></param>
        /// <param name="subsItemEntryData"></param>
        /// <param name="bIsSubsItem"></param>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        private bool IsPlanAuxDimMatch(Context ctx, MrpDemandContext mrpDemandContext, DynamicObject supplyRow, ref DynamicObject subsItemEntryData, bool bIsSubsItem, IExtendServiceProvider serviceProvider)
        {
            // For a substitute supply, the demand's auxiliary property and material are replaced
            // by those of the first row in the supply's substitution group; that row is also
            // handed back through subsItemEntryData.
            bool bOk = true;
            DemandData demandSource = ((DemandData)(DynamicObject)mrpDemandContext.DemandDataEntity);
            var rowSupplySource = ((SupplyData)(DynamicObject)supplyRow);

            var globalContext = serviceProvider.GetService<MrpGlobalDataContext>();
            var demandAuxId = demandSource.AuxPropId_Id;
            var materialId = demandSource.MaterialId_Id;
            Dictionary<string, DynamicObject> dicSubsObjs;

            if (bIsSubsItem && mrpDemandContext.SubstitutionDataObjects.TryGetValue(rowSupplySource.SPlanDimKey, out dicSubsObjs))
            {
                subsItemEntryData = dicSubsObjs.Values.FirstOrDefault();
                demandAuxId = ((TreeEntity)subsItemEntryData).AuxPropId_Id;
                materialId = ((TreeEntity)subsItemEntryData).MATERIALIDCHILD_Id;
            }
            else
            {
                // Without substitution, a supply of a different material master never matches; for
                // the same master, the main material's BOM entry row, if any, is handed back.
                if (demandSource.MaterialId.MsterID != rowSupplySource.MaterialId.MsterID)
                {
                    bOk = false;
                    return bOk;
                }
                else
                {
                    subsItemEntryData = mrpDemandContext.MainMtrlSubsDataInfo == null ? null : mrpDemandContext.MainMtrlSubsDataInfo.BomEntryRow;
                }
            }

            // The comparison uses the run's DSMatchOption; a null option makes every pair match.
            if (!IsAuxPropIdMatch(ctx, materialId, demandAuxId, rowSupplySource.AuxPropId_Id, globalContext.DSMatchOption))
            {
                bOk = false;
                return bOk;
            }
            return bOk;

        }
        /// <summary>
        /// 匹配订单关联替代信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpDemandContext"></param>
        /// <param name="provider"></param>
        /// <param name="matchSubsData"></param>
        /// <param name="supplyRow"></param>
        /// <returns></returns>
        private bool IsOrderSubMatch(Context ctx, MrpDemandContext mrpDemandContext, DynamicObject matchSubsData, DynamicObject supplyRow, IExtendServiceProvider serviceProvider)
        {
            // Returns false unless an order substitution was found, the run considers order
            // substitution, and the demand comes from SAL_SaleOrder or PLN_FORECAST.
            bool isMatch = false;
            if (matchSubsData == null)
            {
                return isMatch;
            }
            var globalContext = serviceProvider.GetService<MrpGlobalDataContext>();
            if (!globalContext.IsNeedCsdOrderSub)
            {
                return isMatch;
            }

            List<string> extendDemandFormIds = new List<string> { "SAL_SaleOrder", "PLN_FORECAST" };
            DemandData demandInfo = (DemandData)mrpDemandContext.DemandDataEntity;
            if (!extendDemandFormIds.Contains(demandInfo.RelationFormId_Id))
            {
                return isMatch;
            }

            //判断物料的计划政策 是否考虑BOM
            bool isPlanPolicyConsiderBom = mrpDemandContext.MaterialDataEntity.GetDynamicObjectItemValue<bool>("IsBomAffectPlan", false);
            // Each row of the substitution's Entity collection is a candidate. If BOM affects
            // planning, its SubBomId must equal the supply's BOM id; then the supply's auxiliary
            // property must match the row's. The first match copies the row's Priority onto the
            // supply.
            var supply = (SupplyData)supplyRow;
            if (matchSubsData != null)
            {
                DynamicObjectCollection TreeEntities = matchSubsData["Entity"] as DynamicObjectCollection;
                foreach (DynamicObject subsItem in TreeEntities)
                {
                    long subsBomId = subsItem.GetDynamicValue<long>("SubBomId_Id", 0);

                    if (isPlanPolicyConsiderBom && supply.BomId_Id != subsBomId)
                    {
                        continue;
                    }
                    long auxpropID = subsItem.GetDynamicValue<long>("SubAuxPropID_Id", 0);
                    if (IsAuxPropIdMatch(ctx, supply.MaterialId_Id, supply.AuxPropId_Id, auxpropID, globalContext.DSMatchOption))
                    {
                        supply.SubsPriority = subsItem.GetDynamicValue<long>("Priority");
                        isMatch = true;
                        break;
                    }
                }
            }
            return isMatch;
        }

        /// <summary>
        /// 获取与根据需求匹配订单关联替代信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="provider">MrpDemandConextInServiceContainer</param>
        /// <param name="mrpDemandContext">MrpDemandContext</param>
        /// <returns></returns>
        private DynamicObject GetMatchOrderSubData(Context ctx, MrpDemandContext mrpDemandContext, IExtendServiceProvider serviceProvider)
        {
            // Returns the first order substitution of the demand material whose first main item
            // matches the demand's BOM, when BOM affects planning, and its auxiliary property.
            // Null means that none applies or the feature is off.
            DynamicObject mathData = null;
            var globalContext = serviceProvider.GetService<MrpGlobalDataContext>();
            if (!globalContext.IsNeedCsdOrderSub)
            {
                return mathData;
            }
            List<string> extendDemandFormIds = new List<string> { "SAL_SaleOrder", "PLN_FORECAST" };
            DemandData demandInfo = (DemandData)mrpDemandContext.DemandDataEntity;
            if (!extendDemandFormIds.Contains(demandInfo.RelationFormId_Id))
            {
                return mathData;
            }

            List<DynamicObject> bomSubsData = null;
            if (!globalContext.DicOrderSustitueData.TryGetValue(demandInfo.MaterialId_Id, out bomSubsData))
            {
                return mathData;
            }

            // 是否考虑BOM
            bool isPlanPolicyConsiderBom = mrpDemandContext.MaterialDataEntity.GetDynamicObjectItemValue<bool>("IsBomAffectPlan", false);
            foreach (DynamicObject sub in bomSubsData)
            {
                // 获取最新的数据
                DynamicObjectCollection mainItems = sub["EntityMainItems"] as DynamicObjectCollection;
                // Only the first main item of each substitution is compared.
                var mainItem = mainItems.FirstOrDefault();

                long subsBomId = mainItem.GetDynamicValue<long>("BomId_Id", 0);
                if (isPlanPolicyConsiderBom && demandInfo.BomId_Id != subsBomId)
                {
                    continue;
                }
                long auxpropID = mainItem.GetDynamicValue<long>("AuxPropID_Id", 0);
                if (!IsAuxPropIdMatch(ctx, demandInfo.MaterialId_Id, demandInfo.AuxPropId_Id, auxpropID, globalContext.DSMatchOption))
                {
                    continue;
                }
                mathData = sub;
                break;
            }
            return mathData;
        }

        /// <summary>
        /// 当参数启用补料时将补料方案存储到供应预计量数据包
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="provider">MrpDemandConextInServiceContainer</param>
        /// <param name="rowSupplyData">行信息</param>
        private void SetSupplyPlanDimKey(Context ctx, MrpDemandContext mrpDemandContext, SupplyData supplyRow, IExtendServiceProvider serviceProvider)
        {
            // Builds the supply's plan dimension key from its BOM master id, when BOM affects
            // planning, and from its auxiliary dimension keys; substitution groups are looked up
            // by this key.
            var globalContext = serviceProvider.GetService<MrpGlobalDataContext>();
            var materialInfo = ((MaterialData)(DynamicObject)mrpDemandContext.MaterialDataEntity);
            List<string> dimInfo = new List<string>();
            List<string> auxKeys = new List<string>();
            // A BOM id above zero whose BOM object did not load adds nothing to the key.
            if (materialInfo.IsBomAffectPlan && supplyRow.BomId_Id > 0 && supplyRow.BomId != null)
            {
                dimInfo.Add(Convert.ToString(supplyRow.BomId.MsterID));
            }
            if (supplyRow.AuxPropId_Id != 0)
            {
                IEnumerable<long> auxIds = null;
                // Auxiliary keys are computed only for materials with planning auxiliary ids in
                // MaterialPlanAuxIdCache. They are cached per master#auxId pair in
                // DicMtrlAuxDimKeys, so each pair is resolved once per run; a cache hit fills
                // auxKeys through TryGetValue.
                if (globalContext.MaterialPlanAuxIdCache.TryGetValue(supplyRow.MaterialId.MsterID, out auxIds) && !auxIds.IsEmpty() && !globalContext.DicMtrlAuxDimKeys.TryGetValue(string.Concat(supplyRow.MaterialId.MsterID, "#", supplyRow.AuxPropId_Id), out auxKeys))
                {
                    auxKeys = AppServiceContext.AuxService.GetAuxKeysByAuxPropId(ctx, supplyRow.AuxPropId_Id, auxIds);
                    globalContext.DicMtrlAuxDimKeys[string.Concat(supplyRow.MaterialId.MsterID, "#", supplyRow.AuxPropId_Id)] = auxKeys;
                }
            }
            if (!auxKeys.IsEmpty())
            {
                dimInfo.AddRange(auxKeys);
            }
            if (!dimInfo.IsEmpty())
            {
                // Example: master 100, BOM master 55 and aux keys a and b give "100_" followed by
                // the MD5 string of "55_a_b"; with no parts, the key is just "100".
                supplyRow.SPlanDimKey = supplyRow.MaterialId.MsterID.ToString() + "_" + Extentions.ToMD5String(string.Join("_", dimInfo));
            }
            else
            {
                supplyRow.SPlanDimKey = supplyRow.MaterialId.MsterID.ToString();
            }
        }

        /// <summary>
        /// 检查BOM是否匹配
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="provider">MrpDemandConextInServiceContainer</param>
        /// <param name="mrpDemandContext">MrpDemandContext</param>
        /// <param name="supplyRow">供应行</param>
        /// <returns></returns>
        private bool IsPlanBomMatch(Context ctx, MrpDemandContext mrpDemandContext, DynamicObject supplyRow, IExtendServiceProvider serviceProvider, bool bIsSubsItem)
        {
            // Whether BOM affects planning is read from the material's IsBomAffectPlan.
            bool isPlanPolicyConsiderBom = mrpDemandContext.MaterialDataEntity.GetDynamicObjectItemValue<bool>("IsBomAffectPlan", false);
            DemandData demandSource = ((DemandData)(DynamicObject)mrpDemandContext.DemandDataEntity);
            SupplyData rowSupplySource = ((SupplyData)(DynamicObject)supplyRow);
            // A demand BOM id that no longer loads is logged as an error and the run is aborted
            // through ThrowAbortedException, before the BOM setting is checked.
            if (demandSource.BomId_Id > 0 && demandSource.BomId == null)
            {
                string errormsg = string.Format(ResManager.LoadKDString("标识为{0}的单据【{1}】第{2}行分录BOM版本字段记录的内码不为零，但该内码对应的BOM己经删除，请检查！", "015094000028333", SubSystemType.MFG), demandSource.RelationFormId_Id, demandSource.RelationBillNo, demandSource.RelationEntrySeq);
                serviceProvider.GetService<IMrpLogService>().WriteLog(errormsg, Enu_MrpLogClass.Error, Enu_MrpLogDetailClass.Error_000083);
                MrpServiceContainerUtil.ThrowAbortedException(serviceProvider, MFGErrorIdConst.PLNErrorId.MrpUnknownError, errormsg);
            }
            var isMatch = true;
            if (!isPlanPolicyConsiderBom)
            {
                return isMatch;
            }

            long masterdemandBomid = demandSource.BomId_Id;
            // Comparison uses BOM master ids, so two BOM ids that share a master id match.
            long masterdemandMsterId = masterdemandBomid == 0 ? 0 : demandSource.BomId.MsterID;
            // For a substitute supply, the BOM of the first row in the supply's substitution group
            // replaces the demand BOM; a missing group rejects the supply.
            if (bIsSubsItem)
            {
                DynamicObject bomSubEntryRowInfo = null;
                if (!mrpDemandContext.SubstitutionDataObjects.TryGetValue(rowSupplySource.SPlanDimKey, out Dictionary<string, DynamicObject> dicSubs))
                {
                    return false;
                }
                bomSubEntryRowInfo = dicSubs.Values.FirstOrDefault();
                var treeEntryEntity = (TreeEntity)bomSubEntryRowInfo;
                masterdemandBomid = treeEntryEntity.BOMID_Id;
                masterdemandMsterId = masterdemandBomid == 0 ? 0 : treeEntryEntity.BOMID.MsterID;
            }

            // 通过BOM控制是否需要避免交叉供应
            if (isPlanPolicyConsiderBom)
            {
                // If one side has no BOM and the other has one, the check fails; if both have
                // none, it passes; otherwise the master ids decide. For example, demand BOM 0
                // against supply BOM 300 fails, and 0 against 0 passes.
                if (isMatch)
                {
                    // 当没有物料替代时，比对需求单据与计划单据的物料一致时，比较BOM版本
                    // 替代或者需求单据与供应单据的物料不一致，比较则转换为反算的计算bom版本与供应单据的BOM版本是否匹配
                    // 其他情况则默认匹配
                    if (masterdemandBomid <= 0 && rowSupplySource.BomId_Id > 0 || masterdemandBomid > 0 && rowSupplySource.BomId_Id <= 0)
                    {
                        isMatch = false;
                    }
                    else if (masterdemandBomid == 0 && rowSupplySource.BomId_Id == 0)
                    {
                        isMatch = true;
                    }
                    else
                    {
                        isMatch = masterdemandMsterId == rowSupplySource.BomId.MsterID;
                    }
                }
            }

            return isMatch;
        }

        /// <summary>
        /// 是否匹配项目号
        /// </summary>
        /// <param name="mrpGlobalDataContext"></param>
        /// <param name="mrpDemandContext"></param>
        /// <param name="supplyRow"></param>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        private bool IsMtoNoMatch(MrpGlobalDataContext mrpGlobalDataContext, MrpDemandContext mrpDemandContext, DynamicObject supplyRow, IExtendServiceProvider serviceProvider, bool bIsSubsItem)
        {
            // Project numbers are compared only when the material's IsMtoAffectPlan is true;
            // otherwise every supply passes this check.
            var isMatch = true;

            // 检查配置中是否考虑项目号
            var isConsiderMtoNo = mrpDemandContext.MaterialDataEntity.GetDynamicObjectItemValue<bool>("IsMtoAffectPlan", false);
            DemandData demandSource = ((DemandData)(DynamicObject)mrpDemandContext.DemandDataEntity);
            SupplyData rowSupplySource = ((SupplyData)(DynamicObject)supplyRow);

            if (isConsiderMtoNo)
            {
                if (isMatch)
                {

                    isMatch = MrpNetCalcUtil.IsMtoMatch(mrpGlobalDataContext, demandSource.RelationFormId_Id, demandSource.MtoNo, rowSupplySource.RelationFormId_Id, rowSupplySource.MtoNo);
                }
            }

            return isMatch;
        }

        /// <summary>
        /// 添加供应数据行
        /// </summary>
        /// <param name="mrpDemandContext">MrpDemandContext</param>
        /// <param name="supplyRow">供应行</param>
        /// <param name="bIsSubsItem">是否替代</param>
        /// <param name="bIdOrderSubItem">是否订单关联替代</param>
        /// <param name="bIsAheadSupply">是否提前供应</param>
        /// <param name="bomEntryView">子件</param>
        private void AddSupplyRow(MrpDemandContext mrpDemandContext, DynamicObject supplyRow, bool bIsSubsItem, bool bIdOrderSubItem, bool bIsAheadSupply, TreeEntity bomEntryView = null)
        {
            // ExtendControl is rebuilt from zero: bit 1 marks ahead and bit 2 delayed supply, and
            // substitute supply adds bit 4, giving 1, 2, 5 or 6.
            var supplySource = ((SupplyData)(DynamicObject)supplyRow);
            supplySource.ExtendControl = 0;

            // When the row was accepted through order substitution, the priority already set by
            // the caller is kept; otherwise it comes from the BOM entry's MRPPriority, or 0
            // without an entry.
            if (!bIdOrderSubItem)
            {
                // 优先级计算
                supplySource.SubsPriority = bomEntryView == null ? 0 : bomEntryView.MRPPriority;
            }
            // Every accepted row goes into SupplyDataEntities and into exactly one of four lists:
            // substitute ahead, substitute delayed, ahead or delayed.
            mrpDemandContext.SupplyDataEntities.Add(supplyRow);

            if (bIsSubsItem)
            {
                if (bIsAheadSupply)
                {
                    supplySource.ExtendControl |= 5L;
                    mrpDemandContext.SubsSupplyAheadDataEntities.Add(supplyRow);
                    return;
                }
                supplySource.ExtendControl |= 6L;
                mrpDemandContext.SubsSupplyDelayDataEntities.Add(supplyRow);
                return;
            }
            if (bIsAheadSupply)
            {
                supplySource.ExtendControl |= 1L;
                mrpDemandContext.SupplyAheadDataEntities.Add(supplyRow);
                return;
            }
            supplySource.ExtendControl |= 2L;
            mrpDemandContext.SupplyDelayDataEntities.Add(supplyRow);
        }

        /// <summary>
        /// 判断供应组织条件是否符合
        /// </summary>
        /// <param name="mrpDemandContext"></param>
        /// <param name="supplyRow"></param>
        /// <param name="bIsSubsItem">是否为需求替代</param>
        /// <param name="validSupplyOrgIds">目标需求产出组织的有效规划组织</param>
        /// <returns></returns>
        private bool IsSupplyOrgCondition(MrpDemandContext mrpDemandContext, SupplyData supplyRow, bool bIsSubsItem, List<long> validSupplyOrgIds, MrpMetadataContext mrpMetadataContext)
        {
            var demandSource = ((DemandData)(DynamicObject)mrpDemandContext.DemandDataEntity);

            // 获取目标组织，如果是需求替代单据组织，则取需求替代单据组织，如果需求单据组织，则取需求单据
            long demandOrgId = 0;
            // The target organization is the substitution row's ChildSupplyOrgId for a substitute
            // supply, or otherwise the demand's SupplyOrgId; a missing substitution group rejects
            // the supply.
            if (bIsSubsItem)
            {
                DynamicObject bomSubEntryRowInfo = null;
                if (!mrpDemandContext.SubstitutionDataObjects.TryGetValue(supplyRow.SPlanDimKey, out Dictionary<string, DynamicObject> dicSubs))
                {
                    return false;
                }
                bomSubEntryRowInfo = dicSubs.Values.FirstOrDefault();
                var treeEntryEntity = (TreeEntity)bomSubEntryRowInfo;

                demandOrgId = treeEntryEntity.ChildSupplyOrgId_Id;
            }
            else
            {
                demandOrgId = demandSource.SupplyOrgId_Id;
            }

            // 当不考虑供应组织自身时，需要检查业务组织，及跨规划库存有效组织
            if (!mrpMetadataContext.DemandOrgNoSupplyOneself)
            {
                // With DemandOrgNoSupplyOneself off and an explicit target, the in-stock
                // organization must equal the target, the demand or in-stock organization of the
                // demand, or, for requirement-order demands, the business organization. An
                // explicit target means a substitute with an organization above zero, or a demand
                // marked NoSupplyOneself.
                if ((bIsSubsItem && demandOrgId > 0) || (!bIsSubsItem && MrpNetCalcUtil.HasDemandExtendAttribute(demandSource, Enu_MrpDemandExtendControl.NoSupplyOneself)))
                {
                    // Unless IsRoCrossOrgSupply is set, a requirement-order supply whose business
                    // organization differs from the demand organization is rejected first.
                    if (!mrpMetadataContext.IsRoCrossOrgSupply && supplyRow.RelationFormId_Id.Equals("PLN_REQUIREMENTORDER") && supplyRow.OrgId_Id != demandSource.DemandOrgId_Id)
                    {
                        return false;
                    }

                    // 供应组织等于实际组织
                    return supplyRow.InStockOrgId == demandOrgId
                        // 供应组织等于需求组织
                        || supplyRow.InStockOrgId == demandSource.DemandOrgId_Id
                        // 供应组织等于入库组织
                        || supplyRow.InStockOrgId == demandSource.InstockOrgId_Id
                        // 供应组织等于业务组织
                        || (supplyRow.InStockOrgId == demandSource.OrgId_Id && StringUtils.EqualsIgnoreCase(demandSource.RelationFormId_Id, "PLN_REQUIREMENTORDER"));
                }

                // 供应组织等于入库组织
                return supplyRow.SupplyOrgId_Id == supplyRow.InStockOrgId
                    // 供应组织等于需求组织
                    || supplyRow.InStockOrgId == demandSource.DemandOrgId_Id
                    // 规划物料的供应组织
                    || validSupplyOrgIds.Contains(supplyRow.InStockOrgId)
                    // 供应组织等于入库组织
                    || supplyRow.InStockOrgId == demandSource.InstockOrgId_Id
                    // 供应组织等于业务组织
                    || (supplyRow.InStockOrgId == demandSource.OrgId_Id && StringUtils.EqualsIgnoreCase(demandSource.RelationFormId_Id, "PLN_REQUIREMENTORDER"));
            }

            // With DemandOrgNoSupplyOneself on, the demand-organization alternative is dropped
            // both here and in the general case below. What remains is own-organization supply,
            // valid plan-area organizations, the in-stock organization, and the requirement-order
            // business organization.
            if ((bIsSubsItem && demandOrgId > 0) || (!bIsSubsItem && MrpNetCalcUtil.HasDemandExtendAttribute(demandSource, Enu_MrpDemandExtendControl.NoSupplyOneself)))
            {
                // Same cross-organization requirement-order rejection as above.
                if (!mrpMetadataContext.IsRoCrossOrgSupply && supplyRow.RelationFormId_Id.Equals("PLN_REQUIREMENTORDER") && supplyRow.OrgId_Id != demandSource.DemandOrgId_Id)
                {
                    return false;
                }
                // 供应组织等于实际组织
                return supplyRow.InStockOrgId == demandOrgId
                    // 供应组织等于入库组织
                    || supplyRow.InStockOrgId == demandSource.InstockOrgId_Id
                    // 供应组织等于业务组织
                    || (supplyRow.InStockOrgId == demandSource.OrgId_Id && StringUtils.EqualsIgnoreCase(demandSource.RelationFormId_Id, "PLN_REQUIREMENTORDER"));
            }
            //出库组织或供应组织不等于入库组织的不取（“启用无需供应组织存货”关闭的时候，即需求为配套中心时，取入库组织为配套中心的供应单据。需求为仓库组织时，取入库组织为仓库组织的供应单据）
            return supplyRow.SupplyOrgId_Id == supplyRow.InStockOrgId
                // 规划物料的供应组织
                || validSupplyOrgIds.Contains(supplyRow.InStockOrgId)
                // 供应组织等于入库组织
                || supplyRow.InStockOrgId == demandSource.InstockOrgId_Id
                // 供应组织等于业务组织
                || (supplyRow.InStockOrgId == demandSource.OrgId_Id && StringUtils.EqualsIgnoreCase(demandSource.RelationFormId_Id, "PLN_REQUIREMENTORDER"));
        }

        /// <summary>
        /// 判断单据类型组合条件是否匹配
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <param name="supplyRow"></param>
        /// <returns></returns>
        private bool IsRoConditionMatch(
            DemandData demandRowView,
            SupplyData supplyRow)
        {
            //单据为需求订单时：不跨单据防止互相供应：供应的单据类型BillTypeID_Id和单据编号RelationBillNo与需求的单据类型和编号不一样
            if (demandRowView.RelationFormId_Id != "PLN_REQUIREMENTORDER")
            {
                // Every demand that is not a requirement order passes.
                return true;
            }
            // A requirement order cannot supply itself: a requirement-order supply with the same
            // RelationInterId is rejected, while other requirement orders pass.
            if (supplyRow.RelationFormId_Id == "PLN_REQUIREMENTORDER"
                && demandRowView.RelationInterId == supplyRow.RelationInterId)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断供应日期是否符合日期(主要用于控制保质期类型的物料 - 供应日期范围控制)
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <param name="supplyRow"></param>
        /// <returns></returns>
        private bool IsInvExpiryDateMatch(
            DemandData demandRowView,
            SupplyData supplyRow)
        {
            // A missing date on either side counts as a match.
            var isMatch = true;

            if (supplyRow.PlanFinishDate != null && demandRowView.DemandDate != null)
            {
                // 完工日期早于需求日期50年以上时视为匹配
                if (supplyRow.PlanFinishDate < demandRowView.DemandDate.Value.AddYears(-50))
                {
                    // A planned finish more than 50 years before the demand date is accepted
                    // outright.
                    return isMatch;
                }
                // 跨度完工日期小于需求日期 false
                if (demandRowView.DemandDate.Value.Date > supplyRow.PlanFinishDate.Value.Date)
                {
                    // Otherwise, a finish day before the demand day rejects the supply. Times of
                    // day are ignored, so finishing later on the same day still matches.
                    isMatch = false;
                }
            }

            return isMatch;
        }

        #region AuxPropMatchInfo
        /// <summary>
        /// 辅助属性缓存类
        /// </summary>
        [Serializable]
        private class AuxPropMatchInfo
        {
            /// <summary>
            /// 物料内码
            /// </summary>
            public long MaterialId { get; set; }
            /// <summary>
            /// 源辅助属性
            /// </summary>
            public long SrcAuxPropId { get; set; }
            /// <summary>
            /// 目标辅助属性
            /// </summary>
            public long DstAuxPropId { get; set; }

            /// <summary>
            /// 匹配类型
            /// </summary>
            public Enu_AuxPropIdMatchType MatchType { get; set; }

            /// <summary>
            /// Result of the comparison stored under this key.
            /// </summary>
            public bool IsMatch { get; set; }

            /// <summary>
            /// Whether the material has any affecting property for this match type; read back
            /// through the per-material key.
            /// </summary>
            public bool HasAffectedAuxProperty { get; set; }

            /// <summary>
            /// Per-material key without the property ids: MRP_, the material id, and the match
            /// type's enum name under default formatting.
            /// </summary>
            public string GetAffectedCacheKey()
            {
                return string.Format("MRP_{0}_{1}", MaterialId, MatchType);
            }

            public override string ToString()
            {
                // Pair key with the match type written as its integer; the source and target order
                // is part of the key.
                return string.Format("MRP_{0}_{1}_{2}_{3}", MaterialId, SrcAuxPropId, DstAuxPropId, (int)MatchType);
            }
        }


        #endregion
    }
}
