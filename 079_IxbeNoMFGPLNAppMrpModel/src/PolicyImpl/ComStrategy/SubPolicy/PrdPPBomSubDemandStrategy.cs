/*
 * Provides the production material list (PRD_PPBOM) parts of the material-list substitution
 * strategy it derives from. Metadata for the form and its FEntity entry is loaded on first use and
 * cached on the instance. Standard, need and must quantities for a substitute row come from
 * IPPBOMCalQtyService, which finds the row by its index in the list's PPBomEntry collection. Each
 * is rounded to the row unit's precision and then converted to base units, while consume and
 * work-in-process quantities are always zero. The remaining members copy the production order
 * reference onto a new demand row, detect downstream picking or return activity, read the order
 * status and filter against precise material selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Contracts.PRD;
using Kingdee.BOS.Core.Enums;


namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy
{
    /// <summary>
    /// 生产用料清单替代策略类
    /// </summary>
    public class PrdPPBomSubDemandStrategy : AbstractPPBomSubStrategy
    {
        /// <summary>
        /// Cached PRD_PPBOM form metadata, filled on the first read of PPBomMetaData.
        /// </summary>
        private FormMetadata prdPPbomMeta;
        /// <summary>
        /// Cached FEntity entry metadata, filled on the first read of PPBomEntryMetaData.
        /// </summary>
        private Entity ppbomEntry;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="serviceProvider"></param>
        public PrdPPBomSubDemandStrategy(Core.MFG.IExtendServiceProvider serviceProvider) : base(serviceProvider){}

        /// <summary>
        /// 生产用料清单元数据
        /// </summary>
        public override FormMetadata PPBomMetaData
        {
            get
            {
                // The form is loaded once per instance. If the loaded object is not FormMetadata,
                // the cast yields null and the next read tries the load again.
                if (prdPPbomMeta == null)
                {
                    prdPPbomMeta = AppServiceContext.MetadataService.Load(this.Context, "PRD_PPBOM", true) as FormMetadata;
                }
                return prdPPbomMeta;
            }
        }

        /// <summary>
        /// 生产用料清单明细元数据
        /// </summary>
        public override Entity PPBomEntryMetaData
        {
            get
            {
                if (ppbomEntry == null)
                {
                    // Reading PPBomMetaData here triggers the form load if it has not happened
                    // yet, so either property can be read first.
                    ppbomEntry = PPBomMetaData.BusinessInfo.GetEntity("FEntity");
                }
                return ppbomEntry;
            }
        }

        /// <summary>
        /// 更新替代需求行的源头信息(如销售订单，生产用料清单等)
        /// </summary>
        /// <param name="newDemandData">替代需求行</param>
        /// <param name="ppbomData">生产用料清单</param>
        protected override void UpdateSubDemandRowSrcInfo(DemandData newDemandData, DynamicObject ppbomData)
        {
            // Stamps demand type 5, where the outsourcing counterpart stamps 6. The sale-order
            // fields are then reused to carry the production order's bill number, entry sequence,
            // id and entry id.
            newDemandData.DemandType = "5";
            newDemandData.SaleOrderNo = ppbomData.GetDynamicValue<string>("MOBillNO");
            newDemandData.SaleOrderEntrySeq = ppbomData.GetDynamicValue<long>("MOEntrySeq");
            newDemandData.SaleOrderId = ppbomData.GetDynamicValue<long>("MoId");
            newDemandData.SaleOrderEntryId = ppbomData.GetDynamicValue<long>("MOEntryID");
        }

        /// <summary>
        /// 判定对应订单分录是否有领料、退料、调拨等下游单据
        /// </summary>
        /// <param name="ppbomEntry">生产用料清单</param>
        /// <returns>是否有下游单据</returns>
        public override bool IsPPbomEntryExistsSelQty(List<DynamicObject> ppbomEntry)
        {
            bool existsSelQty = false;

            // An empty entry list has no downstream activity and returns false.
            if (ListUtils.IsEmpty(ppbomEntry))
            {
                return existsSelQty;
            }

            foreach (var p in ppbomEntry)
            {
                // Each quantity defaults to 0 when its field is absent, so a missing field counts
                // as no activity, and only values above zero count.
                var selIssueQty = p.GetDynamicValue<decimal>("BaseSelIssueQty", 0);
                var selGoodReturnQty = p.GetDynamicValue<decimal>("BaseSelGoodReturnQty", 0);
                var selIncDefectQty = p.GetDynamicValue<decimal>("BaseSelIncDefectReturnQty", 0);
                var selPrcDefectQty = p.GetDynamicValue<decimal>("BaseSelPrcDefectReturnQty", 0);
                var selPickedQty = p.GetDynamicValue<decimal>("BaseSelPickedQty", 0);
                var selRepickedQty = p.GetDynamicValue<decimal>("BaseSelRePickedQty", 0);
                var selPrcdReturnQty = p.GetDynamicValue<decimal>("BaseSelPrcdReturnQty", 0);
                var selTranslateQty = p.GetDynamicValue<decimal>("BaseSelTranslateQty", 0);

                // One positive quantity among the eight on any entry is enough. For example,
                // entries with picked quantities 0 and 5 return true at the second entry, and
                // later rows are not read.
                if (selIssueQty > 0 || selGoodReturnQty > 0 || selIncDefectQty > 0 || selPrcDefectQty > 0 || selPickedQty > 0 || selRepickedQty > 0 || selPrcdReturnQty > 0 || selTranslateQty > 0)
                {
                    existsSelQty = true;
                    break;
                }
            }

            return existsSelQty;
        }

        /// <summary>
        /// 获取生产用料清单订单状态
        /// </summary>
        /// <param name="ppbomData">生产用料清单</param>
        /// <returns>订单状态</returns>
        public override string GetOrderStatus(DynamicObject ppbomData)
        {
            // Status is read from the production order entry mirror and falls back to "0" when
            // FMOStatus is absent.
            var moEntryObj = ppbomData["MoEntryMirror"] as DynamicObject;
            return moEntryObj.GetDynamicValue<string>("FMOStatus", "0");
        }

        /// <summary>
        /// 计算标准用量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rowData">替代物料分录行</param>
        /// <param name="ppbomData">生产用料清单</param>
        /// <param name="stdQty">标准用量</param>
        /// <param name="baseStdQty">标准用量(基本单位)</param>
        public override void CalStdQty(Context ctx, DynamicObject rowData, DynamicObject ppbomData, out decimal stdQty, out decimal baseStdQty)
        {
            // rowData must be an element of this PPBomEntry collection, because the quantity
            // service identifies the entry by its index there.
            var ppbomEntryObj = ppbomData["PPBomEntry"] as DynamicObjectCollection;

            var unitObj = rowData.GetDynamicValue<DynamicObject>("UnitID", null);
            // Unit precision defaults to 0 when the unit carries none.
            var precision = unitObj.GetDynamicValue<long>("Precision", 0);

            stdQty = AppServiceContext.GetService<IPPBOMCalQtyService>().CalStdQty(ctx, ppbomData, ppbomEntryObj.IndexOf(rowData));
            // Rounds to the unit precision using the RoundUp type, passed as the enum's integer
            // value in string form. Conversion to base units happens after rounding, so the base
            // quantity derives from the rounded value.
            stdQty = RoundQty(stdQty, precision, BOSEnums.Enu_RoundType.RoundUp.ToString("D"));

            baseStdQty = ConvertToBaseUnitQty(rowData, stdQty);
        }

        /// <summary>
        /// 计算需求用量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rowData">替代物料分录行</param>
        /// <param name="ppbomData">生产用料清单</param>
        /// <param name="needQty">需求用量</param>
        /// <param name="baseNeedQty">需求用量(基本单位)</param>
        public override void CalNeedQty(Context ctx, DynamicObject rowData, DynamicObject ppbomData, out decimal needQty, out decimal baseNeedQty)
        {
            var ppbomEntryObj = ppbomData["PPBomEntry"] as DynamicObjectCollection;

            var unitObj = rowData.GetDynamicValue<DynamicObject>("UnitID", null);
            var precision = unitObj.GetDynamicValue<long>("Precision", 0);

            // Follows the same steps as CalStdQty with the service's need quantity: index lookup,
            // rounding up to unit precision, then base-unit conversion of the rounded value.
            needQty = AppServiceContext.GetService<IPPBOMCalQtyService>().CalNeedQty(ctx, ppbomData, ppbomEntryObj.IndexOf(rowData));
            needQty = RoundQty(needQty, precision, BOSEnums.Enu_RoundType.RoundUp.ToString("D"));

            baseNeedQty = ConvertToBaseUnitQty(rowData, needQty);
        }

        /// <summary>
        /// 计算必要供应量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rowData">替代物料分录行</param>
        /// <param name="ppbomData">生产用料清单</param>
        /// <param name="mustQty">必要供应量</param>
        /// <param name="baseMustQty">必要供应量(基本单位)</param>
        public override void CalMustQty(Context ctx, DynamicObject rowData, DynamicObject ppbomData, out decimal mustQty, out decimal baseMustQty)
        {
            var ppbomEntryObj = ppbomData["PPBomEntry"] as DynamicObjectCollection;

            var unitObj = rowData.GetDynamicValue<DynamicObject>("UnitID", null);
            var precision = unitObj.GetDynamicValue<long>("Precision", 0);

            // The must quantity uses the same index, RoundUp and base-unit steps as the standard
            // and need quantities.
            mustQty = AppServiceContext.GetService<IPPBOMCalQtyService>().CalMustQty(ctx, ppbomData, ppbomEntryObj.IndexOf(rowData));
            mustQty = RoundQty(mustQty, precision, BOSEnums.Enu_RoundType.RoundUp.ToString("D"));

            baseMustQty = ConvertToBaseUnitQty(rowData, mustQty);
        }

        /// <summary>
        /// 计算指定消耗点消耗量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rowData">替代物料分录行</param>
        /// <param name="ppbomData">生产用料清单</param>
        /// <param name="consumeQty">消耗量</param>
        /// <param name="baseConsumeQty">消耗量(基本单位)</param>
        public override void CalConsumeQty(Context ctx, DynamicObject rowData, DynamicObject ppbomData, out decimal consumeQty, out decimal baseConsumeQty)
        {
            // No consumption is reported at a specified consume point, so both outputs are always
            // zero.
            consumeQty = 0;
            baseConsumeQty = 0;
        }

        /// <summary>
        /// 计算在制量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rowData">替代物料分录行</param>
        /// <param name="ppbomData">生产用料清单</param>
        /// <param name="wipQty">在制量</param>
        /// <param name="baseWipQty">在制量(基本单位)</param>
        public override void CalWipQty(Context ctx, DynamicObject rowData, DynamicObject ppbomData, out decimal wipQty, out decimal baseWipQty)
        {
            // Work-in-process quantity is always zero for this strategy.
            wipQty = 0;
            baseWipQty = 0;
        }

        /// <summary>
        /// 生产用料清单搜索值策略Id
        /// </summary>
        public override long PPBOMDemandDataPolicyId => 40058L;

        /// <summary>
        /// 判定生产用料清单物料  是否在精准选料中
        /// </summary>
        /// <param name="ppbomEntry">生产用料清单 </param>
        /// <returns></returns>
        public override bool IsPPbomMaterialInPreciseSel(List<DynamicObject> ppbomEntry)
        {
            var result = true;
            // Without precise material selection, every material list passes.
            if (!this.MrpGlobalDataContext.IsPreciseSelBill)
            {
                return result;
            }

            // With no selected material ids or no entries there is nothing to filter, so the list
            // passes.
            if (ListUtils.IsEmpty(this.MrpGlobalDataContext.LstPPBomSelMaterialId)
                || ListUtils.IsEmpty(ppbomEntry))
            {
                return result;
            }

            // True if any entry's MaterialID_Id is among the selected material ids.
            var isSelectMaterial = ppbomEntry.Any(p => this.MrpGlobalDataContext.LstPPBomSelMaterialId.Contains(p.GetDynamicValue<long>("MaterialID_Id")));
            if (isSelectMaterial)
            {
                // A list holding a selected material passes only if some compute data object
                // refers to PRD_MO with the first entry's MoEntryId as its RelationEntryId. Only
                // that first entry is compared. Example: with selected ids {100}, an entry for
                // material 100 with MoEntryId 7 passes only if such an object for entry 7 exists,
                // while entries for materials {200, 300} pass unchecked.
                result = this.MrpGlobalDataContext.ComputeDataObjects.Any(p => p.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PRD_MO")
                    && p.GetDynamicValue<long>("RelationEntryId") == ppbomEntry.First().GetDynamicValue<long>("MoEntryId", 0));
            }
            // Still true when no entry's material was among the selected ids.
            return result;
        }
    }
}
