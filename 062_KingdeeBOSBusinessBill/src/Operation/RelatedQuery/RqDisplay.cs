/*
 * Chooses between scheme setup and the related-query panel based on which schemes the current user
 * can see for this form.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.RelatedQuery;

namespace Kingdee.BOS.Business.Bill.Operation.RelatedQuery
{
    /// <summary>
    /// 关联查询在列表显示，并提供设置入口
    /// </summary>
    public class RqDisplay : AbstractRqOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new RqDisplay();
        }

        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult result = new OperationResult();
            var formId = this.View.BillBusinessInfo.GetForm().Id;
            var schemeListResult = RelatedQueryServiceHelper.GetVisibleSchemeList(this.View.Context, this.View.Context.UserId, formId);
            // If fetching the schemes fails, the operation returns a fresh result and opens
            // nothing.
            if (schemeListResult == null || !schemeListResult.Successful)
            {
                return result;
            }
            // A null or empty scheme list leaves nothing to display, so the scheme setting page
            // opens instead. Otherwise the panel is opened or closed on the list with two true
            // flags.
            if (schemeListResult.Result == null || schemeListResult.Result.Count <= 0)
            {
                ViewRqUtils.OpenRqSchemeSetting(this.View);
            }
            else
            {
                ViewRqUtils.OpenCloseRqQueryPanel(this.ListView, true, true, CallOpViewType.List);
            }
            return result;
        }
    }
}
