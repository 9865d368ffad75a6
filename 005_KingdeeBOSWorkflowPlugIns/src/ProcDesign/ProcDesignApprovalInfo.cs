/*
 * Edits the settings of one approval step in a workflow process designer. SetValue copies the
 * ApprovalAction held by _wfElement into header fields and into three grids: outcomes (FActions),
 * countersign rules (FCouterSigns) and variable bindings. GetValue writes the same data back in
 * matching order. CheckCustomerCondition validates the title and content, the countersign
 * exclusions, immediate sending and the timeout settings. OnInitialize fills the three cached
 * VariableView fields and the operation list, which the lookup pop-ups, value checks, SetActions
 * and GetVariable then share. Lookups are intercepted in BeforeF7Select and open modal forms whose
 * callbacks write the chosen values back into the model.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Workflow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Enums;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.Design;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Runtime;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.ActionEvents;


namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// Design-time editor for an approval node. Each method casts _wfElement.ActionEvent with `as
    /// ApprovalAction` and uses the result directly, so the edited element must carry an
    /// ApprovalAction.
    /// </summary>
    [DisableHotUpdate]
    public class ProcDesignApprovalInfo : ProcDesignBaseEdit<ActionEventExtend>
    {
        /// <summary>
        /// Valid operations of the bound business form, loaded in OnInitialize only when
        /// _wfElement.FormId is not blank; otherwise it stays null. Every reader checks for null,
        /// either directly or through hasOperations or the ?. operator.
        /// </summary>
        private List<FormOperation> _operations;

        /// <summary>
        /// Variable bound to FBillType and to the action's FormId argument. OnInitialize resolves
        /// it, the variable picker or CheckVariable replaces it, SetVariable displays it and
        /// GetVariable writes it back.
        /// </summary>
        private VariableView _formIdVar;

        /// <summary>
        /// Variable bound to FBillId and to the action's FormKey argument, with the same lifecycle
        /// as _formIdVar.
        /// </summary>
        private VariableView _keyValueVar;

        /// <summary>
        /// Variable that receives the chosen outcome, bound to FAssignResult and to the
        /// VariableName out argument. It is checked with justActVar true, which matches the
        /// activity-scope rule enforced in OnInitialize.
        /// </summary>
        private VariableView _actionResultVar;

        /// <summary>
        /// entryGrid控件
        /// </summary>
        private EntryGrid _SearchControlGrid;

        /// <summary>
        /// The base initialization runs first so that _wfElement and its VarList are ready. Then
        /// each argument's bound variable is resolved by name against VarList, bindings whose
        /// variable no longer exists are cleared, and stale operation keys are removed from the
        /// stored outcomes.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            ApprovalAction actionEvent = _wfElement.ActionEvent as ApprovalAction;
            List<VariableView> varList = _wfElement.VarList;
            // The outcome variable must have activity scope. When it is missing from VarList or
            // has any other scope, its binding on the argument is cleared.
            if (actionEvent.VariableName != null)
            {
                VariableView variable = WorkflowElementExtend.GetVariable(actionEvent.VariableName, varList);
                if (variable == null || variable.Scope != VariableScope.Activity)
                {
                    WorkflowElementExtend.SetVariable(actionEvent.VariableName, null);
                }
            }

            // The form id binding is kept whenever its variable exists, with no scope check. A
            // missing variable clears the binding and leaves _formIdVar null.
            if (actionEvent.FormId != null)
            {
                _formIdVar = WorkflowElementExtend.GetVariable(actionEvent.FormId, varList);
                if (_formIdVar == null)
                {
                    WorkflowElementExtend.SetVariable(actionEvent.FormId, null);
                }
            }

            // The same rule as for FormId: only existence in VarList is required for the form key
            // variable.
            if (actionEvent.FormKey != null)
            {
                _keyValueVar = WorkflowElementExtend.GetVariable(actionEvent.FormKey, varList);
                if (_keyValueVar == null)
                {
                    WorkflowElementExtend.SetVariable(actionEvent.FormKey, null);
                }
            }

            // This lookup runs after the scope check above, on the argument as it stands after any
            // clearing. The result is cached for display and for GetVariable.
            if (actionEvent.VariableName != null)
            {
                _actionResultVar = WorkflowElementExtend.GetVariable(actionEvent.VariableName, varList);
            }

            // Without a form id there is nothing to query, so _operations stays null and
            // hasOperations below is false.
            if (!string.IsNullOrWhiteSpace(_wfElement.FormId))
            {
                _operations = WorkflowPlugInHelper.GetValidFormOperations(Context, _wfElement.FormId);
            }

            // When the form has no valid operations, hasOperations is false and every stored outcome loses
            // its operation key. Keys that no longer match a current operation are blanked the
            // same way, so the grid never shows an operation that cannot run.
            bool hasOperations = _operations != null && _operations.Count != 0;
            if (actionEvent.Actions != null)
            {
                // GetConstValue reads the outcome list stored in the Actions argument. The loop
                // changes OperationKey on each AssignResult it yields.
                IEnumerable<AssignResult> constValue = WorkflowElementExtend.GetConstValue(actionEvent.Actions);
                if (constValue != null)
                {
                    using IEnumerator<AssignResult> enumerator = constValue.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        AssignResult assignResult = enumerator.Current;
                        // The match is exact and case-sensitive on the operation key. SetActions
                        // later compares keys case-insensitively when it fills the grid.
                        if ((!hasOperations || !_operations.Exists((FormOperation t) => t.Operation == assignResult.OperationKey)))
                        {
                            assignResult.OperationKey = "";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the outcome grid's toolbar after the base handler. The focus row is read before
        /// the switch, so the move buttons act on the row that had focus when the button was
        /// pressed.
        /// </summary>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // 获取entryGrid控件
            _SearchControlGrid = View.GetControl<EntryGrid>("FActions");
            int focusRowIndex = _SearchControlGrid.GetFocusRowIndex();
            switch (e.BarItemKey.ToUpper())
            {
                // Marks the current outcome row as the default; see SetDefaultAssignResult.
                case "TBSETDEFAULT":
                    SetDefaultAssignResult();
                    break;
                // This branch only clears the timeout auto-approval choice when it points at the
                // current row's code; no row is removed here.
                case "TBDELETE":
                    SetAutoApprovalOfDelAction();
                    break;
                case "TBMOVEUP":
                    // Example: with focus on row 3, the row moves to index 2 and the grid is told
                    // to focus index 2, so the selection follows the moved row.
                    View.Model.MoveUpEntryRow("FActions", focusRowIndex);
                    // 使entryGrid控件排序后能够自动定位焦点行 
                    _SearchControlGrid.SetMovePreviousRowIndex(focusRowIndex - 1);
                    break;

                // The mirror of move-up. Focus row 3 moves to index 4 and focus follows it to 4.
                case "TBMOVEDOWN":
                    View.Model.MoveDownEntryRow("FActions", focusRowIndex);
                    _SearchControlGrid.SetMoveNextRowIndex(focusRowIndex + 1);
                    break;
            }
        }

        /// <summary>
        /// Runs after a form operation completes. Only NEWENTRY is handled, so a freshly added
        /// outcome row gets a generated code.
        /// </summary>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            switch (e.Operation.Operation.ToUpper())
            {
                // The comparison is against the upper-cased operation name, so the operation key
                // can arrive in any case.
                case "NEWENTRY":
                    SetActionResultCode();
                    break;
            }
        }

        /// <summary>
        /// 在执行审核操作结果中新增时设置新结果编码值为原结果编码最大值+1
        /// </summary>
        private void SetActionResultCode()
        {
            // SetActionResultCode treats the last grid row as the row just added. It scans every
            // earlier row for the largest numeric code.
            int entryRowCount = View.Model.GetEntryRowCount("FActions");
            int result = 0;
            int maxCode = 0;
            // The loop stops before the last row because that row is the one being filled. Codes
            // that do not parse as integers, such as "Consent", are ignored.
            for (int i = 0; i < entryRowCount - 1; i++)
            {
                object resultFCode = View.Model.GetValue("FCode", i);
                if (resultFCode != null)
                {
                    //若不存在非数字字符，int类型转化时若无法转换解析结果为result，赋其值为0 则最大编码加1为1
                    if (int.TryParse(resultFCode.ToString(), out result))
                    {
                        // maxCode starts at 0, so negative codes never raise it. Example: codes
                        // "Consent", "03" and "-5" give a maximum of 3.
                        if (result > maxCode)
                        {
                            maxCode = result;
                        }
                    }
                }
            }
            // The next code is one above the largest found. With only non-numeric codes, the
            // maximum stays 0 and the new code is 1.
            maxCode++;
            // maxCode / 10 > 0 holds only for values of 10 or more, so single digits get a leading
            // zero. For example, 1 becomes "01", 7 becomes "07" and 13 stays "13".
            string showVale = maxCode / 10 > 0 ? (maxCode).ToString() : ("0" + (maxCode).ToString());
            View.Model.SetItemValueByID("FCode", showVale, entryRowCount - 1);
        }

        /// <summary>
        /// Acts on the current row only when that row has both a non-blank name and a non-blank
        /// code. It writes the localized "是" marker on that row and clears FDefault on every other
        /// row, so afterwards exactly one row carries the marker.
        /// </summary>
        private void SetDefaultAssignResult()
        {
            int entryCurrentRowIndex = View.Model.GetEntryCurrentRowIndex("FActions");
            object value = View.Model.GetValue("FName", entryCurrentRowIndex);
            object codeValue = View.Model.GetValue("FCode", entryCurrentRowIndex);
            _ = View.Model.GetValue("FDefault", entryCurrentRowIndex);
            if (value != null && !string.IsNullOrWhiteSpace(value.ToString()) && codeValue != null && !string.IsNullOrWhiteSpace(codeValue.ToString()))
            {
                int entryRowCount = View.Model.GetEntryRowCount("FActions");
                for (int i = 0; i < entryRowCount; i++)
                {
                    // The marker text comes from the resource manager. GetActions and SetActions
                    // compare against the same resource entry, so all three must use the same key.
                    string defaultMark = ((i == entryCurrentRowIndex) ? ResManager.LoadKDString("是", "002406030022974", SubSystemType.WF) : "");
                    View.Model.SetItemValueByID("FDefault", defaultMark, i);
                }

                View.UpdateView("FActions", entryCurrentRowIndex);
            }
        }

        /// <summary>
        /// Intercepts lookup buttons by field key, case-insensitively. The variable, operation,
        /// title and opinion fields cancel the default pop-up and open their own form. The
        /// design-context fields leave e.Cancel unchanged and open the context picker.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            _ = _wfElement.ActionEvent;
            string fieldKey = e.FieldKey;
            // The bill type, bill id and outcome variable fields all use the variable picker. The
            // field key is passed on so that the callback knows which cached variable to replace.
            if (StringUtils.EqualsIgnoreCase(fieldKey, "FBILLTYPE") || StringUtils.EqualsIgnoreCase(fieldKey, "FBILLID") || StringUtils.EqualsIgnoreCase(fieldKey, "FASSIGNRESULT"))
            {
                // 取消动态表单关联业务对象变量弹出框
                e.Cancel = true;
                F7VariableSelect(fieldKey);
            }
            else if (StringUtils.EqualsIgnoreCase(fieldKey, "FOPERATIONNAME") || StringUtils.EqualsIgnoreCase(fieldKey, "FCancelOperationName"))
            {
                // 取消操作选择框的弹出
                e.Cancel = true;
                F7OperationSelect(fieldKey, e.Row);
            }
            // 标题
            else if (StringUtils.EqualsIgnoreCase(fieldKey, "FTITLE"))
            {
                // 取消标题及内容选择框的弹出
                e.Cancel = true;
                F7ProcessContext();
            }
            // 操作结果描述
            else if (StringUtils.EqualsIgnoreCase(fieldKey, "FOpinionDefaultValue"))
            {
                e.Cancel = true;
                F7OpinionSelect(fieldKey, e.Row);
            }
            // 修改节点标题
            else if (StringUtils.EqualsIgnoreCase(fieldKey, "FNODENAMEWRITE"))
            {
                // Each design-context field pair passes a key field and a display field. The data
                // set differs by field: text data for titles and descriptions, user data for
                // approvers and time data for deadlines.
                F7ShowDesignContextDynamicForm("FNodeNameWriteKey", "FNodeNameWrite", _flowDesignContextData.DesignContextDataForText);
            }
            // 指定审批事项标题
            else if (StringUtils.EqualsIgnoreCase(fieldKey, "FAPPROVALITEMWRITE"))
            {
                F7ShowDesignContextDynamicForm("FApprovalItemWriteKey", "FApprovalItemWrite", _flowDesignContextData.DesignContextDataForText);
            }
            // 指定审批人的权限
            else if (StringUtils.EqualsIgnoreCase(fieldKey, "FAPPROVALUSERSWRITE"))
            {
                F7ShowDesignContextDynamicForm("FApprovalUsersWriteKey", "FApprovalUsersWrite", _flowDesignContextData.DesignContextDataForWriteUser);
            }
            // 指定审批时限与提醒信息
            else if (StringUtils.EqualsIgnoreCase(fieldKey, "FAPPROVALTIMEWRITE"))
            {
                F7ShowDesignContextDynamicForm("FApprovaltimeWriteKey", "FApprovaltimeWrite", _flowDesignContextData.DesignContextDataForTime);
            }
            // 动态指定审批事项关联描述
            else if (StringUtils.EqualsIgnoreCase(fieldKey, "FAPPROVALOPINIONWRITE"))
            {
                F7ShowDesignContextDynamicForm("FApprovalOpinionWriteKey", "FApprovalOpinionWrite", _flowDesignContextData.DesignContextDataForText);
            }
        }

        /// <summary>
        /// Callback of the variable picker. A null ReturnData means nothing was chosen, and the
        /// field and its cache stay unchanged. Otherwise the picked variable replaces the cache
        /// matching the key, so GetVariable later binds the new choice.
        /// </summary>
        private void OnVariableWindowReturn(string key, FormResult e)
        {
            if (e.ReturnData != null)
            {
                VariableView variableView = e.ReturnData as VariableView;
                if (StringUtils.EqualsIgnoreCase(key, "FBILLTYPE"))
                {
                    _formIdVar = variableView;
                }

                if (StringUtils.EqualsIgnoreCase(key, "FBILLID"))
                {
                    _keyValueVar = variableView;
                }

                if (StringUtils.EqualsIgnoreCase(key, "FASSIGNRESULT"))
                {
                    _actionResultVar = variableView;
                }

                // The field shows DisplayName, or VarName when DisplayName is blank or whitespace.
                string value = (string.IsNullOrWhiteSpace(variableView.DisplayName) ? variableView.VarName : variableView.DisplayName);
                View.Model.SetValue(key, value);
            }
        }

        /// <summary>
        /// 操作结果 
        /// </summary>
        private void OnOperationWindowReturn(string fieldKey, FormResult e, int row)
        {

            // A closed picker with no choice returns null ReturnData and leaves the row unchanged.
            // A non-FormOperation result still refreshes the row but writes nothing.
            if (e.ReturnData != null)
            {
                FormOperation formOperation = e.ReturnData as FormOperation;
                if (formOperation != null)
                {
                    // The display name and the key are written together into the same row, so the
                    // hidden key column stays in step with the name shown to the user.
                    if (StringUtils.EqualsIgnoreCase(fieldKey, "FOPERATIONNAME"))
                    {
                        Model.SetItemValueByID("FOperationName", formOperation.OperationName.ToString(null), row);
                        Model.SetItemValueByID("FOperationKey", formOperation.Operation, row);
                    }
                    else if (StringUtils.EqualsIgnoreCase(fieldKey, "FCancelOperationName"))
                    {
                        Model.SetItemValueByID("FCancelOperationName", formOperation.OperationName.ToString(null), row);
                        Model.SetItemValueByID("FCancelOperationKey", formOperation.Operation, row);
                    }
                }

                // Refreshes only the affected FActions row so that both written cells appear.
                View.UpdateView("FActions", row);
            }
        }

        /// <summary>
        /// Validates typed values before the model accepts them. Variable fields go through
        /// CheckVariable, which receives the cached VariableView by reference and can replace it.
        /// Typed operation names are resolved by CheckOperation.
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // Keys are upper-cased before the switch, so "FCancelOperationName" arrives as
            // "FCANCELOPERATIONNAME".
            switch (e.Key.ToUpper())
            {
                case "FBILLTYPE":
                    WorkflowPlugInHelper.CheckVariable(ref _formIdVar, justActVar: false, _wfElement, e);
                    break;
                case "FBILLID":
                    WorkflowPlugInHelper.CheckVariable(ref _keyValueVar, justActVar: false, _wfElement, e);
                    break;
                case "FASSIGNRESULT":
                    // Only the outcome variable passes justActVar true, matching the
                    // activity-scope requirement applied to it in OnInitialize.
                    WorkflowPlugInHelper.CheckVariable(ref _actionResultVar, true, _wfElement, e);
                    break;
                case "FOPERATIONNAME":
                case "FCANCELOPERATIONNAME":
                    CheckOperation(e);
                    break;
            }
        }

        /// <summary>
        /// Returns false at the first failed check, after the check has shown its own message. The
        /// order is: title and content dynamic text, countersign exclusions, immediate-send email
        /// timing, and finally the timeout settings, which are checked only when timeout handling
        /// is on.
        /// </summary>
        protected override bool CheckCustomerCondition()
        {
            // A missing title or content is treated as an empty string before CheckDynamicText
            // runs. The localized field names are passed for its messages.
            string value = ((View.Model.GetValue("FTitle") == null) ? "" : View.Model.GetValue("FTitle").ToString());
            string contentText = ((View.Model.GetValue("FContent") == null) ? "" : View.Model.GetValue("FContent").ToString());
            if (!CheckDynamicText(value, ResManager.LoadKDString("标题", "002406030017581", SubSystemType.WF)) || !CheckDynamicText(contentText, ResManager.LoadKDString("内容", "002406030017584", SubSystemType.WF)))
            {
                return false;
            }

            // 是否会签
            bool isSign = Convert.ToBoolean(View.Model.GetValue("FCOUNTERSIGN"));
            // 允许选驳回级次
            bool isRejectLevel = Convert.ToBoolean(View.Model.GetValue("FCanReject"));
            bool isRejectStartNode = Convert.ToBoolean(View.Model.GetValue("FIsRejectStartNode"));
            // 指定下一步处理人
            bool isNextStep = Convert.ToBoolean(View.Model.GetValue("FCanSpecifyNext"));
            // 允许锁定事项
            bool isLock = Convert.ToBoolean(View.Model.GetValue("FIsLock"));
            // 超时处理
            bool isTimeOut = Convert.ToBoolean(View.Model.GetValue("FTimeoutDeal"));
            // Countersigning excludes reject-level choice, choosing the next handler, locking and
            // timeout handling. Any one of these together with FCOUNTERSIGN fails the check.
            if (isSign && (isRejectLevel || isNextStep || isLock || isTimeOut))
            {
                View.ShowErrMessage(ResManager.LoadKDString("选择了【会签策略】后，不能选择 【允许选择驳回级次】、【指定下一步处理人】、【启用超时处理】！", "002523030015943", SubSystemType.WF));
                return false;
            }

            // NowSendVerify shows its own warning, and here its false result blocks saving. In
            // DataChanged the same call only warns.
            bool nowSendResult = NowSendVerify();
            if (!nowSendResult)
            {
                return false;
            }
            else
            {
                if (isTimeOut)
                {
                    return CheckTimeoutCondition();
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// ProcessType is set before the base call so that the base validation already sees the
        /// workflow process type on the stream.
        /// </summary>
        protected override void CheckArgs(ValidationStream errorStream)
        {
            errorStream.ProcessType = "Workflow";
            base.CheckArgs(errorStream);
        }

        /// <summary>
        /// 启用超时处理，超时时间不为空
        /// </summary>
        private bool CheckTimeoutCondition()
        {
            // The timeout must be positive in at least one unit. For example, 0 hours and 30
            // minutes passes, while 0 hours and 0 minutes fails. Values convert through
            // Convert.ToInt32, so a null field counts as 0.
            int value = Convert.ToInt32(View.Model.GetValue("FTimeoutHours"));
            int timeoutMinutes = Convert.ToInt32(View.Model.GetValue("FTimeoutMinute"));
            if (value <= 0 && timeoutMinutes <= 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("启用了超时处理，超时时间不能为空。", "002406030017590", SubSystemType.WF));
                return false;
            }
            else
            {
                // FRadioGroup stores the strategy as an integer. Values other than Default and
                // Appoint get no extra check and pass.
                FlowTimeoutStrategy timeoutStrategy = (FlowTimeoutStrategy)Convert.ToInt32(View.Model.GetValue("FRadioGroup"));
                switch (timeoutStrategy)
                {
                    // The Default strategy needs an automatic outcome. The appointed handler is
                    // reset to 0 so that only one strategy's data remains in the model.
                    case FlowTimeoutStrategy.Default:
                        View.Model.SetValue("FTimeOutDealWith", 0);
                        View.UpdateView("FTimeOutDealWith");
                        if (string.IsNullOrEmpty((Convert.ToString(View.Model.GetValue("FAutoApproval")))))
                        {
                            View.ShowErrMessage(ResManager.LoadKDString("启用了超时处理，自动执行审批项不能为空。", "002406030017593", SubSystemType.WF));
                            return false;
                        }

                        break;
                    // The Appoint strategy clears the automatic outcome and needs a handler. Only
                    // null counts as missing here.
                    case FlowTimeoutStrategy.Appoint:
                        View.Model.SetValue("FAutoApproval", "");
                        View.UpdateView("FAutoApproval");
                        if (View.Model.GetValue("FTimeoutDealWith") == null)
                        {
                            View.ShowErrMessage(ResManager.LoadKDString("启用了超时处理，指定处理人不能为空。", "002406030017596", SubSystemType.WF));
                            return false;
                        }

                        break;
                }
                return true;
            }
        }

        /// <summary>
        /// Resolves a typed operation name to its key in the same row. The key column follows the
        /// edited field: FOperationName writes FOperationKey, and any other key writes
        /// FCancelOperationKey.
        /// </summary>
        private void CheckOperation(BeforeUpdateValueEventArgs e)
        {
            int row = e.Row;
            object value = e.Value;
            string key = (StringUtils.EqualsIgnoreCase(e.Key, "FOperationName") ? "FOperationKey" : "FCancelOperationKey");
            // An empty entry clears the key, so removing the name also removes the operation.
            if (value == null || value.ToString().Length == 0)
            {
                Model.SetItemValueByID(key, "", row);
            }
            else if (_operations != null && _operations.Count > 0 &&
                _operations.Exists((FormOperation o) => o != null && o.OperationName != null && o.OperationName.ToString(null).Equals(value.ToString().Trim(), StringComparison.OrdinalIgnoreCase)))
            {
                FormOperation formOperation = _operations.Find((FormOperation o) => o != null && o.OperationName != null && o.OperationName.ToString(null).Equals(value.ToString().Trim(), StringComparison.OrdinalIgnoreCase));
                Model.SetItemValueByID(key, formOperation.Operation, row);
            }
            else
            {
                // An unknown name is rejected. e.Value is blanked so the cell stays empty, and the
                // key is cleared with it.
                e.Value = "";
                Model.SetItemValueByID(key, "", row);
            }

            View.UpdateView("FActions", row);
        }

        /// <summary>
        /// After data binding, the title and content dynamic-text sources are trimmed, tab-change
        /// events are switched on so that TabItemSelectedChange runs, the target-node combo is
        /// filled, and the repeat-notice checkbox is enabled or disabled to match the loaded
        /// channels.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            SetDynamicText();
            // 触发tabpage  切换事件
            View.GetControl<TabControl>("FTab").SetFireSelChanged(true);
            // 设置指派节点
            SetAssignTargetNodes();
            // 设置是否勾选重复通知
            SetCheckRepeatSendEnable();
            // Only for user locale LCID 1033 is the immediate-send checkbox moved to a fixed left
            // position.
            if (base.Context.UserLocale.LCID == 1033)
            {
                Control control = View.GetControl("FChkNowSend");
                control.SetLeft(444);
            }
        }

        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            base.TabItemSelectedChange(e);
            View.GetControl("FTAB");
            // On the policy tab, GetActions first writes the current outcome grid into
            // actionEvent.Actions. The decision-result combo then lists outcomes edited but not
            // yet saved.
            if (e.Key.ToUpper() == "FTAB" && StringUtils.EqualsIgnoreCase(e.TabKey, "FTAB_POLICY"))
            {
                GetActions();
                // Row indexes map to their current decision results, captured before the combo
                // items are replaced, so SetDefaultAssignCombo can put each row's value back.
                Dictionary<int, string> dictionary = new Dictionary<int, string>();
                int entryRowCount = View.Model.GetEntryRowCount("FCouterSigns");
                for (int i = 0; i < entryRowCount; i++)
                {
                    object value = Model.GetValue("FDesideResult", i);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                    {
                        dictionary.Add(i, value.ToString());
                    }
                }
                SetDefaultAssignCombo(dictionary);
                View.UpdateView("FDesideResult");
            }
            else if (e.Key.ToUpper() == "FTAB" && StringUtils.EqualsIgnoreCase(e.TabKey, "FTAB_ACTION"))
            {
                string currentApproval = Convert.ToString(View.Model.GetValue("FAutoApproval"));
                SetTimeoutApprovalCombo(currentApproval);
                View.UpdateView("FAutoApproval");
            }
        }

        /// <summary>
        /// Builds the decision-result combo from the stored outcomes and then restores each row's
        /// saved value. Without stored Actions or a stored list it returns before touching the
        /// combo or the rows.
        /// </summary>
        private void SetDefaultAssignCombo(Dictionary<int, string> dicResult)
        {
            ApprovalAction actionEvent = _wfElement.ActionEvent as ApprovalAction;
            if (actionEvent.Actions == null)
            {
                return;
            }

            IEnumerable<AssignResult> constValue = WorkflowElementExtend.GetConstValue(actionEvent.Actions);
            if (constValue == null)
            {
                return;
            }
            List<EnumItem> list = new List<EnumItem>();
            EnumObject enumObject = new EnumObject();
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (AssignResult item in constValue)
            {
                // Outcomes with a blank id or name are skipped. The first outcome wins for a
                // repeated id and for a repeated name, so outcomes ("A", "Pass") and ("B", "Pass")
                // give a single item.
                if (!string.IsNullOrWhiteSpace(item.Id) && !string.IsNullOrWhiteSpace(item.Name) && !dictionary.ContainsKey(item.Id) && !dictionary.ContainsValue(item.Name))
                {
                    EnumItem enumItem = new EnumItem
                    {
                        Caption = item.Name,
                        Value = item.Id,
                        EnumId = item.Id
                    };
                    list.Add(enumItem);
                    enumObject.Items.Add(enumItem);
                    dictionary.Add(item.Id, item.Name);
                }
            }

            ComboFieldEditor control = View.GetControl<ComboFieldEditor>("FDesideResult");
            control.SetComboItems(list);
            // Values are re-applied after SetComboItems, because the saved values were captured
            // before the item list changed.
            foreach (KeyValuePair<int, string> resultPair in dicResult)
            {
                View.Model.SetValue("FDesideResult", resultPair.Value, resultPair.Key);
            }
        }

        /// <summary>
        /// Rebuilds the timeout auto-approval combo from the outcome grid. A default is written
        /// only when the list is non-empty and no value is set.
        /// </summary>
        private void SetTimeoutApprovalCombo(string autoApproval)
        {
            List<EnumItem> approvalEnumList = GetApprovalEnumList();
            ComboFieldEditor control = View.GetControl<ComboFieldEditor>("FAutoApproval");
            control.SetComboItems(approvalEnumList);
            //显示时间默认第一个处理结果
            if (approvalEnumList.Count > 0 && string.IsNullOrEmpty(autoApproval))
            {
                // Index 0 is the placeholder entry created first by GetApprovalEnumList, not the
                // first grid row.
                View.Model.SetValue("FAutoApproval", approvalEnumList[0].EnumId);
            }
        }

        /// <summary>
        /// Runs for the grid's delete button, but only when timeout handling is on. If the current
        /// row's code equals the automatic outcome, that outcome is cleared so that it does not
        /// name a code that is being removed.
        /// </summary>
        private void SetAutoApprovalOfDelAction()
        {
            if (Convert.ToBoolean(View.Model.GetValue("FTimeoutDeal")))
            {
                int entryCurrentRowIndex = View.Model.GetEntryCurrentRowIndex("FActions");
                object value = View.Model.GetValue("FCode", entryCurrentRowIndex);
                string autoApproval = Convert.ToString(View.Model.GetValue("FAutoApproval"));
                // The match is ordinal and case-sensitive between the row's code and the stored
                // outcome id.
                if (value.ToString().Equals(autoApproval))
                {
                    View.Model.SetValue("FAutoApproval", "");
                    View.UpdateView("FAutoApproval");
                }
            }
        }

        /// <summary>
        /// Switches the countersign option groups on or off. When they are on, the detail fields
        /// follow each group's radio value: "0" enables the count fields, any other value enables
        /// the percent fields. When they are off, all six detail fields are disabled.
        /// </summary>
        private void SetEnabledByCounterSign(bool isEnabled)
        {
            SetControlEnabled("FGroupDeside", isEnabled);
            SetControlEnabled("FDetermineDesideType", isEnabled);
            SetControlEnabled("FPercentDesideType", isEnabled);
            SetControlEnabled("FGroupPass", isEnabled);
            SetControlEnabled("FDeterminePassType", isEnabled);
            SetControlEnabled("FPercentPassType", isEnabled);
            if (isEnabled)
            {
                SetEnabledByDesideType(View.Model.GetValue("FDesideGroup").ToString() == "0");
                SetEnabledByPassType(View.Model.GetValue("FPassGroup").ToString() == "0");
            }
            else
            {
                SetControlEnabled("FDetermineDeside", isEnabled);
                SetControlEnabled("FDetermineDesideResult", isEnabled);
                SetControlEnabled("FPercentDeside", isEnabled);
                SetControlEnabled("FPercentDesideResult", isEnabled);
                SetControlEnabled("FDeterminePass", isEnabled);
                SetControlEnabled("FPercentPass", isEnabled);
            }
        }

        /// <summary>
        /// Count and percent fields are mutually exclusive. true enables the count decision fields
        /// and disables the percent ones, and false does the opposite.
        /// </summary>
        private void SetEnabledByDesideType(bool isEnabled)
        {
            SetControlEnabled("FDetermineDeside", isEnabled);
            SetControlEnabled("FDetermineDesideResult", isEnabled);
            SetControlEnabled("FPercentDeside", !isEnabled);
            SetControlEnabled("FPercentDesideResult", !isEnabled);
        }

        /// <summary>
        /// The same exclusive switch for the pass threshold: count when true, percent when false.
        /// </summary>
        private void SetEnabledByPassType(bool isEnabled)
        {
            SetControlEnabled("FDeterminePass", isEnabled);
            SetControlEnabled("FPercentPass", !isEnabled);
        }

        /// <summary>
        /// Keeps the notification options consistent as fields change. Toggling repeat send updates
        /// its detail fields. Any change to a channel checkbox or its time recomputes whether
        /// repeat send is allowed. Email and immediate-send changes also show the NowSendVerify
        /// warning, whose result is ignored here.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // 勾选是否重复通知
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FCheckRepeatSend"))
            {
                bool value = ObjectUtils.Object2Bool(Model.GetValue("FCheckRepeatSend"), false);
                SetRepeatNoticeInfo(value);
            }
            else if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FCheckEmail") || StringUtils.EqualsIgnoreCase(e.Field.Key, "FCheckMobile") || StringUtils.EqualsIgnoreCase(e.Field.Key, "FCheckXunTong") || StringUtils.EqualsIgnoreCase(e.Field.Key, "FSendMailTime") || StringUtils.EqualsIgnoreCase(e.Field.Key, "FSendMailMinute") || StringUtils.EqualsIgnoreCase(e.Field.Key, "FSendSMSTime") || StringUtils.EqualsIgnoreCase(e.Field.Key, "FSendSMSMinute") ||
                StringUtils.EqualsIgnoreCase(e.Field.Key, "FSendXunTongTime") || StringUtils.EqualsIgnoreCase(e.Field.Key, "FSendXunTongMinute"))
            {
                SetCheckRepeatSendEnable();
                if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FCheckEmail"))
                {
                    NowSendVerify();
                }
            }
            else if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FChkNowSend"))
            {
                // 勾选了立刻通知
                NowSendVerify();
            }
        }

        /// <summary>
        /// Returns false only when immediate send and email notification are both on and the email
        /// time and minutes are both 0. For example, 0 hours and 5 minutes passes. SMS and XunTong
        /// timings are not checked here.
        /// </summary>
        private bool NowSendVerify()
        {
            bool isNowSend = ObjectUtils.Object2Bool(Model.GetValue("FChkNowSend"), false);
            if (isNowSend)
            {
                bool isCheckEmail = ObjectUtils.Object2Bool(Model.GetValue("FCheckEmail"), false);
                if (isCheckEmail)
                {
                    int sendMailTime = ObjectUtils.Object2Int(Model.GetValue("FSendMailTime"), 0);
                    int sendMailMinute = ObjectUtils.Object2Int(Model.GetValue("FSendMailMinute"), 0);
                    if (sendMailTime == 0 && sendMailMinute == 0)
                    {
                        View.ShowWarnningMessage(ResManager.LoadKDString("启用了立刻发送，发送邮件的超时时间必须大于0。", "002523030046875", SubSystemType.WF));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 根据是否勾选重复通知，设置默认值，和控件可操作属性
        /// </summary>
        private void SetRepeatNoticeInfo(bool isEnabled)
        {
            // Does nothing when the layout lacks either the frequency control or the maximum-count
            // control.
            if (View.LayoutInfo.GetControlAppearance("FREPEATNOTICEMINUTE") == null || View.LayoutInfo.GetControlAppearance("FREPEATNOTICEMAX") == null)
            {
                return;
            }

            SetControlEnabled("FREPEATNOTICEMINUTE", isEnabled);
            SetControlEnabled("FREPEATNOTICEMAX", isEnabled);
            // 取消勾选后，控制频率和提示次数清零
            if (!isEnabled)
            {
                // Unchecking resets both the notice frequency and the maximum count to 0, so
                // disabled repeat notices store no leftover settings.
                View.Model.SetValue("FREPEATNOTICEMINUTE", 0);
                View.Model.SetValue("FREPEATNOTICEMAX", 0);
            }
        }

        /// <summary>
        /// Repeat send is allowed only when at least one channel is checked and every checked
        /// channel has the same time and the same minute value. A single checked channel always
        /// qualifies, and no checked channel never does. Missing values count as 0.
        /// </summary>
        private void SetCheckRepeatSendEnable()
        {
            if (View.LayoutInfo.GetControlAppearance("FCheckRepeatSend") == null)
            {
                return;
            }

            bool enable = false;
            List<int> times;
            List<int> minutes;
            bool isCheckEmail = ObjectUtils.Object2Bool(Model.GetValue("FCheckEmail"), false);
            bool isCheckMobile = ObjectUtils.Object2Bool(Model.GetValue("FCheckMobile"), false);
            bool isCheckXunTong = ObjectUtils.Object2Bool(Model.GetValue("FCheckXunTong"), false);
            if (isCheckEmail || isCheckMobile || isCheckXunTong)
            {
                times = new List<int>();
                minutes = new List<int>();
                if (isCheckEmail)
                {
                    times.Add(ObjectUtils.Object2Int(Model.GetValue("FSendMailTime"), 0));
                    minutes.Add(ObjectUtils.Object2Int(Model.GetValue("FSendMailMinute"), 0));
                }

                if (isCheckMobile)
                {
                    times.Add(ObjectUtils.Object2Int(Model.GetValue("FSendSMSTime"), 0));
                    minutes.Add(ObjectUtils.Object2Int(Model.GetValue("FSendSMSMinute"), 0));
                }
                if (isCheckXunTong)
                {
                    times.Add(ObjectUtils.Object2Int(Model.GetValue("FSendXunTongTime"), 0));
                    minutes.Add(ObjectUtils.Object2Int(Model.GetValue("FSendXunTongMinute"), 0));
                }
                // Distinct().Count() == 1 means all collected values are equal. For example, email
                // 2h/0m with SMS 2h/0m enables repeat send, while email 2h/0m with SMS 1h/30m
                // disables it.
                enable = (times.Distinct<int>().Count() == 1 && minutes.Distinct<int>().Count() == 1);
            }

            SetControlEnabled("FCheckRepeatSend", enable);
            // When repeat send is not allowed, the checkbox is also unchecked and the frequency
            // and count are zeroed. An earlier choice cannot survive once the channels diverge.
            if (!enable)
            {
                Model.SetValue("FCheckRepeatSend", false);
                SetRepeatNoticeInfo(false);
            }
        }

        /// <summary>
        /// Loads every header field from the ApprovalAction, then the participants, the vote rules,
        /// the outcome grid and the variable captions. SetActions relies on _operations from
        /// OnInitialize to show operation names, and SetVariable displays the cached variables.
        /// </summary>
        protected override void SetValue()
        {
            ApprovalAction approvalAction = _wfElement.ActionEvent as ApprovalAction;
            SetLocaleValue("FDisplayName", approvalAction.DisplayName);
            SetLocaleValue("FDescription", approvalAction.Description);
            SetConstArgument("FNodeNameWrite", approvalAction.NodeNameWrite);
            SetConstArgument("FNodeNameWriteKey", approvalAction.NodeNameWriteKey);
            SetConstArgument("FApprovalItemWrite", approvalAction.ApprovalItemWrite);
            SetConstArgument("FApprovalItemWriteKey", approvalAction.ApprovalItemWriteKey);
            SetConstArgument("FApprovalUsersWrite", approvalAction.ApprovalUsersWrite);
            SetConstArgument("FApprovalUsersWriteKey", approvalAction.ApprovalUsersWriteKey);
            SetConstArgument("FApprovaltimeWrite", approvalAction.ApprovaltimeWrite);
            SetConstArgument("FApprovaltimeWriteKey", approvalAction.ApprovaltimeWriteKey);
            SetConstArgument("FApprovalOpinionWrite", approvalAction.ApprovalOpinionWrite);
            SetConstArgument("FApprovalOpinionWriteKey", approvalAction.ApprovalOpinionWriteKey);
            SetConstArgumentForDynamicText("FTitle", approvalAction.MessageTitle);
            SetConstArgumentForDynamicText("FContent", approvalAction.MessageContent);
            object approvalLevel = approvalAction.ApprovalLevel;
            // An unset approval level is shown as a blank field. Otherwise the stored enum is
            // shown as its integer value.
            if (!string.IsNullOrWhiteSpace(Convert.ToString(approvalLevel)))
            {
                View.Model.SetValue("FApprovalLevel", Convert.ToInt32(approvalLevel));
            }
            else
            {
                View.Model.SetValue("FApprovalLevel", "");
            }

            SetConstArgument("FIsLock", approvalAction.IsAllowLock);
            SetConstArgument("FAllowForward", approvalAction.IsAllowForward);
            SetConstArgument("FAllowAddsign", approvalAction.IsAllowAddsign);
            SetConstArgument("FAllowPassRound", approvalAction.IsAllowPassRound);
            SetConstArgument("FBatchDeal", approvalAction.IsAllowBatchDeal);

            SetConstArgument("FCheckEmail", approvalAction.IsMailNotice);
            SetConstArgument("FCheckMobile", approvalAction.IsSMSNotice);
            SetConstArgument("FCheckXunTong", approvalAction.IsXunTongNotice);
            SetConstArgument("FSendMailTime", approvalAction.SendMailTime);
            SetConstArgument("FSendSMSTime", approvalAction.SendSMSTime);
            SetConstArgument("FSendXunTongTime", approvalAction.SendXunTongTime);
            SetConstArgument("FSendMailMinute", approvalAction.SendMailMinute);
            SetConstArgument("FSendSMSMinute", approvalAction.SendSMSMinute);
            SetConstArgument("FSendXunTongMinute", approvalAction.SendXunTongMinute);
            // Nullable flags get an explicit default when absent. Of the null-checked flags in
            // this method, only CanReject defaults to true; all the others default to false.
            if (approvalAction.CanSpecifyNext == null)
            {
                View.Model.SetValue("FCanSpecifyNext", false);
            }
            else
            {
                SetConstArgument("FCanSpecifyNext", approvalAction.CanSpecifyNext);
            }

            if (approvalAction.CanReject == null)
            {
                View.Model.SetValue("FCanReject", true);
            }
            else
            {
                SetConstArgument("FCanReject", approvalAction.CanReject);
            }

            if (approvalAction.IsRejectStartNode == null)
            {
                View.Model.SetValue("FIsRejectStartNode", false);
            }
            else
            {
                SetConstArgument("FIsRejectStartNode", approvalAction.IsRejectStartNode);
            }

            if (approvalAction.Esignature == null)
            {
                View.Model.SetValue("FEsignature", false);
            }
            else
            {
                SetConstArgument("FEsignature", approvalAction.Esignature);
            }
            if (approvalAction.IsMobileEsignature == null)
            {
                View.Model.SetValue("FIsMobileEsignature", false);
            }
            else
            {
                SetConstArgument("FIsMobileEsignature", approvalAction.IsMobileEsignature);
            }
            if (approvalAction.ApprovalWithGUI == null)
            {
                View.Model.SetValue("FApprovalWithGUI", false);
            }
            else
            {
                SetConstArgument("FApprovalWithGUI", approvalAction.ApprovalWithGUI);
            }

            if (approvalAction.CanJump == null)
            {
                View.Model.SetValue("FCanJump", false);
            }
            else
            {
                SetConstArgument("FCanJump", approvalAction.CanJump);
            }
            if (approvalAction.IsMustMobileApproval == null)
            {
                View.Model.SetValue("FIsMustMobileApproval", false);
            }
            else
            {
                SetConstArgument("FIsMustMobileApproval", approvalAction.IsMustMobileApproval);
            }
            if (approvalAction.ForbidAutoExecute == null)
            {
                View.Model.SetValue("FForbidAutoExecute", false);
            }
            else
            {
                SetConstArgument("FForbidAutoExecute", approvalAction.ForbidAutoExecute);
            }
            SetConstArgument("FCanAddParticipant", approvalAction.CanAddParticipant);
            SetConstArgument("FTimeoutDeal", approvalAction.CanTimeoutDeal);
            SetConstArgument("FTimeoutHours", approvalAction.TimeoutHours);
            SetConstArgument("FTimeoutMinute", approvalAction.TimeoutMinute);
            SetConstArgument("FRadioGroup", approvalAction.TimeoutStrategy);
            SetConstArgument("FAutoApproval", approvalAction.AutoApproval);
            SetConstArgument("FTimeOutDealWith", approvalAction.TimeOutDealWith);
            SetConstArgument("FJumpNoReceiver", approvalAction.JumpNoReceiver);
            SetConstArgument("FCheckRepeatSend", approvalAction.IsRepeatSend);
            SetConstArgument("FRepeatNoticeMinute", approvalAction.RepeatNoticeMinute);
            SetConstArgument("FRepeatNoticeMax", approvalAction.RepeatNoticeMax);
            SetConstArgument("FChkNowSend", approvalAction.IsNowSend);
            // The grid loaders run last so that the header fields they may read, such as
            // FCountersign, are already set.
            SetParticipantsValue();
            SetVoteRule();
            SetActions();
            SetVariable();
        }

        /// <summary>
        /// Writes every form field back into the ApprovalAction, mirroring SetValue. GetVoteRule
        /// can throw WorkflowException. Fields assigned before it are already written into the
        /// action when it throws, and the actions and variables after it are not.
        /// </summary>
        protected override void GetValue()
        {
            ApprovalAction approvalAction = _wfElement.ActionEvent as ApprovalAction;
            approvalAction.DisplayName = GetLocaleValue("FDisplayName");
            approvalAction.Description = GetLocaleValue("FDescription");
            approvalAction.NodeNameWrite = GetConstArgument<InArgument<string>>("FNodeNameWrite");
            approvalAction.NodeNameWriteKey = GetConstArgument<InArgument<string>>("FNodeNameWriteKey");
            approvalAction.ApprovalItemWrite = GetConstArgument<InArgument<string>>("FApprovalItemWrite");
            approvalAction.ApprovalItemWriteKey = GetConstArgument<InArgument<string>>("FApprovalItemWriteKey");
            approvalAction.ApprovalUsersWrite = GetConstArgument<InArgument<string>>("FApprovalUsersWrite");
            approvalAction.ApprovalUsersWriteKey = GetConstArgument<InArgument<string>>("FApprovalUsersWriteKey");
            approvalAction.ApprovaltimeWrite = GetConstArgument<InArgument<string>>("FApprovaltimeWrite");
            approvalAction.ApprovaltimeWriteKey = GetConstArgument<InArgument<string>>("FApprovaltimeWriteKey");
            approvalAction.ApprovalOpinionWrite = GetConstArgument<InArgument<string>>("FApprovalOpinionWrite");
            approvalAction.ApprovalOpinionWriteKey = GetConstArgument<InArgument<string>>("FApprovalOpinionWriteKey");
            approvalAction.MessageTitle = GetConstArgumentForDynamicText<InArgument<string>>("FTitle");
            approvalAction.MessageContent = GetConstArgumentForDynamicText<InArgument<string>>("FContent");
            object value = View.Model.GetValue("FApprovalLevel");
            // A blank approval level is stored as EnumApprovalLevel.All. Any other value is cast
            // from its integer.
            if (value != null && !string.IsNullOrWhiteSpace(Convert.ToString(value)))
            {
                approvalAction.ApprovalLevel = (EnumApprovalLevel)Convert.ToInt32(value);
            }
            else
            {
                approvalAction.ApprovalLevel = EnumApprovalLevel.All;
            }

            approvalAction.IsAllowLock = GetConstArgument<InArgument<bool>>("FIsLock");
            approvalAction.IsAllowForward = GetConstArgument<InArgument<bool>>("FAllowForward");
            approvalAction.IsAllowAddsign = GetConstArgument<InArgument<bool>>("FAllowAddsign");
            approvalAction.IsAllowPassRound = GetConstArgument<InArgument<bool>>("FAllowPassRound");
            approvalAction.IsAllowBatchDeal = GetConstArgument<InArgument<bool>>("FBatchDeal");
            approvalAction.IsMailNotice = GetConstArgument<InArgument<bool>>("FCheckEmail");
            approvalAction.IsSMSNotice = GetConstArgument<InArgument<bool>>("FCheckMobile");
            approvalAction.IsXunTongNotice = GetConstArgument<InArgument<bool>>("FCheckXunTong");
            approvalAction.SendMailTime = GetConstArgument<InArgument<int>>("FSendMailTime");
            approvalAction.SendSMSTime = GetConstArgument<InArgument<int>>("FSendSMSTime");
            approvalAction.SendXunTongTime = GetConstArgument<InArgument<int>>("FSendXunTongTime");
            approvalAction.SendMailMinute = GetConstArgument<InArgument<int>>("FSendMailMinute");
            approvalAction.SendSMSMinute = GetConstArgument<InArgument<int>>("FSendSMSMinute");
            approvalAction.SendXunTongMinute = GetConstArgument<InArgument<int>>("FSendXunTongMinute");
            approvalAction.CanSpecifyNext = GetConstArgument<InArgument<bool>>("FCanSpecifyNext");
            approvalAction.CanAddParticipant = GetConstArgument<InArgument<bool>>("FCanAddParticipant");
            approvalAction.CanTimeoutDeal = GetConstArgument<InArgument<bool>>("FTimeoutDeal");
            approvalAction.TimeoutHours = GetConstArgument<InArgument<int>>("FTimeoutHours");
            approvalAction.TimeoutMinute = GetConstArgument<InArgument<int>>("FTimeoutMinute");
            approvalAction.TimeoutStrategy = GetConstArgument<InArgument<FlowTimeoutStrategy>>("FRadioGroup");
            approvalAction.AutoApproval = GetConstArgument<InArgument<string>>("FAutoApproval");
            approvalAction.TimeOutDealWith = GetConstArgument<InArgument<long>>("FTimeOutDealWith");
            approvalAction.JumpNoReceiver = GetConstArgument<InArgument<bool>>("FJumpNoReceiver");
            approvalAction.CanReject = GetConstArgument<InArgument<bool>>("FCanReject");
            approvalAction.IsRejectStartNode = GetConstArgument<InArgument<bool>>("FIsRejectStartNode");
            approvalAction.Esignature = GetConstArgument<InArgument<bool>>("FEsignature");
            approvalAction.IsMobileEsignature = GetConstArgument<InArgument<bool>>("FIsMobileEsignature");
            approvalAction.ApprovalWithGUI = GetConstArgument<InArgument<bool>>("FApprovalWithGUI");
            approvalAction.CanJump = GetConstArgument<InArgument<bool>>("FCanJump");
            approvalAction.IsMustMobileApproval = GetConstArgument<InArgument<bool>>("FIsMustMobileApproval");
            approvalAction.ForbidAutoExecute = GetConstArgument<InArgument<bool>>("FForbidAutoExecute");
            approvalAction.IsNowSend = GetConstArgument<InArgument<bool>>("FChkNowSend");
            approvalAction.IsRepeatSend = GetConstArgument<InArgument<bool>>("FCheckRepeatSend");
            approvalAction.RepeatNoticeMinute = GetConstArgument<InArgument<int>>("FRepeatNoticeMinute");
            approvalAction.RepeatNoticeMax = GetConstArgument<InArgument<int>>("FRepeatNoticeMax");
            // The grid writers come last. GetActions replaces the Actions argument and the
            // target-node list, and GetVariable replaces the three variable arguments.
            GetParticipantsValue();
            GetVoteRule();
            GetActions();
            GetVariable();
        }

        /// <summary>
        /// Fills the countersign grid from the stored rules, creating rows only when the rules
        /// outnumber the existing rows. With no stored rules it returns and leaves the header and
        /// grid untouched.
        /// </summary>
        private void SetVoteRule()
        {
            ApprovalAction actionEvent = _wfElement.ActionEvent as ApprovalAction;
            IEnumerable<VoteRule> enumerable = null;
            if (actionEvent.VoteRule != null)
            {
                enumerable = WorkflowElementExtend.GetConstValue(actionEvent.VoteRule);
            }

            if (enumerable == null || enumerable.Count() == 0)
            {
                return;
            }
            int entryRowCount = View.Model.GetEntryRowCount("FCouterSigns");
            int num = 0;
            foreach (VoteRule item in enumerable)
            {
                // Every rule writes the header flags, so the last rule's countersign and serial
                // settings are the ones that remain.
                View.Model.SetValue("FCountersign", item.IsCountersign);
                View.Model.SetValue("FIsSerialModel", item.IsSerialModel);
                if (num >= entryRowCount)
                {
                    View.Model.CreateNewEntryRow("FCouterSigns");
                }

                View.Model.SetValue("FDesideResult", item.DesideResult, num);
                VoteType desideType = item.DesideType;
                View.Model.SetValue("FDesideGroup", (int)desideType, num);
                // FDeside holds either a fixed count or a ratio depending on the decision type.
                // FPass below follows the same rule for the pass type.
                if (desideType == VoteType.Count)
                {
                    View.Model.SetValue("FDeside", item.DetermineDeside, num);
                }
                else
                {
                    View.Model.SetValue("FDeside", item.PercentDeside, num);
                }
                VoteType passType = item.PassType;
                View.Model.SetValue("FPassGroup", (int)passType, num);
                if (passType == VoteType.Count)
                {
                    View.Model.SetValue("FPass", item.DeterminePass, num);
                }
                else
                {
                    View.Model.SetValue("FPass", item.PercentPass, num);
                }

                num++;
            }
        }

        /// <summary>
        /// Writes the countersign rules back. With countersigning off, VoteRule becomes null.
        /// Otherwise each row that has a decision result becomes a rule, and rows with a blank
        /// result are skipped without error. Every rule shares the header's serial-mode flag.
        /// </summary>
        private void GetVoteRule()
        {
            ApprovalAction actionEvent = _wfElement.ActionEvent as ApprovalAction;
            object value = View.Model.GetValue("FCountersign");
            if (value == null || !Convert.ToBoolean(value))
            {
                actionEvent.VoteRule = null;
                return;
            }
            bool isSerialModel = Convert.ToBoolean(View.Model.GetValue("FIsSerialModel"));
            actionEvent.VoteRule = new InArgument<IEnumerable<VoteRule>>();
            int entryRowCount = View.Model.GetEntryRowCount("FCouterSigns");
            List<VoteRule> list = new List<VoteRule>(entryRowCount);
            for (int i = 0; i < entryRowCount; i++)
            {
                VoteRule voteRule = new VoteRule
                {
                    IsCountersign = true
                };
                voteRule.IsSerialModel = isSerialModel;
                object desideResult = View.Model.GetValue("FDesideResult", i);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(desideResult))
                {
                    voteRule.DesideResult = desideResult.ToString();
                    object desideGroup = View.Model.GetValue("FDesideGroup", i);
                    object desideValue = View.Model.GetValue("FDeside", i);
                    object passGroup = View.Model.GetValue("FPassGroup", i);
                    object passValue = View.Model.GetValue("FPass", i);
                    // A row with a decision result must also have both types and both values,
                    // otherwise saving stops with an exception.
                    if (CheckVoteRule(desideGroup, desideValue, passGroup, passValue))
                    {
                        throw new WorkflowException(ResManager.LoadKDString("会签策略设置，投票结果类型，投票结果数，投票人数类型，投票人数 不能为空！", "002406030017599", SubSystemType.WF));
                    }

                    VoteType desideTypeEntry = (VoteType)Convert.ToInt32(desideGroup);
                    voteRule.DesideType = desideTypeEntry;
                    if (desideTypeEntry == VoteType.Count)
                    {
                        int determineDeside = Convert.ToInt32(desideValue);
                        voteRule.DetermineDeside = determineDeside;
                    }
                    else
                    {
                        decimal percentDeside = Convert.ToDecimal(desideValue);
                        voteRule.PercentDeside = percentDeside;
                    }
                    VoteType passTypeEntry = (VoteType)Convert.ToInt32(passGroup);
                    voteRule.PassType = passTypeEntry;
                    if (passTypeEntry == VoteType.Count)
                    {
                        int determinePass = Convert.ToInt32(passValue);
                        voteRule.DeterminePass = determinePass;
                    }
                    else
                    {
                        decimal num = Convert.ToDecimal(passValue);
                        // Only the pass ratio is capped. For example, 0.6 is accepted and 1.5
                        // throws. The decision ratio has no range check here.
                        if (num > new decimal(1))
                        {
                            throw new WorkflowException(ResManager.LoadKDString("比例值不能大于1！", "002406030017602", SubSystemType.WF));
                        }

                        voteRule.PercentPass = num;
                    }
                    list.Add(voteRule);
                }
            }
            // value is already known to be true at this point, so the test reduces to requiring at
            // least one configured rule.
            if (Convert.ToBoolean(value) && list.Count == 0)
            {
                throw new WorkflowException(ResManager.LoadKDString("勾选了支持会签策略后，至少要配置一条会签策略", "002406030017605", SubSystemType.WF));
            }

            WorkflowElementExtend.SetConstValue(actionEvent.VoteRule, list);
        }

        /// <summary>
        /// Returns true when any of the four values is null, empty or whitespace, meaning the rule
        /// is incomplete.
        /// </summary>
        private bool CheckVoteRule(object desideType, object deside, object passType, object pass)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(desideType) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(deside) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(passType) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(pass))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the outcome grid from the stored outcomes. When none are stored, it uses the
        /// three built-in defaults. Rows are deleted from the last index down, so each deletion
        /// leaves the remaining lower indexes valid.
        /// </summary>
        private void SetActions()
        {
            int entryRowCount = View.Model.GetEntryRowCount("FActions");
            int num = entryRowCount - 1;
            while (num >= 0)
            {
                View.Model.DeleteEntryRow("FActions", num);
                num--;
            }
            ApprovalAction actionEvent = _wfElement.ActionEvent as ApprovalAction;
            IEnumerable<AssignResult> enumerable = null;
            if (actionEvent.Actions != null)
            {
                enumerable = WorkflowElementExtend.GetConstValue(actionEvent.Actions);
            }

            if (ListUtils.IsEmpty(enumerable))
            {
                enumerable = GetDefaultActions();
            }

            int rowIndex = 0;
            using IEnumerator<AssignResult> enumerator = enumerable.GetEnumerator();
            while (enumerator.MoveNext())
            {
                AssignResult result = enumerator.Current;
                View.Model.CreateNewEntryRow("FActions");
                View.Model.SetItemValueByID("FCode", result.Id, rowIndex);
                View.Model.SetItemValueByID("FName", result.Name, rowIndex);
                View.Model.SetValue("FChkSave", result.bSave == AssignOperationOption.Save, rowIndex);
                // A row gets the default marker when it is row 0 and no default is stored, or when
                // its Id equals the stored default. For example, a stored default "Reject" marks
                // only the row whose Id is Reject.
                if (rowIndex == 0 && (actionEvent.DefaultResult == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(WorkflowElementExtend.GetConstValue(actionEvent.DefaultResult))) || (actionEvent.DefaultResult != null && WorkflowElementExtend.GetConstValue(actionEvent.DefaultResult) == result.Id))
                {
                    View.Model.SetItemValueByID("FDefault", ResManager.LoadKDString("是", "002406030022974", SubSystemType.WF), rowIndex);
                }
                // Operation keys are matched case-insensitively against _operations. When there is
                // no match, or _operations is null, the name and key cells stay empty.
                FormOperation formOperation = _operations?.FirstOrDefault((FormOperation t) => StringUtils.EqualsIgnoreCase(t.Operation, result.OperationKey));
                if (formOperation != null)
                {
                    View.Model.SetItemValueByID("FOperationName", formOperation.OperationName.ToString(null), rowIndex);
                    View.Model.SetItemValueByID("FOperationKey", formOperation.Operation, rowIndex);
                }

                View.Model.SetValue("FApprovalType", (int)result.ApprovalType, rowIndex);

                // The approval type is stored as its integer enum value, and the flags are copied
                // as they are. The cancel operation is resolved the same way as the main
                // operation.
                View.Model.SetValue("FAllowRejectReturn", result.AllowRejectReturn, rowIndex);
                View.Model.SetValue("FOpinionMustInput", result.OpinionMustInput, rowIndex);
                View.Model.SetValue("FOpinionDefaultValue", result.OpinionDefaultValue, rowIndex);
                View.Model.SetValue("FAllowCancel", result.AllowCancel, rowIndex);
                FormOperation formOperation2 = _operations?.FirstOrDefault((FormOperation t) => StringUtils.EqualsIgnoreCase(t.Operation, result.CancelOperationKey));
                if (formOperation2 != null)
                {
                    View.Model.SetItemValueByID("FCancelOperationName", formOperation2.OperationName.ToString(null), rowIndex);
                    View.Model.SetItemValueByID("FCancelOperationKey", formOperation2.Operation, rowIndex);
                }

                rowIndex++;
            }
        }

        /// <summary>
        /// Converts the outcome grid into AssignResult objects and rebuilds _wfElement.AssignTarget
        /// from scratch. Each row's code maps to its chosen target node. The checkbox cells are
        /// cast directly to bool, so they must hold boolean values.
        /// </summary>
        private void GetActions()
        {
            ApprovalAction actionEvent = _wfElement.ActionEvent as ApprovalAction;
            _wfElement.AssignTarget = new List<WFKeyValuePair>();
            List<AssignResult> list = new List<AssignResult>();
            int entryRowCount = View.Model.GetEntryRowCount("FActions");
            for (int i = 0; i < entryRowCount; i++)
            {
                object value = View.Model.GetValue("FCode", i);
                object actionName = View.Model.GetValue("FName", i);
                object defaultCell = View.Model.GetValue("FDefault", i);
                object operationKey = View.Model.GetValue("FOperationKey", i);
                object targetNodeValue = View.Model.GetValue("FTargetNode", i);
                object chkSave = View.Model.GetValue("FChkSave", i);
                object allowCancel = View.Model.GetValue("FAllowCancel", i);
                object allowRejectReturn = View.Model.GetValue("FAllowRejectReturn", i);
                object cancelOperationKey = View.Model.GetValue("FCancelOperationKey", i);
                object opinionMustInput = View.Model.GetValue("FOpinionMustInput", i);
                object opinionDefaultValue = View.Model.GetValue("FOpinionDefaultValue", i);
                object approvalTypeValue = View.Model.GetValue("FApprovalType", i);
                // A blank approval type falls back to General.
                AssignResultApprovalType approvalType = AssignResultApprovalType.General;
                if (approvalTypeValue != null && !string.IsNullOrWhiteSpace(approvalTypeValue.ToString()))
                {
                    approvalType = (AssignResultApprovalType)Convert.ToInt32(approvalTypeValue);
                }
                // A row is kept when either its name or its code is non-blank. A row with only a
                // name gets an empty Id.
                if (actionName != null && !string.IsNullOrWhiteSpace(actionName.ToString()) || (value != null && !string.IsNullOrWhiteSpace(value.ToString())))
                {
                    string text = ((value != null) ? value.ToString() : "");
                    AssignResult item = new AssignResult
                    {
                        Id = text,
                        Name = actionName as LocaleValue,
                        OperationKey = operationKey as string,
                        bSave = (((bool)chkSave) ? AssignOperationOption.Save : AssignOperationOption.Approve),
                        AllowCancel = (bool)allowCancel,
                        AllowRejectReturn = (bool)allowRejectReturn,
                        CancelOperationKey = cancelOperationKey as string,
                        OpinionMustInput = ObjectUtils.Object2Bool(opinionMustInput, false),
                        OpinionDefaultValue = ObjectUtils.Object2String(opinionDefaultValue),
                        Version = 2,
                        ApprovalType = approvalType
                    };
                    list.Add(item);
                    // Only rows with a chosen target node add a pair. The blank combo entry from
                    // SetAssignTargetNodes produces no pair.
                    if (!string.IsNullOrEmpty(targetNodeValue.ToString()))
                    {
                        _wfElement.AssignTarget.Add(new WFKeyValuePair
                        {
                            Key = text,
                            Value = targetNodeValue.ToString()
                        });
                    }
                    // Each marked row replaces DefaultResult, so the last marked row wins. When no
                    // row is marked, DefaultResult keeps its previous value.
                    if (defaultCell != null && defaultCell.ToString() == ResManager.LoadKDString("是", "002406030022974", SubSystemType.WF))
                    {
                        actionEvent.DefaultResult = new InArgument<string>();
                        WorkflowElementExtend.SetConstValue(actionEvent.DefaultResult, text);
                    }
                }
            }
            // A new argument replaces Actions, holding only the rows kept above.
            actionEvent.Actions = new InArgument<IEnumerable<AssignResult>>();
            WorkflowElementExtend.SetConstValue(actionEvent.Actions, list);
        }

        /// <summary>
        /// Supplies three built-in outcomes with Ids Consent, Reject and Dissent. Each has a
        /// multi-language name and matching approval and result types. Only Dissent carries an
        /// operation key.
        /// </summary>
        private List<AssignResult> GetDefaultActions()
        {
            List<AssignResult> list = new List<AssignResult>();
            AssignResult assignResult = new AssignResult
            {
                Id = "Consent",
                Name = LocaleValue.Parse("/2052/审核通过/1033/Approval Successful/3076/審核通過"),
                ApprovalType = AssignResultApprovalType.Approved,
                ResultType = ApprovalAssignResult.Consent
            };
            list.Add(assignResult);
            AssignResult assignResult2 = new AssignResult
            {
                Id = "Reject",
                Name = LocaleValue.Parse("/2052/驳回重审/1033/Reject/3076/駁回重審"),
                ApprovalType = AssignResultApprovalType.Reject,
                ResultType = ApprovalAssignResult.Reject
            };
            list.Add(assignResult2);
            AssignResult assignResult3 = new AssignResult
            {
                Id = "Dissent",
                Name = LocaleValue.Parse("/2052/终止流程/1033/Terminate Flow/3076/終止流程"),
                ApprovalType = AssignResultApprovalType.Terminate,
                ResultType = ApprovalAssignResult.Dissent,
                OperationKey = "AbortWithUnAuditProcInst"
            };
            list.Add(assignResult3);
            return list;
        }

        /// <summary>
        /// Each call creates three fresh arguments. A cached variable that is null leaves its
        /// argument unbound, and a non-null one is bound to it.
        /// </summary>
        private void GetVariable()
        {
            ApprovalAction actionEvent = _wfElement.ActionEvent as ApprovalAction;
            actionEvent.FormId = new InArgument<string>();
            if (_formIdVar != null)
            {
                WorkflowElementExtend.SetVariable(actionEvent.FormId, _formIdVar);
            }

            actionEvent.FormKey = new InArgument<string>();
            if (_keyValueVar != null)
            {
                WorkflowElementExtend.SetVariable(actionEvent.FormKey, _keyValueVar);
            }

            actionEvent.VariableName = new OutArgument<string>();
            if (_actionResultVar != null)
            {
                WorkflowElementExtend.SetVariable(actionEvent.VariableName, _actionResultVar);
            }
        }

        /// <summary>
        /// Shows each cached variable's DisplayName, or its VarName when the display name is blank.
        /// A null cache leaves its field unchanged.
        /// </summary>
        private void SetVariable()
        {
            _ = _wfElement.ActionEvent;
            if (_formIdVar != null)
            {
                string value = (string.IsNullOrWhiteSpace(_formIdVar.DisplayName) ? _formIdVar.VarName : _formIdVar.DisplayName);
                View.Model.SetValue("FBillType", value);
            }

            if (_keyValueVar != null)
            {
                string billIdName = (string.IsNullOrWhiteSpace(_keyValueVar.DisplayName) ? _keyValueVar.VarName : _keyValueVar.DisplayName);
                View.Model.SetValue("FBillId", billIdName);
            }

            if (_actionResultVar != null)
            {
                string assignResultName = (string.IsNullOrWhiteSpace(_actionResultVar.DisplayName) ? _actionResultVar.VarName : _actionResultVar.DisplayName);
                View.Model.SetValue("FAssignResult", assignResultName);
            }
        }

        /// <summary>
        /// Fills the FTargetNode combo with a blank first entry and then one entry per target
        /// activity, using the activity id as the value. Without target nodes the combo is left as
        /// it is.
        /// </summary>
        private void SetAssignTargetNodes()
        {
            if (_wfElement.TargetNodes == null)
            {
                return;
            }
            List<EnumItem> list = new List<EnumItem>();
            EnumItem item = new EnumItem
            {
                Caption = new LocaleValue(),
                Value = "",
                EnumId = ""
            };
            list.Add(item);
            foreach (ActivityView targetNode in _wfElement.TargetNodes)
            {
                item = new EnumItem
                {
                    Caption = targetNode.ActivityName,
                    Value = targetNode.ActivityId.ToString(),
                    EnumId = targetNode.ActivityId.ToString()
                };
                list.Add(item);
            }
            ComboFieldEditor control = View.GetControl<ComboFieldEditor>("FTargetNode");
            control.SetComboItems(list);
        }

        /// <summary>
        /// Builds the auto-approval items: a placeholder first, then one item per outcome row in
        /// grid order, with the row code as value and id and the row name as caption in the user's
        /// locale. Blank and repeated rows are not filtered.
        /// </summary>
        private List<EnumItem> GetApprovalEnumList()
        {
            List<EnumItem> list = new List<EnumItem>();
            EnumItem actionItem = new EnumItem { Value = "", Caption = new LocaleValue() };
            list.Add(actionItem);
            int entryRowCount = View.Model.GetEntryRowCount("FActions");
            for (int i = 0; i < entryRowCount; i++)
            {
                string text = Convert.ToString(View.Model.GetValue("FCode", i));
                string value = Convert.ToString(View.Model.GetValue("FName", i));
                actionItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType))
                {
                    Value = text,
                    EnumId = text,
                    Caption = new LocaleValue(value, base.Context.UserLocale.LCID)
                };
                list.Add(actionItem);
            }
            return list;
        }

        /// <summary>
        /// Removes three variable entries from the dynamic-text source list, then hands the same
        /// list to both the title and the content controls.
        /// </summary>
        private void SetDynamicText()
        {
            JSONArray designDynamicTextData = DesignDynamicTextData;
            string[] needRemoveItemNames = new string[3] { "WF.GetPostData(WF.OriginatorPost)", "WF.GetPostDataById(WF.OriginatorPostId)", "WF.PreviousActionResult" };
            // Only array entries with more than four elements whose element at index 1 names one
            // of the three expressions are collected. They are removed after the search so that
            // the list is not changed while FindAll scans it.
            var temp = designDynamicTextData.FindAll((object o) => o is JSONArray jsonArray && jsonArray.Count > 4 && needRemoveItemNames.Contains(ObjectUtils.Object2String(jsonArray[1])));
            if (temp.Count > 0)
            {
                foreach (var item in temp)
                {
                    designDynamicTextData.Remove(item);
                }
            }
            View.GetControl<WorkflowDynamicText>("FTitle").SetPropertyData(designDynamicTextData);
            View.GetControl<WorkflowDynamicText>("FContent").SetPropertyData(designDynamicTextData);
        }

        /// <summary>
        /// Opens the variable picker modally with the variables filtered for this field key,
        /// serialized to JSON under "inputData". The callback captures fieldKey so that the result
        /// updates the right field and cache.
        /// </summary>
        private void F7VariableSelect(string fieldKey)
        {
            DynamicFormShowParameter showModel = new DynamicFormShowParameter();
            showModel.FormId = "WF_D_VariableSelect";
            showModel.OpenStyle.ShowType = ShowType.Modal;
            List<VariableView> filterVariables = ProcDesignUtils.GetFilterVariables(_wfElement.VarList, fieldKey);
            showModel.CustomParams.Add("inputData", JsonConvert.SerializeObject(filterVariables));
            View.ShowForm(showModel, delegate (FormResult action)
            {
                OnVariableWindowReturn(fieldKey, action);
            });
        }
        /// <summary>
        /// Opens the operation picker modally with the business form id and the approval-flow
        /// process type. The captured field key and row tell the callback which columns and row to
        /// fill.
        /// </summary>
        private void F7OperationSelect(string fieldKey, int row)
        {
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.FormId = "WF_D_OperationSelect";
            dynamicFormShowParameter.OpenStyle.ShowType = ShowType.Modal;
            dynamicFormShowParameter.CustomParams.Add("inputData", _wfElement.FormId);
            dynamicFormShowParameter.CustomComplexParams.Add("processType", ProcessType.Approvalflow);
            View.ShowForm(dynamicFormShowParameter, delegate (FormResult returnData)
            {
                OnOperationWindowReturn(fieldKey, returnData, row);
            });
        }

        /// <summary>
        /// Opens the opinion list as a single-select lookup with a fresh page id, filtered by
        /// GetOpinionFilter for this row. The first selected row's Name goes into the field. A null
        /// result or an empty selection leaves the field unchanged.
        /// </summary>
        private void F7OpinionSelect(string fieldKey, int row)
        {
            ListShowParameter listShowParameter = new ListShowParameter();
            listShowParameter.PageId = Guid.NewGuid().ToString();
            listShowParameter.FormId = "WF_OpinionInfo";
            listShowParameter.MultiSelect = false;
            listShowParameter.IsLookUp = true;
            // 设置意见查询过滤条件
            string opinionFilter = GetOpinionFilter(row);
            listShowParameter.ListFilterParameter.Filter = opinionFilter; // 设置过滤条件
            View.ShowForm(listShowParameter, delegate (FormResult result)
            {
                if (result == null)
                {
                    return;
                }
                ListSelectedRowCollection selectedRows = result.ReturnData as ListSelectedRowCollection;
                if (selectedRows == null || selectedRows.Count == 0)
                {
                    return;
                }
                ListSelectedRow listSelectedRow = selectedRows[0];
                string name = listSelectedRow.Name;
                Model.SetValue(fieldKey, name, row);
            });
        }

        private string GetOpinionFilter(int row)
        {
            // Single quotes in the form id are doubled before it is placed in the SQL-style
            // filter. For example, O'X becomes 'O''X'.
            string formId = (_wfElement.FormId ?? "").Replace("'", "''");
            // The filter keeps opinions whose object type is a single space or this form, that are
            // public or private to the current user, and that match the row's approval type when
            // one is set.
            string filterString = string.Format(" (FObjectTypeId = ' ' OR FObjectTypeId = '{0}') ", formId);
            filterString = StringUtils.JoinFilterString(filterString, string.Format(" (FIsPrivate = '0' OR (FIsPrivate = '1' AND FCreatorId = {0})) ", this.View.Context.UserId), "AND");
            string approvalType = ObjectUtils.Object2String(Model.GetValue("FApprovalType", row));
            if (!string.IsNullOrWhiteSpace(approvalType))
            {
                filterString = StringUtils.JoinFilterString(filterString, string.Format(" FApprovalType = '{0}' ", approvalType.Replace("'", "''")), "AND");
            }
            return filterString;
        }

        /// <summary>
        /// Opens the process-context form with the process-scope variables, serialized to JSON, and
        /// the business form id.
        /// </summary>
        private void F7ProcessContext()
        {
            List<VariableView> procVariables = _wfElement.VarList.FindAll((VariableView n) => n.Scope == VariableScope.Process);
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.FormId = "WF_D_ProcessContext";
            dynamicFormShowParameter.CustomParams.Add("procVariables", JsonConvert.SerializeObject(procVariables));
            dynamicFormShowParameter.CustomParams.Add("formId", _wfElement.FormId);
            View.ShowForm(dynamicFormShowParameter, delegate (FormResult action)
            {
                if (action.ReturnData != null)
                {
                    _ = (KeyValuePair<string, string>)(action.ReturnData);
                }
            });
        }



        /// <summary>
        /// Opens the design-context picker with the given data. The chosen key goes into key1 and
        /// "Value (Key)" into key2. For example, the pair ("A1", "Amount") gives key1 = "A1" and
        /// key2 = "Amount (A1)". A null ReturnData leaves both fields unchanged.
        /// </summary>
        private void F7ShowDesignContextDynamicForm(string key1, string key2, JSONArray data)
        {
            WorkflowPlugInHelper.ShowDesignContextDynamicForm(View, JsonConvert.SerializeObject(data), delegate (FormResult result)
            {
                if (result.ReturnData != null)
                {
                    KeyValuePair<string, string> keyValuePair = (KeyValuePair<string, string>)result.ReturnData;
                    View.Model.SetValue(key1, keyValuePair.Key);
                    View.Model.SetValue(key2, $"{keyValuePair.Value} ({keyValuePair.Key})");
                }
            });
        }
    }
}
