/*
 * Supports the supply-demand state report by loading source-bill field values for supply/demand
 * detail rows, clearing mapped fields on entry rows, and preparing input for a forward BOM
 * expansion. GetStrBillInfos sorts detail rows into entry-id and bill-id lookups, runs up to two
 * queries that join an id array parameter, and returns two dictionaries keyed by those ids.
 * IsClearOldValue resets target fields found through form metadata. BuildExpandOptionForMaterial
 * and BuildSourceRow build the expansion options and one source row per material that has a BOM;
 * the methods read no shared fields.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core
{

	/// <summary>
	/// 供需状态报告服务
	/// </summary>
	public partial class SupplyDemandStateRptService: ISupplyDemandStateRptService
	{

		/// <summary>
		/// 根据单据元数据ID和供需明细中的单据内码或分录内码，查询指定的字段，并返回字段的值
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="billProps">
		/// 参数1：单据标识；
		/// 参数2：单据上的分录内码字段，与SPT1表的FID关联；
		/// 参数3：供需明细行上的单据内码字段；
		/// 参数4：供需明细行上的分录内码字段；
		/// </param>
		/// <param name="billFieldKeys">要查询的字段列表，最后一个为单据主键字段</param>
		/// <param name="subAllDetails">供需明细数据行</param>
		/// <returns>返回按单据内码查询的值和按分录内码查询的值</returns>
		private Tuple<Dictionary<string, DynamicObject>, Dictionary<string, DynamicObject>> GetStrBillInfos(Kingdee.BOS.Context ctx, Tuple<string, string, string, string> billProps, List<string> billFieldKeys, List<DynamicObject> subAllDetails)
		{
			// Each detail row adds to at most one list: entry ids go to rowIds, bill ids go to
			// fids.
			List<string> rowIds = new List<string>();
			List<string> fids = new List<string>();
			foreach (var dr in subAllDetails)
			{
				// When no entry-id field (Item4) is given, iv is empty and the row falls through
				// to the bill-id path.
				var iv = ObjectUtils.IsNullOrEmptyOrWhiteSpace(billProps.Item4) ? string.Empty : dr.GetDynamicValue<string>(billProps.Item4);
				// An entry id is used only when the bill names an entry-id field (Item2) and the
				// value is neither blank nor "0"; for example " 1005 " is trimmed to "1005",
				// added, and continue skips the bill-id check.
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billProps.Item2) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(iv) && !iv.Trim().Equals("0"))
				{
					rowIds.Add(iv.Trim());
					continue;
				}
				var iv2 = dr.GetDynamicValue<string>(billProps.Item3);
				// A row whose ids are both blank or "0" adds nothing and is not looked up.
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(iv2) && !iv2.Trim().Equals("0"))
				{
					fids.Add(iv2.Trim());
				}
			}
			Dictionary<string, DynamicObject> dicEntryBillInfo = new Dictionary<string, DynamicObject>();
			Dictionary<string, DynamicObject> dicBillInfo = new Dictionary<string, DynamicObject>();
			var selectorItemInfos = SelectorItemInfo.CreateItems(billFieldKeys.ToArray());

			#region 按分录内码取数
			var queryBuilderParemeterEntry = new QueryBuilderParemeter();
			queryBuilderParemeterEntry.FormId = billProps.Item1;
			queryBuilderParemeterEntry.SelectItems = selectorItemInfos;
			if (!rowIds.IsEmpty())
			{
				var extIds = rowIds.Distinct().ToArray();
				// Item2 is added to the selection so each returned row can be keyed by its entry
				// id.
				queryBuilderParemeterEntry.SelectItems.Add(new SelectorItemInfo(billProps.Item2));
				// Restricts the query to the requested entries by joining the SPT1 table
				// expression, built from the @EntryIds array, on FID to the Item2 field.
				var extJoin1 = new ExtJoinTableDescription()
				{
					TableName = StringUtils.GetSqlWithCardinality(extIds.Length, "@EntryIds", 2),
					TableNameAs = "SPT1",
					FieldName = "FID",
					ScourceKey = billProps.Item2
				};
				queryBuilderParemeterEntry.ExtJoinTables.Add(extJoin1);
				var parameters1 = new List<SqlParam>();
				parameters1.Add(new SqlParam("@EntryIds", Kingdee.BOS.KDDbType.Int32Array, extIds));
				var billInfo = IxbeNo.MFG.App.AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, queryBuilderParemeterEntry, parameters1);
				// Grouping keeps the first row per entry id, so repeated ids in the result cannot
				// make ToDictionary throw.
				dicEntryBillInfo = billInfo.GroupBy(g => g.GetDynamicValue<string>(billProps.Item2)).ToDictionary(d => d.Key, d => d.First());

			}
			#endregion
			#region 按单据内码取数
			if (!fids.IsEmpty())
			{
				var metaData = IxbeNo.MFG.App.AppServiceContext.MetadataService.Load(ctx, billProps.Item1) as FormMetadata;
				var selectKeys = new List<string>();
				// The last requested key is taken as the bill primary key; it is both the join
				// field and the dictionary key below.
				var pkKey = billFieldKeys.Last();
				foreach (var item in billFieldKeys)
				{
					var fieldElement = metaData.BusinessInfo.GetField(item);
					// Only FBillHead fields are kept for the bill-id query; entry-level keys and
					// keys the metadata does not know are dropped.
					if (!ObjectUtils.IsNullOrEmpty(fieldElement) && fieldElement.EntityKey.EqualsIgnoreCase("FBillHead"))
					{
						selectKeys.Add(item);
					}
				}
				// The primary key is re-added when it was filtered out, because the join and the
				// result keys depend on it.
				if (!selectKeys.Contains(pkKey))
				{
					selectKeys.Add(pkKey);
				}
				var queryBuilderParemeter = new QueryBuilderParemeter();
				queryBuilderParemeter.FormId = billProps.Item1;
				queryBuilderParemeter.SelectItems = SelectorItemInfo.CreateItems(selectKeys.ToArray());
				var extIds = fids.Distinct().ToArray();
				var extJoin = new ExtJoinTableDescription()
				{
					TableName = StringUtils.GetSqlWithCardinality(extIds.Length, "@FIds", 2),
					TableNameAs = "SPT0",
					FieldName = "FID",
					ScourceKey = pkKey
				};
				queryBuilderParemeter.ExtJoinTables.Add(extJoin);
				var parameters = new List<SqlParam>();
				parameters.Add(new SqlParam("@FIds", Kingdee.BOS.KDDbType.Int32Array, extIds));
				var headerBillInfo = IxbeNo.MFG.App.AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, queryBuilderParemeter, parameters);
				// Keyed by the primary key as a string, first row per bill.
				dicBillInfo = headerBillInfo.GroupBy(g => g.GetDynamicValue<string>(pkKey)).ToDictionary(d => d.Key, d => d.First());
			}
			#endregion

			// Item1 holds results by bill id and Item2 by entry id; either stays empty when no ids
			// of that kind were collected.
			return new Tuple<Dictionary<string, DynamicObject>, Dictionary<string, DynamicObject>>(dicBillInfo, dicEntryBillInfo);
		}

		/// <summary>
		/// Each pair's Value names the field to clear on every entry. Base data and related flex
		/// group fields clear their _Id property, lot fields also clear _Text, other fields are set
		/// to null, and names the metadata cannot resolve are skipped.
		/// </summary>
		private void IsClearOldValue(FormMetadata metaData, List<KeyValuePair<string, string>> kvpFields, List<DynamicObject> entrys)
		{
			foreach (var d in entrys)
			{
				foreach (var f in kvpFields)
				{
					var f1 = metaData.BusinessInfo.GetField(f.Value);
					if (!ObjectUtils.IsNullOrEmpty(f1))
					{
						if (f1 is BaseDataField || f1 is RelatedFlexGroupField)
						{
							d[f1.PropertyName + "_Id"] = null;
							if (f1 is Kingdee.BOS.Core.Metadata.FieldElement.LotField)
							{
								d[f1.PropertyName + "_Text"] = string.Empty;
							}
						}
						else
						{
							d[f1.PropertyName] = null;
						}
					}
				}
			}
		}

		private MemBomExpandOption BuildExpandOptionForMaterial()
		{
			MemBomExpandOption expandOption = new MemBomExpandOption();

			#region 构建展开参数选项
			// Options drop expired materials, keep and expand virtual materials and skip rows, use
			// substitution, and leave yield rates and unit conversion off.
			expandOption.DeleteExpireMaterial = true;
			expandOption.DeleteVirtualMaterial = false;
			expandOption.ExpandVirtualMaterial = true;
			expandOption.ExpandLevelTo = 0;
			expandOption.DeleteSkipRow = false;
			expandOption.ExpandSkipRow = true;
			expandOption.CsdSubstitution = true;
			expandOption.IsExpandForbidden = false;
			expandOption.CsdSubstitution = true;
			expandOption.ChildCsdYieldRate = false;
			expandOption.ParentCsdYieldRate = false;
			expandOption.IsConvertUnitQty = false;
			#endregion

			return expandOption;
		}

		/// <summary>
		/// Each tuple gives material (Item1) and the two values passed to GetSimpleHighVersionBom;
		/// tuples without a BOM are skipped, so fewer rows than tuples may return.
		/// </summary>
		private List<DynamicObject> BuildSourceRow(Kingdee.BOS.Context ctx, List<Tuple<long, long, long>> mtrlOrg)
		{
			// Every row gets the same time unit.
			const string TIMEUNIT = "1";
			List<DynamicObject> sourceRows = new List<DynamicObject>();
			foreach (var mo in mtrlOrg)
			{
				#region 获取组织下物料的最新版本BOMID
				// 按版本取最新的有效BOM
				var bomObject = IxbeNo.MFG.App.AppServiceContext.GetService<IBOGaldeRo>().GetSimpleHighVersionBom(ctx, mo.Item2, mo.Item3, 0);
				if (ObjectUtils.IsNullOrEmpty(bomObject)) { continue; }
				#endregion

				#region 构建展开的源单行
				var sourceRow = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
				sourceRow.BomId_Id = bomObject.GetDynamicValue<long>("Id");				// 展开的BOMID
				// Only the BOM and material are filled in; source ids, quantities and unit ids are
				// zero and the project number is empty.
				sourceRow.SrcInterId = 0;					//源单内码
				sourceRow.SrcEntryId = 0;					//源单行内码
				sourceRow.MaterialId_Id = mo.Item1;			//物料ID
				sourceRow.TimeUnit = TIMEUNIT;				//当前MRP运算“计划的循环时间”下的时段ID
				sourceRow.NeedQty = 0;						//需求数量
				sourceRow.ProdQty = 0;						//生产数量
				sourceRow.UnitId_Id = 0;					//单位ID
				sourceRow.AuxPropId = 0;					//辅助属性ID
				sourceRow.BaseUnitId_Id = 0;				//基本单位ID
				sourceRow.MtoNo = string.Empty;				//项目号
				sourceRows.Add(sourceRow);
				#endregion
			}
			return sourceRows;
		}
	}
}
