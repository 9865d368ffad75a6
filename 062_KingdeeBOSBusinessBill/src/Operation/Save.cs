/*
 * Saves the bill shown in the current view, or disassembles it when the view was opened in
 * disassembly status. Mobile views are only validated, and non-bill models produce no result. A
 * normal save checks the group-parent rule, calls the model's Save, and runs a callback through
 * the interaction step. On success that callback deletes queued attachments, records the saved key
 * in the view's id list and calls AfterSave. AfterSave reads the save-and-new and save-and-submit
 * flags, refreshes view state, and then chains Submit or New.
 */
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;

using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace Kingdee.BOS.Business.Bill.Operation
{
	/// <summary>
	/// 单据保存操作
	/// </summary>
	public class Save : AbstractDynamicFormOperation
	{
		/// <summary>
		/// Filled once by the static constructor with a single form id.
		/// </summary>
		private static List<string> notByIsParentAddControlForms;

		static Save()
		{
			notByIsParentAddControlForms = new List<string>();
			notByIsParentAddControlForms.Add("ORG_Organizations");
		}

		/// <summary>
		/// 创建新的新实例
		/// </summary>
		/// <returns></returns>
		public override IFormOperation GetNewInstance()
		{
			return new Save();
		}

		/// <summary>
		/// 执行操作
		/// </summary>
		/// <returns></returns>
		protected override IOperationResult ExecuteOperation()
		{
			// Mobile views are validated only, and returning null means no operation result is
			// produced for them.
			if (View is IMobileView || View is IMobileListView)
			{
				OperationUtils.MobileOperationValidate(View, base.FormOperation);
				return null;
			}
			if (View.Model is IBillModel)
			{
				return ExecuteBillOperation(Option);
			}
			return null;
		}

		/// <summary>
		/// 处理单个数据的操作
		/// </summary>
		/// <param name="Id">单据的Id</param>
		/// <returns></returns>
		protected override IOperationResult ExecuteSingleOperation(object Id)
		{
			// Sets the ignore-warning flag on the shared Option before running the same bill save
			// path used by ExecuteOperation.
			OperateOptionUtils.SetIgnoreWarning(Option, true);
			return ExecuteBillOperation(Option);
		}

        /// <summary>
        /// Reads the IsParentAdd base-data parameter for the data-center organization. Any
        /// exception is swallowed and leaves obj null, so a missing or unreadable parameter counts
        /// as allowed; only a value that converts to false returns false.
        /// </summary>
        private bool IsAllowAddWhenHasChild()
		{
			object obj = null;
			try
			{
				obj = SystemParameterServiceHelper.GetParamter(View.Context, FormConst.DataCenterOrgID, 0L, "BD_BaseDataParameter", "IsParentAdd", 0L);
			}
			catch
			{
			}
			if (obj == null || Convert.ToBoolean(obj))
			{
				return true;
			}
            return false;
		}

		/// <summary>
		/// Shows a notice and returns false only when the parameter forbids adding under a parent
		/// and the current data object's group has child groups; otherwise it returns true.
		/// </summary>
		private bool CheckGroupField()
		{
			if (IsAllowAddWhenHasChild())
			{
				return true;
			}
			bool hasChildGroup = BusinessDataServiceHelper.IsHaveChildGroup(View.Context, View.BillBusinessInfo, View.Model.DataObject);
			if (hasChildGroup)
			{
				View.ShowErrMessage(string.Format(ResManager.LoadKDString("当前分组下存在子分组，根据基础管理参数的控制，在当前分组下不能新增【{0}】。", "002012030003424", SubSystemType.BASE, new object[0]), View.BillBusinessInfo.GetForm().Name), "", MessageBoxType.Notice);
				return false;
			}
			return true;
		}

		/// <summary>
		/// 单据的操作
		/// </summary>
		/// <returns></returns>
		private IOperationResult ExecuteBillOperation(OperateOption option)
		{
			bool isDisassembly = false;
			IOperationResult result = null;
			// The open status alone picks the branch: DISASSEMBLY goes to the disassembly service,
			// and every other status goes through a normal model save.
			if (View.OpenParameter.Status == OperationStatus.DISASSEMBLY)
			{
				isDisassembly = true;
			}
            
			if (!isDisassembly)
			{
				// 保证已有数据时，状态转换操作是为了反审核，仍然走Update事务
				StatusConvertItem statusConvertItem = base.FormOperation.Parmeter as StatusConvertItem;
				if (statusConvertItem != null)
				{
					var statusField = BillView.BusinessInfo.GetField(statusConvertItem.ConvertStatusKey) as BillStatusField;
					// Equals compares against the string "A", so a status value of any other type
					// never matches and the validate flag stays unchanged.
					if (statusField != null && "A".Equals(base.View.Model.DataObject[statusField.PropertyName]) && !base.View.Model.DataChanged)
					{
						// 更新，避免调起“新增”校验操作
						OperateOptionUtils.SetBOSValidateFlag(Option, false);
					}
				}

				if (!CheckGroupField())
				{
					return null;
				}
				IBillModel model = (IBillModel)View.Model;
				if (option != null)
				{
					// A null option skips recording the operation number, but
					// RegisterWorkFlowParam and Save still receive that null option.
					option.SetVariableValue("OperationNumber", FormOperation.Operation);
				}
				RegisterWorkFlowParam(option);

				result = model.Save(option);

				ReturnOperationResult(result);
				// The callback is handed to the interaction step rather than run inline, so
				// post-save work follows whatever interaction the result triggers.
				base.DoInteraction(result, o =>
				{
					IOperationResult operationResult = o as IOperationResult;
					// A null or failed result stops the callback, so attachment cleanup, id-list
					// updates and AfterSave happen only after a successful save.
					if (operationResult == null || !operationResult.IsSuccess)
					{
						return;
					}
					if (model.AttachmentKeys != null && model.AttachmentKeys.Count > 0)
					{
						AttachmentUitils.DelAttachment(View, model.AttachmentKeys, false);
						model.AttachmentKeys.Clear();
					}
					if (BillView != null)
					{
						object pKValue = ((IBillModel)View.Model).GetPKValue();
						if (pKValue != null)
						{
							// A negative current index means the id list has no position, for
							// example -1 on a fresh bill, so the list is reset before the new key
							// is appended.
							if (BillView.IdList.CurrentIndex < 0)
							{
								BillView.IdList.Reset();
							}
							BillView.IdList.AppendCurrentIndex(pKValue.ToString(), View.BusinessInfo.GetForm().Id);
						}
						this.AfterSave();
					}
				});
			}
			else
			{
				OperationParameter operationParameter = base.FormOperation.Parmeter;
				// Disassembly runs only when the parameter names a non-blank disassembly operation
				// number; otherwise result stays null and the attachment count is not updated.
				if (operationParameter != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(operationParameter.DisassemblyOperationNumber))
				{
					result = BusinessDataServiceHelper.Disassembly(View.Context, View.BillBusinessInfo, View.Model.DataObject, option, operationParameter.DisassemblyOperationNumber);
				}
				ReturnOperationResult(result);
			}

			// Both branches reach this point, so a successful save or disassembly refreshes the
			// attachment count.
			if (result != null && result.IsSuccess)
			{
				OperationUtils.UpdateAttachmentCount(View, option);
			}
			return result;
		}

		/// <summary>
		/// 后续处理状态
		/// </summary>
		private void AfterSave()
		{
			bool saveAndNew = false;
			bool saveAndSubmit = false;
			// Each flag prefers the bill option parameter and falls back to the model's
			// ParameterData only when the option value is null.
			object billOptionParameter = ((BillOpenParameter)View.OpenParameter).GetBillOptionParameter("FSaveAndNew");
			if (billOptionParameter != null)
			{
				saveAndNew = Convert.ToBoolean(billOptionParameter);
			}
			else if (View.Model.ParameterData != null)
			{
				saveAndNew = Convert.ToBoolean(View.Model.ParameterData["FSaveAndNew"]);
			}
			if (saveAndNew)
			{
				// Save-and-new is kept only when the view is in ADDNEW status; saving an edited
				// bill with FSaveAndNew set does not open a new one.
				saveAndNew = (BillView.OpenParameter.Status == OperationStatus.ADDNEW);
			}
			object billOptionParameter2 = ((BillOpenParameter)View.OpenParameter).GetBillOptionParameter("FSaveAndSubmit");
			if (billOptionParameter2 != null)
			{
				saveAndSubmit = Convert.ToBoolean(billOptionParameter2);
			}
			else if (View.Model.ParameterData != null)
			{
				saveAndSubmit = Convert.ToBoolean(View.Model.ParameterData["FSaveAndSubmit"]);
			}
			// State refresh is skipped only for a pure save-and-new. For example, saveAndNew true
			// with saveAndSubmit false jumps straight to New, while both true refreshes first.
			if (!saveAndNew || saveAndSubmit)
			{
				IFormOperation formOperation = null;
				View.TryGetFormOperation(FormOperationEnum.Audit, out formOperation);
				if (formOperation != null)
				{
					// In EDIT status network control is started. A failed start shows its message
					// and drops the view to VIEW, and the result is recorded either way.
					if (View.OpenParameter.Status == OperationStatus.EDIT)
					{
                        NetworkCtrlResult networkCtrlResult = BillView.StartNetworkCtrl();
						if (networkCtrlResult != null)
						{
							if (!networkCtrlResult.StartSuccess)
							{
								BillView.ShowMessage(networkCtrlResult.Message, MessageBoxType.Notice);
								BillView.OpenParameter.Status = OperationStatus.VIEW;
							}
							BillView.NetworkCtrlResults.Add(networkCtrlResult);
						}
					}
					BillView.UpdateViewState();
				}
				// The reload keys start from a copy of ReLoadKeys, add the status key when present
				// and add the bill-number key only if it is not already listed.
				List<string> list = (base.FormOperation.ReLoadKeys == null) ? new List<string>() : new List<string>(base.FormOperation.ReLoadKeys);
				StatusConvertItem statusConvertItem = base.FormOperation.Parmeter as StatusConvertItem;
				if (statusConvertItem != null)
				{
					list.Add(statusConvertItem.ConvertStatusKey);
				}
				Field billNoField = BillView.BillBusinessInfo.GetBillNoField();
				if (billNoField != null && !list.Contains(billNoField.Key))
				{
					list.Add(billNoField.Key);
				}
				if (list.Count > 0)
				{
					BillView.ResetState(list);
				}
			}
			// Submit is invoked before New when both flags are set.
			if (saveAndSubmit)
			{
				((IDynamicFormView)BillView).InvokeFormOperation(FormOperationEnum.Submit);
			}
			if (saveAndNew)
			{
				((IDynamicFormView)BillView).InvokeFormOperation(FormOperationEnum.New);
			}
		}
	}
}
