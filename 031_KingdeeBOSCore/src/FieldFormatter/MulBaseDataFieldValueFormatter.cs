/*
 * Formats multi-select base data fields by reading the name of the record referenced from each row
 * and joining the non-empty names with commas. A value that is not a DynamicObjectCollection is
 * left unchanged and reported as not formatted.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 多选基础资料字段值格式化
    /// </summary>
    public class MulBaseDataFieldValueFormatter : AbstractFieldValueFormatter
    {
        protected override bool TryGetDisplayFormatValue(FieldValueFormatterContext formatterContext, out object val)
        {
            val = formatterContext.Value;
            if (formatterContext.Value is DynamicObjectCollection)
            {
                var subDyCollection = formatterContext.Value as DynamicObjectCollection;
                if (subDyCollection == null)
                {
                    return false;
                }
                List<string> list = new List<string>();
                MulBaseDataField mulBaseDataField = formatterContext.Field as MulBaseDataField;
                //字子段中的引用对象
                DynamicObject refObject;
                BaseDataFieldRefProperty refNameProperty;
                foreach (DynamicObject item in subDyCollection)
                {
                    // A row without the field's property is skipped. So is a row whose referenced
                    // record is null or lacks the name property.
                    if (DynamicObjectUtils.Contains(item, mulBaseDataField.PropertyName))
                    {
                        refObject = item[mulBaseDataField.PropertyName] as DynamicObject;
                        refNameProperty = mulBaseDataField.NameProperty;
                        if (refObject != null && refNameProperty != null && DynamicObjectUtils.Contains(refObject, refNameProperty.PropertyName))
                        {
                            var propValue = refObject[refNameProperty.PropertyName];
                            if (propValue != null)
                            {
                                //区分文本内容为空，并且构成","分隔符问题
                                string propValueStr = propValue.ToString();
                                // Empty names are left out so they do not produce stray commas:
                                // names A, empty and B give "A,B" rather than "A,,B".
                                if (!StringUtils.IsEmpty(propValueStr))
                                    list.Add(propValue.ToString());
                            }
                        }
                    }
                }
                // When no row yields a name, the result is an empty string. True is still
                // returned, so the caller shows a blank instead of the raw collection.
                if (!ListUtils.IsEmpty(list))
                {
                    val = String.Join(",", list);
                }
                else
                {
                    val = string.Empty;
                }
                return true;
            }
            return false;
        }
    }
}
