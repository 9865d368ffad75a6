/*
 * Edits the properties of an automatic submit action in a workflow designer property panel.
 * OnInitialize resolves the action's FormID and KeyValue arguments to process variables from the
 * element's variable list. SetValue copies the action's name, description, station and permission
 * flag, plus the names of those variables, into the panel model. GetValue writes the panel values
 * back onto the action. The two variable fields cannot be typed into: their lookup opens a modal
 * variable picker that sets _formIdVariable or _keyValueVariable instead. GetValue binds the
 * arguments from these cached variables, so the variables must be resolved or picked before it
 * runs.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Newtonsoft.Json;
using System.Collections.Generic;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// 业务提交事件配置
    /// </summary>
    public class ProcDesignBillSubmitInfo : ProcDesignBaseEdit<ActionEventExtend>
    {
        /// <summary>
        /// Field keys in the panel model; the name and description fields are read and written as
        /// localized values.
        /// </summary>
        private const string Name_Key = "FName";
        private const string Desc_Key = "FDesc";
        private const string KEYVALUE_KEY = "FKeyValue";
        private const string FORMID_KEY = "FFormID";
        private const string STATION_KEY = "FStation";
        private const string CheckPermission_KEY = "FCheckPermission";
        /// <summary>
        /// Form Id of the modal variable picker that ShowVariableWindow opens.
        /// </summary>
        private const string VARIABLEFORMID = "WF_D_VariableSelect";

        /// <summary>
        /// Variable bound to the KeyValue argument. It is set in OnInitialize from the saved
        /// action, replaced by the picker, and null when nothing is bound.
        /// </summary>
        private VariableView _keyValueVariable;
        /// <summary>
        /// Variable bound to the FormID argument; it follows the same lifecycle as
        /// _keyValueVariable.
        /// </summary>
        private VariableView _formIdVariable;

        #region 读取Property Panel中的参数，保存到Model中
        /// <summary>
        /// Missing FormID and KeyValue arguments are created first, so SetVariable always gets an
        /// argument. A null cached variable is passed through to it as is.
        /// </summary>
        protected override void GetValue()
        {
            AutoSubmitAction autoSubmitAction = _wfElement.ActionEvent as AutoSubmitAction;
            autoSubmitAction.DisplayName = this.GetLocaleValue(Name_Key);
            autoSubmitAction.Description = this.GetLocaleValue(Desc_Key);
            if (autoSubmitAction.FormID == null)
            {
                autoSubmitAction.FormID = new InArgument<string>();
            }
         WorkflowElementExtend.SetVariable(autoSubmitAction.FormID, this._formIdVariable);
            if (autoSubmitAction.KeyValue == null)
            {
                autoSubmitAction.KeyValue = new InArgument<string>();
            }
          WorkflowElementExtend.SetVariable(autoSubmitAction.KeyValue, this._keyValueVariable);
            // Station and permission flag are plain constants read from their fields, not variable
            // bindings.
            autoSubmitAction.CheckPermission = this.GetConstArgument<InArgument<bool>>(CheckPermission_KEY);
            autoSubmitAction.StationID = this.GetConstArgument<InArgument<string>>(STATION_KEY);
        }
        #endregion

        #region 设置Property Panel中的参数，读取Model中字段并更新Master panel中字段值
        protected override void SetValue()
        {
            AutoSubmitAction autoSubmitAction = _wfElement.ActionEvent as AutoSubmitAction;
            this.SetLocaleValue(Name_Key, autoSubmitAction.DisplayName);
            this.SetLocaleValue(Desc_Key, autoSubmitAction.Description);
            // Shows the bound variables' names; a field whose cached variable is null keeps its
            // current model value.
            SetVariable();
            this.SetConstArgument(STATION_KEY, autoSubmitAction.StationID);
            this.SetConstArgument(CheckPermission_KEY, autoSubmitAction.CheckPermission);
        }
        #endregion
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // This plug-in expects the element's action to be an AutoSubmitAction; any other type
            // gives null here, and the member accesses below then throw.
            AutoSubmitAction element = this._wfElement.ActionEvent as AutoSubmitAction;
            List<VariableView> varList = this._wfElement.VarList;
            if (element.KeyValue != null)
            {
                // If the argument names a variable that is not in the element's list, a null
                // variable is passed to SetVariable for the argument and the cached field stays
                // null.
                this._keyValueVariable = (VariableView)WorkflowElementExtend.GetVariable(element.KeyValue, varList);
                if (this._keyValueVariable == null)
                {
                    WorkflowElementExtend.SetVariable(element.KeyValue, (VariableView)null);
                }
            }
            if (element.FormID != null)
            {
                this._formIdVariable = WorkflowElementExtend.GetVariable(element.FormID, varList);
                if (this._formIdVariable == null)
                {
                    WorkflowElementExtend.SetVariable(element.FormID, (VariableView)null);
                }
            }
            // A missing permission flag is taken from the panel field's current value, so later
            // reads and writes of it have an argument.
            if (element.CheckPermission == null)
            {
                element.CheckPermission = this.GetConstArgument<InArgument<bool>>(CheckPermission_KEY);
            }
        }
        /// <summary>
        /// Both variable fields open the variable picker in place of the standard lookup; other
        /// fields keep the default behavior.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, KEYVALUE_KEY))
            {
                e.Cancel = true;
                ShowVariableWindow(e.FieldKey);
            }
            else if (StringUtils.EqualsIgnoreCase(e.FieldKey, FORMID_KEY))
            {
                e.Cancel = true;
                ShowVariableWindow(e.FieldKey);
            }
        }
        /// <summary>
        /// Direct edits of a variable field go to the helper together with the matching cached
        /// variable, passed by reference so the helper can replace it.
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            string key;
            switch (key = e.Key)
            {
                case FORMID_KEY:
                    WorkflowPlugInHelper.CheckVariable(ref _formIdVariable, false, _wfElement, e);
                    return;
                case KEYVALUE_KEY:
                    WorkflowPlugInHelper.CheckVariable(ref _keyValueVariable, false, _wfElement, e);
                    return;
                default:
                    break;
            }
        }

        /// <summary>
        /// Opens the picker modally with the variables filtered for this field, passed as JSON
        /// under inputData. After the picker closes, the returned VariableView (or null when none
        /// comes back) replaces the cached variable for the field. The field then shows the
        /// variable's display name, or its variable name when the display name is blank.
        /// </summary>
        private void ShowVariableWindow(string fieldKey)
        {
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = VARIABLEFORMID;
            showParameter.OpenStyle.ShowType = ShowType.Modal;

            List<VariableView> allVariables = ProcDesignUtils.GetFilterVariables(_wfElement.VarList, fieldKey);
            showParameter.CustomParams.Add("inputData", JsonConvert.SerializeObject(allVariables));
            View.ShowForm(showParameter, delegate (FormResult e)
            {
                VariableView returnVar = e.ReturnData as VariableView;
                if (StringUtils.EqualsIgnoreCase(fieldKey, KEYVALUE_KEY))
                {
                    _keyValueVariable = returnVar;
                }
                else if (StringUtils.EqualsIgnoreCase(fieldKey, FORMID_KEY))
                {
                    _formIdVariable = returnVar;
                }
                if (returnVar != null)
                {
                    string name = string.IsNullOrWhiteSpace(returnVar.DisplayName) ? returnVar.VarName : returnVar.DisplayName;
                    View.Model.SetValue(fieldKey, name);
                }
                else
                {
                    View.Model.SetValue(fieldKey, null);
                }
                View.UpdateView(fieldKey);
            });
        }

        /// <summary>
        /// Uses the same display-name rule as the picker callback, applied to both cached
        /// variables.
        /// </summary>
        private void SetVariable()
        {
            if (_formIdVariable != null)
            {
                string name = string.IsNullOrWhiteSpace(_formIdVariable.DisplayName) ? _formIdVariable.VarName : _formIdVariable.DisplayName;
                View.Model.SetValue(FORMID_KEY, name);
            }
            if (_keyValueVariable != null)
            {
                string name = string.IsNullOrWhiteSpace(_keyValueVariable.DisplayName) ? _keyValueVariable.VarName : _keyValueVariable.DisplayName;
                View.Model.SetValue(KEYVALUE_KEY, name);
            }
        }
    }
}
