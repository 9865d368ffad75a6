/*
 * Fills a tracing form from three row sets passed in as custom open parameters: income
 * allocations, material-list rows and order rows. BeforeBindData loads the purchase orders those
 * allocations point at, then builds three entities in turn: a purchase-order view grouped by PO
 * entry, a demand view grouped by material-list entry, and a flat detail list with a computed
 * trace date. The first pass lowers each allocation's quantity by what its PO entry has received
 * but not yet stocked in, and the later passes read those lowered values, so the passes must run
 * in this order. Rows from different sets are matched through "formId,entryId" string keys.
 */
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
			// Takes the "FEntity" entity out of the list of entities to export, so an export
			// leaves it out.
			e.ExportEntityKeyList.Remove("FEntity");
		}

		/// <summary>
		/// Binds nothing unless all three open parameters are present and non-empty; the nested
		/// checks below end early otherwise.
		/// </summary>
		public override void BeforeBindData(EventArgs e)
		{
			bool deductReceivedQty = true;
			List<DynamicObject> list = View.OpenParameter.GetCustomParameter("incomeDatas") as List<DynamicObject>;
			if (!ListUtils.IsEmpty(list))
			{
				DynamicObjectCollection ppbomRows = View.OpenParameter.GetCustomParameter("ppbomDatas") as DynamicObjectCollection;
				if (!ListUtils.IsEmpty(ppbomRows))
				{
					DynamicObjectCollection orderRows = View.OpenParameter.GetCustomParameter("orderDatas") as DynamicObjectCollection;
					if (!ListUtils.IsEmpty(orderRows))
					{
						HashSet<long> hashSet = new HashSet<long>();
						object value = base.Model.GetValue("FPrdSubOrgId");
						// Groups material-list rows by "form id,entry id" before building the
						// dictionary, so duplicate keys collapse into one group instead of making
						// ToDictionary throw; readers later take the group's first row.
						Dictionary<string, IGrouping<string, DynamicObject>> dictionary = (from x in ppbomRows
						group x by string.Format("{0},{1}", x.GetDynamicValue("PPFORMID_Id", ""), x.GetDynamicValue("PPBOMENTRYID", 0L)) into x
						select x).ToDictionary((IGrouping<string, DynamicObject> x) => x.Key, (IGrouping<string, DynamicObject> x) => x);
						// Keyed by the order form id and entry id; allocations reach this
						// dictionary by mapping their material-list form to an order form.
						Dictionary<string, IGrouping<string, DynamicObject>> orderRowsByKey = (from x in orderRows
						group x by string.Format("{0},{1}", x.GetDynamicValue("ORDERFORMID_Id", ""), x.GetDynamicValue("ORDERENTRYID", 0L)) into x
						select x).ToDictionary((IGrouping<string, DynamicObject> x) => x.Key, (IGrouping<string, DynamicObject> x) => x);
						// One group per PO entry; each group becomes one header row followed by
						// one child row per allocation in the first entity.
						List<IGrouping<long, DynamicObject>> incomesByPoEntry = (from x in list
						group x by x.GetDynamicValue("INCOMSUPPLYENTRYID", 0L)).ToList<IGrouping<long, DynamicObject>>();
						// Distinct PO header ids, boxed to objects because the load call takes an
						// object array.
						object[] array = (from x in (from x in list
						select x.GetDynamicValue("INCOMSUPPLYID", 0L)).Distinct<long>()
						select x).OfType<object>().ToArray<object>();
						FormMetadata poMeta = MetaDataServiceHelper.Load(base.Context, "PUR_PurchaseOrder", true) as FormMetadata;
						// Loads full purchase orders with the type built from the PO metadata, so
						// each order carries its POOrderEntry rows read below.
						DynamicObject[] purchaseOrders = BusinessDataServiceHelper.Load(base.Context, array, this.GetPODynamicType(poMeta));
						Dictionary<long, DynamicObject> poById = (from x in purchaseOrders
						group x by x.GetDynamicValue("Id", 0L)).ToDictionary((IGrouping<long, DynamicObject> x) => x.Key, (IGrouping<long, DynamicObject> v) => v.First<DynamicObject>());
						// Flattens every order's entry rows into one id lookup; when no orders
						// load, an empty dictionary is used so later TryGetValue calls just miss.
						Dictionary<long, DynamicObject> poEntryById = ListUtils.IsEmpty(purchaseOrders) ? new Dictionary<long, DynamicObject>() : (from x in purchaseOrders.SelectMany((DynamicObject x) => x["POOrderEntry"] as DynamicObjectCollection)
						group x by x.GetDynamicValue("Id", 0L)).ToDictionary((IGrouping<long, DynamicObject> x) => x.Key, (IGrouping<long, DynamicObject> v) => v.FirstOrDefault<DynamicObject>());
						DynamicObjectCollection poTraceRows = base.Model.DataObject["POTraceEntity"] as DynamicObjectCollection;
						// Shared sequence counter that numbers header and child rows together in
						// one running series.
						int num = 1;
						foreach (IGrouping<long, DynamicObject> grouping in incomesByPoEntry)
						{
							DynamicObject dynamicObject = new DynamicObject(poTraceRows.DynamicCollectionItemPropertyType);
							DynamicObject firstIncome = grouping.FirstOrDefault<DynamicObject>();
							dynamicObject.SetDynamicObjectItemValue("PONO", firstIncome.GetDynamicValue<string>("INCOMSUPPLYBILLNO", null));
							dynamicObject.SetDynamicObjectItemValue("POSeq", firstIncome.GetDynamicValue("INCOMSUPPLYSEQ", 0L));
							dynamicObject.SetDynamicObjectItemValue("POMTRLID_Id", firstIncome.GetDynamicValue("INCOMMTRLID_Id", 0L));
							dynamicObject.SetDynamicObjectItemValue("POUnit_Id", firstIncome.GetDynamicValue("INCOMUnitID_Id", 0L));
							dynamicObject.SetDynamicObjectItemValue("PurQty", firstIncome.GetDynamicValue("INCOMSUPPLYQTY", 0m));
							// First value for the header's traced quantity; it is replaced below
							// when the PO entry is found.
							dynamicObject.SetDynamicObjectItemValue("POTraceQty", grouping.Sum((DynamicObject x) => x.GetDynamicValue("INCOMALLOCATEQTY", 0m)));
							dynamicObject.SetDynamicObjectItemValue("Seq", num);
							dynamicObject.SetDynamicObjectItemValue("DELIVERYDATE", firstIncome.GetDynamicValue("INCOMSUPPLYDATE", default(DateTime)));
							// Header rows get RowType "0" and the allocation rows under them get
							// "1"; the demand entity follows the same pattern.
							dynamicObject.SetDynamicObjectItemValue("RowType", "0");
							long poEntryId = firstIncome.GetDynamicValue("INCOMSUPPLYENTRYID", 0L);
							dynamicObject.SetDynamicObjectItemValue("POTraceEntryId", poEntryId);
							long poId = firstIncome.GetDynamicValue("INCOMSUPPLYID", 0L);
							dynamicObject.SetDynamicObjectItemValue("POTraceInterId", poId);
							dynamicObject.SetDynamicObjectItemValue("POTraceFormId_Id", "PUR_PurchaseOrder");
							DynamicObject purchaseOrder;
							if (poById.TryGetValue(poId, out purchaseOrder))
							{
								dynamicObject.SetDynamicObjectItemValue("SupplierId_Id", purchaseOrder.GetDynamicValue("SupplierId_Id", 0L));
								dynamicObject.SetDynamicObjectItemValue("PurchaserId_Id", purchaseOrder.GetDynamicValue("PurchaserId_Id", 0L));
								dynamicObject.SetDynamicObjectItemValue("ProviderContactId_Id", purchaseOrder.GetDynamicValue("ProviderContactId_Id", 0L));
							}
							DynamicObject poEntry;
							if (poEntryById.TryGetValue(poEntryId, out poEntry))
							{
								// Not-yet-stocked quantity is ordered minus stocked-in;
								// received-but-not-stocked is received minus stocked-in, floored
								// at zero.
								dynamicObject.SetDynamicObjectItemValue("PONonInstock", poEntry.GetDynamicValue("Qty", 0m) - poEntry.GetDynamicValue("StockInQty", 0m));
								dynamicObject.SetDynamicObjectItemValue("ColtedQty", Math.Max(0m, poEntry.GetDynamicValue("ReceiveQty", 0m) - poEntry.GetDynamicValue("StockInQty", 0m)));
								// Header trace quantity is the group's allocation total minus the
								// received-but-not-stocked quantity, floored at zero. Example:
								// allocations 20 and 25 with 30 received but not stocked give
								// max(0, 45 − 30) = 15.
								dynamicObject.SetDynamicObjectItemValue("POTraceQty", Math.Max(0m, grouping.Sum((DynamicObject x) => x.GetDynamicValue("INCOMALLOCATEQTY", 0m)) - dynamicObject.GetDynamicValue("ColtedQty", 0m)));
								dynamicObject.SetDynamicObjectItemValue("SrcAllocQty", grouping.Sum((DynamicObject x) => x.GetDynamicValue("INCOMALLOCATEQTY", 0m)));
							}
							num++;
							poTraceRows.Add(dynamicObject);
							// Pool of received-but-not-stocked quantity to spread over this
							// group's allocations in enumeration order; it is 0 when the PO entry
							// was not found, so nothing is then taken off.
							decimal d = dynamicObject.GetDynamicValue("ColtedQty", 0m);
							using (IEnumerator<DynamicObject> groupRowEnumerator = grouping.GetEnumerator())
							{
								while (groupRowEnumerator.MoveNext())
								{
									DynamicObject item = groupRowEnumerator.Current;
									DynamicObject demandRow = new DynamicObject(poTraceRows.DynamicCollectionItemPropertyType);
									demandRow.SetDynamicObjectItemValue("SrcAllocQty", item.GetDynamicValue("INCOMALLOCATEQTY", 0m));
									demandRow.SetDynamicObjectItemValue("POMTRLID_Id", item.GetDynamicValue("INCOMMTRLID_Id", 0L));
									demandRow.SetDynamicObjectItemValue("POUnit_Id", item.GetDynamicValue("INCOMUnitID_Id", 0L));
									demandRow.SetDynamicObjectItemValue("Seq", num);
									demandRow.SetDynamicObjectItemValue("DemandBillNo", item.GetDynamicValue<string>("INCOMORDERBILLNO", null));
									if (deductReceivedQty)
									{
										decimal incomeAllocQty = item.GetDynamicValue("INCOMALLOCATEQTY", 0m);
										// Takes the smaller of the allocation and what is left in
										// the pool. Continuing the example: 20 against a pool of
										// 30 leaves 0 traced and 10 in the pool; then 25 against
										// 10 leaves 15, matching the header's 15.
										decimal drawnQty = incomeAllocQty > d ? d : incomeAllocQty;
										incomeAllocQty -= drawnQty;
										d -= drawnQty;
										// Writes the reduced quantity back into the source
										// allocation row itself, so the demand totals and detail
										// rows built later see the reduced amount, not the
										// original.
										item.SetDynamicObjectItemValue("INCOMALLOCATEQTY", incomeAllocQty);
										demandRow.SetDynamicObjectItemValue("POTraceQty", incomeAllocQty);
									}
									else
									{
										demandRow.SetDynamicObjectItemValue("POTraceQty", item.GetDynamicValue("INCOMALLOCATEQTY", 0m));
									}
									demandRow.SetDynamicObjectItemValue("DemandSeq", item.GetDynamicValue("INCOMORDERSEQ", 0L));
									demandRow.SetDynamicObjectItemValue("RowType", "1");
									demandRow.SetDynamicObjectItemValue("POTraceEntryId", item.GetDynamicValue("INCOMSUPPLYENTRYID", 0L));
									demandRow.SetDynamicObjectItemValue("POTraceInterId", item.GetDynamicValue("INCOMSUPPLYID", 0L));
									demandRow.SetDynamicObjectItemValue("POTraceFormId_Id", "PUR_PurchaseOrder");
									// Same key format as the material-list dictionary, used here
									// only to fetch the need date.
									string ppbomKey = string.Format("{0},{1}", item.GetDynamicValue("INCOMPPFORMID_Id", ""), item.GetDynamicValue("INCOMPPBOMENTRYID", 0L));
									IGrouping<string, DynamicObject> ppbomGroup;
									if (dictionary.TryGetValue(ppbomKey, out ppbomGroup))
									{
										DynamicObject ppbomRow = ppbomGroup.FirstOrDefault<DynamicObject>();
										demandRow.SetDynamicObjectItemValue("DemandDate", ppbomRow.GetDynamicValue("NeedDate", default(DateTime)));
									}
									// Allocations from "PRD_PPBOM" map to "PRD_MO" orders; any
									// other material-list form maps to "SUB_SUBREQORDER".
									string orderFormId = (item.GetDynamicValue("INCOMPPFORMID_Id", "") == "PRD_PPBOM") ? "PRD_MO" : "SUB_SUBREQORDER";
									string orderKey = string.Format("{0},{1}", orderFormId, item.GetDynamicValue("INCOMORDERENTRYID", 0L));
									IGrouping<string, DynamicObject> orderGroup;
									if (orderRowsByKey.TryGetValue(orderKey, out orderGroup))
									{
										DynamicObject orderRow = orderGroup.FirstOrDefault<DynamicObject>();
										demandRow.SetDynamicObjectItemValue("ProductId_Id", orderRow.GetDynamicValue("ORDERMTRLID_Id", 0L));
										demandRow.SetDynamicObjectItemValue("PlanStartDate", orderRow.GetDynamicValue("PlanStartDate", default(DateTime)));
										demandRow.SetDynamicObjectItemValue("PlanFinishDate", orderRow.GetDynamicValue("PlanFinishDate", default(DateTime)));
										// Gathers the organisation of every matched order; the set
										// is written into FPrdSubOrgId once all PO rows are built.
										hashSet.Add(orderRow.GetDynamicValue("ORDERORGID_Id", 0L));
									}
									num++;
									poTraceRows.Add(demandRow);
								}
							}
						}
						// Loads the referenced objects for the Id fields just set on the new rows,
						// for every row of the entity in one call.
						DBServiceHelper.LoadReferenceObject(base.Context, poTraceRows.ToArray<DynamicObject>(), poTraceRows.DynamicCollectionItemPropertyType, false);
						base.Model.SetValue("FPrdSubOrgId", hashSet.ToList<long>());
						// Groups by material-list entry id alone, without the form id, so entries
						// of different forms that share an id end up in one group.
						List<IGrouping<long, DynamicObject>> incomesByPpbomEntry = (from x in list
						group x by x.GetDynamicValue("INCOMPPBOMENTRYID", 0L)).ToList<IGrouping<long, DynamicObject>>();
						DynamicObjectCollection demandTraceRows = base.Model.DataObject["DemandTraceEntity"] as DynamicObjectCollection;
						int demandSeq = 1;
						foreach (IGrouping<long, DynamicObject> demandIncomes in incomesByPpbomEntry)
						{
							DynamicObject demandSumRow = new DynamicObject(demandTraceRows.DynamicCollectionItemPropertyType);
							DynamicObject firstDemandIncome = demandIncomes.FirstOrDefault<DynamicObject>();
							string demandPpbomKey = string.Format("{0},{1}", firstDemandIncome.GetDynamicValue("INCOMPPFORMID_Id", ""), firstDemandIncome.GetDynamicValue("INCOMPPBOMENTRYID", 0L));
							IGrouping<string, DynamicObject> demandPpbomGroup;
							// Need date and replace group come from the first material-list row
							// matched by the group's first allocation.
							if (dictionary.TryGetValue(demandPpbomKey, out demandPpbomGroup))
							{
								DynamicObject demandPpbomRow = demandPpbomGroup.FirstOrDefault<DynamicObject>();
								demandSumRow.SetDynamicObjectItemValue("DemandDate1", demandPpbomRow.GetDynamicValue("NeedDate", default(DateTime)));
								demandSumRow.SetDynamicObjectItemValue("ReplaceGroup2", demandPpbomRow.GetDynamicValue("PPREPLACEGROUP", 0L));
							}
							// The order form and order entry for the whole group are taken from
							// its first allocation.
							string demandOrderFormId = (firstDemandIncome.GetDynamicValue("INCOMPPFORMID_Id", "") == "PRD_PPBOM") ? "PRD_MO" : "SUB_SUBREQORDER";
							string demandOrderKey = string.Format("{0},{1}", demandOrderFormId, firstDemandIncome.GetDynamicValue("INCOMORDERENTRYID", 0L));
							IGrouping<string, DynamicObject> demandOrderGroup;
							if (orderRowsByKey.TryGetValue(demandOrderKey, out demandOrderGroup))
							{
								DynamicObject demandOrderRow = demandOrderGroup.FirstOrDefault<DynamicObject>();
								demandSumRow.SetDynamicObjectItemValue("DemandBillNo2", demandOrderRow.GetDynamicValue<string>("BILLNO", null));
								demandSumRow.SetDynamicObjectItemValue("Seq2", demandOrderRow.GetDynamicValue("ORDERSEQ", 0L));
								demandSumRow.SetDynamicObjectItemValue("ProductId_Id", demandOrderRow.GetDynamicValue("ORDERMTRLID_Id", 0L));
								demandSumRow.SetDynamicObjectItemValue("DMTraceInterId", demandOrderRow.GetDynamicValue<string>("ORDERID", null));
							}
							demandSumRow.SetDynamicObjectItemValue("DMTraceFormId_Id", demandOrderFormId);
							demandSumRow.SetDynamicObjectItemValue("DMTraceEntryId", firstDemandIncome.GetDynamicValue("INCOMORDERENTRYID", 0L));
							demandSumRow.SetDynamicObjectItemValue("MaterialId2_Id", firstDemandIncome.GetDynamicValue("INCOMMTRLID_Id", 0L));
							demandSumRow.SetDynamicObjectItemValue("PurUnitID_Id", firstDemandIncome.GetDynamicValue("INCOMUnitID_Id", 0L));
							// Summary and child rows share one running sequence, with demandSeq
							// increasing on each row added.
							demandSumRow.SetDynamicObjectItemValue("Seq", demandSeq++);
							// Summed after the first pass has already reduced each allocation, so
							// this total excludes received-but-not-stocked quantity.
							demandSumRow.SetDynamicObjectItemValue("TraceQty1", demandIncomes.Sum((DynamicObject p) => p.GetDynamicValue("INCOMALLOCATEQTY", 0m)));
							demandSumRow.SetDynamicObjectItemValue("RowType", "0");
							demandTraceRows.Add(demandSumRow);
							using (IEnumerator<DynamicObject> supplyIncomeEnumerator = demandIncomes.GetEnumerator())
							{
								while (supplyIncomeEnumerator.MoveNext())
								{
									DynamicObject supplyIncome = supplyIncomeEnumerator.Current;
									DynamicObject demandPoRow = new DynamicObject(demandTraceRows.DynamicCollectionItemPropertyType);
									demandPoRow.SetDynamicObjectItemValue("POBillNo", supplyIncome.GetDynamicValue<string>("INCOMSUPPLYBILLNO", null));
									demandPoRow.SetDynamicObjectItemValue("POEntrySeq", supplyIncome.GetDynamicValue("INCOMSUPPLYSEQ", 0L));
									demandPoRow.SetDynamicObjectItemValue("TraceQty1", supplyIncome.GetDynamicValue("INCOMALLOCATEQTY", 0m));
									// Unit comes from the group's first allocation, not from this
									// row's own allocation.
									demandPoRow.SetDynamicObjectItemValue("PurUnitID_Id", firstDemandIncome.GetDynamicValue("INCOMUnitID_Id", 0L));
									demandPoRow.SetDynamicObjectItemValue("RowType", "1");
									demandPoRow.SetDynamicObjectItemValue("Seq", demandSeq++);
									demandPoRow.SetDynamicObjectItemValue("DMTraceFormId_Id", demandOrderFormId);
									demandPoRow.SetDynamicObjectItemValue("DMTraceEntryId", firstDemandIncome.GetDynamicValue("INCOMORDERENTRYID", 0L));
									// Copies the order id from the summary row; it stays null when
									// no order row matched the group.
									demandPoRow.SetDynamicObjectItemValue("DMTraceInterId", demandSumRow.GetDynamicValue<string>("DMTraceInterId", null));
									demandTraceRows.Add(demandPoRow);
								}
							}
						}
						DBServiceHelper.LoadReferenceObject(base.Context, demandTraceRows.ToArray<DynamicObject>(), demandTraceRows.DynamicCollectionItemPropertyType, false);
						DynamicObjectCollection incomeRows = base.Model.DataObject["INCOMEntry"] as DynamicObjectCollection;
						int detailSeq = 1;
						// Today's date from the server clock with the time dropped; it is the
						// earliest trace date allowed.
						DateTime date = TimeServiceHelper.GetSystemDateTime(base.Context).Date;
						foreach (DynamicObject income in list)
						{
							DynamicObject detailRow = new DynamicObject(incomeRows.DynamicCollectionItemPropertyType);
							// Starts the detail row as a copy of the allocation row, including any
							// quantity already reduced in the first pass.
							detailRow.CopyAllPropertyValues(income, null, null);
							string detailPpbomKey = string.Format("{0},{1}", income.GetDynamicValue("INCOMPPFORMID_Id", ""), income.GetDynamicValue("INCOMPPBOMENTRYID", 0L));
							IGrouping<string, DynamicObject> detailPpbomGroup;
							if (dictionary.TryGetValue(detailPpbomKey, out detailPpbomGroup))
							{
								DynamicObject detailPpbomRow = detailPpbomGroup.FirstOrDefault<DynamicObject>();
								detailRow.SetDynamicObjectItemValue("ReplaceGroup3", detailPpbomRow.GetDynamicValue("PPREPLACEGROUP", 0L));
								DateTime needDate = detailPpbomRow.GetDynamicValue("NeedDate", default(DateTime));
								// A missing need date (DateTime.MinValue) makes the trace date
								// simply today.
								if (needDate == DateTime.MinValue)
								{
									detailRow.SetDynamicObjectItemValue("TraceDate", date);
								}
								else
								{
									DynamicObject incomeMaterial = income.GetDynamicValue<DynamicObject>("INCOMMTRLID", null);
									DynamicObjectCollection materialPlans = incomeMaterial["MaterialPlan"] as DynamicObjectCollection;
									// Reads only the material's first plan row.
									DynamicObject materialPlan = materialPlans[0];
									int checkLeadTimeType = materialPlan.GetDynamicValue("CHECKLEADTIMETYPE", 0);
									// Moves the need date back one day plus CHECKLEADTIME divided
									// by CHECKLEADTIMETYPE using integer division, or one day
									// alone when the type is 0. Example: type 2 and lead time 5
									// give 1 + 5/2 = 3, so a need date of day 10 becomes day 7.
									DateTime dateTime = needDate.AddDays((double)(-(1 + (checkLeadTimeType == 0 ? 0 : materialPlan.GetDynamicValue("CHECKLEADTIME", 0) / checkLeadTimeType))));
									// A trace date that would fall before today is raised to
									// today.
									if (dateTime < date)
									{
										dateTime = date;
									}
									detailRow.SetDynamicObjectItemValue("TraceDate", dateTime);
								}
							}
							string detailOrderFormId = (income.GetDynamicValue("INCOMPPFORMID_Id", "") == "PRD_PPBOM") ? "PRD_MO" : "SUB_SUBREQORDER";
							string detailOrderKey = string.Format("{0},{1}", detailOrderFormId, income.GetDynamicValue("INCOMORDERENTRYID", 0L));
							IGrouping<string, DynamicObject> detailOrderGroup;
							if (orderRowsByKey.TryGetValue(detailOrderKey, out detailOrderGroup))
							{
								DynamicObject detailOrderRow = detailOrderGroup.FirstOrDefault<DynamicObject>();
								detailRow.SetDynamicObjectItemValue("ProductId2_Id", detailOrderRow.GetDynamicValue("ORDERMTRLID_Id", 0L));
								detailRow.SetDynamicObjectItemValue("PlanStartDate2", detailOrderRow.GetDynamicValue("PlanStartDate", default(DateTime)));
								detailRow.SetDynamicObjectItemValue("PlanFinishDate2", detailOrderRow.GetDynamicValue("PlanFinishDate", default(DateTime)));
								detailRow.SetDynamicObjectItemValue("ReqSrc", detailOrderRow.GetDynamicValue<string>("ReqSrc", null));
								detailRow.SetDynamicObjectItemValue("SaleOrderNo", detailOrderRow.GetDynamicValue<string>("SaleOrderNo", null));
								detailRow.SetDynamicObjectItemValue("SaleOrderEntrySeq", detailOrderRow.GetDynamicValue("SaleOrderEntrySeq", 0L));
							}
							long incomePoId = income.GetDynamicValue("INCOMSUPPLYID", 0L);
							DynamicObject detailPurchaseOrder;
							if (poById.TryGetValue(incomePoId, out detailPurchaseOrder))
							{
								detailRow.SetDynamicObjectItemValue("SupplierId3_Id", detailPurchaseOrder.GetDynamicValue("SupplierId_Id", 0L));
							}
							detailRow.SetDynamicObjectItemValue("Seq", detailSeq++);
							incomeRows.Add(detailRow);
						}
						DBServiceHelper.LoadReferenceObject(base.Context, incomeRows.ToArray<DynamicObject>(), incomeRows.DynamicCollectionItemPropertyType, false);
					}
				}
			}
		}

		/// <summary>
		/// Builds the object type from the PO form's business info; it is used to load full orders
		/// with their entry rows.
		/// </summary>
		private DynamicObjectType GetPODynamicType(FormMetadata poMeta)
		{
			return poMeta.BusinessInfo.GetDynamicObjectType();
		}

		/// <summary>
		/// Makes one purchase-order bill reference from each supply row's FID and FENTRYID, fetches
		/// reserve links queried as destination bills, keeps those whose ReserveType is "3", and
		/// returns them sorted by demand date.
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
