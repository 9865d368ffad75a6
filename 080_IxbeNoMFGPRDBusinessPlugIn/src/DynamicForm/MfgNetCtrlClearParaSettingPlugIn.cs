/*
 * Handles a settings panel that edits two clearing intervals, online and offline, in hours. They
 * are passed to and from the parent form as one comma-joined string. BeforeBindData splits the
 * opening parameter into the two fields. On the BeforeSave custom event, each value must be at
 * least 2 and is written back to the parent's FParameters. AfterBindData shows the same minimum in
 * tooltips.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 制造网控执行计划清除参数面板插件
    /// </summary>
    [Description("制造网控执行计划清除参数面板插件")]
    public class MfgNetCtrlClearParaSettingPlugIn : AbstractDynamicFormPlugIn
    {
        public override void CustomEvents(CustomEventsArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.EventName, "BeforeSave"))
            {
                // With no parent form, nothing is validated or written back.
                if(this.View.ParentFormView == null)
                {
                    return;
                }
                // Convert.ToInt32 turns a null field into 0, so an empty field fails the minimum
                // check.
                int onlineHour = Convert.ToInt32(Model.GetValue("FOnlineHour"));
                int offlineHour = Convert.ToInt32(Model.GetValue("FOfflineHour"));
                if(onlineHour < 2)
                {
                    // Throwing stops the save, so the parent's value is left unchanged.
                    throw new KDException("###", string.Format(ResManager.LoadKDString("在线网控清除时间不能小于{0}小时", "0151515153530000021410", SubSystemType.MFG), 2));
                }
                if (offlineHour < 2)
                {
                    throw new KDException("###", string.Format(ResManager.LoadKDString("离线网控清除时间不能小于{0}小时", "0151515153530000021411", SubSystemType.MFG), 2));
                }
                // For example, 4 and 24 become "4,24", the format BeforeBindData splits.
                this.View.ParentFormView.Model.SetValue("FParameters", $"{onlineHour},{offlineHour}");
                // This sends the change to the parent view so the new FParameters value reaches
                // it.
                this.View.SendDynamicFormAction(this.View.ParentFormView);
            }

            base.CustomEvents(e);
        }

        public override void BeforeBindData(EventArgs e)
        {
            string parm = ObjectUtils.GetString(View.OpenParameter.GetCustomParameter("FParameters"));
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(parm))
            {
                // For example, "4,24" gives values[0] = "4" and values[1] = "24".
                string[] values = parm.Split(new char[] { ',' });
                // If there is only one part, values[1] throws after FOnlineHour is already set,
                // and that value stays.
                try
                {
                    Model.SetValue("FOnlineHour", values[0]);
                    Model.SetValue("FOfflineHour", values[1]);
                }
                catch(Exception)
                {//赋值失败，那么跳过
                }
            }
            base.BeforeBindData(e);
        }

        public override void AfterBindData(EventArgs e)
        {
            // The minimum shown here, 2, matches the checks in CustomEvents.
            this.View.GetControl("FOnlineHourTips").SetToolTip(string.Format(ResManager.LoadKDString("最小允许值：{0}小时", "0151515153530030041545", SubSystemType.MFG), 2));
            this.View.GetControl("FOfflineHourTips").SetToolTip(string.Format(ResManager.LoadKDString("最小允许值：{0}小时", "0151515153530030041545", SubSystemType.MFG), 2));
            base.AfterBindData(e);
        }
    }
}
