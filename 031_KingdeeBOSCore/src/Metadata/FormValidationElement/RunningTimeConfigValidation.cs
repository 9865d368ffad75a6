/*
 * Declares a serializable validation configuration whose only behavior is naming its validator
 * class as a string: the full type name, then a comma, then the assembly name.
 */
using System;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// 特定日期检查配置
    /// </summary>
    [Serializable]
    public class RunningTimeConfigValidation : AbstractValidation
    {
        /// <summary>
        /// 实现逻辑类
        /// </summary>
        public override string ValidatorClass
        {
            get
            {
                return "Kingdee.BOS.App.Core.Validation.RunningTimeConfigValidator,Kingdee.BOS.App.Core";
            }
        }
    }
}
