/*
 * Applies cascade adjustments to subcontract production material list bills. GetBillAdjustRow
 * narrows the adjustment rows to those whose bill may still be edited. EditBillData then splits
 * the rows: AdjType "A" rows become new entry rows through AddBillEntryRow, and every other row
 * rewrites ratios on an existing entry. For those edited entries, quantities are recomputed
 * through ISUBPPBOMCalQtyService and converted to base units by ConvertUnitQty and GetUnitRate.
 * Each added row's link to its new entry is stored in dicAddRowMapp, which RecordRelation later
 * reads, so RecordRelation must be called after EditBillData on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.SUB;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
	/// <summary>
	/// 生产用料清单（委外）的级联处理器
	/// </summary>
	public class SubPPBOMEditAction : AbstractCascadeToEdit
	{
		/// <summary>
		/// The form id given to the base is the same literal EditBillData uses as the first part of
		/// its AdjustPPBomDataRowDic lookup key.
		/// </summary>
		public SubPPBOMEditAction(Context ctx) : base(ctx, "SUB_PPBOM") { }
		/// <summary>
		/// Maps each "A" adjustment row to the entry row AddBillEntryRow created for it;
		/// RecordRelation reads it to copy the new entry's Id and Seq back onto the adjustment row.
		/// </summary>
		private Dictionary<DynamicObject, DynamicObject> dicAddRowMapp = new Dictionary<DynamicObject, DynamicObject>();

		#region 重载
		/// <summary>
		/// 获取单据调整明细数据集(子类重写)
		/// </summary>
		/// <param name="adjEntryData"></param>
		/// <returns></returns>
		public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
		{
			var lstReturn = new List<DynamicObject>();
			// The base-class filter runs first; if nothing survives, the empty list is returned
			// without loading any bill.
			adjEntryData = base.GetBillAdjustRow(adjEntryData);
			if (ListUtils.IsEmpty(adjEntryData))
			{
				return lstReturn;
			}

			// Bill ids are made distinct so each referenced bill is loaded once, however many
			// adjustment rows point at it.
			var lstReqOrderId = adjEntryData.Select(p => p.GetDynamicValue<long>("ARelationInterId")).Distinct().ToList();
			// GetSubBusinessInfo narrows the metadata around FSubReqType, so Load reads a reduced
			// object; the loop below reads SubReqType_Id and DocumentStatus from it.
			var mdBillInfo = GetFormMetadataByFormId(BillFormId).BusinessInfo.GetSubBusinessInfo(new List<string> { "FSubReqType"});
			// Keyed by bill Id; if an adjustment row refers to a bill that Load did not return,
			// the lookup in the loop throws KeyNotFoundException.
			var lstBillData = AppServiceContext.ViewService.Load(_context, lstReqOrderId.Select(p => (object)p).ToArray(), mdBillInfo.GetDynamicObjectType()).ToDictionary(p => Convert.ToInt64(p["Id"]));
			//获取委外用料清单动态参数，判读是否使用清单
			foreach (var adjRow in adjEntryData)
			{
				var reqOrderInterId = adjRow.GetDynamicValue<long>("ARelationInterId");
				var billData = lstBillData[reqOrderInterId];
				var subReqType = billData.GetDynamicValue<string>("SubReqType_Id");
				// The bill-type parameter is loaded for each adjustment row, using that row's bill
				// type.
				var ppbomPara = AppServiceContext.BusinessDataService.LoadBillTypePara(_context, "SubReqOrderParamSetting", subReqType, true);
				// The parameter value is compared as text, so only a value whose string form is
				// exactly "True" turns the option on.
				var useppbomPara = ppbomPara["IsUsePPBOMCH"].ToString().Equals("True");
				var billStatus = billData.GetDynamicValue<string>("DocumentStatus");
				// A row is dropped only when both conditions hold. For example, with the option on
				// and status "C" the row is skipped; with the option on and status "B" it is kept.
				if (!useppbomPara || !StringUtils.EqualsIgnoreCase(billStatus, "C"))//没有启用系统参数，或者用料清单还没有确认就忽略处理
				{
					lstReturn.Add(adjRow);
				}
			}
			return lstReturn;
		}


		
		/// <summary>
		/// 修改当前单据数据(子类重写)
		/// </summary>
		/// <param name="lstAjdRows"></param>
		/// <returns></returns>
		public override List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows, List<DynamicObject> lstBillData)
		{
			// Nothing is added to this list in this method, so callers always get it back empty;
			// all changes are made in place on the lstBillData objects.
			var lstReturnChangeBillKey = new List<KeyValuePair<object, object>>();
			// If either list is empty, no service is resolved and no bill is touched.
			if (ListUtils.IsEmpty(lstBillData) || ListUtils.IsEmpty(lstAjdRows))
			{
				return lstReturnChangeBillKey;
			}
			//委外用料清单服务
			var svc = AppServiceContext.GetService<ISUBPPBOMCalQtyService>();
			//委外用料清单原始数据
			var dicBillData = lstBillData.ToDictionary(p => p.GetDynamicValue<long>("Id"));
			#region 数据处理
			var lstChangeEntryRow = new List<DynamicObject>();
			var lstAddEntryRow = new List<DynamicObject>();
			foreach (var ajdRow in lstAjdRows)
			{
				//级联类型
				var adjType = ajdRow.GetDynamicValue<string>("AdjType");
				// Adds are only collected here and handled after the loop, so the IndexOf lookups
				// below never see rows this call appends.
				if (StringUtils.EqualsIgnoreCase(adjType, "A"))
				{
					lstAddEntryRow.Add(ajdRow);
					continue;
				}
				var billId = ajdRow.GetDynamicValue<long>("ARelationInterId");
				// Every non-add row must point at a bill in lstBillData; otherwise the dictionary
				// indexer throws.
				var billData = dicBillData[billId];
				var lstEntryData = billData["PPBomEntry"] as DynamicObjectCollection;
				// The entry index is rebuilt for each adjustment row, so edits to one row never
				// leave a stale lookup for the next.
				var dicEntryData = lstEntryData.ToDictionary(p => p.GetDynamicValue<long>("Id"));
				var changeEntryId = ajdRow.GetDynamicValue<long>("ARelationEntryId");
				var changeEntryRow = dicEntryData[changeEntryId];
				//----备注栏位，级联处理时备注
				changeEntryRow.SetDynamicObjectItemValue("MEMO", changeEntryRow.GetDynamicValue<LocaleValue>("MEMO")[this._context.UserLocale.LCID] + ResManager.LoadKDString("级联调整", "015094000026827", SubSystemType.MFG));
				lstChangeEntryRow.Add(changeEntryRow);
				//需要修改的分录行关键字
				var dataKey = String.Format(keyFormat, 
					"SUB_PPBOM",//生产用料清单(委外)
					billId, 
					changeEntryId.ToString());

				//如果从物料清单中查询到了此编码的待调整的数据
				DynamicObject matchPPbomEntryRow = null;
				// When matching adjustment data exists, ratios, scrap rate and fixed scrap are all
				// taken from it. Otherwise only the four ratio fields come from the adjustment
				// row, and scrap values stay as they were. This must happen before the service
				// calls below, which compute from billData at the entry's index.
				if (AdjustPPBomDataRowDic.TryGetValue(dataKey, out matchPPbomEntryRow))
				{
					//分子分子1
					changeEntryRow["BaseNumerator"] = matchPPbomEntryRow.GetDynamicValue<decimal>("BaseNumerator");
					changeEntryRow["Numerator"] = matchPPbomEntryRow.GetDynamicValue<decimal>("Numerator");
					//分母分母1
					changeEntryRow["BaseDenominator"] = matchPPbomEntryRow.GetDynamicValue<decimal>("BaseDenominator");
					changeEntryRow["Denominator"] = matchPPbomEntryRow.GetDynamicValue<decimal>("Denominator");
					//报废率
					changeEntryRow["ScrapRate"] = matchPPbomEntryRow.GetDynamicValue<decimal>("ScrapRate");
					//固定损耗
					changeEntryRow["FixScrapQty"] = matchPPbomEntryRow.GetDynamicValue<decimal>("FixScrapQty");
					changeEntryRow["BaseFixScrapQTY"] = matchPPbomEntryRow.GetDynamicValue<decimal>("BaseFixScrapQTY");
				}
				else
				{
					//分子分子1
					changeEntryRow["BaseNumerator"] = ajdRow.GetDynamicValue<decimal>("BaseNumerator");
					changeEntryRow["Numerator"] = ajdRow.GetDynamicValue<decimal>("Numerator");
					//分母分母1
					changeEntryRow["BaseDenominator"] = ajdRow.GetDynamicValue<decimal>("Basedenominator");
					changeEntryRow["Denominator"] = ajdRow.GetDynamicValue<decimal>("Denominator");
				}
				//标准用量
				changeEntryRow["StdQty"] = svc.CalStdQty(_context, billData, lstEntryData.IndexOf(changeEntryRow));
				//已领用量
				var materialType = changeEntryRow.GetDynamicValue<int>("MaterialType");
				// PickedQty is recalculated only for MaterialType 2; entries of other types keep
				// their current value. ConvertUnitQty applies the same rule to BasePickedQty.
				if (materialType == 2)
				{
					changeEntryRow["PickedQty"] = svc.CalPickedQty(_context, billData, lstEntryData.IndexOf(changeEntryRow));
				}
				//未领用量
				changeEntryRow["NeedQty"] = svc.CalNeedQty(_context, billData, lstEntryData.IndexOf(changeEntryRow)); ;
				//应发数量
				changeEntryRow["MustQty"] = svc.CalMustQty(_context, billData, lstEntryData.IndexOf(changeEntryRow)); ;
				//已消耗量
				changeEntryRow["ConsumeQty"] = svc.CalConsumeQty(_context, billData, lstEntryData.IndexOf(changeEntryRow)); ;
				//在制量
				changeEntryRow["WipQty"] = svc.CalWipQty(_context, billData, lstEntryData.IndexOf(changeEntryRow)); ;
			}
			// Base-unit conversion runs once over all edited entries, so the conversion rates are
			// fetched in a single service call.
			if (!ListUtils.IsEmpty(lstChangeEntryRow))
			{
				//处理基本单位数量
				ConvertUnitQty(lstChangeEntryRow);
			}
			//新增物料
			if (!ListUtils.IsEmpty(lstAddEntryRow))
			{
				// Added rows are matched to bills through the same dicBillData, so each new entry
				// goes into the in-memory bill object that was edited above.
				AddBillEntryRow(lstAddEntryRow, dicBillData);
			}
			#endregion
			return lstReturnChangeBillKey;
		}

		public override void RecordRelation(List<DynamicObject> lstAjdRows, IOperationResult operationResult)
		{
			// Ids are written back only when the operation reported no validation errors and at
			// least one entry was added.
			if (ListUtils.IsEmpty(operationResult.ValidationErrors)// 不存在校验
				&& !ListUtils.IsEmpty(dicAddRowMapp))
			{
				foreach (var rowItem in dicAddRowMapp)
				{
					// The adjustment row now points at the new entry by its Id and Seq, the same
					// fields non-add rows already carry.
					rowItem.Key["ARelationEntryId"] = rowItem.Value["Id"];
					rowItem.Key["ARelationEntrySeq"] = rowItem.Value["Seq"];
				}
			}
		}
		#endregion

		#region 私有方法
		/// <summary>
		/// 新增生产用料清单(委外)明细物料
		/// </summary>
		/// <param name="lstAddRows">新增数据</param>
		/// <param name="dicBillData"></param>
		private void AddBillEntryRow(List<DynamicObject> lstAddRows, Dictionary<long, DynamicObject> dicBillData)
		{
			// An empty list leaves dicAddRowMapp unchanged.
			if (ListUtils.IsEmpty(lstAddRows))
			{
				return;
			}
			// 处理关联字段
			// 根据业务对象，获取IDynamicFormView
			foreach (var adjRow in lstAddRows)
			{
				var ppbomId = adjRow.GetDynamicValue<long>("ARelationInterId");
				// Unlike EditBillData, this key uses the row's own form id and CascadeRowID
				// instead of an entry id.
				var dataKey = string.Format(keyFormat, adjRow.GetDynamicValue<string>("ARelationFormId_Id"), ppbomId, adjRow.GetDynamicValue<string>("CascadeRowID"));
				//如果从物料清单中查询到了此编码的待调整的数据
				DynamicObject matchPPbomEntryRow = null;
				// Rows with no matching data are skipped: no entry is created and no mapping is
				// recorded.
				if (AddPPBomDataRowDic.TryGetValue(dataKey, out matchPPbomEntryRow))
				{
					var billData = dicBillData[ppbomId];
					// The view wraps the same billData object, so the row created through its
					// model appears in billData's PPBomEntry collection.
					var view = GetBillEditView(ppbomId, billData);
					//这一步是为了获取分录列对象，分录对象并不是直接保存的，而是先保存到内存中
					view.Model.CreateNewEntryRow("FEntity");
					//因为新增分录列不会被马上保存。所以这一步需要直接修改内存中的分录列对象
					var lstEntryData = billData["PPBomEntry"] as DynamicObjectCollection;
					// The last element is taken as the row just created, which relies on
					// CreateNewEntryRow appending at the end.
					var newPPBomEntryRow = lstEntryData[lstEntryData.Count - 1];
					MapPPBomEntryField(newPPBomEntryRow, matchPPbomEntryRow);
					// The adjustment row object itself is the key, so RecordRelation can write
					// straight back onto it.
					dicAddRowMapp[adjRow] = newPPBomEntryRow;
				}
			}
		}
		/// <summary>
		/// 生产用料清单字段关联
		/// </summary>
		/// <param name="ppbomAjustRow"></param>
		/// <param name="newPPBomEntryRow"></param>
		private void MapPPBomEntryField(DynamicObject newPPBomEntryRow, DynamicObject ppbomAjustRow)
		{
			//行ID
			newPPBomEntryRow["RowId"] = Guid.NewGuid().ToString();
			//展开类型
			newPPBomEntryRow["RowExpandType"] = 16;
			//父行ID
			newPPBomEntryRow["ParentRowId"] = String.Empty;
			//物料编码
			newPPBomEntryRow["MaterialID_Id"] = ppbomAjustRow["MaterialID_Id"];
			//物料类型
			newPPBomEntryRow["MaterialType"] = ppbomAjustRow["MaterialType"];
			//使用比例
			newPPBomEntryRow["UseRate"] = ppbomAjustRow["UseRate"];
			//分子
			newPPBomEntryRow["Numerator"] = ppbomAjustRow["Numerator"];
			//基础分子
			newPPBomEntryRow["BaseNumerator"] = ppbomAjustRow["BaseNumerator"];
			//分母
			newPPBomEntryRow["Denominator"] = ppbomAjustRow["Denominator"];
			//基础分母
			newPPBomEntryRow["BaseDenominator"] = ppbomAjustRow["BaseDenominator"];
			//标准用量
			newPPBomEntryRow["StdQty"] = ppbomAjustRow["StdQty"];
			//基本标准用量
			newPPBomEntryRow["BaseStdQty"] = ppbomAjustRow["BaseStdQty"];
			//应发数量
			newPPBomEntryRow["MustQty"] = ppbomAjustRow["MustQty"];
			//基本应发数量
			newPPBomEntryRow["BaseMustQty"] = ppbomAjustRow["BaseMustQty"];
			//单位ID
			newPPBomEntryRow["UnitID_Id"] = ppbomAjustRow["UnitID_Id"];
			//基础单位ID
			newPPBomEntryRow["BaseUnitID_Id"] = ppbomAjustRow["BaseUnitID_Id"];
			//固定损耗
			newPPBomEntryRow["FixScrapQty"] = ppbomAjustRow["FixScrapQty"];
			//基本单位固定损耗
			newPPBomEntryRow["BaseFixScrapQTY"] = ppbomAjustRow["BaseFixScrapQTY"];
			//报废率
			newPPBomEntryRow["ScrapRate"] = ppbomAjustRow["ScrapRate"];
			//领料车间
			newPPBomEntryRow["ChildSupplyOrgId_Id"] = ppbomAjustRow["ChildSupplyOrgId_Id"];
			//BOM编码
			newPPBomEntryRow["BOMID_Id"] = ppbomAjustRow["BOMID_Id"];
			//物料跟踪号
			newPPBomEntryRow["MTONO"] = ppbomAjustRow["MTONO"];
			//辅助属性
			newPPBomEntryRow["AuxPropID_Id"] = ppbomAjustRow["AuxPropID_Id"];
			//用量类型
			newPPBomEntryRow["DosageType"] = ppbomAjustRow["DosageType"];
			//货主类型
			newPPBomEntryRow["OwnerTypeId"] = ppbomAjustRow["OwnerTypeId"];
			//货主
			newPPBomEntryRow["OwnerID_Id"] = ppbomAjustRow["OwnerID_Id"];
			//批号
			newPPBomEntryRow["Lot_Id"] = ppbomAjustRow["Lot_Id"];
			//货主组织
			newPPBomEntryRow["SupplyOrg_Id"] = ppbomAjustRow["SupplyOrg_Id"];
			//仓库
			newPPBomEntryRow["StockID_Id"] = ppbomAjustRow["StockID_Id"];
			//仓位
			newPPBomEntryRow["StockLocID_Id"] = ppbomAjustRow["StockLocID_Id"];
			//调出业务组织
			newPPBomEntryRow["SrcTransOrgId_Id"] = ppbomAjustRow["SrcTransOrgId_Id"];
			//调出仓库
			newPPBomEntryRow["SrcTransStockId_Id"] = ppbomAjustRow["SrcTransStockId_Id"];
			//调出仓位
			newPPBomEntryRow["SrcTransStockLocId_Id"] = ppbomAjustRow["SrcTransStockLocId_Id"];
			//发料类型
			newPPBomEntryRow["IssueType"] = ppbomAjustRow["IssueType"];
			//倒冲类型
			newPPBomEntryRow["BackFlushType"] = ppbomAjustRow["BackFlushType"];
			//超发控制
			newPPBomEntryRow["OverControlMode"] = ppbomAjustRow["OverControlMode"];
			//应发数量统计损耗
			newPPBomEntryRow["IsGetScrapd"] = ppbomAjustRow["IsGetScrapd"];
			//关键材料
			newPPBomEntryRow["IsKeyComponent"] = ppbomAjustRow["IsKeyComponent"];
			//需求日期
			newPPBomEntryRow["NeedDate"] = ppbomAjustRow["NeedDate"];
			//独立需求
			newPPBomEntryRow["IsMrpRun"] = ppbomAjustRow["IsMrpRun"];
			//保留类型
			newPPBomEntryRow["ReserveType"] = ppbomAjustRow["ReserveType"];
			//时间单位
			newPPBomEntryRow["TimeUnit"] = ppbomAjustRow["TimeUnit"];
			//偏置时间
			newPPBomEntryRow["OffsetTime"] = ppbomAjustRow["OffsetTime"];
			//需求数量
			if (newPPBomEntryRow.GetDynamicValue("IsGetScrapd", false))
			{
                // NeedQty depends on the IsGetScrapd value just copied from the source. With
                // StdQty 100 and MustQty 105, NeedQty is 105 when the flag is set and 100 when it
                // is not; the base fields follow the same choice.
                newPPBomEntryRow["NeedQty"] = ppbomAjustRow["MustQty"];
                newPPBomEntryRow["BaseNeedQty"] = ppbomAjustRow["BaseMustQty"];
            }
			else
			{
                newPPBomEntryRow["NeedQty"] = ppbomAjustRow["StdQty"];
                newPPBomEntryRow["BaseNeedQty"] = ppbomAjustRow["BaseStdQty"];
            }
			//未领数量
			newPPBomEntryRow["NoPickedQty"] = newPPBomEntryRow["NeedQty"];
			// The not-picked quantities start equal to the need quantities in both units, so they
			// follow whichever branch ran above.
			newPPBomEntryRow["BaseNoPickedQty"] = newPPBomEntryRow["BaseNeedQty"];
		}

		/// <summary>
		/// 转换基本单位数量
		/// </summary>
		/// <param name="lstChangeRow"></param>
		public void ConvertUnitQty(List<DynamicObject> lstChangeRow)
		{
			// With no rows, no conversion rates are requested.
			if (ListUtils.IsEmpty(lstChangeRow))
			{
				return;
			}
			//获取换算系数
			var unitRateDic = GetUnitRate(lstChangeRow);
			// This key format must match GetUnitKey's; otherwise the lookup below cannot find the
			// rate that was fetched.
			var keyFormat = "{0}_{1}_{2}";
			//给基本数量赋值
			foreach (var changeEntryRow in lstChangeRow)
			{
				var changeMaterial = changeEntryRow.GetDynamicValue<DynamicObject>("MaterialID");
				// The key uses the material's msterID with the row's unit and base unit, so rows
				// with the same material and unit pair share one rate.
				var changeMasterID = changeMaterial.GetDynamicValue<long>("msterID");
				var key = string.Format(keyFormat, changeMasterID, changeEntryRow.GetDynamicValue<long>("UnitID_Id"), changeEntryRow.GetDynamicValue<long>("BaseUnitID_Id"));
				// A key missing from the returned rates throws KeyNotFoundException.
				var unitConvert = unitRateDic[key];
				// Each base quantity is converted from its own already-recomputed unit quantity.
				// This is why EditBillData calls this method only after its loop.
				changeEntryRow["BaseStdQty"] = unitConvert.ConvertQty(changeEntryRow.GetDynamicValue<decimal>("StdQty"), "");
				//已领用量
				var materialType = changeEntryRow.GetDynamicValue<int>("MaterialType");
				if (materialType == 2)
				{
					changeEntryRow["BasePickedQty"] = unitConvert.ConvertQty(changeEntryRow.GetDynamicValue<decimal>("PickedQty"), "");
				}
				changeEntryRow["BaseNeedQty"] = unitConvert.ConvertQty(changeEntryRow.GetDynamicValue<decimal>("NeedQty"), "");
				changeEntryRow["BaseMustQty"] = unitConvert.ConvertQty(changeEntryRow.GetDynamicValue<decimal>("MustQty"), "");
				changeEntryRow["BaseConsumeQty"] = unitConvert.ConvertQty(changeEntryRow.GetDynamicValue<decimal>("ConsumeQty"), "");
				changeEntryRow["BaseWipQty"] = unitConvert.ConvertQty(changeEntryRow.GetDynamicValue<decimal>("WipQty"), "");
			}
		}

		/// <summary>
		/// 获取单位换算比率
		/// </summary>
		/// <param name="lstChangeEntryData"></param>
		/// <returns></returns>
		public Dictionary<string, UnitConvert> GetUnitRate(IEnumerable<DynamicObject> lstChangeEntryData)
		{
			var dicUnitRate = new Dictionary<string, UnitConvert>();
			if (ListUtils.IsEmpty(lstChangeEntryData))
			{
				// An empty input returns an empty dictionary without calling the service.
				return dicUnitRate;
			}
			//获取物料换算信息
			var lstMaterialKey = new List<string>();
			var lstUnitKey = new List<string>();
			foreach (var changeEntryRow in lstChangeEntryData)
			{
				//获取换算组键值
				lstUnitKey = GetUnitKey(changeEntryRow);
				foreach (var item in lstUnitKey)
				{
					// Duplicate keys are dropped, so each material and unit pair is requested
					// once.
					if (!lstMaterialKey.Contains(item))
					{
						lstMaterialKey.Add(item);
					}
				}
			}
			//获取物料换算系数
			dicUnitRate = AppServiceContext.CommonService.GetUnitConvertRates(_context, lstMaterialKey);
			// The dictionary from the service replaces the empty one created at the start.
			return dicUnitRate;
		}

		/// <summary>
		/// 根据物料行，获取单位换算系数
		/// </summary>
		/// <param name="changeEntryRow"></param>
		/// <returns></returns>
		private List<string> GetUnitKey(DynamicObject changeEntryRow)
		{
			// Produces a single key per row in the same material, unit and base-unit format that
			// ConvertUnitQty builds.
			var keyFormat = "{0}_{1}_{2}";
			var lstkey = new List<string>();
			var changeMaterial = changeEntryRow.GetDynamicValue<DynamicObject>("MaterialID");
			var changeMasterID = changeMaterial.GetDynamicValue<long>("msterID");
			//单位换算键
			var key = string.Format(keyFormat, changeMasterID, changeEntryRow.GetDynamicValue<long>("UnitID_Id"), changeEntryRow.GetDynamicValue<long>("BaseUnitID_Id"));
			lstkey.Add(key);
			return lstkey;
		}
		#endregion
	}
}
