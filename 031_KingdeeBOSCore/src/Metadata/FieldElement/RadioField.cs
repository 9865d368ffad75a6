/*
 * Defines a single radio-button field with no database column of its own: its physical field name
 * is always empty, it adds no query columns, and its property is marked with DbIgnoreAttribute.
 * Each button carries an EnumValue, and ControlFieldKey names the field whose row value is
 * compared with it. FunControl passes every assignment through FilterFunControl and then
 * MustIncludeFunControl. At design time Check warns when the control field or EnumValue is not
 * set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 按钮选择字段
    /// </summary>
    [Serializable]
    public class RadioField : Field
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RadioField() : this("")
        {
        }

        /// <summary>
        /// Starts at the same number as DefaultFunControl and the DefaultValue attribute; this
        /// initial value does not pass through the setter's filtering.
        /// </summary>
        private int _funControl = 63071;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">关键字</param>
        public RadioField(string key) : base(key)
        {
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELE_RADIOBUTTON;
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELE_RADIOBUTTON)]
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
        /// 控件标志 For KSQL
        /// 业务无法使用
        /// </summary>
        [SimpleProperty]
        public string EnumValue { get; set; }

        /// <summary>
        /// 物理字段名
        /// </summary>
        public override string FieldName
        {
            get
            {
                // Always empty, and the setter discards assignments, in line with the field having
                // no database column.
                return "";
            }
            set
            {
            }
        }

        /// <summary>
        /// 功能控制
        /// </summary>
        [DefaultValue(63071)]
        [SimpleProperty]
        public override int FunControl
        {
            get { return _funControl; }
            set
            {
                // Unsupported options are removed first, and the filtered value then goes through
                // MustIncludeFunControl.
                _funControl = FilterFunControl(value);
                _funControl = MustIncludeFunControl(_funControl);
            }
        }

        /// <summary>
        /// 默认功能控制
        /// </summary>
        protected override int DefaultFunControl
        {
            get
            {
                return 63071;
            }
        }

        /// <summary>
        /// 过滤当前字段不支持的功能控制
        /// </summary>
        protected override int FilterFunControl(int funControl)
        {
            // Each option is subtracted only when all of its bits are set, so the subtraction
            // clears exactly those bits and a value without them passes unchanged.
            if ((funControl & Kingdee.BOS.Core.Metadata.FieldElement.Field.FUNCONTROL_EXPORT_FIELD_TEMPLATE) == Kingdee.BOS.Core.Metadata.FieldElement.Field.FUNCONTROL_EXPORT_FIELD_TEMPLATE)
            {
                funControl -= Kingdee.BOS.Core.Metadata.FieldElement.Field.FUNCONTROL_EXPORT_FIELD_TEMPLATE;
            }
            if ((funControl & Kingdee.BOS.Core.Metadata.FieldElement.Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE) == Kingdee.BOS.Core.Metadata.FieldElement.Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE)
            {
                funControl -= Kingdee.BOS.Core.Metadata.FieldElement.Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE;
            }
            if ((funControl & Kingdee.BOS.Core.Metadata.FieldElement.Field.FUNCONTROL_CROSS_REPORT) == Kingdee.BOS.Core.Metadata.FieldElement.Field.FUNCONTROL_CROSS_REPORT)
            {
                funControl -= Kingdee.BOS.Core.Metadata.FieldElement.Field.FUNCONTROL_CROSS_REPORT;
            }
            if ((funControl & Kingdee.BOS.Core.Metadata.FieldElement.Field.FUNCONTROL_BULK_EDIT) == Kingdee.BOS.Core.Metadata.FieldElement.Field.FUNCONTROL_BULK_EDIT)
            {
                funControl -= Kingdee.BOS.Core.Metadata.FieldElement.Field.FUNCONTROL_BULK_EDIT;
            }
            return funControl;
        }

        /// <summary>
        /// 获取查询字段列表
        /// </summary>
        internal override List<SelectField> GetSelectFields(QueryInfo queryInfo, EntityTable entityTable)
        {
            // An empty list means the field adds no columns to list queries.
            List<SelectField> selectFields = new List<SelectField>();
            return selectFields;
        }

        /// <summary>
        /// 注册动态属性字段
        /// </summary>
        protected internal override void RegisterDynamicProperty(DynamicObjectType dt)
        {
            base.RegisterDynamicProperty(dt);
        }

        /// <summary>
        /// 获取属性属性
        /// </summary>
        internal override List<Attribute> GetPropertyAttribute()
        {
            return new List<Attribute>()
            {
                new DbIgnoreAttribute() // 标识该字段不生成数据库字段
            };
        }

        /// <summary>
        /// 查询字段列表中需要生成的分组字段
        /// </summary>
        /// <param name="entityTable">实体表</param>
        /// <param name="dspFieldName">显示字段名</param>
        /// <returns>选择字段对象</returns>
        private SelectField GetSelectGroupField(EntityTable entityTable, string dspFieldName)
        {
            // FullFieldName joins the table alias and the upper-cased display field name; for
            // example, alias t0 and fname give t0.FNAME. The column is created with Visible set to
            // None.
            SelectField selectField = new SelectField()
            {
                Key = this.Key,
                Caption = this.Name,
                EntityTable = entityTable,
                FieldName = this.Key,
                FullFieldName = entityTable.TableNameAs + "." + dspFieldName.ToUpperInvariant(),
                Visible = Enu_SelectFieldVisble.None,
                ColIndex = this.ListTabIndex
            };

            return selectField;
        }
        #region 设计期
        /// <summary>
        /// 检查字段是否满足设计期所需要的条件
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="currentLocaleId">本地化Id,取Context中UserLocal属性，默认为冗余时的LocaleId</param>
        /// <param name="propertys">设计器配置文件定义的属性</param>
        /// <returns></returns>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys,
            ISV isv)
        {
            PropertyCheckResult propertyCheckResult = base.Check(metadata, currentLocaleId, propertys, isv);

            // Both checks append warnings to the result returned by the base.
            CheckControlField(metadata, propertys, propertyCheckResult);
            CheckEnumValue(metadata, propertys, propertyCheckResult);
            return propertyCheckResult;
        }


        /// <summary>
        /// 检查单选匹配字段是否设置
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="propertys"></param>
        /// <param name="checkResult"></param>
        private void CheckControlField(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string checkPropertyName = "ControlFieldKey";
            ElementProperty property = null;
            // Skipped when the designer configuration has no ControlFieldKey property or the
            // metadata is not a FormMetadata.
            if (!TryGetPropertyDefine(propertys, checkPropertyName, out property))
            {
                return;
            }
            var formMeta = metadata as FormMetadata;
            if (formMeta == null)
            {
                return;
            }
            Field controlField = formMeta.BusinessInfo.GetField(this.ControlFieldKey);
            if (controlField == null)
            {
                string msg = string.Format(ResManager.LoadKDString("未设置{0}", "002024030022811", SubSystemType.BASE, new object[0]), property.Name.ToString());
                checkResult.Add(msg, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), checkPropertyName, property.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }

        /// <summary>
        /// 检查单选匹配字段是否设置
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="propertys"></param>
        /// <param name="checkResult"></param>
        private void CheckEnumValue(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string checkPropertyName = "EnumValue";
            ElementProperty property = null;
            if (!TryGetPropertyDefine(propertys, checkPropertyName, out property))
            {
                return;
            }
            // A value of only whitespace counts as not set.
            if (string.IsNullOrWhiteSpace(this.EnumValue))
            {
                string msg = string.Format(ResManager.LoadKDString("未设置{0}", "002024030022811", SubSystemType.BASE, new object[0]), property.Name.ToString());
                checkResult.Add(msg, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), checkPropertyName, property.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }
        #endregion

    }
}
