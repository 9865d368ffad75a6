/*
 * Shows a property of a referenced base-data record for a BasePropertyField. Both lookups find the
 * field's controlling BaseDataField and take its "_Ref" object. When the source field's entity is
 * stored in that object, the lookup narrows to the entity's first row. VariableReaderFactrory then
 * supplies a reader for the source field, which reads the display value from that row. Reference
 * values are reduced to their Name and combo values to their enum caption, so TryGet and
 * TryGetDisplay return the same display text.
 */
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using System;
using Kingdee.BOS.Core.Warn.Message;

namespace Kingdee.BOS.Core.Warn.Reader
{
    public class BasePropertyFieldVariableReader : AbstractVariableReader
    {
        /// <summary>
        /// 是否为基础资料字段 
        /// </summary>
        public bool IsBaseReader { set; get; }

        public BasePropertyFieldVariableReader()
        {
            // Defaults to true; when it is false, TryGetDisplay reports no value at all.
            IsBaseReader = true;
        }

        protected override bool TryGetDisplay(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            var field = wsField.FormField as BasePropertyField;
            // IsBaseReader gates only the display path; TryGet below checks the same conditions
            // without it.
            if (field!=null && IsBaseReader)
            {
                var basefd = field.ControlField as BaseDataField;
                // The lookup needs the controlling field's "_Ref" column; a property field whose
                // ControlField is not a BaseDataField gives no value.
                if (basefd!=null && warnRowData.IsExistsField(basefd.Key + "_Ref"))
                {
                    val = GetPropertyFieldValue(warnRowData, basefd, field);
                    return true;
                }
            }
            val = null;
            return false;
        }

        protected override bool TryGet(WarnRowData warnRowData, WarnVariableField wsField, out object val)
        {
            var field = wsField.FormField as BasePropertyField;
            if (field != null)
            {
                var basefd = field.ControlField as BaseDataField;
                if (basefd != null && warnRowData.IsExistsField(basefd.Key + "_Ref"))
                {
                    val = GetPropertyFieldValue(warnRowData, basefd, field);
                    return true;
                }
            }
            val = null;
            return false;
        }

        /// <summary>
        /// 获取基础属性 行数据
        /// 优先级：属性字段实体 》 动态主实体
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="baseField"></param>
        /// <param name="basePropertyField"></param>
        /// <returns></returns>
        public WarnRowData GetBasePropertyFiledEntryRow(DynamicObject dynamicObject, BaseDataField baseField, BasePropertyField basePropertyField)
        {
            if (dynamicObject == null)
            {
                return null;
            }
            // When the source field belongs to an entity that the reference object carries as a
            // collection, only its first row is read, and an empty collection yields null. If the
            // entity is not present, the whole object is treated as the row.
            var sourceField = basePropertyField.SourceField;
            if (sourceField != null && sourceField.Entity != null)
            {
                //属性字段实体
                var entity = sourceField.Entity;
                if (dynamicObject.Contains(entity.EntryName))
                {
                    var entityrows = (dynamicObject[entity.EntryName] as DynamicObjectCollection);
                    if (entityrows.Count > 0)
                    {
                        return new WarnRowDynamicObject(entityrows[0]);
                    }
                    return null;
                }
            }
            return new WarnRowDynamicObject(dynamicObject);
        }

        /// <summary>
        /// 获得基础属性字段值（汇报管理功能使用）
        /// </summary>
        /// <param name="warnRowData"></param>
        /// <param name="baseField"></param>
        /// <param name="basePropertyField"></param>
        /// <returns></returns>
        public string GetPropertyFieldValue(WarnRowData warnRowData, BaseDataField baseField, BasePropertyField basePropertyField)
        {
            if (baseField == null)
            {
                return string.Empty;
            }
            string key = baseField.Key + "_Ref";
            if (warnRowData.IsExistsField(key))
            {
                DynamicObject dynamicObject = warnRowData[key] as DynamicObject;

                if (basePropertyField.SourceField !=null && dynamicObject != null)
                {
                    var rowData = GetBasePropertyFiledEntryRow(dynamicObject, baseField, basePropertyField);
                    if (rowData != null)
                    {
                        // A fresh variable for the source field is read by whatever reader the
                        // factory picks for it, so the property is formatted by that field's own
                        // type.
                        var variable = new WarnVariableField(basePropertyField.SourceField);
                        var valuereader = new VariableReaderFactrory().Create(variable, false);
                        object val = null;
                        if (valuereader != null && valuereader.TryGetDisplayValue(rowData, variable, out val))
                        {
                            if (val != null)
                            {
                                // A reference value with no "Name" property falls through to the
                                // final empty string rather than being converted with ToString.
                                if (val is DynamicObject)//如果是引用字段(基础资料、组织等)
                                {
                                    var refobj = val as DynamicObject;
                                    if (refobj.Contains("Name"))
                                    {
                                        return ObjectUtils.GetString(refobj["Name"]);
                                    }

                                }
                                else
                                {
                                    if (basePropertyField.SourceField is ComboField)//枚举，如“是”“否”
                                    {
                                        var comboField = basePropertyField.SourceField as ComboField;
                                        // Matches the raw value to an enum item by a trimmed,
                                        // case-insensitive comparison with Value. For example, a
                                        // stored " y " matches an item whose Value is "Y" and is
                                        // replaced by that item's caption, while an unmatched
                                        // value is shown as it is.
                                        var caption = ((EnumObject)comboField.EnumObject).Items.Where(v1 => StringUtils.EqualsIgnoreCase(v1.Value.Trim(), val.ToString().Trim()))
                                            .Select(v1 => v1.Caption).FirstOrDefault();
                                        if (caption != null)
                                        {
                                            val = caption.ToString();
                                        }
                                    }
                                    return val.ToString();
                                }
                            }
                        }
                    }
                }
            }
            // Every miss along the way ends here with an empty string, including a null value, a
            // missing "_Ref" column and a reader that finds nothing.
            return string.Empty;
        }

        /// <summary>
        /// Reads one named property of the reference object; an empty or unknown property name, a
        /// null value or a missing object all give an empty string.
        /// </summary>
        public string GetRefFielIdValue(WarnRowData warnRowData, BaseDataField baseField, string filedId)
        {
            DynamicObject value = warnRowData[baseField.Key + "_Ref"] as DynamicObject;
            if (value == null)
            {
                return string.Empty;
            }
            if (!StringUtils.IsEmpty(filedId) && value.Contains(filedId))
            {
                return (value[filedId] ?? "").ToString();
            }
            return string.Empty;
        }
    }
}
