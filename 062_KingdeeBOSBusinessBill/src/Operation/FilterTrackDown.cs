/*
 * Downward tracking filter operation; all its behaviour comes from AbstractFilterTrackOperation,
 * and it only supplies new instances of itself.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 向下追溯过滤器
    /// </summary>
    public class FilterTrackDown : AbstractFilterTrackOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new FilterTrackDown();
        }

    }
}
