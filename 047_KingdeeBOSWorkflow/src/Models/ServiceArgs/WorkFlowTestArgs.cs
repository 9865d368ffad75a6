/*
 * Describes what a workflow test runs against. Each Init method sets FormId, one id and the
 * matching WorkFlowTestTarget: Template, Define or Version. TemplateId and ProcDefId can only be
 * set through those methods, while ProcVersionId also has a public setter. A second Init call
 * changes the target but leaves the id set by the first.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.Models.WFTest;

namespace Kingdee.BOS.Workflow.Models.ServiceArgs
{
    public class WorkFlowTestArgs
    {
        /// <summary>
        /// Written only by the three Init methods. Before any of them runs, it holds the enum's
        /// default value.
        /// </summary>
        private WorkFlowTestTarget _workFlowTestType;

        public string FormId { set; get; }

        public DynamicObject BOSBill { set; get; }

        public string TemplateId { get; private set; }

        public string ProcDefId { get; private set; }

        public string ProcVersionId { set; get; }

        public long Originator { set; get; }

        public long? OriginatorPostId { set; get; }

        public WorkFlowTestTarget WorkFlowTestTarget
        {
            get { return this._workFlowTestType; }
        }

        public string TestCaseId { set; get; }

        public void InitArgsForTestTemplate(string formId, string templateId)
        {
            this.FormId = formId;
            this.TemplateId = templateId;
            this._workFlowTestType = WorkFlowTestTarget.Template;
        }

        public void InitArgsForTestDefine(string formId, string procDefId)
        {
            this.FormId = formId;
            this.ProcDefId = procDefId;
            this._workFlowTestType = WorkFlowTestTarget.Define;
        }

        public void InitArgsForTestVersion(string formId, string procVersionId)
        {
            this.FormId = formId;
            this.ProcVersionId = procVersionId;
            this._workFlowTestType = WorkFlowTestTarget.Version;
        }
    }
}
