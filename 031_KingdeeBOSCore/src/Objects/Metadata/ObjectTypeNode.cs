/*
 * Represents one node of a metadata type tree, holding an id, name, base object id, dev type and
 * sequence, with child nodes in SubNodes and a two-way link through PrevNode and NextNode.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.Metadata
{
    //元数据所属类型节点
    [Serializable]
    public class ObjectTypeNode
    {
        private ObjectTypeNode _PrevNode;

        public ObjectTypeNode()
        {
            // Both constructors run this, so SubNodes starts as an empty list rather than null.
            SubNodes = new List<ObjectTypeNode>();
        }

        public ObjectTypeNode(string id)
            : this()
        {
            Id = id;
        }

        public ObjectTypeNode PrevNode
        {
            get { return _PrevNode; }
            set
            {
                _PrevNode = value;

                // Assigning PrevNode also points that node's NextNode back at this one, so the
                // value must not be null.
                _PrevNode.NextNode = this;
            }
        }

        public ObjectTypeNode NextNode
        {
            get;
            set;
        }

        public List<ObjectTypeNode> SubNodes
        {
            get;
            set;
        }

        public string Id
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string BaseObjectId
        {
            get;
            set;
        }

        public int DevType
        {
            get;
            set;
        }

        public int Seq
        {
            get;
            set;
        }
    }
}
