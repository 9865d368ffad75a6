/*
 * Starts printing a mobile report into a book. After the base operation runs, it opens
 * BOS_MoveRptBookPrintSetup as a child of the current page. The title expression is pre-filled
 * from GetMoveRptTitleExp or, when that is blank, from the operation parameter's ExpressValue.
 * When the setup form closes with a JSONObject, its page limit, template and title are packed into
 * a MoveRptPrintParam and passed to the view's NotePrintToBook. Views that don't implement
 * IMoveReportViewService return only the base result.
 */
namespace Kingdee.BOS.Business.Bill.Operation.MoveRptNotePrint
{
    using System.Runtime.CompilerServices;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.NotePrint;
    using Kingdee.BOS.Core.Report;
    using Kingdee.BOS.JSON;
    using Kingdee.BOS.Util;

    public class MoveRptBookPrint : AbstractDynamicFormOperation
    {
        /// <summary>
        /// These keys name both the setup form's returned values and the custom parameter used to
        /// pre-fill the title.
        /// </summary>
        private const string FieldKey_FBookPageLimit = "FBookPageLimit";
        private const string FieldKey_FNoteTemplate = "FNoteTemplate";
        private const string FieldKey_FTitleExpression = "FTitleExpression";

        public override IFormOperation GetNewInstance()
        {
            return new MoveRptBookPrint();
        }

        /// <summary>
        /// The check is skipped when the operation has no permission item; otherwise the base
        /// function-permission check decides.
        /// </summary>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            return (string.IsNullOrWhiteSpace(base.FormOperation.PermissionItemId) || base.FuncPermissionAuth("", true, "", true));
        }

        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult result = base.ExecuteOperation();
            IMoveReportViewService service = this.View as IMoveReportViewService;
            if (service == null)
            {
                return result;
            }
            string moveRptTitleExp = this.GetMoveRptTitleExp();
            if ((ObjectUtils.IsNullOrEmptyOrWhiteSpace(moveRptTitleExp) && (base.FormOperation != null)) && (base.FormOperation.Parmeter != null))
            {
                moveRptTitleExp = ObjectUtils.GetString(base.FormOperation.Parmeter.ExpressValue);
            }
            DynamicFormShowParameter parameter = new DynamicFormShowParameter {
                ParentPageId = this.View.PageId,
                FormId = "BOS_MoveRptBookPrintSetup"
            };
            // A blank expression is not passed at all, rather than being passed as an empty value.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(moveRptTitleExp))
            {
                parameter.CustomParams[FieldKey_FTitleExpression] = moveRptTitleExp;
            }
            this.View.ShowForm(parameter, y =>
            {
                if (y != null)
                {
                    JSONObject returnData = y.ReturnData as JSONObject;
                    if (returnData != null)
                    {
                        MoveRptPrintParam printPara = new MoveRptPrintParam {
                            FormId = base.View.BillBusinessInfo.GetForm().Id,
                            BookPageLimit = ObjectUtils.Object2Int(returnData["FBookPageLimit"], 0),
                            TemplateId = ObjectUtils.Object2String(returnData["FNoteTemplate"]),
                            TitleExpression = ObjectUtils.Object2String(returnData["FTitleExpression"])
                        };
                        service.NotePrintToBook(printPara);
                    }
                }
            });
            // The base result is returned at once, and printing happens later in the callback, if
            // at all.
            return result;
        }

        /// <summary>
        /// Returns null here, so the operation parameter's ExpressValue supplies the title.
        /// </summary>
        protected virtual string GetMoveRptTitleExp()
        {
            return null;
        }
    }
}
