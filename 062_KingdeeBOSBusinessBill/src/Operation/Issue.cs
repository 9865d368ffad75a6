/*
 * Runs the issue operation from a list or bill view. Execute validates the selected bills, fires
 * the before-operation plug-in event, checks permission and an optional confirmation, then
 * IssuePrompt opens the organization picker. When the picker returns a list, it is stored in
 * destOrgIds and the base operation is run. ExecuteOperation calls ExecIssue, which sends the
 * selected ids, the business info and those organizations to the issue service and turns each
 * returned row into a per-bill result. The results are shown with a list or bill batch-tips form,
 * depending on the view.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
namespace Kingdee.BOS.Business.Bill.Operation
{
	[Description("下发操作")]
	public class Issue : AbstractDynamicFormOperation
	{
		/// <summary>
		/// Target organization ids from the picker. Only IssuePrompt's callback assigns it and
		/// ExecIssue reads it, so it holds the most recent selection.
		/// </summary>
		private List<string> destOrgIds;
		public override IFormOperation GetNewInstance()
		{
			return new Issue();
		}
		/// <summary>
		/// Overall success is always reported, even when some rows failed, because per-bill success
		/// lives in each OperateResult. A list view refreshes unless its forbid-refresh parameter
		/// is set, and a bill view always refreshes.
		/// </summary>
		protected override IOperationResult ExecuteOperation()
		{
			IOperationResult operationResult = new OperationResult();
			OperateResultCollection operateResult = this.ExecIssue();
			operationResult.OperateResult = operateResult;
			operationResult.IsShowMessage = true;
			operationResult.IsSuccess = true;
			if (this.View is IListView)
			{
				if (!ParameterUtils.GetForbidOpRefleshData(base.ListView))
				{
					this.View.Refresh();
				}
			}
			else
			{
				this.View.Refresh();
			}
			return operationResult;
		}
		/// <summary>
		/// A list view with no current row shows a warning and returns false; every other case
		/// defers to the base permission check.
		/// </summary>
		protected override bool DoAuthPermission(IOperationResult result)
		{
			if (this.View is IListView && base.ListView.CurrentSelectedRowInfo == null)
			{
				this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS, new object[0]), "", (MessageBoxOptions)0, null, (MessageBoxType)1);
				return false;
			}
			return base.DoAuthPermission(result);
		}
		/// <summary>
		/// A null result is replaced by an empty one so ShowOperateResult always gets an object;
		/// the tips form id differs between list and bill views.
		/// </summary>
		public override void ShowOperationResult(IOperationResult result)
		{
			if (result == null)
			{
				result = new OperationResult();
			}
			if (this.View is IListView)
			{
				this.View.ShowOperateResult(result.OperateResult, "BOS_ListBatchTips");
				return;
			}
			this.View.ShowOperateResult(result.OperateResult, "BOS_BillBatchTips");
		}
		/// <summary>
		/// Nothing is shown for a null result or one without errors; otherwise all validation
		/// errors are wrapped in one ValidationException for the base display.
		/// </summary>
		public void ShowOperateValidationResult(IOperationResult result)
		{
			if (result == null)
			{
				return;
			}
			if (result.ValidationErrors.Count != 0)
			{
				ValidationException ex = new ValidationException("", result.ValidationErrors.ToArray());
				base.ShowOperateValidationResult(ex);
			}
		}
		/// <summary>
		/// Steps run in this order: validation, the before-operation event (a plug-in may cancel),
		/// permission, optional confirmation, then the organization picker. The returned flag
		/// reflects validation success; the issue itself is started from the picker callback. Any
		/// exception is shown as a message and yields false.
		/// </summary>
		public override bool Execute()
		{
			bool result;
			try
			{
				IOperationResult operationResult = this.ExecuteValidation();
				// ExecuteValidation returns null for a list view with no selected row or for a
				// view that is neither list nor bill; the permission step then shows the
				// no-selection warning and the operation stops.
				if (operationResult == null)
				{
					this.DoAuthPermission(new OperationResult());
					result = false;
					return result;
				}
				if (operationResult.IsSuccess)
				{
					DynamicFormViewPlugInProxy service = this.View.GetService<DynamicFormViewPlugInProxy>();
					BeforeDoOperationEventArgs beforeDoOperationEventArgs = new BeforeDoOperationEventArgs(this, this.SelectedIDs, operationResult, base.Option);
					service.FireBeforeDoOperation(beforeDoOperationEventArgs);
					if (beforeDoOperationEventArgs.Cancel)
					{
						result = false;
						return result;
					}
					if (this.DoAuthPermission(operationResult))
					{
						// A confirm text that is blank after trimming counts as absent. Only a Yes
						// answer goes on to the picker.
						if (base.FormOperation.ConfirmInfo != null && base.FormOperation.ConfirmInfo.ToString().Trim().Length > 0)
						{
							this.View.ShowMessage(base.FormOperation.ConfirmInfo.ToString(), (MessageBoxOptions)1, delegate(MessageBoxResult boxResult)
							{
								if (boxResult == MessageBoxResult.Yes)
								{
									this.IssuePrompt(operationResult, service);
								}
							}, "", (MessageBoxType)0);
						}
						else
						{
							this.IssuePrompt(operationResult, service);
						}
					}
					else
					{
						// When permission fails, the validation result is shown instead of
						// prompting.
						this.ShowOperationResult(operationResult);
					}
					result = (operationResult != null && operationResult.IsSuccess);
				}
				else
				{
					this.ShowOperateValidationResult(operationResult);
					result = false;
				}
			}
			catch (Exception ex)
			{
				this.View.ShowMessage(ex.Message, (MessageBoxType)0);
				result = false;
			}
			return result;
		}
		/// <summary>
		/// A list validates at the Check timing point against PassIds, which is filled from the
		/// dealable selected rows only when not already set, so earlier ids are kept. A bill
		/// validates its single primary key at the Submit timing point.
		/// </summary>
		private IOperationResult ExecuteValidation()
		{
			if (this.View is IListView)
			{
				if (((IListView)this.View).CurrentSelectedRowInfo != null)
				{
					IListView listView = this.View as IListView;
					ListSelectedRowCollection canDealWithRows = listView.CanDealWithRows;
					if (base.PassIds == null)
					{
						base.PassIds = canDealWithRows.GetPrimaryKeyValues();
					}
					return BusinessDataServiceHelper.Validate(((IDynamicFormView)listView).Context, listView.BillBusinessInfo, base.PassIds, base.FormOperation.Operation, Enum_TimingPoint.Check, null);
				}
			}
			else if (this.View is IBillView)
			{
				IBillView billView = this.View as IBillView;
				object pKValue = billView.Model.GetPKValue();
				return BusinessDataServiceHelper.Validate(((IDynamicFormView)billView).Context, ((IDynamicFormView)billView).BillBusinessInfo, new object[]
				{
					pKValue
				}, base.FormOperation.Operation, Enum_TimingPoint.Submit, null);
			}
			return null;
		}
		/// <summary>
		/// Opens the ORG_ShareOrg form with Type "1". Closing it without return data issues
		/// nothing. Non-null return data is cast to List&lt;string&gt;, so the form must return
		/// that type.
		/// </summary>
		protected void IssuePrompt(IOperationResult opResult, DynamicFormViewPlugInProxy proxy)
		{
			BillShowParameter billShowParameter = new BillShowParameter();
			billShowParameter.PKey = "";
			billShowParameter.FormId = "ORG_ShareOrg";
			billShowParameter.CustomParams.Add("Type", "1");
			this.View.ShowForm(billShowParameter, delegate(FormResult results)
			{
				object returnData = results.ReturnData;
				if (returnData != null)
				{
					this.destOrgIds = (List<string>)returnData;
					opResult = base.Operation(proxy);
				}
			});
		}
		/// <summary>
		/// Uses the list's bill business info on a list view and the view's own business info
		/// otherwise. Each returned row becomes one result keyed by its first column. FStatus -1 is
		/// reported as failed with the "already exists in" message; any other status, such as 0 or
		/// 1, is reported as issued. Both messages name the row's FName and FOrgName.
		/// </summary>
		private OperateResultCollection ExecIssue()
		{
			BusinessInfo businessInfo = (this.View is IListView) ? ((IListView)this.View).BillBusinessInfo : this.View.BusinessInfo;
			JSONObject jSONObject = new JSONObject();
			jSONObject.Put("PKIDS", base.selectedIds);
			jSONObject.Put("BUSINESSINFO", businessInfo);
			jSONObject.Put("DESTORGIDS", this.destOrgIds);
			DataTable dataTable = BusinessDataServiceHelper.Issue(this.View.Context, jSONObject);
			OperateResultCollection operateResultCollection = new OperateResultCollection();
			foreach (DataRow dataRow in dataTable.Rows)
			{
				OperateResult operateResult = new OperateResult();
				operateResult.Name = ResManager.LoadKDString("下发", "002012030003406", SubSystemType.BOS, new object[0]);
				if (Convert.ToInt32(dataRow["FStatus"]) == -1)
				{
					operateResult.SuccessStatus = false;
					operateResult.Message = string.Format(ResManager.LoadKDString("【{0}】已存在于【{1}】中", "002012030003409", SubSystemType.BOS, new object[0]), dataRow["FName"], dataRow["FOrgName"]);
					operateResult.PKValue = dataRow[0].ToString();
				}
				else
				{
					operateResult.SuccessStatus = true;
					operateResult.Message = string.Format(ResManager.LoadKDString("【{0}】成功下发到【{1}】", "002012030003412", SubSystemType.BOS, new object[0]), dataRow["FName"], dataRow["FOrgName"]);
					operateResult.PKValue = dataRow[0].ToString();
				}
				operateResultCollection.Add(operateResult);
			}
			return operateResultCollection;
		}
	}
}
