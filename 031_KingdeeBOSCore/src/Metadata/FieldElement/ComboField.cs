/*
 * Defines a drop-down field whose stored value is always a string and whose choices come from an
 * enum object held as a DynamicObject. RegisterDynamicProperty registers that string property. Its
 * default comes from the entity's table schema, and its attributes include a value map of the enum
 * items sorted by Seq. On each write, SetFieldValue first screens the value with IsValueExist,
 * where a matching caption is also accepted, then replaces a matching caption with its item value
 * before the base write. GetFieldValue does the reverse for editable fields and returns the
 * caption. Value lookups ignore case and trim both sides, while caption lookups compare exactly
 * and trim only the input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.ElementMetadata;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 组合下拉字段
    /// </summary>
    [Serializable]
    public class ComboField : Field
    {
        #region 构造函数

        /// <summary>
        /// The parameterless constructor chains to the keyed one and only then sets Editlen to 36.
        /// A field built through the keyed constructor alone keeps Editlen at 0, which CheckEditLen
        /// reports as a warning.
        /// </summary>
        public ComboField() : this("") { this.Editlen = 36; }
        /// <summary>
        /// Sets ElementType 9, MustInputDefNull 0 and DatabaseType 167, the same numbers as the
        /// DefaultValue attributes, so a freshly built field matches its serialized defaults.
        /// </summary>
        public ComboField(string key) : base(key)
        {
            // ElementType is virtual, so in a subclass this runs the subclass setter.
            // MulComboField and MulSelOrgListField then assign their own numbers in their
            // constructors.
            ElementType = 9;
            MustInputDefNull = 0;
            DatabaseType = 167;
        }

        /// <summary>
        /// 标准控件类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(9)]
        public override int ElementType
        {
            get
            {
                // Adds no logic to Field's property. It redeclares it so the SimpleProperty and
                // DefaultValue(9) attributes apply to this type.
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 数据库类型(NVARCHAR(36))
        /// </summary>
        [SimpleProperty]
        [DefaultValue(167)]
        public override int DatabaseType { get; set; }
        #endregion

        #region 方法

        /// <summary>
        /// 获取属性类型
        /// </summary>
        /// <returns></returns>
        public override Type GetPropertyType()
        {
            // The registered property type is string whatever the enum items contain, so callers
            // must convert typed values to text.
            return typeof(string);
        }

        #region 重写配置动态属性
        /// <summary>
        /// Falls back to an empty string when there is no entity, no table schema, no schema field
        /// for FieldName, or a null schema default. Only a non-null schema default is returned as
        /// it is.
        /// </summary>
        protected override object OrmDefaultValue
        {
            get
            {
                if (this.Entity == null || this.Entity.EntityTableSchema == null)
                {
                    return string.Empty;
                }
                EntityFieldSchema field = this.Entity.EntityTableSchema.GetField(this.FieldName);
                if (field == null)
                {
                    return string.Empty;
                }
                if (field.DefaultValue != null)
                {
                    return field.DefaultValue;
                }
                return string.Empty;
            }
        }
        protected internal override void RegisterDynamicProperty(DynamicObjectType dt)
        {
            // Uses the schema-derived default and the attributes from GetPropertyAttribute, which
            // carry the item value map when EnumObject is set. The result is kept in
            // DynamicProperty, which the base read and write paths use.
            DynamicProperty dynamicProperty = dt.RegisterSimpleProperty(this.PropertyName, this.GetPropertyType(), OrmDefaultValue, false, this.GetPropertyAttribute().ToArray<Attribute>());
            this.DynamicProperty = dynamicProperty;
        }
        #endregion
        /// <summary>
        /// 获取特殊标识
        /// </summary>
        /// <returns></returns>
        private bool IsNonOrPrivateCombo()
        {
            // True only for ElementType 9 or 2011. MulComboField and MulSelOrgListField return
            // fixed numbers from their getters, so for them this is false.
            return (ElementType == 9 || ElementType == 2011 ? true : false);
        }
        #region 显示值和保存值转换处理
        /// <summary>
        /// 【重写】获取字段列的显示值（用于单据间携带填充数据）
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <returns></returns>
        public override object GetFieldValue(DynamicObject dataEntity)
        {
            var value = base.GetFieldValue(dataEntity);
            // Only ElementType 9 with an enum object, a non-null value and IsCanEdit turned on
            // returns a caption. For example, a stored "a" with an item of Value "A" and Caption
            // "Alpha" gives "Alpha". When the lookup gives a blank name, the stored value is
            // returned unchanged.
            if (ElementType == 9 && this.EnumObject != null && value != null && this.IsCanEdit)
            {
                var itemName = this.GetEnumItemName(value);
                if (!string.IsNullOrWhiteSpace(itemName))
                {
                    return itemName;
                }
            }
            return value;
        }

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="activeRow"></param>
        /// <param name="value"></param>
        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            #region 检查是否合法录入
            // A value that fails IsValueExist is still accepted when, for ElementType 9 with an
            // enum object, it equals some item's caption after trimming. Otherwise the method
            // returns early and base.SetFieldValue is never called, so the row keeps its old
            // value.
            if (!IsValueExist((value)))
            {
                var isExist = false;
                if (ElementType == 9 && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(value) && this.EnumObject != null)
                {
                    // The comparison is exact and case-sensitive, and only the incoming value is
                    // trimmed, so "alpha" does not match a caption "Alpha".
                    var itemName = ((EnumObject)this.EnumObject).Items.Where(v1 => v1.Caption.ToString() == value.ToString().Trim());
                    if (itemName.Any())
                    {
                        isExist = true;
                    }
                }
                if (!isExist)
                    return;
            }
            #endregion

            #region 将可选项标题转成值（由于接口对接时，枚举类必须填值，故需要转换一次）
            // Lets callers pass either a caption or a value. For example, caption "Alpha" for item
            // Value "A" stores "A". A value that equals no caption passes through untouched.
            if (ElementType == 9 && this.EnumObject != null && value != null)
            {
                var itemName = ((EnumObject)this.EnumObject).Items.Where(v1 => v1.Caption.ToString() == value.ToString().Trim());
                if (itemName.Any())
                {
                    // When several items share a caption, the first in Items order wins. A blank
                    // item value leaves the caption itself as the value to store.
                    var itemValue = itemName.Select(v1 => v1.Value).FirstOrDefault();
                    if (!string.IsNullOrWhiteSpace(itemValue))
                    {
                        value = itemValue;
                    }
                }
            }
            #endregion

            // Both steps run before this call, so the model only receives the screened and
            // converted value.
            base.SetFieldValue(model, activeRow, value);
        }
        #endregion

        #region 枚举值校验
        /// <summary>
        /// 当前录入的值是否存在
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual bool IsValueExist(object value)
        {
            // Rules apply only to ElementType 9 with an enum object. Every other configuration
            // accepts any value.
            if (ElementType == 9 && this.EnumObject != null)
            {
                // For a required field (MustInput 1), null passes but a blank string fails. A
                // non-blank value goes on to the checks below.
                if (MustInput == 1)
                {
                    if (value == null) { return true; }
                    if (string.IsNullOrWhiteSpace(value.ToString())) { return false; }
                }
                //字段允许录入自定义
                if (this.IsCanEdit) { return true; }

                //允许为空
                string enumItemName = GetEnumItemName(value);
                // An empty value passes when the field is optional, and so does any value once the
                // items were set at run time.
                if ((ObjectUtils.IsNullOrEmptyOrWhiteSpace(value) || this.IsSetComboItems) && MustInput == 0) { return true; }

                // Reached when the field is not editable and the value is not excused as
                // blank-and-optional or by run-time items. The value must then match some item's
                // Value, ignoring case and surrounding spaces, so " a " matches "A".
                return !string.IsNullOrWhiteSpace(enumItemName);
            }
            return true;
        }
        /// <summary>
        /// 根据枚举类型校验可选项定义值是否有效
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsValueExistByEnumObject(string value)
        {
            // Blank input always passes. Item values are checked only for ElementType 9 with an
            // enum object, not editable and without run-time items; every other case passes.
            // MustInput plays no part here, unlike in IsValueExist.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
            {
                return true;
            }
            if (this.ElementType == 9 && this.EnumObject != null && !this.IsCanEdit && !this.IsSetComboItems)
            {
                //允许为空
                string enumItemName = this.GetEnumItemName(value);
                return !ObjectUtils.IsNullOrEmptyOrWhiteSpace(enumItemName);
            }
            return true;
        }
        /// <summary>
        /// 根据枚举类型校验可选项的字段名称是否有效
        /// </summary>
        /// <param name="caption"></param>
        /// <returns></returns>
        public bool IsCaptionExistsByEnumObject(string caption)
        {
            // Editable fields and fields with run-time items accept any caption. Otherwise a non-9
            // element type or a missing enum object gives false, not true. The caption is trimmed,
            // so it must not be null once the lookup is reached.
            if (this.IsSetComboItems || this.IsCanEdit)
            {
                return true;
            }
            if (this.ElementType == 9 && this.EnumObject != null)
            {
                //根据名称获取值
                var itemValue = ((EnumObject)this.EnumObject).Items
                    .Where(v1 => v1.Caption.ToString() == caption.Trim())
                    .Select(v1 => v1.Value).FirstOrDefault();
                // The caption maps to the first matching item's Value. A match whose value is
                // blank counts as not found.
                return !string.IsNullOrWhiteSpace(itemValue);
            }
            return false;
        }
        #endregion

        #region 可选项
        /// <summary>
        /// Adds a ValueMapAttribute that pairs each item's Value with its Caption, ordered by Seq,
        /// so the registered property carries the choices. Without an enum object only the base
        /// attributes are returned.
        /// </summary>
        internal override List<Attribute> GetPropertyAttribute()
        {
            List<Attribute> list = base.GetPropertyAttribute();
            if (this.EnumObject != null)
            {
                IEnumerable<ValueMapItem> enumItems = from o in ((EnumObject)this.EnumObject).Items
                                                      orderby o.Seq
                                                      select new ValueMapItem()
                                                      {
                                                          Value = o.Value,
                                                          Name = o.Caption
                                                      };
                list.Add(new ValueMapAttribute(enumItems));
            }
            return list;
        }
        #endregion

        #region 属性

        /// <summary>
        /// 可选枚举编码
        /// </summary>
        [SimpleProperty]
        public string EnumType { get; set; }

        /// <summary>
        /// 是否能手动录入
        /// </summary>
        [SimpleProperty]
        public bool IsCanEdit { get; set; }

        /// <summary>
        /// 可为空
        /// 0--可为空 1--不为空
        /// 没有存储意义
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int MustInputDefNull { get; set; }

        /// <summary>
        /// 可选枚举对象
        /// 元数据校验时没有这个值
        /// </summary>
        public DynamicObject EnumObject { get; set; }

        /// <summary>
        /// 是否动态设置了可选项
        /// </summary>
        internal bool IsSetComboItems { get; set; }

        /// <summary>
        /// Null gives an empty LocaleValue, and a missing enum object wraps value.ToString().
        /// Otherwise it returns the caption of the first item whose trimmed Value equals the
        /// trimmed input, ignoring case. When no item matches, FirstOrDefault makes the result
        /// null.
        /// </summary>
        public virtual LocaleValue GetEnumLocaleValue(object value)
        {
            if (value == null)
            {
                return new LocaleValue("");
            }
            if (this.EnumObject == null)
            {
                return new LocaleValue(value.ToString());
            }
            LocaleValue localeName = ((EnumObject)this.EnumObject).Items.Where(v1 => StringUtils.EqualsIgnoreCase(v1.Value.Trim(), value.ToString().Trim())).Select(v1 => v1.Caption).FirstOrDefault();

            return localeName;
        }

        /// <summary>
        /// Same lookup as GetEnumLocaleValue, but returns text. Null gives "", and without an enum
        /// object the value's own text comes back unchanged.
        /// </summary>
        public string GetEnumItemName(object value)
        {
            if (value == null)
            {
                return "";
            }
            if (this.EnumObject == null)
            {
                return value.ToString();
            }

            LocaleValue localeName = ((EnumObject)this.EnumObject).Items.Where(v1 => StringUtils.EqualsIgnoreCase(v1.Value.Trim(), value.ToString().Trim())).Select(v1 => v1.Caption).FirstOrDefault();

            return ((string)localeName);
        }

        /// <summary>
        /// 编辑框长度
        /// </summary>
        [SimpleProperty]
        public virtual int Editlen { get; set; }

        /// <summary>
        /// 获取有效的可选项
        /// </summary>
        /// <returns></returns>
        public List<EnumItem> GetValidItems()
        {
            // Wraps the stored DynamicObject in an EnumObject and keeps the items whose Invalid
            // flag is false. Returns null rather than an empty list when no enum object is set.
            if (this.EnumObject != null)
            {
                EnumObject enumObject = new EnumObject(this.EnumObject);
                List<EnumItem> validItems = enumObject.Items.Where(p => !p.Invalid).ToList();
                return validItems;
            }
            return null;
        }

        #endregion
        #endregion

        #region 校验相关

        #region 其他校验

        /// <summary>
        /// Runs the base checks first, then appends the Editlen and EnumType findings to the same
        /// result. Both are reported as warnings only.
        /// </summary>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            var checkResult = base.Check(metadata, currentLocaleId, propertys, isv);
            CheckEditLen(metadata, propertys, checkResult);
            CheckEnumType(metadata, propertys, checkResult);
            return checkResult;
        }

        /// <summary>
        /// 检查编辑框默认长度是否大于0
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="propertys"></param>
        /// <param name="checkResult"></param>
        private void CheckEditLen(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            // Runs only when the property list defines "Editlen", and the message uses that
            // property's display name. Zero or a negative length produces the warning.
            string editLenProName = "Editlen";
            ElementProperty fieldElementProperty = null;
            if (!this.TryGetPropertyDefine(propertys, editLenProName, out fieldElementProperty))
            {
                return;
            }
            if (this.Editlen <= 0)
            {
                var message = string.Format(ResManager.LoadKDString("{0}必须大于0", "002024030022814", SubSystemType.BOS), fieldElementProperty.Name + "");
                checkResult.Add(message, metadata.Id, metadata.Name + "", this.Key, this.Name + "", editLenProName, fieldElementProperty.Name + "", PropertyCheckResultRow.CheckResultType.Warning);
            }
        }
        /// <summary>
        /// 检查EnumType
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="propertys"></param>
        /// <param name="checkResult"></param>
        protected virtual void CheckEnumType(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            // Runs only when "EnumType" is among the defined properties. It warns when EnumObject
            // is null, since no choices are then generated and a plug-in must add them at run
            // time.
            string enumTypeProName = "EnumType";
            ElementProperty fieldElementProperty = null;
            if (!this.TryGetPropertyDefine(propertys, enumTypeProName, out fieldElementProperty))
            {
                return;
            }
            if (this.EnumObject == null)
            {
                var message = ResManager.LoadKDString("未设置枚举类型，可选项不会自动生成，需要在插件中动态添加", "002024030022815", SubSystemType.BOS);
                checkResult.Add(message, metadata.Id, metadata.Name + "", this.Key, this.Name + "", enumTypeProName, fieldElementProperty.Name + "", PropertyCheckResultRow.CheckResultType.Warning);
            }
        }
        #endregion

        #endregion
    }
}
