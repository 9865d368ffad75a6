/*
 * Resolves the data-entity type of objects and classes, filters a type's properties by kind, reads
 * primary-key values, walks an entity tree and deep-copies entities. The walker and the cloner
 * navigate by the metadata rather than by the objects' CLR members. DataEntityWalker hands the
 * root list to Walk, which reports each group and then recurses through complex and then
 * collection properties. All levels of one walk share one reference-identity set, so every object
 * is reported once. Clone creates an instance of the target type and lets CopyValues fill it
 * property by property, recursing into collection rows through Clone and GetItemType, then adjusts
 * the copy's DataEntityState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Orm
{
    /// <summary>Arguments of one step of OrmUtils.DataEntityWalker: the entities of one type met at one place of the tree.</summary>
    public class DataEntityWalkerEventArgs : EventArgs
    {
        public DataEntityWalkerEventArgs(IEnumerable dataEntities, IDataEntityType dataEntityType, string name)
        {
            this.DataEntities = dataEntities;
            this.DataEntityType = dataEntityType;
            this.Name = name;
        }

        public IEnumerable DataEntities { get; private set; }

        public IDataEntityType DataEntityType { get; private set; }

        /// <summary>Name of the collection or complex property the entities were met in (empty at the root).</summary>
        public string Name { get; private set; }
    }

    /// <summary>Helpers over data entities and their types.</summary>
    public static class OrmUtils
    {
        /// <summary>The data-entity type of a .NET class (from its property attributes).</summary>
        public static IDataEntityType GetDataEntityType(Type type)
        {
            return Kingdee.BOS.Orm.Metadata.DataEntity.CLR.DataEntityType.GetDataEntityType(type);
        }

        /// <summary>The type of an entity: its own type when it knows it, else that of its class.</summary>
        public static IDataEntityType GetDataEntityType(object dataEntity)
        {
            if (dataEntity == null)
            {
                throw new ArgumentNullException("dataEntity");
            }
            // A Type passed in is taken as the class itself, so callers may pass either an entity
            // or its class.
            Type asType = dataEntity as Type;
            if (asType != null)
            {
                return GetDataEntityType(asType);
            }
            IDataEntityBase entity = dataEntity as IDataEntityBase;
            if (entity != null)
            {
                // An entity that carries its own type wins over the type read from its CLR class;
                // a null answer falls through to the class.
                IDataEntityType dt = entity.GetDataEntityType();
                if (dt != null)
                {
                    return dt;
                }
            }
            return GetDataEntityType(dataEntity.GetType());
        }

        public static bool IsDbIgnore(IDataEntityProperty property)
        {
            // A null property counts as not ignored.
            return property != null && property.IsDbIgnore;
        }

        public static IEnumerable<ISimpleProperty> GetSimpleProperties(IDataEntityPropertyCollection properties, bool onlyDbProperty)
        {
            return Select<ISimpleProperty>(properties, onlyDbProperty);
        }

        public static IEnumerable<IComplexProperty> GetComplexProperties(IDataEntityPropertyCollection properties, bool onlyDbProperty)
        {
            return Select<IComplexProperty>(properties, onlyDbProperty);
        }

        public static IEnumerable<ICollectionProperty> GetCollectionProperties(IDataEntityPropertyCollection properties, bool onlyDbProperty)
        {
            return Select<ICollectionProperty>(properties, onlyDbProperty);
        }

        private static IEnumerable<T> Select<T>(IDataEntityPropertyCollection properties, bool onlyDbProperty) where T : class, IDataEntityProperty
        {
            // The result is always a new list, never null: a null collection yields an empty list,
            // so callers can enumerate without checks.
            List<T> result = new List<T>();
            if (properties == null)
            {
                return result;
            }
            foreach (IDataEntityProperty p in properties)
            {
                T t = p as T;
                // The kind filter comes from the as-cast; with onlyDbProperty false, DbIgnore
                // properties are kept as well.
                if (t != null && (!onlyDbProperty || !p.IsDbIgnore))
                {
                    result.Add(t);
                }
            }
            return result;
        }

        /// <summary>The primary-key value of an entity (null when its type has no key, unless throwOnError).</summary>
        public static object GetPrimaryKeyValue(object dataEntity, bool throwOnError = true)
        {
            if (dataEntity == null)
            {
                if (throwOnError)
                {
                    throw new ArgumentNullException("dataEntity");
                }
                return null;
            }
            // With throwOnError false, a type without a primary key yields null rather than an
            // exception, the same answer as a null entity.
            ISimpleProperty pk = GetDataEntityType(dataEntity).PrimaryKey;
            if (pk == null)
            {
                if (throwOnError)
                {
                    throw new InvalidOperationException(string.Format("The type {0} has no primary key.", GetDataEntityType(dataEntity).Name));
                }
                return null;
            }
            return pk.GetValue(dataEntity);
        }

        /// <summary>The primary-key value of an entity converted to T (null gives default(T)).</summary>
        public static T GetPrimaryKeyValue<T>(object dataEntity, bool throwOnError = true)
        {
            object value = GetPrimaryKeyValue(dataEntity, throwOnError);
            // A value already of type T is cast directly; anything else, null included, goes
            // through DynamicSimpleProperty.ConvertValue, e.g. a key held as long 42 and asked for
            // as int.
            return value is T ? (T)value : (T)DynamicSimpleProperty.ConvertValue(value, typeof(T));
        }

        /// <summary>
        /// Visits the entities and, through their complex and collection properties, all entities
        /// below them; the callback gets the entities of each type at each place, once per place.
        /// </summary>
        public static void DataEntityWalker(IEnumerable dataEntities, IDataEntityType dt, Action<DataEntityWalkerEventArgs> callback, bool onlyDbProperty = false)
        {
            if (dataEntities == null || dt == null || callback == null)
            {
                return;
            }
            // Nulls are dropped up front, and one reference-identity set is shared by the whole
            // walk, so an object met twice (a shared reference or a cycle) is reported and
            // descended into only once.
            Walk(dataEntities.Cast<object>().Where(o => o != null).ToList(), dt, callback, onlyDbProperty, string.Empty, new HashSet<object>(ReferenceComparer.Instance));
        }

        private static void Walk(List<object> entities, IDataEntityType dt, Action<DataEntityWalkerEventArgs> callback, bool onlyDbProperty, string name, HashSet<object> visited)
        {
            // visited.Add is true only for objects not seen before; e.g. two orders pointing at
            // the same customer give children [c, c], which shrink to [c]. A group reduced to
            // nothing produces no callback and stops the descent there, which is also what ends
            // cycles.
            entities = entities.Where(visited.Add).ToList();
            if (entities.Count == 0)
            {
                return;
            }
            // The callback sees a group before any of its children, so holders are always reported
            // before what they hold.
            callback(new DataEntityWalkerEventArgs(entities, dt, name));
            // Complex properties are walked before collection properties; each property yields one
            // group built from the values of all entities of this group.
            foreach (IComplexProperty cp in GetComplexProperties(dt.Properties, onlyDbProperty))
            {
                if (cp.IsDbIgnore && onlyDbProperty)
                {
                    continue;
                }
                // Values of one complex property are gathered from every entity in the group and
                // reported together under the property's declared type and name.
                List<object> children = entities.Select(e => cp.GetValueFast(e)).Where(v => v != null).ToList();
                if (children.Count > 0)
                {
                    Walk(children, cp.ComplexPropertyType, callback, onlyDbProperty, cp.Name, visited);
                }
            }
            foreach (ICollectionProperty colp in GetCollectionProperties(dt.Properties, onlyDbProperty))
            {
                List<object> children = new List<object>();
                foreach (object e in entities)
                {
                    // A collection value that is not IEnumerable is treated like an empty one.
                    IEnumerable items = colp.GetValueFast(e) as IEnumerable;
                    if (items != null)
                    {
                        children.AddRange(items.Cast<object>().Where(i => i != null));
                    }
                }
                if (children.Count > 0)
                {
                    // All rows of the property, from all holders, form one group typed as the
                    // declared item type, even where a row's own type extends it.
                    Walk(children, colp.CollectionItemPropertyType, callback, onlyDbProperty, colp.Name, visited);
                }
            }
        }

        /// <summary>A copy of the entity with all it holds (rows of collection properties copied too).</summary>
        public static object Clone(object dataEntity, bool onlyDbProperty, bool clearPrimaryKeyValue)
        {
            if (dataEntity == null)
            {
                return null;
            }
            // The copy is made as an entity of the source's own type.
            return Clone(dataEntity, GetDataEntityType(dataEntity), onlyDbProperty, clearPrimaryKeyValue);
        }

        /// <summary>
        /// A copy of the entity as an entity of dt (properties matched by name). Complex properties keep
        /// pointing at the same referenced entity; collection rows are copied. With clearPrimaryKeyValue
        /// the keys of the copy and its rows are reset; onlyDbProperty leaves out the properties without column.
        /// </summary>
        public static object Clone(object dataEntity, IDataEntityType dt, bool onlyDbProperty, bool clearPrimaryKeyValue)
        {
            if (dataEntity == null)
            {
                return null;
            }
            IDataEntityType sourceType = GetDataEntityType(dataEntity);
            // A null dt means copying to the same type as the source.
            dt = dt ?? sourceType;
            object copy = dt.CreateInstance();
            CopyValues(dataEntity, sourceType, copy, dt, onlyDbProperty, clearPrimaryKeyValue);
            DataEntityBase src = dataEntity as DataEntityBase;
            DataEntityBase dst = copy as DataEntityBase;
            if (src != null && dst != null)
            {
                // A copy with its keys cleared counts as not loaded from the database; otherwise
                // it keeps the source's FromDatabase flag and its PkSnapSet.
                dst.DataEntityState.FromDatabase = !clearPrimaryKeyValue && src.DataEntityState.FromDatabase;
                if (!clearPrimaryKeyValue)
                {
                    dst.DataEntityState.PkSnapSet = src.DataEntityState.PkSnapSet;
                }
                if (clearPrimaryKeyValue)
                {
                    dst.DataEntityState.SetDirty(true);
                }
            }
            return copy;
        }

        private static void CopyValues(object source, IDataEntityType sourceType, object target, IDataEntityType targetType, bool onlyDbProperty, bool clearPrimaryKeyValue)
        {
            // The key comes from the target type, so it is recognised below by reference identity
            // among the target's properties.
            ISimpleProperty pk = targetType.PrimaryKey;
            foreach (IDataEntityProperty tp in targetType.Properties)
            {
                if (onlyDbProperty && tp.IsDbIgnore)
                {
                    continue;
                }
                IDataEntityProperty sp;
                // Properties are matched by name only; target properties with no same-named source
                // property keep whatever the new instance holds.
                if (!sourceType.Properties.TryGetValue(tp.Name, out sp))
                {
                    continue;
                }
                if (tp is ICollectionProperty)
                {
                    ICollectionProperty tcol = (ICollectionProperty)tp;
                    IEnumerable sourceItems = sp.GetValueFast(source) as IEnumerable;
                    // Rows are appended to the target's list, so rows the new instance already
                    // holds stay in front of the copied ones.
                    IList targetItems = tcol.GetValueFast(target) as IList;
                    if (sourceItems == null)
                    {
                        continue;
                    }
                    // A missing list is created from the property's declared type when the
                    // property is writable; a read-only property without a list gets no rows.
                    if (targetItems == null)
                    {
                        if (tp.IsReadOnly)
                        {
                            continue;
                        }
                        targetItems = (IList)Activator.CreateInstance(tp.PropertyType);
                        tp.SetValueFast(target, targetItems);
                    }
                    foreach (object item in sourceItems)
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        // Each row is cloned as its own type when that fits the declared item
                        // type, so extended dynamic rows keep their extra properties; the flags
                        // pass down unchanged, so keys of rows are cleared too.
                        IDataEntityType itemType = GetItemType(item, tcol.CollectionItemPropertyType);
                        targetItems.Add(Clone(item, itemType, onlyDbProperty, clearPrimaryKeyValue));
                    }
                    continue;
                }
                if (tp.IsReadOnly || (tp is DynamicProperty && ((DynamicProperty)tp).IsDefined(typeof(GetSetValueCallbackAttribute), true)))
                {
                    // Values kept by get/set handlers live in other properties, which are copied themselves.
                    continue;
                }
                object value = sp.GetValueFast(source);
                if (tp is ISimpleProperty)
                {
                    // With clearPrimaryKeyValue the target key is reset instead of copied, e.g. a
                    // source key of 1001 leaves the copy holding its key property's reset value.
                    if (clearPrimaryKeyValue && object.ReferenceEquals(tp, pk))
                    {
                        ((ISimpleProperty)tp).ResetValue(target);
                        continue;
                    }
                    // ICloneable values are copied so the two entities do not share one mutable
                    // value; strings are immutable and are passed as they are.
                    ICloneable cloneable = value as ICloneable;
                    if (cloneable != null && !(value is string))
                    {
                        value = cloneable.Clone();
                    }
                }
                tp.SetValueFast(target, value);
            }
        }

        /// <summary>The entity's own type when it is of the item type or extends it (dynamic rows), else the item type.</summary>
        private static IDataEntityType GetItemType(object item, IDataEntityType itemType)
        {
            // Only dynamic rows can carry a type other than the declared one; a dynamic row whose
            // type is unrelated to a dynamic item type is copied as the item type.
            DynamicObject obj = item as DynamicObject;
            if (obj != null)
            {
                DynamicObjectType dt = itemType as DynamicObjectType;
                if (dt == null || dt.IsAssignableFrom(obj.DynamicObjectType))
                {
                    return obj.DynamicObjectType;
                }
                return itemType;
            }
            // Non-dynamic rows are copied as their own resolved type.
            return GetDataEntityType(item);
        }

        /// <summary>
        /// Compares by reference and hashes by object identity, ignoring any Equals or GetHashCode
        /// an entity overrides, so two distinct entities that compare equal are still visited
        /// separately.
        /// </summary>
        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y)
            {
                return object.ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
