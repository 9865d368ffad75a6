/*
 * Holds a form's metadata: one BusinessInfo with the form element, entities and fields, plus one
 * or more layouts kept in a list and in two lookups, by Key and by Id. Layouts enter through
 * AddLayoutInfo, which also registers them for Cleanup. During deserialization BeginInit and
 * EndInit bracket the load, so that EndInit can rebuild the lookups and bind entity and field
 * appearances to their business elements. Several properties read straight from the form element
 * in BusinessInfo, and the single-layout helpers work on the first layout. Copies come from Clone,
 * CloneAll, CreateCopy or CreateNewFormByCopy; CreateNewInstance lets subclasses keep their own
 * type.
 */
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FormWizard;
using Kingdee.BOS.Core.Metadata.StateTracker;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 动态表单
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class FormMetadata : AbstractBusinessMetadata, ISupportInitialize, IMetadataCleanup
    {
        /// <summary>
        /// Last snapshot made by CreateCopy; it is null until CreateCopy is called.
        /// </summary>
        private FormMetadata _copy;
        /// <summary>
        /// True between BeginInit and EndInit. While it is set, AddLayoutInfo only indexes a layout
        /// and does not append it to the list.
        /// </summary>
        private bool _isIniting = false;

        /// <summary>
        /// 表单中包含的布局的集合（不能直接通过强类型的API来操作布局）
        /// </summary>
        protected Dictionary<string, LayoutInfo> _layoutInfosByKey = new Dictionary<string, LayoutInfo>();
        /// <summary>
        /// Lookup by layout Id. Layouts whose Id is null or empty are never entered here.
        /// </summary>
        protected Dictionary<string, LayoutInfo> _layoutInfosByID = new Dictionary<string, LayoutInfo>();
        /// <summary>
        /// Ordered list of layouts. Index 0 is the layout used by GetLayoutInfo and the other
        /// single-layout helpers.
        /// </summary>
        protected List<LayoutInfo> _layoutInfoList = new List<LayoutInfo>();

        /// <summary>
        /// 表单中的业务对象
        /// </summary>
        private BusinessInfo _businessInfo = new BusinessInfo();

        public FormMetadata() { }

        /// <summary>
        /// 通过表单的业务对象信息和表单包含的布局构造动态表单元数据
        /// </summary>
        /// <param name="info">动态表单的业务对象信息，包含实体，字段，动态对象。。。</param>
        /// <param name="layoutInfoList">动态表单中包含的布局集合</param>
        public FormMetadata(BusinessInfo info, List<LayoutInfo> layoutInfoList)
        {
            // The given list is kept by reference, and neither lookup is filled here.
            // GetLayoutInfoByKey and GetLayoutInfobyID therefore return null until AddLayoutInfo
            // or EndInit runs.
            this._businessInfo = info;
            this._layoutInfoList = layoutInfoList;
        }

        //返回本对象的副本,主要给设计器使用
        public FormMetadata GetCopy()
        {
            // Returns null if CreateCopy has not been called on this instance.
            return this._copy;
        }

        //创建副本，主要给设计器使用
        public FormMetadata CreateCopy()
        {
            // The snapshot is replaced on each call, and GetCopy returns the latest one; the copy is also returned.
            this._copy = (FormMetadata)ObjectUtils.CreateCopy(this);
            return this._copy;
        }

        /// <summary>
        /// 获取动态表单的版本
        /// </summary>
        /// <returns></returns>
        public string GetFormVersion()
        {
            // At run time the main version is reported; otherwise the metadata's own Version is.
            if (this.RunTime)
            {
                return base.MainVersion;
            }
            return base.Version;
        }


        /// <summary>
        /// 获取表单布局的版本
        /// </summary>
        /// <returns></returns>
        public string GetLayoutViewVersion()
        {
            return base.LayoutViewVersion;
        }

        /// <summary>
        /// 标准元数据设计器中只有一个布局
        /// </summary>
        /// <returns></returns>
        public LayoutInfo GetLayoutInfo()
        {
            // Throws ArgumentOutOfRangeException when the form has no layouts.
            return this._layoutInfoList[0];
        }

        /// <summary>
        /// 通过key获取表单中的某个布局
        /// </summary>
        /// <param name="key"></param>
        /// <returns>表单中的某个布局</returns>
        public LayoutInfo GetLayoutInfoByKey(string key)
        {
            LayoutInfo layoutInfo;
            // The key lookup uses the dictionary's default case-sensitive string comparison. A
            // missing key returns null instead of throwing.
            if (this._layoutInfosByKey.TryGetValue(key, out layoutInfo))
            {
                return layoutInfo;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 通过Id获取表单中的某个布局
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public LayoutInfo GetLayoutInfobyID(string ID)
        {
            LayoutInfo layoutInfo;
            if (this._layoutInfosByID.TryGetValue(ID, out layoutInfo))
            {
                return layoutInfo;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 向动态表单中添加布局
        /// </summary>
        /// <param name="layoutInfo"></param>
        public void AddLayoutInfo(LayoutInfo layoutInfo)
        {
            // The layout is appended to the list only outside initialization, because during
            // EndInit the list already holds it and is being enumerated.
            if (!this._isIniting)
            {
                this._layoutInfoList.Add(layoutInfo);
                this.AddElementToCleaners(layoutInfo);
            }

            // A second layout with an already indexed Key still goes into the list, but the Key
            // lookup keeps pointing at the first one.
            if (!this._layoutInfosByKey.ContainsKey(layoutInfo.Key))
            {
                this._layoutInfosByKey.Add(layoutInfo.Key, layoutInfo);
                // AddElementToCleaners ignores objects already registered, so the repeated calls
                // in this method register the layout at most once.
                this.AddElementToCleaners(layoutInfo);
            }

            // Only layouts with a non-empty Id are indexed by Id.
            if (!string.IsNullOrEmpty(layoutInfo.Id) && !this._layoutInfosByID.ContainsKey(layoutInfo.Id))
            {
                this._layoutInfosByID.Add(layoutInfo.Id, layoutInfo);
                this.AddElementToCleaners(layoutInfo);
            }
        }

        /// <summary>
        /// 移除布局，用于删除ID为NULL的布局
        /// </summary>
        /// <param name="layoutKey"></param>
        public void RemoveLayoutInfo(string layoutKey)
        {
            string layoutID = null;

            // Unknown keys are ignored without error.
            if (!this._layoutInfosByKey.ContainsKey(layoutKey))
            {
                return;
            }

            layoutID = this._layoutInfosByKey[layoutKey].Id;
            // Removes the first list entry whose Key matches exactly. The break is required
            // because changing the list inside the foreach would make the next iteration throw.
            foreach (var lInfo in this._layoutInfoList)
            {
                if (lInfo.Key.Equals(layoutKey))
                {
                    this._layoutInfoList.Remove(lInfo);
                    break;
                }
            }

            this._layoutInfosByKey.Remove(layoutKey);

            // The layout stays in the cleanup list; only the list and the two lookups are updated.
            if (!string.IsNullOrEmpty(layoutID))
            {
                this._layoutInfosByID.Remove(layoutID);
            }
        }

        /// <summary>
        /// 动态表单的业务对象
        /// </summary>
        [ComplexProperty]
        public BusinessInfo BusinessInfo
        {
            // There is no setter; the business info is replaced only by the two-argument
            // constructor and by the cloning methods.
            get
            {
                return this._businessInfo;
            }
        }

        [CollectionProperty]
        public List<LayoutInfo> LayoutInfos
        {
            get
            {
                return this._layoutInfoList;
            }
        }


        /// <summary>
        /// The list is built anew on each read from the first layout's appearances, so changes to
        /// the returned list don't affect the form.
        /// </summary>
        public List<WizardStepAppearance> WizardSteps
        {
            get
            {
                List<WizardStepAppearance> steps = new List<WizardStepAppearance>();
                foreach (Appearance item in GetLayoutInfo().Appearances)
                {
                    if (item is WizardStepAppearance)
                    {
                        steps.Add(item as WizardStepAppearance);
                    }
                }
                return steps;
            }
        }

        /// <summary>
        /// 获取所有的布局
        /// </summary>
        /// <returns>返回关系/列表中的布局集合</returns>
        public List<LayoutInfo> GetLayoutInfos()
        {
            return this._layoutInfoList;
        }

        /// <summary>
        /// Reads a BarDataManager property by reflection on the static type T, not the runtime
        /// type; a null or unknown name falls back to the property named Menu. For example, with T
        /// = FormAppearance and the name "ListMenu", the ListMenu property is read. With T =
        /// IMenuSurport, only properties declared on that interface are found.
        /// </summary>
        private BarDataManager GetMenu<T>(T t, string propertyDescriptorName)
        {
            PropertyInfo pTem = null;

            if (propertyDescriptorName != null)
            {
                pTem = typeof(T).GetProperty(propertyDescriptorName);
            }
            else
            {
                pTem = typeof(T).GetProperty("Menu");
            }

            if (pTem == null)
            {
                pTem = typeof(T).GetProperty("Menu");
            }
            return (BarDataManager)pTem.GetValue(t, null);
        }

        /// <summary>
        /// Looks up the menu by case-insensitive name without reflection. A FormAppearance yields
        /// Menu or ListMenu, and null for any other name. An IMenuSurport yields ContextMenu or
        /// FloatMenu only for entry-entity appearances, and its Menu otherwise. Anything else
        /// yields null.
        /// </summary>
        private BarDataManager GetMenu(Appearance appearance, string propertyDescriptorName)
        {
            if (appearance is FormAppearance)
            {
                if (StringUtils.EqualsIgnoreCase(propertyDescriptorName, "menu"))
                {
                    return ((FormAppearance)appearance).Menu;
                }
                else if (StringUtils.EqualsIgnoreCase(propertyDescriptorName, "listmenu"))
                {
                    return ((FormAppearance)appearance).ListMenu;
                }
            }
            else if (appearance is IMenuSurport)
            {
                if (StringUtils.EqualsIgnoreCase(propertyDescriptorName, "contextmenu") && appearance is EntryEntityAppearance)
                {
                    return ((EntryEntityAppearance)appearance).ContextMenu;
                }
                else if (StringUtils.EqualsIgnoreCase(propertyDescriptorName, "floatmenu") && appearance is EntryEntityAppearance)
                {
                    return ((EntryEntityAppearance)appearance).FloatMenu;
                }
                return ((IMenuSurport)appearance).Menu;
            }
            return null;
        }


        /// <summary>
        /// 获取所有控件中ID没有重复的控件信息
        /// </summary>
        /// <param name="key">待判断的控件ID</param>
        /// <param name="name">重复控件的名称</param>
        /// <param name="excludeAppearance">排除的控件外观</param>
        /// <returns>如果key存在重复的则返回true</returns>
        public bool CheckLayoutControlsIDIsIdentity(string key, out string name, string propertyDescriptorName = null,Appearance excludeAppearance = null)
        {
            // Scans only the first layout and stops at the first hit, returning its caption
            // through name.
            name = null;
            foreach (Appearance appearance in GetLayoutInfo().Appearances)
            {
                // The excluded appearance is skipped by reference, so an appearance can be checked
                // without matching its own key.
                if (excludeAppearance != null && object.ReferenceEquals(appearance, excludeAppearance))
                {
                    continue;
                }

                // Keys compare ignoring case. For example, "tbSave" matches an appearance keyed
                // "TBSAVE" and returns true with that appearance's caption.
                if (string.Equals(key, appearance.Key, StringComparison.OrdinalIgnoreCase))
                {
                    name = appearance.Caption;
                    return true;
                }
                else if ((appearance is FormAppearance) || typeof(IMenuSurport).IsAssignableFrom(appearance.GetType()))
                {
                    BarDataManager barDataMgr = null;
                    if (appearance is FormAppearance)
                    {
                        barDataMgr = GetMenu<FormAppearance>((FormAppearance)appearance, propertyDescriptorName);
                    }
                    else
                    {
                        // The variable's static type is IMenuSurport in both branches, so GetMenu
                        // runs with T = IMenuSurport and resolves the property on the interface.
                        IMenuSurport menuSurport = (appearance is EntryEntityAppearance) ? (EntryEntityAppearance)appearance : (IMenuSurport)appearance;
                        barDataMgr = GetMenu<IMenuSurport>(menuSurport, propertyDescriptorName);
                    }
                    // A matching bar item key also counts as a duplicate, and that bar item's
                    // caption is returned.
                    if (barDataMgr != null && barDataMgr.BarItems.Any<BarItem>(p => string.Equals(key, p.Key, StringComparison.OrdinalIgnoreCase)))
                    {
                        name = barDataMgr.BarItems.FirstOrDefault<BarItem>(p => string.Equals(key, p.Key, StringComparison.OrdinalIgnoreCase)).Caption;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 克隆表单
        /// </summary>
        /// <returns>克隆出来的表单</returns>
        //注意：此方法已过时，新代码使用CloneAll方法，这个方法不会做完整的克隆
        public object Clone()
        {
            var id = this.BusinessInfo.GetForm().Id;
            // CreateNewInstance lets a subclass clone into its own type.
            FormMetadata newFrom = CreateNewInstance();
            foreach (LayoutInfo layoutInfo in this._layoutInfoList)
            {
                var layInfo = (LayoutInfo)layoutInfo.Clone();
                // The key is copied onto the clone before AddLayoutInfo, which indexes layouts by
                // Key.
                layInfo.Key = layoutInfo.Key;
                // The new instance is not initializing, so each clone is appended to its list and
                // indexed.
                newFrom.AddLayoutInfo(layInfo);

            }
            // After this Clear the copy has an empty Id lookup, so GetLayoutInfobyID on it returns
            // null for every Id.
            newFrom._layoutInfosByID.Clear();              //ID为空的布局没有加到ID和Key的字典中，这里到要清空
            // Replaces the empty BusinessInfo that the new instance was created with.
            newFrom._businessInfo = (BusinessInfo)this._businessInfo.Clone();
            return newFrom;
        }

        //完全克隆，不要遗漏赋值ID,FormID等，不要做二次有条件的赋值
        public object CloneAll()
        {
            var id = this.BusinessInfo.GetForm().Id;
            FormMetadata newFrom = CreateNewInstance();
            foreach (LayoutInfo layoutInfo in this._layoutInfoList)
            {
                // Unlike Clone, this copies both each layout and the business info with
                // ObjectUtils.CreateCopy.
                var layInfo = (LayoutInfo)ObjectUtils.CreateCopy(layoutInfo);
                layInfo.Key = layoutInfo.Key;
                newFrom.AddLayoutInfo(layInfo);
            }
            newFrom._layoutInfosByID.Clear();//ID为空的布局没有加到ID和Key的字典中，这里到要清空
            newFrom._businessInfo = (BusinessInfo)ObjectUtils.CreateCopy(this._businessInfo);
            return newFrom;
        }

        protected virtual FormMetadata CreateNewInstance()
        {
            return new FormMetadata();
        }
        /// <summary>
        /// 根据外观的TabIndex对元数据进行排序
        /// </summary>
        public void SortControlbyTabIndex()
        {
            // Sorts every layout and, inside each one, the nested layout of every entry entity
            // that has an appearance there.
            foreach (LayoutInfo layoutInfo in this._layoutInfoList)
            {
                layoutInfo.Sort();
                foreach (Entity entity in this.BusinessInfo.Entrys)
                {
                    EntityAppearance entityAppear = layoutInfo.GetEntityAppearance(entity.Key);
                    if (entityAppear != null)
                    {
                        entityAppear.Layoutinfo.Sort();
                    }
                }
            }
            {
                // Field tab indexes are then copied from the first layout only. Fields without a
                // control appearance there keep their Tabindex.
                LayoutInfo layoutInfo = GetLayoutInfo();
                List<Field> fieldList = BusinessInfo.GetFieldList();
                foreach (Field field in fieldList)
                {
                    ControlAppearance controlAppear = layoutInfo.GetAppearance(field.Key) as ControlAppearance;
                    if (controlAppear != null)
                    {
                        field.Tabindex = controlAppear.Tabindex;
                    }
                }
            }
        }


        public static string GetVersion()
        {
            return "006";
        }

        #region ISupportInitialize 成员

        /// <summary>
        /// 开始反序列化的处理，设置初始化的状态标记为true
        /// </summary>
        public void BeginInit()
        {
            // Must be paired with EndInit; until EndInit runs, AddLayoutInfo doesn't append to the
            // layout list.
            this._isIniting = true;
        }

        /// <summary>
        /// 重新构建元数据的字典关系信息
        /// </summary>
        public void EndInit()
        {
            // This loop runs while _isIniting is still true, so AddLayoutInfo only rebuilds the
            // lookups here. Resetting the flag before the loop would append each layout to the
            // list being enumerated and throw.
            foreach (LayoutInfo info in this._layoutInfoList)
            {
                this.AddLayoutInfo(info);
                foreach (EntityAppearance appearance in info.GetEntityAppearances())
                {
                    // Binds each appearance to the business element with the same key. The field
                    // binding is null when no field with that key exists.
                    appearance.Entity = this.BusinessInfo.GetEntity(appearance.Key);
                }
                foreach (FieldAppearance appearance2 in info.GetFieldAppearances())
                {
                    appearance2.Field = this.BusinessInfo.GetField(appearance2.Key);
                    // A proxy field appearance is also linked to the appearance of its field's
                    // control field, looked up in the same layout.
                    if ((appearance2 is ProxyFieldAppearance) && (appearance2.Field != null))
                    {
                        ((ProxyFieldAppearance)appearance2).ControlFieldAppearance = info.GetFieldAppearance(appearance2.Field.ControlFieldKey);
                    }
                }
            }
            // The flag is cleared last, after the lookups and bindings are rebuilt.
            this._isIniting = false;
        }
        #endregion

        #region 重载部分
        /// <summary>
        /// 动态表单的标识
        /// </summary>
        /// <value>动态表单的标识</value>
        public override string Id
        {
            get
            {
                // Reads and writes the Id of the form element in BusinessInfo, so the metadata and
                // its form element share one Id.
                return this.BusinessInfo.GetForm().Id;
            }
            set
            {
                this.BusinessInfo.GetForm().Id = value;
            }
        }

        /// <summary>
        /// 表单的建模类型
        /// </summary>
        /// <value>表单的建模类型</value>
        public override int ModelTypeId
        {
            get
            {
                // The getter reads the form element's type, while the setter stores on the base,
                // which this getter never reads back. The same split holds for ModelTypeSubId,
                // SubSystemId and Name.
                return this.BusinessInfo.GetForm().ElementType;
            }
            set
            {
                base.ModelTypeId = value;
            }
        }

        /// <summary>
        /// 表单的建模类型子类型
        /// </summary>
        /// <value>表单的建模类型子类型</value>
        public override int ModelTypeSubId
        {
            get
            {
                return this.BusinessInfo.GetForm().ModeTypeSubId;
            }
            set
            {
                base.ModelTypeSubId = value;
            }
        }

        /// <summary>
        /// 表单所属的子系统标识
        /// </summary>
        /// <value>表单所属的子系统标识</value>
        public override string SubSystemId
        {
            get
            {
                return this.BusinessInfo.GetForm().SubsysId;
            }
            set
            {
                base.SubSystemId = value;
            }
        }

        /// <summary>
        /// 动态表单名称
        /// </summary>
        /// <value>动态表单名称</value>
        public override LocaleValue Name
        {
            get
            {
                return this.BusinessInfo.GetForm().Name;
            }
            set
            {
                base.Name = value;
            }
        }
        #endregion

        #region 销毁元数据

        /// <summary>
        /// 元数据清理列表，每次添加元数据的时候往这个列表中加入对象
        /// </summary>
        private List<IMetadataCleanup> clearCommands = new List<IMetadataCleanup>();

        /// <summary>
        /// 添加IMetadataCleanup对象到清理列表中
        /// </summary>
        /// <param name="elment"></param>
        private void AddElementToCleaners(object elment)
        {
            IMetadataCleanup cleanup = elment as IMetadataCleanup;
            // Objects that don't implement IMetadataCleanup are ignored, and a duplicate check
            // keeps each one registered once. The check scans the whole list on every add.
            if (cleanup != null && !clearCommands.Contains((IMetadataCleanup)cleanup))
            {
                clearCommands.Add(cleanup);
            }
        }

        /// <summary>
        /// 清理元数据（主动释放元数据的引用关系）
        /// </summary>
        public void Cleanup()
        {
            // BusinessInfo is cleaned first, then every registered layout in the order it was
            // added.
            this.BusinessInfo.Cleanup();
            if (this.clearCommands == null)
            {
                return;
            }
            foreach (IMetadataCleanup cleanupCommand in this.clearCommands)
            {
                cleanupCommand.Cleanup();
            }
        }
        #endregion

        #region 其他方法
        public static bool IsDynamicFromId(string formId)
        {
            return ObjectUtils.IsDynamicFromId(formId);
        }

        /// <summary>
        /// 根据传入的参数复制并创建一个新的动态表单
        /// </summary>
        /// <param name="createNewFormPara">包含源动态表单元数据、新动态表单的Id和名称</param>
        /// <returns>返回新的动态表单元数据</returns>
        public static FormMetadata CreateNewFormByCopy(CreateNewFormParameter createNewFormPara)
        {
            FormMetadata sourceFormMetadata = createNewFormPara.SourceFormMetadata;
            string newFormId = createNewFormPara.NewFormId;
            LocaleValue newFormName = createNewFormPara.NewFormName;

            // A null source gives null rather than an exception.
            if (sourceFormMetadata == null)
            {
                return null;
            }
            // Starts from the legacy Clone and copies across the base object id and dev type.
            // SourceFormId records which form was copied.
            FormMetadata sourceFormMetaData1 = sourceFormMetadata.Clone() as FormMetadata;
            sourceFormMetaData1.BaseObjectId = sourceFormMetadata.BaseObjectId;
            sourceFormMetaData1.DevType = sourceFormMetadata.DevType;
            sourceFormMetaData1.SourceFormId = sourceFormMetadata.Id;
            int i;
            // An inheritance chain of more than one entry has its last entry replaced by the new
            // form. For example, descriptions A, B, C with new id N become A, B, N, and
            // InheritPath becomes ",N,B,A," because the ids are joined newest first between two
            // empty ends.
            if (sourceFormMetadata.InheritPathDescription.Count > 1)
            {
                sourceFormMetaData1.IsInheritElement = sourceFormMetadata.IsInheritElement;
                sourceFormMetaData1.FirstNonExtendObjectID = newFormId;
                sourceFormMetaData1.InheritPathDescription.Clear();
                for (i = 0; i < sourceFormMetadata.InheritPathDescription.Count - 1; i++)
                {
                    sourceFormMetaData1.InheritPathDescription.Add(sourceFormMetadata.InheritPathDescription[i]);
                }
                sourceFormMetaData1.InheritPathDescription.Add(new Tuple<string, LocaleValue>(newFormId, newFormName));
                List<string> inheritPath = new List<string>();
                inheritPath.Add("");
                for (int j = sourceFormMetaData1.InheritPathDescription.Count - 1; j >= 0; j--)
                {
                    inheritPath.Add(sourceFormMetaData1.InheritPathDescription[j].Item1);
                }
                inheritPath.Add("");
                sourceFormMetaData1.InheritPath = string.Join(",", inheritPath);
            }
            BusinessInfo sourceBIInfo = sourceFormMetadata.BusinessInfo;
            BusinessInfo targetBIInfo = sourceFormMetaData1.BusinessInfo;
            // Elements are matched by key, and keys missing on the copy are skipped.
            foreach (Element sourceElment in sourceBIInfo.Elements)
            {
                Element targetElment = targetBIInfo.GetElement(sourceElment.Key);
                if (targetElment == null)
                {
                    continue;
                }
                if (sourceElment is Form)
                {
                    Form targetForm = targetElment as Form;
                    // The form element gets the new id and has its links, bill trackers, code
                    // rule, bill type parameter, note and permission settings reset, so none of
                    // these carry over from the source.
                    targetForm.Id = newFormId;
                    targetForm.LinkSet = new LinkTableSet();
                    targetForm.LinkSet.LinkEntitys = new List<LinkEntity>();
                    targetForm.BillTrackers = new List<BillTrackerElement>();
                    targetForm.BillCodeRule = "";
                    targetForm.BillTypePara = "";
                    targetForm.Note = "";
                    targetForm.PermissionObjectId = "";
                    targetForm.PermissionConfig.PermissionObject = null;
                    targetForm.SupportPermissionControl = 0;
                    continue;
                }
                else
                {
                    // Every other element takes the source element's Id.
                    targetElment.Id = sourceElment.Id;
                }
            }
            List<LayoutInfo> targetCopyLayouInfos = sourceFormMetaData1.LayoutInfos;

            foreach (LayoutInfo sourceLayoutInfo in sourceFormMetadata.LayoutInfos)
            {
                //适配无FORM布局
                LayoutInfo targetCopyLayoutInfo = targetCopyLayouInfos.FirstOrDefault(item => StringUtils.EqualsIgnoreCase(item.Key, sourceLayoutInfo.Key));
                // Layouts are matched by key ignoring case; a source layout with no counterpart in
                // the copy is skipped.
                if (targetCopyLayoutInfo == null)
                {
                    continue;
                }
                // Layout and appearance ids are copied from the source, with appearances matched
                // by key.
                targetCopyLayoutInfo.Id = sourceLayoutInfo.Id;
                foreach (Appearance sourceAppearance in sourceLayoutInfo.Appearances)
                {
                    Appearance tarAppearance = targetCopyLayoutInfo.GetAppearance(sourceAppearance.Key);
                    tarAppearance.Id = sourceAppearance.Id;
                }
            }
            return sourceFormMetaData1;
        }
        #endregion

        #region 扩展属性
        public override void DeserExtendProperties(JSONObject props)
        {
            base.DeserExtendProperties(props);
            // The form element's FuncInterfaces round-trips through the "FuncInterfaces" key after
            // the base has handled its own properties. SerExtendProperties below writes the same
            // key.
            this.BusinessInfo.GetForm().FuncInterfaces = KDDynamicObjectJsonConvertHelper.Deserialize<ObjectFuncInterfaces>(props.GetString("FuncInterfaces"));
        }
        public override JSONObject SerExtendProperties()
        {
            JSONObject obj = base.SerExtendProperties();
            obj["FuncInterfaces"] = KDDynamicObjectJsonConvertHelper.Serialize(this.BusinessInfo.GetForm().FuncInterfaces);
            return obj;
        }
        #endregion
    }
}
