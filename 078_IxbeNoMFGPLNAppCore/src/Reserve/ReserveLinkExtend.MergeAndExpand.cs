/*
 * Collapses duplicate reservation-link entry rows and fills reservation-link demand and supply
 * rows from selection objects. MegerReserveLinkEntry merges rows in two passes: a general pass
 * that skips any group containing link type "4" rows, then a pass only for those rows with a
 * coarser key. MegerReserveLinkEntryLogSrc merges on supply identity alone and records the merged
 * row ids. ExpandSuppyData reads supply-side attributes from a supply document row into a
 * ReserveLinkSupplyRow, and ToReserveLinkSupplyRow then writes that object onto an entry row,
 * whose identity and LinkType fields the merge methods later group on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
	/// <summary>
	/// 预留关系扩展
	/// </summary>
	public static partial class ReserveLinkExtend
	{
		/// <summary>
		/// 合并预留关系BOS分录
		/// </summary>
		public static void MegerReserveLinkEntry(DynamicObject reserveLink)
		{
			var row = reserveLink["Entity"] as DynamicObjectCollection;
			// With zero or one entry row nothing can be merged, so the collection is left
			// untouched.
			if (row.Count < 2) return;  // 少一行就不用分组操作了
			//联副产品供应汇总
			List<DynamicObject> outSrcLink = row.Where(p => p.GetDynamicValue<string>("LinkType", null).Equals("4")).ToList();
			// The key covers supply bill, reserve bill, stock source and both dates, so rows merge
			// only when all ten values match after trimming; missing strings count as empty and
			// missing dates as DateTime.MinValue.
			var groupRow = row.GroupBy(p => new
			{
				SupplyFormId = p.GetDynamicValue<string>("SupplyFormID_Id", "").Trim(),
				SupplyInterId = p.GetDynamicValue<string>("SupplyInterID", "").Trim(),
				SupplyEntryId = p.GetDynamicValue<string>("SupplyEntryID", "").Trim(),
				ResvBillInterId = p.GetDynamicValue<string>("ReserveBillInterID", "").Trim(),
				ResvBillEntryId = p.GetDynamicValue<string>("ReserveBillEntryID", "").Trim(),
				SrcFormId = p.GetDynamicValue<string>("StockFormId_Id", "").Trim(),
				SrcInterId = p.GetDynamicValue<string>("StockInterId", "").Trim(),
				SrcEntryId = p.GetDynamicValue<string>("StockEntryId", "").Trim(),
				ResDate = p.GetDynamicValue("ReserveDate", DateTime.MinValue),
				ReleaseDate = p.GetDynamicValue("ReleaseDate", DateTime.MinValue)
			});
			// GroupBy buffers the whole collection when enumeration starts, so removing rows from
			// the collection inside this loop does not disturb the groups being walked.
			foreach (var item in groupRow)
			{
				var sumSupplyQty = new decimal(0);
				//只有一行不需要处理
				if (item.Count() > 1)
				{
					// 联副产品情况下来源单有可能一样，但不能被合并，所以要做判断
					bool hasOutSrcLink = false;
					foreach (DynamicObject p in item)
					{
						// A group mixing ordinary and type "4" rows is skipped as a whole, so its
						// ordinary rows also stay unmerged.
						if (outSrcLink.Contains(p))
						{
							hasOutSrcLink = true;
							break;
						}
					}

					if (!hasOutSrcLink)
					{
						// Example: three matching rows with BaseSupplyQty 10, 20 and 5 give 35;
						// the first row keeps 35 and the other two are removed.
						sumSupplyQty = item.Sum(p => p.GetDynamicObjectItemValue("BaseSupplyQty", new decimal(0)) + sumSupplyQty);
						var sumSecQty = item.Sum(p => p.GetDynamicObjectItemValue("SecQty", new decimal(0)));
						var first = true; //是否是第一行，如果第一行的话那么就累计数量赋值到第一行
						foreach (var value in item)
						{
							if (first)
							{
								value["BaseSupplyQty"] = sumSupplyQty;
								value["SecQty"] = sumSecQty;
							}
							else
							{
								// Only the first row of a group survives; it keeps its own fields
								// and gets the summed quantities.
								row.Remove(value);
							}
							first = false;
						}
					}
				}
			}
			if (outSrcLink.IsEmpty() == false)
			{
				// Type "4" rows are regrouped by supply form, supply bill id and both dates only,
				// ignoring entry ids and stock source, so rows from different entries of one
				// supply bill merge here.
				var groupOutRow = outSrcLink.GroupBy(p => new
				{
					SupplyFormId = p.GetDynamicValue<string>("SupplyFormID_Id", "").Trim(),
					SupplyInterId = p.GetDynamicValue<string>("SupplyInterID", "").Trim(),
					ResDate = p.GetDynamicValue("ReserveDate", DateTime.MinValue),
					ReleaseDate = p.GetDynamicValue("ReleaseDate", DateTime.MinValue)
				});
				foreach (var items in groupOutRow)
				{
					var sumSupplyQty = new decimal(0);
					var secQty = new decimal(0);
					//只有一行不需要处理
					if (items.Count() > 1)
					{
						// This pass also adds up SecQty, like the first pass, so the surviving
						// row carries both totals.
						sumSupplyQty = items.Sum(p => p.GetDynamicObjectItemValue("BaseSupplyQty", new decimal(0))) + sumSupplyQty;
						secQty = items.Sum(p => p.GetDynamicObjectItemValue("SecQty", new decimal(0))) + secQty;
						var first = true; //是否是第一行，如果第一行的话那么就累计数量赋值到第一行
						foreach (var value in items)
						{
							if (first)
							{
								value["BaseSupplyQty"] = sumSupplyQty;
								value["SecQty"] = secQty;
							}
							else
							{
								// Removal uses the instances held in outSrcLink, which are the
								// same objects as in the entry collection.
								row.Remove(value);
							}
							first = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// 合并预留关系BOS分录
		/// </summary>
		public static void MegerReserveLinkEntryLogSrc(DynamicObject reserveLink)
		{
			// Same early exit as the other merge: fewer than two rows means nothing to group.
			var row = reserveLink["Entity"] as DynamicObjectCollection;
			if (row.Count < 2) return;  // 少一行就不用分组操作了

			// Only the supply form, bill and entry ids form the key; dates, reserve bill and link
			// type are ignored, and SecQty is not summed.
			var groupRow = row.GroupBy(p => new
			{
				SupplyFormId = p.GetDynamicObjectItemValue("SupplyFormID_Id", "").Trim(),
				SupplyInterId = p.GetDynamicObjectItemValue("SupplyInterID", "").Trim(),
				SupplyEntryId = p.GetDynamicObjectItemValue("SupplyEntryID", "").Trim()
			});
			foreach (var item in groupRow)
			{
				// Example: a group of rows with Id 101 and 102 yields "101,102", which is written
				// to EntryPkId of the surviving row so the merged ids stay traceable.
				var entrys = string.Join(",", item.Select(o => o["Id"]));
				var sumSupplyQty = new decimal(0);
				//只有一行不需要处理
				if (item.Count() > 1)
				{
					// Single-row groups skip this block, so their EntryPkId is not set here.
					sumSupplyQty = item.Sum(p => p.GetDynamicObjectItemValue("BaseSupplyQty", new decimal(0)) + sumSupplyQty);
					var first = true; //是否是第一行，如果第一行的话那么就累计数量赋值到第一行
					foreach (var value in item)
					{
						if (first)
						{
							value["EntryPkId"] = entrys;
							value["BaseSupplyQty"] = sumSupplyQty;
						}
						else
						{
							row.Remove(value);
						}
						first = false;
					}
				}
			}
		}

		/// <summary>
		/// Copies demand, parent demand and source demand bill identities and the BOM usage figures
		/// onto a demand entry row, tagging it with the fixed form id "PLN_RESERVELINK".
		/// </summary>
		public static void ToReserveLinkDemandRow(this ReserveLinkDeamndRow reserveSelectRow, DynamicObject DemandRow)
		{
			DemandRow["FFormId"] = "PLN_RESERVELINK";
			DemandRow["DemandFormID_Id"] = reserveSelectRow.DemandInfo.FormID;
			DemandRow["DemandInterID"] = reserveSelectRow.DemandInfo.InterID;
			DemandRow["DemandEntryID"] = reserveSelectRow.DemandInfo.EntryID;
			DemandRow["DemandBillNO"] = reserveSelectRow.DemandInfo.BillNo;
			DemandRow["ParentFormID_Id"] = reserveSelectRow.ParentDemandInfo.FormID;
			DemandRow["ParentInterID"] = reserveSelectRow.ParentDemandInfo.InterID;
			DemandRow["ParentEntryID"] = reserveSelectRow.ParentDemandInfo.EntryID;
			DemandRow["ParentBillNO"] = reserveSelectRow.ParentDemandInfo.BillNo;
			DemandRow["SrcFormID_Id"] = reserveSelectRow.SrcDemandInfo.FormID;
			DemandRow["SrcInterID"] = reserveSelectRow.SrcDemandInfo.InterID;
			DemandRow["SrcEntryID"] = reserveSelectRow.SrcDemandInfo.EntryID;
			DemandRow["SrcBillNo"] = reserveSelectRow.SrcDemandInfo.BillNo;
			DemandRow["DemandOrgID_Id"] = reserveSelectRow.DemandOrgID;
			DemandRow["DemandDate"] = reserveSelectRow.DemandDate;
			DemandRow["Material_Id"] = reserveSelectRow.DemandMaterialID;
			DemandRow["BaseDemandUnitId_Id"] = reserveSelectRow.BaseUnitId;
			DemandRow["BaseDemandQty"] = reserveSelectRow.BaseDemandQty;
			DemandRow["ReserveType"] = reserveSelectRow.ReserveType;
			DemandRow["Priority"] = reserveSelectRow.Priority;
			DemandRow["BomEntryId"] = reserveSelectRow.BomEntryId;
			DemandRow["BaseNumerator"] = reserveSelectRow.BaseNumerator;
			DemandRow["BaseDenominator"] = reserveSelectRow.BaseDenominator;
			DemandRow["BaseFixScrapQty"] = reserveSelectRow.BaseFixScrapQty;
            DemandRow["ScrapRate"] = reserveSelectRow.ScrapRate;
            DemandRow["DosageType"] = reserveSelectRow.DosageType;
            DemandRow["SupRate"] = reserveSelectRow.SupRate;
        }

		/// <summary>
		/// Writes a supply selection onto a supply entry row; the identity fields written here are
		/// the ones the merge methods group on.
		/// </summary>
		public static void ToReserveLinkSupplyRow(
			this ReserveLinkSupplyRow reserveSelectRow,
			DynamicObject supplyRow,
			bool isCreate = false)
		{
			supplyRow["SupplyFormID_Id"] = reserveSelectRow.SupplyBillInfo.FormID;
			supplyRow["SupplyInterID"] = reserveSelectRow.SupplyBillInfo.InterID;
			supplyRow["SupplyEntryID"] = reserveSelectRow.SupplyBillInfo.EntryID;
			supplyRow["SupplyBillNO"] = reserveSelectRow.SupplyBillInfo.BillNo;
			supplyRow["SupplyEntityKey"] = reserveSelectRow.SupplyBillInfo.Entrykey;

			// For inventory supply the supply identity becomes the inventory record, and the
			// original supply bill ids move into the Stock* fields, which form the source part of
			// the first-pass merge key.
			if (reserveSelectRow.InventoryInfo.FormID.Equals("STK_Inventory"))
			{
				supplyRow["SupplyFormID_Id"] = reserveSelectRow.InventoryInfo.FormID;
				supplyRow["SupplyInterID"] = reserveSelectRow.InventoryInfo.InterID;
				supplyRow["SupplyEntryID"] = reserveSelectRow.InventoryInfo.EntryID;
				supplyRow["SupplyBillNO"] = reserveSelectRow.InventoryInfo.BillNo;
				// SupplyEntityKey still comes from the supply bill, not the inventory record.
				supplyRow["SupplyEntityKey"] = reserveSelectRow.SupplyBillInfo.Entrykey;
				supplyRow["StockFormId_Id"] = reserveSelectRow.SupplyBillInfo.FormID;
				supplyRow["StockInterId"] = reserveSelectRow.SupplyBillInfo.InterID;
				supplyRow["StockEntryId"] = reserveSelectRow.SupplyBillInfo.EntryID;
			}
			supplyRow["ReserveBillInterID"] = reserveSelectRow.ReserveBillInfo.InterID;
			supplyRow["ReserveBillEntryID"] = reserveSelectRow.ReserveBillInfo.EntryID;
			supplyRow["ReserveBillNO"] = reserveSelectRow.ReserveBillInfo.BillNo;
			supplyRow["SupplyMaterialID_Id"] = reserveSelectRow.SupplyMaterialID;
			supplyRow["SupplyOrgId_Id"] = reserveSelectRow.SupplyOrgID;
			supplyRow["SupplyDate"] = reserveSelectRow.SupplyDate;
			supplyRow["SupplyStockID_Id"] = reserveSelectRow.SupplyStockID;
			supplyRow["SupplyStockLocID_Id"] = reserveSelectRow.SupplyStockLocID;
			supplyRow["SupplyBomID_Id"] = reserveSelectRow.SupplyBomID;
			supplyRow["SupplyLot_Id"] = reserveSelectRow.SupplyLotId;
			supplyRow["SupplyLot_Text"] = reserveSelectRow.SupplyLot_Text;
			supplyRow["SupplyMtoNO"] = reserveSelectRow.SupplyMtoNO;
			supplyRow["SupplyProjectNO"] = reserveSelectRow.SupplyProjectNO;
			supplyRow["SupplyAuxpropID_Id"] = reserveSelectRow.SupplyAuxpropID;
			supplyRow["BaseSupplyUnitID_Id"] = reserveSelectRow.BaseSupplyUnitID;
			// A zero yield rate is stored as 100.
			supplyRow["YieldRate"] = reserveSelectRow.YieldRate == 0 ? 100 : reserveSelectRow.YieldRate;
			supplyRow["BaseSupplyQty"] = reserveSelectRow.BaseSupplyQty;
			supplyRow["SupplyPriority"] = reserveSelectRow.SupplyPriority;
			// LinkType is written only when the row is created, as the enum's numeric string,
			// which matches the "4" test in MegerReserveLinkEntry; updates keep the existing
			// value.
			if (isCreate)
			{
				supplyRow["LinkType"] = ((int)reserveSelectRow.LinkType).ToString();
			}
		}

		/// <summary>
		/// 补齐供应方数据
		/// </summary>
		/// <param name="reserveSelectRow"></param>
		/// <param name="metaData">供需操作元数据</param>
		/// <param name="supplyRowData">供应方数据</param>
		/// <param name="supplyBusinessInfo">供应方元数据</param>
		public static void ExpandSuppyData(
			this ReserveLinkSupplyRow reserveSelectRow,
			UpdateReserveLinkBusinessServiceMeta metaData,
			DynamicObject supplyRowData,
			BusinessInfo supplyBusinessInfo)
		{
			// With null metadata nothing is filled and the row keeps its current values.
			if (metaData != null)
			{
				// The entity holding the mapped material field decides which entity the row model
				// reads from and whether an entry id exists.
				var materalField = supplyBusinessInfo.GetField(metaData.SupplyMaterialField);
				var entity = materalField.Entity;
				// Wraps the raw supply data so the overload's field reads go through the same
				// row-model calls as the DynamicRowModel overload.
				var supplyDataModel = new BOSDynamicRow(supplyRowData, entity.Key, supplyBusinessInfo); 
				// Bill identity is derived only when no form id was set, so an identity already
				// supplied by the caller is kept.
				if (string.IsNullOrWhiteSpace(reserveSelectRow.SupplyBillInfo.FormID))
				{
					reserveSelectRow.SupplyBillInfo.FormID = supplyBusinessInfo.GetForm().Id;
					reserveSelectRow.SupplyBillInfo.InterID =
						supplyDataModel.GetFieldSimpleValue(supplyBusinessInfo.GetForm().PkFieldName).ToString();
					Field billNoField = supplyBusinessInfo.GetBillNoField();
					reserveSelectRow.SupplyBillInfo.BillNo = supplyDataModel.GetFieldSimpleValue(billNoField.Key) as String;
					// Header-level material fields leave EntryID unchanged; for entry entities the
					// entry key is read through the field named entity key, underscore, entry
					// primary key name.
					if (entity is EntryEntity)
					{
						reserveSelectRow.SupplyBillInfo.EntryID =
							supplyDataModel.GetFieldSimpleValue(entity.Key + "_" + entity.EntryPkFieldName).ToString();
					}
				}

				// Each mapped attribute is read through GetMapFieldValue with a per-field default:
				// 0 for ids, DateTime.Now for the supply date, 100 for yield rate and empty
				// strings for MTO and project numbers.
				reserveSelectRow.SupplyMaterialID =
					GetMapFieldValue(supplyDataModel, metaData.SupplyMaterialField, 0L);
				reserveSelectRow.SupplyOrgID =
					GetMapFieldValue(supplyDataModel, metaData.SupplyOrgIdField, 0L);
				reserveSelectRow.SupplyStockID =
					GetMapFieldValue(supplyDataModel, metaData.SupplyStockField, 0L);
				reserveSelectRow.SupplyStockLocID =
					GetMapFieldValue(supplyDataModel, metaData.SupplyStockLocField, 0L);
				reserveSelectRow.BaseSupplyUnitID =
					GetMapFieldValue(supplyDataModel, metaData.BaseSupplyUnitField, 0L);
				reserveSelectRow.SupplyBomID =
					GetMapFieldValue(supplyDataModel, metaData.SupplyBomField, 0L);
				reserveSelectRow.SupplyLotId =
					GetMapFieldValue(supplyDataModel, metaData.SupplyLotField, 0L);
				reserveSelectRow.SupplyAuxpropID =
					GetMapFieldValue(supplyDataModel, metaData.SupplyAuxpropField, 0L);
				reserveSelectRow.SupplyDate =
					GetMapFieldValue(supplyDataModel, metaData.SupplyDateField, DateTime.Now);
				reserveSelectRow.YieldRate =
					GetMapFieldValue(supplyDataModel, metaData.YieldRateField, new decimal(100));

				// A yield rate of zero or below is replaced by 100.
				if (reserveSelectRow.YieldRate <= new decimal(0))
				{
					reserveSelectRow.YieldRate = new decimal(100);
				}

				// A positive quantity already on the selection wins; the document quantity is read
				// only when the current value is zero or negative.
				if (reserveSelectRow.BaseSupplyQty <= new decimal(0))
				{
					reserveSelectRow.BaseSupplyQty =
						GetMapFieldValue(supplyDataModel, metaData.BaseSupplyQtyField, new decimal(0));
				}

				reserveSelectRow.SupplyMtoNO = GetMapFieldValue(supplyDataModel, metaData.SupplyMtoNoField, "");
				reserveSelectRow.SupplyProjectNO = GetMapFieldValue(supplyDataModel, metaData.SupplyProjectNoField, "");

				//补齐供应优先级
				reserveSelectRow.SupplyPriority = 0;
			}
		}

		/// <summary>
		/// 补齐供应方数据
		/// </summary>
		/// <param name="reserveSelectRow"></param>
		/// <param name="metaData">供需操作元数据</param>
		/// <param name="supplyRowModel">供应方数据</param>
		/// <param name="supplyBusinessInfo">供应方元数据</param>
		public static void ExpandSuppyData(
			this ReserveLinkSupplyRow reserveSelectRow,
			UpdateReserveLinkBusinessServiceMeta metaData,
			DynamicRowModel supplyRowModel,
			BusinessInfo supplyBusinessInfo)
		{
			// Same fill as the DynamicObject overload, but reads from a row model the caller has
			// already built, so no wrapper is created here.
			if (metaData != null)
			{
				var materalField = supplyBusinessInfo.GetField(metaData.SupplyMaterialField);
				var entity = materalField.Entity;
				// As in the other overload, identity comes from the row only when the form id is
				// blank or whitespace.
				if (string.IsNullOrWhiteSpace(reserveSelectRow.SupplyBillInfo.FormID))
				{
					reserveSelectRow.SupplyBillInfo.FormID = supplyBusinessInfo.GetForm().Id;
					reserveSelectRow.SupplyBillInfo.InterID =
						supplyRowModel.GetFieldSimpleValue(supplyBusinessInfo.GetForm().PkFieldName).ToString();
					Field billNoField = supplyBusinessInfo.GetBillNoField();
					reserveSelectRow.SupplyBillInfo.BillNo =
						supplyRowModel.GetFieldSimpleValue(billNoField.Key) as String;
					if (entity is EntryEntity)
					{
						reserveSelectRow.SupplyBillInfo.EntryID =
							supplyRowModel.GetFieldSimpleValue(entity.Key + "_" + entity.EntryPkFieldName).ToString();
					}
				}

				reserveSelectRow.SupplyMaterialID =
					GetMapFieldValue(supplyRowModel, metaData.SupplyMaterialField, 0L);
				reserveSelectRow.SupplyOrgID =
					GetMapFieldValue(supplyRowModel, metaData.SupplyOrgIdField, 0L);
				reserveSelectRow.SupplyStockID =
					GetMapFieldValue(supplyRowModel, metaData.SupplyStockField, 0L);
				reserveSelectRow.SupplyStockLocID =
					GetMapFieldValue(supplyRowModel, metaData.SupplyStockLocField, 0L);
				reserveSelectRow.BaseSupplyUnitID =
					GetMapFieldValue(supplyRowModel, metaData.BaseSupplyUnitField, 0L);
				reserveSelectRow.SupplyBomID =
					GetMapFieldValue(supplyRowModel, metaData.SupplyBomField, 0L);
				reserveSelectRow.SupplyLotId =
					GetMapFieldValue(supplyRowModel, metaData.SupplyLotField, 0L);
				reserveSelectRow.SupplyAuxpropID =
					GetMapFieldValue(supplyRowModel, metaData.SupplyAuxpropField, 0L);
				reserveSelectRow.SupplyDate =
					GetMapFieldValue(supplyRowModel, metaData.SupplyDateField, DateTime.Now);
				reserveSelectRow.YieldRate =
					GetMapFieldValue(supplyRowModel, metaData.YieldRateField, new decimal(100));

				// Non-positive yield rates fall back to 100, matching the other overload.
				if (reserveSelectRow.YieldRate <= new decimal(0))
				{
					reserveSelectRow.YieldRate = new decimal(100);
				}

				// Existing positive quantities are kept; only zero or negative ones are read from
				// the document.
				if (reserveSelectRow.BaseSupplyQty <= new decimal(0))
				{
					reserveSelectRow.BaseSupplyQty =
						GetMapFieldValue(supplyRowModel, metaData.BaseSupplyQtyField, new decimal(0));
				}

				// MTO and project numbers default to empty strings when the mapped fields yield
				// nothing.
				reserveSelectRow.SupplyMtoNO = GetMapFieldValue(supplyRowModel, metaData.SupplyMtoNoField, "");
				reserveSelectRow.SupplyProjectNO = GetMapFieldValue(supplyRowModel, metaData.SupplyProjectNoField, "");

				//补齐供应优先级
				reserveSelectRow.SupplyPriority = 0;
			}
		}
	}
}
