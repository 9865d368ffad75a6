/*
 * Holds the string identifiers of the mobile workflow forms: task lists, bill detail, approval,
 * forward, add-sign, cancel, filter, batch and pass-round/feedback forms. Other plugins can open
 * or compare forms through one shared constant instead of repeating the literal. Most ids begin
 * with "MOB_", several come in pairs whose second member starts with "MOB_X", and the three
 * attachment names near the end have no prefix.
 */
namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    public class FormIdConst
    {
        /// <summary>
        /// Being const, each value is compiled into the code that reads it, so changing one means
        /// rebuilding those callers as well.
        /// </summary>
        public const string ListEditFormId = "MOB_WFListEdit";

        public const string ToDoListFormId = "MOB_WFTodoList";
        public const string WFMessageFormId = "MOB_WFMessage";
        public const string WFMyConsignFormId = "MOB_MyConsignList";
        public const string RunningListFormId = "MOB_WFRunningList";
        public const string DoneListFormId = "MOB_WFDoneList";
        public const string CompletedListFormId = "MOB_WFCompletedList";
        public const string MyListFormId = "MOB_WFMyList";

        public const string BillDetailFormId = "MOB_WFBillDetail";
        public const string XBillDetailFormId = "MOB_XWFBillDetail";
        public const string ApprovalFormId = "MOB_WFApproval";
        public const string XApprovalFormId = "MOB_XWFApproval";
        public const string RouterPathFormId = "MOB_WFRouterPath";
        public const string ForwardFormId = "MOB_WFForward";
        public const string XForwardFormId = "MOB_XWFForward";
        public const string RemindFormId = "MOB_WFRemind";
        public const string AddSignFormId = "MOB_WFAddSign";
        public const string XAddSignFormId = "MOB_XWFAddSign";
        public const string InteractiveFormId = "MOB_WFInteractive";
        public const string CancelFormId = "MOB_WFCancel";
        public const string XCancelFormId = "MOB_XWFCancel";

        public const string ListFilterFormId = "MOB_WFListFilter";
        public const string XListFilterFormId = "MOB_XWFListFilter";
        public const string NextHandlerFormId = "MOB_WFNextHandler";

        public const string BatchApprovalFormId = "MOB_WFBatchApproval";
        public const string XBatchApprovalFormId = "MOB_XWFBatchApproval";
        public const string XBatchEditFormId = "MOB_XWFBatchEdit";

        /// <summary>
        /// These three are internal, so only code in this assembly can use them, and unlike the
        /// form ids they carry no "MOB_" prefix.
        /// </summary>
        internal const string BOS_Attachment = "BOS_Attachment";

        internal const string WF_Attachment = "WF_Attachment";

        internal const string WF_AttachmentHis = "WF_AttachmentHis";

        #region 移动端传阅和反馈

        public const string MobWfPassRound = "MOB_WFPassRound";
        public const string MobWfPassRoundRecords = "MOB_WFPassRoundRecords";
        public const string MobWfFeedback = "MOB_WFFeedbackEdit";
        public const string MobWfFeedbackItem = "MOB_WFFeedbackItemEdit";

        #endregion
        
    }
}
