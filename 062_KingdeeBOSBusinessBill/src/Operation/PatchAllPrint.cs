/*
 * Four print operations for lists and reports, differing in print or preview mode and in the
 * second flag passed to the base print class. On a list view each one defers to the base list
 * print. The all-rows variants also handle a move report view with note printing, using the data
 * key "allMoveReportData". The selected-rows variants handle system and SQL report views with note
 * printing, using an empty key. Report branches return null; the selected variants return the base
 * list result, while the all variants drop it.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class PatchAllPrint : AbstractListPrintOperation
    {
        /// <summary>
        /// The arguments are the print type, then true for selected-row variants or false for
        /// all-row variants, then false for every variant.
        /// </summary>
        public PatchAllPrint()
            : base(PrintOperationType.Print, false, false)
        {
        }
        public override IFormOperation GetNewInstance()
        {
            return new PatchAllPrint();
        }
        /// <summary>
        /// 执行操作
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult opResult = null;
            JSONObject data = new JSONObject();

            if (this.View is IListView)
            {
                // The base result is not returned, so callers get null even for list printing.
                base.ExecuteOperation();
            }
            else if (this.View is IMoveReportView && IsNotePrint)
            {
                // Only move report views with note printing enabled reach the report action; other
                // views do nothing.
                this.DoReportAction(AbstractPrintOperation.Print, "allMoveReportData");
            }
            return opResult;
        }
    }

    public class PatchAllPrintPreview : AbstractListPrintOperation
    {
        public PatchAllPrintPreview()
            : base(PrintOperationType.Preview, false, false)
        {
        }
        public override IFormOperation GetNewInstance()
        {
            return new PatchAllPrintPreview();
        }
        /// <summary>
        /// 执行操作
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult opResult = null;
            JSONObject data = new JSONObject();

            if (this.View is IListView)
            {
                base.ExecuteOperation();
            }
            else if (this.View is IMoveReportView && IsNotePrint)
            {
                // Preview counterpart of the move report branch in PatchAllPrint, using the same
                // data key.
                this.DoReportAction(Preview, "allMoveReportData");
            }
            return opResult;
        }
    }

    public class PatchSelectedPrint : AbstractListPrintOperation
    {
        public PatchSelectedPrint()
            : base(PrintOperationType.Print, true, false)
        {
        }
        public override IFormOperation GetNewInstance()
        {
            return new PatchSelectedPrint();
        }
        /// <summary>
        /// 执行操作
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult opResult = null;
            JSONObject data = new JSONObject();

            if (this.View is IListView)
            {
                // Unlike the all-rows variants, the base list result is passed back to the caller.
                return base.ExecuteOperation();
            }
            else if(this.View is ISysReportView|| this.View is ISQLReportView)
            {
                // System and SQL report views without note printing fall through and return null.
                if (IsNotePrint)
                {
                    this.DoReportAction(AbstractPrintOperation.Print, string.Empty);
                }
                
            }
            return opResult;
        }
    }

    public class PatchSelectedPrintPreview : AbstractListPrintOperation
    {
        public PatchSelectedPrintPreview()
            : base(PrintOperationType.Preview, true, false)
        {
        }
        public override IFormOperation GetNewInstance()
        {
            return new PatchSelectedPrintPreview();
        }
        /// <summary>
        /// 执行操作
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult opResult = null;
            JSONObject data = new JSONObject();

            if (this.View is IListView)
            {
                return base.ExecuteOperation();
            }
            else if (this.View is ISysReportView || this.View is ISQLReportView)
            {
                if (IsNotePrint)
                {
                    this.DoReportAction(Preview, string.Empty);
                }
                
            }
            return opResult;
        }
    }
}
