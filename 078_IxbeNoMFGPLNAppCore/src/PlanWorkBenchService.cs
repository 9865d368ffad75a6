/*
 * Builds the rows of a planning workbench for a set of materials, and answers two lookups: which
 * materials pass a workbench filter, and which BOMs apply to a demand's candidate supply
 * organizations. BuildPlanWorkBenchItems drives the main path. It asks the MRP data service for
 * current demand and supply rows and loads reservation links by demand and by material. It turns
 * every demand and supply into a detail row keyed by a material-and-dimension text, then sorts
 * each key's rows so reserved pairs sit together and carries a running inventory balance down
 * them. Exception messages and document statuses are then filled in from the database. Metadata,
 * dimension caches, the current MRP view and the reservation links live in instance fields that
 * each public call sets or overwrites, starting with CurContext, so calls on one instance share
 * that state.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.PLNStruct;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.Reserve;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core
{
	/// <summary>
	/// 计划工作台服务
	/// </summary>
	public class PlanWorkBenchService : IPlanWorkBenchService
	{
		/// <summary>
		/// 需求排序
		/// </summary>
		private const string MrpDemandSortString = "Priority DESC,DemandDate ASC";

		/// <summary>
		/// MRP最新调整数据缓存键
		/// </summary>
		private const string KEY_MRP_LATESTADJUSTCACHE = "Mrp_LatestAdjustData";

		/// <summary>
		/// Lazily loaded metadata of the MRP calculation bill; filled on first read of
		/// MrpCalBillMeta and reused afterwards.
		/// </summary>
		private FormMetadata _mrpCalMeta;

		/// <summary>
		/// Lazily loaded workbench form metadata, read through PlanWorkBenchMeta; its detail entity
		/// defines the type of every row this class creates.
		/// </summary>
		private FormMetadata _planWorkBenchMeta;

		/// <summary>
		/// Cached detail entity of the workbench form; every row creator builds a new DynamicObject
		/// of its DynamicObjectType.
		/// </summary>
		private Entity _planWorkBenchDetailEntity;

		/// <summary>
		/// System date taken at the start of BuildPlanWorkBenchItems; inventory and safe-stock rows
		/// use it as their business date because they carry no date of their own.
		/// </summary>
		private DateTime _currentDate;

		/// <summary>
		/// Wrapper over the MRP data object of the current build; CreatPlanWorkBenchItems walks its
		/// demand and supply lists.
		/// </summary>
		private MrpCalcBillView curMrpDSDataView;

		/// <summary>
		/// Reservation links found by demand and merged per demand line; OrderBenchItemsUpdateQty
		/// joins them to demand rows, and they are replaced by an empty list when reservation is
		/// disabled.
		/// </summary>
		private IEnumerable<ReserveLinkView> curReserveLinkItemView;

		/// <summary>
		/// Reservation links found by material with no demand in the MRP data, merged per source
		/// bill; reset to null at the start of each build and left null when none are found.
		/// </summary>
		private IEnumerable<ReserveLinkView> curReservelinkWithOutDemand;

		/// <summary>
		/// Lazily loaded material metadata; BuildPlanDimensionKey takes a sub-business-info from it
		/// to read plan-affecting properties.
		/// </summary>
		private FormMetadata _materialMeta;

		/// <summary>
		/// Adjustment type codes mapped to localized labels; built on first read of AdjustEnum.
		/// </summary>
		private Dictionary<string, string> _adjustEnum;

		/// <summary>
		/// Dimension labels and ids mapped to the source field that holds their value, used for
		/// demand rows built from MRP data.
		/// </summary>
		private Dictionary<string, string> _supplyDimensionKeys;

		/// <summary>
		/// Same label-to-field map, used for supply rows built from MRP data; it holds the same
		/// three entries as the supply map.
		/// </summary>
		private Dictionary<string, string> _demandDimensionKeys;

		/// <summary>
		/// Label-to-field map for supply entries of reservation links, whose fields carry a Supply
		/// prefix.
		/// </summary>
		private Dictionary<string, string> _linkEntryDimensionKeys;

		/// <summary>
		/// Per-material-master cache of the plan-affecting dimension text produced by
		/// GetAffectPlanDimension, so each master's properties are scanned once per instance.
		/// </summary>
		private Dictionary<string, string> _dimensionCache;

		/// <summary>
		/// Per form id, the status field, the entry entity key and, for plan orders, the release
		/// status field that SearchBillStatus selects.
		/// </summary>
		private Dictionary<string, List<string>> _selectedFields;

		/// <summary>
		/// 是否开启了预留
		/// </summary>
		private bool OpenReserve = true;

		/// <summary>
		/// 上下文
		/// </summary>
		public Context CurContext
		{
			get;
			set;
		}

		/// <summary>
		/// Mrp计划单据元数据
		/// </summary>
		private FormMetadata MrpCalBillMeta
		{
			// Returns null without caching when no context is set yet, so a later read after
			// CurContext is assigned still loads the metadata.
			get
			{
				if (_mrpCalMeta == null)
				{
					if (CurContext == null)
					{
						return null;
					}
					_mrpCalMeta = (AppServiceContext.MetadataService.Load(CurContext, "PLN_MRPCALCBILL", true) as FormMetadata);
				}
				return _mrpCalMeta;
			}
		}

		/// <summary>
		/// 物料元数据
		/// </summary>
		private FormMetadata MaterialMeta
		{
			// Same lazy pattern as MrpCalBillMeta: null context gives null and nothing is cached.
			get
			{
				if (_materialMeta == null)
				{
					if (CurContext == null)
					{
						return null;
					}
					_materialMeta = (AppServiceContext.MetadataService.Load(CurContext, "BD_MATERIAL", true) as FormMetadata);
				}
				return _materialMeta;
			}
		}

		/// <summary>
		/// 计划工作台元数据
		/// </summary>
		private FormMetadata PlanWorkBenchMeta
		{
			// Loads the workbench form metadata once per instance; a null context yields null and
			// leaves the cache empty.
			get
			{
				if (_planWorkBenchMeta == null)
				{
					if (CurContext == null)
					{
						return null;
					}
					_planWorkBenchMeta = (AppServiceContext.MetadataService.Load(CurContext, "PLN_PLANWORKBENCH", true) as FormMetadata);
				}
				return _planWorkBenchMeta;
			}
		}

		/// <summary>
		/// 明细实体
		/// </summary>
		private Entity PlanWorkDetailEntity
		{
			// Depends on PlanWorkBenchMeta, so it stays null until a context is set; once found,
			// the detail entity is kept for the life of the instance.
			get
			{
				if (_planWorkBenchDetailEntity == null)
				{
					if (PlanWorkBenchMeta == null)
					{
						return null;
					}
					_planWorkBenchDetailEntity = PlanWorkBenchMeta.BusinessInfo.GetEntity("FDetailEntity");
				}
				return _planWorkBenchDetailEntity;
			}
		}

		/// <summary>
		/// 获取当前用户存在的物料ID集合
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="filterParameter">过滤参数</param>
		/// <param name="materialList">限定范围的物料列表</param>
		/// <returns>物料ID列表</returns>
		public List<object> GetMaterialByFilter(Context ctx, FilterParameter filterParameter, List<object> materialList = null)
		{
			// Storing the context here lets the lazy metadata properties load with it during later
			// calls.
			CurContext = ctx;
			List<object> list = new List<object>();
			List<object> scopeMaterialIds = new List<object>();
			StringBuilder stringBuilder = new StringBuilder();
			List<string> erpClsIds = new List<string>();
			StringBuilder selectSql = new StringBuilder();
			StringBuilder whereSql = new StringBuilder();
			List<SqlParam> sqlParams = new List<SqlParam>();
			// The SELECT grows by appended INNER JOINs for each active filter; the WHERE text is
			// kept in a separate builder and appended last so every join precedes it.
			selectSql.AppendLine("SELECT t0.FMATERIALID AS FMaterialId FROM T_BD_MATERIAL t0 ");
			whereSql.AppendLine(" where 1=1");
			IDataReader dataReader = null;

			// The category filter is a comma-separated string; empty entries are removed, so an
			// empty value yields no ids and adds no category join.
			var text = filterParameter.CustomFilter.GetDynamicObjectItemValue("MtrlCategory", string.Empty);
			erpClsIds = text.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
			DynamicObjectCollection dynamicObjectItemValue = filterParameter.CustomFilter.GetDynamicObjectItemValue("MulOrg", (DynamicObjectCollection)null);
			DynamicObjectCollection buyerRows = filterParameter.CustomFilter.GetDynamicObjectItemValue("Buyer", (DynamicObjectCollection)null);
			DynamicObjectCollection plannerRows = filterParameter.CustomFilter.GetDynamicObjectItemValue("PlannerID", (DynamicObjectCollection)null);
			DynamicObjectCollection workshopRows = filterParameter.CustomFilter.GetDynamicObjectItemValue("PlanWorkShop", (DynamicObjectCollection)null);

			// A lowest-BOM-code filter narrows the result to materials registered under that code
			// before any other condition applies.
			var valueOrDefault = filterParameter.CustomFilter.GetDynamicObjectItemValue("LBomCode", "");
			stringBuilder.Append(" 1=1 ");
			// A caller-supplied list limits the result to those material ids; it is copied so the
			// caller's list is not changed.
			if (materialList != null)
			{
				scopeMaterialIds.AddRange(materialList);
			}
			// When the code matches nothing, or intersecting with the caller's scope leaves
			// nothing, an empty list returns at once without running the main query.
			if (!string.IsNullOrWhiteSpace(valueOrDefault))
			{
				List<object> materialByBomCode = GetMaterialByBomCode(ctx, valueOrDefault);
				if (ListUtils.IsEmpty(materialByBomCode))
				{
					return list;
				}
				if (!ListUtils.IsEmpty(scopeMaterialIds))
				{
					// Keeps only scope ids that the BOM code also returns; for example a scope of
					// 1, 2, 3 and BOM-code ids 2, 4 leave only 2.
					scopeMaterialIds = scopeMaterialIds.Where((object p) => materialByBomCode.Contains(p)).ToList();
					if (ListUtils.IsEmpty(scopeMaterialIds))
					{
						return list;
					}
				}
				else
				{
					scopeMaterialIds.AddRange(materialByBomCode);
				}
			}
			// The use-organization condition is added only when the plan order's material field
			// uses a base-data strategy other than COMMON.
			FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_PLANORDER", true);
			Field field = formMetadata.BusinessInfo.GetField("FMaterialId");
			if (!ListUtils.IsEmpty(dynamicObjectItemValue) && (field as BaseDataField).LookUpObject.StrategyType != Enu_BaseDataStrategyType.COMMON)
			{
				// Organization ids from the multi-org filter are joined into an IN list in the
				// WHERE text.
				whereSql.AppendFormat(" AND t0.FUseOrgId IN ({0}) ", string.Join(",", dynamicObjectItemValue.Select((DynamicObject e) => e["MulOrg_Id"])));
			}
			if (!ListUtils.IsEmpty(erpClsIds))
			{
				// Category ids are passed as a varchar table parameter and matched through
				// fn_StrSplit against the material base table's ERP class column.
				selectSql.AppendLine(" inner JOIN  t_BD_MaterialBase t1 ON  t0.FMATERIALID = t1.FMATERIALID  ");
				selectSql.AppendLine(" INNER JOIN TABLE(fn_StrSplit(@ErpClsIDs, ',',2)) tec ON tec.FID=t1.FErpClsID ");
				sqlParams.Add(new SqlParam("@ErpClsIDs", KDDbType.udt_varchartable, erpClsIds.Distinct().ToArray()));
			}
			if (!ListUtils.IsEmpty(buyerRows))
			{
				// Buyer rows become distinct purchaser ids, with 0 for a row lacking Buyer_Id,
				// passed as an int table parameter against the purchase table.
				long[] array = buyerRows.Select((DynamicObject p) => p.GetDynamicObjectItemValue("Buyer_Id", 0L)).Distinct().ToArray();
				selectSql.AppendLine(" inner JOIN  t_bd_MaterialPurchase t2 ON  t0.FMATERIALID = t2.FMATERIALID  ");
				selectSql.AppendLine(" INNER JOIN TABLE(fn_StrSplit(@PurchaserIdIDs, ',',1)) tpur ON tpur.FID=t2.FPurchaserId ");
				sqlParams.Add(new SqlParam("@PurchaserIdIDs", KDDbType.udt_inttable, array));
			}
			// The material plan table is joined once when either the planner or the workshop
			// filter is present; both later joins reference its alias t3.
			if (!ListUtils.IsEmpty(plannerRows) || !ListUtils.IsEmpty(workshopRows))
			{
				selectSql.AppendLine(" inner JOIN  t_bd_materialplan t3 ON  t0.FMATERIALID = t3.FMATERIALID  ");
			}
			if (!ListUtils.IsEmpty(plannerRows))
			{
				// Planner ids are matched against t3.FPlanerID through an int table parameter.
				long[] plannerIds = plannerRows.Select((DynamicObject p) => p.GetDynamicObjectItemValue("PlannerID_Id", 0L)).Distinct().ToArray();
				selectSql.AppendLine(" INNER JOIN TABLE(fn_StrSplit(@PlanerIDs, ',',1)) tpl ON tpl.FID=t3.FPlanerID ");
				sqlParams.Add(new SqlParam("@PlanerIDs", KDDbType.udt_inttable, plannerIds));
			}
			if (!ListUtils.IsEmpty(workshopRows))
			{
				// Workshop ids are matched against t3.FPlanWorkshop the same way.
				long[] workshopIds = workshopRows.Select((DynamicObject p) => p.GetDynamicObjectItemValue("PlanWorkShop_Id", 0L)).Distinct().ToArray();
				selectSql.AppendLine(" INNER JOIN TABLE(fn_StrSplit(@PlanWorkShopIDs, ',',1)) tplw ON tplw.FID=t3.FPlanWorkshop ");
				sqlParams.Add(new SqlParam("@PlanWorkShopIDs", KDDbType.udt_inttable, workshopIds));
			}
			// The narrowed scope ids are joined last, distinct, so only materials inside the scope
			// survive the other joins.
			if (!ListUtils.IsEmpty(scopeMaterialIds))
			{
				selectSql.AppendLine(" INNER JOIN table(fn_StrSplit(@FMtrlIDs, ',', 1)) t ON t0.FMATERIALID = t.FID ");
				sqlParams.Add(new SqlParam("@FMtrlIDs", KDDbType.udt_inttable, scopeMaterialIds.Distinct().ToArray()));
			}
			selectSql.AppendLine(whereSql.ToString());
			// The reader is disposed by the using block once GetMaterialIdFromReader has read all
			// rows.
			using (dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx, selectSql.ToString(), sqlParams))
			{
				list = GetMaterialIdFromReader(dataReader);
				return list;
			}
		}

		/// <summary>
		/// 获取ID
		/// </summary>
		/// <param name="dr"></param>
		/// <returns></returns>
		private List<object> GetMaterialIdFromReader(IDataReader dr)
		{
            // Collects the first column of each row as a raw object, in the order the reader
            // returns them.
            List<object> list = new List<object>();
            while (dr.Read())
			{
				list.Add(dr[0]);
			}
			return list;
		}

		/// <summary>
		/// 获取供应组织+BOM
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="materialId"></param>
		/// <param name="supplyOrgId"></param>
		/// <param name="demandBomId"></param>
		/// <returns></returns>
		public IEnumerable<DynamicObject> GetSupplyOrgBomId(Context ctx, long materialId, long supplyOrgId, long demandBomId = 0L)
		{
			// Loads the material to read its master id and plan settings, then chooses candidate
			// supply organizations for the BOM lookup.
			CurContext = ctx;
			FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "BD_MATERIAL", true);
			IEnumerable<DynamicObject> source = MFGDataManagerUtil.LoadDataWithCache(ctx, new object[1] { materialId }, formMetadata.BusinessInfo.GetDynamicObjectType(), false, null);
			MaterialView materialView = (MaterialView)(source.FirstOrDefault() as DynamicObject);
			long useOrgId_Id = materialView.UseOrgId_Id;
			// Candidate organizations are the union of factory and purchase organizations; only a
			// supply organization in that set is used directly.
			long[] orgIdsByFuncId = AppServiceContext.OrganizationService.GetOrgIdsByFuncId(ctx, BOSEnums.Enu_OrgFuncs.Factory.ToString("D"));
			long[] purchaseOrgIds = AppServiceContext.OrganizationService.GetOrgIdsByFuncId(ctx, BOSEnums.Enu_OrgFuncs.Purchase.ToString("D"));
			long[] array = orgIdsByFuncId.Union(purchaseOrgIds).Distinct().ToArray();
			List<long> list = new List<long>();
			if (array.Contains(supplyOrgId))
			{
				list.Add(supplyOrgId);
			}
			else
			{
				// Otherwise the supply organizations come from the supply source on the material's
				// first plan row; a material without a supply source makes the method return null.
				long supplySourceId_Id = materialView.MaterialPlanList.FirstOrDefault().SupplySourceId_Id;
				if (supplySourceId_Id == 0L)
				{
					return null;
				}
				FormMetadata supplyManagerMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_SUPPLYMANAGER", true);
				SupplyManagerView supplyManagerView = (SupplyManagerView)MFGDataManagerUtil.LoadDataWithCache(ctx, new object[1] { supplySourceId_Id }, supplyManagerMeta.BusinessInfo.GetDynamicObjectType(), false, null).FirstOrDefault();
				foreach (SupplyManagerView.SUPPLYMANAGEENTRY item in supplyManagerView.SUPPLYMANAGEENTRYList)
				{
					list.Add(item.SupplyOrgId_Id);
				}
			}
			List<object> bomIds = new List<object>();
			IBOGaldeRo iBOGaldeRo = AppServiceContext.GetMFGService<IBOGaldeRo>();
			// For each candidate organization, the demand's BOM is first mapped to the same master
			// in that organization; when that gives 0, GetHightVersionBomKey is asked with
			// auxiliary property 0. Organizations where both give 0 are skipped.
			foreach (long orgIdOfSupply in list)
			{
				long num = 0L;
				if (demandBomId != 0)
				{
					num = GetBomByAllocation(ctx, demandBomId, orgIdOfSupply);
				}
				if (num == 0L)
				{
					num = iBOGaldeRo.GetHightVersionBomKey(ctx, materialView.MsterID, orgIdOfSupply, 0L);
				}
				if (num != 0L)
				{
					bomIds.Add(num);
				}
			}
			FormMetadata bomMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "ENG_BOM", true);
			// Loads the BOM objects for the collected ids; an empty id list is passed straight
			// through.
			return AppServiceContext.ViewService.LoadWithCache(ctx, bomIds.ToArray(), bomMeta.BusinessInfo.GetDynamicObjectType(), false);
		}

		/// <summary>
		/// 根据优先级顺序获取供应组织+BOM
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId"></param>
		/// <param name="entryId"></param>
		/// <returns></returns>
		public IEnumerable<DynamicObject> GetSupplyOrgBomIdByPriority(Context ctx, string formId, long entryId)
		{
			// Reads the source line of a sales order or forecast, builds an ordered list of
			// candidate supply organizations from it, and resolves one BOM per candidate.
			CurContext = ctx;
			List<string> list = new List<string>();
			QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();
			List<long> candidateSupplyOrgIds = new List<long>();
			long[] orgIdsByFuncId = AppServiceContext.OrganizationService.GetOrgIdsByFuncId(ctx, BOSEnums.Enu_OrgFuncs.Factory.ToString("D"));
			FormMetadata formMetadata = AppServiceContext.MetadataService.Load(ctx, "BD_MATERIAL", true) as FormMetadata;
			FormMetadata supplyManagerMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_SUPPLYMANAGER", true) as FormMetadata;
			FormMetadata bomMetadata = AppServiceContext.MetadataService.Load(ctx, "ENG_BOM", true) as FormMetadata;
			long num = 0L;
			long srcBomId = 0L;
			MaterialView materialView = null;
			// Only these two form ids are handled; any other form id leaves the candidate list
			// empty and the BOM load receives no ids.
			switch (formId)
			{
			case "SAL_SaleOrder":
				list.Add("FSupplyOrgId as SupplyOrgId");
				list.Add("FOwnerId as OwnerId");
				list.Add("FStockOrgId as StockOrgId");
				list.Add("FSaleOrgId as SaleOrgId");
				list.Add("FMaterialId as MaterialId");
				list.Add("FBomId as BomId");
				list.Add("FAuxPropId as auxPropId");
				queryBuilderParemeter.FormId = "SAL_SaleOrder";
				queryBuilderParemeter.SelectItems = SelectorItemInfo.CreateItems(list.ToArray());
				// The entry id is formatted into the filter as a number, so only one sales order
				// line is read.
				queryBuilderParemeter.FilterClauseWihtKey = $"FSaleOrderEntry_FEntryId = {entryId}";
				DynamicObject saleOrderInfo = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, queryBuilderParemeter, null).FirstOrDefault();
				if (saleOrderInfo == null)
				{
					return null;
				}
				long supplyOrgId = saleOrderInfo.GetDynamicObjectItemValue("SupplyOrgId", 0L);
				long soOwnerId = saleOrderInfo.GetDynamicObjectItemValue("OwnerId", 0L);
				long soStockOrgId = saleOrderInfo.GetDynamicObjectItemValue("StockOrgId", 0L);
				long soSaleOrgId = saleOrderInfo.GetDynamicObjectItemValue("SaleOrgId", 0L);
				long soMaterialId = saleOrderInfo.GetDynamicObjectItemValue("MaterialId", 0L);
				srcBomId = saleOrderInfo.GetDynamicObjectItemValue("BomId", 0L);
				num = saleOrderInfo.GetDynamicValue<long>("auxPropId", 0L);
				materialView = (MaterialView)MFGDataManagerUtil.LoadDataWithCache(ctx, new object[1] { soMaterialId }, formMetadata.BusinessInfo.GetDynamicObjectType(), false, null).FirstOrDefault();
				long supplySourceId_Id = materialView.MaterialPlanList.FirstOrDefault().SupplySourceId_Id;
				// Sales order priority: supply organization, then owner, then stock organization,
				// each only if it is a factory; then all supply source entries; then the sale
				// organization if it is a factory. The first branch that applies is the only one
				// used.
				if (orgIdsByFuncId.Contains(supplyOrgId))
				{
					candidateSupplyOrgIds.Add(supplyOrgId);
				}
				else if (orgIdsByFuncId.Contains(soOwnerId))
				{
					candidateSupplyOrgIds.Add(soOwnerId);
				}
				else if (orgIdsByFuncId.Contains(soStockOrgId))
				{
					candidateSupplyOrgIds.Add(soStockOrgId);
				}
				else if (supplySourceId_Id > 0)
				{
                    SupplyManagerView soSupplyManagerView = (SupplyManagerView)MFGDataManagerUtil.LoadDataWithCache(ctx, new object[1] { supplySourceId_Id }, supplyManagerMetadata.BusinessInfo.GetDynamicObjectType(), false, null).FirstOrDefault();
                    foreach (SupplyManagerView.SUPPLYMANAGEENTRY supplyManageEntry in soSupplyManagerView.SUPPLYMANAGEENTRYList)
					{
						candidateSupplyOrgIds.Add(supplyManageEntry.SupplyOrgId_Id);
					}
				}
				else if (orgIdsByFuncId.Contains(soSaleOrgId))
				{
					candidateSupplyOrgIds.Add(soSaleOrgId);
				}
				break;
			// Forecast lines add the forecast organization when it is a factory, and then also the
			// line's own supply organization, or failing that the supply source entries, so a
			// forecast may yield two or more candidates.
			case "PLN_FORECAST":
				list.Add("FForeOrgId as ForeOrgId");
				list.Add("FMaterialID as MaterialID");
				list.Add("FBomID as BomID");
				list.Add("FAuxPropId as auxPropId");
				list.Add("FSupplyOrgId as SupplyOrgId");
				queryBuilderParemeter.FormId = "PLN_FORECAST";
				queryBuilderParemeter.SelectItems = SelectorItemInfo.CreateItems(list.ToArray());
				queryBuilderParemeter.FilterClauseWihtKey = $"FEntity_FEntryId = {entryId}";
				DynamicObject forecastInfo = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, queryBuilderParemeter, null).FirstOrDefault();
				if (forecastInfo == null)
				{
					return null;
				}
				long foreOrgId = forecastInfo.GetDynamicObjectItemValue("ForeOrgId", 0L);
				long forecastMaterialId = forecastInfo.GetDynamicObjectItemValue("MaterialID", 0L);
				long forecastSupplyOrgId = forecastInfo.GetDynamicObjectItemValue("SupplyOrgId", 0L);
				srcBomId = forecastInfo.GetDynamicObjectItemValue("BomID", 0L);
				num = forecastInfo.GetDynamicValue<long>("auxPropId", 0L);
				materialView = (MaterialView)MFGDataManagerUtil.LoadDataWithCache(ctx, new object[1] { forecastMaterialId }, formMetadata.BusinessInfo.GetDynamicObjectType(), false, null).FirstOrDefault();
				long supplySourceId_Id_ = materialView.MaterialPlanList.FirstOrDefault().SupplySourceId_Id;
				if (orgIdsByFuncId.Contains(foreOrgId))
				{
					candidateSupplyOrgIds.Add(foreOrgId);
				}
				if (forecastSupplyOrgId > 0)
				{
					candidateSupplyOrgIds.Add(forecastSupplyOrgId);
				}
				else if (supplySourceId_Id_ > 0)
				{
					SupplyManagerView supplyManagerView = (SupplyManagerView)MFGDataManagerUtil.LoadDataWithCache(ctx, new object[1] { supplySourceId_Id_ }, supplyManagerMetadata.BusinessInfo.GetDynamicObjectType(), false, null).FirstOrDefault();
					foreach (SupplyManagerView.SUPPLYMANAGEENTRY item in supplyManagerView.SUPPLYMANAGEENTRYList)
					{
						candidateSupplyOrgIds.Add(item.SupplyOrgId_Id);
					}
				}
				break;
			}

			// Same per-organization resolution as GetSupplyOrgBomId, but the source line's
			// auxiliary property is passed to GetHightVersionBomKey instead of 0.
			List<object> priorityBomIds = new List<object>();
			IBOGaldeRo iBOGaldeRo = AppServiceContext.ENGService.BOGaldeRo;
			foreach (long bomSupplyOrgId in candidateSupplyOrgIds)
			{
				long supplyOrgBomId = 0L;
				if (srcBomId != 0L)
				{
					supplyOrgBomId = GetBomByAllocation(ctx, srcBomId, bomSupplyOrgId);
				}
				if (supplyOrgBomId == 0L)
				{
					supplyOrgBomId = iBOGaldeRo.GetHightVersionBomKey(ctx, materialView.MsterID, bomSupplyOrgId, num);
				}
				if (supplyOrgBomId != 0L)
				{
					priorityBomIds.Add(supplyOrgBomId);
				}
			}
			return AppServiceContext.ViewService.LoadWithCache(ctx, priorityBomIds.ToArray(), bomMetadata.BusinessInfo.GetDynamicObjectType(), false);
		}

		/// <summary>
		/// 构造计划工作台数据源
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="materialIds"></param>
		/// <param name="filterParam"></param>
		/// <returns></returns>
		public IEnumerable<DynamicObject> BuildPlanWorkBenchItems(Context ctx, IEnumerable<long> materialIds, FilterParameter filterParam, string strComputeId)
		{
			// Progress messages and values on this task item report each stage of the build, and
			// its result finally receives the rows.
			TaskProgressItem taskProgress = AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, strComputeId);

			CurContext = ctx;
			_currentDate = AppServiceContext.GetSysDate(ctx);
			// Clearing this field keeps links from a previous build from being reused when no
			// material-only links are found this time.
			curReservelinkWithOutDemand = null;
			List<DynamicObject> list = new List<DynamicObject>();
			taskProgress.Message = string.Format(ResManager.LoadKDString("正在获取预计量", "015094000015694", SubSystemType.MFG));
			taskProgress.ProgressValue = 10;
			// A null result, for example when no organizations resolve, ends the build with an
			// empty list before any reservation data is read.
			DynamicObject curDSData = GetCurDSData(ctx, materialIds, filterParam);
			if (curDSData == null)
			{
				return list;
			}
			taskProgress.Message = string.Format(ResManager.LoadKDString("正在获取预留关系", "015094000017034", SubSystemType.MFG));
			taskProgress.ProgressValue = 60;
			curMrpDSDataView = new MrpCalcBillView((DynamicObject)curDSData);
			// Reference objects are loaded into the MRP data so the view's properties read
			// populated base data.
			AppServiceContext.DBService.LoadReferenceObject(ctx, new DynamicObject[1] { curDSData }, curDSData.DynamicObjectType, false);
			// Each distinct demand source line (form, bill, entry, all trimmed) is asked for its
			// reservation links.
			IEnumerable<OriBillInfo> billInfos = (from p in curMrpDSDataView.DemandDataList
									 select new OriBillInfo(p.RelationFormId_Id.Trim(), p.RelationInterId.Trim(), p.RelationEntryId.Trim())).Distinct(new OriBillCompare());
			FormMetadata formMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "MRP_RESERVELINK", true);
			ReserveDataService reserveDataService = new ReserveDataService(ctx);
			IEnumerable<DynamicObject> reserveLinkByDemand = reserveDataService.GetReserveLinkByDemand(billInfos, formMeta.BusinessInfo);
			taskProgress.Message = string.Format(ResManager.LoadKDString("正在构造展示数据", "015094000017035", SubSystemType.MFG));
			taskProgress.ProgressValue = 80;
			// Starts as an empty list so the later join works when no links exist; otherwise it
			// holds the merged links, one per demand line.
			curReserveLinkItemView = new List<ReserveLinkView>();
			if (!ListUtils.IsEmpty(reserveLinkByDemand))
			{
				curReserveLinkItemView = from e in MergeReserveLink(reserveLinkByDemand)
							 select (ReserveLinkView)e;
			}
			reserveLinkByDemand = null;
			// A second query finds links for these materials that have no demand here; they are
			// merged per source bill and kept for CreatPlanWorkBenchItems.
			reserveLinkByDemand = reserveDataService.GetReserveLinkByMaterialWithoutDemand(materialIds, formMeta.BusinessInfo);
			if (!ListUtils.IsEmpty(reserveLinkByDemand))
			{
				curReservelinkWithOutDemand = (from P in MergeReserveLinkBySrcBill(reserveLinkByDemand)
								select new ReserveLinkView(P)).ToList();
			}
			// The parameter must be read before rows are built, because the MRP supply creator
			// picks its quantity from OpenReserve and the ordering step drops reservations when it
			// is false.
			OpenReserve = MFGServiceFactory.GetService<ICommonService>(ctx).GetSystemProfile(ctx, 0L, "MFG_PLNParam", "IsEnableReserve", false);
			IEnumerable<DynamicObject> source = CreatPlanWorkBenchItems();
			// Rows are grouped by their dimension text so reservation pairing, ordering and the
			// running balance work within one material and dimension combination.
			IEnumerable<IGrouping<string, DynamicObject>> enumerable = source.GroupBy((DynamicObject e) => ((PlanWorkBenchView.DetailEntity)e).DimensionKey);
			foreach (IGrouping<string, DynamicObject> item in enumerable)
			{
				// Ordering first, then the balance pass, because the running inventory depends on
				// the row order.
				IEnumerable<DynamicObject> orderedItems = OrderBenchItemsUpdateQty(item);
				UpdateShowDataQtyField(orderedItems);
				list.AddRange(orderedItems);
			}

			taskProgress.Message = ResManager.LoadKDString("正在处理例外信息。", "015094000027001", SubSystemType.MFG);
			taskProgress.ProgressValue = 85;

			// Exception messages are filled before statuses; both only change rows already in the
			// list.
			FillBillExceptionInfoSingle(ctx, list);
			taskProgress.Message = string.Format(ResManager.LoadKDString("正在获取单据状态", "015094000017036", SubSystemType.MFG));
			taskProgress.ProgressValue = 90;
			FillBillStatus(ctx, list);
			// Loads reference objects for the final rows so base-data fields such as material and
			// organization are populated for display.
			AppServiceContext.DBService.LoadReferenceObject(CurContext, list.ToArray(), PlanWorkDetailEntity.DynamicObjectType, false);
			taskProgress.Result.FuncResult = list;
			return list;
		}

		/// <summary>
		/// 获取当期MRP数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="mtrlIds">物料ID列表</param>
		/// <param name="filterParam">过滤参数</param>
		/// <returns>当期DS数据</returns>
		private DynamicObject GetCurDSData(Context ctx, IEnumerable<long> mtrlIds, FilterParameter filterParam)
		{
			// Supply and demand organizations come from the filter's multi-select rows;
			// SetOrgDefault fills an empty side with all organizations.
			var text = filterParam.CustomFilter.GetDynamicObjectItemValue("SupplyOrg", (DynamicObjectCollection)null);
			var mulOrgRows = filterParam.CustomFilter.GetDynamicObjectItemValue("MulOrg", (DynamicObjectCollection)null);
			IEnumerable<long> supplyOrgIds = from e in text
							 select Convert.ToInt64(e["SupplyOrg_Id"]);
			IEnumerable<long> demandOrgIds = from e in mulOrgRows
							 select Convert.ToInt64(e["MulOrg_Id"]);
			SetOrgDefault(ctx, ref demandOrgIds, ref supplyOrgIds);
			OperateOption showOption = OperateOption.Create();
			// The option asks the MRP data service to include write-off quantities.
			showOption.SetVariableValue("IsShowWriteOffQty", true);
			// When either side still has no organizations, no MRP data is requested and the caller
			// receives null.
			if (ListUtils.IsEmpty(supplyOrgIds) || ListUtils.IsEmpty(demandOrgIds))
			{
				return null;
			}
			IOperationResult operationResult = AppServiceContext.GetMFGService<IMrpDSDataService>().CreateDSData(ctx, mtrlIds, demandOrgIds, supplyOrgIds, showOption);
			return operationResult.FuncResult as DynamicObject;
		}

		/// <summary>
		/// 获取当期BOM按组织分配的分配
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="bomId"></param>
		/// <param name="orgId"></param>
		/// <returns></returns>
		private long GetBomByAllocation(Context ctx, long bomId, long orgId)
		{
			// Returns 0 when the BOM id or organization id is 0, or when no BOM with the same
			// master exists in that organization.
			long num = 0L;
			if (bomId == 0 || orgId == 0)
			{
				return num;
			}
			FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "ENG_BOM", true);
			DynamicObject[] source = AppServiceContext.ViewService.LoadWithCache(ctx, new object[1] { bomId }, formMetadata.BusinessInfo.GetDynamicObjectType(), false);
			BomView bomView = (BomView)(source.FirstOrDefault() as DynamicObject);
			// Looks up the BOM sharing the given BOM's master id within the organization; only the
			// first returned FID is taken.
			string text = $"SELECT FID FROM T_ENG_BOM WHERE FMASTERID = {bomView.MsterID} AND FUSEORGID = {orgId} ";
			using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx, text))
			{
				while (dataReader.Read())
				{
					num = Convert.ToInt64(dataReader[0]);
					break;
				}
			}
			return num;
		}

		/// <summary>
		/// 获取物料BOM码
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="lowBomCode"></param>
		/// <returns></returns>
		private List<object> GetMaterialByBomCode(Context ctx, string lowBomCode)
		{
			List<object> list = new List<object>();
			// The code must be numeric: Convert.ToInt64 throws FormatException otherwise.
			long num = Convert.ToInt64(lowBomCode);
			// Lowest-BOM-code rows are stored per material master, so joining on FMASTERID returns
			// every organization's material id for that master.
			string text = $"select b.FMATERIALID from T_PLN_LOWESTBOMCODE a inner join T_BD_MATERIAL b ON a.FMATERIALID=b.FMASTERID where a.FLOWESTBOMCODE = {num}  ";
			using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx, text))
			{
				while (dataReader.Read())
				{
					list.Add(dataReader[0]);
				}
			}
			return list;
		}

		/// <summary>
		/// 调整类型
		/// </summary>
		public Dictionary<string, string> AdjustEnum
		{
			get
			{
				// Rebuilt whenever the dictionary is null or empty; nine codes are added, each
				// mapped to a localized label.
				if (ListUtils.IsEmpty(_adjustEnum))
				{
					_adjustEnum = new Dictionary<string, string>();
					_adjustEnum.Add("10", ResManager.LoadKDString("部分提前", "015094000003152", SubSystemType.MFG));
					_adjustEnum.Add("11", ResManager.LoadKDString("整单提前", "015094000003324", SubSystemType.MFG));
					_adjustEnum.Add("15", ResManager.LoadKDString("整单延后", "015094000003325", SubSystemType.MFG));
					_adjustEnum.Add("16", ResManager.LoadKDString("部分延后", "015094000003154", SubSystemType.MFG));
					_adjustEnum.Add("20", ResManager.LoadKDString("整单取消", "015094000003326", SubSystemType.MFG));
					_adjustEnum.Add("21", ResManager.LoadKDString("部分取消", "015094000003327", SubSystemType.MFG));
					_adjustEnum.Add("06", ResManager.LoadKDString("过去的开始日期", "015096000003310", SubSystemType.MFG));
					_adjustEnum.Add("07", ResManager.LoadKDString("过去的结束日期", "015096000003311", SubSystemType.MFG));
					_adjustEnum.Add("08", ResManager.LoadKDString("建议推迟交货日期", "015096000003312", SubSystemType.MFG));
				}
				return _adjustEnum;
			}
		}

		/// <summary>
		/// 供应组织维度
		/// </summary>
		public Dictionary<string, string> SupplyDimensionKeys
		{
			get
			{
				// Each key is a display label joined by an underscore to an id, and each value is
				// the source field read for that dimension; BuildInvKey splits the key at the
				// underscore.
				if (_supplyDimensionKeys == null)
				{
					_supplyDimensionKeys = new Dictionary<string, string>();
					_supplyDimensionKeys.Add("MTO_10006", "MtoNo");
					_supplyDimensionKeys.Add($"{ResManager.LoadKDString("批号", "015094000003396", SubSystemType.MFG)}_10004", "Lot_Text");
					_supplyDimensionKeys.Add("BOM_10003", "BomId");
				}
				return _supplyDimensionKeys;
			}
		}

		/// <summary>
		/// 需求组织维度
		/// </summary>
		public Dictionary<string, string> DemandDimensionKeys
		{
			get
			{
				// Same entries as SupplyDimensionKeys, so MRP demand and supply rows read the same
				// MtoNo, Lot_Text and BomId fields.
				if (_demandDimensionKeys == null)
				{
					_demandDimensionKeys = new Dictionary<string, string>();
					_demandDimensionKeys.Add("MTO_10006", "MtoNo");
					_demandDimensionKeys.Add($"{ResManager.LoadKDString("批号", "015094000003396", SubSystemType.MFG)}_10004", "Lot_Text");
					_demandDimensionKeys.Add("BOM_10003", "BomId");
				}
				return _demandDimensionKeys;
			}
		}

		/// <summary>
		/// ReserveLink维度
		/// </summary>
		public Dictionary<string, string> LinkEntryDimensionKeys
		{
			get
			{
				if (_linkEntryDimensionKeys == null)
				{
					// Maps the same labels and ids to the supply-side fields of a reservation link
					// entry.
					_linkEntryDimensionKeys = new Dictionary<string, string>();
					_linkEntryDimensionKeys.Add("MTO_10006", "SupplyMtoNO");
					_linkEntryDimensionKeys.Add($"{ResManager.LoadKDString("批号", "015094000003396", SubSystemType.MFG)}_10004", "SupplyLot_Text");
					_linkEntryDimensionKeys.Add("BOM_10003", "SupplyBomID");
				}
				return _linkEntryDimensionKeys;
			}
		}

		/// <summary>
		/// 维度缓存
		/// </summary>
		private Dictionary<string, string> DimensionCache
		{
			get
			{
				// Created empty on first access and filled by GetAffectPlanDimension.
				if (_dimensionCache == null)
				{
					_dimensionCache = new Dictionary<string, string>();
				}
				return _dimensionCache;
			}
		}

		/// <summary>
		/// 选择的字段
		/// </summary>
		private Dictionary<string, List<string>> SelectedFields
		{
			get
			{
				// For each form: index 0 is the status field, index 1 the entry entity key (empty
				// when status is matched on the bill header), and index 2, present only for plan
				// orders, the release status field.
				if (_selectedFields == null)
				{
					_selectedFields = new Dictionary<string, List<string>>();
					_selectedFields.Add("PRD_MO", new List<string>
					{
						"FDocumentStatus",
						"FTreeEntity"
					});
					_selectedFields.Add("SUB_SUBREQORDER", new List<string>
					{
						"FDocumentStatus",
						"FTreeEntity"
					});
					_selectedFields.Add("PRD_PPBOM", new List<string> { "FDocumentStatus", "FEntity" });
					_selectedFields.Add("SUB_PPBOM", new List<string>
					{
						"FDocumentStatus",
						"FEntity"
					});
					_selectedFields.Add("PUR_PurchaseOrder", new List<string>
					{
						"FDocumentStatus",
						"FPOOrderEntry"
					});
					_selectedFields.Add("PUR_Requisition", new List<string>
					{
						"FDocumentStatus",
						"FEntity"
					});
					// Plan orders leave the entry key empty here because SearchBillStatus groups
					// their lines by each row's own EntryKey.
					_selectedFields.Add("PLN_PLANORDER", new List<string>
					{
						"FDocumentStatus",
						"",
						"FReleaseStatus"
					});
					_selectedFields.Add("SAL_SaleOrder", new List<string>
					{
						"FDocumentStatus",
						"FSaleOrderEntry"
					});
					_selectedFields.Add("PLN_FORECAST", new List<string>
					{
						"FDocumentStatus",
						"FEntity"
					});
					_selectedFields.Add("PRD_FeedMtrl", new List<string>
					{
						"FDocumentStatus",
						"FEntity"
					});
					_selectedFields.Add("PRD_ReturnMtrl", new List<string>
					{
						"FDocumentStatus",
						"FEntity"
					});
					_selectedFields.Add("PLN_REQUIREMENTORDER", new List<string>
					{
						"FDocumentStatus",
						""
					});
					_selectedFields.Add("PLN_RESERVE", new List<string>
					{
						"FDocumentStatus",
						"FEntity"
					});
					_selectedFields.Add("STK_MISCELLANEOUS", new List<string>
					{
						"FDocumentStatus",
						"FEntity"
					});
					_selectedFields.Add("REM_PPBOM", new List<string>
					{
						"FDocumentStatus",
						"FEntity"
					});
					_selectedFields.Add("REM_IndepenReqPlan", new List<string>
					{
						"FDocumentStatus",
						""
					});
					_selectedFields.Add("REM_MixedFlowPlan", new List<string>
					{
						"FDocumentStatus",
						""
					});
					_selectedFields.Add("REM_ProdSubDayPlan", new List<string>
					{
						"FDocumentStatus",
						"FEntity"
					});
				}
				return _selectedFields;
			}
		}

		/// <summary>
		/// 依据预留关系中需求行创建单据行
		/// </summary>
		/// <param name="linkDemandRow"></param>
		/// <returns></returns>
		private PlanWorkBenchView.DetailEntity CreatePlanWorkBenchRowByDemand(ReserveLinkView linkDemandRow)
		{
			// Builds a demand row ("1") from a reservation link's demand side. Inventory and
			// safe-stock demands get the current date and no bill number; all others keep the
			// link's bill number with sequence 0.
			DynamicObject dynamicObject = new DynamicObject(PlanWorkDetailEntity.DynamicObjectType);
			PlanWorkBenchView.DetailEntity detailEntity = new PlanWorkBenchView.DetailEntity(dynamicObject);
			detailEntity.SupplyOrDemand = "1";
			detailEntity.BizDate = linkDemandRow.DemandDate;
			detailEntity.BillFormId_Id = linkDemandRow.DemandFormID_Id;
			detailEntity.BillInterId = linkDemandRow.DemandInterID;
			detailEntity.BillEntryId = linkDemandRow.DemandEntryID;
			if (!linkDemandRow.DemandFormID_Id.Equals("STK_Inventory") && !linkDemandRow.DemandFormID_Id.Equals("BD_SAFESTOCKBILL"))
			{
				detailEntity.BillNo = linkDemandRow.DemandBillNO;
				detailEntity.BillSeqNo = 0L;
			}
			else
			{
				detailEntity.BizDate = _currentDate;
			}
			detailEntity.BizOrgId_Id = linkDemandRow.DemandOrgID_Id;
			detailEntity.Proprity = linkDemandRow.Priority;
			detailEntity.MaterialId_Id = linkDemandRow.Material_Id;
			detailEntity.BaseUnitID_Id = linkDemandRow.BaseDemandUnitId_Id;
			// Supply-side and balance quantities start at 0; demand, need and suggested order
			// quantity all take the link's demand quantity.
			detailEntity.BaseInitInvQty = 0m;
			detailEntity.BaseWillInQty = 0m;
			detailEntity.BaseDemandQty = linkDemandRow.BaseDemandQty;
			detailEntity.BaseNeedQty = linkDemandRow.BaseDemandQty;
			detailEntity.BaseSugOrderQty = linkDemandRow.BaseDemandQty;
			detailEntity.BaseWillInvQty = 0m;
			// Auxiliary property, BOM and MTO number are cleared instead of copied from the link.
			detailEntity.AuxpropId_Id = 0L;
			detailEntity.BomId_Id = 0L;
			detailEntity.MtoNo = "";
			// Returns the underlying object cast to the view; the properties set above were
			// written into it through the wrapper.
			return (PlanWorkBenchView.DetailEntity)dynamicObject;
		}

		/// <summary>
		/// 根据单据需求行
		/// </summary>
		/// <param name="demandRow"></param>
		/// <returns></returns>
		private PlanWorkBenchView.DetailEntity CreatePlanWorkBenchRowByDemand(MrpCalcBillView.DemandData demandRow)
		{
			// Builds a demand row from an MRP demand line, keeping its sequence number, auxiliary
			// property, BOM and MTO number.
			DynamicObject dynamicObject = new DynamicObject(PlanWorkDetailEntity.DynamicObjectType);
			PlanWorkBenchView.DetailEntity detailEntity = new PlanWorkBenchView.DetailEntity(dynamicObject);
			detailEntity.SupplyOrDemand = "1";
			detailEntity.BizDate = demandRow.DemandDate;
			detailEntity.BillFormId_Id = demandRow.RelationFormId_Id;
			detailEntity.BillInterId = demandRow.RelationInterId;
			detailEntity.BillEntryId = demandRow.RelationEntryId;
			if (!demandRow.RelationFormId_Id.Equals("STK_Inventory") && !demandRow.RelationFormId_Id.Equals("BD_SAFESTOCKBILL"))
			{
				detailEntity.BillNo = demandRow.RelationBillNo;
				detailEntity.BillSeqNo = demandRow.RelationEntrySeq;
			}
			else
			{
				detailEntity.BizDate = _currentDate;
			}
			// Plan order demands use the line's organization and the FEntity entry key, so
			// FillBillStatus can look up the plan order's entry; other forms use the demand
			// organization.
			if (demandRow.RelationFormId_Id.Equals("PLN_PLANORDER"))
			{
				detailEntity.EntryKey = "FEntity";
				detailEntity.BizOrgId_Id = demandRow.OrgId_Id;
			}
			else
			{
				detailEntity.BizOrgId_Id = demandRow.DemandOrgId_Id;
			}
			detailEntity.Proprity = demandRow.Priority;
			detailEntity.MaterialId_Id = demandRow.MaterialId_Id;
			detailEntity.BaseUnitID_Id = demandRow.BaseUnitID_Id;
			detailEntity.BaseInitInvQty = 0m;
			detailEntity.BaseWillInQty = 0m;
			detailEntity.BaseDemandQty = demandRow.BaseDemandQty;
			detailEntity.BaseNeedQty = demandRow.BaseDemandQty;
			detailEntity.BaseSugOrderQty = demandRow.BaseDemandQty;
			detailEntity.BaseWillInvQty = 0m;
			detailEntity.AuxpropId_Id = demandRow.AuxPropId_Id;
			detailEntity.BomId_Id = demandRow.BomId_Id;
			detailEntity.MtoNo = demandRow.MtoNo;
			return detailEntity;
		}

		/// <summary>
		/// 依据预留关系的供应创建单据行
		/// </summary>
		/// <param name="supplyRow"></param>
		/// <returns></returns>
		private PlanWorkBenchView.DetailEntity CreatePlanWorkBenchRowBySupply(ReserveLinkView.Entity supplyRow)
		{
			// Builds a supply row ("0") from a reservation link entry. Inventory supplies take the
			// current date and no bill number; others keep the supply date and bill number with
			// sequence 0.
			DynamicObject dynamicObject = new DynamicObject(PlanWorkDetailEntity.DynamicObjectType);
			PlanWorkBenchView.DetailEntity detailEntity = new PlanWorkBenchView.DetailEntity(dynamicObject);
			detailEntity.SupplyOrDemand = "0";
			if (supplyRow.SupplyFormID_Id.Equals("STK_Inventory"))
			{
				detailEntity.BizDate = _currentDate;
			}
			else
			{
				detailEntity.BizDate = supplyRow.SupplyDate;
				detailEntity.BillNo = supplyRow.SupplyBillNO;
				detailEntity.BillSeqNo = 0L;
			}
			detailEntity.BizOrgId_Id = supplyRow.SupplyOrgId_Id;
			detailEntity.BillFormId_Id = supplyRow.SupplyFormID_Id;
			detailEntity.BillInterId = supplyRow.SupplyInterID;
			detailEntity.BillEntryId = supplyRow.SupplyEntryID;
			detailEntity.MaterialId_Id = supplyRow.SupplyMaterialID_Id;
			detailEntity.BaseUnitID_Id = supplyRow.BaseSupplyUnitID_Id;
			detailEntity.BaseInitInvQty = 0m;
			// The reserved supply quantity becomes the incoming quantity; all demand quantities
			// stay 0.
			detailEntity.BaseWillInQty = supplyRow.BaseSupplyQty;
			detailEntity.EntryKey = supplyRow.SupplyEntityKey;
			detailEntity.BaseDemandQty = 0m;
			detailEntity.BaseNeedQty = 0m;
			detailEntity.BaseSugOrderQty = 0m;
			detailEntity.BaseWillInvQty = 0m;
			detailEntity.AuxpropId_Id = supplyRow.SupplyAuxpropID_Id;
			detailEntity.BomId_Id = supplyRow.SupplyBomID_Id;
			detailEntity.MtoNo = supplyRow.SupplyMtoNO;
			return detailEntity;
		}

		/// <summary>
		/// 依据mrp供应行创建单据行
		/// </summary>
		/// <param name="supplyRow"></param>
		/// <returns></returns>
		private PlanWorkBenchView.DetailEntity CreatePlanWorkBenchRowBySupply(MrpCalcBillView.SupplyData supplyRow)
		{
			// Builds a supply row from an MRP supply line; inventory uses the current date, all
			// other forms keep bill number, sequence and supply date.
			DynamicObject dynamicObject = new DynamicObject(PlanWorkDetailEntity.DynamicObjectType);
			PlanWorkBenchView.DetailEntity detailEntity = new PlanWorkBenchView.DetailEntity(dynamicObject);
			detailEntity.SupplyOrDemand = "0";
			if (supplyRow.RelationFormId_Id.Equals("STK_Inventory"))
			{
				detailEntity.BizDate = _currentDate;
			}
			else
			{
				detailEntity.BillNo = supplyRow.RelationBillNo;
				detailEntity.BillSeqNo = supplyRow.RelationEntrySeq;
				detailEntity.BizDate = supplyRow.SupplyDate;
			}
			detailEntity.EntryKey = supplyRow.RelationEntityKey;
			// The business organization depends on the source form: plan orders use their
			// organization, requirement orders (compared ignoring case) the in-stock organization,
			// all others the supply organization.
			if (supplyRow.RelationFormId_Id.Equals("PLN_PLANORDER"))
			{
				detailEntity.BizOrgId_Id = supplyRow.OrgId_Id;
			}
			else if (StringUtils.EqualsIgnoreCase(supplyRow.RelationFormId_Id, "PLN_REQUIREMENTORDER"))
			{
				detailEntity.BizOrgId_Id = supplyRow.InStockOrgId;
			}
			else
			{
				detailEntity.BizOrgId_Id = supplyRow.SupplyOrgId_Id;
			}
			detailEntity.BillFormId_Id = supplyRow.RelationFormId_Id;
			detailEntity.BillInterId = supplyRow.RelationInterId;
			detailEntity.BillEntryId = supplyRow.RelationEntryId;
			detailEntity.MaterialId_Id = supplyRow.MaterialId_Id;
			detailEntity.BaseUnitID_Id = supplyRow.BaseUnitID_Id;
			detailEntity.BaseInitInvQty = 0m;
			// With reservation enabled the row takes BaseSupplyQty; without it, BaseTotalQty.
			detailEntity.BaseWillInQty = OpenReserve ? supplyRow.BaseSupplyQty : supplyRow.BaseTotalQty;
			detailEntity.EntryKey = supplyRow.RelationEntityKey;
			detailEntity.BaseDemandQty = 0m;
			detailEntity.BaseNeedQty = 0m;
			detailEntity.BaseSugOrderQty = 0m;
			detailEntity.BaseWillInvQty = 0m;
			detailEntity.AuxpropId_Id = supplyRow.AuxPropId_Id;
			detailEntity.BomId_Id = supplyRow.BomId_Id;
			detailEntity.MtoNo = supplyRow.MtoNo;
			return detailEntity;
		}

		/// <summary>
		/// 获取物料
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="metadata">物料元数据</param>
		/// <param name="mtrlId">物料ID</param>
		/// <returns>物料ID集合</returns>
		private long LoadMasterId(Context ctx, FormMetadata metadata, long mtrlId)
		{
			// Returns the master id of the material, or 0 when the material cannot be loaded.
			DynamicObject[] source = AppServiceContext.ViewService.LoadWithCache(ctx, new object[1] { mtrlId }, metadata.BusinessInfo.GetDynamicObjectType(), false);
			if (ListUtils.IsEmpty(source))
			{
				return 0L;
			}
			MaterialView materialView = (MaterialView)(source.FirstOrDefault() as DynamicObject);
			return materialView.MsterID;
		}

		/// <summary>
		/// 获取所有的物料基础ID集合
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="metadata">物料元数据</param>
		/// <param name="mtrlId">物料ID</param>
		/// <returns>物料ID集合</returns>
		private List<long> LoadAllBaseKeys(Context ctx, FormMetadata metadata, long mtrlId)
		{
			List<long> list = new List<long>();
			List<SqlParam> baseKeyParams = new List<SqlParam>();
			baseKeyParams.Add(new SqlParam("@FMATERIALID", DbType.Int64, mtrlId));
			// Returns every material id that shares the given material's master id, including the
			// given one.
			string format = "SELECT DISTINCT T0.FMATERIALID FROM T_BD_MATERIAL T0\r\nWHERE EXISTS(SELECT TOP 1 1 FROM T_BD_MATERIAL T1 WHERE T1.FMASTERID = T0.FMASTERID AND T1.FMATERIALID = @FMATERIALID);";
			using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx, format, baseKeyParams))
			{
				while (dataReader.Read())
				{
					list.Add(Convert.ToInt64(dataReader[0]));
				}
				return list;
			}
		}

		/// <summary>
		/// 构造组织+物料+预留类型的key
		/// </summary>
		/// <param name="masterId"></param>
		/// <param name="index"></param>
		/// <param name="reserveType"></param>
		/// <returns></returns>
		private string BuildDictionKey(long masterId, int index, string reserveType)
		{
			// Joins the three parts with underscores; master 100, index 2 and type "1" give
			// "100_2_1".
			return $"{masterId}_{index}_{reserveType}";
		}

		/// <summary>
		/// 设置组织为默认值
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="demandOrgIds"></param>
		/// <param name="supplyOrgIds"></param>
		private void SetOrgDefault(Context ctx, ref IEnumerable<long> demandOrgIds, ref IEnumerable<long> supplyOrgIds)
		{
			// Either side is filled only when empty. An empty demand side gets all approved
			// organizations; an empty supply side reuses that same list, or loads all
			// organizations itself when the demand side was given.
			IEnumerable<long> enumerable = null;
			if (ListUtils.IsEmpty(demandOrgIds))
			{
				demandOrgIds = new List<long>();
				FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "ORG_Organizations", true);
				QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();
				queryBuilderParemeter.FormId = "ORG_Organizations";
				queryBuilderParemeter.FilterClauseWihtKey = "1=1";
				queryBuilderParemeter.IsShowApproved = true;
				enumerable = AppServiceContext.ViewService.Load(ctx, formMetadata.BusinessInfo.GetDynamicObjectType(), queryBuilderParemeter).Select((DynamicObject e) => Convert.ToInt64(e["Id"]));
				demandOrgIds = enumerable;
			}
			if (ListUtils.IsEmpty(supplyOrgIds))
			{
				// Taken only when the demand side was supplied and the supply side was not, so the
				// organization list has not been loaded yet.
				if (ListUtils.IsEmpty(enumerable))
				{
					supplyOrgIds = new List<long>();
					FormMetadata orgMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "ORG_Organizations", true);
					QueryBuilderParemeter orgQuery = new QueryBuilderParemeter();
					orgQuery.FormId = "ORG_Organizations";
					orgQuery.FilterClauseWihtKey = "1=1";
					orgQuery.IsShowApproved = true;
					enumerable = AppServiceContext.ViewService.Load(ctx, orgMetadata.BusinessInfo.GetDynamicObjectType(), orgQuery).Select((DynamicObject e) => Convert.ToInt64(e["Id"]));
				}
				supplyOrgIds = enumerable;
			}
		}

		/// <summary>
		/// 获取调整类型
		/// </summary>
		/// <param name="adjustItem"></param>
		/// <param name="adjustMessage"></param>
		/// <returns></returns>
		private string GetAdjustType(DynamicObject adjustItem, out string adjustMessage)
		{
			// Returns the adjustment code and sets a message; a null item gives two empty strings.
			adjustMessage = string.Empty;
			string result = string.Empty;
			if (adjustItem == null)
			{
				return result;
			}
			MrpCalcBillView.MrpAdjustData mrpAdjustData = (MrpCalcBillView.MrpAdjustData)adjustItem;
			result = mrpAdjustData.AdjType;
			int num = 0;
			// These codes show only their label.
			if (result.Equals("20") || result.Equals("06") || result.Equals("07") || result.Equals("08"))
			{
				adjustMessage = AdjustEnum[mrpAdjustData.AdjType];
			}
			else if (result.Equals("21"))
			{
				// Code 21 shows the adjusted quantity, rounded to 0 decimals, followed by the
				// label.
				adjustMessage = string.Format(ResManager.LoadKDString("数量{0}{1}", "015094000003329", SubSystemType.MFG), Math.Round(mrpAdjustData.BaseAdjQty, num), AdjustEnum[mrpAdjustData.AdjType]);
			}
			else
			{
				// Every other code shows the quantity, the original date, the label, the adjusted
				// days and the new date; it reads Datetime and AdjDatetime through .Value.
				adjustMessage = string.Format(ResManager.LoadKDString("数量{0}从{1}{2}{3}天至{4}", "015094000003330", SubSystemType.MFG), Math.Round(mrpAdjustData.BaseAdjQty, num), mrpAdjustData.Datetime.Value.ToString("yyyy/MM/dd"), AdjustEnum[mrpAdjustData.AdjType], Math.Round((decimal)mrpAdjustData.AdjDays, 0), mrpAdjustData.AdjDatetime.Value.ToString("yyyy/MM/dd"));
			}
			return result;
		}

		/// <summary>
		/// 更新需求、预留、库存数量
		/// </summary>
		/// <param name="showDataVew"></param>
		private void UpdateShowDataQtyField(IEnumerable<DynamicObject> showDataVew)
		{
			if (ListUtils.IsEmpty(showDataVew))
			{
				return;
			}
			// Carries a running balance down the already ordered rows: each row's opening stock is
			// the previous row's closing stock, and closing = opening + incoming - demand. Supply
			// 100 then demands 30 and 80 give closings 100, 70 and -10.
			decimal num = 0m;
			foreach (DynamicObject item in showDataVew)
			{
				item["BaseInitInvQty"] = num;
				item["BaseWillInvQty"] = item.GetDynamicObjectItemValue("BaseInitInvQty", 0m) + item.GetDynamicObjectItemValue("BaseWillInQty", 0m) - item.GetDynamicObjectItemValue("BaseDemandQty", 0m);
				num = item.GetDynamicObjectItemValue("BaseWillInvQty", 0m);
			}
		}

		/// <summary>
		/// 查询供应单据关联的例外信息
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="planWorkShowItems"></param>
		private void FillBillExceptionInfoSingle(Context ctx, List<DynamicObject> planWorkShowItems)
		{
			if (ListUtils.IsEmpty(planWorkShowItems))
			{
				return;
			}
			// Only supply rows ("0") receive exception information.
			List<DynamicObject> list = planWorkShowItems.Where((DynamicObject w) => w.GetDynamicValue<string>("SupplyOrDemand").Equals("0")).ToList();
			if (ListUtils.IsEmpty(list))
			{
				return;
			}
			DataTable dataTable = new DataTable();
			dataTable.Columns.Add("FRELATIONFORMID", typeof(string));
			dataTable.Columns.Add("FRELATIONINTERID", typeof(string));
			dataTable.Columns.Add("FRELATIONENTRYID", typeof(string));
			DataRow dataRow = null;
			// The set keeps one table row per distinct form, bill and entry, so the batch query
			// sends each supply line once.
			HashSet<string> hashSet = new HashSet<string>();
			foreach (DynamicObject item in list)
			{
				string lineFormId = item.GetDynamicValue<string>("BillFormId_Id");
				string lineInterId = item.GetDynamicValue<string>("BillInterId");
				string lineEntryId = item.GetDynamicValue<string>("BillEntryId");
				string billLineKey = string.Format("{0}|{1}|{2}", lineFormId, lineInterId, lineEntryId);
				if (!hashSet.Contains(billLineKey))
				{
					hashSet.Add(billLineKey);
					dataRow = dataTable.NewRow();
					dataRow["FRELATIONFORMID"] = lineFormId;
					dataRow["FRELATIONINTERID"] = lineInterId;
					dataRow["FRELATIONENTRYID"] = lineEntryId;
					dataTable.Rows.Add(dataRow);
				}
			}
			// Each table row becomes a matching condition on T_MRP_EXCEPTIONDATA; the inner join
			// keeps only exceptions that have net adjustment data, and only their entry ids are
			// returned.
			BatchSqlParam batchSqlParam = new BatchSqlParam("T_MRP_EXCEPTIONDATA", dataTable, "");
			batchSqlParam.TableAliases = "E";
			batchSqlParam.AddWhereExpression("FRELATIONFORMID", KDDbType.String, "FRELATIONFORMID", "E");
			batchSqlParam.AddWhereExpression("FRELATIONINTERID", KDDbType.String, "FRELATIONINTERID", "E");
			batchSqlParam.AddWhereExpression("FRELATIONENTRYID", KDDbType.String, "FRELATIONENTRYID", "E");
			batchSqlParam.AddJoinExpression(" INNER JOIN T_MRP_NETADJUSTDATA N ON E.FENTRYID=N.FENTRYID ");
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine(" E.FENTRYID ");
			DynamicObjectCollection dynamicObjectCollection = DBUtils.ExecuteDynamicObject(ctx, batchSqlParam, stringBuilder.ToString(), "");
			if (ListUtils.IsEmpty(dynamicObjectCollection))
			{
				return;
			}
			// The distinct entry ids are loaded as exception entries of the MRP calculation bill,
			// with reference objects, so their adjustment lists and source fields are available.
			object[] entryPkValues = dynamicObjectCollection.Select((DynamicObject s) => s.GetDynamicValue<object>("FENTRYID")).Distinct().ToArray();
			FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_MRPCALCBILL", true);
			EntryEntity entryEntity = formMetadata.BusinessInfo.GetEntryEntity("FExceptionEntity");
			IEnumerable<DynamicObject> source = MFGDataManagerUtil.LoadDataWithCache(ctx, entryPkValues, entryEntity.DynamicObjectType, false, null);
			AppServiceContext.DBService.LoadReferenceObject(ctx, source.ToArray(), entryEntity.DynamicObjectType, true);
			// Exceptions are grouped by trimmed form, bill and entry, matching the trimmed key
			// built for each supply row below.
			Dictionary<string, IGrouping<string, DynamicObject>> dictionary = source.GroupBy(delegate (DynamicObject o)
			{
				MrpCalcBillView.ExceptionData exceptionData = (MrpCalcBillView.ExceptionData)o;
				return $"{exceptionData.RelationFormId_Id.Trim()}|{exceptionData.RelationInterId.Trim()}|{exceptionData.RelationEntryId.Trim()}";
			}).ToDictionary((IGrouping<string, DynamicObject> o) => o.Key);
			foreach (DynamicObject benchRow in list)
			{
				PlanWorkBenchView.DetailEntity detailEntity = (PlanWorkBenchView.DetailEntity)benchRow;
				string key = string.Format("{0}|{1}|{2}", detailEntity.BillFormId_Id.Trim(), detailEntity.BillInterId.Trim(), detailEntity.BillEntryId.Trim());
				if (!dictionary.TryGetValue(key, out IGrouping<string, DynamicObject> value))
				{
					continue;
				}
				string text = string.Empty;
				string exceptionShow = string.Empty;
				List<string> exceptionShows = new List<string>();
				// Only exceptions from the same ComputeId as the group's last entry are shown.
				string lastComputeId = value.Last<DynamicObject>().GetDynamicValue<string>("ComputeId");
				IEnumerable<DynamicObject> computeExceptions = value.Where((DynamicObject w) => w.GetDynamicValue<string>("ComputeId").Equals(lastComputeId)).ToList();
				foreach (MrpCalcBillView.ExceptionData exceptionRow in computeExceptions)
				{
					if (!ListUtils.IsEmpty(exceptionRow.MrpAdjustDataList))
					{
						foreach (MrpCalcBillView.MrpAdjustData adjustRow in exceptionRow.MrpAdjustDataList)
						{
							// Exceptions of the supply-adjust group are described from each
							// adjustment row; other exceptions are described from the exception
							// row itself, once per adjustment row.
							exceptionShow = (exceptionRow.ExceptionType.Equals(Enums.PLN_MrpException.MrpExceptionGroup.KdSupplyAdjust.ToString("d")) ? MFGReportUtil.GetExceptionShowForReport(adjustRow.DataEntity, out text, true) : MFGReportUtil.GetExceptionShowForReport(exceptionRow.DataEntity, out text, false));
							exceptionShows.Add(exceptionShow);
						}
					}
					else
					{
						exceptionShow = MFGReportUtil.GetExceptionShowForReport(exceptionRow.DataEntity, out text, false);
						exceptionShows.Add(exceptionShow);
					}
				}
				// Messages are joined with a full-width semicolon and cut to the first 255
				// characters.
				string joinedExceptionShow = string.Join("；", exceptionShows);
				if (joinedExceptionShow.Length > 255)
				{
					joinedExceptionShow = joinedExceptionShow.Substring(0, 255);
				}
				// The adjustment type shown is the one returned by the last description call.
				detailEntity.AdjustType = text;
				detailEntity.AdjustDetailMessage = joinedExceptionShow;
			}
		}

		/// <summary>
		/// 查询单据状态
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="planWorkShowItems"></param>
		private void FillBillStatus(Context ctx, IEnumerable<DynamicObject> planWorkShowItems)
		{
			// Status is read one source form at a time; forms missing from SelectedFields are
			// skipped and keep no status.
			IEnumerable<IGrouping<string, DynamicObject>> enumerable = planWorkShowItems.GroupBy((DynamicObject o) => ((PlanWorkBenchView.DetailEntity)o).BillFormId_Id);
			foreach (IGrouping<string, DynamicObject> item in enumerable)
			{
				List<string> list = new List<string>();
				if (!SelectedFields.TryGetValue(item.Key, out list))
				{
					continue;
				}
				FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(CurContext, item.Key, true);
				// A null EntryKey becomes an empty string, so plan order lines without an entry
				// key fall into the header-level query in SearchBillStatus.
				List<OriBillInfo> billInfos = (from e in item
							select new OriBillInfo
							{
								FormID = ((PlanWorkBenchView.DetailEntity)e).BillFormId_Id,
								InterID = ((PlanWorkBenchView.DetailEntity)e).BillInterId,
								EntryID = ((PlanWorkBenchView.DetailEntity)e).BillEntryId,
								Entrykey = ((PlanWorkBenchView.DetailEntity)e).EntryKey == null ? "" : ((PlanWorkBenchView.DetailEntity)e).EntryKey
							}).ToList();
				Dictionary<string, DynamicObject> dictionary = SearchBillStatus(formMetadata, billInfos);
				if (ListUtils.IsEmpty(dictionary))
				{
					continue;
				}
				foreach (DynamicObject benchItem in item)
				{
					PlanWorkBenchView.DetailEntity detailEntity = (PlanWorkBenchView.DetailEntity)benchItem;
					// The lookup key mirrors BuildDicKey: bill id, entry id and, only for plan
					// orders with an entry key, that key. Other forms end with an empty third
					// part, matching the empty EntryKey that SearchBillStatus selects for them.
					string key = $"{detailEntity.BillInterId.Trim()}_{detailEntity.BillEntryId.Trim()}_{((!item.Key.Equals("PLN_PLANORDER") || string.IsNullOrWhiteSpace(detailEntity.EntryKey)) ? "" : detailEntity.EntryKey.Trim())}";
					DynamicObject dynamicObject = null;
					if (dictionary.TryGetValue(key, out dynamicObject))
					{
						detailEntity.CurrentBillStatus = dynamicObject["DocumentStatus"].ToString();
						DynamicProperty value = null;
						// When the query returned a sequence, it becomes the row's sequence number
						// and is appended to the bill number, so "MO001" with sequence 3 becomes
						// "MO001/3".
						if (dynamicObject.DynamicObjectType.Properties.TryGetValue("Seq", out value))
						{
							detailEntity.BillSeqNo = Convert.ToInt64(value.GetValue(dynamicObject));
							detailEntity.BillNo = $"{detailEntity.BillNo}/{detailEntity.BillSeqNo}";
						}
						if (item.Key.Equals("PLN_PLANORDER"))
						{
							detailEntity.PlanOrderStatus = dynamicObject["ReleaseStatus"].ToString();
						}
					}
				}
			}
		}

		/// <summary>
		/// 生成计划工作台所有数据源：需求+供应
		/// </summary>
		/// <returns></returns>
		private IEnumerable<DynamicObject> CreatPlanWorkBenchItems()
		{
			// Builds every unsorted row: all MRP demands, then all MRP supplies, then supplies
			// known only from reservation links without demand.
			List<DynamicObject> list = new List<DynamicObject>();
			List<PlanWorkBenchView.DetailEntity> supplyRows = new List<PlanWorkBenchView.DetailEntity>();
			foreach (MrpCalcBillView.DemandData demandData in curMrpDSDataView.DemandDataList)
			{
				PlanWorkBenchView.DetailEntity detailEntity = CreatePlanWorkBenchRowByDemand(demandData);
				// The dimension key is computed right after each row is created, because
				// BuildPlanWorkBenchItems groups rows by it.
				BuildPlanDimensionKey(detailEntity, demandData, 1);
				list.Add(detailEntity);
			}
			foreach (MrpCalcBillView.SupplyData supplyData in curMrpDSDataView.SupplyDataList)
			{
				PlanWorkBenchView.DetailEntity supplyEntity = CreatePlanWorkBenchRowBySupply(supplyData);
				BuildPlanDimensionKey(supplyEntity, supplyData, 2);
				supplyRows.Add(supplyEntity);
				list.Add(supplyEntity);
			}

			if (!ListUtils.IsEmpty(curReservelinkWithOutDemand))
			{
				IEnumerable<ReserveLinkView.Entity> source = from p in curReservelinkWithOutDemand
										select p.EntityList into p
										from c in p
										select c;
				// MRP supply rows are indexed by trimmed form, bill and entry so a link entry can
				// find the supply it reserves.
				var supplyRowsByBill = (from p in supplyRows
					      group p by new BillInfoStruct
					      {
						      SrcFormID_Id = p.BillFormId_Id.StringNullTrim(),
						      SrcInterID = p.BillInterId.StringNullTrim(),
						      SrcEntryId = p.BillEntryId.StringNullTrim()
					      }).ToDictionary(k => k.Key);
				foreach (ReserveLinkView.Entity supplyRow in source)
				{
					PlanWorkBenchView.DetailEntity supplyEntity = null;
					if (!supplyRowsByBill.TryGetValue(new BillInfoStruct
					{
						SrcFormID_Id = supplyRow.SupplyFormID_Id.StringNullTrim(),
						SrcInterID = supplyRow.SupplyInterID.StringNullTrim(),
						SrcEntryId = supplyRow.SupplyEntryID.StringNullTrim()
					}, out IGrouping<BillInfoStruct, PlanWorkBenchView.DetailEntity> sameBillRows))
					{
						// A supply unknown to MRP is built from the reservation and added to the
						// result list as its own row.
						supplyEntity = CreatePlanWorkBenchRowBySupply(supplyRow);
						BuildPlanDimensionKey(supplyEntity, supplyRow, 3);
						list.Add(supplyEntity);
					}
					else
					{
						// When the reserved supply already exists as an MRP row, the reserved
						// quantity is added to the first matching row's incoming quantity instead
						// of adding a new row.
						PlanWorkBenchView.DetailEntity sameBillEntity = sameBillRows.FirstOrDefault();
						sameBillEntity.BaseWillInQty += supplyRow.BaseSupplyQty;
					}
				}
			}
			return list;
		}

		/// <summary>
		/// 排序单据行并更新数量
		/// </summary>
		/// <param name="groupItem"></param>
		/// <returns></returns>
		private IEnumerable<DynamicObject> OrderBenchItemsUpdateQty(IEnumerable<DynamicObject> groupItem)
		{
			// Works on one dimension group. Reserved demands become groups of a demand copy plus
			// its supplies, remaining demands and supplies become single-row groups, and all
			// groups are sorted by date, kind and priority.
			List<DynamicObject> list = new List<DynamicObject>();
			List<PlanWorkBenchShowEntity> showEntities = new List<PlanWorkBenchShowEntity>();
			IEnumerable<DynamicObject> enumerable = groupItem.Where((DynamicObject p) => ((PlanWorkBenchView.DetailEntity)p).SupplyOrDemand.Equals("1"));
			// Without reservation the shared link field is emptied, so no demand is paired in this
			// or any later group of the current build.
			if (!OpenReserve)
			{
				curReserveLinkItemView = new List<ReserveLinkView>();
			}
			// Pairs each demand row with the merged link whose trimmed demand bill, entry and form
			// match.
			var demandReserveJoin = from p in enumerable
										  join o in curReserveLinkItemView on new { InterId = p["BillInterId"].ToString().Trim(), EntryId = p["BillEntryId"].ToString().Trim(), FormId = p["BillFormId_Id"].ToString().Trim() } equals new { InterId = o.DemandInterID.Trim(), EntryId = o.DemandEntryID.Trim(), FormId = o.DemandFormID_Id.Trim() }
										  select new { reserveType = o.ReserveType, demandQty = o.BaseDemandQty, demandItem = o, supplyItem = o.EntityList, benchRowItem = p };
			PlanWorkBenchShowEntity planWorkShowEntity = null;
			// Every row of the group is indexed by bill, entry, form and supply/demand flag, so
			// the supply lookup below finds only supply rows.
			Dictionary<BillInfoStruct, IGrouping<BillInfoStruct, DynamicObject>> dictionary = groupItem.GroupBy(delegate (DynamicObject p)
			{
				BillInfoStruct result = default(BillInfoStruct);
				result.SrcFormID_Id = p["BillFormId_Id"].ToString().Trim();
				result.SrcInterID = p["BillInterId"].ToString().Trim();
				result.SrcEntryId = p["BillEntryId"].ToString().Trim();
				result.commonStrType = p["SupplyOrDemand"].ToString().Trim();
				return result;
			}).ToDictionary((IGrouping<BillInfoStruct, DynamicObject> k) => k.Key);
			IGrouping<BillInfoStruct, DynamicObject> value = null;
			foreach (var item in demandReserveJoin)
			{
				// Links of reserve type "2" are skipped, leaving their demand unpaired.
				if (item.reserveType.Equals("2"))
				{
					continue;
				}
				PlanWorkBenchView.DetailEntity detailEntity = (PlanWorkBenchView.DetailEntity)item.benchRowItem;
				planWorkShowEntity = new PlanWorkBenchShowEntity();
				planWorkShowEntity.ShowType = 0;
				planWorkShowEntity.OrderTime = detailEntity.BizDate;
				// A copy of the demand row shows only the reserved quantity and is flagged
				// reserved; it also takes the link's source bill unless that source is inventory.
				PlanWorkBenchView.DetailEntity showRow = (PlanWorkBenchView.DetailEntity)(DynamicObject)OrmUtils.Clone(item.benchRowItem, false, true);
				showRow.BaseDemandQty = item.demandQty;
				showRow.BaseNeedQty = item.demandQty;
				showRow.BaseSugOrderQty = item.demandQty;
				planWorkShowEntity.Proprity = showRow.Proprity;
				showRow.IsReserved = "1";
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.demandItem.SrcFormID_Id) && !StringUtils.EqualsIgnoreCase(item.demandItem.SrcFormID_Id, "STK_Inventory"))
				{
					showRow.SRCFORMID_Id = item.demandItem.SrcFormID_Id;
					showRow.SRCBILLNO = item.demandItem.SrcBillNo;
					showRow.SRCINTERID = item.demandItem.SrcInterID;
					showRow.SRCENTRYID = item.demandItem.SrcEntryID;
				}
				planWorkShowEntity.BenchGroupItem.Add((DynamicObject)showRow);
				// The original demand row is reduced by the reserved quantity. Demand 100 with 60
				// reserved shows a reserved copy of 60 and leaves 40 for the second loop.
				detailEntity.BaseDemandQty -= item.demandQty;
				foreach (ReserveLinkView.Entity reservedSupply in item.supplyItem)
				{
					PlanWorkBenchView.DetailEntity reservedSupplyEntity = null;
					DynamicObject dynamicObject = null;
					// Each reserved supply is shown as a copy of the matching supply row in the
					// group, or built from the link when the group has none.
					if (!dictionary.TryGetValue(new BillInfoStruct
					{
						SrcFormID_Id = reservedSupply.SupplyFormID_Id.Trim(),
						SrcInterID = reservedSupply.SupplyInterID.Trim(),
						SrcEntryId = reservedSupply.SupplyEntryID.Trim(),
						commonStrType = "0"
					}, out value))
					{
						reservedSupplyEntity = CreatePlanWorkBenchRowBySupply(reservedSupply);
						// A supply built from the link takes the group's dimension key so it stays
						// with this group.
						reservedSupplyEntity.DimensionKey = ((PlanWorkBenchView.DetailEntity)groupItem.FirstOrDefault()).DimensionKey;
					}
					else
					{
						dynamicObject = value.FirstOrDefault();
						reservedSupplyEntity = (PlanWorkBenchView.DetailEntity)(DynamicObject)OrmUtils.Clone(dynamicObject, false, true);
					}
					reservedSupplyEntity.IsReserved = "1";
					// The copied or built supply shows only the quantity reserved for this demand.
					reservedSupplyEntity.BaseWillInQty = reservedSupply.BaseSupplyQty;
					planWorkShowEntity.BenchGroupItem.Add((DynamicObject)reservedSupplyEntity);
				}
				showEntities.Add(planWorkShowEntity);
			}
			// Second pass over the original rows, after reserved demand has been subtracted.
			foreach (DynamicObject groupRow in groupItem)
			{
				PlanWorkBenchView.DetailEntity showRow = (PlanWorkBenchView.DetailEntity)groupRow;
				planWorkShowEntity = new PlanWorkBenchShowEntity();
				planWorkShowEntity.Proprity = showRow.Proprity;
				// A row is considered only when its demand or its incoming quantity is above 0;
				// rows with neither are dropped.
				if (!(showRow.BaseDemandQty <= 0m) || !(showRow.BaseWillInQty <= 0m))
				{
					if (showRow.SupplyOrDemand.Equals("0") && showRow.BaseWillInQty > 0m)
					{
						planWorkShowEntity.ShowType = 2;
						if (showRow.BillFormId_Id.Equals("STK_Inventory"))
						{
							// Inventory supplies get the smallest date so they sort before every
							// dated row in the group.
							planWorkShowEntity.OrderTime = DateTime.MinValue;
						}
						else
						{
							planWorkShowEntity.OrderTime = showRow.BizDate;
						}
						// Unpaired rows are marked not reserved only when reservation is enabled;
						// otherwise every row shows as reserved.
						showRow.IsReserved = (OpenReserve ? "0" : "1");
						planWorkShowEntity.BenchGroupItem.Add((DynamicObject)showRow);
						showEntities.Add(planWorkShowEntity);
					}
					if (showRow.SupplyOrDemand.Equals("1") && showRow.BaseDemandQty > 0m)
					{
						planWorkShowEntity.ShowType = 1;
						planWorkShowEntity.Proprity = showRow.Proprity;
						planWorkShowEntity.OrderTime = showRow.BizDate;
						showRow.IsReserved = (OpenReserve ? "0" : "1");
						planWorkShowEntity.BenchGroupItem.Add((DynamicObject)showRow);
						showEntities.Add(planWorkShowEntity);
					}
				}
			}
			// Groups sort by date, then kind (0 reserved pair, 1 open demand, 2 supply), then
			// priority descending; rows inside a group keep their order, so a reserved demand
			// stays above its supplies.
			foreach (PlanWorkBenchShowEntity showEntity in showEntities.OrderBy((PlanWorkBenchShowEntity e) => e.OrderTime).ThenBy((PlanWorkBenchShowEntity e) => e.ShowType)
					 .ThenByDescending((PlanWorkBenchShowEntity e) => e.Proprity))
			{
				list.AddRange(showEntity.BenchGroupItem);
			}
			return list;
		}

		/// <summary>
		/// 构造维度值
		/// </summary>
		/// <param name="planWorkBenchItem"></param>
		/// <param name="srcBill"></param>
		/// <param name="dataType">1需求，2供应，3ReserveLink的supplyrow</param>
		private void BuildPlanDimensionKey(DynamicObject planWorkBenchItem, DynamicObject srcBill, int dataType)
		{
			// Builds the text that groups rows: material name, number and specification, then the
			// auxiliary property text, then the inventory dimension values.
			PlanWorkBenchView.DetailEntity detailEntity = (PlanWorkBenchView.DetailEntity)planWorkBenchItem;
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			long num = 0L;
			// Type 1 and 2 read MaterialId_Id from MRP lines; type 3 reads SupplyMaterialID_Id
			// from a reservation link entry and uses the link's field map.
			if (dataType == 1)
			{
				num = Convert.ToInt64(srcBill["MaterialId_Id"]);
				dictionary = SupplyDimensionKeys;
			}
			else if (dataType == 2)
			{
				num = Convert.ToInt64(srcBill["MaterialId_Id"]);
				dictionary = DemandDimensionKeys;
			}
			else
			{
				num = Convert.ToInt64(srcBill["SupplyMaterialID_Id"]);
				dictionary = LinkEntryDimensionKeys;
			}
			// Only the listed material fields are loaded, covering the auxiliary and inventory
			// property entries needed to find plan-affecting dimensions.
			BusinessInfo subBusinessInfo = MaterialMeta.BusinessInfo.GetSubBusinessInfo(new List<string>
			{
				"FMATERIALID",
				"FMaterialGroup",
				"FUseOrgId",
				"FDocumentStatus",
				"FForbidStatus",
				"FNumber",
				"FName",
				"FSpecification",
				"FEntityAuxPty",
				"FAuxPropertyId",
				"FEntryID",
				"FIsAffectCost1",
				"FIsAffectPlan1",
				"FIsAffectPrice1",
				"FIsComControl",
				"FIsEnable1",
				"FIsMustInput",
				"FValueSet",
				"FValueType",
				"FEntityInvPty",
				"FEntryID",
				"FInvPtyId",
				"FIsAffectCost",
				"FIsAffectPlan",
				"FIsAffectPrice",
				"FIsEnable"
			});
			// When the material cannot be loaded the row keeps no dimension key.
			DynamicObject dynamicObject = AppServiceContext.ViewService.LoadWithCache(CurContext, new object[1] { num }, subBusinessInfo.GetDynamicObjectType(), false).FirstOrDefault();
			if (dynamicObject == null)
			{
				return;
			}
			MaterialView materialView = (MaterialView)(dynamicObject as DynamicObject);
			// The cached text lists plan-affecting auxiliary property ids in parentheses, followed
			// by plan-affecting inventory property ids separated by underscores.
			string affectPlanDimension = GetAffectPlanDimension(materialView);
			string auxKey = BuildAuxKey(affectPlanDimension, detailEntity);
			string invKey = BuildInvKey(affectPlanDimension, dictionary, srcBill);
			string materialNameText = ResManager.LoadKDString("物料名称:", "015094000020385", SubSystemType.MFG) + (string)materialView.Name;
			string materialNumberText = "/" + ResManager.LoadKDString("物料编码:", "015094000003331", SubSystemType.MFG) + materialView.Number;
			string specificationText = "/" + ResManager.LoadKDString("规格型号:", "015094000018587", SubSystemType.MFG) + (string)materialView.Specification;
			// Rows whose material and plan-affecting values all match get the same text and so
			// fall into one group.
			detailEntity.DimensionKey = $"{materialNameText}{materialNumberText}{specificationText}{auxKey}{invKey}";
		}

        /// <summary>
        /// 构造库存维度
        /// </summary>
        /// <param name="dimensionKey"></param>
        /// <param name="cacheKeys"></param>
        /// <param name="srcBill"></param>
        /// <returns></returns>
        private string BuildInvKey(string dimensionKey, Dictionary<string, string> cacheKeys, DynamicObject srcBill)
		{
			// Keeps the part after the closing parenthesis; "_()" has nothing after it and gives
			// an empty string.
			string text = string.Empty;
			if (dimensionKey.IndexOf(")") + 1 < dimensionKey.Length)
			{
				text = dimensionKey.Substring(dimensionKey.IndexOf(")") + 1);
				foreach (KeyValuePair<string, string> cacheKey in cacheKeys)
				{
					// Each map key is split into label and id. The id inside the text is replaced
					// by "label:value", or by nothing when the source field is empty, and
					// underscores then become slashes. "_10006" with MtoNo X becomes "/MTO:X".
					string[] array = cacheKey.Key.Split(new string[1] { "_" }, StringSplitOptions.RemoveEmptyEntries);
					string value = (!ObjectUtils.IsNullOrEmptyOrWhiteSpace((object)GetShowKey(srcBill[cacheKey.Value])) ? (array[0] + ":" + GetShowKey(srcBill[cacheKey.Value])) : string.Empty);
					text = text.Replace(array[1], value);
				}
			}
			return text.Replace("_", "/");
		}

		/// <summary>
		/// 构造辅助属性
		/// </summary>
		/// <param name="dimensionKey"></param>
		/// <param name="benchDetailView"></param>
		/// <returns></returns>
		private string BuildAuxKey(string dimensionKey, PlanWorkBenchView.DetailEntity benchDetailView)
		{
			string text = string.Empty;
			// The text always starts with "_("; taking from index 1 up to the closing parenthesis
			// keeps "(11,12)" from "_(11,12)_21".
			string auxIdsText = dimensionKey.Substring(1, dimensionKey.IndexOf(")"));
			if (auxIdsText.IndexOf("(") + 1 < auxIdsText.IndexOf(")"))
			{
				// Strips the parentheses, leaving "11,12"; for "()" the check fails and no
				// auxiliary text is built.
				auxIdsText = auxIdsText.Substring(auxIdsText.IndexOf("(") + 1, auxIdsText.IndexOf(")") - 1);
				string[] array = auxIdsText.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
				if (!ListUtils.IsEmpty(array) && benchDetailView.AuxpropId_Id > 0)
				{
					List<long> auxValueIds = new List<long>();
					array.ToList().ForEach(delegate (string o)
					{
						auxValueIds.Add(Convert.ToInt64(o));
					});
					// Auxiliary names are looked up only when the row has an auxiliary property
					// value and the material has plan-affecting auxiliary properties.
					text = AppServiceContext.AuxService.GetAuxName(CurContext, benchDetailView.AuxpropId_Id, auxValueIds);
				}
			}
			if (string.IsNullOrWhiteSpace(text))
			{
				return text;
			}
			return $"{ResManager.LoadKDString("/辅助属性:", "015094000003332", SubSystemType.MFG)}" + text;
		}

		/// <summary>
		/// 物料影响计划的维度
		/// </summary>
		/// <param name="materialItemView"></param>
		/// <returns></returns>
		private string GetAffectPlanDimension(MaterialView materialItemView)
		{
			// Cached by master id, so every organization's copy of the same material shares one
			// result.
			string key = materialItemView.MsterID.ToString();
			string value = string.Empty;
			if (DimensionCache.TryGetValue(key, out value))
			{
				return value;
			}
			IEnumerable<MaterialView.MaterialAuxPty> planAuxPties = materialItemView.MaterialAuxPtyList.Where((MaterialView.MaterialAuxPty e) => e.IsAffectPlan);
			if (!ListUtils.IsEmpty(planAuxPties))
			{
				// Auxiliary property ids 11 and 12 give "_(11,12)"; with none, the text is "_()".
				value = "_(" + string.Join(",", planAuxPties.Select((MaterialView.MaterialAuxPty o) => o.AuxPropertyId_Id)) + ")";
			}
			else
			{
				value = "_()";
			}
			IEnumerable<MaterialView.MaterialInvPty> planInvPties = materialItemView.MaterialInvPtyList.Where((MaterialView.MaterialInvPty e) => e.IsAffectPlan);
			if (!ListUtils.IsEmpty(planInvPties))
			{
				// Inventory property ids 21 and 22 are appended as "_21_22", giving for example
				// "_(11,12)_21_22".
				value = value + "_" + string.Join("_", planInvPties.Select((MaterialView.MaterialInvPty o) => o.InvPtyId_Id));
			}
			DimensionCache.Add(key, value);
			return value;
		}

		/// <summary>
		/// 创建临时表
		/// </summary>
		/// <param name="tempTableName"></param>
		/// <param name="isPkTypeInt"></param>
		/// <returns></returns>
		private DataTable CreateMemTable(string tempTableName, bool isPkTypeInt = false)
		{
			// Columns match the session table created by SearchBillStatus; the id columns are int
			// or string to match that table.
			DataTable dataTable = new DataTable(tempTableName);
			Type type = typeof(string);
			if (isPkTypeInt)
			{
				type = typeof(int);
			}
			DataColumn column = new DataColumn("FFormId", typeof(string));
			dataTable.Columns.Add(column);
			column = new DataColumn("FInterId", type);
			dataTable.Columns.Add(column);
			column = new DataColumn("FEntryId", type);
			dataTable.Columns.Add(column);
			column = new DataColumn("FPriority", typeof(int));
			dataTable.Columns.Add(column);
			return dataTable;
		}

		/// <summary>
		/// 查找单据的节点对象
		/// </summary>
		/// <param name="formMeta"></param>
		/// <param name="billInfos"></param>
		/// <returns></returns>
		private Dictionary<string, DynamicObject> SearchBillStatus(FormMetadata formMeta, IEnumerable<OriBillInfo> billInfos)
		{
			QueryBuilderParemeter queryBuilderParemeter = null;
			IEnumerable<DynamicObject> dy = null;
			// The key type of the form's first entity decides between a varchar and an int session
			// table.
			bool pkTypeIsString = formMeta.BusinessInfo.Entrys[0].PkFieldType.Equals(typeof(string));
			// The session scope is disposed in the finally block even when a query fails.
			SessionScope sessionScope = new SessionScope();
			try
			{
				string templateTableSql = string.Empty;
				string text = string.Empty;
				DataTable dataTable = null;
				// CreateSessionTemplateTable returns the actual table name, which the in-memory
				// table and the later joins use.
				if (pkTypeIsString)
				{
					templateTableSql = "(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36),FPriority Int);";
					text = DBUtils.CreateSessionTemplateTable(CurContext, "TM_PLN_BILLPRIORITY", templateTableSql);
					dataTable = CreateMemTable(text);
				}
				else
				{
					templateTableSql = "(FFormId varchar(36), FInterId  int, FEntryId int,FPriority int);";
					text = DBUtils.CreateSessionTemplateTable(CurContext, "TM_PLN_BILLPRIORITY_INT", templateTableSql);
					dataTable = CreateMemTable(text, isPkTypeInt: true);
				}
				foreach (OriBillInfo billInfo in billInfos)
				{
					DataRow dataRow = dataTable.NewRow();
					if (!pkTypeIsString)
					{
						dataRow["FFormId"] = billInfo.FormID;
						dataRow["FInterId"] = Convert.ToInt64(billInfo.InterID);
						// In the int table an empty entry id is stored as 0.
						dataRow["FEntryId"] = (string.IsNullOrWhiteSpace(billInfo.EntryID) ? 0 : Convert.ToInt64(billInfo.EntryID));
						dataRow["FPriority"] = 0;
					}
					else
					{
						dataRow["FFormId"] = billInfo.FormID;
						dataRow["FInterId"] = billInfo.InterID;
						dataRow["FEntryId"] = billInfo.EntryID;
						dataRow["FPriority"] = "0";
					}
					dataTable.Rows.Add(dataRow);
				}
				// Rows are bulk inserted and indexed only when there is at least one line.
				if (dataTable.Rows.Count > 0)
				{
					DBUtils.BulkInserts(CurContext, dataTable);
					AppServiceContext.DbUtils.BuildTemplateTableIndexSql(CurContext, text, "FEntryId,FInterId,FFormId", "IDX_TM_PLN_BILLPRIORITY_INTERID");
				}
				string id = formMeta.BusinessInfo.GetForm().Id;
				// The form must be a key of SelectedFields; FillBillStatus calls only for forms
				// that are.
				List<string> list = SelectedFields[id];
				Entity entity = null;
				string entryIdField = string.Empty;
				string seqField = string.Empty;
				// With an entry entity, the entry id and sequence fields are named from the entity
				// key and its key and sequence field names.
				if (!string.IsNullOrWhiteSpace(list[1]))
				{
					entity = formMeta.BusinessInfo.GetEntity(list[1]);
					entryIdField = $"{entity.Key}_{entity.EntryPkFieldName}";
					seqField = $"{entity.Key}_{entity.SeqFieldKey}";
				}
				// Forms other than plan orders use one query: joined on entry id when an entry
				// entity is configured, otherwise on the header FID with an empty EntryId.
				if (!id.Equals("PLN_PLANORDER"))
				{
					queryBuilderParemeter = new QueryBuilderParemeter();
					queryBuilderParemeter.FormId = id;
					queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo("FID as Id"));
					queryBuilderParemeter.SelectItems.Add(new SelectorConstItemInfo("'' as EntryKey"));
					queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo($"{list[0]} as DocumentStatus"));
					if (!string.IsNullOrWhiteSpace(list[1]))
					{
						queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo($"{entryIdField} as EntryId"));
						queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo($"{seqField} as Seq"));
						queryBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription
						{
							TableName = text,
							TableNameAs = "G0",
							FieldName = "FEntryId",
							ScourceKey = entryIdField
						});
					}
					else
					{
						queryBuilderParemeter.SelectItems.Add(new SelectorConstItemInfo("'' as EntryId"));
						queryBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription
						{
							TableName = text,
							TableNameAs = "G0",
							FieldName = "FInterId",
							ScourceKey = "FID"
						});
					}
					dy = AppServiceContext.QueryService.GetDynamicObjectCollection(CurContext, queryBuilderParemeter, null);
				}
				else
				{
					// Plan order lines are grouped by EntryKey and queried once per key, each
					// returning that key so BuildDicKey can tell entries of different entities
					// apart.
					List<DynamicObject> queriedRows = new List<DynamicObject>();
					IEnumerable<IGrouping<string, OriBillInfo>> enumerable = from e in billInfos
												 group e by e.Entrykey;
					foreach (IGrouping<string, OriBillInfo> item in enumerable)
					{
						queryBuilderParemeter = new QueryBuilderParemeter();
						queryBuilderParemeter.FormId = id;
						if (!string.IsNullOrWhiteSpace(item.Key))
						{
							entity = formMeta.BusinessInfo.GetEntity(item.Key);
							entryIdField = $"{entity.Key}_{entity.EntryPkFieldName}";
							seqField = $"{entity.Key}_{entity.SeqFieldKey}";
							queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo($"{entryIdField} as EntryId"));
							queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo($"{seqField} as Seq"));
							queryBuilderParemeter.SelectItems.Add(new SelectorConstItemInfo($"'{entity.Key}' as EntryKey"));
							queryBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription
							{
								TableName = text,
								TableNameAs = "G0",
								FieldName = "FEntryId",
								ScourceKey = entryIdField
							});
						}
						else
						{
							queryBuilderParemeter.SelectItems.Add(new SelectorConstItemInfo("'' as EntryId"));
							queryBuilderParemeter.SelectItems.Add(new SelectorConstItemInfo("'' as EntryKey"));
							queryBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription
							{
								TableName = text,
								TableNameAs = "G0",
								FieldName = "FInterId",
								ScourceKey = "FID"
							});
						}
						queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo("FID as Id"));
						queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo($"{list[0]} as DocumentStatus"));
						queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo($"{list[2]} as ReleaseStatus"));
						dy = AppServiceContext.QueryService.GetDynamicObjectCollection(CurContext, queryBuilderParemeter, null);
						queriedRows.AddRange(dy);
					}
					dy = queriedRows;
				}
				// The session table is dropped after the queries finish.
				DBUtils.DropSessionTemplateTable(CurContext, text);
			}
			finally
			{
				sessionScope?.Dispose();
			}
			// Rows are keyed by BuildDicKey; when two rows share a key, the first is kept.
			Dictionary<string, DynamicObject> dictionary = new Dictionary<string, DynamicObject>();
			foreach (DynamicObject statusRow in dy)
			{
				string statusKey = BuildDicKey(statusRow);
				if (!dictionary.Keys.Contains(statusKey))
				{
					dictionary.Add(statusKey, statusRow);
				}
			}
			return dictionary;
		}

		/// <summary>
		/// 获取编码
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		private string GetShowKey(object item)
		{
			// Base-data objects show their Number; other values show their text, and null or blank
			// values give an empty string.
			string result = string.Empty;
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(item))
			{
				return result;
			}
			if (item is DynamicObject)
			{
				result = ((object)((DynamicObject)item)["Number"]).ToString();
			}
			else
			{
				result = item.ToString();
			}
			return result;
		}

		/// <summary>
		/// 合并预留关系的多行记录：根据需求的实体+ItemId
		/// </summary>
		/// <param name="reserveLinkItems"></param>
		private IEnumerable<DynamicObject> MergeReserveLink(IEnumerable<DynamicObject> reserveLinkItems)
		{
			List<DynamicObject> list = new List<DynamicObject>();
			// Entry primary keys are set first so merged links keep their entry ids.
			SetRlEntryPkId(reserveLinkItems);
			// Links are grouped by demand form, bill and entry; a single link is kept as is,
			// several are merged by ReserveLinkExtend.MegerReserveLink and the overflow list it
			// returns is discarded.
			var enumerable = reserveLinkItems.GroupBy((DynamicObject p) => new { FormId = ((ReserveLinkView)p).DemandFormID_Id, InterId = ((ReserveLinkView)p).DemandInterID, EntryId = ((ReserveLinkView)p).DemandEntryID });
			foreach (var item in enumerable)
			{
				if (!ListUtils.IsEmpty(item))
				{
					if (item.Count() == 1)
					{
						list.Add(item.FirstOrDefault());
						continue;
					}
					List<DynamicObject> listOverLink = new List<DynamicObject>();
					DynamicObject mergedLink = ReserveLinkExtend.MegerReserveLink(item, out listOverLink, true);
					list.Add(mergedLink);
				}
			}
			return list;
		}

		/// <summary>
		/// 合并预留关系的多行记录：根据供应的实体+ItemId
		/// </summary>
		/// <param name="reserveLinkItems"></param>
		private IEnumerable<DynamicObject> MergeReserveLinkBySrcBill(IEnumerable<DynamicObject> reserveLinkItems)
		{
			List<DynamicObject> list = new List<DynamicObject>();
			SetRlEntryPkId(reserveLinkItems);
			// Same merge as MergeReserveLink, but grouped by the source form, bill and entry
			// instead of the demand.
			var enumerable = reserveLinkItems.GroupBy((DynamicObject p) => new { FormId = ((ReserveLinkView)p).SrcFormID_Id, InterId = ((ReserveLinkView)p).SrcInterID, EntryId = ((ReserveLinkView)p).SrcEntryID });
			foreach (var item in enumerable)
			{
				if (!ListUtils.IsEmpty(item))
				{
					if (item.Count() == 1)
					{
						list.Add(item.FirstOrDefault());
						continue;
					}
					List<DynamicObject> listOverLink = new List<DynamicObject>();
					DynamicObject mergedSrcLink = ReserveLinkExtend.MegerReserveLink(item, out listOverLink, true);
					list.Add(mergedSrcLink);
				}
			}
			return list;
		}

		/// <summary>
		/// 构造筛查的key
		/// </summary>
		/// <param name="rowItem"></param>
		/// <returns></returns>
		private string BuildDicKey(DynamicObject rowItem)
		{
			// Builds "Id_EntryId_EntryKey" from trimmed values, with empty parts for null or blank
			// ones; "1001_2002_" or "1001_2002_FEntity".
			string interIdText = (ObjectUtils.IsNullOrEmptyOrWhiteSpace(rowItem["Id"]) ? string.Empty : rowItem["Id"].ToString().Trim());
			string entryIdText = (ObjectUtils.IsNullOrEmptyOrWhiteSpace(rowItem["EntryId"]) ? string.Empty : rowItem["EntryId"].ToString().Trim());
			string entryKeyText = (ObjectUtils.IsNullOrEmptyOrWhiteSpace(rowItem["EntryKey"]) ? string.Empty : rowItem["EntryKey"].ToString().Trim());
			return $"{interIdText}_{entryIdText}_{entryKeyText}";
		}

		/// <summary>
		/// 设置ReserveLink的预留单据行的主键
		/// </summary>
		/// <param name="reserveLinkItems"></param>
		private void SetRlEntryPkId(IEnumerable<DynamicObject> reserveLinkItems)
		{
			// Writes each link entry's Id as text into EntryPkId, changing the passed link objects
			// in place.
			foreach (DynamicObject reserveLinkItem in reserveLinkItems)
			{
				MrpReserveLinkView mrpReserveLinkView = (MrpReserveLinkView)reserveLinkItem;
				foreach (MrpReserveLinkView.Entity entity in mrpReserveLinkView.EntityList)
				{
					entity.EntryPkId = entity.Id.ToString();
				}
			}
		}
	}
}
