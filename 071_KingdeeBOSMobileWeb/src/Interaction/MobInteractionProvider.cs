/*
 * Drives a mobile interaction page that shows an operation's prompt and returns the user's choice
 * to the parent form. The constructor builds a MobileInteractionView once from the page's open
 * parameters, filling in the id, page id, default buttons and layout keys.
 * SetMobileInteractionView then sends that view to the client script, or sends an error payload
 * when no view could be built. Client callbacks come in through DoMobileClientRequest, which
 * routes them to delegate properties the caller assigns. Continue, Cancel and Confirm either defer
 * to an IMobileInteractiveOperation created from InteractiveOperationClassName or return a default
 * InteractionFormResult, and then close the view.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Objects.Mobile;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Mobile.Web.Interaction
{
    public class MobInteractionProvider
    {
        /// <summary>
        /// Requires a non-null view, because every later step reads the view's context, open
        /// parameters, model and controls.
        /// </summary>
        public MobInteractionProvider(IMobileView view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            this.View = view;
            this.Context = view.Context;
            this.FieldKey_ApproveUserId = "FApproveMan";
            this.FieldKey_ApproveWord = "FApproveWord";

            // Default operation type, loaded by TypesContainer in Continue, Cancel and Confirm;
            // setting it to blank makes those methods return built-in default results instead.
            this.InteractiveOperationClassName = "Kingdee.BOS.Mobile.Web.Interaction.MobileInteractionOperation,Kingdee.BOS.Mobile.Web";

            // 构造交互
            this.InteractionView = this.BuildInteractionView();
        }

        public IMobileView View
        {
            get;
            set;
        }

        public Context Context
        {
            get;
            set;
        }

        public string InteractiveOperationClassName
        {
            get;
            set;
        }

        /// <summary>
        /// Invoked by DoOperations for the continue button key; when null, that key does nothing.
        /// </summary>
        public Action ContinueAction
        {
            get;
            set;
        }

        public Action CancelAction
        {
            get;
            set;
        }

        public Action ConfirmAction
        {
            get;
            set;
        }

        /// <summary>
        /// Receives the "op" value from a button click routed through DoOperationsAction's event
        /// key; assigning DoOperations here connects clicks to the continue, cancel and confirm
        /// actions.
        /// </summary>
        public Action<string> DoOperationsAction
        {
            get;
            set;
        }

        /// <summary>
        /// Receives the op, id and row values of an entry click, in that order.
        /// </summary>
        public Action<string, string, int> DoEntryOperationsAction
        {
            get;
            set;
        }

        public Action<string, string, int> DoDetailOperationsAction
        {
            get;
            set;
        }

        public string FieldKey_ApproveUserId
        {
            get;
            set;
        }

        public string FieldKey_ApproveWord
        {
            get;
            set;
        }

        /// <summary>
        /// Built only in the constructor; null means no displayable interaction was found, and most
        /// methods then do nothing.
        /// </summary>
        public MobileInteractionView InteractionView
        {
            get;
            private set;
        }
        #region 基本页面处理
        /// <summary>
        /// 加载交互视图模板
        /// </summary>
        public void LoadHtmlTemplate()
        {
            // 加载交互视图模板
            this.View.AddHtmlFragments(
                        "../mobile/template/JdyComponent/kdvue/jdy.interationView.html",
                        string.Empty);
        }

        /// <summary>
        /// 设置移动端交互视图
        /// </summary>
        public void SetMobileInteractionView()
        {
            // No view means the operation needs an interaction the mobile client cannot show, so
            // the client gets an error text keyed by the same id format that a built view would
            // have.
            if (this.InteractionView == null)
            {
                var jsonObject = new JSONObject();
                jsonObject["id"] = this.GetInteractionViewId();
                jsonObject["pageId"] = this.View.PageId;
                jsonObject["errorText"] = ResManager.LoadKDString("存在移动端不支持的交互处理，请登录示例云平台PC端处理。", "00215432000008812", SubSystemType.BOS);

                // 调用移动端错误
                this.View.InvokeMobileClientJsMethod("jdy.interationView.error", jsonObject);
            }
            else
            {
                // 设置标题
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.InteractionView.Title))
                {
                    this.View.SetFormTitle(new LocaleValue(this.InteractionView.Title));
                }

                // 设置审核人字段
                var showApprove = this.InteractionView.Approve != null && this.InteractionView.Approve.Show;
                // The approval area is hidden unless an Approve section exists and its Show flag
                // is set; the inner controls are only adjusted when it is shown.
                this.SetControlVisible(MobInteractionProvider.Layout_Key_Approve, showApprove);
                if (showApprove)
                {
                    // LockUser disables the approver field so that a preset approver cannot be
                    // changed.
                    this.SetControlEnable(this.FieldKey_ApproveUserId, !this.InteractionView.Approve.LockUser);
                    this.SetControlVisible(MobInteractionProvider.Layout_Key_ApproveMan, this.InteractionView.Approve.ShowUser);
                    this.SetControlVisible(MobInteractionProvider.Layout_Key_ApproveWord, this.InteractionView.Approve.ShowWord);
                }

                // Preselects the approver only for a nonzero id: ApproveUserId 1001 writes 1001
                // into the model and refreshes the field, while 0 or a missing Approve leaves the
                // field as it is.
                var approveUserId = this.InteractionView.Approve != null ? this.InteractionView.Approve.ApproveUserId : 0L;
                if (approveUserId != 0L)
                {
                    this.View.Model.SetValue(this.FieldKey_ApproveUserId, approveUserId);
                    this.View.UpdateView(this.FieldKey_ApproveUserId);
                }

                // 调用移动端初始化
                this.View.InvokeMobileClientJsMethod("jdy.interationView.init", this.InteractionView);
            }

            // 设置内容的样式
            var parameter = new JSONObject();
            // This style reset is sent in both branches, so the content layout is restyled even
            // when only the error is shown.
            parameter.Put("key", "FContentLayout");
            this.View.AddAction("resetStyle", parameter);
        }
        #endregion
        #region 数据相关操作
        /// <summary>
        /// 构造移动端交互视图对象
        /// </summary>
        public MobileInteractionView BuildInteractionView()
        {
            // A ready-made view passed by the caller takes precedence; the operation result is
            // only consulted when none is present.
            var interactionView = this.View.OpenParameter.GetCustomParameter("_MobileInteractionViewResult_") as MobileInteractionView;
            if (interactionView == null)
            {
                var operationResult = this.View.OpenParameter.GetCustomParameter("_MobileOperationResult_") as OperationResult;
                if (operationResult == null)
                {
                    return null;
                }

                var interactionContext = operationResult.InteractionContext;
                if (interactionContext == null)
                {
                    return null;
                }

                var tips = interactionContext.SimpleMessage;
                // Both conditions are needed: with SupportMobile true but a whitespace-only
                // message, no view is built and the page shows the error instead.
                var couldInteraction = interactionContext.SupportMobile && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(tips);
                if (!couldInteraction)
                {
                    return null;
                }

                // IsInteractive selects the Interaction level, which later gets Cancel and
                // Continue buttons; otherwise the Message level gets a single Confirm button.
                interactionView = new MobileInteractionView
                {
                    Tips = tips,
                    Level = interactionContext.IsInteractive ? MobileInteractionViewLevel.Interaction : MobileInteractionViewLevel.Message,
                };
            }

            // 设置交互视图的属性
            this.SetInteractionViewPageId(interactionView);
            // Runs after Level is final because the default buttons depend on it; each setter
            // keeps values a ready-made view already carries.
            this.SetInteractionViewOperation(interactionView);
            this.SetInteractionViewLayout(interactionView);

            return interactionView;
        }

        /// <summary>
        /// Fills only blank values, so an Id or PageId supplied by the caller survives.
        /// </summary>
        public void SetInteractionViewPageId(MobileInteractionView view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(view.Id))
            {
                view.Id = this.GetInteractionViewId();
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(view.PageId))
            {
                view.PageId = this.View.PageId;
            }
        }

        /// <summary>
        /// Defaults are added only to an empty list; a view that arrives with any operations keeps
        /// exactly those.
        /// </summary>
        public void SetInteractionViewOperation(MobileInteractionView view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            if (view.Operations == null)
            {
                view.Operations = new List<MobileInteractionViewOperation>();
            }

            // 如果已经存在操作则不再进行处理
            if (view.Operations.Count != 0)
            {
                return;
            }

            // Every level other than Interaction gets the single Confirm button.
            if (view.Level != MobileInteractionViewLevel.Interaction)
            {
                view.Operations.Add(new MobileInteractionViewOperation { Key = MobInteractionProvider.Operation_Key_Confirm, Text = ResManager.LoadKDString("确认", "00215432030045432", SubSystemType.BOS) });
                return;
            }

            // Cancel is added before Continue, so the client receives the buttons in that order.
            view.Operations.Add(new MobileInteractionViewOperation { Key = MobInteractionProvider.Operation_Key_Cancel, Text = ResManager.LoadKDString("取消", "00215432030045433", SubSystemType.BOS) });
            view.Operations.Add(new MobileInteractionViewOperation { Key = MobInteractionProvider.Operation_Key_Continue, Text = ResManager.LoadKDString("继续", "00215432030045434", SubSystemType.BOS) });
        }

        /// <summary>
        /// Replaces only blank layout keys with defaults, so a partially filled layout keeps its
        /// own keys.
        /// </summary>
        public void SetInteractionViewLayout(MobileInteractionView view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            if (view.Layout == null)
            {
                view.Layout = new MobileInteractionViewLayout();
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(view.Layout.Top))
            {
                view.Layout.Top = "FTOPLAYOUT";
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(view.Layout.Bottom))
            {
                view.Layout.Bottom = "FBOTTOMLAYOUT";
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(view.Layout.Content))
            {
                view.Layout.Content = "FCONTENTLAYOUT";
            }
        }

        /// <summary>
        /// Ignores calls whose value is not a JSONObject or when no view exists, so stray client
        /// events are dropped without error.
        /// </summary>
        public void DoMobileClientRequest(string key, object value)
        {
            var parameter = value as JSONObject;
            if (parameter == null)
            {
                return;
            }

            if (this.InteractionView == null)
            {
                return;
            }

            // "op" defaults to an empty string, which matches no button key in DoOperations.
            var op = parameter.GetValue("op", string.Empty);

            // 操作按钮回调
            if (key == this.InteractionView.ClickEventKey && this.DoOperationsAction != null)
            {
                // A key that matches but has no delegate does not return here, so it is still
                // compared with the entry keys below.
                this.DoOperationsAction.Invoke(op);
                return;
            }

            // Absent "row" and "id" values become 0 and an empty string before they are passed to
            // the entry handlers.
            var row = parameter.GetValue("row", 0);
            var id = parameter.GetValue("id", string.Empty);

            // 选项操作
            if (key == this.InteractionView.EntryClickEventKey && this.DoEntryOperationsAction != null)
            {
                this.DoEntryOperationsAction.Invoke(op, id, row);
                return;
            }

            // 详细操作
            if (key == this.InteractionView.EntryDetailClickEventKey && this.DoDetailOperationsAction != null)
            {
                // A key that matches none of the three event keys is ignored.
                this.DoDetailOperationsAction.Invoke(op, id, row);
            }
        }
        /// <summary>
        /// 获取F7控件查询过滤器
        /// </summary>
        /// <param name="fieldKey">字段标识</param>
        /// <param name="row">行号</param>
        public string GetF7SelectFilter(string fieldKey, int row)
        {
            // Returns the configured filter only for the approver field while the approver control
            // is shown; every other field, or a hidden approver, gets an empty filter.
            if (StringUtils.EqualsIgnoreCase(fieldKey, this.FieldKey_ApproveUserId))
            {
                if (this.InteractionView.Approve != null &&
                    this.InteractionView.Approve.Show &&
                    this.InteractionView.Approve.ShowUser)
                {
                    return this.InteractionView.Approve.ApproveUserFilter;
                }
            }

            return string.Empty;
        }
        #endregion


        #region 操作处理
        /// <summary>
        /// 执行基本操作
        /// </summary>
        /// <param name="opKey">操作标识</param>
        public void DoOperations(string opKey)
        {
            // Keys are compared case-insensitively, and each branch returns only when its delegate
            // is set; an unknown key or an unset delegate leaves the page unchanged.
            if (StringUtils.EqualsIgnoreCase(opKey, MobInteractionProvider.Operation_Key_Cancel))
            {
                if (this.CancelAction != null)
                {
                    this.CancelAction();
                    return;
                }
            }

            if (StringUtils.EqualsIgnoreCase(opKey, MobInteractionProvider.Operation_Key_Continue))
            {
                if (this.ContinueAction != null)
                {
                    this.ContinueAction();
                    return;
                }
            }

            if (StringUtils.EqualsIgnoreCase(opKey, MobInteractionProvider.Operation_Key_Confirm))
            {
                if (this.ConfirmAction != null)
                {
                    this.ConfirmAction();
                    return;
                }
            }
        }

        /// <summary>
        /// 动态表单单据交互--继续
        /// </summary>
        public void Continue()
        {
            // Without a view there is nothing to continue, so the page stays open.
            if (this.InteractionView == null)
            {
                return;
            }

            var showApprove = this.InteractionView.Approve != null && this.InteractionView.Approve.Show;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.InteractiveOperationClassName))
            {
                // A new operation instance is created on every call, so it keeps no state between
                // clicks.
                var interactiveOperation = TypesContainer.CreateInstance<IMobileInteractiveOperation>(this.InteractiveOperationClassName);

                MobileInteractionFormResult mobileInteractionResult;
                if (showApprove)
                {
                    var approveUserId = 0L;
                    // The approver field holds a DynamicObject whose "Id" becomes the approver id;
                    // with no approver selected, 0 is passed.
                    var approveUser = this.View.Model.GetValue(this.FieldKey_ApproveUserId) as DynamicObject;
                    if (approveUser != null)
                    {
                        approveUserId = Convert.ToInt64(approveUser["Id"]);
                    }

                    var approveWord = Convert.ToString(this.View.Model.GetValue(this.FieldKey_ApproveWord));
                    mobileInteractionResult = interactiveOperation.Continue(this.View.OpenParameter, approveUserId, approveWord);
                }
                else
                {
                    mobileInteractionResult = interactiveOperation.Continue(this.View.OpenParameter);
                }

                // On success the result's Data is cast to FormResult, handed to the parent and the
                // page closes; on failure the page stays open so the user can correct the input.
                if (mobileInteractionResult.Success)
                {
                    this.View.ReturnToParentWindow((FormResult)mobileInteractionResult.Data);
                    this.View.Close();
                }
                else
                {
                    this.View.ShowErrMessage(mobileInteractionResult.Message);
                }

                return;
            }

            // 需要审核时必须指定交互操作类
            if (showApprove)
            {
                // An approval step cannot be completed by the default result, so with approval
                // shown and no operation class the user sees an error and the page stays open.
                this.View.ShowErrMessage(ResManager.LoadKDString("无法继续下一步操作，请联系系统管理员", "00215432030045579", SubSystemType.BOS));
                return;
            }

            // Default result built with (true, true), unlike the (false, false) result that Cancel
            // and Confirm use.
            var formResult = new InteractionFormResult(true, true);
            this.View.ReturnToParentWindow(formResult);
            this.View.Close();
        }

        /// <summary>
        /// 动态表单单据交互--取消
        /// </summary>
        public void Cancel()
        {
            // Unlike Continue, this does not check InteractionView, so it also works when the
            // error page was shown.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.InteractiveOperationClassName))
            {
                var interactiveOperation = TypesContainer.CreateInstance<IMobileInteractiveOperation>(this.InteractiveOperationClassName);
                var formResult = interactiveOperation.Cancel(this.View.OpenParameter);
                // A null result from the operation still closes the page, only without returning
                // anything to the parent.
                if (formResult != null)
                {
                    this.View.ReturnToParentWindow(formResult);
                }

                this.View.Close();
                return;
            }

            var defaultFormResult = new InteractionFormResult(false, false);
            this.View.ReturnToParentWindow(defaultFormResult);
            this.View.Close();
        }

        /// <summary>
        /// 动态表单单据交互--确认
        /// </summary>
        public void Confirm()
        {
            // Follows the same steps as Cancel, but calls the operation's Confirm method.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.InteractiveOperationClassName))
            {
                var interactiveOperation = TypesContainer.CreateInstance<IMobileInteractiveOperation>(this.InteractiveOperationClassName);
                var formResult = interactiveOperation.Confirm(this.View.OpenParameter);
                if (formResult != null)
                {
                    this.View.ReturnToParentWindow(formResult);
                }

                this.View.Close();
                return;
            }

            var defaultFormResult = new InteractionFormResult(false, false);
            this.View.ReturnToParentWindow(defaultFormResult);
            this.View.Close();
        }
        #endregion


        #region 私有方法
        /// <summary>
        /// Controls absent from the layout are skipped silently, so layouts without the approval
        /// area still work.
        /// </summary>
        private void SetControlVisible(string controlKey, bool visible)
        {
            var control = this.View.GetControl(controlKey);
            if (control != null)
            {
                control.Visible = visible;
            }
        }

        private void SetControlEnable(string controlKey, bool enable)
        {
            var control = this.View.GetControl(controlKey);
            if (control != null)
            {
                control.Enabled = enable;
            }
        }
        /// <summary>
        /// 获取交互视图的标识
        /// </summary>
        private string GetInteractionViewId()
        {
            // Joins the form id with a fixed suffix: a form id "F1" gives
            // "F1_MobileInteractionView".
            return string.Format("{0}_{1}", this.View.BusinessInfo.GetForm().Id, "MobileInteractionView");
        }
        #endregion

        /// <summary>
        /// Button keys used when adding default operations and matched case-insensitively in
        /// DoOperations.
        /// </summary>
        public const string Operation_Key_Cancel = "FBtnCancel";
        public const string Operation_Key_Continue = "FBtnContinue";
        public const string Operation_Key_Confirm = "FBtnConfirm";
        /// <summary>
        /// Layout control keys whose visibility SetMobileInteractionView sets from the Approve
        /// section.
        /// </summary>
        public const string Layout_Key_Approve = "FApproveLayout";
        public const string Layout_Key_ApproveMan = "FApproveManLayout";
        public const string Layout_Key_ApproveWord = "FApproveWordLayout";
    }
}
