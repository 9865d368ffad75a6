/*
 * Abstract base for net-calculation strategies that hold back demand while the current level is
 * worked out, rather than netting it at once. It keeps two buffers (delayed demand contexts and
 * delayed supply contexts) and a list of parent plan orders, all reset in
 * OnInitializeSubLogicUnit; derived strategies fill the buffers through the Add methods and later
 * key or save the parent orders. CreatePLBomEntryRow clones an existing plan-order BOM child row
 * and overwrites it from a BOM child entry, routed through the lazily loaded BOM expansion result
 * entity and the metadata field maps. The Recalc and Cal methods then derive the row's standard,
 * need and must quantities and its use rate from numerator and denominator, scrap rate, fixed
 * scrap and the scrap-rate type. Results are rounded to the child material's base-unit precision,
 * mostly upward.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using static Kingdee.BOS.Core.Enums.BOSEnums;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using PLBOMENTRY = IxbeNo.MFG.Common.BusinessEntity.PLN.PlanOrderBillView.PLBOMENTRY;
using MaterialData = IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData;
using TreeEntity = IxbeNo.MFG.Common.BusinessEntity.ENG.BomView.TreeEntity;
using BOMCHILDLOTBASEDQTY = IxbeNo.MFG.Common.BusinessEntity.ENG.BomView.BOMCHILDLOTBASEDQTY;
using MrpReserveLinkView = IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel.MrpReserveLinkView;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.DelayDemandStrategy
{
    /// <summary>
    /// 三种（母件替代&虚拟件&产出链）
    /// </summary>
    public abstract class AbstractDelayDemandStrategy : AbstractAlgorithmStrategy
    {
        /// <summary>
        /// Cache for BomExpandResultEntity; stays null until that property is first read.
        /// </summary>
        private Entity bomResultEntity;
        /// <summary>
        /// 上层父项计划订单
        /// </summary>
        public List<DynamicObject> ParentPlanOrderItems { get; set; }

        /// <summary>
        /// Runs when the logic unit is initialised; the Add methods below skip items while their
        /// buffer is null, so they only collect after this has run.
        /// </summary>
        protected override void OnInitializeSubLogicUnit()
        {
            base.OnInitializeSubLogicUnit();

            // Fresh lists on each initialisation, so anything buffered by a previous run is
            // discarded.
            DelayDemandDataEntities = new List<MrpDelayDemandContext>();
            DelaySupplyDataEntities = new List<MrpDelaySupplyContext>();

            // Parent plan orders collected here are what SavePlanOrderItems and
            // SetPlanOrderPrimaryKey work on.
            ParentPlanOrderItems = new List<DynamicObject>();
        }
        /// <summary>
        /// 缓冲区
        /// </summary>
        protected List<MrpDelayDemandContext> DelayDemandDataEntities { get; set; }
        /// <summary>
        /// 缓冲供给区
        /// </summary>
        protected List<MrpDelaySupplyContext> DelaySupplyDataEntities { get; set; }

        /// <summary>
        /// Gives the FBomResult entity of the ENG_BomExpandBill form; CreatePLBomEntryRow uses its
        /// DynamicObjectType to build a temporary result row between the two field mappings.
        /// </summary>
        public Entity BomExpandResultEntity
        {
            get
            {
                // Metadata is loaded on the first read only; later reads return the cached entity.
                if (this.bomResultEntity == null)
                {
                    var bomExpandFormMeta = AppServiceContext.MetadataService.Load(this.Context, "ENG_BomExpandBill", true) as FormMetadata;
                    this.bomResultEntity = bomExpandFormMeta.BusinessInfo.GetEntity("FBomResult");
                }
                return this.bomResultEntity;
            }
        }

        #region 虚拟或组合建
        /// <summary>
        /// 设置缓冲区
        /// 虚拟发结束调用
        /// </summary>
        /// <param name="mrpDelayDemandContext"></param>
        protected void AddDelayDemandData(MrpDelayDemandContext mrpDelayDemandContext)
        {
            // A null context or an uninitialised buffer makes the call a silent no-op; duplicates
            // are not checked and are added again.
            if (DelayDemandDataEntities != null && mrpDelayDemandContext != null)
            {
                DelayDemandDataEntities.Add(mrpDelayDemandContext);
            }
        }


        /// <summary>
        /// 设置缓冲供应区
        /// </summary>
        /// <param name="mrpDelaySupplyContext"></param>
        protected void AddDelaySupplyData(MrpDelaySupplyContext mrpDelaySupplyContext)
        {
            // Same guard as AddDelayDemandData, for the supply buffer.
            if (DelaySupplyDataEntities != null && mrpDelaySupplyContext != null)
            {
                DelaySupplyDataEntities.Add(mrpDelaySupplyContext);
            }
        }

        /// <summary>
        /// Empty hook; the base class builds no delayed demand, so derived strategies override it
        /// to turn a demand plus its plan order into buffered data.
        /// </summary>
        protected virtual void CreateMrpDelayDemandData(object mrpDemandData, DynamicObject planOrderData)
        {

        }

        #endregion


        #region 生成计划订单BOM明细

        /// <summary>
        /// 创建已平行展开的BOM子项、替代BOM子项或超市BOM子项的物料需求计划订单单据体行数据
        /// DynamicObject srcPLBomEntryRow, BOM展开需求， BOM子项
        /// MrpBomEntryExtInfo mrpBomEntryExtInfo, 不跟踪  虚拟 物料需求，BOM子项信息
        /// </summary>
        protected virtual DynamicObject CreatePLBomEntryRow(DynamicObject srcPLBomEntryRow, MrpBomEntryExtInfo mrpBomEntryExtInfo = null)
        {
            // Both views wrap rows of the plan-order BOM entry; when mrpBomEntryExtInfo is null
            // the result is just the clone with bumped Seq, cleared complex properties and
            // reloaded references.
            PLBOMENTRY srcPLBomEntryView = (PLBOMENTRY)srcPLBomEntryRow;

            // The new row starts as a clone of the source, so every field not overwritten below
            // keeps the source row's value.
            PLBOMENTRY plBomEntryView = (PLBOMENTRY)(OrmUtils.Clone(srcPLBomEntryRow, false, true) as DynamicObject);
            DynamicObject parentObject = srcPLBomEntryView.DataEntity.Parent as DynamicObject;
            // Places the new row after its source, e.g. source Seq 3 gives 4;
            // RebuildPLBomEntryInfo later renumbers the whole entry.
            plBomEntryView.Seq = srcPLBomEntryView.Seq + 1;

            #region BOM
            if (mrpBomEntryExtInfo != null)
            {
                // The BOM child's parent object is the BOM header; its Qty is read below to scale
                // both denominators.
                var bomEntryMainView = mrpBomEntryExtInfo.BomEntryRow.Parent as DynamicObject;
                var bomEntryView = (TreeEntity)mrpBomEntryExtInfo.BomEntryRow;
                var bomEntryDetailView = (BOMCHILDLOTBASEDQTY)mrpBomEntryExtInfo.BomEntryDetailRow;

                // 展开结果单分录
                DynamicObject bomResultRow = new DynamicObject(BomExpandResultEntity.DynamicObjectType);

                // 根据map将BOMEntry的值赋到展开结果物料清单上
                MFGBillFieldLinkUtil.DoFieldMapping(MrpMetadataContext.BomToResultMapHandle, bomResultRow, bomEntryView.DataEntity);

                // Set after the first mapping so the BOM entry id is part of the result row that
                // the second mapping copies onto the plan-order row.
                bomResultRow["BomEntryId"] = bomEntryView.Id;

                // 将BOM展开结果单的值赋值到计划订单明细上
                MrpDataPolicyUtil.DoFieldMapping(this.MrpMetadataContext.BomResult2PLBomFieldMapHandles, plBomEntryView.DataEntity, bomResultRow, key => GetDynamicFieldValue(key, bomResultRow));

                #region 若为BOM明细存在对应的父子项时，需替换对应的倍数字段
                // 此处，需求件实际为BOM单分录，需取到实际BOM分录上的BOM数量                    
                decimal bomQty = Convert.ToDecimal(bomEntryMainView["Qty"]);
                // From here the BOM child fields are written directly, overriding anything the two
                // mappings set for the same fields.
                plBomEntryView.MaterialIdChild_Id = bomEntryView.MATERIALIDCHILD_Id;
                plBomEntryView.BaseUnitId_Id = bomEntryView.ChildBaseUnitID_Id;
                plBomEntryView.UnitIDChild_Id = bomEntryView.CHILDUNITID_Id;
                plBomEntryView.DemandDate = srcPLBomEntryView.DemandDate;
                plBomEntryView.DosageType = bomEntryView.DOSAGETYPE;
                plBomEntryView.IsKitting = bomEntryView.ISKEYCOMPONENT;
                plBomEntryView.BOMId_Id = bomEntryView.BOMID_Id;
                plBomEntryView.OwnerTypeId = bomEntryView.OWNERTYPEID;
                // An owner id of 0 on the BOM child means none, so the owner cloned from the
                // source row is kept.
                plBomEntryView.OwnerId_Id = bomEntryView.OWNERID_Id == 0 ? plBomEntryView.OwnerId_Id : bomEntryView.OWNERID_Id;
                // When a lot-based quantity detail row exists, its values replace the BOM child's
                // ratio and scrap values; this applies to numerators, denominators, fixed scrap
                // and scrap rate alike.
                plBomEntryView.BaseNumerator = bomEntryDetailView == null ? bomEntryView.BaseNumerator : bomEntryDetailView.BASENUMERATORLOT;
                // Denominator is multiplied by the BOM header quantity so the ratio is per parent
                // unit, e.g. numerator 2, denominator 1 and header Qty 10 give 2/10 = 0.2 per
                // parent.
                plBomEntryView.BASEDENOMINATOR = (bomEntryDetailView == null ? bomEntryView.BaseDenominator : bomEntryDetailView.BASEDENOMINATORLOT) * bomQty;
                plBomEntryView.BaseFixScrapQTY = bomEntryDetailView == null ? bomEntryView.BaseFixscrapQty : bomEntryDetailView.BASEFIXSCRAPQTYLOT;
                plBomEntryView.FixScrap = bomEntryDetailView == null ? bomEntryView.FIXSCRAPQTY : bomEntryDetailView.FIXSCRAPQTYLOT;
                plBomEntryView.ScrapRate = bomEntryDetailView == null ? bomEntryView.FSCRAPRATE : bomEntryDetailView.SCRAPRATELOT;
                plBomEntryView.Numerator = bomEntryDetailView == null ? bomEntryView.NUMERATOR : bomEntryDetailView.NUMERATORLOT;
                plBomEntryView.Denominator = (bomEntryDetailView == null ? bomEntryView.DENOMINATOR : bomEntryDetailView.DENOMINATORLOT) * bomQty;
                plBomEntryView.AuxPropIdChild_Id = bomEntryView.AuxPropId_Id;
                plBomEntryView.OffSetTimeType = bomEntryView.FTIMEUNIT;
                plBomEntryView.OffSetTime = bomEntryView.OFFSETTIME;
                plBomEntryView.PositionNo = bomEntryView.POSITIONNO;
                plBomEntryView.ReplaceGroup = bomEntryView.ReplaceGroup;
                plBomEntryView.ReplacePolicy = bomEntryView.ReplacePolicy;
                plBomEntryView.ReplacePriority = bomEntryView.ReplacePriority;
                plBomEntryView.ReplaceType = bomEntryView.ReplaceType;
                plBomEntryView.BOMEntryID = bomEntryView.Id;

                // Path must be set before the check below, which tests it for a comma.
                plBomEntryView.PathEntryId = CreateNewPathEntryId(srcPLBomEntryView, bomEntryView);
                // Operation, queue and process are copied from the source row only when the parent
                // order's supply organisation has the OpeInherit parameter on and the new path
                // holds more than one entry id.
                if (this.GetOptInheritInVirtu(Convert.ToInt64(parentObject["SupplyOrgId_Id"])) && plBomEntryView.PathEntryId.Contains(","))
                {
                    plBomEntryView.OperId = srcPLBomEntryView.OperId;
                    plBomEntryView.OptQueue = srcPLBomEntryView.OptQueue;
                    plBomEntryView.ProcessId_Id = srcPLBomEntryView.ProcessId_Id;
                }

                plBomEntryView.ChildSupplyOrgId_Id = bomEntryView.ChildSupplyOrgId_Id;
                // Reserve type, priority, MTO number and project number follow the demand row, not
                // the BOM.
                plBomEntryView.ReserveType = srcPLBomEntryView.ReserveType;
                plBomEntryView.Priority = srcPLBomEntryView.Priority;
                plBomEntryView.MTONo = srcPLBomEntryView.MTONo;
                plBomEntryView.ProjectNo = srcPLBomEntryView.ProjectNo;
                plBomEntryView.IssueOrgId_Id = bomEntryView.SUPPLYORG_Id;
                plBomEntryView.IssueType = bomEntryView.ISSUETYPE;
                plBomEntryView.StockId_Id = bomEntryView.STOCKID_Id;
                plBomEntryView.StockLocId_Id = bomEntryView.STOCKLOCID_Id;
                plBomEntryView.IsGetScrap = bomEntryView.FISGETSCRAP;
                plBomEntryView.DataEntity["SupplyType"] = bomEntryView.DataEntity["SupplyType"];
                // Called after IssueType and SupplyType are set on the row, with the source row's
                // parent plan order as the second argument.
                CreatePlBomUtil.SetPlBomIssueType(plBomEntryView.DataEntity, parentObject);
                #endregion
                #region 物料信息
                // If the child material is not in the global material data, the stock fallbacks
                // below are skipped and the BOM stock values stay as they are.
                DynamicObject material = this.MrpGlobalDataContext.MaterialDataObject(plBomEntryView.MaterialIdChild_Id);
                if (!ObjectUtils.IsNullOrEmpty(material))
                {
                    // Defaults to 0 when the material has no MasterId value, which then goes into
                    // the lookup keys.
                    long materialMasterId = material.GetDynamicValue("MasterId", 0L);
                    #region 拆分BOM上原无的用料信息
                    // 如未填发料仓库，则取需求件供应组织+物料的仓库
                    if (plBomEntryView.StockId_Id == 0 && plBomEntryView.IssueOrgId_Id > 0)
                    {
                        // Lookup key is material master id and organisation id joined by a bar,
                        // e.g. master 1001 and org 5 give "1001|5"; Item1 is the stock and Item2
                        // the location.
                        string key = string.Format("{0}|{1}", materialMasterId, plBomEntryView.IssueOrgId_Id);
                        if (this.MrpGlobalDataContext.IssueOrgMtrlStkInfoMaps.TryGetValue(key, out var keyValue))
                        {
                            plBomEntryView.StockId_Id = keyValue.Item1;
                            plBomEntryView.StockLocId_Id = keyValue.Item2;
                        }
                    }
                    // 如未填调出仓库，则取供应组织+物料的仓库
                    if (plBomEntryView.SrcTransStockId_Id == 0 && plBomEntryView.SrcTransOrgId_Id > 0)
                    {
                        // The transfer-out stock is filled only for the two transfer issue types;
                        // other issue types leave it empty.
                        if (plBomEntryView.IssueType == Enu_IssueType.TransferPick.ToString("D") || plBomEntryView.IssueType == Enu_IssueType.TransferBackflush.ToString("D"))
                        {
                            string key = string.Format("{0}|{1}", materialMasterId, plBomEntryView.SrcTransOrgId_Id);
                            if (this.MrpGlobalDataContext.IssueOrgMtrlStkInfoMaps.TryGetValue(key, out var keyValue))
                            {
                                plBomEntryView.SrcTransStockId_Id = keyValue.Item1;
                                plBomEntryView.SrcTransLocId_Id = keyValue.Item2;
                            }
                        }
                    }
                    #endregion
                }
                #endregion
            }
            #endregion

            #region 明细行默认值设置

            // Clearing the complex properties first lets the reference load on the next line
            // rebuild them from the *_Id values written above instead of keeping the source row's
            // referenced objects.
            ClearComplextPropertyValue(plBomEntryView.DataEntity);
            // Loads referenced objects for this single row.
            AppServiceContext.DBService.LoadReferenceObject(this.Context, new DynamicObject[] { plBomEntryView.DataEntity }, plBomEntryView.DataEntity.DynamicObjectType, true);
            #endregion

            return (DynamicObject)plBomEntryView;
        }

        /// <summary>
        /// 生成新的PathEntryId
        /// </summary>
        /// <param name="bomEntryView"></param>
        /// <returns></returns>
        protected virtual string CreateNewPathEntryId(PLBOMENTRY srcPLBomEntryView, TreeEntity bomEntryView)
        {
            // Default result is just the new BOM entry id.
            string newPathEntryId = Convert.ToString(bomEntryView.Id);

            // 虚拟或组件
            int idx = srcPLBomEntryView.PathEntryId.IndexOf(srcPLBomEntryView.BOMEntryID.ToString());
            // A path without a comma, or one that does not contain the source BOM entry id, is
            // replaced by the new id alone.
            if (idx < 0 || !srcPLBomEntryView.PathEntryId.Contains(","))
            {
                return newPathEntryId;
            }
            // Keeps the part of the path before the source entry id and appends the new id, e.g.
            // path "10,20,30" with source entry 30 and new entry 45 gives "10,20,45".
            var parentEntryId = srcPLBomEntryView.PathEntryId.Substring(0, idx).TrimEnd(new char[] { ','});
            newPathEntryId = string.Format("{0},{1}", parentEntryId, bomEntryView.Id);
            return newPathEntryId;
        }

        /// <summary>
        /// Only properties implementing IComplexProperty are nulled; simple values, including the
        /// *_Id fields, are kept.
        /// </summary>
        protected void ClearComplextPropertyValue(DynamicObject dataEntity)
        {
            // 复杂属性不拷贝上次执行的值
            foreach (var property in dataEntity.DynamicObjectType.Properties)
            {
                if (property is IComplexProperty)
                {
                    // Setting null drops the referenced object held by the property.
                    property.SetValue(dataEntity, null);
                }
            }
        }

        /// <summary>
        /// 重新设置BOM子项的属性
        /// </summary>
        protected void RebuildPLBomEntryInfo(PlanOrderBillView planOrderDataView)
        {
            // 设置替代组编码
            MFGBomHelperUtil.SetReplaceGroupValue(this.Context,
                planOrderDataView.PLBOMENTRYList.Select(s => (DynamicObject)s).ToList());

            // 按替代组重新排序组合建子项，然后重新赋值BOM子项的行号
            List<PLBOMENTRY> bomEntryItems = planOrderDataView.PLBOMENTRYList.OrderBy(o => o.ReplaceGroup).ToList();
            // OrderBy builds a separate sorted list, so only Seq changes; the order inside
            // PLBOMENTRYList stays the same. OrderBy is stable, so rows with equal ReplaceGroup
            // keep their current relative order, and numbering starts at 1.
            for (int i = 0; i < bomEntryItems.Count; i++)
            {
                PLBOMENTRY bomEntryView = bomEntryItems[i];
                bomEntryView.Seq = i + 1;
            }
        }

        /// <summary>
        /// 重新计算BOM子项的产出用量
        /// </summary>
        /// <param name="plBomEntryView">计划订单BOM子项的动态对象视图</param>
        protected void RecalcPLBomEntryUseRate(PLBOMENTRY plBomEntryView, PlanOrderBillView planOrderDataView)
        {
            // Parent quantity defaults to the plan order's base firm quantity.
            decimal mainBaseStdQty = planOrderDataView.BaseFirmQty;
            decimal childBaseStdQty = plBomEntryView.BaseStdQty;
            // Fixed dosage does not scale with the parent, so the parent quantity is taken as 1.
            if (plBomEntryView.DosageType == Enu_BOMDosageType.Fixed.ToString("D"))
			{
                mainBaseStdQty = 1m;
            }
            // Example: child standard 20, base denominator 10, base numerator 2, parent 100 gives
            // 100 * 200 / 200 = 100. A zero numerator or zero parent quantity makes the decimal
            // division throw DivideByZeroException.
            plBomEntryView.UseRate = 100 * (childBaseStdQty * plBomEntryView.BASEDENOMINATOR) / (plBomEntryView.BaseNumerator * mainBaseStdQty);
            // Rounded to 10 decimal places, half away from zero.
            plBomEntryView.UseRate = MathUtil.Round(plBomEntryView.UseRate, 10, RoundMode.AwayFromZero);
        }

        /// <summary>
        /// 重新计算BOM子项的需求数量和必要数量
        /// 包括基本需求数量、基本应需数量和基本必要数量
        /// </summary>
        /// <param name="mrpDemandContext">需求上下文</param>
        /// <param name="plBomEntryView">计划订单BOM子项的动态对象视图</param>
        /// <param name="plBomMainEntryView">订单BOM子项（可能为组套虚拟父子项）对应的父项计划订单BOM子项（对应于替代组和用量分配组）二者写回单据体字段不会单改组套虚拟子项（需包括父项）</param>
        /// <param name="dWriteBackQty">写回查费单据体需求数量</param>
        /// <param name="dWriteBackActQty">写回查费单据体需求数量（应发数）对应BOM子项损耗模式为应需的取realXXXXForW</param>
        protected void RecalcPLBomEntryQtyField(MrpDemandContext mrpDemandContext, PLBOMENTRY plBomEntryView, PLBOMENTRY plBomMainEntryView, decimal dWriteBackQty, decimal dWriteBackActQty = 0)
        {
            // Assumes the child material is present in the global material data; the cast result
            // is dereferenced with no null check.
            MaterialData materialView = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(plBomEntryView.MaterialIdChild_Id);
            bool bCsdScrap = materialView.CsdScrap; // BOM子项物料损耗模式
            
            // 基本需求数量（基本必要数量）
            plBomEntryView.BaseStdQty = MrpNetCalcUtil.RoundQty(dWriteBackQty, materialView.BaseUnitID.Precision, Enu_RoundType.RoundUp.ToString("D"));

            // 基本应需数量
            if (bCsdScrap)
            {
                // With CsdScrap set, the need quantity is taken from the caller's written-back
                // actual quantity instead of being derived from scrap.
                plBomEntryView.BaseNeedQty = MrpNetCalcUtil.RoundQty(dWriteBackActQty, materialView.BaseUnitID.Precision, Enu_RoundType.RoundUp.ToString("D"));
            }
            else
            {
                // Without a demand context the multiply scrap type applies.
                Enu_ScrapRateType dScrapRateType = Enu_ScrapRateType.Download;
                if (mrpDemandContext != null)
				{
                    dScrapRateType = mrpDemandContext.ScrapRateType;
                }

                decimal dRateScalResult = 1;
                decimal dDoubleResult = 0;
                // Dividing type: need = std / (1 - rate%) + fixed scrap, e.g. std 95, rate 5,
                // fixed 2 gives 95 / 0.95 + 2 = 102; a rate of 100 makes the divisor zero and
                // throws.
                if (dScrapRateType == Enu_ScrapRateType.kdByDivide)
                {
                    // 分比（除）
                    dRateScalResult = 1 - plBomEntryView.ScrapRate / 100;
                    // Uses the BaseStdQty already rounded above, not the raw write-back quantity.
                    dDoubleResult = (plBomEntryView.BaseStdQty) / dRateScalResult + plBomEntryView.BaseFixScrapQTY;
                }
                else
                {
                    // 分比（乘）
                    dRateScalResult = 1m + plBomEntryView.ScrapRate / 100;
                    // Multiplying type: need = std * (1 + rate%) + fixed scrap, e.g. 95 * 1.05 + 2
                    // = 101.75, rounded up to base-unit precision.
                    dDoubleResult = plBomEntryView.BaseStdQty * dRateScalResult + plBomEntryView.BaseFixScrapQTY;
                }
                // Rounded up, so the need quantity never drops below the exact scrap-adjusted
                // value.
                plBomEntryView.BaseNeedQty = MrpNetCalcUtil.RoundQty(dDoubleResult, materialView.BaseUnitID.Precision, Enu_RoundType.RoundUp.ToString("D"));
            }

            // 基本必要数量
            plBomEntryView.BaseMustQty = plBomEntryView.IsGetScrap == true ? plBomEntryView.BaseNeedQty : plBomEntryView.BaseStdQty;  // 损耗领用

            // 产出用量 = 需求子项标准用量 * <变换用量分子> * BOM父项基本分母 / (<变换用量分母> * BOM父项变换用量分子)
            plBomEntryView.UseRate = MathUtil.Round(100 * ((plBomEntryView.BaseStdQty * plBomEntryView.BASEDENOMINATOR) / plBomEntryView.BaseNumerator) / ((plBomMainEntryView.BaseStdQty * plBomMainEntryView.BASEDENOMINATOR) / plBomMainEntryView.BaseNumerator), 8, RoundMode.AwayFromZero);
            // Use rate compares the child's per-parent quantity with that of plBomMainEntryView,
            // rounded to 8 places and capped at 100; the main entry's numerator or standard
            // quantity being zero makes the division throw.
            if (plBomEntryView.UseRate > 100)
            {
                plBomEntryView.UseRate = 100m;
            }
        }

        /// <summary>
        /// 根据应需数量，重新计算BOM子项的标准需求数量
        /// 生成组合建时直接以应需数量计算标准用量，因此算出的应需数量为组合建分录（因组套虚拟系直接使用父子项应需数量汇总）
        /// 组合建BOM子项需求数量字段需独立计算（不可直接取需求数量写回查费，因组合建替代字段复选）
        /// </summary>
        /// <param name="mrpDemandContext">需求上下文</param>
        /// <param name="plBomEntryView">计划订单BOM子项的动态对象视图</param>
        protected void RecalcPLBomEntryStdQty(MrpDemandContext mrpDemandContext, PLBOMENTRY plBomEntryView)
        {
            #region 根据物料必要数量和用料信息反算计划订单上BOM子项基本需求数量（物料清单取BOM子项需求数量，生单取应需数量）
            // Only BaseStdQty is replaced; BaseNeedQty and BaseMustQty keep their current values.
            plBomEntryView.BaseStdQty = this.CalPLBomEntryStdQty(mrpDemandContext, plBomEntryView, plBomEntryView.BaseNeedQty);
            #endregion
        }

        /// <summary>
        /// 根据应需数量计算BOM子项的标准需求数量
        /// </summary>
        /// <param name="mrpDemandContext">需求上下文</param>
        /// <param name="plBomEntryView">计划订单BOM子项的动态对象视图</param>
        /// <param name="baseNeedQty">计划订单BOM子项的基本应需数量</param>
        protected decimal CalPLBomEntryStdQty(MrpDemandContext mrpDemandContext, PLBOMENTRY plBomEntryView, decimal baseNeedQty)
        {
            #region 根据物料必要数量和用料信息反算计划订单上BOM子项基本需求数量（物料清单取BOM子项需求数量，生单取应需数量）

            // Inverse of CalPlBomEntryBaseNeedQty: the fixed scrap is removed first, then the
            // scrap rate.
            decimal stdQty = 0;
            Enu_ScrapRateType scrapRateType = Enu_ScrapRateType.Download;
            if (mrpDemandContext != null)
            {
                scrapRateType = mrpDemandContext.ScrapRateType;
            }

            var materialView = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(plBomEntryView.MaterialIdChild_Id);

            // Multiply type is the default when no context is given, matching the other methods.
            if (scrapRateType == Enu_ScrapRateType.kdByDivide)
            {
                decimal rateScalResult = 1 - plBomEntryView.ScrapRate / 100;
                // Example: need 102, fixed 2, rate 5 gives (102 - 2) * 0.95 = 95; rounding here is
                // down while the forward calculation rounds up, so a round trip can differ by one
                // precision step.
                stdQty = MrpNetCalcUtil.RoundQty((baseNeedQty - plBomEntryView.BaseFixScrapQTY) * rateScalResult, materialView.BaseUnitID.Precision, Enu_RoundType.RoundDown.ToString("D"));
            }
            else
            {
                decimal rateScalResult = 1m + plBomEntryView.ScrapRate / 100;
                // Example: (102 - 2) / 1.05 = 95.238…, rounded down to 95.23 at precision 2.
                stdQty = MrpNetCalcUtil.RoundQty((baseNeedQty - plBomEntryView.BaseFixScrapQTY) / rateScalResult, materialView.BaseUnitID.Precision, Enu_RoundType.RoundDown.ToString("D"));
            }

            #endregion
            return stdQty;
        }

        /// <summary>
        /// 组合建
        /// 根据标准用量计算BOM子项需求数量、应需数量和必要数量（基本需求数量、基本应需数量、基本必要数量）
        /// 不改标准需求数量，因standQty统一从应需数量计算
        /// 同CalPLBomEntryStdQty类似
        /// </summary>
        /// <param name="mrpDemandContext">需求上下文</param>
        /// <param name="plBomEntryView">计划订单BOM子ForBuild项的动态对象视图</param>
        /// <param name="dBaseStdQty">BOM子项的基本标准要数量</param>
        protected void RecalcPLBomEntryNeedAndMustQty(MrpDemandContext mrpDemandContext, PLBOMENTRY plBomEntryView, decimal dBaseStdQty)
        {
            #region 根据物料必要数量和用料信息计算计划订单上BOM子项基本应需数量

            // A zero standard quantity zeroes need and must quantities without adding fixed scrap;
            // BaseStdQty itself is not touched.
            if (dBaseStdQty == 0)
            {
                plBomEntryView.BaseNeedQty = 0;
                plBomEntryView.BaseMustQty = 0;
                return;
            }

            // dBaseStdQty only drives the need quantity; BaseStdQty is not written here, so
            // callers set it first.
            decimal needQty = CalPlBomEntryBaseNeedQty(mrpDemandContext, plBomEntryView, dBaseStdQty);
            plBomEntryView.BaseNeedQty = needQty;
            // Must quantity reads the row's current BaseStdQty, not dBaseStdQty.
            plBomEntryView.BaseMustQty = plBomEntryView.IsGetScrap == true ? plBomEntryView.BaseNeedQty : plBomEntryView.BaseStdQty;// 损耗领用;

            #endregion
        }

        /// <summary>
        /// 根据标准用量计算BOM子项应需数量
        /// </summary>
        /// <param name="mrpDemandContext">需求上下文</param>
        /// <param name="plBomEntryView">计划订单BOM子项的动态对象视图</param>
        /// <param name="dBaseStdQty">BOM子项的基本必要数量</param>
        protected decimal CalPlBomEntryBaseNeedQty(MrpDemandContext mrpDemandContext, PLBOMENTRY plBomEntryView, decimal dBaseStdQty)
        {
            decimal result = 0;
            // Zero in, zero out: fixed scrap is not charged when nothing is needed.
            if (dBaseStdQty == 0)
            {
                return result;
            }
            Enu_ScrapRateType scrapRateType = Enu_ScrapRateType.Download;
            if (mrpDemandContext != null)
            {
                scrapRateType = mrpDemandContext.ScrapRateType;
            }
            var materialView = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(plBomEntryView.MaterialIdChild_Id);
            // Same formulas as the non-CsdScrap branch of RecalcPLBomEntryQtyField, rounded up to
            // the child material's base-unit precision.
            if (scrapRateType == Enu_ScrapRateType.kdByDivide)
            {
                decimal rateScalResult = 1 - plBomEntryView.ScrapRate / 100;
                result = MrpNetCalcUtil.RoundQty(dBaseStdQty / rateScalResult + plBomEntryView.BaseFixScrapQTY, materialView.BaseUnitID.Precision, Enu_RoundType.RoundUp.ToString("D"));
            }
            else
            {
                decimal rateScalResult = 1m + plBomEntryView.ScrapRate / 100;
                result = MrpNetCalcUtil.RoundQty(dBaseStdQty * rateScalResult + plBomEntryView.BaseFixScrapQTY, materialView.BaseUnitID.Precision, Enu_RoundType.RoundUp.ToString("D"));
            }

            return result;
        }

        /// <summary>
        /// 根据父件物料的必要数量，重新计算BOM子项的需求数量
        /// </summary>
        /// <param name="mrpDemandContext">需求上下文</param>
        /// <param name="plBomEntryView">计划订单BOM子项的动态对象视图</param>
        /// <param name="dParentQty">父项物料的必要数量</param>
        protected void RecalcPLBomEntryQtyByParentQty(MrpDemandContext mrpDemandContext, PLBOMENTRY plBomEntryView, decimal dParentQty)
        {
            // Child material must be in the global material data; the view is dereferenced without
            // a check.
            MaterialData materialView = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(plBomEntryView.MaterialIdChild_Id);

            #region 计算计划订单上BOM子项基本需求数量（物料清单取BOM子项需求数量，生单取应需数量）

            // BOM子项基本需求数量 = 父项物料必要数量 * 分子 / 分母
            plBomEntryView.BaseStdQty = MrpNetCalcUtil.RoundQty((dParentQty * plBomEntryView.BaseNumerator) / plBomEntryView.BASEDENOMINATOR, materialView.BaseUnitID.Precision, Enu_RoundType.RoundUp.ToString("D"));

            #endregion

            #region 根据物料标准需求数量反算基本应需数量和必要数量

            // The need calculation gets the unrounded ratio while BaseStdQty holds the rounded-up
            // value, e.g. parent 10, numerator 1, denominator 3: BaseStdQty becomes 3.34 at
            // precision 2 but need is derived from 3.333…; a zero denominator throws.
            RecalcPLBomEntryNeedAndMustQty(mrpDemandContext, plBomEntryView, (dParentQty * plBomEntryView.BaseNumerator) / plBomEntryView.BASEDENOMINATOR);
            #endregion
        }

        /// <summary>
        /// 根据BOM父项的必要数量，重新计算BOM子项的需求数量
        /// 必传参数 mainBomEntryView 主BOM分录信息
        /// </summary>
        /// <param name="plBomEntryView">计划订单BOM子项的动态对象视图</param>
        /// <param name="mainBomEntryView">BOM父项物料计划订单BOM子项的动态对象视图</param>
        protected void RecalcPLBomEntryQtyByMainQty(MrpDemandContext mrpDemandContext, PLBOMENTRY plBomEntryView, PLBOMENTRY mainBomEntryView)
        {
            // Converts the main entry's standard quantity to parent units and then to this child's
            // units.
            MaterialData materialView = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(plBomEntryView.MaterialIdChild_Id);

            #region 计算计划订单上BOM子项基本需求数量（物料清单取BOM子项需求数量，生单取应需数量）
            // BOM子项基本需求数量 = 父项BOM基本需求数量 * 父项用量分母 * 子项变换量分子 /（子项变换量分母 * 父项变换量分子）
            plBomEntryView.BaseStdQty = MrpNetCalcUtil.RoundQty((mainBomEntryView.BaseStdQty * mainBomEntryView.BASEDENOMINATOR * plBomEntryView.BaseNumerator) / (plBomEntryView.BASEDENOMINATOR * mainBomEntryView.BaseNumerator), materialView.BaseUnitID.Precision, Enu_RoundType.RoundUp.ToString("D"));
            #endregion

            #region 根据物料标准需求数量反算基本应需数量和必要数量
            // Unlike RecalcPLBomEntryQtyByParentQty, need and must are computed from the already
            // rounded BaseStdQty. Example: main std 50, main denominator 10, main numerator 5
            // gives 100 parents; child numerator 2, denominator 1 gives 50 * 10 * 2 / (1 * 5) =
            // 200.
            RecalcPLBomEntryNeedAndMustQty(mrpDemandContext, plBomEntryView, plBomEntryView.BaseStdQty);
            #endregion
        }

        /// <summary>
        /// 根据替代核销物料，重新计算BOM子项的需求数量
        /// </summary>
        /// <param name="mrpDemandContext">需求上下文</param>
        /// <param name="plBomEntryView">计划订单BOM子项的动态对象视图</param>
        /// <param name="mrpSubstitutionDataItems">订单替代核销上下文列表</param>
        /// <param name="subsItemEntryViews">订单BOM子项（替代料核销）的动态对象视图列表</param>
        protected void RecalcPLBomEntryQtyBySubsQty(MrpDemandContext mrpDemandContext, PLBOMENTRY plBomEntryView, IEnumerable<MrpSubstitutionData> mrpSubstitutionDataItems, List<PLBOMENTRY> subsItemEntryViews)
        {
            // Both collections are enumerated with Sum, so neither may be null; empty ones sum to
            // 0.
            MaterialData materialView = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(plBomEntryView.MaterialIdChild_Id);

            // Total main-material quantity already written off by the substitute materials.
            decimal sumBaseWriteOffMainStdQty = mrpSubstitutionDataItems.Sum(o => o.BaseWriteOffMainStdQty);

            #region 计算计划订单上BOM子项基本需求数量（物料清单取BOM子项需求数量，生单取应需数量）

            // BOM子项基本需求数量 = BOM子项基本需求数量 - 各替代核销基本用量
            // 母物料的产出用量 = 100 - 各替代核销数量的产出用量
            decimal dResult = MrpNetCalcUtil.RoundQty(plBomEntryView.BaseStdQty - sumBaseWriteOffMainStdQty, materialView.BaseUnitID.Precision, Enu_RoundType.RoundUp.ToString("D"));
            // Example: standard 100 with write-off 30 gives 70, and substitutes with use rates 20
            // and 10 leave a use rate of 70.
            plBomEntryView.UseRate = 100 - subsItemEntryViews.Sum(o => o.UseRate);
            // When substitutes cover 100 percent or more, the main material's use rate and
            // standard quantity are both set to 0, which then zeroes need and must quantities.
            if (plBomEntryView.UseRate <= 0)
            {
                plBomEntryView.UseRate = 0;
                dResult = 0;
            }
            plBomEntryView.BaseStdQty = dResult;

            #endregion

            #region 根据物料标准需求数量反算基本应需数量和必要数量
            RecalcPLBomEntryNeedAndMustQty(mrpDemandContext, plBomEntryView, plBomEntryView.BaseStdQty);

            #endregion

        }

        /// <summary>
        /// 根据未满足需求数量，重新计算BOM子项的需求数量
        /// 含已用量计算（参考生单产出数量计算）
        /// </summary>
        /// <param name="mrpDemandContext">需求上下文</param>
        /// <param name="plBomEntryView">计划订单BOM子项的动态对象视图</param>
        protected void RecalcPLBomEntryQtyByReserveQty(MrpDemandContext mrpDemandContext, PLBOMENTRY plBomEntryView)
        {
            // mrpDemandContext is dereferenced below without a null check, so callers must pass
            // one.
            MaterialData materialView = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(plBomEntryView.MaterialIdChild_Id);
            bool bCsdScrap = materialView.CsdScrap; // BOM子项物料损耗模式
            decimal qty = 0;
            // Standard quantity before recalculation, kept as the base for the use rate at the
            // end.
            decimal beginStdQty = plBomEntryView.BaseStdQty;
            #region 根据未满足的父项需求反算子项需求

            // Sums the base demand of each linked reserve row; with no links the quantity stays 0.
            if (!ListUtils.IsEmpty(mrpDemandContext.MrpRelationLinkDataList))
            {
                qty = mrpDemandContext.MrpRelationLinkDataList.Sum(p =>
                {
                    return Convert.ToDecimal(p.ReserveLinkDataEntity["BaseDemandQty"]);
                });
            }

            Enu_ScrapRateType scrapRateType = Enu_ScrapRateType.Download;
            // Overrides the default just assigned, so the context's scrap type is the one used.
            scrapRateType = mrpDemandContext.ScrapRateType;
            decimal scalResult = 1;
            if (scrapRateType == Enu_ScrapRateType.kdByDivide)
            {
                scalResult = 1 - plBomEntryView.ScrapRate / 100;
            }
            else
            {
                scalResult = 1m + plBomEntryView.ScrapRate / 100;
            }

            #region 算出基本标准需求与基本应需
            // CsdScrap: the linked quantity is treated as the need quantity and the standard
            // quantity is derived back from it; otherwise it is the standard quantity and need is
            // derived forward.
            if (bCsdScrap)
            {
                plBomEntryView.BaseNeedQty = MrpNetCalcUtil.RoundQty(qty, materialView.BaseUnitID.Precision, Enu_RoundType.RoundUp.ToString("D"));
                decimal standQty = 0;
                if (scrapRateType == Enu_ScrapRateType.kdByDivide) // 分比除
                {
                    plBomEntryView.BaseNeedQty = MrpNetCalcUtil.RoundQty(qty, materialView.BaseUnitID.Precision, Enu_RoundType.RoundUp.ToString("D"));
                    standQty = (plBomEntryView.BaseNeedQty - plBomEntryView.BaseFixScrapQTY) * scalResult;
                }
                else
                {
                    plBomEntryView.BaseNeedQty = MrpNetCalcUtil.RoundQty(qty, materialView.BaseUnitID.Precision, Enu_RoundType.RoundUp.ToString("D"));
                    standQty = (plBomEntryView.BaseNeedQty - plBomEntryView.BaseFixScrapQTY) / scalResult;
                }
                // Fixed scrap above the need quantity would give a negative standard quantity, so
                // it is clamped to 0.
                if (standQty < 0)
                {
                    standQty = 0;
                }
                // Rounded up here, unlike CalPLBomEntryStdQty which rounds the same
                // back-calculation down.
                plBomEntryView.BaseStdQty = MrpNetCalcUtil.RoundQty(standQty, materialView.BaseUnitID.Precision, Enu_RoundType.RoundUp.ToString("D"));
            }
            else
            {
                // Stored without rounding; only the derived need quantity is rounded.
                plBomEntryView.BaseStdQty = qty;
                decimal needQty = 0;
                if (scrapRateType == Enu_ScrapRateType.kdByDivide) // 分比除
                {
                    needQty = plBomEntryView.BaseStdQty / scalResult + plBomEntryView.BaseFixScrapQTY;
                }
                else
                {
                    needQty = plBomEntryView.BaseStdQty * scalResult + plBomEntryView.BaseFixScrapQTY;
                }
                plBomEntryView.BaseNeedQty = MrpNetCalcUtil.RoundQty(needQty, materialView.BaseUnitID.Precision, Enu_RoundType.RoundUp.ToString("D"));
            }
            #endregion          
            #endregion

            #region 计算OrderBOMDetails的应关联的字段 
            // Ratio of new to starting standard quantity, e.g. 100 before and 40 after give 40; a
            // starting quantity of 0 throws DivideByZeroException. No cap at 100 is applied here.
            plBomEntryView.UseRate = MathUtil.Round(100 * (plBomEntryView.BaseStdQty / beginStdQty), 8, RoundMode.AwayFromZero);
            // Must quantity follows need when scrap is issued, otherwise the standard quantity.
            plBomEntryView.BaseMustQty = plBomEntryView.IsGetScrap == true ? plBomEntryView.BaseNeedQty : plBomEntryView.BaseStdQty;// 损耗领用;
            #endregion
        }

        #endregion

        #region 保存计划订单
        /// <summary>
        /// Does nothing for a null or empty list; otherwise keys then saves the parent plan orders.
        /// </summary>
        protected void SavePlanOrderItems()
        {
            if (ListUtils.IsEmpty(this.ParentPlanOrderItems))
            {
                return;
            }
            DynamicObjectType orderType = this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetDynamicObjectType();
            // Distinct removes repeated references to the same order object, so each order is
            // keyed and saved once; primary keys must be assigned before the save.
            AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, this.ParentPlanOrderItems.Distinct().ToArray(), orderType);
            MFGDataManagerUtil.SaveData(this.Context, this.ParentPlanOrderItems.Distinct(), orderType, true, true);
        }

        /// <summary>
        /// Same keying as SavePlanOrderItems without the save.
        /// </summary>
        protected void SetPlanOrderPrimaryKey()
        {
            if (ListUtils.IsEmpty(this.ParentPlanOrderItems))
            {
                return;
            }
            DynamicObjectType orderType = this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetDynamicObjectType();
            AppServiceContext.DBService.AutoSetPrimaryKey(this.Context, this.ParentPlanOrderItems.Distinct().ToArray(), orderType);
        }
        #endregion

        #region


        protected virtual DynamicObject CreateNoSrciLinkData(DynamicObject linkData, decimal remainDemandQty)
        {

            // Changes are made on the clone returned by OrmUtils.Clone, which is what the method
            // returns.
            MrpReserveLinkView srcLink = (MrpReserveLinkView)(OrmUtils.Clone(linkData, false, true) as DynamicObject);   //原关联数据实体
            // A blank reserve-link instance supplies default values used to clear the clone's
            // demand-source fields.
            MrpReserveLinkView newLink = (MrpReserveLinkView)(this.MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo.GetDynamicObjectType().CreateInstance() as DynamicObject);    //BOM展开需求关联数据实体

            #region 清空需求来源
            // 需求来源
            srcLink.SrcFormID_Id = newLink.SrcFormID_Id;
            srcLink.SrcFomIdPriority = newLink.SrcFomIdPriority;
            srcLink.SrcInterID = newLink.SrcInterID;
            srcLink.SrcEntryID = newLink.SrcEntryID;
            srcLink.SrcBillNo = newLink.SrcBillNo;

            // 数量
            srcLink.BaseDemandQty = remainDemandQty;
            // Only the remaining demand quantity is carried; fixed scrap is reset so it is not
            // counted again on this link.
            srcLink.BaseFixScrapQty = 0;

            // 清除已生成的订单关联数据
            srcLink.EntityList.Clear();

            #endregion

            // Return the underlying entity so callers handle it as a plain DynamicObject.
            return srcLink.DataEntity;
        }
        #endregion

        /// <summary>
        /// 获取虚拟件归属虚拟组织的组织父项是否使用组织工艺路线
        /// </summary>
        /// <param name="demandOrgId"></param>
        /// <returns></returns>
        protected bool GetOptInheritInVirtu(long demandOrgId)
        {
            // OPTQUEUE  OPERID PROCESSID父项供应组织的参数，若勾选这三个表头的这3个字段需从计划订单父项获取
            bool optinheritinVirtu = Convert.ToBoolean(AppServiceContext.GetService<ICommonService>().GetSystemProfile<bool>(this.Context,
                                 demandOrgId, "MFG_EngParameter", "OpeInherit", false));
            // Reads the OpeInherit flag of MFG_EngParameter for the given organisation, defaulting
            // to false; CreatePLBomEntryRow passes the parent order's supply organisation.
            return optinheritinVirtu;
        }
    }
}
