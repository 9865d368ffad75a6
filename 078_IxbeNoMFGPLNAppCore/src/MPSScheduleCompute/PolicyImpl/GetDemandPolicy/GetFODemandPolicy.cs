/*
 * Refreshes the forecast rows of the computation bill from their source forecast bills when bills
 * were precisely selected. FillData filters ComputeData to PLN_FORECAST rows and loads each
 * distinct forecast bill once. It indexes the bill entries by entry Id and copies fields onto
 * every row whose RelationEntryId matches, using the field maps of conversion rule PLN_FO2MPSBILL.
 * The scheme path only calls the base hook.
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
    /// 获取单据计划范围数据带出需求数据-按预测单
    /// </Summary>
    public class GetFODemandPolicy : AbstractMPSDemandDataPolicy
    {
        
        public override void GetDateByScheme()
        {
            base.GetDateByScheme();
        }

        
        public override void FillData()
        {
            #region FORECAST单剥离赋值
            var allRelationData = Option.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("ComputeData");
            var relationData = allRelationData.Where(x => x.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PLN_FORECAST")).ToList();

            var formMetadata = AppServiceContext.MetadataService.Load(this.Context, "PLN_FORECAST", true) as FormMetadata;
            long[] interIds = relationData.Select(x => x.GetDynamicValue<long>("RelationInterId")).Distinct().ToArray();

            ConvertRuleMetaData convertSchedule = AppServiceContext.ConvertService.GetConvertRule(Context, "PLN_FO2MPSBILL");
            // Without the rule there is no field map, so the rows stay unchanged and no progress
            // message is written.
            if (convertSchedule == null || convertSchedule.Rule == null) return;
            var fieldMapHandles = MFGBillFieldLinkUtil.GetConvertRuleFieldMapHandle(Context, convertSchedule.Rule);

            // Ids are boxed to object for the load call; the Distinct above stops a bill from
            // being loaded twice when several rows point to it.
            var billObjs = AppServiceContext.ViewService.Load(this.Context, interIds.OfType<object>().ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType());
            if (ListUtils.IsEmpty(billObjs)) return;

            // Grouping before ToDictionary stops duplicate entry Ids from throwing, and the first
            // entry of a group is the one mapped.
            var billEntryObjGroup = billObjs.SelectMany(x => x.GetDynamicValue<DynamicObjectCollection>("PLN_FORECASTENTRY"))
                .GroupBy(x => x.GetDynamicValue<long>("Id"))
                .ToDictionary(x => x.Key, x => x);

            int refreshCount = 0;
            foreach (DynamicObject rowData in relationData)
            {
                long relationEntryId = rowData.GetDynamicValue<long>("RelationEntryId");
                // Rows whose entry is not among the loaded bills are skipped and not counted.
                if (!billEntryObjGroup.TryGetValue(relationEntryId, out var entryObjs)) continue;

                MFGBillFieldLinkUtil.DoFieldMapping(fieldMapHandles, rowData, entryObjs.FirstOrDefault());
                refreshCount ++;
            }
            #endregion

            WriteProgressData($"已刷新预测单需求{refreshCount}条记录.");
        }
    }
}
