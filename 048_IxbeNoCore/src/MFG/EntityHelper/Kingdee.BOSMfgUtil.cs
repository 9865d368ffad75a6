/*
 * Extension helpers for dynamic entity objects and their collections: removing and searching rows,
 * reading and writing property values with type conversion and defaults, and copying data from
 * source rows into a target collection. FromDataSource drives the copy. For each source row it
 * appends a new row and lets a row callback prepare it; by default that callback fills the
 * sequence number. It then hands the row to CopyPropertyValues, which matches properties by name
 * and asks a value callback for each value. One OperateOption travels through these calls and
 * carries shared variables such as "FormMetadata" and "RowIndex". The two parameter classes at the
 * end are the reused argument objects passed to those callbacks.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace IxbeNo.Core.MFG.EntityHelper
{
    /// <summary>
	/// DataEntity扩展方法类
	/// </summary>
	public static class DataEntityExtend
    {
        /// <summary>
        /// 删除满足条件的元素
        /// </summary>
        /// <param name="dynamicObjectCollection"></param>
        /// <param name="func"></param>
        public static void Except(this DynamicObjectCollection dynamicObjectCollection, Func<DynamicObject, bool> func)
        {
            // Walks from the end so that RemoveAt only shifts rows already visited; removing index
            // 2 of 5 moves the rows at 3 and 4, which were checked before it.
            for (int i = dynamicObjectCollection.Count - 1; i >= 0; i--)
            {
                if (func(dynamicObjectCollection[i]))
                {
                    dynamicObjectCollection.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// 获取匹配动态实体的第一个元素对应索引
        /// </summary>
        /// <param name="dynamicObjectCollection">动态实体集合</param>
        /// <param name="dataEntity">动态实体</param>
        /// <param name="comparer">比较器</param>
        /// <returns></returns>
        public static int FindIndex(this DynamicObjectCollection dynamicObjectCollection, DynamicObject dataEntity, IEqualityComparer<DynamicObject> comparer)
        {
            // A null collection or entity counts as not found rather than throwing.
            if (dynamicObjectCollection == null || dataEntity == null)
            {
                return -1;
            }
            // With no comparer given, matching falls back to DynamicObjectEqualityComparer.
            if (comparer == null)
            {
                comparer = new DynamicObjectEqualityComparer();
            }
            // Returns the first index the comparer accepts, or -1 after a full scan with no match.
            for (int index = 0; index < dynamicObjectCollection.Count; index++)
            {
                if (comparer.Equals(dataEntity, dynamicObjectCollection[index]))
                {
                    return index;
                }
            }
            return -1;
        }
        /// <summary>
        /// 获取匹配动态实体的最后一个元素对应索引
        /// </summary>
        /// <param name="dynamicObjectCollection">动态实体集合</param>
        /// <param name="dataEntity">动态实体</param>
        /// <param name="comparer">比较器</param>
        /// <returns></returns>
        public static int FindLastIndex(this DynamicObjectCollection dynamicObjectCollection, DynamicObject dataEntity, IEqualityComparer<DynamicObject> comparer)
        {
            if (dynamicObjectCollection == null || dataEntity == null)
            {
                return -1;
            }
            if (comparer == null)
            {
                comparer = new DynamicObjectEqualityComparer();
            }
            // Scanning downward makes the highest matching index the result; an empty collection
            // skips the loop and returns -1.
            for (int index = dynamicObjectCollection.Count - 1; index >= 0; index--)
            {
                if (comparer.Equals(dataEntity, dynamicObjectCollection[index]))
                {
                    return index;
                }
            }
            return -1;
        }
        /// <summary>
        /// 从数据源转换而来
        /// </summary>
        /// <param name="dataEntities">转换目标</param>
        /// <param name="sourceDataEntity">转换源数据</param>
        /// <param name="bClearBeforeCreate">创建前是否清空集合</param>
        /// <param name="newRowCreated">自定义新建行</param>
        /// <param name="getValue">获取值时的回调函数</param>
        /// <param name="dataOption">传递上下文数据</param>
        public static void FromDataSource(this DynamicObjectCollection dataEntities, DynamicObject sourceDataEntity, bool bClearBeforeCreate = true,
            Action<CreateEntityRowCallbackParam> newRowCreated = null, Func<GetFieldValueCallbackParam, object> getValue = null, OperateOption dataOption = null)
        {
            // Wraps the single row so both overloads share one path. A null source becomes one
            // element and still produces one new row. Under the default callbacks its copied
            // fields come out null, or false for Boolean ones.
            IEnumerable<DynamicObject> sourceDataEntities = new List<DynamicObject> { sourceDataEntity };
            FromDataSource(dataEntities, sourceDataEntities, bClearBeforeCreate, newRowCreated, getValue, dataOption);
        }
        /// <summary>
        /// 从数据源转换而来
        /// </summary>
        /// <param name="dataEntities">转换目标</param>
        /// <param name="sourceDataEntities">转换源数据</param>
        /// <param name="bClearBeforeCreate">创建前是否清空集合</param>
        /// <param name="newRowCreated">自定义新建单行</param>
        /// <param name="getValue">获取值时的回调函数</param>
        /// <param name="dataOption">传递上下文数据</param>
        public static void FromDataSource(this DynamicObjectCollection dataEntities, IEnumerable<DynamicObject> sourceDataEntities, bool bClearBeforeCreate = true,
            Action<CreateEntityRowCallbackParam> newRowCreated = null, Func<GetFieldValueCallbackParam, object> getValue = null, OperateOption dataOption = null)
        {
            // Without clearing, new rows are appended after the existing ones.
            if (bClearBeforeCreate)
            {
                dataEntities.Clear();
            }
            // One option object is shared by every row and callback in this call, so variables set
            // on it persist from row to row.
            if (dataOption == null)
            {
                dataOption = OperateOption.Create();
            }
            // The default row callback only assigns a 1-based sequence number.
            if (newRowCreated == null)
            {
                newRowCreated = CreateNewEntityRowCallback;
            }
            // A single parameter object is reused for all rows and its fields are overwritten on
            // each pass, so a callback that keeps it sees only the latest row.
            CreateEntityRowCallbackParam createParams = new CreateEntityRowCallbackParam();
            // The starting index is the current Count. For an empty target this gives 0, and
            // the first row's Seq becomes 1. For a target that already holds 3 rows it gives 3, so
            // the first appended row gets Seq 4 and follows the last existing Seq.
            int rowIndex = dataEntities.Count;
            // Rows are processed in source order, and rowIndex advances by one per row.
            foreach (DynamicObject row in sourceDataEntities)
            {
                DynamicObject cloneRow = null;
                // The row is built from the collection's item type and added before the callback
                // runs, so the callback finds it already in the target.
                cloneRow = new DynamicObject(dataEntities.DynamicCollectionItemPropertyType);
                dataEntities.Add(cloneRow);
                createParams.SourceDataEntity = row;
                createParams.TargetDataEntity = cloneRow;
                createParams.RowIndex = rowIndex;
                createParams.Options = dataOption;
                newRowCreated(createParams);
                // Re-reads the last element so the copy writes into whatever row is last after the
                // callback, not necessarily the object built above.
                cloneRow = dataEntities[dataEntities.Count - 1];
                // Publishes the index as the "RowIndex" option variable; value callbacks get no
                // row index of their own and can only learn it here.
                dataOption.SetVariableValue("RowIndex", createParams.RowIndex);
                // Runs after the row callback, so any target property the row callback set is
                // written again here unless it is read-only or the value callback cancels it.
                CopyPropertyValues(cloneRow, row, getValue, dataOption);
                rowIndex++;
            }
        }
        /// <summary>
        /// 根据数据项的名称从指定的实体集合和数据项转换属性值
        /// </summary>
        /// <param name="dataEntityRow"></param>
        /// <param name="sourceDataRow"></param>
        /// <param name="getValue"></param>
        /// <param name="dataOption"></param>
        public static void CopyPropertyValues(this DynamicObject dataEntityRow, DynamicObject sourceDataRow, Func<GetFieldValueCallbackParam, object> getValue = null, OperateOption dataOption = null)
        {
            // One parameter object serves every property of the row.
            GetFieldValueCallbackParam getParams = new GetFieldValueCallbackParam();
            // By default the value comes from the same-named source property, and a fresh option
            // object is made when none is passed.
            if (getValue == null)
            {
                getValue = GetFieldValueCallback;
            }
            if (dataOption == null)
            {
                dataOption = OperateOption.Create();
            }
            // Driven by the target's properties, so source properties with no same-named target
            // property are ignored.
            foreach (DynamicProperty prop in dataEntityRow.DynamicObjectType.Properties)
            {
                // The primary key is never copied, so the target keeps its own identity.
                if (prop.Equals(dataEntityRow.DynamicObjectType.PrimaryKey))
                {
                    continue;
                }
                DynamicProperty sourceProperty = null;
                object value = null;
                // A null source row or a missing name leaves sourceProperty null; the value
                // callback still runs and decides what to return.
                if (sourceDataRow != null)
                {
                    sourceDataRow.DynamicObjectType.Properties.TryGetValue(prop.Name, out sourceProperty);
                }
                // Reset on every property so a cancel set by the callback for one property does
                // not skip the ones after it.
                getParams.IsCancel = false;
                getParams.SourceDataEntity = sourceDataRow;
                getParams.SourceProperty = sourceProperty;
                getParams.TargetEntity = dataEntityRow;
                getParams.TargetProperty = prop;
                getParams.Options = dataOption;
                value = getValue(getParams);
                // A value is written only when the callback did not cancel and the target property
                // is writable; otherwise the target keeps its current value.
                if (!getParams.IsCancel && !prop.IsReadOnly)
                {
                    //布尔值特殊处理，源值影响判断当前行是否勾选
                    if (string.Equals(getParams.TargetProperty.PropertyType.Name, "Boolean"))
                    {
                        // The type is matched by name, so a nullable Boolean (type name
                        // Nullable`1) takes the plain assignment below. A non-bool value goes
                        // through its string form. For example, 1 gives "1", parses as 1 and
                        // becomes true. A 0, a null (empty string), or text that is not a whole
                        // number such as "1.5" all leave 0 and become false.
                        if (value is bool)
                            getParams.TargetProperty.SetValue(dataEntityRow, value);
                        else // 数据库回来的为Int16数字类型，当数字》0时对应为true
                        {
                            long _val = 0;
                            long.TryParse(Convert.ToString(value), out _val);
                            getParams.TargetProperty.SetValue(dataEntityRow, _val > 0);
                        }
                    }
                    else
                        getParams.TargetProperty.SetValue(dataEntityRow, value);
                }
            }
        }
        /// <summary>
        /// 根据数据项全部的名称从指定的实体集合和数据项转换属性值
        /// </summary>
        /// <param name="dataEntityRow"></param>
        /// <param name="sourceDataRow"></param>
        /// <param name="getValue"></param>
        /// <param name="dataOption"></param>
        public static void CopyAllPropertyValues(this DynamicObject dataEntityRow, DynamicObject sourceDataRow, Func<GetFieldValueCallbackParam, object> getValue = null, OperateOption dataOption = null)
        {
            // Follows the same steps as CopyPropertyValues: primary key skipped, same-name lookup,
            // a per-property callback with cancel, and Boolean targets converted through their
            // string form.
            GetFieldValueCallbackParam getParams = new GetFieldValueCallbackParam();
            if (getValue == null)
            {
                getValue = GetFieldValueCallback;
            }
            if (dataOption == null)
            {
                dataOption = OperateOption.Create();
            }
            foreach (DynamicProperty prop in dataEntityRow.DynamicObjectType.Properties)
            {
                if (prop.Equals(dataEntityRow.DynamicObjectType.PrimaryKey))
                {
                    continue;
                }
                DynamicProperty sourceProperty = null;
                object value = null;
                if (sourceDataRow != null)
                {
                    sourceDataRow.DynamicObjectType.Properties.TryGetValue(prop.Name, out sourceProperty);
                }
                getParams.IsCancel = false;
                getParams.SourceDataEntity = sourceDataRow;
                getParams.SourceProperty = sourceProperty;
                getParams.TargetEntity = dataEntityRow;
                getParams.TargetProperty = prop;
                getParams.Options = dataOption;
                value = getValue(getParams);
                if (!getParams.IsCancel && !prop.IsReadOnly)
                {
                    //布尔值特殊处理，源值影响判断当前行是否勾选
                    if (string.Equals(getParams.TargetProperty.PropertyType.Name, "Boolean"))
                    {
                        // True only for a bool true or a value whose text parses as a whole number
                        // greater than zero.
                        if (value is bool)
                            getParams.TargetProperty.SetValue(dataEntityRow, value);
                        else // 数据库回来的为Int16数字类型，当数字》0时对应为true
                        {
                            long _val = 0;
                            long.TryParse(Convert.ToString(value), out _val);
                            getParams.TargetProperty.SetValue(dataEntityRow, _val > 0);
                        }
                    }
                    else
                        getParams.TargetProperty.SetValue(dataEntityRow, value);
                }
            }
        }
        /// <summary>
        /// 创建新行
        /// </summary>
        /// <param name="param"></param>
        private static void CreateNewEntityRowCallback(CreateEntityRowCallbackParam param)
        {
            DynamicProperty seqProperty = null;
            FormMetadata form = null;
            // The form metadata is optional; callers supply it through the "FormMetadata" option
            // variable to resolve the sequence property when the row type has none named "Seq".
            param.Options.TryGetVariableValue<FormMetadata>("FormMetadata", out form);
            param.TargetDataEntity.DynamicObjectType.Properties.TryGetValue("Seq", out seqProperty);
            if (seqProperty == null && form != null)
            {
                var entrys = form.BusinessInfo.Entrys;
                // Finds the entry whose row type is the very same type instance as the new row's;
                // a match that is not an EntryEntity yields null.
                var entity = entrys.FirstOrDefault(o => object.ReferenceEquals(o.DynamicObjectType, param.TargetDataEntity.DynamicObjectType)) as EntryEntity;
                if (entity != null)
                {
                    seqProperty = entity.SeqDynamicProperty;
                }
            }
            // With neither a Seq property nor a matching entry, the row is left unnumbered.
            if (param.TargetDataEntity != null && seqProperty != null)
            {
                seqProperty.SetValue(param.TargetDataEntity, param.RowIndex + 1);
            }
        }
        /// <summary>
        /// 获取字段的值
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private static object GetFieldValueCallback(GetFieldValueCallbackParam param)
        {
            FormMetadata form = null;
            param.Options.TryGetVariableValue<FormMetadata>("FormMetadata", out form);
            // Returns the source value of the same-named property, or null when the source row or
            // that property is missing.
            if (param.SourceProperty != null && param.SourceDataEntity != null)
            {
                return param.SourceProperty.GetValue(param.SourceDataEntity);
            }
            return null;
        }
        /// <summary>
        /// 回退属性
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        private static DynamicProperty RetargetFieldProperty(Field field)
        {
            DynamicProperty retProperty = null;
            // Returns the field's own property, except that a base data field not named "Id", and
            // any related flex group field, map to their RefID property. That property holds the
            // referenced id rather than the object. A null field gives null.
            if (field != null)
            {
                retProperty = field.DynamicProperty;
                if (field is BaseDataField && field.PropertyName != "Id")
                {
                    retProperty = (field as BaseDataField).RefIDDynamicProperty;
                }
                if (field is RelatedFlexGroupField)
                {
                    retProperty = (field as RelatedFlexGroupField).RefIDDynamicProperty;
                }
            }
            return retProperty;
        }
        /// <summary>
        /// 获取动态实体的项值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dynamicObject"></param>
        /// <param name="propertyName"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public static T GetDynamicObjectItemValue<T>(this DynamicObject dynamicObject, string propertyName, T defValue = default(T))
        {
            try
            {
                // A null object, a missing property and a null value all yield defValue.
                if (dynamicObject == null)
                {
                    return defValue;
                }
                object value = null;
                if (IsHaveDynamicProperty(dynamicObject, propertyName))
                {
                    value = dynamicObject[propertyName];
                }
                if (value == null)
                {
                    return defValue;
                }
                // Value types and strings go through Convert.ChangeType, so a stored decimal 3
                // read as int gives 3; other types are cast directly and must already match.
                Type t = typeof(T);
                if (t.IsSubclassOf(typeof(ValueType)) || t.Equals(typeof(System.String)))
                {
                    return (T)Convert.ChangeType(value, t);
                }
                else
                {
                    return (T)value;
                }
            }
            catch (Exception)
            {
                // Any failed conversion or cast returns defValue instead of throwing.
                return defValue;
            }
        }
        /// <summary>
        /// 从动态对象获取value 虚拟字段支持
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dynamicObject"></param>
        /// <param name="propertyName"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public static T GetDynamicValue<T>(this DynamicObject dynamicObject, string propertyName, T defValue = default(T))
        {
            if (dynamicObject == null)
            {
                return defValue;
            }
            // Unlike GetDynamicObjectItemValue, the property is read through the indexer without
            // checking that it exists, and no exception is caught, so a failed conversion reaches
            // the caller.
            object value = dynamicObject[propertyName];
            if (value == null)
            {
                return defValue;
            }
            Type t = typeof(T);
            if (t.IsSubclassOf(typeof(ValueType)) || t.Equals(typeof(System.String)))
            {
                return (T)Convert.ChangeType(value, t);
            }
            else
            {
                return (T)value;
            }
        }
        /// <summary>
        /// 简单的深度复制，要求扩展属性类可序列化
        /// </summary>
        /// <param name="extendedDataEntity"></param>
        /// <returns></returns>
        public static object Clone(this ExtendedDataEntity extendedDataEntity)
        {
            // Makes a deep copy by round-tripping through binary serialization in memory; every
            // object reachable from the entity must be serializable or Serialize throws.
            BinaryFormatter binFormat = new BinaryFormatter(); //创建二进制序列化器
            System.IO.Stream stream = new System.IO.MemoryStream();
            binFormat.Serialize(stream, extendedDataEntity);
            // Rewinds to the start, since writing left the position at the end and Deserialize
            // reads from the current position.
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            return binFormat.Deserialize(stream);
        }
        /// <summary>
        /// 获取动态实体的项值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dynamicObject"></param>
        /// <param name="field"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public static T GetDynamicObjectItemValue<T>(this DynamicObject dynamicObject, Field field, T defValue = default(T))
        {
            try
            {
                if (dynamicObject == null)
                {
                    return defValue;
                }
                // A null field throws here, inside the try, and so also returns defValue.
                var property = field.DynamicProperty;
                Type t = typeof(T);
                // For a base data field read as a value type (for example T = long), the RefID
                // property supplies the referenced id instead of the referenced object.
                if (field is BaseDataField && t.IsSubclassOf(typeof(ValueType)))
                {
                    property = (field as BaseDataField).RefIDDynamicProperty;
                }
                if (property == null)
                {
                    return defValue;
                }
                var value = property.GetValue(dynamicObject);
                if (value == null)
                {
                    return defValue;
                }
                // Only value types are converted; any other T, string included, is a direct cast
                // that falls to defValue through the catch when the types differ.
                if (t.IsSubclassOf(typeof(ValueType)))
                {
                    return (T)Convert.ChangeType(value, t);
                }
                else
                {
                    return (T)value;
                }
            }
            catch (Exception)
            {
                return defValue;
            }
        }
        /// <summary>
        /// 根据基础资料获取被选中的属性值
        /// </summary>
        /// <param name="basedataValue">被选中的基础类型属性</param>
        /// <param name="baseDataMetadata">基础资料的元数据对象</param>
        /// <param name="refPropertyKey">属性的key</param>
        /// <returns></returns>
        public static object GetRefPropertyValue(this DynamicObject basedataValue, FormMetadata baseDataMetadata, string refPropertyKey)
        {
            // The key is resolved against the base data's own metadata, so it names a field of the
            // referenced base data.
            Field field = baseDataMetadata.BusinessInfo.GetField(refPropertyKey);
            if (basedataValue != null && field != null)
            {
                DynamicProperty p = null;
                object propValue = null;
                // A header field is read straight from the object; an entry field lives in a child
                // collection and only its first row is read, with an empty collection giving null.
                if (field.Entity is HeadEntity)
                {
                    p = field.DynamicProperty;
                    propValue = basedataValue[field.PropertyName];
                }
                else
                {
                    DynamicObjectCollection objectCollection = (DynamicObjectCollection)basedataValue[field.Entity.DynamicProperty.Name];
                    if (objectCollection.Count > 0)
                    {
                        propValue = objectCollection[0][field.PropertyName];
                        p = objectCollection.DynamicCollectionItemPropertyType.Properties[field.PropertyName];
                    }
                    else
                    {
                        return null;
                    }
                }
                // A nested object, such as a referenced base data, is replaced by the value of its
                // name property, or null if it has none.
                if (propValue is DynamicObject)
                {
                    DynamicObject subObject = (DynamicObject)propValue;
                    p = LocaleHelper.GetNameProperty(subObject.DynamicObjectType);
                    if (p == null)
                    {
                        propValue = null;
                    }
                    else
                    {
                        propValue = p.GetValue(subObject);
                    }
                }
                // Formats the value for display: localized text becomes a string, dates become
                // year-month-day text, and booleans become the localized yes/no resource strings.
                if (propValue is LocaleValue)
                    propValue = propValue.ToString();
                else if (propValue is DateTime)
                    propValue = ((DateTime)propValue).ToString("yyyy-MM-dd");
                else if (propValue is bool)
                    propValue = ((bool)propValue) ? ResManager.LoadKDString("是", "002405030023480", (SubSystemType)3) : ResManager.LoadKDString("否", "002405030023481", (SubSystemType)3);
                else
                {
                    // Other values are mapped through the property's value map, if it has one, to
                    // their item name, and a null string property becomes empty text.
                    ValueMapAttribute dsAttr = LocaleHelper.GetValueMapAttribute(p);
                    if (dsAttr != null)
                    {
                        propValue = dsAttr.GetItemName(propValue);
                    }
                    if (propValue == null && p.PropertyType.ToString() == "System.String")
                        propValue = "";
                }
                return propValue;
            }
            // A null object or a key with no field gives null.
            return null;
        }
        /// <summary>
        /// 将DynamicObject单元格内容转换成字符串
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string ConvertToString(this DynamicObject dynamicObject, string key)
        {
            // Null becomes empty text; anything else is its trimmed ToString form.
            return dynamicObject[key] != null ? dynamicObject[key].ToString().Trim() : string.Empty;
        }
        /// <summary>
        /// 获取DynamicObject列的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataEntities"></param>
        /// <param name="colName"></param>
        /// <returns></returns>
        public static List<T> GetDynamicObjectColumnValues<T>(this DynamicObjectCollection dataEntities, string colName)
        {
            if (dataEntities != null)
            {
                DynamicProperty colProperty = null;
                // Matches the column name ignoring case and takes the first property that matches.
                foreach (var prop in dataEntities.DynamicCollectionItemPropertyType.Properties)
                {
                    if (prop.Name.Equals(colName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        colProperty = prop;
                        break;
                    }
                }
                if (colProperty != null)
                {
                    // Value types go through Convert.ChangeType, so a decimal column read as int
                    // is converted row by row; other types use the property's typed read. The list
                    // has one entry per row, in row order.
                    if (typeof(T).IsSubclassOf(typeof(ValueType)))
                    {
                        return dataEntities.Select(o => (T)Convert.ChangeType(colProperty.GetValue(o), typeof(T))).ToList();
                    }
                    else
                    {
                        return dataEntities.Select(o => colProperty.GetValue<T>(o)).ToList();
                    }
                }
            }
            // A null collection or an unknown column gives an empty list, never null.
            return new List<T>();
        }

        /// <summary>
        /// 判断动态实体是否包含该属性
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static bool IsHaveDynamicProperty(this DynamicObject dynamicObject, string propertyName)
        {
            if (dynamicObject == null)
            {
                return false;
            }
            // Checks the row's type for a property of that name, so it tells whether a read by
            // that name will find a property.
            return dynamicObject.DynamicObjectType.Properties.Contains(propertyName);
        }
        /// <summary>
        /// 判断动态实体是否包含该属性
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        public static bool IsHaveDynamicProperty(this DynamicObject dynamicObject, Field field)
        {
            if (field == null)
            {
                return false;
            }
            DynamicProperty property = field.DynamicProperty;
            // For base data fields the RefID property name is checked, so this tests for the id
            // column rather than the object property.
            if (field is BaseDataField)
            {
                property = (field as BaseDataField).RefIDDynamicProperty;
            }
            return IsHaveDynamicProperty(dynamicObject, property.Name);
        }
        /// <summary>
        /// 赋值
        /// </summary>
        /// <param name="dynamicObject">实体数据</param>
        /// <param name="propertyName">属性名称</param>
        /// <param name="value">值</param>
        public static void SetDynamicObjectItemValue(this DynamicObject dynamicObject, string propertyName, object value)
        {
            dynamicObject[propertyName] = value;
        }
        /// <summary>
        /// 赋值
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="field"></param>
        /// <param name="value"></param>
        public static void SetDynamicObjectItemValue(this DynamicObject dynamicObject, Field field, object value)
        {
            if (dynamicObject == null)
            {
                return;
            }
            DynamicProperty prop = field.DynamicProperty;
            // A null value clears the field's own property and returns, so for a base data field
            // the object property is cleared rather than the RefID.
            if (value == null && prop != null)
            {
                prop.SetValue(dynamicObject, value);
                return;
            }
            // Non-null values for base data and related flex group fields are written to the RefID
            // property, so the caller passes the referenced id.
            if (field is BaseDataField)
            {
                prop = (field as BaseDataField).RefIDDynamicProperty;
            }
            if (field is RelatedFlexGroupField)
            {
                prop = (field as RelatedFlexGroupField).RefIDDynamicProperty;
            }
            // If the field has no property, the row type is searched by the field's property name;
            // when that also fails nothing is written.
            if (prop == null)
            {
                dynamicObject.DynamicObjectType.Properties.TryGetValue(field.PropertyName, out prop);
            }
            if (prop != null)
            {
                prop.SetValue(dynamicObject, value);
            }
        }
        /// <summary>
        /// 创建新的分录行
        /// </summary>
        /// <param name="model"></param>
        /// <param name="entity"></param>
        /// <param name="index"></param>
        /// <param name="newRowIndex"></param>
        /// <returns></returns>
        public static DynamicObject CreateNewEntryRow(this IDynamicFormModel model, Entity entity, int index, out int newRowIndex)
        {
            // Takes a snapshot of the rows before adding, so the new row can be found afterwards
            // by difference wherever it was placed.
            var entryRows = model.GetEntityDataObject(entity);
            List<DynamicObject> rowsBefore = entryRows.ToList();
            // An index of -1 appends at the end; any other index inserts at that position through
            // the model.
            if (index == -1)
            {
                model.CreateNewEntryRow(entity.Key);
            }
            else
            {
                model.InsertEntryRow(entity.Key, index);
            }
            // With a list argument, Except resolves to LINQ's set difference, not the predicate
            // Except above. It returns the first row absent from the snapshot, and newRowIndex is
            // that row's position after the insert.
            DynamicObject newRow = entryRows.Except(rowsBefore).FirstOrDefault();
            newRowIndex = entryRows.IndexOf(newRow);
            return newRow;
        }
        /// <summary>
        /// 创建新的分录行
        /// </summary>
        /// <param name="model"></param>
        /// <param name="entity"></param>
        /// <param name="index"></param>
        /// <param name="newRowIndex"></param>
        /// <returns></returns>
        public static DynamicObject CreateNewEntryRow(this AbstractDynamicFormModel model, Entity entity, int index, out int newRowIndex)
        {
            // Same steps as the IDynamicFormModel overload, for an AbstractDynamicFormModel.
            var entryRows = model.GetEntityDataObject(entity);
            List<DynamicObject> rowsBefore = entryRows.ToList();
            if (index == -1)
            {
                model.CreateNewEntryRow(entity.Key);
            }
            else
            {
                model.InsertEntryRow(entity.Key, index);
            }
            DynamicObject newRow = entryRows.Except(rowsBefore).FirstOrDefault();
            newRowIndex = entryRows.IndexOf(newRow);
            return newRow;
        }
    }
    /// <summary>
	/// 创建行函数参数
	/// </summary>
	public class CreateEntityRowCallbackParam
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CreateEntityRowCallbackParam()
        {
            // Starts with its own option object; FromDataSource replaces it with the shared one
            // for each row.
            Options = OperateOption.Create();
        }
        /// <summary>
        /// 目标实体对象
        /// </summary>
        public DynamicObject TargetDataEntity { get; internal set; }
        /// <summary>
        /// 原实体对象
        /// </summary>
        public DynamicObject SourceDataEntity { get; internal set; }
        /// <summary>
        /// 创建的新行所在行索引
        /// </summary>
        public int RowIndex { get; internal set; }
        /// <summary>
        /// 传递的上下文数据
        /// </summary>
        public OperateOption Options { get; internal set; }
    }
    /// <summary>
	/// 获取字段值参数
	/// </summary>
	public class GetFieldValueCallbackParam
    {
        /// <summary>
        /// 构造函数 
        /// </summary>
        public GetFieldValueCallbackParam()
        {
            // Starts with a fresh option object; CopyPropertyValues replaces it with the shared
            // one for each property.
            Options = OperateOption.Create();
        }

        /// <summary>
        /// 原实体数据
        /// </summary>
        public DynamicObject SourceDataEntity { get; internal set; }
        /// <summary>
        /// 原实体数据的属性
        /// </summary>
        public DynamicProperty SourceProperty { get; internal set; }
        /// <summary>
        /// 目标实体数据
        /// </summary>
        public DynamicObject TargetEntity { get; internal set; }
        /// <summary>
        /// 目标实体数据的属性
        /// </summary>
        public DynamicProperty TargetProperty { get; internal set; }
        /// <summary>
        /// 是否取消获取值
        /// </summary>
        public bool IsCancel { get; set; }
        /// <summary>
        /// 传递的上下文数据
        /// </summary>
        public OperateOption Options { get; internal set; }
    }
}
