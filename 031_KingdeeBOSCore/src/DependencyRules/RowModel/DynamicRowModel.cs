/*
 * Gives expression code dynamic, by-name access to the fields of one entity's rows, and to fields
 * and rows of that entity's ancestor and descendant entities. A model is built for one table and
 * then pointed at one row after another with SetRowContext. Every member read or write goes
 * through TryGetHandler. It builds a handler for the name once (CreateHandler, which uses
 * TryGetRowHandles to reach the target table), caches it in _handlers, and passes the current row
 * to it. Handlers hold the route to a row, not the row itself, so the cache stays valid when the
 * row changes. Until SetRowContext is called, handlers receive a null row.
 */
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using DynamicObject = Kingdee.BOS.Orm.DataEntity.DynamicObject;

namespace Kingdee.BOS.Core.DependencyRules.RowModel
{
    /// <summary>
    /// Row model for expressions: like BOSDynamicRow, but built once for an entity and pointed at
    /// each row in turn with SetRowContext. The value handler of a key (field of this entity, of an
    /// ancestor, or of child entities; an entity key; a property of the row) is resolved once and
    /// cached; it reads the value from whatever row is current.
    /// </summary>
    public class DynamicRowModel : System.Dynamic.DynamicObject, IBOSDynamicRow
    {
        /// <summary>
        /// Metadata used to look up a name as a field key or an entity key.
        /// </summary>
        private readonly BusinessInfo _businessInfo;
        private readonly IDynamicFormModel _model;
        /// <summary>
        /// Table the model is bound to. Every route built by TryGetRowHandles starts from a row of
        /// this table.
        /// </summary>
        private readonly BOSTable _activeTable;
        /// <summary>
        /// Current row, replaced by SetRowContext. Every handler call receives it, so one cached
        /// handler serves all rows.
        /// </summary>
        private DynamicObject _activeObject;
        /// <summary>
        /// -1 means the index is unknown. It is passed only to SetValue, never to GetValue.
        /// </summary>
        private int _rowIndex = -1;
        /// <summary>
        /// Cache keyed by member name with the default case-sensitive comparer. A name that
        /// resolved to nothing is stored as null, so the metadata search runs at most once per
        /// name.
        /// </summary>
        private readonly Dictionary<string, IMemberValueHandler> _handlers = new Dictionary<string, IMemberValueHandler>();

        /// <summary>
        /// Requires a model and takes the business info from it. An entityKey that names no table
        /// makes GetTable throw ArgumentOutOfRangeException.
        /// </summary>
        public DynamicRowModel(string entityKey, IDynamicFormModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            _model = model;
            _businessInfo = model.BusinessInfo;
            _activeTable = GetTable(_businessInfo, entityKey);
        }

        /// <summary>
        /// Model-less form: _model stays null, and every handler this model creates receives that
        /// null model.
        /// </summary>
        public DynamicRowModel(string entityKey, BusinessInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            _businessInfo = info;
            _activeTable = GetTable(info, entityKey);
        }

        /// <summary>
        /// No checks. CreateHandler uses this to build a model for another table that shares this
        /// one's model and business info.
        /// </summary>
        internal DynamicRowModel(BOSTable table, IDynamicFormModel model, BusinessInfo info)
        {
            _activeTable = table;
            _model = model;
            _businessInfo = info;
        }

        private static BOSTable GetTable(BusinessInfo info, string entityKey)
        {
            BOSTable table;
            if (!info.TryGetBOSTableByKey(entityKey, out table))
            {
                throw new ArgumentOutOfRangeException("entityKey");
            }
            return table;
        }

        public DynamicObject ActiveObject
        {
            get { return _activeObject; }
        }

        public BOSTable ActiveTable
        {
            get { return _activeTable; }
        }

        public IDynamicFormModel Model
        {
            get { return _model; }
        }

        public int RowIndex
        {
            get { return _rowIndex; }
        }

        /// <summary>Points the model at a row of its entity (rowIndex -1 when unknown).</summary>
        public void SetRowContext(DynamicObject row, int rowIndex = -1)
        {
            // Only the row and index change. Cached handlers are kept because they take the row as
            // an argument.
            _activeObject = row;
            _rowIndex = rowIndex;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // Reached through `dynamic`: reading row.FQty calls this with "FQty". Returning false
            // lets the binder report a missing member.
            return TryGetMember(binder.Name, out result);
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            return TrySetMember(binder.Name, value);
        }

        /// <summary>
        /// Returns true with the handler's value for the current row. Returns false with null when
        /// the name resolves to no field, entity or row property.
        /// </summary>
        public virtual bool TryGetMember(string key, out object result)
        {
            IMemberValueHandler handler;
            if (TryGetHandler(key, out handler))
            {
                result = handler.GetValue(_activeObject);
                return true;
            }
            result = null;
            return false;
        }

        public virtual bool TrySetMember(string key, object value)
        {
            IMemberValueHandler handler;
            if (TryGetHandler(key, out handler))
            {
                // A handler that is read-only, or that stands for a collection, is rejected with a
                // ReadOnlyException carrying the localized message. No value is written.
                if (handler.IsReadonly)
                {
                    throw new ReadOnlyException(string.Format(ResManager.LoadKDString("字段{0}是只读或相对是一个集合，不能赋值操作。", "002024030014344", SubSystemType.BOS, new object[0]), key));
                }
                // The row index goes along so the handler can target the current row.
                handler.SetValue(_activeObject, _rowIndex, value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same lookup as TryGetMember, but an unknown name throws KeyNotFoundException instead of
        /// returning false.
        /// </summary>
        public object GetFieldValue(string key)
        {
            object result;
            if (TryGetMember(key, out result))
            {
                return result;
            }
            throw NotFound(key);
        }

        /// <summary>The value, but the id of a base data (or related flex) field instead of its object.</summary>
        public object GetFieldSimpleValue(string key)
        {
            IMemberValueHandler handler;
            if (!TryGetHandler(key, out handler))
            {
                throw NotFound(key);
            }
            AbstractMemberValueHandler fieldHandler = handler as AbstractMemberValueHandler;
            // Only the two handler types whose CreateFieldHandler pairs them with a BaseDataField
            // or a RelatedFlexGroupField take this path. Their reference id is read directly
            // instead of the loaded object.
            if ((fieldHandler is BaseDataFieldMemberValueHandler || fieldHandler is RelatedFlexFieldMemberValueHandler) && fieldHandler.Field != null)
            {
                // GetTargetDataEntity applies the handler's route to the current row, for example
                // to reach the parent row of an ancestor field. No reachable row gives null.
                DynamicObject row = fieldHandler.GetTargetDataEntity(_activeObject) as DynamicObject;
                if (row == null)
                {
                    return null;
                }
                BaseDataField bdField = fieldHandler.Field as BaseDataField;
                // A field that is not a BaseDataField is cast to RelatedFlexGroupField, which
                // matches how CreateFieldHandler builds RelatedFlexFieldMemberValueHandler.
                return bdField != null ? bdField.RefIDDynamicProperty.GetValueFast(row)
                    : ((RelatedFlexGroupField)fieldHandler.Field).RefIDDynamicProperty.GetValueFast(row);
            }
            // Every other handler returns its usual value.
            return handler.GetValue(_activeObject);
        }

        /// <summary>
        /// Lists only fields of the active table that have a DynamicProperty. Ancestor fields,
        /// child fields, entity keys and row properties can still be read, but are not listed.
        /// </summary>
        public override IEnumerable<string> GetDynamicMemberNames()
        {
            List<string> result = new List<string>();
            foreach (BOSField field in _activeTable.Fields)
            {
                if (field.Field != null && field.Field.DynamicProperty != null)
                {
                    result.Add(field.Field.Key);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the exception without throwing it; callers write `throw NotFound(key)`. The
        /// message names both the key and the active entity.
        /// </summary>
        private KeyNotFoundException NotFound(string key)
        {
            return new KeyNotFoundException(string.Format(ResManager.LoadKDString("未能找到字段{0}，或在当前实体 {1} 的上下级中不能访问到。", "002024030014347", SubSystemType.BOS, new object[0]), key, _activeTable.Entity.Key));
        }

        private bool TryGetHandler(string name, out IMemberValueHandler handler)
        {
            // Reading the "FX" key for the first time runs CreateHandler. If it returns null, the
            // null is cached, so later reads of "FX" return false with no new search.
            if (!_handlers.TryGetValue(name, out handler))
            {
                handler = CreateHandler(name);
                _handlers[name] = handler;
            }
            return handler != null;
        }

        /// <summary>
        /// Tries the name as a field key first, then as an entity key, then as a property of the
        /// row object. A field or entity that exists but cannot be reached from the active table
        /// yields null immediately, without trying the later steps.
        /// </summary>
        private IMemberValueHandler CreateHandler(string name)
        {
            Func<object, object> rowHandle;
            Func<object, IEnumerable<object>> rowsHandle;
            BOSField bosField;
            if (_businessInfo.TryGetBOSFieldByKey(name, out bosField))
            {
                if (!TryGetRowHandles(bosField.Table, out rowHandle, out rowsHandle))
                {
                    return null;
                }
                // A null rowHandle means the field's table lies below the active one. The member
                // then yields that field's values across all matching descendant rows.
                if (rowHandle == null)
                {
                    return new CollectionFieldMemberValueValueHandler(bosField.Field.DynamicProperty, rowsHandle);
                }
                return CreateFieldHandler(bosField.Field, rowHandle);
            }
            BOSTable bosTable;
            if (_businessInfo.TryGetBOSTableByKey(name, out bosTable))
            {
                if (!TryGetRowHandles(bosTable, out rowHandle, out rowsHandle))
                {
                    return null;
                }
                if (rowHandle == null)
                {
                    // An entity below the active one is exposed as a collection of its rows.
                    return new BosDynamicRowCollectionMemberValueHander(bosTable, rowsHandle, _model, _businessInfo);
                }
                // The active entity or an ancestor yields one value: a new model bound to that
                // table, paired with the route to its row.
                return new ConstMemberValueHandler(new DynamicRowModel(bosTable, _model, _businessInfo), rowHandle);
            }
            IMemberValueHandler clrHandler;
            if (ClrMemberBinder.DynamicObjectBinder.TryGetValueHander(name, out clrHandler))
            {
                return clrHandler;
            }
            return null;
        }

        /// <summary>
        /// Field handlers. The type checks run in this order and the first match picks the handler.
        /// Any other field gets DynamicObjectMemberValueHandler.
        /// </summary>
        private IMemberValueHandler CreateFieldHandler(Field field, Func<object, object> rowHandle)
        {
            // sub-head fields live in a one-row child collection of the row
            SubHeadEntity subHead = field.Entity as SubHeadEntity;
            if (subHead != null)
            {
                // The old route is copied into toRow before rowHandle is reassigned. A lambda that
                // called rowHandle itself would see the new value and call itself forever.
                Func<object, object> toRow = rowHandle;
                rowHandle = x => BOSDynamicRow.ChechSubHead(subHead, (DynamicObject)toRow(x));
            }
            if (field is MulBaseDataField)
            {
                return new MulBDFieldMemberValueHandler(_model, (MulBaseDataField)field, rowHandle);
            }
            if (field is MulAssistantField)
            {
                return new MulAssistantFieldMemberValueHandler(_model, (MulAssistantField)field, rowHandle);
            }
            if (field is BaseDataField)
            {
                return new BaseDataFieldMemberValueHandler(_model, (BaseDataField)field, rowHandle);
            }
            if (field is RelatedFlexGroupField)
            {
                return new RelatedFlexFieldMemberValueHandler(_model, (RelatedFlexGroupField)field, rowHandle);
            }
            return new DynamicObjectMemberValueHandler(_model, field, rowHandle);
        }

        /// <summary>
        /// How to reach the target table's row from a row of the active table: the row itself, an
        /// ancestor row (walking up the parent relations), or the rows of a descendant table.
        /// </summary>
        private bool TryGetRowHandles(BOSTable targetTable, out Func<object, object> rowHandle, out Func<object, IEnumerable<object>> rowsHandle)
        {
            rowHandle = null;
            rowsHandle = null;
            // A negative result means the target lies above the active table, and a positive one
            // means below. Zero with a different table, such as a sibling entity at the same
            // level, is unreachable and gives false.
            int comparison = targetTable.CompareTo(_activeTable);
            if (comparison == 0)
            {
                if ((object)targetTable != (object)_activeTable)
                {
                    return false;
                }
                rowHandle = x => x;
                return true;
            }
            if (comparison < 0)
            {
                // Collects parent relations upward from the active table until a table no longer
                // compares greater than the target. With a sub-entry active and the head as
                // target, ups holds the sub-entry-to-entry and entry-to-head relations.
                List<BOSRelation> ups = new List<BOSRelation>();
                BOSTable parentTable = _activeTable;
                do
                {
                    BOSRelation relation = parentTable.ParentRelation;
                    if (relation == null)
                    {
                        return false;
                    }
                    ups.Add(relation);
                    parentTable = relation.ParentTable;
                }
                while (parentTable.CompareTo(targetTable) > 0);
                rowHandle = x =>
                {
                    object row = x;
                    foreach (BOSRelation relation in ups)
                    {
                        // A missing parent stops the walk and yields null instead of failing on
                        // the next GetParent.
                        if (row == null) return null;
                        row = relation.GetParent(row);
                    }
                    return row;
                };
                return true;
            }
            // Target below: collects relations from the target upward until the active table's
            // level is reached, in bottom-up order.
            List<BOSRelation> relations = new List<BOSRelation>();
            BOSTable table = targetTable;
            BOSRelation rel;
            do
            {
                rel = table.ParentRelation;
                if (rel == null)
                {
                    return false;
                }
                relations.Add(rel);
                table = rel.ParentTable;
            }
            while (table.CompareTo(_activeTable) > 0);
            // The walk reached the active table's level through a different table, so the target
            // hangs under another branch and cannot be reached.
            if ((object)table != (object)_activeTable)
            {
                return false;
            }
            // Applies the relations top-down, each level wrapping the previous rows. With the head
            // active and a sub-entry target, relations is [sub-entry-to-entry, entry-to-head]. i=1
            // gives the entries of the head row, and i=0 gives the sub-entries of all those
            // entries.
            rowsHandle = x =>
            {
                IEnumerable<object> rows = new object[] { x };
                for (int i = relations.Count - 1; i >= 0; i--)
                {
                    // The relation is copied to a per-iteration local because the lambda is run
                    // later, and the shared loop variable i would have moved on by then.
                    BOSRelation relation = relations[i];
                    rows = new LazyCollection<object, object>(rows, list =>
                    {
                        ForWriteList<object> temp = new ForWriteList<object>();
                        foreach (object item in list)
                        {
                            temp.AddRange(relation.GetItems(item));
                        }
                        return temp;
                    });
                }
                return rows;
            };
            return true;
        }
    }
}
