/*
 * Runs the MRP net-requirement balance for each demand context. For every demand link row, the
 * base demand quantity is passed by reference through four steps in a fixed order: existing
 * reserve links, manual substitution reserve links, sorted supply rows, and reserve grabbing when
 * the schema option is on. Supplies that are consumed become reserve links, or net-demand contexts
 * when they are MRP plan orders. Surplus reserve quantities are released back onto supply rows and
 * saved. Sort strings built from the calculation schema set the supply order, and plug-in events
 * can cancel or replace it. The protected be* fields hold the current substitute material between
 * loop passes inside DoQtyBalance. Supplies that carry next-level demand are recorded only when
 * precise bill selection is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomView;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.BalanceStrategy
{
    /// <summary>
    /// 默认的净需求算法(目前M12只保留这个)
    /// </summary>
    public class DefaultNetCalc : AbstractAlgorithmStrategy
    {
        /// <summary>
        /// 递归的祾橤苁逵
        /// </summary>
        protected long beSubsMaterialId;

        /// <summary>
        /// 递归丕戗辿渺犴澧饼容侬弭ㄉ喈詹苘
        /// </summary>
        protected MrpBomEntryExtInfo beSubsMrpBomEntryExtInfo;

        /// <summary>
        /// 递归丕戗辿渺犴澧饼容侬弭ㄑ溴箐
        /// </summary>
        protected IxbeNo.Core.MFG.PLN.MrpEntity.MrpSubstitutionData beMrpSubstitutionData;

        /// <summary>
        /// 递归的螬翟沫汨邈挚晌镥カ骖罱ㄉ喈詹苘
        /// </summary>
        protected MaterialData beSubsMaterialRowView;

        /// <summary>
        /// 递归的螬翟沫汨邈挚晌内ㄑ溴箐
        /// </summary>
        protected string beDemandRowId = string.Empty;

        /// <summary>
        /// Adds no setup of its own. The be* substitution fields are cleared at the start of each
        /// DoQtyBalance call instead.
        /// </summary>
        protected override void OnInitializeSubLogicUnit()
        {
            base.OnInitializeSubLogicUnit();
        }

        /// <summary>
        /// Marks each context IsNetCaled before it is balanced. ReloadReserveLinkByGrap selects
        /// only contexts whose flag is still false, so a context handled earlier in this loop is
        /// not grabbed again.
        /// </summary>
        protected override void OnExecuteSubLogicUnit()
        {
            // 1、 储备相关数量平衡、加工委外的替代策略、粗颗粒计算
            foreach (MrpDemandContext demandContextRow in MrpDemandContextRows)
            {
                // 2、 初始化前校验重复执行预置的上下文信息
                demandContextRow.IsNetCaled = true;

                //调用净需求平衡前
                BeforeDoBalanceLogic(demandContextRow);

                // 加载已经生成的替代废单
                if (this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdSubsMtrl)
                {
                    // Runs before the link-row loop so the manual substitution reserve data exists
                    // when DoSubsManualReserveLinkBalance consumes it. It is skipped entirely when
                    // the CsdSubsMtrl option is off.
                    ReloadSubsManulReserveLinkData(demandContextRow);
                }

                // Each step below returns at once when dDemandQty is already zero or less, so
                // whatever an earlier step consumes is never offered to a later one.
                foreach (MrpRelationLinkData demandLinkRow in demandContextRow.MrpRelationLinkDataList)
                {
                    // Starts from the link's base demand quantity. Example: demand 100 with
                    // reserves of 60 leaves 40 for manual substitutes. If those cover 40,
                    // DoQtyBalance and the grabbing step do nothing.
                    decimal dDemandQty = ((MrpReserveLinkView)demandLinkRow.ReserveLinkDataEntity).BaseDemandQty;
                    // Restarts the counter that DoReserveLinkBalance uses to renumber
                    // ConsumPriority, so every link row numbers its reserves from the same
                    // starting value.
                    demandLinkRow.ResetConsumeOrder();

                    // 匹配预留行
                    DoReserveLinkBalance(demandLinkRow, ref dDemandQty);

                    // 匹配手工替代行
                    DoSubsManualReserveLinkBalance(demandLinkRow, ref dDemandQty);

                    // 供需平衡
                    DoQtyBalance(demandContextRow, demandLinkRow, ref dDemandQty);

                    // 抓取MRP预留
                    DoGrabMrpReserveLinkLogic(demandLinkRow, ref dDemandQty);
                }

                //调用净需求平衡后
                AfterDoBalanceLogic(demandContextRow);

                // 副产品、联副产品进行预留抓取
                ReloadReserveLinkByGrap(demandContextRow);
            }
        }

        /// <summary>
        /// Does nothing unless GrabReserveByPriority is set and the context has GrapIndDemandInfo
        /// entries. It looks for unflagged demand contexts whose link row source bill or demand
        /// bill key matches one of those entries. It then queries reserve links for their bills and
        /// calls GetMrpReserveLinkData once for each match.
        /// </summary>
        private void ReloadReserveLinkByGrap(MrpDemandContext demandContextRow)
        {
            if (!this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().GrabReserveByPriority ||
                    ListUtils.IsEmpty(demandContextRow.GrapIndDemandInfo))
            {
                return;
            }
            // A set of the GrapIndDemandInfo primary keys. Duplicate keys collapse, and each
            // candidate below needs only a membership test.
            HashSet<string> lstKey = new HashSet<string>();
            demandContextRow.GrapIndDemandInfo.ForEach(p => { lstKey.Add(p.GetPkKey()); });
            // Yields one item per link row, not per context. Both bill keys are built with an
            // empty fourth part, so they compare against GetPkKey values in the same format.
            var result = this.MrpDemandDimContext.MrpDemandContextRows
                .SelectMany(p => p.MrpRelationLinkDataList, (p, c) => new { p, c })
                .Where(c => c.p.IsNetCaled == false)
                .Select(c => new
                {
                    srcbill = MFGFormBusinessUtil.GetBillPkKey(Convert.ToString(c.c.ReserveLinkDataEntity["SrcFormID_Id"]),
                                                                                   Convert.ToString(c.c.ReserveLinkDataEntity["SrcInterID"]),
                                                                                   Convert.ToString(c.c.ReserveLinkDataEntity["SrcEntryID"]),
                                                                                   ""),
                    demandBill = MFGFormBusinessUtil.GetBillPkKey(Convert.ToString(c.c.ReserveLinkDataEntity["DemandFormID_Id"]),
                                                                                   Convert.ToString(c.c.ReserveLinkDataEntity["DemandInterID"]),
                                                                                   Convert.ToString(c.c.ReserveLinkDataEntity["DemandEntryID"]),
                                                                                   ""),
                    demandRow = c.p
                }).ToList();
            // Returns when no unflagged context is left, which happens when this is the last
            // context of the run.
            if (ListUtils.IsEmpty(result))
            {
                return;
            }
            // The same context can appear more than once here if several of its link rows match.
            // It is then passed to GetMrpReserveLinkData once for each occurrence.
            var dD = result.Where(p => lstKey.Contains(p.srcbill) || lstKey.Contains(p.demandBill)).Select(p => p.demandRow).ToList();
            if (ListUtils.IsEmpty(dD))
            {
                return;
            }
            // Each matched demand contributes its relation bill, plus its parent bill when it has
            // one. These bills drive both the reserve-link query and the sub order PO lookup.
            List<OriBillInfo> srcList = GetMrpBillInfo(dD.Select(p => p.DemandDataEntity).ToList());
            DynamicObject[] carryOrderLink = ExtendServiceProvider.GetService<IReserveLinkQueryService>().GetReserveLinkByLLCDemand(Context, srcList, this.MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo);
            // The option object carries the carry-order reserve links and, under the name
            // subOrderLinkPo, the sub order PO data to every GetMrpReserveLinkData call below.
            var option = AppServiceContext.CreateReserveOption(carryOrderLink.ToList());
            var subPo = MrpNetCalcUtil.GetSubOrderLinkPo(this.Context,
                srcList,
                this.ExtendServiceProvider);
            option.SetVariableValue("subOrderLinkPo", subPo);
            // Production BOM and parent date info is loaded into the option only when the run
            // simulates adjusted in-dates.
            if (this.MrpGlobalDataContext.IsSimulateAdjustWillInDate)
            {
                var dataOp = dD.Select(p => p.DemandDataEntity).ToList();
                var ppBomAndParentInfo =  MrpNetCalcUtil.GetPPBomAndParentDateInfo(this.Context, dataOp, this.ExtendServiceProvider);
                MrpNetCalcUtil.SetPPBomDateInfoToOption(ppBomAndParentInfo, option);
            }

            foreach (var item in dD)
            {
                this.ExtendServiceProvider.GetService<IReserveLinkService>().GetMrpReserveLinkData(this.Context, item, option, this.ExtendServiceProvider);
            }
        }

        /// <summary>
        /// 针对存在自消的情况重新加载手工替代的预留数据,防止清空数据的时候数据库已经被变更了
        /// </summary>
        /// <param name="demandContextRow"></param>
        private void ReloadSubsManulReserveLinkData(MrpDemandContext demandContextRow)
        {
            // Its DPlanDimKey identifies the demand's own plan dimension within
            // SubstitutionDataObjects.
            DemandData demandRowView = (DemandData)demandContextRow.DemandDataEntity;
            foreach (var srcItem in demandContextRow.SubstitutionDataObjects)
            {
                // The group keyed by the demand's own plan dimension is skipped. Only groups for
                // other plan dimensions have their manual substitution reserve data rebuilt.
                if (srcItem.Key == demandRowView.DPlanDimKey)
                {
                    continue;
                }
                foreach (var kv in srcItem.Value)
                {
                    var temp = ((TreeEntity)kv.Value);
                    // Called once for every TreeEntity in each remaining group. Each call builds
                    // manual substitution reserve data on the demand context.
                    ExtendServiceProvider.GetService<IReserveLinkService>().BuildSubsManualReserveLinkData(Context, demandContextRow, temp, ExtendServiceProvider);
                }
            }
        }

        /// <summary>
        /// 计算总计会存在供需及需求的扣减值，对扣减值所做的业务处理（产生紧急替代、需重新扣减需求量）
        /// <remarks>
        /// 该方法会重写扣减值上的需求量，因为本次平衡结果所寻得的供需有可能是经过替代后的结果，通过替代会得出该结果，但前端展示的需求量乃是经过转换后的数量，所以该处会重新计算扣减前需求量
        /// 若该结果最终无供需则应使其短缺
        /// 根据传入需求量扣减供应量实现平衡，并将相关扣减行记录到其引用分量中
        /// 通过该方法需计算到扣减END层的需求满足状态及短缺数量
        /// 以该方法一次生成一条需求与供应的引用结果
        /// </remarks>
        /// </summary>
        /// <param name="demandRow"></param>
        /// <param name="demandLinkRow"></param>
        /// <param name="dDemandQty">需求量(按照需求行单位计算而得)</param>
        protected virtual void DoQtyBalance(MrpDemandContext demandRow, MrpRelationLinkData demandLinkRow, ref decimal dDemandQty)
        {
            // A demand already met by reserves or manual substitutes gets zero shortage, and no
            // supply is consumed.
            if (dDemandQty <= 0)
            {
                demandLinkRow.BaseShortQty = 0M;
                return;
            }

            var linkRowView = (MrpReserveLinkView)demandLinkRow.ReserveLinkDataEntity;
            DemandData mainDemandRowview = (DemandData)demandLinkRow.OwnerContext.DemandDataEntity;
            MaterialData mainMaterial = (MaterialData)demandLinkRow.OwnerContext.MaterialDataEntity;
            bool bCsdSubsFixScrapQty = false;
            // Keeps the starting quantity. Later, bfirstSubs is true only while dDemandQty still
            // equals it, that is, before anything has been deducted in this call.
            decimal curGrossReqQty = dDemandQty;

            // 如果是需求物料的固定损耗，在进行单级展开的时候，需要把数量转换到基础单位，因为当前的数量都是使用替代后物料的单量
            // 如果为算强流非虚拟件则如果该替代设置子项固定损耗扣减且该项物料是被替代[直属下级物料](存在循环及多层则经过的固定损耗皆不计)则扣减供应量(该项需求量本身)
            // ，否则该项的固定损耗计到供应量(不扣减该需求)
            var tmpDemandQty = dDemandQty;
            // When fixed scrap counts, tmpDemandQty excludes it. Example: dDemandQty 105 and
            // BaseFixScrapQty 5 give tmpDemandQty 100, while dDemandQty stays 105.
            if (mainMaterial.CsdScrap)
            {
                tmpDemandQty = tmpDemandQty - demandLinkRow.BaseFixScrapQty;
                bCsdSubsFixScrapQty = true;
            }

            IReserveLinkService serv = ExtendServiceProvider.GetService<IReserveLinkService>();
            var qqueue = GetSupplyDataQueue(demandLinkRow);
            // Starts at the demand's BaseQty. Each link reduces it by the linked quantity
            // converted to standard units, and the result is stored in BaseStdQty at the end.
            decimal curActualDemandQty = mainDemandRowview.BaseQty;
            decimal decDemandQtyToStd = 0.0m;
            bool hasBalanced = false;
            bool hasDeductByDemand = false;
            bool subsReplace = true;
            TreeEntity tempSubsMaterialEntyView = null;
            MaterialData currentMaterialRow = null;
            MrpBomEntryExtInfo masterItemBomExtInfoInfo = null, targetItemBomExtInfo = null;
            IxbeNo.Core.MFG.PLN.MrpEntity.MrpSubstitutionData mrpSubSupplyData = null;
            // Clears the substitute state so that nothing carried over from the previous link
            // row's balance affects this one.
            beSubsMaterialId = 0;
            beSubsMrpBomEntryExtInfo = null;
            beMrpSubstitutionData = null;
            beSubsMaterialRowView = null;
            beDemandRowId = string.Empty;
            // Holds the main material's substitution BOM entry info. It is the conversion source
            // whenever a substitute is first applied, and the target when a substitute is dropped.
            masterItemBomExtInfoInfo = demandLinkRow.OwnerContext.MainMtrlSubsDataInfo;

            // Ends when the queue is empty or dDemandQty reaches zero. The group path can also end
            // it early once tmpDemandQty is used up.
            while (qqueue.Count > 0)
            {
                SupplyData subsSupplyRow = null;
                List<MrpReserveLinkInfo> lstMrpSubsReserveItems = null;
                decimal linkQty = 0.0m;
                // Peeks instead of dequeuing because TryGetSubsSupplyGroupInfo receives the queue
                // itself. Only the plain-supply path below dequeues this row directly.
                DynamicObject autoSelFirSupplyRow = qqueue.Peek();
                var tempSupplyRow = (SupplyData)autoSelFirSupplyRow;
                bool bCsdSubsFixScrapQty1 = false;
                // In this class the call always returns false with no group data, so every supply
                // takes the plain path. The else branch runs only through an override that returns
                // true.
                if (!TryGetSubsSupplyGroupInfo(
                    demandLinkRow,
                    qqueue,
                    tmpDemandQty,
                    ref curActualDemandQty,
                    out lstMrpSubsReserveItems,
                    out mrpSubSupplyData,
                    ref bCsdSubsFixScrapQty1,
                    subsReplace))
                {
                    // A plain supply right after a substitute group that used a different material
                    // converts the quantities back to the main material's BOM usage. It then
                    // clears the be* state and arms subsReplace, so a later group converts again
                    // from the main material.
                    if (this.beSubsMaterialId != 0 && this.beSubsMaterialId != mainMaterial.MaterialId)
                    {
                        // True while no plain supply has been deducted yet. In that case fixed
                        // scrap is taken out of tmpDemandQty again after the conversion, matching
                        // the first deduction at the start of the method.
                        bool bHasDeductByDemand = !hasDeductByDemand;
                        if (this.beSubsMrpBomEntryExtInfo != null)
                        {
                            TransDemandQty(demandLinkRow,
                                ref dDemandQty,
                                ref tmpDemandQty,
                                this.beSubsMrpBomEntryExtInfo,
                                masterItemBomExtInfoInfo,
                                bCsdSubsFixScrapQty1,
                                bHasDeductByDemand,
                                this.beSubsMaterialRowView.CsdScrap,
                                 mainMaterial.CsdScrap
                                );

                            if (bHasDeductByDemand)
                            {
                                tmpDemandQty -= demandLinkRow.BaseFixScrapQty;
                            }
                        }
                        this.beSubsMaterialId = 0;
                        this.beSubsMrpBomEntryExtInfo = null;
                        this.beMrpSubstitutionData = null;
                        this.beSubsMaterialRowView = null;
                        this.beDemandRowId = string.Empty;
                        subsReplace = true;
                    }

                    // The row is removed even when it is skipped below, so a rejected supply is
                    // never offered to this link row again.
                    qqueue.Dequeue();
                    subsSupplyRow = (SupplyData)autoSelFirSupplyRow;
                    linkQty = subsSupplyRow.BaseSupplyQty;
                    // A row is skipped when it has no quantity or fails IsValidSupplyRow, which
                    // accepts every row here. Under lot matching, a supply smaller than the whole
                    // demand is also skipped. Example: demand 50 with supplies 30 and 60 skips 30
                    // and links 60.
                    if (subsSupplyRow.BaseSupplyQty <= 0
                        || !IsValidSupplyRow(demandLinkRow,
                            subsSupplyRow)
                        // kd98661038||跨组织/跨工厂生成的供应之外的场景小于需求不匹配
                        || (mainMaterial.DSMatchByLot && subsSupplyRow.BaseSupplyQty < dDemandQty))
                    {
                        continue;
                    }

                    //校正链量
                    linkQty = linkQty > dDemandQty ? dDemandQty : linkQty;

                    // A supply that is an MRP plan order becomes a net-demand context on the
                    // owner, not a reserve link. Every other supply gets an MRP reserve link
                    // through the service.
                    if (subsSupplyRow.RelationFormId_Id.Equals("MRP_PLANORDER"))
                    {
                        CreateNetDemandContext(demandLinkRow, subsSupplyRow, linkQty);
                    }
                    else
                    {
                        serv.CreateMrpReserveLink(this.Context,
                                                  demandLinkRow,
                                                  subsSupplyRow,
                                                  linkQty,
                                                  ExtendServiceProvider);
                    }
                    RecordSupplyOfHasNextLevelDemand(subsSupplyRow);
                    // Adds the fixed scrap back once, on the first plain link only, because
                    // hasDeductByDemand is set just below. Example: tmpDemandQty 100 becomes 105,
                    // then minus a link of 30 gives 75, which matches dDemandQty 105 - 30.
                    if (bCsdSubsFixScrapQty && !hasDeductByDemand)
                    {
                        tmpDemandQty += demandLinkRow.BaseFixScrapQty;
                    }

                    tmpDemandQty = tmpDemandQty - linkQty <= 0 ? 0 : tmpDemandQty - linkQty;
                    // Converts the linked quantity to standard units with the main material's
                    // substitution info. It rounds to the base unit precision using the OnBlue
                    // round type before deducting from the standard quantity.
                    decDemandQtyToStd = MrpNetCalcUtil.RoundQty(MrpDSDataUtil.ConvertToStdQty(demandLinkRow, linkQty, demandLinkRow.OwnerContext.MainMtrlSubsDataInfo, true, mainMaterial.CsdScrap), mainMaterial.BaseUnitID.Precision, ((int)BOSEnums.Enu_RoundType.OnBlue).ToString("D"));
                    curActualDemandQty -= decDemandQtyToStd;
                    hasDeductByDemand = true;
                    // A plain link sets hasBalanced to false, so the final shortage is taken
                    // straight from dDemandQty with no conversion back from a substitute.
                    hasBalanced = false;
                }
                else
                {
                    // An empty group, or one with no substitution data, links nothing. Any
                    // substitution data it did produce is removed from the link row before the
                    // loop moves on.
                    if (ListUtils.IsEmpty<MrpReserveLinkInfo>(lstMrpSubsReserveItems) || mrpSubSupplyData == null)
                    {
                        if (mrpSubSupplyData != null)
                        {
                            demandLinkRow.MrpSubstitutionDataList.Remove(mrpSubSupplyData);
                        }
                        continue;
                    }
                    else
                    {
                        hasBalanced = true;
                        // The group's linked quantity is the total base supply of its items, and
                        // that total is deducted from the demand.
                        linkQty = lstMrpSubsReserveItems.Sum(o => o.BaseSupplyQty);
                        serv.CreateMrpSubsReserveLink(this.Context,
                                                  mrpSubSupplyData,
                                                  lstMrpSubsReserveItems,
                                                  ExtendServiceProvider);
                        RecordSupplyOfHasNextLevelDemand(lstMrpSubsReserveItems);
                        // Finds the substitute BOM entry under the peeked supply's SPlanDimKey and
                        // takes the first entry. It then builds the target BOM info from that
                        // entry and the demand's parent demand quantity.
                        tempSubsMaterialEntyView = (TreeEntity)demandLinkRow.OwnerContext.SubstitutionDataObjects[tempSupplyRow.SPlanDimKey].Values.FirstOrDefault();
                        targetItemBomExtInfo = new MrpBomEntryExtInfo(tempSubsMaterialEntyView, mainDemandRowview.BaseParentDemandQty);
                        currentMaterialRow = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(tempSubsMaterialEntyView.MATERIALIDCHILD_Id);
                        bool bfirstSubs = false;
                        if (dDemandQty == curGrossReqQty)
                        {
                            bfirstSubs = true;
                        }
                        decDemandQtyToStd = lstMrpSubsReserveItems.Sum(o => o.BaseLinkMainQty);
                        // (物料可能重新跳转后得到的物料多样)这里每次出现不同物料的替代后都需要重新计算相媪
                        if (this.beSubsMaterialId != 0 && this.beSubsMaterialId != currentMaterialRow.MaterialId)
                        {
                            subsReplace = true;
                        }

                        // Converts from the previous substitute when one is active, and from the
                        // main material otherwise. It then records the target as the new current
                        // substitute, so the next group of the same material skips conversion.
                        if (subsReplace)
                        {
                            if (this.beSubsMrpBomEntryExtInfo != null)
                            {
                                TransDemandQty(demandLinkRow,
                                   ref dDemandQty,
                                   ref tmpDemandQty,
                                   this.beSubsMrpBomEntryExtInfo,
                                   targetItemBomExtInfo,
                                   bfirstSubs,
                                   bCsdSubsFixScrapQty1,
                                   this.beSubsMaterialRowView.CsdScrap,
                                   currentMaterialRow.CsdScrap);

                                decDemandQtyToStd = MrpDSDataUtil.ConvertToStdQty(demandLinkRow, decDemandQtyToStd, masterItemBomExtInfoInfo, false, mainMaterial.CsdScrap);
                            }
                            else
                            {
                                TransDemandQty(demandLinkRow,
                                  ref dDemandQty,
                                  ref tmpDemandQty,
                                  masterItemBomExtInfoInfo,
                                  targetItemBomExtInfo,
                                  bfirstSubs,
                                  bCsdSubsFixScrapQty1,
                                  mainMaterial.CsdScrap,
                                  currentMaterialRow.CsdScrap);

                                decDemandQtyToStd = MrpDSDataUtil.ConvertToStdQty(demandLinkRow, decDemandQtyToStd, masterItemBomExtInfoInfo, false, mainMaterial.CsdScrap);
                            }

                            subsReplace = false;
                            this.beSubsMaterialId = currentMaterialRow.MaterialId;
                            this.beSubsMrpBomEntryExtInfo = targetItemBomExtInfo;
                            this.beMrpSubstitutionData = mrpSubSupplyData;
                            this.beSubsMaterialRowView = currentMaterialRow;
                            // Records the demand context's Id alongside the current substitute
                            // state.
                            this.beDemandRowId = demandRow.DemandDataEntity["Id"].ToString();
                        }

                        // The group total is taken off the standard quantity, the link's demand,
                        // and the demand's gross quantity. The demand row is then added to
                        // ParentDelayDemandRows on every group pass.
                        curActualDemandQty -= decDemandQtyToStd;
                        linkRowView.BaseDemandQty -= linkQty;

                        mainDemandRowview.BaseGrossQty -= linkQty;
                        this.MrpGlobalDataContext.ParentDelayDemandRows.Add(mainDemandRowview);

                        // 扣减完毕后同级的下一条供应是否可扣减
                        tmpDemandQty -= linkQty;
                        bCsdSubsFixScrapQty1 = false;
                        // When the demand without fixed scrap is used up, dDemandQty is reduced
                        // here and the loop breaks, which skips the general deduction below.
                        // Negative results are clamped so that both quantities end at zero.
                        if (tmpDemandQty <= 0)
                        {
                            dDemandQty -= linkQty;
                            if (dDemandQty < 0 || curActualDemandQty < 0)
                            {
                                dDemandQty = 0;
                                curActualDemandQty = 0;
                            }
                            break;
                        }
                    }
                }
                // Reached after a plain link, or after a group that left tmpDemandQty positive.
                dDemandQty -= linkQty;

                // Once the demand is fully met, the standard quantity is zeroed as well, so
                // BaseStdQty shows no outstanding demand.
                if (dDemandQty <= 0)
                {
                    curActualDemandQty = 0;
                    break;
                }
            }

            // hasBalanced reflects the last step taken. After plain links, or when nothing was
            // linked, the shortage is simply dDemandQty rounded midpoint away from zero. Example:
            // demand 100 with supplies 30 and 20 gives shortage 50.
            if (!hasBalanced)
            {
                demandLinkRow.BaseShortQty = Kingdee.BOS.MathUtil.Round(dDemandQty, (int)mainMaterial.BaseUnitID.Precision, RoundMode.MidpointAwayFromZero);
            }
            else
            {
                //扣减固定损耗
                bool bSubsFixScrapQty = false;
                // Fixed scrap enters the conversion back to the main material only when it counts
                // and no plain supply was deducted.
                if (bCsdSubsFixScrapQty && !hasDeductByDemand)
                {
                    bSubsFixScrapQty = bCsdSubsFixScrapQty;
                }

                // Converts the remaining demand from the substitute's BOM usage back to the main
                // material, rounding up at the base unit precision. When the standard quantity is
                // already zero, BaseShortQty is not set here.
                if (curActualDemandQty != 0)
                {
                    decimal dDemandQty1 = MrpNetCalcUtil.RoundQty(MrpDSDataUtil.ConvertSubsQty(demandLinkRow,
                    dDemandQty,
                    targetItemBomExtInfo,
                    masterItemBomExtInfoInfo,
                    false,
                        bSubsFixScrapQty,
                        currentMaterialRow.CsdScrap,
                        mainMaterial.CsdScrap),
                    mainMaterial.BaseUnitID.Precision,
                    ((int)BOSEnums.Enu_RoundType.Up).ToString("D"));
                    demandLinkRow.BaseShortQty = dDemandQty1;
                }

                // Gross quantity and link demand were converted to the substitute's usage during
                // the loop. They are converted back to the main material here, with the same
                // round-up.
                decimal dBaseGrossQty = mainDemandRowview.BaseGrossQty;
                dBaseGrossQty = MrpNetCalcUtil.RoundQty(MrpDSDataUtil.ConvertSubsQty(demandLinkRow,
                    dBaseGrossQty,
                    targetItemBomExtInfo,
                    masterItemBomExtInfoInfo,
                    false,
                    bSubsFixScrapQty,
                    currentMaterialRow.CsdScrap,
                    mainMaterial.CsdScrap), mainMaterial.BaseUnitID.Precision, ((int)BOSEnums.Enu_RoundType.Up).ToString("D"));
                mainDemandRowview.BaseGrossQty = dBaseGrossQty;

                decimal linkDemandQty = linkRowView.BaseDemandQty;
                linkDemandQty = MrpNetCalcUtil.RoundQty(MrpDSDataUtil.ConvertSubsQty(demandLinkRow,
                    linkDemandQty,
                    targetItemBomExtInfo,
                    masterItemBomExtInfoInfo,
                    false,
                    bSubsFixScrapQty,
                    currentMaterialRow.CsdScrap,
                    mainMaterial.CsdScrap), mainMaterial.BaseUnitID.Precision, ((int)BOSEnums.Enu_RoundType.Up).ToString("D"));
                linkRowView.BaseDemandQty = linkDemandQty;
                if (!hasDeductByDemand)
                {
                    hasDeductByDemand = !hasDeductByDemand;
                }
            }

            // Stored on every path, so BaseStdQty holds the standard quantity still uncovered
            // after this balance.
            demandLinkRow.BaseStdQty = curActualDemandQty;
        }

        /// <summary>
        /// 记录供应中存在需求的
        /// </summary>
        /// <param name="lstMrpSubsReserveItems"></param>
        private void RecordSupplyOfHasNextLevelDemand(List<MrpReserveLinkInfo> lstMrpSubsReserveItems)
        {
            // Without precise bill selection no supply is recorded. The same check opens every
            // overload below.
            if (MrpGlobalDataContext.IsPreciseSelBill == false)
            {
                return;
            }
            // Records the supply row behind each item in the substitution group, using the
            // SupplyData overload.
            foreach (var mrpSubsReserveLinkInfo in lstMrpSubsReserveItems)
            {
                var item = (SupplyData)mrpSubsReserveLinkInfo.SupplyDataEntity;
                RecordSupplyOfHasNextLevelDemand(item);
            }
        }

        /// <summary>
        /// 记录供应中存在需求的
        /// </summary>
        /// <param name="supplyRowView"></param>
        private void RecordSupplyOfHasNextLevelDemand(SupplyData supplyRowView)
        {
            // Only plan orders, production orders, subcontract requisition orders and purchase
            // orders are recorded. Any other form id is ignored.
            if (MrpGlobalDataContext.IsPreciseSelBill == false)
            {
                return;
            }
            // 目前只找存在下一级关系的
            if (StringUtils.EqualsIgnoreCase(supplyRowView.RelationFormId_Id, FormIdConst.PLN_PLANORDER)
                || StringUtils.EqualsIgnoreCase(supplyRowView.RelationFormId_Id, FormIdConst.PRD_MO)
                || StringUtils.EqualsIgnoreCase(supplyRowView.RelationFormId_Id, FormIdConst.SUB_SUBREQORDER)
                || StringUtils.EqualsIgnoreCase(supplyRowView.RelationFormId_Id, FormIdConst.PUR_PurchaseOrder)
                )
            {
                // The record is keyed by the supply's form id, internal id and entry id.
                OriBillInfo mrpBillinfo = new OriBillInfo(supplyRowView.RelationFormId_Id,
                                               supplyRowView.RelationInterId,
                                               supplyRowView.RelationEntryId);
                MrpGlobalDataContext.SupplyOfHasNextLevelDemand.Add(mrpBillinfo);
            }
        }

        /// <summary>
        /// 记录供应中存在需求的
        /// </summary>
        /// <param name="oriBillInfos"></param>
        private void RecordSupplyOfHasNextLevelDemand(List<OriBillInfo> oriBillInfos)
        {
            if (MrpGlobalDataContext.IsPreciseSelBill == false)
            {
                return;
            }
            // Filters the bills returned by the grab service to the same four form ids before
            // adding them to the global set.
            foreach (var item in oriBillInfos)
            {
                // 目前只找存在下一级关系的
                if (StringUtils.EqualsIgnoreCase(item.FormID, FormIdConst.PLN_PLANORDER)
                    || StringUtils.EqualsIgnoreCase(item.FormID, FormIdConst.PRD_MO)
                    || StringUtils.EqualsIgnoreCase(item.FormID, FormIdConst.SUB_SUBREQORDER)
                    || StringUtils.EqualsIgnoreCase(item.FormID, FormIdConst.PUR_PurchaseOrder)
                    )
                {
                    MrpGlobalDataContext.SupplyOfHasNextLevelDemand.Add(item);
                }
            }
        }

        /// <summary>
        /// 记录供应中存在需求的
        /// </summary>
        /// <param name="reserveLinkEntry"></param>
        private void RecordSupplyOfHasNextLevelDemand(ReserveLinkView.Entity reserveLinkEntry)
        {
            // Used for reserve entries consumed in DoReserveLinkBalance. It reads the supply
            // identity from the entry's Supply* fields.
            if (MrpGlobalDataContext.IsPreciseSelBill == false)
            {
                return;
            }
            // 目前只找存在下一级关系的
            if (StringUtils.EqualsIgnoreCase(reserveLinkEntry.SupplyFormID_Id, FormIdConst.PLN_PLANORDER)
                || StringUtils.EqualsIgnoreCase(reserveLinkEntry.SupplyFormID_Id, FormIdConst.PRD_MO)
                || StringUtils.EqualsIgnoreCase(reserveLinkEntry.SupplyFormID_Id, FormIdConst.SUB_SUBREQORDER)
                || StringUtils.EqualsIgnoreCase(reserveLinkEntry.SupplyFormID_Id, FormIdConst.PUR_PurchaseOrder)
                )
            {
                OriBillInfo mrpBillinfo = new OriBillInfo(reserveLinkEntry.SupplyFormID_Id,
                                                          reserveLinkEntry.SupplyInterID,
                                                          reserveLinkEntry.SupplyEntryID);
                MrpGlobalDataContext.SupplyOfHasNextLevelDemand.Add(mrpBillinfo);
            }
        }

        /// <summary>
        /// 记录供应中存在需求的
        /// </summary>
        /// <param name="mrpReserveLinkEntry"></param>
        private void RecordSupplyOfHasNextLevelDemand(MrpReserveLinkView.Entity mrpReserveLinkEntry)
        {
            // Used for the manual substitution entries consumed in DoSubsManualReserveLinkBalance.
            if (MrpGlobalDataContext.IsPreciseSelBill == false)
            {
                return;
            }
            // 目前只找存在下一级关系的
            if (StringUtils.EqualsIgnoreCase(mrpReserveLinkEntry.SupplyFormID_Id, FormIdConst.PLN_PLANORDER)
                    || StringUtils.EqualsIgnoreCase(mrpReserveLinkEntry.SupplyFormID_Id, FormIdConst.PRD_MO)
                    || StringUtils.EqualsIgnoreCase(mrpReserveLinkEntry.SupplyFormID_Id, FormIdConst.SUB_SUBREQORDER)
                    || StringUtils.EqualsIgnoreCase(mrpReserveLinkEntry.SupplyFormID_Id, FormIdConst.PUR_PurchaseOrder)
                    )
            {
                OriBillInfo mrpBillinfo = new OriBillInfo(mrpReserveLinkEntry.SupplyFormID_Id,
                                               mrpReserveLinkEntry.SupplyInterID,
                                               mrpReserveLinkEntry.SupplyEntryID);
                MrpGlobalDataContext.SupplyOfHasNextLevelDemand.Add(mrpBillinfo);
            }
        }

        /// <summary>
        /// MRP抓PPBOM自由领料预留
        /// </summary>
        /// <param name="demandLinkRow"></param>
        /// <param name="dDemandQty"></param>
        private void DoGrabMrpReserveLinkLogic(MrpRelationLinkData demandLinkRow, ref decimal dDemandQty)
        {
            // Runs last in the chain and only when demand remains and GrabReserveByPriority is on.
            // The service grabs the reserves and fills a local bill list, which is then filtered
            // into the global record. dDemandQty is not changed here.
            IReserveLinkService serv = ExtendServiceProvider.GetService<IReserveLinkService>();
            if (dDemandQty <= 0 || !this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().GrabReserveByPriority)
            {
                return;
            }
            // This is a fresh list, so only the bills grabbed for this link row reach
            // RecordSupplyOfHasNextLevelDemand.
            List<OriBillInfo> SupplyOfHasNextLevelDemand = new List<OriBillInfo>();
            serv.GrabMrpReserveLink(this.Context, demandLinkRow, ExtendServiceProvider, SupplyOfHasNextLevelDemand);
            RecordSupplyOfHasNextLevelDemand(SupplyOfHasNextLevelDemand);
        }

        /// <summary>
        /// 获得已经排序供应队列
        /// </summary>
        /// <param name="demandLinkRow"></param>
        /// <returns></returns>
        private Queue<DynamicObject> GetSupplyDataQueue(MrpRelationLinkData demandLinkRow)
        {
            // 1、 引用插件已排后的供应集合
            //客户化处理过滤
            bool cancel = false;
            // A plug-in handling the sorting event can cancel the default sort. The queue then
            // stays null unless the sorted event supplies one.
            if (PlugInProxy != null)
            {
                var eventArgs = new NCSupplyDataSortingEventArgs(demandLinkRow, cancel);
                PlugInProxy.FireOnSupplyDataSorting(eventArgs);
                cancel = eventArgs.Cancel;
            }

            Queue<DynamicObject> qSupplyView = null;
            if (!cancel) //未过滤再执行
            {
                qSupplyView = this.SortedSupplyData(demandLinkRow);
            }

            // A plug-in handling the sorted event can replace the queue completely, whether or not
            // the default sort ran.
            if (PlugInProxy != null) //处理自定义排序
            {
                var eventArgs = new NCSupplyDataSortedEventArgs(demandLinkRow);
                PlugInProxy.FireOnSupplyDataSorted(eventArgs);
                if (eventArgs.SupplyDataEntities != null)
                {
                    qSupplyView = eventArgs.SupplyDataEntities;
                }
            }

            // A null queue becomes an empty one, so DoQtyBalance links no supply and the whole
            // demand ends as shortage.
            if (qSupplyView == null)
            {
                qSupplyView = new Queue<DynamicObject>();
            }

            return qSupplyView;
        }

        /// <summary>
        /// 手工替代预留增加消耗
        /// </summary>
        /// <param name="demandLinkRow"></param>
        /// <param name="dDemandQty"></param>
        private void DoSubsManualReserveLinkBalance(MrpRelationLinkData demandLinkRow, ref decimal dDemandQty)
        {
            //1、匹配手工替代的预留行
            if (dDemandQty <= 0 || demandLinkRow.MrpSubstitutionDataList.Count <= 0)
            {
                // Nothing is done when demand is already met or there are no substitution records.
                // In the first case, existing records keep their previous write-off values.
                return;
            }
            // Tracks whether the current record consumed anything. It is reset after each record.
            bool hasSubsManual = false;

            // The loop below walks a ToList copy because records that consume nothing are removed
            // from MrpSubstitutionDataList inside it. demandRowView supplies the parent bill
            // fields stamped on each record that consumes.
            DemandData demandRowView = (DemandData)demandLinkRow.OwnerContext.DemandDataEntity;
            //获取主替代生成的替代信息
            foreach (IxbeNo.Core.MFG.PLN.MrpEntity.MrpSubstitutionData subsObj in demandLinkRow.MrpSubstitutionDataList.ToList())
            {
                MrpReserveLinkView tempmrpSubsrowView = (MrpReserveLinkView)subsObj.ReserveLinkDataEntity;
                IEnumerable<MrpReserveLinkView.Entity> tempEntryItems = tempmrpSubsrowView.EntityList;
                // Accumulates what this record's entries consume. It becomes the record's
                // BaseWriteOffQty.
                decimal hasUse = 0;
                foreach (MrpReserveLinkView.Entity tempSubsLink in tempEntryItems)
                {
                    if (dDemandQty > 0 && tempSubsLink.BaseSupplyQty > 0)
                    {
                        // Each entry consumes up to the remaining demand. Example: demand 50 and
                        // entries 30 and 40 use 30, then 20. hasUse ends at 50, and later entries
                        // are left untouched.
                        decimal curUse = dDemandQty >= tempSubsLink.BaseSupplyQty ? tempSubsLink.BaseSupplyQty : dDemandQty;
                        dDemandQty = dDemandQty - curUse <= 0 ? 0 : dDemandQty - curUse;
                        hasUse += curUse;
                        // A record that consumes anything is tied to the demand's parent bill
                        // through the four Parent fields.
                        tempmrpSubsrowView.ParentFormID_Id = demandRowView.ParentFormId_Id;
                        tempmrpSubsrowView.ParentBillNO = demandRowView.ParentBillNo;
                        tempmrpSubsrowView.ParentInterID = demandRowView.ParentInterId;
                        tempmrpSubsrowView.ParentEntryID = demandRowView.ParentEntryId;
                        hasSubsManual = true;
                        RecordSupplyOfHasNextLevelDemand(tempSubsLink);
                    }
                }

                // hasUse holds the total consumed across all entries of this record. A record that
                // consumed nothing is removed from the link row.
                if (hasSubsManual)
                {
                    subsObj.BaseWriteOffQty = hasUse;
                }
                else
                {
                    demandLinkRow.MrpSubstitutionDataList.Remove(subsObj);
                }

                hasSubsManual = false;
            }
        }

        /// <summary>
        /// 需求预留行的消耗
        /// </summary>
        /// <param name="demandLinkRow"></param>
        /// <param name="dDemandQty"></param>
        private void DoReserveLinkBalance(MrpRelationLinkData demandLinkRow, ref decimal dDemandQty)
        {
            //1、匹配预留行
            var tempMrpReserveArray = SortedReserveLinkData(demandLinkRow).ToList();
            // A link row with no reserve entries leaves the demand unchanged.
            if (ListUtils.IsEmpty(tempMrpReserveArray))
            {
                return;
            }

            // Entries of link type "4" count in full against the demand first, clamped at zero.
            // Example: demand 100 with such entries of 30 leaves 70. These entries are then
            // skipped in the loop, so they are neither renumbered nor released.
            var carryOrderLink = tempMrpReserveArray.Where(p => p.GetDynamicValue<string>("LinkType") == "4").ToList();
            if (!ListUtils.IsEmpty(carryOrderLink))
            {
                var totalSupplyQtySum = carryOrderLink.Sum(p => p.GetDynamicValue<decimal>("BaseSupplyQty"));
                dDemandQty -= totalSupplyQtySum;
                if (dDemandQty < 0)
                {
                    dDemandQty = 0;
                }
            }
            var mainDPlanView = (MaterialData)demandLinkRow.OwnerContext.MaterialDataEntity;

            List<DynamicObject> lstInit = new List<DynamicObject>();
            // Other entries are taken in ascending ConsumPriority, as SortedReserveLinkData
            // returns them.
            for (int i = 0; i < tempMrpReserveArray.Count(); i++)
            {
                var ReserveLinkView = (ReserveLinkView.Entity)tempMrpReserveArray[i];
                if (carryOrderLink.Contains(((DynamicObjectView)ReserveLinkView).DataEntity))
                {
                    continue;
                }
                if (dDemandQty > 0)
                {
                    // Renumbers each consumed entry's ConsumPriority from the link row's counter,
                    // which OnExecuteSubLogicUnit resets.
                    ReserveLinkView.ConsumPriority = demandLinkRow.ConsumeOrder;
                    demandLinkRow.IncreaseConsumeOrder(1);

                    decimal linkQty = ReserveLinkView.BaseSupplyQty;

                    // A reserve larger than the remaining demand is trimmed to it. Example: demand
                    // 20 against reserve 50 leaves dDemandQty -30. The entry's quantity drops to
                    // 20, and a release row of 30 is queued. A negative remainder left on the last
                    // entry reaches the later steps, which treat it as fully met.
                    dDemandQty = dDemandQty - linkQty;
                    if (dDemandQty < 0)
                    {
                        linkQty = dDemandQty;
                        ReserveLinkView.BaseSupplyQty += linkQty;
                        demandLinkRow.ReleaseRowItems.Add(new ReleaseRowInfo(ReserveLinkView.SupplyFormID_Id, ReserveLinkView.SupplyInterID, ReserveLinkView.SupplyEntryID, ReserveLinkView.SupplyEntityKey)
                        { BaseQty = Math.Abs(linkQty) });
                    }
                    // 2、 产生调整行
                    ReserveLinkView.GenerateId = MrpGlobalDataContext.ComputeId;
                    ((IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView)demandLinkRow.ReserveLinkDataEntity).GenerateId = MrpGlobalDataContext.ComputeId;

                    // The consumed entry and the link header are both stamped with the current
                    // ComputeId. The adjust row then receives the full reserve quantity, or the
                    // negative excess (-30 in the example) when the entry was trimmed.
                    decimal tempLinkQty = linkQty;
                    //开启了例外不处理就不生成调整行
                    if (this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().NoDealException == false)
                    {
                        CreateAdjustRow(demandLinkRow, ReserveLinkView, tempLinkQty);
                    }
                    // Only entries that are kept are recorded as supplies with next-level demand.
                    RecordSupplyOfHasNextLevelDemand(ReserveLinkView);
                }
                else
                {
                    // Once the demand is met, each further entry is released in full back to its
                    // supply. It is also collected for removal from its reserve link.
                    dDemandQty = 0;
                    demandLinkRow.ReleaseRowItems.Add(new ReleaseRowInfo(ReserveLinkView.SupplyFormID_Id, ReserveLinkView.SupplyInterID, ReserveLinkView.SupplyEntryID, ReserveLinkView.SupplyEntityKey)
                    { BaseQty = Math.Abs(ReserveLinkView.BaseSupplyQty) });
                    lstInit.Add(((DynamicObjectView)ReserveLinkView).DataEntity);
                }
            }
            // Releases are written back to the supply rows and saved in one call for all entries
            // of this link row.
            if (demandLinkRow.ReleaseRowItems.Count > 0)
            {
                // 3、 释放多余的预留记数据到供应上
                ReleaseMrpReserveLinkToSupplyData(this.Context, demandLinkRow, this.ExtendServiceProvider);
            }
            if (lstInit.Count > 0)
            {
                // Entries are removed only after the loop has finished indexing the sorted list.
                RemoveReserveLinkData(lstInit);
            }
        }

        /// <summary>
        /// 废松媪坎≡糯媪坎
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="demandLinkRow"></param>
        private void ReleaseMrpReserveLinkToSupplyData(Context ctx, MrpRelationLinkData demandLinkRow, IExtendServiceProvider serviceProvider)
        {
            // Uses the link row's queued release rows and its owner context's supply rows.
            if (demandLinkRow.ReleaseRowItems.Count <= 0)
            {
                return;
            }

            List<ReleaseRowInfo> releaseRowItems = demandLinkRow.ReleaseRowItems;
            List<DynamicObject> supplyDataEntities = demandLinkRow.OwnerContext.SupplyDataEntities;
            ReleaseMrpReserveLinkToSupplyData(ctx, releaseRowItems, supplyDataEntities, serviceProvider);
        }

        private void ReleaseMrpReserveLinkToSupplyData(Context ctx,
            List<ReleaseRowInfo> releaseRowItems,
            List<DynamicObject> supplyDataEntities,
            IExtendServiceProvider serviceProvider)
        {
            // With nothing to release or no supply rows, the save below is skipped.
            if (ListUtils.IsEmpty(releaseRowItems) || ListUtils.IsEmpty(supplyDataEntities))
            {
                return;
            }
            foreach (ReleaseRowInfo releaseRowItem in releaseRowItems)
            {
                // Matches the supply by form id, internal id and entry id, with the entry id
                // trimmed on both sides. A release with no matching supply is dropped.
                DynamicObject supplyRow = supplyDataEntities.FirstOrDefault(o => $"{o["RelationFormId_Id"]}#{o["RelationInterId"]}#{o["RelationEntryId"].ToString().Trim()}" == $"{releaseRowItem.FormID}#{releaseRowItem.InterID}#{releaseRowItem.EntryID.Trim()}");
                if (supplyRow == null)
                {
                    continue;
                }
                // The released quantity is added back. Example: supply 40 with a release of 30
                // becomes 70 and can be consumed again by later demand.
                supplyRow.SetDynamicObjectItemValue("BaseSupplyQty", supplyRow.GetDynamicObjectItemValue<decimal>("BaseSupplyQty") + releaseRowItem.BaseQty);
            }
            // Saves the whole supply list, changed rows or not, with the dynamic type of the MRP
            // calculation's FSupplyEntity entry.
            MrpGlobalDataContext mrpContext = serviceProvider.GetService<MrpGlobalDataContext>();
            Kingdee.BOS.Core.Metadata.EntityElement.EntryEntity entryEntity = mrpContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FSupplyEntity");
            MFGDataManagerUtil.SaveData(ctx,
                                        supplyDataEntities,
                                        entryEntity.DynamicObjectType,
                                        false, true);
        }

        /// <summary>
        /// 移除生成但不存储的预留数据
        /// </summary>
        /// <param name="removeDataEntities"></param>
        private void RemoveReserveLinkData(List<DynamicObject> removeDataEntities)
        {
            foreach (DynamicObject entry in removeDataEntities)
            {
                // Each entry is removed from the Entity collection of the reserve link that owns
                // it.
                var resv = (ReserveLinkView)(entry.Parent as DynamicObject);
                if (resv != null)
                {
                    var entitys = resv.DataEntity["Entity"] as DynamicObjectCollection;
                    entitys.Remove(entry);
                }
            }
        }

        /// <summary>
        /// 净需求平衡前
        /// </summary>
        /// <param name="demandContextRow"></param>
        protected virtual void BeforeDoBalanceLogic(MrpDemandContext demandContextRow)
        {
        }

        /// <summary>
        /// 净需求平衡后
        /// </summary>
        /// <param name="demandContextRow"></param>
        protected virtual void AfterDoBalanceLogic(MrpDemandContext demandContextRow)
        {
        }

        /// <summary>
        /// 尝试获取替代推荐
        /// </summary>
        /// <param name="demandLinkRow"></param>
        /// <param name="supplyDataEntities"></param>
        /// <param name="dDemandQty"></param>
        /// <param name="dStdQty"></param>
        /// <param name="subsLinkItems"></param>
        /// <param name="mrpSubstitutionData"></param>
        /// <param name="bCsdSubsFixScrapQty"></param>
        /// <param name="isTranceQty">是否为转换量纲的情况，之前只能转为1，现在只要不为0就行</param>
        /// <returns></returns>
        protected virtual bool TryGetSubsSupplyGroupInfo(
                                                        MrpRelationLinkData demandLinkRow,
                                                        Queue<DynamicObject> supplyDataEntities,
                                                        decimal dDemandQty,
                                                        ref decimal dStdQty,
                                                        out List<MrpReserveLinkInfo> subsLinkItems,
                                                        out IxbeNo.Core.MFG.PLN.MrpEntity.MrpSubstitutionData mrpSubstitutionData,
                                                        ref bool bCsdSubsFixScrapQty,
                                                        bool isTranceQty = false
            )
        {
            // This default offers no substitution group and leaves dStdQty and the fixed-scrap
            // flag unchanged. An override that returns true must set both out values and take care
            // of the queue itself.
            mrpSubstitutionData = null;
            subsLinkItems = new List<MrpReserveLinkInfo>();

            return false;
        }

        /// <summary>
        /// 如果为虚拟件则操作替代组后需求将剩余需求数量使其短缺（使其在最后一条流程时不必进行需求扣减，而使其短缺以待生成计划订单或采购申请）
        /// </summary>
        /// <param name="demandLinkRow"></param>
        /// <param name="dDemandQty"></param>
        protected virtual void DeductSubsDemandQty(MrpRelationLinkData demandLinkRow, ref decimal dDemandQty)
        {
        }

        /// <summary>
        /// 过滤供应的时候尤其关注强流相媪
        /// </summary>
        /// <param name="demandLinkRow"></param>
        /// <param name="supplyRowView"></param>
        /// <returns></returns>
        protected virtual bool IsValidSupplyRow(MrpRelationLinkData demandLinkRow, SupplyData supplyRowView)
        {
            // Accepts every supply row. Further filtering in DoQtyBalance beyond quantity and lot
            // size needs an override.
            return true;
        }

        /// <summary>
        /// 如果需求与供应之间存在替代关系且供应耗完则返回BOS内定义的SQL语句
        /// </summary>
        /// <returns></returns>
        protected virtual string GetAheadSupplySortString()
        {
            // Builds the order-by text for ahead supplies. Example: with FirstOut and
            // ConsumeFuSource the text is "Priority DESC,SupplyDate ASC,StockPriority
            // DESC,PlanFinishDate ASC,RelationInterId ASC,RelationEntryId ASC".
            StringBuilder sbSqlPart = new StringBuilder();
            // Priority leads the ordering only under the FirstOut supply order. Otherwise supply
            // date comes first.
            if (MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().SupplyOrder == ((int)PLN_MrpModel.Enu_SupplyOrder.FirstOut).ToString("D"))
            {
                sbSqlPart.AppendFormat("{0} DESC,", "Priority");
            }

            // 先发制人
            if (MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().ConsumeType == ((int)PLN_MrpModel.Enu_ConsumeType.ConsumeFuSource).ToString("D"))
            {
                sbSqlPart.AppendFormat("{0} ASC", "SupplyDate");
            }
            // 后发制人
            else
            {
                sbSqlPart.AppendFormat("{0} DESC", "SupplyDate");
            }
            // 平衡顺序
            // 库存
            sbSqlPart.AppendFormat(",{0} DESC", "StockPriority");
            // 计划完成日期
            sbSqlPart.AppendFormat(",{0} ASC", "PlanFinishDate");
            // 指定供应行（单据、组织、物料等加计划订单下达、物料关系完全匹配的供应）
            sbSqlPart.AppendFormat(",{0} ASC,{1} ASC", "RelationInterId", "RelationEntryId");
            return sbSqlPart.ToString();
        }

        /// <summary>
        /// 需求与供应之间存在替代情况但供应已无余量则返回BOS内定义的SQL语句
        /// </summary>
        /// <returns></returns>
        protected virtual string GetDelaySupplySortString()
        {
            // Builds the order-by text for the merged supply list. Example: without FirstOut the
            // text is "SupplyDate ASC,Priority DESC,StockPriority DESC,PlanFinishDate
            // ASC,RelationInterId ASC,RelationEntryId ASC".
            StringBuilder sbSqlPart = new StringBuilder();
            // 如果是先进先出则优先排序【优先级】,再考虑【供应日期供应优先原则的顺序】
            // 如果是先进后出则优先排序【供应日期供应优先原则的顺序】,再考虑【优先级】
            if (MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().SupplyOrder == ((int)PLN_MrpModel.Enu_SupplyOrder.FirstOut).ToString("D"))
            {
                sbSqlPart.AppendFormat("{0} DESC,{1} ASC", "Priority", "SupplyDate");
            }
            else
            {
                sbSqlPart.AppendFormat("{0} ASC,{1} DESC", "SupplyDate", "Priority");
            }

            // 最后在考虑【库存优先级、计划完成日期】
            // 平衡顺序
            // 库存
            sbSqlPart.AppendFormat(",{0} DESC", "StockPriority");

            // 计划完成日期
            sbSqlPart.AppendFormat(",{0} ASC", "PlanFinishDate");

            // 指定供应行（单据、组织、物料等加计划订单下达、物料关系完全匹配的供应）
            sbSqlPart.AppendFormat(",{0} ASC,{1} ASC", "RelationInterId", "RelationEntryId");
            return sbSqlPart.ToString();
        }

        /// <summary>
        /// 获取有序集合
        /// </summary>
        /// <param name="demandLinkRow"></param>
        /// <returns></returns>
        protected virtual Queue<DynamicObject> SortedSupplyData(MrpRelationLinkData demandLinkRow)
        {
            // Takes the rule-ordered supplies and reorders them for lot matching and MTO inventory
            // as needed, then enqueues them in the resulting order.
            Queue<DynamicObject> sqQueue = new Queue<DynamicObject>();
            List<DynamicObject> qSupplyDataEntities = new List<DynamicObject>();
            // 将独立需求计划订单前面的放围需求排序获得
            var orderRows = this.OrderBySupplyDatas(demandLinkRow);
            MaterialData demandMaterial = (MaterialData)demandLinkRow.OwnerContext.MaterialDataEntity;
            // Under lot matching, supplies are grouped by form in order of first appearance, and
            // each group is sorted by ascending quantity. DoQtyBalance skips supplies smaller than
            // the demand, so the smallest supply of each form that covers the whole demand is
            // taken first.
            if (demandMaterial.DSMatchByLot)
            {
                List<IGrouping<string, DynamicObject>> byFormIds = orderRows.GroupBy(g => g.GetDynamicValue<string>("RelationFormId_Id")).ToList();
                foreach (IGrouping<string, DynamicObject> itemByFormId in byFormIds)
                {
                    if (itemByFormId.Count() == 1)
                    {
                        qSupplyDataEntities.Add(itemByFormId.First());
                    }
                    else
                    {
                        List<DynamicObject> orderByRows = new List<DynamicObject>();
                        //库存允许跨期
                        if (this.MrpGlobalDataContext.IsKFPeriod &&
                            StringUtils.EqualsIgnoreCase(itemByFormId.Key, FormIdConst.STK_Inventory))
                        {
                            // When inventory may cross periods, inventory rows are grouped by plan
                            // finish date, and each date group is sorted by quantity on its own.
                            var kfPeriodRows = itemByFormId.GroupBy(p =>
                                                        p.GetDynamicValue<DateTime>("PlanFinishDate")).ToList();

                            foreach (var item in kfPeriodRows)
                            {
                                orderByRows.AddRange(item.OrderBy2("BaseSupplyQty ASC", null, null));
                            }

                        }
                        else
                        {
                            orderByRows = itemByFormId.OrderBy2("BaseSupplyQty ASC", null, null).ToList();
                        }
                        foreach (DynamicObject orderByRow in orderByRows)
                        {
                            qSupplyDataEntities.Add(orderByRow);
                        }
                    }
                }
            }
            else
            {
                foreach (DynamicObject orderRow in orderRows)
                {
                    qSupplyDataEntities.Add(orderRow);
                }
            }

            var dm = (DemandData)demandLinkRow.OwnerContext.DemandDataEntity;
            var others = this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.FirstOrDefault();
            // For an MTO demand with both mapping options on, inventory without an MTO number
            // moves behind everything else. Example: [inventory A without MTO, order B, inventory
            // C with MTO] becomes [B, C, A].
            if (others != null && others.MTOINVEmptyMapAny && this.MrpMetadataContext.MTOINVEmptyMapLast && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(dm.MtoNo))
            {
                List<DynamicObject> newTmpSupplyDatas = new List<DynamicObject>();
                //将无业务关联的库存移动到最后
                var invOthers = new List<DynamicObject>();
                foreach (var item in qSupplyDataEntities)
                {
                    var formid = item.GetDynamicValue<string>("RelationFormId_Id");
                    if (!StringUtils.EqualsIgnoreCase(formid, FormIdConst.STK_Inventory))
                    {
                        newTmpSupplyDatas.Add(item);
                        continue;
                    }
                    var mto = item.GetDynamicValue<string>("MtoNo");
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mto))
                    {
                        newTmpSupplyDatas.Add(item);
                        continue;
                    }
                    invOthers.Add(item);

                }
                invOthers.ForEach(item => newTmpSupplyDatas.Add(item));
                qSupplyDataEntities = newTmpSupplyDatas;
            }
            else if (others != null && others.MTOINVEmptyMapAny)
            {
                var tmpSupplyDatas2 = new List<DynamicObject>();
                var invSupplys = qSupplyDataEntities.Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("RelationFormId_Id"), FormIdConst.STK_Inventory)).ToList();
                if (!ListUtils.IsEmpty(invSupplys))
                {
                    List<DynamicObject> invNewSupplyDatas = new List<DynamicObject>();
                    var invOthers = new List<DynamicObject>();
                    foreach (var mrpInvSuppView in invSupplys)
                    {
                        var mtoNo = mrpInvSuppView.GetDynamicValue<string>("MtoNo");
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(mtoNo))
                        {
                            invOthers.Add(mrpInvSuppView);
                            continue;
                        }
                        invNewSupplyDatas.Add(mrpInvSuppView);
                    }
                    invOthers.ForEach(item => invNewSupplyDatas.Add(item));

                    // Walks the reordered inventory list as the inventory positions in the
                    // original sequence are filled.
                    int invIndex = 0;
                    foreach (var mrpSuppView in qSupplyDataEntities)
                    {
                        var formId = mrpSuppView.GetDynamicValue<string>("RelationFormId_Id");
                        if (StringUtils.EqualsIgnoreCase(formId, FormIdConst.STK_Inventory))
                        {
                            if (invNewSupplyDatas.Count > invIndex)
                            {
                                tmpSupplyDatas2.Add(invNewSupplyDatas[invIndex]);
                                invIndex += 1;
                            }
                            else
                            {
                                tmpSupplyDatas2.Add(mrpSuppView);
                            }
                        }
                        else
                        {
                            tmpSupplyDatas2.Add(mrpSuppView);
                        }
                    }
                    qSupplyDataEntities = tmpSupplyDatas2;
                }
            }
            foreach (DynamicObject item in qSupplyDataEntities)
            {
                sqQueue.Enqueue(item);
            }

            return sqQueue;
        }

        /// <summary>
        /// 延后供应按照mrp的规则进行排序
        /// </summary>
        /// <param name="demandLinkRow"></param>
        /// <returns></returns>
        protected virtual List<DynamicObject> OrderBySupplyDatas(MrpRelationLinkData demandLinkRow)
        {
            // Merges ahead and delay supplies (Union drops duplicates under default equality),
            // sorts them with the delay order, and drops rows with no remaining quantity.
            string sqlPart = this.GetDelaySupplySortString();
            var delayDatas = demandLinkRow.OwnerContext.SupplyAheadDataEntities.Union(demandLinkRow.OwnerContext.SupplyDelayDataEntities).OrderBy2(sqlPart, null, null).Where(o => ((SupplyData)o).BaseSupplyQty > 0).ToList();

            if (ListUtils.IsEmpty(delayDatas))
            {
                return delayDatas;
            }

            //先发先至单据排序同供应优先原则
            if (this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().ConsumeType == ((int)PLN_MrpModel.Enu_ConsumeType.FirstConsume).ToString("D") &&
                !ListUtils.IsEmpty(demandLinkRow.OwnerContext.SupplyAheadDataEntities))
            {
                var sqlPart1 = this.GetAheadSupplySortString();
                var orderedAheadList = demandLinkRow.OwnerContext.SupplyAheadDataEntities.OrderBy2(sqlPart1, null, null).Where(o => ((SupplyData)o).BaseSupplyQty > 0).ToList();

                HashSet<DynamicObject> tmpSupplyHSet = new HashSet<DynamicObject>(orderedAheadList);
                List<DynamicObject> newTmpSupplyDatas = new List<DynamicObject>();
                int importantIndex = 0;
                foreach (var mrpSuppView in delayDatas)
                {
                    if (tmpSupplyHSet.Contains(mrpSuppView) && importantIndex < orderedAheadList.Count)
                    {
                        newTmpSupplyDatas.Add(orderedAheadList[importantIndex]);
                        importantIndex += 1;
                    }
                    else
                    {
                        newTmpSupplyDatas.Add(mrpSuppView);
                    }
                }
                delayDatas = newTmpSupplyDatas;
            }
            return delayDatas;
        }

        /// <summary>
        /// 已命中需求预留按照mrp的规则进行排序
        /// </summary>
        /// <param name="demandLinkRow"></param>
        /// <returns></returns>
        protected virtual List<DynamicObject> SortedReserveLinkData(MrpRelationLinkData demandLinkRow)
        {
            // Reserve entries are returned as their data entities, in ascending ConsumPriority.
            return ((ReserveLinkView)demandLinkRow.ReserveLinkDataEntity)
                .EntityList.Select(o => ((DynamicObjectView)o).DataEntity).OrderBy2(string.Format("{0} asc", "ConsumPriority"), null, null).ToList();
        }

        private DynamicObject GetSupplyItem(MrpRelationLinkData demandLinkRow, ReserveLinkView.Entity linkRow)
        {
            // Finds the supply row by trimmed form id, internal id and entry id. Returns null when
            // no row matches.
            return demandLinkRow.OwnerContext.SupplyDataEntities.FirstOrDefault(e =>
                   ((SupplyData)e).RelationFormId_Id.Trim().Equals(linkRow.SupplyFormID_Id.Trim())
                && ((SupplyData)e).RelationInterId.Trim().Equals(linkRow.SupplyInterID.Trim())
                && ((SupplyData)e).RelationEntryId.Trim().Equals(linkRow.SupplyEntryID.Trim()));
        }

        private void CreateNetDemandContext(MrpRelationLinkData demandLinkRow, SupplyData supplyItem, decimal dLinkQty)
        {
            // The supply's internal id is read as the plan order id. When the plan order is not in
            // DicMrpPlanOrder, no context is created and the supply quantity is not reduced.
            long planOrderId = Convert.ToInt64(supplyItem.RelationInterId);
            DynamicObject planOrderRowDyo;
            if (!MrpDemandDimContext.DicMrpPlanOrder.TryGetValue(planOrderId, out planOrderRowDyo))
            {
                return;
            }

            MrpPlanOrderBillView planOrder = (MrpPlanOrderBillView)planOrderRowDyo;

            MrpNetDemandContext mndContext = new MrpNetDemandContext(demandLinkRow.OwnerContext);

            mndContext.MrpPlanOrder = planOrderRowDyo;

            // 对于ROP产生的计划订单，如果其中一个标志是ROP虚拟的，则对应的需求上下文中的净需求对象需要标识为ROP模型产生的
            if (this.MrpGlobalDataContext.IsRopPlan && planOrder.HasExtendAttribute(PLN_MrpModel.Enu_MrpPlanOrderControl.RopVirtual))
            {
                // The net-demand context is flagged as ROP-sourced only in an ROP plan run with a
                // plan order marked RopVirtual.
                mndContext.IsRopNetDemandSupply = true;
            }

            // Carries only the linked quantity as a non-main net demand. That quantity comes off
            // the supply, so later demands see less of it.
            mndContext.NetDemandQty = dLinkQty;
            mndContext.IsMainDemand = false;
            supplyItem.BaseSupplyQty -= dLinkQty;
            demandLinkRow.OwnerContext.MrpNetDemandContextList.Add(mndContext);
        }

        private void CreateAdjustRow(MrpRelationLinkData demandLinkRow, ReserveLinkView.Entity linkRow, decimal dLinkQty)
        {
            // Supplies the base unit that is written onto a reused adjust entry.
            MaterialData currentMaterial = (MaterialData)demandLinkRow.OwnerContext.MaterialDataEntity;

            // 因存在多行需求合一行供应的情况，所以无法通过单位换算系数计算得到此处，只能通过
            SupplyData supplyRowView = (SupplyData)GetSupplyItem(demandLinkRow, linkRow);

            // With no matching supply row, no adjust row is created.
            if (supplyRowView == null)
            {
                return;
            }

            Kingdee.BOS.Core.Metadata.EntityElement.EntryEntity entryEntity = this.MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo.GetEntryEntity("FEntity");
            MrpReserveLinkView.Entity adjustLinkRow = null;
            DynamicObjectCollection entrys = null;
            entrys = entryEntity.DynamicProperty.GetValue<DynamicObjectCollection>(demandLinkRow.ReserveLinkDataEntity);

            // Looks in the link's FEntity collection for a carry-order entry of the same supply.
            // If none is found, MrpAdjustUtil creates the adjust row from scratch. If one is
            // found, its supply fields are refreshed from the supply row and it is passed in for
            // reuse.
            adjustLinkRow = (MrpReserveLinkView.Entity)
            entrys.FirstOrDefault(o =>
                    ((MrpReserveLinkView.Entity)o).SupplyFormID_Id == supplyRowView.RelationFormId_Id
                    && ((MrpReserveLinkView.Entity)o).SupplyInterID == supplyRowView.RelationInterId
                    && ((MrpReserveLinkView.Entity)o).SupplyEntryID == supplyRowView.RelationEntryId
                    && ((MrpReserveLinkView.Entity)o).LinkType == ((int)PLN_ReserveModel.Enu_ReserveBuildType.CARRYORDER).ToString("D"));

            if (adjustLinkRow == null)
            {
                MrpAdjustUtil.CreateAdjustRow(supplyRowView, this.MrpGlobalDataContext, demandLinkRow, dLinkQty, null);
            }
            else
            {
                adjustLinkRow.BaseSupplyUnitID_Id = currentMaterial.BaseUnitID_Id;
                adjustLinkRow.SupplyEntityKey = supplyRowView.RelationEntityKey;
                adjustLinkRow.SupplyDate = supplyRowView.SupplyDate;
                adjustLinkRow.SupplyMaterialID_Id = supplyRowView.MaterialId_Id;
                adjustLinkRow.SupplyOrgId_Id = supplyRowView.SupplyOrgId_Id;
                adjustLinkRow.SupplyPriority = supplyRowView.Priority;
                adjustLinkRow.SupplyStockID_Id = supplyRowView.StockId_Id;
                adjustLinkRow.SupplyStockLocID_Id = supplyRowView.StockLocId_Id;
                adjustLinkRow.SupplyLot_Id = supplyRowView.Lot_Id;
                adjustLinkRow.SupplyLot_Text = supplyRowView.Lot_Text;
                adjustLinkRow.SupplyMtoNO = supplyRowView.MtoNo;
                adjustLinkRow.SupplyBomID_Id = supplyRowView.BomId_Id;
                adjustLinkRow.SupplyAuxpropID_Id = supplyRowView.AuxPropId_Id;
                adjustLinkRow.YieldRate = supplyRowView.YieldRate;
                // A reused entry that has no entry key gets a new sequential GUID in N format.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(adjustLinkRow.EntryPkId))
                {
                    adjustLinkRow.EntryPkId = SequentialGuid.NewGuid().ToString("N");
                }

                MrpAdjustUtil.CreateAdjustRow(supplyRowView, this.MrpGlobalDataContext, demandLinkRow, dLinkQty, ((DynamicObjectView)adjustLinkRow).DataEntity);
            }
        }

        /// <summary>
        /// 转换需求量
        /// </summary>
        /// <param name="demandLinkRow"></param>
        /// <param name="dDemandQty"></param>
        /// <param name="srcMrpBomEntryExtInfo"></param>
        /// <param name="targetMrpBomEntryExtInfo"></param>
        protected void TransDemandQty(MrpRelationLinkData demandLinkRow, ref decimal dDemandQty, ref decimal dDemandQtyWithNoFixScrap, MrpBomEntryExtInfo srcMrpBomEntryExtInfo, MrpBomEntryExtInfo targetMrpBomEntryExtInfo, bool srcCsdSubsFixScrapQty, bool targetCsdSubsFixScrapQty, bool srcCsdScrap, bool targetCsdScrap)
        {
            // The same conversion is applied to four values: the working demand, the demand's
            // gross quantity, the link's demand, and the demand without fixed scrap. Each uses the
            // given source and target BOM info. For the last value the source fixed-scrap flag is
            // always passed as false.
            var mainDemandRowview = (DemandData)demandLinkRow.OwnerContext.DemandDataEntity;
            var linkData = ((MrpReserveLinkView)demandLinkRow.ReserveLinkDataEntity);

            dDemandQty = MrpDSDataUtil.ConvertSubsQty(demandLinkRow,
                                                            dDemandQty,
                                                            srcMrpBomEntryExtInfo,
                                                            targetMrpBomEntryExtInfo,
                                                            srcCsdSubsFixScrapQty,
                                                            targetCsdSubsFixScrapQty,
                                                            srcCsdScrap,
                                                            targetCsdScrap);

            mainDemandRowview.BaseGrossQty = MrpDSDataUtil.ConvertSubsQty(demandLinkRow,
                                                            mainDemandRowview.BaseGrossQty,
                                                            srcMrpBomEntryExtInfo,
                                                            targetMrpBomEntryExtInfo,
                                                            srcCsdSubsFixScrapQty,
                                                            targetCsdSubsFixScrapQty,
                                                            srcCsdScrap,
                                                            targetCsdScrap);
            //则使用新物料的物料清单的用量转换
            linkData.BaseDemandQty = MrpDSDataUtil.ConvertSubsQty(demandLinkRow,
                                                            linkData.BaseDemandQty,
                                                            srcMrpBomEntryExtInfo,
                                                            targetMrpBomEntryExtInfo,
                                                            srcCsdSubsFixScrapQty,
                                                            targetCsdSubsFixScrapQty,
                                                            srcCsdScrap,
                                                            targetCsdScrap);

            dDemandQtyWithNoFixScrap = MrpDSDataUtil.ConvertSubsQty(demandLinkRow,
                      dDemandQtyWithNoFixScrap,
                      srcMrpBomEntryExtInfo,
                      targetMrpBomEntryExtInfo,
                      false,
                      targetCsdSubsFixScrapQty,
                      srcCsdScrap,
                      targetCsdScrap
                      );

        }

        private List<OriBillInfo> GetMrpBillInfo(IEnumerable<DynamicObject> demandRows)
        {
            // Builds one bill per demand row from its relation fields. A second bill is added from
            // its parent fields when ParentFormId_Id is not blank.
            List<OriBillInfo> ret = new List<OriBillInfo>();
            foreach (var demandRow in demandRows)
            {
                ret.Add(new OriBillInfo(demandRow["RelationFormId_Id"].ToString(),
                                        demandRow["RelationInterId"].ToString(),
                                        demandRow["RelationEntryId"].ToString()));
                if (!string.IsNullOrWhiteSpace(demandRow.GetDynamicValue<string>("ParentFormId_Id")))
                {
                    ret.Add(new OriBillInfo(demandRow["ParentFormId_Id"].ToString(),
                                            demandRow["ParentInterId"].ToString(),
                                            demandRow.GetDynamicValue<string>("ParentEntryId")));
                }
            }
            return ret;
        }

        #region 预留

        /// <summary>
        /// This default accepts every reserve entry. The method is not called within this class.
        /// </summary>
        protected virtual bool ReserveIsSingleOrSingleAndFixedSupply(MrpRelationLinkData demandLinkRow, ReserveLinkView.Entity linkRow, Dictionary<string, IGrouping<string, DynamicObject>> dicSupply)
        {
            return true;
        }

        /// <param name="demandLinkRow"></param>
        /// <param name="mainItemBomEntryView"></param>
        /// <param name="supplyRowView"></param>
        /// <returns></returns>
        protected virtual bool IsSingleOrSingleAndFixedSupply(
            MrpRelationLinkData demandLinkRow,
            TreeEntity mainItemBomEntryView,
            SupplyData supplyRowView)
        {
            // This default accepts every supply. The method is not called within this class.
            return true;
        }

        #endregion 预留
    }
}
