/*
 * Provides the outsourcing material list (SUB_PPBOM) parts of the material-list substitution
 * strategy it derives from. Form and FEntity entry metadata are loaded on first use and cached on
 * the instance. Standard, need and must quantities for a substitute row come from
 * ISUBPPBOMCalQtyService, which finds the row by its index in the list's PPBomEntry collection.
 * Each is rounded up to the row unit's precision and then converted to base units, while consume
 * and work-in-process quantities are always zero. The remaining members copy the subcontract
 * request reference onto a new demand row, detect downstream activity, read the request status and
 * filter against precise material selection.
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
using IxbeNo.MFG.Contracts.SUB;
using Kingdee.BOS.Core.Enums;


namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy
{
    /// <summary>
    /// 委外用料清单替代策略类
    /// </summary>
    public class SubPPBomSubDemandStrategy : AbstractPPBomSubStrategy
    {
        /// <summary>
        /// Cached SUB_PPBOM form metadata, filled on the first read of PPBomMetaData.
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
        public SubPPBomSubDemandStrategy(Core.MFG.IExtendServiceProvider serviceProvider) : base(serviceProvider){}

        /// <summary>
        /// 委外用料清单元数据
        /// </summary>
        public override FormMetadata PPBomMetaData
        {
            get
            {
                // The form is loaded once per instance. A cast result of null leaves the field
                // empty, so the next read tries the load again.
                if (prdPPbomMeta == null)
                {
                    prdPPbomMeta = AppServiceContext.MetadataService.Load(this.Context, "SUB_PPBOM", true) as FormMetadata;
                }
                return prdPPbomMeta;
            }
        }

        /// <summary>
        /// 委外用料清单明细元数据
        /// </summary>
        public override Entity PPBomEntryMetaData
        {
            get
            {
                // Reading PPBomMetaData here loads the form first if needed, so either property
                // can be read first.
                if (ppbomEntry == null)
                {
                    ppbomEntry = PPBomMetaData.BusinessInfo.GetEntity("FEntity");
                }
                return ppbomEntry;
            }
        }

        /// <summary>
        /// 更新替代需求行的源头信息(如销售订单，委外用料清单等)
        /// </summary>
        /// <param name="newDemandData">替代需求行</param>
        /// <param name="ppbomData">委外用料清单</param>
        protected override void UpdateSubDemandRowSrcInfo(DemandData newDemandData, DynamicObject ppbomData)
        {
            // Stamps demand type 6, where the production counterpart stamps 5. The sale-order
            // fields are then reused to carry the subcontract request's bill number, entry
            // sequence, id and entry id.
            newDemandData.DemandType = "6";
            newDemandData.SaleOrderNo = ppbomData.GetDynamicValue<string>("SubReqBillNO");
            newDemandData.SaleOrderEntrySeq = ppbomData.GetDynamicValue<long>("SubReqEntrySeq");
            newDemandData.SaleOrderId = ppbomData.GetDynamicValue<long>("SubReqId");
            newDemandData.SaleOrderEntryId = ppbomData.GetDynamicValue<long>("SubReqEntryId");
        }

        /// <summary>
        /// 判定对应订单分录是否有领料、退料、调拨等下游单据
        /// </summary>
        /// <param name="ppbomEntry">委外用料清单</param>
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
                // Seven selected quantities are checked here; unlike the production strategy,
                // there is no issue quantity. Absent fields read as 0 and count as no activity.
                var selGoodReturnQty = p.GetDynamicValue<decimal>("BaseSelGoodReturnQty", 0);
                var selIncDefectQty = p.GetDynamicValue<decimal>("BaseSelIncDefectReturnQty", 0);
                var selPrcDefectQty = p.GetDynamicValue<decimal>("BaseSelPrcDefectReturnQty", 0);
                var selPickedQty = p.GetDynamicValue<decimal>("BaseSelPickedQty", 0);
                var selRepickedQty = p.GetDynamicValue<decimal>("BaseSelRePickedQty", 0);
                var selPrcdReturnQty = p.GetDynamicValue<decimal>("BaseSelPrcdReturnQty", 0);
                var selTranslateQty = p.GetDynamicValue<decimal>("BaseSelTranslateQty", 0);

                // The first entry with any positive quantity ends the loop with true. Zero or
                // negative values everywhere give false.
                if (selGoodReturnQty > 0 || selIncDefectQty > 0 || selPrcDefectQty > 0 || selPickedQty > 0 || selRepickedQty > 0 || selPrcdReturnQty > 0 || selTranslateQty > 0)
                {
                    existsSelQty = true;
                    break;
                }
            }

            return existsSelQty;
        }

        /// <summary>
        /// 获取委外用料清单订单状态
        /// </summary>
        /// <param name="ppbomData">委外用料清单</param>
        /// <returns>订单状态</returns>
        public override string GetOrderStatus(DynamicObject ppbomData)
        {
            // Status is read from the subcontract request entry mirror's Status field and falls
            // back to "0" when it is absent.
            var moEntryObj = ppbomData["ReqEntryMirror"] as DynamicObject;
            return moEntryObj.GetDynamicValue<string>("Status", "0");
        }

        /// <summary>
        /// 计算标准用量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rowData">替代物料分录行</param>
        /// <param name="ppbomData">委外用料清单</param>
        /// <param name="stdQty">标准用量</param>
        /// <param name="baseStdQty">标准用量(基本单位)</param>
        public override void CalStdQty(Context ctx, DynamicObject rowData, DynamicObject ppbomData, out decimal stdQty, out decimal baseStdQty)
        {
            // rowData must belong to this PPBomEntry collection, because the quantity service
            // finds the entry by its index there.
            var ppbomEntryObj = ppbomData["PPBomEntry"] as DynamicObjectCollection;

            stdQty = AppServiceContext.GetService<ISUBPPBOMCalQtyService>().CalStdQty(ctx, ppbomData, ppbomEntryObj.IndexOf(rowData));

            var unitObj = rowData.GetDynamicValue<DynamicObject>("UnitID", null);
            // Unit precision defaults to 0 when the unit carries none.
            var precision = unitObj.GetDynamicValue<long>("Precision", 0);
          
            // Rounds up to unit precision, passing the RoundUp enum as its integer value in string
            // form. The base-unit quantity is converted from this rounded value, so rounding must
            // come first.
            stdQty = RoundQty(stdQty, precision, BOSEnums.Enu_RoundType.RoundUp.ToString("D"));

            baseStdQty = ConvertToBaseUnitQty(rowData, stdQty);
        }

        /// <summary>
        /// 计算需求用量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rowData">替代物料分录行</param>
        /// <param name="ppbomData">委外用料清单</param>
        /// <param name="needQty">需求用量</param>
        /// <param name="baseNeedQty">需求用量(基本单位)</param>
        public override void CalNeedQty(Context ctx, DynamicObject rowData, DynamicObject ppbomData, out decimal needQty, out decimal baseNeedQty)
        {
            var ppbomEntryObj = ppbomData["PPBomEntry"] as DynamicObjectCollection;

            // Follows the same steps as CalStdQty with the service's need quantity: index lookup,
            // rounding up, then base-unit conversion.
            needQty = AppServiceContext.GetService<ISUBPPBOMCalQtyService>().CalNeedQty(ctx, ppbomData, ppbomEntryObj.IndexOf(rowData));

            var unitObj = rowData.GetDynamicValue<DynamicObject>("UnitID", null);
            var precision = unitObj.GetDynamicValue<long>("Precision", 0);

            needQty = RoundQty(needQty, precision, BOSEnums.Enu_RoundType.RoundUp.ToString("D"));

            baseNeedQty = ConvertToBaseUnitQty(rowData, needQty);
        }

        /// <summary>
        /// 计算必要供应量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rowData">替代物料分录行</param>
        /// <param name="ppbomData">委外用料清单</param>
        /// <param name="mustQty">必要供应量</param>
        /// <param name="baseMustQty">必要供应量(基本单位)</param>
        public override void CalMustQty(Context ctx, DynamicObject rowData, DynamicObject ppbomData, out decimal mustQty, out decimal baseMustQty)
        {
            var ppbomEntryObj = ppbomData["PPBomEntry"] as DynamicObjectCollection;

            // The must quantity follows the same index, rounding and base-unit steps as the
            // standard and need quantities.
            mustQty = AppServiceContext.GetService<ISUBPPBOMCalQtyService>().CalMustQty(ctx, ppbomData, ppbomEntryObj.IndexOf(rowData));

            var unitObj = rowData.GetDynamicValue<DynamicObject>("UnitID", null);
            var precision = unitObj.GetDynamicValue<long>("Precision", 0);
            
            mustQty = RoundQty(mustQty, precision, BOSEnums.Enu_RoundType.RoundUp.ToString("D"));

            baseMustQty = ConvertToBaseUnitQty(rowData, mustQty);
        }

        /// <summary>
        /// 计算指定消耗点消耗量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="rowData">替代物料分录行</param>
        /// <param name="ppbomData">委外用料清单</param>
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
        /// <param name="ppbomData">委外用料清单</param>
        /// <param name="wipQty">在制量</param>
        /// <param name="baseWipQty">在制量(基本单位)</param>
        public override void CalWipQty(Context ctx, DynamicObject rowData, DynamicObject ppbomData, out decimal wipQty, out decimal baseWipQty)
        {
            // Work-in-process quantity is always zero for this strategy.
            wipQty = 0;
            baseWipQty = 0;
        }

        /// <summary>
        /// 委外用料清单搜索值策略Id
        /// </summary>
        public override long PPBOMDemandDataPolicyId => 40059L;

        /// <summary>
        ///判定委外用料清单物料  是否在精准选料中
        /// </summary>
        /// <param name="ppbomEntry">委外用料清单 </param>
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
                // A list holding a selected material passes only if a compute data object refers
                // to SUB_SUBREQORDER with the first entry's SubReqEntryId as its RelationEntryId.
                // Example: with selected ids {100}, an entry for material 100 with SubReqEntryId 9
                // needs such an object for entry 9, while entries for other materials pass
                // unchecked.
                result = this.MrpGlobalDataContext.ComputeDataObjects.Any(p => p.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("SUB_SUBREQORDER")
                    && p.GetDynamicValue<long>("RelationEntryId") == ppbomEntry.First().GetDynamicValue<long>("SubReqEntryId", 0));
            }
            // Still true when no entry's material was among the selected ids.
            return result;
        }
    }
}
