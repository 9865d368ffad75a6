/*
 * Wraps ICalendarService calls. These find an organization's calendar, return hour figures for a
 * calendar at a point in time, for an assignment, or for a process template between two dates,
 * test whether a calendar template is a workflow template, and create, extend or update calendars
 * from a calendar template. Each method gets a service from ServiceFactory with the caller's
 * Context, makes one call, and closes the service in a finally block even when the call throws.
 * Results come back unchanged, and the class holds no state.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Workflow.Contracts;
namespace Kingdee.BOS.Workflow.ServiceHelper
{
    public static class CalendarServiceHelper
    {
        public static long GetCalendarByOrg(Context ctx, long orgId)
        {
            ICalendarService service = ServiceFactory.GetCalendarService(ctx);
            try
            {
                return service.GetCalendarByOrg(ctx, orgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// Takes a single dateTime, unlike the assignment and process variants, which take a start
        /// and end date pair.
        /// </summary>
        public static Double GetCostWorkHours(Context ctx, long calendarId, DateTime dateTime)
        {
            ICalendarService service = ServiceFactory.GetCalendarService(ctx);
            try
            {
                return service.GetCostWorkHours(ctx, calendarId, dateTime);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// calendarId is set to 0 before the call; the service then sets it as its out parameter.
        /// </summary>
        public static Double GetCostAssignHours(Context ctx, string assignId, DateTime startDate, DateTime endDate, out long calendarId)
        {
            // An out argument aliases the caller's variable. Setting it here means that if
            // GetCalendarService or the service call throws, a variable the caller declared
            // outside its try reads 0, unless the service had already assigned it.
            calendarId = 0;
            ICalendarService service = ServiceFactory.GetCalendarService(ctx);
            try
            {
                return service.GetCostAssignHours(ctx, assignId, startDate, endDate,out calendarId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static Double GetCostProcessHours(Context ctx, long processTemplateId, DateTime startDate, DateTime endDate)
        {
            ICalendarService service = ServiceFactory.GetCalendarService(ctx);
            try
            {
                return service.GetCostProcessHours(ctx, processTemplateId, startDate, endDate);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// Nothing is cached, so each call reaches the service again with the same
        /// calendarTemplateId.
        /// </summary>
        public static Boolean IsWorkflowTemplate(Context ctx, long calendarTemplateId)
        {
            ICalendarService service = ServiceFactory.GetCalendarService(ctx);
            try
            {
                return service.IsWorkflowTemplate(ctx, calendarTemplateId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// The three ApplyTemplate methods differ in inputs. Create takes a start and end date.
        /// Extend takes existing calendar ids plus a new end date. Update takes only calendar ids.
        /// Each returns the service's IOperationResult unchanged.
        /// </summary>
        public static IOperationResult ApplyTemplateCreate(Context ctx,long calendarTemplateId, DateTime startDate, DateTime endDate)
        {
            ICalendarService service = ServiceFactory.GetCalendarService(ctx);
            try
            {
                return service.ApplyTemplateCreate(ctx, calendarTemplateId, startDate, endDate);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// calendarIdList is forwarded as the same List reference. An empty list goes to the
        /// service as is.
        /// </summary>
        public static IOperationResult ApplyTemplateExtend(Context ctx, long calendarTemplateId, List<long> calendarIdList, DateTime endDate)
        {
            ICalendarService service = ServiceFactory.GetCalendarService(ctx);
            try
            {
                return service.ApplyTemplateExtend(ctx, calendarTemplateId, calendarIdList, endDate);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        public static IOperationResult ApplyTemplateUpdate(Context ctx,long calendarTemplateId, List<long> calendarIdList)
        {
            ICalendarService service = ServiceFactory.GetCalendarService(ctx);
            try
            {
                return service.ApplyTemplateUpdate(ctx, calendarTemplateId, calendarIdList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
