/*
 * Turns the value of a related flex group field, a DynamicObject holding one property per
 * sub-field, into printable text or a multilingual value. GetValue picks a path from the requested
 * sub-key. An empty key or an old-style key goes through a JSON array filled by GetBindSinleValue
 * and filtered by control type, and always yields a string. New-style keys and the field's own key
 * read the sub-properties directly through GetValueSingleNew and may yield a one-item List of
 * LocaleValue. Any other key is parsed as a custom sub-field key. Sub-field order comes from
 * GetDisplayOrderSubFieldList, and flex type names are loaded lazily and cached for the instance's
 * lifetime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using static Kingdee.BOS.Core.Metadata.FlexType;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using System.Text;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.DataProvider.PrintField
{
    /// <summary>
    /// 打印关联辅助资料属性组合字段
    /// <remarks>
    /// [增加字段：1.RelatedFlexGroupField]
    /// 1.1 RelateFlexItemDetail（详细信息合集）
    /// 1.2 RelateFlexNameDetail（名称合集）
    /// 1.3 RelateFlexCodeDetail（代码合集）
    /// 1.4 RelateFlexSubField（自定义子属性 如RelatedFlexGroupField.F_zUdh）
    /// </remarks>
    /// </summary>
    internal class PrintRelatedFlexGroupField
    {
        /// <summary>
        /// Set once in the private constructor; every path reads these and none of them changes the
        /// fields afterwards.
        /// </summary>
        internal readonly Context Context;
        internal readonly RelatedFlexGroupField FlexGroupField;
        internal readonly BaseDataField BaseDataField;
        internal readonly RelatedFlexGroupFieldAppearance FlexGroupFieldApp;
        internal readonly IDynamicFormView FormatView;

        /// <summary>
        /// Cache behind FlexTypeNameMap; null only until the first access.
        /// </summary>
        private Dictionary<string, string> flexTypeNameMap = null;

        private Dictionary<string, LocaleValue> flexTypeLocaleMap = null;

        /// <summary>
        /// Loaded on first use. A null service result is replaced by an empty dictionary, so the
        /// service is not called again and lookups never hit a null map. Keys are compared after
        /// ToUpperInvariant in GetInnerBaseDataFieldDisplay.
        /// </summary>
        private Dictionary<string, string> FlexTypeNameMap
        {
            get
            {
                if (flexTypeNameMap == null)
                {
                    flexTypeNameMap = Kingdee.BOS.ServiceHelper.FlexServiceHelper.GetFlexTypeName(Context);
                    if (flexTypeNameMap == null)
                    {
                        flexTypeNameMap = new Dictionary<string, string>();
                    }
                }
                return flexTypeNameMap;
            }
        }

        /// <summary>
        /// Multilingual counterpart of FlexTypeNameMap, with the same lazy load and
        /// empty-dictionary fallback; used only by the TypeAndName branch of GetFlexSubVal, keyed
        /// by the upper-cased sub-field key.
        /// </summary>
        private Dictionary<string, LocaleValue> FlexTypeLocaleMap
        {
            get
            {
                if (flexTypeLocaleMap == null)
                {
                    flexTypeLocaleMap = Kingdee.BOS.ServiceHelper.FlexServiceHelper.GetFlexTypeNameAllLang(Context);
                    if (flexTypeLocaleMap == null)
                    {
                        flexTypeLocaleMap = new Dictionary<string, LocaleValue>();
                    }
                }
                return flexTypeLocaleMap;
            }
        }

        /// <summary>
        /// Private so that instances are only built through CreateField, which rejects missing
        /// required arguments before construction.
        /// </summary>
        private PrintRelatedFlexGroupField(Context ctx, RelatedFlexGroupField relatedFlexGroupField, BaseDataField baseDataField, IDynamicFormView view, RelatedFlexGroupFieldAppearance fieldApp)
        {
            this.Context = ctx;
            this.FlexGroupField = relatedFlexGroupField;
            this.BaseDataField = baseDataField;
            this.FormatView = view;
            this.FlexGroupFieldApp = fieldApp;
        }

        /// <summary>
        /// 构建打印组合关联属性字段
        /// </summary>
        internal static PrintRelatedFlexGroupField CreateField(Context ctx, RelatedFlexGroupField flexField, BaseDataField baseDataField, IDynamicFormView view, RelatedFlexGroupFieldAppearance fieldApp = null)
        {
            // Returns null instead of throwing when a required argument is missing. fieldApp may
            // stay null, in which case sub-field order falls back to the related business info's
            // field list.
            if (ctx == null || view == null || flexField == null || baseDataField == null) return null;
            return new PrintRelatedFlexGroupField(ctx, flexField, baseDataField, view, fieldApp);
        }

        /// <summary>
        /// 构建打印组合关联属性字段
        /// </summary>
        internal static PrintRelatedFlexGroupField CreateField(Context ctx, RelatedFlexGroupField flexField, IDynamicFormView view, FormMetadata formMetadata)
        {
            if (ctx == null || view == null || flexField == null || formMetadata == null) return null;
            // The related flex business info must exist and carry a non-blank form id, because
            // every sub-field lookup later goes through it.
            if (flexField.RelateFlexBusinessInfo == null || flexField.RelateFlexBusinessInfo.GetForm() == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(flexField.RelateFlexBusinessInfo.GetForm().Id)) return null;
            // The base data field is found by the key stored in RelatedBaseDataFlexGroupField; if
            // that field is absent or not a BaseDataField, no print field is created.
            var baseDataField = formMetadata.BusinessInfo.GetField(flexField.RelatedBaseDataFlexGroupField) as BaseDataField;
            if (baseDataField == null) return null;
            // The appearance is optional here: a missing or differently typed appearance gives
            // null and only changes sub-field ordering.
            var fieldApp = formMetadata.GetLayoutInfo().GetFieldAppearance(flexField.Key) as RelatedFlexGroupFieldAppearance;
            return new PrintRelatedFlexGroupField(ctx, flexField, baseDataField, view, fieldApp);
        }

        /// <summary>
        /// Case-insensitive keys routed to GetCombinationValue. That path ignores the field's
        /// configured species (except under FormatAll) and always returns a string.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, Kingdee.BOS.Core.Metadata.FlexType.EnumDisplayNameSpecies> OldVersionMap = new System.Collections.Generic.Dictionary<string, Kingdee.BOS.Core.Metadata.FlexType.EnumDisplayNameSpecies>(System.StringComparer.OrdinalIgnoreCase)
        {
            {"DetailName", Kingdee.BOS.Core.Metadata.FlexType.EnumDisplayNameSpecies.Name},
            {"TypeAndName", Kingdee.BOS.Core.Metadata.FlexType.EnumDisplayNameSpecies.TypeAndName},
            {"DetailCode", Kingdee.BOS.Core.Metadata.FlexType.EnumDisplayNameSpecies.Number},
        };

        /// <summary>
        /// Case-insensitive keys routed to GetValueNew, which reads sub-properties directly and can
        /// return a List of LocaleValue when any part is multilingual.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, Kingdee.BOS.Core.Metadata.FlexType.EnumDisplayNameSpecies> NewVersionMap = new System.Collections.Generic.Dictionary<string, Kingdee.BOS.Core.Metadata.FlexType.EnumDisplayNameSpecies>(System.StringComparer.OrdinalIgnoreCase)
        {
            {"DetailName_MulLang", Kingdee.BOS.Core.Metadata.FlexType.EnumDisplayNameSpecies.Name},
            {"TypeAndName_MulLang", Kingdee.BOS.Core.Metadata.FlexType.EnumDisplayNameSpecies.TypeAndName},
        };

        /// <summary>
        /// 获取关联辅助资料属性组合字段值
        /// </summary>
        /// <remarks>
        /// 2022版之前界面上的子字段，取值与格式显示方式无关（详细信息、名称、代码）
        /// 之后子字段方式添加单语言|多语言两种选择支持动态取值变动
        /// 自定义字段继续遵循原有方式（按前缀）：如 DetailCode_m MulLang XXX_XXX_VALUE 均按多语言显示
        /// </remarks>
        internal object GetValue(DynamicObject flexValue, DynamicObject baseDataObj, string flexSubKey = null)
        {
            // A null, empty or whitespace key asks for the whole combination under FormatAll,
            // which keeps every control type.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(flexSubKey))
            {
                return this.GetCombinationValue(flexValue, baseDataObj, Kingdee.BOS.Core.Metadata.FlexType.EnumDisplayNameSpecies.FormatAll);
            }

            // The old and new maps are checked before the field key, so a key present in either
            // map never reaches the later branches.
            if (OldVersionMap.ContainsKey(flexSubKey))
            {
                return this.GetCombinationValue(flexValue, baseDataObj, OldVersionMap[flexSubKey]);
            }

            if (NewVersionMap.ContainsKey(flexSubKey))
            {
                return GetValueNew(flexValue, baseDataObj, NewVersionMap[flexSubKey]);
            }

            // The field's own key, compared ignoring case, prints the whole combination using the
            // display species configured on BDFlexType.
            if (StringUtils.EqualsIgnoreCase(flexSubKey, FlexGroupField.Key))
            {
                return GetValueNew(flexValue, baseDataObj, this.FlexGroupField.BDFlexType.DisplayNameSpecies);
            }

            // Any other key is treated as a custom sub-field key with optional flag parts.
            return GetValueInner(flexValue, flexSubKey);
        }

        /// <summary>
        /// 存储结构：子属性字段
        /// 作用：用于截取自定义多语言关联子属性
        /// 格式：自定义格式_名称基本字段_语言_VALUE
        /// 例如：XXXX_Name_MulLang_VALUE、XXXX_Name_FlagAll_VALUE
        /// </summary>
        private object GetValueInner(DynamicObject flexValue, string flexSubKey)
        {
            // The key is split on underscores; the shortest leading parts that name a sub-field in
            // the related flex business info form the field key, and later parts are flags.
            // Example: "F_a_MulLang_VALUE" gives flexKey "F_a" when "F" is not a sub-field.
            var keyParts = flexSubKey.Split('_');
            // Tries prefixes of growing length and stops at the first one that names a sub-field;
            // if none matches, the loop ends with the full key.
            int keyPartCount = 1;
            while (keyPartCount < keyParts.Length && FlexGroupField.RelateFlexBusinessInfo.GetField(string.Join("_", keyParts, 0, keyPartCount)) == null)
            {
                keyPartCount++;
            }
            // If even the full key is not a sub-field, fall back to the first part alone;
            // flexEntryField then comes out null.
            if (FlexGroupField.RelateFlexBusinessInfo.GetField(string.Join("_", keyParts, 0, keyPartCount)) == null)
            {
                keyPartCount = 1;
            }
            var flexKey = string.Join("_", keyParts, 0, keyPartCount);
            var flexEntryField = FlexGroupField.RelateFlexBusinessInfo.GetField(flexKey);
            var fieldAsBaseData = flexEntryField as BaseDataField;
            // The number-property flag below can only be set for base data sub-fields that
            // actually have a number property.
            bool isBaseDataField = fieldAsBaseData != null && fieldAsBaseData.NumberProperty != null;
            bool isMultiLang = false;
            bool isNumberField = false;
            // Scanning starts after the field key, so "MulLang" or the number property key only
            // counts when it follows the field key parts; any other parts are ignored.
            for (int i = keyPartCount; i < keyParts.Length; i++)
            {
                if (keyParts[i] == "MulLang")
                {
                    // 协议：存在多语言格式
                    isMultiLang = true;
                }
                else if (isBaseDataField && StringUtils.EqualsIgnoreCase(keyParts[i], fieldAsBaseData.NumberProperty.Key))
                {
                    // 单据属性里有物料编码的字段，但是属性设置里为 some_FNumber_ABC,跳过了名称,此处根据属性类型处理 
                    isNumberField = true;
                }
            }
            
            // A number property part overrides the configured species. For example,
            // "F_a_FNumber_VALUE", where FNumber matches the number property key of sub-field F_a
            // (ignoring case), prints the code.
            var displayType = isNumberField ? EnumDisplayNameSpecies.Number : FlexGroupField.BDFlexType.DisplayNameSpecies;
            if (isMultiLang)
            {
                // The multilingual path reads the property directly. A null sub-field makes
                // GetValueSingleNew return null, which is returned as is.
                var rst = this.GetValueSingleNew(flexValue, flexEntryField, displayType);
                if (rst is LocaleValue)
                {
                    return new List<LocaleValue> { (LocaleValue)rst }; // 需要兼容之前的 列表嵌套LocaleValue的写法
                }
                else
                {
                    return rst;
                }
            }


            // Without the MulLang flag the JSON array path is used, so the result is always a
            // string.
            return GetValueSingleOld(flexValue, flexKey, displayType);
        }

        /// <summary>
        /// 获取单个关联属性字段值
        /// </summary>
        private object GetValueSingleOld(DynamicObject flexValue, string flexSubKey, EnumDisplayNameSpecies displayType)
        {
            var valueObj = new Kingdee.BOS.JSON.JSONArray();
            // Fills valueObj with the bound entry for this single sub-key. An unknown key simply
            // leaves the array without usable items.
            this.FlexGroupField.GetBindSinleValue(flexSubKey, flexValue, valueObj, 0);
            
            var val = GetValueAllType(valueObj, displayType);
            // No usable items prints as an empty string, not null.
            if (val == null || val.Count <= 0)
            {
                return string.Empty;
            }

            // A single kept item is returned without separators.
            return string.Join(FlexGroupField.BDFlexType.Separator, val);
        }

        
        /// <summary>
        /// 获取属性组合字段值
        /// </summary>
        private string GetCombinationValue(DynamicObject flexValue, DynamicObject baseDataObj, EnumDisplayNameSpecies displayType)
        {
            // One shared array collects the entries of all sub-fields in display order, so the
            // joined text follows that order.
            var flexValueArray = new Kingdee.BOS.JSON.JSONArray();
            // 所有属性字段合集
            var subFieldKeys = this.GetDisplayOrderSubFieldList(baseDataObj);
            foreach (var subFieldKey in subFieldKeys)
            {
                this.FlexGroupField.GetBindSinleValue(subFieldKey, flexValue, flexValueArray, 0);
            }

            List<string> outVal;
            // A specific species keeps only inline base data entries, formatted by that species.
            // FormatAll keeps every control type but formats inline base data by the field's
            // configured species.
            if (displayType != EnumDisplayNameSpecies.FormatAll)
            {
                // 只输出基础资料
                outVal = GetValueOnlyInnerBaseData(displayType, flexValueArray);
            }
            else
            {
                // 普通取值
                outVal = this.GetValueAllType(flexValueArray, this.FlexGroupField.BDFlexType.DisplayNameSpecies);
            }

            // An empty result becomes an empty string, so callers never receive null from this
            // path.
            if (outVal == null || outVal.Count <= 0)
            {
                return string.Empty;
            }

            return string.Join(this.FlexGroupField.BDFlexType.Separator, outVal);
        }
        /// <summary>
        /// 获取基础资料（外内联）辅助属性列表
        /// </summary>
        private List<string> GetValueOnlyInnerBaseData(EnumDisplayNameSpecies displayType, Kingdee.BOS.JSON.JSONArray value)
        {
            List<string> valueList = new List<string>();
            if (value == null) return valueList;
            // Each item is a list: index 0 holds the value and, when the list is longer than
            // three, index 3 holds the control type code.
            foreach (var item in value as List<object>)
            {
                var itemValue = (item as List<object>)[0];
                if (itemValue == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(itemValue))
                {
                    continue;
                }

                string strValue = itemValue.ToString();
                // Values whose string form is a quoted empty string or a quoted single space are
                // treated as blank.
                if (strValue.Equals("\"\"") || strValue.Equals("\" \""))  // 不处理空白内容
                {
                    continue;
                }
                // Items with three or fewer entries get a null control type and are dropped by the
                // following check.
                string controlType = (item as List<object>).Count > 3 ? ObjectUtils.Object2String((item as List<object>)[3]) : null;
                
                // 只输出基础资料
                if (controlType != "60523")
                {
                    continue;
                }
                // The value itself is an inner array, and the whole item is passed along because
                // the TypeAndName format reads the item's second entry.
                var val = GetInnerBaseDataFieldDisplay(itemValue as JSONArray, item as JSONArray, displayType);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(val))
                {
                    valueList.Add(val);
                }
            }
            return valueList;
        }

        /// <summary>
        /// 获取关联基础资料属性列表
        /// </summary>
        private List<string> GetValueAllType(Kingdee.BOS.JSON.JSONArray value, EnumDisplayNameSpecies displayType)
        {
            List<string> valueList = new List<string>();
            if (value == null) return valueList;
            // Items are handled by control type; only the inline base data branch uses
            // displayType.
            foreach (var item in value as List<object>)
            {
                var itemValue = (item as List<object>)[0];
                if (itemValue == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(itemValue))
                {
                    continue;
                }

                var strValue = itemValue.ToString();
                if(strValue.Equals("\"\"") || strValue.Equals("\" \""))  // 不处理空白内容
                {
                    continue;
                }

                string controlType = (item as List<object>).Count > 3 ? ObjectUtils.Object2String((item as List<object>)[3]) : null;
                // Items without a control type are dropped, even when they hold a value.
                if(controlType == null)
                {
                    continue;
                }

                if(controlType == "175")// 复选框
                {
                    var checkTypeVal = string.Empty;
                    // The comparison ignores case, so "True" and "TRUE" both print the localized
                    // yes; any other text adds nothing.
                    if(strValue.ToUpperInvariant().Equals("FALSE"))
                    {
                        checkTypeVal = ResCacheManager.No;
                    }
                    else if(strValue.ToUpperInvariant().Equals("TRUE"))
                    {
                        checkTypeVal = ResCacheManager.Yes;
                    }

                    if(!StringUtils.IsEmpty(checkTypeVal))
                    {
                        valueList.Add(checkTypeVal);
                    }
                }
                else if(controlType == "56" || controlType == "106") // 整数、大整数
                {
                    // The comparison is on the exact text "0", so zero integers are left out of
                    // the printed combination.
                    if(strValue != "0") // 过滤0值
                    {
                        valueList.Add(strValue);
                    }
                }
                else if(controlType == "60523") // 内联
                {
                    var val = this.GetInnerBaseDataFieldDisplay(itemValue as JSONArray, item as JSONArray, displayType);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(val))
                    {
                        valueList.Add(val);
                    }
                }
                else
                {
                    // All other control types print their raw string form.
                    valueList.Add(strValue);
                }
            }

            return valueList;
        }

        /// <summary>
        /// 获取内联基础资料辅助属性值
        /// </summary>
        private string GetInnerBaseDataFieldDisplay(JSONArray itemValue, JSONArray item, EnumDisplayNameSpecies displayType)
        {
            // The inner array must hold at least a name at index 0 and a number at index 1;
            // otherwise the item is skipped through a null result.
            if (itemValue == null || (itemValue as List<object>).Count <= 1) return default(string);

            string val = null;

            switch (displayType)
            {
                case Kingdee.BOS.Core.Metadata.FlexType.EnumDisplayNameSpecies.Number:// 代码
                    val = ObjectUtils.Object2String((itemValue as List<object>)[1]);
                    break;
                case Kingdee.BOS.Core.Metadata.FlexType.EnumDisplayNameSpecies.Name:// 名称
                    val = ObjectUtils.Object2String((itemValue as List<object>)[0]);
                    break;
                case Kingdee.BOS.Core.Metadata.FlexType.EnumDisplayNameSpecies.TypeAndName:// 类型
                    var flexTypeName = string.Empty;
                    // 自定义关联属性、关联关系 名称为辅助属性类型的名称
                    var flexKey = ObjectUtils.Object2String((item as List<object>)[1]);
                    if (!string.IsNullOrWhiteSpace(flexKey))
                    {
                        if (flexKey.IndexOf("__") != -1)
                        {
                            flexKey = flexKey.Substring(flexKey.IndexOf("__") + 2);

                            if (this.FlexTypeNameMap.Count > 0 && !string.IsNullOrWhiteSpace(flexKey) && this.FlexTypeNameMap.ContainsKey(flexKey.ToUpperInvariant()))
                            {
                                flexTypeName = this.FlexTypeNameMap[flexKey.ToUpperInvariant()];
                            }

                        }
                    }
                    // A missing type name still prints, with an empty prefix, e.g. ":Red".
                    val = string.Format("{0}:{1}", flexTypeName, (itemValue as List<object>)[0]);
                    break;
                default:
                    // 编码 + 名称
                    val = string.Format("{0}/{1}", (itemValue as List<object>)[1], (itemValue as List<object>)[0]);
                    break;
            }

            return val;
        }

        /// <summary>
        /// 获取新打印方式组合字段值
        /// </summary>
        private object GetValueNew(DynamicObject flexValue, DynamicObject baseDataObj, EnumDisplayNameSpecies displayType = EnumDisplayNameSpecies.FormatAll)
        {
            // 所有属性字段合集                        
            var subFieldKeys = GetDisplayOrderSubFieldList(baseDataObj);

            bool isMultiLang = false;
            // Items are kept in display order; blank and null results are dropped so no empty
            // slots appear between separators.
            var itemDisplayList = new List<object>();
            foreach (var subFieldKey in subFieldKeys)
            {
                // Keys that are not fields of the related business info resolve to null and are
                // skipped through GetValueSingleNew's null result.
                var subFlexField = this.FlexGroupField.RelateFlexBusinessInfo.GetField(subFieldKey); 
                var itemDisplay = this.GetValueSingleNew(flexValue, subFlexField, displayType);
                // 剔除null!
                if (itemDisplay == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(itemDisplay))
                {
                    continue;
                }

                // One multilingual item is enough to make the whole result multilingual.
                if (itemDisplay is LocaleValue)
                {
                    isMultiLang = true;
                }

                itemDisplayList.Add(itemDisplay);
            }

            if (!isMultiLang)
            {
                // When every item is plain, the result is a single string joined with the
                // configured separator.
                return string.Join<object>(FlexGroupField.BDFlexType.Separator, itemDisplayList);
            }
            else
            {
                // 组成多语言
                var formateItem = FormatLocaleVal(itemDisplayList);
                // Wrapped in a one-item list to keep the list-of-LocaleValue shape expected
                // elsewhere.
                return new List<LocaleValue> { formateItem };  // 兼容之前的写法!
            }
        }

        private LocaleValue FormatLocaleVal(List<object> itemDisplayList)
        {
            // One builder per language in Context.UseLanguageIds; the result has entries for
            // exactly those languages.
            var strBuilders = new Dictionary<int, StringBuilder>();
            foreach (var langId in this.Context.UseLanguageIds)
            {
                strBuilders[langId] = new StringBuilder();
            }

            foreach (var item in itemDisplayList)
            {
                var itemLocale = item as LocaleValue;
                foreach (var langId in this.Context.UseLanguageIds)
                {
                    // The separator is added only once a language's text is non-empty, so an item
                    // that is empty in one language adds no leading separator there.
                    if (strBuilders[langId].Length > 0)
                    {
                        strBuilders[langId].Append(FlexGroupField.BDFlexType.Separator);
                    }

                    if (itemLocale != null)
                    {
                        strBuilders[langId].Append(itemLocale[langId]);
                    }
                    else
                    {
                        // Plain items repeat the same text in each language. For example, items
                        // {Chinese "红", English "Red"} and "L" with separator "," give "红,L" and
                        // "Red,L".
                        strBuilders[langId].Append(item);
                    }

                }
            }

            var rstLocale = new LocaleValue();
            foreach (var langId in this.Context.UseLanguageIds)
            {
                rstLocale[langId] = strBuilders[langId].ToString();
            }

            return rstLocale;
        }

        /// <summary>
        /// 获取单个关联属性字段值
        /// </summary>
        private object GetValueSingleNew(DynamicObject flexValue, Field subFlexField, EnumDisplayNameSpecies displayType)
        {
            // Null means nothing to print: no field, no property name, or a property that the flex
            // value's type does not define.
            if (subFlexField == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(subFlexField.PropertyName)) return null;
            if (!flexValue.DynamicObjectType.Properties.ContainsKey(subFlexField.PropertyName)) return null;
            var flexObj = flexValue[subFlexField.PropertyName];
            var subFlexLookUpField = subFlexField as BaseDataField;
            // Base data sub-fields hold a DynamicObject that is reduced to name, number or both.
            // Other fields return their raw property value, which may be a LocaleValue.
            if (subFlexLookUpField != null)
            {
                var flexSubObj = flexObj as DynamicObject;
                // An empty base data reference prints nothing.
                if (flexSubObj == null) return null;
                flexObj = this.GetFlexSubVal(flexSubObj, subFlexLookUpField, displayType);
            }

            return flexObj;
        }
        
        /// <summary>
        /// 获取子属性字段值
        /// </summary>
        private object GetFlexSubVal(DynamicObject flexSubObj, BaseDataField subFlexLookUpField, EnumDisplayNameSpecies displayType)
        {
            object rstVal;

            /// <see cref="Kingdee.BOS.Core.Metadata.FlexType.EnumDisplayNameSpecies"/>
            switch (displayType)
            {
                /// 名称
                case Kingdee.BOS.Core.Metadata.FlexType.EnumDisplayNameSpecies.Name:
                    {
                        rstVal = GetFlexSubName(flexSubObj, subFlexLookUpField);
                        break;
                    }
                /// 代码
                case Kingdee.BOS.Core.Metadata.FlexType.EnumDisplayNameSpecies.Number:
                    {
                        rstVal = GetFlexSubNumber(flexSubObj, subFlexLookUpField);
                        break;
                    }
                /// 类型
                case Kingdee.BOS.Core.Metadata.FlexType.EnumDisplayNameSpecies.TypeAndName:
                    {
                        // Stays null when no type name is cached, which prints an empty prefix in
                        // every language.
                        LocaleValue flexTypeName = null;
                        var flexKey = (subFlexLookUpField.Key).ToUpperInvariant();
                        if(this.FlexTypeLocaleMap.Count > 0 && this.FlexTypeLocaleMap.ContainsKey(flexKey))
                        {
                            flexTypeName = this.FlexTypeLocaleMap[flexKey];
                        }
                        
                        var flextName = GetFlexSubName(flexSubObj, subFlexLookUpField);
                        var flexNameLocaleVal = flextName as LocaleValue;
                        // Uses the per-language name when the name is a LocaleValue; otherwise the
                        // same name text goes into every language.
                        var formatByLang = new Func<int, string>(lcid =>
                        {
                            return string.Format("{0}:{1}", flexTypeName != null ? flexTypeName[lcid] : string.Empty, flexNameLocaleVal != null ? flexNameLocaleVal[lcid] : flextName);
                        });
                        // TypeAndName always yields a LocaleValue, even when neither part is
                        // multilingual, so GetValueNew then takes its multilingual branch.
                        rstVal = MergeLocaleValue(formatByLang);
                        break;
                    }
                default:
                    {
                        // 编码 + 名称
                        var flexNumber = GetFlexSubNumber(flexSubObj, subFlexLookUpField);
                        var flextName = GetFlexSubName(flexSubObj, subFlexLookUpField);
                        var flexNameLocaleVal = flextName as LocaleValue;
                        if (flexNameLocaleVal == null)
                        {
                            // A plain name gives a plain "number/name" string; only a multilingual
                            // name yields a LocaleValue.
                            rstVal = string.Format("{0}/{1}", flexNumber, flextName);
                        }
                        else
                        {
                            var formatByLang = new Func<int, string>(lcid =>
                            {
                                return string.Format("{0}/{1}", flexNumber/*编码是非多语言的*/, flexNameLocaleVal[lcid]);
                            });
                            rstVal = MergeLocaleValue(formatByLang);
                        }
                        break;
                    }
            }

            return rstVal;
        }

        /// <summary>
        /// 按照语言转换
        /// </summary>
        private object MergeLocaleValue(Func<int, string> langFormat)
        {
            // 不阅读侧单独处理，历史行为：返回的是LocalValue，会多次转换
            LocaleValue result = new LocaleValue();
            // The formatter is called once per language in use, and its output becomes that
            // language's entry.
            foreach(var lcid in this.Context.UseLanguageIds)
            {
                result[lcid] = langFormat.Invoke(lcid);
            }
            
            return result;
        }

        /// <summary>
        /// 获取辅助属性表子属性【名称】
        /// </summary>
        private object GetFlexSubName(DynamicObject flexSubObj, ILookUpField subFlexLookUpField)
        {
            // Null when the field defines no name property or the loaded object lacks it; callers
            // then drop the item or print an empty name.
            if (subFlexLookUpField.NameProperty == null || !flexSubObj.DynamicObjectType.Properties.Contains(subFlexLookUpField.NameProperty.PropertyName)) return null;
            return flexSubObj[subFlexLookUpField.NameProperty.PropertyName];
        }
        
        /// <summary>
        /// 获取辅助属性表子属性【代码】
        /// </summary>
        private object GetFlexSubNumber(DynamicObject flexSubObj, ILookUpField subFlexLookUpField)
        {
            // Same rule as the name lookup, applied to the number property.
            if (subFlexLookUpField.NumberProperty == null || !flexSubObj.DynamicObjectType.Properties.Contains(subFlexLookUpField.NumberProperty.PropertyName)) return null;
            return flexSubObj[subFlexLookUpField.NumberProperty.PropertyName];
        }

        /// <summary>
        /// 获取属性组合字段可指定显示的所有子属性字段
        /// </summary>
        private List<string> GetDisplayOrderSubFieldList(DynamicObject baseDataObj)
        {
            //按照打印模本自定义属性字段顺序，重新获取子属性字段列表
            List<string> subFieldKeys = new List<string>();
            // With an appearance, keys follow the Tabindex order of its sub-field appearances;
            // without one, the related business info's field order is used. The base data
            // controller's order is then placed first, and Union appends only keys it did not
            // already list, dropping duplicates.
            if (this.FlexGroupFieldApp != null)
            {
                var subFieldAppList = this.FlexGroupFieldApp.RelateFlexLayoutInfo.GetFieldAppearances().OrderBy(p => p.Tabindex).ToList();
                foreach (var subFieldApp in subFieldAppList)
                {
                    subFieldKeys.Add(subFieldApp.Key);
                }
            }
            else
            {
                //获取辅助资料对象，定义的所有子属性
                var subFieldList = this.FlexGroupField.RelateFlexBusinessInfo.GetFieldList();
                foreach (var subField in subFieldList)
                {
                    subFieldKeys.Add(subField.Key);
                }
            }

            //设置了enableControl属性到子属性的辅助资料对象为准，重设属性字段顺序
            return BaseDataField.Controller.FlexValueDisplayOrder(FormatView, baseDataObj).Union(subFieldKeys).ToList();
        }
    }
}
