/*
 * Keyed collection of conversion amounts, indexed by each SAmount's target field TFld and created
 * with its owning object as parent.
 */
using Kingdee.BOS.Collections.ObjectModel;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    public class SAmounts : LazyKeyedCollection<string, SAmount>
    {
        public SAmounts(object parent)
            : base(null, new List<SAmount>(), parent)
        {
        }

        protected override string GetKeyForItem(SAmount item)
        {
            return item.TFld;
        }
    }
}
