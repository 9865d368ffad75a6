/*
 * Merge-previews, in a list, only the sub-entity rows the user selected, passing the PreviewMerge
 * type and three true flags to the shared list print base. DoAuthPermission gates the run before
 * the base permission check: the view must be a list, the print type must not be Report, and the
 * filter scheme must select a sub-entity. For each print job that has a bill id, SetSelectEntry
 * attaches that bill's selected row ids and a node tree built from them. SetSelectedEntityIds
 * fills one dictionary with entry ids first and then sub-entry ids.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 合并预览指定分录
    /// </summary>
    [Description("合并预览指定分录")]
    public class BatchMergeSelectedSubEntityPreview : AbstractListPrintOperation
    {
        public BatchMergeSelectedSubEntityPreview()
            : base(PrintOperationType.PreviewMerge, true, true, true)
        {
        }

        public override IFormOperation GetNewInstance()
        {
            return new BatchMergeSelectedSubEntityPreview();
        }

        protected override bool DoAuthPermission(IOperationResult result)
        {
            // Each refusal shows a message and returns false, so the base permission check runs
            // only after all three checks pass.
            if (!(this.View is IListView))
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("‘{0}’操作仅在列表页面使用", "00215177030033809", Kingdee.BOS.Resource.SubSystemType.PROD, new object[0]), this.FormOperation.Name), MessageBoxType.Notice);
                return false;
            }
            PrintType getPrintType = this.GetPrintType;
            if (getPrintType == PrintType.Report)
            {
                this.View.ShowErrMessage(string.Format("当前操作暂不支持标准报表模板打印", new object[0]), "", MessageBoxType.Notice);
                return false;
            }

            // At least one selected entity must be of sub-entity type. Without one there are no
            // sub-entry rows to preview, so the user is told to tick it in the filter scheme.
            if (!base.ListView.Model.FilterParameter.SelectedEntities.Any(x => x.EntityType == Enum_EntityType.EntityType_Sub))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("列表选择数据中不存在子单据体，请在过滤方案中勾选对应的子单据体", "00215177030031637", Kingdee.BOS.Resource.SubSystemType.PROD), "", MessageBoxType.Notice);
                return false;
            }
            return base.DoAuthPermission(result);
        }

        protected override void SetSelectEntry(PrintJobItem printJobItem)
        {
            // A job without a bill id keeps whatever selection it already had.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(printJobItem.BillId))
            {
                return;
            }
            printJobItem.SelectedEtyIds = this.GetSelectedEtyIds(printJobItem.BillId);
            // The node tree is built from the ids assigned just above, so these two assignments
            // must stay in this order.
            printJobItem.RootNode = this.GenerateListViewSelectNode(printJobItem.BillId, printJobItem.SelectedEtyIds);
        }

        protected override void SetSelectedEntityIds(Dictionary<string, List<string>> selectedEntityIds, List<string> billIds)
        {
            base.SetSelectedEntityIds(selectedEntityIds, billIds);
            base.SetSelectedSubEntityIds(selectedEntityIds, billIds);
        }
    }
}
