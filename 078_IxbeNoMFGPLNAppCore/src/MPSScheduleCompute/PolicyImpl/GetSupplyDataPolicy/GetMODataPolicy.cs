/*
 * Adds production order entries to the MPS supply rows when the PreInv flag is set and the supply
 * region lists PRD_MO bill types. It queries PRD_MO for order and entry IDs, limited to those bill
 * types, planned finish dates between StartDate and EndDate, and the convert rule's custom filter.
 * The query is also joined to the material master IDs and stock-in organizations from the regions.
 * The full orders are then loaded and their tree entries indexed by Id. Each matched entry is
 * mapped through PLN_MO2MPSBILL into a new supply row that carries one shared priority.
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
    /// 取生产订单数据
    /// </summary>
    public class GetMODataPolicy : AbstractMPSSupplyDataPolicy
    {
        public override void GetData()
        {
            if (!Option.ComputeBillObject.GetDynamicValue<bool>("PreInv", false))
            {
                return;
            }
            List<DynamicObject> billTypes;
            if (!Option.SupplyRegion.TryGetValue("PRD_MO", out billTypes))
            {
                return;
            }
            var billTypeNumbers = billTypes.Select(x => x.GetDynamicValue<string>("BillTypeId_Id", null)).ToList();
            // The priority comes from the first bill-type entry, and every production order row
            // added here gets that same value.
            var priorityNumber = billTypes.First().GetDynamicValue<int>("Priority", 0);

            //涉及到的物料ID
            var materialIds = MaterialRegion.Select(x => x.GetDynamicValue<long>("MasterId", 0)).Distinct().ToArray();
            var materialIdsParam = StringUtils.GetSqlWithCardinality(materialIds.Length, "@materialIds", 1, true);

            //涉及到的库存组织ID
            var orgIds = this.orgRegion.Select(x => x.GetDynamicValue<long>("SupplyOrgId_Id", 0)).Distinct().ToArray();
            var orgIdsParam = StringUtils.GetSqlWithCardinality(orgIds.Length, "@orgIds", 1, true);

            // No warehouse set is used here; only material and organization sets must be
            // non-empty.
            if (ListUtils.IsEmpty(materialIds) || ListUtils.IsEmpty(orgIds))
            {
                return;
            }

            // A date missing from the bill falls back to the default DateTime value, which then
            // bounds the planned finish date range.
            var startDate = Option.ComputeBillObject.GetDynamicValue<DateTime>("StartDate", default(DateTime));
            var endDate = Option.ComputeBillObject.GetDynamicValue<DateTime>("EndDate", default(DateTime));
            var formMetadata = AppServiceContext.MetadataService.Load(this.Context, "PRD_MO", true) as FormMetadata;
            var qinfo = formMetadata.BusinessInfo.GetQueryInfo();

            var rule = AppServiceContext.ConvertService.GetConvertRule(Context, "PLN_MO2MPSBILL");
            if (rule == null || rule.Rule == null)
            {
                return;
            }
            // Only the first filter policy of the rule is used; with none, the custom filter is
            // empty.
            var filterPolicy = rule.Rule.Policies.Where(x => x is ConvertFilterPolicyElement).FirstOrDefault() as ConvertFilterPolicyElement;

            string custFilter = filterPolicy == null ? "" : filterPolicy.CustFilter;

            // Single quotes in bill type ids are doubled so the IN list stays a valid literal; for
            // example "A'B" becomes 'A''B'. "And" is added only when a custom filter precedes,
            // giving "({custom}) And FBillType IN(...)".
            custFilter = string.Format("{1} {2} FBillType IN('{0}') And FPlanFinishDate>=@startDate And FPlanFinishDate<=@endDate ", string.Join("','", billTypeNumbers.Select(x => (x ?? "").Replace("'", "''"))), custFilter.IsNullOrEmptyOrWhiteSpace() ? "" : "(" + custFilter + ")", custFilter.IsNullOrEmptyOrWhiteSpace() ? "" : " And ");

            var query = new QueryBuilderParemeter()
            {
                FormId = "PRD_MO",
                FilterClauseWihtKey = custFilter,
                SelectItems = SelectorItemInfo.CreateItems("FID", "FTreeEntity_FEntryId")
            };
            // The order's FMaterialId is first joined to T_BD_MATERIAL so the next join can match
            // tmm.FMasterId, because the material region holds master IDs.
            query.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "T_BD_MATERIAL",
                TableNameAs = "tmm",
                FieldName = "FMATERIALID",
                ScourceKey = "FMaterialId"
            });
            query.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = materialIdsParam,
                TableNameAs = "mtrl",
                FieldName = "FID",
                ScourceKey = "tmm.FMasterId"
            });
            // Organizations are matched against the order's stock-in organization.
            query.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = orgIdsParam,
                TableNameAs = "torg",
                FieldName = "FID",
                ScourceKey = "FStockInOrgId"
            });
            // The names here must match "@startDate" and "@endDate" in the filter text and the
            // names given to GetSqlWithCardinality.
            var filterParams = new List<SqlParam>()
            {
                new SqlParam("@materialIds", KDDbType.udt_inttable, materialIds),
                new SqlParam("@orgIds", KDDbType.udt_inttable, orgIds),
                new SqlParam("@startDate", KDDbType.DateTime, startDate),
                new SqlParam("@endDate", KDDbType.DateTime, endDate)
            };
            DynamicObjectCollection filterResult = AppServiceContext.QueryService.GetDynamicObjectCollection(this.Context, query, filterParams);
            if (ListUtils.IsEmpty(filterResult))
            {
                return;
            }
            // Order IDs are boxed to object for ViewService.Load; Distinct keeps each order loaded
            // once even when it has several matching entries.
            var oids = filterResult.Select(x => x.GetDynamicValue<long>("FID", 0)).Distinct().OfType<object>().ToArray();
            var entryIds = filterResult.Select(x => x.GetDynamicValue<long>("FTreeEntity_FEntryId", 0)).Distinct().OfType<long>().ToArray();

            var entity = formMetadata.BusinessInfo.GetEntity(0);

            var objs = AppServiceContext.ViewService.Load(this.Context, oids, entity.DynamicObjectType);
            var fieldMap = MFGBillFieldLinkUtil.GetConvertRuleFieldMapHandle(Context, rule.Rule);
            // Grouping by Id before ToDictionary keeps duplicate entry IDs from throwing; the
            // first one in a group is the one mapped. For example, entries 11 and 12 of one order
            // give keys 11 and 12.
            var entryMap = objs.SelectMany(x => x.GetDynamicValue<DynamicObjectCollection>("TreeEntity", null)).GroupBy(x => x.GetDynamicValue<long>("Id", 0)).ToDictionary(x => x.Key);
            // n counts only entries found in the loaded orders, so it can be lower than the number
            // of queried entry IDs.
            int n = 0;
            foreach (var entryId in entryIds)
            {
                // 明细ID对应的一行
                if (entryMap.TryGetValue(entryId, out var it))
                {
                    var dc = new DynamicObject(this.SupplyDatas.DynamicCollectionItemPropertyType);

                    // 字段映射
                    MFGBillFieldLinkUtil.DoFieldMapping(fieldMap, dc, it.First());
                    dc.SetDynamicObjectItemValue("Priority", priorityNumber);
                    n++;
                    this.SupplyDatas.Add(dc);
                }
            }

            // Reports n, the count actually added, rather than the query row count.
            WriteProgressData(string.Format("已加载生产订单类供应{0}条记录.", n));
        }
    }
}
