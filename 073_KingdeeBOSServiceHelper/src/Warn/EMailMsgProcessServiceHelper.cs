/*
 * Exposes three static entry points for email message processing. Each one gets an
 * IEMailMsgProcessService from ServiceFactory for the caller's Context and passes its arguments on
 * unchanged. It then closes that service in a finally block, so the service is released whether
 * the call returns or throws. Nothing is kept between calls.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Warn;
using System;
using System.Runtime.CompilerServices;

namespace Kingdee.BOS.ServiceHelper.Warn
{
    public class EMailMsgProcessServiceHelper
    {
        /// <summary>
        /// validityDays is passed on as a double, so a fractional day count such as 0.5 reaches the
        /// service without being rounded here.
        /// </summary>
        public static void EnableMailProcess(Context ctx, double validityDays)
        {
            IEMailMsgProcessService service = ServiceFactory.GetService<IEMailMsgProcessService>(ctx);
            try
            {
                try
                {
                    service.EnableMailProcess(ctx, validityDays);
                }
                catch (Exception exception)
                {
                    throw exception;
                }
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void DisableMailProcess(Context ctx)
        {
            IEMailMsgProcessService service = ServiceFactory.GetService<IEMailMsgProcessService>(ctx);
            try
            {
                try
                {
                    service.DisableMailProcess(ctx);
                }
                catch (Exception exception)
                {
                    throw exception;
                }
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The URL comes straight from the service's return value. That value is computed before
        /// the finally block closes the service, so the caller still gets it afterwards.
        /// </summary>
        public static string CreateApprovalUrl(Context ctx, string userName, string assignId, string formId, string serverUrl, string pkid)
        {
            IEMailMsgProcessService service = ServiceFactory.GetService<IEMailMsgProcessService>(ctx);
            try
            {
                return service.CreateApprovalUrl(ctx, userName, assignId, formId, serverUrl, pkid);
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
