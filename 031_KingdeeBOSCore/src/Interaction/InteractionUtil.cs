/*
 * Drives the confirmation step of a form operation on a view. DoInteraction picks one of three
 * prompts: a dialog listing several warnings, a yes/no message box, or a custom form. Each
 * prompt's callback runs RedoOperation. On confirmation, RedoOperation copies interaction flags
 * into the caller's option and sets ignore-warning before it calls the supplied action. The action
 * receives the prompt's FormResult, or null when nothing was shown, and it is called even when the
 * user declines.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Interaction
{
	public static class InteractionUtil
	{
		public static void DoInteraction(this IDynamicFormView view, IInteractionResult result, OperateOption option, Action<FormResult, IInteractionResult, OperateOption> action = null)
		{
			// A null result, a missing context or no interaction flags in the context's option
			// leads to the warning-only path, where a null result goes straight to the action.
			if (result == null || result.InteractionContext == null || (result.InteractionContext != null && OperateOptionExt.GetInteractionFlag(result.InteractionContext.Option).Count <= 0))
			{
				DoValidateInteraction(view, result, option, action);
				return;
			}
			bool flag = false;
			bool wasSuccess = false;
			// Show-message and success are forced false while a prompt is pending. They are
			// restored only on the fall-through path below, where no prompt opens.
			if (result is IOperationResult)
			{
				flag = (result as IOperationResult).IsShowMessage;
				wasSuccess = (result as IOperationResult).IsSuccess;
				(result as IOperationResult).IsShowMessage = false;
				(result as IOperationResult).IsSuccess = false;
			}
			if (result.InteractionContext != null)
			{
				// A form id takes precedence over a simple message.
				if (!string.IsNullOrWhiteSpace(result.InteractionContext.InteractionFormId))
				{
					DoComplextInteraction(view, result, option, action);
					return;
				}
				if (!string.IsNullOrWhiteSpace(result.InteractionContext.SimpleMessage))
				{
					DoSimpleInteraction(view, result, option, action);
					return;
				}
			}
			// When neither a form nor a message is set, the saved flags are restored, the action
			// runs at once with no form result, and the option's interaction dictionary is reset.
			if (result is IOperationResult)
			{
				(result as IOperationResult).IsShowMessage = flag;
				(result as IOperationResult).IsSuccess = wasSuccess;
			}
			action?.Invoke(null, result, option);
			OperateOptionExt.ClearInteractionFlag(option);
		}

		/// <summary>
		/// Returns true for an InteractionFormResult with IsOK, or for a result whose ReturnData is
		/// a K3DisplayerModel with IsOK; null results and null return data give false. For example,
		/// a message box answered No yields InteractionFormResult(false, No), which returns false.
		/// </summary>
		public static bool IsContinue(FormResult formresult)
		{
			if (formresult == null)
			{
				return false;
			}
			if (formresult is InteractionFormResult && (formresult as InteractionFormResult).IsOK)
			{
				return true;
			}
			if (formresult.ReturnData == null)
			{
				return false;
			}
			if (formresult.ReturnData is K3DisplayerModel && (formresult.ReturnData as K3DisplayerModel).IsOK)
			{
				return true;
			}
			return false;
		}

		private static void DoValidateInteraction(IDynamicFormView view, IInteractionResult result, OperateOption option, Action<FormResult, IInteractionResult, OperateOption> action = null)
		{
			if (!(result is IOperationResult operationResult))
			{
				action?.Invoke(null, result, option);
				return;
			}
			string title = ResManager.LoadKDString("提示信息", "002024030025303", SubSystemType.DataEntity);
			K3DisplayerModel k3DisplayerModel = K3DisplayerModel.Create(view.Context, title);
			k3DisplayerModel.LayoutInfo.Appearances[1].Width[view.Context.UserLocale.LCID] = "500";
			int num = 0;
			// Only Warning-level errors are counted and listed; other levels are ignored here.
			foreach (ValidationErrorInfo validationError in operationResult.ValidationErrors)
			{
				if (validationError.Level == ErrorLevel.Warning)
				{
					num++;
					k3DisplayerModel.AddMessage(validationError.Message);
				}
			}
			// Zero or one warning continues without asking. With three warnings, one yes/no dialog
			// lists all three, and IsSuccess and IsShowMessage are set false before it opens.
			if (num <= 1)
			{
				action?.Invoke(null, result, option);
			}
			else
			{
				operationResult.IsShowMessage = false;
				operationResult.IsSuccess = false;
				string value = ResManager.LoadKDString("有多条信息需要您确认，是否继续？", "002024030025304", SubSystemType.DataEntity);
				string yesCaption = ResCacheManager.Yes;
				string noCaption = ResCacheManager.No;
				k3DisplayerModel.Option.SetVariableValue("_FormTitle_", value);
				k3DisplayerModel.OKButton.Visible = true;
				k3DisplayerModel.OKButton.Caption = new LocaleValue(yesCaption);
				k3DisplayerModel.CancelButton.Visible = true;
				k3DisplayerModel.CancelButton.Caption = new LocaleValue(noCaption);
				view.ShowK3Displayer(k3DisplayerModel, delegate(FormResult formResult)
				{
					RedoOperation(formResult, result, option, action);
				}, "BOS_K3Displayer");
			}
		}

		private static void DoSimpleInteraction(IDynamicFormView view, IInteractionResult result, OperateOption option, Action<FormResult, IInteractionResult, OperateOption> action = null)
		{
			if (result != null)
			{
				view.ShowMessage(result.InteractionContext.SimpleMessage, MessageBoxOptions.YesNo, delegate(MessageBoxResult o)
				{
					// Yes maps to IsOK true, and the raw MessageBoxResult is kept as ReturnData.
					InteractionFormResult interactionFormResult = new InteractionFormResult(o == MessageBoxResult.Yes, o);
					OnAfterConfirmOperation(view, interactionFormResult, result);
					RedoOperation(interactionFormResult, result, option, action);
				}, result.FormTitle, MessageBoxType.Notice);
			}
		}

		private static void DoComplextInteraction(IDynamicFormView view, IInteractionResult result, OperateOption option, Action<FormResult, IInteractionResult, OperateOption> action = null)
		{
			if (result != null)
			{
				// The result stays in the view session while the form is open. Each callback fires
				// AfterConfirmOperation before removing it, then redoes the operation.
				view.Session["_OperationResultKey_"] = result;
				if (result.InteractionContext != null && result.InteractionContext.InteractionFormId.EqualsIgnoreCase("BOS_K3Displayer"))
				{
					view.ShowK3Displayer(result.InteractionContext.K3DisplayerModel, delegate(FormResult o)
					{
						OnAfterConfirmOperation(view, o, result);
						view.Session["_OperationResultKey_"] = null;
						view.Session.Remove("_OperationResultKey_");
						RedoOperation(o, result, option, action);
					}, "BOS_K3Displayer");
					return;
				}
				// A missing show parameter is created; its FormId and ParentPageId are always
				// overwritten from the context and the view.
				if (result.InteractionContext.FormShowParameter == null)
				{
					result.InteractionContext.FormShowParameter = new DynamicFormShowParameter();
				}
				result.InteractionContext.FormShowParameter.FormId = result.InteractionContext.InteractionFormId;
				result.InteractionContext.FormShowParameter.ParentPageId = view.PageId;
				view.ShowForm(result.InteractionContext.FormShowParameter, delegate(FormResult o)
				{
					OnAfterConfirmOperation(view, o, result);
					view.Session["_OperationResultKey_"] = null;
					view.Session.Remove("_OperationResultKey_");
					RedoOperation(o, result, option, action);
				});
			}
		}

		/// <summary>
		/// On continue, the context option's flags are merged into option, with context entries
		/// winning for the same sponsor, and warnings are ignored on the rerun. The sponsor's
		/// context gets the form result only if it is an InteractionFormResult; otherwise it gets
		/// null. The action runs whether or not the user confirmed.
		/// </summary>
		public static void RedoOperation(FormResult formResult, IInteractionResult result, OperateOption option, Action<FormResult, IInteractionResult, OperateOption> action)
		{
			if (IsContinue(formResult))
			{
				if (result.InteractionContext != null)
				{
					OperateOptionExt.SetInteractionFlag(option, OperateOptionExt.GetInteractionFlag(result.InteractionContext.Option));
				}
				OperateOptionUtils.SetIgnoreWarning(option, ignoreWarning: true);
				if (!string.IsNullOrWhiteSpace(result.Sponsor))
				{
					RespondDataContext interactionFlag = OperateOptionExt.GetInteractionFlag(option, result.Sponsor);
					interactionFlag.FormResult = (formResult as InteractionFormResult);
				}
			}
			action?.Invoke(formResult, result, option);
		}

		/// <summary>
		/// Fires AfterConfirmOperation through the view's plugin proxy, passing the raw data
		/// entities of the context, or null when there are none.
		/// </summary>
		private static void OnAfterConfirmOperation(IDynamicFormView view, FormResult formResult, IInteractionResult result)
		{
			DynamicFormViewPlugInProxy service = view.GetService<DynamicFormViewPlugInProxy>();
			object[] dataEntities = null;
			if (result.InteractionContext != null && result.InteractionContext.DataEntities != null)
			{
				dataEntities = (from o in result.InteractionContext.DataEntities
				select o.DataEntity).ToArray();
			}
			AfterConfirmOperationEventArgs e = new AfterConfirmOperationEventArgs(dataEntities, formResult, result);
			service.FireAfterConfirmOperation(e);
		}
	}
}
