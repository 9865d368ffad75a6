/*
 * Tracks whether a form model's data package has changed, and removes untouched empty entry rows.
 * ClearDirty walks the object tree and attaches a PropertyChanged tracker to each newly created
 * object, meaning one not loaded from the database; the trackers are stored in a
 * ConditionalWeakTable keyed by the object. GetDirty walks the same tree, using DataEntityState
 * alone for loaded objects and the tracker for new ones. ClearNoDataRow walks entry collections
 * from the last row to the first and deletes new rows that CanRemove judges empty. For each
 * deletion it fires the model's delete-row event, refreshes summaries, keeps current-row indexes
 * valid and renumbers Seq. ClearDirty has to run before a new object can count as clean, because a
 * dirty new object with no tracker is treated as changed.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 	动态表单的脏数据管理器
    /// </summary>
    internal sealed class DirtyManager
    {
        // 表单模型
        private readonly AbstractDynamicFormModel _model;

        // 记录表单模型的状态是否有改动
        private ConditionalWeakTable<object, DataEntityTracker> _objHashValues;

        /// <summary>
        /// Until ClearDirty runs, the table is empty, so every new object with DataEntityDirty set
        /// counts as changed.
        /// </summary>
        public DirtyManager(AbstractDynamicFormModel model)
        {
            _model = model;
            // ConditionalWeakTable matches keys by reference and lets a tracker go away together
            // with its object, so removed rows are not kept alive here.
            _objHashValues = new ConditionalWeakTable<object, DataEntityTracker>();
        }

        #region Public

        /// <summary>
        /// 表单模型
        /// </summary>
        public AbstractDynamicFormModel Model
        {
            get { return _model; }
        }

        /// <summary>
        /// 清除主数据包包以及分录的脏，包括子分录
        /// </summary>
        public void ClearDirty()
        {
            // Replacing the table drops every existing tracker at once; registration then builds
            // fresh trackers for the current tree, so only edits made after this call mark
            // anything dirty.
            _objHashValues = new ConditionalWeakTable<object, DataEntityTracker>();
            RegisterDataEntityTracker(_model.DataObject);
        }

        /// <summary>
        /// Resets tracking for one row of the named entity and for everything below it; if the
        /// entity cannot be resolved, ClearRowDirty does nothing.
        /// </summary>
        public void ClearDirty(string entityKey, int row)
        {
            Entity entity = _model.BusinessInfo.GetEntity(entityKey);
            ClearRowDirty(entity, row);
        }

        /// <summary>
        /// 检查数据包是否有脏。这个检查可能非常耗时，请尽量不要调用此方法。
        /// 如果只是需要检查状态是否有变化，请使用DirtyFlag属性。
        /// </summary>
        /// <returns></returns>
        public bool GetDirty()
        {
            return IsDirty(_model.DataObject);
        }

        /// <summary>
        /// 递归检查数据包是否脏
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <returns></returns>
        private bool IsDirty(DynamicObject dataEntity)
        {
            // 如果数据包本身为空，则直接返回False
            if (dataEntity == null)
            {
                return false;
            }
            // 这里循环查询主包包，查询循环的时候，会根据数据包的完整性及HashCode来判断；
            // 1、如果是从数据库加载来的数据包，还要判断数据包的完整性状态，默认完整，如果
            // 有删除动作，修改为非完整；
            // 2、如果不是从数据库加载的数据包，数据包的完整性永远为完整；HashCode判断是
            // 唯一的手段；
            DataEntityState dataEntityState = dataEntity.DataEntityState;
            // Loaded objects are judged only by the state flag; no tracker is ever registered for
            // them.
            if (dataEntityState.FromDatabase)
            {
                if (dataEntityState.DataEntityDirty)
                {
                    return true;
                }
            }
            else
            {
                // For new objects the flag alone is not decisive: a registered tracker that has
                // seen no PropertyChanged means clean. An unregistered object counts as dirty, for
                // example a row added after ClearDirty.
                if (dataEntityState.DataEntityDirty)
                {
                    DataEntityTracker tracker;
                    if (_objHashValues.TryGetValue(dataEntity, out tracker))
                    {
                        if (tracker.IsDirty)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            // The first dirty descendant found ends the search, so this is depth-first with early
            // exit.
            IDataEntityType type = dataEntity.GetDataEntityType();
            // 检查复杂属性的数据包是否有脏
            foreach (IComplexProperty property in OrmUtils.GetComplexProperties(type.Properties, true))
            {
                DynamicObject subDataEntity = property.GetValueFast(dataEntity) as DynamicObject;
                if (IsDirty(subDataEntity))
                {
                    return true;
                }
            }
            // 检查集合属性的数据包是否有脏
            foreach (ICollectionProperty collectionProperty in OrmUtils.GetCollectionProperties(type.Properties, true))
            {
                // Null collections are skipped; items that are not DynamicObject become null, and
                // IsDirty returns false for null.
                IEnumerable itemList = collectionProperty.GetValueFast(dataEntity) as IEnumerable;
                if (itemList != null)
                {
                    foreach (object item in itemList)
                    {
                        DynamicObject subDataEntity = item as DynamicObject;
                        if (IsDirty(subDataEntity))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 递归注册数据包用于跟踪变化
        /// </summary>
        /// <param name="dataEntity"></param>
        private void RegisterDataEntityTracker(DynamicObject dataEntity)
        {
            if (dataEntity != null)
            {
                // The type is read before the FromDatabase check because children are walked in
                // every case: a loaded parent gets no tracker, but its new children do.
                IDataEntityType type = dataEntity.GetDataEntityType();

                // 只处理前台新增的数据包
                if (!dataEntity.DataEntityState.FromDatabase)
                {
                    // ConditionalWeakTable.Add throws if the key is already present, so the old
                    // entry is removed first; the object then starts again with a clean tracker.
                    _objHashValues.Remove(dataEntity);
                    _objHashValues.Add(dataEntity, new DataEntityTracker(dataEntity));
                }

                // 复杂属性
                foreach (IComplexProperty property in OrmUtils.GetComplexProperties(type.Properties, true))
                {
                    DynamicObject subDataEntity = property.GetValueFast(dataEntity) as DynamicObject;
                    RegisterDataEntityTracker(subDataEntity);
                }

                // 集合属性
                foreach (ICollectionProperty collectionProperty in OrmUtils.GetCollectionProperties(type.Properties, true))
                {
                    IEnumerable itemList = collectionProperty.GetValueFast(dataEntity) as IEnumerable;
                    if (itemList != null)
                    {
                        foreach (object item in itemList)
                        {
                            DynamicObject subDataEntity = item as DynamicObject;
                            RegisterDataEntityTracker(subDataEntity);
                        }
                    }
                }
            }
        }

        // 指定行清除脏
        private void ClearRowDirty(Entity entity, int row)
        {
            if (entity == null)
            {
                return;
            }
            DynamicObject entityObject;
            // 单据头，则取数据包对象
            if (entity.DynamicProperty == null)
            {
                entityObject = _model.DataObject;
            }
            // 非单据头，则取指定行
            else
            {
                DynamicObjectCollection entityCollection = _model.GetEntityDataObject(entity);
                // With no rows there is nothing to register; otherwise row is used as given, with
                // no range check here.
                if (entityCollection == null || entityCollection.Count == 0)
                {
                    entityObject = null;
                }
                else
                {
                    entityObject = entityCollection[row];
                }
            }
            RegisterDataEntityTracker(entityObject);
        }

        /// <summary>
        /// 清除引用属性的空行
        /// </summary>
        /// <param name="bForceClear">判断必录分录</param>
        public void ClearNoDataRow(bool bForceClear = false)
        {
            // Only top-level multi-row entries are taken; sub-entries are reached through
            // ChildEntitys recursion, and single-row entries are never pruned.
            var entrys = Model.BillBusinessInfo.Entrys.Where(p => p is EntryEntity && !(p is SubEntryEntity) && !(p is SingleRowEntity));
            bool subEntryKeepOne = false;
            if (Model.OpenParameter != null)
            {
                // The value of the SubEntryKeepOne open parameter is cast directly, so a non-bool
                // value throws InvalidCastException.
                object optional = Model.OpenParameter.GetCustomParameter("SubEntryKeepOne", false);
                if (!ObjectUtils.IsNullOrEmpty(optional))
                {
                    subEntryKeepOne = (bool)optional;
                }
            }
            foreach (EntryEntity entity in entrys)
            {
                // Each top-level entry collection is read from the main data object and pruned
                // starting at depth 0.
                ClearNoDataRow(entity, entity.DynamicProperty.GetValueFast(_model.DataObject) as IList, subEntryKeepOne, bForceClear);
            }
        }

        /// <summary>
        /// 清理单据的所有分录分类脏数据
        /// </summary>
        /// <param name="subEntryKeepOne">子分录是否保留一行,如果为True，则遍历子分录的时候发现只有1行，终止遍历</param>
        /// <param name="bForceClear">如果是强制清除，则不判断必录</param>
        /// <param name="depth"></param>
        /// <returns></returns>
        private bool ClearNoDataRow(EntryEntity entity, IList list, bool subEntryKeepOne = false, bool bForceClear = false, int depth = 0)
        {
            bool result = false;
            // A null or empty list returns false, meaning no rows were kept.
            if (list == null || list.Count == 0)
            {
                return result;
            }
            bool isModify = false;
            Field keyField;

            #region 必录分录不让删除行
            if (!bForceClear)
            {
                // 方寸分录必录的时候，分录内为空数据时，设置该行无效，但至少保留一行分录
                if (entity.MustInput != 0)
                {
                    if (list.Count == 1)
                    {
                        foreach (var subentity in entity.ChildEntitys)
                        {
                            int currDepth = depth;
                            // Each child call goes through RecursionLimitUtils.Run with a limit of
                            // 100 and its own copy of depth, so sibling calls do not share one
                            // counter.
                            RecursionLimitUtils.Run(ref currDepth, 100, () =>
                            {
                                ClearNoDataRow(subentity, subentity.DynamicProperty.GetValueFast(list[0] as DynamicObject) as IList, subEntryKeepOne, bForceClear, currDepth);
                            });
                        }
                        return result;
                    }
                }
            }

            #endregion 必录分录不让删除行

            // The key field decides emptiness: a row is removable only if it is new and CanRemove
            // finds its key value empty.
            keyField = entity.GetKeyField();
            if (entity is SubEntryEntity)
            {
                // 子分录保留一行
                if (list.Count == 1)
                {
                    // With subEntryKeepOne, a sub-entry holding exactly one row is kept whole, and
                    // its own children are not visited.
                    if (subEntryKeepOne)
                    {
                        return result;
                    }
                }
                // Walking backward means RemoveAt never shifts rows not yet visited; for example,
                // with rows 0, 1 and 2 where 0 and 2 are empty, removing 2 then 0 leaves row 1 at
                // index 0.
                for (int i = list.Count - 1; i >= 0; --i)
                {
                    object item;
                    DynamicObject itemDy;
                    // This re-checks the bounds on each pass because the list can shrink by more
                    // than one row while the delete-row event runs.
                    if (i >= 0 && i < list.Count)
                    {
                        item = list[i];
                        itemDy = item as DynamicObject;
                        if (this.CanRemove(itemDy, keyField))
                        {
                            RemoveRow(list, i, itemDy, entity);
                            isModify = true;
                        }
                        // 处理子分录
                        else
                        {
                            foreach (var subentity in entity.ChildEntitys)
                            {
                                int currDepth = depth;
                                RecursionLimitUtils.Run(ref currDepth, 100, () =>
                                {
                                    ClearNoDataRow(subentity, subentity.DynamicProperty.GetValueFast(itemDy) as IList, subEntryKeepOne, bForceClear, currDepth);
                                });
                            }
                            // result becomes true as soon as any row survives, and that is what
                            // the caller gets back.
                            result = true;
                        }
                    }
                }
            }
            else
            {
                int entryCurrRow = 0;
                // The current row object is captured before any deletion so that focus can be
                // restored by identity after the indexes shift.
                Model.TryGetEntryCurrentRow(entity.Key, out DynamicObject currentRow, out entryCurrRow);
                bool isClearCurr = false;
                for (int i = list.Count - 1; i >= 0; --i)
                {
                    object item;
                    DynamicObject itemDy;
                    if (i >= 0 && i < list.Count)
                    {
                        item = list[i];
                        itemDy = item as DynamicObject;
                        if (this.CanRemove(itemDy, keyField))
                        {
                            RemoveRow(list, i, itemDy, entity);
                            isModify = true;
                            isClearCurr = true;
                        }
                        // 处理子分录
                        else
                        {
                            foreach (var subentity in entity.ChildEntitys)
                            {
                                int currDepth = depth;
                                RecursionLimitUtils.Run(ref currDepth, 100, () =>
                                {
                                    ClearNoDataRow(subentity, subentity.DynamicProperty.GetValueFast(itemDy) as IList, subEntryKeepOne, bForceClear, currDepth);
                                 });
                            }
                            result = true;
                        }
                    }
                }
                if (isClearCurr && currentRow != null)
                {
                    // Example: the current row was at index 3 and rows 0 and 1 were removed, so
                    // IndexOf gives 1. If the current row itself was removed, IndexOf gives -1 and
                    // focus falls back to 0.
                    entryCurrRow = list.IndexOf(currentRow);
                    if (entryCurrRow == -1)
                    {
                        entryCurrRow = 0;
                    }
                    Model.SetEntryCurrentRowIndex(entity.Key, entryCurrRow);
                }
            }

            if (isModify)
            {
                // After any removal, Seq is renumbered from 1 so there are no gaps.
                ReSortSeqField(list, 0);
            }
            return result;
        }

        /// <summary>
        /// 递归清除分录脏数据
        /// </summary>
        /// <param name="dataEntity"></param>
        private bool ClearNoDataRow(DynamicObject dataEntity)
        {
            // This overload finds entries by walking the object's own type properties instead of
            // BillBusinessInfo entries, and it returns whether any row was kept anywhere below.
            bool exist = false;
            if (dataEntity != null)
            {
                DynamicObjectType type = dataEntity.DynamicObjectType;

                // 处理子对象集合
                foreach (IComplexProperty property in OrmUtils.GetComplexProperties(type.Properties, true))
                {
                    DynamicObject subDataEntity = property.GetValueFast(dataEntity) as DynamicObject;
                    // The recursive call is written first so it always runs; with exist first, the
                    // || would skip pruning once exist became true.
                    exist = ClearNoDataRow(subDataEntity) || exist;
                }

                // 处理子对象列表
                foreach (ICollectionProperty collectionProperty in OrmUtils.GetCollectionProperties(type.Properties, true))
                {
                    //如果是简单分录，只有一行，且只有分录行上的基本信息这个字段，认为该行是空行，不要删除该行。
                    //主要是考虑客户端显示的时候，有一个简单分录行
                    if (collectionProperty.CollectionItemPropertyType.GetCustomAttributes(typeof(SingleRowEntityAttribute), false).Length > 0)
                    {
                        continue;
                    }

                    // A collection is matched to a bill entry by equal DynamicObjectType;
                    // collections without a matching EntryEntity are left untouched.
                    EntryEntity entity = Model.BillBusinessInfo.Entrys.FirstOrDefault(entry => entry.DynamicObjectType.Equals(collectionProperty.CollectionItemPropertyType)) as EntryEntity;
                    if (entity == null)
                    {
                        continue;
                    }

                    var keyField = entity.GetKeyField();
                    var itemList = collectionProperty.GetValueFast(dataEntity) as IList;
                    if (itemList == null)
                    {
                        continue;
                    }
                    bool isModify = false;
                    for (int i = itemList.Count - 1; i >= 0; --i)
                    {
                        var item = itemList[i];
                        var itemDy = item as DynamicObject;
                        if (this.CanRemove(itemDy, keyField))
                        {
                            RemoveRow(itemList, i, itemDy, entity);
                            isModify = true;
                        }
                        else
                        {
                            // Kept rows are pruned recursively; the nested result is not used,
                            // because the row being kept already sets exist.
                            ClearNoDataRow(itemDy);
                            exist = true;
                        }
                    }
                    if (isModify)
                    {
                        ReSortSeqField(itemList, 0);
                    }
                }
            }
            return exist;
        }

        /// <summary>
        /// True when the object cannot be removed without a key field: it is null, loaded from the
        /// database, changed according to its tracker, unregistered while flagged dirty, or has a
        /// dirty child row.
        /// </summary>
        public bool IsDitry(DynamicObject obj)
        {
            return !this.CanRemove(obj, null);
        }

        /// <summary>
        /// Re-registers trackers for this object and its descendants only, leaving the rest of the
        /// tree's trackers unchanged.
        /// </summary>
        public void ClearDirty(DynamicObject obj)
        {
            RegisterDataEntityTracker(obj);
        }

        /// <summary>
        /// 是否能够安全删除，后台新增行&&该行没有脏属性
        /// 如果没有传Field，则取DynamicProperty
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        private bool CanRemove(DynamicObject obj, Field field = null)
        {
            // Null objects and rows loaded from the database are never removable.
            if (obj == null || obj.DataEntityState.FromDatabase)
            {
                return false;
            }
            if (field != null)
            {
                object value;
                // Multi-select fields are empty when their collection has no items; any other
                // value falls through to the primary-key emptiness check.
                if (field is MulAssistantField || field is MulBaseDataField)
                {
                    value = field.DynamicProperty.GetValue(obj);
                    if (value is DynamicObjectCollection)
                    {
                        return ((DynamicObjectCollection)value).Count == 0;
                    }
                }
                else if (field is MultiLangTextField)
                {
                    // A multi-language text counts as empty when it holds no locale values.
                    value = field.DynamicProperty.GetValue(obj);
                    OrmLocaleValue localeValue = value as OrmLocaleValue;
                    if (localeValue != null)
                    {
                        //是否是空的多语言文本
                        return localeValue.Count == 0;
                    }
                }
                else
                {
                    value = field.DynamicProperty.GetValueFast(obj);
                }
                // IsEmptyPrimaryKey decides for every other field type, and also when a
                // multi-value field did not hold the expected collection type.
                return value.IsEmptyPrimaryKey();
            }
            else if (obj.DataEntityState.DataEntityDirty)
            {
                DataEntityTracker tracker;
                if (_objHashValues.TryGetValue(obj, out tracker))
                {
                    if (tracker.IsDirty)
                    {
                        return false;
                    }
                    else
                    {
                        if (!CollPropertyCanRemove(obj))
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Even when the object's own flag is clean, a dirty row in a direct child
                // collection blocks removal.
                if (!CollPropertyCanRemove(obj))
                {
                    return false;
                }
            }

            return true;
        }

        private bool CollPropertyCanRemove(DynamicObject obj)
        {
            bool result = true;
            // Only direct child collections are checked, one level deep; break leaves only the
            // inner loop, and result stays false.
            foreach (ICollectionProperty property in OrmUtils.GetCollectionProperties(obj.DynamicObjectType.Properties, true))
            {
                Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection values = property.GetValueFast(obj) as DynamicObjectCollection;
                if (values != null && values.Count > 0)
                {
                    foreach (Kingdee.BOS.Orm.DataEntity.DynamicObject value in values)
                    {
                        if (value.DataEntityState.DataEntityDirty)
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 更新行 - 统一删除行方法
        /// </summary>
        /// <param name="list"></param>
        /// <param name="i"></param>
        /// <param name="itemDy"></param>
        /// <param name="entryEntity"></param>
        private void RemoveRow(IList list, int i, DynamicObject itemDy, Entity entryEntity)
        {
            // 子分录会影响父分录焦点行
            SubEntryEntity subEntryEntity = entryEntity as SubEntryEntity;
            // The branch below handles a null entity, where the row is removed with no event and
            // no summary refresh.
            if (entryEntity != null)
            {
                //清空子分录无数据的时候，先修改父分录行号，否则此时获取父分录行号返回-1导致抛出数组越界异常
                int deleteRowIndex = 0;
                int entryCurrRow = 0;
                Entity parEntity = null;
                if (subEntryEntity != null)
                {
                    // 获取修改前的当前父分录行
                    parEntity = subEntryEntity.ParentEntity;
                    // When a sub-entry row is deleted, the parent's focus is first moved to the
                    // row that owns the deleted item, so delete-row handling sees the right parent
                    // row; the original index is restored at the end.
                    entryCurrRow = Model.GetEntryCurrentRowIndex(parEntity.Key);
                    DynamicObjectCollection parentCollection;
                    if (parEntity is SubEntryEntity)
                    {
                        // For a nested sub-entry, the parent collection belongs to the grandparent
                        // object, reached through itemDy.Parent.Parent.
                        parentCollection = parEntity.DynamicProperty.GetValue<DynamicObjectCollection>((DynamicObject)((DynamicObject)itemDy.Parent).Parent);
                    }
                    else
                    {
                        parentCollection = parEntity.DynamicProperty.GetValue<DynamicObjectCollection>(Model.DataObject);
                    }
                    if (parentCollection != null)
                    {
                        // If the owning parent row is not found, IndexOf gives -1, and focus is
                        // moved to -1.
                        deleteRowIndex = parentCollection.IndexOf((DynamicObject)itemDy.Parent);
                    }
                    // 没有更新行
                    if (deleteRowIndex != entryCurrRow)
                    {
                        Model.SetEntryCurrentRowIndex(parEntity.Key, deleteRowIndex);
                    }
                }
                list.RemoveAt(i);
                if (deleteRowIndex != entryCurrRow && Model.OpenParameter != null)
                {
                    // The original parent row index is made available under ClearNoDataCurrentRow
                    // while the delete-row event runs, and is read back once the event has
                    // finished.
                    Model.OpenParameter.SetCustomParameter("ClearNoDataCurrentRow", entryCurrRow);
                }
                // The casts need the list to be a DynamicObjectCollection and the entity to be an
                // EntryEntity, or InvalidCastException is thrown.
                Model.FireModelDeleteRow(i, (EntryEntity)entryEntity, (DynamicObjectCollection)list, itemDy);
                if (Model.OpenParameter != null)
                {
                    Model.OpenParameter.GetCustomParameter("ClearNoDataCurrentRow", true);
                }
                // 汇总计算要做的事情
                foreach (Field fieldItem in entryEntity.Fields)
                {
                    // Decimal fields that have a SummaryLinkField have their totals recomputed
                    // after the row is gone.
                    if (fieldItem is DecimalField)
                    {
                        var decimalField = fieldItem as DecimalField;
                        if (!decimalField.SummaryLinkField.IsNullOrEmpty())
                        {
                            Model.SummaryDataAndFill(fieldItem, decimalField.SummaryLinkField);
                        }
                    }
                }
                //删除子分录的时候，如果修改了当前父分录的行，重新还原父分录的焦点行
                if (subEntryEntity != null && deleteRowIndex != entryCurrRow)
                {
                    // Restores the parent focus row saved before the deletion.
                    Model.SetEntryCurrentRowIndex(parEntity.Key, entryCurrRow);
                }
            }
            // 表头
            else
            {
                list.RemoveAt(i);
            }
        }

        /// <summary>
        /// 重算集合序列
        /// </summary>
        /// <param name="list"></param>
        /// <param name="row"></param>
        private void ReSortSeqField(IList list, int row)
        {
            // Each row's Seq becomes its position plus one, for example 1, 2, 3; rows whose type
            // has no Seq property are skipped.
            for (int i = row; i < list.Count; i++)
            {
                var item = list[i] as DynamicObject;
                DynamicProperty seqProperty;
                item.DynamicObjectType.Properties.TryGetValue("Seq", out seqProperty);
                if (seqProperty != null)
                {
                    item["Seq"] = i + 1;
                }
            }
        }

        #endregion Public

        #region Nested type: DataEntityTracker

        /// <summary>
        /// 数据包跟踪器
        /// </summary>
        private sealed class DataEntityTracker
        {
            /// <summary>
            /// The flag is set by the first change and is never reset; ClearDirty replaces the
            /// whole tracker instead.
            /// </summary>
            private bool _isDirty;

            /// <summary>
            /// The subscription starts at construction, so only changes made after registration
            /// count.
            /// </summary>
            public DataEntityTracker(DynamicObject dataEntity)
            {
                RegisterEvent(dataEntity);
            }

            public bool IsDirty
            {
                get { return _isDirty; }
            }

            /// <summary>
            /// 注册事件
            /// </summary>
            /// <param name="dataEntity"></param>
            private void RegisterEvent(DynamicObject dataEntity)
            {
                if (dataEntity != null)
                {
                    dataEntity.PropertyChanged += OnPropertyChanged;
                }
            }

            private void UnregisterEvent(DynamicObject dataEntity)
            {
                if (dataEntity != null)
                {
                    dataEntity.PropertyChanged -= OnPropertyChanged;
                }
            }

            private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // One change is enough to mark the object dirty, so the handler unsubscribes and
                // later changes cost nothing.
                _isDirty = true;
                UnregisterEvent(sender as DynamicObject);
            }
        }

        #endregion Nested type: DataEntityTracker
    }
}
