/*
 * A list of row-level changes that can itself be stored as an IChangeItem.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.DiffCompare
{
    public class CollectionPropertyChangeItem : List<ChangeObject>, IChangeItem
    {
        public CollectionPropertyChangeItem() : base()
        { 
        }
    }
}
