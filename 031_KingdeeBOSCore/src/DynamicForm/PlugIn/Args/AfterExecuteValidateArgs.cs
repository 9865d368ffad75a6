/*
 * Carries the validation context, data entities, the validation itself and the error list after a
 * validation runs; all properties are settable and start unset.
 */
using Kingdee.BOS.Core.Metadata.FormValidationElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class AfterExecuteValidateArgs
    {
        public ValidateContext ValidateContext { get; set; }
        public IEnumerable<DynamicObject> DataEntities { get; set; }
        public AbstractValidation Validation { get; set; }
        public List<ValidationErrorInfo> ValidationErrorInfos { get; set; }
    }
}
