/*
 * Shows a mobile interaction for an operation result that needs a user decision. It either opens a
 * separate mobile form or, when there is no distinct mobile form, shows a message box built from
 * the result's interaction context. One public entry builds MobileInteractionShowFormArgs from a
 * bill view and its show parameter, taking the operation result from the view's session. The other
 * entry builds the args directly from an operation result. Both pass through the private ShowForm,
 * which lets the caller edit or cancel the args and then opens the mobile form with the result
 * attached. If it cannot, it falls back to DoInteraction and shows an unsupported-interaction
 * message when that declines.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Objects.Mobile;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Reflection;
using System.Web;
using System.Web.UI;

namespace Kingdee.BOS.Mobile.Web.Interaction
{
    public static class MobInteractionHelper
    {
        /// <summary>
        /// 显示交互界面
        /// </summary>
        /// <param name="view"></param>
        /// <param name="billView">当前交互的移动端单据视图（动态表单插件弹出特殊交互时）</param>
        /// <param name="parameter"></param>
        /// <param name="showAction"></param>
        /// <param name="setShowArgsAction"></param>
        public static void ShowForm(IMobileView view, IDynamicFormView billView, DynamicFormShowParameter parameter, Action<FormResult> showAction = null, Action<MobileInteractionShowFormArgs> setShowArgsAction = null)
        {
            // Null inputs return silently: nothing is shown and showAction is never invoked.
            if (view == null || billView == null || parameter == null)
            {
                return;
            }

            // Unlike the other overload, the mobile parameter built here also carries the bill
            // view's PageId.
            var mobileParameter = BuildShowParameter(view, billView, parameter);
            var args = new MobileInteractionShowFormArgs
            {
                BillViewParameter = parameter,
                MobileViewParameter = mobileParameter,
                Action = showAction,
                Cancel = false,
                OperationResult = GetInteractionResult(billView)
            };
            ShowForm(view, args, setShowArgsAction);
        }

        /// <summary>
        /// 显示交互界面
        /// </summary>
        /// <param name="view"></param>
        /// <param name="opResult"></param>
        /// <param name="showAction"></param>
        /// <param name="setShowArgsAction"></param>
        public static void ShowForm(IMobileView view, IOperationResult opResult, Action<FormResult> showAction = null, Action<MobileInteractionShowFormArgs> setShowArgsAction = null)
        {
            // Without an interaction form id there is nothing to show, so the call returns without
            // invoking showAction.
            if (view == null || opResult == null || opResult.InteractionContext == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(opResult.InteractionContext.InteractionFormId))
            {
                return;
            }

            var interactionContext = opResult.InteractionContext;
            var parameter = interactionContext.FormShowParameter;

            var mobileParameter = MobileServiceHelper.ParseToMobileParameter(view, parameter);
            var args = new MobileInteractionShowFormArgs
            {
                BillViewParameter = parameter,
                MobileViewParameter = mobileParameter,
                Action = showAction,
                Cancel = false,
                OperationResult = opResult
            };
            ShowForm(view, args, setShowArgsAction);
        }

        private static void ShowForm(IMobileView view, MobileInteractionShowFormArgs args, Action<MobileInteractionShowFormArgs> setShowArgsAction = null)
        {
            // The caller's hook runs before anything is shown and may change either parameter or
            // the callback, or set Cancel.
            if (setShowArgsAction != null)
            {
                setShowArgsAction(args);
            }

            // When the hook sets Cancel, nothing is shown and showAction is never called.
            if (args.Cancel)
            {
                return;
            }

            var mobileParameter = args.MobileViewParameter;
            var parameter = args.BillViewParameter;
            // A missing mobile parameter, a blank mobile FormId, or one equal to the bill form's
            // FormId is treated as having no separate mobile form, so the interaction falls back
            // to a message box.
            if (mobileParameter == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(mobileParameter.FormId) || mobileParameter.FormId == parameter.FormId)
            {
                if (!DoInteraction(view, args.OperationResult, args.Action))
                {
                    // The message names the bill form's FormId; it is both logged and shown to the
                    // user.
                    var msg = string.Format(ResManager.LoadKDString("存在移动端不支持的交互处理（{0}），请登录示例云平台PC端处理。", "00215432000010516", SubSystemType.MOLBTP), parameter.FormId);
                    LoggerWithContext.Info(view.Context, "Kingdee.BOS.Mobile.Web.Interaction.InteractionHelper", msg);
                    view.ShowMessage(msg);
                }
            }
            else
            {
                // The result is stored only when the key is absent, so a value already placed
                // there is kept; MobileInteractionOperation.GetInteractionContext reads this same
                // key.
                if (!mobileParameter.CustomComplexParams.ContainsKey("_MobileOperationResult_"))
                {
                    mobileParameter.CustomComplexParams.Add("_MobileOperationResult_", args.OperationResult);
                }
                // The wrapping lambda lets a null Action pass through without error when the form
                // closes.
                view.ShowForm(mobileParameter, r => { args.Action?.Invoke(r); });
            }
        }

        private static DynamicFormShowParameter BuildShowParameter(IMobileView view, IDynamicFormView billView, DynamicFormShowParameter showParameter)
        {
            var parameter = MobileServiceHelper.ParseToMobileParameter(view, showParameter);
            // The PageId is added only when the key is absent, so an existing value wins.
            if (!parameter.CustomParams.ContainsKey("_MobileBillViewPageId_"))
            {
                parameter.CustomParams.Add("_MobileBillViewPageId_", billView.PageId);
            }
            return parameter;
        }

        private static IOperationResult GetInteractionResult(IDynamicFormView view)
        {
            object obj;
            // "_OperationResultForShow_" takes precedence; "_OperationResultKey_" is read only
            // when the first lookup yields null.
            view.Session.TryGetValue("_OperationResultForShow_", out obj);
            if (obj == null)
            {
                view.Session.TryGetValue("_OperationResultKey_", out obj);
            }

            // If neither entry holds an IOperationResult, the result is null, and DoInteraction
            // later returns false, which leads to the unsupported-interaction message.
            var result = obj as IOperationResult;
            return result;
        }

        private static bool DoInteraction(IDynamicFormView view, IOperationResult opResult, Action<FormResult> action)
        {
            if (opResult == null)
            {
                return false;
            }

            var interactionContext = opResult.InteractionContext;
            if (interactionContext == null)
            {
                return false;
            }

            var simpleMsg = interactionContext.SimpleMessage;
            // A message box is used only when the context supports mobile and has a non-blank
            // SimpleMessage; otherwise false tells the caller to report the interaction as
            // unsupported.
            var doInteraction = interactionContext.SupportMobile && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(simpleMsg);
            if (!doInteraction)
            {
                return false;
            }

            // A non-interactive context only shows an error titled with the form title and returns
            // true without ever invoking the action.
            if (!interactionContext.IsInteractive)
            {
                view.ShowErrMessage(interactionContext.SimpleMessage, opResult.FormTitle);
                return true;
            }

            // The method returns true at once; the action runs later, inside this callback, after
            // the user answers Yes or No.
            view.ShowMessage(interactionContext.SimpleMessage, MessageBoxOptions.YesNo, r =>
            {
                FormResult formResult;
                // This displayer's model is marked OK by reflection only when the user answered
                // Yes, and returned as the result.
                if (StringUtils.EqualsIgnoreCase(interactionContext.InteractionFormId, "BOS_K3Displayer") && interactionContext.K3DisplayerModel != null)
                {
                    // IsOK is looked up by name on the runtime type of the model.
                    var p = interactionContext.K3DisplayerModel.GetType().GetProperty("IsOK");
                    p.SetValue(interactionContext.K3DisplayerModel, r == MessageBoxResult.Yes, null);

                    formResult = new FormResult(interactionContext.K3DisplayerModel);
                }
                else
                {
                    // The value stored in Option under the interaction form id is passed along
                    // when present, otherwise null; for example, answering No gives
                    // InteractionFormResult(false, value).
                    object dataValue = null;
                    if (interactionContext.Option.ContainsVariable(interactionContext.InteractionFormId))
                    {
                        dataValue = interactionContext.Option.GetVariableValue<object>(interactionContext.InteractionFormId);
                    }
                    formResult = new InteractionFormResult(r == MessageBoxResult.Yes, dataValue);
                }

                action?.Invoke(formResult);
            });

            return true;
        }
    }
}
