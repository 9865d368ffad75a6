/*
 * Defines a modify operation whose DoOperation ignores its metadata and parameter and returns null
 * rather than a result object.
 */
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.Operation
{
    /// <summary>
    /// 修改操作
    /// </summary>
    public class ModifyOperation : BaseOperation
    {
        public override BizOperationResult DoOperation(BusinessInfo businessInfo, object param)
        {
            return null;
        }
    }
}
