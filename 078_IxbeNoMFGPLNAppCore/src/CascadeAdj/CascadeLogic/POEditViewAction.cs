/*
 * Cascade adjustment for purchase orders: it picks which adjustment rows may touch an order, edits
 * order lines through their edit views, and ends order lines through a status change.
 * GetBillAdjustRow filters the base class's rows by adjustment type, order status and an
 * organisation parameter. EditBillData takes those rows and views keyed by order id as a string,
 * changes quantity and delivery date, and returns order and entry id pairs for "C" rows in the
 * shape SetBillStatus expects. RasieBillDataForAuditWriteBack sends only orders whose status is
 * "C" to the business flow tracker's audit.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeLogic
{
	public class POEditViewAction : AbstractCascadeToEditView
	{
		public POEditViewAction(Context ctx)
			: base(ctx, "PUR_PurchaseOrder")
		{
		}

		/// <summary>
		/// Rows are kept in three groups: every row with AdjType "C", then every row whose order is
		/// not in status "C", then the remaining rows only when their organisation's POChangeType
		/// parameter allows it.
		/// </summary>
		public override List<DynamicObject> GetBillAdjustRow(IEnumerable<DynamicObject> adjEntryData)
		{
			List<DynamicObject> lstAdjRows = new List<DynamicObject>();
			if (ListUtils.IsEmpty(adjEntryData))
			{
				return lstAdjRows;
			}
			List<DynamicObject> lstAllAdjRows = base.GetBillAdjustRow(adjEntryData);
			if (ListUtils.IsEmpty(lstAllAdjRows))
			{
				return lstAdjRows;
			}
			List<DynamicObject> lstAllDirectPOAdjRows = (from p in lstAllAdjRows
				where p.GetDynamicValue<string>("AdjType", null).EqualsIgnoreCase("C")
				select p).ToList();
			// Only the status field is loaded, which is all the filter below reads.
			BusinessInfo purOrderEntityBusinessInfo = billMetaData.BusinessInfo.GetSubBusinessInfo(new List<string>
			{
				"FDocumentStatus"
			});
			// Distinct ids mean each order is loaded once, however many rows point at it.
			object[] arrPOId = (from p in lstAllAdjRows
				select p["ARelationInterId"]).Distinct().ToArray();
			DynamicObject[] arrPOBill = AppServiceContext.ViewService.Load(base._context, arrPOId, purOrderEntityBusinessInfo.GetDynamicObjectType());
			// For example, order 10 in status "B" and order 11 in status "C" give [10].
			List<long> noAuditPoIds = (from i in arrPOBill
				where !i.GetDynamicValue<string>("DocumentStatus", null).EqualsIgnoreCase("C")
				select i.GetDynamicValue("Id", 0L)).ToList();
			if (!ListUtils.IsEmpty(lstAllDirectPOAdjRows))
			{
				lstAllDirectPOAdjRows.ForEach(delegate(DynamicObject i)
				{
					lstAdjRows.Add(i);
				});
			}
			List<DynamicObject> lstAdjRowWithoutDirectPO = lstAllAdjRows.Except(lstAllDirectPOAdjRows).ToList();
			if (!ListUtils.IsEmpty(noAuditPoIds))
			{
				List<DynamicObject> lstNoAuditPOAdjRows = (from i in lstAllAdjRows
					where noAuditPoIds.Contains(i.GetDynamicValue("ARelationInterId", 0L))
					select i).ToList();
				// The Contains check stops a "C" row on an unapproved order from being added
				// twice.
				lstNoAuditPOAdjRows.ForEach(delegate(DynamicObject i)
				{
					if (!lstAdjRows.Contains(i))
					{
						lstAdjRows.Add(i);
					}
				});
				// After this, the leftover rows belong to orders in status "C" and have AdjType
				// other than "C", so only they reach the parameter check.
				lstAdjRowWithoutDirectPO = lstAdjRowWithoutDirectPO.Except(lstNoAuditPOAdjRows).ToList();
			}
			foreach (DynamicObject item in lstAdjRowWithoutDirectPO)
			{
				long num = item.GetDynamicValue("ABizOrgId_Id", 0L);
				string systemProfile = AppServiceContext.CommonService.GetSystemProfile<string>(base._context, num, "PUR_SystemParameter", "POChangeType", null);
				// A missing or blank setting counts as neither "A" nor "C"; only settings other than "A"
				// and "C" let a row through, so an organisation set to "A" or "C" keeps its
				// approved order out of the cascade.
				if (!"A".Equals(systemProfile) && !"C".Equals(systemProfile))
				{
					lstAdjRows.Add(item);
				}
			}
			return lstAdjRows;
		}

		public override List<KeyValuePair<object, object>> EditBillData(List<DynamicObject> lstAjdRows, Dictionary<string, IDynamicFormView> lstBillEditView)
		{
			List<KeyValuePair<object, object>> lstAudit = new List<KeyValuePair<object, object>>();
			if (ListUtils.IsEmpty(lstBillEditView))
			{
				return lstAudit;
			}
			foreach (DynamicObject item in lstAjdRows)
			{
				long poInterId = item.GetDynamicValue("ARelationInterId", 0L);
				// Every row's order must have a view under its id string, or the indexer throws.
				IDynamicFormView dynamicFormView = lstBillEditView[poInterId.ToString()];
				DynamicObject dataObject = dynamicFormView.Model.DataObject;
				IBillViewService viewService = dynamicFormView as IBillViewService;
				DynamicObjectCollection poEntries = dataObject["POOrderEntry"] as DynamicObjectCollection;
				Dictionary<long, DynamicObject> entryDataDict = (from p in poEntries
					select p).ToDictionary((DynamicObject p) => p.GetDynamicValue("Id", 0L));
				string adjType = item.GetDynamicValue<string>("AdjType", null);
				long poEntryId = item.GetDynamicValue("ARelationEntryId", 0L);
				// The row's entry id must match a line on the loaded order, or the lookup throws.
				DynamicObject dynamicObject = entryDataDict[poEntryId];
				// The note text is appended for every row, including "C" rows that get no other
				// change.
				DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, "Note", dynamicObject.GetDynamicValue<string>("Note", null) + ResManager.LoadKDString("级联调整", "015094000026827", SubSystemType.MFG));
				if (!(adjType == "C"))
				{
					int index = poEntries.IndexOf(dynamicObject);
					decimal baseQty = item.GetDynamicValue("ABaseQty", 0m);
					decimal adjustQty = item.GetDynamicValue("AAdjustQty", 0m);
					_ = item.GetDynamicValue("ABaseAdjustQty", 0m);
					// With base 100 and adjusted 80, FQty becomes 80; an adjusted quantity of 0
					// leaves the line's quantity alone.
					if (adjustQty > 0m && baseQty != adjustQty)
					{
						viewService.UpdateValue("FQty", index, adjustQty);
					}
					DateTime adjDate = item.GetDynamicValue("ADsAdjDate", default(DateTime));
					DateTime deliveryDate = item.GetDynamicValue("ADate", default(DateTime));
					// An unset date reads as default(DateTime), which equals MinValue, so the
					// delivery date stays unchanged.
					if (adjDate > DateTime.MinValue && adjDate != deliveryDate)
					{
						viewService.UpdateValue("FDeliveryDate", index, adjDate);
					}
				}
				else
				{
					// "C" rows are not edited here; their order and entry ids are returned for
					// SetBillStatus.
					lstAudit.Add(new KeyValuePair<object, object>(poInterId, poEntryId));
				}
			}
			return lstAudit;
		}

		public override void RasieBillDataForAuditWriteBack(List<DynamicObject> billData)
		{
			if (ListUtils.IsEmpty(billData))
			{
				return;
			}
			// Orders in any status other than "C" are left out of the audit.
			List<DynamicObject> list = (from p in billData
				where p.GetDynamicValue<string>("DocumentStatus", null).EqualsIgnoreCase("C")
				select p).ToList();
			if (!ListUtils.IsEmpty(list))
			{
				IBusinessFlowTrackerService service = Kingdee.BOS.App.ServiceHelper.GetService<IBusinessFlowTrackerService>();
				service.Audit(base._context, list.ToArray(), billMetaData.BusinessInfo, OperateOption.Create());
			}
		}

		public override IOperationResult SetBillStatus(List<KeyValuePair<object, object>> kvp)
		{
			// Each pair names an order and one of its entry lines, and the call applies
			// "Terminate" to them.
			return AppServiceContext.SetStatusService.SetBillStatus(base._context, billMetaData.BusinessInfo, kvp, null, "Terminate", OperateOption.Create());
		}
	}
}
