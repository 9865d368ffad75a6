/*
 * Two thin parameter types for warning forms. WarnOpenParameter passes its form and layout IDs
 * straight to DynamicFormOpenParameter, and WarShowParameter adds nothing to
 * DynamicFormShowParameter.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Warn
{
    public class WarnOpenParameter : DynamicFormOpenParameter
    {
        public WarnOpenParameter(string formID, string layoutID)
            : base(formID, layoutID)
        {
        }
    }

    public class WarShowParameter : DynamicFormShowParameter
    {
        public WarShowParameter()
        {
             
        }
    }
}
