/*
 * Loads approved, open requirement orders as supply rows for the MPS computation, but only when
 * the compute bill's PreInv flag is set and the supply region has a PLN_REQUIREMENTORDER entry. It
 * builds one query on the requirement order form. The query is limited to the configured bill
 * types, the compute date window, the custom filter of the PLN_RO2MPSBILL convert rule, and the
 * materials and supply organizations in scope. The matching IDs are then loaded as full objects,
 * and each one is mapped into a new supply row through the same convert rule's field mappings.
 * Each row is stamped with the region's priority and appended to SupplyDatas.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.GetSupplyDataPolicy
{
    /// <summary>
    /// 查询需求单类供应数据
    /// </summary>
    public class GetRquirementOrderDataPolicy : AbstractMPSSupplyDataPolicy
    {
        public override void GetData()
        {
            // Nothing is loaded unless the compute bill enables PreInv.
            if (!this.Option.ComputeBillObject.GetDynamicValue<bool>("PreInv"))
                return;
            List<DynamicObject> supplyRegion;
            // Without a supply-region entry for requirement orders there is nothing to query.
            if (!this.Option.SupplyRegion.TryGetValue("PLN_REQUIREMENTORDER", out supplyRegion))
                return;
            // Each configured entry contributes its bill type ID to the IN list of the filter.
            List<string> billTypeIds =
                (from a in supplyRegion
                 select a.GetDynamicValue<string>("BillTypeId_Id")).ToList();
            // The priority comes from the first entry only and is stamped on every row this method
            // produces.
            int priority = supplyRegion.First().GetDynamicValue<int>("Priority");
            // Materials are matched by master ID, so the same material assigned to several
            // organizations is queried once.
            long[] materialIds =
             (from m in this.MaterialRegion
              select m.GetDynamicValue<long>("MasterId")).Distinct().ToArray();
            // These are supply organizations in scope, and the query compares them with the
            // order's FDemandOrgId.
            long[] orgIds =
                (from m in this.orgRegion
                 select m.GetDynamicValue<long>("SupplyOrgId_Id")).Distinct().ToArray();
            // With no materials or no organizations the joins could match nothing, so the query is
            // skipped.
            if (ListUtils.IsEmpty(materialIds) || ListUtils.IsEmpty(orgIds))
                return;
            DateTime startdate = this.Option.ComputeBillObject.GetDynamicValue<DateTime>("StartDate");
            DateTime enddate = this.Option.ComputeBillObject.GetDynamicValue<DateTime>("EndDate");
            // 获取计划类单据元数据
            FormMetadata rulebillMeta = AppServiceContext.MetadataService.Load(this.Context, "PLN_REQUIREMENTORDER", true) as FormMetadata;
            rulebillMeta.BusinessInfo.GetQueryInfo();
            // The convert rule is used twice: its filter policy narrows the query and its field
            // mappings build the supply rows, so nothing is loaded without it.
            ConvertRuleMetaData convertRule = AppServiceContext.ConvertService.GetConvertRule(this.Context, "PLN_RO2MPSBILL");
            if (convertRule == null || convertRule.Rule == null)
                return;
            ConvertFilterPolicyElement filterPolicy = convertRule.Rule.Policies.FirstOrDefault(x => x is ConvertFilterPolicyElement) as ConvertFilterPolicyElement;
            string filter = filterPolicy == null ? "" : filterPolicy.CustFilter;
            // Wrapping the custom filter keeps its own OR terms from binding to the AND conditions
            // that follow; "A OR B" becomes "(A OR B) And FBillTypeID IN(...)".
            if (!string.IsNullOrWhiteSpace(filter))
                filter = "(" + filter + ")";
            // In the format string, {0} is the bill type list with single quotes doubled, {1} is
            // the custom filter and {2} adds " And " only when a filter exists; bill types x and y
            // give IN('x','y').
            QueryBuilderParemeter query = new QueryBuilderParemeter
            {
                FormId = "PLN_REQUIREMENTORDER",
                FilterClauseWihtKey = string.Format("{1} {2} FBillTypeID IN('{0}') And FFirmFinishDate>=@startDate And FFirmFinishDate<=@endDate And FDocumentStatus='C' And FIsClosed ='A' ", string.Join("','", billTypeIds.Select(x => (x ?? string.Empty).Replace("'", "''"))), filter, string.IsNullOrWhiteSpace(filter) ? "" : " And "),
                SelectItems = SelectorItemInfo.CreateItems("FID")
            };
            // Joining the material table on FMATERIALID exposes FMasterId, which the next join
            // needs.
            query.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = "T_BD_MATERIAL",
                TableNameAs = "tmm",
                FieldName = "FMATERIALID",
                ScourceKey = "FMaterialId"
            });
            // This inner join against the @materialIds table parameter keeps only orders whose
            // material master ID is in scope.
            query.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(materialIds.Length, "@materialIds", 1, true),
                TableNameAs = "mtrl",
                FieldName = "FID",
                ScourceKey = "tmm.FMasterId"
            });
            // The same kind of join on @orgIds keeps only orders whose demand organization is in
            // scope.
            query.ExtJoinTables.Add(new ExtJoinTableDescription()
            {
                TableName = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(orgIds.Length, "@orgIds", 1, true),
                TableNameAs = "torg",
                FieldName = "FID",
                ScourceKey = "FDemandOrgId"
            });
            // These parameter names must match the ones used in the filter text and in the join
            // table expressions above.
            List<SqlParam> sqlParams = new List<SqlParam> {
             new SqlParam("@materialIds", Kingdee.BOS.KDDbType.udt_inttable, materialIds)
            , new SqlParam("@orgIds", Kingdee.BOS.KDDbType.udt_inttable, orgIds)
            , new SqlParam("@startDate", Kingdee.BOS.KDDbType.DateTime, startdate)
            ,new SqlParam("@endDate", Kingdee.BOS.KDDbType.DateTime, enddate)};
            DynamicObjectCollection supplyDatas = AppServiceContext.QueryService.GetDynamicObjectCollection(this.Context, query, sqlParams);
            if (ListUtils.IsEmpty(supplyDatas)) return;
            // 获取完整的计划类业务对象
            var ids = (from a in supplyDatas
                       select a.GetDynamicValue<long>("FID")
                      ).Distinct().OfType<object>().ToArray();
            // The query returned only FID, so the distinct IDs are boxed as objects and reloaded
            // as complete requirement orders.
            DynamicObject[] rules = AppServiceContext.ViewService.Load(this.Context, ids, rulebillMeta.BusinessInfo.GetDynamicObjectType());
            //按字段映射关系组织参考来源数据
            var fieldMapHandleLists = MFGBillFieldLinkUtil.GetConvertRuleFieldMapHandle(this.Context, convertRule.Rule);
            int num = 0;
            foreach (var rule in rules)
            {
                num++;
                // Creating the row with SupplyDatas' item type lets it be added to that collection
                // and carry the mapped fields.
                DynamicObject supplyData = new DynamicObject(SupplyDatas.DynamicCollectionItemPropertyType);
                // The target fields are copied from the order according to the convert rule's
                // field map.
                MFGBillFieldLinkUtil.DoFieldMapping(fieldMapHandleLists, supplyData, rule);
                // 填充优先级
                supplyData.SetDynamicObjectItemValue("Priority", priority);
                this.SupplyDatas.Add(supplyData);
            }
            // num equals the number of orders loaded, which is also the number of rows added.
            WriteProgressData($"已加载组织间需求单类供应{num}条记录.");
        }
    }
}
