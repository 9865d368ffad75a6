/*
 * Keeps a form's layout as a set of appearance objects that can be looked up by key, and routes
 * each control into the nested layout of the entity it belongs to. Add and Remove keep four
 * collections in step: a case-insensitive key map, an ordered list, the registered entity
 * appearances, and the top-level controls. Loading from binary or JSON first fills a staging list
 * while an init flag is set, then EndInit replays it through Add in a fixed order. At design time
 * (IsRuntime false), key changes are followed through KeyChanged events so that lookups, EntityKey
 * and Container values stay valid.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Kingdee.BOS.Core.Metadata.Util;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    ///<summary>
    /// layoutInfo
    ///</summary>
    [Serializable]
    [JsonSelfDeserialize]
    [DataEntityType]
    public class LayoutInfo : ISerializable, IDeserializationCallback, ISupportInitialize, IMetadataCleanup
    {
        /// <summary>
        /// Key lookup for every appearance added here, case-insensitive because of the comparer set
        /// in the constructor. When an entity is added outside init, it also holds the controls of
        /// that entity's nested layout, so GetAppearance can find them from the top layout.
        /// </summary>
        internal Dictionary<string, Appearance> _appearanceInfo;
        // 内部控制
        private List<Appearance> _appearances;
        // 内部控制
        private List<Appearance> _serAppearances;

        /// <summary>
        /// Entity appearances registered with this layout. GetEntityAppearances returns this list
        /// itself, not a copy.
        /// </summary>
        private List<EntityAppearance> _entityAppearances;

        /// <summary>
        /// Control appearances that were not routed into an entity's nested layout, for example the
        /// head entity or controls whose EntityKey matches no entity. Sort orders this list by tab
        /// path.
        /// </summary>
        internal List<ControlAppearance> _controls;

        /// <summary>
        /// While set, Appearances returns the staging list _serAppearances instead of _appearances.
        /// Add also skips pulling in entity child controls and tab pages, because EndInit adds each
        /// staged element itself.
        /// </summary>
        private bool _isIniting;

        /// <summary>
        /// Cached result of GetFormAppearance. Remove resets it to null when a form appearance is
        /// removed.
        /// </summary>
        private FormAppearance _formApp;

        /// <summary>
        /// 是否为新增的字段
        /// </summary>
        public bool IsRuntime { get; set; }

        /// <summary>
        /// layout标识
        /// </summary>
        [SimpleProperty(true)]
		public string Id
		{
            get
			{
				// Generated lazily, so assigning "" or null makes the next read return a fresh
				// GUID. Clone relies on this when it sets Id to "".
				if (string.IsNullOrEmpty(_Id))
				{
					_Id = Guid.NewGuid().ToString();
				}
				return _Id;
			}
            set
			{
                _Id = value;
			}
		}
        private string _Id = string.Empty;

        /// <summary>
        /// layout键值
        /// </summary>
        [SimpleProperty]
        public string Key { get; set; }

        /// <summary>
        /// 窗体标识
        /// </summary>
        [SimpleProperty]
        public string FormId { get; set; }

        //文件中没有定义标题字段，先采用表体上的标题作为标题
        [SimpleProperty]
        public string Caption { get; set; }

        /// <summary>
        /// Creates a new FieldLayoutInfo object
        /// </summary>
        public LayoutInfo()
            : this("", "")
        {
        }

        /// <summary>
        /// Every added appearance that implements IMetadataCleanup is collected here by
        /// AddElementToCleaners and later run by Cleanup.
        /// </summary>
        private List<IMetadataCleanup> clearCommands = new List<IMetadataCleanup>();
        /// <summary>
        /// Creates a new FieldLayoutInfo object
        /// </summary>
        /// <param name="key">appearance key</param>
        /// <param name="id">appearance id</param>
        public LayoutInfo(string key, string id)
        {
            // Defaults to runtime, so Add subscribes no KeyChanged handlers unless a caller sets
            // IsRuntime to false before adding elements.
            IsRuntime = true;
            // Case-insensitive keys, so "FBillHead" and "fbillhead" refer to the same entry, and
            // Add treats them as duplicates.
            _appearanceInfo = new Dictionary<string, Appearance>(StringComparer.OrdinalIgnoreCase);
            _controls = new List<ControlAppearance>();
            Key = key;
            // An empty id from the other constructors makes the Id getter generate a GUID on first
            // read.
            Id = id;
            _appearances = new List<Appearance>();
            _entityAppearances = new List<EntityAppearance>();
        }

        /// <summary>
        /// Creates a new FieldLayoutInfo object
        /// </summary>
        /// <param name="key">appearance key</param>
        public LayoutInfo(string key)
            : this(key, "")
        {
        }

        /// <summary>
        /// Used only by CreateLayoutInfoMirror. Non-entity appearances are shared with the source.
        /// Each entity appearance is cloned, and its nested layout is rebuilt by recursing into
        /// this constructor, so the mirror can change entity membership without touching the
        /// source.
        /// </summary>
        private LayoutInfo(Dictionary<string, Appearance> appearanceInfo, List<ControlAppearance> controls) : this()
        {
            foreach (KeyValuePair<string, Appearance> kvp in appearanceInfo)
            {
                Appearance app = kvp.Value;
                if (app is EntityAppearance)
                {
                    EntityAppearance entAppearance = (EntityAppearance)app.Clone();
                    LayoutInfo layoutInfo = entAppearance.Layoutinfo;
                    entAppearance.Layoutinfo = new LayoutInfo(layoutInfo._appearanceInfo, layoutInfo._controls);
                    app = entAppearance;
                    // Registers the cloned entity only on the first occurrence of its key. The
                    // Dictionary.Add below still throws on a duplicate key.
                    if (!_appearanceInfo.ContainsKey(app.Key))
                    {
                        _entityAppearances.Add(entAppearance);
                    }
                }
                _appearanceInfo.Add(kvp.Key, app);
                _appearances.Add(app);
            }
            // Looks each top-level control up again by key in the new map, so the controls point
            // at the cloned entity objects. A control key missing from the map throws
            // KeyNotFoundException.
            foreach (ControlAppearance ctrl in controls)
            {
                _controls.Add((ControlAppearance)_appearanceInfo[ctrl.Key]);
            }   
        }

        /// <summary>
        /// 创建LayoutInfo镜像，即创建新的layoutInfo，但只支持浅层的拷贝，例如Entity集合新增了新的控件，修改原LayoutInfo后修改镜像不会产生任何影响
        /// 该方法可以用于前后台LayoutInfo的隔离等问题
        /// </summary>
        /// <returns></returns>
        public LayoutInfo CreateLayoutInfoMirror()
        {
            // Copies key, id, form id, runtime flag and caption after the structural copy, because
            // the private constructor chains to the default one and starts with empty values.
            LayoutInfo layoutInfo = new LayoutInfo(this._appearanceInfo, this._controls);
            layoutInfo.Key = Key;
            layoutInfo.Id = Id;
            layoutInfo.FormId = FormId;
            layoutInfo.IsRuntime = this.IsRuntime;
            layoutInfo.Caption = Caption;
            return layoutInfo;
        }

        /// <summary>
        /// 获取布局的FormAppearance
        /// </summary>
        public FormAppearance GetFormAppearance()
        {
            if (_formApp != null)
            {
                return _formApp;
            }
            // The form appearance is stored under the key "_Bill". If it is missing, null is
            // cached and the lookup is tried again on the next call. If the element under that key
            // is not a FormAppearance, the cast throws.
            _formApp = (FormAppearance)this.GetAppearance("_Bill");
            return _formApp;
        }

        /// <summary>
        /// get element by key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Appearance GetAppearance(string key)
        {
            // Returns null for a null key instead of letting TryGetValue throw
            // ArgumentNullException.
            if (key == null)
            {
                return null;
            }
            Appearance el = null;
            this._appearanceInfo.TryGetValue(key, out el);
            return el;
        }

        /// <summary>
        /// appearances
        /// </summary>
        [CollectionProperty]
        public List<Appearance> Appearances
        {
            get
            {
                // During init, callers that append to Appearances, such as BeginInit and
                // deserializers, fill the staging list that EndInit later replays through Add.
                if (_isIniting)
                {
                    if (_serAppearances == null)
                    {
                        _serAppearances = new List<Appearance>();
                    }
                    return _serAppearances;
                }
                else
                {
                    return _appearances;
                }
            }
        }


        /// <summary>
        /// 根据按钮key从layout获取获取按钮的信息
        /// </summary>
        /// <param name="key">按钮key</param>
        /// <returns></returns>
        public ButtonAppearance GetButtonAppearance(string key)
        {
            return this.GetAppearance(key) as ButtonAppearance;
        }

        /// <summary>
        /// 获取控件信息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public ControlAppearance GetControlAppearance(string key)
        {
            if (key == null) return null;
            // A key containing a comma is reduced with StringUtils.GetString(key, 1, ",") before
            // the lookup.
            if (key.IndexOf(",", StringComparison.Ordinal) >= 0)
            {
                key = StringUtils.GetString(key, 1, ",");
            }
            return this.GetAppearance(key) as ControlAppearance;
        }

        public FieldAppearance GetRealControlAppearance(FieldAppearance ctl)
        {
            // A proxy appearance is replaced by the field appearance it exposes; any other
            // appearance is returned unchanged.
            ProxyFieldAppearance proxyCtlProp = ctl as ProxyFieldAppearance;
            if (proxyCtlProp != null)
            {
                return proxyCtlProp.ControlFieldAppearance;
            }
            else
            {
                return ctl;
            }
        }

        /// <summary>
        /// 获取工具栏appearance的集合
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ToolBarCtrlAppearance> GetToolbarCtrlAppearances()
        {
             // Reads through Appearances, so during init it scans the staging list rather than the
             // added elements.
             return Appearances.Where((app) => app is ToolBarCtrlAppearance).OfType<ToolBarCtrlAppearance>().ToList();
        }

        public EntityAppearance GetEntityAppearance(string key)
        {
            return this.GetAppearance(key) as EntityAppearance;
        }

        public EntryEntityAppearance GetEntryEntityAppearance(string key)
        {
            return this.GetAppearance(key) as EntryEntityAppearance;
        }

        public List<EntityAppearance> GetEntityAppearances()
        {
            return this._entityAppearances;
        }

        /// <summary>
        /// 从布局中获取字段元素
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public FieldAppearance GetFieldAppearance(string key)
        {
            FieldAppearance fa=this.GetAppearance(key) as FieldAppearance;
            return fa;
        }

        /// <summary>
        /// Undoes Add: detaches the KeyChanged handler, removes the element from its owning entity
        /// layout or from _controls, cascades to tab pages and entity fields, and finally drops the
        /// key and list entry.
        /// </summary>
        public void Remove(Appearance appearance)
        {
            if (appearance is FormAppearance)
            {
                //表头移除时
                _formApp = null;
            }
            // During init this removes from the staging list; the removal from _appearances at the
            // end of the method covers the normal list.
            this.Appearances.Remove(appearance);
            appearance.KeyChanged -= appearance_KeyChanged;

            //如果移除元数据为TabPage时
            //1.移除_appearanceInfo中相应的key值
            if (appearance is TabPageAppearance)
            {
                this._appearanceInfo.Remove(appearance.Key);
                return;
            }
            if (appearance is ControlAppearance)
            {
                ControlAppearance ctl = (ControlAppearance)appearance;
                EntityAppearance entityAppearance = null;
                // An entity appearance is never looked up as its own owner. Any other control is
                // removed recursively from the nested layout of the entity named by its EntityKey,
                // or from _controls if there is no such entity.
                if (!(appearance is EntityAppearance))
                {
                    entityAppearance = this.GetEntityAppearance(ctl.EntityKey);
                }
                if (entityAppearance != null)
                {
                    entityAppearance.Layoutinfo.Remove(appearance);
                }
                else
                {
                    this._controls.Remove(ctl);
                }
            }

            //如果移除对象为TabControlAppearance
            //1.递归移除相应的TabPage中的元数据
            if (appearance is TabControlAppearance)
            {
                TabControlAppearance ctl = (TabControlAppearance)appearance;
                // Each tab page goes through Remove again, so its key and handler are cleared the
                // same way as for a top-level element.
                foreach (Appearance tabpageAppearance in ctl.TabPages)
                {
                    this.Remove(tabpageAppearance);
                    tabpageAppearance.KeyChanged -= appearance_KeyChanged;
                }
            }

                //引入将entityappearance和appearance分离的机制后，需要增加这段判断，将entityappearance类型的从entityAppearances中remove掉，否则会导致subEntity的fields不能正常remove掉
            if (appearance is EntityAppearance)
            {
                EntityAppearance ctl = (EntityAppearance)appearance;
                _entityAppearances.Remove(ctl);
                // Drops the key of every field of the entity, so controls of that entity no longer
                // resolve from this layout.
                foreach (Field field in ctl.Entity.Fields)
                {
                    this._appearanceInfo.Remove(field.Key);
                }
            }

                this._appearanceInfo.Remove(appearance.Key);
                _appearances.Remove(appearance);
        }

        /// <summary>
        /// 添加一个元数据
        /// </summary>
        /// <param name="appearance"></param>
        public void Add(Appearance appearance)
        {
            // A duplicate key is neither stored nor subscribed again, but the routing below still
            // runs for the duplicate element.
            if (!this._appearanceInfo.ContainsKey(appearance.Key))
            {
                this._appearanceInfo.Add(appearance.Key, appearance);
                _appearances.Add(appearance);
                AddElementToCleaners(appearance);
                // Subscribed only at design time, so runtime layouts ignore key renames.
                if (!IsRuntime) //设计态绑定keyChanged事件
                {
                    appearance.KeyChanged += appearance_KeyChanged;
                }
            }
            //从布局添加或是删除按钮或控件信息
            //如果添加对象为TabPageAppearance
            //1.相应的把该元数据添加到TabControlAppearance中去
            if (appearance is TabPageAppearance)
            {
                //appearance->container 是Tab控件的key,对应的tabPage是添加到tabControl里的。
                TabControlAppearance tcl = (TabControlAppearance)(GetAppearance(((TabPageAppearance)appearance).Container));
                // The tab page is attached to the TabControl named by its Container key only if
                // that control is already present. Otherwise it stays registered here without a
                // parent, and the method returns before any control routing.
                if (tcl != null)
                {
                    tcl.Add((TabPageAppearance)appearance);
                }
                return;
            }
            //如果添加对象为ControlAppearance
            //1.如果该元数据不是EntityAppearance,则添加到相应的EntityAppearance中
            //2.如果该元数据是EntityAppearance,则添加到_controls中
            if (appearance is ControlAppearance)
            {
                ControlAppearance ctl = (ControlAppearance)appearance;
                EntityAppearance entity = null;
                // For a plain control, the owner is the entity named by EntityKey. A SubHeadEntity
                // owner is redirected to the "FBillHead" entity layout.
                if (!(appearance is EntityAppearance))
                {
                    entity = this.GetEntityAppearance(ctl.EntityKey);
                    
                    // 有些控件的属性里如FieldKey是子单据体的，EntityKey却是主数据体，导致控件取listHeadColumn验证时从错误的集合取，导致SubHeadEntity耦合控件的错误，所以在这里添加提示，该问题需要设计器调整
                    if (entity is SubHeadEntityAppearance)
                    {
                        entity = this.GetEntityAppearance("FBillHead");
                    }
                }
                else
                {
                    // An entity is registered once. Every entity except the head entity is nested
                    // under the "FBillHead" entity's layout; the head entity, or any entity added
                    // before FBillHead exists, falls through to _controls.
                    if (!this._entityAppearances.Contains((EntityAppearance)ctl))
                    {
                        this._entityAppearances.Add((EntityAppearance)ctl);
                    }
                    if (!(appearance is HeadEntityAppearance))
                    {
                        entity = this.GetEntityAppearance("FBillHead");
                    }
                }
                if (entity != null)
                {
                    // Passes the init state on to the nested layout, so the nested Add also skips
                    // child expansion while this layout is loading.
                    if (_isIniting)
                    {
                        entity.Layoutinfo.OpenInitFlag();
                    }
                    entity.Layoutinfo.Add(appearance);
                    if (_isIniting)
                    {
                        entity.Layoutinfo.CloseInitFlag();
                    }
                }
                    //如果没有找到相应的entity
                    //1.将该控件添加到layoutInfo中的_controls集合中
                else
                {
                    if (!this._controls.Contains(ctl))
                    {
                        this._controls.Add(ctl);
                    }
                }
            }

            //如果添加对象是EntityAppearance
            //1.并且该类型是SubEntity,且该对象添加时非默认初始化
            //2.则递归添加子布局到父布局中
            if (appearance is EntityAppearance && (!_isIniting))
            {
                EntityAppearance entity = (EntityAppearance)appearance;
                List<ControlAppearance> ctls = entity.Layoutinfo.Controls;
                foreach (Appearance ctl in ctls)
                {
                    if (!this._appearanceInfo.ContainsKey(ctl.Key))
                    {
                        if (!IsRuntime) //设计态绑定keyChanged事件
                        {
                            ctl.KeyChanged += appearance_KeyChanged;
                        }
                        this._appearanceInfo.Add(ctl.Key, ctl);
                        _appearances.Add(ctl);
                    }
                }
            }

            //如果添加对象是TabControlAppearance
            //1.并且该对象添加时,非默认初始化
            //2.则递归添加appearance到父布局中相应的tabPage中去
            if (appearance is TabControlAppearance && (!_isIniting))
            {
                TabControlAppearance tapaControl = (TabControlAppearance)appearance;
                foreach (Appearance tabpage in tapaControl.TabPages)
                {
                    Add(tabpage);
                }
            }
        }



        /// <summary>
        /// Design-time rename handler. It moves the map entry to the new key, keeps the old object
        /// if the new key is already taken, then updates EntityKey and Container references.
        /// Example: renaming a split container from "A" to "B" changes a Container of "A~Panel1" to
        /// "B~Panel1".
        /// </summary>
        private void appearance_KeyChanged(object sender, KeyChangedArgs e)
        {           
            //1.更新_appearanceInfo集合
            this._appearanceInfo.Remove(e.OldKey);
            if (!this._appearanceInfo.ContainsKey(e.NewKey))
            {
                this._appearanceInfo.Add(e.NewKey, (Appearance)sender);
            }

            //2.如果更新key的元数据为EntityAppearance时
            //2.1则更新该基体控件集合中所有控件的EntityKey
            //2.2如果更新EntityAppearance类型为SubEntity,表头中相应的的EntityKey
            if (sender is EntityAppearance)
            {
                EntityAppearance ctl = (EntityAppearance)sender;
                // Every control in the renamed entity's nested layout now points at the new entity
                // key.
                foreach (ControlAppearance appearance in ctl.Layoutinfo.Controls)
                {
                    appearance.EntityKey = e.NewKey;
                }
                if (((EntityAppearance)sender).Entity is SubHeadEntity)
                {
                    EntityAppearance tapp = this.GetEntityAppearance("FBillHead");
                    // Controls under the bill head that reference the old sub-head key are
                    // repointed, matching the redirect Add performs for SubHeadEntity owners.
                    List<ControlAppearance> ctls = tapp.Layoutinfo.Controls
                        .Where((p) => p.EntityKey != null && p.EntityKey.Equals(e.OldKey)).ToList<ControlAppearance>();
                    foreach (ControlAppearance appearance in ctls)
                    {
                        appearance.EntityKey = e.NewKey;
                    }
                }
            }

            //3.如果_appearanceInfo集合中相应的Appearance对象中的Container属性
            //3.1有值且该值等于修改的key值时,把该值应appearance对象中Container进行修改
            foreach (string key in this._appearanceInfo.Keys)
            {
                Appearance el = this._appearanceInfo[key];
                if (sender is SplitContainerAppearance)
                {
                    RenameContainer(el, e.OldKey + "~Panel1", e.NewKey + "~Panel1");
                    RenameContainer(el, e.OldKey + "~Panel2", e.NewKey + "~Panel2");
                }
                else if (sender is ExpandableListViewAppearance)
                {
                    RenameContainer(el, e.OldKey + "~GroupPanel", e.NewKey + "~GroupPanel");
                    RenameContainer(el, e.OldKey + "~ChildPanel", e.NewKey + "~ChildPanel");
                }
                else
                {
                    RenameContainer(el, e.OldKey, e.NewKey);
                }

                // 先将key改了再修改关联属性的值，因为复制需要先传入原有的key值，互相影响
                PropertyUtil.dealAction(el, e.NewKey, e.OldKey);
            }
        }

        private static void RenameContainer(Appearance el, string oldKey, string newKey)
        {
            if (el is ControlAppearance)
            {
                ControlAppearance ctl = (ControlAppearance)el;
                // Renames only when Container is non-empty and equals oldKey, ignoring case.
                if (!(StringUtils.IsEmpty((ctl.Container)) || !StringUtils.EqualsIgnoreCase(ctl.Container, oldKey)))
                {
                    ctl.Container = newKey;
                }
            }
        }

        /// <summary>
        /// sort control appearance by tabindex
        /// </summary>
        public void Sort()
        {
            // Orders the top-level controls by the string from GetTabPath.
            this._controls.Sort(new TabIndexCompare(this));
        }

        /// <summary>
        /// layout controls
        /// </summary>
        public List<ControlAppearance> Controls
        {
            get
            {
                return this._controls;
            }
        }

        private struct TabIndexCompare : IComparer<ControlAppearance>
        {
            private LayoutInfo layoutInfo;
            public TabIndexCompare(LayoutInfo layoutInfo)
            {
                this.layoutInfo = layoutInfo;
            }
            public int Compare(ControlAppearance x, ControlAppearance y)
            {
                string _x = layoutInfo.GetTabPath(x);
                string _y = layoutInfo.GetTabPath(y);
                // An ordinal-looking string comparison works because every segment is zero-padded
                // to four digits, so "0012.0003" sorts before "0012.0010".
                return _x.CompareTo(_y);
            }
        }

        /// <summary>
        /// Walks from the control up through its Container chain, collecting each Tabindex, and
        /// stops at the head entity or at a container that does not resolve to a control. Segments
        /// are written root first and joined with dots. Example: tab index 3 inside a container
        /// with index 12 gives path [3, 12] and the result "0012.0003". A null control gives "0".
        /// </summary>
        public string GetTabPath(ControlAppearance ctl)
        {
            List<int> path = new List<int>();
            List<string> pathKey = new List<string>();
            while (ctl != null && !(ctl is HeadEntityAppearance))
            {
                // Stops the walk if a key repeats, which would otherwise loop forever in a cyclic
                // Container chain.
                if (pathKey.Contains(ctl.Key))//极端情况，控件不是直接或间接父控件是自己本身
                {
                    Logger.Info("GetTabPath", string.Format("{0}", ctl.Key));
                    break;
                }
                pathKey.Add(ctl.Key); 
                path.Add(ctl.Tabindex);
                // GetControlAppearance returns null for a null container or a non-control element,
                // which ends the walk.
                ctl = this.GetControlAppearance(ctl.Container);
            }

            StringBuilder results = new StringBuilder();
            for (int i = path.Count - 1; i > 0; i--)
            {
                int val = path[i];
                if (val < Convert.ToInt32(10))
                {
                    results.Append("000" ).Append(val);
                }
                else if (val >= Convert.ToInt32(10) && val < Convert.ToInt32(100))
                {
                    results.Append("00").Append(val) ;
                }
                else if (val >= Convert.ToInt32(100) && val < Convert.ToInt32(1000))
                {
                    results.Append("0").Append(val);
                }
                results.Append('.');
            }
            if (path.Count > 0)
            {
                int val = path[0];
                if (val < Convert.ToInt32(10))
                {
                    results.Append("000").Append(val);
                }
                else if (val >= Convert.ToInt32(10) && val < Convert.ToInt32(100))
                {
                    results.Append("00").Append(val);
                }
                else if (val >= Convert.ToInt32(100) && val < Convert.ToInt32(1000))
                {
                    results.Append("0").Append(val);
                }
            }
            else
            {
                results.Append("0");
            }
            return results.ToString();
        }

        /// <summary>
        /// return field appearance list.
        /// </summary>
        /// <returns></returns>
        public List<FieldAppearance> GetFieldAppearances()
        {
            // Reads _appearances directly, so during init it does not see staged elements.
            return _appearances.Where(p => p is FieldAppearance).Select(p => (FieldAppearance)p).ToList();
        }

        /// <summary>
        /// return a value indicating whether if it contains the appearance by key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(string key)
        {
            return this._appearanceInfo.ContainsKey(key);
        }

        /// <summary>
        /// Cloneable
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Works on the copy returned by ObjectUtils.CreateCopy. FormId and Id are blanked, and
            // ClearID blanks the ids of every mapped appearance and of the controls nested in
            // entities; blanking Id makes the copy's getter generate a fresh GUID.
            LayoutInfo cloneObj = (LayoutInfo)ObjectUtils.CreateCopy(this);
            cloneObj.FormId = "";
            cloneObj.Id = "";

            if (cloneObj._appearanceInfo != null)
            {
                foreach (string key in cloneObj._appearanceInfo.Keys)
                {
                    Appearance element = cloneObj._appearanceInfo[key];
                    ClearID(element);
                }
            }

            return cloneObj;
        }

        /// <summary>
        /// Cloneable With New Key
        /// </summary>
        /// <returns></returns>
        public object CloneWithNewKey()
        {
            LayoutInfo cloneObj = (LayoutInfo)ObjectUtils.CreateCopy(this);
            // Gives the copy a new layout key, which is also written into its "_Bill" form
            // appearance, so the form appearance and the layout agree.
            string newLayoutKey = CreateKey();
            cloneObj.Key = newLayoutKey;
            cloneObj.Id = "";
            FormAppearance formAppearance = (FormAppearance)cloneObj.GetAppearance("_Bill");
            formAppearance.Id = "";
            formAppearance.LayoutKey = newLayoutKey;

            if (cloneObj.Controls != null)
            {
                foreach (Appearance appearance in cloneObj._controls)
                {
                    ClearID(appearance);
                }
            }

            if (cloneObj._appearanceInfo != null)
            {
                // Iterates the source's keys and resolves each one in the copy, so every copied
                // element, including entity children, gets its Id cleared.
                foreach (string key in _appearanceInfo.Keys)
                {
                    Appearance element = cloneObj.GetAppearance(key);
                    ClearID(element);
                }
            }

            return cloneObj;
        }

        /// <summary>
        /// After copying, links each field that has a ControlFieldKey to the Field of the
        /// same-keyed appearance in the copy, and registers it as that field's child. A key that
        /// does not resolve leaves ControlField null.
        /// </summary>
        public object CloneWithControlField()
        {
            LayoutInfo cloneObj = (LayoutInfo)ObjectUtils.CreateCopy(this);
            foreach (FieldAppearance fieldAppearance in cloneObj.GetFieldAppearances())
            {
                Field field = fieldAppearance.Field;
                if (!StringUtils.IsEmpty(field.ControlFieldKey))
                {
                    Field controlField = null;
                    FieldAppearance fep = cloneObj.GetFieldAppearance(field.ControlFieldKey);
                    if (fep != null)
                    {
                        controlField = fep.Field;
                    }
                    field.ControlField = controlField;
                    if (controlField != null && !controlField.ChildrenFields.Contains(fieldAppearance.Field.ControlField))
                    {
                        controlField.ChildrenFields.Add(field);
                    }
                }
            }
            return cloneObj;
        }

        private string CreateKey()
        {		
			// Yields "layoutKey" followed by a number from 0 to 999.
			Random rd = new Random();
            int num = rd.Next(1000);
            string newKey = "layoutKey" + num;
            return newKey;	
        }

        public void ClearID(Appearance appearance)
        {
            // Also blanks the ids of the controls in an entity's nested layout, but goes only one
            // level deep.
            appearance.Id = "";
            if (appearance is EntityAppearance)
            {
                EntityAppearance entityAppearance = appearance as EntityAppearance;
                List<ControlAppearance> subCtl = entityAppearance.Layoutinfo.Controls;
                for (int i = 0; i < subCtl.Count; i++)
                {
                    subCtl[i].Id = "";
                }
            }
        }


        #region ISerializable 成员

        /// <summary>
        /// Only the ordered list is written. The key map, controls and entity lists are rebuilt
        /// through EndInit in OnDeserialization.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("key", this.Key);
            info.AddValue("id", this.Id);
            info.AddValue("formid", this.FormId);
            info.AddValue("caption", this.Caption);
            info.AddValue("isruntime", this.IsRuntime);
            info.AddValue("appearances", this._appearances);
        }

        /// <summary>
        /// Puts the stored list into the staging buffer without setting the init flag;
        /// OnDeserialization later replays it.
        /// </summary>
        protected LayoutInfo(SerializationInfo info, StreamingContext context)
        {
            this._appearanceInfo = new Dictionary<string, Appearance>(StringComparer.OrdinalIgnoreCase);
            this._controls = new List<ControlAppearance>();
            this._entityAppearances = new List<EntityAppearance>();
            this._appearances = new List<Appearance>();
            this.Key = info.GetString("key");
            this.Id = info.GetString("id");
            this.FormId = info.GetString("formid");
            this.IsRuntime = info.GetBoolean("isruntime");
            this.Caption = info.GetString("caption");            
            this._serAppearances = (List<Appearance>)info.GetValue("appearances", typeof(List<Appearance>));            
        }

        /// <summary>
        /// Runs only when the deserialization constructor has filled the buffer, then orders
        /// controls by tab path.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            if (_serAppearances != null)
            {
                EndInit();
                this.Sort();
            }
        }

        #endregion

        #region ISupportInitialize 成员

        /// <summary>
        /// JSON reader: property names are matched case-sensitively in lowercase, and null values
        /// are skipped. Each appearance item is rebuilt as the concrete type named by its
        /// "___InstClassType__" entry; items without that entry, or with an empty value, are
        /// skipped.
        /// </summary>
        private void Deserialize(Dictionary<string, object> jobj, JsonSerializer serializer)
        {
            if (jobj == null)
            {
                return;
            }
            JsonConverter[] readKConverters = JsonConverterHelper.GetReadConverters(serializer);
            foreach (string key in jobj.Keys)
            {
                object value = jobj[key];
                if (value == null)
                {
                    continue;
                }
                if ("isruntime" == key)
                {
                    IsRuntime = System.Convert.ToBoolean(value);
                }
                else if ("key" == key)
                {
                    Key = value.ToString();
                }
                else if ("id" == key)
                {
                    Id = value.ToString();
                }
                else if ("formid" == key)
                {
                    FormId = value.ToString();
                }
                else if ("caption" == key)
                {
                    Caption = value.ToString();
                }
                else if ("key" == key)
                {
                    Key = value.ToString();
                }
                else if ("appearances" == key)
                {
                    JArray array = value as JArray;
                    if (array != null)
                    {
                        JToken jToken = null;
                        _serAppearances = new List<Appearance>();
                        foreach (JObject item in array)
                        {
                            if (item.TryGetValue("___InstClassType__", out jToken))
                            {
                                string appType = ObjectUtils.Object2String(jToken);
                                if (!StringUtils.IsEmpty(appType))
                                {
                                    Type type = System.Type.GetType(appType);
                                    Appearance appear = null;
                                    if (type != null && typeof(Appearance).IsAssignableFrom(type))
                                    {
                                        appear = JsonConvert.DeserializeObject(item.ToString(), type, readKConverters) as Appearance;
                                    }
                                    _serAppearances.Add(appear);
                                }
                            }
                        }
                        // Replays the buffer as soon as the appearances array has been read. Any
                        // later keys in jobj still assign their simple properties.
                        EndInit();
                        this.Sort();
                    }
                }
            }
        }

        /// <summary>
        /// Stages the currently held appearances without duplicates, then sets the flag. Elements
        /// added through Appearances afterwards join the same buffer.
        /// </summary>
        public void BeginInit()
        {
            if (_serAppearances == null)
            {
                _serAppearances = new List<Appearance>();

            }
            foreach (Appearance appearance in this.Appearances)
            {
                if (!_serAppearances.Contains(appearance))
                {
                    _serAppearances.Add(appearance);
                }
            }
            OpenInitFlag();
        }

        /// <summary>
        /// Requires a non-null buffer, which BeginInit, the deserialization constructor or
        /// Deserialize provide. The form appearance is added first and entities next, so the
        /// "FBillHead" entity exists before other controls are routed into it.
        /// </summary>
        public void EndInit()
        {
            OpenInitFlag();
            //保证先有表头信息，表体信息可能依赖表头信息
            Appearance fa = _serAppearances.FirstOrDefault((o) => o is FormAppearance);
            if (fa != null)
            {
                this.Add(fa);
            }
            var entities = _serAppearances.Where((p => p is EntityAppearance));
            foreach (Appearance appearance in entities)
            {
                this.Add(appearance);
            }
            var ctls = _serAppearances.Where((p => !(p is FormAppearance) && !(p is EntityAppearance)));
            foreach (Appearance appearance in ctls)
            {
                this.Add(appearance);
            }
            // The map is rebuilt from _appearances below. Entity children that were added only to
            // nested layouts are therefore not keyed here, and for a repeated key the last element
            // in the list wins.
            _appearanceInfo.Clear();

            //处理只导入部分附加属性的情况
            List<Appearance> deleteEtms = new List<Appearance>();
            foreach (Appearance etm in _appearances)
            {
                // An element that was already present but not staged is dropped unless it is
                // inherited, so a partial import replaces the earlier set.
                if (!_serAppearances.Contains(etm) && !etm.IsInheritElement)
                {
                    deleteEtms.Add(etm);
                }
                else
                {
                    _appearanceInfo[etm.Key] = etm;
                }
            }
            foreach(Appearance etm in deleteEtms)
            {
                _appearances.Remove(etm);
            }

            // Releases the buffer and clears the flag, so Appearances returns _appearances again.
            _serAppearances = null;
            CloseInitFlag();
        }

        #endregion

        private void OpenInitFlag()
        {
            _isIniting = true;
        }

        private void CloseInitFlag()
        {
            _isIniting = false;
        }

        /// <summary>
        /// 添加到清理集合
        /// </summary>
        /// <param name="elment"></param>
        private void AddElementToCleaners(Appearance elment)
        {
            // Only elements that implement IMetadataCleanup are collected.
            IMetadataCleanup tempCleaner = elment as IMetadataCleanup;
            if (tempCleaner != null)
                clearCommands.Add(tempCleaner);
        }

        /// <summary>
        /// 执行清理资源
        /// </summary>
        public void Cleanup()
        {
            // The list is not emptied, so calling Cleanup again runs every collected cleanup a
            // second time.
            foreach(IMetadataCleanup tempCleaner in clearCommands)
            {
                tempCleaner.Cleanup();
            }
        }
    }
}
