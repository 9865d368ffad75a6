/*
 * Defines the date-time field and a print-date field derived from it. DateTimeField stores
 * nullable DateTime values and converts strings on the way in. It treats text and dates as equal
 * when they parse to the same moment, and it adds a date-range validator only when a data scope is
 * set. Its Check adds a rule that ties a GetDate function default to the IsConvertDate setting.
 * PrintDateField changes only the element and database types and strips the copy flag from its
 * function controls.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.Metadata.FormValidationElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.CommonFilter;

using DataRow = System.Data.DataRow;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 日期字段
    /// </summary>
    [Serializable]
    public class DateTimeField : Field
    {
        private Kingdee.BOS.Context _Context;

        public DateTimeField()
            : this("")
        {
        }

        public DateTimeField(string key)
            : base(key)
        {
            // A new field uses condition type "2", default condition "93" and region use, matching
            // the DefaultValue attributes where they are declared.
            this.ElementType = 5;
            this.ConditionType = "2";
            this.DefaultCondition = "93";
            this.IsUseRegion = true;
        }

        [DefaultValue("93")]
        [SimpleProperty]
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

        [SimpleProperty]
        [DefaultValue(5)]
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

        public override Type GetPropertyType()
        {
            // Values are typed as nullable DateTime, which lets SetFieldValue store null for empty
            // or unparsable input.
            return typeof(Nullable<DateTime>);
        }

        public List<CompareType> CompareTypeInfo
        {
            get;
            set;
        }

        internal override void SetFieldValue(IDynamicFormModel model
            , DynamicObject activeRow
            , object value)
        {
            // An empty string writes null straight to the property and bypasses
            // base.SetFieldValue, whereas a null value goes through the base.
            if (value is string && string.IsNullOrEmpty(value.ToString()))
            {
                //并没有赋值，脏标记还原到没有赋值的时候
                DynamicProperty.SetValue(activeRow, null);
                return;
            }
            if (value == null)
            {
                base.SetFieldValue(model, activeRow, null);
                return;
            }

            if (value is DateTime)
            {
                base.SetFieldValue(model, activeRow, value);
                return;
            }

            DateTime datetimeValue;
            // Any other value is parsed from its text by DateTime.TryParse under the current
            // culture. Text that does not parse, such as "abc", is stored as null rather than
            // rejected.
            if (DateTime.TryParse(value.ToString(), out datetimeValue))
            {
                base.SetFieldValue(model, activeRow, datetimeValue);
                return;
            }
            base.SetFieldValue(model, activeRow, null);
        }

        public override bool ValueEqual(object newValue, DynamicObject activeRow, out object oldValue)
        {
            // The base comparison decides first, and the looser rules below are tried only when it
            // reports a difference.
            bool result = base.ValueEqual(newValue, activeRow, out oldValue);

            if (result)
            {
                return result;
            }

            // Blank text compared with an empty old value counts as unchanged.
            if ((newValue is string)
                && (string.IsNullOrWhiteSpace(Convert.ToString(newValue)))
                && oldValue == null)
            {
                return true;
            }

            // When both sides are present, each is parsed from its text and the results are
            // compared as DateTime. A string that parses to the same moment as the stored DateTime
            // therefore counts as equal, and if either parse fails the values count as different.
            if (newValue != null && oldValue != null)
            {
                DateTime newDateTime = DateTime.Now;
                DateTime oldDateTime = DateTime.Now;
                bool converNew = DateTime.TryParse(newValue.ToString(), out newDateTime);
                bool converOld = DateTime.TryParse(oldValue.ToString(), out oldDateTime);
                if (converNew && converOld && newDateTime.Equals(oldDateTime))
                {
                    return true;
                }
            }

            return false;
        }

        public override List<AbstractValidator> GetValidators()
        {
            // 继承父节点的
            List<AbstractValidator> validators = base.GetValidators();
            // Without a data scope, no range validator is added and the base list is returned as
            // it is.
            if (ObjectUtils.IsNullOrEmpty(this.DataScope))
            {
                return validators;
            }

            // The range validator uses the field key both as the checked key and as the display
            // key.
            DateScopeValidation dateRangeValidation = new DateScopeValidation
            {
                FieldKey = Key,
                DisplayToFieldKey = new LocaleValue(Key)
            };
            AbstractValidator validator = dateRangeValidation.CreateValidator();
            validator.EntityKey = this.Entity.Key;
            validators.Add(validator);

            return validators;
        }

        #region 重写检查

        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata,
            int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            PropertyCheckResult result = base.Check(metadata, currentLocaleId, propertys, isv);

            this.CheckDefaultValue(metadata, propertys, result);
            return result;
        }

        private void CheckDefaultValue(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            // Only a FunctionDefaultValue named GetDate, in any case, with non-blank text and with
            // a DefValue definition present is checked. Every other default returns early.
            if (this.DefValue == null || !(this.DefValue is FunctionDefaultValue))
            {
                return;
            }

            FunctionDefaultValue functionDefaultValue = this.DefValue as FunctionDefaultValue;
            if (!StringUtils.EqualsIgnoreCase(functionDefaultValue.FunctionName, "GetDate"))
            {
                //如果函数名称不是取当前日期，则不检查
                return;
            }

            string defValue = functionDefaultValue.ToString();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(defValue))
            {
                return;
            }

            string propertyName = "DefValue";
            ElementProperty property = null;
            if (!TryGetPropertyDefine(propertys, propertyName, out property))
            {
                return;
            }

            // hasIsConvertDate is false for a DateField with IsConvertDate off, and for any other
            // date-time field with IsConvertDate on. In those cases the default must not contain a
            // time, and in all other cases it must.
            bool hasIsConvertDate = true;
            #region check is exist the Property "IsConvertDate"
            if (this is DateField)
            {
                if (this.IsConvertDate == false)
                {
                    hasIsConvertDate = false;
                }
            }
            else
            {
                if (this.IsConvertDate == true)
                {
                    hasIsConvertDate = false;
                }
            }
            #endregion

            // A default counts as having a time when it matches either pattern: format tokens such
            // as "HH:mm:ss", or a numeric time such as "13:45:09".
            string patternDate = "[H|h]{1,2}:[m]{1,2}:[s]{1,2}";//匹配短日期
            string patternLongDate = @"([0-1]?[0-9]|2[0-3]):([0-5][0-9]):([0-5][0-9])";//匹配长日期
            if (!hasIsConvertDate)
            {
                // When hasIsConvertDate is false, a time in the default adds the first warning.
                if (RegexUtil.IsMatch(patternDate, defValue) || RegexUtil.IsMatch(patternLongDate, defValue))
                {
                    string msg = string.Format(
                        ResManager.LoadKDString("【{0}(Key:{1})】日期缺省值非法，请重新设置",
                        "002024030034173", SubSystemType.BASE)
                        , this.Name, this.Key);
                    checkResult.Add(msg, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(),
                        propertyName, property.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
                }
            }
            else
            {
                // Otherwise, a default with no time in it adds the second warning.
                if (!RegexUtil.IsMatch(patternDate, defValue) && !RegexUtil.IsMatch(patternLongDate, defValue))
                {
                    string msg = string.Format(
                        ResManager.LoadKDString("【{0}(Key:{1})】长日期缺省值非法，请重新设置",
                        "002024030034174", SubSystemType.BASE)
                        , this.Name, this.Key);
                    checkResult.Add(msg, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(),
                        propertyName, property.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
                }
            }

        }

        #endregion

        /// <summary>
        /// 元素字段：使用区间
        /// </summary>
        [SimpleProperty]
        [DefaultValue(true)]
        public bool IsUseRegion { get; set; }

        /// <summary>
        /// 转换日期字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool IsConvertDate { get; set; }
    }

    [Serializable]
    public class PrintDateField : DateTimeField
    {
        public PrintDateField()
            : this("")
        {
        }

        public PrintDateField(string key)
            : base(key)
        {
            // Print dates use their own element type and database type, matching the DefaultValue
            // attributes declared below.
            this.ElementType = 82472;
            this.FieldType = 61;
        }

        [BOS.Orm.DataEntity.SimpleProperty]
        [DefaultValue(82472)]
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

        [DefaultValue(61)]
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
        /// Clears only the copy flag, and only when all its bits are set. It does not call the
        /// inherited filter, so every other flag in the mask is kept.
        /// </summary>
        protected override int FilterFunControl(int funControl)
        {
            if ((funControl & FUNCONTROL_COPY) == FUNCONTROL_COPY)
            {
                funControl -= FUNCONTROL_COPY;
            }
            return funControl;
        }
    }
}
