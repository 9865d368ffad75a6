/*
 * Opens the related-query scheme setting page from the current view and reports the opener's
 * boolean result as IsSuccess. It derives directly from AbstractDynamicFormOperation, so the
 * main-console list check does not apply.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.ServiceHelper.RelatedQuery;

namespace Kingdee.BOS.Business.Bill.Operation.RelatedQuery
{
    /// <summary>
    /// 关联查询设置
    /// </summary>
    public class RqSchemeSetting : AbstractDynamicFormOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new RqSchemeSetting();
        }

        protected override IOperationResult ExecuteOperation()
        {
	        return new OperationResult
	        {
		        IsSuccess = ViewRqUtils.OpenRqSchemeSetting(this.View)
	        };
        }
    }
}
