/*
 * Holds tracker views in a DataEntityCollectionWithSnapshot. One constructor starts empty; the
 * other wraps a given list and passes null as the first base argument.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
     public class BusinessFlowTrackerCollection : DataEntityCollectionWithSnapshot<BusinessFlowTracker>
     {
          public BusinessFlowTrackerCollection(IList<BusinessFlowTracker> list) : base(null, list)
          {
          }

          public BusinessFlowTrackerCollection() : base()
          {
          }
     }
}
