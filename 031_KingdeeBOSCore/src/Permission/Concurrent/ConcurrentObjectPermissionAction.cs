/*
 * Holds one object type's operation permissions, split by organisation: a concurrent map from org
 * id to a ConcurrentOrgPermissionAction that keeps that org's actions. The Add overloads create an
 * org entry under a lock on first use and then hand the actions to it. GetPermissionActions walks
 * a snapshot of the org ids and returns one collection for each org that has matching actions. The
 * OrgPermissionActions setter swaps the whole map, so anyone holding the old map stops seeing
 * later additions.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Kingdee.BOS.Core.Permission.Concurrent
{
    /// <summary>
    /// 操作对象权限
    /// 在线程X(例如IIS线程)操作期间X线程不会结束,X线程下面全局变量将永久持有值,结果可能是脏数据
    /// </summary>
    [Serializable]
    public class ConcurrentObjectPermissionAction 
    {
        private ConcurrentDictionaryExtend<long, ConcurrentOrgPermissionAction> _orgPermissionActions;

        /// <summary>
        /// 调用方为了方便操作 set 属性 
        /// </summary>
        public ConcurrentDictionaryExtend<long, ConcurrentOrgPermissionAction> OrgPermissionActions
        {
            get { return _orgPermissionActions; }
            set { _orgPermissionActions = value; }
        }

        /// <summary>
        /// 对象类型标识 
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        ///  构造函数
        /// </summary>
        public ConcurrentObjectPermissionAction()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strObjectTypeId"></param>
        public ConcurrentObjectPermissionAction(string strObjectTypeId)
        {

            // ObjectTypeId is the key under which ConcurrentObjectPermissionActionCollection.Add
            // stores this instance; the parameterless constructor leaves it empty.
            this.ObjectTypeId = strObjectTypeId;
            this._orgPermissionActions = new ConcurrentDictionaryExtend<long, ConcurrentOrgPermissionAction>();
        }

        /// <summary>
        /// 获取对象权限操作集合
        /// </summary>
        /// <param name="permissionType"></param>
        /// <param name="permissionItemId"></param>
        /// <param name="isAllow"></param>
        /// <returns></returns>
        public List<OrgPermissionActionCollection> GetPermissionActions(PermissionType permissionType, string permissionItemId, bool isAllow)
        {
            List<OrgPermissionActionCollection> orgPermissionActions = new List<OrgPermissionActionCollection>();
            // Keys are copied into a list first, so the walk covers a fixed set even if orgs are
            // added or removed meanwhile.
            List<long> orgIdList = _orgPermissionActions.Keys.ToList();
            foreach (long orgId in orgIdList)
            {
                ConcurrentOrgPermissionAction orgPermissionAction = _orgPermissionActions.GetValue(orgId);
                // An org removed after the snapshot comes back null from GetValue and is skipped.
                if (orgPermissionAction == null)
                {
                    continue;
                }
                List<PermissionAction> permissionActions = orgPermissionAction.GetPermissionActions(permissionType, permissionItemId, isAllow);
                // Orgs with no matching actions are left out, so the result is an empty list,
                // never null, when no org matches.
                if (!ListUtils.IsEmpty(permissionActions))
                {
                    OrgPermissionActionCollection actions = new OrgPermissionActionCollection(orgId);
                    actions.AddRange(permissionActions);
                    orgPermissionActions.Add(actions);
                }
            }
            return orgPermissionActions;
        }

        /// <summary>
        /// 添加组织，主要用添加操作权限，表示对这个组织有操作权限
        /// </summary>
        /// <param name="orgId">组织主键</param>
        /// <param name="permissionAction">操作权限</param>
        public void Add(long orgId, PermissionAction permissionAction)
        {
            // Reads without locking first; the lock is taken only when the org is missing.
            ConcurrentOrgPermissionAction orgPermissionAction = _orgPermissionActions.GetValue(orgId);
            if (orgPermissionAction == null)
            {
                lock (this)
                {
                    // Checks again inside the lock because another thread may have created the
                    // entry in the meantime; without this check a second Set would replace that
                    // entry, and actions already added to it would be lost.
                    orgPermissionAction = _orgPermissionActions.GetValue(orgId);
                    if (orgPermissionAction == null)
                    {
                        orgPermissionAction = new ConcurrentOrgPermissionAction(orgId);
                        _orgPermissionActions.Set(orgId, orgPermissionAction);
                    }
                }
            }
            // The action is added outside the lock, so threads contend on this lock only while an
            // org entry is being created.
            orgPermissionAction.Add(permissionAction);
        }

        /// <summary>
        /// 添加组织，主要用添加操作权限，表示对这个组织有操作权限
        /// </summary>
        /// <param name="orgId">组织主键</param>
        /// <param name="permissionActions">操作权限</param>
        public void Add(long orgId, IEnumerable<PermissionAction> permissionActions)
        {
            ConcurrentOrgPermissionAction orgPermissionAction = _orgPermissionActions.GetValue(orgId);
            if (orgPermissionAction == null)
            {
                lock (this)
                {
                    orgPermissionAction = _orgPermissionActions.GetValue(orgId);
                    if (orgPermissionAction == null)
                    {
                        orgPermissionAction = new ConcurrentOrgPermissionAction(orgId);
                        _orgPermissionActions.Set(orgId, orgPermissionAction);
                    }
                }
            }
            // The org entry is created before this check, so Add(orgId, null) still registers the
            // org, and IsExists(orgId) then returns true.
            if (permissionActions == null)
            {
                return;
            }
            foreach (PermissionAction permissionAction in permissionActions)
            {
                orgPermissionAction.Add(permissionAction);
            }
        }

        /// <summary>
        /// 获取组织授权集合
        /// </summary>
        /// <param name="orgId"></param>
        /// <returns></returns>
        public ConcurrentOrgPermissionAction GetOrgPermissionAction(long orgId)
        {
            // Returns null when the org has no entry.
            return _orgPermissionActions.GetValue(orgId);
        }

        /// <summary>
        /// 判断组织是否存在
        /// </summary>
        /// <param name="orgId"></param>
        /// <returns></returns>
        public bool IsExists(long orgId)
        {
            return _orgPermissionActions.ContainsKey(orgId);
        }


        /// <summary>
        /// 获取授权集合列表
        /// </summary>
        /// <returns></returns>
        public List<ConcurrentOrgPermissionAction> GetOrgPermissionActions()
        {
            // Returns a snapshot list; later changes to the map do not show up in it.
            return _orgPermissionActions.Values.ToList();
        }


       
    }
}
