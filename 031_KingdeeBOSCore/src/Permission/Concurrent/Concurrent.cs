/*
 * Stores permission actions for one organization and for one user. ConcurrentOrgPermissionAction
 * keeps separate function and field collections and routes adds and lookups to one of them by
 * PermissionType. ConcurrentUserPermissionAction holds a user's object-level permission
 * collection, keyed by object type id string, plus the user's organization roles, and passes every
 * query and change on to that object collection. Both classes create their collections in the
 * constructor, and the property setters can replace them.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
namespace Kingdee.BOS.Core.Permission.Concurrent
{
       [Serializable]
    /// <summary>
    /// 用户组织单元权限列表
    /// </summary>
    public class ConcurrentOrgPermissionAction
    {
        /// <summary>
        /// Holds the actions whose PermissionType is Func; Add and the lookups use it for that type
        /// only.
        /// </summary>
        private ConcurrentPermissionActionCollection _funPermissionActions;

        public ConcurrentPermissionActionCollection FunPermissionActions
        {
            get { return _funPermissionActions; }
            set { _funPermissionActions = value; }
        }

        private ConcurrentPermissionActionCollection _fieldPermissionActions;

        public ConcurrentPermissionActionCollection FieldPermissionActions
        {
            get { return _fieldPermissionActions; }
            set { _fieldPermissionActions = value; }
        }


        public  long OrgId { get; set; }

        /// <summary>
        /// Chains to the other constructor with organization id 0, so both collections are still
        /// created.
        /// </summary>
        public ConcurrentOrgPermissionAction() :this(0)
        {
        }

        public ConcurrentOrgPermissionAction(long orgId)
        {
            // Each collection is built with its own PermissionType, matching the branch in Add
            // that fills it.
            _fieldPermissionActions = new ConcurrentPermissionActionCollection(PermissionType.Field);
            _funPermissionActions = new ConcurrentPermissionActionCollection(PermissionType.Func);
            OrgId = orgId;
        }

        /// <summary>
        /// Picks the function or field collection and returns its actions for the given allow or
        /// deny flag, in line with the black and white list rule; any other PermissionType leaves
        /// the list null, so callers must expect null.
        /// </summary>
        public List<PermissionAction> GetPermissionActions(PermissionType permissionType, bool isAllow)
        {
            List<PermissionAction> list = null;
            //新的权限细化到方法、字段，具体权限处理为黑白名单机制
            if (permissionType == PermissionType.Func)
            {
                list = _funPermissionActions.GetPermissionActions(isAllow, true);
            }
            else if (permissionType == PermissionType.Field)
            {
                list = _fieldPermissionActions.GetPermissionActions(isAllow, true);
            }
            return list;
        }

        /// <summary>
        /// Works like the overload above but narrows the lookup to one permission item id; an
        /// unmatched PermissionType again returns null.
        /// </summary>
        public List<PermissionAction> GetPermissionActions(PermissionType permissionType,string permissionItemId, bool isAllow)
        {
            List<PermissionAction> list = null;
            //新的权限细化到方法、字段，具体权限处理为黑白名单机制
            if (permissionType == PermissionType.Func)
            {
                list = _funPermissionActions.GetPermissionActions(permissionItemId, isAllow, true);
            }
            else if (permissionType == PermissionType.Field)
            {
                list = _fieldPermissionActions.GetPermissionActions(permissionItemId, isAllow, true);
            }
            return list;
        }


        /// <summary>
        /// Calls the collection overload that takes only the item id and no isAllow argument; an
        /// unmatched PermissionType returns null.
        /// </summary>
        public List<PermissionAction> GetAllPermissionActions(PermissionType permissionType, string permissionItemId)
        {
            List<PermissionAction> list = null;
            //新的权限细化到方法、字段，具体权限处理为黑白名单机制
            if (permissionType == PermissionType.Func)
            {
                list = _funPermissionActions.GetPermissionActions(permissionItemId);
            }
            else if (permissionType == PermissionType.Field)
            {
                list = _fieldPermissionActions.GetPermissionActions(permissionItemId);
            }
            return list;
        }

        /// <summary>
        /// Sends the action to the collection for its PermissionType; an action of any other type
        /// is dropped without error, and a null action throws when its PermissionType is read.
        /// </summary>
        public void Add(PermissionAction permissionAction)
        {
            if (permissionAction.PermissionType == PermissionType.Func)
            {
                this._funPermissionActions.Add(permissionAction);
            }
            else if (permissionAction.PermissionType == PermissionType.Field)
            {
                this._fieldPermissionActions.Add(permissionAction);
            }
        }

    }

    /// <summary>
    /// 穿过OLE层传输 使用的类型不宜继承继承List泛型
    /// </summary>
    public  class ConcurrentUserPermissionAction
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserId { get; set; }
           /// <summary>
           /// Object-level permission entries, looked up, checked and removed by object type id
           /// string.
           /// </summary>
           private ConcurrentObjectPermissionActionCollection _objPermissionActions;

        public ConcurrentObjectPermissionActionCollection ObjPermissionActions
        {
            get { return _objPermissionActions; }
            set { _objPermissionActions = value; }
        }

        private ConcurrentOrgRoleCollection _orgRoles;
        /// <summary>
        /// 用户组织单元角色列表
        /// </summary>
        public  ConcurrentOrgRoleCollection OrgRoles
        {
            get
            {
                return _orgRoles;
            }
            set { _orgRoles = value; }
        }

        public ConcurrentUserPermissionAction() 
            : this (0L)
        {

        }

        /// <summary>
        /// Creates both collections here so the delegating methods below can be used right after
        /// construction.
        /// </summary>
        public ConcurrentUserPermissionAction(long userId)
        {
            UserId = userId;
            _objPermissionActions = new ConcurrentObjectPermissionActionCollection();
            _orgRoles = new ConcurrentOrgRoleCollection();
        }


        /// <summary>
        /// Passes the request to the object collection, which returns the per-organization action
        /// collections for this object type, permission item and allow flag.
        /// </summary>
        public List<OrgPermissionActionCollection> GetOrgPermissionActions(string objectTypeId,
            PermissionType permissionType,string permissionItemId, bool isAllow)
        {
            return _objPermissionActions.GetOrgPermissionActions(objectTypeId, permissionType,permissionItemId, isAllow);
        }

        /// <summary>
        /// 检查是否存在指定的业务对象权限
        /// </summary>
        public bool IsExists(string strObjectTypeId)
        {
            return _objPermissionActions.IsExists(strObjectTypeId);
        }
        /// <summary>
        /// 添加业务对象权限
        /// </summary>
        public void AddObjectPermissionAction(ConcurrentObjectPermissionAction objectPermissionAction)
        {
            _objPermissionActions.Add(objectPermissionAction);
        }
        /// <summary>
        /// 获取指定业务对象的对象权限列表
        /// </summary>
        public ConcurrentObjectPermissionAction GetObjectPermissionAction(string strObjectTypeId)
        {
            return _objPermissionActions.GetValue(strObjectTypeId);
        }
        /// <summary>
        /// 去掉全部权限
        /// </summary>
        public void ClearPermissionAction()
        {
            // Empties only the object permission entries; OrgRoles and UserId stay unchanged.
            _objPermissionActions.Clear();
        }
        /// <summary>
        /// 去掉指定业务对象的权限
        /// </summary>
        public void ClearObjectPermissionAction(string strObjectTypeId)
        {
            // Removes the entries for one object type id; the other object types are kept.
            _objPermissionActions.Remove(strObjectTypeId);
        }
    }
}
