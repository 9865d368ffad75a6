/*
 * Models a work-calendar owner hierarchy of organizations, departments, work centers, resources
 * and equipment as nested keyed collections, and renders it as a TreeNode tree for display. Each
 * level wraps a DynamicObject and owns a BaseDataViewCollection of its children. That collection
 * stamps its owner as Parent on every child added to it, and the child later reads Parent to build
 * its parentid. WorkCalTreeData holds the organization roots and builds the tree downward from a
 * fixed root node. It answers lookups by tree-node id through a flat dictionary that is filled on
 * the first search and never rebuilt, so children must be added before the first lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;

using Enu_CalendarOwnerLayerType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType;
using NodeInfo = IxbeNo.Core.MFG.ENG.ParamOption.DiffCalendarOption.NodeInfo;

namespace IxbeNo.Core.MFG.ENG.Calendar
{
    /// <summary>
    /// 部门实体类
    /// </summary>
    [Serializable]
    public class DepartmentData : AbstractBaseDataView
    {
        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="dataEntity"></param>
        public DepartmentData(Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity) : base(dataEntity)
        {
            
            // Passing this as the owner makes the collection set this department as Parent of each
            // work center added to it, and WorkCenterData.ToTreeNodeObject reads that Parent for
            // its parentid.
            this.WorkCenters = new BaseDataViewCollection<WorkCenterData>(this);
            
        }


        /// <summary>
        /// 强制类型转换
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <returns></returns>
        public static implicit operator DepartmentData(Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity)
        {
            // Each conversion wraps the DynamicObject in a new view with new, empty child
            // collections, so converting the same entity twice gives two separate views.
            return new DepartmentData(dataEntity);
        }
        /// <summary>
        /// 工作中心节点集合
        /// </summary>
        public BaseDataViewCollection<WorkCenterData> WorkCenters { get; private set; }


        /// <summary>
        /// 转换成树节点类型
        /// </summary>
        /// <returns></returns>
        internal override TreeNode ToTreeNodeObject()
        {
            // The parentid pairs the fixed parent type KdOrgan with the owner's Id, so it equals
            // the id the owning OrganizationData builds for its own node. The shown code sets
            // Parent only when the department is added through an organization's Departments
            // collection. The text joins number and name, e.g. Number D01 and Name Assembly give
            // "D01 - Assembly".
            var parentNode = new TreeNode()
            {
                id = new NodeInfo(Enu_CalendarOwnerLayerType.KdDepart, this.Id).FullNodeId,
                parentid = new NodeInfo(this.ParentNodeType, this.Parent.Id).FullNodeId,
                text = string.Format("{0} - {1}", this.Number, this.Name)
            };



            // Children convert recursively, so the returned node carries the whole subtree down to
            // equipment, in the collection's enumeration order.
            foreach (var item in this.WorkCenters)
            {
                parentNode.children.Add(item.ToTreeNodeObject());
            }


            return parentNode;
        }


        /// <summary>
        /// 父节点类型
        /// </summary>
        public override EnumConst.Enums.Enu_CalendarOwnerLayerType ParentNodeType
        {
            // This must match the parent level's NodeType (OrganizationData returns KdOrgan),
            // because ToTreeNodeObject uses it to rebuild the parent's node id.
            get { return Enu_CalendarOwnerLayerType.KdOrgan; }
        }
        /// <summary>
        /// 节点类型
        /// </summary>
        public override EnumConst.Enums.Enu_CalendarOwnerLayerType NodeType
        {
            get { return Enu_CalendarOwnerLayerType.KdDepart; }
        }
    }

    /// <summary>
    /// 组织树数据
    /// </summary>
    [Serializable]
    public class OrganizationData : AbstractBaseDataView
    {
        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="dataEntity"></param>
        public OrganizationData(Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity) : base(dataEntity)
        {
            // Each department added here gets this organization as its Parent.
            this.Departments = new BaseDataViewCollection<DepartmentData>(this);
        }

        /// <summary>
        /// 强制类型转换
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <returns></returns>
        public static implicit operator OrganizationData(Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity)
        {
            return new OrganizationData(dataEntity);
        }


        /// <summary>
        /// 部门节点集合
        /// </summary>
        public BaseDataViewCollection<DepartmentData> Departments { get; private set; }


        /// <summary>
        /// 转换成树节点类型
        /// </summary>
        /// <returns></returns>
        internal override TreeNode ToTreeNodeObject()
        {
            // Organizations sit in the root collection, which has no owner. Their parentid is
            // therefore built from KdNone and 0 and does not read Parent.
            var parentNode = new TreeNode()
            {
                id = new NodeInfo(Enu_CalendarOwnerLayerType.KdOrgan, this.Id).FullNodeId,
                parentid = new NodeInfo(this.ParentNodeType, 0).FullNodeId,
                text = string.Format("{0} - {1}", this.Number, this.Name)
            };



            foreach (var item in this.Departments)
            {
                parentNode.children.Add(item.ToTreeNodeObject());
            }


            return parentNode;
        }


        /// <summary>
        /// 父节点类型
        /// </summary>
        public override EnumConst.Enums.Enu_CalendarOwnerLayerType ParentNodeType
        {
            // KdNone marks the top level; it is used only in the parentid built above.
            get { return Enu_CalendarOwnerLayerType.KdNone; }
        }


        /// <summary>
        /// 节点类型
        /// </summary>
        public override EnumConst.Enums.Enu_CalendarOwnerLayerType NodeType
        {
            get { return Enu_CalendarOwnerLayerType.KdOrgan; }
        }
    }

    /// <summary>
    /// 资源实体类
    /// </summary>
    [Serializable]
    public class ResourceData : AbstractBaseDataView
    {
        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="dataEntity"></param>
        public ResourceData(Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity) : base(dataEntity)
        {
            
            // Each equipment item added here gets this resource as its Parent.
            this.Equipments = new BaseDataViewCollection<EquipmentData>(this);
            
        }


        /// <summary>
        /// 强制类型转换
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <returns></returns>
        public static implicit operator ResourceData(Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity)
        {
            return new ResourceData(dataEntity);
        }


        /// <summary>
        /// 资源计数
        /// </summary>
        public long ResCount
        {
            // The getter reads the ResCount field of the wrapped entity and passes 0 as the value
            // to fall back on. The setter writes into the same entity, so the count lives in the
            // DynamicObject and not in this view.
            get { return this.DataEntity.GetDynamicObjectItemValue<long>("ResCount", 0); }
            set { this.DataEntity.SetDynamicObjectItemValue("ResCount", value); }
        }
        /// <summary>
        /// 设备节点集合
        /// </summary>
        public BaseDataViewCollection<EquipmentData> Equipments { get; private set; }


        /// <summary>
        /// 转换成树节点类型
        /// </summary>
        /// <returns></returns>
        internal override TreeNode ToTreeNodeObject()
        {
            // Parent is the owning work center, whose NodeType KdWorkcenter equals this
            // ParentNodeType, so the parentid matches that work center's node id.
            var parentNode = new TreeNode()
            {
                id = new NodeInfo(Enu_CalendarOwnerLayerType.KdResource, this.Id).FullNodeId,
                parentid = new NodeInfo(this.ParentNodeType, this.Parent.Id).FullNodeId,
                text = string.Format("{0} - {1}", this.Number, this.Name)
            };



            foreach (var item in this.Equipments)
            {
                parentNode.children.Add(item.ToTreeNodeObject());
            }


            return parentNode;
        }


        /// <summary>
        /// 父节点类型
        /// </summary>
        public override EnumConst.Enums.Enu_CalendarOwnerLayerType ParentNodeType
        {
            get { return Enu_CalendarOwnerLayerType.KdWorkcenter; }
        }


        /// <summary>
        /// 节点类型
        /// </summary>
        public override EnumConst.Enums.Enu_CalendarOwnerLayerType NodeType
        {
            get { return Enu_CalendarOwnerLayerType.KdResource; }
        }
    }

    /// <summary>
    /// 工作日历树
    /// </summary>
    [Serializable]
    public class WorkCalTreeData
    {
        /// <summary>
        /// 工作历缓存对象
        /// </summary>
        private Dictionary<string, AbstractBaseDataView> workCalObjectCache;


        /// <summary>
        /// 构造器
        /// </summary>
        public WorkCalTreeData()
            : this(SequentialGuid.NewGuid().ToString())
        {


        }


        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="key"></param>
        public WorkCalTreeData(String key)
        {
            // The collection has no owner, so Add sets Parent to null on every organization put
            // into it.
            this.Organizations = new BaseDataViewCollection<OrganizationData>();
            this.Key = key;
            // A null cache means the index has not been built yet; CacheWorkCalObject fills it on
            // the first lookup.
            this.workCalObjectCache = null;
        }


        /// <summary>
        /// 获取工作历唯一标识. 以此key为基础分配缓存节点，避免缓存交叉
        /// </summary>
        public String Key { get; set; }


        /// <summary>
        /// 组织节点集合
        /// </summary>
        public BaseDataViewCollection<OrganizationData> Organizations { get; private set; }


        /// <summary>
        /// 查找工作历中的对应对象
        /// </summary>
        /// <param name="lFId"></param>
        /// <param name="iTypeCode"></param>
        /// <returns></returns>
        public AbstractBaseDataView FindObjectItem(Int64 lFId, int iTypeCode)
        {
            // The index is built on first use. The key is the type code, an underscore and the id,
            // e.g. type 3 and id 1001 give "3_1001". It must equal the text GetCacheKey produced
            // for the object; otherwise TryGetValue leaves abd null and null is returned.
            this.CacheWorkCalObject();
            AbstractBaseDataView abd = null;
            var strCacheKey = string.Format("{0}_{1}", iTypeCode, lFId);
            this.workCalObjectCache.TryGetValue(strCacheKey, out abd);
            return abd;
        }


        /// <summary>
        /// 查找工作历中的对应对象
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public AbstractBaseDataView FindObjectByTreeNode(TreeNode node)
        {
            // A null node returns null without building the cache.
            if (node == null) { return null; }
            return this.FindObjectByTreeNode(node.id);
        }


        /// <summary>
        /// 查找工作历中的对应对象
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public AbstractBaseDataView FindObjectByTreeNode(String nodeId)
        {
            // Null, empty or whitespace ids return null before any parsing or caching.
            if (string.IsNullOrWhiteSpace(nodeId)) { return null; }
            // The node id string is read back into a NodeInfo, whose NodeId and NodeType supply
            // the id and type code for the lookup.
            var tempNodeInfo = new NodeInfo(nodeId);
            return this.FindObjectItem(tempNodeInfo.NodeId, (int)tempNodeInfo.NodeType);
        }


        /// <summary>
        /// 转换成树节点类型
        /// </summary>
        /// <returns></returns>
        public TreeNode ToTreeNodeObject()
        {
            // The root is a fixed node with id and parentid "0" and a localized label. It wraps no
            // data object and is not added to the lookup cache.
            var rootNode = new TreeNode()
            {
                parentid = "0",
                id = "0",
                text = ResManager.LoadKDString("根结点", "002405030002968", (SubSystemType)3)
            };



            foreach (var item in this.Organizations)
            {
                rootNode.children.Add(item.ToTreeNodeObject());
            }


            return rootNode;
        }


        /// <summary>
        /// 缓存工作历对象, 以iTypeCode,objectID 作为key
        /// </summary>
        public void CacheWorkCalObject()
        {
            // This returns at once after the first build, so views added to or removed from the
            // tree later are not seen by lookups.
            if (this.workCalObjectCache != null)
            {
                return;
            }


            this.workCalObjectCache = new Dictionary<string, AbstractBaseDataView>();


            // The walk covers all five levels depth-first. Writing through the indexer means two
            // objects with the same cache key do not throw; the one visited later replaces the
            // earlier one.
            this.Organizations.ToList().ForEach(
                o =>
                {
                    this.workCalObjectCache[o.GetCacheKey()] = o;
                    o.Departments.ToList().ForEach(
                        p =>
                        {
                            this.workCalObjectCache[p.GetCacheKey()] = p;
                            p.WorkCenters.ToList().ForEach(
                                q =>
                                {
                                    this.workCalObjectCache[q.GetCacheKey()] = q;
                                    q.Resources.ToList().ForEach(
                                        r =>
                                        {
                                            this.workCalObjectCache[r.GetCacheKey()] = r;
                                            r.Equipments.ToList().ForEach(
                                                s =>
                                                {
                                                    this.workCalObjectCache[s.GetCacheKey()] = s;
                                                });
                                        });
                                });
                        });
                });
        }
    }

    /// <summary>
    /// 工作中心实体类
    /// </summary>
    [Serializable]
    public class WorkCenterData : AbstractBaseDataView
    {
        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="dataEntity"></param>
        public WorkCenterData(Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity) : base(dataEntity)
        {
            
            this.Resources = new BaseDataViewCollection<ResourceData>(this);
            
        }


        /// <summary>
        /// 强制类型转换
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <returns></returns>
        public static implicit operator WorkCenterData(Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity)
        {
            return new WorkCenterData(dataEntity);
        }
        /// <summary>
        /// 资源节点集合
        /// </summary>
        public BaseDataViewCollection<ResourceData> Resources { get; private set; }


        /// <summary>
        /// 转换成树节点类型
        /// </summary>
        /// <returns></returns>
        internal override TreeNode ToTreeNodeObject()
        {
            var parentNode = new TreeNode()
            {
                id = new NodeInfo(Enu_CalendarOwnerLayerType.KdWorkcenter, this.Id).FullNodeId,
                parentid = new NodeInfo(this.ParentNodeType, this.Parent.Id).FullNodeId,
                text = string.Format("{0} - {1}", this.Number, this.Name)
            };



            foreach (var item in this.Resources)
            {
                parentNode.children.Add(item.ToTreeNodeObject());
            }


            return parentNode;
        }


        /// <summary>
        /// 父节点类型
        /// </summary>
        public override EnumConst.Enums.Enu_CalendarOwnerLayerType ParentNodeType
        {
            get
            {
                return Enu_CalendarOwnerLayerType.KdDepart;
            }
        }


        /// <summary>
        /// 节点类型
        /// </summary>
        public override EnumConst.Enums.Enu_CalendarOwnerLayerType NodeType
        {
            get { return Enu_CalendarOwnerLayerType.KdWorkcenter; }
        }
    }

    /// <summary>
    /// 基础数据集合对象
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay(@"Count = {Count}")]
    public class BaseDataViewCollection<T> : IEnumerable<T> where T : AbstractBaseDataView
    {
        /// <summary>
        /// 父级
        /// </summary>
        private AbstractBaseDataView parentItem;

        /// <summary>
        /// 构造器
        /// </summary>
        public BaseDataViewCollection()
            : this(null)
        {


        }

        /// <summary>
        /// 内部字典对象
        /// </summary>
        protected Dictionary<long, T> InnerDict = new Dictionary<long, T>();

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="parent"></param>
        public BaseDataViewCollection(AbstractBaseDataView parent)
        {
            // A null parent is allowed; Add then sets Parent to null on each item. The root
            // organization collection is built this way.
            this.parentItem = parent;
            this.InnerDict = new Dictionary<long, T>();
        }


        /// <summary>
        /// 根据Id获取对应的元素
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public T this[Int64 id]
        {
            get
            {
                // A missing id returns null and does not throw; the constraint makes T a reference
                // type, so default(T) is null.
                if (!this.InnerDict.ContainsKey(id))
                {
                    return default(T);
                }


                return this.InnerDict[id];
            }
            // The setter ignores the index and keys the item by its own Id, so this[5] = x stores
            // x under x.Id.
            set { this.Add(value); }
        }


        /// <summary>
        /// 获取当前集合中元素的个数
        /// </summary>
        public Int64 Count
        {
            get { return this.InnerDict.Count; }
        }


        /// <summary>
        /// 添加新的数据
        /// </summary>
        /// <param name="item"></param>
        public void Add(T item)
        {
            // Parent is overwritten before the insert. An item whose Id is already present makes
            // Dictionary.Add throw ArgumentException, yet the item keeps its new Parent.
            item.Parent = this.parentItem;
            this.InnerDict.Add(item.Id, item);
        }


        /// <summary>
        /// 添加一组数据
        /// </summary>
        /// <param name="items"></param>
        public void AddRange(IEnumerable<T> items)
        {
            // Items are added one at a time, so a duplicate Id stops the loop with the earlier
            // items already added.
            foreach (var item in items)
            {
                this.Add(item);
            }
        }


        /// <summary>
        /// 判定指定的对象是否属于当前集合
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Contains(T item)
        {
            // A null item counts as not contained; otherwise membership is tested by Id, not by
            // reference.
            return item == null ? false : this.Contains(item.Id);
        }


        /// <summary>
        /// 判定指定的Id的对象是否属于当前集合
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool Contains(Int64 id)
        {
            return this.InnerDict.ContainsKey(id);
        }


        /// <summary>
        /// 删除一个集合中的对象
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Remove(T item)
        {
            return this.Remove(item.Id);
        }


        /// <summary>
        /// 删除一个集合中的对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool Remove(Int64 id)
        {
            // Removal is by Id only and leaves the removed item's Parent unchanged. It returns
            // false when the id is absent.
            return this.InnerDict.Remove(id);
        }


        #region IEnumerable<T> 成员

        /// <summary>
        /// 获取当前集合的枚举器
        /// </summary>
        /// <returns></returns>
        public IEnumerator<T> GetEnumerator()
        {
            // This enumerates the dictionary's values, so the collection must not change during
            // iteration. ToTreeNodeObject and CacheWorkCalObject visit children in this order.
            return this.InnerDict.Values.GetEnumerator();
        }

        #endregion


        #region IEnumerable 成员

        /// <summary>
        /// 获取集合的枚举器
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.InnerDict.Values.GetEnumerator();
        }

        #endregion
    }
}
