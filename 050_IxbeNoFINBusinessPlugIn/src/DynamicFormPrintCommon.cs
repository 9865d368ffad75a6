/*
 * Rebuilds the rows handed to a receivable/payable print template so that every property of the
 * template's dynamic type is filled from the form's current data. PrepareNotePrintData picks the
 * source rows, which are either the bill header object or the rows of one entry entity, depending
 * on the data source id. It passes them to ReflushDynamicObjectTypeSource, which maps each
 * template property back to a form field. Properties that point into base data go through
 * GetBaseDataFieldValue, which loads the referenced form's metadata and hands off to the header or
 * entry reader. Multi-language values are gathered as LocaleValue lists and finally turned into
 * text in the user's locale.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using static Kingdee.BOS.Core.Metadata.FlexType;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using System;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn
{
    /// <summary>
    /// 应收、应付单打印模板插件
    /// </summary>
    public class DynamicFormPrintCommon
    {
        #region 应收、应付单、发票
        #region 应收单打印模板多语言支持

        /// <summary>
        /// 应收单/应付单 通知单打印处理（处理多语言）
        /// </summary>
        /// <param name="e"></param>
        /// <param name="view"></param>
        /// <param name="keyBillHead"></param>
        /// <param name="keyEntity"></param>
        public void PrepareNotePrintData(PreparePrintDataEventArgs e, IDynamicFormView view, string keyBillHead, String keyEntity)
        {
            // 默认值处理
            if (keyBillHead.IsNullOrEmptyOrWhiteSpace() || keyEntity.IsNullOrEmptyOrWhiteSpace())
            {
                // Both keys are needed to recognize the data source, so a blank key leaves
                // e.DataObjects untouched.
                return;
            }
            BusinessInfo info = view.BusinessInfo;
                                                  // 关联业务对象数据标识
            List<DynamicObject> sourceDynamicObject = null;
            // 表头类型处理，默认表头类型为动态对象
            if (e.DataSourceId.Equals(keyBillHead, StringComparison.OrdinalIgnoreCase))
            {
                // The header source is the single bill data object, wrapped in a one-item list so
                // it goes through the same row loop as entries.
                sourceDynamicObject = new DynamicObject[] { view.Model.DataObject }.ToList();
            }
            // 分录类型处理，默认分录类型为动态对象集合
            if (e.DataSourceId.Equals(keyEntity, StringComparison.OrdinalIgnoreCase))
            {
                // This check runs after the header case, so if both keys name the same source, the
                // entry rows win.
                Entity entity = view.BusinessInfo.GetEntryEntity(keyEntity);
                DynamicObjectCollection entityDataObject = view.Model.GetEntityDataObject(entity);
                sourceDynamicObject = entityDataObject.ToList();
            }
            // The template's own DynamicObjectType decides which properties are produced, not the
            // form's fields.
            e.DataObjects = ReflushDynamicObjectTypeSource(view, info, e.DynamicObjectType, sourceDynamicObject);
        }

        /// <summary>
        /// 重新构建打印模板多语言类型动态类型数据
        /// </summary>
        /// <param name="view"></param>
        /// <param name="businessInfo"></param>
        /// <param name="sourceObjectType"></param>
        /// <param name="sourceDynamicObject"></param>
        /// <returns></returns>
        private DynamicObject[] ReflushDynamicObjectTypeSource(IDynamicFormView view,  BusinessInfo businessInfo, DynamicObjectType sourceObjectType, List<DynamicObject> sourceDynamicObject)
        {
            // 默认存放赋值需要的数据集合大小
            DynamicObjectCollection result = new DynamicObjectCollection(sourceObjectType, null);

            // Produces one output object per source row, in source order; each template property
            // is resolved on its own, and unresolved ones are set to null.
            foreach (DynamicObject item in sourceDynamicObject)
            {
                // 基于sourceObjectType 重新进行赋值
                DynamicObject dyobj = sourceObjectType.CreateInstance() as DynamicObject;
                // 赋值操作
                foreach (DynamicProperty property in sourceObjectType.Properties)
                {
                    var name = property.Name;
                    string fieldKeyName = property.Name;

                    string fieldKeyName2 = "";
                    object value = null;
                    // An underscore marks a reference into another object: the first part is the
                    // form field key and the second is the key inside it. For "FA_FB", the base
                    // data held in FA is read for FB. Parts after the second are ignored and empty
                    // parts are dropped, so "_FB" yields field key FB with no sub key.
                    if (name.Contains("_"))//引入字段
                    {
                        string[] asd = name.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                        fieldKeyName = asd[0];

                        if (asd.Count() > 1)
                        {
                            fieldKeyName2 = asd[1];
                        }

                        // FEntity_FEntryID, matched case-insensitively, is a special pair: it
                        // copies the row's EntryID directly and skips the locale handling below.
                        if (fieldKeyName.ToUpperInvariant() == "FENTITY" && fieldKeyName2.ToUpperInvariant() == "FENTRYID")
                        {
                            value = item["EntryID"];
                            property.SetValue(dyobj, value);
                            continue;
                        }
                        // Field keys not found in the form's business info leave value null.
                        Field fff = businessInfo.GetField(fieldKeyName);
                        if (fff != null)
                        {
                            DynamicObject sad = item[fff.PropertyName] as DynamicObject;
                            value = GetBaseDataFieldValue(view, fff, sad, fieldKeyName2);
                        }
                    }
                    else
                    {
                        Field field = businessInfo.GetField(fieldKeyName);
                        // A base property field shows a property of another base-data field on the
                        // form, so the value is read through its controlling field using the
                        // source display field name.
                        if (field is BasePropertyField)
                        {
                            BasePropertyField basePropertyField = field as BasePropertyField;

                            BaseDataField lookUpField = basePropertyField.ControlField as BaseDataField;
                            if (lookUpField != null)
                            {
                                DynamicObject sad = item[lookUpField.PropertyName] as DynamicObject;
                                value = GetBaseDataFieldValue(view, lookUpField, sad, basePropertyField.SrcDisplayFieldName);
                            }
                        }
                        else if (field != null)
                        {
                            // Ordinary fields copy the raw row value by property name.
                            value = item[field.PropertyName];
                        }
                    }

                    // 源字段原生注入，亦或是多语言对象转换为字符串注入
                    if (value is IEnumerable<LocaleValue>)
                    {
                        // LocaleValue lists built by the base-data readers are flattened to one
                        // string: each entry contributes its text for the user's LCID, joined with
                        // commas, so two names give "N1,N2".
                        var values = value as IEnumerable<LocaleValue>;
                        value = string.Join(",", values.Select(o => o[view.Context.UserLocale.LCID]));
                    }
                    // 源字段原生注入
                    property.SetValue(dyobj, value);
                }
                // The rebuilt object joins a collection typed with the template's type, and that
                // collection is returned as an array.
                result.Add(dyobj);
            }
            // 返回最终赋值的对象供外部使用
            return result.ToArray();
        }

        /// <summary>
        /// 引入基础资料类型获取具体下指定的关联字段值
        /// </summary>
        /// <param name="view"></param>
        /// <param name="bsdField"></param>
        /// <param name="baseDataObj"></param>
        /// <param name="propertyKey"></param>
        /// <returns></returns>
        private object GetBaseDataFieldValue(IDynamicFormView view, Field bsdField, DynamicObject baseDataObj, string propertyKey)
        {
            object ret = null;
            var baseField = bsdField as BaseDataField;
            // The property key is looked up in the referenced base-data form's cached metadata,
            // not the bill's, so it must be a field key of that base-data form.
            var meta = FormMetaDataCache.GetCachedFormMetaData(view.Context, baseField.LookUpObject.FormId);
            var field = meta.BusinessInfo.GetField(propertyKey);
            // A missing field or an empty base-data reference yields null.
            if (field == null || baseDataObj == null)
            {
                return ret;
            }

            List<LocaleValue> multiLangValue = new List<LocaleValue>();

            // Header fields are read straight off the base-data object; any other field lives in
            // one of its entry collections.
            if (field.Entity is HeadEntity)
            {
                GetHeadEntityFieldValue(baseDataObj, field, multiLangValue, ref ret);
            }
            else
            {
                GetEntityFieldValue(view, baseDataObj, baseField, meta, field, multiLangValue, ref ret);
            }

            // Any collected LocaleValue takes precedence: the list replaces a plain value the
            // readers may have set in ret.
            if (!multiLangValue.IsEmpty())
            {
                ret = multiLangValue;
            }

            return ret;
        }

        /// <summary>
        /// 获得基础资料表头中的属性值
        /// </summary>
        /// <param name="baseDataObj"></param>
        /// <param name="field"></param>
        /// <param name="multiLangValue"></param>
        /// <param name="ret"></param>
        private void GetHeadEntityFieldValue(DynamicObject baseDataObj, Field field, List<LocaleValue> multiLangValue, ref object ret)
        {
            // 表头字段
            if (baseDataObj.DynamicObjectType.Properties.Contains(field.PropertyName))
            {
                // A nested base-data field is shown by its name property, else its number
                // property, and finally by a property literally called Number when neither gave a
                // value.
                if (field is BaseDataField)
                {
                    var baseField = field as BaseDataField;
                    var subBaseObject = baseField.GetFieldValue(baseDataObj) as DynamicObject;
                    object vvvaa = null;
                    if (subBaseObject != null)
                    {
                        if (baseField.NameProperty != null && subBaseObject.DynamicObjectType.Properties.Contains(baseField.NameProperty.PropertyName))
                        {
                            vvvaa = subBaseObject[baseField.NameProperty.PropertyName];
                        }
                        else if (baseField.NumberProperty != null && subBaseObject.DynamicObjectType.Properties.Contains(baseField.NumberProperty.PropertyName))
                        {
                            vvvaa = subBaseObject[baseField.NumberProperty.PropertyName];
                        }
                        // Also reached when the name or number property exists but holds null.
                        if (vvvaa == null && subBaseObject.DynamicObjectType.Properties.Contains("Number"))
                        {
                            vvvaa = subBaseObject["Number"];
                        }
                    }

                    // Multi-language results go into the shared list so the caller can format them
                    // per locale; any other value becomes the single result.
                    if (vvvaa != null)
                    {
                        if (vvvaa is LocaleValue)
                        {
                            multiLangValue.Add(vvvaa as LocaleValue);
                        }
                        else
                        {
                            ret = vvvaa;
                        }
                    }
                }
                else
                {
                    // Header fields that are not base data are taken as stored.
                    var value = baseDataObj[field.PropertyName];
                    if (value is LocaleValue)
                    {
                        multiLangValue.Add(value as LocaleValue);
                    }
                    else
                    {
                        ret = value;
                    }
                }
            }
        }
        /// <summary>
        /// 获得基础资料分录中的属性值
        /// </summary>
        /// <param name="view"></param>
        /// <param name="baseDataObj"></param>
        /// <param name="baseDataField"></param>
        /// <param name="meta"></param>
        /// <param name="field"></param>
        /// <param name="multiLangValue"></param>
        /// <param name="ret"></param>
        private void GetEntityFieldValue(IDynamicFormView view, DynamicObject baseDataObj, BaseDataField baseDataField, FormMetadata meta, Field field, List<LocaleValue> multiLangValue, ref object ret)
        {
            // 分录字段
            var fieldMeta = meta.BusinessInfo.GetEntity(field.EntityKey).EntryName;
            // If the base-data object has no such entry collection, ret stays unchanged.
            if (baseDataObj.DynamicObjectType.Properties.Contains(fieldMeta))
            {
                // Plain values from all entry rows are gathered here as comma-terminated text.
                string tempStr = string.Empty;
                DynamicObjectCollection dycs = baseDataObj[fieldMeta] as DynamicObjectCollection;
                foreach (var dydata in dycs)
                {
                    if (dydata.DynamicObjectType.Properties.Contains(field.PropertyName))
                    {
                        // Uses the same name, then number, then Number fallback order as for
                        // header fields, applied to each row.
                        if (field is BaseDataField)
                        {
                            var baseField = field as BaseDataField;
                            var baseDataValue = baseField.GetFieldValue(dydata) as DynamicObject;
                            object dsadsa = null;
                            if (baseDataValue != null && baseField.NameProperty != null && baseDataValue.DynamicObjectType.Properties.Contains(baseField.NameProperty.PropertyName))
                            {
                                dsadsa = baseDataValue[baseField.NameProperty.PropertyName];
                            }
                            else if (baseDataValue != null && baseField.NumberProperty != null && baseDataValue.DynamicObjectType.Properties.Contains(baseField.NumberProperty.PropertyName))
                            {
                                dsadsa = baseDataValue[baseField.NumberProperty.PropertyName];
                            }

                            if (dsadsa == null && baseDataValue != null && baseDataValue.DynamicObjectType.Properties.Contains("Number"))
                            {
                                dsadsa = baseDataValue["Number"];
                            }

                            if (dsadsa != null)
                            {
                                if (dsadsa is LocaleValue)
                                {
                                    multiLangValue.Add(dsadsa as LocaleValue);
                                }
                                else
                                {
                                    // Unlike the plain-field branch below, any non-null value is
                                    // appended here, including empty text.
                                    tempStr += dsadsa.ToString() + ",";
                                }
                            }
                        }
                        else if (field is RelatedFlexGroupField)
                        {
                            var flexGroupField = field as RelatedFlexGroupField;
                            // Flexible group values are rendered through the field's display name
                            // in form display style, and each is followed by a comma.
                            tempStr += flexGroupField.GetDisplayName(view, dydata[field.PropertyName] as DynamicObject,
                                                                                    baseDataField, baseDataObj,
                                                                                    EnumDisplayNameSpecies.FormDisplay,
                                                                                    null, null) + ",";
                        }
                        else
                        {
                            if (dydata[field.PropertyName] is LocaleValue)
                            {
                                multiLangValue.Add(dydata[field.PropertyName] as LocaleValue);
                            }
                            else if (dydata[field.PropertyName] != null && !string.IsNullOrWhiteSpace(dydata[field.PropertyName].ToString()))
                            {
                                tempStr += dydata[field.PropertyName].ToString() + ",";
                            }
                        }
                    }
                }

                // The trailing comma is removed: rows "A" and "B" build "A,B," and return "A,B".
                // When no text was gathered, ret keeps its previous value.
                if (!string.IsNullOrWhiteSpace(tempStr))
                {
                    ret = tempStr.TrimEnd(',');
                }
            }
        }
        #endregion
        #endregion
    }
}
