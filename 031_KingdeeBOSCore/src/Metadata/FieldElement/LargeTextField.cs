/*
 * Text field that keeps a companion "_Tag" value for formatted content next to its plain text.
 * Property, column and DTO names for the companion are formed by appending "_Tag" to the field's
 * own names. Registration adds the companion to both the dynamic entity type and the DTO type, and
 * records the registered dynamic property in TagDynamicProperty for later use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.DataEntity.Metadata.Service;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    using Kingdee.BOS.JSON;

    /// <summary>
    /// 大文本字段对象
    /// 由多行文本演化而来，
    /// 存储格式：编辑后新的当前文本（将FieldName即显示名称内容）和带格式的文本内容（FieldName_Tag内容）
    /// 当存储带格式内容时，如果后台不需要带格式内容时（纯文本业务处理）只需要使用非FieldName_Tag的内容即可
    /// 前台主要使用（FieldName_Tag内容）
    /// </summary>
    [Serializable]
    public class LargeTextField : TextField
    {
        public LargeTextField() : this("")
        {

        }

        public LargeTextField(String key)
            : base(key)
        {
            // Both constructors end here, so every instance starts with these fixed element and
            // field type codes.
            this.ElementType = 45;
            this.FieldType = 231;
        }

        /// <summary>
        /// 带有格式样式的文本是临时存储的，不需要做业务操作的
        /// </summary>
        public DynamicProperty TagDynamicProperty { get; set; }

        /// <summary>
        /// _Tag属性名
        /// </summary>
        public String TagPropertyName
        {
            get
            {
                // An empty PropertyName gives an empty tag name; otherwise, for example, "FNote"
                // gives "FNote_Tag".
                if(string.IsNullOrEmpty(this.PropertyName))
                {
                    return string.Empty;
                }
                else
                {
                    return string.Format("{0}_Tag", this.PropertyName);
                }
            }
        }

        /// <summary>
        /// _Tag字段名
        /// </summary>
        public String TagFieldName
        {
            get
            {
                // Same rule as TagPropertyName, applied to the database column name.
                if(string.IsNullOrEmpty(this.FieldName))
                {
                    return string.Empty;
                }
                else
                {
                    return string.Format("{0}_Tag", this.FieldName);
                }
            }
        }

        /// <summary>
        /// 带有格式样式的文本
        /// </summary>
        [SimpleProperty]
        public String TagDefaultValue
        {
            get;
            set;
        }

        protected internal override void RegisterDynamicProperty(DynamicObjectType dt)
        {
            base.RegisterDynamicProperty(dt);
            // The companion is registered as byte[] with a null default, and its attributes decide
            // whether and where it is stored.
            DynamicProperty tagSimpleProperty = dt.RegisterSimpleProperty(TagPropertyName, typeof(byte[]), null, false, GetTagPropertyAttribute().ToArray());
            // Kept so later code can read or write the formatted content without looking it up by
            // name.
            this.TagDynamicProperty = tagSimpleProperty;
        }

        protected internal override void RegisterDTOProperty(DTOType dt)
        {
            // Both DTO properties use the main field's property type, unlike the byte[] used for
            // the dynamic tag property, and base registration is not called here.
            dt.RegisterSimpleProperty(Key, GetPropertyType());
            dt.RegisterSimpleProperty(Key + "_Tag", GetPropertyType());
        }

        /// <summary>
        /// 获取Tag属性的特性
        /// </summary>
        /// <returns></returns>
        private List<Attribute> GetTagPropertyAttribute()
        {
            List<Attribute> attrs = new List<Attribute>();
            // With no FieldName there is no column to map to, so the tag property gets
            // DbIgnoreAttribute instead of a column mapping.
            if(string.IsNullOrEmpty(this.FieldName))
            {
                attrs.Add(new DbIgnoreAttribute());
            }
            else
            {
                // Maps the tag property to the "<FieldName>_Tag" column in the same table group
                // (Suffix) as the main field.
                attrs.Add(new SimplePropertyAttribute { Alias = TagFieldName, TableGroup = this.Suffix });
            }

            return attrs;
        }
    }
}
