/*
 * Carries the operation kind into an operation call. The submit variant adds one flag,
 * NeedCallSave, which is false unless the caller sets it. Both classes are marked serializable.
 */
using Kingdee.BOS;
using System;
namespace Kingdee.BOS.Core.DynamicForm.Operation
{
    [Serializable]
    public class OperationExcuteParameter : IOperationParameter
    {
        public FormOperationEnum OperationEnum
        {
            get;
            set;
        }

        public OperationExcuteParameter(FormOperationEnum operationEnum)
        {
            OperationEnum = operationEnum;
        }
    }
    [Serializable]
    public class SubmitExcuteParameter : OperationExcuteParameter
    {
        public SubmitExcuteParameter(FormOperationEnum operationEnum) : base(operationEnum)
        {
        }

        public bool NeedCallSave
        {
            get;
            set;
        }
    }
}
