/*
 * A credit-tracking business service whose batch action is empty, so running it changes no bills
 * or credit data.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;

namespace IxbeNo.SCM.App.Credit.Core.AppBusinessService
{
    /// <summary>
    /// 1、单据更新信用跟踪时使用的服务
    /// </summary>
    public class UpdateCreditTrack : AbstractAppBusinessService
    {
        public override void DoActionBatch(AppBusinessServiceArgs e)
        {
        }
    }
}
