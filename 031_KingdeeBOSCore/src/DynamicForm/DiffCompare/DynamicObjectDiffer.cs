/*
 * Compares a current data object with a base one, using the entity layout in a BusinessInfo, and
 * returns a ModifyChangeObject tree of what differs. Compare walks the header (the first entity),
 * the first row of each sub-header and each entry. Entry rows are paired by Id through ListSync:
 * unmatched rows are recorded as added or deleted, and matched rows are compared field by field
 * through WriteObject. Child entries are compared for each current row against the base row with
 * the same Id. Field values are compared with comparers built per property type and cached in the
 * instance.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Kingdee.BOS.Core.DynamicForm.DiffCompare
{
    /// <summary>
    /// 对象（实体对象）差异比较
    /// </summary>
    public class DynamicObjectDiffer
    {
        /// <summary>
        /// Holds one comparer per property type; CreateEqualsFunc builds it on first need, and it
        /// is reused for later fields of the same type for the life of this instance.
        /// </summary>
        private readonly Dictionary<Type, Func<object, object, Boolean>> _equalsFuncCache;
        private BusinessInfo _info;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="info">业务信息</param>
        public DynamicObjectDiffer(BusinessInfo info)
        {
            _info = info;            
            _equalsFuncCache = new Dictionary<Type, Func<object, object, bool>>();            
        }

        /// <summary>
        /// 对象比较
        /// </summary>
        /// <param name="currentEntity">当前对象实体</param>
        /// <param name="baseEntity">除当前实体之外的对象（如原实体）</param>
        /// <returns>返回Diffobject变更对象，可能是修改、删除、新增对象之一</returns>
        public ChangeObject Compare(DynamicObject currentEntity, DynamicObject baseEntity)
        {
            // Both objects and a business info with at least one entity are required; each missing
            // case throws ArgumentNullException before any comparing starts.
            if (currentEntity == null)
                throw new ArgumentNullException("currentEntity");
            if (baseEntity == null)
                throw new ArgumentNullException("baseEntity");

            if (_info == null || _info.Entrys == null || _info.Entrys.Count == 0)
                throw new ArgumentNullException("BusinessInfo");            

            // The first entity is taken as the header. Its fields and the sub-header fields are
            // all written into the one root change object, keyed by field key.
            Entity rootEntity = _info.Entrys[0];
            ModifyChangeObject changeObj = new ModifyChangeObject();
            WriteObject(changeObj, rootEntity, currentEntity, baseEntity);

            //子单据体
            IEnumerable<SubHeadEntity> subheads = _info.Entrys.Where(p => p is SubHeadEntity)
                                                              .Select(p => (SubHeadEntity) p);

            foreach (SubHeadEntity she in subheads)
            {
                DynamicObjectCollection crCol = she.DynamicProperty.GetValue<DynamicObjectCollection>(currentEntity);
                DynamicObjectCollection baseCol = she.DynamicProperty.GetValue<DynamicObjectCollection>(baseEntity);
                // A sub-header is compared only when both sides have at least one row; if either
                // side is null or empty, nothing is reported for it, not even an add or a delete.
                if (crCol != null && crCol.Count>0 && baseCol != null && baseCol.Count>0)
                { //目前子单据体只会有一行，所以只取第一行，在更改为多行后，下面的比较需要跟分录一样添加循环
                    WriteObject(changeObj, she, crCol[0], baseCol[0]);
                }
            }

            //分录及分录下面的子分录
            IEnumerable<EntryEntity> entrys = _info.Entrys.Where(p => p is EntryEntity)
                                              .Select(p => (EntryEntity)p);
            // Each top-level entry is synced by row Id, and its changes, if any, are stored under
            // the entry key; its child entries are then handled below, row by row.
            foreach (var entry in entrys)
            {
                if (entry is SubEntryEntity) continue; //直接跳过子分录，处理子分录是通过父分录获取
                WriteCollectionProperties(changeObj, entry, entry.DynamicProperty.GetValue<DynamicObjectCollection>(currentEntity), entry.DynamicProperty.GetValue<DynamicObjectCollection>(baseEntity));
                if (entry.ChildEntitys.Count > 0)
                {
                    // Current and base rows are paired by Id here, as in ListItemEquatable.
                    int crLen = entry.DynamicProperty.GetValue<DynamicObjectCollection>(currentEntity).Count();
                    int baseLen = entry.DynamicProperty.GetValue<DynamicObjectCollection>(baseEntity).Count();
                    foreach (SubEntryEntity sentry in entry.ChildEntitys)
                    {
                        // Base rows with no current row of the same Id are not visited for child entries.
                        for (int i = 0; i < crLen; i++)
                        {
                            // When the base has no row with the same Id, an empty collection stands
                            // in, so every child row of that current row is reported as added. All
                            // rows' child changes build up under the same sentry key through
                            // AddChangeItem.
                            DynamicObject crRow = entry.DynamicProperty.GetValue<DynamicObjectCollection>(currentEntity)[i];
                            // FirstOrDefault takes the first base row whose Id equals the current
                            // row's by object.Equals, so when Ids are duplicated only the first is
                            // used.
                            DynamicObject baseRow = entry.DynamicProperty.GetValue<DynamicObjectCollection>(baseEntity).FirstOrDefault(p => object.Equals(p["Id"], crRow["Id"]));
                            WriteCollectionProperties(changeObj, sentry, sentry.DynamicProperty.GetValue<DynamicObjectCollection>(crRow),
                                                                         baseRow != null ? sentry.DynamicProperty.GetValue<DynamicObjectCollection>(baseRow) : new DynamicObjectCollection(sentry.DynamicObjectType,null));
                                                                                           
                        }
                    }
                }
            }
            return changeObj;
        }

        /// <summary>
        /// Compares only fields that have a DynamicProperty, passing each to WriteSimpleProperties
        /// with the same change object.
        /// </summary>
        private void WriteObject(ModifyChangeObject changeObj, Entity entity,DynamicObject currentEntity, DynamicObject baseEntity)
        {
            //对象简单属性比较
            IEnumerable<Field> simpleProps = entity.Fields.Where(p => p.DynamicProperty != null);
            foreach (var prop in simpleProps)
            {
                WriteSimpleProperties(changeObj, prop, currentEntity,baseEntity);
            }
        }

        /// <summary>
        /// Picks which property holds the value to compare. MulBaseDataField and MulAssistantField
        /// read RefEntityDynamicProperty, BaseDataField and RelatedFlexGroupField read
        /// RefIDDynamicProperty, and any other field reads its own DynamicProperty. Only the first
        /// matching type test runs.
        /// </summary>
        private void WriteSimpleProperties(ModifyChangeObject changeObj, Field field,DynamicObject currentEntity, DynamicObject baseEntity)
        {
            object currentValue, baseValue;
            if (field is MulBaseDataField)
            {
                currentValue = ((MulBaseDataField)field).RefEntityDynamicProperty.GetValueFast(currentEntity);
                baseValue = ((MulBaseDataField)field).RefEntityDynamicProperty.GetValueFast(baseEntity);
            }
            else if (field is MulAssistantField)
            {
                currentValue = ((MulAssistantField)field).RefEntityDynamicProperty.GetValueFast(currentEntity);
                baseValue = ((MulAssistantField)field).RefEntityDynamicProperty.GetValueFast(baseEntity);
            }
            else if (field is BaseDataField)
            {
                currentValue = ((BaseDataField)field).RefIDDynamicProperty.GetValue(currentEntity);
                baseValue = ((BaseDataField)field).RefIDDynamicProperty.GetValue(baseEntity);
            }
            else if (field is RelatedFlexGroupField)
            {
                currentValue = ((RelatedFlexGroupField)field).RefIDDynamicProperty.GetValueFast(currentEntity);
                baseValue = ((RelatedFlexGroupField)field).RefIDDynamicProperty.GetValueFast(baseEntity);
            }
            else
            {
                currentValue = field.DynamicProperty.GetValue(currentEntity);
                baseValue = field.DynamicProperty.GetValue(baseEntity);
            }

            // The comparer is chosen by the field's own DynamicProperty type, even when the values
            // came from a reference property. A difference is recorded under field.Key. Because
            // AddChangeItem keeps the first non-collection item for a key, a later field with the
            // same key, in any letter case, adds nothing.
            Func<object, object, Boolean> equalsFunc = GetEqualsFunc(field.DynamicProperty.PropertyType);
            bool equals = equalsFunc(currentValue, baseValue);
            if(!equals)
            {
                SimplePropertyChangeItem item = new SimplePropertyChangeItem(currentEntity, baseEntity, field);
                changeObj.AddChangeItem(field.Key, item);
            }
        }

        /// <summary>
        /// 输出集合属性
        /// </summary>
        /// <param name="currentList">当前集合</param>
        /// <param name="baseList">被比较的集合（一般为原集合）</param>
        private void WriteCollectionProperties(ModifyChangeObject parentChangeObject, EntryEntity entity, IEnumerable<DynamicObject> currentList, IEnumerable<DynamicObject> baseList)
        {

            // ListSync.Sync gets an Id-matching test and three callbacks that fill lstvalue: an
            // edit callback for paired rows, an add callback that records an AddChangeObject and a
            // remove callback that records a DeleteChangeObject.
            CollectionPropertyChangeItem lstvalue = new CollectionPropertyChangeItem();
            ListSync.Sync<DynamicObject, DynamicObject>(currentList, baseList, (s, t) =>  ListItemEquatable(currentList, baseList, s, t),
                                                                                (s, t) =>  WriteEditObject(entity, lstvalue, s,t), s=>s, 
                                                                                (tList, t) => WriteAddObject(lstvalue, t), 
                                                                                (tList, t, index) => WriteRemoveObject(lstvalue, t), true);
            // Nothing is stored when no row changed. Otherwise the list goes under the entity key,
            // and AddChangeItem appends it to any list already stored for that key, as happens for
            // a child entry across several parent rows.
            if (lstvalue.Count > 0)
            {
                parentChangeObject.AddChangeItem(entity.Key, lstvalue);
            }                

        }

        /// <summary>
        /// A paired row enters the list only if at least one of its fields differs; unchanged rows
        /// leave no trace.
        /// </summary>
        private void WriteEditObject(EntryEntity entity, CollectionPropertyChangeItem collChangeItem, DynamicObject currentEntity, DynamicObject baseEntity)
        {
            ModifyChangeObject changeObj = new ModifyChangeObject();
            WriteObject(changeObj, entity, currentEntity,baseEntity);
            if (changeObj.ItemCount > 0)
            {
                collChangeItem.Add(changeObj);
            }
        }

        private void WriteAddObject(CollectionPropertyChangeItem collChangeItem, DynamicObject currentEntity)
        {
            collChangeItem.Add(new AddChangeObject(currentEntity));
        }

        private void WriteRemoveObject(CollectionPropertyChangeItem collChangeItem, DynamicObject t)
        {
            collChangeItem.Add(new DeleteChangeObject(t));
        }

        #region 主键Id相等判定

        /// <summary>
        /// Rows are paired by Id alone. A null Id on either side throws SerializationException, so
        /// every row must have its Id filled before comparing. object.Equals needs the same boxed
        /// type: a long 5 and an int 5 do not match.
        /// </summary>
        private bool ListItemEquatable(IEnumerable<DynamicObject> sList, IEnumerable<DynamicObject> tList, DynamicObject s, DynamicObject t)
        {
            // 判断主键Id是否相等
            object sId = s["Id"];
            if (sId == null)
            {
                throw new System.Runtime.Serialization.SerializationException(ResManager.LoadKDString("发现(当前列表)的主键为空，比较前必须填充主键。", "002024030011563", SubSystemType.BOS));                
            }
            object tId = t["Id"];
            if( tId == null)
            {
                throw new System.Runtime.Serialization.SerializationException(ResManager.LoadKDString("发现(当前列表)的主键为空，比较前必须填充主键。", "002024030011563", SubSystemType.BOS));
            }

            return object.Equals(sId, tId);            
        }

        #endregion

        #region 获取 Equals 比较器

        /// <summary>
        /// Looks in the cache first and builds a comparer only on a miss, so each property type is
        /// built once per instance.
        /// </summary>
        private Func<object, object, bool> GetEqualsFunc(Type propertyType)
        {
            Func<object, object, bool> equalsFunc;
            if (!_equalsFuncCache.TryGetValue(propertyType, out equalsFunc))
            {
                equalsFunc = CreateEqualsFunc(propertyType);
                _equalsFuncCache.Add(propertyType, equalsFunc);
            }

            return equalsFunc;
        }

        private Func<object, object, bool> CreateEqualsFunc(Type propertyType)
        {
            Func<object, object, bool> equalsFunc;
            // Localized values compare only the text for the current thread culture's LCID, using
            // ordinal comparison, so texts in other languages can differ without being reported.
            // Two nulls are equal; a single null is not.
            if (typeof(ILocaleValue).IsAssignableFrom(propertyType))
            {
                equalsFunc = ((currentValue, baseValue) =>
                {
                    ILocaleValue currentLocaleValue = (ILocaleValue)currentValue;
                    ILocaleValue baseLocaleValue = (ILocaleValue)baseValue;
                    if (currentLocaleValue == null)
                    {
                        return (baseLocaleValue == null);
                    }

                    if (baseLocaleValue == null)
                    {
                        return false;
                    }

                    int localeId = Thread.CurrentThread.CurrentCulture.LCID;
                    return string.Equals(currentLocaleValue[localeId], baseLocaleValue[localeId], StringComparison.Ordinal);
                });
            }
            else if (typeof(byte[]).IsAssignableFrom(propertyType))
            {
                // Byte arrays compare by content: different lengths differ at once, and otherwise
                // every byte is checked. Two nulls are equal; a single null is not.
                equalsFunc =((currentValue, baseValue) =>
                {
                    if (currentValue == null)
                    {
                        return (baseValue == null);
                    }

                    if (baseValue == null)
                    {
                        return false;
                    }

                    byte[] currentBytes = (byte[])currentValue;
                    byte[] baseBytes = (byte[])baseValue;
                    if (currentBytes.Length != baseBytes.Length)
                    {
                        return false;
                    }

                    for (int i = 0; i < currentBytes.Length; i++)
                    {
                        if (currentBytes[i] != baseBytes[i])
                        {
                            return false;
                        }
                    }

                    return true;
                });
            }
            else
            {
                // Any other type uses object.Equals: two nulls are equal, and otherwise the
                // current value's Equals override decides, so reference types without one compare
                // by identity.
                equalsFunc= (object.Equals);
            }
            return equalsFunc;
        }

        #endregion
    }
}
