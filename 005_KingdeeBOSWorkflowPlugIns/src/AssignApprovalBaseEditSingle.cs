/*
 * Handles a single approver's work on a workflow approval item. On initialization it claims the
 * item for the current user's assignment and loads it, and when a policy exists it also loads the
 * form metadata and activity instance. Binding and result-group changes then adjust the
 * reject-return field, the required disposition opinion and the submit button's validation.
 * FillApprovalItem copies the entered result, disposition and opinion back into the loaded item
 * and marks it approved. AfterConfirmOperation relays the confirm event to the bill's own view,
 * and ShowApprovalDealByCilentType can replace this form with one picked by client type and
 * processing rights. GetApprovalInfo must run first, because most other members read
 * _approvalItem, _policy or _formMetaData.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Template.Config;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Linq;
using System.Reflection;


namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 审批处理插件基类-单人审批
    /// </summary>
    public class AssignApprovalBaseEditSingle : AssignApprovalBaseEdit
    {
        /// <summary>
        /// Key of the opinion field; DataChanged clears it on every result change, and
        /// FillApprovalItem reads the chosen opinion back through the OpinionId_Id data-object
        /// entry.
        /// </summary>
        protected const string KEY_OpinionId = "FOpinionId";
        /// <summary>
        /// Key of the reject-return field; whether it is shown depends on the edit status and on
        /// the AllowRejectReturn flag of the selected action.
        /// </summary>
        protected const string KEY_RejectReturn = "FRejectReturn";
        /// <summary>
        /// Custom parameter stored on forms opened by ShowApprovalDealByCilentType; when it is
        /// present that method returns false, so a switched form does not switch again.
        /// </summary>
        private  const string ISWFCHANGEFORM = "__Is_Wf_Change_Form__";
        #region Property/Filed

        /// <summary>
        /// Id returned by OpenApprovalItem in GetApprovalInfo, then used to load _approvalItem.
        /// </summary>
        protected string _approvalItemId;

        /// <summary>
        /// Item being processed; most readers check it for null, but FillApprovalItem assumes it
        /// was loaded.
        /// </summary>
        protected ApprovalItem _approvalItem;

        /// <summary>
        /// Status read once at initialization; VIEW tells OpenApprovalItem the item is only being
        /// viewed.
        /// </summary>
        protected OperationStatus _formStatus;

        /// <summary>
        /// Set only when _policy is non-null; GetBillTypeId depends on it having been loaded.
        /// </summary>
        protected FormMetadata _formMetaData;

        /// <summary>
        /// Set together with _formMetaData, and only when a policy exists.
        /// </summary>
        protected Kingdee.BOS.Workflow.Interface.ObjectActivityInstance _activityInstance;

        /// <summary>
        /// Page id of a bill shown in a panel; when non-empty, the bill view is found by this id
        /// instead of through the parent form view.
        /// </summary>
        protected string _billPageId;

        #endregion

        #region Event
        /// <summary>
        /// 获取审批信息，审批数据
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // Base initialization runs first, because GetApprovalInfo reads _currentAssignId and
            // _policy and does not set them itself.
            base.OnInitialize(e);
            GetApprovalInfo(e);
        }

        public override void AfterBindData(EventArgs e)
        {
            // Base binding runs before the field styles are changed, so these settings take effect
            // last.
            base.AfterBindData(e);
            // In edit status the reject-return field is shown and enabled; otherwise it is hidden
            // and disabled.
            View.StyleManager.SetVisible(KEY_RejectReturn, "", GetParameterOperationStatus(View) == OperationStatus.EDIT);
            View.StyleManager.SetEnabled(KEY_RejectReturn, "", GetParameterOperationStatus(View) == OperationStatus.EDIT);
            // 设置处理人保存按钮
            SetBarItemValidationProperty();
            // 设置审批意见必填
            SetOpinionMustInput();
            // 如果结果是退回，特殊处理状态
            if (GetAllowRejectReturn())
            {
                // An action that allows reject-return shows the field even outside edit status,
                // but the enabled state set above still applies, so in view status it is shown
                // read-only.
                View.StyleManager.SetVisible(KEY_RejectReturn, "", true);
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Choosing another result changes which opinions match the filter and which
            // disposition is required, so both are recalculated here.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, KEY_AssignResultGroup))
            {
                // Clears the opinion, because GetOpinionFilter narrows opinions by the result's
                // approval type and a previous choice may no longer fit.
                View.Model.SetValue(KEY_OpinionId, "");
                // 设置审批意见必填
                SetOpinionMustInput();
                // Edit status keeps the field visible even when the chosen action does not allow
                // reject-return.
                if (GetAllowRejectReturn() || GetParameterOperationStatus(View) == OperationStatus.EDIT)
                {
                    View.StyleManager.SetVisible(KEY_RejectReturn, "", true);
                }
                else
                {
                    View.StyleManager.SetVisible(KEY_RejectReturn, "", false);
                    // When the field is hidden it is reset to its metadata default, so a value
                    // picked under an earlier result is not carried along.
                    var rejectReturnValue1 = Model.BusinessInfo.GetField(KEY_RejectReturn).DefValue;
                    View.Model.SetValue(KEY_RejectReturn, rejectReturnValue1);
                }
            }
            // Any change to the field named by ActionResultButton recomputes the submit-button
            // validation.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, ActionResultButton))
            {
                // 修改审批结果,设置处理人bar项状态
                SetBarItemValidationProperty();
            }
        }

        public override void AfterConfirmOperation(AfterConfirmOperationEventArgs e)
        {
            // If any link from the event to its interaction option is missing, nothing is relayed.
            if (e == null || e.InteractionResult == null
                   || e.InteractionResult.InteractionContext == null
                   || e.InteractionResult.InteractionContext.Option == null)
            {
                return;
            }
            #region 从环节走流程触发的当前插件，需要执行父窗口的插件
            //检查是否需要执行环节的审核后插件
            object completed = e.InteractionResult.InteractionContext.Option.GetVariableValue<object>("_WfEnableAfterConfirmOperation_", false);
            // Only a flag equal to boolean true continues; false or any other value stops here.
            if (!completed.Equals(true))
            {
                return;
            }
            // Works out which view hosts the bill; if neither case applies, view stays null and
            // the method returns.
            IDynamicFormView view = null;
            //判断是独立页面还是面板中的页面
            if (!this._billPageId.IsNullOrEmpty())
            {
                // 面板
                view = this.View.GetView(this._billPageId);
            }
            else if (View.UserParameterKey.EqualsIgnoreCase("AF_BillAssignment")) //处理中心的情况
            {
                // In the processing center the bill is this form's parent view.
                view = View.ParentFormView;
            }

            if (view == null)
            {
                return;
            }
            // Without a plug-in proxy on the target view there is nothing to relay to.
            var dynamicFormViewPlugInProxy = view.GetService<DynamicFormViewPlugInProxy>();
            if (dynamicFormViewPlugInProxy == null)
            {
                return;
            }
            // If the event carries no data entities, the policy's key value is passed as the
            // single entity.
            var dataEntities = e.DataEntities ?? (new object[] {this._policy.KeyValue});
            // If the event carries no operation, the target bill form's Audit operation is used.
            var formOperation = e.formOperation ?? view.BusinessInfo?.GetForm()?.GetOperation("Audit");
            dynamicFormViewPlugInProxy.FireAfterConfirmOperation(new AfterConfirmOperationEventArgs(
                dataEntities,
                e.FormResult,
                e.InteractionResult,
                 formOperation));
            if (view != null)
            {
                // Sends the target view's form actions back through this view, as
                // SetBarItemValidationProperty does for the process control.
                View.SendDynamicFormAction(view);
            }
            #endregion

        }
        #endregion

        #region 初始化方法

        /// <summary>
        /// 获取审批信息，并且判断是否进行了打开
        /// </summary>
        /// <param name="e"></param>
        protected virtual void GetApprovalInfo(InitializeEventArgs e)
        {
            // 获取表单状态
            this._formStatus = GetParameterOperationStatus(View);
            // Also stored as text in _operationStatus.
            this._operationStatus = this._formStatus.ToString();

            // 圈阅不能点击处理
            // 抢单
            this._approvalItemId = AssignmentServiceHelper.OpenApprovalItem(this.Context, this.Context.UserId, this._currentAssignId,
                this._formStatus == OperationStatus.VIEW);
            // The id returned by the open call loads the full item; the open call receives true
            // only in VIEW status.
            this._approvalItem = AssignmentServiceHelper.GetApprovalItemById(this.Context, this._approvalItemId);
            // Without a policy, _formMetaData and _activityInstance stay null.
            if (this._policy != null)
            {
                // Metadata comes from the cache, keyed by the policy's object type id.
                this._formMetaData = FormMetaDataCache.GetCachedFormMetaData(this.Context, this._policy.ObjectTypeId);
                this._activityInstance = AssignmentServiceHelper.ConvertActivityModel(this.Context, this._formMetaData.BusinessInfo, this._policy.ApprovalAssignId,
                    this._approvalItem);
            }
        }
        #endregion
        #region 页面数据操作

        /// <summary>
        /// The caller's flag applies only when the receiver is not an add-sign receiver; an
        /// add-sign receiver always gets the field disabled.
        /// </summary>
        protected void EnableNextActHandler(bool enable)
        {
            // 加签人、圈阅人、待审批，都不可以设置下一环节审批人
            if (this._receiverIsAddsign)
            {
                enable = false;
            }
            View.StyleManager.SetEnabled("FNextActHandler", "", enable);
        }

        #endregion


        #region Common Method

        /// <summary>
        /// 获取审批结果
        /// </summary>
        /// <returns></returns>
        protected string GetAssignResult()
        {
            // Without a view or model the result is an empty string instead of an exception.
            if (View == null || View.Model == null)
            {
                return "";
            }
            // Convert.ToString turns a null value into an empty string.
            return Convert.ToString(View.Model.GetValue(KEY_AssignResultGroup));
        }

        /// <summary>
        /// 获取审批结果的类型
        /// </summary>
        /// <returns></returns>
        protected AssignResultApprovalType GetAssignResultType(Kingdee.BOS.Workflow.Elements.Activity checkStartActivity=null)
        {
            // Delegates to the static overload with the loaded item and the current result.
            return GetAssignResultType(this._approvalItem, GetAssignResult(), checkStartActivity);
        }

        /// <summary>
        /// 获取审批结果是否允许驳回返回
        /// </summary>
        /// <returns></returns>
        protected bool GetAllowRejectReturn()
        {
            // Delegates to the static overload with the loaded item and the current result.
            return GetAllowRejectReturn(this._approvalItem, GetAssignResult());
        }

        /// <summary>
        /// Returns true only when an action whose id matches actionResult exactly (case-sensitive)
        /// has AllowRejectReturn set; a null item, null actions or an unknown id give false.
        /// </summary>
        public static bool GetAllowRejectReturn(ApprovalItem approvalItem,
            string actionResult)
        {
            bool allowRejectReturn = false;

            if (approvalItem != null && approvalItem.Actions != null)
            {
                // FirstOrDefault takes the first action with that id if ids repeat.
                var item = approvalItem.Actions.Where(i => i.Id == actionResult).FirstOrDefault();
                if (item != null && item.AllowRejectReturn)
                    allowRejectReturn = true;
            }

            return allowRejectReturn;
        }

        /// <summary>
        /// Maps the chosen action to its approval type, with Normal for a null item, null actions
        /// or an unknown id.
        /// </summary>
        public static AssignResultApprovalType GetAssignResultType(ApprovalItem approvalItem,
            string actionResult,
            Kingdee.BOS.Workflow.Elements.Activity checkStartActivity = null)
        {
            AssignResultApprovalType assignResultApprovalType = AssignResultApprovalType.Normal;

            if (approvalItem != null && approvalItem.Actions != null)
            {
                var item = approvalItem.Actions.Where(i => i.Id == actionResult).FirstOrDefault();
                // An unmatched id falls back to Normal.
                assignResultApprovalType = item != null ? item.ApprovalType : AssignResultApprovalType.Normal;

                // 拒绝可能变成提交，需要额外判断
                if (assignResultApprovalType == AssignResultApprovalType.REJECTION && checkStartActivity != null)
                {
                    // Example: a REJECTION action with OperationKey "submit" and a start activity
                    // that is not a StartActivity becomes Normal; an ApprovalStartActivity turns
                    // any REJECTION into Normal; without checkStartActivity, REJECTION stays.
                    if (checkStartActivity is Kingdee.BOS.ApprovalFlow.Elements.ApprovalStartActivity
                        || (item != null
                            && string.Equals(item.OperationKey, "Submit", StringComparison.OrdinalIgnoreCase)
                            && !(checkStartActivity is StartActivity)
                           )
                        )
                    {
                        assignResultApprovalType = AssignResultApprovalType.Normal;
                    }
                }
            }

            return assignResultApprovalType;
        }

        /// <summary>
        /// Copies the form's result, disposition and opinion into _approvalItem, marks it approved
        /// and stamps the completion time; _approvalItem must already be loaded.
        /// </summary>
        protected void FillApprovalItem()
        {
            // 需要将领取的内容改掉
            this._approvalItem.ReceiverPostId = this.PostId;
            // 审批结果
            string actionResult = GetAssignResult();
            // The result is stored as the raw option id.
            this._approvalItem.ActionResult = actionResult;

            // 处置信息
            var obj = this.Model.GetValue("FDisposition");
            // A null disposition is stored as an empty string.
            this._approvalItem.Disposition = (obj ?? string.Empty).ToString();

            // 审批意见
            long opinionId = Convert.ToInt64(this.Model.DataObject["OpinionId_Id"]);
            // A missing opinion converts to 0 and is skipped, so the item's existing OpinionId
            // remains.
            if (opinionId > 0)
            {
                this._approvalItem.OpinionId = opinionId;
            }

            // Case-sensitive id match; no match stores a null AssignResult and type Normal.
            var assignResult = this._approvalItem.Actions != null
                ? this._approvalItem.Actions.FirstOrDefault(i => i.Id == actionResult)
                : null;
            AssignResultApprovalType approvalType = assignResult != null
                ? assignResult.ApprovalType
                : AssignResultApprovalType.Normal;

            this._approvalItem.ActionResultType = approvalType;
            this._approvalItem.AssignResult = assignResult;

            // 状态更改为处理完毕
            this._approvalItem.Status = ApprovalItemStatus.APPROVED;
            // Completion time comes from the server's clock through TimeServiceHelper, not from
            // the local machine.
            DateTime lastTime = TimeServiceHelper.GetSystemDateTime(this.Context);
            this._approvalItem.CompletedTime = lastTime;
        }

        /// <summary>
        /// 审批结果修改后，需要改变处理人引用按钮的校验属性值
        /// </summary>
        private void SetBarItemValidationProperty()
        {
            // The button update only applies when this form is hosted in a parent form.
            if (View.ParentFormView == null)
            {
                return;
            }

            // A null result becomes an empty string, which normally matches no policy action.
            string actionResult = (this.Model.GetValue(ActionResultButton) ?? "").ToString();
            // 获取当前处理结果选中的option配置项目
            var approvalAssignResult = _policy.ApprovalAction.FirstOrDefault(r => r.Id == actionResult);
            // A result not found in the policy's actions leaves the buttons unchanged.
            if (approvalAssignResult == null)
            {
                return;
            }
            // Validation is on only when bSave is 0; for example bSave 1 gives false.
            bool validation = approvalAssignResult.bSave == 0;

            // 获取 流程控件的id（保存）
            string[] frameFormIds = { "WF_ApprovalProcess", "WF_ApprovalProcessH5" };
            // Takes the first child page of the parent whose form id matches one of the two
            // process forms, ignoring case.
            var frameFormId = View.ParentFormView.GetChildenPageIds()
                .Select(pageId => View.ParentFormView.GetView(pageId))
                .Where(view => view != null
                               && frameFormIds.Any(o =>
                                   StringUtils.EqualsIgnoreCase(o, view.BusinessInfo.GetForm().Id)))
                .FirstOrDefault();

            //获取当前页面和流程控件，包装成list
            new[] { this.View, frameFormId }
                .Where(r => r != null)
                .ToList()
                .ForEach(view =>
                {
                    // 获取当前页面的菜单，设置按钮的校验属性
                    MenuControl currentMenu = view.GetMainMenu() as MenuControl;
                    // FormState is read through reflection with public and non-public flags, then
                    // used to set the tbWFSubmit validation property.
                    var currentFormState = currentMenu.GetType()
                        .GetProperty("FormState", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                        .GetValue(currentMenu, null) as IDynamicFormState;
                    // 保存按钮的校验
                    currentFormState.SetBarItemProperty(string.Empty, "tbWFSubmit", "validation", validation);
                });
            // 如果存在流程菜单，设置流程控件
            // 流控和插件页放在一起的时候
            if (frameFormId != null)
            {
                // Sends the process control's updated button state to the client as well.
                View.SendDynamicFormAction(frameFormId);
            }
        }

        /// <summary>
        /// 获取审批意见过滤条件
        /// </summary>
        /// <returns></returns>
        protected string GetOpinionFilter()
        {
            // Builds a SQL where fragment for the opinion list, limiting opinions by approval
            // type, object type, bill type and privacy.
            string strWhere = String.Empty;
            AssignResultApprovalType assignResultApprovalType = this.GetAssignResultType();
            string billTypeCondtion = string.Empty;
            // Normal results add no type condition; any other type adds its integer value.
            if (assignResultApprovalType != AssignResultApprovalType.Normal)
            {
                strWhere = string.Format(" FApprovalType = '{0}' and ", (int)assignResultApprovalType);
            }
            //过滤审批意见
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this._policy) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(this._policy.ObjectTypeId))
            {
                // Single quotes are doubled before the id is placed inside a quoted literal.
                string objectTypeId = this._policy.ObjectTypeId.Replace("'", "''");
                //处理业务类型
                var billTypeId = this.GetBillTypeId();
                // With a bill type, opinions for that type or for no type (a single space) match;
                // without one, only the no-type opinions match.
                if (!billTypeId.IsNullOrEmptyOrWhiteSpace())
                {
                    billTypeCondtion = String.Format(" FObjectTypeId = '{0}' and (FBillType = '{1}' or FBillType=' ' )", objectTypeId,
                        billTypeId.Replace("'", "''"));
                }
                else
                {
                    billTypeCondtion = String.Format(" FObjectTypeId = '{0}' and  FBillType=' ' ", objectTypeId);
                }
            }
            // 有对象标识+没有单据类型  or fobjdectType=‘ ’ and fbilltype=''
            if (billTypeCondtion.IsNullOrEmptyOrWhiteSpace())
            {
                // Without a policy object type, only opinions whose object type is a single space
                // are offered.
                billTypeCondtion = String.Format(" FObjectTypeId = ' ' ");
            }
            else
            {
                // Example: object "X" and bill type "Y" give " (FObjectTypeId = ' ' or (
                // FObjectTypeId = 'X' and (FBillType = 'Y' or FBillType=' ' )))".
                billTypeCondtion = String.Format(" (FObjectTypeId = ' ' or ({0}))", billTypeCondtion);
            }

            // Public opinions, plus private ones created by the current user, are included.
            strWhere = String.Format("{0}{1} and (FIsPrivate='0' or (FIsPrivate='1' and FCreatorId = {2}))", strWhere, billTypeCondtion, View.Context.UserId);

            return strWhere;
        }

        /// <summary>
        /// Returns the Id of the bill-type value on the bill view, or an empty string when the
        /// view, model, data, field or DynamicObject value is missing.
        /// </summary>
        private string GetBillTypeId()
        {
            string billType = string.Empty;
            //当前页面
            IDynamicFormView view = null;
            if (!string.IsNullOrWhiteSpace(this._billPageId))
            {
                view = this.View.GetView(this._billPageId);
            }
            else
            {
                // Unlike AfterConfirmOperation, any parent view is taken here, not only the
                // processing center's.
                view = View.ParentFormView;
            }
            if (view == null || view.Model == null || view.Model.DataObject == null)
            {
                return billType;
            }
            // GetOpinionFilter calls this only when _policy is set, which is also when
            // GetApprovalInfo loads _formMetaData.
            var field = _formMetaData.BusinessInfo.GetBillTypeField();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(field))
            {
                return billType;
            }
            var value = view.Model.GetValue(field.Key);
            if (value != null && value is DynamicObject)
            {
                // Only a DynamicObject value has an Id; any other value leaves the empty string.
                billType = (value as DynamicObject)["Id"].Object2String();
            }
            return billType;
        }


        /// <summary>
        /// Loads the bill form's metadata and menu layout and hands them, with this view's main
        /// menu, to WorkflowPlugInHelper.SetDynamicBarItem; preKey defaults to tbWFSubmit.
        /// </summary>
        protected virtual void SetBillBarMenu(ElementControlCollection ElementControl, string billFormId, string preKey = "tbWFSubmit")
        {
            var menu = View.GetMainMenu() as MenuControl;

            var metaData = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.GetFormMetaData(this.Context, billFormId);
            var appearance = metaData.GetLayoutInfo().GetFormAppearance();

            BarDataManager dataManager = appearance.Menu;
            WorkflowPlugInHelper.SetDynamicBarItem(metaData, menu, ElementControl, dataManager, preKey);
        }
        #endregion



        #region 重构父类方法
        /// <summary>
        /// An approved item shows its recorded result and reject-return value; any other item goes
        /// through the base initialization.
        /// </summary>
        protected override void InitApprovalInfo()
        {
            //如果事项已处理

            if (_approvalItem != null && _approvalItem.Status ==
                Kingdee.BOS.Workflow.Models.EnumStatus.ApprovalItemStatus.APPROVED)
            {
                // With no options or no policy, nothing is preset.
                if (_optionList.IsEmpty() || _policy == null)
                    return;
                // A blank recorded result falls back to the policy's default result.
                string defaultValue = _approvalItem.ActionResult.IsNullOrEmptyOrWhiteSpace() ? _policy.DefaultResult : _approvalItem.ActionResult;
                // Matches on Item2 ignoring case, falling back to the first option; for example,
                // with a blank result and a default absent from the list, option 0 is shown.
                var value = _optionList.FirstOrDefault(item => item.Item2.EqualsIgnoreCase(defaultValue)) ?? _optionList[0];
                this.Model.SetValue(KEY_AssignResultGroup, value.Item2);
                // Tells the client to set the state of the control keyed by the upper-cased Item1
                // to true.
                JSONObject obj = new JSONObject();
                obj.Put("key", value.Item1.ToUpper());
                obj.Put("value", true);
                View.AddAction("UpdateControlStates", obj);
                //处理驳回返回
                this.View.Model.SetValue(KEY_RejectReturn,_approvalItem.RejectReturn);
                this.View.GetControl("FRejectReturn").SetValue(_approvalItem.RejectReturn);
            }
            else
            {
                // Items not yet approved use the base class behaviour.
                base.InitApprovalInfo();
            }

        }
        #endregion


        /// <summary>
        /// 根据客户端类型进行事项处理
        /// </summary>
        /// <param name="assignId"></param>
        /// <param name="approvalItemStatus"></param>
        /// <returns>是否切换了界面</returns>
        protected bool ShowApprovalDealByCilentType(string assignId, ApprovalItemStatus approvalItemStatus)
        {
            // A form already opened by a switch never switches again.
            if (this.View.OpenParameter.GetCustomParameter(ISWFCHANGEFORM) != null)
            {
                return false;
            }
            // A non-null answer means the user may process the assignment, giving EDIT; null gives
            // VIEW. The check uses _currentAssignId, not the assignId argument.
            var result = AssignmentServiceHelper.IsAllowProecss(this.Context, Context.UserId, this._currentAssignId, false);
            OperationStatus billEditStatus = OperationStatus.VIEW;
            if (result == null)
            {
                billEditStatus = OperationStatus.VIEW;
            }
            else
            {
                billEditStatus = OperationStatus.EDIT;
            }

            // The chosen form id depends on client type, edit status and process type.
            DynamicFormShowParameter parameter = this.GetAssignFormParameter(assignId, approvalItemStatus, billEditStatus);
            //添加是否切换页面参数标识
            parameter.CustomComplexParams[ISWFCHANGEFORM] = true;
            var formId = ViewUtils.GetFormId(View);
            // The form is replaced only when both ids are non-empty and differ ignoring case; the
            // same form returns false.
            if (!formId.IsNullOrEmpty() && parameter != null && !parameter.FormId.IsNullOrEmpty() &&
                !formId.EqualsIgnoreCase(parameter.FormId))
            {
                View.ShowForm(parameter);
                return true;
            }
            return false;
        }
        private DynamicFormShowParameter GetAssignFormParameter(string assignId, ApprovalItemStatus approvalItemStatus,
            OperationStatus billEditStatus)
        {
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            // The new form opens in place of the current one.
            parameter.OpenStyle.ShowType = ShowType.InCurrentForm;

            // Mobile clients with the new approval process parameter turned on always get
            // WF_AssignApprovalProcessH5, whatever the edit status; the parameter defaults to
            // false.
            if (this.Context.ClientType == ClientType.Mobile && Kingdee.BOS.Util.ObjectUtils.Object2Bool(Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper.GetParamter(this.Context, 0L, 0L, "WF_SystemParameter", "FIsNewApprovalProcess", 0L), false))
            {
                parameter.FormId = "WF_AssignApprovalProcessH5";
            }
            else if (billEditStatus == OperationStatus.EDIT)
            {
                // In EDIT, approval-flow assignments use the AP forms and all others use the
                // workflow forms.
                var processType = AssignmentServiceHelper.GetProcessTypeByAssginId(this.Context, assignId);
                if (this.Context.ClientType == ClientType.Mobile)
                {
                    parameter.FormId = (processType == ProcessType.Approvalflow) ? "AP_ApprovalAssignHandleH5" : "WF_AssignmentApprovalH5";
                }
                else
                {
                    parameter.FormId = processType == ProcessType.Approvalflow ? "AP_ApprovalAssignHandle" : Kingdee.BOS.Workflow.Model.WFDynamicFormConst.AssignmentApprovalForm;
                }
            }
            else
            {
                // In VIEW, the process form is opened, in its H5 variant on mobile.
                if (this.Context.ClientType == (ClientType.Mobile))
                {
                    parameter.FormId = "WF_ApprovalProcessH5";
                }
                else
                {
                    parameter.FormId = "WF_ApprovalProcess";
                }
            }

            // The same item status text is passed as both Status and AssignStatus.
            parameter.CustomParams.Add("OperationStatus", billEditStatus.ToString());
            parameter.CustomParams.Add("AssignId", assignId);
            parameter.CustomParams.Add("Status", approvalItemStatus.ToString());
            parameter.CustomParams.Add("AssignStatus", approvalItemStatus.ToString());
            return parameter;
        }

        /// <summary>
        /// 设置审批意见必填
        /// </summary>
        protected virtual void SetOpinionMustInput()
        {
            // 已处理的不用设置
            if (_approvalItem == null || _approvalItem.Status == ApprovalItemStatus.APPROVED)
            {
                // Approved items, or an item that is not loaded, keep their disposition settings.
                return;
            }
            string assignResult = GetAssignResult();
            // Matches ignoring case, unlike the exact match in the static helpers.
            var assignActionResult = this._approvalItem.Actions.FirstOrDefault(
                p => p.Id.EqualsIgnoreCase(assignResult));
            if (assignActionResult == null)
            {
                // An unknown result makes the disposition optional.
                View.GetControl("FDisposition").SetCustomPropertyValue("MustInput", false);
                View.UpdateView("FDisposition");
            }
            else
            {
                // The action sets whether a disposition is required, and the disposition is
                // overwritten with the action's default text on each call, replacing anything
                // typed.
                View.GetControl("FDisposition").SetCustomPropertyValue("MustInput", assignActionResult.OpinionMustInput);
                this.Model.SetValue("FDisposition", assignActionResult.OpinionDefaultValue);
                View.UpdateView("FDisposition");
            }
        }
    }
}
