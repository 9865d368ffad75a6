/*
 * Holds the permission info of a form's function controls, keyed by control ID ignoring case, and
 * keeps a second index from object type ID to permission item ID to the same info objects. Each
 * add through TryAddItem or AddItem writes both indexes, and the nested dictionaries keep the
 * first info for each key and drop later ones. The second index is not part of the serialized
 * data; it is rebuilt from the values after deserialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 功能控件对应的权限作用对象及权限项字典
    /// </summary>
    [Serializable]
    public class ConsoleDetailPermissionDict : Dictionary<string, ConsoleDetailPermissionInfo>
    {
        /// <summary>
        /// Secondary index for lookup by object type and permission item; it refers to the same
        /// info objects as the main dictionary.
        /// </summary>
        private ConsoleDetailPermissionObjecytDict _cdPermissionObjecytDict;

        public ConsoleDetailPermissionDict()
			: base(StringComparer.OrdinalIgnoreCase)
        {
            _cdPermissionObjecytDict = new ConsoleDetailPermissionObjecytDict();
        }

        /// <summary>
        /// The base dictionary restores only its own entries, so the index starts empty here and is
        /// refilled in OnDeserialization once those entries exist.
        /// </summary>
        protected ConsoleDetailPermissionDict(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _cdPermissionObjecytDict = new ConsoleDetailPermissionObjecytDict();
        }

        public override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);
            // Entries become readable only after base.OnDeserialization, so the index is rebuilt
            // after that call.
            _cdPermissionObjecytDict = new ConsoleDetailPermissionObjecytDict();
            foreach (ConsoleDetailPermissionInfo detailPermissionInfo in this.Values)
            {
                _cdPermissionObjecytDict.TryAddItem(detailPermissionInfo);
            }
        }

        /// <summary>
        /// 追加对象
        /// 返回 追加结果
        /// true   : 追加成功
        /// false  : 追加失败      
        /// </summary>
        public bool TryAddItem(ConsoleDetailPermissionInfo detailPermissionInfo)
        {
            if (detailPermissionInfo == null)
            {
                return false;
            }
            if (StringUtils.IsEmpty(detailPermissionInfo.DetailFuncId))
            {
                return false;
            }
            string strDetailFuncId = detailPermissionInfo.DetailFuncId;
            // Duplicate control IDs, compared ignoring case, are rejected and the existing entry
            // is kept, so "Btn" and "btn" cannot both be stored.
            if (this.ContainsKey(strDetailFuncId))
            {
                return false;
            }

            this.Add(strDetailFuncId, detailPermissionInfo);

            // The index result is ignored. An info with an empty object type ID is stored in the
            // main dictionary but cannot be found by the two-key GetItem. An info whose object
            // type and item pair is already indexed can be reached only by its control ID.
            _cdPermissionObjecytDict.TryAddItem(detailPermissionInfo);

            return true;
        }

        /// <summary>
        /// 添加一个对象，功能控件已存在时忽略，不返回追加结果。
        /// </summary>
        public void AddItem(ConsoleDetailPermissionInfo detailPermissionInfo)
        {
            // Same checks and effects as TryAddItem, without reporting whether the info was
            // stored.
            if (detailPermissionInfo == null)
            {
                return;
            }
            if (StringUtils.IsEmpty(detailPermissionInfo.DetailFuncId))
            {
                return;
            }
            string strDetailFuncId = detailPermissionInfo.DetailFuncId;
            if (this.ContainsKey(strDetailFuncId))
            {
                return;
            }

            this.Add(strDetailFuncId, detailPermissionInfo);

            _cdPermissionObjecytDict.TryAddItem(detailPermissionInfo);

        }

        public bool Contains(ConsoleDetailPermissionInfo detailPermissionInfo)
        {
            if (detailPermissionInfo == null || StringUtils.IsEmpty(detailPermissionInfo.DetailFuncId))
            {
                return false;
            }
            return this.ContainsKey(detailPermissionInfo.DetailFuncId);
        }

        public bool Contains(string strDetailFuncId)
        {
            if (StringUtils.IsEmpty(strDetailFuncId))
            {
                return false;
            }
            return this.ContainsKey(strDetailFuncId);
        }

        public ConsoleDetailPermissionInfo GetItem(string strDetailFuncId)
        {
            if (StringUtils.IsEmpty(strDetailFuncId))
            {
                return null;
            }
            ConsoleDetailPermissionInfo detailPermissionInfo = null;
            if (this.TryGetValue(strDetailFuncId, out detailPermissionInfo))
            {
                return detailPermissionInfo;
            }
            return null;
        }

        /// <summary>
        /// Infos for controls A and then B, both with object type X and item P, are both stored,
        /// but GetItem("X", "P") returns A's info.
        /// </summary>
        public ConsoleDetailPermissionInfo GetItem(string strObjectTypeId, string strPermissionItemId)
        {
            return _cdPermissionObjecytDict.GetItem(strObjectTypeId, strPermissionItemId);
        }

    }

    /// <summary>
    /// 表单功能控件的权限点对应的权限对象信息
    /// </summary>
    [Serializable]
    public class ConsoleDetailPermissionInfo
    {
        /// <summary>
        /// 权限类型ID  表设置的内置权限对象的ID
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        /// 权限项ID
        /// </summary>
        public string PermissionItemId { get; set; }

        /// <summary>
        /// 功能控件的唯一标识
        /// </summary>
        public string DetailFuncId { get; set; }

        public bool IsAuthPassed { get; set; }

    }

    /// <summary>
    /// Inner level of the secondary index, keyed by permission item ID with an invariant-culture
    /// case-insensitive comparison, unlike the ordinal comparison used by the other two
    /// dictionaries.
    /// </summary>
    public class ConsoleDetailPermissionItemDict : Dictionary<string, ConsoleDetailPermissionInfo>
    {
        public ConsoleDetailPermissionItemDict()
			: base(StringComparer.InvariantCultureIgnoreCase)
        {


        }

        /// <summary>
        /// 追加对象
        /// 返回 追加结果
        /// true   : 追加成功
        /// false  : 追加失败      
        /// </summary>
        public bool TryAddItem(ConsoleDetailPermissionInfo detailPermissionInfo)
        {
            if (detailPermissionInfo == null)
            {
                return false;
            }
            if (StringUtils.IsEmpty(detailPermissionInfo.PermissionItemId))
            {
                return false;
            }

            string strPermissionItemId = detailPermissionInfo.PermissionItemId;
            // A second info for the same item ID under one object type is refused, so the first
            // one added wins.
            if (this.ContainsKey(strPermissionItemId))
            {
                return false;
            }

            this.Add(strPermissionItemId, detailPermissionInfo);

            return true;
        }


        public ConsoleDetailPermissionInfo GetItem(string strPermissionItemId)
        {
            if (StringUtils.IsEmpty(strPermissionItemId))
            {
                return null;
            }
            ConsoleDetailPermissionInfo detailPermissionInfo = null;
            if (this.TryGetValue(strPermissionItemId, out detailPermissionInfo))
            {
                return detailPermissionInfo;
            }
            return null;
        }
    }

    /// <summary>
    /// ObjecytTypeId -> PermissinItemid ->PermissionInfo 字典
    /// </summary>
    public class ConsoleDetailPermissionObjecytDict : Dictionary<string, ConsoleDetailPermissionItemDict>
    {

        public ConsoleDetailPermissionObjecytDict()
			: base(StringComparer.OrdinalIgnoreCase)
        {

        }

        /// <summary>
        /// 按 ObjectTypeId 和 PermissionItemId 追加对象
        /// </summary>
        public bool TryAddItem(ConsoleDetailPermissionInfo detailPermissionInfo)
        {
            if (detailPermissionInfo == null)
            {
                return false;
            }

            if (StringUtils.IsEmpty(detailPermissionInfo.ObjectTypeId))
            {
                return false;
            }

            string strObjectTypeId = detailPermissionInfo.ObjectTypeId;
            ConsoleDetailPermissionItemDict userItemIdDict = null;
            // An inner dictionary is created the first time each object type ID is seen.
            if (!this.TryGetValue(strObjectTypeId, out userItemIdDict))
            {
                userItemIdDict = new ConsoleDetailPermissionItemDict();
                this.Add(strObjectTypeId, userItemIdDict);
            }
            // Returns true once the object type is present, even if the inner add refused the info
            // for an empty or duplicate item ID.
            userItemIdDict.TryAddItem(detailPermissionInfo);
            return true;
        }

        /// <summary>
        /// 第一个参数是ObjectTypeId objectTypeId
        /// 第二个参数是 PermissionItemId itemId
        /// 返回 PermissionInfo
        /// </summary>
        public ConsoleDetailPermissionInfo GetItem(string stObjectTypeId, string strPermissionItemId)
        {
            // Either ID empty yields null; an unknown object type or item ID also yields null
            // rather than throwing.
            if (StringUtils.IsEmpty(stObjectTypeId) || StringUtils.IsEmpty(strPermissionItemId))
            {
                return null;
            }

            ConsoleDetailPermissionItemDict userItemDict = null;
            if (!this.TryGetValue(stObjectTypeId, out userItemDict))
            {
                return null;
            }

            ConsoleDetailPermissionInfo detailPermissionInfo = null;
            if (!userItemDict.TryGetValue(strPermissionItemId, out detailPermissionInfo))
            {
                return null;
            }

            return detailPermissionInfo;
        }
    }
}
