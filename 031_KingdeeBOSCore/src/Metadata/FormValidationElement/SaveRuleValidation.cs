/*
 * Business-rule validation that supplies only the name of its validator class. Unlike the scope
 * and condition validations, it derives directly from AbstractValidation rather than
 * SingleFieldValidation.
 */
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// 业务规则验证对象(只在保存和提交时生效)
    /// </summary>
	[Serializable]
	public class SaveRuleValidation : AbstractValidation
    {
        #region override property
        /// <summary>
        /// 表单验证器类型
        /// </summary>
        public override string ValidatorClass
        {
            get { return "Kingdee.BOS.App.Core.Validation.SaveRuleValidator,Kingdee.BOS.App.Core"; }
        }
        #endregion
    }
}
