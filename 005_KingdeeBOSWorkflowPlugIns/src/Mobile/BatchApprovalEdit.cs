/*
 * Runs a mobile batch-approval form for workflow assignments that are grouped into batches. The
 * batch list comes either from a service call on comma-separated assignment ids or from a result
 * object passed in by the caller. The form fills a batch picker with up to ten unhandled batches,
 * a post picker, and a tab menu of approval actions taken from the policy of the current batch's
 * first assignment. A menu click builds the shared ApprovalArg from the current batch and form
 * values and sends one batch approval. On success the batch is marked handled and everything is
 * rebound, which moves to the next batch or opens the to-do list once none remain.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 工作流批量审批界面插件
    /// </summary>
    [Description("工作流批量审批界面插件")]
    public class BatchApprovalEdit : AbstractMobilePlugin
    {
        /// <summary>
        /// 提供当前用户所有批量审核列表
        /// </summary>
        private GetBatchAssignIdsResult _batchAssignResult;

        /// <summary>
        /// 当前批次信息窗口岗位列表
        /// </summary>
        private List<KeyValuePair<int, string>> _posts;

        /// <summary>
        /// 当前批次信息
        /// </summary>
        private BatchAssign _currBatchAssign;
        
        /// <summary>
        /// 提供工作流移动端基础信息
        /// </summary>
        private MobileWFProvider _provider;

        /// <summary>
        /// 当前批次策略信息
        /// </summary>
        private ApprovalAssign _policy;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            if (e.Paramter.GetCustomParameter("AssignIds") != null)
            {
                // The custom parameter is read as a comma-separated id list and handed to the
                // service together with the current user.
                string assignIds = e.Paramter.GetCustomParameter("AssignIds").ToString();
                IList<string> assignIdList = assignIds.Split(',');

                _batchAssignResult = AssignmentServiceHelper.GetBatchAssignIds(this.Context, this.Context.UserId, assignIdList);
            }
            else if(e.Paramter.GetCustomParameter("wfMobBatchAssignList") != null)
            {
                // The "as" cast yields null for any other type, and BindBatchAssignBox then binds
                // nothing.
                _batchAssignResult = e.Paramter.GetCustomParameter("wfMobBatchAssignList") as GetBatchAssignIdsResult;
            }
            // The filter is stored by reference here so that GoToList can pass it back to the
            // to-do list later.
            MobileHelper.GetFilterParameter(ref _filterData, e);

            _provider = new MobileWFProvider(this.Context);
        }
        
        /// <summary>
        /// 创建新的对象后的处理
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            // Order matters: BindBatchAssignBox picks _currBatchAssign, and BindPostBox and
            // CreateResultAction both do nothing while it is null.
            BindBatchAssignBox();
            BindPostBox();
            CreateResultAction();
        }
        
        /// <summary>
        /// 绑定完数据后的处理（该方法主要用于插件中需要根据绑定的数据更新界面元素的情况）
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // Applies the _postVisible flag that BindPostBox computed while the new data was being
            // created.
            if (!_postVisible)
            {
                View.GetControl("FPostLayout").SetCustomPropertyValue("visible", false);
            }
            else
            {
                View.GetControl("FPostLayout").SetCustomPropertyValue("visible", true);
            }
        }

        /// <summary>
        /// 界面值发生改变后触发
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FBatchAssign"))
            {
                // The combo value is the batch's index in the full BatchAssignList, as
                // BindBatchAssignBox writes it, so it can index the list directly.
                int currBatchIndex = Convert.ToInt32(this.Model.GetValue("FBatchAssign"));
                _currBatchAssign = _batchAssignResult.BatchAssignList[currBatchIndex];
                BindPostBox();
                if (!_postVisible)
                {
                    View.GetControl("FPostLayout").SetCustomPropertyValue("visible", false);
                }
                else
                {
                    View.GetControl("FPostLayout").SetCustomPropertyValue("visible", true);
                    // The post combo is refreshed only when the layout is shown.
                    View.UpdateView("FPost");
                }
                CreateResultAction();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FOpinion"))
            {
                DynamicObject _opinion = View.Model.GetValue("FOpinion") as DynamicObject;
                if (_opinion != null)
                {
                    // Copies the third property of the selected opinion object into the comment
                    // field.
                    View.Model.SetValue("FCOMMENT", _opinion[2].ToString());
                }
            }
        }
        
        /// <summary>
        /// 统一按钮事件，批量审批
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Without a policy or current batch there is nothing to approve; the earlier batch's
            // _arg is not sent again.
            if (_policy == null || _currBatchAssign == null)
            {
                return;
            }
            MobileWFProvider provider = new MobileWFProvider(this.Context);
            CreateApprovalArg(e.Key);
            var ops = provider.BatchApproval(_arg);
            // The error branch runs if any single operation fails, and then the current batch
            // stays unhandled.
            if (ops.Any(t => !t.IsSuccess))
            {
                var errMsg = "";
                foreach (var op in ops)
                {
                    // Each operation contributes its own messages joined by ";", and every
                    // operation is appended, including those that succeeded.
                    var opErrMsg = string.Join(";", op.OperateResult.Select(t => t.Message));
                    if (op.InteractionContext != null
                        || op.ValidationErrors.Any(err => err.Level == ErrorLevel.Error))
                    {
                        // An operation that needs user interaction or has an error-level
                        // validation result gets a prompt to handle items one at a time instead of
                        // its raw messages.
                        opErrMsg = ResManager.LoadKDString("存在交互，请逐条处理。", "002406000002487", SubSystemType.WF);
                    }
                    errMsg = errMsg + opErrMsg +";";
                }
                View.ShowErrMessage(errMsg, string.Empty, MessageBoxType.Notice);
            }
            else
            {
                // Marking the batch as handled removes it from the rebuilt picker, and
                // BindBatchAssignBox selects the next unhandled batch or opens the list.
                _currBatchAssign.HadDeal = true;
                BindBatchAssignBox();
                BindPostBox();
                CreateResultAction();
            }
        }
        #region 帮助方法

        /// <summary>
        /// 创建审批参数
        /// </summary>
        /// <param name="actionResult">行为结果ID</param>
        private void CreateApprovalArg(string actionResult)
        {
            // _arg is reused across clicks; ButtonClick sends nothing without a policy or current
            // batch, so these early returns leave it unsent.
            if (_policy == null)
            {
                return;
            }
            // FormId is taken from the policy's object type, so the whole batch is sent under that
            // form.
            _arg.FormId = _policy.ObjectTypeId;
            if (_currBatchAssign == null)
            {
                return;
            }
            // Every assignment in the current batch goes into one request.
            _arg.AssignIds = _currBatchAssign.Assigns.Select(t => t.AssignId).ToList();
            _arg.ActionResult = actionResult;
            // Disposition and PostId are written only when a value exists; otherwise _arg keeps
            // whatever it held before.
            if (Model.GetValue("FComment") != null)
            {
                _arg.Disposition = Model.GetValue("FComment").ToString();
            }
            if (!this.Model.GetValue("FPost").IsNullOrEmptyOrWhiteSpace())
            {
                _arg.PostId = Convert.ToInt32(this.Model.GetValue("FPost"));
            }
        }
        
        /// <summary>
        /// 创建批量审批结果选项
        /// </summary>
        private void CreateResultAction()
        {
            if (_currBatchAssign == null)
            {
                return;
            }
            // All assignment ids of the batch are passed to OpenApprovalItems before the policy is
            // loaded.
            List<string> curAssignIds = _currBatchAssign.Assigns.Select(t => t.AssignId).ToList();
            AssignmentServiceHelper.OpenApprovalItems(this.Context, this.Context.UserId, curAssignIds);
            // The policy comes from the first assignment only, and its actions become the menu for
            // the whole batch.
            _policy = AssignmentServiceHelper.
                GetApprovalAssignByAssignId(this.Context, _currBatchAssign.Assigns[0].AssignId);
            if (_policy != null && _policy.ApprovalAction != null)
            {
                var tabMenus = _policy.ApprovalAction;
                List<BaseTabMenu> menus = new List<BaseTabMenu>();
                foreach (var item in tabMenus)
                {
                    BaseTabMenu m = new BaseTabMenu();
                    m.Id = item.Id;
                    // The action Id serves as both menu id and key, and ButtonClick forwards e.Key
                    // as the approval's ActionResult.
                    m.Key = item.Id;
                    m.Value = item.Name;
                    m.Type = "click";
                    menus.Add(m);
                }
                string menuStr = BaseMenuManager.ParseToString(menus);
                // The serialized menu string replaces the tab menu control's value, so the menu
                // changes whenever the batch changes.
                View.GetControl("FTabMenuField").SetCustomPropertyValue("value", menuStr);
            }
        }

        /// <summary>
        /// 绑定批次选择框
        /// </summary>
        private void BindBatchAssignBox()
        {
            var comboFieldEditor = View.GetControl<ComboFieldEditor>("FBatchAssign");
            List<EnumItem> enumItems = new List<EnumItem>();
            int index = 0;
            // With no result or an empty list, the picker, label and current batch are left
            // untouched.
            if (_batchAssignResult != null && _batchAssignResult.BatchAssignList != null 
                && _batchAssignResult.BatchAssignList.Count > 0)
            {
                foreach (var batchAssign in _batchAssignResult.BatchAssignList)
                {
                    if (!batchAssign.HadDeal)
                    {
                        EnumItem enumItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                        // The value is the index in the full list, not the position in the combo.
                        // For example, if batches 0 and 1 are handled, the first entry gets value
                        // "2".
                        enumItem.Value = _batchAssignResult.BatchAssignList.IndexOf(batchAssign).ToString();
                        enumItem.EnumId = enumItem.Value;
                        enumItem.Caption = new LocaleValue(batchAssign.Description, this.Context.UserLocale.LCID);
                        enumItems.Add(enumItem);
                        index++;
                        // Only unhandled batches count toward the cap. With 12 unhandled batches,
                        // 10 are listed and the label shows "(10)".
                        if (index >= 10) break;
                    }

                }
                comboFieldEditor.SetComboItems(enumItems);
                View.GetControl("FLable").SetCustomPropertyValue("value",
                    ResManager.LoadKDString("待处理任务批次", "002406000003075", SubSystemType.WF) + "(" + enumItems.Count + "):");
                View.UpdateView("FLable");
                // The first unhandled batch is always among the listed ones, since listing starts
                // from the front of the same list.
                _currBatchAssign = _batchAssignResult.BatchAssignList.FirstOrDefault(t => !t.HadDeal);
                if (_currBatchAssign != null)
                {
                    int index2 = _batchAssignResult.BatchAssignList.IndexOf(_currBatchAssign);
                    this.Model.SetValue("FBatchAssign", index2);
                    View.UpdateView("FBatchAssign");
                }
                else
                {
                    // With every batch handled, the form opens the to-do list using the filter
                    // captured in OnInitialize.
                    GoToList();
                }
            }
        }
        
        /// <summary>
        /// 绑定岗位选择框
        /// </summary>
        private void BindPostBox()
        {
            if (_currBatchAssign == null)
            {
                return;
            }
            var comboFieldEditor = View.GetControl<ComboFieldEditor>("FPost");
            List<EnumItem> enumItems = new List<EnumItem>();
            // The process and the post-display setting are both resolved from the batch's first
            // assignment.
            Process process = AssignmentServiceHelper.GetProcessByAssginId(View.Context,
                _currBatchAssign.Assigns[0].AssignId);
            //是否有岗位关系配置
            var b = MobileWFProvider.HasPostRelation(null, process);
            //在流程中心设置是否显示审批岗位
            var b2 = WorkflowParticipantServiceHelper.IsShowApprovalPostSelect(View.Context, _currBatchAssign.Assigns[0].AssignId);
            _posts = _provider.GetPostList(_currBatchAssign.Assigns[0].AssignId);
            // The post picker is shown only if there are at least two posts, the process has a
            // post relation, and the participant setting allows post selection.
            if (_posts != null && _posts.Count > 1 && b && b2)
            {
                _postVisible = true;
            }
            else
            {
                _postVisible = false;
            }

            // When no posts come back, the combo items and the FPost value are left as they were.
            if (_posts != null && _posts.Count > 0)
            {
                foreach (var item in _posts)
                {
                    EnumItem enumItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                    enumItem.EnumId = item.Key.ToString();
                    enumItem.Value = item.Key.ToString();
                    enumItem.Caption = new LocaleValue(item.Value);
                    enumItems.Add(enumItem);
                }
                comboFieldEditor.SetComboItems(enumItems);
                if (_posts.Count > 0)
                {
                    // The first post is preselected, and CreateApprovalArg sends it as PostId
                    // unless the user changes it.
                    Model.SetValue("FPost", _posts[0].Key);
                }
            }
        }
        
        /// <summary>
        /// 跳转到列表
        /// </summary>
        private void GoToList()
        {
            // Opens the mobile workflow to-do list form.
            var showFormParameter = new MobileListShowParameter
            {
                FormId = "MOB_WFTodoList"
            };
            MobileHelper.SetFilterParameter(_filterData, showFormParameter);
            View.ShowForm(showFormParameter);
        }
        
        /// <summary>
        /// 岗位选择框是否显示
        /// </summary>
        private bool _postVisible = true;

        /// <summary>
        /// 审批参数
        /// </summary>
        private ApprovalArg _arg = new ApprovalArg();

        /// <summary>
        /// 过滤查询条件
        /// </summary>
        private FilterData _filterData = new FilterData();

        #endregion
    }
}
