/*
 * Static helpers over IITManagementAssessmentService for IT management health assessment. They run
 * an assessment, start an async assessment task and read its result, and read the current overall,
 * group and detail scores. They also look up indicator results by host or data center, sample CPU
 * and memory usage over a time range, and clear history. Each method gets the service from the
 * given context, forwards its arguments unchanged in one call, and closes the service in a finally
 * block. The two async methods are linked by a string: StartAsyncAssessmentTask returns one in its
 * ResultInfo, and GetAsyncAssessmentTaskResult takes one as strTaskId.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.HealthCenter;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.InitImplementation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;

namespace Kingdee.BOS.ServiceHelper.HealthCenter
{
    public class ITManagementAssessmentServiceHelper
    {
        /// <summary>
        /// Context-only overload; the overload further down also takes a hostId and forwards it to
        /// the service.
        /// </summary>
        public static ResultInfo<ITManagerHealthAssessmentResult> GetCurrentAssessmentResult(Context ctx)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(ctx);
            try
            {
                return scv.GetCurrentAssessmentResult(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }

        /// <summary>
        /// Same return shape as GetCurrentAssessmentGroupDetialResult below; the two differ only in
        /// which service method they call.
        /// </summary>
        public static ResultInfo<List<HealthIndicatorItemScoreResult>> GetCurrentAssessmentGroupResult(Context ctx)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(ctx);
            try
            {
                return scv.GetCurrentAssessmentGroupResult(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }

        public static ResultInfo<List<HealthIndicatorItemScoreResult>> GetCurrentAssessmentGroupDetialResult(Context ctx)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(ctx);
            try
            {
                return scv.GetCurrentAssessmentGroupDetialResult(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }

        /// <summary>
        /// Both bounds, named startTime and entTime, go to the service unchecked, and the result is
        /// a plain list with no ResultInfo wrapper.
        /// </summary>
        public static List<ITManagerHealthAssessmentResult> GetAssessmentResultList(Context ctx, DateTime startTime, DateTime entTime)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(ctx);
            try
            {
                return scv.GetAssessmentResultList(ctx, startTime, entTime);
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }

        /// <summary>
        /// This one adds a catch that throws the caught exception again, so the caller still sees
        /// the failure and finally still closes the service.
        /// </summary>
        public static ResultInfo<ITManagerHealthAssessmentResult> GetCurrentAssessmentResult(Context ctx, string hostId)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(ctx);
            try
            {
                return scv.GetCurrentAssessmentResult(ctx, hostId);
            }
            catch (Exception er)
            {
                throw er;
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }

        /// <summary>
        /// Unlike the context-only detail method above, this returns a plain list for one host
        /// rather than a ResultInfo.
        /// </summary>
        public static List<HealthIndicatorItemScoreResult> GetHostAssessmentDetialResult(Context ctx, string hostId)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(ctx);
            try
            {
                return scv.GetHostAssessmentDetialResult(ctx, hostId);
            }
            catch (Exception er)
            {
                throw er;
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }

        public static List<HealthIndicatorItemScoreResult> GetIndicatorItemResultListByHostId(Context ctx, string hostId)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(ctx);
            try
            {
                return scv.GetIndicatorItemResultListByHostId(ctx, hostId);
            }
            catch (Exception er)
            {
                throw er;
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }

        /// <summary>
        /// Single-id lookup; the plural method below returns a dictionary keyed by string instead
        /// of one list.
        /// </summary>
        public static List<HealthIndicatorItemScoreResult> GetIndicatorItemResultListByDataCenterId(Context ctx, string dataCenterId)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(ctx);
            try
            {
                return scv.GetIndicatorItemResultListByDataCenterId(ctx, dataCenterId);
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }

        /// <summary>
        /// The dictionary's keys come from the service, so this helper does not ensure one entry
        /// per requested id.
        /// </summary>
        public static Dictionary<string, List<HealthIndicatorItemScoreResult>> GetIndicatorItemResultListByDataCenterIds(Context ctx, List<string> dataCenterIds)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(ctx);
            try
            {
                return scv.GetIndicatorItemResultListByDataCenterIds(ctx, dataCenterIds);
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }

        /// <summary>
        /// Returns one HealthAssessmentDataCenterNodeResult per dictionary key rather than lists of
        /// indicator scores.
        /// </summary>
        public static Dictionary<string, HealthAssessmentDataCenterNodeResult> GetDataCenterAssessmentResultListByDataCenterIds(Context ctx, List<string> dataCenterIds)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(ctx);
            try
            {
                return scv.GetDataCenterAssessmentResultListByDataCenterIds(ctx, dataCenterIds);
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }

        /// <summary>
        /// codes selects which indicator values to read for the host. The array is forwarded as is,
        /// and the values come back as strings.
        /// </summary>
        public static Dictionary<string, string> GetCurrentHostIndicatorItemValues(Context ctx, string hostId, string[] codes)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(ctx);
            try
            {
                return scv.GetCurrentHostIndicatorItemValues(ctx, hostId, codes);
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }

        /// <summary>
        /// Returns a JSONObject rather than a typed result, so callers read its fields by name.
        /// </summary>
        public static JSONObject GetCurrentHostAssessmentItemResult(Context ctx, string hostId)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(ctx);
            try
            {
                return scv.GetCurrentHostAssessmentItemResult(ctx, hostId);
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }

        /// <summary>
        /// Returns a plain ResultInfo with no payload, whereas StartAsyncAssessmentTask below
        /// returns a ResultInfo carrying a string.
        /// </summary>
        public static ResultInfo ExecuteAssessment(Context ctx)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(ctx);
            try
            {
                return scv.ExecuteAssessment(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }

        public static ResultInfo<string> StartAsyncAssessmentTask(Context ctx)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(ctx);
            try
            {
                return scv.StartAsyncAssessmentTask(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }

        /// <summary>
        /// strTaskId is forwarded unchanged, and the ResultInfo&lt;bool&gt; carries the service's
        /// answer for that id.
        /// </summary>
        public static ResultInfo<bool> GetAsyncAssessmentTaskResult(Context ctx, string strTaskId)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(ctx);
            try
            {
                return scv.GetAsyncAssessmentTaskResult(ctx, strTaskId);
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }

        /// <summary>
        /// interval defaults to 0 and is forwarded with hostId and the sTime to eTime range; the
        /// points are returned as the service builds them.
        /// </summary>
        public static List<AvageUsagePoint> GetCpuUsageTimeSpan(Context mgCtx, string hostId, DateTime sTime, DateTime eTime, int interval = 0)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(mgCtx);
            try
            {
                return scv.GetCpuUsageTimeSpan(mgCtx, hostId, sTime, eTime, interval);
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }

        /// <summary>
        /// Same parameters and defaults as GetCpuUsageTimeSpan, but calls the memory method of the
        /// service.
        /// </summary>
        public static List<AvageUsagePoint> GetMemoryUsageTimeSpan(Context mgCtx, string hostId, DateTime sTime, DateTime eTime, int interval = 0)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(mgCtx);
            try
            {
                return scv.GetMemoryUsageTimeSpan(mgCtx, hostId, sTime, eTime, interval);
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }

        /// <summary>
        /// args is an untyped object array passed straight through, so nothing here checks the
        /// count or types of its elements.
        /// </summary>
        public static ResultInfo ClearHistoryData(Context mgCtx, object[] args)
        {
            IITManagementAssessmentService scv = ServiceFactory.GetService<IITManagementAssessmentService>(mgCtx);
            try
            {
                return scv.ClearHistoryData(mgCtx, args);
            }
            finally
            {
                ServiceFactory.CloseService(scv);
            }
        }
    }
}
