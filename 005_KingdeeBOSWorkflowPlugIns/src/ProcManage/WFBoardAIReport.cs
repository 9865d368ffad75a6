/*
 * Shows an AI agent's analysis of workflow efficiency in a dynamic form. OnInitialize copies the
 * caller's custom parameters into the shared fields. PreOpenForm may cancel opening after the
 * privacy and trial-period checks. AfterBindData runs DoExecute only after the user's AI privacy
 * policy check passes. DoExecute sends _aiStr to the agent, cleans the reply, passes it through
 * Pseudonymization.Undo with _userList and writes it to FDataAnaly.
 */
using Kingdee.BOS.Business.PlugIn.AI;
using Kingdee.BOS.AI.DataSecurity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.ProcManage
{
    /// <summary>
    /// 流程效率智能分析
    /// </summary>
    [HotUpdate()]
    [Description("流程效率智能分析")]
    public class WFBoardAIReport : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Set only when the formId parameter is "WF_EffAnaly"; SetTitle and DoExecute branch on
        /// this value.
        /// </summary>
        private string _type = string.Empty;
        private string _aiStr = string.Empty;
        private List<string> _userList = new List<string>();

        /// <summary>
        /// 表单初始化方法
        /// </summary>
        /// <param name="e">初始化参数</param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            if (e.Paramter.GetCustomParameter("formId") != null)
            {
                var formId = e.Paramter.GetCustomParameter("formId").ToString();
                if (formId == "WF_EffAnaly")
                {
                    _type = "effAnaly";
                    _aiStr = e.Paramter.GetCustomParameter("aiStr") != null ? e.Paramter.GetCustomParameter("aiStr") as string : string.Empty;
                    // A missing userList parameter leaves an empty list here rather than null.
                    _userList = e.Paramter.GetCustomParameter("userList") != null ? e.Paramter.GetCustomParameter("userList") as List<string> : new List<string>();
                }
            }
        }

        /// <summary>
        /// Writes a localized title to FTitle, or an empty title when _type is not "effAnaly".
        /// </summary>
        private void SetTitle()
        {
            string title = string.Empty;
            if(_type == "effAnaly")
            {
                title = ResManager.LoadKDString("流程效率分析", "00215573000011067");
            }
            View.GetControl("FTitle").SetValue(title);
            View.UpdateView("FTitle");
        }

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            // Both checks run in turn, so the trial-period error message can still appear after
            // the privacy check has already cancelled opening.
            if (!CommonHelper.CheckAdministratorAIProvacy(e.ParentView))
            {
                e.Cancel = true;
            }
            bool bol = AIServiceHelper.IsTrialPeriod(e.ParentView.Context);
            if(!bol)
            {
                View.ShowErrMessage(ResManager.LoadKDString("Administrator尚未开通AI应用,请联系Administrator登录运行时“星空云服务-AI服务”的模块申请试用。", "00215573000009216"));
                e.Cancel = true;
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            // 检查AI使用隐私政策
            if (CommonHelper.CheckAIProvacyPolicy(this.View, this.Context.UserId, true))
            {
                DoExecute();
            }
        }

        protected void DoExecute()
        {
            // Stays empty when _type is not "effAnaly".
            string agentNumber = string.Empty;
            // 目前只有流程效率AI分析
            if(_type == "effAnaly")
            {
                agentNumber = "SYS_Agent_WFEffAnaly";
            }
            JSONObject serviceParam = new JSONObject();
            // The "input" key is added only for a non-empty prompt, so an empty _aiStr sends an
            // empty JSON object.
            if (!StringUtils.IsEmpty(_aiStr))
            {
                serviceParam["input"] = _aiStr;
            }
            var returnVal = AIServiceHelper.ExecuteAIAgent(this.Context, agentNumber, serviceParam.ToString());

            try
            {
                var result = JsonConverterHelper.Deserialize<JSONObject>(returnVal);
                var errorCode = result.GetValue<int>("errorCode");
                // An errorCode of 0 shows the agent's "output"; any other code shows its "message"
                // instead.
                returnVal = errorCode == 0 ? result.GetValue<string>("output") : result.GetValue<string>("message");
                // Removes every asterisk and turns each <br/> into CRLF so the reply reads as
                // plain text.
                returnVal = returnVal.Replace("*", string.Empty).Replace("<br/>", "\r\n");

                var maskedInfos = new Pseudonymization(_userList, "");
                // Undo takes and returns a list, so the single reply is wrapped and its first
                // element is taken.
                returnVal = maskedInfos.Undo(new List<string>() { returnVal }).FirstOrDefault();
                View.GetControl("FDataAnaly").SetValue(returnVal);
                View.UpdateView("FDataAnaly");
            }
            catch (Exception ex)
            {
                // A failure here is only logged, and FDataAnaly keeps its earlier value.
                LoggerWithContext.Error(this.Context, "WFBoradReport", ex.Message, ex);
            }
        }
    }
}
