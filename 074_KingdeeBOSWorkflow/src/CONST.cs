/*
 * Shared string keys, sequence defaults and read-only helpers used across the workflow code;
 * nothing here holds mutable state.
 */
namespace Kingdee.BOS.Workflow
{
    using Kingdee.BOS.Workflow.Elements;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;

    public static class CONST
    {
        public const string FORM_ID = "FormId";
        public const string FORM_NAME = "FormName";
        public const string KEY_VALUE = "KeyValue";
        public const string KEY_IsActionResultReject = "KeyIsActionResultReject";
        public const string KEY_BackwardRejectActs = "KeyBackwardRejectActs";
        public const string KEY_ApprovalAssign = "KeyApprovalAssign";
        public const string KEY_RejectReturn = "KeyRejectReturn";
        public const string KEY_RejectReturnAct = "KeyRejectReturnAct";
        public const string KEY_TargetAct = "KeyTargetAct";
        /// <summary>
        /// This value begins with upper-case KEY, unlike its neighbours, so lookups must use the
        /// constant rather than a retyped string.
        /// </summary>
        public const string KEY_ValidateMq = "KEYValidateMq";
        public const string KEY_PreCurrentPostId = "KeyPreCurrentPostId";
        public const string KEY_EngineAction = "EngineAction";
        public const string KEY_EngineAction_Recover = "Recover";
        public const string KEY_EngineAction_StartActInstId = "EngineActionStartActInstId";
        private const int SEQ_DEFAULT = 1;
        /// <summary>
        /// Sentinel -1 marks a sequence number not yet assigned; the defaults below show that
        /// assigned sequences start at 1.
        /// </summary>
        public const int SEQ_UNASSIGNED = -1;
        public const int SEQ_DEFAULT_ACTIONEVENT_ID = 1;
        public const int SEQ_DEFAULT_ACTIVITY_ID = 1;
        public const int SEQ_DEFAULT_LINE_ID = 1;
        /// <summary>
        /// One shared, read-only empty list that callers can return instead of allocating; attempts
        /// to modify it through IList throw NotSupportedException.
        /// </summary>
        public static readonly ReadOnlyCollection<Variable> EMPTY_COLLECTION = new List<Variable>(0).AsReadOnly();

        public static int CurrentLCID
        {
            // Read on every call from the current thread's culture, so threads with different
            // cultures can see different LCIDs.
            get
            {
                return CultureInfo.CurrentCulture.LCID;
            }
        }
    }
}
