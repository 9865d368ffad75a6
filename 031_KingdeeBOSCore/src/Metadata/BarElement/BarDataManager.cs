/*
 * Keeps a menu and toolbar structure as a case-insensitive, name-keyed store of bar items plus a
 * list of parent/child links, and builds the item tree from them. Items whose style is tool bar,
 * popup menu, status bar or main menu are also recorded as top-level, in a dictionary and in an
 * ordered list; CreateWebControl walks that list. Between BeginInit and EndInit, the BarItems and
 * BarItemLinks getters hand out staging lists. EndInit replays those lists through AddBarItem
 * first and AddBarItemLink second, because a link can only attach a child once both its ends are
 * in the store. RemoveBarItem moves an item and its descendants into a removed-items dictionary
 * and strips their links.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json.Linq;
using System.Resources;
using System.ComponentModel;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.BarElement
{
    /// <summary>
    /// 菜单数据管理对象。主要为反序列化生成菜单结构服务。
    /// </summary>
    [Serializable]
    [JsonWithInstClassName]
    [DataEntityType]
    public class BarDataManager : ISupportInitialize
    {
        /// <summary>
        /// 保存所有的菜单　internal
        /// </summary>
        private Dictionary<string, BarItem> _allBarItems = new Dictionary<string, BarItem>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 保存所有删除的菜单
        /// </summary>
        private Dictionary<string, BarItem> _removeBarItems = new Dictionary<string, BarItem>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 保存所有一级菜单
        /// </summary>
        private Dictionary<string, BarItem> _topLevelBarItems = new Dictionary<string, BarItem>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Holds the same top-level items as _topLevelBarItems, in the order AddTopBar saw them.
        /// CreateWebControl iterates this list, and RemoveBarItem removes from both collections
        /// together.
        /// </summary>
        private List<BarItem> _listtopBarItems = new List<BarItem>();

        /// <summary>
        /// 主菜单的名称
        /// </summary>
        private string _mainMenuName;

        /// <summary>
        /// 状态栏的名称
        /// </summary>
        private string _statusBarName;

        /// <summary>
        /// True only between BeginInit and EndInit. While it is set, the BarItems and BarItemLinks
        /// getters return staging lists instead of building fresh views.
        /// </summary>
        private bool _isIniting;

        /// <summary>
        /// Staging list for items. It is created on the first BarItems read while _isIniting is set
        /// and is seeded with the items already stored. EndInit passes each entry to AddBarItem and
        /// then sets the list back to null.
        /// </summary>
        private List<BarItem> _serBarItems;

        /// <summary>
        /// Staging list for links. It is filled the same way as _serBarItems but seeded from
        /// _barItemLinks, and EndInit replays it through AddBarItemLink.
        /// </summary>
        private List<BarItemLink> _serBarItemLinks;

        /// <summary>
        /// 菜单与菜单之前的关系
        /// </summary>
        private List<BarItemLink> _barItemLinks = new List<BarItemLink>();

        /// <summary>
        /// Backing field for Id. The getter fills it with a new GUID string on the first read if it
        /// is null or empty.
        /// </summary>
        protected string id;

        /// <summary>
        /// 是否来自运行时（平台UI设计器中为False）。
        /// </summary>
        /// <remarks>当关联菜单项方案时，如果是运行时的菜单数据，则加载的关联菜单需要保持在一个菜单内部。</remarks>
        public bool IsRuntime { get; set; }

        /// <summary>
        /// 菜单编号，未设置时自动生成
        /// </summary>
        [SimpleProperty(true)]
        public virtual string Id
        {
            get
            {
                // The generated GUID is stored, so repeated reads return the same value. Setting
                // Id back to null or empty makes the next read generate a new one.
                this.id = string.IsNullOrEmpty(this.id) ? Guid.NewGuid().ToString() : this.id;
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public BarDataManager()
        {
            // Both constructors default IsRuntime to true. A caller must set it to false
            // explicitly for the designer case.
            this.IsRuntime = true;
        }

        /// <summary>
        /// 菜单生成
        /// </summary>
        /// <param name="menuID">菜单编号</param>
        public BarDataManager(string menuID)
        {
            // A null or empty menuID leaves Id to be generated on its first read.
            this.Id = menuID;
            this.IsRuntime = true;
        }

        /// <summary>    
        /// 获取或设置菜单树结构中包含的所有菜单项    
        /// </summary>  
        [CollectionProperty]
        public List<BarItem> BarItems
        {
            get
            {
                // During initialization, every read returns the same list instance, so entries a
                // caller adds to it pile up until EndInit consumes them.
                if (this._isIniting)
                {
                    if (this._serBarItems == null)
                    {
                        this._serBarItems = new List<BarItem>();

                        // Seeding with the existing items means that EndInit sees them again;
                        // AddBarItem's ContainsValue check skips those instances.
                        foreach (string key in this._allBarItems.Keys)
                        {
                            this._serBarItems.Add(this._allBarItems[key]);
                        }
                    }

                    return this._serBarItems;
                }
                else
                {
                    // Outside initialization, each call builds a new list. Adding to it or
                    // removing from it does not change the manager; AddBarItem and RemoveBarItem
                    // must be used for that.
                    List<BarItem> r = new List<BarItem>();

                    foreach (string key in this._allBarItems.Keys)
                    {

                        r.Add(this._allBarItems[key]);
                    }

                    return r;
                }
            }
            private set
            {
                // Null or empty input leaves the store unchanged rather than clearing it.
                if (ListUtils.IsEmpty(value)) return;

                if (this._allBarItems == null)
                {
                    this._allBarItems = new Dictionary<string, BarItem>(StringComparer.OrdinalIgnoreCase);
                }

                foreach (BarItem item in value)
                {
                    // Items are indexed by Name and overwrite on collision, so a later item whose
                    // name differs only in letter case replaces the earlier one. This path skips
                    // the top-level registration that AddBarItem performs.
                    this._allBarItems[item.Name] = item;
                }
            }
        }

        /// <summary>
        /// 取消孤立节点，重建菜单结构
        /// 
        /// </summary>
        /// <param name="mode">
        ///     1 表示 将没有父菜单/顶级菜单的菜单项 直接去掉
        ///     2 表示 将没有父菜单/顶级菜单的菜单项 挂在顶级菜单栏下（如果有多个顶级菜单栏，则挂在第一个顶级菜单下）
        /// </param>
        /// <returns></returns>
        public int RepaireIsolatedNodes(int mode = 1)
        {
            if (mode < 1 && mode > 2)
                throw new ArgumentOutOfRangeException("mode", ResManager.LoadKDString("必须为1或2", "002022030011902", SubSystemType.BOS));

            // An empty store returns 0 before any link is looked at.
            if (this._allBarItems == null || this._allBarItems.Count == 0)
                return 0;

            // Every key starts out as isolated. A key is then dropped if it is the child of a link
            // whose parent also exists. For example, items A, B and C with the single link A->B
            // leave {A, C} isolated.
            var isolatedBarItemKeyArray = new HashSet<string>(this._allBarItems.Keys);
            // This reads the property, not the field, so during initialization it is the staging
            // list, and any links that mode 2 adds go there.
            var barItemLinks = this.BarItemLinks;
            foreach (var barItemLink in barItemLinks)
            {
                if (this._allBarItems.ContainsKey(barItemLink.BarItemKey) && this._allBarItems.ContainsKey(barItemLink.ParentKey))
                    isolatedBarItemKeyArray.Remove(barItemLink.BarItemKey);
            }
            // An empty set means every item, top-level ones included, has a live parent. The code
            // treats that as a circular reference and throws.
            if (isolatedBarItemKeyArray.Count == 0)
                throw new KDException("####", ResManager.LoadKDString("构造菜单树结构时，可能存在循环引用的情况", "002022030011905", SubSystemType.BOS));

            int del = 0;

            // Mode 1 deletes isolated items that are not ToolBar or MainMenu instances. It deletes
            // them from _allBarItems only, and unlike RemoveBarItem it leaves the link list and
            // the removed-items dictionary as they were.
            if (mode == 1)
            {
                // The loop walks the separate HashSet, so removing entries from _allBarItems
                // inside it does not disturb enumeration.
                foreach (string key in isolatedBarItemKeyArray)
                {
                    if (!(this._allBarItems[key] is ToolBar) && !(this._allBarItems[key] is MainMenu))
                    {
                        this._allBarItems.Remove(key);
                        del++;
                    }
                }
            }
            else if (mode == 2)
            {
                // Mode 2 uses, as the parent, the first isolated ToolBar or MainMenu found in the
                // HashSet's enumeration order. These are type checks, whereas AddBarItem
                // classifies items by Style.
                string parentKey = "";
                foreach (string key in isolatedBarItemKeyArray)
                {
                    if (this._allBarItems[key] is ToolBar || this._allBarItems[key] is MainMenu)
                    {
                        parentKey = this._allBarItems[key].Key;
                        break;
                    }
                }
                // If no isolated tool bar or main menu exists, nothing is reattached and the
                // method returns 0.
                if (!StringUtils.IsEmpty(parentKey))
                {
                    foreach (string key in isolatedBarItemKeyArray)
                    {
                        if (!(this._allBarItems[key] is ToolBar) && !(this._allBarItems[key] is MainMenu))
                        {
                            // Each reattached item gets both a new link record with a fresh GUID
                            // id and an entry in the parent's own child list, and is counted in
                            // del.
                            barItemLinks.Add(new BarItemLink
                            {
                                BarItemKey = key,
                                ParentKey = parentKey,
                                Id = Guid.NewGuid().ToString()
                            });

                            this._allBarItems[parentKey].AppendChildBarItem(this._allBarItems[key]);
                            del++;
                        }
                    }
                }
            }

            // The result is the number of items deleted in mode 1, or reattached in mode 2.
            return del;
        }

        /// <summary>    
        /// 获取或设置菜单树结构中包含的所有菜单关联关系    
        /// </summary>   
        [CollectionProperty]
        public List<BarItemLink> BarItemLinks
        {
            get
            {
                // This follows the same staging pattern as BarItems: during initialization, a copy
                // of the current links is made once and then reused on every read.
                if (this._isIniting)
                {
                    if (this._serBarItemLinks == null)
                    {
                        this._serBarItemLinks = new List<BarItemLink>();

                        foreach (BarItemLink link in this._barItemLinks)
                        {
                            this._serBarItemLinks.Add(link);
                        }
                    }

                    return this._serBarItemLinks;
                }

                // Outside initialization, the live list is returned. Callers that add to it change
                // the manager directly, which RepaireIsolatedNodes relies on.
                return this._barItemLinks;
            }
            private set
            {
                this._barItemLinks = value;
            }
        }

        /// <summary>    
        /// 获取菜单管理对象包含的所有顶级菜单    
        /// </summary>    
        public List<BarItem> TopLevelBarItems
        {
            get { return this._listtopBarItems; }
            private set
            {
                this._listtopBarItems = value;
            }
        }

        /// <summary>
        /// 获取菜单管理容器
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, BarItem> GetAllBarItems()
        {
            // Returns the live dictionary. Edits made through it skip the top-level and link
            // bookkeeping done by AddBarItem and RemoveBarItem.
            return this._allBarItems;
        }

        /// <summary>
        /// 根据菜单名获取菜单项
        /// </summary>
        /// <param name="name">菜单名，对应菜单项的Name</param>
        /// <returns></returns>
        /// <remarks>应保证name的唯一性</remarks>
        public BarItem GetBarItem(string name)
        {
            // Null or empty names return null. Lookups ignore letter case because of the store's
            // comparer.
            if (StringUtils.IsEmpty(name))
                return null;
            if (this._allBarItems.ContainsKey(name))
            {
                return this._allBarItems[name];
            }

            return null;      
        }

        /// <summary>
        /// 获取已删除的菜单管理容器
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, BarItem> GetRemoveBarItems()
        {
            return this._removeBarItems;
        }

        /// <summary>
        /// 设置在菜单管理中已删除的菜单项
        /// </summary>
        /// <param name="removeBarItems"></param>
        public void SetRemoveBarItems(Dictionary<string, BarItem> removeBarItems)
        {
            // Replaces the reference outright, so later removals are written into the caller's
            // dictionary.
            this._removeBarItems = removeBarItems;
        }

        /// <summary>
        /// 菜单管理中添加一个菜单项
        /// </summary>
        /// <param name="barItem">需要添加的菜单项</param>
        public void AddBarItem(BarItem barItem)
        {
            // An instance that is already stored as a value (by BarItem's default equality) is
            // ignored entirely, including its top-level registration. ContainsValue scans every
            // stored value.
            if (this._allBarItems.ContainsValue(barItem))
            {
                return;
            }
            // Only these four container styles become top-level. Other styles are stored and wait
            // for AddBarItemLink to hang them under a parent.
            switch (barItem.Style)
            {
                case EnumBarItemStyle.ToolBar:
                case EnumBarItemStyle.PopupMenu:
                case EnumBarItemStyle.StatusBar:
                case EnumBarItemStyle.MainMenu:
                    this.AddTopBar(barItem);
                    break;
            }
            // A different instance with the same name replaces the stored item. The earlier
            // instance's top-level entries, if any, stay where they were.
            this._allBarItems[barItem.Name] = barItem;
        }

        /// <summary>
        /// Handles a bar item's key change by moving the item to the new key in the store and
        /// rewriting every link that named the old key. If the new key is already taken, it sets
        /// the item's Key back to the old value instead, which refuses the rename. RemoveBarItem
        /// unsubscribes this handler.
        /// </summary>
        private void barItem_KeyChanged(object sender, KeyChangedArgs e)
        {
            BarItem tempBarItem = null;
            this._allBarItems.TryGetValue(e.OldKey, out tempBarItem);

            if (tempBarItem != null)
            {
                if (this._allBarItems.ContainsKey(e.NewKey))
                {
                    tempBarItem.Key = e.OldKey;
                }
                else
                {
                    // The item is removed and then added under the new key. The ContainsKey check
                    // above ensures that Add cannot throw for a duplicate.
                    this._allBarItems.Remove(e.OldKey);
                    this._allBarItems.Add(e.NewKey, tempBarItem);

                    // Link keys are compared ignoring case, which matches the store's comparer; a
                    // link can have both ends rewritten if it points from the item to itself.
                    foreach (var link in this._barItemLinks)
                    {
                        if (StringUtils.EqualsIgnoreCase(link.ParentKey, e.OldKey))
                        {
                            link.ParentKey = e.NewKey;
                        }

                        if (StringUtils.EqualsIgnoreCase(link.BarItemKey, e.OldKey))
                        {
                            link.BarItemKey = e.NewKey;
                        }
                    }
                }
            }
        
        }

        /// <summary>
        /// 获取菜单项的描述集合
        /// </summary>
        /// <returns></returns>
        public JSONArray GetLanguageValue()
        {
            // Builds one JSON object per stored item, holding its dictionary key and the string
            // forms of its Caption and ToolTip.
            JSONArray results = new JSONArray();
            foreach (var item in this._allBarItems)
            {
                JSONObject obj = new JSONObject();
                
                obj.Put("key", item.Key);
                obj.Put("text", item.Value.Caption.ToString());
                obj.Put("tooltip", item.Value.ToolTip.ToString());

                results.Add(obj);
            }

            return results;
        }

        /// <summary>
        /// 增加一个顶层菜单
        /// </summary>
        /// <param name="barItem"></param>
        public void AddTopBar(BarItem barItem)
        {
            // Remembers the most recent main menu and status bar names; a later item of the same
            // style overwrites them.
            switch (barItem.Style)
            {
                case EnumBarItemStyle.MainMenu:
                    this._mainMenuName = barItem.Name;
                    break;
                case EnumBarItemStyle.StatusBar:
                    this._statusBarName = barItem.Name;
                    break;
            }
            // The dictionary overwrites by name, while the list always appends.
            this._topLevelBarItems[barItem.Name] = barItem;
            this._listtopBarItems.Add(barItem);
        }

        /// <summary>
        /// 获取所有顶级菜单
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, BarItem> GetTopLevelBarItems()
        {
            return this._topLevelBarItems;
        }

        /// <summary>
        /// 增加一个菜单的子菜单
        /// </summary>
        /// <param name="barItemLink"></param>
        /// <returns></returns>
        public bool AddBarItemLink(BarItemLink barItemLink)
        {
            // Returns false for an empty store, for a link already present (by BarItemLink
            // equality) or for a missing parent. A missing child, or a child the parent already
            // contains, still returns true but records nothing.
            if (this._allBarItems.Count == 0 || this._barItemLinks.Contains(barItemLink))
            {
                return false;
            }
            BarItem parentBarItem = null;
            if (this._allBarItems.ContainsKey(barItemLink.ParentKey))
            {
                parentBarItem = this._allBarItems[barItemLink.ParentKey];
            }

            if (parentBarItem == null)
            {
                return false;
            }

            // A plain button becomes a sub-item as soon as a link names it as parent, even if the
            // child then turns out to be missing.
            if (EnumBarItemStyle.BarButtonItem == parentBarItem.Style)
            {
                parentBarItem.Style = EnumBarItemStyle.BarSubItem;
            }

            // The child is inserted at index count, which appends it after the existing children.
            // For example, a parent with 3 children places the new one at position 3.
            int count = parentBarItem.GetChildrenCount();

            BarItem childBarItem = null;

            if (this._allBarItems.ContainsKey(barItemLink.BarItemKey))
            {
                childBarItem = this._allBarItems[barItemLink.BarItemKey];
            }
            if (childBarItem != null && !parentBarItem.ContainChild(barItemLink.BarItemKey))
            {
                parentBarItem.AddChildBarItem(count, childBarItem);
                //  让包含这个关系的管理器知道关系是存在的
                this._barItemLinks.Add(barItemLink);
            }
            return true;
        }

        /// <summary>
        /// 克隆菜单管理对象
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // ObjectUtils.CreateCopy produces the copy. Every item in the copy's store then has
            // its Id cleared, while the manager's own Id keeps the copied value.
            BarDataManager barDataManager = ObjectUtils.CreateCopy(this) as BarDataManager;

            foreach (string key in barDataManager._allBarItems.Keys)
            {
                BarItem barItem = barDataManager._allBarItems[key];
                barItem.Id = "";
            }
            return barDataManager;
        }

        /// <summary>
        /// 从菜单管理中删除一个菜单项
        /// </summary>
        /// <param name="barItem">需要删除的菜单项</param>
        public void RemoveBarItem(BarItem barItem)
        {
            if (barItem == null)
            {
                return;
            }
            // Descendants are handled first. Each one is passed to RemoveBarItemLinks with barItem
            // as the parent, recorded as removed (the first entry under a name wins) and dropped
            // from the store.
            List<BarItem> childBarItems = barItem.GetDescendantNodes();

            foreach (BarItem childBarItem in childBarItems)
            {
                this.RemoveBarItemLinks(barItem, childBarItem);
                if (!this._removeBarItems.ContainsKey(childBarItem.Name))
                {
                    this._removeBarItems.Add(childBarItem.Name, childBarItem);
                }
                this._allBarItems.Remove(childBarItem.Name);
            }

            // An item that is not in the store stops here once its descendants are handled. It is
            // neither detached from its parents nor recorded as removed.
            if (!this._allBarItems.ContainsKey(barItem.Name))
            {
                return;
            }

            // Both style groups run the same loop, which unlinks the item from its last parent
            // until GetParent() is empty. The loop ends only if RemoveBarItemLinks shrinks that
            // parent list. Styles not listed keep their parent links.
            switch (barItem.Style)
            {
                case EnumBarItemStyle.ToolBar:
                case EnumBarItemStyle.PopupMenu:
                case EnumBarItemStyle.StatusBar:
                case EnumBarItemStyle.MainMenu:
                case EnumBarItemStyle.BarSplitButton:
                    while (barItem.GetParent().Count > 0)
                    {
                        BarItem item = barItem.GetParent()[barItem.GetParent().Count - 1];
                        this.RemoveBarItemLinks(item, barItem);
                    }
                    break;
                case EnumBarItemStyle.BarButtonItem:
                case EnumBarItemStyle.BarSubItem:
                case EnumBarItemStyle.BarCheckItem:
                case EnumBarItemStyle.BarComboxItem:
                case EnumBarItemStyle.BarTextFieldItem:
                    while (barItem.GetParent().Count > 0)
                    {
                        BarItem item = barItem.GetParent()[barItem.GetParent().Count - 1];
                        this.RemoveBarItemLinks(item, barItem);
                    }
                    break;
            }

            this._allBarItems.Remove(barItem.Name);

            // Unlike the descendants above, the item itself is recorded as removed only when its
            // Id is not null.
            if (barItem.Id != null && !this._removeBarItems.ContainsKey(barItem.Name))
            {
                this._removeBarItems.Add(barItem.Name, barItem);
            }

            // Top-level items are dropped from both the dictionary and the ordered list so that
            // the two stay in step.
            if (this._topLevelBarItems.ContainsKey(barItem.Name))
            {
                this._topLevelBarItems.Remove(barItem.Name);
                this._listtopBarItems.Remove(barItem);
            }

            // After this, renaming the removed item no longer moves it between keys in this
            // manager.
            barItem.KeyChanged -= this.barItem_KeyChanged;
        }

        /// <summary>
        /// 删除两个菜单项之前的关系
        /// </summary>
        /// <param name="parentBarItem"></param>
        /// <param name="childBarItem"></param>
        /// <returns></returns>
        private bool RemoveBarItemLinks(BarItem parentBarItem, BarItem childBarItem)
        {
            // Detaches the child object from the parent, then deletes every link whose ParentKey
            // and BarItemKey match the two items' Key values, ignoring case. The matches are
            // copied with ToList first, because the query reads _barItemLinks lazily and removing
            // entries while enumerating it would throw. The method always returns true.
            parentBarItem.RemoveChildBarItem(childBarItem);
            var barItemLinks =
                from p in this._barItemLinks
                where
                StringUtils.EqualsIgnoreCase(p.ParentKey,parentBarItem.Key) &&
                StringUtils.EqualsIgnoreCase(p.BarItemKey, childBarItem.Key)
                select p;

            List<BarItemLink> data = barItemLinks.ToList<BarItemLink>();
            foreach (var item in data)
            {
                this._barItemLinks.Remove(item);
            }

            return true;
        }

        /// <summary>
        /// 创建web工具条
        /// </summary>
        /// <returns></returns>
        public JSONObject CreateWebControl()
        {
            // Collects the web-control JSON of each top-level item whose IsOrgVisible is true, in
            // insertion order, under an "items" array that sits next to a fixed image path.
            JSONArray items = new JSONArray();
            JSONObject root = new JSONObject();
            root.Put("items", items);
            root.Put("imagepath", "../../images/ToolBar/chs/");

            foreach (var barItem in this._listtopBarItems)
            {
                if (barItem.IsOrgVisible())
                {
                    items.Add(barItem.CreateWebControl());
                }
            }
            // Returns null when no top-level item is visible.
            if (items.Count == 0)
            {
                return null;
            }
            // 只有中间的toolbar没有新建条目,目前资产新生成bos的菜单项之后存在两个空的toolbar占用位置
            if (items.Count > 1 && items[0] == null && items[1] == null)
            {
                return null;
            }
            return root;
        }

        /// <summary>
        /// 开始数据类初始化（SupportInitialize接口需要实现的方法）。
        /// </summary>
        public void BeginInit()
        {
            // Only raises the flag. The staging lists are created lazily, by the first getter
            // reads.
            this._isIniting = true;
        }

        /// <summary>
        /// 完成数据类初始化（SupportInitialize接口需要实现的方法）。
        /// </summary>
        public void EndInit()
        {
            // Items are replayed before links because AddBarItemLink looks up both parent and
            // child in the store.
            if (this._serBarItems != null)
            {
                foreach (BarItem item in this._serBarItems)
                {
                    this.AddBarItem(item);
                }
            }
            // Clearing the staging list makes the getters build fresh results once the flag drops.
            this._serBarItems = null;

            if (this._serBarItemLinks != null)
            {
                foreach (BarItemLink link in this._serBarItemLinks)
                {
                    // Links that were seeded from the existing list are already present and are
                    // skipped.
                    if (!this._barItemLinks.Contains(link))
                    {
                        this.AddBarItemLink(link);
                    }
                }
            }
            this._serBarItemLinks = null;
            // The flag is cleared last. AddBarItem and AddBarItemLink write to the fields
            // directly, so the flag does not affect the replay.
            this._isIniting = false;
        }

    }

    /// <summary>
    /// 菜单排序
    /// </summary>
    public class BarItemComparer : IComparer<BarItem>
    {

        /// <summary>
        /// 菜单排序
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public int Compare(BarItem x, BarItem y)
        {
            // Orders items by Seq in ascending order. Equal Seq values return 0, and because
            // List.Sort is unstable such items may end up in any order.
            if (x.Seq > y.Seq)
            {
                return 1;
            }
            if (x.Seq < y.Seq)
            {
                return -1;
            }
            return 0;
        }
    }
}
