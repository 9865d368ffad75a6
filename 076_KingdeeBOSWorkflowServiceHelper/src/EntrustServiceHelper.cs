/*
 * Reads data for entrust setup through an IEntrustPermitService: the template collection, the
 * staff id tied to a user id, and a yes or no check for a consigner against a set of flow template
 * ids. Each method gets the service from ServiceFactory, makes one call, returns the result
 * unchanged and closes the service in a finally block even when the call throws.
 */
using System;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Orm.DataEntity;
namespace Kingdee.BOS.Workflow.ServiceHelper
{
    public static class EntrustServiceHelper
    {
        public static DynamicObjectCollection GetTemplate(Context ctx)
        {
            IEntrustPermitService service = ServiceFactory.GetEntrustPermitService(ctx);
            try
            {
                return service.GetTemplate(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取用户对应的staffId
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public static Int64 GetStaffByUserId(Context ctx, long UserId)
        {
            IEntrustPermitService service = ServiceFactory.GetEntrustPermitService(ctx);
            try
            {
                // The Int64 comes straight from the service. This wrapper adds no handling for a
                // user without a staff record.
                return service.GetStaffByUserId(ctx, UserId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        public static bool HasReapetRecord(Context ctx, long consignerId, long[] flowTemplateIds)
        {
            IEntrustPermitService service = ServiceFactory.GetEntrustPermitService(ctx);
            try
            {
                // flowTemplateIds is passed as the same array reference. An empty or null array
                // goes to the service unchanged.
                return service.HasReapetRecord(ctx,consignerId, flowTemplateIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
