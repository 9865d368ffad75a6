/*
 * Edits a workflow action that invokes a form operation: display name, description, operation
 * number, async flag, assignment options, and three variable bindings for the form id, the record
 * key and the result. OnInitialize gives every missing argument a default and drops bindings to
 * variables that are no longer in the element's variable list. SetValue then writes the action
 * into the form, and GetValue reads the form back into it. Variable fields are chosen through a
 * modal selection window, and each pick is held in a private field until GetVariable binds it to
 * new arguments. After binding, the operation drop-down is rebuilt for the element's form with two
 * process-abort operations hidden.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Newtonsoft.Json;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// 调用操作
    /// </summary>
    [Description("操作调用配置"), HotUpdate]
    public class ProcDesignInvokeOperationInfo : ProcDesignBaseEdit<ActionEventExtend>
    {
        private const string KEY_FNAME = "FName";
        private const string KEY_FDES = "FDes";
        private const string KEY_OperationNumber = "FOperationNumber";
        private const string KEY_IsAsyncOperation = "FIsAsyncOperation";
        /// <summary>
        /// Typed view of the element's action, set in OnInitialize. SetValue and GetValue
        /// dereference it, so they rely on initialization having run first.
        /// </summary>
        protected InvokeOperationAction _action = null;

        /// <summary>
        /// Variables picked for the form id, record key and result. They persist between dialog
        /// picks and are written into the action only by GetVariable.
        /// </summary>
        private VariableView _formIdVar = null;
        private VariableView _keyValueVar = null;
        private VariableView _actionResultVar = null;

        /// <summary>
        /// 视图初始化事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            this._action = this._wfElement.ActionEvent as InvokeOperationAction;
            // Defaults are an empty operation number, async off, send-to-previous-user on, and no
            // extra users or roles, so SetValue can read constant values without null checks.
            if (this._action.OperationNumber == null)
            {
                this._action.OperationNumber = new InArgument<string>();
            }
            if (this._action.IsAsyncOperation == null)
            {
                this._action.IsAsyncOperation = new InArgument<bool>();
                
                ConstExpression con = new ConstExpression(false);

                this._action.IsAsyncOperation.Expression = con;
            }
            if (this._action.SendAssignToPreUser == null)
                this._action.SendAssignToPreUser = new InArgument<bool> { Expression = new ConstExpression(true) };
            if (this._action.ExAssignUser == null)
                this._action.ExAssignUser = new InArgument<string> { Expression = new ConstExpression(null) };
            if (this._action.ExAssignRole == null)
                this._action.ExAssignRole = new InArgument<string> { Expression = new ConstExpression(null) };

            var vars = _wfElement.VarList;
            // A result variable is kept only if it still exists and has process scope; otherwise
            // its binding is cleared.
            if (_action.VariableName != null)
            {
                var actVar = _action.VariableName.GetVariable(vars);
                if (actVar == null || actVar.Scope != VariableScope.Process)
                    _action.VariableName.SetVariable(null);
            }

            // The form id and key bindings are cleared only when the variable no longer exists;
            // there is no scope check for them.
            if (_action.FormId != null)
            {
                _formIdVar = _action.FormId.GetVariable(vars);
                if (_formIdVar == null)
                    _action.FormId.SetVariable(null);
            }

            if (_action.FormKey != null)
            {
                _keyValueVar = _action.FormKey.GetVariable(vars);
                if (_keyValueVar == null)
                    _action.FormKey.SetVariable(null);
            }

            // This lookup happens only after the scope check above has run on the binding.
            if (_action.VariableName != null)
            {
                _actionResultVar = _action.VariableName.GetVariable(vars);
            }
        }

        /// <summary>
        /// 绑定数据后, 更新下拉列表
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            UpdateOperationList();
        }

        /// <summary>
        /// 查询动态类型
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Upper-casing makes the match case-insensitive, so FBillType and FBILLTYPE both open
            // the variable window.
            var key = e.FieldKey.ToUpper();
            switch (key)
            {
                case "FBILLTYPE":
                case "FBILLID":
                case "FASSIGNRESULT":
                    // Cancelling stops the default lookup. Instead, a modal window lists only the
                    // variables ProcDesignUtils allows for this field, passed as JSON under
                    // inputData.
                    e.Cancel = true;
                    DynamicFormShowParameter parameter = new DynamicFormShowParameter();
                    parameter.FormId = "WF_D_VariableSelect";
                    parameter.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.Modal;
                    var filterVars = ProcDesignUtils.GetFilterVariables(_wfElement.VarList, e.FieldKey);
                    parameter.CustomParams.Add("inputData", JsonConvert.SerializeObject(filterVars));
                    View.ShowForm(parameter, (action) =>
                    {
                        // The callback passes the key in its original casing.
                        // OnVariableWindowReturn compares it ignoring case and writes the display
                        // text to that key.
                        this.OnVariableWindowReturn(e.FieldKey, action);
                    });
                    break;
            }
        }

        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // Each variable field is checked against its cached variable passed by reference, so
            // the helper may replace it. The flag is true only for the result field.
            switch (e.Key.ToUpper())
            {
                case "FBILLTYPE":
                    WorkflowPlugInHelper.CheckVariable(ref _formIdVar, false, _wfElement, e);
                    break;
                case "FBILLID":
                    WorkflowPlugInHelper.CheckVariable(ref _keyValueVar, false, _wfElement, e);
                    break;
                case "FASSIGNRESULT":
                    WorkflowPlugInHelper.CheckVariable(ref _actionResultVar, true, _wfElement, e);
                    break;
            }
        }

        /// <summary>
        /// 查询回填
        /// </summary>
        /// <param name="key"></param>
        /// <param name="e"></param>
        private void OnVariableWindowReturn(string key, FormResult e)
        {
            
            // A null result leaves the cached variable and the field unchanged.
            if (e.ReturnData != null)
            {
                VariableView obj = e.ReturnData as VariableView;
                if (StringUtils.EqualsIgnoreCase(key, "FBILLTYPE"))
                    _formIdVar = obj;
                if (StringUtils.EqualsIgnoreCase(key, "FBILLID"))
                    _keyValueVar = obj;
                if (StringUtils.EqualsIgnoreCase(key, "FASSIGNRESULT"))
                    _actionResultVar = obj;
                // Shows the display name when it has text, otherwise the variable name. For
                // example, a blank display name with the name FBillNo shows FBillNo.
                string value = string.IsNullOrWhiteSpace(obj.DisplayName) ? obj.VarName : (string)obj.DisplayName;
                View.Model.SetValue(key, value);
            }
        }

        /// <summary>
        /// 设置值
        /// </summary>
        protected override void SetValue()
        {
            View.Model.SetValue(KEY_FNAME, this._action.DisplayName);
            View.Model.SetValue(KEY_FDES, this._action.Description);
            // These constant values can be read because OnInitialize created every argument.
            View.Model.SetValue(KEY_OperationNumber, this._action.OperationNumber.GetConstValue<string>());
            View.Model.SetValue(KEY_IsAsyncOperation, this._action.IsAsyncOperation.GetConstValue<bool>());
            View.Model.SetValue("FSendAssignToPreUser", this._action.SendAssignToPreUser.GetConstValue<bool>());
            var userids = this._action.ExAssignUser.GetConstValue<string>();
            // The stored comma list of user ids becomes an int array, and any part that is not a
            // number turns into 0. For example, "101,x" gives [101, 0], and an empty string gives
            // null.
            View.Model.SetValue("FExAssignUser", userids.IsEmpty() ? null : userids.Split(',').Select(o => ObjectUtils.Object2Int(o, 0)).ToArray());
            var exAssignRole = this._action.ExAssignRole.GetConstValue<string>();
            View.Model.SetValue("FExAssignRole", exAssignRole.IsEmpty() ? null : exAssignRole.Split(',').Select(o => ObjectUtils.Object2Int(o, 0)).ToArray());
            
            SetVariable();
        }

        /// <summary>
        /// 获取值
        /// </summary>
        protected override void GetValue()
        {
            var fname = View.Model.GetValue(KEY_FNAME) as LocaleValue;
            this._action.DisplayName = fname;
            var fdes = View.Model.GetValue(KEY_FDES) as LocaleValue;
            this._action.Description = fdes;
            var operationKey = View.Model.GetValue(KEY_OperationNumber) as string;
            this._action.OperationNumber.SetConstValue<string>(operationKey);
            var isAsync = false;
            // A null field value becomes "false", and if the text does not parse as a bool,
            // TryParse leaves isAsync false.
            bool.TryParse(((View.Model.GetValue(KEY_IsAsyncOperation) ?? "false")).ToString(), out isAsync);
            this._action.IsAsyncOperation.SetConstValue<bool>(isAsync);

            var sendAssignToPreUser = ObjectUtils.Object2Bool(View.Model.GetValue("FSendAssignToPreUser"), false);
            this._action.SendAssignToPreUser.SetConstValue<bool>(sendAssignToPreUser);

            // Multi-select values are stored as comma lists, the same form that SetValue splits
            // again.
            var exAssignUser = GetMulBaseDataFieldIds("FExAssignUser");
            this._action.ExAssignUser.SetConstValue<string>(exAssignUser);

            var exAssignRole = GetMulBaseDataFieldIds("FExAssignRole");
            this._action.ExAssignRole.SetConstValue<string>(exAssignRole);
            GetVariable();
        }

        /// <summary>
        /// Returns an empty string when the field is absent from the form or has no rows. Otherwise
        /// it joins the second property of each row with commas; for example, rows holding 5 and 9
        /// give "5,9".
        /// </summary>
        private string GetMulBaseDataFieldIds(string Key)
        {
            MulBaseDataField field = View.BillBusinessInfo.GetField(Key) as MulBaseDataField;
            if (field == null) return "";
            DynamicObjectCollection ret = field.GetFieldValue(base.Model.DataObject) as DynamicObjectCollection;
            if (ret.IsEmpty()) return "";
            return string.Join(",", ret.Select(o => ObjectUtils.Object2String(o[1])));
        }

        private void GetVariable()
        {
            // Every call replaces the three arguments with new ones, so a null cached variable
            // leaves the argument unbound instead of keeping an old binding.
            _action.FormId = new InArgument<string>();
            if (_formIdVar != null)
            {
                _action.FormId.SetVariable(_formIdVar);
            }
            _action.FormKey = new InArgument<string>();
            if (_keyValueVar != null)
            {
                _action.FormKey.SetVariable(_keyValueVar);
            }
            _action.VariableName = new OutArgument<string>();
            if (_actionResultVar != null)
            {
                _action.VariableName.SetVariable(_actionResultVar);
            }
        }

        private void SetVariable()
        {
            // Only non-null cached variables are written, so an unbound field keeps whatever the
            // model already holds.
            if (_formIdVar != null)
            {
                string value = string.IsNullOrWhiteSpace(_formIdVar.DisplayName) ? _formIdVar.VarName : (string)_formIdVar.DisplayName;
                View.Model.SetValue("FBillType", value);
            }
            if (_keyValueVar != null)
            {
                string value = string.IsNullOrWhiteSpace(_keyValueVar.DisplayName) ? _keyValueVar.VarName : (string)_keyValueVar.DisplayName;
                View.Model.SetValue("FBillId", value);
            }
            if (_actionResultVar != null)
            {
                string value = string.IsNullOrWhiteSpace(_actionResultVar.DisplayName) ? _actionResultVar.VarName : (string)_actionResultVar.DisplayName;
                View.Model.SetValue("FAssignResult", value);
            }
        }


        private void UpdateOperationList()
        {
            ComboFieldEditor cb = View.GetControl<ComboFieldEditor>(KEY_OperationNumber);
            // The list is built for the element's form with the current value passed in, then
            // filtered before it replaces the combo items.
            string key = View.Model.GetValue(KEY_OperationNumber).GetString();
            var list = FormOperationsLoader.BuildOperationEnumList(
                this.Context, _wfElement.FormId, true, key);
            RemoveNotImplementOperation(list);
            cb.SetComboItems(list);
        }


        private void RemoveNotImplementOperation(List<EnumItem> operations)
        {
            if (operations != null && operations.Count > 0)
            {
                // These operation ids are hidden from the list unless one of them is currently
                // stored in the action, so a saved choice is not dropped from the drop-down. For
                // example, with AbortProcInst stored, only AbortWithUnAuditProcInst is removed.
                var notImp = new System.Collections.Generic.HashSet<string>()
                {
                        "AbortProcInst",
                        "AbortWithUnAuditProcInst"
                };
                if (_action != null && _action.OperationNumber != null)
                {
                    var fnam = _action.OperationNumber.GetConstValue<string>();
                    notImp.Remove(fnam); //剔除当前选择的
                }
                operations.RemoveAll(x => notImp.Contains(x.EnumId));
            }
        }
    }
}
