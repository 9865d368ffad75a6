/*
 * Fills a detail form from custom parameters like those WorkflowChartFlowWay passes when a
 * flow-way row is double-clicked. OnInitialize copies each parameter into a string field, and
 * BeforeBindData writes those fields into the model before binding, so the values are in place
 * when the form first shows.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Workflow.PlugIns.Chart
{
    /// <summary>
    /// 工作流图表_流转方式节点明细 插件;
    /// </summary>
    public class WorkflowChartFlowWayDetail : AbstractDynamicFormPlugIn
    {
        private string _procInstId = "";
        private string _activityName = "";
        private string _user = "";
        private string _receiverName = "";
        private string _actionResult = "";
        private string _disposition = "";
        private string _completedTime = "";
        private string _activityStatu = "";
        private string _startActivity = "";
        private string _targetActivity = "";

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Convert.ToString turns a missing parameter into an empty string, so none of these
            // fields ends up null.
            _activityName = Convert.ToString(e.Paramter.GetCustomParameter("FActivityName"));//活动名称
            _activityStatu = Convert.ToString(e.Paramter.GetCustomParameter("FActivityStatu"));//活动状态
            _startActivity = Convert.ToString(e.Paramter.GetCustomParameter("FStartActivity"));//开始活动
            _targetActivity = Convert.ToString(e.Paramter.GetCustomParameter("FTargetActivity"));//目标活动
            _user = Convert.ToString(e.Paramter.GetCustomParameter("FUser")); ;//处理人
            _actionResult = Convert.ToString(e.Paramter.GetCustomParameter("FActionResult"));//审批结果
            _disposition = Convert.ToString(e.Paramter.GetCustomParameter("FDisposition")); ;//审批意见
            _completedTime = Convert.ToString(e.Paramter.GetCustomParameter("FCompletedTime"));//审批时间
        }

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // The values are set before data binding so the bound controls show them.
            SetData();
        }

        private void SetData()
        {
            this.View.Model.SetValue("FActivityName", _activityName);
            this.View.Model.SetValue("FActivityStatu", _activityStatu);
            this.View.Model.SetValue("FStartActivity", _startActivity);
            this.View.Model.SetValue("FTargetActivity", _targetActivity);
            // FUser is set only when an id was passed, and the text must be a single numeric id
            // because it is converted to Int64.
            if (!ObjectUtils.IsNullOrEmpty(_user))
            {
                this.View.Model.SetValue("FUser", Convert.ToInt64(_user));//来源于FUser_Id
            }
            this.View.Model.SetValue("FActionResult", _actionResult);
            this.View.Model.SetValue("FDisposition", _disposition);
            // The completion time is set as the text the caller passed, not as a parsed date.
            this.View.Model.SetValue("FCompletedTime", _completedTime);
        }
    }
}
