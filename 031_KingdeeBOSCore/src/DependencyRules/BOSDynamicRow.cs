/*
 * Exposes one data row of a business form (the active object of an active table) as a C# dynamic
 * object, so that field values anywhere in the same document can be read and written by key. Every
 * access goes through TryGetValueHandler. It resolves the key first as a field, then as a table,
 * then as a plain property of the row, and picks an IValueHandler for it. TryGetRows uses the
 * tables' sort order to decide where the wanted table lies: it is the active table itself, an
 * ancestor reached through Parent links, or a descendant whose rows are gathered through
 * BOSRelation.GetItems. The optional form model and the row index are only handed on to the value
 * handlers and to nested rows.
 */
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using DynamicObject = Kingdee.BOS.Orm.DataEntity.DynamicObject;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// BOS动态行对象，兼容指定的窗体模型对象（如BillDataModel）。
    /// 比ExDynamicRow要多一个上下级单据体间取值的能力（ActiveObject方式）
    /// </summary>
    public class BOSDynamicRow : System.Dynamic.DynamicObject, IBOSDynamicRow
    {
        /// <summary>
        /// _businessInfo resolves field and table keys. _activeObject and _activeTable are the row
        /// this wrapper stands on and its table, and every lookup is made relative to them.
        /// </summary>
        private BusinessInfo _businessInfo;
        private DynamicObject _activeObject;
        private BOSTable _activeTable;
        /// <summary>
        /// May be null when the row is built from BusinessInfo alone; BaseDataFieldValueHandler
        /// then writes straight to the row's properties instead of going through a model.
        /// </summary>
        private IDynamicFormModel _model;
        /// <summary>
        /// Stays -1 unless the four-argument model constructor sets it; it is passed only to
        /// DynamicObjectValueHandler.
        /// </summary>
        private int _rowIndex = -1;

        public BOSDynamicRow(DynamicObject activeObject, BOSTable activeTable, IDynamicFormModel model)
        {
            // Reads model.BusinessInfo before Init runs its null checks, so model must not be null
            // here.
            Init(activeObject, activeTable, model, model.BusinessInfo);
        }

        /// <summary>
        /// Shared null checks for the public constructors. The row, its table and the metadata are
        /// required; the model is not.
        /// </summary>
        private void Init(DynamicObject activeObject, BOSTable activeTable, IDynamicFormModel model, BusinessInfo info)
        {
            if (activeObject == null)
            {
                throw new ArgumentNullException("activeObject");
            }

            if (activeTable == null)
            {
                throw new ArgumentNullException("activeTable");
            }

            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            _activeObject = activeObject;
            _activeTable = activeTable;
            _model = model;
            _businessInfo = info;
        }

        /// <param name="entityKey">是排序的编号，不是EntityType的Key</param>
        public BOSDynamicRow(DynamicObject activeObject, string entityKey, IDynamicFormModel model)
            : this(activeObject, entityKey, model, -1)
        {
        }

        /// <summary>
        /// Looks the table up by entityKey in model.BusinessInfo. An unknown key raises
        /// ArgumentOutOfRangeException rather than leaving the row without a table.
        /// </summary>
        public BOSDynamicRow(DynamicObject activeObject, string entityKey, IDynamicFormModel model, int rowIndex)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            _businessInfo = model.BusinessInfo;
            this.RowIndex = rowIndex;
            BOSTable activeTable;
            if (_businessInfo.TryGetBOSTableByKey(entityKey, out activeTable))
            {
                Init(activeObject, activeTable, model, model.BusinessInfo);
            }
            else
            {
                throw new ArgumentOutOfRangeException("entityKey");
            }
        }

        /// <param name="entityKey">是排序的编号，不是EntityType的Key</param>
        public BOSDynamicRow(DynamicObject activeObject, string entityKey, BusinessInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            _businessInfo = info;

            BOSTable activeTable;
            if (_businessInfo.TryGetBOSTableByKey(entityKey, out activeTable))
            {
                // Passes null as the model, so every handler built later receives no model.
                Init(activeObject, activeTable, null, info);
            }
            else
            {
                throw new ArgumentOutOfRangeException("entityKey");
            }
        }

        /// <summary>
        /// Used internally to wrap related rows found during a lookup. It skips Init's null checks
        /// and keeps RowIndex at -1.
        /// </summary>
        internal BOSDynamicRow(DynamicObject dynamicObject, BOSTable bosTable, IDynamicFormModel model,
            BusinessInfo businessInfo, int rowIndex = -1)
        {
            _activeObject = dynamicObject;
            _activeTable = bosTable;
            _model = model;
            _businessInfo = businessInfo;
            this.RowIndex = -1;
        }

        public DynamicObject ActiveObject
        {
            get { return _activeObject; }
        }

        public int RowIndex
        {
            get { return _rowIndex; }
            private set
            {
                _rowIndex = value;
            }
        }

        public BOSTable ActiveTable
        {
            get { return _activeTable; }
        }

        public IDynamicFormModel Model
        {
            get { return _model; }
        }

        /// <summary>
        /// Entry point for dynamic member reads such as row.SomeKey. Returning false lets the
        /// runtime binder report the unknown member.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            IValueHandler valueHandler;
            if (TryGetValueHandler(binder.Name, out valueHandler))
            {
                result = valueHandler.GetValue();
                return true;
            }

            result = null;
            return false;
        }

        /// <summary>
        /// For dynamic assignment, an unresolved name returns false to the binder. A resolved but
        /// read-only handler throws ReadOnlyException instead; this includes a child table, whose
        /// collection handler is always read-only.
        /// </summary>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            IValueHandler valueHandler;
            if (TryGetValueHandler(binder.Name, out valueHandler))
            {
                if (valueHandler.IsReadonly)
                {
                    // 只读或单据体（子实体）
                    throw new ReadOnlyException(string.Format(ResManager.LoadKDString("字段{0}是只读或相对是一个集合，不能赋值操作。", "002024030014344", SubSystemType.BOS, new object[0]), binder.Name));
                }

                valueHandler.SetValue(value);
                return true;
            }

            return false;
        }

        public object GetFieldValue(string key)
        {
            IValueHandler valueHandler;
            if (TryGetValueHandler(key, out valueHandler))
            {
                return valueHandler.GetValue();
            }

            // The message names the key and the active entity. An unknown key and a key that
            // cannot be reached from this row produce the same error.
            throw new KeyNotFoundException(string.Format(ResManager.LoadKDString("未能找到字段{0}，或在当前实体 {1} 的上下级中不能访问到。", "002024030014347", SubSystemType.BOS, new object[0]), key, this.ActiveTable.Entity.Key));
        }

        /// <summary>
        /// 返回PK值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object GetFieldSimpleValue(string key)
        {
            IValueHandler valueHandler;

            if (TryGetValueHandler(key, out valueHandler))
            {
                //默认是返回BaseDataFieldValueHandler;
                if (valueHandler is BaseDataFieldValueHandler)
                {
                    // For a base data field, returns the stored reference id from the handler's
                    // row, rather than the BaseFieldDynamicRow wrapper that GetValue would build.
                    BaseDataFieldValueHandler bdField = (BaseDataFieldValueHandler)valueHandler;

                    if (bdField.Field != null)
                    {
                        return bdField.Field.RefIDDynamicProperty.GetValueFast(bdField.Object);
                    }
                }

                if (valueHandler is RelatedFlexFieldValueHandler)
                {
                    // Related flex group fields are treated the same way and read their reference
                    // id property.
                    RelatedFlexFieldValueHandler bdField = (RelatedFlexFieldValueHandler)valueHandler;

                    if (bdField.Field != null)
                    {
                        return bdField.Field.RefIDDynamicProperty.GetValueFast(bdField.Object);
                    }
                }

                // Any other handler, or one with no Field, falls back to the full value.
                return valueHandler.GetValue();
            }

            throw new KeyNotFoundException(string.Format(ResManager.LoadKDString("未能找到字段{0}，或在当前实体 {1} 的上下级中不能访问到。", "002024030014347", SubSystemType.BOS, new object[0]), key, this.ActiveTable.Entity.Key));
        }

        /// <summary>
        /// Non-dynamic counterpart of TrySetMember: it throws KeyNotFoundException instead of
        /// returning false when the key resolves to nothing.
        /// </summary>
        public void SetFieldValue(string key, object value)
        {
            IValueHandler valueHandler;
            if (TryGetValueHandler(key, out valueHandler))
            {
                if (valueHandler.IsReadonly)
                {
                    // 只读或单据体（子实体）
                    throw new ReadOnlyException(string.Format(ResManager.LoadKDString("字段{0}是只读或相对是一个集合，不能赋值操作。", "002024030014344", SubSystemType.BOS, new object[0]), key));
                }

                valueHandler.SetValue(value);
                return;
            }

            throw new KeyNotFoundException(string.Format(ResManager.LoadKDString("未能找到字段{0}，或在当前实体 {1} 的上下级中不能访问到。", "002024030014347", SubSystemType.BOS, new object[0]), key, this.ActiveTable.Entity.Key));
        }

        /// <summary>
        /// String-keyed, overridable variants of the dynamic members, for keys known only at run
        /// time. A read with an unknown key returns false rather than throwing.
        /// </summary>
        public virtual bool TryGetMember(string key, out object result)
        {
            IValueHandler valueHandler;
            if (TryGetValueHandler(key, out valueHandler))
            {
                result = valueHandler.GetValue();
                return true;
            }

            result = null;
            return false;
        }

        public virtual bool TrySetMember(string key, object value)
        {
            IValueHandler valueHandler;
            if (TryGetValueHandler(key, out valueHandler))
            {
                if (valueHandler.IsReadonly)
                {
                    // 禁止单据体字段赋值操作
                    throw new ReadOnlyException(string.Format(ResManager.LoadKDString("字段{0}是只读或相对是一个集合，不能赋值操作。", "002024030014344", SubSystemType.BOS, new object[0]), key));
                }

                valueHandler.SetValue(value);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lists only those fields of the active table that have a dynamic property. Keys in parent
        /// or child tables, table keys and plain properties still resolve through
        /// TryGetValueHandler, although they are not listed here.
        /// </summary>
        public override IEnumerable<string> GetDynamicMemberNames()
        {
            var fields = this._activeTable.Fields;
            var result = new List<string>(fields.Count);

            foreach (var field in fields)
            {
                if (field.Field != null)
                {
                    if (field.Field.DynamicProperty != null)
                    {
                        result.Add(field.Field.Key);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 得到对应对象的值处理类。
        /// 此方法处理了上下级对象时的读取，是对应的对行进行执行。
        /// </summary>
        /// <param name="name"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
        private bool TryGetValueHandler(string name, out IValueHandler handler)
        {
            BOSField bosField;
            // Field keys take precedence over table keys, and table keys over plain properties.
            // Once a name is found as a field, a failed row lookup ends the search with false;
            // table and property lookups are not tried.
            if (_businessInfo.TryGetBOSFieldByKey(name, out bosField))
            {
                DynamicObject row;
                IEnumerable<object> rows;
                if (TryGetRows(bosField.Table, out row, out rows))
                {
                    // A single row (the same table or an ancestor) gets a per-row handler. A
                    // descendant table yields many rows, so the field is read across the whole
                    // collection.
                    if (row != null)
                    {
                        handler = GetValueHandlerFromRow(bosField, row);
                    }
                    else if (rows != null)
                    {
                        handler = new CollectionFieldValueValueHandler(bosField.Field, rows);
                    }
                    else
                    {
                        handler = null;
                        return false;
                    }
                    return true;
                }
            }
            else
            {
                BOSTable bosTable;
                if (_businessInfo.TryGetBOSTableByKey(name, out bosTable))
                {
                    DynamicObject row;
                    IEnumerable<object> rows;
                    if (TryGetRows(bosTable, out row, out rows))
                    {
                        if (row != null)
                        {
                            // A table key that reaches one row returns a nested BOSDynamicRow.
                            // Lookups can then chain from that row, with its table as the active
                            // one.
                            handler = new ConstValueHandler(new BOSDynamicRow(row, bosTable, _model, _businessInfo));
                        }
                        else if (rows != null)
                        {
                            // A descendant table returns a handler that turns each row into a
                            // BOSDynamicRow when it is read.
                            handler = new BosDynamicRowCollectionValueHander(bosTable, rows, _model, _businessInfo);
                        }
                        else
                        {
                            handler = null;
                            return false;
                        }
                        return true;
                    }
                }
                else
                {
                    // 要求实现了调用IDynamicObject.Get/SetValue
                    if (ClrPropertyBinder.DynamicObjectBinder.TryGetValueHander(_activeObject, name, out handler))
                    {
                        return true;
                    }
                }
            }

            handler = null;
            return false;
        }

        /// <summary>
        /// 从当前实体中获取某目标实体（或单据体项）所属的动态对象或动态对象集合。
        /// </summary>
        /// <param name="targetTable">目标插件实体（或单据体项）。</param>
        /// <param name="row">目标动态对象。</param>
        /// <param name="rows">目标动态对象集。</param>
        /// <returns>如果从当前实体中能够得到动态对象或动态对象集，则为true；否则为false。</returns>
        protected bool TryGetRows(BOSTable targetTable, out DynamicObject row, out IEnumerable<object> rows)
        {
            // A negative result means the target sorts before the active table, so it is looked
            // for among the ancestors. A positive result means it sorts after, so it is looked for
            // among the descendants.
            int comparison = targetTable.CompareTo(this._activeTable);

            // 目标实体与当前实体指向同一个实体
            if (comparison == 0)
            {
                rows = null;
                // No collection is built in this case; the active object is the only possible
                // answer.
                return TryGetRowFromActiveTable(targetTable, this._activeTable, this._activeObject, out row);
            }

            // 目标实体优先级排在当前实体之后
            if (comparison < 0)
            {
                rows = null;
                return TryGetRowFromParent(targetTable, this._activeTable, this._activeObject, out row);
            }

            // 目标实体优先级排在当前实体之前
            row = null;
            return TryGetRowsFromItems(targetTable, this._activeTable, this._activeObject, out rows);
        }

        /// <summary>
        /// 从当前实体中获取某目标实体（或单据体项）的动态对象。
        /// 【如果目标表就是activeTable，则返回activeObject】
        /// </summary>
        /// <param name="targetTable">目标实体（或单据体项）。</param>
        /// <param name="activeTable">当前实体。</param>
        /// <param name="activeObject">当前单据体行或主单据头。</param>
        /// <param name="row">目标动态对象。</param>
        /// <returns>如果从当前实体中能够得到动态对象，则为true；否则为false。</returns>
        private static bool TryGetRowFromActiveTable(BOSTable targetTable, BOSTable activeTable, DynamicObject activeObject, out DynamicObject row)
        {
            // Reference comparison: two distinct tables that compare equal by order do not match,
            // and the lookup fails.
            if ((object)targetTable == (object)activeTable)
            {
                row = activeObject;
                return true;
            }

            row = null;
            return false;
        }

        /// <summary>
        /// 从当前实体中获取父实体的动态对象。
        /// </summary>
        /// <param name="targetTable">目标实体（或单据体项）。</param>
        /// <param name="activeTable">当前实体。</param>
        /// <param name="activeObject">当前单据体数据行或主单据头。</param>
        /// <param name="row">目标动态对象。</param>
        /// <returns>如果从当前实体中能够得到动态对象，则为true；否则为false。</returns>
        private static bool TryGetRowFromParent(BOSTable targetTable, BOSTable activeTable, DynamicObject activeObject, out DynamicObject row)
        {
            BOSTable parentTable = activeTable;
            DynamicObject parentObject = activeObject;

            // Walks up at least once, and keeps going while the table reached still sorts after
            // the target. It stops at the first ancestor that does not sort after the target, and
            // that ancestor's row is returned only when it is the target table itself.
            do
            {
                BOSRelation relation = parentTable.ParentRelation;

                // Reaching a root table before the target means the target is not an ancestor of
                // the active table.
                if (relation == null)
                {
                    row = null;
                    return false;
                }

                // The data row moves up through its Parent link in step with the table. For
                // example, a sub-entry row goes to its entry row, then to the head when the head
                // is the target.
                parentObject = (DynamicObject)relation.GetParent(parentObject);
                parentTable = relation.ParentTable;
            }
            while (parentTable.CompareTo(targetTable) > 0);

            // A table that sorts at or before the target but is not the target means the target
            // lies on another branch.
            if ((object)parentTable != (object)targetTable)
            {
                row = null;
                return false;
            }

            row = parentObject;
            return true;
        }

        /// <summary>
        /// 从当前实体中获取实体项的动态对象集。
        /// </summary>
        /// <param name="targetTable">目标实体项。</param>
        /// <param name="activeTable">当前实体。</param>
        /// <param name="activeObject">当前单据体数据行或主单据头。</param>
        /// <param name="rows">目标动态对象集。</param>
        /// <returns>如果从当前实体中能够得到动态对象集，则为true；否则为false。</returns>
        private static bool TryGetRowsFromItems(BOSTable targetTable, BOSTable activeTable, DynamicObject activeObject, out IEnumerable<object> rows)
        {
            // Walks up from the target, not from the active table, recording each relation until
            // it reaches a table that does not sort after the active one.
            BOSTable parentTable = targetTable;

            //记下所有向上追溯的关联关系
            List<BOSRelation> relations = new List<BOSRelation>();
            BOSRelation relation;
            do
            {
                relation = parentTable.ParentRelation;

                if (relation == null)
                {
                    rows = null;
                    return false;
                }
                relations.Add(relation);
                parentTable = relation.ParentTable;
            }
            while (parentTable.CompareTo(activeTable) > 0);

            //当某级父子关系的父与当前实体不相符时，返回false
            if ((object)parentTable != (object)activeTable)
            {
                rows = null;
                return false;
            }

            //按照向上追溯关联关系的反序，将目标实体的最后一个关系对象回溯到当前实体
            IEnumerable<object> rowsTemp = new object[] { activeObject };

            // Applies the relations starting from the one nearest the active table. Example:
            // active head H, target sub-entry S under entry E, so relations holds [E→S, H→E]. The
            // first step turns {head} into all E rows, and the second turns those into every S row
            // under all of them. rows therefore spans the whole subtree, not a single entry.
            for (int i = relations.Count - 1; i >= 0; i--)
            {
                rowsTemp = new LazyCollection<object, object>(rowsTemp, CreateGetItemsFunc(relations[i]));
            }

            rows = rowsTemp;
            return true;
        }

        private static Func<IEnumerable<object>, IEnumerable<object>> CreateGetItemsFunc(BOSRelation relation)
        {
            return (list) =>
            {
                // Builds one flat list of child rows in parent order. A parent with an empty child
                // collection adds nothing.
                var temp = new ForWriteList<object>();
                foreach (var item in list)
                {
                    temp.AddRange(relation.GetItems(item));
                }
                return temp;
            };
        }

        private IValueHandler GetValueHandlerFromRow(BOSField field, DynamicObject row)
        {
            // Fields of a sub-head entity live in a one-row child collection. The row is first
            // switched to that child row, which is created if missing, before a handler is built.
            var subHead = field.Field.Entity as SubHeadEntity;
            if (subHead != null)
            {
                row = ChechSubHead(subHead, row);
            }
            //多选基础资料
            if (field.Field is MulBaseDataField)
            {
                // The type checks run in this order and the first match decides, so a field that
                // matches several of these types takes the earliest branch.
                return new MulBDFieldValueHandler(_model, field.Field as MulBaseDataField, row);
            }
            //辅助资料类型的多选基础资料
            else if (field.Field is MulAssistantField)
            {
                // Only the DynamicObjectValueHandler branches receive RowIndex.
                return new DynamicObjectValueHandler(_model, field.Field, row, RowIndex);
            }
            //基础资料
            else if (field.Field is BaseDataField)
            {
                return new BaseDataFieldValueHandler(_model, field.Field as BaseDataField, row);
            }
            else if (field.Field is RelatedFlexGroupField)
            {
                return new RelatedFlexFieldValueHandler(_model, field.Field as RelatedFlexGroupField, row);
            }
            else //其他
            {
                return new DynamicObjectValueHandler(_model, field.Field, row, RowIndex);
            }
        }

        /// <summary>
        /// Returns activeObject unchanged when its type name already matches the sub-head type.
        /// Otherwise it reads the sub-head collection off activeObject, creates and stores the
        /// collection if absent, adds a new instance if it is empty, and returns the first element.
        /// As a result, even a read can add a sub-head row to the data.
        /// </summary>
        internal static DynamicObject ChechSubHead(Kingdee.BOS.Core.Metadata.EntityElement.SubHeadEntity subHead, DynamicObject activeObject)
        {
            if (activeObject != null && activeObject.DynamicObjectType.Name != subHead.DynamicObjectType.Name)
            {
                // 动态创建一个
                IList fatherSubHead = subHead.DynamicProperty.GetValueFast(activeObject) as IList;
                ICollectionProperty colType = subHead.DynamicProperty as ICollectionProperty;

                if (fatherSubHead == null)
                {
                    fatherSubHead = new DynamicObjectCollection((DynamicObjectType)colType.CollectionItemPropertyType, activeObject);
                    subHead.DynamicProperty.SetValue(activeObject, fatherSubHead);
                }

                if (fatherSubHead.Count == 0)
                {
                    // 动态创建子表对象
                    fatherSubHead.Add(colType.CollectionItemPropertyType.CreateInstance());
                }

                // 循环获取
                activeObject = (DynamicObject)fatherSubHead[0];
            }

            return activeObject;
        }
    }
}
