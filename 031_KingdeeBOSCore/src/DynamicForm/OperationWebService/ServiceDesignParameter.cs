/*
 * Parameter type with no members, passed through the designer's DTO-building methods.
 */
using Kingdee.BOS.DataEntity.Metadata.Service;

namespace Kingdee.BOS.Core.DynamicForm.OperationWebService
{
    public class ServiceDesignParameter
    {
    }
}
