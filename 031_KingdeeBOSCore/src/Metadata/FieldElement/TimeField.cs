/*
 * Defines a time-of-day field whose value is stored as a nullable DateTime. Incoming values go
 * through SetFieldValue. It turns empty strings, null and unparseable text into null, and parses
 * everything else with DateTime.TryParse. The constructor sets IsUseRegion to true; the time
 * appearance reads it to choose the region's long-time pattern.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    #region TimeField
    /// <summary>
    /// 时间字段
    /// </summary>
    [Serializable]
    public class TimeField : Field
    {
        /// <summary>
        /// TimeField
        /// </summary>
        public TimeField()
            : this("")
        {

        }

        /// <summary>
        /// TimeField
        /// </summary>
        public TimeField(string key)
            : base(key)
        {
            // Element type, condition type and default condition match the DefaultValue attributes
            // below. IsUseRegion starts true to match its own DefaultValue.
            this.ElementType = 43;
            this.ConditionType = "13";
            this.DefaultCondition = "117";
            this.IsUseRegion = true;
        }
        #region 属性
        /// <summary>
        /// 默认过滤条件
        /// </summary>
        [System.ComponentModel.DefaultValue("117")]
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

        /// <summary>
        /// 字段类型
        /// </summary>
        [System.ComponentModel.DefaultValue(43)]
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
        /// 获取属性类型
        /// </summary>
        public override Type GetPropertyType()
        {
            // Nullable so that an empty time can be stored as null.
            return typeof(Nullable<DateTime>);
        }

        /// <summary>
        /// 设置动态属性
        /// </summary>
        internal override void SetFieldValue(IDynamicFormModel model, Orm.DataEntity.DynamicObject activeRow, object value)
        {
            // An empty string is written straight to the dynamic property as null, bypassing
            // base.SetFieldValue. Null itself still goes through the base path.
            if (value is string && string.IsNullOrEmpty(value.ToString()))
            {
                this.DynamicProperty.SetValue(activeRow, null);
            }
            else
            {
                if (value == null)
                {
                    base.SetFieldValue(model, activeRow, null);
                }
                else
                {
                    DateTime valuedatatime = DateTime.Now;
                    // Parses the value's string form with the current culture. A time-only string
                    // such as "08:30" gives today's date at 08:30. Text that does not parse,
                    // including a whitespace-only string, is stored as null. The DateTime.Now seed
                    // is always overwritten by the out parameter.
                    if (DateTime.TryParse(value.ToString(), out valuedatatime))
                    {
                        base.SetFieldValue(model, activeRow, valuedatatime);
                    }
                    else
                    {
                        base.SetFieldValue(model, activeRow, null);
                    }
                }
            }

        }

        /// <summary>
        /// 查找条件类型
        /// </summary>
        [SimpleProperty]
        [System.ComponentModel.DefaultValue("13")]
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
        /// 是否使用客户区域时间格式
        /// </summary>
        [SimpleProperty]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsUseRegion { get; set; }
        #endregion
    }
    #endregion
}
