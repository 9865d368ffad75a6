/*
 * Groups menu setting status records by menu level type and then by parent id, so callers can
 * fetch the children of one parent and test whether those children carry a given status. Add puts
 * records with an empty ParentId in a separate flat list and puts all other records into a
 * two-level dictionary whose parts are created on first use. GetMenuSettingStatusList reads from
 * either store depending on the parent id. The two check methods call it and test the returned
 * records, so all reads go through one lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.BusinessEntity.MainConsole
{
    /// <summary>
    /// 菜单应用状态集。（适用于控制台菜单应用）
    /// </summary>
    public class MenuSettingStatusLevelCollection
    {
        #region private
        /// <summary>
        /// 空菜单集。
        /// </summary>
        private List<MenuSettingStatusInfo> _emptyParents;

        /// <summary>
        /// 菜单应用的字典映射关系。
        /// 
        /// 菜单级别类型- 父菜单ID- 菜单集。
        /// </summary>
        private Dictionary<MenuLevelType, Dictionary<string, List<MenuSettingStatusInfo>>> _dict = new Dictionary<MenuLevelType, Dictionary<string, List<MenuSettingStatusInfo>>>();
        #endregion

        /// <summary>
        /// 构造函数。
        /// </summary>
        public MenuSettingStatusLevelCollection()
        {
            _dict = new Dictionary<MenuLevelType, Dictionary<string, List<MenuSettingStatusInfo>>>();
            _emptyParents = new List<MenuSettingStatusInfo>();
        }

        /// <summary>
        /// 添加菜单应用状态信息。
        /// </summary>
        /// <param name="menuSettingStatusInfo"></param>
        public void Add(MenuSettingStatusInfo menuSettingStatusInfo)
        {
            // A record with an empty ParentId, as StringUtils.IsEmpty judges it, never enters the
            // level map, so its MenuLevelType is ignored. It is returned for any level type
            // whenever the query's parent id is empty.
            if (StringUtils.IsEmpty(menuSettingStatusInfo.ParentId))
            {
                _emptyParents.Add(menuSettingStatusInfo);
                return;
            }
            Dictionary<string, List<MenuSettingStatusInfo>> ele;
            if (!_dict.TryGetValue(menuSettingStatusInfo.MenuLevelType, out ele))
            {
                // The inner map compares parent ids with InvariantCultureIgnoreCase, so records
                // under "Abc" and "ABC" go into the same list.
                ele = new Dictionary<string, List<MenuSettingStatusInfo>>(StringComparer.InvariantCultureIgnoreCase);
                _dict.Add(menuSettingStatusInfo.MenuLevelType, ele);
            }
            List<MenuSettingStatusInfo> menuSettingStatusList = new List<MenuSettingStatusInfo>();
            // The first record for a parent id within this level creates that parent's list and
            // registers it.
            if (!ele.TryGetValue(menuSettingStatusInfo.ParentId, out menuSettingStatusList))
            {
                menuSettingStatusList = new List<MenuSettingStatusInfo>();
                ele.Add(menuSettingStatusInfo.ParentId, menuSettingStatusList);
            }
            // Duplicates are not checked, so adding the same record twice stores two entries, and
            // both are tested by the check methods below.
            menuSettingStatusList.Add(menuSettingStatusInfo);
        }
        /// <summary>
        /// 获取在指定级别类型、父菜单下的菜单清单。
        /// </summary>
        /// <param name="menuLevelType"></param>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public List<MenuSettingStatusInfo> GetMenuSettingStatusList(MenuLevelType menuLevelType, string parentId)
        {
            if (StringUtils.IsEmpty(parentId))
            {
                // ToList returns a copy, so a caller can change the result without affecting the
                // stored empty-parent records.
                return _emptyParents.ToList();
            }
            Dictionary<string, List<MenuSettingStatusInfo>> dict;
            // An unknown level type or parent id returns a new empty list, never null, so callers
            // can loop over the result without a null check.
            if (!_dict.TryGetValue(menuLevelType, out dict))
            {
                return new List<MenuSettingStatusInfo>();
            }
            List<MenuSettingStatusInfo> menuSettingStatusList = new List<MenuSettingStatusInfo>();
            if (!dict.TryGetValue(parentId, out menuSettingStatusList))
            {
                return new List<MenuSettingStatusInfo>();
            }
            // This returns the stored list itself, not a copy, so adding to or removing from the
            // result changes what later lookups for this level and parent see.
            return menuSettingStatusList;
        }

        /// <summary>
        /// 判断下级菜单是否都为指定菜单应用状态。
        /// </summary>
        /// <param name="menuLevelType"></param>
        /// <param name="parentId"></param>
        /// <param name="menuSettingStatus"></param>
        /// <returns></returns>
        public bool ChildIsMenuSettingStatus(MenuLevelType menuLevelType, string parentId, MenuSettingStatus menuSettingStatus)
        {
            List<MenuSettingStatusInfo> menuSettingStatusList = GetMenuSettingStatusList(menuLevelType, parentId);
            // 如果未发现，则下级菜单不可能存在指定的菜单，返回False。
            bool result = menuSettingStatusList.Count > 0;
            // Seeding result with Count > 0 makes an empty child set report false. For example,
            // children with statuses A, A, B checked against A give false when the loop reaches B,
            // and A, A give true.
            foreach (var menuSettingStatusInfo in menuSettingStatusList)
            {
                if (menuSettingStatusInfo.SettingStatus != menuSettingStatus)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 下级菜单应用状态都必须为指定值。
        /// </summary>
        /// <param name="menuLevelType"></param>
        /// <param name="parentId"></param>
        /// <param name="menuIds"></param>
        /// <param name="menuSettingStatus"></param>
        /// <returns></returns>
        public bool ChildMenuSettingIsStatus(MenuLevelType menuLevelType, string parentId, List<string> menuIds, MenuSettingStatus menuSettingStatus)
        {
            // Only the listed ids are checked, and other children under the parent are ignored.
            // Each id is matched with StringUtils.EqualsIgnoreCase, and the first match is used.
            // An empty menuIds list returns true even when the parent has no children.
            List<MenuSettingStatusInfo> menuSettingStatusList = GetMenuSettingStatusList(menuLevelType, parentId);
            bool result = true;
            foreach (var menuId in menuIds)
            {
                MenuSettingStatusInfo t = menuSettingStatusList.Where(c => StringUtils.EqualsIgnoreCase(c.Id, menuId)).FirstOrDefault();
                // An id with no record under this parent fails the whole check, the same way a
                // wrong status does.
                if (t == null)
                {
                    result = false;
                    break;
                }
                if (t.SettingStatus != menuSettingStatus)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
    }
}
