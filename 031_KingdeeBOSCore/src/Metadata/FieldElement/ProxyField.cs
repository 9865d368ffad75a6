/*
 * Defines a proxy field that holds no data of its own: it registers no dynamic property and
 * reports an empty FieldName. Its function-control flags start at 61518. Every assignment strips
 * the multi, import, export-template, cross-report, series, batch-fill and bulk-edit bits, then
 * passes the result through MustIncludeFunControl. Metadata checking adds a warning when the field
 * named by ControlFieldKey cannot be found in the form, since the proxy then shows no data.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 代理字段
    /// </summary>
    [Serializable]
    public class ProxyField : Field
    {
        public ProxyField() : this("")
        {
        }

        /// <summary>
        /// The initial value equals DefaultFunControl and is not filtered. Filtering happens only
        /// when FunControl is assigned.
        /// </summary>
        private int _funControl = 61518;

        public ProxyField(string key) : base(key)
        {
            // Element type 39 is the same value ProxyFieldAppearance uses.
            base.ElementType = 39;
        }

        [System.ComponentModel.DefaultValue(39)]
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
        /// 覆盖掉父类的动态对象模型属性类型注册方法
        /// </summary>
        /// <param name="dt"></param>
        protected internal override void RegisterDynamicProperty(DynamicObjectType dt)
        {
        }

        /// <summary>
        /// 字段名称（代理字段没有字段名）
        /// </summary>
        public override string FieldName
        {
            // Always empty, and the setter discards its value, so the proxy never maps to a
            // column.
            get
            {
                return "";
            }
            set
            {
                
            }
        }

        /// <summary>
        /// 功能控制
        /// </summary>
        /// <value></value>
        [SimpleProperty]
        [System.ComponentModel.DefaultValue(61518)]
        public virtual int FunControl
        {
            get
            {
                return this._funControl;
            }
            set
            {
                // Filtering runs before MustIncludeFunControl, so whatever that call adds cannot
                // be removed by the filter. Example: assigning a value containing FUNCONTROL_MULTI
                // stores it without that bit.
                _funControl = FilterFunControl(value);
                _funControl = MustIncludeFunControl(_funControl);
            }
        }

        protected override int DefaultFunControl
        {
            get
            {
                return 61518;
            }
        }

        protected override int FilterFunControl(int funControl)
        {
            // Each flag is subtracted only after checking that all its bits are set, so the
            // subtraction never borrows from other bits and acts like clearing them.
            if ((funControl & FUNCONTROL_MULTI) == FUNCONTROL_MULTI)
                funControl -= FUNCONTROL_MULTI;

            if ((funControl & FUNCONTROL_IMPORT_FIELD) == FUNCONTROL_IMPORT_FIELD)
                funControl -= FUNCONTROL_IMPORT_FIELD;

            if ((funControl & FUNCONTROL_EXPORT_FIELD_TEMPLATE) == FUNCONTROL_EXPORT_FIELD_TEMPLATE)
                funControl -= FUNCONTROL_EXPORT_FIELD_TEMPLATE;

            if ((funControl & FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE) == FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE)
                funControl -= FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE;

            if ((funControl & FUNCONTROL_CROSS_REPORT) == FUNCONTROL_CROSS_REPORT)
                funControl -= FUNCONTROL_CROSS_REPORT;

            if ((funControl & FUNCONTROL_SERIES_NEW_TOTE) == FUNCONTROL_SERIES_NEW_TOTE)
                funControl -= FUNCONTROL_SERIES_NEW_TOTE;

            if ((funControl & FUNCONTROL_BATCHFILL) == FUNCONTROL_BATCHFILL)
                funControl -= FUNCONTROL_BATCHFILL;

            if ((funControl & FUNCONTROL_BULK_EDIT) == FUNCONTROL_BULK_EDIT)
                funControl -= FUNCONTROL_BULK_EDIT;

            return funControl;
        }

        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            // Base checks run first, and the control-field check appends to the same result
            // object.
            var checkResult = base.Check(metadata, currentLocaleId, propertys, isv);
            CheckControlField(metadata, propertys, checkResult);
            return checkResult;
        }

        /// <summary>
        /// 实体类校验_未引用字段属性
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="propertys"></param>
        /// <param name="checkResult"></param>
        private void CheckControlField(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string propertyName = "ControlFieldKey";
            ElementProperty elementProperty;
            // Skips when the property list has no ControlFieldKey definition, because the warning
            // text needs that definition's display name.
            if (!this.TryGetPropertyDefine(propertys, propertyName, out elementProperty)) return;
            var formMetadata = metadata as FormMetadata;
            if (formMetadata == null) return;
            // A null, empty or unknown key all lead to a null field and so to the same warning. It
            // is raised as a warning type, not an error.
            Field controlField = formMetadata.BusinessInfo.GetField(ControlFieldKey);
            if (controlField == null)
            {
                string error = string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("未设置{0}，代理字段将不显示数据", "002024030022837", Resource.SubSystemType.BOS), elementProperty.Name.ToString());
                checkResult.Add(error, metadata.Id, metadata.Name.ToString(), Key, Name.ToString(), propertyName, elementProperty.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }
    }
}
