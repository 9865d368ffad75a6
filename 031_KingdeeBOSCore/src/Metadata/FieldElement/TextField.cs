/*
 * Describes a text field stored as nvarchar with an edit length (Editlen) defaulting to 50. Values
 * written through SetFieldValue lose trailing whitespace. GetMaxDataScope and GetMinDataScope turn
 * the inherited data scope into numeric length bounds, clamp them by Editlen and cache them.
 * GetValidators appends a length validator and a text-legality validator. TextFieldAppearance
 * reads the two scope methods for the editor's maxLength and minLength, and Check warns when
 * Editlen is not positive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Kingdee.BOS.Core.DynamicForm;
using Newtonsoft.Json;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Cvp;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FormValidationElement;
using Kingdee.BOS.Core.Cvp.Mk;


namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class TextField : Field
    {
        /// <summary>
        /// 数据库字段长度
        /// </summary>
        [SimpleProperty]
        [DefaultValue(50)]
        public virtual int Editlen { get; set; }

        public TextField()
            : this("")
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TextField(string key)
            : base(key)
        {
            // Sets the type, storage and filter-condition defaults that the DefaultValue
            // attributes on the overriding properties repeat. Editlen starts at 50.
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TEXTFIELD;
            this.FieldType = (int)SqlStorageType.SqlNVarchar;
            this.ConditionType = "0";
            this.DefaultCondition = "17";
            Editlen = 50;
        }

        /// <summary>
        /// 默认过滤类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue("17")]
        public override string DefaultCondition
        {
            get
            {
                return base.DefaultCondition;
            }
            set
            {
                base.DefaultCondition = value;
            }
        }

        /// <summary>
        /// 设置字段元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TEXTFIELD)]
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
        /// 单据编码规则
        /// </summary>
        [SimpleProperty]
        public string BillCodeRule
        {
            get;
            set;
        }

        /// <summary>
        /// 空值提示语
        /// </summary>
        public string EmptyTips
        {
            get;
            set;
        }

        /// <summary>
        /// 条件类型
        /// </summary>
        [SimpleProperty]
        public override string ConditionType
        {
            get
            {
                return base.ConditionType;
            }
            set
            {
                base.ConditionType = value;
            }
        }

        /// <summary>
        /// 字段类型
        /// </summary>
        [DefaultValue((int)SqlStorageType.SqlNVarchar)]
        [SimpleProperty]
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
        /// Db类型
        /// </summary>
        [DefaultValue(0)]
        [SimpleProperty]
        public override int DatabaseType { get; set; }

        /// <summary>
        /// 是否不进行文本合法性校验（默认false，进行校验），如：文件服务不需要去校验文本合法性
        /// 因为文件服务存储格式是JSON==>{……$……}
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public virtual bool IgnoreTextLegalityValidate { get; set; }
        /// <summary>
        /// A string has only its trailing whitespace removed, so "ab  " becomes "ab" while leading
        /// spaces stay. A whitespace-only string becomes empty, and non-string values pass through
        /// unchanged.
        /// </summary>
        internal override void SetFieldValue(IDynamicFormModel model, Orm.DataEntity.DynamicObject activeRow, object value)
        {
            var valueObj = value;
            if (value is string && value != null)
            {
                valueObj = Convert.ToString(value).TrimEnd();
            }
            base.SetFieldValue(model, activeRow, valueObj);
        }

        public override string GetMaxDataScope()
        {
            // A value other than "-1" is an earlier result and is returned as is; "-1" means not
            // yet computed.
            if (this._maxScope != "-1")
            {
                return this._maxScope;
            }
            var maxValue = base.GetMaxDataScope();
            // An unset or maximal inherited scope returns Editlen directly when it is positive.
            // This early return does not write the cache.
            if (string.IsNullOrWhiteSpace(maxValue) || StringUtils.EqualsIgnoreCase(maxValue, Field.DATASCOPE_MAX))
            {
                if (this.Editlen > 0)
                {
                    return this.Editlen.ToString();
                }
            }
            var num = 0;
            // When a "]" appears anywhere, only the last character is dropped. For example, "200]"
            // becomes "200", which parses to 200 and is then clamped to an Editlen of 50.
            if (maxValue.Contains("]"))
            {
                maxValue = maxValue.Remove(maxValue.Length - 1);
            }
            int.TryParse(maxValue, out num);
            if (num > this.Editlen)
            {
                num = this.Editlen;
            }
            // A zero, whether parsed or left by a failed parse, is replaced with 50 before
            // caching.
            if (num == 0)
            {
                num = 50; // 非精度相应字段暂时特殊处理
            }
            this._maxScope = num.ToString();
            return this._maxScope;
        }

        public override string GetMinDataScope()
        {
            // Follows the same caching rule as GetMaxDataScope, with "-1" meaning not yet
            // computed.
            if (this._minScope != "-1")
            {
                return this._minScope;
            }
            var minScope = base.GetMinDataScope();
            // An unset or minimal inherited scope counts as "0". When "[" appears, the first
            // character is dropped, so "[5" gives 5. Values above Editlen or below zero, and
            // unparsable text, become 0, and every path here writes the cache.
            if (string.IsNullOrWhiteSpace(minScope) || StringUtils.EqualsIgnoreCase(minScope, Field.DATASCOPE_MIN))
            {
                minScope = "0";
            }
            var num = 0;
            if (minScope.Contains("["))
            {
                minScope = minScope.Remove(0, 1);
            }
            int.TryParse(minScope, out num);
            if (num > this.Editlen || num < 0)
            {
                num = 0;
            }
            this._minScope = num.ToString();
            return this._minScope;
        }

        public override List<AbstractValidator> GetValidators()
        {
            // Appends two validators to the inherited list. The length validator takes its entity
            // key from EntityKey, while the legality validator takes it from Entity.Key.
            // AttachmentsField removes the length validator from this list again.
            var list = base.GetValidators();

            // 文本长度
            var valInstace = new TextScopeValidation
                             {
                                 FieldKey = this.Key
                             };
            var tlv = valInstace.CreateValidator();
            tlv.EntityKey = this.EntityKey;
            list.Add(tlv);

            // 文本合法性
            var lvInstance = new TextLegalityValidation
            {
                FieldKey = this.Key,
                DisplayToFieldKey = new LocaleValue(this.Key)
            };
            var val = lvInstance.CreateValidator();
            val.EntityKey = this.Entity.Key;
            list.Add(val);
            return list;
        }

        /// <summary>
        /// 获取字段长度描述
        /// 子类重写，提供具体字段特有长度描述，如文本字段长度/复选框字段长度为4
        /// </summary>
        /// <returns>字段长度</returns>
        public override string GetFieldLengthDescription()
        {
            // Returns Editlen as text, for example "50" with the default.
            return Editlen.ToString();
        }

        internal override List<Attribute> GetPropertyAttribute()
        {
            // Stamps Editlen as the Size of every SimplePropertyAttribute in the base list,
            // changing those attribute objects in place. It returns the full list, including
            // attributes of other types.
            List<Attribute> attrs = base.GetPropertyAttribute();
            var list = attrs.OfType<SimplePropertyAttribute>().ToList();
            foreach (var item in list)
            {
                item.Size = this.Editlen;
            }
            return attrs;
        }

        /// <summary>
        /// 元数据配置性检查
        /// </summary>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            PropertyCheckResult checkResult = base.Check(metadata, currentLocaleId, propertys, isv);

            // The Editlen warning is added to the same result object as the base checks, after
            // them.
            CheckEditlen(metadata, propertys, checkResult);
            return checkResult;
        }

        private void CheckEditlen(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            ElementProperty etyProperty = null;
            string pName = "Editlen";
            // Nothing is checked when the property list has no definition named Editlen, because
            // the warning needs that definition's names.
            if (!TryGetPropertyDefine(propertys, pName, out etyProperty))
            {
                return;
            }
            // A zero or negative length is reported with the Warning result type.
            if (Editlen <= 0)
            {
                string msg = ResManager.LoadKDString("编辑长度必须大于0！", "002024030022591", SubSystemType.BASEMANAGE,new object[0]);

                checkResult.Add(msg, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), etyProperty.PropertyName, etyProperty.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }

        }
    }
}
