/*
 * Shows a small dialog that collects a close date and a close reason and passes them back to the
 * form that opened it. At initialization it reads the opener's ExeCuteTimeType parameter. After
 * binding, that value decides whether the date field is shown and required. When OK is clicked,
 * the date and the reason are packed into a FormResult and returned to the parent window, and then
 * the dialog closes.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产/委外订单强制结案插件
    /// </summary>
    [Description("生产/委外订单强制结案插件")]
    public class MoBillForceClose : AbstractDynamicFormPlugIn
    {

        /// <summary>
        /// Holds the opener's ExeCuteTimeType as text. OnInitialize sets it before AfterBindData
        /// reads it.
        /// </summary>
        string exeCuteTimeType = string.Empty;

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            DynamicFormOpenParameter openParameter = e.Paramter;
            // The dictionary indexer needs the ExeCuteTimeType key to be present. Convert.ToString
            // turns a null value into an empty string, so the Equals call later never runs on
            // null.
            exeCuteTimeType = Convert.ToString(((Dictionary<string,object>)openParameter.GetCustomParameters())["ExeCuteTimeType"]);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // The date is shown and required only when the value is exactly "1". Any other text,
            // including empty, hides the field and clears its required flag, so the two settings
            // stay in step.
            if (exeCuteTimeType.Equals("1"))
            {
                this.View.GetControl("FDate").Visible = true;
                this.View.GetFieldEditor("FDate", 0).SetMustInput(true);
            }
            else
            {
                this.View.GetControl("FDate").Visible = false;
                this.View.GetFieldEditor("FDate", 0).SetMustInput(false);
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Upper-casing the key makes the match independent of the button key's case.
            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNOK":
                    {
                        // The parent gets an object[] of {DateTime, LocaleValue} in that order. If
                        // FDate is hidden and empty, Convert.ToDateTime(null) yields
                        // DateTime.MinValue.
                        DateTime date = Convert.ToDateTime(this.View.Model.GetValue("FDate"));
                        Kingdee.BOS.LocaleValue closeReason = (Kingdee.BOS.LocaleValue)this.View.Model.GetValue("FCloseReason");
                        object[] param = new object[]{ date ,closeReason };
                        FormResult returnData = new FormResult(param);
                        this.View.ReturnToParentWindow(returnData);
                        this.View.Close();
                        break;
                    }
            }
        }
    }
}
