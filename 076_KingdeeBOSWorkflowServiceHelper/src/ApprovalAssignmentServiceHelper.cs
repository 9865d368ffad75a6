/*
 * Passes approval-assignment requests through to an IApprovalAssignmentService obtained from
 * ServiceFactory for the caller's context and returns that service's result unchanged. Each of the
 * three methods gets its own service instance, makes exactly one call on it and closes it in a
 * finally block, so no service object is shared between calls.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using System.Collections.Generic;
using Kingdee.BOS;

namespace Kingdee.BOS.Workflow.ServiceHelper
{
    /// <summary>
    /// <see cref="IApprovalAssignmentService"/>
    /// </summary>
    public static class ApprovalAssignmentServiceHelper
    {
        /// <summary>
        /// <see cref="IApprovalAssignmentService.SubmitApprovalItem(Context, ApprovalAssignmentContext)"/>
        /// </summary>
        public static IOperationResult SubmitApprovalItem(Context ctx, ApprovalAssignmentContext assignContext)
        {
            // The same ctx is used both to obtain the service and as the first argument of the
            // call.
            var svr = ServiceFactory.GetService<IApprovalAssignmentService>(ctx);
            try
            {
                return svr.SubmitApprovalItem(ctx, assignContext);
            }
            finally
            {
                // Runs whether the call returns or throws, so the service is closed on both paths
                // while any exception still reaches the caller.
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// <see cref="IApprovalAssignmentService.SubmitApprovalItems(Context, ApprovalAssignmentContext)"/>
        /// </summary>
        public static List<IOperationResult> SubmitApprovalItems(Context ctx, ApprovalAssignmentContext assignContext)
        {
            var svr = ServiceFactory.GetService<IApprovalAssignmentService>(ctx);
            try
            {
                // The list comes back exactly as the service built it; nothing here inspects or
                // merges the results.
                return svr.SubmitApprovalItems(ctx, assignContext);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// <see cref="IApprovalAssignmentService.CancelAssign(Context, ApprovalAssignmentContext)"/>
        /// </summary>
        public static IOperationResult CancelAssign(Context ctx, ApprovalAssignmentContext assignContext)
        {
            var svr = ServiceFactory.GetService<IApprovalAssignmentService>(ctx);
            try
            {
                // Same get, call, close pattern as the submit methods, with the result passed
                // through unchecked.
                return svr.CancelAssign(ctx, assignContext);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }
    }
}
