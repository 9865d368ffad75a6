/*
 * Abstract base for validators whose validation metadata is of type T. It keeps the
 * ValidateContext passed to Initialize and adds helpers for typed access to the validation, its
 * error level, the entity key, locale-field checks, and field and primary-key values. The locale
 * checks return false until Initialize has stored a context.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormValidationElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.Core.Validation
{
    [Serializable]
    public abstract class EntryEntityValidatorBase<T> : AbstractValidator where T : AbstractValidation
    {
        private ValidateContext _validateContext;

        public override void Initialize(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            base.Initialize(dataEntities, validateContext, ctx);
            // Stored so that IsLocaleField can later reach the BusinessInfo through the context.
            _validateContext = validateContext;
        }

        /// <summary>
        /// 添加错误信息的时候，根据此出错信息的ErrorLevel，如果发现ValidateContext.IgnoreWarning = true,
        /// 框架自动将此信息级别处理为警告
        /// </summary>
        public virtual T Validation
        {
            // A plain cast: if the base holds a validation that is not a T, this throws
            // InvalidCastException.
            get { return (T)base.Validation; }
            internal set { base.Validation = value; }
        }


        /// <summary>
        /// 实体Key
        /// </summary>
        public override string EntityKey
        {
            get
            {
                // A blank or whitespace key falls back to FBillHead, so code that reads EntityKey
                // never gets an empty key.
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
                AbstractValidation validation = this.Validation;
                // The level is kept on the validation as an integer LevelId and cast to and from
                // ErrorLevel here, so any value assigned is stored as its underlying number.
                return (ErrorLevel)validation.LevelId;
            }
            set
            {
                AbstractValidation validation = this.Validation;
                validation.LevelId = (int)value;
            }
        }
        /// <summary>
        /// 验证字段是否请求语言类型
        /// </summary>
        /// <param name="fieldKey">字段Key</param>
        /// <returns></returns>
        protected virtual bool IsLocaleField(string fieldKey)
        {
            if (_validateContext == null) return false;
            // The field is looked up in the current EntityKey, which means the FBillHead entity
            // when no key has been set.
            Field field = GetField(EntityKey, fieldKey, _validateContext.BusinessInfo);
            if (typeof(LocaleValue).IsAssignableFrom(field.DynamicProperty.PropertyType))
                return true;

            return false;
        }
        /// <summary>
        /// 验证字段是否请求语言类型
        /// </summary>
        /// <param name="field">字段</param>
        /// <returns></returns>
        protected virtual bool IsLocaleField(Field field)
        {
            if (_validateContext == null) return false;

            if (typeof(LocaleValue).IsAssignableFrom(field.DynamicProperty.PropertyType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取实体指定字段的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dynamicObject">实体动态对象</param>
        /// <param name="field">字段</param>
        /// <returns></returns>
        protected virtual T GetFieldValue<T>(Field field, DynamicObject dynamicObject)
        {
            // For a base data field, the value read is its reference ID property rather than the
            // field's own property; the method's T is its own type parameter, separate from the
            // class's validation type.
            if (field is BaseDataField)
            {
                return ((BaseDataField)field).RefIDDynamicProperty.GetValue<T>(dynamicObject);
            }
            return field.DynamicProperty.GetValue<T>(dynamicObject);
        }

        protected virtual string GetPkFieldValue(Entity entity, DynamicObject dynamicObject)
        {
            string pkValue = string.Empty;
            if (dynamicObject != null && entity != null)
            {
                // Convert.ToString turns a null key value into an empty string, so callers get an
                // empty string both for missing arguments and for an unset key.
                pkValue = Convert.ToString(entity.DynamicObjectType.PrimaryKey.GetValueFast(dynamicObject));
            }
            return pkValue;
        }

    }
}
