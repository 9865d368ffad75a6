/*
 * Wraps a stored business-flow instance record. Its header fields are read and written through the
 * property handles of BusinessFlowInstanceType, and its detail rows are turned into a tree of
 * RouteTreeNode objects. ParseNodes builds the tree on the first read of FirstNode and caches it
 * in _firstNode. Every search method goes through FirstNode, so none of them parse rows
 * themselves. SearchSourceNodes walks up the tree from matches of a target id; when nothing is
 * found here, it follows other instances whose end nodes share this instance's first node id and
 * recurses into them.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// 业务流程实例类
    /// </summary>
    public class BusinessFlowInstance : DynamicObjectView
    {
        #region 
        /// <summary>
        /// 正常状态
        /// </summary>
        public const string StatusValue_Normal = "A";
        /// <summary>
        /// 完成状态
        /// </summary>
        public const string StatusValue_Finish = "B";
        /// <summary>
        /// 方案变更
        /// </summary>
        public const string StatusValue_ChangeVersion = "C";
        #endregion

        #region 字段

        /// <summary>
        /// Typed metadata of the wrapped object; every accessor reads and writes through its
        /// DynamicProperty handles rather than by string keys.
        /// </summary>
        private BusinessFlowInstanceType _dt;
        /// <summary>
        /// Root of the parsed route tree, filled by ParseNodes; when no row is flagged as first it
        /// stays null, so each FirstNode read parses the rows again.
        /// </summary>
        private RouteTreeNode _firstNode;
        #endregion

        /// <summary>
        /// obj must be non-null and built from a BusinessFlowInstanceType, since its
        /// DynamicObjectType is cast to that type and any other type throws InvalidCastException.
        /// </summary>
        public BusinessFlowInstance(DynamicObject obj)
            : base(obj)
        {
            this._dt = (BusinessFlowInstanceType)obj.DynamicObjectType;
        }

        public string Id { get => this._dt.IdProperty.GetValueFast(this.DataEntity) as string; set => this._dt.IdProperty.SetValueFast(this.DataEntity, value); }
        public string FlowId { get => this._dt.FlowIdProperty.GetValueFast(this.DataEntity) as string; set => this._dt.FlowIdProperty.SetValueFast(this.DataEntity, value); }
        public string SourceId { get => this._dt.SourceIdProperty.GetValueFast(this.DataEntity) as string; set => this._dt.SourceIdProperty.SetValueFast(this.DataEntity, value); }
        public string MasterId { get => this._dt.MasterIdProperty.GetValueFast(this.DataEntity) as string; set => this._dt.MasterIdProperty.SetValueFast(this.DataEntity, value); }
        public string Status { get => this._dt.StatusProperty.GetValueFast(this.DataEntity) as string; set => this._dt.StatusProperty.SetValueFast(this.DataEntity, value); }
        public string FirstFormId { get => this._dt.FirstFormIdProperty.GetValueFast(this.DataEntity) as string; set => this._dt.FirstFormIdProperty.SetValueFast(this.DataEntity, value); }
        /// <summary>
        /// Convert.ToInt64 turns a null stored value into 0.
        /// </summary>
        public long FirstBillId { get => Convert.ToInt64(this._dt.FirstBillIdProperty.GetValueFast(this.DataEntity)); set => this._dt.FirstBillIdProperty.SetValueFast(this.DataEntity, value); }
        public string FirstBillNo { get => this._dt.FirstBillNoProperty.GetValueFast(this.DataEntity) as string; set => this._dt.FirstBillNoProperty.SetValueFast(this.DataEntity, value); }
        public string StartTime
        {
            get
            {
                // Returns null when unset; otherwise the ToString text of the stored value, which
                // for a DateTime depends on the current culture.
                return this._dt.StartTimeProperty.GetValueFast(this.DataEntity)?.ToString();
            }

            set
            {
                // Blank, null and unparseable input all clear the field instead of throwing; for
                // example "abc" fails TryParse and null is stored.
                if (string.IsNullOrWhiteSpace(value))
                {
                    this._dt.StartTimeProperty.SetValueFast(this.DataEntity, null);
                    return;
                }

                // The initial DateTime.Now is always overwritten by TryParse, and on failure null
                // is stored, so it never reaches the field.
                DateTime dt = DateTime.Now;
                if (DateTime.TryParse(value.ToString(), out dt))
                {
                    this._dt.StartTimeProperty.SetValueFast(this.DataEntity, dt);
                    return;
                }

                this._dt.StartTimeProperty.SetValueFast(this.DataEntity, null);
            }
        }

        /// <summary>
        /// Detail rows of the instance, which ParseNodes reads by the keys SourceTableName,
        /// SourceId, TargetTableName, TargetId, IsBreak and FirstNode; null when the stored value
        /// is not a DynamicObjectCollection.
        /// </summary>
        public DynamicObjectCollection Entity { get => this._dt.EntityProperty.GetValueFast(this.DataEntity) as DynamicObjectCollection; }

        /// <summary>
        /// 第一个节点
        /// </summary>
        public RouteTreeNode FirstNode
        {
            get
            {
                // Parses only while the cache is empty; once a first node is found the tree is not
                // rebuilt, so later edits to Entity are not reflected here.
                if (this._firstNode == null)
                    this.ParseNodes();

                return this._firstNode;
            }
        }

        /// <summary>
        /// 查找目标节点
        /// </summary>
        /// <param name="targetTableName">目标节点表名</param>
        /// <returns></returns>
        public List<RouteTreeNode> SerarchTargetFormNodes(string targetTableName)
        {
            // An instance without a root yields an empty list; otherwise
            // RouteTreeNode.SerarchTargetFormNodes fills the list starting from the root.
            if (this.FirstNode == null)
                return new List<RouteTreeNode>();

            List<RouteTreeNode> nodes = new List<RouteTreeNode>();
            this.FirstNode.SerarchTargetFormNodes(targetTableName, ref nodes);
            return nodes;
        }

        /// <summary>
        /// 查找最后的几点路由集合
        /// </summary>
        /// <returns></returns>
        public List<Id> SearchLastCIds()
        {
            // Each node returned by SearchLastNodes is copied into a new Id built from its Tbl and
            // EId, so callers do not receive the tree's own Id objects.
            if (this.FirstNode == null)
                return new List<Id>();

            List<RouteTreeNode> nodes = new List<RouteTreeNode>();
            this.FirstNode.SearchLastNodes(ref nodes);

            List<Id> list = new List<Id>(nodes.Count);
            Id cid;
            foreach (var item in nodes)
            {
                cid = new Id(item.Id.Tbl, item.Id.EId);
                list.Add(cid);
            }

            return list;
        }

        /// <summary>
        /// 查找来源订单
        /// </summary>
        /// <param name="targetId">目标Id</param>
        /// <param name="sourceTableName">来源订单表名</param>
        /// <returns></returns>
        private List<Id> SearchSourceNodes(Id targetId, string sourceTableName)
        {
            // Each node matching targetId is walked up through ParentNode, starting with itself,
            // until the first one whose Tbl equals sourceTableName ignoring case; a match with no
            // such ancestor adds nothing.
            if (this.FirstNode == null)
                return new List<Id>();

            List<RouteTreeNode> nodes = new List<RouteTreeNode>();
            List<RouteTreeNode> findNodes = new List<RouteTreeNode>();
            this.FirstNode.SearchChildNodes(targetId, ref findNodes);
            foreach (var item in findNodes)
            {
                RouteTreeNode interNode = item;
                while (interNode != null)
                {
                    if (interNode.Id.Tbl.EqualsIgnoreCase(sourceTableName))
                    {
                        // There is no duplicate check, so two matches under one ancestor add that
                        // ancestor twice.
                        nodes.Add(interNode);
                        break;
                    }

                    interNode = interNode.ParentNode;
                }
            }

            List<Id> list = new List<Id>(nodes.Count);
            Id cid;
            foreach (var item in nodes)
            {
                cid = new Id(item.Id.Tbl, item.Id.EId);
                list.Add(cid);
            }

            return list;
        }

        /// <summary>
        /// 查找来源订单
        /// </summary>
        /// <param name="targetId">目标Id</param>
        /// <param name="sourceTableName">来源订单表名</param>
        /// <param name="sourceInstances">来源对象实例集合</param>
        /// <returns></returns>
        public List<Id> SearchSourceNodes(Id targetId, string sourceTableName, List<BusinessFlowInstance> sourceInstances)
        {
            // Searches this instance first and returns as soon as anything is found; other
            // instances are consulted only on an empty local result.
            List<Id> currentResult = this.SearchSourceNodes(targetId, sourceTableName);
            if (currentResult.Count > 0)
                return currentResult;

            if (this.FirstNode == null)
                return currentResult;

            // sourceInstances is read only after the local search comes back empty with a root
            // present; at that point a null list throws.
            if (sourceInstances.Count == 0)
                return currentResult;

            List<BusinessFlowInstance> instance = new List<BusinessFlowInstance>();

            List<Id> lastIds;
            // Keeps each instance whose SearchLastCIds result contains an entry with the same CId
            // as this instance's root, compared ignoring case; for example, if this root appears
            // among instance P's end nodes, P is searched next.
            foreach (var item in sourceInstances)
            {
                lastIds = item.SearchLastCIds();
                foreach (var lastId in lastIds)
                {
                    if (this.FirstNode.Id.CId.EqualsIgnoreCase(lastId.CId))
                    {
                        instance.Add(item);
                        break;
                    }
                }
            }

            List<Id> findIds;
            foreach (var item in instance)
            {
                // Recurses with the same full sourceInstances list, so the search keeps stepping
                // back through chained instances until one finds a source node; results from every
                // matching instance are appended.
                findIds = item.SearchSourceNodes(targetId, sourceTableName, sourceInstances);
                if (findIds.Count > 0)
                {
                    currentResult.AddRange(findIds);
                }
            }

            return currentResult;
        }

        /// <summary>
        /// 是否路由链中存在节点
        /// </summary>
        /// <param name="targetId">目标Id</param>
        /// <returns></returns>
        public bool ExistNode(Id targetId)
        {
            // True when the root's SearchChildNodes finds at least one node for targetId; false
            // also when no tree could be built.
            if (this.FirstNode == null)
                return false;

            List<RouteTreeNode> findNodes = new List<RouteTreeNode>();
            this.FirstNode.SearchChildNodes(targetId, ref findNodes);
            if (findNodes.Count == 0)
                return false;

            return true;
        }

        /// <summary>
        /// 解析节点
        /// </summary>
        private void ParseNodes()
        {
            // Reset first so that an instance with no rows, or with none flagged FirstNode, ends
            // with a null root.
            this._firstNode = null;
            var nodes = this.Entity;
            if (nodes == null || nodes.Count == 0)
                return;

            //待处理的节点池
            Dictionary<string, List<RouteTreeNode>> nodesPool = new Dictionary<string, List<RouteTreeNode>>(StringComparer.OrdinalIgnoreCase);
            RouteTreeNode firstNode = null;
            foreach (var item in nodes)
            {
                string sourceTableName = Convert.ToString(item["SourceTableName"]);
                long sourceId = Convert.ToInt64(item["SourceId"]);
                string targetTableName = Convert.ToString(item["TargetTableName"]);
                long targetId = Convert.ToInt64(item["TargetId"]);
                RouteTreeNode node = new RouteTreeNode();
                // Each node is identified by its row's target side; the source side only decides
                // which pool list the node joins.
                node.Id = new Id(targetTableName, targetId);
                node.InitSAmounts(item);
                node.IsBreak = Convert.ToBoolean(item["IsBreak"]);

                // The pool key is the source table and id joined by a comma, so table T_A with id
                // 1 gives "T_A,1", matched ignoring case; rows with a blank source table join no
                // list.
                if (!string.IsNullOrWhiteSpace(sourceTableName))
                {
                    string sourceCId = string.Concat(sourceTableName, ",", sourceId);
                    List<RouteTreeNode> poolNodes = null;
                    if (!nodesPool.TryGetValue(sourceCId, out poolNodes))
                    {
                        poolNodes = new List<RouteTreeNode>();
                        nodesPool.Add(sourceCId, poolNodes);
                    }

                    poolNodes.Add(node);
                }

                // Only the first row flagged FirstNode becomes the root; later flagged rows are
                // still pooled but not chosen.
                if (firstNode == null)
                {
                    bool isFirt = Convert.ToBoolean(item["FirstNode"]);
                    if (isFirt)
                    {
                        firstNode = node;
                    }
                }
            }

            if (firstNode != null)
            {
                this._firstNode = firstNode;
                // The whole pool, which also holds the root itself when its row names a source
                // table, is passed to RefreshChildNodes on the root.
                this._firstNode.RefreshChildNodes(nodesPool);
            }
        }
    }
}
