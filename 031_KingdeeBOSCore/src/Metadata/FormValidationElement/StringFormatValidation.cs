/*
 * Single-field validation metadata that carries a regex pattern; ValidatorClass names, as an
 * assembly-qualified type string, the type that performs the check.
 */
namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    using System;

    [Serializable]
    public class StringFormatValidation : SingleFieldValidation
    {
        public string RegexPattern { get; set; }

        public override string ValidatorClass
        {
            get { return "Kingdee.BOS.App.Core.Validation.StringFormatValidator,Kingdee.BOS.App.Core"; }
        }
    }
}
