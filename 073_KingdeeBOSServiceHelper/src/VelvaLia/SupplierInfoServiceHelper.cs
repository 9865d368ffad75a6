/*
 * Wraps three supplier queries that are all scoped by an eid string: a paged list of suppliers,
 * and the charge and contact records for one suppliersCode. Each static method asks ServiceFactory
 * for an ISupplierInfoService bound to the context and passes its arguments through without
 * checks. It returns the service's result and hands the service back in a finally block, so the
 * service is closed whether the call returns or throws. Nothing is cached between calls.
 */
using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.VelvaliaAccess;
using Kingdee.BOS.Core.VelvaLia;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceHelper.VelvaLia
{
    public static class SupplierInfoServiceHelper
    {
        /// <summary>
        /// 分页获取所有的供应商资料。
        /// </summary>
        public static SupplierResult GetAllSupplier(Context ctx, string eid, int begin = 0, long time = 0, int count = 1000)
        {
            // With the defaults, begin 0, time 0 and count 1000 are sent. Nothing here loops over
            // pages, so a caller who wants more than one page must call again with its own begin.
            ISupplierInfoService service = ServiceFactory.GetService<ISupplierInfoService>(ctx);
            try
            {
                return service.GetAllSupplier(ctx, eid, begin, time, count);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 查询供应商责任人记录。
        /// </summary>
        public static SupplierChargeResult GetSupplierCharge(Context ctx, string eid, string suppliersCode, long time = 0)
        {
            // suppliersCode and time go to the service as given. This method does not check for
            // null or empty values.
            ISupplierInfoService service = ServiceFactory.GetService<ISupplierInfoService>(ctx);
            try
            {
                return service.GetSupplierCharge(ctx, eid, suppliersCode, time);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 查询供应商联系人记录。
        /// </summary>
        public static SupplierContactResult GetSupplierContact(Context ctx, string eid, string suppliersCode, long time = 0)
        {
            ISupplierInfoService service = ServiceFactory.GetService<ISupplierInfoService>(ctx);
            try
            {
                return service.GetSupplierContact(ctx, eid, suppliersCode, time);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
