/*
 * Starts and stops an exception queue through an IExceptionQueue obtained from ServiceFactory with
 * the Context. Each call is followed by CloseService in a finally block, even when the call
 * throws.
 */
using Kingdee.BOS.Workflow.Contracts;
namespace Kingdee.BOS.Workflow.ServiceHelper
{
    public static class ExceptionQueueServiceHelper
    {
        public static void Start(Context ctx)
        {
            IExceptionQueue service = ServiceFactory.GetExceptionQueueService(ctx);
            try
            {
                service.Start(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static void Stop(Context ctx)
        {
            IExceptionQueue service = ServiceFactory.GetExceptionQueueService(ctx);

            try
            {
                service.Stop(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// Being private, it is callable only from inside this class. The Context serves only to
        /// obtain the service, since StopAll itself takes no arguments.
        /// </summary>
        private static void StopAll(Context ctx)
        {
            IExceptionQueue service = ServiceFactory.GetExceptionQueueService(ctx);
            try
            {
                service.StopAll();
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
