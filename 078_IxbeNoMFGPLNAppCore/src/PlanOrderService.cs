/*
 * Saves plan orders by building or refreshing their planning BOM child rows and co-product rows
 * before the rows get keys and loaded references. For each order, SetPlanOrder reads the loss
 * formula of its supply org once and passes it to CreatePlBom. CreatePlBom uses the release type,
 * the BOM id and the header columns that are dirty to decide whether to clear the rows, rebuild
 * them or patch them. A rebuild builds a source row from a work calendar and a need date shifted
 * by the lead time, then runs a forward BOM expansion. HandleScrapRate adjusts the scrap
 * quantities, and CreatePlBomRow maps each non-root expansion row into a PLBOMENTRY. GetDemandData
 * realigns child demand dates on the calendar, and the other public methods are standalone
 * lookups.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Drivers;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.BomExpand;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanOrderBillView;
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView;

namespace IxbeNo.MFG.PLN.App.Core
{
	/// <summary>
	/// 计划订单Service接口
	/// </summary>
	public class PlanOrderService : IPlanOrderService
	{
		/// <summary>
		/// 计划订单保存
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="planOrders">保存的数据包</param>
		/// <returns>处理后的计划订单数据包</returns>
		public List<DynamicObject> SetPlanOrder(Context ctx, List<DynamicObject> planOrders)
		{
			// An empty input list returns null rather than an empty list, so callers must test for
			// null.
			if (ListUtils.IsEmpty(planOrders))
			{
				return null;
			}
			List<DynamicObject> result = new List<DynamicObject>();

			// The field map is loaded once per call and shared by every order in the batch, so
			// every expansion row is mapped with the same handles in CreatePlBomRow.
			DynamicObject dataMapInfo = MFGBillFieldLinkUtil.LoadDataMapObject(ctx, "MFG_BILLFIELDLINK", MFGDataMapIdConst.T_MFG_BILLLINK.BillId_PLN_PLBOM_SAVE);//参阅 sql脚本 加载字段映射实体

			List<FieldMapHandle> lstFieldMaphandle = MFGBillFieldLinkUtil.GetFieldMappingHandle(ctx, dataMapInfo);//预处理数据映射信息

			// Caches the loss formula per supply org, so the system profile is read once for each
			// distinct org. For example, five orders spread over two orgs cause two profile reads.
			Dictionary<long, Enu_ScrapRateType> dicLossFormulas = new Dictionary<long, Enu_ScrapRateType>();

			foreach (var planOrderItem in planOrders)
			{
				var v = (PlanOrderBillView)planOrderItem;

				Enu_ScrapRateType lossFormula;

				if (!dicLossFormulas.TryGetValue(v.SupplyOrgId_Id, out lossFormula))
				{
					// The LossFormula parameter defaults to 1 and is cast to Enu_ScrapRateType.
					// HandleScrapRate uses it to choose the formula for rows whose parent is a
					// skip-coded item.
					lossFormula = (Enu_ScrapRateType)AppServiceContext.GetMFGService<ICommonService>()
						.GetSystemProfile<int>(ctx, v.SupplyOrgId_Id, "MFG_EngParameter", "LossFormula", 1);

					dicLossFormulas[v.SupplyOrgId_Id] = lossFormula;
				}

				// Orders with DataSource "6" bypass planning BOM handling entirely and are only
				// relabelled as "3". Every other order goes through CreatePlBom.
				if (v.DataSource == "6")
				{
					v.DataSource = "3";
				}
				else
				{
					// This overload leaves isDeleteSkip at its default of true, so skip-coded
					// child rows are dropped from the expansion before rows are created.
					CreatePlBom(ctx, planOrderItem, lstFieldMaphandle, lossFormula);
				}
				result.Add(planOrderItem);
			}
			// Runs once over the whole batch using the type of the first order, so every order in
			// the list is expected to share one DynamicObjectType.
			AppServiceContext.DBService.AutoSetPrimaryKey(ctx, result.ToArray(), planOrders.First().DynamicObjectType);//无法识别引用对象属性则调用该方法处理(不含子实体表信息)
			// Called after the keys are assigned, so the returned orders, including any newly
			// created child rows, carry their resolved referenced objects.
			AppServiceContext.DBService.LoadReferenceObject(ctx, result.ToArray(), planOrders.First().DynamicObjectType, true);//加载单据引用属性到动态对象

			return result;
		}
		/// <summary>
		/// 计划订单保存
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="planOrders">保存的数据包</param>
		/// <param name="isDeleteSkip">是否删除跳层子项</param>
		/// <returns>处理后的计划订单数据包</returns>
		public List<DynamicObject> SetPlanOrder(Context ctx, List<DynamicObject> planOrders, bool isDeleteSkip)
		{
			if (ListUtils.IsEmpty(planOrders))
			{
				return null;
			}
			List<DynamicObject> result = new List<DynamicObject>();

			DynamicObject dataMapInfo = MFGBillFieldLinkUtil.LoadDataMapObject(ctx, "MFG_BILLFIELDLINK", MFGDataMapIdConst.T_MFG_BILLLINK.BillId_PLN_PLBOM_SAVE);//参阅 sql脚本 加载字段映射实体

			List<FieldMapHandle> lstFieldMaphandle = MFGBillFieldLinkUtil.GetFieldMappingHandle(ctx, dataMapInfo);//预处理数据映射信息

			Dictionary<long, Enu_ScrapRateType> dicLossFormulas = new Dictionary<long, Enu_ScrapRateType>();

			foreach (var planOrderItem in planOrders)
			{
				var v = (PlanOrderBillView)planOrderItem;

				Enu_ScrapRateType lossFormula;

				if (!dicLossFormulas.TryGetValue(v.SupplyOrgId_Id, out lossFormula))
				{
					lossFormula = (Enu_ScrapRateType)AppServiceContext.GetMFGService<ICommonService>()
						.GetSystemProfile<int>(ctx, v.SupplyOrgId_Id, "MFG_EngParameter", "LossFormula", 1);

					dicLossFormulas[v.SupplyOrgId_Id] = lossFormula;
				}

				if (v.DataSource == "6")
				{
					v.DataSource = "3";
				}
				else
				{
					// Same flow as the other overload, except that the caller's isDeleteSkip is
					// passed through. When it is false, skip-coded rows from the expansion stay in
					// the planning BOM.
					CreatePlBom(ctx, planOrderItem, lstFieldMaphandle, lossFormula, isDeleteSkip);
				}
				result.Add(planOrderItem);
			}
			AppServiceContext.DBService.AutoSetPrimaryKey(ctx, result.ToArray(), planOrders.First().DynamicObjectType);//无法识别引用对象属性则调用该方法处理(不含子实体表信息)
			AppServiceContext.DBService.LoadReferenceObject(ctx, result.ToArray(), planOrders.First().DynamicObjectType, true);//加载单据引用属性到动态对象

			return result;
		}
		/// <summary>
		/// 创建计划BOM
		/// </summary>
		/// <param name="planOrderView"></param>
		private void CreatePlBom(Context ctx, DynamicObject planOrderItem, List<FieldMapHandle> lstFieldMaphandle, Enu_ScrapRateType lossFormula, bool isDeleteSkip = true)
		{
			// Ends in one of three outcomes: rows are cleared, rows are rebuilt from a fresh
			// expansion, or the existing rows are patched.
			PlanOrderBillView planOrderView = (PlanOrderBillView)planOrderItem;
			// For release type "3", or when no BOM is chosen, nothing is expanded. This branch
			// only decides how much of the existing rows survive.
			if (planOrderView.ReleaseType.Equals("3") || planOrderView.BomId_Id == 0)//投放类型为3或没有选用BOM的计划订单，不展开计划BOM
			{
				var hasBomMtrl = false;
				if (planOrderView.PLBOMENTRYList.Count > 0)
				{
					// hasBomMtrl becomes true when any child material's use org differs from the
					// order's supply org. An empty list leaves it false.
					hasBomMtrl = planOrderView.PLBOMENTRYList.Any(x => !x.MaterialIdChild.UseOrgId_Id.Equals(planOrderView.SupplyOrgId_Id));
				}
				// 计划BOM中存在非供应组织的物料时，直接清空
				var dyUserParam = AppServiceContext.ParagaldeRo.TryGetUserParam(ctx, "PLN_PLANORDER", "PLN_PlanOrderParam");
				// A missing user parameter object counts as BomIsNull being false.
				var dynamicUserParam = !ObjectUtils.IsNullOrEmpty(dyUserParam) && Convert.ToBoolean(dyUserParam["BomIsNull"]);

				// Rows are kept selectively only when all child materials belong to the supply
				// org, BomIsNull is on and the release type is "1", "2" or "4". In every other
				// case both the BOM and the co-product collections are cleared below.
				if (!hasBomMtrl)
				{
					if (dynamicUserParam)
					{
						if (planOrderView.ReleaseType.Equals("1") || planOrderView.ReleaseType.Equals("2") || planOrderView.ReleaseType.Equals("4"))
						{
							// Collects only rows with a BOMEntryID above zero, which are rows that
							// came from a BOM entry. Rows without one stay, and co-product rows
							// are not touched on this path.
							List<DynamicObject> lstBomEntryId = new List<DynamicObject>();
							foreach (PLBOMENTRY item in planOrderView.PLBOMENTRYList)
							{
								if (item.BOMEntryID > 0)
								{
									lstBomEntryId.Add(item);
								}
							}
							// When no row came from a BOM entry, nothing is removed and the method
							// returns with the rows as they were.
							if (ListUtils.IsEmpty(lstBomEntryId))
							{
								return;
							}
							// The rows are removed from a separate list, because removing them
							// while looping over PLBOMENTRYList itself would break that
							// enumeration.
							lstBomEntryId.ForEach(x =>
							{
								planOrderView.PLBOMENTRYList.Remove((PLBOMENTRY)x);
							});
							return;
						}
					}
				}
				planOrderView.PLBOMENTRYList.Clear();
				planOrderView.PLCOBYENTRYList.Clear();
				return;
			}

			//判断单据变更的字段
			var saveDataset = MFGDataManagerUtil.GetSaveDataSet(ctx, new List<DynamicObject>() { planOrderItem }, planOrderItem.DynamicObjectType, true);
			var dirtyValue = saveDataset.Tables["T_PLN_PLANORDER"].SaveRows.FirstOrDefault().DirtyValues;
			// Column names are compared in upper case, so "FBomId" matches the reported column
			// "FBOMID".
			bool hasBomModified = dirtyValue.Any(e => e.Column.Name.Equals("FBomId".ToUpperInvariant()));

			// Only a change of FDocumentStatus to "Z" counts. A change to any other status does
			// not trigger a rebuild.
			bool hasStatusModified = dirtyValue.Any(e => e.Column.Name.Equals("FDocumentStatus".ToUpperInvariant()) && e.Value.ToString().Equals("Z"));

			bool hasMtoNoModified = dirtyValue.Any(e => e.Column.Name.Equals("FMtoNo".ToUpperInvariant()));

			bool hasNoModified = dirtyValue.Any(e => e.Column.Name.Equals("FBillNo".ToUpperInvariant()));

			// Rebuilds when the BOM changed, when the status became "Z", or when there are no
			// child rows yet. For example, an order saved with an empty planning BOM is always
			// expanded here.
			if (hasBomModified || hasStatusModified || planOrderView.PLBOMENTRYList.Count == 0)
			{
				// Writes a log entry only for a BOM change on an order whose bill number did not
				// change in the same save and whose status is not "Z".
				if (hasBomModified && !hasNoModified && planOrderView.DocumentStatus != "Z")//BOM版本更改，生成新的BOM记录日志
				{
					List<LogObject> logObjects = new List<LogObject>();
					String description = string.Format("计划订单{0}主产品BOM版本改变，保存更新计划BOM成功！", planOrderView.BillNo);
					LogObject userInfoLogObj = new LogObject
					{
						EncodeId = planOrderView.BillNo,//编码
						BizOrgId = planOrderView.SupplyOrgId_Id,//组织
						SubSystemId = "PLN",//所属系统
						Description = description,
						Environment = OperatingEnvironment.BackSchedule,
						OperateName = "计划订单保存",
						ObjectTypeId = "PLN_PLANORDER"
					};
					logObjects.Add(userInfoLogObj);
					ILogService logService = ServiceFactory.GetLogService(ctx);
					logService.BatchWriteLog(ctx, logObjects);
				}
				// Co-product rows are cleared together with the BOM rows. CreatePLCopyRow
				// regenerates them from the chosen BOM's co-products.
				planOrderView.PLBOMENTRYList.Clear();
				planOrderView.PLCOBYENTRYList.Clear();
				CreatePlBomRow(ctx, planOrderView, lstFieldMaphandle, lossFormula, isDeleteSkip);
				// The firm start date is read from the raw property. It selects which co-products
				// are effective.
				CreatePLCopyRow(ctx, planOrderView, Convert.ToDateTime(planOrderItem["FirmStartDate"]));
				return;
			}

			// When only the MTO number changed, the existing rows are kept. Rows whose material
			// plan policy id is 40044 or 40046 take the new header MTO number, and all other rows
			// keep theirs.
			if (hasMtoNoModified)
			{
				#region 按计划策略同步计划BOM行的计划跟踪号

				foreach (PLBOMENTRY item in planOrderView.PLBOMENTRYList)
				{
					DynamicObject material = item.MaterialIdChild;
					// Takes the first MaterialPlan entry of the child material, so the plan
					// sub-entity has to be loaded on each row's material.
					DynamicObject materialPlan = material.GetDynamicObjectItemValue<DynamicObjectCollection>("MaterialPlan", null).First();
					long MfgPolicyId = materialPlan.GetDynamicObjectItemValue<long>("MfgPolicyId_Id", 0);
					if (MfgPolicyId == 40044 || MfgPolicyId == 40046)
					{
						// The value comes from the dirty FMtoNo entry, which is the header value
						// being saved.
						string mtoNo = dirtyValue.Where(e => e.Column.Name.Equals("FMtoNo".ToUpperInvariant())).Select(d => Convert.ToString(d.Value)).FirstOrDefault<string>();
						item.MTONo = mtoNo;
					}
				}
				#endregion
			}
			// Reached only on the patch path, with or without an MTO change, and recomputes the
			// replace groups of the existing rows. The rebuild path returns before this line.
			CreatePlBomUtil.SetReplaceGroup(planOrderView.PLBOMENTRYList);
		}

		/// <summary>
		/// 取各组织物料需求日期
		/// </summary>
		/// <param name="ctx">上下文信息[必须]</param>
		/// <param name="planOrderItem">计划订单<see cref="DynamicObject"/></param>
		/// <returns>键为计划BOM行Seq，值为物料需求日期</returns>
		public Dictionary<long, DateTime?> GetDemandData(Context ctx, DynamicObject planOrderItem)
		{
			// The result is keyed by planning BOM row Seq. An order with no child rows returns an
			// empty dictionary, and its dates are not touched.
			Dictionary<long, DateTime?> result = new Dictionary<long, DateTime?>();
			var v = (PlanOrderBillView)planOrderItem;

			if (ListUtils.IsEmpty(v.PLBOMENTRYList))
			{
				return result;
			}

			// UpdateDateField runs first and may shift or re-expand the child demand dates. The
			// clamping below then works on those updated dates.
			UpdateDateField(ctx, v);//部分日期字段, 工作日历不一致时矫正
			DateTime sysDate;
			// date is the server date with its time stripped, and it serves as the lower bound for
			// demand dates.
			DateTime date = (sysDate = AppServiceContext.GetSysDate(ctx)).Date;

			foreach (PLBOMENTRY plBom in v.PLBOMENTRYList)
			{
				DateTime? demandDate = plBom.DemandDate;
				// A date before today becomes today at midnight, and a date after the firm finish
				// date becomes that finish date. For example, with today the 10th and finish the
				// 20th, the 8th becomes the 10th, the 25th becomes the 20th and the 15th stays.
				// The row is updated as well as the result.
				if (demandDate.Value.Date < date)
				{
					plBom.DemandDate = date;
				}
				else
				{
					demandDate = plBom.DemandDate;
					if (demandDate.Value.Date > v.FirmFinishDate.Value.Date)
					{
						plBom.DemandDate = v.FirmFinishDate.Value.Date;
					}
				}
				result[plBom.Seq] = plBom.DemandDate;
			}

			return result;
		}

		/// <summary>
		/// 取物料在指定组织下的物料Id
		/// </summary>
		/// <param name="ctx">上下文信息[必须]</param>
		/// <param name="destOrgId">指定的组织Id</param>
		/// <param name="srcMtrlId">指定的物料Id</param>
		/// <returns>指定组织下的物料Id</returns>
		public long GetMtrl(Context ctx, long destOrgId, long srcMtrlId)
		{
			long result = 0;

			// Finds the material row that shares FMASTERID with srcMtrlId and has FUSEORGID equal
			// to destOrgId, which is the same master material as used in the target org.
			string sqlSentence = string.Format(@"SELECT FMATERIALID FROM T_BD_MATERIAL T0 WHERE
                            EXISTS(SELECT TOP 1 1 FROM T_BD_MATERIAL WHERE FMATERIALID = {0} AND
                            T0.FMASTERID = FMASTERID) AND FUSEORGID = {1}", srcMtrlId, destOrgId);

			using (IDataReader rd = AppServiceContext.DbUtils.ExecuteReader(ctx, sqlSentence))
			{
				// If several rows match, the last one read wins. If none match, the result stays
				// 0.
				while (rd.Read())
				{
					result = Convert.ToInt64(rd[0]);
				}
			}
			return result;
		}

		/// <summary>
		/// 取物料已审核未禁用的使用组织
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="mtrlId">物料Id</param>
		/// <returns></returns>
		public long[] GetOrgIdByMtrlId(Context ctx, long mtrlId)
		{
			var result = new List<long>();
			// Returns the use org of every material row that shares the master id with mtrlId and
			// has status 'C' and forbid status 'A'. This includes mtrlId's own org when its own
			// row qualifies, and the array may be empty.
			string sqlSentence = string.Format(@"SELECT FUSEORGID FROM T_BD_MATERIAL T0 WHERE T0.FDOCUMENTSTATUS = 'C' AND T0.FFORBIDSTATUS = 'A' AND 
                EXISTS(SELECT TOP 1 1 FROM T_BD_MATERIAL T1 WHERE T1.FMASTERID = T0.FMASTERID AND T1.FMATERIALID = {0})", mtrlId);

			using (IDataReader rd = AppServiceContext.DBService.ExecuteReader(ctx, sqlSentence))
			{
				while (rd.Read())
				{
					result.Add(Convert.ToInt64(rd[0]));
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// 获取未审核的物料Ids
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="mtrlIds"></param>
		/// <returns></returns>
		public List<long> GetUnAuditedMtrls(Context ctx, List<long> mtrlIds)
		{
			var result = new List<long>();
			// Empty input returns an empty list without a query. Duplicate ids are removed before
			// they are bound as an Int64 array parameter.
			if (!ListUtils.IsEmpty(mtrlIds))
			{
				List<SqlParam> sqlPaParams = new List<SqlParam>();
				// Joins the id array as a table. An id with no T_BD_MATERIAL row is not returned,
				// so only existing materials whose status is not 'C' or whose forbid status is not
				// 'A' come back.
				string strSql = string.Format(@"SELECT DISTINCT A.FMATERIALID FROM T_BD_MATERIAL A INNER JOIN {0} B ON A.FMATERIALID = B.FID
                                            WHERE A.FDOCUMENTSTATUS <> 'C' OR A.FFORBIDSTATUS <> 'A' ",
								  StringUtils.GetSqlWithCardinality(mtrlIds.Distinct().Count(), "@FID", 1, true));
				sqlPaParams.Add(new SqlParam("@FID", KDDbType.Int64Array, mtrlIds.Distinct().ToArray()));
				DynamicObjectCollection dyMtrlIds = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSql, sqlPaParams.ToArray());
				foreach (DynamicObject dyMtrlId in dyMtrlIds)
				{
					result.Add(Convert.ToInt64(dyMtrlId["FMATERIALID"]));
				}
			}

			return result;
		}

		/// <summary>
		/// 获取组织工作日历上的工作日。
		/// </summary>
		/// <param name="ctx">上下文环境</param>
		/// <param name="orgId">组织</param>
		/// <param name="firmStartDate">物料开工日期</param>
		/// <returns>工作日</returns>
		public DateTime GetPreWorkDate(Context ctx, long orgId, DateTime firmStartDate)
		{
			// DateTime.MinValue is returned when the org calendar yields no work-day row, so
			// callers must test for it.
			DateTime workDate = DateTime.MinValue;

			var calendarService = AppServiceContext.GetMFGService<ICalendarService>();
			// Only the supply org's calendar is used here. Unlike BuildSourceRow and
			// GetWorkCalendarData, no department calendar is tried first.
			DynamicObject workCalendarList = calendarService.GetWorkCalendarData(ctx, orgId, Enu_CalendarOwnerLayerType.KdOrgan);
			CalendarCacheObject cacheObj = new CalendarCacheObject();
			cacheObj.ParseCalendarData(workCalendarList);

			DynamicObject workCalDateRow = null;
			if (cacheObj.TryGetWorkDateEntityRow(firmStartDate, out workCalDateRow, true))
			{
				// The day comes from the calendar row and the time of day from firmStartDate. For
				// example, a start at 08:30 maps to the returned work day at 08:30.
				workDate = ((WorkCalCustomBillView.WorkCalData)workCalDateRow).Day.Value.Date + firmStartDate.TimeOfDay;//工作日加上开工时间
			}

			return workDate;
		}

		/// <summary>
		/// 清理回写记录
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="roPkIds">参考订单PkIds</param>
		/// <param name="isDelete">是否删除操作</param>
		public void ClearRoWriteDownRecorders(Context ctx, IEnumerable<long> roPkIds, bool isDelete = true)
		{
			if (ListUtils.IsEmpty(roPkIds))
			{
				return;
			}

			var commonService = AppServiceContext.GetMFGService<ICommonService>();
			// The stock parameter UpdateStockPoint (org 0, default "2") must be "1" for a delete
			// and "2" otherwise, or nothing happens. For example, with the parameter "2" and
			// isDelete true, the method returns at once.
			object parValue = commonService.GetSystemProfile<string>(ctx, 0, "STK_StockParameter", "UpdateStockPoint", "2");
			string objective = isDelete ? "1" : "2";
			if (!objective.Equals(parValue.ToString()))
			{
				return;
			}
			// In the non-delete case, the remaining quantities of the requirement orders are reset
			// and saved before their write-down records are deleted.
			if (!isDelete)
			{
				//1、修改需求时，提前将可分配数量重置为原数量，否则会导致修改订单数量无法分配库存
				FormMetadata formData = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_REQUIREMENTORDER", true);
				IEnumerable<DynamicObject> dyRequirementOrders = MFGDataManagerUtil.LoadDataWithCache(ctx,
					roPkIds.Cast<object>().ToArray(), formData.BusinessInfo.GetDynamicObjectType(), false);
				foreach (var dyRequirementOrder in dyRequirementOrders)
				{
					dyRequirementOrder["ReMainBaseQty"] = dyRequirementOrder["BaseFirmQty"];
					dyRequirementOrder["ReMainQty"] = dyRequirementOrder["FirmQty"];
				}
				MFGDataManagerUtil.SaveData(ctx, dyRequirementOrders, formData.BusinessInfo.GetDynamicObjectType(), true);
			}

			//2、删除回写记录
			FormMetadata writedownRecordformData = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_WRITEDOWNRECORD", true);
			QueryBuilderParemeter parameter = new QueryBuilderParemeter();
			parameter.BusinessInfo = writedownRecordformData.BusinessInfo;
			// Joins the split @RoIds list to FRoId, so only write-down records of the given
			// requirement orders are found. Duplicate ids are removed before binding.
			parameter.ExtJoinTables.Add(new ExtJoinTableDescription
			{
				TableName = "TABLE(fn_StrSplit(@RoIds,',',1))",
				TableNameAs = "SP",
				FieldName = "FID",
				ScourceKey = "FRoId"
			});
			parameter.SqlParams.Add(new SqlParam("@RoIds", KDDbType.Int64Array, roPkIds.Distinct().ToArray()));

			List<string> selectFields = new List<string> { "FID" };

			//回写记录子单据体对象
			DynamicObject[] dyWritedownRecordCollection = AppServiceContext.ViewService.Load(ctx, writedownRecordformData.BusinessInfo.GetSubBusinessInfo(selectFields).GetDynamicObjectType(), parameter);

			// Only FID is selected, so the first property of each loaded object is its id.
			IEnumerable<long> writedownRecordIds = dyWritedownRecordCollection.Select(s => Convert.ToInt64(s.DynamicObjectType.Properties[0].GetValue(s)));

			// Deletes the whole write-down records by those ids. An empty id set follows whatever
			// DeleteData does with no ids.
			MFGDataManagerUtil.DeleteData(ctx, writedownRecordIds, writedownRecordformData.BusinessInfo.GetDynamicObjectType());

		}

		/// <summary>
		/// 取指定单据的缺省单据类型
		/// </summary>
		/// <param name="ctx">上下文信息</param>
		/// <param name="billFormId">单据类型的表单标识</param>
		/// <returns>缺省单据类型编码</returns>
		public string GetDefaultReleaseBillType(Context ctx, string billFormId)
		{
			// The table name is formatted into the text, and the form id is bound as a parameter.
			string str = string.Format(@"SELECT FNUMBER, FISDEFAULT FROM {0} WHERE FBILLFORMID = @FBILLFORMID ", "T_BAS_BILLTYPE");
			List<SqlParam> paramList = new List<SqlParam>();
			paramList.Add(new SqlParam("@FBILLFORMID", KDDbType.AnsiString, billFormId));
			string defaultTypeId = string.Empty;
			using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(ctx, str, paramList))
			{
				while (reader.Read())
				{
					// If several bill types are flagged default, the last one read wins. If none
					// is flagged, an empty string is returned.
					if (Convert.ToBoolean(Convert.ToInt16(reader["FISDEFAULT"])))
					{
						defaultTypeId = reader["FNUMBER"].ToString();
					}
				}
			}
			return defaultTypeId;
		}

		/// <summary>
		/// 创建计划BOM-行数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="plItem"></param>
		/// <param name="lstFieldMaphandle"></param>
		private void CreatePlBomRow(Context ctx, PlanOrderBillView plItem, List<FieldMapHandle> lstFieldMaphandle, Enu_ScrapRateType lossFormula, bool isDeleteSkip = true)
		{
			// 1. 构造展开选项
			var expandOption = this.BuildExpandOption(ctx);

			// 2. 执行BOM展开
			IBomExpandMegaldeRo mBomExpandService = AppServiceContext.GetMFGService<IBomExpandMegaldeRo>();

			// BuildSourceRow throws when no work calendar is found, so a rebuild fails instead of
			// producing rows without dates.
			var sourceRow = this.BuildSourceRow(ctx, plItem);
			// The expansion result BomExpandResult includes the product itself as a level-0 row,
			// which the loop below skips.
			var expandItems = mBomExpandService.ExpandBomForward(ctx, new List<DynamicObject>() { sourceRow }, expandOption);

			// 3. 损耗率、固定损耗处理
			this.HandleScrapRate(ctx, expandItems, lossFormula, isDeleteSkip);

			FormMetadata mtrlFormData = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "BD_MATERIAL", true);

			// 4. 创建计划BOM行数据包
			var expandResults = expandItems["BomExpandResult"] as DynamicObjectCollection;

			// Distinct child material ids are used to load the reserve type, backflush time,
			// policy and affect-plan fields into dicMtrlInfos, keyed by Id.
			object[] mtrlInfos = expandResults.Select(o => (object)o["MaterialId_Id"]).Distinct().ToArray();

			List<string> selectFields = new List<string> { "FReserveType", "FBKFLTime", "FMfgPolicyId", "FIsAffectPlan" };

			DynamicObject[] dyMtrlPlans = AppServiceContext.ViewService.LoadWithCache(ctx, mtrlInfos, mtrlFormData.BusinessInfo.GetSubBusinessInfo(selectFields).GetDynamicObjectType());

			Dictionary<long, DynamicObject> dicMtrlInfos = new Dictionary<long, DynamicObject>();

			foreach (DynamicObject dyMtrlPlan in dyMtrlPlans)
			{
				dicMtrlInfos.Add(Convert.ToInt64(dyMtrlPlan["Id"]), dyMtrlPlan);
			}

			// BOM扩展信息
			Dictionary<long, DynamicObject> dicBomExpandInfo = new Dictionary<long, DynamicObject>();
			// Rows without a BomEntryId contribute 0. GroupBy keeps one BOM entry row per entry
			// id, so repeated ids cannot break ToDictionary.
			var boomEntryIds = expandResults.Select<DynamicObject, long>(s => s.GetDynamicValue<long>("BomEntryId", 0)).Distinct().ToList();
			DynamicObjectCollection dyBomExpandInfo = this.LoadBomEntryRowBatch(ctx, boomEntryIds);
			if (!ListUtils.IsEmpty(dyBomExpandInfo))
			{
				dicBomExpandInfo = dyBomExpandInfo.GroupBy(g => g.GetDynamicValue<long>("Id", 0))
				.ToDictionary(x => x.Key, y => y.FirstOrDefault());
			}

			// 主产品基本单位到计量单位的换算
			int primaryKey = 1;
			// Converts from the product's base unit to its order unit. This conversion is passed
			// to ConvertNumDen as the denominator conversion of every row.
			GetUnitConvertRateArgs sourceArg = new GetUnitConvertRateArgs()
			{
				PrimaryKey = plItem.MaterialId_Id,
				MasterId = Convert.ToInt64(plItem.MaterialId.DataEntity["MsterId"]),
				SourceUnitId = plItem.BaseUnitId_Id,
				DestUnitId = plItem.UnitID_Id
			};

			UnitConvert baseConvert = AppServiceContext.BDService.GetUnitConvertRate(ctx, sourceArg);

			foreach (DynamicObject expandResult in expandResults)
			{
				var bomDataRow = (BomExpandResult)expandResult;
				if (bomDataRow.BomLevel != 0)//只创建展开非成品行数据。即跳过展开结果中第一行数据
				{
					var dynamicObject = plItem.PLBOMENTRYList.AddNew();
					// Field mapping runs first. Later steps overwrite the mapped values, so data
					// from BOM entries wins over the defaults, which win over the mapping.
					MFGBillFieldLinkUtil.DoFieldMapping(lstFieldMaphandle, dynamicObject, expandResult);//重复调用,对于存在字段重复映射的会替换掉

					// The demand date is clamped only to the firm finish date. The lower bound of
					// today is applied later by GetDemandData.
					if (dynamicObject.DemandDate > plItem.FirmFinishDate)
					{
						dynamicObject.DemandDate = plItem.FirmFinishDate;
					}
					dynamicObject.Seq = primaryKey++;
					// Rows at level 2 or deeper are flagged as sub BOM rows, and rows carrying the
					// FixScrapRow control get the ReplacePartRow attribute.
					if (bomDataRow.BomLevel >= 2)
					{
						dynamicObject.AddPlBomExtendAttribute(Enu_PlanBomRowExtendControl.SubBomRow);
					}
					if (bomDataRow.HasControlAttribute(Enu_BomExpandRowControl.FixScrapRow))
					{
						dynamicObject.AddPlBomExtendAttribute(Enu_PlanBomRowExtendControl.ReplacePartRow);
					}
					ConvertNumDen(ctx, dynamicObject, dicMtrlInfos, baseConvert);
					// 用默认值赋值
					CreatePlBomUtil.SetPlBomDefault(dynamicObject, dicMtrlInfos);
					// 用BOM扩展表数据赋值
					DynamicObject bomExpandInfo = null;
					if (dicBomExpandInfo.TryGetValue(dynamicObject.BOMEntryID, out bomExpandInfo))
					{
						dynamicObject.BKFLTime = bomExpandInfo.GetDynamicValue<string>("BACKFLUSHTYPE");
						dynamicObject.OverType = bomExpandInfo.GetDynamicValue<string>("OverControlMode");
						dynamicObject.IsKitting = bomExpandInfo.GetDynamicValue<bool>("ISKEYCOMPONENT");
						dynamicObject.PositionNo = bomExpandInfo.GetDynamicValue<string>("POSITIONNO");
						dynamicObject.ReplacePriority = bomExpandInfo.GetDynamicValue<long>("ReplacePriority");
						dynamicObject.ReplacePolicy = bomExpandInfo.GetDynamicValue<string>("REPLACEPOLICY");
						dynamicObject.ReplaceType = bomExpandInfo.GetDynamicValue<string>("ReplaceType");
						dynamicObject.IsKeyItem = bomExpandInfo.GetDynamicValue<bool>("IskeyItem");
						// MEMO can arrive as a LocaleValue or as a plain string. Any other type
						// leaves the mapped Description as it is.
						if (bomExpandInfo["MEMO"] is LocaleValue)
						{
							dynamicObject.Description = bomExpandInfo["MEMO"] as LocaleValue;
						}
						else if (bomExpandInfo["MEMO"] is string)
						{
							dynamicObject.Description = new LocaleValue(bomExpandInfo.GetDynamicValue<string>("MEMO"));
						}
						var mtrlId = dynamicObject.MaterialIdChild_Id;
						DynamicObject dyMtrlInfo = null;
						if (dicMtrlInfos.TryGetValue(mtrlId, out dyMtrlInfo))
						{
							var dyInvPtyCol = dyMtrlInfo.GetDynamicValue<DynamicObjectCollection>("MaterialInvPty");
							if (!ListUtils.IsEmpty(dyInvPtyCol))
							{
								var IsAffectPlan = false;
								// Looks up the inventory property entry with Id 10003.
								var dyInvPty = dyInvPtyCol.Where(o => o.GetDynamicValue<long>("Id") == 10003).FirstOrDefault();
								IsAffectPlan = dyInvPty.GetDynamicValue<bool>("IsAffectPlan");
								// BOM子项未指定BOM且不影响计划时，清空子项BOM版本
								if (bomExpandInfo.GetDynamicValue<long>("bomId") <= 0 && dynamicObject.BOMId_Id > 0 && !IsAffectPlan)
								{
									dynamicObject.BOMId_Id = 0;
								}
							}
						}
					}

					// Supply org and default stock are set last, from the expansion row and the
					// finished row.
					CreatePlBomUtil.SetChildSupplyOrgId(dynamicObject, expandResult);
					CreatePlBomUtil.SetDefaultStock(ctx, dynamicObject);
				}
			}
		}
		/// <summary>
		/// 创建计划订单副产品-行数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="plItem"></param>
		/// <param name="FirmStartDate"></param>
		private void CreatePLCopyRow(Context ctx, PlanOrderBillView plItem, DateTime FirmStartDate)
		{
			IBomQueryService iBomQuery = AppServiceContext.GetMFGService<IBomQueryService>();
			// Loads the co-products of the order's chosen BOM. Their numbering starts at 1,
			// independent of the BOM rows.
			List<DynamicObject> dyCopys = iBomQuery.GetBomCobyForPlOrderSave(ctx, new List<long>() { plItem.BomId_Id });
			int primaryKey = 1;//从1开始计数
			FormMetadata billFormData = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_PLANORDER", true);

			// An empty plan order object is built only to obtain the item type of the PLCOBYENTRY
			// collection.
			DynamicObject billDataObj = new DynamicObject(billFormData.BusinessInfo.GetDynamicObjectType());
			DynamicObjectType dynamicObjectType = (billDataObj["PLCOBYENTRY"] as DynamicObjectCollection).DynamicCollectionItemPropertyType;

			foreach (var copyItem in dyCopys)
			{
				// A co-product is kept when its Type is not blank, its material is not 0, and
				// effect date ≤ start < expire date. A missing effect or expire date defaults to
				// MinValue or MaxValue, leaving that side open.
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(copyItem["Type"]) && Convert.ToInt64(copyItem["MaterialId_Id"]) != 0 && FirmStartDate >= copyItem.GetDynamicObjectItemValue<DateTime>("EffectDate", DateTime.MinValue)
					&& FirmStartDate < copyItem.GetDynamicObjectItemValue<DateTime>("ExpireDate", DateTime.MaxValue))
				{
					var dynamicObject = (PLCOBYENTRY)new DynamicObject(dynamicObjectType);

					dynamicObject.Seq = primaryKey++;

					// Type "1" maps to CopyType "2", and any other non-blank type maps to "3".
					dynamicObject.CopyType = copyItem["Type"].ToString().Equals("1") ? "2" : "3"; //BOM副产物类型（含副产品，废弃物）
					dynamicObject.MaterialId_Id = Convert.ToInt64(copyItem["MaterialId_Id"]);
					dynamicObject.UnitID_Id = Convert.ToInt64(copyItem["UnitId_Id"]);
					dynamicObject.BaseUnitID_Id = Convert.ToInt64(copyItem["BaseUnitId_Id"]);
					dynamicObject.AuxPropId_Id = Convert.ToInt64(copyItem["AuxPropId_Id"]);

					GetUnitConvertRateArgs sourceArg = new GetUnitConvertRateArgs();
					sourceArg.MaterialId = dynamicObject.MaterialId_Id;
					sourceArg.MasterId = dynamicObject.MaterialId == null ? 0 : dynamicObject.MaterialId.MsterID;
					sourceArg.SourceUnitId = dynamicObject.BaseUnitID_Id;
					sourceArg.DestUnitId = dynamicObject.UnitID_Id;

					UnitConvert baseConvert = AppServiceContext.BDService.GetUnitConvertRate(ctx, sourceArg);

					// Order and demand quantities start at 0. Only the firm quantities are derived
					// from the order.
					dynamicObject.OrderQty = 0;
					dynamicObject.BaseOrderQty = 0;
					dynamicObject.DemandQty = 0;
					dynamicObject.BaseDemandQty = 0;
					dynamicObject.CobyEntryId = Convert.ToInt64(copyItem["CopyEntryId"]);
					dynamicObject.KeyBaseQty = Convert.ToDecimal(copyItem["KeyProductBaseQty"]);
					dynamicObject.CobyBaseQty = Convert.ToDecimal(copyItem["BaseUnitQty"]);
					//根据系数计算订单对应的数量
					dynamicObject.BaseFirmQty = plItem.BaseFirmQty * dynamicObject.CobyBaseQty / dynamicObject.KeyBaseQty;
					dynamicObject.FirmQty = baseConvert.ConvertQty(dynamicObject.BaseFirmQty, "");//按单位换算系数折算
					// Yield uses the first PLSubHead row. For example, 40 at a YieldRate of 90
					// gives 36.
					dynamicObject.CopyBaseYieldQty = dynamicObject.BaseFirmQty * plItem.PLSubHeadList.FirstOrDefault().YieldRate / 100;

					dynamicObject.FirmStartDate = plItem.FirmStartDate;
					dynamicObject.FirmFinishDate = plItem.FirmFinishDate;
					dynamicObject.OutPutOptQueue = copyItem["OutPutOptQueue"] == null ? string.Empty : copyItem["OutPutOptQueue"].ToString();
					// The co-product's own BOM is written through DataEntity under the property
					// name BOMID_Id. A missing value gives 0.
					dynamicObject.DataEntity["BOMID_Id"] = copyItem.GetDynamicValue<long>("BOMIdCoby_Id", 0L);

					//带出是否倒冲
					dynamicObject.DataEntity["ISBACKFLUSH"] = copyItem.GetDynamicValue<string>("ISBACKFLUSH", "0");//若数据未获取到，默认否0

					plItem.PLCOBYENTRYList.Add(dynamicObject);
				}
			}
		}
		#region 表结构构建

		/// <summary>
		/// 根据主键加载BOM子项实体
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="bomEntryId"></param>
		/// <returns></returns>
		private DynamicObject LoadBomEntryRow(Context ctx, long bomEntryId)
		{
			// Loads a single BOM entry by its entry id and returns the first row, or null when
			// none matches.
			QueryBuilderParemeter parm = new QueryBuilderParemeter();
			parm.FormId = "ENG_BOM";
			parm.SelectItems.Add(new SelectorItemInfo("FChildSupplyOrgId as ChildSupplyOrgId_Id"));
			parm.SelectItems.Add(new SelectorItemInfo("FOptQueue as OptQueue"));
			parm.SelectItems.Add(new SelectorItemInfo("FBACKFLUSHTYPE as BACKFLUSHTYPE"));
			parm.SelectItems.Add(new SelectorItemInfo("FOverControlMode as OverControlMode"));
			parm.SelectItems.Add(new SelectorItemInfo("FISKEYCOMPONENT as ISKEYCOMPONENT"));
			parm.SelectItems.Add(new SelectorItemInfo("FPOSITIONNO as POSITIONNO"));
			parm.SelectItems.Add(new SelectorItemInfo("FREPLACEPOLICY as REPLACEPOLICY"));
			parm.SelectItems.Add(new SelectorItemInfo("FReplaceType as ReplaceType"));
			parm.SelectItems.Add(new SelectorItemInfo("FReplacePriority as ReplacePriority"));
			parm.SelectItems.Add(new SelectorItemInfo("FOPERID as OPERID"));
			parm.SelectItems.Add(new SelectorItemInfo("FPROCESSID as PROCESSID_Id"));
			parm.SelectItems.Add(new SelectorItemInfo("FMEMO as MEMO"));
			parm.SelectItems.Add(new SelectorItemInfo(string.Format(" {0} as {1} ", "FIskeyItem", "IskeyItem")));
			parm.FilterClauseWihtKey = $" t1.FEntryId = {bomEntryId} ";

			return AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, parm).FirstOrDefault();
		}

		/// <summary>
		/// 根据主键加载BOM子项实体集合
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="bomEntryIds"></param>
		/// <returns></returns>
		private DynamicObjectCollection LoadBomEntryRowBatch(Context ctx, List<long> bomEntryIds)
		{
			// Unlike the single-row version, this one also selects the entry id as Id and the
			// child BOM as bomId. CreatePlBomRow keys the rows by Id and checks bomId.
			QueryBuilderParemeter parm = new QueryBuilderParemeter();
			parm.FormId = "ENG_BOM";
			parm.SelectItems.Add(new SelectorItemInfo("FChildSupplyOrgId as ChildSupplyOrgId_Id"));
			parm.SelectItems.Add(new SelectorItemInfo("FOptQueue as OptQueue"));
			parm.SelectItems.Add(new SelectorItemInfo("FBACKFLUSHTYPE as BACKFLUSHTYPE"));
			parm.SelectItems.Add(new SelectorItemInfo("FOverControlMode as OverControlMode"));
			parm.SelectItems.Add(new SelectorItemInfo("FISKEYCOMPONENT as ISKEYCOMPONENT"));
			parm.SelectItems.Add(new SelectorItemInfo("FPOSITIONNO as POSITIONNO"));
			parm.SelectItems.Add(new SelectorItemInfo("FREPLACEPOLICY as REPLACEPOLICY"));
			parm.SelectItems.Add(new SelectorItemInfo("FReplaceType as ReplaceType"));
			parm.SelectItems.Add(new SelectorItemInfo("FReplacePriority as ReplacePriority"));
			parm.SelectItems.Add(new SelectorItemInfo("FOPERID as OPERID"));
			parm.SelectItems.Add(new SelectorItemInfo("FPROCESSID as PROCESSID_Id"));
			parm.SelectItems.Add(new SelectorItemInfo("FMEMO as MEMO"));
			parm.SelectItems.Add(new SelectorItemInfo("FIskeyItem as IskeyItem"));
			parm.SelectItems.Add(new SelectorItemInfo("FTreeEntity_FEntryId as Id"));
			parm.SelectItems.Add(new SelectorItemInfo("FBOMID as bomId"));
			// Restricts the rows by joining the id array parameter to FTreeEntity_FEntryId,
			// instead of building an IN list in the filter text.
			parm.ExtJoinTables.Add(new ExtJoinTableDescription
			{
				ScourceKey = "FTreeEntity_FEntryId",
				FieldName = "FId",
				TableName = StringUtils.GetSqlWithCardinality(bomEntryIds.Count(), "@EntryId", 1, true),
				TableNameAs = "sp",
			});
			parm.SqlParams.Add(new SqlParam("@EntryId", KDDbType.Int64Array, bomEntryIds.ToArray()));
			return AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, parm);
		}

		/// <summary>
		/// BOM伸展选项
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		private MemBomExpandOption BuildExpandOption(Context ctx)
		{
			// Each call returns a new option object, so UpdateDateField can set IsExpandSubMtrl
			// without affecting the option used by CreatePlBomRow.
			var defaultOption = new MemBomExpandOption()
			{
				DeleteExpireMaterial = true,  //（过滤失效子项行数据）
				ExpandVirtualMaterial = true, //（展开虚拟物料）
				DeleteVirtualMaterial = false,  //（不删除虚拟件）
				ExpandSkipRow = true,	 //（展开跳层编码子项）
				DeleteSkipRow = false,   //（不删除跳层编码子项）
				IsExpandForbidden = false,//（不展开禁用物料）
				IsExpandSupplyManager = false,
				IsConvertUnitQty = true,   //（转换单位数量）
				IsStandReplaceGroup = true,  //（标准化替代组数据）
				IsKeepNumeratorUnchange = true,	//（保持用量分子不变）
				Mode = Enu_BomExpandMode.Direct,
			};

			return defaultOption;
		}

		/// <summary>
		/// 构造BOM展开数据源
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="plOrderItem"></param>
		/// <returns></returns>
		private BomForwardSourceDynamicRow BuildSourceRow(Context ctx, PlanOrderBillView plOrderItem)
		{
			// 1.供应组织
			long supplyOrgId = plOrderItem.SupplyOrgId_Id;

			var calendarService = AppServiceContext.GetMFGService<ICalendarService>();
			DynamicObject workCalendarList = null;

			// 2.工作日历：生产车间指定的工作日历=》供应组织指定的工作日历
			if (plOrderItem.PrdDeptId_Id > 0)
			{
				// 生产车间指定的工作日历
				workCalendarList = calendarService.GetWorkCalendarData(ctx,
				plOrderItem.PrdDeptId_Id, Enu_CalendarOwnerLayerType.KdDepart);
			}

			if (ObjectUtils.IsNullOrEmpty(workCalendarList))
			{
				// 供应组织指定的工作日历
				workCalendarList = calendarService.GetWorkCalendarData(ctx,
				supplyOrgId, Enu_CalendarOwnerLayerType.KdOrgan);
			}

			if (ObjectUtils.IsNullOrEmpty(workCalendarList))
			{
				throw new KDBusinessException("", ResManager.LoadKDString("未获取到指定的工作日历，操作失败！", "015070000011198", SubSystemType.MFG));
			}

			// 3.构造源数据
			var sourceRow = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
			// Demand and supply org are both the order's supply org. The expanded material is
			// SupplyMaterialId, and the quantity is the base firm qty.
			sourceRow.DemandOrgId_Id = plOrderItem.SupplyOrgId_Id;
			sourceRow.SupplyOrgId_Id = plOrderItem.SupplyOrgId_Id;
			sourceRow.BomId_Id = plOrderItem.BomId_Id;
			sourceRow.AuxPropId = plOrderItem.AuxPropId_Id;
			sourceRow.MaterialId_Id = plOrderItem.SupplyMaterialId_Id;
			sourceRow.WorkCalId_Id = Convert.ToInt64(workCalendarList["Id"]);
			// The need date is the firm start work day moved forward by the product's lead time,
			// so the expansion dates children from that point.
			sourceRow.NeedDate = this.GetActualDate(ctx, sourceRow.WorkCalId_Id, plOrderItem);
			sourceRow.NeedQty = plOrderItem.BaseFirmQty;
			sourceRow.BaseUnitId_Id = plOrderItem.BaseUnitId_Id;
			sourceRow.UnitId_Id = plOrderItem.UnitID_Id;
			sourceRow.TimeUnit = "1"; //时间单位 默认天

			return sourceRow;
		}

		#endregion

		/// <summary>
		/// 取物料提前期 注：用订单数量计算变动提前期
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="mtrlQtys">键值：物料Id 数量：物料订单数量</param>
		/// <returns></returns>
		private Dictionary<long, long> GetMtrlLeadTimes(Context ctx, Dictionary<long, decimal> mtrlQtys)
		{
			// Returns the total lead time in whole calendar steps for each material. A material
			// without a T_BD_MATERIALPLAN row is absent from the result.
			Dictionary<long, long> result = new Dictionary<long, long>();

			if (ListUtils.IsEmpty(mtrlQtys))
			{
				return result;
			}

			List<SqlParam> paraList = new List<SqlParam>();

			string sqlString = StringUtils.GetSqlWithCardinality(mtrlQtys.Keys.Count, "@FMATERIALIDS", 1, true);

			string sqlSentence = string.Format(@" 
SELECT TMP.FMATERIALID, TMP.FVarleadTime, TMP.FVarLeadTimeType, TMP.FFixLeadTime, TMP.FFixLeadTimeType, TMP.FVarLeadTimeLotSize, TMP.FCheckLeadTime, TMP.FCheckLeadTimeType 
FROM T_BD_MATERIALPLAN TMP 
INNER JOIN {0} TT ON TT.FID=TMP.FMATERIALID ", sqlString);

			paraList.Add(new SqlParam("@FMATERIALIDS", KDDbType.Int64Array, mtrlQtys.Keys.ToArray()));

			int varLeadTime = 0;        //变动提前期
			int fixLeadTime = 0;        //固定提前期
			int checkLeadTime = 0;      //检验提前期
			string varType = "";        //提前期时间单位
			string fixType = "";        //提前期时间单位
			string checkType = "";      //提前期时间单位

			decimal needQty = 0;        //变动提前期批量

			using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sqlSentence, paraList))
			{
				while (reader.Read())
				{
					long mtrlId = Convert.ToInt64(reader["FMATERIALID"]);

					decimal reqQty = 0;
					if (mtrlQtys.TryGetValue(mtrlId, out reqQty))
					{
						varLeadTime = Convert.ToInt32(reader["FVarleadTime"]);
						fixLeadTime = Convert.ToInt32(reader["FFixLeadTime"]);
						varType = Convert.ToString(reader["FVarLeadTimeType"]);
						fixType = Convert.ToString(reader["FFixLeadTimeType"]);
						// The lot size is read through Convert.ToInt32, so any fractional part is
						// dropped before it is stored as a decimal.
						needQty = Convert.ToInt32(reader["FVarLeadTimeLotSize"]);
						checkLeadTime = Convert.ToInt32(reader["FCheckLeadTime"]);
						checkType = Convert.ToString(reader["FCheckLeadTimeType"]);

						// total = ceil(fix/fixType + qty·var/varType/lot + check/checkType). For
						// example, with every type factor 1, fix 2, var 3, lot 10, qty 25 and
						// check 1, this is 2 + 7.5 + 1 = 10.5, which becomes 11.
						decimal varLexTime = varLeadTime > 0 ? reqQty * (decimal)(varLeadTime / varType.ToEnumValue(1) / needQty) : 0;                                               //(需求量*[提前期变动值/批量])                     
						decimal checkTime = checkLeadTime > 0 ? (decimal)(checkLeadTime / checkType.ToEnumValue(1)) : 0;                                                                     //检验提前期                      
						// When a lead time is 0, its term is 0. The fixed term is always computed,
						// and the sum is rounded up.
						long supTime = (long)Math.Ceiling((fixLeadTime / fixType.ToEnumValue(1)) + varLexTime + checkTime);

						result[mtrlId] = supTime;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// 获取BOM展开需求日期：确认开工日期所在工作日加上主产品提前期后的工作日
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="workCalId">工作日历</param>
		/// <param name="plOrderItem"></param>
		/// <returns></returns>
		private DateTime GetActualDate(Context ctx, long workCalId, PlanOrderBillView plOrderItem)
		{
			var cal = MFGCalendarHelperUtil.LoadCalendarCacheObject(ctx, workCalId, false);
			DynamicObject workCalDateRow = null;

			// The return value is ignored, so the later cast relies on a work-day row being found
			// for the firm start date.
			cal.TryGetWorkDateEntityRow(plOrderItem.FirmStartDate, out workCalDateRow, true);

			var demandWorkDay = (WorkCalCustomBillView.WorkCalData)workCalDateRow;

			Dictionary<long, decimal> mtrlQtys = new Dictionary<long, decimal>();
			mtrlQtys.Add(plOrderItem.SupplyMaterialId_Id, plOrderItem.FirmQty);

			Dictionary<long, long> mtrlLeadTimes = this.GetMtrlLeadTimes(ctx, mtrlQtys);
			long mtrlLeadTime = 0;
			mtrlLeadTimes.TryGetValue(plOrderItem.SupplyMaterialId_Id, out mtrlLeadTime);

			// Treats InterId as a position on the calendar, so adding the lead time moves that
			// many positions forward. For example, position 120 plus 11 gives 131.
			var calDate = demandWorkDay.InterId + mtrlLeadTime;
			DynamicObject reqWorkDateInfo = null;
			cal.TryGetDateEntityRowByInterId(calDate, out reqWorkDateInfo);

			// If the shifted position falls past the end of the calendar, the save is stopped with
			// a business exception.
			if (reqWorkDateInfo == null)
			{
				throw new KDBusinessException("KD-MFG-PLN-PLANORDER-000001", ResManager.LoadKDString("依据确认开工日期计算的默认完工日期不在工作日历上！", "015094000003139", SubSystemType.MFG));
			}

			var reqWorkDay = (WorkCalCustomBillView.WorkCalData)reqWorkDateInfo;
			return reqWorkDay.Day.Value;
		}

		/// <summary>
		/// 更新物料需求日期
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="plItem"></param>
		private void UpdateDateField(Context ctx, PlanOrderBillView plItem)
		{
			// 1. 取工作日历
			var workCalObj = (WorkCalDataView)this.GetWorkCalendarData(ctx, plItem);

			// Without a department or org calendar, the demand dates are left as they are.
			if (workCalObj == null)
			{
				return;
			}

			DateTime? curNeedDate = plItem.FirmStartDate;

			// 2.取出单据中已保存的日期
			QueryBuilderParemeter parm = new QueryBuilderParemeter();
			parm.FormId = "PLN_PLANORDER";
			parm.SelectItems = new List<SelectorItemInfo>();
			parm.SelectItems.Add(new SelectorItemInfo("FFirmStartDate"));            // 确认开工日期
			parm.SelectItems.Add(new SelectorItemInfo("FFirmFinishDate"));           // 确认完工日期
			parm.SelectItems.Add(new SelectorItemInfo("FDemandDateChild"));          // 物料需求日期
			parm.SelectItems.Add(new SelectorItemInfo("FEntity_FEntryID"));          // 分录Id
			parm.FilterClauseWihtKey = string.Format("FID = {0}", plItem.Id);

			var dateFields = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, parm);

			if (ListUtils.IsEmpty(dateFields))
			{
				return;
			}

			var dateField = dateFields.First();
			// The header dates repeat on each entry row, so the first row supplies them.
			DateTime fctStartDate = Convert.ToDateTime(dateField["FFirmStartDate"]);  // 已保存的确认开工日期
			DateTime fctFinishDate = Convert.ToDateTime(dateField["FFirmFinishDate"]); // 已保存的确认完工日期

			// 3.取出日历日期
			DateTime date = AppServiceContext.GetSysDate(ctx).Date;
			var calendarObj = MFGCalendarHelperUtil.LoadCalendarCacheObject(ctx, workCalObj.Id, false);
			DynamicObject firmStartDate = null, curStartDate = null, firmFinishDate = null, curDate = null;
			// Finds four calendar rows: the new firm start, the saved start, the saved finish and
			// today.
			calendarObj.TryGetWorkDateEntityRow(curNeedDate.Value, out firmStartDate, true); // 确认开工日期
			calendarObj.TryGetWorkDateEntityRow(fctStartDate, out curStartDate, true);          // 当前开工日期
			calendarObj.TryGetWorkDateEntityRow(fctFinishDate, out firmFinishDate, true);       // 确认完工日期
			calendarObj.TryGetWorkDateEntityRow(date, out curDate, true);                       // 当前日期

			// Today is looked up a second time with false when the first lookup found nothing. Any
			// missing row among the four stops the method.
			if (ObjectUtils.IsNullOrEmpty(curDate))
			{
				calendarObj.TryGetWorkDateEntityRow(date, out curDate, false);
			}

			if (ObjectUtils.IsNullOrEmpty(firmStartDate) || ObjectUtils.IsNullOrEmpty(curStartDate) || ObjectUtils.IsNullOrEmpty(firmFinishDate) || ObjectUtils.IsNullOrEmpty(curDate))
			{
				return;
			}

			Int64 firmStartInterId = ((WorkCalCustomBillView.WorkCalData)firmStartDate).InterId;
			Int64 curStartInterId = ((WorkCalCustomBillView.WorkCalData)curStartDate).InterId;
			// bdtInterId is how far the start moved, minInterId is the slack from today to the
			// saved start, and moveDate is the saved start-to-finish span. For example, with saved
			// start 100, new start 103, finish 110 and today 95, these are 3, 5 and 10.
			Int64 bdtInterId = firmStartInterId - curStartInterId;      // 确认开工日期与当前开工日期的时间差
			Int64 minInterId = curStartInterId - ((WorkCalCustomBillView.WorkCalData)curDate).InterId;      // 当前开工日期与当前日期的时间差          
			Int64 fctEndInterId = ((WorkCalCustomBillView.WorkCalData)firmFinishDate).InterId;     // 确认完工日期
			Int64 moveDate = fctEndInterId - curStartInterId;       // 当前开工日期到确认完工日期的时间差
			bool hasVarMaterial = false;                            // 提前期超出范围的物料

			//获取物料提前期(使用物料数量为批量)
			Dictionary<long, decimal> mtrlQtys = new Dictionary<long, decimal>();
			// Quantities are keyed by material. A repeated child material keeps its last row's
			// NeedQty, and a child sharing the product's material overwrites the product's
			// quantity.
			mtrlQtys.Add(plItem.SupplyMaterialId_Id, plItem.FirmQty);
			foreach (var mtrl in plItem.PLBOMENTRYList)
			{
				mtrlQtys[mtrl.MaterialIdChild_Id] = mtrl.NeedQty;
			}

			Dictionary<long, long> mtrlLeadTimes = this.GetMtrlLeadTimes(ctx, mtrlQtys);

			long mReqDate = 0, bomReqDate = 0;

			mtrlLeadTimes.TryGetValue(plItem.SupplyMaterialId_Id, out mReqDate);  // 主产品提前期

			foreach (var plBom in plItem.PLBOMENTRYList)   //子项物料提前期
			{
				if (!mtrlLeadTimes.TryGetValue(plBom.MaterialIdChild_Id, out bomReqDate))
				{
					continue;
				}

				// 扣减物料偏置时间
				decimal toff = plBom.OffSetTime != 0 ? (decimal)(plBom.OffSetTime / plBom.OffSetTimeType.ToEnumValue(1)) : 0;

				bomReqDate = bomReqDate - (long)toff;

				// A child whose lead time minus offset exceeds the slack forces a re-expansion.
				// For example, with slack 5, lead time 7 and offset 1, 6 > 5 triggers one.
				if (bomReqDate > minInterId)
				{
					// 一旦有物料超出范围，那么直接结束循环
					hasVarMaterial = true;
					break;
				}
			}

			// 开工日期早于当前日期、主产品提前期超出或子项提前期超出时，重新展开BOM
			if (fctStartDate.Date < date || moveDate < mReqDate || hasVarMaterial)
			{
				// BOM展开
				var expandOption = this.BuildExpandOption(ctx);

				// Set on the fresh option object, so that the expansion gives child need dates
				// placed on the calendar.
				expandOption.IsExpandSubMtrl = true;    // 设置子项物料需求日期上日历

				IBomExpandMegaldeRo service = AppServiceContext.GetMFGService<IBomExpandMegaldeRo>();
				var sourceRow = this.BuildSourceRow(ctx, plItem);
				var expandItems = service.ExpandBomForward(ctx, new List<DynamicObject>() { sourceRow }, expandOption);  // BOM自动展开(内存版)

				if (ObjectUtils.IsNullOrEmpty(expandItems))
				{
					return;
				}

				Dictionary<string, DynamicObject> dicExpand = new Dictionary<string, DynamicObject>();

				var resColl = expandItems.GetDynamicValue<DynamicObjectCollection>("BomExpandResult");

				foreach (var row in resColl)
				{
					// Expansion rows are keyed by PathEntryId and matched to planning rows by the
					// same path. A later row with an equal key overwrites an earlier one.
					string key = row.GetDynamicValue<string>("PathEntryId");
					if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(key))
					{
						dicExpand[key] = row;
					}
				}

				if (ListUtils.IsEmpty(dicExpand))
				{
					return;
				}

				foreach (var plBom in plItem.PLBOMENTRYList)
				{
					DynamicObject row = null;
					if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(plBom.PathEntryId) && dicExpand.TryGetValue(plBom.PathEntryId, out row))  //BOM子项在展开结果中，取展开的需求日期
					{

						// A matched row takes the expansion NeedDate whole, including its time of
						// day.
						plBom.DemandDate = row.GetDynamicValue<DateTime>("NeedDate", default(DateTime));
					}
					else    //否则按开工日期偏移量平移原需求日期
					{
						// An unmatched row finds its saved entry by id and moves the saved demand
						// date by bdtInterId positions, keeping the row's own time of day. Rows
						// without a saved entry keep their dates.
						var originalRow = dateFields.FirstOrDefault(e => e["FEntity_FEntryID"].ToString().Equals(plBom.Id.ToString()));
						if (originalRow != null)
						{
							DateTime originalDate = Convert.ToDateTime(originalRow["FDemandDateChild"]);
							DynamicObject requireWorkDate = null;
							if (calendarObj.TryGetWorkDateEntityRow(originalDate, out requireWorkDate, true))
							{
								var requireWorkTime = (WorkCalCustomBillView.WorkCalData)requireWorkDate;
								var requireInterId = requireWorkTime.InterId + bdtInterId;
								DynamicObject requireOriginalDate = null;
								calendarObj.TryGetDateEntityRowByInterId(requireInterId, out requireOriginalDate);
								plBom.DemandDate = ((WorkCalCustomBillView.WorkCalData)requireOriginalDate).Day.Value.Date + plBom.DemandDate.Value.TimeOfDay;
							}
						}
					}
				}
			}
			else // 按开工日期偏移量平移原需求日期
			{
				// Without a re-expansion, every saved row is moved by the start change. For
				// example, a saved demand date at position 104 with the start moved by +3 becomes
				// position 107.
				foreach (var plBom in plItem.PLBOMENTRYList)   //物料计划需求日期
				{
					var originalRow = dateFields.FirstOrDefault(e => e["FEntity_FEntryID"].ToString().Equals(plBom.Id.ToString()));
					{
						if (originalRow != null)
						{
							DateTime originalDate = Convert.ToDateTime(originalRow["FDemandDateChild"]);
							DynamicObject requireWorkDate = null;
							if (calendarObj.TryGetWorkDateEntityRow(originalDate, out requireWorkDate, true))
							{
								var BOMInterID = ((WorkCalCustomBillView.WorkCalData)requireWorkDate).InterId + bdtInterId;
								DynamicObject requireOriginalDate = null;
								calendarObj.TryGetDateEntityRowByInterId(BOMInterID, out requireOriginalDate);
								plBom.DemandDate = ((WorkCalCustomBillView.WorkCalData)requireOriginalDate).Day.Value.Date + plBom.DemandDate.Value.TimeOfDay;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 根据计划订单取工作日历
		/// </summary>
		/// <param name="plItem"></param>
		/// <returns></returns>
		private DynamicObject GetWorkCalendarData(Context ctx, PlanOrderBillView plItem)
		{
			// Picks the department calendar when a department is set and falls back to the org
			// calendar. Unlike BuildSourceRow, it returns null instead of throwing.
			DynamicObject wCalObj = null;

			var calendarService = AppServiceContext.GetMFGService<IxbeNo.MFG.Contracts.ENG.ICalendarService>();

			if (plItem.PrdDeptId_Id != 0)
			{
				wCalObj = calendarService.GetWorkCalendarData(ctx, plItem.PrdDeptId_Id, Enu_CalendarOwnerLayerType.KdDepart);
			}

			if (wCalObj == null)
			{
				wCalObj = calendarService.GetWorkCalendarData(ctx, plItem.SupplyOrgId_Id, Enu_CalendarOwnerLayerType.KdOrgan);
			}

			return wCalObj;
		}

		/// <summary>
		/// 损耗处理及跳层子项删除
		/// </summary>
		/// <param name="expandItems"></param>
		/// <returns></returns>
		private void HandleScrapRate(Context ctx, DynamicObject expandItems, Enu_ScrapRateType lossFormula, bool isDeleteSkip = true)
		{
			// 需删除的跳层编码子项
			List<DynamicObject> resultList = new List<DynamicObject>();

			DynamicObjectCollection expandResults = expandItems["BomExpandResult"] as DynamicObjectCollection;

			// Sorted by BomLevel, so a parent is always processed before its children.
			var dataOrders = expandResults.OrderBy(o => (object)o["BomLevel"]);

			List<GetUnitConvertRateArgs> lstGetUnitConvertRateArgs = new List<GetUnitConvertRateArgs>();

			List<string> lstConvertCache = new List<string>();
			foreach (DynamicObject row in dataOrders)
			{
				// Each distinct master_baseUnit_unit key is listed once. Its list index becomes
				// the PrimaryKey of a batched conversion request and is found again later with
				// IndexOf. For example, keys "A" and "B" get 0 and 1.
				string cacheKeyStr = $"{(row["MATERIALID"] as DynamicObject).GetDynamicObjectItemValue<long>("MsterId", 0)}_{row.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0)}_{row.GetDynamicObjectItemValue<long>("UnitID_Id", 0)}";

				if (!lstConvertCache.Contains(cacheKeyStr))
				{
					lstConvertCache.Add(cacheKeyStr);
				}
			}

			foreach (var convert in lstConvertCache)
			{
				string[] strConvert = convert.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
				GetUnitConvertRateArgs sourceArg = new GetUnitConvertRateArgs()
				{
					PrimaryKey = lstConvertCache.IndexOf(convert),//以缓存序号作为键值
					MasterId = OtherExtend.ConvertTo<long>(strConvert[0], 0),
					SourceUnitId = OtherExtend.ConvertTo<long>(strConvert[1], 0),
					DestUnitId = OtherExtend.ConvertTo<long>(strConvert[2], 0),
				};
				lstGetUnitConvertRateArgs.Add(sourceArg);
			}

			// A single service call returns every unit conversion, keyed by those list indexes.
			Dictionary<long, UnitConvert> dicUnitConvert = AppServiceContext.BDService.GetUnitConvertRateList(ctx, lstGetUnitConvertRateArgs);

			UnitConvert pUc = null;
			FormMetadata unitForm = AppServiceContext.MetadataService.Load(ctx, "BD_UNIT", true) as FormMetadata;
			Object[] unitIds = dataOrders.Select(s => s.GetDynamicObjectItemValue<object>("BaseUnitId_Id")).ToArray();
			// Loads the precision of every base unit in the result at once, keyed by unit id.
			Dictionary<long, DynamicObject> dicUnitInfo = AppServiceContext.ViewService.LoadWithCache(ctx, unitIds, unitForm.BusinessInfo.GetSubBusinessInfo(new List<string> { "FUNITID", "FPRECISION" }).GetDynamicObjectType(), false).ToDictionary(o => o.GetDynamicObjectItemValue<long>("Id"));
			foreach (DynamicObject resultObj in dataOrders)
			{
				// 按物料和单位取换算率
				string cacheKeyStr = $"{(resultObj["MATERIALID"] as DynamicObject).GetDynamicObjectItemValue<long>("MsterId", 0)}_{resultObj.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0)}_{resultObj.GetDynamicObjectItemValue<long>("UnitID_Id", 0)}";

				var index = lstConvertCache.IndexOf(cacheKeyStr);

				pUc = dicUnitConvert[index];

				// 第二阶及以下的子项
				if (Convert.ToInt32(resultObj["BomLevel"]) > 1)
				{
					// 获取父项
					var parent = dataOrders.Where(o => ((object)o["RowId"]).ToString().Equals(((object)resultObj["ParentEntryId"]).ToString())).FirstOrDefault();

					// 父项为跳层编码时，按累计损耗重新计算
					if (parent != null && Convert.ToBoolean(parent["ISSkip"]))
					{
						// Under a skip-coded parent, the accumulated scrap rate and accumulated
						// fixed scrap replace the row's own values.
						resultObj["ScrapRate"] = resultObj["BillAccuScrapRate"];
						resultObj["BaseFixScrapQty"] = resultObj["BillAccuFixScrapRate"];
						if (lossFormula == Enu_ScrapRateType.MergeBilateralSuffering)
						{
							// Formula: need × (1 + rate/100) × num / den + fix. For example, need
							// 10, rate 10, num 2, den 1 and fix 1 give 23.
							resultObj["BaseActualQty"] = resultObj.GetDynamicObjectItemValue<decimal>("NeedQty", 0) * (1 + (resultObj.GetDynamicObjectItemValue<decimal>("BillAccuScrapRate", 0) / 100)) * resultObj.GetDynamicObjectItemValue<decimal>("AccuNumerator", 0) / resultObj.GetDynamicObjectItemValue<decimal>("AccuDenominator", 0) + resultObj.GetDynamicObjectItemValue<decimal>("BillAccuFixScrapRate", 0);
						}
						else
						{
							// Formula: need × num / (1 − rate/100) / den + fix. The same inputs as
							// above give about 23.22.
							resultObj["BaseActualQty"] = resultObj.GetDynamicObjectItemValue<decimal>("NeedQty", 0) * resultObj.GetDynamicObjectItemValue<decimal>("AccuNumerator", 0) / (1 - resultObj.GetDynamicObjectItemValue<decimal>("BillAccuScrapRate", 0) / 100) / resultObj.GetDynamicObjectItemValue<decimal>("AccuDenominator", 0) + resultObj.GetDynamicObjectItemValue<decimal>("BillAccuFixScrapRate", 0);
						}
					}

					// 23 is used when the base unit is not found in the loaded unit data.
					int precision = 23; // 单位基本精度，从单位表里取
					if (dicUnitInfo.TryGetValue(resultObj.GetDynamicObjectItemValue<int>("BaseUnitId_Id"), out DynamicObject uitObj))
					{
						precision = uitObj.GetDynamicObjectItemValue<int>("Precision");
					}

					// 按单位精度处理数量并换算为计量单位数量
					decimal dBaseActualQty = Convert.ToDecimal(resultObj.GetDynamicObjectItemValue<decimal>("BaseActualQty", 0));
					// The base quantity is rounded first and then converted to the order unit, so
					// ActualQty comes from the rounded value.
					resultObj["BaseActualQty"] = MFGQtyConvertUtil.QtyRound(dBaseActualQty, precision, 2);
					resultObj["ActualQty"] = pUc.ConvertQty(resultObj.GetDynamicObjectItemValue<decimal>("BaseActualQty", 0), "");

					decimal dBaseFixScrapQty = Convert.ToDecimal(resultObj.GetDynamicObjectItemValue<decimal>("BaseFixScrapQty", 0));
					resultObj["BaseFixScrapQty"] = MFGQtyConvertUtil.QtyRound(dBaseFixScrapQty, precision, 2);
					resultObj["FixScrapQty"] = pUc.ConvertQty(resultObj.GetDynamicObjectItemValue<decimal>("BaseFixScrapQty", 0), "");
				}
			}
			// Skip rows are removed only after every quantity is computed, because their children
			// needed the skip flag on the parent. They are collected first, so removal does not
			// disturb the enumeration.
			if (true == isDeleteSkip)
			{
				resultList.AddRange(expandResults.Where(o => Convert.ToBoolean(o["ISSkip"])));
				foreach (DynamicObject skip in resultList)
				{
					expandResults.Remove(skip);
				}
			}
		}

		/// <summary>
		/// 计算计划BOM物料的分子分母
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="plBomRow">计划BOM行</param>
		/// <param name="dictMaterialItems">key 物料Id value 物料属性及单位</param>
		/// <param name="pUC"></param>
		private void ConvertNumDen(Context ctx, PLBOMENTRY plBomRow, Dictionary<long, DynamicObject> dictMaterialItems, UnitConvert pUC)
		{
			DynamicObject material = plBomRow.MaterialIdChild;
			// Uses the row's loaded material, or the plan data from the dictionary. When neither
			// is available, the numerator and denominator stay unchanged.
			if (material == null && !dictMaterialItems.TryGetValue(plBomRow.MaterialIdChild_Id, out material)) return;
			IxbeNo.Core.BD.ServiceArgs.GetUnitConvertRateArgs sourceArg = new GetUnitConvertRateArgs()
			{
				PrimaryKey = plBomRow.MaterialIdChild_Id,
				MasterId = Convert.ToInt64(material["MsterId"]),
				SourceUnitId = plBomRow.BaseUnitId_Id,
				DestUnitId = plBomRow.UnitIDChild_Id,
			};
			UnitConvert uC = AppServiceContext.BDService.GetUnitConvertRate(ctx, sourceArg);
			// The numerator converts with the child's own base-to-child-unit rate. The denominator
			// converts with the product's rate passed in as pUC. For example, base numerator 2 at
			// rate 1/1000 becomes 0.002.
			plBomRow.Numerator = uC.ConvertQty(plBomRow.BaseNumerator, "");
			plBomRow.Denominator = pUC.ConvertQty(plBomRow.BASEDENOMINATOR, "");
		}
	
		/// <summary>
		/// The data model of the plan order split form for one plan order (SplitService.BuildSplitDataModel).
		/// </summary>
		public DynamicObject BuildDataModel(Context ctx, DynamicObject planOrder)
		{
			// Creates a new SplitService on each call and passes only the context and the order.
			return new SplitService().BuildSplitDataModel(ctx, planOrder);
		}
}
}
