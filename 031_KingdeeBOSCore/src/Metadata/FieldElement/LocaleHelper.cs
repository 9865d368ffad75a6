/*
 * Adds multilingual properties to dynamic object types. Each type gets one "MultiLanguageText"
 * collection property, found or created on first use. Its items are a "Locale" type aliased to the
 * owner's table name plus "_L", with PkId and LocaleId columns. The requested property is
 * registered on that item type. A same-named OrmLocaleValue property on the owner is excluded from
 * the database and routed by a get/set callback attribute to the current locale's value. The other
 * extension methods read table, column, group, name and number metadata from attributes, with
 * fallbacks.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// Routes reads and writes of a property into the locale collection held in localeProperty.
    /// inLocalProperty is the field used within each locale row.
    /// </summary>
    internal sealed class DictMultiLangCallbackAttribute : GetSetValueCallbackAttribute
    {
        private DynamicProperty inLocalProperty;
        private DynamicProperty localeProperty;

        public DictMultiLangCallbackAttribute(DynamicProperty localeProperty,
                                                DynamicProperty inLocalProperty)
        {
            this.localeProperty = localeProperty;
            this.inLocalProperty = inLocalProperty;
        }

        /// <summary>
        /// Clears any handlers already built, so GetValueCallback becomes the only get handler for
        /// the property.
        /// </summary>
        public override void BuildGetCallbackHandlers(
                                    IList<DynamicPropertyGetValueCallback> handlers)
        {
            handlers.Clear();
            handlers.Add(new GetValueCallback(this));
        }

        /// <summary>
        /// The set handlers are likewise replaced by a single SetValueCallback.
        /// </summary>
        public override void BuildSetCallbackHandlers(
                                    IList<DynamicPropertySetValueCallback> handlers)
        {
            handlers.Clear();
            handlers.Add(new SetValueCallback(this));
        }

        private sealed class GetValueCallback : DynamicPropertyGetValueCallback
        {
            private DictMultiLangCallbackAttribute att;

            public GetValueCallback(DictMultiLangCallbackAttribute localGetSetValueCallbackAttribute)
            {
                this.att = localGetSetValueCallbackAttribute;
            }

            public override object GetValue(DynamicObject obj, DynamicProperty property)
            {
                // The cast requires the locale property to hold a LocalDynamicObjectCollection.
                // That collection decides which locale counts as current.
                LocalDynamicObjectCollection collection = (LocalDynamicObjectCollection)att
                                                            .localeProperty.GetValueFast(obj);
                return collection.GetCurrentLocaleValue(att.inLocalProperty);
            }

            public override int Priority { get { return 0; } }
        }

        private sealed class SetValueCallback : DynamicPropertySetValueCallback
        {
            private DictMultiLangCallbackAttribute _att;

            public SetValueCallback(DictMultiLangCallbackAttribute 
                                        localGetSetValueCallbackAttribute)
            {
                this._att = localGetSetValueCallbackAttribute;
            }

            public override void SetValue(DynamicObject obj, DynamicProperty property, 
                                            object oldValue, ref object newValue)
            {
                // Writes newValue into the current locale's row of the collection; newValue itself
                // is not altered.
                LocalDynamicObjectCollection collection = (LocalDynamicObjectCollection)_att
                                                            .localeProperty.GetValueFast(obj);
                collection.SetCurrentLocaleValue(_att.inLocalProperty, newValue);
          }

            public override int Priority { get { return 0; } }
        }
    }

    /// <summary>
    /// 多语言的增加属性方法
    /// </summary>
    public static class LocaleHelper
    {
        /// <summary>
        /// 多语言类型的增加属性
        /// </summary>
        public static DynamicProperty RegisterLocaleProperty(this DynamicObjectType dt,
                                                                string name,
                                                                Type propertyType,
                                                                object[] attributes = null,
                                                                Type fpkidType = null)
        {
            // Without an explicit key type, the primary key of each locale row is a long.
            if (fpkidType == null)
            {
                fpkidType = typeof(long);
            }
			DynamicProperty localeProperty;
			// An empty relation table is passed here; RegisterLocalePropertyCvp repeats these
			// steps with a caller-supplied one.
			var localeDt = GetOrCreateLocaleProperty(dt, fpkidType, out localeProperty, "");

			object defaultValue = null;
			// Inside each locale row, string properties default to an empty string, while every
			// other type defaults to null.
			if(propertyType == typeof(String))
			{
				defaultValue = String.Empty;
			}
            // The stored property lives on the locale item type, so it holds one value per locale
            // row.
            var innerProp = localeDt.RegisterSimpleProperty(name, propertyType, defaultValue,false, attributes);

			// The owner-level property takes the inner property's column name as its alias and is
			// marked DbIgnore, so it is not persisted itself. Its callbacks reach the value
			// through localeProperty and innerProp. For example, "Name" on a type aliased "T_A"
			// gets its inner property on the locale type aliased "T_A_L".
			return dt.RegisterSimpleProperty(name, typeof(OrmLocaleValue), null, false, new SimplePropertyAttribute { Alias = GetColumnName(innerProp) }, new DbIgnoreAttribute(), new LocalGetSetValueCallbackAttribute(localeProperty, innerProp));
        }

        /// <summary>
        /// 只带一个属性特性时的写法（元数据类型里的多语言属性都这样登记）
        /// </summary>
        public static DynamicProperty RegisterLocaleProperty(this DynamicObjectType dt, string name, Type propertyType,
                                                                Attribute attribute, Type fpkidType)
        {
            // Wraps the single attribute in an array. A null fpkidType still falls back to long in
            // the main overload.
            return RegisterLocaleProperty(dt, name, propertyType, new object[] { attribute }, fpkidType);
        }

        /// <summary>
        /// CVP多语言类型的增加属性
        /// </summary>
        public static DynamicProperty RegisterLocalePropertyCvp(this DynamicObjectType dt,
                                                                string name,
                                                                Type propertyType,
                                                                object[] attributes = null,
                                                                Type fpkidType = null,
                                                                string cvpRelationTable = null)
        {
            if (fpkidType == null)
            {
                fpkidType = typeof(long);
            }
            DynamicProperty localeProperty;
            // cvpRelationTable only takes effect when the locale type is first created. If
            // MultiLanguageText already exists on dt, the value passed here is ignored.
            var localeDt = GetOrCreateLocaleProperty(dt, fpkidType, out localeProperty, cvpRelationTable);

            object defaultValue = null;
            if (propertyType == typeof(String))
            {
                defaultValue = String.Empty;
            }
            var innerProp = localeDt.RegisterSimpleProperty(name, propertyType, defaultValue, false, attributes);

            return dt.RegisterSimpleProperty(name, typeof(OrmLocaleValue), null, false, new SimplePropertyAttribute { Alias = GetColumnName(innerProp) }, new DbIgnoreAttribute(), new LocalGetSetValueCallbackAttribute(localeProperty, innerProp));
        }

        private static DynamicObjectType GetOrCreateLocaleProperty(DynamicObjectType dt, Type fpkidType, out DynamicProperty property, string cvpRelationTable)
        {
            // All locale properties of one type share this single collection property.
            var name = "MultiLanguageText";
            if (dt.Properties.TryGetValue(name, out property))
            {
                // Reusing the existing item type means fpkidType and cvpRelationTable from later
                // calls have no effect.
                return (DynamicObjectType)((ICollectionProperty)property).CollectionItemPropertyType;
            }
            // The locale table alias is derived from the owner's table name, for example "T_A"
            // becomes "T_A_L". Without an alias, the type name is used instead.
            var tableName = GetTableName(dt);
            var localeDt = new DynamicObjectType(
                "Locale",
                null,
                null,
                DataEntityTypeFlag.None,
                new DataEntityTypeAttribute { Alias = tableName + "_L" })
            {
                // The locale type takes the owner's schema type.
                SchemaType = dt.SchemaType,
            };
            localeDt.CvpRelationTable = cvpRelationTable;
            // PkId is the primary key, mapped to column FPkId, and LocaleId maps to FLocaleId.
            localeDt.RegisterSimpleProperty("PkId", fpkidType, null, false,
                new SimplePropertyAttribute(true) { Alias = "F" + "PkId" });
            localeDt.RegisterSimpleProperty("LocaleId", typeof(Int32), null, false,
                new SimplePropertyAttribute { Alias = "FLocaleId" });

            // The collection type is LocalDynamicObjectCollection, which is the type the callbacks
            // cast the value to.
            property = dt.RegisterCollectionProperty(name, localeDt, typeof(LocalDynamicObjectCollection));

            return localeDt;
        }
        

        /// <summary>
        /// Returns the alias of the first DataEntityTypeAttribute, inherited ones included. It
        /// falls back to the type name when there is no attribute or the alias is empty.
        /// </summary>
        public static string GetTableName(this DynamicObjectType dt)
        {
            var att = dt.GetCustomAttributes(typeof(DataEntityTypeAttribute), true);
            if (att != null && att.Length > 0)
            {
                var tableName = ((DataEntityTypeAttribute)att[0]).Alias;
                if (!String.IsNullOrEmpty(tableName))
                {
                    return tableName;
                }
            }
            return dt.Name;
        }

        /// <summary>
        /// Returns the alias of the first SimplePropertyAttribute, or the property name when there
        /// is none or it is empty.
        /// </summary>
        public static string GetColumnName(this DynamicProperty property)
        {
            var att = property.GetCustomAttributes(typeof(SimplePropertyAttribute), true);
            if (att != null && att.Length > 0)
            {
                var fieldName = ((SimplePropertyAttribute)att[0]).Alias;
                if (!String.IsNullOrEmpty(fieldName))
                {
                    return fieldName;
                }
            }
            return property.Name;
        }

        /// <summary>
        /// Returns an empty string, not null, when no table group is set.
        /// </summary>
        public static string GetTableGroup(this DynamicProperty property)
        {
            var att = property.GetCustomAttributes(typeof(SimplePropertyAttribute), true);
            if (att != null && att.Length > 0)
            {
                var group = ((SimplePropertyAttribute)att[0]).TableGroup;
                if (!String.IsNullOrEmpty(group))
                {
                    return group;
                }
            }
            return String.Empty;
        }
        /// <summary>
        /// Returns the property named by NamePropertyAttribute, or null when the attribute or its
        /// name is missing. A set name goes straight to the Properties indexer.
        /// </summary>
        public static DynamicProperty GetNameProperty(this DynamicObjectType dt)
        {
            var att = dt.GetCustomAttributes(typeof(NamePropertyAttribute), true);
            if (att != null && att.Length > 0)
            {
                var name = ((NamePropertyAttribute)att[0]).PropertyName;
                if (!String.IsNullOrEmpty(name))
                {
                    return dt.Properties[name];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first ValueMapAttribute on the property, or null.
        /// </summary>
        public static ValueMapAttribute GetValueMapAttribute(this DynamicProperty prop)
        {
            var att = prop.GetCustomAttributes(typeof(ValueMapAttribute), true);
            if (att != null && att.Length > 0)
            {
                return (ValueMapAttribute)att[0];
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetNameProperty, but driven by NumberPropertyAttribute.
        /// </summary>
        public static DynamicProperty GetNumberProperty(this DynamicObjectType dt)
        {
            var att = dt.GetCustomAttributes(typeof(NumberPropertyAttribute), true);
            if (att != null && att.Length > 0)
            {
                var name = ((NumberPropertyAttribute)att[0]).PropertyName;
                if (!String.IsNullOrEmpty(name))
                {
                    return dt.Properties[name];
                }
            }
            return null;
        }
    }
}
