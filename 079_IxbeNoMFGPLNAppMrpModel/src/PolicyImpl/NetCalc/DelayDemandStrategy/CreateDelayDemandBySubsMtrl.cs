/*
 * Turns substitute-material coverage of plan-order key items into delayed demand, and does so only
 * when the first calculation option enables substitutes. For each qualifying plan-order demand,
 * ProcessSubsMtrlDelayDemand inserts key and non-key substitute rows into the parent plan order.
 * It creates demand rows and reserve links for those rows and rebalances the main-item and
 * substitute reserve links. OnExecuteSubLogicUnit then stamps row ids onto those demands and
 * links, assigns link keys and hands everything to MrpDelayDemandDataManage. The delay contexts,
 * the no-source link list and a parent-supply query cache are shared by these steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using BOMCHILDLOTBASEDQTY = IxbeNo.MFG.Common.BusinessEntity.ENG.BomView.BOMCHILDLOTBASEDQTY;
using DemandData = IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.DemandData;
using Enu_BOMDosageType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMDosageType;
using Enu_MrpDemandExtendControl = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpDemandExtendControl;
using Enu_ReleaseType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType;
using Enu_ScrapRateType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_ScrapRateType;
using MaterialData = IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData;
using PLBOMENTRY = IxbeNo.MFG.Common.BusinessEntity.PLN.PlanOrderBillView.PLBOMENTRY;
using TreeEntity = IxbeNo.MFG.Common.BusinessEntity.ENG.BomView.TreeEntity;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.DelayDemandStrategy
{
    /// <summary>
    /// Derives from AbstractDelayDemandStrategy and overrides its sub-logic entry point and its
    /// delay-demand creation. DelayDemandDataEntities, MrpDemandContextRows and helpers such as
    /// CreatePLBomEntryRow and SetPlanOrderPrimaryKey come from that base.
    /// </summary>
    public class CreateDelayDemandBySubsMtrl : AbstractDelayDemandStrategy
    {
        /// <summary>
        /// Cache of parent supply rows keyed by "ParentFormID|ParentInterID", filled by
        /// GetParentSupplyInfoFromDic. It lives as long as this strategy instance, so reserve links
        /// sharing a parent bill query the database once, and an empty result is cached too.
        /// </summary>
        private Dictionary<string, DynamicObjectCollection> DicParentSupply = new Dictionary<string, DynamicObjectCollection>();

        /// <summary>
        /// Reserve links created for demand that was left open during rebalancing, each paired with
        /// the plan-order row it belongs to. Their DemandEntryID is written only in
        /// OnExecuteSubLogicUnit, after SetPlanOrderPrimaryKey, and they are saved only when at
        /// least one delay-demand link there has a positive BaseDemandQty.
        /// </summary>
        private List<KeyValuePair<PLBOMENTRY, DynamicObject>> lstNoSrcLinkData = new List<KeyValuePair<PLBOMENTRY, DynamicObject>>();

        /// <summary>
        /// Runs the whole strategy. The processing pass first fills DelayDemandDataEntities and
        /// mainItemDemandDatas, and every later step only reads and publishes what that pass
        /// produced.
        /// </summary>
        protected override void OnExecuteSubLogicUnit()
        {
            // Only the first calculation option is consulted; when its substitute-material switch
            // is off, nothing is created.
            if (!this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdSubsMtrl)
            {
                return;
            }

            // 30控制“独立需求主项淘汰替代料“属性后
            // 主项是否产生可被替代料需求
            List<DynamicObject> mainItemDemandDatas = new List<DynamicObject>();
            // Receives the demand row of each main item whose substitutes produced delayed demand.
            // UpdateMainItemInfo rewrites the quantities of those rows, and they are republished
            // below together with the new demands.
            ProcessSubsMtrlDelayDemand(mainItemDemandDatas);

            // 3.成品淘汰后的最新需求创建新需求
            if (ListUtils.IsEmpty(this.DelayDemandDataEntities))
            {
                return;
            }
            // Row ids are read right after this call, both for RelationEntryId on the demands and
            // for DemandEntryID on the reserve links, so this call must stay ahead of the loop.
            SetPlanOrderPrimaryKey();

            // 设置关键项目计划单行、需求关系链行的需求行内码
            foreach (var item in this.DelayDemandDataEntities)
            {
                // Each delay context links its own plan-order row, its generated demands and, when
                // present, its reserve link; all three are tied together by the row's Id.
                var planorderEntry = ((PlanOrderBillView.PLBOMENTRY)item.PLBomEntryDataEntity);
                var defaultLinkData = ((ReserveLinkView)item.ReserveLinkDataEntity);
                foreach (DemandData demandData in item.DemandDataEntities)
                {
                    demandData.RelationEntryId = planorderEntry.Id.ToString();

                    MrpNetCalcUtil.HasDemandExtendAttribute(demandData,
                        Enu_MrpDemandExtendControl.MrpDemandExtendControlModified_DelayDemandMainLink);
                }

                // A context can reach this point without a reserve link, so the link is only
                // stamped when it exists.
                if (defaultLinkData != null)
                {
                    defaultLinkData.DemandEntryID = planorderEntry.Id.ToString();
                }
            }

            // Flattens the demands of all contexts. Null entries are dropped, and Distinct removes
            // a demand shared by two contexts. Contexts emptied by RemoveExistsDemandData
            // contribute nothing.
            var delayDemandDatas = DelayDemandDataEntities.SelectMany(o => { return o.DemandDataEntities; })
                    .Where(o => o != null).Distinct().ToList();
            if (delayDemandDatas.Count > 0)
            {
                // Main-item demands are appended only when at least one substitute demand exists,
                // so they are republished together with substitute demands and never alone.
                if (!ListUtils.IsEmpty(mainItemDemandDatas))
                {
                    delayDemandDatas.AddRange(mainItemDemandDatas);
                }
                foreach (var item in delayDemandDatas)
                {
                    var demandRowView = (DemandData)item;
                    // The customize-policy service may adjust each demand before it is stored,
                    // main-item demands included; the service is fetched again for each row.
                    ExtendServiceProvider.GetService<IMRPCustomizePolicy>().UpdateDemandInfo(demandRowView, ExtendServiceProvider);
                }

                // Publishes the demands to the delay-demand manager for the later steps.
                this.MrpDemandDimContext.MrpDelayDemandDataManage.LstDelayDemandDynamicObjectData.AddRange(delayDemandDatas);
                // Ids are read through the DemandData view of each row, including the main-item
                // demands appended above, and recorded as used in the global context.
                MrpGlobalDataContext.UsedDemandEntryIds.AddRange(delayDemandDatas.Select(o => { return ((DemandData)o).Id; }));
            }

            // 用关联关系中的替代料需求量 = BASEDEMANDQTY > 0，创建替代料供给关系链实体内码
            var defaultSrVatCollection = DelayDemandDataEntities.Where(o => o.ReserveLinkDataEntity != null && ((ReserveLinkView)o.ReserveLinkDataEntity).BaseDemandQty > 0).Select(o => o.ReserveLinkDataEntity).Distinct().ToList();
            // Only reserve links with a positive demand quantity are kept, and Distinct drops a
            // link object referenced from several contexts.
            if (defaultSrVatCollection.Count > 0)
            {
                // Source-less links created during rebalancing are added here, with DemandEntryID
                // taken from their row, which has a key by now. If no link passed the filter
                // above, they are not attached at all.
                if (!ListUtils.IsEmpty(lstNoSrcLinkData))
                {
                    foreach (var item in lstNoSrcLinkData)
                    {
                        item.Value["DemandEntryID"] = item.Key.Id.ToString();
                        defaultSrVatCollection.Add(item.Value);
                    }
                }
                // Keys are assigned in one call for the whole list, using the object type of the
                // first entry, so all entries are treated as sharing that type.
                AppServiceContext.DBService.AutoSetPrimaryKey(Context, defaultSrVatCollection.ToArray(), defaultSrVatCollection.First().DynamicObjectType);
                this.MrpDemandDimContext.MrpDelayDemandDataManage.LstReserveLinkData.AddRange(defaultSrVatCollection);
            }
            // 用新的需求创建库存分配重排队列
            List<MrpDemandContext> lstDelayNewMrpDemandRows = new List<MrpDemandContext>();
            // Each context that still holds demands seeds one new demand context for the
            // stock-allocation requeue.
            foreach (var itemRow in DelayDemandDataEntities)
            {
                if (itemRow.DemandDataEntities.Count > 0)
                {
                    // Only the first demand of the context is used, even if
                    // CreateRelativeDemandData added more.
                    lstDelayNewMrpDemandRows.Add(InitializeMrpNetCalcContext(itemRow.MrpSubstitutionData, itemRow.DemandDataEntities.FirstOrDefault()));
                }
            }
            if (!ListUtils.IsEmpty(lstDelayNewMrpDemandRows))
            {
                this.MrpDemandDimContext.MrpDelayDemandDataManage.LstDelayNewMrpDemand.AddRange(lstDelayNewMrpDemandRows);
            }
        }

        /// <summary>
        /// 处理替代料需求吸收生成延期需求
        /// </summary>
        private void ProcessSubsMtrlDelayDemand(List<DynamicObject> mainItemDemandDatas)
        {
            // Walks every demand context row and keeps only plan-order demands that carry
            // substitution links, are flagged as key items and point to a loaded parent plan
            // order. The cheap checks come first and the bill lookup comes last.
            foreach (MrpDemandContext mrpDemandContextRow in MrpDemandContextRows)
            {
                //这里需求关系链，只会是替代料需求关系链
                var relationLinks = mrpDemandContextRow.MrpRelationLinkDataList.SelectMany(o => o.MrpSubstitutionDataList);
                // relationLinks is a lazy SelectMany, re-evaluated each time it is enumerated here
                // and in UpdateMainItemInfo.
                if (ListUtils.IsEmpty(relationLinks))
                {
                    continue;
                }
                var demandRowView = (DemandData)mrpDemandContextRow.DemandDataEntity;
                // Both plan-order form ids qualify, but the parent bill is always fetched under
                // PLN_PLANORDER below.
                if (demandRowView.ParentFormId_Id != "PLN_PLANORDER"
                   && demandRowView.ParentFormId_Id != "MRP_PLANORDER")
                {
                    continue;
                }

                // Rows without the key-item extension flag are skipped here and produce no delayed
                // demand.
                if (!MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView,
                        Enu_MrpDemandExtendControl.MrpDemandExtendControlModified_DelayDemandPLanOrdeKeyItem))
                {
                    continue;
                }

                if (string.IsNullOrWhiteSpace(demandRowView.ParentInterId))
                {
                    continue;
                }
                // A null result means the delay-demand manager holds no such upstream plan order,
                // so there is no row to extend.
                var planOrderView = (PlanOrderBillView)this.MrpDemandDimContext.MrpDelayDemandDataManage.GetBillData(demandRowView.ParentInterId, "PLN_PLANORDER");
                if (planOrderView == null) // 没有上游计划订单行的情况就没有下游计划订单行的【关键项目】
                {
                    continue;
                }

                bool hasDelayDemand = false;
                // hasDelayDemand turns true as soon as one item creates rows, even if other items
                // of the same row are blocked.
                foreach (var item in relationLinks)
                {
                    bool bExists = true;
                    // When the owning context carries substitution data, every substitute BOM
                    // entry in it must resolve to a loaded material. A single missing material
                    // blocks this substitution item.
                    if (!ObjectUtils.IsNullOrEmpty(item.OwnerContext) &&
                       !ObjectUtils.IsNullOrEmpty(item.OwnerContext.OwnerContext)
                        && !ListUtils.IsEmpty(item.OwnerContext.OwnerContext.SubstitutionDataObjects))
                    {
                        foreach (var dicItem in item.OwnerContext.OwnerContext.SubstitutionDataObjects.Values)
                        {
                            foreach (var dicItemRow in dicItem)
                            {
                                // A missing MATERIALIDCHILD_Id reads as 0, and that id then fails
                                // the material lookup and blocks the item.
                                long materialID = DataEntityExtend.GetDynamicValue(dicItemRow.Value, "MATERIALIDCHILD_Id", 0L);
                                DynamicObject materialOBJ = MrpGlobalDataContext.MaterialDataObject(materialID);
                                if (ObjectUtils.IsNullOrEmpty(materialOBJ))
                                {
                                    bExists = false;
                                    break;
                                }
                            }
                            if (!bExists)
                            {
                                break;
                            }
                        }
                    }
                    // Each item that passes creates a key substitute row plus its non-key rows.
                    // Items that fail are skipped, and the remaining items still run.
                    if (bExists)
                    {
                        hasDelayDemand = true;
                        CreateMrpDelayDemandData(item, planOrderView);
                    }
                }

                // These follow-ups run once per demand row, after all of its substitution items
                // were applied, so row numbering, main-item quantities and link balancing see
                // every inserted row.
                if (hasDelayDemand)
                {
                    // The plan order is added once for each qualifying demand row that reaches it.
                    ParentPlanOrderItems.Add(planOrderView);

                    // 重新生成计划单行：调整层级编码等信息
                    RebuildPLBomEntryInfo(planOrderView);

                    // 更新主项信息
                    UpdateMainItemInfo(mrpDemandContextRow, relationLinks, planOrderView);

                    // The raw demand object is kept so OnExecuteSubLogicUnit can republish it with
                    // the quantities UpdateMainItemInfo just wrote.
                    mainItemDemandDatas.Add(mrpDemandContextRow.DemandDataEntity);

                    // 更新父项信息回写ID
                    planOrderView.ComputeId = this.MrpGlobalDataContext.ComputeId;
                    // Runs after UpdateMainItemInfo, so the substitute links are rebalanced
                    // against the main-item quantities just recalculated.
                    UpdateSubsReserveLinkAfter(mrpDemandContextRow, planOrderView);
                }
            }
        }

        /// <summary>
        /// 生成顶层销售或独需的父件BOM，产生的替代料需求的其中一条所对应的延期需求创建对象
        /// </summary>
        /// <param name="mrpDemandData"></param>
        /// <param name="planOrderData"></param>
        protected override void CreateMrpDelayDemandData(object mrpDemandData, DynamicObject planOrderData)
        {
            // 每个替代料需求，都会有一个生成延期需求对象
            var mrpSubstitutionData = mrpDemandData as MrpSubstitutionData;
            // One delay context per substitution item, holding the plan order, the item and the
            // item's own reserve link. PLBomEntryDataEntity is not set here; it is assigned once
            // the row exists.
            MrpDelayDemandContext mrpDelayDemandContext = new MrpDelayDemandContext()
            {
                PlanOrderDataEntity = planOrderData,
                ReserveLinkDataEntity = mrpSubstitutionData.ReserveLinkDataEntity,
                MrpSubstitutionData = mrpSubstitutionData
            };
            // Registered before its row exists. The row is assigned only after
            // RemoveExistsDemandData runs, so that clear cannot wipe the demands this context is
            // about to receive.
            this.AddDelayDemandData(mrpDelayDemandContext);

            // 一条替代料需求，对应一条能延期的计划订单行
            CreateKeySubsMtrlPLBomEntryData(mrpDelayDemandContext);
        }

        /// <summary>
        /// 关键替代料：一定要生成一条计划订单行
        /// </summary>
        /// <param name="mrpDelayDemandContext"></param>
        protected virtual void CreateKeySubsMtrlPLBomEntryData(MrpDelayDemandContext mrpDelayDemandContext)
        {
            // 具体这一个替代料需求，替代了哪一个主料，亦或加了一个料
            var mrpSubstitutionData = mrpDelayDemandContext.MrpSubstitutionData;
            // The substitution's owner-of-owner context is the main item's demand row. Its
            // RelationEntryId identifies the main item's plan-order row, from which the substitute
            // row is cloned.
            var ownerDemandContextRow = mrpSubstitutionData.OwnerContext.OwnerContext;
            DemandData demandRowView = (DemandData)ownerDemandContextRow.DemandDataEntity;
            PlanOrderBillView planOrderDataView = ((PlanOrderBillView)mrpDelayDemandContext.PlanOrderDataEntity);
            // Matches the main item's plan-order row by comparing its Id, as text, with the
            // demand's RelationEntryId.
            var relationPLebomentryRow = planOrderDataView.PLBOMENTRYList.ToArray().FirstOrDefault(o => (o.Id.ToString() == demandRowView.RelationEntryId));
            // mainItemBomEntryView is the main item's BOM entry and drives the factor rescaling;
            // subsItemBomEntryView is the substitute's entry and only feeds the material lookup.
            var mainItemBomEntryView = (TreeEntity)ownerDemandContextRow.MainMtrlSubsDataInfo.BomEntryRow;
            var subsItemBomEntryView = (TreeEntity)mrpSubstitutionData.SubsMtrlDataInfo.BomEntryRow;
            var defaultLinkData = (ReserveLinkView)mrpSubstitutionData.ReserveLinkDataEntity;
            // The substitute's material decides below whether the need quantity or the standard
            // quantity sizes its demand.
            MaterialData subItemMaterialRowView = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(subsItemBomEntryView.MATERIALIDCHILD_Id);

            // 构造出需求重排替代料计划单行信息
            var subsKeyItemPLBomEntryView = (PLBOMENTRY)CreatePLBomEntryRow(relationPLebomentryRow.DataEntity, mrpSubstitutionData.SubsMtrlDataInfo);
            // 替代组使用父项计划单行上设置的替代组
            subsKeyItemPLBomEntryView.ReplaceGroup = relationPLebomentryRow.ReplaceGroup;

            // FBASENUMERATOR 调整到主项的因子，为了和用量一致
            // FBASEDENOMINATOR 调整到主项的因子，为了和用量一致
            // FNUMERATOR  调整到主项的因子，为了和用量一致
            // FDENOMINATOR 调整到主项的因子，为了和用量一致

            // 按主项计划单行信息 来修改替代料计划单行的相应信息 
            // NOTE：替代优先级和替代策略已经替换为替代料bom上的替代优先级与替代策略。
            // a.	替代优先级由高到低：替代料BOM分录替代优先级>替代料组基础资料替代优先级>物料ERP档案替代优先级（暂未考虑替代组档案替代优先级）
            // b.	替代策略同上一致。
            if (MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView,
                 Enu_MrpDemandExtendControl.MrpDemandExtendControlModified_DelayDemandModifiedPlanOrderInfo))
            {
                // With the modified-plan-order-info flag set, the factors are always rescaled to
                // the main item row.
                ModifySubsKeyItemPLBomEntryView(subsKeyItemPLBomEntryView, relationPLebomentryRow, mainItemBomEntryView);
            }
            //替代料上BOM
            else
            {
                // Otherwise, rescaling happens when the main BOM entry's parent unit differs from
                // the plan order unit. It also happens when virtual items need no demand and the
                // row path holds more than one entry id.
                if (mainItemBomEntryView.DataEntity.Parent != null)
                {
                    long MtrlUnitID = (mainItemBomEntryView.DataEntity.Parent as DynamicObject).GetDynamicValue("FUNITID_Id", 0L);
                    // The unit is read from the BOM entry's parent object under FUNITID_Id and
                    // reads as 0 when absent.
                    if (MtrlUnitID != planOrderDataView.UnitID_Id)
                    {
                        //按替代料上BOM给出的单位，重新计算替代料上BOM聚合视图的 用量、因子、分子、分母
                        ModifySubsKeyItemPLBomEntryView(subsKeyItemPLBomEntryView, relationPLebomentryRow, mainItemBomEntryView);
                    }
                }
                //虚拟件不需要需求
                if (this.MrpGlobalDataContext.VirtualMtrlNoDemand == true)
                {
                    // A comma in PathEntryId means the path holds two or more entry ids, for
                    // example "101,205"; single-id paths are left as they are.
                    if (subsKeyItemPLBomEntryView.PathEntryId.Contains(","))
                    {
                        ModifySubsKeyItemPLBomEntryView(subsKeyItemPLBomEntryView, relationPLebomentryRow, mainItemBomEntryView);
                    }
                }
            }

            // 计算非主项的宿主计划单行的数量 
            // 替代料BASEMUSTQTY=MIN(计划单BASENEEDQTY,用量替代以前的关联总需求*替代料因子*分子/分母）
            // 按接口传递过来的关联关系所需的基本数量 或者 发生的基本量
            RecalcPLBomEntryQtyField(mrpSubstitutionData.OwnerContext.OwnerContext, subsKeyItemPLBomEntryView,
                relationPLebomentryRow,
                mrpSubstitutionData.BaseWriteOffQty, mrpSubstitutionData.BaseWriteOffBySubActQty);

            //设置替代料单位用量【计划单】
            //开发P201-1严谨判断替代料基于主料本级用量时的计算逻辑
            subsKeyItemPLBomEntryView.MaterialType = ((int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMMaterialType.Replace).ToString("D");

            #region 合并替代料需求到计划订单行
            // An existing Replace-type row with the same path and BOM entry is reused rather than
            // adding a second row for the same substitute. The new row is not in the list yet, so
            // it cannot match itself.
            var existsSubPlbomEntry = FindExistsSubPlbomEntry(planOrderDataView, subsKeyItemPLBomEntryView);
            if (existsSubPlbomEntry != null)
            {
                //替代料计划单行已经存在
                MegerPlBomentryQty(mrpSubstitutionData, existsSubPlbomEntry, subsKeyItemPLBomEntryView);

                // NOTE：计划单行的替代组视作一个整体,要分别设置每个计划单行对应  的替代组
                // NOTE：可以按宿主来设置替换部件的替换组，就是同一个宿主相同的替换组
                RecalcPLBomEntryUseRate(existsSubPlbomEntry, planOrderDataView);

                //订单、工单和不存在的负库存预留失败，由于处理过分配所以1出2入本级用量当发生变化时需要修改供给关系链和预留关系链
                //删除在延期的时候创建的关系链，使用计划订单行计算后平衡的下阶供需关系链
                //删除需求
                RemoveExistsDemandData(existsSubPlbomEntry);

                // 构造延期需求[强制要创建]
                mrpDelayDemandContext.PLBomEntryDataEntity = existsSubPlbomEntry;

                // The new demand covers the whole merged row: the need quantity when the
                // substitute material counts scrap, and the standard quantity otherwise.
                var needDateEntry = subItemMaterialRowView.CsdScrap ? existsSubPlbomEntry.BaseNeedQty : existsSubPlbomEntry.BaseStdQty;
                this.CreateRelativeDemandData(ownerDemandContextRow, mrpDelayDemandContext, needDateEntry);

                // From here on, the merged row stands in for the new one, so the reserve link and
                // the non-key rows below refer to the row that is actually in the plan order.
                subsKeyItemPLBomEntryView = existsSubPlbomEntry;
            }
            else
            {
                // Use rate is computed before insertion. The row then goes right after the main
                // item row, or at the end when that row is not in the list.
                RecalcPLBomEntryUseRate(subsKeyItemPLBomEntryView, planOrderDataView);

                // 把生成的计划单行插入到合适的位置
                InsertSubPlbomEntryAfterMainItem(planOrderDataView, relationPLebomentryRow, subsKeyItemPLBomEntryView);

                // 构造延期需求[强制要创建]
                mrpDelayDemandContext.PLBomEntryDataEntity = subsKeyItemPLBomEntryView;

                // Same quantity choice as in the merge branch, applied to the new row's own
                // quantities.
                var needDateEntry = subItemMaterialRowView.CsdScrap ? subsKeyItemPLBomEntryView.BaseNeedQty : subsKeyItemPLBomEntryView.BaseStdQty;
                // 为该替代料创建一个需求对象，其日期是延期后的日期，来自主项所在需求
                this.CreateRelativeDemandData(ownerDemandContextRow, mrpDelayDemandContext, needDateEntry);
            }

            // Fills the substitution's own reserve link from whichever row ended up in the plan
            // order.
            UpdateSubsReserveLinkData(mrpSubstitutionData, planOrderDataView, subsKeyItemPLBomEntryView);
            #endregion

            // 去创建非关键替代料需求
            CreateNonKeySubsMtrlPLBomEntryData(mrpSubstitutionData, mrpDelayDemandContext, subsKeyItemPLBomEntryView, relationPLebomentryRow);
        }

        /// <summary>
        /// 创建非关键替代料计划单行
        /// </summary>
        /// <param name="mrpSubstitutionData"></param>
        /// <param name="mrpDelayDemandContext"></param>
        /// <param name="subsKeyItemPLBomEntryView"></param>
        /// <param name="mainItemEntryView"></param>
        protected virtual void CreateNonKeySubsMtrlPLBomEntryData(MrpSubstitutionData mrpSubstitutionData,
            MrpDelayDemandContext mrpDelayDemandContext,
            PlanOrderBillView.PLBOMENTRY subsKeyItemPLBomEntryView,
            PlanOrderBillView.PLBOMENTRY mainItemEntryView)
        {
            // Builds one non-key row per substitute BOM entry in the key substitute's group. Each
            // row is cloned from the key substitute row and sized from its quantities.
            var planOrderView = ((PlanOrderBillView)mrpDelayDemandContext.PlanOrderDataEntity);
            var nonKeysubBomEntryView = (TreeEntity)mrpSubstitutionData.SubsMtrlDataInfo.BomEntryRow;
            var nonKeysubdetailRowView = (BOMCHILDLOTBASEDQTY)mrpSubstitutionData.SubsMtrlDataInfo.BomEntryDetailRow;
            MaterialData nonkeymaterialRowView = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(nonKeysubBomEntryView.MATERIALIDCHILD_Id);
            var nonKeySubsItemReserveDataView = (ReserveLinkView)mrpSubstitutionData.ReserveLinkDataEntity;
            // All substitute BOM entries of the owning demand context are grouped by
            // BomEntryEqual. The group matching the key substitute's entry, looked up with false
            // as the second argument, supplies the entries processed below. With no match the list
            // stays empty and nothing is created.
            Dictionary<BomEntryEqual, IGrouping<BomEntryEqual,DynamicObject>> dicDynamicObjectGroups = mrpSubstitutionData.OwnerContext.OwnerContext.SubstitutionDataObjects.Values.SelectMany(p => p.Values).GroupBy(o => new BomEntryEqual((TreeEntity)o)).ToDictionary(o => o.Key);
            List<DynamicObject> lstSubsBomEntryView = new List<DynamicObject>();
            if (dicDynamicObjectGroups .TryGetValue (new BomEntryEqual (nonKeysubBomEntryView ,false),out IGrouping<BomEntryEqual,DynamicObject> value))
            {
                lstSubsBomEntryView = value.ToList<DynamicObject>();
            } 

            int index = 0;
            foreach (var subsMtrlBomEntry in lstSubsBomEntryView)
            {
                var subBomEntryView = (TreeEntity)subsMtrlBomEntry;
                index++;
                // Wraps the BOM entry with the substitution's BaseParentNeedQty as input for
                // CreatePLBomEntryRow.
                var subsMtrlEntryData = new MrpBomEntryExtInfo(subsMtrlBomEntry, mrpSubstitutionData.SubsMtrlDataInfo.BaseParentNeedQty);

                MaterialData subMaterialRowView = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(subBomEntryView.MATERIALIDCHILD_Id);

                // Each non-key row gets its own delay context sharing the plan order and
                // substitution data; its reserve link is attached at the end of the iteration.
                MrpDelayDemandContext delayDemandContext = new MrpDelayDemandContext()
                {
                    PlanOrderDataEntity = mrpDelayDemandContext.PlanOrderDataEntity,
                    MrpSubstitutionData = mrpSubstitutionData,
                };
                this.AddDelayDemandData(delayDemandContext);

                // Cloned from the key substitute row and given its replace group, so key and
                // non-key rows stay in one group.
                var newPLbomentryRow = (PLBOMENTRY)this.CreatePLBomEntryRow(subsKeyItemPLBomEntryView.DataEntity, subsMtrlEntryData);
                // 替代组使用父项计划单行上设置的替代组
                newPLbomentryRow.ReplaceGroup = subsKeyItemPLBomEntryView.ReplaceGroup;

                // 按主项计划单行信息 来修改替代料计划单行的相应信息 
                // NOTE：替代优先级和替代策略已经替换为替代料bom上的替代优先级与替代策略。
                // a.	替代优先级由高到低：替代料BOM分录替代优先级>替代料组基础资料替代优先级>物料ERP档案替代优先级（暂未考虑替代组档案替代优先级）
                // b.	替代策略同上一致。

                var demandRowView = (DemandData)mrpSubstitutionData.OwnerContext.OwnerContext.DemandDataEntity;
                if (MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView,
                     Enu_MrpDemandExtendControl.MrpDemandExtendControlModified_DelayDemandModifiedPlanOrderInfo))
                {
                    // Rescaling here uses the key substitute row and the key substitute's BOM
                    // entry, not the current entry. This holds for the flag and for the unit and
                    // path checks below.
                    ModifySubsKeyItemPLBomEntryView(newPLbomentryRow, subsKeyItemPLBomEntryView, nonKeysubBomEntryView);
                }
                else
                {
                    if (nonKeysubBomEntryView.DataEntity.Parent != null)
                    {
                        long MtrlUnitID = (nonKeysubBomEntryView.DataEntity.Parent as DynamicObject).GetDynamicValue("FUNITID_Id", 0L);
                        // The unit test compares the key substitute BOM entry's parent unit with
                        // the plan order unit.
                        if (MtrlUnitID != planOrderView.UnitID_Id)
                        {
                            //按替代料上BOM给出的单位，重新计算替代料上BOM聚合视图的 用量、因子、分子、分母
                            ModifySubsKeyItemPLBomEntryView(newPLbomentryRow, subsKeyItemPLBomEntryView, nonKeysubBomEntryView);
                        }
                    }
                    //虚拟件不需要需求
                    if (this.MrpGlobalDataContext.VirtualMtrlNoDemand == true)
                    {
                        if (subsKeyItemPLBomEntryView.PathEntryId.Contains(","))
                        {
                            ModifySubsKeyItemPLBomEntryView(newPLbomentryRow, subsKeyItemPLBomEntryView, nonKeysubBomEntryView);
                        }
                    }
                }

                // Marks the row as non-key; RecalcPLBomEntryQtyByMainQty then derives its
                // quantities from the key row.
                newPLbomentryRow.IsKeyItem = false;

                // 计算非主项的宿主计划单行的数量 
                // 替代料BASEMUSTQTY=MIN(计划单BASENEEDQTY,用量替代以前的关联总需求*替代料因子*分子/分母）
                // 按接口传递过来的关联关系所需的基本数量 或者 发生的基本量
                RecalcPLBomEntryQtyByMainQty(mrpSubstitutionData.OwnerContext.OwnerContext, newPLbomentryRow, subsKeyItemPLBomEntryView);

                //设置替代料单位用量【计划单】
                //开发P201-1严谨判断替代料基于主料本级用量时的计算逻辑
                newPLbomentryRow.MaterialType = ((int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMMaterialType.Replace).ToString("D");
                // Use rate is copied straight from the key row rather than recalculated.
                newPLbomentryRow.UseRate = subsKeyItemPLBomEntryView.UseRate;

                #region 合并替代料需求到计划订单行
                // The same path-and-BOM-entry reuse as for the key row, but here the quantities
                // are overwritten rather than added.
                PLBOMENTRY existsSubsBomViewRow = this.FindExistsSubPlbomEntry(planOrderView, newPLbomentryRow);
                if (existsSubsBomViewRow != null)
                {
                    //替代料计划单行已经存在
                    existsSubsBomViewRow.BaseStdQty = newPLbomentryRow.BaseStdQty;
                    existsSubsBomViewRow.BaseNeedQty = newPLbomentryRow.BaseNeedQty;
                    existsSubsBomViewRow.BaseMustQty = newPLbomentryRow.BaseMustQty;
                    // Takes the use rate of the key row actually placed in the plan order; after a
                    // merge, that is the existing row.
                    existsSubsBomViewRow.UseRate = ((MrpPlanOrderBillView.PLBOMENTRY)mrpDelayDemandContext.PLBomEntryDataEntity).UseRate;

                    //订单、工单和不存在的负库存预留失败，由于处理过分配所以1出2入本级用量当发生变化时需要修改供给关系链和预留关系链
                    //删除在延期的时候创建的关系链，使用计划订单行计算后平衡的下阶供需关系链
                    RemoveExistsDemandData(existsSubsBomViewRow);

                    // 构造延期需求[强制要创建]
                    delayDemandContext.PLBomEntryDataEntity = existsSubsBomViewRow;

                    // Demand is sized from the quantities just copied onto the existing row, using
                    // the scrap flag of the current entry's material.
                    var needDateEntry = subMaterialRowView.CsdScrap ? existsSubsBomViewRow.BaseNeedQty : existsSubsBomViewRow.BaseStdQty;
                    this.CreateRelativeDemandData(mrpSubstitutionData.OwnerContext.OwnerContext, delayDemandContext, needDateEntry);
                    // As with the key row, the existing row replaces the new one for the reserve
                    // link below.
                    newPLbomentryRow = existsSubsBomViewRow;
                }
                else
                {
                    // 将替代料计划单行信息插入到计划单对象中去
                    InsertSubPlbomEntryAfterMainItem(planOrderView, subsKeyItemPLBomEntryView, newPLbomentryRow);

                    // 构造出新的需求
                    delayDemandContext.PLBomEntryDataEntity = newPLbomentryRow;

                    // Each non-key row is inserted directly after the key row, so with non-key
                    // entries A then B the order becomes key, B, A.
                    var needDateEntry = subMaterialRowView.CsdScrap ? newPLbomentryRow.BaseNeedQty : newPLbomentryRow.BaseStdQty;

                    // 为该替代料创建一个需求对象，其日期是延期后的日期，来自主项所在需求
                    this.CreateRelativeDemandData(mrpSubstitutionData.OwnerContext.OwnerContext, delayDemandContext, needDateEntry);
                }
                #endregion

                // A fresh reserve link of the same object type as the substitution's link. It is
                // filled below and then held by this non-key context.
                DynamicObject subsReserveView = mrpSubstitutionData.ReserveLinkDataEntity.DynamicObjectType.CreateInstance() as DynamicObject;
                UpdateNoKeySubsReserveLinkData(mrpSubstitutionData, (MrpReserveLinkView)subsReserveView, (MrpPlanOrderBillView)mrpDelayDemandContext.PlanOrderDataEntity, newPLbomentryRow);

                delayDemandContext.ReserveLinkDataEntity = subsReserveView;
            } 
        }

        /// <summary>
        /// 更新主项信息
        /// </summary>
        /// <param name="mrpDemandContextRow">Mrp计算行需求执行行上下文</param>
        /// <param name="mrpSubstitutionDataItems">替代料数据集合</param>
        /// <param name="planOrderDataView">计划订单行</param>
        protected virtual void UpdateMainItemInfo(MrpDemandContext mrpDemandContextRow,
            IEnumerable<MrpSubstitutionData> mrpSubstitutionDataItems,
            PlanOrderBillView planOrderDataView)
        {
            // Reworks the main item row of the parent plan order after substitution. It gives the
            // row and its substitutes a fresh replace group, recalculates quantities and
            // rebalances the row's reserve links. It then resizes the substitute rows, their
            // demands and their child links.
            PlanOrderBillView.PLBOMENTRY mainItemEntryRow = planOrderDataView.PLBOMENTRYList
                .ToArray().FirstOrDefault(o => o.Id.ToString() == ((DemandData)mrpDemandContextRow.DemandDataEntity).RelationEntryId);
            // materialRowView is the main item's material; its scrap flag sizes the main demand
            // and feeds GetChildQtyByMain.
            var materialRowView = (MaterialData)mrpDemandContextRow.MaterialDataEntity;
            var subBomEntryView = (TreeEntity)mrpDemandContextRow.MainMtrlSubsDataInfo.BomEntryRow;
            var subdetailRowView = (BOMCHILDLOTBASEDQTY)mrpDemandContextRow.MainMtrlSubsDataInfo.BomEntryDetailRow;
            decimal lotBaseFixScrapQty = subdetailRowView != null ? subdetailRowView.BASEFIXSCRAPQTYLOT : subBomEntryView.BaseFixscrapQty;
            decimal lotFixScrapQty = subdetailRowView != null ? subdetailRowView.FIXSCRAPQTYLOT : subBomEntryView.FIXSCRAPQTY;
            // The new group is the largest group on the order plus the main row's own group; for
            // example, groups 1, 2 and 5 with the main row in group 2 give 7.
            var ReplaceGroup = planOrderDataView.PLBOMENTRYList.Max(m => m.ReplaceGroup) + mainItemEntryRow.ReplaceGroup;
            //重新规划替代组，主项的替代料与主项使用同一替代组
            SetSubsItemReplaceGroup(planOrderDataView.PLBOMENTRYList, mainItemEntryRow, ReplaceGroup);
            // SetSubsItemReplaceGroup matches rows by the main row's old group, so it has to run
            // before the main row's group is overwritten here.
            mainItemEntryRow.ReplaceGroup = ReplaceGroup;
            mainItemEntryRow.ReplacePolicy = subBomEntryView.ReplacePolicy;
            mainItemEntryRow.ReplacePriority = subBomEntryView.ReplacePriority;
            mainItemEntryRow.ReplaceType = subBomEntryView.ReplaceType;

            // Quantities are taken from the main item's reserve quantities. A non-positive
            // standard quantity zeroes all three, so later steps see no requirement.
            RecalcPLBomEntryQtyByReserveQty(mrpDemandContextRow, mainItemEntryRow);
            if (mainItemEntryRow.BaseStdQty <= 0)
            {
                //替代料在性能优化的时候没有计算，会影响后续计算  
                mainItemEntryRow.BaseStdQty = mainItemEntryRow.BaseNeedQty = mainItemEntryRow.BaseMustQty = 0;
            }
            var demandRowView = (DemandData)mrpDemandContextRow.DemandDataEntity;
            // The main demand row is resized to the recalculated row in all four quantity fields:
            // the need quantity when scrap counts for the material, and the standard quantity
            // otherwise.
            demandRowView.BaseGrossQty = demandRowView.BaseDemandQty = demandRowView.BaseOrderQty = demandRowView.BaseQty =
                materialRowView.CsdScrap ? mainItemEntryRow.BaseNeedQty : mainItemEntryRow.BaseStdQty;

            // Rebalances the main item's reserve links against the new quantity before its
            // substitutes are touched.
            UpdateMainItemReserveLink(mrpDemandContextRow, mainItemEntryRow, planOrderDataView);

            List<DynamicObject> lstEntryBomSubs = new List<DynamicObject>();
            // Key of the substitute BOM entries grouped for this main entry; for example, parent
            // row R, group 3 and priority 1 give "R|3|1|0". A missing group yields an empty list.
            string key = $"{subBomEntryView.ParentRowId}|{subBomEntryView.ReplaceGroup}|{subBomEntryView.MRPPriority}|{"0"}";
            if (!MrpDemandDimContext.MrpDelayDemandDataManage.BomEntrySubInfoGroups.TryGetValue(key, out lstEntryBomSubs))
            {
                lstEntryBomSubs = new List<DynamicObject>();
            }
            // Pairs each plan-order row with the substitute BOM entry whose Id equals its
            // BOMEntryID; rows without such an entry drop out.
            var lstPLbomEntries = planOrderDataView.PLBOMENTRYList.ToList().Join(lstEntryBomSubs, o => o.BOMEntryID, o => ((TreeEntity)o).Id, (k, v) => new { PLBomEntryData = k, SubsMtrlBomEntryView = v });
            // When no row pairs up, the method returns here: no substitute demands or child links
            // are adjusted and nothing is deleted.
            if (ListUtils.IsEmpty(lstPLbomEntries))
            {
                return;
            }

            foreach (var item in lstPLbomEntries)
            {
                var plbomentryRow = item.PLBomEntryData;
                var subBomEntryRow = (TreeEntity)item.SubsMtrlBomEntryView;
                // Each substitute row is resized from the main row. It then takes the main row's
                // replace group and use rate, and the substitute entry's policy, priority and
                // type.
                RecalcPLBomEntryQtyByMainQty(mrpDemandContextRow, plbomentryRow, mainItemEntryRow);

                plbomentryRow.ReplaceGroup = ReplaceGroup;
                plbomentryRow.ReplacePolicy = subBomEntryRow.ReplacePolicy;
                plbomentryRow.ReplacePriority = subBomEntryRow.ReplacePriority;
                plbomentryRow.ReplaceType = subBomEntryRow.ReplaceType;
                // 201-1：替代料用量需从本级用量变更为总用量
                plbomentryRow.UseRate = mainItemEntryRow.UseRate;

                // A substitute with no must quantity, or a main row with no standard quantity,
                // gets all its quantities zeroed.
                if (plbomentryRow.BaseMustQty <= 0
                    || mainItemEntryRow.BaseStdQty <= 0)
                {
                    plbomentryRow.BaseStdQty = plbomentryRow.BaseNeedQty
                    = plbomentryRow.BaseMustQty = 0;
                }
            }

            MrpDemandDataContext mrpDemandDataContext = mrpDemandContextRow.OwnerDataContext as MrpDemandDataContext;
            // Flattens the owning data context's sorted queue and groups the demand contexts by
            // relation form; only plan-order related contexts can belong to the substitute rows.
            var lstDemandContextRow = mrpDemandDataContext.SortedDataQueue.SelectMany(o => o).GroupBy(o => ((DemandData)o.DemandDataEntity).RelationFormId_Id).ToDictionary(o => o.Key);
            List<MrpDemandContext> planOrderMrpDemandContexts = new List<MrpDemandContext>();
            // If there is no plan-order group, the list stays empty and the join below yields
            // nothing.
            if (lstDemandContextRow.TryGetValue ("PLN_PLANORDER", out IGrouping<string, MrpDemandContext> planOrderIGroupItem))
            {
                planOrderMrpDemandContexts = planOrderIGroupItem.ToList();
            }
            // Matches those demand contexts to the substitute rows by comparing RelationEntryId
            // with the row Id.
            var lstDistPLbomEntryRow = planOrderMrpDemandContexts.Join(lstPLbomEntries, o => ((DemandData)o.DemandDataEntity).RelationEntryId, k => k.PLBomEntryData.Id.ToString(),
                (o, k) => new
                {
                    MrpNetCalcContext = o,
                    PLBomEntryView = k.PLBomEntryData,
                    bomEntryRow = k.SubsMtrlBomEntryView
                });
            List<object> lstDeleteReserveLinkIds = new List<object>();
            foreach (var itemDemimcRow in lstDistPLbomEntryRow)
            {
                var plbomentryRow = itemDemimcRow.PLBomEntryView;
                var mrpNetCalcContextRow = itemDemimcRow.MrpNetCalcContext;
                var demandRowView1 = (DemandData)mrpNetCalcContextRow.DemandDataEntity;
                var materialRowView1 = (MaterialData)mrpNetCalcContextRow.MaterialDataEntity;
                // The substitute's demand takes the row's use rate and puts the row's need
                // quantity in all four fields, whatever the scrap setting. It is then queued in
                // ParentDelayDemandRows.
                demandRowView1.SupRate = plbomentryRow.UseRate;
                demandRowView1.BaseGrossQty = demandRowView1.BaseDemandQty = demandRowView1.BaseOrderQty = demandRowView1.BaseQty = plbomentryRow.BaseNeedQty;
                this.MrpGlobalDataContext.ParentDelayDemandRows.Add(demandRowView1);

                var parentBomEntryView = (TreeEntity)itemDemimcRow.bomEntryRow;

                // 开发P201-1：由于计算分配会修改供给关系链，所以替代料的供给关系链需要处理
                List<MrpRelationLinkData> lstMrpRelationLinkData = new List<MrpRelationLinkData>();
                // Indexed loop because links may be dropped; removal is deferred until after the
                // loop so the list is not changed while being walked.
                for (int i = 0; i < mrpNetCalcContextRow.MrpRelationLinkDataList.Count; i++)
                {
                    var item = mrpNetCalcContextRow.MrpRelationLinkDataList[i];
                    var mrpReserveLinkView = (MrpReserveLinkView)item.ReserveLinkDataEntity;
                    // Every child link of the substitute demand takes the row's use rate,
                    // including links that are dropped below.
                    mrpReserveLinkView.SupRate = plbomentryRow.UseRate;

                    // Each child link is matched to a main-item link with identical trimmed source
                    // form, bill and entry ids.
                    MrpRelationLinkData mainrelationLink = FindSrcSameReserveLink(mrpDemandContextRow.MrpRelationLinkDataList, item);
                    // With no matching main link, the child link is dropped from the context, and
                    // if it was already saved its id is queued for deletion.
                    if (mainrelationLink == null)
                    {
                        //从供给关系链可追溯到上阶的需求关系链需要对关系链删除
                        if (mrpReserveLinkView.Id > 0)
                        {
                            lstDeleteReserveLinkIds.Add(mrpReserveLinkView.Id);
                        }
                        lstMrpRelationLinkData.Add(item);
                        continue;
                    }
                    MrpReserveLinkView mainRelationReserveDataView = (MrpReserveLinkView)mainrelationLink.ReserveLinkDataEntity;

                    decimal childQty = 0;
                    // A main link with no demand gives the child link zero demand, and the child
                    // link is likewise dropped and deleted.
                    if (mainRelationReserveDataView.BaseDemandQty <= 0)
                    {
                        //异常情况计划单行的BASENEEDQTY为0，低层的关系链这块被写死需求量为0
                        mrpReserveLinkView.BaseDemandQty = 0;
                        if (mrpReserveLinkView.Id > 0)
                        {
                            lstDeleteReserveLinkIds.Add(mrpReserveLinkView.Id);
                        }
                        lstMrpRelationLinkData.Add(item);
                        continue;
                    }

                    // Child demand is derived from the main link's demand and scaled by the
                    // substitute BOM entry; the main and substitute scrap flags select the
                    // formulas.
                    childQty = GetChildQtyByMain(mainrelationLink, parentBomEntryView, materialRowView.CsdScrap, materialRowView1.CsdScrap, mainItemEntryRow);

                    var needMaterialRowView1 = (MaterialData)MrpGlobalDataContext.MaterialDataObject(mrpReserveLinkView.Material_Id);
                    // Rounded to the base unit precision of the link's own material.
                    mrpReserveLinkView.BaseDemandQty = MathUtil.Round(childQty, (int)needMaterialRowView1.BaseUnitID.Precision);
                }

                // Dropped links leave the in-memory context, but only those that had an id are
                // deleted from the database.
                lstMrpRelationLinkData.ForEach(o => mrpNetCalcContextRow.MrpRelationLinkDataList.Remove(o));
            }
            if (lstDeleteReserveLinkIds.Count > 0)
            {
                // Saved links collected above are removed from the database in one call, bypassing
                // the cache.
                MFGDataManagerUtil.DeleteDataNoCache(Context, lstDeleteReserveLinkIds.ToArray(), MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo.GetDynamicObjectType(), null);
            }
        }

        /// <summary>
        /// 更新供给信息
        /// </summary>
        /// <param name="mrpDemandContextRow"></param>
        /// <param name="mainItemEntryView"></param>
        /// <param name="planOrderDataView"></param>
        public void UpdateMainItemReserveLink(
            MrpDemandContext mrpDemandContextRow,
            PlanOrderBillView.PLBOMENTRY mainItemEntryView,
            PlanOrderBillView planOrderDataView)
        {
            // Redistributes the main row's quantity over its reserve links, using parent-supply
            // limits where known, and then moves supply between links. Nothing happens when the
            // first relation link has no reserve link object.
            if (mrpDemandContextRow.MrpRelationLinkDataList.Count > 0
                && ((MrpReserveLinkView)mrpDemandContextRow.MrpRelationLinkDataList.FirstOrDefault().ReserveLinkDataEntity) != null)
            {
                List<DynamicObject> lstSRData = mrpDemandContextRow.MrpRelationLinkDataList.Select(p => p.ReserveLinkDataEntity).ToList();
                // Loads the reference properties of all links before their values are read.
                AppServiceContext.DBService.LoadReferenceObject(this.Context, lstSRData.ToArray(), lstSRData.FirstOrDefault().DynamicObjectType, true);
                var materialRowView = (MaterialData)mrpDemandContextRow.MaterialDataEntity;

                // index counts from 1, so it equals the link count exactly at the last link.
                int index = 1;
                // Links are processed in descending SrcInterID order compared as strings, so "9"
                // comes before "10".
                var orderRsult = mrpDemandContextRow.MrpRelationLinkDataList.Select(d => d.ReserveLinkDataEntity).OrderByDescending(p => p.GetDynamicValue<string>("SrcInterID"));
                decimal nTotalQty = 0;
                decimal totalDemand = 0;
                decimal surplusQty = 0;
                // totalDemand is the main row's need quantity when scrap counts, and its standard
                // quantity otherwise; surplusQty tracks what is still unallocated.
                totalDemand = surplusQty = materialRowView.CsdScrap ? mainItemEntryView.BaseNeedQty : mainItemEntryView.BaseStdQty;
                bool bInstSupply = false;
                foreach (var itemDATa in orderRsult)
                {
                    var itemSRData = (MrpReserveLinkView)itemDATa;

                    //订单和工单生成汇总关系链
                    itemSRData.SupRate = mainItemEntryView.UseRate;
                    // Numerator and denominator come from the main row, so every link uses the
                    // main row's factors.
                    itemSRData.BaseNumerator = mainItemEntryView.BaseNumerator;
                    itemSRData.BaseDenominator = mainItemEntryView.BASEDENOMINATOR;
                    //需求没有分配完毕RQTY>0
                    if (surplusQty > 0)
                    {
                        //开发P201-1：如是上阶父件推演的供给，由子项供给关系链向上推演即可
                        decimal parentNeedQty = 0;
                        DynamicObjectCollection parentSupplyReserveInfo = null;
                        // Returns -1 when the parent bill has no supply rows, which skips the
                        // parent-limited branch below.
                        parentNeedQty = GetBaseParentQty(Context, itemSRData,out parentSupplyReserveInfo);
                        // For a link without a source form, the parent's supply that already has a
                        // source is subtracted, leaving only the parent supply this link can
                        // claim.
                        if (!ListUtils.IsEmpty(parentSupplyReserveInfo) && string.IsNullOrWhiteSpace(itemSRData.SrcFormID_Id))
                        {
                            var lstExtendParentSupply = parentSupplyReserveInfo.Where(p => !string.IsNullOrWhiteSpace(p.GetDynamicValue<string>("SrcFormId"))).ToList();
                            if (!ListUtils.IsEmpty(lstExtendParentSupply))
                            {
                                parentNeedQty -= lstExtendParentSupply.Sum(o => Convert.ToDecimal(o["BaseSupplyQty"]));
                            }
                        }

                        //开发P201-1：严谨需求关系分配的
                        if (index == mrpDemandContextRow.MrpRelationLinkDataList.Count)
                        {
                            // The last link takes whatever is still open, capped by surplusQty, so
                            // the total lands on totalDemand. Example: a total of 100 over two
                            // links, where the first gets 30, leaves 70 for the last.
                            decimal needQty = totalDemand - nTotalQty;
                            itemSRData.BaseDemandQty = needQty > surplusQty ? surplusQty : needQty;
                            nTotalQty += itemSRData.BaseDemandQty;
                        }
                        else
                        {
                            // Earlier links are limited by the open quantity and by what the
                            // parent supply expands to through the reserve-link service, using the
                            // yield rate of the first sub-head row.
                            if (parentNeedQty > 0)
                            {
                                decimal maxNeedQty = this.ExtendServiceProvider.GetService<IReserveLinkService>().
                                    GetParentExpandNeedQty(Context,
                                    parentNeedQty, itemSRData.DataEntity,
                                    planOrderDataView.PLSubHeadList.FirstOrDefault().YieldRate);
                                itemSRData.BaseDemandQty = maxNeedQty > surplusQty ? surplusQty : maxNeedQty;
                            }
                            // Also caps a link that kept its previous demand because no parent
                            // supply was found. Example: total 100, three links, parent-derived 60
                            // and 50 for the first two: the first gets 60, the second 40, the
                            // third 0.
                            itemSRData.BaseDemandQty = itemSRData.BaseDemandQty > surplusQty ? surplusQty : itemSRData.BaseDemandQty;
                            itemSRData.BaseDemandQty = MathUtil.Round(itemSRData.BaseDemandQty, (int)materialRowView.BaseUnitID.Precision);
                            nTotalQty += itemSRData.BaseDemandQty;
                        }
                    }
                    else
                    {
                        itemSRData.BaseDemandQty = 0;
                    }

                    // Flags that some link now holds more supply than demand, so supply can be
                    // released.
                    if (itemSRData.BaseDemandQty < itemSRData.EntityList.Sum(p => p.BaseSupplyQty))
                    {
                        bInstSupply = true;
                    }
                    // surplusQty is recomputed from the running total after every link, so later
                    // links see what earlier links left.
                    surplusQty = totalDemand - nTotalQty;

                    index++;
                }

                //开发P201-1：处理供给关系链后发现供给关系链大于需求关系链，那么说明主项分配改变，需要修正替代料供给关系链
                if (surplusQty > 0)
                {
                    // Open demand with releasable supply gets a new source-less link for the
                    // remaining quantity. The link is remembered with its row so its DemandEntryID
                    // can be filled later.
                    if (bInstSupply)
                    {
                        DynamicObject supplyReserveDataView = CreateNoSrciLinkData(lstSRData.FirstOrDefault(), surplusQty) as DynamicObject;
                        lstNoSrcLinkData.Add(new KeyValuePair<PLBOMENTRY, DynamicObject>(mainItemEntryView, supplyReserveDataView));
                        lstSRData.Add(supplyReserveDataView);
                        // The new ordering includes the new link, so
                        // ReallocateMainItemRreserveSuplly can move supply into it.
                        orderRsult = lstSRData.OrderByDescending(p => p.GetDynamicValue<string>("SrcInterID"));
                    }
                }
                // Moves surplus supply from over-supplied links to under-supplied ones in the
                // chosen order.
                ReallocateMainItemRreserveSuplly(orderRsult, lstSRData);
            }
        }

        /// <summary>
        /// 1）在上面的过程中，将所有当前物料、组织的相关供给信息按照申请日期逆序排列，形成一个个的供给行信息；
        /// 2）构建一个申请行集合；
        /// 3）循环将申请行集合中的申请，根据剩余需求量，从当前供给行信息中按照供给顺序依次分配，直到剩余需求量为0为止。如果还有申请，供给不分配；
        /// </summary>
        /// <param name="orderRsult"></param>
        /// <param name="lstAllReseveLink"></param>
        private void ReallocateMainItemRreserveSuplly(IOrderedEnumerable<DynamicObject> orderRsult, List<DynamicObject> lstAllReseveLink)
        {
            // Works in two phases: first every link releases the supply exceeding its demand into
            // one pool, then links in order take from that pool until their demand is covered.
            if (ListUtils.IsEmpty(orderRsult))
            {
                return;
            }

            // All links release their surplus before any allocation starts, so supply can move
            // from a later link to an earlier one.
            List<DynamicObject> lstSupply = new List<DynamicObject>();
            foreach (var itemSupply in lstAllReseveLink)
            {
                ReleaseSupplyToList((ReserveLinkView)itemSupply, ref lstSupply);
            }
            if (ListUtils.IsEmpty(lstSupply))
            {
                return;
            }
            foreach (var item in orderRsult)
            {
                MrpReserveLinkView linkData = (MrpReserveLinkView)item;
                // A link's shortfall is its demand minus the summed supply of its entries; links
                // at or above their demand take nothing.
                decimal baseDemandQty = linkData.BaseDemandQty;
                decimal baseSupplyQty = linkData.EntityList.Sum(p => p.BaseSupplyQty);

                decimal differQty = baseDemandQty - baseSupplyQty;

                if (differQty > 0)
                {
                    // Supply taken from the pool is appended to the link's Entity collection; any
                    // shortfall the pool cannot meet stays uncovered.
                    List<DynamicObject> lstConvertData = GetSupplyByDemandQty(differQty, ref lstSupply);
                    if (!ListUtils.IsEmpty(lstConvertData))
                    {
                        var dyOBJ = item["Entity"] as DynamicObjectCollection;
                        foreach (var d in lstConvertData)
                        {
                            dyOBJ.Add(d);
                        }
                    }
                }
            }
        }

        private List<DynamicObject> GetSupplyByDemandQty(decimal demandQty, ref List<DynamicObject> lstSupply)
        {
            // Greedy allocation from the front of the pool: whole entries while they fit, then a
            // clone split off the first entry that is too large. Example: demand 30 with a pool of
            // 10 and 25 takes 10 plus a clone of 20, leaving 5 in the pool.
            List<DynamicObject> lstResult = new List<DynamicObject>();
            // Zero demand or an empty pool returns an empty list without touching the pool.
            if (demandQty == 0 || ListUtils.IsEmpty(lstSupply))
            {
                return lstResult;
            }
            List<DynamicObject> lstDelete = new List<DynamicObject>();
            decimal surplusQty = demandQty;
            foreach (var supplyItem in lstSupply)
            {
                decimal supplyQty = supplyItem.GetDynamicValue<decimal>("BaseSupplyQty", 0);
                //分配量并分配没有完全分配掉关系链行的供应量
                if (supplyQty <= surplusQty)
                {
                    // Whole entries are removed from the pool after the loop, since the list
                    // cannot change while it is being enumerated.
                    lstResult.Add(supplyItem);
                    lstDelete.Add(supplyItem);
                    surplusQty -= supplyQty;
                }
                //分配量小于关系链行的供应量
                else
                {
                    // The clone takes the open quantity and the current compute id; the pool entry
                    // keeps the rest.
                    var newSupplyObj = OrmUtils.Clone(supplyItem, false, true) as DynamicObject;
                    lstResult.Add(newSupplyObj);
                    newSupplyObj["BaseSupplyQty"] = surplusQty;
                    newSupplyObj["GenerateId"] = MrpGlobalDataContext.ComputeId;
                    supplyItem["BaseSupplyQty"] = supplyQty - surplusQty;
                    surplusQty = 0;
                }
                if (surplusQty <= 0)
                {
                    break;
                }
            }
            if (!ListUtils.IsEmpty(lstDelete))
            {
                foreach (var item in lstDelete)
                {
                    lstSupply.Remove(item);
                }
            }
            return lstResult;
        }

        private void ReleaseSupplyToList(ReserveLinkView link, ref List<DynamicObject> lstSupply)
        {
            // Frees the supply a link holds above its demand. It walks the link's entries in
            // order, moving whole entries to the pool until the remaining excess fits inside one
            // entry, which is then split.
            decimal baseDemandQty = link.BaseDemandQty;
            decimal baseSupplyQty = link.EntityList.Sum(p => p.BaseSupplyQty);
            List<DynamicObject> lstFree = new List<DynamicObject>();
            // A link whose supply is at or below its demand releases nothing.
            if (baseDemandQty < baseSupplyQty)
	        {
                // needQty here is the excess to release; for example, demand 40 with entries 30
                // and 25 has an excess of 15.
                decimal needQty = baseSupplyQty - baseDemandQty;
                for (int row = 0; row < link.EntityList.Count(); row++)
                {
                    var entity = link.EntityList[row];
                    // Every visited entry is stamped with the current compute id, whether it is
                    // split or moved.
                    entity.GenerateId = MrpGlobalDataContext.ComputeId;
                    // Splitting keeps the entry in the link with a reduced quantity and sends a
                    // clone with the excess to the pool; with the 40/30/25 example, the first
                    // entry drops to 15 and a clone of 15 goes to the pool.
                    if (entity.BaseSupplyQty > needQty)
                    {
                        entity.BaseSupplyQty = entity.BaseSupplyQty - needQty;
                        var newSupplyObj = OrmUtils.Clone(entity.DataEntity, false, true) as DynamicObject;
                        newSupplyObj["BaseSupplyQty"] = needQty;
                        newSupplyObj["GenerateId"] = MrpGlobalDataContext.ComputeId;
                        lstSupply.Add(newSupplyObj);
                        needQty = 0;
                    }
                    else
                    {
                        // A whole entry is cloned into the pool and then removed from the link
                        // below. Example: demand 10 with entries 5 and 20 moves the 5 entry out
                        // and splits 10 off the 20.
                        var newSupplyObj = OrmUtils.Clone(entity.DataEntity, false, true) as DynamicObject;
                        newSupplyObj["BaseSupplyQty"] = entity.BaseSupplyQty;
                        newSupplyObj["GenerateId"] = MrpGlobalDataContext.ComputeId;
                        lstSupply.Add(newSupplyObj);
                        needQty -= entity.BaseSupplyQty;
                        lstFree.Add(entity.DataEntity);
                    }
                    if (needQty <= 0)
                    {
                        break;
                    }
                } 
            }
            // Removal goes through the link's Entity collection after the walk.
            if (!ListUtils.IsEmpty(lstFree))
            {
                var dyOBJ = link.DataEntity["Entity"] as DynamicObjectCollection;
                foreach (var item in lstFree)
                {
                    dyOBJ.Remove(item);
                }
            }
        }

        /// <summary>
        /// 更新替代料关联关系链【计划单】
        /// </summary>
        /// <param name="mrpSubstitutionData"></param>
        /// <param name="planOrderDataView"></param>
        /// <param name="subsKeyItemPLBomEntryView"></param>
        protected virtual void UpdateSubsReserveLinkData(MrpSubstitutionData mrpSubstitutionData, PlanOrderBillView planOrderDataView, PlanOrderBillView.PLBOMENTRY subsKeyItemPLBomEntryView)
        {
            // 需求关联关系链
            var dMrpDemandContextRow = mrpSubstitutionData.OwnerContext.OwnerContext;
            // Fills the key substitute's reserve link. Quantity, units, factors, scrap, ids and
            // date come from the substitute's plan-order row and the plan order itself.
            var demandRowView = (DemandData)dMrpDemandContextRow.DemandDataEntity;
            MrpReserveLinkView defaultSrcLinkView = (MrpReserveLinkView)mrpSubstitutionData.OwnerContext.ReserveLinkDataEntity;
            MrpReserveLinkView subsReserveDemandDataView = (MrpReserveLinkView)mrpSubstitutionData.ReserveLinkDataEntity;
            MaterialData materialRowView = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(subsKeyItemPLBomEntryView.MaterialIdChild_Id);
            subsReserveDemandDataView.ComputeId = MrpGlobalDataContext.ComputeId;
            // The need quantity when the substitute material counts scrap, and the standard
            // quantity otherwise.
            subsReserveDemandDataView.BaseDemandQty = materialRowView.CsdScrap ? subsKeyItemPLBomEntryView.BaseNeedQty : subsKeyItemPLBomEntryView.BaseStdQty;
            subsReserveDemandDataView.BaseDemandUnitId_Id = subsKeyItemPLBomEntryView.BaseUnitId_Id;
            subsReserveDemandDataView.BaseNumerator = subsKeyItemPLBomEntryView.BaseNumerator;
            subsReserveDemandDataView.BaseDenominator = subsKeyItemPLBomEntryView.BASEDENOMINATOR;
            subsReserveDemandDataView.BaseFixScrapQty = subsKeyItemPLBomEntryView.BaseFixScrapQTY;
            subsReserveDemandDataView.ScrapRate = subsKeyItemPLBomEntryView.ScrapRate;
            subsReserveDemandDataView.BomEntryId = subsKeyItemPLBomEntryView.BOMEntryID;
            subsReserveDemandDataView.DemandBillNO = planOrderDataView.BillNo;
            subsReserveDemandDataView.DemandDate = subsKeyItemPLBomEntryView.DemandDate;
            // The demand-side ids point at the substitute row and its plan order, tying the link
            // to the row that is actually in the order.
            subsReserveDemandDataView.DemandEntryID = subsKeyItemPLBomEntryView.Id.ToString();
            subsReserveDemandDataView.DemandFormID_Id = planOrderDataView.FFormId;
            subsReserveDemandDataView.DemandInterID = planOrderDataView.Id.ToString();
            subsReserveDemandDataView.DemandOrgID_Id = planOrderDataView.SupplyOrgId_Id;
            subsReserveDemandDataView.DosageType = subsKeyItemPLBomEntryView.DosageType;
            subsReserveDemandDataView.FFormId = "MRP_RESERVELINK";
            subsReserveDemandDataView.GenerateId = MrpGlobalDataContext.ComputeId;
            subsReserveDemandDataView.Material_Id = subsKeyItemPLBomEntryView.MaterialIdChild_Id;
            // The reserve type and the parent and source references come from the owner context's
            // link, so the substitute link carries the main item's origin.
            subsReserveDemandDataView.ReserveType = defaultSrcLinkView.ReserveType;

            // The link's SupRate follows the row's use rate.
            decimal supRate = subsKeyItemPLBomEntryView.UseRate;
            subsReserveDemandDataView.SupRate = supRate;
            subsReserveDemandDataView.ParentBillNO = defaultSrcLinkView.ParentBillNO;
            subsReserveDemandDataView.ParentEntryID = defaultSrcLinkView.ParentEntryID;
            subsReserveDemandDataView.ParentFormID_Id = defaultSrcLinkView.ParentFormID_Id;
            subsReserveDemandDataView.ParentInterID = defaultSrcLinkView.ParentInterID;
            subsReserveDemandDataView.SrcBillNo = defaultSrcLinkView.SrcBillNo;
            subsReserveDemandDataView.SrcEntryID = defaultSrcLinkView.SrcEntryID;
            subsReserveDemandDataView.SrcFormID_Id = defaultSrcLinkView.SrcFormID_Id;
            subsReserveDemandDataView.SrcInterID = defaultSrcLinkView.SrcInterID;
        }

        /// <summary>
        /// 更新替代料关联关系链【计划单】
        /// </summary>
        /// <param name="mrpDemandContextRow"></param>
        /// <param name="planOrderDataView"></param>
        protected virtual void UpdateSubsReserveLinkAfter(MrpDemandContext mrpDemandContextRow, 
            PlanOrderBillView planOrderDataView)
        {
            // Rebalances the reserve links of every delay context whose row belongs to this plan
            // order, including rows created for earlier demand rows on the same order. The
            // allocation rules are those of UpdateMainItemReserveLink.
            if (ListUtils.IsEmpty(DelayDemandDataEntities))
            {
                return;
            } 
            // Rows are checked against the plan order's raw PLBOMENTRY collection.
            DynamicObjectCollection planOrderPlbomentryRows = planOrderDataView.DataEntity["PLBOMENTRY"] as DynamicObjectCollection;
            if (ListUtils.IsEmpty(planOrderPlbomentryRows))
            {
                return;
            }

            Dictionary<DynamicObject, List<DynamicObject>> objects = new Dictionary<DynamicObject, List<DynamicObject>>();
            foreach (var dItemRow in DelayDemandDataEntities)
            {
                if (planOrderPlbomentryRows.Contains(dItemRow.PLBomEntryDataEntity))
                {
                    // SupRate is synced to the row's use rate before grouping.
                    dItemRow.ReserveLinkDataEntity["SupRate"] = dItemRow.PLBomEntryDataEntity["UseRate"];
                    List<DynamicObject> lstObjectRow = null;
                    if (objects.TryGetValue(dItemRow.PLBomEntryDataEntity, out lstObjectRow))
                    {
                        if (!lstObjectRow.Contains(dItemRow.ReserveLinkDataEntity))
                        {
                            lstObjectRow.Add(dItemRow.ReserveLinkDataEntity);
                        }
                    }
                    else
                    {
                        // Links are grouped by row, and each link is kept once per row.
                        lstObjectRow = new List<DynamicObject>();
                        lstObjectRow.Add(dItemRow.ReserveLinkDataEntity);
                        objects[dItemRow.PLBomEntryDataEntity] = lstObjectRow;
                    }
                }
            }

            if (ListUtils.IsEmpty(objects))
            {
                return;
            }

            foreach (var item in objects)
            {
                List<DynamicObject> lstAllReseveLink = item.Value.ToList();
                // Each row's links are loaded with their references and then allocated against
                // that row's quantity.
                AppServiceContext.DBService.LoadReferenceObject(this.Context,lstAllReseveLink.ToArray(), lstAllReseveLink.FirstOrDefault().DynamicObjectType, true);
                PlanOrderBillView.PLBOMENTRY entryView = (PlanOrderBillView.PLBOMENTRY)item.Key;
                var materialRowView = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(entryView.MaterialIdChild_Id);
                int index = 1;
                // The same descending string order on SrcInterID as in the main-item pass.
                var orderRsult = lstAllReseveLink.OrderByDescending(p => p.GetDynamicValue<string>("SrcInterID"));
                decimal nTotalQty = 0;
                decimal totalDemand = 0;
                decimal surplusQty = 0;
                // The total is the row's need quantity when its material counts scrap, and its
                // standard quantity otherwise.
                totalDemand = surplusQty = materialRowView.CsdScrap ? entryView.BaseNeedQty : entryView.BaseStdQty;
                bool bInstSupply = false;
                foreach (var itemDATa in orderRsult)
                {
                    var itemSRData = (MrpReserveLinkView)itemDATa;

                    //需求没有分配完毕RQTY>0
                    if (surplusQty > 0)
                    {
                        //开发P201-1：严谨需求关系分配的
                        if (index == lstAllReseveLink.Count)
                        {
                            // The last link takes the open remainder; here, unlike in the
                            // main-item pass, only the earlier links query parent supply.
                            decimal needQty = totalDemand - nTotalQty;
                            itemSRData.BaseDemandQty = needQty > surplusQty ? surplusQty : needQty;
                            nTotalQty += itemSRData.BaseDemandQty;
                        }
                        else
                        {
                            //开发P201-1：如是上阶父件推演的供给，由子项供给关系链向上推演即可
                            decimal parentNeedQty = 0;
                            DynamicObjectCollection parentSupplyReserveInfo = null;
                            // Parent supply is looked up per link and cached per parent bill by
                            // GetParentSupplyInfoFromDic.
                            parentNeedQty = GetBaseParentQty(Context, itemSRData,out parentSupplyReserveInfo);
                            if (!ListUtils.IsEmpty(parentSupplyReserveInfo) && string.IsNullOrWhiteSpace(itemSRData.SrcFormID_Id))
                            {
                                var lstExtendParentSupply = parentSupplyReserveInfo.Where(p => !string.IsNullOrWhiteSpace(p.GetDynamicValue<string>("SrcFormId"))).ToList();
                                if (!ListUtils.IsEmpty(lstExtendParentSupply))
                                {
                                    parentNeedQty -= lstExtendParentSupply.Sum(o => Convert.ToDecimal(o["BaseSupplyQty"]));
                                }
                            }

                            if (parentNeedQty > 0)
                            {
                                decimal maxNeedQty = this.ExtendServiceProvider.GetService<IReserveLinkService>().
                                    GetParentExpandNeedQty(Context,
                                    parentNeedQty, itemSRData.DataEntity,
                                    planOrderDataView.PLSubHeadList.FirstOrDefault().YieldRate);
                                // Capped by the open quantity, then rounded to the base unit
                                // precision of the row's material.
                                itemSRData.BaseDemandQty = maxNeedQty > surplusQty ? surplusQty : maxNeedQty;
                            }
                            itemSRData.BaseDemandQty = itemSRData.BaseDemandQty > surplusQty ? surplusQty : itemSRData.BaseDemandQty;
                            itemSRData.BaseDemandQty = MathUtil.Round(itemSRData.BaseDemandQty, (int)materialRowView.BaseUnitID.Precision);
                            nTotalQty += itemSRData.BaseDemandQty;
                        }
                    }
                    else
                    {
                        // Once the total is covered, the remaining links get zero demand.
                        itemSRData.BaseDemandQty = 0;
                    }

                    if (itemSRData.BaseDemandQty < itemSRData.EntityList.Sum(p => p.BaseSupplyQty))
                    {
                        bInstSupply = true;
                    }
                    surplusQty = totalDemand - nTotalQty;

                    index++;
                }
                //开发P201-1：处理供给关系链后发现供给关系链大于需求关系链，那么说明主项分配改变，需要修正替代料供给关系链
                if (surplusQty > 0)
                {
                    // A remainder with releasable supply gets a source-less link, remembered with
                    // its row for OnExecuteSubLogicUnit.
                    if (bInstSupply)
                    {
                        DynamicObject supplyReserveDataView = CreateNoSrciLinkData(lstAllReseveLink.FirstOrDefault(), surplusQty);
                        lstNoSrcLinkData.Add(new KeyValuePair<PLBOMENTRY, DynamicObject>(entryView, supplyReserveDataView));
                        lstAllReseveLink.Add(supplyReserveDataView);
                        orderRsult = lstAllReseveLink.OrderByDescending(p => p.GetDynamicValue<string>("SrcInterID"));
                    }
                }
                // Surplus supply is then moved between this row's links.
                ReallocateMainItemRreserveSuplly(orderRsult, lstAllReseveLink);
            }
        }

        /// <summary>
        /// 更新替代料关联关系链【计划单】
        /// </summary>
        /// <param name="mrpSubstitutionData"></param>
        /// <param name="noKeySubsItemReserveDataView"></param>
        /// <param name="planOrderDataView"></param>
        /// <param name="noKeySubsKeyItemPLBomEntryView"></param>
        protected virtual void UpdateNoKeySubsReserveLinkData(MrpSubstitutionData mrpSubstitutionData, MrpReserveLinkView noKeySubsItemReserveDataView, MrpPlanOrderBillView planOrderDataView, PlanOrderBillView.PLBOMENTRY noKeySubsKeyItemPLBomEntryView)
        {
            // Fills a newly created non-key reserve link. The figures come from the non-key row,
            // the SupRate from the key substitute's link, and the parent and source references
            // from the owner context's link.
            MrpReserveLinkView defaultSrcLinkView = (MrpReserveLinkView)mrpSubstitutionData.OwnerContext.ReserveLinkDataEntity;
            MaterialData materialRowView = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(noKeySubsKeyItemPLBomEntryView.MaterialIdChild_Id);
            noKeySubsItemReserveDataView.ComputeId = MrpGlobalDataContext.ComputeId;
            noKeySubsItemReserveDataView.BaseDemandQty = materialRowView.CsdScrap ? noKeySubsKeyItemPLBomEntryView.BaseNeedQty : noKeySubsKeyItemPLBomEntryView.BaseStdQty;
            noKeySubsItemReserveDataView.BaseDemandUnitId_Id = noKeySubsKeyItemPLBomEntryView.BaseUnitId_Id;
            noKeySubsItemReserveDataView.BaseDenominator = noKeySubsKeyItemPLBomEntryView.BASEDENOMINATOR;
            noKeySubsItemReserveDataView.BaseFixScrapQty = noKeySubsKeyItemPLBomEntryView.BaseFixScrapQTY;
            noKeySubsItemReserveDataView.ScrapRate = noKeySubsKeyItemPLBomEntryView.ScrapRate;
            // Unlike the key link, this link takes its reserve type from the row, not from the
            // owner link.
            noKeySubsItemReserveDataView.ReserveType = noKeySubsKeyItemPLBomEntryView.ReserveType;
            noKeySubsItemReserveDataView.BaseNumerator = noKeySubsKeyItemPLBomEntryView.BaseNumerator;
            noKeySubsItemReserveDataView.BomEntryId = noKeySubsKeyItemPLBomEntryView.BOMEntryID;
            noKeySubsItemReserveDataView.DemandBillNO = planOrderDataView.BillNo;
            noKeySubsItemReserveDataView.DemandDate = noKeySubsKeyItemPLBomEntryView.DemandDate;
            // The demand-side ids refer to the non-key row and its plan order.
            noKeySubsItemReserveDataView.DemandEntryID = noKeySubsKeyItemPLBomEntryView.Id.ToString();
            noKeySubsItemReserveDataView.DemandFormID_Id = planOrderDataView.FFormId;
            noKeySubsItemReserveDataView.DemandInterID = planOrderDataView.Id.ToString();
            noKeySubsItemReserveDataView.DemandOrgID_Id = planOrderDataView.SupplyOrgId_Id;
            noKeySubsItemReserveDataView.DosageType = noKeySubsKeyItemPLBomEntryView.DosageType;
            noKeySubsItemReserveDataView.FFormId = "MRP_RESERVELINK";
            noKeySubsItemReserveDataView.GenerateId = MrpGlobalDataContext.ComputeId;
            noKeySubsItemReserveDataView.ComputeId = MrpGlobalDataContext.ComputeId;
            noKeySubsItemReserveDataView.Material_Id = noKeySubsKeyItemPLBomEntryView.MaterialIdChild_Id;

            // SupRate is the key substitute link's rate, so key and non-key links share it.
            var copySubReserveDataView = (MrpReserveLinkView)mrpSubstitutionData.ReserveLinkDataEntity;
            decimal supRate = copySubReserveDataView.SupRate;
            noKeySubsItemReserveDataView.SupRate = supRate;

            noKeySubsItemReserveDataView.ParentBillNO = defaultSrcLinkView.ParentBillNO;
            noKeySubsItemReserveDataView.ParentEntryID = defaultSrcLinkView.ParentEntryID;
            noKeySubsItemReserveDataView.ParentFormID_Id = defaultSrcLinkView.ParentFormID_Id;
            noKeySubsItemReserveDataView.ParentInterID = defaultSrcLinkView.ParentInterID;
            noKeySubsItemReserveDataView.SrcBillNo = defaultSrcLinkView.SrcBillNo;
            noKeySubsItemReserveDataView.SrcEntryID = defaultSrcLinkView.SrcEntryID;
            noKeySubsItemReserveDataView.SrcFormID_Id = defaultSrcLinkView.SrcFormID_Id;
            noKeySubsItemReserveDataView.SrcInterID = defaultSrcLinkView.SrcInterID;
        }

        #region Helper
        /// <summary>
        /// 创建一个需求对象，其日期是延期后的日期
        /// </summary>
        /// <param name="demandContextRow"></param>
        /// <param name="mrpDelayDemandContext"></param>
        /// <param name="dOrderQty">发生的数量</param>
        /// <param name="releaseType"></param>
        protected virtual void CreateRelativeDemandData(MrpDemandContext demandContextRow,
            MrpDelayDemandContext mrpDelayDemandContext,
            decimal dOrderQty,
            Enu_ReleaseType? releaseType = null)
        {
            // Creates one demand for a substitute row through MrpNetCalcUtil with the given
            // quantity and copies the main demand's source references onto it. It stamps the data
            // source and appends the demand to the delay context; a null result adds nothing.
            var demandRowView = (DemandData)demandContextRow.DemandDataEntity;
            var planOrderView = (PlanOrderBillView)mrpDelayDemandContext.PlanOrderDataEntity;
            var plbomentryRow = (PlanOrderBillView.PLBOMENTRY)mrpDelayDemandContext.PLBomEntryDataEntity;
            // The material is that of the row's child material, not of the main demand.
            var materialRowView = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(plbomentryRow.MaterialIdChild_Id);
            // Field values for the new demand are looked up through GetDynamicFieldValue against
            // the row's material.
            var relativeDemandRowView = (DemandData)MrpNetCalcUtil.CreateDemandDataBySubsPLBomEntry(this.ExtendServiceProvider, demandContextRow, plbomentryRow, planOrderView, dOrderQty, releaseType, (k) =>
            {
                return GetDynamicFieldValue(k, materialRowView);
            });
            if (relativeDemandRowView != null)
            {
                // Source references are copied from the main item's demand, so the substitute
                // demand traces back to the same origin.
                relativeDemandRowView.SrcFormId_Id = demandRowView.SrcFormId_Id;
                relativeDemandRowView.SrcBillNo = demandRowView.SrcBillNo;
                relativeDemandRowView.SrcInterId = demandRowView.SrcInterId;
                relativeDemandRowView.SrcEntryId = demandRowView.SrcEntryId;
                relativeDemandRowView.SrcEntrySeq = demandRowView.SrcEntrySeq;
                //上阶计划订单是本次发出，那么生成的套产生的需求就是本次发出，否则就是旧的
                if (planOrderView.ComputeId.Equals(MrpGlobalDataContext.ComputeId))
                {
                    // 'A' when the plan order's ComputeId matches this run's, and 'B' otherwise.
                    relativeDemandRowView.DataSource = 'A'.ToString();
                }
                else
                {
                    relativeDemandRowView.DataSource = 'B'.ToString();
                }
                
                // Added to the delay context, whose demands OnExecuteSubLogicUnit later stamps
                // with the row id.
                mrpDelayDemandContext.DemandDataEntities.Add(relativeDemandRowView);
                this.ClearComplextPropertyValue(relativeDemandRowView.DataEntity);
                AppServiceContext.DBService.LoadReferenceObject(Context, new DynamicObject[] { relativeDemandRowView.DataEntity }, relativeDemandRowView.DataEntity.DynamicObjectType, true);
            }
        }

        /// <summary>
        /// 根据替代料行创建一个MrpNetCalcContext，用于保存操作中间数据
        /// </summary>
        /// <param name="mrpSubstitutionData"></param>
        /// <param name="demandRow"></param>
        /// <returns></returns>
        protected virtual IxbeNo.Core.MFG.PLN.MrpEntity.MrpDemandContext InitializeMrpNetCalcContext(IxbeNo.Core.MFG.PLN.MrpEntity.MrpSubstitutionData mrpSubstitutionData,
            DynamicObject demandRow)
        {
            // Builds a fresh demand context for the requeue, holding the demand, its material and
            // an empty substitution dictionary.
            var demandRowView = (DemandData)demandRow;
            var matertialRowView = this.MrpGlobalDataContext.MaterialDataObject(demandRowView.MaterialId_Id);
            // The LLC value is taken from the main item's demand context.
            var lrpNetCalcContext = new IxbeNo.Core.MFG.PLN.MrpEntity.MrpDemandContext(mrpSubstitutionData.OwnerContext.OwnerContext.LLC)
            {
                DemandDataEntity = demandRow,
                MaterialDataEntity = matertialRowView,
                SubstitutionDataObjects = new Dictionary<string, Dictionary<string, DynamicObject>>(),
            };
            // The scrap formula comes from the LossFormula engineering parameter of the demand
            // organization and defaults to Plan.
            lrpNetCalcContext.ScrapRateType = MrpGlobalDataContext.GetSystemProfile<Enu_ScrapRateType>("MFG_EngParameter", demandRowView.DemandOrgId_Id,
                "LossFormula", Enu_ScrapRateType.Plan);
            lrpNetCalcContext.NotNeedSearchParentNeedQty = true;
            return lrpNetCalcContext;
        }

        /// <summary>
        /// 按虚拟计划单行计算应齐套数量方法
        /// </summary>
        /// <param name="planOrderDataView"></param>
        /// <param name="eScrapRateType"></param>
        /// <returns></returns>
        private decimal CsdVirtualPlBomQty(PlanOrderBillView planOrderDataView, Enu_ScrapRateType eScrapRateType)
        {
            decimal stdQty = 0m;
            foreach (var entry in planOrderDataView.PLBOMENTRYList)
            {
                var material = this.MrpGlobalDataContext.MaterialDataObject(entry.MaterialIdChild_Id);
                var materialView = (MaterialData)material;
                if (materialView.ErpClsId == ((int)Kingdee.BOS.Core.Enums.BOSEnums.Enu_MaterialType.KdXN).ToString("D"))
                {
                    if (!materialView.CsdScrap)
                    {
                        stdQty += entry.BaseStdQty * entry.BASEDENOMINATOR / entry.BaseNumerator;
                    }
                    else if (eScrapRateType == Enu_ScrapRateType.ERP)
                    {
                        var totalScrapRate = (1 - entry.ScrapRate);
                        stdQty += (entry.BaseStdQty - entry.BaseFixScrapQTY) * totalScrapRate * entry.BASEDENOMINATOR / entry.BaseNumerator;
                    }
                    else
                    {
                        var totalScrapRate = 1 + entry.ScrapRate;
                        stdQty += (entry.BaseStdQty - entry.BaseFixScrapQTY) * entry.BASEDENOMINATOR / (totalScrapRate * entry.BaseNumerator);
                    }

                    RecalcPLBomEntryUseRate(entry, planOrderDataView);
                }
            }
            return stdQty;
        }

        /// <summary>
        /// 返回分子
        /// </summary>
        /// <param name="BomEntityView"></param>
        /// <param name="dBaseQty"></param>
        /// <param name="bBaseOrNot"></param>
        /// <returns></returns>
        private decimal ReturnNumerator(TreeEntity BomEntityView, decimal dBaseQty, bool bBaseOrNot)
        {
            // Segment-lot BOM entries take the numerator of the lot range containing the quantity,
            // with the start inclusive and the end exclusive; ranges 0–100 and 100–500 put 100 in
            // the second. bBaseOrNot true selects base-unit values.
            if (BomEntityView.DOSAGETYPE == ((int)Enu_BOMDosageType.SegmentLotSize).ToString("D"))
            {
                if (!bBaseOrNot)
                {
                    return BomEntityView.BOMCHILDLOTBASEDQTYList.FirstOrDefault(o =>
                    dBaseQty >= o.BASESTARTQTY && dBaseQty < o.BASEENDQTY).NUMERATORLOT;
                }
                return BomEntityView.BOMCHILDLOTBASEDQTYList.FirstOrDefault(o =>
                    dBaseQty >= o.BASESTARTQTY && dBaseQty < o.BASEENDQTY).BASENUMERATORLOT;
            }

            if (!bBaseOrNot)
            {
                return BomEntityView.NUMERATOR;
            }
            // Entries of any other dosage type return the plain numerator or base numerator.
            return BomEntityView.BaseNumerator;
        }

        /// <summary>
        /// 返回分母
        /// </summary>
        /// <param name="BomEntityView"></param>
        /// <param name="dBaseQty"></param>
        /// <param name="bBaseOrNot"></param>
        /// <returns></returns>
        private decimal ReturnDenominator(TreeEntity BomEntityView, decimal dBaseQty, bool bBaseOrNot)
        {
            // The denominator is multiplied by the Qty of the BOM entry's parent object; for
            // example, a denominator of 2 with a parent Qty of 10 returns 20.
            var parentPlBomentry = (BomEntityView.DataEntity as DynamicObject).Parent as DynamicObject;
            decimal pBaseQty = Convert.ToDecimal(parentPlBomentry["Qty"]);

            //分母
            decimal frontValue = 0;
            if (!bBaseOrNot)
            {
                frontValue = BomEntityView.DENOMINATOR;
            }
            else
            {
                frontValue = BomEntityView.BaseDenominator;
            }

            //分批次类型单位用量用量： Ceiling（基本用量）×分子/分母，转换的时候按照上阶发生数量来限定批次条件
            if (BomEntityView.DOSAGETYPE == ((int)Enu_BOMDosageType.SegmentLotSize).ToString("D"))
            {
                //只会针对上阶计划订单行的数量，去核算用量范围
                //获取分批次分母
                // 对应分批次替代规则平衡的，需替代量正推，需求量是反推的
                if (!bBaseOrNot)
                {
                    // The lot range is chosen the same way as in ReturnNumerator.
                    frontValue = BomEntityView.BOMCHILDLOTBASEDQTYList.FirstOrDefault(o =>
                   dBaseQty >= o.BASESTARTQTY && dBaseQty < o.BASEENDQTY).DENOMINATORLOT;
                }
                else
                {
                    frontValue = BomEntityView.BOMCHILDLOTBASEDQTYList.FirstOrDefault(o =>
                dBaseQty >= o.BASESTARTQTY && dBaseQty < o.BASEENDQTY).BASEDENOMINATORLOT;
                }
            }
            frontValue *= pBaseQty;
            return frontValue;
        }

        /// <summary>
        /// 取上阶父件供给的基本数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpReserveLinkView"></param>
        /// <param name="parentSupplyReserveInfo">上阶父件的供给关系链信息</param>
        /// <returns>没有上阶供给时返回-1</returns>
        private decimal GetBaseParentQty(Context ctx, MrpReserveLinkView mrpReserveLinkView, out DynamicObjectCollection parentSupplyReserveInfo)
        {
            // Sums the parent bill's supply. When the link has a source form, only rows with the
            // same source form, bill and entry ids count, compared case-insensitively; otherwise
            // all rows count.
            DynamicObjectCollection parentSupplyInfo = GetParentSupplyInfoFromDic(Context, mrpReserveLinkView);
            parentSupplyReserveInfo = parentSupplyInfo;
            if (ListUtils.IsEmpty(parentSupplyInfo))
            {
                // -1 marks the absence of parent supply, distinct from a real sum of zero.
                return -1;
            }

            decimal parentQty = 0;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mrpReserveLinkView.SrcFormID_Id))
            {
                var lstSameSrcSupply = parentSupplyInfo.Where(p => StringUtils.EqualsIgnoreCase(p.GetDynamicValue<string>("SrcFormId"), mrpReserveLinkView.SrcFormID_Id)
                    && StringUtils.EqualsIgnoreCase(p.GetDynamicValue<string>("SrcInterId"), mrpReserveLinkView.SrcInterID)
                    && StringUtils.EqualsIgnoreCase(p.GetDynamicValue<string>("SrcEntryId"), mrpReserveLinkView.SrcEntryID));
                parentQty = lstSameSrcSupply.Sum(o => Convert.ToDecimal(o["BaseSupplyQty"]));
            }
            else
            {
                // Without a source form, the link can draw on all of the parent's supply.
                parentQty = parentSupplyInfo.Sum(o => Convert.ToDecimal(o["BaseSupplyQty"]));
            }
            return parentQty;
        }

        /// <summary>
        /// 按上阶单据取其供给关系链信息，已取过的从缓存中返回
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpReserveLinkView"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetParentSupplyInfoFromDic(Context ctx, MrpReserveLinkView mrpReserveLinkView)
        {
            DynamicObjectCollection parentSupplyInfo = null;
            // One cache entry per pair of parent form and parent bill id.
            string parentKey = mrpReserveLinkView.ParentFormID_Id + "|" + mrpReserveLinkView.ParentInterID;
            if (DicParentSupply.TryGetValue(parentKey, out parentSupplyInfo))
            {
                return parentSupplyInfo;
            }

            // The parent ids are passed as parameters rather than written into the SQL text.
            List<SqlParam> lstParams = new List<SqlParam>();
            lstParams.Add(new SqlParam("@ParentFormId", KDDbType.String, mrpReserveLinkView.ParentFormID_Id));
            lstParams.Add(new SqlParam("@ParentInterId", KDDbType.String, mrpReserveLinkView.ParentInterID));

            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select t0.fid as Id,t0.fbaseqty as BaseSupplyQty ");
            sbSql.Append(" ,t1.FPriority as Priority,t1.FReserveType as ReserveType ");
            sbSql.Append(" ,t1.FSrcFormId as SrcFormId,t1.FSrcInterId as SrcInterId ");
            sbSql.Append(" ,t1.FSrcEntryId as SrcEntryId,t1.FSrcBillNo as SrcBillNo,t0.FYieldRate as YieldRate ");
            sbSql.AppendFormat(" from {0} t0 \r\n", "T_PLN_RESERVELINKENTRY");
            sbSql.AppendFormat(" inner join {0} t1 on t0.fid=t1.fid \r\n", "T_PLN_RESERVELINK");
            sbSql.Append(" where t0.fsupplyformid= @ParentFormId ");
            sbSql.Append(" and t0.fsupplyinterid= @ParentInterId ");
            // Rows come ordered by reserve-link priority, highest first.
            sbSql.Append(" order by t1.fpriority desc \r\n");

            parentSupplyInfo = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sbSql.ToString(), lstParams.ToArray());
            // The result is cached even when it is empty.
            DicParentSupply[parentKey] = parentSupplyInfo;
            return parentSupplyInfo;
        }

        /// <summary>
        /// 清除该计划单行已创建的延期需求
        /// </summary>
        /// <param name="plbomRow"></param>
        private void RemoveExistsDemandData(PLBOMENTRY plbomRow)
        {
            // Clears, rather than removes, the demands of every delay context pointing at the
            // given row. The row's demand is then rebuilt once for the merged quantity while the
            // contexts stay registered.
            foreach (var delayDemandContext in DelayDemandDataEntities)
            {
                var plbomentryRow = (PLBOMENTRY)delayDemandContext.PLBomEntryDataEntity;
                if (plbomentryRow != null && plbomentryRow.Equals(plbomRow))
                {
                    delayDemandContext.DemandDataEntities.Clear();
                }
            }
        }

        /// <summary>
        /// 将替代料计划单行插入到主项计划单行之后
        /// </summary>
        /// <param name="planOrderDataView"></param>
        /// <param name="mainItemEntryView"></param>
        /// <param name="subsKeyItemPLBomEntryView"></param>
        private void InsertSubPlbomEntryAfterMainItem(PlanOrderBillView planOrderDataView, PLBOMENTRY mainItemEntryView, PLBOMENTRY subsKeyItemPLBomEntryView)
        {
            // IndexOf returns -1 for a missing row, and the row is then appended at the end
            // instead.
            int mainIndex = planOrderDataView.PLBOMENTRYList.IndexOf(mainItemEntryView);
            if (mainIndex >= planOrderDataView.PLBOMENTRYList.Count || mainIndex == -1)
            {
                planOrderDataView.PLBOMENTRYList.Add(subsKeyItemPLBomEntryView);
                return;
            }
            planOrderDataView.PLBOMENTRYList.Insert(mainIndex + 1, subsKeyItemPLBomEntryView);
        }

        /// <summary>
        /// 按主项计划单行调整替代料计划单行的分子、分母
        /// </summary>
        /// <param name="subsKeyItemPLBomEntryView"></param>
        /// <param name="mainItemEntryView"></param>
        /// <param name="mainItemBomEntryView"></param>
        private void ModifySubsKeyItemPLBomEntryView(PLBOMENTRY subsKeyItemPLBomEntryView, PLBOMENTRY mainItemEntryView, TreeEntity mainItemBomEntryView)
        {
            // Scales each factor by the main row's factor over the main BOM entry's factor at the
            // main row's need quantity. Example: main base numerator 3, substitute 2 and BOM base
            // numerator 1 give 6. Main denominator 10, substitute 1 and BOM denominator 1 with
            // parent Qty 5 give 2.
            subsKeyItemPLBomEntryView.BaseNumerator = mainItemEntryView.BaseNumerator * subsKeyItemPLBomEntryView.BaseNumerator
                / ReturnNumerator(mainItemBomEntryView, mainItemEntryView.BaseNeedQty, true);
            subsKeyItemPLBomEntryView.Numerator = mainItemEntryView.Numerator * subsKeyItemPLBomEntryView.Numerator
                / ReturnNumerator(mainItemBomEntryView, mainItemEntryView.BaseNeedQty, false);
            subsKeyItemPLBomEntryView.BASEDENOMINATOR = mainItemEntryView.BASEDENOMINATOR * subsKeyItemPLBomEntryView.BASEDENOMINATOR
                / ReturnDenominator(mainItemBomEntryView, mainItemEntryView.BaseNeedQty, true);
            subsKeyItemPLBomEntryView.Denominator = mainItemEntryView.Denominator * subsKeyItemPLBomEntryView.Denominator
                / ReturnDenominator(mainItemBomEntryView, mainItemEntryView.BaseNeedQty, false);
        }

        /// <summary>
        /// 同一BOM下与主项同替代组、同替代策略的替代料计划单行，统一设置为新的替代组
        /// </summary>
        /// <param name="PLBOMENTRYList"></param>
        /// <param name="mainItemEntryView"></param>
        /// <param name="replaceGroup"></param>
        private void SetSubsItemReplaceGroup(IEnumerable<PLBOMENTRY> PLBOMENTRYList, PLBOMENTRY mainItemEntryView, long replaceGroup)
        {
            // Maps each positive BOMEntryID on the order to its BOM id. Every row from the main
            // row's BOM that shares the main row's replace group and policy then moves into the
            // new group, the main row itself included.
            Dictionary<long, long> dicEntryIdBomIds = new Dictionary<long, long>();
            List<long> lstBomEntryIds = PLBOMENTRYList.Where(w => w.BOMEntryID > 0).Select(s => s.BOMEntryID).Distinct().ToList();
            if (ListUtils.IsEmpty(lstBomEntryIds))
            {
                return;
            }

            List<long> lstNoCacheEntryIds = new List<long>();
            foreach (long bomEntryId in lstBomEntryIds)
            {
                long bomId = 0;
                // Cached BOM ids from the global context are used first; only the missing entry
                // ids are queried.
                if (this.MrpGlobalDataContext.BomEntryIdBomIds.TryGetValue(bomEntryId, out bomId))
                {
                    dicEntryIdBomIds[bomEntryId] = bomId;
                }
                else
                {
                    lstNoCacheEntryIds.Add(bomEntryId);
                }
            }

            if (!ListUtils.IsEmpty(lstNoCacheEntryIds))
            {
                // The entry ids are longs, so the IN list holds only numbers; the queried pairs
                // are not written back to the global cache.
                string sql = string.Format(" SELECT FID,FENTRYID FROM T_ENG_BOMCHILD WHERE FENTRYID IN({0}) ", string.Join(",", lstNoCacheEntryIds));
                using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(Context, sql))
                {
                    while (reader.Read())
                    {
                        long entryId = Convert.ToInt64(reader["FENTRYID"]);
                        if (!dicEntryIdBomIds.Keys.Contains(entryId))
                        {
                            dicEntryIdBomIds[entryId] = Convert.ToInt64(reader["FID"]);
                        }
                    }
                }
            }

            // If no BOM id was found for the main row's entry id, nothing is regrouped.
            if (!dicEntryIdBomIds.Keys.Contains(mainItemEntryView.BOMEntryID))
            {
                return;
            }

            // Entry ids are grouped by BOM id to find all entries of the main row's BOM.
            var dicBomGroups = dicEntryIdBomIds.GroupBy(o => o.Value).ToDictionary(o => o.Key);
            long mainBomId = dicEntryIdBomIds[mainItemEntryView.BOMEntryID];
            if (!dicBomGroups.TryGetValue(mainBomId, out IGrouping<long, KeyValuePair<long, long>> bomGroup))
            {
                return;
            }

            List<long> bomSubsEntryIds = bomGroup.Select(o => o.Key).ToList();
            List<PLBOMENTRY> lstSubsEntries = PLBOMENTRYList.Where(w => w.ReplaceGroup == mainItemEntryView.ReplaceGroup
                && w.ReplacePolicy.Equals(mainItemEntryView.ReplacePolicy)
                && bomSubsEntryIds.Contains(w.BOMEntryID)).ToList();
            foreach (var subsEntry in lstSubsEntries)
            {
                subsEntry.ReplaceGroup = replaceGroup;
            }
        }

        /// <summary>
        /// 查找路径相同的已存在替代料计划单行
        /// </summary>
        /// <param name="planOrderView"></param>
        /// <param name="subPlbomentry"></param>
        /// <returns></returns>
        private PLBOMENTRY FindExistsSubPlbomEntry(PlanOrderBillView planOrderView, PLBOMENTRY subPlbomentry)
        {
            // Matches only Replace-type rows with the same path key.
            string subPathKey = GetPlbomPathKey(subPlbomentry);
            return planOrderView.PLBOMENTRYList.FirstOrDefault(p => subPathKey.Equals(GetPlbomPathKey(p))
                && p.MaterialType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMMaterialType.Replace).ToString("D"));
        }

        private string GetPlbomPathKey(PLBOMENTRY Plbomentry)
        {
            // The path followed by the BOM entry id; for example, path "101,205" and entry 330
            // give "101,205,330".
            return string.Format("{0},{1}", Plbomentry.PathEntryId, Plbomentry.BOMEntryID);
        }

        /// <summary>
        /// 合并替代料计划单行数量
        /// </summary>
        /// <param name="mrpSubstitutionData"></param>
        /// <param name="mainPlbomentry"></param>
        /// <param name="subPlbomentry"></param>
        private void MegerPlBomentryQty(MrpSubstitutionData mrpSubstitutionData, PLBOMENTRY mainPlbomentry, PLBOMENTRY subPlbomentry)
        {
            // Adds the new row's standard and need quantities to the existing row, then keeps
            // whichever figure binds.
            var ownerDemandContextRow = mrpSubstitutionData.OwnerContext.OwnerContext;
            mainPlbomentry.BaseStdQty += subPlbomentry.BaseStdQty;
            mainPlbomentry.BaseNeedQty += subPlbomentry.BaseNeedQty;
            // The need implied by the summed standard quantity is compared with the summed need.
            // If it is lower, the standard quantity is back-computed from the need; otherwise need
            // and must are recomputed from the standard quantity.
            decimal calcNeedQty = CalPlBomEntryBaseNeedQty(ownerDemandContextRow, mainPlbomentry, mainPlbomentry.BaseStdQty);
            if (calcNeedQty < mainPlbomentry.BaseNeedQty)
            {
                mainPlbomentry.BaseStdQty = CalPLBomEntryStdQty(ownerDemandContextRow, mainPlbomentry, mainPlbomentry.BaseNeedQty);
                // The must quantity follows the need when the row takes scrap, and the standard
                // quantity otherwise.
                mainPlbomentry.BaseMustQty = mainPlbomentry.IsGetScrap ? mainPlbomentry.BaseNeedQty : mainPlbomentry.BaseStdQty;
                return;
            }
            RecalcPLBomEntryNeedAndMustQty(ownerDemandContextRow, mainPlbomentry, mainPlbomentry.BaseStdQty);
        }

        /// <summary>
        /// 按来源单据查找主项中相同来源的关系链
        /// </summary>
        /// <param name="mainRelationLinks"></param>
        /// <param name="subRelationLink"></param>
        /// <returns></returns>
        private MrpRelationLinkData FindSrcSameReserveLink(IEnumerable<MrpRelationLinkData> mainRelationLinks, MrpRelationLinkData subRelationLink)
        {
            // Returns the first main link whose trimmed source form, bill and entry ids all equal
            // the child's, or null when none match.
            MrpReserveLinkView subReserveLinkView = (MrpReserveLinkView)subRelationLink.ReserveLinkDataEntity;
            foreach (var mainRelationLink in mainRelationLinks)
            {
                MrpReserveLinkView mainReserveLinkView = (MrpReserveLinkView)mainRelationLink.ReserveLinkDataEntity;
                if (mainReserveLinkView.SrcFormID_Id.Trim().Equals(subReserveLinkView.SrcFormID_Id.Trim())
                    && mainReserveLinkView.SrcInterID.Trim().Equals(subReserveLinkView.SrcInterID.Trim())
                    && mainReserveLinkView.SrcEntryID.Trim().Equals(subReserveLinkView.SrcEntryID.Trim()))
                {
                    return mainRelationLink;
                }
            }
            return null;
        }

        /// <summary>
        /// 求子项计划单行的数量
        /// </summary>
        /// <param name="mainMrpRelationLink"></param>
        /// <param name="bomEntryRow"></param>
        /// <param name="mainCsdScrap">以前主项计划单行是否应齐套管理</param>
        /// <param name="CsdScrap">当前插入子项计划单行是否应齐套管理</param>
        /// <param name="mainItemEntryView"></param>
        /// <returns></returns>
        private decimal GetChildQtyByMain(MrpRelationLinkData mainMrpRelationLink, TreeEntity bomEntryRow, bool mainCsdScrap, bool CsdScrap, PLBOMENTRY mainItemEntryView)
        {
            // Converts the main link's demand to the quantity it supports. It then applies the
            // substitute BOM entry's numerator, denominator and percent scrap rate, plus the fixed
            // scrap for scrap-counting substitutes.
            bool bWriteOffFixScrapQty = MrpNetCalcUtil.IsWriteOffFixScrapQty(mainMrpRelationLink);
            var mrpReserveLinkView = (MrpReserveLinkView)mainMrpRelationLink.ReserveLinkDataEntity;
            //1、计算主项应齐套后能维持的需求量
            //开发P201-1：替代料总用量反写会出现递归调用，调整统一公式转换
            decimal childDemandQty = MrpDSDataUtil.ConvertParentQty(mainMrpRelationLink, mrpReserveLinkView.BaseDemandQty,
                mainMrpRelationLink.OwnerContext.MainMtrlSubsDataInfo, bWriteOffFixScrapQty, mainCsdScrap);

            // Fixed scrap is added only when the substitute counts scrap.
            var csdFixscrap = CsdScrap ? bomEntryRow.BaseFixscrapQty : 0m;

            decimal frontValue = 0;
            if (!CsdScrap)
            {
                // Without scrap: quantity × numerator / denominator; for example, 100 × 2 / 1 =
                // 200.
                frontValue = childDemandQty * bomEntryRow.BaseNumerator / bomEntryRow.BaseDenominator;
            }
            else if (mainMrpRelationLink.OwnerContext.ScrapRateType == Enu_ScrapRateType.ERP)  //ERPsetting.ERP)
            {
                var totalScrapRate = (1 - ((bomEntryRow.FSCRAPRATE) / 100));
                // The ERP formula divides by (1 − rate/100): quantity 100, factor 2/1, rate 10 and
                // fixed scrap 5 give 200 / 0.9 + 5 ≈ 227.22.
                frontValue = childDemandQty * bomEntryRow.BaseNumerator / (bomEntryRow.BaseDenominator * totalScrapRate) + csdFixscrap;
            }
            else //MrpSetting.Plan
            {
                var totalScrapRate = (1 + (bomEntryRow.FSCRAPRATE) / 100);
                // The Plan formula multiplies by (1 + rate/100): the same figures give 220 + 5 =
                // 225.
                frontValue = childDemandQty * bomEntryRow.BaseNumerator * totalScrapRate / bomEntryRow.BaseDenominator + csdFixscrap;
            }

            return frontValue;
        }
        #endregion
    }
}
