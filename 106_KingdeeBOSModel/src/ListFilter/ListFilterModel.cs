// Kingdee.BOS.Model (part 106): the filter model of a bill list: its filter fields are the bill's
// fields (InitFieldList with no filter metadata takes every field of the bill). Written from its
// callers (005 ExpressionEdit); it does not yet implement 031's IListFilterModelService (031
// AbstractBasedataController creates it by name and casts to that interface: ask when needed).
using Kingdee.BOS.Model.CommonFilter;

namespace Kingdee.BOS.Model.ListFilter
{
    public class ListFilterModel : FilterModel
    {
    }
}
