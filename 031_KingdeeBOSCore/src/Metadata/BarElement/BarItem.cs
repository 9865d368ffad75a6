/*
 * Models one toolbar or menu entry in form metadata: its display settings, the business services
 * it triggers, and its place in a tree of bar items. Children are held twice, in an ordered list
 * and in a map keyed by Name with case-insensitive lookup. Each item also keeps a list of every
 * parent it was attached to, so one item can sit under several parents. Visibility and enabled
 * state are integer bit masks, tested against the constants at the end either per form operation
 * status or per list type. CreateWebControl builds the base JSON that subclasses extend, and
 * AddItemToParent nests child JSON under an "items" array.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.ThreadVarialbe;
using static Kingdee.BOS.Core.Enums.BOSEnums;

namespace Kingdee.BOS.Core.Metadata.BarElement
{
    /// <summary>
    /// 菜单项概念模型
    /// 格式说明：-表示分割条，&表示热键，*表示弹出子菜单项
    /// 象征性说明：
    /// '-'则表示该菜单项为分割线
    /// '&'后面紧跟的字母表示该菜单项快捷键(一个菜单项同一时刻只能有一个快捷键)
    /// '*'后接的文本表示该菜单
    /// </summary>
    [Serializable]
    public class BarItem : Appearance
    {
        /// <summary>
        /// Delegates with an empty key, so every default set in the keyed constructor applies here
        /// too.
        /// </summary>
        public BarItem()
            : this("")
        {

        }

        /// <summary>
        /// Ordered children in insertion order, as seen by GetChildren, GetChildIndex and
        /// GetDescendantNodes; _dctChildren mirrors this list by Name, and _parents holds each item
        /// this one was attached under.
        /// </summary>
        private List<BarItem> _children = new List<BarItem>();
        //<name,BarItem>的映射
        private Dictionary<string, BarItem> _dctChildren = new Dictionary<string, BarItem>(StringComparer.OrdinalIgnoreCase);
        //父节点列表
        private List<BarItem> _parents = new List<BarItem>();

        public BarItem(string key)
            : base(key)
        {
            // -1 has every bit set, so each mask test in IsVisible succeeds until bits are
            // cleared; for example -1 & 0x004 equals 0x004.
            this.Visible = -1; //默认可见
            // Same all-bits rule; for example Enabled = 3 (VIEW | NEW) makes IsEnable false for
            // EDIT, because 3 & 4 is 0.
            this.Enabled = -1; //默认所有操作状态下可用
            this.ToolTip = new LocaleValue();
            this.Description = new LocaleValue();
            // An empty shortcut means the base CreateWebControl leaves out the "shortcut" entry.
            this.Shortcut = "";

            // ClickActions starts as an empty list, not null.
            this.ClickActions = new List<FormBusinessService>();
        }

        /// <summary>
        /// bar项的顶端
        /// </summary>
        [ControlProperty(false)]
        public override LocaleValue Top
        {
            // The Top, Left, Width and Height overrides only switch the ControlProperty attribute
            // to false; get and set pass straight to the base.
            get
            {
                return base.Top;
            }
            set
            {
                base.Top = value;
            }
        }

        /// <summary>
        /// bar项的左边
        /// </summary>
        [ControlProperty(false)]
        public override LocaleValue Left
        {
            get
            {
                return base.Left;
            }
            set
            {
                base.Left = value;
            }
        }

        /// <summary>
        /// bar项的宽度
        /// </summary>
        [ControlProperty(false)]
        public override LocaleValue Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        /// <summary>
        /// bar项的高度
        /// </summary>
        [ControlProperty(false)]
        public override LocaleValue Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        /// <summary>
        /// 控件的名称，一律映射到Key对应的属性
        /// 所有barItem的名称必须是唯一的，子菜单相当于树的根节点
        /// </summary>
        public virtual string Name
        {
            // Name and Key are one value. The children map is keyed by the Name a child had when
            // it was added, so renaming a child later leaves its old key in the parent's map.
            get
            {
                return this.Key;
            }
            set
            {
                this.Key = value;
            }
        }

        /// <summary>
        /// 按钮的背景图片 如果为分割线，则文件名为line
        /// </summary>
        [SimpleProperty]
        public string ImageKey { get; set; }

        /// <summary>
        /// 菜单快捷键，可以为空，建议使用&实现热键，此属性用于API加载设置绑定系统功能使用
        /// </summary>
        [SimpleProperty]
        public string Shortcut { get; set; }

        /// <summary>
        /// 该菜单项在一定状态是否可用，可用则显示，否则不显示
        /// 组合方式 |
        /// </summary>
        [System.ComponentModel.DefaultValue(-1)]
        [SimpleProperty()]
        public int Enabled { get; set; }

        /// <summary>
        /// 该菜单项在一定状态是否可见，可见则显示，否则不显示
        /// 组合方式 |
        /// </summary>
        [System.ComponentModel.DefaultValue(-1)]
        [SimpleProperty()]
        public int Visible { get; set; }

        /// <summary>
        /// 是否选中 0-不选中，1-选中
        /// </summary>
        [SimpleProperty]
        public int Checked { get; set; }

        /// <summary>
        /// 该菜单项是否容许隔一条竖线显示
        /// </summary>
        [SimpleProperty]
        public bool IsBeginGroup { get; set; }

        [SimpleProperty]
        [ControlProperty()]
        public int Seq { get; set; }

        [SimpleProperty(false)]
        public LocaleValue ToolTip { get; set; }

        /// <summary>
        /// Under the ShouldSerialize naming convention this returns false when ListUtils.IsEmpty
        /// finds the tooltip empty, so a blank tooltip is not written out.
        /// </summary>
        private bool ShouldSerializeToolTip()
        {
            if (ListUtils.IsEmpty(this.ToolTip))
                return false;

            return true;
        }

        /// <summary>
        /// Builds an empty LocaleValue tagged with the current culture's LCID.
        /// </summary>
        private LocaleValue GetDefaultValueToolTip()
        {
            return new LocaleValue("", System.Globalization.CultureInfo.CurrentCulture.LCID);
        }

        /// <summary>
        /// 详细描述
        /// </summary>
        [ControlProperty()]
        [SimpleProperty(false)]
        public LocaleValue Description { get; set; }

        private bool ShouldSerializeDescription()
        {
            if (ListUtils.IsEmpty(this.Description))
                return false;

            return true;
        }

        /// <summary>
        /// 显示标题的位置（上、下、左、右）
        /// </summary>
        [SimpleProperty()]
        public int TitlePosition { get; set; }

        /// <summary>
        /// 是否显示标题
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [SimpleProperty()]
        public bool IsShowTitle { get; set; }

        /// <summary>
        /// 点击按钮是否提交数据检查  false---点击执行插件属性 不提交数据检查 true---点击执行插件属性 提交数据
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [SimpleProperty()]
        public bool CommitValidation { get; set; }
        /// <summary>
        /// Bar样式
        /// </summary>
        [ControlProperty()]
        public EnumBarItemStyle Style { get; set; }

        /// <summary>
        /// 边框宽度
        /// </summary>
        [SimpleProperty()]
        public string BorderWidth { get; set; }

        /// <summary>
        /// 是否显示进度条
        /// </summary>
        [SimpleProperty()]
        public bool ShowProcessBar { get; set; }

        /// <summary>
        /// 进度条提示信息
        /// </summary>
        [SimpleProperty(false)]
        public LocaleValue ProcessBarMsg { get; set; }

        /// <summary>
        /// Same rule as ShouldSerializeToolTip, applied to ProcessBarMsg.
        /// </summary>
        private bool ShouldSerializeProcessBarMsg()
        {
            if (ListUtils.IsEmpty(this.ProcessBarMsg))
                return false;

            return true;
        }

        private LocaleValue GetDefaultValueProcessBarMsg()
        {
            return new LocaleValue("", System.Globalization.CultureInfo.CurrentCulture.LCID);
        }

        /// <summary>
        /// 点击菜单项要调用的业务服务列表,一个菜单项可绑定多个操作
        /// </summary>
        [CollectionProperty(typeof(FormBusinessService))]
        public List<FormBusinessService> ClickActions { get; set; }

        /// <summary>
        /// 新加操作ID属性,实际上是功能名称和操作的名称对应的Id(后面修改为10000000+序列号的格式)
        /// </summary>
        public long OperationId { get; set; }
        #region Control Method

        /// <summary>
        /// 创建Web控件
        /// </summary>
        /// <returns>WEB时生成的JSON对象</returns>
        public virtual JSONObject CreateWebControl()
        {
            // Holds only the keys common to all bar items; BarSplitButtonItem calls this first and
            // then adds its own keys.
            JSONObject xMenuItem = new JSONObject();

            if (!StringUtils.IsEmpty(this.Shortcut))
            {
                xMenuItem.Put("shortcut", this.Shortcut);
            }

            // "showicon" comes from the global KDConfiguration setting compared with true, so it
            // does not depend on this item.
            xMenuItem.Put("showicon", KDConfiguration.Current.IsShowBarIcon == true);

            return xMenuItem;
        }

        /// <summary>
        /// 控件类型
        /// </summary>
        public override int BusinessServiceType
        {
            get { return Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.TYPE_BARITEM; }
        }

        /// <summary>
        /// 获取热键字符
        /// </summary>
        /// <returns>菜单项热键字符</returns>
        /// <remarks>
        /// 格式示例："&I.地市订购入库"取'i'
        /// </remarks>
        public Char GetMnemonicKey()
        {
            // Returns a blank when there is no caption or no "(&" marker.
            char chMnem = ' ';// 默认为 '   '
            if (this.Caption == null)
                return chMnem;
            // 标识字符是否存在           

            int nStart = this.Caption.ToString().IndexOf("(&");
            // "> 0" requires at least one character before "(&", so a caption that starts with
            // "(&" keeps the blank. For "Save(&s)" nStart is 4, the character at 6 is 's', and
            // subtracting 32 gives 'S'.
            if (nStart > 0)
            {
                // 检查是否为'&'的下一个字符
                char cTmp = StringUtils.CharAt(this.Caption.ToString(), nStart + 2);

                // cTmp为小写，转换为大写
                if ((cTmp >= 'a') && (cTmp <= 'z'))
                    cTmp -= (char)32;

                chMnem = cTmp;
            }

            return chMnem;
        }
        /// <summary>
        /// Uses the name map, so the match ignores case and needs no scan of _children.
        /// </summary>
        public bool ContainChild(string barItemName)
        {
            //使用name查找
            BarItem item;
            return _dctChildren.TryGetValue(barItemName, out item);
        }

        /// <summary>
        /// List.Insert throws for an index outside 0..Count. The map's Add throws ArgumentException
        /// when a child with the same name, ignoring case, is already present. The child then
        /// records this item as a parent.
        /// </summary>
        public void AddChildBarItem(int index, BarItem childItem)
        {
            _children.Insert(index, childItem);
            _dctChildren.Add(childItem.Name, childItem);
            childItem.SetParent(this);
        }

        /// <summary>
        /// Same steps as AddChildBarItem, but the child goes at the end of the list.
        /// </summary>
        public void AppendChildBarItem(BarItem childItem)
        {
            _children.Add(childItem);
            _dctChildren.Add(childItem.Name, childItem);
            childItem.SetParent(this);
        }

        /// <summary>
        /// 移除子节点
        /// </summary>
        /// <param name="childItem">子节点</param>
        public void RemoveChildBarItem(BarItem childItem)
        {
            // The list removal is by reference and the map removal is by the child's current Name.
            _children.Remove(childItem);
            // Afterwards this item is taken out of the child's own parent list, so ContainParent
            // on the child stops reporting it.
            _dctChildren.Remove(childItem.Name);
            //从子节点中去掉自己
            if (childItem.GetParent() != null)
                childItem.GetParent().Remove(this);
        }

        /// <summary>
        /// 是否包含了parentName的父节点
        /// </summary>
        public bool ContainParent(string barItemName)
        {
            // Linear scan of the parents, comparing names without regard to case.
            bool ret = false;

            foreach (BarItem parent in _parents)
            {
                if (StringUtils.EqualsIgnoreCase(parent.Name, barItemName))
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// 添加父节点
        /// </summary>
        /// <param name="parent">父节点</param>
        public void SetParent(BarItem parent)
        {
            // Parents are deduplicated by name, so attaching to the same parent twice, or to two
            // parents with the same name, keeps one entry.
            if (!this.ContainParent(parent.Name))
                _parents.Add(parent);
        }

        /// <summary>
        /// 子节点个数
        /// </summary>
        public int GetChildrenCount()
        {
            return _children.Count;
        }

        /// <summary>
        /// 获取全部子节点，用于遍历
        /// </summary>
        public List<BarItem> GetChildren()
        {
            // Returns the live list rather than a copy; editing it directly skips the name map and
            // parent links, which is why CreateChildMenu sorts a copy.
            return _children;
        }

        /// <summary>
        /// 获取当前菜单所有级联的子菜单
        /// </summary>
        public List<BarItem> GetDescendantNodes()
        {
            // Collects descendants depth first: each child is added, then its own descendants,
            // before the next sibling. For A with children B (which has child C) and D, the result
            // is B, C, D. An item reachable by two paths appears once for each path.
            List<BarItem> allNodes = new List<BarItem>();
            getChilden(ref allNodes, this);
            return allNodes;
        }

        private void getChilden(ref List<BarItem> allNodes, BarItem current, int depth = 0)
        {
            foreach (BarItem node in current._children)
            {
                allNodes.Add(node);
                if (node._children.Count > 0)
                {
                    int currDepth = depth;
                    // C# does not allow a ref parameter to be captured by a lambda, so the
                    // reference is copied to a local; it points to the same list, so nodes added
                    // inside the lambda still land in allNodes. The depth and a limit of 50 are
                    // handed to RecursionLimitUtils.Run with the recursive call.
                    var allNodesTmp = allNodes;
                    // 因后续迭代过程会修改depth值，会出现越界情况，增加保护措施
                    RecursionLimitUtils.Run(ref currDepth, 50, () => { getChilden(ref allNodesTmp, node, currDepth); });
                }
            }
        }

        /// <summary>
        /// 父节点
        /// </summary>
        public List<BarItem> GetParent()
        {
            // Returns the live parent list, which RemoveChildBarItem edits directly.
            return _parents;
        }

        /// <summary>
        /// 得到子节点的传入位置的下标
        /// 从1开始计算，如果没有，则返回-1
        /// </summary>
        /// <param name="barItemName">子节点名称</param>
        public int GetChildIndex(string barItemName)
        {
            // Positions are 1-based: the first child gives 1 and a missing name gives -1. The loop
            // does not stop at a match, so the last matching child sets the result.
            int ret = -1;

            int index = 0;
            foreach (BarItem item in _children)
            {
                if (StringUtils.EqualsIgnoreCase(item.Name, barItemName))
                {
                    ret = index + 1;
                }

                index++;
            }

            return ret;
        }

        /// <summary>
        /// 父节点列表
        /// </summary>
        public BarItem GetParent(String parentItemName)
        {
            // Returns the first parent whose name matches without regard to case, or null when
            // none does.
            BarItem ret = null;

            foreach (BarItem item in _parents)
            {
                if (StringUtils.EqualsIgnoreCase(item.Name, parentItemName))
                {
                    ret = item;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Creates the "items" array on first use, so repeated calls append to one array in call
        /// order.
        /// </summary>
        protected void AddItemToParent(JSONObject parent, object item)
        {
            JSONArray arrayItems = parent.Get("items") as JSONArray;
            if (arrayItems == null)
            {
                arrayItems = new JSONArray();
                parent.Put("items", arrayItems);
            }
            arrayItems.Add(item);
        }
        /// <summary>
        /// VIEW, ADDNEW and EDIT map to bits 0x001, 0x002 and 0x004 of Visible, and any other
        /// status counts as visible. For Visible = 5 (0x001 | 0x004), VIEW and EDIT are visible but
        /// ADDNEW is not.
        /// </summary>
        public virtual bool IsVisible(OperationStatus operationStatus)
        {
            if (operationStatus == OperationStatus.VIEW)
            {
                return this.IsViewVisible();
            }
            else
            {
                if (operationStatus == OperationStatus.ADDNEW)
                {
                    return this.IsNewVisible();
                }
                else
                {
                    if (operationStatus == OperationStatus.EDIT)
                    {
                        return this.IsEditVisible();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// These list masks reuse the same low bits as the operation masks, so 0x001 means
        /// VIEW-visible in one overload and List-visible in this one. BaseList and SelBill share
        /// one bit, and other list types return true.
        /// </summary>
        public virtual bool IsVisible(Enu_ListType listType)
        {
            switch (listType)
            {
                case Enu_ListType.List:
                    return (this.Visible & MENUVISIBLE_LIST) == MENUVISIBLE_LIST;
                case Enu_ListType.BaseList:
                case Enu_ListType.SelBill:
                    return (this.Visible & MENUVISIBLE_SElBILL) == MENUVISIBLE_SElBILL;
                case Enu_ListType.TrackBill:
                    return (this.Visible & MENUVISIBLE_TRACKBILL) == MENUVISIBLE_TRACKBILL;
                default:
                    return true;
            }
        }

        /// <summary>
        /// 当前菜单项是否应该按组织可见
        /// </summary>
        public bool IsOrgVisible()
        {
            // With no MenuItemThreadVariable on the current thread the item counts as visible;
            // otherwise IsMultiOrg decides whether the multi-org or the single-org check applies.
            MenuItemThreadVariable v = ThreadVariable.GetThreadVariableInstance().GetValue() as MenuItemThreadVariable;
            if (v == null)
                return true;

            if (v.IsMultiOrg)
            {
                //当前组织是多组织，判断多组织可见，来确定是否可见
                if (!this.IsMultiOrgVisible())
                    return false;
            }
            else
            {
                //当前组织是单组织，判断单组织可见，来确定是否可见
                if (!this.IsSingleOrgVisible())
                    return false;
            }

            return true;
        }

        private bool IsViewVisible()
        {
            return (this.Visible & MENUVISIBLE_VIEW) == MENUVISIBLE_VIEW;
        }

        private bool IsNewVisible()
        {
            return (this.Visible & MENUVISIBLE_NEW) == MENUVISIBLE_NEW;
        }

        private bool IsEditVisible()
        {
            return (this.Visible & MENUVISIBLE_EDIT) == MENUVISIBLE_EDIT;
        }

        /// <summary>
        /// Same mapping as IsVisible(OperationStatus), tested against Enabled; statuses other than
        /// the three return true.
        /// </summary>
        public virtual bool IsEnable(OperationStatus operationStatus)
        {
            if (operationStatus == OperationStatus.VIEW)
            {
                return this.IsViewEnable();
            }
            else
            {
                if (operationStatus == OperationStatus.ADDNEW)
                {
                    return this.IsNewEnable();
                }
                else
                {
                    if (operationStatus == OperationStatus.EDIT)
                    {
                        return this.IsEditEnable();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same grouping as IsVisible(Enu_ListType), tested against Enabled.
        /// </summary>
        public virtual bool IsEnable(Enu_ListType listType)
        {
            switch (listType)
            {
                case Enu_ListType.List:
                    return (this.Enabled & MENUENABLE_LIST) == MENUENABLE_LIST;
                case Enu_ListType.BaseList:
                case Enu_ListType.SelBill:
                    return (this.Enabled & MENUENABLE_SElBILL) == MENUENABLE_SElBILL;
                case Enu_ListType.TrackBill:
                    return (this.Enabled & MENUENABLE_TRACKBILL) == MENUENABLE_TRACKBILL;
                default:
                    return true;
            }
        }

        private bool IsViewEnable()
        {
            return (this.Enabled & MENUENABLE_VIEW) == MENUENABLE_VIEW;
        }

        private bool IsNewEnable()
        {
            return (this.Enabled & MENUENABLE_NEW) == MENUENABLE_NEW;
        }

        private bool IsEditEnable()
        {
            return (this.Enabled & MENUENABLE_EDIT) == MENUENABLE_EDIT;
        }

        /// <summary>
        /// 附加工具
        /// </summary>
        [DbIgnore()]
        public object Tag { get; set; }
        #endregion

        #region 控件可见状态对应的常量
        /// <summary>
        /// The enable and visible masks for view, new and edit have equal values, and the list
        /// masks below reuse 0x001 to 0x004, so the meaning of a bit depends only on which overload
        /// tests it.
        /// </summary>
        public const int MENUENABLE_VIEW = 0x001;
        public const int MENUENABLE_NEW = 0x002;
        public const int MENUENABLE_EDIT = 0x004;

        public const int MENUVISIBLE_VIEW = 0x001;
        public const int MENUVISIBLE_NEW = 0x002;
        public const int MENUVISIBLE_EDIT = 0x004;
        /// <summary>
        /// Bits 0x008 to 0x020 lie above the three bits tested by this class's own methods.
        /// </summary>
        public const int MENUVISIBLE_INITIALLOADVISIBLE = 0x008;
        public const int MENUVISIBLE_SINGLEORGVISIBLE = 0x010;
        public const int MENUVISIBLE_MULTIORGVISIBLE = 0x020;

        public const int MENUENABLE_LIST = 0x001;
        public const int MENUENABLE_SElBILL = 0x002;
        public const int MENUENABLE_TRACKBILL = 0x004;

        public const int MENUVISIBLE_LIST = 0x001;
        public const int MENUVISIBLE_SElBILL = 0x002;
        public const int MENUVISIBLE_TRACKBILL = 0x004;
        #endregion
    }
}
