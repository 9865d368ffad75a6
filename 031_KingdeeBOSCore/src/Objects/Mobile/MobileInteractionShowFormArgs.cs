/*
 * Holds bill and mobile view show parameters, a cancel flag, an operation result and a callback
 * that binary serialization skips, so it is null after deserialization.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.Objects.Mobile
{
    [Serializable]
    public class MobileInteractionShowFormArgs
    {
        [NonSerialized]
        public Action<FormResult> Action;
        public DynamicFormShowParameter BillViewParameter { get; set; }
        public DynamicFormShowParameter MobileViewParameter { get; set; }
        public bool Cancel { get; set; }
        public IOperationResult OperationResult { get; set; }
    }
}
