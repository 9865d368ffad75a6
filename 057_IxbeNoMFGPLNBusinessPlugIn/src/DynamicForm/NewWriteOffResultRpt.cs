/*
 * Runs a report form that lists write-off relation results inside an embedded list. Opening is
 * cancelled unless the MFG_PLNParam profile flag IsEnableMultiOrgWriteOff is set. On the first
 * bind, a saved next-entry filter scheme is applied directly if one is found; otherwise the filter
 * dialog is shown. FillData turns the current filterParam into header captions and custom
 * parameters, then replaces the embedded REQ_WriteOffRelationResult list in FPanelList. Toolbar
 * commands are forwarded to that list through listPageId, which FillData regenerates each time it
 * rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.PreInsertData;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
	[Description("多组织预测冲销结果表插件")]
	public class NewWriteOffResultRpt : AbstractMFGDynamicFormPlugIn
	{
		/// <summary>
		/// Page id of the embedded result list. BarItemClick looks the list up by this id, and
		/// FillData assigns a new one after closing the old list.
		/// </summary>
		private string listPageId = SequentialGuid.NewGuid().ToString();

		/// <summary>
		/// Localized caption shown in a scope field when the user left that filter blank.
		/// </summary>
		private string nameAll = ResManager.LoadKDString("全部", "015098000018776", SubSystemType.MFG, new object[0]);

		public override void AfterBindData(EventArgs e)
		{
			base.AfterBindData(e);
			// Returns null when there is no next-entry scheme, the stored scheme text is empty, or
			// its custom filter setting is empty.
			DynamicObject customFilter = this.GetDirectInScheme();
			// The saved scheme is used only on the first bind. Later binds, or a first bind
			// without a usable scheme, open the filter dialog in initialize mode, where cancelling
			// closes the report.
			if (this.firstLoad && customFilter != null)
			{
				this.filterParam.CustomFilter = customFilter;
				this.FillData();
			}
			else
			{
				this.ShowFilter(true);
			}
			// Cleared after every bind, so a later rebind opens the filter dialog rather than
			// reapplying the saved scheme.
			this.firstLoad = false;
		}

		public override void PreOpenForm(PreOpenFormEventArgs e)
		{
			// The profile is read as an int with default 0, so any non-zero value enables the
			// form.
			if (!Convert.ToBoolean(MFGServiceHelper.GetSystemProfile<int>(e.Context, 0L, "MFG_PLNParam", "IsEnableMultiOrgWriteOff", 0)))
			{
				e.Cancel = true;
				e.CancelMessage = ResManager.LoadKDString("系统参数【启用多组织冲销】勾选后，才允许使用多组织预测冲销功能！", "015098000018768", SubSystemType.MFG, new object[0]);
			}
		}

		public override void BarItemClick(BarItemClickEventArgs e)
		{
			base.BarItemClick(e);
			// Resolved by the current listPageId, so it always points at the list that FillData
			// opened most recently.
			IDynamicFormView listView = this.View.GetView(this.listPageId);
			switch (e.BarItemKey)
			{
			case "tbFilter":
				this.ShowFilter(false);
				e.Cancel = true;
				return;
			case "tbRefresh":
				// Each list command is invoked on the embedded view and then sent through this
				// parent view with SendDynamicFormAction so it reaches the client.
				listView.InvokeFormOperation(FormOperationEnum.Refresh);
				this.View.SendDynamicFormAction(listView);
				return;
			case "tbPrint":
				listView.InvokeFormOperation(FormOperationEnum.Print);
				this.View.SendDynamicFormAction(listView);
				return;
			case "tbPreview":
				listView.InvokeFormOperation(FormOperationEnum.PrintPreview);
				this.View.SendDynamicFormAction(listView);
				return;
			case "tbExport":
				listView.InvokeFormOperation(FormOperationEnum.Export);
				this.View.SendDynamicFormAction(listView);
				return;
			case "tbOutput":
				listView.InvokeFormOperation(FormOperationEnum.BatchPrint);
				this.View.SendDynamicFormAction(listView);
				return;
			case "tbExportSetting":
				listView.InvokeFormOperation(FormOperationEnum.SlnSet);
				this.View.SendDynamicFormAction(listView);
				return;
			case "tbClose":
				this.View.Close();
				return;
			default:
				return;
			}
		}

		private void FillData()
		{
			// When a scheme id is set but the referenced object carries no name, the
			// REQ_WRITEOFFSCHEME record is loaded to get the caption.
			long schemeId = DataEntityExtend.GetDynamicObjectItemValue<long>(this.filterParam.CustomFilter, "SchemeId_Id", 0L);
			DynamicObject schemeObj = DataEntityExtend.GetDynamicObjectItemValue<DynamicObject>(this.filterParam.CustomFilter, "SchemeId", null);
			string schemeName = (schemeObj != null) ? Convert.ToString(schemeObj["Name"]) : string.Empty;
			if (schemeId != 0L && ObjectUtils.IsNullOrEmptyOrWhiteSpace(schemeName))
			{
				FormMetadata metadata = MetaDataServiceHelper.Load(base.Context, "REQ_WRITEOFFSCHEME", true) as FormMetadata;
				DynamicObject obj = BusinessDataServiceHelper.LoadSingle(base.Context, schemeId, metadata.BusinessInfo.GetDynamicObjectType(), null);
				schemeName = Convert.ToString(obj["Name"]);
			}
			List<long> listMaterialMasterId = null;
			string str = this.nameAll;
			DynamicObjectCollection materialRows = DataEntityExtend.GetDynamicObjectItemValue<DynamicObjectCollection>(this.filterParam.CustomFilter, "MaterialIds", null);
			// With no material rows, listMaterialMasterId stays null and the caption shows
			// nameAll.
			if (!ListUtils.IsEmpty<DynamicObject>(materialRows))
			{
				// Materials are passed on as master ids (msterID). For example, rows with numbers
				// M01 and M02 give the caption "M01;M02".
				listMaterialMasterId = (from d in materialRows
				select Convert.ToInt64(((DynamicObject)d["MaterialIds"])["msterID"])).ToList<long>();
				str = string.Join<object>(";", from d in materialRows
				select ((DynamicObject)d["MaterialIds"])["Number"]);
			}
			this.View.GetControl("FMaterialScope").SetValue(str);
			List<long> listCustomerIds = null;
			string custScopeText = this.nameAll;
			DynamicObjectCollection customerRows = DataEntityExtend.GetDynamicObjectItemValue<DynamicObjectCollection>(this.filterParam.CustomFilter, "CustIds", null);
			if (!ListUtils.IsEmpty<DynamicObject>(customerRows))
			{
				List<long> listCustomerMasterId = (from d in customerRows
				select Convert.ToInt64(((DynamicObject)d["CustIds"])["msterID"])).ToList<long>();
				// Unlike materials, customer master ids are converted to customer ids by the
				// service helper before being passed on.
				listCustomerIds = MFGServiceHelper.GetCustIdsByCustMasterIds(base.Context, listCustomerMasterId);
				custScopeText = string.Join<object>(";", from d in customerRows
				select ((DynamicObject)d["CustIds"])["Number"]);
			}
			this.View.GetControl("FCustScope").SetValue(custScopeText);
			string soNoB = DataEntityExtend.GetDynamicValue<string>(this.filterParam.CustomFilter, "SoNoBegin", null);
			string soNoE = DataEntityExtend.GetDynamicValue<string>(this.filterParam.CustomFilter, "SoNoEnd", null);
			// Uses the string overload. For example, SO001 and a blank end give "SO001--", and two
			// blanks give nameAll.
			string soNoScop = this.GetTitleScope(soNoB, soNoE);
			this.View.Model.SetValue("FSoScope", soNoScop);
			string foNoB = DataEntityExtend.GetDynamicValue<string>(this.filterParam.CustomFilter, "FoNoBegin", null);
			string foNoE = DataEntityExtend.GetDynamicValue<string>(this.filterParam.CustomFilter, "FoNoEnd", null);
			string foNoScop = this.GetTitleScope(foNoB, foNoE);
			this.View.Model.SetValue("FFoScope", foNoScop);
			// A missing bound becomes DateTime.MinValue or DateTime.MaxValue as text, so the list
			// always receives both ends of each range. The caption is built separately by
			// GetDateTitleScope.
			string startDeliveryDate = (DataEntityExtend.GetDynamicValue<object>(this.filterParam.CustomFilter, "DeliveryStartDate", null) != null) ? DataEntityExtend.GetDynamicValue<string>(this.filterParam.CustomFilter, "DeliveryStartDate", null) : DateTime.MinValue.ToString();
			string endDeliveryDate = (DataEntityExtend.GetDynamicValue<object>(this.filterParam.CustomFilter, "DeliveryEndDate", null) != null) ? DataEntityExtend.GetDynamicValue<string>(this.filterParam.CustomFilter, "DeliveryEndDate", null) : DateTime.MaxValue.ToString();
			this.View.GetControl("FDeliveryDate").SetValue(this.GetDateTitleScope(this.filterParam.CustomFilter, "DeliveryStartDate", "DeliveryEndDate"));
			string startDateFo = (DataEntityExtend.GetDynamicValue<object>(this.filterParam.CustomFilter, "FoBeginStartDate", null) != null) ? DataEntityExtend.GetDynamicValue<string>(this.filterParam.CustomFilter, "FoBeginStartDate", null) : DateTime.MinValue.ToString();
			string endDateFo = (DataEntityExtend.GetDynamicValue<object>(this.filterParam.CustomFilter, "FoBeginEndDate", null) != null) ? DataEntityExtend.GetDynamicValue<string>(this.filterParam.CustomFilter, "FoBeginEndDate", null) : DateTime.MaxValue.ToString();
			this.View.GetControl("FFoStartDate").SetValue(this.GetDateTitleScope(this.filterParam.CustomFilter, "FoBeginStartDate", "FoBeginEndDate"));
			string endStartDateFo = (DataEntityExtend.GetDynamicValue<object>(this.filterParam.CustomFilter, "FoEndStartDate", null) != null) ? DataEntityExtend.GetDynamicValue<string>(this.filterParam.CustomFilter, "FoEndStartDate", null) : DateTime.MinValue.ToString();
			string endEndDateFo = (DataEntityExtend.GetDynamicValue<object>(this.filterParam.CustomFilter, "FoEndEndDate", null) != null) ? DataEntityExtend.GetDynamicValue<string>(this.filterParam.CustomFilter, "FoEndEndDate", null) : DateTime.MaxValue.ToString();
			this.View.GetControl("FFoEndDate").SetValue(this.GetDateTitleScope(this.filterParam.CustomFilter, "FoEndStartDate", "FoEndEndDate"));
			string isOnlyWrite = DataEntityExtend.GetDynamicObjectItemValue<string>(this.filterParam.CustomFilter, "OnlyShowWriteOffBill", null);
			this.View.GetControl("FSchemeId").SetValue(schemeName);
			// The result table is found from the scheme id. Its first person/date row fills the
			// header fields.
			string resultTableName = NewWriteOffServiceHelper.GetRelationResultTableName(base.Context, schemeId);
			DynamicObjectCollection personAndDateColl = NewWriteOffServiceHelper.GetWriteOffPersonAndDate(base.Context, resultTableName);
			long? FWRITEOFF_PERSON = null;
			DateTime? FWRITEOFF_TIME = null;
			// With no rows, both values stay null, so the header user and time are cleared.
			if (!ListUtils.IsEmpty<DynamicObject>(personAndDateColl))
			{
				DynamicObject personAndDate = personAndDateColl.FirstOrDefault<DynamicObject>();
				FWRITEOFF_PERSON = new long?(DataEntityExtend.GetDynamicValue<long>(personAndDate, "FWRITEOFFPERSON", 0L));
				FWRITEOFF_TIME = new DateTime?(DataEntityExtend.GetDynamicValue<DateTime>(personAndDate, "FWRITEOFFTIME", default(DateTime)));
			}
			this.View.Model.SetValue("FUserId", FWRITEOFF_PERSON);
			this.View.Model.SetValue("FDatetime", FWRITEOFF_TIME);
			// Refreshes the two header fields after setting them through the model.
			this.View.UpdateView("FUserId", 0);
			this.View.UpdateView("FDatetime", 0);
			IDynamicFormView fView = this.View.GetView(this.listPageId);
			// Any previous list is closed and the close is sent before a new page id is made, so
			// ShowForm below opens a fresh list instead of reusing the old page.
			if (fView != null)
			{
				fView.Close();
				this.View.SendDynamicFormAction(fView);
				this.listPageId = SequentialGuid.NewGuid().ToString();
			}
			// The list opens inside the FPanelList container with its own filter and quick filter
			// hidden, because filtering is driven entirely by this report's custom parameters.
			ListShowParameter para = new ListShowParameter
			{
				FormId = "REQ_WriteOffRelationResult",
				PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
				ListType = 1,
				IsShowApproved = false,
				IsShowUsed = false,
				MultiSelect = false,
				IsLookUp = false,
				IsShowQuickFilter = false,
				IsShowFilter = false,
				PageId = this.listPageId,
				ParentPageId = this.View.PageId,
				OpenStyle = 
				{
					TagetKey = "FPanelList",
					ShowType = ShowType.InContainer
				}
			};
			para.CustomParams.Add("FResultTableName", resultTableName);
			// Passed as null rather than an empty string when no materials or customers were
			// chosen.
			para.CustomParams.Add("FMaterialIds", ListUtils.IsEmpty<long>(listMaterialMasterId) ? null : string.Join<long>(",", listMaterialMasterId));
			para.CustomParams.Add("FCustIds", ListUtils.IsEmpty<long>(listCustomerIds) ? null : string.Join<long>(",", listCustomerIds));
			para.CustomParams.Add("FSoNoBegin", soNoB);
			para.CustomParams.Add("FSoNoEnd", soNoE);
			para.CustomParams.Add("FFoNoBegin", foNoB);
			para.CustomParams.Add("FFoNoEnd", foNoE);
			para.CustomParams.Add("FDeliveryStartDate", startDeliveryDate);
			para.CustomParams.Add("FDeliveryEndDate", endDeliveryDate);
			para.CustomParams.Add("FFoBeginStartDate", startDateFo);
			para.CustomParams.Add("FFoBeginEndDate", endDateFo);
			para.CustomParams.Add("FFoEndStartDate", endStartDateFo);
			para.CustomParams.Add("FFoEndEndDate", endEndDateFo);
			para.CustomParams.Add("FOnlyShowWriteOffBill", isOnlyWrite);
			// Column settings chosen in the filter dialog are passed as a complex parameter.
			para.CustomComplexParams.Add("ColumnInfo", this.filterParam.ColumnInfo);
			this.View.ShowForm(para);
		}

		protected virtual void ShowFilter(bool OnInitialize = false)
		{
			// Opens REQ_WriteOffResultFilter modally. The callback runs when it returns.
			MFGBillUtil.ShowFilterForm(this.View, "REQ_WriteOffRelationResult", null, delegate(FormResult filterResult)
			{
				// A returned FilterParameter replaces filterParam and rebuilds the list at once.
				if (filterResult.ReturnData is FilterParameter)
				{
					this.filterParam = (filterResult.ReturnData as FilterParameter);
					this.FillData();
					return;
				}
				// Any other result counts as a cancel. Only the initial dialog then closes the
				// report; a cancel from tbFilter leaves the current results as they are.
				if (OnInitialize)
				{
					this.View.Close();
				}
			}, "REQ_WriteOffResultFilter", ShowType.Modal);
		}

		/// <summary>
		/// Builds "Number(Name)" for each end joined by "--", leaving out an end that has no
		/// number. For example, from M01 named Bolt with no upper bound gives "M01(Bolt)--". With
		/// no number at either end, it returns nameAll.
		/// </summary>
		private string GetTitleScope(DynamicObject from, DynamicObject to)
		{
			string str = string.Empty;
			if (this.GetDataByKey(from, "Number").Length > 0 && this.GetDataByKey(to, "Number").Length > 0)
			{
				str = string.Format("{0}({1})", this.GetDataByKey(from, "Number"), this.GetDataByKey(from, "Name"));
				str += "--";
				str += string.Format("{0}({1})", this.GetDataByKey(to, "Number"), this.GetDataByKey(to, "Name"));
			}
			else if (this.GetDataByKey(from, "Number").Length > 0)
			{
				str = string.Format("{0}({1})", this.GetDataByKey(from, "Number"), this.GetDataByKey(from, "Name"));
				str += "--";
			}
			else if (this.GetDataByKey(to, "Number").Length > 0)
			{
				str = "--";
				str += string.Format("{0}({1})", this.GetDataByKey(to, "Number"), this.GetDataByKey(to, "Name"));
			}
			else
			{
				str = this.nameAll;
			}
			return str;
		}

		/// <summary>
		/// Returns nameAll only when both ends are blank. Otherwise it joins them as typed, so a
		/// blank side leaves "--" at that end.
		/// </summary>
		private string GetTitleScope(string from, string to)
		{
			string str = string.Empty;
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(from) && ObjectUtils.IsNullOrEmptyOrWhiteSpace(to))
			{
				str = this.nameAll;
			}
			else
			{
				str = from + "--" + to;
			}
			return str;
		}

		/// <summary>
		/// Returns an empty string for a null object, a null value, or a value that is blank after
		/// ToString. Callers can therefore test Length safely.
		/// </summary>
		private string GetDataByKey(DynamicObject dy, string key)
		{
			if (dy != null && dy[key] != null && !string.IsNullOrWhiteSpace(dy[key].ToString()))
			{
				return dy[key].ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Missing dates fall back to MinValue and MaxValue, so an open range still shows both
		/// ends, joined by the localized " 至 " separator.
		/// </summary>
		protected string GetDateTitleScope(DynamicObject dyFilter, string startDateString, string endDateString)
		{
			string str = string.Empty;
			str += DataEntityExtend.GetDynamicObjectItemValue<DateTime>(dyFilter, startDateString, DateTime.MinValue).ToShortDateString();
			str += ResManager.LoadKDString(" 至 ", "015096000002989", SubSystemType.MFG, new object[0]);
			str += DataEntityExtend.GetDynamicObjectItemValue<DateTime>(dyFilter, endDateString, DateTime.MaxValue).ToShortDateString();
			return str;
		}

		/// <summary>
		/// Rebuilds a filter object from the user's next-entry scheme for REQ_WriteOffResultRpt in
		/// two stages: the BOS_FilterScheme record's Scheme text becomes a SchemeEntity, and its
		/// CustomFilterSetting is then read using REQ_WriteOffResultFilter metadata.
		/// </summary>
		protected DynamicObject GetDirectInScheme()
		{
			DynamicObject filter = null;
			string schemeId = UserParamterServiceHelper.GetNextEntrySchemeId(base.Context, "REQ_WriteOffResultRpt");
			if (!ObjectUtils.IsNullOrEmpty(schemeId))
			{
				FormMetadata baseMetadata = MetaDataServiceHelper.GetFormMetaData(base.Context, "BOS_FilterScheme");
				FormMetadata filterMetadata = MetaDataServiceHelper.GetFormMetaData(base.Context, "REQ_WriteOffResultFilter");
				DynamicObject schemeEntity = BusinessDataServiceHelper.Load(base.Context, new object[]
				{
					schemeId
				}, baseMetadata.BusinessInfo.GetDynamicObjectType()).FirstOrDefault<DynamicObject>();
				if (schemeEntity != null)
				{
					FilterScheme scheme = new FilterScheme(schemeEntity);
					// A scheme record with empty scheme text yields null, so the caller opens the
					// filter dialog.
					if (ObjectUtils.IsNullOrEmpty(scheme.Scheme))
					{
						return null;
					}
					PreInsertDataDcxmlBinder preBinder = new PreInsertDataDcxmlBinder();
					SchemeEntity schemeBody = (SchemeEntity)new DcxmlSerializer(preBinder).DeserializeFromString(scheme.Scheme, null);
					// Non-database properties are included, and a fixed culture is used so the
					// stored setting is read the same way whatever the session culture.
					DynamicObjectDcxmlBinder dcBinder = new DynamicObjectDcxmlBinder(filterMetadata.BusinessInfo)
					{
						OnlyDbProperty = false,
						Culture = new CultureInfo(2052)
					};
					DcxmlSerializer dcSerializer = new DcxmlSerializer(dcBinder);
					DynamicObject obj = (DynamicObject)dcSerializer.DeserializeFromString(schemeBody.CustomFilterSetting, null);
					if (!ObjectUtils.IsNullOrEmpty(obj))
					{
						filter = obj;
					}
				}
			}
			return filter;
		}

		/// <summary>
		/// Filter chosen through the dialog or the saved scheme. FillData reads its CustomFilter
		/// and ColumnInfo.
		/// </summary>
		protected FilterParameter filterParam = new FilterParameter();

		/// <summary>
		/// True until the first AfterBindData completes.
		/// </summary>
		private bool firstLoad = true;
	}
}
