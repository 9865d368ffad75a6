/*
 * Models bill entities as a tree for message variables: each EntityTreeNode holds an entity, its
 * key and variables, and a Childs list of sub-entity nodes. EntityTreeNodeCollection keeps the
 * top-level nodes in Roots and indexes every added node by entity key for direct lookup, while
 * GetChildEntityExt finds a node by walking the tree. The VariableValue subclasses attach a
 * DataKeyValueCollection to each node. A node's row values are built by combining its own values
 * with those of each variable child, recursively.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Message.Model
{
    /// <summary>
    /// 实体树形节点
    /// </summary>
    public class EntityTreeNode
    {
        /// <summary>
        /// 实体下的变量列表
        /// </summary>
        public MessageVariableCollection MessageVariableCollection
        {
            get; set;
        }
        /// <summary>
        /// 是否有效
        /// </summary>
        public bool IsValid { get; set; }
        /// <summary>
        /// 实体
        /// </summary>
        public Entity Entity { get; set; }
        /// <summary>
        /// 父实体
        /// </summary>
        public Entity ParentEntity { get; set; }
        /// <summary>
        /// 实体key
        /// </summary>
        public string EntityKey { get; set; }
        /// <summary>
        /// 字表
        /// </summary>
        public List<EntityTreeNode> Childs { get; set; }

        /// <summary>
        /// Searches only this node's descendants, not the node itself, and returns null when it has
        /// no children.
        /// </summary>
        public EntityTreeNode GetChildEntityExt(string entityKey)
        {
            if (ListUtils.IsEmpty(this.Childs))
            {
                return null;
            }
            return GetChildEntityExt(this.Childs, entityKey);
        }

        /// <summary>
        /// Walks the list depth first: each child's key is compared, ignoring case, before that
        /// child's subtree is searched. Later siblings are tried only when neither the child nor
        /// its subtree matched. So with children [A, B], where A has a descendant keyed like B,
        /// that descendant is returned instead of B.
        /// </summary>
        public EntityTreeNode GetChildEntityExt(List<EntityTreeNode> Childs, string entityKey, int deep = 1)
        {
            if (ListUtils.IsEmpty(Childs))
            {
                return null;
            }
            EntityTreeNode targetItem = null;

            foreach (EntityTreeNode childItem in Childs)
            {
                if (StringUtils.EqualsIgnoreCase(childItem.EntityKey, entityKey))
                {
                    targetItem = childItem;
                    break;
                }
                if (!ListUtils.IsEmpty(childItem.Childs))
                {
                    // currDepth is passed by ref and captured by the lambda, so the nested call
                    // receives the value currDepth holds when Run invokes it, rather than the
                    // caller's deep.
                    int currDepth = deep;
                    // A match found deeper in the tree returns the deep node itself. Depth is
                    // capped by the configured recursion limit.
                    EntityTreeNode childExt = RecursionLimitUtils.Run(ref currDepth, KDConfiguration.Current.RecursionLevelLimit, () =>
                    {
                        return GetChildEntityExt(childItem.Childs, entityKey, currDepth);
                    }, "GetChildEntityExt");
                    if (childExt != null)
                    {
                        targetItem = childExt;
                        break;
                    }
                }
            }
            return targetItem;
        }


        /// <summary>
        /// EntityKey is copied from entity.Key once, so a null entity throws here and later changes
        /// to Entity do not update the key. Childs stays null until a caller assigns it.
        /// </summary>
        public EntityTreeNode(Entity entity)
        {
            IsValid = true;
            this.Entity = entity;
            this.MessageVariableCollection = new MessageVariableCollection();
            this.EntityKey = entity.Key;
        }
    }

    /// <summary>
    /// 实体树辅助集合
    /// </summary>
    public class EntityTreeNodeCollection
    {
        /// <summary>
        /// 字典存储扩展
        /// </summary>
        private Dictionary<string, EntityTreeNode> _dicts;
        /// <summary>
        /// 第一层列表
        /// </summary>
        public List<EntityTreeNode> Roots { get; set; }
        public EntityTreeNodeCollection()
        {
            this.Roots = new List<EntityTreeNode>();
            this._dicts = new Dictionary<string, EntityTreeNode>();
        }
        /// <summary>
        /// Returns null instead of throwing for an unknown key. The dictionary uses the default
        /// string comparer, so this lookup is case-sensitive, unlike GetChildEntityExt.
        /// </summary>
        public EntityTreeNode Get(string entityKey)
        {
            EntityTreeNode val = null;
            if (_dicts.TryGetValue(entityKey, out val))
            {
                return val;
            }
            return null;
        }
        public bool TryGet(string entityKey, out EntityTreeNode val)
        {
            if (_dicts.TryGetValue(entityKey, out val))
            {
                return true;
            }
            return false;
        }
        public virtual void Add(EntityTreeNode entityExtTreeNode)
        {
            // The first node added for a key stays indexed, and a later node with the same key is
            // ignored without error.
            if (!this._dicts.ContainsKey(entityExtTreeNode.EntityKey))
            {
                this._dicts.Add(entityExtTreeNode.EntityKey, entityExtTreeNode);
            }
        }
        public virtual void AddRoot(EntityTreeNode entityExtTreeNode)
        {
            // Roots receives the node even when Add skipped it as a duplicate key, so Roots can
            // hold nodes that Get does not return.
            Add(entityExtTreeNode);
            this.Roots.Add(entityExtTreeNode);
        }
    }

    /// <summary>
    /// Adds a DataKeyValueCollection to the node; only children of this same type take part in
    /// GetEntityRowValues.
    /// </summary>
    public class VariableValueEntityTreeNode : EntityTreeNode
    {
        /// <summary>
        /// 变量值集合
        /// </summary>
        public DataKeyValueCollection DataKeyValueCollection
        {
            get; set;
        }


        public List<VariableValueEntityTreeNode> GetVariableChilds()
        {
            // Returns null when Childs is null, but an empty list when Childs exists with no
            // VariableValueEntityTreeNode children; plain EntityTreeNode children are skipped.
            List<VariableValueEntityTreeNode> childVariableNodes = new List<VariableValueEntityTreeNode>();
            if (this.Childs == null)
            {
                return null;
            }
            foreach (EntityTreeNode child in this.Childs)
            {
                VariableValueEntityTreeNode variableEntityNode = child as VariableValueEntityTreeNode;
                if (variableEntityNode != null)
                {
                    childVariableNodes.Add(variableEntityNode);
                }
            }
            return childVariableNodes;
        }


        public VariableValueEntityTreeNode(Entity entity) : base(entity)
        {
            this.DataKeyValueCollection = new DataKeyValueCollection();
        }

        /// <summary>
        /// 获取实体行值
        /// 汇总子分录变量值集合
        /// </summary>
        public DataKeyValueCollection GetEntityRowValues()
        {
            // With children A and B, the result is CrossJoin(CrossJoin(own values, rows of A,
            // true), rows of B, true), following the order of Childs. A node without variable
            // children returns just the Clone of its own values.
            DataKeyValueCollection selfVariables = this.DataKeyValueCollection.Clone();
            List<VariableValueEntityTreeNode> childVariableNodes = this.GetVariableChilds();
            if (childVariableNodes != null && childVariableNodes.Count > 0)
            {
                foreach (VariableValueEntityTreeNode childVariable in childVariableNodes)
                {
                    DataKeyValueCollection child = childVariable.GetEntityRowValues();
                    selfVariables = DataKeyValueUtils.CrossJoin(selfVariables, child, true);
                }
            }
            return selfVariables;
        }
    }

    /// <summary>
    /// 实体树变量Value模型内容记录集合
    /// </summary>
    public class VariableValueEntityTreeNodeCollection : EntityTreeNodeCollection
    {
        public VariableValueEntityTreeNodeCollection()
        {
            // Both the per-entity dictionary and the combined DataKeyValueCollection start empty.
            this._dataKeyValueCollection = new Dictionary<string, DataKeyValueCollection>();
            this.DataKeyValueCollection = new DataKeyValueCollection();
        }

        /// <summary>
        /// 获取值模型集合
        /// </summary>
        public DataKeyValueCollection DataKeyValueCollection
        {
            get;
            set;
        }
        private Dictionary<string, DataKeyValueCollection> _dataKeyValueCollection;

        /// <summary>
        /// 获取值模型集合
        /// </summary>
        public bool TryGetDataKeyValueCollection(string entityKey, out DataKeyValueCollection val)
        {
            // Looks up the private per-entity dictionary; on a miss val is left at its default and
            // false is returned.
            if (_dataKeyValueCollection.TryGetValue(entityKey, out val))
            {
                return true;
            }
            return false;
        }

        public List<VariableValueEntityTreeNode> GetVariableRootCollection()
        {
            // Unlike GetVariableChilds, a null Roots gives an empty list, not null, and roots that
            // are not VariableValueEntityTreeNode are skipped.
            List<VariableValueEntityTreeNode> roots = new List<VariableValueEntityTreeNode>();
            if (this.Roots == null)
            {
                return roots;
            }
            foreach (EntityTreeNode child in this.Roots)
            {
                VariableValueEntityTreeNode variableEntityNode = child as VariableValueEntityTreeNode;
                if (variableEntityNode != null)
                {
                    roots.Add(variableEntityNode);
                }
            }
            return roots;
        }

        public override void Add(EntityTreeNode entityExtTreeNode)
        {
            // Forwards to the base, so duplicate keys are ignored in the same way.
            base.Add(entityExtTreeNode);
        }
    }
}
