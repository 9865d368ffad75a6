/*
 * Calls the pass-round service named by the class attribute: starting a pass-round, replying to
 * one, loading one, and loading a single pass-round message by id. Start, reply and load all take
 * PassRoundServiceArgs, so one args type carries whatever each operation needs. Each method
 * fetches an IPassRound from ServiceFactory with the Context, makes one call, returns the result
 * unchanged and closes the service in a finally block even if the call throws.
 */
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Models.Assignment;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.WorkflowMember;
namespace Kingdee.BOS.Workflow.ServiceHelper
{
    [Description("传阅服务")]
    public static class PassRoundServiceHelper
    {
        /// <summary>
        /// StartPassRound and ReplyPassRound both return the service's PassRoundServiceResult as
        /// received and differ only in the service method called.
        /// </summary>
        public static PassRoundServiceResult StartPassRound(Context ctx, PassRoundServiceArgs args)
        {
            IPassRound service = ServiceFactory.GetPassRoundService(ctx);
            try
            {
                return service.StartPassRound(ctx,args);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static PassRoundServiceResult ReplyPassRound(Context ctx, PassRoundServiceArgs args)
        {
            IPassRound service = ServiceFactory.GetPassRoundService(ctx);
            try
            {
                return service.ReplyPassRound(ctx,args);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns a PassRound model rather than a PassRoundServiceResult, from the same args type
        /// used to start and reply.
        /// </summary>
        public static PassRound LoadPassRound(Context ctx, PassRoundServiceArgs args)
        {
            IPassRound service = ServiceFactory.GetPassRoundService(ctx);
            try
            {
                return service.LoadPassRound(ctx, args);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The only method here that takes a plain messageId instead of PassRoundServiceArgs. An
        /// empty or unknown id is passed through without checks.
        /// </summary>
        public static PassRoundMessage LoadPassRoundMessage(Context ctx, string messageId)
        {
            IPassRound service = ServiceFactory.GetPassRoundService(ctx);
            try
            {
                return service.LoadPassRoundMessage(ctx, messageId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

    }
}
