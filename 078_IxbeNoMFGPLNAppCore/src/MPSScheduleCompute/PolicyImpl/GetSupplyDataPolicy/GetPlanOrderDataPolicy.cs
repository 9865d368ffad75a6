/*
 * Adds planned orders to the MPS supply list, one row per bill. GetData uses the same gates as the
 * co-product policy: the PreInv switch, the PLN_PLANORDER supply region, the material and
 * organisation regions, and the PLN_PlanOrder2MPSBILL conversion rule. It queries bill ids that
 * match the rule's filter, the bill types, the planned finish dates and the release status. It
 * then loads the full bills and maps each kept bill header into a new SupplyDatas row through that
 * rule's field mappings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.GetSupplyDataPolicy
{
	/// <summary>
	/// 获取计划订单类供应数据
	/// </summary>
	public class GetPlanOrderDataPolicy : AbstractMPSSupplyDataPolicy
	{
		/// <summary>
		/// 获取计划订单类供应数据
		/// </summary>
		public override void GetData()
		{
			var preInv = Option.ComputeBillObject.GetDynamicValue<bool>("PreInv");
			if (!preInv)
			{
				return;
			}

			List<DynamicObject> planOrderSupplyRegions;
			if (!Option.SupplyRegion.TryGetValue("PLN_PLANORDER", out planOrderSupplyRegions))
			{
				return;
			}

			var billTypeIds = planOrderSupplyRegions.Select(x => x.GetDynamicValue<string>("BillTypeId_Id")).ToList();
			// All rows get the priority of the first region entry, and First needs the list to be
			// non-empty.
			var businessPriority = planOrderSupplyRegions.First().GetDynamicValue<int>("Priority");
			var isExclNoApprove_billTypeIds = planOrderSupplyRegions.Where(x => x.GetDynamicValue<bool>("CsdNoApprove")).Select(x => x.GetDynamicValue<string>("BillTypeId_Id")).ToList(); //未审核也参与计算的单据类型

			// Materials are matched by master id and organisations by supply org id; both lists
			// are de-duplicated, and an empty one ends the load.
			var materialIds = MaterialRegion.Select(x => x.GetDynamicValue<long>("MasterId")).Distinct().ToArray();
			var orgIds = orgRegion.Select(x => x.GetDynamicValue<long>("SupplyOrgId_Id")).Distinct().ToArray();
			if (ListUtils.IsEmpty(materialIds) || ListUtils.IsEmpty(orgIds))
			{
				return;
			}

			var startDate = Option.ComputeBillObject.GetDynamicValue<DateTime>("StartDate");
			var endDate = Option.ComputeBillObject.GetDynamicValue<DateTime>("EndDate");

			var fmd = AppServiceContext.MetadataService.Load(this.Context, "PLN_PLANORDER") as FormMetadata;
			fmd.BusinessInfo.GetQueryInfo(); //计算字段转化为列名

			var convertRule = AppServiceContext.ConvertService.GetConvertRule(Context, "PLN_PlanOrder2MPSBILL");
			if (convertRule == null || convertRule.Rule == null)
			{
				return;
			}

			var filterPolicy = convertRule.Rule.Policies.Where(x => x is ConvertFilterPolicyElement).FirstOrDefault() as ConvertFilterPolicyElement; //过滤方案
			var filterClause = filterPolicy == null ? "" : filterPolicy.CustFilter;
			// The rule's custom filter is parenthesised and ANDed in front of the fixed
			// conditions. Quotes in bill type ids are doubled, so a and b'c give IN('a','b''c').
			// Planned finish dates are taken inclusive of both bounds.
			filterClause = $"{(filterClause.IsNullOrEmptyOrWhiteSpace()? "": "(" + filterClause + ") And ")} FBillTypeID IN('{string.Join("','", billTypeIds.Select(x => (x ?? "").Replace("'", "''")))}') And FPlanFinishDate>=@startDate And FPlanFinishDate<=@endDate And FReleaseStatus IN('0','1','2') ";

			// Only FID is selected, so the query yields bill ids, filtered by the header material
			// FMaterialId through the joins below.
			var qbParam = new QueryBuilderParemeter
			{
				FormId = "PLN_PLANORDER",
				FilterClauseWihtKey = filterClause,
				SelectItems = SelectorItemInfo.CreateItems("FID")
			};
			// FMaterialId is joined to the material table to reach its master id, which is matched
			// against the @materialIds table; FInStockOrgId is matched against @orgIds.
			qbParam.ExtJoinTables.Add(new ExtJoinTableDescription
			{
				TableName = "T_BD_MATERIAL",
				TableNameAs = "tmm",
				FieldName = "FMATERIALID",
				ScourceKey = "FMaterialId"
			});
			qbParam.ExtJoinTables.Add(new ExtJoinTableDescription
			{
				TableName = materialIds.Length.GetSqlWithCardinality("@materialIds"),
				TableNameAs = "mtrl",
				FieldName = "FID",
				ScourceKey = "tmm.FMasterId"
			});
			qbParam.ExtJoinTables.Add(new ExtJoinTableDescription
			{
				TableName = orgIds.Length.GetSqlWithCardinality("@orgIds"),
				TableNameAs = "torg",
				FieldName = "FID",
				ScourceKey = "FInStockOrgId"
			});

			var sqlParams = new List<SqlParam>
			{
				new SqlParam("@materialIds", KDDbType.udt_inttable, materialIds),
				new SqlParam("@orgIds", KDDbType.udt_inttable, orgIds),
				new SqlParam("@startDate", KDDbType.DateTime,startDate),
				new SqlParam("@endDate", KDDbType.DateTime,endDate)
			};

			var datas = AppServiceContext.QueryService.GetDynamicObjectCollection(Context, qbParam, sqlParams);
			if (ListUtils.IsEmpty(datas))
			{
				return;
			}
			// Ids are de-duplicated and boxed to object for the load call.
			var billIds = datas.Select(x => x.GetDynamicValue<long>("FID")).Distinct().OfType<object>().ToArray(); //单据id
			var billObjs = AppServiceContext.ViewService.Load(Context, billIds, fmd.BusinessInfo.GetDynamicObjectType());

			var policyFieldMapCaches = MFGBillFieldLinkUtil.GetConvertRuleFieldMapHandle(this.Context, convertRule.Rule); //获取之前转换规则中使用到的字段映射缓存
			var convertRule1 = AppServiceContext.ConvertService.GetConvertRule(Context, "PLN_PlanOrderCoby2MPSBILL");
			var policyFieldMapCaches1 = convertRule1 == null || convertRule1.Rule == null ? null : MFGBillFieldLinkUtil.GetConvertRuleFieldMapHandle(this.Context, convertRule1.Rule);
			int suuplyCount = 0;
			// The whole bill object is the mapping source, so each loaded bill gives at most one
			// supply row.
			foreach (var billObj in billObjs)
			{
				var billTypeId = billObj.GetDynamicValue<string>("FBillTypeID_Id");
				var releaseStatus = billObj.GetDynamicValue<string>("ReleaseStatus");
				// Statuses '0' to '2' passed the SQL filter; a status '0' bill is kept only when
				// its bill type has CsdNoApprove set in the region.
				if (releaseStatus == "0" && !isExclNoApprove_billTypeIds.Contains(billTypeId))
				{
					continue;
				}
				suuplyCount++;
				var newSupplyData = new DynamicObject(SupplyDatas.DynamicCollectionItemPropertyType);
				MFGBillFieldLinkUtil.DoFieldMapping(policyFieldMapCaches, newSupplyData, billObj); //快速、规则化字段映射
				// Priority is written after the mapping, so it replaces any mapped value.
				newSupplyData.SetDynamicObjectItemValue("Priority", businessPriority);
				SupplyDatas.Add(newSupplyData);
			}
			// The message counts only the rows added after the status check.
			WriteProgressData(string.Format("已加载计划订单类供应{0}条记录.", suuplyCount));
		}
	}
}
