/*
 * Runs a batch approval form for workflow tasks. It takes a list of task batches from the parent
 * view's session, opens the first unhandled batch from the requested index, loads the bills linked
 * to those tasks and shows them in an embedded multi-select bill list. On submit, the rows
 * selected in that list decide which tasks are processed. Bills whose chosen action requires it
 * are saved first. Tasks are then submitted in chunks on a background worker, and interaction
 * prompts and validation warnings go through follow-up dialogs that resubmit the affected tasks.
 * When a batch is done, the form reloads itself with the next unhandled batch or closes, and the
 * current batch's tasks are unlocked through the admin call on reload and on close.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillGlobalParam;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Contracts.Repositories;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.Models.Template.Config;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 任务批量审批
    /// </summary>
    [HotUpdate]
    public class AssignApprovalBatch : AssignApprovalBaseEdit
    {
        #region constants
        /// <summary>
        /// Key of the approval opinion lookup field. BeforeF7Select narrows its lookup with
        /// GetOpinionFilter, and DataChanged clears it whenever the processing result changes,
        /// because the filter depends on that result.
        /// </summary>
        private const string KEY_OpinionId = "FOpinionId";

        /// <summary>
        /// 退回控制按钮
        /// </summary>
        private const string KEY_RejectReturn = "FRejectReturn";

        /// <summary>
        /// Session key on the parent view under which the whole batch list is handed from one page
        /// instance to the next. ReloadThisPage writes it just before reopening the form, and
        /// GetParameter reads it and then removes it.
        /// </summary>
        private const string KEY_SessionBatchAssign = "BatchAssignList";
        /// <summary>
        /// Custom open parameter holding the batch index as a string. GetParameter starts its
        /// search for an unhandled batch at this index, and the combo values and ReloadThisPage use
        /// the same numbering.
        /// </summary>
        private const string KEY_SessionBatchIndex = "BatchIndex";

        /// <summary>
        /// Key of the combo that lists pending batches. Its item values are indexes into
        /// _batchAssignList, so picking an item reloads the page for that batch.
        /// </summary>
        private const string KEY_FBatchAssign = "FBatchAssign";

        #endregion

        #region members

        /// <summary>
        /// Every batch received from the parent. HadDeal marks a finished batch. The list is put
        /// back into the parent session before each reload, so the next instance sees the flags as
        /// they stand at that point.
        /// </summary>
        private List<BatchAssign> _batchAssignList;

        /// <summary>
        /// Batch shown on this page. It stays null when no unhandled batch exists from the
        /// requested index onward. AutoSelectNextBatch trims its Assigns after a successful submit,
        /// and the combo locates it by its position in _batchAssignList.
        /// </summary>
        private BatchAssign _currBatchAssign;
        /// <summary>
        /// 待办
        /// </summary>
        protected List<string> _assignIds;

        /// <summary>
        /// 待办关联单据PK,集合
        /// </summary>
        protected List<string> _pkValues;

        /// <summary>
        /// 所有已成功打开的待办关联单据PK,集合
        /// </summary>
        protected List<string> _selectedPkValues;

        /// <summary>
        /// 单据PK与待办关系集合：Item1单据PK，Item2待办ID
        /// </summary>
        private List<Tuple<string, string>> _pkValueAssigns;

        /// <summary>
        /// 已经处理单据的PK对应的待办ID，集合。
        /// </summary>
        private List<string> _valiedAssignIds;

        /// <summary>
        /// Collects the results of every batch submission made from this form. BeforeClosed returns
        /// it to the parent window.
        /// </summary>
        private IOperationResult allOperationResult = new OperationResult();

        /// <summary>
        /// Lazily cached approval item of the first task. Its action settings (opinion must-input,
        /// default opinion, reject-return, result type) stand for the whole batch.
        /// </summary>
        private ApprovalItem _firstApprovalItem;

        /// <summary>
        /// 单据的业务实体ID
        /// </summary>
        private string _formId;

        /// <summary>
        /// 单据的布局ID
        /// </summary>
        private string _layoutId;
        /// <summary>
        /// Page id of the bill list embedded in FPanelBillList. A new id is made on each
        /// InitBillList so that the previous list can be found and closed. SubmitValidate looks up
        /// this page to read the selected rows.
        /// </summary>
        private string _billListPageId;

        /// <summary>
        /// Maps task id to its loaded bill data object. ShowApprovalBill fills it,
        /// GetDynamicObjValues refreshes it before saving, and SubmitAssignment and
        /// ShowResultMessage read it for ObjData and bill numbers.
        /// </summary>
        private Dictionary<string, DynamicObject> _dicDynaObj;

        /// <summary>
        /// 工作流关联单据数据包信息
        /// </summary>
        private BusinessInfo _billBusinessInfo;

        /// <summary>
        /// 工作流关联单据元数据信息
        /// </summary>
        private FormMetadata _billMetaData;

        /// <summary>
        /// Results of the batch permission check in SubmitValidate. Each entry names a task that
        /// can't be processed; those tasks are dropped from the valid list. ShowResultMessage later
        /// fills in bill numbers for these entries and displays them.
        /// </summary>
        private OperateResultCollection _opCollection;
        #endregion

        #region override

        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            // GetParameter must run before the metadata lookup because it sets _formId. The
            // business info taken here drives bill loading, list filters and bill-number lookups
            // for the rest of the page's life.
            GetParameter();

            _billMetaData = MetaDataServiceHelper.GetFormMetaData(this.View.Context, _formId);
            _billBusinessInfo = _billMetaData.BusinessInfo;
        }

        public override void AfterBindData(EventArgs e)
        {
            // InitPostId reads _policy, so it depends on GetParameter having opened a batch.
            // SetControlsStatus hides the reject-return control, and it is shown again right after
            // only when the first task's selected action allows returning.
            InitPostId();
            base.AfterBindData(e);
            UpdateBatchAssignCombo();
            SetControlsStatus();
            SetOpinionMustInput();
            if (GetAllowRejectReturn())
            {
                // 显示控制
                this.View.StyleManager.SetVisible(KEY_RejectReturn, "", true);
            }
        }

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            // The accumulated results are sent back to the parent first. Unlocking runs only when
            // a batch was actually opened and _assignIds was filled.
            View.ReturnToParentWindow(this.allOperationResult);
            if (!ListUtils.IsEmpty(this._assignIds))
            {
                AssignmentServiceHelper.UnlockAssignmentsByAdmin(this.View.Context, this._assignIds);
            }

            base.BeforeClosed(e);
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // This button opens the full related-bill list in a new main tab. The early return
            // keeps the base class from also handling the click.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbShowBillList"))
            {
                // 查看关联单据列表
                ShowBillList();
                return;
            }

            base.BarItemClick(e);
        }

        /// <summary>
        /// F7选单
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            // The opinion lookup is restricted by result type, bill type and the privacy rule
            // built in GetOpinionFilter.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, KEY_OpinionId))
            {
                ListRegularFilterParameter param = (ListRegularFilterParameter)e.ListFilterParameter;
                param.Filter = this.GetOpinionFilter();
            }
        }

        /// <summary>
        /// 值改变事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            // 切换任务
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, KEY_FBatchAssign))
            {
                // The combo value is a batch index string produced by BuildBatchAssignEnumList.
                // ReloadThisPage replaces this form, so nothing else in this handler runs for that
                // case.
                string batchIndex = Convert.ToString(e.NewValue);
                this.ReloadThisPage(batchIndex);
                return;
            }

            // When the processing result changes, the opinion is cleared, the opinion must-input
            // rule is recomputed, and the reject-return control is toggled. When the control is
            // hidden it is also reset to the field's default value, so a choice made under an
            // earlier result does not remain in the model.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, KEY_AssignResultGroup))
            {
                // 处理结果变更时，选项为空。
                this.View.Model.SetValue(KEY_OpinionId, "");

                // 处理结果变更，审批意见的必填检查也会随之变化
                this.SetOpinionMustInput();

                // 显示允许退回控制
                if (this.GetAllowRejectReturn())
                {
                    // 显示控制
                    this.View.StyleManager.SetVisible(KEY_RejectReturn, "", true);
                }
                else
                {
                    this.View.StyleManager.SetVisible(KEY_RejectReturn, "", false);
                    DefaultValue defaultValue = this.Model.BusinessInfo.GetField(KEY_RejectReturn).DefValue;
                    this.View.Model.SetValue(KEY_RejectReturn, defaultValue);
                }
            }
        }
        #endregion

        #region protected methods

        /// <summary>
        /// 获取处理结果选项
        /// </summary>
        protected string GetAssignResult()
        {
            // Returns an empty string while the view or model isn't available. Convert.ToString
            // also turns a null model value into an empty string, so callers never get null.
            if (this.View == null || this.View.Model == null)
            {
                return "";
            }

            return Convert.ToString(this.View.Model.GetValue(KEY_AssignResultGroup));
        }

        /// <summary>
        /// 设置审批意见的必填项
        /// </summary>
        /// <returns></returns>
        protected virtual void SetOpinionMustInput()
        {
            // Looks up the selected result id among the first task's actions, ignoring case. With
            // no match the opinion field becomes optional. With a match it takes that action's
            // must-input flag and writes its default opinion into the field, replacing whatever
            // text was there, each time this runs.
            ApprovalItem firstApprovalItem = GetFirstApprovalItem();
            if (firstApprovalItem == null)
            {
                return;
            }

            string currentSelectedAssignResult = GetAssignResult();
            var firstAssignResult = firstApprovalItem.Actions.FirstOrDefault(p =>
            {
                return StringUtils.EqualsIgnoreCase(p.Id, currentSelectedAssignResult);
            });

            if (firstAssignResult == null)
            {
                this.View.GetControl("FDisposition").SetCustomPropertyValue("MustInput", false);

                // 刷新视图
                this.View.UpdateView("FDisposition");
                return;
            }

            this.View.GetControl("FDisposition").SetCustomPropertyValue("MustInput", firstAssignResult.OpinionMustInput);
            this.Model.SetValue("FDisposition", firstAssignResult.OpinionDefaultValue);

            // 刷新视图
            this.View.UpdateView("FDisposition");
        }

        protected override void ShowOthers()
        {
            // The result tab is always hidden. The process tab is hidden only when the form was
            // opened with the WF_AssignApprovalBatch user parameter key.
            this.View.GetControl("FTabResult").Visible = false;
            if (StringUtils.EqualsIgnoreCase(this.View.UserParameterKey, "WF_AssignApprovalBatch"))
            {
                this.View.GetControl("FTabProcess").Visible = false;
            }

            base.ShowOthers();
        }

        protected override void ShowApprovalBill()
        {
            // Each pair holds a bill PK and a task id. Every PK is collected for loading, but each
            // task id keeps only the first PK seen for it. For example, pairs (1001,A), (1001,B),
            // (1002,C) map A and B to 1001 and C to 1002.
            this._pkValueAssigns =
                AssignmentServiceHelper.GetBillPKValueByAssignIds(this.View.Context, this._assignIds);

            // 单据PK,集合
            List<string> pkValues = new List<string>();

            // 已存在的单据PK,对应的待办ID也 
            Dictionary<string, string> existPkValues = new Dictionary<string, string>();
            foreach (Tuple<string, string> item in this._pkValueAssigns)
            {
                pkValues.Add(item.Item1);
                if (!existPkValues.ContainsKey(item.Item2))
                {
                    existPkValues[item.Item2] = item.Item1;
                }
            }

            // All bills are loaded in a single call. pkValues may repeat a PK when several tasks
            // share one bill.
            DynamicObject[] dynamicObjects = BusinessDataServiceHelper.Load(View.Context, pkValues.ToArray(), _billBusinessInfo.GetDynamicObjectType());

            DynamicProperty pkField = _billBusinessInfo.GetDynamicObjectType().PrimaryKey;
            // 将单据数据包关联到对应的待办
            foreach (DynamicObject dataObj in dynamicObjects)
            {
                // Each loaded bill is attached to every task mapped to its PK, compared without
                // regard to case. In the example above, A and B get the same data object for 1001.
                // A task whose bill was not returned gets no entry.
                IEnumerable<string> assignIds = existPkValues.Where(p => StringUtils.EqualsIgnoreCase(p.Value, dataObj[pkField].ToString()))
                    .Select(p => p.Key);
                foreach (string assignId in assignIds)
                {
                    this._dicDynaObj[assignId] = dataObj;
                }
            }

            this.InitBillList();
        }

        /// <summary>
        /// 显示关联单据列表
        /// </summary>
        protected virtual void InitBillList(List<string> pkValueList = null)
        {
            // Any earlier embedded list is closed and pushed to the client before a new one is
            // shown. Without this, repeated calls would stack lists in the same panel.
            if (!string.IsNullOrWhiteSpace(this._billListPageId))
            {
                var locatedView = this.View.GetView(this._billListPageId);
                if (locatedView != null)
                {
                    locatedView.Close();
                    this.View.SendDynamicFormAction(locatedView);
                }
            }

            // The parameter is built from GetBillListParameter's filter and then re-targeted. It
            // opens inside FPanelBillList with its menu hidden and multi-select on, and it carries
            // the batch-control flag and, when a policy exists, the first task id.
            this._billListPageId = System.Guid.NewGuid().ToString();
            ListShowParameter param = this.GetBillListParameter(new ListShowParameter(), pkValueList);
            param.PageId = this._billListPageId;
            param.IsShowQuickFilter = false;
            param.OpenStyle.ShowType = ShowType.InContainer;
            param.OpenStyle.TagetKey = "FPanelBillList";
            param.HideListMenu = true;
            param.MultiSelect = true;
            param.CustomParams.Add("WorkflowBatchControlKey", "1");
            if (this._policy != null)
            {
                param.CustomParams.Add("WfFirstAssignId", this._policy.AssignId);
            }

            // 默认选中的行号
            List<int> rows = new List<int>();
            // Builds the string "1,2,...,10000" for the _selectedRows custom parameter. Rows
            // numbered past 10000 are not included in it.
            for (int i = 1; i <= 10000; i++)
            {
                rows.Add(i);
            }

            param.CustomParams.Add("_selectedRows", string.Join(",", rows.ToArray()));

            // 动态加载插件
            AddDynamicListPlugin(param);

            this.View.ShowForm(param);
        }

        /// <summary>
        /// 显示关联单据列表
        /// </summary>
        private void ShowBillList()
        {
            // Opens the related bills for all current tasks, with no PK restriction, using the
            // default ListTrackBillShowParameter in a main new tab.
            ListShowParameter param = this.GetBillListParameter();

            // 动态加载插件
            AddDynamicListPlugin(param);

            this.View.ShowForm(param);
        }

        /// <summary>
        /// 获取关联单据的列表参数
        /// </summary>
        /// <returns></returns>
        private ListShowParameter GetBillListParameter(ListShowParameter inputParameter = null,
            List<string> pkValueList = null)
        {
            // The bill-to-task pairs are fetched once and reused. _pkValues is rebuilt on every
            // call and keeps only PKs found in pkValueList when a list is given.
            if (_pkValueAssigns == null)
            {
                this._pkValueAssigns =
                  AssignmentServiceHelper.GetBillPKValueByAssignIds(this.View.Context, this._assignIds);
            }

            this._pkValues = new List<string>();
            foreach (var item in this._pkValueAssigns)
            {
                // 没有进行pk过滤，或者pk在需要选择的范围内，才加入列表待展示
                if (pkValueList == null || pkValueList.Contains(item.Item1))
                {
                    this._pkValues.Add(item.Item1);
                }
            }

            // Numeric keys give a filter like " pk in (1001,1002) ". String keys are quoted, as in
            // " pk in ('a','b') ". With no PKs left, " 1 = 2 " matches nothing instead of
            // producing an empty in-list.
            string filter = string.Format(" {0} in ({1}) ", this._billBusinessInfo.GetForm().PkFieldName,
                string.Join(",", this._pkValues));

            if (_billBusinessInfo.GetForm().PkFieldType == EnumPkFieldType.STRING)
            {
                filter = string.Format(" {0} in ('{1}') ", this._billBusinessInfo.GetForm().PkFieldName,
                    string.Join("','", this._pkValues));
            }

            if (!this._pkValues.Any())
            {
                filter = " 1 = 2 ";
            }

            // The list's own filter and status filter are not merged in, the status filter always
            // matches, and org isolation is off, so exactly the PK filter decides the rows shown.
            IRegularFilterParameter filterParam = new ListRegularFilterParameter();
            filterParam.Filter = filter;
            filterParam.IsMegerListFilter = false;
            filterParam.StatusFilter = " 1 = 1 ";
            filterParam.IsMegerListStatusFilter = false;
            ListShowParameter param = inputParameter ?? new ListTrackBillShowParameter();
            param.FormId = this._formId;
            param.IsShowFilter = false;
            param.ListFilterParameter = filterParam;
            param.IsIsolationOrg = false;
            param.IsUseDefaultScheme = true;
            param.OpenStyle.ShowType = ShowType.MainNewTabPage;
            return param;
        }

        /// <summary>
        /// 添加单据列表插件
        /// </summary>
        private void AddDynamicListPlugin(DynamicFormShowParameter param)
        {
            // The bill list loads AssignApprovalBatchBillListPlugIn at run time, named by "type
            // full name,assembly name".
            var dynPlugins = param.DynamicPlugins;
            Kingdee.BOS.Core.Metadata.FormElement.PlugIn plugIn = new Kingdee.BOS.Core.Metadata.FormElement.PlugIn();
            plugIn.ClassName = typeof(AssignApprovalBatchBillListPlugIn).FullName + ","
                + typeof(AssignApprovalBatchBillListPlugIn).Assembly.GetName().Name;
            plugIn.IsEnabled = true;
            plugIn.Name = new LocaleValue("AssignApprovalBatchBillListPlugIn");
            plugIn.PlugInType = 0;
            dynPlugins.Add(plugIn);
        }

        /// <summary>
        /// 获取允许退回的状态
        /// </summary>
        private bool GetAllowRejectReturn()
        {
            // 读取第一个待办属性配置
            ApprovalItem firstApprovalItem = this.GetFirstApprovalItem();
            // Combines the first task's approval item with the result currently chosen in the
            // model.
            string assignResultId = Convert.ToString(this.Model.GetValue(KEY_AssignResultGroup));
            return AssignApprovalBaseEditSingle.GetAllowRejectReturn(firstApprovalItem, assignResultId);
        }

        /// <summary>
        /// 获取第一个待办
        /// </summary>
        private ApprovalItem GetFirstApprovalItem(List<string> assignIds = null)
        {
            // Only the first task id is queried. Once an item is cached, later calls return it no
            // matter which assignIds are passed. Returns null when there are no ids or the service
            // returns no items.
            if (this._firstApprovalItem == null)
            {
                if (assignIds == null)
                {
                    assignIds = this._assignIds;
                }

                if (assignIds != null && assignIds.Count > 0)
                {
                    string assignId = assignIds[0];
                    var approvalItems = AssignmentServiceHelper.GetApprovalItemByAssignIds(this.View.Context,
                        this.View.Context.UserId, new List<string>() { assignId });

                    if (approvalItems != null && approvalItems.Count > 0)
                    {
                        this._firstApprovalItem = approvalItems[0];
                    }
                }
            }

            return this._firstApprovalItem;
        }

        protected AssignResultApprovalType GetAssignResultType(List<string> assignIds = null)
        {
            // Defaults to the tasks validated at submit. Returns None when that list is empty or
            // no first approval item is found.
            if (assignIds == null)
            {
                assignIds = this._valiedAssignIds;
            }

            AssignResultApprovalType actionResultType = AssignResultApprovalType.None;
            if (assignIds != null && assignIds.Count > 0)
            {
                // 读取第一个待办属性配置
                ApprovalItem firstApprovalItem = this.GetFirstApprovalItem(assignIds);

                if (firstApprovalItem != null)
                {
                    string assignResultId = Convert.ToString(this.Model.GetValue(KEY_AssignResultGroup));

                    bool isHistory;
                    // The activity definition comes from the first id in the list. It is combined
                    // with the selected result id and the first approval item to produce the
                    // result type.
                    global::Kingdee.BOS.Workflow.Elements.Activity activityDefinition =
                        AssignmentServiceHelper.GetActDefineByAssignId(View.Context, assignIds[0], out isHistory);

                    actionResultType = AssignApprovalBaseEditSingle.GetAssignResultType(firstApprovalItem, assignResultId, activityDefinition);
                }
            }

            return actionResultType;
        }

        #endregion

        #region Submit

        protected override bool SubmitValidate(OperateOption option = null)
        {
            // Maps each selected list row's PK to all tasks linked to that bill, without
            // duplicates. For example, selecting 1001 with pairs (1001,A), (1001,B) gives A and B.
            // If the embedded list isn't found, _valiedAssignIds keeps its previous value.
            IListView listView = this.View.GetView(this._billListPageId) as IListView;
            if (listView != null)
            {
                if (this._pkValueAssigns != null)
                {
                    // 取出当前选中的单据行，先判断一下是否有选中单据
                    List<string> selectedPkValue =
                        listView.SelectedRowsInfo.Select(ri => ri.PrimaryKeyValue).ToList();
                    this._valiedAssignIds = selectedPkValue
                        .SelectMany(pk => this._pkValueAssigns.Where(p => p.Item1 == pk).Select(p => p.Item2))
                        .Distinct().ToList();
                }
                else
                {
                    this._valiedAssignIds = new List<string>();
                }
            }

            if (ListUtils.IsEmpty(this._valiedAssignIds))
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("请至少选择一条待办任务处理", "002406030017287", SubSystemType.WF));
                return false;
            }

            // 判断是否允许处理当前任务
            AssignResultApprovalType actionResultType = this.GetAssignResultType();

            // 过滤明细
            this._opCollection = AssignmentServiceHelper.IsAllowProecssBatch(this.Context, this.Context.UserId, this._valiedAssignIds, actionResultType);
            foreach (var item in this._opCollection)
            {
                if (this._valiedAssignIds.Contains(item.PKValue.ToString()))
                {
                    this._valiedAssignIds.Remove(item.PKValue.ToString());
                }
            }

            if (this._valiedAssignIds.Count == 0)
            {
                // With no task left, a plain "already submitted" warning appears when the view has
                // no grandparent. Otherwise the per-task reasons are shown through
                // ShowResultMessage.
                if (this.View.ParentFormView == null || this.View.ParentFormView.ParentFormView == null)
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("待办任务已提交", "002406030017290", SubSystemType.WF));
                }
                else
                {
                    // 弹出消息处理
                    ShowResultMessage();
                }

                return false;
            }

            // Replaces each cached bill with a freshly loaded copy before deciding which bills to
            // save.
            this.GetDynamicObjValues();

            // 读取单据数据包
            List<DynamicObject> invokeObject = new List<DynamicObject>();

            // 用户选择的处理操作结果
            string actionResult = Convert.ToString(this.Model.GetValue(KEY_AssignResultGroup) ?? ""); // 处理结果;
            var approvalItems = AssignmentServiceHelper.GetApprovalItemByAssignIds(this.View.Context,
                    this.View.Context.UserId,
                    this._valiedAssignIds);

            // A bill is saved only when the chosen action on its task has bSave equal to 0 and a
            // bill was loaded for that task.
            foreach (ApprovalItem approvalItem in approvalItems)
            {
                AssignResultCollection items = approvalItem.Actions;
                if (items.Any(p => p.Id == actionResult && p.bSave == 0))
                {
                    if (this._dicDynaObj.TryGetValue(approvalItem.AssignId, out var dynamicObject))
                    {
                        invokeObject.Add(dynamicObject);
                    }
                }
            }

            if (invokeObject.Count > 0)
            {
                if (option == null)
                {
                    option = OperateOption.Create();
                }

                FormMetadata formMeta;
                // The activity's configured layout id, when GetLayoutId found one, selects the
                // metadata used for the save. Otherwise the form's default metadata is used.
                if (!string.IsNullOrWhiteSpace(_layoutId))
                {
                    formMeta = MetaDataServiceHelper.GetFormMetaData(this.View.Context, this._formId, this._layoutId);
                }
                else
                {
                    formMeta = MetaDataServiceHelper.GetFormMetaData(this.View.Context, this._formId);
                }

                BusinessInfo info = formMeta.BusinessInfo;

                // Sets the _IsWFInvokeFlag_ and Validator_IsAddNumberInfo variables on the save
                // option before saving.
                option.SetVariableValue("_IsWFInvokeFlag_", true);
                option.SetVariableValue("Validator_IsAddNumberInfo", true);

                IOperationResult saveResult = BusinessDataServiceHelper.Save(this.Context, info,
                    invokeObject.ToArray(), option, "");

                // The callback continues the submit. If the save failed only partly and no message
                // is Error-level, the save result is parked in the session for
                // DoFinishBatchSubmit. The PK pairs and valid task ids are narrowed to the bills
                // saved successfully, and SkipSubmitValidate is set before Submit is called.
                var opSucess = WorkflowPlugInHelper.CheckOperationResult(View, saveResult, option, (formresult, opResult, opOption) =>
                {
                    if (!saveResult.IsSuccess)
                    {
                        if (saveResult.OperateResult.Any(r => r.SuccessStatus))
                        {
                            if (saveResult.ValidationErrors.All(r => r.Level != ErrorLevel.Error))
                            {
                                IOperationResult result = opResult as IOperationResult;
                                this.View.Session["SaveResult"] = result;
                                string[] validPkValues = saveResult.OperateResult.Where(r => r.SuccessStatus).Select(r => r.PKValue)
                                    .Where(r => r != null).Select(r => r.ToString()).ToArray();
                                if (validPkValues.Any())
                                {
                                    this._pkValueAssigns = this._pkValueAssigns.Where(r => validPkValues.Contains(r.Item1)).ToList();
                                    this._valiedAssignIds = this._pkValueAssigns.Select(r => r.Item2).ToList();
                                }

                                if (opOption == null)
                                {
                                    opOption = OperateOption.Create();
                                }

                                opOption.SetVariableValue("SkipSubmitValidate", true);
                            }
                        }
                    }

                    this.Submit(opOption);
                });

                // Returns the outcome of CheckOperationResult. When no bill needed saving, the
                // method returns true right away.
                return opSucess;
            }

            // 如果没有满足审核条件的单据，则进入新的校验过程
            return true;
        }


        /// <summary>
        /// 提交任务
        /// </summary>
        protected override void SubmitAssignment(int? postId, OperateOption option = null)
        {
            // Items are re-read for the validated tasks only. Each one is stamped with the chosen
            // result, the opinion, Processing status, server time and its bill data.
            List<ApprovalItem> approvalItems = AssignmentServiceHelper.GetApprovalItemByAssignIds(this.View.Context,
                this.View.Context.UserId,
                this._valiedAssignIds);

            string actionResult = this.Model.GetValue(KEY_AssignResultGroup).ToString();
            object disObj = this.Model.GetValue("FDisposition");
            string disposition = null;
            if (disObj != null)
            {
                disposition = disObj.ToString();
            }

            DateTime systemTime = TimeServiceHelper.GetSystemDateTime(this.Context);
            var datamgr = RepositoryFactory.GetService<IAssignmentRepository>(this.Context);
            foreach (ApprovalItem approvalItem in approvalItems)
            {
                // The receiver's own post for the task is used when it is positive. Otherwise the
                // post passed in is used.
                long receiverPostId = datamgr.GetReceiverPostId(this.Context, approvalItem.ReceiverId, approvalItem.AssignId);
                if (receiverPostId > 0)
                {
                    approvalItem.ReceiverPostId = receiverPostId;
                }
                else
                {
                    approvalItem.ReceiverPostId = postId;
                }
                approvalItem.ActionResult = actionResult;
                approvalItem.Disposition = disposition;
                approvalItem.Status = ApprovalItemStatus.Processing;
                approvalItem.CompletedTime = systemTime;
                approvalItem.ObjData = this._dicDynaObj[approvalItem.AssignId];

                // The result type and AssignResult come from _policy's action list. If no action
                // matches, AssignResult is set to null and ActionResultType stays as loaded.
                AssignResult item = this._policy.ApprovalAction.FirstOrDefault(r => r.Id == actionResult);
                if (item != null)
                {
                    approvalItem.ActionResultType = item.ApprovalType;
                }

                approvalItem.AssignResult = item;
            }

            FormMetadata meta = MetaDataServiceHelper.GetFormMetaData(this.View.Context, this._formId);
            AssignmentContext assignContext = CreateAssignContext(meta.BusinessInfo, approvalItems);
            // The context's RejectReturn flag is set only when the current result allows
            // returning. The batch submit then runs validation and submission for all items.
            if (assignContext is ApprovalAssignmentContext)
            {
                AddRejectReturnInfo(assignContext);
            }

            // 把单据的提交验证，提交操作都放到批量里面处理
            this.DoBatchSubmit(assignContext);

        }

        /// <summary>
        /// Overridable factory for the submit context. The base version returns a plain
        /// AssignmentContext, so the ApprovalAssignmentContext checks elsewhere only pass for a
        /// derived context.
        /// </summary>
        protected virtual AssignmentContext CreateAssignContext(BusinessInfo info, List<ApprovalItem> receiverItems)
        {
            AssignmentContext assignContext = new AssignmentContext()
            {
                ApprovalItems = receiverItems,
                Info = info,
            };

            // 退回控制
            this.AddRejectReturnInfo(assignContext);
            return assignContext;
        }

        private void AddRejectReturnInfo(AssignmentContext assignContext)
        {
            if (this.GetAllowRejectReturn())
            {
                assignContext.RejectReturn = Convert.ToBoolean(this.View.Model.GetValue(KEY_RejectReturn));
            }
        }
        #endregion

        #region 批量处理代码

        /// <summary>
        /// 执行批量提交逻辑
        /// </summary>
        private void DoBatchSubmit(AssignmentContext assignContext, OperateOption option = null)
        {
            // The attachment session id is placed on the shared option. The progress bar opens
            // before the work is queued, and the queued task updates ProcessRateValue in the view
            // session.
            if (option == null)
            {
                option = OperateOption.Create();
            }
            option.SetVariableValue("AttachSessionId", AttachSessionId);//设置附件sessionId
            DynamicFormShowParameter parm = new DynamicFormShowParameter();
            parm.Caption = ResManager.LoadKDString("正在提交任务中...", "002406030033118", SubSystemType.WF);
            parm.HiddenCloseButton = true;
            ViewUtils.ShowProcessBar(this.View, parm, (fr) => { }, true, true);

            MainWorker.QuequeTask(this.View.Context, () =>
            {
                IOperationResult fullResult = new OperationResult();
                try
                {
                    int iBat = 0;
                    // Splits the items into chunks of iBat. For example, 45 items with a chunk
                    // size of 20 give 3 loops of 20, 20 and 5.
                    int loops = this.GetLoopTimes(assignContext.ApprovalItems.Count, out iBat);

                    List<ApprovalItem> interactionItems = new List<ApprovalItem>();
                    List<ApprovalItem> warningItems = new List<ApprovalItem>();
                    // 提交验证失败，如果开启回滚，不再继续处理
                    bool rollbackWhenValidationError = !Convert.ToBoolean(this.View.Model.GetValue("FSubmitValidBill") ?? true);
                    for (int i = 0; i < loops; i++)
                    {
                        // With 3 loops the progress goes 16 on entry (half of 33), then 33, 66,
                        // and 99 after the last chunk, because 100 is shown as 99. The finally
                        // block then sets 100.
                        int per = (i + 1) * 100 / loops;
                        if (i == 0)
                        {
                            this.View.Session["ProcessRateValue"] = Math.Max(1, per / 2);
                        }

                        List<ApprovalItem> approvalItems = assignContext.ApprovalItems.Skip(i * iBat).Take(iBat).ToList();
                        if (ListUtils.IsEmpty(approvalItems))
                        {
                            break;
                        }

                        // Each chunk gets its own sub-context holding the result of CreateCopy on
                        // the shared option. An approval target from the parent context is carried
                        // over.
                        ApprovalAssignmentContext subContext = new ApprovalAssignmentContext()
                        {
                            Info = assignContext.Info,
                            ApprovalItems = approvalItems,
                            Option = ObjectUtils.CreateCopy(option) as OperateOption,
                            RejectReturn = assignContext.RejectReturn
                        };

                        if (assignContext is ApprovalAssignmentContext)
                        {
                            subContext.Target = (assignContext as ApprovalAssignmentContext).Target;
                        }

                        // 【对流程工作流来源单据验证失败的时候，回滚关联单据数据到未审核状态】
                        if (rollbackWhenValidationError)
                        {
                            if (subContext.Option != null)
                            {
                                subContext.Option.SetVariableValue("RollbackWhenValidationError", rollbackWhenValidationError);
                            }

                            option.SetVariableValue("RollbackWhenValidationError", rollbackWhenValidationError);
                        }

                        // The 'as' cast yields null when the copy isn't an OperateOption, so a new
                        // option is created in that case before flags are set.
                        if (subContext.Option == null)
                        {
                            subContext.Option = OperateOption.Create();
                        }

                        subContext.Option.SetVariableValue("Validator_IsAddNumberInfo", true);

                        // When an interaction prompt is returned, rollback mode queues the whole
                        // chunk. Otherwise the chunk is retried one item at a time to separate the
                        // items that prompt from the others.
                        IOperationResult operateResult = this.CallBatchDealService(subContext);
                        if (operateResult.InteractionContext != null)
                        {
                            if (rollbackWhenValidationError)
                            {
                                interactionItems.AddRange(subContext.ApprovalItems);
                            }
                            else
                            {
                                // 只要出现了【交互式提示】，直接记录下来，保存后续再调用一次业务服务
                                this.DoBatchInteractSubmit(subContext, interactionItems, warningItems, fullResult, option);
                            }
                        }
                        else if (!operateResult.IsSuccess && !operateResult.ValidationErrors.IsEmpty())
                        {
                            // 如果有警告信息，将该批待办提交记录下来，继续处理。
                            var errorIds = operateResult.ValidationErrors.Where(o => o.Level == ErrorLevel.Error).Select(o => o.BillPKID).Distinct().ToArray();
                            // With validation errors, rollback mode queues the whole chunk for the
                            // warning pass. Otherwise only items whose bill PK appears among
                            // Error-level messages are queued. For example, chunk A (bill 1) and B
                            // (bill 2) with an error on bill 2 queues only B.
                            if (rollbackWhenValidationError)
                            {
                                warningItems.AddRange(approvalItems.ToList());
                            }
                            else
                            {
                                warningItems.AddRange(approvalItems.Where(p => errorIds.Contains(ObjectUtils.Object2String(OrmUtils.GetPrimaryKeyValue(p.ObjData, true)))).ToList());
                            }

                            // Error-level messages are removed before merging because the queued
                            // items are resubmitted later and report their own outcome.
                            operateResult.ValidationErrors.RemoveAll(p => p.Level == ErrorLevel.Error);
                            fullResult.MergeResult(operateResult);
                        }
                        else
                        {
                            fullResult.MergeResult(operateResult);
                        }

                        this.View.Session["ProcessRateValue"] = per > 99 ? per - 1 : per;
                    }

                    // Warnings are handled before interactions, and DoWarningSubmit moves on to
                    // the interaction items itself. The returns skip the final check because those
                    // paths call CheckFullOperationResult themselves.
                    if (warningItems.Any())
                    {
                        assignContext.Option = ObjectUtils.CreateCopy(option) as OperateOption;
                        this.DoWarningSubmit(assignContext, fullResult, interactionItems, warningItems);
                        return;
                    }

                    if (interactionItems.Any())
                    {
                        assignContext.Option = ObjectUtils.CreateCopy(option) as OperateOption;
                        // 没有警告信息，再进行交互提示信息
                        this.DoInteractSubmit(assignContext, fullResult, interactionItems);

                        return;
                    }

                    this.CheckFullOperationResult(fullResult, option);
                }
                catch (Exception ex)
                {
                    LoggerWithContext.Error(this.Context, "DoBatchSubmit", ex.Message, ex);
                    View.ShowErrMessage(ex.Message);
                }
                finally
                {
                    this.allOperationResult.MergeResult(fullResult);
                    this.View.Session["ProcessRateValue"] = 100;
                    this.View.SendDynamicFormAction(this.View);
                }
            }, (ar) =>
            {
                // The completion callback only logs, and only when the task failed with an
                // exception.
                if (!ar.Success && ar.Exception != null)
                {
                    LoggerWithContext.Error(this.Context, "DoBatchSubmit", "提交任务出错。", ar.Exception);
                }
            });
        }

        /// <summary>
        /// 调用批量提交的业务服务
        /// </summary>
        /// <param name="assignContext">assignContext</param>
        protected virtual IOperationResult CallBatchDealService(AssignmentContext assignContext)
        {
            // Runs SubmitApprovalItems through ForceForwardAssignmentWhenConsignorApproval and
            // returns only the first result in the list it gives back.
            List<IOperationResult> operResults = WorkflowPlugInHelper.ForceForwardAssignmentWhenConsignorApproval(this.Context, assignContext, () =>
            {
                return AssignmentServiceHelper.SubmitApprovalItems(this.Context, assignContext);
            });

            return operResults[0];
        }

        /// <summary>
        /// 完成批量操作
        /// </summary>
        /// <param name="operateResult"></param>
        private void DoFinishBatchSubmit(IOperationResult operateResult)
        {
            WorkflowPlugInHelper.GetFormatValidationInfo(operateResult);

            // 之前验证失败的时候，跳过服务操作，这里将之前记下来的验证错误信息和这次集成到一起，
            // 确保客户端显示验证失败的错误时，能够定位到正确的行上面
            IOperationResult showOperaResult = operateResult;

            // 读取出来之后要清空掉Session
            IOperationResult saveResult = this.View.Session.ContainsKey("SaveResult") ? this.View.Session["SaveResult"] as IOperationResult : null;
            if (saveResult != null)
            {
                this.View.Session["SaveResult"] = null;
                saveResult.MergeValidateErrors();
                saveResult.MergeResult(operateResult);
                showOperaResult = saveResult;
            }

            this.View.ShowOperateResult(showOperaResult.OperateResult,
                formResult =>
                {
                    // The next batch is chosen only when the submit succeeded or produced at least
                    // one successful entity. Otherwise the form stays on the current batch.
                    if (operateResult.IsSuccess || (operateResult.SuccessDataEnity != null && operateResult.SuccessDataEnity.Count() > 0))
                    {
                        // 在此处执行自动下一批操作，确保将失败的数据筛选掉了
                        this.AutoSelectNextBatch();
                    }
                }
                , "BOS_BatchTips");
        }
        #endregion

        #region util
        /// <summary>
        /// 自动选择下一批任务
        /// </summary>
        private void AutoSelectNextBatch()
        {
            // Removes the processed tasks from the current batch and marks it done when it is
            // empty. The first batch not marked done is then shown, which can be the current batch
            // again if tasks remain. When every batch is done, the form closes.
            _currBatchAssign.Assigns = _currBatchAssign.Assigns.Where(r => !this._valiedAssignIds.Contains(r.AssignId)).ToList();
            if (!_currBatchAssign.Assigns.Any())
            {
                this._currBatchAssign.HadDeal = true;
            }

            int nextIndex = -1;
            for (int i = 0; i < this._batchAssignList.Count; i++)
            {
                BatchAssign item = this._batchAssignList[i];
                if (!item.HadDeal)
                {
                    nextIndex = i;
                    break;
                }
            }

            // 展示下一批审批。
            if (nextIndex >= 0)
            {
                this.ReloadThisPage(nextIndex.ToString());
            }
            else
            {
                this.View.Close();
            }
        }

        /// <summary>
        /// 展示新的审批界面，这里重新显示的时候不主动lockObject
        /// </summary>
        /// <param name="batchIndex">任务批注的序号</param>
        private void ReloadThisPage(string batchIndex)
        {
            // Unlocks the current tasks before the page is replaced. The form id depends on the
            // first item's process type: 310 opens the approval-flow batch form, anything else the
            // workflow batch form.
            if (!ListUtils.IsEmpty(this._assignIds))
            {
                AssignmentServiceHelper.UnlockAssignmentsByAdmin(this.View.Context, this._assignIds);
            }

            BatchAssign batchAssgin = this._batchAssignList[Convert.ToInt32(batchIndex)];
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            if (batchAssgin.Assigns[0].ProcessType == 310)
            {
                // 审批流批量处理
                param.FormId = "AF_ApprovalAssignBatchDeal";
            }
            else
            {
                // 工作流批量处理
                param.FormId = Kingdee.BOS.Workflow.Model.WFDynamicFormConst.AssignmentApprovalBatchForm;
            }

            param.OpenStyle.ShowType = ShowType.InCurrentForm;

            // 当前单据界面本身处于弹出状态，传递批量待办信息，以便可以继续下一批批量处理
            this.View.ParentFormView.Session[KEY_SessionBatchAssign] = this._batchAssignList;
            param.CustomParams.Add(KEY_SessionBatchIndex, batchIndex);
            param.ParentPageId = this.View.OpenParameter.ParentPageId;
            this.View.ShowForm(param);
        }

        /// <summary>
        /// 更新并选择下拉框
        /// </summary>
        private void UpdateBatchAssignCombo()
        {
            ComboFieldEditor fieldEditor = this.View.GetControl<ComboFieldEditor>(KEY_FBatchAssign);
            // The combo value is the current batch's index in the full list, which is -1 if the
            // batch isn't in it. With an empty list the combo gets no items.
            if (this._batchAssignList.Count > 0)
            {
                fieldEditor.SetComboItems(this.BuildBatchAssignEnumList());
                int index = this._batchAssignList.IndexOf(this._currBatchAssign);
                this.View.Model.SetValue(KEY_FBatchAssign, index.ToString());
                this.View.UpdateView(KEY_FBatchAssign);
            }
            else
            {
                fieldEditor.SetComboItems(new List<EnumItem>());
            }
        }

        /// <summary>
        /// 构造批量任务下拉选单
        /// </summary>
        /// <returns></returns>
        private List<EnumItem> BuildBatchAssignEnumList()
        {
            // Values are indexes into the full list, and handled batches are skipped, so the
            // values can have gaps. The current batch shows "process_version_activity" with its
            // task count, while other batches show their Description. At most 50 items are listed.
            List<EnumItem> enumList = new List<EnumItem>();
            if (ListUtils.IsEmpty(this._batchAssignList))
            {
                return enumList;
            }

            int currIndex = this._batchAssignList.IndexOf(this._currBatchAssign);
            string desTemp = ResManager.LoadKDString("{0}_{1}_{2} (共{3}条任务)", "002531030017281", SubSystemType.WF);
            for (int i = 0; i < this._batchAssignList.Count; i++)
            {
                BatchAssign ba = this._batchAssignList[i];
                if (ba.HadDeal)
                {
                    continue;
                }

                EnumItem ei = new EnumItem();
                ei.Value = i.ToString();
                ei.EnumId = ei.Value;
                if (i == currIndex)
                {
                    // 显示选中的这个，以便于和所有任务做一下区分
                    BatchAssignItem bai = ba.Assigns[0];
                    string summary = string.Format(desTemp,
                        bai.ProcessName, bai.VersionCode, bai.ActivityName, ba.Assigns.Count);
                    ei.Caption = new LocaleValue(summary);
                }
                else
                {
                    ei.Caption = new LocaleValue(ba.Description, Context.UserLocale.LCID);
                }

                enumList.Add(ei);

                // 下拉选单最多展示后续50条批量任务
                if (enumList.Count >= 50)
                {
                    break;
                }
            }

            return enumList;
        }

        /// <summary>
        /// 重新加载要审批的单据数据包
        /// </summary>
        private void GetDynamicObjValues()
        {
            // The first property of each cached bill is used as its key. Reloaded bills are
            // matched back by that value's string form. A task whose bill is no longer found gets
            // null, and tasks sharing a bill get the same reloaded object.
            object[] dataIds = this._dicDynaObj.Values.Select(m => m[0]).ToArray();

            DynamicObject[] dataObjs = BusinessDataServiceHelper.Load(this.View.Context, dataIds, this._billBusinessInfo.GetDynamicObjectType());//自动通过 按Objtype批量加载单据，要求Objtype相同
            string[] keys = this._dicDynaObj.Keys.ToArray();
            foreach (var key in keys)
            {
                this._dicDynaObj[key] = dataObjs.FirstOrDefault(m => m[0].Object2String() == this._dicDynaObj[key][0].Object2String());
            }
        }

        /// <summary>
        /// 读取传入的参数
        /// </summary>
        private void GetParameter()
        {
            // The batch list is taken from the parent session and removed from it, so a later open
            // without a reload doesn't reuse it. With no list, or no unhandled batch from the
            // index onward, the method returns before _assignIds, _policy, _formId and _dicDynaObj
            // are set.
            if (this.View.ParentFormView != null && this.View.ParentFormView.Session.ContainsKey(KEY_SessionBatchAssign))
            {
                this._batchAssignList = this.View.ParentFormView.Session[KEY_SessionBatchAssign] as List<BatchAssign>;
                this.View.ParentFormView.Session.Remove(KEY_SessionBatchAssign);
            }

            if (ListUtils.IsEmpty(this._batchAssignList))
            {
                return;
            }

            // 获取待处理的批量任务批次
            object indexObj = this.View.OpenParameter.GetCustomParameter(KEY_SessionBatchIndex);
            int batchIndex = 0;
            if (indexObj != null)
            {
                batchIndex = Convert.ToInt32(indexObj);
            }

            // 逐个取待处理批次，没有处理过的则有效。
            for (int i = batchIndex; i < this._batchAssignList.Count; i++)
            {
                if (!this._batchAssignList[i].HadDeal)
                {
                    this._currBatchAssign = this._batchAssignList[i];
                    break;
                }
            }

            // 批次被占了，没有了，则直接跳过。
            if (this._currBatchAssign == null || this._currBatchAssign.Assigns.Count == 0)
            {
                return;
            }

            // The current batch's tasks are opened for the current user. The first task's policy
            // supplies the bill form id, or an empty string when it has none. An empty bill map is
            // created here for ShowApprovalBill to fill.
            this._assignIds = this._currBatchAssign.Assigns.Select(p => p.AssignId).ToList();
            AssignmentServiceHelper.OpenApprovalItems(View.Context, this.Context.UserId, this._assignIds, true);
            this._policy = AssignmentServiceHelper.GetApprovalAssignByAssignId(this.Context, this._assignIds[0]);

            // 业务实体Id
            this._formId = this._policy.ObjectTypeId ?? string.Empty;
            this._dicDynaObj = new Dictionary<string, DynamicObject>();

            this._layoutId = this.GetLayoutId();
        }

        private string GetLayoutId()
        {
            // The layout id comes from the first task's activity configuration XML. Returns null
            // when there is no configuration or it doesn't deserialize.
            ActivityConfig activityConfig = WorkflowTemplateServiceHelper.GetActivityConfigByAssignId(this.View.Context, this._assignIds[0]);
            if (activityConfig == null)
            {
                return null;
            }

            ElementControlCollection elementControlCollection = WorkflowSerializer.Default.Deserialize<ElementControlCollection>(activityConfig.ActivityConfigXML);
            if (elementControlCollection == null)
            {
                return null;
            }

            return elementControlCollection.LayoutId;
        }

        /// <summary>
        /// 弹出处理信息
        /// </summary>
        /// <param name="collection"></param>
        private void ShowResultMessage(OperateResultCollection collection = null)
        {
            // Extra results are appended to the permission-check results. Each entry's PKValue is
            // looked up as a task id in the bill map to fill in the bill number, and only entries
            // that end up with a name are shown.
            if (collection != null)
            {
                foreach (var result in collection)
                {
                    this._opCollection.Add(result);
                }
            }

            string keyBillNo = this._billBusinessInfo.GetBillNoField().Key;

            foreach (var operateResult in this._opCollection)
            {
                string key = operateResult.PKValue.ToString();
                if (this._dicDynaObj.TryGetValue(key, out DynamicObject value))
                {
                    var billNo = this._billBusinessInfo.GetField(keyBillNo).DynamicProperty.GetValue(value);
                    operateResult.Name = billNo != null ? billNo.ToString() : "";
                }
            }

            OperateResultCollection opCollection = new OperateResultCollection();
            this._opCollection.Where(p => !p.Name.IsNullOrEmptyOrWhiteSpace()).ToList().ForEach(p =>
            {
                opCollection.Add(p);
            });
            View.ShowOperateResult(opCollection, "BOS_BatchTips");
        }

        /// <summary>
        /// 初始化参与者
        /// </summary>
        private void InitPostId()
        {
            // The valid posts for the first task are sorted so that the user's own first posts
            // come first; OrderBy puts false before true and keeps the original order otherwise.
            var validPosts = PlugInHelper.ParticipantHelper.GetValidPosts(this.View.Context, this._policy.AssignId);

            // 当前用户的所有岗位
            var firstPosts = WorkflowParticipantServiceHelper.GetFirstPost(this.View.Context, this.View.Context.UserId).ToList();

            // 将当前用户的岗位排在最前面
            validPosts = validPosts.OrderBy(p =>
            {
                return firstPosts.Any(fp => fp.Key == p.Key) == false;
            }).ToList();
            // With several posts, a selection dialog is shown only when the process has a post
            // relation and post selection is enabled. In that case PostId is set only if the user
            // returns a value. Otherwise the first sorted post is used.
            if (validPosts.Count > 1)
            {
                Process process = AssignmentServiceHelper.GetProcessByAssginId(this.View.Context, this._policy.AssignId);

                // 判断参与者是否需要选择岗位
                bool hasPostRelation = this.HasPostRelation(process: process);
                bool isShowPostSelect = WorkflowParticipantServiceHelper.IsShowApprovalPostSelect(this.View.Context, this._policy.AssignId);
                if (hasPostRelation)
                {
                    if (isShowPostSelect)
                    {
                        PlugInHelper.ParticipantHelper.ShowPostListForm(View, validPosts, (postResult) =>
                        {
                            if (postResult.ReturnData == null || postResult.ReturnData.ToString() == "")
                            {
                                return;
                            }

                            this.PostId = Convert.ToInt32(postResult.ReturnData);
                        });
                        return;
                    }
                }

                this.PostId = validPosts[0].Key;
            }
            else if (validPosts.Count == 1)
            {
                this.PostId = validPosts[0].Key;
            }
            else if (firstPosts.Any())
            {
                this.PostId = firstPosts[0].Key;
            }
        }

        /// <summary>
        /// page加载时控件的初始状态设置
        /// </summary>
        private void SetControlsStatus()
        {
            this.View.StyleManager.SetVisible(KEY_RejectReturn, "", false);
        }

        /// <summary>
        /// 处理有交互提示的单据
        /// </summary>
        private void DoBatchInteractSubmit(AssignmentContext assignContext, List<ApprovalItem> interactionItems, List<ApprovalItem> warningItems, IOperationResult fullResult, OperateOption option = null)
        {
            // 只要出现了【交互式提示】，直接记录下来，保存后续再调用一次业务服务
            IOperationResult operateResult = null;
            // Each item is submitted alone so one prompt doesn't block the others. Without an
            // option, every item shares the context's option object. Items with interactions or
            // Error-level messages are set aside, other results are merged, and null results are
            // skipped.
            foreach (ApprovalItem item in assignContext.ApprovalItems.ToList())
            {
                OperateOption itemOption;
                if (option != null)
                {
                    itemOption = ObjectUtils.CreateCopy(option) as OperateOption;
                }
                else
                {
                    itemOption = assignContext.Option;
                }

                ApprovalAssignmentContext singleAssignContext = new ApprovalAssignmentContext()
                {
                    Info = assignContext.Info,
                    ApprovalItems = new List<ApprovalItem>() { item },
                    Option = itemOption,
                    RejectReturn = assignContext.RejectReturn
                };
                operateResult = WorkflowPlugInHelper.ForceForwardAssignmentWhenConsignorApproval(this.Context, singleAssignContext, () =>
                {
                    return AssignmentServiceHelper.SubmitApprovalItem(this.Context, singleAssignContext);
                });

                if (operateResult != null)
                {
                    if (operateResult.InteractionContext != null)
                    {
                        interactionItems.Add(item);
                        continue;
                    }
                    else if (!operateResult.IsSuccess && !operateResult.ValidationErrors.IsEmpty())
                    {
                        if (operateResult.ValidationErrors.Any(o => o.Level == ErrorLevel.Error))
                        {
                            // 将该批待办提交记录下来，继续处理验证失败的情况
                            warningItems.Add(item);
                            continue;
                        }
                    }

                    fullResult.MergeResult(operateResult);
                }
            }
        }

        /// <summary>
        /// 单据全局交互提示处理
        /// </summary>
        /// <param name="assignContext"></param>
        /// <param name="fullResult"></param>
        /// <param name="interactionItems"></param>
        private void DoInteractSubmit(AssignmentContext assignContext, IOperationResult fullResult, List<ApprovalItem> interactionItems)
        {
            // The interaction items are resubmitted with warnings ignored, and this also sets the
            // flag on the shared context option. The first callback repeats this method. The
            // second records one warning per item and then runs the completion check. The third
            // merges the result and takes its success flag.
            if (ListUtils.IsEmpty(interactionItems))
            {
                return;
            }

            ApprovalAssignmentContext interactAssignContext = new ApprovalAssignmentContext()
            {
                Info = assignContext.Info,
                ApprovalItems = interactionItems,
                Option = assignContext.Option,
                RejectReturn = assignContext.RejectReturn
            };

            interactAssignContext.Option.SetIgnoreWarning(true);
            IOperationResult interactResult = this.CallBatchDealService(interactAssignContext);
            WorkflowPlugInHelper.CheckInteractOperationResult(this.View, interactResult, assignContext.Option, (formresult, opResult, opOption) =>
            {
                this.DoInteractSubmit(assignContext, fullResult, interactionItems);
            }, (formresult, opResult, opOption) =>
            {
                // 将本次的交互选项也合并到
                this.IteractValidationErrorsHandle(interactAssignContext.Info, interactAssignContext.ApprovalItems, fullResult, interactResult);
                // 为了确保可以最新的交互提示数据获取同时也确保opresult的一致性，过滤带交互的工单以后，也要判断是否要
                this.CheckFullOperationResult(fullResult, assignContext.Option);
            }, () =>
            {
                fullResult.MergeResult(interactResult);
                fullResult.IsSuccess = interactResult.IsSuccess;
                // 为了确保可以最新的交互提示数据获取同时也确保opresult的一致性，过滤带交互的工单以后，也要判断是否要
                this.CheckFullOperationResult(fullResult, assignContext.Option);
            });
        }

        /// <summary>
        /// 单据全局警告提示处理
        /// </summary>
        /// <param name="assignContext"></param>
        /// <param name="fullResult"></param>
        /// <param name="interactionItems"></param>
        /// <param name="warningItems"></param>
        private void DoWarningSubmit(AssignmentContext assignContext, IOperationResult fullResult, List<ApprovalItem> interactionItems, List<ApprovalItem> warningItems)
        {
            // The queued warning items are resubmitted together. The callbacks either repeat this
            // pass; record the warnings and go on to the interaction items or the final check;
            // retry item by item and then handle interactions; or merge the result and continue
            // the same way.
            if (ListUtils.IsEmpty(warningItems))
            {
                return;
            }

            ApprovalAssignmentContext warningAssignContext = new ApprovalAssignmentContext()
            {
                Info = assignContext.Info,
                ApprovalItems = warningItems,
                Option = assignContext.Option,
                RejectReturn = assignContext.RejectReturn
            };

            IOperationResult warningResult = this.CallBatchDealService(warningAssignContext);
            WorkflowPlugInHelper.CheckWarningOperationResult(this.View, warningResult, assignContext.Option, (formresult, opResult, opOption) =>
            {
                // 由于暂定用户再次忽略内部交互提示的时候，还会直接报警告出现，这里【对报警告的工单进行过滤处理】
                this.DoWarningSubmit(warningAssignContext, fullResult, interactionItems, warningItems);
            }, (formresult, opResult, opOption) =>
            {
                // 由于暂定用户再次忽略内部交互提示的时候，还会直接报警告出现，这里【对报警告的工单进行过滤处理】
                this.WarningValidationErrorsHandle(fullResult, warningResult);

                if (ListUtils.IsEmpty(interactionItems))
                {
                    this.CheckFullOperationResult(fullResult, assignContext.Option);
                }
                else
                {
                    this.DoInteractSubmit(assignContext, fullResult, interactionItems);
                }
            }, (opResult, opOption) =>
            {
                this.DoBatchInteractSubmit(warningAssignContext, interactionItems, warningItems, fullResult);
                this.DoInteractSubmit(assignContext, fullResult, interactionItems);
            }, () =>
            {
                fullResult.MergeResult(warningResult);
                fullResult.IsSuccess = warningResult.IsSuccess;
                if (ListUtils.IsEmpty(interactionItems))
                {
                    this.CheckFullOperationResult(fullResult, assignContext.Option);
                }
                else
                {
                    this.DoInteractSubmit(assignContext, fullResult, interactionItems);
                }
            });
        }

        /// <summary>
        /// 判断是否需要完成
        /// </summary>
        private void CheckFullOperationResult(IOperationResult fullResult, OperateOption option)
        {
            // The batch is finished, with the result shown and the next batch chosen, only when
            // CheckOperationResult reports success.
            var sucess = WorkflowPlugInHelper.CheckOperationResult(this.View, fullResult, option);
            if (sucess)
            {
                this.DoFinishBatchSubmit(fullResult);
            }
        }

        /// <summary>
        /// 交互处理
        /// </summary>
        /// <param name="info"></param>
        /// <param name="interactionItems"></param>
        /// <param name="fullResult"></param>
        /// <param name="interactResult"></param>
        private void IteractValidationErrorsHandle(BusinessInfo info, List<ApprovalItem> interactionItems, IOperationResult fullResult, IOperationResult interactResult)
        {
            if (ListUtils.IsEmpty(interactionItems))
            {
                return;
            }

            // One Warning-level entry is added per item, keyed by the bill number value. It
            // carries the prompt's short message, or a default text when that message is blank.
            Field fieldNo = info.GetBillNoField();
            foreach (var item in interactionItems)
            {
                object pkValue = fieldNo == null ? null : fieldNo.GetFieldValue(item.ObjData);

                // 将本次的交互选项也合并到
                fullResult.ValidationErrors.Add(new ValidationErrorInfo(
                    "", "", 0, 0, "Interact", interactResult.InteractionContext.SimpleMessage.IsNullOrEmptyOrWhiteSpace() ? ResManager.LoadKDString("出现交互提示，提交失败", "002406030033112", SubSystemType.WF) : interactResult.InteractionContext.SimpleMessage,
                    ObjectUtils.Object2String(pkValue), ErrorLevel.Warning));
            }
        }

        /// <summary>
        /// 警告处理
        /// </summary>
        /// <param name="fullResult"></param>
        /// <param name="warningResult"></param>
        private void WarningValidationErrorsHandle(IOperationResult fullResult, IOperationResult warningResult)
        {
            // Each validation message becomes a failed, normal-type result entry, so the warnings
            // appear in the result list with their bill id, row and title.
            if (warningResult == null || warningResult.ValidationErrors.IsEmpty())
            {
                return;
            }

            // 将所有警告信息转移到结果明细中
            foreach (var validationError in warningResult.ValidationErrors)
            {
                OperateResult result = new Kingdee.BOS.Core.DynamicForm.OperateResult()
                {
                    PKValue = validationError.BillPKID,
                    RowIndex = validationError.RowIndex,
                    Name = validationError.Title,
                    SuccessStatus = false,
                    Message = validationError.Message,
                    MessageType = MessageType.Normal
                };

                fullResult.OperateResult.Add(result);
            }
        }

        /// <summary>
        /// 获取分批循环次数及单批处理的数据集大小
        /// </summary>
        /// <param name="itemsCount">待办数据集大小</param>
        /// <param name="iBat">out int 单批处理的数据集大小</param>
        /// <returns>int 循环次数</returns>
        private int GetLoopTimes(int itemsCount, out int iBat)
        {
            // The chunk size comes from the bill's global BatControlTimes parameter, or 20 when
            // none is stored. For example, 45 items with a size of 20 gives 45/20 = 2 with
            // remainder 5, so 3 loops. Counts up to the chunk size give 1 loop.
            int loops = 1;
            var gloParams = SystemParameterServiceHelper.LoadBillGlobalParameter(this.View.Context, new string[] { this._formId });
            if (gloParams.IsEmpty() || gloParams[0].IsNullOrEmptyOrWhiteSpace())
            {
                iBat = 20;
            }
            else
            {
                BillGlobalParameter gloObj = new BillGlobalParameter(gloParams[0]);
                iBat = gloObj == null ? 20 : gloObj.BatControlTimes;
            }

            if (itemsCount > iBat)
            {
                loops = itemsCount / iBat;
                if (itemsCount % iBat > 0)
                {
                    loops++;
                }
            }

            return loops;
        }

        private void ClearInteractionFlag(OperateOption option, IOperationResult interactionResult)
        {
            // The flag is cleared on the interaction's own option only when that option carries
            // the ignore-interaction flag. It is cleared on the given option only when that option
            // does not carry it.
            if (interactionResult.InteractionContext != null && OperateOptionExt.GetIgnoreInteractionFlag(interactionResult.InteractionContext.Option))
            {
                OperateOptionExt.ClearInteractionFlag(interactionResult.InteractionContext.Option);
            }

            if (!option.GetIgnoreInteractionFlag())
            {
                OperateOptionExt.ClearInteractionFlag(option);
            }
        }

        private string GetOpinionFilter()
        {
            // 根据处理结果类型，过滤审批意见的数据集，且考虑到个人私有的影响
            var filter = string.Empty;

            // All tasks in the batch are passed so the type can be worked out before submit. For
            // example, type 3 and bill X for user 100 give " FApprovalType = '3' and
            // (FObjectTypeId = ' ' or FObjectTypeId = 'X') and (FIsPrivate='0' or (FIsPrivate='1'
            // and FCreatorId = 100))". With type None the first clause is left out.
            AssignResultApprovalType actionResultType = this.GetAssignResultType(this._assignIds);
            string entityProcess = string.Empty;
            if (actionResultType != AssignResultApprovalType.None)
            {
                filter = string.Format(" FApprovalType = '{0}' and ", (int)actionResultType);
            }

            // 非单据审批流程
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this._formId))
            {
                entityProcess = string.Format(" (FObjectTypeId = ' ' or FObjectTypeId = '{0}')", this._policy.ObjectTypeId);
            }
            else
            {
                entityProcess = string.Format(" FObjectTypeId = ' ' ");
            }

            filter = string.Format("{0}{1} and (FIsPrivate='0' or (FIsPrivate='1' and FCreatorId = {2}))", filter, entityProcess, this.View.Context.UserId);
            return filter;
        }

        #endregion
    }
}
