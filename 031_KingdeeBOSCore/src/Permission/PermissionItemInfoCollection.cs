/*
 * Collects permission items in insertion order and keeps a case-insensitive index by item ID;
 * PermissionItemInfo describes one item together with its parent and child links, both by ID and
 * by object. Add fills the list and the index together, while Get reads only the index.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 权限项集合
    /// </summary>    
    [Serializable]
    public class PermissionItemInfoCollection
    {
        /// <summary>
        /// 权限项列表
        /// </summary>
        public List<PermissionItemInfo> PermissionItemNodes
        {
            get;
            set;
        }

        /// <summary>
        /// Lookup by ItemId ignoring case; it knows only items that went through Add, so items
        /// placed by assigning PermissionItemNodes directly are not found by Get.
        /// </summary>
        private Dictionary<string, PermissionItemInfo> _dictPermissionItemInfos
        {
            get;
            set;
        }

        /// <summary>
        /// Both stores start empty, so Add and Get work on a new collection without further setup.
        /// </summary>
        public PermissionItemInfoCollection()
        {
            this.PermissionItemNodes = new List<PermissionItemInfo>();
            this._dictPermissionItemInfos = new Dictionary<string, PermissionItemInfo>(StringComparer.InvariantCultureIgnoreCase);
        }
        public void Add(PermissionItemInfo permissionItemNode)
        {
            if (permissionItemNode == null)
            {
                return;
            }
            // Items with no ID are skipped, and so is any later item whose ID matches an earlier
            // one ignoring case: adding "View" and then "view" keeps only the first, in both the
            // list and the index.
            if (StringUtils.IsEmpty(permissionItemNode.ItemId))
            {
                return;
            }

            if (!_dictPermissionItemInfos.ContainsKey(permissionItemNode.ItemId))
            {
                _dictPermissionItemInfos.Add(permissionItemNode.ItemId, permissionItemNode);
                PermissionItemNodes.Add(permissionItemNode);
            }
        }

        public PermissionItemInfo Get(string itemId)
        {
            // Empty IDs and unknown IDs both give null.
            if (StringUtils.IsEmpty(itemId))
            {
                return null;
            }

            PermissionItemInfo permissionItemInfo;
            if (_dictPermissionItemInfos.TryGetValue(itemId, out permissionItemInfo))
            {
                return permissionItemInfo;
            }
            return null;
        }
    }

    /// <summary>
    /// 权限项对象
    /// </summary>    
    [Serializable]
    public class PermissionItemInfo
    {
        /// <summary>
        /// 权限项ID
        /// </summary>
        public string ItemId
        {
            get;
            set;
        }

        /// <summary>
        /// 权限项名称
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 父权限项ID列表
        /// </summary>
        public List<string> ParentItemIds
        {
            get;
            set;
        }

        /// <summary>
        /// 子权限项ID列表
        /// </summary>
        public List<string> ChildItemIds
        {
            get;
            set;
        }

        /// <summary>
        /// 子权限项列表
        /// </summary>
        public List<PermissionItemInfo> Childs
        {
            get;
            set;
        }

        /// <summary>
        /// 父权限项列表
        /// </summary>
        public List<PermissionItemInfo> ParentItems
        {
            get;
            set;
        }
    }
}
