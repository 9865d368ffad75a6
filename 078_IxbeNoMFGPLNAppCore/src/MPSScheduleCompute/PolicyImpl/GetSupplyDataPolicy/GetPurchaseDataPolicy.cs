/*
 * Turns purchase order entries into supply rows for the MPS schedule computation. It runs only
 * when the compute bill's "PreInv" flag is true and the supply region has a "PUR_PurchaseOrder"
 * entry. A query collects order and entry ids that match the configured bill types, a delivery
 * date inside the compute start and end dates, the region's material master ids, the receiving
 * orgs and the custom filter of convert rule "PLN_PURCHASE2MPSBILL". The full orders are then
 * loaded, and each matched entry is mapped through that rule into a new row appended to
 * SupplyDatas. Any early return leaves SupplyDatas untouched.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.GetSupplyDataPolicy
{
    /// <summary>
    /// 采购订单类供应数据获取策略
    /// </summary>
    public class GetPurchaseDataPolicy : AbstractMPSSupplyDataPolicy
    {
        /// <summary>
        /// 数据获取方法
        /// </summary>
        public override void GetData()
        {
            //合并
            var blnMergeSupplyWithSameMaterial = Option.ComputeBillObject.GetDynamicValue<bool>("PreInv");
            
            // 供应区中配置的采购订单
            if (!blnMergeSupplyWithSameMaterial) return;
            if (!Option.SupplyRegion.TryGetValue("PUR_PurchaseOrder", out List<DynamicObject> listSupagepro)) return;
            var settings = listSupagepro.Select(x => x.GetDynamicValue<string>("BillTypeId_Id")).ToList();
            // Priority is read only from the first configured row, so every row this method adds
            // gets that one value.
            int supplyPriorityLevel = listSupagepro.First().GetDynamicValue<int>("Priority");
            long[] materialIds = MaterialRegion.Select(x => x.GetDynamicValue<long>("MasterId")).Distinct().ToArray();
            long[] orgIds = orgRegion.Select(x => x.GetDynamicValue<long>("SupplyOrgId_Id")).Distinct().ToArray();
            // Either id list being empty means the joins below could match nothing, so the query
            // is skipped.
            if (materialIds.IsEmpty() || orgIds.IsEmpty()) return;

            // 获取计算的开始与结束日期
            DateTime begDate = Option.ComputeBillObject.GetDynamicValue<DateTime>("StartDate");
            DateTime endDate = Option.ComputeBillObject.GetDynamicValue<DateTime>("EndDate");
            FormMetadata sourceMeta = AppServiceContext.MetadataService.Load(Context, "PUR_PurchaseOrder") as FormMetadata;
            var sourceBiz = sourceMeta.BusinessInfo.GetQueryInfo();
            // 转换规则
            ConvertRuleMetaData metaCR = AppServiceContext.ConvertService.GetConvertRule(Context, "PLN_PURCHASE2MPSBILL");
            // The rule supplies both the extra filter and the field mapping, so without it nothing
            // is loaded.
            if (metaCR == null || metaCR.Rule == null) return;
            // 转换规则中的过滤策略
            var filterPolicy = metaCR.Rule.Policies.Where(x => (x as ConvertFilterPolicyElement) != null).FirstOrDefault();
            string sqlfilter = filterPolicy == null ? "" : ((ConvertFilterPolicyElement)filterPolicy).CustFilter;
            // Example: bill types ["A","B'C"] and custom filter "X=1" give "(X=1)  And
            // FBillTypeID IN('A','B''C') And FDeliveryDate>=@startDate And
            // FDeliveryDate<=@endDate". Quotes are doubled, both date bounds are inclusive, and
            // with no custom filter only the bill type and date terms remain.
            sqlfilter = string.Format("{1} {2} FBillTypeID IN('{0}') And FDeliveryDate>=@startDate And FDeliveryDate<=@endDate ", string.Join("','", settings.Select(s => s?.Replace("'", "''"))), sqlfilter.IsNullOrEmptyOrWhiteSpace() ? "" : "(" + sqlfilter + ")", sqlfilter.IsNullOrEmptyOrWhiteSpace() ? "" : " And ");
            // 单据表的查询
            QueryBuilderParemeter sqlBuilderParemeter = new QueryBuilderParemeter
            {
                FormId = "PUR_PurchaseOrder",
                FilterClauseWihtKey = sqlfilter,
                SelectItems = SelectorItemInfo.CreateItems("FID", "FPOOrderEntry_FEntryId"),
            };
            // Joining the material table lets the next join compare the order material's master
            // id, the same key collected from MaterialRegion.
            sqlBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription { TableName = "T_BD_MATERIAL", TableNameAs = "tmm", FieldName = "FMATERIALID", ScourceKey = "FMaterialId" });
            // The @materialIds table parameter acts as a join source, so its FID join works as an
            // IN filter on tmm.FMasterId.
            sqlBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription { TableName = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(materialIds.Length, "@materialIds"), TableNameAs = "mtrl", FieldName = "FID", ScourceKey = "tmm.FMasterId" });
            // Keeps only orders whose FReceiveOrgId is one of the supply orgs.
            sqlBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription { TableName = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(orgIds.Length, "@orgIds"), TableNameAs = "torg", FieldName = "FID", ScourceKey = "FReceiveOrgId" });
            List<SqlParam> listParams = new List<SqlParam> {
                new SqlParam("@materialIds", KDDbType.udt_inttable, materialIds),
                new SqlParam("@orgIds", KDDbType.udt_inttable, orgIds),
                new SqlParam("@startDate", KDDbType.DateTime, begDate),
                new SqlParam("@endDate", KDDbType.DateTime, endDate)
            };
            // One result row per matching entry, so an order id repeats once for each of its
            // entries.
            var items = AppServiceContext.QueryService.GetDynamicObjectCollection(Context, sqlBuilderParemeter, listParams);
            if (items.IsEmpty()) return;
            // 要加载的数据ID，和要进行转换的分录ID
            object[] ids = items.Select(x => x.GetDynamicValue<long>("FID")).Distinct().OfType<object>().ToArray();
            long[] entryIds = items.Select(x => x.GetDynamicValue<long>("FPOOrderEntry_FEntryId")).Distinct().OfType<long>().ToArray();
            // 数据加载
            var srcDys = AppServiceContext.ViewService.Load(Context,ids, sourceMeta.BusinessInfo.GetEntity(0).DynamicObjectType);
            // 字段相同，直接映射
            var fieldsMapping = MFGBillFieldLinkUtil.GetConvertRuleFieldMapHandle(Context, metaCR.Rule);
            // Grouping by entry Id before ToDictionary avoids the exception it would throw on a
            // repeated key.
            var entryDys = srcDys.SelectMany(x => (x.GetDynamicValue<DynamicObjectCollection>("POOrderEntry")))
                .GroupBy(x => x.GetDynamicValue<long>("Id")).ToDictionary(x => x.Key);
            int count = 0;
            foreach (var eid in entryIds)
            {
                // An entry id absent from the loaded orders is skipped and not counted.
                if (!entryDys.TryGetValue(eid, out var pdcGroup)) continue;
                var pdc = pdcGroup.First();
                var ddc = new DynamicObject(this.SupplyDatas.DynamicCollectionItemPropertyType);
                MFGBillFieldLinkUtil.DoFieldMapping(fieldsMapping, ddc, pdc);
                // Set after the mapping, so this priority replaces any value the mapping wrote.
                ddc.SetDynamicObjectItemValue("Priority", supplyPriorityLevel);
                count++;
                SupplyDatas.Add(ddc);
            }
            // The reported count equals the number of rows added in the loop.
            WriteProgressData($"已加载采购订单类供应{count}条记录.");
        }
    }
}
