/*
 * Wraps a DynamicObject as one node of a bill tracking graph, exposing its registered properties
 * as typed members and holding a collection of StateRouteData route records whose details carry
 * link ids. A node finds its neighbours through its parent BillTrackData. The Parent property
 * wraps the entity's parent, and the neighbour queries scan that parent's Links, matching source
 * and target nodes by Id. GetAllPreviousNodes and GetAllNextNodes build on the one-step queries
 * with a recursive walk that collects nodes by Id. When the entity has no parent, every neighbour
 * query returns an empty list.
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
    /// 单据流程环节
    /// </summary>
    [Serializable]
    public class BillNode : DynamicObjectView
    {
        /// <summary>
        /// 单据流程环节类型
        /// </summary>
        public static readonly DynamicObjectType BillNodeType = new DynamicObjectType(typeof(BillNode).Name, null, null, (DataEntityTypeFlag)0, new object[] { new DataEntityTypeAttribute() });

        /// <summary>
        /// ID
        /// </summary>
        public static readonly DynamicProperty IdProperty = BillNodeType.RegisterSimpleProperty("Id", typeof(string), null, false, new object[] { new SimplePropertyAttribute(true) });

        /// <summary>
        /// FormKey
        /// </summary>
        public static readonly DynamicProperty FormKeyProperty = BillNodeType.RegisterSimpleProperty("FormKey", typeof(string), null, false, new object[] { new SimplePropertyAttribute() });

        /// <summary>
        /// X
        /// </summary>
        public static readonly DynamicProperty XProperty = BillNodeType.RegisterSimpleProperty("X", typeof(double), null, false, new object[] { new SimplePropertyAttribute() });

        /// <summary>
        /// Y
        /// </summary>
        public static readonly DynamicProperty YProperty = BillNodeType.RegisterSimpleProperty("Y", typeof(double), null, false, new object[] { new SimplePropertyAttribute() });

        /// <summary>
        /// IsLock
        /// </summary>
        public static readonly DynamicProperty IsLockProperty = BillNodeType.RegisterSimpleProperty("IsLock", typeof(bool), false, false, new object[] { new SimplePropertyAttribute() });

        /// <summary>
        /// CanExpand
        /// </summary>
        public static readonly DynamicProperty CanExpandProperty = BillNodeType.RegisterSimpleProperty("CanExpand", typeof(bool), false, false, new object[] { new SimplePropertyAttribute() });

        /// <summary>
        /// NodeState
        /// </summary>
        public static readonly DynamicProperty NodeStateProperty = BillNodeType.RegisterSimpleProperty("NodeState", typeof(int), 0, false, new object[] { new SimplePropertyAttribute() });

        /// <summary>
        /// NodeDiretion
        /// </summary>
        public static readonly DynamicProperty NodeDirectionProperty = BillNodeType.RegisterSimpleProperty("NodeDirection", typeof(int), 0, false, new object[] { new SimplePropertyAttribute() });

        /// <summary>
        /// Title
        /// </summary>
        public static readonly DynamicProperty TitleProperty = BillNodeType.RegisterSimpleProperty("Title", typeof(string), "", false, new object[] { new SimplePropertyAttribute() });

        /// <summary>
        /// Description
        /// </summary>
        public static readonly DynamicProperty DescriptionProperty = BillNodeType.RegisterSimpleProperty("Description", typeof(string), "", false, new object[] { new SimplePropertyAttribute() });

        /// <summary>
        /// IsLinkCopy
        /// </summary>
        public static readonly DynamicProperty IsLinkCopyProperty = BillNodeType.RegisterSimpleProperty("IsLinkCopy", typeof(bool), false, false, new object[] { new SimplePropertyAttribute() });

        /// <summary>
        /// 数据
        /// </summary>
        public static readonly DynamicProperty NodeDataProperty = BillNodeType.RegisterCollectionProperty("NodeData", StateRouteData.StateRouteDataType, null, new object[0]);

        /// <summary>
        /// 关联条件
        /// </summary>
        public static readonly DynamicProperty LinkEntryProperty = BillNodeType.RegisterSimpleProperty("LinkEntry", typeof(string), "", false, new object[] { new SimplePropertyAttribute() });

        /// <summary>
        /// 上下游关联条件
        /// </summary>
        public static readonly DynamicProperty TrackUpDownLinkEntryProperty = BillNodeType.RegisterSimpleProperty("TrackUpDownLinkEntry", typeof(string), "", false, new object[] { new SimplePropertyAttribute() });

        /// <summary>
        /// Cached wrapper over the NodeData collection. It is created on the first read of
        /// NodeData, so later reads and every AddNew call share one view of the same collection.
        /// </summary>
        private DynamicObjectViewCollection<StateRouteData> _nodeData = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public BillNode(DynamicObject obj) : base(obj)
        {
            // A wrapped object without a non-empty Id gets a new GUID string, written into the
            // object itself. This gives every BillNode view an Id that Equals and the link queries
            // can compare.
            if (obj["Id"] == null || obj["Id"].ToString().Length <= 0)
            {
                obj["Id"] = Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// 隐式转换
        /// </summary>
        public static implicit operator BillNode(DynamicObject obj)
        {
            // Each conversion builds a new wrapper, so two conversions of the same DynamicObject
            // are different BillNode instances over the same entity. Compare them through Equals,
            // which uses Id.
            return new BillNode(obj);
        }

        /// <summary>
        /// 构建节点
        /// </summary>
        public static BillNode Create(string formKey, string title, string description = null)
        {
            // The new DynamicObject passes through the implicit conversion, whose constructor
            // already assigns an Id, so InitData only has FormKey, Title and Description left to
            // fill.
            BillNode node = new DynamicObject(BillNodeType);
            node.InitData(formKey, title, description);

            return node;
        }

        /// <summary>
        /// 构造当前单据节点
        /// </summary>
        public static BillNode BuildCurrentNode(List<string> linkIds, string formKey, bool isLinkCopy = false)
        {
            // The title is passed empty, so InitData leaves Title at its registered default of an
            // empty string.
            BillNode node = BillNode.Create(formKey, "");
            node.NodeState = 1; // 当前节点
            node.NodeDirection = 0;
            node.IsLinkCopy = isLinkCopy;
            node.CanExpand = true;
            // Adds one route record with no TableId that carries each non-blank link id as a
            // detail. A null or empty list still adds the record, only without details.
            node.AddLinkCopyData(linkIds);
            return node;
        }

        /// <summary>
        /// Fills the node without overwriting. An Id is created only when missing, and FormKey,
        /// Title and Description change only when the argument is non-empty. For example,
        /// InitData("F1", "", null) on a node titled "A" sets FormKey to F1 and keeps Title "A".
        /// </summary>
        public void InitData(string formKey, string title, string description = null)
        {
            if (this.Id == null || this.Id.ToString().Length <= 0)
            {
                this.Id = Guid.NewGuid().ToString();
            }
            if (formKey != null && formKey.Length > 0)
            {
                this.FormKey = formKey;
            }
            if (title != null && title.Length > 0)
            {
                this.Title = title;
            }
            if (description != null && description.Length > 0)
            {
                this.Description = description;
            }
        }

        public string Id
        {
            get => (string)IdProperty.GetValue(DataEntity);
            set => IdProperty.SetValue(DataEntity, value);
        }

        public string FormKey
        {
            get => (string)FormKeyProperty.GetValue(DataEntity);
            set => FormKeyProperty.SetValue(DataEntity, value);
        }

        public double X
        {
            get => (double)XProperty.GetValue(DataEntity);
            set => XProperty.SetValue(DataEntity, value);
        }

        public double Y
        {
            get => (double)YProperty.GetValue(DataEntity);
            set => YProperty.SetValue(DataEntity, value);
        }

        public bool IsLock
        {
            get => (bool)IsLockProperty.GetValue(DataEntity);
            set => IsLockProperty.SetValue(DataEntity, value);
        }

        public bool CanExpand
        {
            get => (bool)CanExpandProperty.GetValue(DataEntity);
            set => CanExpandProperty.SetValue(DataEntity, value);
        }

        public int NodeState
        {
            // A stored null reads as 0, which matches the registered default. The same rule holds
            // for NodeDirection below.
            get => NodeStateProperty.GetValue(DataEntity) != null ? (int)NodeStateProperty.GetValue(DataEntity) : 0;
            set => NodeStateProperty.SetValue(DataEntity, value);
        }

        public int NodeDirection
        {
            get => NodeDirectionProperty.GetValue(DataEntity) != null ? (int)NodeDirectionProperty.GetValue(DataEntity) : 0;
            set => NodeDirectionProperty.SetValue(DataEntity, value);
        }

        public string Title
        {
            get => (string)TitleProperty.GetValue(DataEntity);
            set => TitleProperty.SetValue(DataEntity, value);
        }

        public string Description
        {
            get => (string)DescriptionProperty.GetValue(DataEntity);
            set => DescriptionProperty.SetValue(DataEntity, value);
        }

        public bool IsLinkCopy
        {
            get => (bool)IsLinkCopyProperty.GetValue(DataEntity);
            set => IsLinkCopyProperty.SetValue(DataEntity, value);
        }

        public DynamicObjectViewCollection<StateRouteData> NodeData
        {
            get
            {
                // The collection is read from DataEntity and wrapped only on the first call.
                // AddNew on this wrapper appends route records to that collection.
                if (_nodeData == null)
                {
                    _nodeData = new DynamicObjectViewCollection<StateRouteData>((DynamicObjectCollection)NodeDataProperty.GetValue(DataEntity));
                }

                return _nodeData;
            }
        }

        /// <summary>
        /// 添加连线关系
        /// </summary>
        public void AddLinkCopyData(string tableId, List<string> linkIds)
        {
            // The two AddLinkCopyData overloads differ only in TableId. This one stores the given
            // table id, and the other leaves it at its null default. Both clear
            // IsCrossStateDiagram, whose registered default is true.
            StateRouteData roadData = this.NodeData.AddNew();
            roadData.IsCrossStateDiagram = false;
            roadData.TableId = tableId;
            roadData.AddDetails(linkIds);
        }

        /// <summary>
        /// 添加连线关系
        /// </summary>
        public void AddLinkCopyData(List<string> linkIds)
        {
            StateRouteData roadData = this.NodeData.AddNew();
            roadData.IsCrossStateDiagram = false;
            roadData.AddDetails(linkIds);
        }

        /// <summary>
        /// 添加路线信息
        /// </summary>        
        /// <param name="tableId">表名</param>
        /// <param name="stateKey">节点状态</param>
        /// <param name="stateTrackDiagramKey">状态追踪ID</param>
        public StateRouteData AddStateRouteData(string tableId, string stateKey, string stateTrackDiagramKey)
        {
            // Route records are keyed by the diagram key and the state key joined with an
            // underscore. StateRouteData.InitData stores StateId in the same form, so for example
            // diagram key D1 and state key 20 give D1_20.
            var stateId = $"{stateTrackDiagramKey}_{stateKey}";

            StateRouteData stateRouteData = null;
            if (this.NodeData.Count() > 0)
            {
               // The first record whose StateId matches is reused, so repeated calls with the same
               // keys return one record instead of adding more. A matching record keeps its
               // existing TableId even when a different tableId is passed.
               stateRouteData= this.NodeData.Where(o => o.StateId == stateId).FirstOrDefault();
            }

            if (stateRouteData == null)
            {
                // A new record is added and initialised with all three keys only when no record
                // matches.
                stateRouteData = this.NodeData.AddNew();
                stateRouteData.InitData(tableId, stateKey, stateTrackDiagramKey);
            }

            return stateRouteData;
        }

        /// <summary>
        /// 连线关系
        /// </summary>
        public List<string> LinkIds
        {
            get
            {
                // The result is null, not an empty list, when the node has no route records, so
                // callers must check for null.
                List<string> linkIds = null;
                if (this.NodeData != null && this.NodeData.Count() > 0)
                {
                    linkIds = new List<string>();
                    // Collects LinkId from every detail of every route record in order, then
                    // Distinct drops repeats. For example, records with details [a, b] and [b, c]
                    // give [a, b, c].
                    this.NodeData.ToList().ForEach(o => linkIds.AddRange(o.DataDetails.Select(data => data.LinkId).ToList()));
                    linkIds = linkIds.Distinct().ToList();
                }
                return linkIds;
            }
        }

        public string LinkEntry
        {
            get => (string)LinkEntryProperty.GetValue(DataEntity);
            set => LinkEntryProperty.SetValue(DataEntity, value);
        }

        public string TrackUpDownLinkEntry
        {
            get => (string)TrackUpDownLinkEntryProperty.GetValue(DataEntity);
            set => TrackUpDownLinkEntryProperty.SetValue(DataEntity, value);
        }

        /// <summary>
        /// 获取父级对象
        /// </summary>
        public BillTrackData Parent
        {
            get
            {
                // Each read wraps the parent in a new BillTrackData, so the Nodes and Links caches
                // of that wrapper do not persist between reads of Parent.
                if (DataEntity.Parent != null)
                {
                    return DataEntity.Parent as DynamicObject;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Equals 
        /// </summary>
        public override bool Equals(object obj) => this.Id == ((BillNode)obj).Id;

        /// <summary>
        /// 获取当前所有下个节点
        /// </summary>
        public List<BillNode> GetNextNodes()
        {
            // With no parent there are no links to scan, so a node on its own reports no
            // neighbours.
            if (this.Parent == null)
            {
                return new List<BillNode>();
            }
            // A link whose SourceNode or TargetNode is null is skipped.
            return Parent.Links.Where(p => p.SourceNode != null && p.SourceNode.Id == Id && p.TargetNode != null).Select(p => p.TargetNode).ToList();
        }

        /// <summary>
        /// 获取当前所有上个节点
        /// </summary>
        public List<BillNode> GetPreviousNodes()
        {
            if (this.Parent == null)
            {
                return new List<BillNode>();
            }
            // In the same way, a link whose TargetNode or SourceNode is null is skipped.
            return Parent.Links.Where(p => p.TargetNode != null && p.TargetNode.Id == Id && p.SourceNode != null).Select(p => p.SourceNode).ToList();
        }

        /// <summary>
        /// 获取下级当前节点的所有连线关系集合
        /// </summary>
        public List<BillLink> GetNextLinks()
        {
            if (this.Parent == null)
            {
                return new List<BillLink>();
            }
            // Uses the same filter as GetNextNodes but returns the links themselves, so callers
            // can read each outgoing edge. Links are matched through the source node's Id.
            return Parent.Links.Where(p => p.SourceNode != null && p.SourceNode.Id == Id && p.TargetNode != null).ToList();
        }

        /// <summary>
        /// 获取当前节点所有上级（递归）
        /// </summary>
        public Dictionary<string, BillNode> GetAllPreviousNodes()
        {
            // The result maps the Id of each upstream node to that node. The starting node is
            // never included, even when a cycle leads back to it.
            var dict = new Dictionary<string, BillNode>();
            string curNodeId = this.Id;
            // The walk stops when it meets this node again, so a cycle back to the start ends the
            // search. Nodes already collected are not walked again, so other cycles end too.
            AddPreviousNodesToList(dict, o => !o.Id.Equals(curNodeId));
            return dict;
        }

        private void AddPreviousNodesToList(Dictionary<string, BillNode> dict, Func<BillNode, bool> findContinueCallback)
        {
            // Takes one step upstream through the parent's links. Each recursive call runs on the
            // upstream node, so the next step scans from there.
            var prevNodes = GetPreviousNodes();
            foreach (var node in prevNodes)
            {
                // Depth-first with a shared dict. For links A→B, B→C and A→C, a call on C first
                // adds B, then adds A through B, and then skips A when it meets the direct link
                // A→C.
                if (findContinueCallback(node) && !dict.ContainsKey(node.Id))
                {
                    // A node already collected is skipped, so a node reached by two paths is
                    // stored and walked once.
                    dict[node.Id] = node;
                    node.AddPreviousNodesToList(dict, findContinueCallback);
                }
            }
        }

        /// <summary>
        /// 获取当前节点所有下级（递归）
        /// </summary>
        public Dictionary<string, BillNode> GetAllNextNodes()
        {
            var dict = new Dictionary<string, BillNode>();
            string curNodeId = this.Id;
            // This has the same cycle rule as the upstream walk. A return to the starting
            // node or to a node already collected stops the recursion.
            AddNextNodesToList(dict, o => !o.Id.Equals(curNodeId));
            return dict;
        }

        /// <summary>
        /// This is the downstream counterpart of AddPreviousNodesToList. Each step follows outgoing
        /// links from the node that the recursion is on.
        /// </summary>
        private void AddNextNodesToList(Dictionary<string, BillNode> dict, Func<BillNode, bool> findContinueCallback)
        {
            var prevNodes = GetNextNodes();
            foreach (var node in prevNodes)
            {
                if (findContinueCallback(node) && !dict.ContainsKey(node.Id))
                {
                    dict[node.Id] = node;
                    node.AddNextNodesToList(dict, findContinueCallback);
                }
            }
        }

        /// <summary>
        /// 获取当前节点与指定节点之间的连线
        /// </summary>
        public List<string> GetPreviousLinkIds(BillNode previousNode)
        {
            // The node needs a parent here, because Parent is used without a check. The result is
            // the link's SourceLinkIds, or an empty list when no link joins previousNode to this
            // node.
            var link = this.Parent.GetLinkByNode(previousNode, this);
            if (link == null)
            {
                return new List<string>();
            }
            return link.SourceLinkIds;
        }

        /// <summary>
        /// 获取当前节点与指定节点之间的连线
        /// </summary>
        public List<string> GetNextLinkIds(BillNode nextNode)
        {
            // Mirrors GetPreviousLinkIds with this node as the source, and returns the link's
            // TargetLinkIds.
            var link = this.Parent.GetLinkByNode(this, nextNode);
            if (link == null)
            {
                return new List<string>();
            }
            return link.TargetLinkIds;
        }

    }
}
