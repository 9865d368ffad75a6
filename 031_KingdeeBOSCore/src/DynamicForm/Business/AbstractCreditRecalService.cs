/*
 * Declares an empty internal class with no fields or methods.
 */
namespace Kingdee.BOS.Core.DynamicForm.Business
{
    internal class AbstractCreditRecalService
    {
    }
}
