/*
 * Validation metadata whose only behaviour is to name, as a "type name,assembly name" string, the
 * validator class that performs the check.
 */
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Util;
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// 校验billpwd字段是否存在
    /// </summary>
    [Serializable]
    public class BillExistValidation : AbstractValidation
    {
        /// <summary>
        /// 验校类(动态完成)
        /// </summary>
        public override string ValidatorClass
        {
            get
            {
                // This string is the whole link to the implementing class, so renaming that class
                // means changing this value.
                return "Kingdee.BOS.App.Core.Validation.BillExistValidator,Kingdee.BOS.App.Core";
            }
        }

       
    }

}
