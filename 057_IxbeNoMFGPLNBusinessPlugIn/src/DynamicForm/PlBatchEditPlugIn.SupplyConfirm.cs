/*
 * Handles planned-order actions on a batch-edit grid: supply confirm and its reverse, reserve link
 * queries, splitting a planned order, showing merge results, and showing MRP reports for the
 * current row inside split panels. Most actions start from the rows selected through the base
 * class and return early with a message when none are selected. They then hand work to service
 * helpers and show the result. The two report views swap between a left and a right page id held
 * in fields, so a new page opens under one id while the page under the other id is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn.Common;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
	public partial class PlBatchEditPlugIn : AbstractBatchEditPlugin
	{
		private List<string> fieldHideKeys = new List<string>();

		private List<string> displayItems = new List<string>();

		private HashSet<long> HsReleaseIds = new HashSet<long>();

		private OperateResultCollection optResults = new OperateResultCollection();

		/// <summary>
		/// Maps a toolbar key to an operation name and is filled by BulidBarKeyMap.
		/// </summary>
		private Dictionary<string, string> _dicOperationMap = new Dictionary<string, string>();

		/// <summary>
		/// Toolbar key -> the operation its action runs (built as RoBatchEditPlugIn builds its map).
		/// </summary>
		private void BulidBarKeyMap()
		{
			// Plain indexer assignment overwrites an existing key, so calling the method more than
			// once leaves the same six entries.
			_dicOperationMap["tbBatchBillClose"] = "HandClose";//手工关闭
			_dicOperationMap["tbBatchBillUnClose"] = "HandUnClose";//手工反关闭
			_dicOperationMap["tbBatchDemandConfirm"] = "DemandConfirm";
			_dicOperationMap["tbBatchReDemandConfirm"] = "ReDemandConfirm";
			_dicOperationMap["tbBatchSupplyConfirm"] = "SupplyConfirm";
			_dicOperationMap["tbBatchReSupplyConfirm"] = "ReSupplyConfirm";
		}

		private Dictionary<long, long> LastAuxPropIdMaps = new Dictionary<long, long>();

		/// <summary>
		/// These ids are generated once per plugin instance. Each report kind has a left id and a
		/// right id, which ShowMtrlDSDetailRpt alternates between.
		/// </summary>
		private string LMtrlDSDetailRptPageId = Guid.NewGuid().ToString();

		private string RMtrlDSDetailRptPageId = Guid.NewGuid().ToString();

		private string LMrpCalSummaryRptPageId = Guid.NewGuid().ToString();

		private string RMrpCalSummaryRptPageId = Guid.NewGuid().ToString();

		/// <summary>
		/// Sets the "SupplyConfirm" status on the bills behind the selected rows, shows the outcome
		/// under a localized title, and refreshes the grid from the result.
		/// </summary>
		private void BillSupplyConfirm()
		{
			List<DynamicObject> selectedItems = base.GetSelectedItems();
			if (selectedItems.IsEmpty())
			{
				base.View.ShowErrMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015098000017213", SubSystemType.MFG, Array.Empty<object>()), "", MessageBoxType.Notice);
				return;
			}
			// Only the dictionary keys provide bill ids for the status call. The whole dictionary
			// is passed on to UpdateViewAfterOperater afterwards.
			Dictionary<DynamicObject, DynamicObject> dictionary = base.ConvertViewDataToBillData(selectedItems);
			DynamicObject[] array = dictionary.Keys.ToArray<DynamicObject>();
			List<KeyValuePair<object, object>> list = new List<KeyValuePair<object, object>>();
			foreach (DynamicObject dynamicObject in array)
			{
				// Each entry pairs a bill id with an empty string, the shape SetBillStatus takes
				// here.
				list.Add(new KeyValuePair<object, object>(dynamicObject["Id"], ""));
			}
			// Runs against the business info of the original target form rather than the
			// batch-edit form itself.
			IOperationResult operationResult = BusinessDataServiceHelper.SetBillStatus(base.Context, this._oriTargetFormMetadata.BusinessInfo, list, null, "SupplyConfirm", null);
			base.ShowOperateResult(operationResult, ResManager.LoadKDString("供应确认", "015098000017216", SubSystemType.MFG, Array.Empty<object>()));
			base.UpdateViewAfterOperater(operationResult, dictionary);
		}

		/// <summary>
		/// Mirrors BillSupplyConfirm but runs "ReSupplyConfirm" and uses its own result title.
		/// </summary>
		private void BillReSupplyConfirm()
		{
			List<DynamicObject> selectedItems = base.GetSelectedItems();
			if (selectedItems.IsEmpty())
			{
				base.View.ShowErrMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015098000017213", SubSystemType.MFG, Array.Empty<object>()), "", MessageBoxType.Notice);
				return;
			}
			Dictionary<DynamicObject, DynamicObject> dictionary = base.ConvertViewDataToBillData(selectedItems);
			DynamicObject[] array = dictionary.Keys.ToArray<DynamicObject>();
			List<KeyValuePair<object, object>> list = new List<KeyValuePair<object, object>>();
			foreach (DynamicObject dynamicObject in array)
			{
				list.Add(new KeyValuePair<object, object>(dynamicObject["Id"], ""));
			}
			IOperationResult operationResult = BusinessDataServiceHelper.SetBillStatus(base.Context, this._oriTargetFormMetadata.BusinessInfo, list, null, "ReSupplyConfirm", null);
			base.ShowOperateResult(operationResult, ResManager.LoadKDString("反供应确认", "015098000017217", SubSystemType.MFG, Array.Empty<object>()));
			base.UpdateViewAfterOperater(operationResult, dictionary);
		}

		/// <summary>
		/// Opens the reserve link query form for the selected rows, but only when the user passes
		/// the function permission check on that form.
		/// </summary>
		private void ReserveSearch()
		{
			List<DynamicObject> selectedItems = base.GetSelectedItems();
			if (selectedItems.IsEmpty())
			{
				base.View.ShowErrMessage(ResManager.LoadKDString("请选择需要查询的数据！", "015098000012603", SubSystemType.MFG, Array.Empty<object>()), "", MessageBoxType.Notice);
				return;
			}
			BusinessObject permissionObject = new BusinessObject
			{
				Id = "PLN_RESERVELINKQUERY"
			};
			PermissionAuthResult permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(base.Context, permissionObject, "6e44119a58cb4a8e86f6c385e14a17ad");
			if (!permissionAuthResult.Passed)
			{
				base.View.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有预留综合查询的查看权限！", "015098000012604", SubSystemType.MFG, Array.Empty<object>()), "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
				return;
			}
			// Builds one query entry per selected row, using the target form id, the row's Id and
			// an empty entity id.
			List<ReserveQueryBillInfo> list = new List<ReserveQueryBillInfo>();
			ReserveQueryOption reserveQueryOption = new ReserveQueryOption
			{
				IsShowLeftTree = false,
				IsShowMenu = false
			};
			foreach (DynamicObject dynamicObject in selectedItems)
			{
				string targertFormId = base.TargetFormId;
				string id = dynamicObject["Id"].ToString();
				string entityId = string.Empty;
				list.Add(new ReserveQueryBillInfo(targertFormId, id, entityId, false, ""));
			}
			reserveQueryOption.BillInfos = list;
			DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter
			{
				ParentPageId = base.View.PageId,
				FormId = "PLN_RESERVELINKQUERY"
			};
			if (reserveQueryOption != null)
			{
				// The option is passed through the view session under "FormInputParam". The close
				// callback removes it, so a later form does not pick up stale input.
				base.View.Session["FormInputParam"] = reserveQueryOption;
			}
			base.View.ShowForm(dynamicFormShowParameter, delegate(FormResult results)
			{
				if (reserveQueryOption != null)
				{
					base.View.Session.Remove("FormInputParam");
				}
			});
		}

		/// <summary>
		/// Loads the selected planned orders and shows the MRP reserve link for their shared
		/// computation number. Only orders with a non-blank ComputerNo are included in the query.
		/// </summary>
		protected virtual void ShowMrpReserveLinkQuery()
		{
			List<DynamicObject> selectedItems = base.GetSelectedItems();
			if (selectedItems.IsEmpty())
			{
				base.View.ShowMessage("请至少选择一条数据进行查询！", MessageBoxType.Notice);
				return;
			}
			IEnumerable<string> ids = from x in selectedItems
			select x["Id"].ToString();
			FormMetadata formMetadata = MetaDataServiceHelper.Load(base.Context, "PLN_PLANORDER", true) as FormMetadata;
			// Orders are reloaded in full from PLN_PLANORDER metadata because the grid rows may
			// not carry ComputerNo.
			List<DynamicObject> planOrders = BusinessDataServiceHelper.Load(base.Context, ids.ToArray<string>(), formMetadata.BusinessInfo.GetDynamicObjectType()).ToList<DynamicObject>();
			List<OriBillInfo> reserveBillInfos = new List<OriBillInfo>();
			List<string> computerNos = new List<string>();
			foreach (DynamicObject dynamicObject in planOrders)
			{
				string dynamicValue = dynamicObject.GetDynamicValue<string>("ComputerNo", null);
				if (!dynamicValue.IsNullOrEmptyOrWhiteSpace())
				{
					computerNos.Add(dynamicValue);
					reserveBillInfos.Add(new OriBillInfo("PLN_PLANORDER", dynamicObject["Id"].ToString(), string.Empty));
				}
			}
			if (computerNos.IsEmpty<string>())
			{
				base.View.ShowErrMessage("运算编号为空或运算编号已删除！", "", MessageBoxType.Notice);
				return;
			}
			// For example, numbers A, A and blank give [A, A], which becomes [A], and the query
			// runs with two bills. Numbers A and B stop with an error.
			computerNos = computerNos.Distinct<string>().ToList<string>();
			if (computerNos.Count > 1)
			{
				base.View.ShowErrMessage("只能选择同一运算编号的单据进行查询!", "", MessageBoxType.Notice);
				return;
			}
			string comNumber = computerNos.FirstOrDefault<string>();
			MFGBillUtil.ShowMrpReserveLinkByComNumber(this.View, reserveBillInfos, comNumber, null);
		}

		/// <summary>
		/// Runs as the callback of a split dialog. It splits the first distinct selected bill Id
		/// using the rows in ReturnData. It returns the primary keys from the operation result, or
		/// null when the dialog returned nothing, no Id was found, or the split failed.
		/// </summary>
		private object[] CreateSplitPlanOrder(FormResult formResult)
		{
			if (formResult.ReturnData != null)
			{
				List<DynamicObject> selectedItems = base.GetSelectedItems();
				string s = (from p in selectedItems.Select((DynamicObject p) => p.GetDynamicObjectItemValue<string>("Id", null)).Distinct<string>()
				select p).FirstOrDefault<string>();
				if (s.IsNullOrEmptyOrWhiteSpace())
				{
					return null;
				}
				// ReturnData is cast directly, so the dialog must return a
				// DynamicObjectCollection.
				DynamicObjectCollection dynamicObjects = (DynamicObjectCollection)formResult.ReturnData;
				IOperationResult operationResult = PlanOrderServiceHelper.SplitAction(base.Context, Convert.ToInt64(s), dynamicObjects);
				if (!operationResult.IsSuccess)
				{
					// Validation errors are turned into failed OperateResult entries so the batch
					// tips form lists them with the other results.
					foreach (ValidationErrorInfo validationErrorInfo in operationResult.ValidationErrors)
					{
						operationResult.OperateResult.Add(new OperateResult
						{
							SuccessStatus = false,
							Message = validationErrorInfo.Message,
							PKValue = validationErrorInfo.BillPKID,
							Name = validationErrorInfo.Title
						});
					}
					base.View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
					return null;
				}
				base.View.ShowOperateResult(operationResult.OperateResult, delegate(FormResult showResult)
				{
				}, "BOS_BatchTips");
				// Returns the PKValue of every entry in OperateResult.
				return (from c in operationResult.OperateResult
				select c.PKValue).ToArray<object>();
			}
			return null;
		}

		/// <summary>
		/// Merges validation errors into OperateResult as failed entries. A single entry is shown
		/// as a plain message and any other count opens the batch tips form.
		/// </summary>
		private void ShowMergeResult(IOperationResult operationResult)
		{
			foreach (ValidationErrorInfo validationErrorInfo in operationResult.ValidationErrors)
			{
				operationResult.OperateResult.Add(new OperateResult
				{
					SuccessStatus = false,
					Message = validationErrorInfo.Message,
					PKValue = validationErrorInfo.BillPKID,
					Name = validationErrorInfo.Title
				});
			}
			if (operationResult.OperateResult.Count == 1)
			{
				base.View.ShowMessage(operationResult.OperateResult.FirstOrDefault<OperateResult>().Message, MessageBoxType.Notice);
				return;
			}
			base.View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
		}

		/// <summary>
		/// Shows the MRP calculation summary and the material supply-demand detail reports for the
		/// current FBatchEntity row, embedded in the form's split panels.
		/// </summary>
		private void ShowMtrlDSDetailRpt()
		{
			DynamicObject dynamicObject;
			int row;
			if (!base.View.Model.TryGetEntryCurrentRow("FBatchEntity", out dynamicObject, out row))
			{
				return;
			}
			long rowBillId = dynamicObject.GetDynamicValue("Id", 0L);
			// Selecting the same bill again does nothing, so the reports are not reopened.
			if (rowBillId == this.CurrShowRptBillId)
			{
				return;
			}
			// Recorded before the cache lookup. A row missing from BillDataCache is not retried
			// until a different bill has been shown.
			this.CurrShowRptBillId = rowBillId;
			DynamicObject cachedRow;
			if (!base.BillDataCache.TryGetValue(rowBillId, out cachedRow))
			{
				return;
			}
			string computeId = cachedRow.GetDynamicValue<string>("ComputeId", null);
			string computerNo = cachedRow.GetDynamicValue<string>("ComputerNo", null);
			// Checks whether the compute id is still known to the MRP log service. A blank id or
			// an empty result stops with a notice.
			List<string> validComputeIds = MRPLogServiceHelper.GetValidComputeIds(base.Context, new List<string>
			{
				computeId
			});
			if (computeId.IsNullOrEmptyOrWhiteSpace() || validComputeIds.IsEmpty<string>())
			{
				base.View.ShowMessage(ResManager.LoadKDString("运算编号为空或运算编号已删除！", "015098000012770", SubSystemType.MFG, Array.Empty<object>()), MessageBoxType.Notice);
				return;
			}
			SplitContainer outerSplit = base.View.GetControl<SplitContainer>("FSpliteContainer_BC01");
			SplitContainer summarySplit = base.View.GetControl<SplitContainer>("FSpliteContainer_BC02");
			// Makes the outer container's second panel visible so the reports have room.
			outerSplit.HideSecondPanel(false);
			IDynamicFormView leftSummaryView = base.View.GetView(this.LMrpCalSummaryRptPageId);
			IDynamicFormView rightSummaryView = base.View.GetView(this.RMrpCalSummaryRptPageId);
			IDynamicFormView leftDetailView = base.View.GetView(this.LMtrlDSDetailRptPageId);
			IDynamicFormView rightDetailView = base.View.GetView(this.RMtrlDSDetailRptPageId);
			string summaryRptPageId = this.LMrpCalSummaryRptPageId;
			string detailRptPageId = this.LMtrlDSDetailRptPageId;
			string summaryTargetKey = "FPanel_BC021";
			string detailTargetKey = "FPanel_BC022";
			// On the first call neither view exists, so the left page id and FPanel_BC021 are used
			// and panel visibility stays unchanged. If the left view is open, it is closed and the
			// new summary goes to the right page in FPanel_BC0201. If only the right view is open,
			// it is closed and the left target is used again.
			if (!leftSummaryView.IsNullOrEmpty())
			{
				leftSummaryView.Close();
				// Sends the close action to the client for the view that was just closed.
				base.View.SendDynamicFormAction(leftSummaryView);
				summarySplit.HideFirstPanel(true);
				summarySplit.HideSecondPanel(false);
				summaryRptPageId = this.RMrpCalSummaryRptPageId;
				summaryTargetKey = "FPanel_BC0201";
			}
			else if (!rightSummaryView.IsNullOrEmpty())
			{
				rightSummaryView.Close();
				base.View.SendDynamicFormAction(rightSummaryView);
				summarySplit.HideSecondPanel(true);
				summarySplit.HideFirstPanel(false);
			}
			// Swaps the detail report the same way as the summary, but does not change panel
			// visibility.
			if (!leftDetailView.IsNullOrEmpty())
			{
				leftDetailView.Close();
				base.View.SendDynamicFormAction(leftDetailView);
				detailRptPageId = this.RMtrlDSDetailRptPageId;
				detailTargetKey = "FPanel_BC0202";
			}
			else if (!rightDetailView.IsNullOrEmpty())
			{
				rightDetailView.Close();
				base.View.SendDynamicFormAction(rightDetailView);
			}
			long rowMaterialId = cachedRow.GetDynamicValue("MaterialId_Id", 0L);
			// Both reports are limited to this row's material only.
			List<string> lstParentMaterialIds = new List<string>
			{
				rowMaterialId.ToString()
			};
			// The summary and detail reports get the same parameters apart from form id, page id
			// and target panel, so both describe the same computation and material.
			SysReportShowParameter summaryShowParameter = new SysReportShowParameter
			{
				FormId = "PLN_MRPCalSummaryRpt",
				ParentPageId = base.View.PageId,
				PageId = summaryRptPageId
			};
			summaryShowParameter.OpenStyle.ShowType = ShowType.InContainer;
			summaryShowParameter.OpenStyle.TagetKey = summaryTargetKey;
			summaryShowParameter.IsShowFilter = false;
			summaryShowParameter.CustomParams.Add("ParentFormId", "PLN_PLANORDER");
			summaryShowParameter.CustomParams.Add("ComputeId", computeId);
			summaryShowParameter.CustomParams.Add("ComputerNo", computerNo);
			summaryShowParameter.CustomComplexParams.Add("LstMaterialId", lstParentMaterialIds);
			// IsHideMenus is passed as a parameter to the embedded report, alongside IsShowFilter
			// set to false.
			summaryShowParameter.CustomComplexParams.Add("IsHideMenus", true);
			base.View.ShowForm(summaryShowParameter);
			SysReportShowParameter detailShowParameter = new SysReportShowParameter
			{
				FormId = "PLN_MtrlSupplyDemandDetailRpt",
				ParentPageId = base.View.PageId,
				PageId = detailRptPageId
			};
			detailShowParameter.OpenStyle.ShowType = ShowType.InContainer;
			detailShowParameter.OpenStyle.TagetKey = detailTargetKey;
			detailShowParameter.IsShowFilter = false;
			detailShowParameter.CustomParams.Add("ParentFormId", "PLN_PLANORDER");
			detailShowParameter.CustomParams.Add("ComputeId", computeId);
			detailShowParameter.CustomParams.Add("ComputerNo", computerNo);
			detailShowParameter.CustomComplexParams.Add("LstMaterialId", lstParentMaterialIds);
			detailShowParameter.CustomComplexParams.Add("IsHideMenus", true);
			base.View.ShowForm(detailShowParameter);
		}

		public PlBatchEditPlugIn()
		{
		}
	}
}
