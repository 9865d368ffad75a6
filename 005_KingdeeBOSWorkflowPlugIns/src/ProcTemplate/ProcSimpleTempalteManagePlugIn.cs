/*
 * Pre-fills a new process template from the parameters it was opened with and signals the parent
 * form when loading ends. OnBillInitialize stores the FormID parameter and the ProcessType
 * parameter converted to its numeric text, and AfterCreateNewData writes both into FFormID and
 * FProcessType, clearing FOrgId in multi-org contexts.
 */
using System;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate
{
    /// <summary>
    /// 流程模版插件
    /// </summary>
    public class ProcSimpleTempalteManagePlugIn : ProBaseTemplateManagePlugIn
    {
        private string m_fomid;
        private string m_processType;


        public override void OnBillInitialize(BillInitializeEventArgs e)
        {
            base.OnBillInitialize(e);
            // Convert.ToString turns a missing parameter into an empty string rather than null.
            this.m_fomid = Convert.ToString(e.Paramter.GetCustomParameter("FormID"));
            string strProcessType = Convert.ToString(e.Paramter.GetCustomParameter("ProcessType"));
            if (!string.IsNullOrEmpty(strProcessType))
            {
                // Enum.Parse accepts a ProcessType name (or numeric text) and its integer is kept
                // as text; an unknown name throws and stops initialization.
                this.m_processType = Convert.ToString((int)Enum.Parse(typeof(ProcessType), strProcessType));
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            this.View.Model.SetValue("FFormID", this.m_fomid);
            this.View.Model.SetValue("FProcessType", this.m_processType);
            if (View.Context.IsMultiOrg)
            {
                // Multi-org contexts start with FOrgId cleared rather than with any default
                // organization.
                this.View.Model.SetValue("FOrgId", null);
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            if (this.View.ParentFormView != null)
            {
                // The parent receives a LoadingCompleted custom event addressed with its own form
                // ID; without a parent nothing is sent.
                string formID = (this.View.ParentFormView.BusinessInfo.GetForm()).Id;
                ((IDynamicFormViewService)this.View.ParentFormView).CustomEvents(formID, "LoadingCompleted", null);
            }
        }
    }
}
