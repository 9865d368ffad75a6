/*
 * Abstract validator bound to a SingleFieldValidation: its Validation property casts the base
 * validation to that type, EntityKey falls back to FBillHead when blank, Level reads and writes
 * the validation's integer LevelId, and GetPkFieldValue returns a row's primary key as text.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormValidationElement;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Validation
{
    public abstract class SingleFieldValidator : AbstractValidator
    {
        /// <summary>
        /// 添加错误信息的时候，根据此出错信息的ErrorLevel，如果发现ValidateContext.IgnoreWarning = true,
        /// 框架自动将此信息级别处理为警告
        /// </summary>
        public SingleFieldValidation Validation
        {
            // Throws InvalidCastException if the base validation is of another type.
            get { return (SingleFieldValidation)base.Validation; }
            set { base.Validation = value; }
        }

        private ErrorLevel _level = ErrorLevel.Error;

        /// <summary>
        /// 实体Key
        /// </summary>
        public override string EntityKey
        {
            get
            {
                if (string.IsNullOrWhiteSpace(base.EntityKey))
                {
                    return "FBillHead";
                }
                else
                {
                    return base.EntityKey;
                }
            }
            set
            {
                base.EntityKey = value;
            }
        }
        /// <summary>
        /// 添加错误信息的时候，根据此出错信息的ErrorLevel，如果发现ValidateContext.IgnoreWarning = true,
        /// 框架自动将此信息级别处理为警告
        /// </summary>
        public virtual ErrorLevel Level
        {
            get
            {
                // The level is stored on the validation as its integer LevelId, not in this
                // validator.
                return (ErrorLevel)Validation.LevelId;
            }
            set
            {
                Validation.LevelId = (int)value;
            }
        }

        protected virtual string GetPkFieldValue(Entity entity, DynamicObject dynamicObject)
        {
            string pkValue = string.Empty;
            if (dynamicObject != null && entity != null)
            {
                // Returns an empty string when either argument is null or when the key value
                // itself is null.
                pkValue = Convert.ToString(entity.DynamicObjectType.PrimaryKey.GetValueFast(dynamicObject));
            }
            return pkValue;
        }
    }
}
