/*
 * Fetches the AllocatedDataTableInfo for one base-data form from IAllocationTableService, opening
 * an instance for the single call and closing it in finally even on failure. The GetTableInfo in
 * AllocatedDataVerServiceHelper has the same signature but uses IAllocatedDataVerService.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.BaseService;
using Kingdee.BOS.Core.BaseData;

namespace Kingdee.BOS.ServiceHelper.BaseService
{
    public class AllocationTableServiceHelper
    {
        public static AllocatedDataTableInfo GetTableInfo(Context ctx, string strBaseDataFormId)
        {
            IAllocationTableService service = ServiceFactory.GetService<IAllocationTableService>(ctx);
            AllocatedDataTableInfo result;
            try
            {
                result = service.GetTableInfo(ctx, strBaseDataFormId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }
    }
 }
