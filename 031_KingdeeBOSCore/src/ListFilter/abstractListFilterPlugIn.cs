/*
 * Base class for list filter plug-ins that re-exposes the inherited View and Model as the list
 * filter interfaces. Each returns null if the underlying object does not implement that interface.
 */
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.CommonFilter.PlugIn;

namespace Kingdee.BOS.Core.ListFilter
{
    public abstract class AbstractListFilterPlugIn : AbstractCommonFilterPlugIn
    {
        public new IListFilterView View
        {
            get
            {
                return base.View as IListFilterView;
            }
        }

        public new IListFilterModel Model
        {
            get
            {
                return base.Model as IListFilterModel;
            }
        }
    }
}
