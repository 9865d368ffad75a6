/*
 * Turns subcontract order entries into supply rows for the MPS schedule computation. It runs only
 * when the compute bill's "PreInv" flag is true and the supply region has a "SUB_SUBREQORDER"
 * entry. A query finds order and entry ids whose bill type is configured, whose planned finish
 * date falls between the compute start and end dates, whose material master id and stock-in org
 * are in the regions, and which pass the custom filter of convert rule "PLN_SUBREQ2MPSBILL". The
 * orders are then loaded, and each matched entry is mapped through that rule into a new row added
 * to SupplyDatas. Every early return adds nothing.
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
    /// 委外订单类供应数据获取策略
    /// </summary>
    public class GetReqOrderDataPolicy : AbstractMPSSupplyDataPolicy
    {
        /// <summary>
        /// 数据获取方法
        /// </summary>
        public override void GetData()
        {
            //合并
            var blnMergeSupplyWithSameMaterial = Option.ComputeBillObject.GetDynamicValue<bool>("PreInv");

            // 供应区中配置的委外订单
            if (!blnMergeSupplyWithSameMaterial) return;
            if (!Option.SupplyRegion.TryGetValue("SUB_SUBREQORDER", out List<DynamicObject> listSupagepro)) return;
            var settings = listSupagepro.Select(x => x.GetDynamicValue<string>("BillTypeId_Id")).ToList();
            // Every row produced here gets the priority of the first configured row only.
            int supplyPriorityLevel = listSupagepro.First().GetDynamicValue<int>("Priority");
            long[] materialIds = MaterialRegion.Select(x => x.GetDynamicValue<long>("MasterId")).Distinct().ToArray();
            long[] orgIds = orgRegion.Select(x => x.GetDynamicValue<long>("SupplyOrgId_Id")).Distinct().ToArray();
            // With no materials or no orgs the joins could match nothing, so the query is skipped.
            if (materialIds.IsEmpty() || orgIds.IsEmpty()) return;

            // 获取计算的开始与结束日期
            DateTime begDate = Option.ComputeBillObject.GetDynamicValue<DateTime>("StartDate");
            DateTime endDate = Option.ComputeBillObject.GetDynamicValue<DateTime>("EndDate");
            FormMetadata sourceMeta = AppServiceContext.MetadataService.Load(Context, "SUB_SUBREQORDER") as FormMetadata;
            var sourceBiz = sourceMeta.BusinessInfo.GetQueryInfo();
            // 转换规则
            ConvertRuleMetaData metaCR = AppServiceContext.ConvertService.GetConvertRule(Context, "PLN_SUBREQ2MPSBILL");
            // Both the custom filter and the field mapping come from this rule, so without it
            // nothing is loaded.
            if (metaCR == null || metaCR.Rule == null) return;
            // 转换规则中的过滤策略
            var filterPolicy = metaCR.Rule.Policies.Where(x => (x as ConvertFilterPolicyElement) != null).FirstOrDefault();
            string sqlfilter = filterPolicy == null ? "" : ((ConvertFilterPolicyElement)filterPolicy).CustFilter;
            // Example: bill types ["A"] and custom filter "Y=2" give "(Y=2)  And  FBillType
            // IN('A') And FPlanFinishDate>=@startDate And FPlanFinishDate<=@endDate". Both bounds
            // are inclusive and quotes in type ids are doubled.
            sqlfilter = string.Format("{1} {2} FBillType IN('{0}') And FPlanFinishDate>=@startDate And FPlanFinishDate<=@endDate ", string.Join("','", settings.Select(s => s?.Replace("'", "''"))), sqlfilter.IsNullOrEmptyOrWhiteSpace() ? "" : "(" + sqlfilter + ")", sqlfilter.IsNullOrEmptyOrWhiteSpace() ? "" : " And ");
            // 单据表的查询
            QueryBuilderParemeter sqlBuilderParemeter = new QueryBuilderParemeter
            {
                FormId = "SUB_SUBREQORDER",
                FilterClauseWihtKey = sqlfilter,
                SelectItems = SelectorItemInfo.CreateItems("FID", "FTreeEntity_FEntryId"),
            };
            // The material join exposes tmm.FMasterId, so the next join can match master ids
            // rather than the order's own material id.
            sqlBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription { TableName = "T_BD_MATERIAL", TableNameAs = "tmm", FieldName = "FMATERIALID", ScourceKey = "FMaterialId" });
            sqlBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription { TableName = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(materialIds.Length, "@materialIds"), TableNameAs = "mtrl", FieldName = "FID", ScourceKey = "tmm.FMasterId" });
            // Filters on the stock-in org, FStockInOrgId, where the purchase policy uses the
            // receiving org.
            sqlBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription { TableName = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(orgIds.Length, "@orgIds"), TableNameAs = "torg", FieldName = "FID", ScourceKey = "FStockInOrgId" });
            List<SqlParam> listParams = new List<SqlParam> {
                new SqlParam("@materialIds", KDDbType.udt_inttable, materialIds),
                new SqlParam("@orgIds", KDDbType.udt_inttable, orgIds),
                new SqlParam("@startDate", KDDbType.DateTime, begDate),
                new SqlParam("@endDate", KDDbType.DateTime, endDate)
            };
            // The query returns one row per entry, and an order id repeats across its entries.
            var items = AppServiceContext.QueryService.GetDynamicObjectCollection(Context, sqlBuilderParemeter, listParams);
            if (items.IsEmpty()) return;
            // 要加载的数据ID，和要进行转换的分录ID
            object[] ids = items.Select(x => x.GetDynamicValue<long>("FID")).Distinct().OfType<object>().ToArray();
            // Distinct entry ids decide how many rows are produced: one per entry found after
            // loading.
            long[] entryIds = items.Select(x => x.GetDynamicValue<long>("FTreeEntity_FEntryId")).Distinct().OfType<long>().ToArray();
            // 数据加载
            var srcDys = AppServiceContext.ViewService.Load(Context, ids, sourceMeta.BusinessInfo.GetEntity(0).DynamicObjectType);
            // 字段相同，直接映射
            var fieldsMapping = MFGBillFieldLinkUtil.GetConvertRuleFieldMapHandle(Context, metaCR.Rule);
            // Entries of every loaded order are keyed by Id. Grouping first keeps ToDictionary
            // from throwing on a duplicate key.
            var entryDys = srcDys.SelectMany(x => (x.GetDynamicValue<DynamicObjectCollection>("TreeEntity")))
                .GroupBy(x => x.GetDynamicValue<long>("Id")).ToDictionary(x => x.Key);
            int count = 0;
            foreach (var eid in entryIds)
            {
                // Ids with no loaded entry are skipped and not counted.
                if (!entryDys.TryGetValue(eid, out var pdc)) continue;
                var ddc = new DynamicObject(this.SupplyDatas.DynamicCollectionItemPropertyType);
                MFGBillFieldLinkUtil.DoFieldMapping(fieldsMapping, ddc, pdc.First());
                // Written after the mapping, so this priority overrides any mapped value.
                ddc.SetDynamicObjectItemValue("Priority", supplyPriorityLevel);
                count++;
                SupplyDatas.Add(ddc);
            }
            WriteProgressData($"已加载委外订单类供应{count}条记录.");
        }
    }
}
