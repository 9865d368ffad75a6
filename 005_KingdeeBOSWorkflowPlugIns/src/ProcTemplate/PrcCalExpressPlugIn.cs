/*
 * Edits a workflow condition expression in a dialog. The initial description arrives as JSON in
 * the Name parameter, is deserialized into a LocaleValue on initialize, and is written into
 * FDescription after model data is created. Clicking btnSave returns the description and the
 * FExpress value to the parent window, sets the result to OK and closes the dialog.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using Newtonsoft.Json;

namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate
{
    /// <summary>
    /// 工作流表达式插件
    /// </summary>
    [Obsolete("工作流表达式插件，已经作废")]
    public class PrcCalExpressPlugIn : AbstractDynamicFormPlugIn
    {
        private const string NAME_KEY = "Name";
        /// <summary>
        /// 条件描述
        /// </summary>
        private LocaleValue _ConditionDesc;
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            var ConDesc = e.Paramter.GetCustomParameter(NAME_KEY);
            if (ConDesc != null)
            {
                // The parameter text must deserialize as a LocaleValue; otherwise JsonConvert
                // throws during initialize.
                _ConditionDesc = JsonConvert.DeserializeObject<LocaleValue>(ConDesc.ToString());
            }
        }

        /// <summary>
        /// 创建数据完成后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateModelData(EventArgs e)
        {
            base.AfterCreateModelData(e);
            // With no Name parameter, _ConditionDesc is still null and null is written to the
            // field.
            this.View.Model.SetValue("FDescription", _ConditionDesc);

        }

        public override void AfterBarItemClick(BOS.Core.DynamicForm.PlugIn.Args.AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            switch (e.BarItemKey)
            {
                case "btnSave":
                    {
                        ReturnClientData();
                        break;
                    }
                default:
                    break;
            }
        }

        private void ReturnClientData()
        {
            this.View.SetClientDialogResult(MessageBoxResult.OK);
            // The order is fixed: index 0 holds the description and index 1 the expression.
            ArrayList res = new ArrayList();
            res.Add(this.View.Model.GetValue("FDescription"));
            res.Add(this.View.Model.GetValue("FExpress"));
            this.View.ReturnToParentWindow(res);
            this.View.Close();
        }
    }
}
