/*
 * Adds planned-order co-product and by-product entries to the MPS supply list. GetData first reads
 * the compute bill's PreInv switch and date range, the PLN_PLANORDER supply region, and the
 * material and organisation regions. It then queries PLN_PLANORDER for bill and co-product entry
 * ids that pass the filter of the PLN_PlanOrderCoby2MPSBILL conversion rule. Next it loads the
 * full bills, finds each queried entry in them, and maps that entry into a new SupplyDatas row
 * through the rule's field mappings. Nothing is added when PreInv is off, when the region,
 * materials, organisations or rule are missing, or when the query returns no rows.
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
	/// 获取联副产品计划订单类供应数据
	/// </summary>
	public class GetPlanOrderCobyDataPolicy : AbstractMPSSupplyDataPolicy
	{
		/// <summary>
		/// 获取联副产品计划订单类供应数据
		/// </summary>
		public override void GetData()
		{
			// PreInv on the compute bill gates this whole source; when it is false, no co-product
			// supply is gathered.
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

			// Every region entry adds its bill type to the SQL IN list, but the priority stamped
			// on all rows comes from the first entry only, and First needs the list to be
			// non-empty.
			var billTypeIds = planOrderSupplyRegions.Select(x => x.GetDynamicValue<string>("BillTypeId_Id")).ToList();
			var businessPriority = planOrderSupplyRegions.First().GetDynamicValue<int>("Priority");
			var isExclNoApprove_billTypeIds = planOrderSupplyRegions.Where(x => x.GetDynamicValue<bool>("CsdNoApprove")).Select(x => x.GetDynamicValue<string>("BillTypeId_Id")).ToList(); //未审核也参与计算的单据类型

			// Region materials are matched by master id (tmm.FMasterId in the join below), and
			// both id lists are de-duplicated before they become table parameters.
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

			var convertRule = AppServiceContext.ConvertService.GetConvertRule(Context, "PLN_PlanOrderCoby2MPSBILL");
			if (convertRule == null || convertRule.Rule == null)
			{
				return;
			}

			// Only the rule's first filter policy is used; its custom filter is wrapped in
			// parentheses and ANDed in front of the fixed conditions, so an OR inside it cannot
			// widen the match.
			var filterPolicy = convertRule.Rule.Policies.Where(x => x is ConvertFilterPolicyElement).FirstOrDefault() as ConvertFilterPolicyElement; //过滤方案
			var filterClause = filterPolicy == null ? "" : filterPolicy.CustFilter;
			// Single quotes in bill type ids are doubled before being inlined, so ids a and b'c
			// give FBillTypeID IN('a','b''c'), and a null id becomes ''. The planned finish date
			// range is inclusive at both ends.
			filterClause = $" {(filterClause.IsNullOrEmptyOrWhiteSpace()? "": "(" + filterClause + ") And ")} FBillTypeID IN('{string.Join("','", billTypeIds.Select(x => (x ?? "").Replace("'", "''")))}') And FPlanFinishDate>=@startDate And FPlanFinishDate<=@endDate And FReleaseStatus IN('0','1','2') ";

			// Selecting FEntityCoby_FEntryId yields one row per matching co-product entry, so a
			// bill appears once for each such entry.
			var qbParam = new QueryBuilderParemeter
			{
				FormId = "PLN_PLANORDER",
				FilterClauseWihtKey = filterClause,
				SelectItems = SelectorItemInfo.CreateItems("FID", "FEntityCoby_FEntryId")
			};
			// The entry's co-product material FMaterialIdCoby is joined to the material table to
			// reach its master id, which is matched against the @materialIds table; the receiving
			// organisation FInStockOrgId is matched against @orgIds.
			qbParam.ExtJoinTables.Add(new ExtJoinTableDescription
			{
				TableName = "T_BD_MATERIAL",
				TableNameAs = "tmm",
				FieldName = "FMATERIALID",
				ScourceKey = "FMaterialIdCoby"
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
			// Bills with several matching entries produce duplicate ids, which are removed; the
			// ids are then boxed to object for the load call.
			var billIds = datas.Select(x => x.GetDynamicValue<long>("FID")).Distinct().OfType<object>().ToArray(); //单据id
			var caobyEntryIds = datas.Select(x => x.GetDynamicValue<long>("FEntityCoby_FEntryId")).Distinct().ToList(); //联副产品分录id
			var billObjs = AppServiceContext.ViewService.Load(Context, billIds, fmd.BusinessInfo.GetDynamicObjectType());
			// Loaded bills carry all their co-product entries, including ones the query did not
			// match, so entries are indexed by Id and only the queried ids are looked up below.
			var billCobyEntryDict = billObjs.SelectMany(x => x.GetDynamicValue<DynamicObjectCollection>("PLCOBYENTRY")).GroupBy(x => x.GetDynamicValue<long>("Id")).ToDictionary(x => x.Key);

			var policyFieldMapCaches = MFGBillFieldLinkUtil.GetConvertRuleFieldMapHandle(this.Context, convertRule.Rule); //获取之前转换规则中使用到的字段映射缓存
			int suuplyCount = 0;
			foreach (var cobyEntryId in caobyEntryIds)
			{
				if (billCobyEntryDict.TryGetValue(cobyEntryId, out var billEntryItems))
				{
					var billEntryItem = billEntryItems.FirstOrDefault();
					// The entry's Parent is the bill header, which holds the bill type and release
					// status checked next.
					var billHeadObj = (DynamicObject)billEntryItem.Parent;
					var billTypeId = billHeadObj.GetDynamicValue<string>("FBillTypeID_Id");
					var releaseStatus = billHeadObj.GetDynamicValue<string>("ReleaseStatus");
					// SQL admitted release statuses '0', '1' and '2'; a status '0' entry is kept
					// only when its bill type is flagged CsdNoApprove in the supply region.
					if (releaseStatus == "0" && !isExclNoApprove_billTypeIds.Contains(billTypeId))
					{
						continue;
					}
					suuplyCount++;
					var newSupplyData = new DynamicObject(SupplyDatas.DynamicCollectionItemPropertyType);
					// Priority is set after the mapping, so the region priority replaces any value
					// the mapping wrote.
					MFGBillFieldLinkUtil.DoFieldMapping(policyFieldMapCaches, newSupplyData, billEntryItem); //快速、规则化字段映射
					newSupplyData.SetDynamicObjectItemValue("Priority", businessPriority);
					
					SupplyDatas.Add(newSupplyData);
				}
			}
			// The message counts only the rows actually added, not the number of query rows.
			WriteProgressData(string.Format("已加载联副产品计划订单类供应{0}条记录.", suuplyCount));
		}
	}
}
