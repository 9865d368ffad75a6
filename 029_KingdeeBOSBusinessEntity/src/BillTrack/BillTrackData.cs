/*
 * Holds a whole bill tracking graph as a DynamicObject with two collections, Nodes of BillNode and
 * Links of BillLink, plus Layout and Editable flags. AddNode, AddNodeLinkCopy, AddLink and
 * AddLinkCopy append to the wrapped collections and initialise each new entry. Nodes then find
 * their neighbours by scanning Links through their Parent. FindNodeById and FindLinkById look
 * entries up by Id, and FindEndNode narrows a set of node ids down to one by using each node's
 * downstream reach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.BusinessEntity.BillTrack
{
    /// <summary>
    /// 单据追踪数据
    /// </summary>
    [Serializable]
    public class BillTrackData : DynamicObjectView
    {
        /// <summary>
        /// 单据追踪数据类型
        /// </summary>
        public static readonly DynamicObjectType BillTrackDataType = new DynamicObjectType(typeof(BillTrackData).Name, null, null, (DataEntityTypeFlag)0, new object[] { new DataEntityTypeAttribute() });

        /// <summary>
        /// Layout
        /// </summary>
        public static readonly DynamicProperty LayoutProperty = BillTrackDataType.RegisterSimpleProperty("Layout", typeof(bool), (object)true, false, new object[0]);

        /// <summary>
        /// Editable
        /// </summary>
        public static readonly DynamicProperty EditableProperty = BillTrackDataType.RegisterSimpleProperty("Editable", typeof(bool), (object)false, false, new object[0]);

        /// <summary>
        /// 单据流程环节
        /// </summary>
        public static readonly DynamicProperty NodesProperty = BillTrackDataType.RegisterCollectionProperty("Nodes", BillNode.BillNodeType, null, new object[0]);

        /// <summary>
        /// 单据连线
        /// </summary>
        public static readonly DynamicProperty LinksProperty = BillTrackDataType.RegisterCollectionProperty("Links", BillLink.BillLinkType, null, new object[0]);

        /// <summary>
        /// 构造函数
        /// </summary>
        public BillTrackData(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// 隐式转换
        /// </summary>
        public static implicit operator BillTrackData(DynamicObject obj)
        {
            // Each conversion makes a new wrapper with empty Nodes and Links caches over the same
            // DynamicObject.
            return new BillTrackData(obj);
        }

        public static BillTrackData Create()
        {
            // The new entity starts with its registered defaults, Layout true and Editable false.
            BillTrackData inst = new DynamicObject(BillTrackDataType);
            return inst;
        }

        public bool Layout
        {
            get => (bool)LayoutProperty.GetValue(DataEntity);
            set => LayoutProperty.SetValue(DataEntity, value);
        }

        public bool Editable
        {
            get => (bool)EditableProperty.GetValue(DataEntity);
            set => EditableProperty.SetValue(DataEntity, value);
        }

        private DynamicObjectViewCollection<BillNode> _nodes = null;
        /// <summary>
        /// 单据流程环节
        /// </summary>
        public DynamicObjectViewCollection<BillNode> Nodes
        {
            get
            {
                if (_nodes == null)
                {
                    // Wrapped once on the first read. AddNode appends through this cached wrapper.
                    _nodes = new DynamicObjectViewCollection<BillNode>((DynamicObjectCollection)NodesProperty.GetValue(DataEntity));
                }

                return _nodes;
            }
        }

        /// <summary>
        /// 添加节点点
        /// </summary>
        public BillNode AddNode(string formKey, string title, string description = null)
        {
            // AddNew appends an element to Nodes. InitData then sets an Id if one is missing and
            // copies only the non-empty arguments.
            BillNode node = Nodes.AddNew();
            node.InitData(formKey, title, description);
            return node;
        }

        /// <summary>
        /// 添加连查节点
        /// </summary>
        public BillNode AddNodeLinkCopy(string formKey, string title, List<string> linkIds, string tableId = null, string description = null)
        {
            BillNode node = this.AddNode(formKey, title, description);
            // State 2 is set here, while BuildCurrentNode uses 1. The route record gets tableId,
            // which may be null, and one detail for each non-blank link id.
            node.NodeState = 2;
            node.IsLinkCopy = true;
            node.AddLinkCopyData(tableId, linkIds);
            return node;
        }

        private DynamicObjectViewCollection<BillLink> _links = null;
        /// <summary>
        /// 单据连线
        /// </summary>
        public DynamicObjectViewCollection<BillLink> Links
        {
            get
            {
                if (_links == null)
                {
                    _links = new DynamicObjectViewCollection<BillLink>((DynamicObjectCollection)LinksProperty.GetValue(DataEntity));
                }

                return _links;
            }
        }

        /// <summary>
        /// 添加节点线
        /// </summary>
        public BillLink AddLink(BillNode sourceNode, BillNode targetNode)
        {
            // Appends a new link to Links and passes both endpoint nodes to the link's InitData.
            BillLink link = Links.AddNew();
            link.InitData(sourceNode, targetNode);
            return link;
        }

        /// <summary>
        /// 添加连查线
        /// </summary>
        public BillLink AddLinkCopy(BillNode sourceNode, BillNode targetNode, List<string> linkIds)
        {
            BillLink link = this.AddLink(sourceNode, targetNode);
            link.AddLinkCopyData(linkIds);
            return link;
        }

        /// <summary>
        /// 根据id查找对应的节点对象
        /// </summary>
        public BillNode FindNodeById(string id)
        {
            // Returns the first node whose Id equals id, or null. Node Ids are non-null because
            // the BillNode constructor assigns one.
            return Nodes.Where(o => o.Id.Equals(id)).FirstOrDefault();
        }

        /// <summary>
        /// 根据id查找对应的连线对象
        /// </summary>
        public BillLink FindLinkById(string id)
        {
            return Links.Where(o => o.Id.Equals(id)).FirstOrDefault();
        }

        /// <summary>
        /// 根据给定的单据节点查询末端单据节点，如果没有节点则返回null
        /// </summary>
        public BillNode FindEndNode(IEnumerable<string> Nodes)
        {
            if (Nodes == null)
                return null;

            List<string> billNodes = new List<string>(Nodes);
            if (billNodes.Count == 0)
                return null;

            // NodeIder starts as the first id, so input with a single id skips the loop and
            // returns that node.
            string NodeIder = billNodes[0];
            // Each pass keeps the first remaining id and drops every other id that is not
            // downstream of it. One id left wins, two left means the second wins, and otherwise
            // the first is removed and the pass repeats. For example, with [A, B, C] and A→B→C,
            // pass one keeps all three and removes A, then pass two keeps C under B, so C is
            // returned.
            while (billNodes.Count > 1)
            {
                BillNode curNode = FindNodeById(billNodes[0]);
                Dictionary<string, BillNode> dicNodes = curNode.GetAllNextNodes();
                // Walks backwards so RemoveAt does not shift the indexes still to be checked, and
                // stops before index 0 so the current node stays.
                for (int i = billNodes.Count - 1; i > 0; i--)
                {
                    if (!dicNodes.ContainsKey(billNodes[i]))
                    {
                        billNodes.RemoveAt(i);
                    }
                }
                if (billNodes.Count == 1)
                {
                    NodeIder = billNodes[0];
                    break;
                }
                else if (billNodes.Count == 2)
                {
                    // NodeIder gets the second id here, and the return below uses it.
                    NodeIder = billNodes[1];
                    break;
                }
                else
                {
                    billNodes.RemoveAt(0);
                }
            }
            return FindNodeById(NodeIder);
        }

        public BillLink GetLinkByNode(BillNode sourceNode, BillNode targetNode)
        {
            // Returns the first link whose endpoints match both arguments, or null when none does.
            // GetPreviousLinkIds and GetNextLinkIds treat null as no link and return an empty
            // list.
            BillLink info = Links.Where(p => p.SourceNode == sourceNode && p.TargetNode == targetNode).FirstOrDefault();
            return info;
        }

    }
}
