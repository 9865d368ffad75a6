/*
 * Extends a text field with a second, byte-array property that is registered right after the base
 * property. Its names are the field's property and column names with "_Tag" added. When FieldName
 * is set, the tag property maps to the column FieldName_Tag. When FieldName is empty, it is marked
 * DbIgnore and lives only in memory. Both tag names are empty when their source name is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class LargeRichTextField : TextField
    {
        public LargeRichTextField() : this("") { }
        /// <summary>
        /// Sets ElementType 85 and FieldType 231 on top of the text field defaults.
        /// </summary>
        public LargeRichTextField(string key) : base(key)
        {
            this.ElementType = 85;
            this.FieldType = 231;
        }
        /// <summary>
        /// 标签属性
        /// </summary>
        public DynamicProperty TagDynamicProperty { get; set; }
        /// <summary>
        /// 标签属性名称
        /// </summary>
        public string TagPropertyName
        {
            get
            {
                if (string.IsNullOrEmpty(this.PropertyName))
                {
                    return string.Empty;
                }
                // For example, PropertyName "FNote" gives "FNote_Tag". An empty PropertyName gives
                // an empty string rather than "_Tag".
                return string.Format("{0}_Tag", this.PropertyName);
            }
        }
        /// <summary>
        /// 标签字段名称
        /// </summary>
        public string TagFieldName
        {
            get
            {
                if (string.IsNullOrEmpty(this.FieldName))
                {
                    return string.Empty;
                }
                return string.Format("{0}_Tag", this.FieldName);
            }
        }
        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="dt"></param>
        protected internal override void RegisterDynamicProperty(DynamicObjectType dt)
        {
            base.RegisterDynamicProperty(dt);
            // Registered after the base property on the same type, with type byte[] and a null
            // default. The result is kept in TagDynamicProperty.
            DynamicProperty tagPropertys = dt.RegisterSimpleProperty(this.TagPropertyName, typeof(Byte[]), null, false, this.GetTagPropertyAttribute().ToArray<Attribute>());
            this.TagDynamicProperty = tagPropertys;
        }

        /// <summary>
        /// 获取保存标签属性特性
        /// </summary>
        /// <returns></returns>
        private List<Attribute> GetTagPropertyAttribute()
        {
            List<Attribute> list = new List<Attribute>();
            // Without a column name there is nothing to map to, so the tag property is excluded
            // from the database.
            if (string.IsNullOrEmpty(this.FieldName))
            {
                list.Add(new DbIgnoreAttribute());
            }
            else
            {
                list.Add(new SimplePropertyAttribute { Alias = this.TagFieldName });
            }

            return list;
        }
    }
}
