/*
 * Describes the lot-input validation: ValidatorClass returns one fixed assembly-qualified type
 * name, and LotNoFieldKey holds a field key alongside it.
 */
using Kingdee.BOS.Core.Metadata.FormValidationElement;

namespace Kingdee.BOS.Core.Metadata.FieldValidationElement
{
    public class LotInputValidation : AbstractValidation
    {
        public string LotNoFieldKey { get; set; }

        public override string ValidatorClass
        {
            get
            {
                return "IxbeNo.BD.App.Core.Validator.SCM.LotInputValidator,IxbeNo.BD.App.Core";
            }
        }
    }
}
