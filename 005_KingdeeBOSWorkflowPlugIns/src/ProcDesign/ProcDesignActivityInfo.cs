/*
 * Edits one workflow activity inside the process designer. OnInitialize embeds two
 * condition-expression forms and an input/output model form into panels and keeps their page ids.
 * SetValue copies the activity's title, description, id and variables onto the form. GetValue
 * writes them back, reading the conditions and the input/output model from those embedded pages
 * through the stored ids. The activity id field is hidden after binding unless the process allows
 * it. Deleting variable rows is blocked while any selected row has a nonzero control level.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.PlugIns.Expression;
using Kingdee.BOS.Workflow.PlugIns.ProcDesign;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    //环节-界面化设计器
    public class ProcDesignActivityInfo : ProcDesignBaseEdit<ActivityExtend>
    {
        #region Field

        /// <summary>
        /// 环节标题
        /// </summary>
        public const string KEY_FDISPLAYNAME = "FDisplayName";
        /// <summary>
        /// 环节描述
        /// </summary>
        public const string KEY_FDESCRIPTION = "FDescription";
        /// <summary>
        /// 活动ID,接口标识（对嵌套子流程有效）
        /// </summary>
        public const string KEY_DefineId = "FDefineId";

        /// <summary>
        /// 前置条件
        /// </summary>
        private string _preConditionPageId;

        /// <summary>
        /// 后置条件
        /// </summary>
        private string _postConditionPageId;

        /// <summary>
        /// 输入输出模型
        /// </summary>
        private string _inOutModelPageId;

        #endregion

        #region Event
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // These page ids have to be kept, because GetValue reads the conditions and the
            // input/output model back from these same embedded pages.
            _preConditionPageId = ShowExpressionForm(_wfElement.Activity.PreCondition, "FPreConditionPanel");
            _postConditionPageId = ShowExpressionForm(_wfElement.Activity.PostCondition, "FPostConditionPanel");
            _inOutModelPageId = ProcDesignInOutModelEdit.ShowInOutModelForm(this.View, "FPanelInOutModel", _wfElement.Process, _wfElement.Activity);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            //不显示接口标识为空 或者 控制不显示接口标识
            if (this._wfElement.Process == null
                || !this._wfElement.Process.CanDefineIdVisible)
            {
                // The field is hidden when the activity has no process or when the process turns
                // the interface identifier off.
                this.View.GetControl(KEY_DefineId).Visible = false;
            }
        }

        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // A single selected row with a nonzero FControlLevel cancels the whole row delete, so
            // none of the selected rows are removed.
            if (string.Equals(e.Operation.FormOperation.Operation, "deleteEntry", StringComparison.OrdinalIgnoreCase))
            {
                var selects = this.View.GetControl<EntryGrid>("FVariables").GetSelectedRows();
                foreach (int dataIndex in selects)
                {
                    var flag = View.Model.GetValue("FControlLevel", dataIndex);
                    if (flag != null && int.Parse(flag.ToString()) != 0)
                    {
                        e.Cancel = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 控制默认值逻辑
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Only edits to the variable default-value column run the default-value check.
            if (e.Field.Key == "FVarDefault")
            {
                CheckDefaultValue(e);
            }
        }
        #endregion

        #region Method

        protected override bool CheckCustomerCondition()
        {
            // Extra validation for this page is limited to the variable check.
            return CheckVaiableValue();
        }

        protected override void SetValue()
        {
            var tag = _wfElement.Activity;

            // A null title or description is skipped, so the form keeps its own value; the
            // activity id is written even when empty.
            if (tag.DisplayName != null)
            {
                this.View.Model.SetValue(KEY_FDISPLAYNAME, tag.DisplayName);
            }

            if (tag.Description != null)
            {
                this.View.Model.SetValue(KEY_FDESCRIPTION, tag.Description);
            }

            this.View.Model.SetValue(KEY_DefineId, tag.ActivityId);

            if (tag.Variables != null)
            {
                SetVariableValue(tag.Variables);
            }
        }

        protected override void GetValue()
        {
            var tag = _wfElement.Activity;
            // The `as` casts give null when the field does not hold a LocaleValue.
            tag.DisplayName = this.View.Model.GetValue(KEY_FDISPLAYNAME) as LocaleValue;
            tag.Description = this.View.Model.GetValue(KEY_FDESCRIPTION) as LocaleValue;

            tag.PreCondition = ExpressionUtils.GetRuleExpression(this.View, this._preConditionPageId);
            tag.PostCondition = ExpressionUtils.GetRuleExpression(this.View, _postConditionPageId);

            ProcDesignInOutModelEdit.GetInOutModel(this.View, _inOutModelPageId, _wfElement.Process, tag);

            // A null variable list is treated as empty. Example: an activity with one
            // process-level variable and two activity-level variables keeps only the process-level
            // one here, and the next line appends the form's rows, so activity-level variables are
            // replaced rather than duplicated.
            tag.Variables = new VariableCollection((tag.Variables ?? new VariableCollection()).Where(v => v.ControlLevel != VarCtlLevel.Activity).ToList());//移除环节表单控制的变量

            tag.Variables.AddRange(GetCollection()); //需要提交的变量
        }

        private string ShowExpressionForm(RuleExpression condition, string tagetKey)
        {
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = WFDynamicFormConst.ConditionalExpression;
            // Each embedded form gets a new Guid, so the pre-condition and post-condition pages
            // never share an id.
            param.PageId = Guid.NewGuid().ToString();
            param.OpenStyle.ShowType = ShowType.InContainer;
            param.OpenStyle.TagetKey = tagetKey;

            param.CustomParams.Add("TreeDataSource", Newtonsoft.Json.JsonConvert.SerializeObject(this.ConditionContextData));
            // The page id is JSON-serialized like the tree data, so it arrives as a quoted JSON
            // string.
            param.CustomParams.Add("ParentPageId", Newtonsoft.Json.JsonConvert.SerializeObject(this.View.PageId));
            param.CustomParams.Add("FFormId", this._wfElement.FormId);

            // The existing condition is passed in so the embedded form opens showing it.
            ExpressionUtils.SetExpressionParameter(condition, param);

            this.View.ShowForm(param);

            return param.PageId;
        }
        #endregion
    }
}
