/*
 * Writes edits from the ticked rows of the form's OrderEntity grid back to saved PRD_MO and
 * SUB_SUBREQORDER bills. Each form id goes through the same pipeline. Its rows pass
 * ValidateNetWorkCtrl, and the bills that pass are reloaded. Each bill and entry is checked
 * against the values the grid last showed, and the allowed fields are copied onto the loaded
 * entries and onto linked entries that share their Group. Changed bills are saved in one batch per
 * form, and messages from every stage go into one IOperationResult. The network-control results
 * are committed only after both saves, just before the result is shown.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillView;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SubTreeEntity = IxbeNo.MFG.Common.BusinessEntity.SUB.SubReqBillView.TreeEntity;
using MaterialProduce = IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.MaterialProduce;
namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
	public partial class PCPlatForm : AbstractDynamicFormPlugIn
	{
		/// <summary>
		/// Works on one shared IOperationResult. A mismatch is appended as a FatalError entry and
		/// does not stop the method, so one stale bill does not block saving the others. A bill is
		/// saved only when at least one of its selected entries reached the edit step.
		/// </summary>
		private void SaveOrderDatas()
		{
			// OrderEntity holds the grid rows. Each row carries ORDERFORMID_Id, ORDERID and
			// ORDERENTRYID, which point to the bill and entry it shows, plus the values the user
			// edited and the statuses the grid displayed.
			DynamicObjectCollection orderEntries = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("OrderEntity", null);
			// Only ticked rows of the two order forms count. Ticked rows of any other form are
			// ignored and get no message.
			List<DynamicObject> selectedRows = (from g in orderEntries
			where g.GetDynamicValue("IsSelect", false) && (g.GetDynamicValue<string>("ORDERFORMID_Id", null) == "PRD_MO" || g.GetDynamicValue<string>("ORDERFORMID_Id", null) == "SUB_SUBREQORDER")
			select g).ToList<DynamicObject>();
			// Nothing is loaded, locked or logged when no qualifying row is ticked; the user only
			// sees the notice.
			if (selectedRows.IsEmpty<DynamicObject>())
			{
				this.View.ShowMessage(ResManager.LoadKDString("未勾选任何生产、委外订单分录", "0151515153521030042742", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
				return;
			}
			// Both network-control lists start empty, so the CommitNetworkCtrl calls at the end
			// always get a list, even when one form has no rows or its branch is skipped.
			IOperationResult operationResult = new OperationResult();
			List<NetworkCtrlResult> networkCtrl = new List<NetworkCtrlResult>();
			List<NetworkCtrlResult> subNetworkCtrl = new List<NetworkCtrlResult>();
			List<DynamicObject> moBillsToSave = new List<DynamicObject>();
			// Loaded outside the PRD_MO branch because the save step near the end reuses its
			// BusinessInfo.
			FormMetadata formMetadata = MetaDataServiceHelper.Load(base.Context, "PRD_MO", true) as FormMetadata;
			List<DynamicObject> moRows = (from w in selectedRows
			where w.GetDynamicValue<string>("ORDERFORMID_Id", null) == "PRD_MO"
			select w).ToList<DynamicObject>();
			if (!moRows.IsEmpty<DynamicObject>())
			{
				// Gets operationResult and hands back networkCtrl, which is committed at the end
				// of this method. The returned ORDERID values are the only bills processed
				// further; when the list is empty the whole PRD_MO branch is skipped.
				List<long> lockedMoIds = this.ValidateNetWorkCtrl(moRows, formMetadata, operationResult, out networkCtrl);
				if (!lockedMoIds.IsEmpty<long>())
				{
					// Rows whose bill is not in the returned list are dropped here, so those bills
					// are neither loaded, compared nor saved.
					moRows = (from w in moRows
					where lockedMoIds.Contains(w.GetDynamicValue("ORDERID", 0L))
					select w).ToList<DynamicObject>();
					// ORDERID stays an object because BusinessDataServiceHelper.Load takes an
					// object array of keys. Duplicates are removed because several grid rows can
					// point at one bill.
					List<object> moIds = (from s in moRows
					select s.GetDynamicValue<object>("ORDERID", null)).Distinct<object>().ToList<object>();
					// Entry ids from all selected bills go into one list. It filters the
					// TreeEntity rows below and is the key list for the pick-data query.
					List<long> moEntryIds = (from s in moRows
					select s.GetDynamicValue("ORDERENTRYID", 0L)).Distinct<long>().ToList<long>();
					// moRowsByEntry feeds the staleness checks and moEntry feeds the edit step.
					// The two are built the same way, so an entry found in one is found in the
					// other. When two grid rows share an entry id, only the first row of the group
					// is read.
					Dictionary<long, IGrouping<long, DynamicObject>> moRowsByEntry = moRows.GroupBy((DynamicObject g) => g.GetDynamicValue("ORDERENTRYID", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);
					DynamicObject[] moBills = BusinessDataServiceHelper.Load(base.Context, moIds.ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType());
					// Grouped by bill so the DOCUMENTSTATUS shown in the grid can be compared with
					// the status of the freshly loaded bill.
					Dictionary<long, IGrouping<long, DynamicObject>> moRowsByBill = moRows.GroupBy((DynamicObject g) => g.GetDynamicValue("ORDERID", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);
					Dictionary<long, IGrouping<long, DynamicObject>> moEntry = moRows.GroupBy((DynamicObject g) => g.GetDynamicValue("ORDERENTRYID", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);
					// Unit conversions are keyed as material master id, order unit and base unit.
					// They turn order-unit quantities into base units for entries whose two units
					// differ.
					Dictionary<string, UnitConvert> orderUnitRateDatas = this.GetOrderUnitRateDatas(moRows);
					Dictionary<long, IGrouping<long, DynamicObject>> moPickDatas = new Dictionary<long, IGrouping<long, DynamicObject>>();
					// Pick data for all selected entries is fetched in one call and then passed to
					// CalMoPickStatus for each entry.
					moPickDatas = PCPlatForgaldeRoHelper.GetPrdPPBOMPickDatas(base.Context, moEntryIds);
					foreach (DynamicObject moBill in moBills)
					{
						long moBillId = moBill.GetDynamicValue("ID", 0L);
						string moDocStatus = moBill.GetDynamicValue<string>("DocumentStatus", null);
						string moBillNo = moBill.GetDynamicValue<string>("BillNo", null);
						IGrouping<long, DynamicObject> moBillGridRows;
						// When the bill's DocumentStatus differs from the one the grid showed, the
						// whole bill is skipped and one FatalError is recorded. A bill with no
						// grid rows of its own skips this check.
						if (moRowsByBill.TryGetValue(moBillId, out moBillGridRows) && moDocStatus != moBillGridRows.FirstOrDefault<DynamicObject>().GetDynamicValue<string>("DOCUMENTSTATUS", null))
						{
							operationResult.OperateResult.Add(new OperateResult
							{
								Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
								Message = string.Format(ResManager.LoadKDString("单据编编号为{0}的生产订单单据状态有变化，修改的字段无法保存，请刷新", "0151515153521000022740", SubSystemType.MFG, new object[0]), moBillNo),
								SuccessStatus = false,
								MessageType = MessageType.FatalError
							});
						}
						else
						{
							// Set by any entry that reaches the edit step. It alone decides
							// whether the bill goes into moBillsToSave.
							bool moChanged = false;
							DynamicObjectCollection moTreeEntries = moBill.GetDynamicValue<DynamicObjectCollection>("TreeEntity", null);
							// moEntryIds spans all selected bills, so entries are matched by id
							// only. Entries of this bill that were not ticked in the grid are left
							// alone.
							foreach (DynamicObject moTreeRow in from w in moTreeEntries
							where moEntryIds.Contains(w.GetDynamicValue("ID", 0L))
							select w)
							{
								// These are the current values from the reloaded bill. They are
								// compared below with what the grid showed.
								long moEntryId = moTreeRow.GetDynamicValue("ID", 0L);
								int moSeq = moTreeRow.GetDynamicValue("SEQ", 0);
								string moEntryStatus = moTreeRow.GetDynamicValue<string>("Status", null);
								decimal moQty = moTreeRow.GetDynamicValue("Qty", 0.0m);
								DateTime moPlanStart = moTreeRow.GetDynamicValue<DateTime>("PlanStartDate", default(DateTime));
								DateTime moPlanFinish = moTreeRow.GetDynamicValue<DateTime>("PlanFinishDate", default(DateTime));
								long moWorkShopId = moTreeRow.GetDynamicValue("WorkShopID_Id", 0L);
								IGrouping<long, DynamicObject> moEntryGridRows;
								// Guard checks follow. Each failure records one FatalError and
								// breaks out of this bill's entry loop, so later entries of the
								// bill are not processed. Entries edited before the break keep
								// moChanged set, so the bill is still saved with them.
								if (moRowsByEntry.TryGetValue(moEntryId, out moEntryGridRows))
								{
									string gridMoStatus = moEntryGridRows.FirstOrDefault<DynamicObject>().GetDynamicValue<string>("OrderStatus", null);
									decimal gridMoQty = moEntryGridRows.FirstOrDefault<DynamicObject>().GetDynamicValue("ORDERQTY", 0.0m);
									DateTime gridMoPlanStart = moEntryGridRows.FirstOrDefault<DynamicObject>().GetDynamicValue("PlanStartDate", default(DateTime));
									DateTime gridMoPlanFinish = moEntryGridRows.FirstOrDefault<DynamicObject>().GetDynamicValue<DateTime>("PlanFinishDate", default(DateTime));
									long gridMoWorkShopId = moEntryGridRows.FirstOrDefault<DynamicObject>().GetDynamicValue("ORDERWORKSHOPID_Id", 0L);
									// When the entry status differs from the grid's OrderStatus,
									// nothing from this entry is applied, not even the remark.
									if (moEntryStatus != gridMoStatus)
									{
										operationResult.OperateResult.Add(new OperateResult
										{
											Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
											Message = string.Format(ResManager.LoadKDString("单据编编号为{0}的生产订单第{1}行业务状态有变化，修改的字段无法保存，请刷新", "0151515153521030042765", SubSystemType.MFG, new object[0]), moBillNo, moSeq),
											SuccessStatus = false,
											MessageType = MessageType.FatalError
										});
										break;
									}
									// Quantity may only differ when the entry status is 1 or 2 and
									// the document status is neither B nor C. Example: an entry in
									// status 3 with bill Qty 100 and grid 120 fails here. An entry
									// in status 1 with the same numbers passes, as long as the
									// bill's status is not B or C.
									if ((moEntryStatus != "1" && moEntryStatus != "2" || moDocStatus == "C" || moDocStatus == "B") && moQty != gridMoQty)
									{
										operationResult.OperateResult.Add(new OperateResult
										{
											Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
											Message = string.Format("单据编编号为{0}的生产订单第{1}行数量有变化，修改的字段无法保存，请刷新", moBillNo, moSeq),
											SuccessStatus = false,
											MessageType = MessageType.FatalError
										});
										break;
									}
									// For entries outside status 1 and 2, plan start, plan finish
									// and workshop must all match the grid. Entries in status 1 or
									// 2 may change them.
									if (moEntryStatus != "1" && moEntryStatus != "2" && (moPlanStart != gridMoPlanStart || moPlanFinish != gridMoPlanFinish || moWorkShopId != gridMoWorkShopId))
									{
										operationResult.OperateResult.Add(new OperateResult
										{
											Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
											Message = string.Format("单据编编号为{0}的生产订单第{1}行生产车间、计划开工日期、计划完工日期有变化，修改的字段无法保存，请刷新", moBillNo, moSeq),
											SuccessStatus = false,
											MessageType = MessageType.FatalError
										});
										break;
									}
								}
								IGrouping<long, DynamicObject> moEditRows;
								// This is the edit step. It is reached only when no guard broke
								// the loop for this entry.
								if (moEntry.TryGetValue(moEntryId, out moEditRows))
								{
									// Only entries in status 1 or 2 get their quantities, dates
									// and workshop rewritten. Entries in other statuses that
									// passed the guards only get the remark below.
									if (moEntryStatus == "1" || moEntryStatus == "2")
									{
										// New values come from the first grid row of the entry,
										// with the order-unit and base-unit quantities both taken
										// as the grid holds them.
										decimal newMoQty = moEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue("ORDERQTY", 0.0m);
										decimal newMoBaseQty = moEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue("BASEUNITQTY", 0.0m);
										long newMoWorkShopId = moEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue("ORDERWORKSHOPID_Id", 0L);
										decimal newMoNoStockInQty = moEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue("NOINSTOCKQTY", 0.0m);
										decimal newMoBaseNoStockInQty = moEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue("BASENOSTOCKINQTY", 0.0m);
										DateTime newMoPlanStart = moEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue("PlanStartDate", default(DateTime));
										DateTime newMoPlanFinish = moEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue<DateTime>("PlanFinishDate", default(DateTime));
										decimal moYieldRate = moTreeRow.GetDynamicValue("YieldRate", 0.0m);
										// Yield quantity in the order unit. Example: new qty 200
										// with YieldRate 95 gives 200 × 95 / 100 = 190.
										decimal moYieldQty = newMoQty * moYieldRate / 100m;
										// The base copies equal the order-unit values unless the
										// unit conversion below replaces them.
										decimal moBaseYieldQty = moYieldQty;
										DynamicObject moMaterial = moTreeRow.GetDynamicValue<DynamicObject>("MaterialId", null);
										// The over and short rates come from the first
										// MaterialProduce row of the entry's material.
										decimal moOverRate = moMaterial.GetDynamicValue<DynamicObjectCollection>("MaterialProduce", null).FirstOrDefault<DynamicObject>().GetDynamicValue("FinishReceiptOverRate", 0.0m);
										// Upper stock-in limit. Example: 200 with an over rate of
										// 10 gives 200 × 1.1 = 220.
										decimal moStockInLimitH = newMoQty * (1m + moOverRate / 100m);
										decimal moBaseStockInLimitH = moStockInLimitH;
										decimal moShortRate = moMaterial.GetDynamicValue<DynamicObjectCollection>("MaterialProduce", null).FirstOrDefault<DynamicObject>().GetDynamicValue("FinishReceiptShortRate", 0.0m);
										// Lower stock-in limit. Example: 200 with a short rate of
										// 5 gives 200 × 0.95 = 190.
										decimal moStockInLimitL = newMoQty * (1m - moShortRate / 100m);
										decimal moBaseStockInLimitL = moStockInLimitL;
										long moUnitId = moTreeRow.GetDynamicValue("UnitId_Id", 0L);
										long moBaseUnitId = moTreeRow.GetDynamicValue("BaseUnitId_Id", 0L);
										// When the order unit and base unit match, the base values
										// stay equal to the order-unit ones.
										if (moUnitId != moBaseUnitId)
										{
											// This key must match the format built by
											// GetOrderUnitRateDatas. When no rate is found, the
											// base values stay as the unconverted order-unit
											// numbers.
											string key = string.Format("{0}_{1}_{2}", moMaterial.GetDynamicValue("MsterId", 0L), moUnitId, moBaseUnitId);
											UnitConvert unitConvert;
											if (orderUnitRateDatas.TryGetValue(key, out unitConvert))
											{
												moBaseYieldQty = unitConvert.ConvertQty(moYieldQty, "");
												moBaseStockInLimitH = unitConvert.ConvertQty(moStockInLimitH, "");
												moBaseStockInLimitL = unitConvert.ConvertQty(moStockInLimitL, "");
											}
										}
										// Runs before the linked-row loop. That loop copies
										// PickMtlQty, BasePickMtlQty and PickMtrlStatus from this
										// row as they stand after this call.
										this.CalMoPickStatus(moEntryId, moTreeRow, moPickDatas);
										string moProductType = moTreeRow.GetDynamicValue<string>("ProductType", null);
										// A row with ProductType 1 drives the other rows of the
										// same bill that share its Group value.
										if (moProductType == "1")
										{
											int entryGroup = moTreeRow.GetDynamicObjectItemValue("Group", 0);
											// Only rows of the same Group whose ProductType is not
											// 1 are linked. This row and any other ProductType 1
											// rows are excluded.
											List<DynamicObject> linkedMoRows = (from w in moTreeEntries
											where w.GetDynamicObjectItemValue("Group", 0L) == (long)entryGroup && w.GetDynamicObjectItemValue<string>("ProductType", null) != "1"
											select w).ToList<DynamicObject>();
											if (!linkedMoRows.IsEmpty<DynamicObject>())
											{
												// These keys put the base unit before the unit, the
												// reverse of the order key, because linked rows are
												// converted from base quantity to order unit. Rates
												// are fetched once per driving row.
												List<string> linkedMoRateKeys = linkedMoRows.Select((DynamicObject x) => string.Format("{0}_{1}_{2}", (x["MaterialId"] as DynamicObject).GetDynamicValue("msterID", 0L), x.GetDynamicValue("BaseUnitId_Id", 0L), x.GetDynamicValue("UnitId_Id", 0L))).Distinct<string>().ToList<string>();
												Dictionary<string, UnitConvert> unitConvertRates = MFGServiceHelper.GetUnitConvertRates(base.Context, linkedMoRateKeys);
												// Reads this row's BaseUnitQty before it is
												// overwritten further down, so the ratio is new
												// order qty over old base qty. Example: new qty 150
												// over old base qty 100 gives 1.5, and a linked row
												// with base qty 40 becomes 60. A zero BaseUnitQty
												// makes this decimal division throw.
												decimal moScale = newMoQty / moTreeRow.GetDynamicObjectItemValue("BaseUnitQty", 0.0m);
												foreach (DynamicObject linkedMoRow in linkedMoRows)
												{
													TreeEntity treeEntity = new TreeEntity(linkedMoRow);
													decimal linkedMoBaseQty = treeEntity.BaseUnitQty * moScale;
													// A linked row is left untouched when its scaled
													// base quantity would fall below StockInQuaSelQty or
													// below RepQuaSelQty.
													if (!(linkedMoBaseQty < treeEntity.StockInQuaSelQty) && !(linkedMoBaseQty < treeEntity.RepQuaSelQty))
													{
														// When ISNEWLC is above 1, the linked row keeps its
														// quantities and limits. Its dates, workshop and
														// pick values are still copied.
														int keepLinkedQty = (linkedMoRow.GetDynamicValue("ISNEWLC", 0) > 1) ? 1 : 0;
														if (keepLinkedQty == 0)
														{
															treeEntity.BaseUnitQty = linkedMoBaseQty;
															treeEntity.BaseYieldQty = treeEntity.BaseYieldQty * moScale;
															// The limits use the linked material's own over and
															// short rates. Example: 60 with an over rate of 10
															// gives 66, and a short rate of 5 gives 57.
															treeEntity.BaseStockInLimitH = linkedMoBaseQty * (1m + treeEntity.MaterialId.MaterialProduceList.FirstOrDefault<MaterialProduce>().FinishReceiptOverRate / 100m);
															treeEntity.BaseStockInLimitL = linkedMoBaseQty * (1m - treeEntity.MaterialId.MaterialProduceList.FirstOrDefault<MaterialProduce>().FinishReceiptShortRate / 100m);
														}
														treeEntity.PlanStartDate = new DateTime?(newMoPlanStart);
														treeEntity.PlanFinishDate = new DateTime?(newMoPlanFinish);
														treeEntity.WorkShopID_Id = newMoWorkShopId;
														if (keepLinkedQty == 0)
														{
															// Rounding uses the precision and round type of the
															// linked row's base unit. It runs after scaling, so
															// the order-unit values converted below come from
															// rounded base values.
															int linkedMoPrecision = Convert.ToInt32(treeEntity.BaseUnitId.Precision);
															int linkedMoRoundType = Convert.ToInt32(treeEntity.BaseUnitId.RoundType);
															treeEntity.BaseUnitQty = this.QtyRound(treeEntity.BaseUnitQty, linkedMoPrecision, linkedMoRoundType);
															treeEntity.BaseYieldQty = this.QtyRound(treeEntity.BaseYieldQty, linkedMoPrecision, linkedMoRoundType);
															treeEntity.BaseStockInLimitH = this.QtyRound(treeEntity.BaseStockInLimitH, linkedMoPrecision, linkedMoRoundType);
															treeEntity.BaseStockInLimitL = this.QtyRound(treeEntity.BaseStockInLimitL, linkedMoPrecision, linkedMoRoundType);
															string linkedMoRateKey = string.Format("{0}_{1}_{2}", treeEntity.MaterialId.MsterID, treeEntity.BaseUnitId_Id, treeEntity.UnitId_Id);
															UnitConvert linkedMoConvert;
															// Without a matching rate, the linked row's
															// order-unit fields keep their previous values while
															// its base fields change.
															if (unitConvertRates.TryGetValue(linkedMoRateKey, out linkedMoConvert))
															{
																treeEntity.Qty = linkedMoConvert.ConvertQty(treeEntity.BaseUnitQty, "");
																treeEntity.YieldQty = linkedMoConvert.ConvertQty(treeEntity.BaseYieldQty, "");
																treeEntity.StockInLimitH = linkedMoConvert.ConvertQty(treeEntity.BaseStockInLimitH, "");
																treeEntity.StockInLimitL = linkedMoConvert.ConvertQty(treeEntity.BaseStockInLimitL, "");
															}
														}
														// Linked rows take the pick quantities and pick
														// status of the driving row.
														decimal moPickMtlQty = moTreeRow.GetDynamicValue("PickMtlQty", 0.0m);
														decimal moBasePickMtlQty = moTreeRow.GetDynamicValue("BasePickMtlQty", 0.0m);
														treeEntity.PickMtlQty = moPickMtlQty;
														treeEntity.BasePickMtlQty = moBasePickMtlQty;
														string moPickMtrlStatus = moTreeRow.GetDynamicValue<string>("PickMtrlStatus", null);
														treeEntity.PickMtrlStatus = moPickMtrlStatus;
													}
												}
											}
										}
										long moMaterialId = moTreeRow.GetDynamicValue("MaterialId_Id", 0L);
										DynamicObject moSnUnit = moTreeRow.GetDynamicValue<DynamicObject>("SNUnitID", null);
										DynamicObject moBaseUnit = moTreeRow.GetDynamicValue<DynamicObject>("BaseUnitId", null);
										// SNQty comes from the helper, using the new base
										// quantity, the material and the SN and base units.
										decimal baseToUnitPrecisionQty = PCPlatForgaldeRoHelper.GetBaseToUnitPrecisionQty(base.Context, moMaterialId, moSnUnit, moBaseUnit, newMoBaseQty);
										// These writes come after the linked-row loop, so the
										// scale there was computed from the old BaseUnitQty.
										moTreeRow.SetDynamicObjectItemValue("SNQty", baseToUnitPrecisionQty);
										moTreeRow.SetDynamicObjectItemValue("Qty", newMoQty);
										moTreeRow.SetDynamicObjectItemValue("BaseUnitQty", newMoBaseQty);
										moTreeRow.SetDynamicObjectItemValue("WorkShopID_Id", newMoWorkShopId);
										moTreeRow.SetDynamicObjectItemValue("NoStockInQty", newMoNoStockInQty);
										moTreeRow.SetDynamicObjectItemValue("BaseNoStockInQty", newMoBaseNoStockInQty);
										moTreeRow.SetDynamicObjectItemValue("PlanStartDate", newMoPlanStart);
										moTreeRow.SetDynamicObjectItemValue("PlanFinishDate", newMoPlanFinish);
										moTreeRow.SetDynamicObjectItemValue("YieldQty", moYieldQty);
										moTreeRow.SetDynamicObjectItemValue("BaseYieldQty", moBaseYieldQty);
										moTreeRow.SetDynamicObjectItemValue("StockInLimitH", moStockInLimitH);
										moTreeRow.SetDynamicObjectItemValue("BaseStockInLimitH", moBaseStockInLimitH);
										moTreeRow.SetDynamicObjectItemValue("StockInLimitL", moStockInLimitL);
										moTreeRow.SetDynamicObjectItemValue("BaseStockInLimitL", moBaseStockInLimitL);
										moChanged = true;
									}
									// The remark is copied for every entry that passed the guards,
									// whatever its status.
									LocaleValue moFollowMemo = moEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue<LocaleValue>("FOLLOWMEMO", null);
									// FOLLOWMEMO is a LocaleValue; only its text for the LCID of
									// the context's LogLocale is written.
									string moRemarks = Convert.ToString(moFollowMemo[base.Context.LogLocale.LCID]);
									// Setting the flag here means that copying a remark alone is
									// enough to put the bill on the save list.
									moChanged = true;
									moTreeRow.SetDynamicObjectItemValue("FRemarks", moRemarks);
								}
							}
							if (moChanged)
							{
								moBillsToSave.Add(moBill);
							}
						}
					}
				}
			}
			// The same pipeline runs for SUB_SUBREQORDER rows. Its lists and metadata are kept
			// separate so this form is saved with its own BusinessInfo.
			List<DynamicObject> subBillsToSave = new List<DynamicObject>();
			FormMetadata subMetadata = MetaDataServiceHelper.Load(base.Context, "SUB_SUBREQORDER", true) as FormMetadata;
			List<DynamicObject> subRows = (from w in selectedRows
			where w.GetDynamicValue<string>("ORDERFORMID_Id", null) == "SUB_SUBREQORDER"
			select w).ToList<DynamicObject>();
			if (!subRows.IsEmpty<DynamicObject>())
			{
				// subNetworkCtrl is filled here and committed at the end together with the PRD_MO
				// results. When no ids come back, the branch is skipped.
				List<long> lockedSubIds = this.ValidateNetWorkCtrl(subRows, subMetadata, operationResult, out subNetworkCtrl);
				if (!lockedSubIds.IsEmpty<long>())
				{
					// Rows whose bill is not in the returned list are dropped, so those bills are
					// not loaded or saved.
					subRows = (from w in subRows
					where lockedSubIds.Contains(w.GetDynamicValue("ORDERID", 0L))
					select w).ToList<DynamicObject>();
					List<object> subIds = (from s in subRows
					select s.GetDynamicValue<object>("ORDERID", null)).Distinct<object>().ToList<object>();
					List<long> subEntryIds = (from s in subRows
					select s.GetDynamicValue("ORDERENTRYID", 0L)).Distinct<long>().ToList<long>();
					// subRowsByEntry and subEntry are built the same way. Only the first grid row
					// of each entry is read.
					Dictionary<long, IGrouping<long, DynamicObject>> subRowsByEntry = subRows.GroupBy((DynamicObject g) => g.GetDynamicValue("ORDERENTRYID", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);
					DynamicObject[] subBills = BusinessDataServiceHelper.Load(base.Context, subIds.ToArray(), subMetadata.BusinessInfo.GetDynamicObjectType());
					Dictionary<long, IGrouping<long, DynamicObject>> subRowsByBill = subRows.GroupBy((DynamicObject g) => g.GetDynamicValue("ORDERID", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);
					Dictionary<long, IGrouping<long, DynamicObject>> subEntry = subRows.GroupBy((DynamicObject g) => g.GetDynamicValue("ORDERENTRYID", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);
					// Keyed as material master id, order unit and base unit, as for PRD_MO. Here
					// it is used only for the yield quantity.
					Dictionary<string, UnitConvert> subUnitRateDatas = this.GetOrderUnitRateDatas(subRows);
					Dictionary<long, IGrouping<long, DynamicObject>> subPickDatas = new Dictionary<long, IGrouping<long, DynamicObject>>();
					subPickDatas = PCPlatForgaldeRoHelper.GetSubPPBOMPickDatas(base.Context, subEntryIds);
					foreach (DynamicObject subBill in subBills)
					{
						long subBillId = subBill.GetDynamicValue("ID", 0L);
						string subDocStatus = subBill.GetDynamicValue<string>("DocumentStatus", null);
						string subBillNo = subBill.GetDynamicValue<string>("BillNo", null);
						IGrouping<long, DynamicObject> subBillGridRows;
						// A stale document status skips the whole bill and records one FatalError.
						if (subRowsByBill.TryGetValue(subBillId, out subBillGridRows) && subDocStatus != subBillGridRows.FirstOrDefault<DynamicObject>().GetDynamicValue<string>("DOCUMENTSTATUS", null))
						{
							operationResult.OperateResult.Add(new OperateResult
							{
								Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
								Message = string.Format(ResManager.LoadKDString("单据编编号为{0}的委外订单单据状态有变化，修改的字段无法保存，请刷新", "0151515153521030042766", SubSystemType.MFG, new object[0]), subBillNo),
								SuccessStatus = false,
								MessageType = MessageType.FatalError
							});
						}
						else
						{
							bool subChanged = false;
							DynamicObjectCollection subTreeEntries = subBill.GetDynamicValue<DynamicObjectCollection>("TreeEntity", null);
							// Entries are matched by id against the ids of all selected bills.
							// Entries that were not ticked stay as loaded.
							foreach (DynamicObject subTreeRow in from w in subTreeEntries
							where subEntryIds.Contains(w.GetDynamicValue("ID", 0L))
							select w)
							{
								string subEntryStatus = subTreeRow.GetDynamicValue<string>("Status", null);
								decimal subQty = subTreeRow.GetDynamicValue("Qty", 0.0m);
								DateTime subPlanStart = subTreeRow.GetDynamicValue<DateTime>("PlanStartDate", default(DateTime));
								DateTime subPlanFinish = subTreeRow.GetDynamicValue<DateTime>("PlanFinishDate", default(DateTime));
								long subEntryId = subTreeRow.GetDynamicValue("ID", 0L);
								int subSeq = subTreeRow.GetDynamicValue("SEQ", 0);
								IGrouping<long, DynamicObject> subEntryGridRows;
								// The guards are those of PRD_MO without the workshop comparison.
								// Each failure records one FatalError and breaks out of this
								// bill's entry loop, while entries already edited keep subChanged
								// set.
								if (subRowsByEntry.TryGetValue(subEntryId, out subEntryGridRows))
								{
									string gridSubStatus = subEntryGridRows.FirstOrDefault<DynamicObject>().GetDynamicValue<string>("OrderStatus", null);
									decimal gridSubQty = subEntryGridRows.FirstOrDefault<DynamicObject>().GetDynamicValue("ORDERQTY", 0.0m);
									DateTime gridSubPlanStart = subEntryGridRows.FirstOrDefault<DynamicObject>().GetDynamicValue("PlanStartDate", default(DateTime));
									DateTime gridSubPlanFinish = subEntryGridRows.FirstOrDefault<DynamicObject>().GetDynamicValue<DateTime>("PlanFinishDate", default(DateTime));
									if (subEntryStatus != gridSubStatus)
									{
										operationResult.OperateResult.Add(new OperateResult
										{
											Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
											Message = string.Format(ResManager.LoadKDString("单据编编号为{0}的委外订单第{1}行业务状态有变化，修改的字段无法保存，请刷新", "0151515153521000022743", SubSystemType.MFG, new object[0]), subBillNo, subSeq),
											SuccessStatus = false,
											MessageType = MessageType.FatalError
										});
										break;
									}
									// Quantity may only differ when the entry status is 1 or 2 and
									// the document status is neither B nor C.
									if ((subEntryStatus != "1" && subEntryStatus != "2" || subDocStatus == "C" || subDocStatus == "B") && subQty != gridSubQty)
									{
										operationResult.OperateResult.Add(new OperateResult
										{
											Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
											Message = string.Format("单据编编号为{0}的委外订单第{1}行数量有变化，修改的字段无法保存，请刷新", subBillNo, subSeq),
											SuccessStatus = false,
											MessageType = MessageType.FatalError
										});
										break;
									}
									// For entries outside status 1 and 2, only the plan start and
									// plan finish dates are compared.
									if (subEntryStatus != "1" && subEntryStatus != "2" && (subPlanStart != gridSubPlanStart || subPlanFinish != gridSubPlanFinish))
									{
										operationResult.OperateResult.Add(new OperateResult
										{
											Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
											Message = string.Format("单据编编号为{0}的委外订单第{1}行计划开工日期、计划完工日期有变化有变化，修改的字段无法保存，请刷新", subBillNo, subSeq),
											SuccessStatus = false,
											MessageType = MessageType.FatalError
										});
										break;
									}
								}
								IGrouping<long, DynamicObject> subEditRows;
								if (subEntry.TryGetValue(subEntryId, out subEditRows))
								{
									// Quantities and dates are rewritten only in status 1 or 2.
									if (subEntryStatus == "1" || subEntryStatus == "2")
									{
										decimal newSubQty = subEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue("ORDERQTY", 0.0m);
										decimal newSubBaseQty = subEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue("BASEUNITQTY", 0.0m);
										decimal newSubNoStockInQty = subEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue("NOINSTOCKQTY", 0.0m);
										decimal newSubBaseNoStockInQty = subEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue("BASENOSTOCKINQTY", 0.0m);
										DateTime newSubPlanStart = subEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue("PlanStartDate", default(DateTime));
										DateTime newSubPlanFinish = subEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue<DateTime>("PlanFinishDate", default(DateTime));
										long newSubSupplierId = subEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue("ORDERSUPPLIER_Id", 0L);
										long newSubPurOrgId = subEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue("PURORGID_Id", 0L);
										decimal subYieldRate = subTreeRow.GetDynamicValue("YieldRate", 0.0m);
										// Yield quantity in the order unit. Example: 80 with
										// YieldRate 90 gives 72.
										decimal subYieldQty = newSubQty * subYieldRate / 100m;
										decimal subBaseYieldQty = subYieldQty;
										DynamicObject subMaterial = subTreeRow.GetDynamicValue<DynamicObject>("MaterialId", null);
										long subUnitId = subTreeRow.GetDynamicValue("UnitId_Id", 0L);
										long subBaseUnitId = subTreeRow.GetDynamicValue("BaseUnitId_Id", 0L);
										// Only the yield quantity is converted to base units. No
										// stock-in limits are computed for this form.
										if (subUnitId != subBaseUnitId)
										{
											string subRateKey = string.Format("{0}_{1}_{2}", subMaterial.GetDynamicValue("MsterId", 0L), subUnitId, subBaseUnitId);
											UnitConvert subConvert;
											if (subUnitRateDatas.TryGetValue(subRateKey, out subConvert))
											{
												subBaseYieldQty = subConvert.ConvertQty(subYieldQty, "");
											}
										}
										// Runs before the linked rows copy this row's pick
										// quantities and pick status.
										this.CalSubPickStatus(subEntryId, subTreeRow, subPickDatas);
										string subProductType = subTreeRow.GetDynamicValue<string>("ProductType", null);
										if (subProductType == "1")
										{
											int subEntryGroup = subTreeRow.GetDynamicObjectItemValue("Group", 0);
											// Linked rows are the rows with the same Group whose
											// ProductType is not 1.
											List<DynamicObject> linkedSubRows = (from w in subTreeEntries
											where w.GetDynamicObjectItemValue("Group", 0L) == (long)subEntryGroup && w.GetDynamicObjectItemValue<string>("ProductType", null) != "1"
											select w).ToList<DynamicObject>();
											if (!linkedSubRows.IsEmpty<DynamicObject>())
											{
												// Base-to-unit keys, as on the PRD_MO side.
												List<string> linkedSubRateKeys = linkedSubRows.Select((DynamicObject x) => string.Format("{0}_{1}_{2}", (x["MaterialId"] as DynamicObject).GetDynamicValue("msterID", 0L), x.GetDynamicValue("BaseUnitId_Id", 0L), x.GetDynamicValue("UnitId_Id", 0L))).Distinct<string>().ToList<string>();
												Dictionary<string, UnitConvert> linkedSubRates = MFGServiceHelper.GetUnitConvertRates(base.Context, linkedSubRateKeys);
												decimal subScale = newSubQty / subTreeRow.GetDynamicObjectItemValue("BaseUnitQty", 0.0m);
												foreach (DynamicObject linkedSubRow in linkedSubRows)
												{
													SubTreeEntity linkedSubEntity = new SubTreeEntity(linkedSubRow);
													decimal linkedSubBaseQty = linkedSubEntity.BaseUnitQty * subScale;
													// A linked row is skipped only when its scaled base
													// quantity would fall below BasePurSelQty. This form
													// has no ISNEWLC check, so quantities always scale.
													if (!(linkedSubBaseQty < linkedSubEntity.BasePurSelQty))
													{
														linkedSubEntity.BaseUnitQty = linkedSubBaseQty;
														linkedSubEntity.BaseYieldQty = linkedSubEntity.BaseYieldQty * subScale;
														linkedSubEntity.PlanStartDate = new DateTime?(newSubPlanStart);
														linkedSubEntity.PlanFinishDate = new DateTime?(newSubPlanFinish);
														// The driving row's edited purchase org and supplier
														// are pushed to the linked rows, along with its
														// dates.
														linkedSubEntity.PurorgId_Id = newSubPurOrgId;
														linkedSubEntity.SupplierId_Id = newSubSupplierId;
														// Rounding uses the precision and round type of the
														// linked row's base unit.
														int linkedSubPrecision = Convert.ToInt32(linkedSubEntity.BaseUnitId.Precision);
														int linkedSubRoundType = Convert.ToInt32(linkedSubEntity.BaseUnitId.RoundType);
														linkedSubEntity.BaseUnitQty = this.QtyRound(linkedSubEntity.BaseUnitQty, linkedSubPrecision, linkedSubRoundType);
														linkedSubEntity.BaseYieldQty = this.QtyRound(linkedSubEntity.BaseYieldQty, linkedSubPrecision, linkedSubRoundType);
														string linkedSubRateKey = string.Format("{0}_{1}_{2}", linkedSubEntity.MaterialId.MsterID, linkedSubEntity.BaseUnitId_Id, linkedSubEntity.UnitId_Id);
														UnitConvert linkedSubConvert;
														// Without a matching rate, Qty and YieldQty keep
														// their previous order-unit values.
														if (linkedSubRates.TryGetValue(linkedSubRateKey, out linkedSubConvert))
														{
															linkedSubEntity.Qty = linkedSubConvert.ConvertQty(linkedSubEntity.BaseUnitQty, "");
															linkedSubEntity.YieldQty = linkedSubConvert.ConvertQty(linkedSubEntity.BaseYieldQty, "");
														}
														// Linked rows take the driving row's pick quantities
														// and pick status.
														decimal subPickMtlQty = subTreeRow.GetDynamicValue("PickMtlQty", 0.0m);
														decimal subBasePickMtlQty = subTreeRow.GetDynamicValue("BasePickMtlQty", 0.0m);
														linkedSubEntity.PickMtlQty = subPickMtlQty;
														linkedSubEntity.BasePickMtlQty = subBasePickMtlQty;
														string subPickMtrlStatus = subTreeRow.GetDynamicValue<string>("PickMtrlStatus", null);
														linkedSubEntity.PickMtrlStatus = subPickMtrlStatus;
													}
												}
											}
										}
										// Written after the linked-row loop so that subScale used
										// the old BaseUnitQty.
										subTreeRow.SetDynamicObjectItemValue("Qty", newSubQty);
										subTreeRow.SetDynamicObjectItemValue("BaseUnitQty", newSubBaseQty);
										subTreeRow.SetDynamicObjectItemValue("NoStockInQty", newSubNoStockInQty);
										subTreeRow.SetDynamicObjectItemValue("BaseNoStockInQty", newSubBaseNoStockInQty);
										subTreeRow.SetDynamicObjectItemValue("PlanStartDate", newSubPlanStart);
										subTreeRow.SetDynamicObjectItemValue("PlanFinishDate", newSubPlanFinish);
										subTreeRow.SetDynamicObjectItemValue("YieldQty", subYieldQty);
										subTreeRow.SetDynamicObjectItemValue("BaseYieldQty", subBaseYieldQty);
										subChanged = true;
									}
									// Supplier and purchase org may also change in status 3, where
									// quantities and dates stay fixed.
									if (subEntryStatus == "1" || subEntryStatus == "2" || subEntryStatus == "3")
									{
										long subSupplierId = subEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue("ORDERSUPPLIER_Id", 0L);
										long subPurOrgId = subEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue("PURORGID_Id", 0L);
										subTreeRow.SetDynamicObjectItemValue("PurorgId_Id", subPurOrgId);
										subTreeRow.SetDynamicObjectItemValue("SupplierId_Id", subSupplierId);
									}
									// The remark is copied for every entry that passed the guards,
									// whatever its status.
									LocaleValue subFollowMemo = subEditRows.FirstOrDefault<DynamicObject>().GetDynamicValue<LocaleValue>("FOLLOWMEMO", null);
									string subRemarks = Convert.ToString(subFollowMemo[base.Context.LogLocale.LCID]);
									subChanged = true;
									// The field is Remarks here, while PRD_MO entries use
									// FRemarks.
									subTreeRow.SetDynamicObjectItemValue("Remarks", subRemarks);
								}
							}
							if (subChanged)
							{
								subBillsToSave.Add(subBill);
							}
						}
					}
				}
			}
			// Each form is saved in a single call with a new OperateOption. SetOperationResult
			// merges the save outcome into the shared result, next to the guard errors.
			if (!moBillsToSave.IsEmpty<DynamicObject>())
			{
				IOperationResult moSaveResult = BusinessDataServiceHelper.Save(base.Context, formMetadata.BusinessInfo, moBillsToSave.ToArray(), OperateOption.Create(), "");
				this.SetOperationResult(operationResult, moSaveResult);
			}
			// Bills of this form are saved even when the PRD_MO save reported errors. The two
			// saves are independent calls.
			if (!subBillsToSave.IsEmpty<DynamicObject>())
			{
				IOperationResult subSaveResult = BusinessDataServiceHelper.Save(base.Context, subMetadata.BusinessInfo, subBillsToSave.ToArray(), OperateOption.Create(), "");
				this.SetOperationResult(operationResult, subSaveResult);
			}
			// The log entry is written on every run that gets past the empty-selection check,
			// whatever the outcome.
			this.WriteLog(ResManager.LoadKDString("生管平台订单保存操作", "0151515153521000022744", SubSystemType.MFG, new object[0]));
			// Network-control results are committed only after both saves. Both lists are
			// committed, and a list stays empty when its form had no rows.
			this.CommitNetworkCtrl(networkCtrl);
			this.CommitNetworkCtrl(subNetworkCtrl);
			// Shows every collected message, both the staleness errors and the save results, in
			// one batch-tips dialog.
			this.View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
		}
	}
}
