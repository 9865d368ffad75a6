/*
 * Ties the FShowTemplateList option to FEnableTemplate on the shortage-analysis user parameter
 * form. After binding, a disabled template turns the list option off and locks it. Changing
 * FEnableTemplate later sets the list option's enabled state and its value to the new setting.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 缺料分析用户参数插件
    /// </summary>
    [Description("缺料分析用户参数插件")]
    public class LackBillUserParaEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 数据绑定完成时调用
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // 初始化启用状态
            var enableTemplate = (bool)this.Model.GetValue("FEnableTemplate");
            if (!enableTemplate)
            {
                // Locks the control and also forces its value to false, so a stored true cannot
                // remain active while templates are off.
                this.View.GetControl("FShowTemplateList").Enabled = false;
                this.Model.SetValue("FShowTemplateList", false);
            }
        }

        /// <summary>
        /// 字段值改变时触发
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                // 模板启用 关联 显示模板显示控制
                case "FEnableTemplate":
                    // Both the control's enabled state and its value follow the new value, so
                    // switching templates on also ticks FShowTemplateList.
                    var isShowTemplateList = (bool)e.NewValue;
                    this.View.GetControl("FShowTemplateList").Enabled = isShowTemplateList;
                    this.Model.SetValue("FShowTemplateList", isShowTemplateList);
                    break;
                default:
                    break;
            }
        }
    }
}
