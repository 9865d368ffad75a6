/*
 * Builds the topology graph that inspection draws, using two linked structures on one node type.
 * One is a parent/child tree: _subNodes holds the children and Parent points back up. The other is
 * an undirected neighbour list, _connetNodes, which the static AddConnection and RemoveConnection
 * keep symmetric. Add writes to both structures, Remove touches only the tree, and RemoveById
 * touches both but leaves Parent alone. SubNodes, ConnetNodes and Parent are excluded from
 * Json.NET output, so a serialized node carries its own fields but no links.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// 应用服务器 一个服务器节点作用 主机名、ip、服务名、hostid
    /// 一个站点节点作用 站点ip、地址、站点名、所属节点
    /// 一个数据中心节点 数据中心Id 数据中心名称，数据库名称，所属节点
    /// 巡检的时候会自动生成关系连接拓扑图
    /// </summary>
    [Serializable]
    public class AppHostNode
    {
        /// <summary>
        /// Plain backing fields. HostName and Name are virtual so subclasses can add side effects;
        /// DataBaseHostNode, for example, mirrors Name into DataCenterName.
        /// </summary>
        private string _hostName;
        /// <summary>
        /// 主机名
        /// </summary>
        public virtual string HostName { get { return _hostName; } set { _hostName = value; } } //主机名

        private string _name;
        /// <summary>
        /// 服务名,数据中心名称,数据库名称
        /// </summary>
        public virtual string Name { get { return _name; } set { _name = value; } }//服务名  数据中心名称

        private string _ip4;
        /// <summary>
        ///ip,数据库连接
        /// </summary>
        public string IP4 { get { return _ip4; } set { _ip4 = value; } }//ip

        private string _id;
        /// <summary>
        ///hostid,数据中心Id,站点id
        /// </summary>
        public string ID { get { return _id; } set { _id = value; } }//hostid

        private bool _ismaster;
        /// <summary>
        ///主节点
        /// </summary>
        public bool IsMaster { get { return _ismaster; } set { _ismaster = value; } }


        /// <summary>
        ///1是中间层 2数据库层 4是web服务器 5是中间层和web服务器
        /// </summary>
        public int HostType { get; set; }
        /// <summary>
        /// 数据库类型，(仅数据库)
        /// </summary>
        public int DBServerType { get; set; }

        /// <summary>
        /// 节点类型
        /// </summary>
        public HostNodeType HostNodeType { get; set; }

        /// <summary>
        /// Stays null until the first Add. Remove and RemoveById check for null before using it.
        /// </summary>
        private List<AppHostNode> _subNodes;

        /// <summary>
        /// 子节点
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public AppHostNode[] SubNodes
        {
            get
            {
                // Returns a fresh array on each read, so changing it does not alter the tree. A
                // node that never had a child gives null; a node whose children were all removed
                // gives an empty array.
                if (_subNodes != null)
                {
                    return _subNodes.ToArray();
                }
                return null;
            }
        }

        /// <summary>
        /// Created in the constructor. AddConnection and RemoveConnection rely on it being non-null
        /// on both nodes.
        /// </summary>
        private List<AppHostNode> _connetNodes;

        /// <summary>
        /// 连接到节点的节点
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public AppHostNode[] ConnetNodes
        {
            get
            {
                if (_connetNodes != null)
                {
                    return _connetNodes.ToArray();
                }
                return null;
            }
        }

        /// <summary>
        /// 父节点
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public AppHostNode Parent { get; set; }

        /// <summary>
        /// 站点Id
        /// </summary>
        public string WebId { get; set; }

        /// <summary>
        /// 站点Ip
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 是否Mc web
        /// </summary>
        public bool IsMc { set; get; }

        /// <summary>
        /// 站点信息
        /// </summary>
        public object SiteInfoList { get; set; }

        /// <summary>
        /// 服务器信息
        /// </summary>
        public object ServerInfo { get; set; }

        /// <summary>
        /// 节点状态
        /// </summary>
        public HostNodeState HostNodeState { get; set; }

        /// <summary>
        /// HostNodeState is created here, so a new node always starts with a state object rather
        /// than null.
        /// </summary>
        public AppHostNode()
        {
            _connetNodes = new List<AppHostNode>();
            HostNodeState = new HostNodeState();
        }

        /// <summary>
        /// 添加子节点
        /// </summary>
        /// <param name="node"></param>
        public void Add(AppHostNode node)
        {
            // Created lazily, so leaf nodes never allocate a child list.
            if (_subNodes == null)
            {
                _subNodes = new List<AppHostNode>();
            }
            _subNodes.Add(node);
            node.Parent = this;
            // Also links parent and child as neighbours. For example, after root.Add(a), both
            // root.ConnetNodes and a.ConnetNodes contain each other.
            AddConnection(this, node);
        }

        /// <summary>
        /// 移除子节点
        /// </summary>
        /// <param name="node"></param>
        public void Remove(AppHostNode node)
        {
            // Detaches the node from the tree only. Neighbour links made by Add or AddConnection
            // are kept, and the node still appears in this.ConnetNodes.
            if (_subNodes != null)
            {
                _subNodes.Remove(node);
                node.Parent = null;
            }
        }

        /// <summary>
        /// 根据Id移除节点
        /// </summary>
        /// <param name="id"></param>
        public void RemoveById(string id)
        {
            if (_subNodes != null)
            {
                // Finds the first child with an exactly equal ID, using ordinal string equality.
                // If no child matches, nothing changes.
                var node = _subNodes.FirstOrDefault(c => c.ID == id);
                if (node != null)
                {
                    // Drops the two-way neighbour link before removing the child. The child's
                    // Parent field is not cleared here.
                    RemoveConnection(this, node);
                    _subNodes.Remove(node);
                }

            }
        }
        /// <summary>
        /// 增加节点连接
        /// </summary>
        /// <param name="node1"></param>
        /// <param name="node2"></param>
        public static void AddConnection(AppHostNode node1, AppHostNode node2)
        {
            // The Contains checks stop a pair from being recorded twice, so repeated calls for the
            // same two nodes add each node once. Each side is checked on its own, which also
            // repairs a link that exists in one direction only.
            if (!node1._connetNodes.Contains(node2))
            {
                node1._connetNodes.Add(node2);
            }
            if (!node2._connetNodes.Contains(node1))
            {
                node2._connetNodes.Add(node1);
            }
        }
        /// <summary>
        /// 移除节点连接
        /// </summary>
        /// <param name="node1"></param>
        /// <param name="node2"></param>
        public static void RemoveConnection(AppHostNode node1, AppHostNode node2)
        {
            // Each direction is removed on its own, so a link present on only one side is still
            // cleared.
            if (node1._connetNodes.Contains(node2))
            {
                node1._connetNodes.Remove(node2);
            }
            if (node2._connetNodes.Contains(node1))
            {
                node2._connetNodes.Remove(node1);
            }
        }

    }
}
