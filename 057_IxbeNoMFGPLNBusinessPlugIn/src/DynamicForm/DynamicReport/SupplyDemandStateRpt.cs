/*
 * Hosts a supply/demand report that embeds a summary form and a detail form inside split-container
 * panels instead of showing rows itself. A chosen filter opens a fresh summary page, alternating
 * between two panels and page ids, and toolbar clicks and print or export operations are forwarded
 * to whichever summary page is open. An "OpenDetail" custom event reads row data from this form's
 * session and shows it in the detail panel, reusing an open detail page or creating one.
 * `_filterParam` and the three page ids are the state these steps share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Utils;
namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.DynamicReport
{
	[Description("供需状态表客户端插件")]
	public class SupplyDemandStateRpt : BaseControlRpt
	{
		/// <summary>
		/// Last filter chosen in the filter dialog (or set by the default scheme lookup); passed to
		/// each new summary page.
		/// </summary>
		protected FilterParameter _filterParam;
		/// <summary>
		/// Generated once per instance so `GetView` can find the child pages later; only one of the
		/// two summary ids is open at a time.
		/// </summary>
		protected string _summaryPageId1 = SequentialGuid.NewGuid().ToString();
		protected string _summaryPageId2 = SequentialGuid.NewGuid().ToString();
		protected string _detailPageId = SequentialGuid.NewGuid().ToString();
		public override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			string text = string.Empty;
			// When the default scheme lookup fails, the filter dialog opens with no scheme
			// preselected.
			if (this.GetDefaultcheme("PLN_SupplyDemandStateRpt", "PLN_SupplyDemandStateFilter", out this._filterParam, out text))
			{
				this.ShowFilter(text);
			}
			else
			{
				this.ShowFilter("");
			}
		}
		public override void BarItemClick(BarItemClickEventArgs e)
		{
			base.BarItemClick(e);
			// Refresh and print-setup are handled by the summary page; if neither summary page is
			// open, the click does nothing here.
			if (e.BarItemKey.Equals("tbRefresh") || e.BarItemKey.Equals("tbPrintSet"))
			{
				IDynamicFormView view = this.View.GetView(this._summaryPageId1);
				if (ObjectUtils.IsNullOrEmpty(view))
				{
					view = this.View.GetView(this._summaryPageId2);
				}
				if (!ObjectUtils.IsNullOrEmpty(view))
				{
					string barItemKey = e.BarItemKey;
					if (e.BarItemKey.Equals("tbRefresh"))
					{
						// Refresh collapses the detail panel and closes any open detail page so
						// stale detail rows are not shown beside refreshed totals.
						SplitContainer splitContainer = (SplitContainer)this.View.GetControl("FSpliteContainer");
						splitContainer.HideSecondPanel(true);
						IDynamicFormView detailView = this.View.GetView(this._detailPageId);
						if (!ObjectUtils.IsNullOrEmpty(detailView))
						{
							detailView.Close();
							this.View.SendDynamicFormAction(detailView);
						}
					}
					((IDynamicFormViewService)view).CustomEvents(this.View.PageId, barItemKey, string.Empty);
					this.View.SendDynamicFormAction(view);
				}
			}
			// Reopens the filter dialog with no default scheme; a new filter result rebuilds the
			// summary through `AfterFilter`.
			if (e.BarItemKey.Equals("tbFilter"))
			{
				this.ShowFilter("");
			}
			if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbExportDetail"))
			{
				this.ExportAllDetails(e.BarItemKey);
			}
		}
		public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
		{
			base.BeforeDoOperation(e);
			string key = string.Empty;
			if (e.Operation.FormOperation.IsEqualOperation("Preview"))
			{
				key = "tbPreview";
			}
			else if (e.Operation.FormOperation.IsEqualOperation("Print"))
			{
				key = "tbPrint";
			}
			else if (e.Operation.FormOperation.IsEqualOperation("Export"))
			{
				key = "tbExport";
			}
			else if (e.Operation.FormOperation.IsEqualOperation("SExport"))
			{
				key = "tbSExport";
			}
			// Any other operation returns before `Cancel` is set, so it runs normally on this
			// form.
			if (!e.Operation.FormOperation.IsEqualOperation("Preview") && !e.Operation.FormOperation.IsEqualOperation("Print") && !e.Operation.FormOperation.IsEqualOperation("Export") && !e.Operation.FormOperation.IsEqualOperation("SExport"))
			{
				return;
			}
			// The host's own preview/print/export is always cancelled; the mapped toolbar key
			// (e.g. "Print" becomes "tbPrint") is sent to the summary page instead.
			e.Cancel = true;
			if (!this.ValidatePermission(e.Operation.FormOperation.PermissionItemId))
			{
				string text = ResManager.LoadKDString("没有物料供需状态查询的{0}权限!", "015098000026983", SubSystemType.MFG, new object[0]);
				this.View.ShowErrMessage(string.Format(text, e.Operation.FormOperation.OperationName[base.Context.UserLocale.LCID]), "", MessageBoxType.Notice);
				e.Cancel = true;
				return;
			}
			// Same lookup as in `BarItemClick`: the first summary page if open, otherwise the
			// second.
			IDynamicFormView view = this.View.GetView(this._summaryPageId1);
			if (ObjectUtils.IsNullOrEmpty(view))
			{
				view = this.View.GetView(this._summaryPageId2);
			}
			if (!ObjectUtils.IsNullOrEmpty(view))
			{
				((IDynamicFormViewService)view).CustomEvents(this.View.PageId, key, string.Empty);
				this.View.SendDynamicFormAction(view);
			}
		}
		public override void CustomEvents(CustomEventsArgs e)
		{
			base.CustomEvents(e);
			if (!StringUtils.EqualsIgnoreCase(e.EventName, "OpenDetail"))
			{
				return;
			}
			object obj;
			// Both session keys are removed after reading so a later "OpenDetail" cannot reuse
			// stale values; a missing key leaves the out value null.
			if (this.View.Session.TryGetValue("DetailInfo", out obj))
			{
				this.View.Session.Remove("DetailInfo");
			}
			object rowIdValue;
			if (this.View.Session.TryGetValue("RowId", out rowIdValue))
			{
				this.View.Session.Remove("RowId");
			}
			List<DynamicObject> list = new List<DynamicObject>();
			// A missing value yields an empty list, while a non-null value of another type would
			// throw on the cast.
			if (obj != null)
			{
				list = (List<DynamicObject>)obj;
			}
			string detailInfo = string.Empty;
			if (rowIdValue != null)
			{
				detailInfo = (string)rowIdValue;
			}
			SplitContainer splitContainer = (SplitContainer)this.View.GetControl("FSpliteContainer");
			splitContainer.HideSecondPanel(false);
			this.ShowDetail(list, detailInfo);
		}
		private void ShowFilter(string defaultSchemeId = "")
		{
			MFGBillUtil.ShowFilterForm(this.View, "PLN_SupplyDemandStateRpt", defaultSchemeId, delegate(FormResult filterResult)
			{
				// A dialog closed without a `FilterParameter` result leaves the current filter and
				// pages unchanged.
				if (filterResult.ReturnData is FilterParameter)
				{
					this._filterParam = (filterResult.ReturnData as FilterParameter);
					this.AfterFilter();
				}
			}, "PLN_SupplyDemandStateFilter", ShowType.Default);
		}
		private void AfterFilter()
		{
			IDynamicFormView openDetailView = this.View.GetView(this._detailPageId);
			if (!ObjectUtils.IsNullOrEmpty(openDetailView))
			{
				openDetailView.Close();
				this.View.SendDynamicFormAction(openDetailView);
			}
			SplitContainer detailSplit = (SplitContainer)this.View.GetControl("FSpliteContainer");
			detailSplit.HideSecondPanel(true);
			// Defaults used when no first summary page is open: panel 1 with page id 1.
			string tragetPanel = "FPSummary1";
			string pageId = this._summaryPageId1;
			IDynamicFormView firstSummaryView = this.View.GetView(this._summaryPageId1);
			IDynamicFormView secondSummaryView = this.View.GetView(this._summaryPageId2);
			SplitContainer summarySplit = (SplitContainer)this.View.GetControl("FSpliteContainer1");
			// If page 1 is open it is closed and the new summary goes to panel 2 with page id 2;
			// otherwise page 2 (if any) is closed and panel 1 is used. Each filter therefore
			// toggles between the two panels.
			if (!ObjectUtils.IsNullOrEmpty(firstSummaryView))
			{
				firstSummaryView.Close();
				this.View.SendDynamicFormAction(firstSummaryView);
				tragetPanel = "FPSummary2";
				pageId = this._summaryPageId2;
				summarySplit.HideFirstPanel(true);
				summarySplit.HideSecondPanel(false);
			}
			else
			{
				if (!ObjectUtils.IsNullOrEmpty(secondSummaryView))
				{
					secondSummaryView.Close();
					this.View.SendDynamicFormAction(secondSummaryView);
				}
				summarySplit.HideSecondPanel(true);
				summarySplit.HideFirstPanel(false);
			}
			this.ShowSummary(tragetPanel, pageId);
		}
		private void ShowSummary(string tragetPanel, string pageId)
		{
			// The summary page receives the filter and this form's parameter data as complex
			// parameters and opens inside the given panel container.
			DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
			dynamicFormShowParameter.FormId = "PLN_SuppluDemandStateSummary";
			dynamicFormShowParameter.PageId = pageId;
			dynamicFormShowParameter.ParentPageId = this.View.PageId;
			dynamicFormShowParameter.SyncCallBackAction = true;
			dynamicFormShowParameter.CustomComplexParams.Add("filterParam", this._filterParam);
			dynamicFormShowParameter.CustomComplexParams.Add("userOption", this.View.Model.ParameterData);
			dynamicFormShowParameter.OpenStyle.TagetKey = tragetPanel;
			dynamicFormShowParameter.OpenStyle.ShowType = ShowType.InContainer;
			this.View.ShowForm(dynamicFormShowParameter);
		}
		private void ShowDetail(List<DynamicObject> detailInfo, string rowId)
		{
			IDynamicFormView view = this.View.GetView(this._detailPageId);
			// An open detail page is refreshed through its session and `UpdateView` rather than
			// being reopened; the same keys are used as complex parameters when creating a new one
			// below.
			if (!ObjectUtils.IsNullOrEmpty(view))
			{
				view.Session.Add("SendToDetailInfo", detailInfo);
				view.Session.Add("SendToDetailRowId", rowId);
				view.UpdateView();
				this.View.SendDynamicFormAction(view);
				return;
			}
			DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
			dynamicFormShowParameter.FormId = "PLN_SupplyDemandStateDetail";
			dynamicFormShowParameter.PageId = this._detailPageId;
			dynamicFormShowParameter.ParentPageId = this.View.PageId;
			dynamicFormShowParameter.SyncCallBackAction = true;
			dynamicFormShowParameter.CustomComplexParams.Add("SendToDetailInfo", detailInfo);
			dynamicFormShowParameter.CustomComplexParams.Add("SendToDetailRowId", rowId);
			dynamicFormShowParameter.OpenStyle.TagetKey = "FPDetail";
			dynamicFormShowParameter.OpenStyle.ShowType = ShowType.InContainer;
			this.View.ShowForm(dynamicFormShowParameter);
		}
		private void ExportAllDetails(string key)
		{
			IDynamicFormView view = this.View.GetView(this._summaryPageId1);
			if (ObjectUtils.IsNullOrEmpty(view))
			{
				view = this.View.GetView(this._summaryPageId2);
			}
			// Without an open summary page there is nothing to export from.
			if (ObjectUtils.IsNullOrEmpty(view))
			{
				return;
			}
			((IDynamicFormViewService)view).CustomEvents(this.View.PageId, key, string.Empty);
			// The collected details are read from this form's session right after the event is
			// forwarded, so they must be stored by then; if the key is absent, no detail is shown.
			List<DynamicObject> detailInfo = new List<DynamicObject>();
			object obj;
			if (this.View.Session.TryGetValue("AllDetailInfos", out obj))
			{
				detailInfo = (obj as List<DynamicObject>);
				this.View.Session.Remove("AllDetailInfos");
				this.ShowDetail(detailInfo, string.Empty);
			}
		}
		public SupplyDemandStateRpt()
		{
		}
	}
}
