/*
 * Reuses the status field appearance for the red/blue field and changes only the element type to
 * 76, to match RedBlueField; its combo store therefore lists the blue and red items.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class RedBlueFieldAppearance : BillStatusFieldAppearance
    {
        public RedBlueFieldAppearance() : this("")
        {
        }
        public RedBlueFieldAppearance(string key) : base(key)
        {
            ElementType = 76;
        }
    }
}
