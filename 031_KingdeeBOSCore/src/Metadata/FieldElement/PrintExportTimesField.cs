/*
 * Defines a field that counts prints and exports. It is built on IntegerField, but its property
 * type is long, and it carries its own element type (84865) and database field type (56).
 * FilterFunControl removes the copy and field-import function-control flags, so those functions
 * are never offered for this field.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 打印导出次数字段
    /// </summary>
    [Serializable]
    public class PrintExportTimesField : IntegerField
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PrintExportTimesField()
            : this("")
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key"></param>
        public PrintExportTimesField(string key)
            : base(key)
        {
            // These match the DefaultValue attributes on ElementType and FieldType.
            this.ElementType = 84865;
            this.FieldType = 56;
        }

        /// <summary>
        /// 字段类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(84865)]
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
        /// 字段数据库类型
        /// </summary>
        [DefaultValue(56)]
        [SimpleProperty]
        public override int FieldType { get => base.FieldType; set => base.FieldType = value; }

        /// <summary>
        /// 业务类型
        /// </summary>
        /// <returns></returns>
        public override Type GetPropertyType()
        {
            // The values are exposed as long, even though the base is an integer field.
            return typeof(long);
        }

        /// <summary>
        /// 过滤功能控制属性，过滤掉不允许的控制项
        /// </summary>
        /// <param name="funControl"></param>
        /// <returns></returns>
        protected override int FilterFunControl(int funControl)
        {
            //字段复制不支持
            if ((funControl & Field.FUNCONTROL_COPY) == Field.FUNCONTROL_COPY)
            {
                // The subtraction runs only when the bit is set, so it clears exactly that flag.
                // Subtracting without the check would corrupt other bits when the flag is absent.
                funControl -= Field.FUNCONTROL_COPY;
            }

            //导入导出功能，字段设计导入不支持
            if ((funControl & Field.FUNCONTROL_IMPORT_FIELD) == Field.FUNCONTROL_IMPORT_FIELD)
            {
                funControl -= Field.FUNCONTROL_IMPORT_FIELD;
            }
            // All other control bits pass through unchanged.
            return funControl;
        }
    }
}
