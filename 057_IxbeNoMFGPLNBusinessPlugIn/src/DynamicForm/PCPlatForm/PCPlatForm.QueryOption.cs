/*
 * Turns the values a user entered in a filter dialog into a fresh query option object, and shows
 * or hides entry fields to match the dialog's column settings. InitQueryOption reads the custom
 * filter and picks one of three filter dimensions. It copies only the non-blank values into the
 * query option, and every other member keeps whatever the new object starts with. Its results live
 * in instance fields shared with the rest of the partial class, so code that reads the query
 * option or dimension must run after it. ShowOrHideField does not depend on it and only changes
 * control visibility.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;
using System;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
	public partial class PCPlatForm : AbstractDynamicFormPlugIn
	{
		/// <summary>
		/// Rebuilds the query option from scratch on every call, so filters from an earlier run
		/// never carry over. A filter value that is missing, null or blank leaves the matching
		/// member unset.
		/// </summary>
		private void InitQueryOption(FilterParameter filterParam)
		{
			queryOption = new PCPlatQueryOption();
			// Read from the form's parameter data, not the filter, so it is taken even when the
			// filter sets no dimension.
			OrderLoadData = View.Model.ParameterData.GetDynamicValue<string>("OrderLoadData", null);
			// The dimension decides which group of filter keys is read: "1" for the Sale and FC
			// keys, "2" for the Mo and Sub keys, "3" for MtrlId and PlanId. Any other value,
			// including null, reads none of them, and only the status filters at the end apply.
			FilterDimenSion = filterParam.CustomFilter.GetDynamicValue<string>("FilterDimenSion", null);
			// Each branch is checked separately rather than with else-if, but the dimension holds
			// one value, so at most one branch runs.
			if (FilterDimenSion == "1")
			{
				string saleOrgId = filterParam.CustomFilter.GetDynamicValue<string>("SaleOrgId", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(saleOrgId))
				{
					queryOption.salOrgId = saleOrgId;
				}
				// Base data multi-selects arrive as collections of rows. Each row's "CustId_Id" is
				// read as a long, with 0 when absent, and repeats are dropped, so two rows for the
				// same customer give one id.
				DynamicObjectCollection custIds = filterParam.CustomFilter.GetDynamicValue<DynamicObjectCollection>("CustId", null);
				if (!ListUtils.IsEmpty(custIds))
				{
					queryOption.custIds = custIds.Select(s => s.GetDynamicValue("CustId_Id", 0L)).Distinct().ToList();
				}
				string salBillFrom = filterParam.CustomFilter.GetDynamicValue<string>("SaleBillFrom", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(salBillFrom))
				{
					queryOption.salBillFrom = salBillFrom;
				}
				string salBillTo = filterParam.CustomFilter.GetDynamicValue<string>("SaleBillTo", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(salBillTo))
				{
					queryOption.salBillTo = salBillTo;
				}
				string salRange = filterParam.CustomFilter.GetDynamicValue<string>("SalRange", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(salRange))
				{
					// Range text is a semicolon-separated list, and empty pieces and repeats are
					// removed. For example, "A;;B;A" gives ["A", "B"].
					queryOption.salBillNos = salRange.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
				}
				string fcOrgId = filterParam.CustomFilter.GetDynamicValue<string>("FCOrgId", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fcOrgId))
				{
					// Organisation values are stored as the raw string, not split into a list like
					// the range fields.
					queryOption.fcOrgIds = fcOrgId;
				}
				DynamicObjectCollection fcCustIds = filterParam.CustomFilter.GetDynamicValue<DynamicObjectCollection>("FCCustId", null);
				if (!ListUtils.IsEmpty(fcCustIds))
				{
					queryOption.fcCustIds = fcCustIds.Select(s => s.GetDynamicValue("FCCustId_Id", 0L)).Distinct().ToList();
				}
				string fcBillFrom = filterParam.CustomFilter.GetDynamicValue<string>("FCBillFrom", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fcBillFrom))
				{
					queryOption.fcBillFrom = fcBillFrom;
				}
				string fcBillTo = filterParam.CustomFilter.GetDynamicValue<string>("FCBillTo", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fcBillTo))
				{
					queryOption.fcBillTo = fcBillTo;
				}
				string foRange = filterParam.CustomFilter.GetDynamicValue<string>("FORange", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(foRange))
				{
					queryOption.foBillNos = foRange.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
				}
				string salEntryIds = filterParam.CustomFilter.GetDynamicValue<string>("SalEntryIds", null);
				if (!StringUtils.IsEmpty(salEntryIds))
				{
					var entryIds = salEntryIds.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
					// Every piece must parse as a whole number, since Convert.ToInt64 throws on
					// anything else. For example, "101;102;101" becomes [101, 102].
					queryOption.salRangeEntryIds = entryIds.Select(s => Convert.ToInt64(s)).Distinct().ToList();
				}
				string foEntryIds = filterParam.CustomFilter.GetDynamicValue<string>("FOEntryIds", null);
				if (!StringUtils.IsEmpty(foEntryIds))
				{
					var entryIds = foEntryIds.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
					queryOption.foRangeEntryIds = entryIds.Select(s => Convert.ToInt64(s)).Distinct().ToList();
				}
			}
			if (FilterDimenSion == "2")
			{ 
				string prdOrgId = filterParam.CustomFilter.GetDynamicValue<string>("PrdOrgId", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(prdOrgId))
				{
					// Stored as given, in the same way as the organisation values in dimension
					// "1".
					queryOption.prdOrgIds = prdOrgId;
				}
				string moBillFrom= filterParam.CustomFilter.GetDynamicValue<string>("MoBillFrom", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(moBillFrom))
				{
					queryOption.moBillFrom = moBillFrom;
				}
				string moBillTo = filterParam.CustomFilter.GetDynamicValue<string>("MoBillTo", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(moBillTo))
				{
					queryOption.moBillTo = moBillTo;
				}
				DynamicObjectCollection workShopIds = filterParam.CustomFilter.GetDynamicValue<DynamicObjectCollection>("WorkshopId", null);
				if (!ListUtils.IsEmpty(workShopIds))
				{
					queryOption.workShopIds = workShopIds.Select(s => s.GetDynamicValue("WorkshopId_Id", 0L)).Distinct().ToList();
				}
				string moBillTypeIds = filterParam.CustomFilter.GetDynamicValue<string>("MOBillType", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(moBillTypeIds))
				{
					queryOption.moBillTypeIds = moBillTypeIds;
				}
				string moRange = filterParam.CustomFilter.GetDynamicValue<string>("MoRange", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(moRange))
				{
					// Built the same way as the sale and FC ranges: split on semicolons, blanks
					// dropped, duplicates removed.
					queryOption.moBillNos = moRange.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
				}
				string subOrgId = filterParam.CustomFilter.GetDynamicValue<string>("SubOrgId", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(subOrgId))
				{
					queryOption.subOrgIds = subOrgId;
				}
				string subBillFrom = filterParam.CustomFilter.GetDynamicValue<string>("SubBillFrom", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(subBillFrom))
				{
					queryOption.subBillFrom = subBillFrom;
				}
				string subBillTo = filterParam.CustomFilter.GetDynamicValue<string>("SubBillTo", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(subBillTo))
				{
					queryOption.subBillTo = subBillTo;
				}
				DynamicObjectCollection supplierIds = filterParam.CustomFilter.GetDynamicValue<DynamicObjectCollection>("Suppliers", null);
				if (!ListUtils.IsEmpty(supplierIds))
				{
					queryOption.supplierIds = supplierIds.Select(s => s.GetDynamicValue("Suppliers_Id", 0L)).Distinct().ToList();
				}
				string subBillTypeIds = filterParam.CustomFilter.GetDynamicValue<string>("ROBillType", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(subBillTypeIds))
				{
					queryOption.subBillTypeIds = subBillTypeIds;
				}
				string subRange = filterParam.CustomFilter.GetDynamicValue<string>("SubRange", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(subRange))
				{
					queryOption.subBillNos = subRange.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
				}
				string moEntryIds = filterParam.CustomFilter.GetDynamicValue<string>("MoEntryIds", null);
				if (!StringUtils.IsEmpty(moEntryIds))
				{
					string[] entryids=moEntryIds.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
					queryOption.moRangeEntryIds = entryids.Select(s => Convert.ToInt64(s)).Distinct().ToList();
				}
				string subEntryIds = filterParam.CustomFilter.GetDynamicValue<string>("SubEntryIds", null);
				if (!StringUtils.IsEmpty(subEntryIds))
				{
					var entryIds = subEntryIds.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
					queryOption.subRangeEntryIds = entryIds.Select(s => Convert.ToInt64(s)).Distinct().ToList();
				}
			}
			// Here only material and plan ids and the expand flag are read. The id lists are built
			// with the same distinct-row pattern as the other branches.
			if (FilterDimenSion == "3")
			{
				DynamicObjectCollection mtrlIds = filterParam.CustomFilter.GetDynamicValue<DynamicObjectCollection>("MtrlId", null);
				if (!ListUtils.IsEmpty(mtrlIds))
				{
					queryOption.mtrlIds = mtrlIds.Select(s => s.GetDynamicValue("MtrlId_Id", 0L)).Distinct().ToList();
				}
				DynamicObjectCollection planIds = filterParam.CustomFilter.GetDynamicValue<DynamicObjectCollection>("PlanId", null);
				if (!ListUtils.IsEmpty(planIds))
				{
					queryOption.planIds = planIds.Select(s => s.GetDynamicValue("PlanId_Id", 0L)).Distinct().ToList();
				}
				// Unlike the other members, this flag is always assigned in this branch, and it
				// falls back to false when the key is absent.
				queryOption.isExpandMtrl = filterParam.CustomFilter.GetDynamicValue("IsExpandMtrl", false);
			}
			// The two status filters are read whatever the dimension is, so they also apply when
			// no dimension matched.
			string appintType = filterParam.CustomFilter.GetDynamicValue<string>("MODocumentStatus", null);
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(appintType))
			{
				// Each comma becomes quote, comma, quote, so "A,B,C" becomes "A','B','C". No outer
				// quotes are added here.
				queryOption.documentStatus = appintType.Replace(",", "','");
			}
			string materialAttributeType = filterParam.CustomFilter.GetDynamicValue<string>("MoStatus", null);
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(materialAttributeType))
			{
				queryOption.orderStatus = materialAttributeType.Replace(",", "','");
			}
		}

		/// <summary>
		/// 根据筛选条件中帮助的字段设置界面字段是否可见
		/// </summary>
		/// <param name="view"></param>
		/// <param name="filterParam"></param>
		private void ShowOrHideField(IDynamicFormView view, FilterParameter filterParam)
		{
			// A null or empty filter returns at once and leaves every control as it is.
			if (ObjectUtils.IsNullOrEmpty(filterParam)) { return; }
			var fieldList = view.BillBusinessInfo.GetFieldList();
			// 只查找帮助中的字段是否可见字段
			foreach (var field in fieldList)
			{
				// Header fields are never changed. Only fields belonging to other entities are
				// considered.
				if (field.Entity is HeadEntity) { continue; }
				// An exception for one field is swallowed so the loop still reaches the remaining
				// fields.
				try
				{
					// The default is hidden, so any field the column settings do not mention ends
					// up invisible.
					var visibled = false;// 默认设置为不显示
					// Keys are matched ignoring case, and the first matching column wins if
					// several share a key.
					ColumnField columnItem = filterParam.ColumnInfo.FirstOrDefault(item => item.Key.Equals(field.Key, StringComparison.InvariantCultureIgnoreCase));
					if (!ObjectUtils.IsNullOrEmpty(columnItem))
					{
						visibled = columnItem.Visible;
					}
					// Fields with no control on the view are skipped, so visibility is only set on
					// controls that exist.
					Control control = view.GetControl(field.Key);
					if (!ObjectUtils.IsNullOrEmpty(control))
					{
						control.Visible = visibled;
					}
				}
				catch
				{
					// 分录及其它界面暂不关注
				}
			}
		}

	}
}
