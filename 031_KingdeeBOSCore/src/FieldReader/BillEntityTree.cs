/*
 * Holds a form id with its entity nodes; the constructor starts an empty list so callers can add
 * to it directly.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.FieldReader
{
    public class BillEntityTree
    {
        public string FormId { get; set; }
        public List<EntityExt> EntityNodes {get;set; }

        public BillEntityTree()
        {
            EntityNodes = new List<EntityExt>();
        }
    }
}
