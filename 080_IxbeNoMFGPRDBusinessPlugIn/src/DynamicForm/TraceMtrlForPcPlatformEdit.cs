using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
	/// <summary>
	/// 生管追料查询插件
	/// </summary>
	[Description("生管追料查询插件")]
	public class TraceMtrlForPcPlatformEdit : AbstractDynamicFormPlugIn
	{
		public override void OnInitialize(InitializeEventArgs e)
		{
			base.OnInitialize(e);
		}

		public override void BeforeEntityExport(BeforeEntityExportArgs e)
		{
			// The hidden FEntity grid is left out of export.
			e.ExportEntityKeyList.Remove("FEntity");
		}

		public override void BeforeBindData(EventArgs e)
		{
			// This flag selects whether received quantity is deducted from each demand row's
			// traced quantity.
			bool text = true;
			// Nothing is filled unless incomeDatas, ppbomDatas and orderDatas are all passed in
			// and non-empty.
			List<DynamicObject> list = View.OpenParameter.GetCustomParameter("incomeDatas") as List<DynamicObject>;
			bool flag = ListUtils.IsEmpty(list);
			if (!flag)
			{
				DynamicObjectCollection dynamicObjectCollection = View.OpenParameter.GetCustomParameter("ppbomDatas") as DynamicObjectCollection;
				bool flag2 = ListUtils.IsEmpty(dynamicObjectCollection);
				if (!flag2)
				{
					DynamicObjectCollection dynamicObjectCollection2 = View.OpenParameter.GetCustomParameter("orderDatas") as DynamicObjectCollection;
					bool flag3 = ListUtils.IsEmpty(dynamicObjectCollection2);
					if (!flag3)
					{
						HashSet<long> hashSet = new HashSet<long>();
						object value = base.Model.GetValue("FPrdSubOrgId");
						// The key is "formId,entryId", so entries from different forms that share
						// an id are kept apart.
						Dictionary<string, IGrouping<string, DynamicObject>> dictionary = (from x in dynamicObjectCollection
						group x by string.Format("{0},{1}", x.GetDynamicValue("PPFORMID_Id", ""), x.GetDynamicValue("PPBOMENTRYID", 0L)) into x
						select x).ToDictionary((IGrouping<string, DynamicObject> x) => x.Key, (IGrouping<string, DynamicObject> x) => x);
						// Keyed the same way, but by order form and order entry. The lookups below
						// rebuild the order form id from the BOM form id.
						Dictionary<string, IGrouping<string, DynamicObject>> dictionary2 = (from x in dynamicObjectCollection2
						group x by string.Format("{0},{1}", x.GetDynamicValue("ORDERFORMID_Id", ""), x.GetDynamicValue("ORDERENTRYID", 0L)) into x
						select x).ToDictionary((IGrouping<string, DynamicObject> x) => x.Key, (IGrouping<string, DynamicObject> x) => x);
						// One purchase order row is produced per purchase order entry, followed by
						// one child row for each demand it supplies.
						List<IGrouping<long, DynamicObject>> list2 = (from x in list
						group x by x.GetDynamicValue("INCOMSUPPLYENTRYID", 0L)).ToList<IGrouping<long, DynamicObject>>();
						// The distinct purchase order header ids are boxed to object so they can
						// be loaded in one batch.
						object[] array = (from x in (from x in list
						select x.GetDynamicValue("INCOMSUPPLYID", 0L)).Distinct<long>()
						select x).OfType<object>().ToArray<object>();
						FormMetadata poMeta = MetaDataServiceHelper.Load(base.Context, "PUR_PurchaseOrder", true) as FormMetadata;
						DynamicObject[] array2 = BusinessDataServiceHelper.Load(base.Context, array, this.GetPODynamicType(poMeta));
						Dictionary<long, DynamicObject> dictionary3 = (from x in array2
						group x by x.GetDynamicValue("Id", 0L)).ToDictionary((IGrouping<long, DynamicObject> x) => x.Key, (IGrouping<long, DynamicObject> v) => v.First<DynamicObject>());
						// This lookup is by purchase order entry id. It is left empty when no
						// orders loaded, so that SelectMany is never called on an empty array.
						Dictionary<long, DynamicObject> dictionary4 = ListUtils.IsEmpty(array2) ? new Dictionary<long, DynamicObject>() : (from x in array2.SelectMany((DynamicObject x) => x["POOrderEntry"] as DynamicObjectCollection)
						group x by x.GetDynamicValue("Id", 0L)).ToDictionary((IGrouping<long, DynamicObject> x) => x.Key, (IGrouping<long, DynamicObject> v) => v.FirstOrDefault<DynamicObject>());
						DynamicObjectCollection dynamicObjectCollection3 = base.Model.DataObject["POTraceEntity"] as DynamicObjectCollection;
						int num = 1;
						foreach (IGrouping<long, DynamicObject> grouping in list2)
						{
							DynamicObject dynamicObject = new DynamicObject(dynamicObjectCollection3.DynamicCollectionItemPropertyType);
							DynamicObject dynamicObject2 = grouping.FirstOrDefault<DynamicObject>();
							dynamicObject.SetDynamicObjectItemValue("PONO", dynamicObject2.GetDynamicValue<string>("INCOMSUPPLYBILLNO", null));
							dynamicObject.SetDynamicObjectItemValue("POSeq", dynamicObject2.GetDynamicValue("INCOMSUPPLYSEQ", 0L));
							dynamicObject.SetDynamicObjectItemValue("POMTRLID_Id", dynamicObject2.GetDynamicValue("INCOMMTRLID_Id", 0L));
							dynamicObject.SetDynamicObjectItemValue("POUnit_Id", dynamicObject2.GetDynamicValue("INCOMUnitID_Id", 0L));
							dynamicObject.SetDynamicObjectItemValue("PurQty", dynamicObject2.GetDynamicValue("INCOMSUPPLYQTY", 0m));
							// This is a provisional sum. It is replaced further down when the
							// purchase order line is found among the loaded orders.
							dynamicObject.SetDynamicObjectItemValue("POTraceQty", grouping.Sum((DynamicObject x) => x.GetDynamicValue("INCOMALLOCATEQTY", 0m)));
							// Seq runs across both header and child rows, so the counter advances
							// for every row added.
							dynamicObject.SetDynamicObjectItemValue("Seq", num);
							dynamicObject.SetDynamicObjectItemValue("DELIVERYDATE", dynamicObject2.GetDynamicValue("INCOMSUPPLYDATE", default(DateTime)));
							// RowType "0" marks a summary row and "1" marks a detail row under it.
							// The same convention is used in the demand grid.
							dynamicObject.SetDynamicObjectItemValue("RowType", "0");
							long dynamicValue = dynamicObject2.GetDynamicValue("INCOMSUPPLYENTRYID", 0L);
							dynamicObject.SetDynamicObjectItemValue("POTraceEntryId", dynamicValue);
							long dynamicValue2 = dynamicObject2.GetDynamicValue("INCOMSUPPLYID", 0L);
							dynamicObject.SetDynamicObjectItemValue("POTraceInterId", dynamicValue2);
							dynamicObject.SetDynamicObjectItemValue("POTraceFormId_Id", "PUR_PurchaseOrder");
							DynamicObject dynamicObject3;
							bool flag4 = dictionary3.TryGetValue(dynamicValue2, out dynamicObject3);
							if (flag4)
							{
								dynamicObject.SetDynamicObjectItemValue("SupplierId_Id", dynamicObject3.GetDynamicValue("SupplierId_Id", 0L));
								dynamicObject.SetDynamicObjectItemValue("PurchaserId_Id", dynamicObject3.GetDynamicValue("PurchaserId_Id", 0L));
								dynamicObject.SetDynamicObjectItemValue("ProviderContactId_Id", dynamicObject3.GetDynamicValue("ProviderContactId_Id", 0L));
							}
							DynamicObject dynamicObject4;
							bool flag5 = dictionary4.TryGetValue(dynamicValue, out dynamicObject4);
							if (flag5)
							{
								// This value is not clamped, so it goes negative when more has
								// been stocked in than was ordered.
								dynamicObject.SetDynamicObjectItemValue("PONonInstock", dynamicObject4.GetDynamicValue("Qty", 0m) - dynamicObject4.GetDynamicValue("StockInQty", 0m));
								// Clamped at zero so that a line stocked beyond its received
								// quantity does not show a negative amount awaiting inbound.
								dynamicObject.SetDynamicObjectItemValue("ColtedQty", Math.Max(0m, dynamicObject4.GetDynamicValue("ReceiveQty", 0m) - dynamicObject4.GetDynamicValue("StockInQty", 0m)));
								// Quantity still to chase is the allocated total minus what has
								// arrived but is not yet stocked, never below zero. For example,
								// 10 allocated and 4 received leaves 6; 3 allocated and 4 received
								// leaves 0.
								dynamicObject.SetDynamicObjectItemValue("POTraceQty", Math.Max(0m, grouping.Sum((DynamicObject x) => x.GetDynamicValue("INCOMALLOCATEQTY", 0m)) - dynamicObject.GetDynamicValue("ColtedQty", 0m)));
								dynamicObject.SetDynamicObjectItemValue("SrcAllocQty", grouping.Sum((DynamicObject x) => x.GetDynamicValue("INCOMALLOCATEQTY", 0m)));
							}
							num++;
							dynamicObjectCollection3.Add(dynamicObject);
							// This is the running pool of received-but-not-stocked quantity for
							// the purchase order line. The child rows below draw it down one by
							// one.
							decimal d = dynamicObject.GetDynamicValue("ColtedQty", 0m);
							using (IEnumerator<DynamicObject> enumerator2 = grouping.GetEnumerator())
							{
								while (enumerator2.MoveNext())
								{
									DynamicObject item = enumerator2.Current;
									DynamicObject dynamicObject5 = new DynamicObject(dynamicObjectCollection3.DynamicCollectionItemPropertyType);
									dynamicObject5.SetDynamicObjectItemValue("SrcAllocQty", item.GetDynamicValue("INCOMALLOCATEQTY", 0m));
									dynamicObject5.SetDynamicObjectItemValue("POMTRLID_Id", item.GetDynamicValue("INCOMMTRLID_Id", 0L));
									dynamicObject5.SetDynamicObjectItemValue("POUnit_Id", item.GetDynamicValue("INCOMUnitID_Id", 0L));
									dynamicObject5.SetDynamicObjectItemValue("Seq", num);
									dynamicObject5.SetDynamicObjectItemValue("DemandBillNo", item.GetDynamicValue<string>("INCOMORDERBILLNO", null));
									bool flag6 = text;
									if (flag6)
									{
										decimal d2 = item.GetDynamicValue("INCOMALLOCATEQTY", 0m);
										// Received-but-not-stocked quantity is consumed across the
										// demand rows in the order they appear: each row takes up
										// to its allocated quantity, and whatever is left over
										// carries on to the next row. For example, with 8
										// remaining and rows allocated 5 and 6, the first row
										// traces 0 and the second traces 3.
										decimal d3 = d2 > d ? d : d2;
										d2 -= d3;
										d -= d3;
										// The reduced allocation is written back onto the incoming
										// source row. The demand grid and the detail grid built
										// later read this same object, so they show the quantity
										// after received stock has been deducted.
										item.SetDynamicObjectItemValue("INCOMALLOCATEQTY", d2);
										dynamicObject5.SetDynamicObjectItemValue("POTraceQty", d2);
									}
									else
									{
										dynamicObject5.SetDynamicObjectItemValue("POTraceQty", item.GetDynamicValue("INCOMALLOCATEQTY", 0m));
									}
									dynamicObject5.SetDynamicObjectItemValue("DemandSeq", item.GetDynamicValue("INCOMORDERSEQ", 0L));
									dynamicObject5.SetDynamicObjectItemValue("RowType", "1");
									dynamicObject5.SetDynamicObjectItemValue("POTraceEntryId", item.GetDynamicValue("INCOMSUPPLYENTRYID", 0L));
									dynamicObject5.SetDynamicObjectItemValue("POTraceInterId", item.GetDynamicValue("INCOMSUPPLYID", 0L));
									dynamicObject5.SetDynamicObjectItemValue("POTraceFormId_Id", "PUR_PurchaseOrder");
									string text2 = string.Format("{0},{1}", item.GetDynamicValue("INCOMPPFORMID_Id", ""), item.GetDynamicValue("INCOMPPBOMENTRYID", 0L));
									IGrouping<string, DynamicObject> grouping2;
									bool flag7 = dictionary.TryGetValue(text2, out grouping2);
									if (flag7)
									{
										DynamicObject dynamicObject6 = grouping2.FirstOrDefault<DynamicObject>();
										dynamicObject5.SetDynamicObjectItemValue("DemandDate", dynamicObject6.GetDynamicValue("NeedDate", default(DateTime)));
									}
									// Demand from a production BOM belongs to a production order;
									// any other source is taken to be a subcontract order. The key
									// must match the form id used when grouping orderDatas.
									string text3 = (item.GetDynamicValue("INCOMPPFORMID_Id", "") == "PRD_PPBOM") ? "PRD_MO" : "SUB_SUBREQORDER";
									string text4 = string.Format("{0},{1}", text3, item.GetDynamicValue("INCOMORDERENTRYID", 0L));
									IGrouping<string, DynamicObject> grouping3;
									bool flag8 = dictionary2.TryGetValue(text4, out grouping3);
									if (flag8)
									{
										DynamicObject dynamicObject7 = grouping3.FirstOrDefault<DynamicObject>();
										dynamicObject5.SetDynamicObjectItemValue("ProductId_Id", dynamicObject7.GetDynamicValue("ORDERMTRLID_Id", 0L));
										dynamicObject5.SetDynamicObjectItemValue("PlanStartDate", dynamicObject7.GetDynamicValue("PlanStartDate", default(DateTime)));
										dynamicObject5.SetDynamicObjectItemValue("PlanFinishDate", dynamicObject7.GetDynamicValue("PlanFinishDate", default(DateTime)));
										// The organizations of the matched orders are collected
										// and later written to FPrdSubOrgId as a multi-value
										// field.
										hashSet.Add(dynamicObject7.GetDynamicValue("ORDERORGID_Id", 0L));
									}
									num++;
									dynamicObjectCollection3.Add(dynamicObject5);
								}
							}
						}
						// Referenced base data such as material, unit and supplier is filled in
						// for the rows built here, so the grid can display names.
						DBServiceHelper.LoadReferenceObject(base.Context, dynamicObjectCollection3.ToArray<DynamicObject>(), dynamicObjectCollection3.DynamicCollectionItemPropertyType, false);
						base.Model.SetValue("FPrdSubOrgId", hashSet.ToList<long>());
						// The demand grid groups by BOM entry. Each summary row lists the purchase
						// orders that supply that demand.
						List<IGrouping<long, DynamicObject>> list3 = (from x in list
						group x by x.GetDynamicValue("INCOMPPBOMENTRYID", 0L)).ToList<IGrouping<long, DynamicObject>>();
						DynamicObjectCollection dynamicObjectCollection4 = base.Model.DataObject["DemandTraceEntity"] as DynamicObjectCollection;
						int num2 = 1;
						foreach (IGrouping<long, DynamicObject> grouping4 in list3)
						{
							DynamicObject dynamicObject8 = new DynamicObject(dynamicObjectCollection4.DynamicCollectionItemPropertyType);
							DynamicObject dynamicObject9 = grouping4.FirstOrDefault<DynamicObject>();
							string text5 = string.Format("{0},{1}", dynamicObject9.GetDynamicValue("INCOMPPFORMID_Id", ""), dynamicObject9.GetDynamicValue("INCOMPPBOMENTRYID", 0L));
							IGrouping<string, DynamicObject> grouping5;
							bool flag9 = dictionary.TryGetValue(text5, out grouping5);
							if (flag9)
							{
								DynamicObject dynamicObject10 = grouping5.FirstOrDefault<DynamicObject>();
								dynamicObject8.SetDynamicObjectItemValue("DemandDate1", dynamicObject10.GetDynamicValue("NeedDate", default(DateTime)));
								dynamicObject8.SetDynamicObjectItemValue("ReplaceGroup2", dynamicObject10.GetDynamicValue("PPREPLACEGROUP", 0L));
							}
							string text6 = (dynamicObject9.GetDynamicValue("INCOMPPFORMID_Id", "") == "PRD_PPBOM") ? "PRD_MO" : "SUB_SUBREQORDER";
							string text7 = string.Format("{0},{1}", text6, dynamicObject9.GetDynamicValue("INCOMORDERENTRYID", 0L));
							IGrouping<string, DynamicObject> grouping6;
							bool flag10 = dictionary2.TryGetValue(text7, out grouping6);
							if (flag10)
							{
								DynamicObject dynamicObject11 = grouping6.FirstOrDefault<DynamicObject>();
								dynamicObject8.SetDynamicObjectItemValue("DemandBillNo2", dynamicObject11.GetDynamicValue<string>("BILLNO", null));
								dynamicObject8.SetDynamicObjectItemValue("Seq2", dynamicObject11.GetDynamicValue("ORDERSEQ", 0L));
								dynamicObject8.SetDynamicObjectItemValue("ProductId_Id", dynamicObject11.GetDynamicValue("ORDERMTRLID_Id", 0L));
								// The order header id is read as a string here, unlike the numeric
								// ids used elsewhere.
								dynamicObject8.SetDynamicObjectItemValue("DMTraceInterId", dynamicObject11.GetDynamicValue<string>("ORDERID", null));
							}
							dynamicObject8.SetDynamicObjectItemValue("DMTraceFormId_Id", text6);
							dynamicObject8.SetDynamicObjectItemValue("DMTraceEntryId", dynamicObject9.GetDynamicValue("INCOMORDERENTRYID", 0L));
							dynamicObject8.SetDynamicObjectItemValue("MaterialId2_Id", dynamicObject9.GetDynamicValue("INCOMMTRLID_Id", 0L));
							dynamicObject8.SetDynamicObjectItemValue("PurUnitID_Id", dynamicObject9.GetDynamicValue("INCOMUnitID_Id", 0L));
							dynamicObject8.SetDynamicObjectItemValue("Seq", num2++);
							// This sum uses the allocation quantities after they were reduced by
							// the purchase order pass above.
							dynamicObject8.SetDynamicObjectItemValue("TraceQty1", grouping4.Sum((DynamicObject p) => p.GetDynamicValue("INCOMALLOCATEQTY", 0m)));
							dynamicObject8.SetDynamicObjectItemValue("RowType", "0");
							dynamicObjectCollection4.Add(dynamicObject8);
							using (IEnumerator<DynamicObject> enumerator2 = grouping4.GetEnumerator())
							{
								while (enumerator2.MoveNext())
								{
									DynamicObject item2 = enumerator2.Current;
									DynamicObject dynamicObject12 = new DynamicObject(dynamicObjectCollection4.DynamicCollectionItemPropertyType);
									dynamicObject12.SetDynamicObjectItemValue("POBillNo", item2.GetDynamicValue<string>("INCOMSUPPLYBILLNO", null));
									dynamicObject12.SetDynamicObjectItemValue("POEntrySeq", item2.GetDynamicValue("INCOMSUPPLYSEQ", 0L));
									dynamicObject12.SetDynamicObjectItemValue("TraceQty1", item2.GetDynamicValue("INCOMALLOCATEQTY", 0m));
									dynamicObject12.SetDynamicObjectItemValue("PurUnitID_Id", dynamicObject9.GetDynamicValue("INCOMUnitID_Id", 0L));
									dynamicObject12.SetDynamicObjectItemValue("RowType", "1");
									dynamicObject12.SetDynamicObjectItemValue("Seq", num2++);
									dynamicObject12.SetDynamicObjectItemValue("DMTraceFormId_Id", text6);
									dynamicObject12.SetDynamicObjectItemValue("DMTraceEntryId", dynamicObject9.GetDynamicValue("INCOMORDERENTRYID", 0L));
									// The child row copies the interior id from its summary row.
									// It stays null when no matching order was found.
									dynamicObject12.SetDynamicObjectItemValue("DMTraceInterId", dynamicObject8.GetDynamicValue<string>("DMTraceInterId", null));
									dynamicObjectCollection4.Add(dynamicObject12);
								}
							}
						}
						DBServiceHelper.LoadReferenceObject(base.Context, dynamicObjectCollection4.ToArray<DynamicObject>(), dynamicObjectCollection4.DynamicCollectionItemPropertyType, false);
						DynamicObjectCollection dynamicObjectCollection5 = base.Model.DataObject["INCOMEntry"] as DynamicObjectCollection;
						int num3 = 1;
						// Only the date part of the server time is kept, so comparisons against
						// need dates are made by day.
						DateTime date = TimeServiceHelper.GetSystemDateTime(base.Context).Date;
						foreach (DynamicObject dynamicObject13 in list)
						{
							DynamicObject dynamicObject14 = new DynamicObject(dynamicObjectCollection5.DynamicCollectionItemPropertyType);
							// Each detail row starts as a full copy of the incoming row and then
							// gains the fields looked up below.
							dynamicObject14.CopyAllPropertyValues(dynamicObject13, null, null);
							string text8 = string.Format("{0},{1}", dynamicObject13.GetDynamicValue("INCOMPPFORMID_Id", ""), dynamicObject13.GetDynamicValue("INCOMPPBOMENTRYID", 0L));
							IGrouping<string, DynamicObject> grouping7;
							bool flag11 = dictionary.TryGetValue(text8, out grouping7);
							if (flag11)
							{
								DynamicObject dynamicObject15 = grouping7.FirstOrDefault<DynamicObject>();
								dynamicObject14.SetDynamicObjectItemValue("ReplaceGroup3", dynamicObject15.GetDynamicValue("PPREPLACEGROUP", 0L));
								DateTime dynamicValue3 = dynamicObject15.GetDynamicValue("NeedDate", default(DateTime));
								// With no need date, the row is chased from today.
								bool flag12 = dynamicValue3 == DateTime.MinValue;
								if (flag12)
								{
									dynamicObject14.SetDynamicObjectItemValue("TraceDate", date);
								}
								else
								{
									DynamicObject dynamicValue4 = dynamicObject13.GetDynamicValue<DynamicObject>("INCOMMTRLID", null);
									DynamicObjectCollection dynamicObjectCollection6 = dynamicValue4["MaterialPlan"] as DynamicObjectCollection;
									// Only the first plan row of the material is read.
									DynamicObject dynamicObject16 = dynamicObjectCollection6[0];
									// The trace date is the need date pulled back by one day plus
									// CHECKLEADTIME divided by CHECKLEADTIMETYPE, using integer
									// division. For example, 5 and 2 give 1 + 2, so the date is
									// three days before the need date.
									int checkLeadTimeType = dynamicObject16.GetDynamicValue("CHECKLEADTIMETYPE", 0);
									DateTime dateTime = dynamicValue3.AddDays((double)(-(1 + (checkLeadTimeType == 0 ? 0 : dynamicObject16.GetDynamicValue("CHECKLEADTIME", 0) / checkLeadTimeType))));
									// A trace date already in the past is moved up to today.
									bool flag13 = dateTime < date;
									if (flag13)
									{
										dateTime = date;
									}
									dynamicObject14.SetDynamicObjectItemValue("TraceDate", dateTime);
								}
							}
							string text9 = (dynamicObject13.GetDynamicValue("INCOMPPFORMID_Id", "") == "PRD_PPBOM") ? "PRD_MO" : "SUB_SUBREQORDER";
							string text10 = string.Format("{0},{1}", text9, dynamicObject13.GetDynamicValue("INCOMORDERENTRYID", 0L));
							IGrouping<string, DynamicObject> grouping8;
							bool flag14 = dictionary2.TryGetValue(text10, out grouping8);
							if (flag14)
							{
								DynamicObject dynamicObject17 = grouping8.FirstOrDefault<DynamicObject>();
								dynamicObject14.SetDynamicObjectItemValue("ProductId2_Id", dynamicObject17.GetDynamicValue("ORDERMTRLID_Id", 0L));
								dynamicObject14.SetDynamicObjectItemValue("PlanStartDate2", dynamicObject17.GetDynamicValue("PlanStartDate", default(DateTime)));
								dynamicObject14.SetDynamicObjectItemValue("PlanFinishDate2", dynamicObject17.GetDynamicValue("PlanFinishDate", default(DateTime)));
								dynamicObject14.SetDynamicObjectItemValue("ReqSrc", dynamicObject17.GetDynamicValue<string>("ReqSrc", null));
								dynamicObject14.SetDynamicObjectItemValue("SaleOrderNo", dynamicObject17.GetDynamicValue<string>("SaleOrderNo", null));
								dynamicObject14.SetDynamicObjectItemValue("SaleOrderEntrySeq", dynamicObject17.GetDynamicValue("SaleOrderEntrySeq", 0L));
							}
							long dynamicValue5 = dynamicObject13.GetDynamicValue("INCOMSUPPLYID", 0L);
							DynamicObject dynamicObject18;
							bool flag15 = dictionary3.TryGetValue(dynamicValue5, out dynamicObject18);
							if (flag15)
							{
								dynamicObject14.SetDynamicObjectItemValue("SupplierId3_Id", dynamicObject18.GetDynamicValue("SupplierId_Id", 0L));
							}
							dynamicObject14.SetDynamicObjectItemValue("Seq", num3++);
							dynamicObjectCollection5.Add(dynamicObject14);
						}
						DBServiceHelper.LoadReferenceObject(base.Context, dynamicObjectCollection5.ToArray<DynamicObject>(), dynamicObjectCollection5.DynamicCollectionItemPropertyType, false);
					}
				}
			}
		}

		private DynamicObjectType GetPODynamicType(FormMetadata poMeta)
		{
			return poMeta.BusinessInfo.GetDynamicObjectType();
		}

		/// <summary>
		/// Finds the reserve links whose destination is each given purchase order entry, keeps only
		/// those of reserve type "3", and sorts them by demand date.
		/// </summary>
		private List<ReserveLinkView> GetPOReserveLinks(Context ctx, List<DynamicObject> supplyDataEntrys)
		{
			List<OriBillInfo> list = new List<OriBillInfo>();
			foreach (DynamicObject dynamicObject in supplyDataEntrys)
			{
				OriBillInfo item = new OriBillInfo("PUR_PurchaseOrder", dynamicObject.GetDynamicValue<string>("FID", null), dynamicObject.GetDynamicValue<string>("FENTRYID", null));
				list.Add(item);
			}
			DynamicObject[] reserveLinkByType = ReserveLinkServiceHelper.GetReserveLinkByType(ctx, list, PLN_ReserveModel.Enu_ReserveQueryType.DestBill);
			return (from x in reserveLinkByType.Select((DynamicObject x) => new ReserveLinkView(x)).Where((ReserveLinkView x) => x.ReserveType == "3")
			orderby x.DemandDate
			select x).ToList<ReserveLinkView>();
		}
	}
}
