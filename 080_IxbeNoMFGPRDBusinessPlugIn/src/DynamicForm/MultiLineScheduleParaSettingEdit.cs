/*
 * Settings form that enables FRestarDays only while FReScheduleParam is "2". AfterBindData sets
 * the starting state when data is bound, and DataChanged keeps it in step whenever the user
 * changes FReScheduleParam; any other value disables the field.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 多产线排产用户特性参数设置编辑插件
    /// </summary>
    [Description("生产排产用户参数表单插件")]
    public class MultiLineScheduleParaSettingEdit : AbstractDynamicFormPlugIn
    {
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            string reScheduleParam = (string)this.Model.GetValue("FReScheduleParam");
            // Checked at bind time, because DataChanged only runs on later edits.
            if (!reScheduleParam.Equals("2"))
            {
                this.View.GetControl("FRestarDays").Enabled = false;
            }
        }
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            //单据头字段处理
            if (e.Field.Key == "FReScheduleParam")
            {
                // Only a changed value toggles the field, so writing the same value again leaves
                // the control as it is.
                if (e.NewValue != e.OldValue)
                {
                    if (e.NewValue.Equals("2"))
                    {
                        this.View.GetControl("FRestarDays").Enabled = true;
                    }
                    else
                    {
                        this.View.GetControl("FRestarDays").Enabled = false;
                    }
                }
            }
        }
    }
}
