/*
 * Opens the print-record list for the current mobile report. When the view is an IMoveReportView,
 * it shows the BOS_MoveRptNoteRecord list as an 800 by 600 single-select child of the current
 * page. The list is filtered to records whose FMoveRptId equals the report's form id. For any
 * other view null is returned, after the base operation has already run.
 */
namespace Kingdee.BOS.Business.Bill.Operation.MoveRptNotePrint
{
    using System.Runtime.CompilerServices;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.List;
    using Kingdee.BOS.Core.Report;
    using Kingdee.BOS.Util;

    public class ShowMoveRptPrintRecoed : AbstractDynamicFormOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new ShowMoveRptPrintRecoed();
        }

        protected override bool DoAuthPermission(IOperationResult result)
        {
            // The check is skipped when the permission item id is null, empty or whitespace;
            // otherwise the base function-permission check decides.
            return (ObjectUtils.IsNullOrEmptyOrWhiteSpace(base.FormOperation.PermissionItemId) || base.FuncPermissionAuth("", true, "", true));
        }

        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult result = base.ExecuteOperation();
            IMoveReportView view = this.View as IMoveReportView;
            if (view == null)
            {
                return null;
            }
            // The filter holds the form id in quotes; a form id of X gives FMoveRptId = 'X'.
            string filterClauseWihtoutKey = string.Format("FMoveRptId = '{0}'", base.View.BillBusinessInfo.GetForm().Id);
            ListShowParameter parameter = new ListShowParameter {
                FormId = "BOS_MoveRptNoteRecord",
                ParentPageId = base.View.PageId,
                IsLookUp = false,
                MultiSelect = false,
                ListType = 2
            };
            parameter.ListFilterParameter.Filter = filterClauseWihtoutKey;
            parameter.Width = 800;
            parameter.Height = 600;
            parameter.IsSaveFormSize = true;
            this.View.ShowForm(parameter);
            // The base result is returned unchanged once the list has been asked to open.
            return result;
        }
    }
}
