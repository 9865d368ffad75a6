/*
 * Turns a form layout into a tree of JSON control objects for the web client and returns its root
 * panel. CreateWebForm runs fixed steps: it creates and registers every visible control by key,
 * attaches each to its container's "items" and wires change listeners, appends watermark and
 * e-signature controls to the root, flags entry grids for row-change events, then adds custom
 * control references. Plug-ins reached through the optional event proxy can see or replace
 * controls. Header entities are not drawn; their key maps to the root panel and their nested
 * layouts are walked recursively.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Core.DynamicForm
{
    public class ExtUIBuilder
    {
        /// <summary>
        /// Value written to "fireUpdate" to mark a control that must report its changes.
        /// </summary>
        public const int VISIABLE = 1;

        public const int INVISIBLE = 0;

        private LayoutInfo layoutInfo;

        /// <summary>
        /// Root JSON object returned by CreateWebForm; header and sub-header entity keys map to it,
        /// so their fields end up directly in its "items".
        /// </summary>
        private JSONObject panel;
        /// <summary>
        /// Key to JSON control map, filled by addControl and setTab and read when attaching parents
        /// and listeners; keys match case-insensitively, so "FName" and "FNAME" are one entry.
        /// </summary>
        public Dictionary<string, JSONObject> controls { get; private set; }
        /// <summary>
        /// Entry entities met in setChangeListeners, checked later in setEntryFireUpdate once all
        /// listeners are wired.
        /// </summary>
        private List<Entity> entityEntrys = new List<Entity>();
        /// <summary>
        /// Fields whose controlling key had no registered control; setEntryFireUpdate matches their
        /// ControlFieldKey against entry fields.
        /// </summary>
        private List<Field> listField = new List<Field>();
        private int tabIndex;
        private DynamicWebFormBuilderPlugInProxy eventProxy;
        Context _ctx = null;
        public ExtUIBuilder(LayoutInfo layoutInfo, DynamicWebFormBuilderPlugInProxy eventProxy, Context ctx = null)
        {
            this.panel = new JSONObject();
            // Static flag, so it affects every Element, not only this builder.
            Element.IsDesigner = false;
            this.panel.Put("imagepath", "../../images/ToolBar/chs/");

            this.controls = new Dictionary<string, JSONObject>(StringComparer.OrdinalIgnoreCase);// key大小写不敏感
            this.layoutInfo = layoutInfo;
            this.eventProxy = eventProxy;
            this._ctx = ctx;
        }

        /// <summary>
        /// Pre-increments the shared counter, so the first call returns 1.
        /// </summary>
        private int getNextTabIndex()
        {
            return ++tabIndex;
        }

        public JSONObject CreateWebForm()
        {
            if (this.eventProxy != null)
            {
                BeforeCreateControlsEventArgs evt = new BeforeCreateControlsEventArgs(this.layoutInfo);
                this.eventProxy.FireBeforeCreateControls(evt);
            }
            // All controls must exist in the map before setParens runs, because attaching a child
            // and wiring a listener both look up other controls by key.
            this.addControls(this.layoutInfo);
            this.setParens(this.layoutInfo);
            this.setWaterMarkParens(this.layoutInfo);
            // Runs after setParens because entityEntrys and listField are filled while parents are
            // set.
            this.setEntryFireUpdate();
            if (this.eventProxy != null)
            {
                // Receives the builder so plug-ins can reach finished controls through GetControl;
                // this happens before the custom references are added to the panel.
                this.eventProxy.FireAfterCreateControls(this);
            }

            //设置自定义控件的依赖
            this.setCustomReferences(this.layoutInfo);
            return this.panel;
        }

        private void addControls(LayoutInfo sublayoutInfo)
        {
            foreach (ControlAppearance ap in sublayoutInfo.Controls)
            {
                if (ap.IsBillVisible())//处理template的问题
                    this.addControl(ap);
            }
        }

        public void addControl(ControlAppearance ctl)
        {
            if (ctl is HeadEntityAppearance || ctl is SubHeadEntityAppearance)
            {
                // Add throws ArgumentException if the key is already registered, unlike the
                // indexer used for ordinary controls.
                this.controls.Add(ctl.Key, this.panel);
                var layoutinfo = ((EntityAppearance)ctl).Layoutinfo;
                this.addControls(layoutinfo);
            }
            else
            {
                JSONObject ctrl = ctl.CreateControl();

                if (this.eventProxy != null)
                {
                    //ctrl将会替换为插件返回的对象
                    ctrl = this.eventProxy.FireCreateControl(ctl, ctrl);
                }

                // A null control from CreateControl or a plug-in is never registered, so setParen
                // later skips it and it does not appear in the form.
                if (ctrl != null)
                {
                    this.controls[ctl.Key] = ctrl;
                    ctrl.Put("tabIndex", ctl.Tabindex);

                    if (ctl is TabControlAppearance)
                    {
                        this.setTab(ctrl);
                    }
                    else if (ctl is SplitContainerAppearance)
                    {
                        SplitContainerAppearance splitctl = (SplitContainerAppearance)ctl;
                        // The two panels are items[0] and items[1] of the container JSON;
                        // registering them lets child controls name a panel as their container.
                        this.controls.Add(splitctl.Panel1Id, (JSONObject)((JSONArray)ctrl["items"])[0]);
                        this.controls.Add(splitctl.Panel2Id, (JSONObject)((JSONArray)ctrl["items"])[1]);
                    }
                    else if (ctl is ExpandableListViewAppearance)
                    {
                        ExpandableListViewAppearance listctl = (ExpandableListViewAppearance)ctl;
                        this.controls.Add(listctl.GroupPanelId, (JSONObject)((JSONArray)ctrl["items"])[0]);
                        this.controls.Add(listctl.ChildPanelId, (JSONObject)((JSONArray)ctrl["items"])[1]);
                    }
                    else if (ctl is FieldAppearance)
                    {
                        // Records the chain of tab page captions that holds the field, for example
                        // "Main.Base".
                        string position = GetPosition(ctl.Container);
                        if (!StringUtils.IsEmpty(position))
                        {
                            ctrl.Put("PositionDescription", position);
                        }
                    }
                }

                // Matched by type name; the nested layout is walked even when the control itself
                // came back null.
                if (ctl.GetType().Name == "MobileListViewEntityAppearance" || ctl.GetType().Name == "MobileGridListEntityAppearance" || ctl.GetType().Name == "MobileProxyEntryEntityAppearance")
                {
                    var layoutinfo = ((EntityAppearance)ctl).Layoutinfo;
                    this.addControls(layoutinfo);
                }
            }
        }

        private void setTab(JSONObject control)
        {
            JSONArray tabcontrols = (JSONArray)control.Get("items");
            for (int i = 0; i < tabcontrols.Count; i++)
            {
                // Each tab page is registered under its "id" so controls placed on a page can find
                // it as their container.
                controls[((JSONObject)tabcontrols[i])["id"].ToString()] = (JSONObject)tabcontrols[i];
            }
        }

        /// <summary>
        /// Walks up the container chain from containKey through the root layout and joins tab page
        /// captions outermost first with ".". Example: page Base sits in tab T1, T1 in page Main,
        /// Main in tab T0 with no container; T0 gives "", Main gives "Main", T1 passes "Main"
        /// through, Base gives "Main.Base". Non-page levels add nothing.
        /// </summary>
        private string GetPosition(string containKey, int depth = 1)
        {
            string result = "";
            if (StringUtils.IsEmpty(containKey))
            {
                return "";
            }

            ControlAppearance ctlAp = layoutInfo.GetControlAppearance(containKey);
            string preStr = "";
            {
                if (ctlAp != null && !StringUtils.IsEmpty(ctlAp.Container))
                {
                    // The depth counter is passed by reference to RecursionLimitUtils.Run with a
                    // limit of 200, which bounds the walk up the container chain.
                    ref var i = ref depth;
                    var _num = 200;
                    preStr= Kingdee.BOS.Util.RecursionLimitUtils.Run(ref i, _num,() =>
                    {
                        return GetPosition(ctlAp.Container, depth);
                    });
                }
                if (ctlAp is TabPageAppearance)
                {
                    result = ctlAp.Caption.ToString();//标签页的文本
                }
                else
                {
                    result = "";
                }
            }

            if (!StringUtils.IsEmpty(preStr))
            {
                if (StringUtils.IsEmpty(result))
                {
                    result = preStr;
                }
                else
                {
                    result = string.Format("{0}.{1}", preStr, result);
                }
            }
            return result;
        }

        /// <summary>
        /// 设置容器
        /// </summary>
        /// <param name="layoutInfo"></param>
        private void setParens(LayoutInfo layoutInfo)
        {
            // Both calls need every control already registered; setParen recurses into header
            // layouts, which in turn wire their own listeners.
            foreach (ControlAppearance ctl in layoutInfo.Controls)
            {
                this.setParen(ctl);
                this.setChangeListeners(ctl);
            }
        }

        /// <summary>
        /// Builds the "customreferences" object: one fresh CreateControl result per custom control
        /// in the layout, all their declared references, and the isForbitUpdate flag.
        /// </summary>
        private void setCustomReferences(LayoutInfo layoutInfo)
        {
            JSONObject customreferences = new JSONObject();
            List<CustomReference> references = new List<CustomReference>();
            List<JSONObject> assemblies = new List<JSONObject>();
            foreach (Appearance appaearance in layoutInfo.Appearances)
            {
                if (appaearance is CustomControlAppearance)
                {
                    CustomControlAppearance custom = (CustomControlAppearance)appaearance;
                    // This is a second CreateControl call, so it yields a JSON object separate
                    // from the one held in controls.
                    assemblies.Add(custom.CreateControl());
                    if (custom.CustomReferences != null && custom.CustomReferences.Count > 0)
                    {
                        references.AddRange(custom.CustomReferences);
                    }
                }
            }
            if (assemblies.Count > 0)
            {
                customreferences.Put("assemblies", assemblies);
            }
            if (references.Count > 0)
            {
                customreferences.Put("references", references);
            }
            string isForbitUpdate = ConfigurationManager.AppSettings["IsForbitUpdate"];
            // The application setting "1" forces the flag on; otherwise the form appearance's
            // ForbitUpdate is used, or false when the layout has no form appearance.
            if (!string.IsNullOrEmpty(isForbitUpdate) && isForbitUpdate == "1")
                customreferences.Put("isForbitUpdate", true);
            else
            {
                //基于系统参数强制禁止调整列序
                bool isForbitFormUpdate = (layoutInfo.GetFormAppearance() == null) ? false : layoutInfo.GetFormAppearance().ForbitUpdate;
                customreferences.Put("isForbitUpdate", isForbitFormUpdate);
            }
            // Always written, even when no custom controls exist.
            panel.Put("customreferences", customreferences);
        }
        /// <summary>
        /// 设置水印容器
        /// </summary>
        /// <param name="layoutInfo"></param>
        private void setWaterMarkParens(LayoutInfo layoutInfo)
        {
            foreach (ControlAppearance ctl in layoutInfo.Controls)
            {
                this.setWaterMarkParen(ctl);
            }
        }
        /// <summary>
        /// Watermark and e-signature controls are skipped by setParen and appended here to the root
        /// panel whatever their Container says; since this runs after setParens, they follow the
        /// other root items.
        /// </summary>
        private void setWaterMarkParen(ControlAppearance ctlInfo)
        {
            if (ctlInfo is EntityAppearance)
            {
                EntityAppearance entity = ctlInfo as EntityAppearance;
                if (entity is HeadEntityAppearance || entity is SubHeadEntityAppearance)
                {
                    this.setWaterMarkParens(entity.Layoutinfo);
                }

            }
            if (ctlInfo is WaterMarkAppearance || ctlInfo is ESignatureAppearance)
            {
                string key = ctlInfo.Key;
                if (controls.ContainsKey(key))
                {
                    JSONObject control = controls[key];
                    JSONObject ctrlContainer = null;

                    {
                        ctrlContainer = panel;
                    }
                    JSONArray items = null;
                    if (ctrlContainer.ContainsKey("items"))
                    {
                        items = (JSONArray)ctrlContainer["items"];
                    }
                    if (items == null)
                    {
                        items = new JSONArray();
                        ctrlContainer.Put("items", items);
                    }
                    items.Add(control);
                }
            }
        }

        #region 设置变更监听
        /// <summary>
        /// Wires change listeners: a field registers with its controlling field, a sub-entry marks
        /// its parent entry, entries are collected for setEntryFireUpdate, and any control with a
        /// ControlKey registers with that control.
        /// </summary>
        private void setChangeListeners(ControlAppearance ctrl)
        {
            if (ctrl is ProxyFieldAppearance)
            {
                //设置字段上的fire，针对二义类型的主体字段
                AddFireUpdateToControlField((FieldAppearance)ctrl);
                // Returning here skips the ControlKey handling below for proxy fields.
                return;
            }
            if (ctrl is FieldAppearance)
            {
                Field field = ((FieldAppearance)ctrl).Field;
                if (field != null && !string.IsNullOrEmpty(field.ControlFieldKey))
                {
                    addChangeListener(ctrl, field.ControlFieldKey);
                }
            }
            else if (ctrl is SubEntryEntityAppearance)
            {
                SubEntryEntity entity = (SubEntryEntity)((SubEntryEntityAppearance)ctrl).Entity;
                // The parent entry must raise row-change events so the sub-entry can follow the
                // current row.
                if (entity != null && !string.IsNullOrEmpty(entity.ParentEntityKey) && controls.ContainsKey(entity.ParentEntityKey))
                {
                    JSONObject parent = controls[entity.ParentEntityKey];
                    parent["FireRowChangeEvent"] = true;
                }
                entityEntrys.Add(entity);
            }
            else if (ctrl is EntryEntityAppearance)
            {
                Entity entity = ((EntryEntityAppearance)ctrl).Entity;
                entityEntrys.Add(entity);
            }
            // A field can register with both its ControlFieldKey and its ControlKey.
            if (!string.IsNullOrEmpty(ctrl.ControlKey))
            {
                addChangeListener(ctrl, ctrl.ControlKey);
            }
        }

        /// <summary>
        /// For a field, the listener goes on the controller's inner "item" object and is dropped if
        /// there is none; other controls use the controller itself. An unknown key puts the field
        /// into listField instead.
        /// </summary>
        private void addChangeListener(ControlAppearance appearance, string ctrlFieldKey)
        {
            JSONObject ctrlController;
            if (!StringUtils.IsEmpty(ctrlFieldKey) && controls.ContainsKey(ctrlFieldKey))
            {
                ctrlController = controls[ctrlFieldKey];
                if (appearance is FieldAppearance)
                {
                    if (ctrlController.ContainsKey("item"))
                    {
                        ctrlController = ctrlController.GetJSONObject("item");
                        AddKeyToListeners(appearance, ctrlController);
                    }
                }
                else
                {
                    AddKeyToListeners(appearance, ctrlController);
                }
            }
            else
            {
                FieldAppearance fieldAppearance = appearance as FieldAppearance;
                if (fieldAppearance != null)
                {
                    listField.Add(fieldAppearance.Field);
                }
            }
        }
        /// <summary>
        /// 二义类型的主体字段添加fireUpdate属性
        /// </summary>
        /// <param name="ctrl"></param>
        private void AddFireUpdateToControlField(FieldAppearance ctrl)
        {
            // Only marks the controlling field's inner "item" for updates; unlike
            // addChangeListener it adds no listener key and records nothing when the key is
            // unknown.
            Field field = ctrl.Field;
            if (string.IsNullOrWhiteSpace(field.ControlFieldKey))
            {
                return;
            }
            JSONObject ctrlController = null;
            string refKey = field.ControlFieldKey;
            if (controls.ContainsKey(refKey))
            {
                ctrlController = controls[refKey];
            }
            if (ctrlController == null)
            {
                return;
            }
            if (ctrlController.ContainsKey("item"))
            {
                ctrlController = ctrlController.GetJSONObject("item");
                ctrlController.Put("fireUpdate", ExtUIBuilder.VISIABLE);
            }
        }

        private void AddKeyToListeners(ControlAppearance appearance, JSONObject controller)
        {
            // The array and "fireUpdate" are created together on first use; later keys are
            // appended upper-cased, and repeats are kept.
            JSONArray listeners = null;
            String listenersKey = "changeListeners";
            if (controller.ContainsKey(listenersKey))
            {
                listeners = (JSONArray)controller.Get(listenersKey);
            }
            if (listeners == null)
            {
                listeners = new JSONArray();
                controller.Put(listenersKey, listeners);
                controller.Put("fireUpdate", ExtUIBuilder.VISIABLE);
            }

            if (listeners != null)
            {
                listeners.Add((appearance.Key).ToUpperInvariant());
            }
        }
        /// <summary>
        /// Flags an entry's control with FireRowChangeEvent when one of its fields is the
        /// controlling field of an unresolved field. Example: a field with ControlFieldKey
        /// "FMaterialId" had no registered control for that key; an entry with a field keyed
        /// "FMaterialId" is flagged.
        /// </summary>
        private void setEntryFireUpdate()
        {
            IEnumerable<Field> rightFields;
            if (entityEntrys != null && listField != null)
            {
                foreach (Entity entity in entityEntrys)
                {
                    rightFields = entity.Fields
                        .Where(p =>
                            listField.FirstOrDefault(obj => string.Equals(obj.ControlFieldKey, p.Key)) != null);
                    if (rightFields.Count() > 0)
                    {
                        JSONObject entry;
                        if (controls.TryGetValue(entity.Key, out entry))
                        {
                            entry["FireRowChangeEvent"] = true;
                        }
                    }
                }
            }


        }
        #endregion 设置变更监听

        public JSONObject GetControl(string key)
        {
            // Throws KeyNotFoundException for an unknown key; lookup ignores case.
            return controls[key];
        }

        /// <summary>
        /// Appends a control to its container's "items", creating the array when absent; header
        /// entities recurse instead of being placed, and a control whose container key is unknown
        /// is not placed at all.
        /// </summary>
        public void setParen(ControlAppearance ctlInfo)
        {
            if (ctlInfo is WaterMarkAppearance || ctlInfo is ESignatureAppearance)
            {
                return;
            }
            if (ctlInfo is EntityAppearance)
            {
                EntityAppearance entity = ctlInfo as EntityAppearance;
                if (entity is HeadEntityAppearance || entity is SubHeadEntityAppearance)
                {
                    this.setParens(entity.Layoutinfo);
                    return;
                }

            }

            string key = ctlInfo.Key;
            // Container is a comma-separated value: first the container key, then column and row
            // for table layouts.
            string container = StringUtils.GetString(ctlInfo.Container, 1, ",");

            if (controls.ContainsKey(key))
            {
                JSONObject control = controls[key];
                JSONObject ctrlContainer = null;
                if (controls.ContainsKey(container))
                {
                    ctrlContainer = controls[container];
                }
                else if (StringUtils.IsEmpty(container))
                {
                    // An empty container means the control belongs directly to the root panel.
                    ctrlContainer = panel;
                }
                else
                {
                    return;
                }
                JSONArray items = null;
                if (ctrlContainer.ContainsKey("items"))
                {
                    items = (JSONArray)ctrlContainer["items"];
                }
                if (items == null)
                {
                    items = new JSONArray();
                    ctrlContainer.Put("items", items);
                }
                if ((ctrlContainer.ContainsKey("layout")) && StringUtils.EqualsIgnoreCase(ctrlContainer.GetString("layout"), "table"))
                {
                    TableLayoutPanelAppearance table = (TableLayoutPanelAppearance)this.layoutInfo.GetControlAppearance(container);
                    // int.Parse throws if the column or row part is missing or not a number.
                    int col = int.Parse(StringUtils.GetString(ctlInfo.Container, 2, ","));
                    int row = int.Parse(StringUtils.GetString(ctlInfo.Container, 3, ","));
                    int pos = row * table.ColStyles.Count + col;
                    items[pos] = control;

                    control.Put("height", table.RowStyles[row].Height - 4);//重新设置table坐标，调整tr和td的样式，按bcp效果table的td有4px的差值
                    control.Put("width", table.ColStyles[col].Width - 4);
                }
                else
                {
                    items.Add(control);
                }
                // Mobile list and grid entities place their nested layout only when the entity
                // control itself was registered.
                if (ctlInfo.GetType().Name == "MobileListViewEntityAppearance" || ctlInfo.GetType().Name == "MobileGridListEntityAppearance" || ctlInfo.GetType().Name == "MobileProxyEntryEntityAppearance")
                {
                    var layoutinfo = ((EntityAppearance)ctlInfo).Layoutinfo;
                    this.setParens(layoutinfo);
                }
            }
        }
    }
}
