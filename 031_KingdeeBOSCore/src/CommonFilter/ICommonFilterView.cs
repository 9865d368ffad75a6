/*
 * Filter view that exposes its typed filter model and open parameters, and submits a query for a
 * scheme, returning a bool.
 */
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.CommonFilter
{
    public interface ICommonFilterView : IDynamicFormView
    {
        ICommonFilterModel Model { get; }
 
        FilterOpenParameter OpenParameter { get; }

        bool SubmitQuery(SchemeEntity scheme);
    }
}
