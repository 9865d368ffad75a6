/*
 * Sorts in-memory collections of DynamicObject rows by one field, which may be a plain property, a
 * flex field, a base-data field or a base property field. Each public method either starts an
 * ordering with firstOrder true (OrderBy or OrderByDescending) or adds a later key to an existing
 * ordering with firstOrder false (ThenBy or ThenByDescending). A multi-key sort therefore passes
 * the previous result back in for each further key. For base-data fields the key is not the
 * referenced object but one of its display properties, resolved through GetRefPropertyByKey and
 * read per row by GetOrderData. Sorting is deferred, so key selectors run only when the result is
 * enumerated.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Util
{
    public static class OrderDataUtil
    {
        /// <summary>
        /// 常规数据排序
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="sortType">升降序</param>
        /// <param name="fieldName">字段名称</param>
        /// <param name="firstOrder">是否首次排序</param>
        public static IOrderedEnumerable<DynamicObject> OrderNormalDataObject(IEnumerable<DynamicObject> data, Enu_SortType sortType, string fieldName, bool firstOrder)
        {
            // A blank field name leaves the data unsorted and returns it by cast. The data must
            // then already be an ordered sequence for the cast to succeed.
            if (string.IsNullOrWhiteSpace(fieldName)) return (IOrderedEnumerable<DynamicObject>)data;

            if (firstOrder)
            {
                // Keys are raw property values compared with the default comparer, so null values
                // come first in ascending order and last in descending order.
                data = sortType == Enu_SortType.DESC ? data.OrderByDescending(o => o[fieldName]) : data.OrderBy(o => o[fieldName]);
            }
            else
            {
                // A follow-up key needs an existing ordering to extend. Without one, the caller
                // gets null instead of a sequence.
                if (!(data is IOrderedEnumerable<DynamicObject>)) return null;
                data = sortType == Enu_SortType.DESC ? ((IOrderedEnumerable<DynamicObject>)data).ThenByDescending(o => o[fieldName]) : ((IOrderedEnumerable<DynamicObject>)data).ThenBy(o => o[fieldName]);
            }

            return data as IOrderedEnumerable<DynamicObject>;
        }

        #region 基础字段排序

        /// <summary>
        /// Resolves a display key to a reference property of the base-data field. It checks the
        /// number property first, then the name property, both matched case-insensitively, and then
        /// the field's other reference properties. Lookup in RefProperties can still yield null.
        /// </summary>
        private static BaseDataFieldRefProperty GetRefPropertyByKey(this BaseDataField field, string key)
        {
            if (field.NumberProperty != null && field.NumberProperty.Key.EqualsIgnoreCase(key))
            {
                return field.NumberProperty;
            }
            if (field.NameProperty != null && field.NameProperty.Key.EqualsIgnoreCase(key))
            {
                return field.NameProperty;
            }
            return field.RefProperties.GetProperty(key);
        }

        public static IOrderedEnumerable<DynamicObject> OrderFlexDataObject(IEnumerable<DynamicObject> data, Enu_SortType sortType,
                                                                            string relateFlexPropName, Field flexField, bool firstOrder)
        {
            // As in OrderNormalDataObject, missing inputs return the data by cast, unsorted.
            if (string.IsNullOrWhiteSpace(relateFlexPropName) || flexField == null)
                return (IOrderedEnumerable<DynamicObject>)data;
            // Stays null when the flex field is not base data, and GetOrderData then returns the
            // flex object's raw property value.
            BaseDataFieldRefProperty dispProperty = null;
            string fieldName = flexField.PropertyName;
            if (flexField is BaseDataField)
            {
                var baseDataField = (BaseDataField)flexField;
                //struct/dataset基础里面只有名称，没有编码，此时Number为空，protype为null
                dispProperty = GetRefPropertyByKey(baseDataField, baseDataField.SrcDisplayFieldName);
            }
            if (firstOrder)
            {
                data = sortType == Enu_SortType.DESC
                           ? data.OrderByDescending(o =>
                           {
                               // Each row keeps its flex value as a nested object under
                               // relateFlexPropName. Rows without one get a null key.
                               var flexData = o[relateFlexPropName] as DynamicObject;
                               return flexData != null ? GetOrderData(flexData, fieldName, dispProperty, false) : null;
                           })
                           : data.OrderBy(o =>
                           {
                               var flexData = o[relateFlexPropName] as DynamicObject;
                               return flexData != null ? GetOrderData(flexData, fieldName, dispProperty, false) : null;
                           });
            }
            else
            {
                // Same rule as for normal data: adding a key to an unordered sequence returns
                // null.
                if (!(data is IOrderedEnumerable<DynamicObject>)) return null;
                data = sortType == Enu_SortType.DESC
                           ? ((IOrderedEnumerable<DynamicObject>)data).ThenByDescending(o =>
                           {
                               var flexData = o[relateFlexPropName] as DynamicObject;
                               return flexData != null ? GetOrderData(flexData, fieldName, dispProperty, false) : null;
                           })
                           : ((IOrderedEnumerable<DynamicObject>)data).ThenBy(o =>
                           {
                               var flexData = o[relateFlexPropName] as DynamicObject;
                               return flexData != null ? GetOrderData(flexData, fieldName, dispProperty, false) : null;
                           });

            }

            return (IOrderedEnumerable<DynamicObject>)data;
        }

        #endregion

        #region 复杂字段（含基础字段）排序

        // 不支持的类型
        public static readonly List<Type> OrderInvalidTypeList = new List<Type>()
        {
            typeof(MulBaseDataField), 
            typeof(MulAssistantField), 
            typeof(ItemClassField),
            typeof(ItemClassTypeField),
            typeof(MulComboField), 
            typeof(PictureField),
            typeof(ImageFileServerField),
            typeof(ImageField),
            typeof(AttachmentField),
            typeof(RadioGroupField),
        };

        public static IOrderedEnumerable<DynamicObject> OrderComplexDataObject(IEnumerable<DynamicObject> data, Enu_SortType sortType, Field sortField, bool firstOrder)
        {
            BaseDataFieldRefProperty dispProperty = null;
            BasePropertyField basePropField=null;
            var isAssitantField = false;
            // Defaults to the sort field's own property. It is replaced below when a base property
            // field reads through its controlling base-data field.
            var fieldName = sortField.PropertyName;

            if (sortField is BaseDataField)
            {
                var baseDataField = (BaseDataField)sortField;
                //struct/dataset基础里面只有名称，没有编码，此时Number为空，protype为null
                dispProperty = GetRefPropertyByKey(baseDataField, baseDataField.SrcDisplayFieldName);
            }
            else if (sortField is BasePropertyField)
            {
                basePropField = (BasePropertyField)sortField;
                var baseDataField = basePropField.ControlField as BaseDataField;
                if (baseDataField != null)
                {
                    var sourceField = basePropField.SourceField;
                    // Matching is on the exact runtime type of the source field, so subclasses of
                    // the listed types are not excluded. For listed types the data comes back as
                    // given, or null from the as-cast when it is not already ordered.
                    if (OrderInvalidTypeList.Contains(sourceField.GetType())) return data as IOrderedEnumerable<DynamicObject>;
                    // Example: a base property field showing a display property of base-data field
                    // F sorts rows by F's property, with that display property looked up among F's
                    // reference properties.
                    if (baseDataField.RefProperties.GetProperty(basePropField.SrcDisplayFieldName) != null)
                    {
                        fieldName = baseDataField.PropertyName;
                        dispProperty = baseDataField.RefProperties.GetProperty(basePropField.SrcDisplayFieldName);
                    }
                    if (sourceField is AssistantField)
                    {
                        isAssitantField = true;
                    }
                }
            }

            // Only base-data fields and base property fields whose display property resolves get
            // sorted here. Any other field falls through unchanged, so plain fields belong in
            // OrderNormalDataObject.
            if (string.IsNullOrWhiteSpace(fieldName) || dispProperty == null)
                return data as IOrderedEnumerable<DynamicObject>;

            if (firstOrder)
            {
                data = sortType == Enu_SortType.DESC
                           ? data.OrderByDescending(o =>
                           {
                               return GetOrderData(o, fieldName, dispProperty, isAssitantField, basePropField);
                           })
                           : data.OrderBy(o =>
                           {
                               return GetOrderData(o, fieldName, dispProperty, isAssitantField, basePropField);
                           });
            }
            else
            {
                if (!(data is IOrderedEnumerable<DynamicObject>)) return null;
                // Unlike the first-order branch, which treats any value other than DESC as
                // ascending, this branch treats any value other than ASC as descending.
                if (sortType == Enu_SortType.ASC)
                {
                    data = ((IOrderedEnumerable<DynamicObject>)data).ThenBy(o =>
                    {
                        return GetOrderData(o, fieldName, dispProperty, isAssitantField, basePropField);
                    });
                }
                else
                {
                    data = ((IOrderedEnumerable<DynamicObject>)data).ThenByDescending(o =>
                    {
                        return GetOrderData(o, fieldName, dispProperty, isAssitantField, basePropField);
                    });
                }
            }

            return data as IOrderedEnumerable<DynamicObject>;
        }

        /// <summary>
        /// Computes one row's sort key. With no display property, the raw property value is the
        /// key. Otherwise the row's property must hold a referenced base-data object, and the key
        /// is a property of it chosen by the field kind.
        /// </summary>
        private static object GetOrderData(DynamicObject data, string propName, BaseDataFieldRefProperty dispProperty,bool isAssitantField, BasePropertyField basePropField = null)
        {
            if (dispProperty == null) return data[propName];
            var baseDataObj = data[propName] as DynamicObject;
            if (baseDataObj == null)
            {
                return null;
            }
            // Plain base-data fields and flex fields take this path. The display property is read
            // from the referenced object, or from the first row of the entity named by the display
            // property.
            if (!isAssitantField && (basePropField == null || !(basePropField.SourceField is BaseDataField)))
            {
                return GetHeaderFieldValue(dispProperty, baseDataObj);
            }
            DynamicObject srcObject = null;
            if (basePropField != null && basePropField.SourceField is BaseDataField)
            {
                var srcField = basePropField.SourceField as BaseDataField;
                // When the source field belongs to a sub-header entity, its values sit in a
                // collection on the referenced object, and only the first row of that collection
                // is read.
                if (basePropField.SourceField.Entity is SubHeadEntity)
                {
                    var srcObj = ((DynamicObjectCollection)srcField.Entity.DynamicProperty.GetValue(baseDataObj))[0];
                    srcObject = srcObj[dispProperty.PropertyName] as DynamicObject;
                }
                else
                {
                    srcObject = baseDataObj[dispProperty.PropertyName] as DynamicObject;
                }
                // Assistant source fields yield a name-like value. Other base-data sources resolve
                // their own display field through GetRefPropertyValue with the base property
                // field.
                if (isAssitantField) return GetAssitantFieldOrderData(srcObject, basePropField);
                return (srcField).GetRefPropertyValue(srcObject, srcField.SrcDisplayFieldName, basePropField);
            }
            // Reached only for assistant fields whose base property field has no base-data source,
            // since every non-assistant case has already returned.
            srcObject = baseDataObj[dispProperty.PropertyName] as DynamicObject;
            if (srcObject==null) return null;

            if(isAssitantField) return GetAssitantFieldOrderData(srcObject, basePropField);
            
            return null;
        }

        private static object GetAssitantFieldOrderData(DynamicObject obj, BasePropertyField basePropField)
        {
            if (obj != null)
            {
                // Prefers SrcBaseDataDisplayType as the property to read when it is set and
                // present on the object, and otherwise falls back to "Name". The result is null
                // when the object is null or lacks the chosen property.
                var dispFieldName = basePropField != null && !string.IsNullOrWhiteSpace(basePropField.SrcBaseDataDisplayType) && obj.Contains(basePropField.SrcBaseDataDisplayType)
                    ? basePropField.SrcBaseDataDisplayType
                    : "Name";
                if (obj.Contains(dispFieldName)) return obj[dispFieldName];
            }
            return null;
        }

        private static object GetHeaderFieldValue(BaseDataFieldRefProperty dispProperty, DynamicObject data)
        {
            // The display property is read directly when the object's type declares it.
            if (data.DynamicObjectType.Properties.Contains(dispProperty.PropertyName))
            {
                return data[dispProperty.PropertyName];
            }
            //协同能力基础数据
            if (data.DynamicObjectType.Properties.Contains(dispProperty.EntityName))
            {
                // Collaborative base data keeps its values in a child entity collection. Only its
                // first row is searched, recursively, and a missing or empty collection gives a
                // null key.
                var entityValue = data[dispProperty.EntityName] as DynamicObjectCollection;

                if (entityValue == null || entityValue.Count == 0)
                {
                    return null;
                }
                return GetHeaderFieldValue(dispProperty, entityValue[0]);
            }
            return null;
        } 
        #endregion
    }
}
