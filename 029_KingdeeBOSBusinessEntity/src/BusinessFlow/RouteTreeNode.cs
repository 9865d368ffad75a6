/*
 * Builds and queries a tree of route nodes in which a node's children are the route records whose
 * source CId equals the node's own Id.CId. Each RefreshChildNodes overload clears and rebuilds
 * ChildNodes, recurses into each child, and then fills AllChildNodes in pre-order. A refresh must
 * therefore run before the search methods, which read AllChildNodes instead of walking the tree.
 * SearchChildNodes and ExistNode use a CId index built lazily from AllChildNodes on first use, and
 * a later refresh does not reset that index. InitSAmounts copies each record's conversion amounts
 * into the node's SAmounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// 链路树节点
    /// </summary>
    public class RouteTreeNode
    {
        #region<Properties>

        /// <summary>
        /// 节点ID
        /// </summary>
        public Id Id { get; set; }

        /// <summary>
        /// 转换量集合
        /// </summary>
        public SAmounts SAmounts { get; set; }

        /// <summary>
        /// 父节点
        /// </summary>
        public RouteTreeNode ParentNode { get; set; }

        /// <summary>
        /// 子节点集合（下一层次的子节点
        /// </summary>
        public List<RouteTreeNode> ChildNodes { get; set; }

        /// <summary>
        /// 全部子节点集合（下面N层次的子节点集合
        /// </summary>
        public List<RouteTreeNode> AllChildNodes { get; set; }

        /// <summary>
        /// 是否断点（断点后会产生新的单据
        /// </summary>
        public bool IsBreak { get; set; }

        #endregion

        #region<Variables>
        /// <summary>
        /// CId-to-nodes index over AllChildNodes. It stays null until BuildNodeDictionary runs,
        /// either when called directly or on the first SearchChildNodes call.
        /// </summary>
        private Dictionary<string, List<RouteTreeNode>> _dctAllChildNodes;
        /// <summary>
        /// Holds at most this node's own CId, added once a refresh finds at least one child. Later
        /// refreshes on the same instance then return at once, while a node that found no children
        /// is scanned again on each call.
        /// </summary>
        private HashSet<string> _hsCId = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        #endregion

        #region<Constructor>
        /// <summary>
        /// 初始化一个 <see cref="RouteTreeNode" /> 类的新实例
        /// </summary>
        public RouteTreeNode()
        {
            SAmounts = new SAmounts(this);
            ChildNodes = new List<RouteTreeNode>();
            AllChildNodes = new List<RouteTreeNode>();
        }
        #endregion

        #region<Functions>

        /// <summary>
        /// Refreshes the child nodes.
        /// </summary>
        /// <param name="routeRows">The route rows.</param>
        [Obsolete("本函数性能上有问题，请采用新实现的同名重载函数")]
        public void RefreshChildNodes(DynamicObjectCollection routeRows)
        {
            if (_hsCId.Contains(this.Id.CId))
            {
                return;
            }

            ChildNodes.Clear();
            AllChildNodes.Clear();

            // Every node scans the whole row collection and wraps each row anew, so the work grows
            // with rows times nodes. The full collection is passed down unchanged at each
            // recursion.
            foreach (DynamicObject row in routeRows)
            {
                BusinessFlowInstanceEntity entityRow = new BusinessFlowInstanceEntity(row);
                if (StringUtils.EqualsIgnoreCase(entityRow.SourceCId, this.Id.CId))
                {
                    _hsCId.Add(this.Id.CId);
                    RouteTreeNode node = new RouteTreeNode
                    {
                        Id = new Id(entityRow.TargetTableName, entityRow.TargetId),
                        IsBreak = entityRow.IsBreak
                    };
                    node.InitSAmounts(entityRow);
                    node.ParentNode = this;
                    ChildNodes.Add(node);

                    // Recursing inside the loop builds the child's subtree before the next row is
                    // checked, so each child's AllChildNodes is complete when the loop below reads
                    // it.
                    node.RefreshChildNodes(routeRows);
                }
            }

            // Flattens in pre-order, with each child followed by its own descendants. Example: a
            // root with children A and B, where A has child C, gives A, C, B.
            foreach (var item in ChildNodes)
            {
                AllChildNodes.Add(item);
                AllChildNodes.AddRange(item.AllChildNodes);
            }
        }

        /// <summary>
        /// 刷新该节点的子节点，递归各个子节点的刷新子节点（这个由于循环很耗，务用）
        /// 注意：本函数不支持“中间节点由底层SQL执行删除”的情形，
        /// 如果要支持这种情形：
        /// 1、要么在routeRows的上下文中，从路由类型对象中剔除掉被删路由节点对应的路由对象
        /// 2、要么在本函数中，对下层递归子节点的这段逻辑处理中加一级根节点是否存在的检测判断
        /// </summary>
        /// <param name="routeRows">所有路由节点对象的集合，引用传参（此对象必须是List类型，因为实体类型下的Remove方法会导致索引混乱，使用Dictionary中的Remove也不行！）</param>
        [Obsolete("本函数性能上还是有问题，最优的是预先循环一遍，按来源分好组，后续递归函数中直接从分组字典中取")]
        public void RefreshChildNodes(ref List<BusinessFlowInstanceEntity> routeRows)
        {
            if (_hsCId.Contains(this.Id.CId))
            {
                return;
            }

            ChildNodes.Clear();
            AllChildNodes.Clear();

            // Walks backwards because matched rows are removed as they are found; removing index
            // i-1 leaves the indexes still to visit unchanged. Children therefore end up in
            // reverse row order: matching rows r0 and r1 give r1's node first.
            for (int i = routeRows.Count; i > 0; i--)
            {
                BusinessFlowInstanceEntity entityRow = routeRows[i - 1];
                if (StringUtils.EqualsIgnoreCase(entityRow.SourceCId, this.Id.CId))
                {
                    _hsCId.Add(this.Id.CId);
                    RouteTreeNode node = new RouteTreeNode
                    {
                        Id = new Id(entityRow.TargetTableName, entityRow.TargetId),
                        IsBreak = entityRow.IsBreak
                    };
                    node.InitSAmounts(entityRow);
                    node.ParentNode = this;
                    ChildNodes.Add(node);

                    // A consumed row is skipped by every later node, which shrinks the scans. The
                    // caller's list comes back without any row that was attached somewhere in the
                    // tree.
                    routeRows.Remove(entityRow);
                }
            }

            // Children are recursed only after all direct children are collected. Each recursion
            // sees the list already reduced by this node's matches and by earlier siblings'
            // subtrees.
            foreach (var item in ChildNodes)
            {
                item.RefreshChildNodes(ref routeRows);
                AllChildNodes.Add(item);
                AllChildNodes.AddRange(item.AllChildNodes);
            }
        }

        /// <summary>
        /// 刷新该节点的子节点，递归各个子节点的刷新子节点
        /// 注意：本函数不支持“中间节点由底层SQL执行删除”的情形，
        /// 如果要支持这种情形：
        /// 1、要么在dctChildRows的上下文中，从路由类型对象中剔除掉被删路由节点对应的路由对象
        /// 2、要么在本函数中，对下层递归子节点的这段逻辑处理中加一级根节点是否存在的检测判断
        /// </summary>
        /// <param name="dctChildRows">按来源节点内码分组的路由对象字典</param>
        [Obsolete("本函数性能上还是有问题，最优的是预先循环一遍，把子节点全构建好并分组，后续递归函数中直接从分组字典中取")]
        public void RefreshChildNodes(Dictionary<string, List<BusinessFlowInstanceEntity>> dctChildRows)
        {
            if (_hsCId.Contains(this.Id.CId))
            {
                return;
            }

            ChildNodes.Clear();
            AllChildNodes.Clear();

            List<BusinessFlowInstanceEntity> childRows = null;
            // The lookup goes through the dictionary's own key comparer, so case handling depends
            // on how the caller built it. This differs from the ignore-case row scans of the
            // list-based overloads.
            if (dctChildRows.TryGetValue(this.Id.CId, out childRows))
            {
                _hsCId.Add(this.Id.CId);
                // A fresh node is made per record on every visit, so a record reachable under two
                // nodes with the same CId yields two separate node objects.
                foreach (BusinessFlowInstanceEntity childRow in childRows)
                {
                    RouteTreeNode node = new RouteTreeNode
                    {
                        Id = new Id(childRow.TargetTableName, childRow.TargetId),
                        IsBreak = childRow.IsBreak
                    };
                    node.InitSAmounts(childRow);
                    node.ParentNode = this;
                    ChildNodes.Add(node);
                }
            }

            foreach (var item in ChildNodes)
            {
                item.RefreshChildNodes(dctChildRows);
                AllChildNodes.Add(item);
                AllChildNodes.AddRange(item.AllChildNodes);
            }
        }

        /// <summary>
        /// Refreshes the child nodes.
        /// </summary>
        /// <param name="dctChildNodes">按来源节点内码分组的子节点字典</param>
        public void RefreshChildNodes(Dictionary<string, List<RouteTreeNode>> dctChildNodes)
        {
            if (_hsCId.Contains(this.Id.CId))
            {
                return;
            }

            ChildNodes.Clear();
            AllChildNodes.Clear();

            List<RouteTreeNode> nodes = null;
            // The prebuilt nodes are attached as they are, not copied. ParentNode ends up pointing
            // at the last node that claimed them, and the same object can sit in several
            // ChildNodes lists.
            if (dctChildNodes.TryGetValue(this.Id.CId, out nodes))
            {
                _hsCId.Add(this.Id.CId);

                if (nodes.Count == 1)
                {
                    nodes[0].ParentNode = this;
                    ChildNodes.Add(nodes[0]);
                }
                else
                {
                    foreach (RouteTreeNode node in nodes)
                    {
                        node.ParentNode = this;
                        ChildNodes.Add(node);
                    }
                }
            }

            foreach (var item in ChildNodes)
            {
                // A shared child that was already refreshed with children returns early at its
                // guard. It keeps its earlier AllChildNodes, which is then appended here
                // unchanged.
                item.RefreshChildNodes(dctChildNodes);
                AllChildNodes.Add(item);
                AllChildNodes.AddRange(item.AllChildNodes);
            }
        }

        /// <summary>
        /// 当前节点下（包括本节点）是否存在要查询的节点Id
        /// </summary>
        /// <param name="targetId">Id</param>
        /// <returns>true/false</returns>
        public bool ExistNode(Id targetId)
        {
            // Matches on CId only, not on table name, and includes this node itself. The first
            // call also builds the CId index.
            List<RouteTreeNode> childNodes = new List<RouteTreeNode>();
            this.SearchChildNodes(targetId, ref childNodes);
            if (childNodes.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 查询目标表单节点集合
        /// </summary>
        /// <param name="targetTableName">表名</param>
        /// <param name="targetFormNodes">目标节点集合</param>
        public void SerarchTargetFormNodes(string targetTableName, ref List<RouteTreeNode> targetFormNodes)
        {
            // Results are appended to the caller's list without clearing it: this node first, then
            // matching descendants in AllChildNodes order. Table names are compared ignoring case.
            if (StringUtils.EqualsIgnoreCase(this.Id.Tbl, targetTableName))
            {
                targetFormNodes.Add(this);
            }

            if (ChildNodes.Count == 0)
            {
                return;
            }
            foreach (RouteTreeNode node in AllChildNodes)
            {
                if (StringUtils.EqualsIgnoreCase(node.Id.Tbl, targetTableName))
                {
                    targetFormNodes.Add(node);
                }
            }

        }

        /// <summary>
        /// 查询末端
        /// </summary>
        /// <param name="lastNodes"></param>
        public void SearchLastNodes(ref List<RouteTreeNode> lastNodes)
        {
            if (ChildNodes.Count == 0)
            {
                lastNodes.Add(this);
                return;
            }

            foreach (RouteTreeNode node in AllChildNodes)
            {
                if (node.ChildNodes.Count == 0)
                {
                    lastNodes.Add(node);
                }
            }

            // The fallback runs only while the list is empty, counting anything the caller already
            // put in it. It takes the last entry of AllChildNodes and adds those of its direct
            // children that have no children of their own.
            if (lastNodes.Count == 0)  //避免出现：一分钟前创路由，一分钟后作废路由后，last按target怎么找都不存在，工作流提交时报错 的问题
            {
                var childNodesCount = this.AllChildNodes.Count;
                if (childNodesCount > 0)
                {
                    foreach (RouteTreeNode node in this.AllChildNodes[childNodesCount - 1].ChildNodes)
                    {
                        if (node.ChildNodes.Count == 0)
                        {
                            lastNodes.Add(node);
                        }
                    }
                }
            }
        }

        public void BuildNodeDictionary()
        {
            // Rebuilding replaces the old index. The default string comparer makes the keys
            // case-sensitive, while the self check in SearchChildNodes ignores case. Nodes sharing
            // a CId land in the same list.
            this._dctAllChildNodes = new Dictionary<string, List<RouteTreeNode>>();
            foreach(var node in this.AllChildNodes)
            {
                List<RouteTreeNode> nodes = null;
                var key = node.Id.CId;
                if (!this._dctAllChildNodes.TryGetValue(key, out nodes))
                {
                    nodes = new List<RouteTreeNode>();
                    this._dctAllChildNodes[key] = nodes;
                }

                nodes.Add(node);
            }
        }

        /// <summary>
        /// 根据某节点id，查询子节点。
        /// </summary>
        /// <param name="targetId">子节点记录内码</param>
        /// <param name="childNodes"></param>
        public void SearchChildNodes(Id targetId, ref List<RouteTreeNode> childNodes)
        {
            // A match on this node returns only this node, even if descendants carry the same CId.
            if (StringUtils.EqualsIgnoreCase(this.Id.CId, targetId.CId))
            {
                childNodes.Add(this);
                return;                
            }

            if(this._dctAllChildNodes == null)
            {
                this.BuildNodeDictionary();
            }

            List<RouteTreeNode> nodes = null;
            // Looks up the exact CId in the index and appends every descendant node stored under
            // it.
            if (this._dctAllChildNodes.TryGetValue(targetId.CId, out nodes))
            {
                childNodes.AddRange(nodes);
            }
        }

        #endregion
        #region<InnerClass>
        internal void InitSAmounts(BusinessFlowInstanceEntity entityRow)
        {
            // Each entry of the record's amount collection becomes one SAmount, with its source
            // field, target field and value copied over.
            foreach (DynamicObject amountItem in entityRow.AmountEntity)
            {
                BusinessFlowInstanceAmount amountRow = new BusinessFlowInstanceAmount(amountItem);
                SAmount amount = new SAmount
                {
                    SFld = amountRow.SourceField,
                    TFld = amountRow.TargetField,
                    Val = amountRow.Amount,
                };

                this.SAmounts.Add(amount);
            }
        }

        //兼容带单据体的新老LinkTable
        internal void InitSAmounts(DynamicObject entityRow)
        {
            // The as-cast yields null when the Amount value is not a DynamicObjectCollection, and
            // the loop then throws NullReferenceException.
            DynamicObjectCollection amountCollection = entityRow["Amount"] as DynamicObjectCollection;
            foreach (DynamicObject amountItem in amountCollection)
            {
                var amount = new SAmount();
                amount.SFld = Convert.ToString(amountItem["SourceField"]);
                amount.TFld = Convert.ToString(amountItem["TargetField"]);
                // Convert maps a null field to an empty string or to 0.
                amount.Val = Convert.ToDecimal(amountItem["Amount"]);

                this.SAmounts.Add(amount); 
            }
        }

        #endregion
    }
}
