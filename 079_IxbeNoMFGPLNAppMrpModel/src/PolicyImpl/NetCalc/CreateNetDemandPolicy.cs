/*
 * Turns the positive shortage of one MRP demand row into planned orders. OnExecuteDataPolicy sums
 * the shortage and drops rows that must not produce orders. The rest goes to
 * SplitDemandInfoBySupplyRule, which splits the quantity by supply-source priority and then by
 * purchase, subcontract and own-production ratios. SplitDemandInfoByDemandSplitSet can split each
 * part again by a demand split set. CreateNetDemandData builds one plan order per part: field
 * mapping, supply org, material, BOM, release type, owner, stock org, a release strategy and the
 * quantities, then appends an MrpNetDemandContext to the demand row. OnInitializeDataPolicy must
 * run first, because it builds the row models, release strategies and lookup caches that every
 * later call reads and extends.
 */
using ORG_Organizations = IxbeNo.MFG.Common.BusinessEntity.PRD.MoveMtrlBillView.ORG_Organizations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.PLReleaseTypeStrategy;
using IxbeNo.MFG.PLN.App.MrpModel.Util;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc
{
    /// <summary>
    /// 生成净需求订单的策略类
    /// </summary>
    [MrpProgressItemAttribute("P0066", "20")]
    public class CreateNetDemandPolicy : AbstractNetCalcPolicy
    {
        /// <summary>
        /// 保存策略类对应的实体行对象
        /// </summary>
        private DynamicRowModel materialRowModel;

        /// <summary>
        /// 保存策略类对应的实体行对象
        /// </summary>
        private DynamicRowModel demandRowModel;

        /// <summary>
        /// BOM lookup keyed "masterId|orgId". It is taken from MrpGlobalDataContext.BomUseKeyIdMaps
        /// during initialization, not created here. LoadBomIdForOrg and LoadBomForId add to it.
        /// </summary>
        private Dictionary<string, DynamicObject> dicBomCache;
        /// <summary>
        /// BOM lookup keyed by BOM id, taken from MrpGlobalDataContext.BomCacheByIdMaps.
        /// FillSupplyInfoForNetDemand reads it for the use-org check, and GetReleaseTypeByBomUse
        /// reads it for the BOM use.
        /// </summary>
        private Dictionary<long, DynamicObject> dicBomCacheById;
        /// <summary>
        /// Materials loaded for organisations outside the plan scope, keyed "masterId_orgId".
        /// LoadMaterialForOrg adds an entry only when DocumentStatus is "C" and ForbidStatus is
        /// "A".
        /// </summary>
        private Dictionary<string, DynamicObject> dicMtrCache;

        /// <summary>
        /// 供应商缓存（按[供应商SrcCrlOrgId]）
        /// </summary>
        private Dictionary<string, long> DctSupplyerCache { get; set; }

        /// <summary>
        /// 供应商缓存（按物料ID）
        /// </summary>
        private Dictionary<long, long> DctSupplyerCacheById { get; set; }

        /// <summary>
        /// 生产加工方缓存【BD_Department】（按[使用组织]）
        /// </summary>
        private Dictionary<string, long> DctWorkShopCache { get; set; }

        /// <summary>
        /// 生产加工方缓存【BD_Department】（按物料ID）
        /// </summary>
        private Dictionary<long, long> DctWorkShopCacheById { get; set; }

        //下达方式算法缓存
        private Dictionary<string, AbstractReleaseTypeStrategy> dctReleaseTypeAlgCache = new Dictionary<string, AbstractReleaseTypeStrategy>();

        /// <summary>
        /// 调用样式
        /// 1.非回写；内部只需要执行一次；
        /// </summary>
        public override Enu_NetCalcPolicyCallStyle CallStyle
        {
            // The policy reports this fixed call style to the net-calculation framework regardless
            // of the demand row.
            get { return Enu_NetCalcPolicyCallStyle.KdFirstSingleExecutionMode; }
        }

        /// <summary>
        /// 初始化策略数据（为避免资源竞争，在线程池执行前准备）
        /// </summary>
        protected override void OnInitializeDataPolicy()
        {
            // Runs the base initialization before this class builds its own state, so everything
            // below can rely on base members such as MrpGlobalDataContext.
            base.OnInitializeDataPolicy();

            // Each initialization rebuilds the table, so strategy instances are not carried over
            // from an earlier run. There is one instance per release type, reused for every plan
            // order; CreateReleaseTypeAlgorithmStrategy re-initializes it before each use.
            dctReleaseTypeAlgCache = new Dictionary<string, AbstractReleaseTypeStrategy>();
            // Keys are the enum member names produced by Enum.GetName, the same form
            // CreateReleaseTypeAlgorithmStrategy uses for lookups. Purchase, Mo, SubRequest,
            // OrgEnTrust and ProductLine each map to their own strategy class.
            dctReleaseTypeAlgCache[Enum.GetName(typeof(Enu_ReleaseType), Enu_ReleaseType.PurChase)] = new ReleaseToPurReq();
            dctReleaseTypeAlgCache[Enum.GetName(typeof(Enu_ReleaseType), Enu_ReleaseType.Mo)] = new ReleaseToMO();
            dctReleaseTypeAlgCache[Enum.GetName(typeof(Enu_ReleaseType), Enu_ReleaseType.SubRequest)] = new ReleaseToSubcon();
            dctReleaseTypeAlgCache[Enum.GetName(typeof(Enu_ReleaseType), Enu_ReleaseType.OrgEnTrust)] = new ReleaseToTrust();
            dctReleaseTypeAlgCache[Enum.GetName(typeof(Enu_ReleaseType), Enu_ReleaseType.ProductLine)] = new ReleaseToPrdLine();

            //分录对应的行数据model
            materialRowModel = new DynamicRowModel(
                "FMaterialEntity",
                MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo);

            // One row model each for the material entry and the demand entry. CreateNetDemandData
            // points them at the current rows before every field mapping, so the two models are
            // reused and not rebuilt per order.
            demandRowModel = new DynamicRowModel(
                "FDemandEntity",
                MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo);


            // The two BOM caches come from the global context rather than being created here. The
            // per-org material cache below starts empty for each initialization.
            dicBomCache = MrpGlobalDataContext.BomUseKeyIdMaps;
            dicBomCacheById = MrpGlobalDataContext.BomCacheByIdMaps;
            dicMtrCache = new Dictionary<string, DynamicObject>();

            // Supplier and department caches for LoadTargetIdById. The *ById maps go from a record
            // id to its master id. The other two go from "masterId_useOrgId" to the id of that
            // record in a given organisation.
            DctSupplyerCache = new Dictionary<string, long>();
            DctSupplyerCacheById = new Dictionary<long, long>();
            DctWorkShopCache = new Dictionary<string, long>();
            DctWorkShopCacheById = new Dictionary<long, long>();
        }

        /// <summary>
        /// 构造净需求映射执行管道
        /// </summary>
        /// <param name="fieldMapDataObject"></param>
        /// <returns></returns>
        protected override List<FieldMapHandle> CreateFieldMapHandle(DynamicObject fieldMapDataObject)
        {
            // Builds the field-mapping pipeline from the FieldMapDataObject property, not from the
            // parameter. CreateNetDemandData later runs the result through
            // MrpDataPolicyUtil.DoFieldMapping.
            return MrpDataPolicyUtil.GetFieldMappingHandle(Context, FieldMapDataObject, true);
        }

        /// <summary>
        /// 执行净需求算法
        /// </summary>
        protected override void OnExecuteDataPolicy()
        {
            // All decisions below read the single demand context that the dimension context holds
            // for this run.
            MrpDemandContext demandContextRow = MrpDemandDimContext.MrpDemandContext;

            // 若不存在净需求关联的关系量，则不生成净需求
            decimal dShortQty = demandContextRow.MrpRelationLinkDataList.Sum(o => o.BaseShortQty);
            // Stops when the summed shortage over all relation links is zero or negative. A
            // positive sum also guarantees that GetDemandData will find a link whose BaseShortQty
            // is above zero.
            if (dShortQty <= 0)
            {
                return;
            }

            DemandData demandRowView = demandContextRow.DemandDataEntity;
            MaterialData materialRowView = demandContextRow.MaterialDataEntity;

            // Rows whose material ErpClsId is "5" get no plan order unless the metadata flag
            // allows it or the demand comes from PLN_PLANORDER. Both exceptions must be absent for
            // the early return.
            if (!MrpMetadataContext.IsCreatePlOrderByVirtulMtr
                && StringUtils.EqualsIgnoreCase(materialRowView.ErpClsId, "5")
                && !StringUtils.EqualsIgnoreCase(demandRowView.RelationFormId_Id, "PLN_PLANORDER"))
            {
                return;
            }

            // 下达方式预处理，CSP补充
            MrpDSDataUtil.ProcessDemandReleaseType(this.ExtendServiceProvider, demandContextRow.DemandDataEntity,
                demandContextRow.MaterialDataEntity);

            // 分解净需求
            BomView.TreeEntity bomEntryRow = demandContextRow.MainMtrlSubsDataInfo?.BomEntryRow;
            // Skips the row when all of these hold: the scheme considers substitute materials, the
            // demand comes from a plan order, its BOM entry has a known replace policy and is the
            // main material of a replacement, and a batch substitution key is set. In that case
            // this row gets no order.
            if (bomEntryRow != null
                && MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdSubsMtrl
                && demandRowView.RelationFormId_Id == "PLN_PLANORDER"
                && bomEntryRow.ReplacePolicy != Enu_ReplaceStrategy.Unknow.ToString("D")
                && bomEntryRow.ReplaceType == Enu_ReplaceType.MainReplace.ToString("D")
                && !string.IsNullOrWhiteSpace(demandContextRow.BatchSubsSupplyMaterialPlanKey))
            {
                return;
            }

            // Passes on the full summed shortage. The release type preprocessing above has already
            // run, so the split code sees the adjusted demand data.
            SplitDemandInfoBySupplyRule(demandContextRow, dShortQty);
        }

        /// <summary>
        /// 按供应来源规则分解需求，生成净需求
        /// </summary>
        protected virtual void SplitDemandInfoBySupplyRule(MrpDemandContext demandContextRow, decimal dShortQty)
        {
            MaterialData materialRowView = demandContextRow.MaterialDataEntity;

            // The list comes back sorted ascending by FSUPRate. The highest-priority entry is
            // therefore last and absorbs the rounding remainder below.
            List<SUPPLYMANAGEENTRY> listSupplyInfoRowData = GetValidSupplyManagerInfo(demandContextRow);

            decimal totalSplitQty = 0;
            // 供应优先级总和
            decimal totalSupplyPriority = listSupplyInfoRowData.Sum(o => o.FSUPRate);
            // Each entry gets a share of the shortage in proportion to its FSUPRate, rounded to
            // the base unit precision. Example: shortage 100, rates 1 and 2, precision 0. The
            // first share is round(100×1/3)=33 and the last is 100−33=67.
            for (int index = 0; index < listSupplyInfoRowData.Count; index++)
            {
                // 按供应优先级分配
                decimal splitSupplyQty = MathUtil.Round(
                    dShortQty * listSupplyInfoRowData[index].FSUPRate / totalSupplyPriority, (int)materialRowView.BaseUnitID.Precision);
                // 最后一个分解取剩余的全部需求
                if (index == listSupplyInfoRowData.Count - 1)
                {
                    // Using the remainder for the last entry makes the shares add up exactly to
                    // dShortQty despite rounding.
                    splitSupplyQty = dShortQty - totalSplitQty;
                }
                // The share is counted before the IsNeedCreateNetDemand check. A skipped entry's
                // quantity therefore still counts toward the total and is not passed on to the
                // entries after it.
                totalSplitQty += splitSupplyQty;

                // Entries that fail the planning, organisation or function checks produce no
                // order. IsNeedCreateNetDemand writes its own log for several of these cases.
                if (!IsNeedCreateNetDemand(demandContextRow, listSupplyInfoRowData[index]))
                    continue;

                //采购生产比例拆分
                decimal POQty = MathUtil.Round(
                    splitSupplyQty * listSupplyInfoRowData[index].PurRate, (int)materialRowView.BaseUnitID.Precision);

                // 采购量不等于0时，才生成净需求；
                if (POQty > 0)
                {
                    // Example with a 67 share, PurRate 0.3, SubRate 0.2 and precision 0: purchase
                    // gets round(20.1)=20 here, subcontract gets round(13.4)=13 below, and own
                    // production gets 67−20−13=34.
                    SplitDemandInfoByDemandSplitSet(demandContextRow, listSupplyInfoRowData[index], POQty, Enu_ReleaseType.PurChase);
                }

                // The subcontract part is computed independently from the same share, so PurRate
                // plus SubRate decides how much is left over for own production.
                decimal POSubs = MathUtil.Round(
                    splitSupplyQty * listSupplyInfoRowData[index].SubRate, (int)materialRowView.BaseUnitID.Precision);
                // 委外量不等于0时，才生成净需求；
                if (POSubs > 0)
                {
                    SplitDemandInfoByDemandSplitSet(demandContextRow, listSupplyInfoRowData[index], POSubs, Enu_ReleaseType.SubRequest);
                }

                // 剩下的为自产量
                decimal ownQty = splitSupplyQty - POQty - POSubs;
                // Own production is whatever rounding and the two ratios leave. It is passed
                // without a release type, so it keeps the Mo default.
                if (ownQty > 0)
                {
                    SplitDemandInfoByDemandSplitSet(demandContextRow, listSupplyInfoRowData[index], ownQty);
                }
            }
        }

        /// <summary>
        /// 按需求分解集分解需求
        /// </summary>
        /// <param name="demandContextRow"></param>
        /// <param name="supplyInfoRow"></param>
        /// <param name="supplyQty"></param>
        protected virtual void SplitDemandInfoByDemandSplitSet(MrpDemandContext demandContextRow,
            SUPPLYMANAGEENTRY supplyInfoRow, decimal supplyQty, Enu_ReleaseType releaseType = Enu_ReleaseType.Mo)
        {
            // Uses the demand row of the first positive relation link, not
            // demandContextRow.DemandDataEntity. The split set and the minimum order quantity both
            // depend on it.
            DemandData demandRowView = GetDemandData(demandContextRow);
            MaterialData materialRowView = demandContextRow.MaterialDataEntity;
            // Resolves the material id in the supply organisation. A split set and the material
            // data are looked up by this id, not by the demand's own material id.
            long supplyMaterialId = GetSupplyMaterialId(demandRowView, materialRowView, supplyInfoRow);

            //需求分解集
            DynamicObject demandSplitSet = MrpGlobalDataContext.GetDemandSplitSet(supplyMaterialId);

            // 不存在分解集直接生成一条需求
            if (demandSplitSet == null)
            {
                // Without a split set, the whole quantity becomes one plan order with no split-set
                // entry attached.
                CreateNetDemandData(demandContextRow, supplyInfoRow, supplyQty, releaseType);
                return;
            }

            // Loaded by the supply-org material id so that the minimum order quantity follows that
            // organisation's planning settings.
            var materialViewTage = (MaterialData)MrpGlobalDataContext.MaterialDataObject(supplyMaterialId);

            // 存在分解集，但数量未超过最小起订量或倍量，直接生成一条需求
            decimal minQty = 0;
            // GetMinPoQtyByPlanDim fills minQty and maxQty by reference. Only minQty is used: a
            // quantity at or below it is not split, because each part would fall under the
            // minimum.
            decimal maxQty = 0;
            MrpNetCalcUtil.GetMinPoQtyByPlanDim(materialViewTage, demandRowView,
                MrpDemandDimContext, ExtendServiceProvider, ref minQty, ref maxQty);
            // Example: minQty 50 and supplyQty 50 gives one order of 50. At 51 the split-set
            // entries are used instead.
            if (supplyQty <= minQty)
            {
                CreateNetDemandData(demandContextRow, supplyInfoRow, supplyQty, releaseType);
                return;
            }

            // 获取匹配的分解集其下的生成策略
            var tagetEntryDatas = MrpDSDataUtil.GetMatchDemandSplitSetEntry(demandRowView, demandSplitSet, ExtendServiceProvider);
            // When no entry of the split set matches this demand, the quantity falls back to a
            // single order.
            if (ListUtils.IsEmpty(tagetEntryDatas))
            {
                CreateNetDemandData(demandContextRow, supplyInfoRow, supplyQty, releaseType);
                return;
            }

            // 需求分解
            decimal totalSplitQty = 0;

            // 分解比例总和，仅当分解集分解策略为按比例时，才可能小于百分比总和，当100时全量分解。
            decimal totalSplitRate = tagetEntryDatas.Sum(o => o.GetDynamicValue("SplitRate", 0m));
            // Entries share supplyQty by SplitRate over the sum of all rates, with the last entry
            // taking the remainder. Example: supplyQty 10, rates 30 and 70, precision 0 gives
            // round(3)=3 and 10−3=7.
            for (int i = 0; i < tagetEntryDatas.Count; i++)
            {
                var dyEntryObj = tagetEntryDatas[i];

                decimal splitRate = dyEntryObj.GetDynamicValue("SplitRate", 0m);
                // 按比例分配
                decimal splitSupplyQty = MathUtil.Round(
                    supplyQty * splitRate / totalSplitRate, (int)materialRowView.BaseUnitID.Precision);
                // 最后一个分解取剩余的全部需求
                if (i == tagetEntryDatas.Count - 1)
                {
                    // Like the supply-rule split, this makes the parts add up exactly to supplyQty
                    // after rounding.
                    splitSupplyQty = supplyQty - totalSplitQty;
                }
                totalSplitQty += splitSupplyQty;

                // 如果分解集中有：下达方式ReleaseType，本地变量需要重新赋值。
                // 日常消耗计划单得不到下达方式，此时下达方式用算法跑出来的规则（IsNeedCreateNetDemand）
                string releaseTypeByEntry = dyEntryObj.GetDynamicValue<string>("ReleaseType");
                // Entry code "A" sets Mo, "B" sets SubRequest and "C" sets Purchase. Any other
                // code keeps the current value. The reassignment carries over to later entries
                // that have no code of their own.
                if (releaseTypeByEntry.Equals("A"))
                    releaseType = Enu_ReleaseType.Mo;
                if (releaseTypeByEntry.Equals("B"))
                    releaseType = Enu_ReleaseType.SubRequest;
                if (releaseTypeByEntry.Equals("C"))
                    releaseType = Enu_ReleaseType.PurChase;

                // The entry is passed along so that FillSupplyInfoByDemandSet can override BOM,
                // auxiliary property and supplier with the entry's values.
                CreateNetDemandData(demandContextRow, supplyInfoRow, dyEntryObj, splitSupplyQty, releaseType);
            }
        }

        /// <summary>
        /// 获取供应信息
        /// </summary>
        /// <param name="demandContextRow"></param>
        /// <returns></returns>
        protected virtual List<SUPPLYMANAGEENTRY> GetValidSupplyManagerInfo(MrpDemandContext demandContextRow)
        {
            DemandData demandRowView = demandContextRow.DemandDataEntity;
            MaterialData materialRowView = demandContextRow.MaterialDataEntity;

            List<SUPPLYMANAGEENTRY> listSupplyInfoRowData = new List<SUPPLYMANAGEENTRY>();
            // A demand carrying the fixed-supply-management marker always uses every entry of the
            // material's supply manager, without the organisation check below.
            if (MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView,
                Enu_MrpDemandExtendControl.FixSupMngPolicyMarker))
            {
                listSupplyInfoRowData.AddRange(
                    materialRowView.SupplyManagerId.SUPPLYMANAGEENTRYList);
            }
            else if (IsCreateBySupplySource(demandRowView, materialRowView))
            {
                // Used when every supply entry points at the demand's own supply organisation; see
                // IsCreateBySupplySource.
                listSupplyInfoRowData.AddRange(materialRowView.SupplyManagerId.SUPPLYMANAGEENTRYList);
            }
            else
            {
                // Otherwise one default entry is built from the demand row. CreatedByHand changes
                // how GetReleaseTypeByBomUse, GetReleaseType and the sales-order function check in
                // IsNeedCreateNetDemand treat this entry.
                SUPPLYMANAGEENTRY defaultsupplyInfoRowView = MrpNetCalcUtil.CreateSupplyManageEntry(MrpGlobalDataContext,
                    demandRowView);
                defaultsupplyInfoRowView.CreatedByHand = true;  // 标记为手工创建，生成计划订单时，要单独处理
                listSupplyInfoRowData.Add(defaultsupplyInfoRowView);
            }

            // The ascending sort puts the largest FSUPRate last, and that is the entry
            // SplitDemandInfoBySupplyRule gives the rounding remainder to. OrderBy is stable, so
            // equal rates keep their original order.
            listSupplyInfoRowData = listSupplyInfoRowData.OrderBy(p => p.FSUPRate).ToList();

            return listSupplyInfoRowData;
        }

        /// <summary>
        /// True only when the demand has a supply org, the material has a supply manager, the
        /// manager's demand org equals the demand org, and every supply entry's supply org equals
        /// the demand's supply org.
        /// </summary>
        private bool IsCreateBySupplySource(DemandData demandRowView, MaterialData materialRowView)
        {
            bool isCreateSch = false;

            // 1.需求较新份在物料供应来源中指定
            // 2.指定的供应组织在物料需求组织范围内
            // 3.需求行有供应组织
            if (demandRowView.SupplyOrgId_Id > 0
                && materialRowView.SupplyManagerId_Id > 0
                && demandRowView.DemandOrgId_Id == materialRowView.SupplyManagerId.DemandOrgId_Id)
            {
                // Counts entries whose supply org matches the demand's supply org. Comparing the
                // count with the list size means one non-matching entry is enough to make the
                // result false.
                var findSupplyOrgEntryRow = materialRowView.SupplyManagerId.SUPPLYMANAGEENTRYList
                    .Where(p => p.SupplyOrgId_Id == demandRowView.SupplyOrgId_Id).Count();
                // With an empty entry list both counts are 0 and the result is true. The caller
                // then gets an empty list, and SplitDemandInfoBySupplyRule creates nothing.
                if (findSupplyOrgEntryRow == materialRowView.SupplyManagerId.SUPPLYMANAGEENTRYList.Count)
                {
                    isCreateSch = true;
                }
            }
            return isCreateSch;

        }

        /// <summary>
        /// 获取需求的需求明细
        /// </summary>
        /// <param name="demandContextRow"></param>
        /// <returns></returns>
        protected virtual DynamicObject GetDemandData(MrpDemandContext demandContextRow)
        {
            // Takes the first relation link with positive BaseShortQty and returns its owner
            // context's demand row. First throws if no link is positive; OnExecuteDataPolicy only
            // reaches here after checking that the shortage sum is positive.
            DynamicObject dyDemandData = null;
            MrpRelationLinkData linkEntity = demandContextRow.MrpRelationLinkDataList
                .First(w => w.BaseShortQty > 0);

            dyDemandData = linkEntity.OwnerContext.DemandDataEntity;
            return dyDemandData;
        }

        /// <summary>
        /// 是否需要生成净需求订单
        /// </summary>
        /// <param name="demandContextRow"></param>
        /// <param name="supplyInfoRow"></param>
        /// <returns></returns>
        protected virtual bool IsNeedCreateNetDemand(MrpDemandContext demandContextRow,
            SUPPLYMANAGEENTRY supplyInfoRow)
        {
            // The checks run in this order: planning strategy, demand calculability, the function
            // check for hand-created sales-order rows, org scope of the supply material, and
            // same-org demand. The first failing check returns false.
            DemandData demandRowView = GetDemandData(demandContextRow);
            MaterialData materialRowView = demandContextRow.MaterialDataEntity;

            // 不参与计划的物料不产生净需求订单
            if (materialRowView.PlanningStrategy == Enu_PlanStrategy.NotForPlan.ToString("D"))
                return false;

            // 检测订单是否可以生成净需求
            if (!MrpDSDataUtil.IsMrpMpsDemandCanCal(MrpGlobalDataContext, demandRowView, materialRowView))
                return false;

            // 获得供应组织
            long supplyOrgId = GetSupplyOrgId(demandRowView, supplyInfoRow);

            // 销售订单需求行：手工录入的订单行，手工产生计划订单时，检查供应组织的工厂和采购职能
            if (demandRowView.RelationFormId_Id == "SAL_SaleOrder" && supplyInfoRow.CreatedByHand)
            {
                // 工厂和采购职能检查
                if (supplyOrgId <= 0 ||
                    (!MrpGlobalDataContext.HasOrgFunc(Context, supplyOrgId, BOSEnums.Enu_OrgFuncs.FUF_Factory))
                    && (!MrpGlobalDataContext.HasOrgFunc(Context, supplyOrgId, BOSEnums.Enu_OrgFuncs.FUF_Buy)))
                {
                    // Reached when the supply org is missing or has neither a factory nor a buy
                    // function. The message is filled with the source bill number and entry
                    // sequence.
                    ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager
                            .LoadKDString("销售订单【{0}】的分录【{1}】，其货主或销售组织不具备工厂或采购职能，或者物料的供应来源没有指派，生成计划订单失败",
                                "015095000011703", SubSystemType.MRP),
                            demandRowView.RelationBillNo, demandRowView.RelationEntrySeq.ToString()),
                        Enu_MrpLogClass.FatalErrorClass, Enu_MrpLogDetailClass.FailToGeneratePlanOrder, false);

                    // Logged as a fatal error, but the method only returns false, so the loop over
                    // supply entries continues.
                    return false;
                }
            }

            // 组织间需求时，检测目标组织是否是计划方案的供给组织
            long masterId = 0;
            // The key combines the material master id with the supply org id. A hit means that the
            // material already exists in the plan scope for the supply organisation.
            string supplyMaterialKey = $"{materialRowView.MasterId}_{supplyInfoRow.SupplyOrgId_Id}";
            if (!MrpGlobalDataContext.MaterialDataPkIdsEx.TryGetValue(supplyMaterialKey, out masterId))
            {
                // 指派的暂时不处理 （后续通过配置项控制，是否由系统自动加上供应组织）
                if (MrpGlobalDataContext.SchemaDataView.IsHierPlan)
                {
                    // Under hierarchical planning, a supply org outside the plan scope is rejected
                    // outright, without trying to load the material.
                    WriteHirePlanLimitLog(supplyInfoRow, materialRowView);
                    return false;
                }

                //通过组织间需求进行检查
                DynamicObject dyMaterial = LoadMaterialForOrg(materialRowView.MasterId, supplyInfoRow.SupplyOrgId_Id);

                // 检查供应量组织
                if (dyMaterial == null)
                {
                    // Loading for the org returns null here, so the material is logged as not
                    // assigned or not in a usable state for the target org.
                    WritePlanOrderFailLog(supplyInfoRow, materialRowView);
                    return false;
                }
            }

            // 检查组织间需求
            var creatorRuleValue = string.Empty;
            // These fill the log text. Safety stock and stock demand rows have no bill or entry
            // sequence of their own.
            var creatorValue = string.Empty;
            var tempMtrNumber = materialRowView.MaterialNumber;
            // Demands from these two forms get a generic label instead of bill number and entry
            // sequence in the message below.
            List<string> skipCheckServices = new List<string>() { "BD_SAFESTOCKBILL", "STK_Inventory" };
            // Rejects the entry when the demand org equals the supply org and that org is not a
            // supply org of the plan scheme. An inter-org demand to itself cannot be generated.
            if (IsOrgSameRoBill(demandRowView, supplyOrgId))
            {
                var creatServiceValue = string.Empty;
                creatorRuleValue = string.Empty;
                creatorValue = string.Empty;
                // 跳过创建检查的服务
                if (!skipCheckServices.Contains(demandRowView.RelationFormId_Id))
                {
                    // 需求来源单据
                    creatorRuleValue = demandRowView.RelationBillNo;
                    // The entry sequence is written into the message as text next to the bill
                    // number.
                    var relationEntrySeq = demandRowView.RelationEntrySeq;
                    creatorValue = relationEntrySeq.ToString();
                    creatServiceValue = $"物料【{tempMtrNumber}】 需求单据【{creatorRuleValue}】 分录【{creatorValue}】的供应组织【{GetSupplyOrgName(supplyInfoRow)}】不在计划方案的供应组织范围内，系统将生成组织间需求单。但因需求的需求组织与供应组织相同，生成组织间需求单失败!";
                }
                else
                {
                    // Safety stock and stock rows use a localized label in place of a bill number.
                    creatorRuleValue = ResManager.LoadKDString("安全库存/负库存", "015095000013590", SubSystemType.MRP);
                    creatServiceValue =
                        $"物料【{tempMtrNumber}】 需求单据【{creatorRuleValue}】的供应组织【{GetSupplyOrgName(supplyInfoRow)}】不在计划方案的供应组织范围内，系统将生成组织间需求单。但因需求的需求组织与供应组织相同，生成组织间需求单失败!";

                }
                // Logged as a message class entry, not a fatal error, and the entry is then
                // skipped.
                ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(
                    creatServiceValue,
                    Enu_MrpLogClass.Message, Enu_MrpLogDetailClass.GenerateAlanOrderMainMaterialMessage, false);
                return false;
            }

            // All checks passed, so the caller creates orders for this supply entry.
            return true;
        }

        /// <summary>
        /// 是否自身组织
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <param name="supplyorgId"></param>
        /// <returns></returns>
        private bool IsOrgSameRoBill(DemandData demandRowView, long supplyorgId)
        {
            // True only when the demand org equals the supply org and MrpGlobalDataContext does
            // not list that org as a plan supply org.
            bool isOrgSameRoBill = false;
            // 需求组织与供应组织相同
            if (demandRowView.DemandOrgId_Id == supplyorgId)
            {
                // 供应组织不是计划方案的供应组织
                if (!MrpGlobalDataContext.IsSupplyOrg(supplyorgId))
                {
                    isOrgSameRoBill = true;
                }
            }
            return isOrgSameRoBill;
        }

        /// <summary>
        /// 获取供应组织
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <param name="supplyInfoRow"></param>
        /// <returns></returns>
        private long GetSupplyOrgId(DemandData demandRowView, SUPPLYMANAGEENTRY supplyInfoRow)
        {
            // A null supply entry falls back to the demand row's own supply org.
            return supplyInfoRow == null ? demandRowView.SupplyOrgId_Id : supplyInfoRow.SupplyOrgId_Id;
        }

        /// <summary>
        /// 获取供应物料ID
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <param name="materialRowView"></param>
        /// <param name="supplyInfoRowView"></param>
        /// <returns></returns>
        private long GetSupplyMaterialId(DemandData demandRowView, MaterialData materialRowView, SUPPLYMANAGEENTRY supplyInfoRowView)
        {
            // Same lookup as in FillSupplyInfoForNetDemand. In-scope materials come from
            // MaterialDataPkIdsEx; others are loaded per org through LoadMaterialForOrg and its
            // cache.
            long supplyMaterialId = 0;

            string materialkey = $"{materialRowView.MasterId}_{supplyInfoRowView.SupplyOrgId_Id}";
            if (!MrpGlobalDataContext.MaterialDataPkIdsEx.TryGetValue(materialkey, out supplyMaterialId))
            {
                // 不在计划方案中，要先按供应组织加载物料
                DynamicObject dyMaterial = LoadMaterialForOrg(materialRowView.MasterId, supplyInfoRowView.SupplyOrgId_Id);

                // The material is cast to MaterialView so that its Id, the material's id inside
                // the supply org, can be read.
                MaterialView mtrViewTemp = (MaterialView)dyMaterial;

                // 获取另一组织的物料对应指定组织的ID
                supplyMaterialId = mtrViewTemp.Id;
            }

            // The returned id is what GetDemandSplitSet and MaterialDataObject are queried with.
            return supplyMaterialId;
        }

        /// <summary>
        /// 产生净需求明细数据
        /// </summary>
        /// <param name="demandContextRow"></param>
        /// <param name="supplyInfoRow"></param>
        /// <param name="dBaseDemandQty"></param>
        /// <returns></returns>
        protected virtual void CreateNetDemandData(MrpDemandContext demandContextRow,
            SUPPLYMANAGEENTRY supplyInfoRow, decimal dBaseDemandQty, Enu_ReleaseType releaseType = Enu_ReleaseType.Mo)
        {
            // Passes a null split-set entry, so FillSupplyInfoByDemandSet leaves the mapped BOM,
            // auxiliary property and supplier unchanged.
            CreateNetDemandData(demandContextRow, supplyInfoRow, null, dBaseDemandQty, releaseType);
        }

        /// <summary>
        /// 产生净需求明细数据
        /// </summary>
        /// <param name="demandContextRow"></param>
        /// <param name="supplyInfoRow"></param>
        /// <param name="demandSplitSet"></param>
        /// <param name="dBaseDemandQty"></param>
        protected virtual void CreateNetDemandData(MrpDemandContext demandContextRow,
            SUPPLYMANAGEENTRY supplyInfoRow, DynamicObject demandSplitSet, decimal dBaseDemandQty, Enu_ReleaseType releaseType = Enu_ReleaseType.Mo)
        {
            // Every call creates a fresh plan order object from the MRP plan order metadata.
            // Nothing from earlier orders is shared except the row models and caches.
            MrpPlanOrderBillView planOrderDataView = (MrpPlanOrderBillView)(MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata_Mrp.BusinessInfo.GetDynamicObjectType().CreateInstance() as DynamicObject);
            // The sub-head list is cleared and refilled with exactly one row.
            // UpdatePlanOrderDescription and CsdYieldRate read that row with First/FirstOrDefault.
            planOrderDataView.PLSubHeadList.Clear();
            var subHead = planOrderDataView.PLSubHeadList.AddNew();

            // Uses the first positive link's demand row. The normalization and BOM writes below
            // therefore change that shared row object, not a copy made here.
            DemandData demandRowView = GetDemandData(demandContextRow);
            MaterialData materialRowView = demandContextRow.MaterialDataEntity;

            // Non-integer source ids are replaced by "0" before field mapping, so the mapped
            // fields receive an integer string. Null stays null.
            if (demandRowView.SrcInterId != null && !StringUtils.IsInt(demandRowView.SrcInterId))
            {
                demandRowView.SrcInterId = "0";
            }

            if (demandRowView.SrcEntryId != null && !StringUtils.IsInt(demandRowView.SrcEntryId))
            {
                demandRowView.SrcEntryId = "0";
            }

            // Field mapping looks up source rows by entity key. Both models are set to the current
            // rows with row index −1 before mapping.
            Dictionary<string, DynamicRowModel> targetRowModel = new Dictionary<string, DynamicRowModel>();

            materialRowModel.SetRowContext(materialRowView, -1);
            demandRowModel.SetRowContext(demandRowView, -1);
            targetRowModel["FMaterialEntity"] = materialRowModel;
            targetRowModel["FDemandEntity"] = demandRowModel;

            // 表头字段映射
            MrpDataPolicyUtil.DoFieldMapping(FieldMapHandles, planOrderDataView, targetRowModel);

            // 供应组织
            planOrderDataView.SupplyOrgId_Id = GetSupplyOrgId(demandRowView, supplyInfoRow);

            // 设置供应量物料、负责人、生产加工方、BOM
            bool continueExecutable = FillSupplyInfoForNetDemand(planOrderDataView, demandRowView, materialRowView, supplyInfoRow);
            // A false result means a required BOM is missing, and the log is already written. The
            // order is dropped before anything is added to the net demand list.
            if (!continueExecutable)
            {
                return;
            }
            // 提取需求分解集字段值
            FillSupplyInfoByDemandSet(planOrderDataView, demandSplitSet);

            // 设置"计划单位"[必输]
            planOrderDataView.UnitID_Id = MrpDSDataUtil.GetMaterialUnitId(ExtendServiceProvider, planOrderDataView.MaterialId_Id);

            // 默认基本信息：审核人、审核日期、修改人、修改日期、
            planOrderDataView.ApproveDate = null;
            planOrderDataView.ApproverId_Id = 0;
            planOrderDataView.ModifyDate = null;
            planOrderDataView.ModifierId_Id = 0;

            // 基本信息：单据状态、计划单编号、数据来源、确认状态、计划方案ID、版本号、需求组织、生成日期、生成人、创建日期、修改人、修改日期
            planOrderDataView.ComputerNo = MrpGlobalDataContext.BillNo;
            planOrderDataView.CreateDate = MrpGlobalDataContext.SysDateTime;
            planOrderDataView.CreatorId_Id = Context.UserId;
            planOrderDataView.ModifyDate = MrpGlobalDataContext.SysDateTime;   // 修改时间也默认为创建时间
            planOrderDataView.ModifierId_Id = Context.UserId;   // 修改人默认为创建人
            planOrderDataView.DataSource = Enu_PlanOrderDataSource.MRP.ToString("D");
            planOrderDataView.FFormId = "MRP_PLANORDER";
            planOrderDataView.DocumentStatus = "A";
            planOrderDataView.PkId = SequentialGuid.NewGuid().ToString("N");
            planOrderDataView.ComputeId = MrpGlobalDataContext.ComputeId;
            planOrderDataView.DemandOrgId_Id = demandRowView.DemandOrgId_Id;

            // Written through DataEntity by property name. GetReleaseType reads it back the same
            // way, so it must be set before the release type is resolved.
            planOrderDataView.DataEntity["EntrustOrgId_Id"] = GetEntrustOrgId(demandRowView, planOrderDataView);

            // 根据BOM用途设置下达方式
            releaseType = GetReleaseTypeByBomUse(planOrderDataView, materialRowView, supplyInfoRow, releaseType);

            // 根据业务规则设置下达方式
            releaseType = GetReleaseType(planOrderDataView, materialRowView, supplyInfoRow, releaseType);

            // 如果需求行中，货主类型=供应商，并且不是VMI物料，那么货主类型=组织，货主=供应组织
            // 这个操作要发生在下达方式确认之后
            if (demandRowView.OwnerTypeId == "BD_Supplier" && !materialRowView.IsVmiBusiness)
            {
                // The supplier owner is replaced by the supply organisation, which is set earlier
                // in this method.
                planOrderDataView.OwnerTypeId = "BD_OwnerOrg";
                planOrderDataView.OwnerId_Id = planOrderDataView.SupplyOrgId_Id;
            }
            else
            {
                // Copies the demand's owner. A missing organisation owner is then filled by the
                // supply entry's OwnerRuleType: "1" takes the supply org, "2" the demand org, and
                // anything else the supply org.
                planOrderDataView.OwnerTypeId = demandRowView.OwnerTypeId;
                planOrderDataView.OwnerId_Id = demandRowView.OwnerId_Id;
                // Reading supplyInfoRow.OwnerRuleType here assumes the entry is not null. The
                // entries built in GetValidSupplyManagerInfo are never null.
                if (planOrderDataView.OwnerId_Id <= 0 && planOrderDataView.OwnerTypeId == "BD_OwnerOrg")
                {
                    // 如果需求行中，货主类型=组织，但没有带出组织时，按货主规则处理
                    if (supplyInfoRow.OwnerRuleType == "1")
                    {
                        planOrderDataView.OwnerId_Id = planOrderDataView.SupplyOrgId_Id;
                    }
                    else if (supplyInfoRow.OwnerRuleType == "2")
                    {
                        planOrderDataView.OwnerId_Id = planOrderDataView.DemandOrgId_Id;
                    }
                    else
                    {
                        // 其他情况，用供应组织替代
                        planOrderDataView.OwnerId_Id = planOrderDataView.SupplyOrgId_Id;
                    }
                }
            }

            // Any owner still unset after the rules above becomes the supply organisation with the
            // organisation owner type.
            if (planOrderDataView.OwnerId_Id <= 0)
            {
                planOrderDataView.OwnerTypeId = "BD_OwnerOrg";
                planOrderDataView.OwnerId_Id = planOrderDataView.SupplyOrgId_Id;
            }

            // 跨组织的产品转配，如果货主为产品需求组织，则修改为供应组织
            UpdateOwnerByCrossOrgTransfer(planOrderDataView, supplyInfoRow);

            // 需求有委托组织，且物料的受托加工生成订单为工单时，订单的货主=委托组织
            if (releaseType == Enu_ReleaseType.OrgEnTrust)
            {
                planOrderDataView.OwnerTypeId = "BD_OwnerOrg";
                planOrderDataView.OwnerId_Id = planOrderDataView.DataEntity.GetDynamicValue<long>("EntrustOrgId_Id");
            }

            // 计划员
            long mrpPlannerId = 0;
            // The planner comes from a map keyed by the supply-org material id. TryGetValue leaves
            // 0 when the material has no planner.
            MrpGlobalDataContext.MtrlPlannerIds.TryGetValue(planOrderDataView.SupplyMaterialId_Id, out mrpPlannerId);
            planOrderDataView.PlanerId_Id = mrpPlannerId;

            // 下达方式为采购（含CSP）、委外订单，根据物料-下达方式，计算采购员，并指派给计划单
            if (releaseType == Enu_ReleaseType.SubRequest || releaseType == Enu_ReleaseType.PurChase)
            {
                // A buyer is only assigned for purchase and subcontract orders. It is looked up by
                // supply material id and is 0 if none is found.
                long buyerId = 0;
                MrpGlobalDataContext.MtrlPurchaserIds.TryGetValue(planOrderDataView.SupplyMaterialId_Id, out buyerId);
                planOrderDataView.BuyerId_Id = buyerId;

                // 采购需求且货主为供应商时，供应商带出货主
                if (releaseType == Enu_ReleaseType.PurChase && planOrderDataView.OwnerTypeId == "BD_Supplier" && materialRowView.IsVmiBusiness)
                {
                    // Only VMI purchase orders whose owner is a supplier copy that owner into the
                    // supplier field.
                    planOrderDataView.SupplierId_Id = planOrderDataView.OwnerId_Id;
                }
            }

            // 入库组织
            planOrderDataView.InStockOrgId_Id = demandRowView.InstockOrgId_Id;
            // Stock org fallbacks, in order: demand instock org, demand supply org, then the
            // supply entry (supply org when SupplyType is "1", otherwise demand org). With no
            // entry, the plan order's supply org is used.
            if (planOrderDataView.InStockOrgId_Id == 0)
            {
                planOrderDataView.InStockOrgId_Id = demandRowView.SupplyOrgId_Id;
                if (planOrderDataView.InStockOrgId_Id == 0)
                {
                    if (supplyInfoRow != null)
                    {
                        if (supplyInfoRow.SupplyType == "1")
                        {
                            planOrderDataView.InStockOrgId_Id = supplyInfoRow.SupplyOrgId_Id;
                        }
                        else
                        {
                            planOrderDataView.InStockOrgId_Id = demandRowView.DemandOrgId_Id;
                        }
                    }
                    else
                    {
                        planOrderDataView.InStockOrgId_Id = planOrderDataView.SupplyOrgId_Id;
                    }
                }
            }

            // 跨组织的产品转配，如果入库组织为产品需求组织，则修改为供应组织
            UpdateInstockOrgByCrossOrgTransfer(planOrderDataView, supplyInfoRow);

            // 跳过标记
            subHead.IsSkip = MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView,
                                 Enu_MrpDemandExtendControl.HiddenPlanOrderMaker)
                             || MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView,
                                 Enu_MrpDemandExtendControl.NoSubMtr);

            // 产出率
            subHead.YieldRate = 100;

            #region 日期、数量处理
            // 算法配置处理
            // 1.下达方式=采购更改下达策略为"按日程"，则计算订单交货日期 和 CSP滚动优化 设置采购信息，根据采购品类、物料供应信息2.0 设置订单审批人
            AbstractReleaseTypeStrategy releaseAlgorithm =
                CreateReleaseTypeAlgorithmStrategy(demandContextRow, planOrderDataView, releaseType);
            
            if(releaseAlgorithm != null)
            {
                // The strategy works on the plan order built so far and may change it. When
                // OperationResult is not a success, the order is dropped and is not added to the
                // net demand list.
                releaseAlgorithm.Execute();
                // 如果策略执行失败了，后续逻辑不下去了（生成计划订单时，如果日期冲突，中断生成，继续算）
                if (!releaseAlgorithm.OperationResult.IsSuccess)
                {
                    return;
                }
            }

            // 供应商编码/名称
            if (planOrderDataView.SupplierId_Id > 0)
            {
                // The default vendor may come from another organisation. LoadTargetIdById maps it
                // to the same master record in the supply org, and returns 0 when no usable record
                // exists there.
                planOrderDataView.SupplierId_Id = LoadTargetIdById(planOrderDataView.SupplierId_Id,
                    planOrderDataView.SupplyOrgId_Id, "BD_Supplier", this.DctSupplyerCacheById, this.DctSupplyerCache);
            }

            // 负责车间（仅委外订单/生产任务单 有负责车间）；负责车间应该时MO的生产部门，而不是物料的加工方
            if (planOrderDataView.PrdDeptId_Id > 0)
            {
                // The department is translated into the supply organisation the same way as the
                // supplier, through the department caches.
                planOrderDataView.PrdDeptId_Id = LoadTargetIdById(planOrderDataView.PrdDeptId_Id,
                    planOrderDataView.SupplyOrgId_Id, "BD_Department", this.DctWorkShopCacheById, this.DctWorkShopCache);
            }

            // 设置净需求的备注说明
            UpdatePlanOrderDescription(demandContextRow, planOrderDataView);

            // All four quantity fields are set to the split quantity here. This overwrites
            // whatever mapping or the strategy left in them.
            planOrderDataView.BaseSugQty = planOrderDataView.BaseFirmQty = planOrderDataView.BaseOrderQty =
                planOrderDataView.BaseDemandQty = dBaseDemandQty;
            // 基本产出数量
            subHead.BaseYieldQty = planOrderDataView.BaseDemandQty;

            // 2.下达方式不是采购申请时，按BOM产出率计算订单数量
            if (releaseType != Enu_ReleaseType.PurChase)
            {
                // Purchase orders skip the BOM yield adjustment, so only their yield quantity and
                // rate keep the defaults set above.
                CsdYieldRate(demandContextRow, planOrderDataView);
            }

            #endregion

            // 创建净需求关联对象
            MrpNetDemandContext netDemandContext = new MrpNetDemandContext(demandContextRow);
            // The plan order entity and the unadjusted demand quantity go into a new context,
            // which is appended to the demand row's list. This list is the result of the whole
            // policy.
            netDemandContext.MrpPlanOrder = planOrderDataView.DataEntity;
            netDemandContext.NetDemandQty = planOrderDataView.BaseDemandQty;
            demandContextRow.MrpNetDemandContextList.Add(netDemandContext);

            // Called after the context has been added to the list, so an override sees it already
            // attached to demandContextRow.
            FixNetDemandContextInfo(demandContextRow, netDemandContext);
        }

        /// <summary>
        /// 根据下达类型创建算法策略
        /// </summary>
        /// <param name="demandContextRow">需求行上下文</param>
        /// <param name="planOrderData">计划单行数据</param>
        /// <param name="releaseType">下达类型</param>
        /// <returns></returns>
        protected virtual AbstractReleaseTypeStrategy CreateReleaseTypeAlgorithmStrategy(MrpDemandContext demandContextRow,
            DynamicObject planOrderData, Enu_ReleaseType? releaseType = Enu_ReleaseType.Mo)
        {
            // A null release type is treated as Mo before the lookup.
            if (!releaseType.HasValue)
                releaseType = Enu_ReleaseType.Mo;

            // Enum.GetName yields the member name, matching the keys written in
            // OnInitializeDataPolicy.
            string typeName = Enum.GetName(typeof(Enu_ReleaseType), releaseType);
            AbstractReleaseTypeStrategy alg = null;

            dctReleaseTypeAlgCache.TryGetValue(typeName, out alg);

            // 保险处理，存在 releaseTye 的值未被处理的情况。
            if (alg == null)
            {
                // An unregistered release type falls back to the first entry the dictionary
                // enumerates. This throws if initialization has not filled the table.
                alg = dctReleaseTypeAlgCache.First().Value;
            }

            // 【策略参数（SchemaSetData）、需求行、方案参数、计划员档案】
            alg.InitializeContext(demandContextRow, planOrderData, this.ExtendServiceProvider);

            // Returns the shared, cached instance after re-initializing it with this demand row
            // and plan order.
            return alg;
        }

        /// <summary>
        /// 设置净需求的备注说明
        /// </summary>
        /// <param name="demandContextRow"></param>
        /// <param name="planOrderDataView"></param>
        private void UpdatePlanOrderDescription(MrpDemandContext demandContextRow, MrpPlanOrderBillView planOrderDataView)
        {
            // Reads demandContextRow.DemandDataEntity directly rather than the row from
            // GetDemandData. Only the relation form id matters here.
            DemandData demandRowView = demandContextRow.DemandDataEntity;
            // Writes into the single sub-head row created at the start of CreateNetDemandData.
            var subHead = planOrderDataView.PLSubHeadList.First();

            // Only safety stock and stock forms get a note. Other forms leave MrpNote unchanged.
            switch (demandRowView.RelationFormId_Id)
            {
                // 安全库存 备注：本单据由物料安全库存产生
                case "BD_SAFESTOCKBILL":
                    subHead.MrpNote = ResManager.LoadKDString("本单据由物料安全库存产生", "015095000003075", SubSystemType.MRP);
                    break;
                // 负库存 备注：本单据由物料负库存产生
                case "STK_Inventory":
                    subHead.MrpNote = ResManager.LoadKDString("本单据由物料负库存产生", "015095000003076", SubSystemType.MRP);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 产出率处理
        /// </summary>
        protected virtual void CsdYieldRate(MrpDemandContext demandContextRow, DynamicObject planOrderItem)
        {
            // Runs only when the material has yield-rate consideration enabled and the plan order
            // has a BOM.
            MaterialData mtrView = demandContextRow.MaterialDataEntity;
            if (!mtrView.CsdYieldRate)
            {
                return;
            }

            MrpPlanOrderBillView planOrderDataView = (MrpPlanOrderBillView)planOrderItem;

            // The BOM id set by FillSupplyInfoForNetDemand or the split set decides which BOM's
            // yield rate applies.
            long bomId = planOrderDataView.BomId_Id;
            if (bomId == 0)
            {
                return;
            }
            // 加载BOM版本
            var orm = AppServiceContext.ViewService.LoadWithCache(this.Context, new object[] { bomId }, MrpMetadataContext.BomMetadata.BusinessInfo.GetDynamicObjectType());
            // The BOM is loaded through the cached view service. An empty result leaves the
            // default rate of 100 in place.
            if (ListUtils.IsEmpty(orm))
                return;

            // The cast goes to BomView so that YIELDRATE can be read.
            BomView bomView = (BomView)orm.FirstOrDefault();
            // A yield rate of zero counts as 100, which also avoids dividing by zero below.
            if (bomView.YIELDRATE == 0)
            {
                bomView.YIELDRATE = 100;
            }

            // The sub-head keeps the rate, and the yield quantity stays equal to the demand
            // quantity.
            MrpPlanOrderBillView.PLSubHead subHead = planOrderDataView.PLSubHeadList.FirstOrDefault();
            subHead.YieldRate = bomView.YIELDRATE;
            subHead.BaseYieldQty = planOrderDataView.BaseDemandQty;

            // 标准数量
            planOrderDataView.BaseSugQty = planOrderDataView.BaseFirmQty = planOrderDataView.BaseOrderQty =
                planOrderDataView.BaseDemandQty * 100 / bomView.YIELDRATE;
        }

        /// <summary>
        /// 获取BOM内码
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <param name="bomNumber"></param>
        /// <returns></returns>
        private long GetBomMasterId(DemandData demandRowView, ref string bomNumber)
        {
            // Returns 0 when the demand has no BOM. Otherwise it uses the loaded BomId reference,
            // or, if that is not populated, loads the BOM by id. bomNumber is filled as a side
            // result.
            long bomMasterId = 0;
            if (demandRowView.BomId_Id <= 0)
                return bomMasterId;
            if (demandRowView.BomId != null)
            {
                bomMasterId = demandRowView.BomId.MsterID;
                bomNumber = demandRowView.BomId.Number;
            }
            else
            {
                // Delegates to the id-based overload, which loads the BOM through the cached view
                // service.
                bomMasterId = GetBomMasterId(demandRowView.BomId_Id, ref bomNumber);
            }
            return bomMasterId;
        }

        /// <summary>
        /// 获取BOM内码
        /// </summary>
        /// <param name="bomId"></param>
        /// <param name="bomNumber"></param>
        /// <returns></returns>
        private long GetBomMasterId(Int64 bomId, ref string bomNumber)
        {
            // Returns 0 and leaves bomNumber untouched for ids at or below 0, or when the load
            // finds nothing.
            long bomMasterId = 0;
            if (bomId <= 0)
                return bomMasterId;
            

            // The BOM object type comes from the global context's metadata.
            DynamicObject demanBomData = AppServiceContext.ViewService
                .LoadWithCache(Context, new object[] { bomId }, MrpGlobalDataContext.mrpMetadataContext.BomMetadata.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
            if (demanBomData != null)
            {
                // The master id is read from the "msterID" property, the same spelling used
                // elsewhere in this class.
                bomMasterId = Convert.ToInt64(demanBomData["msterID"]);
                bomNumber = demanBomData["Number"].ToString();
            }
            return bomMasterId;
        }

        /// <summary>
        /// 从需求分解集获取供应信息
        /// </summary>
        /// <param name="planOrderDataView"></param>
        /// <param name="demandSplitSet"></param>
        private void FillSupplyInfoByDemandSet(MrpPlanOrderBillView planOrderDataView, DynamicObject demandSplitSet)
        {
            // A null split-set entry changes nothing. Otherwise each of BOM, auxiliary property
            // and supplier overrides the plan order only when the entry holds a positive id.
            if (demandSplitSet != null)
            {
                long bomId = demandSplitSet.GetDynamicValue<long>("BomId_Id");
                long auxPropId = demandSplitSet.GetDynamicValue<long>("AuxPropId_Id");
                long supplierId = demandSplitSet.GetDynamicValue<long>("SupplierId_Id");

                // BOM版本，辅助属性，供应商
                if (bomId > 0)
                {
                    planOrderDataView.BomId_Id = bomId;
                }
                if (auxPropId > 0)
                {
                    planOrderDataView.AuxPropId_Id = auxPropId;
                }
                if (supplierId > 0)
                {
                    planOrderDataView.SupplierId_Id = supplierId;
                }
            }
        }

        /// <summary>
        /// 设置供应量物料、负责人、生产加工方、BOM
        /// </summary>
        /// <param name="planOrderDataView"></param>
        /// <param name="demandRowView"></param>
        /// <param name="materialRowView"></param>
        /// <param name="supplyInfoRowView"></param>
        /// <returns></returns>
        private bool FillSupplyInfoForNetDemand(MrpPlanOrderBillView planOrderDataView, DemandData demandRowView,
            MaterialData materialRowView, SUPPLYMANAGEENTRY supplyInfoRowView)
        {
            // Fills supply material, default supplier, workshop and BOM for the plan order. It
            // returns false only when the material needs a BOM for planning and none was found.
            long supplyMaterialId = 0;
            string bomUseTip = string.Empty;
            bool mustBomAffectPlan = false;
            long ffDefaultVendor = 0;
            long ffWorkShopOrSup = 0;

            // The key looks up the supply org's material in the plan scope. A miss loads it per
            // org and reads default vendor, workshop, ErpClsID and the IsAffectPlan flag of
            // inventory property 10003 from the loaded object.
            string materialkey = $"{materialRowView.MasterId}_{supplyInfoRowView.SupplyOrgId_Id}";
            if (!MrpGlobalDataContext.MaterialDataPkIdsEx.TryGetValue(materialkey, out supplyMaterialId))
            {
                // 不在计划方案中，要先按供应组织加载物料
                var dyMaterial = LoadMaterialForOrg(materialRowView.MasterId, supplyInfoRowView.SupplyOrgId_Id);

                // The first purchase and produce rows give the default vendor and workshop.
                MaterialView mtrViewTemp = (MaterialView)dyMaterial;
                ffDefaultVendor = mtrViewTemp.MaterialPurchaseList.First().DefaultVendor_Id;
                ffWorkShopOrSup = mtrViewTemp.MaterialProduceList.First().WorkShopId_Id;

                // 获取另一组织的物料对应指定组织的ID
                supplyMaterialId = mtrViewTemp.Id;
                bomUseTip = mtrViewTemp.MaterialBaseList.First().ErpClsID;
                MaterialView.MaterialInvPty mtrPty = mtrViewTemp.MaterialInvPtyList.FirstOrDefault(o => o.InvPtyId_Id == 10003);
                mustBomAffectPlan = mtrPty != null && mtrPty.IsAffectPlan;
            }
            else
            {
                var mtrViewTemp = (MaterialData)MrpGlobalDataContext.MaterialDataObject(supplyMaterialId);
                bomUseTip = mtrViewTemp.ErpClsId;
                mustBomAffectPlan = mtrViewTemp.IsBomAffectPlan;
                ffDefaultVendor = mtrViewTemp.DefSupplierId;
                ffWorkShopOrSup = mtrViewTemp.WorkShopId;
            }

            // The supply material id is written here, before the planner, buyer and unit lookups
            // that read it later in CreateNetDemandData.
            planOrderDataView.SupplyMaterialId_Id = supplyMaterialId;
            planOrderDataView.SupplierId_Id = ffDefaultVendor;    // 默认供应商，避免MRP档案变更后，产生了新的供应商；------委外产生计划单带原来供应商
            planOrderDataView.PrdDeptId_Id = ffWorkShopOrSup;    // 默认生产车间

            // fromInt only records which source supplied the BOM, for the mismatch message further
            // down.
            int fromInt = 0;//1：需求组织对应的BOM版本；2：供应组织对应的BOM版本(标识用途，2和3做区分)；3:供应组织对应的BOM用途下默认版本

            // For ErpClsId other than "9", the BOM comes from the demand's BOM master in the
            // supply org if there is one, otherwise the supply org's default standard BOM.
            if (!"9".Equals(bomUseTip))
            {
                string demandBomIdName = string.Empty;
                // The demand's BOM master is resolved first. Its version for the supply org is
                // taken from the shared cache or loaded.
                if (demandRowView.BomId_Id != 0)
                {
                    long orgMastId = 0;
                    // demandBomIdName receives the BOM number. WriteBomNotExistsLog uses it to
                    // choose between its two messages.
                    orgMastId = GetBomMasterId(demandRowView, ref demandBomIdName);
                    if (orgMastId > 0)
                    {
                        // The cache key uses "|" between master id and org id, the same format
                        // LoadBomIdForOrg uses.
                        var demandBomMasterKey = $"{orgMastId}|{supplyInfoRowView.SupplyOrgId_Id}";
                        long bomIdTemp = 0;
                        DynamicObject demandBom = null;
                        // A cache miss calls LoadBomIdForOrg, which returns 0 if that org has no
                        // usable version. In that case the default BOM lookup below still runs.
                        if (!MrpGlobalDataContext.BomUseKeyIdMaps.TryGetValue(demandBomMasterKey, out demandBom))
                        {
                            // 优先1：需求组织对应的BOM版本
                            bomIdTemp = LoadBomIdForOrg(orgMastId, supplyInfoRowView.SupplyOrgId_Id);
                        }
                        else
                        {
                            bomIdTemp = demandBom.GetDynamicValue<long>("Id");
                        }
                        // fromInt 1 marks the BOM as coming from the demand's BOM master.
                        planOrderDataView.BomId_Id = bomIdTemp;
                        fromInt = 1;
                    }
                    else
                    {
                        // The demand has a BOM id, but no master id could be resolved. The BOM is
                        // cleared so that the default lookup below runs.
                        planOrderDataView.BomId_Id = 0;
                    }
                }

                // 优先2：供应组织对应的BOM版本
                if (planOrderDataView.BomId_Id <= 0)
                {
                    // The default standard BOM is looked up by material master, supply org and the
                    // auxiliary property already on the plan order.
                    planOrderDataView.BomId_Id = MFGBomHelperUtil.GetDefaultStandBomIdByOrgId(Context, materialRowView.MasterId, supplyInfoRowView.SupplyOrgId_Id, planOrderDataView.AuxPropId_Id);
                    // Caching the loaded BOM by id lets the use-org check below and
                    // GetReleaseTypeByBomUse find it.
                    LoadBomForId(planOrderDataView.BomId_Id);
                    fromInt = 2;
                }
                // Only materials whose BOM affects planning fail here. Others continue with
                // BomId_Id 0.
                if (mustBomAffectPlan && planOrderDataView.BomId_Id == 0)
                {
                    WriteBomNotExistsLog(supplyInfoRowView, materialRowView, demandBomIdName);
                    return false;
                }
            }
            else
            {
                // For ErpClsId "9", only the demand's BOM master is tried in the supply org. No
                // default lookup happens and no missing-BOM failure is raised.
                string tempBomNumber = string.Empty;
                // If the master id resolves to 0, the plan order keeps whatever BOM id field
                // mapping gave it.
                var tempBomMasterId = GetBomMasterId(demandRowView, ref tempBomNumber);
                if (tempBomMasterId > 0)
                {
                    // 优先1：需求组织对应的BOM版本
                    planOrderDataView.BomId_Id = LoadBomIdForOrg(tempBomMasterId, supplyInfoRowView.SupplyOrgId_Id);
                }
                // fromInt 3 marks this ErpClsId "9" path in the mismatch message.
                fromInt = 3;
            }
            // 同步需求的加工件-需求行有货主BOM ID
            demandRowView.BomId_Id = planOrderDataView.BomId_Id;
            // The BOM chosen for the plan order is also written back into the demand row. That
            // changes the shared demand data used by later steps.
            DynamicObject bomselect;
            // The check only runs when the chosen BOM is in the id cache. A BOM whose use org
            // differs from the plan order's supply org aborts the run through an aborted-message
            // exception.
            if (planOrderDataView.BomId_Id > 0 && dicBomCacheById.TryGetValue(planOrderDataView.BomId_Id, out bomselect))
            {
                StringBuilder errormessage = new StringBuilder();
                long useOrgidTemp = bomselect.GetDynamicValue<long>("UseOrgId_Id");
                string material = demandRowView.MaterialId.Number;
                //供应量组织与BOMUseID不一致时，报错
                if (planOrderDataView.SupplyOrgId_Id != useOrgidTemp)
                {
                    // The message gives the material number, supply org id, BOM source code and
                    // the BOM's use org.
                    errormessage.AppendLine($"物料{material}需求组织为{planOrderDataView.SupplyOrgId_Id}，获取BOM的方式为{fromInt},但是获取到的BOM版本所属组织为{useOrgidTemp}.");
                }
                if (errormessage.Length > 0)
                {
                    MrpServiceContainerUtil.ThrowAbortedMessageException(ExtendServiceProvider, MFGErrorIdConst.PLNErrorId.MrpUnknownError,errormessage.ToString());
                }
            }
            return true;
        }

        /// <summary>
        /// 跨组织的产品转配，如果供应组织是产品转配供应组织，则修改净需求订单的货主
        /// </summary>
        /// <param name="planOrderDataView"></param>
        /// <param name="supplyInfoRowView"></param>
        private void UpdateOwnerByCrossOrgTransfer(MrpPlanOrderBillView planOrderDataView, SUPPLYMANAGEENTRY supplyInfoRowView)
        {
            // Applies only to internal-transfer supply entries whose plan order has an
            // organisation owner. The owner becomes the supply org.
            if (supplyInfoRowView != null && supplyInfoRowView.SupplyType == Enu_SupplyRuleType.InternalTransfer.ToString("D")
                && planOrderDataView.OwnerTypeId.Equals("BD_OwnerOrg"))
            {
                planOrderDataView.OwnerId_Id = planOrderDataView.SupplyOrgId_Id;
            }
        }

        /// <summary>
        /// 跨组织的产品转配，如果供应组织是产品转配供应组织，则修改净需求订单的库存组织
        /// </summary>
        /// <param name="planOrderDataView"></param>
        /// <param name="supplyInfoRowView"></param>
        private void UpdateInstockOrgByCrossOrgTransfer(MrpPlanOrderBillView planOrderDataView, SUPPLYMANAGEENTRY supplyInfoRowView)
        {
            // For internal-transfer entries, the stock org is always set to the supply org,
            // overriding the fallback chain in CreateNetDemandData.
            if (supplyInfoRowView != null && supplyInfoRowView.SupplyType == Enu_SupplyRuleType.InternalTransfer.ToString("D"))
            {
                planOrderDataView.InStockOrgId_Id = planOrderDataView.SupplyOrgId_Id;
            }
        }

        /// <summary>
        /// 加载目标组织的物料
        /// </summary>
        /// <param name="masterId"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        private DynamicObject LoadMaterialForOrg(long masterId, long orgId)
        {
            // Serves from the cache first. Otherwise it loads only the listed material fields for
            // the master and org.
            DynamicObject dyMaterial = null;

            // 优先从缓存中经
            string masterKey = $"{masterId}_{orgId}";
            // A cache miss triggers a load every time for materials that were loaded but not
            // cached because of their status.
            if (!dicMtrCache.TryGetValue(masterKey, out dyMaterial))
            {
                List<string> tempfields = new List<string>();
                tempfields.Add("FNumber");
                tempfields.Add("FDocumentStatus");
                tempfields.Add("FForbidStatus");
                tempfields.Add("FErpClsID");
                tempfields.Add("FDefaultVendor");
                tempfields.Add("FWorkShopId");
                tempfields.Add("FIsAffectPlan");
                tempfields.Add("FInvPtyId");
                // Loads the material by master id and org id with a narrow field list.
                dyMaterial = MFGBaseDataHelperUtil.LoadBaseDataObject(Context, "BD_MATERIAL", masterId, orgId, tempfields);
                if (dyMaterial == null)
                {
                    return null;
                }
                string docStatus = dyMaterial["DocumentStatus"].ToString();
                string forbidStatus = dyMaterial["ForbidStatus"].ToString();
                // Only "C"/"A" materials are cached. A material in another status is still
                // returned to the caller, so callers must not read a non-null result as usable.
                if (docStatus.Equals("C") && forbidStatus.Equals("A"))
                {
                    dicMtrCache.Add(masterKey, dyMaterial);
                }
            }
            return dyMaterial;
        }

        /// <summary>
        /// 加载目标组织的BOM
        /// </summary>
        /// <param name="masterId"></param>
        /// <param name="supplyOrgId"></param>
        /// <returns></returns>
        private long LoadBomIdForOrg(long masterId, long supplyOrgId)
        {
            // Returns the cached BOM id for "masterId|supplyOrgId" if present. Otherwise it loads
            // the BOM for that org and caches it only when DocumentStatus is "C" and ForbidStatus
            // is "A". Anything else returns 0.
            DynamicObject bomSelect = null;
            var tempBomMaterKey = $"{masterId}|{supplyOrgId}";
            // A cache hit returns the id without checking its status again.
            if (dicBomCache.TryGetValue(tempBomMaterKey, out bomSelect))
            {
                return Convert.ToInt64(bomSelect["Id"]);
            }
            // 优先1：需求组织对应的BOM版本
            List<string> tempFields = new List<string>();
            tempFields.Add("FDocumentStatus");
            tempFields.Add("FForbidStatus");
            tempFields.Add("FBOMUSE");
            tempFields.Add("FUseOrgId");
            // Only status, BOM use and use-org fields are loaded, enough for the status check and
            // for the later use-org and BOM-use reads from the cache.
            DynamicObject demanBomData = MFGBaseDataHelperUtil.LoadBaseDataObject(Context, "ENG_BOM", masterId, supplyOrgId, tempFields);
            if (demanBomData == null)
            {
                return 0;
            }
            string docStatus = demanBomData["DocumentStatus"].ToString();
            string forbidStatus = demanBomData["ForbidStatus"].ToString();
           
            // Because the key was just found missing, the Add below does not collide. The id map
            // is updated with an indexer.
            if (docStatus.Equals("C") && forbidStatus.Equals("A"))
            {
                long tempId = Convert.ToInt64(demanBomData["Id"]);

                //缓存当前的BOM
                dicBomCache.Add(tempBomMaterKey, demanBomData);
                // Storing by id as well makes the BOM visible to the use-org check and to
                // GetReleaseTypeByBomUse.
                dicBomCacheById[tempId] = demanBomData;

                return tempId;
            }
            return 0;
        }

        /// <summary>
        /// 加载BOM
        /// </summary>
        /// <param name="bomId"></param>
        private void LoadBomForId(long bomId)
        {
            // Loads and caches a BOM only when its id is positive and not yet in the id cache.
            if (bomId > 0 && !dicBomCacheById.Keys.Contains(bomId))
            {
                //获取BOM的用途
                DynamicObject demanBomData = AppServiceContext.ViewService
                    .LoadWithCache(Context, new object[] { bomId }, MrpGlobalDataContext.mrpMetadataContext.BomMetadata.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();

                // The second key is built from the loaded BOM's master id and use org. This lets
                // LoadBomIdForOrg find the same BOM by master and org later.
                var tempMasterKey = $"{demanBomData["msterID"]}|{demanBomData.GetDynamicValue<long>("UseOrgId_Id")}";
                dicBomCacheById[bomId] = demanBomData;
                // The master key is only added when absent, so an existing entry for that master
                // and org is kept.
                if (!dicBomCache.Keys.Contains(tempMasterKey))
                {
                    dicBomCache.Add(tempMasterKey, demanBomData);
                }
            }
        }

        /// <summary>
        /// 加载目标ID（供应商/车间）
        /// </summary>
        /// <param name="pkId"></param>
        /// <param name="supplyOrgId"></param>
        /// <param name="formId"></param>
        /// <param name="dctCacheById"></param>
        /// <param name="dctCacheByUse"></param>
        /// <returns></returns>
        private long LoadTargetIdById(long pkId, long supplyOrgId, string formId, Dictionary<long, long> dctCacheById, Dictionary<string, long> dctCacheByUse)
        {
            // Maps a supplier or department id to the matching record in the supply org, in two
            // stages. First the id becomes a master id, which is cached per id. Then master id
            // plus supply org becomes the org's own id, which is cached per "masterId_orgId".
            long masterId = 0;  // 主键ID
            long targetId = 0;  // 组织内的ID

            // An id of 0 returns 0 without loading any metadata.
            if (pkId == 0)
            {
                return targetId;
            }

            List<string> selectFields = new List<string>();
            selectFields.Add("FDocumentStatus");
            selectFields.Add("FForbidStatus");
            selectFields.Add("FUseOrgId");
            // Form metadata is loaded on every call, before the cache is consulted.
            FormMetadata formMetadata = AppServiceContext.MetadataService.Load(Context, formId) as FormMetadata;
            DynamicObjectType targetObjectType = formMetadata.BusinessInfo.GetSubBusinessInfo(selectFields).GetDynamicObjectType();
            DynamicObject targetDataObject = null;

            // 优先从缓存中经
            if (!dctCacheById.TryGetValue(pkId, out masterId))
            {
                // When the id is not cached, the record is loaded to find its master id. Its own
                // id is counted only when its status is "C"/"A"; otherwise targetId stays 0.
                targetDataObject = AppServiceContext.ViewService.LoadWithCache(Context, new object[] { pkId }, targetObjectType).FirstOrDefault();
                if (!ObjectUtils.IsNullOrEmpty(targetDataObject))
                {
                    string docStatus = targetDataObject.GetDynamicValue<string>("DocumentStatus");
                    string forbidStatus = targetDataObject.GetDynamicValue<string>("ForbidStatus");
                    // The record's own id is kept only for "C"/"A" records. That value, possibly
                    // 0, is cached under the record's own use org below.
                    if (docStatus.Equals("C") && forbidStatus.Equals("A"))
                    {
                        targetId = Convert.ToInt64(targetDataObject["Id"]);    // 主键ID
                    }

                    // 为保险起见，按通用形式处理
                    masterId = targetDataObject.GetDynamicValue<long>("msterID");
                    // Only a positive master id is cached. With master id 0, the lookup below uses
                    // key "0_supplyOrgId".
                    if (masterId > 0)
                    {
                        // 将不同组织下的供应商作为不同的缓存
                        dctCacheById.Add(pkId, masterId);
                        // Records from different organisations are cached under separate
                        // "masterId_useOrgId" keys.
                        var masterIdKey = $"{masterId}_{targetDataObject.GetDynamicValue<long>("UseOrgId_Id")}";
                        // An existing entry for the same master and org is not overwritten.
                        if (!dctCacheByUse.Keys.Contains(masterIdKey))
                        {
                            dctCacheByUse.Add(masterIdKey, targetId);
                        }
                    }
                }
            }

            // 以主键ID查找对应的组织主键ID
            var masterIdKeyByUse = $"{masterId}_{supplyOrgId}";
            // Example: supplier id 1001 with master id 500 and supply org 2 looks up "500_2". A
            // hit returns immediately, even a cached 0.
            if (dctCacheByUse.TryGetValue(masterIdKeyByUse, out targetId))
            {
                return targetId;
            }
            // 组织内加载目标项
            targetDataObject = MFGBaseDataHelperUtil.LoadBaseDataObject(Context, formId, masterId, supplyOrgId, selectFields);
            // When nothing exists for the master in the supply org, 0 is returned and nothing is
            // cached.
            if (targetDataObject == null)
            {
                return targetId;
            }
            string status = targetDataObject.GetDynamicValue<string>("DocumentStatus");
            string disableStatus = targetDataObject.GetDynamicValue<string>("ForbidStatus");
            // Only "C"/"A" records are cached by use org. Other records return 0 and are looked up
            // again next time.
            if (status.Equals("C") && disableStatus.Equals("A"))
            {
                targetId = Convert.ToInt64(targetDataObject["Id"]);    // 主键ID
                // The indexer stores under the key that just missed the lookup.
                dctCacheByUse[masterIdKeyByUse] = targetId;
            }
            return targetId;
        }

        /// <summary>
        /// BOM用途 = 委外，则下单方式直接设置为委外
        /// BOM用途 = 自制，则下单方式设置为生产   --  这2种情况，覆盖其他所有情况
        /// </summary>
        /// <param name="planOrderDataView"></param>
        /// <param name="materialData"></param>
        /// <param name="supplyEntryRow"></param>
        /// <returns></returns>
        private Enu_ReleaseType GetReleaseTypeByBomUse(MrpPlanOrderBillView planOrderDataView, DynamicObject materialData, SUPPLYMANAGEENTRY supplyEntryRow
            , Enu_ReleaseType releaseType)
        {
            // 仅当手工新建的供应关系时，才特殊处理
            if (supplyEntryRow.CreatedByHand && planOrderDataView.BomId_Id > 0)
            {
                // Applies only to hand-created supply entries with a BOM. The BOM must be in the
                // id cache, and its BOMUSE text must parse as an Enu_BOMUse member, either a name
                // or a number.
                DynamicObject tempBomDatLoad = null;
                if (dicBomCacheById.TryGetValue(planOrderDataView.BomId_Id, out tempBomDatLoad))
                {
                    string tempBomUse = tempBomDatLoad.GetDynamicValue<string>("BOMUSE");
                    Enu_BOMUse bomUse;
                    // A value that fails to parse, or a use other than production or
                    // subcontracting, returns the release type unchanged.
                    if (Enum.TryParse(tempBomUse, out bomUse))
                    {
                        // Production use gives Mo and subcontracting gives SubRequest. Either
                        // result then overrides any type passed in.
                        switch (bomUse)
                        {
                            // 自制用途
                            case Enu_BOMUse.PRODUCTION:
                                return Enu_ReleaseType.Mo;
                            // 委外用途
                            case Enu_BOMUse.SUBCONTRACTING:
                                return Enu_ReleaseType.SubRequest;
                        }
                    }
                }
                // BOMs missing from the cache keep the incoming release type.
                return releaseType;
            }
            // 非委外、自制
            return releaseType;
        }

        /// <summary>
        /// 生成下达方式
        /// </summary>
        /// <param name="planOrderDataView"></param>
        /// <param name="materialData"></param>
        /// <param name="supplyEntryRow"></param>
        /// <returns></returns>
        private Enu_ReleaseType GetReleaseType(MrpPlanOrderBillView planOrderDataView, DynamicObject materialData, SUPPLYMANAGEENTRY supplyEntryRow
            , Enu_ReleaseType releaseType)
        {
            // 特殊处理，不能改为直接赋值 Enu_ReleaseType.PurChase
            if (releaseType == Enu_ReleaseType.PurChase)
            {
                // Purchase is returned before any material or organisation check runs.
                return releaseType;
            }
            MaterialData mtrData = (MaterialData)materialData;
            // A product-line material always gets ProductLine once purchase is ruled out.
            if (mtrData.IsProductLine)
            {
                return Enu_ReleaseType.ProductLine;
            }

            // Reads the entrust org that CreateNetDemandData stored through DataEntity before
            // calling this method.
            long transferOrgId = planOrderDataView.DataEntity.GetDynamicValue<long>("EntrustOrgId_Id");
            long transferMaterialId = 0;
            MaterialData srcMaterialRowView = null;
            bool toTrust = false;
            // The key uses "_" between master id and org id, the format MaterialDataPkIdsEx uses.
            string transferKey = string.Format("{0}_{1}", mtrData.MasterId, transferOrgId);
            // An entrust org that differs from the supply org marks the order as entrusted. That
            // org's material must then be in the plan scope, or the incoming type is returned.
            if (transferOrgId > 0 && transferOrgId != planOrderDataView.SupplyOrgId_Id)
            {
                toTrust = true;
                if (!MrpGlobalDataContext.MaterialDataPkIdsEx.TryGetValue(transferKey, out transferMaterialId))
                {
                    return releaseType;
                }
                srcMaterialRowView = (MaterialData)MrpGlobalDataContext.MaterialDataObject(transferMaterialId);
            }

            // 获取供应组织的物料信息（优先使用设置物料时带出的供应组织）
            string buyMtrKey = string.Format("{0}_{1}", mtrData.MasterId, supplyEntryRow.SupplyOrgId_Id);
            // The supply org's material must also be in the plan scope. Otherwise the incoming
            // release type is returned.
            long buyMaterialId = 0;
            // 不在范围内
            if (!MrpGlobalDataContext.MaterialDataPkIdsEx.TryGetValue(buyMtrKey, out buyMaterialId))
            {
                return releaseType;
            }

            MaterialData buyMaterialView = (MaterialData)MrpGlobalDataContext.MaterialDataObject(buyMaterialId);

            // When both materials have ErpClsId "9" or "12", ConfigType decides. Source "A" with
            // supply "B" gives SubRequest. Source "B" gives OrgEnTrust for an entrusted supply
            // "A", and SubRequest for supply "B".
            List<string> ffFabs = new List<string>() { "9", "12" };
            // Other ConfigType combinations for these two classes fall through and return the
            // incoming type.
            if (srcMaterialRowView != null && ffFabs.Contains(srcMaterialRowView.ErpClsId)
                && ffFabs.Contains(buyMaterialView.ErpClsId))
            {
                if (srcMaterialRowView.ConfigType.Equals("A"))
                {
                    if (buyMaterialView.ConfigType.Equals("B"))
                    {
                        return Enu_ReleaseType.SubRequest;
                    }
                }
                else if (srcMaterialRowView.ConfigType.Equals("B"))
                {
                    if (toTrust && buyMaterialView.ConfigType.Equals("A"))
                    {
                        return Enu_ReleaseType.OrgEnTrust;
                    }
                    else if (buyMaterialView.ConfigType.Equals("B"))
                    {
                        return Enu_ReleaseType.SubRequest;
                    }
                }
                return releaseType;
            }

            // Without an entrust org material, a supply material with ErpClsId "9" or "12" and
            // ConfigType "B" gives SubRequest. Any other ConfigType returns the incoming type.
            if (srcMaterialRowView == null && ffFabs.Contains(buyMaterialView.ErpClsId))
            {
                if (buyMaterialView.ConfigType.Equals("B"))
                {
                    return Enu_ReleaseType.SubRequest;
                }
                return releaseType;
            }
            // 委托加工
            if (srcMaterialRowView != null)
            {
                // With an entrust org material of ErpClsId "3" and a supply material of ErpClsId
                // "2", the order becomes OrgEnTrust.
                if (toTrust && srcMaterialRowView.ErpClsId.Equals("3") && buyMaterialView.ErpClsId.Equals("2"))
                {
                    return Enu_ReleaseType.OrgEnTrust;
                }
            }

            //按照生成策略生成下达方式
            toTrust = false;
            // 手工指派生成的下达方式统一为自制，不需要带出的下达方式。
            if (supplyEntryRow.CreatedByHand && buyMaterialView.ErpClsId.Equals("2"))
            {
                if (toTrust)
                {
                    return Enu_ReleaseType.OrgEnTrust;
                }
            }
            // 非手工指派且下达方式为生产时
            if (!supplyEntryRow.CreatedByHand && releaseType == Enu_ReleaseType.Mo)
            {
                if (toTrust)
                {
                    return Enu_ReleaseType.OrgEnTrust;
                }
            }
            return releaseType;
        }

        /// <summary>
        /// 写入未分配到目标生产组织的错误
        /// </summary>
        /// <param name="supplyInfoRowView"></param>
        /// <param name="materialRowView"></param>
        private void WritePlanOrderFailLog(SUPPLYMANAGEENTRY supplyInfoRowView, MaterialData materialRowView)
        {
            // The org name comes from the supply entry's reference, or from a lookup by id. It is
            // logged as a fatal plan-order failure.
            string supplyOrgName = GetSupplyOrgName(supplyInfoRowView);
            ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager
                .LoadKDString("物料【{0}】未分配到目标组织【{1}】，或者已分配但未审核等异常状态，生成计划订单失败",
                    "015095000003410", SubSystemType.MRP),
                materialRowView.MaterialNumber, supplyOrgName),
                Enu_MrpLogClass.FatalErrorClass, Enu_MrpLogDetailClass.FailToGeneratePlanOrder, false);
        }

        /// <summary>
        /// 写入受分层计划限制的错误
        /// </summary>
        /// <param name="supplyInfoRowView"></param>
        /// <param name="materialRowView"></param>
        private void WriteHirePlanLimitLog(SUPPLYMANAGEENTRY supplyInfoRowView, MaterialData materialRowView)
        {
            string supplyOrgName = GetSupplyOrgName(supplyInfoRowView);
            ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager
                .LoadKDString("受分层计划限制，未能加载目标组织【{1}】物料【{0}】，生成计划订单失败", "015095000013448", SubSystemType.MRP),
                materialRowView.MaterialNumber, supplyOrgName),
                Enu_MrpLogClass.FatalErrorClass, Enu_MrpLogDetailClass.FailToGeneratePlanOrder, false);
        }

        /// <summary>
        /// 写入物料BOM未找到的错误日志
        /// </summary>
        /// <param name="supplyInfoRowView"></param>
        /// <param name="materialRowView"></param>
        /// <param name="bomNumber"></param>
        private void WriteBomNotExistsLog(SUPPLYMANAGEENTRY supplyInfoRowView, MaterialData materialRowView, string bomNumber)
        {
            string logMsg = string.Empty;
            // A blank BOM number gives the message naming the supply org. Otherwise the message
            // names the BOM number.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(bomNumber))
            {
                string supplyOrgName = GetSupplyOrgName(supplyInfoRowView);
                logMsg = string.Format(ResManager.LoadKDString("物料【{0}】在供应组织【{1}】下的BOM未找到，生成计划订单失败", "015095000015055", SubSystemType.MRP, new object[0])
                    , materialRowView.MaterialNumber, supplyOrgName);
            }
            else
            {
                logMsg = string.Format(ResManager.LoadKDString("物料【{0}】的BOM【{1}】版本未找到，生成计划订单失败", "015095000015056", SubSystemType.MRP, new object[0])
                    , materialRowView.MaterialNumber, bomNumber);
            }
            ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(logMsg,
                Enu_MrpLogClass.FatalErrorClass, Enu_MrpLogDetailClass.FailToGeneratePlanOrder, false);
        }

        /// <summary>
        /// 获取供应组织名称
        /// </summary>
        /// <param name="supplyInfoRowView"></param>
        /// <returns></returns>
        private string GetSupplyOrgName(SUPPLYMANAGEENTRY supplyInfoRowView)
        {
            // Starts from the id as text, so that text stays the result when the organisation
            // cannot be loaded.
            var orgName = supplyInfoRowView.SupplyOrgId_Id.ToString();
            // When the entry has no populated organisation reference, the organisation is loaded
            // through the cached view service by id.
            if (supplyInfoRowView.SupplyOrgId == null)
            {
                // The first loaded organisation supplies the name.
                var dyOrg = AppServiceContext.ViewService.LoadWithCache(Context,
                    new object[] { supplyInfoRowView.SupplyOrgId_Id },
                    MrpMetadataContext.OrgMetadata.BusinessInfo.GetDynamicObjectType());
                if (dyOrg != null)
                {
                    ORG_Organizations orgview = (ORG_Organizations)dyOrg.FirstOrDefault();
                    orgName = orgview.Name.ToString();
                }
            }
            else
            {
                orgName = supplyInfoRowView.SupplyOrgId.Name.ToString();
            }
            return orgName;
        }

        /// <summary>
        /// 获取委托组织Id
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <param name="planOrderDataView"></param>
        /// <returns></returns>
        private long GetEntrustOrgId(DemandData demandRowView, MrpPlanOrderBillView planOrderDataView)
        {
            // Sales orders, forecasts, requirement orders and safety stock always use the demand
            // org. Plan orders and BOM-related forms use an organisation owner that differs from
            // the supply org. Other forms start from the value already on the plan order.
            long entrustOrgId = 0;
            // Example: a PLN_PLANORDER demand with owner org 7 and supply org 3 gives 7. With
            // owner 3 it gives 0, and with owner 0 it gives the demand org.
            switch (demandRowView.RelationFormId_Id)
            {
                // 销售订单/预测单/计划需求单/安全库存单带来的计划单，委托组织取需求组织
                case "SAL_SaleOrder":
                case "PLN_FORECAST":
                case "PLN_REQUIREMENTORDER":
                case "BD_SAFESTOCKBILL":
                    entrustOrgId = demandRowView.DemandOrgId_Id;
                    break;
                // 净需求订单、生产用料清单
                case "PLN_PLANORDER":
                case "PRD_PPBOM":
                case "SUB_PPBOM":
                case "ENG_BomExpandBill":
                    // Demands whose owner type is not an organisation get no entrust org on these
                    // forms.
                    if (demandRowView.OwnerTypeId != "BD_OwnerOrg")
                    {
                        return entrustOrgId;
                    }
                    if (demandRowView.OwnerId_Id == 0)
                    {
                        entrustOrgId = demandRowView.DemandOrgId_Id;
                    }
                    else if (demandRowView.OwnerId_Id != planOrderDataView.SupplyOrgId_Id)
                    {
                        // An owner org equal to the supply org leaves the result at 0.
                        entrustOrgId = demandRowView.OwnerId_Id;
                    }
                    break;
                default:
                    // Unlisted forms keep the entrust org that field mapping put on the plan
                    // order, unless the owner rules below replace it. Non-organisation owners
                    // return it unchanged.
                    entrustOrgId = planOrderDataView.DataEntity.GetDynamicValue<long>("EntrustOrgId_Id");
                    if (demandRowView.OwnerTypeId != "BD_OwnerOrg")
                    {
                        return entrustOrgId;
                    }
                    if (demandRowView.OwnerId_Id == 0)
                    {
                        entrustOrgId = demandRowView.DemandOrgId_Id;
                    }
                    else if (demandRowView.OwnerId_Id != planOrderDataView.SupplyOrgId_Id)
                    {
                        entrustOrgId = demandRowView.OwnerId_Id;
                    }
                    break;
            }
            return entrustOrgId;
        }

        /// <summary>
        /// 生成净需求明细后，可以通过覆盖方法的方式添加自定义字段
        /// </summary>
        /// <param name="demandContextRow"></param>
        /// <param name="mrpNetDemandContext"></param>
        protected virtual void FixNetDemandContextInfo(MrpDemandContext demandContextRow, MrpNetDemandContext mrpNetDemandContext)
        {
            // 子类重写此方法，可以添加自定义处理逻辑
        }
    }
}
