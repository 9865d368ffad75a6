/*
 * Defines a text field that holds XML, and an expression field built on it. The field stores its
 * type as XML, skips text legality checks by default, and gives "0" for both data range bounds. It
 * maps to a database column of type Xml in the table group named by Suffix, or to no column when
 * it has no field name. When a value is set, a non-blank value that TryGetStringFromBase64 can
 * decode is stored decoded, and anything else is stored as given. ExpressionField keeps all of
 * this and sets a different element type in its constructor.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// XML字段编辑器
    /// </summary>
    [Serializable]
    public class XMLField : TextField
    {
        public XMLField()
            : this("")
        {
        }

        public XMLField(string key)
            : base(key)
        {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_XMLFIELD;
            // The storage type is XML, matching the FieldType default below.
            FieldType = (int)BOSEnums.Enu_ConvertFieldTypes.XML;
            // Set to true to match the DefaultValue on the property below.
            IgnoreTextLegalityValidate = true;
        }

        /// <summary>
        /// 字段类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue((int)BOSEnums.Enu_ConvertFieldTypes.XML)]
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

        /// <summary>
        /// 字段元素类型
        /// </summary>
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_XMLFIELD)]
        [SimpleProperty]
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
        /// XML字段不参与文本合法性校验
        /// </summary>
        [SimpleProperty]
        [DefaultValue(true)]
        public override bool IgnoreTextLegalityValidate
        {
            // An auto-property with its own storage here, so reads and writes do not go through
            // the base implementation.
            get; set;
        }

        
        /// <summary>
        /// 获取该数据类型最大值
        /// </summary>
        /// <returns></returns>
        public override string GetMaxDataScope()
        {
            return "0";
        }

        /// <summary>
        /// 获取该数据类型最小值
        /// </summary>
        /// <returns></returns>
        public override string GetMinDataScope()
        {
            return "0";
        }

        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            // Blank values skip decoding and are passed on as given.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
            {
                string val = value.ToString();
                // val is replaced by the decoded text only on success. On failure, the original
                // object, not its string form, is passed on below.
                if (SerializatonUtil.TryGetStringFromBase64(ref val))
                {
                    base.SetFieldValue(model, activeRow, val);
                    return;
                }
            }
            base.SetFieldValue(model, activeRow, value);
        }
        internal override List<Attribute> GetPropertyAttribute()
        {
            List<Attribute> t = new List<Attribute>();
            // With no column name, the property is marked with DbIgnoreAttribute and gets no
            // column.
            if (String.IsNullOrEmpty(FieldName))
            {
                t.Add(new DbIgnoreAttribute());
            }
            else
            {
                // Otherwise the property maps to the FieldName column with DbType.Xml, in the
                // table group named by Suffix.
                SimplePropertyAttribute spa = new SimplePropertyAttribute();
                spa.Alias = this.FieldName;
                spa.DbType = DbType.Xml;
                spa.TableGroup = this.Suffix;
                t.Add(spa);
            }
            return t;
        }
    }

    /// <summary>
    /// 表达式字段编辑器
    /// </summary>
    [Serializable]
    public class ExpressionField : XMLField
    {
        public ExpressionField()
            : this("")
        {
        }

        /// <summary>
        /// The XMLField constructor runs first, so the legality-check skip carries over, and only
        /// the element type set here differs.
        /// </summary>
        public ExpressionField(string key)
            : base(key)
        {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_EXPRESSIONFIELD;
            FieldType = (int)BOSEnums.Enu_ConvertFieldTypes.XML;
        }

        /// <summary>
        /// 字段类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue((int)BOSEnums.Enu_ConvertFieldTypes.XML)]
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

        /// <summary>
        /// 字段元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_XMLFIELD)]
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
    }
}
