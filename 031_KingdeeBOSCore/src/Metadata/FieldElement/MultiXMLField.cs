/*
 * Defines a multi-language field stored as XML. It keeps the locale registration, language-table
 * query and autofill of MultiLangTextField, but sets element type 11 and field type 241 and skips
 * the text legality check by default. GetPropertyAttribute maps the column with DbType.Xml, and
 * the inherited RegisterDynamicProperty reads these attributes, so the XML type reaches the locale
 * property. Both data-scope bounds are fixed at "0".
 */
namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using Kingdee.BOS;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;

    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using Kingdee.BOS.Core.Const;

    using Kingdee.BOS.Core.Validation;
    using Kingdee.BOS.Core.Metadata.FormValidationElement;
    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Core.DependencyRules;
    using Kingdee.BOS.Orm;
    using Kingdee.BOS.Core.Metadata.QueryElement;

    /// <summary>
    /// XML字段
    /// </summary>
    [Serializable]
    public class MultiXMLField : MultiLangTextField
    {

        public MultiXMLField()
            : this("")
        {
        }

        public MultiXMLField(string key)
            : base(key)
        {
            this.ElementType = 11;

            this.FieldType = 241;

            // Set in the constructor to match the DefaultValue(true) on the override below.
            this.IgnoreTextLegalityValidate = true;
        }

        /// <summary>
        /// 字段类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(241)]
        public override int FieldType
        {
            get
            {
                return base.FieldType;
            }
            set
            {
                base.FieldType = value;
            }
        }

        #region 元素属性
        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(11)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 忽略文本的数据合法性检查
        /// </summary>
        [DefaultValue(true)]
        [SimpleProperty]
        public override bool IgnoreTextLegalityValidate
        {
            // The override declares its own auto-property, so the value is held here rather than
            // in the base implementation.
            get;
            set;
        }
        #endregion

        /// <summary>
        /// 影响数据范围最大值，在表格中算出整列最大值，在列表排序中使用
        /// </summary>
        /// <returns></returns>
        public override string GetMaxDataScope()
        {
            // The same "0" is returned for maximum and minimum, so there is no range to compute or
            // sort by.
            return "0";
        }

        /// <summary>
        /// 影响数据范围最小值，在表格中算出整列最小值，在列表排序中使用
        /// </summary>
        /// <returns></returns>
        public override string GetMinDataScope()
        {
            return "0";
        }

        internal override List<System.Attribute> GetPropertyAttribute()
        {
            // Builds a new attribute list instead of extending the base one.
            List<System.Attribute> attrList = new List<System.Attribute>();

            if (string.IsNullOrEmpty(this.FieldName))
            {
                // Without a column name the property is ignored by the database layer.
                attrList.Add(new DbIgnoreAttribute());
            }
            else
            {
                SimplePropertyAttribute spAttr = new SimplePropertyAttribute();
                spAttr.Alias = this.FieldName;// 数据库中的字段名
                spAttr.DbType = DbType.Xml;
                // The column is grouped by Suffix, the table group the field belongs to.
                spAttr.TableGroup = this.Suffix;
                attrList.Add(spAttr);
            }

            return attrList;
        }
    }

}
