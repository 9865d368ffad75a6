/*
 * A workflow input parameter exposes a settable operation result.
 */
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.Objects.Workflow
{
    /// <summary>
    /// 工作流输入参数接口
    /// </summary>
    public interface IWfInParameter
    {
        IOperationResult OpResult { get; set; }
    }
}
