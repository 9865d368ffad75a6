/*
 * Edits an AutoConvertAction held by a workflow element: it loads the action's names, source form,
 * target form, conversion rule, draft flag and four variable bindings into a form, and GetValue
 * writes the edited values back. InitParam, run from OnInitialize, resolves the action's stored
 * variable bindings against the element's variable list into four VariableView fields. SetVariable
 * displays those fields, ShowVariableWindow and BeforeUpdateValue replace them, and GetValue binds
 * them back onto the action's arguments. Picking a source form reloads the list of bills it can
 * convert to, clears the target, and enables or disables the target field. Picking a target
 * rebuilds the rule dropdown from the conversion rules between the two forms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Newtonsoft.Json;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// Plug-in for the auto-convert action page; _wfElement, SetLocaleValue, SetConstArgument and
    /// GetConstArgument are inherited members, since this class does not declare them.
    /// </summary>
    public class ProcDesignAutoConvertInfo : ProcDesignBaseEdit<ActionEventExtend>
    {
        #region Constant
        /// <summary>
        /// Field keys of the form's base-data fields for the source and target forms, the rule
        /// dropdown, and the name and description.
        /// </summary>
        private const string SourceFormID_Key = "FSourceID";
        private const string TARGETFORMID_KEY = "FTargetId";
        private const string CONVERROLE_KEY = "FRule";
        private const string NAME_KEY = "FName";
        private const string DESC_KEY = "FDesc";

        /// <summary>
        /// Field keys of the four variable fields; F7 on any of them opens the variable selector
        /// instead of a list.
        /// </summary>
        private const string REALSOURCEFORMID_KEY = "FSourceFormID";
        private const string SOURCEKEYVALUE_KEY = "FFSourceKeyValue";
        private const string OUTTARGETFORMID_KEY = "FTargetFormID";
        private const string OUTTARGETKEYVALUE_KEY = "FTargetKeyValue";

        /// <summary>
        /// Form id of the modal variable selector that ShowVariableWindow opens.
        /// </summary>
        private const string VARIABLEFORMID = "WF_D_VariableSelect";

        /// <summary>
        /// Field key of the checkbox bound to the action's IsDraftWhenSaveFailed argument.
        /// </summary>
        private const string FChkIsDraft = "FChkIsDraft";
        #endregion

        public ProcDesignAutoConvertInfo()
        {
            // The rule list must exist before InitConvertRuleList clears it and SetValue searches
            // it.
            _rulesNoGroupByFields = new List<ConvertRuleElement>();
        }

        #region variable
        /// <summary>
        /// Variables bound to the action's arguments; filled by InitParam from stored bindings,
        /// replaced by selector picks or by CheckVariable on typed input, and written back by
        /// GetValue.
        /// </summary>
        private VariableView _realSourceVariable;
        private VariableView _sourceKeyValueVariable;
        private VariableView _targetVariable;
        private VariableView _targetkeyvalueValiable;
        /// <summary>
        /// Bills the chosen source form can convert to; when it is empty, LockTargetFormID disables
        /// the target field.
        /// </summary>
        private List<ConvertBillElement> _billList;
        #endregion
        #region UIController

        /// <summary>
        /// Loads the action into the form; if the event is not an AutoConvertAction, only the two
        /// source variable fields get the literal texts "FormId" and "KeyValue".
        /// </summary>
        protected override void SetValue()
        {
            AutoConvertAction autoConvertAction = _wfElement.ActionEvent as AutoConvertAction;
            if (autoConvertAction != null)
            {
                SetLocaleValue(NAME_KEY, autoConvertAction.DisplayName);
                SetLocaleValue(DESC_KEY, autoConvertAction.Description);

                // With no stored source, the source defaults to the form that owns the workflow
                // element.
                if (autoConvertAction.SourceFormID == null)
                {
                    View.Model.SetValue(SourceFormID_Key, _wfElement.FormId);
                }
                else
                {
                    SetConstArgument(SourceFormID_Key, autoConvertAction.SourceFormID);
                }

                SetConstArgument(TARGETFORMID_KEY, autoConvertAction.TargetFormID);
                SetConstArgument(FChkIsDraft, autoConvertAction.IsDraftWhenSaveFailed);
                // This empties the rule dropdown, rebuilds it and preselects the first usable
                // rule; the stored rule key checked next overrides that choice.
                InitConvertRuleList();
                string ruleKey=string.Empty;

                // A stored rule key is kept only if it matches, ignoring case, a rule still
                // offered by the dropdown; otherwise the field is set blank, e.g. when the rule
                // was skipped for lacking a group-by field.
                if (autoConvertAction.ConvertRoleKey != null)
                {
                    ruleKey = autoConvertAction.ConvertRoleKey.GetConstValue<string>();

                    var rule = this._rulesNoGroupByFields.FirstOrDefault(p => p.Id.EqualsIgnoreCase(ruleKey));
                    if (rule== null)
                    {
                        ruleKey = string.Empty;
                    }
                   
                }
                View.Model.SetValue(CONVERROLE_KEY, ruleKey);
                // Shows the resolved variables that InitParam stored in the four fields.
                SetVariable();
            }
            else
            {
                View.Model.SetValue(REALSOURCEFORMID_KEY, "FormId");
                View.Model.SetValue(SOURCEKEYVALUE_KEY, "KeyValue");
            }
        }

        /// <summary>
        /// Writes the form back into the action; the cast result is dereferenced directly, so the
        /// event is expected to be an AutoConvertAction.
        /// </summary>
        protected override void GetValue()
        {
            AutoConvertAction autoConvertAction = _wfElement.ActionEvent as AutoConvertAction;
            autoConvertAction.DisplayName = GetLocaleValue(NAME_KEY);
            autoConvertAction.Description = GetLocaleValue(DESC_KEY);


            autoConvertAction.SourceFormID = GetConstArgument<InArgument<string>>(SourceFormID_Key);
            autoConvertAction.TargetFormID = GetConstArgument<InArgument<string>>(TARGETFORMID_KEY);

            autoConvertAction.ConvertRoleKey = GetConstArgument<InArgument<string>>(CONVERROLE_KEY);

            autoConvertAction.IsDraftWhenSaveFailed = GetConstArgument<InArgument<bool>>(FChkIsDraft);

            // Each argument object is created on demand so SetVariable always has a target, even
            // for an action saved without that argument.
            if (autoConvertAction.RealSourceFormID == null)
            {
                autoConvertAction.RealSourceFormID = new InArgument<string>();
            }
            autoConvertAction.RealSourceFormID.SetVariable(_realSourceVariable);

            if (autoConvertAction.SourceKeyValue == null)
            {
                autoConvertAction.SourceKeyValue = new InArgument<string>();
            }
            autoConvertAction.SourceKeyValue.SetVariable(_sourceKeyValueVariable);
            if (autoConvertAction.OutTargetFormID == null)
            {
                autoConvertAction.OutTargetFormID = new OutArgument<string>();
            }
            autoConvertAction.OutTargetFormID.SetVariable(_targetVariable);
            if (autoConvertAction.TargetKeyValue == null)
            {
                autoConvertAction.TargetKeyValue = new OutArgument<string>();
            }
            autoConvertAction.TargetKeyValue.SetVariable(_targetkeyvalueValiable);
        }
        #endregion

        #region Override PlugIn
        /// <summary>
        /// Variable bindings are resolved here so they are ready when the form is filled.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            InitParam();
        }

        /// <summary>
        /// Loads the convertible bills for the bound source form, then enables or disables the
        /// target field to match.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            GetTargetBillList();

            LockTargetFormID();
        }

        /// <summary>
        /// The four variable fields open the variable selector; the source and target fields keep
        /// the normal list but with a filter applied.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            if (e.FieldKey.EqualsIgnoreCase(REALSOURCEFORMID_KEY))
            {
                ShowVariableWindow(e.FieldKey);
                return;
            }
            if (e.FieldKey.EqualsIgnoreCase(SOURCEKEYVALUE_KEY))
            {
                ShowVariableWindow(e.FieldKey);
                return;
            }
            if (e.FieldKey.EqualsIgnoreCase(OUTTARGETFORMID_KEY))
            {
                ShowVariableWindow(e.FieldKey);
                return;
            }
            if (e.FieldKey.EqualsIgnoreCase(OUTTARGETKEYVALUE_KEY))
            {
                ShowVariableWindow(e.FieldKey);
                return;
            }
            if (e.FieldKey.EqualsIgnoreCase(SourceFormID_Key))
            {
                e.ListFilterParameter.Filter = GetSourceFilter();
                return;
            }
            if (e.FieldKey.EqualsIgnoreCase(TARGETFORMID_KEY))
            {
                e.ListFilterParameter.Filter = GetTargetFilter();
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                // A new source makes the old target invalid, so the bill list is reloaded, the
                // target is cleared and its enabled state is refreshed.
                case SourceFormID_Key:
                    {
                        GetTargetBillList();
                        View.Model.SetValue(TARGETFORMID_KEY, null);
                        LockTargetFormID();
                    }
                    break;
                case TARGETFORMID_KEY:
                    {
                        // Rules depend on both forms, so a target change rebuilds the rule
                        // dropdown.
                        InitConvertRuleList();
                    }
                    break;
            }
        }

        /// <summary>
        /// Typed codes are checked against the same filters as the F7 list, so typing cannot pick a
        /// form the list would hide.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);

            switch (e.BaseDataFieldKey)
            {
                case SourceFormID_Key:
                    {
                        e.Filter = GetSourceFilter();
                    }
                    break;
                case TARGETFORMID_KEY:
                    {
                        e.Filter = GetTargetFilter();
                    }
                    break;
            }
        }

        /// <summary>
        /// Each variable field is passed to the helper by reference, so typing into the field can
        /// replace or clear the stored variable before the base update runs.
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            switch (e.Key)
            {
                case REALSOURCEFORMID_KEY:
                    WorkflowPlugInHelper.CheckVariable(ref _realSourceVariable, false, _wfElement, e);
                    break;
                case SOURCEKEYVALUE_KEY:
                    WorkflowPlugInHelper.CheckVariable(ref _sourceKeyValueVariable, false, _wfElement, e);
                    break;
                case OUTTARGETFORMID_KEY:
                    WorkflowPlugInHelper.CheckVariable(ref _targetVariable, false, _wfElement, e);
                    break;
                case OUTTARGETKEYVALUE_KEY:
                    WorkflowPlugInHelper.CheckVariable(ref _targetkeyvalueValiable, false, _wfElement, e);
                    break;
            }
            base.BeforeUpdateValue(e);
        }
        #endregion

        #region Method
        //初始化参数模型
        private void InitParam()
        {
            // For each argument that exists, its bound variable is looked up in the element's
            // variable list; when none is found, the argument's binding is cleared so no reference
            // to a missing variable is kept.
            List<VariableView> variableViews = _wfElement.VarList;

            AutoConvertAction autoConvertAction = _wfElement.ActionEvent as AutoConvertAction;
            if (autoConvertAction == null)
            {
                return;
            }

            if (autoConvertAction.RealSourceFormID != null)
            {
                _realSourceVariable = autoConvertAction.RealSourceFormID.GetVariable(variableViews);
                if (_realSourceVariable == null)
                {
                    autoConvertAction.RealSourceFormID.SetVariable(null);
                }
            }
            if (autoConvertAction.SourceKeyValue != null)
            {
                _sourceKeyValueVariable = autoConvertAction.SourceKeyValue.GetVariable(variableViews);
                if (_sourceKeyValueVariable == null)
                {
                    autoConvertAction.SourceKeyValue.SetVariable(null);
                }
            }
            if (autoConvertAction.OutTargetFormID != null)
            {
                _targetVariable = autoConvertAction.OutTargetFormID.GetVariable(variableViews);
                if (_targetVariable == null)
                {
                    autoConvertAction.OutTargetFormID.SetVariable(null);
                }
            }
            if (autoConvertAction.TargetKeyValue != null)
            {
                _targetkeyvalueValiable = autoConvertAction.TargetKeyValue.GetVariable(variableViews);
                if (_targetkeyvalueValiable == null)
                {
                    autoConvertAction.TargetKeyValue.SetVariable(null);
                }
            }
        }

        /// <summary>
        /// Rebuilds the rule dropdown: clears the rule list, the field value and the items, then
        /// returns with an empty dropdown unless both source and target have a non-blank Id.
        /// </summary>
        private void InitConvertRuleList()
        {
            this._rulesNoGroupByFields.Clear();
            this.View.Model.SetValue(CONVERROLE_KEY, null);

            string sourceFormId = null;

            string targetFormId = null;
            ComboFieldEditor comboFieldEditor = this.View.GetControl<ComboFieldEditor>(CONVERROLE_KEY);
            comboFieldEditor.SetComboItems(new List<EnumItem>());
            DynamicObject dynamicObject = this.View.Model.GetValue(SourceFormID_Key) as DynamicObject;
            if (dynamicObject != null)
            {
                sourceFormId = dynamicObject["Id"].ToString();
            }
            dynamicObject = this.View.Model.GetValue(TARGETFORMID_KEY) as DynamicObject;
            if (dynamicObject != null)
            {
               targetFormId = dynamicObject["Id"].ToString();
            }
            if(string.IsNullOrWhiteSpace(sourceFormId) || string.IsNullOrWhiteSpace(targetFormId))
            {
                return;
            }

            // Fetches every conversion rule from the source form to the target form.
            var rules = ConvertServiceHelper.GetConvertRules(this.View.Context, sourceFormId, targetFormId);
            string defaultRuleKey = string.Empty;
            List<EnumItem> enumList = GetEnumList(rules, ref defaultRuleKey);
            this.View.StyleManager.SetEnabled(CONVERROLE_KEY, "convertRule", enumList.Count > 0);
            comboFieldEditor.SetComboItems(enumList);
            // Preselects the first usable rule, or blank when there is none.
            this.View.Model.SetValue(CONVERROLE_KEY, defaultRuleKey);
        }

        /// <summary>
        /// Builds the dropdown items: a blank first item, then one item per usable rule. Example:
        /// rules A, B, C where B groups by a defined field mode with a blank field gives items
        /// blank, A, C and defaultRuleKey A's Id.
        /// </summary>
        private  List<EnumItem> GetEnumList(List<ConvertRuleElement> allRules,ref string defaultRuleKey)
        {
            List<EnumItem> items = new List<EnumItem>
            {
                new EnumItem()
            };
            defaultRuleKey = string.Empty;

            if (allRules!=null)
            {
                foreach (var rule in allRules)
                {
                    // A rule without a group-by policy, or with one not in Define mode, is always
                    // kept.
                    ConvertGroupByPolicyElement cgbpe = rule.Policies.FirstOrDefault(p => p is ConvertGroupByPolicyElement) as ConvertGroupByPolicyElement;
                    //分组转换字段未定义的时候
                    if (cgbpe != null && cgbpe.GroupByMode == GroupByMode.Define && string.IsNullOrWhiteSpace(cgbpe.GroupByField))
                    {
                        continue;
                    }
                    // Rules are appended, so the caller must clear _rulesNoGroupByFields first, as
                    // InitConvertRuleList does, to avoid duplicates.
                    _rulesNoGroupByFields.Add(rule);
                }
            }
            foreach (ConvertRuleElement convertRuleElement in this._rulesNoGroupByFields)
            {
                EnumItem enumItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                enumItem.Value = convertRuleElement.Id;
                enumItem.EnumId = convertRuleElement.Id;
                // The caption is the rule name under the current user's locale id.
                enumItem.Caption = new LocaleValue((string)convertRuleElement.Name, base.Context.UserLocale.LCID);
                items.Add(enumItem);
            }
            if (_rulesNoGroupByFields.Count>0)
            {
                defaultRuleKey = this._rulesNoGroupByFields[0].Id;
            }
            return items;
        }

        /// <summary>
        /// Opens the variable selector modally, passing the variables allowed for this field as
        /// JSON under "inputData"; the callback stores the pick in the field's VariableView and
        /// shows it.
        /// </summary>
        private void ShowVariableWindow(string fieldKey)
        {
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = VARIABLEFORMID;
            showParameter.OpenStyle.ShowType = ShowType.Modal;

            List<VariableView> filteredVars = ProcDesignUtils.GetFilterVariables(_wfElement.VarList, fieldKey);
            showParameter.CustomParams.Add("inputData", JsonConvert.SerializeObject(filteredVars));

            View.ShowForm(showParameter, (FormResult e) =>
            {
                // A null return clears both the stored variable and the field text.
                var variableview = e.ReturnData as VariableView;
                if (fieldKey.EqualsIgnoreCase(REALSOURCEFORMID_KEY))
                {
                    _realSourceVariable = variableview;
                }
                else if (fieldKey.EqualsIgnoreCase(SOURCEKEYVALUE_KEY))
                {
                    _sourceKeyValueVariable = variableview;
                }
                else if (fieldKey.EqualsIgnoreCase(OUTTARGETFORMID_KEY))
                {
                    _targetVariable = variableview;
                }
                else if (fieldKey.EqualsIgnoreCase(OUTTARGETKEYVALUE_KEY))
                {
                    _targetkeyvalueValiable = variableview;
                }

                if (variableview != null)
                {
                    // Shows the display name, falling back to VarName when the display name is
                    // blank.
                    string displayName = string.IsNullOrWhiteSpace((string)variableview.DisplayName) ? variableview.VarName : variableview.DisplayName;
                    View.Model.SetValue(fieldKey, displayName);
                }
                else
                {
                    View.Model.SetValue(fieldKey, null);
                }
                // Pushes the new text to the client for this field.
                View.UpdateView(fieldKey);
            });
        }

        /// <summary>
        /// Limits target forms to those the chosen source can convert to; e.g. bills X and Y give
        /// "FID in ('X','Y')" after the trailing comma is trimmed. Returns an empty string when no
        /// source is set or no bills come back.
        /// </summary>
        private string GetTargetFilter()
        {
            string filter = "";
            BaseDataField field = View.BusinessInfo.GetField(SourceFormID_Key) as BaseDataField;
            // The source id is read from the base-data field's reference id property on the form's
            // data object.
            string userSetSRC = field.RefIDDynamicProperty.GetValue(View.Model.DataObject) as string;//用户设置的源单ID
            if (!string.IsNullOrWhiteSpace(userSetSRC))
            {
                List<ConvertBillElement> list = ConvertServiceHelper.GetConvertBills(View.Context, FormOperationEnum.Edit, userSetSRC);
                if (list.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (var ele in list)
                    {
                        sb.Append("'");
                        sb.Append(ele.FormID);
                        sb.Append("',");
                    }
                    filter = string.Format("FID in ({0})", sb.ToString().Trim(','));
                }
            }
            return filter;
        }

        /// <summary>
        /// 源单：是业务对象，且是业务对象的列表！
        /// </summary>
        /// <returns></returns>
        private string GetSourceFilter()
        {
            // FModelTypeID : 单据-100 档案-400，详细表，ID is not null:业务对象的明细表不为空
            return string.Format("(FModelTypeID = {0} or FModelTypeID = '{1}') and FID in (select fobjectid from T_META_CONSOLEDETAIL where fobjectid is not null)", 100, 400);
        }

        /// <summary>
        /// Starts from an empty list so LockTargetFormID never sees null, even when no source is
        /// set.
        /// </summary>
        private void GetTargetBillList()
        {
            _billList = new List<ConvertBillElement>();
            BaseDataField field = View.BusinessInfo.GetField(SourceFormID_Key) as BaseDataField;
            //源单：是业务对象，且是业务对象的列表！
            string userSetSRC = field.RefIDDynamicProperty.GetValue(View.Model.DataObject) as string;//用户设置的源单ID
            if (!string.IsNullOrWhiteSpace(userSetSRC))
            {
                _billList = ConvertServiceHelper.GetConvertBills(View.Context, FormOperationEnum.Edit, userSetSRC);
            }
        }

        /// <summary>
        /// Enables the target field only when the source has at least one convertible bill.
        /// </summary>
        private void LockTargetFormID()
        {
            if (_billList.Count == 0)
            {
                View.StyleManager.SetEnabled(TARGETFORMID_KEY, "wfBillConvert", false);
            }
            else
            {
                View.StyleManager.SetEnabled(TARGETFORMID_KEY, "wfBillConvert", true);
            }
        }

        /// <summary>
        /// Puts each resolved variable's name into its field, using the display name or VarName
        /// when it is blank; a null variable leaves its field untouched.
        /// </summary>
        private void SetVariable()
        {
            if (_realSourceVariable != null)
            {
                string sourceDisplayName = string.IsNullOrWhiteSpace((string)_realSourceVariable.DisplayName) ? _realSourceVariable.VarName : _realSourceVariable.DisplayName;
                View.Model.SetValue(REALSOURCEFORMID_KEY, sourceDisplayName);
            }

            if (_sourceKeyValueVariable != null)
            {
                string varKeyDisplayName = string.IsNullOrWhiteSpace((string)_sourceKeyValueVariable.DisplayName) ? _sourceKeyValueVariable.VarName : _sourceKeyValueVariable.DisplayName;
                View.Model.SetValue(SOURCEKEYVALUE_KEY, varKeyDisplayName);
            }

            if (_targetVariable != null)
            {
                string targetDisplayName = string.IsNullOrWhiteSpace((string)_targetVariable.DisplayName) ? _targetVariable.VarName : _targetVariable.DisplayName;
                View.Model.SetValue(OUTTARGETFORMID_KEY, targetDisplayName);
            }
            if (_targetkeyvalueValiable != null)
            {
                string targetkeyvalue = string.IsNullOrWhiteSpace((string)_targetkeyvalueValiable.DisplayName) ? _targetkeyvalueValiable.VarName : _targetkeyvalueValiable.DisplayName;
                View.Model.SetValue(OUTTARGETKEYVALUE_KEY, targetkeyvalue);
            }
        }
        #endregion
        /// <summary>
        /// Rules between the chosen forms that passed the group-by check, in dropdown order;
        /// SetValue checks stored rule keys against it.
        /// </summary>
        private List<ConvertRuleElement> _rulesNoGroupByFields;
    }
}
