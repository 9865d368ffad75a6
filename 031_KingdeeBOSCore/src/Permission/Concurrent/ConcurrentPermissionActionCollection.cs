/*
 * Groups the actions of one permission type by permission item id, in a case-insensitive
 * concurrent dictionary of lists keyed by each action's InvName. Add appends under a lock on this
 * instance and creates an item's list on first use. The GetPermissionActions overloads either
 * return one item's stored list as is or build a new list filtered by the Allow or NotAllow
 * setting, for one item or for all items.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission.Concurrent
{
    /// <summary>
    /// 操作权限集合
    /// </summary>
    [Serializable]
    public class ConcurrentPermissionActionCollection
    {
        private ConcurrentStringDictionaryPermission<List<PermissionAction>> _perssionActionItems;

        /// <summary>
        /// 权限类型
        /// </summary>
        public PermissionType PermissionType { get; set; }

        /// <summary>
        ///调用方为了方便操作set
        /// </summary>
        public ConcurrentStringDictionaryPermission<List<PermissionAction>> PerssionActionItems
        {
            get { return _perssionActionItems; }
            set { _perssionActionItems = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="permissionType"></param>
        public ConcurrentPermissionActionCollection(PermissionType permissionType)
        {
            this.PermissionType = permissionType;
            _perssionActionItems = new ConcurrentStringDictionaryPermission<List<PermissionAction>>();
        }


        /// <summary>
        /// 获取操作权限
        /// </summary>
        /// <param name="permissionItemId"></param>
        /// <returns></returns>
        public List<PermissionAction> GetPermissionActions(string permissionItemId)
        {
            // Ids that StringUtils.IsEmpty rejects return null before the lookup.
            if (StringUtils.IsEmpty(permissionItemId))
            {
                return null;
            }
            List<PermissionAction> actions = null;
            if (_perssionActionItems.TryGetValue(permissionItemId, out actions))
            {
                // Returns the stored list itself, not a copy, so changes made by the caller show
                // up in this collection.
                return actions;
            }
            return null;
        }
        /// <summary>
        /// 获取操作操作
        /// </summary>
        /// <param name="permissionItemId"></param>
        /// <param name="isAllow"></param>
        /// <returns></returns>
        public List<PermissionAction> GetPermissionActions(string permissionItemId, bool isAllow)
        {
            if (StringUtils.IsEmpty(permissionItemId))
            {
                return null;
            }
            List<PermissionAction> actions = null;
            //如果操作项没有值，返回空
            if (_perssionActionItems.TryGetValue(permissionItemId, out actions))
            {
                List<PermissionAction> filteredPermissionActions = new List<PermissionAction>();
                // isAllow true keeps only Allow settings and false keeps only NotAllow; for
                // example, [Allow, NotAllow, Allow] with isAllow false gives [NotAllow].
                foreach (PermissionAction permissionAction in actions)
                {
                    //如果要取允许操作，不允许的得过滤掉，如果要取不允许操作，允许的也要过滤掉。
                    if (isAllow && permissionAction.Setting != PermissionActionType.Allow)
                    {
                        continue;
                    }
                    if (!isAllow && permissionAction.Setting != PermissionActionType.NotAllow)
                    {
                        continue;
                    }
                    filteredPermissionActions.Add(permissionAction);
                }
                // A known item with no match gives an empty list, while an unknown item gives
                // null.
                return filteredPermissionActions;
            }
            return null;
        }

        /// <summary>
        /// Applies the same filter as the per-item overload to every item; the result is never null
        /// and is empty when nothing matches.
        /// </summary>
        public List<PermissionAction> GetPermissionActions(bool isAllow)
        {
            List<PermissionAction> filteredPermissionActions = new List<PermissionAction>();
            // Keys is a point-in-time copy, so items removed since then fail TryGetValue and are
            // skipped.
            var permissionItemIds = this.PerssionActionItems.Keys;
            foreach (var permissionItemId in permissionItemIds)
            {
                List<PermissionAction> actions = null;
                if (_perssionActionItems.TryGetValue(permissionItemId, out actions) && !ListUtils.IsEmpty(actions))
                {
                    foreach (PermissionAction permissionAction in actions)
                    {
                        //如果要取允许操作，不允许的得过滤掉，如果要取不允许操作，允许的也要过滤掉。
                        if (isAllow && permissionAction.Setting != PermissionActionType.Allow)
                        {
                            continue;
                        }
                        if (!isAllow && permissionAction.Setting != PermissionActionType.NotAllow)
                        {
                            continue;
                        }
                        filteredPermissionActions.Add(permissionAction);
                    }
                }
            }
            return filteredPermissionActions;
        }
        /// <summary>
        /// 获取操作权限
        /// </summary>
        /// <param name="permissionItemId"></param>
        /// <param name="isAllow"></param>
        /// <param name="isDeny"></param>
        /// <returns></returns>
        public List<PermissionAction> GetPermissionActions(string permissionItemId, bool isAllow, bool isDeny)
        {
            if (StringUtils.IsEmpty(permissionItemId))
            {
                return null;
            }
            List<PermissionAction> actions = null;
            //如果操作项没有值，返回空
            if (_perssionActionItems.TryGetValue(permissionItemId, out actions))
            {
                List<PermissionAction> filteredPermissionActions = new List<PermissionAction>();
                foreach (PermissionAction permissionAction in actions)
                {

                    // With isAllow true only Allow settings pass, whatever isDeny is; with isAllow
                    // false, isDeny true keeps every setting except Allow and isDeny false keeps
                    // only NotAllow.
                    if (!isAllow || permissionAction.Setting == PermissionActionType.Allow)
                    {
                        if (isAllow || (isDeny && permissionAction.Setting != PermissionActionType.Allow) ||
                            (!isDeny && permissionAction.Setting == PermissionActionType.NotAllow))
                        {
                            filteredPermissionActions.Add(permissionAction);
                        }

                    }
                }
                return filteredPermissionActions;
            }
            // An unknown item returns null; a known item with no match returns an empty list.
            return null;
        }

        /// <summary>
        /// 获取操作权限
        /// </summary>
        /// <param name="isAllow"></param>
        /// <param name="isDeny"></param>
        /// <returns></returns>
        public List<PermissionAction> GetPermissionActions(bool isAllow, bool isDeny)
        {
            // All-items version of the isAllow/isDeny filter above; it never returns null.
            List<PermissionAction> filteredPermissionActions = new List<PermissionAction>();
            var permissionItemIds = this.PerssionActionItems.Keys;
            foreach (var permissionItemId in permissionItemIds)
            {
                List<PermissionAction> actions = null;
                if (_perssionActionItems.TryGetValue(permissionItemId, out actions) && !ListUtils.IsEmpty(actions))
                {
                    foreach (PermissionAction permissionAction in actions)
                    {
                        if (!isAllow || permissionAction.Setting == PermissionActionType.Allow)
                        {
                            if (isAllow || (isDeny && permissionAction.Setting != PermissionActionType.Allow) ||
                                (!isDeny && permissionAction.Setting == PermissionActionType.NotAllow))
                            {
                                filteredPermissionActions.Add(permissionAction);
                            }

                        }
                    }
                }
            }
            return filteredPermissionActions;
        }

        /// <summary>
        /// 添加操作权限
        /// </summary>
        /// <param name="permissionAction"></param>
        public void Add(PermissionAction permissionAction)
        {
            // Null actions are ignored.
            if (permissionAction == null)
            {
                return;
            }
            // The lock makes checking for an item's list, creating it and appending one step, so
            // two first adds for the same InvName end up in one list.
            lock (this)
            {
                List<PermissionAction> actions = null;
                //如果操作项没有值，新建一个LIST添加到集合中，如果操作项不为空，把操作权限添加到LIST中
                if (!_perssionActionItems.TryGetValue(permissionAction.InvName, out actions))
                {
                    actions = new List<PermissionAction>();
                    _perssionActionItems.Set(permissionAction.InvName, actions);
                }
                actions.Add(permissionAction);
            }
        }
    }
}
