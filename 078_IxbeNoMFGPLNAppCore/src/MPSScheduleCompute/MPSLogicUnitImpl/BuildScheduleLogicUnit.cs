/*
 * Runs a batch master-production schedule: each demand row's remaining quantity is split across
 * supply organizations and capacity centers, and plan orders or requirement orders are created for
 * it. Run first initializes and runs four policies loaded by type name, then reads the option
 * collections (supply orgs, center daily loads, work calendars, materials) and sorts the demand
 * rows. ScheduleDivide, MasterSchedule and OverDateSchedule walk centers day by day and write the
 * day fraction left to each center into a per-run dictionary that later demands read, so earlier
 * demands take capacity first. CreateMPSPlanOrder and CreatReqOrder append to NewPlanOrders and
 * NewREQOrders. LegaLizeOrderInfo then numbers and keys those orders, and only after that does
 * CreateSupplyLinkEntry add reserve-link rows that point at them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.Core.BD;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.BuildSchedulePolicy;
using IxbeNo.MFG.Contracts.PLN;
using Kingdee.BOS.Contracts;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using Enums = IxbeNo.Core.MFG.EnumConst.Enums;
namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.MPSLogicUnitImpl
{
    /// <summary>
    /// 批量排程（参考APS平衡需求逻辑）
    /// </summary>
    public class BuildScheduleLogicUnit : AbstractMPSLogicUnit
    {
        /// <summary>
        /// 排程策略
        /// </summary>
        private List<AbstractBuildSchedulePolicy> policys;

        /// <summary>
        /// 所有工作中心ID
        /// </summary>
        private List<long> centerIdsAll = new List<long>();
        /// <summary>
        /// Capacity-center form objects keyed by their Id. Run fills it only when
        /// SupplyCentersDailyLoad has groups. Centers missing from it are skipped by
        /// GetCurScheduleSeq, by the continuous loop in ScheduleDivide and by OverDateSchedule.
        /// </summary>
        private Dictionary<long, DynamicObject> centerFormDataDic = new Dictionary<long, DynamicObject>();

        /// <summary>
        /// 当前日期
        /// </summary>
        private DateTime currDate;
        /// <summary>
        /// Every step below works on MPSComputeOption, which the policies, the scheduling methods
        /// and the order builders all share. The local centerNewDailyLoad maps center Id to day to
        /// the fraction of that day still free after bookings made in this run. It lives for the
        /// whole demand loop, so a later demand sees the capacity that earlier demands used.
        /// </summary>
        public override void Run()
        {
            // 构建每个工作中心的资源负荷字典
            Dictionary<long, Dictionary<DateTime, decimal>> centerNewDailyLoad = new Dictionary<long, Dictionary<DateTime, decimal>>();
            // The system date is the earliest day any capacity booking may fall on. It is also the
            // window start for center scoring and the create and modify date stamped on new
            // orders.
            currDate = AppServiceContext.GetService<ITimeService>().GetSystemDateTime(this.Context);
            // 初始化所有策略
            this.policys = InitPolicy();
            // 将上下文传到所有策略中
            policys.ForEach(x =>
            {
                // Each policy gets the context and option before ExcutePolicys runs it, so every
                // policy in the list works on the same option object this unit reads afterwards.
                x.Init(this.Context, this.MPSComputeOption);
            });

            #region 参数准备

            //1.1将组织间关系参数从需求单中获取出来
            var supplyOrgs = MPSComputeOption.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("OrgEntrys", null).ToList().Select(x => x.GetDynamicValue<long>("SupplyOrgId_Id", 0)).Distinct().ToList();
            //2.2获取所有执行排程的数据
            var computeDatas = MPSComputeOption.ComputeDatas;

            // 执行策略
            this.ExcutePolicys();

            //1.2获取所有可用的工作中心
            if (!ListUtils.IsEmpty(this.MPSComputeOption.SupplyCentersDailyLoad))
            {
                // Each value is one supply organization's group of daily-load rows. FCENTERID is
                // taken from each row, and an org can hold several rows per center (one per day).
                foreach (var orgCenters in this.MPSComputeOption.SupplyCentersDailyLoad.Values)
                {
                    // A missing FCENTERID becomes 0, and that is gathered like any other id.
                    var ids = orgCenters.ToList().Select(x => x.GetDynamicValue<long>("FCENTERID", 0)).ToList();
                    // The filter only checks ids already in centerIdsAll, so a center repeated
                    // inside one group can still be added twice here. The Distinct below removes
                    // such repeats.
                    centerIdsAll.AddRange(ids.Where(x => !centerIdsAll.Contains(x)).ToList());
                }
                // Reached when every group is empty. A bill whose orgs have daily-load groups but
                // no rows stops the whole run here.
                if (ListUtils.IsEmpty(centerIdsAll))
                    throw new KDBusinessException("PLN_MASTERSCHEDULE", "获取不到能力中心！");
                centerIdsAll = centerIdsAll.Distinct().ToList();
                // Center objects are loaded with the full PLN_CompetentCenter type, because
                // MasterSchedule later reads its CapacityChangeEntity and CapacityCenterEntry
                // collections and ProcessPlanOrderDateField reads WorkShopID_Id from it.
                var formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, "PLN_CompetentCenter", true);
                var centerBoList = MFGDataManagerUtil.LoadData(this.Context, centerIdsAll.ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType()).OfType<DynamicObject>().ToList();
                // Keyed by each loaded object's Id. ToDictionary throws if two loaded objects
                // share an Id.
                centerFormDataDic = centerBoList.ToDictionary(x => x.GetDynamicObjectItemValue<long>("Id", 0));
            }

            //1.3正常排程
            //按照优先级，需求日期，需求类型排序后的数据组
            computeDatas = computeDatas.OrderByDescending(x => x.GetDynamicValue<long>("Priority", 0)).ThenBy(x => x.GetDynamicValue<DateTime>("DemandDate")).ThenBy(x => x.GetDynamicValue<long>("DemandTypePriority", 0)).ToList();
            #endregion

            #region 排程

            //3.1.2一条需求数据的排程主循环
            foreach (var curDemandObj in computeDatas)
            {
                // Demand rows are processed in this sorted order: highest Priority first, then
                // earliest DemandDate, then lowest DemandTypePriority. Because capacity is booked
                // greedily, this order decides who gets the early days.
                DynamicObject supplyObj = null;
                // The key is form id, inter id and entry id joined by underscores, for example
                // "SAL_SaleOrder_1001_2002". A null part becomes an empty segment, giving
                // something like "SAL_SaleOrder__2002".
                string reseveCompareKey = curDemandObj.GetDynamicValue<string>("RelationFormId_Id", null) + "_" +
                   curDemandObj.GetDynamicValue<string>("RelationInterId", null) + "_" +
                   curDemandObj.GetDynamicValue<string>("RelationEntryId", null);
                // Demand rows without a reserve-link entry are skipped entirely, so no plan order
                // or requirement order is made for them.
                if (MPSComputeOption.DicReserveLinkDatas.TryGetValue(reseveCompareKey, out supplyObj))
                {
                    //需求关系
                    ReserveLinkView reserveLink = (ReserveLinkView)supplyObj;
                    //单据剩余需求数
                    decimal baseDemandNetQty = 0;
                    //如果关系未关联，需求为该需求的剩余需求数量
                    if (ListUtils.IsEmpty(reserveLink.EntityList))
                        baseDemandNetQty = reserveLink.BaseDemandQty;
                    else
                        baseDemandNetQty = reserveLink.BaseDemandQty - reserveLink.EntityList.Sum(x => x.BaseSupplyQty);
                    // Net quantity is the link's BaseDemandQty less the supply already linked. For
                    // example, 100 demanded with link rows of 30 and 70 gives 0, and the row is
                    // skipped. Over-supply, say 100 against 120, gives -20 and is skipped as well.
                    if (baseDemandNetQty <= 0)
                        continue;

                    //关系表存在记录，以供应组织关系为准
                    MPSSchSupOrgParam curDemandSupplyOrgs = null;
                    // Without a supply-org relation under the same key, nothing is done for this
                    // demand even though it still has net quantity.
                    if (MPSComputeOption.DemandRelationSupplyOrgs.TryGetValue(reseveCompareKey, out curDemandSupplyOrgs))
                    {
                        /*Rule1.供应方式为自产，则父类订单计划订单，所有能力中心按优先级按工作日历排程*/
                        if (curDemandSupplyOrgs.SupOrgType.Equals("A"))
                        {
                            //供应方式为自产，以分配单里面的供应组织为准
                            var allOrgIds = curDemandSupplyOrgs.OrgSupplyRate.Keys.ToList();//分配单里面的供应组织
                            // With no keys this is 0. Only this first org is tested against the
                            // bill's org list, while all orgs from the relation are passed to
                            // ScheduleDivide.
                            var curSupOrgId = allOrgIds.FirstOrDefault();//取第一个供应组织id
                            // supplyOrgs holds the SupplyOrgId_Id values of the compute bill's
                            // OrgEntrys, that is, the orgs this run may schedule in.
                            if (supplyOrgs.Contains(curSupOrgId))
                            {
                                // ScheduleDivide gets the full net quantity and applies each org's
                                // own rate (Item1 × Item2) to it.
                                ScheduleDivide(allOrgIds, curDemandObj, baseDemandNetQty, curDemandSupplyOrgs, ref centerNewDailyLoad);
                            }
                            else//如果这个供应组织在分配单中已经被移除，则创建需求单
                            {
                                // The whole net quantity goes into one requirement order for that
                                // first org. The other orgs in the relation are not used on this
                                // path.
                                this.CreatReqOrder(curDemandObj, baseDemandNetQty, curSupOrgId);
                            }
                        }
                        /*Rule2.供应方式为可供可采*/
                        else if (curDemandSupplyOrgs.SupOrgType.Equals("B"))
                        {
                            //供应组织可能调整/缩小单
                            //2.1重新获取可用组织
                            var allOrgIds = curDemandSupplyOrgs.OrgSupplyRate.Keys.ToList();//分配单里面的供应组织
                            //2.2按照组织分组
                            var canInOrgIds = allOrgIds.Where(x => supplyOrgs.Contains(x)).ToList();//可以分配的供应组织
                            // Orgs in the relation but not in the bill's org list get requirement
                            // orders for their share instead of capacity scheduling.
                            var canOutOrgIds = allOrgIds.Where(x => !supplyOrgs.Contains(x)).ToList();//已经被移除的供应组织，需要生成需求单
                            if (!ListUtils.IsEmpty(canInOrgIds))
                            {
                                // In type "B", ScheduleDivide also creates the Item3 and Item4
                                // shares as plan orders right away, before any capacity is used.
                                ScheduleDivide(canInOrgIds, curDemandObj, baseDemandNetQty, curDemandSupplyOrgs, ref centerNewDailyLoad);
                            }
                            //2.3生成需求单
                            if (!ListUtils.IsEmpty(canOutOrgIds))
                            {
                                //2.3.1获取当前组织的分配比例
                                foreach (var curOutOrgId in canOutOrgIds)
                                {
                                    // Tuple Item1 is the org's share of the net quantity. Here
                                    // only Item1 is used, because these orgs get a requirement
                                    // order rather than a schedule.
                                    Tuple<decimal, decimal, decimal, decimal> curorgConfig = null;
                                    //获取该组织的分配比例
                                    if (curDemandSupplyOrgs.OrgSupplyRate.TryGetValue(curOutOrgId, out curorgConfig))
                                    {
                                        // For example, net 100 with Item1 0.3 gives a requirement
                                        // order of 30 for that org. The amount is not rounded to
                                        // unit precision here.
                                        var curOrgQty = baseDemandNetQty * curorgConfig.Item1;
                                        //2.3.2生成需求单
                                        this.CreatReqOrder(curDemandObj, curOrgQty, curOutOrgId);
                                    }
                                }
                            }
                        }
                        /*Rule3.供应方式为外购*/
                        else if (curDemandSupplyOrgs.SupOrgType.Equals("C"))
                        {
                            // In type "C" every org with a rate is scheduled, with no check
                            // against the bill's org list.
                            List<long> canSupplyOrgs;//可以安排计划的组织
                            canSupplyOrgs = new List<long>();

                            /*当前需求所在的组织，且该组织具有分配比例，则优先被供应*/
                            var curDemandOrgID = curDemandObj.GetDynamicValue<long>("DemandOrgId_Id", 0);
                            // FirstOrDefault gives 0 when the demand org has no rate entry. That
                            // is why the check below uses > 0 rather than a null test.
                            var curDemandOrg = curDemandSupplyOrgs.OrgSupplyRate.Keys.Where(x => x == curDemandOrgID).FirstOrDefault();
                            if (curDemandOrg > 0)
                            {
                                // Placing the demand's own org first matters because
                                // ScheduleDivide goes through orgs in list order, and bookings for
                                // earlier orgs shape the center scores seen by later ones.
                                canSupplyOrgs.Add(curDemandOrg);
                            }
                            // Every remaining org follows in dictionary key order. The demand org
                            // is excluded, so it is never added twice.
                            var otherSupplyOrgId = curDemandSupplyOrgs.OrgSupplyRate.Keys.Where(x => x != curDemandOrgID).ToList();
                            canSupplyOrgs.AddRange(otherSupplyOrgId);
                            // Each org's share is still the full net quantity × Item1 × Item2, so
                            // list order changes only the timing of bookings, not the amounts.
                            ScheduleDivide(canSupplyOrgs, curDemandObj, baseDemandNetQty, curDemandSupplyOrgs, ref centerNewDailyLoad);
                        }
                    }
                }
            }

            #endregion

            #region 将需求计划单和需求转换为真是计划单和需求单
            //最终计划单处理
            this.LegaLizeOrderInfo();

            //创建对应的关系记录
            this.CreateSupplyLinkEntry();
            #endregion
        }

        /// <summary>
        /// 创建对应的关系记录
        /// </summary>
        private void CreateSupplyLinkEntry()
        {
            // This runs after LegaLizeOrderInfo, so every new order already has its BillNo and a
            // primary key; the link rows below copy those. It returns when both lists are empty.
            if (ListUtils.IsEmpty(MPSComputeOption.NewPlanOrders) && ListUtils.IsEmpty(MPSComputeOption.NewREQOrders))
                return;

            //计划单分录
            foreach (DynamicObject supplyObj in MPSComputeOption.NewPlanOrders)
            {
                // The key is rebuilt from the order: DemandType "1" maps to SAL_SaleOrder and
                // anything else to PLN_FORECAST. This mirrors the "1"/"2" choice made from
                // RelationFormId_Id when the orders were built, so only demands whose relation
                // form is one of these two find their reserve link again.
                string reseveCompareKey = (supplyObj.GetDynamicValue<string>("demandType", null).Equals("1")
                    ? "SAL_SaleOrder"
                    : "PLN_FORECAST") + "_" +
                    supplyObj.GetDynamicValue<string>("SaleOrderId", null) + "_" +
                    supplyObj.GetDynamicValue<string>("SaleOrderEntryId", null);
                DynamicObject curReserveLinkObj = null;

                // Orders whose key has no reserve link are left without a link row; no error is
                // raised.
                if (MPSComputeOption.DicReserveLinkDatas.TryGetValue(reseveCompareKey, out curReserveLinkObj))
                {
                    //需求关系
                    var curReserveLink = (ReserveLinkView)curReserveLinkObj;
                    // Each plan order becomes one more row in the link's EntityList. On a later
                    // run that row adds to the supplied sum that Run subtracts from BaseDemandQty.
                    var item = curReserveLink.EntityList.AddNew();
                    item.SupplyFormID_Id = "PLN_PLANORDER";
                    item.SupplyInterID = supplyObj.GetDynamicValue<string>("Id", null);
                    item.SupplyEntryID = string.Empty;
                    // The numeric Id is stored in IntSupplyId alongside the string SupplyInterID
                    // set above.
                    item.DataEntity["IntSupplyId"] = supplyObj.GetDynamicValue<long>("Id", 0);
                    item.SupplyBillNO = supplyObj.GetDynamicValue<string>("BillNo", null);
                    // The firm base quantity counts as supplied, and in CreateMPSPlanOrder it
                    // equals the scheduled base quantity.
                    item.BaseSupplyQty = supplyObj.GetDynamicValue<decimal>("BaseFirmQty", 0);
                    item.LinkType = "0";
                    item.BaseSupplyUnitID_Id = supplyObj.GetDynamicValue<long>("BaseUnitId_Id", 0);
                    item.SupplyEntityKey = "";
                    // Plan orders are dated by FirmStartDate, while requirement orders below use
                    // FirmFinishDate.
                    item.SupplyDate = supplyObj.GetDynamicValue<DateTime>("FirmStartDate", default(DateTime));
                    item.SupplyMaterialID_Id = supplyObj.GetDynamicValue<long>("MaterialId_Id", 0);
                    item.SupplyOrgId_Id = supplyObj.GetDynamicValue<long>("SupplyOrgId_Id", 0);
                    // Plan-order links get priority 30 and requirement-order links get 25.
                    item.SupplyPriority = 30;
                    item.SupplyStockID_Id = 0;
                    item.SupplyStockLocID_Id = 0;
                    item.SupplyLot_Id = 0;
                    item.SupplyLot_Text = "";
                    item.SupplyMtoNO = supplyObj.GetDynamicValue<string>("MtoNo", null);
                    item.SupplyBomID_Id = supplyObj.GetDynamicValue<long>("BomId_Id", 0);
                    item.SupplyAuxpropID_Id = supplyObj.GetDynamicValue<long>("AuxPropId_Id", 0);
                    var planSubhead = supplyObj["PLSubHead"] as DynamicObjectCollection;
                    // Yield defaults to 100 when there is no PLSubHead row. CreateMPSPlanOrder
                    // always sets 100 on its single subhead row.
                    var curYeildRate = new decimal(100);
                    if (!ListUtils.IsEmpty(planSubhead))
                    {
                        curYeildRate = planSubhead[0].GetDynamicValue<decimal>("YieldRate", 0);
                    }
                    // A stored yield of 0 is also replaced by 100.
                    item.YieldRate = (curYeildRate == 0 ? 100 : curYeildRate);
                    // Every link row created here carries the same fixed remark, which sets it
                    // apart from links made elsewhere.
                    item.DataEntity["SupplyRemarks"] = "ScheduleCreateReserveLink";
                }
            }
            //需求单分录
            foreach (DynamicObject supplyObj in MPSComputeOption.NewREQOrders)
            {
                // Built the same way as for plan orders, from the DemandType and sale-order fields
                // that CreatReqOrder wrote.
                string reseveCompareKey = (supplyObj.GetDynamicValue<string>("demandType", null).Equals("1")
                    ? "SAL_SaleOrder"
                    : "PLN_FORECAST") + "_" +
                    supplyObj.GetDynamicValue<string>("SaleOrderId", null) + "_" +
                    supplyObj.GetDynamicValue<string>("SaleOrderEntryId", null);
                DynamicObject curReserveLinkObj = null;

                if (MPSComputeOption.DicReserveLinkDatas.TryGetValue(reseveCompareKey, out curReserveLinkObj))
                {
                    //需求关系
                    var curReserveLink = (ReserveLinkView)curReserveLinkObj;
                    // Requirement orders get the same kind of link row, with form
                    // PLN_REQUIREMENTORDER and no yield rate.
                    var item = curReserveLink.EntityList.AddNew();
                    item.SupplyFormID_Id = "PLN_REQUIREMENTORDER";
                    item.SupplyInterID = supplyObj.GetDynamicValue<string>("Id", null);
                    item.SupplyEntryID = string.Empty;
                    item.DataEntity["IntSupplyId"] = supplyObj.GetDynamicValue<long>("Id", 0);
                    item.SupplyBillNO = supplyObj.GetDynamicValue<string>("BillNo", null);
                    item.BaseSupplyQty = supplyObj.GetDynamicValue<decimal>("BaseFirmQty", 0);
                    item.LinkType = "0";
                    item.BaseSupplyUnitID_Id = supplyObj.GetDynamicValue<long>("BaseUnitId_Id", 0);
                    item.SupplyEntityKey = "";
                    // Requirement orders are linked by FirmFinishDate, which CreatReqOrder sets to
                    // the demand date.
                    item.SupplyDate = supplyObj.GetDynamicValue<DateTime>("FirmFinishDate", default(DateTime));
                    item.SupplyMaterialID_Id = supplyObj.GetDynamicValue<long>("MaterialId_Id", 0);
                    item.SupplyOrgId_Id = supplyObj.GetDynamicValue<long>("SupplyOrgId_Id", 0);
                    // This gives requirement-order links priority 25 against 30 for plan orders.
                    item.SupplyPriority = 25;
                    item.SupplyStockID_Id = 0;
                    item.SupplyStockLocID_Id = 0;
                    item.SupplyLot_Id = 0;
                    item.SupplyLot_Text = "";
                    item.SupplyMtoNO = supplyObj.GetDynamicValue<string>("MtoNo", null);
                    item.SupplyBomID_Id = supplyObj.GetDynamicValue<long>("BomId_Id", 0);
                    item.SupplyAuxpropID_Id = supplyObj.GetDynamicValue<long>("AuxPropId_Id", 0);
                    item.DataEntity["SupplyRemarks"] = "ScheduleCreateReserveLink";
                }
            }
        }

        /// <summary>
        /// 最终计划单处理
        /// </summary>
        private void LegaLizeOrderInfo()
        {
            //处理计划订单
            #region 计划订单
            //计划订单保存前额外处理
            var curBillNoField = MPSComputeOption.PlanOrderMetadata.BusinessInfo.GetBillNoField();
            // The bill-number field metadata is read above even when there are no plan orders, but
            // all work below runs only when there are some.
            if (!ListUtils.IsEmpty(MPSComputeOption.NewPlanOrders))
            {
                //整理编号
                var newBillNoOrders = MPSComputeOption.NewPlanOrders.Where(w => ObjectUtils.IsNullOrEmptyOrWhiteSpace(curBillNoField.DynamicProperty.GetValue<string>(w))).ToList();
                // Only orders with a blank number are numbered, so an order that already has a
                // number from the conversion mapping keeps it.
                if (!ListUtils.IsEmpty(newBillNoOrders))
                {
                    // One call reserves Count numbers for PLN_PLANORDER under the same fixed bill
                    // type id that CreateMPSPlanOrder writes into FBillTypeID_Id.
                    var billNos = AppServiceContext.BusinessDataService.GetListBillNO(this.Context, MPSComputeOption.PlanOrderMetadata.BusinessInfo, "PLN_PLANORDER", newBillNoOrders.Count, String.Empty, "4c1b07214adb4651aa2437ef48738af9");
                    // Numbers are handed out by position, so the i-th blank order gets the i-th
                    // returned number.
                    int curIndex = 0;
                    foreach (var item in newBillNoOrders)
                    {
                        curBillNoField.DynamicProperty.SetValue(item, billNos[curIndex]);
                        curIndex++;
                    }
                }
                //加载合法单据体数据
                AppServiceContext.DBService.LoadReferenceObject(this.Context, MPSComputeOption.NewPlanOrders.ToArray(), MPSComputeOption.NewPlanOrders.FirstOrDefault().DynamicObjectType, true);
                /*补充计划订单下达类型，根据单据信息，区分下达类型*/
                foreach (var item in MPSComputeOption.NewPlanOrders)
                {
                    //转换计划订单
                    PlanOrderBillView tPlanOrder = (PlanOrderBillView)item;
                    // SupplyMaterialId is the reference object loaded just above, and its
                    // MaterialProduce and MaterialPurchase rows give the release bill type.
                    DynamicObject materialItemObj = tPlanOrder.SupplyMaterialId;
                    string releaseBillType = string.Empty;
                    // Release type "1" takes ProduceBillType_Id from the first MaterialProduce
                    // row. "2" takes SUBBILLTYPE_Id and "3" takes POBillTypeId_Id from the first
                    // MaterialPurchase row. Any other type, or a missing row, leaves an empty
                    // string.
                    if (tPlanOrder.ReleaseType.Equals("1"))
                    {
                        DynamicObject materialProduceItemObj = null;
                        if (!ObjectUtils.IsNullOrEmpty(materialItemObj) && materialItemObj["MaterialProduce"] != null && (materialItemObj["MaterialProduce"] as DynamicObjectCollection).Count() > 0)
                        {
                            var materialProduceEntryCon = materialItemObj["MaterialProduce"] as DynamicObjectCollection;
                            materialProduceItemObj = materialProduceEntryCon.FirstOrDefault();
                        }

                        if (!ObjectUtils.IsNullOrEmpty(materialProduceItemObj))
                        {
                            releaseBillType = materialProduceItemObj["ProduceBillType_Id"].ConvertTo<string>(null);
                        }
                    }
                    else
                    {
                        DynamicObject materialPurchaseItemObj = null;
                        if (!ObjectUtils.IsNullOrEmpty(materialItemObj) && materialItemObj["MaterialPurchase"] != null && (materialItemObj["MaterialPurchase"] as DynamicObjectCollection).Count() > 0)
                        {
                            var materialPurchaseEntryCon = materialItemObj["MaterialPurchase"] as DynamicObjectCollection;
                            materialPurchaseItemObj = materialPurchaseEntryCon.FirstOrDefault();
                        }
                        if (!ObjectUtils.IsNullOrEmpty(materialPurchaseItemObj))
                        {
                            if (tPlanOrder.ReleaseType.Equals("2"))
                            {
                                //采购申请计划订单
                                releaseBillType = materialPurchaseItemObj["SUBBILLTYPE_Id"].ConvertTo<string>(null);
                            }
                            else if (tPlanOrder.ReleaseType.Equals("3"))
                            {
                                //采购订单计划单
                                releaseBillType = materialPurchaseItemObj["POBillTypeId_Id"].ConvertTo<string>(null);
                            }
                        }
                    }

                    // The value goes on the first subhead row. CreateMPSPlanOrder clears the
                    // collection and adds exactly one row.
                    tPlanOrder.PLSubHeadList.FirstOrDefault().ReleaseBillType_Id = releaseBillType;
                }

                //转换计划订单
                var orderService = AppServiceContext.GetMFGService<IPlanOrderService>();
                // The list is replaced by what the service returns, so the primary keys below are
                // set on the returned objects.
                MPSComputeOption.NewPlanOrders = orderService.SetPlanOrder(this.Context, MPSComputeOption.NewPlanOrders);

                //生成主键
                AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, MPSComputeOption.NewPlanOrders.ToArray(), MPSComputeOption.PlanOrderMetadata.BusinessInfo.GetDynamicObjectType());
            }
            #endregion
            //处理需求单
            #region 需求单

            if (!ListUtils.IsEmpty(MPSComputeOption.NewREQOrders))
            {
                //需求单保存前额外处理
                var billParamObj = new Dictionary<string, object>();
                billParamObj["CodeTime"] = 0; // 预留参数，传0即可
                // Requirement orders follow the same pattern as plan orders: blank numbers are
                // filled by position, then keys are set. There is no reference load and no
                // release-type step.
                var curReqBillNoField = MPSComputeOption.RequirementOrderMetadata.BusinessInfo.GetBillNoField();
                var newBillNoOrders = MPSComputeOption.NewREQOrders.Where(w => ObjectUtils.IsNullOrEmptyOrWhiteSpace(curReqBillNoField.DynamicProperty.GetValue<string>(w))).ToList();
                if (!ListUtils.IsEmpty(newBillNoOrders))
                {
                    //整理编号
                    billParamObj["UpdateMaxNum"] = newBillNoOrders.Count;
                    // The orders themselves are passed, and UpdateMaxNum asks for as many numbers
                    // as there are blank orders.
                    var bilNoList = AppServiceContext.BusinessDataService.GetBillNo(this.Context, "PLN_REQUIREMENTORDER", newBillNoOrders.ToArray(), billParamObj, "");
                    int curIndex = 0;
                    foreach (var item in newBillNoOrders)
                    {
                        // Each returned entry carries a BillNo, assigned in the same order as
                        // newBillNoOrders.
                        curReqBillNoField.DynamicProperty.SetValue(item, bilNoList[curIndex].BillNo);
                        curIndex++;
                    }
                }
                //生成主键
                AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, MPSComputeOption.NewREQOrders.ToArray(), MPSComputeOption.RequirementOrderMetadata.BusinessInfo.GetDynamicObjectType());

            }
            #endregion
        }

        /// <summary>
        /// 设置计划订单日期
        /// </summary>
        /// <param name="demandRow">需求</param>
        /// <param name="planOrderData">计划订单</param>
        private void ProcessPlanOrderDateField(DynamicObject demandRow, DynamicObject planOrderData)
        {
            // Recomputes the dates of a new plan order from the supply material's lead times and a
            // work calendar. CreateMPSPlanOrder calls it after setting BaseSugQty and after
            // setting every date to the schedule day.
            PlanOrderBillView tplanObj = (PlanOrderBillView)planOrderData;
            DynamicObject materialObj = null;
            // Without the supply material, the order keeps the schedule day as every one of its
            // dates.
            if (!MPSComputeOption.MtrlObjectDic.TryGetValue(tplanObj.SupplyMaterialId_Id, out materialObj))
            {
                return;
            }

            long workCalDataPk = 0;
            DynamicObjectCollection curCenterWorkCal = null;
            // WorkCalDic is looked up by the order's production department, the center's workshop.
            // When that fails, for example for department 0 on type "B" orders made without a
            // center, the supply org's calendar is fetched instead.
            if (!MPSComputeOption.WorkCalDic.TryGetValue(tplanObj.PrdDeptId_Id, out curCenterWorkCal))
            {
                var curWorkCalObj = AppServiceContext.ENGService.CalendarService.GetWorkCalendarData(Context, tplanObj.SupplyOrgId_Id, Enums.Enu_CalendarOwnerLayerType.Org);
                curCenterWorkCal = curWorkCalObj.GetDynamicObjectItemValue<DynamicObjectCollection>("WorkCalData", null);
            }
            // The InterId of the calendar's first row is the calendar key passed to every
            // GetWorkDate call below.
            workCalDataPk = ((WorkCalDataView.WorkCalData)curCenterWorkCal.FirstOrDefault()).InterId;

            //检验提前期转换成天
            decimal checkST = 0;
            var curMaterialPlanEntry = materialObj["MaterialPlan"] as DynamicObjectCollection;
            var curMaterialPlanEntryRow = curMaterialPlanEntry.FirstOrDefault();
            // The check lead time is divided by its CheckLeadTimeType value. Only the first
            // MaterialPlan row is used.
            checkST = curMaterialPlanEntryRow.GetDynamicValue<decimal>("CheckLeadTime", 0) / curMaterialPlanEntryRow.GetDynamicValue<int>("CheckLeadTimeType", 0);
            // 可变批量
            decimal vlotSize = curMaterialPlanEntryRow.GetDynamicValue<decimal>("VarLeadTimeLotSize", 0) == 0 ? 1 : curMaterialPlanEntryRow.GetDynamicValue<decimal>("VarLeadTimeLotSize", 0);
            //提前期 = 固定提前期 + （单据数量 * （可变提前期 / 可变批量) + 检验提前期）
            long tPlanDate = Convert.ToInt64(Math.Ceiling((curMaterialPlanEntryRow.GetDynamicValue<decimal>("FixLeadTime", 0) / curMaterialPlanEntryRow.GetDynamicValue<int>("FixLeadTimeType", 0)
                + (tplanObj.BaseSugQty * (curMaterialPlanEntryRow.GetDynamicValue<decimal>("VarLeadTime", 0) / curMaterialPlanEntryRow.GetDynamicValue<int>("VarLeadTimeType", 0))) / vlotSize + checkST)));
            //按生产投放：计划完工日期 = 计划开工日期 + 提前期，再扣减检验提前期
            if (tplanObj.ReleaseType.Equals("1"))
            {
                // Production release: the finish date is found from the start date and the whole
                // lead time through the calendar helper.
                tplanObj.PlanFinishDate = MFGCalendarHelperUtil.GetWorkDate(Context, tplanObj.PlanStartDate.Value, tPlanDate, workCalDataPk, tplanObj.PlanStartDate, false);
                if (checkST > 0)//处理检验时间 
                {
                    var temp = Convert.ToInt64(Math.Ceiling(checkST));//往前推天数
                    // The ceiling of the check time is then taken back off the finish, so 1.2 days
                    // moves it back 2.
                    tplanObj.PlanFinishDate = MFGCalendarHelperUtil.GetWorkDate(Context, tplanObj.PlanFinishDate.Value, -temp, workCalDataPk, tplanObj.PlanFinishDate, false);
                }
            }
            //计划开工日期：根据需求处理，计划单：需求日期 - 数量*生产PT时间（含固定+可变）- 检验时间  -计算出来
            else
            {
                if (checkST > 0)//处理检验时间 
                {
                    var temp = Convert.ToInt64(Math.Ceiling(checkST));//往前推天数
                    // Other release types work backward: the finish date is first moved back by
                    // the check days.
                    tplanObj.PlanFinishDate = tplanObj.PlanFinishDate = MFGCalendarHelperUtil.GetWorkDate(Context, tplanObj.PlanFinishDate.Value, -temp, workCalDataPk, tplanObj.PlanFinishDate, false);
                }
                // The start date is then the adjusted finish minus the whole lead time, which
                // itself already includes checkST.
                tplanObj.PlanStartDate = MFGCalendarHelperUtil.GetWorkDate(Context, tplanObj.PlanFinishDate.Value, -tPlanDate, workCalDataPk, tplanObj.PlanFinishDate, false);
                tplanObj.FirmStartDate = tplanObj.PlanStartDate;
            }

            // In both branches the firm finish date follows the final plan finish date.
            tplanObj.FirmFinishDate = tplanObj.PlanFinishDate;

        }

        /// <summary>
        /// 计算需求被调整，以及按照最大优先记录来确定是否重新分配
        /// 需求分配
        /// </summary>
        /// <param name="orgs"></param>
        /// <param name="item"></param>
        /// <param name="baseDemandNetQty"></param>
        /// <param name="curDemandSupplyOrgs"></param>
        /// <param name="centerNewDailyLoad"></param>
        private void ScheduleDivide(List<long> orgs, DynamicObject item, decimal baseDemandNetQty, MPSSchSupOrgParam curDemandSupplyOrgs, ref Dictionary<long, Dictionary<DateTime, decimal>> centerNewDailyLoad)
        {
            //无需分配，直接退出
            if (baseDemandNetQty <= 0 || ListUtils.IsEmpty(orgs) || ObjectUtils.IsNullOrEmpty(curDemandSupplyOrgs))
                return;

            // Splits one demand's net quantity over the given orgs. Each org's share is computed
            // from cOrgQty, the net quantity on entry, so bookings for one org do not shrink the
            // next org's share. baseDemandNetQty is passed by value, so the reductions made
            // through ref inside this method are not seen by Run.
            var cOrgQty = baseDemandNetQty;
            // Later set to end of day. That value carries over to the next org in the loop.
            var curDemandNeedDate = item.GetDynamicValue<DateTime>("DemandDate", default(DateTime));
            Tuple<decimal, decimal, decimal, decimal> curorgConfig = null;
            decimal allocatePer = 0;
            //按照行数据比例和生产数量分配
            foreach (var supplyOrgId in orgs)
            {
                // Reset so that a failed lookup for one org cannot reuse the previous org's rates.
                curorgConfig = null;
                if (curDemandSupplyOrgs.OrgSupplyRate.TryGetValue(supplyOrgId, out curorgConfig))
                {
                    // allocatePer is the quantity this org must place on centers: net × Item1 ×
                    // Item2.
                    allocatePer = 0;
                    var reScheduleParam = new MPSSchedProcessOption();
                    reScheduleParam.CurDemandObj = item;
                    reScheduleParam.CurSupplyOrgId = supplyOrgId;
                    // This start time is used by type "B" orders created before any center is
                    // chosen. The center loops overwrite it with each tried day.
                    reScheduleParam.ShceduleStarTime = curDemandNeedDate;
                    //物料
                    var curDemUnitId = item.GetDynamicValue<DynamicObject>("RelationMaterialId").GetDynamicValue<DynamicObjectCollection>("MaterialBase").FirstOrDefault().GetDynamicValue<long>("BaseUnitId_Id", 0);
                    // The base unit comes from the first MaterialBase row of the demand material.
                    // A 0 or an unknown unit skips this org, and all of its rounding needs the
                    // unit's Precision.
                    if (curDemUnitId > 0)
                    {
                        DynamicObject curBaseUnitObj = null;
                        if (this.MPSComputeOption.UnitObjectDic.TryGetValue(curDemUnitId, out curBaseUnitObj))
                        {
                            reScheduleParam.BaseUnitIdObj = curBaseUnitObj;
                            // Type "B" example: net 100, Item1 0.5, Item2 0.6, Item3 0.4, Item4
                            // 0.2. The org places 30 on centers, gets a release-"3" plan order of
                            // 20 and a release-"2" plan order of 10 at once, each rounded away
                            // from zero to the unit precision.
                            if (curDemandSupplyOrgs.SupOrgType.Equals("B"))
                            {
                                allocatePer = cOrgQty * curorgConfig.Item1 * curorgConfig.Item2;
                                var curOutputQty = cOrgQty * curorgConfig.Item1 * curorgConfig.Item3;
                                var curScrapQty = cOrgQty * curorgConfig.Item1 * curorgConfig.Item4;
                                //按采购申请投放
                                if (curOutputQty > 0)
                                {
                                    curOutputQty = MathUtil.Round(curOutputQty, curBaseUnitObj["Precision"].ConvertTo<int>(0), RoundMode.AwayFromZero);
                                    reScheduleParam.MPSOrderReleseType = "3";
                                    // These orders have no center, so their production department
                                    // is 0.
                                    CreateMPSPlanOrder(curOutputQty, reScheduleParam);
                                }
                                //按委外申请投放
                                if (curScrapQty > 0)
                                {
                                    curScrapQty = MathUtil.Round(curScrapQty, curBaseUnitObj["Precision"].ConvertTo<int>(0), RoundMode.AwayFromZero);
                                    reScheduleParam.MPSOrderReleseType = "2";
                                    CreateMPSPlanOrder(curScrapQty, reScheduleParam);
                                }
                            }
                            else
                            {
                                // Other types only place net × Item1 × Item2 on centers. For
                                // example, 100 × 1 × 1 places all 100.
                                allocatePer = cOrgQty * curorgConfig.Item1 * curorgConfig.Item2;
                            }

                            // 根据生产中心可以进行排程
                            IGrouping<long, DynamicObject> curSupCentersDailyLoad = null;
                            // Orgs with no daily-load group get no capacity scheduling, so only
                            // the type "B" direct orders above are created for them.
                            if (this.MPSComputeOption.SupplyCentersDailyLoad.TryGetValue(supplyOrgId, out curSupCentersDailyLoad))
                            {
                                // Using the end of the day lets the demand date itself count as an
                                // eligible day in the comparisons below.
                                curDemandNeedDate = curDemandNeedDate.EndDateTimeOfDay();
                                // Past-due demand is not capacity-scheduled. With today the 10th
                                // and a demand on the 9th, the org is skipped.
                                if (this.currDate.EndDateTimeOfDay() > curDemandNeedDate)
                                    continue;
                                var curItemMaterialMsterId = item.GetDynamicValue<DynamicObject>("RelationMaterialId").GetDynamicValue<string>("MsterId", null).ToString();
                                // The supply material is found by the key "MsterId_orgId". When it
                                // is missing, suppMaterialId stays 0 and then matches no center
                                // entries, so no center scores.
                                var curSupMaterialKey = $"{curItemMaterialMsterId}_{supplyOrgId}";
                                long suppMaterialId = 0;
                                MPSComputeOption.MaterialDataPkIds.TryGetValue(curSupMaterialKey, out suppMaterialId);
                                var curSupCentersDailyLoadList = curSupCentersDailyLoad.ToList();
                                if (ListUtils.IsEmpty(curSupCentersDailyLoadList))
                                    continue;
                                //工作中心按照当天需求日期逆推盘存，按照生产数量往前累加。
                                var curCenterNewDailyLoad = curSupCentersDailyLoadList.GroupBy(c => c.GetDynamicValue<long>("FCENTERID", 0)).ToDictionary(c => c.Key);
                                // The score is the fraction of capacity already booked per day
                                // from today to the demand date, and centers without a capacity
                                // entry for the material are left out.
                                var curScheduleSeq = GetCurScheduleSeq(curCenterNewDailyLoad, curDemandNeedDate, centerNewDailyLoad, suppMaterialId, this.currDate);
                                // Centers are tried least booked first.
                                var curOrderedSeq = curScheduleSeq.OrderBy(x => x.Value).ToList();
                                // curIndex counts centers already moved past. It decides whether
                                // passing the demand date moves on to the next center or hands
                                // over to OverDateSchedule.
                                int curIndex = 1;
                                // Every capacity-based order from here on is a production release.
                                reScheduleParam.MPSOrderReleseType = "1";

                                var ContinueSchedule = MPSComputeOption.ComputeBillObject.GetDynamicValue<bool>("ContinueSchedule", false); //是否连续排产 

                                // Without the continuous flag, OverDateSchedule spreads the
                                // allocation over all centers day by day from today, and the
                                // demand date is not used as a limit.
                                if (!ContinueSchedule)//不连续排产：从当前日期开始按日期往后排
                                {
                                    var curbaseTime = this.currDate.BeginDateTimeOfDay();
                                    this.OverDateSchedule(reScheduleParam, curCenterNewDailyLoad, curbaseTime, allocatePer, centerNewDailyLoad, suppMaterialId, ref baseDemandNetQty);
                                }
                                else
                                {
                                    // With the flag, each center in score order is filled day by
                                    // day from today until the demand date, and then the next
                                    // center is tried.
                                    foreach (var curSeq in curOrderedSeq)
                                    {
                                        // Each center starts again from today, so days already
                                        // used on one center are reused on the next.
                                        var curbaseTime = this.currDate.BeginDateTimeOfDay();

                                        var curCanUseCenter = curSeq.Key;
                                        DynamicObject curCanUseCenterObj = null;
                                        //当前需求可分配量未分配完，循环继续
                                        if ((allocatePer <= 0))
                                            break;
                                        // A center with no loaded form data cannot be booked,
                                        // because MasterSchedule reads its capacity entries.
                                        if (!this.centerFormDataDic.TryGetValue(curCanUseCenter, out curCanUseCenterObj))
                                            continue;

                                        // MasterSchedule and CreateMPSPlanOrder take the center
                                        // and its workshop from these fields.
                                        reScheduleParam.CenterId = curCanUseCenter;
                                        reScheduleParam.CenterObj = curCanUseCenterObj;

                                        IGrouping<long, DynamicObject> centerDailyLoad = null;
                                        //不在生产中心负荷表
                                        if (!curCenterNewDailyLoad.TryGetValue(curCanUseCenter, out centerDailyLoad))
                                        {
                                            // This center is left out when it has no daily-load
                                            // rows in this org.
                                            continue;
                                        }
                                        else
                                        {
                                            //获取其在生产中心入库信息
                                            var existDataWeek = centerDailyLoad.GroupBy(x => x.GetDynamicValue<DateTime>("FdateTime", default(DateTime))).ToDictionary(x => x.Key);
                                            //获得工作日历
                                            var workshopId = centerDailyLoad.FirstOrDefault().GetDynamicObjectItemValue<long>("FWORKSHOPID", 0);
                                            // The calendar comes from the workshop of the center's
                                            // first daily-load row. Without that calendar the
                                            // center is skipped.
                                            DynamicObjectCollection curWorkShopWorkCal = null;
                                            if (!MPSComputeOption.WorkCalDic.TryGetValue(workshopId, out curWorkShopWorkCal))
                                                continue;

                                            // The loop below never goes past the workshop's last
                                            // working day.
                                            var maxFitterD = curWorkShopWorkCal.Where(i => i.GetDynamicObjectItemValue<bool>("IsWorkTime", false)).Max(s => s.GetDynamicObjectItemValue<DateTime>("Day", default(DateTime)));
                                            while (true)
                                            {
                                                //超出工作日历范围
                                                if (curbaseTime > maxFitterD)
                                                    break;

                                                // The day being tried becomes the order date in
                                                // CreateMPSPlanOrder.
                                                reScheduleParam.ShceduleStarTime = curbaseTime;
                                                // A value of 1 means the whole day is free. It is
                                                // lowered by this run's bookings or by existing
                                                // records.
                                                var curDayRemainDl = 1m;
                                                IGrouping<DateTime, DynamicObject> existWeekRecordSeq = null;
                                                // Because curbaseTime is a start of day and the
                                                // demand date an end of day, this is true only from
                                                // the day after the demand date.
                                                if (curbaseTime > curDemandNeedDate && curIndex < curOrderedSeq.Count)
                                                {
                                                    curIndex++;
                                                    // curIndex is raised before leaving so the last
                                                    // center can be recognized.
                                                    break;
                                                }
                                                //最后一个生产中心超过需求日期后，按日期往后排
                                                if (curbaseTime > curDemandNeedDate && curIndex >= curOrderedSeq.Count)
                                                {
                                                    // On the last center the remaining allocation goes
                                                    // to OverDateSchedule from this day across all
                                                    // centers. allocatePer is passed by value, so its
                                                    // reductions are not seen here.
                                                    OverDateSchedule(reScheduleParam, curCenterNewDailyLoad, curbaseTime, allocatePer, centerNewDailyLoad, suppMaterialId, ref baseDemandNetQty);
                                                    break;
                                                }

                                                // Days that are not working days for this workshop
                                                // are skipped but still counted as passed.
                                                if (IsWorkDay(curbaseTime, curWorkShopWorkCal))
                                                {
                                                    Dictionary<DateTime, decimal> centerDailyLoadByDay = null;
                                                    decimal value = 0;
                                                    // A day already booked in this run uses the fraction
                                                    // stored by MasterSchedule, and existing records are
                                                    // then ignored for that day.
                                                    if (centerNewDailyLoad.TryGetValue(curCanUseCenter, out centerDailyLoadByDay) && centerDailyLoadByDay.TryGetValue(curbaseTime, out value))
                                                    {
                                                        curDayRemainDl = value;
                                                    }
                                                    else if (existDataWeek.TryGetValue(curbaseTime, out existWeekRecordSeq))
                                                    {
                                                        //改变可利用量
                                                        decimal hps = 0;
                                                        // Each record subtracts scheduled / (product qty ×
                                                        // change rate). For example, 40 scheduled against
                                                        // 100 at rate 1 leaves 1 − 0.4 = 0.6.
                                                        decimal ORIBASEHPS = 0;
                                                        decimal ChangeRate = 0;
                                                        foreach (var exsit in existWeekRecordSeq)
                                                        {
                                                            hps = exsit.GetDynamicValue<decimal>("fbaseScheduleQty", 0); //已计划
                                                            ORIBASEHPS = exsit.GetDynamicValue<decimal>("FbaseProductQty", 0); //总数量
                                                            ChangeRate = exsit.GetDynamicValue<decimal>("FCHANGERATE", 1); //换算率
                                                            // ChangeRate is reused to hold the product of
                                                            // quantity and rate, which is the day's full
                                                            // capacity in base terms.
                                                            ChangeRate = ORIBASEHPS * ChangeRate;
                                                            curDayRemainDl -= hps / ChangeRate;
                                                        }
                                                    }
                                                    // Nothing is booked on a day whose fraction is 0 or
                                                    // below.
                                                    if (curDayRemainDl > 0)
                                                    {
                                                        reScheduleParam.CurDayRemainDl = curDayRemainDl;
                                                        // A true result means the allocation is used up or
                                                        // the center has no capacity entry for the material,
                                                        // and the loop moves to the next center. A false
                                                        // result tries the next day on the same center.
                                                        if (this.MasterSchedule(ref allocatePer, reScheduleParam, ref centerNewDailyLoad, ref baseDemandNetQty))
                                                        {
                                                            curIndex++;
                                                            break;
                                                        }
                                                    }
                                                }

                                                curbaseTime = curbaseTime.AddDays(1);
                                                // This stops once MasterSchedule has reduced the
                                                // allocation to zero through ref.
                                                if (allocatePer <= 0)
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 按日期往后排
        /// </summary>
        private void OverDateSchedule(MPSSchedProcessOption scheduleProcessOp, Dictionary<long, IGrouping<long, DynamicObject>> cOrgDLByCenter, DateTime shceduleStarTime, decimal cOrgBaseScheQty, Dictionary<long, Dictionary<DateTime, decimal>> centerNewDailyLoad, long curSupOrgMtrlId, ref decimal baseDemandNetQty)
        {
            // Recursion moves one day per call. It ends once the allocation reaches zero or the
            // day passes the last working day of the centers' workshop calendars.
            if (cOrgBaseScheQty <= 0 || shceduleStarTime > GetMaxWorkDay(cOrgDLByCenter)) return;
            // cOrgScheTime is the day tried in this call. It is advanced by one for the next call.
            DateTime cOrgScheTime = shceduleStarTime;
            // Passing the same day as both the need date and the current date makes the window one
            // day wide, so each score is just the fraction booked on that day.
            var curScheduleSeq = GetCurScheduleSeq(cOrgDLByCenter, shceduleStarTime, centerNewDailyLoad, curSupOrgMtrlId, shceduleStarTime);
            // An empty result means no center has a capacity entry for the material. The day is
            // skipped and the next one is tried.
            if (ListUtils.IsEmpty(curScheduleSeq))//往后一天继续排
            {
                cOrgScheTime = cOrgScheTime.AddDays(1);
                this.OverDateSchedule(scheduleProcessOp, cOrgDLByCenter, cOrgScheTime, cOrgBaseScheQty, centerNewDailyLoad, curSupOrgMtrlId, ref baseDemandNetQty);
                return;
            }
            // Every center is tried on the same day, least booked first, until the allocation is
            // used.
            var curOrderedSeq = curScheduleSeq.OrderBy(x => x.Value).ToList();//按盘存数循环
            foreach (var curSeq in curOrderedSeq)
            {
                var curCanUseCenter = curSeq.Key;
                // CenterId is set before the form check, so a skipped center can leave its Id on
                // the shared option until the next center overwrites it.
                scheduleProcessOp.CenterId = curCanUseCenter;
                DynamicObject curCanUseCenterObj = null;
                if (!this.centerFormDataDic.TryGetValue(curCanUseCenter, out curCanUseCenterObj))
                    continue;
                scheduleProcessOp.CenterObj = curCanUseCenterObj;
                // Each order created on this pass is dated this day.
                scheduleProcessOp.ShceduleStarTime = cOrgScheTime;

                // As in ScheduleDivide, 1 means the center's day is fully free.
                var curDayRemainDl = 1m;
                DynamicObjectCollection curCenterWorkCal = null;
                Dictionary<DateTime, IGrouping<DateTime, DynamicObject>> existDataWeek = null;
                IGrouping<long, DynamicObject> centerDailyLoad = null;
                IGrouping<DateTime, DynamicObject> existWeekRecordSeq = null;
                if (cOrgDLByCenter.TryGetValue(curCanUseCenter, out centerDailyLoad))
                {
                    // The center's existing records are grouped by day for the lookup below.
                    existDataWeek = centerDailyLoad.ToList().GroupBy(x => x.GetDynamicValue<DateTime>("FdateTime", default(DateTime))).ToDictionary(x => x.Key);
                    //获得工作日历
                    var workshopId = centerDailyLoad.ToList().FirstOrDefault().GetDynamicObjectItemValue<long>("FWORKSHOPID", 0);
                    // The calendar comes from the workshop of the center's first daily-load row.
                    // Centers without one are skipped.
                    if (!MPSComputeOption.WorkCalDic.TryGetValue(workshopId, out curCenterWorkCal))
                        continue;
                    if (!MPSComputeOption.WorkCalDic.TryGetValue(workshopId, out curCenterWorkCal))
                        continue;

                    var maxFitterD = curCenterWorkCal.Where(i => i.GetDynamicObjectItemValue<bool>("IsWorkTime", false)).Max(s => s.GetDynamicObjectItemValue<DateTime>("Day", default(DateTime)));
                    // A center whose workshop calendar has already ended is skipped, while others
                    // may still take the day.
                    if (shceduleStarTime > maxFitterD)
                        continue;
                    if (IsWorkDay(cOrgScheTime, curCenterWorkCal))
                    {
                        Dictionary<DateTime, decimal> centerDailyLoadByDay = null;
                        decimal value = 0;
                        // This run's bookings for the day take precedence over existing production
                        // records.
                        if (centerNewDailyLoad.TryGetValue(curCanUseCenter, out centerDailyLoadByDay) && centerDailyLoadByDay.TryGetValue(shceduleStarTime, out value))
                        {
                            curDayRemainDl = value;
                        }
                        else if (existDataWeek.TryGetValue(shceduleStarTime, out existWeekRecordSeq))
                        {
                            // The same formula as in ScheduleDivide applies: 1 minus the sum of
                            // scheduled / (product qty × rate).
                            decimal hps = 0;
                            //改变可利用量
                            decimal ORIBASEHPS = 0;
                            decimal ChangeRate = 0;
                            foreach (var exsit in existWeekRecordSeq)
                            {
                                hps = exsit.GetDynamicValue<decimal>("fbaseScheduleQty", 0); //已计划
                                ORIBASEHPS = exsit.GetDynamicValue<decimal>("FbaseProductQty", 0); //总数量
                                ChangeRate = exsit.GetDynamicValue<decimal>("FCHANGERATE", 1); //换算率
                                ChangeRate = ORIBASEHPS * ChangeRate;
                                curDayRemainDl -= hps / ChangeRate;
                            }
                        }
                        // A positive fraction is needed before anything is booked.
                        if (curDayRemainDl > 0)
                        {
                            scheduleProcessOp.CurDayRemainDl = curDayRemainDl;
                            // cOrgBaseScheQty is a local copy updated through ref, so later
                            // centers on this day and later days through recursion see only what
                            // is left. The boolean result is not needed here.
                            this.MasterSchedule(ref cOrgBaseScheQty, scheduleProcessOp, ref centerNewDailyLoad, ref baseDemandNetQty);
                        }
                    }
                }
            }
            cOrgScheTime = cOrgScheTime.AddDays(1);
            // The reduced remaining quantity is passed on to the next day.
            this.OverDateSchedule(scheduleProcessOp, cOrgDLByCenter, cOrgScheTime, cOrgBaseScheQty, centerNewDailyLoad, curSupOrgMtrlId, ref baseDemandNetQty);
        }


        /// <summary>
        /// 获取生产中心所属车间工作日历的最后工作日
        /// </summary>
        private DateTime GetMaxWorkDay(Dictionary<long, IGrouping<long, DynamicObject>> cOrgDLByCenter)
        {
            // With no calendar found for any center, DateTime.MinValue is returned, and
            // OverDateSchedule then stops on its first call.
            var maxDay = DateTime.MinValue;
            foreach (var centerDailyLoad in cOrgDLByCenter.Values)
            {
                DynamicObjectCollection workCal = null;
                // As elsewhere, the workshop comes from the first daily-load row of each center.
                var workshopId = centerDailyLoad.FirstOrDefault().GetDynamicObjectItemValue<long>("FWORKSHOPID", 0);
                if (!MPSComputeOption.WorkCalDic.TryGetValue(workshopId, out workCal))
                    continue;
                // Only days flagged as working time count toward the maximum.
                foreach (var dayRow in workCal.Where(i => i.GetDynamicObjectItemValue<bool>("IsWorkTime", false)))
                {
                    var day = dayRow.GetDynamicObjectItemValue<DateTime>("Day", default(DateTime));
                    if (day > maxDay)
                        maxDay = day;
                }
            }
            return maxDay;
        }

        /// <summary>
        /// 主排程函数
        /// </summary>
        private bool MasterSchedule(ref decimal cOrgBaseScheQty, MPSSchedProcessOption scheduleProcessOp, ref Dictionary<long, Dictionary<DateTime, decimal>> centerNewDailyLoad, ref decimal baseDemandNetQty)
        {
            /*当前生产中心在该日期的剩余可利用量*/
            var curCenterRemainDl = scheduleProcessOp.CurDayRemainDl;
            /*当前生产中心ID*/
            var curCanUseCenter = scheduleProcessOp.CenterId;
            // Books one center on one day for the demand's current allocation and creates the plan
            // order. It returns true when the allocation is used up, or when the center has no
            // capacity entry for the supply material, so the caller moves to another center. It
            // returns false when the day gives nothing or leaves quantity over, so the caller
            // tries another day. The remaining allocation, the net quantity and the center's day
            // fraction in centerNewDailyLoad are all updated through ref.
            var curCenter = scheduleProcessOp.CenterObj;
            var cOrgScheTime = scheduleProcessOp.ShceduleStarTime;
            //需求量换算要求：考虑物料转换率单位
            long suppMaterialId = 0;
            var MsterId = scheduleProcessOp.CurDemandObj.GetDynamicValue<DynamicObject>("RelationMaterialId").GetDynamicValue<string>("MsterId", null).ToString();
            var curSupMaterialKey = $"{MsterId}_{scheduleProcessOp.CurSupplyOrgId}";
            // The supply material is found by the same "MsterId_orgId" key as in ScheduleDivide,
            // and 0 when missing.
            MPSComputeOption.MaterialDataPkIds.TryGetValue(curSupMaterialKey, out suppMaterialId);
            var isscheduleEnd = false;
            // A zero allocation counts as finished.
            if (cOrgBaseScheQty <= 0)
            {
                isscheduleEnd = true;
                return isscheduleEnd;
            }

            var curCenterCapChange = curCenter.GetDynamicObjectItemValue<DynamicObjectCollection>("CapacityChangeEntity", null);
            //多版本、有效期，获取可利用量（计算：折算计划日期时的可利用量）
            Dictionary<DateTime, decimal> curCenterCapChangeDic = new Dictionary<DateTime, decimal>();
            if (!ListUtils.IsEmpty(curCenterCapChange))
            {
                foreach (var item in curCenterCapChange)
                {
                    var changeDate = item.GetDynamicObjectItemValue<DateTime>("ChangeDate", default(DateTime));
                    var changeRate = item.GetDynamicObjectItemValue<decimal>("ChangeRate", 0);
                    // When a date appears twice, the first rate wins.
                    if (!curCenterCapChangeDic.Keys.Contains(changeDate))
                        curCenterCapChangeDic.Add(changeDate, changeRate);
                }
            }
            decimal curCenterWH = 1;
            // The rate applies only when a change date exactly equals the schedule day, time
            // included. Otherwise it is 1. The reset below is needed because a failed TryGetValue
            // sets the out value to 0.
            if (!curCenterCapChangeDic.TryGetValue(cOrgScheTime, out curCenterWH))
            {
                curCenterWH = 1;
            }
            // Only capacity rows for this exact supply material count. Without any, the center
            // cannot make it and true is returned.
            var curCenterCapacityCenterEntryList = curCenter.GetDynamicObjectItemValue<DynamicObjectCollection>("CapacityCenterEntry", null).Where(x => x.GetDynamicObjectItemValue<long>("MaterialId_Id", 0) == suppMaterialId).ToList();
            if (ListUtils.IsEmpty(curCenterCapacityCenterEntryList))
            {
                isscheduleEnd = true;
                return isscheduleEnd;
            }
            // The effective row is the first one with EffectDate on or before the day and
            // ExpireDate after it.
            var effectiveRow = curCenterCapacityCenterEntryList.Where(x => x.GetDynamicObjectItemValue<DateTime>("EffectDate", default(DateTime)) <= cOrgScheTime && x.GetDynamicObjectItemValue<DateTime>("ExpireDate", default(DateTime)) > cOrgScheTime).FirstOrDefault();
            // No effective row returns false, so the next day on this center is tried.
            if (ObjectUtils.IsNullOrEmpty(effectiveRow))
                return isscheduleEnd;

            // Capacity for the day is BaseQty × rate × free fraction. For example, 200 × 1 × 0.6 =
            // 120, rounded to the unit precision.
            var centerBaseQty = effectiveRow.GetDynamicObjectItemValue<decimal>("BaseQty", 0) * curCenterWH * curCenterRemainDl;
            centerBaseQty = MathUtil.Round(centerBaseQty, scheduleProcessOp.BaseUnitIdObj["Precision"].ConvertTo<int>(0), RoundMode.AwayFromZero);
            if (centerBaseQty <= 0)
                return isscheduleEnd;
            var baseScheduleBatchQty = effectiveRow.GetDynamicObjectItemValue<decimal>("BaseScheduleBatchQty", 0);

            // If the batch fits into the day's capacity, the day can take either the whole
            // allocation or a full day's load.
            if (baseScheduleBatchQty <= centerBaseQty)//当前盘存数大于可用批量
            {
                // When the allocation is below capacity + batch, it is all placed in one order.
                // For example, capacity 120 and batch 50 with allocation 150 gives one order of
                // 150, even though it is more than the capacity.
                if (cOrgBaseScheQty < centerBaseQty + baseScheduleBatchQty) //需求数小于生产能力数
                {
                    cOrgBaseScheQty = MathUtil.Round(cOrgBaseScheQty, scheduleProcessOp.BaseUnitIdObj["Precision"].ConvertTo<int>(0), RoundMode.AwayFromZero);
                    CreateMPSPlanOrder(cOrgBaseScheQty, scheduleProcessOp);
                    // The used fraction is the quantity over the full day capacity. Continuing the
                    // example, 0.6 − 150/200 = −0.15, which the callers' > 0 checks treat as no
                    // room left.
                    curCenterRemainDl -= cOrgBaseScheQty / (effectiveRow.GetDynamicObjectItemValue<decimal>("BaseQty", 0) * curCenterWH);
                    if (centerNewDailyLoad.Keys.Contains(curCanUseCenter))
                        centerNewDailyLoad[curCanUseCenter][cOrgScheTime] = curCenterRemainDl;
                    else
                        centerNewDailyLoad.Add(curCanUseCenter, new Dictionary<DateTime, decimal>() { { cOrgScheTime, curCenterRemainDl } });

                    //分配量与剩余供应量均需要扣减计划量
                    baseDemandNetQty = baseDemandNetQty - cOrgBaseScheQty;
                    // The allocation is fully placed.
                    cOrgBaseScheQty = 0;
                    isscheduleEnd = true;
                    return isscheduleEnd;
                }
                else
                {
                    // Otherwise exactly the day's capacity is ordered and the day is marked full.
                    CreateMPSPlanOrder(centerBaseQty, scheduleProcessOp);
                    //生产能力满了
                    if (centerNewDailyLoad.Keys.Contains(curCanUseCenter))
                        centerNewDailyLoad[curCanUseCenter][cOrgScheTime] = 0;
                    else
                    { curCenterRemainDl = 0; centerNewDailyLoad.Add(curCanUseCenter, new Dictionary<DateTime, decimal>() { { cOrgScheTime, curCenterRemainDl } }); }
                    // For example, allocation 300 and capacity 120 leave 180 for later days or
                    // centers.
                    cOrgBaseScheQty = cOrgBaseScheQty - centerBaseQty;
                    //分配量与剩余供应量均需要扣减计划量
                    baseDemandNetQty = baseDemandNetQty - centerBaseQty;
                    // The allocation is never at or below 0 at this point, so this path returns
                    // false and the caller tries the next day.
                    if (cOrgBaseScheQty <= 0)
                    {
                        isscheduleEnd = true;
                        return isscheduleEnd;
                    }
                    return isscheduleEnd;
                }
            }
            else
            {
                // When the batch is larger than the day's capacity, the whole allocation is placed
                // only if it fits in one batch. For example, capacity 30 and batch 50: an
                // allocation of 40 gives an order of 40, while 80 gives nothing that day.
                if (cOrgBaseScheQty <= baseScheduleBatchQty)//需求小于生产批量
                {
                    cOrgBaseScheQty = MathUtil.Round(cOrgBaseScheQty, scheduleProcessOp.BaseUnitIdObj["Precision"].ConvertTo<int>(0), RoundMode.AwayFromZero);
                    CreateMPSPlanOrder(cOrgBaseScheQty, scheduleProcessOp);
                    curCenterRemainDl -= cOrgBaseScheQty / (effectiveRow.GetDynamicObjectItemValue<decimal>("BaseQty", 0) * curCenterWH);
                    if (centerNewDailyLoad.Keys.Contains(curCanUseCenter))
                        centerNewDailyLoad[curCanUseCenter][cOrgScheTime] = curCenterRemainDl;
                    else
                        centerNewDailyLoad.Add(curCanUseCenter, new Dictionary<DateTime, decimal>() { { cOrgScheTime, curCenterRemainDl } });
                    //分配量与剩余供应量均需要扣减计划量
                    baseDemandNetQty = baseDemandNetQty - cOrgBaseScheQty;
                    cOrgBaseScheQty = 0;
                    isscheduleEnd = true;
                    return isscheduleEnd;
                }
                else
                    return isscheduleEnd;
            }
        }

        /// <summary>
        /// 新增需求单
        /// </summary>
        private void CreatReqOrder(DynamicObject curDemandObj, decimal baseDemandNetQty, long supplyOrgId)
        {
            // Builds one requirement order for a supply org that gets no capacity scheduling. The
            // instance is typed from RequirementOrderMetadata and filled first through the
            // PLN_MasterSchedule2REQ conversion mapping.
            RequirementOrderBillView tarRequest = (RequirementOrderBillView)(MPSComputeOption.RequirementOrderMetadata.BusinessInfo.GetDynamicObjectType().CreateInstance() as DynamicObject);
            var convertRule = AppServiceContext.ConvertService.GetConvertRule(this.Context, "PLN_MasterSchedule2REQ");
            // Without the conversion rule, no order is created and the caller is not told.
            if (convertRule == null || convertRule.Rule == null)
            {
                return;
            }
            if (tarRequest == null)
            {
                return;
            }
            //取得转换单对应的源数据
            var fieldMaps = MFGBillFieldLinkUtil.GetConvertRuleFieldMapHandle(this.Context, convertRule.Rule);
            // Fields from the demand row are mapped onto the new order before the explicit
            // assignments below, which then override them.
            MFGBillFieldLinkUtil.DoFieldMapping(fieldMaps, tarRequest.DataEntity, curDemandObj);

            long suppMaterialId = 0;
            // Unlike the other builders, MsterId is used here without ToString, but it goes into
            // the same "MsterId_orgId" key.
            var MsterId = curDemandObj.GetDynamicValue<DynamicObject>("RelationMaterialId").GetDynamicValue<string>("MsterId", null);
            var curSupMaterialKey = $"{MsterId}_{supplyOrgId}";
            MPSComputeOption.MaterialDataPkIds.TryGetValue(curSupMaterialKey, out suppMaterialId);
            DynamicObject curSupBillObj = null;
            // A missing supply-org material stops the whole run with a business exception.
            if (!this.MPSComputeOption.MtrlObjectDic.TryGetValue(suppMaterialId, out curSupBillObj))
            {
                throw new KDBusinessException("PLN_MASTERSCHEDULE", "创建组织间需求单时获取不到供应组织下的物料！");
            }
            var curMaterialProduceEntryData = curSupBillObj["MaterialProduce"] as DynamicObjectCollection;
            DynamicObject curMaterialProduceEntry = curMaterialProduceEntryData.FirstOrDefault();

            // The supply unit is the production unit of the material's first MaterialProduce row.
            long suppUnitId = curMaterialProduceEntry.GetDynamicValue<long>("ProduceUnitId_Id", 0);
            UnitConvert curUnitConvert = null;
            // A conversion is needed only when the mapped base unit differs from the supply unit.
            // It is found by "MsterId_baseUnit_supplyUnit", and a missing one throws.
            if (tarRequest.BaseUnitId_Id != suppUnitId)
            {
                string curUnitConvertSuppKey = $"{MsterId}_{tarRequest.BaseUnitId_Id}_{suppUnitId}";
                if (!MPSComputeOption.MaterialDataUC.TryGetValue(curUnitConvertSuppKey, out curUnitConvert))
                { throw new KDBusinessException("PLN_MASTERSCHEDULE", "创建组织间需求单时获取不到单位换算信息！"); }
            }

            //处理其他字段
            tarRequest.SupplyOrgId_Id = supplyOrgId;
            // The supply org's own material is used, while MaterialId_Id keeps the demand's
            // relation material.
            tarRequest.SupplyMaterialId_Id = suppMaterialId;
            tarRequest.MaterialId_Id = curDemandObj.GetDynamicValue<long>("RelationMaterialId_Id", 0);//注意该字段是主计划自定义字段
            tarRequest.ReserveType = "1";
            tarRequest.Priority = 0;
            tarRequest.UnitID_Id = suppUnitId;
            // Base quantities stay as given. The conversion is applied only to the non-base
            // demand, remaining and firm quantities.
            tarRequest.BaseFirmQty = baseDemandNetQty;
            tarRequest.BaseDemandQty = baseDemandNetQty;
            var planConvertQty = baseDemandNetQty;
            if (tarRequest.BaseUnitId_Id != suppUnitId)
            {
                planConvertQty = curUnitConvert.ConvertQty(baseDemandNetQty, "");
            }
            tarRequest.DemandQty = planConvertQty;
            tarRequest.ReMainBaseQty = baseDemandNetQty;
            tarRequest.ReMainQty = planConvertQty;
            tarRequest.FirmQty = planConvertQty;

            tarRequest.FFormId = "PLN_REQUIREMENTORDER";
            // This fixed bill type id is the requirement-order type used for every order made
            // here.
            tarRequest.FBillTypeID_Id = "f94e4845700c4dab93e652b61edcb819";
            tarRequest.DocumentStatus = "A";
            tarRequest.DemandDate = curDemandObj.GetDynamicValue<DateTime>("DemandDate", default(DateTime));
            tarRequest.FirmFinishDate = tarRequest.DemandDate;
            // SAL_SaleOrder maps to "1" and anything else to "2", which is the code
            // CreateSupplyLinkEntry reads to rebuild the reserve-link key.
            tarRequest.DataEntity["DemandType"] = curDemandObj.GetDynamicValue<string>("RelationFormId_Id", null).EqualsIgnoreCase("SAL_SaleOrder") ? "1" : "2";
            tarRequest.DataEntity["SaleOrderNo"] = curDemandObj.GetDynamicValue<string>("RelationBillNo", null);
            tarRequest.DataEntity["SaleOrderId"] = curDemandObj.GetDynamicValue<long>("RelationInterId", 0);
            tarRequest.DataEntity["SaleOrderEntryId"] = curDemandObj.GetDynamicValue<long>("RelationEntryId", 0);
            tarRequest.DataEntity["SaleOrderEntrySeq"] = curDemandObj.GetDynamicValue<int>("RelationEntrySeq", 0);
            // The compute bill's Id and BillNo tie the order to this run.
            tarRequest.ComputeId = this.MPSComputeOption.ComputeBillObject.GetDynamicValue<string>("Id", "");/*计算编号主键*/
            tarRequest.ComputerNo = this.MPSComputeOption.ComputeBillObject.GetDynamicValue<string>("BillNo", "");/*计算编号*/
            // The blank number makes LegaLizeOrderInfo assign one.
            tarRequest.BillNo = String.Empty;
            //除此以外的其他业务字段赋值
            tarRequest.IsClosed = "A";
            tarRequest.CreateType = "B";
            tarRequest.CreateDate = currDate;
            tarRequest.CreatorId_Id = this.Context.UserId;
            tarRequest.ModifyDate = currDate;
            tarRequest.ModifierId_Id = this.Context.UserId;
            tarRequest.Description = new LocaleValue("本单据由主计划编制产生");
            string ownerType = curDemandObj.GetDynamicValue<string>("OwnerTypeId", null);
            long ownerId = curDemandObj.GetDynamicValue<long>("OwnerId_Id", 0);
            // VMI is read from the first MaterialPurchase row of the supply material.
            DynamicObject purchaseObject = (curSupBillObj["MaterialPurchase"] as DynamicObjectCollection).FirstOrDefault();
            bool isVmi = purchaseObject.GetDynamicValue<bool>("IsVmiBusiness", false);
            DynamicObject supplyManagerObject = curDemandObj.GetDynamicValue<DynamicObject>("SupplyManager", null);
            // This is the demand's supply-manager row for this supply org, or null when there is
            // none.
            var list = ObjectUtils.IsNullOrEmpty(supplyManagerObject) == true ? null : supplyManagerObject.GetDynamicValue<DynamicObjectCollection>("SUPPLYMANAGEENTRY", null).Where(x => x.GetDynamicValue<long>("SupplyOrgId_Id", 0) == supplyOrgId).FirstOrDefault();
            // 这里要主计划再次明确一下，当核准供应商的业务组织明细数据以及主数据组织都为空的情况下，供应组织取值是找不到的
            // 默认存储供应组织是需要确定的，否则会导致创建BOS单据时校验报错
            // 所以这里在这里做一个判断：当核准供应商且不是VMI业务且是非BD_OwnerOrg的时候，所属组织类型取物料供应组织类型，所属组织取供应组织
            if (ownerType == "BD_Supplier" && isVmi != true)
            {
                // A supplier owner without VMI is replaced by the supply org as an owner
                // organization.
                tarRequest.DataEntity["OwnerTypeId"] = "BD_OwnerOrg";
                tarRequest.DataEntity["OwnerId_Id"] = tarRequest.SupplyOrgId_Id;
            }
            else
            {
                tarRequest.DataEntity["OwnerTypeId"] = ownerType;
                tarRequest.DataEntity["OwnerId_Id"] = ownerId;
                // 创建BOS传递的供应商如果在明细中不存在OwnerId，需要去物料供应组织的优先级做判断
                if (tarRequest.DataEntity["OwnerId_Id"].ConvertTo<long>(0) <= 0 && tarRequest.DataEntity["OwnerTypeId"].ConvertTo<string>(null) == "BD_OwnerOrg" && !ObjectUtils.IsNullOrEmpty(list))
                {
                    // When the owner org is empty, OwnerRuleType "1" chooses the supply org and
                    // "2" the demand org. Any other value falls back to the supply org.
                    string supplyRule = list.GetDynamicValue<string>("OwnerRuleType", null);
                    if (supplyRule == "1")
                    {
                        tarRequest.DataEntity["OwnerId_Id"] = tarRequest.SupplyOrgId_Id;
                    }
                    else if (supplyRule == "2")
                    {
                        // DemandOrgId_Id here is whatever the conversion mapping placed on the
                        // order.
                        tarRequest.DataEntity["OwnerId_Id"] = tarRequest.DemandOrgId_Id;
                    }
                    else
                    {
                        tarRequest.DataEntity["OwnerId_Id"] = tarRequest.SupplyOrgId_Id;
                    }
                }
            }
            // 最终还有会为空的情况，如果取物料供应设置中对应的供应组织没有分配
            if (tarRequest.DataEntity["OwnerId_Id"].ConvertTo<long>(0) <= 0)
            {
                // As a last resort, any owner still missing becomes the supply org, so every order
                // gets a positive owner.
                tarRequest.DataEntity["OwnerTypeId"] = "BD_OwnerOrg";
                tarRequest.DataEntity["OwnerId_Id"] = tarRequest.SupplyOrgId_Id;
            }
            // The in-stock org is chosen in order from the demand's StockInOrgId, then its
            // SupplyOrgId, then the supply-manager SupplyType rule, and finally the supply org.
            tarRequest.InStockOrgId_Id = curDemandObj.GetDynamicObjectItemValue<long>("StockInOrgId_Id", 0);
            if (tarRequest.InStockOrgId_Id <= 0)
            {
                tarRequest.InStockOrgId_Id = curDemandObj.GetDynamicObjectItemValue<long>("SupplyOrgId_Id", 0);
                if (tarRequest.InStockOrgId_Id <= 0)
                {
                    if (!ObjectUtils.IsNullOrEmpty(list))
                    {
                        string supplyRule = list.GetDynamicValue<string>("SupplyType", null);
                        // The supply-rule enum is compared as its numeric string, through
                        // ToString("D").
                        if (supplyRule == Enums.Enu_SupplyRuleType.SupplyOrg.ToString("D"))
                        {
                            tarRequest.InStockOrgId_Id = tarRequest.SupplyOrgId_Id;
                        }
                        else if (supplyRule == Enums.Enu_SupplyRuleType.DemandOrg.ToString("D"))
                        {
                            tarRequest.InStockOrgId_Id = tarRequest.DemandOrgId_Id;
                        }
                        else
                        {
                            tarRequest.InStockOrgId_Id = tarRequest.SupplyOrgId_Id;
                        }
                    }
                    else
                    {
                        tarRequest.InStockOrgId_Id = tarRequest.SupplyOrgId_Id;
                    }
                }
            }
            // 物料指定BOM
            if (tarRequest.BomId_Id <= 0)
            {
                // When no BOM was mapped, the default design BOM for the master material in this
                // supply org and aux property is used.
                var auxPropId1 = tarRequest.AuxPropId_Id;
                var bomId = AppServiceContext.GetMFGService<IBOGaldeRo>().GetDefaultBomKey(this.Context, MsterId.ConvertTo<long>(0), supplyOrgId, auxPropId1, Enums.Enu_BOMUse.Design);
                tarRequest.BomId_Id = bomId;
            }
            // The order is collected for numbering and linking after the demand loop.
            this.MPSComputeOption.NewREQOrders.Add(tarRequest);
        }

        /// <summary>
        /// 新增计划单
        /// </summary>
        private void CreateMPSPlanOrder(decimal baseCurQty, MPSSchedProcessOption scheduleProcessOp)
        {
            // Builds one plan order for a quantity in base units, from the demand row, supply org,
            // center and release type on the option. Its dates are recomputed at the end, and it
            // is collected for numbering and linking.
            PlanOrderBillView tarPlanOrder = (PlanOrderBillView)(MPSComputeOption.PlanOrderMetadata.BusinessInfo.GetDynamicObjectType().CreateInstance() as DynamicObject);
            if (tarPlanOrder == null)
            {
                return;
            }
            // The subhead collection is reset to exactly one row, which LegaLizeOrderInfo and
            // CreateSupplyLinkEntry read through index 0.
            tarPlanOrder.PLSubHeadList.Clear();
            var subItem = tarPlanOrder.PLSubHeadList.AddNew();

            var convertRule = AppServiceContext.ConvertService.GetConvertRule(this.Context, "PLN_MasterSchedule2PlanOrder");
            // Without the conversion rule, the method returns and no order is created.
            if (convertRule == null || convertRule.Rule == null)
            {
                return;
            }
            //取得转换单对应的源数据
            var fieldMaps = MFGBillFieldLinkUtil.GetConvertRuleFieldMapHandle(this.Context, convertRule.Rule);
            // Mapped fields from the demand row are written first and later overridden by the
            // explicit assignments.
            MFGBillFieldLinkUtil.DoFieldMapping(fieldMaps, tarPlanOrder.DataEntity, scheduleProcessOp.CurDemandObj);

            long suppMaterialId = 0;
            var MsterId = scheduleProcessOp.CurDemandObj.GetDynamicValue<DynamicObject>("RelationMaterialId").GetDynamicValue<string>("MsterId", null).ToString();
            var curSupMaterialKey = $"{MsterId}_{scheduleProcessOp.CurSupplyOrgId}";
            MPSComputeOption.MaterialDataPkIds.TryGetValue(curSupMaterialKey, out suppMaterialId);
            DynamicObject curSupBillObj = null;
            // A missing supply-org material stops the run with a business exception.
            if (!this.MPSComputeOption.MtrlObjectDic.TryGetValue(suppMaterialId, out curSupBillObj))
            {
                throw new KDBusinessException("PLN_MASTERSCHEDULE", "创建计划订单时获取不到供应组织下物料！");
            }
            var curMaterialProduceEntryData = curSupBillObj["MaterialProduce"] as DynamicObjectCollection;
            DynamicObject curMaterialProduceEntry = curMaterialProduceEntryData.FirstOrDefault();

            long suppUnitId = curMaterialProduceEntry.GetDynamicValue<long>("ProduceUnitId_Id", 0);
            // The production department is the center's workshop. Type "B" orders made before any
            // center is chosen get 0.
            var prdDeptId = ObjectUtils.IsNullOrEmpty(scheduleProcessOp.CenterObj) ? 0 : scheduleProcessOp.CenterObj.GetDynamicValue<long>("WorkShopID_Id", 0);
            UnitConvert curUnitConvert = null;
            if (tarPlanOrder.BaseUnitId_Id != suppUnitId)
            {
                string curUnitConvertSuppKey = $"{MsterId}_{tarPlanOrder.BaseUnitId_Id}_{suppUnitId}";
                // As in CreatReqOrder, a differing base unit needs a stored conversion, and a
                // missing one throws.
                if (!MPSComputeOption.MaterialDataUC.TryGetValue(curUnitConvertSuppKey, out curUnitConvert))
                { throw new KDBusinessException("PLN_MASTERSCHEDULE", "创建计划订单时获取不到单位换算信息！"); }
            }
            //默认字段赋值
            tarPlanOrder.SupplyOrgId_Id = scheduleProcessOp.CurSupplyOrgId;
            tarPlanOrder.SupplyMaterialId_Id = suppMaterialId;
            // This fixed plan-order type is the same id that LegaLizeOrderInfo uses when it
            // reserves plan-order numbers.
            tarPlanOrder.FBillTypeID_Id = "4c1b07214adb4651aa2437ef48738af9";//固定的计划订单类型
            // This value is replaced further down by the release type chosen by the scheduler.
            tarPlanOrder.ReleaseType = Enums.Enu_ReleaseType.Plan_Order.ToString("D");
            tarPlanOrder.UnitID_Id = suppUnitId;
            tarPlanOrder.ApproveDate = default(DateTime?);
            tarPlanOrder.ApproverId_Id = 0;
            tarPlanOrder.ModifyDate = default(DateTime?);
            tarPlanOrder.ModifierId_Id = 0;
            // 如果MPSComputer的数据包中已由计算编号数据，则赋上值
            tarPlanOrder.ComputerNo = this.MPSComputeOption.ComputeBillObject.GetDynamicValue<string>("BillNo", "");/*计算编号*/
            tarPlanOrder.ComputeId = this.MPSComputeOption.ComputeBillObject.GetDynamicValue<string>("Id", "");/*计算编号主键*/

            tarPlanOrder.CreateDate = currDate;
            tarPlanOrder.CreatorId_Id = this.Context.UserId;
            tarPlanOrder.ModifyDate = currDate;
            tarPlanOrder.ModifierId_Id = this.Context.UserId;
            tarPlanOrder.DataSource = Enums.Enu_PlanOrderDataSource.Generate.ToString("D");
            tarPlanOrder.FFormId = "PLN_PLANORDER";

            #region 参考需求计算相关部分
            // SAL_SaleOrder maps to "1" and anything else to "2". CreateSupplyLinkEntry relies on
            // this mapping.
            tarPlanOrder.DemandType = scheduleProcessOp.CurDemandObj.GetDynamicValue<string>("RelationFormId_Id", null).EqualsIgnoreCase("SAL_SaleOrder") ? "1" : "2";
            tarPlanOrder.DocumentStatus = "A";

            //需求组织
            tarPlanOrder.DemandOrgId_Id = scheduleProcessOp.CurDemandObj.GetDynamicValue<long>("DemandOrgId_Id", 0);
            // "1" comes from capacity scheduling, while "2" and "3" come from the type "B" direct
            // orders in ScheduleDivide.
            tarPlanOrder.ReleaseType = scheduleProcessOp.MPSOrderReleseType;//=1按生产投放，=2按委外申请投放，=3按采购申请投放
            //生产部门取能力中心所属车间
            tarPlanOrder.PrdDeptId_Id = prdDeptId;
            // Every date starts as the schedule day. ProcessPlanOrderDateField then recomputes
            // start and finish when the supply material is found.
            tarPlanOrder.DemandDate = scheduleProcessOp.ShceduleStarTime;
            tarPlanOrder.FirmFinishDate = scheduleProcessOp.ShceduleStarTime;
            tarPlanOrder.FirmStartDate = scheduleProcessOp.ShceduleStarTime;

            tarPlanOrder.PlanFinishDate = scheduleProcessOp.ShceduleStarTime;
            tarPlanOrder.PlanStartDate = scheduleProcessOp.ShceduleStarTime;
            tarPlanOrder.SaleOrderNo = scheduleProcessOp.CurDemandObj.GetDynamicValue<string>("RelationBillNo", null);
            tarPlanOrder.SaleOrderId = scheduleProcessOp.CurDemandObj.GetDynamicValue<long>("RelationInterId", 0);
            tarPlanOrder.SaleOrderEntryId = scheduleProcessOp.CurDemandObj.GetDynamicValue<long>("RelationEntryId", 0);
            tarPlanOrder.SaleOrderEntrySeq = scheduleProcessOp.CurDemandObj.GetDynamicValue<int>("RelationEntrySeq", 0);

            //所属组织类型 所属组织
            string ownerType = scheduleProcessOp.CurDemandObj.GetDynamicValue<string>("OwnerTypeId", null);
            long ownerId = scheduleProcessOp.CurDemandObj.GetDynamicValue<long>("OwnerId_Id", 0);
            DynamicObject purchaseObject = (curSupBillObj["MaterialPurchase"] as DynamicObjectCollection).FirstOrDefault();
            bool isVmi = purchaseObject.GetDynamicValue<bool>("IsVmiBusiness", false);
            DynamicObject supplyManagerObject = scheduleProcessOp.CurDemandObj.GetDynamicValue<DynamicObject>("SupplyManager", null);
            // This is the demand's supply-manager row for this supply org, or null.
            var list = ObjectUtils.IsNullOrEmpty(supplyManagerObject) == true ? null : supplyManagerObject.GetDynamicValue<DynamicObjectCollection>("SUPPLYMANAGEENTRY", null).Where(x => x.GetDynamicValue<long>("SupplyOrgId_Id", 0) == scheduleProcessOp.CurSupplyOrgId).FirstOrDefault();
            // 这里要主计划再次明确一下，当核准供应商的业务组织明细数据以及主数据组织都为空的情况下，供应组织取值是找不到的
            // 默认存储供应组织是需要确定的，否则会导致创建BOS单据时校验报错
            // 所以这里在这里做一个判断：当核准供应商且不是VMI业务且是非BD_OwnerOrg的时候，所属组织类型取物料供应组织类型，所属组织取供应组织
            if (ownerType == "BD_Supplier" && isVmi != true)
            {
                // The owner rules are the same as in CreatReqOrder: a non-VMI supplier owner
                // becomes the supply org.
                tarPlanOrder.OwnerTypeId = "BD_OwnerOrg";
                tarPlanOrder.OwnerId_Id = tarPlanOrder.SupplyOrgId_Id;
            }
            else
            {
                tarPlanOrder.OwnerTypeId = ownerType;
                tarPlanOrder.OwnerId_Id = ownerId;
                // 创建BOS传递的供应商如果在明细中不存在OwnerId，需要去物料供应组织的优先级做判断
                if (tarPlanOrder.OwnerId_Id <= 0 && tarPlanOrder.OwnerTypeId == "BD_OwnerOrg" && !ObjectUtils.IsNullOrEmpty(list))
                {
                    // OwnerRuleType "1" chooses the supply org, "2" the demand org, and any other
                    // value the supply org.
                    string supplyRule = list.GetDynamicValue<string>("OwnerRuleType", null);
                    if (supplyRule == "1")
                    {
                        tarPlanOrder.OwnerId_Id = tarPlanOrder.SupplyOrgId_Id;
                    }
                    else if (supplyRule == "2")
                    {
                        tarPlanOrder.OwnerId_Id = tarPlanOrder.DemandOrgId_Id;
                    }
                    else
                    {
                        tarPlanOrder.OwnerId_Id = tarPlanOrder.SupplyOrgId_Id;
                    }
                }
            }
            // 最终还有会为空的情况，如果取物料供应设置中对应的供应组织没有分配
            if (tarPlanOrder.OwnerId_Id <= 0)
            {
                // Any owner still missing falls back to the supply org.
                tarPlanOrder.OwnerTypeId = "BD_OwnerOrg";
                tarPlanOrder.OwnerId_Id = tarPlanOrder.SupplyOrgId_Id;
            }
            //计划员赋值
            long planerId = 0;
            // The planner is always left empty.
            tarPlanOrder.PlanerId_Id = planerId;

            // The in-stock org uses the same fallback chain as CreatReqOrder.
            tarPlanOrder.InStockOrgId_Id = scheduleProcessOp.CurDemandObj.GetDynamicObjectItemValue<long>("StockInOrgId_Id", 0);
            if (tarPlanOrder.InStockOrgId_Id <= 0)
            {
                tarPlanOrder.InStockOrgId_Id = scheduleProcessOp.CurDemandObj.GetDynamicObjectItemValue<long>("SupplyOrgId_Id", 0);
                if (tarPlanOrder.InStockOrgId_Id <= 0)
                {
                    if (!ObjectUtils.IsNullOrEmpty(list))
                    {
                        string supplyRule = list.GetDynamicValue<string>("SupplyType", null);
                        if (supplyRule == Enums.Enu_SupplyRuleType.SupplyOrg.ToString("D"))
                        {
                            tarPlanOrder.InStockOrgId_Id = tarPlanOrder.SupplyOrgId_Id;
                        }
                        else if (supplyRule == Enums.Enu_SupplyRuleType.DemandOrg.ToString("D"))
                        {
                            tarPlanOrder.InStockOrgId_Id = tarPlanOrder.DemandOrgId_Id;
                        }
                        else
                        {
                            tarPlanOrder.InStockOrgId_Id = tarPlanOrder.SupplyOrgId_Id;
                        }
                    }
                    else
                    {
                        tarPlanOrder.InStockOrgId_Id = tarPlanOrder.SupplyOrgId_Id;
                    }
                }
            }
            #endregion
            #region 子表
            // A yield of 100 makes CreateSupplyLinkEntry copy 100 into the link row.
            subItem.YieldRate = 100;
            // Every base quantity equals the scheduled quantity, and BaseSugQty is the value
            // ProcessPlanOrderDateField multiplies by the variable lead time.
            tarPlanOrder.BaseDemandQty =
                tarPlanOrder.BaseOrderQty =
                tarPlanOrder.BaseSugQty =
                tarPlanOrder.BaseFirmQty =
                tarPlanOrder.BaseDemandQty = baseCurQty;
            var planConvertQty = baseCurQty;
            //如果物料基本单位和供应组织的基本单位不一致，需要做单位转换
            if (tarPlanOrder.BaseUnitId_Id != suppUnitId)
            {
                // The conversion is only applied when the mapped base unit differs from the supply
                // org's production unit.
                planConvertQty = curUnitConvert.ConvertQty(baseCurQty, "");
            }
            tarPlanOrder.DemandQty = tarPlanOrder.OrderQty = tarPlanOrder.SugQty = tarPlanOrder.FirmQty = tarPlanOrder.OrderQty = planConvertQty;
            // The subhead's base yield equals the base demand quantity.
            subItem.BaseYieldQty = tarPlanOrder.BaseDemandQty;
            // 物料指定BOM
            if (tarPlanOrder.BomId_Id <= 0)
            {
                // When no BOM was mapped, the default design BOM for the master material in this
                // supply org is used.
                var auxPropId1 = tarPlanOrder.AuxPropId_Id;
                var bomId = AppServiceContext.GetMFGService<IBOGaldeRo>().GetDefaultBomKey(this.Context, MsterId.ConvertTo<long>(0), scheduleProcessOp.CurSupplyOrgId, auxPropId1, Enums.Enu_BOMUse.Design);
                tarPlanOrder.BomId_Id = bomId;
            }
            //备注
            subItem.MrpNote = "本单据由主计划编制产生";
            #endregion
            //设置单据日期
            this.ProcessPlanOrderDateField(scheduleProcessOp.CurDemandObj, tarPlanOrder);
            //保存新单子对象
            this.MPSComputeOption.NewPlanOrders.Add(tarPlanOrder);
        }

        /// <summary>
        /// 获取当前生产中心的可用日期
        ///  需求时间如果小于 当前界面的时间： 为当前时间
        /// </summary>
        /// <param name="cOrgDLByCenter">符合物料条件的生产中心</param>
        /// <param name="needTime">需求时间</param>
        /// <param name="centerNewDailyLoad">生产中心负载</param>
        /// <param name="suppMaterialId">供应物料</param>
        /// <param name="currDate">当前日期</param>
        /// <returns>生产中心分配优先级</returns>
        private Dictionary<long, decimal> GetCurScheduleSeq(Dictionary<long, IGrouping<long, DynamicObject>> cOrgDLByCenter, DateTime needTime, Dictionary<long, Dictionary<DateTime, decimal>> centerNewDailyLoad, long suppMaterialId, DateTime currDate)
        {
            /*当前生产中心的对应关系*/
            var curReult = new Dictionary<long, decimal>();
            // Gives each center a booked-per-day score over the window from currDate to needTime,
            // and only centers that have form data and a capacity entry for the supply material
            // get one. For example, with today the 1st and need date the 5th there are about 5
            // days; booked fractions 0.5 and 1.0 give 1.5 / 5 = 0.3. Lower scores are tried first.
            foreach (var dl_center in cOrgDLByCenter)
            {
                long curCenter = dl_center.Key;
                DynamicObject centerFormData = null;
                // A center without loaded form data gets no score, so it is never tried.
                if (!centerFormDataDic.TryGetValue(curCenter, out centerFormData))
                {
                    continue;
                }
                //可使用的生产中心
                var curCenterCapacityCenterEntryList = centerFormData.GetDynamicObjectItemValue<DynamicObjectCollection>("CapacityCenterEntry", null).Where(x => x.GetDynamicObjectItemValue<long>("MaterialId_Id", 0) == suppMaterialId).ToList();
                // Centers that cannot make this material are left out of the result.
                if (!ListUtils.IsEmpty(curCenterCapacityCenterEntryList))
                {
                    //判断该生产中心已在当次排程中是否被使用过,是：直接使用；否：按已存在的生产记录折算已占用日数
                    Dictionary<DateTime, decimal> mid_NewDailyLoad = null;
                    // For a center already booked in this run, the stored fractions for booked
                    // days are combined with existing records for the other days.
                    if (centerNewDailyLoad.TryGetValue(curCenter, out mid_NewDailyLoad))
                    {
                        decimal haveUsedDayCap = 0;
                        foreach (var existItem in mid_NewDailyLoad)
                        {
                            // A stored fraction r counts as 1 − r booked. For example, 0.25 left
                            // counts 0.75.
                            if (existItem.Key >= currDate.BeginDateTimeOfDay() && existItem.Key < needTime.EndDateTimeOfDay())
                            {
                                haveUsedDayCap += 1 - existItem.Value;
                            }
                        }
                        // Existing records count only for days this run has not already booked, so
                        // no day is counted twice.
                        foreach (var exsit in dl_center.Value.Where(x => x.GetDynamicValue<DateTime>("FdateTime", default(DateTime)) >= currDate.BeginDateTimeOfDay() && x.GetDynamicValue<DateTime>("FdateTime", default(DateTime)) < needTime.EndDateTimeOfDay() && !mid_NewDailyLoad.ContainsKey(x.GetDynamicValue<DateTime>("FdateTime", default(DateTime)))))
                        {
                            haveUsedDayCap += exsit.GetDynamicValue<decimal>("fbaseScheduleQty", 0) / (exsit.GetDynamicValue<decimal>("FbaseProductQty", 0) * exsit.GetDynamicValue<decimal>("FCHANGERATE", 1));
                        }
                        var endT = needTime.AddDays(1);
                        // The span is the whole days from currDate to the day after needTime. A
                        // time of day on currDate can shorten it by one.
                        var differDay = endT.Subtract(currDate).Days;
                        // For a center already used in this run, the score is the booked fraction
                        // of the days within the window divided by the day span, the same measure
                        // used for centers not yet used in this run.
                        var curDisDayNum = haveUsedDayCap / differDay;
                        // A center gets at most one score, because the dictionary keys are unique
                        // centers.
                        curReult.Add(dl_center.Key, curDisDayNum);
                    }
                    else//没有排程过
                    {
                        var existData = dl_center.Value.ToList().Where(x => (x.GetDynamicValue<DateTime>("FdateTime", default(DateTime)) >= currDate.BeginDateTimeOfDay()) && x.GetDynamicValue<DateTime>("FdateTime", default(DateTime)) < needTime.EndDateTimeOfDay()).ToList();//即已存在的生产记录
                        decimal disableCapN = 0;
                        // A center with no records in the window scores 0 and so comes first in
                        // the order.
                        if (ListUtils.IsEmpty(existData))
                        {
                            disableCapN = 0;
                        }
                        else
                        {
                            var endT = needTime.AddDays(1);
                            var differDay = endT.Subtract(currDate).Days;
                            //得到的是都是<=设定结束日期的数据
                            var climit = 0m;
                            foreach (var exsit in existData)
                            {
                                var hps = exsit.GetDynamicValue<decimal>("fbaseScheduleQty", 0); //已计划
                                var ORIBASEHPS = exsit.GetDynamicValue<decimal>("FbaseProductQty", 0); //总数量
                                var ChangeRate = exsit.GetDynamicValue<decimal>("FCHANGERATE", 1); //换算率
                                ChangeRate = ORIBASEHPS * ChangeRate;
                                // Each record adds scheduled / (product qty × change rate) to the
                                // booked total.
                                climit += hps / ChangeRate;
                            }
                            if (!ListUtils.IsEmpty(existData))
                            {
                                disableCapN = climit / differDay;
                            }
                        }
                        curReult.Add(dl_center.Key, disableCapN);

                    }
                }
            }
            return curReult;
        }


        /// <summary>
        /// 当前是否工作日
        /// curDate: 当前日期
        /// curCenterWorkCal: 当前生产中心的工作日历
        /// </summary>
        /// <param name="curDate"></param>
        /// <param name="curCenterWorkCal"></param>
        /// <returns></returns>
        private bool IsWorkDay(DateTime curDate, DynamicObjectCollection curCenterWorkCal)
        {
            //查找当前状态
            var workRow = curCenterWorkCal.Where(o => { return ((WorkCalDataView.WorkCalData)o).InterId > 0 && ((WorkCalDataView.WorkCalData)o).Day.HasValue && ((WorkCalDataView.WorkCalData)o).Day.Value == curDate; }).FirstOrDefault();
            // Day must equal curDate exactly, so callers pass start-of-day values. Only rows with
            // a positive InterId are considered, and the ISWORKTIME flag of the matching row
            // decides.
            var curIsWorkDay = workRow.GetDynamicObjectItemValue<bool>("ISWORKTIME", false);//当前日期的状态：如果为空或不是工作日，则返回否
            return curIsWorkDay;
        }

        /// <summary>
        /// 执行策略
        /// </summary>
        private void ExcutePolicys()
        {
            // Policies run in list order: supply orgs, center daily load, work calendar, then all
            // material info. Run calls this before reading the option collections.
            policys.ForEach(x =>
            {
                x.Run();
            });
        }

        /// <summary>
        /// 实例化策略
        /// </summary>
        private List<AbstractBuildSchedulePolicy> InitPolicy()
        {
            // Each policy is created from an assembly-qualified type name. The "as" cast gives
            // null for an object that is not an AbstractBuildSchedulePolicy.
            List<AbstractBuildSchedulePolicy> pc = new List<AbstractBuildSchedulePolicy>();
            //初始化供应组织策略
            pc.Add(GetPolicy("IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.BuildSchedulePolicy.GetSupplyOrgsPolicy,IxbeNo.MFG.PLN.App.Core") as AbstractBuildSchedulePolicy);
            //初始化生产中心策略
            pc.Add(GetPolicy("IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.BuildSchedulePolicy.GetSupplyCenterDailyLoadPolicy,IxbeNo.MFG.PLN.App.Core") as AbstractBuildSchedulePolicy);
            //初始化工作日历策略
            pc.Add(GetPolicy("IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.BuildSchedulePolicy.GetWorkCalPolicy,IxbeNo.MFG.PLN.App.Core") as AbstractBuildSchedulePolicy);
            //初始化物料全策略
            pc.Add(GetPolicy("IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.BuildSchedulePolicy.GetAllMaterialInfoPolicy,IxbeNo.MFG.PLN.App.Core") as AbstractBuildSchedulePolicy);
            //设置进度条
            pc.ForEach(p =>
            {
                // Every policy shares this unit's progress data, so their progress reports go to
                // the same place.
                p.ProgressDatas = this.ProgressDatas;
            });
            return pc;
        }
    }
}
