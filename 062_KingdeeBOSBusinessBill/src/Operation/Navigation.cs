/*
 * Moves a bill view to another record in its ID list and then refreshes or reopens the form for
 * that record. NavigationCheckAndPermissionAuth checks unsaved changes, the list position and the
 * target key. It then runs permission checks, commits network control, loads the target record and
 * adjusts the operation status. NavigationToBillForm reads the loaded model and either opens a new
 * floating form or resets and redraws the current view, so it is meant to run after a successful
 * check. Subclasses supply the target key by overriding GetPKValue, and two custom open parameters
 * are read lazily and cached per instance.
 */
using System;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Business.Bill.Operation
{
	/// <summary>
	/// 单据导航
	/// </summary>
	public class Navigation : AbstractDynamicFormOperationExt
	{
		/// <summary>
		/// 是否是单据列表打开
		/// </summary>
		private bool? _isListOpenBillStatus = null;

		/// <summary>
		/// 启用单据状态
		/// </summary>
		private bool? _isEnableBillStatus = null;

		/// <summary>
		/// 是否是单据列表打开(默认false)
		/// 单据列表打开单据是没有指定单据状态的，需要根据下一个单据的单据状态进行联动。
		/// </summary>
		private bool IsListOpenBillStatus
		{
			get
			{
				// Reads the parameter only on first access; Convert.ToBoolean turns a missing
				// (null) parameter into false.
				if (!_isListOpenBillStatus.HasValue)
				{
					object customParameter = View.OpenParameter.GetCustomParameter("BOS_IsListOpenBillStatus");
					_isListOpenBillStatus = Convert.ToBoolean(customParameter);

					return _isListOpenBillStatus.Value;
				}

				return _isListOpenBillStatus.Value;
			}
		}

		/// <summary>
		/// 启用单据状态
		/// </summary>
		private bool IsEnableBillStatus
		{
			get
			{
				// Same lazy cache as above: a missing parameter gives false and the value is not
				// re-read afterwards.
				if (!_isEnableBillStatus.HasValue)
				{
					object customParameter = View.OpenParameter.GetCustomParameter("BOS_IsEnableBillStatus");
					_isEnableBillStatus = Convert.ToBoolean(customParameter);

					return _isEnableBillStatus.Value;
				}

				return _isEnableBillStatus.Value;
			}
		}

		public override IFormOperation GetNewInstance()
		{
			// A fresh instance per operation, so the cached open-parameter flags never leak
			// between operations.
			return new Navigation() as IFormOperation;
		}

		/// <summary>
		/// 具体导航操作前的检查
		/// </summary>
		protected bool NavigationCheckAndPermissionAuth(string message)
		{
            // Non-bill views skip every check and load, returning true without moving to another
            // record.
            if (!(View is IBillView))
            {
                return true;
            }

            IFormOperation operation = null;
            // The Save operation is only probed for existence: a form without Save never blocks
            // navigation on unsaved changes.
            View.TryGetFormOperation(FormOperationEnum.Save, out operation);

            // 1. 如果导航和单据界面无任何关联关系，将不作用此逻辑
            // 2. 单据界面可以指定在点击上、下一张前允许自动保存,但数据未发生改变时，则不保存,提高上、下一张的性能
            if (View.Model.DataChanged && operation != null)
            {
                // 新增或修改状态下数据有改变，且未设置参数showbeforesave为1时，提示先保存
                if (View.OpenParameter.Status == OperationStatus.ADDNEW || View.OpenParameter.Status == OperationStatus.EDIT)
                {
                    object parameter = View.OpenParameter.GetCustomParameter("showbeforesave");
                    // Only the exact string "1" lets changed data through; null, "0" or any other
                    // value shows the message and refuses.
                    if (parameter == null || parameter.ToString() != "1")
                    {
                        View.ShowMessage(ResManager.LoadKDString("界面数据发生了改变，请先保存！", "002012030003181", SubSystemType.BOS), MessageBoxType.Notice);

                        return false;
                    }
                }
            }

            // A negative index means the view has no position in its ID list, so the caller's
            // message (for example "no more records") is shown instead.
            if (base.BillView.IdList.CurrentIndex < 0)
            {
                BillView.ShowMessage(message, MessageBoxType.Notice);
                return false;
            }

			// 如果当前上（下）一张id等于当前单据界面的id，则不刷新单据界面
			string pkValue = View.OpenParameter.Status == OperationStatus.ADDNEW && this is Previous
								? BillView.IdList.CurrentId.id
								: GetPKValue();
			// Both keys are compared as strings, so a numeric key and its text form match.
			string currPkValue = ObjectUtils.GetString(base.BillView.Model.GetPKValue());
			// An empty key (the base GetPKValue returns "") or the current record's own key means
			// there is nowhere to move.
			if (string.IsNullOrEmpty(pkValue) || pkValue == currPkValue)
			{
				BillView.ShowMessage(message, MessageBoxType.Notice);
				return false;
			}

			//因为同一个界面可以打开多个表单，多个表单使用相同页面，导致导航数据改变，此处需要处理。
			if (base.BillView.OpenParameter.IdList != null)
			{
				// Takes the form id from the list entry itself, so a list that mixes form ids
				// loads each record under its own form.
				base.BillView.Model.SetFormIdValue(BillView.OpenParameter.IdList.CurrentId.formid);
			}

			// 增加权限验证
			// 由于FormOperation.FuncPermissionAuth和UserParameterUtils.GetUserOrgId都是根据界面设置验证的
			// 为了兼容单据类型的权限验证机制，切换为应用级再进行权限验证
			// (如：界面设置启用行政组织权限控制，且设置权限对象为创建组织，但是业务数据创建组织为空，则权限验证不通过)
			OperationStatus orginalOS = this.View.OpenParameter.Status;
			// The permission check runs against the initial status; on failure a changed status is
			// restored and checked in its turn, otherwise navigation is refused.
			this.View.OpenParameter.Status = this.View.OpenParameter.InitStatus;
			// If this first check passes, the status stays at InitStatus. Example: a view first
			// opened in VIEW and now in EDIT is navigated in VIEW.
			if (!FuncPermissionAuth(pkValue, false, GetPermissionItemId(), true))
			{
				if (orginalOS != this.View.OpenParameter.Status)
				{
					this.View.OpenParameter.Status = orginalOS;
					// Second attempt with the status the view had before; on failure the status
					// stays at that original value.
					if (!FuncPermissionAuth(pkValue, false, GetPermissionItemId(), true))
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}

			// Bug-120136 EAS中：在“单据列表”界面，单据切换过程中，创建人与当前登录人不匹配的单据，导航不会提示；
			// 在常规电子表单标准里面有控制不能鼠标滚轮切换，但对于列表切换，需要对当前用户修改权限进行控制 
			if (!CommonUtils.DoAuthIsSameModifyMaker(
				View.Context, View.BusinessInfo, pkValue, BillView.Model.GlobalParameter))
			{
				// Not being the creator downgrades to VIEW and warns, but navigation still
				// continues.
				this.View.OpenParameter.Status = OperationStatus.VIEW;
				this.View.ShowMessage(ResManager.LoadKDString("当前用户不是创建人，不允许修改该单据。", "002130030024737", SubSystemType.BOS), MessageBoxType.Notice);
			}

			//如果是修改界面，则先提交网络控制
			//这样导航能正确地起网络控制
			//如果是浏览界面，则不提交
			BillView.CommitNetworkCtrl();

			// The open parameter gets the new key before Load, so the parameter and the model
			// point at the same record.
			BillView.OpenParameter.PkValue = pkValue;
            BillView.Model.Load(pkValue);

            //从“移动查主、工作流”打开单据列表，然后切换上下张，单据状态切换不正常，
            //因为没有打开单据界面，这里加上，特殊处理！
            if (this.View.OpenParameter.Status == OperationStatus.EDIT
                && this.IsEnableBillStatus)
            {
                // Runs after Load because it reads the document status of the newly loaded record
                // to choose the status.
                if (this.IsListOpenBillStatus)
                {
                    Form form = this.View.BillBusinessInfo.GetForm();
                    string documentStatus = ObjectUtils.GetString(this.View.Model.GetValue(form.DocumentStatusFieldKey));
                    this.View.OpenParameter.Status = SystemParameterServiceHelper.GetOperStatusByDocStatus(this.View.Context, documentStatus);
                }
                else
                {
                    // Outside the list-opened case, a configuration switch forces view mode on
                    // each navigated record.
                    if (KDConfiguration.Current.IsOpenBillByViewOperation)
                    {
                        this.View.OpenParameter.Status = OperationStatus.VIEW;
                    }
                }
            }

            // Network control was committed before the load and is restarted only in EDIT, so a
            // VIEW record holds none.
            if (BillView.OpenParameter.Status == OperationStatus.EDIT)
				BillView.StartNetworkCtrl();

			// True tells the caller to continue, normally with NavigationToBillForm.
			return true;
		}

		/// <summary>
		/// 跳转至单据界面
		/// </summary>
		protected void NavigationToBillForm()
		{
			// Without a bill view there is no form to reset or replace.
			if (base.BillView == null)
			{
				return;
			}

			//单据界面的参数
			BillView.OpenParameter.PkValue = BillView.Model.GetPKValue();
			//列表/插件所在的FormId
			string formId = BillView.OpenParameter.FormId;
			//单据模板的id
			string templateFormId = ObjectUtils.Object2String(BillView.OpenParameter.LayoutId);
			//单据模型的FormId
			string modelFormIdValue = base.BillView.Model.GetFormIdValue();
            string pKValue = BillView.OpenParameter.PkValue.ToString();
            // A workflow layout assigned to this record takes priority over the layout stored in
            // the model.
            string workflowLayoutId = AssignmentServiceHelper.GetWorkflowLayoutId(View.Context, formId, pKValue);
            string modelLayoutIdValue = string.IsNullOrWhiteSpace(workflowLayoutId) ? base.BillView.Model.GetLayoutIdValue() : workflowLayoutId;
			// A LayoutId custom parameter on the parent view overrides both the model layout and
			// the workflow layout.
			object customTemplateFormIdValue = ((IDynamicFormView)BillView).ParentFormView.OpenParameter.GetCustomParameter("LayoutId");

			// An empty model form id skips all layout decisions and only resets and redraws the
			// view.
			if (!string.IsNullOrWhiteSpace(modelFormIdValue))
			{
				//如果是列表打开的新单据界面则进行判断
				//对于列表打开的新单据界面,也需要自动跳转,以便支持报表打开单据的高级特性
				//首先判断报表和单据是否属于同一单据类型,如均不属于则进行自动跳转
				//其次判断模板id,如模板id不同则跳转
				//最后和之前的模板对比，如不同则跳转
				//实际场景有有些场景下给定默认模板，而不是单据模板贮存的，则仍需进行跳转
				bool needJump = true;

				//如果是由报表打开的，则判断一下参数:customTemplateFormIdValue
				if (formId == modelFormIdValue)
				{
					//如果是报表打开，而且报表知道应该打开哪张单据
					//那么直接跳转就可以
					if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(customTemplateFormIdValue))
					{
						// The same form with a layout chosen by the parent: the layout is switched
						// in place instead of opening a new form.
						base.BillView.LayoutInfo.Id = customTemplateFormIdValue.ToString();
						needJump = false;
					}
					//模板主键相同且工作流表单Id为空
					else if (templateFormId.Equals(BillView.LayoutInfo.Id) && string.IsNullOrWhiteSpace(modelLayoutIdValue))
					{
						// The template already matches the current layout and no model layout is
						// set, so the current layout is kept.
						needJump = false;
					}
					else if (templateFormId.Equals(modelLayoutIdValue))
					{
						needJump = false;
					}
				}

				// Still true when the view's form id differs from the model's or no layout
				// condition matched. Example: view form A with model form B opens a floating B
				// form.
				if (needJump)
				{
					// The current view releases its network control before the new form takes over
					// the record.
					BillView.CommitNetworkCtrl();
					BillShowParameter billShowParameter = new BillShowParameter();
					billShowParameter.OpenStyle.ShowType = ShowType.Floating;
					billShowParameter.FormId = modelFormIdValue;
                    billShowParameter.LayoutId = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(customTemplateFormIdValue) ? customTemplateFormIdValue.ToString() : modelLayoutIdValue;
                    billShowParameter.Status = View.OpenParameter.Status;
					billShowParameter.PKey = BillView.OpenParameter.PkValue.ToString();
					billShowParameter.ParentPageId = BillView.OpenParameter.ParentPageId;
					// Status, key and parent page carry over, so the new form shows the same
					// record in the same mode.
					this.View.ShowForm(billShowParameter);
				}
				else
				{
					((IDynamicFormView)BillView).AddAction("Reset", null);
					// The title is set from the status, which the check may have changed to VIEW
					// or one derived from the document status.
					base.SetFormTitleByOperationStatus(View.OpenParameter.Status);
					((IDynamicFormView)BillView).UpdateView();
				}
			}
			else
			{
				((IDynamicFormView)BillView).AddAction("Reset", null);
				((IDynamicFormView)BillView).UpdateView();
			}
		}

		/// <summary>
		/// 获取主键ID
		/// </summary>
		/// <returns></returns>
		protected virtual string GetPKValue()
		{
			// The empty string makes the navigation check refuse, so subclasses must override this
			// to name the target record.
			return "";
		}
	}
}
