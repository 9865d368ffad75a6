/*
 * Wraps the FormOperation being executed; it is set once in the constructor and is read-only
 * afterwards.
 */
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.DynamicForm
{
    public class OperationExcuteArgs
    {
        public FormOperation FormOperation
        {
            get;
            private set;
        }

        public OperationExcuteArgs(FormOperation formOperation)
        {
            FormOperation = formOperation;
        }
    }
}
