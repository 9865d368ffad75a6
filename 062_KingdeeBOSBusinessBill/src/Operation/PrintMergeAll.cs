/*
 * Defines four list print operations that differ only in the arguments they pass to
 * AbstractListPrintOperation: the operation type (print merge or preview merge) and a first flag
 * that is false for the All variants and true for the Selected variants. The second flag is false
 * in all four, and each GetNewInstance returns a new instance of its own class.
 */
using Kingdee.BOS.Core.BusinessFlow;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class PrintMergeAll : AbstractListPrintOperation
    {
        public PrintMergeAll()
            : base(PrintOperationType.PrintMerge, false, false)
        {
        }

        /// <summary>
        /// Returns a new instance of this class so that the operation keeps the same constructor
        /// arguments.
        /// </summary>
        public override Core.DynamicForm.IFormOperation GetNewInstance()
        {
            return new PrintMergeAll();
        }
    }

    public class PrintMergeAllPreview : AbstractListPrintOperation
    {
        public PrintMergeAllPreview()
            : base(PrintOperationType.PreviewMerge, false, false)
        {
        }
        public override Core.DynamicForm.IFormOperation GetNewInstance()
        {
            return new PrintMergeAllPreview();
        }
    }

    public class PrintMergeSelected : AbstractListPrintOperation
    {
        public PrintMergeSelected()
            : base(PrintOperationType.PrintMerge, true, false)
        {
        }

        public override Core.DynamicForm.IFormOperation GetNewInstance()
        {
            return new PrintMergeSelected();
        }
    }

    public class PrintMergeSelectedPreview : AbstractListPrintOperation
    {
        public PrintMergeSelectedPreview()
            : base(PrintOperationType.PreviewMerge, true, false)
        {
        }
        public override Core.DynamicForm.IFormOperation GetNewInstance()
        {
            return new PrintMergeSelectedPreview();
        }
    }
}
