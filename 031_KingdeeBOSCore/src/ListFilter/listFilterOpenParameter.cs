/*
 * Open parameter for list filters that passes the form id and layout id to the base filter open
 * parameter and adds nothing else.
 */
using Kingdee.BOS.Core.CommonFilter;

namespace Kingdee.BOS.Core.ListFilter
{
    public class ListFilterOpenParameter : FilterOpenParameter
    {
        public ListFilterOpenParameter(string formID, string layoutID)
            : base(formID, layoutID)
        {
        }
    }
}
