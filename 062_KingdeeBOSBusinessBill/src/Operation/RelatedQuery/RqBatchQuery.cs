/*
 * Refreshes the related-query form for the current list, passing true and the List call type, and
 * reports the refresh's boolean outcome as IsSuccess. The main-console check in
 * AbstractRqOperation.Execute runs before this.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.ServiceHelper.RelatedQuery;

namespace Kingdee.BOS.Business.Bill.Operation.RelatedQuery
{
    /// <summary>
    /// 关联查询批量查询(业务对象)
    /// </summary>
    public class RqBatchQuery : AbstractRqOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new RqBatchQuery();
        }

        protected override IOperationResult ExecuteOperation()
        {
	        IOperationResult result = new OperationResult();

            result.IsSuccess = ViewRqUtils.RefreshRqQueryForm(this.ListView, true, CallOpViewType.List);
            
            return result;
        }
    }
}
