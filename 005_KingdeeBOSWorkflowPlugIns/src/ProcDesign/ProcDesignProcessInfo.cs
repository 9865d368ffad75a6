/*
 * Edits the process as a whole: code, name, description, entry bill, summary text, visibility
 * flags, auto-execute flags and process variables. SetValue fills the model from _wfElement and
 * GetValue writes it back; the summary passes through dynamic-text conversion in both directions,
 * and the bill is stored as its referenced ID. Event handlers stop deletion of controlled variable
 * rows, warn on a duplicate process code and restrict the bill picker by FModelTypeID.
 * AfterBindData loads the summary control's candidate items from DesignDynamicTextData.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.ServiceHelper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Process = Kingdee.BOS.Workflow.Elements.Process;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// 设计器-流程相关信息，包括流程及流程变量
    /// </summary>
    public class ProcDesignProcessInfo : ProcDesignBaseEdit<ProcessExtend>
    {
        #region Constants

        /// <summary>
        /// 编码
        /// </summary>
        private const string KEY_FNUMBER = "FNumber";

        /// <summary>
        /// 描述
        /// </summary>
        private const string KEY_FDESCRIPTION = "FDescription";

        /// <summary>
        /// 名称
        /// </summary>
        private const string KEY_FDISPLAYNAME = "FDisplayName";

        /// <summary>
        /// 单据名称
        /// </summary>
        private const string KEY_FENTRYBILL = "FEntryBill";

        /// <summary>
        /// 可用户自定义
        /// </summary>
        private const string KEY_FISCUSTOMIZED = "FIsCustomized";

        /// <summary>
        /// 流程线可隐藏
        /// </summary>
        private const string KEY_FLINEVISIBLE = "FLineVisible";

        /// <summary>
        /// KEY_DefineIdVisible
        /// </summary>
        private const string KEY_DefineIdVisible = "FDefineIdVisible";

        /// <summary>
        /// 流程摘要
        /// </summary>
        private const string KEY_FSUMMARY = "FSummary";

        /// <summary>
        /// KEY_多人审批自动通过
        /// </summary>
        protected const string KEY_MultiPeopleAutoExecute = "FMultiPeopleAutoExecute";

        /// <summary>
        /// KEY_管理员审批自动通过
        /// </summary>
        protected const string KEY_AutoExecuteOperation = "FAutoExecuteOperation";

        /// <summary>
        /// KEY_开启自动审批
        /// </summary>
        protected const string KEY_AutoExecute = "FAutoExecute";

        /// <summary>
        /// KEY_不允许审批中为非相邻任务节点
        /// </summary>
        protected const string KEY_AutoExecuteNonneighbour = "FAutoExecuteNonneighbour";

        /// <summary>
        /// KEY_不允许审批人是流程发起人
        /// </summary>
        protected const string KEY_AutoExecuteSponsor = "FAutoExecuteSponsor";
        #endregion

        #region Event Processing
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // Only the deleteEntry operation is checked, with its name compared
            // case-insensitively.
            if (string.Equals(e.Operation.FormOperation.Operation, "deleteEntry", StringComparison.OrdinalIgnoreCase))
            {
                var seclectRows = this.View.GetControl<EntryGrid>("FVariables").GetSelectedRows();
                foreach (var i in seclectRows)
                {
                    var varType = this.View.Model.GetValue("FControlLevel", i);
                    // One selected row whose control level is not NotClosed cancels the whole
                    // delete, e.g. selecting a NotClosed row together with such a row deletes
                    // neither; rows with a null level do not block it.
                    if (varType != null && int.Parse(varType.ToString()) != (int)VarCtlLevel.NotClosed)
                    {
                        e.Cancel = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 数据值改变后触发
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // FVarDefault changes go to CheckDefaultValue; FNumber changes trigger the duplicate
            // code check.
            if (e.Field.Key == "FVarDefault")
            {
                CheckDefaultValue(e);
            }
            else if (e.Field.Key == KEY_FNUMBER)
            {
                string code = Convert.ToString(View.Model.GetValue(KEY_FNUMBER));
                // A duplicate only shows a message; the code stays in the field and the edit is
                // not undone.
                if (CheckCode(code))
                {
                    View.ShowMessage(ResManager.LoadKDString("流程编码重复", "002406030017659"));
                }
            }
        }

        /// <summary>
        /// 过滤单据（单据ID，编码，名称
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            if (e.FieldKey == KEY_FENTRYBILL)
            {
                // The F7 list and lookup by number share one filter, so typing a number cannot
                // select a bill the list would not show.
                e.ListFilterParameter.Filter = GetBillFilter();
            }
        }

        /// <summary>
        /// 根据编码设置单据过滤
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            if (e.BaseDataField.Key == KEY_FENTRYBILL)
            {
                e.Filter = GetBillFilter();
            }
        }
        #endregion

        #region private Function

        /// <summary>
        /// 设置流程属性
        /// </summary>
        protected override void SetValue()
        {
            var procElement = _wfElement.Process;
            View.Model.SetValue(KEY_FNUMBER, _wfElement.Code);
            View.Model.SetValue(KEY_FDISPLAYNAME, _wfElement.DisplayName);
            View.Model.SetValue(KEY_FDESCRIPTION, _wfElement.Description);
            View.Model.SetValue(KEY_FENTRYBILL, _wfElement.FormId);
            View.Model.SetValue(KEY_DefineIdVisible, _wfElement.Process.CanDefineIdVisible);
            View.Model.SetValue(KEY_FLINEVISIBLE, _wfElement.Process.CanHideLinesVisible);

            // 多人审批自动通过
            View.Model.SetValue(KEY_MultiPeopleAutoExecute, _wfElement.Process.MultiPeopleAutoExecute);
            View.Model.SetValue(KEY_AutoExecuteOperation, _wfElement.Process.AutoExecuteOperation);
            View.Model.SetValue(KEY_AutoExecute, _wfElement.Process.AutoExecute);
            View.Model.SetValue(KEY_AutoExecuteNonneighbour, _wfElement.Process.AutoExecuteNonneighbour);
            View.Model.SetValue(KEY_AutoExecuteSponsor, _wfElement.Process.AutoExecuteSponsor);

            // The summary is stored as a constant argument and converted back to designer form
            // before display.
            SetDynamicFieldForDynamicText(KEY_FSUMMARY, _wfElement.Process.Summary);
            if (procElement.Variables != null)
            {
                // Variables are loaded only when the process has a collection.
                SetVariableValue(procElement.Variables);
            }
        }

        protected override bool CheckCustomerCondition()
        {
            // Returns the variable check as this form's custom condition.
            return CheckVaiableValue();
        }

        /// <summary>
        /// 获取设置的属性
        /// </summary>
        protected override void GetValue()
        {
            var procElement = this._wfElement.Process;

            _wfElement.DisplayName = View.Model.GetValue(KEY_FDISPLAYNAME) as LocaleValue;
            _wfElement.Description = View.Model.GetValue(KEY_FDESCRIPTION) as LocaleValue;
            // GetConstArgumentForDynamicText reverses the conversion done in
            // SetDynamicFieldForDynamicText.
            _wfElement.Process.Summary = GetConstArgumentForDynamicText<InArgument<string>>(KEY_FSUMMARY);
            _wfElement.Process.CanDefineIdVisible = Convert.ToBoolean(View.Model.GetValue(KEY_DefineIdVisible));
            this._wfElement.Process.CanHideLinesVisible = Convert.ToBoolean(View.Model.GetValue(KEY_FLINEVISIBLE));
            // A cleared bill field sets FormId to null; otherwise the referenced ID is read from
            // the data object through the field's RefIDDynamicProperty instead of the displayed
            // value.
            if (View.Model.GetValue(KEY_FENTRYBILL) == null)
            {
                _wfElement.FormId = null;
            }
            else
            {
                var fielddata = (View.BusinessInfo.GetField(KEY_FENTRYBILL) as BaseDataField);
                var pkID = Convert.ToString(fielddata.RefIDDynamicProperty.GetValue(View.Model.DataObject));
                _wfElement.FormId = pkID;
            }

            // 变量
            procElement.Variables = new VariableCollection(procElement.Variables.Where(v => v.ControlLevel != VarCtlLevel.NotClosed).ToList());
            procElement.Variables.AddRange(GetCollection());

            //多人审批自动通过
            procElement.MultiPeopleAutoExecute = System.Convert.ToBoolean(View.Model.GetValue("FMultiPeopleAutoExecute"));
            procElement.AutoExecuteOperation = System.Convert.ToBoolean(View.Model.GetValue("FAutoExecuteOperation"));
            procElement.AutoExecute = System.Convert.ToBoolean(View.Model.GetValue("FAutoExecute"));
            procElement.AutoExecuteNonneighbour = System.Convert.ToBoolean(View.Model.GetValue("FAutoExecuteNonneighbour"));
            procElement.AutoExecuteSponsor = System.Convert.ToBoolean(View.Model.GetValue("FAutoExecuteSponsor"));
        }

        /// <summary>
        /// 根据流程编码查找是否已经存在
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private bool CheckCode(string code)
        {
            // Returns true when the code already exists, passing the current ModelId along with
            // the code.
            return WorkflowModelServiceHelper.CheckTheCodeIsExist(Context, code, this._wfElement.ModelId);
        }

        /// <summary>
        /// 单据类型过滤
        /// </summary>
        /// <returns></returns>
        private string GetBillFilter()
        {
            // Builds a fixed clause on FModelTypeID with two values, the first unquoted and the
            // second quoted; the trailing space is part of the string.
            return string.Format("(FModelTypeID = {0} or FModelTypeID = '{1}') ",
                100,
                400);
        }
        #endregion

        /// <summary>
        /// Bind Data发生后触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            SetDynamicText();
        }

        private void SetDynamicText()
        {
            var tmp = new JSONArray();
            foreach (JSONArray item in DesignDynamicTextData)
            {
                // Only entries with fewer than five items reach the summary control, e.g. a
                // four-item entry is kept and a five-item entry is skipped.
                if (item.Count() < 5)
                {
                    tmp.Add(item);
                }
            }
            View.GetControl<WorkflowDynamicText>("FSummary").SetPropertyData(tmp);
        }

        protected void SetDynamicFieldForDynamicText(string dynamicField, Argument val)
        {
            if (val != null)
            {
                // A non-null argument must hold a ConstExpression; its stored value is turned into
                // a string and converted to designer form, while a null argument clears the field
                // to an empty string.
                var expr = val.Expression as ConstExpression;
                string dynamicTextValue = DynamicTextRunTimeToDesigner(expr.ConstStorage.GetValue().ToString());
                View.Model.SetValue(dynamicField, dynamicTextValue);
            }
            else
            {
                View.Model.SetValue(dynamicField, "");
            }
        }
    }
}
