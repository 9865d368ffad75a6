using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Validation;

namespace Kingdee.BOS.App.Core
{
    // STAND-IN: the application server's operation engine (save/submit/status change with their validators,
    // operation plug-ins, workflow and data writing) is not in the tree. Its entry points answer with a failed
    // result that says so; this helper builds that result.
    internal static class OperationEngineStandIn
    {
        internal const string Message = "The application server's operation engine is not part of this build: operation \"{0}\" was not run.";

        internal static IOperationResult NotRun(string operationNumber)
        {
            OperationResult result = new OperationResult();
            result.IsSuccess = false;
            string message = string.Format(Message, operationNumber);
            result.ValidationErrors.Add(new ValidationErrorInfo(string.Empty, string.Empty, 0, 0, operationNumber, message, operationNumber));
            return result;
        }

        internal static NotSupportedException NotSupported(string operationName)
        {
            return new NotSupportedException(string.Format(Message, operationName));
        }
    }
}
