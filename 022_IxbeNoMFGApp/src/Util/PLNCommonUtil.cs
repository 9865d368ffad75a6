/*
 * Copies values from one ORM data entity into another by matching property names between the
 * source and target entity types, so the two types may differ and the target type decides what is
 * visited. Each copy runs three passes: simple properties are assigned, complex properties are
 * copied recursively into target objects, and collection properties are rebuilt item by item
 * through further recursive calls. Two overloads share this algorithm, and the second routes each
 * simple value through a replaceable getter that defaults to GetFieldValue. A separate helper
 * reads a system profile to tell whether reservation is enabled.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Exceptions;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.Contracts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App.Util
{
    /// <summary>
    /// 生产通用工具
    /// </summary>
    public static partial class PLNCommonUtil
    {
        /// <summary>
        /// 复制实体数据
        /// </summary>
        /// <param name="dataEntity">数据实体(源）</param>
        /// <param name="newEntity">数据实体（目标)</param>
        /// <param name="copyHandler">复制计算(可选）</param>
        /// <param name="clearPrimaryKeyValue">清除主键的值（可选）</param>
        /// <param name="onlyDbProperty">只复制数据库属性（可选）</param>
        /// <param name="onlyDirtyProperty">只复制改变过的属性（可选）</param>
        public static void CopyData(this IDataEntityBase dataEntity,
                                    IDataEntityBase newEntity,
                                    Func<string, string, bool> copyHandler = null,
                                    bool clearPrimaryKeyValue = false,
                                    bool onlyDbProperty = false,
                                    bool onlyDirtyProperty = false)
        {
            // Both entity types are resolved once here; every later lookup matches a target
            // property to a source property by name through TryGetOldProperty.
            IDataEntityType dtOldData = dataEntity.GetDataEntityType();
            IDataEntityType dtNewData = newEntity.GetDataEntityType();
            // The default handler accepts every simple property; the handler is never asked about
            // complex or collection properties.
            if (copyHandler == null)
                copyHandler = (dtName, propName) => true;

            // Despite the variable name, this is the dirty-property set of the source entity on
            // the source type, and it is compared against source property objects below.
            IEnumerable<IDataEntityProperty> dirtyNewProperties = dtOldData.GetDirtyProperties(dataEntity);
            //处理简单属性
            foreach (var dp in dtNewData.Properties.GetSimpleProperties(onlyDbProperty))
            {
                // The handler receives the target type's name at the current recursion level, so
                // it can filter the same property name differently in nested types.
                if (!copyHandler(dtNewData.Name, dp.Name))
                {
                    continue; //忽略不复制
                }

                IDataEntityProperty dpOldProperty = null;
                // The return value is ignored here; a name missing on the source leaves
                // dpOldProperty null, and the check below then skips the assignment.
                TryGetOldProperty(dp, dtOldData, out dpOldProperty);
                // Only source properties in the dirty set are copied; recursive calls always pass
                // false, so this filter affects the top-level simple properties only.
                if (onlyDirtyProperty && !dirtyNewProperties.Contains(dpOldProperty))
                {
                    continue;
                }

                // Read-only target properties and names with no source counterpart keep their
                // current target value; the source value is assigned as returned, with no
                // conversion in this code.
                if (!dp.IsReadOnly && dpOldProperty != null)
                {
                    dp.SetValue(newEntity, dpOldProperty.GetValue(dataEntity)); //赋值
                }
            }

            // Resetting runs after the simple pass on purpose: the key has just been copied from
            // the source, and resetting it earlier would let the copy overwrite it. The whole
            // target is then marked dirty.
            if (clearPrimaryKeyValue && dtNewData != null)   //清除主键
            {
                ISimpleProperty keyProp = dtNewData.PrimaryKey;
                if (keyProp != null)
                    keyProp.ResetValue(newEntity);
                dtNewData.SetDirty(newEntity, true);
            }

            //处理复杂属性
            foreach (var cp in dtNewData.Properties.GetComplexProperties(onlyDbProperty))
            {
                IDataEntityProperty dpOldProperty = null;
                if (!TryGetOldProperty(cp, dtOldData, out dpOldProperty)) continue;
                // A complex property that exists only on the target type is skipped, since
                // dpOldProperty would be null there.
                IDataEntityBase oldComplexPropValue = dpOldProperty.GetValue(dataEntity) as IDataEntityBase;

                // A null source value leaves the target's complex property as it was.
                if (oldComplexPropValue != null)
                {
                    // A read-only complex property cannot be replaced, so the existing target
                    // object is filled in place; this branch passes false for key clearing, so the
                    // nested object keeps the copied key.
                    if (cp.IsReadOnly)
                    {
                        IDataEntityBase dataEntityBase = cp.GetValue(newEntity) as IDataEntityBase;
                        if (dataEntityBase == null)
                        {
                            throw new ORMDesignException("??????", ResManager.LoadKDString("哦，真不幸，只读的属性却返回了NULL值。", "015064000018447", SubSystemType.SYS, new object[0]));
                        }

                        CopyData(oldComplexPropValue, dataEntityBase, copyHandler, false, onlyDbProperty, false); //只读，递归赋值
                    }
                    else
                    {
                        // A writable property gets a fresh instance, so any previous target object
                        // is replaced rather than merged, and the key-clearing flag is passed
                        // down.
                        IDataEntityBase newComplexPropValue = cp.ComplexPropertyType.CreateInstance() as IDataEntityBase;
                        CopyData(oldComplexPropValue, newComplexPropValue, copyHandler, clearPrimaryKeyValue, onlyDbProperty, false); //递归
                        cp.SetValue(newEntity, newComplexPropValue); //赋值
                    }
                }
            }

            //处理集合属性
            foreach (var cp in dtNewData.Properties.GetCollectionProperties(onlyDbProperty))
            {
                IDataEntityProperty dpOldProperty = null;
                if (!TryGetOldProperty(cp, dtOldData, out dpOldProperty)) continue;
                // As with complex properties, a collection missing on the source type is
                // skipped.
                object oldValue = dpOldProperty.GetValue(dataEntity);
                // A null source collection leaves the target collection untouched.
                if (oldValue != null)
                {
                    IEnumerable oldEnumerabler = oldValue as IEnumerable;
                    if (oldEnumerabler == null)
                        throw new ORMDesignException("??????", ResManager.LoadKDString("哦，真不幸，集合的属性返回值不支持枚举。", "015064000018448", SubSystemType.SYS, new object[0]));

                    object newValue = cp.GetValue(newEntity);
                    // A missing target collection is created only when the property is writable,
                    // which needs a parameterless constructor on the property type; a read-only
                    // one throws.
                    if (newValue == null)
                    {
                        if (cp.IsReadOnly)
                            throw new ORMDesignException("??????", ResManager.LoadKDString("哦，真不幸，集合的属性返回值为null。", "015064000018449", SubSystemType.SYS, new object[0]));

                        newValue = Activator.CreateInstance(cp.PropertyType);
                        cp.SetValue(newEntity, newValue);
                    }

                    IList newList = newValue as IList;
                    if (newList == null)
                        throw new ORMDesignException("??????", ResManager.LoadKDString("哦，真不幸，集合的属性返回值不支持IList。", "015064000018450", SubSystemType.SYS, new object[0]));

                    // Clearing first means the target ends with exactly one new item per source
                    // item, in source order; for example, a source with 3 rows copied over a
                    // target with 5 rows leaves 3 rows.
                    newList.Clear();
                    // The foreach casts every source element to IDataEntityBase, so a non-entity
                    // element throws InvalidCastException.
                    foreach (IDataEntityBase ev in oldEnumerabler)
                    {
                        IDataEntityBase newCollItem = cp.CollectionItemPropertyType.CreateInstance() as IDataEntityBase;
                        CopyData(ev, newCollItem, copyHandler, clearPrimaryKeyValue, onlyDbProperty, false); //递归赋值
                        newList.Add(newCollItem);
                    }
                }
            }
        }

        /// <summary>
        /// 尝试获取旧属性
        /// </summary>
        /// <param name="dp">新属性</param>
        /// <param name="dtOldData">旧数据实体</param>
        /// <param name="dpOldProperty">旧属性</param>
        /// <returns></returns>
        private static bool TryGetOldProperty(IDataEntityProperty dp, IDataEntityType dtOldData, out IDataEntityProperty dpOldProperty)
        {
            // The out value must be assigned on every path, and the && chain stops before
            // TryGetValue when either argument is null.
            dpOldProperty = null;
            // Returns false and sets the out value to null when either argument is null or the
            // name is not found; simple-property callers rely on the null rather than the return value.
            return dtOldData != null && dp != null && dtOldData.Properties.TryGetValue(dp.Name, out dpOldProperty);
        }

        /// <summary>
        /// 复制实体数据
        /// </summary>
        /// <param name="dataEntity">实体(源）</param>
        /// <param name="newEntity">实体（目标)</param>
        /// <param name="getValue">取值处理(可选）</param>
        /// <param name="copyHandler">复制计算(可选）</param>
        /// <param name="clearPrimaryKeyValue">清除主键的值（可选）</param>
        /// <param name="onlyDbProperty">只复制数据库属性（可选）</param>
        /// <param name="onlyDirtyProperty">只复制改变过的属性（可选）</param>
        public static void CopyData(this IDataEntityBase dataEntity, IDataEntityBase newEntity, Func<IDataEntityProperty, IDataEntityBase, object> getValue = null, Func<string, string, bool> copyHandler = null, bool clearPrimaryKeyValue = false, bool onlyDbProperty = false, bool onlyDirtyProperty = false)
        {
            // Same three-pass algorithm as the first overload, except that simple values are read
            // through getValue, which is also handed to every recursive call.
            IDataEntityType dtOldData = dataEntity.GetDataEntityType();
            IDataEntityType dtNewData = newEntity.GetDataEntityType();
            // With the default getter, the raw property value is read, so this overload then
            // copies exactly like the first one.
            if (getValue == null)
                getValue = GetFieldValue;

            if (copyHandler == null)
                copyHandler = (dtName, propName) => true;

            // As in the first overload, this dirty set belongs to the source entity and is only
            // consulted for top-level simple properties.
            IEnumerable<IDataEntityProperty> dirtyNewProperties = dtOldData.GetDirtyProperties(dataEntity);
            //处理简单属性
            foreach (var dp in dtNewData.Properties.GetSimpleProperties(onlyDbProperty))
            {
                if (!copyHandler(dtNewData.Name, dp.Name))
                {
                    continue; //忽略不复制
                }

                IDataEntityProperty dpOldProperty = null;
                TryGetOldProperty(dp, dtOldData, out dpOldProperty);
                if (onlyDirtyProperty && !dirtyNewProperties.Contains(dpOldProperty))
                {
                    continue;
                }

                if (!dp.IsReadOnly && dpOldProperty != null)
                {
                    // getValue receives the source property and the source entity, and whatever it
                    // returns is assigned to the target property unchanged.
                    dp.SetValue(newEntity, getValue(dpOldProperty, dataEntity)); //赋值
                }
            }

            // Same ordering reason as above: the copied key is reset only after the simple pass.
            if (clearPrimaryKeyValue && dtNewData != null)   //清除主键
            {
                ISimpleProperty keyProp = dtNewData.PrimaryKey;
                if (keyProp != null)
                    keyProp.ResetValue(newEntity);
                dtNewData.SetDirty(newEntity, true);
            }

            //处理复杂属性
            foreach (var cp in dtNewData.Properties.GetComplexProperties(onlyDbProperty))
            {
                IDataEntityProperty dpOldProperty = null;
                if (!TryGetOldProperty(cp, dtOldData, out dpOldProperty)) continue;
                IDataEntityBase oldComplexPropValue = dpOldProperty.GetValue(dataEntity) as IDataEntityBase;

                if (oldComplexPropValue != null)
                {
                    if (cp.IsReadOnly)
                    {
                        IDataEntityBase dataEntityBase = cp.GetValue(newEntity) as IDataEntityBase;
                        if (dataEntityBase == null)
                        {
                            throw new ORMDesignException("??????", ResManager.LoadKDString("哦，真不幸，只读的属性却返回了NULL值。", "015064000018447", SubSystemType.SYS, new object[0]));
                        }

                        // The read-only branch again disables key clearing for the nested object
                        // but keeps the caller's getter and handler.
                        CopyData(oldComplexPropValue, dataEntityBase, getValue, copyHandler, false, onlyDbProperty, false);
                        //只读，递归赋值 
                    }
                    else
                    {
                        IDataEntityBase newComplexPropValue = cp.ComplexPropertyType.CreateInstance() as IDataEntityBase;
                        CopyData(oldComplexPropValue, newComplexPropValue, getValue, copyHandler, clearPrimaryKeyValue, onlyDbProperty, false); //递归
                        cp.SetValue(newEntity, newComplexPropValue); //赋值
                    }
                }
            }

            //处理集合属性
            foreach (var cp in dtNewData.Properties.GetCollectionProperties(onlyDbProperty))
            {
                IDataEntityProperty dpOldProperty = null;
                if (!TryGetOldProperty(cp, dtOldData, out dpOldProperty)) continue;
                // Complex and collection values are read directly with GetValue; only leaf simple
                // values go through getValue.
                object oldValue = dpOldProperty.GetValue(dataEntity);
                if (oldValue != null)
                {
                    IEnumerable oldEnumerabler = oldValue as IEnumerable;
                    if (oldEnumerabler == null)
                        throw new ORMDesignException("??????", ResManager.LoadKDString("哦，真不幸，集合的属性返回值不支持枚举。", "015064000018448", SubSystemType.SYS, new object[0]));

                    object newValue = cp.GetValue(newEntity);
                    if (newValue == null)
                    {
                        if (cp.IsReadOnly)
                            throw new ORMDesignException("??????", ResManager.LoadKDString("哦，真不幸，集合的属性返回值为null。", "015064000018449", SubSystemType.SYS, new object[0]));

                        newValue = Activator.CreateInstance(cp.PropertyType);
                        cp.SetValue(newEntity, newValue);
                    }

                    IList newList = newValue as IList;
                    if (newList == null)
                        throw new ORMDesignException("??????", ResManager.LoadKDString("哦，真不幸，集合的属性返回值不支持IList。", "015064000018450", SubSystemType.SYS, new object[0]));

                    newList.Clear();
                    // Each source row becomes a newly created item of the target's item type,
                    // filled recursively with the same getter and handler.
                    foreach (IDataEntityBase ev in oldEnumerabler)
                    {
                        IDataEntityBase newCollItem = cp.CollectionItemPropertyType.CreateInstance() as IDataEntityBase;
                        CopyData(ev, newCollItem, getValue, copyHandler, clearPrimaryKeyValue, onlyDbProperty, false); //递归赋值
                        newList.Add(newCollItem);
                    }
                }
            }
        }

        /// <summary>
        /// 获取数据实体的实际值
        /// </summary>
        /// <param name="dynamicProperty">数据实体属性</param>
        /// <param name="sourceDataEntity">数据实体对象</param>
        /// <returns>实际值</returns>
        public static object GetFieldValue(IDataEntityProperty dynamicProperty, IDataEntityBase sourceDataEntity)
        {
            // A null property or entity yields null instead of throwing, so the caller's target
            // property is set to null in that case.
            if (dynamicProperty == null || sourceDataEntity == null)
            {
                return default(object);
            }
            return dynamicProperty.GetValue(sourceDataEntity);
        }

        /// <summary>
        /// 是否启用预留
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>true:启用,false:不启用</returns>
        public static bool IsEnabledReserve(Context ctx)
        {
            // Reads the integer profile IsEnableReserve from the MFG_PLNParam category, with 0L as
            // the second argument and 0 as the default value.
            object profileValue = AppServiceContext.GetService<ICommonService>().GetSystemProfile<int>(ctx, 0L, "MFG_PLNParam", "IsEnableReserve", default(int));
            // Any positive value enables reservation: a profile value of 1 gives true, while 0 or
            // the default 0 gives false.
            return Convert.ToInt32(profileValue) > 0;
        }
    }
}
