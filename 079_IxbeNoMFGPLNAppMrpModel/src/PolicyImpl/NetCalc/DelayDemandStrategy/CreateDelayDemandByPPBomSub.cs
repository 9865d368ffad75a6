/*
 * Recomputes production BOM (PPBom) entry quantities, demand rows and reserve links for substitute
 * materials during an MRP recalculation, once a main-material demand row carries substitution
 * data. OnExecuteSubLogicUnit runs ProcessSubsMtrlDelayDemand. For each qualifying main row, that
 * method first builds the key substitute entries and their non-key companions, then recomputes the
 * main entry and the substitute entries tied to it, and then redistributes the substitute reserve
 * links. Reserve-link work splits an entry's total demand over its links in descending SrcInterID
 * order, then moves supply rows freed from over-supplied links to links that lack supply. The
 * parent-supply query cache and the list of created no-source links live as long as the object;
 * the last part of OnExecuteSubLogicUnit keys the new demands and links and hands them to the
 * delay-demand manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomView;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using Enu_ScrapRateType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_ScrapRateType;
using Enu_ReleaseType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType;
using Enu_BOMMaterialType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMMaterialType;
using Enu_BOMDosageType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMDosageType;
using Enu_MrpDemandExtendControl = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpDemandExtendControl;
namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.DelayDemandStrategy
{
    /// <summary>
    /// Derived classes bind the shared flow to one demand bill type by providing DemandFormId, the
    /// PPBom entry metadata, the substitution strategy and the header demand org. Everything else
    /// reads and writes the bill's entry rows as DynamicObject fields such as BaseStdQty,
    /// BaseNeedQty, BaseMustQty and UseRate.
    /// </summary>
    public abstract class CreateDelayDemandByPPBomSub : AbstractDelayDemandStrategy
    {
        /// <summary>
        /// Parent supply rows read from the reserve-link tables, keyed by parent form id and parent
        /// entry id joined with a bar. GetParentSupplyInfoFromDic fills an entry on first use and
        /// keeps it for the lifetime of this object, so a second lookup on the same key does not
        /// query the database again.
        /// </summary>
        private Dictionary<string, DynamicObjectCollection> DicParentSupply = new Dictionary<string, DynamicObjectCollection>();
        /// <summary>
        /// No-source reserve links created while reallocating main and substitute links. They are
        /// appended to the new reserve links in OnExecuteSubLogicUnit, but only when at least one
        /// new link has a positive BaseDemandQty.
        /// </summary>
        private List<DynamicObject> lstNoSrcLinkData = new List<DynamicObject>();

        /// <summary>
        /// Form id of the demand bill this strategy works on. A main demand row is processed only
        /// when its RelationFormId_Id equals it, and it is written as DemandFormID_Id on the
        /// substitute reserve links.
        /// </summary>
        public abstract string DemandFormId { get; }

        public abstract FormMetadata DemandFormMetadata { get; }

        /// <summary>
        /// Supplies the set of entry ids being recalculated (LstReSubCalEntryIds), the demand-row
        /// factory used by CreateRelativeDemandData, and the target form metadata used to key the
        /// saved bills.
        /// </summary>
        public abstract AbstractPPBomSubStrategy PPBomSubStrategy { get; }

        /// <summary>
        /// Its EntryName is the property name under which each bill object holds its entry rows;
        /// most methods here reach the rows through it.
        /// </summary>
        public abstract Kingdee.BOS.Core.Metadata.EntityElement.Entity PPBomEntryMetaData { get; }

        /// <summary>
        /// Demand organization id read from the bill header; it is copied to DemandOrgID_Id of each
        /// substitute reserve link built here.
        /// </summary>
        public abstract long GetHeadDemandOrgId(DynamicObject ppbomData);

        /// <summary>
        /// Turns base-unit quantities back into entry-unit quantities for the bills about to be
        /// saved. All conversion keys are collected first so GetUnitConvertRates is called once.
        /// Each bill then has its use rates reset by RestPPBomUseRate before its rows are
        /// converted. Only rows listed in LstReSubCalEntryIds with a non-blank ReplacePolicy are
        /// converted; their BaseStdQty, BaseNeedQty and BaseMustQty are read, not written.
        /// </summary>
        public virtual void ConvertPPBomBaseQtyToQty(List<DynamicObject> ppbomDatas)
        {
            if (ListUtils.IsEmpty(ppbomDatas))
            {
                return;
            }
            // Distinct keys built by GetBaseToUnitKey, so rows sharing a material master and unit
            // pair share one rate.
            List<string> unitKyes = new List<string>();
            foreach (var ppbomData in ppbomDatas)
            {
                DynamicObjectCollection entryRows = ppbomData[PPBomEntryMetaData.EntryName] as DynamicObjectCollection;
                foreach (var entryRow in entryRows)
                {
                    string key = GetBaseToUnitKey(entryRow);
                    if (!unitKyes.Contains(key))
                    {
                        unitKyes.Add(key);
                    }
                }
            }
            // One call returns every needed rate, keyed as GetBaseToUnitKey builds it; a row whose
            // key is absent here makes the lookup in ConvertBaseToUnitQty throw.
            Dictionary<string, UnitConvert> dicRate = AppServiceContext.CommonService.GetUnitConvertRates(Context, unitKyes);
            foreach (var ppbomData in ppbomDatas)
            {
                //将BOM里面被调整过的使用率 置为最初的状态
                RestPPBomUseRate(ppbomData);
                DynamicObjectCollection entryRows = ppbomData[PPBomEntryMetaData.EntryName] as DynamicObjectCollection;
                foreach (var entryRow in entryRows)
                {
                    string ppbomEntryid = entryRow["Id"].ToString();
                    // Rows outside the current substitution recalculation keep their stored unit
                    // quantities.
                    if (!this.PPBomSubStrategy.LstReSubCalEntryIds.Contains(ppbomEntryid))
                    {
                        continue;
                    }
                    string replacePolicy = entryRow.GetDynamicValue<string>("ReplacePolicy");
                    if (string.IsNullOrWhiteSpace(replacePolicy))
                    {
                        continue;
                    }
                    //有替代策略的行都要对替换件计算数量
                    entryRow["StdQty"] = ConvertBaseToUnitQty(dicRate, entryRow, entryRow.GetDynamicValue<decimal>("BaseStdQty"));
                    entryRow["NeedQty"] = ConvertBaseToUnitQty(dicRate, entryRow, entryRow.GetDynamicValue<decimal>("BaseNeedQty"));
                    entryRow["MustQty"] = ConvertBaseToUnitQty(dicRate, entryRow, entryRow.GetDynamicValue<decimal>("BaseMustQty"));
                    //换算值计算之后需要赋值一次未领数量
                    entryRow["NoPickedQty"] = entryRow["MustQty"];
                    // The base no-picked quantity is copied from BaseMustQty, so both no-picked
                    // fields restart at the full must quantity of the recalculated row.
                    entryRow["BaseNoPickedQty"] = entryRow["BaseMustQty"];
                }
            }
        }

        // 在计划订单子集里面 附加主料替代需求行缺料量
        protected override void OnExecuteSubLogicUnit()
        {
            //没有重算到子项不执行后续处理
            if (!this.MrpGlobalDataContext.IsPPBomSubReCal)
            {
                return;
            }
            // Collects the main-material demand rows whose entries were recomputed. They are keyed
            // and passed to UpdateDemandInfo together with the new substitute demands, but only
            // when at least one new substitute demand exists.
            List<DynamicObject> mainItemDemandDatas = new List<DynamicObject>();
            // 替代料产生延期策略
            ProcessSubsMtrlDelayDemand(mainItemDemandDatas);
            // DelayDemandDataEntities is filled through AddDelayDemandData during
            // ProcessSubsMtrlDelayDemand; with no qualifying main row nothing is saved or handed
            // on.
            if (ListUtils.IsEmpty(this.DelayDemandDataEntities))
            {
                return;
            }
            // Bills are converted to entry units and keyed before the demand rows derived from
            // their entries are keyed below.
            SavePPBomData();

            // Each delay context holds at most one demand row, and none once
            // RemoveExistsDemandData has cleared it. The null filter and Distinct leave one
            // reference per demand object.
            List<DynamicObject> newPlanOrderDatas = this.DelayDemandDataEntities.SelectMany(o => o.DemandDataEntities).Where(o => o != null).Distinct().ToList();
            if (newPlanOrderDatas.Count > 0)
            {
                if (!ListUtils.IsEmpty(mainItemDemandDatas))
                {
                    newPlanOrderDatas.AddRange(mainItemDemandDatas);
                }
                // References are loaded before keys are assigned. Both calls take the object type
                // of the first row, so all rows in the list, main demand rows included, are
                // expected to share that type.
                AppServiceContext.DBService.LoadReferenceObject(base.Context, newPlanOrderDatas.ToArray(), newPlanOrderDatas.First().DynamicObjectType, true);
                AppServiceContext.DBService.AutoSetPrimaryKey(base.Context, newPlanOrderDatas.ToArray(), newPlanOrderDatas.First().DynamicObjectType);
                foreach (DemandData delayDemand in newPlanOrderDatas)
                {
                    //延期需求需要更新计划跟踪相关字段
                    ((IMRPCustomizePolicy)base.ExtendServiceProvider.GetService(typeof(IMRPCustomizePolicy))).UpdateDemandInfo(delayDemand, base.ExtendServiceProvider);
                }
                MrpDemandDimContext.MrpDelayDemandDataManage.LstDelayDemandDynamicObjectData.AddRange(newPlanOrderDatas);

                // 记录累计已经产生的需求
                if (MrpGlobalDataContext.IsPreciseSelBill)
                {
                    MrpGlobalDataContext.UsedDemandEntryIds.AddRange(newPlanOrderDatas.Select(c => ((DemandData)c).Id));
                }
            }

            // Links left at zero demand after reallocation are dropped, and Distinct keeps one
            // reference per link object.
            List<DynamicObject> lstNewReserveLinkData = this.DelayDemandDataEntities.Where(o => o.ReserveLinkDataEntity != null && ((ReserveLinkView)o.ReserveLinkDataEntity).BaseDemandQty > decimal.Zero).Select(o => o.ReserveLinkDataEntity).Distinct().ToList();
            if (lstNewReserveLinkData.Count > 0)
            {
                // The no-source links made in UpdateMainItemReserveLink and
                // UpdateSubsReserveLinkAfter join the list here, so they get primary keys together
                // with the other new links.
                lstNewReserveLinkData.AddRange(this.lstNoSrcLinkData);
                AppServiceContext.DBService.AutoSetPrimaryKey(base.Context, lstNewReserveLinkData.ToArray(), lstNewReserveLinkData.First().DynamicObjectType);
                MrpDemandDimContext.MrpDelayDemandDataManage.LstReserveLinkData.AddRange(lstNewReserveLinkData);
            }

            // Each delay context that still has a demand row becomes a fresh MrpDemandContext,
            // built by InitializeMrpNetCalcContext from its substitution data and first demand
            // row. Contexts whose demands were cleared are skipped.
            List<MrpDemandContext> lstMrpDemandContext = new List<MrpDemandContext>();
            foreach (MrpDelayDemandContext item in DelayDemandDataEntities)
            {
                if (item.DemandDataEntities.Count > 0)
                {
                    lstMrpDemandContext.Add(InitializeMrpNetCalcContext(item.MrpSubstitutionData, item.DemandDataEntities.FirstOrDefault()));
                }
            }

            if (!ListUtils.IsEmpty(lstMrpDemandContext))
            {
                MrpDemandDimContext.MrpDelayDemandDataManage.LstDelayNewMrpDemand.AddRange(lstMrpDemandContext);
            }

        }

        /// <summary>
        /// 由主料需求行产生替代子项的延期需求，只处理上级已经下达的主料需求行
        /// </summary>
        private void ProcessSubsMtrlDelayDemand(List<DynamicObject> mainItemDemandDatas)
        {
            // For each demand context row, substitution data from all its relation links is
            // gathered, then the filters below apply. A row that passes is processed in a fixed
            // order: substitute entries, then the main entry, then the substitute reserve links.
            // UpdateMainItemInfo and UpdateSubsReserveLinkAfter read the entries and delay
            // contexts that CreateMrpDelayDemandData has just created.
            foreach (MrpDemandContext mrpDemandContextRow in this.MrpDemandContextRows)
            {
                IEnumerable<MrpSubstitutionData> substitutionDatas = mrpDemandContextRow.MrpRelationLinkDataList.SelectMany(o => o.MrpSubstitutionDataList);
                if (ListUtils.IsEmpty(substitutionDatas))
                {
                    continue;
                }
                var curDemandData = (DemandData)mrpDemandContextRow.DemandDataEntity;
                // 主料需求单是PPBOM的本身才产生替代子项的延期需求
                if (curDemandData.RelationFormId_Id != this.DemandFormId)
                {
                    continue;
                }
                // 替代关系产生的延期需求，这个需求单的相关上级分配的需求必须要下达，即主料只有下达后，才产生替代子项的延期需求
                if (!MrpNetCalcUtil.HasDemandExtendAttribute(curDemandData, Enu_MrpDemandExtendControl.Subs) || string.IsNullOrWhiteSpace(curDemandData.ParentInterId))
                {
                    continue;
                }
                // The bill is looked up by the demand row's RelationInterId from the delay-demand
                // manager; rows whose bill is not found are skipped.
                DynamicObject parentDemandDyobj = this.MrpDemandDimContext.MrpDelayDemandDataManage.GetBillData(curDemandData.RelationInterId, DemandFormId);
                if (parentDemandDyobj == null)
                {
                    continue;
                }
                // The same bill can be added once per qualifying main row; SavePPBomData applies
                // Distinct when keying.
                ParentPlanOrderItems.Add(parentDemandDyobj);
                // Each substitution record updates a key substitute entry and gets its own delay
                // context; several records that map to the same entry row add into that row.
                foreach (MrpSubstitutionData substitutionData in substitutionDatas)
                {
                    CreateMrpDelayDemandData(substitutionData, parentDemandDyobj);
                }
                UpdateMainItemInfo(mrpDemandContextRow, substitutionDatas, parentDemandDyobj);
                mainItemDemandDatas.Add(mrpDemandContextRow.DemandDataEntity);
                UpdateSubsReserveLinkAfter(mrpDemandContextRow, parentDemandDyobj);
            }
        }

        protected override void CreateMrpDelayDemandData(object mrpDemandData, DynamicObject planOrderData)
        {
            // The argument is expected to be an MrpSubstitutionData. The new context is registered
            // through AddDelayDemandData before CreateKeySubsMtrlPLBomEntryData fills it.
            // RemoveExistsDemandData therefore already finds it in DelayDemandDataEntities, but
            // passes over it because its PLBomEntryDataEntity is still unset.
            MrpSubstitutionData mrpSubstitutionData = mrpDemandData as MrpSubstitutionData;
            var mrpDelayDemandContext = new MrpDelayDemandContext
            {
                PlanOrderDataEntity = planOrderData,
                ReserveLinkDataEntity = mrpSubstitutionData.ReserveLinkDataEntity,
                MrpSubstitutionData = mrpSubstitutionData
            };
            base.AddDelayDemandData(mrpDelayDemandContext);
            CreateKeySubsMtrlPLBomEntryData(mrpDelayDemandContext);
        }

        /// <summary>
        /// 按生产BOM重算主料替代关系的关键子项(产生数据的需求行，需要补充“来源于需求上级分配”类型的需求)
        /// </summary>
        /// <param name="mrpDelayDemandContext"></param>
        protected virtual void CreateKeySubsMtrlPLBomEntryData(MrpDelayDemandContext mrpDelayDemandContext)
        {
            // OwnerContext.OwnerContext leads from the substitution record through its relation
            // link to the main demand context. The main row's RelationEntryId identifies the main
            // entry in this bill.
            MrpSubstitutionData mrpSubstitutionData = mrpDelayDemandContext.MrpSubstitutionData;
            MrpDemandContext mainMrpDemandContextRow = mrpSubstitutionData.OwnerContext.OwnerContext;
            var mainDemandData = (DemandData)mainMrpDemandContextRow.DemandDataEntity;
            DynamicObject planOrderData = mrpDelayDemandContext.PlanOrderDataEntity;
            DynamicObjectCollection ppbomEntryRows = planOrderData[PPBomEntryMetaData.EntryName] as DynamicObjectCollection;
            // Entry rows indexed by Id. ToDictionary throws if two rows share an Id, and the
            // indexer below throws if the main entry id is not in the bill.
            Dictionary<long, DynamicObject> dicPPBomEntry = (from d in ppbomEntryRows
                                                             select d).ToDictionary(d => Convert.ToInt64(d["Id"]));
            DynamicObject plBomParentEntryData = dicPPBomEntry[Convert.ToInt64(mainDemandData.RelationEntryId)];

            TreeEntity subsBomEntryView = (TreeEntity)mrpSubstitutionData.SubsMtrlDataInfo.BomEntryRow;

            MaterialData subsMaterialData = (MaterialData)MrpGlobalDataContext.MaterialDataObject(subsBomEntryView.MATERIALIDCHILD_Id);
            // The substitute entry is located through STEntryId on its BOM row. A clone with
            // zeroed base quantities is recalculated from this substitution record's write-off
            // quantities alone, so it holds just this record's share and can be added onto the
            // real entry.
            DynamicObject subsItemPPBomEntry = this.GetSubsKeyPPBomEntry(dicPPBomEntry, mrpSubstitutionData.SubsMtrlDataInfo);
            var subsKeyItemPPBomEntry = OrmUtils.Clone(subsItemPPBomEntry, false, true) as DynamicObject;
            subsKeyItemPPBomEntry["BaseStdQty"] = 0;
            subsKeyItemPPBomEntry["BaseNeedQty"] = 0;
            subsKeyItemPPBomEntry["BaseMustQty"] = 0;
            // RecalcPPBomEntryQtyField sets the clone's BaseStdQty to BaseWriteOffQty. Its
            // BaseNeedQty becomes BaseWriteOffBySubActQty or a scrap-based value, and its UseRate
            // is set relative to the main entry. MegerPPBomentryQty does not carry the clone's
            // UseRate over.
            this.RecalcPPBomEntryQtyField(mrpSubstitutionData.OwnerContext.OwnerContext, subsKeyItemPPBomEntry, plBomParentEntryData, mrpSubstitutionData.BaseWriteOffQty, mrpSubstitutionData.BaseWriteOffBySubActQty);
            if (subsItemPPBomEntry != null)
            {
                // After merging, the real entry's UseRate is recomputed against the bill's
                // BaseQty. Demand rows already made for this entry by an earlier record are
                // cleared, so the one demand built next covers the accumulated quantity.
                MegerPPBomentryQty(mrpSubstitutionData, subsItemPPBomEntry, subsKeyItemPPBomEntry);
                this.RecalcPPBomEntryUseRate(subsItemPPBomEntry, planOrderData);
                //这里需要对以前生产的数据进行删除
                this.RemoveExistsDemandData(subsItemPPBomEntry);
                mrpDelayDemandContext.PLBomEntryDataEntity = subsItemPPBomEntry;
                // A material with CsdScrap set demands the scrap-inclusive BaseNeedQty, otherwise
                // BaseStdQty. The same choice recurs wherever a demand or link quantity is taken
                // from an entry.
                decimal baseNeedQty = subsMaterialData.CsdScrap ? subsItemPPBomEntry.GetDynamicValue<decimal>("BaseNeedQty") : subsItemPPBomEntry.GetDynamicValue<decimal>("BaseStdQty");
                this.CreateRelativeDemandData(mainMrpDemandContextRow, mrpDelayDemandContext, baseNeedQty);
            }
            // Receives the merged real entry rather than the clone, so the substitute link's
            // demand starts at the entry's accumulated quantity; UpdateSubsReserveLinkAfter later
            // divides it among all links on that entry.
            UpdateSubsReserveLinkData(mrpSubstitutionData, planOrderData, subsItemPPBomEntry);
            //最后产生关键项的非关键子替代料；
            this.CreateNonKeySubsMtrlPLBomEntryData(mrpSubstitutionData, mrpDelayDemandContext, subsItemPPBomEntry, dicPPBomEntry);
        }

        /// <summary>
        /// 生产BOM关键物料从替代方向初始齐套的基本单位合并
        /// </summary>
        /// <param name="mrpSubstitutionData"></param>
        /// <param name="mainPlbomentry"></param>
        /// <param name="subPlbomentry"></param>
        private void MegerPPBomentryQty(MrpSubstitutionData mrpSubstitutionData, DynamicObject mainPlbomentry, DynamicObject subPlbomentry)
        {
            // Adds the clone's standard and need quantities to the real entry, then reconciles the
            // two. If the summed need exceeds what the summed standard implies, standard is
            // derived back from need with Ceil rounding; otherwise need and must are derived from
            // standard. Example (Loss formula, ScrapRate 10, no fixed scrap, precision 2): entry
            // 10/11 plus clone 5/6 gives 15/17. Need from 15 is 16.5, below 17, so BaseStdQty
            // becomes 17/1.1 rounded up, 15.46, and BaseMustQty is 17 or 15.46 depending on
            // IsGetScrapd.
            mainPlbomentry["BaseStdQty"] = mainPlbomentry.GetDynamicValue<decimal>("BaseStdQty") + subPlbomentry.GetDynamicValue<decimal>("BaseStdQty");
            mainPlbomentry["BaseNeedQty"] = mainPlbomentry.GetDynamicValue<decimal>("BaseNeedQty") + subPlbomentry.GetDynamicValue<decimal>("BaseNeedQty");

            decimal calNeedQty = this.CalPlBomEntryBaseNeedQty(mrpSubstitutionData.OwnerContext.OwnerContext, mainPlbomentry, mainPlbomentry.GetDynamicValue<decimal>("BaseStdQty"));

            if (calNeedQty < mainPlbomentry.GetDynamicValue<decimal>("BaseNeedQty"))
            {
                mainPlbomentry["BaseStdQty"] = this.CalPLBomEntryStdQty(mrpSubstitutionData.OwnerContext.OwnerContext, mainPlbomentry, mainPlbomentry.GetDynamicValue<decimal>("BaseNeedQty"));
                mainPlbomentry["BaseMustQty"] = mainPlbomentry.GetDynamicValue<bool>("IsGetScrapd") ? mainPlbomentry.GetDynamicValue<decimal>("BaseNeedQty") : mainPlbomentry.GetDynamicValue<decimal>("BaseStdQty");
            }
            else
            {
                RecalcPPBomEntryNeedAndMustQty(mrpSubstitutionData.OwnerContext.OwnerContext, mainPlbomentry, mainPlbomentry.GetDynamicValue<decimal>("BaseStdQty"));
            }
        }

        private void RemoveExistsDemandData(DynamicObject ppbomRow)
        {
            // Clears the demand rows of every delay context whose entry row Equals the given one
            // and leaves the contexts in the list. Contexts without demand rows add nothing to the
            // new demands or to LstDelayNewMrpDemand in OnExecuteSubLogicUnit.
            foreach (var item in DelayDemandDataEntities)
            {
                DynamicObject subPBomEntry = item.PLBomEntryDataEntity as DynamicObject;
                if (subPBomEntry != null && subPBomEntry.Equals(ppbomRow))
                {
                    item.DemandDataEntities.Clear();
                }
            }
        }

        protected void RecalcPPBomEntryUseRate(DynamicObject ppBomEntry, DynamicObject ppBomData)
        {
            // UseRate is the entry's standard quantity as a percentage of its full BOM quantity,
            // BaseQty times BaseNumerator over BaseDenominator; fixed-dosage rows use a header
            // quantity of 1. Example: BaseQty 100, numerator 2, denominator 1 and BaseStdQty 150
            // give 100 × 150 × 1 / (2 × 100) = 75, rounded to 10 decimals away from zero.
            decimal baseQty = ppBomData.GetDynamicValue<decimal>("BaseQty");
            decimal baseStdQty = ppBomEntry.GetDynamicValue<decimal>("BaseStdQty");
            //固定用量按单位数量计算
            if (ppBomEntry.GetDynamicValue<string>("DosageType") == Enu_BOMDosageType.Fixed.ToString("D"))
            {
                baseQty = 1;
            }
            ppBomEntry["UseRate"] = 100 * (baseStdQty * ppBomEntry.GetDynamicValue<decimal>("BaseDenominator")) / (ppBomEntry.GetDynamicValue<decimal>("BaseNumerator") * baseQty);
            ppBomEntry["UseRate"] = Kingdee.BOS.MathUtil.Round(ppBomEntry.GetDynamicValue<decimal>("UseRate"), 10, RoundMode.AwayFromZero);
        }

        protected virtual void UpdateMainItemInfo(MrpDemandContext mrpDemandContextRow, IEnumerable<MrpSubstitutionData> mrpSubstitutionDataItems, DynamicObject ppbomData)
        {
            // Recomputes the main entry from its reserve links and pushes the result to the main
            // demand row and its links. It then rescales the grouped substitute entries from the
            // main entry, and finally adjusts their already queued demand rows and reserve links.
            var demandData = (DemandData)mrpDemandContextRow.DemandDataEntity;
            DynamicObjectCollection ppbomEntryRows = ppbomData[PPBomEntryMetaData.EntryName] as DynamicObjectCollection;
            Dictionary<long, DynamicObject> dicPPBomEntry = (from d in ppbomEntryRows
                                                             select d).ToDictionary(d => Convert.ToInt64(d["Id"]));
            DynamicObject ppbomEntry = dicPPBomEntry[Convert.ToInt64(demandData.RelationEntryId)];
            MaterialData mainMaterialData = (MaterialData)mrpDemandContextRow.MaterialDataEntity;

            TreeEntity mainBomEntryView = (TreeEntity)mrpDemandContextRow.MainMtrlSubsDataInfo.BomEntryRow;
            // BaseStdQty is reset from the summed BaseDemandQty of the main row's links, and
            // UseRate becomes the new standard as a percentage of the old one. A non-positive
            // standard then zeroes all three quantities.
            this.RecalcPPBomEntryQtyByReserveQty(mrpDemandContextRow, ppbomEntry);
            if (ppbomEntry.GetDynamicValue<decimal>("BaseStdQty") <= decimal.Zero)
            {
                ppbomEntry["BaseStdQty"] = ppbomEntry["BaseNeedQty"] = ppbomEntry["BaseMustQty"] = decimal.Zero;
            }
            // All four demand quantities on the main row take one value: BaseNeedQty for CsdScrap
            // materials, otherwise BaseStdQty.
            demandData.BaseGrossQty = demandData.BaseDemandQty = demandData.BaseOrderQty = demandData.BaseQty = mainMaterialData.CsdScrap ? ppbomEntry.GetDynamicValue<decimal>("BaseNeedQty") : ppbomEntry.GetDynamicValue<decimal>("BaseStdQty");
            this.UpdateMainItemReserveLink(mrpDemandContextRow, ppbomEntry, ppbomData);
            List<DynamicObject> subPPBomEntryRows = new List<DynamicObject>();
            // 当前行必须要有替代料分组信息
            string subEntryKey = $"{mainBomEntryView.ParentRowId}|{mainBomEntryView.ReplaceGroup}|{mainBomEntryView.MRPPriority}|{0}";
            // The key joins the main BOM row's parent row, replace group and MRP priority with a
            // literal 0. Without a matching group the substitute list is empty and the method ends
            // at the join check below.
            if (!MrpDemandDimContext.MrpDelayDemandDataManage.BomEntrySubInfoGroups.TryGetValue(subEntryKey, out subPPBomEntryRows))
            {
                subPPBomEntryRows = new List<DynamicObject>();
            }
            // Pairs each bill entry with the grouped substitute BOM rows whose STEntryId equals
            // the entry Id; this is the bridge from BOM rows to the bill's entry rows.
            var subPPbomEntryInfos = from k in dicPPBomEntry
                                     join v in subPPBomEntryRows on k.Key equals v.GetDynamicValue<long>("STEntryId", 0)
                                     select new { k.Value, v };
            if (ListUtils.IsEmpty(subPPbomEntryInfos))
            {
                return;
            }
            foreach (var subEntryInfo in subPPbomEntryInfos)
            {
                DynamicObject keySubsplbomEntry = subEntryInfo.Value;
                // Each substitute entry is rescaled from the main entry's standard quantity by BOM
                // ratio and takes the main UseRate. It is zeroed when its own must quantity or the
                // main standard quantity is not positive.
                this.RecalcPPBomEntryQtyByMainQty(mrpDemandContextRow, keySubsplbomEntry, ppbomEntry);
                keySubsplbomEntry["UseRate"] = ppbomEntry.GetDynamicValue<decimal>("UseRate");
                if (keySubsplbomEntry.GetDynamicValue<decimal>("BaseMustQty") <= decimal.Zero || ppbomEntry.GetDynamicValue<decimal>("BaseStdQty") <= decimal.Zero)
                {
                    keySubsplbomEntry["BaseStdQty"] = keySubsplbomEntry["BaseNeedQty"] = keySubsplbomEntry["BaseMustQty"] = decimal.Zero;
                }
            }

            // 需要在计划订单，删除主料替代关系子行
            MrpDemandDataContext mrpDemandDataContext = mrpDemandContextRow.OwnerDataContext as MrpDemandDataContext;
            // All demand context rows queued in the owning data context, grouped by relation form;
            // only the group of this strategy's form is matched against the substitute entries.
            IEnumerable<MrpDemandContext> mrpDemandContextRows = mrpDemandDataContext.SortedDataQueue.SelectMany(o => o);
            Dictionary<string, IGrouping<string, MrpDemandContext>> grpDemandContextRows = mrpDemandContextRows.GroupBy(o =>
            {
                return ((DemandData)o.DemandDataEntity).RelationFormId_Id;
            }).ToDictionary(o => o.Key);
            //当前级别或再上一级的padj创建的行肯定在当前列表；
            List<MrpDemandContext> mrpDemandContextPadjRows = new List<MrpDemandContext>();
            // If the queue holds no rows of this form, no queued demand rows or links are
            // adjusted, though the substitute entries above have already been rescaled.
            if (grpDemandContextRows.TryGetValue(this.DemandFormId, out var padjMrpDemandContextRows))
            {
                mrpDemandContextPadjRows = padjMrpDemandContextRows.ToList();
            }

            // Matches queued demand rows to substitute entries where RelationEntryId equals the
            // entry Id as text. Each match carries the demand context, the entry and the
            // substitute BOM row.
            var noKeyItems = from t1 in mrpDemandContextPadjRows
                             join t2 in subPPbomEntryInfos on ((DemandData)t1.DemandDataEntity).RelationEntryId equals t2.Value["Id"].ToString()
                             select new { MrpNetCalcContext = t1, PLBomEntryView = t2.Value, bomEntryRow = t2.v };
            // Ids of saved reserve links (Id > 0) that have no matching main link or whose
            // matching main link has no demand. They are deleted in one call after the loop.
            var deletePriors = new List<object>();
            foreach (var item in noKeyItems)
            {
                DemandData keyItemDemand = (DemandData)item.MrpNetCalcContext.DemandDataEntity;
                MaterialData keyItemMaterialData = (MaterialData)item.MrpNetCalcContext.MaterialDataEntity;
                DynamicObject keyItemEntry = item.PLBomEntryView;
                // The queued substitute demand row takes the rescaled UseRate as SupRate and the
                // entry's need or standard quantity, and is added to ParentDelayDemandRows.
                keyItemDemand.SupRate = keyItemEntry.GetDynamicValue<decimal>("UseRate");
                keyItemDemand.BaseGrossQty = keyItemDemand.BaseDemandQty = keyItemDemand.BaseOrderQty = keyItemDemand.BaseQty = keyItemMaterialData.CsdScrap ? keyItemEntry.GetDynamicValue<decimal>("BaseNeedQty") : keyItemEntry.GetDynamicValue<decimal>("BaseStdQty");
                this.MrpGlobalDataContext.ParentDelayDemandRows.Add(keyItemDemand);
                TreeEntity keyTreeEntry = (TreeEntity)item.bomEntryRow;
                var keyItemRelationLinkGroup = new List<MrpRelationLinkData>();
                for (int i = 0; i < item.MrpNetCalcContext.MrpRelationLinkDataList.Count; i++)
                {
                    MrpRelationLinkData mrpRelationLinkData = item.MrpNetCalcContext.MrpRelationLinkDataList[i];
                    MrpReserveLinkView subReserveLinkView = (MrpReserveLinkView)mrpRelationLinkData.ReserveLinkDataEntity;
                    subReserveLinkView.SupRate = keyItemEntry.GetDynamicValue<decimal>("UseRate");
                    // A substitute link is paired with the main row's link that has the same
                    // source form, bill and entry. With no match, or when the matched main link
                    // has no demand, the link is set aside for removal; otherwise its demand is
                    // derived from the main link's demand.
                    var keyItemrelationLink = this.FindSrcSameReserveLink(mrpDemandContextRow.MrpRelationLinkDataList, mrpRelationLinkData);
                    if (keyItemrelationLink == null)
                    {
                        if (subReserveLinkView.Id > 0)
                        {
                            deletePriors.Add(subReserveLinkView.Id);
                        }
                        keyItemRelationLinkGroup.Add(mrpRelationLinkData);
                        continue;
                    }
                    else
                    {
                        var keyItemReserveLinkView = (MrpReserveLinkView)keyItemrelationLink.ReserveLinkDataEntity;
                        if (keyItemReserveLinkView.BaseDemandQty <= decimal.Zero)
                        {
                            subReserveLinkView.BaseDemandQty = decimal.Zero;
                            if (subReserveLinkView.Id > 0)
                            {
                                deletePriors.Add(subReserveLinkView.Id);
                            }
                            keyItemRelationLinkGroup.Add(mrpRelationLinkData);
                            continue;
                        }
                        else
                        {
                            // GetChildQtyByMain converts the main link's demand to a parent
                            // quantity and applies the substitute BOM row's ratio and scrap. The
                            // result is rounded up to the substitute material's base-unit
                            // precision.
                            var keyItemQty = this.GetChildQtyByMain(keyItemrelationLink, keyTreeEntry, mainMaterialData.CsdScrap, keyItemMaterialData.CsdScrap, ppbomEntry);
                            var materialData = (MaterialData)MrpGlobalDataContext.MaterialDataObject(subReserveLinkView.Material_Id);
                            subReserveLinkView.BaseDemandQty = Kingdee.BOS.MathUtil.Round(keyItemQty, (int)materialData.BaseUnitID.Precision, RoundMode.Ceiling);
                        }
                    }
                }
                // Links are removed after the index loop, so the loop's count and positions stay
                // valid while it runs.
                keyItemRelationLinkGroup.ForEach(o => item.MrpNetCalcContext.MrpRelationLinkDataList.Remove(o));
            }
            if (deletePriors.Count > 0)
            {
                // Only links with database ids are deleted here; unsaved links are just dropped
                // from the relation list.
                MFGDataManagerUtil.DeleteDataNoCache(Context, deletePriors.ToArray(), MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo.GetDynamicObjectType(), null);
            }
        }

        /// <summary>
        /// 按生产BOM重算 更新主料行关联的预留链接
        /// </summary>
        /// <param name="mrpDemandContextRow"></param>
        /// <param name="mainItemEntry"></param>
        /// <param name="ppbomData"></param>
        public void UpdateMainItemReserveLink(MrpDemandContext mrpDemandContextRow, DynamicObject mainItemEntry, DynamicObject ppbomData)
        {
            // Redistributes the main entry's demand across the main row's reserve links; nothing
            // happens when the row has no links or its first link has no reserve-link object. Each
            // link except the last gets the child quantity expanded from its parent supply, capped
            // by what remains and rounded up, and the last link takes the remainder. Example: a
            // total of 100 and three links whose parents expand to 60 and 50 give 60, 40 and 0.
            if (mrpDemandContextRow.MrpRelationLinkDataList.Count > 0 && mrpDemandContextRow.MrpRelationLinkDataList.FirstOrDefault().ReserveLinkDataEntity != null)
            {
                List<DynamicObject> lstReserveLink = mrpDemandContextRow.MrpRelationLinkDataList.Select(p => p.ReserveLinkDataEntity).ToList();
                AppServiceContext.DBService.LoadReferenceObject(base.Context, lstReserveLink.ToArray(), lstReserveLink.FirstOrDefault().DynamicObjectType, true);
                var mainItemMaterialId = mainItemEntry.GetDynamicValue<long>("MaterialID_Id");
                var mainItemMaterialData = (MaterialData)MrpGlobalDataContext.MaterialDataObject(mainItemMaterialId);
                MaterialData mainMaterialData = (MaterialData)mrpDemandContextRow.MaterialDataEntity;
                int index = 1;
                // The order compares SrcInterID as text, so "9" comes before "10". Links with a
                // null or empty SrcInterID sort last.
                var orderRsult = mrpDemandContextRow.MrpRelationLinkDataList.Select(d => d.ReserveLinkDataEntity).OrderByDescending(p => p.GetDynamicValue<string>("SrcInterID"));
                decimal mainDemand = 0;
                decimal demandQty = 0;
                // Total demand follows the entry material's CsdScrap flag, while the rounding
                // below uses the precision of the demand context's material.
                decimal totalDemandQty = mainItemMaterialData.CsdScrap ? mainItemEntry.GetDynamicValue<decimal>("BaseNeedQty") : mainItemEntry.GetDynamicValue<decimal>("BaseStdQty");
                demandQty = totalDemandQty;
                bool isExcuted = false;
                foreach (var item in orderRsult)
                {
                    var reserveLinkEntryView = (MrpReserveLinkView)item;
                    // Every link, including those that end at zero demand, takes the entry's
                    // UseRate and BOM ratio.
                    reserveLinkEntryView.SupRate = mainItemEntry.GetDynamicValue<decimal>("UseRate");
                    reserveLinkEntryView.BaseNumerator = mainItemEntry.GetDynamicValue<decimal>("BaseNumerator");
                    reserveLinkEntryView.BaseDenominator = mainItemEntry.GetDynamicValue<decimal>("BaseDenominator");
                    if (demandQty > decimal.Zero)
                    {
                        var parentNeedQty = decimal.Zero;
                        DynamicObjectCollection parentSupplyReserveInfo = null;
                        // GetBaseParentQty returns -1 when the parent has no supply rows. That
                        // fails the positive test below and leaves the link's stored demand to be
                        // capped.
                        parentNeedQty = GetBaseParentQty(Context, reserveLinkEntryView, out parentSupplyReserveInfo);
                        if (!ListUtils.IsEmpty(parentSupplyReserveInfo))
                        {
                            // For a link without a source bill, parent supply rows that carry a
                            // source are subtracted, so only the parent supply without a source
                            // counts for this link.
                            if (string.IsNullOrWhiteSpace(reserveLinkEntryView.SrcFormID_Id))
                            {
                                var parentSupplys = parentSupplyReserveInfo.Where(p => !string.IsNullOrWhiteSpace(p.GetDynamicValue<string>("SrcFormId")));
                                if (!ListUtils.IsEmpty(parentSupplys))
                                {
                                    parentNeedQty -= parentSupplys.Sum(o => Convert.ToDecimal(o["BaseSupplyQty"]));
                                }
                            }
                        }
                        // The last link in the order takes the rest of the total whatever its
                        // parent supply. If earlier links used the whole total, this branch is not
                        // reached and the link gets zero.
                        if (index == mrpDemandContextRow.MrpRelationLinkDataList.Count)
                        {
                            var lastQty = totalDemandQty - mainDemand;
                            reserveLinkEntryView.BaseDemandQty = lastQty > demandQty ? demandQty : lastQty;
                            mainDemand += reserveLinkEntryView.BaseDemandQty;
                        }
                        else
                        {
                            if (parentNeedQty > decimal.Zero)//上级物料需求量
                            {
                                // The first parent supply row is the highest-priority one, given
                                // the query's ordering. Its YieldRate goes to the reserve-link
                                // service, which expands the parent quantity into this link's
                                // child need.
                                var fitRate = parentSupplyReserveInfo.FirstOrDefault().GetDynamicValue<decimal>("YieldRate");//这里调整为以PPBOM的配比产量
                                var requireCapacity = ((IReserveLinkService)base.ExtendServiceProvider.GetService(typeof(IReserveLinkService))).GetParentExpandNeedQty(Context, parentNeedQty, reserveLinkEntryView.DataEntity, fitRate);
                                reserveLinkEntryView.BaseDemandQty = requireCapacity > demandQty ? demandQty : requireCapacity;
                            }

                            //当前分配量
                            reserveLinkEntryView.BaseDemandQty = reserveLinkEntryView.BaseDemandQty > demandQty ? demandQty : reserveLinkEntryView.BaseDemandQty;
                            // When the parent gives no positive quantity, the link keeps its
                            // stored BaseDemandQty capped at the remainder. Rounding up can push
                            // the allocated sum past the total; the remainder then turns negative
                            // and the following links get zero.
                            reserveLinkEntryView.BaseDemandQty = Kingdee.BOS.MathUtil.Round(reserveLinkEntryView.BaseDemandQty, (int)mainMaterialData.BaseUnitID.Precision, RoundMode.Ceiling);
                            mainDemand += reserveLinkEntryView.BaseDemandQty;
                        }
                        demandQty = totalDemandQty - mainDemand;
                    }
                    else
                    {
                        reserveLinkEntryView.BaseDemandQty = decimal.Zero;
                    }
                    // Marks that at least one link holds more supply than its new demand; a
                    // no-source link for an unallocated remainder is created only then.
                    if (reserveLinkEntryView.BaseDemandQty < reserveLinkEntryView.EntityList.Sum(p => p.BaseSupplyQty))
                    {
                        //存在不齐套标记
                        isExcuted = true;
                    }
                    index++;
                }
                if (demandQty > decimal.Zero)
                {
                    //增加缺料行的预留链接和供需关联
                    if (isExcuted)
                    {
                        // The leftover demand goes to a new no-source link built by
                        // CreateNoSrciLinkData from the first link. It is kept in lstNoSrcLinkData
                        // for keying later and joins the list and ordering used by the
                        // reallocation.
                        var data = CreateNoSrciLinkData(lstReserveLink.FirstOrDefault(), demandQty);
                        lstNoSrcLinkData.Add(data);
                        lstReserveLink.Add(data);
                        orderRsult = lstReserveLink.OrderByDescending(p => p.GetDynamicValue<string>("SrcInterID"));
                    }
                }
                //需要从高的开始拆分；
                ReallocateMainItemRreserveSuplly(orderRsult, lstReserveLink);
            }
        }

        /// <summary>
        /// 按替代子项的生产BOM行重新分配子项预留链接的需求量
        /// </summary>
        /// <param name="mrpDemandContextRow"></param>
        /// <param name="ppbomData"></param>
        protected virtual void UpdateSubsReserveLinkAfter(MrpDemandContext mrpDemandContextRow, DynamicObject ppbomData)
        {
            // Splits each substitute entry's demand over the reserve links of all delay contexts
            // on that entry, as UpdateMainItemReserveLink does for the main entry, then rebalances
            // supply. Only entries of the given bill are considered, and with no delay contexts or
            // no entry rows nothing happens.
            if (ListUtils.IsEmpty(DelayDemandDataEntities))
            {
                return;
            }
            // Entry rows are read under the fixed property name "PPBomEntry" here, not through
            // PPBomEntryMetaData.EntryName.
            DynamicObjectCollection ppbomEntryRows = ppbomData["PPBomEntry"] as DynamicObjectCollection;
            if (ListUtils.IsEmpty(ppbomEntryRows))
            {
                return;
            }
            var dicEntryReserveLinks = new Dictionary<DynamicObject, List<DynamicObject>>();
            foreach (MrpDelayDemandContext delayDemandContext in DelayDemandDataEntities)
            {
                // Delay contexts accumulate across all main rows handled so far; Contains limits
                // the work to contexts whose entry row belongs to this bill.
                if (!ppbomEntryRows.Contains(delayDemandContext.PLBomEntryDataEntity))
                {
                    continue;
                }
                // The link's SupRate follows the entry's current UseRate before any quantity is
                // split.
                delayDemandContext.ReserveLinkDataEntity["SupRate"] = delayDemandContext.PLBomEntryDataEntity["UseRate"];
                List<DynamicObject> entryReserveLinks = null;
                // Links are grouped per entry row, keeping one copy of a link object shared by
                // several contexts.
                if (dicEntryReserveLinks.TryGetValue(delayDemandContext.PLBomEntryDataEntity, out entryReserveLinks))
                {
                    if (!entryReserveLinks.Contains(delayDemandContext.ReserveLinkDataEntity))
                    {
                        entryReserveLinks.Add(delayDemandContext.ReserveLinkDataEntity);
                    }
                }
                else
                {
                    entryReserveLinks = new List<DynamicObject> { delayDemandContext.ReserveLinkDataEntity };
                    dicEntryReserveLinks[delayDemandContext.PLBomEntryDataEntity] = entryReserveLinks;
                }
            }
            if (ListUtils.IsEmpty(dicEntryReserveLinks))
            {
                return;
            }
            foreach (var entryReserveLinkPair in dicEntryReserveLinks)
            {
                List<DynamicObject> lstReserveLink = entryReserveLinkPair.Value.ToList();
                AppServiceContext.DBService.LoadReferenceObject(base.Context, lstReserveLink.ToArray(), lstReserveLink.FirstOrDefault().DynamicObjectType, true);
                DynamicObject subsPPBomEntry = entryReserveLinkPair.Key;
                MaterialData subsMaterialData = (MaterialData)MrpGlobalDataContext.MaterialDataObject(subsPPBomEntry.GetDynamicValue<long>("MaterialID_Id"));
                int index = 1;
                var orderRsult = lstReserveLink.OrderByDescending(p => p.GetDynamicValue<string>("SrcInterID"));
                decimal allocatedQty = decimal.Zero;
                // Total demand is the entry's BaseNeedQty for CsdScrap materials, otherwise
                // BaseStdQty. demandQty is recomputed after every link, so once it reaches zero or
                // below the remaining links get zero.
                decimal totalDemandQty = subsMaterialData.CsdScrap ? subsPPBomEntry.GetDynamicValue<decimal>("BaseNeedQty") : subsPPBomEntry.GetDynamicValue<decimal>("BaseStdQty");
                decimal demandQty = totalDemandQty;
                bool isExcuted = false;
                foreach (var item in orderRsult)
                {
                    var reserveLinkEntryView = (MrpReserveLinkView)item;
                    if (demandQty > decimal.Zero)
                    {
                        // The last link in this entry's list takes the exact remainder.
                        if (index == lstReserveLink.Count)
                        {
                            var lastQty = totalDemandQty - allocatedQty;
                            reserveLinkEntryView.BaseDemandQty = lastQty > demandQty ? demandQty : lastQty;
                            allocatedQty += reserveLinkEntryView.BaseDemandQty;
                        }
                        else
                        {
                            DynamicObjectCollection parentSupplyReserveInfo = null;
                            decimal parentNeedQty = GetBaseParentQty(Context, reserveLinkEntryView, out parentSupplyReserveInfo);
                            // As for the main links, a link without a source bill counts only the
                            // parent supply rows that carry no source.
                            if (!ListUtils.IsEmpty(parentSupplyReserveInfo) && string.IsNullOrWhiteSpace(reserveLinkEntryView.SrcFormID_Id))
                            {
                                var parentSupplys = parentSupplyReserveInfo.Where(p => !string.IsNullOrWhiteSpace(p.GetDynamicValue<string>("SrcFormId")));
                                if (!ListUtils.IsEmpty(parentSupplys))
                                {
                                    parentNeedQty -= parentSupplys.Sum(o => Convert.ToDecimal(o["BaseSupplyQty"]));
                                }
                            }
                            if (parentNeedQty > decimal.Zero)
                            {
                                var fitRate = parentSupplyReserveInfo.FirstOrDefault().GetDynamicValue<decimal>("YieldRate");
                                var requireCapacity = ((IReserveLinkService)base.ExtendServiceProvider.GetService(typeof(IReserveLinkService))).GetParentExpandNeedQty(Context, parentNeedQty, reserveLinkEntryView.DataEntity, fitRate);
                                reserveLinkEntryView.BaseDemandQty = requireCapacity > demandQty ? demandQty : requireCapacity;
                            }
                            // A link whose parent gives no positive quantity keeps its stored
                            // demand, capped at the remainder and rounded up to the substitute's
                            // base-unit precision.
                            reserveLinkEntryView.BaseDemandQty = reserveLinkEntryView.BaseDemandQty > demandQty ? demandQty : reserveLinkEntryView.BaseDemandQty;
                            reserveLinkEntryView.BaseDemandQty = Kingdee.BOS.MathUtil.Round(reserveLinkEntryView.BaseDemandQty, (int)subsMaterialData.BaseUnitID.Precision, RoundMode.Ceiling);
                            allocatedQty += reserveLinkEntryView.BaseDemandQty;
                        }
                    }
                    else
                    {
                        reserveLinkEntryView.BaseDemandQty = decimal.Zero;
                    }
                    if (reserveLinkEntryView.BaseDemandQty < reserveLinkEntryView.EntityList.Sum(p => p.BaseSupplyQty))
                    {
                        //存在不齐套标记
                        isExcuted = true;
                    }
                    demandQty = totalDemandQty - allocatedQty;
                    index++;
                }
                // A no-source link for the leftover is created only when there is a positive
                // remainder and some link held more supply than its demand.
                if (demandQty > decimal.Zero && isExcuted)
                {
                    //增加缺料行的预留链接和供需关联
                    var data = CreateNoSrciLinkData(lstReserveLink.FirstOrDefault(), demandQty);
                    lstNoSrcLinkData.Add(data);
                    lstReserveLink.Add(data);
                    orderRsult = lstReserveLink.OrderByDescending(p => p.GetDynamicValue<string>("SrcInterID"));
                }
                ReallocateMainItemRreserveSuplly(orderRsult, lstReserveLink);
            }
        }

        /// <summary>
        /// 释放超出需求的供应，再按顺序补给缺少供应的预留链接
        /// </summary>
        private void ReallocateMainItemRreserveSuplly(IOrderedEnumerable<DynamicObject> orderRsult, List<DynamicObject> lstAllReseveLink)
        {
            // Works in two passes over the same links. First every link moves its supply beyond
            // its demand into a shared pool; then links in the given order draw from the pool to
            // cover their shortfall. Links left when the pool runs dry stay short. Example: A
            // demands 50 and holds 70, B demands 40 and holds 20; A releases 20 and B receives it.
            if (ListUtils.IsEmpty(orderRsult))
            {
                return;
            }
            List<DynamicObject> lstFreeSupply = new List<DynamicObject>();
            foreach (DynamicObject reserveLink in lstAllReseveLink)
            {
                ReleaseSupplyToList((ReserveLinkView)reserveLink, ref lstFreeSupply);
            }
            if (ListUtils.IsEmpty(lstFreeSupply))
            {
                return;
            }
            foreach (DynamicObject item in orderRsult)
            {
                var reserveLinkEntryView = (MrpReserveLinkView)item;
                // Shortfall is demand minus the supply rows the link still holds after the release
                // pass.
                decimal lackQty = reserveLinkEntryView.BaseDemandQty - reserveLinkEntryView.EntityList.Sum(p => p.BaseSupplyQty);
                if (lackQty <= decimal.Zero)
                {
                    continue;
                }
                List<DynamicObject> supplys = GetSupplyByDemandQty(lackQty, ref lstFreeSupply);
                if (ListUtils.IsEmpty(supplys))
                {
                    continue;
                }
                // Pool rows, whole or split, become supply rows of this link by being added to its
                // "Entity" collection.
                DynamicObjectCollection supplyRows = item["Entity"] as DynamicObjectCollection;
                foreach (DynamicObject supply in supplys)
                {
                    supplyRows.Add(supply);
                }
            }
        }

        private List<DynamicObject> GetSupplyByDemandQty(decimal demandQty, ref List<DynamicObject> lstSupply)
        {
            // Takes pool rows in list order until demandQty is met. A row that fits is taken whole
            // and removed from the pool. The first row larger than the remainder is split: a clone
            // holding the remainder is returned and the pool row keeps the rest. Example: demand
            // 30 with pool rows of 20 and 25 returns 20 and a 10 clone, leaving one pool row of
            // 15. Zero demand or an empty pool returns an empty list.
            List<DynamicObject> result = new List<DynamicObject>();
            if (demandQty == decimal.Zero || ListUtils.IsEmpty(lstSupply))
            {
                return result;
            }
            List<DynamicObject> usedSupplys = new List<DynamicObject>();
            decimal leftQty = demandQty;
            foreach (DynamicObject supply in lstSupply)
            {
                decimal supplyQty = supply.GetDynamicValue<decimal>("BaseSupplyQty");
                if (supplyQty <= leftQty)
                {
                    result.Add(supply);
                    usedSupplys.Add(supply);
                    leftQty -= supplyQty;
                }
                else
                {
                    DynamicObject splitSupply = OrmUtils.Clone(supply, false, true) as DynamicObject;
                    result.Add(splitSupply);
                    splitSupply["BaseSupplyQty"] = leftQty;
                    splitSupply["GenerateId"] = this.MrpGlobalDataContext.ComputeId;
                    supply["BaseSupplyQty"] = supplyQty - leftQty;
                    leftQty = decimal.Zero;
                }
                if (leftQty <= decimal.Zero)
                {
                    break;
                }
            }
            // Fully used rows are removed after the loop because the foreach is enumerating the
            // same pool list.
            if (!ListUtils.IsEmpty(usedSupplys))
            {
                foreach (DynamicObject usedSupply in usedSupplys)
                {
                    lstSupply.Remove(usedSupply);
                }
            }
            return result;
        }

        private void ReleaseSupplyToList(ReserveLinkView link, ref List<DynamicObject> lstSupply)
        {
            // Moves supply beyond the link's demand into the pool, starting from the first supply
            // row. A row larger than the remaining excess is reduced and a clone holding the
            // excess is pooled; a smaller row is pooled whole and removed from the link. Example:
            // demand 10 with rows of 5 and 30 gives an excess of 25; the 5 row is pooled and
            // removed, and the 30 row keeps 10 while a 20 clone is pooled.
            decimal demandQty = link.BaseDemandQty;
            decimal supplyQty = link.EntityList.Sum(p => p.BaseSupplyQty);
            List<DynamicObject> removeRows = new List<DynamicObject>();
            if (demandQty < supplyQty)
            {
                decimal overQty = supplyQty - demandQty;
                for (int i = 0; i < link.EntityList.Count(); i++)
                {
                    ReserveLinkView.Entity supplyEntry = link.EntityList[i];
                    // Each visited row, kept or removed, is stamped with the current ComputeId.
                    supplyEntry.GenerateId = this.MrpGlobalDataContext.ComputeId;
                    if (supplyEntry.BaseSupplyQty > overQty)
                    {
                        supplyEntry.BaseSupplyQty = supplyEntry.BaseSupplyQty - overQty;
                        DynamicObject releasedSupply = OrmUtils.Clone(supplyEntry.DataEntity, false, true) as DynamicObject;
                        releasedSupply["BaseSupplyQty"] = overQty;
                        releasedSupply["GenerateId"] = this.MrpGlobalDataContext.ComputeId;
                        lstSupply.Add(releasedSupply);
                        overQty = decimal.Zero;
                    }
                    else
                    {
                        DynamicObject releasedSupply = OrmUtils.Clone(supplyEntry.DataEntity, false, true) as DynamicObject;
                        releasedSupply["BaseSupplyQty"] = supplyEntry.BaseSupplyQty;
                        releasedSupply["GenerateId"] = this.MrpGlobalDataContext.ComputeId;
                        lstSupply.Add(releasedSupply);
                        overQty -= supplyEntry.BaseSupplyQty;
                        removeRows.Add(supplyEntry.DataEntity);
                    }
                    if (overQty <= decimal.Zero)
                    {
                        break;
                    }
                }
            }
            if (!ListUtils.IsEmpty(removeRows))
            {
                DynamicObjectCollection supplyRows = link.DataEntity["Entity"] as DynamicObjectCollection;
                foreach (DynamicObject removeRow in removeRows)
                {
                    supplyRows.Remove(removeRow);
                }
            }
        }

        private decimal GetBaseParentQty(Context ctx, MrpReserveLinkView mrpReserveLinkView, out DynamicObjectCollection parentSupplyReserveInfo)
        {
            // Sums the parent supply that concerns this link. For a link with a source bill, only
            // parent rows with the same source form, bill and entry count, compared ignoring case;
            // for a link without one, all parent rows count. The rows themselves go back through
            // the out parameter for the callers' YieldRate and source filtering.
            DynamicObjectCollection parentSupplys = GetParentSupplyInfoFromDic(Context, mrpReserveLinkView);
            parentSupplyReserveInfo = parentSupplys;
            if (ListUtils.IsEmpty(parentSupplys))
            {
                // -1 separates "no parent supply rows" from rows that sum to zero; both fail the
                // callers' positive checks.
                return -1m;
            }
            decimal baseParentQty = decimal.Zero;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mrpReserveLinkView.SrcFormID_Id))
            {
                baseParentQty = parentSupplys.Where(p => StringUtils.EqualsIgnoreCase(p.GetDynamicValue<string>("SrcFormId"), mrpReserveLinkView.SrcFormID_Id)
                                                      && StringUtils.EqualsIgnoreCase(p.GetDynamicValue<string>("SrcInterId"), mrpReserveLinkView.SrcInterID)
                                                      && StringUtils.EqualsIgnoreCase(p.GetDynamicValue<string>("SrcEntryId"), mrpReserveLinkView.SrcEntryID))
                                             .Sum(o => Convert.ToDecimal(o["BaseSupplyQty"]));
            }
            else
            {
                baseParentQty = parentSupplys.Sum(o => Convert.ToDecimal(o["BaseSupplyQty"]));
            }
            return baseParentQty;
        }

        private DynamicObjectCollection GetParentSupplyInfoFromDic(Context ctx, MrpReserveLinkView mrpReserveLinkView)
        {
            DynamicObjectCollection parentSupplys = null;
            // The cache key is the parent form and entry, the same fields the query filters on.
            string parentKey = $"{mrpReserveLinkView.ParentFormID_Id}|{mrpReserveLinkView.ParentEntryID}";
            if (DicParentSupply.TryGetValue(parentKey, out parentSupplys))
            {
                return parentSupplys;
            }
            List<SqlParam> lstParams = new List<SqlParam>();
            StringBuilder sql = new StringBuilder();
            lstParams.Add(new SqlParam("@ParentFormId", KDDbType.String, mrpReserveLinkView.ParentFormID_Id));
            lstParams.Add(new SqlParam("@ParentEntryID", KDDbType.String, mrpReserveLinkView.ParentEntryID));
            // Parent supply rows are reserve-link entries whose supply form and supply entry equal
            // the link's parent form and entry. They are joined to their reserve-link header for
            // priority, reserve type, source and yield rate, and the values are passed as SQL
            // parameters.
            sql.Append(" select t0.fid as Id,t0.fbaseqty as BaseSupplyQty ")
               .Append(" ,t1.FPriority as Priority,t1.FReserveType as ReserveType ")
               .Append(" ,t1.FSrcFormId as SrcFormId,t1.FSrcInterId as SrcInterId ")
               .Append(" ,t1.FSrcEntryId as SrcEntryId,t1.FSrcBillNo as SrcBillNo,t0.FYieldRate as YieldRate ");
            sql.AppendFormat(" from {0} t0 \r\n", "T_PLN_RESERVELINKENTRY");
            sql.AppendFormat(" inner join {0} t1 on t0.fid=t1.fid \r\n", "T_PLN_RESERVELINK");
            sql.Append(" where t0.fsupplyformid= @ParentFormId ");
            sql.Append(" and t0.FSUPPLYENTRYID= @ParentEntryID ");
            // Highest priority first, so FirstOrDefault in the callers yields the top-priority
            // row's YieldRate.
            sql.Append(" order by t1.fpriority desc \r\n");
            parentSupplys = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql.ToString(), lstParams.ToArray());
            // The result is cached whatever its size, so a parent without supply rows is also
            // queried once per object.
            DicParentSupply[parentKey] = parentSupplys;
            return parentSupplys;
        }

        private decimal GetChildQtyByMain(MrpRelationLinkData mainMrpRelationLink, TreeEntity bomEntryRow, bool mainCsdScrap, bool CsdScrap, DynamicObject mainItemEntryView)
        {
            // Derives a substitute link's demand from the matched main link. ConvertParentQty
            // turns the main link's BaseDemandQty into a parent quantity; the substitute BOM row's
            // ratio then applies, plus its scrap rate and fixed scrap for CsdScrap materials.
            // Example: parent 100, numerator 2, denominator 1, rate 10, fixed scrap 5 give 200
            // without scrap, 100 × 2 × 1.1 + 5 = 225 under Loss, and 200 / 0.9 + 5 ≈ 227.22 under
            // Scrap.
            bool isWriteOffFixScrapQty = MrpNetCalcUtil.IsWriteOffFixScrapQty(mainMrpRelationLink);
            MrpReserveLinkView mainReserveLinkView = (MrpReserveLinkView)mainMrpRelationLink.ReserveLinkDataEntity;
            decimal baseParentQty = MrpDSDataUtil.ConvertParentQty(mainMrpRelationLink, mainReserveLinkView.BaseDemandQty, mainMrpRelationLink.OwnerContext.MainMtrlSubsDataInfo, isWriteOffFixScrapQty, mainCsdScrap, null, null);
            decimal baseFixScrapQty = CsdScrap ? bomEntryRow.BaseFixscrapQty : decimal.Zero;
            decimal childQty = decimal.Zero;
            if (!CsdScrap)
            {
                childQty = baseParentQty * bomEntryRow.BaseNumerator / bomEntryRow.BaseDenominator;
                return childQty;
            }
            // The scrap formula comes from the main link's owning demand context, not from the
            // substitute's.
            if (mainMrpRelationLink.OwnerContext.ScrapRateType == Enu_ScrapRateType.Scrap)
            {
                decimal dScrapRate = 1 - bomEntryRow.FSCRAPRATE / 100;
                childQty = baseParentQty * bomEntryRow.BaseNumerator / (bomEntryRow.BaseDenominator * dScrapRate) + baseFixScrapQty;
            }
            else
            {
                decimal dScrapRate = bomEntryRow.FSCRAPRATE / 100 + 1;
                childQty = baseParentQty * bomEntryRow.BaseNumerator * dScrapRate / bomEntryRow.BaseDenominator + baseFixScrapQty;
            }
            return childQty;
        }

        private MrpRelationLinkData FindSrcSameReserveLink(IEnumerable<MrpRelationLinkData> mainRelationLinks, MrpRelationLinkData subRelationLink)
        {
            // Returns the first main link whose source form, bill and entry equal the substitute
            // link's after trimming, or null if none matches. The comparison is case-sensitive,
            // unlike the one in GetBaseParentQty.
            MrpReserveLinkView subReserveLinkView = (MrpReserveLinkView)subRelationLink.ReserveLinkDataEntity;
            foreach (MrpRelationLinkData mainRelationLink in mainRelationLinks)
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
        /// 生产BOM重算子项行 更新子项的预留关系
        /// </summary>
        /// <param name="mrpSubstitutionData"></param>
        /// <param name="ppbomData"></param>
        /// <param name="subsKeyItemPPBomEntry"></param>
        protected virtual void UpdateSubsReserveLinkData(MrpSubstitutionData mrpSubstitutionData, DynamicObject ppbomData, DynamicObject subsKeyItemPPBomEntry)
        {
            // Fills the substitution record's own reserve link. Demand quantity, unit, BOM ratio,
            // scrap data, demand bill, entry, date and org come from the substitute entry and the
            // bill. Reserve type, parent and source fields are copied from the owning relation
            // link's reserve link, so the substitute link traces back to the same parent and
            // source as the main link.
            MrpReserveLinkView mainReserveLinkEntryView = (MrpReserveLinkView)mrpSubstitutionData.OwnerContext.ReserveLinkDataEntity;
            MrpReserveLinkView subItemReserveLinkEntryView = (MrpReserveLinkView)mrpSubstitutionData.ReserveLinkDataEntity;
            var subsMaterialId = subsKeyItemPPBomEntry.GetDynamicValue<long>("MaterialID_Id");
            var subsMaterialData = (MaterialData)MrpGlobalDataContext.MaterialDataObject(subsMaterialId);
            subItemReserveLinkEntryView.ComputeId = this.MrpGlobalDataContext.ComputeId;
            // This is the entry's whole accumulated quantity; UpdateSubsReserveLinkAfter later
            // splits it across the links on that entry.
            subItemReserveLinkEntryView.BaseDemandQty = subsMaterialData.CsdScrap ? subsKeyItemPPBomEntry.GetDynamicValue<decimal>("BaseNeedQty") : subsKeyItemPPBomEntry.GetDynamicValue<decimal>("BaseStdQty");
            subItemReserveLinkEntryView.BaseDemandUnitId_Id = subsKeyItemPPBomEntry.GetDynamicValue<long>("BaseUnitID_Id");
            subItemReserveLinkEntryView.BaseDenominator = subsKeyItemPPBomEntry.GetDynamicValue<decimal>("BaseDenominator");
            subItemReserveLinkEntryView.BaseFixScrapQty = subsKeyItemPPBomEntry.GetDynamicValue<decimal>("BaseFixScrapQTY");
            subItemReserveLinkEntryView.ScrapRate = subsKeyItemPPBomEntry.GetDynamicValue<decimal>("ScrapRate");
            subItemReserveLinkEntryView.BaseNumerator = subsKeyItemPPBomEntry.GetDynamicValue<decimal>("BaseNumerator");
            subItemReserveLinkEntryView.BomEntryId = subsKeyItemPPBomEntry.GetDynamicValue<long>("BOMEntryID");
            subItemReserveLinkEntryView.DemandBillNO = ppbomData.GetDynamicValue<string>("BillNo");
            subItemReserveLinkEntryView.DemandDate = subsKeyItemPPBomEntry.GetDynamicValue<DateTime>("NeedDate");
            subItemReserveLinkEntryView.DemandEntryID = subsKeyItemPPBomEntry["Id"].ToString();
            subItemReserveLinkEntryView.DemandFormID_Id = this.DemandFormId;
            subItemReserveLinkEntryView.DemandInterID = ppbomData["Id"].ToString();
            subItemReserveLinkEntryView.DemandOrgID_Id = this.GetHeadDemandOrgId(ppbomData);
            subItemReserveLinkEntryView.DosageType = subsKeyItemPPBomEntry.GetDynamicValue<string>("DosageType");
            subItemReserveLinkEntryView.FFormId = "MRP_RESERVELINK";
            subItemReserveLinkEntryView.GenerateId = this.MrpGlobalDataContext.ComputeId;
            subItemReserveLinkEntryView.ComputeId = this.MrpGlobalDataContext.ComputeId;
            subItemReserveLinkEntryView.Material_Id = subsMaterialId;
            subItemReserveLinkEntryView.ReserveType = mainReserveLinkEntryView.ReserveType;
            var useRate = subsKeyItemPPBomEntry.GetDynamicValue<decimal>("UseRate");
            subItemReserveLinkEntryView.SupRate = useRate;
            subItemReserveLinkEntryView.ParentBillNO = mainReserveLinkEntryView.ParentBillNO;
            subItemReserveLinkEntryView.ParentEntryID = mainReserveLinkEntryView.ParentEntryID;
            subItemReserveLinkEntryView.ParentFormID_Id = mainReserveLinkEntryView.ParentFormID_Id;
            subItemReserveLinkEntryView.ParentInterID = mainReserveLinkEntryView.ParentInterID;
            subItemReserveLinkEntryView.SrcBillNo = mainReserveLinkEntryView.SrcBillNo;
            subItemReserveLinkEntryView.SrcEntryID = mainReserveLinkEntryView.SrcEntryID;
            subItemReserveLinkEntryView.SrcFormID_Id = mainReserveLinkEntryView.SrcFormID_Id;
            subItemReserveLinkEntryView.SrcInterID = mainReserveLinkEntryView.SrcInterID;
        }

        /// <summary>
        /// 按生产BOM重算主料替代关系非关键子项(产生数据的需求行，需要补充“来源于需求上级分配”类型的需求)
        /// </summary>
        /// <param name="mrpSubstitutionData"></param>
        /// <param name="mrpDelayDemandContext"></param>
        /// <param name="subsKeyItemPPBomEntry"></param>
        /// <param name="dicPPBomEntry"></param>
        protected virtual void CreateNonKeySubsMtrlPLBomEntryData(MrpSubstitutionData mrpSubstitutionData, MrpDelayDemandContext mrpDelayDemandContext, DynamicObject subsKeyItemPPBomEntry, Dictionary<long, DynamicObject> dicPPBomEntry)
        {
            // Creates a delay context, demand row and reserve link for each BOM row grouped with
            // this substitute's BOM row. All substitution data objects of the main demand context
            // are grouped by BomEntryEqual, and the group equal to BomEntryEqual(subsBomEntryView,
            // false) supplies the rows; with no such group nothing is created.
            TreeEntity subsBomEntryView = (TreeEntity)mrpSubstitutionData.SubsMtrlDataInfo.BomEntryRow;
            //主料的下级替代物料可能存在多个批次的情况，按替代分组取对应的子项
            var baseEntryObj = mrpSubstitutionData.OwnerContext.OwnerContext.SubstitutionDataObjects.Values.SelectMany(p => p.Values).GroupBy(o => new BomEntryEqual((TreeEntity)o)).ToDictionary(o => o.Key);
            List<DynamicObject> subTreeEntries = new List<DynamicObject>();
            if (baseEntryObj.TryGetValue(new BomEntryEqual(subsBomEntryView, false), out var subInfos))
            {
                subTreeEntries = subInfos.ToList();
            }
            foreach (DynamicObject item in subTreeEntries)
            {
                TreeEntity tree = (TreeEntity)item;
                MrpBomEntryExtInfo substitutionMrpBomEntryExtInfo = new MrpBomEntryExtInfo(item, mrpSubstitutionData.SubsMtrlDataInfo.BaseParentNeedQty);
                MaterialData materialData = (MaterialData)MrpGlobalDataContext.MaterialDataObject(tree.MATERIALIDCHILD_Id);
                var mrpDemandContext = new MrpDelayDemandContext
                {
                    PlanOrderDataEntity = mrpDelayDemandContext.PlanOrderDataEntity,
                    MrpSubstitutionData = mrpSubstitutionData
                };
                AddDelayDemandData(mrpDemandContext);
                // Unlike the key entry, each of these entries is zeroed and recomputed from the
                // key entry's current standard quantity by BOM ratio, so a later substitution
                // record for the same key entry overwrites it rather than adding. IsKeyItem false
                // and MaterialType Replace mark the row as a non-key substitute.
                var keySubsplbomEntry = this.GetSubsKeyPPBomEntry(dicPPBomEntry, substitutionMrpBomEntryExtInfo);
                keySubsplbomEntry["BaseStdQty"] = 0;
                keySubsplbomEntry["BaseNeedQty"] = 0;
                keySubsplbomEntry["BaseMustQty"] = 0;
                keySubsplbomEntry["IsKeyItem"] = false;
                this.RecalcPPBomEntryQtyByMainQty(mrpSubstitutionData.OwnerContext.OwnerContext, keySubsplbomEntry, subsKeyItemPPBomEntry);
                keySubsplbomEntry["MaterialType"] = Enu_BOMMaterialType.Replace.ToString("D");
                keySubsplbomEntry["UseRate"] = subsKeyItemPPBomEntry.GetDynamicValue<decimal>("UseRate");
                if (keySubsplbomEntry != null)
                {
                    // When called from CreateKeySubsMtrlPLBomEntryData, the context's entry is the
                    // same merged key entry passed in as subsKeyItemPPBomEntry, so both UseRate
                    // assignments give the key entry's rate.
                    keySubsplbomEntry["UseRate"] = mrpDelayDemandContext.PLBomEntryDataEntity["UseRate"];
                    //这里需要对以前生产的数据进行删除；
                    this.RemoveExistsDemandData(keySubsplbomEntry);
                    mrpDemandContext.PLBomEntryDataEntity = keySubsplbomEntry;
                    decimal baseNeedQty = materialData.CsdScrap ? keySubsplbomEntry.GetDynamicValue<decimal>("BaseNeedQty") : keySubsplbomEntry.GetDynamicValue<decimal>("BaseStdQty");
                    this.CreateRelativeDemandData(mrpSubstitutionData.OwnerContext.OwnerContext, mrpDemandContext, baseNeedQty);
                }

                // A new reserve-link object of the substitution link's type is made for each
                // non-key entry and attached to its context, so UpdateSubsReserveLinkAfter can
                // split it with any other links on that entry.
                var curResultReserveLinkEntry = (DynamicObject)mrpSubstitutionData.ReserveLinkDataEntity.DynamicObjectType.CreateInstance();
                UpdateNoKeySubsReserveLinkData(mrpSubstitutionData, (MrpReserveLinkView)curResultReserveLinkEntry, mrpDelayDemandContext.PlanOrderDataEntity, keySubsplbomEntry);
                mrpDemandContext.ReserveLinkDataEntity = curResultReserveLinkEntry;
            }
        }

        /// <summary>
        /// 产生非关键子项的预留连接行数据
        /// </summary>
        /// <param name="mrpSubstitutionData"></param>
        /// <param name="noKeySubsItemReserveDataView"></param>
        /// <param name="ppbomData"></param>
        /// <param name="subsNonKeyItemPLBomEntry"></param>
        protected virtual void UpdateNoKeySubsReserveLinkData(MrpSubstitutionData mrpSubstitutionData, MrpReserveLinkView noKeySubsItemReserveDataView, DynamicObject ppbomData, DynamicObject subsNonKeyItemPLBomEntry)
        {
            // Fills the same fields as UpdateSubsReserveLinkData, except that ReserveType comes
            // from the non-key entry and SupRate from the substitution record's own link. Parent
            // and source fields come from the owning relation link's reserve link, as for the key
            // link.
            var subsMaterialId = subsNonKeyItemPLBomEntry.GetDynamicValue<long>("MaterialID_Id");
            MrpReserveLinkView subsItemReserveLinkEntryView = (MrpReserveLinkView)mrpSubstitutionData.OwnerContext.ReserveLinkDataEntity;
            //需求量按子项方案用量分配;
            var subsMaterialData = (MaterialData)MrpGlobalDataContext.MaterialDataObject(subsMaterialId);
            noKeySubsItemReserveDataView.ComputeId = this.MrpGlobalDataContext.ComputeId;
            noKeySubsItemReserveDataView.BaseDemandQty = subsMaterialData.CsdScrap ? subsNonKeyItemPLBomEntry.GetDynamicValue<decimal>("BaseNeedQty") : subsNonKeyItemPLBomEntry.GetDynamicValue<decimal>("BaseStdQty");
            noKeySubsItemReserveDataView.BaseDemandUnitId_Id = subsNonKeyItemPLBomEntry.GetDynamicValue<long>("BaseUnitID_Id");
            noKeySubsItemReserveDataView.BaseDenominator = subsNonKeyItemPLBomEntry.GetDynamicValue<decimal>("BaseDenominator");
            noKeySubsItemReserveDataView.BaseFixScrapQty = subsNonKeyItemPLBomEntry.GetDynamicValue<decimal>("BaseFixScrapQTY");
            noKeySubsItemReserveDataView.ScrapRate = subsNonKeyItemPLBomEntry.GetDynamicValue<decimal>("ScrapRate");
            noKeySubsItemReserveDataView.BaseNumerator = subsNonKeyItemPLBomEntry.GetDynamicValue<decimal>("BaseNumerator");
            noKeySubsItemReserveDataView.BomEntryId = subsNonKeyItemPLBomEntry.GetDynamicValue<long>("BOMEntryID");
            noKeySubsItemReserveDataView.DemandBillNO = ppbomData.GetDynamicValue<string>("BillNo");
            noKeySubsItemReserveDataView.DemandDate = subsNonKeyItemPLBomEntry.GetDynamicValue<DateTime>("NeedDate");
            noKeySubsItemReserveDataView.ReserveType = subsNonKeyItemPLBomEntry.GetDynamicValue<string>("ReserveType");
            noKeySubsItemReserveDataView.DemandEntryID = subsNonKeyItemPLBomEntry.GetDynamicValue<string>("Id");
            noKeySubsItemReserveDataView.DemandFormID_Id = this.DemandFormId;
            noKeySubsItemReserveDataView.DemandInterID = ppbomData["Id"].ToString();
            noKeySubsItemReserveDataView.DemandOrgID_Id = this.GetHeadDemandOrgId(ppbomData);
            noKeySubsItemReserveDataView.DosageType = subsNonKeyItemPLBomEntry.GetDynamicValue<string>("DosageType");
            noKeySubsItemReserveDataView.FFormId = "MRP_RESERVELINK";
            noKeySubsItemReserveDataView.GenerateId = this.MrpGlobalDataContext.ComputeId;
            noKeySubsItemReserveDataView.ComputeId = this.MrpGlobalDataContext.ComputeId;
            noKeySubsItemReserveDataView.Material_Id = subsMaterialId;
            var subsItemReserveLink = (MrpReserveLinkView)mrpSubstitutionData.ReserveLinkDataEntity;

            // The substitution record's link already holds the key entry's UseRate, set by
            // UpdateSubsReserveLinkData just before the non-key entries are built.
            var noKeyItemRateD = subsItemReserveLink.SupRate;
            noKeySubsItemReserveDataView.SupRate = noKeyItemRateD;
            noKeySubsItemReserveDataView.ParentBillNO = subsItemReserveLinkEntryView.ParentBillNO;
            noKeySubsItemReserveDataView.ParentEntryID = subsItemReserveLinkEntryView.ParentEntryID;
            noKeySubsItemReserveDataView.ParentFormID_Id = subsItemReserveLinkEntryView.ParentFormID_Id;
            noKeySubsItemReserveDataView.ParentInterID = subsItemReserveLinkEntryView.ParentInterID;
            noKeySubsItemReserveDataView.SrcBillNo = subsItemReserveLinkEntryView.SrcBillNo;
            noKeySubsItemReserveDataView.SrcEntryID = subsItemReserveLinkEntryView.SrcEntryID;
            noKeySubsItemReserveDataView.SrcFormID_Id = subsItemReserveLinkEntryView.SrcFormID_Id;
            noKeySubsItemReserveDataView.SrcInterID = subsItemReserveLinkEntryView.SrcInterID;
        }

        /// <summary>
        /// 按生产bom重新计算与主料相关的 PLBomEntry
        /// </summary>
        /// <param name="mrpDemandContext"></param>
        /// <param name="plBomEntryView"></param>
        /// <param name="mainBomEntryView"></param>
        protected void RecalcPPBomEntryQtyByMainQty(MrpDemandContext mrpDemandContext, DynamicObject plBomEntryView, DynamicObject mainBomEntryView)
        {
            // Scales the main entry's standard quantity to this entry by BOM ratios. Main standard
            // × main denominator / main numerator gives the parent quantity, which is multiplied
            // by this entry's numerator / denominator and rounded to the material's base-unit
            // precision. Example: main 40 at 2/1 is parent 20, so an entry at 3/2 gets 30. Need
            // and must then follow from the new standard.
            long materialId = plBomEntryView.GetDynamicValue<long>("MaterialID_Id");
            MaterialData materialData = (MaterialData)MrpGlobalDataContext.MaterialDataObject(materialId);

            //基本需求数量略有不同
            plBomEntryView["BaseStdQty"] = MrpNetCalcUtil.RoundQty(
                            mainBomEntryView.GetDynamicValue<decimal>("BaseStdQty") * mainBomEntryView.GetDynamicValue<decimal>("BaseDenominator") * plBomEntryView.GetDynamicValue<decimal>("BaseNumerator") /
                            (plBomEntryView.GetDynamicValue<decimal>("BaseDenominator") * mainBomEntryView.GetDynamicValue<decimal>("BaseNumerator")), materialData.BaseUnitID.Precision, BOSEnums.Enu_RoundType.Round.ToString("D"));

            RecalcPPBomEntryNeedAndMustQty(mrpDemandContext, plBomEntryView, plBomEntryView.GetDynamicValue<decimal>("BaseStdQty"));
        }

        /// <summary>
        /// 计算BOM明细项的缺料量
        /// </summary>
        /// <param name="mrpDemandContext"></param>
        /// <param name="plBomEntryView"></param>
        /// <param name="dBaseStdQty"></param>
        protected void RecalcPPBomEntryNeedAndMustQty(MrpDemandContext mrpDemandContext, DynamicObject plBomEntryView, decimal dBaseStdQty)
        {
            // A zero standard quantity zeroes need and must directly, so fixed scrap is not added
            // to an entry with no standard demand.
            if (dBaseStdQty == decimal.Zero)
            {
                plBomEntryView["BaseNeedQty"] = 0;
                plBomEntryView["BaseMustQty"] = 0;
                return;
            }
            //基本缺料数量
            decimal baseNeedQty = CalPlBomEntryBaseNeedQty(mrpDemandContext, plBomEntryView, dBaseStdQty);
            plBomEntryView["BaseNeedQty"] = baseNeedQty;
            // Must quantity includes scrap only when the entry's IsGetScrapd flag is set.
            plBomEntryView["BaseMustQty"] = plBomEntryView.GetDynamicValue<bool>("IsGetScrapd") ? plBomEntryView.GetDynamicValue<decimal>("BaseNeedQty")
                                                                                                : plBomEntryView.GetDynamicValue<decimal>("BaseStdQty");
        }

        /// <summary>
        /// 计算 BaseNeedQty
        /// </summary>
        /// <param name="mrpDemandContext"></param>
        /// <param name="plBomEntryView"></param>
        /// <param name="dBaseStdQty"></param>
        /// <returns></returns>
        protected decimal CalPlBomEntryBaseNeedQty(MrpDemandContext mrpDemandContext, DynamicObject plBomEntryView, decimal dBaseStdQty)
        {
            // Adds scrap to a standard quantity. The Scrap formula divides by (1 − rate/100), the
            // Loss formula multiplies by (1 + rate/100), and fixed scrap is added after; the
            // result is rounded to the base-unit precision. Example: standard 100, rate 10 and
            // fixed scrap 2 give 112 under Loss and 113.11 under Scrap at precision 2.
            decimal baseNeedQty = decimal.Zero;

            long materialId = plBomEntryView.GetDynamicValue<long>("MaterialID_Id");
            // Without a demand context the Loss formula is used.
            Enu_ScrapRateType enuScrapRateType = Enu_ScrapRateType.Loss;
            if (mrpDemandContext != null)
            {
                enuScrapRateType = mrpDemandContext.ScrapRateType;
            }
            MaterialData materialData = (MaterialData)MrpGlobalDataContext.MaterialDataObject(materialId);

            if (enuScrapRateType == Enu_ScrapRateType.Scrap)
            {
                decimal dScrapRate = 1 - (plBomEntryView.GetDynamicValue<decimal>("ScrapRate") / 100);
                baseNeedQty = MrpNetCalcUtil.RoundQty((dBaseStdQty / dScrapRate) + plBomEntryView.GetDynamicValue<decimal>("BaseFixScrapQTY"), materialData.BaseUnitID.Precision, BOSEnums.Enu_RoundType.Round.ToString("D"));
            }
            else
            {
                decimal dScrapRate = 1 + (plBomEntryView.GetDynamicValue<decimal>("ScrapRate") / 100);
                baseNeedQty = MrpNetCalcUtil.RoundQty((dBaseStdQty * dScrapRate) + plBomEntryView.GetDynamicValue<decimal>("BaseFixScrapQTY"), materialData.BaseUnitID.Precision, BOSEnums.Enu_RoundType.Round.ToString("D"));
            }
            return baseNeedQty;
        }

        /// <summary>
        /// 计算 BaseStdQty
        /// </summary>
        /// <param name="mrpDemandContext"></param>
        /// <param name="plBomEntryView"></param>
        /// <param name="baseNeedQty"></param>
        /// <returns></returns>
        protected decimal CalPLBomEntryStdQty(MrpDemandContext mrpDemandContext, DynamicObject plBomEntryView, decimal baseNeedQty)
        {
            // Inverse of CalPlBomEntryBaseNeedQty: fixed scrap is subtracted, the scrap factor
            // removed, and the result rounded with the Ceil round type. Example: need 112, rate 10
            // and fixed scrap 2 under Loss give (112 − 2) / 1.1 = 100.
            decimal baseStdQty = decimal.Zero;

            Enu_ScrapRateType enuScrapRateType = Enu_ScrapRateType.Loss;
            if (mrpDemandContext != null)
            {
                enuScrapRateType = mrpDemandContext.ScrapRateType;
            }

            var materialData = (MaterialData)MrpGlobalDataContext.MaterialDataObject(plBomEntryView.GetDynamicValue<long>("MaterialID_Id"));
            if (enuScrapRateType == Enu_ScrapRateType.Scrap)
            {
                //损耗率
                decimal dScrapRate = 1 - (plBomEntryView.GetDynamicValue<decimal>("ScrapRate") / 100);

                baseStdQty = MrpNetCalcUtil.RoundQty((baseNeedQty - plBomEntryView.GetDynamicValue<decimal>("BaseFixScrapQTY")) * dScrapRate, materialData.BaseUnitID.Precision, BOSEnums.Enu_RoundType.Ceil.ToString("D"));
            }
            else
            {
                decimal dScrapRate = 1 + (plBomEntryView.GetDynamicValue<decimal>("ScrapRate") / 100);
                //这里可能会存在小数点精度相关问题，是计划重算的计划订单，和生产bom上的计划订单之间的，可能数据不完全匹配；
                baseStdQty = MrpNetCalcUtil.RoundQty((baseNeedQty - plBomEntryView.GetDynamicValue<decimal>("BaseFixScrapQTY")) / dScrapRate, materialData.BaseUnitID.Precision, BOSEnums.Enu_RoundType.Ceil.ToString("D"));
            }
            return baseStdQty;
        }

        protected virtual void CreateRelativeDemandData(MrpDemandContext demandContextRow, MrpDelayDemandContext mrpDelayDemandContext, decimal dOrderQty, Enu_ReleaseType? releaseType = null)
        {
            // Builds one demand row from the context's entry row through the substitution
            // strategy, using the main demand row's object type. Its quantities are set to
            // dOrderQty and it copies the main row's source bill fields, so the new demand traces
            // to the same source. If the strategy returns nothing, the context keeps no demand row
            // and OnExecuteSubLogicUnit skips it.
            var demandRow = (DemandData)demandContextRow.DemandDataEntity;
            DynamicObject plBomEntryView = mrpDelayDemandContext.PLBomEntryDataEntity;
            long materialId = plBomEntryView.GetDynamicValue<long>("MaterialID_Id");
            MaterialData materialData = (MaterialData)MrpGlobalDataContext.MaterialDataObject(materialId);
            //添加需求psadj的psadj行，至于 它产生的主料替代需求行（持续循环）
            DemandData demandDataView = (DemandData)PPBomSubStrategy.CreateDemandByPPBomEntry(new List<DynamicObject> { plBomEntryView }, demandRow.DataEntity.DynamicObjectType, materialData).FirstOrDefault();
            if (demandDataView != null)
            {
                demandDataView.BaseOrderQty = dOrderQty;
                demandDataView.BaseGrossQty = demandDataView.BaseDemandQty = dOrderQty;
                demandDataView.DataSource = "B";
                demandDataView.SrcFormId_Id = demandRow.SrcFormId_Id;
                demandDataView.SrcInterId = demandRow.SrcInterId;
                demandDataView.SrcEntryId = demandRow.SrcEntryId;
                demandDataView.SrcBillNo = demandRow.SrcBillNo;
                demandDataView.SrcEntrySeq = demandRow.SrcEntrySeq;
                //添加数据，作为子项的需求；
                mrpDelayDemandContext.DemandDataEntities.Add(demandDataView);
                // 暂时清空需求相关的复杂属性，如分录等
                this.ClearComplextPropertyValue(demandDataView.DataEntity);
                // References are loaded for this single row here, and again for the whole batch in
                // OnExecuteSubLogicUnit.
                AppServiceContext.DBService.LoadReferenceObject(base.Context, new DynamicObject[1] { demandDataView.DataEntity }, demandDataView.DataEntity.DynamicObjectType, true);
            }
        }

        public DynamicObject GetSubsKeyPPBomEntry(Dictionary<long, DynamicObject> dicPPBomEntry, MrpBomEntryExtInfo mrpBomEntryExtInfo)
        {
            // The bill entry id is kept in the BOM row's STEntryId, read as 0 when absent; the
            // dictionary indexer throws when that id is not among the bill's entries.
            long ppbomEntryId = mrpBomEntryExtInfo.BomEntryRow.GetDynamicValue<long>("STEntryId", 0);
            return dicPPBomEntry[ppbomEntryId];
        }

        protected void RecalcPPBomEntryQtyField(MrpDemandContext mrpDemandContext, DynamicObject plBomEntryView, DynamicObject plBomMainEntryView, decimal dWriteBackQty, decimal dWriteBackActQty = 0m)
        {
            // Sets an entry from written-off quantities. Standard is dWriteBackQty. Need is
            // dWriteBackActQty for CsdScrap materials, otherwise standard plus scrap by the
            // context's formula. UseRate compares the entry's parent-equivalent quantity with the
            // main entry's. Example: entry standard 15 at ratio 3/2 is parent 10 and main standard
            // 40 at 2/1 is parent 20, so UseRate is 50.
            long materialId = plBomEntryView.GetDynamicValue<long>("MaterialID_Id");
            MaterialData materialData = (MaterialData)MrpGlobalDataContext.MaterialDataObject(materialId);
            bool isCsdScrap = materialData.CsdScrap;
            plBomEntryView["BaseStdQty"] = MrpNetCalcUtil.RoundQty(dWriteBackQty, materialData.BaseUnitID.Precision, BOSEnums.Enu_RoundType.Round.ToString("D"));
            if (isCsdScrap)
            {
                plBomEntryView["BaseNeedQty"] = MrpNetCalcUtil.RoundQty(dWriteBackActQty, materialData.BaseUnitID.Precision, BOSEnums.Enu_RoundType.Round.ToString("D"));
            }
            else
            {
                decimal scrapRate = plBomEntryView.GetDynamicValue<decimal>("ScrapRate");
                Enu_ScrapRateType enuScrapRateType = Enu_ScrapRateType.Loss;
                if (mrpDemandContext != null)
                {
                    enuScrapRateType = mrpDemandContext.ScrapRateType;
                }
                decimal scrapRateFactor = 1;
                decimal planQty = decimal.Zero;
                if (enuScrapRateType == Enu_ScrapRateType.Scrap)
                {
                    scrapRateFactor = 1 - scrapRate / 100;
                    planQty = plBomEntryView.GetDynamicValue<decimal>("BaseStdQty") / scrapRateFactor + plBomEntryView.GetDynamicValue<decimal>("BaseFixScrapQTY");
                }
                else
                {
                    scrapRateFactor = scrapRate / 100 + 1;
                    planQty = plBomEntryView.GetDynamicValue<decimal>("BaseStdQty") * scrapRateFactor + plBomEntryView.GetDynamicValue<decimal>("BaseFixScrapQTY");
                }
                plBomEntryView["BaseNeedQty"] = MrpNetCalcUtil.RoundQty(planQty, materialData.BaseUnitID.Precision, BOSEnums.Enu_RoundType.Round.ToString("D"));
            }
            plBomEntryView["BaseMustQty"] = plBomEntryView.GetDynamicValue<bool>("IsGetScrapd") ? plBomEntryView.GetDynamicValue<decimal>("BaseNeedQty") : plBomEntryView.GetDynamicValue<decimal>("BaseStdQty");
            decimal useRate = Kingdee.BOS.MathUtil.Round(100 * (plBomEntryView.GetDynamicValue<decimal>("BaseStdQty") * plBomEntryView.GetDynamicValue<decimal>("BaseDenominator") / plBomEntryView.GetDynamicValue<decimal>("BaseNumerator")
                                                 / (plBomMainEntryView.GetDynamicValue<decimal>("BaseStdQty") * plBomMainEntryView.GetDynamicValue<decimal>("BaseDenominator") / plBomMainEntryView.GetDynamicValue<decimal>("BaseNumerator"))), 8, RoundMode.AwayFromZero);
            // A substitute's share of the main entry is capped at 100 percent.
            if (useRate > 100)
            {
                useRate = 100;
            }
            plBomEntryView["UseRate"] = useRate;
        }

        protected void RecalcPPBomEntryQtyByReserveQty(MrpDemandContext mrpDemandContext, DynamicObject plBomEntryView)
        {
            // Resets an entry to the total BaseDemandQty of the context's reserve links. For
            // CsdScrap materials that total is the need quantity and standard is derived back from
            // it; otherwise it is the standard quantity and need is derived from it. UseRate
            // becomes the new standard as a percentage of the entry's previous standard. Example:
            // previous standard 200, links totalling 150, no CsdScrap: standard 150, UseRate 75.
            long materialId = plBomEntryView.GetDynamicValue<long>("MaterialID_Id");
            MaterialData materialData = (MaterialData)MrpGlobalDataContext.MaterialDataObject(materialId);
            bool isCsdScrap = materialData.CsdScrap;
            //按分配行的需求量重算
            decimal prefectDemandQty = decimal.Zero;
            // The previous standard quantity is kept as the UseRate base before it is overwritten.
            decimal stdQty = plBomEntryView.GetDynamicValue<decimal>("BaseStdQty");
            if (!ListUtils.IsEmpty(mrpDemandContext.MrpRelationLinkDataList))
            {
                prefectDemandQty = mrpDemandContext.MrpRelationLinkDataList.Sum(p => Convert.ToDecimal(p.ReserveLinkDataEntity["BaseDemandQty"]));
            }
            Enu_ScrapRateType enuScrapRateType = Enu_ScrapRateType.Loss;
            enuScrapRateType = mrpDemandContext.ScrapRateType;
            decimal scrapRateFactor = 1;
            if (enuScrapRateType == Enu_ScrapRateType.Scrap)
            {
                //损耗率
                scrapRateFactor = 1 - (plBomEntryView.GetDynamicValue<decimal>("ScrapRate") / 100);
            }
            else
            {
                scrapRateFactor = 1 + (plBomEntryView.GetDynamicValue<decimal>("ScrapRate") / 100);
            }
            if (isCsdScrap)
            {
                decimal tempStdQty = 0;
                if (enuScrapRateType == Enu_ScrapRateType.Scrap)
                {
                    plBomEntryView["BaseNeedQty"] = MrpNetCalcUtil.RoundQty(prefectDemandQty, materialData.BaseUnitID.Precision, BOSEnums.Enu_RoundType.Round.ToString("D"));
                    tempStdQty = (plBomEntryView.GetDynamicValue<decimal>("BaseNeedQty") - plBomEntryView.GetDynamicValue<decimal>("BaseFixScrapQTY")) * scrapRateFactor;
                }
                else
                {
                    plBomEntryView["BaseNeedQty"] = MrpNetCalcUtil.RoundQty(prefectDemandQty, materialData.BaseUnitID.Precision, BOSEnums.Enu_RoundType.Round.ToString("D"));
                    tempStdQty = (plBomEntryView.GetDynamicValue<decimal>("BaseNeedQty") - plBomEntryView.GetDynamicValue<decimal>("BaseFixScrapQTY")) / scrapRateFactor;
                }
                // Fixed scrap larger than the need would give a negative standard, so it is
                // floored at zero.
                if (tempStdQty < decimal.Zero)
                {
                    tempStdQty = 0;
                }
                plBomEntryView["BaseStdQty"] = MrpNetCalcUtil.RoundQty(tempStdQty, materialData.BaseUnitID.Precision, BOSEnums.Enu_RoundType.Round.ToString("D"));
            }
            else
            {
                //基本需求数量
                plBomEntryView["BaseStdQty"] = prefectDemandQty;

                //基本缺料数量算重算
                decimal planQty = decimal.Zero;
                if (enuScrapRateType == Enu_ScrapRateType.Scrap)
                {
                    planQty = plBomEntryView.GetDynamicValue<decimal>("BaseStdQty") / scrapRateFactor + plBomEntryView.GetDynamicValue<decimal>("BaseFixScrapQTY");
                }
                else
                {
                    planQty = plBomEntryView.GetDynamicValue<decimal>("BaseStdQty") * scrapRateFactor + plBomEntryView.GetDynamicValue<decimal>("BaseFixScrapQTY");
                }

                plBomEntryView["BaseNeedQty"] = MrpNetCalcUtil.RoundQty(planQty, materialData.BaseUnitID.Precision, BOSEnums.Enu_RoundType.Round.ToString("D"));
            }
            plBomEntryView["UseRate"] = Kingdee.BOS.MathUtil.Round(100 * (plBomEntryView.GetDynamicValue<decimal>("BaseStdQty") / stdQty), 8, RoundMode.AwayFromZero);
            //(P列：必备用量)
            plBomEntryView["BaseMustQty"] = plBomEntryView.GetDynamicValue<bool>("IsGetScrapd") ?
                                            plBomEntryView.GetDynamicValue<decimal>("BaseNeedQty") : plBomEntryView.GetDynamicValue<decimal>("BaseStdQty");
        }

        public virtual void RestPPBomUseRate(DynamicObject ppbomData)
        {
            // Rebalances UseRate inside each replace group whose rates do not already sum to 100
            // and whose first row is being recalculated. Rows with a ReplacePolicy that are not
            // key items are substitutes; the rest are key rows. Key rows keep their rates in order
            // with the running total capped at 100, and the last key row gets 100 minus the total,
            // not below 0. Substitutes copy the rate of the key row with the same ReplacePriority
            // and ReplacePolicy. Example: key rates 60, 50, 30 become 60, 40, 0.
            if (ppbomData == null)
            {
                return;
            }
            DynamicObjectCollection ppbomEntryRows = ppbomData[PPBomEntryMetaData.EntryName] as DynamicObjectCollection;
            if (ListUtils.IsEmpty(ppbomEntryRows))
            {
                return;
            }
            var grpResult = ppbomEntryRows.GroupBy(e => e.GetDynamicValue<long>("ReplaceGroup"));

            foreach (IGrouping<long, DynamicObject> groupItem in grpResult)
            {
                // Single-row groups have nothing to share.
                if (groupItem.Count() <= 1)
                {
                    continue;
                }
                if (groupItem.Sum(d => d.GetDynamicValue<decimal>("UseRate")) == 100)
                {
                    continue;
                }
                var keyItem = groupItem.FirstOrDefault();
                var keyItemEntryId = keyItem["Id"].ToString();
                // Only the first row's id is checked; if that row is not being recalculated, the
                // whole group keeps its rates.
                if (!this.PPBomSubStrategy.LstReSubCalEntryIds.Contains(keyItemEntryId))
                {
                    continue;
                }
                var subItems = groupItem.Where(p => !string.IsNullOrWhiteSpace(p.GetDynamicValue<string>("ReplacePolicy")) && !p.GetDynamicValue<bool>("IsKeyItem"));
                var keyItems = groupItem.Except(subItems).ToList();
                var ki = 0;
                decimal total = decimal.Zero;
                foreach (var keyItem1 in keyItems)
                {
                    // The last key row takes the remainder, so when a group has key rows their
                    // rates end up summing to 100; a single key row gets 100.
                    if (ki + 1 == keyItems.Count)
                    {
                        var left = 100 - total;
                        if (left < decimal.Zero)
                        {
                            left = decimal.Zero;
                        }
                        keyItem1["UseRate"] = left;
                        subItems.Where(e => e.GetDynamicValue<long>("ReplacePriority") == keyItem1.GetDynamicValue<long>("ReplacePriority") && e.GetDynamicValue<string>("ReplacePolicy").Equals(keyItem1.GetDynamicValue<string>("ReplacePolicy"))).ToList().ForEach(e =>
                        {
                            e["UseRate"] = keyItem1.GetDynamicValue<decimal>("UseRate");
                        });
                        break;
                    }

                    total += keyItem1.GetDynamicValue<decimal>("UseRate");
                    if (total > 100)
                    {
                        var lastOverQty = total - 100;
                        keyItem1["UseRate"] = keyItem1.GetDynamicValue<decimal>("UseRate") - lastOverQty;
                        total = 100;
                    }
                    subItems.Where(e => e.GetDynamicValue<long>("ReplacePriority") == keyItem1.GetDynamicValue<long>("ReplacePriority") && e.GetDynamicValue<string>("ReplacePolicy").Equals(keyItem1.GetDynamicValue<string>("ReplacePolicy"))).ToList().ForEach(e =>
                    {
                        e["UseRate"] = keyItem1.GetDynamicValue<decimal>("UseRate");
                    });
                    ki++;
                }
            }
        }

        public decimal ConvertBaseToUnitQty(Dictionary<string, UnitConvert> dicRate, DynamicObject ppbomEntryRow, object qty)
        {
            // Looks up the rate by the same key GetBaseToUnitKey produced when the rates were
            // fetched, and a missing key throws. The quantity passes through dynamic, so the
            // ConvertQty overload is chosen by its runtime type.
            string key = GetBaseToUnitKey(ppbomEntryRow);
            UnitConvert unitConvert = null;
            unitConvert = dicRate[key];
            return unitConvert.ConvertQty((dynamic)qty);
        }

        public string GetBaseToUnitKey(DynamicObject ppBomEntryRow)
        {
            // The key joins material master id, base unit id and entry unit id with underscores;
            // for example, master 1001, base unit 10 and unit 20 give "1001_10_20".
            string keyFormat = "{0}_{1}_{2}";
            DynamicObject material = ppBomEntryRow.GetDynamicValue<DynamicObject>("MaterialID");
            long masterId = material.GetDynamicValue<long>("msterID");
            return string.Format(keyFormat, masterId, ppBomEntryRow.GetDynamicValue<long>("BaseUnitID_Id"), ppBomEntryRow.GetDynamicValue<long>("UnitID_Id"));
        }

        protected virtual MrpDemandContext InitializeMrpNetCalcContext(MrpSubstitutionData mrpSubstitutionData, DynamicObject demandRow)
        {
            // The new context sits at the LLC of the main demand context and starts with no
            // substitution data. It reads its scrap formula from the "LossFormula" setting of
            // "MFG_EngParameter" for the demand's org, with Loss when unset, and is flagged
            // NotNeedSearchParentNeedQty.
            var demandData = (DemandData)demandRow;
            DynamicObject materialDataEntity = MrpGlobalDataContext.MaterialDataObject(demandData.MaterialId_Id);
            var mrpNetCalcContext = new MrpDemandContext(mrpSubstitutionData.OwnerContext.OwnerContext.LLC)
            {
                DemandDataEntity = demandRow,
                MaterialDataEntity = materialDataEntity,
                SubstitutionDataObjects = new Dictionary<string, Dictionary<string, DynamicObject>>()
            };
            mrpNetCalcContext.ScrapRateType = MrpGlobalDataContext.GetSystemProfile<Enu_ScrapRateType>("MFG_EngParameter", demandData.DemandOrgId_Id, "LossFormula", Enu_ScrapRateType.Loss);
            mrpNetCalcContext.NotNeedSearchParentNeedQty = true;
            return mrpNetCalcContext;
        }

        protected void SavePPBomData()
        {
            // Bills touched in this pass get their unit quantities recomputed and primary keys
            // assigned with the target form's object type; repeated bills from several main rows
            // are reduced by Distinct for keying.
            if (ListUtils.IsEmpty(ParentPlanOrderItems))
            {
                return;
            }

            this.ConvertPPBomBaseQtyToQty(ParentPlanOrderItems);
            DynamicObjectType targetDynamicObjectType = this.PPBomSubStrategy.TargetFormMetaData.BusinessInfo.GetDynamicObjectType();
            AppServiceContext.DBService.AutoSetPrimaryKey(Context, ParentPlanOrderItems.Distinct().ToArray(), targetDynamicObjectType);
        }
    }
}
