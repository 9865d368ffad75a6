/*
 * Balances MRP net requirements one low-level code at a time, from MinLLC to MaxLLC. For each
 * level a demand queue builder groups demand rows by material dimension, and substitute materials
 * are validated. Each dimension is then dequeued, sorted and cut into commit-sized slices. For
 * each slice, surplus reserve links are released and the four net-calc policy groups run in a
 * fixed order: first-single, middle-batch, last-single, last-batch. In-memory results are
 * committed whenever the slice counter reaches _CountPerCommit. MtrlBomAuxGroups and ChkBomIds
 * collect data across all levels for the closing BOM integrity check, and PrevPOCount/PrevROCount
 * turn the global order counters into per-level figures for the log.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;

using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.ATOWriteOffStrategy;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.DemandQueue;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.Contracts.PRD;

namespace IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp
{
    /// <summary>
    /// 本逻辑主要完成MRP净需求平衡计算
    /// </summary>
    [StartLog("L0011")]
    [EndLog("L0012")]
    [MrpProgressItem("P0007", "100")]
    public class NetCalcLogicUnit : AbstractMrpLogicUnit
    {
        /// <summary>
        /// 本逻辑单元的描述
        /// </summary>
        public override string Description
        {
            get { return ResManager.LoadKDString("本逻辑主要完成MRP净需求平衡计算", "015095000003017", SubSystemType.MFG); }
        }

        /// <summary>
        /// Maps a material id (the supply-organization version when one is found) to the set of
        /// auxiliary property ids seen on its demand rows. It is filled in DoComputeLogicByLLC only
        /// when the schema option NoCheckBomIntegrity is off, grows across every level without
        /// being cleared here, and is handed whole to BomIntegrityCheck.
        /// </summary>
        private Dictionary<long, HashSet<long>> MtrlBomAuxGroups = new Dictionary<long, HashSet<long>>();

        /// <summary>
        /// BOM ids greater than zero taken from demand rows during the same collection pass. They
        /// are passed to the BOM check as "bomIds".
        /// </summary>
        private HashSet<long> ChkBomIds = new HashSet<long>();

        /// <summary>
        /// 本次运算参与计算的物料(计划维度)数
        /// </summary>
        long sumDemandMtrlCount = 0;

        /// <summary>
        /// 已生成的计划订单数
        /// </summary>
        long PrevPOCount = 0;
        /// <summary>
        /// 已生成的组织间需求单数
        /// </summary>
        long PrevROCount = 0;

        /// <summary>
        /// 保存首个MRP计算策略
        /// </summary>
        private IList<AbstractNetCalcPolicy> _firstPolicies;
        /// <summary>
        /// 首个MRP计算策略集合
        /// </summary>
        protected IList<AbstractNetCalcPolicy> FirstSingleDataPolicies
        {
            get
            {
                // An empty result is not cached, so when no policy has this call style the filter
                // over DataPolicies runs again on every access.
                if (_firstPolicies == null || _firstPolicies.Count <= 0)
                {
                    // Keeps only the net-calc policies marked for first-single execution.
                    // DoFirstSingleDataPolicy runs these once per demand row.
                    _firstPolicies = DataPolicies.OfType<AbstractNetCalcPolicy>().Where(
                            o => o.CallStyle == AbstractNetCalcPolicy.Enu_NetCalcPolicyCallStyle.KdFirstSingleExecutionMode).ToList();
                }
                return _firstPolicies;
            }
        }
        /// <summary>
        /// 保存中间MRP计算策略
        /// </summary>
        private IList<AbstractNetCalcPolicy> _middlePolicies;
        /// <summary>
        /// 中间MRP计算策略集合
        /// </summary>
        protected IList<AbstractNetCalcPolicy> MiddleBatchDataPolicies
        {
            get
            {
                if (_middlePolicies == null || _middlePolicies.Count <= 0)
                {
                    // Middle-batch policies run once per slice, after every row of the slice has
                    // gone through the first-single policies.
                    _middlePolicies = DataPolicies.OfType<AbstractNetCalcPolicy>().Where(
                            o => o.CallStyle == AbstractNetCalcPolicy.Enu_NetCalcPolicyCallStyle.KdMiddleBatchExecutionMode).ToList();
                }
                return _middlePolicies;
            }
        }
        /// <summary>
        /// 保存最后MRP计算策略
        /// </summary>
        private IList<AbstractNetCalcPolicy> _lastPolicies;
        /// <summary>
        /// 最后MRP计算策略集合
        /// </summary>
        protected IList<AbstractNetCalcPolicy> LastSingleDataPolicies
        {
            get
            {
                if (_lastPolicies == null || _lastPolicies.Count <= 0)
                {
                    // Last-single policies run once per net-demand group of a slice, in
                    // DoLastSingleDataPolicy.
                    _lastPolicies = DataPolicies.OfType<AbstractNetCalcPolicy>().Where(
                            o => o.CallStyle == AbstractNetCalcPolicy.Enu_NetCalcPolicyCallStyle.KdLastSingleExecutionMode).ToList();
                }
                return _lastPolicies;
            }
        }
        /// <summary>
        /// 保存最后批量MRP计算策略
        /// </summary>
        private IList<AbstractNetCalcPolicy> _lastBatchPolicies;
        /// <summary>
        /// 最后批量MRP计算策略集合
        /// </summary>
        protected IList<AbstractNetCalcPolicy> LastBatchDataPolicies
        {
            get
            {
                if (_lastBatchPolicies == null || _lastBatchPolicies.Count <= 0)
                {
                    // Last-batch policies run once per slice, as the final policy step before the
                    // slice is counted and possibly committed.
                    _lastBatchPolicies = DataPolicies.OfType<AbstractNetCalcPolicy>().Where(
                            o => o.CallStyle == AbstractNetCalcPolicy.Enu_NetCalcPolicyCallStyle.KdLastBatchExecutionMode).ToList();
                }
                return _lastBatchPolicies;
            }
        }

        /// <summary>
        /// Number of demand rows processed before in-memory data is written to the database. The
        /// value 1000 is only a default; BeforeExecuteLogicUnit replaces it with
        /// MrpMetadataContext.MrpCommitCount.
        /// </summary>
        int _CountPerCommit = 1000;

        /// <summary>
        /// 逻辑执行前处理
        /// </summary>
        /// <returns></returns>
        protected override bool BeforeExecuteLogicUnit()
        {
            var glb = ExtendServiceProvider.GetService<MrpGlobalDataContext>();
            // Clears the shared DS material items before any level runs, so nothing left from an
            // earlier use of the global context reaches this pass.
            glb.ClearDSMaterialItems();

            // Read before the base pre-processing so the slicing in DoComputeLogicByLLC uses the
            // configured commit size.
            _CountPerCommit = MrpMetadataContext.MrpCommitCount;
            return base.BeforeExecuteLogicUnit();
        }

        /// <summary>
        /// 执行当前逻辑
        /// </summary>
        protected override void OnExecuteLogicUnit()
        {
            // A MaxLLC of -1 is treated as nothing to compute. The method returns before any
            // level, log, BOM check or plan-area message.
            if (MrpGlobalDataContext.MaxLLC == -1)
            {
                return;
            }
            //计划进度 
            var dLevelProgress = new decimal(80) / System.Math.Abs(
                MrpGlobalDataContext.MaxLLC - MrpGlobalDataContext.MinLLC + 1);

            // One builder is created here through the overridable factory and reused for every
            // level; each level re-initializes it with a fresh demand context.
            var demandQueueBuilder = CreateDemandQueueBuilder();

            //循环计算BOM低位码
            for (long i = MrpGlobalDataContext.MinLLC; i <= MrpGlobalDataContext.MaxLLC; i++)
            {
                //按照低位码计算,每个低位码一个事务日志
                DoComputeLogicByLLC(dLevelProgress, demandQueueBuilder, i);
                //写MRP的日志
                ExtendServiceProvider.GetService<IMrpLogService>().Flush();
            }
            //净需求计算结束
            this.ProgressMessage = ResManager.LoadKDString("净需求计算结束", "015095000003393", SubSystemType.MFG);
            // Eighty is the share of progress spread over the levels, so the bar rests at the end
            // of that share once every level is done.
            this.ProgressValue = new decimal(80);

            // sumDemandMtrlCount is incremented in DoComputeLogicByLLC once for each slice handed
            // to the policies.
            var mesg = string.Format(
                ResManager.LoadKDString("本次运算共有{0}个物料(不同计划维度算单独的物料)参与MRP运算！", "015095000014489", SubSystemType.MFG), this.sumDemandMtrlCount);
            ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(mesg, Enu_MrpLogClass.OperationProgress, Enu_MrpLogDetailClass.MrpCalcCheckPoint, false);

            //bom一致性检查
            BomIntegrityCheck();

            // The plan-area count is logged only when the plan-area view has entries.
            if (!this.MrpGlobalDataContext.MrpPlanAreaDataView.IsEmpty())
            {
                mesg = string.Format(ResManager.LoadKDString("本次运算共有{0}个计划区参与MRP运算！", "015095000015054", SubSystemType.MFG), this.MrpGlobalDataContext.MrpPlanAreaDataView.Count());
                ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(mesg, Enu_MrpLogClass.OperationProgress, Enu_MrpLogDetailClass.MrpCalcCheckPointPlanArea, true);
            }
        }

        /// <summary>
        ///  按低位嗎循环计算
        /// </summary>
        /// <param name="dLevelProgress">每层低位嗎占用的进度值</param>
        /// <param name="demandQueueBuilder">需求队列生成器</param>
        /// <param name="i">低位嗎值</param>
        protected virtual void DoComputeLogicByLLC(decimal dLevelProgress, AbstractDSQueueBuilder demandQueueBuilder, long i)
        {
            //获取需求信息 
            this.ProgressMessage = string.Format(ResManager.LoadKDString("正在获取第{0}层需求信息...", "015095000003011", SubSystemType.MFG), i);

            // 不开启全物料运算时。为了速度再次精准取本次运算的物料的允许高位码范围的特性版本
            if (!MrpMetadataContext.IsLoadAllMaterial)
            {
                //相邻的3行高位码范围，以便取到最精确的特性版本
                if (MrpGlobalDataContext.IsSimulateAdjustWillInDate)
                {
                    // Loads materials for the current level and both neighbours when simulated
                    // adjustment of will-in dates is on. This runs only when not every material is
                    // already loaded.
                    MrpServiceContainerUtil.LoadLowestMaterialToMemory(ExtendServiceProvider, new List<long>() { i, i + 1, i - 1 });
                }
                else
                {
                    // Without simulated adjustment, only the current level and the one below it (i
                    // + 1) are loaded.
                    MrpServiceContainerUtil.LoadLowestMaterialToMemory(ExtendServiceProvider, new List<long>() { i, i + 1 });
                }

            }

            //ATO物料虚件自动冲销处理因为实件也在当前低位码运算，故需要导入实件需求到MRP内存
            ExecuteAtoPolicy(i);

            // A new demand context is created per level and released by DetachAll at the end of
            // the level. Its counters start at zero: RunOverCount grows by each slice's row count,
            // and Count is later used as the denominator for progress.
            var mrpDemandDataContext = new MrpDemandDataContext(ExtendServiceProvider);
            mrpDemandDataContext.RunOverCount = 0;
            // The level is set on the context before the builder is initialized with it.
            mrpDemandDataContext.LLC = i;
            mrpDemandDataContext.Count = 0;

            // After Execute, the context's SortedDataQueue holds one list of demand rows per
            // material dimension. That queue is validated, mapped to supply master ids, then
            // drained below.
            demandQueueBuilder.InitializeContext(mrpDemandDataContext, ExtendServiceProvider);
            //加载数据，收集需求，按照物料(包含辅助属性物料)收集
            demandQueueBuilder.Execute();

            //检查物料
            CheckMaterialValid(mrpDemandDataContext.SortedDataQueue);

            // The same queue object, not a copy, is used below, so each Dequeue removes the
            // dimension from the context's queue as well.
            var lstDemandRowsByMtrlDim = mrpDemandDataContext.SortedDataQueue;
            //获取每个需求的子物料的主键ID集合
            mrpDemandDataContext.MasterIdForDemandRow = GetSupplyMasterId(lstDemandRowsByMtrlDim);
            // Only this method's parameter is cleared. OnExecuteLogicUnit keeps its own reference
            // and passes the same builder to the next level.
            demandQueueBuilder = null;

            string mesg1 = string.Format(ResManager.LoadKDString("第{0}层计算开始，获取需求{1}笔", "015099000022516", SubSystemType.MFG), i, mrpDemandDataContext.Count);
            ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(mesg1, Enu_MrpLogClass.OperationProgress, Enu_MrpLogDetailClass.MrpCalcCheckPoint, false);

            //重订货点信息
            var dicRopReOrderInfo = new Dictionary<string, DynamicObject>();
            // Reorder-point data is fetched only for ROP planning or when the planning-dimension
            // minimum PO quantity is enabled; otherwise an empty dictionary is passed on.
            if (this.MrpGlobalDataContext.IsRopPlan || MrpMetadataContext.IsEnablePlanDimMinPoQty)
            {
                dicRopReOrderInfo = MrpNetCalcUtil.GetMaterialRopReOrderInfo(Context, lstDemandRowsByMtrlDim, ExtendServiceProvider);
            }
            // Runs on every level, before any dimension is balanced, over all rows in the queue.
            MrpNetCalcUtil.SaveDemandDataByDemandDateChange(Context, lstDemandRowsByMtrlDim, ExtendServiceProvider);

            MrpNetDataManage demandDatas = null;
            // When all materials are loaded, one MrpNetDataManage covers the whole level, built
            // from every row of every dimension. Otherwise a separate one is built per dimension
            // inside the loop.
            if (MrpMetadataContext.IsLoadAllMaterial)
            {
                demandDatas = new MrpNetDataManage(lstDemandRowsByMtrlDim.SelectMany(s => s).ToList(), ExtendServiceProvider);
            }

            //已处理但未提交的需求行数
            var rowStart = 0;
            // Keyed by demand organization, then by demand date. Shared by all dimensions of the
            // level, so an organization key is overwritten each time a later dimension has rows
            // for that organization.
            var dicDemandContentsByDate = new Dictionary<long, Dictionary<DateTime, IGrouping<DateTime, MrpDemandContext>>>();
            // Each pass takes one dimension. rowStart is not reset between dimensions, so a commit
            // batch can span several dimensions.
            while (lstDemandRowsByMtrlDim.Count > 0)
            {
                // Cancellation is checked once per dimension. The exception leaves the level
                // without the trailing commit of pending rows.
                if (this.MrpGlobalDataContext.IsMrpCancel)
                {
                    throw new KDBusinessException("MRP-OPCANCEL", ResManager.LoadKDString("用户取消本次MRP运算!", "0151515153518000016632", SubSystemType.MFG));
                }
                //出列(物料+辅助属性)
                var lstDemandRow = lstDemandRowsByMtrlDim.Dequeue();
                // The first row's demand data supplies the material id for the progress message of
                // every slice of this dimension.
                var firstDemandData = (IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.DemandData)lstDemandRow.First().DemandDataEntity;

                //按计算优先级排序需求行
                lstDemandRow = MrpNetCalcUtil.SortdDemand(this.MrpGlobalDataContext, lstDemandRow);
                // Runs after the standard priority sort, so an override sees rows already in
                // calculation-priority order. The base version returns the list unchanged.
                lstDemandRow = CustSortCurrDemandDatas(lstDemandRow);

                // Both dictionaries are created per dimension and are read back from the slice
                // context after each slice, so every slice of one dimension works on the same
                // plan-order data.
                Dictionary<long, DynamicObject> dicMrpPlanOrder = new Dictionary<long, DynamicObject>();
                Dictionary<long, Dictionary<DateTime, MrpDemandContext>> dicRopNeedPlanOrder = new Dictionary<long, Dictionary<DateTime, MrpDemandContext>>();

                //取得同物料维度供应信息
                var supplyItems = DoBeforeEachDim(lstDemandRow.First());

                // Under ROP, all rows of this dimension are grouped by demand organization and
                // then by demand date, so the policies can look at a whole organization's dated
                // demand at once.
                if (this.MrpGlobalDataContext.IsRopPlan)
                {
                    //如果启用ROP,那么同一个物料,同时计算多个需求组织,多个需求行，可能需要重订货点，把当前组织内的都先取出来.
                    var demandRows = lstDemandRow.GroupBy(p => Convert.ToInt64(p.DemandDataEntity["DemandOrgId_Id"]));
                    foreach (var demandRow in demandRows)
                    {
                        //  不同运算组织
                        var demandOrgId = demandRow.FirstOrDefault().DemandDataEntity.GetDynamicValue<long>("DemandOrgId_Id", 0);
                        //按需求日期分组
                        var demandRowList = demandRow.ToList()
                            .GroupBy(p => p.DemandDataEntity.GetDynamicValue<DateTime>("DemandDate", default(DateTime)))
                            .ToDictionary(p => p.Key);
                        // Example: two rows for organization 10 dated on the same day and one
                        // dated on another day give dicDemandContentsByDate[10] two date keys, the
                        // first holding two rows.
                        dicDemandContentsByDate[demandOrgId] = demandRowList;
                    }
                }

                if (!MrpMetadataContext.IsLoadAllMaterial)
                {
                    // One data manager per dimension, committed and disposed of once all its
                    // slices are done.
                    demandDatas = new MrpNetDataManage(lstDemandRow.ToList(), ExtendServiceProvider);
                }

                // Each slice takes at most _CountPerCommit - rowStart rows, so rowStart reaches
                // the commit size exactly. Example: commit size 1000, rowStart 700 left by earlier
                // dimensions, and 800 rows here. The first slice takes 300 rows, rowStart becomes
                // 1000, data is committed and rowStart resets to 0. The next slice takes the
                // remaining 500.
                while (lstDemandRow.Count > 0)
                {
                    //按提交数量截取需求行
                    var mrpDemandDimContext = new MrpDemandDimContext(lstDemandRow.Take(_CountPerCommit - rowStart).ToList());
                    // The plan-order dictionary carried from the previous slice of this dimension
                    // is handed on to the policies.
                    mrpDemandDimContext.DicMrpPlanOrder = dicMrpPlanOrder;
                    // ROP slices receive the dated demand, the ROP plan-order map and the reorder
                    // info. Minimum-PO-quantity mode receives only the reorder info.
                    if (this.MrpGlobalDataContext.IsRopPlan)
                    {
                        mrpDemandDimContext.DicDemandContextByDemandDate = dicDemandContentsByDate;
                        mrpDemandDimContext.DicRopNeedPlanOrder = dicRopNeedPlanOrder;
                        mrpDemandDimContext.DicRopReOrderInfo = dicRopReOrderInfo;
                    }
                    else if (MrpMetadataContext.IsEnablePlanDimMinPoQty)
                    {
                        mrpDemandDimContext.DicRopReOrderInfo = dicRopReOrderInfo;
                    }
                    // Null here only when not all materials are loaded and the dimension loop has
                    // not set it; in practice it is set either before the loop or at the start of
                    // each dimension.
                    mrpDemandDimContext.MrpDelayDemandDataManage = demandDatas;

                    // The actual slice size, which can be smaller than requested on a dimension's
                    // last slice. It drives rowStart, RunOverCount and the RemoveRange below.
                    var curRowCount = mrpDemandDimContext.MrpDemandContextRows.Count();
                    rowStart += curRowCount;

                    // Looked up by the first row's material id only to show the material number in
                    // the progress text.
                    var materialData = (IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData)this.MrpGlobalDataContext.MaterialDataObject(firstDemandData.MaterialId_Id);
                    this.ProgressMessage = string.Format(ResManager.LoadKDString("正在计算第{0}层物料【{1}】...({2}-{3})/{4}", "015095000003012", SubSystemType.MFG),
                        i, materialData.MaterialNumber, mrpDemandDataContext.RunOverCount + 1, mrpDemandDataContext.RunOverCount + curRowCount, mrpDemandDataContext.Count);
                    // Counted once per slice, so a dimension split across several slices adds more
                    // than one.
                    sumDemandMtrlCount++;

                    //收集BOM一致性检查的物料、辅助属性及BOM
                    if (!this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().NoCheckBomIntegrity)
                    {
                        // Starting value for the BOM collection. For rows with a supply
                        // organization it is replaced below by the id found in
                        // MaterialDataPkIdsEx.
                        long materialId = materialData.MaterialId;
                        // Walks every row still in the dimension, not only the current slice.
                        // Repeated visits on later slices add nothing new because both collections
                        // are hash sets.
                        foreach (var demandContext in lstDemandRow)
                        {
                            var demandData = (IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.DemandData)demandContext.DemandDataEntity;
                            if (ObjectUtils.IsNullOrEmpty(demandData))
                            {
                                continue;
                            }
                            //供应组织的物料
                            if (demandData.SupplyOrgId_Id > 0)
                            {
                                // Key is master id and supply organization joined by an
                                // underscore. For example, master 100 and organization 5 give
                                // "100_5".
                                var key = string.Format("{0}_{1}", materialData.MasterId, demandData.SupplyOrgId_Id);
                                this.MrpGlobalDataContext.MaterialDataPkIdsEx.TryGetValue(key, out materialId);
                                // TryGetValue writes 0 when the key is absent, so the dimension's
                                // own material id is used instead.
                                if (materialId == 0)
                                {
                                    materialId = materialData.MaterialId;
                                }
                            }
                            // Adds the row's auxiliary property id under the material, creating
                            // the set on first sight of that material.
                            if (MtrlBomAuxGroups.ContainsKey(materialId))
                            {
                                MtrlBomAuxGroups[materialId].Add(demandData.AuxPropId_Id);
                            }
                            else
                            {
                                MtrlBomAuxGroups[materialId] = new HashSet<long>() { demandData.AuxPropId_Id };
                            }
                            // A BOM id of 0 means the row has no BOM and is not checked.
                            if (demandData.BomId_Id > 0)
                            {
                                ChkBomIds.Add(demandData.BomId_Id);
                            }
                        }
                    }

                    // Surplus reserve links are released before any policy runs, so the policies
                    // see supply quantities already restored by the release.
                    ProcessSurplusLink(mrpDemandDimContext, supplyItems);
                    // Supply data is loaded per row inside this step. Middle-batch and last
                    // policies then rely on what the first-single policies left in the slice
                    // context.
                    DoFirstSingleDataPolicy(mrpDemandDimContext, supplyItems);
                    DoMiddleBatchDataPolicy(mrpDemandDimContext);
                    DoLastSingleDataPolicy(mrpDemandDimContext);
                    DoLastBatchDataPolicy(mrpDemandDimContext);

                    // Read back so the next slice starts from the dictionaries the policies left
                    // on this slice's context.
                    dicMrpPlanOrder = mrpDemandDimContext.DicMrpPlanOrder;
                    dicRopNeedPlanOrder = mrpDemandDimContext.DicRopNeedPlanOrder;

                    mrpDemandDataContext.RunOverCount += curRowCount;
                    // Example with MinLLC 1 and MaxLLC 4: dLevelProgress = 80 / 4 = 20. At level
                    // 2, with 500 of 1000 rows done, progress = (2 - 1) * 20 + 20 * 500 / 1000 =
                    // 30.
                    this.ProgressValue = (i - 1) * dLevelProgress + dLevelProgress * mrpDemandDataContext.RunOverCount / mrpDemandDataContext.Count;

                    // Commits only when the count hits the commit size exactly, which the Take
                    // limit above ensures can happen.
                    if (rowStart == _CountPerCommit)
                    {
                        //把内存中数据要写到DB中
                        MrpServiceContainerUtil.CommitMemoryData(ExtendServiceProvider);
                        rowStart = 0;
                    }

                    // Removes exactly the rows the slice took from the front of the list, which
                    // ends the inner loop once the dimension is exhausted.
                    lstDemandRow.RemoveRange(0, curRowCount);
                }

                // Per-dimension managers are committed and disposed of right away. A level-wide
                // manager instead appends this dimension's demand and is committed once after the
                // level.
                if (!MrpMetadataContext.IsLoadAllMaterial)
                {
                    demandDatas.CommitData();
                    demandDatas.Dispose();
                }
                else
                {
                    demandDatas.AppendCurrentDimDemandData();
                }
            }
            // Writes any rows processed since the last full batch, so no level ends with
            // uncommitted memory data.
            if (rowStart > 0)
            {
                MrpServiceContainerUtil.CommitMemoryData(ExtendServiceProvider);
            }

            //删除上层需求内存数据 为了节省大量的内存
            if (MrpMetadataContext.IsLoadAllMaterial)
            {
                // Commit and disposal of the level-wide manager happen only after every dimension
                // of the level is finished.
                demandDatas.CommitData();
                demandDatas.Dispose();
            }
            demandDatas = null;

            // Releases the level's demand context data before the next level builds a new one.
            mrpDemandDataContext.DetachAll();

            this.ProgressMessage = string.Format(ResManager.LoadKDString("正在提交第{0}层低位码运算的数据", "015095000010975", SubSystemType.MFG), i);
            // Logs the plan orders and inter-organization requirement orders created by this
            // level.
            WritePOROCountLog(i);
        }

        /// <summary>
        /// 处理子物料需求集合
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnSubsMtrlDemandRowsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Mrp计算后处理
        /// </summary>
        protected override void AfterExecuteLogicUnit()
        {
            // Exception information is processed only when the schema's first other-option row
            // does not set NoDealException. It runs after all levels, before the base
            // post-processing.
            if (this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().NoDealException == false)
            {
                //处理异常信息
                DealWithExceptionInfo();
            }

            base.AfterExecuteLogicUnit();
        }

        /// <summary>
        /// Override point for supplying another demand queue builder. It is called once per run, in
        /// OnExecuteLogicUnit.
        /// </summary>
        protected virtual AbstractDSQueueBuilder CreateDemandQueueBuilder()
        {
            return new DemandQueueBuilder();
        }

        /// <summary>
        /// 处理异常信息
        /// </summary>
        private void DealWithExceptionInfo()
        {
            //处理MRP计算产生异常信息的情况
            MrpAdjustUtil.CreateCancelAdjustData(ExtendServiceProvider);
            //保存MRP问题产生的假计划(计划问题)
            MrpAdjustUtil.SaveExceptionInfo(ExtendServiceProvider);
        }

        /// <summary>
        /// ATO物料虚件自动冲销
        /// </summary>
        /// <param name="lowBomcode">低位码</param>
        public virtual void ExecuteAtoPolicy(long lowBomcode)
        {
            // ATO write-off runs only when the run has ATO materials and multi-organization
            // write-off is enabled. It runs before demand collection so the demand it adds is in
            // memory for this level.
            if (this.MrpGlobalDataContext.IsHasAtoMaterial && this.MrpGlobalDataContext.IsEnableMultiOrgWriteOff)
            {
                var atoPolicy = new AtoWriteOffPolicy(lowBomcode, ExtendServiceProvider);
                atoPolicy.Execute();
            }
        }

        /// <summary>
        /// 自定义当前需求行排序
        /// </summary>
        /// <param name="curDemandRows">当前需求行</param>
        /// <returns></returns>
        protected virtual List<MrpDemandContext> CustSortCurrDemandDatas(List<MrpDemandContext> curDemandRows)
        {
            // Default keeps the order produced by the priority sort.
            return curDemandRows;
        }

        #region 每个维度(需求)开始前做的事情
        /// <summary>
        /// 每个需求前
        /// </summary>
        protected virtual Dictionary<long, List<DynamicObject>> DoBeforeEachDim(MrpDemandContext firstDemandRow)
        {
            // Rows of one dimension share an owner context, so the first row's context serves the
            // whole dimension.
            var mrpDemandDataContext = firstDemandRow.OwnerDataContext as MrpDemandDataContext;
            //获取供应数据
            var masterid = Convert.ToInt64(firstDemandRow.MaterialDataEntity["MasterId"]);
            // Supply rows are keyed as returned by GetSupplyItems. ProcessSurplusLink later
            // flattens all of them into one list.
            return mrpDemandDataContext.GetSupplyItems(masterid);
        }

        /// <summary>
        ///首个策略被使用
        /// </summary>
        protected virtual void DoFirstSingleDataPolicy(MrpDemandDimContext mrpDemandDimContext, Dictionary<long, List<DynamicObject>> supplyItems)
        {
            // For each row, supply data is fetched, the row is set as the current demand, and
            // every first-single policy runs against it in list order.
            foreach (var dataRow in mrpDemandDimContext.MrpDemandContextRows)
            {
                //取得供应信息
                ExtendServiceProvider.GetService<IMrpDSDataService>().GetMrpSupplyData(Context,
                    dataRow, ExtendServiceProvider, supplyItems);


                // Policies read the current row from the shared slice context, so it must be set
                // before they execute.
                mrpDemandDimContext.MrpDemandContext = dataRow;

                //掉用MRP的计算逻辑
                foreach (var policy in FirstSingleDataPolicies)
                {
                    // The same policy instances are reused for every row, and each time they get
                    // the slice context assigned again.
                    policy.MrpDemandDimContext = mrpDemandDimContext;
                    policy.Execute();
                }
            }
        }

        /// <summary>
        /// 每行计算完处理（过滤）
        /// </summary>
        protected virtual void DoMiddleBatchDataPolicy(MrpDemandDimContext mrpDemandDimContext)
        {
            // Batch policies see the whole slice at once, after every row has gone through the
            // first-single policies.
            foreach (var policy in MiddleBatchDataPolicies)
            {
                policy.MrpDemandDimContext = mrpDemandDimContext;
                policy.Execute();
            }
        }
        #endregion

        #region 每个维度(需求)开始后做的事情

        /// <summary>
        /// 按物料维度循环后续处理-逐个净需求分组执行
        /// </summary>
        protected virtual void DoLastSingleDataPolicy(MrpDemandDimContext mrpDemandDimContext)
        {
            // Each net-demand group is set as current on the slice context before the last-single
            // policies run over it.
            foreach (var contextGroup in mrpDemandDimContext.MrpNetDemandContextGroupRows)
            {
                mrpDemandDimContext.MrpNetDemandContextGroup = contextGroup;
                foreach (var policy in LastSingleDataPolicies)
                {
                    policy.MrpDemandDimContext = mrpDemandDimContext;
                    policy.Execute();
                }
            }
        }

        /// <summary>
        /// 按物料维度循环后续处理-批量执行
        /// </summary>
        protected virtual void DoLastBatchDataPolicy(MrpDemandDimContext mrpDemandDimContext)
        {
            // Runs once per slice, after every net-demand group is processed.
            foreach (var policy in LastBatchDataPolicies)
            {
                policy.MrpDemandDimContext = mrpDemandDimContext;
                policy.Execute();
            }
        }

        #endregion

        #region 数据处理过程中用到的方法

        /// <summary>
        /// 按物料主键收集需求行及其替代物料的主键
        /// </summary>
        /// <param name="lstDemandRowByMtrlDim">一个需求组的需求行集合</param>
        /// <returns></returns>
        private Dictionary<long, List<long>> GetSupplyMasterId(
            Queue<List<MrpDemandContext>> lstDemandRowByMtrlDim)
        {
            // Maps each material master id to the distinct master ids that can supply its demand:
            // itself plus eligible key substitute materials.
            var dic = new Dictionary<long, List<long>>();

            //以物料主键分组
            var lstDemandRowByMasterId = lstDemandRowByMtrlDim.GroupBy(o => System.Convert.ToInt64(o.FirstOrDefault().MaterialDataEntity["MasterId"]));

            // Dimensions are grouped by the master id of their first row, so several
            // auxiliary-property dimensions of one material fall into a single entry.
            foreach (var lstDemandRow in lstDemandRowByMasterId)
            {
                //供应子物料ID集合
                List<long> lstSupplyMasterId = new List<long>();
                foreach (var demandRow in lstDemandRow)
                {
                    foreach (var demandRowLoop in demandRow)
                    {
                        //获取需求行的物料的子物料主键集合
                        lstSupplyMasterId.AddRange(GetSupplyMasterIdsByDemand(demandRowLoop));
                    }
                }

                // GroupBy keys are unique, so Add cannot meet a duplicate key. Distinct removes
                // master ids repeated across rows.
                dic.Add(lstDemandRow.Key, lstSupplyMasterId.Distinct().ToList());
            }

            return dic;
        }

        /// <summary>
        /// Returns the demand material's own master id, followed by the master ids of the
        /// substitutes that pass the filter below.
        /// </summary>
        private IEnumerable<long> GetSupplyMasterIdsByDemand(MrpDemandContext mrpDemandContext)
        {
            List<long> masterIds = new List<long>();

            var demandRowView = (IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.DemandData)mrpDemandContext.DemandDataEntity;
            var materialDataView = (IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData)mrpDemandContext.MaterialDataEntity;
            // The demand's own material always comes first, whether or not substitutes qualify.
            masterIds.Add(materialDataView.MasterId);

            //需求包含作为关键件
            var existsSubsMaterialDatas = mrpDemandContext.SubstitutionDataObjects != null
                                            && MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView, Enu_MrpDemandExtendControl.CSDSubsMtrl)
                                            && this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdSubsMtrl;
            // Substitutes count only when the row has substitution data, the demand carries the
            // CSD substitute-material extension attribute, and the calculation option CsdSubsMtrl
            // is on.
            if (existsSubsMaterialDatas)
            {
                // Keeps key items whose replace policy differs from BreakRelationMaterial
                // (compared as its numeric string, from format "D") and whose child material is
                // not the demand's own material.
                var subsMtrldatas = mrpDemandContext.SubstitutionDataObjects.SelectMany(p => p.Value.Values).Select(o => (IxbeNo.MFG.Common.BusinessEntity.ENG.BomView.TreeEntity)o)
                        .Where(o => o.IskeyItem && o.ReplacePolicy != Enu_ReplaceStrategy.BreakRelationMaterial.ToString("D")
                             && o.MATERIALIDCHILD_Id != demandRowView.MaterialId_Id);
                foreach (var subsmaterialdata in subsMtrldatas)
                {
                    masterIds.Add(subsmaterialdata.MATERIALIDCHILD.MsterID);
                }
            }
            // May hold duplicates; GetSupplyMasterId removes them with Distinct.
            return masterIds;
        }

        /// <summary>
        /// 进行物料是否选择的校验
        /// </summary>
        private void CheckMaterialValid(Queue<List<MrpDemandContext>> lstDemandRowsByMtrlDim)
        {
            //需求占用替代物料
            List<Dictionary<string, Dictionary<string, DynamicObject>>> dicSubsMtrlDataObjects = lstDemandRowsByMtrlDim.SelectMany(lstDemandRow => lstDemandRow,
                                    (lstDemandRow, demandRow) => new { lstDemandRow, demandRow })
                                    .Where(c => c.demandRow.SubstitutionDataObjects != null && c.demandRow.SubstitutionDataObjects.Count() > 0)
                                    .Select(c => c.demandRow.SubstitutionDataObjects).ToList();
            // Returns early when no demand row in the level carries substitution data.
            if (dicSubsMtrlDataObjects == null || dicSubsMtrlDataObjects.Count() == 0)
            {
                return;
            }

            List<string> lstMaterial = new List<string>();
            // Filled from the first invalid material only. The message therefore names a single
            // use organization even when invalid materials come from several.
            string orgName = string.Empty;
            // Flattens the nested substitution dictionaries into one list of inner dictionaries,
            // whose values are the substitute BOM rows.
            List<Dictionary<string, DynamicObject>> lstSubsMtrlDataObjects = dicSubsMtrlDataObjects.SelectMany(p => p.Values).ToList();
            foreach (var loop in lstSubsMtrlDataObjects)
            {
                foreach (var item in loop.Values)
                {
                    // Each substitute row's child material object is what gets checked.
                    DynamicObject dataEntity = item["MATERIALIDCHILD"] as DynamicObject;
                    // When either status field is missing from the loaded object, only those two
                    // fields are re-read, by master id and use organization.
                    if (dataEntity["DocumentStatus"] == null || dataEntity["ForbidStatus"] == null)
                    {
                        //这里如果使用物料编码来查找物料会读取到物料编码相同,但是禁用且未审核的物料
                        var selectors = new List<string>();
                        selectors.Add("FDocumentStatus");
                        selectors.Add("FForbidStatus");
                        dataEntity = MFGBaseDataHelperUtil.LoadBaseDataObject(Context, "BD_MATERIAL", System.Convert.ToInt64(dataEntity["msterID"]),
                            System.Convert.ToInt64(dataEntity["UseOrgId_Id"]), selectors);
                    }

                    //如果文档状态为已审核并且禁用状态为未禁用，则状态正常
                    if (!"C".Equals(dataEntity["DocumentStatus"].ToString(), StringComparison.OrdinalIgnoreCase)
                        || !"A".Equals(dataEntity["ForbidStatus"].ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        // The organization name and number are built in the user's locale as
                        // "Name(Number)".
                        if (string.IsNullOrWhiteSpace(orgName))
                        {
                            orgName = (((DynamicObject)dataEntity["UseOrgId"])["Name"] as LocaleValue)[base.Context.UserLocale.LCID] + "(" + ((DynamicObject)dataEntity["UseOrgId"])["Number"] + ")";
                        }
                        // The material's localized name and number are recorded as "Name(Number)".
                        // Distinct later removes repeats.
                        var name = (dataEntity["Name"] as LocaleValue)[base.Context.UserLocale.LCID].ToString();

                        lstMaterial.Add(name + "(" + dataEntity["Number"] + ")");
                    }
                }
            }
            // All invalid materials of the level are reported together, with the invalid-material
            // error id, after the whole scan.
            if (lstMaterial.Count() > 0)
            {
                string msg = string.Format(ResManager.LoadKDString("使用组织 -- {0}，物料 -- {1}", "015095000018183", SubSystemType.MFG), orgName, string.Join(",", lstMaterial.Distinct()));
                MrpServiceContainerUtil.ThrowAbortedMessageException(ExtendServiceProvider, MFGErrorIdConst.PLNErrorId.MrpMtrlInvalidError, msg);
            }
        }

        /// <summary>
        /// 写日志：计划订单及需求单据变化统计
        /// </summary>
        private void WritePOROCountLog(long i)
        {
            // Builds a single log line per level: the level number, the new plan orders, and new
            // requirement orders when there are any.
            var logService = ExtendServiceProvider.GetService<IMrpLogService>();

            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(ResManager.LoadKDString("第{0}层计算结束", "0151515153522000022213", SubSystemType.MFG), i);

            // Per-level figure from the running global counter. Example: iGeneratePLCount 250
            // after this level and PrevPOCount 180 give 70 new plan orders, and PrevPOCount
            // becomes 250.
            var newPlan = this.MrpGlobalDataContext.iGeneratePLCount - PrevPOCount;
            builder.Append("，");//生成计划订单{0}张
            builder.AppendFormat(ResManager.LoadKDString("生成计划订单{0}张", "015099000022365", SubSystemType.MFG), newPlan);
            // Updated on every call, so the next level's delta starts from here.
            PrevPOCount = this.MrpGlobalDataContext.iGeneratePLCount;

            var newReq = this.MrpGlobalDataContext.iGenerateROCount - PrevROCount;
            // Requirement orders are mentioned only when new ones were made. The previous count is
            // updated only then, which yields the same delta because an unchanged counter gives
            // zero.
            if (newReq > 0)
            {
                builder.Append("，");//生成组织间需求单{0}张
                builder.AppendFormat(ResManager.LoadKDString("生成组织间需求单{0}张", "015099000022366", SubSystemType.MFG), newReq);
                PrevROCount = this.MrpGlobalDataContext.iGenerateROCount;
            }
            logService.WriteLog(builder.ToString(), Enu_MrpLogClass.OperationProgress, Enu_MrpLogDetailClass.MrpCalcCheckPoint, false);
        }

        /// <summary>
        /// BOM一致性检查
        /// </summary>
        private void BomIntegrityCheck()
        {
            // Skipped in trial run mode, when the schema turns off the BOM integrity check, or
            // when no material was collected during the levels.
            if (this.MrpGlobalDataContext.RunMode == Enu_ModelRunMode.KdTrial || this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().NoCheckBomIntegrity
                || MtrlBomAuxGroups.IsEmpty())
            {
                return;
            }

            var optionExt = OperateOption.Create();
            // The checked materials are the collected keys, passed together with their
            // auxiliary-property groups, the compute id and the BOM ids.
            optionExt.SetVariableValue("materialIds", MtrlBomAuxGroups.Keys.ToList());
            // 将本次运算的物料及辅助属性传送到BOM一致性检查.
            optionExt.SetVariableValue("MtrlBomAuxGroups", MtrlBomAuxGroups);
            // 计算批次ID
            optionExt.SetVariableValue("computeid", this.MrpGlobalDataContext.ComputeId);

            optionExt.SetVariableValue("bomIds", ChkBomIds.ToList());

            //需要处理的包含单据信息的集合
            if (!MrpGlobalDataContext.ComputeDataObjects.IsEmpty())
            {
                // When the run was started for specific documents, their ids are passed so the
                // check can limit itself to them.
                optionExt.SetVariableValue("IsSelectedBill", true);
                //销售订单
                var lstSoEntryID = MrpGlobalDataContext.ComputeDataObjects
                    .Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RelationFormId_Id"), "SAL_SaleOrder"))
                    .Select(s => s.GetDynamicValue<long>("RelationEntryId")).Distinct().ToList();
                // Sales orders and forecasts are identified by entry id, while requirement orders
                // and plan orders use the header id.
                optionExt.SetVariableValue("soEIds", lstSoEntryID);
                //需求单
                var lstROEntryID = MrpGlobalDataContext.ComputeDataObjects
                    .Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RelationFormId_Id"), "PLN_REQUIREMENTORDER"))
                    .Select(s => s.GetDynamicValue<long>("RelationInterId")).Distinct().ToList();
                optionExt.SetVariableValue("roIds", lstROEntryID);

                //预测
                var lstForecastEntryID = MrpGlobalDataContext.ComputeDataObjects
                         .Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RelationFormId_Id"), "PLN_FORECAST"))
                         .Select(s => s.GetDynamicValue<long>("RelationEntryId")).Distinct().ToList();
                optionExt.SetVariableValue("fcEIds", lstForecastEntryID);

                //生产订单
                var lstMOEntryID = MrpGlobalDataContext.ComputeDataObjects
                    .Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RelationFormId_Id"), "PRD_MO"))
                    .Select(s => s.GetDynamicValue<long>("RelationEntryId")).Distinct().ToList();
                // Production-order entry ids are converted to production BOM entry ids through the
                // service, and are passed only if any are found.
                if (!lstMOEntryID.IsEmpty())
                {
                    var ppbEntryID = AppServiceContext.GetService<IPPBOGaldeRo>().GetPPBOMEntryIdesByMOEntryID(Context, lstMOEntryID, true);

                    if (!ppbEntryID.IsEmpty())
                    {
                        optionExt.SetVariableValue("ppbEIds", ppbEntryID);
                    }
                }

                //计划订单
                var lstPlanOrderID = MrpGlobalDataContext.ComputeDataObjects
                    .Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RelationFormId_Id"), "PLN_PLANORDER"))
                    .Select(s => s.GetDynamicValue<long>("RelationInterId")).Distinct().ToList();
                // Plan orders are loaded with only FID and FMaterialIdChild, and the ids of their
                // PLBOMENTRY rows are passed as "plbEIds".
                if (!lstPlanOrderID.IsEmpty())
                {
                    var planMetaData = AppServiceContext.MetadataService.Load(Context, "PLN_PLANORDER", true) as FormMetadata;
                    BusinessInfo newBusinessInfo = planMetaData.BusinessInfo.GetSubBusinessInfo(new List<string> { "FID", "FMaterialIdChild" });

                    // Distinct here repeats the Distinct already applied when the list was built.
                    var models = AppServiceContext.ViewService.Load(Context, lstPlanOrderID.Distinct().Select(s => (object)s).ToArray(), newBusinessInfo.GetDynamicObjectType());

                    if (!models.IsEmpty())
                    {
                        List<long> lstEntryID = new List<long>();
                        foreach (var model in models)
                        {
                            var entitys = model.GetDynamicValue<DynamicObjectCollection>("PLBOMENTRY");
                            foreach (var entity in entitys)
                            {
                                var pkEntryID = entity.GetDynamicValue<long>("Id");

                                lstEntryID.Add(pkEntryID);
                            }
                        }
                        optionExt.SetVariableValue("plbEIds", lstEntryID);
                    }
                }
            }

            // Returns the check result; FuncResult is expected to hold the rows found with invalid
            // BOM versions.
            var result = ExtendServiceProvider.GetService<IBomCheckService>().BomIntegrityCheck(Context, optionExt);

            var rows = result.FuncResult as List<DynamicObject>;
            // Only a count is logged, under the data-quality log class.
            if (!rows.IsEmpty())
            {
                ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager.LoadKDString("本次运算组织内共有{0}条物料存在对应的不是有效的（未审核或禁用）BOM版本", "015095000020265", SubSystemType.MFG), rows.Count()), Enu_MrpLogClass.DataQuality, Enu_MrpLogDetailClass.MrpCalcCheckPointNotActiveBom, true);
            }
        }

        /// <summary>
        /// 处理当前需求关联过量部分
        /// </summary>
        /// <param name="mrpDemandDimContext"></param>
        /// <param name="supplyItems"></param>
        private void ProcessSurplusLink(MrpDemandDimContext mrpDemandDimContext, Dictionary<long, List<DynamicObject>> supplyItems)
        {
            // Lists that collect results over all rows of the slice: reserve entries to drop from
            // memory, supply quantities to hand back, and reserve-link entries to release through
            // the service.
            var removeDataEntities = new List<DynamicObject>();
            var releaseRowItems = new List<ReleaseRowInfo>();
            var delRerverveLinkEntryItems = new List<ReleaseRowInfo>();
            // Each row first has its linked quantities re-fitted to the remaining demand. Then its
            // surplus reserve links are collected. Both steps append to releaseRowItems.
            foreach (MrpDemandContext demandRow in mrpDemandDimContext.MrpDemandContextRows)
            {
                //如果关联供应剩余的部分，需要根据按供应优先级重新关联
                ReleaseSurplusLinkQtyTosupply(demandRow, ref releaseRowItems, ref removeDataEntities);

                //组装MRP运算后需要删除的过量且没有关联供应数据的预留关系
                var releaseinfos = GetDelRerverveLinkEntryInfo(demandRow, ref releaseRowItems);
                if (!releaseinfos.IsEmpty())
                {
                    delRerverveLinkEntryItems.AddRange(releaseinfos);
                }
            }

            // Supply quantities are restored only when something was released. The supply rows are
            // indexed by form, header and entry id.
            if (!releaseRowItems.IsEmpty())
            {
                List<DynamicObject> ds = new List<DynamicObject>();
                Dictionary<string, IGrouping<string, DynamicObject>> dicSupply = new Dictionary<string, IGrouping<string, DynamicObject>>();
                var keyFormat = "{0}#{1}#{2}";
                if (!supplyItems.IsEmpty())
                {
                    foreach (var item in supplyItems.Values)
                    {
                        ds.AddRange(item);
                    }

                    // Key format matches ReleaseMrpReserveLinkToSupplyData. For example, a supply
                    // with form "PRD_MO", header 10 and entry 20 gives "PRD_MO#10#20".
                    dicSupply = ds.GroupBy(o => string.Format(keyFormat,
                        o["RelationFormId_Id"].ToString(),
                        o["RelationInterId"].ToString(),
                        o["RelationEntryId"].ToString().StringNullTrim())).ToDictionary(d => d.Key);
                }
                // Called even when supplyItems is empty; with an empty dictionary it returns at
                // once.
                ReleaseMrpReserveLinkToSupplyData(Context, releaseRowItems, dicSupply, ExtendServiceProvider);
            }

            if (removeDataEntities.Count > 0)
            {
                // Drops the fully released entries from their in-memory reserve links.
                RemoveReserveLinkData(removeDataEntities);
            }

            if (!delRerverveLinkEntryItems.IsEmpty())
            {
                var refArgs = new ReserveArgs<ReleaseRowInfo>()
                {

                    SelectRows = delRerverveLinkEntryItems
                };

                // Releases the surplus reserve-link entries collected as PLN_RESERVELINK rows.
                ExtendServiceProvider.GetService<IReserveLinkService>().ReleaseReserveLink(
                    Context, refArgs, OperateOption.Create());
            }
        }

        #region 数据处理

        /// <summary>
        /// 对剩余需求量关联的供应按消耗优先级重新关联
        /// </summary>
        /// <param name="demandRow">需求行</param>
        /// <param name="releaseRowItems">需要释放的供应信息</param>
        /// <param name="removeDataEntities">要删除的预留关系的关联供应数据</param>
        private void ReleaseSurplusLinkQtyTosupply(MrpDemandContext demandRow, ref List<ReleaseRowInfo> releaseRowItems,
            ref List<DynamicObject> removeDataEntities)
        {
            // Each linked reservation of the row is re-fitted so its supply entries cover no more
            // than the link's BaseDemandQty.
            var mrpRelationLinkDataList = demandRow.MrpRelationLinkDataList;
            foreach (var demandLinkRow in mrpRelationLinkDataList)
            {
                //取得当前行的剩余量
                var sumRemainQty =
                    ((IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel.MrpReserveLinkView)demandLinkRow.ReserveLinkDataEntity).BaseDemandQty;
                ((IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView)demandLinkRow.ReserveLinkDataEntity).GenerateId =
                MrpGlobalDataContext.ComputeId;

                // Entries are taken in ascending ConsumPriority, so the earliest-consumed supplies
                // keep their quantity and the later ones are trimmed first.
                var srcReserveLinkRows = SortedReserveLinkData(demandLinkRow).ToList();

                // A link with no supply entries is skipped after its GenerateId is stamped.
                if (srcReserveLinkRows.IsEmpty()) continue;

                //去掉备料关联供应数量计算
                var stockItems = srcReserveLinkRows.Where(p => p.GetDynamicValue<string>("LinkType") == "4").ToList();
                if (!stockItems.IsEmpty())
                {
                    // Quantity held by LinkType "4" entries is deducted first and never released.
                    // Example: demand 100 with 30 held leaves 70 to spread. A result below zero is
                    // clamped to 0.
                    var lockQty = stockItems.Sum(p => p.GetDynamicValue<decimal>("BaseSupplyQty", 0));
                    sumRemainQty -= lockQty;
                    if (sumRemainQty < 0)
                    {
                        sumRemainQty = 0;
                    }
                }

                var material = (IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData)demandLinkRow.OwnerContext.MaterialDataEntity;
                // Example, with 70 left: entries A 50, B 40, C 20. A keeps 50, leaving 20. B
                // overshoots by 20, so it is cut to 20 and 20 is released. C finds nothing left,
                // so it is removed and 20 is released.
                for (int j = 0; j < srcReserveLinkRows.Count; j++)
                {
                    var srcReserveLinkRow = (IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView.Entity)srcReserveLinkRows[j];
                    ((IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView.Entity)srcReserveLinkRow).GenerateId = MrpGlobalDataContext.ComputeId;

                    // Contains compares by reference against the held entries collected above.
                    var itemStock = stockItems.Contains(((DynamicObjectView)srcReserveLinkRow).DataEntity);
                    if (itemStock)
                    {
                        continue;
                    }
                    // When nothing is left, the whole entry is removed from memory and its full
                    // supply quantity is released.
                    if (sumRemainQty <= 0)
                    {
                        sumRemainQty = 0;
                        removeDataEntities.Add(((DynamicObjectView)srcReserveLinkRow).DataEntity);
                        releaseRowItems.Add(new ReleaseRowInfo(
                           srcReserveLinkRow.SupplyFormID_Id, srcReserveLinkRow.SupplyInterID, srcReserveLinkRow.SupplyEntryID, srcReserveLinkRow.SupplyEntityKey)
                        {
                            BaseQty = Math.Abs(srcReserveLinkRow.BaseSupplyQty)
                        });

                    }
                    else
                    {
                        // Surviving entries are renumbered in order from the link's current
                        // consume order, which goes up by one for each entry kept.
                        srcReserveLinkRow.ConsumPriority = demandLinkRow.ConsumeOrder;
                        demandLinkRow.IncreaseConsumeOrder(1);
                        Decimal splyQty = srcReserveLinkRow.BaseSupplyQty;
                        sumRemainQty = sumRemainQty - splyQty;
                        // A negative remainder is the overshoot. Adding it shrinks the entry, and
                        // its absolute value is released back to supply.
                        if (sumRemainQty < 0)
                        {
                            Decimal actQty = sumRemainQty;
                            srcReserveLinkRow.BaseSupplyQty = srcReserveLinkRow.BaseSupplyQty + actQty;//+负值
                            releaseRowItems.Add(new ReleaseRowInfo(
                                    srcReserveLinkRow.SupplyFormID_Id, srcReserveLinkRow.SupplyInterID, srcReserveLinkRow.SupplyEntryID, srcReserveLinkRow.SupplyEntityKey)
                            {
                                BaseQty = Math.Abs(actQty)
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 更新供应退让量，把释放掉的预留量加回到供应数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="releaseRowItems"></param>
        /// <param name="dicSupply"></param>
        /// <param name="serviceProvider"></param>
        private void ReleaseMrpReserveLinkToSupplyData(Context ctx, List<ReleaseRowInfo> releaseRowItems, Dictionary<string, IGrouping<string, DynamicObject>> dicSupply, IExtendServiceProvider serviceProvider)
        {
            // Returns at once when nothing was released or when no supply rows are available to
            // receive the quantity.
            if (releaseRowItems.IsEmpty() || dicSupply.IsEmpty())
            {
                return;
            }

            var lstModifyObject = new List<DynamicObject>();
            var keyFormat = "{0}#{1}#{2}";
            for (var i = 0; i < releaseRowItems.Count; i++)
            {
                var releaseRowItem = releaseRowItems[i];
                // EntryID gets the same null-trim as the supply key, so entries without an entry
                // id still match.
                var key = string.Format(keyFormat,
                    releaseRowItem.FormID,
                    releaseRowItem.InterID,
                    releaseRowItem.EntryID.StringNullTrim());

                IGrouping<string, DynamicObject> dynamicObjects = null;
                // Releases with no matching supply row are dropped.
                if (dicSupply.TryGetValue(key, out dynamicObjects))
                {
                    // Only the first supply row in a key group receives the released quantity.
                    var supplyData = dynamicObjects.FirstOrDefault();
                    if (supplyData != null)
                    {
                        //释放的量加回供应数量
                        var lockQty = supplyData.GetDynamicObjectItemValue<Decimal>("BaseSupplyQty", 0) + releaseRowItem.BaseQty;
                        // Example: a supply at 60 with 20 released becomes 80.
                        supplyData.SetDynamicObjectItemValue("BaseSupplyQty", lockQty);
                        lstModifyObject.Add(supplyData);
                    }
                }
            }
            if (!lstModifyObject.IsEmpty())
            {
                var globalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
                var entryEntity = globalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FSupplyEntity");
                // The adjusted supply rows are saved with the MRP calculation metadata's
                // FSupplyEntity entry type.
                MFGDataManagerUtil.SaveData(ctx, lstModifyObject, entryEntity.DynamicObjectType, false, true);
            }
        }

        /// <summary>
        /// 移除有预留关系的供应任务分录。
        /// </summary>
        /// <param name="removeDataEntities"></param>
        private void RemoveReserveLinkData(List<DynamicObject> removeDataEntities)
        {
            foreach (var dataEntity in removeDataEntities)
            {
                // Entries are removed through their parent reserve link's "Entity" collection;
                // entries whose parent cast yields null are skipped.
                var noes = (ReserveLinkView)(dataEntity.Parent as DynamicObject);
                if (noes != null)
                {
                    var entity = noes.DataEntity["Entity"] as DynamicObjectCollection;
                    entity.Remove(dataEntity);
                }
            }
        }

        /// <summary>
        /// 组装MRP运算后需要删除的过量且没有关联供应数据的预留关系
        /// </summary>
        /// <param name="demandRow"></param>
        /// <param name="releaseRowItems"></param>
        /// <returns></returns>
        private List<ReleaseRowInfo> GetDelRerverveLinkEntryInfo(MrpDemandContext demandRow, ref List<ReleaseRowInfo> releaseRowItems)
        {
            //预留关系集合-需要删除的分录
            List<ReleaseRowInfo> items = new List<ReleaseRowInfo>();
            // Each surplus reserve link yields two things per entry: a supply release added to the
            // shared list, and a PLN_RESERVELINK row naming the link id and entry id to be
            // released.
            if (!demandRow.SurplusReservelink.IsEmpty())
            {
                foreach (var item in demandRow.SurplusReservelink)
                {
                    var reserveLinkView = new ReserveLinkView(item);
                    foreach (var rlRow in reserveLinkView.EntityList)
                    {
                        // 释放物料的供应
                        releaseRowItems.Add(new ReleaseRowInfo(
                            rlRow.SupplyFormID_Id, rlRow.SupplyInterID, rlRow.SupplyEntryID, rlRow.SupplyEntityKey)
                        {
                            BaseQty = Math.Abs(rlRow.BaseSupplyQty)
                        });

                        // 记录释放的预留关系
                        items.Add(new ReleaseRowInfo("PLN_RESERVELINK", ((IdView)reserveLinkView).Id.ToString(),
                                ((IdView)rlRow).Id.ToString()));
                    }
                }
            }

            // Cleared so the same surplus links are not collected again for this row.
            demandRow.SurplusReservelink.Clear();
            return items;
        }

        /// <summary>
        /// 将预留关系中的供应数据按消耗优先级排序
        /// </summary>
        /// <param name="mrpRelationLink"></param>
        private List<DynamicObject> SortedReserveLinkData(MrpRelationLinkData mrpRelationLink)
        {
            // Sorts the entries' data objects by ConsumPriority ascending, the order
            // ReleaseSurplusLinkQtyTosupply relies on.
            return ((ReserveLinkView)mrpRelationLink.ReserveLinkDataEntity).EntityList.Select(o => o.DataEntity)
                .OrderBy2(string.Format("{0} asc", "ConsumPriority"), null, null).ToList();
        }

        #endregion

        #endregion
    }
}
