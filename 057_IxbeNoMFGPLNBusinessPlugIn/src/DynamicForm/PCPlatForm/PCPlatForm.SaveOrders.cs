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
		private void SaveOrderDatas()
		{
			DynamicObjectCollection dynamicValue = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("OrderEntity", null);
			List<DynamicObject> list = (from g in dynamicValue
			where g.GetDynamicValue("IsSelect", false) && (g.GetDynamicValue<string>("ORDERFORMID_Id", null) == "PRD_MO" || g.GetDynamicValue<string>("ORDERFORMID_Id", null) == "SUB_SUBREQORDER")
			select g).ToList<DynamicObject>();
			// The method needs at least one ticked production or subcontract row. Other order
			// types in the grid are ignored.
			if (list.IsEmpty<DynamicObject>())
			{
				this.View.ShowMessage(ResManager.LoadKDString("未勾选任何生产、委外订单分录", "0151515153521030042742", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
				return;
			}
			IOperationResult operationResult = new OperationResult();
			List<NetworkCtrlResult> networkCtrl = new List<NetworkCtrlResult>();
			List<NetworkCtrlResult> list2 = new List<NetworkCtrlResult>();
			List<DynamicObject> list3 = new List<DynamicObject>();
			FormMetadata formMetadata = MetaDataServiceHelper.Load(base.Context, "PRD_MO", true) as FormMetadata;
			List<DynamicObject> list4 = (from w in list
			where w.GetDynamicValue<string>("ORDERFORMID_Id", null) == "PRD_MO"
			select w).ToList<DynamicObject>();
			if (!list4.IsEmpty<DynamicObject>())
			{
				// Returns the order IDs whose network lock was obtained. Rows of other orders are
				// dropped, and the locks are released at the end through networkCtrl.
				List<long> list5 = this.ValidateNetWorkCtrl(list4, formMetadata, operationResult, out networkCtrl);
				if (!list5.IsEmpty<long>())
				{
					list4 = (from w in list4
					where list5.Contains(w.GetDynamicValue("ORDERID", 0L))
					select w).ToList<DynamicObject>();
					List<object> list6 = (from s in list4
					select s.GetDynamicValue<object>("ORDERID", null)).Distinct<object>().ToList<object>();
					List<long> moEntryIds = (from s in list4
					select s.GetDynamicValue("ORDERENTRYID", 0L)).Distinct<long>().ToList<long>();
					Dictionary<long, IGrouping<long, DynamicObject>> dictionary = list4.GroupBy((DynamicObject g) => g.GetDynamicValue("ORDERENTRYID", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);
					// Orders are reloaded from the database so that the comparisons below run
					// against current data, not the grid snapshot.
					DynamicObject[] array = BusinessDataServiceHelper.Load(base.Context, list6.ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType());
					Dictionary<long, IGrouping<long, DynamicObject>> dictionary2 = list4.GroupBy((DynamicObject g) => g.GetDynamicValue("ORDERID", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);
					Dictionary<long, IGrouping<long, DynamicObject>> moEntry = list4.GroupBy((DynamicObject g) => g.GetDynamicValue("ORDERENTRYID", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);
					Dictionary<string, UnitConvert> orderUnitRateDatas = this.GetOrderUnitRateDatas(list4);
					Dictionary<long, IGrouping<long, DynamicObject>> dictionary3 = new Dictionary<long, IGrouping<long, DynamicObject>>();
					// Pick data is keyed by order entry ID. It feeds the pick status recalculation
					// for each edited entry.
					dictionary3 = PCPlatForgaldeRoHelper.GetPrdPPBOMPickDatas(base.Context, moEntryIds);
					foreach (DynamicObject dynamicObject in array)
					{
						long dynamicValue2 = dynamicObject.GetDynamicValue("ID", 0L);
						string dynamicValue3 = dynamicObject.GetDynamicValue<string>("DocumentStatus", null);
						string dynamicValue4 = dynamicObject.GetDynamicValue<string>("BillNo", null);
						IGrouping<long, DynamicObject> source;
						// Optimistic check at document level. If the status differs from the one
						// the grid loaded, none of this order's entries are touched or saved.
						if (dictionary2.TryGetValue(dynamicValue2, out source) && dynamicValue3 != source.FirstOrDefault<DynamicObject>().GetDynamicValue<string>("DOCUMENTSTATUS", null))
						{
							operationResult.OperateResult.Add(new OperateResult
							{
								Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
								Message = string.Format(ResManager.LoadKDString("单据编编号为{0}的生产订单单据状态有变化，修改的字段无法保存，请刷新", "0151515153521000022740", SubSystemType.MFG, new object[0]), dynamicValue4),
								SuccessStatus = false,
								MessageType = MessageType.FatalError
							});
						}
						else
						{
							bool flag = false;
							DynamicObjectCollection dynamicValue5 = dynamicObject.GetDynamicValue<DynamicObjectCollection>("TreeEntity", null);
							// Only entries whose IDs were selected in the grid are processed.
							// Other entries of the same order are left as loaded.
							foreach (DynamicObject dynamicObject2 in from w in dynamicValue5
							where moEntryIds.Contains(w.GetDynamicValue("ID", 0L))
							select w)
							{
								long dynamicValue6 = dynamicObject2.GetDynamicValue("ID", 0L);
								int dynamicValue7 = dynamicObject2.GetDynamicValue("SEQ", 0);
								string dynamicValue8 = dynamicObject2.GetDynamicValue<string>("Status", null);
								decimal dynamicValue9 = dynamicObject2.GetDynamicValue("Qty", 0.0m);
								DateTime dynamicValue10 = dynamicObject2.GetDynamicValue<DateTime>("PlanStartDate", default(DateTime));
								DateTime dynamicValue11 = dynamicObject2.GetDynamicValue<DateTime>("PlanFinishDate", default(DateTime));
								long dynamicValue12 = dynamicObject2.GetDynamicValue("WorkShopID_Id", 0L);
								IGrouping<long, DynamicObject> source2;
								if (dictionary.TryGetValue(dynamicValue6, out source2))
								{
									// Several grid rows may share one order entry. Only the first
									// row's values are compared and applied.
									string dynamicValue13 = source2.FirstOrDefault<DynamicObject>().GetDynamicValue<string>("OrderStatus", null);
									decimal dynamicValue14 = source2.FirstOrDefault<DynamicObject>().GetDynamicValue("ORDERQTY", 0.0m);
									DateTime dynamicValue15 = source2.FirstOrDefault<DynamicObject>().GetDynamicValue("PlanStartDate", default(DateTime));
									DateTime dynamicValue16 = source2.FirstOrDefault<DynamicObject>().GetDynamicValue<DateTime>("PlanFinishDate", default(DateTime));
									long dynamicValue17 = source2.FirstOrDefault<DynamicObject>().GetDynamicValue("ORDERWORKSHOPID_Id", 0L);
									// The grid row keeps the entry status seen at load time. A
									// mismatch means someone else changed the order in the
									// meantime.
									if (dynamicValue8 != dynamicValue13)
									{
										operationResult.OperateResult.Add(new OperateResult
										{
											Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
											Message = string.Format(ResManager.LoadKDString("单据编编号为{0}的生产订单第{1}行业务状态有变化，修改的字段无法保存，请刷新", "0151515153521030042765", SubSystemType.MFG, new object[0]), dynamicValue4, dynamicValue7),
											SuccessStatus = false,
											MessageType = MessageType.FatalError
										});
										// Each break stops the remaining entries of this order.
										// Entries already modified stay modified, and the order is
										// still saved if its flag was set.
										break;
									}
									// The quantity may differ from the grid only when the entry
									// status is 1 or 2 and the document status is neither C nor B.
									// In every other case a quantity difference means the order
									// changed since it was loaded.
									if ((dynamicValue8 != "1" && dynamicValue8 != "2" || dynamicValue3 == "C" || dynamicValue3 == "B") && dynamicValue9 != dynamicValue14)
									{
										operationResult.OperateResult.Add(new OperateResult
										{
											Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
											Message = string.Format("单据编编号为{0}的生产订单第{1}行数量有变化，修改的字段无法保存，请刷新", dynamicValue4, dynamicValue7),
											SuccessStatus = false,
											MessageType = MessageType.FatalError
										});
										break;
									}
									// Dates and workshop are checked only outside statuses 1 and
									// 2, because in those statuses they are overwritten from the
									// grid below.
									if (dynamicValue8 != "1" && dynamicValue8 != "2" && (dynamicValue10 != dynamicValue15 || dynamicValue11 != dynamicValue16 || dynamicValue12 != dynamicValue17))
									{
										operationResult.OperateResult.Add(new OperateResult
										{
											Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
											Message = string.Format("单据编编号为{0}的生产订单第{1}行生产车间、计划开工日期、计划完工日期有变化，修改的字段无法保存，请刷新", dynamicValue4, dynamicValue7),
											SuccessStatus = false,
											MessageType = MessageType.FatalError
										});
										break;
									}
								}
								IGrouping<long, DynamicObject> source3;
								if (moEntry.TryGetValue(dynamicValue6, out source3))
								{
									// Only entries in status 1 or 2 take quantity, date and
									// workshop edits. The follow-up memo below is written for
									// every matched entry.
									if (dynamicValue8 == "1" || dynamicValue8 == "2")
									{
										decimal dynamicValue18 = source3.FirstOrDefault<DynamicObject>().GetDynamicValue("ORDERQTY", 0.0m);
										decimal dynamicValue19 = source3.FirstOrDefault<DynamicObject>().GetDynamicValue("BASEUNITQTY", 0.0m);
										long dynamicValue20 = source3.FirstOrDefault<DynamicObject>().GetDynamicValue("ORDERWORKSHOPID_Id", 0L);
										decimal dynamicValue21 = source3.FirstOrDefault<DynamicObject>().GetDynamicValue("NOINSTOCKQTY", 0.0m);
										decimal dynamicValue22 = source3.FirstOrDefault<DynamicObject>().GetDynamicValue("BASENOSTOCKINQTY", 0.0m);
										DateTime dynamicValue23 = source3.FirstOrDefault<DynamicObject>().GetDynamicValue("PlanStartDate", default(DateTime));
										DateTime dynamicValue24 = source3.FirstOrDefault<DynamicObject>().GetDynamicValue<DateTime>("PlanFinishDate", default(DateTime));
										decimal dynamicValue25 = dynamicObject2.GetDynamicValue("YieldRate", 0.0m);
										// Yield in order units. With quantity 200 and yield rate
										// 95, this gives 190.
										decimal num = dynamicValue18 * dynamicValue25 / 100m;
										// Base-unit yield equals the order-unit yield unless a
										// unit rate is found below.
										decimal num2 = num;
										DynamicObject dynamicValue26 = dynamicObject2.GetDynamicValue<DynamicObject>("MaterialId", null);
										decimal num3 = dynamicValue26.GetDynamicValue<DynamicObjectCollection>("MaterialProduce", null).FirstOrDefault<DynamicObject>().GetDynamicValue("FinishReceiptOverRate", 0.0m);
										// Upper receipt limit. With 200 and an over rate of 5,
										// this gives 210.
										decimal num4 = dynamicValue18 * (1m + num3 / 100m);
										decimal num5 = num4;
										decimal num6 = dynamicValue26.GetDynamicValue<DynamicObjectCollection>("MaterialProduce", null).FirstOrDefault<DynamicObject>().GetDynamicValue("FinishReceiptShortRate", 0.0m);
										// Lower receipt limit. With 200 and a short rate of 3,
										// this gives 194.
										decimal num7 = dynamicValue18 * (1m - num6 / 100m);
										decimal num8 = num7;
										long dynamicValue27 = dynamicObject2.GetDynamicValue("UnitId_Id", 0L);
										long dynamicValue28 = dynamicObject2.GetDynamicValue("BaseUnitId_Id", 0L);
										if (dynamicValue27 != dynamicValue28)
										{
											// The key is material master, order unit, then base
											// unit, matching the keys built by
											// GetOrderUnitRateDatas for these rows.
											string key = string.Format("{0}_{1}_{2}", dynamicValue26.GetDynamicValue("MsterId", 0L), dynamicValue27, dynamicValue28);
											UnitConvert unitConvert;
											if (orderUnitRateDatas.TryGetValue(key, out unitConvert))
											{
												num2 = unitConvert.ConvertQty(num, "");
												num5 = unitConvert.ConvertQty(num4, "");
												num8 = unitConvert.ConvertQty(num7, "");
											}
										}
										// Pick status is recalculated before linked lines are
										// updated, because they copy the pick values from this
										// line.
										this.CalMoPickStatus(dynamicValue6, dynamicObject2, dictionary3);
										string dynamicValue29 = dynamicObject2.GetDynamicValue<string>("ProductType", null);
										if (dynamicValue29 == "1")
										{
											int entryGroup = dynamicObject2.GetDynamicObjectItemValue("Group", 0);
											// Linked lines are the other lines of the same Group
											// whose product type is not 1.
											List<DynamicObject> list7 = (from w in dynamicValue5
											where w.GetDynamicObjectItemValue("Group", 0L) == (long)entryGroup && w.GetDynamicObjectItemValue<string>("ProductType", null) != "1"
											select w).ToList<DynamicObject>();
											if (!list7.IsEmpty<DynamicObject>())
											{
												// Rates are fetched once per main line, for every
												// distinct material and unit pair among its linked
												// lines.
												List<string> list8 = list7.Select((DynamicObject x) => string.Format("{0}_{1}_{2}", (x["MaterialId"] as DynamicObject).GetDynamicValue("msterID", 0L), x.GetDynamicValue("BaseUnitId_Id", 0L), x.GetDynamicValue("UnitId_Id", 0L))).Distinct<string>().ToList<string>();
												Dictionary<string, UnitConvert> unitConvertRates = MFGServiceHelper.GetUnitConvertRates(base.Context, list8);
												// Ratio of the main line's order-grid quantity to
												// its current base quantity. Linked lines in the
												// same group are scaled by it, so a main line going
												// from 100 to 150 scales a by-product line of 20 to
												// 30.
												decimal num9 = dynamicValue18 / dynamicObject2.GetDynamicObjectItemValue("BaseUnitQty", 0.0m);
												foreach (DynamicObject dynamicObject3 in list7)
												{
													TreeEntity treeEntity = new TreeEntity(dynamicObject3);
													decimal num10 = treeEntity.BaseUnitQty * num9;
													// A linked line is rescaled only if its new quantity
													// stays at or above what has already been selected
													// for stock-in and for repair. Otherwise the line is
													// left untouched, including its dates and workshop.
													if (!(num10 < treeEntity.StockInQuaSelQty) && !(num10 < treeEntity.RepQuaSelQty))
													{
														// An ISNEWLC value above 1 keeps the linked line's
														// quantities, yields and receipt limits as they are.
														// Its dates, workshop and pick figures are still
														// copied from the main line.
														int num11 = (dynamicObject3.GetDynamicValue("ISNEWLC", 0) > 1) ? 1 : 0;
														if (num11 == 0)
														{
															treeEntity.BaseUnitQty = num10;
															// Yield is scaled by the same ratio as quantity, so
															// the line's yield rate is kept.
															treeEntity.BaseYieldQty = treeEntity.BaseYieldQty * num9;
															// Receipt limits are taken from the new base
															// quantity and the material's own over and short
															// rates. With 30 and a 10% over rate, the upper
															// limit is 33.
															treeEntity.BaseStockInLimitH = num10 * (1m + treeEntity.MaterialId.MaterialProduceList.FirstOrDefault<MaterialProduce>().FinishReceiptOverRate / 100m);
															treeEntity.BaseStockInLimitL = num10 * (1m - treeEntity.MaterialId.MaterialProduceList.FirstOrDefault<MaterialProduce>().FinishReceiptShortRate / 100m);
														}
														treeEntity.PlanStartDate = new DateTime?(dynamicValue23);
														treeEntity.PlanFinishDate = new DateTime?(dynamicValue24);
														treeEntity.WorkShopID_Id = dynamicValue20;
														if (num11 == 0)
														{
															// Base figures are rounded to the base unit's
															// precision and round type before conversion. The
															// order-unit values are then derived from the
															// rounded numbers.
															int num12 = Convert.ToInt32(treeEntity.BaseUnitId.Precision);
															int num13 = Convert.ToInt32(treeEntity.BaseUnitId.RoundType);
															treeEntity.BaseUnitQty = this.QtyRound(treeEntity.BaseUnitQty, num12, num13);
															treeEntity.BaseYieldQty = this.QtyRound(treeEntity.BaseYieldQty, num12, num13);
															treeEntity.BaseStockInLimitH = this.QtyRound(treeEntity.BaseStockInLimitH, num12, num13);
															treeEntity.BaseStockInLimitL = this.QtyRound(treeEntity.BaseStockInLimitL, num12, num13);
															// The key order here is base unit then order unit,
															// which is the reverse of the main-line key. It must
															// match the keys built for the GetUnitConvertRates
															// request.
															string key2 = string.Format("{0}_{1}_{2}", treeEntity.MaterialId.MsterID, treeEntity.BaseUnitId_Id, treeEntity.UnitId_Id);
															UnitConvert unitConvert2;
															// With no rate for the key, the order-unit figures
															// keep their previous values while the base figures
															// change.
															if (unitConvertRates.TryGetValue(key2, out unitConvert2))
															{
																treeEntity.Qty = unitConvert2.ConvertQty(treeEntity.BaseUnitQty, "");
																treeEntity.YieldQty = unitConvert2.ConvertQty(treeEntity.BaseYieldQty, "");
																treeEntity.StockInLimitH = unitConvert2.ConvertQty(treeEntity.BaseStockInLimitH, "");
																treeEntity.StockInLimitL = unitConvert2.ConvertQty(treeEntity.BaseStockInLimitL, "");
															}
														}
														// Linked lines take the main line's pick quantities
														// and pick status. These are read after
														// CalMoPickStatus has updated them on the main line.
														decimal dynamicValue30 = dynamicObject2.GetDynamicValue("PickMtlQty", 0.0m);
														decimal dynamicValue31 = dynamicObject2.GetDynamicValue("BasePickMtlQty", 0.0m);
														treeEntity.PickMtlQty = dynamicValue30;
														treeEntity.BasePickMtlQty = dynamicValue31;
														string dynamicValue32 = dynamicObject2.GetDynamicValue<string>("PickMtrlStatus", null);
														treeEntity.PickMtrlStatus = dynamicValue32;
													}
												}
											}
										}
										long dynamicValue33 = dynamicObject2.GetDynamicValue("MaterialId_Id", 0L);
										DynamicObject dynamicValue34 = dynamicObject2.GetDynamicValue<DynamicObject>("SNUnitID", null);
										DynamicObject dynamicValue35 = dynamicObject2.GetDynamicValue<DynamicObject>("BaseUnitId", null);
										// The serial-number quantity is derived from the new base
										// quantity, converted into the serial unit with its
										// precision.
										decimal baseToUnitPrecisionQty = PCPlatForgaldeRoHelper.GetBaseToUnitPrecisionQty(base.Context, dynamicValue33, dynamicValue34, dynamicValue35, dynamicValue19);
										dynamicObject2.SetDynamicObjectItemValue("SNQty", baseToUnitPrecisionQty);
										dynamicObject2.SetDynamicObjectItemValue("Qty", dynamicValue18);
										dynamicObject2.SetDynamicObjectItemValue("BaseUnitQty", dynamicValue19);
										dynamicObject2.SetDynamicObjectItemValue("WorkShopID_Id", dynamicValue20);
										dynamicObject2.SetDynamicObjectItemValue("NoStockInQty", dynamicValue21);
										dynamicObject2.SetDynamicObjectItemValue("BaseNoStockInQty", dynamicValue22);
										dynamicObject2.SetDynamicObjectItemValue("PlanStartDate", dynamicValue23);
										dynamicObject2.SetDynamicObjectItemValue("PlanFinishDate", dynamicValue24);
										dynamicObject2.SetDynamicObjectItemValue("YieldQty", num);
										dynamicObject2.SetDynamicObjectItemValue("BaseYieldQty", num2);
										dynamicObject2.SetDynamicObjectItemValue("StockInLimitH", num4);
										dynamicObject2.SetDynamicObjectItemValue("BaseStockInLimitH", num5);
										dynamicObject2.SetDynamicObjectItemValue("StockInLimitL", num7);
										dynamicObject2.SetDynamicObjectItemValue("BaseStockInLimitL", num8);
										flag = true;
									}
									// The memo is read for the log locale of the current context
									// and stored as plain text.
									LocaleValue dynamicValue36 = source3.FirstOrDefault<DynamicObject>().GetDynamicValue<LocaleValue>("FOLLOWMEMO", null);
									string text = Convert.ToString(dynamicValue36[base.Context.LogLocale.LCID]);
									// Setting the remark alone is enough to mark the order for
									// saving.
									flag = true;
									dynamicObject2.SetDynamicObjectItemValue("FRemarks", text);
								}
							}
							// An order enters the save list only if at least one entry was
							// changed.
							if (flag)
							{
								list3.Add(dynamicObject);
							}
						}
					}
				}
			}
			List<DynamicObject> list9 = new List<DynamicObject>();
			FormMetadata formMetadata2 = MetaDataServiceHelper.Load(base.Context, "SUB_SUBREQORDER", true) as FormMetadata;
			List<DynamicObject> list10 = (from w in list
			where w.GetDynamicValue<string>("ORDERFORMID_Id", null) == "SUB_SUBREQORDER"
			select w).ToList<DynamicObject>();
			if (!list10.IsEmpty<DynamicObject>())
			{
				List<long> list11 = this.ValidateNetWorkCtrl(list10, formMetadata2, operationResult, out list2);
				if (!list11.IsEmpty<long>())
				{
					list10 = (from w in list10
					where list11.Contains(w.GetDynamicValue("ORDERID", 0L))
					select w).ToList<DynamicObject>();
					List<object> list12 = (from s in list10
					select s.GetDynamicValue<object>("ORDERID", null)).Distinct<object>().ToList<object>();
					List<long> subEntryIds = (from s in list10
					select s.GetDynamicValue("ORDERENTRYID", 0L)).Distinct<long>().ToList<long>();
					Dictionary<long, IGrouping<long, DynamicObject>> dictionary4 = list10.GroupBy((DynamicObject g) => g.GetDynamicValue("ORDERENTRYID", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);
					DynamicObject[] array2 = BusinessDataServiceHelper.Load(base.Context, list12.ToArray(), formMetadata2.BusinessInfo.GetDynamicObjectType());
					Dictionary<long, IGrouping<long, DynamicObject>> dictionary5 = list10.GroupBy((DynamicObject g) => g.GetDynamicValue("ORDERID", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);
					Dictionary<long, IGrouping<long, DynamicObject>> subEntry = list10.GroupBy((DynamicObject g) => g.GetDynamicValue("ORDERENTRYID", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);
					Dictionary<string, UnitConvert> orderUnitRateDatas2 = this.GetOrderUnitRateDatas(list10);
					Dictionary<long, IGrouping<long, DynamicObject>> dictionary6 = new Dictionary<long, IGrouping<long, DynamicObject>>();
					dictionary6 = PCPlatForgaldeRoHelper.GetSubPPBOMPickDatas(base.Context, subEntryIds);
					foreach (DynamicObject dynamicObject4 in array2)
					{
						long dynamicValue37 = dynamicObject4.GetDynamicValue("ID", 0L);
						string dynamicValue38 = dynamicObject4.GetDynamicValue<string>("DocumentStatus", null);
						string dynamicValue39 = dynamicObject4.GetDynamicValue<string>("BillNo", null);
						IGrouping<long, DynamicObject> source4;
						// Same document-level check as for production orders, applied to
						// subcontract orders.
						if (dictionary5.TryGetValue(dynamicValue37, out source4) && dynamicValue38 != source4.FirstOrDefault<DynamicObject>().GetDynamicValue<string>("DOCUMENTSTATUS", null))
						{
							operationResult.OperateResult.Add(new OperateResult
							{
								Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
								Message = string.Format(ResManager.LoadKDString("单据编编号为{0}的委外订单单据状态有变化，修改的字段无法保存，请刷新", "0151515153521030042766", SubSystemType.MFG, new object[0]), dynamicValue39),
								SuccessStatus = false,
								MessageType = MessageType.FatalError
							});
						}
						else
						{
							bool flag2 = false;
							DynamicObjectCollection dynamicValue40 = dynamicObject4.GetDynamicValue<DynamicObjectCollection>("TreeEntity", null);
							foreach (DynamicObject dynamicObject5 in from w in dynamicValue40
							where subEntryIds.Contains(w.GetDynamicValue("ID", 0L))
							select w)
							{
								string dynamicValue41 = dynamicObject5.GetDynamicValue<string>("Status", null);
								decimal dynamicValue42 = dynamicObject5.GetDynamicValue("Qty", 0.0m);
								DateTime dynamicValue43 = dynamicObject5.GetDynamicValue<DateTime>("PlanStartDate", default(DateTime));
								DateTime dynamicValue44 = dynamicObject5.GetDynamicValue<DateTime>("PlanFinishDate", default(DateTime));
								long dynamicValue45 = dynamicObject5.GetDynamicValue("ID", 0L);
								int dynamicValue46 = dynamicObject5.GetDynamicValue("SEQ", 0);
								IGrouping<long, DynamicObject> source5;
								if (dictionary4.TryGetValue(dynamicValue45, out source5))
								{
									string dynamicValue47 = source5.FirstOrDefault<DynamicObject>().GetDynamicValue<string>("OrderStatus", null);
									decimal dynamicValue48 = source5.FirstOrDefault<DynamicObject>().GetDynamicValue("ORDERQTY", 0.0m);
									DateTime dynamicValue49 = source5.FirstOrDefault<DynamicObject>().GetDynamicValue("PlanStartDate", default(DateTime));
									DateTime dynamicValue50 = source5.FirstOrDefault<DynamicObject>().GetDynamicValue<DateTime>("PlanFinishDate", default(DateTime));
									if (dynamicValue41 != dynamicValue47)
									{
										operationResult.OperateResult.Add(new OperateResult
										{
											Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
											Message = string.Format(ResManager.LoadKDString("单据编编号为{0}的委外订单第{1}行业务状态有变化，修改的字段无法保存，请刷新", "0151515153521000022743", SubSystemType.MFG, new object[0]), dynamicValue39, dynamicValue46),
											SuccessStatus = false,
											MessageType = MessageType.FatalError
										});
										break;
									}
									// Same quantity rule as for production orders. No workshop
									// exists here, so only dates are compared below.
									if ((dynamicValue41 != "1" && dynamicValue41 != "2" || dynamicValue38 == "C" || dynamicValue38 == "B") && dynamicValue42 != dynamicValue48)
									{
										operationResult.OperateResult.Add(new OperateResult
										{
											Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
											Message = string.Format("单据编编号为{0}的委外订单第{1}行数量有变化，修改的字段无法保存，请刷新", dynamicValue39, dynamicValue46),
											SuccessStatus = false,
											MessageType = MessageType.FatalError
										});
										break;
									}
									if (dynamicValue41 != "1" && dynamicValue41 != "2" && (dynamicValue43 != dynamicValue49 || dynamicValue44 != dynamicValue50))
									{
										operationResult.OperateResult.Add(new OperateResult
										{
											Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG, new object[0]),
											Message = string.Format("单据编编号为{0}的委外订单第{1}行计划开工日期、计划完工日期有变化有变化，修改的字段无法保存，请刷新", dynamicValue39, dynamicValue46),
											SuccessStatus = false,
											MessageType = MessageType.FatalError
										});
										break;
									}
								}
								IGrouping<long, DynamicObject> source6;
								if (subEntry.TryGetValue(dynamicValue45, out source6))
								{
									// Subcontract entries in status 1 or 2 take quantity, date and
									// yield edits. Receipt limits are not recalculated for them.
									if (dynamicValue41 == "1" || dynamicValue41 == "2")
									{
										decimal dynamicValue51 = source6.FirstOrDefault<DynamicObject>().GetDynamicValue("ORDERQTY", 0.0m);
										decimal dynamicValue52 = source6.FirstOrDefault<DynamicObject>().GetDynamicValue("BASEUNITQTY", 0.0m);
										decimal dynamicValue53 = source6.FirstOrDefault<DynamicObject>().GetDynamicValue("NOINSTOCKQTY", 0.0m);
										decimal dynamicValue54 = source6.FirstOrDefault<DynamicObject>().GetDynamicValue("BASENOSTOCKINQTY", 0.0m);
										DateTime dynamicValue55 = source6.FirstOrDefault<DynamicObject>().GetDynamicValue("PlanStartDate", default(DateTime));
										DateTime dynamicValue56 = source6.FirstOrDefault<DynamicObject>().GetDynamicValue<DateTime>("PlanFinishDate", default(DateTime));
										long dynamicValue57 = source6.FirstOrDefault<DynamicObject>().GetDynamicValue("ORDERSUPPLIER_Id", 0L);
										long dynamicValue58 = source6.FirstOrDefault<DynamicObject>().GetDynamicValue("PURORGID_Id", 0L);
										decimal dynamicValue59 = dynamicObject5.GetDynamicValue("YieldRate", 0.0m);
										decimal num14 = dynamicValue51 * dynamicValue59 / 100m;
										decimal num15 = num14;
										DynamicObject dynamicValue60 = dynamicObject5.GetDynamicValue<DynamicObject>("MaterialId", null);
										long dynamicValue61 = dynamicObject5.GetDynamicValue("UnitId_Id", 0L);
										long dynamicValue62 = dynamicObject5.GetDynamicValue("BaseUnitId_Id", 0L);
										if (dynamicValue61 != dynamicValue62)
										{
											string key3 = string.Format("{0}_{1}_{2}", dynamicValue60.GetDynamicValue("MsterId", 0L), dynamicValue61, dynamicValue62);
											UnitConvert unitConvert3;
											if (orderUnitRateDatas2.TryGetValue(key3, out unitConvert3))
											{
												num15 = unitConvert3.ConvertQty(num14, "");
											}
										}
										this.CalSubPickStatus(dynamicValue45, dynamicObject5, dictionary6);
										string dynamicValue63 = dynamicObject5.GetDynamicValue<string>("ProductType", null);
										if (dynamicValue63 == "1")
										{
											int entryGroup2 = dynamicObject5.GetDynamicObjectItemValue("Group", 0);
											List<DynamicObject> list13 = (from w in dynamicValue40
											where w.GetDynamicObjectItemValue("Group", 0L) == (long)entryGroup2 && w.GetDynamicObjectItemValue<string>("ProductType", null) != "1"
											select w).ToList<DynamicObject>();
											if (!list13.IsEmpty<DynamicObject>())
											{
												List<string> list14 = list13.Select((DynamicObject x) => string.Format("{0}_{1}_{2}", (x["MaterialId"] as DynamicObject).GetDynamicValue("msterID", 0L), x.GetDynamicValue("BaseUnitId_Id", 0L), x.GetDynamicValue("UnitId_Id", 0L))).Distinct<string>().ToList<string>();
												Dictionary<string, UnitConvert> unitConvertRates2 = MFGServiceHelper.GetUnitConvertRates(base.Context, list14);
												decimal num16 = dynamicValue51 / dynamicObject5.GetDynamicObjectItemValue("BaseUnitQty", 0.0m);
												foreach (DynamicObject dynamicObject6 in list13)
												{
													SubTreeEntity treeEntity2 = new SubTreeEntity(dynamicObject6);
													decimal num17 = treeEntity2.BaseUnitQty * num16;
													// A linked subcontract line is rescaled only if its
													// new base quantity is at least the base quantity
													// already selected for purchase.
													if (!(num17 < treeEntity2.BasePurSelQty))
													{
														treeEntity2.BaseUnitQty = num17;
														treeEntity2.BaseYieldQty = treeEntity2.BaseYieldQty * num16;
														treeEntity2.PlanStartDate = new DateTime?(dynamicValue55);
														treeEntity2.PlanFinishDate = new DateTime?(dynamicValue56);
														// Linked lines also take the main line's purchase
														// organisation and supplier from the grid.
														treeEntity2.PurorgId_Id = dynamicValue58;
														treeEntity2.SupplierId_Id = dynamicValue57;
														int num19 = Convert.ToInt32(treeEntity2.BaseUnitId.Precision);
														int num20 = Convert.ToInt32(treeEntity2.BaseUnitId.RoundType);
														treeEntity2.BaseUnitQty = this.QtyRound(treeEntity2.BaseUnitQty, num19, num20);
														treeEntity2.BaseYieldQty = this.QtyRound(treeEntity2.BaseYieldQty, num19, num20);
														string key4 = string.Format("{0}_{1}_{2}", treeEntity2.MaterialId.MsterID, treeEntity2.BaseUnitId_Id, treeEntity2.UnitId_Id);
														UnitConvert unitConvert4;
														if (unitConvertRates2.TryGetValue(key4, out unitConvert4))
														{
															treeEntity2.Qty = unitConvert4.ConvertQty(treeEntity2.BaseUnitQty, "");
															treeEntity2.YieldQty = unitConvert4.ConvertQty(treeEntity2.BaseYieldQty, "");
														}
														decimal dynamicValue64 = dynamicObject5.GetDynamicValue("PickMtlQty", 0.0m);
														decimal dynamicValue65 = dynamicObject5.GetDynamicValue("BasePickMtlQty", 0.0m);
														treeEntity2.PickMtlQty = dynamicValue64;
														treeEntity2.BasePickMtlQty = dynamicValue65;
														string dynamicValue66 = dynamicObject5.GetDynamicValue<string>("PickMtrlStatus", null);
														treeEntity2.PickMtrlStatus = dynamicValue66;
													}
												}
											}
										}
										dynamicObject5.SetDynamicObjectItemValue("Qty", dynamicValue51);
										dynamicObject5.SetDynamicObjectItemValue("BaseUnitQty", dynamicValue52);
										dynamicObject5.SetDynamicObjectItemValue("NoStockInQty", dynamicValue53);
										dynamicObject5.SetDynamicObjectItemValue("BaseNoStockInQty", dynamicValue54);
										dynamicObject5.SetDynamicObjectItemValue("PlanStartDate", dynamicValue55);
										dynamicObject5.SetDynamicObjectItemValue("PlanFinishDate", dynamicValue56);
										dynamicObject5.SetDynamicObjectItemValue("YieldQty", num14);
										dynamicObject5.SetDynamicObjectItemValue("BaseYieldQty", num15);
										flag2 = true;
									}
									// Supplier and purchase organisation may also change in status
									// 3, a wider set than quantity edits allow.
									if (dynamicValue41 == "1" || dynamicValue41 == "2" || dynamicValue41 == "3")
									{
										long dynamicValue67 = source6.FirstOrDefault<DynamicObject>().GetDynamicValue("ORDERSUPPLIER_Id", 0L);
										long dynamicValue68 = source6.FirstOrDefault<DynamicObject>().GetDynamicValue("PURORGID_Id", 0L);
										dynamicObject5.SetDynamicObjectItemValue("PurorgId_Id", dynamicValue68);
										dynamicObject5.SetDynamicObjectItemValue("SupplierId_Id", dynamicValue67);
									}
									LocaleValue dynamicValue69 = source6.FirstOrDefault<DynamicObject>().GetDynamicValue<LocaleValue>("FOLLOWMEMO", null);
									string text2 = Convert.ToString(dynamicValue69[base.Context.LogLocale.LCID]);
									flag2 = true;
									dynamicObject5.SetDynamicObjectItemValue("Remarks", text2);
								}
							}
							if (flag2)
							{
								list9.Add(dynamicObject4);
							}
						}
					}
				}
			}
			// Production and subcontract orders are saved in separate calls, and each result is
			// merged into one report.
			if (!list3.IsEmpty<DynamicObject>())
			{
				IOperationResult operationResult2 = BusinessDataServiceHelper.Save(base.Context, formMetadata.BusinessInfo, list3.ToArray(), OperateOption.Create(), "");
				this.SetOperationResult(operationResult, operationResult2);
			}
			if (!list9.IsEmpty<DynamicObject>())
			{
				IOperationResult operationResult3 = BusinessDataServiceHelper.Save(base.Context, formMetadata2.BusinessInfo, list9.ToArray(), OperateOption.Create(), "");
				this.SetOperationResult(operationResult, operationResult3);
			}
			this.WriteLog(ResManager.LoadKDString("生管平台订单保存操作", "0151515153521000022744", SubSystemType.MFG, new object[0]));
			// Network locks are released only after both saves, so no other user can edit these
			// orders between check and save.
			this.CommitNetworkCtrl(networkCtrl);
			this.CommitNetworkCtrl(list2);
			// Every failure and save result, from both order types, is shown together in one batch
			// dialog.
			this.View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
		}
	}
}
