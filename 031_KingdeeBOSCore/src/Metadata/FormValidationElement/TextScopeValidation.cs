/*
 * Text-scope validation rule that keeps the single-field validation behavior and only supplies, as
 * an assembly-qualified type string, the validator class that runs it.
 */
using System.Resources;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.ElementMetadata;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    public class TextScopeValidation : SingleFieldValidation
    {
        public override string ValidatorClass
        {
            get
            {
                return "Kingdee.BOS.App.Core.Validation.TextScopeValidator,Kingdee.BOS.App.Core";
            }
        }
    }
}
