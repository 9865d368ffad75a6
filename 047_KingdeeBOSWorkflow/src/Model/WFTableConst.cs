/*
 * Names the database tables, form IDs, permission item IDs and operation numbers that the workflow
 * code refers to, grouped into five static classes that hold values and no logic. All members
 * except MessageContentMaxLength are static readonly, so their values are read at run time.
 * Changing one of those strings changes every caller that reads it, with no rebuild of those
 * callers.
 */
namespace Kingdee.BOS.Workflow.Model
{
    public static class WFTableConst
    {
        /// <summary>
        /// A compile-time const, unlike the rest, so assemblies built against it keep the value
        /// they were compiled with until they are rebuilt.
        /// </summary>
        public const int MessageContentMaxLength = 2000;

        /// <summary>
        /// Table names for the three message boxes, one per box; WFBillConst pairs each box with a
        /// View and a Bill form ID.
        /// </summary>
        public static readonly string MessageInbox = "t_wf_message";
        public static readonly string MessageOutbox = "t_wf_messagesend";
        public static readonly string MessageTrash = "t_wf_messagedel";
    }

    /// <summary>
    /// Form IDs for bills, list views and templates, kept as plain strings.
    /// </summary>
    public static class WFBillConst
    {
        //提交保存意见关键字
        public static readonly string KEY_SubmitOpinion = "KEY_Variable_SubmitOpinion";
        /// <summary>
        /// Form ID of the participant-type form, named with the same WF_D_ prefix as other form IDs
        /// in this file.
        /// </summary>
        public static readonly string PARTICIPANTTYPEFORMID = "WF_D_ParticipantType";
        /// <summary>
        /// Each message box has a View and a Bill form; only the inbox also has a third, list-style
        /// bill form.
        /// </summary>
        public static readonly string MessageInboxView = "WF_MessageView";
        public static readonly string MessageInboxBill = "WF_MessageBill";
        public static readonly string MessageInboxBillNew = "WF_MessageBillList";
        public static readonly string MessageOutboxView = "WF_MessageSendView";
        public static readonly string MessageOutboxBill = "WF_MessageSendBill";
        public static readonly string MessageTrashView = "WF_MessageDelView";
        public static readonly string MessageTrashBill = "WF_MessageDelBill";

        public static readonly string Draft = "wf_Draft";
        public static readonly string PassRoundMsg = "WF_PASSROUNDMSG";
        public static readonly string ApprovalBillList = "WF_ApprovalBillList";

        /// <summary>
        /// Assignment forms come in current and His pairs, such as WF_AssignmentView and
        /// WF_AssignmentHisView, sharing one name stem.
        /// </summary>
        public static readonly string AssignmentView = "WF_AssignmentView";
        public static readonly string AssignmentBill = "WF_AssignmentBill";
        public static readonly string AssignmentResultBill = "WF_AssignmentResultBill";
        public static readonly string AssignmentHisView = "WF_AssignmentHisView";
        public static readonly string AssignmentHisBill = "WF_AssignmentHisBill";
        public static readonly string AssignmentBillEndHis = "WF_AssignmentBillEndHis"; //我发起的审批(已结束)的流水页面明细

        /// <summary>
        /// Template and process-instance list forms; the EndHis variant follows the same suffix
        /// pattern as AssignmentBillEndHis.
        /// </summary>
        public static readonly string TemplateList = "wf_MyPrcTemplate";
        public static readonly string ProcInstRunning = "WF_MyProcInst";  //正在运行的流程
        public static readonly string ProcInstSearch = "WF_ProcInstSearch";
        public static readonly string ProcInstSearchEndHis = "WF_ProcInstSearchEndHis";

        public static readonly string ProcDef = "WF_ProcDefBill";


        /// <summary>
        /// Process-management forms, told apart from the same-stem forms above only by suffix; for
        /// example ProcManageAssign is "WF_AssignmentBill_ProcManage" while AssignmentBill is
        /// "WF_AssignmentBill".
        /// </summary>
        public static readonly string ProcManageProcInst = "WF_ProcInstBill";
        public static readonly string ProcManageProcInstException = "WF_ProcInstBillException";
        public static readonly string ProcManageAssign = "WF_AssignmentBill_ProcManage";
        public static readonly string ProcManageReceiverItem = "WF_ReceiverItemBill_ProcManage";
        public static readonly string ProcManageProcInstHis = "WF_ProcInstHisBill";
        public static readonly string ProcManageProcInstEndHis = "WF_ProcInstBillEndHis";
        public static readonly string ProcManageAssignHis = "WF_AssignmentHisBill_ProcManage";
        public static readonly string ProcManageAssignEndHis = "WF_AssignmentBill_PMEndHis";
        public static readonly string ProcManageReceiverItemHis = "WF_ReceiverItemHisBill_ProcManage";

        public static readonly string Template = "wf_Template";
        public static readonly string VariableMember = "WF_D_VariableMember";

        //移动端转异常
        public static readonly string MOB_WFExceptionEdit = "MOB_WFExceptionEdit";
        //移动端转异常
        public static readonly string MOB_WFExceptionItemEdit = "MOB_WFExceptionItemEdit";

        /// <summary>
        /// Its value is the same text as its member name.
        /// </summary>
        public static readonly string WF_Log = "WF_Log";   
    }

    /// <summary>
    /// Dynamic form IDs, kept apart from the bill and list IDs in WFBillConst.
    /// </summary>
    public static class WFDynamicFormConst
    {
        #region 工作流框架功能表单
        // ***************消息统一查看*******************

        // 管理表单
        public static readonly string AssignmentManagerForm = "WF_AssignmentManager";

        /// <summary>
        /// Message manager form and the form used to pick a target message box.
        /// </summary>
        public static readonly string MessageManagerForm = "WF_MessageManager";
        public static readonly string MessageBoxSelectView = "WF_MessageMoveTo";
        // ***************消息统一查看*******************

        // 审批单
        public static readonly string AssignmentApprovalForm = "WF_AssignmentApproval";
        /// <summary>
        /// Batch and read-only variants of the approval form, each with its own form ID.
        /// </summary>
        public static readonly string AssignmentApprovalBatchForm = "WF_AssignApprovalBatch";
        public static readonly string AssignmentApprovalViewForm = "WF_AssignmentApprovalView";

        // 审批加签单
        public static readonly string AssignmentAddsignForm = "WF_AssignmentAddsign";

        // 审批转办单
        public static readonly string AssignmentForwardForm = "WF_AssignmentForward";
        #endregion

        /// <summary>
        /// Frame forms for process instances and assignments, followed by the forms they are paired
        /// with by name.
        /// </summary>
        public static readonly string ProcManageProcInstFrame = "WF_ProcInstFrame";
        public static readonly string ProcManageAssignFrame = "WF_AssignmentFrame";

        public static readonly string ProcManageAssignManage = "WF_Assignment";
        public static readonly string ProcManageAssignHisManage = "WF_AssignmentHis";

        /// <summary>
        /// The conditional-expression form uses the same WF_D_ prefix as the chart and in/out model
        /// forms below.
        /// </summary>
        public static readonly string ConditionalExpression = "WF_D_ConditionalExpression";

        // 流程管理动态表单
        public static readonly string ProcManager = "WF_ProcManager";

        // GuiFlow 流程图转出表单
        public static readonly string ChartFlowWay = "WF_D_FlowWay";

        // GuiFlow 流程图视图
        public static readonly string GUIFlowChartView = "WF_GUIFlowChartView";

        // GuiFlow 流程视图主表单
        public static readonly string CHART_FORMID = "WF_D_WorkflowChart";

        // 转写子表数据动态表单
        public static readonly string INOUTMODEL = "WF_D_InOutModel";
    }

    /// <summary>
    /// Permission item IDs, each an opaque 32-character hex string; only the member names and their
    /// trailing comments tell them apart.
    /// </summary>
    public static class WFPermissionItemId
    {
        public static readonly string Unlock = "efce883ce5ad45118e9110d2cac32c57"; //解锁
        public static readonly string Pause = "2c487172745f4aa78b2dcaa922f1a33c";   //暂停
        public static readonly string Resume = "1db9e19d1f98491789aeb1cdb9b6244a";  //重新开始
        public static readonly string Terminate = "eb35b1470fb64fd4a9a53a58b9cf7182"; //终止
        public static readonly string Forward = "5f55c60087cf48a2849a7c151b7b7567"; //转办
        public static readonly string WFChart = "83afec57d9c641cd91b7cfbc3f625fd5";   //流程图
        public static readonly string WFForwardNextNode = "dcecddc015254f4b9a6ec6bdc92fb062"; //流程图转写
        public static readonly string WFBillView = "79e0f4a54ded4036b3fcd216acad3cc5"; //审批单
        public static readonly string WFDection = "bb9f6873199e4632b8b9d3f56cc19839";
    }

    /// <summary>
    /// Operation numbers whose values are the same text as their member names.
    /// </summary>
    public static class WFOperationNumber
    {
        public static readonly string WFAbortProcInst = "WFAbortProcInst";
        public static readonly string WFAbortProcInstWithUnAudit = "WFAbortProcInstWithUnAudit";
    }
}
