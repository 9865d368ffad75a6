/*
 * Indexes ConcurrentObjectPermissionAction instances by object type id in a concurrent dictionary
 * that compares keys ignoring case under the invariant culture. Lookups return null when a type is
 * absent, and GetOrgPermissionActions passes the query on to the matching object's per-org query.
 * Add and Set replace any entry with the same id, Remove and Clear drop entries, and GetList
 * returns a snapshot of the values.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Permission;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Kingdee.BOS.Core.Permission.Concurrent
{
    /// <summary>
    /// 操作对象权限集合
    /// </summary>
    [Serializable]
    public class ConcurrentObjectPermissionActionCollection 
    {

        private ConcurrentStringDictionaryPermission<ConcurrentObjectPermissionAction> _objPermissionActions;

        /// <summary>
        /// 调用方为了方便操作set
        /// </summary>
        public ConcurrentStringDictionaryPermission<ConcurrentObjectPermissionAction> ObjPermissionActions
        {
            get { return _objPermissionActions; }
            set { _objPermissionActions = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ConcurrentObjectPermissionActionCollection()
        {
            _objPermissionActions = new ConcurrentStringDictionaryPermission<ConcurrentObjectPermissionAction>();
        }

        /// <summary>
        /// 获取组织权限操作列表
        /// </summary>
        /// <param name="objectTypeId"></param>
        /// <param name="permissionType"></param>
        /// <param name="permissionItemId"></param>
        /// <param name="isAllow"></param>
        /// <returns></returns>
        public List<OrgPermissionActionCollection> GetOrgPermissionActions(string objectTypeId, PermissionType permissionType, string permissionItemId, bool isAllow)
        {
            // An unknown object type gives null, while a known type with no matching org gives an
            // empty list, so callers can tell the two cases apart.
            ConcurrentObjectPermissionAction objectPermissionAction = _objPermissionActions.GetValue(objectTypeId);
            if (objectPermissionAction == null)
            {
                return null;
            }
            return objectPermissionAction.GetPermissionActions(permissionType, permissionItemId, isAllow);
        }

        /// <summary>
        /// 判断是否存在
        /// </summary>
        /// <param name="strObjectTypeId"></param>
        /// <returns></returns>
        public bool IsExists(string strObjectTypeId)
        {
            return _objPermissionActions.ContainsKey(strObjectTypeId);
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="objectPermissionAction"></param>
        public void Add(ConcurrentObjectPermissionAction objectPermissionAction)
        {
            if (objectPermissionAction == null)
            {
                return;
            }
            // The key is the object's own ObjectTypeId, so adding a second object whose id differs
            // only in letter case replaces the first.
            _objPermissionActions.Set(objectPermissionAction.ObjectTypeId, objectPermissionAction);
        }

        /// <summary>
        /// 获取值
        /// </summary>
        /// <param name="strObjectTypeId"></param>
        /// <returns></returns>
        public ConcurrentObjectPermissionAction GetValue(string strObjectTypeId)
        {
            // Null or empty ids return null without touching the dictionary.
            if (string.IsNullOrEmpty(strObjectTypeId))
            {
                return null;
            }
            return _objPermissionActions.GetValue(strObjectTypeId);
        }

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="strObjectTypeId"></param>
        /// <param name="val"></param>
        public void Set(string strObjectTypeId, ConcurrentObjectPermissionAction val)
        {
            // Unlike Add, the key here is the given id rather than val.ObjectTypeId, and a null
            // val is stored as is.
            _objPermissionActions.Set(strObjectTypeId, val);
        }

        /// <summary>
        /// 移除对象权限
        /// </summary>
        /// <param name="strObjectTypeId"></param>
        public void Remove(string strObjectTypeId)
        {
            if (string.IsNullOrEmpty(strObjectTypeId))
            {
                return;
            }

            ConcurrentObjectPermissionAction action = null;
            // TryRemove returns false for a missing key, so removing an unknown id does nothing;
            // the removed object is discarded.
            _objPermissionActions.TryRemove(strObjectTypeId, out action);
        }

        /// <summary>
        /// 获取集合
        /// </summary>
        /// <returns></returns>
        public List<ConcurrentObjectPermissionAction> GetList()
        {
            // Returns a snapshot of the stored objects at the time of the call.
            return _objPermissionActions.Values.ToList();
        }

        public void Clear()
        {
            _objPermissionActions.Clear();
        }
    }
}
