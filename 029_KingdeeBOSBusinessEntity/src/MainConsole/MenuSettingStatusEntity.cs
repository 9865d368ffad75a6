/*
 * Stores per-menu setting entries and answers lookups on them. MenuSettingStatusContainer keeps
 * every added MenuSettingStatusInfo in a flat list for lookups by level type and Id. It also
 * passes each entry to a MenuSettingStatusLevelCollection, which answers the queries about
 * children of a parent menu. Entries enter only through Add, including from the list constructor,
 * so both stores receive the same entries in the same order. MenuSettingStatusInfo ties a menu Id
 * and level type to a setting status, and IsVisible maps onto that status.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.BusinessEntity.MainConsole
{
    /// <summary>
    /// 菜单等级状态容器
    /// </summary>
    public class MenuSettingStatusContainer
    {
        private List<MenuSettingStatusInfo> _items;
        /// <summary>
        /// Receives every entry alongside _items; the child-menu queries are answered from here,
        /// not from the flat list.
        /// </summary>
        private MenuSettingStatusLevelCollection MenuSettingStatusLevelCollection;
        public MenuSettingStatusContainer()
        {
            _items = new List<MenuSettingStatusInfo>();
            this.MenuSettingStatusLevelCollection = new MenuSettingStatusLevelCollection();
        }
        /// <summary>
        /// A null list yields an empty container. Otherwise entries are added in list order through
        /// Add.
        /// </summary>
        public MenuSettingStatusContainer(List<MenuSettingStatusInfo> lst)
            : this()
        {
            if (lst != null)
            {
                foreach (var item in lst)
                {
                    Add(item);
                }
            }
        }

        public List<MenuSettingStatusInfo> GetAllMenuSettingStatusList()
        {
            // Returns a new list, so callers can change it without affecting the container, though
            // the entry objects themselves are shared.
            return _items.ToList();
        }

        /// <summary>
        /// 添加一个菜单的设置情况
        /// </summary>
        /// <param name="menuSettingStatusInfo"></param>
        public void Add(MenuSettingStatusInfo menuSettingStatusInfo)
        {
            _items.Add(menuSettingStatusInfo);
            this.MenuSettingStatusLevelCollection.Add(menuSettingStatusInfo);
        }

        /// <summary>
        /// 菜单等级类型和菜单Id是否存在
        /// </summary>
        /// <param name="menuLevelType"></param>
        /// <param name="menuId"></param>
        /// <returns></returns>
        public bool Exists(MenuLevelType menuLevelType, string menuId)
        {
            // Linear search with a case-sensitive Id match. If duplicates were added, the first
            // matching entry wins.
            var item = _items.FirstOrDefault(c => c.MenuLevelType == menuLevelType && c.Id.Equals(menuId));
            return item != null;
        }

        /// <summary>
        /// 获取菜单等级设置类型和菜单Id获取对应的菜单设置
        /// </summary>
        /// <param name="menuLevelType"></param>
        /// <param name="menuId"></param>
        /// <returns></returns>
        public MenuSettingStatusInfo GetMenuSettingStatus(MenuLevelType menuLevelType, string menuId)
        {
            var item = _items.FirstOrDefault(c => c.MenuLevelType == menuLevelType && c.Id.Equals(menuId));
            return item;
        }

        /// <summary>
        /// 获取菜单等级类型和菜单Id设置等级是否等于当前按钮状态
        /// </summary>
        /// <param name="menuLevelType"></param>
        /// <param name="menuId"></param>
        /// <param name="menuSettingStatus"></param>
        /// <returns></returns>
        public bool MenuSettingIsStatus(MenuLevelType menuLevelType, string menuId, MenuSettingStatus menuSettingStatus)
        {
            var item = _items.FirstOrDefault(c => c.MenuLevelType == menuLevelType && c.Id.Equals(menuId));
            // A missing entry counts as not having the status rather than raising an error.
            if (item == null)
            {
                return false;
            }

            return item.SettingStatus == menuSettingStatus;
        }


        /// <summary>
        /// Matches on Id alone, so when the same Id exists at several level types, the first entry
        /// added is returned.
        /// </summary>
        public MenuSettingStatusInfo GetMenuSettingStatus(string menuId)
        {
            var item = _items.FirstOrDefault(c => c.Id.Equals(menuId));
            return item;
        }

        /// <summary>
        /// 获取菜单等级类型和前一级菜单Id获取前一级菜单下所有子菜单集合
        /// </summary>
        /// <param name="menuLevelType"></param>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public List<MenuSettingStatusInfo> GetChildMenuSettingStatusList(MenuLevelType menuLevelType, string parentId)
        {
            return this.MenuSettingStatusLevelCollection.GetMenuSettingStatusList(menuLevelType, parentId);
        }

        /// <summary>
        /// 菜单等级类型和前一级菜单Id获取前一级菜单下所有子菜单设置等级不等于当前按钮设置等级
        /// </summary>
        /// <param name="menuLevelType"></param>
        /// <param name="parentId"></param>
        /// <param name="menuSettingStatus"></param>
        /// <returns></returns>
        public bool ChildMenuSettingIsStatus(MenuLevelType menuLevelType, string parentId, MenuSettingStatus menuSettingStatus)
        {
            return this.MenuSettingStatusLevelCollection.ChildIsMenuSettingStatus(menuLevelType, parentId, menuSettingStatus);
        }

        /// <summary>
        /// 菜单等级类型和前一级菜单Id获取前一级菜单下所有子菜单设置等级不等于当前按钮设置等级
        /// </summary>
        /// <param name="menuLevelType"></param>
        /// <param name="parentId"></param>
        /// <param name="menuIds"></param>
        /// <param name="menuSettingStatus"></param>
        /// <returns></returns>
        public bool ChildMenuSettingIsStatus(MenuLevelType menuLevelType, string parentId, List<string> menuIds, MenuSettingStatus menuSettingStatus)
        {
            return this.MenuSettingStatusLevelCollection.ChildMenuSettingIsStatus(menuLevelType, parentId, menuIds, menuSettingStatus);
        }
    }

    /// <summary>
    /// 菜单信息
    /// </summary>
    public class MenuSettingStatusInfo
    {
        public const int DEFAULT_SETTING_USERID = -1;
        public string PKId { get; set; }
        /// <summary>
        /// 菜单Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 菜单等级类型
        /// </summary>
        public MenuLevelType MenuLevelType { get; set; }

        /// <summary>
        /// 菜单设置等级，指定人员，指定组织，指定组织，人员，指定组织，组织，人员
        /// </summary>
        public MenuSettingStatus SettingStatus { get; set; }

        public bool IsVisible
        {
            // Only ValidStatus reads as visible; every other status reads as hidden.
            get { return this.SettingStatus == MenuSettingStatus.ValidStatus; }
            set
            {
                // Setting false forces InvaliStatus and setting true forces ValidStatus, so either
                // assignment overwrites any other status value.
                if (!value)
                {
                    this.SettingStatus = MenuSettingStatus.InvaliStatus;
                }
                else
                {
                    this.SettingStatus = MenuSettingStatus.ValidStatus;
                }
            }
        }


        /// <summary>
        /// 上级菜单标识
        /// </summary>
        public string ParentId { get; set; }

        /// <summary>
        /// 判断菜单设置的时候是否相同
        /// </summary>
        /// <param name="menuSettingStatus"></param>
        /// <returns></returns>
        public bool EqualsSetting(MenuSettingStatusInfo menuSettingStatus)
        {
            // Compares only Id and level type, ignoring status and ParentId. The argument and its
            // Id must be non-null, since Equals is called on them.
            return menuSettingStatus.Id.Equals(this.Id) && menuSettingStatus.MenuLevelType == this.MenuLevelType;
        }
    }

}
