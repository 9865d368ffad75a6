/*
 * Describes a form to show, for bill and mobile views, with a cancel flag, the operation and its
 * result.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using System;

namespace IxbeNo.Core.Mobile.Objects
{
    [Serializable]
    public class ShowFormArgs
    {
        /// <summary>
        /// NonSerialized: the callback is dropped when the arguments are serialized.
        /// </summary>
        [NonSerialized]
        public Action<FormResult> Action;

        public DynamicFormShowParameter BillViewParameter { get; set; }

        public DynamicFormShowParameter MobileViewParameter { get; set; }

        public bool Cancel { get; set; }

        public FormOperation Operation { get; set; }

        public IOperationResult OperationResult { get; set; }
    }
}
