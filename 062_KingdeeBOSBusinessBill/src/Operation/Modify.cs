/*
 * Handles the Modify operation for list, bill and mobile views. On a list it checks data rules,
 * function permission and creator rules for the target bill, validates it, and opens it in edit
 * status, or in view status when validation fails. The layout and form id come from open
 * parameters and the selected row. On a bill view it validates, starts network control and
 * switches the page to edit, falling back to view when control is refused. Mobile bills and forms
 * are refused, while mobile lists open the bill in edit. When a bill opened from a list closes,
 * its return data decides whether the list and group tree refresh.
 */
using Kingdee.BOS.BusinessEntity.BillGlobalParam;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Bill;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.ServiceHelper;
using System.Collections.Generic;
using System.ComponentModel;
namespace Kingdee.BOS.Business.Bill.Operation
{
	[Description("修改操作：操作【修改】按钮关联的后台执行对象"), Kingdee.BOS.Util.HotUpdate]
	public class Modify : AbstractDynamicFormOperationExt
	{
		public override IFormOperation GetNewInstance()
		{
			return new Modify();
		}
		/// <summary>
		/// The primary key comes from the ListOpenPK parameter, or else from the selected row; with
		/// neither, the check fails silently. The checks then run in order: detail data rules,
		/// function permission, and the creator rule. Each failure stops the later checks. Views
		/// that are neither list nor bill pass.
		/// </summary>
		protected override bool DoAuthPermission(IOperationResult result)
		{
			if (this.View is IListView)
			{
				string @string = ObjectUtils.GetString(this.View.OpenParameter.GetCustomParameter("ListOpenPK"));
				if (ObjectUtils.IsNullOrEmpty(@string))
				{
					if (base.ListView.CurrentSelectedRowInfo == null)
					{
						return false;
					}
					@string = base.ListView.CurrentSelectedRowInfo.PrimaryKeyValue;
				}
				// An empty key on the selected row skips every check and returns true.
				if (!string.IsNullOrEmpty(@string))
				{
					bool authDetailDataRulePassed = this.GetAuthDetailDataRulePassed(new List<string>
					{
						@string
					});
					if (!authDetailDataRulePassed)
					{
						string message = ResManager.LoadKDString("单据内容存在无权限明细数据，不允许查看，请从列表查看。", "002012030037495", SubSystemType.BOS, new object[0]);
						this.View.ShowMessage(message, (MessageBoxType)0);
						return false;
					}
					if (!base.FuncPermissionAuth(@string, false, "", true))
					{
						this.View.InvokeFormOperation(FormOperationEnum.Cancel);
						return false;
					}
					// A creator-rule failure sets IsSameModifyMakerView on the open parameters
					// before cancelling, so the cancel can tell why it happened.
					if (!this.DoAuthIsSameModifyMaker(@string, base.ListView.Model.GlobalParameter))
					{
						this.View.OpenParameter.SetCustomParameter("IsSameModifyMakerView", true);
						this.View.InvokeFormOperation(FormOperationEnum.Cancel);
						return false;
					}
				}
			}
			else if (this.View is IBillView)
			{
				// In the bill branch, FuncPermissionAuth gets true as its second argument where
				// the list branch passes false; a creator-rule failure here also shows the
				// not-creator message.
				string viewPKid = this.BillView.Model.GetPKValue().ToString();
				bool authDetailDataRulePassed = this.GetAuthDetailDataRulePassed(new List<string>
				{
					viewPKid
				});
				if (!authDetailDataRulePassed)
				{
					string message2 = ResManager.LoadKDString("单据内容存在无权限明细数据，不允许查看，请从列表查看。", "002012030037495", SubSystemType.BOS, new object[0]);
					this.View.ShowMessage(message2, (MessageBoxType)0);
					return false;
				}
				if (!base.FuncPermissionAuth(viewPKid, true, "", true))
				{
					return false;
				}
				if (!this.DoAuthIsSameModifyMaker(viewPKid, this.BillView.Model.GlobalParameter))
				{
					this.View.InvokeFormOperation(FormOperationEnum.Cancel);
					this.View.ShowMessage(ResManager.LoadKDString("当前用户不是创建人，不允许修改该单据。", "002130030024737", SubSystemType.BOS, new object[0]), (MessageBoxType)0);
					return false;
				}
			}
			return true;
		}
		private bool DoAuthIsSameModifyMaker(string pkId, BillGlobalParameter globalParameter)
		{
			return CommonUtils.DoAuthIsSameModifyMaker(this.View.Context, this.View.BillBusinessInfo, pkId, globalParameter);
		}
		/// <summary>
		/// An unsaved bill has no primary key, so it is refused before any base processing runs.
		/// </summary>
		public override bool Execute()
		{
			if (this.View is IBillView && this.BillView.Model.GetPKValue() == null)
			{
				this.View.ShowMessage(ResManager.LoadKDString("请先保存后执行此项操作。", "002012030003418", SubSystemType.BOS, new object[0]), (MessageBoxType)0);
				return false;
			}
			return base.Execute();
		}
		/// <summary>
		/// Reports the commit as succeeded without doing any work. Network control started here is
		/// kept on BillView.NetworkCtrlResults.
		/// </summary>
		protected override bool DoCommitNetworkCtrl(List<NetworkCtrlResult> results)
		{
			return true;
		}
		/// <summary>
		/// Mobile views return null after their own handling. A list validates the target key at
		/// the Check timing point and opens the bill either way, read-only when the check fails. A
		/// bill view returns a failed validation result directly and otherwise switches to edit
		/// through network control.
		/// </summary>
		protected override IOperationResult ExecuteOperation()
		{
			if (this.View is IMobileView || this.View is IMobileListView)
			{
				this.ExecuteMobileOperation();
				return null;
			}
			if (this.View is IListView)
			{
				// Uses the same key source as DoAuthPermission: ListOpenPK first, then the
				// selected row. A missing row throws instead of returning.
				object obj = this.View.OpenParameter.GetCustomParameter("ListOpenPK");
				if (ObjectUtils.IsNullOrEmpty(obj))
				{
					if (base.ListView.CurrentSelectedRowInfo == null)
					{
						throw new KDException("", ResManager.LoadKDString("没有选中行，请重试", "002012030031639", SubSystemType.BOS, new object[0]));
					}
					obj = base.ListView.CurrentSelectedRowInfo.PrimaryKeyValue;
				}
				IOperationResult operationResult = BusinessDataServiceHelper.Validate(this.View.Context, this.View.BillBusinessInfo, new object[]
				{
					obj
				}, base.FormOperation.Operation, Enum_TimingPoint.Check, null);
				if (operationResult.IsSuccess)
				{
					this.ExecuteListOperation(OperationStatus.EDIT);
				}
				else
				{
					this.ExecuteListOperation(OperationStatus.VIEW);
				}
			}
			else if (this.View is IBillView)
			{
				object pKValue = this.BillView.Model.GetPKValue();
				IOperationResult validateResult = BusinessDataServiceHelper.Validate(this.View.Context, this.View.BillBusinessInfo, new object[]
				{
					pKValue
				}, base.FormOperation.Operation, Enum_TimingPoint.Check, null);
				if (!validateResult.IsSuccess)
				{
					return validateResult;
				}
				// Network control results already held by the view are reused; otherwise a new
				// start is attempted. An empty or null start result goes straight to edit status.
				if (this.BillView.NetworkCtrlResults != null && this.BillView.NetworkCtrlResults.Count > 0)
				{
					this.DealStartSuccess(this.BillView.NetworkCtrlResults);
				}
				else
				{
					List<NetworkCtrlResult> list = this.DoStartNetworkCtrl();
					if (list != null && list.Count > 0)
					{
						this.DealStartSuccess(list);
					}
					else
					{
						this.BillView.OpenParameter.Status = OperationStatus.EDIT;
						((IDynamicFormViewService)this.BillView).LoadData();
						base.SetFormTitle(base.FormOperation.OperationName);
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Only the first result's StartSuccess and Message are consulted. On success, the results
		/// are stored and the page reloads in edit status with the operation name as its title. On
		/// failure, the status becomes view and the title becomes the localized view caption.
		/// </summary>
		private void DealStartSuccess(List<NetworkCtrlResult> results)
		{
			bool startSuccess = results[0].StartSuccess;
			if (startSuccess)
			{
				this.BillView.NetworkCtrlResults.AddRange(results);
				this.BillView.OpenParameter.Status = OperationStatus.EDIT;
				((IDynamicFormViewService)this.BillView).LoadData();
				base.SetFormTitle(base.FormOperation.OperationName);
				return;
			}
			this.BillView.OpenParameter.Status = OperationStatus.VIEW;
			this.BillView.ShowMessage(results[0].Message, (MessageBoxType)0);
			base.SetFormTitle(new LocaleValue(ResManager.LoadKDString("查看", "002012030003421", SubSystemType.BOS, new object[0]), this.View.Context.UserLocale.LCID));
		}
		/// <summary>
		/// Builds the show parameter for the bill form. The key comes from ListOpenPK, or else the
		/// selected row; with neither, nothing opens.
		/// </summary>
		protected void ExecuteListOperation(OperationStatus editStatus = OperationStatus.EDIT)
		{
			BillShowParameter billShowParameter = new BillShowParameter();
			Form form = ((IListView)this.View).BillBusinessInfo.GetForm();
			billShowParameter.FormId = form.Id;
			base.SetFormOpenStyle(billShowParameter);
			billShowParameter.ParentPageId = this.View.PageId;
			billShowParameter.Status = editStatus;
			object customParameter = this.View.OpenParameter.GetCustomParameter("ListOpenPK", true);
			if (ObjectUtils.IsNullOrEmpty(customParameter))
			{
				if (base.ListView.CurrentSelectedRowInfo == null)
				{
					return;
				}
				billShowParameter.PKey = base.ListView.CurrentSelectedRowInfo.PrimaryKeyValue;
			}
			else
			{
				billShowParameter.PKey = customParameter.ToString();
			}
			string text = string.Empty;
			string currentBillTypeId = string.Empty;
			object customParameter2 = this.View.OpenParameter.GetCustomParameter("BillTypeID");
			// A workflow layout for this key takes priority over every other layout source.
			string workflowLayoutId = this.GetWorkflowLayoutId(billShowParameter.PKey);
			if (!string.IsNullOrWhiteSpace(workflowLayoutId))
			{
				billShowParameter.LayoutId = workflowLayoutId;
			}
			else
			{
				object customParameter3 = this.View.OpenParameter.GetCustomParameter("LayoutId");
				// When BillTypeID is passed, the bill type and layout come from the link row, or
				// else the selected row. If the types match, a non-null LayoutId parameter wins;
				// otherwise the row's layout is used. For example, with parameter "A", a row of
				// type "A" and LayoutId "L1", the layout is "L1"; a row of type "B" gives the
				// row's own layout.
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(customParameter2))
				{
					if (base.ListView.CurrentLinkRow != null)
					{
						currentBillTypeId = base.ListView.CurrentLinkRow.BillTypeID;
						text = base.ListView.CurrentLinkRow.LayoutID;
					}
					else if (base.ListView.CurrentSelectedRowInfo != null)
					{
						currentBillTypeId = base.ListView.CurrentSelectedRowInfo.BillTypeID;
						text = base.ListView.CurrentSelectedRowInfo.LayoutID;
					}
					if (currentBillTypeId == customParameter2.ToString())
					{
						if (customParameter3 != null)
						{
							billShowParameter.LayoutId = customParameter3.ToString();
						}
						else
						{
							billShowParameter.LayoutId = text;
						}
					}
					else
					{
						billShowParameter.LayoutId = text;
					}
				}
				else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(customParameter3))
				{
					billShowParameter.LayoutId = customParameter3.ToString();
				}
				else
				{
					// Without a BillTypeID or LayoutId parameter, the layout falls back to the
					// view's own layout id, then ListOpenLayoutId, then the selected row's layout.
					text = ObjectUtils.Object2String(this.View.OpenParameter.LayoutId);
					if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(text))
					{
						billShowParameter.LayoutId = text;
					}
					else
					{
						billShowParameter.LayoutId = (this.View.OpenParameter.GetCustomParameter("ListOpenLayoutId", true) as string);
						if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(billShowParameter.LayoutId) && base.ListView.CurrentSelectedRowInfo != null)
						{
							billShowParameter.LayoutId = base.ListView.CurrentSelectedRowInfo.LayoutID;
						}
					}
				}
			}
			// ListOpenFormId, or else the selected row's FormID, replaces the business info form
			// id when present.
			string listOpenFormId = this.View.OpenParameter.GetCustomParameter("ListOpenFormId", true) as string;
			if (string.IsNullOrEmpty(listOpenFormId) && base.ListView.CurrentSelectedRowInfo != null)
			{
				listOpenFormId = base.ListView.CurrentSelectedRowInfo.FormID;
			}
			if (!ObjectUtils.IsNullOrEmpty(listOpenFormId))
			{
				billShowParameter.FormId = listOpenFormId;
			}
			// In a tree list, the current group and its parent are passed only when a group is
			// selected.
			if (base.ListView is ITreeListView)
			{
				ITreeListModel treeListModel = (ITreeListModel)base.ListView.Model;
				if (!string.IsNullOrEmpty(treeListModel.CurrGroupId))
				{
					billShowParameter.GroupId = treeListModel.CurrGroupId;
					billShowParameter.ParentId = treeListModel.CurrGroupParentId;
				}
			}
			this.ShowBillEditForm(billShowParameter);
		}
		/// <summary>
		/// Mobile bill views are checked first, then any other mobile view; both only show a
		/// not-supported message. The remaining mobile lists open the bill in edit, using the same
		/// key rules as the desktop list.
		/// </summary>
		private void ExecuteMobileOperation()
		{
			if (this.View is IMobileBillView)
			{
				this.View.ShowMessage("移动单据不支持修改操作。", (MessageBoxType)0);
				return;
			}
			if (this.View is IMobileView)
			{
				this.View.ShowMessage("移动表单不支持修改操作。", (MessageBoxType)0);
				return;
			}
			BillShowParameter billShowParameter = new BillShowParameter();
			Form form = ((IMobileListView)this.View).BusinessInfo.GetForm();
			billShowParameter.FormId = form.Id;
			base.SetFormOpenStyle(billShowParameter);
			billShowParameter.ParentPageId = this.View.PageId;
			billShowParameter.Status = OperationStatus.EDIT;
			object customParameter = this.View.OpenParameter.GetCustomParameter("ListOpenPK", true);
			if (ObjectUtils.IsNullOrEmpty(customParameter))
			{
				if (base.ListView.CurrentSelectedRowInfo == null)
				{
					return;
				}
				billShowParameter.PKey = base.ListView.CurrentSelectedRowInfo.PrimaryKeyValue;
			}
			else
			{
				billShowParameter.PKey = customParameter.ToString();
			}
			this.ShowBillEditForm(billShowParameter);
		}
		/// <summary>
		/// The callback only reacts to JSONObject return data. "refreshgrouptree" and "refresh" are
		/// read through bool.TryParse on their text, so "true" or "True" count as true while "1" or
		/// a missing key count as false.
		/// </summary>
		private void ShowBillEditForm(BillShowParameter param)
		{
			this.View.ShowForm(param, delegate(FormResult result)
			{
				object returnData = result.ReturnData;
				if (returnData is JSONObject)
				{
					JSONObject jSONObject = returnData as JSONObject;
					if (base.ListView is ITreeListView)
					{
						object obj = jSONObject.Get("refreshgrouptree");
						bool flag = false;
						if (obj != null)
						{
							bool.TryParse(obj.ToString(), out flag);
						}
						if (flag)
						{
							((ITreeListView)base.ListView).RefreshTree();
						}
					}
					object refreshValue = jSONObject.Get("refresh");
					bool needRefresh = false;
					if (refreshValue != null)
					{
						bool.TryParse(refreshValue.ToString(), out needRefresh);
					}
					// The list reloads only when asked to and its forbid-refresh parameter is not
					// set. The current operation id is recorded before the refresh.
					if (needRefresh && !ParameterUtils.GetForbidOpRefleshData(base.ListView))
					{
						this.AddCurOperationId();
						base.ListView.Refresh();
					}
				}
			});
		}
		/// <summary>
		/// Returns empty for a blank key or a blank form id. Otherwise it asks the workflow
		/// assignment service for a layout tied to this bill.
		/// </summary>
		private string GetWorkflowLayoutId(string pkid)
		{
			if (string.IsNullOrWhiteSpace(pkid))
			{
				return string.Empty;
			}
			string formId = this.View.OpenParameter.FormId;
			if (string.IsNullOrWhiteSpace(formId))
			{
				return string.Empty;
			}
			return AssignmentServiceHelper.GetWorkflowLayoutId(this.View.Context, formId, pkid);
		}
	}
}
