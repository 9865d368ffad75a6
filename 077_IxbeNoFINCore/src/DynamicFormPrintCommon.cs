/*
 * Rebuilds print data for a dynamic form so that each row matches the object type the print
 * template asks for. PrepareNotePrintData uses the data source id to pick either the bill head
 * object or the rows of one entry. ReflushDynamicObjectTypeSource then fills one new object per
 * row, reading each target property name as a field key, optionally followed by "_" and a property
 * of the referenced base data. Base-data lookups go through GetBaseDataFieldValue, which loads the
 * referenced form's metadata and hands off to the head or entry reader. Multi-language values come
 * back as LocaleValue lists and are joined in the user's locale.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 动态表单打印服务插件公共方法类
    /// </summary>
    public static class DynamicFormPrintCommon
    {
        /// <summary>
        /// 打印根据keyBillHead进行业务数据加工
        /// </summary>
        /// <param name="e"></param>
        /// <param name="view"></param>
        /// <param name="keyBillHead">表头属性数据对象标识</param>
        /// <param name="keyEntity">表体属性数据对象标识</param>
        public static void PrepareNotePrintData(PreparePrintDataEventArgs e, IDynamicFormView view, string keyBillHead, string keyEntity)
        {
            // If either key is blank there is nothing to map, so e is left untouched and the print
            // engine keeps its own data.
            if (keyBillHead.IsNullOrEmptyOrWhiteSpace() || keyEntity.IsNullOrEmptyOrWhiteSpace()) return;
            var businessInfo = view.BusinessInfo;
            List<DynamicObject> sourceDynamicObject = null;
            // The match ignores case. If both keys name the same source, the entry check below
            // runs second and its rows win.
            if (e.DataSourceId.Equals(keyBillHead, StringComparison.OrdinalIgnoreCase))
            {
                // The head source is a one-element list holding the whole bill object, so the
                // template gets a single row.
                sourceDynamicObject = new[] { view.Model.DataObject }.ToList();
            }
            if (e.DataSourceId.Equals(keyEntity, StringComparison.OrdinalIgnoreCase))
            {
                // Rows come from the model's data for the entry named by keyEntity, giving one
                // print row per entry row.
                var entity = view.BusinessInfo.GetEntryEntity(keyEntity);
                var entryCollection = view.Model.GetEntityDataObject(entity);
                sourceDynamicObject = entryCollection.ToList();
            }
            // A data source that matches neither key keeps whatever the engine prepared.
            if (sourceDynamicObject == null) return;
            e.DataObjects = ReflushDynamicObjectTypeSource(view, businessInfo, e.DynamicObjectType, sourceDynamicObject);

        }

        /// <summary>
        /// 重新刷新动态对象的类型
        /// </summary>
        /// <param name="view"></param>
        /// <param name="businessInfo"></param>
        /// <param name="sourceObjectType"></param>
        /// <param name="sourceDynamicObject"></param>
        /// <returns></returns>
        private static DynamicObject[] ReflushDynamicObjectTypeSource(IDynamicFormView view, BusinessInfo businessInfo, DynamicObjectType sourceObjectType, List<DynamicObject> sourceDynamicObject)
        {
            // This collection is typed to the template's object type and is used only to gather
            // the new rows before they are returned as an array.
            var targetObjecCollection = new DynamicObjectCollection(sourceObjectType);
            foreach (var obj in sourceDynamicObject)
            {
                // Each source row gets a fresh object, and every property of the target type is
                // assigned, with null when no value is found.
                var newDynamicObject = sourceObjectType.CreateInstance() as DynamicObject;
                foreach (var property in sourceObjectType.Properties)
                {
                    var startName = property.Name;// 待获取值的类型属性
                    var fieldKey = property.Name; // 字段标识
                    string entryName = "";        // 属性标识
                    object data = null;

                    // 1. 先判断是否有"_"
                    if (startName.Contains("_"))
                    {
                        // RemoveEmptyEntries drops blank parts. "FKEY_FPROP" gives field FKEY and
                        // property FPROP. "FKEY_" gives FKEY with no property, and so does
                        // "_FKEY". In "A_B_C" the part C is ignored.
                        var splitArray = startName.Split(new[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                        fieldKey = splitArray[0];
                        if (splitArray.Count() > 1)
                            entryName = splitArray[1];
                        // 2. 从场景可知：这个只会来自分录行
                        if (fieldKey.ToUpperInvariant() == "FENTITY" && entryName.ToUpperInvariant() == "FENTRYID")
                        {
                            // Both parts are compared upper-cased, so FEntity_FEntryId in any
                            // casing takes this path.
                            data = obj["EntryID"]; // 分录行ID, FENTITY_FENTRYID这个字段问题，所以就直接返回给EntryID
                        }
                        else
                        {
                            // The part before "_" is a field of the printed form; an unknown key
                            // leaves data null.
                            var field = businessInfo.GetField(fieldKey);
                            // 3. 取基础资料的属性值
                            if (field != null)
                            {
                                // The row property of that field holds the referenced base-data
                                // object, and entryName is then resolved as a field of the
                                // referenced form, not of this one.
                                var dependentObject = obj[field.PropertyName] as DynamicObject;
                                data = GetBaseDataFieldValue(view, field, dependentObject, entryName);
                            }
                        }
                    }
                    else
                    {
                        // Without "_" the whole property name is a field key of the printed form.
                        var field = businessInfo.GetField(fieldKey);
                        // 3. 优先判断附加F7基础资料
                        if (field is BasePropertyField)
                        {
                            // A BasePropertyField shows one property of another base-data field,
                            // its ControlField. The value is read from that field's referenced
                            // object, using SrcDisplayFieldName as the property key.
                            var assField = (field as BasePropertyField);
                            var baseData = assField.ControlField as BaseDataField;
                            if (baseData != null)
                            {
                                var dependentObject = obj[baseData.PropertyName] as DynamicObject; //附属F7对象
                                data = GetBaseDataFieldValue(view, baseData, dependentObject, assField.SrcDisplayFieldName);
                            }
                        }
                        else if (field != null)
                        {
                            // Ordinary fields copy the raw row value unchanged.
                            data = obj[field.PropertyName];
                        }
                    }

                    // 多语言文本，串联
                    if (data is IEnumerable<LocaleValue>)
                    {
                        var lcvs = data as IEnumerable<LocaleValue>;
                        // A collection of LocaleValue, such as the list GetBaseDataFieldValue
                        // returns, becomes one string of each value's text in the user's locale,
                        // joined by commas: two values "A" and "B" give "A,B".
                        data = string.Join(",", lcvs.Select(o => o[view.Context.UserLocale.LCID]));
                    }

                    property.SetValue(newDynamicObject, data);
                }
                targetObjecCollection.Add(newDynamicObject);
            }
            return targetObjecCollection.ToArray();
        }

        /// <summary>
        /// 获取基础资料属性字段值
        /// </summary>
        /// <param name="view"></param>
        /// <param name="bsdField"></param>
        /// <param name="baseDataObj"></param>
        /// <param name="propertyKey"></param>
        /// <returns></returns>
        private static object GetBaseDataFieldValue(IDynamicFormView view, Field bsdField, DynamicObject baseDataObj, string propertyKey)
        {
            // Returns null, a single value, a comma-joined string or a list of LocaleValue,
            // depending on where the property lives and what it holds.
            object ret = null;
            var baseDataField = bsdField as BaseDataField; //基础资料的字段
            // Fetches, through the cache, the metadata of the form the base-data field looks up,
            // so propertyKey is resolved against that form's fields.
            var meta = Kingdee.BOS.ServiceHelper.FormMetaDataCache.GetCachedFormMetaData(view.Context, baseDataField.LookUpObject.FormId);
            var field = meta.BusinessInfo.GetField(propertyKey);
            // If the referenced form has no such property, or this row has no referenced object,
            // the result is null.
            if (field == null || baseDataObj == null) return ret;

            //记录本地化资料对象
            List<LocaleValue> multiLangValue = new List<LocaleValue>();

            //判断是否为单据头属性
            if (field.Entity is HeadEntity)
            {
                // A property on the referenced form's head is a single value read straight from
                // the object.
                GetHeadEntityFieldValue(baseDataObj, field, multiLangValue, ref ret);
            }
            else
            {
                // A property in one of the referenced form's entries is read from every entry row
                // and combined.
                GetEntityFieldValue(view, baseDataObj, baseDataField, meta, field, multiLangValue, ref ret);

            }

            // Collected LocaleValues take precedence over ret, so when both kinds were found the
            // caller receives the list and joins it.
            if (!ListUtils.IsEmpty(multiLangValue))
                ret = multiLangValue;

            return ret;
        }

        #region 取基础资料 属性特征值
        /// <summary>
        /// 获取基础资料属性字段值
        /// </summary>
        /// <param name="baseDataObj"></param>
        /// <param name="field"></param>
        /// <param name="multiLangValue"></param>
        /// <param name="ret"></param>
        private static void GetHeadEntityFieldValue(DynamicObject baseDataObj, Field field, List<LocaleValue> multiLangValue, ref object ret)
        {
            // If the base-data object was loaded without this property it contributes nothing, and
            // ret stays null.
            if (baseDataObj.DynamicObjectType.Properties.Contains(field.PropertyName))
            {
                // 添加单独处理属性字段是基础资料的情况,其字段类型不能单纯从源头上取，基础资料关联了其它类型
                if (field is BaseDataField)
                {
                    BaseDataField dependField = field as BaseDataField;
                    DynamicObject dependentObject = field.GetFieldValue(baseDataObj) as DynamicObject;
                    object fieldValue = null;
                    if (dependentObject != null)
                    {
                        // The name property is used when the object has it, otherwise the number
                        // property. If that still gives null, a property called "Number" is tried.
                        if (dependField.NameProperty != null && dependentObject.DynamicObjectType.Properties.Contains(dependField.NameProperty.PropertyName))
                        {
                            fieldValue = dependentObject[dependField.NameProperty.PropertyName];
                        }
                        else if (dependField.NumberProperty != null && dependentObject.DynamicObjectType.Properties.Contains(dependField.NumberProperty.PropertyName))
                        {
                            fieldValue = dependentObject[dependField.NumberProperty.PropertyName];
                        }

                        if (fieldValue == null && dependentObject.DynamicObjectType.Properties.Contains("Number"))
                        {
                            fieldValue = dependentObject["Number"];
                        }
                    }

                    if (fieldValue != null)
                    {
                        // A multi-language value goes to the list instead of ret, so the caller
                        // can pick the user's locale.
                        if (fieldValue is LocaleValue)
                        {
                            multiLangValue.Add(fieldValue as LocaleValue);
                        }
                        else
                        {
                            ret = fieldValue;
                        }
                    }
                }
                else //单据头简单属性字段
                {
                    // Simple head properties are passed on as stored, with LocaleValues again kept
                    // aside.
                    var headFieldValue = baseDataObj[field.PropertyName];
                    if (headFieldValue is LocaleValue)
                    {
                        multiLangValue.Add(headFieldValue as LocaleValue);
                    }
                    else
                    {
                        ret = headFieldValue;
                    }
                }
            }
        }

        /// <summary>
        /// 获取基础资料属性字段值
        /// </summary>
        /// <param name="view"></param>
        /// <param name="baseDataObj"></param>
        /// <param name="baseDataField"></param>
        /// <param name="meta"></param>
        /// <param name="field"></param>
        /// <param name="multiLangValue"></param>
        /// <param name="ret"></param>
        private static void GetEntityFieldValue(IDynamicFormView view, DynamicObject baseDataObj, BaseDataField baseDataField, FormMetadata meta, Field field, List<LocaleValue> multiLangValue, ref object ret)
        {
            // EntryName is the collection property of the referenced object that holds the rows of
            // the entry containing the field.
            var entryName = meta.BusinessInfo.GetEntity(field.EntityKey).EntryName;
            if (baseDataObj.DynamicObjectType.Properties.Contains(entryName))
            {
                var strRet = string.Empty;
                var dynamicCollection = baseDataObj[entryName] as DynamicObjectCollection;
                // Each row's value is appended with a trailing comma, and the last comma is
                // trimmed at the end: rows "A" and "B" give "A,B".
                foreach (DynamicObject line in dynamicCollection)
                {
                    if (line.DynamicObjectType.Properties.Contains(field.PropertyName))
                    {
                        // 添加单独处理属性字段是基础资料的情况,其字段类型不能单纯从源头上取，基础资料关联了其它类型
                        if (field is BaseDataField)
                        {
                            BaseDataField dependField = field as BaseDataField;
                            DynamicObject dependentObject = field.GetFieldValue(line) as DynamicObject;
                            object fieldValue = null;
                            // This follows the same name, number, then "Number" order as for head
                            // fields; a row with no referenced object adds nothing.
                            if (dependentObject != null && dependField.NameProperty != null && dependentObject.DynamicObjectType.Properties.Contains(dependField.NameProperty.PropertyName))
                            {
                                fieldValue = dependentObject[dependField.NameProperty.PropertyName];
                            }
                            else if (dependentObject != null && dependField.NumberProperty != null && dependentObject.DynamicObjectType.Properties.Contains(dependField.NumberProperty.PropertyName))
                            {
                                fieldValue = dependentObject[dependField.NumberProperty.PropertyName];
                            }

                            if (fieldValue == null && dependentObject != null && dependentObject.DynamicObjectType.Properties.Contains("Number"))
                            {
                                fieldValue = dependentObject["Number"];
                            }

                            if (fieldValue != null)
                            {
                                if (fieldValue is LocaleValue)
                                {
                                    multiLangValue.Add(fieldValue as LocaleValue);
                                }
                                else
                                {
                                    strRet = strRet + fieldValue.ToString() + ",";
                                }
                            }
                        }
                        else if (field is RelatedFlexGroupField)
                        {
                            RelatedFlexGroupField relateFlex = field as RelatedFlexGroupField;
                            // The field itself renders flexible-group values as code and name,
                            // with the base-data field and object passed as context.
                            strRet = strRet + relateFlex.GetDisplayName(view, line[field.PropertyName] as DynamicObject, baseDataField, baseDataObj, FlexType.EnumDisplayNameSpecies.CODEANDNAME, null, null) + ",";
                        }
                        else
                        {
                            // Plain LocaleValues are kept aside. Other values are added only when
                            // their text is not blank, so empty rows leave no gap.
                            if (line[field.PropertyName] is LocaleValue)
                            {
                                multiLangValue.Add(line[field.PropertyName] as LocaleValue);
                            }
                            else if (line[field.PropertyName] != null && !string.IsNullOrWhiteSpace(line[field.PropertyName].ToString()))
                            {
                                strRet = strRet + line[field.PropertyName].ToString() + ",";
                            }
                        }
                    }
                }
                // Only non-blank text replaces ret. GetBaseDataFieldValue still lets any collected
                // LocaleValues override this string.
                if (!string.IsNullOrWhiteSpace(strRet))
                {
                    ret = strRet.TrimEnd(new char[] { ',' });
                }
            }
        }
        #endregion
    }
}
