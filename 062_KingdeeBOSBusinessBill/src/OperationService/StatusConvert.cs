/*
 * Runs the inherited status conversion with no extra arguments and stores its result as the
 * operation result.
 */
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Business.Bill.OperationService
{
    public class StatusConvert : AbstractStatusConvert
    {
        /// <summary>
        /// 公共执行方法
        /// </summary>
        public override void Execute()
        {
            base.ServiceContext.OperationResult = base.ExecuteStatusConvert();
        }
    }
}
