/*
 * Defines a check-box field whose value is a bool but which, by default, is stored as a
 * one-character text column. SetFieldValue turns incoming values into bool before the base class
 * stores them. GetPropertyAttribute and FieldType read the entity's table schema, so an existing
 * Int32 or Int16 column overrides the text default. Check adds a warning whenever the edit length
 * is not 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.EntityElement;
using System.Data;
using System.ComponentModel;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class CheckBoxField : Field
    {
        public CheckBoxField()
            : this("")
        {
        }
        public CheckBoxField(string key)
            : base(key)
        {
            // Sets the code that the DefaultValue attribute on ElementType below declares, so a
            // freshly built field carries its default.
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CHECKBOXFIELD;
            // Writes to the override below, which keeps its own storage separate from the base
            // DatabaseType.
            this.DatabaseType = (int)SqlStorageType.SqlVarchar;
        }

        #region 属性

        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_CHECKBOXFIELD)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        private int _editlen;
        [SimpleProperty]
        public virtual int Editlen
        {
            get
            {
                // Any value of zero or less is replaced by 1 and written back, so 0 and -3 both
                // read as 1. Only values above 1 can reach CheckEditLen's warning.
                if (_editlen <= 0)
                {//在设置了默认值后(老代码，设计器设置的默认值将_editlen设置为1)并且旧业务对象数据为0时，合并元数据，这时_editlen为null，会导致此接口取为0.
                    _editlen = 1;                    
                }
                return _editlen;
            }
            set { _editlen = value; }
        }



        [SimpleProperty]
        [DefaultValue((int)SqlStorageType.SqlVarchar)]
        public override int DatabaseType
        {
            // An auto-property override, so this value is kept apart from the base class's own
            // storage.
            get;
            set;
        }



        #endregion

        /// <summary>
        /// 获取属性类型
        /// </summary>
        public override Type GetPropertyType()
        {
            // The value type seen by callers is bool, whatever column type the table uses.
            return typeof(bool);
        }

        protected override object OrmDefaultValue
        {
            get
            {
                // The ORM gets no default of its own for this field.
                return null;
            }
        }

        /// <summary>
        /// Converts the input to bool before passing it on: "True" or "true" parse to true, "1" is
        /// forced to true, and null, "0", "" or "yes" give false. Only a bool ever reaches the
        /// base.
        /// </summary>
        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            bool boolValue = false;
            if (value != null)
            {
                bool.TryParse(value.ToString(), out boolValue);
                if (value.ToString().Equals("1"))
                {
                    boolValue = true;
                }
            }
            base.SetFieldValue(model, activeRow, boolValue);
        }
        /// <summary>
        /// 获取字段长度描述
        /// </summary>
        public override string GetFieldLengthDescription()
        {
            return "1";
        }

        internal override List<System.Attribute> GetPropertyAttribute()
        {
            // The attribute list comes from the base and is changed in place; only the first
            // SimplePropertyAttribute gets the new DbType and Size.
            var result = base.GetPropertyAttribute();

            var attr = result.Where(p => p is SimplePropertyAttribute).Select(p => (SimplePropertyAttribute)p).FirstOrDefault();
            var dbType = System.Data.DbType.StringFixedLength;
            // StringFixedLength is used unless the entity's table schema has this field with an
            // Int32 or Int16 column; a missing entity, schema or field keeps the default.
            if (this.Entity != null && this.Entity.EntityTableSchema != null)
            {
                EntityFieldSchema field = this.Entity.EntityTableSchema.GetField(this.FieldName);
                if (field != null)
                {
                    if (field.DataType == typeof(Int32))
                        dbType = System.Data.DbType.Int32;
                    else if (field.DataType == typeof(Int16))
                        dbType = System.Data.DbType.Int16;
                }
            }

            if (attr != null)
            {
                attr.DbType = dbType;
                // The Editlen getter never returns less than 1, so Size is at least 1.
                attr.Size = this.Editlen;
            }

            return result;
        }

        /// <summary>
        /// Reports the storage type from the table schema in the same way as GetPropertyAttribute:
        /// SqlChar by default, or SqlInt or SqlSmallInt for an Int32 or Int16 column.
        /// </summary>
        public override int FieldType
        {
            get
            {
                int resultFieldType = (int)SqlStorageType.SqlChar;
                if (this.Entity != null && this.Entity.EntityTableSchema != null)
                {
                    EntityFieldSchema field = this.Entity.EntityTableSchema.GetField(this.FieldName);
                    if (field != null)
                    {
                        if (field.DataType == typeof(Int32))
                            resultFieldType = (int)SqlStorageType.SqlInt;
                        else if (field.DataType == typeof(Int16))
                            resultFieldType = (int)SqlStorageType.SqlSmallInt;
                    }
                }
                return resultFieldType;
            }
            set
            {
                // The setter hands the value to the base, but the getter above does not read it,
                // so an assigned FieldType does not change what this property returns.
                base.FieldType = value;
            }
        }

        /// <summary>
        /// Runs the base checks first, then appends the edit-length warning to the same result.
        /// </summary>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty> propertys, ISV isv)
        {
            PropertyCheckResult checkResult = base.Check(metadata, currentLocaleId, propertys, isv);
            this.CheckEditLen(metadata, propertys, checkResult);
            return checkResult;
        }

        /// <summary>
        /// 检查字段长度，增加对长度是否为1的检查
        /// </summary>
        private void CheckEditLen(AbstractBusinessMetadata metadata, List<Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty> propertys,
            PropertyCheckResult checkResult)
        {
            // The check runs only when "Editlen" is among the properties being checked.
            string propkey = "Editlen";
            Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty property;
            // 如果不存在属性，或者分录字段
            if (!this.TryGetPropertyDefine(propertys, propkey, out property)) return;

            // An Editlen of 2 gives a Warning row, not an error, naming the metadata, the field
            // and the property; a value of 1 adds nothing.
            if (this.Editlen != 1)
            {
                //复选框字段，需要用1位长度的文本来存储数据
                string msg = @ResManager.LoadKDString("复选框字段，需要用1位长度的文本来存储数据", "002022030022660", 
                    SubSystemType.BD, new object[] { });

                checkResult.Add(msg, metadata.Id, metadata.Name.ToString(),
                    this.Key, this.Name.ToString(), propkey, property.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
                return;
            }
        }

    }
}
