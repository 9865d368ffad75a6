/*
 * Collection of BusinessFlowInstance views built on DataEntityCollectionWithSnapshot; the list
 * constructor passes null as the base's first argument, and the other uses the parameterless base
 * constructor.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    public class BusinessFlowInstanceCollection : DataEntityCollectionWithSnapshot<BusinessFlowInstance>
    {
        public BusinessFlowInstanceCollection(IList<BusinessFlowInstance> list)
            : base(null, list)
        {
        }

        public BusinessFlowInstanceCollection()
            : base()
        {
        }
    }
}
