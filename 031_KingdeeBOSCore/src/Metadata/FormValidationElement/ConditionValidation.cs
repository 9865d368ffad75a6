/*
 * Describes a condition validation rule: an expression, a localized error message and a boolean
 * ErrorWhenExpressIsTrue. It names the validator class that runs the check by type and assembly.
 * It keeps a parsed BOSExpression in step with Express by rebuilding it in the Express setter.
 * DisplayToFieldKey and TypeId pass straight through to the base, and only add their attributes.
 */
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// 条件验证
    /// </summary>
	[Serializable]
	public class ConditionValidation : SingleFieldValidation
	{
        #region 构造函数
        /// <summary>
        /// ConditionValidation
        /// </summary>
        public ConditionValidation()
        {
            // Type id 1003 matches the DefaultValue declared on TypeId.
            this.TypeId = 1003;
        }
        #endregion

        #region 实现基类属性

        #region ValidatorClass
        /// <summary>
        /// 校验处理器的类全名
        /// </summary>
        public override string ValidatorClass
        {
            get
            {
                // Given in "type, assembly" form. Renaming the validator type or its assembly
                // means updating this string.
                return "Kingdee.BOS.App.Core.Validation.ConditionValidator,Kingdee.BOS.App.Core";
            }
        }
        #endregion

        #region 错误信息
        /// <summary>
        /// 错误信息
        /// </summary>
        [SimpleProperty]
        public LocaleValue ErrorMessage
        {
            get;
            set;
        }
        #endregion

        #region ErrorWhenIsTrue
        /// <summary>
        /// 相等时触发错误
        /// </summary>
        [SimpleProperty]
        public bool ErrorWhenExpressIsTrue
        {
            get;
            set;
        }
        #endregion

        #region TypeId
        [System.ComponentModel.DefaultValue(1003)]
        [SimpleProperty]
        public override int TypeId
        {
            get
            {
                return base.TypeId;
            }
            set
            {
                base.TypeId = value;
            }
        }
        #endregion
        #endregion

        #region 扩展属性
        /// <summary>
        /// 条件表达式
        /// </summary>
        [SimpleProperty]
        public override string Express
        {
            set
            {
                // Every assignment rebuilds BosExpression from the new text. BosExpression stays
                // null until Express is first set through this property, and after that it holds
                // the parse of the last text assigned here.
                base.Express = value;
                this.BosExpression = new BOSExpression(value);
            }
            get
            {
                return base.Express;
            }
        }

        /// <summary>
        /// 条件表达式
        /// </summary>
        public BOSExpression BosExpression { get; private set; }
        #endregion

        #region override property

        #region 映射字段
        /// <summary>
        /// <para>1、条件表达式未能满足条件或满足条件时，会标记字段为错误            </para>
        /// <para>2、要求提示信息可以关联到具体的控件，DisplayToFieldKey属性用来说明需要框中显示的控件标识属性，在可以选择的情况下，应尽量避免使用可以修改属性的条件表达式作为可选的条件表达式 </para>  
        /// </summary>
        [SimpleProperty]
        public override LocaleValue DisplayToFieldKey
        {
            set
            {
                // Passes straight through to the base. The override only adds the SimpleProperty
                // attribute.
                base.DisplayToFieldKey = value;
            }
            get
            {
                return base.DisplayToFieldKey;
            }
        }
        #endregion
        #endregion
    }
}
