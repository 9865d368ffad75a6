/*
 * Serializable validation element that only overrides ValidatorClass, returning a fixed
 * type-and-assembly name string.
 */
using Kingdee.BOS.Core.Metadata.FormValidationElement;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Base.Validation
{
    [Serializable]
    public class StkBillDateRangeValidator : AbstractValidation
    {
        public override string ValidatorClass
        {
            get
            {
                // A fixed string, so changing it changes which type is referenced.
                return "IxbeNo.BD.App.Core.Validator.SCM.StkBillDateRangeValidator,IxbeNo.BD.App.Core";
            }
        }
    }
   
}
