/*
 * Base plugin for the dialog that edits one workflow node element of type T. OnInitialize decodes
 * the element from the base64 "inputData" parameter, and subclasses then copy it into the form
 * through SetValue. On save they copy the form back through GetValue, and the element is validated
 * and returned to the parent window re-encoded as base64. Helpers convert form fields to and from
 * workflow Argument objects, fill and read the node-variable grid, and embed participant child
 * forms in a panel, passing members and designer context through the view session. Dynamic-text
 * placeholders are translated between designer display names and runtime ids using the rows of
 * DesignDynamicTextData.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Enums;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.Workflow.Extends.Elements;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// 流程节点编辑
    /// </summary>
    public abstract partial class ProcDesignBaseEdit<T> : AbstractDynamicFormPlugIn
        where T : Kingdee.BOS.Workflow.Elements.BaseExtend, Kingdee.BOS.Workflow.Elements.IValidate
    {
        /// <summary>
        /// Field keys of the node-variable grid, used by SetVariableValue, GetCollection and
        /// CheckVaiableValue. CheckDefaultValue spells out the same "FVarType" and "FVarName" keys
        /// literally, so a rename here must be made there too.
        /// </summary>
        protected static class VariableElementConst
        {
            /// <summary>
            /// 节点变量页签
            /// </summary>
            public const string ENTITY_FVARIABLES = "FVariables";
            /// <summary>
            /// 变量编码
            /// </summary>
            public const string KEY_FVARNAME = "FVarName";
            /// <summary>
            /// 变量名
            /// </summary>
            public const string KEY_FVARDISPLAYNAME = "FVarDisplayName";
            /// <summary>
            /// 变量类型
            /// </summary>
            public const string KEY_FVARTYPE = "FVarType";
            /// <summary>
            /// 缺省值
            /// </summary>
            public const string KEY_FVARDEFAULT = "FVarDefault";
            /// <summary>
            /// 变量描述
            /// </summary>
            public const string KEY_FDESC = "FDesc";
            /// <summary>
            /// 控制级别
            /// </summary>
            public const string KEY_FCONTROLLEVEL = "FControlLevel";
        }

        /// <summary>
        /// 默认消息
        /// </summary>
        protected string _message = ResManager.LoadKDString("您有待办任务需要处理", "002406030023156", SubSystemType.WF);

        /// <summary>
        /// Form ids of the receiver-only child forms that ShowParticipantOnlyFormForMSG and
        /// ShowParticipantOnlyFormForSMS open inside a container panel.
        /// </summary>
        public const string ParticipantOnlyMSG_FormId = "WF_D_ParticipantOnlyForMSG";
        public const string ParticipantOnly_FormId = "WF_D_ParticipantOnlyForSMS";
        /// <summary>
        /// Default container panel key used by every parameterless receiver and participant
        /// overload.
        /// </summary>
        private const string FPanelParticipant = "FPanelParticipant";

        /// <summary>
        /// Subclasses copy form values into _wfElement here; ReturnDesignData and Draft call it
        /// before validating or serializing. SetValue does the reverse and runs from
        /// AfterCreateNewData.
        /// </summary>
        protected abstract void GetValue();
        protected abstract void SetValue();

        /// <summary>
        /// Node element decoded in OnInitialize, changed in place by subclasses, and serialized
        /// back when the user saves.
        /// </summary>
        protected T _wfElement;
        /// <summary>
        /// Designer context built in OnInitialize. The dynamic-text properties read through it, and
        /// it is handed to every participant child form.
        /// </summary>
        protected FlowDesignContextData _flowDesignContextData;

        /// <summary>
        /// Participant schemes of the current approval or message action, loaded by
        /// SetParticipantsValue or SetMessageParticipantsValue and written back by the matching Get
        /// method.
        /// </summary>
        private List<ActionParticipant> _participants = new List<ActionParticipant>();
        /// <summary>
        /// Receiver list shared by the receiver overloads: it is cleared and refilled before the
        /// child form opens, and GetReceiverValue copies it out after asking the child form to
        /// save.
        /// </summary>
        private List<IMember> _members = new List<IMember>();

        /// <summary>
        /// Page id of the most recently embedded participant child form. It is empty when the
        /// target panel was missing, and the Get methods use it to find the child view.
        /// </summary>
        private string _participantPageId;

        #region 接收者/参与者相关

        /// <summary>
        /// Shows the message receiver form in the default participant panel.
        /// </summary>
        protected void SetReceiverValueForMSG(InArgument<IEnumerable<IMember>> memberArg)
        {
            SetReceiverValueForMSG(memberArg, FPanelParticipant);
        }

        protected void SetReceiverValueForMSG(InArgument<IEnumerable<IMember>> memberArg, string containerPanel)
        {
            // The list is cleared first, so a null argument or a null constant value opens the
            // form with no receivers.
            _members.Clear();

            if (memberArg != null)
            {
                IEnumerable<IMember> members = memberArg.GetConstValue<IEnumerable<IMember>>();
                if (members != null)
                {
                    _members.AddRange(members);
                }
            }

            // Only one child page id is kept, so calling several Set*Receiver or Set*Participants
            // methods leaves GetReceiverValue and the Get*Participants methods talking to the last
            // form shown.
            _participantPageId = ShowParticipantOnlyFormForMSG(View, containerPanel, _wfElement.FormId, _members, _flowDesignContextData);
        }

        /// <summary>
        /// 参与者设置
        /// </summary>
        public string ShowParticipantOnlyFormForMSG(IDynamicFormView parentView, string containerPanel, string billFormId, List<IMember> members, FlowDesignContextData flowDesignContext)
        {
            // A layout without the target panel makes the method return an empty page id without
            // touching the session or opening anything.
            var panelApp = parentView.LayoutInfo.GetAppearance(containerPanel);
            //校验设计器是否存在目标Panel
            if (panelApp == null)
            {
                return string.Empty;
            }

            // The member list and designer context travel to the child form through the parent
            // view's session under these keys, and the bill FormID travels as a custom parameter.
            parentView.Session["_WF_Members"] = members;
            parentView.Session["_WF_FlowDesignContextData"] = flowDesignContext;

            // A fresh GUID per call gives each embedded form a unique page id, which the caller
            // keeps in order to find the view again with View.GetView.
            string pageId = Guid.NewGuid().ToString();

            DynamicFormShowParameter showParam = new DynamicFormShowParameter();
            //绑定页面标识
            showParam.FormId = ParticipantOnlyMSG_FormId;
            //新建页面标识
            showParam.PageId = pageId;
            //向子页面传递参数
            showParam.CustomParams.Add("FormID", billFormId);

            // The child form opens embedded in the panel, so it appears inside this dialog and not
            // as a separate window.
            showParam.OpenStyle.ShowType = ShowType.InContainer;
            showParam.OpenStyle.TagetKey = containerPanel;

            parentView.ShowForm(showParam);
            return pageId;
        }

        /// <summary>
        /// Shows the SMS receiver form in the default participant panel.
        /// </summary>
        protected void SetReceiverValueForSMS(InArgument<IEnumerable<IMember>> memberArg)
        {
            SetReceiverValueForSMS(memberArg, FPanelParticipant);
        }

        /// <summary>
        /// Works the same as the message overload, except that it opens the SMS receiver form.
        /// </summary>
        protected void SetReceiverValueForSMS(InArgument<IEnumerable<IMember>> memberArg, string containerPanel)
        {
            _members.Clear();

            if (memberArg != null)
            {
                IEnumerable<IMember> members = memberArg.GetConstValue<IEnumerable<IMember>>();
                if (members != null)
                {
                    _members.AddRange(members);
                }
            }

            _participantPageId = ShowParticipantOnlyFormForSMS(View, containerPanel, _wfElement.FormId, _members, _flowDesignContextData);
        }

        /// <summary>
        /// 参与者设置
        /// </summary>
        public string ShowParticipantOnlyFormForSMS(IDynamicFormView parentView, string containerPanel, string billFormId, List<IMember> members, FlowDesignContextData flowDesignContext)
        {
            // Identical to ShowParticipantOnlyFormForMSG except for the form id it opens; both
            // write the same session keys.
            var panelApp = parentView.LayoutInfo.GetAppearance(containerPanel);
            //校验设计器是否存在目标Panel
            if (panelApp == null)
            {
                return string.Empty;
            }

            parentView.Session["_WF_Members"] = members;
            parentView.Session["_WF_FlowDesignContextData"] = flowDesignContext;

            string pageId = Guid.NewGuid().ToString();

            DynamicFormShowParameter showParam = new DynamicFormShowParameter();
            //绑定页面标识
            showParam.FormId = ParticipantOnly_FormId;
            //新建页面标识
            showParam.PageId = pageId;
            //向子页面传递参数
            showParam.CustomParams.Add("FormID", billFormId);

            showParam.OpenStyle.ShowType = ShowType.InContainer;
            showParam.OpenStyle.TagetKey = containerPanel;

            parentView.ShowForm(showParam);
            return pageId;
        }
        #endregion

        #region 动态文本/条件表达式相关
        /// <summary>
        /// 设计期动态数据，可以用于查找ID和DisPlay的对应关系
        /// </summary>
        protected Kingdee.BOS.JSON.JSONArray DesignDynamicTextData
        {
            // These five properties read straight through _flowDesignContextData, so they can only
            // be used after OnInitialize or SetFlowDesignContextData has assigned it.
            get { return _flowDesignContextData.ApprovalActivityDynamicTextData; }
        }

        /// <summary>
        /// 设计器上下文数据集合
        /// </summary>
        protected Kingdee.BOS.JSON.JSONArray DesignContextData
        {
            get { return _flowDesignContextData.DesignContextData; }
        }

        /// <summary>
        /// 条件表达式上下文数据集合
        /// </summary>
        protected Kingdee.BOS.JSON.JSONArray ConditionContextData
        {
            get { return _flowDesignContextData.ConditionContextData; }
        }

        /// <summary>
        /// 引用过滤后的引用变量集合
        /// </summary>
        protected Kingdee.BOS.JSON.JSONArray FilteredDesignContextDataForRef
        {
            get { return _flowDesignContextData.FilteredDesignContextDataForRef; }
        }

        /// <summary>
        /// 变量过滤后的引用变量集合
        /// </summary>
        protected Kingdee.BOS.JSON.JSONArray FilteredDesignContextDataForVar
        {
            get { return _flowDesignContextData.FilteredDesignContextDataForVar; }
        }

        /// <summary>
        /// Replaces the context built in OnInitialize. Child forms shown afterwards receive the new
        /// instance, and the dynamic-text helpers read from it.
        /// </summary>
        protected void SetFlowDesignContextData(FlowDesignContextData flowDesignContextData)
        {
            _flowDesignContextData = flowDesignContextData;
        }
        #endregion

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The parent designer passes the node as a base64 string produced by
            // WorkflowSerializer; ReturnDesignData sends it back in the same form.
            string dataText = e.Paramter.GetCustomParameter("inputData").ToString();
            string text = dataText;
            _wfElement = WorkflowSerializer.Default.DeserializeFromBase64<T>(text);
            // Variables are added before the context is built, so FlowDesignContextData is created
            // from the element as AddVariable leaves it.
            AddVariable();
            //构造节点设计时上下文数据
            _flowDesignContextData = new FlowDesignContextData(this.Context, _wfElement);
        }

        /// <summary>
        /// An action page gets the built-in node variables (Disposition, PreviousApprover, and
        /// RealApprover or CurrentApprover) that the designer offers, unless the node declares them.
        /// </summary>
        private void AddVariable()
        {
            // Only action-event nodes with an ActionEvent get built-in variables; any other
            // element type, or a null ActionEvent, leaves the element unchanged.
            ActionEventExtend actionEventExtend = _wfElement as ActionEventExtend;
            if (actionEventExtend == null || actionEventExtend.ActionEvent == null)
            {
                return;
            }
            // The variables are added into the node's own ActivityVariables collection, which is
            // later serialized with the element.
            WorkflowDesignerContext.AddVariable(this.Context, actionEventExtend.ActionEvent, actionEventExtend.ActivityVariables);
        }

        // 禁选审批人b947f3c4-4236-4ba8-8d85-c671db3afe0e
        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            base.AuthPermissionBeforeF7Select(e);
            // Turns off the permission flag for every F7 lookup on this form after the base
            // handler has run.
            e.IsAuthPermission = false;
        }

        /// <summary>
        /// 触发创建新数据后事件产生
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            // Runs once the model's data object exists, so the subclass can write element values
            // into fields.
            SetValue();
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            string lowerCase;
            // The key is compared upper-cased, so "tbSave" and "TBSAVE" behave the same. Every
            // other toolbar key does nothing here.
            if ((lowerCase = e.BarItemKey.ToUpper()) != null)
            {
                // Save validates and returns the element; the dialog closes only on success,
                // inside ReturnDesignData. Cancel closes at once and returns nothing.
                if (!(lowerCase == "TBSAVE"))
                {
                    if (!(lowerCase == "TBCANCEL"))
                    {
                        return;
                    }
                }
                else
                {
                    ReturnDesignData();
                    return;
                }
                View.Close();
            }
        }

        /// <summary>
        /// 校验参数完整性
        /// </summary>
        /// <returns></returns>
        private bool CheckArgs()
        {
            bool result = true;
            // Results gathered in the stream decide the outcome: any operate result at all,
            // whatever its level, counts as a failure.
            ValidationStream validationStream = new ValidationStream(false);
            validationStream.Context = this.Context;
            if (_wfElement.IsTemplate)
            {
                // Template nodes are validated at the Whole level; other nodes keep the stream's
                // default level.
                validationStream.ValidateLevel = ValidateLevel.Whole;
            }
            CheckArgs(validationStream);
            OperateResultCollection operateResults = validationStream.GetOperateResult();
            // Failures are shown in the "BOS_BatchTips" form and stop the save in
            // ReturnDesignData.
            if (operateResults != null && operateResults.Count > 0)
            {
                result = false;
                View.ShowOperateResult(operateResults, "BOS_BatchTips");
            }
            return result;
        }

        /// <summary>
        /// 子节点重写校验方法
        /// </summary>
        /// <param name="errorStream"></param>
        protected virtual void CheckArgs(ValidationStream errorStream)
        {
            // Subclasses can override this to add their own checks; they should still call base if
            // the element's own Validate must run.
            _wfElement.Validate(errorStream);
        }

        /// <summary>
        /// 重写，设置控件状态
        /// </summary>
        protected virtual void SetControl()
        {
            // Hook for subclasses to set control states; it does nothing by default.
            return;
        }

        /// <summary>
        /// 根据业务规则要求，子类独立判断界面操作数据完整性要求
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckCustomerCondition()
        {
            // Runs first in ReturnDesignData, before GetValue. Returning false cancels the save
            // silently, so an override should show its own message.
            return true;
        }

        #region 界面数据和模型转换工具方法
        /// <summary>
        /// 设置多语言字段值
        /// </summary>
        /// <param name="dynamicField"></param>
        /// <param name="val"></param>
        protected void SetLocaleValue(string dynamicField, LocaleValue val)
        {
            // A null value leaves the field as it was instead of clearing it.
            if (val != null)
            {
                View.Model.SetValue(dynamicField, val);
            }
        }

        /// <summary>
        /// Returns null when the field is empty or holds something other than a LocaleValue.
        /// </summary>
        protected LocaleValue GetLocaleValue(string dynamicField)
        {
            return View.Model.GetValue(dynamicField) as LocaleValue;
        }

        /// <summary>
        /// 设置常量表达式参数值
        /// </summary>
        /// <param name="dynamicField"></param>
        /// <param name="val"></param>
        protected void SetConstArgument(string dynamicField, Argument val)
        {
            if (val != null)
            {
                // A non-null argument must carry a ConstExpression; its stored value is written
                // directly. A null argument clears the field.
                ConstExpression exp = val.Expression as ConstExpression;
                View.Model.SetValue(dynamicField, exp.ConstStorage.GetValue());
            }
            else
            {
                View.Model.SetValue(dynamicField, null);
            }
        }

        /// <summary>
        /// 设置动态文本表达式参数值
        /// </summary>
        /// <param name="dynamicField"></param>
        /// <param name="val"></param>
        protected void SetConstArgumentForDynamicText(string dynamicField, Argument val)
        {
            if (val != null)
            {
                ConstExpression exp = val.Expression as ConstExpression;
                // The stored runtime text is turned into designer display form. For example "{X1}"
                // becomes "{A}" when a DesignDynamicTextData row has X1 at index 1 and A at index
                // 2.
                string text = DynamicTextRunTimeToDesigner(exp.ConstStorage.GetValue().ToString());
                View.Model.SetValue(dynamicField, text);
            }
            else
            {
                // A node without this argument gets the default pending-task message.
                View.Model.SetValue(dynamicField, this._message);
            }
        }

        /// <summary>
        /// 获取常量表达式参数值
        /// </summary>
        /// <typeparam name="TArg"></typeparam>
        /// <param name="dynamicField"></param>
        /// <returns></returns>
        protected TArg GetConstArgument<TArg>(string dynamicField) where TArg : Argument, new()
        {

            var field = View.BusinessInfo.GetField(dynamicField);
            object val;
            // For a base-data field the referenced ID is read from the data object through
            // RefIDDynamicProperty, so the argument stores the ID and not the value GetValue
            // returns for the field.
            if (field is BaseDataField)
            {
                var bd = field as BaseDataField;
                // 取ID
                val = bd.RefIDDynamicProperty.GetValue(View.Model.DataObject);
            }
            else
            {
                val = View.Model.GetValue(dynamicField);
            }
            // The value is wrapped as it is, so an empty field gives a ConstExpression holding
            // null.
            ConstExpression exp = new ConstExpression(val);
            TArg arg = new TArg();
            arg.Expression = exp;
            return arg;
        }

        /// <summary>
        /// 获取动态文本表达式参数值
        /// </summary>
        /// <typeparam name="TArg"></typeparam>
        /// <param name="dynamicField"></param>
        /// <returns></returns>
        protected TArg GetConstArgumentForDynamicText<TArg>(string dynamicField) where TArg : Argument, new()
        {

            var field = View.BusinessInfo.GetField(dynamicField);
            string val = string.Empty;
            if (field is BaseDataField)
            {
                var bd = field as BaseDataField;
                // 取ID
                val = Convert.ToString(bd.RefIDDynamicProperty.GetValue(View.Model.DataObject));
            }
            else
            {
                val = Convert.ToString(View.Model.GetValue(dynamicField));
            }
            if (val == null)
            {
                val = string.Empty;
            }
            // The display-name placeholders typed by the user are translated to runtime ids before
            // being stored, the reverse of SetConstArgumentForDynamicText.
            string text = DynamicTextDesignToRunTime(val);
            ConstExpression exp = new ConstExpression(text);
            TArg arg = new TArg();
            arg.Expression = exp;
            return arg;
        }

        /// <summary>
        /// 设置变量表达式参数值
        /// </summary>
        /// <param name="dynamicField"></param>
        /// <param name="val"></param>
        protected void SetVariableArgument(string dynamicField, Argument val)
        {
            if (val != null)
            {
                // Only a VariableExpression is shown. A null argument or any other expression type
                // leaves the field unchanged.
                VariableExpression exp = val.Expression as VariableExpression;
                if (exp != null)
                {
                    View.Model.SetValue(dynamicField, exp.VariableName);
                }
            }
        }

        /// <summary>
        /// 获取变量表达式参数
        /// </summary>
        /// <typeparam name="TArg"></typeparam>
        /// <param name="dynamicField"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        protected TArg GetVariableArgument<TArg>(string dynamicField, VariableScope scope) where TArg : Argument, new()
        {
            object val = View.Model.GetValue(dynamicField);
            TArg arg = new TArg();
            // Whitespace-only input counts as empty and yields an argument whose Expression is
            // null; otherwise the trimmed text becomes the variable name in the given scope.
            if (val != null && val.ToString().Trim().Length > 0)
            {
                arg.Expression = new VariableExpression(scope, val.ToString().Trim());
            }
            else
            {
                arg.Expression = null;
            }
            return arg;
        }

        /// <summary>
        /// 设置脚本表达式参数值
        /// </summary>
        /// <param name="dynamicField">字段值</param>
        /// <param name="val">参数</param>
        protected void SetScriptArgument(string dynamicField, Argument val)
        {
            if (val != null)
            {
                // Writes the script's CompiledExpression text. Non-script arguments and null leave
                // the field untouched.
                ScriptExpression exp = val.Expression as ScriptExpression;
                if (exp != null)
                {
                    View.Model.SetValue(dynamicField, exp.CompiledExpression);
                }
            }
        }

        /// <summary>
        /// 获取脚本表达式参数
        /// </summary>
        /// <typeparam name="TArg"></typeparam>
        /// <param name="dynamicField">表单字段ID</param>
        /// <returns></returns>
        protected TArg GetScriptArgument<TArg>(string dynamicField) where TArg : Argument, new()
        {
            object val = View.Model.GetValue(dynamicField);
            TArg arg = new TArg();
            if (val != null && val.ToString().Trim().Length > 0)
            {
                // Input is trimmed; blank input gives an argument with a null Expression, matching
                // GetVariableArgument.
                arg.Expression = new ScriptExpression(val.ToString().Trim());
            }
            else
            {
                arg.Expression = null;
            }
            return arg;
        }

        /// <summary>
        /// 设置控件状态
        /// </summary>
        /// <param name="dynamicField"></param>
        /// <param name="enabled"></param>
        protected void SetControlEnabled(string dynamicField, bool enabled)
        {
            // The control key must exist on the form; the value is taken from View.GetControl
            // without a null check.
            View.GetControl(dynamicField).Enabled = enabled;
        }

        protected bool GetControlEnabled(string dynamicField)
        {
            return View.GetControl(dynamicField).Enabled;
        }
        #endregion

        #region VariableElement
        /// <summary>
        /// 设置变量页签的模型值
        /// </summary>
        /// <param name="variables"></param>
        protected void SetVariableValue(VariableCollection variables)
        {
            // Existing grid rows are overwritten in order and new rows are created only when
            // rowIndex reaches the current count; no rows are removed here.
            int count = View.Model.GetEntryRowCount(VariableElementConst.ENTITY_FVARIABLES);
            int rowIndex = 0;
            foreach (Variable variable in variables)
            {
                // 只配置用户类型的
                if (variable.ControlLevel != VarCtlLevel.Internal)
                {
                    //变量介绍的行数大于目前已存在的数据行数，则添加一行
                    if (rowIndex >= count)
                    {
                        // Each written variable advances rowIndex by one, so with 2 existing rows
                        // a third visible variable creates row index 2.
                        View.Model.CreateNewEntryRow(VariableElementConst.ENTITY_FVARIABLES);
                    }
                    View.Model.SetValue(VariableElementConst.KEY_FVARNAME, variable.Name, rowIndex);
                    View.Model.SetValue(VariableElementConst.KEY_FVARDISPLAYNAME, variable.DisplayName, rowIndex);
                    // Only string, DateTime?, decimal? and bool? are mapped to a grid type code.
                    VariableValueType? type = default(VariableValueType?);
                    if (variable.VariableType == typeof(string))
                    {
                        type = VariableValueType.Text;
                    }
                    else if (variable.VariableType == typeof(DateTime?))
                    {
                        type = VariableValueType.DateTime;
                    }
                    else if (variable.VariableType == typeof(decimal?))
                    {
                        type = VariableValueType.Number;
                    }
                    else if (variable.VariableType == typeof(bool?))
                    {
                        type = VariableValueType.Boolean;
                    }
                    // The type code and control level are stored as their int values, which is
                    // what GetCollection and CheckVaiableValue convert back with Convert.ToInt32.
                    View.Model.SetValue(VariableElementConst.KEY_FVARTYPE,(int)type.Value,rowIndex);
                    View.Model.SetValue(VariableElementConst.KEY_FVARDEFAULT, variable.GetDefaultValue(), rowIndex);
                    View.Model.SetValue(VariableElementConst.KEY_FDESC, variable.Description, rowIndex);
                    // GetCollection reads back only rows whose control level is null or 0, so rows
                    // written here with any other level are not returned to the element.
                    View.Model.SetValue(VariableElementConst.KEY_FCONTROLLEVEL, (int)variable.ControlLevel, rowIndex);

                    rowIndex++;
                }
            }
        }

        /// <summary>
        /// 检查缺省值的类型
        /// </summary>
        /// <param name="e"></param>
        protected void CheckDefaultValue(DataChangedEventArgs e)
        {
            // Validates a default value the user has just typed in row e.Row against that row's
            // declared type. It only shows a notice and does not reject or revert the value.
            var type = View.Model.GetValue("FVarType", e.Row);
            var fvarname = View.Model.GetValue("FVarName", e.Row);
            // Rows without a variable name are not checked.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fvarname))
            {
                return;
            }
            // A named row with no type prompts the user to choose one and skips the value check.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(type))
            {
                View.ShowMessage(ResManager.LoadKDString("请选择变量的类型", "002406030017608", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }

            VariableValueType variableValueType = (VariableValueType)Convert.ToInt32(type);
            // Blank values are accepted for every type; only non-empty text is tested against the
            // date, numeric or boolean format.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.NewValue))
            {
                if (variableValueType == VariableValueType.DateTime && !StringUtils.IsDate(e.NewValue.ToString()))
                {
                    View.ShowMessage(ResManager.LoadKDString("请填写正确的日期格式", "002406030017611", SubSystemType.WF), MessageBoxType.Notice);
                }
                else if (variableValueType == VariableValueType.Number && !StringUtils.IsNumeric(e.NewValue.ToString()))
                {
                    View.ShowMessage(ResManager.LoadKDString("请填写正确的数字", "002406030017614", SubSystemType.WF), MessageBoxType.Notice);
                }
                else if (variableValueType == VariableValueType.Boolean && !bool.TryParse(e.NewValue.ToString(), out _))
                {
                    View.ShowMessage(ResManager.LoadKDString("请填写正确的布尔类型", "002406030017617", SubSystemType.WF), MessageBoxType.Notice);
                }
            }
        }

        protected VariableCollection GetCollection()
        {
            // Builds a new collection from the grid; it does not merge with the element's existing
            // variables.
            VariableCollection variableCollection = new VariableCollection();
            int rowCount = View.Model.GetEntryRowCount(VariableElementConst.ENTITY_FVARIABLES);
            for (int i = 0; i < rowCount; i++)
            {
                object controlLevObj = View.Model.GetValue(VariableElementConst.KEY_FCONTROLLEVEL, i);
                // Rows with a null or 0 control level are user variables; rows with any other
                // level are skipped.
                if (controlLevObj == null || int.Parse(controlLevObj.ToString()) == 0)
                {
                    object fvarname = View.Model.GetValue(VariableElementConst.KEY_FVARNAME, i);
                    LocaleValue fvarDisplayName = View.Model.GetValue(VariableElementConst.KEY_FVARDISPLAYNAME, i) as LocaleValue;
                    // A blank type cell converts to 0 before the cast.
                    VariableValueType? varValueType = (VariableValueType?)Convert.ToInt32(View.Model.GetValue(VariableElementConst.KEY_FVARTYPE, i));
                    string fvardefault = Convert.ToString(View.Model.GetValue(VariableElementConst.KEY_FVARDEFAULT, i));
                    LocaleValue fdesc = View.Model.GetValue(VariableElementConst.KEY_FDESC, i) as LocaleValue;

                    // Rows without a name are dropped, so a half-filled blank row is ignored.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fvarname))
                    {
                        //判断是否存在属于客户端的类型，存在则不进行存储
                        Variable variable = GetVariableByType(varValueType);
                        variable.Name = fvarname.ToString();
                        variable.DisplayName = fvarDisplayName;
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fvardefault))
                        {
                            // The default is applied only when non-blank, so the variable keeps
                            // its type's own default otherwise.
                            variable.SetDefaultValue(fvardefault);
                        }
                        variable.Description = fdesc;
                        variableCollection.Add(variable);
                    }
                }
            }
            return variableCollection;
        }

        protected bool CheckVaiableValue()
        {
            // Checks every row before saving and stops at the first problem with a notice and
            // false. Duplicate names come first, then a missing type, then the default-value
            // format.
            int rowCount = View.Model.GetEntryRowCount(VariableElementConst.ENTITY_FVARIABLES);
            for (int i = 0; i < rowCount; i++)
            {
                object fvarname = View.Model.GetValue(VariableElementConst.KEY_FVARNAME, i);
                // Every pair of rows is compared; blank names never count as duplicates. Two rows
                // both named "v1" stop the check while looking at the first of them.
                for (int j = 0; j < rowCount; j++)
                {
                    if (i != j)
                    {
                        object otherFVarname = View.Model.GetValue(VariableElementConst.KEY_FVARNAME, j);
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fvarname) && fvarname.Equals(otherFVarname))
                        {
                            View.ShowMessage(ResManager.LoadKDString("变量编码不能重复！", "002406030017620", SubSystemType.WF), MessageBoxType.Notice);
                            return false;
                        }
                    }
                }

                object fvartype = View.Model.GetValue(VariableElementConst.KEY_FVARTYPE, i);
                var fvarDisplayName = View.Model.GetValue(VariableElementConst.KEY_FVARDISPLAYNAME, i);
                object fvardefault = View.Model.GetValue(VariableElementConst.KEY_FVARDEFAULT, i);
                VariableValueType variableValueType = (VariableValueType)Convert.ToInt32(fvartype);

                // The cast above runs before this blank check, so a blank type first converts to 0
                // and is only then reported.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fvartype))
                {
                    View.ShowMessage(ResManager.LoadKDString("请选择变量的类型", "002406030017608", SubSystemType.WF), MessageBoxType.Notice);
                    return false;
                }

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fvardefault))
                {
                    // Dates use StringUtils.IsDate and booleans use bool.TryParse, which accepts
                    // only "true" or "false" in any letter case.
                    if (variableValueType == VariableValueType.DateTime && !StringUtils.IsDate(fvardefault.ToString()))
                    {
                        View.ShowMessage(ResManager.LoadKDString("请填写正确的日期格式", "002406030017611", SubSystemType.WF), MessageBoxType.Notice);
                        return false;
                    }
                    else if (variableValueType == VariableValueType.Number)
                    {
                        bool flag;
                        if (StringUtils.IsNumeric(fvardefault.ToString()))
                        {
                            double num = double.Parse(fvardefault.ToString().Trim());
                            // Numbers must also lie strictly between decimal.MinValue and
                            // decimal.MaxValue compared as doubles. For example a default of 8e28,
                            // if IsNumeric accepts it, is above about 7.92e28 and is rejected.
                            flag = num < double.Parse(decimal.MaxValue.ToString()) && num > double.Parse(decimal.MinValue.ToString());
                        }
                        else
                        {
                            flag = false;
                        }
                        if (!flag)
                        {
                            View.ShowMessage(ResManager.LoadKDString("请填写正确的数字", "002406030017614", SubSystemType.WF), MessageBoxType.Notice);
                            return false;
                        }
                    }
                    else if (variableValueType == VariableValueType.Boolean && !bool.TryParse(fvardefault.ToString(), out _))
                    {
                        View.ShowMessage(ResManager.LoadKDString("请填写正确的布尔类型", "002406030017617", SubSystemType.WF), MessageBoxType.Notice);
                        return false;
                    }
                }
            }
            return true;
        }

        private Variable GetVariableByType(VariableValueType? type)
        {
            // Maps a grid type code to a new empty variable of that kind; any other code,
            // including null, returns null.
            Variable result = null;
            switch (type)
            {
                case VariableValueType.Text:
                    result = new TextVariable();
                    break;
                case VariableValueType.DateTime:
                    result = new DateTimeVariable();
                    break;
                case VariableValueType.Number:
                    result = new NumberVariable();
                    break;
                case VariableValueType.Boolean:
                    result = new BooleanVariable();
                    break;
            }
            return result;
        }
        #endregion

        #region 参与者相关工具方法
        /// <summary>
        /// 获取参与者
        /// </summary>
        /// <returns></returns>
        protected InArgument<IEnumerable<IMember>> GetReceiverValue()
        {
            // If the embedded child form is still open it is told to save first, then the
            // receivers are read from _members, the list that was handed to it.
            IDynamicFormView pointView = View.GetView(_participantPageId);
            if (pointView != null)
            {
                pointView.CustomEvents(View.PageId, "Save", "");
            }

            List<IMember> list = new List<IMember>();
            // A copy is returned, so later changes to _members do not change the returned
            // argument.
            list.AddRange(_members);
            InArgument<IEnumerable<IMember>> memberArg = new InArgument<IEnumerable<IMember>>();
            memberArg.SetConstValue(list);
            return memberArg;
        }

        protected void SetReceiverValue(InArgument<IEnumerable<IMember>> memberArg)
        {
            SetReceiverValue(memberArg, FPanelParticipant);
        }

        protected void SetReceiverValue(InArgument<IEnumerable<IMember>> memberArg, string containerPanel)
        {
            // Same flow as the MSG and SMS versions, but the form is opened through
            // ParticipantHelper.ShowParticipantOnlyForm.
            _members.Clear();

            if (memberArg != null)
            {
                IEnumerable<IMember> members = memberArg.GetConstValue<IEnumerable<IMember>>();
                if (members != null)
                {
                    _members.AddRange(members);
                }
            }

            // The page id returned here is what GetReceiverValue uses to reach the child form.
            _participantPageId = ParticipantHelper.ShowParticipantOnlyForm(View, containerPanel, _wfElement.FormId, _members, _flowDesignContextData);
        }

        /// <summary>
        /// 获取并显示参与者方案
        /// </summary>
        protected void SetParticipantsValue()
        {
            SetParticipantsValue(FPanelParticipant);
        }

        /// <summary>
        /// 获取并显示参与者方案
        /// </summary>
        /// <param name="containerPanel"></param>
        protected void SetParticipantsValue(string containerPanel)
        {
            // Clear acts on the previous list object; _participants is replaced by a new list
            // further down in any case.
            _participants.Clear();

            ApprovalAction approvalAction = null;
            // The approval action is either the node's own action event or, for an activity node,
            // its first action event. Any other shape returns early and shows nothing.
            if (_wfElement is ActionEventExtend && (_wfElement as ActionEventExtend).ActionEvent is ApprovalAction)
            {
                ActionEventExtend actionEventExtend = _wfElement as ActionEventExtend;
                approvalAction = actionEventExtend.ActionEvent as ApprovalAction;
            }
            else if (_wfElement is ActivityExtend)
            {
                ActivityExtend activityExtend = _wfElement as ActivityExtend;
                if (activityExtend.Activity.ActionEvents.Count > 0)
                {
                    approvalAction = activityExtend.Activity.ActionEvents[0] as ApprovalAction;
                }
            }
            if (approvalAction == null)
            {
                return;
            }
            // A node with no schemes gets one default scheme with an empty rule condition, seeded
            // with the action's existing Receivers, so older receiver-only data appears as a
            // scheme.
            if (approvalAction.Participants == null)
            {
                approvalAction.Participants = new InArgument<IEnumerable<ActionParticipant>>();
                // The scheme name is loaded as a multi-language value for the current context.
                LocaleValue defaultSchemeName = MultiLangUtil.LoadUseLanguageValue(Context, ResManager.LoadKDString("缺省方案", "002406030017470", SubSystemType.WF), "002406030017470", SubSystemType.WF);
                ActionParticipant actionParticipant = new ActionParticipant(defaultSchemeName);
                actionParticipant.Condition = new RuleExpression();
                if (approvalAction.Receivers != null)
                {
                    IEnumerable<IMember> members = approvalAction.Receivers.GetConstValue<IEnumerable<IMember>>();
                    if (members != null)
                    {
                        // If Receivers is null or holds no constant value, the default scheme has
                        // no receivers.
                        actionParticipant.Receivers = members.ToList();
                    }
                }
                approvalAction.Participants.SetConstValue(new ActionParticipant[] { actionParticipant });
            }
            // The working list is a copy; edits reach the action only when GetParticipantsValue
            // writes it back.
            _participants = approvalAction.Participants.GetConstValue<IEnumerable<ActionParticipant>>().ToList();

            // The schemes, bill form id and context go to the scheme child form embedded in the
            // panel.
            _participantPageId = ParticipantHelper.ShowParticipantWithSchemeForm(View, containerPanel, _wfElement.FormId, _participants, _flowDesignContextData);
        }

        /// <summary>
        /// 获取参与者方案，需要在SetParticipantsValue后使用
        /// </summary>
        protected void GetParticipantsValue()
        {
            // Must run after SetParticipantsValue, since it relies on _participantPageId and
            // _participants set there.
            ApprovalAction approvalAction = null;
            if (_wfElement is ActionEventExtend && (_wfElement as ActionEventExtend).ActionEvent is ApprovalAction)
            {
                ActionEventExtend actionEventExtend = _wfElement as ActionEventExtend;
                approvalAction = actionEventExtend.ActionEvent as ApprovalAction;
            }
            else if (_wfElement is ActivityExtend)
            {
                ActivityExtend activityExtend = _wfElement as ActivityExtend;
                if (activityExtend.Activity.ActionEvents.Count > 0)
                {
                    approvalAction = activityExtend.Activity.ActionEvents[0] as ApprovalAction;
                }
            }
            if (approvalAction == null)
            {
                return;
            }

            // With no open child form, for example because the panel was missing, the action's
            // schemes are left as they were.
            IDynamicFormView participantView = View.GetView(_participantPageId);
            if (participantView == null)
            {
                return;
            }
            // Fires the child form's "Save" event before writing back, so the child can update the
            // shared scheme list first.
            SaveParticipants(participantView);

            if (approvalAction.Participants == null)
            {
                approvalAction.Participants = new InArgument<IEnumerable<ActionParticipant>>();
            }
            // Overwrites the action's schemes with the working list, creating the argument if it
            // is still null.
            approvalAction.Participants.SetConstValue(_participants);
        }

        protected void SetMessageParticipantsValue()
        {
            SetMessageParticipantsValue(FPanelParticipant);
        }

        /// <summary>
        /// 获取MessageAction方案列表并显示
        /// </summary>
        /// <param name="containerPanel"></param>
        protected void SetMessageParticipantsValue(string containerPanel)
        {
            // Mirrors SetParticipantsValue for a MessageAction: it uses the same node lookup, the
            // same default scheme and the same child form.
            _participants.Clear();

            MessageAction messageAction = null;
            if (_wfElement is ActionEventExtend && (_wfElement as ActionEventExtend).ActionEvent is MessageAction)
            {
                ActionEventExtend actionEventExtend = _wfElement as ActionEventExtend;
                messageAction = actionEventExtend.ActionEvent as MessageAction;
            }
            else if (_wfElement is ActivityExtend)
            {
                ActivityExtend activityExtend = _wfElement as ActivityExtend;
                if (activityExtend.Activity.ActionEvents.Count > 0)
                {
                    messageAction = activityExtend.Activity.ActionEvents[0] as MessageAction;
                }
            }
            if (messageAction == null)
            {
                return;
            }
            // An action without schemes gets a default scheme holding the action's current
            // Receivers, as in the approval version.
            if (messageAction.Participants == null)
            {
                messageAction.Participants = new InArgument<IEnumerable<ActionParticipant>>();
                LocaleValue defaultSchemeName = MultiLangUtil.LoadUseLanguageValue(Context, ResManager.LoadKDString("缺省方案", "002406030017470", SubSystemType.WF), "002406030017470", SubSystemType.WF);
                ActionParticipant actionParticipant = new ActionParticipant(defaultSchemeName);
                actionParticipant.Condition = new RuleExpression();
                if (messageAction.Receivers != null)
                {
                    IEnumerable<IMember> members = messageAction.Receivers.GetConstValue<IEnumerable<IMember>>();
                    if (members != null)
                    {
                        actionParticipant.Receivers = members.ToList();
                    }
                }
                messageAction.Participants.SetConstValue(new ActionParticipant[] { actionParticipant });
            }
            // The working list is a copy until GetMessageParticipantsValue writes it back.
            _participants = messageAction.Participants.GetConstValue<IEnumerable<ActionParticipant>>().ToList();

            _participantPageId = ParticipantHelper.ShowParticipantWithSchemeForm(View, containerPanel, _wfElement.FormId, _participants, _flowDesignContextData);
        }

        /// <summary>
        /// 获取MessageAction方案列表，需要在SetMessageParticipantsValue后使用
        /// </summary>
        protected void GetMessageParticipantsValue()
        {
            // Must run after SetMessageParticipantsValue; it returns early when the node holds no
            // MessageAction or no child form is open.
            MessageAction messageAction = null;
            if (_wfElement is ActionEventExtend && (_wfElement as ActionEventExtend).ActionEvent is MessageAction)
            {
                ActionEventExtend actionEventExtend = _wfElement as ActionEventExtend;
                messageAction = actionEventExtend.ActionEvent as MessageAction;
            }
            else if (_wfElement is ActivityExtend)
            {
                ActivityExtend activityExtend = _wfElement as ActivityExtend;
                if (activityExtend.Activity.ActionEvents.Count > 0)
                {
                    messageAction = activityExtend.Activity.ActionEvents[0] as MessageAction;
                }
            }
            if (messageAction == null)
            {
                return;
            }

            // The child view is found by the page id saved when the form was shown.
            IDynamicFormView participantView = View.GetView(_participantPageId);
            if (participantView == null)
            {
                return;
            }
            SaveParticipants(participantView);

            if (messageAction.Participants == null)
            {
                messageAction.Participants = new InArgument<IEnumerable<ActionParticipant>>();
            }
            // The message action's schemes are overwritten with the working list.
            messageAction.Participants.SetConstValue(_participants);
        }

        /// <summary>
        /// Sends a "Save" custom event to the child view, naming this dialog's page id as the
        /// sender.
        /// </summary>
        private void SaveParticipants(IDynamicFormView participantView)
        {
            participantView.CustomEvents(View.PageId, "Save", "");
        }

        /// <summary>
        /// 检查参与者
        /// </summary>
        /// <returns></returns>
        protected bool CheckParticipant()
        {
            // Always passes at present, so it never blocks anything.
            return true;
        }

        #endregion

        #region EventsHandle
        /// <summary>
        /// 返回设计器数据
        /// </summary>
        private void ReturnDesignData()
        {
            // The order matters: the subclass check, then GetValue to copy the form into
            // _wfElement, then validation of that updated element. Validating before GetValue
            // would check stale values.
            if (!CheckCustomerCondition())
            {
                return;
            }
            GetValue();
            // When validation fails the dialog stays open, and its messages are already shown by
            // CheckArgs.
            if (CheckArgs())
            {
                // Serialization and closing happen in the callback, because the countersign check
                // may ask the user and finish later.
                CheckCountersignRule(() =>
                {
                    WorkflowSerializer ser = new WorkflowSerializer();
                    string text = ser.SerializeToBase64(_wfElement);
                    View.ReturnToParentWindow(text);
                    View.Close();
                });
            }
        }

        /// <summary>
        /// 检查会签策略
        /// </summary>
        /// <param name="successCallback">检查通过后的回调函数</param>
        private void CheckCountersignRule(Action successCallback)
        {
            // When the countersign option is off or missing, the callback runs at once.
            bool canSet = System.Convert.ToBoolean((View.Model.GetValue("FCOUNTERSIGN") ?? false));
            if (!canSet)
            {
                successCallback();
                return;
            }
            // The two counts are row counts of the approval-item grid and the countersign grid.
            // Each is scanned for distinct, non-blank codes.
            int counterSignRowIndex = this.Model.GetEntryRowCount("FCouterSigns");
            int actionRowIndex = this.Model.GetEntryRowCount("FActions");
            //明细中设置的审批项编码
            var actionCodes = Enumerable.Range(0, actionRowIndex)
                        .Select(i => (this.Model.GetValue("FCode", i) ?? ""))
                        .Where(r => !string.IsNullOrWhiteSpace(r.ToString())).Distinct().ToArray();
            //引用的审批项编码
            var couterSignCodes = Enumerable.Range(0, counterSignRowIndex)
                        .Select(i => (this.Model.GetValue("FDesideResult", i) ?? ""))
                        .Where(r => !string.IsNullOrWhiteSpace(r.ToString())).Distinct().ToArray();
            // Warns when any approval item code is missing from the countersign rules. For
            // example, items A and B with a rule only for A show the OK/Cancel prompt.
            if (actionCodes.Any(actionCode => !couterSignCodes.Contains(actionCode)))
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("部分审批项没有设置会签策略，是否继续？", "002406030039784", SubSystemType.WF), ResManager.LoadKDString("部分审批项没有设置会签策略，是否继续？", "002406030039784", SubSystemType.WF),
                MessageBoxOptions.OKCancel, (messageBoxResult) =>
                        {
                            // Cancel or closing the prompt drops the save and leaves the dialog
                            // open.
                            if (messageBoxResult == MessageBoxResult.OK)
                            {
                                successCallback();
                            }
                        });
                return;
            }
            successCallback();
        }

        /// <summary>
        /// 邮件消息草稿
        /// </summary>
        private void Draft()
        {
            // Returns the element to the parent without CheckCustomerCondition, validation or the
            // countersign check.
            GetValue();
            WorkflowSerializer ser = new WorkflowSerializer();
            string text = ser.SerializeToBase64(_wfElement);
            View.ReturnToParentWindow(text);
            View.Close();
        }
        #endregion

        #region DynamicTextCheck

        /// <summary>
        /// 检查动态文本
        /// </summary>
        /// <param name="dynamicText"></param>
        /// <param name="fieldName">字段标题</param>
        /// <returns></returns>
        protected bool CheckDynamicText(string dynamicText, string fieldName)
        {
            // Scans the text left to right and stops at the first error with an error box and
            // false. Error positions are reported 1-based, as i + 1.
            string message = string.Empty;
            string details = string.Empty;
            // The index is advanced inside the loop, by one for ordinary characters or past a
            // whole placeholder.
            for (int i = 0; i < dynamicText.Length; )
            {
                char dynamicTextChar = dynamicText[i];
                switch (dynamicTextChar)
                {
                    case '{':
                        // A '{' as the last character, as in "abc{", cannot be closed.
                        if (i == dynamicText.Length - 1)
                        {
                            message = fieldName + ResManager.LoadKDString(":动态文本格式不正确, {}必须成对出现!", "002406030017623", SubSystemType.WF);
                            details = ResManager.LoadKDString("位置", "002406030017626", SubSystemType.WF) + (i + 1) + ResManager.LoadKDString(", { 后面必须有 } ", "002406030017629", SubSystemType.WF);
                            View.ShowErrMessage(details, message, MessageBoxType.Notice);
                            return false;
                        }
                        else if (dynamicText[i + 1] == '}')
                        {
                            // An empty placeholder "{}" is rejected.
                            message = fieldName + ResManager.LoadKDString(":动态文本格式不正确, 不能包含空{}!", "002406030017632", SubSystemType.WF);
                            details = ResManager.LoadKDString("位置", "002406030017626", SubSystemType.WF) + (i + 1) + ResManager.LoadKDString(", 不能包含空{}", "002406030017635", SubSystemType.WF);
                            View.ShowErrMessage(details, message, MessageBoxType.Notice);
                            return false;
                        }

                        string text = dynamicText.Substring(i + 1);
                        // A '{' with no '}' anywhere after it is unpaired.
                        if (text.IndexOf("}") == -1)
                        {
                            message = fieldName + ResManager.LoadKDString(":动态文本格式不正确, {}必须成对出现!", "002406030017623", SubSystemType.WF);
                            details = ResManager.LoadKDString("位置", "002406030017626", SubSystemType.WF) + (i + 1) + ResManager.LoadKDString(", { 后面必须有 } ", "002406030017629", SubSystemType.WF);
                            View.ShowErrMessage(details, message, MessageBoxType.Notice);
                            return false;
                        }
                        // The name is the text between this '{' and the next '}'. For "x{Name}y"
                        // at i = 1 it is "Name".
                        string placeholderName = text.Substring(0, text.IndexOf("}"));
                        // placeholderName runs up to the first '}', so it can only hold another '{' here,
                        // as in "{a{b}"; the '}' test never fires.
                        if (placeholderName.IndexOf("{") != -1 || placeholderName.IndexOf("}") != -1)
                        {
                            message = fieldName + ResManager.LoadKDString(":动态文本格式不正确，{}不能嵌套!", "002406030017638", SubSystemType.WF);
                            details = ResManager.LoadKDString("位置", "002406030017626", SubSystemType.WF) + (i + 1) + ResManager.LoadKDString(",内层包含嵌套的{}", "002406030017641", SubSystemType.WF);
                            View.ShowErrMessage(details, message, MessageBoxType.Notice);
                            return false;
                        }
                        // The name must match the index-2 entry of some DesignDynamicTextData row,
                        // the same column DynamicTextDesignToRunTime looks up.
                        if (!CheckVariableName(placeholderName))
                        {
                            message = fieldName + ResManager.LoadKDString(":动态文本格式不正确，{}中出现未知的变量名!", "002406030017644", SubSystemType.WF);
                            details = ResManager.LoadKDString("位置", "002406030017626", SubSystemType.WF) + (i + 1) + ResManager.LoadKDString(",此{}中的变量名为未知的变量名", "002406030017647", SubSystemType.WF);
                            View.ShowErrMessage(details, message, MessageBoxType.Notice);
                            return false;
                        }
                        // Jumps past the closing brace. For "ab{x}c" at i = 2, text is "x}c", its
                        // '}' is at 1, and i becomes 2 + 1 + 2 = 5, the 'c'.
                        i = i + text.IndexOf("}") + 1 + 1;
                        continue;
                    // A '}' reached outside a placeholder has no matching '{'.
                    case '}':
                        message = fieldName + ResManager.LoadKDString(":动态文本格式不正确, {}必须成对出现!", "002406030017623", SubSystemType.WF);
                        details = ResManager.LoadKDString("位置", "002406030017626", SubSystemType.WF) + (i + 1) + ResManager.LoadKDString(", { 后面必须有 } ", "002406030017629", SubSystemType.WF);
                        View.ShowErrMessage(details, message, MessageBoxType.Notice);
                        return false;
                    default:
                        i++;
                        break;
                }
            }
            // Reaching the end without an error means every brace pair is valid.
            message = "";
            details = "";
            return true;
        }

        /// <summary>
        /// 将用户DynamicID的格式转换为OID的格式
        /// </summary>
        /// <param name="dynamicText">DynamicId格式的动态文本</param>
        /// <returns></returns>
        protected string DynamicTextDesignToRunTime(string dynamicText)
        {
            // Rebuilds the text placeholder by placeholder. For "Hi {A}!" with a row whose index 2
            // is A and index 1 is X1, the result is "Hi {X1}!".
            string message = "";
            // After splitting on '{', every piece except the text before the first brace starts
            // with a placeholder name that ends at its first '}'.
            foreach (string text in dynamicText.Split(new char[] { '{' }))
            {
                if (text.Contains('}'))
                {
                    string designName = text.Substring(0, text.IndexOf('}'));
                    string designRest = text.Substring(text.IndexOf('}'));
                    // The first row whose index-2 entry equals the name wins. If no row matches,
                    // nothing is appended for this piece, so the placeholder and the text after it
                    // up to the next '{' do not appear in the result.
                    foreach (Kingdee.BOS.JSON.JSONArray jsArray in DesignDynamicTextData)
                    {
                        if (jsArray[2].ToString() == designName)
                        {
                            message += "{" + jsArray[1].ToString() + designRest;
                            break;
                        }
                    }
                }
                else
                {
                    // Pieces without '}', such as the leading text, are copied unchanged, but the
                    // '{' removed by Split is not put back.
                    message += text;
                }
            }
            return message;
        }

        /// <summary>
        /// 将Designer显示的格式转换为RunTime的格式
        /// </summary>
        /// <param name="dynamicText"></param>
        /// <returns></returns>
        protected string DynamicTextRunTimeToDesigner(string dynamicText)
        {
            // The inverse mapping: the index-1 entry is looked up and replaced with the index-2
            // entry, so "Hi {X1}!" becomes "Hi {A}!" with the same row.
            string message = "";
            foreach (string text in dynamicText.Split(new char[] { '{' }))
            {
                if (text.Contains('}'))
                {
                    string runTimeName = text.Substring(0, text.IndexOf('}'));
                    string runTimeRest = text.Substring(text.IndexOf('}'));
                    bool find = false;
                    foreach (Kingdee.BOS.JSON.JSONArray jsArray in DesignDynamicTextData)
                    {
                        if (jsArray[1].ToString() == runTimeName)
                        {
                            // runTimeRest still starts with '}', so the placeholder is rebuilt as "{" +
                            // display value + "}rest".
                            message += "{" + jsArray[2].ToString() + runTimeRest;
                            find = true;
                            break;
                        }
                    }
                    // Unknown runtime names are kept as they are, "{" plus the original piece, so
                    // unmapped placeholders survive the round trip.
                    if (!find)
                    {
                        message += "{" + text;
                    }
                }
                else
                {
                    message += text;
                }
            }
            return message;
        }

        private bool CheckVariableName(string variableName)
        {
            // Linear search over the index-2 entries; an exact, case-sensitive string match is
            // required.
            foreach (Kingdee.BOS.JSON.JSONArray jsArray in DesignDynamicTextData)
            {
                if (jsArray[2].ToString() == variableName)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
