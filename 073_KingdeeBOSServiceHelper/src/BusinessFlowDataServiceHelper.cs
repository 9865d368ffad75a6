/*
 * Exposes business-flow data operations as static calls that hold no state of their own. Each
 * method gets an IBusinessFlowDataService for the given Context from ServiceFactory and forwards
 * its arguments unchanged. It then hands the service to ServiceFactory.CloseService in a finally
 * block, so the service is closed whether the call returns or throws. Every call gets and releases
 * its own service, so the methods can be called in any order. Results and exceptions from the
 * service reach the caller without being inspected or wrapped.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// The class has no fields. To add an operation, repeat the same shape: get the service, call
    /// it inside try, close it in finally.
    /// </summary>
    public static class BusinessFlowDataServiceHelper
    {
        public static BuildBFTrackerTempTableResult BuildBFTrackerTempTable(Context ctx, BuildBFTrackerTempTableArgs args)
        {
            // The result is only assigned once the service call returns. If that call throws, the
            // exception leaves the method after the finally runs, so this null is never handed
            // back for a failed call.
            BuildBFTrackerTempTableResult result = null;
            // The service is acquired before the try. If acquisition itself throws, CloseService
            // is not reached, since no service exists yet to close.
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);

            try
            {
                result = service.BuildBFTrackerTempTable(ctx, args);
            }
            finally
            {
                // Because this runs in finally, it runs exactly once per call, on both a normal
                // return and an exception.
                ServiceFactory.CloseService(service);
            }

            return result;
        }

        public static ChangeInstancesVersionResult ChangeInstancesVersion(Context ctx, ChangeInstancesVersionArgs args)
        {
            // Same pattern as BuildBFTrackerTempTable: the result is null until the service
            // returns, and this helper does not read or change it.
            ChangeInstancesVersionResult result = null;
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);

            try
            {
                result = service.ChangeInstancesVersion(ctx, args);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

            return result;
        }

        public static BusinessFlowInstanceCollection LoadInstancesByEntityId(Context ctx, LoadInstancesByEntityIdArgs args)
        {
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);
            try
            {
                // Returning from inside try is fine here: the finally still closes the service
                // before the value reaches the caller.
                return service.LoadInstancesByEntityId(ctx, args);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static BusinessFlowInstanceCollection LoadSubFlowInstance(Context ctx, string flowVersionId, string fSourceId)
        {
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);
            try
            {
                // flowVersionId and fSourceId are forwarded without any null or empty check, so
                // handling of such values rests with the service.
                return service.LoadSubFlowInstance(ctx, flowVersionId, fSourceId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static IOperationResult PushBusinessFlow(Context ctx, PushBusinessFlowArgs args)
        {
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);
            try
            {
                // Whatever the service reports in the IOperationResult is returned as is. This
                // helper does not check it for errors.
                return service.PushBusinessFlow(ctx, args);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        public static bool IsPush(Context ctx, IsPushArgs args)
        {
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);
            try
            {
                // The bool comes straight from the service. There is no default here, so a failure
                // surfaces as an exception rather than as false.
                return service.IsPush(ctx, args);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void BackUpInstance(Context ctx)
        {
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);
            try
            {
                // This takes only the context, so which instances are backed up is decided by the
                // service from that context.
                service.BackUpInstance(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static Dictionary<string, List<long>> GetTrackNodes(Context ctx, Dictionary<TableDefine, List<long>> dicTableDefineIds, bool isTrackDown)
        {
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);
            try
            {
                // The caller's dictionary is passed by reference, not copied, together with the
                // isTrackDown flag.
                return service.GetTrackNodes(ctx, dicTableDefineIds, isTrackDown);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static ReadInstDatasWithHisResult LoadInstDatasWithHis(Context ctx, ReadInstDatasWithHisArgs args)
        {
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);
            try
            {
                return service.LoadInstDatasWithHis(ctx, args);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static TableDefine GetExistTableDefinition(Context ctx, string formId, string entityKey)
        {
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);
            try
            {
                return service.GetExistTableDefinition(ctx, formId, entityKey);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static string ComparerArchiveFile(Context ctx, long fileId1, long fileId2)
        {
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);
            try
            {
                // The two file ids are forwarded in the order given, and the service's string is
                // returned unchanged.
                return service.ComparerArchiveFile(ctx, fileId1, fileId2);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static string GetArchiveFile(Context ctx, long fileId)
        {
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);
            try
            {
                return service.GetArchiveFile(ctx, fileId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static List<string> GetInstanceIds(Context ctx, string formId, long[] ids)
        {
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);
            try
            {
                // The formId and ids array are passed through as is. An empty or null array gets
                // no special handling here.
                return service.GetInstanceIds(ctx, formId, ids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static List<Kingdee.BOS.BusinessEntity.BusinessFlow.BusinessFlowTracker> GetInstanceEntry(Context ctx, string formId, long[] ids)
        {
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);
            try
            {
                // This takes the same inputs as GetInstanceIds but returns the service's tracker
                // list rather than id strings.
                return service.GetInstanceEntry(ctx, formId, ids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static List<Kingdee.BOS.BusinessEntity.BusinessFlow.BusinessFlowTracker> GetBusinessFlowTracker(Context ctx, string[] instanceIds)
        {
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);
            try
            {
                // The instanceIds array is forwarded unchanged. The string ids returned by
                // GetInstanceIds are the kind of value it accepts.
                return service.GetBusinessFlowTracker(ctx, instanceIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static List<Kingdee.BOS.BusinessEntity.BusinessFlow.TargetEntityInfo> GetTargetEntityInfo(Context ctx, string formId, string entityKey, long[] ids, string targetFormId)
        {
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);
            try
            {
                // All five arguments are passed through in order, and targetFormId is not checked
                // here.
                return service.GetTargetEntityInfo(ctx, formId, entityKey, ids, targetFormId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static JSONObject RepairBusinessFlowData(Context ctx, string masterId)
        {
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);
            try
            {
                // The JSONObject built by the service is returned as is. This helper does not read
                // it.
                return service.RepairBusinessFlowData(ctx, masterId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void MoveInstToCurrTable(Context ctx, string tableNumber, IEnumerable<long> entityIds)
        {
            IBusinessFlowDataService service = ServiceFactory.GetBusinessFlowDataService(ctx);
            try
            {
                // This helper never enumerates entityIds itself. It hands the sequence to the
                // service untouched.
                service.MoveInstToCurrTable(ctx, tableNumber, entityIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
