/*
 * Defines a colour-picker field stored as a SQL varchar and exposed to .NET as a string. Its edit
 * length feeds both the length description and the maximum data scope, which is capped by the edit
 * length and cached. Values are trimmed before they reach the base setter. The metadata check
 * appends a warning when the edit length is not positive.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.ComponentModel;

using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 颜色选择器 2022-04-12
    /// </summary>
    [Serializable]
    public class ColorField : Field
    {
        public ColorField()
            : this("")
        {
        }
        /// <summary>
        /// Sets Editlen to 20 through the property, the same value the getter falls back to;
        /// IsCanEdit starts true, matching its declared default.
        /// </summary>
        public ColorField(string key)
            : base(key)
        {
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_COLORFIELD;
            this.Editlen = 20;//20160329-由40变为20
            this.IsCanEdit = true;
            this.FieldType = (int)SqlStorageType.SqlVarchar;
        }

        #region 控件属性
        /// <summary>
        /// 控件元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_COLORFIELD)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// 允许修改-2019-04-18
        /// </summary>
        [SimpleProperty]
        [DefaultValue(true)]
        public bool IsCanEdit { get; set; }

        private int _editlen = 0;
        /// <summary>
        /// 编辑长度
        /// </summary>
        [SimpleProperty]
        public virtual int Editlen
        {
            // Reading never yields zero or less: a stored value of 0 or below is replaced by 20
            // and kept, so after setting -5 the next read returns 20.
            get
            {
                if (_editlen <= 0)
                {
                    _editlen = 20; // 默认值
                }
                return _editlen;
            }
            set
            {
                _editlen = value;
            }
        }
        #endregion

        #region Override
        /// <summary>
        /// 获取此字段的.NET类型
        /// </summary>
        /// <returns></returns>
        public override Type GetPropertyType()
        {
            return typeof(string);
        }

        /// <summary>
        /// 默认数据库的DefaultValue
        /// </summary>
        protected override object OrmDefaultValue
        {
            // Falls back to an empty string when there is no entity, no table schema, no matching
            // field schema, or a field schema without a default; otherwise it returns the schema
            // default unchanged.
            get
            {
                if (this.Entity == null || this.Entity.EntityTableSchema == null)
                {
                    return string.Empty;
                }
                EntityFieldSchema efs = this.Entity.EntityTableSchema.GetField(this.FieldName);
                if (efs == null)
                {
                    return string.Empty;
                }
                if (efs.DefaultValue != null)
                {
                    return efs.DefaultValue;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 从字段属性里取字段值取值范围
        /// </summary>
        /// <returns></returns>
        public override string GetMaxDataScope()
        {
            // Any value other than "-1" in _maxScope is returned as-is; the value stored at the
            // end makes later calls skip recomputation, even if Editlen changes afterwards.
            if (this._maxScope != "-1")
            {
                return this._maxScope;
            }
            string dataScope = base.GetMaxDataScope();
            // A blank scope or DATASCOPE_MAX resolves to Editlen, which the getter keeps positive,
            // and this path returns without caching.
            if (string.IsNullOrWhiteSpace(dataScope) || StringUtils.EqualsIgnoreCase(dataScope, DATASCOPE_MAX))
            {
                if (this.Editlen > 0)
                {
                    return this.Editlen.ToString();
                }
            }

            int len = 0;
            // A closing bracket anywhere in the string causes the last character to be cut, e.g.
            // "30]" becomes "30".
            if (dataScope.Contains("]"))
            {
                dataScope = dataScope.Remove(dataScope.Length - 1);
            }
            // A parse failure leaves len at 0. Tracing with Editlen 20: "30" gives 20 and "10"
            // gives 10. An unparseable scope gives 0, which passes the cap and then becomes 50.
            int.TryParse(dataScope, out len);

            if (len > this.Editlen)
            {
                len = this.Editlen;
            }

            if (len == 0)
            {
                len = 50;
            }

            this._maxScope = len.ToString();
            return this._maxScope;
        }

        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            // Null becomes an empty string and any other value is converted with ToString and
            // trimmed, so " abc " is stored as "abc".
            string val = value == null ? "" : value.ToString().Trim();

            base.SetFieldValue(model, activeRow, val);
        }
        #endregion

        #region Puibc
        public override string GetFieldLengthDescription()
        {
            return this.Editlen.ToString();
        }
        #endregion

        #region ElementMetadata
        /// <summary>
        /// 校验配置
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="currentLocaleId"></param>
        /// <param name="propertys"></param>
        /// <param name="isv"></param>
        /// <returns></returns>
        public override PropertyCheckResult Check(
            AbstractBusinessMetadata metadata,
            int currentLocaleId,
            List<ElementProperty> propertys,
            ISV isv)
        {
            var result = base.Check(metadata, currentLocaleId, propertys, isv);

            // Runs after the base checks so the edit-length warning lands in the same result.
            CheckEditlen(metadata, propertys, result);

            return result;
        }

        private void CheckEditlen(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            ElementProperty property = null;
            const string elementName = "Editlen";
            // Without an Editlen entry among the property definitions, nothing further is checked.
            if (!TryGetPropertyDefine(propertys, elementName, out property))
            {
                return;
            }
            if (this.Editlen <= 0)
            {
                string warning = ResManager.LoadKDString("编辑长度必须大于0！", "002024030022591", SubSystemType.BOS);
                checkResult.Add(
                    warning,
                    metadata.Id,
                    metadata.Name.ToString(),
                    this.Key,
                    this.Name.ToString(),
                    property.PropertyName,
                    property.Name.ToString(),
                    PropertyCheckResultRow.CheckResultType.Warning);
                return;
            }
        }       
        #endregion
    }
}
