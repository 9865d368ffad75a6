/*
 * Does the same refresh as the forecast policy but for sales order rows (SAL_SaleOrder, rule
 * PLN_SO2MPSBILL), then recomputes BaseDemandQty from the order entry's stock-unit quantities. Any
 * BaseDemandQty set by the field mapping is replaced by this recomputed value. Which formula
 * applies depends on the MFG_PLNParam IsConsign profile and the order header's BusinessType.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System.Data;
using System.Linq;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.GetDemandPolicy
{
    /// <Summary>
    /// 获取单据计划范围数据带出需求数据-按销售订单
    /// </Summary>
    public class GetSODemandPolicy : AbstractMPSDemandDataPolicy
    {
        public override void GetDateByScheme()
        {
            base.GetDateByScheme();
        }
        public override void FillData()
        {
            var allRelationData = Option.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("ComputeData");
            var relationData = allRelationData.Where(x => x.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("SAL_SaleOrder")).ToList();

            var formMetadata = AppServiceContext.MetadataService.Load(this.Context, "SAL_SaleOrder", true) as FormMetadata;
            long[] interIds = relationData.Select(x => x.GetDynamicValue<long>("RelationInterId")).Distinct().ToArray();

            var convertSchedule = AppServiceContext.ConvertService.GetConvertRule(Context, "PLN_SO2MPSBILL");
            if (convertSchedule == null || convertSchedule.Rule == null) return;
            var fieldMapHandles = MFGBillFieldLinkUtil.GetConvertRuleFieldMapHandle(Context, convertSchedule.Rule);

            var billObjs = AppServiceContext.ViewService.Load(this.Context, interIds.OfType<object>().ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType());
            if (ListUtils.IsEmpty(billObjs)) return;

            var billEntryObjGroup = billObjs.SelectMany(x => x.GetDynamicValue<DynamicObjectCollection>("SaleOrderEntry"))
                .GroupBy(x => x.GetDynamicValue<long>("Id"))
                .ToDictionary(x => x.Key, x => x);

            // Read once with org 0 before the loop, so every row uses the same setting.
            bool isConsign = AppServiceContext.CommonService.GetSystemProfile<bool>(this.Context, 0, "MFG_PLNParam", "IsConsign");
            int refreshCount = 0;
            foreach (DynamicObject rowData in relationData)
            {
                long relationEntryId = rowData.GetDynamicValue<long>("RelationEntryId");
                if (!billEntryObjGroup.TryGetValue(relationEntryId, out var entryObjs)) continue;
                DynamicObject entryObj = entryObjs.FirstOrDefault();
                MFGBillFieldLinkUtil.DoFieldMapping(fieldMapHandles, rowData, entryObj);

                // BusinessType sits on the order header; an entry without a parent is mapped but
                // neither given the recomputed quantity nor counted.
                DynamicObject billObj = entryObj.Parent as DynamicObject;
                if (billObj == null) continue;

                //注意：如果是代管料则 BaseDemandQty 中需要扣除其退换部分即 STOCKBASEREBACKQTY = TransReturnStockBaseQty
                if (isConsign && billObj.GetDynamicValue<string>("BusinessType").EqualsIgnoreCase("CONSIGNMENT"))
                {
                    // Consignment orders: StockBaseQty minus StockBaseTransJoinQty plus
                    // TransReturnStockBaseQty, e.g. 100 - 30 + 5 = 95.
                    rowData.SetDynamicObjectItemValue("BaseDemandQty", entryObj.GetDynamicValue<decimal>("StockBaseQty") - entryObj.GetDynamicValue<decimal>("StockBaseTransJoinQty") + entryObj.GetDynamicValue<decimal>("TransReturnStockBaseQty"));
                }
                else
                {
                    // Other orders: StockBaseQty minus STOCKBASESTOCKOUTQTY plus
                    // STOCKBASEREBACKQTY, e.g. 100 - 40 + 10 = 70.
                    rowData.SetDynamicObjectItemValue("BaseDemandQty", entryObj.GetDynamicValue<decimal>("StockBaseQty") - entryObj.GetDynamicValue<decimal>("STOCKBASESTOCKOUTQTY") + entryObj.GetDynamicValue<decimal>("STOCKBASEREBACKQTY"));
                }
                // Only rows that reach the quantity step are counted in the progress message.
                refreshCount+=1;
            }
            WriteProgressData($"已刷新销售订单需求{refreshCount}条记录.");
        }

    }
}
